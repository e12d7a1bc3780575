/*
 * Fills a reusable list item view from an FCard, showing its thumbnail, an element border, rarity,
 * speed, attack, defence and stage. It rebinds the select button to hand the card to the
 * ArenaCardSelect. It shows a "SELECTED" overlay when that selector reports the card's UID as
 * used. _arenaCardSelect must be assigned, because SetData queries it for every card.
 */
using NSUListView;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ACardsDesign : IUListItemView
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
    public ArenaCardSelect _arenaCardSelect;

    public override void SetData(object data)
    {
        // A null item passes this cast and returns below, but a non-FCard object throws here.
        FCard card = (FCard)data;

        if (card == null)
        {
            return;
        }

        if (card.spriteImg == null)
        {
            // The fetched thumbnail is stored on the card itself, so later rebinds of the same
            // card skip the lookup.
            card.spriteImg = CardManager.cardManager.getFCardSpriteThumbnail(card.cardId);
        }

        other.SetActive(false);

        img.sprite = card.spriteImg;
        textType.text = card.cardRareType.ToUpper();
        // cardStage must be numeric text; int.Parse throws otherwise.
        int stage = int.Parse(card.cardStage);

        // Any other type keeps whatever border this reused view last showed.
        switch (card.cardType.ToLower())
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

        textInfo.text = "Speed " + card.cardSpeed + "\n";
        textAtkDef.text = EW.GetFontIcon(EW.ICON.ATK) + "  " + card.cardAtk + "\n";
        textAtkDef.text += EW.GetFontIcon(EW.ICON.DEF) + "  " + card.cardDef;
        string cardStar = string.Empty;

        // This runs exactly once, so stage 3 renders as "3" followed by one star icon.
        for (int i = 0; i < 1; i++)
        {
            cardStar += string.Empty + EW.GetFontIcon(EW.ICON.STAR);
        }

        textStage.text = stage + string.Empty + cardStar;

        // Views are recycled, so old listeners are cleared; otherwise one tap would select every
        // card this view once held.
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(delegate
        {
            this.onClickSelect(card, data);
        });

        if (_arenaCardSelect.isCardUsed(card.cardUID) == true)
        {
            other.SetActive(true);

            if (other.activeSelf == false)
            {
				Debug.Log("not active force reactive");
				other.SetActive(true);
            }
			textOther.text = "SELECTED";
            
        }
        else
        {
            other.SetActive(false);
            if (other.activeSelf == true)
            {
                other.SetActive(false);
            }

        }
    }

    private void onClickSelect(FCard pCard, object pOb)
    {
        if (_arenaCardSelect != null)
        {
            _arenaCardSelect.OnCardSelect(pCard);
        }
    }

}
