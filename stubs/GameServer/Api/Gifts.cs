// Stand-in for the game's server: sending items and cards to friends, and the gift box that receives them.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class GiftsApi
{
	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/sharegifts/getgiftdata.php", (r, p) =>
		{
			var items = p.Items.Where(i => i.Amount > 0 && World.ItemDefs.TryGetValue(i.ItemId, out var d) && d.MaxPerGift > 0)
				.Select(i => (JsonNode)Obj(("id", "" + i.Uid), ("item_id", i.ItemId), ("name", World.ItemName(i.ItemId)), ("current", "" + i.Amount),
					("max", "" + World.ItemDefs[i.ItemId].MaxPerGift), ("tag", i.Tag))).ToList();
			if (p.Coins > 0) items.Add(Obj(("id", "coins"), ("item_id", "coins"), ("name", "Coins"), ("current", "" + p.Coins),
				("max", "" + World.ItemDefs["coins"].MaxPerGift), ("tag", "coins")));
			var friends = p.Friends.Select(w.FindPlayer).Where(f => f != null).Select(f => (JsonNode)Obj(("id", "" + f.Id), ("name", f.Name),
				("userLevel", "" + f.Level), ("element", World.ElementName(f.Element)), ("profile_img", w.RepCardId(f)))).ToList();
			// a good answer has no "error" key (the screen takes any "error" as a failure)
			return Obj(("items", items.Count > 0 ? Arr(items) : Err("no_items")), ("friends", friends.Count > 0 ? Arr(friends) : Err("no_friends")),
				("other_data", Obj(("stock_count", "" + p.GiftStock))));
		});

		On(app, w, "/secure_api/sharegifts/on_send_gift.php", (r, p) =>
		{
			if (Check(w, p, r) is var (to, bad) && bad != null) return bad;
			string id = r["item_id"];
			int am = r.Int("amount");
			if (!World.ItemDefs.TryGetValue(id, out var def) || def.MaxPerGift <= 0) return ServerError("Gift", "This item can't be sent as a gift");
			if (am <= 0 || am > def.MaxPerGift) return ServerError("Invalid Amount", "You can't send more then max allowed per gift");
			var it = p.Items.FirstOrDefault(i => i.ItemId == id);
			long have = id == "coins" ? p.Coins : it?.Amount ?? 0;
			if (am > have) return ServerError("Invalid Amount", "You do not have enough stock, try again");
			if (id == "coins") p.Coins -= am; else it.Amount -= am;
			w.AddGift(to, id, am, p.Name);
			p.GiftStock--;
			return Ok(("stock_count", "" + p.GiftStock));
		});

		On(app, w, "/secure_api/sharegifts/view_cards_giftsender.php", (r, p) =>
		{
			var l = w.CardsOf(p).Where(c => !c.Locked && c.Uid != p.RepCardUid).ToList();
			return l.Count == 0 ? Err("no_cards") : Arr(l.Select(c => (JsonNode)World.CardRow(c)));
		});

		On(app, w, "/secure_api/sharegifts/on_send_card.php", (r, p) =>
		{
			if (Check(w, p, r) is var (to, bad) && bad != null) return bad;
			var c = w.FindCard(p, r.Int("cid"));
			if (c == null) return ServerError("No Card", "You do not have this card");
			if (c.Locked || c.Uid == p.RepCardUid) return ServerError("Card Locked", "Locked or profile cards can't be sent");
			w.AddGift(to, c.CardId, 1, p.Name, c);
			p.GiftStock--;
			return Ok(("stock_count", "" + p.GiftStock));
		});

		// the gift box (_ViewGiftBox)
		On(app, w, "/secure_api/giftbox/view_giftbox.php", (r, p) => Ok(("gifts", Arr(p.GiftBox.Select(g => (JsonNode)Obj(
			("id", "" + g.Id), ("name", GiftName(g)), ("info", "Gift from " + g.From),
			("time", g.Time.ToString("yyyy-MM-dd HH:mm")), ("type", g.Type), ("item_id", g.ItemId), ("amount", "" + g.Amount)))))));

		On(app, w, "/secure_api/giftbox/accept_gift.php", (r, p) =>
		{
			var g = p.GiftBox.FirstOrDefault(x => "" + x.Id == r["gift_id"]);
			if (g == null) return Err("no_gift");
			p.GiftBox.Remove(g);
			if (g.Type == "card")
			{
				var c = w.Cards.FirstOrDefault(x => x.Uid == g.CardUid) ?? w.GiveCard(null, g.ItemId);
				c.Owner = p.Id;
			}
			else w.AddItem(p, g.ItemId, g.Amount);
			return Ok(("msg", "You received " + GiftName(g)), ("gifts", "" + p.GiftBox.Count));
		});
	}

	static string GiftName(World.Gift g) => World.ItemName(g.ItemId) + (g.Type == "card" ? "" : " x" + g.Amount);

	/// <summary>The friend to send to (other_id) and the sender's daily gift stock.</summary>
	static (World.Player To, JsonObject Err) Check(World w, World.Player p, Req r)
	{
		var to = w.FindPlayer(r.Int("other_id"));
		if (to == null || to == p || !p.Friends.Contains(to.Id)) return (null, ServerError("No Friend", "Please select a friend to send the gift to"));
		if (p.GiftStock <= 0) return (null, ServerError("No Stock", "You have no gifts left to send today"));
		return (to, null);
	}
}
