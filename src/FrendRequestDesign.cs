/*
 * Renders one friend-request row with the request's name, element, level and card thumbnail. It
 * wires the profile, accept and deny buttons to the scene's ViewFriendRequests, passing the
 * request id and data object. That view is found once and kept in a static field shared by every
 * row.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using LitJson;
using TMPro;

public class FrendRequestDesign : ItemRendererView<FriendRequestData>
{
    // Elements within button (each gameobject)
    [SerializeField]
    public TextMeshProUGUI textName;
    [SerializeField]
    public TextMeshProUGUI textElementName;
    [SerializeField]
    public TextMeshProUGUI textLevel;
    [SerializeField]
    public Image imgCard;
    [SerializeField]
    public Button btnProfile;
    public Button btnAccept;
    public Button btnDeny;

    // Instance
    static ViewFriendRequests viewFriendRequests;

    
    // Views
    protected override void UpdateVisuals()
    {
        base.UpdateVisuals();
        // Nothing is bound until both the data and the name label exist, so such a row keeps its
        // previous text and handlers.
        if (data == null)
            return;
        if (textName == null)
            return;

        // find the requests view
        if (viewFriendRequests == null)
        {
            // The search runs only while the static field is null, so later rows reuse the first
            // result.
            viewFriendRequests = FindObjectOfType(typeof(ViewFriendRequests)) as ViewFriendRequests;
        }

        // to save nulls
        if (data.spriteImg == null)
        {
            // The thumbnail is looked up once and stored on the data object, so later refreshes
            // reuse it.
            data.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(data.cardimg);
        }

        imgCard.sprite = data.spriteImg;

        textName.text = "" + data.mName;
        textElementName.text = "Element: " + data.mElement.ToUpper();
        textLevel.text = "" + data.mLevel;

        // listing
        btnProfile.onClick.RemoveAllListeners();
        btnAccept.onClick.RemoveAllListeners();
        btnDeny.onClick.RemoveAllListeners();


        // Clearing above keeps one handler per button when UpdateVisuals runs again on this row.
        // The lambdas read data when clicked, not when added.
        btnProfile.onClick.AddListener(() => {
            viewFriendRequests.onClickViewProfile(data.mId);
        });

        btnAccept.onClick.AddListener(() => {
            viewFriendRequests.onClickAcceptFriend(data.mId, data);
        });

        btnDeny.onClick.AddListener(() => {
            viewFriendRequests.onClickCancelFriendRequest(data.mId, data);
        });
    }

    protected override void UpdateSelectedVisuals(bool isSelected)
    {
        base.UpdateSelectedVisuals(isSelected);
    }
}
