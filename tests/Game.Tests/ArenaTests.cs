/*
 * Drives the arena screens and the arena fight through the running game, each test seeded by a
 * World setup callback and then checked through screen texts, message boxes and the world's arena
 * state. Arena logs in and opens the arena home, Me reads player 1's arena state straight from the
 * world, and LastBox reads the latest message box. Boxes are recorded as "Title: text", so the
 * asserts match both parts. Tap clicks rows by child index, and Active and Ended tell when a fight
 * screen has finished, which lets the fight loop stop.
 */
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests;

/// <summary>The arena screens (sceneTheArenaMain) and the fight (sceneTheArena), through the Player.</summary>
public class ArenaTests
{
	/// <summary>Logs in and opens the arena home.</summary>
	internal static TestGame Arena(System.Action<World> setup = null) => TestGame.In("sceneTheArenaMain", setup);

	/// <summary>
	/// Player 1 is the logged-in player, whose name the home shows as Demo, so this is the state
	/// the screens display and change.
	/// </summary>
	static World.ArenaState Me(TestGame g) => g.World.ArenaOf(g.World.FindPlayer(1));
	/// <summary>
	/// Boxes grows in the order the boxes appear, so the last entry is the box raised by the most
	/// recent command.
	/// </summary>
	static string LastBox(TestGame g) => g.Host.Boxes.Last();

	[Fact]
	public void HomeShowsNameRankPointsWingsSeasonAndProfile()
	{
		// With 8 wings and the next one due in 30 seconds, the countdown reads between 10s and 29s
		// once the home has loaded, which the [12]\d pattern allows.
		using var game = Arena(w => { var a = w.ArenaOf(w.FindPlayer(1)); a.Wings = 8; a.NextWing = System.DateTime.UtcNow.AddSeconds(30); });
		var me = Me(game);
		Assert.Equal("Demo", game.Text("Arena/textName"));
		Assert.Equal("Rank: 3 (Points " + me.SeasonMmr + ")", game.Text("Arena/textRank"));
		Assert.EndsWith(" 300", game.Text("Arena/textArenaPoints"));
		Assert.StartsWith("Season Ends 6d23h", game.Text("Arena/textSeason"));
		Assert.Matches(@"^Wings: 8 \(<color=#cccccc>[12]\ds\)</color>$", game.Text("Arena/textWings"));
		// After 30 seconds the pending wing arrives (8 becomes 9), and the countdown restarts at
		// 29m-something, so the next wing is about half an hour away.
		game.Host.Command("wait 30");
		Assert.Matches(@"^Wings: 9 \(<color=#cccccc>29m\d+s\)</color>$", game.Text("Arena/textWings"));
		game.Host.Command("call ArenaHome.ShowProfile");
		Assert.Contains("Total Wins: </color>" + me.TotalWins, game.Text("Arena/textProfile"));
		// The welcome box only appears for a player marked IsNew, and this player is not.
		Assert.DoesNotContain(game.Host.Boxes, b => b.StartsWith("Welcome!"));
	}

	[Fact]
	public void NewPlayerIsWelcomedOnceAndSeasonStartCountsDown()
	{
		// ArenaSeasonDelay of 7200 seconds is two hours, so the season line counts down to the
		// start ("Season Starts 2h") instead of to the end.
		using var game = Arena(w => { w.ArenaOf(w.FindPlayer(1)).IsNew = true; w.ArenaSeasonDelay = 7200; });
		Assert.Contains(game.Host.Boxes, b => b.StartsWith("Welcome!: Welcome to the arena!"));
		Assert.StartsWith("Season Starts 2h", game.Text("Arena/textSeason"));
		// The box count is taken after the welcome, so reloading the home data must add nothing if
		// the welcome shows only once.
		int boxes = game.Host.Boxes.Count;
		game.Host.Command("call ArenaHome.GetArenaHomeData");
		Assert.Equal(boxes, game.Host.Boxes.Count);
	}

