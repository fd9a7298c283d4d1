/*
 * Draggable bomb that, when held over a crystal, selects every active crystal of that colour with
 * no rock and shrinks them as a preview. Releasing over a valid target crushes the whole selection
 * and sends it to the GameManager. Any other release flies the bomb back to its slot. The
 * selection lives in manager.smartBombSelectedCrystals and the target in
 * manager.smartBombDragTarget, both rebuilt every frame by UpdateSelection while the drag lasts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombColourBomb : SmartBombBase, IDraggable
	{
		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [1];
		}

		private void Update ()
		{
			if (manager.smartBombDraggingInProgress && isDragged) {
				UpdateSelection ();
			}
		}

		public override void PickUp ()
		{
		}

		public override void Drag (Crystal c)
		{
			// Rocked and boundary crystals cannot be targets; hovering one clears the target,
			// which empties the selection on the next update.
			if (c != null && !DragTargetRestrictions (c)) {
				this.manager.smartBombDragTarget = c;
			} else {
				this.manager.smartBombDragTarget = null;
			}
		}

		public override void Release ()
		{
			// Refreshes the selection once more so the release acts on the latest target.
			UpdateSelection ();
			if (manager.smartBombDragTarget != null && manager.smartBombSelectedCrystals.Count > 0 && !manager.gameOver && !manager.gamePaused) {
				manager.hasColourBombUsed = true;
				// The bomb leaves its slot before the crush, so the slot's count and button update
				// straight away.
				manager.inventory [slot].Remove (this);
				manager.ActionAfterUserInput ();
				foreach (Crystal c in manager.smartBombSelectedCrystals) {
					if (c == null)
						continue;
					if (c.rockLevel > 0)
						StartCoroutine (c.AlterScale (1.0f, 0, true));
					c.Crush ();
				}
				// Reports the whole batch after every crystal is crushed, then clears the shared
				// list so the next bomb starts empty.
				manager.ActionAfterCrushingSeveralCrystals (manager.smartBombSelectedCrystals, false);
				manager.smartBombSelectedCrystals.Clear ();
				manager.PlayColorBombSound ();
				StartCoroutine (Destroy ());
			} else {
				StartCoroutine (Return ());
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
					manager.smartBombSelectedCrystals.Add (c);
					c.StartCoroutine (c.AlterScale (manager.cDrawMiniatureFactor, 0, true));
				} else if (ConditionsToRemoveFromSelections (c) && index != -1) {
					manager.smartBombSelectedCrystals.Remove (c);
					StartCoroutine (c.AlterScale (1.0f, 0, true));
				}
			}
		}

		private bool DragTargetRestrictions (Crystal c)
		{
			return c.rockLevel > 0 || c.boundaryType > 0;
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
