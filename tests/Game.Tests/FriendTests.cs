/*
 * Drives the friends scene through a TestGame host and checks two things: what the lists show, and
 * the world state behind them. The world state is each player's Friends set and the FriendRequests
 * pairs, written as (from, to) ids, with Demo as id 1. The tests call a screen's Show, press row
 * buttons, type into the search box and confirm dialogs. Open builds a fresh game for each test
 * and empties the recorded message boxes first. Ui finds rows by the name they display rather than
 * by their position. Every click goes through Ui.ClickRow, which refuses hidden buttons and
 * settles the host afterwards.
 */
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>The friends scene: friends list (profile, gift, remove), incoming and sent requests, user search.</summary>
public class FriendTests
{
	/// <summary>
	/// Path from a screen's root object down to the list content whose children are the rows. Names
	/// and ClickRow put the root in front of it, for example "Friends" + Rows.
	/// </summary>
	const string Rows = "/listView/Viewport/Content";

	/// <summary>Logs in as Demo (friends Aria 2, Borin 3; request from Cyra 4, request sent to Dax 5), opens the friends scene and calls screen.Show.</summary>
	static TestGame Open(string screen, System.Action<GameServer.World> setup = null)
	{
		// setup goes to the TestGame constructor, so any change it makes to the world is already
		// in place when LogIn loads the scene.
		var game = new TestGame(setup).LogIn("sceneFriends");
		// Boxes raised while logging in and loading are dropped here, so tests that assert Boxes
		// is empty only see what their own actions produced.
		game.Host.Boxes.Clear();
		// Show is called by name to choose which screen's list the test works on. Calling it again
		// later rebuilds that list from the current world.
		game.Host.Command("call " + screen + ".Show");
		return game;
	}

	/// <summary>
	/// Both helpers add Rows to a screen root, so tests can pass just "Friends", "FriendRequests",
	/// "SentRequests" or "SearchUsers".
	/// </summary>
	static string[] Names(TestGame game, string root) => Ui.Names(game, root + Rows);
	static void ClickRow(TestGame game, string root, string name, string button) => Ui.ClickRow(game, root + Rows, name, button);

	[Fact]
	public void FriendsListShowsOneRowPerFriend()
	{
		using var game = Open("ViewFriends");
		Assert.Equal(new[] { "Aria", "Borin" }, Names(game, "Friends"));
		Assert.Equal("Friends (2)", game.Text("Friends/textNumFriends"));
		// The path names no row index, so the element line checked is the first itemPrefab(Clone)
		// that the host resolves under the content.
		Assert.Equal("Element: WATER", game.Text("Friends" + Rows + "/itemPrefab(Clone)/textGuildName"));
		Assert.Empty(game.Host.Boxes);
	}

	[Fact]
	public void NoFriendsShowsTheEmptyNotice()
	{
		// Every player's Friends set is cleared, not just Demo's, so no friendship is left on
		// either side.
		using var game = Open("ViewFriends", w => { foreach (var p in w.Players.Values) p.Friends.Clear(); });
		Assert.Empty(Names(game, "Friends"));
		// Get is used as an assertion here: it throws ArgumentException when the path is missing
		// or inactive, so reaching the next line proves the empty notice is showing.
		game.Host.Get("Friends/no_item_ui");
		Assert.Empty(game.Host.Boxes);
	}

	[Theory]
	[InlineData("ViewFriends", "Friends", "textNumFriends", "Friends (0)")]
	[InlineData("ViewFriendRequests", "FriendRequests", "textNum", "Friend Requests (0)")]
	[InlineData("ViewFriendSentRequests", "SentRequests", "textNum", "Sent Requests (0)")]
	public void ShownAgainAfterTheLastEntryWentElsewhereTheListEmpties(string screen, string root, string counter, string none)
	{
		using var game = Open(screen);
		Assert.NotEmpty(Names(game, root));
		// Friends and requests are both cleared behind the UI, which empties all three list
		// screens at once whatever the theory row is.
		foreach (var p in game.World.Players.Values) p.Friends.Clear();
		game.World.FriendRequests.Clear();
		// Showing the screen again has to remove the old rows rather than add to them, and the
		// counter has to fall back to the "(0)" form.
		game.Host.Command("call " + screen + ".Show");
		Assert.Empty(Names(game, root));
		Assert.Equal(none, game.Text(root + "/" + counter));
		game.Host.Get(root + "/no_item_ui");
	}

	[Fact]
	public void ProfileButtonShowsTheFriendsProfileWithName()
	{
		using var game = Open("ViewFriends");
		ClickRow(game, "Friends", "Borin", "btnProfile");
		// The profile popup is a clone created under the screen's passCanvas; its details live
		// under Child0.
		const string popup = "Friends/passCanvas/passProfilePopup(Clone)/Child0/";
		Assert.Equal("Borin", game.Text(popup + "textName"));
		Assert.Equal("11", game.Text(popup + "textLevel"));
		game.Host.Command("click " + popup + "buttonX");
		// After buttonX the popup clone must be gone or inactive, which the host reports by
		// throwing ArgumentException.
		Assert.Throws<System.ArgumentException>(() => game.Host.Get("Friends/passCanvas/passProfilePopup(Clone)"));
	}

