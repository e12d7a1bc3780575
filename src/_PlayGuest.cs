/*
 * Logs in as a guest using the device's unique identifier. LoginGuest rejects an identifier under
 * 5 characters, picks the platform name and starts DoGuestLogin, which posts the id, platform and
 * game version. processData reads the reply's error key: server_error, account_banned,
 * account_deleted and invaild_login show messages, while the value success hands the reply to
 * processSuccessData. That step saves the token, ids, name, element, gender and rep card, then
 * opens character select or the data loading scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using System.Collections;

public class _PlayGuest : MonoBehaviour {
	

	public Transform passCanvasObject;

	private SwitchScene switchScene;
	// Use this for initialization
	void Start () {

		if(passCanvasObject == null){
			throw new System.Exception("Please pass a canvas object");
		}

		switchScene = this.GetComponent<SwitchScene> ();
	}

	public void LoginGuest(){
		string device_id = SystemInfo.deviceUniqueIdentifier;
		// An identifier shorter than 5 characters is refused, with a prompt to register instead.
		if(device_id.Length < 5){
			FMessageBox.mb.Show_MessageBoxInfo (
				"Failed", "Unable to login as guest, please register and login", passCanvasObject.gameObject, null);
			return;
		}
		string passPlatform = "android";
		// android is the default, so every platform except IPhonePlayer sends android.
		if (Application.platform == RuntimePlatform.Android) {
			passPlatform = "android";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			passPlatform = "iphone";
		}
		StartCoroutine( DoGuestLogin (device_id, passPlatform) );
	}
	IEnumerator DoGuestLogin(string pId, string passPaltform){
		string host = "/secure_api/auth/authguest.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField ("device_id", pId);
		form.AddField ("pf", string.Empty + passPaltform);
		// game_version is sent as text through string concatenation.
		form.AddField ("gameversion", string.Empty + PlayerStatus.game_version);

		GameObject ob_spinner = 
			FMessageBox.mb.ShowSpinner (this.passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Post (pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send ();
		FMessageBox.mb.EndSpinner(ob_spinner);
		// Failures reported by isError go to OnHostError. Any returned body is parsed.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			string pJsonData = www1.downloadHandler.text;
			processData (pJsonData);
		}
	}

	void processData(string pJsonData){
		string account_banned = "account_banned";
		string account_deleted = "account_deleted";
		string invalid_login = "invaild_login";
		string none_access = "no_access";
		string loginsuccess = "success";
		string server_error = "server_error";

		JsonData jData1 = null;
		try{
			jData1 = JsonMapper.ToObject (pJsonData);
			// The outcome travels in the error key, and its value success is the login path.
			if (FMessageBox.mb.JsonDataContainsKey (jData1, "error")) {
				string error_data = (string)jData1 ["error"];
				// server_error takes its title and body from s_title and s_text in the reply.
				if (error_data == server_error) {
					string s_title = jData1 ["s_title"].ToString();
					string s_body = jData1 ["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo (s_title, s_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == (account_banned)) {
					string err_title = "Account Banned";
					string err_body = "This account is banned";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}
				if (error_data == (account_deleted)) {
					string err_title = "Account Deleted";
					string err_body = "This account is deleted";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}
				if (error_data == (invalid_login)) {
					string err_title = "Wrong Login";
					string err_body = "Invaild login details, please try again!";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}if (error_data == (loginsuccess)) {

					processSuccessData(jData1);
					return;
				}

				// no_access and any unlisted value show the shared host error box.
				if(error_data == none_access){
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
						DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
					return;
				}
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
					DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
			}else{
				// A reply without an error key passes its raw text to the shared invalid-login
				// handler.
				GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
			}

		}catch(System.Exception exception){
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
				DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
			Debug.Log("expection: " + exception.ToString());
		}
	}


	void processSuccessData (JsonData pData){
		// A missing key or a non-string value throws before anything is saved, and the caller's
		// catch shows the host error box.
		string userToken = (string)( pData ["userToken"] );
		string userGameId = (string)( pData ["userGameId"] );
		string userGameName = (string)( pData ["userGameName"] );
		string userElement = (string)( pData ["userElement"] );
		string userGender = (string)( pData ["userGender"] );
		string rep_card = (string)( pData ["rep_card"] );
		FastDataManager.fastData.SetRepCard (rep_card);
		Debug.Log ("rep card is set");
		FastDataManager.fastData.saveDataLogin(userToken, userGameName, userElement, userGameId, userGender);
		Debug.Log ("Load scenes");
		int un = 0;
		// A userElement that does not parse counts as 0. A value of 0 opens character select, and
		// any other number opens the data loading scene.
		if (int.TryParse (userElement, out un)) {

		} else {
			un = 0;
		}

		if(un == 0){
			this.switchScene.OpenScene("sceneCharacterSelect");
			return;
		}

		this.switchScene.OpenScene("sceneLoadData");

	}

}
