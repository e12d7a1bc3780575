using UnityEngine;

/// <summary>
/// Sends the player to the data loading scene.
/// </summary>
public class UserRedirect : MonoBehaviour {

	private SwitchScene switchScene;

	// Use this for initialization
	void Start () {
		switchScene = this.GetComponent<SwitchScene> ();
	}

	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Start must have run first so switchScene is set.
	/// </summary>
	public void Redirect(){
				switchScene.OpenScene ("sceneLoadData");
	}
}
