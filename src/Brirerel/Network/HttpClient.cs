using System;
using System.IO;
using System.Net;

namespace Brirerel.Network {
    /// <summary>
    /// 发送一次 HTTP 请求的客户端。
    /// </summary>
    public class HttpClient {

        /// <summary>
        /// 请求。
        /// </summary>
        public HttpRequest Request { get; } = new HttpRequest();

        /// <summary>
        /// 响应，Send 之后可用。
        /// </summary>
        public HttpResponse Response { get; } = new HttpResponse();

        /// <summary>
        /// 发送请求并读取响应体。返回 NULL 表示成功；非 2xx 状态也作为异常返回，其响应体仍写入 Response.Data。
        /// </summary>
        public Exception Send() {
            Response.Data = Internals.Constant.EmptyBytes;
            try {
                var request = (HttpWebRequest)WebRequest.Create(Request.Url);
                request.Method = Request.Method == HttpMethod.NULL ? "GET" : Request.Method.ToString();
                var data = Request.Data;
                if(data != null && data.Length > 0) {
                    request.ContentLength = data.Length;
                    using(var body = request.GetRequestStream()) body.Write(data, 0, data.Length);
                }
                try {
                    using(var response = (HttpWebResponse)request.GetResponse()) Response.Data = BytesUtility.Read(response.GetResponseStream(), true) ?? Internals.Constant.EmptyBytes;
                } catch(WebException error) {
                    if(error.Response != null) using(var response = error.Response) Response.Data = BytesUtility.Read(response.GetResponseStream(), true) ?? Internals.Constant.EmptyBytes;
                    return error;
                }
                return null;
            } catch(Exception error) { return error; }
        }
    }

    /// <summary>
    /// HttpClient 的请求。
    /// </summary>
    public class HttpRequest {

        /// <summary>
        /// 网址。
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求方法，NULL 按 GET 发送。
        /// </summary>
        public HttpMethod Method { get; set; }

        /// <summary>
        /// 请求体。
        /// </summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// HttpClient 的响应。
    /// </summary>
    public class HttpResponse {

        /// <summary>
        /// 响应体。
        /// </summary>
        public byte[] Data { get; set; }
    }
}
