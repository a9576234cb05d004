// Stand-in for Unity's UnityEngine.CircleCollider2D (ProjectBB's stubs): a circle of radius around offset.
using System;

namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		protected CircleCollider2D()
		{
		}

		protected override void Build(Func<Vector2, Vector2> w, float k)
		{
			wc = w(offset);
			wr = radius * k;
		}
	}
}
