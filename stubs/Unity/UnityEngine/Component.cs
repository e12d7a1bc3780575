// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke timers, run by EngineLoop. Plain stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		internal override void DestroyNow()
		{
			// Destroying a Transform is silently ignored here; Unity also refuses it, but logs an
			// error.
			if (destroyed || this is Transform) return;
			if (this is MonoBehaviour mb) { mb.TurnOff(true); mb.CallDestroy(); }
			go?.components.Remove(this);
			destroyed = true;
		}
	}

	public partial class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; if (this is MonoBehaviour mb) mb.Refresh(); }
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started, destroyCalled;

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type bt = t; m == null && bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
				m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
			return methods[key] = m;
		}

		internal object Call(string name)
		{
			MethodInfo m = FindMethod(GetType(), name, 0);
			if (m == null) return null;
			return Run(m, null);
		}
		object Run(MethodInfo m, object[] args)
		{
			try { return m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); }
			catch (Exception e) { Debug.LogException(e, this); }
			return null;
		}

		internal bool CallMessage(string name, object value)
		{
			MethodInfo m = FindMethod(GetType(), name, 1);
			if (m != null)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				object arg = value;
				try
				{
					if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
					else if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				}
				catch (Exception e) { Debug.LogException(e, this); return true; }
				RunMessage(m, new[] { arg });
				return true;
			}
			m = FindMethod(GetType(), name, 0);
			if (m == null) return false;
			RunMessage(m, null);
			return true;
		}
		void RunMessage(MethodInfo m, object[] args)
		{
			if (Run(m, args) is IEnumerator e) StartCoroutine(e);
		}

		// ---- life cycle ----
		internal void Refresh()
		{
			if (destroyed || go == null) return;
			bool act = go.activeInHierarchy;
			if (act && !awoken) { awoken = true; Call("Awake"); if (destroyed) return; act = go.activeInHierarchy; }
			bool on = act && enabledField;
			if (on && !isOn) { isOn = true; Call("OnEnable"); }
			else if (!on) TurnOff(!act);
		}
		internal void TurnOff(bool deactivated)
		{
			if (isOn) { isOn = false; Call("OnDisable"); }
			if (deactivated) StopAllCoroutines();
		}
		internal void CallDestroy()
		{
			if (destroyCalled) return;
			destroyCalled = true;
			StopAllCoroutines();
			CancelInvoke();
			if (awoken) Call("OnDestroy");
		}
		internal void DoStart()
		{
			started = true;
			MethodInfo m = FindMethod(GetType(), "Start", 0);
			if (m != null) RunMessage(m, null);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(co);
			co.Resume();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { routine?.Finish(); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray()) if (c.owner == this) c.Finish();
		}

		// ---- Invoke ----
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		/// <summary>
		/// A repeat rate of zero or less makes a one-shot timer here, whereas Unity's
		/// InvokeRepeating throws for so small a rate.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			var e = new EngineLoop.Timer { owner = this, method = methodName, time = Time.time + Math.Max(0f, time), rate = repeatRate };
			// A method name that is not found does nothing here, while Unity logs an error for it.
			e.action = () => { if (!IsNull(this)) Call(methodName); };
			EngineLoop.timers.Add(e);
		}
		public void CancelInvoke() { EngineLoop.timers.RemoveAll(t => t.owner == this); }
	}
}
