// Stand-in for Unity's UnityEngine.Collider2D (ProjectBB's stubs): base of the 2D colliders; keeps its world shape for Physics2D.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

		// world shape, set by Refresh: a convex polygon (pts, outward normals) or a circle (wc, wr >= 0)
		[NonSerialized]
		internal Vector2[] pts, nrm;
		[NonSerialized]
		internal Vector2 wc, min, max;
		[NonSerialized]
		internal float wr = -1;

		protected Collider2D()
		{
			Physics2D.colliders.Add(this);
		}

		internal bool HasShape => pts != null || wr >= 0;

		internal void Refresh()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float a = transform.eulerAngles.z * Mathf.Deg2Rad, cs = MathF.Cos(a), sn = MathF.Sin(a);
			pts = null;
			wr = -1;
			Build(v =>
			{
				float x = v.x * s.x, y = v.y * s.y;
				return new Vector2(p.x + x * cs - y * sn, p.y + x * sn + y * cs);
			}, MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y)));
			if (wr >= 0)
			{
				min = wc - new Vector2(wr, wr);
				max = wc + new Vector2(wr, wr);
			}
			if (pts == null)
				return;
			if (pts.Length < 3)
			{
				pts = null;
				return;
			}
			int n = pts.Length;
			float area = 0;
			min = max = pts[0];
			for (int i = 0; i < n; i++)
			{
				Vector2 q = pts[i], r = pts[(i + 1) % n];
				area += q.x * r.y - r.x * q.y;
				min = new Vector2(MathF.Min(min.x, q.x), MathF.Min(min.y, q.y));
				max = new Vector2(MathF.Max(max.x, q.x), MathF.Max(max.y, q.y));
			}
			nrm = new Vector2[n];
			for (int i = 0; i < n; i++)
			{
				Vector2 e = pts[(i + 1) % n] - pts[i];
				nrm[i] = (area >= 0 ? new Vector2(e.y, -e.x) : new Vector2(-e.y, e.x)).normalized;
			}
		}

		// w maps a local point to the world, k scales a radius
		protected virtual void Build(Func<Vector2, Vector2> w, float k)
		{
		}

		// circle c,r against this shape: normal towards the circle, depth (> 0 when overlapping)
		internal float Depth(Vector2 c, float r, out Vector2 n)
		{
			if (pts == null)
			{
				Vector2 d = c - wc;
				float m = d.magnitude;
				n = m > 1e-6f ? d / m : Vector2.up;
				return r + wr - m;
			}
			float best = float.NegativeInfinity, dmin = float.PositiveInfinity;
			int bi = 0;
			Vector2 q = c;
			for (int i = 0; i < pts.Length; i++)
			{
				Vector2 a = pts[i], e = pts[(i + 1) % pts.Length] - a;
				float s = Vector2.Dot(c - a, nrm[i]);
				if (s > best)
				{
					best = s;
					bi = i;
				}
				Vector2 p = a + e * Math.Clamp(Vector2.Dot(c - a, e) / Vector2.Dot(e, e), 0f, 1f);
				float dd = (c - p).sqrMagnitude;
				if (dd < dmin)
				{
					dmin = dd;
					q = p;
				}
			}
			if (best <= 0)
			{
				n = nrm[bi];
				return r - best;
			}
			float dist = MathF.Sqrt(dmin);
			n = (c - q) / dist;
			return r - dist;
		}
	}
}
