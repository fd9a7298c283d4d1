/*
 * Goal cell: it refuses the neuron while locked, and crossing it stops movement and calls
 * controller.EndGame.
 */
using UnityEngine;

namespace Games.Synapse
{
	public class EndPos : Cell, ICrossable
	{
		bool locked;
			
		GameObject obj;
			
		controllerScript controller;
		gridScript grid;
			
		public EndPos(Vector2 position,bool newLocked)
		{
			controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
			grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
			 
			obj = Object.Instantiate(controller.quad);
			obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.25f,0.25f);
			obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.25f,0.5f);
			obj.transform.position = new Vector3(position.x - grid.width/2 + 0.5f,position.y - grid.height/2 + 0.5f);
			obj.isStatic = true;
				
			this.position = position;
			
			locked = newLocked;
		}
			
		public override bool IsCrossable(Vector2 position,Vector2 incomingDir)
		{
			return !locked;
		}
			
		public override void Cross (Vector2 position, Vector2 incomingDir)
		{
			controller.neuronMovement = Vector2.zero;
			controller.EndGame();
		}
		
		/// <summary>
		/// Opens the goal and switches its quad to another atlas tile so the change is visible.
		/// </summary>
		public void Unlock()
		{
			locked = false;
			obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.75f,0.25f);	
		}

		/// <summary>
		/// Also writes (-1,-1) to grid.endPosition, the value ClickAble reads as no end placed, so
		/// destroying the end cell by any path frees the slot for a new one.
		/// </summary>
		public override void Destroy ()
		{
			Object.Destroy(obj);
			
			grid.endPosition = new Vector2(-1,-1);
		}
	}
}
