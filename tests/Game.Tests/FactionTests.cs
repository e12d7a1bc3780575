/*
 * Covers the faction scenes end to end: the player's own faction, the faction list, member
 * management, recruiting and the battle line-up. Each test loads one scene, sometimes after a
 * setup step that changes the seeded world. It then clicks rows through the Ui helpers, confirms
 * through Yes and reads back the message boxes, the list rows and the guild and player records in
 * the world. Several tests use two steps, an action and then its confirm box, and the world
 * changes only after the second step.
 */
using GameServer;
using Xunit;

namespace Game.Tests;

/// <summary>
/// The faction scenes: own faction (info, rename, battle history, line-up), the faction list (search, join, another
/// faction's members), members (kick, promote, demote) and recruiting (invite, join requests, sent invites).
/// Seed: Demo (1) leads "Demo Knights" (1) with Aria (2, officer) and Borin (3, member); Elwen (6) asks to join,
/// Fenna (7) is invited; "Shadow Clan" (2) has Cyra (4, leader) and Dax (5); "Iron Wolves" (3) is empty.
/// </summary>
public class FactionTests
{
	/// <summary>
	/// Every confirm box sits under the scene root's passCanvas, so one helper serves all scenes;
	/// the click fails if no box is open.
	/// </summary>
	static void Yes(TestGame game, string root) => game.Host.Command("click " + root + "/passCanvas/ConfirmBox/ButtonYes");

	/// <summary>
	/// Setup that takes player 1 out of guild "1" before login, so the scenes behave as they would
	/// for a player with no faction.
	/// </summary>
	static void LeaveFaction(World w) => w.Leave(w.Guilds["1"], w.Players[1]);

