/*
 * Renders one row of the gift card list from a SendGiftData entry: thumbnail, rarity, element
 * border, level, attack, defence and stage. Its select button forwards the row's card to the
 * attached _GiftSendCardSelect.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NSUListView;

public class SendGiftListDesign : IUListItemView {
	public Text textType;
	public TextMeshProUGUI textInfo, textAtkDef,textStage;
	public Image img, imgBorder;
	public TextMeshProUGUI textOther;
	public GameObject other;
	public Button btnSelect;
	public Button btnSelectChecked;

	public _GiftSendCardSelect _giftSendCardSelect;

	public override void SetData (object data)
	{
		// A null entry returns early; an object of another type makes the cast throw
		// InvalidCastException.
		SendGiftData dataSowner = (SendGiftData)data;
		if (dataSowner  == null) {
			return;
		}
		FCard cd =   dataSowner.card;
		// The thumbnail is cached on the data object, so a row shown again reuses it instead of
		// asking CardManager.
		if (dataSowner.cardImageSprite == null) {
			dataSowner.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(cd.cardId);
		}

		other.SetActive (false);
		img.sprite = dataSowner.cardImageSprite;
		textType.text = cd.cardRareType.ToUpper();

		// cardStage must parse as an integer.
		int stage = int.Parse(cd.cardStage);
		// Only wind, water and fire set a border; any other element leaves the border sprite as it
		// was.
		switch (cd.cardType.ToLower ()) {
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

		textInfo.text = "Level " + cd.cardLevel + "/" + cd.cardMaxLevel +"\n";
		textAtkDef.text = (EW.GetFontIcon(EW.ICON.ATK)) + "  " + cd.cardAtk +"\n";
		textAtkDef.text += (EW.GetFontIcon(EW.ICON.DEF)) + "  " + cd.cardDef +"";
		textStage.text = string.Empty + stage + "" + (EW.GetFontIcon(EW.ICON.STAR));

		// SetData can run again on the same row, so the old listener is removed before this row's
		// card is bound.
		btnSelect.onClick.RemoveAllListeners ();
		btnSelect.onClick.AddListener (() => {
			onClickSelect(cd, btnSelect, btnSelectChecked, data);
		});

		// With a selector attached, the plain select button is shown and the checked one hidden.
		if (_giftSendCardSelect != null) {
			bool ud = false;
			if (ud) {
				btnSelectChecked.gameObject.SetActive (true);
				btnSelect.gameObject.SetActive (false);
			} else {
				btnSelectChecked.gameObject.SetActive (false);
				btnSelect.gameObject.SetActive (true);
			}
		}
	}

	private void onClickSelect(FCard pCard, Button pbtnSelect, Button pbtnUnselect, System.Object pOb){
		if(_giftSendCardSelect != null){
			_giftSendCardSelect.OnSelectCard (pCard);
		}
	}

	private void onClickSelectChecked(FCard pCard, Button pbtnSelect, Button pbtnUnselect, System.Object pOb){
		if(_giftSendCardSelect != null){
		}
	}
}
