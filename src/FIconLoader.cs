/*
 * Fetches the icon list from the server, then downloads each listed icon that has no local file,
 * one at a time. Each PNG's bytes are wrapped in ClassIconDataSer and binary-serialized to
 * icons/<id>.data under persistentDataPath. The callback gets "done" at the end whether the list
 * request or single downloads failed.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using LitJson;

public class FIconLoader : MonoBehaviour
{
	public GameObject sceneIconLoading1;
	System.Action<string> callback;

	public void Init(System.Action<string> pCallback)
	{
		callback = pCallback;
		StartCoroutine(getData());
	}

	public void ShowScene() {

	}

	public void HideScene() {
		if (sceneIconLoading1 != null) {
			sceneIconLoading1.SetActive (false);
		}
	}

	void Start() {

	}


	IEnumerator getData()
	{
		string _url = FastLinks.fastLink.HOST + "/secure_api/inventory/icons/icon_list.php";

		WWW www = new WWW(_url);
		yield return www;

		bool isData = false;
		JsonData mData = null;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log ("Error while trying to get icon data: " + www.error);
		} else {
			try {
				mData = JsonMapper.ToObject(www.text);
				// isData is set only when the response has an "error" key, which carries the
				// status; other responses skip the downloads.
				if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
					isData = true;
				} else {
					Debug.Log ("unkown json data");
				}
			} catch (System.Exception ex) {
				Debug.Log ("not json data");
			}
		}

		if (isData) {
			// Only "success" starts downloading; any other status falls through to the final
			// callback.
			switch (string.Empty + mData["error"]) {
			case "success":
				JsonData icons = mData["icons"];
				// An empty list also ends with "done", returning early before the download loop.
				if (icons.Count <= 0) {
					Debug.Log (" no  icons to load"); //really should not get here
					this.StopAllCoroutines ();
					callback.Invoke ("done");
					yield break;
				}
				ShowScene ();
				for (int i = 0; i < icons.Count; i++) {
					string itemId = string.Empty + icons [i] ["item_id"];
					// An icon whose file already exists is skipped, so a saved icon is not fetched
					// again.
					if (GetFileExists(itemId)) {
						continue;
					}
					// Waiting on each nested coroutine keeps the downloads sequential.
					yield return StartCoroutine (downloadFile (itemId));
				}
					break;
			}
		} 

		callback.Invoke("done");
		HideScene();
	}

	static IEnumerator downloadFile(string pName) {
		string _url = FastLinks.fastLink.HOST + "/secure_api/inventory/icons/" + pName + ".png";
		string itemName = string.Empty + pName;

		// Each icon request is delayed by half a second.
		yield return new WaitForSeconds (0.5f);
		WWW www = new WWW(_url);
		yield return www;
		// A failed download is dropped without a file, so that icon is attempted again on the next
		// run.
		if (!string.IsNullOrEmpty (www.error)) {
			yield break;
		} else {
			SaveFile(www.bytes,pName);
		}
	}

	static void SaveFile(byte[] data,string pName)
	{
		string fName = "icons";
		string path = Application.persistentDataPath+"/"+fName;
		if (!Directory.Exists (path)) {
			Directory.CreateDirectory (path);
		}
		string idata = "/"+pName+".data";
		path += idata;
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(path);
		// The item id is stored in the version field of the saved object.
		ClassIconDataSer aD = new ClassIconDataSer (data,pName);

		bf.Serialize(file, aD);
		file.Close();

		Debug.Log ("save path: " + path);
	}

	/// <summary>
	/// Only the file's presence is checked; its contents are not read.
	/// </summary>
	static bool GetFileExists(string pName) {
		string fName = "icons";
		string path = Application.persistentDataPath+"/"+fName;
		string idata = "/"+pName+".data";
		path += idata;

		if (File.Exists (path)) {
			return true;
		} 

		return false;

	}

	static void DeleteFile(string pName)
	{
		// Deletion errors are logged rather than thrown.
		try {
			string fName = "icons";
			string path = Application.persistentDataPath+"/"+fName;
			string idata = "/"+pName+".data";
			path += idata;
			File.Delete (path);
		}
		catch (System.Exception ex) {
			Debug.Log ("icon del: " + ex.Message);
		}
	}




}
