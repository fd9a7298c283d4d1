// Part of the engine stand-in (UnityEngine): GUIElement, GUITexture and GUILayer, the old screen-space pictures (kept as data, not drawn).
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public class GUILayer : Behaviour
	{
	}
}
