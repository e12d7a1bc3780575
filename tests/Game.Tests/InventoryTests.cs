using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>Both inventory screens (list, use, add slots) and sending an item to a friend.</summary>
public class InventoryTests
{
	/// <summary>Logs in, runs the data load (card catalogue, art, icons) as the game does before any screen, then opens scene.</summary>
	static TestGame LoadedInto(TestGame game, string scene)
	{
		game.LogIn("sceneLoadData");
		game.Host.Command("call FAssetLoad.DoDownloadData");
		game.Host.Command("wait 30");
		game.Host.Command("scene " + scene);
		return game;
	}

	static void ClickRow(TestGame game, string list, int index, string button = null)
	{
		var row = game.Host.Get(list).transform.GetChild(index);
		(button == null ? row : row.Find(button)).GetComponent<Button>().onClick.Invoke();
		game.Host.Settle();
	}

	[Fact]
	public void InventoryListUseItemAndAddSlots()
	{
		using var game = LoadedInto(new TestGame(), "sceneInventory");
		var demo = game.World.FindPlayer(1);
		var shown = demo.Items.Where(i => i.Amount > 0 && i.Tag is "item" or "ticket" or "card").ToList();
		Assert.Equal(shown.Count, game.Host.Get("Inventory/scrollBody").transform.childCount);
		ClickRow(game, "Inventory/scrollBody", shown.FindIndex(i => i.ItemId == "104"));
		game.Host.Command("click Inventory/sceneItem/content/ButtonUse");
		Assert.Equal(100, demo.Energy);
		Assert.Equal("100/100", game.Text("TopNavBar/textEnergy"));
		game.Host.Command("call FInventory.AddInventorySlot");
		game.Host.Command("click Inventory/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal((35, 450L), (demo.InvSlots, demo.Gems));
		Assert.EndsWith("/35", game.Text("Inventory/textUsed"));
	}

	[Fact]
	public void OldInventoryUsesAnItem()
	{
		using var game = LoadedInto(new TestGame(), "sceneItems");
		var demo = game.World.FindPlayer(1);
		int row = demo.Items.Where(i => i.Amount > 0 && i.Tag != "card").ToList().FindIndex(i => i.ItemId == "102");
		ClickRow(game, "Items/scrollBody", row, "ButtonItem");
		game.Host.Command("click Items/passCanvasObject/passUsePopUp(Clone)/WindowBox/ButtonUse");
		Assert.Equal((2, 100), (demo.Items.First(i => i.ItemId == "102").Amount, demo.Energy));
		Assert.Equal("Item Used: Energy refilled by 50%", game.Host.Boxes[^1]);
	}

	[Fact]
	public void SendItemToFriendWithAmountChecks()
	{
		using var game = new TestGame().LogIn("sceneGiftUser");
		ClickRow(game, "GiftUser/scrollBodyGift", 0, "btn_select");
		Assert.Equal("Eternal Key", game.Text("GiftUser/GiftSelectedName"));
		ClickRow(game, "GiftUser/scrollBodyFriends", 0, "btnSelect");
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
}
