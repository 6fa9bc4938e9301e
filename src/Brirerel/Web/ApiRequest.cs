/*
 * Carries one parsed request: client and URL details, application-level identifiers, and the body
 * in raw, text and JSON forms. It also holds name/value collections for query parameters, headers
 * and cookies, each starting empty but replaceable. Because it is marked Serializable, its fields,
 * including the internal URL segments, take part in binary serialization.
 */
using System;
using Brirerel.Network;

namespace Brirerel.Web
{
    using System.Net.NetworkInformation;

    /// <summary>表示一次请求。</summary>
    [Serializable]
    public sealed class ApiRequest
    {
        #region 属性

        /// <summary>取得或设置请求客户端的 IP 地址。</summary>
        public string IP { get; set; }

        /// <summary>取得或设置请求的网址。</summary>
        public Uri Url { get; set; }

        /// <summary>取得或设置请求来源的网址。</summary>
        public string Referrer { get; set; }

        /// <summary>取得或设置请求客户端标识字符串。</summary>
        public string UserAgent { get; set; }

        /// <summary>取得或设置请求方法。</summary>
        public HttpMethod Method { get; set; }

        /// <summary>取得或设置应用程序名称。</summary>
        public string Application { get; set; }

        /// <summary>取得或设置一个函数的名称。</summary>
        public string Function { get; set; }

        /// <summary>取得或设置随机字符串。</summary>
        public string Random { get; set; }

        /// <summary>取得或设置应用票据。</summary>
        public string Ticket { get; set; }

        /// <summary>取得或设置应用会话标识。</summary>
        public string Session { get; set; }

        /// <summary>取得或设置页面标识。</summary>
        public string Page { get; set; }

        /// <summary>取得或设置请求的数据。</summary>
        public byte[] PostData { get; set; }

        /// <summary>取得或设置请求的文本。</summary>
        public string PostText { get; set; }

        /// <summary>取得或设置请求的 JSON 对象。</summary>
        public Json PostJson { get; set; }

        /// <summary>取得或设置请求包含的 JSON 数据。</summary>
        public Json Data
        {
            get
            {
                // Created lazily, so the getter never returns null. Assigning null just makes the
                // next read create a fresh empty object.
                if (_data == null)
                {
                    _data = Json.NewObject();
                }
                return _data;
            }
            set
            {
                _data = value;
            }
        }
        /// <summary>
        /// Backing field for Data; it stays null until Data is first read or set.
        /// </summary>
        private Json _data;

        /// <summary>取得网址中的参数。</summary>
        public StringPairs Parameters { get; set; } = new StringPairs();

        /// <summary>取得请求头。</summary>
        public StringPairs Headers { get; set; } = new StringPairs();

        /// <summary>取得 Cookies 集合。</summary>
        public StringPairs Cookies { get; set; } = new StringPairs();

        /// <summary>取得或设置网址的节。</summary>
        internal string[] _segmentals;

        #endregion

    }
}
