// Stand-in for the Unity engine's physics: box-shaped colliders, simple rigidbodies, a character controller and ray/sphere queries against world bounds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Every collider is treated as its world-space axis-aligned box, so rays, sphere checks and
	/// the controller's ground test meet boxes rather than Unity's real shapes, and rigidbodies
	/// integrate velocity, gravity and drag without ever colliding with anything.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class PhysicMaterial : Object
	{
		internal PhysicMaterial() { }
	}

	public class Collider : Component
	{
		internal Collider() { }

		public bool enabled { get; set; } = true;
		public PhysicMaterial sharedMaterial { get; set; }

		// The collider's box in its own transform's space; the world bounds hold its transformed corners.
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }
		public Bounds bounds { get { return Physics.ToWorld(transform, LocalBounds()); } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		internal BoxCollider() { }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class MeshCollider : Collider
	{
		internal MeshCollider() { }

		public Mesh sharedMesh { get; set; }

		/// <summary>
		/// Only the mesh's bounding box is used, not its triangles as in Unity's MeshCollider.
		/// </summary>
		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds(); }
	}

	// A flat ground slab: by default 1000 x 1 x 1000, centred on the transform, its top at the transform's height.
	public class TerrainCollider : Collider
	{
		internal Vector3 size = new Vector3(1000f, 1f, 1000f);
		internal Vector3 center = new Vector3(0f, -0.5f, 0f);

		internal TerrainCollider() { }

		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	// Moves freely sideways and up; a downward move stops on the highest collider top under the controller's
	// footprint within reach (or up to stepOffset above its feet), which grounds it.
	public class CharacterController : Collider
	{
		internal float radius = 0.5f;
		internal float height = 2f;
		internal Vector3 center = Vector3.zero;
		internal float stepOffset = 0.3f;
		[NonSerialized] HashSet<Collider> touching = new HashSet<Collider>();

		internal CharacterController() { }

		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		internal override Bounds LocalBounds()
		{
			float d = radius * 2f;
			return new Bounds(center, new Vector3(d, Mathf.Max(height, d), d));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 start = t.position;
			CollisionFlags flags = CollisionFlags.None;
			isGrounded = false;
			t.position = start + new Vector3(motion.x, 0f, motion.z);
			float dy = motion.y;
			if (dy < 0f)
			{
				Bounds b = bounds;
				float bottom = b.min.y, best = float.NegativeInfinity;
				foreach (Collider c in Physics.Colliders(~0))
				{
					if (c == this || Physics.IsBelow(c.transform, t)) continue;
					Bounds o = c.bounds;
					if (o.max.x <= b.min.x || o.min.x >= b.max.x || o.max.z <= b.min.z || o.min.z >= b.max.z) continue;
					float top = o.max.y;
					if (top <= bottom + stepOffset && top >= bottom + dy && top > best) best = top;
				}
				if (best > float.NegativeInfinity)
				{
					dy = best - bottom;
					isGrounded = true;
					flags |= CollisionFlags.Below;
				}
			}
			t.position += new Vector3(0f, dy, 0f);
			velocity = Time.deltaTime > 0f ? (t.position - start) / Time.deltaTime : Vector3.zero;
			// Each collider touched after the move gets reported to the controller's scripts.
			Bounds after = bounds;
			after.size += Vector3.one * 0.02f;
			var touched = new HashSet<Collider>();
			foreach (Collider c in Physics.Colliders(~0))
			{
				if (c == this || Physics.IsBelow(c.transform, t) || !c.bounds.Intersects(after)) continue;
				var hit = new ControllerColliderHit { collider = c, moveDirection = motion.normalized };
				// Sent for every collider overlapping the slightly grown box after each move, even
				// a zero move, whereas Unity sends it only for colliders the move runs into.
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
				// A collider not touched at the last move is entered: its scripts get OnTriggerEnter.
				touched.Add(c);
				// There is no isTrigger here, so any newly touched collider gets this, whereas
				// Unity sends OnTriggerEnter only when a trigger collider is involved.
				if (!touching.Contains(c)) c.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
			}
			touching = touched;
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Rigidbody : Component
	{
		internal float mass = 1f;
		internal const float Gravity = -9.81f;

		internal Rigidbody() { }

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * dt; break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		/// <summary>
		/// The position is ignored, so no spin results, unlike Unity, where an off-centre force
		/// adds torque.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

		// Falls off linearly to zero at the radius (no force beyond it); the push comes from a point
		// upwardsModifier below the explosion.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 pos = transform.position;
			float dist = Vector3.Distance(pos, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			Vector3 dir = (pos - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce(dir * (explosionForce * scale), ForceMode.Force);
		}

		internal void Simulate(float dt)
		{
			if (isKinematic) return;
			Vector3 v = velocity;
			if (useGravity) v.y += Gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);
			velocity = v;
			Transform t = transform;
			t.position += v * dt;
			Vector3 w = angularVelocity;
			if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		/// <summary>
		/// Internal here, while Unity's RaycastHit.distance is public.
		/// </summary>
		internal float distance { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		static readonly string[] sNames = BuildNames();

		static string[] BuildNames()
		{
			var names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			// The game's own layers: Layers.txt beside the program, one "number name" a line.
			string file = Path.Combine(AppContext.BaseDirectory, "Layers.txt");
			if (!File.Exists(file)) return names;
			foreach (string line in File.ReadAllLines(file))
			{
				int space = line.IndexOf(' ');
				if (space > 0) names[int.Parse(line.Substring(0, space))] = line.Substring(space + 1).Trim();
			}
			return names;
		}

		// Exact (case-sensitive) names, as the engine; an unknown name gives -1.
		public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
	}

	public static class Physics
	{
		internal const int IgnoreRaycastLayer = 2;
		internal const int DefaultRaycastLayers = ~(1 << IgnoreRaycastLayer);
		internal const int AllLayers = ~0;

		// Every enabled collider on an active scene object whose layer is in the mask.
		internal static List<Collider> Colliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
					if (c is Collider col && !col.destroyed && col.enabled) list.Add(col);
			}
			return list;
		}

		internal static bool IsBelow(Transform t, Transform ancestor)
		{
			for (; t != null; t = t.parent) if (t == ancestor) return true;
			return false;
		}

		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 lo = local.min, hi = local.max;
			var world = new Bounds(t.TransformPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return world;
		}

		// The outward normal of the box face nearest to a point on its surface.
		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, e = b.extents;
			float x = d.x / Mathf.Max(e.x, 1e-6f), y = d.y / Mathf.Max(e.y, 1e-6f), z = d.z / Mathf.Max(e.z, 1e-6f);
			float ax = Mathf.Abs(x), ay = Mathf.Abs(y), az = Mathf.Abs(z);
			if (ax >= ay && ax >= az) return new Vector3(Mathf.Sign(x), 0f, 0f);
			if (ay >= az) return new Vector3(0f, Mathf.Sign(y), 0f);
			return new Vector3(0f, 0f, Mathf.Sign(z));
		}

		// All hits of a ray (a sphere of the radius when radius > 0), nearest first. Like the engine, colliders
		// the ray starts inside are not hit.
		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			var ray = new Ray(origin, direction);
			if (ray.direction.sqrMagnitude == 0f) return hits;
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds real = c.bounds, b = real;
				// Growing the box by the radius gives square corners, so a sphere cast can hit
				// near a box corner where Unity's true sphere sweep would pass by.
				if (radius > 0f) b.extents += Vector3.one * radius;
				if (b.Contains(origin) || !b.IntersectRay(ray, out float dist) || dist > maxDistance) continue;
				Vector3 at = ray.GetPoint(dist);
				Vector3 normal = FaceNormal(b, at);
				Vector3 point = radius > 0f ? real.ClosestPoint(at - normal * radius) : at;
				hits.Add(new RaycastHit { collider = c, point = point, normal = normal, distance = dist });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return First(Cast(origin, 0f, direction, float.PositiveInfinity, DefaultRaycastLayers), out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return First(Cast(origin, 0f, direction, maxDistance, layerMask), out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return First(Cast(ray.origin, 0f, ray.direction, maxDistance, DefaultRaycastLayers), out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return First(Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask), out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return First(Cast(start, 0f, d, d.magnitude, layerMask), out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return First(Cast(origin, radius, direction, maxDistance, layerMask), out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return Cast(origin, 0f, direction, maxDistance, DefaultRaycastLayers).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
				if (c.bounds.SqrDistance(position) <= radius * radius) return true;
			return false;
		}

		// The engine's default mask here is all layers.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(AllLayers).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// One physics step for the frame loop: every rigidbody on an active scene object moves.
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is Rigidbody body && !body.destroyed) body.Simulate(dt);
			}
		}
	}
}
