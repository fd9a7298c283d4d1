/*
 * Holds the Sudoku game's tuning numbers and integer codes as compile-time constants, grouped as
 * difficulty ids with their per-difficulty values, grid layout sizes, win or loss status and block
 * kind.
 */
using UnityEngine;

namespace Games.Sudoku {
    public class Constants {
        public const float GAUGE_HEIGHT = 5f;

        public const float UI_OFFSET = 0.1f;

        /// <summary>
        /// Difficulty ids run from 0 to 2; each per-difficulty group below lists the same three
        /// levels in this order.
        /// </summary>
        public const int SUDOKU_DIFFICULTY_EASY = 0;
        public const int SUDOKU_DIFFICULTY_MEDIUM = 1;
        public const int SUDOKU_DIFFICULTY_HARD = 2;

        public const int SUDOKU_LEVEL_RATING_EASY = 800;
        public const int SUDOKU_LEVEL_RATING_MEDIUM = 1100;
        public const int SUDOKU_LEVEL_RATING_HARD = 1500;

        public const int SUDOKU_TIME_TO_SOLVE_EASY = 300;
        public const int SUDOKU_TIME_TO_SOLVE_MEDIUM = 720;
        public const int SUDOKU_TIME_TO_SOLVE_HARD = 1200;

        public const float DIFFICULTY_EASY_OPEN_TIME = 3.5f;
        public const float DIFFICULTY_MEDIUM_OPEN_TIME = 3.2f;
        public const float DIFFICULTY_HARD_OPEN_TIME = 3.0f;
        
        public const float GRID_TILE_SIZE = 0.75f;
        public const float GRID_TILE_OFFSET = 0.1f;

        public const float GRID_OFFSET = 0f;
        public const float GRID_BORDER_OFFSET = 0.15f;

        /// <summary>
        /// Result codes: 0 for a win, 1 for a loss.
        /// </summary>
        public const int STATUS_WIN = 0;
        public const int STATUS_LOOSE = 1;

        public const int BLOCK_TYPE_DYNAMIC = 0;
        public const int BLOCK_TYPE_STATIC = 1;
        
    }
}
