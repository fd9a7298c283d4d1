/*
 * Turns mouse presses and releases on this object into messages sent up its parent chain: the
 * click surface sends plain messages, and other objects send their id.
 */
using UnityEngine;

namespace Insight_JuggleFactor_Jr
{
    public class CheckClick : MonoBehaviour
    {
        // Script attached to balls and click surface

        int id;

        static int count = 0;

        // Use this for initialization
        void Start()
        {
            // Ids follow the order in which Start runs, so the first object started gets 0; after
            // ResetCount, the next object started gets 0 again.
            id = count;
            count++;
        }

        public static void ResetCount()
        {
            count = 0;
        }

        void OnMouseDown()
        {
            if (gameObject.tag == "ClickSurface")
            {
                SendMessageUpwards("OnClickSurfaceClicked");
            }
            else
            {
                //Report which ball was clicked
                SendMessageUpwards("OnTargetClicked", id);
            }
        }


        void OnMouseUpAsButton()
        {
            if (gameObject.tag == "ClickSurface")
            {
                SendMessageUpwards("OnClickSurfaceReleased");
            }
            else
            {
                SendMessageUpwards("OnTargetReleased", id);
            }
        }
    }
}