	[Theory]
	[InlineData("ViewFriendRequests", "FriendRequests", "Cyra")]
	[InlineData("ViewFriendSentRequests", "SentRequests", "Dax")]
	[InlineData("SearchUsers", "SearchUsers", "Cyra")]
	public void RequestAndSearchRowsShowTheProfileWithName(string screen, string root, string name)
	{
		// One theory covers the incoming, sent and search lists. Cyra shows up both as an incoming
		// request and among the search suggestions.
		using var game = Open(screen);
		ClickRow(game, root, name, "btnProfile");
		Assert.Equal(name, game.Text(root + "/passCanvas/passProfilePopup(Clone)/Child0/textName"));
	}

	[Fact]
	public void GiftButtonOpensTheGiftSceneForThatFriend()
	{
		using var game = Open("ViewFriends");
		ClickRow(game, "Friends", "Aria", "btnGift");
		// Loaded[^1] is the scene loaded most recently.
		Assert.Equal("sceneGiftUser", game.Host.Loaded[^1]);
		// The gift target is handed over through the static GIFT_USERID as the friend's id in
		// string form, "2" for Aria.
		Assert.Equal("2", _GiftSender.GIFT_USERID);
		Assert.Equal("Friend: <color=yellow>Aria</color>", game.Text("GiftUser/textPlayerName"));
		Assert.Empty(game.Host.Boxes);
	}

	[Fact]
	public void RemoveAsksThenRemovesTheFriendOnBothSides()
	{
		using var game = Open("ViewFriends");
		ClickRow(game, "Friends", "Aria", "btnRemove");
		// The first click only asks for confirmation. The friendship is still present until
		// ButtonYes is pressed.
		Assert.Equal(new[] { "Remove Friend: Are you sure?" }, game.Host.Boxes);
		Assert.Contains(2, game.World.Players[1].Friends);
		game.Host.Command("click Friends/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(new[] { "Borin" }, Names(game, "Friends"));
		Assert.Equal("Friends (1)", game.Text("Friends/textNumFriends"));
		// Removal works in both directions: 2 leaves Demo's set and 1 leaves Aria's.
		Assert.DoesNotContain(2, game.World.Players[1].Friends);
		Assert.DoesNotContain(1, game.World.Players[2].Friends);
	}

	[Fact]
	public void AcceptingARequestMakesFriendsAndDropsTheRow()
	{
		using var game = Open("ViewFriendRequests");
		Assert.Equal(new[] { "Cyra" }, Names(game, "FriendRequests"));
		Assert.Equal("Friend Requests (1)", game.Text("FriendRequests/textNum"));
		ClickRow(game, "FriendRequests", "Cyra", "btnAccept");
		Assert.Empty(Names(game, "FriendRequests"));
		// Accepting adds Cyra (4) to Demo's friends and deletes the (4, 1) request pair.
		Assert.Contains(4, game.World.Players[1].Friends);
		Assert.DoesNotContain((4, 1), game.World.FriendRequests);
	}

	[Fact]
	public void AcceptingAtTheFriendLimitShowsMaxFriendsAndKeepsTheRow()
	{
		// MaxFriends 2 equals Demo's current friend count (Aria and Borin), so accepting a third
		// friend hits the limit.
		using var game = Open("ViewFriendRequests", w => w.MaxFriends = 2);
		ClickRow(game, "FriendRequests", "Cyra", "btnAccept");
		Assert.Equal(new[] { "Max Friends: Can't add or accept max allowed friends limit reached" }, game.Host.Boxes);
		Assert.Equal(new[] { "Cyra" }, Names(game, "FriendRequests"));
		Assert.DoesNotContain(4, game.World.Players[1].Friends);
	}

	[Fact]
	public void RefusingARequestAsksThenDropsItWithoutFriendship()
	{
		using var game = Open("ViewFriendRequests");
		// On the incoming list btnDeny refuses the request, and it only takes effect once
		// ButtonYes is pressed.
		ClickRow(game, "FriendRequests", "Cyra", "btnDeny");
		game.Host.Command("click FriendRequests/passCanvas/ConfirmBox/ButtonYes");
		Assert.Empty(Names(game, "FriendRequests"));
		Assert.DoesNotContain((4, 1), game.World.FriendRequests);
		Assert.DoesNotContain(4, game.World.Players[1].Friends);
	}

	[Fact]
	public void CancellingASentRequestAsksThenWithdrawsIt()
	{
		using var game = Open("ViewFriendSentRequests");
		Assert.Equal(new[] { "Dax" }, Names(game, "SentRequests"));
		// The sent list uses the same btnDeny name for cancelling. Confirming deletes the (1, 5)
		// pair.
		ClickRow(game, "SentRequests", "Dax", "btnDeny");
		game.Host.Command("click SentRequests/passCanvas/ConfirmBox/ButtonYes");
		Assert.Empty(Names(game, "SentRequests"));
		Assert.DoesNotContain((1, 5), game.World.FriendRequests);
	}

	[Fact]
	public void SearchNeedsThreeCharacters()
	{
		using var game = Open("SearchUsers");
		// Before any search, the list shows suggested users, and Demo's two friends are not among
		// them.
		Assert.Equal(new[] { "Cyra", "Dax", "Elwen", "Fenna", "Gorm" }, Names(game, "SearchUsers"));
		// Two characters are below the three-character minimum, so the search is refused and the
		// label keeps its suggestions text.
		game.Host.Command("type SearchUsers/textSearchInput Fe");
		game.Host.Command("call SearchUsers.SearchBegin");
		Assert.Equal(new[] { "Search Error: Please enter min of 3 characters to search for users" }, game.Host.Boxes);
		Assert.Equal("Suggested users", game.Text("SearchUsers/textSuggestDisplay"));
	}

	[Fact]
	public void SearchFindsAUserAndAddSendsARequest()
	{
		using var game = Open("SearchUsers");
		// The lowercase "fen" still finds Fenna, so the match ignores case.
		game.Host.Command("type SearchUsers/textSearchInput fen");
		game.Host.Command("call SearchUsers.SearchBegin");
		Assert.Equal("Results for fen", game.Text("SearchUsers/textSuggestDisplay"));
		Assert.Equal(new[] { "Fenna" }, Names(game, "SearchUsers"));
		ClickRow(game, "SearchUsers", "Fenna", "btnAdd");
		// Adding from search stores the request as (1, 7), that is, from Demo to Fenna.
		Assert.Contains((1, 7), game.World.FriendRequests);
		// The row swaps btnAdd for btnSent in place, without the list being reloaded.
		Assert.True(Ui.Shows(game, "SearchUsers" + Rows, "Fenna", "btnSent"));
		Assert.False(Ui.Shows(game, "SearchUsers" + Rows, "Fenna", "btnAdd"));
	}

	[Fact]
	public void SearchRowsShowEachRelationAndAcceptBefriends()
	{
		using var game = Open("SearchUsers");
		// suggestions: Cyra asked Demo (Accept), Demo asked Dax (Sent)
		Assert.Equal(new[] { "Cyra", "Dax" }, Names(game, "SearchUsers")[..2]);
		ClickRow(game, "SearchUsers", "Cyra", "btnAccept");
		Assert.Contains(4, game.World.Players[1].Friends);
		// After accepting, Cyra's row shows btnFriends, while Dax's pending request still shows
		// btnSent.
		Assert.True(Ui.Shows(game, "SearchUsers" + Rows, "Cyra", "btnFriends"));
		Assert.True(Ui.Shows(game, "SearchUsers" + Rows, "Dax", "btnSent"));
	}
}

/// <summary>Rows of a list (children of the object at a path) found by the name they show, as a player finds them.</summary>
static class Ui
{
	/// <summary>
	/// Unity's Transform.Find returns null when there is no textName child, so a row without one
	/// fails here with a NullReferenceException.
	/// </summary>
	static string Name(UnityEngine.Transform row) => Player.Host.TextOf(row.Find("textName").gameObject);

