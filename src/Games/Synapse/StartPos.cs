/*
 * Marks where the neuron starts; it is crossable by default and only draws a quad when
 * controller.editor is set.
 */
using UnityEngine;

namespace Games.Synapse
{
	public class StartPos : Cell, ICrossable
	{
			GameObject obj;
			controllerScript controller;
			gridScript grid;
			
			public StartPos (Vector2 position)
			{
					controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
					grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
				
					if (controller.editor) {
							obj = Object.Instantiate (controller.quad);
							obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2 (0.25f, 0.25f);
							obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.75f, 0.5f);
							obj.transform.position = new Vector3 (position.x - grid.width / 2 + 0.5f, position.y - grid.height / 2 + 0.5f);
							obj.isStatic = true;
					}

					this.position = position;
			}

			public override void Destroy ()
			{
					// obj stays null outside the editor, hence the check.
					if (obj != null) {
							Object.Destroy (obj);
					}

					// Writes (-1,-1) so ClickAble treats the start slot as empty.
					grid.startPosition = new Vector2 (-1, -1);
			}
	}
}
