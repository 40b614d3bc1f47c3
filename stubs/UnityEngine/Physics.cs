// Stand-in for the Unity engine: rigidbodies, colliders, raycasts, triggers and joints. Each fixed
// step a SpringJoint sets its non-kinematic connected body moving toward the joint's position, bodies
// move by their velocity (no gravity), then a non-kinematic body's sphere is pushed out of the solid
// colliders it overlaps and bounces off them, a kinematic body moved by MovePosition counting as
// moving; a collider starting or stopping to overlap a trigger calls OnTriggerEnter/OnTriggerExit on
// both sides. Fixed and Configurable joints only hold their settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal bool moving;
		[NonSerialized] internal Vector3 moveTo;
		/// <summary>The velocity the body moved at in the last step.</summary>
		[NonSerialized] internal Vector3 motion;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		/// <summary>The body is put there at the next physics step.</summary>
		public void MovePosition(Vector3 position)
		{
			moving = true;
			moveTo = position;
		}

		internal void Step(float dt)
		{
			motion = Vector3.zero;
			if (moving)
			{
				moving = false;
				motion = (moveTo - transform.position) / dt;
				transform.position = moveTo;
				return;
			}
			if (isKinematic) return;
			Vector3 v = velocity * Math.Max(0f, 1f - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			velocity = motion = v;
			transform.position = transform.position + v * dt;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The axis-aligned world box, from position, centre, size or radius and scale.</summary>
		public abstract Bounds bounds { get; }

		/// <summary>The rigidbody on this object or the nearest parent with one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.rigidbody;
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		/// <summary>The nearest enabled collider of an active object in the layer mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (c.bounds.Segment(ray.origin, ray.direction, 0f, best, out d) && (hitInfo.collider == null || d < best))
				{
					best = d;
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>Whether a collider in the mask comes within radius of the segment from start to end.</summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask)
		{
			foreach (Collider c in Colliders())
			{
				if ((layermask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.extents += Vector3.one * radius;
				float d;
				if (b.Segment(start, end - start, 0f, 1f, out d)) return true;
			}
			return false;
		}

		static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Runner.scene)
			{
				if (!go.activeSelf) continue;
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled) found.Add((Collider)c);
			}
			return found;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Runner.scene.ToArray())
				if (go.activeSelf)
					foreach (Component c in go.components)
						if (c is SpringJoint) ((SpringJoint)c).Pull();
			foreach (GameObject go in Runner.scene.ToArray())
			{
				Rigidbody rb = go.activeSelf ? go.rigidbody : null;
				if (rb != null) rb.Step(dt);
			}
			List<Collider> colliders = Colliders();
			List<Collider> solid = colliders.FindAll(c => !c.isTrigger);
			foreach (Collider c in solid)
			{
				Rigidbody rb = c.attachedRigidbody;
				if (c is SphereCollider && rb != null && !rb.isKinematic)
					foreach (Collider other in solid)
						if (other.gameObject != c.gameObject) Contact(c.bounds, rb, other);
			}
			List<Collider> active = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in colliders)
			{
				Rigidbody rb = c.attachedRigidbody;
				if (rb == null && !c.isTrigger) continue;
				active.Add(c);
				bodies.Add(rb);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < active.Count; i++)
				for (int j = i + 1; j < active.Count; j++)
				{
					Collider a = active[i], b = active[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (bodies[i] == null && bodies[j] == null || ReferenceEquals(bodies[i], bodies[j])) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) Notify("OnTriggerEnter", a, b);
				}
			foreach ((Collider, Collider) pair in touching)
				if (!now.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled
					&& pair.Item1.gameObject.activeSelf && pair.Item2.gameObject.activeSelf)
					Notify("OnTriggerExit", pair.Item1, pair.Item2);
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>Pushes the sphere (the bounds of a SphereCollider) of a body out of another collider
		/// it overlaps, and reflects the part of its velocity, relative to the other's motion, that goes
		/// into it.</summary>
		static void Contact(Bounds sphere, Rigidbody rb, Collider other)
		{
			Vector3 c = sphere.center, normal;
			float r = sphere.extents.x, depth;
			Bounds b = other.bounds;
			if (other is SphereCollider)
			{
				normal = (c - b.center).normalized;
				depth = r + b.extents.x - (c - b.center).magnitude;
			}
			else
			{
				Vector3 lo = b.min, hi = b.max;
				Vector3 d = c - new Vector3(Mathf.Clamp(c.x, lo.x, hi.x), Mathf.Clamp(c.y, lo.y, hi.y), Mathf.Clamp(c.z, lo.z, hi.z));
				normal = d.normalized;
				depth = r - d.magnitude;
				if (d == Vector3.zero)
				{
					// The centre is inside the box: it leaves through the nearest face.
					depth = float.MaxValue;
					for (int i = 0; i < 3; i++)
					{
						Vector3 axis = new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);
						if (c[i] - lo[i] + r < depth) { depth = c[i] - lo[i] + r; normal = -axis; }
						if (hi[i] - c[i] + r < depth) { depth = hi[i] - c[i] + r; normal = axis; }
					}
				}
			}
			if (depth <= 0) return;
			rb.transform.position = rb.transform.position + normal * depth;
			Rigidbody o = other.attachedRigidbody;
			float into = Vector3.Dot(rb.velocity - (o == null ? Vector3.zero : o.motion), normal);
			if (into < 0) rb.velocity = rb.velocity - normal * (2 * into);
		}

		static void Notify(string message, Collider a, Collider b)
		{
			Runner.SendAll(a.gameObject, message, b);
			Runner.SendAll(b.gameObject, message, a);
		}

		internal static void Clear() { touching.Clear(); }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class FixedJoint : Joint { }

	public class SpringJoint : Joint
	{
		/// <summary>A non-kinematic connected body gets a velocity toward this object, proportional to
		/// the distance, so that it settles here within about a second.</summary>
		internal void Pull()
		{
			if (connectedBody != null && !connectedBody.isKinematic)
				connectedBody.velocity = (transform.position - connectedBody.transform.position) * 10f;
		}
	}

	public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }

	public enum JointProjectionMode { None = 0, PositionAndRotation = 1, PositionOnly = 2 }

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion;
		public ConfigurableJointMotion angularXMotion, angularYMotion, angularZMotion;
		public JointProjectionMode projectionMode;
		public float projectionDistance;
		public float projectionAngle;
	}
}
