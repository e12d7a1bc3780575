// Stand-in for the game's server: the faction war: one battle between the players' faction and an enemy
// faction, its strikers and their HP, each player's hand of cards, the battle log and the last result.
namespace GameServer;

public partial class World
{
	public class Warrior
	{
		public int Id;
		public string Name = "", Element = "fire", Gender = "m", Role = "attacker";
		public int Hp = 1000, HpMax = 1000;
		public long Fp, Dmg;
		public int Supports, Rank;
	}

	public class War
	{
		public int BattleId = 1;
		public string GuildId = "1", EnGuildId = "2";
		public long GuildFp, EnGuildFp = 1200;
		public DateTime Ends = DateTime.UtcNow.AddHours(2);
		public List<Warrior> Enemies = new();
		/// <summary>Own faction's units other than players (seeded allies); players join when they first view the war.</summary>
		public List<Warrior> Allies = new();
		public int LastAttackerId, LastSupportId, AtkCombo, SupportCombo;
		public List<string> Log = new();
		/// <summary>The last finished war as view_win_lose tells it: won "1", lost "2", draw "3".</summary>
		public string LastWon = "1", LastPlayer = "", LastEnemy = "", LastReward = "500 coins, 2 Large Energy Jars";
		/// <summary>Seconds from the end of this war to the next one.</summary>
		public long NextAfter = 3600;
		public bool Active => DateTime.UtcNow < Ends;
	}

	public War TheWar = new();

	public partial class Extra
	{
		public Warrior Unit;
		/// <summary>Card uids of the hand already used since the last refresh.</summary>
		public readonly HashSet<int> WarUsed = new();
	}

	/// <summary>The player's unit in the war (created when first needed). Its role follows the faction's line-up: "support" and
	/// "sub" as they are, a striker (or a player with no place in a line-up) an "attacker".</summary>
	public Warrior WarUnit(Player p)
	{
		var e = Ext(p);
		if (e.Unit == null)
		{
			e.Unit = new Warrior { Id = p.Id, Name = p.Name, Element = ElementName(p.Element), Gender = p.Gender, Hp = 800 + p.Level * 20 };
			e.Unit.HpMax = e.Unit.Hp;
			TheWar.Allies.Add(e.Unit);
		}
		var role = GuildOf(p)?.Lineup.GetValueOrDefault(p.Id);
		e.Unit.Role = role is "support" or "sub" ? role : "attacker";
		return e.Unit;
	}

	/// <summary>The hand: the player's five strongest cards.</summary>
	public List<OwnedCard> WarHand(Player p) => CardsOf(p).Where(c => !IsXpCard(c)).OrderByDescending(CardAtk).Take(5).ToList();

	public void WarLog(string line)
	{
		TheWar.Log.Insert(0, DateTime.UtcNow.ToString("HH:mm") + " " + line);
	}

	void SeedWar()
	{
		var war = TheWar;
		int id = 9001;
		foreach (var (n, el, g) in new[] { ("Grimm", "fire", "m"), ("Selka", "water", "f"), ("Torv", "wind", "m") })
			war.Enemies.Add(new Warrior { Id = id++, Name = n, Element = el, Gender = g, Hp = 1500, HpMax = 1500 });
		war.Enemies.Add(new Warrior { Id = id++, Name = "Vessa", Element = "wind", Gender = "f", Role = "support", Hp = 900, HpMax = 900 });
		war.Allies.Add(new Warrior { Id = id++, Name = "Halden", Element = "water", Gender = "m", Hp = 960, HpMax = 1200, Fp = 300, Dmg = 900 });
		string own = Guilds[war.GuildId].Name, enemy = Guilds[war.EnGuildId].Name;
		war.LastPlayer = own + ": 3200 FP"; war.LastEnemy = enemy + ": 2100 FP";
		WarLog($"The battle between {own} and {enemy} has begun");
		WarLog("Grimm attacked Halden for 240 damage");
	}
}
