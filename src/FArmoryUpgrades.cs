/*
 * Runs an armory screen where the player picks one owned card and pays shards and ore to raise its
 * enhancement level. Opening the card picker posts the session to a server endpoint. Each returned
 * record becomes a local FCard through CardManager, and the list goes to an EnshrineAdaptor.
 * Picking a card through OnCheckClick stores it, previews its stats and costs, and wires the
 * upgrade button. An upgrade asks for confirmation, posts the card's UID, then copies the returned
 * stats and currency totals into the selected card and the labels; both request coroutines handle
 * replies the same way, keyed on the JSON "error" field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System;
public class FArmoryUpgrades : MonoBehaviour {

	public GameObject passCanvas;
	public GameObject sceneEnhance;
	public GameObject sceneUpgrades;
	public GameObject sceneEnhanceCardSelect;
	public TextMeshProUGUI textCardUpgradeInfo, textShardsCost, textOreCost, textMShards, textMOre;
	public Image imgSelectedCard;
	public Button btnUpgrade;
	public EnshrineAdaptor mAdaptor;

	/// <summary>
	/// Fetched in Start from the same GameObject; the error dialogs use it to return to
	/// "sceneHome".
	/// </summary>
	private SwitchScene switchScene;
	/// <summary>
	/// The card picked in OnCheckClick; it stays null until then, which AUpgrade checks before
	/// contacting the server.
	/// </summary>
	private FCard selected_card;
	/// <summary>
	/// Cards currently shown in the picker. Show_SortScreen may replace this with a filtered
	/// subset, while listItems_real keeps every card from the last fetch so each filter starts from
	/// the full set.
	/// </summary>
	private List<FCard> listItems = new List<FCard>();
	List<FCard> listItems_real = new List<FCard>();
	/// <summary>
	/// Cost per enhance level: level 3 costs 3 * 1000 = 3000 shards and 3 * 7000 = 21000 ore; see
	/// GetCostShard and GetCostOre.
	/// </summary>
	private long upRateShard = 1000;
	private long upRateOre = 7000;
	/// <summary>
	/// Currency totals kept as the strings the server sent, shown unchanged in textMShards and
	/// textMOre.
	/// </summary>
	private string current_shards = "0";
	private string current_or = "0";

	// Use this for initialization
	void Start () {
		switchScene = GetComponent<SwitchScene> ();
		// The upgrade button stays hidden until a card is picked, because OnCheckClick is what
		// attaches its click handler.
		btnUpgrade.gameObject.SetActive (false);
		ShowUpgrades ();
	}

	public void ShowUpgrades(){
		// The upgrades and enhance panels are toggled as a pair: showing one hides the other.
		sceneUpgrades.SetActive (true);
		HideEnhance ();
	}

	public void HideUpgrades(){
		sceneUpgrades.SetActive (false);
	}

	public void ShowEnhance(){
		sceneEnhance.SetActive (true);
		HideUpgrades ();
	}

	public void HideEnhance(){
		sceneEnhance.SetActive (false);
	}

	public void ShowCardSelect(){
		sceneEnhanceCardSelect.SetActive (true);
		// The picker is activated first and filled only once the request coroutine completes.
		GetArmoryCardData ();
	}

	public void CloseCardSelect(){
		sceneEnhanceCardSelect.SetActive (false);
	}

	public void UpdateTextCurrancy(string pShard, string pOre){
		current_shards = pShard;
		current_or = pOre;
		textMShards.text = current_shards;
		textMOre.text = current_or;
	}

	public void AUpgrade(){

		if (selected_card == null) {
			FMessageBox.mb.Show_MessageBoxInfo ("Error", "Select a card to enhance", passCanvas, null);
			return;
		}
		// The upgrade request starts only from the confirm callback; the callback's string
		// argument is ignored.
		FMessageBox.mb.Show_ConfirmMessageBox ("Confirm", "Are you sure?", passCanvas, (string sa) => {
			StartCoroutine(DoAUpgrade());
		}, null);
	}

	IEnumerator DoAUpgrade(){
		// The request carries the stored game id and session token, plus the selected card's UID
		// as "cid".
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID; string token = FastDataManager.fastData.SESSION; string host = "/secure_api/armory/enhancecard.php"; string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm ();
		form.AddField ("userid", uid);
		form.AddField ("token", token);
		form.AddField ("cid", selected_card.cardUID);
		GameObject ob_spinner = null; ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post (pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		// The coroutine waits here until the request finishes or reaches PlayerStatus.TIMEOUT; the
		// spinner is removed right after, whatever the outcome.
		yield return www1.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);
		bool isSuccss = false;
		// Transport failures go to the game manager's host-error handling and skip parsing
		// entirely.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string result = www1.downloadHandler.text;
			JsonData jsonA = null;
			try{
				jsonA = JsonMapper.ToObject(result);
				// Success is signalled by an "error" field whose value is "success". A reply with
				// no "error" key leaves isSuccss false, and nothing further happens.
				if (FMessageBox.mb.JsonDataContainsKey (jsonA, "error")) {
					string pErrorType = (string)jsonA ["error"];
					switch(pErrorType){
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild(result);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						string e_t = jsonA["s_title"].ToString();
						string e_m = jsonA["s_text"].ToString();
						string s_control = jsonA["s_control"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo(e_t, e_m, passCanvas, (string pScene) => {
							// Only an s_control of "1" sends the player home after the server's
							// own message is closed.
							if(s_control.Equals("1")){
								switchScene.OpenScene("sceneHome");
							}
						});
						break;
					case "success":
						isSuccss = true;
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string pScene) => {
							switchScene.OpenScene("sceneHome");
						});
						break;
					}
				}
			}catch(Exception e){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string ss) => {
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: "+e.ToString());
			}

			if (isSuccss) {
				// udata holds the new enhance level, attack and defence, plus the player's updated
				// shard and ore totals.
				JsonData udata = jsonA ["udata"];
				string lvl = udata ["lvl"].ToString (); string speed = udata ["speed"].ToString (); string atk = udata ["atk"].ToString (); string def = udata ["def"].ToString (); current_shards = udata ["mShards"].ToString (); current_or = udata ["mOre"].ToString ();
				UpdateTextCurrancy (current_shards, current_or);
				if (selected_card != null) {
					string atk_o = selected_card.cardAtk; string def_o = selected_card.cardDef; string speed_o = string.Empty + selected_card.cardSpeed;
					selected_card.cardAtk = atk;
					selected_card.cardDef = def;
					// Attack and defence come from the reply, but speed is raised locally by one,
					// matching the +1 shown in the preview.
					selected_card.cardSpeed += 1;
					selected_card.enhanceLevel = lvl;
					this.updateTexts (selected_card);

					FMessageBox.mb.Show_MessageBoxInfo ("Success", "Card enhance was successful!", passCanvas, null);
					// The chat announcement uses the same fixed +3% and +1 figures as the preview
					// text.
					string xx = "<color=#FF00FF>has enhanced " + selected_card.cardName + "(" + selected_card.cardRareType.ToUpper () + ") card!</color> atk: " +
						"<color=green>+3%</color>, def: <color=green>+3%</color>, Speed: <color=green>+1</color>";
					FMessageBox.mb.fchat.SendMsg (xx);
				}
			}

		}
	}

	public void GetArmoryCardData(){
		StartCoroutine (GetCardsData());
	}

	IEnumerator GetCardsData(){
		// Both lists are cleared before the request, so a reload replaces the previous cards
		// instead of appending to them.
		listItems.Clear ();
		listItems_real.Clear ();
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID; string token = FastDataManager.fastData.SESSION; string host = "/secure_api/armory/getarmorycards.php"; string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm ();
		form.AddField ("userid", uid);
		form.AddField ("token", token);
		GameObject ob_spinner = null; ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post (pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);
		bool isSuccss = false;
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string result = www1.downloadHandler.text;
			JsonData jsonA = null;
			try{
				jsonA = JsonMapper.ToObject(result);
				if (FMessageBox.mb.JsonDataContainsKey (jsonA, "error")) {
					string pErrorType = (string)jsonA ["error"];
					switch(pErrorType){
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild(result);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						string e_t = jsonA["s_title"].ToString();
						string e_m = jsonA["s_text"].ToString();
						string s_control = jsonA["s_control"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo(e_t, e_m, passCanvas, (string pScene) => {
							if(s_control.Equals("1")){
								switchScene.OpenScene("sceneHome");
							}
						});
						break;
					case "success":
						isSuccss = true;
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string pScene) => {
							switchScene.OpenScene("sceneHome");
						});
						break;
					}
				}
			}catch(Exception e){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string ss) => {
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: "+e.ToString());
			}

			if (isSuccss) {
				JsonData udata = jsonA ["udata"];
				// On success udata is an array of card records.
				make_cards (udata);
			}
		}
	}

	private void make_cards(JsonData mData){
		// Every key read below must be present in each record. All values are kept as strings
		// except bonus_speed, which must parse as an int.
		int count = mData.Count;
		for (int i = 0; i < count; i++) {
			string rid = mData [i] ["card_uid"].ToString ();
			string cPath = mData [i] ["card_path"].ToString ();
			string cAtk = mData [i] ["card_atk"].ToString ();
			string cDef = mData [i] ["card_def"].ToString ();
			string lvl = mData [i] ["card_lvl"].ToString ();
			string maxlvl = mData [i] ["card_maxlvl"].ToString ();
			string skillLvl = mData [i] ["card_skill_level"].ToString ();
			string maxskillLvl = mData [i] ["card_maxskill_lvl"].ToString ();
			string hasSkill = mData [i] ["card_has_skill"].ToString ();
			string type = mData [i] ["card_type"].ToString ();
			string rare_type = mData [i] ["card_rare_type"].ToString ();
			string skillId = mData [i] ["card_skill_id"].ToString ();
			string skillName = mData [i] ["card_skill_name"].ToString ();
			string locked = mData [i] ["card_locked"].ToString ();
			string card_cur_xp = mData [i] ["card_cur_xp"].ToString ();
			string card_xp_needed = mData [i] ["card_xp_needed"].ToString ();
			string card_mp_spent = mData [i] ["card_mp_spent"].ToString ();
			string card_oty = mData [i] ["card_oty"].ToString ();
			string card_value = mData [i] ["card_value"].ToString ();
			string card_pcost = mData [i] ["card_party_cost"].ToString ();
			string card_stage = mData [i] ["stage"].ToString ();
			string enhanceLvl = mData [i] ["enhancelevel"].ToString ();
			string bonusSpeed = mData [i] ["bonus_speed"].ToString ();
			// Records are matched to local card definitions by card_path. Records with no match
			// are logged and skipped, so the list can be shorter than the reply.
			FCard lCard = CardManager.cardManager.getFCard (cPath);
			// hasSkill is only ever set to true here, and only for the exact string "true".
			if (lCard != null && hasSkill == "true") {
				lCard.hasSkill = true;
			}

			if (lCard == null) {
				Debug.Log("local card is null: "+cPath+" type: "+rare_type+" ele type: "+type);
				continue;
			}

			lCard.cardStage = card_stage;
			lCard.cardUID = rid;
			lCard.cardLevel = lvl;
			lCard.cardCurXp = card_cur_xp;
			lCard.cardNeededXp = card_xp_needed;
			lCard.cardAtk = cAtk;
			lCard.cardDef = cDef;
			lCard.cardSkillName = skillName;
			lCard.cardSkillLevel = skillLvl;
			lCard.cardSkillID = skillId;
			lCard.cardMaxSkillLevel = maxskillLvl;
			lCard.cardMpSpent = card_mp_spent;
			lCard.cardOty = card_oty;
			lCard.cardValue = card_value;
			lCard.cardPartyCost = card_pcost;
			lCard.enhanceLevel = enhanceLvl;
			// bonus_speed is added to the speed the local card already carries rather than
			// assigned.
			lCard.cardSpeed += int.Parse(bonusSpeed);
			listItems.Add (lCard);
			listItems_real.Add (lCard);
		}

		// The adaptor is refreshed before the new card list is passed to it.
		if (mAdaptor != null) {
			mAdaptor.RefreshCards ();
		} else {
			Debug.Log ("null adaptor");
		}
		AddNewCardData (listItems);
	}

	/// <summary>
	/// Wraps each card in an EnshrineData entry and passes that list to the adaptor;
	/// CleanUnusedAssets runs first, before the entries are built.
	/// </summary>
	void AddNewCardData(List<FCard> pData){
		List<System.Object> xData = new List<System.Object>();
		FastLinks.fastLink.CleanUnusedAssets ();
		foreach (FCard items in pData) {
			EnshrineData eData = new EnshrineData ();
			eData.card = items;
			xData.Add (eData);
		}
		mAdaptor.AddData (xData);
	}

	void RemoveItem(object pOb){
		mAdaptor.RemoveItem (pOb);
	}

	/// <summary>
	/// Refreshes the adaptor and re-adds the current, possibly filtered, listItems.
	/// </summary>
	void RefreshList(){
		mAdaptor.RefreshCards ();
		AddNewCardData (listItems);
	}

	/// <summary>
	/// Stores the picked card, previews it, closes the picker and wires the upgrade button to it.
	/// </summary>
	public void OnCheckClick(FCard pCard){
		Debug.Log ("on click card");
		selected_card = pCard;
		updateTexts (pCard);
		CloseCardSelect ();
		btnUpgrade.gameObject.SetActive (true);
		// Clearing listeners first keeps repeated picks from stacking handlers, which would
		// otherwise run AUpgrade once per earlier pick on a single click.
		btnUpgrade.onClick.RemoveAllListeners ();
		btnUpgrade.onClick.AddListener (() => {
			AUpgrade();
		});
	}

	/// <summary>
	/// Rebuilds the preview from the card's current values; the +3%, +3%, +1 and +1 increments are
	/// fixed text.
	/// </summary>
	private void updateTexts(FCard pCard){
		imgSelectedCard.sprite = CardManager.cardManager.getFCardSprite (pCard.cardId);
		textCardUpgradeInfo.text = "Element: <color=white>" + pCard.cardType.ToUpper () + "</color>";
		textCardUpgradeInfo.text += "\nRarity: <color=white>" + pCard.cardRareType.ToUpper () + "</color>";
		textCardUpgradeInfo.text += "\nATK: <color=white>" + pCard.cardAtk + "</color> <color=green>+3%</color>";
		textCardUpgradeInfo.text += "\nDEF: <color=white>" + pCard.cardDef + "</color> <color=green>+3%</color>";
		textCardUpgradeInfo.text += "\nSpeed: <color=white>" + pCard.cardSpeed + "</color> <color=green>+1</color>";
		textCardUpgradeInfo.text += "\nEnhance Level: <color=white>" + pCard.enhanceLevel + "</color> <color=green>+1</color>";

		// enhanceLevel must parse as an integer, or int.Parse throws FormatException.
		textShardsCost.text = string.Empty + GetCostShard (int.Parse (pCard.enhanceLevel));
		textOreCost.text = string.Empty + GetCostOre (int.Parse (pCard.enhanceLevel));
	}

	/// <summary>
	/// Level 0 or below costs a flat 150 shards; otherwise the cost is level * upRateShard, so
	/// level 2 gives 2000.
	/// </summary>
	private long GetCostShard(int pLvl){
		if(pLvl <= 0){
			return 150;
		}
		long res = 0;
		res = pLvl * upRateShard;
		return res;
	}

	/// <summary>
	/// Level 0 or below costs a flat 1000 ore; otherwise the cost is level * upRateOre, so level 2
	/// gives 14000.
	/// </summary>
	private long GetCostOre(int pLvl){
		if(pLvl <= 0){
			return 1000;
		}
		long res = 0;
		res = pLvl * upRateOre;
		return res;
	}

	/// <summary>
	/// The filter screen always starts from listItems_real; its result becomes listItems and is
	/// rebuilt into the adaptor.
	/// </summary>
	public void Show_SortScreen(){
		FMessageBox.mb.ShowFilterScene(this.passCanvas.gameObject, listItems_real, (List<FCard> datz) => {
			this.listItems = datz;
			mAdaptor.RefreshCards();
			AddNewCardData(listItems);
		});
	}
}
