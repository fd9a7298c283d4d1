using UnityEngine;

/// <summary>
/// Holds shared compile-time values such as the number of targets.
/// </summary>
public class Constants : MonoBehaviour {

	public const int NUM_OF_TARGETS = 18;

	/// <summary>
	/// The side of one square tile when count tiles and their 0.05 gaps fill a board of the given
	/// width less its 0.36 margin.
	/// </summary>
	public static float GetTileSizeByWidth(float width, int count) {
		return (width - 0.36f - 0.05f * (count - 1)) / count;
	}

}
