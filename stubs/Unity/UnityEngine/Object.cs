// Stand-in for the Unity engine's UnityEngine.Object: names, Unity null semantics (a destroyed object equals
// null), deferred Destroy, Instantiate (deep copy of a GameObject tree), DontDestroyOnLoad and
// FindObjectOfType(s). Plain stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{

	public partial class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = "";
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return id; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		/// <summary>As in Unity, drawing through a destroyed object throws.</summary>
		internal void ThrowIfDestroyed()
		{
			if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			if (t > 0f) { EngineLoop.AddTimer(Time.time + t, () => Destroy(obj)); return; }
			obj.destroyPending = true;
			EngineLoop.QueueDestroy(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// In this stub allowDestroyingAssets is ignored, so an asset is destroyed like any
			// other object. Unity refuses to destroy an asset unless that flag is true.
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { destroyed = true; }

		// ---- DontDestroyOnLoad ----
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go)) return;
			// This stub marks the root of whatever object it is given, so a child keeps its whole
			// tree. Unity only honours DontDestroyOnLoad for root GameObjects and components on
			// them, and warns otherwise.
			go.transform.root.gameObject.kept = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type, false)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T), false).Cast<T>().ToArray(); }

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (IsNull(go) || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!IsNull(c) && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

		static Object Clone(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = copy.destroyPending = false;
				copy.id = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component sc && !(kv.Key is Transform)) Serialization.CopyFields(sc, (Component)kv.Value, map);
			var rt = root.transform;
			if (parent != null) rt.SetParent(parent, false);
			root.RefreshTree();
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.activeSelf);
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			st.CopyTo(dt);
			foreach (Component c in src.components)
			{
				if (c is Transform || IsNull(c)) continue;
				Component nc = go.AttachNew(c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
				map[c] = nc;
			}
			foreach (Transform ch in st.children.ToArray())
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				cg.transform.SetParentRaw(dt, -1);
			}
			return go;
		}
	}

	// Field filling and copying rules shared by AddComponent and Instantiate.
	internal static class Serialization
	{
		internal static readonly Assembly EngineAsm = typeof(Object).Assembly;
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool Ser(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }
		static bool IsBase(Type t) { return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object); }

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && !IsBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst)) yield return f;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == EngineAsm && t.IsValueType || Ser(t) && !t.IsGenericType;
		}

		// Instantiate: copy field values from src to dst, pointing references inside the copied tree at the copies.
		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (f.IsStatic || f.IsLiteral) continue;
				bool engine = f.DeclaringType.Assembly == EngineAsm;
				Type ft = f.FieldType;
				// In this stub UnityEvent fields are skipped, so a clone keeps whatever its own
				// constructor set. Unity copies serialized UnityEvent fields along with their
				// persistent listeners.
				if (typeof(Delegate).IsAssignableFrom(ft) || typeof(Events.UnityEventBase).IsAssignableFrom(ft)) continue;
				if (!engine && (!IsSerialized(f) || !IsSerializableType(ft))) continue;
				object v = f.GetValue(src);
				Type vt = v?.GetType();
				// engine state objects that are not lists, arrays or serializable data stay the copy's own
				if (engine && vt != null && vt.IsClass && !(v is Object) && !(v is string) && !(v is Array) && !IsList(vt) && !Ser(vt)) continue;
				try { f.SetValue(dst, CopyValue(v, map)); } catch (FieldAccessException) { }
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static int depth;
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsValueType || !Ser(t)) return v;
			if (depth > 10) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			depth++;
			try
			{
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Inst))
						if (!f.IsStatic && !f.IsLiteral) f.SetValue(copy, CopyValue(f.GetValue(v), map));
			}
			finally { depth--; }
			return copy;
		}

		// AddComponent: fill still-null serialized fields of game classes before Awake (what a scene/prefab would hold).
		static readonly List<Component> filling = new List<Component>();

		internal static void FillFields(Component comp)
		{
			if (filling.Count > 6) return;
			filling.Add(comp);
			try
			{
				foreach (FieldInfo f in Fields(comp.GetType()))
				{
					if (f.DeclaringType.Assembly == EngineAsm || !IsSerialized(f) || f.GetValue(comp) != null) continue;
					object val = MakeValue(comp, f.FieldType, f.Name);
					if (val != null) f.SetValue(comp, val);
				}
			}
			catch (Exception e) { Debug.LogException(e); }
			finally { filling.Remove(comp); }
		}

		static object MakeValue(Component owner, Type t, string fieldName)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (!typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsClass && Ser(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
					try { return Activator.CreateInstance(t); } catch { return null; }
				return null;
			}
			// Here the field holds a UnityEngine.Object reference, which Unity's AddComponent
			// leaves null. This stub fills it instead. A GameObject field gets the owner's child
			// named after the field, created if absent. A component field gets a component already
			// being filled, the single match in the scene, or one on that child. Any other
			// concrete Object type gets a new instance named after the field.
			if (t.IsAbstract) return null;
			if (t == typeof(GameObject)) return ChildNamed(owner, fieldName).gameObject;
			if (typeof(Component).IsAssignableFrom(t))
			{
				foreach (Component f in filling) if (t.IsInstanceOfType(f) && f != owner) return f;
				if (t.Assembly != EngineAsm)
				{
					var found = Object.FindAll(t, true).Where(x => x != owner && !((Component)x).go.blank).ToList();
					if (found.Count == 1) return found[0];
					if (filling.Count > 3) return null;
				}
				return ChildNamed(owner, fieldName).gameObject.GetComponent(t);
			}
			try
			{
				var asset = (Object)Activator.CreateInstance(t, true);
				asset.name = fieldName;
				return asset;
			}
			catch { return null; }
		}

		static Transform ChildNamed(Component owner, string name)
		{
			Transform tr = owner.transform;
			foreach (Transform c in tr.children) if (c.name == name) return c;
			var go = new GameObject(name) { blank = true };
			go.transform.SetParent(tr, false);
			return go.transform;
		}
	}
}
