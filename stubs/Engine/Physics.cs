// Stand-in for the Unity engine's 2D physics components (UnityEngine): they hold their state only; nothing is
// simulated, and collisions and triggers are handed in by the host through SendMessage.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f, gravityScale = 1f, angularVelocity;
		public bool isKinematic;
		// Applied at once as an impulse, since no simulation step integrates it.
		public void AddForce(Vector2 force) { velocity += force / mass; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

	public class Collision2D
	{
		GameObject m_other;
		public Collision2D(GameObject other) { m_other = other; }
		public GameObject gameObject { get { return m_other; } }
		public Transform transform { get { return m_other.transform; } }
		public Collider2D collider { get { return m_other.GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody { get { return m_other.GetComponent<Rigidbody2D>(); } }
	}
}
