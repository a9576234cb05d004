// Stand-in for Unity's UnityEngine.Physics2D (ProjectBB's stubs): moves the ball bodies among the colliders after each FixedUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<Collider2D> shapes = new List<Collider2D>(), hit = new List<Collider2D>();

		/// <summary>
		/// Unlike Unity, gravityScale and angularVelocity are ignored, and colliders on objects
		/// with a body are never obstacles, so bodies pass through each other.
		/// </summary>
		public static bool Simulate(float step)
		{
			colliders.RemoveAll(c => c == null);
			bodies.RemoveAll(b => b == null);
			shapes.Clear();
			// obstacles: enabled colliders on active objects without a body
			foreach (Collider2D c in colliders)
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy || c.GetComponent<Rigidbody2D>() != null)
					continue;
				c.Refresh();
				if (c.HasShape)
					shapes.Add(c);
			}
			foreach (Rigidbody2D b in bodies.ToArray())
				Move(b, step);
			return true;
		}

		static bool Usable(Collider2D c, Rigidbody2D b)
		{
			return c != null && c.enabled && !ReferenceEquals(c.gameObject, b.gameObject) && c.gameObject.activeInHierarchy;
		}

		// deepest overlapping solid for a circle, or null
		static Collider2D Deepest(Rigidbody2D b, Vector2 c, float r, out Vector2 n, out float depth)
		{
			Collider2D best = null;
			n = default;
			depth = 0;
			foreach (Collider2D s in shapes)
			{
				if (s.isTrigger || c.x + r < s.min.x || c.x - r > s.max.x || c.y + r < s.min.y || c.y - r > s.max.y || !Usable(s, b))
					continue;
				float d = s.Depth(c, r, out Vector2 sn);
				if (d > depth)
				{
					best = s;
					depth = d;
					n = sn;
				}
			}
			return best;
		}

		static void Move(Rigidbody2D b, float step)
		{
			float left = step;
			for (int guard = 0; left > 0 && guard < 10000; guard++)
			{
				if (b == null)
					return;
				if (!b.simulated || b.isKinematic || !b.gameObject.activeInHierarchy)
				{
					b.touching.Clear();
					return;
				}
				// Only a CircleCollider2D gives a body contacts; with any other collider type it
				// flies free, unlike Unity.
				CircleCollider2D me = b.GetComponent<CircleCollider2D>();
				Vector2 v = b.velocity;
				float sp = v.magnitude;
				Vector3 tp = b.transform.position;
				if (me == null || !me.enabled)
				{
					// no collider: free flight
					b.touching.Clear();
					if (sp > 0)
						b.transform.position = tp + (Vector3)(v * left);
					return;
				}
				me.Refresh();
				float r = MathF.Max(me.wr, 1e-3f), dt = left;
				if (sp * dt > r * 0.5f)
					dt = r * 0.5f / sp;
				left -= dt;
				Vector2 c0 = me.wc, c = c0 + v * dt;
				hit.Clear();
				for (int i = 0; i < 4; i++)
				{
					Collider2D s = Deepest(b, c, r, out Vector2 n, out float depth);
					if (s == null)
						break;
					c += n * (depth + 1e-4f);
					// A mirror bounce that keeps the speed; Unity's default material does not
					// bounce.
					float vn = Vector2.Dot(v, n);
					if (vn < 0)
						v -= 2 * vn * n;
					if (!hit.Contains(s))
						hit.Add(s);
				}
				// still pinched (a tight corner): stay where it was, the velocity already turned
				if (hit.Count > 0 && Deepest(b, c, r, out _, out _) != null)
					c = c0;
				b.velocity = v;
				b.transform.position = new Vector3(tp.x + c.x - c0.x, tp.y + c.y - c0.y, tp.z);
				Contacts(b, me, c, r);
			}
		}

		// new contacts and trigger entries since the last sub-step get their messages
		static void Contacts(Rigidbody2D b, Collider2D me, Vector2 c, float r)
		{
			var now = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
			float skin = MathF.Max(r * 0.05f, 1e-3f), k = r + skin;
			foreach (Collider2D s in shapes)
			{
				if (c.x + k < s.min.x || c.x - k > s.max.x || c.y + k < s.min.y || c.y - k > s.max.y || !Usable(s, b))
					continue;
				float d = s.Depth(c, r, out _);
				if (s.isTrigger ? d > 0 : hit.Contains(s) || b.touching.Contains(s) && d > -skin)
					now.Add(s);
			}
			var old = b.touching;
			b.touching = now;
			// Only Enter messages are sent; Unity also sends Stay and Exit.
			foreach (Collider2D s in new List<Collider2D>(now))
			{
				if (old.Contains(s))
					continue;
				if (s.isTrigger)
				{
					Send(me, "OnTriggerEnter2D", s);
					Send(s, "OnTriggerEnter2D", me);
				}
				else
				{
					Send(me, "OnCollisionEnter2D", new Collision2D(s, me));
					Send(s, "OnCollisionEnter2D", new Collision2D(me, s));
				}
			}
		}

		static void Send(Component to, string message, object arg)
		{
			if (to == null)
				return;
			try
			{
				to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
