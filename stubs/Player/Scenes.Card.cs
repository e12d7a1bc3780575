// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
// The card screens (decks, evolve, sacrifice, sell, manage, hall), trade and the shops.
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{

		static Dictionary<string, string[]> CardScenes => new Dictionary<string, string[]>
		{
			["sceneDecks"] = new[] { NavBar, "Decks:_DeckInit,SwitchScene;DeckCardPrefab=_DeckCard;CardSelectScreen=_DeckSelectCards;"
				+ "CardSelectScreen.mAdaptor.listView.itemTemplate=DeckListItem" },
			["sceneEvo"] = new[] { NavBar, "Evo:_EvoInt,SwitchScene;PopUpScreen=_EvoSelectCard;PopUpScreen.mAdaptor.listView.itemTemplate=EvoListDesign;"
				+ "_evoSelectCard=@PopUpScreen" },
			["sceneSacrifice"] = new[] { NavBar, "Sacrifice:_SacInt,SwitchScene;SacSelectCardPrefab=_SacCardData;PopUpScreen=_SacSelectCard;"
				+ "PopUpScreen.mAdaptor.listView.itemTemplate=EnshrineDesign;sceneEffect=SacEffectCards",
				"Sacrifice/SacSelectCardPrefab/ButtonAdd=tag:btn_keep", "Sacrifice/SacSelectCardPrefab/ButtonAdded=tag:btn_keep" },
			["sceneSellEternals"] = new[] { NavBar, "Sell:_SellEternalViewCards,SwitchScene;mAdaptor.listView.itemTemplate=SellEternalListDesign" },
			["sceneManageEternals"] = new[] { NavBar, "Manage:_ManageViewCards,_ManageShowCard,SwitchScene;mAdaptor.listView.itemTemplate=ManageEternalListItem" },
			["sceneHallEternals"] = new[] { NavBar, "Hall:ViewHallEternal,SwitchScene;mAdaptor.listView.itemTemplate=HallListDesign" },
			["sceneTrade"] = new[] { NavBar, "Trade:_ViewTrade,_ViewTradeListItem,_ViewTradeAddedItems,_TradePool,tradeInfo,SwitchScene;infoButton=UnityEngine.CanvasGroup;"
				+ "_ViewTrade.sceneCardSelectPrefab=prefab:_FTradeCardSelect;_ViewTrade.sceneCardSelectPrefab.mAdaptor.listView.itemTemplate=TradeCardListDesign;"
				+ "_ViewTradeListItem.sceneCardSelectPrefab=prefab:_FTradeCardSelect;_ViewTradeListItem.sceneCardSelectPrefab.mAdaptor.listView.itemTemplate=TradeCardListDesign" },
			["sceneBazaar"] = new[] { NavBar, "Bazaar:_ViewBazaar,SwitchScene" },
			["sceneForge"] = new[] { NavBar, "Forge:_ViewForge,SwitchScene" },
			["sceneMine"] = new[] { NavBar, "Mine:_ViewMine,SwitchScene" },
			["sceneGems"] = new[] { NavBar, "Gems:_GemBuy,SwitchScene" },
			["sceneSpellBind"] = new[] { NavBar, "SpellBind:SpellBindBuy,SwitchScene" },
			["sceneStore"] = new[] { NavBar, "Store:_StoreView,SwitchScene" },
			["sceneMarket"] = new[] { NavBar, "Market:FStoreHome,SwitchScene" },
		};
	}
}
