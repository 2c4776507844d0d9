// Stand-in for the iTween tweening library (global class iTween), written from its callers: MoveTo, MoveBy and
// ScaleTo with a Hashtable of arguments, PunchPosition, PunchScale, ShakePosition and ShakeRotation, EaseType and
// LoopType. Each call adds an iTween component to the tweened object; its Update moves the transform over the
// engine's Time.deltaTime. Arguments honoured: "x"/"y"/"z" (or "position"/"amount"/"scale"), "time", "delay",
// "easetype", "looptype", "islocal", "onupdate"/"onupdateparams"/"onupdatetarget" (sent every tween frame) and
// "oncomplete"/"oncompleteparams"/"oncompletetarget" (sent once at the end, to the tweened object when no target
// is given). A "time" of 0 completes on the first frame, after one onupdate. A looping tween never completes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic,
		easeInSine, easeInOutSine,
		easeInOutCirc,
		easeInBounce, easeOutBounce
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, MoveBy, Scale, Punch, Shake }
	enum Property { Position, Scale, Rotation }

	Kind m_kind;
	Property m_property;
	bool m_local;
	bool[] m_axes = { true, true, true };
	Vector3 m_from, m_to, m_amount;
	float m_time = 1f, m_delay, m_elapsed;
	bool m_started, m_done, m_reverse;
	EaseType m_ease = EaseType.easeOutQuad;
	LoopType m_loop = LoopType.none;
	Hashtable m_args;
	static readonly System.Random s_shake = new System.Random(7);

	// ---------------- static entry points ----------------

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Property.Position); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy, Property.Position); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Property.Scale); }

	public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, Args(amount, time), Kind.Punch, Property.Position); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Args(amount, time), Kind.Punch, Property.Scale); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Args(amount, time), Kind.Shake, Property.Position); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Args(amount, time), Kind.Shake, Property.Rotation); }

	static Hashtable Args(Vector3 amount, float time)
	{
		Hashtable h = new Hashtable();
		h["amount"] = amount;
		h["time"] = time;
		return h;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, Property property)
	{
		if (target == null) return;
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_property = property;
		tween.m_args = args ?? new Hashtable();
		Hashtable a = tween.m_args;
		if (a.ContainsKey("time")) tween.m_time = Convert.ToSingle(a["time"]);
		if (a.ContainsKey("delay")) tween.m_delay = Convert.ToSingle(a["delay"]);
		if (a.ContainsKey("easetype")) tween.m_ease = (EaseType)a["easetype"];
		else if (kind == Kind.Punch || kind == Kind.Shake) tween.m_ease = EaseType.linear;
		if (a.ContainsKey("looptype")) tween.m_loop = (LoopType)a["looptype"];
		tween.m_local = a.ContainsKey("islocal") && Convert.ToBoolean(a["islocal"]) || kind == Kind.MoveBy;
	}

	// ---------------- per frame ----------------

	Vector3 Read()
	{
		switch (m_property)
		{
			case Property.Scale: return transform.localScale;
			case Property.Rotation: return transform.eulerAngles;
			default: return m_local ? transform.localPosition : transform.position;
		}
	}

	void Apply(Vector3 v)
	{
		switch (m_property)
		{
			case Property.Scale: transform.localScale = v; break;
			case Property.Rotation: transform.eulerAngles = v; break;
			default:
				if (m_local) transform.localPosition = v;
				else transform.position = v;
				break;
		}
	}

	// The end point from "x"/"y"/"z" or a Vector3 argument; axes not given keep their value.
	void Begin()
	{
		m_started = true;
		m_from = Read();
		Hashtable a = m_args;
		string vectorKey = m_property == Property.Scale ? "scale" : (m_kind == Kind.MoveBy ? "amount" : "position");
		Vector3 given = a.ContainsKey(vectorKey) ? (Vector3)a[vectorKey] : (a.ContainsKey("amount") ? (Vector3)a["amount"] : Vector3.zero);
		bool vector = a.ContainsKey(vectorKey) || a.ContainsKey("amount");
		float gx = a.ContainsKey("x") ? Convert.ToSingle(a["x"]) : given.x;
		float gy = a.ContainsKey("y") ? Convert.ToSingle(a["y"]) : given.y;
		float gz = a.ContainsKey("z") ? Convert.ToSingle(a["z"]) : given.z;
		m_amount = new Vector3(gx, gy, gz);
		if (m_kind == Kind.MoveBy)
			m_to = m_from + m_amount;
		else if (m_kind == Kind.Move || m_kind == Kind.Scale)
			m_to = new Vector3(vector || a.ContainsKey("x") ? gx : m_from.x, vector || a.ContainsKey("y") ? gy : m_from.y, vector || a.ContainsKey("z") ? gz : m_from.z);
		else
			m_to = m_from;
	}

	void Update()
	{
		if (m_done) return;
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			if (m_delay > 0f) return;
		}
		if (!m_started) Begin();
		else m_elapsed += Time.deltaTime;

		float t = m_time <= 0f ? 1f : Mathf01(m_elapsed / m_time);
		Apply(ValueAt(m_reverse ? 1f - t : t));
		Send("onupdate", "onupdateparams", "onupdatetarget");

		if (t < 1f) return;
		if (m_loop == LoopType.loop) { m_elapsed = 0f; return; }
		if (m_loop == LoopType.pingPong) { m_elapsed = 0f; m_reverse = !m_reverse; return; }
		m_done = true;
		Send("oncomplete", "oncompleteparams", "oncompletetarget");
		Destroy(this);
	}

	Vector3 ValueAt(float t)
	{
		switch (m_kind)
		{
			case Kind.Punch:
				// A push out along the amount that swings back and settles at the start.
				float decay = (1f - t) * (float)Math.Sin(t * Math.PI * 4.0);
				return t >= 1f ? m_from : m_from + m_amount * decay;
			case Kind.Shake:
				if (t >= 1f) return m_from;
				float k = 1f - t;
				return m_from + new Vector3(m_amount.x * Rand() * k, m_amount.y * Rand() * k, m_amount.z * Rand() * k);
			default:
				float e = Ease(m_ease, t);
				return m_from + (m_to - m_from) * e;
		}
	}

	static float Rand() { return (float)(s_shake.NextDouble() * 2.0 - 1.0); }
	static float Mathf01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }

	void Send(string nameKey, string paramsKey, string targetKey)
	{
		if (!m_args.ContainsKey(nameKey)) return;
		string method = m_args[nameKey] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = m_args.ContainsKey(targetKey) ? m_args[targetKey] as GameObject : gameObject;
		if (receiver == null) return;
		if (m_args.ContainsKey(paramsKey)) receiver.SendMessage(method, m_args[paramsKey]);
		else receiver.SendMessage(method);
	}

	// ---------------- easing curves (t in 0..1) ----------------

	static float Ease(EaseType type, float t)
	{
		double x = t;
		switch (type)
		{
			case EaseType.easeInQuad: return (float)(x * x);
			case EaseType.easeOutQuad: return (float)(1 - (1 - x) * (1 - x));
			case EaseType.easeInOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x));
			case EaseType.easeInCubic: return (float)(x * x * x);
			case EaseType.easeInSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
			case EaseType.easeInOutSine: return (float)((1 - Math.Cos(x * Math.PI)) / 2);
			case EaseType.easeInOutCirc:
				return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - (2 - 2 * x) * (2 - 2 * x)) + 1) / 2);
			case EaseType.easeOutBounce: return (float)Bounce(x);
			case EaseType.easeInBounce: return (float)(1 - Bounce(1 - x));
			default: return t;
		}
	}

	// A ball dropped to 1 that bounces three times, each lower, and lands at t = 1.
	static double Bounce(double x)
	{
		const double d = 2.75;
		const double n = 7.5625;
		if (x < 1 / d) return n * x * x;
		if (x < 2 / d) { x -= 1.5 / d; return n * x * x + 0.75; }
		if (x < 2.5 / d) { x -= 2.25 / d; return n * x * x + 0.9375; }
		x -= 2.625 / d;
		return n * x * x + 0.984375;
	}
}
