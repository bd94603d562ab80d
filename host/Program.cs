// Does the engine's part: builds a scene, runs frames, and takes typed commands from standard input.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Scenes.Register();
		EngineLoop.LoadScene(args.Length > 0 ? args[0] : "start");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("[host] " + e.GetType().Name + ": " + e.Message); }
		}
		if (line == null) EngineLoop.RunFrames(10);
		EngineLoop.Quit();
		return 0;
	}

	/// Runs one command line.
	public static void Run(string line)
	{
		string[] w = line.Split(' ', 2);
		string rest = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			case "frames": EngineLoop.RunFrames(int.Parse(rest)); break;
			case "dump":
				if (rest.Length == 0) foreach (GameObject root in EngineLoop.Roots.ToArray()) Dump(root, "");
				else Dump(Find(rest), "");
				break;
			case "click": Click(Find(rest)); break;
			case "type":
			{
				string[] p = rest.Split(' ', 2);
				InputField f = Find(p[0]).GetComponents<InputField>().FirstOrDefault() ?? throw new Exception("no InputField on " + p[0]);
				string text = p.Length > 1 ? p[1] : "";
				f.text = text;
				f.onEndEdit.Invoke(text);
				break;
			}
			case "call": Call(rest); break;
			case "drag": Drag(rest); break;
			case "scene": EngineLoop.LoadScene(rest); break;
			default: Console.WriteLine("[host] unknown command: " + w[0]); break;
		}
	}

	static GameObject Find(string path) { return EngineLoop.FindPath(path) ?? throw new Exception("no object at " + path); }

	/// Prints the tree: names ("-" marks an inactive object), components, and the texts, states, sprites, sounds, sort orders,
	/// fades and switched-off buttons they show.
	static void Dump(GameObject go, string indent)
	{
		var sb = new StringBuilder(indent + EngineLoop.PathName(go) + (go.activeSelf ? "" : " -") + " :");
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			sb.Append(' ').Append(c.GetType().Name);
			if (c is Behaviour b && !b.enabled) sb.Append("(off)");
			switch (c)
			{
				case InputField f: sb.Append(" \"").Append(Escape(f.text)).Append('"'); break;
				case Text t: sb.Append(" \"").Append(Escape(t.text)).Append('"'); break;
				case Toggle t: sb.Append(t.isOn ? " on" : " off"); break;
				case Image i: sb.Append(" <").Append(i.overrideSprite != null ? i.overrideSprite.name : i.sprite != null ? i.sprite.name : "").Append('>'); break;
				case Animator a: sb.Append(" {").Append(string.Join(", ", a.Parameters.Select(p => p.Key + "=" + p.Value))).Append('}'); break;
				case AudioSource a: sb.Append(" <").Append(a.clip != null ? a.clip.name : "").Append("> volume ").Append(a.volume.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(a.loop ? " loop" : ""); break;
				case Canvas cv when cv.sortingOrder != 0: sb.Append(" order ").Append(cv.sortingOrder); break;
				case CanvasGroup g when g.alpha != 1f: sb.Append(" alpha ").Append(g.alpha.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
				case Selectable sel when !sel.interactable: sb.Append(" not interactable"); break;
			}
			sb.Append(';');
		}
		Console.WriteLine(sb.ToString().TrimEnd(';'));
		foreach (Transform child in go.transform) Dump(child.gameObject, indent + "  ");
	}

	static string Escape(string s) { return (s ?? "").Replace("\n", "\\n"); }

	/// A tap: the object's click handlers (Button, Toggle and the game's IPointerClickHandlers) get a pointer click.
	static void Click(GameObject go)
	{
		if (!go.activeInHierarchy) { Console.WriteLine("[host] " + go.name + " is not active"); return; }
		var handlers = go.GetComponents<IPointerClickHandler>();
		if (handlers.Length == 0) Console.WriteLine("[host] nothing on " + go.name + " takes a click");
		foreach (IPointerClickHandler h in handlers) h.OnPointerClick(new PointerEventData { pointerPress = go, position = go.transform.position });
	}

	/// "drag PATH DX DY": a finger drag over ten frames (begin, a move each frame, end) to the object's drag handlers.
	static void Drag(string rest)
	{
		string[] p = rest.Split(' ');
		GameObject go = Find(p[0]);
		var to = new Vector2((float)Convert(p[1], typeof(float)), (float)Convert(p[2], typeof(float)));
		var e = new PointerEventData { pointerPress = go };
		foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
		for (int i = 1; i <= 10; i++)
		{
			e.position = to * (i / 10f);
			foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
			EngineLoop.Step();
		}
		foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
	}

	/// "call PATH Component.Method [ARGS]": calls a method by reflection with int/float/bool/string arguments, a list of
	/// strings as "a,b", null as null
	/// (GameObject.SetActive too, as the editor wires it).
	/// For a StateMachineBehaviour, OnStateEnter/OnStateExit run as the Animator on that object enters or leaves the state.
	static void Call(string rest)
	{
		string[] p = rest.Split(' ', 3);
		GameObject go = Find(p[0]);
		int dot = p[1].LastIndexOf('.');
		string typeName = p[1].Substring(0, dot), method = p[1].Substring(dot + 1);
		string[] args = p.Length > 2 ? SplitArgs(p[2]) : new string[0];
		Type type = typeof(SceneStarter).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).FirstOrDefault(t => t.Name == typeName || t.FullName == typeName) ?? throw new Exception("no type " + typeName);
		if (typeof(StateMachineBehaviour).IsAssignableFrom(type))
		{
			Animator animator = go.GetComponent<Animator>() ?? throw new Exception("no Animator on " + p[0]);
			animator.EnterState(type, method == "OnStateExit");
			return;
		}
		object c = type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw new Exception("no " + typeName + " on " + p[0]);
		MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length) ?? throw new Exception("no " + method + " with " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((q, i) => Convert(args[i], q.ParameterType)).ToArray();
		try
		{
			object r = m.Invoke(c, values);
			if (m.ReturnType != typeof(void)) Console.WriteLine("= " + r);
		}
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
	}

	/// Arguments split on spaces; "double quotes" keep a string with spaces together.
	static string[] SplitArgs(string s)
	{
		var list = new System.Collections.Generic.List<string>();
		for (int i = 0; i < s.Length;)
		{
			if (s[i] == ' ') { i++; continue; }
			int end = s[i] == '"' ? s.IndexOf('"', i + 1) : s.IndexOf(' ', i);
			if (end < 0) end = s.Length;
			list.Add(s[i] == '"' ? s.Substring(i + 1, end - i - 1) : s.Substring(i, end - i));
			i = end + 1;
		}
		return list.ToArray();
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (s == "null" && !t.IsValueType) return null;
		if (t == typeof(System.Collections.Generic.List<string>)) return s.Split(',').ToList();
		if (t.IsEnum) return Enum.Parse(t, s);
		return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
	}
}
