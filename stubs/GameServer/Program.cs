// Stand-in for the game's web server: version check, coupons, purchase verification and leaderboards on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

// Data files (read on every request, so a test may rewrite them):
// - server.json (in dataDir, default the program's folder): the version check reply without update_available:
//   {"newest_version": "1.9.1.0", "special_offer": {"isOn": false, "details": {"multiplier": 2, "url": "...",
//    "default": {"title": "...", "descr": "..."}, "pl": {...}}}, "interstitials": {"addeals": 0, ...},
//    "videorewards": {...}, "appwalls": {...}}; update_available = appver older than newest_version.
// - players.json (in dataDir): [{"userid", "usr", "scr", "gem", "ply", "tme", "os", "country": strings,
//    "days": number of days since the player last played}, ...].
// - coupons file (env GAME_COUPONS, or Start's couponsFile; none => every code refused):
//   {"CODE": {"status": true, "gems": "50"}, ...}; the entry object is sent encrypted, an unknown code gets "error".
public static class GameServer
{
    public const string CouponSecret = "local-coupon-key";

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        Start(port, Environment.GetEnvironmentVariable("GAME_COUPONS"));
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C to stop)");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts listening on http://127.0.0.1:port/; Stop() or Close() the listener to end it.</summary>
    public static HttpListener Start(int port, string couponsFile, string dataDir = null)
    {
        dataDir = dataDir ?? AppContext.BaseDirectory;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                string reply;
                try { reply = Answer(ctx.Request, couponsFile, dataDir); }
                catch (Exception e) { Console.Error.WriteLine("server: " + e.Message); reply = "error"; }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        });
        return listener;
    }

    static string Answer(HttpListenerRequest req, string couponsFile, string dataDir)
    {
        var q = req.QueryString;
        switch (req.Url.AbsolutePath)
        {
            case "/versioncheck/mobile.php": return VersionCheck(q["appver"], dataDir);
            case "/activate/iapverify_coupons.php": return Coupon(q["code"], couponsFile);
            case "/activate/iapverify.php":
                new StreamReader(req.InputStream).ReadToEnd(); // the form (pid, rec, sig, ...) is not checked
                return "invalid"; // always refused
            case "/leaderboards/mobile.php":
                return Leaderboard(q["type"], Int(q["date"]), Int(q["os"]), q["userid"], dataDir);
            default: return "error";
        }
    }

    static string VersionCheck(string appver, string dataDir)
    {
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "server.json"))).AsObject();
        string newest = (string)data["newest_version"];
        data["update_available"] = Version.TryParse(appver, out var asked) && Version.TryParse(newest, out var latest)
            && asked < latest;
        return data.ToJsonString();
    }

    static string Coupon(string code, string couponsFile)
    {
        if (string.IsNullOrEmpty(couponsFile) || string.IsNullOrEmpty(code) || !File.Exists(couponsFile)) return "error";
        var entry = JsonNode.Parse(File.ReadAllText(couponsFile))[code];
        return entry == null ? "error" : Encrypt(entry.ToJsonString(), CouponSecret);
    }

    // TripleDES ECB PKCS7; key = UTF8 of the lowercase hex of MD5(secret)'s first 12 bytes; ASCII data; base64.
    public static string Encrypt(string data, string secret)
    {
        byte[] md5 = MD5.HashData(Encoding.UTF8.GetBytes(secret));
        string hex = string.Concat(md5.Take(12).Select(b => b.ToString("x2")));
        using var des = TripleDES.Create();
        des.Key = Encoding.UTF8.GetBytes(hex);
        return Convert.ToBase64String(des.EncryptEcb(Encoding.ASCII.GetBytes(data), PaddingMode.PKCS7));
    }

    // type: topscores | richest | topplayers. os: 0 all, 1 "and", 2 "ios", 3 "win".
    // date: 0 all time, 1 last 30 days, 2 last 7 days, 3 today (by the player's "days").
    static string Leaderboard(string type, int date, int os, string userid, string dataDir)
    {
        string key = type == "richest" ? "gem" : type == "topplayers" ? "ply" : "scr";
        string[] oses = { null, "and", "ios", "win" };
        int[] maxDays = { int.MaxValue, 30, 7, 0 };
        var players = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "players.json"))).AsArray()
            .Where(p => os <= 0 || os >= oses.Length || (string)p["os"] == oses[os])
            .Where(p => date <= 0 || date >= maxDays.Length || (int)p["days"] <= maxDays[date])
            .OrderByDescending(p => Int((string)p[key])).ToList();
        var data = new JsonObject();
        int pos = 0;
        for (int i = 0; i < players.Count; i++)
        {
            var row = new JsonObject();
            foreach (string f in new[] { "userid", "usr", "scr", "gem", "ply", "tme", "os", "country" })
                row[f] = (string)players[i][f];
            data[(i + 1).ToString()] = row;
            if (pos == 0 && (string)players[i]["userid"] == userid) pos = i + 1;
        }
        return new JsonObject { ["count"] = players.Count + 1, ["playerpos"] = pos, ["data"] = data }.ToJsonString();
    }

    static int Int(string s) => int.TryParse(s, out int n) ? n : 0;
}
