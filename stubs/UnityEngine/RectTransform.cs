// Part of the engine stand-in (UnityEngine): RectTransform, the transform of a UI object, and Canvas; nothing draws.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		// The rectangle in local space: the size stretched between the anchors of the parent's rect, placed by the pivot.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p)
				{
					Rect pr = p.rect;
					size.x += (anchorMax.x - anchorMin.x) * pr.width;
					size.y += (anchorMax.y - anchorMin.y) * pr.height;
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public Camera worldCamera { get; set; }
		// The canvas covers the screen, as nothing draws it elsewhere.
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}
}
