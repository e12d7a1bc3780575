/*
 * Covers the mission map and fights, the boss screen with friends' cards, the MP missions and stat
 * points, driving the screens by host commands and reading results back from the world. Mission
 * builds a TestGame whose setup puts player 1 at a given current mission with given progress, no
 * attacks yet and energy full at 100, runs an optional extra setup on that player, and logs in on
 * MissionChoose. The wait commands let timed steps such as effects and scene changes run before
 * checking, and Loaded.Last() gives the scene loaded most recently.
 */
using GameServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>The missions: the map, a mission's attacks, the boss with friends' cards, the MP missions and the stat points.</summary>
public class MissionTests
{
	/// <summary>
	/// Map buttons show their state through the name of their Image's sprite.
	/// </summary>
	static string Sprite(TestGame g, string path) => Host.Has<Image>(g.Host.Get(path)).sprite.name;
	static TestGame Mission(int current, int pro, Action<World.Player> setup = null) => new TestGame(w =>
	{
		var e = w.Ext(w.Players[1]);
		// Progress and attack count are set only for the current mission index, giving each test a
		// known start for that mission; MaxEnergy is set with Energy so energy starts full.
		e.MissionCurrent = current; e.MissionPro[current] = pro; e.MissionAttacks[current] = 0;
		w.Players[1].Energy = w.Players[1].MaxEnergy = 100;
		// The extra setup runs after these defaults, so it can override them, as the energy tests
		// do.
		setup?.Invoke(w.Players[1]);
	}).LogIn("MissionChoose");

	[Fact]
	public void MapShowsDoneCurrentAndLockedMissionsWithABossEveryTenth()
	{
		// Buttons count from 0, one below the mission number: with current 12, button 11 is
		// current, 9 is mission 10's boss already done, 12 is mission 13 still locked, and 19 is
		// mission 20's boss, locked.
		using var game = Mission(12, 0);
		Assert.Equal("spCompleted", Sprite(game, "MissionChoose/arrayButtons8"));
		Assert.Equal("boss1Done", Sprite(game, "MissionChoose/arrayButtons9"));
		Assert.Equal("spCurrentStage", Sprite(game, "MissionChoose/arrayButtons11"));
		Assert.Equal("spUnCompleted", Sprite(game, "MissionChoose/arrayButtons12"));
		Assert.Equal("boss2Locked", Sprite(game, "MissionChoose/arrayButtons19"));
	}

	[Fact]
	public void ALockedMissionDoesNotOpenAndEveryTenthOpensTheBoss()
	{
		using var game = Mission(12, 0);
		// Mission 13 lies past the current 12, so the map stays; mission 10 is a multiple of ten
		// and opens the boss scene.
		game.Host.Command("call _MissionChoose.DoMission 13");
		Assert.Equal("MissionChoose", game.Host.Loaded.Last());
		game.Host.Command("call _MissionChoose.DoMission 10");
		Assert.Equal("MissionPlayBoss", game.Host.Loaded.Last());
		// The map is reopened because the boss scene replaced it.
		game.Host.Command("scene MissionChoose");
		game.Host.Command("call _MissionChoose.DoMission 11");
		Assert.Equal("MissionPlay", game.Host.Loaded.Last());
	}

	[Fact]
	public void AttacksProgressTheMissionToStageClear()
	{
		using var game = Mission(6, 50);
		game.Host.Command("call _MissionChoose.DoMission 6");
		// From 50 progress one attack adds 25 to reach 75 and costs 2 of the 100 energy.
		game.Host.Command("call _MissionHero.PerformAttackButton");
		Assert.Equal(75, game.World.Ext(game.Demo).MissionPro[6]);
		Assert.Equal(98, game.Demo.Energy);
		game.Host.Command("wait 2");
		// After the wait lets the first attack finish, the second reaches 100 and shows the stage
		// clear effect; after the clear's delay current becomes 7 and the map marks button 6,
		// mission 7, as current.
		game.Host.Command("call _MissionHero.PerformAttackButton");
		Assert.NotNull(game.Host.Get("MissionPlay/passCanvas/efStageClear(Clone)"));
		game.Host.Command("wait 3");
		Assert.Equal(7, game.World.Ext(game.Demo).MissionCurrent);
		Assert.Equal("MissionChoose", game.Host.Loaded.Last());
		Assert.Equal("spCurrentStage", Sprite(game, "MissionChoose/arrayButtons6"));
	}

