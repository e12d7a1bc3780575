// Stand-in for the game's server: the two inventory screens (list, use, sell, add slots).
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class InventoryApi
{
	static readonly Dictionary<string, string> TicketRarity = new() { ["105"] = "r", ["106"] = "uc", ["107"] = "hr", ["108"] = "sr" };
	const int UpAmount = 5, UpCost = 50, SellPrice = 250;

	public static void Map(WebApplication app, World w)
	{
		// old screen (ViewInventory): a bare array of {id, amount}
		On(app, w, "/secure_api/inventory/inventory_view.php", (r, p) =>
		{
			var l = p.Items.Where(i => i.Amount > 0 && i.Tag != "card").ToList();
			return l.Count == 0 ? Err("no_items") : Arr(l.Select(i => (JsonNode)Obj(("id", i.ItemId), ("amount", "" + i.Amount))));
		});
		On(app, w, "/secure_api/inventory/inventory_use.php", (r, p) =>
		{
			var it = p.Items.FirstOrDefault(i => i.ItemId == r["itemid"] && i.Amount > 0 && i.Tag != "card");
			if (it == null) return Err("no_item");
			var (err, msg, cards) = Use(w, p, it, 1);
			return err ?? Ok(("msg", msg), ("id", cards.Count > 0 ? cards[0] : it.ItemId));
		});

		// new screen (FInventory)
		On(app, w, "/secure_api/inventory/new/view_inven.php", (r, p) =>
		{
			var l = p.Items.Where(i => i.Amount > 0).ToList();
			var items = Arr(l.Select(i => (JsonNode)Obj(("_id", "" + i.Uid), ("item_id", i.ItemId), ("item_name", World.ItemName(i.ItemId)),
				("item_seen", i.Seen ? "1" : "0"), ("item_tag", i.Tag), ("item_info", Info(i)), ("item_max", ""), ("am", "" + i.Amount))));
			foreach (var i in l) i.Seen = true;
			return Ok(("items", items), ("other_data", Obj(("cur_slot", "" + l.Count), ("slot_max", "" + p.InvSlots),
				("upamount", "" + UpAmount), ("upcost", "" + UpCost), ("maxs", "" + p.InvSlotsMax))));
		});
		foreach (var kind in new[] { "item", "card", "ticket" })
			On(app, w, "/secure_api/inventory/new/use_" + kind + ".php", (r, p) =>
			{
				var it = p.Items.FirstOrDefault(i => "" + i.Uid == r["id"] && i.Amount > 0);
				if (it == null) return ServerError("No Item", "You do not have this item");
				int am = Math.Clamp(r.Int("amount"), 1, it.Amount);
				if (r["s"] == "1")
				{
					it.Amount -= am;
					p.Coins += am * SellPrice;
					return Ok(("am_used", "" + am), ("msg", $"You sold {am} x {World.ItemName(it.ItemId)} for {am * SellPrice} coins"));
				}
				if (it.Tag != kind) return ServerError("Error", "This item can't be used from here");
				if (kind == "item") am = 1;
				if (kind == "ticket") am = Math.Min(am, 10);
				var (err, msg, cards) = Use(w, p, it, am);
				return err ?? Ok(("am_used", "" + am), ("msg", msg), ("data", Arr(cards.Select(c => (JsonNode)Obj(("card_id", c))))));
			});
		On(app, w, "/secure_api/inventory/new/addslots.php", (r, p) =>
		{
			if (p.InvSlots >= p.InvSlotsMax) return ServerError("Inventory", "Your inventory has the maximum slots");
			if (p.Gems < UpCost) return ServerError("Not Enough Gems", $"You need {UpCost} gems to add slots");
			p.Gems -= UpCost;
			int am = Math.Min(UpAmount, p.InvSlotsMax - p.InvSlots);
			p.InvSlots += am;
			return Ok(("am", "" + am), ("msg", $"Inventory expanded by {am} slots"));
		});
	}

	static string Info(World.InvItem i) => World.ItemDefs.TryGetValue(i.ItemId, out var d) ? d.Info
		: World.Catalogue.TryGetValue(i.ItemId, out var c) ? c.Info : "";

	/// <summary>Uses am of the stack: energy jars refill, tickets and card items give cards. Returns an error answer or the message and new card ids.</summary>
	static (JsonObject Err, string Msg, List<string> Cards) Use(World w, World.Player p, World.InvItem it, int am)
	{
		var cards = new List<string>();
		string msg;
		if (it.Tag == "card")
		{
			for (int k = 0; k < am; k++) w.GiveCard(p, it.ItemId); // card items answer no summon list
			msg = $"{am} x {World.ItemName(it.ItemId)} added to your cards";
		}
		else if (TicketRarity.TryGetValue(it.ItemId, out var rare))
		{
			for (int k = 0; k < am; k++) cards.Add(w.GiveCard(p, w.RandomCardId(rare)).CardId);
			msg = $"You summoned {am} card(s) with {World.ItemName(it.ItemId)}";
		}
		else if (World.JarRefill(p, it.ItemId) is var up and >= 0)
		{
			p.Energy = Math.Min(p.MaxEnergy, p.Energy + up);
			msg = it.ItemId == "102" ? "Energy refilled by 50%" : "Energy fully refilled";
		}
		else return (ServerError(World.ItemName(it.ItemId), World.ItemName(it.ItemId) + " can't be used from the inventory"), null, null);
		it.Amount -= am;
		return (null, msg, cards);
	}
}
