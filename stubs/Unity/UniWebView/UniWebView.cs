// Stand-in for the UniWebView 2 plug-in's in-app browser component: it records the address it is
// asked to load and shows nothing (plain stand-in, not the plug-in). UniWebViewMessage and
// UniWebViewEdgeInsets of the plug-in are in src/.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0 }

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	/// <summary>The address the last web view loaded (for tests and the Player).</summary>
	public static string LastUrl;

	public string url;
	public bool backButtonEnable = true;
	public bool shown;
	/// <summary>The address this view loaded, null before Load.</summary>
	public string loadedUrl;

	// Never raised: no page is fetched.
	public event LoadCompleteDelegate OnLoadComplete;

	public void ShowToolBar(bool animate) { }

	public void CleanCache() { }

	public void Load()
	{
		loadedUrl = url;
		LastUrl = url;
		Debug.Log("UniWebView: load " + url);
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		shown = true;
		if (finishAction != null) finishAction();
	}
}
