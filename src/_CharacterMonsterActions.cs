/*
 * Plays the monster's hit reaction on its child named Image, hides that child briefly, then shows
 * it again. Attacked is the entry point, and the hero's dash attack calls it. Start must find the
 * Image child before then.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class _CharacterMonsterActions : MonoBehaviour
{
	private float attack_range = 2;
	private float speed = 10.5f;

	private Animator ani;
	private GameObject monster;
	public GameObject enemy_target;

	private string state_attacked = "attacked";

	// Use this for initialization
	void Start()
	{
		ani = transform.Find("Image").GetComponent<Animator>();
		monster = transform.Find("Image").gameObject;
		if (ani == null)
		{
			throw new System.Exception("Please attach a animator to image object");
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Attacked()
	{
		ani.SetTrigger(state_attacked);
		StartCoroutine(DieM());
	}
	IEnumerator DieM()
    {
		// The child is hidden after 0.3 seconds and shown again one second later.
		yield return new WaitForSeconds(0.3f);
		monster.SetActive(false);
		yield return new WaitForSeconds(1);
		monster.SetActive(true);
	}
}
