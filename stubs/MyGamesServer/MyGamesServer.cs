// A small working replacement of the MyGames web server for the game's free coins panel: serves www/ on 127.0.0.1 to GETs for any host, proxy-form included.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class MyGamesServer
{
    public static int Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread acceptThread = new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Handle(client));
            }
        });
        acceptThread.IsBackground = true;
        acceptThread.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public static void Main(string[] args)
    {
        int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("MyGames server on 127.0.0.1:" + port + "; start the game with http_proxy=http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    static void Handle(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string path = requestLine.Length >= 2 ? requestLine[1].Split('?')[0] : "";
                byte[] body = requestLine[0] == "GET" ? Lookup(path) : null;
                string type = path.EndsWith(".json") ? "application/json" : path.EndsWith(".png") ? "image/png" : "application/octet-stream";
                string head = body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
                    : "HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                if (body != null) stream.Write(body, 0, body.Length);
            }
            catch (IOException) { }
        }
    }

    // Maps "http://any.host/path" or "/path" (query already dropped) to the bytes of www/path, or null.
    static byte[] Lookup(string path)
    {
        int scheme = path.IndexOf("://", StringComparison.Ordinal);
        if (scheme >= 0)
        {
            int slash = path.IndexOf('/', scheme + 3);
            path = slash >= 0 ? path.Substring(slash) : "/";
        }
        string root = Path.Combine(AppContext.BaseDirectory, "www");
        string file = root;
        foreach (string segment in Uri.UnescapeDataString(path).Split('/'))
        {
            if (segment == ".." || segment.Contains('\\')) return null;
            if (segment.Length > 0 && segment != ".") file = Path.Combine(file, segment);
        }
        bool inside = Path.GetFullPath(file).StartsWith(Path.GetFullPath(root) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        return inside && File.Exists(file) ? File.ReadAllBytes(file) : null;
    }
}
