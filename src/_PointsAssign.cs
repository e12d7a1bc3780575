/*
 * Lets the player split unassigned points between energy and party cost, then submits the split to
 * the server. Start draws the labels and fetches the current energy, party cost and unassigned
 * points. The Add, Remove and Reset buttons only move points between m_points and the pending a_en
 * and a_pc counters, and UpdateTexts redraws all five labels after each change. SendData submits
 * the pending counters, and a success reply replaces all values and clears the pending ones.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using DG.Tweening;
using TMPro;

public class _PointsAssign : MonoBehaviour {
	public GameObject passCanvas;
	public TextMeshProUGUI textEnergy;
	public TextMeshProUGUI textPc;
	public TextMeshProUGUI textUnassigned;
	public TextMeshProUGUI textEnAdded;
	public TextMeshProUGUI textPcAdded;
	/// <summary>
	/// Values last received from the server; the pending a_en and a_pc are shown in their own
	/// labels and are not added into these.
	/// </summary>
	private int m_energy = 0;
	private int m_pc = 0;
	private int m_points = 0;
	/// <summary>
	/// Points moved out of m_points but not yet sent; m_points plus a_en plus a_pc stays equal to
	/// the fetched points while the player edits.
	/// </summary>
	private int a_en = 0;
	private int a_pc = 0;

	void Start() {
		UpdateTexts();
		FetchData();
	}

	public void UpdateNavBar() {
		try {
			PlayerServerDataLoad d = gameObject.GetComponent<PlayerServerDataLoad>();
			if (d != null)
				d.DoLoadData();
			else
				Debug.Log("PlayerServerDataLoad is null");
		} catch(Exception e) {
			Debug.Log("" + e.ToString());
		}
	}

	void UpdateTexts() {
		textEnergy.text = "Energy: " + m_energy;
		textPc.text = "Party Cost: " + m_pc;
		textUnassigned.text = "Unassigned points: " + m_points;
		textEnAdded.text = "" + a_en;
		textPcAdded.text = "" + a_pc;
	}

	/// <summary>
	/// Moves one point; with 5 unassigned, two taps leave m_points 3 and a_en 2.
	/// </summary>
	public void AddPointsEn() {
		if(m_points <= 0) {
			FMessageBox.mb.Show_MessageBoxInfo("No Points", "No more points to assign", passCanvas, null);
			return;
		}
		m_points--;
		a_en++;
		UpdateTexts();
	}

	/// <summary>
	/// Moves every remaining point at once; continuing that example, a_en becomes 5 and m_points 0.
	/// </summary>
	public void AddAllPointsEn() {
		if(m_points <= 0) {
			FMessageBox.mb.Show_MessageBoxInfo("No Points", "No more points to assign", passCanvas, null);
			return;
		}
		a_en = a_en + m_points;
		m_points = 0;
		UpdateTexts();
	}

	/// <summary>
	/// Does nothing when no energy points are pending, so the counters never go negative.
	/// </summary>
	public void RemovePointsEn() {
		if(a_en <= 0) return;
		m_points++;
		a_en--;
		UpdateTexts();
	}

	public void AddAllPointsPc() {
		if(m_points <= 0) {
			FMessageBox.mb.Show_MessageBoxInfo("No Points", "No more points to assign", passCanvas, null);
			return;
		}
		a_pc = a_pc + m_points;
		m_points = 0;
		UpdateTexts();
	}

	public void AddPointsPc() {
		if(m_points <= 0) {
			FMessageBox.mb.Show_MessageBoxInfo("No Points", "No more points to assign", passCanvas, null);
			return;
		}
		m_points--;
		a_pc++;
		UpdateTexts();
	}

	public void RemovePointsPc() {
		if(a_pc <= 0) return;
		m_points++;
		a_pc--;
		UpdateTexts();
	}

	/// <summary>
	/// Returns both pending counters to m_points, restoring the fetched total.
	/// </summary>
	public void ResetPoints() {
		m_points = m_points + a_pc;
		m_points = m_points + a_en;
		a_en = 0;
		a_pc = 0;
		UpdateTexts();
	}

	public void SendData() {
		StartCoroutine(pushDataServer());
	}

	public void FetchData() {
		StartCoroutine(GetMData());
	}

	IEnumerator GetMData() {
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/themission/view_points.php?";
		var pUrl = FastLinks.fastLink.HOST + host + "data=1" + "&userid=" + uid + "&token=" + token;
		
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		var www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;
		
		yield return www1.Send();
		
		FMessageBox.mb.EndSpinner(ob_spinner);
		
		if(www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			var mJson = www1.downloadHandler.text;
			processData(mJson);
		}
	}

	/// <summary>
	/// All outcomes are read from the "error" key, with "success" carrying the new points, pc and
	/// en. A reply without that key changes nothing, and any parse failure shows the host error
	/// message.
	/// </summary>
	void processData(string pJsonData) {
		string s_error = "server_error";
		string s_invaildUser = "invaild_user";
		string s_noaccess = "no_access";
		string s_success = "success";
		JsonData a_json = null;
		try {
			a_json = JsonMapper.ToObject(pJsonData);
			if(FMessageBox.mb.JsonDataContainsKey(a_json, "error")) {
				string error = (string)a_json["error"];
				if(error == s_invaildUser) {
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				} else if(error == s_noaccess) {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
				} else if(error == s_error) {
					string s_title = a_json["s_title"].ToString();
					string s_text = a_json["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);
				} else if(error == s_success) {
					string a_points = "" + a_json["points"];
					string a_pc = "" + a_json["pc"];
					string a_en = "" + a_json["en"];
					// Fetching leaves the pending a_en and a_pc counters as they were.
					m_energy = int.Parse(a_en);
					m_pc = int.Parse(a_pc);
					m_points = int.Parse(a_points);
					UpdateTexts();
				} else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody, passCanvas, null);
				}
			}

		} catch(Exception o) {
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody,
				passCanvas, null);
			Debug.Log("expection: " + o.ToString());
		}
	}

	IEnumerator pushDataServer() {
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/themission/do_points.php?";
		// The pending counters are sent as the en and pc query parameters, along with the user id
		// and session token.
		var pUrl = FastLinks.fastLink.HOST + host + "data=1" + "&userid=" + uid + "&token=" + token + "&en=" + a_en + "&pc=" + a_pc;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		var www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;

		yield return www1.Send();

		FMessageBox.mb.EndSpinner(ob_spinner);

		// The nav bar is reloaded after every request, whether or not it failed.
		UpdateNavBar();

		if(www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			var mJson = www1.downloadHandler.text;
			string s_error = "server_error";
			string s_invaildUser = "invaild_user";
			string s_noaccess = "no_access";
			string s_success = "success";
			JsonData a_json = null;
			try {
				a_json = JsonMapper.ToObject(mJson);
				if(FMessageBox.mb.JsonDataContainsKey(a_json, "error")) {
					string error = (string)a_json["error"];
					if(error == s_invaildUser) {
						GameOffManage.gamemanage.OnLoginInvaild(mJson);
					} else if(error == s_noaccess) {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,
							DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
					} else if(error == s_error) {
						string s_title = a_json["s_title"].ToString();
						string s_text = a_json["s_text"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);
					} else if(error == s_success) {
						// These locals share names with the pending-counter fields, so the fields
						// are cleared through this. while the locals hold the server's values.
						string a_points = "" + a_json["points"];
						string a_pc = "" + a_json["pc"];
						string a_en = "" + a_json["en"];
						// Pending counters are cleared only on success, so after any other reply
						// the player's split remains and can be sent again.
						this.a_pc = 0;
						this.a_en = 0;
						m_energy = int.Parse(a_en);
						m_pc = int.Parse(a_pc);
						m_points = int.Parse(a_points);
						UpdateTexts();
					} else {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
							DataErrors.dataError.ErrorHostBody, passCanvas, null);
					}
				}
			} catch(Exception o) {
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
					DataErrors.dataError.ErrorHostBody, passCanvas, null);
				Debug.Log("expection: " + o.ToString());
			}
		}
	}
}
