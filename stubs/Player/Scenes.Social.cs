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
			["sceneFriends"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"Friends:ViewFriends,SwitchScene;listView.itemPrefab=FriendsDesign",
				"FriendRequests:ViewFriendRequests;listView.itemPrefab=FrendRequestDesign",
				"SentRequests:ViewFriendSentRequests;listView.itemPrefab=FriendRequetSentDesign",
				"SearchUsers:SearchUsers;listView.itemPrefab=FriendSearchDesign" },
			["sceneGiftUser"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad", "GiftUser:_GiftSender,SwitchScene" },
			["sceneFactionMain"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"Faction:ViewGuild,SwitchScene;mRedirectSceneName=sceneFactionList",
				"LineUp:LineLoadList;passLineUpItemPrefab=LineUpItem" },
			["sceneFactionList"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"FactionList:ViewGuildList,SwitchScene;passGuildMemberPrefab=_FactionOtherMembers" },
			["sceneFactionMembers"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"Members:ViewGuildMembers,SwitchScene;mRedirectSceneName=sceneFactionList" },
			["sceneFactionRecruit"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"Recruit:ViewRecruit,SwitchScene;mRedirectSceneName=sceneFactionMain" },
			["sceneFactionIncoming"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"RecruitIncoming:ViewRecruitIncoming,SwitchScene;mRedirectSceneName=sceneFactionMain" },
			["sceneFactionOutgoing"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad",
				"RecruitOutgoing:ViewRecruitOutGoing,SwitchScene;mRedirectSceneName=sceneFactionMain" },
		};
	}
}
