using UnityEngine;

namespace Insight_JuggleFactor_Jr
{
    public class CollisionHandler : MonoBehaviour
    {
        private AudioClip hit;

        // Use this for initialization
        void Start()
        {
            // Loaded from a Resources folder; if the clip is missing, hit stays null.
            hit = Resources.Load("Insight_Shared/Audio/Clack") as AudioClip;
        }

        //Plays a conflict sound when this object hits a target.
        void OnCollisionEnter(Collision c)
        {
            // Only collisions with a Target-tagged collider make a sound.
            if (c.collider.tag == "Target")
            {
                // Needs an AudioSource on this object.
                GetComponent<AudioSource>().PlayOneShot(hit);
            }


        }

    }
}
