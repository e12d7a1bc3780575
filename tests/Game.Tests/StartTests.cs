using Xunit;

namespace Game.Tests;

public class StartTests
{
	[Fact]
	public void NoSavedLoginShowsLoginAndGuest()
	{
		using var game = new TestGame().Boot();
		Assert.Equal("Not logged in", game.Text("StartScreen/textLoggedAs"));
		Assert.True(game.Host.Get("StartScreen/btnLogin").activeSelf);
		Assert.True(game.Host.Get("StartScreen/btnGuest").activeSelf);
	}
}
