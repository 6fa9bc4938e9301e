/*
 * Abstracts the host server. Implementations read request details and the request body. They also
 * receive the response status, header, cache, content type, length and redirect calls, and supply
 * the stream the body is written to. The Pre hooks return null, and End and Dispose do nothing
 * unless overridden.
 */
using System;
using Brirerel.Network;
using System.IO;

namespace Brirerel.Web
{
    public abstract class ApiProvider : IDisposable
    {
        /// <summary>取得或设置此 <see cref="ApiProvider"/> 的 <see cref="ApiOptions"/>。</summary>
        public ApiOptions Options { get; set; }

        #region 获取请求

        public abstract HttpMethod GetMethod();

        /// <summary>客户端的 IP。</summary>
        public abstract string GetClientIP();

        /// <summary>客户端请求的 URL。</summary>
        public abstract Uri GetUrl();

        /// <summary>由浏览器指定的请求来源。</summary>
        public abstract string GetReferrer();

        public abstract StringPairs GetHeaders();

        public abstract string GetContentType();

        public abstract long GetContentLength();
        
        #endregion

        /// <summary>返回数据流。此方法可能在 <see cref="ApiProvider.SetHeader(string, string)"/> 之前或之后调用，也可能在 <see cref="ApiProvider.SetContentType(string)"/> 和 <see cref="ApiProvider.SetContentLength(long)"/> 之前或之后调用。</summary>
        public abstract Stream RequestBody();
        
        #region 响应方法

        public abstract void SetStatus(string status);

        /// <summary>
        /// Returns a string; ApiModel.SetAttachment ignores the value.
        /// </summary>
        public abstract string SetHeader(string name, string value);

        /// <summary>
        /// Receives ApiModel.Expires, already clamped to 0..2592000 seconds.
        /// </summary>
        public abstract void SetCache(int seconds);

        public abstract void SetContentType(string value);

        /// <summary>
        /// ApiModel passes the byte count it is about to write, or for a stream the length
        /// remaining from its current position.
        /// </summary>
        public abstract void SetContentLength(long value);

        public abstract void SetRedirect(string location);
        
        #endregion
        
        /// <summary>打开响应数据流。</summary>
        public abstract Stream ResponseBody();

        public virtual string PreInvoke()
        {
            return null;
        }

        public virtual string PreRead()
        {
            return null;
        }

        public virtual string PreWrite()
        {
            return null;
        }

        public virtual void End()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
