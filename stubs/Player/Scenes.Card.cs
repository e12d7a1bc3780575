// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
// The card screens (decks, evolve, sacrifice, sell, manage, hall), trade and the shops.
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{
		const string Nav = "TopNavBar:_nav_bar,PlayerServerDataLoad";

		static Dictionary<string, string[]> CardScenes => new Dictionary<string, string[]>
		{
			["sceneDecks"] = new[] { Nav, "Decks:_DeckInit,SwitchScene;DeckCardPrefab=_DeckCard;CardSelectScreen=_DeckSelectCards;"
				+ "CardSelectScreen.mAdaptor.listView.itemTemplate=DeckListItem" },
			["sceneEvo"] = new[] { Nav, "Evo:_EvoInt,SwitchScene;PopUpScreen=_EvoSelectCard;PopUpScreen.mAdaptor.listView.itemTemplate=EvoListDesign;"
				+ "_evoSelectCard=@PopUpScreen" },
			["sceneSacrifice"] = new[] { Nav, "Sacrifice:_SacInt,SwitchScene;SacSelectCardPrefab=_SacCardData;PopUpScreen=_SacSelectCard;"
				+ "PopUpScreen.mAdaptor.listView.itemTemplate=EnshrineDesign;sceneEffect=SacEffectCards" },
			["sceneSellEternals"] = new[] { Nav, "Sell:_SellEternalViewCards,SwitchScene;mAdaptor.listView.itemTemplate=SellEternalListDesign" },
			["sceneManageEternals"] = new[] { Nav, "Manage:_ManageViewCards,_ManageShowCard,SwitchScene;mAdaptor.listView.itemTemplate=ManageEternalListItem" },
			["sceneHallEternals"] = new[] { Nav, "Hall:ViewHallEternal,SwitchScene;mAdaptor.listView.itemTemplate=HallListDesign" },
			["sceneTrade"] = new[] { Nav, "Trade:_ViewTrade,_ViewTradeListItem,_ViewTradeAddedItems,_TradePool,SwitchScene;"
				+ "_ViewTrade.sceneCardSelectPrefab=prefab:_FTradeCardSelect;_ViewTrade.sceneCardSelectPrefab.mAdaptor.listView.itemTemplate=TradeCardListDesign;"
				+ "_ViewTradeListItem.sceneCardSelectPrefab=@sceneCardSelectPrefab" },
			["sceneBazaar"] = new[] { Nav, "Bazaar:_ViewBazaar,SwitchScene" },
			["sceneForge"] = new[] { Nav, "Forge:_ViewForge,SwitchScene" },
			["sceneMine"] = new[] { Nav, "Mine:_ViewMine,SwitchScene" },
			["sceneGems"] = new[] { Nav, "Gems:_GemBuy,SwitchScene" },
			["sceneSpellBind"] = new[] { Nav, "SpellBind:SpellBindBuy,SwitchScene" },
			["sceneStore"] = new[] { Nav, "Store:_StoreView,SwitchScene" },
			["sceneMarket"] = new[] { Nav, "Market:FStoreHome,SwitchScene" },
		};
	}
}