	[Fact]
	public void OpponentsRanksRewardsAndReload()
	{
		// Opponent 2 (Aria) is already marked as fought, so the first opponent row must show a
		// disabled fight button.
		using var game = Arena(w => w.ArenaOf(w.FindPlayer(1)).Fought.Add(2));
		Assert.Equal(1f, game.Host.Get("Arena/sceneBattleList").GetComponent<UnityEngine.CanvasGroup>().alpha);
		var first = game.Host.Get("Arena/sceneBattleList/contentBody/rowDesign(Clone)");
		Assert.Equal("Aria", Player.Host.TextOf(first.transform.Find("textName").gameObject));
		Assert.False(first.transform.Find("ButtonFight").GetComponent<UnityEngine.UI.Button>().interactable);
		game.Host.Command("call ArenaBattleList.ShowRank 1");
		Assert.Equal("RANK", game.Text("Arena/textRankPopTitle"));
		Assert.Equal("Borin", game.Text("Arena/rankScroll/rankRowDesign(Clone)/textName"));
		game.Host.Command("call ArenaBattleList.ShowSeasonRewards");
		Assert.StartsWith("Rank 1: 500 <sprite", game.Text("Arena/sceneSeasonReward/textRewards"));
		// Reload asks for confirmation first; only Yes clears Fought, which enables the fight
		// button again.
		game.Host.Command("call ArenaBattleList.ReloadRankBattle");
		Assert.Equal("Reload: Are you sure you want to reload the opponents list?", LastBox(game));
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonYes");
		Assert.Empty(Me(game).Fought);
		Assert.True(game.Host.Get("Arena/sceneBattleList/contentBody/rowDesign(Clone)/ButtonFight").GetComponent<UnityEngine.UI.Button>().interactable);
	}

	/// <summary>Fight: the VS effect shows both sides, then the fight plays (the player's spell from slot 2 when ready,
	/// a strong attack card) to a win; the panel shows battle_done's answer, which the world recorded.</summary>
	[Fact]
	public void FightPlaysToAWinAndShowsTheRewards()
	{
		// Raising the first attack card to level 500 makes the win certain, so the loop below ends
		// on the win panel.
		using var game = Arena(w => w.FindCard(w.FindPlayer(1), w.ArenaOf(w.FindPlayer(1)).Atk[0].CardUid).Level = 500);
		var me = game.World.FindPlayer(1);
		(int wings, long mithril, int mmr) = (Me(game).Wings, me.Mithril, Me(game).SeasonMmr);
		game.Host.Command("click Arena/sceneBattleList/contentBody/rowDesign(Clone)/ButtonFight");
		Assert.Equal("Aria", game.Text("Arena/arenaFightEffect/textEnName"));
		Assert.Equal("Demo", game.Text("Arena/arenaFightEffect/textPlayerName"));
		// The wing is spent when the fight starts, while the VS effect is still showing.
		Assert.Equal(wings - 1, Me(game).Wings);
		// Six seconds covers the VS effect, after which the fight scene has been loaded.
		game.Host.Command("wait 6");
		Assert.Equal("sceneTheArena", game.Host.Loaded.Last());
		// The loop plays at most 80 rounds and stops as soon as a win or lose panel is active.
		for (int i = 0; i < 80 && !Ended(game); i++)
		{
			// attackUi being active means the spell is ready, so the slot 2 spell is cast before
			// the regular attack.
			if (Active(game, "Battle/attackUi")) game.Host.Command("click Battle/btnSlot2");
			game.Host.Command("call _ArenaBattle.DoAttack");
		}
		// A win adds 15 points: for example 1000 before the fight reads "now 1015".
		Assert.Equal("You won! Points +15 (now " + (mmr + 15) + ")", game.Text("Battle/winUi/content/textInfo"));
		Assert.Equal(("10", "2", "20"), (game.Text("Battle/winUi/content/textMit"), game.Text("Battle/winUi/content/textGems"), game.Text("Battle/winUi/content/textAp")));
		// The world records the fight in History and in Fought against opponent 2, the first row.
		Assert.Equal((2, true), (Me(game).History.Last().OtherId, Me(game).History.Last().Won));
		Assert.Equal(mithril + 10, me.Mithril);
		Assert.Contains(2, Me(game).Fought);
	}

	[Fact]
	public void LeavingAFightCountsAsALoss()
	{
		using var game = Arena();
		int losses = Me(game).TotalLosses;
		game.Host.Command("click Arena/sceneBattleList/contentBody/rowDesign(Clone)/ButtonFight");
		game.Host.Command("wait 6");
		// Leaving asks for confirmation; Yes ends the fight as a loss and adds one to TotalLosses.
		game.Host.Command("call _ArenaBattle.doExit");
		Assert.StartsWith("Alert: Are you sure you want to exit", LastBox(game));
		game.Host.Command("click Battle/passCanvasMain/ConfirmBox/ButtonYes");
		Assert.StartsWith("You lost.", game.Text("Battle/loseUi/content/text"));
		Assert.Equal(losses + 1, Me(game).TotalLosses);
	}

