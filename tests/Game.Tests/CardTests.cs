/*
 * End-to-end tests of the card screens. Each test seeds the game's server world, optionally
 * through the setup delegate passed to TestGame, logs the demo player into one scene, then drives
 * it through host commands ("click", "call", "wait") and direct presses of list rows. The checks
 * read both sides: screen texts and message boxes from the host, and decks, coins and cards from
 * the server world. The helpers below find a list's rows by scene path and use reflection to reach
 * each row's card and select button, so one helper serves every row type.
 */
using NSUListView;
using Player;
using Xunit;

namespace Game.Tests;

/// <summary>The card screens: decks, evolve and XP upgrade, sacrifice, sell, manage and the hall of eternals.</summary>
public class CardTests
{
	/// <summary>
	/// A fresh list on each call, so counting or filtering it after a screen action reflects the
	/// world as it is then.
	/// </summary>
	static List<GameServer.OwnedCard> Mine(TestGame g) => g.World.CardsOf(g.Demo).ToList();
	/// <summary>The rows a list view of the scene shows, by the row's component type.</summary>
	static List<T> Rows<T>(string listPath, TestGame g) where T : IUListItemView =>
		Host.Has<IUListView>(g.Host.Get(listPath)).Rows.Cast<T>().ToList();
	/// <summary>
	/// Invokes the onClick listeners directly, then settles the host before returning, so every
	/// Press pairs the invoke with a settle before the test checks anything.
	/// </summary>
	static void Press(TestGame g, UnityEngine.UI.Button b) { b.onClick.Invoke(); g.Host.Settle(); }
	/// <summary>The item a row shows, and its card.</summary>
	static object DataOf(IUListItemView row)
	{
		// The list view is found on the row's parent object, so this only works for rows that sit
		// directly under their list.
		var list = Host.Has<IUListView>(row.transform.parent.gameObject);
		// Relies on Rows and Data lining up index for index: row n shows Data[n].
		return list.Data[list.Rows.ToList().IndexOf(row)];
	}
	/// <summary>
	/// Reads a public property named "card" through reflection, so any item type that has one
	/// works. DataOf runs twice, and the cast throws if the value is not an FCard.
	/// </summary>
	static FCard CardOf(IUListItemView row) => (FCard)DataOf(row).GetType().GetProperty("card").GetValue(DataOf(row));
	/// <summary>Presses the select button of the row showing that card.</summary>
	static void PickRow(TestGame game, string list, string uid)
	{
		// Card uids are compared as strings, which is why callers pass "" + Uid. First throws if
		// no row shows the card, so a missing row fails the test at this point.
		var row = Rows<IUListItemView>(list, game).First(r => CardOf(r).cardUID == uid);
		// The public field btnSelect is read by reflection, which lets the deck, evolve,
		// sacrifice, sell and manage rows all share this helper.
		Press(game, (UnityEngine.UI.Button)row.GetType().GetField("btnSelect").GetValue(row));
	}
	const string EvoList = "Evo/PopUpScreen/mAdaptor/listView";

	[Fact]
	public void DeckShowsItsCardsAndPagesToTheNextDeck()
	{
		using var game = new TestGame().LogIn("sceneDecks");
		var deck = game.World.DeckCards(game.Demo, 1);
		// The expected party cost is the sum of deck 1's card costs, shown against the player's
		// cap.
		int cost = deck.Sum(c => GameServer.World.Info(c).PartyCost);
		Assert.Equal($"Party Cost: {cost}/{game.World.Ext(game.Demo).PartyCost}", game.Text("Decks/textPC"));
		Assert.Equal("Attack: " + deck.Sum(GameServer.World.CardAtk), game.Text("Decks/textAtk"));
		Assert.True(game.Host.Get("Decks/btnActive").activeSelf);
		// Deck 2 starts empty, so the screen reports it, shows a cost of 0 and offers to set it
		// active, because deck 1 is the active one.
		game.Host.Command("call _DeckInit.NextDeck");
		Assert.Equal("DECK: 2", game.Text("Decks/txtCurrentDeck"));
		Assert.Contains(": Empty Deck", game.Host.Boxes);
		Assert.Equal("Party Cost: 0/" + game.World.Ext(game.Demo).PartyCost, game.Text("Decks/textPC"));
		Assert.True(game.Host.Get("Decks/btnSetActive").activeSelf);
	}

