// Stand-in for the Unity engine's physics (no engine here): colliders are boxes around their bounds;
// rays and lines are cast against them with layer masks; rigidbodies move by their velocity and
// gravity and slide to rest (friction 0.6) on solid colliders below; a CharacterController moves and reports what it touched.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class Collider : Component
	{
		internal Vector3 center;

		public bool enabled { get; set; } = true;

		public bool isTrigger { get; internal set; }

		/// <summary>Half of the collider's size along each local axis, before scaling.</summary>
		internal virtual Vector3 Extents { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = Vector3.Scale(Extents, t.lossyScale);
				Quaternion r = this is SphereCollider ? Quaternion.identity : t.rotation;
				Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
				Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(t.TransformPoint(center), ext * 2f);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal Rigidbody AttachedBody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.par)
				{
					Rigidbody rb = t.go.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal bool DetectsCollisions { get { Rigidbody rb = AttachedBody; return rb == null || rb.detectCollisions; } }

		internal bool Solid { get { return enabled && !isTrigger && !destroyed && go.activeInHierarchy && DetectsCollisions; } }
	}

	public sealed class BoxCollider : Collider
	{
		internal Vector3 size = Vector3.one;

		public BoxCollider() { }

		internal override Vector3 Extents { get { return size * 0.5f; } }
	}

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Vector3 Extents { get { return Vector3.one * radius; } }
	}

	public sealed class CapsuleCollider : Collider
	{
		internal float height = 2f;

		public float radius { get; set; } = 0.5f;

		internal override Vector3 Extents { get { return new Vector3(radius, Mathf.Max(radius, height * 0.5f), radius); } }
	}

	public sealed class CharacterController : Collider
	{
		internal float height = 2f;
		internal float radius = 0.5f;

		public float stepOffset { get; set; } = 0.3f;

		public Vector3 velocity { get; private set; }

		internal override Vector3 Extents { get { return new Vector3(radius, Mathf.Max(radius, height * 0.5f), radius); } }

		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			Vector3 start = transform.position;
			transform.position = start + new Vector3(motion.x, 0f, motion.z);
			// Unity's controller slides along a blocking surface. In this stub, one side contact
			// taller than stepOffset cancels all horizontal motion of the call.
			foreach (Collider c in Touching())
			{
				if (c.bounds.max.y - bounds.min.y > stepOffset)
				{
					transform.position = start;
					flags |= CollisionFlags.Sides;
					Hit(c);
					break;
				}
			}
			Vector3 p = transform.position;
			float bottom = bounds.min.y;
			transform.position = p + new Vector3(0f, motion.y, 0f);
			foreach (Collider c in Touching())
			{
				Bounds b = c.bounds;
				if (motion.y <= 0f && b.max.y <= bottom + stepOffset + 1e-4f)
				{
					transform.position += new Vector3(0f, b.max.y - bounds.min.y, 0f);
					flags |= CollisionFlags.Below;
					Hit(c);
				}
				else if (motion.y > 0f && b.min.y >= bottom)
				{
					transform.position = p;
					flags |= CollisionFlags.Above;
					Hit(c);
				}
			}
			velocity = Time.deltaTime > 0f ? (transform.position - start) * (1f / Time.deltaTime) : Vector3.zero;
			return flags;
		}

		private List<Collider> Touching()
		{
			Bounds mine = bounds;
			Vector3 e = mine.size * 0.5f - Vector3.one * 1e-4f;
			Bounds inner = new Bounds(mine.center, e * 2f);
			return Host.objects.Where(g => g != go && !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Solid && c.bounds.Intersects(inner)).ToList();
		}

		private void Hit(Collider c)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (component is MonoBehaviour) Host.Call(component, "OnControllerColliderHit", new ControllerColliderHit { collider = c }, true);
			}
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
	}

	public struct JointLimits
	{
		public float min { get; set; }

		public float max { get; set; }
	}

	public sealed class HingeJoint : Component
	{
		/// <summary>
		/// In this stub the limits are only stored and no joint is simulated, while a Unity
		/// HingeJoint holds its body within these angles.
		/// </summary>
		public JointLimits limits { get; set; }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }

		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;

		public bool detectCollisions { get; set; } = true;

		public float mass { get; internal set; } = 1f;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity += force * (Time.fixedDeltaTime / mass);
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }

		/// <summary>
		/// This stub moves the transform at once, while Unity's MovePosition moves the body there
		/// during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		public void Sleep() { velocity = Vector3.zero; }
	}

	public struct RaycastHit
	{
		public float distance { get; internal set; }

		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public Vector3 normal { get; internal set; }

		public Vector3 point { get; internal set; }

		internal Collider collider { get; set; }
	}

	public static class Physics
	{
		private const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>
		/// This stub fixes gravity at this value, while Unity's Physics.gravity starts at it and
		/// has a setter.
		/// </summary>
		public static Vector3 gravity { get { return new Vector3(0f, -9.81f, 0f); } }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(new Ray(origin, direction), distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Cast(ray, distance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Linecast(start, end, out _, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Cast(new Ray(start, end - start), Vector3.Distance(start, end), layerMask, out hitInfo);
		}

		private static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Host.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					if (!c.enabled || c.destroyed) continue;
					Bounds b = c.bounds;
					// Every collider is hit on its world box with an axis-aligned normal, so this
					// stub strikes a SphereCollider on a cube face, unlike Unity's exact sphere.
					if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance || d >= best) continue;
					best = d;
					Vector3 p = ray.GetPoint(d);
					hitInfo = new RaycastHit { distance = d, point = p, normal = Normal(b, p), collider = c };
				}
			}
			return best < float.PositiveInfinity;
		}

		private static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, e = b.size * 0.5f;
			float x = Mathf.Abs(Mathf.Abs(d.x) - e.x), y = Mathf.Abs(Mathf.Abs(d.y) - e.y), z = Mathf.Abs(Mathf.Abs(d.z) - e.z);
			if (x <= y && x <= z) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			return y <= z ? new Vector3(0f, Mathf.Sign(d.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(d.z));
		}

		/// <summary>One physics step: bodies move by their velocity (and gravity), and come to rest on solid colliders below.</summary>
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb == null || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				Vector3 before = go.transform.position;
				go.transform.position = before + rb.velocity * dt;
				Collider mine = go.components.OfType<Collider>().FirstOrDefault(c => c.Solid);
				if (mine == null || rb.velocity.y > 0f) continue;
				float bottomBefore = mine.bounds.min.y - (go.transform.position.y - before.y);
				foreach (GameObject other in Host.objects)
				{
					if (other == go || other.destroyed || !other.activeInHierarchy || other.transform.root == go.transform.root) continue;
					foreach (Collider c in other.components.OfType<Collider>())
					{
						if (!c.Solid || c.AttachedBody == rb) continue;
						Bounds b = c.bounds, m = mine.bounds;
						float up = b.max.y - m.min.y;
						// On what was below it, or (the engine pushing a body out the shortest way) on what it has sunk into least along y.
						bool sunk = up < Mathf.Min(b.max.x - m.min.x, m.max.x - b.min.x) && up < Mathf.Min(b.max.z - m.min.z, m.max.z - b.min.z);
						if (!b.Intersects(m) || b.max.y > bottomBefore + 1e-3f && !sunk) continue;
						go.transform.position += new Vector3(0f, up, 0f);
						// Resting on it, the body slides against the engine's default friction (0.6).
						rb.velocity = Vector3.MoveTowards(new Vector3(rb.velocity.x, 0f, rb.velocity.z), Vector3.zero, 0.6f * gravity.magnitude * dt);
					}
				}
			}
		}
	}
}
