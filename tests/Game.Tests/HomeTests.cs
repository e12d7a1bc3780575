/*
 * Checks the home screen and the screens reached from it: the event and promotion lists, the gift
 * count, the daily gift, profiles, the countdown timers, the tutorial, the menu and the sound
 * switches. Each test builds a TestGame, changes the seeded world when needed, logs in to a scene
 * and drives it with wait, click and call commands. Results are read as widget text, scene loads,
 * message boxes, PlayerPrefs values and the world's player records. Timers are checked by reading
 * a value, waiting and reading again.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The home screen, the daily gift, profiles, the battle timer, the tutorial, the menu and its panels.</summary>
public class HomeTests
{
	[Fact]
	public void HomeShowsEventsPromotionsGiftsAndTasks()
	{
		// The added home task is shown as a box on login, and its OK button loads the task's
		// scene.
		using var game = new TestGame(w => w.HomeTasks.Add(new("First Deck", "sceneDecks", "Build your first deck"))).LogIn("sceneHome");
		game.Host.Command("wait 2");
		// Only active rows are read, so hidden event rows are not counted.
		var events = Rows(game, "Home/passScroll", "textName");
		Assert.Equal(new[] { "Raid Event", "Battle Royal", "Challenge of Time", "Lunar Festival" }, events);
		Assert.Equal(new[] { "Welcome Pack", "Raid Event" }, Rows(game, "Home/promoteScrollRect/Viewport/Content", "header/title"));
		// The count matches the two gifts in the seeded gift box.
		Assert.Equal("2", game.Text("Home/textGiftCount"));
		Assert.False(game.Host.Get("Home").transform.Find("emailLinkObject").gameObject.activeSelf);
		Assert.Equal("First Deck: Build your first deck", game.Host.Boxes[^1]);
		game.Host.Command("click Home/passCanvas/MessageBox/ButtonOK");
		Assert.Equal("sceneDecks", game.Host.Loaded[^1]);
	}

	[Fact]
	public void DailyGiftIsClaimedOnce()
	{
		using var game = new TestGame().LogIn("sceneHome");
		long coins = game.World.FindPlayer(1).Coins;
		game.Host.Command("call FHome.ShowSceneReward");
		// The first claim adds 1000 coins and hides the badge; the second call must add nothing.
		Assert.True(game.World.FindPlayer(1).DailyClaimed);
		Assert.Equal(coins + 1000, game.World.FindPlayer(1).Coins);
		Assert.False(game.Host.Get("Home").transform.Find("buttonDailyGift/badgeCount").gameObject.activeSelf);
		game.Host.Command("call FHome.ShowSceneReward");
		Assert.Equal(coins + 1000, game.World.FindPlayer(1).Coins);
	}

	[Fact]
	public void OwnProfileAndItsPopup()
	{
		using var game = new TestGame().LogIn("sceneProfile");
		Assert.Equal("Demo", game.Text("Profile/textPlayerName"));
		game.Host.Command("call viewuserprofile.ShowDetails");
		var popup = game.Host.Get("Profile/passCanvas/PassProfile(Clone)/popup");
		Assert.Equal("Demo", Player.Host.TextOf(popup.transform.Find("textName").gameObject));
		// The popup shows the seeded win rate as a percentage.
		Assert.Equal("70%", Player.Host.TextOf(popup.transform.Find("textWinRate").gameObject));
	}

	[Fact]
	public void BoostTimerCountsDown()
	{
		// The boost ends one hour from now, so its timer is still running during the test.
		using var game = new TestGame(w => (w.FindPlayer(1).BoostUntil, w.FindPlayer(1).BoostName) = (DateTime.UtcNow.AddHours(1), "XP Boost")).LogIn("sceneHome");
		game.Host.Command("wait 2");
		string before = game.Text("TopNavBar/Boost/textTime");
		game.Host.Command("wait 3");
		Assert.Matches("<color=yellow>", before);
		// The text read before the three-second wait must differ from the one after it, which
		// shows the timer is counting down.
		Assert.NotEqual(before, game.Text("TopNavBar/Boost/textTime"));
		game.Host.Command("call FBoostView.OnClick");
		Assert.StartsWith("XP Boost:", game.Host.Boxes[^1]);
	}

	[Theory]
	[InlineData("23:57:30", "02", "02")]
	[InlineData("17:10:20", "05", "49")]
	public void BattleTimerCountsDown(string time, string hoursLeft, string minsLeft)
	{
		// The test clock is fixed to a time of day today; each row pairs that time with the hours
		// and minutes the timer should show, while the seconds field is only checked for change.
		using var game = new TestGame(w => w.Clock = DateTime.Today.Add(TimeSpan.Parse(time))).LogIn("sceneHome");
		string before = game.Text("BattleTimer/sec");
		game.Host.Command("wait 3");
		Assert.NotEqual(before, game.Text("BattleTimer/sec"));
		Assert.Equal(hoursLeft, game.Text("BattleTimer/hrs"));
		Assert.Equal(minsLeft, game.Text("BattleTimer/mins"));
	}

	[Fact]
	public void FactionBattleCountdownShowsOnTheTopBarOfAPlayerInAFaction()
	{
		using var game = new TestGame().LogIn("sceneHome");
		game.Host.Command("wait 1");
		string before = game.Text("TopNavBar/txtTime");
		game.Host.Command("wait 3");
		// StartsWith leaves out the seconds, which change while the test runs.
		Assert.StartsWith("Battle Ends 01:5", before);
		Assert.NotEqual(before, game.Text("TopNavBar/txtTime"));
		// Moving the war's end a minute into the past makes the reopened home show the time until
		// the next battle starts.
		game.World.TheWar.Ends = DateTime.UtcNow.AddMinutes(-1);
		game.Open("sceneHome").Host.Command("wait 1");
		Assert.StartsWith("Battle Starts 00:5", game.Text("TopNavBar/txtTime"));
		// Switching the saved login to Fenna, who is only invited in the seed, gives a player with
		// no faction, so the bar text is empty.
		FastDataManager.fastData.saveDataLogin("fennatoken1", "Fenna", "1", "7", "f");
		game.Open("sceneHome").Host.Command("wait 1");
		Assert.Equal("", game.Text("TopNavBar/txtTime"));
	}

	[Fact]
	public void TutorialTaskIsShownReportedAndGone()
	{
		using var game = new TestGame(w => w.FindPlayer(1).Tutorial = new() { "sacrifice", "evolve" }).LogIn("sceneHome");
		Assert.StartsWith("Welcome back!", TutorialText(game));
		// Finishing "sacrifice" removes it from the front of the player's list, leaving "evolve"
		// as the current task.
		game.Host.Command("call _TutManager.DoTask sacrifice 4");
		Assert.Equal(new[] { "evolve" }, game.World.FindPlayer(1).Tutorial);
		Assert.Equal("evolve", FastLinks.fastLink.tutorial.GetCurrentTask());
	}

	[Fact]
	public void TutorialNextGoesThroughTheLinesToTheSummonButton()
	{
		using var game = new TestGame(w => w.FindPlayer(1).Tutorial = new() { "summon" }).LogIn("sceneHome");
		Assert.Equal("Hi Demo, Welcome to the world of Iselia", TutorialText(game));
		// Each Next click comes after a one-second wait, and two clicks lead to the line about the
		// summon button.
		for (int i = 0; i < 2; i++)
		{
			game.Host.Command("wait 1");
			game.Host.Command("click Canvas/TutorialPrefab(Clone)/questInfo/ButtonNext");
		}
		Assert.Equal("First I’ll show you how we summon cards, click on the summon button", TutorialText(game));
	}

	[Fact]
	public void MenuEventListAndHelpPanels()
	{
		using var game = new TestGame().LogIn("sceneHome");
		game.Host.Command("call _eventLoader.ShowEventList");
		Assert.True(game.Host.Get("Home/sceneEventList").activeSelf);
		game.Host.Command("call _eventLoader.OpenScene sceneEventRaidHome");
		Assert.Equal("sceneEventRaidHome", game.Host.Loaded[^1]);
		game.Host.Command("scene sceneNavMenu");
		game.Host.Command("call _HelpScenes.ShowContact");
		Assert.True(game.Host.Get("NavMenu/passContact").activeSelf);
		// The menu is opened straight from the message box singleton, and the waits let it appear
		// and then let the scene load.
		FMessageBox.mb.ShowMenu(game.Host.Get("Canvas"));
		game.Host.Command("wait 2");
		game.Host.Command("click Canvas/Menu/content/sceneDecks");
		game.Host.Command("wait 2");
		Assert.Equal("sceneDecks", game.Host.Loaded[^1]);
	}

	[Fact]
	public void MusicAndSoundSwitchesAreKept()
	{
		using var game = new TestGame().LogIn("sceneNavMenu");
		game.Host.Command("call volumeController.MusicOff");
		game.Host.Command("call volumeController.SoundOff");
		// Both switches are stored as 0; the default of 1 would show if a key were never written.
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Music", 1), PlayerPrefs.GetInt("Sound", 1)));
		game.Host.Command("scene sceneNavMenu");
		// After the reload the Music On button is absent, so the stored off state is read when the
		// scene opens.
		Assert.Throws<ArgumentException>(() => game.Host.Get("NavMenu/btnMusicOn"));
		game.Host.Command("call volumeController.MusicOn");
		Assert.True(game.Host.Get("NavMenu/btnMusicOn").activeSelf);
	}

	/// <summary>
	/// Returns the text at the given child path of every active row in order, skipping inactive
	/// rows; a row without that child fails the test.
	/// </summary>
	static string[] Rows(TestGame game, string path, string child)
	{
		var t = game.Host.Get(path).transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(c => c.gameObject.activeSelf)
			.Select(c => Player.Host.TextOf(c.Find(child).gameObject)).ToArray();
	}

	/// <summary>
	/// Reads the text from the single tutorial quest panel found in the scene.
	/// </summary>
	static string TutorialText(TestGame game) =>
		Player.Host.TextOf(UnityEngine.Object.FindObjectOfType<FTutorialQuestEvents>().transform.Find("questInfo/Text").gameObject);
}
