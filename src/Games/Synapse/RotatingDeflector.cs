/*
 * A diagonal mirror cell that turns either clockwise or anticlockwise when Rotate is called.
 * Crossing rules, the exit check in NeedToSkip and the texture choice follow the same facing logic
 * as Deflector: the facing names the two open sides, and Cross turns the neuron out through the
 * other open side and writes the heading to controller.neuronMovement. The static positions list
 * records the tile of every live instance, added on construction and removed on Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Games.Synapse
{
	public class RotatingDeflector : Cell, ICrossable
	{
			public facingDirection direction;
			/// <summary>
			/// Spin used by Rotate; ClickAble toggles it with (rotation + 1) % 2.
			/// </summary>
			public rotatingDirection rotation;
			controllerScript controller;
			gridScript grid;
			GameObject obj;
			
			/// <summary>
			/// Tiles of all rotating deflectors currently built; List.Remove in Destroy drops the
			/// first matching entry.
			/// </summary>
			public static List<Vector2> positions = new List<Vector2>();

			public RotatingDeflector (Vector2 position,facingDirection newDirection, rotatingDirection newRotation)
			{
					controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
					grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
					direction = newDirection;
					rotation = newRotation;

					obj = Object.Instantiate (controller.quad);
					obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.75f, 0);
					// Maps grid cell to world space around the origin: with a height of 8, row 0
					// sits at 0 - 4 + 0.5 = -3.5.
					obj.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f);
					obj.isStatic = true;
				
				
					// Overrides the initial offset with the tile for newDirection.
					UpdateModel ();
				
					this.position = position;
				
					positions.Add(position);
			}

			public enum facingDirection
			{
					ne,
					se,
					sw,
					nw
			}

			public enum rotatingDirection
			{
					/// <summary>
					/// The explicit 0 and 1 let ClickAble flip the spin with (value + 1) % 2.
					/// </summary>
					clockwise = 0,anticlockwise = 1
			}

			/// <summary>
			/// Returns false for a heading that would enter a closed side. An se mirror is open
			/// south and east, so moving down or moving right is refused, while moving up or left
			/// is accepted.
			/// </summary>
			public override bool IsCrossable (Vector2 position, Vector2 incomingDir)
			{
	
					if (incomingDir == Vector2.up) {
							if (direction == facingDirection.ne || direction == facingDirection.nw) {
									return false;
							}
					}
				
					if (incomingDir == -Vector2.up) {
							if (direction == facingDirection.se || direction == facingDirection.sw) {
									return false;
							}
					}
				
					if (incomingDir == Vector2.right) {
							if (direction == facingDirection.ne || direction == facingDirection.se) {
									return false;
							}
					}
				
					if (incomingDir == -Vector2.right) {
							if (direction == facingDirection.nw || direction == facingDirection.sw) {
									return false;
							}
					}
				
					return true;
	
			}

			public override void Cross (Vector2 position, Vector2 incomingDir)
			{
					// Local heading that hides the direction field; the switch reads the field as
					// this.direction.
					Vector2 direction = new Vector2 ();
				
					switch (this.direction) {
							case facingDirection.ne:
									if (incomingDir == -Vector2.up) {
											direction = Vector2.right;
									} else {
											direction = Vector2.up;
									}
									break;
							case facingDirection.nw:
									if (incomingDir == -Vector2.up) {
											direction = -Vector2.right;
									} else {
											direction = Vector2.up;
									}
									break;
							case facingDirection.se:
									// An se mirror sends an upward neuron right; any other
									// heading, such as moving left, leaves downward.
									if (incomingDir == Vector2.up) {
											direction = Vector2.right;
									} else {
											direction = -Vector2.up;
									}
									break;	
							case facingDirection.sw:
									if (incomingDir == Vector2.up) {
											direction = -Vector2.right;
									} else {
											direction = -Vector2.up;
									}
									break;
					}

					controller.neuronMovement = direction;
					controller.PlaySoundSwish();
			}

			public void Rotate ()
			{
					if (rotation == rotatingDirection.clockwise) {
							// Clockwise adds one step: se (1) becomes sw (2).
							direction = (facingDirection)((int)(((int)direction + 1) % 4));
					} else {
							// Adding 3 modulo 4 steps back one without going negative: ne (0)
							// gives (0 + 3) % 4 = 3, nw.
							direction = (facingDirection)((int)(((int)direction + 3) % 4));
							
					}
				
				
					UpdateModel ();				
			}

			/// <summary>
			/// Checks the two exits of the current facing and returns true if either is blocked.
			/// For sw the cell below must lie inside the grid (y not below 0) and accept a neuron
			/// moving down, and the cell to the left likewise with x; an empty neighbour counts as
			/// open.
			/// </summary>
			public bool NeedToSkip ()
			{
					bool needToSkip = false;
				
					if (direction == facingDirection.ne) {
							if ((position + Vector2.up).y >= grid.height) {
									needToSkip = true;
							} else if (grid.getGridCell (position + Vector2.up) != null)
									if (!grid.getGridCell (position + Vector2.up).IsCrossable ((position + Vector2.up), Vector2.up)) {
											needToSkip = true;
									}
				
							if ((position + Vector2.right).x >= grid.width) {
									needToSkip = true;
							} else if (grid.getGridCell (position + Vector2.right) != null)
									if (!grid.getGridCell (position + Vector2.right).IsCrossable ((position + Vector2.right), Vector2.right)) {
											needToSkip = true;
									}
				
				
					} else if (direction == facingDirection.se) {	
							if ((position - Vector2.up).y < 0) {
									needToSkip = true;
							} else if (grid.getGridCell (position - Vector2.up) != null)
									if (!grid.getGridCell (position - Vector2.up).IsCrossable ((position - Vector2.up), -Vector2.up)) {
											needToSkip = true;
									}
				
							if ((position + Vector2.right).x >= grid.width) {
									needToSkip = true;
							} else if (grid.getGridCell (position + Vector2.right) != null)
									if (!grid.getGridCell (position + Vector2.right).IsCrossable ((position + Vector2.right), Vector2.right)) {
											needToSkip = true;
									}
				
					} else if (direction == facingDirection.nw) {
							if ((position + Vector2.up).y >= grid.height) {
									needToSkip = true;
							} else if (grid.getGridCell (position + Vector2.up) != null)
									if (!grid.getGridCell (position + Vector2.up).IsCrossable ((position + Vector2.up), Vector2.up)) {
											needToSkip = true;
									}
				
							if ((position - Vector2.right).x < 0) {
									needToSkip = true;
							} else if (grid.getGridCell (position - Vector2.right) != null)
									if (!grid.getGridCell (position - Vector2.right).IsCrossable ((position - Vector2.right), -Vector2.right)) {
											needToSkip = true;
									}
					} else if (direction == facingDirection.sw) {
							if ((position - Vector2.up).y < 0) {
									needToSkip = true;
							} else if (grid.getGridCell (position - Vector2.up) != null)
									if (!grid.getGridCell (position - Vector2.up).IsCrossable ((position - Vector2.up), -Vector2.up)) {
											needToSkip = true;
									}
				
							if ((position - Vector2.right).x < 0) {
									needToSkip = true;
							} else if (grid.getGridCell (position - Vector2.right) != null)
									if (!grid.getGridCell (position - Vector2.right).IsCrossable ((position - Vector2.right), -Vector2.right)) {
											needToSkip = true;
									}
					}
				
					return needToSkip;
			}

			/// <summary>
			/// Selects a quarter of the texture atlas; a negative scale paired with an offset at
			/// the tile's far edge reads it backwards, mirroring the sw image for the other three
			/// facings.
			/// </summary>
			void UpdateModel ()
			{
					if (direction == facingDirection.sw) {
							obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.75f, 0);
							obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (0.25f, 0.25f);
					}
				
					if (direction == facingDirection.nw) {
							obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.75f, 0.25f);
							obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (0.25f, -0.25f);		
					}
				
					if (direction == facingDirection.se) {
							obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (1, 0);
							obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (-0.25f, 0.25f);
					}
				
					if (direction == facingDirection.ne) {
							obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (1, 0.25f);
							obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (-0.25f, -0.25f);
					}
			}

			public override void Destroy ()
			{
					Object.Destroy (obj);
					// Keeps the static positions list in step with live instances.
					positions.Remove(position);
			}
	}
}
