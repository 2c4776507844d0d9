// Stand-in for the Unity engine: audio as plain state over virtual time (nothing is heard).
using System;

namespace UnityEngine
{
	/// <summary>Placeholder clips last 0.5 s.</summary>
	public class AudioClip : Object
	{
		internal float m_length = 0.5f;
		public float length { get { return m_length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1f, pitch = 1f;
		[NonSerialized] bool m_playing;
		[NonSerialized] double m_until;
		public bool isPlaying
		{
			get
			{
				if (m_playing && !loop && Engine.s_time >= m_until) m_playing = false;
				return m_playing;
			}
		}
		public float time { get { return m_playing ? (float)(Engine.s_time - (m_until - Length(clip))) : 0f; } set { } }
		static float Length(AudioClip c) { return c == null ? 0f : c.length; }
		public void Play() { if (clip == null) return; m_playing = true; m_until = Engine.s_time + Length(clip); }
		/// <summary>
		/// The delay argument is ignored and playback starts at once, while Unity waits that many
		/// samples before starting.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
		public void UnPause() { if (clip != null) m_playing = true; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			m_until = Math.Max(isPlaying ? m_until : 0, Engine.s_time + Length(c));
			m_playing = true;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
