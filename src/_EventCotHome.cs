/*
 * Drives an event screen: Start checks the required inspector references, starts two one-second
 * countdowns and posts the session token and user id to the event endpoint. The JSON reply fills a
 * guild ranking list, an optional team pairing list and a reward list whose rows open a card
 * selection panel. Choosing a card asks for confirmation, then posts a claim request; on success
 * the event scene is reopened. Each list keeps its created rows so a reload destroys them before
 * building new ones, and error replies map to login, no-access, server or generic host messages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI;

public class _EventCotHome : MonoBehaviour {

	public GameObject prefabrankNormal;
	public GameObject prefabSceneTeams;
	public GameObject passRewardPopup;
	public GameObject reward_ui;
	public GameObject passRankRowDesign;
	public GameObject passTeamRowDesign;
	public GameObject rewardRowDesign;
	public GameObject cardRewardItem;
	public RectTransform passScoll;
	public RectTransform passScrollTeam;
	public RectTransform passRewardScroll;
	public RectTransform selectionScroll;
	public GameObject sceneRewardChoose;
	public Transform passCanvasObject;
	public static string RANKLIST;
	private bool isActive = false;
	/// <summary>
	/// Prefix shown before the main countdown; processData sets it to "Ends in: " or "Starts in: "
	/// only when the event is enabled, otherwise the earlier value stays.
	/// </summary>
	private string time_msg = "...";
	/// <summary>
	/// When false, CountCd returns at once, so timeleft stops falling and txtTimeLeft is left
	/// unchanged.
	/// </summary>
	private bool isShowCount = true;
	/// <summary>
	/// Remaining count for the main countdown, lowered by one per CountCd tick and clamped at zero;
	/// the value comes from otherdata.timeLeft.
	/// </summary>
	private long timeleft = 0;
	private long timeRiseLeft = 0;
	public Text txtTimeLeft;
	public Text txtReward;
	public Text txtOwnRank;
	public Text txtPrizeInfo;
	public Text txtTeamTimeLeft;
	public Text txtTitleTop;
	private TimeHelper tm;
	private SwitchScene switchScene;
	/// <summary>
	/// Rows currently under passScoll; LoadRankList destroys these before adding the new rows.
	/// </summary>
	private System.Collections.Generic.List<GameObject> listItems =
		new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<GameObject> listItems_teams =
			new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<GameObject> listItemshomerewards =
		new System.Collections.Generic.List<GameObject>();
	public Sprite rankGold;
	public Sprite rankSilver;
	public Sprite rankBrozne;
	public Sprite rankDefault;
	private float rowH = 230f;

	/// <summary>
	/// Any missing reference throws here, which ends Start before the countdowns and the fetch are
	/// set up.
	/// </summary>
	void Start () {
		if (rankGold == null) 
		{
			throw new System.Exception("rankGold can't be null");
		}
		if (rankSilver == null) 
		{
			throw new System.Exception("rankSilver can't be null");
		}
		if (rankBrozne == null) 
		{
			throw new System.Exception("rankBrozne can't be null");
		}
		if (rankDefault == null) 
		{
			throw new System.Exception("rankDefault can't be null");
		}
		if (txtPrizeInfo == null) 
		{
			throw new System.Exception("txtPrizeInfo can't be null");
		}
		if (txtOwnRank == null) 
		{
			throw new System.Exception("txtOwnRank can't be null");
		}
		if (passRewardPopup == null) 
		{
			throw new System.Exception("passRewardPopup can't be null");
		}
		if (passRankRowDesign == null) 
		{
			throw new System.Exception("passRankRowDesign can't be null");
		}
		if (passScoll == null) 
		{
			throw new System.Exception("passScoll can't be null");
		}
		if (txtTimeLeft == null) 
		{
			throw new System.Exception("txtTimeLeft can't be null");
		}
		if (txtReward == null) 
		{
			throw new System.Exception("txtReward can't be null");
		}
		if (passCanvasObject == null) 
		{
			throw new System.Exception("passCanvasObject can't be null");
		}

		tm = new TimeHelper();
		switchScene = GetComponent<SwitchScene>();
		// The row templates are hidden so only the instantiated copies, which are set active,
		// appear in the lists.
		passRankRowDesign.SetActive(false);
		passTeamRowDesign.SetActive(false);
		// Both countdowns start ticking before any data arrives; until processData sets the
		// counters they sit at zero and just blank their texts. Each tick takes one second off.
		InvokeRepeating("CountCd", 0f, 1f);
		InvokeRepeating("CountCdRise", 0f, 1f);
		// The reward panel stays hidden until LoadRewardList finds at least one entry.
		reward_ui.SetActive (false);
		GetCotData();
	}//start
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowRewardPop()
	{
		passRewardPopup.SetActive(true);
	}//show
	public void HideRewardPop()
	{
		passRewardPopup.SetActive(false);
	}//hide

	public void GetCotData()
	{
		StartCoroutine (fetchCotData());
	}
	/// <summary>
	/// The spinner is ended once the request finishes whatever the outcome; a network error goes to
	/// OnHostError, any other reply body goes to processData.
	/// </summary>
	IEnumerator fetchCotData()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/cot/view_cotdata.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("token",token);
		form.AddField("userid",uid);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send ();
		FMessageBox.mb.EndSpinner(ob_spinner);
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string data = www.downloadHandler.text;
			processData(data);
		}
	}//fetch
	/// <summary>
	/// An "error" key takes precedence: "invaild_user" goes to the login handler, "no_access" to
	/// the no-access box and any other value to the host error box. Any exception, such as bad
	/// JSON, a missing key or a non-numeric count, lands in the catch and shows the host error box,
	/// while steps already done stay applied, e.g. the reward list is built before riseTime is
	/// parsed.
	/// </summary>
	private void processData(string pJsonData)
	{
		string err_s1 = "invaild_user";
		string err_s2 = "no_access";
		JsonData mData = null;
		try{
			mData = JsonMapper.ToObject(pJsonData);
			if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
			{
				string err_msg = (string)mData["error"];
				if(err_msg == err_s1)
				{
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}
				else if(err_msg == err_s2)
				{
					
					FMessageBox.mb.Show_MessageBoxInfo(
						DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody,
						passCanvasObject.gameObject,null);
				}//error no access
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo(
						DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody,
						passCanvasObject.gameObject,null);
				}// error unknown
			}//mdata error
			else
			{
				//getdata
				JsonData rankData = mData["guildranks"];
				JsonData otherInfo = mData["otherdata"];
				JsonData rewardData = mData["reward_data"];
				LoadRewardList(rewardData);
				// Prefixing "" turns each JsonData value into its text form, so numbers, strings
				// and booleans are read the same way.
				string timeleft_s = ""+otherInfo["timeLeft"];
				string enabled_s = ""+otherInfo["eventEnabled"];
				string active_s= ""+otherInfo["eventActive"];
				string reward_s = ""+otherInfo["rewardText"];
				string title_s = ""+otherInfo["rankTitle"];
				string ownrank_s = ""+otherInfo["ownRank"];
				txtReward.text = reward_s;
				txtTitleTop.text = title_s;
				txtOwnRank.text = ownrank_s;
				string riseTime_s = ""+otherInfo["riseTime"];
				// A non-numeric riseTime throws here, and the rank list is then never loaded.
				timeRiseLeft = (long)long.Parse(riseTime_s);

				// A zero or negative value shows "Active", but the next CountCdRise tick clamps to
				// zero and replaces it with an empty text.
				if(timeRiseLeft <=0)
				{
					txtTeamTimeLeft.text ="Active";
				}else
				{
					string ttm = tm.GetTimeLeft(timeRiseLeft);
					txtTeamTimeLeft.text = ttm;
				}

				string teams_s = ""+otherInfo["isShowTeams"];
				// The flag is matched by substring, so "1" and "10" both count as set; when it is
				// not set the teams panel is left in its current state.
				if(teams_s.Contains("1"))
				{
					JsonData teams = mData["teams"];
					LoadTeamList(teams);
					ShowTeams();
				}

				// Only the counter is set here; the text is refreshed by the next CountCd tick.
				timeleft = (long)long.Parse(timeleft_s);
				if(enabled_s.Contains("1"))
				{
					if(active_s.Contains("1"))
					{
						time_msg = "Ends in: ";
					}else
					{
						time_msg = "Starts in: ";
					}
					
				}else
				{
					// The "..." shows only until the next tick; if timeleft is above zero that
					// tick writes time_msg plus the remaining time.
					txtTimeLeft.text = "...";
				}

				LoadRankList(rankData);
			}//setup list
		}catch(System.Exception e)
		{
			FMessageBox.mb.Show_MessageBoxInfo(
								DataErrors.dataError.ErrorHostTitle,
								DataErrors.dataError.ErrorHostBody, 
								passCanvasObject.gameObject,null);
			Debug.Log("expection: " + e.ToString());
		}
	}//process data
	/// <summary>
	/// Builds one row per ranking entry under passScoll after destroying the rows from the previous
	/// load.
	/// </summary>
	private void LoadRankList(JsonData mData)
	{
		Debug.Log("size: "+mData.Count);
		foreach(GameObject each in listItems)
		{
			Destroy(each);
		}//destroy all
		for(int i=0;i<mData.Count; i++)
		{
			GameObject newRow = Instantiate(passRankRowDesign) as GameObject;
			newRow.SetActive(true);

			Text txt_rank = null;
			Text txt_gp = null;
			Text txt_fp = null;
			Image imgRank = null;
			// A missing child is rethrown as a new exception, which reaches the catch in
			// processData; the rows built so far stay and the rest are skipped.
			try{
				txt_fp = newRow.transform.Find("TextFP").GetComponent<Text>();
				txt_gp = newRow.transform.Find("TextGP").GetComponent<Text>();
				txt_rank = newRow.transform.Find("TextRank").GetComponent<Text>();
				imgRank = newRow.transform.Find("rankIcon").GetComponent<Image>();
			}catch(System.Exception e)
			{
				Debug.Log("Failed to get some text objects!" + e.ToString());
				throw new System.Exception("Trying to find objects not inside the view");
			}//catch

			string nameG = ""+mData[i]["guildName"];
			string idG = ""+mData[i]["guildId"];
			string gp = ""+mData[i]["guildGp"];
			string fp = ""+mData[i]["guildFp"];
			string title = ""+mData[i]["guildTitleTag"];
			string rank = ""+mData[i]["guildRank"];
			// guildRank picks the icon: "1" gives rankGold, "2" rankSilver, "3" rankBrozne, and
			// any other number, e.g. "4", gives rankDefault; a non-numeric rank throws.
			int rankn = int.Parse(rank);
			txt_rank.text = "#"+rank + " "+nameG;
			txt_gp.text = ""+gp;//points from cot
			txt_fp.text = ""+fp;

			if(rankn==1){
				imgRank.sprite = rankGold;
			}else if(rankn==2){
				imgRank.sprite = rankSilver; 
			}else if(rankn==3){
				imgRank.sprite = rankBrozne;
			}else{
				imgRank.sprite = rankDefault;
			}//end else rank icon

			// Passing false keeps the row's local layout instead of its world position, so it fits
			// the scroll content.
			newRow.transform.SetParent(passScoll.transform,false);
			listItems.Add(newRow);
		}//for each item

	}//load rank list
	/// <summary>
	/// Each entry describes one pairing; the guild1_* fields fill the "guild1" child and the
	/// guild2_* fields the "guild2" child of a new row under passScrollTeam.
	/// </summary>
	private void LoadTeamList(JsonData mData)
	{
		foreach(GameObject each in listItems_teams)
		{
			Destroy(each);
		}//destroy all
		for(int i=0;i<mData.Count; i++)
		{
			GameObject newRow = Instantiate(passTeamRowDesign) as GameObject;
			newRow.SetActive(true);
			GameObject team1 = newRow.transform.Find("guild1").gameObject;
			GameObject team2 = newRow.transform.Find("guild2").gameObject;
			Text txt_team1name = team1.transform.Find("guild1Name").GetComponent<Text>();
			Text txt_team2name = team2.transform.Find("guild2Name").GetComponent<Text>();
			Text txt_team1fp = team1.transform.Find("guild1Fp").GetComponent<Text>();
			Text txt_team2fp = team2.transform.Find("guild2Fp").GetComponent<Text>();
			string guild1_name = ""+mData[i]["guild1_name"] ;
			string guild2_name = ""+mData[i]["guild2_name"];
			string guild1_fp = ""+mData[i]["guild1_fp"];
			string guild2_fp = ""+mData[i]["guild2_fp"];
			txt_team1name.text = ""+guild1_name;
			txt_team2name.text = ""+guild2_name;
			txt_team1fp.text = ""+guild1_fp;
			txt_team2fp.text = ""+guild2_fp;
			newRow.transform.SetParent(passScrollTeam.transform,false);
			listItems_teams.Add(newRow);
		}//for each item

	}//load team list
	/// <summary>
	/// An empty list hides the reward panel and returns before the old rows are destroyed;
	/// otherwise the panel is shown and rebuilt with one row per reward.
	/// </summary>
	private void LoadRewardList(JsonData mData)
	{
		if(mData.Count <=0)
		{
			reward_ui.SetActive (false);
			return;
		}
		reward_ui.SetActive (true);
		foreach(GameObject each in listItemshomerewards)
		{
			Destroy(each);
		}//destroy all
		for(int i=0;i<mData.Count; i++)
		{
			GameObject newRow = Instantiate(rewardRowDesign) as GameObject;
			newRow.SetActive(true);

			string rname = ""+mData[i]["name"];
			string rtype = ""+mData[i]["type"];
			string rid = ""+mData[i]["id"];
			JsonData rpayload = mData[i]["payload"];
		
			Text txt_name = newRow.transform.Find("TextName").GetComponent<Text>();
			Button btnSelect = newRow.transform.Find("ButtonChoose").GetComponent<Button>();
			txt_name.text = rname;

			// rpayload, rtype and rid are declared inside the loop, so each button's closure keeps
			// its own row's values rather than the last entry's.
			btnSelect.onClick.AddListener(()=>{
				OnShowPayload(rpayload,rtype,rid);
			});

			newRow.transform.SetParent(passRewardScroll.transform,false);
			listItemshomerewards.Add(newRow);
		}//for each item

	}//load reward list

	private void OnShowPayload(JsonData mData,string ptype,string pid)
	{
		LoadSelectionUi(mData,ptype,pid);
	}//on show

	private System.Collections.Generic.List<GameObject> listItemsselect =
		new System.Collections.Generic.List<GameObject>();
	/// <summary>
	/// The choose panel is opened before the count check, so an empty payload shows the panel with
	/// the previous selection rows still in it. Each payload entry supplies a card_id, whose name
	/// and thumbnail come from CardManager.
	/// </summary>
	private void LoadSelectionUi(JsonData mData,string pType, string pId)
	{
		ShowRewardChoose ();
		if(mData.Count <=0)
		{
			return;
		}
		foreach(GameObject each in listItemsselect)
		{
			Destroy(each);
		}//destroy all
		for(int i=0;i<mData.Count; i++)
		{
			GameObject newRow = Instantiate(cardRewardItem) as GameObject;
			newRow.SetActive(true);

			string rname = "";
			string rinfo = ""+mData[i]["info"];
			string rcard_id = ""+mData[i]["card_id"];

			FCard fc = CardManager.cardManager.getFCard(rcard_id); 
			Sprite simg = CardManager.cardManager.getFCardSpriteThumbnail (rcard_id);
			rname = fc.cardName;

			Text txt_name = newRow.transform.Find("TextName").GetComponent<Text>();
			Text txt_info= newRow.transform.Find("TextInfo").GetComponent<Text>();
			// The thumbnail is set on the Image of the row root itself, not on a child.
			Image imgcard = newRow.transform.GetComponent<Image>();
			imgcard.sprite = simg;

			Button btnSelect = newRow.transform.Find("ButtonSelect").GetComponent<Button>();
			txt_name.text = rname;
			txt_info.text = rinfo;
			btnSelect.onClick.AddListener(()=>{
				OnClaimReward(rcard_id,pType,pId);
			});

			newRow.transform.SetParent(selectionScroll.transform,false);
			listItemsselect.Add(newRow);
		}//for each item
	}//load selection
	/// <summary>
	/// The claim coroutine starts only when the confirm callback runs; the callback's string
	/// argument is not used.
	/// </summary>
	private void OnClaimReward(string pCard_id,string pType, string _id)
	{
		FMessageBox.mb.Show_ConfirmMessageBox("Confirm",
				"Are you sure you want to claim this reward?",
				passCanvasObject.gameObject,
				(string a)=>{
				StartCoroutine(DoClaimReward(_id,pCard_id,pType));
			},null);
	}//on claim

	public void ShowRewardChoose()
	{
		sceneRewardChoose.SetActive(true);
	}//show
	public void HideRewardChoose()
	{
		sceneRewardChoose.SetActive(false);
	}

	public void GoHome()
	{
		switchScene.OpenScene ("sceneHome");
	}
	public void ShowRankNormal()
	{
		prefabrankNormal.SetActive (true);
	}
	public void HideRankNormal()
	{
		prefabrankNormal.SetActive (false);
	}

	public void ShowTeams()
	{
		prefabSceneTeams.SetActive (true);
	}
	public void HideTEams()
	{
		prefabSceneTeams.SetActive (false);
	}

	/// <summary>
	/// OnClaimReward passes (_id, pCard_id, pType), which matches this order of reward id, card id
	/// and reward type.
	/// </summary>
	IEnumerator DoClaimReward(string pId,string pCard,string pType)
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/cot/claim_cot_reward.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("token",token);
		form.AddField("userid",uid);
		form.AddField ("id",pId);
		form.AddField ("card",pCard);
		form.AddField ("type",pType);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send ();
		FMessageBox.mb.EndSpinner(ob_spinner);
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string data = www.downloadHandler.text;
			string err_s1 = "invaild_user";
			string err_s2 = "no_access";
			string success = "success";
			string srv_err = "server_error";
			JsonData mData = null;
			try{
				mData = JsonMapper.ToObject(data);
				// Every reply, success included, is read through the "error" key; a reply without
				// that key shows nothing.
				if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
				{
					string err_msg = (string)mData["error"];
					if(err_msg == err_s1)
					{
						GameOffManage.gamemanage.OnLoginInvaild(data);
					}else if(err_msg == srv_err)
					{
						// A "server_error" reply carries its own title and text in s_title and
						// s_text, shown as given.
						string mtitle = mData["s_title"].ToString();
						string mtext = mData["s_text"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo(
							mtitle,
							mtext,
							passCanvasObject.gameObject,(string a)=>{});
					}else if(err_msg == err_s2)
					{
						
						FMessageBox.mb.Show_MessageBoxInfo(
							DataErrors.dataError.ErrorNoAccessTitle,
							DataErrors.dataError.ErrorNoAccessBody,
							passCanvasObject.gameObject,null);
					}//error no access
					else if(err_msg == success)
					{
						string msg = mData["msg"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo( "Success",
							""+msg,
							passCanvasObject.gameObject,(string a)=>{
							// Reopening the event scene after the success box is closed reloads
							// the data, so the claimed reward is shown in its new state.
							switchScene.OpenScene("sceneEventCot");
						});
					}
					else
					{
						FMessageBox.mb.Show_MessageBoxInfo(
							DataErrors.dataError.ErrorHostTitle,
							DataErrors.dataError.ErrorHostBody,
							passCanvasObject.gameObject,null);
					}// error unknown
				}//mdata error
			}catch(System.Exception e)
			{
				FMessageBox.mb.Show_MessageBoxInfo(
					DataErrors.dataError.ErrorHostTitle,
					DataErrors.dataError.ErrorHostBody,
					passCanvasObject.gameObject,null);
				Debug.Log("expection: " + e.ToString());
			}
		}
	}//do claim reward

	/// <summary>
	/// Lowers the count before checking it: from 90 the tick shows time_msg with 89 formatted by
	/// TimeHelper; from 1 it reaches 0 and the text is blanked.
	/// </summary>
	private void CountCd()
	{
		if(isShowCount == false){return;}
		timeleft--;
		
		if(timeleft <0)
		{
			timeleft = 0;
		}//lower bound
		if(timeleft <=0)
		{
			txtTimeLeft.text = "";
			return;
		}//inactivate
		string mLeft = tm.GetTimeLeft(timeleft);
		txtTimeLeft.text = time_msg+""+mLeft;
		return;
	}//cd
	/// <summary>
	/// Works like CountCd but has no isShowCount check and shows the remaining time without a
	/// prefix.
	/// </summary>
	private void CountCdRise()
	{
		timeRiseLeft--;
		
		if(timeRiseLeft <0)
		{
			timeRiseLeft = 0;
		}//lower bound
		if(timeRiseLeft <=0)
		{
			txtTeamTimeLeft.text = "";
			return;
		}
		string mLeft = tm.GetTimeLeft(timeRiseLeft);
		txtTeamTimeLeft.text = mLeft;
		
	}//cd
}//class
