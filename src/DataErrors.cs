using UnityEngine;

/// <summary>
/// Persistent singleton that holds the title and body text for each message box. Each pair is named
/// ...Title and ...Body.
/// </summary>
public class DataErrors : MonoBehaviour
{
    public static DataErrors dataError;


    
    /// <summary>
    /// NonSerialized keeps Unity from saving these public fields with the scene, so the initializer
    /// text here is always what is used.
    /// </summary>
    [System.NonSerialized]
    public string ErrorNoAccessTitle = "No Access";


    [System.NonSerialized]
    public string ErrorNoAccessBody = "Please restart the game and try again";
    
    [System.NonSerialized]
    public string ErrorHostTitle = "Network Error";
    
    [System.NonSerialized]
    public string ErrorHostBody = "There is problem connecting to the game server, please restart the game";
   
    [System.NonSerialized]
    public string ErrorInvaildTitle = "Invaild Login";
    
    [System.NonSerialized]
    public string ErrorInvaildBody = "Please restart the game and login again";


    //no permission
    [System.NonSerialized]
    public string ErrorPermissionTitle = "No Permission";

    [System.NonSerialized]
    public string ErrorPermissionBody = "You do not have permission to view or perform any actions, only officers and leaders have permission";

    //No users found
    [System.NonSerialized]
    public string ErrorNoUsersFoundTitle = "No Users Found";

    [System.NonSerialized]
    public string ErrorNoUsersFoundBody = "Did not find any users, try again";

    //You've already sent an invite request.
    [System.NonSerialized]
    public string ErrorAlreadySentTitle = "Invitation Error";

    [System.NonSerialized]
    public string ErrorAlreadySentBody = "You've already sent invitation request to this user";


    //You have to be in a guild to leave
    [System.NonSerialized]
    public string ErrorNotInGuildToLeaveTitle = "Faction Error";

    [System.NonSerialized]
    public string ErrorNotInGuildToLeaveBody = "You have to be in a faction to leave";

    //You have successfully left this guild.
    [System.NonSerialized]
    public string ErrorGuildLeftTitle = "Faction Leave";

    [System.NonSerialized]
    public string ErrorGuildLeftBody = "You sucessfully left the faction";

    //You don't have any invites yet.
    [System.NonSerialized]
    public string ErrorNoInvitesTitle = "No Invites Found";

    [System.NonSerialized]
    public string ErrorNoInvitesBody = "You currently have no invites";

    //Your invite has been sent.
    [System.NonSerialized]
    public string SuccessInviteSentTitle = "Sent";

    [System.NonSerialized]
    public string SuccessInviteSentBody = "Your invite was sent succesfully!"; 

    //This guild is full, you cannot join.
    [System.NonSerialized]
    public string ErrorGuildMaxTitle = "Faction Max";

    [System.NonSerialized]
    public string ErrorGuildMaxBody = "This faction has maximum users allowed, unable to join";

    //You are already in guild, so you can't join.
    [System.NonSerialized]
    public string ErrorAlreadyInGuildTitle = "Join Error";

    [System.NonSerialized]
    public string ErrorAlreadyInGuildBody = "You are already in a faction, you can't join more then one faction";

    //Guild cooldown
    [System.NonSerialized]
    public string ErrorGuildCdTitle = "Faction Cooldown";

    [System.NonSerialized]
    public string ErrorGuildCdBody = "Restricted from joinning new factions or creating new factions for 24 hours";

    //You have joined this guild.
    [System.NonSerialized]
    public string ErrorGuildJoinnedTitle = "Faction Joined";

    [System.NonSerialized]
    public string ErrorGuildJoinnedBody = "You Joined a new faction, press ok to continue";


    //You have rejected the request.
    [System.NonSerialized]
    public string ErrorRejectedGuildTitle = "Faction Rejected";

    [System.NonSerialized]
    public string ErrorRejectedGuildBody = "Request rejected successfully.";


    //You have not sent any requests nor received any.
    [System.NonSerialized]
    public string ErrorNoRequestsSentTitle = "No Sent Requests";

    [System.NonSerialized]
    public string ErrorNoRequestsSentBody = "You do not have any sent requests";


    //You have successfully cancelled the request
    [System.NonSerialized]
    public string ErrorRequestCancelTitle = "Request Canceled";

    [System.NonSerialized]
    public string ErrorRequestCancelBody = "You canceled the request";

    //Successfully kicked user.
    [System.NonSerialized]
    public string ErrorKickedMemberTitle = "Kick Member";

    [System.NonSerialized]
    public string ErrorKickedMemberBody = "Member kicked successfully";

   
    //Successfully promoted user.
    [System.NonSerialized]
    public string ErrorPromoteMemberTitle = "Promote Member";

    [System.NonSerialized]
    public string ErrorPromoteMemberBody = "Member promoted successfully";

    //Successfully demoted user.
    [System.NonSerialized]
    public string ErrorDemoteMemberTitle = "Demote Member";

    [System.NonSerialized]
    public string ErrorDemoteMemberBody = "Member demoted successfully";

    //Error 2: limit of officers reached
    [System.NonSerialized]
    public string ErrorMaxOfficersTitle = "Max Officers";

    [System.NonSerialized]
    public string ErrorMaxOfficersBody = "You can't assign more members as officers, limit reached";

    ///You have a new member! Successfully added new member to the guild, display if it happens on this faction.
    [System.NonSerialized]
    public string ErrorGuildNewMemberTitle = "New Member Join";

    [System.NonSerialized]
    public string ErrorGuildNewMemberBody = "New member added to your factions successfully";

    //Or 9: add or accept users to Friends List max limit.
    [System.NonSerialized]
    public string ErrorUMaxFriendsTitle = "Max Friends";

    [System.NonSerialized]
    public string ErrorUMaxFriendsBody = "Can't add or accept max allowed friends limit reached";



    /// <summary>
    /// The first instance becomes the shared one and survives scene loads. Any later copy, such as
    /// one from reloading a scene, is destroyed.
    /// </summary>
    void Awake()
    {
        if (dataError == null)
        {
            // Without this, the shared instance would be destroyed on the next scene load and
            // dataError would point to a destroyed object.
            DontDestroyOnLoad(gameObject);
            dataError = this;
        }
        else if (dataError != this)
        {
            // Compares against this, so the surviving instance is never destroyed if Awake runs on
            // it again.
            Destroy(gameObject);
        }
    }
}
