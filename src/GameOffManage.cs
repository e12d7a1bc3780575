/*
 * Routes server JSON replies that report maintenance, an error, a forced update or an invalid user
 * to the matching scene. Before each scene switch it stores the message text in static fields on
 * PlayerStatus or _ErrorScene. Other components reach it through the static gamemanage reference,
 * which the first instance to run Start sets. It depends on a SwitchScene component on the same
 * GameObject.
 */
using UnityEngine;
using LitJson;

public class GameOffManage : MonoBehaviour {
	public static GameOffManage gamemanage;
	SwitchScene switchScene;
	
	// Use this for initialization
	void  Start (){
		switchScene = GetComponent<SwitchScene>();

		// Only the first instance claims the static reference and later instances leave it
		// unchanged, so callers that run before any Start see null.
		if(gamemanage == null){ gamemanage = this; }
	}
	
	
	/// <summary>
	/// Keys are checked in a fixed priority of isMaintenance, isError, isUpdate, then error, and
	/// only the first one present is acted on. For example, {"isError":1,"error":"invaild_user"}
	/// opens the error scene and does not log out. Parse or lookup exceptions are caught and only
	/// logged with the raw text, so the player sees nothing.
	/// </summary>
	public void OnLoginInvaild(string pJson) {
		JsonData jsonData = null;
		try {
			jsonData = JsonMapper.ToObject(pJson);

			if(FMessageBox.mb.JsonDataContainsKey(jsonData, "isMaintenance")) {
				string isMaintenance = jsonData["isMaintenance"].ToString();
				string msgMaintenance = string.Empty;
				if(FMessageBox.mb.JsonDataContainsKey(jsonData, "msg")) {
					msgMaintenance = jsonData["msg"].ToString();
				}

				Debug.Log("GM: isMaintenance: " + isMaintenance);
				OnMaintanence(msgMaintenance);
			}else if(FMessageBox.mb.JsonDataContainsKey(jsonData, "isError")) {
				string isError = jsonData["isError"].ToString();
				string msgError = string.Empty;
				if(FMessageBox.mb.JsonDataContainsKey(jsonData, "msg")) {
					msgError = jsonData["msg"].ToString();
				}

				Debug.Log("GM: isError: " + isError);
				OnError(msgError);
			}else if(FMessageBox.mb.JsonDataContainsKey(jsonData, "isUpdate")) {
				string isUpdate = jsonData["isUpdate"].ToString();
				string msgUpdate = string.Empty;
				string URLUpdate = string.Empty;
				string Titleypdate = string.Empty;
				// Unlike the branches above, msg, url and title are read here without a key check
				// first.
				msgUpdate = jsonData["msg"].ToString();
				URLUpdate = jsonData["url"].ToString();
				Titleypdate = jsonData["title"].ToString();
				Debug.Log("GM: isUpdate: " + isUpdate);
				OnUpdate(msgUpdate, URLUpdate, Titleypdate);
			} else if(FMessageBox.mb.JsonDataContainsKey(jsonData, "error")) {
				string pError = jsonData["error"].ToString();


				// Only this exact value triggers a logout, and other error values are ignored.
				if(pError == "invaild_user") {
					LogOut();
					Debug.Log("GM: OnLoginInvaild");
				}
			}
		} catch (System.Exception e){
			Debug.Log("error: " + e);
			Debug.Log("json: " + pJson);
		}

	}

	public void OnUpdate(string pMsg, string pUrl, string pTitle) {
		// The update scene gets these values only through static PlayerStatus fields, so they must
		// be set before OpenScene.
		PlayerStatus.mTITLE = pTitle;
		PlayerStatus.mMSG = pMsg;
		PlayerStatus.mURL = pUrl;
		switchScene.OpenScene("sceneUpdate");
	}

	public void OnError(string pMsg) {
		_ErrorScene.ErrorSceneMsg = pMsg;
		switchScene.OpenScene("sceneError");
	}

	public void OnMaintanence(string pMsg) {
		
		// Messages under 5 characters are replaced with the default text, and that includes the
		// empty string used when msg is absent.
		if(pMsg.Length < 5) {
			pMsg = "We are performing scheduled maintenance. We should be back online shortly.";
		}
		PlayerStatus.MANINTENANCE_MSG = pMsg;

		Debug.Log("GM: OnMaintanence");
		switchScene.OpenScene("sceneMaintenance");
	}

	public void OnHostError() {
		string body = "Server is currently down or maintenance, make sure you have working internet connection.";
		// The message box is parented to an active Canvas found in the scene, and if there is none
		// the method returns without showing anything.
		Canvas pCanvas = FindObjectOfType(typeof(Canvas)) as Canvas;
		GameObject pCanvasObect = pCanvas == null ? null : pCanvas.gameObject;
		if(pCanvasObect == null){ return; }
		FMessageBox.mb.Show_MessageBoxInfo("Host Error" ,body,pCanvasObect, null);
	}

	public void LogOut() {
		// Writes "none" and "0" placeholders into every login field, and UserCreatePlayer.Start
		// treats a "none" name as no stored name.
		FastDataManager.fastData.saveDataLogin("none" , "none", "0" , "0" , "none");
		switchScene.OpenScene("sceneLogin");
	}
	
}
