namespace Brirerel {
    /// <summary>
    /// 表示可转换为 JSON 的类型。Json.From 遇到此类型时使用其 ToJson 的结果。
    /// </summary>
    public interface IToJson {

        /// <summary>
        /// 转换为 JSON。
        /// </summary>
        Json ToJson();
    }
}
