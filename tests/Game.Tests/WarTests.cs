/*
 * Plays the faction war screens of a logged-in game and checks them against the server's war
 * state: unit HP, MP, used cards, the guild lineup, log lines and the war's end time. War logs in
 * on sceneBattle after setting Demo's MP to 60, so costs are checked as differences from 60. Some
 * tests change the world after login and then reopen a scene with a scene command, so that the
 * game loads the new state. Select and ShownCost reach the hand's cards by their arrayCards index.
 */
using GameServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The faction war: the battlefield and its actions, the log pages, the battle report and the war's end screen.</summary>
public class WarTests
{
	/// <summary>
	/// Calls the card component's SelectCard itself instead of sending a click.
	/// </summary>
	static void Select(TestGame g, int card) => g.Host.Get("BattleView/arrayCards" + card).GetComponent<_BattleCard>().SelectCard();
	/// <summary>
	/// int.Parse throws if the cost label is not a whole number.
	/// </summary>
	static int ShownCost(TestGame g, int card) => int.Parse(g.Host.Get("BattleView/arrayCards" + card).GetComponent<_BattleCard>().textMpCost.text);
	/// <summary>
	/// The test's own setup runs after the MP is set, so it can change it.
	/// </summary>
	static TestGame War(Action<World> setup = null) => new TestGame(w => { w.Players[1].Mp = 60; setup?.Invoke(w); }).LogIn("sceneBattle");

	[Fact]
	public void TheBattlefieldShowsBothFactionsAndTheHand()
	{
		using var game = War();
		Assert.Equal("Shadow Clan", game.Text("BattleView/txt_en_guildname"));
		Assert.Equal("Demo Knights", game.Text("BattleView/txt_player_guildname"));
		var me = game.World.WarUnit(game.Demo);
		Assert.Equal(me.Hp + "/" + me.HpMax, game.Text("BattleView/txt_player_hp"));
		// All five hand slots, arrayCards0 to arrayCards4, must be active.
		Assert.Equal(5, Enumerable.Range(0, 5).Count(i => game.Host.Get("BattleView/arrayCards" + i).activeSelf));
	}

	[Fact]
	public void SelectedCardsAttackTheEnemy()
	{
		using var game = War();
		// Costs are read from the labels before selecting. For costs of 5 and 7, the expected MP
		// is 60 - 12 = 48.
		int cost = ShownCost(game, 0) + ShownCost(game, 1);
		Select(game, 0);
		Select(game, 1);
		game.Host.Command("call _BattleView.DoAttack");
		game.Host.Command("wait 5");
		Assert.Equal(60 - cost, game.Demo.Mp);
		// The hit is checked on the first enemy in the world, and the attack text names Grimm as
		// the target.
		var hit = game.World.TheWar.Enemies[0];
		Assert.True(hit.Hp < hit.HpMax);
		Assert.StartsWith("Demo attacked Grimm for ", game.Text("BattleView/txtLastAttack"));
		// Both selected cards are recorded as used in Demo's extra state.
		Assert.Equal(2, game.World.Ext(game.Demo).WarUsed.Count);
		Assert.Throws<ArgumentException>(() => game.Host.Get("BattleView/arrayCards4")); // three cards left in the hand
	}

	[Fact]
	public void AnAttackNeedsSelectedCardsAndAStriker()
	{
		// Changing this lineup entry to support leaves Demo with no striker role, which the second
		// attempt relies on.
		using var game = War(w => w.Guilds["1"].Lineup[1] = "support");
		game.Host.Command("call _BattleView.DoAttack");
		// An empty selection is refused before the role is checked.
		Assert.Equal("Select Cards: Please select cards to perform attack", game.Host.Boxes.Last());
		Select(game, 0);
		game.Host.Command("call _BattleView.DoAttack");
		Assert.Equal("Failed Attack: You must be a striker to perform this attack", game.Host.Boxes.Last());
		// Neither refusal marks a card as used.
		Assert.Empty(game.World.Ext(game.Demo).WarUsed);
	}

