/*
 * Runs the character-creation screen, where the element buttons store a code and show only the
 * matching highlight object. MakePlayer checks the gender and element, asks for confirmation, then
 * starts a coroutine that posts the token, user id, element, gender and name to the server. The
 * JSON reply is sorted into success, already-created or error cases. Success paths save login data
 * and open the data loading scene, while errors show message boxes on the passed canvas or go to
 * GameOffManage. mGender and mSelectedElement are shared by the setters, the validation and
 * processSuccess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI;

public class UserCreatePlayer : MonoBehaviour {
	
	public Transform passCanvasObject;

	public GameObject element_fire;
	public GameObject element_water;
	public GameObject element_wind;

	public Text textElementSelected;

	public InputField inputName;
	public GameObject ui_name;

	/// <summary>
	/// Starts at "f", which already passes the gender check in MakePlayer.
	/// </summary>
	string mGender = "f";
	/// <summary>
	/// "0" means no element has been chosen, and the setters below store "1" for wind, "2" for
	/// water and "3" for fire.
	/// </summary>
	string mSelectedElement = "0";
	
	string select_prefix = "SELECTED ELEMENT: ";

	/// <summary>
	/// Must be set to a real scene name in the inspector, because Start throws while it is still
	/// "none".
	/// </summary>
	public string mRedirectFailScene = "none";
	
	
	SwitchScene switchScene;
	
	void Start () {
		if(passCanvasObject == null) {
			throw new System.Exception("Please pass a canvas object");
		}
		
		if (mRedirectFailScene == "none") {
		    throw new System.Exception("invaild redirect scene name");
		}
		
		switchScene = GetComponent<SwitchScene>();

		// Prefixing string.Empty turns a null name into "", so Length is always defined. The name
		// field is hidden only for a stored name of 3 or more characters other than "none": "Bo"
		// shows the field and "Bob" hides it.
		string pName = string.Empty + FastDataManager.fastData.PLAYERNAME;
		if(pName.Length >= 3 && pName != "none") {
			ui_name.SetActive(false);
		} else {
			ui_name.SetActive(true);
		}
	}
	
	public void MakePlayer() {
		ArrayList a = new ArrayList();
		a.Add("m");
		a.Add("f");
		// The name is not checked on this side and is sent to the server as typed.
		string pName = inputName.text;


		if(!a.Contains(mGender)) {
			string title = "Gender";
			string msg = "Please select a gender";

			FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, delegate(string p) {

			});
			return;
		}

		// Rejects both an empty code and the unselected default "0".
		if(mSelectedElement.Length < 1 || mSelectedElement == "0") {
			string title = "Element";
			string msg = "Please select a element";

			FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, delegate(string p) {

			});
			return;
		}



		
		warnMakePlayer(mGender, mSelectedElement, pName);
	}

	/// <summary>
	/// Each element setter activates only its own highlight object and writes a coloured label
	/// using rich-text tags.
	/// </summary>
	public void setElementWind() {
		mSelectedElement = "1";
		element_fire.SetActive(false);
		element_water.SetActive(false);
		element_wind.SetActive(true);

		textElementSelected.text = select_prefix + "<color=green> WIND </color>";
	}

	public void setElementWater() {
		mSelectedElement = "2";
		element_fire.SetActive(false);
		element_water.SetActive(true);
		element_wind.SetActive(false);

		textElementSelected.text = select_prefix + "<color=aqua> WATER </color>";
	}

	public void setElementFire() {
		mSelectedElement = "3";
		element_fire.SetActive(true);
		element_water.SetActive(false);
		element_wind.SetActive(false);

		textElementSelected.text = select_prefix + "<color=orange> FIRE </color>";
	}

	


	void warnMakePlayer(string pGen, string pSelectedElement , string pName) {
		FMessageBox.mb.Show_ConfirmMessageBox("Confim","Are you sure you want to make character? \n <color=red>Note: Anything set here can't be changed later</color>", passCanvasObject.gameObject, delegate(string p) {
			// The request starts only when the confirm callback fires.
			StartCoroutine(doMake(pGen, pSelectedElement ,pName));
		}, null);
	}

	IEnumerator doMake (string pGen, string pSelectedElement ,string pName) {
		string mToken = FastDataManager.fastData.SESSION;
		// Concatenating with string.Empty converts the stored game id to a string for the form.
		string mUserid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string selectedEelement = pSelectedElement;
		string gender = pGen;

		string host = "/secure_api/auth/auth_createplayer.php?";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField("token", mToken);
		form.AddField("userid", mUserid);
		form.AddField("selected_element", pSelectedElement);
		form.AddField("gender", gender);
		form.AddField("name", pName);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		// UnityWebRequest.timeout is measured in seconds.
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		// The spinner is removed before branching, so it closes on both failure and success.
		FMessageBox.mb.EndSpinner(ob_spinner);

		// isError covers transport failures, while error replies from the server arrive as JSON
		// and are handled in processMakePlayer.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
			
		} else {

			processMakePlayer( www1.downloadHandler.text);
			
		}
	}

	/// <summary>
	/// An "error" key takes precedence over "success". "player_already_created" is handled like a
	/// success. "invaild_user" is forwarded to OnLoginInvaild, whose error branch logs out. Any
	/// exception shows the generic host message.
	/// </summary>
	void processMakePlayer(string pJsonData) {
		string errPlayerExists = "player_already_created";
		string errorInvaildUser = "invaild_user";
		string noAccess = "no_access";
		string success = "success";
		string server_error = "server_error";

		JsonData jsonMess = null;
		try {
			jsonMess = JsonMapper.ToObject(pJsonData);


			if(FMessageBox.mb.JsonDataContainsKey(jsonMess, "error")) {
				// The explicit string cast throws for a non-string value, and that case ends in
				// the catch below.
				string json_error = (string)jsonMess["error"];

				if (json_error == errPlayerExists) {
					processSuccess();
				}else if(json_error == server_error) {

					string pTitle = jsonMess["s_title"].ToString();
				    string pText = jsonMess["s_text"].ToString();

					FMessageBox.mb.Show_MessageBoxInfo(pTitle,pText,passCanvasObject.gameObject, delegate(string p) {

					});
				}else if (json_error == errorInvaildUser) {
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}else if (json_error == noAccess) {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvasObject.gameObject, null);
				}else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
				}

			} else if(FMessageBox.mb.JsonDataContainsKey(jsonMess, "success")) {
				string jsonSucess = (string)jsonMess["success"];

				if(jsonSucess == success) {

					string rep_card = jsonMess["rep_card"].ToString();
					// Concatenation calls ToString on the JsonData, so numeric values are accepted
					// as well.
					string fname = string.Empty + jsonMess["name"];
					string fele = string.Empty + jsonMess["ele"];
					string fgen = string.Empty + jsonMess["gen"];


					FastDataManager.fastData.SetRepCard(rep_card);


					// The current session token and game id are saved together with the name,
					// element and gender the server returned.
					string displayname = FastDataManager.fastData.SESSION;
					string batlle_pass = string.Empty + FastDataManager.fastData.USERGAMEID;

					FastDataManager.fastData.saveDataLogin(displayname , fname,fele ,batlle_pass ,fgen );

					processSuccess();
					
				} else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
				}
			}else {
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
			}
			
		}catch (System.Exception e){
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
			Debug.Log("expection: " + e);
		}
	}

	void sendLoginScreen(string pCaller) {
		Debug.Log("Error: "  + pCaller);
		switchScene.OpenScene(mRedirectFailScene);
	}

	void processSuccess() {
		// Saves login data again using the stored PLAYERNAME and the local element and gender
		// selections, then opens the loading scene. The already-created path reaches here with
		// only this save.
		FastDataManager.fastData.saveDataLogin(FastDataManager.fastData.SESSION , FastDataManager.fastData.PLAYERNAME ,mSelectedElement ,string.Empty + FastDataManager.fastData.USERGAMEID ,mGender );

		switchScene.OpenScene("sceneLoadData");
	}
	
}
