// Stand-in for the game's server: the world it keeps in memory (players, sessions, cards, ...).
// Each area adds its own state in a `partial class World` file of its own (World.Area.cs) and seeds it
// from its own Seed<Area>() called by Seed().
namespace GameServer;

public partial class World
{
	public readonly object Lock = new();
	public string ChatUrl = "";

	public void Seed()
	{
		// each area's seeding method, found by name: Seed<Area>()
		foreach (var m in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
			if (m.Name.StartsWith("Seed") && m.Name != "Seed" && m.GetParameters().Length == 0) m.Invoke(this, null);
	}
}
