using System;

namespace Brirerel {
    /// <summary>
    /// 表示可能含有值的容器。在条件中含有值时为 True。
    /// </summary>
    [Serializable]
    public class Class<T> {
        private T _value;
        private bool _has;
        private bool _nullable;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        /// <param name="value">值。</param>
        /// <param name="has">是否含有值。</param>
        /// <param name="nullable">值为 null 时是否仍视为含有值。</param>
        public Class(T value, bool has, bool nullable) {
            _value = value;
            _has = has;
            _nullable = nullable;
        }

        /// <summary>
        /// 值。
        /// </summary>
        public T Value { get { return _value; } }

        /// <summary>
        /// 实例不为 null 且含有值时为 True。
        /// </summary>
        public static implicit operator bool(Class<T> instance) {
            return instance != null && instance._has && (instance._value != null || instance._nullable);
        }
    }
}
