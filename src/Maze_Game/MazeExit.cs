using UnityEngine;

namespace Maze_Game {
	/// <summary>
	/// Sits on the exit box and notes when the player (the main camera) stands in its cell.
	/// </summary>
	public class MazeExit : MonoBehaviour
	{
		public bool reachedExit;

		void Update()
		{
			Vector3 player = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
			if (Mathf.Abs(player.x - transform.position.x) < 0.5f && Mathf.Abs(player.z - transform.position.z) < 0.5f)
			{
				reachedExit = true;
			}
		}
	}
}
