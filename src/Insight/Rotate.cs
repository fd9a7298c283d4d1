/*
 * Spins this object about its z axis at zSpeed degrees per second, in a direction picked at random
 * in Start, which resets the speed to 25 after any earlier SetSpeed.
 */
using UnityEngine;
using System;
using LitJson;

namespace Insight
{
	public class Rotate : MonoBehaviour
	{
		float direction = 1;
		float zSpeed = 1.0f;

		// Use this for initialization
		void Start()
		{
			direction = 1;
			zSpeed = 25.0f;

			// Integer Random.Range excludes its maximum, so this is an even pick of 0 or 1.
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				direction = -1;
			}
		}

		public void SetSpeed(float speed)
		{
			zSpeed = speed;
		}
		
		// Update is called once per frame
		void Update()
		{
			this.gameObject.transform.Rotate (new Vector3 (0.0f, 0.0f, zSpeed * Time.deltaTime * direction));
		}
	}
}
