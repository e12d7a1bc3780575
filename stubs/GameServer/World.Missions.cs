// Stand-in for the game's server: the missions (8 worlds of 10, every tenth a boss), the MP missions
// (9991-9995) and the player's stat points; energy, MP and XP go down and up with them.
namespace GameServer;

public partial class World
{
	public const int MissionCount = 80, MpStages = 5;

	public partial class Extra
	{
		/// <summary>The mission being played (all below it are done).</summary>
		public int MissionCurrent = 1;
		public readonly int[] MissionPro = new int[MissionCount + 1], MissionAttacks = new int[MissionCount + 1];
		public int MpCurrent = 1;
		public readonly int[] MpPro = new int[MpStages + 1], MpAttacks = new int[MpStages + 1];
	}

	public static int MissionWorld(int mission) => (mission - 1) / 10 + 1;
	/// <summary>As the client shows them, by world 1-8.</summary>
	public static readonly int[] MissionEnergy = { 2, 3, 4, 5, 7, 8, 9, 10 }, MissionStep = { 25, 20, 15, 10, 8, 6, 4, 2 };
	public static int BossEnergy(int world) => 10 + 2 * (world - 1);
	public static readonly int[] MpEnergy = { 4, 6, 8, 10, 12 }, MpStep = { 15, 10, 8, 5, 2 }, MpGain = { 4, 5, 7, 9, 12 };

	/// <summary>The energy an energy jar refills (-1: not a jar).</summary>
	public static int JarRefill(Player p, string itemId) => itemId switch { "102" => p.MaxEnergy / 2, "103" or "104" => p.MaxEnergy, _ => -1 };

	/// <summary>Adds XP; on reaching XpNext the level goes up (energy refilled, 3 stat points). Returns the levels gained.</summary>
	public static int GainXp(Player p, int xp)
	{
		int up = 0;
		p.Xp += xp;
		while (p.Xp >= p.XpNext)
		{
			p.Xp -= p.XpNext; p.Level++; up++;
			p.XpNext += 100;
			p.Energy = p.MaxEnergy;
			p.StatPoints += 3;
		}
		return up;
	}

	void SeedMissions()
	{
		// the first (registered) player is half way through world 1: missions 1-5 done, 6 current
		var p = Players.Values.First();
		var e = Ext(p);
		for (int m = 1; m <= 5; m++) { e.MissionPro[m] = 100; e.MissionAttacks[m] = 4; }
		e.MissionCurrent = 6; e.MissionPro[6] = 50; e.MissionAttacks[6] = 2;
		e.MpPro[1] = 100; e.MpCurrent = 2;
		p.StatPoints = Math.Max(p.StatPoints, 5);
	}
}
