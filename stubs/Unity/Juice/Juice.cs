// Stand-in for the Juice tween helper (Juice.Instance.FadeGroup, Tween, Linear): fades a
// CanvasGroup and slides a RectTransform over simulated time on the DOTween stand-in's runner
// (plain stand-in, not the library).
using System;
using DG.Tweening;
using UnityEngine;

public class Juice
{
	public static Juice Instance { get; } = new Juice();

	public AnimationCurve Linear { get; } = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	/// <summary>Fades the group's alpha to target over time (game time if scaled, else real frame time), then calls cb.</summary>
	public void FadeGroup(CanvasGroup group, float time, float target, bool scaled, Action cb)
	{
		var tw = ShortcutExtensions.Float(group, time, () => group.alpha, v => group.alpha = v, target);
		tw.ease = t => t;
		tw.unscaled = !scaled;
		if (cb != null) tw.onComplete = () => cb();
	}

	/// <summary>Moves the anchored position by distance over time, shaped by curve, then calls cb.</summary>
	public void Tween(RectTransform rect, float time, Vector2 distance, AnimationCurve curve, Action cb = null)
	{
		var tw = ShortcutExtensions.Vec(rect, time, () => rect.anchoredPosition, v => rect.anchoredPosition = v,
			(start, rel) => start + (Vector3)distance);
		tw.ease = t => curve != null ? curve.Evaluate(t) : t;
		if (cb != null) tw.onComplete = () => cb();
	}
}
