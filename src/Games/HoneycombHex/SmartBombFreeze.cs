/*
 * Tap-activated bomb that starts the GameManager's freeze effect and a blue-tinted freeze timer.
 * It counts the use, leaves its slot and destroys itself.
 */
using System;
using UnityEngine;

namespace Games.HoneycombHex
{
	public class SmartBombFreeze : SmartBombBase, IClickable
	{
		public override void Start ()
		{
			base.Start ();
			GetComponent<SpriteRenderer> ().sprite = this.manager.smartBombSprites [4];
		}

		public override void ClickAction ()
		{
			this.manager.StartFreezeAction (true);
			manager.AddTimer (manager.freezeDuration, new Color (0.3f, 0.4f, 1f), GetComponent<SpriteRenderer> ().sprite, Timer.Type.Freeze);
			manager.freezeUsed++;
			manager.inventory [slot].Remove (this);
			StartCoroutine (Destroy ());
		}
	}
}
