// Stands in for the scene and prefab data that are not here: fills a placeholder's serialized references,
// and copies object trees for Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_engine = typeof(Object).Assembly;

		/// Whether the engine would keep the field in a scene or prefab.
		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		/// Fills the game script's null serialized references (not the ones hidden from the editor, which no scene sets): the field's type on the object or a parent,
		/// else a new placeholder child named after the field carrying that type; art (a sprite, texture, clip,
		/// material) is a blank one named after the field. Other null serialized
		/// fields, hidden ones too, get what the engine's loader gives them: "" for a string, an empty array or list, a new event or
		/// serializable object.
		internal static void Fill(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != s_engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					Type ft = f.FieldType;
					if (!Serialized(f) || (f.IsDefined(typeof(HideInInspector), true) && typeof(Object).IsAssignableFrom(ft)) || !ReferenceEquals(f.GetValue(c), null)) continue;
					object v = ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) ? Resolve(c.m_gameObject, f.Name, ft)
						: typeof(Object).IsAssignableFrom(ft) ? Resources.Missing(f.Name, ft) : Blank(ft, 0);
					if (v != null) f.SetValue(c, v);
				}
		}

		static object Blank(Type ft, int depth)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (depth > 6 || ft.IsAbstract || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) return null;
			if (!(ft.Assembly == s_engine || (ft.IsSerializable && ft.Assembly != typeof(object).Assembly)) || ft.GetConstructor(Type.EmptyTypes) == null) return null;
			object o = Activator.CreateInstance(ft);
			if (ft.Assembly != s_engine)
				foreach (FieldInfo f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f) && f.GetValue(o) == null && Blank(f.FieldType, depth + 1) is object v) f.SetValue(o, v);
			return o;
		}

		static object Resolve(GameObject go, string name, Type ft)
		{
			bool transform = typeof(Transform).IsAssignableFrom(ft);
			if (ft != typeof(GameObject) && !transform)
				for (Transform p = go.m_transform; p != null; p = p.m_parent)
				{
					Component found = p.gameObject.Find(ft);
					if (found != null) return found;
				}
			if (ft != typeof(GameObject) && !transform && (ft.IsAbstract || ft.IsInterface)) return null;
			GameObject child = go.m_transform.AddPlaceholderChild(name).gameObject;
			if (ft == typeof(GameObject)) return child;
			if (transform) return child.m_transform;
			Component comp = child.AddComponent(ft);
			Fill(comp);
			return comp;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position)
		{
			// Unity leaves an unassigned reference null when the scene sets none; only this stub
			// looks up such a field's type on the object and its parents, or makes a placeholder
			// child for it.
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if (src == null)
			{
				// An object outside any GameObject is copied member by member here, so the copy
				// shares arrays, lists and nested objects with the original, whereas Unity builds
				// the copy from the object's serialized fields.
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			EngineLoop.BeginLoading();
			GameObject root;
			try
			{
				root = CopyTree(src, null, map);
				root.name = src.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
				// The rotation passed to Instantiate is ignored in this stub, unlike Unity, which
				// gives the copy's root that rotation; the copy keeps the source's local angles.
				if (position.HasValue) root.m_transform.position = position.Value;
			}
			finally { EngineLoop.EndLoading(); }
			EngineLoop.Woken(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = src.m_transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			dst.m_activeSelf = src.m_activeSelf;
			dst.m_placeholder = src.m_placeholder;
			dst.tag = src.tag;
			Transform st = src.m_transform, dt = dst.m_transform;
			if (parent != null) dt.SetParent(parent, false);
			dt.m_localPosition = st.m_localPosition; dt.m_localScale = st.m_localScale; dt.m_localEulerAngles = st.m_localEulerAngles;
			if (st is RectTransform sr) { var dr = (RectTransform)dt; dr.m_sizeDelta = sr.m_sizeDelta; dr.m_pivot = sr.m_pivot; }
			map[src] = dst; map[st] = dt;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = dst;
				if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
				dst.m_components.Add(copy);
				EngineLoop.Added(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children.ToArray()) CopyTree(child.gameObject, dt, map);
			return dst;
		}

		/// Copies the fields the engine keeps (all of an engine type's fields), pointing references inside the tree at the copies.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral || (t.Assembly != s_engine && !Serialized(f))) continue;
					if (CopyValue(f.GetValue(from), map, depth, out object v)) f.SetValue(to, v);
				}
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			if (v is Events.UnityEventBase ev) { result = ev.CopyFor(map); return true; }
			if (v is Delegate || depth > 8) return false;
			Type type = v.GetType();
			if (v is Array a)
			{
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, depth + 1, out object e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) if (CopyValue(item, map, depth + 1, out object e)) list.Add(e);
				result = list;
				return true;
			}
			if (type.Assembly == s_engine || (type.IsSerializable && type.Assembly != typeof(object).Assembly))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, copy, type, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
