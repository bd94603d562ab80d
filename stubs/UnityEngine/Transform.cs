// Stand-in for the engine's Transform and RectTransform: hierarchy, sibling order, positions and sizes kept as values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Vector3 m_localScale = Vector3.one;
		internal Vector3 m_localEulerAngles;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (m_parent != null) m_parent.m_children.Remove(this); else EngineLoop.s_roots.Remove(gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this); else EngineLoop.s_roots.Add(gameObject);
			if (worldPositionStays) position = world;
			if (was != gameObject.activeInHierarchy) EngineLoop.ActiveChanged(gameObject);
		}

		public int childCount { get { return m_children.Count; } }
		/// The i-th child; a placeholder adds missing children.
		public Transform GetChild(int index)
		{
			while (index >= m_children.Count && gameObject.m_placeholder && index >= 0) AddPlaceholderChild("Child" + m_children.Count);
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}
		/// The child by name (or path "a/b"); a placeholder adds a missing one.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = t.m_children.Find(c => c.name == part);
				if (next == null && t.gameObject.m_placeholder) next = t.AddPlaceholderChild(part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		internal Transform AddPlaceholderChild(string n)
		{
			GameObject go = GameObject.Placeholder(n);
			go.m_transform.SetParent(this, false);
			return go.m_transform;
		}

		public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : EngineLoop.s_roots.IndexOf(gameObject); }
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, unlike Unity, which reorders the scene's
			// root objects too.
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Max(0, Math.Min(index, m_parent.m_children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		/// World position: the parents' positions added up (rotation and scale are not applied).
		public Vector3 position
		{
			get { return m_parent != null ? m_parent.position + m_localPosition : m_localPosition; }
			set { m_localPosition = m_parent != null ? value - m_parent.position : value; }
		}
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }
		/// <summary>
		/// The axis times the angle is added straight onto the Euler angles here, whereas Unity
		/// turns the object about that axis in its own space, so the results differ once rotations
		/// combine.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) { m_localEulerAngles += axis.normalized * angle; }
		/// <summary>
		/// Both inverses here only take off the world position (a vector passes through unchanged),
		/// while Unity also undoes the rotation and scale of the whole parent chain.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
		public Vector3 InverseTransformVector(Vector3 v) { return v; }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		/// Turns this Transform into a RectTransform in place (AddComponent<RectTransform> on an object without one).
		internal void BecomeRect()
		{
			var r = new RectTransform { m_gameObject = gameObject, m_parent = m_parent, m_children = m_children, m_localPosition = m_localPosition, m_localScale = m_localScale, m_localEulerAngles = m_localEulerAngles };
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
			foreach (Transform c in m_children) c.m_parent = r;
			gameObject.m_components[0] = r;
			gameObject.m_transform = r;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		/// Kept as the local position's x and y (anchors at the parent's centre).
		public Vector2 anchoredPosition { get { return new Vector2(m_localPosition.x, m_localPosition.y); } set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
		public Rect rect { get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); } }
	}
}
