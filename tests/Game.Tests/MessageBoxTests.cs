/*
 * Checks the shared pieces the screens rely on, each test booting its own TestGame: the JSON key
 * test on FMessageBox.mb, message and confirm boxes and their callbacks, the spinner while a
 * request runs, and the saved login and image cache on FastDataManager.fastData. A box or spinner
 * counts as gone when Host.Get or Click throws ArgumentException for its path.
 */
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The rules the screens rest on: the JSON key test, message and confirm boxes, the saved login, the pack-image cache.</summary>
public class MessageBoxTests
{
	[Fact]
	public void JsonDataContainsKeyOnlyForObjectsHoldingTheKey()
	{
		using var game = new TestGame().Boot();
		var mb = FMessageBox.mb;
		Assert.True(mb.JsonDataContainsKey(JsonMapper.ToObject("{\"error\":\"success\"}"), "error"));
		Assert.False(mb.JsonDataContainsKey(JsonMapper.ToObject("{\"ok\":1}"), "error"));
		// An array holding an object with the key still gives false, so only a top-level JSON
		// object qualifies; null gives false rather than throwing.
		Assert.False(mb.JsonDataContainsKey(JsonMapper.ToObject("[{\"error\":\"x\"}]"), "error"));
		Assert.False(mb.JsonDataContainsKey(null, "error"));
	}

	[Fact]
	public void OkClosesTheBoxAndCallsBackOnce()
	{
		using var game = new TestGame().Boot();
		int calls = 0;
		FMessageBox.mb.Show_MessageBoxInfo("T", "B", game.Host.Get("Canvas"), s => calls++);
		game.Host.Settle();
		game.Host.Command("click Canvas/MessageBox/ButtonOK");
		// The second click must throw because OK removed the box; with calls still 1, the callback
		// ran exactly once.
		Assert.Throws<ArgumentException>(() => game.Host.Click("Canvas/MessageBox/ButtonOK"));
		Assert.Equal(1, calls);
	}

	[Theory]
	[InlineData("ButtonYes", 1, 0)]
	[InlineData("ButtonNo", 0, 1)]
	public void ConfirmRunsYesOrNo(string button, int yes, int no)
	{
		using var game = new TestGame().Boot();
		int y = 0, n = 0;
		FMessageBox.mb.Show_ConfirmMessageBox("Sure?", "Add slots?", game.Host.Get("Canvas"), s => y++, () => n++);
		game.Host.Settle();
		game.Host.Command("click Canvas/ConfirmBox/" + button);
		Assert.Equal((yes, no), (y, n));
		// Either button runs only its own callback and removes the confirm box.
		Assert.Throws<ArgumentException>(() => game.Host.Get("Canvas/ConfirmBox"));
	}

	[Fact]
	public void SpinnerShowsDuringARequestAndGoesAfter()
	{
		using var game = new TestGame().Boot().Open("sceneLogin");
		game.Host.Type("LoginScreen/textEmail", "demo@example.com");
		game.Host.Type("LoginScreen/textPassword", "wrong12");
		// LoginUser is called directly, not through Command, so the spinner can be seen before
		// Settle lets the request finish.
		UnityEngine.Object.FindObjectOfType<UserLogin>().LoginUser();
		Assert.True(game.Host.Get("LoginScreen/passCanvasObject/Spinner").activeSelf);
		game.Host.Settle();
		Assert.Throws<ArgumentException>(() => game.Host.Get("LoginScreen/passCanvasObject/Spinner"));
	}

	[Fact]
	public void SavedLoginRoundTripAndNoneDefault()
	{
		using var game = new TestGame().Boot();
		var fd = FastDataManager.fastData;
		fd.loadLoginData();
		// With nothing saved, session and player name both load as none.
		Assert.Equal(("none", "none"), (fd.SESSION, fd.PLAYERNAME));
		fd.saveDataLogin("tok9", "Zed", "2", "42", "m");
		// Restart makes a new FastDataManager.fastData that must read the values back from
		// storage; the element saved as the string 2 comes back as the int 2.
		game.Restart();
		fd = FastDataManager.fastData;
		Assert.Equal(("tok9", "Zed", 2, "42"), (fd.SESSION, fd.PLAYERNAME, fd.PLAYERELEMENT, fd.USERGAMEID));
	}

	[Fact]
	public void StoreDataCacheHitAndMiss()
	{
		using var game = new TestGame().Boot();
		var fd = FastDataManager.fastData;
		// A lookup before storing misses with null; after DeleteStoredFile with the same name the
		// lookup misses again.
		Assert.Null(fd.GetStoreData("http://x/pack1.png", "pack1"));
		fd.DoStoreData("http://x/pack1.png", "pack1", new byte[] { 1, 2, 3 });
		Assert.Equal(new byte[] { 1, 2, 3 }, fd.GetStoreData("http://x/pack1.png", "pack1").bData);
		fd.DeleteStoredFile("pack1");
		Assert.Null(fd.GetStoreData("http://x/pack1.png", "pack1"));
	}
}
