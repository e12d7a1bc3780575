/*
 * Holds one friend request's display fields as strings; the row renderer fills spriteImg lazily
 * from cardimg.
 */
using UnityEngine;

public class FriendRequestData
{
    //Data OBjects
    public Sprite spriteImg;
    public string mName = string.Empty;
    public string mElement = string.Empty;
    public string mLevel = string.Empty;
    public string mId = string.Empty;
    public string cardimg = string.Empty;

}
