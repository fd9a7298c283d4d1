using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using LitJson;

namespace MSGame {
	/// <summary>
	/// The board being played. Boards are read from a TextAsset holding a JSON object with one
	/// array per difficulty ("easy", "medium", "hard"); a board is a string of 81 digits, row by
	/// row, 0 for an empty cell. ChangeState writes a digit and tells when the board is solved.
	/// </summary>
	public class SudokuLevels {

		// Entries into a cell that already held a player's digit.
		public int redundantChanges;

		// Play time of the current board.
		public Stopwatch timer = new Stopwatch();

		private List<List<int>> state;

		private static readonly string[] difficulties = { "easy", "medium", "hard" };

		/// <summary>
		/// level is a 0-based index into the boards of difficulty 0, 1 or 2.
		/// </summary>
		public void ReadBoardFromFile(int level, int difficulty, TextAsset file) {
			JsonData json = JsonMapper.ToObject(file.text);
			string board = (string)json[difficulties[difficulty]][level];
			state = new List<List<int>>();
			for (int y = 0; y < 9; y++) {
				List<int> row = new List<int>();
				for (int x = 0; x < 9; x++) {
					row.Add(board[y * 9 + x] - '0');
				}
				state.Add(row);
			}
			redundantChanges = 0;
			timer.Reset();
			timer.Start();
		}

		// Rows from top to bottom, each holding its cells from left to right.
		public List<List<int>> GetState() {
			return state;
		}

		/// <summary>
		/// Puts digit (1 to 9) at column x, row y. Returns true once every cell is filled and no
		/// row, column or 3x3 box repeats a digit.
		/// </summary>
		public bool ChangeState(int x, int y, int digit) {
			if (state[y][x] != 0) {
				redundantChanges++;
			}
			state[y][x] = digit;
			if (IsSolved()) {
				timer.Stop();
				return true;
			}
			return false;
		}

		private bool IsSolved() {
			for (int i = 0; i < 9; i++) {
				bool[] row = new bool[10];
				bool[] column = new bool[10];
				bool[] box = new bool[10];
				for (int j = 0; j < 9; j++) {
					int r = state[i][j];
					int c = state[j][i];
					int b = state[(i / 3) * 3 + j / 3][(i % 3) * 3 + j % 3];
					if (r == 0 || c == 0 || b == 0 || row[r] || column[c] || box[b]) {
						return false;
					}
					row[r] = column[c] = box[b] = true;
				}
			}
			return true;
		}
	}
}
