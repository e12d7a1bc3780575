/*
 * Drives the arena battle tab. It posts the session to the server, turns the reply into the
 * player's own defense team and a list of opponent rows, and lets the player pick an opponent to
 * fight. Picking a row copies that opponent's data into static fields on FBattleData and
 * _ArenaBattle, and a second request must succeed before arenaFightEffect.SetUp runs. The same
 * first reply also carries three rank tables, which are cached in fields so ShowRank can draw them
 * later without another request. Reloading asks for confirmation, posts a reload request, and on
 * success fetches the list again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Networking;
using System;

public class ArenaBattleList : MonoBehaviour {
	/// <summary>
	/// Template row for the opponent list. It is hidden in Start and cloned once per opponent in
	/// RenderList, so the template itself never shows as an entry.
	/// </summary>
	public GameObject rowDesign;
	public GameObject contentBody;
	public GameObject sceneBattleList;
	private ArenaHome arenaHome;
	public GameObject passCanvas;

	public GameObject sceneRank;
	public GameObject rankScroll;
	public GameObject rankRowDesign;
	public GameObject no_item_ui;
	public GameObject rank_no_item_ui;
	public GameObject sceneSeasonReward;
	public GameObject buttonReloadAlert;
	public GameObject rankMorePopUp;
	public TextMeshProUGUI textRankPopTitle;
	public ScrollRect scrollRect;

	private SwitchScene switchScene;

	/// <summary>
	/// Rank tables taken from the latest successful opponents reply. They stay null until then, and
	/// ShowRank treats null as an empty list.
	/// </summary>
	private JsonData mRank = null;
	private JsonData mRankOld = null;
	private JsonData mRankLifeTime = null;
	public FArenaFightEffect arenaFightEffect;

	public Sprite spGold;
	public Sprite spSliver;
	public Sprite spBrozne;
	public Sprite spNormal;


	/// <summary>
	/// arrayObjects and arrayBattleData are filled in step, one row and its team per opponent, and
	/// both are emptied together at the start of each RenderList.
	/// </summary>
	private List<GameObject> arrayObjects = new List<GameObject>();
	private List<FBattleData> arrayBattleData = new List<FBattleData>();
	/// <summary>
	/// Rows built by ShowRank, destroyed before the next table is drawn.
	/// </summary>
	private List<GameObject> arrayRank = new List<GameObject>();
	//-------

	void Start()
	{
		// Both components are looked up on this same GameObject; Show and the error callbacks that
		// return to sceneHome depend on them.
		arenaHome = this.GetComponent<ArenaHome>();
		switchScene = this.GetComponent<SwitchScene>();
		rowDesign.SetActive(false);
	}

	void Update()
	{

	}

	public void ShowMoreRank()
	{
		rankMorePopUp.SetActive(true);
	}

	public void HideMoreRank()
	{
		rankMorePopUp.SetActive(false);
	}

	/// <summary>
	/// Hides the other tabs and fades the list panel in from full transparency over 0.3 seconds,
	/// then starts the fetch right after starting the fade, so rows may appear while the fade is
	/// still running.
	/// </summary>
	public void Show()
	{
		arenaHome.HideAllTabs();
		arenaHome.SetButton(ArenaHome.BTN_BATTLE);
		sceneBattleList.GetComponent<CanvasGroup>().alpha = 0f;
		sceneBattleList.SetActive(true);
		Juice.Instance.FadeGroup(sceneBattleList.GetComponent<CanvasGroup>(), 0.3f, 1f, true, () =>
		{

		});
		GetData();
	}

	public void GetData()
	{
		StartCoroutine(DoGetData());
	}

	/// <summary>
	/// Posts the user id and session token, keeping a spinner up for the length of the request. The
	/// reply is parsed in a try block, and the team and opponents are built only when its "error"
	/// field equals "success", so a reply lacking an "error" key does nothing visible. Transport
	/// errors go to OnHostError, and parse failures show the host error box and return to sceneHome
	/// when it closes.
	/// </summary>
	IEnumerator DoGetData()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/battle/getopponents.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		bool isSuccss = false;
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string response = www.downloadHandler.text;
			JsonData post = null;
			try
			{
				post = JsonMapper.ToObject(response);
				if (FMessageBox.mb.JsonDataContainsKey(post, "error"))
				{
					string error = (string)post["error"];

					// The server_error case reads its title and text from the reply, and an
					// s_control of "1" sends the player home when the box closes; any unknown code
					// always sends them home.
					switch (error)
					{
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(response);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
							break;
						case "server_error":
							string e_title = post["s_title"].ToString();
							string e_text = post["s_text"].ToString();
							string s_control = post["s_control"].ToString();
							FMessageBox.mb.Show_MessageBoxInfo(e_title, e_text, passCanvas, (string a) =>
							{
								if (s_control.Equals("1"))
								{
									switchScene.OpenScene("sceneHome");
								}
							});
							break;
						case "success":
							isSuccss = true;
							break;

						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string a) =>
							{
								switchScene.OpenScene("sceneHome");
							});
							break;
					}
				}
			}
			catch (Exception ex)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) =>
				{
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}
			// isSuccss can only be true after post was parsed, so post is non-null here. Own data
			// is built first, so _ArenaBattle.battleDataOwn is set before any fight button exists.
			if (isSuccss)
			{
				JsonData battledata = post["battledata"];
				JsonData own_battle = post["own_data"];
				mRank = post["rank"];
				mRankOld = post["rankold"];
				mRankLifeTime = post["ranklifetime"];
				string pKey = post["keys"].ToString();

				MakeDataOwn(own_battle);
				RenderList(battledata, pKey);
			}
		}
	}

	/// <summary>
	/// Builds the player's own defense team from own_data into _ArenaBattle.battleDataOwn and the
	/// static player fields on FBattleData. Each array entry builds a fresh FBattleData and assigns
	/// it, so with several entries the last one is what stays.
	/// </summary>
	void MakeDataOwn(JsonData mData)
	{
		FSpellInfo mFSpellInfo = new FSpellInfo();
		for (int i = 0; i < mData.Count; i++)
		{
			FBattleData battleData = new FBattleData();
			string uid = mData[i]["uid"].ToString();
			string uname = mData[i]["uname"].ToString();
			string cardimg = mData[i]["cardimg"].ToString();
			string season_mmr = mData[i]["season_mmr"].ToString();
			string season_wins = mData[i]["season_wins"].ToString();
			string comment = mData[i]["comment"].ToString();

            #region ----Team----
            JsonData mTeam = mData[i]["def"];
			FBattleData.playerName = uname;
			FBattleData.playerRank = "Points: " + season_mmr;
			FBattleData.playerComment = comment;
			FBattleData.playerCardimg = cardimg;

            // Each team entry is one slot. Its spells are resolved first so their speed can be
            // summed onto the slot's card.
            for (int t = 0; t < mTeam.Count; t++)
			{
				string slot_number = mTeam[t]["slot_number"].ToString();
				JsonData mCard = mTeam[t]["card"];
				JsonData mSpells = mTeam[t]["spells"];
				int speed = 0;
				for (int p = 0; p < mSpells.Count; p++)
				{
					string slot_number_spell = mSpells[p]["slot_number"].ToString();
					string spellImg = "" + mSpells[p]["spellimg"].ToString();
					string spellLevel = "" + mSpells[p]["lvl"].ToString();
					string spell_uid = "" + mSpells[p]["spelluid"].ToString();
					// The lookup is by image id and level. Spells it cannot resolve are dropped
					// and add no speed.
					ArenaSpell spell = mFSpellInfo.GetSpell(spellImg, int.Parse(spellLevel));
					if (spell != null)
					{
						spell.spell_uid = spell_uid;
						spell.spellLevel = int.Parse(spellLevel);
						spell.SpellId = spellImg;
						spell.slot = int.Parse(slot_number_spell);
						spell.parentSlot = int.Parse(slot_number);
						speed += EW.GetSpeedPerSpell(spell.Rarity, spell.spellLevel);
						battleData.arraySpells.Add(spell);
					}
				}
				// An empty card object means the slot has no card, though its spells were still
				// added to arraySpells.
				if (mCard.Count > 0)
				{
                    string card_imgid = "" + mCard["card_imgid"];
					string atk = "" + mCard["atk"];
					string def = "" + mCard["def"];
					string lvl = "" + mCard["lvl"];
					string maxlvl = "" + mCard["maxlvl"];
					string card_uid = "" + mCard["card_uid"];
					string hp = mCard["hp"].ToString();
					string slot_speed = mCard["speed"].ToString();
					FCard mFCard = CardManager.cardManager.getFCard(card_imgid);
					mFCard._slot = int.Parse(slot_number);
					mFCard.cardAtk = atk;
					mFCard.cardDef = def;
					mFCard.cardLevel = lvl;
					mFCard.cardMaxLevel = maxlvl;
					mFCard.cardUID = card_uid;
					mFCard.cardHp = hp;
					// Card speed is the server's base speed plus the per-spell bonuses of this
					// slot. For example, a base of 10 with two spells whose GetSpeedPerSpell calls
					// return 2 and 3 gives 15.
					mFCard.cardSpeed = int.Parse(slot_speed);
					mFCard.cardSpeed += speed;

					battleData.arrayCards.Add(mFCard);
				}
			}
			#endregion

			_ArenaBattle.battleDataOwn = battleData;
		}
	}

	/// <summary>
	/// Rebuilds the opponent list from battledata, decoding each opponent's team the same way as
	/// MakeDataOwn but into a per-row FBattleData. pKey is the reply's keys value and is passed
	/// unchanged to every row's fight button. An empty array shows the no-item panel and the reload
	/// button instead of rows.
	/// </summary>
	void RenderList(JsonData mData, string pKey)
	{
		// Old rows are destroyed first so repeated fetches do not stack entries under contentBody.
		foreach (GameObject o in arrayObjects) Destroy(o);
		arrayObjects.Clear();
		arrayBattleData.Clear();

		no_item_ui.SetActive(false);
		buttonReloadAlert.SetActive(false);
		if (mData.Count <= 0)
        {
			no_item_ui.SetActive(true);
			buttonReloadAlert.SetActive(true);
			return;
        }


		FSpellInfo mFSpellInfo = new FSpellInfo();
		for (int i = 0; i < mData.Count; i++)
		{
			FBattleData battleData = new FBattleData();
			string _uid = mData[i]["uid"].ToString();
			string uname = mData[i]["uname"].ToString();
			string cardimg = mData[i]["cardimg"].ToString();
			string season_mmr = mData[i]["season_mmr"].ToString();
			string season_wins = mData[i]["season_wins"].ToString();
			string comment = mData[i]["comment"].ToString();
			string status = mData[i]["status"].ToString();

			#region ----Team----
			JsonData mTeam = mData[i]["def"];
			for (int t = 0; t < mTeam.Count; t++)
			{
				string slot_number = mTeam[t]["slot_number"].ToString();
				JsonData mCard = mTeam[t]["card"];
				JsonData mSpells = mTeam[t]["spells"];
				int speed = 0;
				for (int p = 0; p < mSpells.Count; p++)
				{
					string slot_number_spell = mSpells[p]["slot_number"].ToString();
					string spellImg = "" + mSpells[p]["spellimg"].ToString();
					string spellLevel = "" + mSpells[p]["lvl"].ToString();
					string spell_uid = "" + mSpells[p]["spelluid"].ToString();
					ArenaSpell spell = mFSpellInfo.GetSpell(spellImg, int.Parse(spellLevel));
					if (spell == null)
					{
						continue;
					}
					spell.spell_uid = spell_uid;
					spell.spellLevel = int.Parse(spellLevel);
					spell.SpellId = spellImg;
					spell.slot = int.Parse(slot_number_spell);
					spell.parentSlot = int.Parse(slot_number);
					speed += EW.GetSpeedPerSpell(spell.Rarity, spell.spellLevel);
					battleData.arraySpells.Add(spell);
				}
				if (mCard.Count > 0)
				{
                    string card_imgid = "" + mCard["card_imgid"];
					string atk = "" + mCard["atk"];
					string def = "" + mCard["def"];
					string lvl = "" + mCard["lvl"];
					string maxlvl = "" + mCard["maxlvl"];
					string card_uid = "" + mCard["card_uid"];
					string hp = mCard["hp"].ToString();
					string slot_speed = mCard["speed"].ToString();
					FCard mFCard = CardManager.cardManager.getFCard(card_imgid);
					mFCard._slot = int.Parse(slot_number);
					mFCard.cardAtk = atk;
					mFCard.cardDef = def;
					mFCard.cardLevel = lvl;
					mFCard.cardMaxLevel = maxlvl;
					mFCard.cardUID = card_uid;
					mFCard.cardHp = hp;
					mFCard.cardSpeed = int.Parse(slot_speed);
					mFCard.cardSpeed += speed;
					battleData.arrayCards.Add(mFCard);

				}

			}
			#endregion


			// The template must contain children named textName, textRank, ButtonFight and pic;
			// otherwise Find returns null and the GetComponent call throws.
			GameObject row = Instantiate(rowDesign) as GameObject;
			row.SetActive(true);
			TextMeshProUGUI textName = row.transform.Find("textName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI textRank = row.transform.Find("textRank").GetComponent<TextMeshProUGUI>();
			Button bFight = row.transform.Find("ButtonFight").GetComponent<Button>();
			Image pic = row.transform.Find("pic").GetComponent<Image>();

			// A status of 1 keeps the row visible but disables its fight button, and any other
			// number enables it. A non-numeric status makes int.Parse throw.
			int nStatus = int.Parse(status);
			if (nStatus == 1)
			{
				bFight.interactable = false;
			}
			else
			{
				bFight.interactable = true;
			}

			// battleData, _uid, uname and the other captured locals are declared inside the loop,
			// so each row's listener captures its own opponent rather than the last one.
			bFight.onClick.AddListener(() =>
			{
				StartBattle(battleData, _uid, pKey, uname, season_mmr, comment, cardimg);
			});

			textName.text = "" + uname;
			textRank.text = "Points " + season_mmr;
			pic.sprite = CardManager.cardManager.getFCardSpriteThumbnail(cardimg);
			// Passing false keeps the row's local layout values instead of preserving its world
			// position under the new parent.
			row.transform.SetParent(contentBody.transform, false);
			arrayObjects.Add(row);
			arrayBattleData.Add(battleData);
		}


	}

	/// <summary>
	/// Stores the chosen opponent in static fields: display values go on FBattleData, and team, key
	/// and opponent id go on _ArenaBattle. These are written before the verify request, so they
	/// hold the pick even if the server refuses the battle.
	/// </summary>
	public void StartBattle(FBattleData pBattle, string pOtherid, string pKey, string enName, string enRank, string enComment, string enCardimg)
	{
		FBattleData.enName = enName;
		FBattleData.enRank = "Points: " + enRank;
		FBattleData.enComment = enComment;
		FBattleData.enCardimg = enCardimg;

        _ArenaBattle.enemy_name = enName;
		_ArenaBattle.battleData = pBattle;
		_ArenaBattle.x_key = pKey;
		_ArenaBattle.op_id = pOtherid;
		VerifyBattle(pOtherid);
    }

	public void VerifyBattle(string potherid)
	{
		StartCoroutine(DoVerifyBattle(potherid));
	}

	/// <summary>
	/// Asks the server to start a battle against potherid, using the same request shape and error
	/// handling as DoGetData. Only a "success" reply runs arenaFightEffect.SetUp.
	/// </summary>
	IEnumerator DoVerifyBattle(string potherid)
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/battle/battle_start.php";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		form.AddField("oid", potherid);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		bool isSuccss = false;
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string response = www.downloadHandler.text;
			JsonData post = null;
			try
			{
				post = JsonMapper.ToObject(response);
				if (FMessageBox.mb.JsonDataContainsKey(post, "error"))
				{
					string error = (string)post["error"];

					switch (error)
					{
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(response);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
							break;
						case "server_error":
							string e_title = post["s_title"].ToString();
							string e_text = post["s_text"].ToString();
							string s_control = post["s_control"].ToString();
							FMessageBox.mb.Show_MessageBoxInfo(e_title, e_text, passCanvas, (string a) => {
								if (s_control.Equals("1"))
								{
									switchScene.OpenScene("sceneHome");
								}
							});
							break;
						case "success":
							isSuccss = true;
							break;

						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string a) => {
								switchScene.OpenScene("sceneHome");
							});
							break;
					}
				}
			}
			catch (Exception ex)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}
		}
		// This check sits outside the else, but isSuccss stays false on a transport error, so
		// nothing runs in that case.
		if (isSuccss)
		{

			arenaFightEffect.SetUp();

		}
	}

	/// <summary>
	/// The reload request is started from the confirm box's callback rather than directly.
	/// </summary>
	public void ReloadRankBattle()
	{
		FMessageBox.mb.Show_ConfirmMessageBox("Reload", "Are you sure you want to reload the opponents list?", passCanvas, (string a) => {
			StartCoroutine(DoReloadRankBattle());
		}  );
	}

	/// <summary>
	/// Asks the server for a new set of opponents, with the same error handling as the other
	/// requests. On success GetData fetches and redraws the list, so each reload makes two round
	/// trips.
	/// </summary>
	IEnumerator DoReloadRankBattle()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/battle/battle_reload.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = null;
		ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
		bool isSuccss = false;
		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string response = www.downloadHandler.text;
			JsonData post = null;
			try
			{
				post = JsonMapper.ToObject(response);
				if (FMessageBox.mb.JsonDataContainsKey(post, "error"))
				{
					string error = (string)post["error"];

					switch (error)
					{
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(response);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
							break;
						case "server_error":
							string e_title = post["s_title"].ToString();
							string e_text = post["s_text"].ToString();
							string s_control = post["s_control"].ToString();
							FMessageBox.mb.Show_MessageBoxInfo(e_title, e_text, passCanvas, (string a) => {
								if (s_control.Equals("1"))
								{
									switchScene.OpenScene("sceneHome");
								}
							});
							break;
						case "success":
							isSuccss = true;
							break;

						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string a) => {
								switchScene.OpenScene("sceneHome");
							});
							break;
					}
				}
			}
			catch (Exception ex)
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
					switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + ex.ToString());
			}
		}
		if (isSuccss)
		{
			GetData();
		}
	}

	/// <summary>
	/// pWhich picks the table: 1 is the current season, 2 the previous season and 3 lifetime. Any
	/// other value leaves mData null and the title empty, so the no-item panel shows.
	/// </summary>
	public void ShowRank(int pWhich)
	{
		JsonData mData = null;
		rank_no_item_ui.SetActive(false);
		string rankTitle = string.Empty;
		switch (pWhich)
		{
			case 1:
				mData = mRank;
				rankTitle = "RANK";
				break;
			case 2:
				mData = mRankOld;
				rankTitle = "previous SEASON RANK";
				break;
			case 3:
				mData = mRankLifeTime;
				rankTitle = "LIFETIME BEST RANK";
				break;
		}

		// The title is set before the empty checks, so the header matches the chosen tab even when
		// no rows are shown.
		rankTitle = rankTitle.ToUpper();
		textRankPopTitle.text = rankTitle;

		if (mData == null)
        {
			rank_no_item_ui.SetActive(true);
			return;
		}

		if (mData.Count <= 0)
		{
			rank_no_item_ui.SetActive(true);
			return;
		}



		// The panel is scrolled back to the top, made transparent and placed at (0, 82). It is
		// then tweened over 0.1 seconds and faded in over 0.2 seconds.
		foreach (GameObject o in arrayRank) Destroy(o);
		arrayRank.Clear();
		scrollRect.verticalNormalizedPosition = 1f;
		sceneRank.GetComponent<CanvasGroup>().alpha = 0f;
		sceneRank.transform.localPosition = new Vector2(0f, 82f);
		sceneRank.SetActive(true);
		Juice.Instance.Tween(sceneRank.GetComponent<RectTransform>(), 0.1f, new Vector3(0f, -82f), Juice.Instance.Linear);
		Juice.Instance.FadeGroup(sceneRank.GetComponent<CanvasGroup>(), 0.2f, 1f, true, () =>
		{
			sceneRank.SetActive(true);
		});


		// pos counts rows in reply order. Medals go by that position, not by the rank value shown
		// in textRank: the first three entries get gold, silver and bronze, and the rest get the
		// normal icon.
		int pos = 0;
		foreach (JsonData dData in mData)
		{
			pos++;
			string uid = dData["uid"].ToString();
			string uname = dData["uname"].ToString();
			string cardimg = dData["cardimg"].ToString();
			string season_mmr = dData["season_mmr"].ToString();
			string season_wins = dData["season_wins"].ToString();
			string rank = dData["rank"].ToString();
			GameObject row = Instantiate(rankRowDesign) as GameObject;
			row.SetActive(true);
			TextMeshProUGUI textName = row.transform.Find("textName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI textPoints = row.transform.Find("textPoints").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI textRank = row.transform.Find("textRank").GetComponent<TextMeshProUGUI>();
			Image icon = row.transform.Find("icon").GetComponent<Image>();

			switch (pos)
			{
				case 1:
					icon.sprite = spGold;
					break;
				case 2:
					icon.sprite = spSliver;
					break;
				case 3:
					icon.sprite = spBrozne;
					break;
				default:
					icon.sprite = spNormal;
					break;
			}


			textName.text = "" + uname;
			textPoints.text = "Points: " + season_mmr;
			textRank.text = "" + rank;
			row.transform.SetParent(rankScroll.transform, false);
			arrayRank.Add(row);
		}
	}

	/// <summary>
	/// Tweens the panel and fades it to zero over 0.3 seconds. It is deactivated only in the fade
	/// callback, after the fade finishes. Rows are kept until the next ShowRank.
	/// </summary>
	public void HideRank()
	{
		Juice.Instance.Tween(sceneRank.GetComponent<RectTransform>(), 0.2f, new Vector3(0f, 30f), Juice.Instance.Linear);
		Juice.Instance.FadeGroup(sceneRank.GetComponent<CanvasGroup>(), 0.3f, 0f, true, () =>
		{
			sceneRank.SetActive(false);
		});

	}

	/// <summary>
	/// Uses the same slide-and-fade entry as the rank panel but with a 0.6 second fade. The text
	/// comes from the static ArenaHome.ARENA_REWARD, so nothing is fetched here.
	/// </summary>
	public void ShowSeasonRewards()
	{
		sceneSeasonReward.GetComponent<CanvasGroup>().alpha = 0f;
		sceneSeasonReward.transform.localPosition = new Vector2(0f, 82f);
		sceneSeasonReward.SetActive(true);
		TextMeshProUGUI textRewards = sceneSeasonReward.transform.Find("textRewards").GetComponent<TextMeshProUGUI>();
		Juice.Instance.Tween(sceneSeasonReward.GetComponent<RectTransform>(), 0.2f, new Vector3(0f, -82f), Juice.Instance.Linear);
		Juice.Instance.FadeGroup(sceneSeasonReward.GetComponent<CanvasGroup>(), 0.6f, 1f, true, () =>
		{
			sceneSeasonReward.SetActive(true);
		});
		textRewards.text = ArenaHome.ARENA_REWARD;
	}

	/// <summary>
	/// Mirrors HideRank for the rewards panel, deactivating it only once the 0.3 second fade-out
	/// completes.
	/// </summary>
	public void HideSeasonRewards()
	{
		Juice.Instance.Tween(sceneSeasonReward.GetComponent<RectTransform>(), 0.2f, new Vector3(0f, 30f), Juice.Instance.Linear);
		Juice.Instance.FadeGroup(sceneSeasonReward.GetComponent<CanvasGroup>(), 0.3f, 0f, true, () =>
		{
			sceneSeasonReward.SetActive(false);
		});
	}

}
