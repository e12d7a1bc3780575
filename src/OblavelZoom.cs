/*
 * Resizes the assigned canvas each frame with a two-finger pinch: spreading the fingers enlarges
 * it and pinching shrinks it.
 */
using UnityEngine;

public class OblavelZoom : MonoBehaviour 
{
	public Canvas canvas;
	public float zoomSpeed  = 0.5f;


	void Update()
	{
		if(Input.touchCount == 2)
		{
			Touch touch = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			Vector2 zero = touch.position - touch.deltaPosition;
			Vector2 one = touch2.position - touch2.deltaPosition;
			float magi = (zero - one).magnitude;
			float curmagi = (touch.position - touch2.position).magnitude;
			// This is positive when the fingers moved closer, which lowers the scale.
			float diff = magi - curmagi;
			this.canvas.scaleFactor = (this.canvas.scaleFactor - (diff*this.zoomSpeed)); 
			// Keeps the scale at 0.1 or above.
			this.canvas.scaleFactor = Mathf.Max(this.canvas.scaleFactor, 0.1f); 
		}
	}
}
