/*
 * Holds the game's shared codes and tuning values: difficulty levels, block types, win or lose
 * status, scoring factors, per-difficulty open times and grid layout sizes.
 */
using UnityEngine;

namespace Games.BrainBlocks{
	public class Constants {
		public const int BRAIN_BLOCKS_DIFFICULTY_EASY = 0;
		public const int BRAIN_BLOCKS_DIFFICULTY_MEDIUM = 1;
		public const int BRAIN_BLOCKS_DIFFICULTY_HARD = 2;

		public const int BLOCK_TYPE_CORRECT = 0;
		public const int BLOCK_TYPE_INCORRECT = 1;

		public const int LEVEL_TILE_SCORE = 10;
		public const int LEVEL_ROTATION_STEP_MULTIPLIER = 3;
		public const int LEVEL_GRID_SCORE_MULTIPLIER = 1;

		/// <summary>
		/// Open time shrinks as difficulty rises, from 1.75 for easy to 1.5 for hard.
		/// </summary>
		public const float DIFFICULTY_EASY_OPEN_TIME = 1.75f;
		public const float DIFFICULTY_MEDIUM_OPEN_TIME = 1.6f;
		public const float DIFFICULTY_HARD_OPEN_TIME = 1.5f;

		public const float GRID_TILE_SIZE = 0.7f;
		public const float GRID_TILE_OFFSET = 0.15f;
		public const float GRID_OFFSET = 1.5f;
		public const float GRID_BORDER_OFFSET = 0.2f;

		/// <summary>
		/// These status codes reuse the values 0 and 1 that the block type codes also use.
		/// </summary>
		public const int STATUS_WIN = 0;
		public const int STATUS_LOOSE = 1;

		public const float DEGREE_TO_SECONDS = 180.0f;

		public const float GRID_TOP_BAR_HEIGHT = 1.5f;
		
	}
}
