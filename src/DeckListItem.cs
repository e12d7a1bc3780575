/*
 * Binds one DeckData entry to a card row in a list view, showing its thumbnail, rarity, element
 * border, level, cost, attack, defence and stage, and wiring the select and deselect buttons.
 * Which of those two buttons is visible depends on whether the selection screen's deck already
 * holds the card's UID. Clicks on either button are forwarded to that screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System ;
using TMPro;

public class DeckListItem : NSUListView.IUListItemView {

	[SerializeField] public Text textType ;
    [SerializeField] public TextMeshProUGUI textInfo;
    [SerializeField] public TextMeshProUGUI textAtkDef;
    [SerializeField] public TextMeshProUGUI textStage;
    [SerializeField] public Image img;
	[SerializeField] public Image imgBorder;
	[SerializeField] public Button btnSelect ;
	[SerializeField] public Button btnSelectChecked ;
    public _DeckSelectCards _deckSelectCards ;


    public override void SetData(object data)
    {
		// A value that is not DeckData throws here, while a null entry leaves the row unchanged.
		DeckData _data = (DeckData) data;

		if (_data == null) {
			return;
		}
    
        FCard _card = _data.card;

		// set card image.
		if (_data.cardImage == null) {
			_data.cardImage =  CardManager.cardManager.getFCardSpriteThumbnail(_card.cardId );
		}
		img.sprite = _data.cardImage;

		textType.text = _card.cardRareType.ToUpper();
		// info
        int _stage = int.Parse( _card.cardStage ) ;

        switch (_card .cardType .ToLower ())
        {
        case "wind" :
			imgBorder.sprite = CardManager.cardManager.CardBorderWind;
                break;
            case "water":
			imgBorder.sprite = CardManager.cardManager.CardBorderWater;
                break;
            case "fire":
			imgBorder.sprite = CardManager.cardManager.CardBorderFire; ;
                break;
            // Any other element leaves imgBorder showing whatever sprite it had before.
            default:
                break;
        }

        textInfo.text = "Level " + _card.cardLevel + "/" + _card.cardMaxLevel + "\n";
        textInfo.text += "Party Cost " + _card.cardPartyCost;

        // info power
        textAtkDef.text = EW.GetFontIcon(EW.ICON.ATK) + "  " + _card.cardAtk + "\n";
        textAtkDef.text += EW.GetFontIcon(EW.ICON.DEF) + "  " + _card.cardDef;
        textStage.text = _stage + string.Empty + EW .GetFontIcon (EW .ICON .STAR);

        // set button LISTENER
        // select button
		btnSelect.onClick.RemoveAllListeners ();
		btnSelectChecked.onClick.RemoveAllListeners ();

        btnSelect.onClick.AddListener(() =>
        {
            onClickSelect(_card, btnSelect, btnSelectChecked, data);
        });

        btnSelectChecked.onClick.AddListener(() =>
        {
            onClickSelectChecked(_card, btnSelect, btnSelectChecked, data);
        });

        // select checker
        if (_deckSelectCards != null) {
            bool _checked = _deckSelectCards.deckInt.CheckCardInList(_card.cardUID) ;

            if (_checked) {
				btnSelectChecked.gameObject.SetActive (true);
				btnSelect.gameObject.SetActive (false);
			} else {
				btnSelectChecked.gameObject.SetActive (false);
				btnSelect.gameObject.SetActive (true);
			}
		}
	}


	// =========== BUTTON ACTION ============== //
	private void onClickSelect(  FCard pCard, Button pbtnSelect , Button pbtnUnselect, object pOb  ) {
		if (_deckSelectCards != null) {
			_deckSelectCards.OnCheckClick (pCard, pbtnUnselect, pbtnSelect);
		}
	}
	private void onClickSelectChecked(  FCard pCard, Button pbtnSelect , Button pbtnUnselect ,object pOb  ) {
		if (_deckSelectCards != null) {
			_deckSelectCards.OnUnCheckClick (pCard.cardUID , pbtnUnselect, pbtnSelect);
		}
	}

}