	[Fact]
	public void AutoQuestKeepsAttackingUntilStageClear()
	{
		using var game = Mission(6, 50);
		game.Host.Command("call _MissionChoose.DoMission 6");
		// With auto questing on, the waits carry two attacks of 25 each from 50 to the clear, and
		// the map opens without any further call.
		game.Host.Command("call _MissionHero.SetAutoQuest");
		Assert.Equal("AUTO QUESTING IS <color=lime>ENABLED</color>", game.Text("MissionPlay/textAutoQuest"));
		game.Host.Command("wait 8");
		Assert.Equal(7, game.World.Ext(game.Demo).MissionCurrent);
		Assert.Equal(2, game.World.Ext(game.Demo).MissionAttacks[6]);
		Assert.Equal("MissionChoose", game.Host.Loaded.Last());
	}

	[Fact]
	public void AnAttackThatLevelsUpShowsTheLevelUp()
	{
		// XpNext - 1 leaves the player one xp short of level 5, so a single attack levels up.
		using var game = Mission(6, 0, p => { p.Level = 4; p.Xp = p.XpNext - 1; });
		game.Host.Command("call _MissionChoose.DoMission 6");
		game.Host.Call("_MissionHero.PerformAttackButton");
		EngineLoop.RunUntilIdle(); // the effect shows for a second
		Assert.Equal(5, game.Demo.Level);
		Assert.NotNull(game.Host.Get("MissionPlay/passCanvas/efLvl(Clone)"));
	}

	[Fact]
	public void OutOfEnergyOpensTheEnergyPopupWhoseJarRestoresAndGoesBackToTheMap()
	{
		// With 1 energy the attack is refused before any attack is counted, and the popup lists
		// the one item 103 added here.
		using var game = Mission(6, 0, p => p.Energy = 1);
		game.World.AddItem(game.Demo, "103", 1);
		game.Host.Command("call _MissionChoose.DoMission 6");
		game.Host.Command("call _MissionHero.PerformAttackButton");
		Assert.Equal(0, game.World.Ext(game.Demo).MissionAttacks[6]);
		Assert.Equal("x1", game.Text("sceneEnergyRestore(Clone)/itemHolder/item103/textCount"));
		// Using the jar fills energy to max; once its message box is closed and a second passes,
		// the map is loaded again.
		game.Host.Command("click sceneEnergyRestore(Clone)/itemHolder/item103/ButtonUse");
		Assert.Equal(game.Demo.MaxEnergy, game.Demo.Energy);
		Assert.StartsWith("Energy Restored: ", game.Host.Boxes.Last());
		game.Host.Command("click sceneEnergyRestore(Clone)/MessageBox/ButtonOK");
		game.Host.Command("wait 1");
		Assert.Equal("MissionChoose", game.Host.Loaded.Last());
	}

	[Fact]
	public void AnEnergyErrorFromTheServerOpensThePopupAndStopsAutoQuest()
	{
		using var game = Mission(6, 0);
		game.Host.Command("call _MissionChoose.DoMission 6");
		game.Demo.Energy = 1; // spent elsewhere: the screen still holds the old energy
		// Auto quest attacks with the stale screen value, so the server's energy error must open
		// the restore popup and switch auto questing off, with no attack counted.
		game.Host.Command("call _MissionHero.SetAutoQuest");
		Assert.NotNull(game.Host.Get("sceneEnergyRestore(Clone)"));
		Assert.Equal("AUTO QUESTING IS <color=red>DISABLED</color>", game.Text("MissionPlay/textAutoQuest"));
		Assert.Equal(0, game.World.Ext(game.Demo).MissionAttacks[6]);
	}

	/// <summary>Presses a friend row's button in the boss screen's friend picker (rows share one name).</summary>
	static void PickFriend(TestGame g, int row)
	{
		Host.Has<Button>(g.Host.Get("MissionBoss/scrollBody").transform.GetChild(row).Find("Button").gameObject).onClick.Invoke();
		g.Host.Settle();
	}

