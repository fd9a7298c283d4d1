using UnityEngine;

namespace Insight_JuggleFactor {
	/**
	 * Triggers a sound when a Target collides with this object.
	**/
	public class CollisionHandler : MonoBehaviour {

		AudioClip hit;

		// Use this for initialization
		void Start () {
			// Stays null if the clip is missing; PlayOneShot then has nothing to play.
			hit = Resources.Load ("Insight_Shared/Audio/Clack") as AudioClip;

		}

		void OnCollisionEnter(Collision c){
			if (c.collider.tag == "Target") {
				// Requires an AudioSource on this same object.
				this.GetComponent<AudioSource> ().PlayOneShot (hit);
			}
		}


	}
}
