// Stand-in for the game's server: players, sessions, items, gift boxes and the start-up settings
// (what a test may change: Maintenance, ErrorMsg, UpdateMsg, LatestVersion, ...).
namespace GameServer;

public partial class World
{
	public class Player
	{
		public int Id;
		public string Name = "", Token = "", Email = "", Password = "", DeviceId = "";
		public bool Guest;
		/// <summary>0 = no character yet, 1 wind, 2 water, 3 fire (as UserCreatePlayer sends).</summary>
		public int Element;
		public string Gender = "f";
		public long Coins, Gems, Mithril, Sb;
		public int Energy = 100, MaxEnergy = 100, Mp = 50, MaxMp = 50, Level = 1, Xp, XpNext = 100, StatPoints;
		public long Fp;
		public int Wins, Losses, ConWins;
		/// <summary>Uid of the representative card (World.Cards).</summary>
		public int RepCardUid;
		public string GuildId = "0";
		public HashSet<int> Friends = new();
		/// <summary>Tutorial tasks still to do: list1 (main) and list2 (other), as home/get_data sends them.</summary>
		public List<string> Tutorial = new(), TutorialOther = new();
		public int DailyDay = 1;
		public bool DailyClaimed;
		public int InvSlots = 30, InvSlotsMax = 100;
		/// <summary>An active boost (Demo's is seeded): until when, and what view_currency.php tells of it.</summary>
		public DateTime BoostUntil;
		public string BoostName = "", BoostInfo = "", BoostItemId = "";
		public int GiftStock = 10;
		public List<InvItem> Items = new();
		public List<Gift> GiftBox = new();
		public bool Linked => Email.Length > 0;
	}

	/// <summary>A stack in the inventory: ItemId is an item id ("101".."108") or, with Tag "card", a catalogue card id.</summary>
	public class InvItem
	{
		public int Uid;
		public string ItemId = "", Tag = "item";
		public int Amount;
		public bool Seen;
	}

	/// <summary>A gift-box entry: Type "item" (ItemId, Amount; ItemId "coins"/"gems" adds currency) or "card" (CardUid of an OwnedCard with Owner 0).</summary>
	public class Gift
	{
		public int Id;
		public string Type = "item", ItemId = "", From = "";
		public int Amount = 1, CardUid;
		public DateTime Time = DateTime.UtcNow;
	}

	public record ItemDef(string Id, string Name, string Info, string Tag, int MaxPerGift);

	public static readonly Dictionary<string, ItemDef> ItemDefs = new ItemDef[]
	{
		new("101", "Eternal Key", "Opens Special Eternal Chests for random gifts", "item", 5),
		new("102", "Small Energy Jar(Bound)", "Refills 50% of energy", "item", 0),
		new("103", "Large Energy Jar(bound)", "Refills 100% of energy", "item", 0),
		new("104", "Large Energy Jar(UnBound)", "Refills 100% of energy", "item", 10),
		new("105", "R Ticket", "Summons a card with R rarity and above", "ticket", 5),
		new("106", "UC Ticket", "Summons a card with UC rarity and above", "ticket", 5),
		new("107", "Hr Ticket", "Summons a card with HR rarity and above", "ticket", 5),
		new("108", "SR Ticket", "Summons a card with SR rarity and above", "ticket", 5),
		new("i_sunstone", "Sun Stone", "Put in a dark dragon match to call the dragon", "stone", 0),
		new("i_moonstone", "Moon Stone", "Put in a dark dragon match to call the dragon", "stone", 0),
		new("i_seastone", "Sea Stone", "Put in a dark dragon match to call the dragon", "stone", 0),
		new("coins", "Coins", "Game coins", "coins", 10000),
		new("gems", "Gems", "Gems", "gems", 0),
	}.ToDictionary(d => d.Id);

	public readonly Dictionary<int, Player> Players = new();
	public int NextPlayerId = 1, NextItemUid = 1, NextGiftId = 1;

	// ---- start-up settings a test (or a command-line option, ServerApp) may set ----
	/// <summary>The time battletimer.php tells, when set (else the real time).</summary>
	public DateTime? Clock;
	/// <summary>Not null: verify (and guest login) answer {"isMaintenance":"1","msg":Maintenance} → sceneMaintenance.</summary>
	public string Maintenance;
	/// <summary>Not null: verify (and guest login) answer {"isError":"1","msg":ErrorMsg} → sceneError.</summary>
	public string ErrorMsg;
	/// <summary>Not null: verify (and guest login) from a game version below LatestVersion answer
	/// {"isUpdate":"1","msg":UpdateMsg,"url":UpdateUrl,"title":UpdateTitle} → sceneUpdate.</summary>
	public string UpdateMsg;
	public string UpdateTitle = "Update", UpdateUrl = "http://127.0.0.1/update";
	public string GameVersion = "1";
	/// <summary>verify's "var": above the client's game_version the start-up check opens the update scene.</summary>
	public int LatestVersion = 0;
	/// <summary>Password-recovery codes handed out: code → player id (LastRecoveryCode is the newest).</summary>
	public readonly Dictionary<string, int> RecoveryCodes = new();
	public string LastRecoveryCode = "";

