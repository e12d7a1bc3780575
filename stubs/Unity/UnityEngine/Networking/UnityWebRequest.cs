// Stand-in for the Unity engine's UnityWebRequest, DownloadHandler and UnityWebRequestAsyncOperation: real HTTP
// through WebFetch, completed on the frame loop (plain stand-in, not the engine)
using System;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	// The operation a coroutine yields; done when the reply (or the error) has been handed to the frame loop.
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public string url;
		public string method;
		public int timeout; // real seconds, 0 = none
		public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public bool isError { get { return isNetworkError || isHttpError; } }
		public string error { get; private set; }
		public long responseCode { get; private set; }

		HttpContent content;
		UnityWebRequestAsyncOperation op;
		CancellationTokenSource cts;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST") { content = formData.ToContent() };
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second send gives back the same operation in this stub, unlike Unity, which throws
			// once a request has been sent.
			if (op != null) return op;
			op = new UnityWebRequestAsyncOperation { webRequest = this };
			var msg = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
			cts = WebFetch.Start(msg, timeout, r => {
				if (r.netError != null) {
					isNetworkError = true;
					error = r.netError;
				} else {
					responseCode = r.status;
					downloadHandler.data = r.body;
					if (r.status >= 400) {
						isHttpError = true;
						error = "HTTP/1.1 " + r.status + " " + r.reason;
					}
				}
				isDone = true;
				op.Complete();
			});
			return op;
		}

		public void Dispose() { if (!isDone && cts != null) cts.Cancel(); }
	}
}
