/*
 * Drives the inventory, old items and gift screens through the test host with the world's player 1
 * logged in, then checks both the world's stored player state and the texts the screens show. Row
 * indexes are computed by applying the expected screen filter to the player's item list, so an
 * index only points at the right row while that filter and order match the screen's. ClickRow is
 * the shared way to press a row, or a named button inside it, and let the screen react before
 * asserting.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>Both inventory screens (list, use, add slots) and sending an item or a card to a friend.</summary>
public class InventoryTests
{
	/// <summary>
	/// Invokes the Button's onClick directly on the row, or on its child named button, and then
	/// calls Settle so the screen's reactions finish before the caller asserts; a FindIndex result
	/// of -1 names no row, so the lookup must find the item.
	/// </summary>
	static void ClickRow(TestGame game, string list, int index, string button = null)
	{
		var row = game.Host.Get(list).transform.GetChild(index);
		(button == null ? row : row.Find(button)).GetComponent<Button>().onClick.Invoke();
		game.Host.Settle();
	}

	[Fact]
	public void InventoryListUseItemAndAddSlots()
	{
		using var game = new TestGame().LogIn("sceneInventory");
		var demo = game.World.FindPlayer(1);
		// The or-pattern binds inside the is test, so this keeps items with a positive amount
		// whose tag is any of the three; the screen must list them in this same order for the
		// index lookups below.
		var shown = demo.Items.Where(i => i.Amount > 0 && i.Tag is "item" or "ticket" or "card").ToList();
		Assert.Equal(shown.Count, game.Host.Get("Inventory/scrollBody").transform.childCount);
		// Opening row 104's detail and pressing Use must set the world's energy to 100 and refresh
		// the top bar, which shows the value over the maximum.
		ClickRow(game, "Inventory/scrollBody", shown.FindIndex(i => i.ItemId == "104"));
		game.Host.Command("click Inventory/sceneItem/content/ButtonUse");
		Assert.Equal(100, demo.Energy);
		Assert.Equal("100/100", game.Text("TopNavBar/textEnergy"));
		// AddInventorySlot only opens a confirm box; Yes commits, giving 35 slots and 450 gems
		// left, and the used counter's denominator follows the new slot count.
		game.Host.Command("call FInventory.AddInventorySlot");
		game.Host.Command("click Inventory/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal((35, 450L), (demo.InvSlots, demo.Gems));
		Assert.EndsWith("/35", game.Text("Inventory/textUsed"));
	}

	[Fact]
	public void SellingOutAStackLeavesTheNextSaleAtOne()
	{
		using var game = new TestGame().LogIn("sceneInventory");
		var shown = game.Demo.Items.Where(i => i.Amount > 0 && i.Tag is "item" or "ticket" or "card").ToList();
		ClickRow(game, "Inventory/scrollBody", shown.FindIndex(i => i.ItemId == "105"));
		// Two of item 105 are sold first, so reopening item 104 checks that the amount field
		// resets to 1 instead of keeping the 2 typed for the earlier sale.
		game.Host.Command("type Inventory/sceneItem/content/inputAmount 2");
		game.Host.Command("click Inventory/sceneItem/content/ButtonSell");
		game.Host.Command("click Inventory/passCanvas/ConfirmBox/ButtonYes");
		ClickRow(game, "Inventory/scrollBody", shown.FindIndex(i => i.ItemId == "104"));
		Assert.Equal("1", game.Text("Inventory/sceneItem/content/inputAmount"));
		game.Host.Command("click Inventory/sceneItem/content/ButtonSell");
		// With the amount at 1 the confirm text quotes 250 coins.
		Assert.Equal("Sell: Are you sure you want to sell for 250 coins?", game.Host.Boxes[^1]);
	}

	[Fact]
	public void OldInventoryUsesAnItem()
	{
		using var game = new TestGame().LogIn("sceneItems");
		var demo = game.World.FindPlayer(1);
		// The old screen lists every non-card item with a positive amount, so its row index is
		// found with this filter rather than the tag list of the newer screen.
		int row = demo.Items.Where(i => i.Amount > 0 && i.Tag != "card").ToList().FindIndex(i => i.ItemId == "102");
		ClickRow(game, "Items/scrollBody", row, "ButtonItem");
		game.Host.Command("click Items/passCanvasObject/passUsePopUp(Clone)/WindowBox/ButtonUse");
		// After one use the stack must read 2 and energy 100.
		Assert.Equal((2, 100), (demo.Items.First(i => i.ItemId == "102").Amount, demo.Energy));
		Assert.Equal("Item Used: Energy refilled by 50%", game.Host.Boxes[^1]);
	}

	[Fact]
	public void SendItemToFriendWithAmountChecks()
	{
		using var game = new TestGame().LogIn("sceneGiftUser");
		// The first gift row must be item 101, shown by its name, and the first friend row player
		// 2, whose gift box receives the item.
		ClickRow(game, "GiftUser/scrollBodyGift", 0, "btn_select");
		Assert.Equal("Eternal Key", game.Text("GiftUser/GiftSelectedName"));
		ClickRow(game, "GiftUser/scrollBodyFriends", 0, "btnSelect");
		// Amounts go from high to low: 9 exceeds the per-gift maximum, 3 passes that but exceeds
		// the stock, and 1 passes both and opens the confirm box.
		game.Host.Command("type GiftUser/inputItemText 9");
		game.Host.Command("call _GiftSender.SendGift");
		Assert.Equal("Invalid Amount: You can't send more then max allowed per gift", game.Host.Boxes[^1]);
		game.Host.Command("type GiftUser/inputItemText 3");
		game.Host.Command("call _GiftSender.SendGift");
		Assert.Equal("Invalid Amount: You do not have enough stock, try again", game.Host.Boxes[^1]);
		game.Host.Command("type GiftUser/inputItemText 1");
		game.Host.Command("call _GiftSender.SendGift");
		game.Host.Command("click GiftUser/passCanvas/ConfirmBox/ButtonYes");
		Assert.Contains(game.World.FindPlayer(2).GiftBox, g => g.ItemId == "101" && g.From == "Demo");
		Assert.Equal(1, game.World.FindPlayer(1).Items.First(i => i.ItemId == "101").Amount);
	}

	[Fact]
	public void SendCardToFriend()
	{
		using var game = new TestGame().LogIn("sceneGiftUser");
		ClickRow(game, "GiftUser/scrollBodyFriends", 0, "btnSelect");
		// Sending before any card is picked shows an error in a confirm box, closed with No before
		// the card list is opened.
		game.Host.Command("call _GiftSendCardSelect.SendCardToUser");
		Assert.Equal("Error: Please select a card!", game.Host.Boxes[^1]);
		game.Host.Command("click GiftUser/passCanvas/ConfirmBox/ButtonNo");
		game.Host.Command("call _GiftSendCardSelect.ShowScreen");
		// The UID of the list view's first entry is read before row0 is pressed, so the gift can
		// be matched to that exact card; the gift's CardUid is joined to an empty string to
		// compare as text.
		string uid = ((SendGiftData)Player.Host.Has<NSUListView.IUListView>(game.Host.Get("GiftUser/mAdaptor/listView")).Data[0]).card.cardUID;
		game.Host.Command("click GiftUser/mAdaptor/listView/row0/btnSelect");
		game.Host.Command("call _GiftSendCardSelect.SendCardToUser");
		game.Host.Command("click GiftUser/passCanvas/ConfirmBox/ButtonYes");
		Assert.Contains(game.World.FindPlayer(2).GiftBox, g => g.Type == "card" && "" + g.CardUid == uid && g.From == "Demo");
		Assert.Equal("Gift Sent: You sucessfully sent gift to Aria", game.Host.Boxes[^1]);
	}
}
