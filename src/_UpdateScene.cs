/*
 * Shows the update message and title from PlayerStatus at Start. GoUpdate opens PlayerStatus.mURL,
 * or quits the app when that URL is shorter than 3 characters.
 */
using UnityEngine;
using TMPro;

public class _UpdateScene : MonoBehaviour {
	public TextMeshProUGUI txtMsg;
	public TextMeshProUGUI txtTitle;

	private string m_url = "https://evmenex.com";

	// Use this for initialization
	void Start () {
		txtMsg.text = ( PlayerStatus.mMSG );
		txtTitle.text = PlayerStatus.mTITLE;
		m_url = PlayerStatus.mURL;

	}
	
	public void GoUpdate(){
		if (m_url.Length < 3) {
			Application.Quit ();
			return;
		}
		Application.OpenURL(string.Empty + m_url);
	}
}
