// Stand-in of the engine's colliders and ray casts: axis-aligned boxes and spheres, no simulation.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;

		// Distance along the ray to where it enters this collider, or -1 when it misses.
		internal abstract float Cast(Ray ray);

		internal Vector3 WorldScale
		{
			get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
		}

		internal Vector3 WorldCenter(Vector3 center)
		{
			Vector3 s = transform.lossyScale;
			return transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override float Cast(Ray ray)
		{
			// Rotation is ignored, so the box stays axis-aligned, unlike Unity's BoxCollider,
			// which turns with its transform.
			Vector3 c = WorldCenter(center), s = WorldScale;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x * s.x / 2, c.y - size.y * s.y / 2, c.z - size.z * s.z / 2 };
			float[] hi = { c.x + size.x * s.x / 2, c.y + size.y * s.y / 2, c.z + size.z * s.z / 2 };
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] <= lo[i] || o[i] >= hi[i])
					{
						return -1f;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// An origin inside the box gives a hit at 0 here; Unity's Raycast does not detect
			// colliders that contain the ray's origin.
			return near <= far ? near : -1f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override float Cast(Ray ray)
		{
			Vector3 s = WorldScale, oc = ray.origin - WorldCenter(center);
			float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
			float b = oc.x * ray.direction.x + oc.y * ray.direction.y + oc.z * ray.direction.z;
			float disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f)
			{
				return -1f;
			}
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f ? t : (-b + (float)Math.Sqrt(disc) >= 0f ? 0f : -1f);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask = -1)
		{
			hit = new RaycastHit();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider>())
				{
					float t = c.enabled ? c.Cast(ray) : -1f;
					if (t >= 0f && t <= distance && (hit.collider == null || t < hit.distance))
					{
						hit.collider = c;
						hit.distance = t;
						hit.point = ray.GetPoint(t);
					}
				}
			}
			return hit.collider != null;
		}
	}
}
