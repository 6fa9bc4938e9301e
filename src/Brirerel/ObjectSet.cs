using System;
using System.Collections.Generic;

namespace Brirerel {
    /// <summary>
    /// 表示以文本为键的对象集合。
    /// </summary>
    [Serializable]
    public class ObjectSet<T> {
        private Dictionary<string, T> _origin = new Dictionary<string, T>();

        internal Dictionary<string, T> Origin { get { return _origin; } }

        /// <summary>
        /// 获取或设置指定键的值。键不存在时返回默认值。
        /// </summary>
        public T this[string key] {
            // Null keys are stored under "", as TextSet does.
            get { T value; lock(_origin) return _origin.TryGetValue(key ?? "", out value) ? value : default(T); }
            set { lock(_origin) _origin[key ?? ""] = value; }
        }
    }
}
