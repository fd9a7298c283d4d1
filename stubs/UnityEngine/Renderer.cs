// Part of the engine stand-in (UnityEngine): Renderer and its kinds; nothing draws, but material and enabled are kept.
namespace UnityEngine
{
	public class Renderer : Component
	{
		// The array is replaced, never changed in place, so a copy made by Instantiate keeps its own.
		Material[] shared = new Material[1];
		bool ownCopies;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { Share(new[] { value }); } }
		void Share(Material[] value) { shared = value != null ? (Material[])value.Clone() : new Material[0]; ownCopies = false; }

		// As in Unity, reading material or materials gives this renderer its own copies of the shared ones.
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (!ownCopies)
				{
					if (shared.Length == 0) shared = new Material[1];
					var own = new Material[shared.Length];
					for (int i = 0; i < own.Length; i++)
						own[i] = shared[i] != null ? new Material(shared[i]) : new Material(Shader.Find("Standard"));
					shared = own;
					ownCopies = true;
				}
				return (Material[])shared.Clone();
			}
			set { Share(value); }
		}

		// Visible when enabled and active: nothing is culled, as nothing draws.
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
}
