/*
 * Start and DoLoadData each start one coroutine that posts the user id and session token to
 * view_currency.php and reads the JSON reply. Only a reply whose "error" key reads "success"
 * reaches ApplyData, which copies the fields into PlayerStatus and then fills the top bar's texts.
 * A transport error goes to GameOffManage.OnHostError, "invaild_user" goes to OnLoginInvaild, and
 * any other result is only logged.
 */
using System;
using System.Collections;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads the player's currencies, energy and boost from the server when the scene starts and
/// again on DoLoadData, and writes them to the scene's top bar (the object named "TopNavBar")
/// and to PlayerStatus.
/// </summary>
public class PlayerServerDataLoad : MonoBehaviour {

	void Start() {
		DoLoadData();
	}

	public void DoLoadData() {
		StartCoroutine(LoadData());
	}

	IEnumerator LoadData() {
		string pUrl = FastLinks.fastLink.HOST + "/secure_api/view_currency.php";
		WWWForm form = new WWWForm();
		form.AddField("userid", string.Empty + FastDataManager.fastData.USERGAMEID);
		form.AddField("token", FastDataManager.fastData.SESSION);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		if(www.isError) {
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		string text = www.downloadHandler.text;
		try {
			JsonData mData = JsonMapper.ToObject(text);
			// The status comes back under the "error" key, even on success. A reply that is not an
			// object or has no such key gives an empty result, which is only logged.
			string result = FMessageBox.mb.JsonDataContainsKey(mData, "error") ? string.Empty + mData["error"] : string.Empty;
			if(result == "success") {
				ApplyData(mData);
			} else if(result == "invaild_user") {
				GameOffManage.gamemanage.OnLoginInvaild(text);
			} else {
				Debug.Log("view_currency: " + result);
			}
		} catch(Exception ex) {
			Debug.Log("view_currency: " + ex.Message);
		}
	}

	/// <summary>
	/// Missing keys read as empty strings. Energy and mp keep their old PlayerStatus values when
	/// the text does not parse, so a reply without "energy" changes nothing.
	/// </summary>
	void ApplyData(JsonData pData) {
		string gems = ReadKey(pData, "gems");
		string coins = ReadKey(pData, "coins");
		string mithril = ReadKey(pData, "mithril");
		string energy = ReadKey(pData, "energy");
		string energyMax = ReadKey(pData, "max_energy");
		string mpMax = ReadKey(pData, "max_mp");
		string mp = ReadKey(pData, "mp");

		int value;
		if(int.TryParse(energy, out value)) {
			PlayerStatus.CURRENT_ENERGY = value;
		}
		if(int.TryParse(mp, out value)) {
			PlayerStatus.CURRENT_MP = value;
		}

		long boostTime;
		// A boost counts only when boost_time parses and is above zero. For "0" or a missing key
		// the flag and time are cleared, but the name, info and item id keep their last values.
		if(long.TryParse(ReadKey(pData, "boost_time"), out boostTime) && boostTime > 0) {
			PlayerStatus.has_boost_active = true;
			PlayerStatus.boost_time = boostTime;
			PlayerStatus.boost_name = ReadKey(pData, "boost_name");
			PlayerStatus.boost_info = ReadKey(pData, "boost_info");
			PlayerStatus.boost_item_id = ReadKey(pData, "boost_item_id");
		} else {
			PlayerStatus.has_boost_active = false;
			PlayerStatus.boost_time = 0;
		}

		PlayerStatus.HAS_GUILD = ReadKey(pData, "has_guild") == "1";
		PlayerStatus.IS_BATTLE_ACTIVE = ReadKey(pData, "battle_active") == "1";
		// TryParse sets its out value to 0 on failure, so a missing battle_time resets
		// TIME_TIL_BATTLE to 0.
		long.TryParse(ReadKey(pData, "battle_time"), out PlayerStatus.TIME_TIL_BATTLE);

		GameObject bar = GameObject.Find("TopNavBar");
		if(bar == null) {
			return;
		}
		SetBarText(bar, "textGems", gems);
		SetBarText(bar, "textCoins", coins);
		SetBarText(bar, "textMithril", mithril);
		// With max_energy present, energy "12" and max "30" show "12/30". Without it, only "12"
		// shows.
		SetBarText(bar, "textEnergy", energyMax.Length > 0 ? energy + "/" + energyMax : energy);
		SetBarText(bar, "textMp", mpMax.Length > 0 ? mp + "/" + mpMax : mp);
	}

	static string ReadKey(JsonData pData, string pKey) {
		if(!FMessageBox.mb.JsonDataContainsKey(pData, pKey) || pData[pKey] == null) {
			return string.Empty;
		}
		return pData[pKey].ToString();
	}

	static void SetBarText(GameObject pBar, string pName, string pValue) {
		// Empty values leave the bar's text as it was. Each name must exist as a direct child of
		// the bar holding a TextMeshProUGUI.
		if(pValue.Length > 0) {
			pBar.transform.Find(pName).GetComponent<TextMeshProUGUI>().text = pValue;
		}
	}
}
