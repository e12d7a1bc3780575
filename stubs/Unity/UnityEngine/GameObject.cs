// Stand-in for the Unity engine's GameObject: active state, tag, components (GetComponent adds a missing
// component, as a scene would hold one), Find, tags and SendMessage. Plain stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed partial class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isAsset, blank;
		bool activeFlag = true;
		readonly RectTransform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool activeSelf, bool asset = false)
		{
			this.name = name; activeFlag = activeSelf; isAsset = asset;
			tr = new RectTransform();
			tr.go = this;
			components.Add(tr);
			if (!asset) { all.Add(this); Transform.roots.Add(tr); }
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeFlag || destroyed) return false;
				Transform p = tr.parentTr;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value || destroyed) return;
			activeFlag = value;
			RefreshTree();
		}

		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !IsNull(mb)) mb.Refresh();
			foreach (Transform ch in tr.children.ToArray()) ch.gameObject.RefreshTree();
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform) || t == typeof(RectTransform)) return tr;
			return AttachNew(t, true);
		}

		internal Component AttachNew(Type t, bool init)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			if (init)
			{
				Serialization.FillFields(c);
				if (c is MonoBehaviour m) m.Refresh();
			}
			return c;
		}

		static bool CanAdd(Type t) { return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters; }

		internal Component Existing(Type t)
		{
			foreach (Component c in components) if (!IsNull(c) && t.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			Component c = Existing(t);
			// In this stub a missing component is added and returned if its type is a concrete,
			// non-generic Component. The new component has its fields filled and Refresh run.
			// Unity instead returns null when no such component is attached.
			if (c == null && !destroyed && CanAdd(t)) c = AddComponent(t);
			return c;
		}

		public T[] GetComponents<T>() { return components.Where(c => !IsNull(c) && c is T).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform ch in tr.children.ToArray())
				foreach (GameObject g in ch.gameObject.Subtree(includeInactive)) yield return g;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }


		// ---- messages ----
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !IsNull(mb)) received |= mb.CallMessage(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// This stub ignores options and never logs an error when nothing on the chain receives
			// the message, unlike Unity, which logs one under RequireReceiver.
			for (Transform p = tr; p != null; p = p.parentTr) p.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (!name.Contains('/'))
				return all.FirstOrDefault(g => !IsNull(g) && g.name == name && g.activeInHierarchy);
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in all.ToArray())
			{
				if (IsNull(g) || g.name != parts[0] || !g.activeInHierarchy || (fromRoot && g.tr.parentTr != null)) continue;
				Transform cur = g.tr;
				for (int i = 1; i < parts.Length && cur != null; i++)
					cur = cur.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
				if (cur != null) return cur.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return all.Where(g => !IsNull(g) && g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// ---- destroy ----
		internal override void DestroyNow()
		{
			if (destroyed) return;
			var list = Subtree(true).ToList();
			foreach (GameObject g in list)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) mb.TurnOff(true);
			foreach (GameObject g in list)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) mb.CallDestroy();
			tr.SetParentRaw(null, -1);
			Transform.roots.Remove(tr);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				all.Remove(g);
			}
		}
	}
}
