/*
 * Plays a card evolution effect in which the offer and target cards glide to the new card's
 * position, after which the new card appears and grows, and then the whole effect removes itself.
 * Start throws unless target is set and the fallback sprite loads, then calls SetUp. SetUp assigns
 * thumbnails when ids are given and starts one MoveOverSeconds coroutine for each moving card.
 * Each finished move calls onComplete, which plays the animator clip and sound when an animator is
 * set and starts ShowNewCard. That reveals targetNew and runs ScaleUp, which invokes the callback
 * stored by OnCompletedCallback and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EvoEffectSc : MonoBehaviour
{
	public GameObject target;
	public GameObject offer;
	public GameObject targetNew;

	public Animator an;

	private Transform offer_start_position;
	private Transform target_start_position;

	private Vector3 end_position;
	/// <summary>
	/// Incremented when a move starts and decremented when it ends; onComplete logs once it is back
	/// to zero.
	/// </summary>
	private int liveObjects = 0;

	private UnityEngine.Sprite defaultSprite;

	private Action<string> _callback;

	void Start ()
	{
		if (target == null) {
			throw new Exception ("target can't be null");
		}

		defaultSprite = Resources.Load<Sprite> ("" + CardManager.EmptyCardPath);

		if (defaultSprite == null) {
			throw new Exception ("defaultSprite is null");
		}

		this.SetUp (null ,null, null);
	}

	public void SetUp (string pOfferid, string pTargetId, string pNewTargetId)
	{
		// With a null offer id no sprites change, as in the Start call, but the cards still move.
		if (pOfferid != null) {
			UnityEngine.UI.Image img_offer = offer.gameObject.GetComponent<Image> ();
			Sprite oSprite = CardManager.cardManager.getFCardSpriteThumbnail (pOfferid);
			img_offer.sprite = oSprite == null ? defaultSprite : oSprite;

			UnityEngine.UI.Image img = target.gameObject.GetComponent<Image> ();
			Sprite lSprite = CardManager.cardManager.getFCardSpriteThumbnail (pTargetId);
			img.sprite = lSprite == null ? defaultSprite : lSprite;

			UnityEngine.UI.Image img_new = targetNew.gameObject.GetComponent<Image> ();
			Sprite rSprite = CardManager.cardManager.getFCardSpriteThumbnail (pNewTargetId);
			img_new.sprite = rSprite == null ? defaultSprite : rSprite;
		}

		offer_start_position = target.transform;
		target_start_position = target.transform;

		// The end point is read before targetNew is shrunk and hidden, so both cards aim at its
		// placed position.
		end_position = targetNew.transform.position;

		targetNew.transform.localScale = new Vector3 (0.2f, 0.2f, 0);

		targetNew.gameObject.SetActive(false);

		this.StartCoroutine (this.MoveOverSeconds (offer, end_position, 2f));
		// The offer takes 2 s and the target 2.1 s, so the offer arrives and triggers onComplete
		// first.
		this.StartCoroutine (this.MoveOverSeconds (target, end_position, 2.1f));
	}

	public void OnCompletedCallback (System.Action<string> pCb)
	{
		_callback = pCb;
	}

	IEnumerator ShowNewCard ()
	{
		yield return new WaitForSeconds (1f);
		targetNew.SetActive (true);
		this.StartCoroutine (ScaleUp (1f));
	}

	public IEnumerator ScaleUp (float pSec)
	{
		float elapsedTime = 0;

		float seconds = pSec;

		// The scale grows linearly from near 0 to 2.1 over pSec; with pSec 1, it is about 1.05
		// after 0.5 s. The last frame can push elapsedTime past pSec, which leaves the scale
		// slightly above 2.1.
		while (elapsedTime < seconds) {
			elapsedTime += Time.deltaTime;

			Vector3 curS = targetNew.transform.localScale;

			float ss = (elapsedTime / seconds) * 2.1f;
			
			targetNew.transform.localScale = new Vector3 (ss, ss, 0);

			yield return new WaitForEndOfFrame ();
		}

		yield return new WaitForSeconds (3.1f);

		if (_callback != null) {
			_callback ("1");
		}

		Destroy (this.gameObject);
	}

	void onComplete ()
	{
		if (liveObjects <= 0) {
			Debug.Log ("All Done");
		}
		
		if (this.an != null) {
			an.speed = 2.2f;
			an.Play ("evoEffectAni");
			_DataLoader.dataload.PlayEvoCardsSound ();
		}

		this.StartCoroutine (ShowNewCard ());
	}

	public IEnumerator MoveOverSeconds (GameObject objectToMove, Vector3 end, float seconds)
	{
		liveObjects++;

		float elapsedTime = 0;

		Vector3 startingPos = objectToMove.transform.position;

		// Position is interpolated from the position read at the start, and the last frame uses a
		// fraction below 1, so the position is snapped to end after the loop.
		while (elapsedTime < seconds) {
			Vector3 v = Vector3.Lerp (startingPos, end, (elapsedTime / seconds));

			objectToMove.transform.position = v;

			float max_percent = 1f;
		
			float ss = (elapsedTime / seconds) * max_percent;
			float ms = max_percent;

			objectToMove.transform.localScale = new Vector3 (ms, ms, 0);
		
			elapsedTime += Time.deltaTime;

			yield return new WaitForEndOfFrame ();
		}

		objectToMove.transform.position = end;

		liveObjects--;

		onComplete ();

		Destroy (objectToMove);
	}
}
