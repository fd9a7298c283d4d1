/*
 * Spins its object about Y at speedY degrees per second.
 */
using UnityEngine;

public class RotateTmp : MonoBehaviour 
{
	public	float	speedY;

	void Start()
	{
	}

	void Update()
	{
		gameObject.transform.Rotate(0,speedY*Time.deltaTime,0);
	}
}
