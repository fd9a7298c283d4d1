// Part of the engine stand-in (UnityEngine): Rigidbody and Rigidbody2D; StandInPhysics integrates their velocity and gravity each fixed step.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		Vector3 v;
		public Vector3 velocity { get { return v; } set { v = value; } }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				// Mass is 1, so a force and an acceleration act alike, and so do an impulse and a velocity change.
				case ForceMode.Force: case ForceMode.Acceleration: v += force * Time.fixedDeltaTime; break;
				default: v += force; break;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		internal Vector2 v;  // the physics step changes it without waking the body
		bool kinematic;
		internal bool sleeping;
		internal float stillTime;

		public Vector2 velocity { get { return v; } set { v = value; if (value != Vector2.zero) WakeUp(); } }
		public bool isKinematic { get { return kinematic; } set { kinematic = value; WakeUp(); } }
		public float gravityScale { get; set; } = 1f;
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void Sleep() { sleeping = true; v = Vector2.zero; }
		public void WakeUp() { sleeping = false; stillTime = 0f; }
		public bool IsSleeping() { return sleeping; }
		public bool IsAwake() { return !sleeping; }
	}
}