	/// <summary>Defense slot 1: remove its card, set another from the picker; change its spell (sent for the
	/// tapped slot, the replaced spell no longer counted as used) and remove it.</summary>
	[Fact]
	public void DefenseTeamCardAndSpellSetChangeRemove()
	{
		using var game = Arena();
		// The test holds this slot object and reads it after each click, so the world changes it
		// in place.
		var def = Me(game).Def[0];
		// Screen slot 1 corresponds to Def[0].
		game.Host.Command("call ArenaDefense.Show 1");
		const string row = "Arena/sceneDef/contentBody/rowDesign(Clone)";
		game.Host.Command("click " + row + "/card");
		game.Host.Command("click Arena/passCanvas/popUpCardWindow(Clone)/content/ButtonRemoveCard");
		// A removed card leaves CardUid at 0.
		Assert.Equal(0, def.CardUid);
		game.Host.Command("wait 1"); // the card picker's slide-out that the removal starts
		game.Host.Command("click " + row + "/card");
		// Picking row 0 sets the player's first card from CardsOf into the slot.
		game.Host.Command("click Arena/sceneCard/mGridView/listView/row0/btnSelect");
		Assert.Equal(game.World.CardsOf(game.World.FindPlayer(1)).First().Uid, def.CardUid);

		// s1 is the slot's first spell, which is stored in Spells[0].
		game.Host.Command("click " + row + "/s1");
		Assert.Equal("<color=white>SOLID ORB Lv.1</color>", game.Text("Arena/passCanvas/popUpSpellWindow(Clone)/content/mPopUp/textTitle"));
		game.Host.Command("click Arena/passCanvas/popUpSpellWindow(Clone)/content/ButtonChange");
		game.Host.Command("click Arena/sceneSpell/mGridView/listView/row0/btnSelect");
		// Single also checks that exactly one arena spell has the new uid.
		var picked = game.World.ArenaSpells.Single(x => x.Uid == def.Spells[0]);
		Assert.NotEqual("solid_orb", picked.SpellId);
		// The replaced solid_orb no longer counts as used in the defense's spell list.
		Assert.DoesNotContain("solid_orb", Player.Host.Has<ArenaDefense>(game.Host.Get("Arena")).GetListSpellIds());
		game.Host.Command("click " + row + "/s1");
		game.Host.Command("click Arena/passCanvas/popUpSpellWindow(Clone)/content/ButtonRemoveSpell");
		// Removing the spell leaves 0 in the slot.
		Assert.Equal(0, def.Spells[0]);
	}

	[Fact]
	public void SpellsListInfoSellAndAddSlots()
	{
		using var game = Arena();
		var me = game.World.FindPlayer(1);
		game.Host.Command("call ArenaSpellHome.Show");
		// The player starts with 7 spells in 20 slots.
		Assert.Equal("Spells 7/20", game.Text("Arena/sceneSpells/textSlots"));
		game.Host.Command("click Arena/sceneSpells/mAdaptor/listView/row2/btnSelect");
		Assert.Equal("<color=white>HUNTER Lv.1</color>", game.Text("Arena/viewSpell/content/mPopUp/textTitle"));

		// Without sell mode and a selection, selling stops with an error.
		game.Host.Command("call ArenaSpellHome.SellSpell");
		Assert.Equal("Error: Please select spells to sell", LastBox(game));
		// In sell mode, tapping row 2 selects the hunter spell for sale, worth 15 mithril.
		game.Host.Command("call ArenaSpellHome.ShowSellPop");
		game.Host.Command("click Arena/sceneSpells/mAdaptor/listView/row2/btnSelect");
		Assert.Equal("(1) Mithril +15", game.Text("Arena/sceneSpells/sellPopUp/textSellGain"));
		long mithril = me.Mithril;
		game.Host.Command("call ArenaSpellHome.SellSpell");
		Assert.StartsWith("Sell: Are you sure", LastBox(game));
		// Yes removes the hunter spell from the world and pays out the 15 mithril.
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonYes");
		Assert.DoesNotContain(game.World.SpellsOf(me), x => x.SpellId == "hunter");
		Assert.Equal(mithril + 15, me.Mithril);
		Assert.StartsWith("Success: Sold 1 spells", LastBox(game));

		long gems = me.Gems;
		game.Host.Command("call ArenaSpellHome.AddSlots");
		Assert.Equal("Expand Slots: Are you sure you want to add 5 slots for 50 gems?", LastBox(game));
		// No leaves the slots at 20 and the gems unchanged.
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonNo");
		Assert.Equal(20, Me(game).SlotsCur);
		game.Host.Command("call ArenaSpellHome.AddSlots");
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal("Success: Added 5 slots", LastBox(game));
		// Yes adds 5 slots for 50 gems, so the count reads 6/25: one spell sold and five slots
		// added.
		Assert.Equal((25, gems - 50), (Me(game).SlotsCur, me.Gems));
		Assert.Equal("Spells 6/25", game.Text("Arena/sceneSpells/textSlots"));
	}

