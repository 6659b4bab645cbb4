// Stands in for the more-games server that JsonParse reads: a small local server on 127.0.0.1 that serves the
// list of games from moregames/games.txt ("{host}" becomes its own address) and the games' images (blank PNGs).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class MoreGamesServer
{
    readonly HttpListener listener = new HttpListener();
    string host;

    public string Url { get { return host + "/games.txt"; } }

    public void Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        host = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(host + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string file = Path.Combine(AppContext.BaseDirectory, "moregames", Path.GetFileName(context.Request.Url.AbsolutePath));
            byte[] body = null;
            if (File.Exists(file))
            {
                body = file.EndsWith(".txt") ? System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{host}", host)) : File.ReadAllBytes(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
