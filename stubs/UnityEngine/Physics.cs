// Stand-in for the Unity engine: the plainest 2D physics that the game's code needs. Each frame a
// live dynamic body (not kinematic, simulated) falls by gravity (times its gravityScale), moves by
// its velocity (forces change it; drag slows it) and turns by its angular velocity (unless
// fixedAngle); a kinematic body holds still. An enabled SpringJoint2D holds its connected body (or,
// with none, its own body held at connectedAnchor) within its distance, as a rope. Box and circle
// colliders (world position + offset, size/radius times the scale; rotation is ignored) that touch
// are pushed apart, and OnCollisionEnter2D/OnCollisionExit2D are sent to both objects. The project's
// layer collision matrix is not known: here colliders meet only on the same layer, never on the
// Default layer (0), which holds the UI's tap colliders; triggers take no part. A 2D raycast hits
// the collider of the object that the host's tap is pointing at, if any; a 3D raycast hits the
// topmost object of the layer mask whose unit square (position, lossyScale) holds the ray's origin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, drag, angularDrag, gravityScale = 1f, mass = 1f, rotation;
		public bool fixedAngle, isKinematic, simulated = true;
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force * (mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass); }
		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
		public void AddTorque(float torque, ForceMode2D mode) { angularVelocity += torque * (mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass); }
		public void MovePosition(Vector2 p) { position = p; }
		public void Sleep() { velocity = Vector2.zero; angularVelocity = 0; }
		public void WakeUp() { }

		static List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
		static readonly Vector2 s_gravity = new Vector2(0f, -9.81f);
		public Rigidbody2D() { s_bodies.Add(this); }
		internal bool Dynamic { get { return IsAlive && !m_go.m_asset && m_go.activeInHierarchy && !isKinematic && simulated; } }
		/// <summary>One physics step: bodies move and turn, joints hold, colliders that touch are parted and told.</summary>
		internal static void Step(float dt)
		{
			s_bodies.RemoveAll(b => !b.IsAlive);
			foreach (Rigidbody2D b in s_bodies.ToArray())
			{
				if (!b.Dynamic) { if (b.isKinematic) b.velocity = Vector2.zero; continue; }
				if (!b.fixedAngle)
				{
					b.angularVelocity *= 1f / (1f + dt * b.angularDrag);
					if (b.angularVelocity != 0)
					{
						b.rotation += b.angularVelocity * dt;
						b.transform.eulerAngles += new Vector3(0, 0, b.angularVelocity * dt);
					}
				}
				b.velocity = (b.velocity + s_gravity * (b.gravityScale * dt)) * (1f / (1f + dt * b.drag));
				if (b.velocity.x != 0 || b.velocity.y != 0) b.transform.position += (Vector3)(b.velocity * dt);
			}
			SpringJoint2D.Hold();
			Collider2D.Touch();
		}
		/// <summary>Moves the body out along n by depth and takes away its speed into n.</summary>
		internal void Part(Vector2 n, float depth)
		{
			transform.position += (Vector3)(n * depth);
			float into = velocity.x * n.x + velocity.y * n.y;
			if (into < 0) velocity -= n * into;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, transform.lossyScale); } }

		static List<Collider2D> s_colliders = new List<Collider2D>();
		static List<KeyValuePair<Collider2D, Collider2D>> s_contacts = new List<KeyValuePair<Collider2D, Collider2D>>();
		public Collider2D() { s_colliders.Add(this); }

		internal Vector2 Center { get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D b = t.gameObject.FindComp(typeof(Rigidbody2D)) as Rigidbody2D;
					if (b != null && b.IsAlive) return b;
				}
				return null;
			}
		}

		/// <summary>Whether a and b touch; n points from b to a, depth is how far they overlap.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 n, out float depth)
		{
			n = Vector2.zero; depth = 0;
			Vector2 ca = a.Center, cb = b.Center;
			CircleCollider2D ra = a as CircleCollider2D, rb = b as CircleCollider2D;
			if (ra != null && rb != null)
			{
				Vector2 d = ca - cb;
				float r = ra.Radius + rb.Radius, m = d.magnitude;
				if (m > r) return false;
				n = m > 1e-5f ? d / m : Vector2.up; depth = r - m;
				return true;
			}
			if (ra != null || rb != null)
			{
				bool flip = ra == null;
				CircleCollider2D c = flip ? rb : ra;
				Collider2D box = flip ? a : b;
				Vector2 cc = flip ? cb : ca, bc = flip ? ca : cb, h = box.Half;
				Vector2 near = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
				Vector2 d = cc - near;
				float m = d.magnitude, r = c.Radius;
				if (m > r) return false;
				if (m > 1e-5f) { n = d / m; depth = r - m; }
				else if (!Boxes(cc, new Vector2(r, r), bc, h, out n, out depth)) return false;
				if (flip) n = -n;
				return true;
			}
			return Boxes(ca, a.Half, cb, b.Half, out n, out depth);
		}
		static bool Boxes(Vector2 ca, Vector2 ha, Vector2 cb, Vector2 hb, out Vector2 n, out float depth)
		{
			n = Vector2.zero;
			float dx = ca.x - cb.x, dy = ca.y - cb.y, px = ha.x + hb.x - Math.Abs(dx), py = ha.y + hb.y - Math.Abs(dy);
			depth = Math.Min(px, py);
			if (px < 0 || py < 0) return false;
			n = px < py ? new Vector2(dx < 0 ? -1 : 1, 0) : new Vector2(0, dy < 0 ? -1 : 1);
			return true;
		}
		internal virtual Vector2 Half { get { return Vector2.zero; } }

		/// <summary>Parts the touching colliders of dynamic bodies and sends the enter and exit messages.</summary>
		internal static void Touch()
		{
			s_colliders.RemoveAll(c => !c.IsAlive);
			List<Collider2D> live = s_colliders.FindAll(c => c.enabled && !c.isTrigger && c.gameObject.layer != 0 && !c.m_go.m_asset && c.m_go.activeInHierarchy);
			List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider2D a = live[i];
				Rigidbody2D ba = a.Body;
				if (ba == null || !ba.Dynamic) continue;
				for (int j = 0; j < live.Count; j++)
				{
					Collider2D b = live[j];
					Rigidbody2D bb = b.Body;
					bool both = bb != null && bb.Dynamic;
					Vector2 n; float depth;
					if (j == i || ReferenceEquals(bb, ba) || (both && j < i) || b.gameObject.layer != a.gameObject.layer || !Overlap(a, b, out n, out depth)) continue;
					if (both)
					{
						// equal bodies meeting head on swap their speeds along the normal
						float va = Vector2Dot(ba.velocity, n), vb = Vector2Dot(bb.velocity, n);
						if (va - vb < 0) { ba.velocity += n * (vb - va); bb.velocity += n * (va - vb); }
						ba.transform.position += (Vector3)(n * (depth / 2));
						bb.transform.position -= (Vector3)(n * (depth / 2));
					}
					else ba.Part(n, depth);
					now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> p in now)
				if (!s_contacts.Exists(q => Same(p, q))) Tell(p, "OnCollisionEnter2D");
			foreach (KeyValuePair<Collider2D, Collider2D> q in s_contacts)
				if (!now.Exists(p => Same(p, q))) Tell(q, "OnCollisionExit2D");
			s_contacts = now;
		}
		static float Vector2Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		static bool Same(KeyValuePair<Collider2D, Collider2D> p, KeyValuePair<Collider2D, Collider2D> q)
		{
			return (ReferenceEquals(p.Key, q.Key) && ReferenceEquals(p.Value, q.Value)) || (ReferenceEquals(p.Key, q.Value) && ReferenceEquals(p.Value, q.Key));
		}
		static void Tell(KeyValuePair<Collider2D, Collider2D> p, string message)
		{
			Tell(p.Key, p.Value, message);
			Tell(p.Value, p.Key, message);
		}
		/// <summary>Sends the message to the collider's object and to its body's object, with the other collider.</summary>
		static void Tell(Collider2D to, Collider2D other, string message)
		{
			if (!to.IsAlive || !other.IsAlive) return;
			Collision2D c = new Collision2D();
			c.collider = other;
			c.rigidbody = other.Body;
			Engine.SendMessage(to.gameObject, message, c, true, false);
			Rigidbody2D body = to.Body;
			if (body != null && body.gameObject != to.gameObject) Engine.SendMessage(body.gameObject, message, c, true, false);
		}
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2; } }
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}
	public class PolygonCollider2D : Collider2D { }

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody2D rigidbody;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
	public class SpringJoint2D : Joint2D
	{
		public Vector2 connectedAnchor, anchor;
		public float distance = 1f, dampingRatio, frequency;

		static List<SpringJoint2D> s_joints = new List<SpringJoint2D>();
		public SpringJoint2D() { s_joints.Add(this); }
		/// <summary>Holds each joint's body within the joint's distance of its other end, as a rope.</summary>
		internal static void Hold()
		{
			s_joints.RemoveAll(j => !j.IsAlive);
			foreach (SpringJoint2D j in s_joints)
			{
				if (!j.enabled || j.m_go.m_asset || !j.m_go.activeInHierarchy) continue;
				Rigidbody2D body = j.connectedBody != null ? j.connectedBody : j.m_go.FindComp(typeof(Rigidbody2D)) as Rigidbody2D;
				if (body == null || !body.Dynamic) continue;
				Vector2 end = j.connectedBody != null ? (Vector2)j.transform.position : j.connectedAnchor;
				Vector2 d = (Vector2)body.transform.position - end;
				float m = d.magnitude;
				if (m > j.distance && m > 1e-5f) body.Part(-d / m, m - j.distance);
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public struct RaycastHit
	{
		public Vector2 textureCoord;
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics2D
	{
		static RaycastHit2D Hit()
		{
			RaycastHit2D h = new RaycastHit2D();
			GameObject go = Input.s_pointer;
			if (go != null && go.activeInHierarchy)
			{
				Collider2D c = go.FindComp(typeof(Collider2D)) as Collider2D;
				if (c != null && c.enabled) { h.collider = c; h.point = go.transform.position; }
			}
			return h;
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Hit(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Hit(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Hit(); }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			GameObject hit = null;
			Vector2 uv = Vector2.zero;
			foreach (GameObject go in Engine.Ordered())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 p = go.transform.position, s = go.transform.lossyScale;
				if (s.x == 0 || s.y == 0) continue;
				float u = (ray.origin.x - p.x) / Math.Abs(s.x) + 0.5f, v = (ray.origin.y - p.y) / Math.Abs(s.y) + 0.5f;
				if (u >= 0 && u <= 1 && v >= 0 && v <= 1) { hit = go; uv = new Vector2(u, v); }
			}
			if (hit == null) return false;
			hitInfo.transform = hit.transform;
			hitInfo.textureCoord = uv;
			hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, hit.transform.position.z);
			return true;
		}
	}
}
