using UnityEngine;

namespace Insight_JuggleFactor {
	/**
	 * Defines the clickability of the Sphere and messages the parent objects about the event.
	**/
	public class CheckClick : MonoBehaviour {

		private int id;

	    // id manager
		static int count = 0;
		/// <summary>
		/// Ids follow construction order and are shared by all instances, so they stay unique only
		/// until ResetCount; Unity may also construct instances outside play.
		/// </summary>
		public CheckClick() {

			// Assign unique identifier
			id = count;

			// Increment count so next instance is unique
			count++;
		}

		/// <summary>
		/// Call before a new set of targets is built, or ids keep climbing from the previous set.
		/// </summary>
		public static void ResetCount() {
			count = 0;
		}

		/**
		 * Processes a mouse touch on this game object.
		**/
		void OnMouseDown() {
			if(gameObject.tag == "ClickSurface"){
				SendMessageUpwards ("OnClickSurfaceClicked");
			}else{
				// Receivers of OnTargetClicked get this id as their only argument; any other tag
				// counts as a target.
				SendMessageUpwards ("OnTargetClicked", id);
			}
		}

		void OnMouseUpAsButton(){
			if (gameObject.tag == "ClickSurface") {
				SendMessageUpwards ("OnClickSurfaceReleased");
			} else {
				SendMessageUpwards ("OnTargetReleased", id);
			}
		}
	}
}
