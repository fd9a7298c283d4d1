/*
 * A coloured teleport cell. Crossing it moves the neuron to target through both
 * grid.SetNeutronPosition and controller.neuronPosition, keeps the incoming heading, and plays
 * this cell's particle effect and, when target holds another teleport, that one's too. The colour
 * tints both the quad and the particle system, and the static positions list tracks the tiles of
 * all live teleports.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Games.Synapse
{
	public class Teleport : Cell, ICrossable
	{
			public enum Colour
			{
					green,magenta,orange, purple
			}

			ParticleSystem particle;
			GameObject obj;
			public Vector2 target;
			public Colour colour;
			controllerScript controller;
			gridScript grid;
			
			public static List<Vector2> positions = new List<Vector2>();

			public Teleport (Vector2 position, Vector2 newTarget, Colour colour)
			{
					controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
					grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
				
					obj = Object.Instantiate (controller.quad);
					obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (0.25f, 0.25f);
					obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0, 0.5f);
					obj.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f);
					obj.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f);
					obj.isStatic = true;
				
					particle = Object.Instantiate (controller.teleportParticle);
					// The particle sits at z -0.2 while the quad stays at z 0.
					particle.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f, -0.2f);
					
					// Must follow the particle creation, since ChangeColor writes
					// particle.startColor.
					ChangeColor (colour);
				
					this.position = position;
					this.target = newTarget; 
					
					positions.Add(position);
			}

			public override void Cross (Vector2 position, Vector2 incomingDir)
			{
					grid.SetNeutronPosition (target);
					// The heading is left unchanged, so the neuron carries on from target in the
					// direction it entered.
					controller.neuronMovement = incomingDir;
					controller.neuronPosition = target;
					controller.PlaySoundTeleport();
					 
					particle.Play ();

					// Only a teleport at target gets its effect played; any other cell there is
					// left alone.
					if (grid.getGridCell (target) is Teleport) {
							Teleport nextTeleporter = grid.getGridCell (target) as Teleport;
							nextTeleporter.PlayParticle ();
					}
			}

			public override void Destroy ()
			{
					Object.Destroy (obj);
					// The particle is a separate object and is destroyed along with the quad.
					Object.Destroy (particle.gameObject);
					positions.Remove(position);
			}

			/// <summary>
			/// Stores the new colour and gives the quad material and the particle start colour the
			/// same RGB, e.g. green uses (0.43, 0.84, 0).
			/// </summary>
			public void ChangeColor (Colour newColour)
			{
					colour = newColour;
					switch (colour) {
							case Colour.green:
									((MeshRenderer)obj.GetComponent<MeshRenderer>()).material.color = new Color (0.43f, 0.84f, 0);
									particle.startColor = new Color (0.43f, 0.84f, 0);
									break;
									
							case Colour.magenta:
									((MeshRenderer)obj.GetComponent<MeshRenderer>()).material.color = new Color (0.95f, 0, 0.39f);
									particle.startColor = new Color (0.95f, 0, 0.39f);
									break;
									
							case Colour.orange:
									((MeshRenderer)obj.GetComponent<MeshRenderer>()).material.color = new Color (1, 0.48f, 0.09f);
									particle.startColor = new Color (1, 0.48f, 0.09f);
									break;
									
							case Colour.purple:
									((MeshRenderer)obj.GetComponent<MeshRenderer>()).material.color = new Color (0.77f, 0.09f, 0.87f);
									particle.startColor = new Color (0.77f, 0.09f, 0.87f);
									break;
					}
			}

			public void PlayParticle ()
			{
					particle.Play ();
			}
	}
}
