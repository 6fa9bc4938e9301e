using System;

namespace Brirerel.Source
{
    /// <summary>表示此属性不是数据表的字段。</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class IndependentAttribute : Attribute
    {
    }
}