	/// <summary>Upgrade a Lv.4 spell from its info popup: the picker's already-selected and max-selected checks, the
	/// target itself ignored, the upgrade consuming the sacrifices, then the max-level check.</summary>
	[Fact]
	public void UpgradeSpellWithSacrifices()
	{
		// The target is captured from the setup callback so its level can be read after the
		// upgrade.
		World.ArenaSpellOwned target = null;
		using var game = Arena(w =>
		{
			var p = w.FindPlayer(1);
			// One heavy_smash at level 4 as the target, plus five crushing_stones to sacrifice.
			target = w.GiveSpell(p, "heavy_smash", 4);
			for (int i = 0; i < 5; i++) w.GiveSpell(p, "crushing_stones");
		});
		game.Host.Command("call ArenaSpellHome.Show");
		game.Host.Command("click Arena/sceneSpells/mAdaptor/listView/row7/btnSelect");
		game.Host.Command("click Arena/viewSpell/content/ButtonUpgrade");
		const string list = "Arena/sceneSpellSelect/scrollView";
		game.Host.Command("call ArenaSpellUpgrade.ShowSelection 1");
		Assert.Equal(8, game.Host.Get(list).transform.childCount); // the unused commons: 2 seeded, the target, 5 new
		int boxes = game.Host.Boxes.Count;
		// Row 2 is the target itself; tapping it is ignored and raises no box.
		Tap(game, list, 2);
		Assert.Equal(boxes, game.Host.Boxes.Count);
		// A second tap on row 0 is refused as a duplicate.
		Tap(game, list, 0);
		Tap(game, list, 0);
		Assert.Equal("Error: This spell is already selected!", LastBox(game));
		// Selecting more rows reaches the maximum before the last tap, which raises the max error.
		foreach (int row in new[] { 1, 3, 4, 5 }) Tap(game, list, row);
		Assert.Equal("Error: You already selected max spells allowed!", LastBox(game));
		game.Host.Command("click Arena/sceneUppgradeScene/btnUpgrade");
		Assert.StartsWith("Upgrade: Are you sure?", LastBox(game));
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal("Success: Spell upgrade success", LastBox(game));
		Assert.Equal(5, target.Level);
		// Three crushing_stones remain, so the upgrade consumed its sacrifices from the world.
		Assert.Equal(3, game.World.SpellsOf(game.World.FindPlayer(1)).Count(x => x.SpellId == "crushing_stones"));
		// At level 5 the upgrade is refused as already at max level.
		Tap(game, list, game.Host.Get(list).transform.childCount - 1);
		game.Host.Command("click Arena/sceneUppgradeScene/btnUpgrade");
		Assert.Equal("Max: This spell is already max level", LastBox(game));
	}

	/// <summary>The collection marks the spells not owned; a spell sold since the last look no longer shows as owned.</summary>
	[Fact]
	public void CollectionMarksSpellsNotOwned()
	{
		using var game = Arena();
		game.Host.Command("call ArenaCollection.Show");
		var rows = game.Host.Get("Arena/sceneCollection/scrollView").transform;
		// Collection rows follow the key order of World.SpellRarity, so a key's index is its row
		// index.
		int hunter = World.SpellRarity.Keys.ToList().IndexOf("hunter");
		Assert.Equal(World.SpellRarity.Count, rows.childCount);
		// The used marker is hidden for the owned hunter and shown for the next spell, which is
		// not owned.
		Assert.False(rows.GetChild(hunter).Find("used").gameObject.activeSelf);
		Assert.True(rows.GetChild(hunter + 1).Find("used").gameObject.activeSelf);
		// The spell is removed straight from the world; Show rebuilds the rows, so the transform
		// is fetched again.
		game.World.ArenaSpells.RemoveAll(x => x.Owner == 1 && x.SpellId == "hunter");
		game.Host.Command("call ArenaCollection.Show");
		rows = game.Host.Get("Arena/sceneCollection/scrollView").transform;
		Assert.True(rows.GetChild(hunter).Find("used").gameObject.activeSelf);
	}

