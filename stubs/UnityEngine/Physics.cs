// Stand-in for Unity's physics components: bodies keep their state and take impulses; raycasts hit box and sphere colliders; no solver, no contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public Vector3 centerOfMass;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: return force / mass;
				case ForceMode.VelocityChange: return force;
				case ForceMode.Acceleration: return force * Time.deltaTime;
				default: return force * Time.deltaTime / mass;
			}
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// The velocity changes at once here, whereas Unity gathers forces and applies them in the
		/// next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Torque goes through the same division by mass as force, where Unity would use the body's
		/// inertia tensor, so angular results differ from Unity's.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			// the upwards modifier lowers the apparent centre for the direction only, not for the radius
			float distance = (transform.position - explosionPosition).magnitude;
			if (explosionRadius > 0 && distance > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
			Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			Vector3 dir = d.magnitude > 0 ? d / d.magnitude : Vector3.up;
			AddForce(dir * explosionForce * falloff, mode);
		}
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
		}
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
		/// <summary>
		/// The transform moves at once here, while Unity moves the body during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class PhysicMaterial : Object { public float dynamicFriction = 0.6f, staticFriction = 0.6f; }

	public class Collider : Component
	{
		// every collider made, for Physics.Raycast
		internal static readonly List<Collider> all = new List<Collider>();
		public Collider() { all.Add(this); }
		internal bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public PhysicMaterial material = new PhysicMaterial();
		// box and sphere colliders, placed by their transform; a ray that starts inside misses, as in Unity
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = ray.direction.normalized, normal = Vector3.zero, s = transform.lossyScale;
			float t = -1f;
			// Only sphere and box colliders can be hit here: capsule, mesh, terrain and wheel
			// colliders keep t at -1 and always miss, unlike Unity.
			if (this is SphereCollider)
			{
				float r = ((SphereCollider)this).radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				Vector3 oc = ray.origin - transform.TransformPoint(((SphereCollider)this).center);
				float b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - r * r;
				if (c > 0 && b < 0 && b * b >= c) { t = -b - Mathf.Sqrt(b * b - c); normal = (oc + dir * t) / r; }
			}
			else if (this is BoxCollider)
			{
				// the slabs of the box in its own space, where t is still the world distance
				BoxCollider box = (BoxCollider)this;
				Vector3 o = transform.InverseTransformPoint(ray.origin) - box.center, d = transform.InverseTransformDirection(dir);
				float[] oa = { o.x, o.y, o.z }, da = { d.x / s.x, d.y / s.y, d.z / s.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 }, n = new float[3];
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (da[i] == 0) { if (Mathf.Abs(oa[i]) > half[i]) return false; continue; }
					float t1 = (-half[i] - oa[i]) / da[i], t2 = (half[i] - oa[i]) / da[i];
					if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); axis = i; }
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= far && near > 0)
				{
					t = near;
					n[axis] = -Mathf.Sign(da[axis]);
					normal = transform.TransformDirection(new Vector3(n[0], n[1], n[2]));
				}
			}
			if (t < 0 || t > distance) return false;
			hitInfo = new RaycastHit { point = ray.origin + dir * t, normal = normal, distance = t, collider = this };
			return true;
		}
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				return null;
			}
		}
	}
	public class TerrainCollider : Collider { }
	public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f; public float height = 2f; public int direction = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring { public float spring, damper, targetPosition; }

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle;
		public float radius = 0.5f;
		public float suspensionDistance = 0.1f;
		public float mass = 1f;
		public float rpm;
		public Vector3 center;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		// the host sets the ground contact; null means the wheel is in the air
		public WheelHit? groundHit;

		/// <summary>
		/// No suspension or tyre force is computed here: motorTorque, brakeTorque and steerAngle
		/// are only stored, and grounding comes from groundHit alone.
		/// </summary>
		public bool isGrounded { get { return groundHit.HasValue; } }
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit ?? default(WheelHit);
			return groundHit.HasValue;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// the nearest enabled, solid collider of an active object on the mask's layers
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(origin, direction, out hit, distance, -5); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default(RaycastHit);
			bool found = false;
			Collider.all.RemoveAll(c => c.destroyed);
			foreach (Collider c in Collider.all)
			{
				RaycastHit h;
				// Triggers are never hit here, whereas Unity hits them by default through
				// Physics.queriesHitTriggers.
				if (c.enabled && !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0 && c.gameObject.activeInHierarchy && c.Raycast(new Ray(origin, direction), out h, found ? hit.distance : distance)) { hit = h; found = true; }
			}
			return found;
		}

		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); }
	}
}
