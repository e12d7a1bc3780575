/*
 * Shows a guild battle countdown once per second. Each tick decrements the shared
 * PlayerStatus.TIME_TIL_BATTLE and labels the time as a battle start or end, showing the effect
 * object only while a battle is active.
 */
using UnityEngine;
using TMPro;

public class _counternav : MonoBehaviour {
	public TextMeshProUGUI txtTime;
	static TimeHelper th;
	public GameObject effect;

	/// <summary>
	/// The first tick fires at 0.91 seconds and later ticks fire on whole seconds.
	/// </summary>
	private float nextUpdate = 0.910f;

	void Start () {
		if(txtTime == null){ throw new System.Exception("txtTime can't be null");}
		if(effect == null){ throw new System.Exception("effect can't be null");}

		if(th == null) {
			th = new TimeHelper();
		}

		txtTime.text = string.Empty;
		effect.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time >= nextUpdate) {
			// Snaps to the next whole second, so Time.time 3.4 schedules 4.0 and frame jitter does
			// not add up to drift.
			nextUpdate=Mathf.FloorToInt(Time.time)+1;
			UpdateEverySecond();
		}
	}

	void UpdateEverySecond() {
		if(!PlayerStatus.HAS_GUILD) {
			txtTime.text = string.Empty;
			effect.SetActive(false);
		} else {
			// The counter is static and decremented only while the player has a guild, so every
			// active instance of this component subtracts one per second.
			PlayerStatus.TIME_TIL_BATTLE--;
			CountDTime(PlayerStatus.TIME_TIL_BATTLE);
		}
	}

	void CountDTime(long val) {
		if(PlayerStatus.IS_BATTLE_ACTIVE) {
			effect.SetActive(true);
			string dd = "Battle Ends " + th.GetTimeLeftNumber(val);
			txtTime.text = dd;
		} else {
			effect.SetActive(false);
			string dd = "Battle Starts " + th.GetTimeLeftNumber(val);
			txtTime.text = dd;
		}
	}
}
