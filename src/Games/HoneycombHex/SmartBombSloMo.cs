using System;
using UnityEngine;

namespace Games.HoneycombHex
{
	/// <summary>
	/// Used up on tap: slows time for slowMotionDuration, then leaves the slot.
	/// </summary>
	public class SmartBombSloMo : SmartBombBase, IClickable
	{
		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [2];
		}

		public override void ClickAction ()
		{
			manager.hasTimeWarpUsed = true;
			manager.StartSlowMotion (true);
			manager.PlaySlowMoSound (true);
			manager.inventory [slot].Remove (this);
			StartCoroutine (Destroy ());
		}
	}
}
