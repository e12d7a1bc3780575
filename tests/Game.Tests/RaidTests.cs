/*
 * Exercises the raid event through TestGame: the event home, quest play, the boss fight, the
 * personal reward and the shops. Each test checks both the text on screen and the World's raid
 * state. Most tests start on the home scene with TestGame.In. Boss instead builds a world in which
 * Demo owns a freshly spawned boss whose HP is set against a fixed deck. It then opens the boss
 * scene through the static PlayerStatus.RAIDBOSS_UID. Active turns the host's ArgumentException
 * for a missing or inactive path into false. Raid reads Demo's raid record (quest progress, keys,
 * chest, mithril purchases) straight from the world.
 */
using GameServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The raid event: its home (boss art, countdown, rankings, panels, stages), the boss and aid lists, the
/// quests, the boss fights with their rewards and invites, the personal-rank reward and the raid shops.</summary>
public class RaidTests
{
	static World.RaidState Raid(TestGame g) => g.World.RaidOf(g.Demo);

	/// <summary>Demo's own boss on the boss screen, with energy to spare and deck 1 of three equal cards: the boss's HP is
	/// what a 60-energy attack of that deck takes (all three cards hit, then the one left: 12 times a card's ATK).</summary>
	static TestGame Boss(string bossId = "boss1", Action<World> setup = null)
	{
		// The boss is spawned inside the setup lambda, so its Uid is captured in this outer
		// variable for use once the game exists.
		int uid = 0;
		var game = new TestGame(w =>
		{
			var p = w.Players[1];
			// Energy and MaxEnergy are both 200, so each attack cost (20, 40 or 60) fits and the
			// energy left afterwards is simply 200 minus the cost.
			p.Energy = p.MaxEnergy = 200;
			var deck = w.Ext(p).Decks[1];
			deck.Clear();
			// Deck 1 is rebuilt from three new copies of one card, so all three cards have the
			// same ATK.
			deck.AddRange(Enumerable.Range(0, 3).Select(_ => w.GiveCard(p, "fire_fox_evo1").Uid));
			var b = w.SpawnRaidBoss(p, bossId);
			// If one card had ATK 100, the deck would sum to 300 and the boss would get 1200 HP.
			// With this HP only the 60-energy attack wins, as the attack theory checks.
			b.Hp = b.HpMax = 4 * w.DeckCards(p, 1).Sum(World.CardAtk);
			uid = b.Uid;
			// The caller's setup runs after the spawn, so it can reach this boss as
			// RaidBosses.Last() or lower Demo's energy.
			setup?.Invoke(w);
		}).LogIn("sceneHome");
		// This is set after LogIn has landed on the home scene and before the boss scene loads;
		// the boss scene takes its boss from this value.
		PlayerStatus.RAIDBOSS_UID = "" + uid;
		game.Host.Command("scene sceneRaidBoss");
		return game;
	}

	static bool Active(TestGame g, string path) { try { return g.Host.Get(path) != null; } catch (ArgumentException) { return false; } }

