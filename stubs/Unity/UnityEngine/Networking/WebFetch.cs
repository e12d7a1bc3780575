// Stand-in for the Unity engine's network transport behind UnityWebRequest and WWW: one shared HttpClient that
// sends a request on a worker thread and hands the reply to the frame loop (plain stand-in, not the engine)
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	// What came back: an HTTP reply (status, reason, body) or a network error (netError set).
	internal class WebResult
	{
		public long status;
		public string reason, netError;
		public byte[] body = new byte[0];
	}

	internal static class WebFetch
	{
		static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		// EngineLoop.Reset drops the requests in flight: they are cancelled and their replies never reach the loop.
		static CancellationTokenSource generation = new CancellationTokenSource();
		static WebFetch() { EngineLoop.Resetting += () => { generation.Cancel(); generation = new CancellationTokenSource(); }; }

		// Sends msg; timeoutSeconds 0 = no limit. done runs on the frame loop. Counted as pending work until then.
		public static CancellationTokenSource Start(HttpRequestMessage msg, int timeoutSeconds, Action<WebResult> done)
		{
			var gen = generation.Token;
			var cts = CancellationTokenSource.CreateLinkedTokenSource(gen);
			if (timeoutSeconds > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			var sw = System.Diagnostics.Stopwatch.StartNew();
			EngineLoop.BeginWork();
			Task.Run(async () => {
				var r = new WebResult();
				try {
					using (var resp = await http.SendAsync(msg, cts.Token)) {
						r.status = (long)resp.StatusCode;
						r.reason = resp.ReasonPhrase;
						r.body = await resp.Content.ReadAsByteArrayAsync(cts.Token);
					}
				} catch (OperationCanceledException) {
					r.netError = timeoutSeconds > 0 && sw.Elapsed.TotalSeconds >= timeoutSeconds ? "Request timeout" : "Request aborted";
				} catch (HttpRequestException e) {
					r.netError = "Cannot connect to destination host (" + e.Message + ")";
				} catch (Exception e) {
					r.netError = e.Message;
				}
				if (gen.IsCancellationRequested) return;
				EngineLoop.Post(() => done(r));
				EngineLoop.EndWork();
			});
			return cts;
		}
	}
}
