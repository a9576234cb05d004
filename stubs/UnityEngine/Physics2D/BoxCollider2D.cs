// Stand-in for Unity's UnityEngine.BoxCollider2D (ProjectBB's stubs): a box of size around offset.
using System;

namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		protected BoxCollider2D()
		{
		}

		protected override void Build(Func<Vector2, Vector2> w, float k)
		{
			Vector2 h = size / 2, o = offset;
			pts = new[] { w(o - h), w(o + new Vector2(h.x, -h.y)), w(o + h), w(o + new Vector2(-h.x, h.y)) };
		}
	}
}
