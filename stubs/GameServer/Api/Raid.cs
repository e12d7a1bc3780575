// Stand-in for the game's server: the raid event paths (home with its boss art, boss and aid lists, quests,
// boss fights and rewards, helper invites, personal-rank reward, the normal, special and chest shops).
using System.Globalization;
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class RaidApi
{
	const string P = "/secure_api/events/raid/";

	public static void Map(WebApplication app, World w)
	{
		// the images the raid screens download (boss art, pack logos): blank PNGs
		app.MapGet(P + "art/{name}.png", () => Results.Bytes(World.BlankPng, "image/png"));

		On(app, w, P + "event_home_data.php", (r, p) =>
		{
			if (w.RaidEnded) return Err("lock_ended");
			var art = w.RaidArt.Select(n => (JsonNode)Obj(("name", n), ("url", P + "art/" + n + ".png")));
			return Ok(("timeLeft", "" + Secs(w.RaidActive ? w.RaidEnds : w.RaidEnds.AddDays(w.RaidClaimDays))),
				("lock", w.RaidLock || !w.RaidActive ? "1" : "0"), ("active", w.RaidActive ? "1" : "0"),
				("personal_data", Ranks(w, p, w.Raid.ToDictionary(kv => kv.Key, kv => kv.Value.Damage))),
				("faction_data", GuildRanks(w, p)),
				("scout_data", Ranks(w, p, w.Raid.ToDictionary(kv => kv.Key, kv => (long)kv.Value.Scouted))),
				("prize_scout", w.RaidPrizeScout), ("prize_faction", w.RaidPrizeFaction), ("prize_personal", w.RaidPrizePersonal),
				("boss_cache", w.RaidBossCache), ("boss_art_list", Arr(art)));
		});

		On(app, w, P + "view_all_bosses.php", (r, p) =>
		{
			var rs = w.RaidOf(p);
			var bosses = w.RaidBosses.Where(b => b.Has(p.Id) && !b.Escaped && !(b.Dead && b.Claimed.Contains(p.Id))).ToList();
			var aid = rs.Aid.Select(a => (A: a, B: w.RaidBosses.FirstOrDefault(b => b.Uid == a.BossUid), F: w.FindPlayer(a.From)))
				.Where(x => x.B != null && x.F != null && !x.B.Dead && !x.B.Escaped).ToList();
			return Ok(("data", bosses.Count == 0 ? Err("no_bosses") : Arr(bosses.Select(b => (JsonNode)Obj(("name", Def(b).Name), ("boss_uid", "" + b.Uid),
					("hp_cur", "" + Math.Max(0, b.Hp)), ("hp_max", "" + b.HpMax), ("own", b.Owner == p.Id ? "1" : "0"), ("boss_id", b.BossId),
					("time", "" + Secs(b.Ends)), ("is_dead", b.Dead ? "1" : "0"), ("form", b.Final ? "1" : "0"))))),
				("aid_data", aid.Count == 0 ? Err("no_invites") : Arr(aid.Select(x => (JsonNode)Obj(("from_id", "" + x.F.Id), ("name", x.F.Name),
					("bossname", Def(x.B).Name), ("boss_id", x.B.BossId), ("boss_uid", "" + x.B.Uid), ("form", x.B.Final ? "1" : "0"))))));
		});

		On(app, w, P + "raid_accept_invite.php", (r, p) =>
		{
			var rs = w.RaidOf(p);
			var inv = rs.Aid.FirstOrDefault(a => "" + a.From == r["f_id"] && "" + a.BossUid == r["b_id"]);
			var b = inv == null ? null : w.RaidBosses.FirstOrDefault(x => x.Uid == inv.BossUid);
			if (inv != null) rs.Aid.Remove(inv);
			if (b == null || b.Dead || b.Escaped) return Err("no_boss");
			if (b.Owner != p.Id) b.Helpers.Add(p.Id);
			return Ok(("boss_uid", "" + b.Uid));
		});

		// ---- quests ----
		On(app, w, P + "view_quest_data.php", (r, p) =>
		{
			int n = r.Int("raid_num");
			if (n < 1 || n > 4) return Err("bad_quest");
			return Ok(("pro", "" + w.RaidOf(p).Pro[n]), ("has_boss", w.ActiveOwnBoss(p) != null ? "1" : "0"));
		});

		On(app, w, P + "perform_raid.php", (r, p) =>
		{
			int n = r.Int("raid_num");
			if (n < 1 || n > 4) return Err("no_access");
			if (w.ActiveOwnBoss(p) != null) return Err("has_boss");
			int cost = 2 + n;
			if (p.Energy < cost) return Err("error_energy");
			var rs = w.RaidOf(p);
			p.Energy -= cost;
			int mp = 2 * n, xp = 10 * n, coins = 50 * n, sb = 5;
			p.Coins += coins; p.Sb += sb; p.Mp = Math.Min(p.MaxMp, p.Mp + mp);
			int old = p.Level, up = World.GainXp(p, xp);
			rs.Pro[n] = Math.Min(100, rs.Pro[n] + 10);
			rs.Attacks++;
			var res = Ok(("mp", "" + mp), ("xp", "" + xp), ("coins", "" + coins), ("sb", "" + sb), ("is_lvl_up", up > 0 ? "1" : "0"),
				("info", up > 0 ? "Level up! You are now level " + p.Level : "Enemy defeated"), ("old_lvl", "" + old), ("new_lvl", "" + p.Level),
				("time_lvl", "3"), ("pro", "" + rs.Pro[n]), ("boss", "0"), ("energy", "" + p.Energy));
			if (rs.Attacks % w.RaidBossEvery == 0)
			{
				var b = w.SpawnRaidBoss(p, "boss" + n);
				rs.Scouted++;
				res.With(("boss", "1"), ("boss_uid", "" + b.Uid), ("boss_num", b.BossId), ("boss_jars", "A " + World.RaidBossDefs[b.BossId].Name + " appeared!"));
			}
			return res;
		});

		// ---- boss fights ----
		On(app, w, P + "view_boss_raid.php", (r, p) =>
		{
			var b = Boss(w, r);
			if (b == null || !b.Has(p.Id)) return Err("no_boss");
			return Ok(("data", BossView(w, p, b)));
		});

		On(app, w, P + "perform_attack_boss.php", (r, p) =>
		{
			var b = Boss(w, r);
			if (b == null || !b.Has(p.Id)) return Err("no_boss_found");
			int en = r.Int("en_id");
			if (en != 20 && en != 40 && en != 60) return Err("no_access");
			var other = Obj(("was_attacked", "0"), ("boss_escape", b.Escaped ? "1" : "0"), ("boss_dead", b.Dead ? "1" : "0"),
				("cards_used", new JsonArray()), ("damage_done", "0"), ("boss_killed", "0"), ("cur_hp", "" + Math.Max(0, b.Hp)));
			// cur_hp is the HP the battle starts from: the cards' hits are then taken off it on screen
			if (!b.Dead && !b.Escaped)
			{
				var deck = w.DeckCards(p, r.Int("deck"));
				if (deck.Count == 0) return Err("no_deck");
				if (p.Energy < en) return Err("error_energy");
				p.Energy -= en;
				var used = deck.Select(c => (C: c, Dps: (long)World.CardAtk(c) * en / 20 * (World.IsHunter(c.CardId) ? 2 : 1))).ToList();
				long dmg = Math.Min(b.Hp, BattleDamage(used.Select(x => x.Dps))), before = b.Hp;
				b.Hp -= dmg;
				b.Dmg[p.Id] = b.Dmg.GetValueOrDefault(p.Id) + dmg;
				w.RaidOf(p).Damage += dmg;
				other = Obj(("was_attacked", "1"), ("cards_used", Arr(used.Select(x => (JsonNode)Obj(("card_img_id", x.C.CardId),
						("card_rare_type", World.Info(x.C).Rarity), ("card_dps", x.Dps.ToString(CultureInfo.InvariantCulture)), ("is_hunt", World.IsHunter(x.C.CardId) ? "1" : "0"))))),
					("damage_done", "" + dmg), ("boss_killed", b.Dead ? "1" : "0"), ("cur_hp", "" + before), ("boss_escape", "0"), ("boss_dead", b.Dead ? "1" : "0"));
			}
			return Ok(("packed", Obj(("view_data", Obj(("data", BossView(w, p, b)))), ("other_data", other))), ("energy", "" + p.Energy));
		});

		On(app, w, P + "raid_accept_reward_boss.php", (r, p) =>
		{
			var b = Boss(w, r);
			if (b == null || !b.Has(p.Id) || !b.Dead || b.Claimed.Contains(p.Id)) return Err("no_boss_found");
			b.Claimed.Add(p.Id);
			var rs = w.RaidOf(p);
			string card = w.RandomCardId(b.Final ? "hr" : "r");
			int coins = b.Owner == p.Id ? 500 : 200;
			w.AddItem(p, "coins", coins); rs.Keys++; w.GiveCard(p, card); w.AddItem(p, "104", 1);
			var rewards = new JsonArray(
				Obj(("name", coins + " Coins"), ("item_id", coins + "_coins"), ("tag", "coins"), ("is_key", "0"), ("am", "" + coins)),
				Obj(("name", "Raid Key"), ("item_id", "key"), ("tag", "item"), ("is_key", "1"), ("am", "1")),
				Obj(("name", World.ItemName(card)), ("item_id", card), ("tag", "card"), ("is_key", "0"), ("am", "1")),
				Obj(("name", World.ItemName("104")), ("item_id", "104"), ("tag", "item"), ("is_key", "0"), ("am", "1")));
			// a killed first form is followed by its final form (for the one who found it)
			World.RaidBoss next = null;
			if (!b.Final && b.Owner == p.Id) next = w.SpawnRaidBoss(p, b.BossId + "f");
			return Ok(("rewards_data", rewards), ("is_boss", next != null ? "1" : "0"), ("new_boss_id", next != null ? "" + next.Uid : "0"),
				("boss_id", next != null ? next.BossId : b.BossId), ("boss_jars", next != null ? World.RaidBossDefs[next.BossId].Name + " appeared!" : ""));
		});

		On(app, w, P + "raid_invite.php", (r, p) =>
		{
			var b = w.RaidBosses.FirstOrDefault(x => "" + x.Uid == r["b_id"]);
			if (b == null || b.Dead || b.Escaped || !b.Has(p.Id)) return ServerError("Invite", "This boss is no longer active");
			IEnumerable<World.Player> to = r["type"] == "1"
				? (w.GuildOf(p) is { } g ? w.MembersOf(g) : Enumerable.Empty<World.Player>())
				: w.Players.Values.Where(o => o.Name.Length > 0);
			int n = 0;
			foreach (var o in to.Where(o => o != p && !b.Has(o.Id)).ToList())
			{
				var rs = w.RaidOf(o);
				if (rs.Aid.Any(a => a.BossUid == b.Uid)) continue;
				rs.Aid.Add(new World.RaidInvite(p.Id, b.Uid));
				n++;
			}
			if (n == 0 && r["type"] == "1" && w.GuildOf(p) == null) return ServerError("Invite", "You are not part of any faction");
			return Ok(("msg", $"Invites sent to {n} players"));
		});

		// ---- personal-rank reward ----
		On(app, w, P + "rewards/view_personalrank_reward.php", (r, p) =>
		{
			var rs = w.RaidOf(p);
			if (rs.RankClaimed) return Err("already_claim");
			int rank = PersonalRank(w, p);
			if (rank == 0 || rank > 10) return Err("no_reward");
			return Ok(("data", Obj(("choose_num", "" + ChooseNum(rank)), ("others", "+ " + RankGems(rank) + " gems"), ("rank", "" + rank))),
				("is_claim", "0"), ("cards", Arr(w.RaidRankCards.Select(c => (JsonNode)Obj(("id", c))))));
		});
		On(app, w, P + "rewards/accept_personalrank_reward.php", (r, p) =>
		{
			var rs = w.RaidOf(p);
			if (rs.RankClaimed) return ServerError("Reward", "You already claimed this reward");
			int rank = PersonalRank(w, p);
			if (rank == 0 || rank > 10) return ServerError("Reward", "You have no reward to claim");
			var picks = r["dataz"].Split('#', StringSplitOptions.RemoveEmptyEntries).Where(x => x != "none").ToList();
			if (picks.Count > ChooseNum(rank) || picks.Any(x => !w.RaidRankCards.Contains(x))) return ServerError("Reward", "Please select the cards again");
			foreach (var c in picks) w.AddGift(p, c, 1, "Raid Event", w.GiveCard(null, c));
			w.AddGift(p, "gems", RankGems(rank), "Raid Event");
			rs.RankClaimed = true;
			return Ok();
		});

		// ---- shops ----
		On(app, w, P + "shop/view_shop_normal.php", (r, p) => Ok(("data", Obj(("image_cache", "1"), ("pack_logo_url", P + "art/raid_pack.png"),
			("item_img_version", "raid_pack_1"), ("item_price", "" + w.RaidPackPrice), ("item_info", "Three cards, rare and above"),
			("item_id", "raidpack"), ("item_name", "Raid Pack")))));
		On(app, w, P + "shop/buy_shop_normal.php", (r, p) =>
		{
			if (r["item_id"] != "raidpack") return ServerError("Shop", "This pack is not available");
			if (p.Gems < w.RaidPackPrice) return ServerError("Not enough gems", "You need " + w.RaidPackPrice + " gems to buy this pack");
			p.Gems -= w.RaidPackPrice;
			var cards = new[] { "r", "r", "hr" }.Select(w.RandomCardId).ToList();
			foreach (var c in cards) w.GiveCard(p, c);
			return Ok(("cards", Arr(cards.Select(c => (JsonNode)Hunt(c)))), ("gems", "" + p.Gems));
		});
		On(app, w, P + "shop/view_shop_mit.php", (r, p) => Ok(("mit", "" + p.Mithril), ("data", Arr(w.RaidMitShop.Select(o => (JsonNode)Hunt(World.CardIdOr(o.CardId)).With(
			("bought", w.RaidOf(p).MitBought.Contains(o.CardId) ? "1" : "0"),
			("price", "" + o.Price)))))));
		On(app, w, P + "shop/buy_shop_mit.php", (r, p) =>
		{
			var o = w.RaidMitShop.FirstOrDefault(x => World.CardIdOr(x.CardId) == r["item_id"]);
			var rs = w.RaidOf(p);
			if (o == null) return ServerError("Shop", "This card is not available");
			if (rs.MitBought.Contains(o.CardId)) return ServerError("Shop", "You already bought this card");
			if (p.Mithril < o.Price) return ServerError("Not enough mithril", "You need " + o.Price + " mithril for this card");
			p.Mithril -= o.Price;
			rs.MitBought.Add(o.CardId);
			string id = World.CardIdOr(o.CardId);
			w.GiveCard(p, id);
			return Ok(("cards", Hunt(id)), ("mit", "" + p.Mithril));
		});
		On(app, w, P + "shop/view_shop_chest.php", (r, p) => Chest(w, p, Ok()));
		On(app, w, P + "shop/open_raid_chest.php", (r, p) =>
		{
			var rs = w.RaidOf(p);
			var left = Enumerable.Range(0, w.RaidChest.Count).Where(i => rs.ChestLeft[i] > 0).ToList();
			if (left.Count == 0) return Chest(w, p, Err("no_cards").With(("msg", "The chest is empty, please reset the chest")));
			if (rs.Keys <= 0) return ServerError("No Keys", "You need a raid key to open the chest, defeat bosses to get keys");
			rs.Keys--;
			int k = left[w.Rng.Next(left.Count)];
			rs.ChestLeft[k]--;
			string id = World.CardIdOr(w.RaidChest[k].CardId);
			w.GiveCard(p, id);
			return Chest(w, p, Ok(("drop_data", Hunt(id))));
		});
		On(app, w, P + "shop/raid_chest_reset.php", (r, p) =>
		{
			w.RaidOf(p).ChestLeft = w.RaidChest.Select(c => c.Stock).ToArray();
			return Ok();
		});
	}

	/// <summary>The damage of the cards as the battle plays it (_RaidBattle.PerformPlayCards): the five strongest take the places,
	/// each round every placed card hits, then the two weakest placed leave and the strongest waiting fill in, until none remain.</summary>
	static long BattleDamage(IEnumerable<long> dps)
	{
		var left = dps.OrderByDescending(d => d).ToList();
		long total = 0;
		while (left.Count > 0)
		{
			int placed = Math.Min(5, left.Count);
			total += left.Take(placed).Sum();
			left.RemoveRange(Math.Max(0, placed - 2), Math.Min(2, placed));
		}
		return total;
	}

	/// <summary>The boss named by b_uid.</summary>
	static World.RaidBoss Boss(World w, Req r) => w.RaidBosses.FirstOrDefault(x => "" + x.Uid == r["b_uid"]);
	static World.RaidBossDef Def(World.RaidBoss b) => World.RaidBossDefs[b.BossId];
	/// <summary>{card_id, is_hunt} of a card the shops and chests show or give.</summary>
	static JsonObject Hunt(string id) => Obj(("card_id", id), ("is_hunt", World.IsHunter(id) ? "1" : "0"));
	static int ChooseNum(int rank) => rank == 1 ? 3 : rank <= 3 ? 2 : 1;
	static int RankGems(int rank) => rank == 1 ? 300 : rank <= 3 ? 200 : 100;

	static int PersonalRank(World w, World.Player p)
	{
		var l = w.Raid.Where(kv => kv.Value.Damage > 0).OrderByDescending(kv => kv.Value.Damage).Select(kv => kv.Key).ToList();
		return l.IndexOf(p.Id) + 1;
	}

	static JsonArray Ranks(World w, World.Player p, Dictionary<int, long> score)
	{
		int i = 0;
		return Arr(score.Where(kv => kv.Value > 0).OrderByDescending(kv => kv.Value).Take(20).Select(kv => (JsonNode)Obj(
			("name", w.FindPlayer(kv.Key)?.Name ?? "?"), ("own", kv.Key == p.Id ? "1" : "0"), ("dps", "" + kv.Value), ("rank", "" + ++i))));
	}

	static JsonArray GuildRanks(World w, World.Player p)
	{
		int i = 0;
		var own = w.GuildOf(p);
		return Arr(w.Guilds.Values.Select(g => (G: g, D: g.Roles.Keys.Sum(id => w.Raid.TryGetValue(id, out var s) ? s.Damage : 0))).Where(x => x.D > 0)
			.OrderByDescending(x => x.D).Select(x => (JsonNode)Obj(("name", x.G.Name), ("own", x.G == own ? "1" : "0"), ("dps", "" + x.D), ("rank", "" + ++i))));
	}

	/// <summary>{boss_data, deck_data} as the boss screen reads them; bossW marks the player's own boss (the battle's loss panel then offers the aid buttons).</summary>
	static JsonObject BossView(World w, World.Player p, World.RaidBoss b)
	{
		int i = 0;
		var d = World.RaidBossDefs[b.BossId];
		var users = b.Dmg.OrderByDescending(kv => kv.Value).Select(kv => (JsonNode)Obj(("name", w.FindPlayer(kv.Key)?.Name ?? "?"), ("rank", "" + ++i), ("dps", "" + kv.Value)));
		var top = b.Dmg.OrderByDescending(kv => kv.Value).Select(kv => w.FindPlayer(kv.Key)?.Name).FirstOrDefault();
		return Obj(("boss_data", Obj(("boss_lvl", "" + d.Level), ("boss_id", b.BossId), ("boss_hp_max", "" + b.HpMax), ("boss_hp_current", "" + Math.Max(0, b.Hp)),
				("endTime", "" + Secs(b.Ends)), ("bossName", d.Name), ("boss_uid", "" + b.Uid), ("form", b.Final ? "1" : "0"),
				("is_dead", b.Dead ? "1" : "0"), ("is_escape", b.Escaped ? "1" : "0"), ("bossW", b.Owner == p.Id ? "1" : "0"), ("list_users", Arr(users)),
				("won_data", Obj(("win_msg", b.Dead ? d.Name + " was defeated! Top damage: " + top : ""))))),
			("deck_data", Arr(Enumerable.Range(1, 4).Select(n =>
			{
				var cards = w.DeckCards(p, n);
				return (JsonNode)Obj(("total_atk", "" + cards.Sum(World.CardAtk)), ("total_def", "" + cards.Sum(World.CardDef)), ("num", "" + n), ("total_cards", "" + cards.Count));
			}))));
	}

	static JsonObject Chest(World w, World.Player p, JsonObject o)
	{
		var rs = w.RaidOf(p);
		return o.With(("data", Arr(w.RaidChest.Select((c, i) => (JsonNode)Hunt(World.CardIdOr(c.CardId)).With(
			("stock_current", "" + (c.Stock - rs.ChestLeft[i])), ("stock_max", "" + c.Stock), ("stock_left", "" + rs.ChestLeft[i]))))),
			("keys", "" + rs.Keys), ("reset", rs.ChestLeft.All(x => x == 0) ? "1" : "0"));
	}
}
