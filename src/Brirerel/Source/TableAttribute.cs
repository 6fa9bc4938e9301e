using System;

namespace Brirerel.Source
{
    /// <summary>表示数据表的特性。</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class TableAttribute : Attribute
    {
        /// <summary>是否将没有 <see cref="ColumnAttribute"/> 的属性也作为字段。</summary>
        public bool AllProperties { get; set; }
    }
}
