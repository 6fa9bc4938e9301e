/*
 * An ordered list of string pairs that allows repeated keys, with lookups that scan the whole list
 * and try an exact key before a case-insensitive one. Pairs keep the order they were added until
 * one of the sort methods runs. The indexer and GetValue skip pairs with empty values, while
 * GetValues and HasKey do not. ToJson turns the list into a JSON array of key and value objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Brirerel {
    /// <summary>
    /// 表示文本集合的类型。
    /// </summary>
    [Serializable]
    public class StringPairs : List<KeyValuePair<string, string>>, IToJson {

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public StringPairs() : base() { }

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public StringPairs(int capacity) : base(capacity) { }

        /// <summary>
        /// 获取首个具有所指定名称的元素。是 GetValue(string, true) 的简写。
        /// </summary>
        /// <param name="key">要检索的元素的 Name。</param>
        public string this[string key] { get { return GetValue(key, true); } }

        /// <summary>
        /// 添加键值对。
        /// </summary>
        public string Add(string key, string value) {
            // A null or empty key returns an error message instead of throwing; a null value is
            // allowed. A repeated key is appended as a new pair, never merged.
            if(string.IsNullOrEmpty(key)) return "参数 Key 无效。";
            var kv = new KeyValuePair<string, string>(key, value);
            Add(kv);
            return null;
        }

        /// <summary>
        /// 按升序对 System.Collections.Generic.List<T> 中的元素进行排序。
        /// </summary>
        public void Sort() {
            SortAsc();
        }

        /// <summary>
        /// 按升序对 System.Collections.Generic.List<T> 中的元素进行排序。
        /// </summary>
        public void SortAsc() {
            // Keys are compared with string.CompareTo, which is culture-sensitive.
            Sort((KeyValuePair<string, string> a, KeyValuePair<string, string> b) => { return a.Key.CompareTo(b.Key); });
        }

        /// <summary>
        /// 按升序对 System.Collections.Generic.List<T> 中的元素进行排序。
        /// </summary>
        public void SortDesc() {
            // The lambda names its parameters b and a in swapped order, so every comparison is
            // reversed and the keys end up descending.
            Sort((KeyValuePair<string, string> b, KeyValuePair<string, string> a) => { return a.Key.CompareTo(b.Key); });
        }

        /// <summary>
        /// 获取集合中所有的键。
        /// </summary>
        public string[] GetAllKeys() {
            var keys = new string[Count];
            for(int i = 0; i < Count; i ++) keys[i] = this[i].Key;
            return keys;
        }

        /// <summary>
        /// 获取特定键的键和值组成的列表。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="ignoreCase">忽略大小写。</param>
        /// <param name="withEmpty">是否包含空字符串。</param>
        public string[] GetValues(string key, bool ignoreCase = true, bool withEmpty = true) {
            // Values are collected in list order, matching the key exactly or, with ignoreCase,
            // after TextUtility.Lower. Example with pairs (a,1), (A,2), (a,empty): the result is
            // 1, 2, empty; withEmpty false gives 1, 2; ignoreCase false gives 1 and empty.
            if(string.IsNullOrEmpty(key)) return new string[0];
            var lowerKey = TextUtility.Lower(key);
            var list = new List<string>();
            foreach(var pair in this) {
                if(pair.Key == key) {
                    if(withEmpty || !string.IsNullOrEmpty(pair.Value)) list.Add(pair.Value);
                } else if(ignoreCase && TextUtility.Lower(pair.Key) == lowerKey) {
                    if(withEmpty || !string.IsNullOrEmpty(pair.Value)) list.Add(pair.Value);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 获取指定 Name 的 Value，当存在多个相同键的元素时，获取首个元素的 Value。
        /// 默认情况下 key 区分大小写，但当此集合中没有与 key 完全匹配的键时，将尝试不区分大小写的从集合中查找对应的键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="ignoreCase">如果键存在多个符合不区分大小写条件的值时，是否返回第一个匹配的键。</param>
        public string GetValue(string key, bool ignoreCase = true) {
            // The first pass returns the first exact match with a non-empty value, and only if
            // none exists does the second pass compare lowered keys. Example: pairs (A,1) and
            // (a,empty) with key a skip the empty exact match and return 1; with ignoreCase false
            // the result is null.
            if(string.IsNullOrEmpty(key)) return null;
            foreach(var kv in this) {
                if(!string.IsNullOrEmpty(kv.Key) && kv.Key == key && !string.IsNullOrEmpty(kv.Value)) return kv.Value;
            }
            if(ignoreCase) {
                var lower = TextUtility.Lower(key);
                foreach(var kv in this) {
                    if(!string.IsNullOrEmpty(kv.Key) && TextUtility.Lower(kv.Key) == lower && !string.IsNullOrEmpty(kv.Value)) return kv.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 检查是否包含指定键。
        /// </summary>
        /// <param name="key">键。</param>
        /// <param name="ignoreCase">忽略大小写。</param>
        public bool HasKey(string key, bool ignoreCase = false) {
            // ignoreCase defaults to false here, unlike in GetValue. An empty key searches for a
            // pair whose key is null or empty.
            string lower = ignoreCase ? key.Lower() : key;
            if(string.IsNullOrEmpty(lower)) {
                var keys = GetAllKeys();
                foreach(var k in keys) if(string.IsNullOrEmpty(k)) return true;
            } else {
                var keys = GetAllKeys();
                foreach(var k in keys) {
                    var key2 = ignoreCase ? k.Lower() : k;
                    if(lower == key2) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 转换为 JSON。
        /// </summary>
        public Json ToJson() {
            return ToJson(false);
        }
        /// <summary>
        /// lowerKey switches the member names from Key and Value to key and value; null members are
        /// written as empty strings.
        /// </summary>
        public Json ToJson(bool lowerKey) {
            Json json = Json.NewArray();
            foreach(var item in this) {
                var j = Json.NewObject();
                j[lowerKey ? "key" : "Key"] = item.Key ?? "";
                j[lowerKey ? "value" : "Value"] = item.Value ?? "";
                json.AddItem(j);
            }
            return json;
        }

        /// <summary>
        /// The NameValueCollection indexer joins several values of one key with commas, so each key
        /// becomes one pair. Null or empty keys are dropped by Add, and the capacity is trimmed to
        /// the count.
        /// </summary>
        public static StringPairs From(NameValueCollection collection) {
            var strings = new StringPairs();
            if(collection != null) {
                strings.Capacity = collection.Count;
                foreach(var key in collection.AllKeys) strings.Add(key, collection[key]);
                strings.Capacity =strings.Count;
            }
            return strings;
        }
    }
}
