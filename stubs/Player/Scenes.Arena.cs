// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{
		static Dictionary<string, string[]> ArenaScenes => new Dictionary<string, string[]>
		{
			// the arena home with its tabs (battle list, defense/attack, spells, upgrade, collection, history, menu,
			// points shop), the five tab panels that HideAllTabs hides, the panels and popups hidden until shown, each
			// tab's parts under its own panel (the lists; the spells' slots and sell popup; the upgrade's target, texts
			// and slots), the pickers' grids with their row templates, and the VS effect, hidden until a fight starts
			["sceneTheArenaMain"] = new[] { "Arena:ArenaHome,ArenaCardSelect,ArenaPickSpellSelect,ArenaBattleList,ArenaDefense,ArenaSpellHome," +
				"ArenaSpellUpgrade,ArenaCollection,ArenaHistory,ArenaMenu,ArenaPointsShop,SwitchScene" +
				";sceneProfile=UnityEngine.CanvasGroup;sceneRank=UnityEngine.CanvasGroup;sceneSeasonReward=UnityEngine.CanvasGroup;rankMorePopUp=UnityEngine.CanvasGroup" +
				";sceneSpells=UnityEngine.CanvasGroup;viewSpell=UnityEngine.CanvasGroup;commentDesign=UnityEngine.CanvasGroup;sceneHistory=UnityEngine.CanvasGroup" +
				";sceneCard=UnityEngine.CanvasGroup;sceneSpell=UnityEngine.CanvasGroup;sceneSpellSelect=UnityEngine.CanvasGroup;sceneUppgradeScene=UnityEngine.CanvasGroup" +
				";sceneCollection=UnityEngine.CanvasGroup;popUpSpellWindow=UnityEngine.CanvasGroup;spellViewScene=UnityEngine.CanvasGroup" +
				";scenes=@sceneBattleList,@sceneDef,@sceneMenu,@sceneSpells,@sceneUppgradeScene" +
				";ArenaBattleList.contentBody=@sceneBattleList/contentBody;ArenaBattleList.no_item_ui=@sceneBattleList/no_item_ui" +
				";ArenaDefense.contentBody=@sceneDef/contentBody;ArenaDefense.rowDesign=@sceneDef/rowDesign" +
				";ArenaHistory.contentBody=@sceneHistory/contentBody;ArenaHistory.rowDesign=@sceneHistory/rowDesign;ArenaHistory.no_item_ui=@sceneHistory/no_item_ui" +
				";ArenaSpellUpgrade.scrollView=@sceneSpellSelect/scrollView;ArenaSpellUpgrade.rowDesign=@sceneSpellSelect/rowDesign" +
				";ArenaCollection.scrollView=@sceneCollection/scrollView;ArenaCollection.rowDesign=@sceneCollection/rowDesign" +
				";ArenaPointsShop.scrollView=@sceneShop/scrollView;ArenaPointsShop.rowDesign=@sceneShop/rowDesign" +
				";ArenaCardSelect.mAdaptor=@sceneCard/mGridView;ArenaCardSelect.mAdaptor.listView.itemTemplate=ACardsDesign" +
				";ArenaPickSpellSelect.mAdaptor=@sceneSpell/mGridView;ArenaPickSpellSelect.mAdaptor.listView.itemTemplate=ArenaPickSpellDesign" +
				";ArenaSpellHome.mAdaptor=@sceneSpells/mAdaptor;ArenaSpellHome.mAdaptor.listView.itemTemplate=ASpellsDesign;textSlots=@sceneSpells/textSlots;btnAdd=@sceneSpells/btnAdd" +
				";textSellBtnText=@sceneSpells/textSellBtnText;sellPopUp=@sceneSpells/sellPopUp;textSellGain=@sceneSpells/sellPopUp/textSellGain" +
				";target=@sceneUppgradeScene/target;nextTarget=@sceneUppgradeScene/nextTarget;textUpgrade1=@sceneUppgradeScene/textUpgrade1" +
				";textUpgrade2=@sceneUppgradeScene/textUpgrade2;btnUpgrade=@sceneUppgradeScene/btnUpgrade;slotContainer=@sceneUppgradeScene/slotContainer" +
				";slots=@sceneUppgradeScene/slotContainer/slots0,@sceneUppgradeScene/slotContainer/slots1,@sceneUppgradeScene/slotContainer/slots2" +
				",@sceneUppgradeScene/slotContainer/slots3" +
				";arenaFightEffect=FArenaFightEffect;arenaFightEffect.sceneFight=@arenaFightEffect" },
			// the fight: the spell caster sits on the battle object; the lose panel and the spell info are hidden
			["sceneTheArena"] = new[] { "Battle:_SpellCaster,_ArenaBattle,SwitchScene;loseUi=UnityEngine.CanvasGroup;uiPopUpSpellInfo=UnityEngine.CanvasGroup" },
		};
	}
}
