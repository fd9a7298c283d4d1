// Part of the engine stand-in (UnityEngine): GUIContent, the text, picture and tooltip of a control.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none { get { return new GUIContent(""); } }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
	}
}
