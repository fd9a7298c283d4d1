/*
 * Base for grid cells: crossable by default, with empty Cross and PickUp hooks; each subclass must
 * implement Destroy.
 */
using UnityEngine;

namespace Games.Synapse
{
	public abstract class Cell 
	{
		public Vector2 position;
			
		public virtual bool IsCrossable(Vector2 position, Vector2 incomingDir)
		{
			return true;
		}
		
		public virtual void Cross(Vector2 position, Vector2 incomingDir){}

		public virtual void PickUp(Vector2 position, Vector2 incomingDir){}

		public abstract void Destroy ();
	}
}
