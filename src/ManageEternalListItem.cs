/*
 * Fills one manage-list row from a ManageEnternalData entry with thumbnail, rarity, element
 * border, current and max level, attack, defense and stage stars. A click forwards the card to a
 * _ManageViewCards found in the scene and shared by every row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ManageEternalListItem : NSUListView.IUListItemView
{
	public Text textType;
	public TextMeshProUGUI textInfo;
	public TextMeshProUGUI textAtkDef;
	public TextMeshProUGUI textStage;
	public Image img ;
	public Image imgBorder ;
	public Button btnSelect;
	/// <summary>
	/// Static, so the scene search runs only while no row has found the screen yet.
	/// </summary>
	public static  _ManageViewCards manageViewCards;

	public override void SetData(object data)
	{
		ManageEnternalData listData = (ManageEnternalData)data;
		if(listData==null) {return;}
		if (manageViewCards == null) {
			manageViewCards = GameObject.FindObjectOfType (typeof(_ManageViewCards)) as _ManageViewCards;
		}
		FCard card = listData.card;
		if (listData.cardImageSprite == null) {
			listData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(card.cardId);

		}
		img.sprite = listData.cardImageSprite;
		textType.text =  card.cardRareType.ToUpper();
		string cstg = card.cardStage;
		// Unlike the hall rows, a stage of 0 or below is shown as is; a non-numeric stage throws.
		int stg = int.Parse (cstg);
		string c = card.cardType.ToLower();
		switch(c)
		{case "wind": imgBorder.sprite = CardManager.cardManager.CardBorderWind;break;
		case "water": imgBorder.sprite = CardManager.cardManager.CardBorderWater;break;
		case "fire": imgBorder.sprite = CardManager.cardManager.CardBorderFire;break;}
		textInfo.text = "Level "+card.cardLevel+"/"+card.cardMaxLevel + "\n";
		textAtkDef.text =EW.GetFontIcon(EW.ICON.ATK)+"  " +card.cardAtk+"\n";
		textAtkDef.text +=EW.GetFontIcon(EW.ICON.DEF)+"  " +card.cardDef;
		textStage.text =stg+string.Empty+EW.GetFontIcon(EW.ICON.STAR); 
		// Rows are reused, so old listeners are removed before this card is bound.
		btnSelect.onClick.RemoveAllListeners ();
		btnSelect.onClick.AddListener (()=>{ onClickSelect(card,data); });
	}
	private void onClickSelect(FCard pCard,object pOb)
	{
		if (manageViewCards != null) {
			manageViewCards.OnCardClick (pCard);
		}
	}
}
