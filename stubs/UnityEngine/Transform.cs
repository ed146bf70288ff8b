// Stand-in for Unity's Transform and RectTransform: the parent/child tree, paths, and local/world placement.
// Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();
		Vector3 localPosition_ = Vector3.zero;
		Quaternion localRotation_ = Quaternion.identity;
		Vector3 localScale_ = Vector3.one;

		/// <summary>Swaps this Transform for a RectTransform on the same object, as Unity does when a UI component is added.</summary>
		internal RectTransform becomeRect()
		{
			var rt = new RectTransform { gameObject_ = gameObject_, localPosition_ = localPosition_, localRotation_ = localRotation_, localScale_ = localScale_, parent_ = parent_ };
			rt.children_.AddRange(children_);
			foreach (Transform c in children_) c.parent_ = rt;
			if (parent_ != null) parent_.children_[parent_.children_.IndexOf(this)] = rt;
			gameObject_.components_[0] = rt;
			children_.Clear();
			parent_ = null;
			destroyed_ = true;
			return rt;
		}

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool was = gameObject_.activeInHierarchy;
			parent_?.children_.Remove(this);
			parent_ = p;
			p?.children_.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale_ = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
			}
			bool now = gameObject_.activeInHierarchy;
			if (was != now && !gameObject_.isAsset_) Engine.activeChanged(gameObject_, now);
		}
		static float div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }
		public int childCount { get { return children_.Count; } }
		public Transform GetChild(int index) { return children_[index]; }
		/// <summary>
		/// This loops over a copy of the child list taken when the loop starts, so children
		/// reparented or added during a foreach don't change it. Unity's Transform enumerator reads
		/// the live children by index, so there such changes shift the loop.
		/// </summary>
		public IEnumerator GetEnumerator() { return children_.ToArray().GetEnumerator(); }

		/// <summary>Finds a descendant by a "a/b/c" path of names, inactive objects included.</summary>
		public Transform Find(string path)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children_) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
		public Quaternion localRotation { get { return localRotation_; } set { localRotation_ = value; } }
		public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
		public Vector3 localEulerAngles { get { return localRotation_.eulerAngles; } set { localRotation_ = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
			set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
			set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
		}

		public void Rotate(Vector3 axis, float angle) { localRotation_ = localRotation_ * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition
		{
			// Here anchoredPosition is just the x and y of localPosition, whatever the anchors or
			// the parent's rect. In Unity it is the pivot's offset from the anchor reference
			// point, which equals localPosition only in some layouts, such as centred anchors
			// under a parent with a centred pivot.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>The size: sizeDelta plus what the anchors stretch over the parent's rect.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p) size += Vector2.Scale(anchorMax - anchorMin, p.rect.size);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
