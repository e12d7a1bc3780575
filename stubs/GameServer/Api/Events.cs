// Stand-in for the game's server: the dark dragon paths (home, matchmaking with stones, the boss fight, the
// tomb feed, ranking, shop) and the challenge of time, battle royal and lunar wheel events.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class EventsApi
{
	const string D = "/secure_api/events/darkdragon/", E = "/secure_api/events/";
	static readonly string[] StoneNames = { "sun", "sea", "moon" };

	public static void Map(WebApplication app, World w)
	{
		// ================= dark dragon =================
		On(app, w, D + "dk_home.php", (r, p) => Ok(("settings", Obj(("time_end", "" + Secs(w.DkEnds)), ("time_text", "Event ends in: "),
			("end", w.DkEnded || Secs(w.DkEnds) == 0 ? "1" : "0"), ("endinfo", "The Dark Dragon event has ended, rewards were sent to your giftbox")))));

		On(app, w, D + "dk_check_match.php", (r, p) => Match(w, p));
		On(app, w, D + "dk_add.php", (r, p) =>
		{
			var m = w.DkCurrentMatch;
			string stone = r["stone"];
			if (r["match_id"] != m.Id) return ServerError("Match", "This match is over, press ok to reload", "0");
			if (!World.DkStones.Contains(stone)) return Err("no_access");
			if (w.DkBossOf(p) != null) return ServerError("Match", "You are already fighting the dragon");
			if (m.Stones.ContainsValue(p.Id)) return ServerError("Match", "You already added a stone to this match");
			if (m.Stones.ContainsKey(stone)) return ServerError("Match", "This stone was already added");
			var it = p.Items.FirstOrDefault(i => i.ItemId == stone && i.Amount > 0);
			if (it == null) return ServerError("No Stone", "You do not have this stone, feed cards in the tomb to make one");
			it.Amount--;
			m.Stones[stone] = p.Id;
			if (World.DkStones.All(m.Stones.ContainsKey))
			{
				w.DkStartBoss(m.Stones.Values.ToArray());
				w.DkCurrentMatch = new World.DkMatch { Id = "m" + w.NextDkMatch++ };
			}
			return Ok();
		});

		On(app, w, D + "boss/dk_loadboss.php", (r, p) =>
		{
			var b = Boss(w, p, r);
			if (b == null) return FightOver;
			return BossData(w, b).With(("settings", Obj(("revive_label", "Revive (" + w.DkReviveGems + " gems)"))),
				("cards", Arr(w.CardsOf(p).Select(c => (JsonNode)Obj(("card_uid", "" + c.Uid), ("card_atk", "" + World.CardAtk(c)), ("card_def", "" + World.CardDef(c)),
					("card_imgid", c.CardId), ("isHunter", World.IsHunter(c.CardId) ? "1" : "0"))))));
		});
		On(app, w, D + "boss/dk_sessionreload.php", (r, p) => Boss(w, p, r) is { } b ? BossData(w, b) : FightOver);
		On(app, w, D + "boss/dk_atkboss.php", (r, p) =>
		{
			var b = Boss(w, p, r);
			if (b == null) return FightOver;
			var me = b.Users.First(u => u.Id == p.Id);
			if (b.Dead) return ServerError("Victory", "Boss has been defeated!", "1");
			if (me.Hp <= 0) return ServerError("Dead", "Please revive to attack!");
			var ids = r["cards"].Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
			if (ids.Count == 0) return ServerError("Error", "Please select a card to attack!");
			if (ids.Count > 5) return ServerError("Max", "Already selected max cards allowed!");
			var cards = ids.Select(id => int.TryParse(id, out var u) ? w.FindCard(p, u) : null).ToList();
			if (cards.Any(c => c == null)) return ServerError("Error", "You do not have one of these cards");
			long dmg = Math.Min(b.Hp, cards.Sum(c => (long)World.CardAtk(c) * (World.IsHunter(c.CardId) ? 2 : 1)));
			b.Hp -= dmg;
			me.Dmg += dmg;
			w.DkDamage[p.Id] = w.DkDamage.GetValueOrDefault(p.Id) + dmg;
			int hit = b.Dead ? 0 : w.DkBossHit;
			me.Hp = Math.Max(0, me.Hp - hit);
			b.LastAtk = $"{p.Name} dealt {dmg} damage" + (b.Dead ? " and defeated the dragon!" : "");
			return BossData(w, b).With(("atk_data", Obj(("user_hp_gain", "0"), ("user_damage", "" + dmg), ("boss_heal", "0"), ("boss_damage", "" + hit),
				("boss_spell", 1 + (int)(dmg % 3)), ("hits", cards.Count))), ("last_atk", b.LastAtk));
		});
		On(app, w, D + "boss/dk_revive.php", (r, p) =>
		{
			var b = Boss(w, p, r);
			if (b == null) return FightOver;
			var me = b.Users.First(u => u.Id == p.Id);
			if (me.Hp > 0) return ServerError("Revive", "You are not dead");
			if (p.Gems < w.DkReviveGems) return ServerError("Not enough gems", "You need " + w.DkReviveGems + " gems to revive");
			p.Gems -= w.DkReviveGems;
			me.Hp = me.HpMax;
			return BossData(w, b);
		});

		// ---- tomb ----
		On(app, w, D + "feed/dk_tombdata.php", (r, p) => Ok(("datax", Tomb(w, p)),
			("settings", Obj(("info1", "Feed cards to the stones: every 100 points makes a fragment, 3 fragments make a stone.")))));
		On(app, w, D + "feed/dk_getcards.php", (r, p) => Ok(("datax", Tomb(w, p)), ("cards", Arr(FeedCards(w, p).Select(c => (JsonNode)Obj(
			("card_uid", "" + c.Uid), ("card_path", c.CardId), ("card_atk", "" + World.CardAtk(c)), ("card_def", "" + World.CardDef(c)),
			("card_lvl", "" + c.Level), ("stage", "" + World.Info(c).Stage), ("pp", "" + FeedPoints(c))))))));
		On(app, w, D + "feed/dk_feedcards.php", (r, p) =>
		{
			int s = Array.IndexOf(StoneNames, r["stone"]);
			if (s < 0) return ServerError("Error", "Please choose a stone");
			var t = w.TombOf(p);
			var ids = r["cards"].Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
			if (ids.Count == 0) return ServerError("Error", "Please add cards");
			if (ids.Count > 20) return ServerError("Error", "You can only select 20 cards");
			var ok = FeedCards(w, p).ToList();
			var cards = ids.Select(id => ok.FirstOrDefault(c => "" + c.Uid == id)).ToList();
			if (cards.Any(c => c == null)) return ServerError("Error", "One of these cards can't be fed (locked or in use)");
			if (t.Tickets <= 0) return ServerError("No Tickets", "You have no stone tickets left, wait for them to refill");
			t.Tickets--;
			int pts = cards.Sum(FeedPoints);
			t.Points[s] += pts;
			int frag = t.Points[s] / 100 - (t.Points[s] - pts) / 100;
			t.Frag[s] += frag;
			w.RemoveCards(p, cards);
			return Ok(("datax", Tomb(w, p)), ("points", "" + pts), ("frag", frag),
				("cards", Arr(cards.Select(c => (JsonNode)Obj(("id", "" + c.Uid), ("imgid", c.CardId))))));
		});
		On(app, w, D + "feed/dk_claim.php", (r, p) =>
		{
			int s = Array.IndexOf(StoneNames, r["stone"]);
			var t = w.TombOf(p);
			if (s < 0) return Err("no_access");
			if (t.Frag[s] < 3) return ServerError("Not enough fragments", "You need 3 fragments to make a stone");
			t.Frag[s] -= 3;
			w.AddGift(p, World.DkStones[s], 1, "Dark Dragon");
			return Ok(("datax", Tomb(w, p)));
		});

		On(app, w, D + "rank/dk_rank.php", (r, p) =>
		{
			int i = 0;
			return Ok(("rankdata", Arr(w.DkDamage.OrderByDescending(kv => kv.Value).Take(20).Select(kv =>
			{
				int rank = ++i;
				return (JsonNode)Obj(("rank", "" + rank), ("name", w.FindPlayer(kv.Key)?.Name ?? "?"), ("dmg", "" + kv.Value),
					("rewards", new JsonArray(Obj(("item_id", "gems"), ("amount", "" + (rank == 1 ? 300 : rank <= 3 ? 150 : 50)), ("tag", "gems")),
						Obj(("item_id", "104"), ("amount", "" + (rank <= 3 ? 2 : 1)), ("tag", "item")))));
			}))));
		});

		On(app, w, D + "shop/dk_shop.php", (r, p) => Ok(("shopdata", DkShop(w)), ("settings", Obj(("info", "Packs of the Dark Dragon: each gives one of the cards shown. You have " + p.Gems + " gems.")))));
		On(app, w, D + "shop/dk_shop_buy.php", (r, p) =>
		{
			var k = w.DkShop.FirstOrDefault(x => x.Id == r["id"]);
			if (k == null) return ServerError("Shop", "This pack is not available");
			if (p.Gems < k.Price) return ServerError("Not enough gems", "You need " + k.Price + " gems for this pack");
			p.Gems -= k.Price;
			string id = World.CardIdOr(k.Cards[w.Rng.Next(k.Cards.Length)]);
			w.GiveCard(p, id);
			return Ok(("cards", new JsonArray(Obj(("cardimg", id), ("hunt", World.IsHunter(id) ? "1" : "0")))), ("shopdata", DkShop(w)),
				("msg", "You got " + World.ItemName(id)), ("title", k.Title), ("gems", "" + p.Gems));
		});

		// ================= challenge of time =================
		On(app, w, E + "cot/view_cotdata.php", (r, p) =>
		{
			var own = w.GuildOf(p);
			var ranked = w.Guilds.Values.OrderByDescending(CotGp).ToList();
			int ownRank = own == null ? 0 : ranked.IndexOf(own) + 1;
			var rewards = ownRank == 0 ? new List<World.CotReward>() : w.CotRewards.Where(x => !w.CotClaimed.Contains((p.Id, x.Id))).ToList();
			var o = Obj(("guildranks", Arr(ranked.Select((g, i) => (JsonNode)Obj(("guildName", g.Name), ("guildId", g.Id), ("guildGp", "" + CotGp(g)),
					("guildFp", "" + g.Fp), ("guildTitleTag", i == 0 ? "Champion" : "Challenger"), ("guildRank", i + 1))))),
				("otherdata", Obj(("timeLeft", "" + Secs(w.CotEnds)), ("eventEnabled", w.CotEnabled ? "1" : "0"), ("eventActive", w.CotActive ? "1" : "0"),
					("rewardText", "Top factions win cards; every member may choose one card per reward."), ("rankTitle", "Challenge of Time"),
					("ownRank", own == null ? "You are not part of any faction" : "Your faction ranked #" + ownRank), ("riseTime", "" + Secs(w.CotRise)),
					("isShowTeams", w.CotShowTeams ? "1" : "0"))),
				("reward_data", Arr(rewards.Select(x => (JsonNode)Obj(("name", x.Name), ("type", x.Type), ("id", x.Id),
					("payload", Arr(x.Cards.Select(c => (JsonNode)Obj(("info", "Choose " + World.ItemName(World.CardIdOr(c))), ("card_id", World.CardIdOr(c)))))))))));
			if (w.CotShowTeams)
				o["teams"] = Arr(ranked.Chunk(2).Where(c => c.Length == 2).Select(c => (JsonNode)Obj(("guild1_name", c[0].Name), ("guild2_name", c[1].Name),
					("guild1_fp", "" + c[0].Fp), ("guild2_fp", "" + c[1].Fp))));
			return o;
		});
		On(app, w, E + "cot/claim_cot_reward.php", (r, p) =>
		{
			var x = w.CotRewards.FirstOrDefault(c => c.Id == r["id"]);
			if (x == null || w.GuildOf(p) == null) return ServerError("Reward", "This reward is not available");
			if (w.CotClaimed.Contains((p.Id, x.Id))) return ServerError("Reward", "You already claimed this reward");
			string card = r["card"];
			if (!x.Cards.Select(World.CardIdOr).Contains(card)) return ServerError("Reward", "Please choose one of the reward cards");
			w.CotClaimed.Add((p.Id, x.Id));
			w.GiveCard(p, card);
			return Ok(("msg", "You received " + World.ItemName(card)));
		});

		// ================= battle royal =================
		On(app, w, E + "battle_royal/view_royal_data.php", (r, p) =>
		{
			var own = w.GuildOf(p);
			var ranked = w.Guilds.Values.OrderByDescending(g => RoyalPts(g)).ToList();
			int ownRank = own == null ? 0 : ranked.IndexOf(own) + 1;
			bool claim = w.RoyalClaimable.Contains(p.Id);
			return Obj(("rank_data", Arr(ranked.Select((g, i) => (JsonNode)Obj(("guild_id", g.Id), ("rank", i + 1), ("guild_name", g.Name),
					("points", "" + RoyalPts(g)), ("own", g == own ? 1 : 0), ("icon_id", g.IconId))))),
				("reward_data", Obj(("reward_info", claim ? "Your reward of the last round: " + w.RoyalRewardGems + " gems" :
					ownRank > 0 ? "You Ranked " + ownRank : "Join a faction to take part"), ("show_claim", claim ? 1 : 0))),
				("event_data", Obj(("msg", "Round ends in: "), ("show_count", 1), ("timeleft", Secs(w.RoyalEnds)),
					("prize_info", "1st: 500 gems, 2nd: 300 gems, 3rd: 100 gems for every member"))));
		});
		On(app, w, E + "battle_royal/claim_royal_rewards.php", (r, p) =>
		{
			if (!w.RoyalClaimable.Remove(p.Id)) return ServerError("Reward", "You have no reward to claim");
			p.Gems += w.RoyalRewardGems;
			return Ok(("msg", "You received " + w.RoyalRewardGems + " gems"));
		});

		// ================= lunar wheel =================
		On(app, w, E + "lunar/lunar_load.php", (r, p) =>
		{
			if (w.LunarEnded || Secs(w.LunarEnds) == 0) return Err("ended");
			return Ok(("items", Arr(w.LunarWheel.Select((x, i) => (JsonNode)Obj(("i_name", x.Name), ("i_slot", i), ("i_info", x.Info), ("i_amount", "" + x.Amount),
					("tag", x.Tag), ("item_id", x.Tag == "card" ? World.CardIdOr(x.ItemId) : x.ItemId))))),
				("info", Obj(("title", "Lunar Festival"), ("spin_delay", "2"), ("help_details", "Each spin costs " + w.LunarCost + " lunar points. Win the item the wheel stops on."))),
				("user_data", Lunar(w, p)));
		});
		On(app, w, E + "lunar/roll.php", (r, p) =>
		{
			if (w.LunarEnded || Secs(w.LunarEnds) == 0) return Err("ended");
			int pts = w.LunarPoints.GetValueOrDefault(p.Id);
			if (pts < w.LunarCost) return ServerError("Not enough points", "You need " + w.LunarCost + " lunar points to spin");
			w.LunarPoints[p.Id] = pts - w.LunarCost;
			int drop = w.LunarFixedDrop >= 0 && w.LunarFixedDrop < w.LunarWheel.Count ? w.LunarFixedDrop : w.Rng.Next(w.LunarWheel.Count);
			var x = w.LunarWheel[drop];
			if (x.Tag == "card") w.GiveCard(p, World.CardIdOr(x.ItemId));
			else w.AddItem(p, x.ItemId, x.Amount);
			return Ok(("drop", drop), ("user_data", Lunar(w, p)));
		});
	}


	static JsonObject FightOver => ServerError("Dark Dragon", "This fight is over, press ok to continue", "1");

	static JsonObject Match(World w, World.Player p)
	{
		var b = w.DkBossOf(p);
		var m = w.DkCurrentMatch;
		return Ok(("stock", Obj(("moon", "" + World.ItemCount(p, "i_moonstone")), ("sea", "" + World.ItemCount(p, "i_seastone")),
				("sun", "" + World.ItemCount(p, "i_sunstone")))),
			("match_id", m.Id), ("has", b != null ? "1" : "0"), ("bossuid", b?.Uid ?? "0"),
			("time_left", "" + Secs(m.Started.AddSeconds(600))),
			("datax", Arr(m.Stones.Select(kv => (JsonNode)Obj(("userid", "" + kv.Value), ("stone", kv.Key))))));
	}

	/// <summary>The fight named by bid, when the player is in it and it has not run out.</summary>
	static World.DkBoss Boss(World w, World.Player p, Req r) =>
		w.DkBosses.FirstOrDefault(b => b.Uid == r["bid"] && b.Users.Any(u => u.Id == p.Id) && (b.Dead || DateTime.UtcNow < b.Ends));

	static JsonObject BossData(World w, World.DkBoss b) => Ok(("boss_data", Obj(("time", "" + Secs(b.Ends)), ("boss_uid", b.Uid), ("boss_hp", "" + Math.Max(0, b.Hp)),
		("boss_hp_max", "" + b.HpMax), ("boss_name", b.Name), ("boss_key", b.Key), ("dead", b.Dead ? "1" : "0"),
		("users", Arr(b.Users.OrderByDescending(u => u.Dmg).Select(u =>
		{
			var pl = w.FindPlayer(u.Id);
			return (JsonNode)Obj(("userid", "" + u.Id), ("hp", "" + u.Hp), ("hp_max", "" + u.HpMax), ("name", pl?.Name ?? "?"), ("dmg", "" + u.Dmg),
				("element", "" + Math.Max(1, pl?.Element ?? 1)));
		}))))));

	static JsonObject Tomb(World w, World.Player p)
	{
		var t = w.TombOf(p);
		return Obj(("sun_frag", "" + t.Frag[0]), ("sun_p", "" + t.Points[0]), ("sea_frag", "" + t.Frag[1]), ("sea_p", "" + t.Points[1]),
			("moon_frag", "" + t.Frag[2]), ("moon_p", "" + t.Points[2]), ("time_left", t.Tickets >= t.TicketsMax ? "0" : "3600"), ("cooldown_time", "3600"),
			("tickets", "" + t.Tickets), ("tickets_max", "" + t.TicketsMax));
	}

	/// <summary>Cards that may be fed: not locked, not the profile card.</summary>
	static IEnumerable<OwnedCard> FeedCards(World w, World.Player p) => w.CardsOf(p).Where(c => !c.Locked && c.Uid != p.RepCardUid);
	static int FeedPoints(OwnedCard c) => World.Info(c).Rarity switch { "uc" => 20, "r" => 35, "hr" => 50, "sr" => 80, "mr" => 120, _ => 10 } * World.Info(c).Stage;

	static JsonArray DkShop(World w) => Arr(w.DkShop.Select(k => (JsonNode)Obj(("title", k.Title), ("info", k.Info), ("price", k.Price + " Gems"), ("id", k.Id),
		("cards", Arr(k.Cards.Select(c => (JsonNode)Obj(("cardimg", World.CardIdOr(c)), ("hunt", World.IsHunter(c) ? "1" : "0"))))))));

	/// <summary>A faction's challenge-of-time and battle-royal points follow its FP.</summary>
	static long CotGp(World.Guild g) => g.Fp / 10;
	static long RoyalPts(World.Guild g) => g.Fp / 5;

	static JsonObject Lunar(World w, World.Player p)
	{
		int pts = w.LunarPoints.GetValueOrDefault(p.Id);
		return Obj(("points", "" + pts), ("btn_text", "Spin (" + w.LunarCost + " points)"), ("time_left", "" + Secs(w.LunarEnds)));
	}
}
