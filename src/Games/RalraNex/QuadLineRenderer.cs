/*
 * Groups a path of grid blocks into straight horizontal or vertical runs. GetDirection labels each
 * step between neighbouring blocks by which grid axis changed. SplitToStraigthLines walks the path
 * in order and opens a new run whenever that label changes. RenderPath walks the path the same
 * way, tracking the direction of each step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Games.RalraNex {
	public class QuadLineRenderer : MonoBehaviour {
		List<GameObject> quad_path;

		void Start () {

		}

		void Update () {

		}

		public void RenderPath(List<GameBlock> path){
			GameBlock next_block = null;
			Direction nextDir = Direction.UNDEFINED;

			foreach (GameBlock block in path) {
				if(next_block != null){

					if(nextDir == Direction.UNDEFINED){
						nextDir = QuadLineRenderer.GetDirection(next_block,block);
					} else if (nextDir != QuadLineRenderer.GetDirection(next_block, block)){
						nextDir = QuadLineRenderer.GetDirection(next_block,block);
					}

				}
				next_block = block;
			}
		}

		public static Direction GetDirection(GameBlock block_prev, GameBlock block_next){
			int xdist = Mathf.Abs(block_prev.grid_x - block_next.grid_x);
			int ydist = Mathf.Abs(block_prev.grid_y - block_next.grid_y);
			// Any horizontal offset wins, so a diagonal step from (0,0) to (1,1) counts as
			// LEFT_RIGHT; only identical positions give UNDEFINED.
			if(xdist >= 1) return Direction.LEFT_RIGHT;
			if(ydist >= 1) return Direction.TOP_BOTTOM;
			return Direction.UNDEFINED;
		}

		// goes through path of game blocks, returns a list of continuous lines (list of paths, where each element of the path is part of one continuous line)
		public static List<List<GameBlock>> SplitToStraigthLines(List<GameBlock> path){
			List<List<GameBlock>> result = new List<List<GameBlock>>();
			List<GameBlock> curr_path=null;
			Direction nextDir = Direction.UNDEFINED;

			GameBlock next_block = null;
			foreach (GameBlock block in path) {
				if(next_block != null){
					Direction dir = QuadLineRenderer.GetDirection(next_block,block);
					// The block before a turn is copied into the new run, so corners appear twice:
					// A(0,0), B(1,0), C(1,1) gives [A,B] and [B,C]. A path of fewer than two
					// blocks yields an empty list.
					if(nextDir == Direction.UNDEFINED || nextDir != dir){
						curr_path = new List<GameBlock>();
						curr_path.Add(next_block);
						nextDir = dir;
						result.Add(curr_path);
					}
					curr_path.Add(block);
				}

				next_block = block;
			}

			return result;
		}
	}
}
