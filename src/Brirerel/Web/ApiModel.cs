/*
 * Models that turn a result into an HTTP response through the ApiProvider held in _provider. Each
 * subclass keeps its own data and implements Output. The shared protected Output overloads set
 * four things in order: the attachment header, the cache time, the content type and the length.
 * Only then do they write the body. They return early when no provider is set, and they catch and
 * discard any exception raised inside them.
 */
using System;
using System.IO;

namespace Brirerel.Web
{
    /// <summary>
    /// The constructor sets the defaults: a binary content type, no caching and no attachment name.
    /// Subclasses change these in their own constructors.
    /// </summary>
    public abstract class ApiModel
    {
        // 输出响应数据。
        public abstract void Output();

        /// <summary>
        /// Only written through SafeExpires, so it stays between 0 and 2592000.
        /// </summary>
        private int _expires;
        /// <summary>
        /// These fields are internal, so they are assigned from inside the assembly. Subclasses
        /// read them through the protected properties below.
        /// </summary>
        internal ApiRequest _request;
        internal ApiResponse _response;
        internal ApiOptions _options;
        internal ApiProvider _provider;

        /// <summary>响应头的 Content-Type。</summary>
        public virtual string ContentType { get; set; }

        /// <summary>取得或设置缓存时长。单位：秒。</summary>
        public virtual int Expires { get { return _expires; } set { _expires = SafeExpires(value); } }

        /// <summary>响应头的 Attachment。</summary>
        public virtual string Attachment { get; set; }

        /// <summary>
        /// Clamps to 0..2592000 seconds (30 days): -5 gives 0, 3000000 gives 2592000, and 600 stays
        /// 600.
        /// </summary>
        private static int SafeExpires(int seconds)
        {
            int result = seconds;
            if (result < 0)
            {
                result = 0;
            }
            if (result > 2592000)
            {
                result = 2592000;
            }
            return result;
        }

        #region 构造

        public ApiModel()
        {
            ContentType = "application/octet-stream";
            Expires = 0;
            Attachment = null;
        }

        #endregion

        #region 子类

        protected ApiRequest Request
        {
            get
            {
                return _request;
            }
        }

        protected ApiResponse Response
        {
            get
            {
                return _response;
            }
        }

        protected ApiOptions Options
        {
            get
            {
                return _options;
            }
        }

        protected ApiProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        // 设置文件名。
        protected void SetAttachment()
        {
            // Adds Content-Disposition only when there is a provider and a non-empty Attachment.
            // The name goes through TextUtility.EncodeUrl first.
            if (Provider == null)
            {
                return;
            }
            string attachment = Attachment;
            if (string.IsNullOrEmpty(attachment))
            {
                return;
            }
            string filename = TextUtility.EncodeUrl(attachment);
            Provider.SetHeader("Content-Disposition", "attachment; filename=" + filename);
        }

        /// <summary>
        /// A null array counts as empty: Content-Length is 0 and the body is not written. A 10-byte
        /// array gives Content-Length 10.
        /// </summary>
        protected void Output(byte[] bytes)
        {
            if (Provider == null)
            {
                return;
            }
            try
            {
                SetAttachment();
                Provider.SetCache(Expires);
                Provider.SetContentType(ContentType);

                // 计算数据长度。
                int length = bytes == null ? 0 : bytes.Length;
                Provider.SetContentLength(length);
                if (length > 0)
                {
                    Provider.ResponseBody().Write(bytes);
                }
            }
            catch { }
        }

        protected void Output(Stream stream, bool dispose)
        {
            if (Provider == null)
            {
                return;
            }
            try
            {
                SetAttachment();
                Provider.SetCache(Expires);
                Provider.SetContentType(ContentType);
                // Counts only what remains from the current position: Length 100 at Position 40
                // gives 60. If the stream is null or cannot report these values, the exception is
                // swallowed after the earlier headers were already set.
                Provider.SetContentLength(stream.Length - stream.Position);
                Provider.ResponseBody().Write(stream);
            }
            catch { }
            // Runs outside the try, so the stream is released even when writing failed.
            if (dispose)
            {
                RuntimeUtility.Dispose(stream);
            }
        }

        #endregion
    }

    public class ApiBytesModel : ApiModel
    {
        #region 属性

