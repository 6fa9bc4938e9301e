// Stand-in for the company's WCF login service (basicHttpBinding, SOAP 1.1); see README.
// It serves Query_Button_Right only: 1 when "user,button" is a line of its rights file, else 0.
using System.Net;
using System.Text;
using System.Xml.Linq;

const string ns = "http://www.valrevik.com/WcfLoginService";
var settings = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "settings.ini"))
    .Where(l => l.Contains('=')).ToDictionary(l => l[..l.IndexOf('=')].Trim(), l => l[(l.IndexOf('=') + 1)..].Trim());
var rightsFile = Path.Combine(AppContext.BaseDirectory, settings["RIGHTS"]);

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{settings["PORT"]}/LoginService/");
listener.Start();
Console.WriteLine($"login service stand-in on port {settings["PORT"]}");
while (true)
{
    var context = listener.GetContext();
    string reply;
    int status = 200;
    try
    {
        var envelope = XDocument.Load(context.Request.InputStream);
        var call = envelope.Descendants(XName.Get("Query_Button_Right", ns)).Single();
        var parms = call.Elements().Single().Elements().Select(e => e.Value.Trim()).ToArray();
        var granted = File.ReadAllLines(rightsFile).Select(l => l.Split(',').Select(s => s.Trim()).ToArray())
            .Any(l => l.Length == 2 && parms.Length >= 2 && l[0] == parms[0] && l[1] == parms[1]);
        reply = $"<Query_Button_RightResponse xmlns=\"{ns}\"><Query_Button_RightResult>{(granted ? 1 : 0)}</Query_Button_RightResult></Query_Button_RightResponse>";
    }
    catch (Exception e)
    {
        status = 500;
        reply = $"<s:Fault><faultcode>s:Client</faultcode><faultstring>{System.Security.SecurityElement.Escape(e.Message)}</faultstring></s:Fault>";
    }
    var body = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{reply}</s:Body></s:Envelope>");
    context.Response.StatusCode = status;
    context.Response.ContentType = "text/xml; charset=utf-8";
    context.Response.ContentLength64 = body.Length;
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
