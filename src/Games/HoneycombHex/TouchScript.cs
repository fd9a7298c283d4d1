using UnityEngine;

namespace Games.HoneycombHex
{
	/// <summary>
	/// Sits beside the game manager and turns the first touch, or the mouse, into pointer
	/// messages for the 2D object under it: OnPointerDown and OnPointerUp to the pressed object,
	/// OnPointerUpAsButton when released over it, OnPointerEnter and OnPointerExit as the
	/// pointer moves between objects, and OnPointerDrag (or OnPointerDragNoTarget) to the pressed
	/// object while held.
	/// </summary>
	public class TouchScript : MonoBehaviour
	{
		private GameObject pressed;
		private GameObject over;
		private bool wasDown;

		// The pointer in screen coordinates.
		public Vector3 GetFingerPos ()
		{
			if (Input.touchCount > 0)
				return Input.GetTouch (0).position;
			return Input.mousePosition;
		}

		private bool IsDown ()
		{
			if (Input.touchCount > 0) {
				TouchPhase phase = Input.GetTouch (0).phase;
				return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
			}
			return Input.GetMouseButton (0);
		}

		private GameObject ObjectUnderPointer ()
		{
			Vector3 world = Camera.main.ScreenToWorldPoint (GetFingerPos ());
			Collider2D hit = Physics2D.OverlapPoint (new Vector2 (world.x, world.y));
			return hit != null ? hit.gameObject : null;
		}

		void Update ()
		{
			bool down = IsDown ();
			GameObject target = ObjectUnderPointer ();

			if (target != over) {
				if (over != null)
					over.SendMessage ("OnPointerExit", SendMessageOptions.DontRequireReceiver);
				if (target != null)
					target.SendMessage ("OnPointerEnter", SendMessageOptions.DontRequireReceiver);
				over = target;
			}

			if (down && !wasDown) {
				pressed = target;
				if (pressed != null)
					pressed.SendMessage ("OnPointerDown", SendMessageOptions.DontRequireReceiver);
			} else if (down && pressed != null) {
				if (target != null)
					pressed.SendMessage ("OnPointerDrag", target, SendMessageOptions.DontRequireReceiver);
				else
					pressed.SendMessage ("OnPointerDragNoTarget", SendMessageOptions.DontRequireReceiver);
			} else if (!down && wasDown && pressed != null) {
				pressed.SendMessage ("OnPointerUp", SendMessageOptions.DontRequireReceiver);
				if (target == pressed)
					pressed.SendMessage ("OnPointerUpAsButton", SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}

			wasDown = down;
		}
	}
}
