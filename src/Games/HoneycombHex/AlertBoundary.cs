/*
 * Plays the camera's GameManager alarm when an alert-type crystal that is connected to the ground
 * enters this trigger, with repeats held off for one second.
 */
using UnityEngine;


namespace Games.HoneycombHex
{
	public class AlertBoundary : MonoBehaviour
	{
		private GameManager manager;
		private float resetTimer;


		private void Start ()
		{
			// The trigger is switched on in Start, after Awake has already looked up the manager.
			GetComponent<Collider2D> ().enabled = true;
		}


		private void Awake ()
		{
			manager = Camera.main.GetComponent<GameManager> ();
		}


		private void OnTriggerEnter2D (Collider2D collider)
		{
			if (Time.time > resetTimer)
			{
				Crystal crystal = collider.gameObject.GetComponent<Crystal> ();

				if (crystal.boundaryType == BoundaryType.Alert)
				{
					if (crystal.IsConnectedToTheGround ())
					{
						manager.PlayAlarmSound ();
						resetTimer = Time.time + 1f;
					}
				}
			}
		}
	}
}
