/*
 * Drives the trade scene of a logged-in game with Host commands and direct button presses, then
 * checks the texts the game shows and the server's world: which trades are open or closed, item
 * counts and card owners. Each test builds its own TestGame. Any setup callback runs on the world
 * before the server starts, so listings and cards added there are what the game loads at login.
 * The helpers Yes, View and ClickChild invoke a button's onClick themselves and then call
 * Host.Settle, so the following assertion runs after the press has been handled.
 */
using Player;
using Xunit;

namespace Game.Tests;

/// <summary>Trades: browse, view a listing and accept it, own listings.</summary>
public class TradeTests
{
	/// <summary>
	/// Confirms a pending question. FindObjectsOfType can return several objects named ConfirmBox,
	/// and Last takes the final one in the returned array.
	/// </summary>
	static void Yes(TestGame g)
	{
		// Last throws if no ConfirmBox exists, so a missing confirmation fails the test here.
		var box = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Last(t => t.name == "ConfirmBox");
		Host.Has<UnityEngine.UI.Button>(box.Find("ButtonYes").gameObject).onClick.Invoke();
		g.Host.Settle();
	}

	[Fact]
	public void BrowseAndSortTheListings()
	{
		using var game = new TestGame().LogIn("sceneTrade");
		// With the seeded world, every open trade fits on a single page.
		Assert.Equal("Page: 1 / 1", game.Text("Trade/textCurrentTradePage"));
		// The first row's info text ends with "Ref: " and the id, and this check expects it to be
		// the world's first open trade.
		Assert.EndsWith("Ref: " + game.World.OpenTrades.First().Id, game.Text("Trade/scrollTradeList/tradeDesign(Clone)/TextInfo"));
		game.Host.Command("call _ViewTrade.ShowTradeBrowseFilter"); // sort by attack, highest first
		// Value 1 is the dropdown's second option, which the comment above names as attack,
		// highest first.
		Host.Has<UnityEngine.UI.Dropdown>(game.Host.Get("Trade/passCanvas/FilterScene/content/Dropdown2")).value = 1;
		game.Host.Command("click Trade/passCanvas/FilterScene/ButtonOK");
		var list = game.Host.Get("Trade/scrollTradeList").transform;
		// Only active rows count as shown. The ATK number is cut out of each info text with a
		// regex, and int.Parse throws if a row lacks it.
		var shownAtk = Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.gameObject.activeSelf)
			.Select(t => int.Parse(System.Text.RegularExpressions.Regex.Match(Host.TextOf(t.Find("TextInfo").gameObject), @"ATK:</color> (\d+)").Groups[1].Value));
		// Only the numbers are compared, in order, so trades with equal attack can appear in
		// either order and still pass.
		Assert.Equal(game.World.OpenTrades.Select(t => GameServer.World.CardAtk(t.Card)).OrderByDescending(a => a), shownAtk);
	}

	[Fact]
	public void ViewAListingAndAcceptIt()
	{
		using var game = new TestGame().LogIn("sceneTrade");
		// The item count is taken before accepting, so the last check measures the change rather
		// than an absolute count.
		int keys = GameServer.World.ItemCount(game.World.Players[1], "101");
		var trade = game.World.OpenTrades.First();
		game.Host.Command("click Trade/scrollTradeList/tradeDesign(Clone)/ButtonSelect");
		Assert.Contains("Eternal Key", game.Text("Trade/scrollCardsAccept/rowDesignAcceptTrade(Clone)/title"));
		game.Host.Command("call _ViewTradeListItem.AcceptTrade");
		// AcceptTrade only opens the confirmation, and the trade goes to the server once Yes is
		// pressed.
		Yes(game);
		Assert.Contains(game.Host.Boxes, b => b.Contains("Trade successful"));
		Assert.True(trade.Closed);
		Assert.Equal(keys - 1, GameServer.World.ItemCount(game.World.Players[1], "101")); // the trade asked 1x Eternal Key
	}

	/// <summary>Presses the select button of the listing with that trade id ("Ref: id").</summary>
	static void View(TestGame g, GameServer.World.Trade t)
	{
		// Finds the row by its id suffix rather than its position, so it works whatever order the
		// list is sorted in. First throws if no active row matches.
		var list = g.Host.Get("Trade/scrollTradeList").transform;
		var row = Enumerable.Range(0, list.childCount).Select(list.GetChild).First(r => r.gameObject.activeSelf && Host.TextOf(r.Find("TextInfo").gameObject).EndsWith("Ref: " + t.Id));
		Host.Has<UnityEngine.UI.Button>(row.Find("ButtonSelect").gameObject).onClick.Invoke();
		g.Host.Settle();
	}

	/// <summary>A listing asking a card takes the card picked for its row; a listing asking nothing then shows no rows.</summary>
	[Fact]
	public void AcceptAListingThatAsksACardThenViewOneAskingNothing()
	{
		GameServer.OwnedCard fox = null;
		GameServer.World.Trade asksCard = null, asksNothing = null;
		using var game = new TestGame(w =>
		{
			// Clearing the seeded trades leaves only the two listed below.
			w.Trades.Clear();
			foreach (var c in w.CardsOf(w.Players[1])) c.Locked = true; // the picker lists only the fox
			fox = w.GiveCard(w.Players[1], "fire_fox_evo1");
			asksCard = w.ListTrade(w.Players[2], w.GiveCard(w.Players[2], "wyvern_evo1"), new[] { new GameServer.World.TradeNeed("fire_fox_evo1", 1, true) });
			asksNothing = w.ListTrade(w.Players[3], w.GiveCard(w.Players[3], "cave_imp_evo1"), new GameServer.World.TradeNeed[0]);
		}).LogIn("sceneTrade");
		View(game, asksCard);
		game.Host.Command("click Trade/scrollCardsAccept/rowDesignAcceptTrade(Clone)/ButtonSelect");
		const string picker = "Trade/passCanvas/sceneCardSelectPrefab(Clone)";
		// A single entry in the picker's data confirms that the locked cards were left out.
		Assert.Single(Host.Has<NSUListView.IUListView>(game.Host.Get(picker + "/mAdaptor/listView")).Data);
		game.Host.Command("click " + picker + "/mAdaptor/listView/row0/btnSelect");
		// An empty box list shows that picking the fox raised no error.
		Assert.Empty(game.Host.Boxes);
		game.Host.Command("call _ViewTradeListItem.AcceptTrade");
		Yes(game);
		Assert.True(asksCard.Closed);
		Assert.NotEqual(1, fox.Owner); // the fox went to the seller's gift box
		// Closes the view of the accepted listing before the other one is opened.
		game.Host.Command("call _ViewTradeListItem._HideViewList");
		View(game, asksNothing);
		// The assertion expects Host.Get to throw ArgumentException for a missing path, which
		// means the listing asking nothing shows no need rows.
		Assert.Throws<ArgumentException>(() => game.Host.Get("Trade/scrollCardsAccept/rowDesignAcceptTrade(Clone)"));
	}

	[Fact]
	public void AcceptWithoutTheItemsIsRefused()
	{
		// Every item with id 101 is taken from Demo before the server starts, so the seeded
		// listing's need cannot be met.
		using var game = new TestGame(w => w.Players[1].Items.RemoveAll(i => i.ItemId == "101")).LogIn("sceneTrade");
		game.Host.Command("click Trade/scrollTradeList/tradeDesign(Clone)/ButtonSelect");
		game.Host.Command("call _ViewTradeListItem.AcceptTrade");
		Yes(game);
		Assert.Equal("Error: You do not have enough items or have not selected all required items, try again", game.Host.Boxes.Last());
		// After the refusal, the listing stays open in the world.
		Assert.False(game.World.OpenTrades.First().Closed);
	}

	/// <summary>Presses the button under the i-th child of the object at path.</summary>
	static void ClickChild(TestGame g, string path, int i, string button)
	{
		// GetChild throws if i is past the last child, so the caller must pass an index that
		// exists.
		Host.Has<UnityEngine.UI.Button>(g.Host.Get(path).transform.GetChild(i).Find(button).gameObject).onClick.Invoke();
		g.Host.Settle();
	}

	[Fact]
	public void ListANewTradeWithItsItemChecks()
	{
		GameServer.OwnedCard fox = null;
		using var game = new TestGame(w => fox = w.GiveCard(w.Players[1], "fire_fox_evo1")).LogIn("sceneTrade");
		game.Host.Command("call _ViewTrade.ShowListNewItem");
		game.Host.Command("call _ViewTrade.ShowCardsSelectUi 1");
		var picker = Host.Has<NSUListView.IUListView>(game.Host.Get("Trade/passCanvas/sceneCardSelectPrefab(Clone)/mAdaptor/listView"));
		// The picker's Data and Rows are indexed alike, so the row is found through the data entry
		// whose cardUID equals the fox's Uid as a string.
		var row = (TradeCardListDesign)picker.Rows[picker.Data.FindIndex(d => ((TradeCardData)d).card.cardUID == "" + fox.Uid)];
		row.btnSelect.onClick.Invoke();
		game.Host.Command("call _ViewTrade.ShowItemsSelectUi 2");
		// The text "x" is not a number, so the first select is refused with the missing-amount
		// message.
		game.Host.Command("type Trade/inputAmount x");
		ClickChild(game, "Trade/scrollItemSelect", 0, "ButtonSelect");
		Assert.Equal("Error: Please input item amount!", game.Host.Boxes.Last());
		// One over TradeItemLimit is the smallest amount that gets the limit error.
		game.Host.Command("type Trade/inputAmount " + (GameServer.World.TradeItemLimit + 1));
		ClickChild(game, "Trade/scrollItemSelect", 0, "ButtonSelect");
		Assert.Equal("Error: Entered amount exceeds allowed limit", game.Host.Boxes.Last());
		game.Host.Command("type Trade/inputAmount 2");
		// With amount 2, the first item is added as a need.
		ClickChild(game, "Trade/scrollItemSelect", 0, "ButtonSelect");
		game.Host.Command("call _ViewTrade.ShowItemsSelectUi 2");
		// Picking the same first item again is refused as a duplicate.
		ClickChild(game, "Trade/scrollItemSelect", 0, "ButtonSelect");
		Assert.Equal("Item Invaild: This item is already added, please select another", game.Host.Boxes.Last());
		// Item 0 is already a need, so the children 1 to TradeMaxNeeds-1 fill the needs up to
		// TradeMaxNeeds. The last pass is one too many and gets the max error. The list must hold
		// at least TradeMaxNeeds+1 items.
		for (int i = 1; i <= GameServer.World.TradeMaxNeeds; i++)
		{
			game.Host.Command("call _ViewTrade.ShowItemsSelectUi 2");
			ClickChild(game, "Trade/scrollItemSelect", i, "ButtonSelect");
		}
		Assert.Equal("Error: Max allowed items added", game.Host.Boxes.Last());
		Assert.Equal("Amount: 2", game.Text("Trade/scrollNewItemReq/rowNewItemDesignReq(Clone)/amount"));
		game.Host.Command("call _ViewTrade.WarnAddNewItem");
		Yes(game);
		// Boxes read "title: message", and splitting at the first ": " keeps only the message.
		Assert.Equal("Fire Fox is now listed for trade", game.Host.Boxes.Last().Split(": ", 2)[1]);
		// Single also checks that Demo has exactly one open listing.
		var listed = game.World.OpenTrades.Single(t => t.SellerId == 1);
		Assert.Same(fox, listed.Card);
		Assert.Equal(GameServer.World.TradeMaxNeeds, listed.Needs.Count);
		Assert.Equal(2, listed.Needs[0].Amount);
	}

	[Fact]
	public void SeeAndCancelOwnListings()
	{
		GameServer.World.Trade mine = null;
		// Seeds one listing owned by Demo, so the own-listings view has a row to cancel.
		using var game = new TestGame(w => mine = w.ListTrade(w.Players[1], w.GiveCard(w.Players[1], "fire_fox_evo1"), new[] { new GameServer.World.TradeNeed("101", 1, false) })).LogIn("sceneTrade");
		game.Host.Command("call _ViewTradeAddedItems.ShowList");
		Assert.Contains("Fire Fox", game.Text("Trade/scrollListed/rowDesignLiseditem(Clone)/TextInfo"));
		game.Host.Command("click Trade/scrollListed/rowDesignLiseditem(Clone)/ButtonCancel");
		Yes(game);
		Assert.Contains(game.Host.Boxes, b => b.Contains("Cancel successful"));
		Assert.True(mine.Closed);
		// Once the listing is cancelled, no row is left in the own-listings view.
		Assert.Throws<ArgumentException>(() => game.Host.Get("Trade/scrollListed/rowDesignLiseditem(Clone)"));
	}

	[Fact]
	public void OwnListingsReloadWithoutOneBoughtMeanwhile()
	{
		GameServer.World.Trade mine = null;
		using var game = new TestGame(w => mine = w.ListTrade(w.Players[1], w.GiveCard(w.Players[1], "fire_fox_evo1"), new[] { new GameServer.World.TradeNeed("101", 1, false) })).LogIn("sceneTrade");
		game.Host.Command("call _ViewTradeAddedItems.ShowList");
		// Closing the trade in the world between two loads acts as a purchase made elsewhere. The
		// second ShowList must drop its row.
		mine.Closed = true;
		game.Host.Command("call _ViewTradeAddedItems.ShowList");
		Assert.Throws<ArgumentException>(() => game.Host.Get("Trade/scrollListed/rowDesignLiseditem(Clone)"));
	}

	[Fact]
	public void WishListFiltersTheListings()
	{
		using var game = new TestGame().LogIn("sceneTrade");
		game.Host.Command("call _ViewTrade.ApplyWishListFilter");
		// With an empty wish list, applying the filter only shows this box.
		Assert.Equal("Empty Wish list: Your wish list is empty", game.Host.Boxes.Last());
		var wanted = game.World.OpenTrades.Last();
		game.Host.Command("call _ViewTrade.ShowWishlist");
		game.Host.Command("call _ViewTrade.ShowCardsSelectUi 3");
		var picker = Host.Has<NSUListView.IUListView>(game.Host.Get("Trade/passCanvas/sceneCardSelectPrefab(Clone)/mAdaptor/listView"));
		((TradeCardListDesign)picker.Rows[picker.Data.FindIndex(d => ((TradeCardData)d).card.cardId == wanted.Card.CardId)]).btnSelect.onClick.Invoke();
		// The row's button is invoked directly, so the host is settled here.
		game.Host.Settle();
		game.Host.Command("call _ViewTrade.ApplyWishListFilter");
		var list = game.Host.Get("Trade/scrollTradeList").transform;
		var shown = Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.gameObject.activeSelf)
			.Select(t => Host.TextOf(t.Find("TextInfo").gameObject).Split("Ref: ")[1]);
		// The expected set uses Contains, not equality, so card ids that include the wanted id
		// also count. Order follows the world's open trades.
		Assert.Equal(game.World.OpenTrades.Where(t => t.Card.CardId.Contains(wanted.Card.CardId)).Select(t => "" + t.Id), shown);
	}
}