	[Fact]
	public void RefillHpAfterConfirmFillsHpForMp()
	{
		// HP is lowered to 100 so that a refill has something to restore.
		using var game = War(w => w.WarUnit(w.Players[1]).Hp = 100);
		game.Host.Command("call _BattleView.DoRefillHp");
		Assert.Equal("Recover Hp: Are you sure you want to recover hp for 20 MP?", game.Host.Boxes.Last());
		game.Host.Command("click BattleView/passCanvasObject/ConfirmBox/ButtonYes");
		var me = game.World.WarUnit(game.Demo);
		Assert.Equal(me.HpMax, me.Hp);
		// 60 MP minus the 20 quoted in the question leaves 40, in the world and on screen.
		Assert.Equal(40, game.Demo.Mp);
		Assert.Equal("40", game.Text("BattleView/txt_player_mp"));
	}

	[Fact]
	public void RefreshCardsShowsOnceTheHandIsUsedAndGivesItBack()
	{
		// Marks every card of the hand as used before login, so no card object is built and the
		// refresh button shows.
		using var game = War(w => w.Ext(w.Players[1]).WarUsed.UnionWith(w.WarHand(w.Players[1]).Select(c => c.Uid)));
		Assert.Throws<ArgumentException>(() => game.Host.Get("BattleView/arrayCards0"));
		Assert.True(game.Host.Get("BattleView/btnDeckRefresh").activeSelf);
		game.Host.Command("call _BattleView.DoRefreshCards");
		Assert.Empty(game.World.Ext(game.Demo).WarUsed);
		Assert.True(game.Host.Get("BattleView/arrayCards4").activeSelf);
	}

