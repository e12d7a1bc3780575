/*
 * Drives the raid event home screen. On start it posts the user id and session token to the event
 * endpoint and parses the JSON reply. From that reply it fills the prize texts and three cached
 * ranking arrays, starts a once-per-second countdown, and downloads boss images when the server's
 * cache version differs from the one in PlayerPrefs. Download progress is a reactive counter that
 * each image callback bumps; when the counter reaches the image count, the component either offers
 * a retry or hides the download screen and stores the cache version. Rank, reward-info and how-to
 * panels slide in and out with DOTween, and stage buttons set a static stage number before loading
 * the play scene.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using UniRx;
using DG.Tweening;

public class _EventRaidHome : MonoBehaviour {
	public GameObject passRankScreen;
	public GameObject passRankItem;
	public GameObject passScreenLockOut;
	public GameObject sceneDownload;

	public GameObject sceneRewardsInfo;
	public GameObject sceneHowTo;

	public RectTransform scrollBody;

	public GameObject passCanvas;

	private bool isLoaded = false;

	private JsonData jsonPersonalRank;
	private JsonData jsonFactionRank;
	private JsonData jsonScoutRank;

	public GameObject btnPersonalReward;

	public TextMeshProUGUI textTime;
	public TextMeshProUGUI textTitleRank,textSelfRank;

	private List<GameObject> listitems = new List<GameObject>();

	/// <summary>
	/// Seconds remaining, taken from the server's "timeLeft" field and decremented once per Tickx
	/// call.
	/// </summary>
	private long timeleft = 0;
	private TimeHelper timeHelper;

	/// <summary>
	/// Set only after a successful load, so that Tickx running against the initial zero does not
	/// show the lockout before data arrives.
	/// </summary>
	private bool timer_started = false;

	/// <summary>
	/// Once set, every later Tickx call stops all coroutines and returns early; the repeating
	/// invoke itself keeps firing.
	/// </summary>
	private bool time_stop = false;

	/// <summary>
	/// Reset before each batch and raised by both failure paths in GetBossImages.
	/// </summary>
	private int failDownloadCount = 0;

	private string time_msg = "Ends in ";

	/// <summary>
	/// Cache version reported by the server; written to PlayerPrefs only when a whole batch
	/// succeeds, so a failed batch is fetched again on the next visit.
	/// </summary>
	private string boss_img_cache = "0";

	/// <summary>
	/// Starts at 1 so that the counter's initial value of 0 cannot pass the completion check (0
	/// &gt;= 1 is false) before any download begins.
	/// </summary>
	private int images_size = 1;

	private bool is_checking = false;

	public TextMeshProUGUI textPrizeScout,
	textPrizeFaction, textPrizePersonal;

	ReactiveProperty<int> current_download { get; set; }

	SwitchScene switchScene;

	public Sprite spriteGoldCup,spriteSliverCup,spriteBronzeCup,spriteNormalCup;

	// Use this for initialization
	void Start () {
		timeHelper = new TimeHelper ();
		switchScene = GetComponent<SwitchScene>();
		btnPersonalReward.SetActive(false);
		passRankItem.SetActive (false);
		// reactive
		current_download = new ReactiveProperty<int> (0);
		// Completion check runs on every counter change: with 3 images, the third finished
		// callback (success or failure) makes the value 3 and triggers it.
		current_download.ObserveEveryValueChanged (x => x.Value)
		.Subscribe (v => {
			Debug.Log("current download: "+v);
			if(v >= images_size){
				// A single failed image sends the whole batch to the retry box, which reloads this
				// scene.
				if(failDownloadCount > 0){
					// There was an error
					FMessageBox.mb.Show_MessageBoxInfo ("Download Error","Failed to download new data please try again, press ok to retry.",passCanvas,delegate(string ac) {
						switchScene.OpenScene("sceneEventRaidHome");
					});
				}else{
					// disable scene
					sceneDownload.SetActive(false);
					PlayerPrefs.SetString("boss_cache", boss_img_cache);
					Debug.Log("all images download is completed!");
				}			
			}
		});


		// The countdown starts immediately and does not wait for the data request.
		InvokeRepeating ("Tickx", 0, 1.0f);
		StartCoroutine (GetDataF());
		_DataLoader.dataload.PlaRaidMusic ();
	}

	private void ShowLockOutScreen(){
		var ll = passScreenLockOut.GetComponent<UnityEngine.UI.Image>();
		ll.sprite =  _DataLoader.dataload.GetBossBackground();
		passScreenLockOut.SetActive (true);
	}

	private void Tickx(){

		if (time_stop) {
			StopAllCoroutines ();
			return;
		}

		// Decrement comes first: before loading, 0 becomes -1 and is clamped back to 0. From a
		// value of 3, the text shows 2, then 1, then it clears and the lockout appears.
		timeleft--;

		if (timeleft <= 0) {
			textTime.text = string.Empty;
			timeleft = 0;
			// The lockout needs a countdown that the server actually started; the clamp alone does
			// not trigger it.
			if(timer_started){
				ShowLockOutScreen ();
				time_stop = true;
			}
		} else {
			textTime.text = time_msg+ string.Empty + timeHelper.GetTimeLeft (timeleft);
		}
	}

	IEnumerator GetDataF(){


		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";

		string errorLockEnded = "lock_ended";

		// The form carries the numeric game id as text together with the session token.
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/event_home_data.php?";


		string pUrl = FastLinks.fastLink.HOST+host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;

		yield return www1.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		JsonData mData = null;

		bool hasBoss = false;

		// Transport errors go to the global host-error handler, and nothing else on this screen is
		// set up.
		if(www1.isError){

			// No internet
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}


		try {
			mData = JsonMapper.ToObject(www1.downloadHandler.text);       

			// Only replies that contain an "error" key are acted on; the event data itself arrives
			// under the "success" value of that key.
			if(FMessageBox.mb.JsonDataContainsKey(mData, "error")){
				string eResult = (string)mData["error"];
				if(eResult == errorInvaildUser){
					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
				}else if(eResult == errorServer){
					string errPopup = mData["s_title"].ToString();
					string errMsg = mData["s_text"].ToString();
					// pop up

					FMessageBox.mb.Show_MessageBoxInfo(errPopup,errMsg,passCanvas,delegate(string ckResult) {
					});


				}else if(eResult == errorNoAccess){

					// hacking attempt
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas,delegate(string ac) {
						switchScene.OpenScene("sceneEventRaidHome");
					});
				}else if(eResult == errorLockEnded){
					Debug.Log("locked eneded");
					ShowLockOutScreen ();
					yield break;
				}else if(eResult == successSuccess){
					isLoaded = true;
					string timeLeft = mData["timeLeft"].ToString();
					string eventLocked = mData["lock"].ToString();
					string eventActive = mData["active"].ToString();
					// The personal reward button is shown when the "active" field contains "0".
					if(eventActive.Contains("0")){
						btnPersonalReward.SetActive(true);
					}else{
						btnPersonalReward.SetActive(false);
					}


					// A non-numeric "timeLeft" throws here, which lands in the catch below and
					// shows the host-error box.
					timeleft = long.Parse(timeLeft);
					timer_started = true;

					// A "lock" value containing "1" only changes the countdown label; the event
					// stays usable until the timer runs out.
					if(eventLocked.Contains("1")){
						time_msg = "Closes in: ";
					}

					jsonPersonalRank = mData["personal_data"];
					jsonFactionRank = mData["faction_data"];
					jsonScoutRank = mData["scout_data"];

					// prizes
					string ps_score = mData["prize_scout"].ToString();
					string ps_faction = mData["prize_faction"].ToString();
					string ps_personal = mData["prize_personal"].ToString();
					textPrizeScout.text = ps_score;
					textPrizeFaction.text = ps_faction;
					textPrizePersonal.text = ps_personal;

					boss_img_cache = mData["boss_cache"].ToString();
					hasBoss = true;
				}else{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,delegate(string ac) {
						switchScene.OpenScene("sceneEventRaidHome");
					});
				}

			}
		} catch (System.Exception ey) {


			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,delegate(string ac) {
				switchScene.OpenScene("sceneEventRaidHome");
			});

			Debug.Log ("err: " + ey);
		}


		// The boss list is read only after a successful reply, outside the try block.
		if(hasBoss == true){
			// get images
			JsonData bossData = mData["boss_art_list"];
			DoSetUpBossImages(bossData);

		}


		if(isLoaded == true){
			// OPEN_QUESTS acts as a one-shot flag: it is cleared before the play panel opens, so
			// reloading the scene will not reopen the panel.
			if(PlayerStatus.OPEN_QUESTS){
				// open the scene
				PlayerStatus.OPEN_QUESTS = false;
				_RaidViewBosses v = GetComponent<_RaidViewBosses>();
				if(v != null){
					v.ShowPlayEventScene ();
				}

			}
		}

	}

	private void SetUpDisplayRank(string pId)
	{

		// This text is reset first and replaced only if a row marked "own" is found.
		textSelfRank.text = "You are not ranked!";

		JsonData rData = null;
		if (pId.Contains("personal_rank")) {
			rData = jsonPersonalRank;
		} else if (pId.Contains("faction_rank")) {
			rData = jsonFactionRank;
		} else if (pId.Contains("scout_rank")) {
			rData = jsonScoutRank;
		} else {
			// An unrecognised id returns before the old rows are destroyed, so the previous list
			// stays on screen.
			return;
		}


		// remove
		foreach (GameObject item in listitems) {
			Destroy (item);
		}
		listitems.Clear ();

		// The displayed position is the row's index plus one, while the server's "rank" field
		// appears only in the self-rank text. The fourth entry, for example, shows a white "4"
		// with the normal cup.
		int dRank = 0;
		for (int i = 0; i < rData.Count; i++) {
			GameObject newItem = Instantiate(passRankItem) as GameObject;
			newItem.SetActive (true);
			dRank++;

			TextMeshProUGUI tName = newItem.transform.Find ("TextName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI tDps = newItem.transform.Find ("TextDps").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI tRank = newItem.transform.Find ("TextRank").GetComponent<TextMeshProUGUI>();
			Image iconRankImage = newItem.transform.Find ("iconRank").GetComponent<Image>();

			string userName = rData[i]["name"].ToString();
			string isSelf = rData[i]["own"].ToString();
			string dps = rData[i]["dps"].ToString();
			string rank = rData[i]["rank"].ToString();

			tName.text = string.Empty + userName;
			tDps.text = string.Empty + dps;

			if(isSelf.Contains("1")){
				// highlight
				textSelfRank.text = "You Ranked "+rank;
			}

			if(dRank > 3){
				tRank.text = "<color=white>"+dRank+"</color>";
			}else{
				tRank.text = string.Empty+dRank;
			}

			switch (dRank) {
			case 1:
				iconRankImage.sprite = spriteGoldCup;
				break;
			case 2:
				iconRankImage.sprite = spriteSliverCup;
				break;
			case 3:
				iconRankImage.sprite = spriteBronzeCup;
				break;
			default:
				iconRankImage.sprite = spriteNormalCup;
				break;
			}


			// Passing false keeps the prefab's local layout values when the row is placed under
			// the scroll content.
			newItem.transform.SetParent (scrollBody.transform, false);
			listitems.Add (newItem);
		}			
	}

	public void ShowRankScene(){
		// The panel starts off-screen at x = 1000 and slides to 0 in 0.3 s; OnComplete then snaps
		// it exactly to 0. It always opens on the scout table.
		passRankScreen.transform.localPosition = new Vector3 (1000, passRankScreen.transform.localPosition.y);
		passRankScreen.SetActive (true);
		textTitleRank.text = "Scout Ranking";
		SetUpDisplayRank ("scout_rank");
		passRankScreen.transform.DOLocalMoveX (0,.3f).SetEase (Ease.Linear).OnComplete (()=>{
			passRankScreen.transform.localPosition = new Vector3 (0, passRankScreen.transform.localPosition.y);
		});
	}

	public void CloseRankScreen(){
		// The panel is deactivated only after the slide-out finishes, so it stays visible during
		// the animation.
		passRankScreen.transform.DOLocalMoveX (1000,.3f).SetEase(Ease.InBack).OnComplete (()=>{
			passRankScreen.transform.localPosition = new Vector3(1000,passRankScreen.transform.localPosition.y);
			passRankScreen.SetActive(false);
		});
	}


	public void ShowRewardInfoScene(){
		sceneRewardsInfo.transform.localPosition = new Vector3 (1000, sceneRewardsInfo.transform.localPosition.y);
		sceneRewardsInfo.SetActive (true);
		sceneRewardsInfo.transform.DOLocalMoveX (0,.3f).SetEase (Ease.Linear).OnComplete (()=>{
			sceneRewardsInfo.transform.localPosition = new Vector3 (0, sceneRewardsInfo.transform.localPosition.y);
		});
	}

	public void CloseRewardInfoScreen(){
		sceneRewardsInfo.transform.DOLocalMoveX (1000,.3f).SetEase(Ease.InBack).OnComplete (()=>{
			sceneRewardsInfo.transform.localPosition = new Vector3(1000,sceneRewardsInfo.transform.localPosition.y);
			sceneRewardsInfo.SetActive(false);
		});
	}

	public void ShowHowToScene(){
		// Unlike the other two panels, this one enters from and leaves to the left at -1000.
		sceneHowTo.transform.localPosition = new Vector3 (-1000, sceneHowTo.transform.localPosition.y);
		sceneHowTo.SetActive (true);
		sceneHowTo.transform.DOLocalMoveX (0,.3f).SetEase (Ease.Linear).OnComplete (()=>{
			sceneHowTo.transform.localPosition = new Vector3 (0, sceneHowTo.transform.localPosition.y);
		});
	}

	public void CloseHowToScreen(){
		sceneHowTo.transform.DOLocalMoveX (-1000,.3f).SetEase(Ease.InBack).OnComplete (()=>{
			sceneHowTo.transform.localPosition = new Vector3(-1000,sceneHowTo.transform.localPosition.y);
			sceneHowTo.SetActive(false);
		});
	}

	public void OpenRankPersonal(){
		textTitleRank.text = "Personal Ranking";
		SetUpDisplayRank ("personal_rank");
	}

	public void OpenRankScout(){
		textTitleRank.text = "Scout Ranking";
		SetUpDisplayRank ("scout_rank");
	}

	public void OpenRankFaction(){
		textTitleRank.text = "Faction Ranking";
		SetUpDisplayRank ("faction_rank");
	}

	// Stages
	public void OpenStage1(){
		// The static stage number must be set before the scene switch so that it is in place when
		// the play scene loads.
		PlayerStatus.RAID_STAGE_NUM = 1;
		switchScene.OpenScene ("sceneEventRaidPlay");
	}

	public void OpenStage2(){
		PlayerStatus.RAID_STAGE_NUM = 2;
		switchScene.OpenScene ("sceneEventRaidPlay");
	}

	public void OpenStage3(){
		PlayerStatus.RAID_STAGE_NUM = 3;
		switchScene.OpenScene ("sceneEventRaidPlay");
	}

	public void OpenStage4(){
		PlayerStatus.RAID_STAGE_NUM = 4;
		switchScene.OpenScene ("sceneEventRaidPlay");
	}

	public void GoHome()
	{
		switchScene.OpenScene ("sceneHome");
	}

	private void DoSetUpBossImages(JsonData mData){
		// An empty list leaves the download screen hidden and the counter untouched.
		if (mData.Count <= 0) {
			Debug.Log ("no image to download");
			return;
		}

		failDownloadCount = 0;

		// Missing PlayerPrefs entries default to "-1", so the first visit always downloads.
		string cacheVer = PlayerPrefs.GetString("boss_cache","-1");
		// On a version change, every listed file is deleted before any new download starts.
		if (!cacheVer.Equals (boss_img_cache)) {
			// remove cache
			for (int i = 0; i < mData.Count; i++) {
				// pName = data location id
				string pName = mData[i]["name"].ToString();
				string pUrl = mData[i]["url"].ToString();
				Debug.Log("Del: "+pName);
				DeleteFile(pName);
			}
		}else{
			Debug.Log("already have these files: "+ cacheVer);
			// stop download we already have the files download
			return;
		}

		// The count is set before any download starts, so the completion check compares against
		// this batch's real size.
		images_size = mData.Count;

		sceneDownload.SetActive (true);
		for (int i = 0; i < mData.Count; i++) {
			// pName = data location id
			string pName = mData[i]["name"].ToString();
			string pUrl = mData[i]["url"].ToString();

			// Each request runs asynchronously; the results can arrive in any order.
			GetBossImages(pUrl,pName);
		}

	}

	private void GetBossImages(string pUrl,string pName){
		string baseUrl = FastLinks.fastLink.HOST+pUrl;
		string imgName = string.Empty + pName;

		ObservableWWW.GetWWW(baseUrl).Subscribe(
			x => {
				// Responses whose texture is at most 10 pixels wide are counted as failures and
				// not saved.
				if(x.texture.width <= 10){
					failDownloadCount += 1;
				}else{
					// save new file
					SaveFile(x.bytes,pName);
				}
				// update count
				current_download.Value += 1;
			},
			ex => {
				failDownloadCount += 1;
				// update count
				current_download.Value += 1;
			}
		);
	}

	private static void SaveFile(byte[] data,string pName)
	{
		string folderName = "bosses";

		string dataPath = "";
		dataPath = Application.persistentDataPath+"/"+folderName;
		// The folder is created on demand before the first write.
		if (!Directory.Exists(dataPath))
		{
			Directory.CreateDirectory(dataPath);
		}
		string fileName = "/"+pName+".data";

		// Names that would resolve outside the bosses folder yield null, and nothing is written.
		dataPath = GetBossFilePath(pName);
		if (dataPath == null)
		{
			return;
		}
		BinaryFormatter formatter = new BinaryFormatter();

		FileStream saveFile = File.Create(dataPath);

		// The raw bytes are stored inside a serialized wrapper object together with their name,
		// not as a plain image file.
		ClassIconDataSer iconData = new ClassIconDataSer(data,pName);
		formatter.Serialize(saveFile, iconData);

		saveFile.Close();
	}

	private static bool GetFileExists(string pName){

		string folderName = "bosses";

		string dataPath = "";
		dataPath = Application.persistentDataPath+"/"+folderName;
		string fileName = "/"+pName+".data";

		dataPath = GetBossFilePath(pName);
		if (dataPath != null && File.Exists (dataPath)) {
			return true;
		} else {
			return false;
		}
	}

	private static void DeleteFile(string pName){

		// Errors such as a locked file are logged and swallowed so that one failure does not stop
		// the deletion loop.
		try{
			string folderName = "bosses";

			string dataPath = "";
			dataPath = Application.persistentDataPath+"/"+folderName;
			string fileName = "/"+pName+".data";

			dataPath = GetBossFilePath(pName);
			if (dataPath != null) {
				File.Delete(dataPath);
			}
		}catch(System.Exception er){
			Debug.Log("er "+er.Message);
		}

	}

	private static string GetBossFilePath(string pName){
		// Both paths are made absolute so that "." and ".." segments are resolved before comparing
		// them.
		string baseDir = Path.GetFullPath(Application.persistentDataPath+"/bosses");
		string fullPath = Path.GetFullPath(baseDir+"/"+pName+".data");
		// The trailing separator keeps a sibling folder such as "bosses2" from passing the prefix
		// check. A name like "../x" resolves outside the folder and returns null.
		string prefix = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		if (!fullPath.StartsWith(prefix, System.StringComparison.Ordinal)) {
			Debug.Log("invalid file name: "+pName);
			return null;
		}
		return fullPath;
	}


}
