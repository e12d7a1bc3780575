using UnityEngine;

/// <summary>
/// Home-scene helper on FHome's object: ShowWeb opens the game's forum page in the in-app browser,
/// the way FWebEvent opens the web events.
/// </summary>
public class HomeSceneInit : MonoBehaviour
{
	public GameObject webObject;

	public void ShowWeb()
	{
		UniWebView pWeb = webObject.GetComponent<UniWebView>();
		if (pWeb == null)
		{
			pWeb = webObject.AddComponent<UniWebView>();
		}

		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		pWeb.url = FastLinks.fastLink.HOST + "/secure_api/forum/index.php?userid=" + uid + "&token=" + token;
		pWeb.ShowToolBar(true);
		pWeb.backButtonEnable = true;
		pWeb.Load();
		pWeb.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}
}
