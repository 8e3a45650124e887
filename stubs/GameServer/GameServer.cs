// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers the game's calls
// (form fields in, JSON out, always with serverDateTime) from what was sent and stored in memory
// (and, when GAMESERVER_STATE_PATH names a file, kept there across restarts).
// The endpoint handlers are in GameServer.Handlers.cs; Program.cs starts it from the command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStandIn {

/// <summary>One request received: the endpoint path ("/User/Login") and its form fields.</summary>
public sealed class Request {
    public string Method;
    public string Path;
    public Dictionary<string, string> Fields;
    public DateTime Time;
    public int Status;
    public string Field(string key) { return Fields.TryGetValue(key, out var v) ? v : null; }
}

public sealed class UserRecord {
    public int Id;
    public string GenerateId;
    public string InsertDate;
    public string LastLogin;
    public string LoginBonusGetTime = "";
    public int Diamond;
    public string Data;
    public bool ReferrerSent;
}

public sealed class TakeoverRecord {
    public int Id;
    public string Uid;
    public int UserId;
    public string DbName = "badminton";
    public string Name;
    public string Password;
    public string Data;
    public string InsertDateTime;
    public string UpdateDateTime;
}

public sealed class PresentRecord {
    public int Id;
    public string GenerateId;
    public int ItemId;
    public int Count;
    public string Description;
    public string Start;
    public bool Claimed;
    public string ClaimedAt;
}

public sealed partial class GameServer : IDisposable {
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    readonly HttpListener _listener = new HttpListener();
    readonly Dictionary<string, Func<Request, Reply>> _handlers = new Dictionary<string, Func<Request, Reply>>();
    Task _loop;

    /// <summary>Lock this to read the lists below while the server is running.</summary>
    public readonly object Gate = new object();
    public List<Request> Received { get; } = new List<Request>();
    public List<UserRecord> Users { get; } = new List<UserRecord>();
    public List<TakeoverRecord> Takeovers { get; } = new List<TakeoverRecord>();
    public List<PresentRecord> Presents { get; } = new List<PresentRecord>();
    /// <summary>GameHistory calls by action name ("InsertGacha" -> the fields of each call).</summary>
    public Dictionary<string, List<Dictionary<string, string>>> History { get; } = new Dictionary<string, List<Dictionary<string, string>>>();
    public List<Dictionary<string, string>> FeedBacks { get; } = new List<Dictionary<string, string>>();
    public List<string> AdvertisingIds { get; } = new List<string>();
    /// <summary>generateIds to which a judged-true incentive was already given.</summary>
    public HashSet<string> IncentiveGiven { get; } = new HashSet<string>();

    /// <summary>Settings: the General reply, the ad list, the Incentive reply, the presents given at registration.</summary>
    public JsonObject General { get; private set; } = new JsonObject();
    public JsonArray AdList { get; private set; } = new JsonArray();
    public JsonObject Incentive { get; private set; } = new JsonObject();
    public JsonArray RegistrationPresents { get; private set; } = new JsonArray();

    public int Port { get; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
    /// <summary>Moves the server's clock (a later day can be tried).</summary>
    public TimeSpan ClockOffset { get; set; }
    public DateTime Now { get { return DateTime.Now + ClockOffset; } }
    public string NowText { get { return Now.ToString(DateFormat, CultureInfo.InvariantCulture); } }
    /// <summary>Print one line per request to stdout.</summary>
    public bool LogToConsole { get; set; } = true;
    /// <summary>A file that keeps the records (users, takeovers, presents) across restarts, so a later start can
    /// move the clock on and still find them (GAMESERVER_STATE_PATH); null keeps them in memory only.</summary>
    public string StatePath { get; set; }

    public GameServer(int port, string settingsPath = null) {
        Port = port;
        LoadSettings(settingsPath ?? FindSettings());
        var env = Environment.GetEnvironmentVariable("GAMESERVER_CLOCK_OFFSET_HOURS");
        if (!string.IsNullOrEmpty(env) && double.TryParse(env, NumberStyles.Float, CultureInfo.InvariantCulture, out var hours))
            ClockOffset = TimeSpan.FromHours(hours);
        StatePath = Environment.GetEnvironmentVariable("GAMESERVER_STATE_PATH");
        LoadState();
        RegisterHandlers();
        _listener.Prefixes.Add(BaseUrl + "/");
    }

    static string FindSettings() {
        var local = Path.Combine(AppContext.BaseDirectory, "settings.json");
        if (File.Exists(local)) return local;
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
            var p = Path.Combine(dir.FullName, "stubs", "GameServer", "settings.json");
            if (File.Exists(p)) return p;
        }
        return null;
    }

    void LoadSettings(string path) {
        if (path == null || !File.Exists(path)) return;
        var root = JsonNode.Parse(File.ReadAllText(path), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) as JsonObject;
        if (root == null) return;
        if (root["clockOffsetHours"] is JsonValue off) ClockOffset = TimeSpan.FromHours(off.GetValue<double>());
        if (root["general"] is JsonObject g) General = (JsonObject)g.DeepClone();
        if (root["adList"] is JsonArray a) AdList = (JsonArray)a.DeepClone();
        if (root["incentive"] is JsonObject i) Incentive = (JsonObject)i.DeepClone();
        if (root["presents"] is JsonArray p) RegistrationPresents = (JsonArray)p.DeepClone();
    }

    sealed class State {
        public List<UserRecord> Users;
        public List<TakeoverRecord> Takeovers;
        public List<PresentRecord> Presents;
        public HashSet<string> IncentiveGiven;
    }

