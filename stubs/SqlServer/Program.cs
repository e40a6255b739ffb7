// Stand-in for a SQL Server: a TDS listener that logs in to PostgreSQL as the client's login and hands it each statement.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() =>
    {
        try { using (client) new Session(client.GetStream()).Run(); }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
    }) { IsBackground = true }.Start();
}
