/*
 * Shows one raid boss entry. SetUp fills the name, icon, HP text and bar, and starts a countdown
 * that Update ticks about once per second. The entry shows the time left until it reaches zero,
 * then removes itself, unless the boss was marked dead. Attacking stores the boss id in
 * PlayerStatus and opens the raid scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using System.Timers;

public class _RaidBossUiScript : MonoBehaviour {

	public TextMeshProUGUI txtHp, txtName, txtEscape;
	public Image imgBoss, imgHp;
	private double pro_cur, pro_max = 100;
	private long timeleft;
	private bool isStart, isDead;
	private System.Timers.Timer mTime;
	private TimeHelper timeHelper = null;
	public GameObject scoutedUi, aidUi;
	private string boss_uid = "0";
	private int nextUpdate=1;
	public SwitchScene switchScene;

	// Use this for initialization
	void Start () {
        if (switchScene == null) {
            switchScene = FindObjectOfType(typeof(SwitchScene)) as SwitchScene;
        }
	}
	
	// Update is called once per frame
	void Update () {
		// nextUpdate moves to the next whole second of Time.time, so a frame at 3.4s sets it to 4
		// and a long frame never queues extra ticks.
		if(Time.time >= nextUpdate) {
			// Change the next update (current second+1)
			nextUpdate = Mathf.FloorToInt(Time.time)+1;
			UpdateEverySecond();
		}


	}


	private void UpdateEverySecond () {
		// Decremented on every tick before the dead check, so it keeps counting down after defeat.
		timeleft--;
		if(isDead) {
			txtEscape.text = "Boss Defeated";
			return;
		}
		if (isStart) {
			txtEscape.text = string.Empty + timeHelper.GetTimeLeft(timeleft);
			// At zero or below, the entry shows "Escaped!" and destroys its own GameObject.
			if(timeleft <= 0 && isStart) {
				txtEscape.text = "Escaped!";
				Destroy(gameObject);
			}
		}
	}


	public void SetUp(Sprite pbossicon, string pBoss_uid, string bossImgid, string pName, long pSecs, string pHpCur, string pHpMax, string pDead, string pOwn) {
		if(timeHelper == null) {
			timeHelper = new TimeHelper();
		}
		txtEscape.text = string.Empty;
		txtName.text = string.Empty;
		txtHp.text = string.Empty;
		boss_uid = pBoss_uid;

		timeleft = pSecs;
		Debug.Log("setup: " + pName);
		// Flags arrive as strings, and any string containing "1" counts as true.
		if(pDead.Contains("1")) {
			txtEscape.text = "Boss Defeated";
			isDead = true;
		}else {
		}
		if(pOwn.Contains("1")) {
			aidUi.SetActive(false);
			scoutedUi.SetActive(true);
		}else {
			aidUi.SetActive(true);
			scoutedUi.SetActive(false);
		}

		imgBoss.sprite = pbossicon;
		txtName.text = string.Empty + pName;
		txtHp.text = "HP: " + pHpCur;
		// Both values go through long.Parse, so non-integer HP text throws here before isStart is
		// set.
		pro_cur = long.Parse(pHpCur);
		pro_max = long.Parse(pHpMax);


		isStart = true;
		updateProgress();

	}




	public void OnClickAttackBoss() {
		PlayerStatus.RAIDBOSS_UID = boss_uid;
		switchScene.OpenScene("sceneRaidBoss");
	}





	void updateProgress() {
		txtHp.text = "HP: " + pro_cur;
		if(pro_cur >= pro_max) {
			imgHp.fillAmount = 1f;
			return;
		}
		// Example: 250 of 1000 gives a fill of 0.25, and negative current HP gives 0.
		double pro = ((double)pro_cur / (double)pro_max);
		if(pro <= 0 ) {
			pro = 0;
		}
		imgHp.fillAmount = (float)pro;

	}
}