	// ---- home screen content a test may set ----
	/// <summary>An event on the home screen; its time left is counted from the event's end in the world (EventEnds).</summary>
	public record HomeEvent(string Id, string Name, string Enable = "1", string ShowBtn = "1", string Offer = "0");
	public record Promo(string Name, string Info, string Action, string ActionUrl, string Hide = "0", string Img = "");
	public record HomeTask(string Title, string Scene, string Info);
	public record DailyGift(int Day, string Tag, string RewardId, int Amount);
	public List<HomeEvent> HomeEvents = new();
	public List<Promo> Promotions = new();
	/// <summary>Task boxes shown when the player's main tutorial list is empty.</summary>
	public List<HomeTask> HomeTasks = new();
	public List<DailyGift> DailyGifts = new();
	/// <summary>Not null: home shows the web-event info panel with this text.</summary>
	public string WebEventInfo;
	public string RaidOffer = "0", ClosedEventActive = "0";
	public static readonly string[] NewPlayerTutorial = { "summon", "sacrifice", "evolve", "mission" };

	/// <summary>The player for userid+token, or null (answer Reply.Invalid()).</summary>
	public Player Auth(Req r)
	{
		return Players.TryGetValue(r.Int("userid"), out var p) && p.Token.Length > 0 && p.Token == r["token"] ? p : null;
	}

