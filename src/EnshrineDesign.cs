using NSUListView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row view of the EnshrineAdaptor lists. On the sacrifice screen (_SacSelectCard) the select and
/// checked buttons add the card to, or take it from, the sacrifice slots (or pick it as the target
/// in target mode); on the armory screen (FArmoryUpgrades) select picks the card to enhance.
/// </summary>
public class EnshrineDesign : IUListItemView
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

	public override void SetData(object data)
	{
		EnshrineData mData = data as EnshrineData;
		if (mData == null || mData.card == null)
		{
			return;
		}

		FCard mCard = mData.card;
		if (mData.cardImageSprite == null)
		{
			mData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(mCard.cardId);
		}

		other.SetActive(false);
		img.sprite = mData.cardImageSprite;
		textType.text = mCard.cardRareType.ToUpper();

		switch (mCard.cardType.ToLower())
		{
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

		textInfo.text = "Level " + mCard.cardLevel + "/" + mCard.cardMaxLevel + "\n";
		textAtkDef.text = EW.GetFontIcon(EW.ICON.ATK) + "  " + mCard.cardAtk + "\n";
		textAtkDef.text += EW.GetFontIcon(EW.ICON.DEF) + "  " + mCard.cardDef;
		textStage.text = mCard.cardStage + "" + EW.GetFontIcon(EW.ICON.STAR);

		btnSelect.onClick.RemoveAllListeners();
		btnSelectChecked.onClick.RemoveAllListeners();

		_SacSelectCard sacSelect = FindObjectOfType<_SacSelectCard>();
		FArmoryUpgrades armory = FindObjectOfType<FArmoryUpgrades>();

		if (sacSelect != null)
		{
			bool isChecked = _SacInt.action_mode == 2 ? sacSelect.sacInt.isTargetCard(mCard.cardUID) : sacSelect.sacInt.CheckCardInList(mCard.cardUID);
			btnSelectChecked.gameObject.SetActive(isChecked);
			btnSelect.gameObject.SetActive(!isChecked);

			// OnCheckClick and OnUnCheckClick take the checked button first, then the unchecked one.
			btnSelect.onClick.AddListener(() =>
			{
				sacSelect.OnCheckClick(mCard, btnSelectChecked, btnSelect);
			});
			btnSelectChecked.onClick.AddListener(() =>
			{
				sacSelect.OnUnCheckClick(mCard.cardUID, btnSelectChecked, btnSelect);
			});
		}
		else if (armory != null)
		{
			textInfo.text += "Enhance +" + mCard.enhanceLevel;
			btnSelectChecked.gameObject.SetActive(false);
			btnSelect.gameObject.SetActive(true);
			btnSelect.onClick.AddListener(() =>
			{
				armory.OnCheckClick(mCard);
			});
		}

		if (mCard.isLocked)
		{
			textOther.text = "LOCKED";
			other.SetActive(true);
		}
	}
}
