// Stand-in for the engine's GameObject: active state, components, Find; placeholders add what is asked of them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		/// Kept across scene loads (DontDestroyOnLoad).
		internal bool m_keep;
		/// Stands for a scene object or prefab that is not here: missing components and children are added when asked for.
		internal bool m_placeholder;
		/// A prefab from Resources: outside the scene, never woken.
		internal bool m_asset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineLoop.s_roots.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		/// A placeholder object (with a RectTransform, as the scene's UI objects have).
		internal static GameObject Placeholder(string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.m_placeholder = true;
			return go;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) EngineLoop.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(m_transform)) m_transform.BecomeRect();
				return m_transform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (Find(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			EngineLoop.Added(c);
			return c;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// The component of that type; a placeholder adds a missing one.
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			// A placeholder adds the missing component to itself and returns it, unlike Unity,
			// which returns null when no component of that type is present; abstract types and
			// types that are not Components, such as interfaces, still give null here.
			if (c == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T found = FindInChildren<T>(includeInactive);
			// When nothing in the placeholder or its children matches, the placeholder adds the
			// component to itself through GetComponent, where Unity would return null.
			if (found == null && m_placeholder) found = GetComponent<T>();
			return found;
		}
		internal T FindInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default(T);
			foreach (Component c in m_components) if (c is T t) return t;
			foreach (Transform child in m_transform.m_children)
			{
				T f = child.gameObject.FindInChildren<T>(includeInactive);
				if (f != null) return f;
			}
			return default(T);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
				foreach (Component c in t.gameObject.m_components) if (c is T found) return found;
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) if (c is T t) list.Add(t);
			foreach (Transform child in m_transform.m_children) child.gameObject.CollectInChildren(list, includeInactive);
		}

		/// The active object with that name (or path "a/b").
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_parent != null && t.m_parent.name == parts[i - 1]) { t = t.m_parent; i--; }
				if (i == 0 && (parts[0] != "" || t.m_parent == null)) return go;
			}
			return null;
		}
	}
}
