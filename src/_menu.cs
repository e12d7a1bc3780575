using UnityEngine;

/// <summary>
/// Only checks in Start that the inspector canvas reference is set.
/// </summary>
public class _menu : MonoBehaviour {
    public GameObject passCanvasObject;


	// Use this for initialization
	void Start () {
        // check if canvas was passed
        if (passCanvasObject == null)
        {
            throw new System.Exception("passCanvasObject can't be null");
        }

    }

}
