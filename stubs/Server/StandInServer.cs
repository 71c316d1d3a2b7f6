// Stand-in for the game's servers (game API, content, analytics, asset files): one HttpListener on
// 127.0.0.1 that answers what the game's code calls, plainly, from a small in-memory state.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public partial class StandInServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly string _root;

    /// <summary>Where the content (src/StreamingAssets/cms_data.json) is served.</summary>
    public const string ContentPath = "/cms/data";

    public int Port { get; private set; }

    /// <summary>The content's version: a hash of the content file, so the same content is the same
    /// version wherever the file was copied, as its ETag is.</summary>
    public string ContentVersion
    {
        get
        {
            string file = Path.Combine(_root, "src", "StreamingAssets", "cms_data.json");
            if (!File.Exists(file))
                return "0";
            return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(File.ReadAllBytes(file))).Substring(0, 12).ToLowerInvariant();
        }
    }

    public string Url
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    /// <summary>Listens on 127.0.0.1:port (0: a free port); root is the repository, for its data files.</summary>
    public StandInServer(int port, string root)
    {
        _root = root;
        Port = port == 0 ? FreePort() : port;
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        _listener.Close();
    }

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                // The body is read before the state is locked, so a test reading the state never
                // waits on a client that is still sending.
                string body = ReadAll(context.Request);
                lock (this)
                {
                    _body = body;
                    Handle(context);
                }
            }
            catch (Exception e)
            {
                // The caller may be gone (a test that ended, a closed connection): then nobody is
                // left to answer.
                Console.WriteLine("stand-in server: " + e.Message);
                try
                {
                    Reply(context, 500, "{\"Error\":{\"Category\":\"Server\",\"Code\":500,\"Message\":\"" + e.GetType().Name + "\"}}");
                }
                catch (Exception)
                {
                }
            }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        bool handled = false;
        HandleAnalytics(context, ref handled);
        if (!handled)
            HandleApi(context, ref handled);
        if (!handled)
            HandleContent(context, ref handled);
        if (!handled)
            HandlePages(context, ref handled);
        if (!handled)
            Reply(context, 404, "{\"Error\":{\"Category\":\"Server\",\"Code\":404,\"Message\":\"Not found\"}}");
    }

    partial void HandleAnalytics(HttpListenerContext context, ref bool handled);
    partial void HandleApi(HttpListenerContext context, ref bool handled);
    partial void HandleContent(HttpListenerContext context, ref bool handled);
    partial void HandlePages(HttpListenerContext context, ref bool handled);

    private string _body;

    /// <summary>The body of the request being handled.</summary>
    private string ReadBody(HttpListenerRequest request)
    {
        return _body;
    }

    private static string ReadAll(HttpListenerRequest request)
    {
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            return reader.ReadToEnd();
    }

    private static void Reply(HttpListenerContext context, int status, string body, string contentType = "application/json")
    {
        Reply(context, status, Encoding.UTF8.GetBytes(body), contentType);
    }

    private static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    private static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
