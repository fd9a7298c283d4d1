/*
 * Builds the easy maze in the maze scene through the shared Play host and checks its controls. One
 * test checks that the right arrow turns the camera a quarter turn; the other rebuilds the grid
 * from a fixed seed, searches a route and steers the camera along it by keys, expecting the finish
 * text to count the route's steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class MazeTests
	{
		[Fact]
		public void EasyBuildsAMazeAndTheArrowsTurnTheCamera()
		{
			using (var play = new Play("MazeGame"))
			{
				play.Do("frames 2");
				Assert.True(play.Shows("Easy"), play.Screen);
				play.Do("click Easy", "frames 1");
				Assert.NotNull(GameObject.Find("maze"));
				Assert.True(play.Shows("^"), play.Screen);
				float before = Camera.main.transform.eulerAngles.y;
				play.Do("click >", "frames 1");
				// The modulo matches eulerAngles' 0–360 range: a start of 270 expects 0, compared
				// to two decimals.
				Assert.Equal((before + 90f) % 360f, Camera.main.transform.eulerAngles.y, 2);
			}
		}

		[Fact]
		public void TheKeysWalkTheEasyMazeToItsExit()
		{
			// The route through the generated grid (same seed as the game), found breadth first from (0, 0) to (7, 7).
			var grid = new Maze_Game.Maze().GenerateMaze(8, 8, 3141592);
			var from = new Dictionary<(int x, int y), (int x, int y)>();
			var queue = new Queue<(int x, int y)>(new[] { (0, 0) });
			while (queue.Count > 0)
			{
				var c = queue.Dequeue();
				var cell = grid.GetCellAt(c.x, c.y);
				var open = new[] { (cell.ExitNorth, 0, -1), (cell.ExitSouth, 0, 1), (cell.ExitEast, 1, 0), (cell.ExitWest, -1, 0) };
				foreach (var (exit, dx, dy) in open)
				{
					var n = (x: c.x + dx, y: c.y + dy);
					// Keeping (0, 0) out of `from` ends the walk back at the start, and each cell
					// keeps its first, shortest parent.
					if (exit && n != (0, 0) && !from.ContainsKey(n)) { from[n] = c; queue.Enqueue(n); }
				}
			}
			var route = new List<(int x, int y)>();
			// Inserting at the front orders the route start to exit, without (0, 0), so its count
			// is the number of moves.
			for (var c = (x: 7, y: 7); c != (0, 0); c = from[c]) route.Insert(0, c);

			using (var play = new Play("MazeGame"))
			{
				play.Do("frames 2", "click Easy", "frames 1");
				Transform cam = Camera.main.transform;
				foreach (var step in route)
				{
					Vector3 at = cam.position;
					// Grid y runs along world z; the want vector is the unit step to the next
					// cell.
					var want = new Vector3(step.x - Mathf.Round(at.x), 0, step.y - Mathf.Round(at.z));
					while (Vector3.Distance(cam.forward, want) > 0.1f) play.Do("key D");
					play.Do("key W");
				}
				play.Do("frames 2");
				Assert.True(play.Shows("Finished in " + route.Count + " moves"), play.Screen);
			}
		}
	}
}
