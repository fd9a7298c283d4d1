/*
 * Draggable bomb that recolours every rock-free crystal sharing the target's colour to the slot's
 * picked colour. Its picked colour comes from the slot's pickedColorNumber in Start. A quick tap
 * that ends without a valid target cycles that number and recolours every picker bomb in the slot.
 * Dragging, selection preview and release follow the same shared manager state as the other drag
 * bombs, and success ends in Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombColourPicker : SmartBombBase, IDraggable
	{
		public Color pickedColor;
		public int pickedIndex;
		/// <summary>
		/// Set in PickUp and read in Release to tell a quick tap from a drag.
		/// </summary>
		private float timeOfPickUp;

		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [3];
			// Reads the colour chosen for this slot so every picker bomb stacked there agrees.
			this.pickedIndex = this.manager.inventory [slot].pickedColorNumber;
			this.pickedColor = this.manager.selectedColorOptions [pickedIndex];
			GetComponent<SpriteRenderer> ().color = Color.white;
		}

		private void Update ()
		{
			if (this.manager.smartBombDraggingInProgress && isDragged) {
				UpdateSelection ();
			}
		}

		public override void PickUp ()
		{
			timeOfPickUp = Time.time;
		}

		public override void Drag (Crystal c)
		{
			if (c != null && !DragTargetRestrictions (c)) {
				this.manager.smartBombDragTarget = c;
			} else {
				this.manager.smartBombDragTarget = null;
			}
		}

		public override void Release ()
		{
			UpdateSelection ();
			if (manager.smartBombDragTarget != null && manager.smartBombSelectedCrystals.Count > 0 && !manager.gameOver && !manager.gamePaused) {
				manager.hasHexPickerUsed = true;
				manager.inventory [slot].Remove (this);
				manager.ActionAfterUserInput ();
				foreach (Crystal c in manager.smartBombSelectedCrystals) {
					if (c == null)
						continue;
					// Both the colour value and the sprite index change, then the child sprite is
					// swapped to match and the preview shrink is undone.
					c.color = pickedColor;
					c.hexSpriteIndex = pickedIndex;
					c.gameObject.transform.FindChild ("SpriteChild").GetComponent<SpriteRenderer> ().sprite = manager.hexSprites [c.hexSpriteIndex];
					StartCoroutine (c.AlterScale (1.0f, 0, true));
				}
				manager.PlaySwapSound ();
				manager.smartBombSelectedCrystals.Clear ();
				StartCoroutine (Destroy ());
			} else {
				StartCoroutine (Return ());
				// Counts as a tap when released within 0.3 s of real time. Time.time is scaled, so
				// at time scale 0.5 the limit is 0.15 game seconds.
				if (Time.time < timeOfPickUp + 0.3f * Time.timeScale) {
					// Wraps around the available colours: with nbOfColours 5, index 4 becomes 0.
					manager.inventory [slot].pickedColorNumber = (manager.inventory [slot].pickedColorNumber + 1) % manager.nbOfColours;
					// Every bomb in the slot is assumed to be a colour picker, since each one is
					// cast to that type here.
					foreach (SmartBombColourPicker c in manager.inventory[slot].items) {
						c.pickedIndex = manager.inventory [slot].pickedColorNumber;
						c.pickedColor = manager.selectedColorOptions [c.pickedIndex];
						c.GetComponent<SpriteRenderer> ().color = Color.white;
						c.GetComponent<SpriteRenderer> ().sprite = manager.hexSprites [c.pickedIndex];
					}
				}
			}
		}

		private void UpdateSelection ()
		{
			// Pause or game over during a drag sends the bomb home, ends the drag and drops the
			// target, which clears the selection below.
			if (manager.gameOver || manager.gamePaused) {
				if (manager.smartBombDraggingInProgress && isDragged) {
					StartCoroutine (Return ());
					manager.smartBombDraggingInProgress = false;
					isDragged = false;
				}
				manager.smartBombDragTarget = null;
			}

			// With no target, every selected crystal is scaled back to normal and the list is
			// emptied.
			if (manager.smartBombDragTarget == null) {
				foreach (Crystal largeCrystal in manager.smartBombSelectedCrystals) {
					if (largeCrystal == null)
						continue;
					StartCoroutine (largeCrystal.AlterScale (1.0f, 0, true));
				}
				manager.smartBombSelectedCrystals.Clear ();
				return;
			}

			int index;
			foreach (Crystal c in manager.activeCrystals) {
				if (c == null || c.destroyed)
					continue;
				// The index check keeps a crystal from being added twice across frames.
				index = manager.smartBombSelectedCrystals.FindIndex (delegate (Crystal x) {
					return(x == c);
				});
				if (ConditionsToAddToSelections (c) && index == -1) {
					manager.smartBombSelectedCrystals.Add(c);
					c.StartCoroutine(c.AlterScale(manager.cDrawMiniatureFactor, 0, true));
				} else if (ConditionsToRemoveFromSelections(c) && index != -1) {
					manager.smartBombSelectedCrystals.Remove(c);
					StartCoroutine(c.AlterScale(1.0f, 0, true));
				}
			}
		}

		private bool DragTargetRestrictions (Crystal c)
		{
			// A crystal already in the picked colour is rejected as a target, as are rocked and
			// boundary crystals.
			return c.rockLevel > 0 || c.boundaryType > 0 || c.color == this.pickedColor;
		}

		/// <summary>
		/// A crystal is selected when it shares the target's colour and has no rock; Remove is the
		/// exact opposite, so a crystal that gains a rock or changes colour leaves the selection on
		/// the next frame.
		/// </summary>
		private bool ConditionsToAddToSelections (Crystal c)
		{
			return c.color == manager.smartBombDragTarget.color && c.rockLevel == 0;			
		}

		private bool ConditionsToRemoveFromSelections (Crystal c)
		{
			return c.color != manager.smartBombDragTarget.color || c.rockLevel > 0;
		}
	}
}
