/*
 * Static helpers that sit between an HTTP layer and the Api controllers: they parse client IPs,
 * query strings, URL path segments and method names, look up a named parameter first in the
 * request's JSON data and then in its query parameters, and write results or failures into an
 * ApiResponse. Controllers and models are wired by assigning the same request, response and
 * options objects, so everything a helper writes lands in the shared response. Writes to
 * ApiResponse.Model go through its setter, which disposes the previous model. The public Respond
 * overloads return null on success and an error message otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Brirerel.Network;
using System.Net;

namespace Brirerel.Web
{
    using System.Collections;
    using Brirerel.Source;

    /// <summary>提供在 Web 项目中的实用办法。</summary>
    public static class ApiUtility
    {
        #region IP 和 URL

        /// <summary>取得 IP。</summary>
        public static string TrimIP(string text)
        {
            // Null, empty or whitespace-only input gives "" rather than null, so callers test the
            // result with string.IsNullOrEmpty.
            string value = TextUtility.Trim(text);
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            string ip = TextUtility.Trim(value.Split(':')[0]);
            if (!NetworkUtility.IsIP(ip))
            {
                return "";
            }
            return ip;
        }

        #endregion

        #region 参数

        /// <summary>匹配 URL 中的参数。</summary>
        public static StringPairs Parameters(string query, bool decode = true)
        {
            // A leading '?' is optional. A pair without '=' gets the value "". Keys are kept in
            // order and may repeat.
            string url = query;
            // A null or empty query still returns this empty collection, never null.
            StringPairs parameters = new StringPairs();
            if (!string.IsNullOrEmpty(url))
            {
                if (url[0] == '?')
                {
                    url = url.Substring(1);
                }
                // Splitting happens before decoding, so an escaped "%26" or "%3D" inside a value
                // stays part of that value. Example: "?a=1&b&a=2" gives (a,"1"), (b,""), (a,"2").
                string[] nvs = url.Split('&');
                foreach (var nv in nvs)
                {
                    // Only the first '=' separates the key, so "k=x=y" gives key "k" and value
                    // "x=y".
                    int pos = nv.IndexOf("=");
                    string n = pos < 0 ? nv : nv.Substring(0, pos);
                    string v = pos < 0 ? "" : nv.Substring(pos + 1);
                    if (decode)
                    {
                        n = TextUtility.DecodeUrl(n);
                        v = TextUtility.DecodeUrl(v);
                    }
                    parameters.Add(n, v);
                }
            }
            return parameters;
        }

        /// <summary>取得参数的值。</summary>
        public static string Parameter(string encoded, bool trim, params string[] names)
        {
            if (string.IsNullOrEmpty(encoded))
            {
                return null;
            }
            if (names == null || names.Length < 1)
            {
                return null;
            }
            // Names are lower-cased and empty ones dropped; if none remain the result is null
            // before the query is even parsed.
            List<string> lowers = new List<string>(names.Length);
            foreach (var name in names)
            {
                var lower = TextUtility.Lower(name);
                if (!string.IsNullOrEmpty(lower))
                {
                    lowers.Add(lower);
                }
            }
            if (lowers.Count < 1)
            {
                return null;
            }
            // Parsed with decoding on, so keys are compared in decoded form and values come back
            // decoded.
            StringPairs parameters = Parameters(encoded);
            bool matchName = false;
            foreach (var pair in parameters)
            {
                string key = pair.Key;
                string val = pair.Value;
                // Trimming comes before the emptiness test, so a whitespace-only value counts as a
                // matched name but not as a result.
                if (trim)
                {
                    val = TextUtility.Trim(val);
                }
                var lowerKey = TextUtility.Lower(key);
                // The first non-empty match in query order wins. Example: "?Id=&id=5" with name
                // "ID": "Id" matches but is empty, then "id" returns "5"; with only "?Id=" the
                // result is "".
                if (lowers.Contains(lowerKey))
                {
                    matchName = true;
                    if (!string.IsNullOrEmpty(val))
                    {
                        return val;
                    }
                }
            }
            // null means no key matched any name; "" means at least one matched but every match
            // was empty.
            if (!matchName)
            {
                return null;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Like the encoded overload, this returns null when nothing matches and "" when every
        /// match is empty.
        /// </summary>
        public static string Parameter(StringPairs parameters, bool trim, params string[] names)
        {
            // An empty collection returns null without looking at the names.
            if (parameters == null || parameters.Count < 1)
            {
                return null;
            }
            if (names == null || names.Length < 1)
            {
                return null;
            }
            // Unlike the encoded overload, an all-empty name list is not rejected here; lowers
            // stays empty, no key matches and the result is null.
            List<string> lowers = new List<string>(names.Length);
            foreach (var name in names)
            {
                var lower = TextUtility.Lower(name);
                if (!string.IsNullOrEmpty(lower))
                {
                    lowers.Add(lower);
                }
            }
            bool matchName = false;
            foreach (var pair in parameters)
            {
                var lowerKey = TextUtility.Lower(pair.Key);
                if (lowers.Contains(lowerKey))
                {
                    matchName = true;
                    var value = pair.Value;
                    if (trim)
                    {
                        value = TextUtility.Trim(value);
                    }
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
            }
            return matchName ? "" : null;
        }
        #endregion

        #region 参数

        /// <summary>取得请求客户端标识字符串。</summary>
        public static string UserAgent(StringPairs headers)
        {
            // Null headers give null; otherwise the lookup is delegated to StringPairs.GetValue
            // with the lower-case header name.
            if(headers != null)
            {
                return headers.GetValue("user-agent", true);
            }
            return null;
        }

        #endregion

        #region 网址

        /// <summary>
        /// Splits Uri.AbsolutePath on '/'. A null Uri or empty path gives null, which Segmental
        /// then turns into a null segment.
        /// </summary>
        private static string[] Segmentals(Uri url)
        {
            if (url == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(url.AbsolutePath))
            {
                return null;
            }
            return url.AbsolutePath.Split('/');
        }

        /// <summary>
        /// The path is split on '/', so "/a/b/c" gives ["", "a", "b", "c"]. Index 0 is always the
        /// empty leading part and is rejected; the default index 3 is "c".
        /// </summary>
        private static string Segmental(string[] segmentals, int index = 3, bool decode = false)
        {
            if (segmentals == null || segmentals.Length < 1)
            {
                return null;
            }
            // An out-of-range index returns null rather than throwing; "/a" splits into two parts,
            // so only index 1 is valid there.
            if (index < 1 || index >= segmentals.Length)
            {
                return null;
            }
            string value = segmentals[index];
            // Decoding is off by default, so a segment like "a%20b" is returned as-is unless
            // decode is true.
            if (decode)
            {
                value = TextUtility.DecodeUrl(value);
            }
            return value;
        }

        /// <summary>取得网址中指定位置的节。</summary>
        public static string Segmental(this ApiRequest request, int index = 3, bool decode = false)
        {
            if (request == null)
            {
                return null;
            }
            // The split is computed once and cached in request._segmentals, so later calls reuse
            // it; while Segmentals gives null it is retried on each call.
            if (request._segmentals == null)
            {
                request._segmentals = Segmentals(request.Url);
            }
            return Segmental(request._segmentals, index, decode);
        }

        #endregion

        /// <summary>将标识请求方法的字符串解析为 <see cref="HttpMethod"/>。</summary>
        public static HttpMethod Method(string method)
        {
            // Matching uses Contains with OPTIONS, POST and GET checked first, so any string
            // containing one of these resolves to that method. Unknown or empty input gives
            // HttpMethod.NULL.
            if (!string.IsNullOrEmpty(method))
            {
                // Uppercasing makes the match case-insensitive, so "post" resolves to POST.
                string str = TextUtility.Upper(method);
                if (str.Contains("OPTIONS"))
                {
                    return HttpMethod.OPTIONS;
                }
                if (str.Contains("POST"))
                {
                    return HttpMethod.POST;
                }
                if (str.Contains("GET"))
                {
                    return HttpMethod.GET;
                }
                if (str.Contains("CONNECT"))
                {
                    return HttpMethod.CONNECT;
                }
                if (str.Contains("DELETE"))
                {
                    return HttpMethod.DELETE;
                }
                if (str.Contains("HEAD"))
                {
                    return HttpMethod.HEAD;
                }
                if (str.Contains("PATCH"))
                {
                    return HttpMethod.PATCH;
                }
                if (str.Contains("PUT"))
                {
                    return HttpMethod.PUT;
                }
                if (str.Contains("TRACE"))
                {
                    return HttpMethod.TRACE;
                }
            }
            return HttpMethod.NULL;
        }

        /// <summary>取得反向代理链的 IP。</summary>
        public static string[] GetForwardedIP(StringPairs headers)
        {
            // Null headers or a missing or empty X-Forwarded-For header give an empty array, never
            // null.
            if (headers != null)
            {
                string x = headers.GetValue("x-forwarded-for", true);
                if (!string.IsNullOrEmpty(x))
                {
                    List<string> result = new List<string>();
                    // Splitting on both comma and space leaves empty pieces for ", ". TrimIP turns
                    // them into "" and they are dropped, so the result keeps only valid IPs in
                    // header order.
                    string[] xs = x.Split(new char[] { ',', ' ' });
                    foreach (var e in xs)
                    {
                        string ip = ApiUtility.TrimIP(e);
                        if (!string.IsNullOrEmpty(ip))
                        {
                            result.Add(ip);
                        }
                    }
                    return result.ToArray();
                }
            }
            return new string[0];
        }

        /// <summary>设置属性。</summary>
        public static void SetProperties(ApiController controller, ApiRequest request, ApiResponse response, ApiOptions options)
        {
            // A null controller is ignored; null request, response or options are assigned as
            // given.
            if (controller == null)
            {
                return;
            }
            // The same objects are assigned, so the controller writes into the caller's response.
            controller.Request = request;
            controller.Response = response;
            controller._options = options;
        }

        /// <summary>为 <see cref="ApiController"/> 初始化生成器。</summary>
        public static Func<ApiController, bool> GetInitialier(this ApiController controller)
        {
            if (controller != null)
            {
                // Returns the controller's _func delegate, which UseDefault runs; a null
                // controller gives null.
                return controller._func;
            }
            return null;
        }

        /// <summary>获取默认动作。</summary>
        public static Action<ApiController> GetDefault(this ApiController controller)
        {
            if(controller != null)
            {
                // Returns the controller's _default delegate; a null controller gives null.
                return controller._default;
            }
            return null;
        }

        /// <summary>获取 Api 选项。</summary>
        public static ApiOptions GetOptions(this ApiController controller)
        {
            if(controller != null)
            {
                // Options come from SetProperties or Create; a null controller gives null.
                return controller._options;
            }
            return null;
        }

        /// <summary>
        /// Forwards the current request as a JSON POST to url and copies the remote "data" into the
        /// response when its status is "ok". Returns null on success or an error message otherwise;
        /// transport errors do not mark the response as failed.
        /// </summary>
        private static string Transfer(ApiController controller, string url, string application = null, string function = null)
        {
            // These guards return a message without touching the response, since there may be no
            // response to mark.
            if (controller == null || controller.Request == null || controller.Response == null)
            {
                return "ApiControllser 无效。";
            }
            if (url.IsEmpty())
            {
                return "ApiController 无效。";
            }
            // The payload gets a fresh random GUID on each call; application and function fall
            // back to the current request's values when the argument is empty, and data, session,
            // ticket and page are copied from the current request.
            Json json = Json.NewObject();
            json.SetProperty("random", TextUtility.Guid(false, true));
            json.SetProperty("application", application.IsEmpty() ? controller.Request.Application : application);
            json.SetProperty("function", function.IsEmpty() ? controller.Request.Function : function);
            json.SetProperty("data", controller.Request.Data);
            json.SetProperty("session", controller.Request.Session);
            json.SetProperty("ticket", controller.Request.Ticket);
            json.SetProperty("page", controller.Request.Page);
            HttpClient webclient = new HttpClient();
            webclient.Request.Url = url;
            webclient.Request.Method = HttpMethod.POST;
            // The JSON text is converted to bytes and sent as the POST body.
            webclient.Request.Data = json.ToString().Bytes();
            Exception error = webclient.Send();
            if (error != null)
            {
                return error.Message;
            }
            // The remote body is parsed as JSON; a null or unavailable result marks the response
            // as failed.
            Json responsed = Json.From(webclient.Response.Data.Text());
            if (responsed == null || !responsed.Available)
            {
                controller.Response.Error("请求失败。");
                return "请求失败。";
            }
            // Any status other than "ok" copies the remote message into the error; a null remote
            // message is stored as "" by Error.
            if (responsed["status"] != "ok")
            {
                controller.Response.Error(responsed["message"]);
                return responsed["message"];
            }
            // Reset replaces the contents of Data with the remote "data" property; the null return
            // means success.
            controller.Response.Data.Reset(responsed.GetProperty("data"));
            return null;
        }

        /// <summary>创建控制器。</summary>
        public static T Create<T>(this ApiController current)
            where T : ApiController, new()
        {
            // Shares the caller's request, response and options.
            T controller = new T();
            // A null current yields a controller with no request, response or options set.
            if (current != null)
            {
                // Because the response is shared, anything the new controller responds lands in
                // the caller's response.
                controller.Request = current.Request;
                controller.Response = current.Response;
                controller._options = current._options;
            }
            return controller;
        }

        /// <summary>使用 <see cref="DefaultController"/>。</summary>
        public static void UseDefault(this ApiController current)
        {
            if (current == null)
            {
                return;
            }
            // A missing current, options or options.Default ends quietly with nothing run.
            var options = current.GetOptions();
            if (options == null)
            {
                return;
            }
            var type = options.Default;
            if (type == null)
            {
                return;
            }
            ApiController controller = null;
            try
            {
                // Construction and property setup failures are swallowed and the default
                // controller is skipped. Exceptions from the initializer itself propagate.
                controller = (ApiController)Activator.CreateInstance(type);
                // The default controller is wired to the current request, response and options, so
                // its output goes to the same response.
                ApiUtility.SetProperties(controller, current.Request, current.Response, options);
            }
            catch
            {
                return;
            }
            // The new controller's _func delegate is run once with that controller; when it is
            // null nothing happens and no error is reported.
            var initializer = controller.GetInitialier();
            if (initializer == null)
            {
                return;
            }
            initializer(controller);
        }

        #region 请求

        /// <summary>依次循环各个层级，以匹配一个名称存在的值。如果到达最末尾层还是没有匹配，则返回 null 值。如果仅匹配到一个名称，但没有任何一个值，即使空字符串也会被返回。</summary>
        public static string Parameter(this ApiRequest request, params string[] names)
        {
            // This extension form always trims values before testing them.
            return Parameter(request, true, names);
        }

        public static string Parameter(ApiRequest request, bool trim, params string[] names)
        {
            if (request == null)
            {
                return null;
            }
            if (names == null || names.Length < 1)
            {
                return null;
            }
            // Empty names are dropped and duplicates removed; validNames keeps the exact case for
            // the first pass, lowerNames the lower-cased forms for the second.
            List<string> validNames = new List<string>(names.Length);
            List<string> lowerNames = new List<string>(names.Length);
            foreach (var name in names)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    if (!validNames.Contains(name))
                    {
                        validNames.Add(name);
                    }
                    string lowerName = TextUtility.Lower(name);
                    if (!lowerNames.Contains(lowerName))
                    {
                        lowerNames.Add(lowerName);
                    }
                }
            }
            bool name_match = false;
            Json data = request.Data;
            // Data is searched only when it is a JSON object; otherwise the lookup goes straight
            // to the query parameters.
            if (data != null && data.IsObject)
            {
                Json[] properties = data.GetProperties();
                if (properties != null)
                {
                    // The exact-case pass covers every property before the case-insensitive pass,
                    // so an exact match wins even when it comes later. Example: Data
                    // {"NAME":"a","name":"b"} with "name" returns "b"; with only "NAME" the second
                    // pass returns "a".
                    foreach (Json property in properties)
                    {
                        if (property.IsProperty)
                        {
                            string name = property.Name;
                            if (validNames.Contains(name))
                            {
                                var value = property.Value;
                                // A null Value does not count as a match; a value that trims to ""
                                // counts as a match, but the search goes on.
                                if (value != null)
                                {
                                    name_match = true;
                                    var result = value.ToString();
                                    if (trim)
                                    {
                                        result = TextUtility.Trim(result);
                                    }
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                    foreach (Json property in properties)
                    {
                        if (property.IsProperty)
                        {
                            string name = TextUtility.Lower(property.Name);
                            if (lowerNames.Contains(name))
                            {
                                var value = property.Value;
                                if (value != null)
                                {
                                    name_match = true;
                                    var result = value.ToString();
                                    if (trim)
                                    {
                                        result = TextUtility.Trim(result);
                                    }
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Query parameters are the last level searched; their "" result (a name matched but
            // was empty) sets name_match.
            if (request.Parameters != null)
            {
                // The original names are passed here rather than the filtered list.
                var result = Parameter(request.Parameters, trim, names);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
                else if (result != null)
                {
                    name_match = true;
                }
            }
            // Example: Data {"id":" "} with no id in the query returns ""; if id appears nowhere
            // the result is null.
            if (!name_match)
            {
                return null;
            }
            else
            {
                return "";
            }
        }

        #endregion

        #region 发送响应

        /// <summary>
        /// Replaces and thereby disposes any previous model on the response. An empty type keeps
        /// the model's own ContentType.
        /// </summary>
        internal static ApiModel Model(ApiResponse response, string type, ApiModel model)
        {
            // A null response or model returns null and leaves the response unchanged.
            if (response == null || model == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(type))
            {
                model.ContentType = type;
            }
            // Assigning through the setter disposes whatever model the response held before.
            response.Model = model;
            return model;
        }

        /// <summary>发送一组 JSON 数据。</summary>
        public static string Respond(ApiResponse response, Json data, bool lower = true)
        {
            if (response == null)
            {
                return "Response 对象无效。";
            }
            // Null data leaves Data untouched and still returns null, meaning success; with lower
            // true the data first passes through Json.Lower.
            if (data != null)
            {
                if (lower)
                {
                    data = Json.Lower(data);
                }
                // The whole Data object is replaced, so properties set earlier are discarded.
                response.Data = data;
            }
            return null;
        }

        /// <summary>发送列表。</summary>
        public static string Respond(ApiResponse response, IList list, bool lower = true, int depth = -1, bool force = false)
        {
            if (response == null)
            {
                return "Response 对象无效。";
            }
            // A null list is marked as an error on the response and its message is also returned.
            if (list == null)
            {
                string message = "列表对象无效。";
                response.Error(message);
                return message;
            }
            // Serialized once to validate and again for storage, so the list is enumerated twice
            // and must give the same result both times.
            Json json = Json.From(list, lower, depth, force);
            // A list that cannot be serialized is marked as an error, and Data is left as it was.
            if (json == null || !json.Available)
            {
                string message = "列表无法序列化。";
                response.Error(message);
                return message;
            }
            if (response.Data == null)
            {
                response.Data = Json.NewObject();
            }
            // Data becomes an object holding "count" and "list"; other properties already in Data
            // are kept.
            response.Data.SetProperty("count", list.Count);
            response.Data.SetProperty("list", Json.From(list, lower, depth, force));
            return null;
        }

        /// <summary>发送一条记录。</summary>
        public static string Respond(ApiResponse response, IRecord record, bool lower = true)
        {
            if (response == null)
            {
                return "Response 对象无效。";
            }
            if (record == null)
            {
                string message = "记录无效。";
                response.Error(message);
                return message;
            }
            // Records are always serialized with depth -1 and force false; only lower can be
            // chosen.
            Json json = Json.From(record, lower, -1, false);
            if (json == null || !json.Available)
            {
                string message = "记录无法序列化。";
                response.Error(message);
                return message;
            }
            if (response.Data == null)
            {
                response.Data = Json.NewObject();
            }
            // Reset replaces the contents of Data with the record's JSON, unlike the list
            // overload, which adds properties.
            response.Data.Reset(json);
            return null;
        }

        /// <summary>发送一条错误消息。</summary>
        public static void Error(this ApiResponse response, string message = "未知错误。")
        {
            if (response == null)
            {
                return;
            }
            // Clearing Model disposes the current model, so a pending stream is released and the
            // error is reported instead of the payload.
            response.Model = null;
            // Only Status and Message change here; Data is kept, so properties set before the
            // error still reach the client.
            response.Status = "error";
            response.Message = message ?? "";
        }
        
        /// <summary>发送异常。</summary>
        public static void Exception(ApiResponse response, Exception exception)
        {
            if (response == null)
            {
                return;
            }
            // Model is cleared and Status set before the try, so both hold even if reading the
            // message or building details throws.
            response.Model = null;
            response.Status = "exception";
            try
            {
                // A null exception gets a fixed message instead of a property read.
                response.Message = exception == null ? "无效异常。" : exception.Message;
                // Data is replaced with exception details, or with an empty object when exception
                // is null, since ToJson returns null and the Data setter substitutes an empty
                // object.
                response.Data = ToJson(exception);
            }
            catch { }
        }

        /// <summary>
        /// Each part is filled on a best-effort basis: a failing property read leaves the fields
        /// collected so far. The stack trace is split into one array entry per line.
        /// </summary>
        private static Json ToJson(Exception exception)
        {
            if (exception == null)
            {
                return null;
            }
            Json json = Json.NewObject();
            try
            {
                // "type" is set in the outer try, so it survives a failure inside the inner block.
                json.SetProperty("type", exception.GetType().FullName);
                try
                {
                    json.SetProperty("message", exception.Message + "（" + exception.GetType().FullName + "）");
                    json.SetProperty("helplink", exception.HelpLink);
                    json.SetProperty("source", exception.Source);
                    // Example: "at A\r\n at B" becomes ["at A", " at B"]; a null StackTrace gives
                    // a single "" entry.
                    json.SetProperty("stack", Json.From((exception.StackTrace ?? "").Replace("\r", "").Split(new char[] { '\n' }), false, -1, false));
                }
                catch { }
                // Only a WebException adds its Data dictionary under "data".
                WebException webEx = exception as WebException;
                if (webEx != null)
                {
                    json.SetProperty("data", Json.From(webEx.Data, false, -1, false));
                }
            }
            catch { }
            return json;
        }

        #endregion

        public static void Initialize(ApiModel model, ApiRequest request, ApiResponse response, ApiOptions options, ApiProvider provider)
        {
            // A null model is ignored; the fields are assigned as given, so the model shares these
            // objects with the controller.
            if (model == null)
            {
                return;
            }
            model._request = request;
            model._response = response;
            model._options = options;
            model._provider = provider;
        }

        // 混合路径。
        public static string MapPath(params string[] names)
        {
            // Each name is split on both slash kinds and invalid path characters are stripped.
            // With no non-empty part the result is "".
            List<string> entries = new List<string>();
            if (names != null)
            {
                // The invalid character set is read once and then applied to each character of
                // each piece.
                char[] invalid = StorageUtility.InvalidPathChars;
                foreach (string name in names)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Example: MapPath("a/b", "\\c") collects a, b and c and passes them to
                        // CombinePath; empty pieces such as those in "a//b" are dropped.
                        string[] split = name.Split(new char[] { '/', '\\' });
                        foreach (string item in split)
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (char chr in item)
                            {
                                if (Array.IndexOf(invalid, chr) < 0)
                                {
                                    builder.Append(chr);
                                }
                            }
                            string entry = builder.ToString();
                            if (!string.IsNullOrEmpty(entry))
                            {
                                entries.Add(entry);
                            }
                        }
                    }
                }
            }
            // When every name is null, empty or made only of separators or invalid characters, ""
            // is returned without calling CombinePath.
            if (entries.Count < 1)
            {
                return "";
            }
            return StorageUtility.CombinePath(entries.ToArray());
        }
    }
}
