// Stand-in for the game's server: the small routing helper of the card, trade, shop, mission, war,
// dungeon and armory areas (session check, world lock, JSON answers).
using System.Text.Json.Nodes;

namespace GameServer;

static class Routes2
{
	/// <summary>Maps "/secure_api/" + path (GET and POST): checks userid/token, then runs f under the world's lock.</summary>
	public static void On(WebApplication app, World w, string path, Func<Req, World.Player, JsonNode> f) =>
		app.MapMethods("/secure_api/" + path, new[] { "GET", "POST" }, (HttpContext c) =>
		{
			var r = new Req(c);
			lock (w.Lock)
			{
				var p = w.Auth(r);
				return p == null ? Reply.Invalid() : Reply.Json(f(r, p));
			}
		});

	/// <summary>{"error":"success", ...pairs}.</summary>
	public static JsonObject Ok(params (string Key, JsonNode Value)[] kv) => O(("error", "success")).Add2(kv);
	public static JsonObject Fail(string code, params (string Key, JsonNode Value)[] kv) => O(("error", code)).Add2(kv);
	/// <summary>{"error":"server_error","s_title","s_text","s_control"}: the box the screens build from the reply.</summary>
	public static JsonObject SrvErr(string title, string text, string control = "0") =>
		O(("error", "server_error"), ("s_title", title), ("s_text", text), ("s_control", control));
	public static JsonObject O(params (string Key, JsonNode Value)[] kv) => new JsonObject().Add2(kv);
	public static JsonObject Add2(this JsonObject o, params (string Key, JsonNode Value)[] kv)
	{
		foreach (var (k, v) in kv) o[k] = v;
		return o;
	}
	public static JsonArray A(IEnumerable<JsonNode> items) => new(items.ToArray());
	public static JsonArray A<T>(IEnumerable<T> items, Func<T, JsonNode> f) => new(items.Select(f).ToArray());

	/// <summary>The ids of a list sent as ",,id1,id2" (empty parts skipped).</summary>
	public static List<string> Ids(string list) => list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

	/// <summary>The owned cards named by a ",,uid1,uid2" list, or null when one of them is not the player's.</summary>
	public static List<OwnedCard> OwnCards(World w, World.Player p, string list)
	{
		var res = new List<OwnedCard>();
		foreach (var s in Ids(list))
		{
			var c = int.TryParse(s, out var uid) ? w.FindCard(p, uid) : null;
			if (c == null || res.Contains(c)) return null;
			res.Add(c);
		}
		return res;
	}

	/// <summary>A 1x1 PNG as base64 (pack images).</summary>
	public const string PngB64 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
}
