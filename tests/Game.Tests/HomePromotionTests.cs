/*
 * Checks the home screen's promotion pager and what happens when a promotion page is clicked. Home
 * logs in with a "Forum" promotion placed before the seeded ones, and Snap reads the page state
 * from the single ScrollSnapRect in the scene. Paging is checked through the current page index
 * and the x position of the content transform. Clicks are checked through the URL the UniWebView
 * loaded, which carries player 1's id and token.
 */
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The home screen's promotion pages (ScrollSnapRect) and the forum promotion (HomeSceneInit).</summary>
public class HomePromotionTests
{
	/// <summary>
	/// The pager's content transform; its x position shows which page is in view.
	/// </summary>
	const string Pages = "Home/promoteScrollRect/Viewport/Content";

	/// <summary>Home with the seeded promotions after a first "Forum" one.</summary>
	static TestGame Home()
	{
		// Inserting at index 0 makes the forum the first page, ahead of the two seeded promotions,
		// so there are three pages.
		var game = new TestGame(w => w.Promotions.Insert(0, new World.Promo("Forum", "Talk with other players", "forum", ""))).LogIn("sceneHome");
		return game;
	}

	static ScrollSnapRect Snap => UnityEngine.Object.FindObjectOfType<ScrollSnapRect>();

	[Fact]
	public void PromotionsPageThroughByThemselvesAndWrapAround()
	{
		using var game = Home();
		// Three pages: the inserted forum page plus the two seeded promotions.
		Assert.Equal(3, Snap.GetPageCount());
		Assert.Equal(0, Snap.GetCurrentPage());
		// FHome moves on every 300 frames (10 s at 30 frames a second)
		game.Host.Command("wait 10");
		Assert.Equal(1, Snap.GetCurrentPage());
		// Each page shifts the content 100 units left here, so page 1 sits at x = -100; the value
		// is compared to one decimal place.
		Assert.Equal(-100f, game.Host.Get(Pages).GetComponent<RectTransform>().anchoredPosition.x, 1);
		game.Host.Command("wait 10");
		Assert.Equal(2, Snap.GetCurrentPage());
		game.Host.Command("wait 10");
		// From the last page the automatic advance wraps to page 0, and x returns to 0.
		Assert.Equal(0, Snap.GetCurrentPage());
		Assert.Equal(0f, game.Host.Get(Pages).GetComponent<RectTransform>().anchoredPosition.x, 1);
	}

	[Fact]
	public void NextScreenMovesOnAndStopsAtTheLastPage()
	{
		using var game = Home();
		game.Host.Command("call ScrollSnapRect.NextScreen");
		Assert.Equal(1, Snap.GetCurrentPage());
		game.Host.Command("call ScrollSnapRect.NextScreen");
		// The third call is made on the last page and does not move past it, so the page stays 2
		// with x at -200.
		game.Host.Command("call ScrollSnapRect.NextScreen");
		Assert.Equal(2, Snap.GetCurrentPage());
		Assert.Equal(-200f, game.Host.Get(Pages).GetComponent<RectTransform>().anchoredPosition.x, 1);
	}

	[Fact]
	public void MoreEventsPromotionShowsTheEventsPageOnEachOpen()
	{
		using var game = new TestGame(w => w.Promotions.Insert(0, new World.Promo("Events", "All events", "moreevents", ""))).LogIn("sceneHome");
		// Clicking twice checks that the events page loads again on the second open.
		for (int i = 0; i < 2; i++)
		{
			game.Host.Command("click " + Pages + "/promoteDesign(Clone)");
			Assert.Equal(game.Url + "/secure_api/webevents/index.php?userid=1&token=demotoken1", UnityEngine.Object.FindObjectOfType<UniWebView>().loadedUrl);
		}
	}

	[Fact]
	public void ForumPromotionOpensTheForumInTheWebView()
	{
		using var game = Home();
		// Clearing the static last URL keeps a value from an earlier test out of this one.
		UniWebView.LastUrl = null;
		game.Host.Command("click " + Pages + "/promoteDesign(Clone)");
		var web = UnityEngine.Object.FindObjectOfType<UniWebView>();
		Assert.True(web.shown);
		Assert.Equal(game.Url + "/secure_api/forum/index.php?userid=1&token=demotoken1", web.loadedUrl);
	}
}
