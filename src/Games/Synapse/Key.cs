/*
 * Collectible cell counted in the static numberOfKeys, shared by all keys: constructing one adds
 * one, and picking it up or destroying it removes one.
 */
using UnityEngine;

namespace Games.Synapse
{
	public class Key : Cell, ICrossable, IPickable
	{
			public static int numberOfKeys = 0;
			GameObject obj;
			bool hasMyKeyBeenRemoved;
			controllerScript controller;
			gridScript grid;

			public Key (Vector2 position)
			{
					controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
					grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
					
					numberOfKeys++;

					obj = Object.Instantiate (controller.quad);
					obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (0.25f, 0.25f);
					obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.5f, 0.25f);
					obj.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f);

					this.position = position;
			}

			public override void PickUp (Vector2 position, Vector2 incomingDir)
			{
					numberOfKeys--;
					hasMyKeyBeenRemoved = true;
					Object.Destroy (obj);
					
					// When the last key is taken, the controller is told all keys are collected.
					if (numberOfKeys == 0) {
							controller.CollectedAllKeys ();
					}
					

					// Picking up also empties this tile in the grid.
					grid.grid [(int)position.x, (int)position.y] = null;
					
					controller.PlaySoundPickup();
			}

			public override void Destroy ()
			{
					Object.Destroy (obj);
						
					// The flag stops a picked-up key from being counted off a second time if it is
					// later destroyed.
					if (!hasMyKeyBeenRemoved) {
							numberOfKeys--;
					}
			}
	}
}
