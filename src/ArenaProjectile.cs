/*
 * Moves a projectile toward a target transform each frame once SetTarget arms it, then reports
 * arrival through the callback with 1 and destroys itself.
 */
using UnityEngine;
using System;

public class ArenaProjectile : MonoBehaviour
{
	private Transform target;
	private float timetolive = 2.0f;
	private float speed = 6f;

	private bool isSetUp;
	private bool hasReachedTarget;

	private Action<int> callbackOnFinished;

	void Start ()
	{

	}

	public void SetTarget (Transform ptransform,Action<int> pCallbackFinished)
	{
		target = ptransform;
		callbackOnFinished = pCallbackFinished;
		isSetUp = true;
	}

	void Update ()
	{
		if (hasReachedTarget)
			return;
		if (!isSetUp)
			return;
		// A destroyed target ends the flight without invoking the callback.
		if (target == null) {
			Destroy (this.gameObject);
			return;
		}


		if (Vector3.Distance (transform.position, target.position) > 0.1f) {
			// At 60 fps each step is 6 × 1/60 = 0.1 units, the same as the arrival radius.
			float step = speed * Time.deltaTime; // calculate distance to move
			transform.position = Vector3.MoveTowards (transform.position, target.position, step);
		} else {
			hasReachedTarget = true;
			OnTargetReached ();
		}

	}

	public void OnTargetReached ()
	{

		if (callbackOnFinished != null)
			callbackOnFinished (1);

		callbackOnFinished = null;
		Destroy (this.gameObject);
	}
}
