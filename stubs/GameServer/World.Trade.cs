// Stand-in for the game's server: the trade board (a listed card waits, owned by nobody, for a buyer who
// gives the listed requirements).
namespace GameServer;

public partial class World
{
	public record TradeNeed(string ItemId, int Amount, bool IsCard);

	public class Trade
	{
		public int Id, SellerId;
		public OwnedCard Card;
		public List<TradeNeed> Needs = new();
		public DateTime Ends;
		public bool Closed;
	}

	public readonly List<Trade> Trades = new();
	public int NextTradeId = 1;
	public const int TradeMaxNeeds = 3, TradeItemLimit = 10, TradeMaxListed = 5;

	/// <summary>Lists one of the seller's cards: it leaves the seller (Owner 0) until bought or cancelled.</summary>
	public Trade ListTrade(Player seller, OwnedCard card, IEnumerable<TradeNeed> needs, double hours = 72)
	{
		Undeck(seller, card);
		card.Owner = 0;
		var t = new Trade { Id = NextTradeId++, SellerId = seller.Id, Card = card, Needs = needs.ToList(), Ends = DateTime.UtcNow.AddHours(hours) };
		Trades.Add(t);
		return t;
	}

	public IEnumerable<Trade> OpenTrades => Trades.Where(t => !t.Closed && t.Ends > DateTime.UtcNow);

	public static int ItemCount(Player p, string itemId) => p.Items.Where(i => i.ItemId == itemId).Sum(i => i.Amount);

	/// <summary>Takes amount of an item out of the inventory (false when there is not enough).</summary>
	public static bool TakeItem(Player p, string itemId, int amount)
	{
		if (ItemCount(p, itemId) < amount) return false;
		foreach (var it in p.Items.Where(i => i.ItemId == itemId).ToList())
		{
			int n = Math.Min(amount, it.Amount);
			it.Amount -= n; amount -= n;
			if (it.Amount <= 0) p.Items.Remove(it);
		}
		return true;
	}

	void SeedTrade()
	{
		var sellers = Players.Values.Skip(1).Take(3).ToList();
		var wants = new[]
		{
			new[] { new TradeNeed("101", 1, false) },
			new[] { new TradeNeed("104", 2, false), new TradeNeed("fire_fox_evo1", 1, true) },
			new[] { new TradeNeed("105", 1, false) },
		};
		for (int i = 0; i < sellers.Count; i++)
		{
			var card = CardsOf(sellers[i]).OrderByDescending(CardAtk).FirstOrDefault();
			if (card != null) ListTrade(sellers[i], card, wants[i], 24 + i * 24);
		}
	}
}
