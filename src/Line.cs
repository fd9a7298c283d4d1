using UnityEngine;

public class Line : MonoBehaviour {

	/// <summary>
	/// Two end points; nothing in this class reads or writes them.
	/// </summary>
	public Vector3 p0, p1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
