/*
 * Enables a club's Animator to start a swing, and when the swing ends, disables it and calls
 * StartShot on the Insight_Timing_Jr component of the object named "Main Camera".
 */
using UnityEngine;
using Insight_Launcher_Jr;
using LitJson;

namespace Insight_Timing_Jr
{
    public class GolfClubSwing : MonoBehaviour
    {
        public Animator anim;

        // Use this for initialization
        void Start()
        {
            anim = GetComponent("Animator") as Animator;
            anim.enabled = false;
        }

        public void StartSwing()
        {
            anim.enabled = true;
        }

        public void EndSwing()
        {
            anim.enabled = false;
            // If that object or its component is missing, nothing further happens.
            GameObject main = GameObject.Find("Main Camera");
            if (main != null)
            {
                Insight_Timing_Jr t = main.GetComponent<Insight_Timing_Jr>();
                if (t)
                {
                    t.StartShot();
                }
            }
        }
    }
}
