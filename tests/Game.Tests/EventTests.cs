/*
 * Drives the challenge of time, battle royal and lunar wheel scenes through the test host and
 * checks both the screen and the world state behind it. Each test loads one scene through
 * TestGame.In, sometimes after a setup step has changed the world. It then sends host commands
 * such as wait, click and call. The outcome is read back as widget text, sprite names and message
 * boxes, and as the points, gems, cards and claims held in the world.
 */
using GameServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>The challenge of time, the battle royal and the lunar wheel.</summary>
public class EventTests
{

	/// <summary>
	/// Host.Get throws ArgumentException for a path that is not in the scene, so that case counts
	/// here as not active rather than failing the test.
	/// </summary>
	static bool Active(TestGame g, string path) { try { return g.Host.Get(path) != null; } catch (ArgumentException) { return false; } }
	/// <summary>
	/// Reads the text of the named child inside the row at index i of a list; an out-of-range index
	/// or a missing child fails the test.
	/// </summary>
	static string Row(TestGame g, string list, int i, string child) => Host.TextOf(g.Host.Get(list).transform.GetChild(i).Find(child).gameObject);

	[Fact]
	public void TheChallengeShowsTheFactionRanksTeamsAndCountdowns()
	{
		using var game = TestGame.In("sceneEventCot");
		// Waiting two seconds lets the rank and team lists fill before their first rows are read.
		game.Host.Command("wait 2");
		Assert.Equal("#1 Demo Knights", Row(game, "Cot/passScoll", 0, "TextRank"));
		// The second rank row carries the silver icon, checked by its sprite name.
		Assert.Equal("rankSilver", game.Host.Get("Cot/passScoll").transform.GetChild(1).Find("rankIcon").GetComponent<Image>().sprite.name);
		Assert.Equal("Your faction ranked #1", game.Text("Cot/txtOwnRank"));
		// StartsWith leaves out the seconds, which keep counting down while the test runs.
		Assert.StartsWith("Ends in: 23h59m", game.Text("Cot/txtTimeLeft"));
		Assert.StartsWith("5h59m", game.Text("Cot/txtTeamTimeLeft"));
		Assert.Equal("Demo Knights", game.Text("Cot/passScrollTeam/passTeamRowDesign(Clone)/guild1/guild1Name"));
		Assert.Equal("Shadow Clan", game.Text("Cot/passScrollTeam/passTeamRowDesign(Clone)/guild2/guild2Name"));
	}

