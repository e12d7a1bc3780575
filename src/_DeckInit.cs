/*
 * Runs a deck-editing screen with ten card slots for one of four decks. Start builds the slots and
 * loads deck 1. FetchDeckCards then fetches the chosen deck from the server, processData sorts out
 * the response, and process_data fills slots through AddCard. The slot methods keep two static
 * counters in step: the party cost used by filled slots and the user's cost limit. UpdateStatus
 * recomputes the attack, defence and MP labels from whatever slots are filled. Separate coroutines
 * save the slot contents or mark the deck active, and a DOTween animation slides the card picker
 * screen in and out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _DeckInit : MonoBehaviour
{
	public GameObject DeckCardPrefab;

	public Transform DeckContentView;

	public GameObject passCanvasObject;

	public GameObject CardSelectScreen;

	public Sprite defaultSprite;

	public Button btnDeckBack;

	public Button btnDeckNext;

	public Button btnActive;

	public Button btnSetActive;

	public Button btnSave;

	public TMPro.TextMeshProUGUI txtCurrentDeck;

	public TMPro.TextMeshProUGUI textAtk;

	public TMPro.TextMeshProUGUI textDef;

	public TMPro.TextMeshProUGUI textMp;

	public TMPro.TextMeshProUGUI textPC;

	/// <summary>
	/// Running sum of the party costs of filled slots. AddCard raises it and the remove methods
	/// lower it. It is static, so it is shared by every instance, and Start resets it to zero.
	/// </summary>
	public static int tot_used_partycost;

	private const string STRING_CREATE_PARTY = "";

	private const string STRING_PARTY_COST = "Party Cost: ";

	private const string STRING_MP_COST = "Mp Cost: ";

	private const string STRING_ATTACK = "Attack: ";

	private const string STRING_DEFENSE = "Defense: ";

	/// <summary>
	/// Party cost limit taken from the server's user_party_cost; a value that fails to parse leaves
	/// it at zero.
	/// </summary>
	public static int tot_user_party_cost = 0;

	private _TutManager _tutorial;

	/// <summary>
	/// The ten slot objects built in Start, in creation order. Each slot's state lives in its
	/// _DeckCard component (isEmpty, card_uid, card), and every slot method walks this list.
	/// </summary>
	private List<GameObject> listItems = new List<GameObject>();

	/// <summary>
	/// Deck number sent as deck_num; NextDeck and PreviousDeck keep it between 1 and 4.
	/// </summary>
	private int currentDeck = 1;

    /// <summary>
    /// Required references are checked first, so a missing inspector link throws here rather than
    /// partway through a request.
    /// </summary>
    private void Start()
	{
		tot_used_partycost = 0;
		tot_user_party_cost = 0;
		if (btnDeckBack == null)
		{
			throw new Exception("btnDeckBack can't be null");
		}
		if (btnDeckNext == null)
		{
			throw new Exception("btnDeckNext can't be null");
		}
		if (btnActive == null)
		{
			throw new Exception("btnActive can't be null");
		}
		if (btnSetActive == null)
		{
			throw new Exception("btnSetActive can't be null");
		}
		if (btnSave == null)
		{
			throw new Exception("btnSave can't be null");
		}
		if (passCanvasObject == null)
		{
			throw new Exception("passCanvasObject can't be null");
		}
		if (CardSelectScreen == null)
		{
			throw new Exception("CardSelectScreen can't be null");
		}
		_tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;
		// The counter is used only to run ten times. Each slot starts empty with the default
		// sprite and its X button hidden. The lambdas capture the slot declared inside the loop,
		// so each X button removes its own slot.
		for (int i = 10; i > 0; i--)
		{
			GameObject slot = UnityEngine.Object.Instantiate(DeckCardPrefab);
			slot.SetActive(value: true);
			Button appAdd = slot.transform.Find("ButtonAdd").GetComponent<Button>();
			Button appDel = slot.transform.Find("ButtonX").GetComponent<Button>();
			GameObject cardObject = slot.transform.Find("card").gameObject;
			Image cardImage = cardObject.GetComponent<Image>();
			cardImage.sprite = defaultSprite;
			appDel.gameObject.SetActive(value: false);
			appAdd.onClick.AddListener(delegate
			{
				ShowSelectScreen();
			});
			appDel.onClick.AddListener(delegate
			{
				RemoveSelf(slot);
			});
			slot.transform.SetParent(DeckContentView, worldPositionStays: false);
			listItems.Add(slot);
		}
		// The deck number starts at 1, so there is no previous deck and the back button is hidden.
		if (currentDeck <= 1)
		{
			currentDeck = 1;
			btnDeckBack.gameObject.SetActive(value: false);
		}
		// LoadDeckCards only starts a coroutine, so the slots fill later, and tutorial step 1 runs
		// before the deck data arrives.
		UpdateUiTexts();
		LoadDeckCards();
		CheckTutorialSteps(1);
	}

	private void CheckTutorialSteps(int step)
	{
		// The tutorial step runs only when the tutorial's task list contains "deck".
		if (FastLinks.fastLink.tutorial.GetContainsTask("deck"))
		{
			_tutorial.DoTask("deck", step);
		}
	}

	/// <summary>
	/// Going from deck 3 sets 4 and hides the next button; the back button is shown because a lower
	/// deck now exists. Slots are cleared before loading, so the old deck's costs come off
	/// tot_used_partycost before the new deck's cards add theirs.
	/// </summary>
	public void NextDeck()
	{
		currentDeck++;
		if (currentDeck >= 4)
		{
			currentDeck = 4;
			btnDeckNext.gameObject.SetActive(value: false);
		}
		btnDeckBack.gameObject.SetActive(value: true);
		UpdateUiTexts();
		RemoveAllCards();
		LoadDeckCards();
	}

	/// <summary>
	/// Mirror of NextDeck: stepping down from 2 sets 1 and hides the back button, and the next
	/// button is shown again.
	/// </summary>
	public void PreviousDeck()
	{
		currentDeck--;
		if (currentDeck <= 1)
		{
			currentDeck = 1;
			btnDeckBack.gameObject.SetActive(value: false);
		}
		btnDeckNext.gameObject.SetActive(value: true);
		UpdateUiTexts();
		RemoveAllCards();
		LoadDeckCards();
	}

	private void LoadDeckCards()
	{
		StartCoroutine(FetchDeckCards());
	}

	/// <summary>
	/// Sends a GET with the user id, session token and deck number. The spinner over
	/// passCanvasObject is removed once the request ends, whatever the outcome.
	/// </summary>
	private IEnumerator FetchDeckCards()
	{
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/deck/view_deck_cards.php?";
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&deck_num=" + currentDeck;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		// The save button is hidden after any response, because the slots are about to match the
		// stored deck.
		if (btnSave.gameObject.activeInHierarchy)
		{
			btnSave.gameObject.SetActive(value: false);
		}
		// On a transport error control passes to OnHostError and the body is never parsed.
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		string dataString = www.downloadHandler.text;
		processData(dataString);
	}

	/// <summary>
	/// The server reports its outcome under the "error" key, and a response without that key counts
	/// as success. process_data is called outside the try, so exceptions thrown while filling slots
	/// are not caught here.
	/// </summary>
	private void processData(string pJsonData)
	{
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string errorDeckEmpty = "deck_empty";
		string errorInvaildDeck = "invaild_deck_request";
		string errorServer = "server_error";
		JsonData data = null;
		bool isSuccess = false;
		try
		{
			data = JsonMapper.ToObject(pJsonData);
			if (FMessageBox.mb.JsonDataContainsKey(data, "error"))
			{
				string error = (string)data["error"];
				if (error == errorInvaildUser)
				{
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}
				else if (error == errorServer)
				{
					string pTitle = data["s_title"].ToString();
					string pBody = data["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
				}
				else if (error == errorDeckEmpty)
				{
					// An empty deck still carries the cost limit and the active flag. The stat
					// labels are zeroed, but tot_used_partycost is left as it is.
					FMessageBox.mb.Show_Toast("Empty Deck", passCanvasObject);
					string sPartyCost = string.Empty + data["user_party_cost"].ToString();
					if (!int.TryParse(sPartyCost, out tot_user_party_cost))
					{
						tot_user_party_cost = 0;
					}
					string isActive = string.Empty + data["is_active"].ToString();
					if (isActive == "true")
					{
						btnActive.gameObject.SetActive(value: true);
						btnSetActive.gameObject.SetActive(value: false);
					}
					else
					{
						btnActive.gameObject.SetActive(value: false);
						btnSetActive.gameObject.SetActive(value: true);
					}
					textPC.text = "Party Cost: 0/" + tot_user_party_cost;
					textAtk.text = "Attack: 0";
					textDef.text = "Defense: 0";
					textMp.text = "Mp Cost: 0";
				}
				else if (error == errorInvaildDeck)
				{
					// This case updates only the limit and leaves the labels as they were.
					string sPartyCost = string.Empty + data["user_party_cost"].ToString();
					if (!int.TryParse(sPartyCost, out tot_user_party_cost))
					{
						tot_user_party_cost = 0;
					}
					FMessageBox.mb.Show_MessageBoxInfo("Invalid Deck", "You requested an invalid deck to display", passCanvasObject);
				}
				else if (error == errorNoAccess)
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject);
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
				}
			}
			else
			{
				isSuccess = true;
			}
		}
		catch (Exception ex)
		{
			// Malformed JSON or a missing field such as s_title ends up here as a generic host
			// error.
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
			UnityEngine.Debug.Log("expection: " + ex.ToString());
		}
		if (isSuccess)
		{
			process_data(data);
		}
	}

	/// <summary>
	/// Expects an array whose first element holds "info" (totals, limit, active flag) and "data"
	/// (one object per card).
	/// </summary>
	private void process_data(JsonData mData)
	{
		btnActive.gameObject.SetActive(value: false);
		JsonData info = mData[0]["info"];
		JsonData cards = mData[0]["data"];
		string sPartyCost = string.Concat("", info["user_party_cost"]);
		string isActive = string.Concat("", info["is_active"]);
		if (!int.TryParse(sPartyCost, out tot_user_party_cost))
		{
			tot_user_party_cost = 0;
		}
		// This first shows the server's total_party_cost, but each AddCard below overwrites it
		// with the local tally. With a limit of 50 and cards costing 12 and 8, it reads "12/50"
		// and then "20/50"; with no cards, the server's text stays.
		textPC.text = string.Concat("Party Cost: ", info["total_party_cost"], "/", tot_user_party_cost);
		textAtk.text = string.Concat("Attack: ", info["total_atk"]);
		textDef.text = string.Concat("Defense: ", info["total_def"]);
		textMp.text = string.Concat("Mp Cost: ", info["total_mp"]);
		if (isActive == "true")
		{
			btnActive.gameObject.SetActive(value: true);
			btnSetActive.gameObject.SetActive(value: false);
		}
		else
		{
			btnActive.gameObject.SetActive(value: false);
			btnSetActive.gameObject.SetActive(value: true);
		}
		// Each entry joins the server's values for that copy with the static definition
		// CardManager finds by card_path. Every value is kept as a string.
		int count = cards.Count;
		for (int i = 0; i < count; i++)
		{
			FCard fCard = new FCard();
			string pUid = cards[i]["card_uid"].ToString();
			string cardPath = cards[i]["card_path"].ToString();
			string cardAtk = cards[i]["card_atk"].ToString();
			string cardDef = cards[i]["card_def"].ToString();
			string cardLevel = cards[i]["card_lvl"].ToString();
			string pMaxLevel = cards[i]["card_maxlvl"].ToString();
			string cardSkillLevel = cards[i]["card_skill_level"].ToString();
			string pSkillMaxLevel = cards[i]["card_maxskill_lvl"].ToString();
			string cardHasSkill = cards[i]["card_has_skill"].ToString();
			string pElementType = cards[i]["card_type"].ToString();
			string pRareType = cards[i]["card_rare_type"].ToString();
			string cardSkillId = cards[i]["card_skill_id"].ToString();
			string pSkillName = cards[i]["card_skill_name"].ToString();
			string cardLocked = cards[i]["card_locked"].ToString();
			string cardCurXp = cards[i]["card_cur_xp"].ToString();
			string cardXpNeeded = cards[i]["card_xp_needed"].ToString();
			string cardMpSpent = cards[i]["card_mp_spent"].ToString();
			string cardMpCost = cards[i]["card_mp_cost"].ToString();
			string cardOty = cards[i]["card_oty"].ToString();
			string cardValue = cards[i]["card_value"].ToString();
			string cardPartyCost = cards[i]["card_party_cost"].ToString();
			string cardStage = cards[i]["stage"].ToString();
			FCard localCard = CardManager.cardManager.getFCard(cardPath);
			if (cardHasSkill == "true")
			{
				fCard.hasSkill = true;
			}
			if (localCard == null)
			{
				UnityEngine.Debug.Log("local card is null: " + cardPath + " type: " + pRareType + " ele type: " + pElementType);
				// Skips only this entry, so the cards after an unknown path are still placed.
				continue;
			}
			// Name, info, skill info and image path come from the local definition. Max level,
			// element and rarity come from the server.
			fCard.CardInit(localCard.cardName, cardPath, localCard.cardInfo, pMaxLevel, pElementType, pRareType, localCard.cardSkillInfo, localCard.cardImagePath);
			if (cardLocked == "true")
			{
				fCard.isLocked = true;
			}
			fCard.cardStage = cardStage;
			fCard.cardUID = pUid;
			fCard.cardLevel = cardLevel;
			fCard.cardCurXp = cardCurXp;
			fCard.cardNeededXp = cardXpNeeded;
			fCard.cardAtk = cardAtk;
			fCard.cardDef = cardDef;
			fCard.cardSkillName = pSkillName;
			fCard.cardSkillLevel = cardSkillLevel;
			fCard.cardSkillID = cardSkillId;
			fCard.cardMaxSkillLevel = pSkillMaxLevel;
			fCard.cardMpSpent = cardMpSpent;
			fCard.cardMpCost = cardMpCost;
			fCard.cardOty = cardOty;
			fCard.cardValue = cardValue;
			fCard.cardPartyCost = cardPartyCost;
			// AddCard fills the first empty slot; once all ten are filled, further cards return
			// false and are not shown.
			AddCard(fCard);
		}
	}

	private void UpdateUiTexts()
	{
		txtCurrentDeck.text = "DECK: " + currentDeck;
	}

	public void SaveCards()
	{
		StartCoroutine(DoSaveDeck());
	}

	/// <summary>
	/// card_ids lists the uids of filled slots in list order. The string starts with a comma and
	/// each uid adds another, so uids 7 and 9 give ",,7,9" and an empty deck gives ",".
	/// </summary>
	public IEnumerator DoSaveDeck()
	{
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string errorInvaildCardIDS = "invaild_card_ids";
		string successAll = "success_all";
		string successSuccess = "success";
		string errorPartyCost = "party_cost_error";
		string errorServer = "server_error";
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/deck/action_save_deck.php?";
		string array_ids = ",";
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (!deckCard.isEmpty)
			{
				array_ids = array_ids + "," + deckCard.card_uid;
			}
		}
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&card_ids=" + array_ids + "&deck_num=" + currentDeck;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		JsonData mData = null;
		// After OnHostError the coroutine goes on to parse the body.
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		try
		{
			mData = JsonMapper.ToObject(www.downloadHandler.text);
			// Without an "error" key the coroutine ends with no message. Success values such as
			// "success" and "success_all" also arrive under the "error" key.
			if (!FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				yield break;
			}
			string error = (string)mData["error"];
			if (error == errorInvaildUser)
			{
				GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
			}
			else if (error == errorServer)
			{
				string pTitle = mData["s_title"].ToString();
				string pBody = mData["s_text"].ToString();
				FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
			}
			else if (error == errorNoAccess)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject);
			}
			else if (error == errorPartyCost)
			{
				FMessageBox.mb.Show_MessageBoxInfo("Party Cost", "You do not have enough party points to add these cards", passCanvasObject);
			}
			else if (error == errorInvaildCardIDS)
			{
				FMessageBox.mb.Show_MessageBoxInfo("Select Cards", "Please select cards to consume, reload if you face this error multiple times", passCanvasObject);
			}
			else if (error == successSuccess)
			{
				Debug.Log("success");
				btnSave.gameObject.SetActive(value: false);
				FMessageBox.mb.Show_Toast("Updated Deck", passCanvasObject, 1.5f);
				UpdateUiTexts();
			}
			else
			{
				// Any value not matched above gets the generic host error. For "success_all", the
				// used-cost counter and the stat labels are reset to zero and "Deck Empty" is
				// shown, while the slots on screen are left as they are.
				if (!(error == successAll))
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
					yield break;
				}
				btnSave.gameObject.SetActive(value: false);
				Debug.Log("success all");
				string sPartyCost = string.Empty + mData["user_party_cost"].ToString();
				if (!int.TryParse(sPartyCost, out tot_user_party_cost))
				{
					tot_user_party_cost = 0;
				}
				tot_used_partycost = 0;
				textPC.text = "Party Cost: 0/" + tot_user_party_cost;
				textAtk.text = "Attack: 0";
				textDef.text = "Defense: 0";
				textMp.text = "Mp Cost: 0";
				FMessageBox.mb.Show_Toast("Deck Empty", passCanvasObject, 1.5f);
				UpdateUiTexts();
			}
		}
		catch (Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
			Debug.Log("failed to parse json: " + ex.ToString());
		}
	}

	public void SetDeckActive()
	{
		StartCoroutine(DoDeckActive());
	}

	/// <summary>
	/// Marks the current deck as active on the server. On "success" it swaps to btnActive, and it
	/// handles errors the same way as DoSaveDeck.
	/// </summary>
	public IEnumerator DoDeckActive()
	{
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/deck/action_deck_active.php?";
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&deck_num=" + currentDeck;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		JsonData mData = null;
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		try
		{
			mData = JsonMapper.ToObject(www.downloadHandler.text);
			if (!FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				yield break;
			}
			string error = (string)mData["error"];
			if (error == errorInvaildUser)
			{
				GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
			}
			else if (error == errorServer)
			{
				string pTitle = mData["s_title"].ToString();
				string pBody = mData["s_text"].ToString();
				FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
			}
			else if (error == errorNoAccess)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject);
			}
			else if (error == successSuccess)
			{
				Debug.Log("success");
				btnActive.gameObject.SetActive(value: true);
				btnSetActive.gameObject.SetActive(value: false);
				FMessageBox.mb.Show_Toast("Deck Active", passCanvasObject);
				UpdateUiTexts();
			}
			else
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
			}
		}
		catch (Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
			Debug.Log("failed to parse json: " + ex.ToString());
		}
	}

	public void ViewSaveButton()
	{
		btnSave.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Uses the first empty slot in list order and stores pCard itself. The slot thumbnail is
	/// looked up through pCard.cardId. Returns true when the card is placed and false when all ten
	/// slots are filled.
	/// </summary>
	public bool AddCard(FCard pCard)
	{
		string cardUID = pCard.cardUID;
		string cardId = pCard.cardId;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (!deckCard.isEmpty)
			{
				continue;
			}
			listItem.transform.Find("card").GetComponent<Image>();
			Button btnAdd = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button btnX = listItem.transform.Find("ButtonX").GetComponent<Button>();
			btnX.gameObject.SetActive(value: true);
			btnAdd.gameObject.SetActive(value: false);
			FCard fCard = CardManager.cardManager.getFCard(cardId);
			deckCard.card_uid = cardUID;
			deckCard.card = pCard;
			Sprite fCardSpriteThumbnail = CardManager.cardManager.getFCardSpriteThumbnail(fCard.cardId);
			deckCard.UpdateCard(fCardSpriteThumbnail);
			deckCard.isEmpty = false;
			// The card's party cost must be an integer string, because int.Parse throws otherwise.
			tot_used_partycost += int.Parse(pCard.cardPartyCost);
			textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			UpdateUiTexts();
			UpdateStatus();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches by card_uid only, whether or not the slot is marked empty.
	/// </summary>
	public bool CheckCardInList(string pCardUID)
	{
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (deckCard.card_uid == pCardUID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts filled slots, from 0 to 10.
	/// </summary>
	public int SelectedCardsCount()
	{
		int count = 0;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (!deckCard.isEmpty)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Run by each slot's X button. The cost comes off only when a card is stored. The card
	/// reference is cleared and the save button is shown, because the slots now differ from the
	/// stored deck.
	/// </summary>
	public void RemoveSelf(GameObject ob)
	{
		_DeckCard deckCard = ob.transform.GetComponent<_DeckCard>();
		Button btnAdd = ob.transform.Find("ButtonAdd").GetComponent<Button>();
		Button btnX = ob.transform.Find("ButtonX").GetComponent<Button>();
		GameObject cardObject = ob.transform.Find("card").gameObject;
		Image cardImage = cardObject.GetComponent<Image>();
		cardImage.sprite = defaultSprite;
		if (deckCard.card != null)
		{
			int partyCost = int.Parse(deckCard.card.cardPartyCost);
			UnityEngine.Debug.Log("self remove: " + partyCost);
			tot_used_partycost -= partyCost;
			textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
		}
		deckCard.card_uid = string.Empty;
		deckCard.card = null;
		cardObject.SetActive(value: false);
		btnX.gameObject.SetActive(value: false);
		cardImage.sprite = defaultSprite;
		deckCard.UpdateCard(defaultSprite);
		btnAdd.gameObject.SetActive(value: true);
		deckCard.isEmpty = true;
		UpdateUiTexts();
		btnSave.gameObject.SetActive(value: true);
		UpdateStatus();
	}

	/// <summary>
	/// Empties only the first filled slot whose uid matches. deckCard.card stays set, but the slot
	/// is marked empty, so UpdateStatus skips it. Stats are recomputed even when nothing matched.
	/// </summary>
	public void RemoveCard(string pCard_UID)
	{
		Debug.Log("remove card");
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (deckCard.card_uid != pCard_UID || deckCard.isEmpty)
			{
				continue;
			}
			Button btnAdd = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button btnX = listItem.transform.Find("ButtonX").GetComponent<Button>();
			GameObject cardObject = listItem.transform.Find("card").gameObject;
			Image cardImage = cardObject.GetComponent<Image>();
			cardImage.sprite = defaultSprite;
			if (deckCard.card != null)
			{
				tot_used_partycost -= int.Parse(deckCard.card.cardPartyCost);
				textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			}
			deckCard.card_uid = string.Empty;
			cardObject.SetActive(value: false);
			btnX.gameObject.SetActive(value: false);
			cardImage.sprite = defaultSprite;
			deckCard.UpdateCard(defaultSprite);
			btnAdd.gameObject.SetActive(value: true);
			deckCard.isEmpty = true;
			UpdateUiTexts();
			btnSave.gameObject.SetActive(value: true);
			break;
		}
		UpdateStatus();
	}

	/// <summary>
	/// Run before another deck loads. Subtracting each filled slot's cost returns
	/// tot_used_partycost to its value before this deck was added.
	/// </summary>
	private void RemoveAllCards()
	{
		Debug.Log("remove all cards");
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (deckCard.isEmpty)
			{
				continue;
			}
			Button btnAdd = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button btnX = listItem.transform.Find("ButtonX").GetComponent<Button>();
			GameObject cardObject = listItem.transform.Find("card").gameObject;
			listItem.transform.Find("card").GetComponent<Image>();
			// Unlike RemoveSelf, this leaves deckCard.card set and does not show the save button.
			if (deckCard.card != null)
			{
				tot_used_partycost -= int.Parse(deckCard.card.cardPartyCost);
				textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			}
			deckCard.card_uid = string.Empty;
			cardObject.SetActive(value: false);
			btnX.gameObject.SetActive(value: false);
			deckCard.UpdateCard(defaultSprite);
			btnAdd.gameObject.SetActive(value: true);
			deckCard.isEmpty = true;
		}
		UpdateUiTexts();
	}

	/// <summary>
	/// Recomputes the totals from scratch over filled slots, so the order of adds and removes does
	/// not matter.
	/// </summary>
	public void UpdateStatus()
	{
		int totalAtk = 0;
		int totalDef = 0;
		int totalMp = 0;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard deckCard = listItem.transform.GetComponent<_DeckCard>();
			if (!deckCard.isEmpty)
			{
				totalAtk += int.Parse(deckCard.card.cardAtk);
				totalDef += int.Parse(deckCard.card.cardDef);
				totalMp += int.Parse(deckCard.card.cardMpCost);
			}
		}
		textAtk.text = "Attack: " + totalAtk;
		textDef.text = "Defense: " + totalDef;
		textMp.text = "Mp Cost: " + totalMp;
	}

	/// <summary>
	/// The screen starts off to the left at x -1000. Two linear 0.2 s rotations, to 90 degrees
	/// about Y and back, make a 0.4 s flip.
	/// </summary>
	public void ShowSelectScreen()
	{
		CardSelectScreen.transform.localPosition = new Vector2(-1000f, 0f);
		CardSelectScreen.SetActive(value: true);
		Sequence s = DOTween.Sequence();
		s.Append(CardSelectScreen.transform.DORotate(new Vector3(0f, 90f, 0f), 0.2f).SetEase(Ease.Linear));
		s.Append(CardSelectScreen.transform.DORotate(new Vector3(0f, 0f, 0f), 0.2f).SetEase(Ease.Linear));
		// s.Duration is read after both Appends, so the slide to x 0, inserted at time 0, runs for
		// the whole 0.4 s alongside the flip.
		s.Insert(0f, CardSelectScreen.transform.DOLocalMoveX(0f, s.Duration(includeLoops: true)));
		s.Play();
		// At the end the screen snaps to x 0, and only then does _DeckSelectCards show its cards.
		s.OnComplete(delegate
		{
			CardSelectScreen.transform.localPosition = new Vector2(0f, 0f);
			_DeckSelectCards component = CardSelectScreen.GetComponent<_DeckSelectCards>();
			component.ShowCardSelect();
		});
	}

	/// <summary>
	/// Slides back to x -1000 over 0.3 s and deactivates only after that, so the screen stays
	/// visible during the slide.
	/// </summary>
	public void ClosePopUpScreen()
	{
		CardSelectScreen.transform.DOLocalMoveX(-1000f, 0.3f).OnComplete(delegate
		{
			CardSelectScreen.transform.localPosition = new Vector2(-1000f, 0f);
			CardSelectScreen.SetActive(value: false);
		});
	}
}
