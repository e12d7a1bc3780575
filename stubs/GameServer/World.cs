// Stand-in for the game's server: the world it keeps in memory (players, sessions, cards, ...).
// How the stand-in is laid out:
// - ServerApp.Create(args) (--urls, --chat) maps every static class in Api/ that has
//   `public static void Map(WebApplication app, World w)`, one area a file.
// - World is partial: each area keeps its state in World.<Area>.cs and seeds it in an instance method
//   Seed<Area>() without parameters; Seed() runs them in name order (SeedAccounts, with the players, first).
//   Seeding is deterministic: what is drawn at random (in seeding and in answers) comes from Rng, seeded once.
// - Routes.On maps a path (GET and POST) for a logged-in player (userid/token, else "invaild_user") and
//   runs it under World.Lock; Routes.Open maps one without the session check. Req holds the query and
//   form fields; answers carry the keys and JSON types the screen reads ((string) needs a JSON string,
//   (int) a JSON number, int.Parse a numeric string).
// - Per-player state of an area lives in its own fields of World.Extra (Ext(p)) or in a dictionary
//   keyed by player id.
namespace GameServer;

public partial class World
{
	public readonly object Lock = new();
	public string ChatUrl = "";
	/// <summary>Every random draw of the world (seeded: the same world on every start).</summary>
	public readonly Random Rng = new(1);
	/// <summary>A plain grey 64x64 PNG: every card image, icon, boss art and pack logo (the raid home takes an
	/// image of 10 pixels or less for a failed download).</summary>
	public static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAAY0lEQVR42u3QQREAAAgDoEVfc83hyYMCpO18" +
		"FgECBAgQIECAAAECBAgQIECAAAECBAgQIECAAAECBAgQIECAAAECBAgQIECAAAECBAgQIECAAAECBAgQIECAAAECBAgQIOC+BYjT8kqKv7OUAAAAAElFTkSuQmCC");

	public void Seed()
	{
		foreach (var m in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
			.Where(m => m.Name.StartsWith("Seed") && m.Name != "Seed" && m.GetParameters().Length == 0).OrderBy(m => m.Name))
			m.Invoke(this, null);
	}
}
