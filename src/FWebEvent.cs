/*
 * Opens the web events page in an in-game UniWebView on the web object, passing the current user
 * id and session token in the URL query.
 */
using UnityEngine;

public class FWebEvent : MonoBehaviour
{
    public GameObject webObject;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void ShowWebEvents()
    {
        // Any existing UniWebView is destroyed at once and replaced. Each call therefore works on
        // a new view with a cleared cache, subscribed to the empty OnLoadComplete handler.
        UniWebView pWeb = webObject.GetComponent<UniWebView>();
        if (pWeb == null)
        {
            pWeb = webObject.AddComponent<UniWebView>();
        }
        else
        {
            DestroyImmediate(pWeb);
            pWeb = webObject.AddComponent<UniWebView>();
        }


        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/webevents/index.php?userid=" + uid + "&token=" + token;
        string pUrl = FastLinks.fastLink.HOST + host;

        pWeb.url = pUrl;
        pWeb.OnLoadComplete += OnLoadComplete;
        pWeb.ShowToolBar(true);
        pWeb.backButtonEnable = true;
        pWeb.CleanCache();
        pWeb.Load();
        // Shows the view with no edge transition and a 0.4-second duration.
        pWeb.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

    }
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
    }

    void OnEvalJavaScriptFinished()
    {

    }

}
