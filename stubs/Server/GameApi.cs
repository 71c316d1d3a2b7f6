// The stand-in's game API under /api: LCD login hands out an access key and secret; every other
// call must be signed with them (HMAC-SHA256 over method, host, path, timestamp and body) and its
// answer carries the same kind of checksum. The players' state starts from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    private const string ApiRoot = "/api";

    private readonly Dictionary<string, string> _secrets = new Dictionary<string, string>();
    private readonly Dictionary<string, string> _playerOfKey = new Dictionary<string, string>();
    private readonly Dictionary<string, JObject> _players = new Dictionary<string, JObject>();
    private readonly List<KeyValuePair<string, int>> _failures = new List<KeyValuePair<string, int>>();
    private bool _breakNextChecksum;
    private JObject _seed;

    private readonly List<string> _apiCalls = new List<string>();

    /// <summary>Every game API call received so far, as "METHOD /path", in order.</summary>
    public List<string> ApiCalls
    {
        get { lock (this) return new List<string>(_apiCalls); }
    }

    /// <summary>Test control: the next call(s) to path answer status instead.</summary>
    public void FailNext(string path, int status, int times = 1)
    {
        lock (this)
            for (int i = 0; i < times; i++)
                _failures.Add(new KeyValuePair<string, int>(path, status));
    }

    /// <summary>Test control: whether failures asked for path are still to come.</summary>
    public bool HasFailuresLeft(string path)
    {
        lock (this)
            return _failures.Exists(f => f.Key == path);
    }

    /// <summary>Test control: every session ends, so the next signed call gets 401.</summary>
    public void ExpireSessions()
    {
        lock (this)
            _secrets.Clear();
    }

    /// <summary>Test control: the next answer's checksum is wrong.</summary>
    public void BreakNextChecksum()
    {
        lock (this)
            _breakNextChecksum = true;
    }

    partial void HandleApi(HttpListenerContext context, ref bool handled)
    {
        string path = context.Request.Url.AbsolutePath;
        if (!path.StartsWith(ApiRoot + "/"))
            return;

        handled = true;
        string method = context.Request.HttpMethod;
        string body = ReadBody(context.Request);
        path = path.Substring(ApiRoot.Length);
        _apiCalls.Add(method + " " + path);

        int failure = _failures.FindIndex(f => f.Key == path);
        if (failure >= 0)
        {
            int status = _failures[failure].Value;
            _failures.RemoveAt(failure);
            Reply(context, status, Error("Test", status, "Failure asked for by the test"));
            return;
        }

        if (method == "POST" && path == "/identity/login")
        {
            Login(context, JObject.Parse(body));
            return;
        }

        string player;
        if (!Authorised(context.Request, body, out player))
        {
            Reply(context, 401, Error("Authorization", 401, "Invalid access key or signature"));
            return;
        }

        string id = null;
        var route = typeof(StandInServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.GetCustomAttributes<ApiRouteAttribute>().Any(r => r.Method == method && r.Matches(path, out id)));
        if (route == null)
        {
            Reply(context, 404, Error("Server", 404, "Unknown call " + method + " " + path));
            return;
        }

        var arguments = new List<object> { _players[player], body.Length == 0 ? new JObject() : JToken.Parse(body) };
        if (route.GetParameters().Length == 3)
            arguments.Add(id);
        JToken answer;
        try
        {
            answer = (JToken)route.Invoke(this, arguments.ToArray());
        }
        catch (TargetInvocationException e) when (e.InnerException is Refused)
        {
            Reply(context, 400, Error("Refused", 400, e.InnerException.Message));
            return;
        }
        Signed(context, 200, answer.ToString(Newtonsoft.Json.Formatting.None));
    }

    /// <summary>Marks a method that answers one game API call: (player state, request body) -> answer,
    /// or (player state, request body, the path's {id}) -> answer. Each part of the game adds its
    /// calls in a file of its own.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    private class ApiRouteAttribute : Attribute
    {
        public readonly string Method;
        public readonly string Path;

        public ApiRouteAttribute(string method, string path)
        {
            Method = method;
            Path = path;
        }

        public bool Matches(string path, out string id)
        {
            id = null;
            string[] route = Path.Split('/');
            string[] parts = path.Split('/');
            if (route.Length != parts.Length)
                return false;
            for (int i = 0; i < route.Length; i++)
            {
                if (route[i] == "{id}")
                    id = parts[i];
                else if (route[i] != parts[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>Thrown by a route for a call the player's state does not allow: the answer is a 400.</summary>
    private class Refused : Exception
    {
        public Refused(string message) : base(message)
        {
        }
    }

    [ApiRoute("GET", "/user")]
    private JToken GetUser(JObject player, JToken request)
    {
        return player;
    }

    private void Login(HttpListenerContext context, JObject identity)
    {
        string contentVersion = context.Request.Headers["User-Content-Version"];
        if (contentVersion != null && contentVersion != ContentVersion)
        {
            Reply(context, 471, new JObject { { "Location", Url + ContentPath } }.ToString());
            return;
        }

        string player = (string)identity["Type"] + ":" + (string)identity["Identifier"];
        if (!_players.ContainsKey(player))
        {
            _players[player] = (JObject)Seed()["NewPlayer"].DeepClone();
            _players[player]["Profile"]["UserId"] = player;
        }

        string key = Guid.NewGuid().ToString("N");
        string secret = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        _secrets[key] = secret;
        _playerOfKey[key] = player;
        Reply(context, 200, new JObject { { "AccessKey", key }, { "AccessSecret", secret }, { "Bucket", (string)Seed()["Bucket"] } }.ToString());
    }

    private bool Authorised(HttpListenerRequest request, string body, out string player)
    {
        player = null;
        string authorization = request.Headers["Authorization"] ?? string.Empty;
        if (!authorization.StartsWith("HMAC ") || authorization.IndexOf(':') < 0)
            return false;

        string[] keyAndHash = authorization.Substring(5).Split(':');
        string secret;
        if (!_secrets.TryGetValue(keyAndHash[0], out secret))
            return false;

        string expected = Hash(secret, request.HttpMethod, request.Url.Authority, request.Url.AbsolutePath, request.Headers["Timestamp"] ?? string.Empty, body);
        if (expected != keyAndHash[1])
            return false;

        player = _playerOfKey[keyAndHash[0]];
        return true;
    }

    private void Signed(HttpListenerContext context, int status, string body)
    {
        string key = context.Request.Headers["Authorization"].Substring(5).Split(':')[0];
        string timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        string checksum = Hash(_secrets[key], context.Request.HttpMethod, context.Request.Url.Authority, context.Request.Url.AbsolutePath, timestamp, body);
        if (_breakNextChecksum)
        {
            _breakNextChecksum = false;
            checksum = new string('0', checksum.Length);
        }
        context.Response.Headers["Timestamp"] = timestamp;
        context.Response.Headers["Checksum"] = checksum;
        Reply(context, status, body);
    }

    private static string Hash(string secret, string method, string host, string path, string timestamp, string body)
    {
        var data = Encoding.ASCII.GetBytes(string.Concat(method, '\n', host, '\n', path, '\n', timestamp, '\n', body));
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            return BitConverter.ToString(hmac.ComputeHash(data)).Replace("-", string.Empty);
    }

    private static string Error(string category, int code, string message)
    {
        return new JObject { { "Error", new JObject { { "Category", category }, { "Code", code }, { "Message", message } } } }.ToString();
    }

    private JObject Seed()
    {
        return _seed ?? (_seed = JObject.Parse(File.ReadAllText(Path.Combine(_root, "stubs", "Server", "seed.json"))));
    }
}
