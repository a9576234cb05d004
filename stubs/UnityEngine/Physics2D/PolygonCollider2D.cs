// Stand-in for Unity's UnityEngine.PolygonCollider2D (ProjectBB's stubs): one convex path of points (local, plus offset).
using System;

namespace UnityEngine
{
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		protected PolygonCollider2D()
		{
		}

		protected override void Build(Func<Vector2, Vector2> w, float k)
		{
			pts = Array.ConvertAll(points ?? new Vector2[0], p => w(p + offset));
		}
	}
}
