using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Server address and tutorial progress for the session. HOST starts as the game-config address
/// and UserLoginCheck replaces it with the server's base address.
/// </summary>
public class FastLinks : MonoBehaviour {

	public static FastLinks fastLink;

	public string HOST = "http://127.0.0.1:5080/secure_api/server/gameconfig.php";

	[NonSerialized]
	public FTutorialProgress tutorial = new FTutorialProgress();

	private void Awake() {
		if(fastLink == null) {
			DontDestroyOnLoad(gameObject);
			fastLink = this;
		} else if(fastLink != this) {
			Destroy(gameObject);
		}
	}

	public void CleanUnusedAssets() {
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Tells the server a tutorial task is finished; the local list is updated by the caller.
	/// </summary>
	public void DoUpdateTutorial(string pTask) {
		StartCoroutine(PostTutorial(pTask));
	}

	IEnumerator PostTutorial(string pTask) {
		string pUrl = HOST + "/secure_api/tutorial/update_tutorial.php";
		WWWForm form = new WWWForm();
		form.AddField("userid", string.Empty + FastDataManager.fastData.USERGAMEID);
		form.AddField("token", FastDataManager.fastData.SESSION);
		form.AddField("task", pTask);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		if(www.isError) {
			Debug.Log("tutorial update failed: " + www.error);
			yield break;
		}
		try {
			JsonData mData = JsonMapper.ToObject(www.downloadHandler.text);
			if(FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
				string result = string.Empty + mData["error"];
				if(result == "invaild_user") {
					GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
				} else if(result != "success") {
					Debug.Log("tutorial update: " + result);
				}
			}
		} catch(Exception ex) {
			Debug.Log("tutorial update: " + ex.Message);
		}
	}
}
