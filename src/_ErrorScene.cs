/*
 * Shows the shared static ErrorSceneMsg, which holds three dots unless changed, on the required
 * txtM label when the scene starts.
 */
using UnityEngine;
using TMPro;
using System;

public class _ErrorScene : MonoBehaviour {
	public static string ErrorSceneMsg = "...";
	public TextMeshProUGUI txtM;

	private string defaultmsg = "There was an error accessing your account.";

	// Use this for initialization
	void Start () {
		if (txtM == null) {
			throw new Exception ("txtM can't be null");
		}

		txtM.text = ErrorSceneMsg;
	}
	

}
