// Stand-in for the Unity engine: Transform hierarchy with a simple parent composition
// (world position = parent position + parent rotation * (parent scale * local position);
// world euler angles = parent's + local, which is exact for the 2D z rotations the game uses).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GetChild differs from Unity here: on an object with m_sceneContent set, an index from
	/// childCount up to 99 makes Engine.NewChild add children named Child0, Child1 and so on until
	/// the index exists, where Unity would throw. Only other indexes throw.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition, m_localEuler, m_localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent)) return;
			Vector3 pos = position, eul = eulerAngles, sc = lossyScale;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays) { position = pos; eulerAngles = eul; m_localScale = Div(sc, ParentScale); }
			if (m_go != null && !m_go.m_pending) Engine.RefreshTree(m_go);
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index)
		{
			if (index >= m_children.Count && index < 100 && m_go.m_sceneContent)
				while (m_children.Count <= index) Engine.NewChild(this, "Child" + m_children.Count);
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.m_go.name == part && !c.m_go.m_destroyed) { next = c; break; }
				// Find differs from Unity here: on an object with m_sceneContent set, a missing
				// non-empty path part is created through Engine.NewChild, where Unity returns
				// null. A part that is not found still gives null elsewhere.
				if (next == null && t.m_go.m_sceneContent && part.Length > 0) next = Engine.NewChild(t, part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetAsLastSibling() { if (m_parent != null) { m_parent.m_children.Remove(this); m_parent.m_children.Add(this); } }
		public void SetAsFirstSibling() { if (m_parent != null) { m_parent.m_children.Remove(this); m_parent.m_children.Insert(0, this); } }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

		Vector3 ParentScale { get { return m_parent == null ? Vector3.one : m_parent.lossyScale; } }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
		static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		static Vector3 Norm(Vector3 e) { return new Vector3(Norm(e.x), Norm(e.y), Norm(e.z)); }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 lossyScale { get { return Vector3.Scale(ParentScale, m_localScale); } }
		public Vector3 localEulerAngles { get { return Norm(m_localEuler); } set { m_localEuler = value; } }
		public Quaternion localRotation { get { return Quaternion.Euler(m_localEuler); } set { m_localEuler = value.eulerAngles; } }
		public Vector3 eulerAngles
		{
			get { return Norm(m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler); }
			set { m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles; }
		}
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
		public Vector3 position
		{
			get
			{
				if (m_parent == null) return m_localPosition;
				return m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition);
			}
			set
			{
				if (m_parent == null) { m_localPosition = value; return; }
				m_localPosition = Div(Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), m_parent.lossyScale);
			}
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public void Translate(Vector3 d) { position = position + rotation * d; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 e) { m_localEuler = m_localEuler + e; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
	}

	/// <summary>Replaces the Transform of a UI object (AddComponent swaps it in, as in Unity).</summary>
	public class RectTransform : Transform
	{
		/// <summary>
		/// In Unity, anchoredPosition is tied to the transform's position and rect is worked out
		/// from the anchors. Here all of these are plain fields: moving one never moves the
		/// transform, and rect is built from sizeDelta and pivot alone.
		/// </summary>
		public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}
}
