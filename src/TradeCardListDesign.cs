/*
 * Binds one TradeCardData to a card row in an NSUListView list. SetData fills the rarity, level,
 * attack, defence and stage texts, picks a border sprite by element, and loads the thumbnail
 * through CardManager once per data object. The row's select button reports the bound card to
 * _fTradeCardSelect when that reference is assigned.
 */
using NSUListView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

	public class TradeCardListDesign : IUListItemView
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

        /// <summary>
        /// Receiver of selections; when null, clicking select does nothing.
        /// </summary>
        public _FTradeCardSelect _fTradeCardSelect;

        public override void SetData(object data)
		{
            TradeCardData myData = (TradeCardData)data;

            // A null item leaves the row's previous contents unchanged.
            if (myData == null) return;

            FCard fcard = myData.card;

            // The sprite is stored back on the data object, so binding the same item again skips
            // the CardManager lookup.
            if (myData.cardImageSprite == null)
            {
                myData.cardImageSprite = CardManager.cardManager.getFCardSpriteThumbnail(fcard.cardId);
            }

            other.SetActive(false);

            img.sprite = myData.cardImageSprite;

            textType.text = fcard.cardRareType.ToUpper();

            int card_stage = fcard.GetStage();

            // Matched case-insensitively; a type other than wind, water or fire leaves imgBorder
            // with whatever sprite it already had.
            switch (fcard.cardType.ToLower())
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
            // For example, level 5 of 20 shows "Level 5/20" followed by a newline.
            textInfo.text = "Level " + fcard.cardLevel + "/" + fcard.cardMaxLevel + "\n";
            textAtkDef.text = EW.GetFontIcon(EW.ICON.ATK) + "  " + fcard.cardAtk + "\n";
            textAtkDef.text += EW.GetFontIcon(EW.ICON.DEF) + "  " + fcard.cardDef;
            textStage.text = card_stage + string.Empty + EW.GetFontIcon(EW.ICON.STAR);

            // Clears earlier listeners so a row bound again fires only for its newest card.
            btnSelect.onClick.RemoveAllListeners();

            btnSelect.onClick.AddListener(() =>
            {
                onClickSelect(fcard, btnSelect, btnSelectChecked, data);
            });
		}

		
        private void onClickSelect(FCard pCard, Button pbtnSelect, Button pbtnUnselect, object pOb)
        {
            if (_fTradeCardSelect != null) _fTradeCardSelect.OnCardSelected(pCard);
        }

        private void onClickSelectChecked(FCard pCard, Button pbtnSelect, Button pbtnUnselect, object pOb)
        {
            if (_fTradeCardSelect != null)
            {
                
            }

        }

		

   }
