/*
 * Exercises the dark dragon event screens against a seeded World: the home countdown and end
 * notice, matchmaking with stones, the boss fight, the tomb where cards are fed to stones, the
 * ranking and the pack shop. Fight seeds a boss for players 1 and 2 and puts its uid into
 * _DarkDragonBattle's static boss_uid before the battle scene loads, so the screen finds that
 * boss. Other tests open the event home through TestGame.In and then call its screens. Results are
 * read back from the world's boss, tomb, gem and card state.
 */
using GameServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>The dark dragon event: its home, matchmaking with stones, the boss fight, the tomb feed, ranking and shop.</summary>
public class DarkDragonTests
{

	/// <summary>A fight of Demo and Aria, on the battle screen.</summary>
	static TestGame Fight(Action<World.DkBoss> setup = null)
	{
		// The uid is set inside the setup callback, which runs when the world is built, so it is
		// filled in before LogIn returns.
		string uid = "";
		var game = new TestGame(w => { var b = w.DkStartBoss(1, 2); uid = b.Uid; setup?.Invoke(b); }).LogIn("sceneHome");
		// boss_uid is static and must be set before the scene loads, because the battle screen
		// reads it.
		_DarkDragonBattle.boss_uid = uid;
		game.Host.Command("scene sceneDarkDragonBattle");
		return game;
	}

	/// <summary>
	/// Host.Get throws ArgumentException for a path it can't find; that becomes false.
	/// </summary>
	static bool Active(TestGame g, string path) { try { return g.Host.Get(path) != null; } catch (ArgumentException) { return false; } }
	/// <summary>
	/// Invokes the button's click directly; the caller settles afterwards.
	/// </summary>
	static void Press(Transform row, string button) => row.Find(button).GetComponent<Button>().onClick.Invoke();

	[Fact]
	public void TheHomeCountsDownAndAnEndedEventShowsTheEndNotice()
	{
		// With the event ending in five hours, after two seconds the countdown reads 4h59m.
		using var game = TestGame.In("sceneDarkDragon", w => w.DkEnds = DateTime.UtcNow.AddHours(5));
		game.Host.Command("wait 2");
		Assert.StartsWith("Event ends in:  4h59m", game.Text("DarkDragon/TextTime"));
		Assert.False(Active(game, "DarkDragon/sceneEnd"));
		// Once the world marks the event as ended, reloading the home shows the end notice.
		game.World.DkEnded = true;
		game.Host.Command("scene sceneDarkDragon");
		Assert.True(Active(game, "DarkDragon/sceneEnd"));
		Assert.Equal("The Dark Dragon event has ended, rewards were sent to your giftbox", game.Text("DarkDragon/txtEndinfo"));
	}

	[Fact]
	public void AStoneIsAddedToTheMatchAndTheThirdStoneStartsTheFight()
	{
		// The current match already holds the moonstone; the screen shows sun 1/1 and sea 0/1 with
		// one seastone in stock.
		using var game = TestGame.In("sceneDarkDragon", w => w.DkCurrentMatch.Stones["i_moonstone"] = 3);
		game.Host.Command("call _DeckDragonHome.ShowFightBoss");
		game.Host.Command("call _DarkDragonBossData.BeginMathcMaking");
		Assert.Equal("1/1", game.Text("DkMatch/sceneMatch/stone_con/TextSun"));
		Assert.Equal("<color=red>0</color>/1", game.Text("DkMatch/sceneMatch/stone_con/TextSea"));
		Assert.Equal("Add +1", game.Text("DkMatch/sceneMatch/stone_con/ButtonSeaStone/Text"));
		Assert.Equal("1", game.Text("DkMatch/txtSeaStock"));
		// The same stone type can't be added twice, which raises a box.
		game.Host.Command("call _DarkDragonBossData.AddStone i_sunstone");
		Assert.Equal("Match: This stone was already added", game.Host.Boxes.Last());
		// The seastone is the third stone, which starts the fight; the boss users are compared
		// sorted as players 1, 2 and 3.
		game.Host.Command("call _DarkDragonBossData.AddStone i_seastone");
		var boss = game.World.DkBossOf(game.Demo);
		Assert.Equal(new[] { 2, 3, 1 }.OrderBy(x => x), boss.Users.Select(u => u.Id).OrderBy(x => x));
		Assert.Equal("sceneDarkDragonBattle", game.Host.Loaded.Last());
		Assert.Equal(boss.Uid, _DarkDragonBattle.boss_uid);
		Assert.Equal("Dark Dragon", game.Text("DarkDragonBattle/textBossName"));
	}

	[Fact]
	public void TheFightAttacksWithTheChosenCardsAndChecksTheChoice()
	{
		using var game = Fight();
		var rows = game.Host.Get("DarkDragonBattle/scrollBody").transform;
		Assert.Equal(game.World.CardsOf(game.Demo).Count(), rows.childCount);
		// Attacking with no card selected is refused.
		game.Host.Command("call _DarkDragonBattle.PlayerAttack");
		Assert.Equal("Error: Please select a card to attack!", game.Host.Boxes.Last());
		// Six selections go past the maximum of five, and the sixth raises the max box.
		for (int i = 0; i < 6; i++) Press(rows.GetChild(i), "ButtonSelect");
		game.Host.Settle();
		Assert.Equal("Max: Already selected max cards allowed!", game.Host.Boxes.Last());
		game.Host.Command("call _DarkDragonBattle.PlayerAttack");
		game.Host.Command("wait 5");
		var boss = game.World.DkBosses.Last();
		// The boss starts at 60000 HP, so the damage dealt is the HP it lost, and it is credited
		// to player 1.
		long hit = 60000 - boss.Hp;
		Assert.Equal(hit, boss.Users.First(u => u.Id == 1).Dmg);
		Assert.Equal($"Demo dealt {hit} damage", game.Text("DarkDragonBattle/textLastAtk"));
		// Player 1 is left at 850 HP after the exchange.
		Assert.Equal(850, boss.Users.First(u => u.Id == 1).Hp);
		// The five cards that attacked leave the selectable list.
		Assert.Equal(game.World.CardsOf(game.Demo).Count() - 5, game.Host.Get("DarkDragonBattle/scrollBody").transform.childCount);
	}

