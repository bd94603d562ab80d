// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists; and for the editor's
// UnityEditor.Events.UnityEventTools, which sets the persistent ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// Listeners are called in the order they were added (on a copy, so a listener may add or remove others), the
	/// editor-set (persistent) ones first. Instantiate keeps only the persistent ones, pointed at the copies.
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_listeners = new List<Delegate>();
		internal readonly List<Delegate> m_persistent = new List<Delegate>();
		public void RemoveAllListeners() { m_listeners.Clear(); }
		protected void InvokeAll(Action<Delegate> call)
		{
			foreach (Delegate d in m_persistent.Concat(m_listeners).ToArray()) call(d);
		}
		internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate d in m_persistent)
				copy.m_persistent.Add(d.Target is Object t && map.TryGetValue(t, out Object m) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d);
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
		public void Invoke(T0 arg0) { InvokeAll(d => { if (d is UnityAction call) call(); else ((UnityAction<T0>)d)(arg0); }); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	/// The editor's way to set a listener in a scene or prefab (what the host's scene builders do).
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.m_persistent.Add(call); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.m_persistent.Add(call); }
		/// A listener that takes no argument, on an event of any kind (the editor wiring a void method).
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.m_persistent.Add(call); }
	}
}
