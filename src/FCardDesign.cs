/*
 * Renders one friend entry in a list: FCardDesign fills the name, element, level and card
 * thumbnail from a FriendsData item and wires its three buttons to a ViewFriends screen found in
 * the scene. FCardData is a plain holder for the same kind of fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using TMPro;

public class FCardData
{
    public Sprite spriteImg;
    public string mName = string.Empty;
    public string mGuildName = string.Empty;
    public string mLevel = string.Empty;
    public string mId = string.Empty;
    public string cardimg = string.Empty;
}

public class FCardDesign : ItemRendererView<FriendsData>
{
    public TextMeshProUGUI textName;
    public TextMeshProUGUI textGuildName;
    public TextMeshProUGUI textLevel;
    public Image imgCard;
    public Button btnProfile;
    public Button btnGift;
    public Button btnRemove;

    /// <summary>
    /// Static, so every row shares it; it is looked up once on the first update, and all rows then
    /// forward their clicks to that same ViewFriends instance.
    /// </summary>
    static ViewFriends viewFriends;

    protected override void UpdateVisuals()
    {
        base.UpdateVisuals();

        // no data provided; bail!
        if (data == null)
        {
            return;
        }

        // reference isn't setup; bail!
        if (textName == null)
        {
            return;
        }

        if (viewFriends == null)
        {
            viewFriends = UnityEngine.Object.FindObjectOfType(typeof(ViewFriends)) as ViewFriends;
        }
           

        // The thumbnail is fetched from CardManager by the cardimg key only once and then cached
        // on the data item, so later refreshes of this row reuse it.
        if (data.spriteImg == null)
        {
            data.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(data.cardimg);
        }
        imgCard.sprite = data.spriteImg;

        textName.text = "" + data.mName;
        textGuildName.text = "Element: " + data.mGuildName.ToUpper();
        textLevel.text = "" + data.mLevel;

        //***add events
        btnProfile.onClick.RemoveAllListeners();
        btnGift.onClick.RemoveAllListeners();
        btnRemove.onClick.RemoveAllListeners();

        // The delegates read the data field at click time, so they act on whatever item the row
        // holds at that moment.
        btnProfile.onClick.AddListener(delegate
        {
            viewFriends.onClickViewProfile(data.mId);
        });

        btnRemove.onClick.AddListener(delegate
        {
            viewFriends.onClickRemoveFriend(data.mId,data);
        });

        btnGift.onClick.AddListener(delegate
        {
            viewFriends.onClickGiftFriend(data.mId, data.mName);
        });

    }

    protected override void UpdateSelectedVisuals(bool isSelected)
    {
        base.UpdateSelectedVisuals(isSelected);
    }
}
