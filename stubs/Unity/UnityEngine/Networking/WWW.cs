// Stand-in for the Unity engine's WWW: a GET sent for real through WebFetch, yieldable by a coroutine until the
// reply has reached the frame loop (plain stand-in, not the engine)
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !isDone; } }
		internal Action onDone; // UniRx's ObservableWWW listens here (runs on the frame loop)

		public WWW(string url)
		{
			this.url = url;
			WebFetch.Start(new HttpRequestMessage(HttpMethod.Get, url), 0, r => {
				if (r.netError != null) error = r.netError;
				else {
					bytes = r.body;
					if (r.status >= 400) error = r.status + " " + r.reason;
				}
				isDone = true;
				if (onDone != null) onDone();
			});
		}

		// A new texture holding the downloaded image.
		public Texture2D texture
		{
			get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; }
		}

		public void LoadImageIntoTexture(Texture2D tex) { if (bytes != null) tex.LoadImage(bytes); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
