// Stand-in for the DOTween plug-in's core (namespace DG.Tweening.Core): the runner that steps
// live tweens on the engine stand-in's frame loop, and the ease curves (plain stand-in, not the plug-in).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>Steps every live top-level tween once per frame (EngineLoop.Tick) by simulated time.</summary>
	public static class TweenRunner
	{
		static readonly List<Tween> live = new List<Tween>();

		internal static void Add(Tween t)
		{
			live.Add(t);
			EngineLoop.Tick -= Step;
			EngineLoop.Tick += Step;
		}

		internal static void Remove(Tween t) => live.Remove(t);

		internal static int KillTarget(UnityEngine.Object target, bool complete)
		{
			int n = 0;
			foreach (var t in live.ToArray())
				if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}

		static void Step()
		{
			float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
			foreach (var t in live.ToArray()) t.Update(t.unscaled ? udt : dt);
		}
	}

	/// <summary>Ease curves on [0,1]; eases without their own curve use the nearest simple one.</summary>
	static class Easing
	{
		const float PI = (float)Math.PI, C1 = 1.70158f, C3 = C1 + 1f;

		internal static Func<float, float> Of(Ease e)
		{
			switch (e)
			{
				case Ease.Linear: case Ease.Flash: return t => t;
				case Ease.OutSine: return t => (float)Math.Sin(t * PI / 2f);
				case Ease.InFlash: return t => t * t;
				case Ease.InOutCirc: return t => t < 0.5f
					? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
					: ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
				case Ease.InBack: return t => C3 * t * t * t - C1 * t * t;
				case Ease.OutBack: return t => 1f + C3 * (t - 1f) * (t - 1f) * (t - 1f) + C1 * (t - 1f) * (t - 1f);
				default: return OutQuad;
			}
		}

		internal static float OutQuad(float t) => 1f - (1f - t) * (1f - t);

		internal static float OutElastic(float t) =>
			t <= 0f ? 0f : t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3))) + 1f;

		internal static float OutBounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d; return n * t * t + 0.984375f;
		}

		internal static float InOutBounce(float t) => t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
	}
}