	[Fact]
	public void OnlyTheLineUpsSupportSeesTheSupportButtonAndHealsAnAlly()
	{
		using var game = War();
		// Without the support role, the button is absent. The action can still be called, and the
		// refusal comes after confirming.
		Assert.Throws<ArgumentException>(() => game.Host.Get("BattleView/btnSupport"));
		game.Host.Command("call _BattleView.DoSupport");
		game.Host.Command("click BattleView/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal("Failed Support: You must be a support to perform this action", game.Host.Boxes.Last());
		game.World.Guilds["1"].Lineup[1] = "support";
		// The lineup changed after login, so the scene is reopened for the button to appear.
		game.Host.Command("scene sceneBattle");
		Assert.True(game.Host.Get("BattleView/btnSupport").activeSelf);
		game.Host.Command("call _BattleView.DoSupport");
		game.Host.Command("click BattleView/passCanvasObject/ConfirmBox/ButtonYes");
		game.Host.Command("wait 3");
		Assert.Equal("Demo supported Halden, HP 1080/1200", game.Text("BattleView/txtLastAttack"));
		Assert.Equal(1, game.World.WarUnit(game.Demo).Supports);
	}

	[Theory]
	[InlineData("DoRefreshCards", false)]
	[InlineData("DoRefillHp", true)]
	public void ANetworkErrorOnAnActionShowsOneBoxOnly(string action, bool confirm)
	{
		using var game = War(w => w.WarUnit(w.Players[1]).Hp = 100);
		// With the server stopped, every request from the action fails.
		game.Server.StopAsync().GetAwaiter().GetResult();
		// The count skips the boxes shown so far, plus the confirmation box when the action asks
		// first. For 3 earlier boxes and a confirm, Skip(4) leaves only the boxes that follow, and
		// exactly one error box must remain.
		int before = game.Host.Boxes.Count + (confirm ? 1 : 0);
		game.Host.Command("call _BattleView." + action);
		if (confirm) game.Host.Command("click BattleView/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal(new[] { "Host Error: Server is currently down or maintenance, make sure you have working internet connection." },
			game.Host.Boxes.Skip(before));
	}

	[Fact]
	public void TheLogPagesAndTheBattleReport()
	{
		using var game = new TestGame(w => { for (int i = 1; i <= 12; i++) w.WarLog("line " + i); }).LogIn("sceneBattleLog");
		Assert.Equal("1/2", game.Text("BattleLog/textPages"));
		Assert.Contains("line 12", game.Text("BattleLog/textData"));
		game.Host.Command("call _LogBattleDisplay.NextPage");
		Assert.Equal("2/2", game.Text("BattleLog/textPages"));
		Assert.Contains("The battle between Demo Knights and Shadow Clan has begun", game.Text("BattleLog/textData"));
		Assert.DoesNotContain("line 12", game.Text("BattleLog/textData"));
		// The battle report's first row is Halden, ranked 1.
		var row = game.Host.Get("BattleLog/scrollBody").transform.GetChild(0);
		Assert.Equal("Halden", Host.TextOf(row.Find("textName").gameObject));
		Assert.Equal("1", Host.TextOf(row.Find("textRank").gameObject));
	}

	[Fact]
	public void TheEndedWarShowsItsResultAndCountsDownToTheNext()
	{
		// An end time a minute in the past makes the war over when the game logs in.
		using var game = new TestGame(w => { w.TheWar.Ends = DateTime.UtcNow.AddMinutes(-1); w.TheWar.NextAfter = 3600; }).LogIn("sceneBattleStarter");
		Assert.True(game.Host.Get("NoBattle/ui_won").activeSelf);
		Assert.Equal("500 coins, 2 Large Energy Jars", game.Text("NoBattle/txtReward"));
		// The wait gives the countdown text time to fill in before it is read.
		game.Host.Command("wait 1");
		string first = game.Text("NoBattle/txtNextBattleTime");
		Assert.StartsWith("Next Battle in: ", first);
		game.Host.Command("wait 5");
		// The countdown text must change over the five-second wait.
		Assert.NotEqual(first, game.Text("NoBattle/txtNextBattleTime"));
	}

	[Fact]
	public void AFactionWithNoWarYetIsToldToWait()
	{
		using var game = new TestGame(w => w.TheWar.LastWon = "").LogIn("sceneBattleStarter");
		Assert.Equal("No battle active for this guild, please wait for next battle.", game.Text("NoBattle/txtNextBattleTime"));
		// The start times shown come from the game or server, not from this setup.
		Assert.Equal("Battles start at 02:00, 05:00, 17:00 and 23:00", game.Text("NoBattle/txtGuildTimes"));
	}

	[Fact]
	public void TheWarCheckOpensTheBattlefieldOnceAWarIsOnToAFactionsMember()
	{
		using var game = new TestGame(w => w.TheWar.Ends = DateTime.UtcNow.AddMinutes(-1)).LogIn("sceneBattleStarter");
		// With the war over, the check stays on the starter scene.
		game.Host.Command("call _BattleCheck.CheckBattle");
		Assert.Equal("sceneBattleStarter", game.Host.Loaded.Last());
		game.World.TheWar.Ends = DateTime.UtcNow.AddHours(1);
		game.Host.Command("scene sceneBattleStarter"); // opened while the war is on, it stays and counts down to the next war
		Assert.Equal("sceneBattleStarter", game.Host.Loaded.Last());
		// Once the war is on, the check opens the battlefield for a faction member.
		game.Host.Command("call _BattleCheck.CheckBattle");
		Assert.Equal("sceneBattle", game.Host.Loaded.Last());
		game.World.Leave(game.World.Guilds["1"], game.Demo);
		game.Host.Command("scene sceneBattleStarter");
		// Counted after reopening the scene, so Skip leaves only the scenes the check loads.
		int before = game.Host.Loaded.Count;
		game.Host.Command("call _BattleCheck.CheckBattle");
		// with no faction the check leads to the faction screen, which sends him on to the faction list
		Assert.Equal(new[] { "sceneFactionMain", "sceneFactionList" }, game.Host.Loaded.Skip(before));
	}
}
