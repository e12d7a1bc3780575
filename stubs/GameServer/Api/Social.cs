// Stand-in for the game's server: the friends paths (lists, requests, search) and the faction paths (info,
// rename, history, list and join, members and their roles, recruiting, join requests, invites, line-up).
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class SocialApi
{
	const string F = "/secure_api/friends/", G = "/secure_api/guild/";

	public static void Map(WebApplication app, World w)
	{
		// ---- friends ----
		On(app, w, F + "viewfriends.php", (r, p) => List(w, p.Friends.Select(w.FindPlayer), "no_friends"));
		On(app, w, F + "viewfriendrequests.php", (r, p) => List(w, w.FriendRequests.Where(q => q.To == p.Id).Select(q => w.FindPlayer(q.From)), "no_requests"));
		On(app, w, F + "viewsentrequests.php", (r, p) => List(w, w.FriendRequests.Where(q => q.From == p.Id).Select(q => w.FindPlayer(q.To)), "no_sent_requests"));
		On(app, w, F + "searchuser.php", (r, p) =>
		{
			string s = r["search"].Trim();
			IEnumerable<World.Player> l = w.Players.Values.Where(o => o != p && o.Name.Length > 0);
			if (r["type"] == "suggest") l = l.Where(o => !p.Friends.Contains(o.Id)).Take(10);
			else if (s.Length < 3) return Err("search_short");
			else l = l.Where(o => o.Name.Contains(s, StringComparison.OrdinalIgnoreCase));
			var res = l.Select(o => (JsonNode)UserRow(w, o).With(("isFriend", T(p.Friends.Contains(o.Id))),
				("isGotRequest", T(w.FriendRequests.Contains((o.Id, p.Id)))), ("isSentRequest", T(w.FriendRequests.Contains((p.Id, o.Id)))))).ToList();
			return res.Count == 0 ? Err("no_search") : Arr(res);
		});
		On(app, w, F + "action/sendrequest.php", (r, p) =>
		{
			var o = w.FindPlayer(r.Int("otherid"));
			if (o == null || o == p) return Err("no_access");
			if (p.Friends.Contains(o.Id)) return Err("already_friends");
			if (w.FriendRequests.Contains((p.Id, o.Id))) return Err("already_sent");
			if (w.FriendRequests.Contains((o.Id, p.Id))) return Befriend(w, p, o);
			if (p.Friends.Count >= w.MaxFriends) return Err("friend_limit_error");
			w.FriendRequests.Add((p.Id, o.Id));
			return Ok();
		});
		On(app, w, F + "action/acceptrequest.php", (r, p) =>
		{
			var o = w.FindPlayer(r.Int("otherid"));
			if (o == null) return Err("no_access");
			if (p.Friends.Contains(o.Id)) { w.FriendRequests.Remove((o.Id, p.Id)); return Err("already_friends"); }
			if (!w.FriendRequests.Contains((o.Id, p.Id))) return Err("no_access");
			return Befriend(w, p, o);
		});
		On(app, w, F + "action/cancelrequest.php", (r, p) => w.FriendRequests.Remove((r.Int("otherid"), p.Id)) ? Ok() : Err("no_access"));
		On(app, w, F + "action/cancelsentrequest.php", (r, p) => w.FriendRequests.Remove((p.Id, r.Int("otherid"))) ? Ok() : Err("no_access"));
		On(app, w, F + "action/deletefriend.php", (r, p) =>
		{
			var o = w.FindPlayer(r.Int("otherid"));
			if (o == null || !p.Friends.Remove(o.Id)) return Err("no_access");
			o.Friends.Remove(p.Id);
			return Ok();
		});

		// ---- own faction ----
		On(app, w, G + "guild_view.php", (r, p) =>
		{
			var g = w.GuildOf(p);
			if (g == null) return Err("no_guild");
			var leader = w.MembersOf(g).FirstOrDefault(m => g.Roles[m.Id] == "leader");
			return Ok(("name", g.Name), ("members", g.Roles.Count + "/" + g.MaxMembers), ("fp", "" + g.Fp), ("win_lose", g.Wins + "/" + g.Losses),
				("icon_id", "" + g.IconId), ("faction_data", $"Leader: {leader?.Name ?? "-"}\nMembers: {g.Roles.Count}/{g.MaxMembers}\nFP: {g.Fp}\nWin/Lose: {g.Wins}/{g.Losses}\n{g.Info}"));
		});
		On(app, w, G + "guild_rename.php", (r, p) =>
		{
			var g = w.GuildOf(p);
			if (g == null) return Err("no_guild");
			string name = r["name"].Trim();
			if (g.Roles[p.Id] != "leader") return ServerError("Rename", "Only the faction leader can change the name");
			if (name.Length < 3 || name.Length > 20) return ServerError("Rename", "The name must have 3 to 20 characters");
			if (w.Guilds.Values.Any(x => x != g && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) return ServerError("Rename", "This name is already taken");
			if (p.Gems < 1000) return ServerError("Not enough gems", "You need 1000 gems to change the name");
			p.Gems -= 1000;
			g.Name = name;
			return Ok(("name", name));
		});
		On(app, w, G + "guild_view_battlehistory.php", (r, p) =>
		{
			var g = w.GuildOf(p);
			if (g == null) return Err("no_guild");
			return Ok(("list_history", Arr(g.History.Select(h => (JsonNode)Obj(("guildName", h.Against), ("guildPoints", "" + h.Points),
				("guildTime", h.Time.ToString("yyyy-MM-dd HH:mm")), ("info", h.Info))))));
		});

		// ---- faction list and join requests ----
		On(app, w, G + "list_of_guilds.php", (r, p) =>
		{
			string s = r["search"].Trim();
			IEnumerable<World.Guild> l = w.Guilds.Values;
			if (r["type"] != "suggest")
			{
				if (s.Length < 3) return Err("search_short");
				l = l.Where(g => g.Name.Contains(s, StringComparison.OrdinalIgnoreCase));
			}
			var res = l.Select(g => (JsonNode)Obj(("id", g.Id), ("name", g.Name), ("members", g.Roles.Count + "/" + g.MaxMembers),
				("icon_id", "" + g.IconId), ("isSent", T(g.JoinRequests.Contains(p.Id))))).ToList();
			return res.Count == 0 ? Err("no_guilds") : Arr(res);
		});
		On(app, w, G + "send_join_guild_request.php", (r, p) =>
		{
			if (!w.Guilds.TryGetValue(r["guildid"], out var g)) return Err("no_access");
			if (w.GuildOf(p) != null) return Err("already_in_guild");
			if (g.JoinRequests.Contains(p.Id)) return Err("already_sent_invite");
			if (g.Roles.Count >= g.MaxMembers) return Err("guild_full");
			g.JoinRequests.Add(p.Id);
			return Ok();
		});

		// ---- members ----
		On(app, w, G + "get_power.php", (r, p) => w.GuildOf(p) is { } g ? Ok(("power", g.Roles[p.Id])) : Err("no_guild"));
		On(app, w, G + "guild_members.php", (r, p) =>
		{
			// with guildid: that faction's members (_FactionOtherMembers); without: the player's own
			World.Guild g = r["guildid"].Length > 0 ? w.Guilds.GetValueOrDefault(r["guildid"]) : w.GuildOf(p);
			if (g == null) return Err("no_guild");
			var ms = w.MembersOf(g).OrderByDescending(m => m.Fp).ToList();
			if (ms.Count == 0) return Err("no_members");
			// role: the battle line-up role; rank: the member type, which promote/demote rewrite on the row
			return Arr(ms.Select(m => (JsonNode)Obj(("name", m.Name), ("atk", "" + Atk(w, m)), ("def", "" + Def(w, m)), ("lvl", "" + m.Level),
				("role", Cap(g.Lineup.GetValueOrDefault(m.Id, "sub"))), ("fp", "" + m.Fp), ("lastlogin", "Active"), ("id", "" + m.Id), ("guild_id", g.Id),
				("rank", Cap(g.Roles[m.Id])), ("profile_img", w.RepCardId(m)), ("power", g.Roles[m.Id]))));
		});
		On(app, w, G + "kick_member.php", (r, p) => MemberAction(w, p, r, (g, o, myRole, role) =>
		{
			if (o == p || !(myRole == "leader" || myRole == "officer" && role == "member")) return Err("no_permission");
			w.Leave(g, o);
			return Ok();
		}));
		On(app, w, G + "promote_member.php", (r, p) => MemberAction(w, p, r, (g, o, myRole, role) =>
		{
			if (myRole != "leader" || role != "member") return Err("no_permission");
			if (g.Roles.Values.Count(x => x == "officer") >= g.MaxOfficers) return Err("guild_max_officers");
			g.Roles[o.Id] = "officer";
			return Ok();
		}));
		On(app, w, G + "demote_member.php", (r, p) => MemberAction(w, p, r, (g, o, myRole, role) =>
		{
			if (myRole != "leader" || role != "officer") return Err("no_permission");
			g.Roles[o.Id] = "member";
			return Ok();
		}));

		// ---- recruiting: invites sent by the faction, join requests to it ----
		On(app, w, G + "view_recruit.php", (r, p) =>
		{
			if (Staff(w, p) is not { } g) return Err("no_permission");
			string s = r["search"].Trim();
			var l = w.Players.Values.Where(o => o != p && o.Name.Length > 0 && w.GuildOf(o) == null);
			if (r["type"] != "suggest")
			{
				if (s.Length < 3) return Err("search_short");
				l = l.Where(o => o.Name.Contains(s, StringComparison.OrdinalIgnoreCase));
			}
			var res = l.Select(o => (JsonNode)RecruitRow(w, o, g).With(("request_status", T(g.Invites.Contains(o.Id))))).ToList();
			return res.Count == 0 ? Err("no_users_found") : Arr(res);
		});
		On(app, w, G + "send_guild_invite.php", (r, p) =>
		{
			if (Staff(w, p) is not { } g) return Err("no_permission");
			var o = w.FindPlayer(r.Int("otherid"));
			if (o == null) return Err("no_access");
			if (g.Invites.Contains(o.Id)) return Err("already_sent_invite");
			if (w.GuildOf(o) != null) return ServerError("Invite", o.Name + " is already in a faction");
			g.Invites.Add(o.Id);
			return Ok();
		});
		On(app, w, G + "view_recruit_incoming.php", (r, p) => Staff(w, p) is { } g ? Rows(w, g, g.JoinRequests) : Err("no_permission"));
		On(app, w, G + "view_recruit_outgoing.php", (r, p) => Staff(w, p) is { } g ? Rows(w, g, g.Invites) : Err("no_permission"));
		On(app, w, G + "accept_guild_invite.php", (r, p) =>
		{
			if (Staff(w, p) is not { } g) return Err("no_permission");
			var o = w.FindPlayer(r.Int("otherid"));
			if (o == null || !g.JoinRequests.Contains(o.Id)) return Err("no_access");
			if (w.GuildOf(o) != null) { g.JoinRequests.Remove(o.Id); return Err("already_in_guild"); }
			if (g.Roles.Count >= g.MaxMembers) return Err("guild_full");
			w.Join(g, o);
			return Ok();
		});
		On(app, w, G + "cancel_guild_invite.php", (r, p) =>
		{
			if (Staff(w, p) is not { } g) return Err("no_permission");
			int id = r.Int("otherid");
			return g.JoinRequests.Remove(id) | g.Invites.Remove(id) ? Ok() : Err("no_access");
		});

		// ---- battle line-up ----
		On(app, w, G + "lineup/view_lineup.php", (r, p) =>
		{
			var g = w.GuildOf(p);
			if (g == null) return ServerError("No Faction", "You are not part of any faction", "1");
			return Arr(w.MembersOf(g).Select(m => (JsonNode)Obj(("id", "" + m.Id), ("name", m.Name), ("role", g.Lineup.GetValueOrDefault(m.Id, "sub")),
				("atk", "" + Atk(w, m)), ("def", "" + Def(w, m)))));
		});
		On(app, w, G + "lineup/lineup_save.php", (r, p) =>
		{
			var g = w.GuildOf(p);
			if (g == null) return ServerError("No Faction", "You are not part of any faction", "1");
			if (g.Roles[p.Id] == "member") return ServerError("Line-up", "Only the leader and officers can change the line-up");
			var set = new Dictionary<int, string>();
			foreach (var part in r["data"].Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int k = part.IndexOf('_');
				if (k <= 0 || !int.TryParse(part[..k], out var id) || !g.Roles.ContainsKey(id)) return ServerError("Line-up", "A member in this line-up is not in your faction");
				string role = part[(k + 1)..];
				if (role != "striker" && role != "support" && role != "sub") return ServerError("Line-up", "Unknown role " + role);
				set[id] = role;
			}
			foreach (var kv in set) g.Lineup[kv.Key] = kv.Value;
			return Ok();
		});
	}

	static JsonNode T(bool b) => b ? "true" : "false";
	static string Cap(string s) => s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s[1..];
	static int Atk(World w, World.Player m) => w.CardsOf(m).Select(World.CardAtk).DefaultIfEmpty(0).Max();
	static int Def(World w, World.Player m) => w.CardsOf(m).Select(World.CardDef).DefaultIfEmpty(0).Max();

	static JsonObject UserRow(World w, World.Player o) => Obj(("id", "" + o.Id), ("name", o.Name), ("userLevel", "" + o.Level),
		("element", World.ElementName(o.Element)), ("profile_img", w.RepCardId(o)));

	static JsonNode List(World w, IEnumerable<World.Player> l, string none)
	{
		var res = l.Where(o => o != null).Select(o => (JsonNode)UserRow(w, o)).ToList();
		return res.Count == 0 ? Err(none) : Arr(res);
	}

	static JsonNode Befriend(World w, World.Player p, World.Player o)
	{
		if (p.Friends.Count >= w.MaxFriends || o.Friends.Count >= w.MaxFriends) return Err("friend_limit_error");
		w.FriendRequests.Remove((o.Id, p.Id));
		w.FriendRequests.Remove((p.Id, o.Id));
		p.Friends.Add(o.Id);
		o.Friends.Add(p.Id);
		return Ok();
	}

	/// <summary>The player's faction when they lead it or are an officer.</summary>
	static World.Guild Staff(World w, World.Player p) => w.GuildOf(p) is { } g && g.Roles[p.Id] != "member" ? g : null;

	static JsonObject RecruitRow(World w, World.Player o, World.Guild g) => Obj(("id", "" + o.Id), ("guild_id", g.Id), ("name", o.Name),
		("atk", "" + Atk(w, o)), ("def", "" + Def(w, o)), ("level", "" + o.Level), ("profile_img", w.RepCardId(o)));

	static JsonNode Rows(World w, World.Guild g, IEnumerable<int> ids)
	{
		var res = ids.Select(w.FindPlayer).Where(o => o != null).Select(o => (JsonNode)RecruitRow(w, o, g)).ToList();
		return res.Count == 0 ? Err("no_users_found") : Arr(res);
	}

	/// <summary>Kick, promote, demote: the other member (otherid) of the player's own faction and both roles.</summary>
	static JsonNode MemberAction(World w, World.Player p, Req r, Func<World.Guild, World.Player, string, string, JsonNode> f)
	{
		var g = w.GuildOf(p);
		if (g == null) return Err("no_permission");
		var o = w.FindPlayer(r.Int("otherid"));
		if (o == null || !g.Roles.TryGetValue(o.Id, out var role)) return Err("no_permission");
		return f(g, o, g.Roles[p.Id], role);
	}
}
