// Stand-in for the DOTween plug-in's tween types (Tween, Tweener, Sequence, DOTween, the
// enums and the chained settings): own small code, driven by the engine stand-in's frame loop
// over simulated time (plain stand-in, not the plug-in).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutSine, InOutCirc, InBack, OutBack, Flash, InFlash }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public static class DOTween
	{
		public static Sequence Sequence() { var s = new Sequence(); TweenRunner.Add(s); return s; }
	}

	/// <summary>A tween's timeline: delay, then cycles of CycleDuration, looped Restart or Yoyo.</summary>
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, delay, pos, seqAt;
		internal int loops = 1;
		internal LoopType loopType;
		internal Func<float, float> ease = Easing.OutQuad;
		internal bool relative, speedBased, unscaled, started, active = true, nested, completedOnce;
		internal TweenCallback onComplete;
		internal float speedDistance;

		internal abstract void Startup();
		internal abstract void ApplyCycle(float frac);
		internal virtual float CycleDuration() => duration;
		internal virtual bool TargetGone() => (object)target != null && target == null;

		public float Duration(bool includeLoops = true)
		{
			if (!includeLoops) return CycleDuration();
			return loops < 0 ? float.PositiveInfinity : CycleDuration() * loops;
		}

		public CustomYieldInstruction WaitForCompletion() => new TweenWait(this);

		/// <summary>Puts the tween at time t after its delay; true once it has reached its end.</summary>
		internal bool Goto(float t)
		{
			float d = CycleDuration();
			if (loops >= 0 && t >= d * loops) { ApplyCycle(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f); return true; }
			if (d <= 0f) { ApplyCycle(1f); return false; }
			int n = (int)(t / d);
			float f = (t - n * d) / d;
			if (loopType == LoopType.Yoyo && n % 2 == 1) f = 1f - f;
			ApplyCycle(f);
			return false;
		}

		internal void Start()
		{
			if (started) return;
			started = true;
			Startup();
			if (speedBased && duration > 0f) duration = speedDistance / duration;
		}

		internal void Update(float dt)
		{
			if (!active) return;
			if (TargetGone()) { Kill(); return; }
			pos += dt;
			float t = pos - delay;
			if (t < 0f) return;
			Start();
			if (Goto(t)) Finish();
		}

		internal void Finish()
		{
			active = false;
			TweenRunner.Remove(this);
			Fire(onComplete);
		}

		internal static void Fire(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); } catch (Exception e) { Debug.LogError("DOTween callback error: " + e); }
		}

		public void Kill(bool complete = false)
		{
			if (!active) return;
			if (complete) { Complete(); return; }
			active = false;
			TweenRunner.Remove(this);
		}

		public void Complete()
		{
			if (!active) return;
			Start();
			if (loops < 0) ApplyCycle(1f); else Goto(float.MaxValue);
			Finish();
		}
	}

	/// <summary>A tween of one value: Startup captures the start and builds the setter of an eased fraction.</summary>
	public class Tweener : Tween
	{
		internal Func<Tweener, Action<float>> setup;
		Action<float> apply;

		internal Tweener(UnityEngine.Object target, float duration, Func<Tweener, Action<float>> setup)
		{
			this.target = target; this.duration = duration; this.setup = setup;
			TweenRunner.Add(this);
		}

		internal override void Startup() => apply = setup(this);
		internal override void ApplyCycle(float frac) => apply(frac <= 0f ? 0f : frac >= 1f ? 1f : ease(frac));
	}

	/// <summary>Children placed on a timeline (Append/Join/Insert), all run by the sequence's own position.</summary>
	public sealed class Sequence : Tween
	{
		readonly List<Tween> children = new List<Tween>();
		float lastAt;

		internal Sequence() { ease = Easing.Of(Ease.Linear); }

		Sequence Add(float at, Tween t)
		{
			if (t == null) return this;
			TweenRunner.Remove(t);
			t.nested = true; t.seqAt = at;
			lastAt = at;
			int i = children.Count;
			while (i > 0 && children[i - 1].seqAt > at) i--;
			children.Insert(i, t);
			return this;
		}

		public Sequence Append(Tween t) => Add(CycleDuration(), t);
		public Sequence Join(Tween t) => Add(lastAt, t);
		public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);

		internal override float CycleDuration()
		{
			float d = 0f;
			foreach (var c in children)
			{
				float cd = c.Duration(true);
				if (float.IsInfinity(cd)) cd = c.CycleDuration();
				d = Math.Max(d, c.seqAt + c.delay + cd);
			}
			return d;
		}

		internal override bool TargetGone()
		{
			foreach (var c in children) if (c.TargetGone()) return true;
			return false;
		}

		internal override void Startup() { }

		internal override void ApplyCycle(float frac)
		{
			float p = frac * CycleDuration();
			// Children not yet reached go back to their start (latest first), then the reached ones play in order.
			for (int i = children.Count - 1; i >= 0; i--)
			{
				var c = children[i];
				if (c.started && p - c.seqAt - c.delay < 0f) c.Goto(0f);
			}
			foreach (var c in children)
			{
				float ct = p - c.seqAt - c.delay;
				if (ct < 0f || !c.active) continue;
				c.Start();
				if (c.Goto(ct) && !c.completedOnce) { c.completedOnce = true; Fire(c.onComplete); }
			}
		}
	}

	/// <summary>Yield instruction that waits while the tween is alive (until it completes or is killed).</summary>
	sealed class TweenWait : CustomYieldInstruction
	{
		readonly Tween t;
		public TweenWait(Tween t) { this.t = t; }
		public override bool keepWaiting => t.active;
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = Easing.Of(ease); return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Play<T>(this T t) where T : Tween => t;
	}
}
