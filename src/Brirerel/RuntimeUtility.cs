using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Brirerel {
    /// <summary>
    /// 提供运行时功能。
    /// </summary>
    public static class RuntimeUtility {

        /// <summary>
        /// 释放对象；对象为集合时释放其中每个元素。释放时的异常将被忽略。
        /// </summary>
        /// <param name="value">对象或对象的集合。</param>
        /// <param name="flush">释放数据流之前是否刷新。</param>
        public static void Dispose(object value, bool flush = false) {
            if(value == null) return;
            var disposable = value as IDisposable;
            if(disposable != null) {
                try {
                    // A failed flush does not stop the Dispose below.
                    if(flush && value is Stream) ((Stream)value).Flush();
                } catch { }
                try { disposable.Dispose(); } catch { }
                return;
            }
            var collection = value as IEnumerable;
            // Strings are skipped because they enumerate characters; a disposable collection is
            // disposed itself, not its items.
            if(collection != null && !(value is string)) foreach(var item in collection) Dispose(item, flush);
        }

        /// <summary>
        /// 应用程序所在的目录，不含末尾的分隔符。
        /// </summary>
        public static string ApplicationPath {
            get {
                var path = AppDomain.CurrentDomain.BaseDirectory;
                var trimmed = path.TrimEnd('\\', '/');
                // A root made only of separators, such as "/", is kept rather than becoming empty.
                return trimmed.Length > 0 ? trimmed : path;
            }
        }

        /// <summary>
        /// 属性是否带有指定的特性（含继承的特性）。
        /// </summary>
        public static bool Contains<T>(this PropertyInfo property) where T : Attribute {
            return property != null && property.IsDefined(typeof(T), true);
        }
    }
}
