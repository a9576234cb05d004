// Stand-in for Unity's UnityEngine.Collision2D (ProjectBB's stubs): what a solid contact reports to each side.
namespace UnityEngine
{
	public class Collision2D
	{
		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody2D rigidbody => collider.attachedRigidbody;

		internal Collision2D(Collider2D other, Collider2D own)
		{
			collider = other;
			otherCollider = own;
		}
	}
}
