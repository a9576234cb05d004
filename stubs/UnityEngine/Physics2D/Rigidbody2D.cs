// Stand-in for Unity's UnityEngine.Rigidbody2D (ProjectBB's stubs): a ball body that Physics2D moves; no gravity, mass 1.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1;
		public float mass { get; set; } = 1;
		public bool simulated { get; set; } = true;
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic
		{
			get => bodyType == RigidbodyType2D.Kinematic;
			set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
		}
		// colliders this body touches now (contact or trigger overlap)
		[NonSerialized]
		internal HashSet<Collider2D> touching = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);

		protected Rigidbody2D()
		{
			Physics2D.bodies.Add(this);
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
		}
	}
}