	[Fact]
	public void TheBossIsBeatenWithFriendsCardsPickedOncePerFriend()
	{
		using var game = Mission(10, 0);
		long coins = game.Demo.Coins;
		game.Host.Command("call _MissionChoose.DoMission 10");
		game.Host.Command("call _MissionBoss.AddCard 1");
		Assert.True(game.Host.Get("MissionBoss/friendScreen").activeSelf);
		// AddCard 1 fills the slot shown as card2, here with friend 0's card showing 124 attack.
		PickFriend(game, 0);
		Assert.Equal("ATK: 124", game.Text("MissionBoss/card2/outline/Text"));
		game.Host.Command("call _MissionBoss.AddCard 2");
		// Friend 0 is refused for a second slot: each friend supplies one card.
		PickFriend(game, 0);
		Assert.Equal("Error: This friends card is already added, please select another", game.Host.Boxes.Last());
		// RemoveCard 1 empties that slot and brings back its add button, so friend 0 can be picked
		// for it again.
		game.Host.Command("call _MissionBoss.RemoveCard 1");
		Assert.True(game.Host.Get("MissionBoss/card2/AddCard").activeSelf);
		game.Host.Command("call _MissionBoss.AddCard 2");
		PickFriend(game, 1);
		game.Host.Command("call _MissionBoss.AddCard 1");
		PickFriend(game, 0);
		// With both friends' cards and the own card the boss falls; the win screen and the balance
		// both show 1000 coins, and current moves past the boss to 11.
		game.Host.Command("call _MissionBoss.ActionAttack");
		game.Host.Command("wait 3");
		Assert.Equal("1000 Coins", game.Text("MissionBoss/winScreen/content/TextCoins"));
		Assert.Equal(coins + 1000, game.Demo.Coins);
		Assert.Equal(11, game.World.Ext(game.Demo).MissionCurrent);
	}

	[Fact]
	public void TheBossWithOnlyTheOwnCardIsLostAndWithNoFriendsNoneCanBePicked()
	{
		// With the friend list cleared, AddCard only shows an error, so the attack uses the own
		// card alone, loses, and leaves current at 10.
		using var game = Mission(10, 0, p => p.Friends.Clear());
		game.Host.Command("call _MissionChoose.DoMission 10");
		game.Host.Command("call _MissionBoss.AddCard 1");
		Assert.Equal("Error: You do not have any friends to choose a card from.", game.Host.Boxes.Last());
		game.Host.Command("call _MissionBoss.ActionAttack");
		game.Host.Command("wait 3");
		Assert.True(game.Host.Get("MissionBoss/loseScreen").activeSelf);
		Assert.Equal(10, game.World.Ext(game.Demo).MissionCurrent);
	}

	[Fact]
	public void AnMpMissionFillsMpUntilFull()
	{
		// MP starts 3 below max with 50 energy; one attack on MP mission 9992 fills MP, costs 6
		// energy and shows the complete panel.
		using var game = new TestGame(w => { var p = w.Players[1]; p.Mp = p.MaxMp - 3; p.Energy = 50; }).LogIn("MpChoose");
		game.Host.Command("call _MpChoose.DoMp 9992");
		Assert.Equal("MpPlay", game.Host.Loaded.Last());
		game.Host.Command("call _MpPlay.PerformAtk");
		Assert.Equal(game.Demo.MaxMp, game.Demo.Mp);
		Assert.Equal(44, game.Demo.Energy);
		Assert.True(game.Host.Get("MpPlay/uiComplete").activeSelf);
	}

	[Fact]
	public void StatPointsAreAssignedToEnergyAndPartyCost()
	{
		// Of the 3 points, two go to energy and one to party cost, so the fourth request finds
		// none left; SendData commits them, giving max energy 102 from 100 and party cost one
		// higher.
		using var game = Mission(6, 0, p => p.StatPoints = 3);
		int pc = game.World.Ext(game.Demo).PartyCost;
		game.Host.Command("call _PointsAssign.AddPointsEn");
		game.Host.Command("call _PointsAssign.AddPointsEn");
		game.Host.Command("call _PointsAssign.AddPointsPc");
		game.Host.Command("call _PointsAssign.AddPointsPc");
		Assert.Equal("No Points: No more points to assign", game.Host.Boxes.Last());
		game.Host.Command("call _PointsAssign.SendData");
		Assert.Equal("Energy: 102", game.Text("PointsAssign/textEnergy"));
		Assert.Equal("Unassigned points: 0", game.Text("PointsAssign/textUnassigned"));
		Assert.Equal(102, game.Demo.MaxEnergy);
		Assert.Equal(pc + 1, game.World.Ext(game.Demo).PartyCost);
	}
}
