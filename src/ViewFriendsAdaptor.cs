/*
 * Holds one friend's display data and renders it as a list row. UpdateVisuals fills the card image
 * and texts from a FriendsData and loads the sprite from the card thumbnail if it is not yet
 * cached. It also binds the profile, gift and remove buttons to the scene's ViewFriends handlers,
 * passing the friend's id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;

public class FriendsData
{
    public Sprite spriteImg = null;

    public string mName = string.Empty;
    public string mGuildName = string.Empty;
    public string mLevel = string.Empty;
    public string mId = string.Empty;
    public string cardimg = string.Empty;

}

public class FriendsDesign : ItemRendererView<FriendsData>
{
    public TextMeshProUGUI textName, textGuildName, textLevel;
    public Image imgCard;
    public Button btnProfile, btnGift, btnRemove;

    static ViewFriends viewFriends = null;

    protected override void UpdateVisuals()
    {
        base.UpdateVisuals();
        if (data == null)
        {
            return;
        }

        if (textName == null)
        {
            return;
        }

        // The lookup is static, so the first row to render finds ViewFriends and every later row
        // reuses it.
        if (viewFriends == null)
        {
            viewFriends = GameObject.FindObjectOfType(typeof(ViewFriends)) as ViewFriends;
        }

        // Caching the sprite on the data object lets a later redraw of the same entry skip the
        // thumbnail lookup.
        if(data.spriteImg == null)
        {
            data.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(data.cardimg);
        }

        imgCard.sprite = data.spriteImg;
        textName.text = string.Empty + data.mName;
        textGuildName.text = "Element: " + data.mGuildName.ToUpper();
        textLevel.text = string.Empty + data.mLevel;

        //remove all lisnters first
        btnProfile.onClick.RemoveAllListeners();
        btnGift.onClick.RemoveAllListeners();
        btnRemove.onClick.RemoveAllListeners();

        // The handlers read data when clicked, not when added. Clearing listeners first keeps each
        // button at one handler per redraw, so one click fires one call.
        btnProfile.onClick.AddListener(() => {
            viewFriends.onClickViewProfile(data.mId);
        });

        btnRemove.onClick.AddListener(() =>
        {
            viewFriends.onClickRemoveFriend(data.mId, data);
        });

        btnGift.onClick.AddListener(() => {
            viewFriends.onClickGiftFriend(data.mId, data.mName);
        });
    }
    protected override void UpdateSelectedVisuals(bool isSelected)
    {
        base.UpdateSelectedVisuals(isSelected);
    }
}
