// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{

		static Dictionary<string, string[]> MissionScenes => new Dictionary<string, string[]>
		{
			// the map of the 80 missions, with the stat-points popup
			["MissionChoose"] = new[] { NavBar, "MissionChoose:_MissionChoose,SwitchScene;arrayButtons=80", "PointsAssign:_PointsAssign" },
			["MissionPlay"] = new[] { NavBar, "MissionPlay:_MissionHero,SwitchScene" },
			["MissionPlayBoss"] = new[] { NavBar, "MissionBoss:_MissionBoss,SwitchScene" },
			["MpChoose"] = new[] { NavBar, "MpChoose:_MpChoose,SwitchScene" },
			["MpPlay"] = new[] { NavBar, "MpPlay:_MpPlay,SwitchScene" },
			// the faction war: the battlefield (5 hand cards, 6 slots a side, the own side's last two for supports), the
			// war's end / no-battle screen with the check that leads back to the battlefield, and the war log with the battle report
			["sceneBattle"] = new[] { "BattleView:_BattleView,_BattleAwakeEffect,SwitchScene;arrayCards=5:_BattleCard;arrayPlayerSlots=6:_BattleMSlot"
				+ ";arrayPlayerSlots.4.isSupport=true;arrayPlayerSlots.5.isSupport=true;arrayFoeSlots=6" },
			["sceneBattleStarter"] = new[] { "NoBattle:_NoBattle,_BattleCheck,SwitchScene;SceneBattleName=sceneBattle;NoBattleSceneName=sceneBattleStarter;"
				+ "NoGuildSceneName=sceneFactionMain" },
			["sceneBattleLog"] = new[] { "BattleLog:_LogBattleDisplay,_BattleLogLoad,SwitchScene" },
			// the dungeon map: twelve tiles numbered 1-12 on the board, the fight and the deck / rank panels
			["sceneDunegons"] = DungeonScene(),
			// the armory: its upgrade rows and the card enhance with its card picker
			["sceneArmory"] = new[] { NavBar, "Armory:FArmoryHome,FArmoryUpgrades,SwitchScene;mAdaptor.listView.itemTemplate=EnshrineDesign" },
		};

		static string[] DungeonScene()
		{
			var roots = new List<string> { NavBar, "Dungeon:DungeonHome,FDungeonBattle,FDungeonOther,FDungeonInfo,SwitchScene" };
			for (int n = 1; n <= 12; n++) roots.Add("Dungeon/tilesContainer/tile" + n + ":FDungeonTile;tile=" + n);
			return roots.ToArray();
		}
	}
}
