// Stand-in for the game's server: builds the web app, seeds the world and maps every area's paths.
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer;

public static class ServerApp
{
	/// <summary>Builds the app; args as on the command line (--urls, --chat, --maintenance-msg, --update-version, --update-msg,
	/// --error-msg, --raid-ends). The world is reachable as app.Services World.</summary>
	public static WebApplication Create(string[] args)
	{
		var builder = WebApplication.CreateBuilder(args);
		builder.Logging.ClearProviders();
		var c = builder.Configuration;
		var world = new World { ChatUrl = c["chat"] ?? "http://127.0.0.1:5081", Maintenance = c["maintenance-msg"], UpdateMsg = c["update-msg"],
			ErrorMsg = c["error-msg"] };
		if (c["update-version"] != null) world.LatestVersion = int.Parse(c["update-version"]);
		if (c["raid-ends"] != null) world.RaidEnds = DateTime.Parse(c["raid-ends"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		world.Seed();
		builder.Services.AddSingleton(world);
		var app = builder.Build();
		// every area is a static class in Api/ with `public static void Map(WebApplication app, World w)`
		foreach (var t in typeof(ServerApp).Assembly.GetTypes())
		{
			var m = t.GetMethod("Map", BindingFlags.Public | BindingFlags.Static, new[] { typeof(WebApplication), typeof(World) });
			if (m != null) m.Invoke(null, new object[] { app, world });
		}
		return app;
	}
}

/// <summary>One request: fields from the query string and the form, the session check and JSON answers.</summary>
public class Req
{
	readonly HttpContext http;
	readonly Dictionary<string, string> fields = new();

	public Req(HttpContext http)
	{
		this.http = http;
		foreach (var q in http.Request.Query) fields[q.Key] = q.Value.ToString();
		if (http.Request.HasFormContentType)
			foreach (var f in http.Request.Form) fields[f.Key] = f.Value.ToString();
	}

	public string this[string key] => fields.TryGetValue(key, out var v) ? v : "";
	public bool Has(string key) => fields.ContainsKey(key);
	public int Int(string key) => int.TryParse(this[key], out var v) ? v : 0;
	/// <summary>The request's own base address (scheme://host:port).</summary>
	public string Base => http.Request.Scheme + "://" + http.Request.Host;
}

public static class Reply
{
	public static IResult Json(JsonNode node) => Results.Content(node.ToJsonString(), "application/json");
	public static IResult Error(string code) => Json(new JsonObject { ["error"] = code });
	public static IResult Invalid() => Error("invaild_user");
}
