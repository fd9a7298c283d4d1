using UnityEngine;

/// <summary>
/// Holds shared compile-time values such as the number of targets.
/// </summary>
public class Constants : MonoBehaviour {

	public const int NUM_OF_TARGETS = 18;

}
