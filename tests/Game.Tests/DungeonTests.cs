/*
 * Covers the dungeon map (enemy tiles, the boss, chests, the mine and the deck choice) and the
 * armory's upgrades and card enhancement, starting from seeded world state. Tile reaches a tile's
 * FDungeonTile so tests can call its click handlers directly and then Settle, while other steps go
 * through Host.Command. Each result is read back from the player's Dungeon record or the armory
 * data: shards, energy, keys, tiles and levels.
 */
using GameServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The dungeon map (fights, boss, chests, mine, deck) and the armory (upgrades, card enhance).</summary>
public class DungeonTests
{
	static World.Dungeon Dungeon(TestGame g) => g.World.DungeonOf(g.Demo);
	/// <summary>
	/// Tiles are named tile1, tile2 and so on, while Tiles in the world is zero-based, so tile n is
	/// Tiles[n - 1].
	/// </summary>
	static FDungeonTile Tile(TestGame g, int n) => g.Host.Get("Dungeon/tilesContainer/tile" + n).GetComponent<FDungeonTile>();

	[Fact]
	public void TheMapShowsEachTileByItsKindAndHidesLockedOnes()
	{
		using var game = TestGame.In("sceneDunegons");
		Assert.True(game.Host.Get("Dungeon/tilesContainer/tile1/enemy").activeSelf);
		Assert.Equal("chestSilver", Host.Has<UnityEngine.UI.Image>(game.Host.Get("Dungeon/tilesContainer/tile4/chest")).sprite.name);
		Assert.True(game.Host.Get("Dungeon/tilesContainer/tile6/mine").activeSelf);
		Assert.True(game.Host.Get("Dungeon/tilesContainer/tile7/question").activeSelf);
		// A locked tile doesn't resolve, so Get throws.
		Assert.Throws<ArgumentException>(() => game.Host.Get("Dungeon/tilesContainer/tile10"));
		Assert.Equal("30/30", game.Text("Dungeon/textEnegry"));
	}

	[Fact]
	public void AnEnemyTileFightIsWonAndRewarded()
	{
		using var game = TestGame.In("sceneDunegons");
		Tile(game, 1).OnEnemyClick();
		game.Host.Settle();
		// The attack costs 5 energy: a win leaves 30 − 5 = 25 and raises shards from 800 to 820.
		Assert.Equal("-5 Attack", game.Text("Dungeon/textAttackEnegryCost"));
		game.Host.Command("click Dungeon/btnAttack");
		game.Host.Command("wait 30");
		Assert.Equal("+20 Shards, +1 Bronze Key, +30 XP", game.Text("Dungeon/sceneWin/content/textRewards"));
		Assert.Equal(820, Dungeon(game).Shards);
		Assert.Equal(25, Dungeon(game).Energy);
		// The beaten tile becomes a question tile and unlocks Tiles[9].
		Assert.Equal("question", Dungeon(game).Tiles[0].Type);
		Assert.False(Dungeon(game).Tiles[9].Locked);
	}

	[Fact]
	public void AnEnemyTileFightIsLostAgainstAStrongerPack()
	{
		using var game = TestGame.In("sceneDunegons");
		Tile(game, 2).OnEnemyClick();
		game.Host.Settle();
		game.Host.Command("click Dungeon/btnAttack");
		game.Host.Command("wait 30");
		Assert.True(game.Host.Get("Dungeon/sceneLose").activeSelf);
		// A loss still spends energy (30 becomes 22), leaves the enemy on the tile and pays no
		// shards.
		Assert.Equal(22, Dungeon(game).Energy);
		Assert.Equal("enemy", Dungeon(game).Tiles[1].Type);
		Assert.Equal(800, Dungeon(game).Shards);
	}

	[Fact]
	public void TheBossFightReportsItsDamage()
	{
		using var game = TestGame.In("sceneDunegons");
		game.Host.Command("click Dungeon/btnBoss");
		game.Host.Command("click Dungeon/sceneBossPreview/content/ButtonAtk");
		game.Host.Command("wait 40");
		Assert.Equal("Battle Ended", game.Text("Dungeon/sceneWin/content/header/texttitle"));
		Assert.StartsWith("You dealt ", game.Text("Dungeon/sceneWin/content/textRewards"));
		Assert.True(Dungeon(game).BossHp < Dungeon(game).BossMaxHp);
		// The boss attack leaves 20 of 30 energy, and the boss's HP falls below its maximum.
		Assert.Equal(20, Dungeon(game).Energy);
	}

