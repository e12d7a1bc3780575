// Stand-in for the game's server: game config, login, register, guest, character creation, account link,
// password recovery and the profile pages.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class AccountsApi
{
	public static void Map(WebApplication app, World w)
	{
		Open(app, w, "/secure_api/server/gameconfig.php", r => Reply.Json(
			Ok(("serverHost", r.Base), ("gameVersion", w.GameVersion), ("update_url", w.UpdateUrl), ("cs", w.ChatUrl))));

		Open(app, w, "/secure_api/auth/verify.php", r =>
		{
			if (Offline(w, r) is JsonObject off) return Reply.Json(off);
			var p = w.Auth(r);
			if (p == null) return Reply.Invalid();
			return Reply.Json(Obj(("success", "success"), ("data_url", w.UpdateUrl), ("var", "" + w.LatestVersion), ("data_text", ""), ("data_title", ""),
				("userElement", "" + p.Element), ("userName", p.Name)));
		});

		Open(app, w, "/secure_api/auth/authlogin.php", r =>
		{
			var login = r["email"].Trim();
			var p = w.FindByEmail(login) ?? w.FindByName(login);
			if (p == null || p.Password.Length == 0 || p.Password != r["password"]) return Reply.Error("invaild_login");
			return LoginData(w, p, "success");
		});

		Open(app, w, "/secure_api/auth/authguest.php", r =>
		{
			if (Offline(w, r) is JsonObject off) return Reply.Json(off);
			var dev = r["device_id"];
			var p = dev.Length > 0 ? w.Players.Values.FirstOrDefault(x => x.Guest && x.DeviceId == dev) : null;
			if (p == null) { p = w.NewPlayer(); p.Guest = true; p.DeviceId = dev; }
			return LoginData(w, p, "error");
		});

		Open(app, w, "/secure_api/auth/authregister.php", r =>
		{
			string name = r["name"].Trim(), email = r["email"].Trim(), pass = r["password"];
			var bad = CheckName(name) ?? CheckEmailPass(email, pass, r["retypepassword"]);
			if (bad != null) return Reply.Error(bad);
			if (w.FindByEmail(email) != null) return Reply.Error("email_taken");
			if (w.FindByName(name) != null) return Reply.Error("name_taken");
			var p = w.NewPlayer(name);
			p.Email = email; p.Password = pass; p.DeviceId = r["device_id"];
			return Reply.Json(Obj(("success", "reg_success"), ("name", name)));
		});

		On(app, w, "/secure_api/auth/auth_createplayer.php", (r, p) =>
		{
			if (p.Element != 0) return Err("player_already_created");
			if (!int.TryParse(r["selected_element"], out var ele) || ele < 1 || ele > 3)
				return ServerError("Element", "Please select a element");
			var name = r["name"].Trim();
			if (p.Name.Length == 0)
			{
				if (CheckName(name) != null) return ServerError("Invalid Name", "Please enter a valid name, 3-13 letters and numbers");
				if (w.FindByName(name) != null) return ServerError("Name Taken", "This name is taken please enter a new name");
				p.Name = name;
			}
			p.Element = ele;
			p.Gender = r["gender"] == "m" ? "m" : "f";
			StarterKit(w, p);
			return Obj(("success", "success"), ("rep_card", w.RepCardId(p)), ("name", p.Name), ("ele", "" + p.Element), ("gen", p.Gender));
		});

		On(app, w, "/secure_api/auth/authaccountlink.php", (r, p) =>
		{
			string email = r["email"].Trim(), pass = r["password"];
			var bad = CheckEmailPass(email, pass, r["retypepassword"]);
			if (bad != null) return Err(bad);
			if (p.Linked) return ServerError("Account Linked", "This account is already linked");
			if (w.FindByEmail(email) != null) return Err("email_taken");
			p.Email = email; p.Password = pass; p.Guest = false;
			return Obj(("success", "reg_success"));
		});

		// ---- password recovery ----
		Open(app, w, "/secure_api/profile/request_recovery.php", r =>
		{
			var p = w.FindByEmail(r["email"]);
			if (p == null) return Reply.Json(ServerError("Not Found", "There is no account with this email address"));
			var code = w.Rng.Next(100000, 999999).ToString();
			w.RecoveryCodes[code] = p.Id;
			w.LastRecoveryCode = code;
			Console.WriteLine($"(stand-in, no mail) password recovery code for {p.Email}: {code}");
			return Reply.Json(Ok());
		});
		Open(app, w, "/secure_api/profile/code_checker.php", r => Reply.Json(w.RecoveryCodes.ContainsKey(r["code"].Trim()) ? Ok()
			: ServerError("Code Error", "This code is not valid, please try again")));
		Open(app, w, "/secure_api/profile/do_password_reset.php", r =>
		{
			if (!w.RecoveryCodes.TryGetValue(r["code"].Trim(), out var id) || w.FindPlayer(id) is not World.Player p)
				return Reply.Json(ServerError("Code Error", "This code is not valid, please try again"));
			string a = r["pnew"], b = r["pnewagain"];
			if (a.Length < 6 || a.Length > 30) return Reply.Json(ServerError("Password", "Password is too short, min 6 characters long, please try again"));
			if (a != b) return Reply.Json(ServerError("Error", "Entered passwords do not match please try again"));
			p.Password = a;
			w.RecoveryCodes.Remove(r["code"].Trim());
			return Reply.Json(Ok());
		});

		// ---- profiles ----
		On(app, w, "/secure_api/profile/ownprofile.php", (r, p) => Ok(("name", p.Name), ("level", "" + p.Level),
			("element", World.ElementName(p.Element)), ("fp", "" + p.Fp), ("progress", p.Xp + "/" + p.XpNext), ("wins", "" + p.Wins),
			("loses", "" + p.Losses), ("winrate", WinRate(p)), ("rep_card", w.RepCardId(p)),
			("profile_data", $"Level {p.Level} {World.ElementName(p.Element)}\nCoins: {p.Coins}  Gems: {p.Gems}  Mithril: {p.Mithril}\nCards: {w.CardsOf(p).Count()}")));

		On(app, w, "/secure_api/profile/userprofile_popup.php", (r, p) =>
		{
			var o = r.Has("otherid") ? w.FindPlayer(r.Int("otherid")) : p;
			if (o == null || o.Element == 0) return Err("no_profile_found");
			return Ok(("name", o.Name), ("level", "" + o.Level), ("type", World.ElementName(o.Element)), ("fp_gained", "" + o.Fp),
				("progress", o.Xp + "/" + o.XpNext), ("battlelog", o.Wins + " won / " + o.Losses + " lost"), ("winrate", WinRate(o)),
				("sb_points", "" + o.Sb), ("guild_record", o.GuildId == "0" ? "No guild" : "Guild member"), ("con_wins", "" + o.ConWins),
				("eternals", "" + w.CardsOf(o).Count()), ("max_eternals", "" + w.Ext(o).MaxSlots), ("energy_recharge", "1 per 3 minutes"));
		});
	}

	static string WinRate(World.Player p) => (p.Wins + p.Losses == 0 ? 0 : p.Wins * 100 / (p.Wins + p.Losses)) + "%";

	/// <summary>The maintenance, error or update answer GameOffManage routes (null when none applies).</summary>
	static JsonObject Offline(World w, Req r)
	{
		if (w.Maintenance != null) return Obj(("isMaintenance", "1"), ("msg", w.Maintenance));
		if (w.ErrorMsg != null) return Obj(("isError", "1"), ("msg", w.ErrorMsg));
		if (w.UpdateMsg != null && r.Int("gameversion") < w.LatestVersion) return Obj(("isUpdate", "1"), ("msg", w.UpdateMsg), ("url", w.UpdateUrl), ("title", w.UpdateTitle));
		return null;
	}

	/// <summary>The session (a token handed out on the first login) as login and guest login answer it; okKey: the key that carries "success".</summary>
	static IResult LoginData(World w, World.Player p, string okKey)
	{
		if (p.Token.Length == 0) p.Token = World.NewToken();
		return Reply.Json(Obj((okKey, "success"), ("userToken", p.Token), ("userGameId", "" + p.Id), ("userGameName", p.Name),
			("userElement", "" + p.Element), ("userGender", p.Gender), ("rep_card", w.RepCardId(p))));
	}

	static string CheckName(string name)
	{
		if (name.Length < 3 || name.Length > 13) return "short_name";
		return name.All(char.IsLetterOrDigit) ? null : "invaild_name";
	}

	static string CheckEmailPass(string email, string pass, string retype)
	{
		if (email.Length < 6 || email.Length > 60) return "short_email";
		int at = email.IndexOf('@');
		if (at < 1 || email.IndexOf('.', at) < at + 2 || email.EndsWith('.') || email.Contains(' ')) return "invaild_email";
		if (pass.Length < 6 || pass.Length > 30) return "short_password";
		return pass == retype ? null : "mismatch_password";
	}

	/// <summary>A new character's cards (a pair to evolve, feeders to enshrine) and tutorial.</summary>
	static void StarterKit(World w, World.Player p)
	{
		var ele = World.ElementName(p.Element);
		var main = World.Catalogue.Values.FirstOrDefault(i => i.Element == ele && i.Rarity == "r" && i.Stage == 1) ?? World.Catalogue.Values.First();
		var fodder = World.Catalogue.Values.FirstOrDefault(i => i.Element == ele && i.Id.StartsWith("angelmon") && i.Stage == 1) ?? main;
		var rep = w.GiveCard(p, main.Id);
		w.GiveCard(p, main.Id);
		for (int i = 0; i < 3; i++) w.GiveCard(p, fodder.Id);
		p.RepCardUid = rep.Uid;
		p.Tutorial = World.NewPlayerTutorial.ToList();
		p.TutorialOther = new List<string> { "deck" };
		w.AddItem(p, "104", 2);
	}
}
