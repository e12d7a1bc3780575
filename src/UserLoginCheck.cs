/*
 * Drives the startup screen. Start checks the required references, plays the background tweens,
 * fetches the server config and registers the purchase ids. The config reply sets the shared host,
 * chat server and updates URL, then CheckUser looks up the stored session. With a session,
 * DoVerify asks the server to confirm it, and processVerifyData routes to an update, to character
 * select, or to the panel with Continue and Logout. Without a session, or after any verify error,
 * the panel offers Login and Guest instead. Each request shows a spinner on passCanvasObject, and
 * both the success and failure paths end it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using System.Collections;
using UniRx;
using LitJson;
using System.Collections.Generic;

public class UserLoginCheck : MonoBehaviour {
	public Transform passCanvasObject;

	public GameObject loginScreen;
	public TextMeshProUGUI textLoggedAs;
	public Button btnLogin;
	public Button btnGuest;
	public Button btnContinue;
	public Button btnLoginOut;

	private SwitchScene switchScene;

	public GameObject pBgContainer;
	/// <summary>
	/// Stays empty until a successful verify reply supplies data_url. GoUpdate ignores it while it
	/// is shorter than 3 characters.
	/// </summary>
	string UPDATE_URL = string.Empty;

	// Use this for initialization
	void Start () {
		if(loginScreen == null){
			throw new System.Exception("loginScreen can't be null");
		}
		if(textLoggedAs == null){
			throw new System.Exception("textLoggedAs can't be null");
		}
		if(btnLogin == null){
			throw new System.Exception("btnLogin can't be null");
		}
		if(btnContinue == null){
			throw new System.Exception("btnContinue can't be null");
		}
		if(btnGuest == null){
			throw new System.Exception("btnGuest can't be null");
		}
		if(passCanvasObject == null){
			throw new System.Exception("Please pass a canvas object");
		}
		switchScene = this.GetComponent<SwitchScene> ();
		// The panel stays hidden until CheckUser or the verify reply decides which buttons to
		// show.
		loginScreen.SetActive (false);
		StartAnimations ();
		// Config must come first because it replaces FastLinks HOST, which DoVerify later builds
		// its URL from. It also calls CheckUser itself on success.
		GetServerConfig ();
		IntInApp ();
	}

	void StartAnimations(){
		Image img1 = pBgContainer.transform.Find ("logo").GetComponent<Image> ();
		// A 0.001 second fade acts as an instant set to full opacity before the 3 second grow from
		// 0.3 to full scale.
		img1.DOFade (1f, 0.001f);
		img1.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		img1.transform.DOScale(1f, 3f).OnComplete (delegate {
			
		});
		Image img2 = pBgContainer.transform.Find ("char3").GetComponent<Image> ();
		// Starts transparent, then fades in over 2 seconds.
		img2.DOFade (0f, 0.001f);
		img2.DOFade (1f, 2f);
		Sequence sq = DOTween.Sequence ();
		sq.Append (img2.transform.DOScale (1.03f, 5f));
		sq.Append (img2.transform.DOScale (1f, 5f));
		// A loop count of -1 repeats the 10 second grow-and-return cycle forever, alternating
		// direction on each pass.
		sq.SetLoops (-1, LoopType.Yoyo);

		Image img3 = pBgContainer.transform.Find ("char4").GetComponent<Image> ();
		img3.DOFade (0f, 0.001f);
		img3.DOFade (1f, 2f);
		Sequence sq2 = DOTween.Sequence ();
		// Mirrors the char3 loop but shrinks to 0.97, so one image grows while the other shrinks.
		sq2.Append (img3.transform.DOScale (0.97f, 5f));
		sq2.Append (img3.transform.DOScale (1f, 5f));
		sq2.SetLoops (-1, LoopType.Yoyo);
	}

	void CheckUser(){
		// Loads the stored login data first. A SESSION equal to the text none means no saved
		// session, so the Login and Guest buttons are offered.
		FastDataManager.fastData.loadLoginData ();
		if (FastDataManager.fastData.SESSION != "none") {
			UserVerify ();
		} else {
			// show login screen
			textLoggedAs.text = "Not logged in";
			loginScreen.SetActive (true);
			btnLogin.gameObject.SetActive (true);
			btnContinue.gameObject.SetActive (false);
			btnLoginOut.gameObject.SetActive (false);
			btnGuest.gameObject.SetActive (true);
		}
	}
		
	public void GetServerConfig(){
		string url_txt = "https://evmenex.com/game1/secure_api/server/gameconfig.php";
		url_txt = FastLinks.fastLink.HOST;
		string passPlatform = "android";
		// The platform value defaults to android, so every platform other than IPhonePlayer sends
		// android. For example, an iPhone build requests HOST?device_type=iphone.
		if (Application.platform == RuntimePlatform.Android) {
			passPlatform = "android";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			passPlatform = "iphone";
		}
		string url_txt_host = url_txt + "?device_type=" + passPlatform;

		GameObject ob_spinner = 
			FMessageBox.mb.ShowSpinner (this.passCanvasObject.gameObject);

		// ObservableWWW runs the GET. The first callback receives the body text and the second the
		// failure, and both end the spinner before anything else.
		ObservableWWW.Get (url_txt_host).Subscribe (dx => {
			FMessageBox.mb.EndSpinner(ob_spinner);
			Debug.Log ("success: " + dx);
			string s1 = dx;
			JsonData jData1 = null;
			try {
				jData1 = JsonMapper.ToObject (s1);
				// The code handles a parsed reply that holds the key error. The value no_access
				// shows a message and stops, and any other value goes on to read the config fields
				// below.
				if (FMessageBox.mb.JsonDataContainsKey (jData1, "error")) {
					string error_data = (string)jData1 ["error"];
					if (error_data == "no_access") {
						FMessageBox.mb.Show_MessageBoxInfo ("No Access", "Please exit the game and try again", passCanvasObject.gameObject, null);
						return;
					}
					// A missing key or a non-string value throws here, which lands in the catch
					// below and shows the host error box.
					string tempHost = (string)jData1 ["serverHost"];
					string tempGameVersion = (string)jData1 ["gameVersion"];
					string update_url = (string)jData1 ["update_url"];
					string server_cs = jData1 ["cs"].ToString();
					PlayerStatus.chat_server = server_cs;

					PlayerStatus.UPDATES_URL = update_url;

					// HOST must be replaced before CheckUser, because the verify request built
					// next uses this server host.
					FastLinks.fastLink.HOST = tempHost;
					CheckUser();
				} else {
					// A reply without an error key is shown as a host failure.
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
						DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
				}
			} catch (System.Exception exception) {
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
					DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
				Debug.Log ("expection: " + exception.ToString());
			}
		}, ex => {
			FMessageBox.mb.EndSpinner(ob_spinner);
			Debug.Log ("error: " + ex);
			GameOffManage.gamemanage.OnHostError();
			// Each Retry press calls GetServerConfig again, which shows a new spinner and sends a
			// new request.
			FMessageBox.mb.Show_ConfirmMessageBox("Error", ex + ", Retry?",passCanvasObject.gameObject, 
				delegate(string xd){
					GetServerConfig();
				}, null);
		});



	}

	/// <summary>
	/// Registers 46 product ids: eight Android gem packs, the same eight with an iphone_ prefix,
	/// eleven growth, daily, weekly, monthly and unlimited packs, and nineteen value packs.
	/// </summary>
	void IntInApp(){
		List<string> itemList = new List<string> ();
		itemList.Add ("gems100");
		itemList.Add ("gems300");
		itemList.Add ("gems700");
		itemList.Add ("gems1900");
		itemList.Add ("gems3800");
		itemList.Add ("gems4500");

		itemList.Add ("gems9000");
		itemList.Add ("gems13000");


		//apple
		itemList.Add ("iphone_gems100");
		itemList.Add ("iphone_gems300");
		itemList.Add ("iphone_gems700");
		itemList.Add ("iphone_gems1900");
		itemList.Add ("iphone_gems3800");
		itemList.Add ("iphone_gems4500");

		itemList.Add ("iphone_gems9000");
		itemList.Add ("iphone_gems13000");


		itemList.Add ("growthpack1");
		itemList.Add ("growthpack2");
		itemList.Add ("growthpack3");
		itemList.Add ("dailypack1");
		itemList.Add ("dailypack2");
		itemList.Add ("dailypack3");

		itemList.Add ("weeklypack1");
		itemList.Add ("weeklypack2");
		itemList.Add ("monthlypack1");
		itemList.Add ("monthlypack2");
		itemList.Add ("unlimitedpack1");
		int indexX = 0;
		for (int i = 0; i < 19; i++) {
			// Incrementing before use makes the names run from valuepack1 to valuepack19 rather
			// than starting at 0.
			indexX++;
			itemList.Add ("valuepack" + indexX);
		}

		FMessageBox.mb.SetUpInappPurchase (itemList);
	}
	public void QuitGame(){
		Application.Quit ();
	}
	#region
	// ------------------- verify user
	public void UserVerify(){
		// Runs as a coroutine so the scene keeps updating while the request is in flight.
		StartCoroutine (DoVerify ());
	}
	IEnumerator DoVerify(){
		string host = "/secure_api/auth/verify.php?";
		string pf = "android";
		if (Application.platform == RuntimePlatform.Android) {
			pf = "android";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			pf = "iphone";
		}
		int gv = PlayerStatus.game_version;
		// Example: HOST +
		// /secure_api/auth/verify.php?userid=<USERGAMEID>&token=<SESSION>&pf=android&gameversion=<game_version>.
		string pUrl = FastLinks.fastLink.HOST + host + 
			"userid=" + FastDataManager.fastData.USERGAMEID + "&token=" + FastDataManager.fastData.SESSION + "&pf=" + pf + "&gameversion="+gv;
		GameObject ob_spinner = 
			FMessageBox.mb.ShowSpinner (this.passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Get (pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send ();
		FMessageBox.mb.EndSpinner(ob_spinner);
		// Failures reported by isError go to the shared host error handler. Otherwise the body
		// text is parsed by processVerifyData.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			string responseText = www1.downloadHandler.text;
			processVerifyData(responseText);
		}
	}
	public void showLoginScreen(){
		switchScene.OpenScene ("sceneLogin");
	}

	// -------
	public void GoUpdate(){
		// Does nothing until a verify reply has stored a URL of at least 3 characters.
		if (UPDATE_URL.Length < 3) {
			return;
		}
		Application.OpenURL(string.Empty + UPDATE_URL);
	}
	private void processVerifyData(string pJsonData){
		string invaild_user = "invaild_user";
		string none_access = "no_access";
		string success = "success";
		JsonData jData1 = null;
		try {
			jData1 = JsonMapper.ToObject (pJsonData);
			// Every error value, whether invaild_user, no_access or any other, ends in the same
			// panel state: Not logged in, Login and Guest shown, Continue and Logout hidden.
			if (FMessageBox.mb.JsonDataContainsKey (jData1, "error")) {
				string error_data = (string)jData1 ["error"];
				if (error_data == invaild_user) {
						// show login screen
						textLoggedAs.text = "Not logged in";
						loginScreen.SetActive (true);
						btnLogin.gameObject.SetActive (true);
						btnContinue.gameObject.SetActive (false);
						btnLoginOut.gameObject.SetActive (false);
						btnGuest.gameObject.SetActive (true);
						return;
				}
				if (error_data == none_access) {

						// show login screen
						textLoggedAs.text = "Not logged in";
						loginScreen.SetActive (true);
						btnLogin.gameObject.SetActive (true);
						btnContinue.gameObject.SetActive (false);
						btnLoginOut.gameObject.SetActive (false);
						btnGuest.gameObject.SetActive (true);
						return;

				}
				// show login screen
						textLoggedAs.text = "Not logged in";
						loginScreen.SetActive (true);
						btnLogin.gameObject.SetActive (true);
						btnContinue.gameObject.SetActive (false);
						btnLoginOut.gameObject.SetActive (false);
						btnGuest.gameObject.SetActive (true);
			} else if (FMessageBox.mb.JsonDataContainsKey (jData1, "success")) {
				string verify_success = (string)jData1 ["success"];
				if (verify_success == success) {
					string data_update_text = string.Empty + jData1 ["data_url"];
					UPDATE_URL = data_update_text;
					// int.Parse throws on a non-numeric var, which falls to the catch and shows
					// the host error box.
					int data_update_num = int.Parse( jData1 ["var"].ToString () );
					string data_update_explain = string.Empty + jData1 ["data_text"];
					string data_update_title = string.Empty + jData1 ["data_title"];
					// When the server version is newer, the update scene shows the title and text.
					if (data_update_num > PlayerStatus.game_version) {
						// Texts shorter than 3 characters are replaced, so an empty data_text
						// becomes New update and an empty data_title becomes Update.
						if (data_update_explain.Length < 3) {
							data_update_explain = "New update";
						}
						if (data_update_title.Length < 3) {
							data_update_title = "Update";
						}
						// Example: var 12 with game_version 11 routes to the update flow with
						// data_url. With var 11 the check fails and the reply goes to
						// processSuccessData.
						GameOffManage.gamemanage.OnUpdate (data_update_explain, UPDATE_URL, data_update_title);
						return;
					}
					processSuccessData (jData1);
					return;
				}
				// A success key holding any value other than success is shown as a host failure.
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
					DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
			} else {
				// A reply with neither key passes its raw text to the shared invalid-login
				// handler.
				GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
			}
		} catch (System.Exception exception) {
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
				DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
			Debug.Log ("expection: " + exception.ToString());
		}
	}
	private void processSuccessData(JsonData pData){
		string user_element = (string)pData ["userElement"];
		string user_name = (string)pData ["userName"];

		int un = 0;
		// userElement must parse as a nonzero integer to stay on this screen. Text that does not
		// parse counts as 0 and, like 0, opens character select.
		if (int.TryParse (user_element, out un)) {
		} else {
			un = 0;
		}
		if (un == 0) {
			switchScene.OpenScene ("sceneCharacterSelect");
			return;
		}

		loginScreen.SetActive (true);
		btnContinue.gameObject.SetActive (true);
		btnLoginOut.gameObject.SetActive (true);
		// The Guest button's visibility is left as it was.
		btnLogin.gameObject.SetActive (false);

		string tName = FastDataManager.fastData.PLAYERNAME;
		// Name fallback: a PLAYERNAME of none reads the xname preference instead. A result under 3
		// characters, such as Al or empty, shows guest.
		if (tName.Equals ("none")) {
			tName = PlayerPrefs.GetString ("xname", string.Empty);
		}
		if (tName.Length < 3) {
			tName = "guest";
		}
		textLoggedAs.text = "Logged in as " + tName ;

	}
	public void userHome(){
		// This is the Continue path, which opens the data loading scene.
		switchScene.OpenScene ("sceneLoadData");
	}
	#endregion
}
