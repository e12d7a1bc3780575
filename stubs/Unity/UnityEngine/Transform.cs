// Stand-in for the Unity engine's Transform and RectTransform: hierarchy (parent, children, sibling order),
// Find(path) that supplies blank children a scene would hold, and positions/rotation/scale kept as plain values
// (world position = parent's world position + local position). Plain stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public partial class Transform : Component, IEnumerable
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		internal Transform() { }

		// ---- hierarchy ----
		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (p != null && p.IsChildOf(this))) return;
			Vector3 world = position;
			Vector3 scl = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentRaw(p, -1);
			// Only world position and scale are kept here; local rotation is left as it was, so
			// world rotation changes under a rotated parent, where Unity keeps world rotation too.
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			if (gameObject.activeInHierarchy != wasActive) gameObject.RefreshTree();
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentRaw(Transform p, int index)
		{
			List<Transform> from = parentTr != null ? parentTr.children : (go.isAsset ? null : roots);
			from?.Remove(this);
			parentTr = p;
			List<Transform> to = p != null ? p.children : (go.isAsset || go.destroyed ? null : roots);
			if (to == null) return;
			if (index < 0 || index > to.Count) to.Add(this); else to.Insert(index, this);
			if (p != null && p.go.isAsset != go.isAsset) MarkAsset(p.go.isAsset);
		}
		void MarkAsset(bool asset)
		{
			if (go.isAsset == asset) return;
			go.isAsset = asset;
			if (asset) GameObject.all.Remove(go); else GameObject.all.Add(go);
			foreach (Transform c in children) c.MarkAsset(asset);
		}

		List<Transform> Siblings { get { return parentTr != null ? parentTr.children : roots; } }
		public int GetSiblingIndex() { return Math.Max(0, Siblings.IndexOf(this)); }
		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings;
			if (!s.Remove(this)) return;
			s.Insert(Mathf.Clamp(index, 0, s.Count), this);
		}

		/// <summary>The child at index; a blank child is supplied where the scene would hold one.</summary>
		public Transform GetChild(int index)
		{
			// Only a negative index throws in this stub; an index past the last child creates
			// blank children up to it, where Unity throws for any out-of-range index.
			if (index < 0) throw new UnityException("Transform child out of bounds");
			while (children.Count <= index) NewChild("Child" + children.Count);
			return children[index];
		}

		/// <summary>The descendant at a '/'-separated path; missing parts are supplied as blank active children.</summary>
		public Transform Find(string path)
		{
			if (path == null) throw new ArgumentNullException(nameof(path));
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = cur.children.FirstOrDefault(c => c.name == part);
				// A part that no child matches is created as a new blank child in this stub, where
				// Unity's Find returns null.
				cur = next ?? cur.NewChild(part);
			}
			return cur;
		}

		Transform NewChild(string name)
		{
			var g = new GameObject(name) { blank = true };
			g.transform.SetParent(this, false);
			return g.transform;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true;
			return false;
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		// ---- placement ----
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 position
		{
			// World position is just the parent's world position plus the local position in this
			// stub; Unity also applies the parent's rotation and scale.
			get { return parentTr != null ? parentTr.position + localPos : localPos; }
			set { localPos = parentTr != null ? value - parentTr.position : value; }
		}
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale { get { return parentTr != null ? Vector3.Scale(parentTr.lossyScale, localScl) : localScl; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Quaternion rotation
		{
			get { return parentTr != null ? parentTr.rotation * localRot : localRot; }
			set { localRot = parentTr != null ? Quaternion.Inverse(parentTr.rotation) * value : value; }
		}
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 euler) { localRot = localRot * Quaternion.Euler(euler); }

		internal virtual void CopyTo(Transform d)
		{
			d.localPos = localPos; d.localScl = localScl; d.localRot = localRot;
		}
	}

	public sealed partial class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }

		internal override void CopyTo(Transform d)
		{
			base.CopyTo(d);
			if (d is RectTransform r) { r.sizeDelta = sizeDelta; r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.pivot = pivot; }
		}
	}

	public partial class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
