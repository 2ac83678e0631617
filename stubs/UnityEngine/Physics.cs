// Stand-in for the Unity engine: colliders as simple world shapes (sphere or oriented box) and ray/sphere casts against them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The world shape: a sphere when radius > 0, else an oriented box with half extents.
		internal virtual void Shape(out Vector3 center, out Vector3 half, out float radius)
		{
			center = transform.position;
			half = Vector3.zero;
			radius = 0f;
		}

		internal void Capsule(Vector3 center, float radius, float height, out Vector3 c, out Vector3 half)
		{
			c = transform.TransformPoint(center);
			half = Vector3.Abs(Vector3.Scale(new Vector3(radius, Math.Max(height * 0.5f, radius), radius), transform.lossyScale));
		}

		public Bounds bounds
		{
			get
			{
				Shape(out Vector3 c, out Vector3 h, out float r);
				if (r > 0f) return new Bounds(c, Vector3.one * (2f * r));
				Quaternion q = transform.rotation;
				return new Bounds(c, 2f * (Vector3.Abs(q * new Vector3(h.x, 0f, 0f)) + Vector3.Abs(q * new Vector3(0f, h.y, 0f)) + Vector3.Abs(q * new Vector3(0f, 0f, h.z))));
			}
		}

		static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		// Where a sphere of radius r moving from o along the unit direction d first touches this collider; false when it misses or overlaps at the start.
		internal bool Sweep(Vector3 o, Vector3 d, float r, out float t)
		{
			Shape(out Vector3 c, out Vector3 h, out float radius);
			t = 0f;
			if (radius > 0f)
			{
				Vector3 m = o - c;
				float b = Vector3.Dot(m, d), k = m.sqrMagnitude - (radius + r) * (radius + r), disc = b * b - k;
				// Starting inside or touching the shape gives no hit, both here and in the box
				// test below; Unity's SphereCastAll instead reports such a collider at distance
				// zero.
				if (k <= 0f || b > 0f || disc < 0f) return false;
				t = -b - (float)Math.Sqrt(disc);
				return true;
			}
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 lo = inv * (o - c), ld = inv * d;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = At(lo, i), di = At(ld, i), hi = At(h, i) + r;
				if (Math.Abs(di) < 1e-8f)
				{
					if (oi < -hi || oi > hi) return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far && near > 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Shape(out Vector3 c, out Vector3 half, out float radius)
		{
			c = transform.TransformPoint(center);
			half = Vector3.Abs(Vector3.Scale(size * 0.5f, transform.lossyScale));
			radius = 0f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Vector3 s = Vector3.Abs(transform.lossyScale);
			c = transform.TransformPoint(center);
			half = Vector3.zero;
			r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		/// <summary>
		/// Casts test this capsule as an oriented box with the same extents, so a ray can hit its
		/// square corners; Unity sweeps the rounded capsule.
		/// </summary>
		internal override void Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Capsule(center, radius, height, out c, out half);
			r = 0f;
		}
	}

	public class CharacterController : Collider
	{
		internal override void Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Capsule(Vector3.zero, 0.5f, 2f, out c, out half);
			r = 0f;
		}
	}

	public class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) => Cast(ray.origin, 0f, ray.direction, float.PositiveInfinity);
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance) => Cast(origin, radius, direction.normalized, distance);

		static RaycastHit[] Cast(Vector3 o, float r, Vector3 d, float max)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in Host.w.objects)
				if (g.layer != 2 && g.live)
					foreach (Component c in g.comps)
						if (c is Collider col && col.enabled && col.Sweep(o, d, r, out float t) && t <= max) hits.Add(new RaycastHit { hit = col, distance = t });
			return hits.ToArray();
		}
	}
}
