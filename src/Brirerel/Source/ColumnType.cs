namespace Brirerel.Source
{
    /// <summary>数据库字段的类型。</summary>
    public enum ColumnType
    {
        /// <summary>
        /// Values follow declaration order from Bytes = 0, so an inserted member renumbers the ones
        /// after it.
        /// </summary>
        Bytes,
        Integer,
        Float,
        DateTime,
        VarChar,
        VarChar191,
        NVarChar,
        NVarChar191
    }
}
