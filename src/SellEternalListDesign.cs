/*
 * Fills one sell-list row from a SellEternalData entry and keeps its selection buttons in step
 * with the _SellEternalViewCards screen, found in the scene and shared by every row through a
 * static field. It shows rarity, element border, level, card value and stage, and a LOCKED overlay
 * for locked cards. One of btnSelect and btnSelectChecked is shown, chosen by whether the screen
 * reports the card's UID as selected; clicking either passes the card and both buttons to the
 * screen to select or unselect it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SellEternalListDesign : NSUListView.IUListItemView
{
	public Text textType;
	public TextMeshProUGUI textInfo;
	public TextMeshProUGUI textAtkDef;
	public TextMeshProUGUI textStage;
	public Image img ;
	public Image imgBorder ;
	public TextMeshProUGUI textOther ;
	public GameObject other;
	public Button btnSelect;
	public Button btnSelectChecked;
	public static  _SellEternalViewCards _sellEternalViewCards;

	public override void SetData(object data)
	{
		SellEternalData listData = (SellEternalData)data;
		if(listData==null)
		{return;}
		FCard card = listData.card;
		if (listData.cardImageSprite == null) {
			listData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(card.cardId);
		}
		if (_sellEternalViewCards == null) {
			_sellEternalViewCards = GameObject.FindObjectOfType (typeof(_SellEternalViewCards)) as _SellEternalViewCards;
		}
		// The overlay is hidden first because rows are reused; it is shown again below only for
		// locked cards.
		other.SetActive (false);
		img.sprite = listData.cardImageSprite;
		textType.text =  card.cardRareType.ToUpper();
		string cstg = card.cardStage;
		int stg = int.Parse (cstg);
		string c = card.cardType.ToLower();
		switch(c)
		{case "wind": imgBorder.sprite = CardManager.cardManager.CardBorderWind;break;
		case "water": imgBorder.sprite = CardManager.cardManager.CardBorderWater;break;
		case "fire": imgBorder.sprite = CardManager.cardManager.CardBorderFire;break;}
		textInfo.text = "Level "+card.cardLevel+"/"+card.cardMaxLevel + "\n";
		textAtkDef.text ="Card Value: "+card.cardValue;
		textStage.text =stg+string.Empty+EW.GetFontIcon(EW.ICON.STAR); 
		btnSelectChecked.gameObject.SetActive (false);
		btnSelect.gameObject.SetActive(false);
		// Both buttons lose their old listeners so a reused row acts only on its current card.
		btnSelect.onClick.RemoveAllListeners ();
		btnSelectChecked.onClick.RemoveAllListeners ();
		btnSelect.onClick.AddListener (()=>{ 
			OnSelectCard(card,btnSelect,btnSelectChecked,data ); 
		});
		btnSelectChecked.onClick.AddListener (()=>{ 
			OnUnSelectCard(card,btnSelect,btnSelectChecked,data ); 
		});

		// Selection state comes from the screen, not from the row, so a reused row shows the right
		// button for its card; a _SellEternalViewCards must be present in the scene.
		bool isSelected = _sellEternalViewCards.isCardSelected (card.cardUID);
		if (isSelected) {
			btnSelectChecked.gameObject.SetActive (true);
			btnSelect.gameObject.SetActive(false);
		} else {
			btnSelectChecked.gameObject.SetActive (false);
			btnSelect.gameObject.SetActive(true);
		}
		if(card.isLocked)
		{
			textOther.text = "LOCKED";
			other.SetActive (true);
		}
	}

	private void OnSelectCard(FCard pCard,Button btnSelect,Button btnChecked,object pOb)
	{
		if (_sellEternalViewCards != null) {
			_sellEternalViewCards.OnCardSelect (pCard,btnSelect,btnChecked);
		}
	}
	public void OnUnSelectCard(FCard pCard,Button btnSelect,Button btnChecked,object pOb)
	{
		if (_sellEternalViewCards != null) {
			_sellEternalViewCards.OnCardUnSelect (pCard,btnSelect,btnChecked);
		}
	}
}
