using UnityEngine;

/// <summary>
/// Raises the shared tick flags once a second of game time; the screens read and clear them.
/// </summary>
public class FTimer : MonoBehaviour {

	public static bool isTick;
	public static bool isBoostTime;
	public static bool isArenaHomeTimeTick;
	public static bool isTickDarkDragonHome;
	public static bool isTickDarkDragonCardFeed;

	// seconds left in the running faction battle
	public static long IN_BATTLE_TIME;

	private float nextTick;

	void Start() {
		nextTick = Time.time + 1f;
	}

	void Update() {
		if(Time.time < nextTick) {
			return;
		}
		nextTick += 1f;
		if(nextTick <= Time.time) {
			nextTick = Time.time + 1f;
		}
		isTick = true;
		isBoostTime = true;
		isArenaHomeTimeTick = true;
		isTickDarkDragonHome = true;
		isTickDarkDragonCardFeed = true;
		if(IN_BATTLE_TIME > 0) {
			IN_BATTLE_TIME--;
		}
	}
}
