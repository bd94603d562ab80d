// Stands in for the engine's player loop: frames, life-cycle messages, coroutines, Invoke, Destroy and scene loads.
// The host and the tests drive it: RegisterScene, LoadScene, Step/RunFrames, Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// Game time added by each frame.
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, float at)> s_invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> s_destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		/// While above zero (a scene being built, a copy being made) components are neither filled nor woken.
		static int s_loading;
		static string s_pendingScene;

		/// The name of the scene built last.
		public static string SceneName { get; private set; }

		/// Registers the builder that LoadScene(name) runs to make the scene's objects.
		public static void RegisterScene(string name, Action builder) { s_scenes[name] = builder; }

		/// Makes a placeholder object of the scene: a root, or under the object at parentPath ("a/b", made if missing).
		public static GameObject SceneObject(string path, params Type[] components)
		{
			int cut = path.LastIndexOf('/');
			GameObject go = GameObject.Placeholder(path.Substring(cut + 1));
			if (cut >= 0) go.m_transform.SetParent(FindPath(path.Substring(0, cut), true).transform, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// The object at a path of names from a root ("Root/Child/Grandchild"), inactive ones included;
		/// "name#2" is the second of the siblings so named, as PathName gives it.
		public static GameObject FindPath(string path, bool create = false)
		{
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				int hash = part.LastIndexOf('#'), n = 1;
				string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
				if (hash <= 0 || name == part) n = 1;
				IEnumerable<Transform> siblings = t == null ? s_roots.ConvertAll(g => g.m_transform) : t.m_children;
				Transform next = null;
				foreach (Transform c in siblings) if (c.name == name && --n == 0) { next = c; break; }
				if (next == null && create) next = t == null ? GameObject.Placeholder(name).m_transform : t.AddPlaceholderChild(name);
				if (next == null) return null;
				t = next;
			}
			return t?.gameObject;
		}

		/// The object's name as a step of a path: "name", or "name#k" for the k-th sibling of that name.
		public static string PathName(GameObject go)
		{
			Transform p = go.m_transform.m_parent;
			IEnumerable<Transform> siblings = p == null ? s_roots.ConvertAll(g => g.m_transform) : p.m_children;
			int k = 0;
			foreach (Transform c in siblings) { if (c.name == go.name) k++; if (c == go.m_transform) break; }
			return k > 1 ? go.name + "#" + k : go.name;
		}

		public static IReadOnlyList<GameObject> Roots { get { return s_roots; } }

		/// Loads a scene now: destroys what is not kept, runs the builder, fills placeholders, wakes the objects.
		public static void LoadScene(string name)
		{
			s_pendingScene = null;
			if (!s_scenes.TryGetValue(name, out Action builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered."); return; }
			foreach (GameObject go in s_roots.ToArray()) if (!go.m_keep) DestroyNow(go);
			var before = new HashSet<GameObject>(s_roots);
			SceneName = name;
			s_loading++;
			try { builder(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_loading--; }
			var built = s_roots.FindAll(g => !before.Contains(g));
			s_loading++;
			try { foreach (GameObject go in built) FillTree(go); }
			finally { s_loading--; }
			foreach (GameObject go in built) if (go.activeInHierarchy) Activate(go);
		}

		/// Asks for a scene load at the end of the frame (SceneManager.LoadScene).
		internal static void RequestScene(string name) { s_pendingScene = name; }

		/// Runs one frame: Start, Update, Invoke, the wait for pending WWW requests, coroutines, LateUpdate, end of frame, Destroy, a requested scene load.
		public static void Step()
		{
			Time.deltaTime = FrameTime;
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && !mb.m_started) { mb.m_started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started) Send(mb, "Update");
			foreach (var inv in s_invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-4f || !s_invokes.Remove(inv) || !inv.mb) continue;
				Send(inv.mb, inv.method);
			}
			// Requests sent last frame are answered by now (up to 10 s), so a run is the same every time.
			System.Threading.SpinWait.SpinUntil(() => WWW.s_pending == 0, 10000);
			RunCoroutines(false);
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started) Send(mb, "LateUpdate");
			RunCoroutines(true);
			foreach (var d in s_destroys.ToArray())
				if (d.at <= Time.time + 1e-4f) { s_destroys.Remove(d); DestroyNow(d.obj); }
			Time.frameCount++;
			Time.time = Time.frameCount * FrameTime;
			if (s_pendingScene != null) LoadScene(s_pendingScene);
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

		/// The app going to the background and back: OnApplicationFocus and OnApplicationPause.
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationFocus", !paused);
			Broadcast("OnApplicationPause", paused);
		}

		/// Quits: OnApplicationQuit, then every object is destroyed.
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			foreach (GameObject go in s_roots.ToArray()) DestroyNow(go);
			s_destroys.Clear();
			s_invokes.Clear();
		}

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_gameObject.activeInHierarchy) Send(mb, message, arg);
		}

		// ---- life cycle ----

		/// Calls a message method (any access) if the script has one; an exception is logged and the frame goes on.
		internal static void Send(MonoBehaviour mb, string message, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null || !mb) return;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
			return s_methods[(type, name)] = m;
		}

		/// A component was added: a placeholder's is filled, and on an active object it wakes (Awake, OnEnable).
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			if (s_loading > 0) return;
			if (c.m_gameObject.m_placeholder) { s_loading++; try { Placeholders.Fill(c); } finally { s_loading--; } }
			if (c is MonoBehaviour && c.m_gameObject.activeInHierarchy && !IsAsset(c.m_gameObject)) Activate(c.m_gameObject);
		}

		static bool IsAsset(GameObject go) { return go.m_transform.root.gameObject.m_asset; }

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken) { mb.m_awoken = true; Send(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_live && mb && mb.m_gameObject.activeInHierarchy) { mb.m_live = true; Send(mb, "OnEnable"); }
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_live) { mb.m_live = false; Send(mb, "OnDisable"); }
		}

		/// The object's activeInHierarchy changed: wake or put to sleep its tree.
		internal static void ActiveChanged(GameObject go)
		{
			if (s_loading > 0 || IsAsset(go)) return;
			if (go.activeInHierarchy) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && mb && go.activeInHierarchy) Wake(mb);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) { Sleep(mb); mb.StopAllCoroutines(); }
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || s_loading > 0 || b.m_gameObject == null || !b.m_gameObject.activeInHierarchy || IsAsset(b.m_gameObject)) return;
			if (mb.m_enabled) Wake(mb); else Sleep(mb);
		}

		/// Fills the placeholders' serialized references in a tree built by a scene builder.
		static void FillTree(GameObject go)
		{
			if (go.m_placeholder) foreach (Component c in go.m_components.ToArray()) Placeholders.Fill(c);
			foreach (Transform child in go.m_transform.m_children.ToArray()) FillTree(child.gameObject);
		}

		// ---- copies ----

		internal static void BeginLoading() { s_loading++; }
		internal static void EndLoading() { s_loading--; }
		/// A new tree (a copy) wakes unless a scene is being built (then the build wakes it).
		internal static void Woken(GameObject root) { if (s_loading == 0 && root.activeInHierarchy && !IsAsset(root)) Activate(root); }

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!obj) return;
			s_destroys.Add((obj, Time.time + t));
		}

		/// Destroys now: OnDisable, OnDestroy, the object leaves the hierarchy and compares equal to null.
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				else s_roots.Remove(go);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { Sleep(mb); mb.StopAllCoroutines(); if (mb.m_awoken) Send(mb, "OnDestroy"); s_behaviours.Remove(mb); }
				c.m_gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.m_awoken) Send(mb, "OnDestroy"); s_behaviours.Remove(mb); }
			foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, method);
			owner.m_coroutines.Add(co);
			s_coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void Finished(Coroutine co)
		{
			co.m_owner.m_coroutines.Remove(co);
			s_coroutines.Remove(co);
		}

		/// A coroutine that waits on one that has just ended goes on at once, as in the engine.
		internal static void ResumeWaiting(Coroutine done)
		{
			foreach (Coroutine co in s_coroutines.ToArray()) if (co.m_wait == done && !co.m_done) co.Advance();
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.Ready(endOfFrame)) co.Advance();
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) { s_invokes.Add((mb, method, Time.time + time)); }

		// ---- queries ----

		/// Every object of the scene (and kept ones), depth first, roots in order.
		internal static IEnumerable<GameObject> AllGameObjects()
		{
			var stack = new Stack<Transform>();
			for (int i = s_roots.Count - 1; i >= 0; i--) stack.Push(s_roots[i].m_transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				yield return t.gameObject;
				for (int i = t.m_children.Count - 1; i >= 0; i--) stack.Push(t.m_children[i]);
			}
		}

		/// The objects (GameObjects or components) of a type on active objects.
		internal static IEnumerable<Object> AllObjects(Type type)
		{
			foreach (GameObject go in AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) yield return c;
			}
		}
	}
}
