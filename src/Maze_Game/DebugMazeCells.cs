using UnityEngine;

namespace Maze_Game {
	/// <summary>
	/// Debug aid: marks every wall of the built maze with a small cube in the scene view.
	/// </summary>
	public class DebugMazeCells : MonoBehaviour
	{
		void OnDrawGizmos()
		{
			GameObject maze = GameObject.Find("maze");
			if (maze == null)
				return;
			Gizmos.color = Color.red;
			foreach (Transform wall in maze.transform)
			{
				Gizmos.DrawCube(wall.position, new Vector3(0.1f, 0.1f, 0.1f));
			}
		}
	}
}
