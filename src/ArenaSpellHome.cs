/*
 * Runs the arena spell inventory tab. Show fades the panel in, resets sell mode and posts a
 * request for the player's spells. The reply fills arrayObjects, the slot counter and the add-slot
 * button, and the spells are then passed to mAdaptor as list items. Clicking a spell opens an info
 * popup with an upgrade button in normal mode; in sell mode it only refreshes the mithril total.
 * Selling and buying slots each ask for confirmation, post to the server and, on a "success"
 * reply, update local state instead of reloading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.Linq;
using DG.Tweening;

public class ArenaSpellHome : MonoBehaviour {
	/// <summary>
	/// Spells from the last load, kept in server order; every list rebuild and every local removal
	/// after a sale works from this list.
	/// </summary>
	private System.Collections.Generic.List<ArenaSpell> arrayObjects = new System.Collections.Generic.List<ArenaSpell>();
	private JsonData mData;
	private ArenaHome arenaHome;

	public GameObject passCanvas;
	public GameObject sceneSpells;


	public GameObject viewSpell;

	public GameObject sellPopUp;
	public TMPro.TextMeshProUGUI textSellGain;
	public TMPro.TextMeshProUGUI textSellBtnText;

	/// <summary>
	/// Looked up in Start; every error path that returns to the home scene goes through it.
	/// </summary>
	SwitchScene switchScene;
    public Sprite defaultSpellImage;


    public ASpellsAdaptor mAdaptor;

	public TMPro.TextMeshProUGUI textSlots;
    public Button btnAdd;

	/// <summary>
	/// Spell count shown on the left of the "Spells x/y" label; DoGetData sets it and DoSellSpell
	/// lowers it by one per sold spell.
	/// </summary>
	int current_spell;
	/// <summary>
	/// Right side of the slot label, taken from the server's current slot count rather than its
	/// slot ceiling.
	/// </summary>
	int max_spells;


	/// <summary>
	/// Static, so it is shared by every instance; Start, Show and the cancel branch of ShowSellPop
	/// put it back to 0.
	/// </summary>
	public static int m_mode = 0; //0=normal view  mode, 1=sell mode
	/// <summary>
	/// Static selection of spells marked for sale; the total, the request ids and the local
	/// removals are all read from it.
	/// </summary>
	public static System.Collections.Generic.List<ArenaSpell> arraySell = new System.Collections.Generic.List<ArenaSpell>();



    void Start () {
		switchScene = GetComponent<SwitchScene> ();
		arenaHome = GetComponent<ArenaHome> ();

        // The add button and slot text stay hidden or blank until DoGetData has read the slot
        // numbers.
        btnAdd.gameObject.SetActive(false);
        textSlots.text = string.Empty;
		sellPopUp.SetActive (false);
		m_mode = 0;
		arraySell.Clear ();

    }
    void Update () {
	}

	/// <summary>
	/// Sums the sale value of every selected spell, e.g. two common spells at level 2 give 20 + 20
	/// and the label "(2) Mithril +40".
	/// </summary>
	public void UpdateSellText() {
		int icost = 0;
		int cost;
		foreach (ArenaSpell sp in arraySell) {
			cost = getCostSpell (sp.Rarity, sp.spellLevel);
			icost += cost;
		}
		textSellGain.text="(" + arraySell.Count + ") Mithril +" + icost;
	}


	void UpdateUiTexts() {
		textSlots.text = "Spells " + current_spell + "/" + max_spells;
	}

    public void Show () {
		arenaHome.HideAllTabs ();
		arenaHome.SetButton (5);
		// Alpha is set to 0 before activation so the panel is not drawn fully opaque before the
		// fade starts.
		sceneSpells.GetComponent<CanvasGroup>().alpha = 0;
		sceneSpells.SetActive (true);
		Juice.Instance.FadeGroup (sceneSpells.GetComponent<CanvasGroup> (), 0.3f, 1.0f, true, ()=>{
		});
		// Opening the tab always leaves sell mode and drops any earlier selection.
		m_mode = 0;
		arraySell.Clear ();
		textSellGain.text = "Select spells to sell";
		sellPopUp.SetActive (false);
		textSellBtnText.text = "Sell";
		UpdateUiTexts ();

        GetData ();
	}

	/// <summary>
	/// Toggles sell mode. Entering it clears the selection and turns the button into "Cancel".
	/// Leaving it clears the selection and rebuilds the list from arrayObjects.
	/// </summary>
	public void ShowSellPop() {
		if (m_mode == 0) {
			m_mode = 1; //sell mode
			sellPopUp.SetActive (true);
			textSellGain.text = "Select spells to sell";
			textSellBtnText.text = "Cancel";
			arraySell.Clear ();
		} else {
			m_mode = 0; //normal mode selection
			arraySell.Clear ();
			sellPopUp.SetActive (false);
			textSellBtnText.text = "Sell";
            AddNewCardData (arrayObjects);
		}
	}

    public void Hide () {
        sceneSpells.SetActive (false);
    }

	public void GetData() {
		StartCoroutine(DoGetData());
	}

	IEnumerator DoGetData() {

		// The spells, sell and slot requests all use the same form of user id plus session token.
		string  uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/spells/getspells.php";

		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www1 = UnityWebRequest.Post(pUrl,form);
		www1.timeout = PlayerStatus.TIMEOUT;
		// The spinner stays up until the request finishes or reaches PlayerStatus.TIMEOUT.
		yield return www1.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		bool isSuccss = false;
		if (www1.isError) {
			
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string results = www1.downloadHandler.text;
			JsonData jsonResults = null;
			try {
				
				jsonResults = JsonMapper.ToObject(results);
				// isSuccss becomes true only when the reply's "error" field reads "success". A
				// reply with no "error" key, or one that fails to parse, leaves it false and
				// nothing is rendered.
				if (FMessageBox.mb.JsonDataContainsKey (jsonResults, "error")) {
					
					string audiToken = (string)jsonResults ["error"];

					switch (audiToken) {
					// Any error code not matched below shows a generic message and then returns to
					// the home scene.
					default:
						FMessageBox.mb.Show_MessageBoxInfo("Error","There was problem with this request, try again!",passCanvas,(string ax)=>{
							switchScene.OpenScene("sceneHome");
						});
						break;
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (results);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo("Error","Invaild Request: please try again!",passCanvas,null);
						break;
					case "server_error":
						string title = jsonResults ["s_title"].ToString ();
						string body = jsonResults ["s_text"].ToString ();
						// When s_control is "1", closing the server's message sends the player
						// home; any other value keeps the tab open.
						string s_control = jsonResults ["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (title, body, passCanvas, (string a) => {
							if (s_control.Equals ("1")) {
								switchScene.OpenScene ("sceneHome");
							}
						});break;
					case "success":
						isSuccss = true;
						break;
					}
				}
			}
			catch(Exception ex){
				
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas,(string a)=>{
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}

			if (isSuccss) {
				
				JsonData mUserdata = jsonResults ["spells"];

				JsonData jsonSlots = jsonResults ["slot"];
				// max_b is the slot count the player has now and max_a is the most they can reach;
				// e.g. cur 20, max 50 shows "Spells n/20" and keeps the add button visible.
				string max_b = jsonSlots ["cur"].ToString ();
				string max_a = jsonSlots ["max"].ToString ();
				string curr_spell = jsonSlots ["spell_count"].ToString ();

				current_spell = int.Parse(curr_spell);
				max_spells = int.Parse(max_b);
				UpdateUiTexts ();

				int iMax = int.Parse (max_a);
				int cBefore = int.Parse (max_b);
				// The add-slot button is shown only while the current slots are below the ceiling.
				if (cBefore >= iMax) {
					btnAdd.gameObject.SetActive (false);
				} else {
					btnAdd.gameObject.SetActive (true);
				}

				RenderSpells (mUserdata);

			}
		}
	}

	/// <summary>
	/// Rebuilds arrayObjects from the JSON spell array. Each entry becomes an ArenaSpell with its
	/// row id, level, used flag and icon, then the list view is refilled.
	/// </summary>
	public void RenderSpells(JsonData mData) {

		arrayObjects.Clear ();
		FSpellInfo fSp = new FSpellInfo ();
		for (int i = 0; i < mData.Count; i++) {
			string sId = mData [i] ["id"].ToString ();
			string sSpell = mData [i] ["spell_id"].ToString ();
			string sLevel = mData [i] ["level"].ToString ();
			string sUsed = mData [i] ["used"].ToString ();

			int iLvl = int.Parse(sLevel);
			ArenaSpell sp = fSp.GetSpell (sSpell, iLvl);
			// Only the exact string "1" marks a spell as used.
			if (sUsed.Equals ("1")) {
				sp.isUsed = true;
			}
			sp.spell_uid = sId;
			sp.spellLevel = iLvl;

			sp.icon = CardManager.cardManager.getFSpellSprite (sp.SpellId);

			arrayObjects.Add (sp);

		}

		AddNewCardData (arrayObjects);

	}

	public void OnSpellClicked(ArenaSpell pArenaSe)
	{
		// In sell mode a click only refreshes the total from arraySell and never opens the info
		// popup.
		if (m_mode == 1) {
			UpdateSellText ();
			return;
		}
		//load up pop up data here
		ShowSpellInfoPopUp(pArenaSe);
	}

	void ShowSpellInfoPopUp(ArenaSpell pSpell) {
		
		GameObject mPop = viewSpell.transform.Find ("content/mPopUp").gameObject;
		mPop.SetActive (true);

		TMPro.TextMeshProUGUI fInfo = mPop.transform.Find ("textData").GetComponent<TMPro.TextMeshProUGUI> ();
		TMPro.TextMeshProUGUI fTitle = mPop.transform.Find ("textTitle").GetComponent<TMPro.TextMeshProUGUI> ();

		// Popup body is the spell info, an "Upgrade" heading, then the upgrade text on the
		// following line.
		string mStr = "";
		mStr += pSpell.SpellInfo + "";
		mStr += "\nUpgrade";
		mStr += "\n" + pSpell.SpellUpgradeInfo;

        Button btnUpgrade = viewSpell.transform.Find ("content/ButtonUpgrade").GetComponent<Button>();
        Button btnX = viewSpell.transform.Find ("content/ButtonX").GetComponent<Button>();

        // The upgrade button is hidden only when the level equals the max level exactly.
        if (pSpell.spellLevel == pSpell.spellMaxLevel) {
            btnUpgrade.gameObject.SetActive(false);
        } else {
            btnUpgrade.gameObject.SetActive(true);
        }

        // These buttons are reused for every spell. Without clearing old listeners, each opened
        // popup would add another handler, and upgrade would also fire for spells viewed earlier.
        btnUpgrade.onClick.RemoveAllListeners();
        btnX.onClick.RemoveAllListeners();

        btnUpgrade.onClick.AddListener(()=>{
            OnClickUpgrade(pSpell);
        });

        btnX.onClick.AddListener(()=>{
            CloseSpellInfoPopUp();
        });

		fInfo.text = mStr;
		fTitle.text = pSpell.SpellName;

		// Starting from scale 0 lets DOScale grow the popup to full size over 0.3 seconds;
		// OnComplete then sets the scale to exactly 1.
		viewSpell.transform.localScale = new Vector3(0,0,0);
		viewSpell.SetActive (true);
		
		viewSpell.transform.DOScale (1, 0.3f).OnComplete(()=>{
			viewSpell.transform.localScale = new Vector3(1,1,1);
		});

	}


    void OnClickUpgrade(ArenaSpell pArenaSpell)
    {
        ArenaSpellUpgrade upgrade = GetComponent<ArenaSpellUpgrade>();
        upgrade.DoShowUpgradeScene(pArenaSpell);
        CloseSpellInfoPopUp();
    }
    void CloseSpellInfoPopUp() {
		viewSpell.SetActive (false);
    }

	/// <summary>
	/// Returns the rarity's per-level rate times the level, because mBase is replaced by that
	/// product. For example rare at level 3 gives 20 × 3 = 60 and legendary at level 2 gives 60. An
	/// unrecognized rarity gives 0.
	/// </summary>
	int getCostSpell(string pRaity, int pLvl) {
		int mBase = 0;
		int mInc = 0;
		switch (pRaity) {
		case "common":
			mBase = 10;
			mInc = 10;
			break;
		case "uncommon":
			mBase = 15;
			mInc = 15;
			break;
		case "rare":
			mBase = 20;
			mInc = 20;
			break;
		case "epic":
			mBase = 25;
			mInc = 25;
			break;
		case "legendary":
			mInc = 30;
			break;
		}

		mInc *= pLvl;
		mBase = mInc;

		return mBase;
	}

	/****************************
	WEB REQUESTS
	*****************************/
	public void SellSpell() {
		//show confrim dialog
		if (arraySell.Count <= 0) {
			// An empty selection only shows a message; no request is sent.
			FMessageBox.mb.Show_MessageBoxInfo ("Error", "Please select spells to sell", passCanvas, (string ax) => {
			});
		} else {
			FMessageBox.mb.Show_ConfirmMessageBox ("Sell", "Are you sure you want to sell for mithril? this can not be undone!", passCanvas, (string ax) => {
				StartCoroutine (DoSellSpell ());
			}, null);
		}
	}
	IEnumerator DoSellSpell() {
		string  uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/spells/v1/sell.php";

		string pUrl = FastLinks.fastLink.HOST + host;

		// Each uid is written with a leading comma, so uids 7 and 9 are sent as ",7,9".
		string ids = "";
		foreach (ArenaSpell pSpell in arraySell) {
			ids += "," + pSpell.spell_uid;
		}


		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		form.AddField("id", ids);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www1 = UnityWebRequest.Post(pUrl,form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		bool isSuccss = false;
		if (www1.isError) {
			
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string results = www1.downloadHandler.text;
			JsonData jsonResults = null;
			try {
				jsonResults = JsonMapper.ToObject(results);
				if (FMessageBox.mb.JsonDataContainsKey (jsonResults, "error")) {
					string audiToken = (string)jsonResults ["error"];

					switch (audiToken) {
					default:
						FMessageBox.mb.Show_MessageBoxInfo("Error","There was problem with this request, try again!",passCanvas,(string ax)=>{
							switchScene.OpenScene("sceneHome");
						});
						break;
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (results);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo("Error","Invaild Request: please try again!",passCanvas,null);
						break;
					case "server_error":
						string title = jsonResults ["s_title"].ToString ();
						string body = jsonResults ["s_text"].ToString ();
						string s_control = jsonResults ["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (title, body, passCanvas, (string a) => {
							if (s_control.Equals ("1")) {
								switchScene.OpenScene ("sceneHome");
							}
						});break;
					case "success":
						isSuccss = true;
						break;
					}
				}
			}
			catch(Exception ex){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas,(string a)=>{
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}
			if (isSuccss) {
				CloseSpellInfoPopUp ();
				string mMsg = jsonResults ["msg"].ToString ();

				// On success the sold spells are removed locally and the count lowered, instead of
				// fetching the list again.
				foreach (ArenaSpell pSpell in arraySell) {
					RemoveSpell (pSpell.spell_uid);
					current_spell -= 1;
				}
				UpdateUiTexts ();
				arraySell.Clear ();
				textSellGain.text = "Select spells to sell";
				// The list is rebuilt from the trimmed arrayObjects, but sell mode stays on with
				// an empty selection.
				AddNewCardData (arrayObjects);

				FMessageBox.mb.Show_MessageBoxInfo ("Success", mMsg, passCanvas, null);
			}

		}
	}
	public void AddSlots() {
		//show confrim dialog
		FMessageBox.mb.Show_ConfirmMessageBox("Expand Slots","Are you sure you want to add 5 slots for 50 gems?",passCanvas,(string ax)=>{
			StartCoroutine(DoAddSlots());
		},null);
	}
	IEnumerator DoAddSlots() {
		string  uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/spells/addslots.php";

		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www1 = UnityWebRequest.Post(pUrl,form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		bool isSuccss = false;
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string results = www1.downloadHandler.text;
			JsonData jsonResults = null;
			try {
				jsonResults = JsonMapper.ToObject(results);
				if (FMessageBox.mb.JsonDataContainsKey (jsonResults, "error")) {
					string audiToken = (string)jsonResults ["error"];

					switch (audiToken) {
					default:
						FMessageBox.mb.Show_MessageBoxInfo("Error","There was problem with this request, try again!",passCanvas,(string a)=>{
							switchScene.OpenScene("sceneHome");
						});
						break;
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (results);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo("Error","Invaild Request: please try again!",passCanvas,null);
						break;
					case "server_error":
						string title = jsonResults ["s_title"].ToString ();
						string body = jsonResults ["s_text"].ToString ();
						string s_control = jsonResults ["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (title, body, passCanvas, (string a) => {
							if (s_control.Equals ("1")) {
								switchScene.OpenScene ("sceneHome");
							}
						});break;
					case "success":
						isSuccss = true;
						break;
					}
				}
			}
			catch(Exception ex){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas,(string a)=>{
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}

			if (isSuccss) {
				// Same slot rule as DoGetData, but read from the flat keys slot_cur and slot_max.
				string max_b = jsonResults ["slot_cur"].ToString ();
				string max_a = jsonResults ["slot_max"].ToString ();

				int iMax = int.Parse (max_a);
				int iCurr = int.Parse (max_b);
				max_spells = int.Parse(max_b);
				UpdateUiTexts ();
				if (iCurr >= iMax) {
					btnAdd.gameObject.SetActive (false);
				} else {
					btnAdd.gameObject.SetActive (true);
				}
				FMessageBox.mb.Show_MessageBoxInfo ("Success", "Added 5 slots", passCanvas,null);
			}
		}
	}

	/// <summary>
	/// Removes only the first spell with a matching uid; the break stops the loop right after
	/// RemoveAt.
	/// </summary>
	void RemoveSpell(string pSpell_uid) {

		for (int i = 0; i < arrayObjects.Count; ++i)
		{
			if (arrayObjects [i].spell_uid == pSpell_uid) {
				arrayObjects.RemoveAt (i);
				break;
			}
		}
	}

	/// <summary>
	/// Wraps each spell in an ASpellsData and replaces the view's content. ReloadList runs before
	/// AddData so the new items are added after the reload call.
	/// </summary>
	void AddNewCardData(System.Collections.Generic.List<ArenaSpell> pData)
	{
		System.Collections.Generic.List<object> newDataList = new System.Collections.Generic.List<object>();
		// Called on every rebuild, before the new items are created.
		FastLinks.fastLink.CleanUnusedAssets ();
        foreach (var item in pData)
		{
			ASpellsData newData = new ASpellsData();
			newData.spell = item;

			newDataList.Add(newData);
		}
			
		mAdaptor.listView.ReloadList ();
		mAdaptor.AddData(newDataList);
	}

	void RemoveItem(object pOb)
	{
		mAdaptor.RemoveItem (pOb);
	}

	void RefreshList()
	{
		mAdaptor.RefreshCards ();
	}
}
