/*
 * Binds one evolution-list row to an EvoData item: thumbnail, rarity, level, attack and defence,
 * stage stars and an element border, plus select and unselect buttons wired to the owning
 * _EvoSelectCard. Which of the two buttons is visible depends on whether that component's evoInt
 * already holds the card's UID, and clicks pass the card and both buttons back to it.
 */
using NSUListView;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class EvoListDesign : IUListItemView
{
	public Text textType;
	public TextMeshProUGUI textInfo;
	public TextMeshProUGUI textAtkDef;
	public TextMeshProUGUI textStage;

	public Image img;
	public Image imgBorder;
	public TextMeshProUGUI textOther;
	public GameObject other;

	public Button btnSelect;
	public Button btnSelectChecked;

	public _EvoSelectCard _evoSelectCard;

	public override void SetData (object data)
	{
		EvoData mData = (EvoData)data;

		if (mData == null) {
			return;
		}

		FCard mCard = mData.card;

		// The sprite is cached on the data item, so later binds of the same item skip the lookup.
		if (mData.cardImageSprite == null) {
			mData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail (mCard.cardId);
		}

		// Hidden on every bind so the LOCKED overlay appears only when the check at the end turns
		// it on again.
		other.SetActive (false);

		img.sprite = mData.cardImageSprite;
		textType.text = mCard.cardRareType.ToUpper ();

		// Throws if cardStage is not an integer string.
		int stage = int.Parse (mCard.cardStage);

		// Types other than wind, water and fire leave the border sprite as it was.
		switch (mCard.cardType.ToLower ()) {
		case "wind":
			imgBorder.sprite = CardManager.cardManager.CardBorderWind;
			break;
		case "water":
			imgBorder.sprite = CardManager.cardManager.CardBorderWater;
			break;
		case "fire":
			imgBorder.sprite = CardManager.cardManager.CardBorderFire;
			break;
		}
		
		textInfo.text = 	"Level " + mCard.cardLevel + "/" + mCard.cardMaxLevel + "\n";
		textAtkDef.text = 	EW.GetFontIcon (EW.ICON.ATK) + "  " + mCard.cardAtk + "\n" ;
		textAtkDef.text +=	EW.GetFontIcon (EW.ICON.DEF) +"  "  + mCard.cardDef;
		
		textStage.text = stage +""+ EW.GetFontIcon (EW.ICON.STAR);
		
		// Listeners are cleared first so that rebinding the row does not stack handlers from
		// earlier items.
		this.btnSelect.onClick.RemoveAllListeners ();
		this.btnSelect.onClick.AddListener (() => {
			this.onClickSelect (mCard, btnSelect, btnSelectChecked, data);
		});
		this.btnSelectChecked.onClick.RemoveAllListeners ();
		this.btnSelectChecked.onClick.AddListener (() => {
			this.onClickSelectChecked (mCard, btnSelect, btnSelectChecked, data);
		});

		if (_evoSelectCard != null) {
			bool inList = _evoSelectCard.evoInt.CheckCardInList (mCard.cardUID);
			if (inList) {
				btnSelectChecked.gameObject.SetActive (true);
				btnSelect.gameObject.SetActive (false);
			} else {
				btnSelectChecked.gameObject.SetActive (false);
				btnSelect.gameObject.SetActive (true);
			}
		}

		// Like the lines above it, this check skips _evoSelectCard when it is not assigned. The
		// LOCKED overlay is shown only in mode 2.
		if (mCard.isLocked && _evoSelectCard != null && _evoSelectCard.mode == 2) {
			textOther.text = "LOCKED";
			other.SetActive (true);
		}
	}

	void onClickSelect (FCard pCard, Button pbtnSelect, Button pbtnUnselect, object pOb)
	{
		if (_evoSelectCard != null) {
			// The checked button is passed first and the plain select button second, the same
			// order onClickSelectChecked uses.
			_evoSelectCard.OnCheckClick (pCard, pbtnUnselect, pbtnSelect);
		}
	}

	void onClickSelectChecked (FCard pCard, Button pbtnSelect, Button pbtnUnselect, object pOb)
	{
		if (_evoSelectCard != null) {
			_evoSelectCard.OnUnCheckClick (pCard.cardUID, pbtnUnselect, pbtnSelect);
		}
	}
}
