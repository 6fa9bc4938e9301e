using System;
using System.IO;
using System.Net;
using System.Threading;
using Brirerel.Network;
using Brirerel.Web;

namespace Brirerel.Example
{
    /// <summary>The web host's part: serves the folder StaticController.Root() finds over HttpListener.</summary>
    public static class Program
    {
        /// <summary>Usage: example.exe PORT</summary>
        public static int Main(string[] args)
        {
            // A missing or non-numeric port exits with code 2 before anything listens.
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: example.exe PORT");
                return 2;
            }
            var listener = Start(port);
            var stopped = new ManualResetEvent(false);
            // The handler stops the listener, which ends the accept loop in Start, and only then
            // releases the wait so Main returns 0.
            SystemUtility.SetConsoleCtrlCancel(() => { listener.Stop(); stopped.Set(); return false; });
            Console.WriteLine("http://127.0.0.1:" + port + "/");
            stopped.WaitOne();
            return 0;
        }

        /// <summary>Listens on 127.0.0.1 at the port and answers each request on a background thread until the listener stops.</summary>
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                // All requests are served one after another on this single thread, so a slow
                // request delays the rest.
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is stopped, and that ends the thread.
                    try { context = listener.GetContext(); } catch { return; }
                    // A request that throws is dropped so that one bad request never ends the
                    // loop.
                    try { Handle(context); } catch { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Handle(HttpListenerContext context)
        {
            // Disposal aborts the response, so a request that throws before End still has its
            // connection dropped.
            using (var provider = new ListenerProvider(context))
            {
                var options = new ApiOptions();
                provider.Options = options;
                var request = new ApiRequest();
                request.Url = provider.GetUrl();
                request.Method = provider.GetMethod();
                request.IP = provider.GetClientIP();
                request.Headers = provider.GetHeaders();
                request.Parameters = ApiUtility.Parameters(request.Url.Query);
                var response = new ApiResponse();

                var controller = new StaticController();
                ApiUtility.SetProperties(controller, request, response, options);
                controller.GetInitialier()(controller);

                // With no model set, response.Data is sent as JSON.
                var model = response.Model ?? new ApiJsonModel { Json = response.Data };
                ApiUtility.Initialize(model, request, response, options, provider);
                model.Output();
                provider.End();
            }
        }
    }

    /// <summary><see cref="ApiProvider"/> over one HttpListener request.</summary>
    public class ListenerProvider : ApiProvider
    {
        private readonly HttpListenerContext _context;

        public ListenerProvider(HttpListenerContext context)
        {
            _context = context;
        }

        public override HttpMethod GetMethod() { return ApiUtility.Method(_context.Request.HttpMethod); }

        public override string GetClientIP() { return _context.Request.RemoteEndPoint.Address.ToString(); }

        public override Uri GetUrl() { return _context.Request.Url; }

        public override string GetReferrer() { return _context.Request.UrlReferrer?.ToString(); }

        public override StringPairs GetHeaders() { return StringPairs.From(_context.Request.Headers); }

        public override string GetContentType() { return _context.Request.ContentType; }

        public override long GetContentLength() { return _context.Request.ContentLength64; }

        public override Stream RequestBody() { return _context.Request.InputStream; }

        /// <summary>
        /// Only the leading number is used, so "404 Not Found" gives 404; a status without a
        /// leading integer throws.
        /// </summary>
        public override void SetStatus(string status) { _context.Response.StatusCode = int.Parse(status.Split(' ')[0]); }

        public override string SetHeader(string name, string value)
        {
            _context.Response.AddHeader(name, value);
            return null;
        }

        /// <summary>
        /// Zero or a negative count gives "no-cache"; 60 gives "max-age=60".
        /// </summary>
        public override void SetCache(int seconds) { _context.Response.AddHeader("Cache-Control", seconds > 0 ? "max-age=" + seconds : "no-cache"); }

        public override void SetContentType(string value) { _context.Response.ContentType = value; }

        public override void SetContentLength(long value) { _context.Response.ContentLength64 = value; }

        public override void SetRedirect(string location) { _context.Response.Redirect(location); }

        public override Stream ResponseBody() { return _context.Response.OutputStream; }

        public override void End() { _context.Response.Close(); }

        public override void Dispose() { _context.Response.Abort(); }
    }
}
