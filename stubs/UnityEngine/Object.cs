// Stand-in for the engine's UnityEngine.Object: names, copies (Instantiate), Destroy and the "== null" of destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name ?? ""; } set { m_name = value; } }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		/// True while the object lives (the engine's null check).
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.m_destroyed, bn = ReferenceEquals(b, null) || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// A deep copy of the object's tree; references inside the tree point at the copies.
		public static T Instantiate<T>(T original) where T : Object { return (T)Placeholders.Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Placeholders.Clone(original, position); }
		public static Object Instantiate(Object original) { return Placeholders.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Placeholders.Clone(original, position); }

		/// Destroys the object at the end of the frame (or after t seconds).
		public static void Destroy(Object obj, float t = 0f) { EngineLoop.ScheduleDestroy(obj, t); }
		[Obsolete] public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		/// Keeps the object (its root) across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in EngineLoop.AllObjects(type)) return o;
			return null;
		}
	}
}
