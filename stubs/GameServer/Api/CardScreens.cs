// Stand-in for the game's server: the card screens: decks, evolve and XP-card upgrade, sacrifice,
// sell, manage (protect, showcase) and the hall of eternals.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class CardScreensApi
{
	static readonly Dictionary<string, int> EvoCost = new() { ["c"] = 400, ["uc"] = 800, ["r"] = 1600, ["hr"] = 3200, ["sr"] = 6400, ["mr"] = 12800 };
	static readonly Dictionary<string, int> SellPrice = new() { ["c"] = 200, ["uc"] = 400, ["r"] = 800, ["hr"] = 1600, ["sr"] = 3200, ["mr"] = 6400 };

	static JsonArray Rows(IEnumerable<OwnedCard> cards) => Arr(cards, c => World.CardRow(c));

	public static void Map(WebApplication app, World w)
	{
		// ---- decks (_DeckInit, _DeckSelectCards) ----
		On(app, w, "/secure_api/cards/deck/view_deck_cards.php", (r, p) =>
		{
			var e = w.Ext(p);
			int num = r.Int("deck_num");
			string active = e.ActiveDeck == num ? "true" : "false";
			if (!e.Decks.ContainsKey(num)) return Err("invaild_deck_request", ("user_party_cost", "" + e.PartyCost));
			var cards = w.DeckCards(p, num);
			if (cards.Count == 0) return Err("deck_empty", ("user_party_cost", "" + e.PartyCost), ("is_active", active));
			var info = Obj(("user_party_cost", "" + e.PartyCost), ("is_active", active),
				("total_party_cost", "" + cards.Sum(c => World.Info(c).PartyCost)), ("total_atk", "" + cards.Sum(World.CardAtk)),
				("total_def", "" + cards.Sum(World.CardDef)), ("total_mp", "" + cards.Sum(c => World.Info(c).MpCost)));
			return new JsonArray(Obj(("info", info), ("data", Rows(cards))));
		});
		On(app, w, "/secure_api/cards/deck/action_save_deck.php", (r, p) =>
		{
			var e = w.Ext(p);
			int num = r.Int("deck_num");
			var cards = w.OwnCards(p, r["card_ids"]);
			if (!e.Decks.ContainsKey(num) || cards == null || cards.Count > 10) return Err("invaild_card_ids");
			if (cards.Sum(c => World.Info(c).PartyCost) > e.PartyCost) return Err("party_cost_error");
			e.Decks[num] = cards.Select(c => c.Uid).ToList();
			return cards.Count == 0 ? Err("success_all", ("user_party_cost", "" + e.PartyCost)) : Ok();
		});
		On(app, w, "/secure_api/cards/deck/action_deck_active.php", (r, p) =>
		{
			var e = w.Ext(p);
			int num = r.Int("deck_num");
			if (!e.Decks.ContainsKey(num)) return Err("invaild_deck_request", ("user_party_cost", "" + e.PartyCost));
			e.ActiveDeck = num;
			return Ok();
		});
		On(app, w, "/secure_api/cards/deck/v1/getdeckcards.php", (r, p) =>
		{
			var cards = w.CardsOf(p).ToList();
			return cards.Count == 0 ? Err("no_cards") : Ok(("cards", Rows(cards)));
		});

		// ---- evolve (_EvoInt, _EvoSelectCard) ----
		On(app, w, "/secure_api/cards/evo/v1/getdataevo.php", (r, p) => Ok(("other", Obj(("coins", "" + p.Coins))),
			("cards", Arr(w.CardsOf(p), c => World.CardRow(c).With(("xp_card", World.IsXpCard(c) ? "1" : "0"))))));
		On(app, w, "/secure_api/cards/evo/v1/evo.php", (r, p) =>
		{
			var target = w.FindCard(p, r.Int("target1_card_id"));
			var offer = w.FindCard(p, r.Int("target2_card_id"));
			if (target == null || offer == null || target == offer || offer.Locked) return Err("invaild_cards");
			var ti = World.Info(target);
			if (ti.Stage >= 4) return Err("max_evo");
			string line = World.EW(target.CardId);
			if (line != World.EW(offer.CardId)) return Err("not_same_type");
			string next = line + "evo" + (ti.Stage + 1);
			if (!World.Catalogue.ContainsKey(next)) return Err("unknown_card");
			int cost = EvoCost.GetValueOrDefault(ti.Rarity, 400);
			if (p.Coins < cost) return Err("no_coins");
			p.Coins -= cost;
			w.RemoveCards(p, new[] { offer });
			target.CardId = next;
			target.Level = 1; target.Xp = 0;
			w.Ext(p);
			return Ok(("new_coins", "" + p.Coins)).With(World.CardRow(target).Select(kv => (kv.Key, kv.Value?.DeepClone())).ToArray());
		});
		On(app, w, "/secure_api/cards/evo/v1/view_upgrade.php", (r, p) =>
		{
			var c = w.FindCard(p, r.Int("card_id"));
			if (c == null || !World.IsXpCard(c)) return Err("no_access");
			var (ok, text) = UpgradeCheck(w, p, c);
			return Ok(("requirements", text), ("isallowupgrade", ok ? "1" : "0"));
		});
		On(app, w, "/secure_api/cards/evo/v1/do_upgrade.php", (r, p) =>
		{
			var c = w.FindCard(p, r.Int("card_id"));
			if (c == null || !World.IsXpCard(c)) return Err("no_access");
			var (ok, text) = UpgradeCheck(w, p, c);
			if (!ok) return ServerError("Upgrade", "Requirements not met:\n" + text.Replace("\\n", "\n"));
			w.RemoveCards(p, w.CardsOf(p).Where(o => o != c && o.CardId == c.CardId && !o.Locked).Take(1));
			c.CardId = World.EW(c.CardId) + "evo" + (World.Info(c).Stage + 1);
			w.Ext(p);
			return Ok(("msg", World.Info(c).Name + " was upgraded to stage " + World.Info(c).Stage));
		});

		// ---- sacrifice (_SacInt, _SacSelectCard) ----
		JsonNode SacList(World.Player p)
		{
			var cards = w.CardsOf(p).ToList();
			return cards.Count == 0 ? Err("no_cards") : (JsonNode)Rows(cards);
		}
		On(app, w, "/secure_api/cards/sac/view_sac_cards.php", (r, p) => SacList(p));
		On(app, w, "/secure_api/cards/sac/view_sac_cards_target.php", (r, p) => SacList(p));
		On(app, w, "/secure_api/cards/sac/action_consume_sacrifice.php", (r, p) =>
		{
			var target = w.FindCard(p, r.Int("target_card_id"));
			if (target == null) return Err("invaild_target_card");
			var eat = w.OwnCards(p, r["card_ids"]);
			if (eat == null || eat.Count == 0 || eat.Count > 10 || eat.Contains(target)) return Err("invaild_card_ids");
			if (eat.Any(c => c.Locked)) return Err("card_is_locked");
			if (target.Level >= World.MaxLevel(target)) return Err("card_max_level");
			var ti = World.Info(target);
			long cost = (long)ti.Value * eat.Count;
			if (p.Coins < cost) return ServerError("Out Of Coins", "You need " + cost + " coins to sacrifice these cards");
			p.Coins -= cost;
			int oldLevel = target.Level, oldSkill = target.SkillLevel;
			foreach (var c in eat)
			{
				var i = World.Info(c);
				int xp = World.IsXpCard(c) ? 200 << (i.Stage - 1) : i.Value / 2 + c.Level * 10;
				if (i.Element == ti.Element) xp += xp / 2;
				target.Xp += xp;
				if (World.EW(c.CardId) == World.EW(target.CardId) && target.SkillLevel < 10) target.SkillLevel++;
			}
			while (target.Level < World.MaxLevel(target) && target.Xp >= World.XpNeeded(target)) { target.Xp -= World.XpNeeded(target); target.Level++; }
			bool max = target.Level >= World.MaxLevel(target);
			if (max) target.Xp = 0;
			w.RemoveCards(p, eat);
			return Ok(("new_atk", "" + World.CardAtk(target)), ("new_def", "" + World.CardDef(target)), ("new_cur_xp", "" + target.Xp),
				("new_needed_xp", "" + World.XpNeeded(target)), ("card_value", "" + ti.Value), ("new_level", max ? "max" : "" + target.Level),
				("new_skill_lvl", "" + target.SkillLevel), ("is_level_up", target.Level > oldLevel ? "true" : "false"),
				("info", "Level " + oldLevel + " to " + target.Level), ("new_coins", "" + p.Coins),
				("is_skill_level_up", target.SkillLevel > oldSkill ? "true" : "false"));
		});

		// ---- sell (_SellEternalViewCards) ----
		On(app, w, "/secure_api/cards/sell/v1/getsellcards.php", (r, p) =>
		{
			var cards = w.CardsOf(p).ToList();
			return cards.Count == 0 ? Err("no_cards") : Ok(("cards", Rows(cards)), ("other", Obj(("coins", "" + p.Coins))));
		});
		On(app, w, "/secure_api/cards/sell/v1/sellcards.php", (r, p) =>
		{
			var cards = w.OwnCards(p, r["card_sell_ids"]);
			if (cards == null || cards.Count == 0 || cards.Count > 20) return Err("invaild_card_ids");
			if (cards.Any(c => c.Locked || c.Uid == p.RepCardUid)) return Err("failed_sell");
			long gain = cards.Sum(c => (long)SellPrice.GetValueOrDefault(World.Info(c).Rarity, 200));
			w.RemoveCards(p, cards);
			p.Coins += gain;
			return Ok(("coins", "" + p.Coins), ("gain_coins", "" + gain));
		});

		// ---- manage (_ManageViewCards, _ManageShowCard) ----
		On(app, w, "/secure_api/cards/manage/v1/vieweternals.php", (r, p) =>
		{
			var cards = w.CardsOf(p).ToList();
			int slots = w.Ext(p).MaxSlots;
			return cards.Count == 0 ? Err("no_cards") : (JsonNode)Arr(cards, c => World.CardRow(c).With(("max_slots", slots)));
		});
		On(app, w, "/secure_api/cards/manage/action_lock_card.php", (r, p) =>
		{
			var c = w.FindCard(p, r.Int("card_uid"));
			if (c == null) return Err("invaild_card");
			c.Locked = true;
			return Ok();
		});
		On(app, w, "/secure_api/cards/manage/action_unlock_card.php", (r, p) =>
		{
			var c = w.FindCard(p, r.Int("card_uid"));
			if (c == null) return Err("invaild_card");
			if (c.Uid == p.RepCardUid) return Err("selected_showcase");
			c.Locked = false;
			return Ok();
		});
		On(app, w, "/secure_api/cards/manage/action_make_rep_card.php", (r, p) =>
		{
			var c = w.FindCard(p, r.Int("card_uid"));
			if (c == null) return Err("invaild_card");
			p.RepCardUid = c.Uid;
			c.Locked = true;
			return Ok(("card_path", c.CardId));
		});

		// ---- hall of eternals (ViewHallEternal) ----
		On(app, w, "/secure_api/cards/hall/v1/getcardshall.php", (r, p) =>
			Ok(("cards", Arr(w.Ext(p).Seen.OrderBy(s => s), id => Obj(("card_id", id), ("stage", "" + World.Catalogue[id].Stage))))));
	}

	/// <summary>An XP card goes up a stage by eating one more of the same card.</summary>
	static (bool, string) UpgradeCheck(World w, World.Player p, OwnedCard c)
	{
		int stage = World.Info(c).Stage;
		int have = w.CardsOf(p).Count(o => o != c && o.CardId == c.CardId && !o.Locked);
		if (stage >= 4) return (false, "This card is already at its last stage");
		return (have >= 1, $"1x {World.Info(c).Name} (stage {stage}), unprotected\\nYou have: {have}");
	}
}
