using UnityEngine;
namespace Games.BrainBlocks {
	/// <summary>
	/// Plain data holder for one level's settings; values are stored as given, with no checks on
	/// range or null.
	/// </summary>
	public class BrainBlocksLevel {
		public int width; //width of the grid
		public int height; //height of the grid
		public int blocks_to_guess; // Number of blocks to guess and the answer length

		public int[] rotation_steps; // The available rotation steps
		public int difficulty;

		public BrainBlocksLevel(int width, int height, int blocks_to_guess,int[] rotation_steps  ,int difficulty) {
			this.width = width;
			this.height = height;
			this.blocks_to_guess = blocks_to_guess;
			this.rotation_steps = rotation_steps;
			this.difficulty = difficulty;
		}

		public override string ToString () {
			// Only size and answer length are printed; rotation steps and difficulty are left out.
			return "[BrainBlocksLevel ] "+width +"x"+height+" ?="+blocks_to_guess;
		}
	}
}
