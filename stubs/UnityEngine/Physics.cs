// Part of the engine stand-in (UnityEngine): Physics and Physics2D settings and queries; StandInPhysics does the work.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return StandInPhysics.Raycast(new Ray(origin, direction), maxDistance, -1, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return StandInPhysics.Raycast(ray, maxDistance, -1, out hitInfo);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		// Solver settings are kept for the scripts that read them back; the stand-in resolves contacts in one pass.
		public static int velocityIterations { get; set; } = 8;
		public static int positionIterations { get; set; } = 3;
		public static float baumgarteScale { get; set; } = 0.2f;

		internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		internal static (int, int) Key(Object a, Object b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		/// <summary>The first enabled 2D collider (edges aside) whose outline holds the point.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (GameObject g in StandIn.AllObjects.Where(g => g.activeInHierarchy))
				foreach (Collider2D c in g.GetComponents<Collider2D>())
					if (c.enabled && !(c is EdgeCollider2D) && c.WorldParts().Any(part => StandInPhysics.Inside(part, point))) return c;
			return null;
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			if (ignore) ignored.Add(Key(collider1, collider2));
			else ignored.Remove(Key(collider1, collider2));
		}
	}
}
