/*
 * Fits the found camera's viewport to a 9:16 portrait area and fills the rest with black bars,
 * using a second camera that clears the whole screen behind it.
 */
using UnityEngine;

public class camRes : MonoBehaviour {
	public int width; 				// resolution width
	public int height;				// resolution height

	Camera camerax;
	// Use this for initialization
	void Start () {
		camerax = GetComponent<Camera>();
		// Clearing the GetComponent result means the camera is always located with
		// FindObjectOfType.
		camerax = null;
		if( camerax == null ) {
			camerax = FindObjectOfType(typeof(Camera)) as Camera;
		}
		if( camerax == null ) {
			Debug.Log("no camera found!");
			return;
		}

		ApplyCam();
	}

	void ApplyCam()
	{
		float tar_ratio_wh = (float)9/ (float)16;
		float screen_ratio_wh = (float)Screen.width / (float)Screen.height;
		// A 1080x2400 screen gives 0.45/0.5625 = 0.8, so the view keeps full width with height 0.8
		// and y 0.1; a 1536x2048 screen gives 1.333, so width 0.75 and x 0.125.
		float mRatio = screen_ratio_wh / tar_ratio_wh;
		if(mRatio < 1.0f)
		{
			//use height
			Rect mRect = camerax.rect;
			mRect.width = 1f;
			mRect.height = mRatio;
			mRect.x = 0f;
			mRect.y = (1f-mRatio)/2f;
			camerax.rect = mRect;
		}
		else
		{
			//use width
			float vRatio = 1f/mRatio;
			Rect mRect = camerax.rect;
			mRect.width = vRatio;
			mRect.height = 1f;
			mRect.x = (1f-vRatio)/2f;
			mRect.y = 0f;
			camerax.rect = mRect;
		}
		camerax.clearFlags = CameraClearFlags.SolidColor;
		camerax.backgroundColor = Color.black;
		// The extra camera is parented to this object, and its depth of -20 makes it draw first,
		// painting the whole screen black so the areas outside the main camera's rect stay black.
		GameObject	cam2 = new GameObject();
		cam2.transform.parent = gameObject.transform;
		Camera newcam = (Camera) (cam2.AddComponent(typeof(Camera)));
		if(newcam != null)
		{
			newcam.clearFlags = CameraClearFlags.SolidColor;
			newcam.backgroundColor = Color.black;
			newcam.depth = -20;
		}
	}
}
