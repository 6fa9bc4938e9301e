using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brirerel {
    /// <summary>
    /// 表示 JSON 值。读写交由 Newtonsoft.Json 完成。
    /// </summary>
    /// <remarks>
    /// A Json without any token is "none" (a failed parse, a missing property); one holding the
    /// JSON literal null is "null". Only the rest is Available.
    /// </remarks>
    public sealed class Json {

        private JToken _token;

        private Json(JToken token) { _token = token; }

        /// <summary>
        /// 创建空的 JSON 对象。
        /// </summary>
        public static Json NewObject() { return new Json(new JObject()); }

        /// <summary>
        /// 创建空的 JSON 数组。
        /// </summary>
        public static Json NewArray() { return new Json(new JArray()); }

        /// <summary>
        /// 解析 JSON 文本。无法解析时返回 IsNone 的实例。
        /// </summary>
        public static Json From(string text) {
            if(string.IsNullOrEmpty(text)) return new Json(null);
            try {
                // Date-like strings stay strings; Newtonsoft would turn them into dates otherwise.
                using(var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
                    var token = JToken.ReadFrom(reader);
                    // Text after the first value (such as "{} x") makes the whole text invalid.
                    if(reader.Read()) return new Json(null);
                    return new Json(token);
                }
            } catch { return new Json(null); }
        }

        /// <summary>
        /// 将对象转换为 JSON：数组、列表、字典及对象的公共属性。
        /// </summary>
        /// <param name="value">对象。</param>
        /// <param name="lower">属性名称及字典的键转为小写。</param>
        /// <param name="depth">展开的深度，0 仅展开顶层。小于 0 则不限深度。</param>
        /// <param name="force">强制转换：跳过无法读取的属性，而不是使整个转换失败。</param>
        public static Json From(object value, bool lower, int depth, bool force) {
            try { return new Json(ToToken(value, lower, depth, force, 0)); } catch { return new Json(null); }
        }

        private static JToken ToToken(object value, bool lower, int depth, bool force, int level) {
            if(value == null || value is DBNull) return JValue.CreateNull();
            if(value is Json) { var token = ((Json)value)._token; return token == null ? JValue.CreateNull() : Rename(token.DeepClone(), lower ? (Func<string, string>)TextUtility.Lower : null); }
            if(value is IToJson) return ToToken(((IToJson)value).ToJson(), lower, depth, force, level);
            var type = value.GetType();
            if(value is string || value is byte[] || type.IsPrimitive || type.IsEnum || value is decimal || value is DateTime || value is DateTimeOffset || value is Guid || value is TimeSpan || value is Uri) return JToken.FromObject(value);
            // Containers below the depth limit are written as null.
            if(depth >= 0 && level > depth) return JValue.CreateNull();
            if(value is IDictionary) {
                var obj = new JObject();
                foreach(DictionaryEntry entry in (IDictionary)value) {
                    var name = entry.Key.ToString();
                    obj[lower ? TextUtility.Lower(name) : name] = ToToken(entry.Value, lower, depth, force, level + 1);
                }
                return obj;
            }
            if(value is IEnumerable) {
                var array = new JArray();
                foreach(var item in (IEnumerable)value) array.Add(ToToken(item, lower, depth, force, level + 1));
                return array;
            }
            var result = new JObject();
            foreach(var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if(!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                JToken token;
                try { token = ToToken(property.GetValue(value, null), lower, depth, force, level + 1); } catch { if(force) continue; throw; }
                result[lower ? TextUtility.Lower(property.Name) : property.Name] = token;
            }
            return result;
        }

        /// <summary>
        /// 将属性名称转为小写（含子级）。直接修改并返回此实例。
        /// </summary>
        public static Json Lower(Json json) {
            if(json != null && json._token != null) json._token = Rename(json._token, TextUtility.Lower);
            return json;
        }

        /// <summary>
        /// 将属性名称转为小驼峰格式（含子级），例如 UserName 转为 userName。直接修改并返回此实例。
        /// </summary>
        public static Json Camel(Json json) {
            if(json != null && json._token != null) json._token = Rename(json._token, name => string.IsNullOrEmpty(name) ? name : char.ToLowerInvariant(name[0]) + name.Substring(1));
            return json;
        }

        /// <summary>
        /// Renames the properties of every object in the tree in place, keeping their order; when
        /// two names become equal the later value wins.
        /// </summary>
        private static JToken Rename(JToken token, Func<string, string> rename) {
            if(rename == null) return token;
            if(token is JObject) {
                var obj = (JObject)token;
                var properties = new List<JProperty>(obj.Properties());
                obj.RemoveAll();
                foreach(var property in properties) obj[rename(property.Name)] = Rename(property.Value, rename);
            } else if(token is JArray) {
                foreach(var item in (JArray)token) Rename(item, rename);
            } else if(token is JProperty) {
                Rename(((JProperty)token).Value, rename);
            }
            return token;
        }

        /// <summary>
        /// 获取或设置属性的文本值。不存在或为 null 时返回 null。
        /// </summary>
        public string this[string name] {
            get {
                var obj = _token as JObject;
                if(obj == null || name == null) return null;
                var value = obj[name];
                if(value == null || value.Type == JTokenType.Null) return null;
                if(value.Type == JTokenType.String) return (string)value;
                return value.ToString(Formatting.None);
            }
            set {
                var obj = _token as JObject;
                if(obj == null || name == null) return;
                obj[name] = value;
            }
        }

        /// <summary>
        /// 设置属性。
        /// </summary>
        public void SetProperty(string name, string value) { SetToken(name, value); }

        /// <summary>
        /// 设置属性。
        /// </summary>
        public void SetProperty(string name, int value) { SetToken(name, value); }

        /// <summary>
        /// 设置属性。
        /// </summary>
        public void SetProperty(string name, long value) { SetToken(name, value); }

        /// <summary>
        /// 设置属性。值为 null 或 IsNone 时写入 null。
        /// </summary>
        public void SetProperty(string name, Json value) {
            SetToken(name, value == null || value._token == null ? JValue.CreateNull() : value._token);
        }

        private void SetToken(string name, JToken value) {
            var obj = _token as JObject;
            if(obj == null || name == null) return;
            // A token that already sits in another container is copied by Newtonsoft here.
            obj[name] = value ?? JValue.CreateNull();
        }

        /// <summary>
        /// 获取属性的值。不存在时返回 IsNone 的实例。
        /// </summary>
        public Json GetProperty(string name) {
            var obj = _token as JObject;
            if(obj == null || name == null) return new Json(null);
            return new Json(obj[name]);
        }

        /// <summary>
        /// 获取对象的所有属性。每个元素的 IsProperty 为 True。非对象返回 null。
        /// </summary>
        public Json[] GetProperties() {
            var obj = _token as JObject;
            if(obj == null) return null;
            var list = new List<Json>();
            foreach(var property in obj.Properties()) list.Add(new Json(property));
            return list.ToArray();
        }

        /// <summary>
        /// 向数组添加元素。
        /// </summary>
        public void AddItem(Json item) {
            var array = _token as JArray;
            if(array == null) return;
            array.Add(item == null || item._token == null ? JValue.CreateNull() : item._token);
        }

        /// <summary>
        /// 以指定的值替换此实例的值。值为 null 时此实例变为 IsNone。
        /// </summary>
        public void Reset(Json value) {
            var token = value == null || value._token == null ? null : value._token.DeepClone();
            // Inside a container the old token is replaced there too, so the parent sees the change.
            if(token != null && _token != null && _token.Parent != null && !(_token is JProperty)) _token.Replace(token);
            _token = token;
        }

        /// <summary>
        /// 是否为 JSON 的 null。
        /// </summary>
        public bool IsNull { get { return _token != null && _token.Type == JTokenType.Null; } }

        /// <summary>
        /// 是否没有任何值。
        /// </summary>
        public bool IsNone { get { return _token == null; } }

        /// <summary>
        /// 是否含有可用的值。
        /// </summary>
        public bool Available { get { return !IsNone && !IsNull; } }

        /// <summary>
        /// 是否为对象。
        /// </summary>
        public bool IsObject { get { return _token is JObject; } }

        /// <summary>
        /// 是否为对象的属性（由 GetProperties 获得）。
        /// </summary>
        public bool IsProperty { get { return _token is JProperty; } }

        /// <summary>
        /// 属性的名称；非属性返回 null。
        /// </summary>
        public string Name { get { var property = _token as JProperty; return property == null ? null : property.Name; } }

        /// <summary>
        /// 值：文本、数字和布尔值返回其本身，对象和数组返回 Json，null 和无值返回 null。属性返回其值。
        /// </summary>
        public object Value {
            get {
                var token = _token is JProperty ? ((JProperty)_token).Value : _token;
                if(token == null || token.Type == JTokenType.Null) return null;
                if(token is JValue) return ((JValue)token).Value;
                return new Json(token);
            }
        }

        /// <summary>
        /// 生成紧凑的 JSON 文本；无值时返回空字符串。
        /// </summary>
        public override string ToString() { return ToString(false); }

        /// <summary>
        /// 生成 JSON 文本。
        /// </summary>
        /// <param name="indented">是否缩进。</param>
        public string ToString(bool indented) {
            if(_token == null) return "";
            return _token.ToString(indented ? Formatting.Indented : Formatting.None);
        }
    }
}