        /// <summary>数据。</summary>
        public byte[] Bytes { get; set; }

        #endregion

        public override void Output()
        {
            Output(Bytes);
        }
    }

    /// <summary>
    /// AutoDispose defaults to true, so Output releases the stream after writing it.
    /// </summary>
    public class ApiStreamModel : ApiModel, IDisposable
    {
        #region 属性

        /// <summary>二进制数据。</summary>
        public Stream Stream { get; set; }

        /// <summary>指示是否在输出后释放数据流。默认值为 True。</summary>
        public bool AutoDispose { get; set; }

        #endregion

        #region 构造

        public ApiStreamModel()
        {
            AutoDispose = true;
        }

        #endregion

        public override void Output()
        {
            Output(Stream, AutoDispose);
        }

        public void Dispose()
        {
            if (AutoDispose)
            {
                RuntimeUtility.Dispose(Stream);
            }
        }
    }

    /// <summary>
    /// A missing file writes nothing, not even headers. An empty Attachment takes the file's name,
    /// so the file arrives as a named download.
    /// </summary>
    public class ApiFileModel : ApiModel
    {
        // 输出文件。
        public override void Output()
        {
            try
            {
                if (!File.Exists(Path))
                {
                    return;
                }
                FileInfo info = new FileInfo(Path);
                if (string.IsNullOrEmpty(Attachment))
                {
                    Attachment = info.Name;
                }
                // Opened read-only with shared reads, and Output(stream, true) disposes it.
                FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
                Output(stream, true);
            }
            catch { }
        }

        /// <summary>文件路径。</summary>
        public string Path { get; set; }
    }

    /// <summary>
    /// Sends Text after conversion by TextUtility.Bytes, labelled as UTF-8 plain text.
    /// </summary>
    public class ApiTextModel : ApiModel
    {
        /// <summary>文本。</summary>
        public string Text { get; set; }

        #region 构造

        public ApiTextModel()
        {
            ContentType = "text/plain; charset=utf-8";
        }

        #endregion

        public override void Output()
        {
            Output(TextUtility.Bytes(Text));
        }
    }

    public class ApiJsonModel : ApiModel
    {
        #region 属性

        /// <summary>JSON 对象。</summary>
        public Json Json { get; set; }

        /// <summary>是否需要缩进。</summary>
        public bool Indented { get; set; }

        /// <summary>指示是否以小驼峰格式输出的值。</summary>
        public bool Camel { get; set; }

        #endregion

        #region 构造

        public ApiJsonModel()
        {
            // JSON goes out labelled as plain text, indented unless Indented is cleared.
            ContentType = "text/plain; charset=utf-8";
            Indented = true;
        }

        #endregion

        public override void Output()
        {
            // A null or unavailable Json falls back to a new empty object, so a body is still
            // written.
            Json result = this.Json != null && this.Json.Available ? this.Json : Json.NewObject();
            if (Camel)
            {
                // Applies to the instance being serialized, which may be the caller's own Json
                // object.
                Json.Camel(result);
            }
            Output(TextUtility.Bytes(result.ToString(Indented)));
        }
    }

    /// <summary>
    /// Writes no body. Output only calls SetRedirect, and skips even that when Location is empty or
    /// no provider is set.
    /// </summary>
    public class ApiRedirectModel : ApiModel
    {
        public override void Output()
        {
            if (string.IsNullOrEmpty(Location))
            {
                return;
            }
            if (Provider == null)
            {
                return;
            }
            Provider.SetRedirect(Location);
        }

        /// <summary>目的地。</summary>
        public string Location { get; set; }
    }

    public class ApiStatusModel : ApiModel
    {
        public int Status { get; set; } = 200;

        #region 构造

        public ApiStatusModel()
        {

        }

        public ApiStatusModel(int status)
        {
            Status = status;
        }

        #endregion

        public override void Output()
        {
            // Zero or negative values fall back to 200: Status 0 sends "200" and 404 sends "404".
            // The code goes to the provider as text before Bytes is written.
            int status = Status > 0 ? Status : 200;
            Provider.SetStatus(status.ToString());
            Output(Bytes);
        }

        /// <summary>原始数据。</summary>
        public byte[] Bytes { get; set; }
    }
}