	[Fact]
	public void HistoryListsTheFights()
	{
		using var game = Arena();
		game.Host.Command("call ArenaHistory.Show");
		var rows = game.Host.Get("Arena/sceneHistory/contentBody").transform;
		// Two recorded fights give two rows, each with its opponent's name and result coloured by
		// outcome.
		Assert.Equal(2, rows.childCount);
		Assert.Equal("Borin (<color=red>LOSS</color>)", Player.Host.TextOf(rows.GetChild(0).Find("textName").gameObject));
		Assert.Equal("Aria (<color=green>WON</color>)", Player.Host.TextOf(rows.GetChild(1).Find("textName").gameObject));
	}

	[Fact]
	public void EditProfileComment()
	{
		using var game = Arena();
		game.Host.Command("call ArenaMenu.ShowCommentScene");
		Assert.Equal("Ready to battle!", game.Text("Arena/commentDesign/InputField"));
		game.Host.Command("type Arena/commentDesign/InputField Come at me");
		game.Host.Command("click Arena/commentDesign/ButtonUpdate");
		Assert.Equal("Come at me", Me(game).Comment);
		// Updating stores the comment both in the world and in ArenaHome's static comment.
		Assert.Equal("Come at me", ArenaHome.comment);
	}

	[Fact]
	public void PointsShopListDetailsAndBuy()
	{
		using var game = Arena();
		game.Host.Command("call ArenaPointsShop.Show");
		// The player starts with 300 arena points.
		Assert.Equal("Arena Points: 300", game.Text("Arena/textPoints"));
		var spellRow = game.Host.Get("Arena/sceneShop/scrollView").transform.GetChild(1);
		Assert.Contains("Magma Burst", Player.Host.TextOf(spellRow.Find("textTitle").gameObject), System.StringComparison.OrdinalIgnoreCase);
		Tap(game, "Arena/sceneShop/scrollView", 1, "ButtonDetails");
		Assert.StartsWith("A new spell: ", game.Text("Arena/boxPopupDesign/content/textInfo"));
		// Buying asks for confirmation; Yes spends 150 points (300 becomes 150) and adds a second
		// magma_burst.
		Tap(game, "Arena/sceneShop/scrollView", 1, "ButtonBuy");
		Assert.Equal(": Are you sure you want buy?", LastBox(game));
		game.Host.Command("click Arena/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal("Success: You bought magma burst", LastBox(game));
		Assert.Equal(150, Me(game).Points);
		Assert.Equal(2, game.World.SpellsOf(game.World.FindPlayer(1)).Count(x => x.SpellId == "magma_burst"));
		Assert.EndsWith(" 150", game.Text("Arena/textArenaPoints"));
	}

	/// <summary>Taps row i under parent (rows of one template share a name), or its child button.</summary>
	static void Tap(TestGame g, string parent, int i, string child = null)
	{
		// Rows cloned from one template share a name, so a path cannot pick the i-th one; the
		// child index does.
		var row = g.Host.Get(parent).transform.GetChild(i);
		(child == null ? row : row.Find(child)).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		// The click is invoked directly rather than through Host.Command, and Settle follows so
		// its effects are in place before the caller asserts.
		g.Host.Settle();
	}

	/// <summary>
	/// Host.Get throws ArgumentException for a path it can't resolve, as the dungeon test shows for
	/// a locked tile; that becomes false here.
	/// </summary>
	static bool Active(TestGame g, string path) { try { g.Host.Get(path); return true; } catch (System.ArgumentException) { return false; } }
	/// <summary>
	/// A fight has ended once either result panel can be found.
	/// </summary>
	static bool Ended(TestGame g) => Active(g, "Battle/winUi/content") || Active(g, "Battle/loseUi/content");
}
