// Stand-in for the game's server: the trade board (_ViewTrade, _ViewTradeListItem, _ViewTradeAddedItems):
// browse, view a listing and accept it, list a card, see and cancel own listings.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class TradeApi
{
	static JsonObject CardData(OwnedCard c) => Obj(("atk", "" + World.CardAtk(c)), ("def", "" + World.CardDef(c)), ("lvl", "" + c.Level),
		("skill_lvl", "" + c.SkillLevel), ("cardimgid", c.CardId));

	static string NeedsText(World.Trade t) => string.Join(", ", t.Needs.Select(n => n.Amount + "x " + World.ItemName(n.ItemId)));

	static JsonObject Listing(World.Trade t) => Obj(("trade_id", "" + t.Id), ("item_id", t.Card.CardId), ("requ_info", NeedsText(t)),
		("seller_id", "" + t.SellerId), ("time_left", "" + Secs(t.Ends)),
		("card_img", t.Card.CardId), ("card_info", World.Info(t.Card).Name), ("card", CardData(t.Card)));

	static JsonObject PickRow(OwnedCard c) => Obj(("card_uid", "" + c.Uid), ("card_img", c.CardId), ("card_info", World.Info(c).Name), ("data", CardData(c)));

	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/trade/viewtrade.php", (r, p) => Ok(
			("settings", Obj(("max_allowed", World.TradeMaxNeeds), ("trade_left", "" + (World.TradeMaxListed - w.OpenTrades.Count(t => t.SellerId == p.Id))),
				("item_limit", World.TradeItemLimit))),
			("items_data", Arr(World.ItemDefs.Values.Where(d => d.Tag is "item" or "ticket"),
				d => Obj(("item_id", d.Id), ("info", d.Info), ("tag", d.Tag), ("name", d.Name)))),
			("trade_items", Arr(w.OpenTrades, t => Listing(t)))));

		On(app, w, "/secure_api/trade/viewtrade_list_item.php", (r, p) =>
		{
			var t = w.OpenTrades.FirstOrDefault(x => x.Id == r.Int("trade_id"));
			if (t == null) return Err("sold");
			return Ok(("cards", Arr(w.CardsOf(p).Where(c => !c.Locked), c => PickRow(c))),
				("needed_items", Arr(t.Needs.Select((n, i) => (n, i)), x => Obj(("name", World.ItemName(x.n.ItemId)), ("item_id", x.n.ItemId),
					("card", x.n.IsCard ? "1" : "0"), ("am", "x" + x.n.Amount),
					("has", !x.n.IsCard && World.ItemCount(p, x.n.ItemId) >= x.n.Amount ? "1" : "0"), ("xid", "" + x.i)))));
		});

		On(app, w, "/secure_api/trade/accept_trade.php", (r, p) =>
		{
			var t = w.OpenTrades.FirstOrDefault(x => x.Id == r.Int("trade_id"));
			if (t == null) return Err("sold");
			if (t.SellerId == p.Id) return Err("no_access");
			var seller = w.FindPlayer(t.SellerId);
			// each needed card: the uid sent in the row with that xid
			var give = new List<OwnedCard>();
			for (int i = 0; i < t.Needs.Count; i++)
			{
				var n = t.Needs[i];
				if (!n.IsCard)
				{
					if (World.ItemCount(p, n.ItemId) < n.Amount) return ServerError("Trade Failed", "You do not have enough " + World.ItemName(n.ItemId));
					continue;
				}
				int row = Enumerable.Range(0, 20).FirstOrDefault(k => r[$"item_data[{k}][xid]"] == "" + i, -1);
				var c = row < 0 ? null : w.FindCard(p, r.Int($"item_data[{row}][carduid]"));
				if (c == null || c.CardId != n.ItemId || c.Locked || give.Contains(c))
					return ServerError("Trade Failed", "Please select a " + World.ItemName(n.ItemId) + " card you own");
				give.Add(c);
			}
			foreach (var n in t.Needs.Where(n => !n.IsCard))
			{
				World.TakeItem(p, n.ItemId, n.Amount);
				if (seller != null) w.AddGift(seller, n.ItemId, n.Amount, p.Name);
			}
			foreach (var c in give)
			{
				w.Undeck(p, c);
				if (seller != null) w.AddGift(seller, c.CardId, 1, p.Name, c); else c.Owner = 0;
			}
			t.Closed = true;
			w.AddGift(p, t.Card.CardId, 1, seller?.Name ?? "Trade", t.Card);
			return Ok(("msg", "Trade successful, " + World.Info(t.Card).Name + " was added to your giftbox"));
		});

		On(app, w, "/secure_api/trade/get_trade_cards.php", (r, p) => r["cmd"] == "other"
			? Ok(("cards_data", Arr(w.CardsOf(p).Where(c => !c.Locked && c.Uid != p.RepCardUid), c => PickRow(c))))
			: Ok(("cards_data", Arr(World.Catalogue.Values, i => Obj(("card_uid", i.Id), ("card_img", i.Id), ("card_info", i.Name),
				("data", Obj(("atk", "" + i.Atk), ("def", "" + i.Def), ("lvl", "1"), ("skill_lvl", "1"), ("cardimgid", i.Id))))))));

		On(app, w, "/secure_api/trade/inserttrade.php", (r, p) =>
		{
			var card = int.TryParse(r["card_uid"], out var uid) ? w.FindCard(p, uid) : null;
			if (card == null || card.Locked) return ServerError("Select Card", "Please select an unprotected card of yours to offer");
			if (w.OpenTrades.Count(t => t.SellerId == p.Id) >= World.TradeMaxListed) return ServerError("Trade Limit", "You can list at most " + World.TradeMaxListed + " trades");
			var needs = new List<World.TradeNeed>();
			for (int k = 0; r.Has($"item_data[{k}][item_id]"); k++)
			{
				string id = r[$"item_data[{k}][item_id]"];
				bool isCard = r[$"item_data[{k}][is_card]"] == "1";
				int am = isCard ? 1 : r.Int($"item_data[{k}][amount]");
				if (!(isCard ? World.Catalogue.ContainsKey(id) : World.ItemDefs.ContainsKey(id)) || am <= 0 || am > World.TradeItemLimit)
					return ServerError("Item Invaild", "Please check the required items and their amounts");
				needs.Add(new World.TradeNeed(id, am, isCard));
			}
			if (needs.Count == 0 || needs.Count > World.TradeMaxNeeds) return ServerError("Requirements", "Please add 1 to " + World.TradeMaxNeeds + " required items");
			w.ListTrade(p, card, needs);
			return Ok(("msg", World.Info(card).Name + " is now listed for trade"));
		});

		On(app, w, "/secure_api/trade/listed_trades.php", (r, p) =>
			Ok(("trade_items", Arr(w.OpenTrades.Where(t => t.SellerId == p.Id), t => Listing(t)))));

		On(app, w, "/secure_api/trade/cancel_trade.php", (r, p) =>
		{
			var t = w.Trades.FirstOrDefault(x => x.Id == r.Int("trade_id") && x.SellerId == p.Id);
			if (t == null) return Err("no_access");
			if (t.Closed) return Err("sold");
			t.Closed = true;
			w.AddGift(p, t.Card.CardId, 1, "Trade", t.Card);
			return Ok(("msg", "Cancel successful, " + World.Info(t.Card).Name + " was added to your giftbox"));
		});
	}
}