	[Fact]
	public void ADeadFighterMustReviveForGemsBeforeAttacking()
	{
		// Player 1 starts dead (HP 0) and sees a revive button priced at 10 gems.
		using var game = Fight(b => b.Users[0].Hp = 0);
		long gems = game.Demo.Gems;
		Assert.True(Active(game, "DarkDragonBattle/btnRevive"));
		Assert.Equal("Revive (10 gems)", game.Text("DarkDragonBattle/btnRevive/Text"));
		game.Host.Command("call _DarkDragonBattle.PlayerAttack");
		Assert.Equal("Dead: Please revive to attack!", game.Host.Boxes.Last());
		// Reviving costs 10 gems after confirmation, restores 1000 HP and hides the button.
		game.Host.Command("call _DarkDragonBattle.PerformReiveRequest");
		game.Host.Command("click DarkDragonBattle/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(gems - 10, game.Demo.Gems);
		Assert.Equal(1000, game.World.DkBosses.Last().Users[0].Hp);
		Assert.False(Active(game, "DarkDragonBattle/btnRevive"));
	}

	[Fact]
	public void CardsAreFedToAStoneAndAFullStoneIsClaimed()
	{
		using var game = TestGame.In("sceneDarkDragon");
		game.Host.Command("call _DeckDragonHome.ShowTombScene");
		// The tomb starts with 320 points shown and 5 of 5 stone tickets.
		Assert.Equal("320 Points", game.Text("DarkDragon/txtSun"));
		Assert.StartsWith("<color=yellow>Stone Tickets 5/5</color>", game.Text("DarkDragon/txtTimeTickets"));
		int cards = game.World.CardsOf(game.Demo).Count();
		game.Host.Command("call _DarkDragonCardFeed.ShowScene moon");
		// Auto-add picks 10 cards out of a maximum of 20.
		game.Host.Command("call _DarkDragonCardFeed.AutoAddCards");
		Assert.Equal("Selected 10/20", game.Text("DarkDragon/txtSelectedCards"));
		game.Host.Command("call _DarkDragonCardFeed.PerformSac");
		// Feeding removes the 10 cards from the world, uses one ticket (5 becomes 4) and adds
		// points to stone index 2.
		game.Host.Command("click DarkDragon/passParentCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(cards - 10, game.World.CardsOf(game.Demo).Count());
		Assert.Equal(4, game.World.TombOf(game.Demo).Tickets);
		Assert.True(game.World.TombOf(game.Demo).Points[2] > 80);
		// Claiming the sun stone puts an i_sunstone in the giftbox and resets Frag[0] to 0.
		game.Host.Command("call _DarkDragonCardFeed.PerformClaim sun");
		Assert.Equal("Success: Stone sent to your giftbox", game.Host.Boxes.Last());
		Assert.Contains(game.Demo.GiftBox, g => g.ItemId == "i_sunstone");
		Assert.Equal(0, game.World.TombOf(game.Demo).Frag[0]);
	}

	[Fact]
	public void TheRankingListsDamageAndRewards()
	{
		using var game = TestGame.In("sceneDarkDragon");
		game.Host.Command("call _DarkDragonRanking.ShowRanking");
		// The first ranking row is Aria at rank 1 with 40000 damage and two reward entries, out of
		// three rows.
		var first = game.Host.Get("DkRank/scrollBody").transform.GetChild(0);
		Assert.Equal("Damage: 40000", first.Find("TextInfo").GetComponent<Text>().text);
		Assert.Equal("Aria", first.Find("bg/TextTitle").GetComponent<Text>().text);
		Assert.Equal("1", first.Find("bg/TextRank").GetComponent<Text>().text);
		Assert.Equal(2, first.Find("outline_lv/mListView/ScrollBody").childCount);
		Assert.Equal(3, game.Host.Get("DkRank/scrollBody").transform.childCount);
	}

	[Fact]
	public void APackIsPreviewedAndBought()
	{
		using var game = TestGame.In("sceneDarkDragon");
		long gems = game.Demo.Gems;
		int cards = game.World.CardsOf(game.Demo).Count();
		game.Host.Command("call _DarkDragonShop.ShowShop");
		Assert.Equal("Dragon Pack", game.Text("DkShop/scrollBodyShop/rowDesignShop(Clone)/TextTitle"));
		// Buying opens a preview listing three entries, with a price of 50 gems.
		game.Host.Command("click DkShop/scrollBodyShop/rowDesignShop(Clone)/ButtonBuy");
		Assert.True(Active(game, "DkShop/sceneBuy"));
		Assert.Equal("50 Gems", game.Text("DkShop/btnBuy/Text"));
		Assert.Equal(3, game.Host.Get("DkShop/scrollBody").transform.childCount);
		game.Host.Command("click DkShop/btnBuy");
		// Confirming takes 50 gems and adds one card.
		game.Host.Command("click DkShop/passParentCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(gems - 50, game.Demo.Gems);
		Assert.Equal(cards + 1, game.World.CardsOf(game.Demo).Count());
	}
}
