// Stand-in for the game's server: the open events (raid with its bosses, quests, ranks and shops; dark dragon
// with its matches, bosses, tomb, ranking and shop; challenge of time; battle royal; lunar wheel).
namespace GameServer;

public partial class World
{
	// ================= raid =================
	public record RaidBossDef(string Id, string Name, long HpMax, int Level);
	/// <summary>Boss kinds: "boss1".."boss4" come from quests of stage 1..4; each has a final form "bossNf" that follows its kill.</summary>
	public static readonly Dictionary<string, RaidBossDef> RaidBossDefs = new RaidBossDef[]
	{
		new("boss1", "Goblin King", 15000, 10), new("boss2", "Frost Giant", 25000, 20), new("boss3", "Fire Drake", 40000, 30), new("boss4", "Shadow Lich", 60000, 40),
		new("boss1f", "Goblin King (Enraged)", 20000, 15), new("boss2f", "Frost Giant (Enraged)", 30000, 25), new("boss3f", "Fire Drake (Enraged)", 50000, 35), new("boss4f", "Shadow Lich (Enraged)", 70000, 45),
	}.ToDictionary(d => d.Id);

	public class RaidBoss
	{
		public int Uid, Owner;
		public string BossId = "";
		public long Hp, HpMax;
		public DateTime Ends;
		/// <summary>Players who joined through an aid request (the owner is not in it).</summary>
		public HashSet<int> Helpers = new(), Claimed = new();
		public Dictionary<int, long> Dmg = new();
		public bool Final => BossId.EndsWith("f");
		public bool Dead => Hp <= 0;
		public bool Escaped => !Dead && DateTime.UtcNow >= Ends;
		public bool Has(int id) => Owner == id || Helpers.Contains(id);
	}

	public record RaidInvite(int From, int BossUid);

	public class RaidState
	{
		public readonly int[] Pro = new int[5];
		public int Attacks, Keys = 3, Scouted;
		public long Damage;
		public bool RankClaimed;
		public HashSet<string> MitBought = new();
		public List<RaidInvite> Aid = new();
		/// <summary>Chest stock left per entry of RaidChest (index → left).</summary>
		public int[] ChestLeft;
	}

	public record RaidChestEntry(string CardId, int Stock);
	public record RaidMitOffer(string CardId, int Price);

	public readonly List<RaidBoss> RaidBosses = new();
	public readonly Dictionary<int, RaidState> Raid = new();
	public int NextRaidBossUid = 100;
	/// <summary>Event times and flags a test may set: the end (once past, the home shows the personal reward button and counts
	/// down the claim days to the close), "lock" (countdown reads "Closes in"), ended (lock_ended).</summary>
	public DateTime RaidEnds = DateTime.UtcNow.AddDays(3);
	public bool RaidLock, RaidEnded;
	public int RaidClaimDays = 2;
	public bool RaidActive => DateTime.UtcNow < RaidEnds;
	public string RaidBossCache = "1";
	/// <summary>The boss art the raid home lists (blank PNGs): the background "bg" and each boss kind.</summary>
	public readonly List<string> RaidArt = new[] { "bg" }.Concat(RaidBossDefs.Keys).ToList();
	/// <summary>Every Nth quest attack finds a boss.</summary>
	public int RaidBossEvery = 3;
	public int RaidPackPrice = 50;
	public readonly List<RaidMitOffer> RaidMitShop = new() { new("fire_fox_evo1", 100), new("wyvern_evo1", 150), new("grand_cleric_water_evo1", 200) };
	public readonly List<RaidChestEntry> RaidChest = new() { new("fire_fox_evo1", 1), new("wyvern_evo1", 2), new("angelmon_fire_evo1", 3) };
	public readonly List<string> RaidRankCards = new();
	public string RaidPrizeScout = "Top scouts: 300 gems", RaidPrizeFaction = "Top faction: 500 gems for each member", RaidPrizePersonal = "Top 10: choose MR cards";

