/*
 * Runs a card-picking screen for a sacrifice flow, driven by static state on _SacInt. Each time it
 * is enabled it shows the title and selection counter, then either downloads the card list or
 * redraws the list it already holds. The download turns the JSON reply into FCard objects and
 * gives them to the EnshrineAdaptor as EnshrineData rows. Row clicks come back through
 * OnCheckClick and OnUnCheckClick: in action mode 1 they add or remove cards in a selection capped
 * at 10 held by sacInt, and otherwise they set a target card. listItems is the shown, possibly
 * filtered list, and listItems_real keeps the full download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _SacSelectCard : MonoBehaviour
{
	public GameObject passCanvas;

	private ScrollRect scrollRect;

	public TextMeshProUGUI screenTitle;

	public TextMeshProUGUI textCardsSelected;

	public _SacInt sacInt;

	private int card_selected;

	public Sprite defaultSprite;

	public EnshrineAdaptor mAdaptor;

	[NonSerialized]
	public int mode;

	private List<FCard> listItems = new List<FCard>();

	private List<FCard> listItems_real = new List<FCard>();

	/// <summary>
	/// Start only checks that required inspector references are set. OnEnable runs before Start on
	/// first activation and already writes to these texts.
	/// </summary>
	private void Start()
	{
		if (screenTitle == null)
		{
			throw new Exception("screenTitle can't be null");
		}
		if (passCanvas == null)
		{
			throw new Exception("Please pass a canvas object");
		}
		if (textCardsSelected == null)
		{
			throw new Exception("cards selected can't be null, please pass cards selected text");
		}
	}

	private IEnumerator GetCardsData()
	{
		// Both lists are cleared first, so a reload does not duplicate rows.
		listItems.Clear();
		listItems_real.Clear();
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/sac/view_sac_cards.php?";
		// Action mode 1 fetches the cards that can be sacrificed, and any other mode fetches
		// target cards.
		if (_SacInt.action_mode == 1)
		{
			host = "/secure_api/cards/sac/view_sac_cards.php?";
		}
		else
		{
			host = "/secure_api/cards/sac/view_sac_cards_target.php?";
		}
		string pUrl = FastLinks.fastLink.HOST + host + "cmd=true&userid=" + uid + "&token=" + token;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		// On a network error the global host-error handler runs and no rows are added. The spinner
		// is ended on both paths.
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string dataString = www.downloadHandler.text;
			processData(dataString);
		}
		FMessageBox.mb.EndSpinner(ob_spinner);
	}

	/// <summary>
	/// The reply is either an object with an "error" key or an array of card objects. Each known
	/// error code shows its own message. For an invalid user the raw reply goes to the login
	/// handler, and server_error shows the server's s_title and s_text. Unknown codes, and any
	/// exception while parsing or building cards, show the generic host error.
	/// </summary>
	private void processData(string pJsonData)
	{
		string errorNoCards = "no_cards";
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string errorServer = "server_error";
		JsonData jsonData = null;
		try
		{
			jsonData = JsonMapper.ToObject(pJsonData);
			if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error"))
			{
				string error = (string)jsonData["error"];
				if (error == errorInvaildUser)
				{
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
					return;
				}
				if (error == errorServer)
				{
					string pTitle = jsonData["s_title"].ToString();
					string pBody = jsonData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvas);
					return;
				}
				if (error == errorNoAccess)
				{
					FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
					return;
				}
				if (error == errorNoCards)
				{
					string pTitle = "No Cards";
					string pBody = "You do not have any cards";
					FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvas);
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
				}
				return;
			}
			make_cards(jsonData);
		}
		catch (Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
			Debug.Log("expection: " + ex);
		}
	}

	private void make_cards(JsonData mData)
	{
		int count = mData.Count;
		for (int i = 0; i < count; i++)
		{
			FCard fCard = new FCard();
			string cardUid = mData[i]["card_uid"].ToString();
			string cardPath = mData[i]["card_path"].ToString();
			string cardAtk = mData[i]["card_atk"].ToString();
			string cardDef = mData[i]["card_def"].ToString();
			string cardLevel = mData[i]["card_lvl"].ToString();
			string cardMaxLevel = mData[i]["card_maxlvl"].ToString();
			string cardSkillLevel = mData[i]["card_skill_level"].ToString();
			string cardMaxSkillLevel = mData[i]["card_maxskill_lvl"].ToString();
			string cardHasSkill = mData[i]["card_has_skill"].ToString();
			string cardType = mData[i]["card_type"].ToString();
			string cardRareType = mData[i]["card_rare_type"].ToString();
			string cardSkillId = mData[i]["card_skill_id"].ToString();
			string cardSkillName = mData[i]["card_skill_name"].ToString();
			string cardLocked = mData[i]["card_locked"].ToString();
			string cardCurXp = mData[i]["card_cur_xp"].ToString();
			string cardXpNeeded = mData[i]["card_xp_needed"].ToString();
			string cardMpSpent = mData[i]["card_mp_spent"].ToString();
			string cardOty = mData[i]["card_oty"].ToString();
			string cardValue = mData[i]["card_value"].ToString();
			string cardPartyCost = mData[i]["card_party_cost"].ToString();
			string cardStage = mData[i]["stage"].ToString();
			FCard localCard = CardManager.cardManager.getFCard(cardPath);
			// hasSkill and isLocked become true only for the exact string "true". Any other value
			// leaves FCard's default.
			if (cardHasSkill == "true")
			{
				fCard.hasSkill = true;
			}
			// Cards whose path has no local definition are logged and skipped, so the list can
			// hold fewer cards than the reply.
			if (localCard == null)
			{
				Debug.Log("local card is null: " + cardPath + " type: " + cardRareType + " ele type: " + cardType);
				continue;
			}
			// Name, info, skill info and image path come from the local definition. Level, stats,
			// XP and other per-copy values come from the reply.
			fCard.CardInit(localCard.cardName, cardPath, localCard.cardInfo, cardMaxLevel, cardType, cardRareType, localCard.cardSkillInfo, localCard.cardImagePath);
			if (cardLocked == "true")
			{
				fCard.isLocked = true;
			}
			fCard.cardStage = cardStage;
			fCard.cardUID = cardUid;
			fCard.cardLevel = cardLevel;
			fCard.cardCurXp = cardCurXp;
			fCard.cardNeededXp = cardXpNeeded;
			fCard.cardAtk = cardAtk;
			fCard.cardDef = cardDef;
			fCard.cardSkillName = cardSkillName;
			fCard.cardSkillLevel = cardSkillLevel;
			fCard.cardSkillID = cardSkillId;
			fCard.cardMaxSkillLevel = cardMaxSkillLevel;
			fCard.cardMpSpent = cardMpSpent;
			fCard.cardOty = cardOty;
			fCard.cardValue = cardValue;
			fCard.cardPartyCost = cardPartyCost;
			listItems.Add(fCard);
			listItems_real.Add(fCard);
		}
		if (mAdaptor != null)
		{
			mAdaptor.RefreshCards();
		}
		else
		{
			Debug.Log("null adaptor");
		}
		AddNewCardData(listItems);
	}

	/// <summary>
	/// Each card is wrapped in an EnshrineData, because the adaptor takes a list of objects.
	/// </summary>
	private void AddNewCardData(List<FCard> pData)
	{
		List<object> list = new List<object>();
		FastLinks.fastLink.CleanUnusedAssets();
		foreach (FCard item in pData)
		{
			list.Add(new EnshrineData
			{
				card = item
			});
		}
		mAdaptor.AddData(list);
	}

	private void RemoveItem(object pOb)
	{
		mAdaptor.RemoveItem(pOb);
	}

	private void RefreshList()
	{
		mAdaptor.RefreshCards();
		AddNewCardData(listItems);
	}

	/// <summary>
	/// In mode 1, a card whose rarity contains lowercase "mr" asks for confirmation unless the
	/// "setting_mr" preference is nonzero. The selection only goes ahead through the dialog's
	/// confirm delegate.
	/// </summary>
	public void OnCheckClick(FCard pCard, Button pBtnChecked, Button pBtnUnChecked)
	{
		if (_SacInt.action_mode == 1)
		{
			int @int = PlayerPrefs.GetInt("setting_mr", 0);
			if (pCard.cardRareType.Contains("mr") && @int == 0)
			{
				FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "You are about to add high rarity card (MR), are you sure?", passCanvas, delegate
				{
					DoCheckClickConfirm(pCard, pBtnChecked, pBtnUnChecked);
				});
			}
			else
			{
				DoCheckClickConfirm(pCard, pBtnChecked, pBtnUnChecked);
			}
		}
		else
		{
			DoCheckClickConfirm(pCard, pBtnChecked, pBtnUnChecked);
		}
	}

	private void DoCheckClickConfirm(FCard pCard, Button pBtnChecked, Button pBtnUnChecked)
	{
		if (_SacInt.action_mode == 1)
		{
			// card_selected holds the last count read from sacInt and blocks an eleventh pick up
			// front. A false result from AddCard is reported with the same max-cards message.
			if (card_selected >= 10)
			{
				Debug.Log("already 10 cards selected");
				FMessageBox.mb.Show_MessageBoxInfo("Max Cards Selected", "Maximum cards selected(10)", passCanvas);
				return;
			}
			if (sacInt.AddCard(pCard.cardUID, pCard.cardId))
			{
				pBtnChecked.gameObject.SetActive(value: true);
				pBtnUnChecked.gameObject.SetActive(value: false);
				// The count is re-read from sacInt rather than incremented, so it stays in step
				// with the stored selection. For example, 3 selected plus one successful add shows
				// "Cards selected 4/10".
				card_selected = sacInt.SelectedCardsCount();
				textCardsSelected.text = "Cards selected " + card_selected + "/10";
			}
			else
			{
				Debug.Log("already 10 cards selected error 404");
				FMessageBox.mb.Show_MessageBoxInfo("Max Cards Selected", "You already have 10 cards selected", passCanvas);
			}
		}
		else
		{
			// Outside mode 1 a pick sets the target card and leaves the buttons and counter
			// untouched.
			sacInt.AddTargetCard(pCard, false);
		}
	}

	public void OnUnCheckClick(string pCard_UID, Button pBtnChecked, Button pBtnUnChecked)
	{
		// Unchecking does nothing in mode 2. Other modes remove the card and swap the buttons
		// back.
		if (_SacInt.action_mode != 2)
		{
			sacInt.RemoveCard(pCard_UID);
			pBtnChecked.gameObject.SetActive(value: false);
			pBtnUnChecked.gameObject.SetActive(value: true);
			card_selected = sacInt.SelectedCardsCount();
			textCardsSelected.text = "Cards selected " + card_selected + "/10";
		}
	}

	private void OnEnable()
	{
		screenTitle.text = _SacInt.ScreenTitle;
		// With no sacInt assigned the counter starts at zero.
		if (sacInt == null)
		{
			card_selected = 0;
		}
		else
		{
			card_selected = sacInt.SelectedCardsCount();
		}
		if (_SacInt.action_mode == 1)
		{
			textCardsSelected.text = "Cards selected " + card_selected + "/10";
		}
		else
		{
			textCardsSelected.text = string.Empty;
		}
		// Data is fetched only while _SacInt.isDataLoaded is false. Otherwise the held listItems
		// is redrawn, so a filtered view stays filtered when the screen is shown again.
		if (!_SacInt.isDataLoaded)
		{
			StartCoroutine(GetCardsData());
			return;
		}
		RefreshList();
	}

	public void Show_SortScreen()
	{
		// The filter always starts from the full listItems_real. Its callback replaces listItems
		// and redraws the adaptor.
		FMessageBox.mb.ShowFilterScene(passCanvas.gameObject, listItems_real, delegate(List<FCard> datz)
		{
			listItems = datz;
			mAdaptor.RefreshCards();
			AddNewCardData(listItems);
		});
	}
}
