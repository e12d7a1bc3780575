// Stand-in for the game's server: the shops' stock: the bazaar (gems), the forge and the mine (mithril),
// the gem and spellbind packs, the market packs and the store's gem packs (real money, never paid here).
namespace GameServer;

public partial class World
{
	/// <summary>A shop row: what it gives (an item id, "coins", "gems", "sb_points", "card_slot_gems") and its price.</summary>
	public record ShopItem(string Id, string Title, string Icon, string Body, int Cost, string Gives, int Amount);
	/// <summary>A card pack: Count random cards of Rarity (or better) for Price gems / SB points.</summary>
	public record CardPack(string Id, string Name, string Info, int Price, string Rarity, int Count, string T = "0");

	public List<ShopItem> Bazaar = new()
	{
		new("bz_jar", "Large Energy Jar", "unbound_energy_jar", "Refills 100% of energy (unbound)", 30, "104", 1),
		new("card_slot_gems", "Card Slots +5", "b_slot", "Five more card slots", 20, "card_slot_gems", 5),
		new("bz_sb", "Spellbind Points", "sb_points", "100 spellbind points", 10, "sb_points", 100),
		new("bz_ticket", "R Ticket", "r_ticket", "Summons a card with R rarity and above", 50, "105", 1),
		new("bz_coins", "Coin Bag", "coin", "5000 coins", 10, "coins", 5000),
	};
	public List<ShopItem> Forge = new()
	{
		new("fg_energy", "Large Energy Jar", "bound_energy_full", "Refills 100% of energy", 20, "103", 1),
		new("fg_half", "Small Energy Jar", "half_energy_bound", "Refills 50% of energy", 10, "102", 1),
		new("fg_hr", "HR Ticket", "hr_ticket", "Summons a card with HR rarity and above", 60, "107", 1),
	};
	public List<ShopItem> Mine = new()
	{
		new("mn_coins", "Coin Chest", "coin", "20000 coins", 15, "coins", 20000),
		new("mn_sr", "SR Ticket", "sr_ticket", "Summons a card with SR rarity and above", 90, "108", 1),
		new("mn_slot", "Card Slots +5", "b_slot", "Five more card slots", 25, "card_slot_gems", 5),
	};
	/// <summary>Stock left of each forge/mine row per player (starts at ShopStock).</summary>
	public readonly Dictionary<(int, string), int> ShopBought = new();
	public int ShopStock = 3;

	public List<CardPack> GemPacks = new()
	{
		new("gp1", "Basic Pack", "3 cards, uncommon or better", 30, "uc", 3),
		new("gp2", "Rare Pack", "5 cards, rare or better", 100, "r", 5),
	};
	public List<CardPack> SbPacks = new()
	{
		new("sb1", "Spellbind Pack", "1 card, common or better", 200, "c", 1, "0"),
		new("sb2", "Spellbind Pack x10", "10 cards, common or better", 1000, "c", 10, "1"),
	};
	public record MarketPack(string Id, string Title, string Price, string Info, int Amount, string Subtitle);
	public List<MarketPack> MarketPacks = new()
	{
		new("growthpack1", "Growth Pack", "$4.99", "500 gems and 3 R tickets", 1, "Best value"),
		new("dailypack1", "Daily Pack", "$0.99", "50 gems a day for 30 days", 1, ""),
		new("monthlypack1", "Monthly Pack", "$9.99", "1500 gems", 0, "Sold out"),
	};
	/// <summary>A gem pack of the store; its id is one of the product ids the game registers with the billing at start.</summary>
	public record StorePack(string Id, string Amount, string Price, string Bonus, string Icon, string Extra);
	public List<StorePack> StorePacks = new()
	{
		new("gems100", "100", "$0.99", "0", "icon_1", ""),
		new("gems700", "700", "$4.99", "70", "icon_3", "+10%"),
		new("gems1900", "1900", "$9.99", "380", "icon_5", "+20%"),
	};

	static readonly string[] RarityOrder = { "c", "uc", "r", "hr", "sr", "mr" };
	/// <summary>A random card id of rarity at least min (most often min itself).</summary>
	public string RandomCardAtLeast(string min)
	{
		int i = Math.Max(0, Array.IndexOf(RarityOrder, min));
		while (i < RarityOrder.Length - 1 && Rng.Next(4) == 0) i++;
		return RandomCardId(RarityOrder[i]);
	}

	/// <summary>Gives what a shop row gives.</summary>
	public void GiveShopItem(Player p, ShopItem s)
	{
		switch (s.Gives)
		{
			case "sb_points": p.Sb += s.Amount; break;
			case "card_slot_gems": Ext(p).MaxSlots += s.Amount; break;
			default: AddItem(p, s.Gives, s.Amount); break;
		}
	}
}
