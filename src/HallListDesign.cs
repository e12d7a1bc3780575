/*
 * Fills one hall list row from a HallData entry: a thumbnail cached on the entry after the first
 * load, rarity, element border, max level, attack, defense and stage stars, plus an overlay shown
 * for cards not yet seen. Clicking the row passes the card to the assigned ViewHallEternal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HallListDesign : NSUListView.IUListItemView
{
	public Text textType;
	public TextMeshProUGUI textInfo;
	public TextMeshProUGUI textAtkDef;
	public TextMeshProUGUI textStage;
	public Image img ;
	public Image imgBorder ;
	public GameObject other;
	public Button btnSelect;
	public ViewHallEternal _viewHallEternal;

	public override void SetData(object data)
	{
		HallData listData = (HallData)data;
		if(listData==null)
		{return;}
		FCard card = listData.card;
		if (listData.cardImageSprite == null) {
			listData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(card.cardId);

		}
		img.sprite = listData.cardImageSprite;
		textType.text =  card.cardRareType.ToUpper();
		if (card.isSeen) {
			other.SetActive(false);
		} else {
			other.SetActive(true);

		}
		string cstg = card.cardStage;
		// The stage must parse as an integer or this throws; a stage of 0 or below is shown as 1
		// star.
		int stg = int.Parse (cstg);
		if(stg<=0)
		{stg=1;}
		string c = card.cardType.ToLower();
		// Types other than wind, water or fire leave the border sprite as it was.
		switch(c)
		{case "wind": imgBorder.sprite = CardManager.cardManager.CardBorderWind;break;
		case "water": imgBorder.sprite = CardManager.cardManager.CardBorderWater;break;
		case "fire": imgBorder.sprite = CardManager.cardManager.CardBorderFire;break;}
		textInfo.text = "Max Level "+card.cardMaxLevel;
		textAtkDef.text =EW.GetFontIcon(EW.ICON.ATK)+"  " +card.cardAtk+"\n";
		textAtkDef.text +=EW.GetFontIcon(EW.ICON.DEF)+"  " +card.cardDef;
		textStage.text =stg+string.Empty+EW.GetFontIcon(EW.ICON.STAR); 
		// Rows are reused, so old listeners are cleared before this card is bound.
		btnSelect.onClick.RemoveAllListeners ();
		btnSelect.onClick.AddListener (()=>{ onClickSelect(card,data); });
	}

	private void onClickSelect(FCard pCard,object pOb)
	{
		
		if (_viewHallEternal != null) {
			_viewHallEternal.OnCardClicked (pCard);
		}
	}
	void Update () {
	}
}
