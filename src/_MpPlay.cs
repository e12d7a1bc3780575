/*
 * Runs a stage of repeated attacks against enemies. Each tap spends energy on the server, plays
 * hit and reward effects, replaces the enemy, and adds a per-stage amount to a progress value.
 * Stage, progress and attack count are read from PlayerStatus at Start. The isOver flag gates
 * input so only one attack chain runs at a time. PerformAtk starts the coroutine chain
 * ActionAttack1, ActionEnemy, FinishEnemy, LoadAndPlaceEnemy and onAttackFinished, while
 * pushMissionData runs alongside it and handles the server reply. Reaching pro_max sends the
 * player back to the MpChoose scene.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
using System;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class _MpPlay : MonoBehaviour {
	public GameObject playerParent;
	public GameObject enemyParent;
	public GameObject enemyMakeLocation;
	public GameObject passCanvas;
	public GameObject uiComplete;

	private GameObject player;
	private GameObject EnemyPrefab;
	private GameObject _mEnemy;

	public Image proBar;
	public GameObject exEffect1l;
	public GameObject xpEffect1;
	public GameObject coinEffect;
	public GameObject lootEffect;
	public GameObject efLvl;
	public GameObject efStageClear;
	/// <summary>
	/// Count of attacks in this stage, restored from PlayerStatus at Start and incremented per
	/// attack; DropLoot uses it to show the loot effect on every third attack.
	/// </summary>
	private int attacks;
	public float pro_cur;
	private int mp_stage;
	public GameObject passSpinnerCustom;

	private float atk_speed = 1.2f;
	private float enemy_dead_delay = 0.5f;
	/// <summary>
	/// True when a new attack may start; ActionAttack1 clears it and onAttackFinished sets it again
	/// unless the stage is cleared.
	/// </summary>
	private bool isOver = true;
	private float pro_max = 100.0f;
	SwitchScene switchScene;
	private int element;
	_FHero _hero;

	/// <summary>
	/// Overwritten in Start by getRequiredEnergy, so the initial 4 only holds before Start runs.
	/// </summary>
	private int required_energy = 4;

	private int endValue;


	void Start() {
		mp_stage = PlayerStatus.mMpStage;
		switchScene = GetComponent<SwitchScene>();
		element = FastDataManager.fastData.PLAYERELEMENT;
		player = getPlayer();
		uiComplete.SetActive(false);
		player.SetActive(true);

		EnemyPrefab = _DataLoader.dataload.GetEnemyMPPrefab(mp_stage);
		pro_cur = PlayerStatus.mMpProgress;
		attacks = PlayerStatus.mMpAttacks;
		// Passing true places the first enemy without running onAttackFinished, so loading the
		// scene does not count as an attack.
		StartCoroutine(LoadAndPlaceEnemy(true));
		updateProgress();

		required_energy = getRequiredEnergy();
	}

	/// <summary>
	/// Energy needed per attack grows by 2 per stage, so stage 3 needs 8; stages outside 1 to 5
	/// need 0.
	/// </summary>
	int getRequiredEnergy() {
		switch(mp_stage) {
		case 1:
			return 4;
		case 2:
			return 6;
		case 3:
			return 8;
		case 4:
			return 10;
		case 5:
			return 12;
		default:
			return 0;
		}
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

	void showLevelUp() {
		GameObject obj = Instantiate(efLvl) as GameObject;
		obj.transform.SetParent(passCanvas.transform, false);
		obj.SetActive(true);
		Destroy(obj, 1f);
	}

	void showStageClear() {
		GameObject obj = Instantiate(efStageClear) as GameObject;
		obj.transform.SetParent(passCanvas.transform, false);
		obj.SetActive(true);
		Destroy(obj, 0.9f);
	}

	/// <summary>
	/// The bar fill is pro_cur divided by pro_max, clamped below at 0 and tweened over 0.7 seconds;
	/// pro_cur 70 gives a fill of 0.7.
	/// </summary>
	void updateProgress() {
		float value = pro_cur / pro_max;
		if(value <= 0) {
			value = 0;
		}
		proBar.DOFillAmount(value, 0.7f);
	}

	void DropLoot() {
		if(attacks % 3 == 0) {
			showLootEffect();
		}
	}

	void showExplode() {
	}

	void ShowComplete() {
		uiComplete.SetActive(true);
	}

	void showXpEffect() {
		GameObject obj = Instantiate(xpEffect1) as GameObject;
		obj.transform.SetParent(passCanvas.transform, false);
		// Uses the sibling index enemyParent has under its own parent, placing the effect at that
		// slot in passCanvas's child order.
		obj.transform.SetSiblingIndex(enemyParent.transform.GetSiblingIndex());
		obj.SetActive(true);
		Destroy(obj, 0.8f);
	}

	void showCoinEffect() {
		GameObject obj = Instantiate(coinEffect) as GameObject;
		obj.transform.SetParent(passCanvas.transform, false);
		obj.transform.SetSiblingIndex(enemyParent.transform.GetSiblingIndex());
		obj.SetActive(true);
		Destroy(obj, 0.8f);
	}

	void showLootEffect() {
		GameObject obj = Instantiate(lootEffect) as GameObject;
		obj.transform.SetParent(passCanvas.transform, false);
		obj.transform.SetSiblingIndex(enemyParent.transform.GetSiblingIndex());
		obj.SetActive(true);

		Text t = obj.transform.Find("Text").GetComponent<Text>();
		Image i = obj.GetComponent<Image>();

		// Amount shown in the loot text; stage 5 shows 34, and a stage outside 1 to 5 shows "+ 0
		// MP".
		int mpGain = 0;
		switch(mp_stage) {
		case 1:
			mpGain = 10;
			break;
		case 2:
			mpGain = 15;
			break;
		case 3:
			mpGain = 20;
			break;
		case 4:
			mpGain = 25;
			break;
		case 5:
			mpGain = 34;
			break;
		}

		t.text = "+ " + mpGain + " MP";
		Destroy(obj, 0.8f);
	}

	void ProgressUp() {
		endValue = 0;
		switch(mp_stage) {
		case 1:
			endValue = 15;
			break;
		case 2:
			endValue = 10;
			break;
		case 3:
			endValue = 8;
			break;
		case 4:
			endValue = 5;
			break;
		case 5:
			endValue = 2;
			break;
		}

		// This and Start are the only callers of updateProgress, so the bar is redrawn on server
		// success replies rather than from onAttackFinished.
		updateProgress();
	}

	/// <summary>
	/// Adds the stage's step to pro_cur; at stage 2 each attack adds 10, so from 0 the tenth attack
	/// reaches pro_max 100 and clears the stage. Below pro_max, isOver is set again so the next tap
	/// is accepted.
	/// </summary>
	void onAttackFinished() {
		switch(mp_stage) {
		case 1:
			pro_cur += 15;
			break;
		case 2:
			pro_cur += 10;
			break;
		case 3:
			pro_cur += 8;
			break;
		case 4:
			pro_cur += 5;
			break;
		case 5:
			pro_cur += 2;
			break;
		}

		if(pro_cur >= pro_max) {
			showStageClear();
			StartCoroutine(sendMpSelection());
		} else {
			isOver = true;
		}
	}

	IEnumerator sendMpSelection() {
		yield return new WaitForSeconds(1f);
		switchScene.OpenScene("MpChoose");
	}

	GameObject getPlayer() {
		GameObject o = _DataLoader.dataload.GetHero(element);
		_hero = o.GetComponent<_FHero>();
		o.transform.SetParent(playerParent.transform, false);
		o.transform.position = playerParent.transform.position;
		o.SetActive(true);
		return o;
	}

	/// <summary>
	/// Ignores taps while an attack chain is running; with too little energy it opens the energy
	/// restore screen, and it starts an attack only while CURRENT_MP is below 100.
	/// </summary>
	public void PerformAtk() {
		if(!isOver) {
			return;
		}
		if(PlayerStatus.CURRENT_ENERGY < required_energy) {
			LoadEnegryScreen();
			return;
		}
		if(PlayerStatus.CURRENT_ENERGY >= required_energy && PlayerStatus.CURRENT_MP < 100) {
			StartCoroutine(ActionAttack1());
		}
	}

	/// <summary>
	/// The server request starts here and is not awaited, so the animation chain continues whatever
	/// the reply is.
	/// </summary>
	public IEnumerator ActionAttack1() {
		isOver = false;
		attacks++;
		_hero.PlayAttack1();
		StartCoroutine(pushMissionData());
		yield return new WaitForSeconds(0.3f);
		StartCoroutine(ActionEnemy());
	}

	IEnumerator ActionEnemy() {
		yield return new WaitForSeconds(enemy_dead_delay);
		showExplode();
		showXpEffect();
		showCoinEffect();
		DropLoot();
		StartCoroutine(FinishEnemy());
	}

	/// <summary>
	/// Shows the element hit effect on the current enemy, waits 0.2 seconds, destroys it and spawns
	/// the next one, whose placement then finishes the attack.
	/// </summary>
	IEnumerator FinishEnemy() {
		if(_mEnemy != null) {
			PlayEffectHit();
		}
		yield return new WaitForSeconds(0.2f);
		if(_mEnemy != null) {
			Destroy(_mEnemy);
		}
		StartCoroutine(LoadAndPlaceEnemy(false));
	}

	void PlayEffectHit() {
		if(_mEnemy == null) {
			return;
		}

		GameObject obj = null;
		// Elements 1, 2 and 3 activate the hit_wind, hit_water or hit_fire child of the enemy; any
		// other element shows no hit effect.
		switch(element) {
		case 1:
			obj = _mEnemy.transform.Find("hit_wind").gameObject;
			if(obj != null) {
				obj.SetActive(true);
			}
			break;
		case 2:
			obj = _mEnemy.transform.Find("hit_water").gameObject;
			if(obj != null) {
				obj.SetActive(true);
			}
			break;
		case 3:
			obj = _mEnemy.transform.Find("hit_fire").gameObject;
			if(obj != null) {
				obj.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, spawns the enemy at enemyMakeLocation, moves it to enemyParent over 0.3
	/// seconds, then waits 0.5 seconds before reporting the attack finished unless this is the
	/// first placement.
	/// </summary>
	IEnumerator LoadAndPlaceEnemy(bool isStart) {
		yield return new WaitForSeconds(0.1f);
		GameObject ob = Instantiate(EnemyPrefab) as GameObject;
		ob.transform.position = enemyMakeLocation.transform.position;
		ob.SetActive(true);
		_mEnemy = ob;
		_mEnemy.transform.DOMove(enemyParent.transform.position, 0.3f);
		yield return new WaitForSeconds(0.5f);
		if(!isStart) {
			onAttackFinished();
		}
	}

	public IEnumerator pushMissionData() {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string errorEnergy = "error_energy";
		string errorMp = "error_mp";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/themission/do_mp.php?";
		// The stage number, user id and session token travel as query parameters of a GET request.
		var pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&mission=" + PlayerStatus.mMpStage;

		GameObject ob = FMessageBox.mb.ShowSpinner(passSpinnerCustom);
		var www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;

		yield return www1.Send();

		FMessageBox.mb.EndSpinner(ob);

		// A transport error goes to the host error handler; otherwise the nav bar is reloaded
		// before the reply is parsed.
		if(www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			UpdateNavBar();
			JsonData mData = null;
			var _json = www1.downloadHandler.text;
			try {
				mData = JsonMapper.ToObject(_json);
				// Every outcome, success included, is read from the "error" key. A reply without
				// that key leaves the screen unchanged, and any parse or cast exception is only
				// logged.
				if(FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
					string s_error = (string)mData["error"];
					if(s_error == errorInvaildUser) {
						GameOffManage.gamemanage.OnLoginInvaild(_json);
					} else if(s_error == errorEnergy) {
						LoadEnegryScreen();
					} else if(s_error == errorServer) {
						string s_title = mData["s_title"].ToString();
						string s_text = mData["s_text"].ToString();
						FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);
					} else if(s_error == errorMp) {
						ShowComplete();
					} else if(s_error == errorNoAccess) {
						FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid user, please exit and restart the game", passCanvas,
							null);
					} else if(s_error == successSuccess) {
						Debug.Log("success");
						string mlevel = "" + mData["time_lvl"];
						string nfull = "" + mData["full"];
						ProgressUp();

						// A positive time_lvl shows the level-up effect; a "full" value containing
						// "1" blocks further attacks and shows the complete panel.
						int l = int.Parse(mlevel);
						if(l > 0) {
							showLevelUp();
						}

						if(nfull.Contains("1")) {
							isOver = false;
							ShowComplete();
						}
					} else {
						FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game", passCanvas,
							null);
					}
				}
			} catch(Exception e) {
				Debug.Log("err: " + e.ToString());
			}
		}
	}

	void LoadEnegryScreen() {
		_nav_bar barChild = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
		// Closing the energy screen with "1" returns the player to the MpChoose scene.
		barChild.ShowEnergyRestore((string close) => {
			if(close == "1") {
				switchScene.OpenScene("MpChoose");
			}
		});
	}
}
