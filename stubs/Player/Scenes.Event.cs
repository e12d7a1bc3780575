// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{
		static Dictionary<string, string[]> EventScenes => new Dictionary<string, string[]>
		{
			// the raid home: rankings, prizes, how-to, the boss / aid lists, the personal-rank reward and the raid shops (the
			// special and chest shops sit with the normal shop, its passScriptsObject; the pack and special-shop offers are panels
			// of their own). A panel the scene holds hidden until the screen shows it is given as "field=UnityEngine.CanvasGroup"
			// (a hidden child): the home's download screen, the boss screen's battle panel, result and won panels, and below.
			// Each list sits in its own panel (the ranking, the boss list, the special shop, the chest), and each screen that
			// hides its canvas has its own: the raid battle's is its battle panel, the tomb feed's its card picker.
			["sceneEventRaidHome"] = new[] { NavBar, "RaidHome:_EventRaidHome,_RaidViewBosses,SwitchScene,PlayerServerDataLoad;sceneDownload=UnityEngine.CanvasGroup"
				+ ";_EventRaidHome.scrollBody=@passRankScreen/scrollBody;_RaidViewBosses.scrollBody=@sceneEventStart/scrollBody", "RaidReward:_RaidRewardClaim,SwitchScene",
				"RaidShop:_RaidNormalShop,_RaidMitShop,_RaidChestShop,SwitchScene,PlayerServerDataLoad;passScriptsObject=@"
				+ ";_RaidMitShop.scrollBody=@sceneMitShop/scrollBody;_RaidChestShop.scrollBody=@sceneChestShop/scrollBody",
				"RaidShopOffer:_RaidShopOffer,SwitchScene,PlayerServerDataLoad", "RaidMitShopOffer:_RaidMitShopOffer,SwitchScene" },
			["sceneEventRaidPlay"] = new[] { NavBar, "RaidPlay:_RaidPlay,SwitchScene,PlayerServerDataLoad" },
			["sceneRaidBoss"] = new[] { NavBar, "RaidBoss:_RaidBoss,_RaidBattle,_RaidBossUserLists,SwitchScene,PlayerServerDataLoad;Won=UnityEngine.CanvasGroup;Lost=UnityEngine.CanvasGroup;sceneWon=UnityEngine.CanvasGroup"
				+ ";sceneRaidBattle=UnityEngine.CanvasGroup;_RaidBattle.passCanvas=@sceneRaidBattle" },
			// the dark dragon home with its matchmaking, tomb, ranking and shop panels (the end notice, the stone panel
			// and the pack preview hidden until shown), and the fight
			["sceneDarkDragon"] = new[] { NavBar, "DarkDragon:_DeckDragonHome,_DarkDragonCardFeed,SwitchScene;sceneEnd=UnityEngine.CanvasGroup"
				+ ";_DeckDragonHome.passCanvas=@;_DarkDragonCardFeed.passCanvas=UnityEngine.CanvasGroup", "DkMatch:_DarkDragonBossData,SwitchScene;sceneMatch=UnityEngine.CanvasGroup",
				"DkRank:_DarkDragonRanking,SwitchScene", "DkShop:_DarkDragonShop,SwitchScene;sceneBuy=UnityEngine.CanvasGroup" },
			["sceneDarkDragonBattle"] = new[] { NavBar, "DarkDragonBattle:_DarkDragonBattle,SwitchScene" },
			["sceneEventCot"] = new[] { NavBar, "Cot:_EventCotHome,SwitchScene" },
			["sceneEventBattleRoyal"] = new[] { NavBar, "Royal:_EventRoyalHome,SwitchScene" },
			// the lunar wheel: eight slots (its end screen hidden until shown)
			["sceneLunarmoon"] = new[] { NavBar, "Lunar:_EventLunarHome,_EventLunarSpin,SwitchScene;slots=8;sceneEnded=UnityEngine.CanvasGroup" },
		};
	}
}
