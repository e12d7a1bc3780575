/*
 * Draws one row of a user-search list and forwards the row's buttons to a scene-wide SearchUsers
 * handler. FriendSearchData holds the row's display strings, a cached thumbnail and three
 * relationship flags. Each time the base view calls UpdateVisuals, FriendSearchDesign copies these
 * values into its text fields and card image and shows a single relationship button. Profile,
 * accept and add clicks pass the row's id, data and index to a SearchUsers instance shared by
 * every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI.Extensions;

/// <summary>
/// Row model for one search hit. spriteImg starts null and is filled from cardimg the first time
/// the row is drawn. Of the flags, isFriend takes priority over isGotRequest, which takes priority
/// over isSentRequest.
/// </summary>
public class FriendSearchData {
    public string mName = string.Empty;
    public string mElement = string.Empty;
    public string mLevel = string.Empty;
    public string mId = string.Empty;
    public string cardimg = string.Empty;
    public Sprite spriteImg;
    public bool isFriend = false;
    public bool isGotRequest = false;
    public bool isSentRequest = false;
}

public class FriendSearchDesign : ItemRendererView<FriendSearchData> {
    public TextMeshProUGUI textName;
    public TextMeshProUGUI textElementName;
    public TextMeshProUGUI textLevel;

    public Image imgCard;

    public Button btnAccept;
    public Button btnFriends;
    public Button btnAdd;
    public Button btnSent;
    public Button btnProfile;

    /// <summary>
    /// Static, so a single scene lookup serves every row renderer; it is resolved lazily on the
    /// first draw that reaches this point.
    /// </summary>
    private static SearchUsers searchUsers;

    protected override void UpdateVisuals() {
        base.UpdateVisuals();

        if(data == null)
            return;

        if(textName == null)
            return;

        if(searchUsers == null) {
            searchUsers = FindObjectOfType(typeof(SearchUsers)) as SearchUsers;
        }

        // Storing the sprite on the data object means a row drawn again reuses it instead of
        // asking CardManager a second time.
        if(data.spriteImg == null) {
            data.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(data.cardimg);
        }

        imgCard.sprite = data.spriteImg;
        
        textName.text = string.Empty + data.mName;
        textElementName.text = "Element: " + data.mElement.ToUpper();
        textLevel.text = string.Empty + data.mLevel;

        // Hiding all four first and then enabling one branch leaves exactly one button visible.
        // For example, isGotRequest and isSentRequest both true shows only Accept, and all flags
        // false shows only Add.
        btnAccept.gameObject.SetActive(false);
        btnFriends.gameObject.SetActive(false);
        btnSent.gameObject.SetActive(false);
        btnAdd.gameObject.SetActive(false);

        if(data.isFriend) {
            btnAccept.gameObject.SetActive(false);
            btnFriends.gameObject.SetActive(true);
            btnSent.gameObject.SetActive(false);
            btnAdd.gameObject.SetActive(false);
        }else if(data.isGotRequest) {
            btnAccept.gameObject.SetActive(true);
            btnFriends.gameObject.SetActive(false);
            btnSent.gameObject.SetActive(false);
            btnAdd.gameObject.SetActive(false);
        }else if(data.isSentRequest) {
            btnAccept.gameObject.SetActive(false);
            btnFriends.gameObject.SetActive(false);
            btnSent.gameObject.SetActive(true);
            btnAdd.gameObject.SetActive(false);
        }else {
            btnAdd.gameObject.SetActive(true);
        }

        // Clearing before adding keeps repeated UpdateVisuals calls on the same renderer from
        // stacking handlers that would fire the action several times per click.
        btnProfile.onClick.RemoveAllListeners();
        btnAdd.onClick.RemoveAllListeners();
        btnAccept.onClick.RemoveAllListeners();

        // The lambdas read data and dataIndex at click time, so they act on whatever row this
        // renderer currently shows.
        btnProfile.onClick.AddListener(() => {
            searchUsers.onClickViewProfile(data.mId);
        });

        btnAccept.onClick.AddListener(() => {
            searchUsers.onClickAcceptFriend(data.mId, data, dataIndex);
        });

        btnAdd.onClick.AddListener(() => {
            searchUsers.onClickAddFriend(data.mId, data, dataIndex);
        });
    }

    protected override void UpdateSelectedVisuals(bool isSelected) {
        base.UpdateSelectedVisuals(isSelected);
    }
}
