// Part of the engine stand-in (UnityEngine): Camera; nothing is rendered, but its world <-> screen maps compute from the transform and projection.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		// Normalized viewport rectangle of the screen (or target texture).
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// Cameras on active objects that are enabled, in object creation order.
		static Camera[] Live() { return StandIn.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }

		public static Camera main { get { return Live().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera[] allCameras { get { return Live(); } }

		float targetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float targetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * targetWidth, r.y * targetHeight, r.width * targetWidth, r.height * targetHeight); }
			set { rect = new Rect(value.x / targetWidth, value.y / targetHeight, value.width / targetWidth, value.height / targetHeight); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		// Half the view's height and width at distance z in front of the camera.
		Vector2 HalfExtent(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// Viewport (0..1 across the camera's rect, z = distance along forward) <-> world.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 half = HalfExtent(v.z);
			var local = new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			float hx = half.x != 0f ? half.x : 1e-6f, hy = half.y != 0f ? half.y : 1e-6f;
			return new Vector3((local.x / hx + 1f) * 0.5f, (local.y / hy + 1f) * 0.5f, local.z);
		}

		// Screen pixels, origin bottom left (as Input.mousePosition).
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		// From the near clip plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
