/*
 * Loads the player's gem count and the list of gem packs from the shop server, or reuses a reply
 * held in the static mDataOld, then fills the gem label and builds one clone of itemDesign per
 * pack under scrollView. Clicking a pack asks for confirmation, and then DoBuyGemPacks posts the
 * purchase. On success the new gem total is shown and the returned cards go to an FSummon instance
 * built from FMessageBox.mb.SceneSummon. Error replies are routed by their "error" string to the
 * login handler, the host-error handler or a message box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using System;

public class _GemBuy : MonoBehaviour {
	public GameObject passCanvas;
	public GameObject scrollView;
	public GameObject itemDesign;
	SwitchScene switchScene;
	public TMPro.TextMeshProUGUI textCurrentGems;
	int packNumber;
	/// <summary>
	/// The gem count is kept as the text the server sent. It shows "0" until the first reply is
	/// displayed.
	/// </summary>
	string gems = "0";
	string gem_title = "<color=yellow> GEMS:</color> ";
	/// <summary>
	/// Holds the pack tiles made by ProcessPack, so the next rebuild can destroy them.
	/// </summary>
	List<GameObject> arrayObjects = new List<GameObject>();
	/// <summary>
	/// Holds the last success reply until LoadDataOld has shown it, then is cleared, so each visit
	/// asks the server again.
	/// </summary>
	public static JsonData mDataOld = null;

    void Start() {
		switchScene = GetComponent<SwitchScene>();
        // The template stays hidden, so only its clones appear in the list.
        itemDesign.SetActive ( false );
        GetHomeData ();
        // When a request is started, this runs before the reply arrives and shows the starting
        // "0". On the cached path, LoadDataOld has already set the label.
        UpdateUiTexts ();
     }

    void UpdateUiTexts()
	{
		textCurrentGems.text = gem_title + gems;
	}

	public void GetHomeData() {
		// mDataOld is static, so it outlives this component. It is only set by a success reply and
		// is cleared once shown, so a reply is reused at most once.
		if ( mDataOld == null ) {
			StartCoroutine (DoGetHomeData ());
		} else {
			LoadDataOld ();
		}
	}

	IEnumerator DoGetHomeData() {
		const string host = "/secure_api/shop/gems/v1/viewpack.php";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm ();
		form.AddField ("userid", uid);
		form.AddField ("token", token);
		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		// Waits until the request finishes or hits the timeout. The spinner is removed in either
		// case.
		yield return www.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string responseText = www.downloadHandler.text;
			JsonData mData = null;
			try {
				mData = JsonMapper.ToObject ( responseText );
				// A reply without an "error" key leads to no branch below, so no tiles or message
				// appear.
				if (FMessageBox.mb.JsonDataContainsKey (mData, "error")) {
					string result = (string)mData ["error"];
					string s_control;
					switch ( result ) {
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild ( responseText );
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo ("Error", "Invaild Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						// A server_error reply brings its own title and text. When s_control is
						// "1", closing the box sends the player to sceneHome.
						string s_title = mData["s_title"].ToString();
						string s_text = mData["s_text"].ToString();
						s_control = mData["s_control"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo (s_title, s_text, passCanvas, (string a) => {
							if ( s_control.Equals("1") ) {
								switchScene.OpenScene ("sceneHome");
							}
						});
						break;
					case "success":
						// The reply is cached first because LoadDataOld reads it from mDataOld,
						// not from a parameter.
						mDataOld = mData;
						LoadDataOld ();
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error", "There was problem with this request, try again!", passCanvas, (string a) => {
							switchScene.OpenScene ("sceneHome");
						});
						break;
					}
				}
			} catch (Exception ex) {
				// This catches any exception: a JSON parse failure, a missing key, or a non-string
				// "error" value that fails the cast. The generic host error is shown and closing
				// it returns home.
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
					DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
						switchScene.OpenScene ("sceneHome");
					});
				Debug.Log ("expection: " + ex.ToString ());
			}
		}
	}

	void LoadDataOld() {
		JsonData mData = mDataOld;
		// A success reply carries the balance under "gem" and the pack array under "pack".
		gems = mData["gem"].ToString();
		UpdateUiTexts ();
		JsonData pack = mData["pack"];
		ProcessPack ( pack );
		// Clearing the cache makes the next GetHomeData ask the server again.
		mDataOld = null;
	}

	void ProcessPack(JsonData mData) {
		// Tiles from an earlier load are destroyed before rebuilding, so repeated loads do not
		// stack duplicates.
		foreach(GameObject ob in arrayObjects ) {
			Destroy(ob);
		}
		arrayObjects.Clear();
		// Each pack entry has to provide packid, packname, packinfo, price, t and img, because
		// each is read with ToString.
		for( int i = 0; i < mData.Count; i++ ) {
			string packid = mData[i]["packid"].ToString();
			string packname = mData[i]["packname"].ToString();
			string packinfo = mData[i]["packinfo"].ToString();
			string price = mData[i]["price"].ToString();
			string type = mData[i]["t"].ToString();
			string eImage = mData[i]["img"].ToString();
			GameObject tmpItem = Instantiate( itemDesign );
			tmpItem.SetActive(true);
			//Txt
			TMPro.TextMeshProUGUI imageInfo = tmpItem.transform.Find ("textInfo").GetComponent<TMPro.TextMeshProUGUI> ();
			TMPro.TextMeshProUGUI imageTitle = tmpItem.transform.Find ("textTitle").GetComponent<TMPro.TextMeshProUGUI> ();
			TMPro.TextMeshProUGUI imagePrice = tmpItem.transform.Find ("textPrice").GetComponent<TMPro.TextMeshProUGUI> ();
			Image ibac = tmpItem.GetComponent<Image> ();
			Button tB = tmpItem.GetComponent<Button> ();
			// The "img" field is turned into a sprite by getBase64Image. When that returns null,
			// the clone keeps the template's sprite.
			Sprite nSprite = FMessageBox.mb.getBase64Image (eImage);
			if (nSprite != null ) {
				ibac.sprite = nSprite;
			}
			imageInfo.text = packinfo;
			imageTitle.text = packname;
			imagePrice.text = price;
			// Runtime listeners are removed so that the button only buys this tile's pack.
			tB.onClick.RemoveAllListeners ();
			// packid is a local declared inside the loop body, so each lambda captures its own
			// pack's id.
			tB.onClick.AddListener (() => {WarnBuyPack (packid);});
			// Passing false for worldPositionStays lets the scroll view's layout place the tile.
			tmpItem.transform.SetParent ( scrollView.transform, false );
			arrayObjects.Add( tmpItem );
		}
	}

	/// <summary>
	/// Confirming starts the purchase coroutine. The cancel callback is null, so cancelling does
	/// nothing.
	/// </summary>
	void WarnBuyPack(string packid) {
		FMessageBox.mb.Show_ConfirmMessageBox ("Confirm", "Are you sure you want to buy this pack?",
		                                       passCanvas, (string a) => {
			StartCoroutine (DoBuyGemPacks (packid ) );
		}, null);
	}
	
	public IEnumerator DoBuyGemPacks (string packid ) {
		const string errorInvaildUser = "invaild_user";
		const string errorNoAccess = "no_access";
		const string successSuccess = "success";
		const string errorServer = "server_error";
		string uid =  "" + FastDataManager.fastData.USERGAMEID ;
		string token = FastDataManager.fastData.SESSION;
		const string host = "/secure_api/shop/gems/v1/buy.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm ();
		form.AddField ("userid", uid);
		form.AddField ("token", token);
		form.AddField ("packid", packid);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		// This request allows ten seconds more than the shared PlayerStatus.TIMEOUT.
		www.timeout = PlayerStatus.TIMEOUT + 10;
		yield return www.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);
		JsonData mData = null;
		if ( www.isError ) {
			GameOffManage.gamemanage.OnHostError ();
		}
		try {
			mData = JsonMapper.ToObject ( www.downloadHandler.text );
			if (FMessageBox.mb.JsonDataContainsKey (mData, "error")) {
				string result = (string)mData ["error"];
				if (result == errorInvaildUser ) {
					GameOffManage.gamemanage.OnLoginInvaild (www.downloadHandler.text);
				} else if ( result == errorServer ) {
					string s_title = mData["s_title"].ToString();
					string s_text = mData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo (s_title, s_text, passCanvas, null);
				} else if (result == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody,
						passCanvas, null);
				} else if (result == successSuccess ) {
					UnityEngine.Debug.Log ("success");
					// On success, "gem" holds the new balance and "pack" holds the drawn cards,
					// each with a card_path.
					gems = mData ["gem"].ToString ();
					JsonData cards = mData ["pack"];
					UpdateUiTexts ();
					processArrayCards (cards);
					UpdateUiTexts ();
				} else {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody,
						passCanvas, null);
				}
			}
		} catch ( Exception ex ) {
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
				DataErrors.dataError.ErrorHostBody, passCanvas, null);
			Debug.Log ("failed to parse json: " + ex.ToString ());
		}
	}

	/// <summary>
	/// Collects each card's card_path in server order and gives the list to a new summon scene
	/// parented to passCanvas. mStart is called before the scene is parented.
	/// </summary>
	void processArrayCards(JsonData mData) {
		UpdateUiTexts();
		int cards_count = mData.Count;
		List<string> Os_cards = new List<string> ();
		for (int i = 0; i < cards_count; i++) {
			string card_path = mData [i] ["card_path"].ToString ();
			string is_new = mData [i] ["is_new"].ToString ();
			Os_cards.Add (card_path);
		}
		GameObject ob_summon = Instantiate (FMessageBox.mb.SceneSummon);
		FSummon summon = ob_summon.GetComponent<FSummon> ();
		summon.mStart (Os_cards, null);
		ob_summon.transform.SetParent (passCanvas.transform, false);
	}
}
