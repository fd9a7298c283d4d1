// Part of the engine stand-in (UnityEngine): TextMesh, 3D text; it keeps its settings and brings its MeshRenderer.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