	static System.Collections.Generic.IEnumerable<UnityEngine.Transform> RowsAt(TestGame game, string list)
	{
		// Get throws ArgumentException if the list path is missing or inactive.
		var content = game.Host.Get(list).transform;
		// Only active children whose names end in "(Clone)" count as rows, so rows that were
		// hidden rather than destroyed, and any object that is not an instantiated copy, are
		// skipped.
		for (int i = 0; i < content.childCount; i++)
			if (content.GetChild(i).gameObject.activeSelf && content.GetChild(i).name.EndsWith("(Clone)")) yield return content.GetChild(i);
	}

	/// <summary>The names the rows show ("Name( ATK..." rows give Name).</summary>
	public static string[] Names(TestGame game, string list) =>
		System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(RowsAt(game, list), r => Name(r).Split('(')[0]));

	/// <summary>The row that shows name.</summary>
	public static UnityEngine.Transform Row(TestGame game, string list, string name) =>
		System.Linq.Enumerable.FirstOrDefault(RowsAt(game, list), r => Name(r).Split('(')[0] == name) ?? throw new Xunit.Sdk.XunitException("no row " + name);

	/// <summary>Whether the row that shows name has an active child button.</summary>
	public static bool Shows(TestGame game, string list, string name, string button)
	{
		// Row throws "no row <name>" when nothing matches. Find returns null for a missing button,
		// so b.gameObject would then throw as well.
		var b = Row(game, list, name).Find(button);
		// activeSelf reads only the button's own flag, not whether its parents are active.
		return b.gameObject.activeSelf;
	}

	/// <summary>Presses a button of the row that shows name.</summary>
	public static void ClickRow(TestGame game, string list, string name, string button)
	{
		// Checking first means a test can never press a button that the row is hiding, because
		// onClick.Invoke on its own would fire regardless.
		Assert.True(Shows(game, list, name, button), button + " is hidden on " + name);
		Row(game, list, name).Find(button).GetComponent<Button>().onClick.Invoke();
		// Settle lets the host finish the work the click started before the test reads the UI or
		// the world.
		game.Host.Settle();
	}
}
