/*
 * Draws one row of a sent-requests list. It fills name, element, level and card image from a
 * FriendRequestSentData, then wires the profile and deny buttons to the scene's
 * ViewFriendSentRequests, passing the row's id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using TMPro;

public class FriendRequetSentDesign : ItemRendererView<FriendRequestSentData>
	{
		public TextMeshProUGUI textName;
		public TextMeshProUGUI textElementName;
    public TextMeshProUGUI textLevel;
		public Image imgCard;
  public Button btnProfile;
  public Button btnDeny;
  /// <summary>
  /// Static, so all rows share one reference, found by a scene search the first time any row
  /// updates past the early returns.
  /// </summary>
  static ViewFriendSentRequests viewFriendSentRequests;
  protected override void UpdateVisuals()
  {
   
    base.UpdateVisuals();
			
    // With no data or no name text assigned, the row is left as it was and no buttons are wired.
    if (data == null)
    {
      return;
    }

    if (textName == null)
    {
      return;
    }
    if(viewFriendSentRequests == null){
		viewFriendSentRequests = FindObjectOfType(typeof(ViewFriendSentRequests)) as ViewFriendSentRequests;
	}

    // The thumbnail is looked up only once per data item; later redraws reuse the sprite stored on
    // the data.
    if (data.spriteImg == null)
    {
        data.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(data.cardimg);
    }
    imgCard.sprite = data.spriteImg;
    textName.text = string.Empty + data.mName;
    textElementName.text = "Element: " + data.mElement.ToUpper();
                
    textLevel.text = string.Empty + data.mLevel;
	
	// UpdateVisuals can run many times on one row, so earlier listeners are removed first;
	// otherwise one click would fire once per past update.
	btnProfile.onClick.RemoveAllListeners();
	btnDeny.onClick.RemoveAllListeners();

	
	 btnProfile.onClick.AddListener(() =>
            {
             viewFriendSentRequests.onClickViewProfile(data.mId);
            }
        );
	
	btnDeny.onClick.AddListener(() =>
            {
             viewFriendSentRequests.onClickCancelSentRequest(data.mId, data);
            }
        );
  }

  protected override void UpdateSelectedVisuals(bool isSelected)
  {
    base.UpdateSelectedVisuals(isSelected);
  }
}
