/*
 * Accepts the first gift in the home screen's gift box and checks that the item reaches the
 * player, the row leaves the list and the next gift moves up to the first row.
 */
using Xunit;

namespace Game.Tests;

/// <summary>The gift box on the home screen: the player's gifts listed, one accepted.</summary>
public class GiftBoxTests
{
	[Fact]
	public void AcceptedGiftLeavesTheBoxAndIsThePlayers()
	{
		using var game = new TestGame().LogIn("sceneHome");
		var demo = game.World.FindPlayer(1);
		// Totals the amounts of all items with id "105", so the check holds whether the gift adds
		// a new stack or adds to an existing one.
		int Tickets() => demo.Items.Where(i => i.ItemId == "105").Sum(i => i.Amount);
		int tickets = Tickets();
		Assert.Equal("R Ticket x1", game.Text("GiftBox/giftAdaptor/listView/row0/textTitle"));
		Assert.Equal("Gift from Aria", game.Text("GiftBox/giftAdaptor/listView/row0/textInfo"));
		game.Host.Command("click GiftBox/giftAdaptor/listView/row0/btnAccept");
		Assert.Single(demo.GiftBox);
		// Accepting the "R Ticket x1" gift raises that total by exactly one.
		Assert.Equal(tickets + 1, Tickets());
		Assert.Equal("Coins x500", game.Text("GiftBox/giftAdaptor/listView/row0/textTitle"));
		// After the accept only one row is left, so row1 no longer exists.
		Assert.Throws<ArgumentException>(() => game.Host.Get("GiftBox/giftAdaptor/listView/row1"));
	}
}
