// Stand-in for the game's outside servers (not their code), on 127.0.0.1 only, kept in memory:
// - the remote config: GET /elements/<name>.json answers config.json (beside the program, or --config <file>), with
//   NakamaServerIP 127.0.0.1 and NakamaServerPort set to the port it listens on;
// - the time service: GET /datetime/time.php answers {"UTCTimestamp":"<unix seconds now>"};
// - the Nakama game server's REST calls that NakamaClient makes: device sign-in (a session token the client can read),
//   leaderboard record write/delete/list (ranks by score, the owner's records) on the boards the game names, users with
//   their metadata; POST /console/metadata?user=<id or username> sets a user's metadata, as Nakama's console does;
// - any other GET (the connectivity check of www.google.com): a plain 200.
// Start: `dotnet run --project stubs/Servers -- --port 5080`; tests call Servers.Start(0) (a free port).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public sealed class Servers : IDisposable
{
    class User { public string Id, Username, Device, Metadata = "{}"; public DateTime Created = DateTime.UtcNow; }
    class Record { public User Owner; public long Score, Subscore; public string Metadata; public int Count; public DateTime Created, Updated; }

    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    readonly List<User> users = new List<User>();
    readonly Dictionary<string, List<Record>> boards = new Dictionary<string, List<Record>>();

    public int Port { get; }
    /// <summary>What /elements/&lt;name&gt;.json answers (a test may change it).</summary>
    public JsonObject Config { get; }

    Servers(int port, string configFile)
    {
        Port = port;
        Config = JsonNode.Parse(File.ReadAllText(configFile ?? Path.Combine(AppContext.BaseDirectory, "config.json"))).AsObject();
        Config["NakamaServerIP"] = "127.0.0.1";
        Config["NakamaServerPort"] = port;
        foreach (string prefix in new[] { "", "GP" })
        {
            for (int i = 1; i <= 10; i++) boards[prefix + "Area" + i] = new List<Record>();
            boards[prefix + "Tops"] = new List<Record>();
        }
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Starts the servers on the port (0: a free one).</summary>
    public static Servers Start(int port = 0, string configFile = null)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        return new Servers(port, configFile);
    }

    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--port"), config = Array.IndexOf(args, "--config");
        using Servers servers = Start(at >= 0 ? int.Parse(args[at + 1]) : 5080, config >= 0 ? Path.GetFullPath(args[config + 1]) : null);
        Console.WriteLine("Servers listening on http://127.0.0.1:" + servers.Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Sets a user's metadata (id or username), as Nakama's console does.</summary>
    public void SetMetadata(string user, string json)
    {
        lock (gate) users.First(u => u.Id == user || u.Username == user).Metadata = json;
    }

    /// <summary>A board's records, best first.</summary>
    public List<(string Username, long Score)> Board(string id)
    {
        lock (gate) return Ranked(boards[id]).Select(r => (r.Owner.Username, r.Score)).ToList();
    }

    public void Dispose() { listener.Close(); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath, body = new StreamReader(request.InputStream).ReadToEnd();
        int status = 200;
        string reply;
        try
        {
            lock (gate) reply = Route(request, path, body, ref status);
        }
        catch (Exception e)
        {
            status = 400;
            reply = Error(3, e.Message);
        }
        Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    string Route(HttpListenerRequest request, string path, string body, ref int status)
    {
        if (path.StartsWith("/elements/") && path.EndsWith(".json")) return Config.ToJsonString();
        if (path == "/datetime/time.php") return new JsonObject { ["UTCTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() }.ToJsonString();
        if (path == "/console/metadata")
        {
            SetMetadata(request.QueryString["user"], body);
            return "{}";
        }
        // Any device id is accepted here, while Nakama rejects a device id shorter than 10 or
        // longer than 128 bytes.
        if (path == "/v2/account/authenticate/device") return SignIn(JsonNode.Parse(body)["id"].GetValue<string>(), request.QueryString["create"] != "false");
        if (!path.StartsWith("/v2/")) return "OK";

        User me = Bearer(request.Headers["Authorization"]);
        if (me == null)
        {
            status = 401;
            return Error(16, "Auth token invalid");
        }
        if (path == "/v2/user")
        {
            string[] ids = request.QueryString.GetValues("ids") ?? new string[0], names = request.QueryString.GetValues("usernames") ?? new string[0];
            return new JsonObject { ["users"] = new JsonArray(users.Where(u => ids.Contains(u.Id) || names.Contains(u.Username)).Select(UserJson).ToArray()) }.ToJsonString();
        }
        if (path.StartsWith("/v2/leaderboard/") && boards.TryGetValue(Uri.UnescapeDataString(path.Substring(16)), out List<Record> board))
        {
            string id = Uri.UnescapeDataString(path.Substring(16));
            switch (request.HttpMethod)
            {
                case "DELETE":
                    board.RemoveAll(r => r.Owner == me);
                    return "{}";
                case "POST":
                    JsonNode write = JsonNode.Parse(body);
                    Record record = board.FirstOrDefault(r => r.Owner == me);
                    if (record == null) board.Add(record = new Record { Owner = me, Created = DateTime.UtcNow });
                    record.Score = Int64(write["score"]);
                    record.Subscore = Int64(write["subscore"]);
                    record.Metadata = (string)write["metadata"] ?? "{}";
                    record.Count++;
                    record.Updated = DateTime.UtcNow;
                    return RecordJson(id, board, record).ToJsonString();
                case "GET":
                    int limit = int.TryParse(request.QueryString["limit"], out int l) ? l : 10;
                    string[] owners = request.QueryString.GetValues("owner_ids") ?? new string[0];
                    List<Record> ranked = Ranked(board);
                    return new JsonObject
                    {
                        ["records"] = new JsonArray(ranked.Take(limit).Select(r => RecordJson(id, board, r)).ToArray()),
                        ["owner_records"] = new JsonArray(ranked.Where(r => owners.Contains(r.Owner.Id)).Select(r => RecordJson(id, board, r)).ToArray()),
                        ["rank_count"] = ranked.Count.ToString()
                    }.ToJsonString();
            }
        }
        status = 404;
        return Error(5, "Not found: " + request.HttpMethod + " " + path);
    }

    string SignIn(string device, bool create)
    {
        User user = users.FirstOrDefault(u => u.Device == device);
        bool created = user == null;
        if (created)
        {
            // Nakama answers a sign-in with create=false for an unknown device with NotFound (code
            // 5, HTTP 404); here the exception is caught in Answer and becomes status 400 with
            // code 3.
            if (!create) throw new InvalidOperationException("User account not found.");
            string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            user = new User { Id = Guid.NewGuid().ToString(), Device = device, Username = new string(Enumerable.Range(0, 10).Select(_ => letters[Random.Shared.Next(letters.Length)]).ToArray()) };
            users.Add(user);
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var claims = new JsonObject { ["tid"] = Guid.NewGuid().ToString(), ["uid"] = user.Id, ["usn"] = user.Username, ["vrs"] = new JsonObject(), ["exp"] = now + 7200, ["iat"] = now };
        // The third part is a fixed text, not an HS256 signature over the header and claims as
        // Nakama makes it.
        string token = Base64Url("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Base64Url(claims.ToJsonString()) + "." + Base64Url("stand-in");
        return new JsonObject { ["created"] = created, ["token"] = token }.ToJsonString();
    }

    User Bearer(string header)
    {
        try
        {
            // Only the uid claim is read: the signature and the exp claim are never checked, while
            // Nakama refuses a token that has expired or was not signed with its key.
            string payload = header.Substring("Bearer ".Length).Split('.')[1].Replace('-', '+').Replace('_', '/');
            string uid = JsonNode.Parse(Convert.FromBase64String(payload.PadRight((payload.Length + 3) / 4 * 4, '=')))["uid"].GetValue<string>();
            return users.FirstOrDefault(u => u.Id == uid);
        }
        catch (Exception) { return null; }
    }

    static List<Record> Ranked(List<Record> board)
    {
        return board.OrderByDescending(r => r.Score).ThenByDescending(r => r.Subscore).ThenBy(r => r.Updated).ToList();
    }

    static JsonObject RecordJson(string id, List<Record> board, Record r)
    {
        return new JsonObject
        {
            ["leaderboard_id"] = id, ["owner_id"] = r.Owner.Id, ["username"] = r.Owner.Username,
            ["score"] = r.Score.ToString(), ["subscore"] = r.Subscore.ToString(), ["num_score"] = r.Count, ["metadata"] = r.Metadata,
            ["create_time"] = Time(r.Created), ["update_time"] = Time(r.Updated), ["rank"] = (Ranked(board).IndexOf(r) + 1).ToString()
        };
    }

    static JsonObject UserJson(User u)
    {
        return new JsonObject { ["id"] = u.Id, ["username"] = u.Username, ["metadata"] = u.Metadata, ["create_time"] = Time(u.Created), ["update_time"] = Time(u.Created) };
    }

    static long Int64(JsonNode node)
    {
        return node == null ? 0 : node.GetValueKind() == JsonValueKind.String ? long.Parse(node.GetValue<string>()) : node.GetValue<long>();
    }

    static string Time(DateTime t) { return t.ToString("yyyy-MM-ddTHH:mm:ssZ"); }

    static string Base64Url(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_'); }

    static string Error(int code, string message) { return new JsonObject { ["error"] = message, ["code"] = code, ["message"] = message }.ToJsonString(); }
}
