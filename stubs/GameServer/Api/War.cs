// Stand-in for the game's server: the faction war (_BattleCheck, _BattleView, _LogBattleDisplay,
// _BattleLogLoad, _NoBattle): view, attack with cards, refill HP, refresh cards, support, log, report, result.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class WarApi
{
	public const int LogPage = 10, RefillMp = 20;

	static JsonObject Unit(World.Warrior u) => Obj(("element", u.Element), ("gender", u.Gender), ("name", u.Name), ("user_role", u.Role),
		("bu_userid", "" + u.Id), ("user_hp", "" + u.Hp), ("user_hp_max", "" + u.HpMax));

	/// <summary>The battle payload: an array whose [0] holds enemy, player, player_cards, player_attackers, enemy_attackers.</summary>
	static JsonArray Payload(World w, World.Player p)
	{
		var war = w.TheWar;
		var me = w.WarUnit(p);
		var e = w.Ext(p);
		var hand = w.WarHand(p);
		var enemy = Obj(("guild_id", war.EnGuildId), ("guild_name", w.Guilds[war.EnGuildId].Name), ("guild_fp", "" + war.EnGuildFp),
			("en_last_attacker", "0"), ("en_combo_attackers", "0"), ("en_combo_supports", "0"), ("en_last_awake", "0"));
		var player = Obj(("support_user_id", "" + war.LastSupportId), ("m_role", me.Role == "attacker" ? "striker" : me.Role),
			("last_attacker_id", "" + war.LastAttackerId), ("last_support_id", "" + war.LastSupportId), ("guild_name", w.Guilds[war.GuildId].Name),
			("guild_fp", "" + war.GuildFp), ("mp", "" + p.Mp), ("atk_combo", "" + war.AtkCombo), ("atk_combo_chance", "0"),
			("support_combo", "" + war.SupportCombo), ("support_combo_chance", "0"),
			("stk_total_atk", "" + hand.Sum(World.CardAtk)), ("stk_total_def", "" + hand.Sum(World.CardDef)),
			("guild_id", war.GuildId), ("battle_id", "" + war.BattleId),
			("battle_end_time", "" + Secs(war.Ends)), ("last_atk_awake", "0"));
		var cards = Arr(hand, c => Obj(("is_used", e.WarUsed.Contains(c.Uid) ? "true" : "false"), ("card_uid", "" + c.Uid),
			("card_atk", "" + World.CardAtk(c)), ("card_def", "" + World.CardDef(c)), ("card_mp_cost", "" + World.Info(c).MpCost),
			("card_imgid", c.CardId)));
		return new JsonArray(Obj(("enemy", enemy), ("player", player), ("player_cards", cards),
			("player_attackers", Arr(war.Allies, u => Unit(u))), ("enemy_attackers", Arr(war.Enemies, u => Unit(u)))));
	}

	/// <summary>What a striker pays for a card, as the card shows it (_BattleCard.SetUp): 3 less than its cost, at least 1.</summary>
	static int StrikerCost(OwnedCard c) => Math.Max(1, World.Info(c).MpCost - 3);

	public static void Map(WebApplication app, World w)
	{
		// a player with no faction has no side in the war
		void OnWar(string path, Func<Req, World.Player, JsonNode> f) => On(app, w, path, (r, p) => w.GuildOf(p) == null ? Err("no_guild") : f(r, p));

		OnWar("/secure_api/thebattle/check_battle.php", (r, p) => w.TheWar.Active ? Ok() : Err("battle_ended"));

		OnWar("/secure_api/thebattle/view_battle_data.php", (r, p) => w.TheWar.Active ? Payload(w, p) : Err("battle_ended"));

		OnWar("/secure_api/thebattle/battle/attack.php", (r, p) =>
		{
			var war = w.TheWar;
			if (!war.Active) return Err("battle_ended");
			var me = w.WarUnit(p);
			var e = w.Ext(p);
			if (me.Role != "attacker") return ServerError("Failed Attack", "You must be a striker to perform this attack");
			if (me.Hp <= 0) return ServerError("No HP", "You have no HP left, recover HP to attack");
			var hand = w.WarHand(p);
			var cards = w.OwnCards(p, r["card_ids"]);
			if (cards == null || cards.Count == 0 || cards.Any(c => !hand.Contains(c) || e.WarUsed.Contains(c.Uid)))
				return ServerError("Select Cards", "Please select cards from your hand that are not used yet");
			int mp = cards.Sum(StrikerCost);
			if (p.Mp < mp) return ServerError("Not Enough MP", "These cards need " + mp + " MP, you have " + p.Mp);
			var target = war.Enemies.FirstOrDefault(x => x.Role == "attacker" && x.Hp > 0);
			if (target == null) return ServerError("Victory", "Every enemy striker is down");
			p.Mp -= mp;
			int dmg = cards.Sum(World.CardAtk);
			target.Hp = Math.Max(0, target.Hp - dmg);
			int back = Math.Min(me.Hp, target.HpMax / 10);
			me.Hp -= back;
			long fp = dmg / 10;
			me.Fp += fp; me.Dmg += dmg; war.GuildFp += fp;
			foreach (var c in cards) e.WarUsed.Add(c.Uid);
			war.LastAttackerId = p.Id; war.AtkCombo++;
			string msg = $"{p.Name} attacked {target.Name} for {dmg} damage" + (target.Hp == 0 ? $", {target.Name} is down" : "");
			w.WarLog(msg);
			if (back > 0) w.WarLog($"{target.Name} struck back at {p.Name} for {back} damage");
			return Ok(("msg", msg), ("fp", "" + fp), ("damage", "" + dmg), ("awake", "0"), ("dmg_display", "" + dmg),
				("attacked", new JsonArray(Obj(("uid", "" + target.Id), ("dmg", "" + dmg)))), ("awaken_cards", new JsonArray()),
				("data", Payload(w, p)));
		});

		OnWar("/secure_api/thebattle/do_refill_hp.php", (r, p) =>
		{
			if (!w.TheWar.Active) return Err("battle_ended");
			var me = w.WarUnit(p);
			if (p.Mp < RefillMp) return ServerError("Not Enough MP", "Recovering HP needs " + RefillMp + " MP, you have " + p.Mp);
			p.Mp -= RefillMp;
			me.Hp = me.HpMax;
			w.WarLog(p.Name + " recovered HP");
			return Ok(("hp", "" + me.Hp), ("mp", "" + p.Mp));
		});

		OnWar("/secure_api/thebattle/do_refresh_cards.php", (r, p) =>
		{
			if (!w.TheWar.Active) return Err("battle_ended");
			w.Ext(p).WarUsed.Clear();
			return Ok();
		});

		OnWar("/secure_api/thebattle/action_support.php", (r, p) =>
		{
			var war = w.TheWar;
			if (!war.Active) return Err("battle_ended");
			var me = w.WarUnit(p);
			if (me.Role != "support") return ServerError("Failed Support", "You must be a support to perform this action");
			var ally = war.Allies.Where(a => a.Hp < a.HpMax).OrderBy(a => a.Hp * 100 / a.HpMax).FirstOrDefault() ?? me;
			ally.Hp = Math.Min(ally.HpMax, ally.Hp + ally.HpMax / 10);
			me.Supports++; me.Fp += 10; war.GuildFp += 10;
			war.LastSupportId = p.Id; war.SupportCombo++;
			string msg = $"{p.Name} supported {ally.Name}, HP {ally.Hp}/{ally.HpMax}";
			w.WarLog(msg);
			return Ok(("data", msg), ("data_view", Payload(w, p)));
		});

		On(app, w, "/secure_api/thebattle/view_log.php", (r, p) =>
		{
			var log = w.TheWar.Log;
			int max = Math.Max(1, (log.Count + LogPage - 1) / LogPage);
			int page = Math.Clamp(r.Int("page"), 1, max);
			return Ok(("data", string.Join("\n", log.Skip((page - 1) * LogPage).Take(LogPage))), ("page", page),
				("page_num", page + "/" + max), ("max_pages", max));
		});

		OnWar("/secure_api/thebattle/report/view_battle_report.php", (r, p) =>
		{
			w.WarUnit(p);
			int rank = 1;
			return Arr(w.TheWar.Allies.OrderByDescending(a => a.Fp).ToList(), a =>
			{
				var pl = w.FindPlayer(a.Id);
				string img = pl != null ? w.RepCardId(pl) : World.Catalogue.Keys.First();
				return Obj(("img_path", img), ("name", a.Name), ("rank", "" + rank++), ("mp", "" + (pl?.Mp ?? 0)), ("fp", "" + a.Fp),
					("atk", "" + a.Dmg), ("sups", "" + a.Supports));
			});
		});

		On(app, w, "/secure_api/thebattle/view_win_lose.php", (r, p) =>
		{
			var war = w.TheWar;
			const string times = "Battles start at 02:00, 05:00, 17:00 and 23:00";
			// a faction that has fought no war yet has no result to show
			if (war.LastWon == "") return Err("no_battle", ("is_cot", "0"), ("server_time", DateTime.UtcNow.ToString("HH:mm:ss")), ("times", times));
			// while a war is on, the next one is the one after it
			return Ok(("won", war.LastWon), ("player", war.LastPlayer), ("enemy", war.LastEnemy), ("next_battle", "" + Secs(war.Ends.AddSeconds(war.NextAfter))),
				("reward", war.LastReward), ("server_time", "" + DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
				("server_time_n", DateTime.UtcNow.ToString("HH:mm:ss")), ("times", times));
		});
	}
}