	[Fact]
	public void TheHomeDownloadsTheBossArtOnceAndShowsTheCountdownAndPrizes()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		// Every name in RaidArt must be cached as bosses/<name>.data under
		// Application.persistentDataPath.
		foreach (var name in game.World.RaidArt) Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "bosses", name + ".data")), name);
		// After a successful download, boss_cache in PlayerPrefs holds the cache value, and the
		// download overlay is closed.
		Assert.Equal("1", PlayerPrefs.GetString("boss_cache"));
		Assert.False(Active(game, "RaidHome/sceneDownload"));
		// StartsWith is used because the minutes and seconds of the remaining time keep moving.
		Assert.StartsWith("Ends in 2d23h", game.Text("RaidHome/textTime"));
		Assert.Equal("Top scouts: 300 gems", game.Text("RaidHome/textPrizeScout"));
		// The personal reward button stays hidden while the event is still running; the
		// ended-event test shows it appearing.
		Assert.False(Active(game, "RaidHome/btnPersonalReward"));
	}

	[Fact]
	public void AnArtImageTheServerLacksAsksToRetryAndKeepsTheCacheStale()
	{
		// When one image fails, boss_cache is never written, so reading it with the "-1" default
		// gives "-1" and the next visit downloads again.
		using var game = TestGame.In("sceneEventRaidHome", w => w.RaidArt.Add("lost/boss9")); // its address answers 404
		Assert.Contains("Download Error: Failed to download new data please try again, press ok to retry.", game.Host.Boxes);
		Assert.Equal("-1", PlayerPrefs.GetString("boss_cache", "-1"));
	}

	[Fact]
	public void AnEmptyArtListWithANewCacheOpensNoDownloadAndAnEndedEventShowsTheLockout()
	{
		// The art list is empty but the cache value is new, and the end time is an hour in the
		// past.
		using var game = TestGame.In("sceneEventRaidHome", w => { w.RaidArt.Clear(); w.RaidBossCache = "7"; w.RaidEnds = DateTime.UtcNow.AddHours(-1); });
		Assert.False(Active(game, "RaidHome/sceneDownload"));
		game.Host.Command("wait 1"); // the countdown shows from its next tick
		// Once the end time has passed, the countdown switches to the "Closes in" form and the
		// personal reward button appears.
		Assert.StartsWith("Closes in: ", game.Text("RaidHome/textTime"));
		Assert.True(Active(game, "RaidHome/btnPersonalReward"));
		// RaidEnded is separate from RaidEnds. Only after the flag is set and the scene is
		// reloaded does the lockout screen show.
		game.World.RaidEnded = true;
		game.Host.Command("scene sceneEventRaidHome");
		Assert.True(Active(game, "RaidHome/passScreenLockOut"));
	}

	[Fact]
	public void TheRankingsListScoutsPlayersAndFactionsWithCupsAndOwnRank()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _EventRaidHome.ShowRankScene");
		Assert.Equal("Scout Ranking", game.Text("RaidHome/textTitleRank"));
		game.Host.Command("call _EventRaidHome.OpenRankPersonal");
		var rows = game.Host.Get("RaidHome/passRankScreen/scrollBody").transform;
		// Six ranking rows. Row 0 gets the gold cup sprite, and the rank text of row 3 is "4"
		// wrapped in white color tags.
		Assert.Equal(6, rows.childCount);
		// The path has no index, so it reads the first row, which is Elwen.
		Assert.Equal("Elwen", game.Text("RaidHome/passRankScreen/scrollBody/passRankItem(Clone)/TextName"));
		Assert.Equal("spriteGoldCup", rows.GetChild(0).Find("iconRank").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal("<color=white>4</color>", rows.GetChild(3).Find("TextRank").GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.Equal("You Ranked 3", game.Text("RaidHome/textSelfRank"));
		game.Host.Command("call _EventRaidHome.OpenRankFaction");
		Assert.Equal("Faction Ranking", game.Text("RaidHome/textTitleRank"));
		Assert.Equal("Demo Knights", game.Text("RaidHome/passRankScreen/scrollBody/passRankItem(Clone)/TextName"));
		game.Host.Command("call _EventRaidHome.CloseRankScreen");
		Assert.False(Active(game, "RaidHome/passRankScreen"));
	}

	[Fact]
	public void TheRewardAndHowToPanelsSlideInAndOutAndAStageOpensItsQuest()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		// A shown panel sits at local x 0. Closing it must leave it inactive, not just slid away.
		game.Host.Command("call _EventRaidHome.ShowRewardInfoScene");
		game.Host.Command("call _EventRaidHome.ShowHowToScene");
		Assert.Equal(0f, game.Host.Get("RaidHome/sceneRewardsInfo").transform.localPosition.x);
		Assert.Equal(0f, game.Host.Get("RaidHome/sceneHowTo").transform.localPosition.x);
		game.Host.Command("call _EventRaidHome.CloseRewardInfoScreen");
		game.Host.Command("call _EventRaidHome.CloseHowToScreen");
		Assert.False(Active(game, "RaidHome/sceneRewardsInfo") || Active(game, "RaidHome/sceneHowTo"));
		// OpenStage3 writes 3 into the static RAID_STAGE_NUM before loading the play scene.
		game.Host.Command("call _EventRaidHome.OpenStage3");
		Assert.Equal("sceneEventRaidPlay", game.Host.Loaded.Last());
		Assert.Equal(3, PlayerStatus.RAID_STAGE_NUM);
	}

	[Fact]
	public void TheBossListSlidesInAndAnAidRequestIsAccepted()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _RaidViewBosses.ShowPlayEventScene");
		Assert.Equal(0f, game.Host.Get("RaidHome/sceneEventStart").transform.localPosition.x);
		// Demo has no boss of their own here, so NoBossesUi shows, and the single aid request
		// comes from Aria for a Frost Giant.
		Assert.True(Active(game, "RaidHome/NoBossesUi"));
		Assert.Equal("1", game.Text("RaidHome/aidCounterUi/Text"));
		Assert.Equal("Aria", game.Text("RaidHome/scrollBodyAid/passAidItem(Clone)/_PlayerName/Text"));
		Assert.Equal("Frost Giant", game.Text("RaidHome/scrollBodyAid/passAidItem(Clone)/_BossNAme/Text"));
		game.Host.Command("click RaidHome/scrollBodyAid/passAidItem(Clone)/ButtonAccept");
		// Accepting aid needs a confirmation. Demo (id 1) then joins the Helpers of boss 100 and
		// that boss's scene loads.
		game.Host.Command("click RaidHome/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal("sceneRaidBoss", game.Host.Loaded.Last());
		Assert.Contains(1, game.World.RaidBosses.First(b => b.Uid == 100).Helpers);
		Assert.Equal("Frost Giant", game.Text("RaidBoss/txtBossName"));
	}

	[Fact]
	public void AnOwnBossIsListedAndAnAidRequestForAFallenBossIsDropped()
	{
		// Demo gets an own boss3, and the aided boss 100 is set to 0 HP, so its request is dropped
		// and aidNoInvites shows instead.
		using var game = TestGame.In("sceneEventRaidHome", w => { w.SpawnRaidBoss(w.Players[1], "boss3"); w.RaidBosses.First(b => b.Uid == 100).Hp = 0; });
		game.Host.Command("call _RaidViewBosses.ShowPlayEventScene");
		Assert.False(Active(game, "RaidHome/NoBossesUi"));
		Assert.NotNull(game.Host.Get("RaidHome/sceneEventStart/scrollBody/passBossUi(Clone)"));
		Assert.True(Active(game, "RaidHome/aidNoInvites"));
		game.Host.Command("call _RaidViewBosses.ShowQuestScreen");
		// Quests are refused while Demo's own boss is still alive.
		Assert.Equal("Boss Active: Please defeat the boss to do quests.", game.Host.Boxes.Last());
	}

	[Fact]
	public void QuestAttacksAddTheLootAndTheSecondFindsABoss()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _EventRaidHome.OpenStage1");
		game.Host.Command("call _RaidPlay.Do_AttackEnemy");
		// The wait lets the attack's timed steps finish before the loot counters are read.
		game.Host.Command("wait 2");
		Assert.Equal("50", game.Text("RaidPlay/txtCurCoins"));
		Assert.Equal("10", game.Text("RaidPlay/txtCurXp"));
		// The bar's fill is stage 1 progress divided by 100, so a progress of 60 fills it to 0.6.
		Assert.Equal(Raid(game).Pro[1] / 100f, game.Host.Get("RaidPlay/proBar").GetComponent<UnityEngine.UI.Image>().fillAmount);
		game.Host.Command("call _RaidPlay.Do_AttackEnemy");
		game.Host.Command("wait 5");
		Assert.Equal("100", game.Text("RaidPlay/txtCurCoins"));
		// The second attack brings coins to 100, pushes stage 1 progress to 60 and spawns a boss1
		// for Demo.
		Assert.Equal("A Goblin King appeared!", game.Text("RaidPlay/bossPopup/TextInfo"));
		Assert.NotNull(game.Host.Get("RaidPlay/bossPopup/img_continue"));
		var boss = game.World.ActiveOwnBoss(game.Demo);
		Assert.Equal("boss1", boss.BossId);
		Assert.Equal(60, Raid(game).Pro[1]);
		// PlayBoss copies the new boss's Uid into RAIDBOSS_UID and opens that boss.
		game.Host.Command("call _RaidPlay.PlayBoss");
		Assert.Equal("" + boss.Uid, PlayerStatus.RAIDBOSS_UID);
		Assert.Equal("Goblin King", game.Text("RaidBoss/txtBossName"));
	}

	[Fact]
	public void AQuestAttackThatLevelsUpShowsTheLevelUpAndAQuestIsRefusedWhileABossIsActive()
	{
		// XP sits one short of XpNext, so any quest XP levels Demo up. The raid attack count is
		// reset to 0.
		using var game = TestGame.In("sceneEventRaidHome", w => { var p = w.Players[1]; p.Xp = p.XpNext - 1; w.RaidOf(p).Attacks = 0; });
		int level = game.Demo.Level;
		game.Host.Command("call _EventRaidHome.OpenStage2");
		game.Host.Command("call _RaidPlay.Do_AttackEnemy");
		game.Host.Command("wait 1");
		Assert.NotNull(game.Host.Get("RaidPlay/levelUpScreen"));
		Assert.Equal(level + 1, game.Demo.Level);
		// The boss is spawned after the play scene opened, so the refusal only shows once the
		// scene is loaded again.
		game.World.SpawnRaidBoss(game.Demo, "boss2");
		game.Host.Command("scene sceneEventRaidPlay");
		Assert.Equal("Boss Active: Please defeat the boss to play quests, press ok to continue", game.Host.Boxes.Last());
	}

	[Fact]
	public void TheBossLoadsWithItsDecksAndADeckIsChosen()
	{
		using var game = Boss();
		Assert.Equal("Goblin King", game.Text("RaidBoss/txtBossName"));
		// The boss spawned by Boss is the last one in RaidBosses, and it starts at full HP.
		long hp = game.World.RaidBosses.Last().HpMax;
		Assert.Equal(hp + "/" + hp, game.Text("RaidBoss/txtBossHp"));
		game.Host.Command("wait 1"); // the escape countdown shows from its next tick
		Assert.StartsWith("Escapes in: 11h59m", game.Text("RaidBoss/txtEscapeTime"));
		// The deck picker lists four deck items.
		Assert.Equal(4, game.Host.Get("RaidBoss/scrollBodyDeck").transform.childCount);
		game.Host.Command("call _RaidBoss.ShowDeckSelect");
		// Picking the first item selects deck 1 and saves it as raidparty in PlayerPrefs. The
		// shown ATK is the sum of that deck's cards.
		game.Host.Command("click RaidBoss/scrollBodyDeck/deckItemUi(Clone)/ButtonSelect");
		Assert.Equal("Attack Party: Deck 1", game.Text("RaidBoss/txtPartyName"));
		Assert.Equal("ATK: " + game.World.DeckCards(game.Demo, 1).Sum(World.CardAtk), game.Text("RaidBoss/txtTotalAtk"));
		Assert.Equal(1, PlayerPrefs.GetInt("raidparty"));
		Assert.False(Active(game, "RaidBoss/sceneDeckSelect"));
	}

	/// <summary>
	/// Against HP of four times the deck's ATK, 20 and 40 energy lose and only 60 wins.
	/// </summary>
	[Theory]
	[InlineData(20, false)]
	[InlineData(40, false)]
	[InlineData(60, true)]
	public void AnAttackSpendsItsEnergyAndTheBattleEndsInWinOrLoss(int energy, bool won)
	{
		using var game = Boss();
		game.Host.Command("call _RaidBoss.AttackWith" + energy);
		// The energy is taken as soon as the attack starts, whether it wins or loses.
		Assert.Equal(200 - energy, game.Demo.Energy);
		Assert.True(Active(game, "RaidBoss/sceneRaidBattle"));
		// The wait gives the battle time to run to its Won or Lost screen.
		game.Host.Command("wait 15");
		Assert.Equal(won, Active(game, "RaidBoss/Won"));
		Assert.Equal(!won, Active(game, "RaidBoss/Lost"));
		if (!won) Assert.True(Active(game, "RaidBoss/Lost/content/ButtonAidGuild"), "own boss: the aid buttons show");
		game.Host.Command("call _RaidBattle.BackToEvent");
		var boss = game.World.RaidBosses.Last();
		// The HP text never goes below 0, even though an overkill can leave the stored Hp
		// negative.
		Assert.Equal(Math.Max(0, boss.Hp) + "/" + boss.HpMax, game.Text("RaidBoss/txtBossHp"));
		Assert.Equal(won, Active(game, "RaidBoss/sceneWon"));
	}

	[Fact]
	public void TheAssistsListShowsTheDamageOfEachPlayer()
	{
		// Dmg is keyed by player id. Aria (2) is given 900 damage and Borin (3) 400.
		using var game = Boss(setup: w => { var b = w.RaidBosses.Last(); b.Dmg[2] = 900; b.Dmg[3] = 400; });
		game.Host.Command("call _RaidBoss.ShowNormalScreenAssists");
		var rows = game.Host.Get("RaidBoss/scrollBodyBossNormal").transform;
		// Two rows: row 0 is Aria and row 1 shows 400.
		Assert.Equal(2, rows.childCount);
		Assert.Equal("Aria", rows.GetChild(0).Find("TextName").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("400", rows.GetChild(1).Find("TextDamage").GetComponent<UnityEngine.UI.Text>().text);
		game.Host.Command("call _RaidBoss.HideNormalScreenAssists");
		Assert.False(Active(game, "RaidBoss/sceneNormalAssistsList"));
	}

	[Fact]
	public void TheKillRewardIsClaimedAndTheFinalFormAppears()
	{
		using var game = Boss();
		game.Host.Command("call _RaidBoss.AttackWith60");
		// SkipBattle jumps straight to the result without waiting.
		game.Host.Command("call _RaidBattle.SkipBattle");
		Assert.True(Active(game, "RaidBoss/Won"));
		game.Host.Command("call _RaidBattle.BackToEvent");
		// Demo is the only attacker, so Demo is the top damage dealer.
		Assert.Equal("Goblin King was defeated! Top damage: Demo", game.Text("RaidBoss/sceneWon/TextInfo"));
		game.Host.Command("call _RaidBoss.DoAcceptGift");
		game.Host.Command("wait 8");
		// Claiming shows four reward items, the second of them the Raid Key, and Demo's Keys count
		// becomes 4.
		Assert.Equal(4, game.Host.Get("RaidBoss/passRewardUiCanvas").transform.childCount);
		Assert.Equal("Raid Key", Host.TextOf(game.Host.Get("RaidBoss/passRewardUiCanvas").transform.GetChild(1).Find("title").gameObject));
		Assert.Equal(4, Raid(game).Keys);
		// The kill brings up the boss's Enraged form, and PlayBoss opens it.
		Assert.Equal("Goblin King (Enraged) appeared!", game.Text("RaidBoss/bossPopUP/TextInfo"));
		game.Host.Command("call _RaidBossUserLists.PlayBoss");
		Assert.Equal("Goblin King (Enraged)", game.Text("RaidBoss/txtBossName"));
	}

	[Fact]
	public void HelpersAreInvitedFromTheFactionOrFromEveryone()
	{
		using var game = Boss();
		int boss = game.World.RaidBosses.Last().Uid;
		game.Host.Command("call _RaidBoss.DoInviteGuildUsers");
		game.Host.Command("click RaidBoss/passCanvas/ConfirmBox/ButtonYes");
		// Guild invites go to every member of Demo's guild except Demo. Each of them gets an Aid
		// entry for this boss sent from id 1, and the message gives their count.
		var mates = game.World.MembersOf(game.World.GuildOf(game.Demo)).Where(p => p.Id != 1).ToList();
		Assert.Equal("Success: Invites sent to " + mates.Count + " players", game.Host.Boxes.Last());
		Assert.All(mates, m => Assert.Contains(game.World.RaidOf(m).Aid, a => a.BossUid == boss && a.From == 1));
		game.Host.Command("call _RaidBoss.DoInviteGlobalUsers");
		game.Host.Command("click RaidBoss/passCanvas/ConfirmBox/ButtonYes");
		Assert.StartsWith("Success: Invites sent to ", game.Host.Boxes.Last());
		// The global invite must reach at least one player.
		Assert.NotEqual("Success: Invites sent to 0 players", game.Host.Boxes.Last());
	}

	[Fact]
	public void AnAttackWithAnEmptyDeckOrTooLittleEnergyIsRefusedWithOneBox()
	{
		// 30 energy is enough for the 20 attack but not for the 40 one.
		using var game = Boss(setup: w => w.Players[1].Energy = 30);
		// raidparty 3 selects deck 3, which is empty because Boss only fills deck 1. The scene is
		// reloaded so it picks up the choice.
		PlayerPrefs.SetInt("raidparty", 3);
		game.Host.Command("scene sceneRaidBoss");
		int boxes = game.Host.Boxes.Count;
		game.Host.Command("call _RaidBoss.AttackWith20");
		// Skip(boxes) keeps only the boxes raised by this attack, which must be exactly one.
		Assert.Equal(new[] { "No Deck: Please create a deck to play, press ok to continue" }, game.Host.Boxes.Skip(boxes));
		game.Host.Command("click RaidBoss/passCanvas/MessageBox/ButtonOK");
		Assert.Equal("sceneDecks", game.Host.Loaded.Last());
		PlayerPrefs.SetInt("raidparty", 1);
		game.Host.Command("scene sceneRaidBoss");
		// An attack costing more than the 30 energy leaves both Demo's energy and the boss's HP
		// unchanged.
		game.Host.Command("call _RaidBoss.AttackWith40");
		Assert.Equal(30, game.Demo.Energy);
		Assert.Equal(game.World.RaidBosses.Last().HpMax, game.World.RaidBosses.Last().Hp);
	}

	[Fact]
	public void ThePersonalRankRewardIsPickedAndClaimed()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _RaidRewardClaim.ShowCliamScene");
		Assert.Equal("You Ranked #3", game.Text("RaidReward/txtRanked"));
		Assert.Equal("+ 200 gems", game.Text("RaidReward/txtOthers"));
		// The rank reward allows two card picks.
		Assert.Equal("Select cards[2 MR]: (0/2) selected", game.Text("RaidReward/txtSelected"));
		string card = game.World.RaidRankCards[0];
		// The same card is pressed three times: the first two picks count, and the third exceeds
		// the limit of 2.
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonTouch");
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonTouch");
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonTouch");
		Assert.Equal("Max: You already selected max cards allowed", game.Host.Boxes.Last());
		game.Host.Command("call _RaidRewardClaim.DoClaimReward");
		Assert.Equal("Success: You accepted the rewards, all added to your giftbox!", game.Host.Boxes.Last());
		// Both picks of the same card reach the gift box as two separate entries, alongside the
		// 200 gems.
		Assert.Equal(2, game.Demo.GiftBox.Count(g => g.ItemId == card));
		Assert.Contains(game.Demo.GiftBox, g => g.ItemId == "gems" && g.Amount == 200);
		// Opening the claim screen again after claiming shows the already-claimed panel.
		game.Host.Command("call _RaidRewardClaim.ShowCliamScene");
		Assert.True(Active(game, "RaidReward/passAlreadyClaimed"));
	}

	[Fact]
	public void RemovingACardPickedTwiceDropsBothPicks()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _RaidRewardClaim.ShowCliamScene");
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonTouch");
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonTouch");
		Assert.Equal("2", game.Text("RaidReward/scrollBody/cardItemUi(Clone)/selected_ui/Text"));
		// ButtonX removes every pick of that card at once, so the counter drops from 2 straight
		// back to 0/2.
		game.Host.Command("click RaidReward/scrollBody/cardItemUi(Clone)/ButtonX");
		Assert.Equal("Select cards[2 MR]: (0/2) selected", game.Text("RaidReward/txtSelected"));
		Assert.False(Active(game, "RaidReward/scrollBody/cardItemUi(Clone)/selected_ui"));
		game.Host.Command("call _RaidRewardClaim.DoClaimReward");
		// Claiming with nothing picked adds none of the rank cards.
		Assert.DoesNotContain(game.Demo.GiftBox, g => game.World.RaidRankCards.Contains(g.ItemId));
	}

	[Fact]
	public void TheNormalPackIsBought()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		long gems = game.Demo.Gems; int cards = game.World.CardsOf(game.Demo).Count();
		game.Host.Command("call _RaidNormalShop.ShowSceneShopNormal");
		// The wait lets the shop fill its price and buy button before they are read.
		game.Host.Command("wait 1");
		Assert.Equal("50", game.Text("RaidShop/textBuy"));
		Assert.True(Active(game, "RaidShop/buttonBuy"));
		game.Host.Command("call _RaidNormalShop.BuyPack");
		game.Host.Command("click RaidShop/passCanvasObject/ConfirmBox/ButtonYes");
		// A pack costs 50 gems, adds three cards and opens the summon scene.
		Assert.Equal(gems - 50, game.Demo.Gems);
		Assert.Equal(cards + 3, game.World.CardsOf(game.Demo).Count());
		Assert.NotNull(game.Host.Get("RaidShop/passCanvasObject/SceneSummon(Clone)"));
	}

	[Fact]
	public void ASpecialCardIsExchangedForMithril()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _RaidNormalShop.ShowSceneShopMit");
		// 120 mithril minus the exchange price of 100 leaves 20, and the card's id is recorded in
		// MitBought.
		Assert.Equal("120", game.Text("RaidShop/txtMit"));
		Assert.Equal("100", game.Text("RaidShop/sceneMitShop/scrollBody/passItemUi(Clone)/ButtonExchange/Text"));
		game.Host.Command("click RaidShop/sceneMitShop/scrollBody/passItemUi(Clone)/ButtonExchange");
		game.Host.Command("click RaidShop/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal(20, game.Demo.Mithril);
		Assert.Contains("fire_fox_evo1", Raid(game).MitBought);
		Assert.NotNull(game.Host.Get("RaidShop/passCanvasObject/SceneSummon(Clone)"));
	}

	[Fact]
	public void TheChestIsOpenedWithKeysAndReset()
	{
		using var game = TestGame.In("sceneEventRaidHome");
		game.Host.Command("call _RaidNormalShop.ShowSceneShopChest");
		Assert.Equal("3", game.Text("RaidShop/txtKeys"));
		// Three keys allow three openings, so the fourth call is refused.
		for (int i = 0; i < 4; i++) game.Host.Command("call _RaidChestShop.OpenChest");
		Assert.Equal("No Keys: You need a raid key to open the chest, defeat bosses to get keys", game.Host.Boxes.Last());
		Assert.Equal("0", game.Text("RaidShop/txtKeys"));
		// Each opening takes one item off ChestLeft, and a confirmed reset brings the total back
		// to 6.
		Assert.Equal(3, Raid(game).ChestLeft.Sum());
		game.Host.Command("call _RaidChestShop.DoResetChest");
		game.Host.Command("click RaidShop/passCanvasObject/ConfirmBox/ButtonYes");
		Assert.Equal("Chest Reset: Chest has been reset, press ok to continue", game.Host.Boxes.Last());
		Assert.Equal(6, Raid(game).ChestLeft.Sum());
	}
}
