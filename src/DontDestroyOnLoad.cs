using UnityEngine;

/// <summary>
/// Keeps the object it is attached to alive across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
	
}
