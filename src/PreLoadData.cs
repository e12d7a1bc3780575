/*
 * One instance survives scene loads. The first Awake keeps its object and stores itself in
 * preData. Any later copy destroys its own object, so callers always get the first instance's
 * sprites.
 */
using UnityEngine;

/// <summary>
/// Mission-select button sprites, kept for the whole session.
/// </summary>
public class PreLoadData : MonoBehaviour {

	public static PreLoadData preData;

	public Sprite spCurrentStage;
	public Sprite spCompleted;
	public Sprite spUnCompleted;

	public Sprite boss1Done;
	public Sprite boss2Done;
	public Sprite boss3Done;
	public Sprite boss4Done;
	public Sprite boss5Done;
	public Sprite boss6Done;
	public Sprite boss7Done;
	public Sprite boss8Done;

	public Sprite boss1Locked;
	public Sprite boss2Locked;
	public Sprite boss3Locked;
	public Sprite boss4Locked;
	public Sprite boss5Locked;
	public Sprite boss6Locked;
	public Sprite boss7Locked;
	public Sprite boss8Locked;

	private void Awake() {
		if(preData == null) {
			DontDestroyOnLoad(gameObject);
			preData = this;
		} else if(preData != this) {
			Destroy(gameObject);
		}
	}
}
