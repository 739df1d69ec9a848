// Stand-in for the Unity engine (UnityEngine): colliders as axis-aligned boxes around their transforms,
// triggers, rigidbodies under gravity and raycasts.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		// The collider's half size before the transform's scale.
		internal abstract Vector3 HalfSize();

		internal void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = transform.lossyScale;
			scale = new Vector3(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z));
			Vector3 mid = transform.position + Vector3.Scale(center, scale);
			Vector3 half = Vector3.Scale(HalfSize(), scale);
			min = mid - half;
			max = mid + half;
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 a0, a1, b0, b1;
			Box(out a0, out a1);
			other.Box(out b0, out b1);
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}

		// Distance along the ray to the box, or -1 when the ray misses it.
		internal float Hit(Ray ray)
		{
			Vector3 min, max;
			Box(out min, out max);
			float near = 0, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for(int i = 0; i < 3; i++) {
				if(System.Math.Abs(d[i]) < 1e-8f) {
					if(o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
				if(near > far) return -1;
			}
			// When the ray starts inside the box, near stays 0 and this counts as a hit at
			// distance 0, unlike Unity, whose raycasts do not detect a collider they start inside.
			return near;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfSize() { return size / 2; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 HalfSize() { return new Vector3(radius, radius, radius); }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		internal override Vector3 HalfSize() { return new Vector3(radius, System.Math.Max(radius, height / 2), radius); }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// No mass is divided out, so Impulse acts like VelocityChange and Force like
			// Acceleration, unlike Unity, where Force and Impulse are divided by the body's mass.
			velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force : force * Time.deltaTime;
		}

		internal void Step(float deltaTime)
		{
			if(useGravity) velocity += Physics.gravity * deltaTime;
			transform.position += velocity * deltaTime;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The nearest active collider on a layer of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach(Collider c in Host.All<Collider>()) {
				if(!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d = c.Hit(ray);
				if(d >= 0 && d <= maxDistance && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo.distance = d;
					hitInfo.point = ray.origin + ray.direction * d;
					hitInfo.collider = c;
				}
			}
			return found;
		}
	}
}
