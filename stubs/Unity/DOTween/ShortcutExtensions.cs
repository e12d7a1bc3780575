// Stand-in for the DOTween plug-in's shortcut extensions (Transform moves, scales, rotations,
// shakes and punches; UI fades, colours, fills and scroll positions; DOKill): own small code
// (plain stand-in, not the plug-in).
using System;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Each shortcut passes a getter, a setter and an end value to Tweener; when the tween starts,
	/// the start value is read once, and each step then sets the eased blend between start and end.
	/// </summary>
	public static class ShortcutExtensions
	{
		static readonly System.Random rnd = new System.Random();

		static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e == 1f ? b : new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);

		internal static Tweener Float(UnityEngine.Object target, float dur, Func<float> get, Action<float> set, float end) =>
			new Tweener(target, dur, tw =>
			{
				float a = get(), b = tw.relative ? a + end : end;
				tw.speedDistance = Math.Abs(b - a);
				return e => set(e == 1f ? b : a + (b - a) * e);
			});

		internal static Tweener Vec(UnityEngine.Object target, float dur, Func<Vector3> get, Action<Vector3> set, Func<Vector3, bool, Vector3> endOf) =>
			new Tweener(target, dur, tw =>
			{
				Vector3 a = get(), b = endOf(a, tw.relative);
				tw.speedDistance = (b - a).magnitude;
				return e => set(Lerp(a, b, e));
			});

		static Func<Vector3, bool, Vector3> To(Vector3 end) => (a, rel) => rel ? a + end : end;

		static Tweener Col(UnityEngine.Object target, float dur, Func<Color> get, Action<Color> set, Color end) =>
			new Tweener(target, dur, tw =>
			{
				Color a = get(), b = end;
				return e => set(e == 1f ? b : new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e));
			});

		/// <summary>Random offsets up to strength (fading out if asked) around the start; ends on the start.</summary>
		internal static Tweener Shake(UnityEngine.Object target, float dur, Func<Vector3> get, Action<Vector3> set, Vector3 strength, bool fadeOut) =>
			new Tweener(target, dur, tw =>
			{
				Vector3 a = get();
				return e =>
				{
					float k = e == 1f ? 0f : fadeOut ? 1f - e : 1f;
					set(new Vector3(a.x + R() * strength.x * k, a.y + R() * strength.y * k, a.z + R() * strength.z * k));
				};
			}).SetEase(Ease.Linear);

		static float R() => (float)(rnd.NextDouble() * 2 - 1);

		static Tweener Punch(UnityEngine.Object target, float dur, Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vibrato) =>
			new Tweener(target, dur, tw =>
			{
				Vector3 a = get();
				return e => set(e == 1f ? a : a + punch * ((float)Math.Sin(e * Math.PI * Math.Max(1, vibrato)) * (1f - e)));
			}).SetEase(Ease.Linear);

		static float DeltaAngle(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;

		static Func<Vector3, bool, Vector3> Rot(Vector3 end, RotateMode mode) => (a, rel) =>
		{
			if (rel || mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) return a + end;
			if (mode == RotateMode.FastBeyond360) return end;
			return new Vector3(a.x + DeltaAngle(a.x, end.x), a.y + DeltaAngle(a.y, end.y), a.z + DeltaAngle(a.z, end.z));
		};

		// Transform
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			Vec(t, duration, () => t.position, v => t.position = v, To(endValue));
		/// <summary>
		/// The snapping argument is ignored in this stub, so values are never rounded to whole
		/// numbers, unlike DOTween, which rounds them when snapping is true.
		/// </summary>
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			Float(t, duration, () => t.position.x, v => { var p = t.position; p.x = v; t.position = p; }, endValue);
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			Vec(t, duration, () => t.localPosition, v => t.localPosition = v, To(endValue));
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			Float(t, duration, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, endValue);
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			Float(t, duration, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue);
		public static Tweener DOScale(this Transform t, float endValue, float duration) =>
			Vec(t, duration, () => t.localScale, v => t.localScale = v, To(new Vector3(endValue, endValue, endValue)));
		public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
			Float(t, duration, () => t.localScale.y, v => { var s = t.localScale; s.y = v; t.localScale = s; }, endValue);
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Vec(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, Rot(endValue, mode));
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Vec(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, Rot(endValue, mode));
		/// <summary>
		/// This stub ignores vibrato and randomness and draws fresh random offsets on every step,
		/// unlike DOTween, which uses vibrato to set how many shakes happen.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
			Shake(t, duration, () => t.localPosition, v => t.localPosition = v, new Vector3(strength, strength, 0f), fadeOut);
		public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
			Shake(t, duration, () => t.localScale, v => t.localScale = v, new Vector3(strength, strength, strength), fadeOut);
		/// <summary>
		/// This stub ignores elasticity, unlike DOTween, where it sets how far the punch swings
		/// back past the start.
		/// </summary>
		public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
			Punch(t, duration, () => t.localPosition, v => t.localPosition = v, punch, vibrato);
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(t, duration, () => t.localScale, v => t.localScale = v, punch, vibrato);

		/// <summary>Kills the live tweens whose target is this component; complete=true first puts them at their end and runs OnComplete.</summary>
		public static int DOKill(this Component target, bool complete = false) => TweenRunner.KillTarget(target, complete);

		// UI
		public static Tweener DOFade(this Image g, float endValue, float duration) =>
			Float(g, duration, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue);
		public static Tweener DOColor(this Image g, Color endValue, float duration) =>
			Col(g, duration, () => g.color, v => g.color = v, endValue);
		public static Tweener DOFillAmount(this Image g, float endValue, float duration) =>
			Float(g, duration, () => g.fillAmount, v => g.fillAmount = v, Math.Max(0f, Math.Min(1f, endValue)));
		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
			Float(g, duration, () => g.alpha, v => g.alpha = v, endValue);
		public static Tweener DOFade(this TMP_Text g, float endValue, float duration) =>
			Float(g, duration, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue);
		public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) =>
			Float(s, duration, () => s.verticalNormalizedPosition, v => s.verticalNormalizedPosition = v, endValue);
	}
}
