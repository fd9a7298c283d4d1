using UnityEngine;

namespace Games.Synapse
{
	/// <summary>
	/// Wall piece: the signal can never enter its cell, so it stops in front of it.
	/// </summary>
	public class Blocker : Cell
	{
		GameObject obj;

		public Blocker(Vector2 position)
		{
			controllerScript controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
			gridScript grid = GameObject.Find ("Plane").GetComponent<gridScript> ();

			obj = Object.Instantiate(controller.quad);
			obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.25f,0.25f);
			obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0,0.25f);
			obj.transform.position = new Vector3(position.x - grid.width/2 + 0.5f,position.y - grid.height/2 + 0.5f);
			obj.isStatic = true;

			this.position = position;
		}

		public override bool IsCrossable(Vector2 position, Vector2 incomingDir)
		{
			return false;
		}

		public override void Destroy ()
		{
			Object.Destroy(obj);
		}
	}
}