	public RaidState RaidOf(Player p)
	{
		if (!Raid.TryGetValue(p.Id, out var s)) Raid[p.Id] = s = new RaidState();
		s.ChestLeft ??= RaidChest.Select(c => c.Stock).ToArray();
		return s;
	}

	public RaidBoss SpawnRaidBoss(Player owner, string bossId, double hours = 12)
	{
		var d = RaidBossDefs[bossId];
		var b = new RaidBoss { Uid = NextRaidBossUid++, Owner = owner.Id, BossId = bossId, Hp = d.HpMax, HpMax = d.HpMax, Ends = DateTime.UtcNow.AddHours(hours) };
		RaidBosses.Add(b);
		return b;
	}

	/// <summary>An owned boss that is still to be fought (blocks the quests).</summary>
	public RaidBoss ActiveOwnBoss(Player p) => RaidBosses.FirstOrDefault(b => b.Owner == p.Id && !b.Dead && !b.Escaped);

	/// <summary>Cards with an "is_hunt" mark in the event screens: the SR and MR ones.</summary>
	public static bool IsHunter(string cardId) => Catalogue.TryGetValue(cardId, out var c) && (c.Rarity == "sr" || c.Rarity == "mr");
	public static string CardIdOr(string id) => Catalogue.ContainsKey(id) ? id : Catalogue.Keys.First();

	// ================= dark dragon =================
	public static readonly string[] DkStones = { "i_sunstone", "i_seastone", "i_moonstone" };
	public class DkMatch { public string Id = ""; public Dictionary<string, int> Stones = new(); public DateTime Started = DateTime.UtcNow; }
	public class DkFighter { public int Id; public int Hp = 1000, HpMax = 1000; public long Dmg; }
	public class DkBoss
	{
		public string Uid = "", Name = "Dark Dragon", Key = "";
		public long Hp = 60000, HpMax = 60000;
		public DateTime Ends = DateTime.UtcNow.AddHours(1);
		public List<DkFighter> Users = new();
		public string LastAtk = "";
		public bool Dead => Hp <= 0;
	}
	public class DkTomb { public int[] Frag = new int[3], Points = new int[3]; public int Tickets = 5, TicketsMax = 5; }
	public record DkPack(string Id, string Title, string Info, int Price, string[] Cards);

	public DkMatch DkCurrentMatch = new() { Id = "m1" };
	public readonly List<DkBoss> DkBosses = new();
	public readonly Dictionary<int, DkTomb> DkTombs = new();
	public readonly Dictionary<int, long> DkDamage = new();
	public int NextDkBoss = 1, NextDkMatch = 2;
	public DateTime DkEnds = DateTime.UtcNow.AddDays(4);
	public bool DkEnded;
	public int DkReviveGems = 10, DkBossHit = 150;
	public readonly List<DkPack> DkShop = new()
	{
		new("1", "Dragon Pack", "One card of the dragon's hoard", 50, new[] { "fire_fox_evo1", "wyvern_evo1", "grand_cleric_water_evo1" }),
		new("2", "Stone Pack", "One rare card", 120, new[] { "shinigami_Irin_evo1", "wyvern_evo2" }),
	};

	public DkTomb TombOf(Player p) => DkTombs.TryGetValue(p.Id, out var t) ? t : DkTombs[p.Id] = new DkTomb();
	public DkBoss DkBossOf(Player p) => DkBosses.FirstOrDefault(b => !b.Dead && DateTime.UtcNow < b.Ends && b.Users.Any(u => u.Id == p.Id));

	/// <summary>Starts a dragon fight for these players (as the third stone of a match does).</summary>
	public DkBoss DkStartBoss(params int[] playerIds)
	{
		var b = new DkBoss { Uid = "dk" + NextDkBoss++, Key = NewToken()[..8] };
		foreach (var id in playerIds) b.Users.Add(new DkFighter { Id = id });
		DkBosses.Add(b);
		return b;
	}

