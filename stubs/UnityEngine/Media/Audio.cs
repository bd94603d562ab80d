// Stand-in for the engine's AudioClip and AudioSource: nothing is heard; a source plays for the clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// Length in seconds (0 for a blank clip).
		public float length { get; private set; }
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_startTime, m_pausedAt = -1f;
		bool m_playing;

		public float volume = 1f, pitch = 1f;
		public int priority = 128;
		public bool loop;

		public AudioClip clip { get { return m_clip; } set { Stop(); m_clip = value; } }
		/// Playback position in seconds.
		public float time { get { return !m_playing ? 0f : m_pausedAt >= 0f ? m_pausedAt : (Time.time - m_startTime) * Mathf.Abs(pitch); } }
		/// True while a started clip has not reached its end (a looping one until stopped); false while paused.
		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_pausedAt >= 0f || m_clip == null) return false;
				if (loop && m_clip.length > 0f) return true;
				if (time < m_clip.length) return true;
				m_playing = false;
				return false;
			}
		}

		/// Plays from the start, or resumes a paused source.
		public void Play()
		{
			if (m_playing && m_pausedAt >= 0f) { m_startTime = Time.time - m_pausedAt / Mathf.Max(Mathf.Abs(pitch), 0.0001f); m_pausedAt = -1f; return; }
			m_playing = m_clip != null; m_startTime = Time.time; m_pausedAt = -1f;
		}
		public void Pause() { if (isPlaying) m_pausedAt = time; }
		public void Stop() { m_playing = false; m_pausedAt = -1f; }
	}
}
