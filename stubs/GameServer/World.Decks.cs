// Stand-in for the game's server: the per-player state of the card screens, shops, missions, war, dungeons
// and armory (decks, party cost, card slots, hall of seen cards, ...), kept beside the Player of World.Accounts.
namespace GameServer;

public partial class World
{
	/// <summary>Per-player state of these areas; each World.<Area>.cs adds its fields to this partial class.</summary>
	public partial class Extra
	{
		/// <summary>Decks 1-4: card uids in slot order (at most 10).</summary>
		public readonly Dictionary<int, List<int>> Decks = new() { [1] = new(), [2] = new(), [3] = new(), [4] = new() };
		public int ActiveDeck = 1;
		public int PartyCost = 60;
		public int MaxSlots = 100;
		/// <summary>Catalogue ids the player has ever held (the hall of eternals).</summary>
		public readonly HashSet<string> Seen = new();
	}

	readonly Dictionary<int, Extra> extras = new();
	public Extra Ext(Player p)
	{
		if (!extras.TryGetValue(p.Id, out var e)) extras[p.Id] = e = new Extra();
		foreach (var c in CardsOf(p)) e.Seen.Add(c.CardId);
		return e;
	}

	/// <summary>Takes cards out of the player's hands (sold, consumed): they leave the world and every deck.</summary>
	public void RemoveCards(Player p, IEnumerable<OwnedCard> cards)
	{
		foreach (var c in cards.ToList()) { Cards.Remove(c); Undeck(p, c); }
	}

	/// <summary>Takes the card out of every deck of the player's.</summary>
	public void Undeck(Player p, OwnedCard c)
	{
		foreach (var d in Ext(p).Decks.Values) d.Remove(c.Uid);
	}

	public List<OwnedCard> DeckCards(Player p, int num) =>
		Ext(p).Decks.TryGetValue(num, out var d) ? d.Select(u => FindCard(p, u)).Where(c => c != null).ToList() : new();

	void SeedDecks()
	{
		foreach (var p in Players.Values)
		{
			var e = Ext(p);
			// deck 1: the player's three strongest non-XP cards, active
			e.Decks[1].AddRange(CardsOf(p).Where(c => !IsXpCard(c)).OrderByDescending(CardAtk).Take(3).Select(c => c.Uid));
			e.PartyCost = 40 + p.Level * 2;
		}
	}

	/// <summary>A card's line without its stage: "wyvern_evo2" → "wyvern_" (as the client's EW.GetEvoNumberRemoved).</summary>
	public static string EW(string id) => id.Length > 4 ? id[..^4] : id;

	/// <summary>XP cards (the angelmon line) only feed other cards: their info grants experience.</summary>
	public static bool IsXpCard(OwnedCard c) => Info(c).Info.StartsWith("Grants experience");
}
