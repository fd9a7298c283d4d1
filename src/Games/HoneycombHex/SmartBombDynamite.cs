/*
 * Draggable bomb that selects every active crystal within a fixed distance of the target, of any
 * colour and including rocked ones. On a valid release it crushes them and reports the batch to
 * the GameManager. It then pushes the resting crystals above the blast upward and away, and starts
 * the explosion sound and camera shake. Any other release flies the bomb back to its slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombDynamite : SmartBombBase, IDraggable
	{
		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [0];
		}

		private void Update ()
		{
			// The selection is rebuilt every frame while this bomb is being dragged.
			if (manager.smartBombDraggingInProgress && isDragged) {
				UpdateSelection ();
			}
		}

		public override void PickUp ()
		{
		}

		public override void Drag (Crystal c)
		{
			// Any crystal that is not a boundary can be the target.
			if (c != null && !DragTargetRestrictions (c)) {
				manager.smartBombDragTarget = c;
			} else {
				manager.smartBombDragTarget = null;
			}
		}

		public override void Release ()
		{
			UpdateSelection ();
			if (manager.smartBombDragTarget != null && manager.smartBombSelectedCrystals.Count > 0 && !manager.gameOver && !manager.gamePaused) {
				manager.hasBombUsed = true;
				manager.inventory [slot].Remove (this);
				manager.ActionAfterUserInput ();
				// Kept before the loops because the blast force is measured from the target's
				// position.
				var targetCrystal = manager.smartBombDragTarget;
				foreach (Crystal c in manager.smartBombSelectedCrystals) {
					if (c == null || c.destroyed)
						continue;
					// Rocked crystals are selected too, so their preview shrink is undone before
					// crushing.
					if (c.rockLevel > 0)
						StartCoroutine (c.AlterScale (1.0f, 0, true));
					c.Crush ();
				}
				manager.ActionAfterCrushingSeveralCrystals (manager.smartBombSelectedCrystals, false);

				// apply force to nearby
				foreach (Crystal c in manager.activeCrystals.FindAll(x => !x.fallingDown)) {
					if (c == null || c.destroyed)
						continue;
					if (c.transform.localPosition.y > targetCrystal.transform.localPosition.y) {
						Vector2 force = c.transform.localPosition - targetCrystal.transform.localPosition;
						float radius = manager.shortestHexagonRadius * (6 + manager.dynamiteRadius);//shortestHexagonRadius as approximation for using hexagon diagonal
						float alpha = 4;//how sharp the reaction fall off will be
						float weakestReaction = manager.shortestHexagonRadius * 4.0f;// attempt to make nezero weakest response
						// Speed grows as the crystal gets closer. With shortestHexagonRadius 0.5
						// and dynamiteRadius 1, radius is 3.5, the floor is 2, and a crystal 1
						// unit away gains (2 + 3.5 - 1) * 4 = 18 on top of its velocity. Crystals
						// farther than 3.5 get nothing.
						if (force.magnitude < radius)
							c.GetComponent<Rigidbody2D>().velocity = force.normalized * (weakestReaction + radius - force.magnitude) * alpha + c.GetComponent<Rigidbody2D>().velocity;
					}
					// Set inside the loop, so these flags change only when at least one resting
					// crystal remains.
					manager.dynamiteUsedTime = Time.time;
					manager.freezeGenerationAfterExplosion = true;
				}

				manager.smartBombSelectedCrystals.Clear ();
				StartCoroutine (Destroy ());
				manager.PlayExplosionSound (true);
                manager.StartCameraShake(2, 0.75f);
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

			// With no target, every selected crystal still alive is scaled back to normal and the
			// list is emptied.
			if (manager.smartBombDragTarget == null) {
				foreach (Crystal largeCrystal in manager.smartBombSelectedCrystals) {
					if (largeCrystal == null || largeCrystal.destroyed)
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
			return c.boundaryType > 0;
		}

		private bool ConditionsToAddToSelections (Crystal c)
		{
			// The blast reaches dynamiteRadius hexagon widths plus a 0.05 margin. With
			// dynamiteRadius 1 and shortestHexagonRadius 0.5, that is 1.05 in local units.
			return (manager.smartBombDragTarget.transform.localPosition - c.transform.localPosition).magnitude <= manager.dynamiteRadius * manager.shortestHexagonRadius * 2.0f + 0.05f;
		}

		private bool ConditionsToRemoveFromSelections (Crystal c)
		{
			// Exactly the complement, so a crystal leaves the selection as soon as the target
			// moves away from it.
			return !ConditionsToAddToSelections (c);
		}
	}
}
