/*
 * Gives each object a sequential id from a counter shared by all instances as it starts, and
 * forwards mouse presses and releases to parent scripts by message. Objects tagged ClickSurface
 * report without an id, while others report their id, and ResetCount restarts the numbering.
 */
using UnityEngine;

namespace Insight_JuggleFactor2
{
	public class CheckClick : MonoBehaviour
	{
		static int count = 0;

		int id;

		// Use this for initialization
		void Start()
		{
			id = count;
			++count;
		}

		public static void ResetCount()
		{
			count = 0;
		}

		void OnMouseDown()
		{
			if (this.gameObject.tag == "ClickSurface")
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
			if (this.gameObject.tag == "ClickSurface")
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
