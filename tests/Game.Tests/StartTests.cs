/*
 * Walks the start-up and account flows through the host: the saved-login check at boot, the
 * maintenance and update routes, login, password recovery, registration, guest creation, email
 * linking, log out and the first data load. Several tests save something and then call Restart to
 * show it holds on a new start, reading the latest scene from Loaded[^1] and the latest box from
 * Boxes[^1]. Fields are filled by path and the screens' handlers are called by class and method
 * name.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The start-up check, login, recovery, register, guest, character creation, link, log out and the data load.</summary>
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

	[Fact]
	public void LoginIsSavedAndFoundOnTheNextStart()
	{
		using var game = new TestGame().Boot().Open("sceneLogin");
		game.Host.Command("type LoginScreen/textEmail demo@example.com");
		game.Host.Command("type LoginScreen/textPassword secret1");
		// A good login saves the session and goes to the data load; after Restart the start screen
		// finds it, offers Continue, and userHome goes to the data load again.
		game.Host.Command("call UserLogin.LoginUser");
		Assert.Contains("sceneLoadData", game.Host.Loaded);
		game.Restart();
		Assert.Equal("Logged in as Demo", game.Text("StartScreen/textLoggedAs"));
		Assert.True(game.Host.Get("StartScreen/btnContinue").activeSelf);
		game.Host.Command("call UserLoginCheck.userHome");
		Assert.Equal("sceneLoadData", game.Host.Loaded[^1]);
	}

	[Theory]
	[InlineData(true, "sceneMaintenance", "MaintenanceScreen/txtM", "Back at noon, sorry for the wait")]
	[InlineData(false, "sceneUpdate", "UpdateScreen/txtMsg", "Version 2 is out, please update")]
	public void StartUpCheckRoutesMaintenanceAndUpdate(bool maintenance, string scene, string path, string msg)
	{
		// true sets a maintenance message; false sets an update message and a latest version one
		// above the game's, and either must route the start to its own scene showing that message.
		using var game = new TestGame(w => { if (maintenance) w.Maintenance = msg; else { w.UpdateMsg = msg; w.LatestVersion = PlayerStatus.game_version + 1; } }).Boot();
		// The saved login and the Restart make the start-up check run for a logged-in player.
		FastDataManager.fastData.saveDataLogin("demotoken1", "Demo", "1", "1", "f");
		game.Restart();
		Assert.Equal(scene, game.Host.Loaded[^1]);
		Assert.Equal(msg, game.Text(path));
	}

	[Fact]
	public void ANewerVersionFromTheCheckOpensTheUpdateScene()
	{
		// With only a newer version and no message set, the update scene shows New update.
		using var game = new TestGame(w => w.LatestVersion = PlayerStatus.game_version + 1).Boot();
		FastDataManager.fastData.saveDataLogin("demotoken1", "Demo", "1", "1", "f");
		game.Restart();
		Assert.Equal("sceneUpdate", game.Host.Loaded[^1]);
		Assert.Equal("New update", game.Text("UpdateScreen/txtMsg"));
	}

	[Fact]
	public void NoServerEndsInHostErrorBox()
	{
		using var game = new TestGame();
		// Boots against port 1 on the local machine, where no server is expected, with a new temp
		// folder, so the config request fails and the host error box appears.
		game.Host.Boot("http://127.0.0.1:1/secure_api/server/gameconfig.php", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Assert.Contains(game.Host.Boxes, b => b.StartsWith("Host Error: Server is currently down"));
	}

	[Fact]
	public void LoginChecksAndWrongPassword()
	{
		using var game = new TestGame().Boot().Open("sceneLogin");
		// Three tries: a 2-character email fails the minimum of 3, a 5-character password fails
		// the minimum of 6, and a well-formed login with a wrong password is refused by the
		// server; these must be the only boxes and the login scene stays loaded.
		game.Host.Command("type LoginScreen/textEmail ab");
		game.Host.Command("type LoginScreen/textPassword secret1");
		game.Host.Command("call UserLogin.LoginUser");
		game.Host.Command("type LoginScreen/textEmail demo@example.com");
		game.Host.Command("type LoginScreen/textPassword 12345");
		game.Host.Command("call UserLogin.LoginUser");
		game.Host.Command("type LoginScreen/textPassword wrong12");
		game.Host.Command("call UserLogin.LoginUser");
		Assert.Equal(new[] {
			"Username: Username is too short, min 3 characters long, please try again",
			"Password: Password is too short, min 6 characters long, please try again",
			"Wrong Login: Invalid login details, please try again!" }, game.Host.Boxes);
		Assert.Equal("sceneLogin", game.Host.Loaded[^1]);
	}

	[Fact]
	public void PasswordRecoverySetsANewPassword()
	{
		using var game = new TestGame().Boot().Open("sceneLogin");
		game.Host.Command("call UserLogin.RequestResetPassword"); // no code checked yet: the panel closes, nothing is asked
		Assert.Empty(game.Host.Boxes);
		game.Host.Command("call UserLogin.DoRecoverPassword");
		game.Host.Command("type LoginScreen/inputRecoverEmail demo@example.com");
		game.Host.Command("call UserLogin.SendForGotPass");
		// SendForGotPass opens the code panel; the world's LastRecoveryCode is typed as the code,
		// then the new password twice alike.
		Assert.True(game.Host.Get("LoginScreen/passCodePrefab").activeSelf);
		game.Host.Command("type LoginScreen/inputCodeField " + game.World.LastRecoveryCode);
		game.Host.Command("call UserLogin.RequestCodeCheck");
		game.Host.Command("type LoginScreen/inputResetNew newpass9");
		game.Host.Command("type LoginScreen/inputResetNewAgain newpass9");
		game.Host.Command("call UserLogin.RequestResetPassword");
		Assert.StartsWith("Password Changed:", game.Host.Boxes[^1]);
		Assert.Equal("newpass9", game.World.FindPlayer(1).Password);
	}

	[Fact]
	public void RegisterChecksThenMakesTheAccount()
	{
		using var game = new TestGame().Boot().Open("sceneRegister");
		game.Host.Command("type RegisterScreen/textUsername Newbie");
		game.Host.Command("type RegisterScreen/textEmail new@example.com");
		game.Host.Command("type RegisterScreen/textPassword secret9");
		// Mismatched passwords fail first, then a taken email, then the corrected form succeeds;
		// each box is closed with OK before the next try, and closing the success box opens the
		// login scene.
		game.Host.Command("type RegisterScreen/textRetypePassword secret8");
		game.Host.Command("call UserRegister.RegisterUser");
		Assert.StartsWith("Invalid Passwords:", game.Host.Boxes[^1]);
		game.Host.Command("click RegisterScreen/passCanvasObject/MessageBox/ButtonOK");
		game.Host.Command("type RegisterScreen/textEmail demo@example.com");
		game.Host.Command("type RegisterScreen/textRetypePassword secret9");
		game.Host.Command("call UserRegister.RegisterUser");
		Assert.Equal("Email Taken: This Email address is already registered", game.Host.Boxes[^1]);
		game.Host.Command("click RegisterScreen/passCanvasObject/MessageBox/ButtonOK");
		game.Host.Command("type RegisterScreen/textEmail new@example.com");
		game.Host.Command("call UserRegister.RegisterUser");
		Assert.StartsWith("Registration Successful:", game.Host.Boxes[^1]);
		Assert.Equal("secret9", game.World.FindByEmail("new@example.com").Password);
		game.Host.Command("click RegisterScreen/passCanvasObject/MessageBox/ButtonOK");
		Assert.Equal("sceneLogin", game.Host.Loaded[^1]);
	}

	[Fact]
	public void GuestLoginThenCreateCharacter()
	{
		using var game = new TestGame().Boot();
		game.Host.Command("call _PlayGuest.LoginGuest");
		Assert.Equal("sceneCharacterSelect", game.Host.Loaded[^1]);
		// Guest login makes exactly one guest player, which is looked up now so the name and
		// element set below can be read from it; setElementFire stores element 3.
		var guest = game.World.Players.Values.Single(p => p.Guest);
		game.Host.Command("type CharacterSelect/inputName Rookie");
		game.Host.Command("call UserCreatePlayer.setElementFire");
		game.Host.Command("call UserCreatePlayer.MakePlayer");
		game.Host.Command("click CharacterSelect/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal("sceneLoadData", game.Host.Loaded[^1]);
		Assert.Equal(("Rookie", 3), (guest.Name, guest.Element));
		Assert.Equal("Rookie", FastDataManager.fastData.PLAYERNAME);
	}

	[Fact]
	public void LinkAccountFromHome()
	{
		// Clearing player 1's email makes home show the link prompt; linking then stores the new
		// email on that player.
		using var game = new TestGame(w => w.FindPlayer(1).Email = "").LogIn("sceneHome");
		Assert.True(game.Host.Get("Home/emailLinkObject").activeSelf);
		game.Host.Command("type LinkAccount/textEmail linked@example.com");
		game.Host.Command("type LinkAccount/textPassword secret5");
		game.Host.Command("type LinkAccount/textRetypePassword secret5");
		game.Host.Command("call UserLinkAccount.AccountLinkUser");
		Assert.Equal("linked@example.com", game.World.FindPlayer(1).Email);
	}

	[Fact]
	public void LogOutForgetsTheLogin()
	{
		using var game = new TestGame().LogIn("sceneNavMenu");
		game.Host.Command("call UserLogOut.LogOutUser");
		// Log out asks in the Canvas confirm box; after Yes and a Restart the start screen no
		// longer knows the login.
		game.Host.Command("click Canvas/ConfirmBox/ButtonYes");
		Assert.Equal("sceneLogin", game.Host.Loaded[^1]);
		game.Restart();
		Assert.Equal("Not logged in", game.Text("StartScreen/textLoggedAs"));
	}

	[Fact]
	public void AnInvalidLoginReplyLogsOutToTheLoginOnce()
	{
		using var game = new TestGame().LogIn("sceneFriends");
		// Changing the token in the world makes the next request's login invalid; the reply must
		// load the login scene once only and reset the saved session to none.
		game.Demo.Token = "expired";
		game.Host.Command("call ViewFriends.Show");
		Assert.Equal("sceneLogin", game.Host.Loaded[^1]);
		Assert.Single(game.Host.Loaded, s => s == "sceneLogin");
		Assert.Equal("none", FastDataManager.fastData.SESSION);
	}

	[Fact]
	public void DataLoadFillsCatalogueArtAndIconsThenOpensHome()
	{
		using var game = new TestGame().LogIn("sceneLoadData");
		// The data load first warns that new card data exists; after DoDownloadData and the wait,
		// home is open, every catalogue card is in the card manager, the first card's image is
		// saved as a png under the persistent data path, and item icon 104 is cached.
		Assert.StartsWith("New card data is available", game.Text("LoadData/sceneWarnDownload/sub/Text"));
		game.Host.Command("call FAssetLoad.DoDownloadData");
		game.Host.Command("wait 30");
		Assert.Equal("sceneHome", game.Host.Loaded[^1]);
		Assert.Equal(GameServer.World.Catalogue.Count, CardManager.cardManager.array_C.Count);
		var card = GameServer.World.Catalogue.Values.First();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, card.Img + ".png")));
		Assert.NotNull(FastDataManager.fastData.GetItemIcon("104"));
	}
}
