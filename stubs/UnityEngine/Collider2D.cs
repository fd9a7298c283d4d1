// Part of the engine stand-in (UnityEngine): 2D colliders; each is a set of convex outlines in world x/y made from its transform and shape.
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		// The outline in the object's own space; an edge chain is one part a segment.
		internal virtual IEnumerable<Vector2[]> LocalParts() { yield break; }

		internal List<Vector2[]> WorldParts()
		{
			var parts = new List<Vector2[]>();
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			foreach (Vector2[] local in LocalParts())
			{
				var world = new Vector2[local.Length];
				for (int i = 0; i < local.Length; i++) world[i] = toWorld.MultiplyPoint3x4(local[i]);
				parts.Add(world);
			}
			return parts;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override IEnumerable<Vector2[]> LocalParts()
		{
			float x = size.x * 0.5f, y = size.y * 0.5f;
			yield return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
		}
	}

	// Kept as a 16-sided polygon.
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override IEnumerable<Vector2[]> LocalParts()
		{
			var p = new Vector2[16];
			for (int i = 0; i < p.Length; i++)
				p[i] = new Vector2(Mathf.Cos(i * Mathf.PI / 8f), Mathf.Sin(i * Mathf.PI / 8f)) * radius;
			yield return p;
		}
	}

	// A convex outline; a 1 x 1 square until points are set.
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override IEnumerable<Vector2[]> LocalParts() { yield return points; }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = DefaultPoints();
		static Vector2[] DefaultPoints() { return new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) }; }
		// As in the engine: back to a single edge of two points.
		public void Reset() { points = DefaultPoints(); }
		internal override IEnumerable<Vector2[]> LocalParts()
		{
			for (int i = 0; i + 1 < points.Length; i++) yield return new[] { points[i], points[i + 1] };
		}
	}
}