	[Fact]
	public void AddRemoveSaveAndSetActiveChangeTheServersDeck()
	{
		using var game = new TestGame().LogIn("sceneDecks");
		var deck = game.World.Ext(game.Demo).Decks[1];
		int gone = deck[0];
		game.Host.Command("click Decks/DeckContentView/DeckCardPrefab(Clone)/ButtonX"); // the first slot's card goes
		game.Host.Command("click Decks/DeckContentView/DeckCardPrefab(Clone)/ButtonAdd"); // the picker flips in, then lists the cards
		var rows = Rows<DeckListItem>("Decks/CardSelectScreen/mAdaptor/listView", game);
		Assert.Equal(Mine(game).Count, rows.Count);
		// The remaining budget is read from _DeckInit's static totals after the first slot was
		// emptied.
		int free = _DeckInit.tot_user_party_cost - _DeckInit.tot_used_partycost;
		// The chosen row is selectable, is not the card just removed and fits the budget, so the
		// pick is accepted and its tick shows.
		var pick = rows.First(r => r.btnSelect.gameObject.activeSelf && CardOf(r).cardUID != "" + gone && int.Parse(CardOf(r).cardPartyCost) <= free);
		Press(game, pick.btnSelect);
		Assert.True(pick.btnSelectChecked.gameObject.activeSelf);
		game.Host.Command("call _DeckInit.SaveCards");
		Assert.Contains(": Updated Deck", game.Host.Boxes);
		// The deck only changes on the server after SaveCards; this checks both the removal and
		// the addition.
		Assert.DoesNotContain(gone, game.World.Ext(game.Demo).Decks[1]);
		Assert.Contains(int.Parse(CardOf(pick).cardUID), game.World.Ext(game.Demo).Decks[1]);
		game.Host.Command("call _DeckInit.NextDeck");
		// Setting deck 2 active moves ActiveDeck to 2, and the active badge shows on that deck.
		game.Host.Command("call _DeckInit.SetDeckActive");
		Assert.Equal(2, game.World.Ext(game.Demo).ActiveDeck);
		Assert.True(game.Host.Get("Decks/btnActive").activeSelf);
	}

	[Fact]
	public void PickerRefusesAnEleventhCardAndACardOverThePartyCost()
	{
		using var game = new TestGame(w =>
		{
			var p = w.Players[1];
			// The cap of 200 leaves room for any card, so only the ten-card limit can refuse the
			// first extra pick.
			w.Ext(p).PartyCost = 200;
			w.Ext(p).Decks[1].Clear();
			for (int i = 0; i < 10; i++) w.Ext(p).Decks[1].Add(w.GiveCard(p, "cave_imp_evo1").Uid); // party cost 4 each
			w.GiveCard(p, "cave_imp_evo1");
			w.GiveCard(p, "fire_fox_evo1"); // party cost 9
		}).LogIn("sceneDecks");
		const string slot = "Decks/DeckContentView/DeckCardPrefab(Clone)/";
		const string list = "Decks/CardSelectScreen/mAdaptor/listView";
		// Emptying one slot leaves nine cards, so the tenth pick is taken and the eleventh is
		// refused.
		game.Host.Command("click " + slot + "ButtonX");
		game.Host.Command("click " + slot + "ButtonAdd");
		// Only selectable rows costing 4 are kept: the imps not in the deck, the freed one
		// included.
		var free = Rows<DeckListItem>(list, game).Where(r => r.btnSelect.gameObject.activeSelf && CardOf(r).cardPartyCost == "4").ToList();
		Press(game, free[0].btnSelect); // the tenth card
		Press(game, free[1].btnSelect);
		Assert.Contains("Max Cards Selected: You already selected maximum cards allowed", game.Host.Boxes);
		Assert.Equal(10, UnityEngine.Object.FindObjectOfType<_DeckInit>().SelectedCardsCount());
		// The deck reloads with its saved ten imps (40); emptying a slot leaves 36 used, so 41 -
		// 36 = 5 free, which is less than the fox's 9.
		game.World.Ext(game.Demo).PartyCost = 41; // the deck is loaded again with room for 5 more
		game.Host.Command("call _DeckInit.NextDeck");
		game.Host.Command("call _DeckInit.PreviousDeck");
		game.Host.Command("click " + slot + "ButtonX");
		game.Host.Command("click " + slot + "ButtonAdd");
		var fox = Rows<DeckListItem>(list, game).First(r => CardOf(r).cardId == "fire_fox_evo1");
		Press(game, fox.btnSelect);
		Assert.Contains("Party Cost: You need more party cost to add this card", game.Host.Boxes);
		Assert.False(fox.btnSelectChecked.gameObject.activeSelf);
	}

