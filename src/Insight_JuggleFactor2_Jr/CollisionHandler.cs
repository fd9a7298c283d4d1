/*
 * Loads the Clack clip from Resources at Start and plays it once on this object's AudioSource
 * whenever it collides with a collider tagged Target.
 */
using UnityEngine;

namespace Insight_JuggleFactor2_Jr
{
    public class CollisionHandler : MonoBehaviour
    {
        AudioClip hit;
        // Use this for initialization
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
