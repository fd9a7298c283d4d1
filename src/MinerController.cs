/*
 * Records a mouse press on this object's collider in clicked.
 */
using UnityEngine;

public class MinerController : MonoBehaviour {

	public bool targetActive, clicked;
	
	void OnMouseDown()
	{
		clicked = true;
	}
}
