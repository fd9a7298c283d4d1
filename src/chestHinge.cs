using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestHinge : MonoBehaviour {

	public bool waiting = true;	//sets waiting to true to wait for the timer around the launcher, which then calls the bool below so that the chest animation can begin.
	public bool hasTripped; 	//checks if the launcher has triggered something that will begin the chest animation sequence.
	public bool startedAnim;	//begins animation sequence if the anim has started
	public bool finishedAnim;	//begins ending animation sequence if the anim has been over
	private bool hasPlayedSound; //checks if the sound has already played
	private bool hasPlayedCloseSound; //checks if the closing sound has already played
	private AudioSource source;
	private AudioClip clip;
	private AudioClip clip1;
	private AudioClip clip2;
	private GameObject particle;

	// Use this for initialization
	private void Start () {
		clip = Resources.Load("ChestCreak") as AudioClip;
		clip1 = Resources.Load("ChestClose") as AudioClip;
		clip2 = Resources.Load("Starburst") as AudioClip;
		source = gameObject.AddComponent<AudioSource>();
		// Fully 3D sound, so the chest is heard from its own position.
		source.spatialBlend = 1;
	}

	// Update is called once per frame
	private void Update () {
			if (!waiting) { //waits for the timer to be up before animating.
				if (!hasTripped) {
					transform.Rotate (150.33f * Time.deltaTime, 0, 0);	//rotates the chest with the given values per second
				} else {
					if (!hasPlayedSound) {
						source.PlayOneShot (clip);
						// Latches after one play, so the creak sounds once per trip until Wait
						// clears it.
						hasPlayedSound = !hasPlayedSound;
					}
					transform.Rotate (-150.33f * Time.deltaTime, 0, 0); //since transform.Rotate is per second, we need to multiply it by time.
				}

				// This reads the quaternion's x component, not an angle in degrees, so both
				// thresholds are in quaternion units.
				if (transform.localRotation.x <= 0.0f) { //checks if the chest is at the default pos (0,0,0)
				if (!hasPlayedCloseSound) {
					source.PlayOneShot (clip1);
					hasPlayedCloseSound = true;
				}
					StartCoroutine (Wait (100)); //100 seconds then reset the chest closed animation
				} else if (transform.localRotation.x >= 0.833333) { // 0.8333333 is the maximum animation for x rotation, when both values are met, the chest is open
					StartCoroutine (Wait (3)); //3 seconds
				}
			}
	}

	IEnumerator Wait(float seconds) {
		if (hasTripped) {
			// Stars and their sound appear only for a tripped chest; the particle follows the
			// chest until the wait ends.
			particle = Instantiate (Resources.Load ("StarParticle")) as GameObject;
			particle.transform.position = transform.position;
			source.PlayOneShot (clip2);
			particle.name = "StarParticle";
			particle.transform.SetParent (transform);
		}

		// Set before the yield so Update skips the next frame and does not start another Wait
		// coroutine.
		waiting = true; //waiting is turned on to stop the update from animating the chest
		yield return new WaitForSeconds (seconds);
		hasTripped = false;
		waiting = false;

		hasPlayedSound = false;
		hasPlayedCloseSound = false;
		finishedAnim = true;

		if (particle != null)
			Destroy (particle);
	}
}
