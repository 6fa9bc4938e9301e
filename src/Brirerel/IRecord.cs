namespace Brirerel {
    /// <summary>
    /// 表示一条记录。ApiUtility.Respond 将其公共属性作为响应数据。
    /// </summary>
    public interface IRecord {
    }
}
