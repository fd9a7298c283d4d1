// Part of the engine stand-in (UnityEngine): LayerMask and the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the user layers the scripts name (8 upward).
		static readonly string[] layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Map", "Background", "Demo", "Character", "World" };

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// An unknown name gives -1, as in Unity.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return System.Array.IndexOf(layerNames, layerName);
		}
	}
}
