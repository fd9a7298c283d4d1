/*
 * Gives each clickable object a sequential id from a static counter when Start runs. Mouse presses
 * and button-style releases are forwarded up the parent chain with SendMessageUpwards. Objects
 * tagged ClickSurface send surface messages with no argument, and any other tag sends target
 * messages that carry the id. ResetCount restarts the numbering before a new batch of objects is
 * created.
 */
using UnityEngine;

namespace Insight_JuggleFactor2_Jr
{
    public class CheckClick : MonoBehaviour
    {
        private int id;
        private static int count = 0;

        void Start()
        {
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
