using UnityEngine;
using System.Collections.Generic;

namespace Games.RalraNexJr {
	/// <summary>
	/// Splits a walked path into its straight runs, for drawing one stretched quad a run.
	/// </summary>
	public static class QuadLineRenderer {

		public static Direction GetDirection(GameBlock block_prev, GameBlock block_next) {
			if (Mathf.Abs(block_prev.grid_x - block_next.grid_x) >= 1) return Direction.LEFT_RIGHT;
			if (Mathf.Abs(block_prev.grid_y - block_next.grid_y) >= 1) return Direction.TOP_BOTTOM;
			return Direction.UNDEFINED;
		}

		// Each run holds its blocks in path order; the block where the path turns ends one run
		// and starts the next.
		public static List<List<GameBlock>> SplitToStraigthLines(List<GameBlock> path) {
			List<List<GameBlock>> result = new List<List<GameBlock>>();
			List<GameBlock> curr_path = null;
			Direction nextDir = Direction.UNDEFINED;
			GameBlock prev = null;
			foreach (GameBlock block in path) {
				if (prev != null) {
					Direction dir = GetDirection(prev, block);
					if (nextDir == Direction.UNDEFINED || nextDir != dir) {
						curr_path = new List<GameBlock>();
						curr_path.Add(prev);
						nextDir = dir;
						result.Add(curr_path);
					}
					curr_path.Add(block);
				}
				prev = block;
			}
			return result;
		}
	}
}