	public Player FindPlayer(int id) => Players.GetValueOrDefault(id);
	public Player FindByEmail(string email) => Players.Values.FirstOrDefault(p => p.Email.Length > 0 && string.Equals(p.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
	public Player FindByName(string name) => Players.Values.FirstOrDefault(p => p.Name.Length > 0 && string.Equals(p.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
	public static string NewToken() => Guid.NewGuid().ToString("N");

	public Player NewPlayer(string name = "")
	{
		var p = new Player { Id = NextPlayerId++, Name = name, Coins = 5000, Gems = 50, Sb = 1000 };
		Players[p.Id] = p;
		return p;
	}

	public OwnedCard RepCard(Player p) => Cards.FirstOrDefault(c => c.Uid == p.RepCardUid && c.Owner == p.Id) ?? CardsOf(p).FirstOrDefault();
	public string RepCardId(Player p) => RepCard(p)?.CardId ?? "none";
	public static string ElementName(int e) => e switch { 1 => "wind", 2 => "water", 3 => "fire", _ => "none" };

	/// <summary>Adds to the player's inventory (a card id with tag "card" too).</summary>
	public InvItem AddItem(Player p, string itemId, int amount, string tag = null)
	{
		if (itemId == "coins") { p.Coins += amount; return null; }
		if (itemId == "gems") { p.Gems += amount; return null; }
		tag ??= ItemDefs.TryGetValue(itemId, out var d) ? d.Tag : Catalogue.ContainsKey(itemId) ? "card" : "item";
		var it = p.Items.FirstOrDefault(i => i.ItemId == itemId && i.Tag == tag);
		if (it == null) p.Items.Add(it = new InvItem { Uid = NextItemUid++, ItemId = itemId, Tag = tag });
		it.Amount += amount;
		it.Seen = false;
		return it;
	}

	/// <summary>Puts a gift in the player's gift box (items, coins, or a card that leaves its owner).</summary>
	public Gift AddGift(Player to, string itemId, int amount, string from, OwnedCard card = null)
	{
		var g = new Gift { Id = NextGiftId++, From = from, ItemId = itemId, Amount = amount };
		if (card != null) { card.Owner = 0; g.Type = "card"; g.ItemId = card.CardId; g.CardUid = card.Uid; g.Amount = 1; }
		to.GiftBox.Add(g);
		return g;
	}

	/// <summary>When the event a home event shows ends: the event's own end in the world.</summary>
	public DateTime EventEnds(string eventId) => eventId switch
	{
		"raid" => RaidEnds, "battle_royal" => RoyalEnds, "cot" => CotEnds, "ev_lunar" => LunarEnds, _ => DateTime.UtcNow,
	};

	public static string ItemName(string itemId) =>
		ItemDefs.TryGetValue(itemId, out var d) ? d.Name : Catalogue.TryGetValue(itemId, out var c) ? c.Name : itemId;

	void SeedAccounts()
	{
		var demo = NewPlayer("Demo");
		demo.Email = "demo@example.com"; demo.Password = "secret1"; demo.Token = "demotoken1"; demo.Element = 1; demo.Gender = "f";
		demo.Coins = 50000; demo.Gems = 500; demo.Mithril = 120; demo.Sb = 3000; demo.Level = 12; demo.Xp = 340; demo.XpNext = 1200;
		demo.Energy = 80; demo.MaxEnergy = 100; demo.Mp = 40; demo.MaxMp = 60; demo.Fp = 1500; demo.Wins = 14; demo.Losses = 6; demo.ConWins = 4;
		foreach (var id in new[] { "fire_fox_evo1", "shinigami_Irin_evo1", "grand_cleric_water_evo1", "wyvern_evo2", "angelmon_fire_evo1",
			"angelmon_fire_evo1", "angelmon_water_evo1", "angelmon_water_evo2" })
			GiveCard(demo, CardIdOr(id), id.StartsWith("angelmon") ? 1 : 5);
		foreach (var rare in new[] { "c", "uc", "r", "r", "hr", "sr", "mr" }) GiveCard(demo, RandomCardId(rare), 3);
		demo.RepCardUid = CardsOf(demo).First().Uid;
		CardsOf(demo).Last().Locked = true;
		AddItem(demo, "101", 2); AddItem(demo, "102", 3); AddItem(demo, "104", 5); AddItem(demo, "105", 2); AddItem(demo, "107", 1);
		AddItem(demo, "fire_fox_evo1", 2, "card");
		demo.BoostUntil = DateTime.UtcNow.AddHours(6); demo.BoostName = "Energy Boost"; demo.BoostInfo = "Energy recharges twice as fast"; demo.BoostItemId = "104";

		var others = new (string Name, int Ele)[] { ("Aria", 2), ("Borin", 3), ("Cyra", 1), ("Dax", 2), ("Elwen", 3) };
		foreach (var (name, ele) in others)
		{
			var p = NewPlayer(name);
			p.Email = name.ToLowerInvariant() + "@example.com"; p.Password = "secret1"; p.Token = name.ToLowerInvariant() + "token1";
			p.Element = ele; p.Gender = p.Id % 2 == 0 ? "m" : "f"; p.Level = 5 + p.Id * 2; p.Coins = 20000; p.Gems = 100; p.Fp = 300 * p.Id;
			p.Wins = p.Id * 3; p.Losses = p.Id;
			foreach (var rare in new[] { "c", "uc", "r", "hr", "sr" }) GiveCard(p, RandomCardId(rare), 1 + p.Id);
			p.RepCardUid = CardsOf(p).Last().Uid;
			AddItem(p, "104", 2);
		}
		// two guildless players (Fenna 7, Gorm 8) for the recruit and search screens
		foreach (var (name, ele) in new[] { ("Fenna", 1), ("Gorm", 3) })
		{
			var p = NewPlayer(name);
			p.Email = name.ToLowerInvariant() + "@example.com"; p.Password = "secret1"; p.Token = name.ToLowerInvariant() + "token1";
			p.Element = ele; p.Level = 8; p.Fp = 200;
			foreach (var rare in new[] { "c", "uc", "r" }) GiveCard(p, RandomCardId(rare), 2);
			p.RepCardUid = CardsOf(p).Last().Uid;
		}
		// Demo's friends: Aria and Borin (both ways)
		foreach (var f in new[] { 2, 3 }) { demo.Friends.Add(f); Players[f].Friends.Add(demo.Id); }
		AddGift(demo, "105", 1, "Aria");
		AddGift(demo, "coins", 500, "Borin");

		HomeEvents.AddRange(new HomeEvent[] { new("raid", "Raid Event"), new("battle_royal", "Battle Royal"),
			new("cot", "Challenge of Time"), new("ev_lunar", "Lunar Festival") });
		Promotions.Add(new Promo("Welcome Pack", "New summons are in the shop", "msg", "Visit the shop for the welcome pack"));
		Promotions.Add(new Promo("Raid Event", "Fight the raid bosses", "scene", "sceneEventRaidHome"));
		for (int d = 1; d <= 7; d++)
			DailyGifts.Add(d switch { 3 => new DailyGift(d, "item", "104", 1), 5 => new DailyGift(d, "ticket", "105", 1), 7 => new DailyGift(d, "gems", "gems", 50),
				_ => new DailyGift(d, "coins", "coins", 1000 * d) });
	}
}
