/*
 * Drives the example web host end to end. The ExampleHost fixture starts it once for the whole
 * class on a free loopback port. Each test sends a raw HTTP/1.0 GET through the static Get and
 * parses the status, headers and body itself. The first group checks static files, folder indexes
 * and blocked or missing paths against the www folder, and one of these calls StaticController
 * directly. The second group runs single ApiModel subclasses through Send, which accepts one
 * request on its own HttpListener and writes the model with ListenerProvider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brirerel.Example;
using Brirerel.Web;
using Xunit;

namespace Brirerel.Tests
{
    /// <summary>The example's web host on a free port of 127.0.0.1, serving www beside the test assembly.</summary>
    public sealed class ExampleHost : IDisposable
    {
        /// <summary>
        /// FreePort is static on WebTests, so the fixture can take a port before the host starts.
        /// </summary>
        public readonly int Port = WebTests.FreePort();
        public readonly string Www = Path.Combine(RuntimeUtility.ApplicationPath, "www");
        private readonly HttpListener _listener;

        public ExampleHost()
        {
            // The web.config is written before the host starts, so the blocked-path tests have a
            // real file that must still answer 404. Dispose removes it after closing the listener.
            File.WriteAllText(Path.Combine(Www, "web.config"), "<configuration />");
            _listener = Program.Start(Port);
        }

        public void Dispose()
        {
            _listener.Close();
            File.Delete(Path.Combine(Www, "web.config"));
        }
    }

    public class WebTests : IClassFixture<ExampleHost>
    {
        private readonly ExampleHost _host;

        /// <summary>
        /// xUnit passes the one shared ExampleHost to every test instance of this class.
        /// </summary>
        public WebTests(ExampleHost host) { _host = host; }

        public class Reply
        {
            public int Status;
            /// <summary>
            /// Header names compare case-insensitively, as in HTTP.
            /// </summary>
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body;
            public string Text { get { return Encoding.UTF8.GetString(Body); } }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and released.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Sends a raw GET and reads the whole reply, 5 s at most.</summary>
        public static Reply Get(int port, string path)
        {
            using (var client = new TcpClient())
            {
                // Both timeouts are 5000 ms, so a server that never answers ends the call with an
                // error rather than a hang.
                client.ReceiveTimeout = client.SendTimeout = 5000;
                client.Connect(IPAddress.Loopback, port);
                var stream = client.GetStream();
                // HTTP/1.0 makes the server close the connection after one reply, which lets
                // CopyTo read to the end.
                var head = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.0\r\nHost: 127.0.0.1:" + port + "\r\n\r\n");
                stream.Write(head, 0, head.Length);
                var all = new MemoryStream();
                stream.CopyTo(all);
                var bytes = all.ToArray();
                // ASCII maps every byte to one character, so the index of the blank line in the
                // text is also its offset in the byte array.
                var text = Encoding.ASCII.GetString(bytes);
                var end = text.IndexOf("\r\n\r\n");
                var lines = text.Substring(0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
                // The status is the second space-separated token of the status line, for example
                // 404 in "HTTP/1.0 404 Not Found".
                var reply = new Reply { Status = int.Parse(lines[0].Split(' ')[1]) };
                // Each header line splits at its first colon, so a value holding colons, such as a
                // URL, stays whole.
                for (int i = 1; i < lines.Length; i++) { var c = lines[i].IndexOf(':'); reply.Headers[lines[i].Substring(0, c)] = lines[i].Substring(c + 1).Trim(); }
                // The body is everything after the four bytes of the blank line. With 100 bytes
                // and the blank line at 60, the body is 36 bytes long.
                reply.Body = new byte[bytes.Length - end - 4];
                Array.Copy(bytes, end + 4, reply.Body, 0, reply.Body.Length);
                return reply;
            }
        }

        private Reply Get(string path) { return Get(_host.Port, path); }

        [Theory]
        [InlineData("/site.css", "text/css")]
        [InlineData("/inc/header.html", "text/html")]
        public void FileComesBackWithItsMimeType(string path, string type)
        {
            var reply = Get(path);
            Assert.Equal(200, reply.Status);
            Assert.Equal(type, reply.Headers["Content-Type"]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(_host.Www, path.Substring(1))), reply.Body);
        }

        [Fact]
        public void HtmlIncludesVirtualFiles()
        {
            var text = Get("/index.html").Text;
            Assert.Contains("<h1>Brirerel static files</h1>", text);
            // No #include directive may survive in the served page.
            Assert.DoesNotContain("#include", text);
        }

        [Fact]
        public void FolderAnswersWithItsIndexElse403()
        {
            var root = Get("/");
            Assert.Equal(200, root.Status);
            // The root answers with the same bytes as index.html, while a folder without an index
            // gets 403.
            Assert.Equal(Get("/index.html").Body, root.Body);
            Assert.Equal(403, Get("/inc/").Status);
        }

        [Theory]
        [InlineData("/missing.txt")]
        [InlineData("/web.config")]
        public void MissingOrBlockedPathGets404(string path)
        {
            Assert.Equal(404, Get(path).Status);
        }

        [Theory]
        [InlineData("/..%2fBrirerel.dll")]
        [InlineData("/..%5cBrirerel.dll")]
        [InlineData("/%5cweb.config")]
        public void EncodedStepsCannotLeaveTheRootOrPassTheBlockedList(string path)
        {
            // Mono's HttpListener folds ".." (even encoded) out of the URL before the controller
            // sees it, so the controller is run here on a URL that still holds it.
            Assert.True(File.Exists(Path.Combine(_host.Www, "..", "Brirerel.dll")));
            var controller = new StaticController();
            var response = new ApiResponse();
            // SetProperties hands the request and response to the controller, and the delegate
            // from GetInitialier then runs it.
            ApiUtility.SetProperties(controller, new ApiRequest { Url = new Uri("http://127.0.0.1" + path) }, response, new ApiOptions());
            controller.GetInitialier()(controller);
            Assert.Equal(404, Assert.IsType<ApiStatusModel>(response.Model).Status);
            response.Model = null;
        }

        /// <summary>Writes the model through the example's provider for one request and returns what the client got.</summary>
        private static Reply Send(ApiModel model)
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // The context is awaited before the client connects. The client runs on its own
                // task because Get blocks until the reply ends.
                var pending = listener.GetContextAsync();
                var client = Task.Run(() => Get(port, "/"));
                Assert.True(pending.Wait(5000));
                using (var provider = new ListenerProvider(pending.Result))
                {
                    // Only the provider is set, since the provider is what the model writes its
                    // output through.
                    ApiUtility.Initialize(model, null, null, null, provider);
                    model.Output();
                    // End completes the response and closes the connection, which lets the client
                    // task finish reading.
                    provider.End();
                }
                Assert.True(client.Wait(5000));
                return client.Result;
            }
            finally { listener.Close(); }
        }

        [Fact]
        public void BytesModelWritesHeadersAndBody()
        {
            // Here Expires of 3000000 comes out as max-age 2592000 seconds, thirty days.
            var reply = Send(new ApiBytesModel { Bytes = new byte[] { 1, 2, 3 }, Expires = 3000000, Attachment = "a b.bin" });
            Assert.Equal(200, reply.Status);
            Assert.Equal("application/octet-stream", reply.Headers["Content-Type"]);
            Assert.Equal("max-age=2592000", reply.Headers["Cache-Control"]);
            // The space in the attachment name goes out as %20.
            Assert.Equal("attachment; filename=a%20b.bin", reply.Headers["Content-Disposition"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, reply.Body);
        }

        [Fact]
        public void StreamModelSendsTheRestAndDisposes()
        {
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("hello"));
            stream.Position = 1;
            // Sending starts from the stream's current position, 1, and the stream is disposed
            // afterwards.
            Assert.Equal("ello", Send(new ApiStreamModel { Stream = stream }).Text);
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void FileModelSendsTheFileAsAttachment()
        {
            var reply = Send(new ApiFileModel { Path = Path.Combine(_host.Www, "site.css") });
            Assert.Equal(File.ReadAllBytes(Path.Combine(_host.Www, "site.css")), reply.Body);
            Assert.Equal("attachment; filename=site.css", reply.Headers["Content-Disposition"]);
        }

        [Fact]
        public void TextAndJsonModelsSendUtf8()
        {
            var text = Send(new ApiTextModel { Text = "héllo" });
            Assert.Equal("text/plain; charset=utf-8", text.Headers["Content-Type"]);
            Assert.Equal("héllo", text.Text);

            var json = Json.From("{\"UserName\":\"x\"}");
            // Camel turns the key UserName into userName. A null Json is sent as an empty object.
            Assert.Equal("x", Json.From(Send(new ApiJsonModel { Json = json, Camel = true }).Text)["userName"]);
            Assert.Equal("{}", Send(new ApiJsonModel { Json = null, Indented = false }).Text);
        }

        [Fact]
        public void RedirectAndStatusModels()
        {
            var redirect = Send(new ApiRedirectModel { Location = "http://127.0.0.1/next" });
            Assert.Equal(302, redirect.Status);
            Assert.Equal("http://127.0.0.1/next", redirect.Headers["Location"]);

            var status = Send(new ApiStatusModel(418) { Bytes = Encoding.ASCII.GetBytes("teapot") });
            Assert.Equal(418, status.Status);
            Assert.Equal("teapot", status.Text);
            // A status of 0 goes out as 200.
            Assert.Equal(200, Send(new ApiStatusModel(0)).Status);
        }
    }
}
