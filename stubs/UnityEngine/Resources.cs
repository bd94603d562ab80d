// Stand-in for the engine's Resources: reads src/Resources/; art and prefabs that are not here are blank assets or placeholder prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset(string text) { m_text = text ?? ""; }
		public string text { get { return m_text; } }
	}

	/// Resources.LoadAsync: done when made (the load is synchronous here); the coroutine resumes the next frame.
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

		/// What the host adds to a placeholder prefab of this path when it is made: what the prefab held that code
		/// cannot work out (array sizes, as a scene builder sets them).
		public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// The asset at path (no extension) under src/Resources: a file if there is one, else a blank asset of the
		/// asked type, a placeholder prefab for a GameObject (or an untyped load), or null for a missing TextAsset.
		public static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			string file = FindFile(path);
			if (type == typeof(Object)) type = file != null ? TypeOfFile(file) : typeof(GameObject);
			if (s_cache.TryGetValue((path, type), out Object cached) && cached) return cached;
			Object asset = file != null ? FromFile(file, type) : Missing(path, type);
			if (asset != null) { asset.name = Path.GetFileName(path); s_cache[(path, type)] = asset; }
			return asset;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { asset = Load(path), m_isDone = true };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_cache.Clear();
			return new AsyncOperation { m_isDone = true };
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(Application.SrcPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta")) return f;
			return null;
		}

		static Type TypeOfFile(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": return typeof(Texture2D);
				case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
				default: return typeof(TextAsset);
			}
		}

		static Object FromFile(string file, Type type)
		{
			if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file));
			if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			}
			return Missing(file, type);
		}

		/// A stand-in for an asset that is not here (null for a missing TextAsset).
		internal static Object Missing(string path, Type type)
		{
			Object asset = null;
			if (type == typeof(GameObject))
			{
				GameObject prefab = GameObject.Placeholder(Path.GetFileName(path));
				prefab.m_asset = true;
				EngineLoop.s_roots.Remove(prefab);
				if (Prefabs.TryGetValue(path, out Action<GameObject> build)) build(prefab);
				asset = prefab;
			}
			else if (type == typeof(Sprite)) asset = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(4, 4);
			else if (type == typeof(AudioClip)) asset = new AudioClip(Path.GetFileName(path), 0f);
			else if (type == typeof(Material)) asset = new Material();
			if (asset != null) asset.name = Path.GetFileName(path);
			return asset;
		}
	}
}
