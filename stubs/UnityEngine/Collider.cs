// Part of the engine stand-in (UnityEngine): 3D colliders; each is an axis-aligned world box made from its transform and shape.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The shape as a box in the object's own space.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter, e = LocalSize * 0.5f;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
	}

	// That of a capsule primitive: radius 0.5, height 2, upright.
	public class CapsuleCollider : Collider
	{
		internal override Vector3 LocalSize { get { return new Vector3(1f, 2f, 1f); } }
	}

	// No mesh geometry is kept: the box is that of the object's primitive, a 1 x 1 quad unless set (a plane is 10 x 10 in x and z).
	public class MeshCollider : Collider
	{
		internal Vector3 meshSize = new Vector3(1f, 1f, 0f);
		internal override Vector3 LocalSize { get { return meshSize; } }
	}
}
