/*
 * Base behaviour for inventory bombs that turns pointer events into bomb actions through the
 * shared GameManager. Bombs implementing IDraggable are picked up on pointer down. Each drag event
 * moves them to the finger while the manager's dragging flag is set. Pointer up calls the subclass
 * Release and clears the shared drag state. Bombs implementing IClickable run ClickAction on a tap
 * instead. Subclasses override PickUp, Drag, Release and ClickAction, and end with the Destroy or
 * Return coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombBase : MonoBehaviour
	{
		private void OnGUI ()
		{
		}

		public virtual void Awake ()
		{
			manager = Camera.main.GetComponent<GameManager> ();
		}

		public virtual void Start ()
		{
		}

		public void OnDisable ()
		{
			// A bomb disabled mid-drag snaps back to where it was picked up and gets its collider
			// back; isDragged itself is left set.
			if (isDragged) {
				transform.position = originalPosition;
				GetComponent<BoxCollider2D> ().enabled = true;
			}
		}

		public void OnPointerDragNoTarget ()
		{
			OnPointerDrag (null);
		}

		public void OnPointerDrag (GameObject g)
		{
			var smartBombType = this as IDraggable;
			if (smartBombType != null) {
				if (!manager.smartBombDraggingInProgress)
					return;
				// Any object without a Crystal, or none at all, is passed to the subclass as no
				// target.
				if (g != null && g.GetComponent<Crystal> () != null) {
					Drag (g.GetComponent<Crystal> ());
				} else {
					Drag (null);
				}
				MoveBomb ();
			} 
		}

		private void MoveBomb ()
		{
			transform.position = Camera.main.ScreenToWorldPoint (PointerPosition ());
			// Puts the dragged bomb two units in front of its slot, minus 0.001 per stacked bomb:
			// with slot z 0 and three bombs, z is -2.002.
			transform.position = new Vector3 (transform.position.x, transform.position.y, manager.inventory [slot].transform.position.z - 2.0f + 0.001f - 0.001f * manager.inventory [slot].items.Count);
		}

		public void OnPointerUpAsButton ()
		{
			// Taps are ignored while the game is over or paused, and while the manager is waiting
			// for crystals to settle.
			if (manager.gameOver || manager.gamePaused) {
				return;
			}

			if (this.manager.waitToRest && !this.manager.allSnapped) {
				return;
			}

			var smartBombType = this as IClickable;
			if (smartBombType != null) {
				ClickAction ();
			} 
		}

		public virtual void ClickAction ()
		{
		}

		public void OnPointerDown ()
		{
			if (this.manager.gameOver || this.manager.gamePaused) {
				return;
			}

			if (this.manager.waitToRest && !this.manager.allSnapped) {
				return;
			}

			var smartBombType = this as IDraggable;
			if (smartBombType != null) {
				// This position is where Return and OnDisable send the bomb back.
				originalPosition = this.transform.position;
				this.manager.smartBombDraggingInProgress = true;
				this.isDragged = true;
				GetComponent<BoxCollider2D> ().enabled = false;
				// Crystals are frozen for the drag only when waitToRest is set; OnPointerUp
				// unfreezes them under the same condition.
				if (this.manager.waitToRest)
					this.manager.FreezeCrystals (true);
				PickUp ();
			}

            // Runs for every bomb type: a pending switch-control selection is cancelled by scaling
            // its last selected entry back and removing it from the list.
            if (manager.switchControlInProgress)
            {
                this.manager.switchControlInProgress = false;
                StartCoroutine(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].AlterScale(1, 3, true));
                manager.switchControlFirstSelected.Remove(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1]);
            }

        }

		public virtual void PickUp ()
		{
		}

		protected Vector3 PointerPosition ()
		{
			return manager.GetComponent<TouchScript> ().GetFingerPos ();
		}

		public virtual void Drag (Crystal c)
		{
		}

		public void OnPointerUp ()
		{
			var smartBombType = this as IDraggable;
			if (smartBombType != null) {
				// Pointer up is ignored once the drag has been cancelled, for example by a
				// subclass UpdateSelection reacting to pause or game over.
				if (!this.manager.smartBombDraggingInProgress) {
					return;
				}

				this.Release ();
				this.manager.smartBombDragTarget = null;
				this.manager.smartBombDraggingInProgress = false;
				this.isDragged = false;
				if (this.manager.waitToRest)
					this.manager.FreezeCrystals (false);
			} 
		}

		public virtual void Release ()
		{
		}

		/// <summary>
		/// Hides the bomb and turns off its collider at once, but keeps the object for five
		/// seconds, so coroutines started on this component keep running. The usage counter is only
		/// increased when the object is finally destroyed.
		/// </summary>
		protected IEnumerator Destroy ()
		{
			GetComponent<Renderer> ().enabled = false;
			GetComponent<BoxCollider2D> ().enabled = false;
			yield return new WaitForSeconds (5.0f);
			manager.numberOfBombsUsed++;
			UnityEngine.Object.Destroy (this.gameObject);
		}

		protected IEnumerator Return ()
		{
			// Speed is fixed when the return starts: at time scale 1 that is 500 units per second,
			// about 8.3 per frame at 60 fps. The last step is clamped to the remaining distance so
			// the bomb lands exactly.
			float speed = 500.0f / Time.timeScale;
			Vector3 rest = originalPosition - this.transform.position;

			while (rest.magnitude > 0.0f) {
				var offset = speed * Time.deltaTime * (originalPosition - this.transform.position).normalized;
				if (rest.magnitude > offset.magnitude) {
					rest = originalPosition - (this.transform.position + offset);
				} else {
					offset = rest;
					rest = Vector3.zero;
				}
				this.transform.position += offset;
				yield return null;
			}
			// The collider comes back only once the bomb has arrived, so it cannot be grabbed
			// mid-flight.
			GetComponent<BoxCollider2D> ().enabled = true;
		}

		[HideInInspector]
		public int slot;
		protected bool isDragged;
		protected Vector3 originalPosition;
		protected GameManager manager;
	}
}
