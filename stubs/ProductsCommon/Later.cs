// Shared by the outside-product stand-ins (ads, billing): not a product of its own. Runs a stand-in's callback on a
// later frame, as the real SDKs answer from their own thread after the call has returned. A hidden object
// "[StandIn] callbacks" (kept across scene loads) counts the engine's Time.deltaTime; a fresh engine state starts
// a fresh one with an empty queue.
using System;
using System.Collections.Generic;
using UnityEngine;

class StandInLater : MonoBehaviour
{
	const string RunnerName = "[StandIn] callbacks";
	static StandInLater s_runner;
	struct Entry { public float due; public int frame; public Action action; }
	readonly List<Entry> m_queue = new List<Entry>();
	float m_clock;
	int m_frame;

	/// <summary>Runs the action once at least <paramref name="seconds"/> of game time have passed, and never in this frame.</summary>
	internal static void Run(float seconds, Action action)
	{
		// A runner that the engine no longer holds (destroyed, or dropped by a fresh engine state) is replaced.
		if (s_runner == null || GameObject.Find(RunnerName) != s_runner.gameObject)
		{
			GameObject go = new GameObject(RunnerName);
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<StandInLater>();
		}
		s_runner.m_queue.Add(new Entry { due = s_runner.m_clock + seconds, frame = s_runner.m_frame, action = action });
	}

	void Update()
	{
		m_clock += Time.deltaTime;
		var due = new List<Action>();
		for (int i = 0; i < m_queue.Count; )
		{
			if (m_queue[i].due <= m_clock && m_queue[i].frame < m_frame) { due.Add(m_queue[i].action); m_queue.RemoveAt(i); }
			else i++;
		}
		foreach (Action a in due)
		{
			try { a(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}
	}

	// Counted after every Update of the frame, so an action queued during this frame waits for the next one.
	void LateUpdate() { m_frame++; }
}
