// Stand-in for the iTween plug-in: Hash, ValueTo, MoveTo, MoveBy, ScaleTo, ScaleFrom,
// ShakePosition, ShakeRotation and EaseType, run on the DOTween stand-in's frame-loop runner over
// simulated time; messages ("onupdate", "oncomplete") are delivered as SendMessage does
// (plain stand-in, not the plug-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeOutQuad, easeOutExpo, easeOutElastic, easeInOutBounce }

	static readonly List<(GameObject go, string kind, Tween tw)> running = new List<(GameObject, string, Tween)>();

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		// An odd last argument is dropped here without notice, where iTween logs an error for an
		// odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		var a = Lower(args);
		object from = a["from"], to = a["to"];
		var receiver = a["onupdatetarget"] as GameObject ?? target;
		string onupdate = a["onupdate"] as string;
		Launch(target, "value", a, new Tweener(target, Dur(a), tw => e =>
		{
			object v = Between(from, to, e);
			if (onupdate != null) Send(receiver, onupdate, v);
		}));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform; bool local = Flag(a, "islocal");
		Launch(target, "move", a, ShortcutExtensions.Vec(t, Dur(a), () => local ? t.localPosition : t.position,
			v => { if (local) t.localPosition = v; else t.position = v; }, (s, rel) => Vec(a, "position", s)));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform;
		// The amount is added straight to the world position; the "space" argument iTween reads is
		// ignored here, so rotation never turns the move.
		Launch(target, "move", a, ShortcutExtensions.Vec(t, Dur(a), () => t.position, v => t.position = v,
			(s, rel) => s + Vec(a, "amount", Vector3.zero)));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform;
		Launch(target, "scale", a, ShortcutExtensions.Vec(t, Dur(a), () => t.localScale, v => t.localScale = v,
			(s, rel) => Vec(a, "scale", s)));
	}

	/// <summary>Sets the scale given at once, then tweens back to the scale the object had.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform;
		Vector3 original = t.localScale;
		t.localScale = Vec(a, "scale", original);
		Launch(target, "scale", a, ShortcutExtensions.Vec(t, Dur(a), () => t.localScale, v => t.localScale = v, (s, rel) => original));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform; bool local = Flag(a, "islocal");
		Launch(target, "shakeposition", a, ShortcutExtensions.Shake(t, Dur(a), () => local ? t.localPosition : t.position,
			v => { if (local) t.localPosition = v; else t.position = v; }, Vec(a, "amount", Vector3.zero), true), linear: true);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		var a = Lower(args); var t = target.transform; bool local = Flag(a, "islocal");
		Launch(target, "shakerotation", a, ShortcutExtensions.Shake(t, Dur(a), () => local ? t.localEulerAngles : t.eulerAngles,
			v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }, Vec(a, "amount", Vector3.zero), true), linear: true);
	}

	// A new tween of a kind replaces the one of the same kind still running on that object.
	static void Launch(GameObject go, string kind, Hashtable a, Tweener tw, bool linear = false)
	{
		running.RemoveAll(r => !r.tw.active);
		foreach (var r in running.ToArray())
			if (r.go == go && r.kind == kind) { r.tw.Kill(); running.Remove(r); }
		running.Add((go, kind, tw));
		tw.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		if (!linear) tw.ease = EaseOf(a["easetype"]);
		string oncomplete = a["oncomplete"] as string;
		if (oncomplete != null)
		{
			var receiver = a["oncompletetarget"] as GameObject ?? go;
			object param = a["oncompleteparams"];
			tw.onComplete = () => Send(receiver, oncomplete, param);
		}
	}

	static Hashtable Lower(Hashtable args)
	{
		var h = new Hashtable();
		foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}

	/// <summary>
	/// Only "time" sets the length in this stub; iTween's "speed" argument is ignored, and a tween
	/// without "time" lasts one second.
	/// </summary>
	static float Dur(Hashtable a) => a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
	static bool Flag(Hashtable a, string key) => a.ContainsKey(key) && Convert.ToBoolean(a[key]);

	/// <summary>The Vector3 under key (or a Transform's position/scale), else the fallback with any x/y/z given replaced.</summary>
	static Vector3 Vec(Hashtable a, string key, Vector3 fallback)
	{
		object v = a[key];
		if (v is Vector3 v3) return v3;
		if (v is Transform tr) return key == "scale" ? tr.localScale : tr.position;
		if (a.ContainsKey("x")) fallback.x = Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y")) fallback.y = Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z")) fallback.z = Convert.ToSingle(a["z"]);
		return fallback;
	}

	static object Between(object from, object to, float e)
	{
		if (from is Vector3 f3 && to is Vector3 t3) return e == 1f ? t3 : f3 + (t3 - f3) * e;
		if (from is Vector2 f2 && to is Vector2 t2) return e == 1f ? t2 : f2 + (t2 - f2) * e;
		if (from is Color fc && to is Color tc)
			return e == 1f ? tc : new Color(fc.r + (tc.r - fc.r) * e, fc.g + (tc.g - fc.g) * e, fc.b + (tc.b - fc.b) * e, fc.a + (tc.a - fc.a) * e);
		double a = Convert.ToDouble(from), b = Convert.ToDouble(to), v = e == 1f ? b : a + (b - a) * e;
		if (from is int) return (int)Math.Round(v);
		return (float)v;
	}

	static Func<float, float> EaseOf(object o)
	{
		EaseType et = EaseType.easeOutExpo;
		if (o is EaseType given) et = given;
		else if (o is string s) Enum.TryParse(s, true, out et);
		switch (et)
		{
			case EaseType.linear: return t => t;
			case EaseType.easeOutQuad: return Easing.OutQuad;
			case EaseType.easeOutElastic: return Easing.OutElastic;
			case EaseType.easeInOutBounce: return Easing.InOutBounce;
			default: return t => 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	/// <summary>Calls the named method on the object's behaviours, converting a number to the parameter's type.</summary>
	static void Send(GameObject go, string method, object value)
	{
		if (go == null) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (var c in go.GetComponents<MonoBehaviour>())
		{
			for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var m = type.GetMethod(method, flags | BindingFlags.DeclaredOnly);
				if (m == null) continue;
				var ps = m.GetParameters();
				object[] call = ps.Length == 0 ? null : new[] { ToParam(value, ps[0].ParameterType) };
				try { m.Invoke(c, call); }
				catch (TargetInvocationException ex) { Debug.LogError("iTween " + method + ": " + ex.InnerException); }
				break;
			}
		}
	}

	static object ToParam(object v, Type t)
	{
		if (v == null || t.IsInstanceOfType(v)) return v;
		if (v is IConvertible && t.IsPrimitive) return t == typeof(int) || t == typeof(long)
			? System.Convert.ChangeType(Math.Round(System.Convert.ToDouble(v)), t)
			: System.Convert.ChangeType(v, t);
		return v;
	}
}
