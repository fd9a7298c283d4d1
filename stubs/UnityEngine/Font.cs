// Part of the engine stand-in (UnityEngine): Font, a named font asset (no glyphs; GUIStyle estimates text sizes).
namespace UnityEngine
{
	public class Font : Object
	{
		Material m_Material;

		public Font() { }
		public Font(string name) { this.name = name; }

		// The material a text mesh draws the font with, made on first use.
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material(Shader.Find("GUI/Text Shader")) { name = name }); }
			set { m_Material = value; }
		}
	}
}
