// Stand-in for the Unity engine: 2D physics as plain data (no gravity, forces or collisions are
// simulated; a body only turns by its angular velocity, slowed by its angularDrag). A 2D raycast hits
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
		public Rigidbody2D() { s_bodies.Add(this); }
		/// <summary>One physics step: each live dynamic body turns by angularVelocity (degrees a second), which its angularDrag slows.</summary>
		internal static void Step(float dt)
		{
			s_bodies.RemoveAll(b => !b.IsAlive);
			foreach (Rigidbody2D b in s_bodies.ToArray())
			{
				if (b.m_go.m_asset || !b.m_go.activeInHierarchy || b.isKinematic || !b.simulated || b.fixedAngle) continue;
				b.angularVelocity *= 1f / (1f + dt * b.angularDrag);
				if (b.angularVelocity == 0) continue;
				b.rotation += b.angularVelocity * dt;
				b.transform.eulerAngles += new Vector3(0, 0, b.angularVelocity * dt);
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, transform.lossyScale); } }
	}
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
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