	[Fact]
	public void EvolveATargetWithAnOffering()
	{
		GameServer.OwnedCard target = null, offer = null;
		using var game = new TestGame(w => { target = w.GiveCard(w.Players[1], "cave_imp_evo1"); offer = w.GiveCard(w.Players[1], "cave_imp_evo1"); }).LogIn("sceneEvo");
		long coins = game.Demo.Coins;
		game.Host.Command("call _EvoInt.StartEvo");
		Assert.Contains("Select Target: Please select a target card", game.Host.Boxes);
		game.Host.Command("call _EvoInt.ShowSelectionScreenTarget");
		PickRow(game, EvoList, "" + target.Uid);
		// The evolve cost of 400 is shown against the player's coins once a target is chosen.
		Assert.Equal("Coins: <color=#ffffff>400</color>/" + coins, game.Text("Evo/textCoins"));
		game.Host.Command("call _EvoInt.StartEvo");
		Assert.Contains("Select Offering: Please select a offering card", game.Host.Boxes);
		game.Host.Command("call _EvoInt.ShowSelectionScreenOffer");
		// With a cave imp as the target, the offering list holds only cave_imp_evo cards.
		Assert.All(Rows<EvoListDesign>(EvoList, game), r => Assert.StartsWith("cave_imp_evo", CardOf(r).cardId));
		PickRow(game, EvoList, "" + offer.Uid);
		game.Host.Command("call _EvoInt.ShowSelectionScreenOffer"); // the chosen offering is ticked; untick it, then pick it again
		var ticked = Rows<EvoListDesign>(EvoList, game).Single(r => CardOf(r).cardUID == "" + offer.Uid);
		// Pressing the ticked button unselects the offering, and the name label goes back to its
		// prompt.
		Press(game, ticked.btnSelectChecked);
		Assert.Equal("Select Offering Card", game.Text("Evo/offerCardName"));
		PickRow(game, EvoList, "" + offer.Uid);
		Assert.Equal("Cave Imp", game.Text("Evo/offerCardName"));
		game.Host.Command("call _EvoInt.StartEvo");
		game.Host.Command("click Evo/passCanvasObject/ConfirmBox/ButtonYes");
		// After the confirm, the target becomes stage 2, the offering is gone and 400 coins are
		// charged.
		Assert.Equal("cave_imp_evo2", target.CardId);
		Assert.DoesNotContain(offer, game.World.Cards);
		Assert.Equal(coins - 400, game.Demo.Coins);
		Assert.Equal("Coins: <color=#ffffff>400</color>/" + (coins - 400), game.Text("Evo/textCoins"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<EvoEffectSc>()); // the evolve effect plays, then goes
		// Eight seconds of waiting lets the evolve effect finish, after which it is gone and the
		// offering slot is reset.
		game.Host.Command("wait 8");
		Assert.Null(UnityEngine.Object.FindObjectOfType<EvoEffectSc>());
		Assert.Equal("Select Offering Card", game.Text("Evo/offerCardName"));
	}

	[Fact]
	public void EvolveWithoutTheCoinsIsRefused()
	{
		GameServer.OwnedCard target = null, offer = null;
		// 399 coins is one short of the 400 that evolving a cave imp costs in
		// EvolveATargetWithAnOffering.
		using var game = new TestGame(w => { target = w.GiveCard(w.Players[1], "cave_imp_evo1"); offer = w.GiveCard(w.Players[1], "cave_imp_evo1"); w.Players[1].Coins = 399; }).LogIn("sceneEvo");
		game.Host.Command("call _EvoInt.ShowSelectionScreenTarget");
		PickRow(game, EvoList, "" + target.Uid);
		game.Host.Command("call _EvoInt.ShowSelectionScreenOffer");
		PickRow(game, EvoList, "" + offer.Uid);
		game.Host.Command("call _EvoInt.StartEvo");
		game.Host.Command("click Evo/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Contains("Out Of Coins: You don't have enough coins", game.Host.Boxes);
		// A refused evolve changes nothing: the target keeps its stage and the offering stays
		// owned.
		Assert.Equal("cave_imp_evo1", target.CardId);
		Assert.Contains(offer, game.World.Cards);
	}

	[Fact]
	public void UpgradeAnXpCard()
	{
		GameServer.OwnedCard xp = null;
		using var game = new TestGame(w => { xp = w.GiveCard(w.Players[1], "angelmon_fire_evo1"); w.GiveCard(w.Players[1], "angelmon_fire_evo1"); }).LogIn("sceneEvo");
		game.Host.Command("call _EvoInt.ShowSelectionScreenTarget");
		PickRow(game, EvoList, "" + xp.Uid); // an XP card opens the upgrade panel instead of becoming the target
		int same = Mine(game).Count(c => c.CardId == "angelmon_fire_evo1");
		// "You have" counts the other cards of the same kind, so the picked card itself is left
		// out (same - 1).
		Assert.EndsWith("You have: " + (same - 1), game.Text("Evo/sceneUpgrade/content/re_bg/textRequirement"));
		Assert.True(game.Host.Get("Evo/btnUpgrade").activeSelf);
		game.Host.Command("call _EvoInt.DoUpgradeCard");
		game.Host.Command("click Evo/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Contains("Success: Angelmon Fire was upgraded to stage 2", game.Host.Boxes);
		Assert.Equal("angelmon_fire_evo2", xp.CardId);
		// The count drops by two: one card became stage 2 and another of its kind was consumed.
		Assert.Equal(same - 2, Mine(game).Count(c => c.CardId == "angelmon_fire_evo1")); // it ate one of its kind
	}

	[Fact]
	public void SacrificeCardsIntoATarget()
	{
		GameServer.OwnedCard target = null, a = null, b = null;
		using var game = new TestGame(w =>
		{
			var p = w.Players[1];
			w.GiveCard(p, "retired_card_evo1"); // not in the client's card data: skipped, the cards after it still listed
			target = w.GiveCard(p, "fire_fox_evo1"); a = w.GiveCard(p, "cave_imp_evo1"); b = w.GiveCard(p, "angelmon_fire_evo1");
		}).LogIn("sceneSacrifice");
		const string list = "Sacrifice/PopUpScreen/mAdaptor/listView";
		long coins = game.Demo.Coins;
		// Each entry point checks its step in order: no cards before a target, no consuming
		// without a target or without cards.
		game.Host.Command("call _SacInt.ShowSelectionScreen");
		Assert.Contains("Select Target: Please select a target card first", game.Host.Boxes);
		game.Host.Command("call _SacInt.StartConsume");
		Assert.Contains("Select Target: Please select a target card", game.Host.Boxes);
		game.Host.Command("call _SacInt.ShowSelectionScreenTaregt");
		PickRow(game, list, "" + target.Uid);
		Assert.Equal("Fire Fox", game.Text("Sacrifice/textCardName"));
		game.Host.Command("call _SacInt.StartConsume");
		Assert.Contains("Select Cards: Please select cards to consume", game.Host.Boxes);
		game.Host.Command("call _SacInt.ShowSelectionScreen");
		PickRow(game, list, "" + a.Uid);
		PickRow(game, list, "" + b.Uid);
		// The counter shows the two picks against a limit of 10.
		Assert.Equal("Cards selected 2/10", game.Text("Sacrifice/PopUpScreen/textCardsSelected"));
		game.Host.Command("call _SacInt.ClosePopUp");
		game.Host.Command("call _SacInt.StartConsume");
		game.Host.Command("click Sacrifice/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.DoesNotContain(a, game.World.Cards);
		Assert.DoesNotContain(b, game.World.Cards);
		Assert.True(target.Level > 1);
		// Each consumed card costs the target's Value in coins, so two cards cost twice that.
		Assert.Equal(coins - 2 * GameServer.World.Info(target).Value, game.Demo.Coins);
		game.Host.Command("wait 3");
		// After three seconds the effect shows the level change, read from the target's level on
		// the server.
		Assert.Equal("Level 1 to " + target.Level, game.Text("Sacrifice/passCanvasObject/sceneEffect(Clone)/textInfo")); // the server's info
		game.Host.Command("click Sacrifice/passCanvasObject/sceneEffect(Clone)/buttonContinue");
		Assert.Null(UnityEngine.Object.FindObjectOfType<SacEffectCards>());
	}

	[Fact]
	public void SellCardsWithItsChecks()
	{
		// Twenty-one imps, one more than the sell limit of twenty.
		using var game = new TestGame(w => { for (int i = 0; i < 21; i++) w.GiveCard(w.Players[1], "cave_imp_evo1"); }).LogIn("sceneSellEternals");
		const string list = "Sell/mAdaptor/listView";
		long coins = game.Demo.Coins;
		game.Host.Command("call _SellEternalViewCards.OnClickSell");
		Assert.Contains("No Cards Selected: Please select cards to sell", game.Host.Boxes);
		// The showcase card and locked cards are left out, since the sell list should not take
		// them.
		var imps = Mine(game).Where(c => c.CardId == "cave_imp_evo1" && c.Uid != game.Demo.RepCardUid && !c.Locked).Take(21).ToList();
		foreach (var c in imps) PickRow(game, list, "" + c.Uid);
		// The 21st pick is refused, and the counter stays at 20/20.
		Assert.Contains("Max Cards Selected: You can't select more than 20 cards", game.Host.Boxes);
		Assert.Equal("Selected: 20/20", game.Text("Sell/textSelectedCards"));
		game.Host.Command("call _SellEternalViewCards.OnClickSell");
		game.Host.Command("click Sell/passCanvas/ConfirmBox/ButtonYes");
		// Twenty cards sold for 4000 coins works out to 200 each.
		Assert.Contains("Cards Sold: You sold cards and 4000 coins are added to your account!", game.Host.Boxes);
		Assert.Equal(coins + 4000, game.Demo.Coins);
		// Exactly one of the 21 imps is still owned: the refused pick.
		Assert.Single(imps, c => game.World.Cards.Contains(c)); // the 21st stays
	}

	[Fact]
	public void CardDetailProtectUnprotectShowcaseAndEnshrine()
	{
		GameServer.OwnedCard fox = null;
		using var game = new TestGame(w => fox = w.GiveCard(w.Players[1], "fire_fox_evo1")).LogIn("sceneManageEternals");
		PickRow(game, "Manage/mAdaptor/listView", "" + fox.Uid);
		Assert.Equal("Fire Fox (R)", game.Text("Manage/textCardTitle"));
		Assert.Contains("ATTACK: <color=white> " + GameServer.World.CardAtk(fox) + " </color>", game.Text("Manage/textCardInfo"));
		game.Host.Command("call _ManageShowCard.OnClickLockCard");
		Assert.Contains("Card Locked: Card was locked successfully!", game.Host.Boxes);
		Assert.True(fox.Locked && game.Host.Get("Manage/btnUnProtect").activeSelf);
		game.Host.Command("call _ManageShowCard.OnClickUnLockCard");
		Assert.Contains("Card Unlocked: Card was unlocked successfully!", game.Host.Boxes);
		Assert.False(fox.Locked);
		game.Host.Command("call _ManageShowCard.OnClickShowcase");
		Assert.Contains("Showcased Card: Card was set as showcase successfully!", game.Host.Boxes);
		Assert.Equal(fox.Uid, game.Demo.RepCardUid);
		// Once the card is the showcase, unlocking it is refused and the lock stays.
		game.Host.Command("call _ManageShowCard.OnClickUnLockCard"); // the showcase card stays protected
		Assert.Contains("Showcased Card: This card can't be unlocked as it's set as showcase card. please change showcase card", game.Host.Boxes);
		Assert.True(fox.Locked);
		game.Host.Command("call _ManageShowCard.GoEnshrine");
		// Enshrining loads the sacrifice scene with this card already chosen as its target.
		Assert.Equal("sceneSacrifice", game.Host.Loaded.Last());
		Assert.Equal("Fire Fox", game.Text("Sacrifice/textCardName")); // the card is the sacrifice target
	}

	/// <summary>The card's element comes from the client's card data (the server's catalogue is built from it).</summary>
	[Theory]
	[InlineData("wyvern_evo1", "wind")]
	[InlineData("grand_cleric_water_evo1", "water")]
	public void CardDetailShowsTheCardsElement(string cardId, string element)
	{
		GameServer.OwnedCard card = null;
		using var game = new TestGame(w => card = w.GiveCard(w.Players[1], cardId)).LogIn("sceneManageEternals");
		PickRow(game, "Manage/mAdaptor/listView", "" + card.Uid);
		Assert.Contains("ELEMENT TYPE: <color=white> " + element + " </color>", game.Text("Manage/textCardInfo"));
	}

	[Fact]
	public void ACardWithoutArtStillShowsItsOwnDetail()
	{
		GameServer.OwnedCard fox = null, wyvern = null;
		using var game = new TestGame(w => { fox = w.GiveCard(w.Players[1], "fire_fox_evo1"); wyvern = w.GiveCard(w.Players[1], "wyvern_evo1"); }).LogIn("sceneManageEternals");
		PickRow(game, "Manage/mAdaptor/listView", "" + fox.Uid);
		// The card's art file is the cardImagePath plus ".png" under persistentDataPath; deleting
		// it leaves the wyvern with no art to show.
		File.Delete(Path.Combine(UnityEngine.Application.persistentDataPath, CardManager.cardManager.getFCard("wyvern_evo1").cardImagePath + ".png"));
		CardManager.cardManager.defaulCard = null; // a scene with no default art
		PickRow(game, "Manage/mAdaptor/listView", "" + wyvern.Uid);
		// The title and element still come from the wyvern's card data, not the fox shown before
		// it.
		Assert.Equal("Wyvern (SR)", game.Text("Manage/textCardTitle"));
		Assert.Contains("ELEMENT TYPE: <color=white> wind </color>", game.Text("Manage/textCardInfo"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)] // a player who has seen no card still sees the whole gallery, every card unseen
	public void HallOfEternalsCountsTheSeenCards(bool seenNone)
	{
		// With seenNone, the player keeps no cards and an empty Seen set, so the count reads 0.
		using var game = new TestGame(w => { if (seenNone) { var p = w.Players[1]; w.RemoveCards(p, w.CardsOf(p)); w.Ext(p).Seen.Clear(); } }).LogIn("sceneHallEternals");
		int seen = game.World.Ext(game.Demo).Seen.Count, all = GameServer.World.Catalogue.Count;
		Assert.StartsWith($"Eternals gathered: {seen}/{all}", game.Text("Hall/textSeenCards"));
		// The gallery lists the whole catalogue whatever has been seen; only the count changes.
		Assert.Equal(all, Rows<HallListDesign>("Hall/mAdaptor/listView", game).Count);
	}
}
