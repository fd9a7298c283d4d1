/*
 * Plays the Clack clip once through this object's AudioSource each time it collides with a
 * collider tagged Target.
 */
using UnityEngine;

namespace Insight_JuggleFactor2
{
	public class CollisionHandler : MonoBehaviour
	{
		AudioClip hit;
		
		void Start()
		{
			hit = Resources.Load("Insight_Shared/Audio/Clack") as AudioClip;
		}

		void OnCollisionEnter(Collision c)
		{
			if (c.collider.tag == "Target")
			{
				GetComponent<AudioSource>().PlayOneShot(hit);
			}
		}
	}
	
}