	[Fact]
	public void OwnFactionShowsItsInfo()
	{
		using var game = TestGame.In("sceneFactionMain");
		Assert.Equal("Demo Knights", game.Text("Faction/textName"));
		// StartsWith checks only the leader and the 3/30 member count, leaving the rest of the
		// text out of the test.
		Assert.StartsWith("Leader: Demo\nMembers: 3/30", game.Text("Faction/textFactionData"));
		Assert.Equal("FactionIcons/3", game.Host.Get("Faction/imgIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Fact]
	public void WithoutAFactionTheFactionListOpens()
	{
		using var game = TestGame.In("sceneFactionMain", LeaveFaction);
		// Loaded[^1] is the last scene loaded, so the main scene sent the player straight on to
		// the list.
		Assert.Equal("sceneFactionList", game.Host.Loaded[^1]);
	}

	[Fact]
	public void RenameAsksThenRenamesForGems()
	{
		// 5000 gems covers the 1000-gem rename, leaving 4000 after it.
		using var game = TestGame.In("sceneFactionMain", w => w.Players[1].Gems = 5000);
		game.Host.Command("call ViewGuild.ShowRenameScene");
		game.Host.Command("type Faction/inputNewGuildName Night Owls");
		game.Host.Command("call ViewGuild.SetNewGuildName");
		Yes(game, "Faction");
		// Exactly two boxes must appear: the confirm with the cost, then the success box.
		Assert.Equal(new[] { "Confirm: Are you sure you want to change name? this will cost you 1000 gems", "Success: Faction name changed!, press ok to continue" }, game.Host.Boxes);
		Assert.Equal("Night Owls", game.World.Guilds["1"].Name);
		Assert.Equal(4000, game.World.Players[1].Gems);
		// The new name shows on screen only after OK is clicked on the success box.
		game.Host.Command("click Faction/passCanvas/MessageBox/ButtonOK");
		Assert.Equal("Night Owls", game.Text("Faction/textName"));
	}

	[Theory]
	[InlineData("Shadow Clan", 5000, "Rename: This name is already taken")]
	[InlineData("Night Owls", 10, "Not enough gems: You need 1000 gems to change the name")]
	[InlineData("No", 5000, "Rename: The name must have 3 to 20 characters")]
	public void RenameRefusalsShowTheServersReason(string name, int gems, string box)
	{
		using var game = TestGame.In("sceneFactionMain", w => w.Players[1].Gems = gems);
		game.Host.Command("type Faction/inputNewGuildName " + name);
		game.Host.Command("call ViewGuild.SetNewGuildName");
		Yes(game, "Faction");
		Assert.Equal(box, game.Host.Boxes[^1]);
		// After any refusal the faction keeps its seeded name.
		Assert.Equal("Demo Knights", game.World.Guilds["1"].Name);
	}

	[Fact]
	public void BattleHistoryListsBattlesWithTheirInfo()
	{
		using var game = TestGame.In("sceneFactionMain");
		game.Host.Command("call ViewGuild.ShowBattleHistory");
		var rows = game.Host.Get("Faction/passScoll").transform;
		Assert.Equal("Shadow Clan", Player.Host.TextOf(rows.GetChild(0).Find("TextName").gameObject));
		// The second battle shows -120 points, so losses are listed with a minus sign.
		Assert.Equal("-120", Player.Host.TextOf(rows.GetChild(1).Find("TextPoints").gameObject));
		// The click path matches the first history row, the battle against Shadow Clan, and opens
		// its info text.
		game.Host.Command("click Faction/passScoll/passItemDesign(Clone)/ButtonInfo");
		Assert.Equal("Demo Knights won against Shadow Clan", game.Text("Faction/textInfoSceeneText"));
	}

	[Fact]
	public void FactionSearchNeedsThreeCharactersThenFilters()
	{
		using var game = TestGame.In("sceneFactionList");
		Assert.Equal(new[] { "Demo Knights", "Shadow Clan", "Iron Wolves" }, Ui.Names(game, "FactionList/scrollBody"));
		// "sh" has 2 characters, below the 3-character minimum, so only the error box appears and
		// the list is not filtered.
		game.Host.Command("type FactionList/textSearch sh");
		game.Host.Command("call ViewGuildList.ViewGuildListBegin");
		Assert.Equal(new[] { "Search Error: Please enter min of 3 characters to search for factions" }, game.Host.Boxes);
		// The lowercase "shadow" still finds "Shadow Clan", so the filter ignores case.
		game.Host.Command("type FactionList/textSearch shadow");
		game.Host.Command("call ViewGuildList.ViewGuildListBegin");
		Assert.Equal(new[] { "Shadow Clan" }, Ui.Names(game, "FactionList/scrollBody"));
	}

	[Fact]
	public void JoinAsksThenSendsTheRequest()
	{
		using var game = TestGame.In("sceneFactionList", LeaveFaction);
		Ui.ClickRow(game, "FactionList/scrollBody", "Shadow Clan", "ButtonJoin");
		Yes(game, "FactionList");
		// The request is stored under the target faction as player id 1, and the row then shows
		// Sent instead of Join.
		Assert.Contains(1, game.World.Guilds["2"].JoinRequests);
		Assert.True(Ui.Shows(game, "FactionList/scrollBody", "Shadow Clan", "ButtonSent"));
		Assert.False(Ui.Shows(game, "FactionList/scrollBody", "Shadow Clan", "ButtonJoin"));
	}

	[Fact]
	public void JoinWhileInAFactionIsRefused()
	{
		// In the seed player 1 still leads a faction, so the join is refused and no request is
		// stored.
		using var game = TestGame.In("sceneFactionList");
		Ui.ClickRow(game, "FactionList/scrollBody", "Shadow Clan", "ButtonJoin");
		Yes(game, "FactionList");
		Assert.Equal("Join Error: You are already in a faction, you can't join more then one faction", game.Host.Boxes[^1]);
		Assert.Empty(game.World.Guilds["2"].JoinRequests);
	}

	[Fact]
	public void AnotherFactionsMembersOpenInAPopup()
	{
		using var game = TestGame.In("sceneFactionList");
		Ui.ClickRow(game, "FactionList/scrollBody", "Shadow Clan", "ButtonCardIcon");
		const string popup = "FactionList/passCanvas/passGuildMemberPrefab(Clone)";
		// The popup lists Dax before Cyra, and the leader's row shows the rank in a colored label.
		Assert.Equal(new[] { "Dax", "Cyra" }, Ui.Names(game, popup + "/scrollBody"));
		Assert.Equal("<color=yellow>RANK:</color> Leader", Player.Host.TextOf(Ui.Row(game, popup + "/scrollBody", "Cyra").Find("textPower").gameObject));
		game.Host.Command("click " + popup + "/buttonClose");
		// Closing the popup destroys it, so looking it up throws.
		Assert.Throws<System.ArgumentException>(() => game.Host.Get(popup));
	}

	[Fact]
	public void AnEmptyFactionsMembersSayItHasNone()
	{
		using var game = TestGame.In("sceneFactionList");
		Ui.ClickRow(game, "FactionList/scrollBody", "Iron Wolves", "ButtonCardIcon");
		// An empty faction gives a message box in place of the popup.
		Assert.Equal(new[] { "Faction: This faction has no members." }, game.Host.Boxes);
	}

	[Fact]
	public void MembersShowTheActionsTheLeaderMayTake()
	{
		using var game = TestGame.In("sceneFactionMembers");
		const string list = "Members/scrollBody";
		// Each row's buttons depend on that member's role: none on the leader's own row, kick and
		// promote for a member, kick and demote for an officer.
		Assert.Equal(new[] { "Demo", "Borin", "Aria" }, Ui.Names(game, list));
		Assert.Equal(new[] { false, false, false }, new[] { "ButtonKick", "ButtonPromote", "ButtonDemote" }.Select(b => Ui.Shows(game, list, "Demo", b)));
		Assert.Equal(new[] { true, true, false }, new[] { "ButtonKick", "ButtonPromote", "ButtonDemote" }.Select(b => Ui.Shows(game, list, "Borin", b)));
		Assert.Equal(new[] { true, false, true }, new[] { "ButtonKick", "ButtonPromote", "ButtonDemote" }.Select(b => Ui.Shows(game, list, "Aria", b)));
	}

	[Theory]
	[InlineData("sceneFactionMembers", "Members", "Borin")]
	[InlineData("sceneFactionRecruit", "Recruit", "Gorm")]
	[InlineData("sceneFactionIncoming", "RecruitIncoming", "Elwen")]
	public void TappingARowsCardShowsTheProfileWithName(string scene, string root, string name)
	{
		// The three scenes share the row card button, which opens the same profile popup showing
		// that row's name.
		using var game = TestGame.In(scene);
		Ui.ClickRow(game, root + "/scrollBody", name, "ButtonCardIcon");
		Assert.Equal(name, game.Text(root + "/passCanvas/passProfilePopup(Clone)/Child0/textName"));
	}

	[Fact]
	public void KickAsksThenRemovesTheMember()
	{
		using var game = TestGame.In("sceneFactionMembers");
		Ui.ClickRow(game, "Members/scrollBody", "Borin", "ButtonKick");
		Yes(game, "Members");
		Assert.Equal("Kick Member: Member kicked successfully", game.Host.Boxes[^1]);
		Assert.Equal(new[] { "Demo", "Aria" }, Ui.Names(game, "Members/scrollBody"));
		// A kicked member's GuildId becomes "0", the value a player outside any faction has.
		Assert.Equal("0", game.World.Players[3].GuildId);
	}

	[Fact]
	public void PromoteThenDemoteSwapTheRoleAndButtons()
	{
		using var game = TestGame.In("sceneFactionMembers");
		const string list = "Members/scrollBody";
		Ui.ClickRow(game, list, "Borin", "ButtonPromote");
		Yes(game, "Members");
		Assert.Equal("Promote Member: Member promoted successfully", game.Host.Boxes[^1]);
		// The role is stored in lowercase and shown capitalized in the row.
		Assert.Equal("officer", game.World.Guilds["1"].Roles[3]);
		Assert.Equal("Officer", Player.Host.TextOf(Ui.Row(game, list, "Borin").Find("textPower").gameObject));
		Ui.ClickRow(game, list, "Borin", "ButtonDemote");
		Yes(game, "Members");
		Assert.Equal("Demote Member: Member demoted successfully", game.Host.Boxes[^1]);
		Assert.Equal("member", game.World.Guilds["1"].Roles[3]);
		// After the demotion the row shows Promote again.
		Assert.True(Ui.Shows(game, list, "Borin", "ButtonPromote"));
	}

	[Theory]
	[InlineData("officer", "No Permission: You do not have permission to view or perform any actions, only officers and leaders have permission")]
	[InlineData("max", "Max Officers: You can't assign more members as officers, limit reached")]
	public void PromoteRefusalsShowTheirBox(string change, string box)
	{
		using var game = TestGame.In("sceneFactionMembers");
		// the faction changed after the list loaded: Demo lost the lead, or the officer places are full
		if (change == "officer") game.World.Guilds["1"].Roles[1] = "officer";
		else game.World.Guilds["1"].MaxOfficers = 1;
		Ui.ClickRow(game, "Members/scrollBody", "Borin", "ButtonPromote");
		Yes(game, "Members");
		Assert.Equal(box, game.Host.Boxes[^1]);
		// The refused promotion leaves the member's role as it was.
		Assert.Equal("member", game.World.Guilds["1"].Roles[3]);
	}

	[Fact]
	public void RecruitSearchNeedsThreeCharactersAndInviteSends()
	{
		using var game = TestGame.In("sceneFactionRecruit");
		const string list = "Recruit/scrollBody";
		Assert.Equal(new[] { "Elwen", "Fenna", "Gorm" }, Ui.Names(game, list));
		// Fenna is invited in the seed, so her row shows Sent before anything is clicked.
		Assert.True(Ui.Shows(game, list, "Fenna", "ButtonSent"));
		// "go" is below the 3-character minimum; "gor" then filters the list down to Gorm.
		game.Host.Command("type Recruit/textSearch go");
		game.Host.Command("call ViewRecruit.ViewRecruitBegin");
		Assert.Equal(new[] { "Search Error: Please enter min of 3 characters to search for members" }, game.Host.Boxes);
		game.Host.Command("type Recruit/textSearch gor");
		game.Host.Command("call ViewRecruit.ViewRecruitBegin");
		Assert.Equal(new[] { "Gorm" }, Ui.Names(game, list));
		// An invite is sent without a confirm box; player 8 is added to the faction's invites and
		// the row switches to Sent.
		Ui.ClickRow(game, list, "Gorm", "ButtonInvite");
		Assert.Equal("Sent: Your invite was sent succesfully!", game.Host.Boxes[^1]);
		Assert.Contains(8, game.World.Guilds["1"].Invites);
		Assert.True(Ui.Shows(game, list, "Gorm", "ButtonSent"));
	}

	[Fact]
	public void AcceptingAJoinRequestAddsTheMember()
	{
		using var game = TestGame.In("sceneFactionIncoming");
		// Accepting asks for no confirm, removes the request row and moves Elwen into guild "1".
		Ui.ClickRow(game, "RecruitIncoming/scrollBody", "Elwen", "ButtonAccept");
		Assert.Equal(new[] { "New Member Join: New member added to your factions successfully" }, game.Host.Boxes);
		Assert.Empty(Ui.Names(game, "RecruitIncoming/scrollBody"));
		Assert.Equal("1", game.World.Players[6].GuildId);
	}

	[Fact]
	public void ANetworkErrorOnAcceptingOrRejectingShowsOneBoxEach()
	{
		using var game = TestGame.In("sceneFactionIncoming");
		// Stopping the server makes every request after this point fail.
		game.Server.StopAsync().GetAwaiter().GetResult();
		Ui.ClickRow(game, "RecruitIncoming/scrollBody", "Elwen", "ButtonAccept");
		Ui.ClickRow(game, "RecruitIncoming/scrollBody", "Elwen", "ButtonCancel");
		Yes(game, "RecruitIncoming");
		const string down = "Host Error: Server is currently down or maintenance, make sure you have working internet connection.";
		// The accept fails at once, while the reject first shows its confirm box with an empty
		// title and then fails after Yes, so three boxes in that order.
		Assert.Equal(new[] { down, ": Are you sure?", down }, game.Host.Boxes);
	}

	[Fact]
	public void RejectingAJoinRequestAsksThenDropsIt()
	{
		using var game = TestGame.In("sceneFactionIncoming");
		Ui.ClickRow(game, "RecruitIncoming/scrollBody", "Elwen", "ButtonCancel");
		Yes(game, "RecruitIncoming");
		Assert.Empty(Ui.Names(game, "RecruitIncoming/scrollBody"));
		Assert.Empty(game.World.Guilds["1"].JoinRequests);
		// A rejected player stays outside any faction, with GuildId "0".
		Assert.Equal("0", game.World.Players[6].GuildId);
	}

	[Fact]
	public void CancellingAnInviteAsksThenWithdrawsIt()
	{
		using var game = TestGame.In("sceneFactionOutgoing");
		Ui.ClickRow(game, "RecruitOutgoing/scrollBody", "Fenna", "ButtonCancel");
		Yes(game, "RecruitOutgoing");
		Assert.Empty(Ui.Names(game, "RecruitOutgoing/scrollBody"));
		// Withdrawing the only invite leaves both the list and the world's invites empty.
		Assert.Empty(game.World.Guilds["1"].Invites);
	}

	[Fact]
	public void MembersCanNotSeeRecruitingAndAreSentBack()
	{
		// The setup makes player 1 a plain member before login, so the recruiting scene refuses
		// and OK sends the player back to the faction main scene.
		using var game = new TestGame(w => w.Guilds["1"].Roles[1] = "member").LogIn("sceneFactionIncoming");
		Assert.Equal("No Permission: You do not have permission to view or perform any actions, only officers and leaders have permission", game.Host.Boxes[^1]);
		game.Host.Command("click RecruitIncoming/passCanvas/MessageBox/ButtonOK");
		Assert.Equal("sceneFactionMain", game.Host.Loaded[^1]);
	}

	[Fact]
	public void LineUpChangesARoleAndSavesIt()
	{
		using var game = TestGame.In("sceneFactionMain");
		const string list = "LineUp/scrollBody";
		Assert.Equal(new[] { "Demo", "Aria", "Borin" }, Ui.Names(game, list));
		// Two of five striker places are taken in the seed.
		Assert.Equal("Strikers: 2/5 selected", game.Text("LineUp/textStriker"));
		Ui.ClickRow(game, list, "Borin", "ButtonChange");
		game.Host.Command("click LineUp/passCanvas/passOptions(Clone)/OpBg/ButtonStriker");
		// The count shows 3/5 at once, but the world still holds "support" until the line-up is
		// saved.
		Assert.Equal("Strikers: 3/5 selected", game.Text("LineUp/textStriker"));
		Assert.Equal("support", game.World.Guilds["1"].Lineup[3]);
		// Saving takes the button, the Save call and the confirm; only after Yes does the world
		// hold "striker".
		game.Host.Command("click LineUp/btnSave");
		game.Host.Command("call LineLoadList.Save");
		Yes(game, "LineUp");
		Assert.Equal("Saved!: Saved new battle setup!", game.Host.Boxes[^1]);
		Assert.Equal("striker", game.World.Guilds["1"].Lineup[3]);
	}
}
