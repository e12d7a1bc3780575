// Stand-in for the Unity engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation, stepped by EngineLoop.
// Plain stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	// An operation that completes later; the frame loop polls isDone. Subclasses either override isDone or call Complete().
	public partial class AsyncOperation : YieldInstruction
	{
		bool done;
		float prog;
		public virtual bool isDone { get { return done; } }
		public virtual float progress { get { return done ? 1f : prog; } }
		protected internal void SetProgress(float p) { prog = p; }
		protected internal void Complete() { done = true; }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		int readyFrame;
		double readyTime;
		internal bool atEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			this.owner = owner; this.root = root;
			stack.Push(root);
		}

		internal void Finish() { done = true; stack.Clear(); wait = null; }

		internal bool Ready()
		{
			if (done || atEndOfFrame) return false;
			switch (wait)
			{
				// Only the time is checked, so a wait that has already run out resumes later in
				// the same frame, while Unity resumes it no sooner than the next frame. For
				// example, WaitForSeconds(0) yielded from a coroutine started in Update resumes in
				// that frame's coroutine pass.
				case WaitForSeconds _: return Time.time >= readyTime;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case CustomYieldInstruction y: return !y.keepWaiting;
				default: return Time.frameCount >= readyFrame;
			}
		}

		internal void Resume()
		{
			atEndOfFrame = false;
			while (!done)
			{
				if (stack.Count == 0) { Finish(); return; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex, owner); Finish(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				wait = y;
				readyFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) readyTime = Time.time + w.seconds;
				else if (y is WaitForEndOfFrame) { atEndOfFrame = true; readyFrame = EngineLoop.inFrame && !EngineLoop.inEndOfFrame ? Time.frameCount : Time.frameCount + 1; }
				else if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
				return;
			}
		}

		internal bool ReadyAtEndOfFrame() { return !done && atEndOfFrame && Time.frameCount >= readyFrame; }
	}
}
