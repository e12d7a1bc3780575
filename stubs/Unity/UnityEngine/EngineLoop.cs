// Stand-in for the Unity engine's player loop: one Frame() advances simulated time and runs posted actions,
// Start/FixedUpdate/Update, coroutines, Invoke timers, Tick handlers, LateUpdate, end-of-frame coroutines, deferred destroys
// and scene loads. Driven by the Player and the tests. Plain stand-in, not the engine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static int pending;
		internal static bool inFrame, inEndOfFrame;

		internal class Timer { public MonoBehaviour owner; public string method; public double time; public float rate; public Action action; }

		/// <summary>Per-frame hook (tweens, UniRx, list views).</summary>
		public static event Action Tick;
		/// <summary>Raised at the start of Reset so other stand-ins can clear their statics.</summary>
		public static event Action Resetting;

		/// <summary>Thread-safe: queue an action to run on the frame loop.</summary>
		public static void Post(Action a) { if (a != null) posted.Enqueue(a); }
		public static void BeginWork() { Interlocked.Increment(ref pending); Interlocked.Increment(ref started); }
		static long started;
		/// <summary>How many requests were ever sent (a run can tell whether new work began).</summary>
		public static long WorkStarted { get { return Interlocked.Read(ref started); } }
		public static void EndWork() { if (Interlocked.Decrement(ref pending) < 0) Interlocked.Exchange(ref pending, 0); }
		public static int PendingWork { get { return Volatile.Read(ref pending); } }
		/// <summary>No request in flight and no reply waiting to run (a reply is posted before its work ends).</summary>
		public static bool Idle { get { return PendingWork == 0 && posted.IsEmpty; } }

		/// <summary>The root objects of every scene, kept (DontDestroyOnLoad) ones included, in order.</summary>

		internal static void QueueDestroy(Object o) { destroyQueue.Add(o); }
		internal static void AddTimer(double time, Action a) { timers.Add(new Timer { time = time, action = a }); }

		static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		public static void Frame()
		{
			if (inFrame) return;
			// A reply takes no game time: while a request is out and nothing has come back, the frame waits
			// for it (in real time, as long as a request may take), so a run does not hang on how fast the
			// network answers.
			var waited = Stopwatch.StartNew();
			while (PendingWork > 0 && posted.IsEmpty && waited.Elapsed.TotalSeconds < 60) Thread.Sleep(1);
			inFrame = true;
			try
			{
				Time.Advance();
				while (posted.TryDequeue(out Action a)) Safe(a);
				MonoBehaviour[] snap = behaviours.ToArray();
				foreach (MonoBehaviour mb in snap) if (!mb.destroyed && mb.isOn && !mb.started) mb.DoStart();
				foreach (MonoBehaviour mb in snap) if (!mb.destroyed && mb.isOn && mb.started) mb.Call("FixedUpdate");
				foreach (MonoBehaviour mb in snap) if (!mb.destroyed && mb.isOn && mb.started) mb.Call("Update");
				foreach (Coroutine c in coroutines.ToArray())
				{
					if (c.done) continue;
					if (Object.IsNull(c.owner)) c.Finish();
					else if (c.Ready()) c.Resume();
				}
				foreach (Timer t in timers.OrderBy(x => x.time).ToArray())
				{
					if (Time.timeD < t.time || !timers.Contains(t)) continue;
					if (t.rate > 0f) t.time += t.rate; else timers.Remove(t);
					Safe(t.action);
				}
				if (Tick != null) foreach (Action h in Tick.GetInvocationList()) Safe(h);
				foreach (MonoBehaviour mb in snap) if (!mb.destroyed && mb.isOn && mb.started) mb.Call("LateUpdate");
				inEndOfFrame = true;
				foreach (Coroutine c in coroutines.ToArray())
					if (c.ReadyAtEndOfFrame()) { if (Object.IsNull(c.owner)) c.Finish(); else c.Resume(); }
				inEndOfFrame = false;
				ProcessDestroys();
				Safe(SceneManagement.SceneManager.ProcessPending);
				ProcessDestroys();
				coroutines.RemoveAll(c => c.done);
				behaviours.RemoveAll(b => b.destroyed);
			}
			finally { inFrame = false; inEndOfFrame = false; }
		}

		internal static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) if (!o.destroyed) Safe(o.DestroyNow);
			}
		}

		/// <summary>Runs frames until no work is pending and nothing is posted (a few idle frames in a row); false on timeout.</summary>
		public static bool RunUntilIdle(double maxRealSeconds = 30)
		{
			var sw = Stopwatch.StartNew();
			int idle = 0;
			while (true)
			{
				Frame();
				if (PendingWork == 0 && posted.IsEmpty) { if (++idle >= 3) return true; continue; }
				idle = 0;
				if (sw.Elapsed.TotalSeconds > maxRealSeconds) return false;
				if (posted.IsEmpty) Thread.Sleep(5);
			}
		}

		/// <summary>Runs frames for that much simulated (scaled) time.</summary>
		public static void RunFor(float gameSeconds)
		{
			double end = Time.timeD + gameSeconds;
			int maxFrames = (int)Math.Ceiling(gameSeconds / Math.Max(1e-4f, Time.unscaledDeltaTime)) * 100 + 1;
			for (int n = 0; Time.timeD < end - 1e-9 && n < maxFrames; n++)
			{
				Frame();
				if (Time.timeScale <= 0f && n * Time.unscaledDeltaTime >= gameSeconds) break;
			}
		}

		/// <summary>Destroys every object (kept ones too) and clears the engine's statics; the scene loader hook stays.</summary>
		public static void Reset()
		{
			if (Resetting != null) foreach (Action h in Resetting.GetInvocationList()) Safe(h);
			foreach (Transform t in Transform.roots.ToArray()) Safe(t.gameObject.DestroyNow);
			foreach (GameObject g in GameObject.all.ToArray()) Safe(g.DestroyNow);
			GameObject.all.Clear();
			Transform.roots.Clear();
			behaviours.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
			while (posted.TryDequeue(out _)) { }
			Interlocked.Exchange(ref pending, 0);
			inFrame = inEndOfFrame = false;
			Time.ResetTime();
			PlayerPrefs.Drop();
			Resources.Clear();
			SceneManagement.SceneManager.ResetState();
			Application.ResetState();
			Debug.Exceptions.Clear();
			Input.touches.Clear();
		}
	}
}