    static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    void LoadState() {
        if (string.IsNullOrEmpty(StatePath) || !File.Exists(StatePath)) return;
        var st = JsonSerializer.Deserialize<State>(File.ReadAllText(StatePath), StateJson);
        Users.AddRange(st.Users ?? new List<UserRecord>());
        Takeovers.AddRange(st.Takeovers ?? new List<TakeoverRecord>());
        Presents.AddRange(st.Presents ?? new List<PresentRecord>());
        IncentiveGiven.UnionWith(st.IncentiveGiven ?? new HashSet<string>());
    }

    void SaveState() {
        if (string.IsNullOrEmpty(StatePath)) return;
        var st = new State { Users = Users, Takeovers = Takeovers, Presents = Presents, IncentiveGiven = IncentiveGiven };
        File.WriteAllText(StatePath, JsonSerializer.Serialize(st, StateJson));
    }

    public void Start() {
        _listener.Start();
        _loop = Task.Run(Serve);
    }

    public void Stop() {
        if (!_listener.IsListening) return;
        try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
        try { _loop?.Wait(2000); } catch (AggregateException) { }
    }

    public void Dispose() { Stop(); }

    /// <summary>How many requests were received on this path ("/User/Register").</summary>
    public int Count(string path) {
        lock (Gate) return Received.Count(r => string.Equals(r.Path, path, StringComparison.OrdinalIgnoreCase));
    }

    public UserRecord FindUser(string generateId) {
        lock (Gate) return string.IsNullOrEmpty(generateId) ? null : Users.FirstOrDefault(u => u.GenerateId == generateId);
    }

    /// <summary>Puts a present in the given user's box (the stand-in makes up none).</summary>
    public void AddPresent(string generateId, int itemId, int count, string description) {
        lock (Gate) {
            Presents.Add(new PresentRecord {
                Id = Presents.Count + 1, GenerateId = generateId, ItemId = itemId, Count = count,
                Description = description, Start = NowText,
            });
            SaveState();
        }
    }

    // ---- HTTP plumbing ----

    sealed class Reply {
        public int Status = 200;
        public JsonObject Body;
        public Reply(JsonObject body, int status = 200) { Body = body; Status = status; }
    }

    async Task Serve() {
        while (_listener.IsListening) {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { break; } // stopped
            try { Handle(ctx); }
            catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); }
        }
    }

    static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    void Handle(HttpListenerContext ctx) {
        var req = ctx.Request;
        // A POST with neither Content-Length nor chunked body was already answered 411 by HttpListener.
        if (req.HttpMethod == "POST" && req.Headers["Content-Length"] == null && req.Headers["Transfer-Encoding"] == null) {
            if (LogToConsole) Console.WriteLine("POST " + req.Url.AbsolutePath + " -> 411 (no Content-Length)");
            return;
        }
        var fields = ReadFields(req);
        var segs = req.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        // <base>/<Controller>/<action>: the last two segments name the endpoint, whatever base path precedes them.
        var path = segs.Length >= 2 ? "/" + segs[^2] + "/" + segs[^1] : "/" + string.Join("/", segs);
        var request = new Request { Method = req.HttpMethod, Path = path, Fields = fields, Time = Now };

        Reply reply;
        lock (Gate) {
            Received.Add(request);
            Func<Request, Reply> handler = null;
            if (segs.Length >= 2 && !_handlers.TryGetValue(path, out handler)
                && string.Equals(segs[^2], "GameHistory", StringComparison.OrdinalIgnoreCase))
                handler = GameHistory;
            reply = handler != null ? handler(request) : Error(404, "unknown endpoint " + req.Url.AbsolutePath);
            request.Status = reply.Status;
            SaveState();
        }
        if (LogToConsole)
            Console.WriteLine(req.HttpMethod + " " + path + " " + string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)) + (reply.Status != 200 ? " -> " + reply.Status : ""));

        reply.Body["serverDateTime"] = NowText;
        var bytes = Encoding.UTF8.GetBytes(reply.Body.ToJsonString(JsonOut));
        ctx.Response.StatusCode = reply.Status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    /// <summary>Form fields: the query string, then a urlencoded or multipart body.</summary>
    static Dictionary<string, string> ReadFields(HttpListenerRequest req) {
        var fields = new Dictionary<string, string>(StringComparer.Ordinal);
        ParseUrlEncoded(req.Url.Query.TrimStart('?'), fields);
        if (!req.HasEntityBody) return fields;
        string body;
        using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        var type = req.ContentType ?? "";
        if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)) ParseMultipart(body, type, fields);
        else ParseUrlEncoded(body, fields);
        return fields;
    }

    static void ParseUrlEncoded(string text, Dictionary<string, string> fields) {
        foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
            int eq = pair.IndexOf('=');
            var key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    static void ParseMultipart(string body, string contentType, Dictionary<string, string> fields) {
        int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (b < 0) return;
        var boundary = "--" + contentType.Substring(b + 9).Split(';')[0].Trim('"', ' ');
        foreach (var part in body.Split(boundary)) {
            int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headEnd < 0) continue;
            var head = part.Substring(0, headEnd);
            int n = head.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
            if (n < 0) continue;
            var name = head.Substring(n + 6, head.IndexOf('"', n + 6) - n - 6);
            var value = part.Substring(headEnd + 4);
            if (value.EndsWith("\r\n", StringComparison.Ordinal)) value = value.Substring(0, value.Length - 2);
            fields[name] = value;
        }
    }
}
}
