/*
 * Loads the player's cards from the server for deck building and lets the player pick cards within
 * the remaining party cost. ShowCardSelect fetches once through GetCardsData, and processData and
 * make_cards then turn the JSON into FCard objects merged with local card definitions; later calls
 * reuse the cached list. listItems_real keeps the full fetched list, while listItems holds what is
 * shown, which the filter screen can narrow. OnCheckClick and OnUnCheckClick add and remove cards
 * through _DeckInit, toggle the row's buttons and refresh the party cost label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class _DeckSelectCards : MonoBehaviour
{
	public GameObject passCanvas;
	public TextMeshProUGUI textUi;
	public _DeckInit deckInt;
	public DeckAdaptor mAdaptor;

	/// <summary>
	/// Displayed cards, possibly a filtered subset; make_cards adds each card object to both lists.
	/// </summary>
	private List<FCard> listItems = new List<FCard>();
	private List<FCard> listItems_real = new List<FCard>();

	// Use this for initialization
	void Start ()
	{
		if (deckInt == null) {
			deckInt = FindObjectOfType (typeof(_DeckInit)) as _DeckInit;
		}
	}

	public void ShowCardSelect ()
	{
		updateText ();

		// An empty full list means nothing has loaded yet, so a request is sent; otherwise
		// ReloadCards runs and the current, possibly filtered, list is re-sent to the adaptor.
		if (listItems_real.Count > 0) {
			this.mAdaptor.ReloadCards ();
			this.AddNewCardData (listItems);
		} else {
			StartCoroutine (GetCardsData ());
		}
	}

	IEnumerator GetCardsData ()
	{
		this.listItems.Clear ();
		this.listItems_real.Clear ();

		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/deck/v1/getdeckcards.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm ();
		form.AddField ("userid", uid);
		form.AddField ("token", token);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post (pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send ();

		// The spinner is removed once the request finishes, whether or not it failed.
		FMessageBox.mb.EndSpinner (ob_spinner);

		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {            // Show results as text
			string results = www1.downloadHandler.text;
			processData (results);
		}
	}

	void processData (string pJsonData)
	{
		string msg_no_cards = "no_cards";
		string msg_invaild = "invaild_user";
		string msg_no_access = "no_access";
		string msg_success = "success";

		JsonData jdata = null;
		bool pSuccess = false;
		try {
			jdata = JsonMapper.ToObject (pJsonData);

			// The server reports every outcome, including success, in the error field; a response
			// without that field is treated as a host error.
			if (FMessageBox.mb.JsonDataContainsKey (jdata, "error")) {
				string pe = (string)jdata ["error"];
				if (pe == msg_invaild) {
					// invalid user
					GameOffManage.gamemanage.OnLoginInvaild (pJsonData);
					return;
				} else if (pe == msg_no_access) {
					FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
				} else if (pe == msg_no_cards) {
					string ptitle = "No Cards";
					string pbody = "You do not have any cards";
					FMessageBox.mb.Show_MessageBoxInfo (ptitle, pbody, passCanvas, null);
				} else if (pe == msg_success) {
					pSuccess = true;
				}
			} else {
				FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			}
		} catch (Exception e) {
			// A parse failure shows the host error and returns before any card is built.
			FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);

			Debug.Log ("expection: " + e);
			return;
		}

		// make_cards runs outside the try, so an exception while reading card fields does not
		// become the host error message.
		if (pSuccess) {
			JsonData cards = jdata ["cards"];
			make_cards (cards);
		}
	}

	void make_cards (JsonData mData)
	{
		int c = mData.Count;
		for (int i = 0; i < c; i++) {
			FCard mFCard = new FCard ();
			string card_uid = (mData [i] ["card_uid"]).ToString ();
			string card_path = (mData [i] ["card_path"]).ToString ();
			string card_atk = (mData [i] ["card_atk"]).ToString ();
			string card_def = (mData [i] ["card_def"]).ToString ();
			string card_level = (mData [i] ["card_lvl"]).ToString ();
			string card_maxlevel = (mData [i] ["card_maxlvl"]).ToString ();
			string card_skill_level = (mData [i] ["card_skill_level"]).ToString ();
			string card_max_skill_lvl = (mData [i] ["card_maxskill_lvl"]).ToString ();
			string card_has_skill = (mData [i] ["card_has_skill"]).ToString ();
			string card_type = (mData [i] ["card_type"]).ToString ();
			string card_rare_type = (mData [i] ["card_rare_type"]).ToString ();
			string card_skill_id = (mData [i] ["card_skill_id"]).ToString ();
			string card_skill_name = (mData [i] ["card_skill_name"]).ToString ();
			string card_locked = (mData [i] ["card_locked"]).ToString ();
			string card_cur_xp = (mData [i] ["card_cur_xp"]).ToString ();
			string card_xp_needed = (mData [i] ["card_xp_needed"]).ToString ();
			string card_mp_spent = (mData [i] ["card_mp_spent"]).ToString ();
			string card_mp_cost = (mData [i] ["card_mp_cost"]).ToString ();
			string card_oty = (mData [i] ["card_oty"]).ToString ();
			string card_value = (mData [i] ["card_value"]).ToString ();
			string card_partycost = (mData [i] ["card_party_cost"]).ToString ();
			string card_stage = (mData [i] ["stage"]).ToString ();

			// Name, info, skill info and image path come from the local definition looked up by
			// card_path; level, stats, costs, stage and lock state come from the server.
			FCard mTmp = CardManager.cardManager.getFCard (card_path);
			if (card_has_skill == "true") {
				mFCard.hasSkill = true;
			}

			if (mTmp == null) {
				Debug.Log ("local card is null: " + card_path + " type: " + card_rare_type + " ele type: " + card_type);
				// A card without a local definition is skipped, and the remaining cards are still
				// loaded and shown.
				continue;
			}

			mFCard.CardInit (mTmp.cardName, card_path, mTmp.cardInfo, card_maxlevel, card_type, card_rare_type, mTmp.cardSkillInfo, mTmp.cardImagePath);		// setup current data
			
			if (card_locked == "true") {
				mFCard.isLocked = true;
			}

			mFCard.cardMpCost = card_mp_cost;
			mFCard.cardStage = card_stage;
			mFCard.cardUID = card_uid;
			mFCard.cardLevel = card_level;
			mFCard.cardCurXp = card_cur_xp;
			mFCard.cardNeededXp = card_xp_needed;
			mFCard.cardAtk = card_atk;
			mFCard.cardDef = card_def;
			mFCard.cardSkillName = card_skill_name;
			mFCard.cardSkillLevel = card_skill_level;
			mFCard.cardSkillID = card_skill_id;
			mFCard.cardMaxSkillLevel = card_max_skill_lvl;
			mFCard.cardMpSpent = card_mp_spent;
			mFCard.cardOty = card_oty;
			mFCard.cardValue = card_value;
			mFCard.cardPartyCost = card_partycost;

			this.listItems.Add (mFCard);
			this.listItems_real.Add (mFCard);
		}

		this.AddNewCardData (listItems);
	}

	/// <summary>
	/// Wraps each card in a DeckData row item and hands the new list to the adaptor, after clearing
	/// unused assets.
	/// </summary>
	void AddNewCardData (List<FCard> pData)
	{
		List<object> mm = new List<object> ();
		FastLinks.fastLink.CleanUnusedAssets ();

		foreach (FCard p in pData) {
			DeckData mdata = new DeckData ();
			mdata.card = p;
			mm.Add (mdata);
		}
		this.mAdaptor.AddData (mm);
	}

	void RemoveItem (object pOb)
	{
		this.mAdaptor.RemoveItem (pOb);
	}

	public void OnCheckClick (FCard pCard, UnityEngine.UI.Button pBtnChecked, UnityEngine.UI.Button pBtnUnChecked)
	{
		string id = pCard.cardUID;
		string cid = pCard.cardId;

		// Remaining party cost: for example, with 50 in total and 42 used, 8 remains, so a card
		// costing 10 is refused with a message and nothing changes.
		int total = _DeckInit.tot_user_party_cost - _DeckInit.tot_used_partycost;

		// Throws if the card's party cost is not an integer string.
		int pPartyCost = int.Parse (pCard.cardPartyCost);

		if (pPartyCost > total) {
			FMessageBox.mb.Show_MessageBoxInfo ("Party Cost", "You need more party cost to add this card", passCanvas, null);
			return;
		}

		// When AddCard returns false the buttons stay as they are and the maximum-cards message is
		// shown.
		if (deckInt.AddCard (pCard)) {
			pBtnChecked.gameObject.SetActive (true);
			pBtnUnChecked.gameObject.SetActive (false);
			deckInt.ViewSaveButton ();

		} else {
			Debug.Log ("already 10 cards selected error 404");
			FMessageBox.mb.Show_MessageBoxInfo ("Max Cards Selected", "You already selected maximum cards allowed", passCanvas, null);
		}

		// The label is refreshed on both the added and the refused path.
		updateText ();
	}

	public void OnUnCheckClick (string pCard_UID, UnityEngine.UI.Button pBtnChecked, UnityEngine.UI.Button pBtnUnChecked)
	{
		// Removal needs no cost check; the checked button is hidden and the plain select button is
		// shown again.
		deckInt.RemoveCard (pCard_UID);
		pBtnChecked.gameObject.SetActive (false);
		pBtnUnChecked.gameObject.SetActive (true);

		updateText ();
	}

	void updateText ()
	{
		int total = _DeckInit.tot_user_party_cost - _DeckInit.tot_used_partycost;
		// Clamped so an overspent total, such as 30 available and 35 used, shows 0 rather than -5.
		if (total <= 0) {
			total = 0;
		}
		textUi.text = "" + total + " party cost available";
	}

	public void Show_SortScreen ()
	{
		// The filter screen always receives the full list, and its result replaces listItems, so
		// later ShowCardSelect calls keep showing the filtered cards.
		FMessageBox.mb.ShowFilterScene (passCanvas, this.listItems_real, (List<FCard> dx) => {
			
			this.listItems = dx;
			
			this.mAdaptor.ReloadCards ();
			this.AddNewCardData (listItems);
		});
	}
}
