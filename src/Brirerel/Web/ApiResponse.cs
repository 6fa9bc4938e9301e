/*
 * Collects the outcome of one API call: identifiers echoed from the request, timing, status and
 * message, and a JSON data bag. It also holds the headers and cookies to send and an optional
 * ApiModel that produces the body.
 */
using System;

namespace Brirerel.Web
{
    /// <summary>表示 API 调用的一次响应。</summary>
    [Serializable]
    public sealed class ApiResponse
    {
        #region 属性

        /// <summary>以毫秒表示的请求方法总执行时长。</summary>
        public long Duration { get; set; }

        /// <summary>应用程序名称。</summary>
        public string Application { get; set; }

        /// <summary>函数。</summary>
        public string Function { get; set; }

        /// <summary>随机字符串。</summary>
        public string Random { get; set; }

        private ApiModel _model;

        /// <summary>输出模型。</summary>
        public ApiModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                // The new model is stored before the previous one goes to RuntimeUtility.Dispose.
                // Assigning the same instance again also passes it there.
                var previous = _model;
                _model = value;
                RuntimeUtility.Dispose(previous);
            }
        }

        /// <summary>是否需要缩进。</summary>
        public bool Indented { get; set; }

        /// <summary>状态。</summary>
        public string Status { get; set; }

        /// <summary>消息。</summary>
        public string Message { get; set; }

        /// <summary>取得此 <see cref="ApiResponse"/> 附加的一组数据。</summary>
        public Json Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Null is replaced by an empty object. Together with the field initializer, this
                // keeps Data non-null.
                _data = value ?? Json.NewObject();
            }
        }
        private Json _data = Json.NewObject();

        /// <summary>获取响应头字典。</summary>
        public StringPairs Headers { get; set; } = new StringPairs();

        /// <summary>获取预备的 Cookies。</summary>
        public StringPairs Cookies { get; set; } = new StringPairs();

        /// <summary>获取或设置指定名称的值。</summary>
        public string this[string name]
        {
            get
            {
                // Goes through Data, which is never null, so the indexer needs no null check.
                return Data[name];
            }
            set
            {
                Data[name] = value;
            }
        }

        #endregion
    }
}
