// Stand-in for the game's server: the armory: faction-wide upgrades bought with dungeon shards and ore,
// and each card's enhance level.
namespace GameServer;

public partial class World
{
	public record ArmoryDef(string Id, string Title, string Info, int Shards, int Ore, int MaxLevel);

	public static readonly List<ArmoryDef> ArmoryDefs = new()
	{
		new("blades", "Sharpened Blades", "+2% attack for every card\\nper level", 100, 400, 5),
		new("shields", "Tempered Shields", "+2% defense for every card\\nper level", 100, 400, 5),
		new("boots", "Swift Boots", "+1 speed for every card\\nper level", 150, 600, 3),
	};

	public partial class Extra
	{
		public readonly Dictionary<string, int> Armory = new();
		/// <summary>Enhance level per card uid.</summary>
		public readonly Dictionary<int, int> Enhance = new();
	}

	/// <summary>Price of the next level (grows with the level).</summary>
	public static (int Shards, int Ore) ArmoryPrice(ArmoryDef d, int lvl) => (d.Shards * (lvl + 1), d.Ore * (lvl + 1));
	/// <summary>Price of enhancing a card at that level (as the client shows it).</summary>
	public static (long Shards, long Ore) EnhancePrice(int lvl) => lvl <= 0 ? (150, 1000) : (lvl * 1000L, lvl * 7000L);
}
