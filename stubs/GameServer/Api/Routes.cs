// Stand-in for the game's server: the small routing helper of every area (session check, world lock, JSON
// answers).
using System.Text.Json.Nodes;

namespace GameServer;

static class Routes
{
	/// <summary>Maps path (GET and POST) for a logged-in player: checks userid/token, then runs f under the world's lock.</summary>
	public static void On(WebApplication app, World w, string path, Func<Req, World.Player, JsonNode> f) =>
		Open(app, w, path, r => { var p = w.Auth(r); return p == null ? Reply.Invalid() : Reply.Json(f(r, p)); });

	/// <summary>Maps path (GET and POST) without a session check.</summary>
	public static void Open(WebApplication app, World w, string path, Func<Req, IResult> f) =>
		app.MapMethods(path, new[] { "GET", "POST" }, (HttpContext c) => { var r = new Req(c); lock (w.Lock) return f(r); });

	/// <summary>{"error":"success", ...pairs}.</summary>
	public static JsonObject Ok(params (string Key, JsonNode Value)[] kv) => Obj(("error", "success")).With(kv);
	public static JsonObject Err(string code, params (string Key, JsonNode Value)[] kv) => Obj(("error", code)).With(kv);
	/// <summary>{"error":"server_error","s_title","s_text","s_control"}: the box the screens build from the reply.</summary>
	public static JsonObject ServerError(string title, string text, string control = "0") =>
		Obj(("error", "server_error"), ("s_title", title), ("s_text", text), ("s_control", control));
	public static JsonObject Obj(params (string Key, JsonNode Value)[] kv) => new JsonObject().With(kv);
	public static JsonObject With(this JsonObject o, params (string Key, JsonNode Value)[] kv)
	{
		foreach (var (k, v) in kv) o[k] = v;
		return o;
	}
	/// <summary>Whole seconds from now to t, 0 when past.</summary>
	public static long Secs(DateTime t) => Math.Max(0, (long)(t - DateTime.UtcNow).TotalSeconds);
	public static JsonArray Arr(IEnumerable<JsonNode> items) => new(items.ToArray());
	public static JsonArray Arr<T>(IEnumerable<T> items, Func<T, JsonNode> f) => new(items.Select(f).ToArray());
}
