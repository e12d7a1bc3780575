/*
 * Holds one sent friend request's display fields; the renderer fills spriteImg from cardimg on
 * first draw.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using LitJson;

public class FriendRequestSentData{
	public Sprite spriteImg;
	public string mName = string.Empty;
  	public string mElement = string.Empty;
  	public string mLevel = string.Empty;

  	public string mId = string.Empty;
  	public string cardimg = string.Empty;
}
