/*
 * Drives a hero sprite through a scripted dash attack. HeroAttack1 starts a coroutine that runs
 * toward enemy_target and triggers its hit reaction, then tweens to endPosition, snaps to
 * startPosition and tweens back to idlePosition. The isRunning flag is shared state: it blocks a
 * second attack while one is under way, and it makes Update keep the shadow under the moving body.
 * speed_boost, set by the SetSpeed methods, scales both the run speed and the tween durations.
 * Start must find an Animator or it throws.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class _CharacterActions : MonoBehaviour
{
	/// <summary>
	/// GetTargetInRange compares this against squared distance, so 2 means the hero stops within
	/// about 1.41 units.
	/// </summary>
	private float attack_range = 2;
	private float speed = 5.5f;
	private float speed_boost = 1.0f;
	private float dur_speed = 0.6f;

	public GameObject enemy_target;
	public GameObject endPosition;
	public GameObject startPosition;
	public GameObject idlePosition;
	public GameObject shadowObject;

	private Animator ani;

	private bool isRunning = false;

	private string state_atk1 = "atk1";
	private string state_atk2 = "atk2";
	private string state_idle = "idle";
	private string state_dashin = "dashin";
	public GameObject[] effects;
	// Use this for initialization
	void Start()
	{
		ani = GetComponent<Animator>();
		if (ani == null)
		{
			throw new System.Exception("Please attach a animator to this object");
		}
		// The shadow sits 0.5 left at rest, while Update uses 0.4 during a run.
		shadowObject.transform.position = new Vector2(transform.position.x - 0.5f, transform.position.y - 0.9f);

		ani.SetTrigger(state_idle);
	}

	// Update is called once per frame
	void Update()
	{
		if (isRunning)
		{
			shadowObject.transform.position = new Vector2(transform.position.x - 0.4f, transform.position.y - 0.9f);
		}
	}
	public void PlayEffects()
	{
		foreach(GameObject g in effects)
        {
			Animator animator = g.GetComponent<Animator>();
			animator.SetTrigger("fire");
        }
	}

	public void SetSpeedNormal()
	{
		speed_boost = 1.0f;
	}
	public void SetSpeedx2()
    {
		speed_boost = 2.0f;
	}
	public void SetSpeedx3()
	{
		speed_boost = 3.0f;
	}

	public void SimpleAttack1()
	{
		ani.SetTrigger(state_atk1);
	}

	public void SimpleAttack2()
	{
		ani.SetTrigger(state_atk2);
	}

	public void HeroAttack1()
	{
		if (isRunning)
		{
			return;
		}
		StartCoroutine(enAttack1());
	}

	IEnumerator enAttack1()
    {
		isRunning = true;
		// Time for each tween leg; a boost of 2 gives 0.6 / 2 = 0.3 seconds.
		float speedx =  dur_speed / speed_boost;

		// Run speed in units per second; a boost of 2 gives 5.5 * 2 = 11.
		float speedother = speed * speed_boost;
		Debug.Log("speed: " + speedother);

		ani.SetTrigger(state_dashin);
		// Moves one step per frame until in range; the boost is read once above, so a speed change
		// during an attack only affects the next one.
		while(!GetTargetInRange(attack_range, enemy_target))
        {
			float step = speedother * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, enemy_target.transform.position, step);
			yield return new WaitForEndOfFrame();
		}
		ani.SetTrigger(state_atk1);
		_CharacterMonsterActions sc = enemy_target.transform.GetComponent<_CharacterMonsterActions>();
		sc.Attacked();
		// Holds the attack pose for 0.45 seconds before dashing away.
		yield return new WaitForSeconds(0.45f);
		ani.SetTrigger(state_dashin);
		bool isCom = false;
		transform.DOMove(endPosition.transform.position, speedx).SetEase(Ease.Linear).OnComplete(() =>
		{
			transform.position = startPosition.transform.position;
			isCom = true;
		});
		// Waits for the first tween to finish so the second one starts from startPosition.
		while(!isCom)
        {
			yield return new WaitForEndOfFrame();
        }
		// isRunning clears only when this tween completes, so HeroAttack1 stays blocked until
		// then.
		transform.DOMove(idlePosition.transform.position, speedx).SetEase(Ease.OutSine).OnComplete(() =>
		{
			isRunning = false;
			ani.SetTrigger(state_idle);
		});
		Debug.Log("idle postion");
	}

	private bool GetTargetInRange(float targetRange, GameObject pTarget)
	{
		if (pTarget == null)
		{
			return false;
		}
		// sqrMagnitude skips the square root; for example, 1.2 units apart gives 1.44, which is
		// within range 2.
		float dist = (pTarget.transform.position - transform.position).sqrMagnitude;
		if (dist <= targetRange)
		{
			return true;
		}
		return false;
	}

}
