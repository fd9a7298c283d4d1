/*
 * Tap-activated bomb that cancels whichever effect was activated most recently, mono or rock-on.
 * It resets that effect's activation time and zeroes its timer, then leaves its slot and destroys
 * itself.
 */
using System;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombShield : SmartBombBase, IClickable
	{
		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [5];
		}

		public override void ClickAction ()
		{
			// When both times are equal, both zero included, the rock-on branch runs.
			if (manager.monoTimeActivated > manager.rockOnTimeActivated) {
				manager.monoTimeActivated = 0f;
				var timer = manager.timers.Find(x => x.type == Timer.Type.Mono);
                if (timer != null)
				    timer.SetCountDown(0f);
			} else {
				// Only crystals rocked at the latest rock-on activation and still marked as
				// rock-added are released.
				foreach (var c in manager.activeCrystals.FindAll(x => x.timeOfLastRockOn == manager.rockOnTimeActivated && x.rockAdded)) {
					if (c == null || c.destroyed)
						continue;
					c.RockOn (false);
				}
				manager.rockOnTimeActivated = 0f;
                var timer = manager.timers.Find(x => x.type == Timer.Type.RockOn);
                if (timer != null)
                    timer.SetCountDown(0f);
			}
			manager.inventory [slot].Remove (this);
			StartCoroutine (Destroy ());
		}
	}
}