	// ================= challenge of time, battle royal, lunar =================
	public record CotReward(string Id, string Name, string Type, string[] Cards);
	public DateTime CotEnds = DateTime.UtcNow.AddDays(1), CotRise = DateTime.UtcNow.AddHours(6);
	public bool CotEnabled = true, CotActive = true, CotShowTeams = true;
	public readonly List<CotReward> CotRewards = new()
	{
		new("r1", "Faction Rank Reward", "card", new[] { "fire_fox_evo1", "wyvern_evo1" }),
		new("r2", "Participation Reward", "card", new[] { "angelmon_fire_evo1", "angelmon_water_evo1" }),
	};
	public readonly HashSet<(int, string)> CotClaimed = new();

	public DateTime RoyalEnds = DateTime.UtcNow.AddDays(2);
	/// <summary>Players whose last-round reward is still to claim.</summary>
	public readonly HashSet<int> RoyalClaimable = new();
	public int RoyalRewardGems = 100;

	public record LunarItem(string Name, string Info, int Amount, string Tag, string ItemId);
	public readonly List<LunarItem> LunarWheel = new()
	{
		new("Coins", "Game coins", 1000, "coins", "coins"), new("Small Energy Jar", "Refills 50% of energy", 1, "item", "102"),
		new("Gems", "Gems", 20, "gems", "gems"), new("R Ticket", "Summons a card with R rarity and above", 1, "ticket", "105"),
		new("Card", "A card", 1, "card", "fire_fox_evo1"), new("Large Energy Jar", "Refills 100% of energy", 1, "item", "104"),
		new("Eternal Key", "Opens Special Eternal Chests", 1, "item", "101"), new("Coins", "Game coins", 5000, "coins", "coins"),
	};
	public readonly Dictionary<int, int> LunarPoints = new();
	public int LunarCost = 10;
	/// <summary>-1: random; otherwise the slot the next roll lands on (for tests).</summary>
	public int LunarFixedDrop = -1;
	public DateTime LunarEnds = DateTime.UtcNow.AddDays(5);
	public bool LunarEnded;

	void SeedEvents()
	{
		var demo = Players[1];
		var r = RaidOf(demo);
		r.Pro[1] = 40; r.Attacks = 4; r.Damage = 12000; r.Scouted = 2;
		for (int i = 2; i <= 6; i++) if (Players.TryGetValue(i, out var o)) { var s = RaidOf(o); s.Damage = 3000 * i; s.Scouted = i % 3; }
		// Aria's boss (stage 2), and her aid request to Demo
		var aria = Players[2];
		var ab = SpawnRaidBoss(aria, "boss2");
		ab.Hp = 6000; ab.Dmg[2] = 3000;
		r.Aid.Add(new RaidInvite(2, ab.Uid));
		RaidRankCards.AddRange(Catalogue.Values.Where(c => c.Rarity == "mr" && c.Stage == 1).Take(4).Select(c => c.Id));
		if (RaidRankCards.Count == 0) RaidRankCards.Add(Catalogue.Keys.First());

		// dark dragon: stones for Demo and Borin; Aria has put a sun stone in the open match
		AddItem(demo, "i_sunstone", 1, "stone"); AddItem(demo, "i_seastone", 1, "stone"); AddItem(demo, "i_moonstone", 2, "stone");
		AddItem(Players[3], "i_seastone", 1, "stone");
		DkCurrentMatch.Stones["i_sunstone"] = 2;
		var t = TombOf(demo);
		t.Frag[0] = 3; t.Points[0] = 320; t.Points[1] = 80;
		DkDamage[2] = 40000; DkDamage[3] = 25000; DkDamage[4] = 9000;

		RoyalClaimable.Add(1);
		LunarPoints[1] = 50;
	}
}