	[Fact]
	public void AChestOpensWithAKeyOfItsColour()
	{
		// With no silver key, the silver chest on tile 4 refuses to open.
		using var game = TestGame.In("sceneDunegons", w => w.DungeonOf(w.Players[1]).KeySilver = 0);
		Tile(game, 4).OnClickChest();
		game.Host.Settle();
		Assert.Equal("You have 0 keys", game.Text("Dungeon/sceneChestPreview/con/textAmountLeft"));
		game.Host.Command("click Dungeon/sceneChestPreview/con/ButtonOpen");
		Assert.Equal("No Key: You need a Silver key to open this chest", game.Host.Boxes.Last());
		// The tile 3 chest opens with a bronze key, leaving 1 bronze key, and adds one of item
		// 104.
		Tile(game, 3).OnClickChest();
		game.Host.Settle();
		int jars = game.Demo.Items.Where(i => i.ItemId == "104").Sum(i => i.Amount);
		game.Host.Command("click Dungeon/sceneChestPreview/con/ButtonOpen");
		Assert.StartsWith("You found ", game.Text("Dungeon/popupChestOpened/content/textInfo"));
		Assert.Equal(1, Dungeon(game).KeyBronze);
		Assert.Equal(jars + 1, game.Demo.Items.Where(i => i.ItemId == "104").Sum(i => i.Amount));
	}

	[Fact]
	public void TheMineIsCollectedAndUpgraded()
	{
		using var game = TestGame.In("sceneDunegons");
		Tile(game, 6).OnMineClick();
		game.Host.Settle();
		Assert.Equal("Mine Lv.1", game.Text("Dungeon/sceneMineView/con/header/textTitle"));
		game.Host.Command("click Dungeon/sceneMineView/con/ButtonCollect");
		// Collecting moves the mine's stock into ore, giving 5040, and empties MineCurrent.
		Assert.Equal(5040, Dungeon(game).Ore);
		Assert.Equal(0, Dungeon(game).Tiles[5].MineCurrent);
		// The scene is reloaded so the mine view is rebuilt before the upgrade.
		game.Host.Command("scene sceneDunegons");
		Tile(game, 6).OnMineClick();
		game.Host.Settle();
		game.Host.Command("click Dungeon/sceneMineView/con/ButtonUpgrade");
		Assert.Equal("50 Shards", game.Text("Dungeon/sceneMineUpgrade/con/ButtonUpgrade/textupgrade"));
		// The upgrade costs 50 shards (800 becomes 750) and raises the mine to level 2.
		game.Host.Command("click Dungeon/sceneMineUpgrade/con/ButtonUpgrade");
		Assert.Equal(2, Dungeon(game).Tiles[5].MineLvl);
		Assert.Equal(750, Dungeon(game).Shards);
	}

	[Fact]
	public void TheDungeonDeckIsChangedAfterConfirm()
	{
		using var game = TestGame.In("sceneDunegons");
		game.Host.Command("call FDungeonOther.SetDeckDate 2");
		// The deck changes only after confirmation.
		game.Host.Command("click Dungeon/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(2, Dungeon(game).Deck);
		Assert.Equal("Deck 2", game.Text("Dungeon/textCurrentDeck"));
	}

	[Fact]
	public void AnArmoryUpgradeIsBoughtAfterConfirm()
	{
		using var game = TestGame.In("sceneArmory");
		var row = game.Host.Get("Armory/scrollView").transform.GetChild(0);
		Assert.Equal("Sharpened Blades", Host.TextOf(row.Find("textTitle").gameObject));
		// The first row's upgrade costs 100 shards (800 becomes 700), after confirmation.
		Host.Has<UnityEngine.UI.Button>(row.Find("btnUpgrade").gameObject).onClick.Invoke();
		game.Host.Settle();
		game.Host.Command("click Armory/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(1, game.World.Ext(game.Demo).Armory["blades"]);
		Assert.Equal(700, Dungeon(game).Shards);
		Assert.Equal("700", game.Text("Armory/textMShards"));
	}

	[Fact]
	public void ACardPickedInTheArmoryIsEnhanced()
	{
		using var game = TestGame.In("sceneArmory");
		game.Host.Command("call FArmoryUpgrades.ShowCardSelect");
		var rows = game.Host.Get("Armory/mAdaptor/listView");
		Assert.True(rows.transform.childCount > 1);
		game.Host.Command("click Armory/mAdaptor/listView/row0/btnSelect");
		// The first card starts at enhance level 0; enhancing costs 150 shards (800 becomes 650),
		// adding one level in total.
		Assert.Contains("Enhance Level: <color=white>0</color>", game.Text("Armory/textCardUpgradeInfo"));
		Assert.Equal("150", game.Text("Armory/textShardsCost"));
		game.Host.Command("click Armory/btnUpgrade");
		game.Host.Command("click Armory/passCanvas/ConfirmBox/ButtonYes");
		Assert.Equal(1, game.World.Ext(game.Demo).Enhance.Values.Sum());
		Assert.Equal(650, Dungeon(game).Shards);
	}
}
