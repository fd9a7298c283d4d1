using UnityEngine;

/// <summary>
/// Turns this object to face the target every frame; go must be assigned or Update throws.
/// </summary>
public class LookAt : MonoBehaviour
{
	public Transform go;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.LookAt (go.position);
	}
}
