/*
 * Shows a grid of rolled cards from a JSON array. processData parses the text and passes it to
 * processCards, and any failure shows the generic host error. Each entry's card_path is looked up
 * through CardManager. The card gets a power from its rarity code and a new flag, then the list is
 * sorted by power from high to low. One clone of passGemGridCard is filled per card and placed
 * under scrollBody. Start only checks the inspector fields, and PopUpClose removes the whole
 * popup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class _GemRolledCards : MonoBehaviour {

	public RectTransform scrollBody;
	public Transform passCanvasObject;
	public GameObject passGemGridCard;
	/// <summary>
	/// This list is rebuilt on every processCards call and then replaced by its sorted copy.
	/// </summary>
	List<FCard> listCards = new List<FCard>();
	
	void Start () {
		// Throwing in Start makes a missing inspector field show up as soon as the popup starts.
		if ( passGemGridCard == null ) {
			throw new System.Exception ("passGemGridCard can't be null");
		}
		if ( scrollBody == null ) {
			throw new System.Exception ("Scroll body is null, please set!");
		}
		if ( passCanvasObject == null ) {
			throw new System.Exception ("Please pass a canvas object");
		}
	}

	void processData(string pJsonData ) {
		JsonData getGData =	null;
		try {
			getGData =	JsonMapper.ToObject( pJsonData );
			processCards( getGData );
		}catch (System.Exception ex) {
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody,
			passCanvasObject.gameObject, null );
			Debug.Log ("expection: " + ex.ToString());
		}
	}

	void processCards(JsonData mData) {
		int cards_count = mData.Count;
		listCards.Clear();
		for(int i = 0; i <cards_count; i++) {
			string card_path = mData[i]["card_path"].ToString();
			string is_new = mData[i]["is_new"].ToString();
			FCard newCard = CardManager.cardManager.getFCard(card_path);
			// Rarity codes rank from c=1 up to mr=6. Any other code leaves card_power as getFCard
			// returned it.
			if(newCard.cardRareType == "c") {
				newCard.card_power = 1;
			}
			if(newCard.cardRareType == "uc") {
				newCard.card_power = 2;
			}
			if(newCard.cardRareType == "r") {
				newCard.card_power = 3;
			}
			if(newCard.cardRareType == "hr") {
				newCard.card_power = 4;
			}
			if(newCard.cardRareType == "sr") {
				newCard.card_power = 5;
			}
			if(newCard.cardRareType == "mr") {
				newCard.card_power = 6;
			}
			// Only the exact text "true" marks a card as new. Any other value clears the flag.
			if ( is_new == "true") {
				newCard.isNew = true;
			} else {
				newCard.isNew = false;
			}
			listCards.Add(newCard);
		}
		//Order list
		var sortedList = listCards.OrderByDescending(x => x.card_power).ToList();
		listCards = sortedList;
		int total_cards = listCards.Count;
		for(int i = 0; i < total_cards; i++) {
			FCard newCard = listCards[i];
			GameObject tmpObject = Instantiate( passGemGridCard );
			GameObject imgRare = tmpObject.transform.Find("img_rare_type").gameObject;
			GameObject imgNew = tmpObject.transform.Find("img_new").gameObject;
			GameObject txt_bg = tmpObject.transform.Find("txtbg").gameObject;
			Text textName = txt_bg.transform.Find("textCardName").GetComponent<Text>();
			Text textRare = imgRare.transform.Find("textRare").GetComponent<Text>();
			// The rarity label is the code in upper case, so "hr" shows as "HR".
			textRare.text = newCard.cardRareType.ToUpper();
			Image imgIcon = tmpObject.transform.Find("icon").GetComponent<Image>();
			//Show the new card image only for new cards
			imgNew.SetActive(false);
			if ( newCard.isNew ) {
				imgNew.SetActive(true);
			}
			textName.text = newCard.cardName;
			imgIcon.sprite = CardManager.cardManager.getFCardSprite(newCard.cardId);
			tmpObject.transform.SetParent(scrollBody.transform,false);
		}
	}
	
	public void PopUpClose() {
		Destroy ( gameObject );
	}
}