	[Fact]
	public void AChallengeRewardCardIsChosenAndClaimed()
	{
		using var game = TestGame.In("sceneEventCot");
		Assert.Equal(2, game.Host.Get("Cot/passRewardScroll").transform.childCount);
		game.Host.Command("click Cot/passRewardScroll/rewardRowDesign(Clone)/ButtonChoose");
		Assert.Equal("Choose Wyvern", Row(game, "Cot/selectionScroll", 1, "TextInfo"));
		// The second selection row is the one shown above as "Choose Wyvern", so its button is
		// invoked directly by index.
		game.Host.Get("Cot/selectionScroll").transform.GetChild(1).Find("ButtonSelect").GetComponent<Button>().onClick.Invoke();
		game.Host.Command("click Cot/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal("Success: You received Wyvern", game.Host.Boxes.Last());
		// The claim is recorded in the world as the pair (1, "r1").
		Assert.Contains((1, "r1"), game.World.CotClaimed);
		Assert.Contains(game.World.CardsOf(game.Demo), c => c.CardId == "wyvern_evo1");
		game.Host.Command("click Cot/passCanvasObject/MessageBox/ButtonOK");
		// The claimed card leaves the reward list only after the success box has been dismissed
		// with OK.
		Assert.Equal(1, game.Host.Get("Cot/passRewardScroll").transform.childCount);
	}

	[Fact]
	public void TheBattleRoyalShowsRanksAndAnotherFactionsMembers()
	{
		using var game = TestGame.In("sceneEventBattleRoyal");
		game.Host.Command("wait 2");
		Assert.Equal("Demo Knights", Row(game, "Royal/passScoll", 0, "TextName"));
		Assert.Equal("FactionIcons/" + game.World.GuildOf(game.Demo).IconId, game.Host.Get("Royal/passScoll").transform.GetChild(0).Find("icon").GetComponent<Image>().sprite.name);
		Assert.Equal("You Ranked 1", game.Text("Royal/txtOwnRank"));
		Assert.StartsWith("Round ends in: 1d23h59m", game.Text("Royal/txtTimeLeft"));
		var other = game.World.Guilds.Values.First(g => g.Name == "Shadow Clan");
		// The second rank row belongs to the other faction, so its click opens that faction's
		// member popup; Settle runs the work the click left pending.
		game.Host.Get("Royal/passScoll").transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
		game.Host.Settle();
		var popup = game.Host.Get("Royal/passCanvas/passGuildMemberPrefab(Clone)");
		Assert.NotNull(popup.GetComponent<_FactionOtherMembers>());
		var names = Enumerable.Range(0, popup.transform.Find("scrollBody").childCount).Select(i => Row(game, "Royal/passCanvas/passGuildMemberPrefab(Clone)/scrollBody", i, "textName"));
		// Both lists are sorted first, so the test does not depend on the order of the popup rows.
		Assert.Equal(game.World.MembersOf(other).Select(p => p.Name).OrderBy(n => n), names.OrderBy(n => n));
	}

	[Fact]
	public void TheBattleRoyalRewardIsClaimedOnce()
	{
		using var game = TestGame.In("sceneEventBattleRoyal");
		long gems = game.Demo.Gems;
		Assert.Equal("Your reward of the last round: 100 gems", game.Text("Royal/txtReward"));
		// The reward is claimed by calling the handler by name, and the text then changes from the
		// reward to the rank.
		game.Host.Command("call _EventRoyalHome.ClaimReward");
		Assert.Equal("Reward: You received 100 gems", game.Host.Boxes.Last());
		Assert.Equal(gems + 100, game.Demo.Gems);
		Assert.Equal("You Ranked 1", game.Text("Royal/txtReward"));
		Assert.Throws<System.ArgumentException>(() => game.Host.Get("Royal/btnClaim"));
		Assert.True(game.Host.Get("Royal/btnClaimGray").activeSelf);
		// A second claim is refused and the gem count stays at the first claim's total.
		game.Host.Command("call _EventRoyalHome.ClaimReward");
		Assert.Equal("Reward: You have no reward to claim", game.Host.Boxes.Last());
		Assert.Equal(gems + 100, game.Demo.Gems);
	}

	[Fact]
	public void TheLunarWheelLoadsItsSlotsAndShowsAnItemsInfo()
	{
		using var game = TestGame.In("sceneLunarmoon");
		Assert.Equal("50", game.Text("Lunar/textCurrentPoints"));
		Assert.Equal("Spin (10 points)", game.Text("Lunar/textBtnCost"));
		Assert.Equal("Lunar Festival", game.Text("Lunar/txtRuleTitle"));
		Assert.Equal("x1000", game.Text("Lunar/slots0/Text"));
		Assert.Equal("x5000", game.Text("Lunar/slots7/Text"));
		game.Host.Command("click Lunar/slots4");
		Assert.Equal("Fire Fox [R]", game.Text("Lunar/sceneItemInfo/content/header/textName"));
	}

	[Fact]
	public void TheWheelRollsToTheDropAndTheItemIsWon()
	{
		// LunarFixedDrop fixes the slot that the wheel lands on, so the prize does not vary
		// between runs.
		using var game = TestGame.In("sceneLunarmoon", w => w.LunarFixedDrop = 2);
		long gems = game.Demo.Gems;
		game.Host.Command("call _EventLunarHome.RollWheel");
		// Twelve seconds lets the spin finish before the result box is read.
		game.Host.Command("wait 12");
		Assert.Equal("Won!: You won <color=yellow>Gems </color>", game.Host.Boxes.Last());
		// The spin costs 10 points, so 50 becomes 40 on screen, and the world holds 40 under key
		// 1.
		Assert.Equal("40", game.Text("Lunar/textCurrentPoints"));
		Assert.Equal(40, game.World.LunarPoints[1]);
		Assert.Equal(gems + 20, game.Demo.Gems);
	}

	[Fact]
	public void AnEndedWheelShowsTheEndScreenAndARollWithoutPointsIsRefused()
	{
		// Five points is below the ten a spin costs, so the roll below is refused.
		using var game = TestGame.In("sceneLunarmoon", w => w.LunarPoints[1] = 5);
		game.Host.Command("call _EventLunarHome.RollWheel");
		Assert.Equal("Not enough points: You need 10 lunar points to spin", game.Host.Boxes.Last());
		Assert.Equal(5, game.World.LunarPoints[1]);
		game.World.LunarEnded = true;
		// Reloading the scene after LunarEnded is set shows the end screen.
		game.Host.Command("scene sceneLunarmoon");
		Assert.True(Active(game, "Lunar/sceneEnded"));
	}
}
