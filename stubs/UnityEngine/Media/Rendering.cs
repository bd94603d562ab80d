// Stand-in for the engine's renderers, materials, shaders, cameras, canvases, particle systems and legacy animations (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// The shader of that name (shaders are assets; each name gives one kept object).
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		public Shader shader;

		/// Shader properties are kept by name.
		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Camera : Behaviour { }

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	/// Its alpha multiplies the alpha of the UI below it; interactable gates the Selectables below it.
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	/// Plays for duration seconds of game time (on and on while it loops); no particles are made.
	public class ParticleSystem : Component
	{
		float m_startTime, m_pausedAt = -1f;
		bool m_playing;
		public float duration = 5f;
		public bool loop = true;

		public bool isPaused { get { return m_playing && m_pausedAt >= 0f; } }
		public bool isPlaying { get { return m_playing && m_pausedAt < 0f && (loop || Time.time - m_startTime < duration); } }
		public void Play() { if (isPaused) m_startTime = Time.time - m_pausedAt; else if (!isPlaying) m_startTime = Time.time; m_pausedAt = -1f; m_playing = true; }
		public void Pause() { if (isPlaying) m_pausedAt = Time.time - m_startTime; }
	}

	/// The legacy animation component; its clips are assets that are not here, so Play finds none.
	public class Animation : Behaviour
	{
		public bool playAutomatically = true;
		/// Rewinds to the start (no clip here to rewind).
		public void Reset() { }
		public bool Play() { return false; }
	}
}
