// Stand-in for the Unity engine: Animation and Animator as plain state over virtual time.
// Nothing moves; a clip lasts its length (1 s unless set) and then stops playing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy = true;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		internal bool m_playing;
		internal double m_startAt;
		internal float m_startTime;
		float m_time;
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 1f : clip.length; } }
		internal bool Loops { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip == null ? WrapMode.Default : clip.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }
		internal void Start() { m_playing = true; enabled = true; m_startAt = Engine.s_time; m_startTime = m_time; }
		internal void Update()
		{
			if (!m_playing) return;
			m_time = m_startTime + (float)(Engine.s_time - m_startAt) * speed;
			if (!Loops && (m_time > length || m_time < 0)) { m_playing = false; enabled = false; m_time = 0; }
		}
		public float time
		{
			get { Update(); return m_time; }
			set { m_time = value; m_startTime = value; m_startAt = Engine.s_time; }
		}
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[NonSerialized] Dictionary<string, AnimationState> m_states;

		Dictionary<string, AnimationState> States { get { if (m_states == null) m_states = new Dictionary<string, AnimationState>(); return m_states; } }
		/// <summary>
		/// A name with no state gets a new state and clip, made on the spot, where Unity's
		/// Animation returns null.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				AnimationState s;
				if (!States.TryGetValue(name, out s))
				{
					s = new AnimationState();
					s.name = name;
					s.clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					States[name] = s;
				}
				return s;
			}
		}
		string DefaultName { get { if (clip == null) { clip = new AnimationClip(); clip.name = gameObject.name + "Anim"; } return clip.name; } }
		public AnimationClip GetClip(string name) { return this[name].clip; }
		public void AddClip(AnimationClip c, string newName) { AnimationState s = this[newName]; s.clip = c; }
		public bool Play() { return Play(DefaultName); }
		public bool Play(string animation)
		{
			foreach (AnimationState s in States.Values) if (s.name != animation) s.m_playing = false;
			this[animation].Start();
			return true;
		}
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public bool Play(PlayMode mode) { return Play(); }
		/// <summary>
		/// Switches at once, with no blend over time as Unity's CrossFade does.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// Starts at once instead of waiting for the playing clip to end as Unity does.
		/// </summary>
		public void PlayQueued(string animation) { Play(animation); }
		public void Stop() { foreach (AnimationState s in States.Values) { s.m_playing = false; s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; s.m_playing = false; s.enabled = false; s.time = 0; }
		/// <summary>
		/// Does nothing here; Unity applies the current state of the animations.
		/// </summary>
		public void Sample() { }
		public bool isPlaying { get { foreach (AnimationState s in States.Values) { s.Update(); if (s.m_playing) return true; } return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; s.Update(); return s.m_playing; }
		public IEnumerator GetEnumerator() { AnimationState d = this[DefaultName]; return new List<AnimationState>(States.Values).GetEnumerator(); }
	}

	public struct AnimatorStateInfo
	{
		public float length;
		public float normalizedTime;
		/// <summary>
		/// Always false here; Unity compares the name with the current state.
		/// </summary>
		public bool IsName(string name) { return false; }
	}

	/// <summary>Keeps its parameters; every state lasts 1 s.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		[NonSerialized] Dictionary<string, object> m_params = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params.Remove(name); }
		public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && v is bool && (bool)v; }
		public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		/// <summary>
		/// Ignored in this stub, unlike Unity, which switches to the named state.
		/// </summary>
		public void Play(string stateName) { }
		public void StopPlayback() { }
		/// <summary>
		/// Fixed values, whatever the layer or parameters; Unity reports the real state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo i; i.length = 1f; i.normalizedTime = 0; return i; }
	}
}
