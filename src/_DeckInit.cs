using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Editor for one deck of up to ten card slots; the deck number runs from 1 to 4 and is sent with
/// every server request.
/// </summary>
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
	/// Static, so every instance shares these totals. Start resets both to zero each time the
	/// editor opens.
	/// </summary>
	public static int tot_used_partycost;

	private const string STRING_CREATE_PARTY = "";

	private const string STRING_PARTY_COST = "Party Cost: ";

	private const string STRING_MP_COST = "Mp Cost: ";

	private const string STRING_ATTACK = "Attack: ";

	private const string STRING_DEFENSE = "Defense: ";

	/// <summary>
	/// The party cost limit reported by the server. It falls back to 0 whenever the server value
	/// does not parse as an integer.
	/// </summary>
	public static int tot_user_party_cost = 0;

	private _TutManager _tutorial;

	private List<GameObject> listItems = new List<GameObject>();

	private int currentDeck = 1;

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
		// Builds exactly ten slots. The counter only sets how many; slot order is the order of
		// insertion into listItems, and AddCard fills the first empty slot in that order.
		for (int i = 10; i > 0; i--)
		{
			// The lambda below captures this per-iteration local, so each slot's X button removes
			// its own slot rather than the last one built.
			GameObject gameObject = UnityEngine.Object.Instantiate(DeckCardPrefab);
			gameObject.SetActive(value: true);
			Button appAdd = gameObject.transform.Find("ButtonAdd").GetComponent<Button>();
			Button appDel = gameObject.transform.Find("ButtonX").GetComponent<Button>();
			GameObject gameObject2 = gameObject.transform.Find("card").gameObject;
			Image componentInChildren = gameObject2.GetComponent<Image>();
			componentInChildren.sprite = defaultSprite;
			// A new slot starts empty: the add button is shown and the remove button is hidden
			// until AddCard fills the slot.
			appDel.gameObject.SetActive(value: false);
			appAdd.onClick.AddListener(delegate
			{
				ShowSelectScreen();
			});
			appDel.onClick.AddListener(delegate
			{
				RemoveSelf(gameObject);
			});
			gameObject.transform.SetParent(DeckContentView, worldPositionStays: false);
			listItems.Add(gameObject);
		}
		// currentDeck starts at 1, so the back button is hidden because there is no lower deck.
		if (currentDeck <= 1)
		{
			currentDeck = 1;
			btnDeckBack.gameObject.SetActive(value: false);
		}
		UpdateUiTexts();
		LoadDeckCards();
		CheckTutorialSteps(1);
	}

	private void CheckTutorialSteps(int step)
	{
		if (FastLinks.fastLink.tutorial.GetContainsTask("deck"))
		{
			_tutorial.DoTask("deck", step);
		}
	}

	public void NextDeck()
	{
		currentDeck++;
		// Clamps the deck to 4 and hides the next button. The back button is always re-enabled
		// because any deck above 1 has a predecessor.
		if (currentDeck >= 4)
		{
			currentDeck = 4;
			btnDeckNext.gameObject.SetActive(value: false);
		}
		btnDeckBack.gameObject.SetActive(value: true);
		UpdateUiTexts();
		// Clears the slots before loading the next deck. Each card's party cost is subtracted from
		// the shared running total, so cards from the old deck do not count toward the new one.
		RemoveAllCards();
		LoadDeckCards();
	}

	public void PreviousDeck()
	{
		currentDeck--;
		// Mirror of NextDeck: clamps the deck to 1, hides back, and re-enables next.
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

	private IEnumerator FetchDeckCards()
	{
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/deck/view_deck_cards.php?";
		// The session token and deck number travel as query parameters on a GET request.
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&deck_num=" + currentDeck;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		// A freshly loaded deck matches the server, so there is nothing to save yet. The save
		// button is hidden on every completed request, including failed ones.
		if (btnSave.gameObject.activeInHierarchy)
		{
			btnSave.gameObject.SetActive(value: false);
		}
		// A transport failure stops here, so the response body is never parsed.
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		string dataString = www.downloadHandler.text;
		processData(dataString);
	}

	private void processData(string pJsonData)
	{
		string text = "invaild_user";
		string text2 = "no_access";
		string text3 = "deck_empty";
		string text4 = "invaild_deck_request";
		string text5 = "server_error";
		JsonData data = null;
		// Set only when the reply has no "error" key. Card processing runs after the try block, so
		// an exception raised while building cards is not caught by this handler.
		bool flag = false;
		try
		{
			data = JsonMapper.ToObject(pJsonData);
			if (FMessageBox.mb.JsonDataContainsKey(data, "error"))
			{
				string text6 = (string)data["error"];
				if (text6 == text)
				{
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}
				else if (text6 == text5)
				{
					string pTitle = data["s_title"].ToString();
					string pBody = data["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
				}
				else if (text6 == text3)
				{
					FMessageBox.mb.Show_Toast("Empty Deck", passCanvasObject);
					string s = string.Empty + data["user_party_cost"].ToString();
					// On a parse failure TryParse leaves the out value at 0, and the branch below
					// sets 0 again.
					bool flag2 = int.TryParse(s, out tot_user_party_cost);
					if (!flag2)
					{
						tot_user_party_cost = 0;
					}
					string text7 = string.Empty + data["is_active"].ToString();
					// The flag is compared as text, so only the exact lowercase string "true"
					// marks the deck active.
					if (text7 == "true")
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
				else if (text6 == text4)
				{
					string s2 = string.Empty + data["user_party_cost"].ToString();
					bool flag3 = int.TryParse(s2, out tot_user_party_cost);
					if (!flag3)
					{
						tot_user_party_cost = 0;
					}
					FMessageBox.mb.Show_MessageBoxInfo("Invalid Deck", "You requested an invalid deck to display", passCanvasObject);
				}
				else if (text6 == text2)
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
				flag = true;
			}
		}
		catch (Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
			UnityEngine.Debug.Log("expection: " + ex.ToString());
		}
		if (flag)
		{
			process_data(data);
		}
	}

	private void process_data(JsonData mData1)
	{
		btnActive.gameObject.SetActive(value: false);
		// A successful reply is an array whose first element holds "info" (deck totals and flags)
		// and "data" (one entry per card).
		JsonData jsonData = mData1[0]["info"];
		JsonData jsonData2 = mData1[0]["data"];
		string s = string.Concat("", jsonData["user_party_cost"]);
		string text = string.Concat("", jsonData["is_active"]);
		bool flag = int.TryParse(s, out tot_user_party_cost);
		if (!flag)
		{
			tot_user_party_cost = 0;
		}
		// These totals come from the server, not from the slots. AddCard and UpdateStatus
		// overwrite them from the local slots as the cards are placed.
		textPC.text = string.Concat("Party Cost: ", jsonData["total_party_cost"], "/", tot_user_party_cost);
		textAtk.text = string.Concat("Attack: ", jsonData["total_atk"]);
		textDef.text = string.Concat("Defense: ", jsonData["total_def"]);
		textMp.text = string.Concat("Mp Cost: ", jsonData["total_mp"]);
		if (text == "true")
		{
			btnActive.gameObject.SetActive(value: true);
			btnSetActive.gameObject.SetActive(value: false);
		}
		else
		{
			btnActive.gameObject.SetActive(value: false);
			btnSetActive.gameObject.SetActive(value: true);
		}
		int count = jsonData2.Count;
		for (int i = 0; i < count; i++)
		{
			FCard fCard = new FCard();
			string pUid = jsonData2[i]["card_uid"].ToString();
			string text2 = jsonData2[i]["card_path"].ToString();
			string text3 = jsonData2[i]["card_atk"].ToString();
			string text4 = jsonData2[i]["card_def"].ToString();
			string text5 = jsonData2[i]["card_lvl"].ToString();
			string pLevel = jsonData2[i]["card_maxlvl"].ToString();
			string text6 = jsonData2[i]["card_skill_level"].ToString();
			string pSkillMaxLevel = jsonData2[i]["card_maxskill_lvl"].ToString();
			string text7 = jsonData2[i]["card_has_skill"].ToString();
			string pElementType = jsonData2[i]["card_type"].ToString();
			string pRareType = jsonData2[i]["card_rare_type"].ToString();
			string text8 = jsonData2[i]["card_skill_id"].ToString();
			string pSkillName = jsonData2[i]["card_skill_name"].ToString();
			string text9 = jsonData2[i]["card_locked"].ToString();
			string text10 = jsonData2[i]["card_cur_xp"].ToString();
			string text11 = jsonData2[i]["card_xp_needed"].ToString();
			string text12 = jsonData2[i]["card_mp_spent"].ToString();
			string text13 = jsonData2[i]["card_mp_cost"].ToString();
			string text14 = jsonData2[i]["card_oty"].ToString();
			string text15 = jsonData2[i]["card_value"].ToString();
			string text16 = jsonData2[i]["card_party_cost"].ToString();
			string text17 = jsonData2[i]["stage"].ToString();
			// Looks up the locally bundled card by its path. Name, description, skill text and
			// image come from this local copy; stats come from the server entry.
			FCard fCard2 = CardManager.cardManager.getFCard(text2);
			if (text7 == "true")
			{
				fCard.hasSkill = true;
			}
			if (fCard2 == null)
			{
				UnityEngine.Debug.Log("local card is null: " + text2 + " type: " + pRareType + " ele type: " + pElementType);
				// Skips only this entry, so the cards after an unknown path are still placed.
				continue;
			}
			fCard.CardInit(fCard2.cardName, text2, fCard2.cardInfo, pLevel, pElementType, pRareType, fCard2.cardSkillInfo, fCard2.cardImagePath);
			if (text9 == "true")
			{
				fCard.isLocked = true;
			}
			fCard.cardStage = text17;
			fCard.cardUID = pUid;
			fCard.cardLevel = text5;
			fCard.cardCurXp = text10;
			fCard.cardNeededXp = text11;
			fCard.cardAtk = text3;
			fCard.cardDef = text4;
			fCard.cardSkillName = pSkillName;
			fCard.cardSkillLevel = text6;
			fCard.cardSkillID = text8;
			fCard.cardMaxSkillLevel = pSkillMaxLevel;
			fCard.cardMpSpent = text12;
			fCard.cardMpCost = text13;
			fCard.cardOty = text14;
			fCard.cardValue = text15;
			fCard.cardPartyCost = text16;
			// Returns false once all ten slots are full, so any further cards in the reply are
			// dropped without notice.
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
		// The list starts with a comma and every card adds another comma before its uid. For
		// example, cards "a" and "b" give ",,a,b".
		string array_ids = ",";
		foreach (GameObject item in listItems)
		{
			_DeckCard component = item.transform.GetComponent<_DeckCard>();
			if (!component.isEmpty)
			{
				array_ids = array_ids + "," + component.card_uid;
			}
		}
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&card_ids=" + array_ids + "&deck_num=" + currentDeck;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		JsonData mData = null;
		// No yield break here, so the body is still parsed after a transport error.
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		try
		{
			mData = JsonMapper.ToObject(www.downloadHandler.text);
			// A reply without an "error" key ends the save with no message and leaves the save
			// button as it is.
			if (!FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				yield break;
			}
			string a = (string)mData["error"];
			if (a == errorInvaildUser)
			{
				GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
			}
			else if (a == errorServer)
			{
				string pTitle = mData["s_title"].ToString();
				string pBody = mData["s_text"].ToString();
				FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
			}
			else if (a == errorNoAccess)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject);
			}
			else if (a == errorPartyCost)
			{
				FMessageBox.mb.Show_MessageBoxInfo("Party Cost", "You do not have enough party points to add these cards", passCanvasObject);
			}
			else if (a == errorInvaildCardIDS)
			{
				FMessageBox.mb.Show_MessageBoxInfo("Select Cards", "Please select cards to consume, reload if you face this error multiple times", passCanvasObject);
			}
			else if (a == successSuccess)
			{
				Debug.Log("success");
				btnSave.gameObject.SetActive(value: false);
				FMessageBox.mb.Show_Toast("Updated Deck", passCanvasObject, 1.5f);
				UpdateUiTexts();
			}
			else
			{
				// "success_all" resets the shared used party cost and every displayed total to
				// zero and shows "Deck Empty". The slots themselves are not cleared here.
				if (!(a == successAll))
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject);
					yield break;
				}
				btnSave.gameObject.SetActive(value: false);
				Debug.Log("success all");
				string s = string.Empty + mData["user_party_cost"].ToString();
				bool flag = int.TryParse(s, out tot_user_party_cost);
				if (!flag)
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
			// As in DoSaveDeck, a reply without an "error" key ends silently and leaves the
			// buttons unchanged.
			if (!FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				yield break;
			}
			string a = (string)mData["error"];
			if (a == errorInvaildUser)
			{
				GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
			}
			else if (a == errorServer)
			{
				string pTitle = mData["s_title"].ToString();
				string pBody = mData["s_text"].ToString();
				FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvasObject);
			}
			else if (a == errorNoAccess)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject);
			}
			else if (a == successSuccess)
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
	/// Fills the first empty slot and returns true, or returns false if all ten slots are full.
	/// Adding a card does not show the save button; ViewSaveButton is public for that.
	/// </summary>
	public bool AddCard(FCard pCard)
	{
		string cardUID = pCard.cardUID;
		string cardId = pCard.cardId;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			if (!component.isEmpty)
			{
				continue;
			}
			listItem.transform.Find("card").GetComponent<Image>();
			Button component2 = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button component3 = listItem.transform.Find("ButtonX").GetComponent<Button>();
			component3.gameObject.SetActive(value: true);
			component2.gameObject.SetActive(value: false);
			// This looks up by cardId, while the load path looks up by card path. It must find a
			// local card, or the thumbnail lookup on the next line dereferences null.
			FCard fCard = CardManager.cardManager.getFCard(cardId);
			component.card_uid = cardUID;
			component.card = pCard;
			Sprite fCardSpriteThumbnail = CardManager.cardManager.getFCardSpriteThumbnail(fCard.cardId);
			component.UpdateCard(fCardSpriteThumbnail);
			component.isEmpty = false;
			// int.Parse throws if the party cost is not an integer, and the slot is already marked
			// as filled at that point.
			tot_used_partycost += int.Parse(pCard.cardPartyCost);
			textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			UpdateUiTexts();
			UpdateStatus();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches on uid alone. An empty slot holds string.Empty, so passing an empty uid also returns
	/// true.
	/// </summary>
	public bool CheckCardInList(string pCardUID)
	{
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			if (component.card_uid == pCardUID)
			{
				return true;
			}
		}
		return false;
	}

	public int SelectedCardsCount()
	{
		int num = 0;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			if (!component.isEmpty)
			{
				num++;
			}
		}
		return num;
	}

	public void RemoveSelf(GameObject ob)
	{
		_DeckCard component = ob.transform.GetComponent<_DeckCard>();
		Button component2 = ob.transform.Find("ButtonAdd").GetComponent<Button>();
		Button component3 = ob.transform.Find("ButtonX").GetComponent<Button>();
		GameObject gameObject = ob.transform.Find("card").gameObject;
		Image component4 = gameObject.GetComponent<Image>();
		component4.sprite = defaultSprite;
		// Cost is refunded only when a card object is attached; the uid and card are cleared right
		// after.
		if (component.card != null)
		{
			int num = int.Parse(component.card.cardPartyCost);
			UnityEngine.Debug.Log("self remove: " + num);
			tot_used_partycost -= num;
			textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
		}
		component.card_uid = string.Empty;
		component.card = null;
		gameObject.gameObject.SetActive(value: false);
		component3.gameObject.SetActive(value: false);
		component4.sprite = defaultSprite;
		component.UpdateCard(defaultSprite);
		component2.gameObject.SetActive(value: true);
		component.isEmpty = true;
		UpdateUiTexts();
		btnSave.gameObject.SetActive(value: true);
		UpdateStatus();
	}

	public void RemoveCard(string pCard_UID)
	{
		Debug.Log("remove card");
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			// Only the first occupied slot with this uid is cleared. UpdateStatus runs even when
			// no slot matches.
			if (component.card_uid != pCard_UID || component.isEmpty)
			{
				continue;
			}
			Button component2 = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button component3 = listItem.transform.Find("ButtonX").GetComponent<Button>();
			GameObject gameObject = listItem.transform.Find("card").gameObject;
			Image component4 = gameObject.GetComponent<Image>();
			component4.sprite = defaultSprite;
			if (component.card != null)
			{
				tot_used_partycost -= int.Parse(component.card.cardPartyCost);
				textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			}
			component.card_uid = string.Empty;
			gameObject.gameObject.SetActive(value: false);
			component3.gameObject.SetActive(value: false);
			component4.sprite = defaultSprite;
			component.UpdateCard(defaultSprite);
			component2.gameObject.SetActive(value: true);
			component.isEmpty = true;
			UpdateUiTexts();
			btnSave.gameObject.SetActive(value: true);
			break;
		}
		UpdateStatus();
	}

	private void RemoveAllCards()
	{
		Debug.Log("remove all cards");
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			if (component.isEmpty)
			{
				continue;
			}
			Button component2 = listItem.transform.Find("ButtonAdd").GetComponent<Button>();
			Button component3 = listItem.transform.Find("ButtonX").GetComponent<Button>();
			GameObject gameObject = listItem.transform.Find("card").gameObject;
			listItem.transform.Find("card").GetComponent<Image>();
			// Unlike RemoveSelf, this leaves component.card set and does not show the save button.
			if (component.card != null)
			{
				tot_used_partycost -= int.Parse(component.card.cardPartyCost);
				textPC.text = string.Concat("Party Cost: ", tot_used_partycost, "/", tot_user_party_cost);
			}
			component.card_uid = string.Empty;
			gameObject.gameObject.SetActive(value: false);
			component3.gameObject.SetActive(value: false);
			component.UpdateCard(defaultSprite);
			component2.gameObject.SetActive(value: true);
			component.isEmpty = true;
		}
		UpdateUiTexts();
	}

	/// <summary>
	/// Recomputes attack, defense and MP from the occupied slots. Party cost is tracked
	/// incrementally elsewhere and is not touched here. Any non-integer stat makes int.Parse throw.
	/// </summary>
	public void UpdateStatus()
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		foreach (GameObject listItem in listItems)
		{
			_DeckCard component = listItem.transform.GetComponent<_DeckCard>();
			if (!component.isEmpty)
			{
				int num4 = int.Parse(component.card.cardAtk);
				int num5 = int.Parse(component.card.cardDef);
				int num6 = int.Parse(component.card.cardMpCost);
				num += num4;
				num2 += num5;
				num3 += num6;
			}
		}
		textAtk.text = "Attack: " + num;
		textDef.text = "Defense: " + num2;
		textMp.text = "Mp Cost: " + num3;
	}

	public void ShowSelectScreen()
	{
		// The screen starts 1000 units to the left, off screen, before it slides in.
		CardSelectScreen.transform.localPosition = new Vector2(-1000f, 0f);
		CardSelectScreen.SetActive(value: true);
		Sequence s = DOTween.Sequence();
		s.Append(CardSelectScreen.transform.DORotate(new Vector3(0f, 90f, 0f), 0.2f).SetEase(Ease.Linear));
		s.Append(CardSelectScreen.transform.DORotate(new Vector3(0f, 0f, 0f), 0.2f).SetEase(Ease.Linear));
		// Inserted at time 0 with the full 0.4 s duration of the two rotations, so the slide runs
		// alongside the flip instead of after it.
		s.Insert(0f, CardSelectScreen.transform.DOLocalMoveX(0f, s.Duration(includeLoops: true)));
		s.Play();
		s.OnComplete(delegate
		{
			// Snaps to the exact final position before the card list is filled, in case the tween
			// stopped short.
			CardSelectScreen.transform.localPosition = new Vector2(0f, 0f);
			_DeckSelectCards component = CardSelectScreen.GetComponent<_DeckSelectCards>();
			component.ShowCardSelect();
		});
	}

	public void ClosePopUpScreen()
	{
		// Slides back to the same off-screen x that ShowSelectScreen starts from, then deactivates
		// the screen so it stops rendering.
		CardSelectScreen.transform.DOLocalMoveX(-1000f, 0.3f).OnComplete(delegate
		{
			CardSelectScreen.transform.localPosition = new Vector2(-1000f, 0f);
			CardSelectScreen.SetActive(value: false);
		});
	}
}
