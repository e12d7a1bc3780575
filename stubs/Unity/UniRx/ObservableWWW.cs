// Stand-in for UniRx's ObservableWWW and WWWErrorException: each subscription sends a WWW request and hands the
// reply (or the error) to the observer on the frame loop (plain stand-in, not the library)
using System;
using UnityEngine;

namespace UniRx
{
	public class WWWErrorException : Exception
	{
		public WWW WWW { get; private set; }
		public WWWErrorException(WWW www) : base(www.error + " (" + www.url + ")") { WWW = www; }
	}

	public static class ObservableWWW
	{
		public static IObservable<string> Get(string url) { return Fetch(url, w => w.text); }
		public static IObservable<WWW> GetWWW(string url) { return Fetch(url, w => w); }

		static IObservable<T> Fetch<T>(string url, Func<WWW, T> result)
		{
			return new AnonymousObservable<T>(observer => {
				var sub = new BooleanDisposable();
				var www = new WWW(url);
				www.onDone = () => {
					if (sub.IsDisposed) return;
					if (!string.IsNullOrEmpty(www.error)) { observer.OnError(new WWWErrorException(www)); return; }
					observer.OnNext(result(www));
					observer.OnCompleted();
				};
				return sub;
			});
		}
	}
}
