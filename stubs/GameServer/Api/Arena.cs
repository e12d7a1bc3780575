// Stand-in for the game's server: the arena paths (home, opponents and fights, teams, spells, collection,
// history, comment, points shop) answered from the world's arena state.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class ArenaApi
{
	const string P = "/secure_api/thearena/";

	public static void Map(WebApplication app, World w)
	{
		On(app, w, P + "getarenadata.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			int secs = w.ArenaWingSecs(a);
			var isnew = Obj(("isnew", a.IsNew ? "1" : "0"), ("spelln", a.IsNew ? "Welcome to the arena! You received the spells: " +
				string.Join(", ", World.StarterSpells.Select(s => s.Replace('_', ' '))) : ""));
			a.IsNew = false;
			long end = Secs(w.ArenaSeasonEnd);
			return Ok(("cards", Arr(w.CardsOf(p).Select(c => (JsonNode)Obj(("uid", "" + c.Uid), ("img", c.CardId), ("atk", "" + World.CardAtk(c)),
					("def", "" + World.CardDef(c)), ("lvl", "" + c.Level), ("stage", "" + World.Info(c).Stage), ("speed", World.Info(c).Speed))))),
				("userinfo", Obj(("wings", a.Wings), ("wingsmax", a.WingsMax), ("rank", "" + Rank(w, p)), ("arena_points", "" + a.Points),
					("win_streak", "" + a.WinStreak), ("season_mmr", "" + a.SeasonMmr), ("time", secs), ("comment", a.Comment),
					("total_wins", "" + a.TotalWins), ("total_losses", "" + a.TotalLosses), ("total_mmr", "" + a.TotalMmr), ("lose_streak", "" + a.LoseStreak))),
				("arenatime", Obj(("delay", w.ArenaSeasonDelay), ("end", end))),
				("arena_rewards", w.ArenaRewards), ("isnew", isnew));
		});

		On(app, w, P + "battle/getopponents.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			a.Key = World.NewToken();
			var others = w.Arena.Keys.Where(id => id != p.Id).Select(w.FindPlayer).Where(o => o != null).ToList();
			return Ok(("battledata", Arr(others.Select(o => (JsonNode)Fighter(w, o, w.Arena[o.Id].Def).With(("status", a.Fought.Contains(o.Id) ? "1" : "0"))))),
				("own_data", new JsonArray(Fighter(w, p, a.Atk.Any(s => s.CardUid != 0) ? a.Atk : a.Def))),
				("rank", RankList(w, s => s.SeasonMmr)), ("rankold", RankList(w, s => s.PrevMmr)), ("ranklifetime", RankList(w, s => s.BestMmr)),
				("keys", a.Key));
		});

		On(app, w, P + "battle/battle_start.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			w.ArenaWingSecs(a);
			var o = w.FindPlayer(r.Int("oid"));
			if (o == null || o == p || !w.Arena.ContainsKey(o.Id)) return ServerError("Arena", "This opponent can't be found, reload the list");
			if (a.Fought.Contains(o.Id)) return ServerError("Arena", "You already fought this opponent, reload the list");
			if (a.Wings <= 0) return ServerError("No Wings", "You have no wings left, wait for them to refill");
			if (a.Wings == a.WingsMax) a.NextWing = DateTime.UtcNow.AddSeconds(1800);
			a.Wings--;
			a.Opponent = o.Id;
			return Ok(("wings", a.Wings));
		});

		On(app, w, P + "battle/battle_reload.php", (r, p) => { var a = w.ArenaOf(p); a.Fought.Clear(); return Ok(); });

		On(app, w, P + "battle/battle_done.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			if (a.Opponent == 0 || "" + a.Opponent != r["oid"] || a.Key != r["key"]) return ServerError("Arena", "This battle is not running any more", "1");
			bool won = r["outcome"] == "wi56";
			int mit = won ? 10 : 0, gem = won ? 2 : 0, ap = won ? 20 : 5, mmr = won ? 15 : -10;
			a.SeasonMmr = Math.Max(0, a.SeasonMmr + mmr); a.BestMmr = Math.Max(a.BestMmr, a.SeasonMmr); a.Points += ap;
			if (won) { a.TotalWins++; a.SeasonWins++; a.WinStreak++; a.LoseStreak = 0; a.TotalMmr += mmr; }
			else { a.TotalLosses++; a.LoseStreak++; a.WinStreak = 0; }
			p.Mithril += mit; p.Gems += gem;
			a.History.Add(new World.ArenaFight(a.Opponent, won, DateTime.UtcNow));
			a.Fought.Add(a.Opponent);
			a.Opponent = 0;
			string info = won ? $"You won! Points +{mmr} (now {a.SeasonMmr})" : $"You lost. Points {mmr} (now {a.SeasonMmr})";
			return Ok(("data", Obj(("mit", "" + mit), ("gem", "" + gem), ("ap", "" + ap), ("info", info), ("win", won ? "1" : "0"))));
		});

		On(app, w, P + "battle/gethistory.php", (r, p) => Ok(("history", Arr(w.ArenaOf(p).History.AsEnumerable().Reverse().Select(h =>
		{
			var o = w.FindPlayer(h.OtherId);
			return (JsonNode)Obj(("user1Name", o?.Name ?? "?"), ("cardimg", o == null ? "none" : w.RepCardId(o)),
				("secs", (long)(DateTime.UtcNow - h.Time).TotalSeconds), ("won", h.Won ? "1" : "0"));
		})))));

		// ---- defense / attack teams ----
		On(app, w, P + "defatk/getdef.php", (r, p) => Ok(("def", Team(w, p, w.ArenaOf(p).Def))));
		On(app, w, P + "defatk/getatk.php", (r, p) => Ok(("atk", Team(w, p, w.ArenaOf(p).Atk))));
		foreach (var (path, atk) in new[] { ("update_def.php", false), ("update_atk.php", true) })
			On(app, w, P + "defatk/" + path, (r, p) =>
			{
				var a = w.ArenaOf(p);
				var team = atk ? a.Atk : a.Def;
				var slot = team.FirstOrDefault(s => "" + s.Slot == r["slot"]);
				if (slot == null) return ServerError("Arena", "Invalid slot");
				int uid = r.Int("carduid");
				if (uid != 0)
				{
					if (w.FindCard(p, uid) == null) return ServerError("Arena", "You do not have this card");
					if (team.Any(s => s != slot && s.CardUid == uid)) return ServerError("Arena", "This card is already set in another slot");
				}
				slot.CardUid = uid;
				return Ok();
			});
		foreach (var (path, atk) in new[] { ("update_spell_def.php", false), ("update_spell_atk.php", true) })
			On(app, w, P + "spells/" + path, (r, p) =>
			{
				var a = w.ArenaOf(p);
				var team = atk ? a.Atk : a.Def;
				var slot = team.FirstOrDefault(s => "" + s.Slot == r["slotdata_id"]);
				int n = r.Int("slot");
				if (slot == null || n < 1 || n > 3) return ServerError("Arena", "Invalid spell slot");
				int uid = r.Int("spell_id");
				if (uid != 0)
				{
					var sp = w.SpellsOf(p).FirstOrDefault(s => s.Uid == uid);
					if (sp == null) return ServerError("Arena", "You do not have this spell");
					if (team.Any(s => s.Spells.Where((x, i) => !(s == slot && i == n - 1)).Any(x => x == uid)))
						return ServerError("Arena", "This spell is already set in this team");
				}
				slot.Spells[n - 1] = uid;
				return Ok();
			});

		// ---- spells ----
		On(app, w, P + "spells/getspells.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			var l = w.SpellsOf(p).ToList();
			return Ok(("spells", Arr(l.Select(s => SpellRow(w, a, s)))), ("slot", Obj(("cur", a.SlotsCur), ("max", a.SlotsMax), ("spell_count", l.Count))));
		});
		On(app, w, P + "spells/getupgradespells.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			return Ok(("spells", Arr(w.SpellsOf(p).Where(s => !w.SpellUsed(a, s.Uid)).Select(s => SpellRow(w, a, s)))));
		});
		On(app, w, P + "spells/addslots.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			if (a.SlotsCur >= a.SlotsMax) return ServerError("Expand Slots", "You already have the max slots");
			if (p.Gems < 50) return ServerError("Not enough gems", "You need 50 gems to add slots");
			p.Gems -= 50;
			a.SlotsCur = Math.Min(a.SlotsMax, a.SlotsCur + 5);
			return Ok(("slot_cur", a.SlotsCur), ("slot_max", a.SlotsMax));
		});
		On(app, w, P + "spells/v1/sell.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			var ids = r["id"].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
			var sp = ids.Select(id => w.SpellsOf(p).FirstOrDefault(s => "" + s.Uid == id.Trim())).ToList();
			if (sp.Count == 0 || sp.Any(s => s == null)) return ServerError("Sell", "Please select spells to sell");
			if (sp.Any(s => w.SpellUsed(a, s.Uid))) return ServerError("Sell", "Spells in use can't be sold");
			int mit = sp.Distinct().Sum(s => World.SpellSellStep(s.SpellId) * s.Level);
			foreach (var s in sp) w.ArenaSpells.Remove(s);
			p.Mithril += mit;
			return Ok(("msg", $"Sold {sp.Distinct().Count()} spells for {mit} mithril"), ("mithril", "" + p.Mithril));
		});
		On(app, w, P + "spells/upgrade_spell.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			var entries = new List<(string Id, string Target)>();
			for (int i = 0; r.Has($"mdata[{i}][spell_id]"); i++) entries.Add((r[$"mdata[{i}][spell_id]"], r[$"mdata[{i}][istarget]"]));
			var target = entries.Where(e => e.Target == "1").Select(e => w.SpellsOf(p).FirstOrDefault(s => "" + s.Uid == e.Id)).FirstOrDefault();
			if (target == null) return ServerError("Upgrade", "Please select the spell to upgrade");
			if (target.Level >= 5) return ServerError("Max", "This spell is already max level");
			var sac = entries.Where(e => e.Target != "1").Select(e => w.SpellsOf(p).FirstOrDefault(s => "" + s.Uid == e.Id)).ToList();
			if (sac.Count == 0 || sac.Any(s => s == null || s == target) || sac.Distinct().Count() != sac.Count)
				return ServerError("Upgrade", "Please add all the spells required before you can upgrade");
			if (sac.Any(s => World.SpellRarity.GetValueOrDefault(s.SpellId) != World.SpellRarity.GetValueOrDefault(target.SpellId)))
				return ServerError("Upgrade", "Please select same rarity spell");
			if (sac.Any(s => w.SpellUsed(a, s.Uid))) return ServerError("Upgrade", "Spells in use can't be consumed");
			foreach (var s in sac) w.ArenaSpells.Remove(s);
			target.Level++;
			return Ok(("level", target.Level));
		});

		On(app, w, P + "collection/getcollection.php", (r, p) => Ok(("collection", Arr(World.SpellRarity.Keys.Select(k => (JsonNode)Obj(("id", k))))),
			("got", Arr(w.SpellsOf(p).Select(s => s.SpellId).Distinct().Select(k => (JsonNode)Obj(("spellimg", k)))))));

		On(app, w, P + "misc/updatecomment.php", (r, p) => { w.ArenaOf(p).Comment = r["comment"]; return Ok(); });

		// ---- points shop ----
		On(app, w, P + "shop/getshop_points.php", (r, p) => Ok(("ap", "" + w.ArenaOf(p).Points), ("shop", Arr(w.ArenaShop.Select(k => (JsonNode)Obj(
			("packid", k.PackId), ("xname", k.Name), ("xinfo", k.Info), ("item_id", k.ItemId), ("tag", k.Tag), ("price", "" + k.Price)))))));
		On(app, w, P + "shop/shoppointbuy.php", (r, p) =>
		{
			var a = w.ArenaOf(p);
			var k = w.ArenaShop.FirstOrDefault(x => x.PackId == r["packid"]);
			if (k == null) return ServerError("Shop", "This pack is not available");
			if (a.Points < k.Price) return ServerError("Not enough points", "You do not have enough arena points");
			a.Points -= k.Price;
			string name = k.Tag == "spell" ? k.ItemId.Replace('_', ' ') : World.ItemName(k.ItemId);
			if (k.Tag == "card") w.GiveCard(p, World.CardIdOr(k.ItemId));
			else if (k.Tag == "spell") w.GiveSpell(p, k.ItemId);
			else w.AddItem(p, k.ItemId, 1);
			return Ok(("data", Obj(("item_id", k.ItemId), ("tag", k.Tag), ("ap", "" + a.Points), ("msg", "You bought " + name))));
		});
	}

	static int Rank(World w, World.Player p) =>
		1 + w.Arena.Count(kv => kv.Key != p.Id && kv.Value.SeasonMmr > w.Arena[p.Id].SeasonMmr);

	static JsonArray RankList(World w, Func<World.ArenaState, int> mmr)
	{
		int i = 0;
		return Arr(w.Arena.OrderByDescending(kv => mmr(kv.Value)).Take(20).Select(kv => w.FindPlayer(kv.Key)).Where(o => o != null).Select(o => (JsonNode)Obj(
			("uid", "" + o.Id), ("uname", o.Name), ("cardimg", w.RepCardId(o)), ("season_mmr", "" + mmr(w.Arena[o.Id])),
			("season_wins", "" + w.Arena[o.Id].SeasonWins), ("rank", "" + ++i))));
	}

	/// <summary>A fighter as the opponents list sends it (uid, name, picture, points and the team with its cards and spells).</summary>
	static JsonObject Fighter(World w, World.Player o, World.ArenaSlot[] team)
	{
		var a = w.Arena[o.Id];
		return Obj(("uid", "" + o.Id), ("uname", o.Name), ("cardimg", w.RepCardId(o)), ("season_mmr", "" + a.SeasonMmr),
			("season_wins", "" + a.SeasonWins), ("comment", a.Comment), ("def", Arr(team.Select(s =>
			{
				var c = s.CardUid == 0 ? null : w.FindCard(o, s.CardUid);
				var spells = s.Spells.Select((uid, i) => (Sp: w.SpellsOf(o).FirstOrDefault(x => x.Uid == uid), N: i + 1)).Where(x => x.Sp != null);
				return (JsonNode)Obj(("slot_number", s.Slot),
					("card", c == null ? new JsonObject() : SlotCard(c).With(("card_uid", "" + c.Uid), ("hp", "" + World.CardDef(c) * 3))),
					("spells", Arr(spells.Select(x => (JsonNode)Obj(("slot_number", x.N), ("spellimg", x.Sp.SpellId), ("lvl", x.Sp.Level), ("spelluid", "" + x.Sp.Uid))))));
			}))));
	}

	static JsonObject SlotCard(OwnedCard c) => Obj(("card_imgid", c.CardId), ("atk", "" + World.CardAtk(c)), ("def", "" + World.CardDef(c)),
		("lvl", "" + c.Level), ("maxlvl", "" + World.MaxLevel(c)), ("speed", World.Info(c).Speed));

	/// <summary>The getdef/getatk rows: every slot with its card (empty object when none) and its three spell slots.</summary>
	static JsonArray Team(World w, World.Player p, World.ArenaSlot[] team) => Arr(team.Select(s =>
	{
		var c = s.CardUid == 0 ? null : w.FindCard(p, s.CardUid);
		if (c == null) s.CardUid = 0;
		return (JsonNode)Obj(("id", "" + s.Slot), ("slot_number", s.Slot), ("card_uid", "" + s.CardUid),
			("card", c == null ? new JsonObject() : SlotCard(c)),
			("spells", Arr(s.Spells.Select((uid, i) =>
			{
				var sp = w.SpellsOf(p).FirstOrDefault(x => x.Uid == uid);
				return (JsonNode)Obj(("id", s.Slot + "_" + (i + 1)), ("slot_number", i + 1), ("_spell_uid", "" + (sp?.Uid ?? 0)),
					("_spellimgid", sp?.SpellId ?? "none"), ("_spelllvl", sp?.Level ?? 1), ("slotdata_id", "" + s.Slot));
			}))));
	}));

	static JsonNode SpellRow(World w, World.ArenaState a, World.ArenaSpellOwned s) =>
		Obj(("id", "" + s.Uid), ("spell_id", s.SpellId), ("level", s.Level), ("used", w.SpellUsed(a, s.Uid) ? "1" : "0"));
}
