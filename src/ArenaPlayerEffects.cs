/*
 * Spawns short-lived visual effects over battle objects from prefab templates, each placed on
 * passCanvas at a target's world position. Bomb, impact and heal effects run as coroutines on this
 * component: they wait one frame, spawn a copy, fire its Animator trigger and destroy it after
 * half a second. The bomb effect also shakes the screen through _arenaBattle. The stun effect is
 * created at once and returned, so its caller decides when it goes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class ArenaPlayerEffects: MonoBehaviour
{

	public GameObject effectBomb;
	public GameObject effectImpact;
	public GameObject effectHeal;
	public GameObject effectStun;
	public GameObject passCanvas;
	public _ArenaBattle _arenaBattle;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// The returned copy is never destroyed here; whoever calls this owns it and must remove it.
	/// </summary>
	public GameObject ShowStunEffect (GameObject pTarget)
	{

		GameObject ob = (GameObject)GameObject.Instantiate (effectStun);
		ob.SetActive (true);
		ob.transform.SetParent (passCanvas.transform, false);
		ob.transform.position = pTarget.transform.position;

		return ob;

	}

	public void ShowBombEffect (GameObject pTarget)
	{
		StartCoroutine (doShowBombEffect (pTarget));
	}

	IEnumerator doShowBombEffect (GameObject pTarget)
	{
		yield return null;
		GameObject ob = (GameObject)GameObject.Instantiate (effectBomb);
		ob.SetActive (true);
		ob.transform.SetParent (passCanvas.transform, false);
		// Position is set after SetParent with worldPositionStays false; in the other order the
		// parent change would keep the local offset and move the effect off the target.
		ob.transform.position = pTarget.transform.position;
		// The prefab must carry an Animator with the named trigger, or GetComponent returns null
		// here.
		Animator an = ob.GetComponent<Animator> ();
		an.SetTrigger ("explode");
		_arenaBattle.ShakeScreen ();
		yield return new WaitForSeconds (0.5f);
		GameObject.DestroyObject (ob);
	}

	public void ShowImpactEffect (GameObject pTarget)
	{
		StartCoroutine (doShowImpactEffect (pTarget));


	}

	IEnumerator doShowImpactEffect (GameObject pTarget)
	{
		yield return null;
		GameObject ob = (GameObject)GameObject.Instantiate (effectImpact);
		ob.SetActive (true);
		ob.transform.SetParent (passCanvas.transform, false);
		ob.transform.position = pTarget.transform.position;
		Animator an = ob.GetComponent<Animator> ();
		an.SetTrigger ("impact");
		yield return new WaitForSeconds (0.5f);
		GameObject.DestroyObject (ob);
	}

	public void ShowHealEffect (GameObject pTarget)
	{
		StartCoroutine (doShowHealEffect (pTarget));
	}

	IEnumerator doShowHealEffect (GameObject pTarget)
	{
		yield return null;
		GameObject ob = (GameObject)GameObject.Instantiate (effectHeal);
		ob.SetActive (true);
		ob.transform.SetParent (passCanvas.transform, false);
		ob.transform.position = pTarget.transform.position;
		Animator an = ob.GetComponent<Animator> ();
		an.SetTrigger ("heal");
		yield return new WaitForSeconds (0.5f);
		GameObject.DestroyObject (ob);
	}
}
