// Stand-in for the game's Unity scenes: the scenes of one area of the game (see Scenes.cs for the format).
// Social: the friends screens (friends, requests, sent requests, search), the gift scene a friend's row opens,
// the own faction (info, rename, history, line-up), the faction list, members and recruiting.
using System.Collections.Generic;

namespace Player
{
	public static partial class Scenes
	{
		static Dictionary<string, string[]> SocialScenes => new Dictionary<string, string[]>
		{
			["sceneFriends"] = new[] { NavBar,
				"Friends:ViewFriends,SwitchScene;listView.itemPrefab=FriendsDesign",
				"FriendRequests:ViewFriendRequests;listView.itemPrefab=FrendRequestDesign",
				"SentRequests:ViewFriendSentRequests;listView.itemPrefab=FriendRequetSentDesign",
				"SearchUsers:SearchUsers;listView.itemPrefab=FriendSearchDesign",
				"Friends/listView/Viewport=1000,1600", "FriendRequests/listView/Viewport=1000,1600",
				"SentRequests/listView/Viewport=1000,1600", "SearchUsers/listView/Viewport=1000,1600" },
			["sceneGiftUser"] = new[] { NavBar, "GiftUser:_GiftSender,_GiftSendCardSelect,SwitchScene;mAdaptor.listView.itemTemplate=SendGiftListDesign" },
			["sceneFactionMain"] = new[] { NavBar,
				"Faction:ViewGuild,SwitchScene;mRedirectSceneName=sceneFactionList",
				"LineUp:LineLoadList;passLineUpItemPrefab=LineUpItem" },
			["sceneFactionList"] = new[] { NavBar,
				"FactionList:ViewGuildList,SwitchScene;passGuildMemberPrefab=_FactionOtherMembers" },
			["sceneFactionMembers"] = new[] { NavBar,
				"Members:ViewGuildMembers,SwitchScene;mRedirectSceneName=sceneFactionList" },
			["sceneFactionRecruit"] = new[] { NavBar,
				"Recruit:ViewRecruit,SwitchScene;mRedirectSceneName=sceneFactionMain" },
			// the recruit lists' "no items" notice is hidden until a list comes back empty
			["sceneFactionIncoming"] = new[] { NavBar,
				"RecruitIncoming:ViewRecruitIncoming,SwitchScene;mRedirectSceneName=sceneFactionMain;no_item_ui=UnityEngine.UI.Text" },
			["sceneFactionOutgoing"] = new[] { NavBar,
				"RecruitOutgoing:ViewRecruitOutGoing,SwitchScene;mRedirectSceneName=sceneFactionMain;no_item_ui=UnityEngine.UI.Text" },
		};
	}
}
