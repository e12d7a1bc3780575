// Stand-in for the game's server: the home screen data, the daily gift, currencies, the tutorial report,
// the web pages (events, forum) and the battle timer.
using System.Text;
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class HomeApi
{
	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/home/get_data.php", (r, p) =>
		{
			var rep = w.RepCard(p);
			var repInfo = rep != null ? World.Info(rep) : null;
			var data = Obj(
				("profile", Obj(("name", p.Name), ("level", "" + p.Level), ("xp", "" + p.Xp), ("xp_next", "" + p.XpNext), ("element", "" + p.Element),
					("coins", "" + p.Coins), ("gems", "" + p.Gems), ("mithril", "" + p.Mithril), ("energy", "" + p.Energy), ("max_energy", "" + p.MaxEnergy))),
				("events", Obj(
					("event_list", Arr(w.HomeEvents.Select(e => (JsonNode)Obj(("e_id", e.Id), ("e_displayname", e.Name), ("e_enable", e.Enable),
						("e_timeleft", "" + Secs(w.EventEnds(e.Id))), ("e_showbtn", e.ShowBtn), ("e_offer", e.Offer))))),
					("event_data", Obj(("is_close_active", w.ClosedEventActive), ("raid_offer", w.RaidOffer))))),
				("settings", Obj(("gifts", "" + p.GiftBox.Count), ("linked", p.Linked ? "1" : "0"),
					("rep_card", Obj(("card_img", rep?.CardId ?? "none"), ("atk", "" + (rep != null ? World.CardAtk(rep) : 0)),
						("def", "" + (rep != null ? World.CardDef(rep) : 0)), ("level", "" + (rep?.Level ?? 1)),
						("level_max", "" + (rep != null ? World.MaxLevel(rep) : 1)), ("rarity", repInfo?.Rarity ?? "c"),
						("element", repInfo?.Element ?? "none"), ("stage", "" + (repInfo?.Stage ?? 1)))))),
				("tutorial", Obj(("list1", Arr(p.Tutorial.Select(t => (JsonNode)t))), ("list2", Arr(p.TutorialOther.Select(t => (JsonNode)t))))),
				("webevent_data", Obj(("show", w.WebEventInfo != null ? "1" : "0"), ("info", w.WebEventInfo ?? ""))),
				("taskdata", Arr(w.HomeTasks.Select(t => (JsonNode)Obj(("title", t.Title), ("scene", t.Scene), ("info", t.Info))))),
				("pp", Arr(w.Promotions.Select(x => (JsonNode)Obj(("name", x.Name), ("info", x.Info), ("action", x.Action),
					("action_url", x.ActionUrl), ("hide", x.Hide), ("img", x.Img))))),
				("dailygift", DailyJson(w, p)),
				("gid", p.GuildId));
			return Ok(("data", Convert.ToBase64String(Encoding.UTF8.GetBytes(data.ToJsonString()))));
		});

		On(app, w, "/secure_api/home/dailyclaim.php", (r, p) =>
		{
			var g = w.DailyGifts.FirstOrDefault(d => d.Day == p.DailyDay);
			if (p.DailyClaimed || g == null) return Ok(("isClaimed", "0"));
			p.DailyClaimed = true;
			if (g.Tag == "card") w.GiveCard(p, g.RewardId); else w.AddItem(p, g.RewardId, g.Amount);
			return Ok(("isClaimed", "1"), ("reward_id", g.RewardId), ("amount", "" + g.Amount));
		});

		On(app, w, "/secure_api/view_currency.php", (r, p) =>
		{
			var o = Ok(("coins", "" + p.Coins), ("gems", "" + p.Gems),
				("mithril", "" + p.Mithril), ("sb", "" + p.Sb), ("energy", "" + p.Energy), ("max_energy", "" + p.MaxEnergy),
				("mp", "" + p.Mp), ("max_mp", "" + p.MaxMp), ("level", "" + p.Level), ("xp", "" + p.Xp), ("xp_next", "" + p.XpNext),
				// the faction battle countdown: seconds until the war ends, or until the next one starts
				("has_guild", w.GuildOf(p) != null ? "1" : "0"), ("battle_active", w.TheWar.Active ? "1" : "0"),
				("battle_time", "" + Secs(w.TheWar.Active ? w.TheWar.Ends : w.TheWar.Ends.AddSeconds(w.TheWar.NextAfter))));
			long boost = Secs(p.BoostUntil);
			return boost > 0 ? o.With(("boost_time", "" + boost), ("boost_name", p.BoostName), ("boost_info", p.BoostInfo), ("boost_item_id", p.BoostItemId)) : o;
		});

		// FastLinks.DoUpdateTutorial(task): the finished task leaves the player's tutorial lists
		On(app, w, "/secure_api/tutorial/update_tutorial.php", (r, p) =>
		{
			var task = r["task"];
			bool had = p.Tutorial.Remove(task) | p.TutorialOther.Remove(task);
			return Ok(("task", task), ("removed", had ? "1" : "0"));
		});

		// the in-app browser's pages (FWebEvent, HomeSceneInit)
		Open(app, w, "/secure_api/webevents/index.php", r => Page(w, r, "Events", w.HomeEvents.Select(e => $"{e.Name}: {Secs(w.EventEnds(e.Id)) / 3600} hours left")));
		Open(app, w, "/secure_api/forum/index.php", r => Page(w, r, "Forum", w.Guilds.Values.Select(g => $"{g.Name}: {g.Roles.Count} members")));

		// timeloader: "HH|MM:SS" of the server's clock (UTC)
		Open(app, w, "/secure_api/gifting/battletimer.php", r => Results.Text((w.Clock ?? DateTime.UtcNow).ToString("HH'|'mm':'ss"), "text/plain"));
	}

	static IResult Page(World w, Req r, string title, IEnumerable<string> rows)
	{
		var p = w.Auth(r);
		string E(string s) => System.Net.WebUtility.HtmlEncode(s);
		return Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>" +
			$"<p>{(p == null ? "Please log in to see the " + title.ToLowerInvariant() + "." : "Welcome " + E(p.Name))}</p>" +
			$"<ul>{string.Concat(rows.Select(x => "<li>" + E(x) + "</li>"))}</ul></body></html>", "text/html");
	}

	static JsonObject DailyJson(World w, World.Player p) => Obj(("cday", "" + p.DailyDay), ("claim", p.DailyClaimed ? "1" : "0"),
		("giftdata", Arr(w.DailyGifts.Select(d => (JsonNode)Obj(("id", "" + d.Day), ("tag", d.Tag), ("mday", "" + d.Day),
			("reward_id", d.RewardId), ("amount", "" + d.Amount))))));
}
