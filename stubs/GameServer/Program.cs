// Stand-in for the game's server: the command that starts it. It listens on
// http://127.0.0.1:PORT/ and serves until stdin closes (when stdin is a pipe), Ctrl+C or SIGTERM.
// GAMESERVER_CLOCK_OFFSET_HOURS moves its clock on; GAMESERVER_STATE_PATH keeps its records in that
// file, so a start with the clock moved on still knows the users of the one before.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStandIn {

public static class Program {
    public const int DefaultPort = 8780;

    public static int Main(string[] args) {
        string settings = null;
        int port = 0;
        for (int i = 0; i + 1 < args.Length; i++) {
            if (args[i] == "--port") int.TryParse(args[i + 1], out port);
            if (args[i] == "--settings") settings = args[i + 1];
        }
        if (port <= 0) port = FindPort();

        var done = new ManualResetEvent(false);
        using var server = new GameServer(port, settings);
        server.Start();
        Console.WriteLine("GameServer listening on " + server.BaseUrl);

        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
        using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
        // A pipe on stdin: its end stops the server. A terminal or /dev/null (started with &): wait to be stopped.
        if (Console.IsInputRedirected && !StdinIsDevNull())
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
        done.WaitOne();
        server.Stop();
        return 0;
    }

    static bool StdinIsDevNull() {
        try { return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null"; } catch { return false; }
    }

    /// <summary>--port, else GAMESERVER_PORT, else the port of the _testing address in src/Resources/Url.json, else 8780.</summary>
    public static int FindPort() {
        var env = Environment.GetEnvironmentVariable("GAMESERVER_PORT");
        if (int.TryParse(env, NumberStyles.Integer, CultureInfo.InvariantCulture, out var p) && p > 0) return p;
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }) {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
                var file = Path.Combine(dir.FullName, "src", "Resources", "Url.json");
                if (!File.Exists(file)) continue;
                try {
                    var root = JsonNode.Parse(File.ReadAllText(file));
                    var testing = (string)root?["_default"]?["_android"]?["_testing"] ?? FindTesting(root);
                    if (Uri.TryCreate(testing?.Trim(), UriKind.Absolute, out var uri)) return uri.Port;
                } catch (Exception e) { Console.Error.WriteLine("GameServer: cannot read " + file + ": " + e.Message); }
                return DefaultPort;
            }
        }
        return DefaultPort;
    }

    static string FindTesting(JsonNode node) {
        if (node is JsonObject o)
            foreach (var kv in o) {
                if (kv.Key == "_testing" && kv.Value is JsonValue v && v.TryGetValue<string>(out var s)) return s;
                var found = FindTesting(kv.Value);
                if (found != null) return found;
            }
        return null;
    }
}
}
