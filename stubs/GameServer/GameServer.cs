// Stand-in for the game's server: a plain program on a loopback address that keeps its accounts in memory and
// serves the catalogue in catalogue.json. Every reply wraps its data in "result", every value a string; an
// error is a non-200 reply {"result":{"error":["message"]}}. Run: GameServer http://127.0.0.1:8931/
// Tests start it in-process with new GameServer(prefix).Start().
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
    public class User
    {
        public int Id;
        public string UserKey, Uiid, DeviceToken = "";
        public int Point;
        public string FoodId = "", FoodStart = "", FoodEnd = "";
        public long LastAccess;
        public readonly Dictionary<string, int> Catches = new Dictionary<string, int>();
        // Kind (bed, light, humidifier, heater) to the owned pieces, each with whether it is in use.
        public readonly Dictionary<string, Dictionary<string, bool>> Furniture = new Dictionary<string, Dictionary<string, bool>>();
        public readonly List<(string ItemId, long Start, long End)> Items = new List<(string, long, long)>();
    }

    class Refused : Exception
    {
        public Refused(string message) : base(message) { }
    }

    static readonly string[] Kinds = { "bed", "light", "humidifier", "heater" };
    // How long each item's effect lasts, in seconds.
    static readonly long[] ItemSeconds = { 3600, 3600, 43200, 86400, 0 };

    readonly HttpListener _listener = new HttpListener();
    readonly JsonObject _catalogue;
    public readonly List<User> Users = new List<User>();

    public GameServer(string prefix)
    {
        _listener.Prefixes.Add(prefix);
        _catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json"))).AsObject();
    }

    public static void Main(string[] args)
    {
        new GameServer(args[0]).Start();
        Console.WriteLine("game server on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        _listener.Start();
        Task.Run(Serve);
    }

    void Serve()
    {
        while (true)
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
            Handle(context);
        }
    }

    void Handle(HttpListenerContext context)
    {
        string body;
        using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
        var status = 200;
        JsonNode result;
        lock (Users)
        {
            try
            {
                result = Reply(context.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(body));
            }
            catch (Refused e)
            {
                status = 400;
                result = new JsonObject { ["error"] = new JsonArray(e.Message) };
            }
        }
        var bytes = Encoding.UTF8.GetBytes(new JsonObject { ["result"] = result }.ToJsonString());
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    JsonNode Reply(string api, NameValueCollection form)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (api == "RegistUser") return Regist(form["uiid"], now);
        if (api == "Constants") return _catalogue.DeepClone();
        var user = Users.Find(u => u.UserKey == form["user_key"]) ?? throw new Refused("ユーザーが見つかりません");
        switch (api)
        {
            case "GetUser":
                var reply = UserData(user, now);
                user.LastAccess = now;
                return reply;
            case "CatchCharacter":
                for (var i = 0; form["character_id[" + i + "]"] is string id; i++)
                {
                    user.Point += int.Parse((string)Find("character", id)["point"]);
                    user.Catches[id] = user.Catches.GetValueOrDefault(id) + 1;
                }
                break;
            case "UseFood":
                var food = Pay(user, "food", form["food_id"], form["point"]);
                user.FoodId = form["food_id"];
                user.FoodStart = now.ToString();
                user.FoodEnd = (now + long.Parse((string)food["time_limit"])).ToString();
                break;
            case "UseItem":
                Pay(user, "item", form["item_id"], form["point"]);
                user.Items.Add((form["item_id"], now, now + ItemSeconds[int.Parse(form["item_id"]) - 1]));
                break;
            case "SetDeviceToken":
                user.DeviceToken = form["device_token"];
                break;
            default:
                var kind = api.Length > 3 ? api.Substring(3).ToLowerInvariant() : string.Empty;
                if (!Kinds.Contains(kind)) throw new Refused("unknown api " + api);
                var piece = form[kind + "_id"];
                var owned = user.Furniture[kind];
                if (api.StartsWith("Buy"))
                {
                    Pay(user, kind, piece, form["point"]);
                    owned.TryAdd(piece, false);
                }
                else if (owned.ContainsKey(piece))
                {
                    foreach (var key in owned.Keys.ToList()) owned[key] = key == piece;
                }
                else
                {
                    throw new Refused("持っていません");
                }
                break;
        }
        return "true";
    }

    JsonObject Regist(string uiid, long now)
    {
        var user = Users.Find(u => u.Uiid == uiid);
        if (user == null)
        {
            user = new User { Id = Users.Count + 1, UserKey = Guid.NewGuid().ToString("N"), Uiid = uiid, LastAccess = now };
            foreach (var kind in Kinds) user.Furniture[kind] = new Dictionary<string, bool> { ["1"] = true };
            Users.Add(user);
        }
        return new JsonObject { ["user"] = UserJson(user), ["complete"] = new JsonArray() };
    }

    // The catalogue price where point is empty, else the given point ("0" is a reward).
    JsonNode Pay(User user, string list, string id, string point)
    {
        var entry = Find(list, id) ?? throw new Refused("unknown " + list + " " + id);
        var cost = int.Parse(string.IsNullOrEmpty(point) ? (string)entry["point"] : point);
        if (user.Point < cost) throw new Refused("Jpが足りません");
        user.Point -= cost;
        return entry;
    }

    JsonNode Find(string list, string id) => _catalogue[list].AsArray().FirstOrDefault(e => (string)e["id"] == id);

    static JsonObject UserJson(User user) => new JsonObject
    {
        ["id"] = user.Id.ToString(),
        ["user_key"] = user.UserKey,
        ["uiid"] = user.Uiid,
        ["point"] = user.Point.ToString(),
        ["device_token"] = user.DeviceToken,
        ["food_id"] = user.FoodId,
        ["food_start_timestamp"] = user.FoodStart,
        ["food_end_timestamp"] = user.FoodEnd,
        ["lastaccess_timestamp"] = user.LastAccess.ToString(),
    };

    JsonObject UserData(User user, long now)
    {
        var data = new JsonObject
        {
            ["user"] = UserJson(user),
            ["character"] = new JsonArray(user.Catches.Select(c => (JsonNode)new JsonObject
            {
                ["user_id"] = user.Id.ToString(),
                ["character_id"] = c.Key,
                ["catch_count"] = c.Value.ToString(),
                ["name"] = (string)Find("character", c.Key)["name"],
            }).ToArray()),
            ["item"] = new JsonArray(user.Items.Where(i => i.End >= now).Select(i => (JsonNode)new JsonObject
            {
                ["user_id"] = user.Id.ToString(),
                ["item_id"] = i.ItemId,
                ["start_timestamp"] = i.Start.ToString(),
                ["end_timestamp"] = i.End.ToString(),
            }).ToArray()),
            ["current_timestamp"] = now.ToString(),
        };
        foreach (var kind in Kinds)
        {
            data[kind] = new JsonArray(user.Furniture[kind].Select(f => (JsonNode)new JsonObject
            {
                ["user_id"] = user.Id.ToString(),
                [kind + "_id"] = f.Key,
                ["is_use"] = f.Value ? "1" : "0",
            }).ToArray());
        }
        return data;
    }
}
