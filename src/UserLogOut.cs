/*
 * Logs the player out after an optional confirmation dialog. It clears the stored login data,
 * notifies the chat component and loads the login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.SceneManagement;

public class UserLogOut : MonoBehaviour {
	SwitchScene switchScene;
	private GameObject passCanvas;
	
	void Start () {
		switchScene = GetComponent<SwitchScene>();

		// passCanvas is private and starts null, so Start always looks up an active Canvas.
		if(passCanvas == null) {
			Canvas pCanvasObect = FindObjectOfType(typeof(Canvas)) as Canvas;
			passCanvas = pCanvasObect.gameObject;
		}
	}

	public void LogOutUser() {

		// With no canvas there is nowhere to show the dialog, so the logout happens at once.
		if(passCanvas == null) {
			logOutU();
		} else {
			FMessageBox.mb.Show_ConfirmMessageBox("Confirm","Are you sure you want to logout?", passCanvas, delegate(string xax) {
				logOutU();
			} , null);
		}
		
	}

	void logOutU () {
		FastDataManager.fastData.saveDataLogin("none" , "none", "0" , "0" , "none");

		FMessageBox.mb.fchat.onLogOut();

		// Falls back to SceneManager when this object has no SwitchScene.
		if(switchScene != null) {
			switchScene.OpenScene("sceneLogin");
		} else {
			SceneManager.LoadScene("sceneLogin");
		}
	}
}
