// Stand-in for the game's server: missions (_MissionChoose, _MissionHero, _MissionBoss), MP missions
// (_MpChoose, _MpPlay), stat points (_PointsAssign) and the energy-jar use.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class MissionsApi
{
	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/themission/view_missions.php", (r, p) =>
		{
			var e = w.Ext(p);
			return Arr(Enumerable.Range(1, World.MissionCount), m => Obj(("mission_num", m), ("mission_pro", e.MissionPro[m]),
				("isCom", m < e.MissionCurrent), ("isCurrent", m == e.MissionCurrent), ("attacks", e.MissionAttacks[m])));
		});

		On(app, w, "/secure_api/themission/perform/perform_mission.php", (r, p) =>
		{
			var e = w.Ext(p);
			int m = r.Int("mission");
			if (m < 1 || m > World.MissionCount || m > e.MissionCurrent || m % 10 == 0) return Err("no_access");
			int world = World.MissionWorld(m);
			int cost = World.MissionEnergy[world - 1];
			if (p.Energy < cost) return Err("error_energy");
			p.Energy -= cost;
			int up = World.GainXp(p, 6 + world);
			e.MissionAttacks[m]++;
			e.MissionPro[m] = Math.Min(100, e.MissionPro[m] + World.MissionStep[world - 1]);
			if (m == e.MissionCurrent && e.MissionPro[m] >= 100) e.MissionCurrent++;
			string drop = "none";
			switch (r.Int("dx"))
			{
				case 1: p.Sb += 10 * world; drop = "sb"; break;
				case 2: drop = w.GiveCard(p, w.RandomCardId("c")).CardId; break;
				case 3: p.Mp = Math.Min(p.MaxMp, p.Mp + 1); drop = "mp"; break;
			}
			return Ok(("time_lvl", up), ("pro", "" + e.MissionPro[m]), ("drop", drop), ("energy", "" + p.Energy));
		});

		On(app, w, "/secure_api/themission/view_friends_boss.php", (r, p) =>
		{
			int world = Math.Clamp(r.Int("world"), 1, 8);
			var rep = w.RepCard(p);
			var friends = p.Friends.Select(w.FindPlayer).Where(f => f != null && w.RepCard(f) != null).Select(f =>
			{
				var c = w.RepCard(f);
				return (JsonNode)Obj(("name", f.Name), ("atk", "" + World.CardAtk(c)), ("player_rep_img", c.CardId), ("player_card_img", c.CardId),
					("friend_id", "" + f.Id));
			});
			return new JsonArray(Obj(("friends", Arr(friends)), ("own", Obj(("own_card", rep?.CardId ?? "none"),
				("own_atk", "" + (rep != null ? World.CardAtk(rep) : 0)), ("boss_hp", "" + BossHp(world))))));
		});

		On(app, w, "/secure_api/themission/do_boss.php", (r, p) =>
		{
			var e = w.Ext(p);
			int m = r.Int("mission");
			if (m < 10 || m > World.MissionCount || m % 10 != 0 || m > e.MissionCurrent) return Err("no_access");
			int world = World.MissionWorld(m);
			if (p.Energy < World.BossEnergy(world)) return Err("error_energy");
			p.Energy -= World.BossEnergy(world);
			e.MissionAttacks[m]++;
			e.MissionPro[m] = 100;
			if (m == e.MissionCurrent) e.MissionCurrent = Math.Min(World.MissionCount + 1, m + 1);
			int coins = 1000 * world, sb = 50 * world;
			p.Coins += coins; p.Sb += sb;
			if (r.Int("dx") == 1) w.AddItem(p, "102", 1); else if (r.Int("dx") == 2) w.AddItem(p, "103", 1);
			return Ok(("coins", "" + coins), ("sb", "" + sb), ("time_lvl", World.GainXp(p, 20 * world)));
		});

		// ---- MP missions ----
		On(app, w, "/secure_api/themission/view_mp.php", (r, p) =>
		{
			var e = w.Ext(p);
			return Arr(Enumerable.Range(1, World.MpStages), s => Obj(("mission_num", 9990 + s), ("mission_pro", e.MpPro[s]),
				("isCom", s < e.MpCurrent), ("isCurrent", s == e.MpCurrent), ("attacks", e.MpAttacks[s])));
		});
		On(app, w, "/secure_api/themission/do_mp.php", (r, p) =>
		{
			var e = w.Ext(p);
			int s = r.Int("mission");
			if (s > 9990) s -= 9990;
			if (s < 1 || s > World.MpStages || s > e.MpCurrent) return Err("no_access");
			if (p.Mp >= p.MaxMp) return Err("error_mp");
			if (p.Energy < World.MpEnergy[s - 1]) return Err("error_energy");
			p.Energy -= World.MpEnergy[s - 1];
			p.Mp = Math.Min(p.MaxMp, p.Mp + World.MpGain[s - 1]);
			e.MpAttacks[s]++;
			e.MpPro[s] = Math.Min(100, e.MpPro[s] + World.MpStep[s - 1]);
			if (s == e.MpCurrent && e.MpPro[s] >= 100 && e.MpCurrent < World.MpStages) e.MpCurrent++;
			int up = World.GainXp(p, 3 + s);
			return Ok(("time_lvl", up), ("full", p.Mp >= p.MaxMp ? "1" : "0"), ("mp", "" + p.Mp));
		});

		// ---- stat points: en = max energy, pc = party cost ----
		JsonObject Points(World.Player p) => Ok(("points", p.StatPoints), ("pc", w.Ext(p).PartyCost), ("en", p.MaxEnergy));
		On(app, w, "/secure_api/themission/view_points.php", (r, p) => Points(p));
		On(app, w, "/secure_api/themission/do_points.php", (r, p) =>
		{
			int en = r.Int("en"), pc = r.Int("pc");
			if (en < 0 || pc < 0) return Err("no_access");
			if (en + pc > p.StatPoints) return ServerError("No Points", "You do not have enough points to assign");
			p.StatPoints -= en + pc;
			p.MaxEnergy += en;
			w.Ext(p).PartyCost += pc;
			return Points(p);
		});

		// ---- energy jars (the energy-restore popup) ----
		On(app, w, "/secure_api/themission/mission_item_use.php", (r, p) =>
		{
			string item = r["item"];
			int restore = World.JarRefill(p, item);
			if (restore < 0) return Err("no_access");
			if (!World.TakeItem(p, item, 1)) return Err("no_item");
			p.Energy = Math.Min(p.MaxEnergy, p.Energy + restore);
			return Ok(("msg", World.ItemName(item) + " used, energy is now " + p.Energy + "/" + p.MaxEnergy), ("energy", "" + p.Energy),
				("max_energy", "" + p.MaxEnergy));
		});
	}

	/// <summary>The mission boss's HP: beatable with the player's card and two friends' cards in world 1.</summary>
	public static int BossHp(int world) => 450 * world;
}
