/*
 * Posts the stored user id and session token to the card-data endpoint and, on a "success" status,
 * fills the card manager from the returned list. The server's card cache value is compared with
 * the one saved in PlayerPrefs. When they match, the callback gets "done" at once. When they
 * differ, a warning with the server message is shown, and DoDownloadData then downloads a zip,
 * unpacks it into persistentDataPath with a progress bar, saves the new cache value and finally
 * invokes the callback. Error responses show a message box whose close handler quits the
 * application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using TMPro;

public class FAssetLoad : MonoBehaviour
{
	public GameObject sceneLoadData;
	public GameObject passCanvas;
	public GameObject sceneWarnDownload;
	/// <summary>
	/// Receives "done" once card data is usable, either straight from FetchDataCards or from
	/// getData after unzipping.
	/// </summary>
	System.Action<string> callback;
	public TextMeshProUGUI txtPro;
	public TextMeshProUGUI txtInfo;
	public Image imgPro;

	/// <summary>
	/// Holds the server's cache value. It is written to PlayerPrefs only after unzipping ends, so
	/// an interrupted download keeps the old value and the download is offered again next time.
	/// </summary>
	string _cache = "-1";
	string DOWNLOAD_TEXT = "Downloading update...";
	string INSTALL_TEXT = "Decompressing files...";

	/// <summary>
	/// Set by ShowWarnDataDownload and read by DoDownloadData, so the warning has to be shown
	/// before the download starts.
	/// </summary>
	string new_url = string.Empty;

	public void Init(System.Action<string> pCallback)
	{
		callback = pCallback;
		StartCoroutine(FetchDataCards());
	}

	public void ShowSceneLoad() {
		sceneLoadData.SetActive (true);
	}

	public void HideSceneLoad() {
		sceneLoadData.SetActive (false);
	}

	void Start() {
		
	}


	IEnumerator FetchDataCards() {
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/cards/_getcarddata.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		// The spinner is closed before the result is checked, so it goes away on both network
		// errors and responses.
		FMessageBox.mb.EndSpinner(ob_spinner);


		bool success = false;

		if (www1.isError) {
			// A network error goes to the game manager's host-error handler, and the callback is
			// not invoked on this path.
			GameOffManage.gamemanage.OnHostError();
		} else {
			string gdata = www1.downloadHandler.text;
			JsonData data = null;
			try {
				data = JsonMapper.ToObject(gdata);
				// The response's "error" key carries the status, and "success" is the only value
				// that continues; a missing key, any other value or a parse exception leads to a
				// quit dialog.
				if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
					switch ((string)data["error"]) {
						case "invaild_user":
							
							GameOffManage.gamemanage.OnLoginInvaild(gdata);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, (string a) => {
								Application.Quit();
							});
							break;
						case "server_error":
							{
								// A server_error response supplies its own dialog title and text
								// in s_title and s_text.
								string s_title = (data["s_title"]).ToString();
								string s_text = (data["s_text"]).ToString();

								FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string a) => {
									Application.Quit();
								});
								break;
							}
						case "success":
							success = true;
							break;
						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, Game will now exit", passCanvas, (string a) => {
								Application.Quit();
							});
							break;
					}
				} else {
					FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error trying to get the data, Game will now exit", passCanvas, (string a) => {
						Application.Quit();
					});
				}

			} catch (System.Exception ex) {
				FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error trying to get the data, Game will now exit", passCanvas, (string a) => {
					Application.Quit();
				});
			}

			if (success) {
				_cache = ((data["card_cache"]).ToString());
				string url = ((data["cards_url"]).ToString());
				string warn_msg = ((data["warn_msg"]).ToString());
				JsonData cards = data["cards"];

				// Cards are applied before the cache comparison, so the card list is filled
				// whether or not the asset download is needed.
				ApplyCardsData(cards);

				// The stored default "-1" equals the initial _cache. With stored "12" and server
				// "13" the warning appears; with both "12" the callback fires directly.
				string cachex = PlayerPrefs.GetString("card_cache", "-1");
				if (!cachex.Equals(_cache)) {
					ShowWarnDataDownload(url,warn_msg);
				} else {
					callback.Invoke("done");
				}
			}

		}

	}

	void ApplyCardsData(JsonData mData) {
		// Returns at once when cards are already present, so the list is filled only the first
		// time.
		if (CardManager.cardManager.array_C.Count > 0) return;
		int cnt = mData.Count;
		for (int i = 0; i < cnt; i++) {
			string card_imgid = ((mData[i]["card_imgid"]).ToString());
			string card_name = ((mData[i]["card_name"]).ToString());
			string card_info = ((mData[i]["card_info"]).ToString());
			string card_skill_info = ((mData[i]["card_skill_info"]).ToString());
			string lvl = ((mData[i]["lvl"]).ToString());
			string lvl_max = ((mData[i]["lvl_max"]).ToString());
			string image_path = ((mData[i]["image_path"]).ToString());
			string element_type = ((mData[i]["element_type"]).ToString());
			string rare_type = ((mData[i]["rare_type"]).ToString());
			string img_path = ((mData[i]["img_path"]).ToString());
			// The short keys "a", "d" and "s" hold attack, defence and speed; attack and defence
			// stay strings while speed is parsed to int, and a non-numeric speed makes int.Parse
			// throw.
			string _atk = ((mData[i]["a"]).ToString());
			string _def = ((mData[i]["d"]).ToString());
			string _speed = ((mData[i]["s"]).ToString());

			FCard aC = new FCard();
			aC.CardInit(card_name, card_imgid, card_info, lvl_max, element_type, rare_type, card_skill_info, img_path);
			aC.cardAtk = _atk;
			aC.cardDef = _def;
			aC.cardSpeed = int.Parse(_speed);
			CardManager.cardManager.array_C.Add(card_imgid, aC);
		}
	}

	public void ShowWarnDataDownload(string pUrl,string pMsg) {
		new_url = pUrl;
		sceneWarnDownload.SetActive (true);
		// The message label is found by the child path "sub/Text", so renaming that hierarchy
		// breaks the lookup.
		TextMeshProUGUI txt_msg = sceneWarnDownload.transform.Find ("sub/Text").GetComponent<TextMeshProUGUI> ();
		txt_msg.text = pMsg;
	}

	public void DoDownloadData() {
		HideWarnDataDownload ();
		StartCoroutine (getData (new_url));
	}

	public void HideWarnDataDownload() {
		sceneWarnDownload.SetActive (false);
	}

	/// <summary>
	/// The download progress as a percentage from 0 to 100, converted back to a 0–1 fill in
	/// UpdateProUi.
	/// </summary>
	float m_CurrentValue;

	void UpdateProUi(){
		// A progress of 0.4567 is stored as 45.67, which gives a fill of 0.4567 and the text
		// "45.67%".
		float fProgress = m_CurrentValue/100;
		imgPro.fillAmount = fProgress;
		float currentValue = fProgress*100;
		txtPro.text = string.Empty +currentValue.ToString("0.00") + "%";
	}

	/// <summary>
	/// Unzip progress is counted in zip entries; the max starts at 1 so the division cannot hit
	/// zero before the entry count is set. For example, entry 3 of 12 shows 25.00%.
	/// </summary>
	float cureUnzipPro = 0;
	float maxUnzipPro = 1;
	void UpdateUnpackProUi(){
		float fProgress = cureUnzipPro/maxUnzipPro;
		imgPro.fillAmount = fProgress;
		float currentValue = fProgress*100;
		txtPro.text = string.Empty +currentValue.ToString("0.00") + "%";
	}

	const string fileCardData = "/data.zip";
	IEnumerator getData(string url1)
	{
		// The downloaded bytes stay in memory and are handed straight to unzipData rather than
		// first being written to disk.
		var www = new WWW(url1);
		ShowSceneLoad();
		txtInfo.text = DOWNLOAD_TEXT;
		while (!www.isDone)
		{
			m_CurrentValue = www.progress * 100;
			UpdateProUi();
			yield return null;
		}

		// Make sure the progress is 100% shown
		m_CurrentValue = www.progress * 100;
		// Runs once more after the loop so the final progress value appears even when the loop
		// exits without a last update.
		UpdateProUi();
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log ("error downloading the file");
			FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error while downloading the data, the game will now exit", passCanvas, (string a) => {
				Application.Quit();
			});
		} else {
			// Passes false for isCallback, so unzipData does not invoke the callback itself; this
			// method waits on isLoaded and invokes it once.
			StartCoroutine(unzipData("",false,www.bytes));
			while (!isLoaded)
			{
				yield return null;
			}
			Debug.Log("done unzip");
			callback.Invoke("done");
			HideSceneLoad();
		}
	}



	string SaveFile(byte[] data)
	{
		// Writes the bytes to data.zip in persistentDataPath, replacing any existing file.
		string path = Application.persistentDataPath;
		path += fileCardData;
		System.IO.File.WriteAllBytes (path, data);
		Debug.Log ("data saved: " + path);
		return path;
	}

	void DeleteFile(string docPath)
	{
		try {
			// Deletion errors are logged rather than thrown.
			System.IO.File.Delete (docPath);
			Debug.Log ("data deletd: " + docPath);
		}
		catch (System.Exception ex) {
			Debug.Log ("del err:" + ex.Message);
		}
	}

	/// <summary>
	/// Set by unzipData when extraction finishes and polled every frame by getData.
	/// </summary>
	bool isLoaded = false;
	IEnumerator unzipData(string docPath,bool isCallback,byte[] pBytes)
	{
		using (var s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new MemoryStream(pBytes)))
		{
			// A second reader over the same bytes only counts the entries to set the progress
			// total, while the ZipInputStream does the actual extraction.
			ICSharpCode.SharpZipLib.Zip.ZipFile f = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(pBytes));
			long max = f.Count;
			imgPro.fillAmount = 0;
			maxUnzipPro = max;
			f.Close();
			long cur = 0;
			txtInfo.text = INSTALL_TEXT;
			ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
			while ((theEntry = s.GetNextEntry()) != null) {
				// The counter advances before the path check, so skipped entries also move the
				// progress bar.
				cur++;
				cureUnzipPro = cur;
				UpdateUnpackProUi();
				string directoryName = Path.GetDirectoryName(theEntry.Name);
				string fileName = Path.GetFileName(theEntry.Name);

				// Entries whose full path resolves outside persistentDataPath, such as "../x.png",
				// are skipped with a log line.
				if (!IsInsideDataFolder(Application.persistentDataPath+"/"+theEntry.Name))
				{
					Debug.Log("skipped entry: " + theEntry.Name);
					yield return null;
					continue;
				}

				// create directory
				if (directoryName.Length > 0)
				{
					Directory.CreateDirectory(Application.persistentDataPath+"/"+directoryName);
				}

				// Directory entries have an empty file name, so for them only the directory is
				// created; file entries overwrite any existing file through File.Create.
				if (fileName != string.Empty) using (FileStream streamWriter = File.Create(Application.persistentDataPath+"/"+theEntry.Name))
				{

					int size = 2048;
					byte[] data = new byte[2048];
					while (true)
					{
						// Copies the current entry in 2048-byte chunks until Read returns 0 at the
						// end of that entry.
						size = s.Read(data, 0, data.Length);
						if (size > 0)
						{
							streamWriter.Write(data, 0, size);
						}
						else
						{
							break;
						}
					}
				}
					// Yields one frame per entry so the progress bar can redraw during extraction.
					yield return null;
			}
		}
		isLoaded = true;
		if (isCallback) {
			callback.Invoke ("done");
		}
		// The cache value is saved only after every entry has been processed, which is what stops
		// the download from being offered again.
		PlayerPrefs.SetString ("card_cache", string.Empty + _cache);
	}

	static bool IsInsideDataFolder(string targetPath)
	{
		// Adds a trailing separator to the root so a sibling folder does not pass the check; for
		// root ".../files/", the path ".../filesX/a" does not start with it.
		string root = Path.GetFullPath(Application.persistentDataPath + "/");
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
			root += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(targetPath);
		// The ordinal comparison is case-sensitive and compares the full normalized paths.
		return full.StartsWith(root, System.StringComparison.Ordinal);
	}


}
