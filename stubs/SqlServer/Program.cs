// A stand-in for Microsoft SQL Server: listens on 127.0.0.1 for TDS clients and serves each one
// from PostgreSQL (see Session). Usage: SqlServerStandIn settings.ini
using System.Net;
using System.Net.Sockets;

var settings = File.ReadAllLines(args[0]).Where(l => l.Contains('=') && !l.StartsWith('#'))
    .ToDictionary(l => l[..l.IndexOf('=')].Trim(), l => l[(l.IndexOf('=') + 1)..].Trim());
var listener = new TcpListener(IPAddress.Loopback, int.Parse(settings["PORT"]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{settings["PORT"]}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() =>
    {
        using (client)
        {
            try { new Session(client.GetStream(), settings["POSTGRES"]).Run(); }
            catch (Exception e) { Console.WriteLine(e); }
        }
    });
}
