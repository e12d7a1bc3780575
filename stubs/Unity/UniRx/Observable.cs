// Stand-in for UniRx's observable plumbing: Subscribe with callbacks, ReactiveProperty and
// ObserveEveryValueChanged, checked once per frame on the frame loop (plain stand-in, not the library)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	internal class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	internal class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		bool stopped;
		public AnonymousObserver(Action<T> onNext, Action<Exception> onError) { this.onNext = onNext; this.onError = onError; }
		public void OnNext(T value) { if (!stopped) onNext(value); }
		public void OnError(Exception error) { if (stopped) return; stopped = true; onError(error); }
		public void OnCompleted() { stopped = true; }
	}

	internal class BooleanDisposable : IDisposable
	{
		readonly Action onDispose;
		public bool IsDisposed { get; private set; }
		public BooleanDisposable(Action onDispose = null) { this.onDispose = onDispose; }
		public void Dispose() { if (IsDisposed) return; IsDisposed = true; if (onDispose != null) onDispose(); }
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, ex => throw ex));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, onError));
		}
	}

	public static class ObserveExtensions
	{
		// The watchers run in EngineLoop.Tick; EngineLoop.Reset drops them.
		static readonly List<Action> watchers = new List<Action>();
		static ObserveExtensions()
		{
			EngineLoop.Tick += () => { foreach (var w in watchers.ToArray()) w(); };
			EngineLoop.Resetting += () => watchers.Clear();
		}

		// Publishes the current value at once, then each frame's value when it differs from the last one.
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
			where TSource : class
		{
			// The watch runs until Dispose or EngineLoop.Reset, even after a Unity object source
			// is destroyed, whereas UniRx completes the stream once such a source is gone.
			return new AnonymousObservable<TProperty>(observer => {
				var last = propertySelector(source);
				observer.OnNext(last);
				Action watch = () => {
					var now = propertySelector(source);
					if (EqualityComparer<TProperty>.Default.Equals(now, last)) return;
					last = now;
					observer.OnNext(now);
				};
				watchers.Add(watch);
				return new BooleanDisposable(() => watchers.Remove(watch));
			});
		}
	}

	/// <summary>
	/// Only holds Value: unlike UniRx's ReactiveProperty, it cannot be subscribed to, and setting
	/// Value notifies no one.
	/// </summary>
	public class ReactiveProperty<T>
	{
		public T Value { get; set; }
		public ReactiveProperty(T initialValue) { Value = initialValue; }
	}
}
