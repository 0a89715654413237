// Stand-in for Unity's engine: colliders, Rigidbody, Collision and Physics.Raycast. Physics is
// not simulated: bodies hold their values, contacts are delivered by the host (Host.Enter, Stay,
// Exit, Collide), and Raycast tests the ray against the enabled box and sphere colliders.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Distance along the ray to this collider, or -1.</summary>
		internal virtual float Intersect(Ray ray)
		{
			return -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override float Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformVector(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1E-09f)
				{
					if (Math.Abs(os[i]) > hs[i])
						return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0)
				return -1;
			// d is the world unit direction in local units, so t is a world distance.
			return Math.Max(near, 0);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override float Intersect(Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction);
			float c = Vector3.Dot(oc, oc) - r * r;
			float disc = b * b - c;
			if (disc < 0)
				return -1;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0)
				t = -b + (float)Math.Sqrt(disc);
			return t < 0 ? -1 : t;
		}
	}

	public class CapsuleCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		bool sleeping;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void Sleep()
		{
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}
	}

	public class Collision
	{
		Collider other;

		/// <summary>For the host: a collision with `collider`.</summary>
		public Collision(Collider collider)
		{
			other = collider;
		}

		public Collider collider
		{
			get { return other; }
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = distance;
			foreach (Component c in Host.components.ToArray())
			{
				Collider col = c as Collider;
				if (col == null || !col.enabled || !col.gameObject.activeInHierarchy)
					continue;
				float t = col.Intersect(ray);
				if (t >= 0 && t <= best)
				{
					best = t;
					found = true;
					hitInfo.hitCollider = col;
					hitInfo.hitPoint = ray.GetPoint(t);
					hitInfo.distance = t;
				}
			}
			return found;
		}
	}
}
