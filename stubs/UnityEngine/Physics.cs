// Stand-in for the engine's physics: colliders and bodies keep the values set on them (a force changes a body's
// velocity), nothing is simulated, queries answer no hit (CheckSphere excepted: it finds the colliders in the
// sphere) and no collision events are raised.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += Change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic)
				angularVelocity += Change(torque, mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			// A radius of 0 gives no force to a body away from the explosion point, whereas Unity
			// applies the full force at any distance when the radius is 0.
			if (away.magnitude <= explosionRadius)
				AddForce(away.normalized * explosionForce * (1f - away.magnitude / explosionRadius));
		}

		/// <summary>The velocity change of a body of mass 1.</summary>
		static Vector3 Change(Vector3 amount, ForceMode mode)
		{
			// Any mode but Force adds the full amount at once, as Unity's VelocityChange does,
			// whereas Unity also scales Acceleration by the fixed time step and divides Force and
			// Impulse by the body's mass.
			return amount * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1f);
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1) { return new RaycastHit[0]; }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1) { return Raycast(start, end - start, out hitInfo); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			return Raycast(origin, direction, out hitInfo);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) { return new Collider[0]; }
		/// <summary>
		/// Whether an enabled collider of an active object on the mask's layers reaches into the sphere: a sphere
		/// collider by its radius (scaled), any other collider by its position.
		/// </summary>
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1)
		{
			foreach (Collider collider in EngineLoop.FindAll(typeof(Collider)))
			{
				SphereCollider sphere = collider as SphereCollider;
				Transform t = collider.transform;
				Vector3 centre = sphere != null ? t.TransformPoint(sphere.center) : t.position;
				float reach = sphere != null ? sphere.radius * Mathf.Max(t.lossyScale.x, Mathf.Max(t.lossyScale.y, t.lossyScale.z)) : 0f;
				if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0 && (centre - position).magnitude <= radius + reach)
					return true;
			}
			return false;
		}
	}
}
