/*
 * Runs the lunar event screen. On start it posts the user id and session token to the event load
 * endpoint. From the reply it fills the wheel slots, the points and button text, the rules text
 * and the spin delay, and it starts a countdown that ticks about once a second. RollWheel posts to
 * the roll endpoint and, on success, hands the returned slot index to the _EventLunarSpin
 * component on the same GameObject, then refreshes the user data. Both requests show a spinner
 * while they run and handle the reply's error field with the same switch. The field timeleft is
 * shared: each successful reply resets it and CountCd counts it down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class _EventLunarHome : MonoBehaviour {

	public GameObject passCanvasObject;
	public GameObject sceneRules;
	public GameObject sceneEnded;

	public TextMeshProUGUI textCurrentPoints;
	public TextMeshProUGUI textBtnCost;

	public TextMeshProUGUI textTimeLeft;

	private TimeHelper tm;
	/// <summary>
	/// Remaining time from the server's time_left field; CountCd lowers it by one per call and
	/// keeps it at zero or above.
	/// </summary>
	private long timeleft;

	public TextMeshProUGUI txtRuleTitle;
	public TextMeshProUGUI txtRuleBody;

	private _EventLunarSpin _spin;

	// Use this for initialization
	void Start () {
		tm = new TimeHelper ();
		// PerformSpin and SlotSetUp call this component directly, so it must sit on this same
		// GameObject.
		_spin = GetComponent<_EventLunarSpin> ();
		StartCoroutine(GetData ());
		// Calls CountCd at once and then every 1.01 s; timeleft is 0 until the load reply arrives,
		// so the label stays empty at first.
		InvokeRepeating("CountCd", 0f, 1.01f);
	}
	
	void Update () {
	}

	/**
	 * Perform spin
	 */
	public void PerformSpin(int pV){
		_spin.StartSpin (pV);

	}

	IEnumerator GetData(){
		string uid =  string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/lunar/lunar_load.php";

		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField ("userid", uid);
		form.AddField ("token", token);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvasObject);

		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		// Yields until the request finishes or PlayerStatus.TIMEOUT runs out; the spinner stays up
		// the whole time.
		yield return www.Send ();




		FMessageBox.mb.EndSpinner (ob_spinner);

		bool isSuccss = false;
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string resultUpload = www.downloadHandler.text;
			LitJson.JsonData data = null;
			try {
				data = LitJson.JsonMapper.ToObject (resultUpload);
				// The server reports every outcome, success included, in the error field; a reply
				// without that key leaves isSuccss false and changes nothing on screen.
				if (FMessageBox.mb.JsonDataContainsKey (data, "error")) {
					switch ((string)data ["error"]) {
					case "invaild_user":{
							GameOffManage.gamemanage.OnLoginInvaild (resultUpload);
						}
						break;
					case "no_access":{
							FMessageBox.mb.Show_MessageBoxInfo ("Error", "Invaild Request: please try again!",passCanvasObject, null);
						}
						break;
					case "server_error":{
							string sTitle = data ["s_title"].ToString ();
							string sBody =  data ["s_text"].ToString ();
							FMessageBox.mb.Show_MessageBoxInfo (sTitle, sBody,passCanvasObject, null);
						}
						break;
					case "success": {
							isSuccss = true;
							
						}
						break;

					case "ended":{

							onEventEnded ();
						}
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error", "There was problem with this request, try again!",passCanvasObject, null);
						break;
					}
				}
			} catch(System.Exception e) {
				// A JSON parse failure, or a server_error reply without s_title or s_text, ends up
				// here with the generic host message, and isSuccss stays false.
				FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody,passCanvasObject, null);
				Debug.Log ("expection: " + e.ToString ());
			}
			// Slots are filled first, then points and countdown, then the rules text and the
			// static spin delay that later spins read.
			if (isSuccss) {
				LitJson.JsonData sloData = data ["items"];
				LitJson.JsonData infoData = data["info"];
				LitJson.JsonData userData = data["user_data"];
				SlotSetUp (sloData);
				ProcessUserData (userData);
				processData (infoData);
			}
		}


	}
	/// <summary>
	/// spin_delay is written to a static field, so it applies to every _EventLunarSpin instance and
	/// to spins that start later. float.Parse uses the invariant culture.
	/// </summary>
	void processData(LitJson.JsonData mData){

		string title = mData ["title"].ToString ();
		string sdelay = mData ["spin_delay"].ToString ();
		string help_details = mData ["help_details"].ToString ();
		txtRuleTitle.text = title;
		txtRuleBody.text = help_details;

		float fDelay = float.Parse (sdelay, System.Globalization.CultureInfo.InvariantCulture);
		_EventLunarSpin.SPINNER_DELAY = fDelay;

	}
	void ProcessUserData(LitJson.JsonData mData){

		string myPoints = mData ["points"].ToString ();
		string btnText = mData ["btn_text"].ToString ();
		string sTimeLeft = mData ["time_left"].ToString ();
		// long.Parse throws on non-integer text; the parsed value restarts the countdown, so each
		// load or roll reply brings it back in line with the server.
		timeleft = long.Parse (sTimeLeft);
		textCurrentPoints.text = "" + myPoints;
		textBtnCost.text = btnText;
	}
	void SlotSetUp(LitJson.JsonData mData){
		_spin.SetUpSlotsReal (mData);

	}
	public void ShowEventRules(){
		// doAnimateScaleUp brings the rules panel in; HideEventRules only deactivates it again.
		FMessageBox.mb.doAnimateScaleUp (sceneRules);
	}
	public void HideEventRules(){
		sceneRules.SetActive (false);
	}

	public void RollWheel(){
		StartCoroutine(DoRoll ());
	}
	/// <summary>
	/// Same request and error handling as GetData, but against the roll endpoint; a success reply
	/// carries drop, the slot index the wheel must stop on, plus fresh user_data.
	/// </summary>
	IEnumerator DoRoll(){
		string uid =  string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/lunar/roll.php";

		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField ("userid", uid);
		form.AddField ("token", token);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvasObject);

		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send ();




		FMessageBox.mb.EndSpinner (ob_spinner);

		bool isSuccss = false;
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string resultUpload = www.downloadHandler.text;
			LitJson.JsonData data = null;
			try {
				data = LitJson.JsonMapper.ToObject (resultUpload);
				if (FMessageBox.mb.JsonDataContainsKey (data, "error")) {
					switch ((string)data ["error"]) {
					case "invaild_user":{
							GameOffManage.gamemanage.OnLoginInvaild (resultUpload);
						}
						break;
					case "no_access":{
							FMessageBox.mb.Show_MessageBoxInfo ("Error", "Invaild Request: please try again!",passCanvasObject, null);
						}
						break;
					case "server_error":{
							string sTitle = data ["s_title"].ToString ();
							string sBody =  data ["s_text"].ToString ();
							FMessageBox.mb.Show_MessageBoxInfo (sTitle, sBody,passCanvasObject, null);
						}
						break;
					case "success": {
							isSuccss = true;
							
						}
						break;

					case "ended":{

							onEventEnded ();
						}
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error", "There was problem with this request, try again!",passCanvasObject, null);
						break;
					}
				}
			} catch(System.Exception e) {
				FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody,passCanvasObject, null);
				Debug.Log ("expection: " + e.ToString ());
			}
			if (isSuccss) {
				string sDrop = data ["drop"].ToString ();
				int iDrop = int.Parse (sDrop);
				LitJson.JsonData userData = data["user_data"];
				// The spin starts before the points label is refreshed, so the new points show
				// while the wheel is still turning.
				PerformSpin (iDrop);
				ProcessUserData (userData);
			}
		}


	}
	void onEventEnded(){
		// Only shows the ended panel; the countdown and the buttons are left as they are.
		sceneEnded.SetActive (true);
	}
	void CountCd(){
		// Counts down by one and clamps at zero; e.g. timeleft 2 shows TimeHelper's text for 1,
		// then the next tick reaches 0 and clears the label.
		timeleft--;
		if (timeleft <= 0) {
			timeleft = 0;
		}
		if (timeleft <= 0) {
			textTimeLeft.text = string.Empty;
		} else {
			string sCD = tm.GetTimeLeft (timeleft);
			textTimeLeft.text = string.Empty + sCD;
		}



	}
}
