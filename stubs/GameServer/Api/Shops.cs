// Stand-in for the game's server: the shops: bazaar (gems), forge and mine (mithril), gem and spellbind
// packs (_GemBuy, SpellBindBuy), the market (FStoreHome) and the gem store (_StoreView). The real-money
// purchases (ipa_process*.php) need a store receipt, which the unpaid billing stand-in never gives.
using System.Text;
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class ShopsApi
{
	public static void Map(WebApplication app, World w)
	{
		// ---- bazaar (_ViewBazaar) ----
		On(app, w, "/secure_api/shop/bazaar/view_bazaar.php", (r, p) => Arr(w.Bazaar, s => Obj(("item", s.Id), ("title", s.Title), ("item_icon", s.Icon),
			("body", s.Body), ("cost", s.Cost), ("isSale", "true"))));
		On(app, w, "/secure_api/shop/bazaar/do_buy.php", (r, p) =>
		{
			var s = w.Bazaar.FirstOrDefault(x => x.Id == r["item_id"]);
			if (s == null) return Err("no_access");
			if (p.Gems < s.Cost) return ServerError("Not Enough Gems", "You need " + s.Cost + " gems to buy " + s.Title);
			p.Gems -= s.Cost;
			w.GiveShopItem(p, s);
			return Ok(("id", s.Id), ("msg", "You bought " + s.Title), ("cost", "" + s.Cost));
		});

		// ---- forge and mine (_ViewForge, _ViewMine) ----
		MithrilShop(app, w, "/secure_api/shop/mit/forge/view_forge.php", "/secure_api/shop/mit/forge/buy_forge.php", "game_forge", () => w.Forge);
		MithrilShop(app, w, "/secure_api/shop/mit/mine/view_mine.php", "/secure_api/shop/mit/mine/buy_mine.php", "game_mine", () => w.Mine);

		// ---- gem packs (_GemBuy) and spellbind packs (SpellBindBuy) ----
		On(app, w, "/secure_api/shop/gems/v1/viewpack.php", (r, p) => Ok(("gem", "" + p.Gems), ("pack", Packs(w.GemPacks))));
		On(app, w, "/secure_api/shop/gems/v1/buy.php", (r, p) =>
		{
			var k = w.GemPacks.FirstOrDefault(x => x.Id == r["packid"]);
			if (k == null) return Err("no_access");
			if (p.Gems < k.Price) return ServerError("Not Enough Gems", "You need " + k.Price + " gems to buy this pack");
			p.Gems -= k.Price;
			return Ok(("gem", "" + p.Gems), ("pack", Open(w, p, k)));
		});
		On(app, w, "/secure_api/shop/spellbind/v1/viewpack.php", (r, p) => Ok(("sb", "" + p.Sb), ("pack", Packs(w.SbPacks))));
		On(app, w, "/secure_api/shop/spellbind/v1/buy.php", (r, p) =>
		{
			var k = w.SbPacks.FirstOrDefault(x => x.Id == r["packid"]);
			if (k == null) return Err("invaild_request");
			// the summon tutorial's pack (tut=1) is free while the player's "summon" tutorial task is open
			if (r.Int("tut") == 1)
				return p.Tutorial.Contains("summon") || p.TutorialOther.Contains("summon") ? Ok(("sb", "" + p.Sb), ("pack", Open(w, p, k))) : Err("tut_done");
			if (p.Sb < k.Price) return Err("no_sb");
			p.Sb -= k.Price;
			return Ok(("sb", "" + p.Sb), ("pack", Open(w, p, k)));
		});

		// ---- market (FStoreHome) and gem store (_StoreView): real money ----
		On(app, w, "/secure_api/market/getdata.php", (r, p) => Ok(("data", Convert.ToBase64String(Encoding.UTF8.GetBytes(
			Arr(w.MarketPacks, m => Obj(("packid", m.Id), ("packTitle", m.Title), ("packprice", m.Price), ("packinfo", m.Info),
				("amount", "" + m.Amount), ("subtitle", m.Subtitle))).ToJsonString())))));
		On(app, w, "/secure_api/thestore/view_store_data.php", (r, p) => Ok(("sup_info", "Questions about a purchase? Contact support."),
			("sup_url", r.Base + "/secure_api/webevents/index.php?page=support"), ("text_bonus", "Bonus gems on bigger packs"),
			("data", Arr(w.StorePacks, s => Obj(("amount", s.Amount), ("price", s.Price), ("id", s.Id), ("bonus", s.Bonus), ("icon", s.Icon), ("extra", s.Extra))))));
		On(app, w, "/secure_api/thestore/ipa_process.php", (r, p) => NoReceipt(r));
		On(app, w, "/secure_api/thestore/ipa_process_packs.php", (r, p) => NoReceipt(r));
	}

	/// <summary>No store here can prove a payment: a missing receipt, or any receipt, is refused.</summary>
	static JsonObject NoReceipt(Req r) => ServerError("Purchase Failed",
		r["data"].Trim().Length == 0 ? "The store receipt is missing." : "The store receipt could not be verified.");

	static JsonArray Packs(IEnumerable<World.CardPack> packs) => Arr(packs, k => Obj(("packid", k.Id), ("packname", k.Name), ("packinfo", k.Info),
		("price", "" + k.Price), ("t", k.T), ("img", Convert.ToBase64String(World.BlankPng))));

	/// <summary>Deals the pack's cards to the player: [{card_path, is_new}].</summary>
	static JsonArray Open(World w, World.Player p, World.CardPack k)
	{
		var seen = w.Ext(p).Seen;
		var res = new JsonArray();
		for (int i = 0; i < k.Count; i++)
		{
			var c = w.GiveCard(p, w.RandomCardAtLeast(k.Rarity));
			res.Add(Obj(("card_path", c.CardId), ("is_new", seen.Add(c.CardId) ? "1" : "0")));
		}
		return res;
	}

	static void MithrilShop(WebApplication app, World w, string view, string buy, string key, Func<List<World.ShopItem>> items)
	{
		int Left(World.Player p, World.ShopItem s) => w.ShopStock - w.ShopBought.GetValueOrDefault((p.Id, s.Id));
		On(app, w, view, (r, p) => new JsonArray(Obj(("game_data", Obj(("mit", "" + p.Mithril))),
			(key, Arr(items(), s => Obj(("itemid", s.Id), ("title", s.Title), ("ammount", "" + s.Amount), ("stock", "" + Left(p, s)),
				("price", "" + s.Cost), ("icon_id", s.Icon)))))));
		On(app, w, buy, (r, p) =>
		{
			var s = items().FirstOrDefault(x => x.Id == r["item_id"]);
			if (s == null) return Err("no_access");
			if (Left(p, s) <= 0) return ServerError("Sold Out", s.Title + " is sold out");
			if (p.Mithril < s.Cost) return ServerError("Not Enough Mithril", "You need " + s.Cost + " mithril for " + s.Title);
			p.Mithril -= s.Cost;
			w.ShopBought[(p.Id, s.Id)] = w.ShopBought.GetValueOrDefault((p.Id, s.Id)) + 1;
			w.GiveShopItem(p, s);
			return Ok(("stock", "" + Left(p, s)), ("mit", "" + p.Mithril), ("price", "" + s.Cost),
				("msg_title", "Acquired"), ("msg_body", "You acquired " + s.Amount + "x " + s.Title));
		});
	}
}
