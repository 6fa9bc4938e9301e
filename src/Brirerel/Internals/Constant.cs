namespace Brirerel.Internals {
    /// <summary>
    /// 内部常量。
    /// </summary>
    internal static class Constant {

        /// <summary>
        /// 共享的空字节数组。
        /// </summary>
        public static readonly byte[] EmptyBytes = new byte[0];
    }
}
