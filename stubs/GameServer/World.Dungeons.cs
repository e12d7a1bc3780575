// Stand-in for the game's server: each player's dungeon map (enemy, chest, mine and question tiles, a
// boss), keys, shards, ore, the dungeon's own level and energy, and the deck it fights with.
namespace GameServer;

public partial class World
{
	public record EnemyCard(string CardId, int Hp, int Atk, int Lvl);

	public class DTile
	{
		public string Id = "", Type = "question", Enemy = "0", Item = "", Tag = "item";
		public int Num, Chest = 1, Cost = 5;
		public bool Locked;
		public List<EnemyCard> EnCards = new();
		public int MineLvl = 1, MineRate = 2, MineStorage = 100, MineCost = 50, MineStored;
		public DateTime MineSince = DateTime.UtcNow;
		/// <summary>What the mine holds now: stored plus rate per 5 minutes since the last collect, up to storage.</summary>
		public int MineCurrent => Math.Min(MineStorage, MineStored + MineRate * (int)((DateTime.UtcNow - MineSince).TotalMinutes / 5));
	}

	public class Dungeon
	{
		public List<DTile> Tiles = new();
		public long KeyBronze = 2, KeySilver = 1, KeyGold = 0;
		public int Shards = 800, Ore = 5000, Deck = 1, Level = 1, Xp, XpMax = 100, Energy = 30, MaxEnergy = 30;
		public string Boss = "1";
		public long BossHp = 5000, BossMaxHp = 5000;
		public int BossAtk = 120, BossCost = 10;
		/// <summary>The enemy (or boss) whose fight was paid for and not yet reported, and the boss fight's key.</summary>
		public string Pending = "", BossKey = "";
	}

	public partial class Extra
	{
		public Dungeon Dungeon;
	}

	public Dungeon DungeonOf(Player p) => Ext(p).Dungeon ??= NewDungeon();

	/// <summary>A fresh map: a weak enemy (tile 1), a strong enemy (tile 2), three chests, a mine, question tiles; tiles past 9 locked.</summary>
	public Dungeon NewDungeon()
	{
		var d = new Dungeon();
		string[] weak = { "cave_imp_evo1", "cave_imp_evo2" }, strong = { "grand_cleric_fire_evo4", "grand_cleric_fire_evo3", "grand_cleric_fire_evo4" };
		DTile T(int num, string type) { var t = new DTile { Id = "t" + num, Num = num, Type = type, Locked = num > 9 }; d.Tiles.Add(t); return t; }
		var e1 = T(1, "enemy"); e1.Enemy = "e1"; e1.Cost = 5;
		e1.EnCards = weak.Select(id => new EnemyCard(CardIdOr(id), 60, 10, 1)).ToList();
		var e2 = T(2, "enemy"); e2.Enemy = "e2"; e2.Cost = 8;
		e2.EnCards = strong.Select(id => new EnemyCard(CardIdOr(id), 99999, 9999, 80)).ToList();
		var c1 = T(3, "chest"); c1.Chest = 1; c1.Item = "104"; c1.Tag = "item";
		var c2 = T(4, "chest"); c2.Chest = 2; c2.Item = "105"; c2.Tag = "ticket";
		var c3 = T(5, "chest"); c3.Chest = 3; c3.Item = RandomCardId("sr"); c3.Tag = "card";
		var m = T(6, "mine"); m.MineStored = 40;
		T(7, "question"); T(8, "question"); T(9, "question");
		var e3 = T(10, "enemy"); e3.Enemy = "e3"; e3.Cost = 6;
		e3.EnCards = weak.Select(id => new EnemyCard(CardIdOr(id), 120, 20, 5)).ToList();
		T(11, "question"); T(12, "question");
		return d;
	}

	/// <summary>The dungeon boss's card (in the catalogue), which the map's boss preview shows.</summary>
	public const string DungeonBossCard = "great_wyrm_draxsul_evo4";

	/// <summary>Dungeon XP: level up refills the dungeon energy.</summary>
	public static void DungeonXp(Dungeon d, int xp)
	{
		d.Xp += xp;
		while (d.Xp >= d.XpMax) { d.Xp -= d.XpMax; d.Level++; d.XpMax += 50; d.MaxEnergy += 2; d.Energy = d.MaxEnergy; }
	}
}
