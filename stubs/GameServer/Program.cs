// A stand-in for the game's own web server (the real one can't be had here), used by the
// example and the tests. It answers the client's requests (see src/NetworkConnection.cs)
// over HTTP on the loopback and keeps its players in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ProjectCoffee.GameServer;

public class Server
{
    class Player { public string Fbid, Name = ""; public int Points; }

    readonly HttpListener listener = new HttpListener();
    readonly string basePath;
    readonly object gate = new object();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly List<string> messages = new List<string>();
    static readonly Dictionary<string, string[]> Fields = new Dictionary<string, string[]>
    {
        ["users/login"] = new[] { "game_id", "fbid", "name", "email", "language", "gender" },
        ["users/setpoints"] = new[] { "game_id", "fbid", "points" },
        ["users/friendsranking"] = new[] { "game_id", "friends_fbids" },
        ["users/createmessage"] = new[] { "game_id", "friend_fbid", "user_name" },
        ["users/checkprice"] = new[] { "label_price" },
    };

    public Server(string prefix)
    {
        listener.Prefixes.Add(prefix);
        int slash = prefix.IndexOf('/', prefix.IndexOf("://") + 3);
        basePath = slash < 0 ? "/" : prefix.Substring(slash);
    }

    public void Start()
    {
        listener.Start();
        listener.BeginGetContext(OnContext, null);
    }

    public void Stop()
    {
        try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
    }

    void OnContext(IAsyncResult ar)
    {
        HttpListenerContext ctx;
        try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnContext, null); }
        catch (Exception) { return; } // stopped
        string json;
        try { json = Handle(ctx.Request); }
        catch (Exception e) { json = Error(99, "server error: " + e.Message); }
        try
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
        catch (Exception) { } // client went away
    }

    string Handle(HttpListenerRequest req)
    {
        string body;
        using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        var f = ParseForm(body);
        string path = req.Url.AbsolutePath;
        path = (path.StartsWith(basePath) ? path.Substring(basePath.Length) : path).Trim('/');
        Console.WriteLine(path + " " + string.Join(" ", f.Select(kv => kv.Key + "=" + kv.Value)));

        string[] need;
        if (!Fields.TryGetValue(path, out need)) return Error(1, "unknown path: " + path);
        foreach (var n in need)
            if (!f.ContainsKey(n)) return Error(2, "missing field: " + n);

        lock (gate)
        {
            Player p;
            switch (path)
            {
                case "users/login":
                    if (!players.TryGetValue(f["fbid"], out p)) players[f["fbid"]] = p = new Player { Fbid = f["fbid"] };
                    p.Name = f["name"];
                    return Ok("");
                case "users/setpoints":
                    if (!players.TryGetValue(f["fbid"], out p)) return Error(3, "unknown player: " + f["fbid"]);
                    int points;
                    string plain = Decrypt(f["points"]);
                    if (plain == null || !plain.EndsWith("@") || !int.TryParse(plain.Substring(0, plain.Length - 1), out points))
                        return Error(4, "bad points");
                    p.Points = Math.Max(p.Points, points);
                    return Ok(",\"fbid\":" + Str(p.Fbid) + ",\"points\":" + Str(p.Points.ToString()));
                case "users/friendsranking":
                    var known = f["friends_fbids"].Split(',').Select(i => i.Trim()).Distinct().Where(i => i != "" && players.ContainsKey(i))
                        .Select(i => players[i]).OrderByDescending(x => x.Points)
                        .Select(x => "{\"fbid\":" + Str(x.Fbid) + ",\"name\":" + Str(x.Name) + ",\"points\":" + Str(x.Points.ToString()) + "}");
                    return Ok(",\"data\":[" + string.Join(",", known) + "]");
                case "users/createmessage":
                    string msg = "Message for " + f["friend_fbid"] + ": " + f["user_name"] + " beat your score";
                    messages.Add(msg);
                    Console.WriteLine(msg);
                    return Ok("");
                default: // users/checkprice
                    return f["label_price"].Trim().Length > 0 ? Ok("") : Error(5, "empty label_price");
            }
        }
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        var f = new Dictionary<string, string>();
        foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split(new[] { '=' }, 2);
            f[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
        }
        return f;
    }

    static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    // The reverse of src/Encryption.cs (Rijndael, 256-bit block, CBC, PKCS7, base64).
    static string Decrypt(string base64)
    {
        try
        {
            using (var r = new RijndaelManaged())
            {
                r.BlockSize = 256;
                r.Mode = CipherMode.CBC;
                r.Key = Encoding.UTF8.GetBytes("PASSPHRASE_PLACEHOLDER_32_CHARS_");
                r.IV = Encoding.UTF8.GetBytes("SALT_VALUE_PLACEHOLDER_32_CHARS_");
                byte[] data = Convert.FromBase64String(base64);
                byte[] plain = r.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
        catch (Exception) { return null; }
    }

    static string Ok(string rest) => "{\"result\":{\"code\":0" + rest + "}}";

    static string Error(int code, string message) =>
        "{\"result\":{\"code\":" + code + ",\"message\":" + Str(message) + "}}";

    // A JSON string; anything but printable ASCII as \uXXXX.
    static string Str(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < 0x20 || c > 0x7e) sb.AppendFormat("\\u{0:x4}", (int)c);
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}

static class Program
{
    static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8765/index.php/";
        var server = new Server(prefix);
        server.Start();
        Console.WriteLine("Game server listening on " + prefix + " (type quit or close stdin to stop)");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") { }
        server.Stop();
    }
}
