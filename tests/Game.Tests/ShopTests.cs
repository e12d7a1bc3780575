/*
 * Buys in each shop screen and checks that the world's balances and cards change by the listed
 * price and amount, or stay the same where the purchase is refused. List rows are clones with
 * shared names, so some buttons are found by searching the scene's transforms; Yes presses the
 * open confirm box's Yes and settles. Box texts are mostly searched in the whole list the host
 * recorded, so earlier boxes do not affect the check.
 */
using Player;
using Xunit;

namespace Game.Tests;

/// <summary>The bazaar, forge and mine, the gem and spellbind packs, the store and the market.</summary>
public class ShopTests
{

	/// <summary>Presses Yes on the confirm box that is open.</summary>
	static void Yes(TestGame g)
	{
		// Last takes the final ConfirmBox FindObjectsOfType returns; with one box open that is the
		// one pressed.
		var box = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Last(t => t.name == "ConfirmBox");
		Host.Has<UnityEngine.UI.Button>(box.Find("ButtonYes").gameObject).onClick.Invoke();
		g.Host.Settle();
	}

	[Fact]
	public void BuyInTheBazaar()
	{
		using var game = new TestGame().LogIn("sceneBazaar");
		long gems = game.Demo.Gems;
		var item = game.World.Bazaar.First(s => s.Id == "bz_sb");
		long sb = game.Demo.Sb;
		// The bazaar row is the parent of the textID child reading bz_sb, and its buy button is
		// found under that same parent.
		var row = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().First(t => t.name == "textID" && Host.TextOf(t.gameObject) == "bz_sb").parent;
		Host.Has<UnityEngine.UI.Button>(row.Find("ButtonBuy").gameObject).onClick.Invoke();
		Yes(game);
		Assert.Contains("Success: You bought " + item.Title, game.Host.Boxes);
		Assert.Equal(gems - item.Cost, game.Demo.Gems);
		Assert.Equal(sb + item.Amount, game.Demo.Sb);
	}

	[Theory]
	[InlineData("sceneForge", "Forge")]
	[InlineData("sceneMine", "Mine")]
	public void BuyInTheForgeAndTheMine(string scene, string root)
	{
		using var game = new TestGame().LogIn(scene);
		// Both screens use the same row prefab and charge mithril, so the first item of either
		// list goes through one path; afterwards the stock text shows the world's ShopStock minus
		// one.
		var item = (root == "Forge" ? game.World.Forge : game.World.Mine)[0];
		long mit = game.Demo.Mithril;
		game.Host.Command($"click {root}/scrollBody/passForgeItem(Clone)/ButtonForge");
		Yes(game);
		Assert.Contains($"Acquired: You acquired {item.Amount}x {item.Title}", game.Host.Boxes);
		Assert.Equal(mit - item.Cost, game.Demo.Mithril);
		Assert.Equal($"{game.World.ShopStock - 1} LEFT", game.Text($"{root}/scrollBody/passForgeItem(Clone)/TextStock"));
	}

	[Theory]
	[InlineData("sceneGems", "Gems")]
	[InlineData("sceneSpellBind", "SpellBind")]
	public void BuyACardPackAndTheRevealPlays(string scene, string root)
	{
		using var game = new TestGame().LogIn(scene);
		// Gem packs are paid in gems and spellbind packs in Sb; the pack's Count cards are added
		// to the player and, after the reveal runs, as many FSummonCard objects exist.
		var pack = (root == "Gems" ? game.World.GemPacks : game.World.SbPacks)[0];
		long before = root == "Gems" ? game.Demo.Gems : game.Demo.Sb;
		int cards = game.World.CardsOf(game.Demo).Count();
		game.Host.Command($"click {root}/scrollView/itemDesign(Clone)");
		Yes(game);
		Assert.Equal(before - pack.Price, root == "Gems" ? game.Demo.Gems : game.Demo.Sb);
		Assert.Equal(cards + pack.Count, game.World.CardsOf(game.Demo).Count());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<FSummon>());
		if (root == "Gems") game.Host.Command("click Gems/passCanvas/SceneSummon(Clone)/target"); // tap to open (spellbind skips the effects)
		game.Host.Command("wait 5");
		Assert.Equal(pack.Count, UnityEngine.Object.FindObjectsOfType<FSummonCard>().Length);
	}

	[Fact]
	public void TheGemShopShowsTheBalanceOfEachVisitAndPlayer()
	{
		using var game = new TestGame().LogIn("sceneGems");
		game.Host.Command("click Gems/scrollView/itemDesign(Clone)");
		Yes(game);
		// Reopening through home, then logging in as player 2, checks that the gem text is read
		// fresh on each visit and for whoever is logged in.
		game.Open("sceneHome").Open("sceneGems");
		Assert.Equal("<color=yellow> GEMS:</color> " + game.Demo.Gems, game.Text("Gems/textCurrentGems"));
		game.Open("sceneLogin");
		game.Host.Command("type LoginScreen/textEmail aria@example.com");
		game.Host.Command("type LoginScreen/textPassword secret1");
		game.Host.Command("call UserLogin.LoginUser");
		game.Open("sceneGems");
		Assert.Equal("<color=yellow> GEMS:</color> " + game.World.FindPlayer(2).Gems, game.Text("Gems/textCurrentGems"));
	}

	[Fact]
	public void ANetworkErrorOnAPackBuyShowsOneBoxOnly()
	{
		using var game = new TestGame().LogIn("sceneSpellBind");
		game.Host.Command("click SpellBind/scrollView/itemDesign(Clone)");
		// The server stops after the confirm box opens but before Yes, so the buy request itself
		// fails; only boxes added from this point are compared, and exactly one host error may
		// appear.
		game.Server.StopAsync().GetAwaiter().GetResult();
		int before = game.Host.Boxes.Count;
		Yes(game);
		Assert.Equal(new[] { "Host Error: Server is currently down or maintenance, make sure you have working internet connection." },
			game.Host.Boxes.Skip(before));
	}

	[Fact]
	public void TheStoresRealMoneyPurchaseIsRefused()
	{
		using var game = new TestGame().LogIn("sceneStore");
		long gems = game.Demo.Gems;
		game.Host.Command("click Store/scrollBody/gemItemUi(Clone)/Button");
		Yes(game);
		// A refused store purchase ends in an error box and leaves the gem balance unchanged.
		Assert.Contains("Error: Purchase failed, please reload the store to try and buy again, press ok to continue", game.Host.Boxes);
		Assert.Equal(gems, game.Demo.Gems);
	}

	[Fact]
	public void TheMarketShowsItsPacksAndItsPurchaseIsRefused()
	{
		using var game = new TestGame().LogIn("sceneMarket");
		Assert.Equal(game.World.MarketPacks[0].Title, game.Text("Market/scrollPackage/rowDesign(Clone)/textTitle"));
		Host.Has<FStoreItemData>(game.Host.Get("Market/scrollPackage/rowDesign(Clone)")).OnClick(); // the row's own button
		game.Host.Settle();
		// The preview opened by the row shows the same first pack title.
		Assert.Equal(game.World.MarketPacks[0].Title, game.Text("Market/passCanvas/scenePreview(Clone)/content/header/textTitle"));
		game.Host.Command("click Market/passCanvas/scenePreview(Clone)/content/ButtonBuy");
		// Buy must leave exactly one box in the whole test, the declined payment.
		Assert.Equal(new[] { "Error: PaymentDeclined" }, game.Host.Boxes); // the billing stand-in declines; nothing reaches the server
	}
}
