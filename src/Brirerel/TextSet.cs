/*
 * A string-to-string map that is also a dynamic object, so entries can be read and written as
 * members as well as through the indexer. Keys and values go through one normalising path: null
 * becomes an empty string, and with autotrim both are trimmed when stored and keys are trimmed on
 * lookup. Reads return an empty string for a missing key, never null. Dictionary access is locked
 * on the dictionary itself, and setting Locked rejects every later write.
 */
using System;
using System.Dynamic;
using System.Collections.Generic;

namespace Brirerel {
    /// <summary>
    /// 表示文本集合的数据类型。
    /// </summary>
    [Serializable]
    public class TextSet : DynamicObject {
        [NonSerialized]
        const string Null = "";
        private Dictionary<string, string> _origin;
        private bool _autotrim;
        private bool _locked;

        public string this[string key] {
            get { return Get(key); }
            set { Set(key, value); }
        }

        internal Dictionary<string, string> Origin { get { return _origin; } }

        /// <summary>
        /// 锁定元素。
        /// </summary>
        internal bool Locked { get { return _locked; } set { _locked = value; } }

        /// <summary>
        /// Copies origin into a fresh dictionary, so later changes to the source do not reach this
        /// set. When trimming makes two keys equal, the first one met during enumeration is kept.
        /// </summary>
        private void Constructor(bool autotrim, Dictionary<string, string> origin) {
            _origin = new Dictionary<string, string>();
            _autotrim = autotrim;
            if(origin != null) {
                foreach(var item in origin) {
                    var key = item.Key;
                    if(_autotrim && key.Length > 0) key = key.Trim();
                    if(!_origin.ContainsKey(key)) {
                        var value = item.Value;
                        // A null value is stored as "", with or without autotrim.
                        if(_autotrim && !string.IsNullOrEmpty(value)) value = value.Trim();
                        _origin.Add(key, value ?? Null);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public TextSet(bool autotrim = false) {
            Constructor(autotrim, null);
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public TextSet(Dictionary<string, string> origin, bool autotrim) {
            Constructor(autotrim, origin);
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public TextSet(TextSet origin, bool autotrim) {
            Constructor(autotrim, origin == null ? null : origin.Origin);
        }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public TextSet(ObjectSet<string> origin, bool autotrim) {
            Constructor(autotrim, origin == null ? null : origin.Origin);
        }

        private string Get(string key) {
            bool contains = false;
            return Get(key, ref contains);
        }
        private string Get(string key, ref bool contains) {
            // Null and empty keys map to the empty key. contains tells whether the key existed,
            // which the dynamic getter returns.
            var target = string.IsNullOrEmpty(key) ? "" : (_autotrim ? key.Trim() : key);
            string value = Null;
            lock(_origin) {
                contains = _origin.ContainsKey(target);
                if(contains) value = _origin[target];
            }
            return value ?? Null;
        }

        private bool Set(string key, string value) {
            // While Locked is set, nothing is stored and false is returned.
            if(_locked) return false;

            var target = string.IsNullOrEmpty(key) ? "" : (_autotrim ? key.Trim() : key);
            // Values are trimmed only when they are non-empty; null and empty values are stored as
            // the empty string.
            var changed = string.IsNullOrEmpty(value) ? "" : (_autotrim ? value.Trim() : value);
            lock(_origin) {
                if(_origin.ContainsKey(target)) _origin[target] = changed ?? Null;
                else _origin.Add(target, changed);
            }

            return true;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            bool contains = false;
            // Returning contains makes dynamic access to a missing member fail through the binder
            // instead of yielding an empty string.
            result = this.Get(binder.Name, ref contains);
            return contains;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value) {
            // A value that is not a string becomes null through the as cast and is stored as an
            // empty string. A locked set returns false, so the dynamic assignment fails.
            return Set(binder.Name, value as string);
        }
    }
}
