// Stand-in for the game's server: the arena (wings, points, defense/attack teams, spells, history, points shop).
namespace GameServer;

public partial class World
{
	/// <summary>A spell a player owns (SpellId is one of SpellRarity's keys).</summary>
	public class ArenaSpellOwned { public int Uid, Owner, Level = 1; public string SpellId = ""; }
	/// <summary>A team slot: a card (uid, 0 = empty) and three spell slots (spell uids, 0 = empty).</summary>
	public class ArenaSlot { public int Slot, CardUid; public int[] Spells = new int[3]; }
	public record ArenaFight(int OtherId, bool Won, DateTime Time);
	public record ArenaPack(string PackId, string Name, string Info, string ItemId, string Tag, int Price);

	public class ArenaState
	{
		public int Wings = 10, WingsMax = 10, Points, SeasonMmr = 1000, SeasonWins, WinStreak, LoseStreak, TotalWins, TotalLosses, TotalMmr, BestMmr, PrevMmr;
		public string Comment = "Ready to battle!";
		/// <summary>True until the first arena load, which answers isnew "1" with the starter-spell text.</summary>
		public bool IsNew = true;
		public int SlotsCur = 20, SlotsMax = 50;
		public DateTime NextWing = DateTime.UtcNow.AddSeconds(1800);
		public ArenaSlot[] Def = NewTeam(), Atk = NewTeam();
		public List<ArenaFight> History = new();
		/// <summary>The key of the last opponents list (getopponents) and the opponent of the fight started (battle_start).</summary>
		public string Key = "";
		public int Opponent;
		/// <summary>Opponents fought since the last list reload (their Fight button is disabled: status 1).</summary>
		public HashSet<int> Fought = new();
	}

	static ArenaSlot[] NewTeam() => Enumerable.Range(1, 3).Select(i => new ArenaSlot { Slot = i }).ToArray();

	public static readonly Dictionary<string, string> SpellRarity = new()
	{
		["solid_orb"] = "common", ["deadly_spear"] = "common", ["triple_attack"] = "common", ["crushing_stones"] = "common", ["angry_roar"] = "common",
		["heavy_smash"] = "common", ["charge_attack"] = "common", ["hunter"] = "uncommon", ["vampiric_rush"] = "uncommon", ["oversoul"] = "uncommon",
		["remedy"] = "uncommon", ["healing_tide"] = "uncommon", ["maelstrom"] = "uncommon", ["fatal_shot"] = "uncommon", ["magma_burst"] = "rare",
		["steadfast"] = "rare", ["hostile_strike"] = "rare", ["lunar_bolt"] = "rare", ["mystic_frenzy"] = "rare", ["soul_eater"] = "rare",
		["stronghold"] = "rare", ["disruption_rain"] = "epic", ["angel_of_protection"] = "epic", ["heat_burst"] = "epic", ["arcane_aura"] = "epic",
		["tranquility"] = "epic", ["divine_soul"] = "epic", ["aura_of_storm"] = "epic", ["arcane_shower"] = "legendary", ["chaos_storm"] = "legendary",
		["time_dilation"] = "legendary", ["unholy_wand"] = "legendary", ["mystic_shield"] = "legendary", ["obliteration"] = "legendary", ["wind_of_change"] = "legendary",
	};
	/// <summary>Mithril per level when a spell is sold (as the client's sell label counts it).</summary>
	public static int SpellSellStep(string spellId) => SpellRarity.GetValueOrDefault(spellId, "common") switch
	{ "uncommon" => 15, "rare" => 20, "epic" => 25, "legendary" => 30, _ => 10 };

	public readonly Dictionary<int, ArenaState> Arena = new();
	public readonly List<ArenaSpellOwned> ArenaSpells = new();
	public int NextSpellUid = 5000;
	/// <summary>Season times a test may set: a start delay (seconds, &gt; 0 = not started) and the end.</summary>
	public long ArenaSeasonDelay = 0;
	public DateTime ArenaSeasonEnd = DateTime.UtcNow.AddDays(7);
	public string ArenaRewards = "Rank 1: 500 {gem} 300 {mit}\nRank 2-3: 300 {gem} 200 {mit}\nRank 4-10: 100 {gem} 100 {mit}";
	public static readonly string[] StarterSpells = { "solid_orb", "deadly_spear", "hunter" };
	public readonly List<ArenaPack> ArenaShop = new()
	{
		new("1", "Card Pack", "A card for your collection", "fire_fox_evo1", "card", 100),
		new("2", "Spell Pack", "A new spell: ", "magma_burst", "spell", 150),
		new("3", "Energy Jar", "Refills 100% of energy", "104", "item", 50),
	};

	public IEnumerable<ArenaSpellOwned> SpellsOf(Player p) => ArenaSpells.Where(s => s.Owner == p.Id);
	public ArenaSpellOwned GiveSpell(Player p, string spellId, int level = 1)
	{
		var s = new ArenaSpellOwned { Uid = NextSpellUid++, Owner = p.Id, SpellId = spellId, Level = level };
		ArenaSpells.Add(s);
		return s;
	}

	/// <summary>The player's arena state (made on first use: the starter spells, isnew "1").</summary>
	public ArenaState ArenaOf(Player p)
	{
		if (Arena.TryGetValue(p.Id, out var a)) return a;
		Arena[p.Id] = a = new ArenaState();
		foreach (var s in StarterSpells) GiveSpell(p, s);
		return a;
	}

	/// <summary>Spells set in either team.</summary>
	public bool SpellUsed(ArenaState a, int uid) => a.Def.Concat(a.Atk).Any(s => s.Spells.Contains(uid));

	/// <summary>Adds the wings refilled since the last look (one per 1800 s) and answers the seconds to the next.</summary>
	public int ArenaWingSecs(ArenaState a)
	{
		var now = DateTime.UtcNow;
		while (a.Wings < a.WingsMax && now >= a.NextWing) { a.Wings++; a.NextWing = a.NextWing.AddSeconds(1800); }
		if (a.Wings >= a.WingsMax) a.NextWing = now.AddSeconds(1800);
		return Math.Max(0, (int)(a.NextWing - now).TotalSeconds);
	}

	void SeedArena()
	{
		foreach (var p in Players.Values.ToList())
		{
			var a = ArenaOf(p);
			a.IsNew = false;
			a.SeasonMmr = 1000 + 40 * (p.Id * 7 % 11); a.PrevMmr = 900 + 30 * p.Id; a.BestMmr = a.SeasonMmr + 200; a.TotalMmr = a.SeasonMmr * 3;
			a.Points = 300; a.SeasonWins = p.Wins; a.TotalWins = p.Wins; a.TotalLosses = p.Losses;
			var cards = CardsOf(p).ToList();
			for (int i = 0; i < a.Def.Length && i < cards.Count; i++) a.Def[i].CardUid = cards[cards.Count - 1 - i].Uid;
			a.Def[0].Spells[0] = SpellsOf(p).First().Uid;
			if (p.Id == 1)
			{
				a.Atk[0].CardUid = cards[0].Uid;
				a.Atk[0].Spells[0] = SpellsOf(p).Skip(1).First().Uid;
				GiveSpell(p, "solid_orb"); GiveSpell(p, "triple_attack"); GiveSpell(p, "magma_burst", 2); GiveSpell(p, "lunar_bolt");
				a.History.Add(new ArenaFight(2, true, DateTime.UtcNow.AddHours(-3)));
				a.History.Add(new ArenaFight(3, false, DateTime.UtcNow.AddHours(-1)));
				a.Wings = 8;
			}
		}
	}
}
