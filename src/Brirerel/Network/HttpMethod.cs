/*
 * Names the HTTP request methods that HttpRequest.Method can hold for HttpClient.Send.
 */
namespace Brirerel.Network {
    /// <summary>
    /// HTTP 请求方法。NULL 表示未知或未指定。
    /// </summary>
    public enum HttpMethod {
        /// <summary>
        /// First member, so it is value 0, the default of an unset Method, which Send sends as GET.
        /// </summary>
        NULL,
        OPTIONS,
        POST,
        GET,
        CONNECT,
        DELETE,
        HEAD,
        PATCH,
        PUT,
        TRACE
    }
}
