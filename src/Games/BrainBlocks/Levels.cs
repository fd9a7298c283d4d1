using UnityEngine;
using System.Collections;
using LitJson;

namespace Games.BrainBlocks {
	/// <summary>
	/// Holds the level lists of every difficulty, read from the TextAsset "Brain-Blocks/Levels".
	/// The file is a JSON object with one array per difficulty ("easy", "medium", "hard"); each
	/// level is an array of boards shown at once, and each board gives width, height,
	/// blocks_to_guess and rotation_steps.
	/// </summary>
	public class Levels {

		ArrayList[] by_difficulty;

		public Levels() {
			TextAsset data = Resources.Load<TextAsset>("Brain-Blocks/Levels");
			JsonData json = JsonMapper.ToObject(data.text);
			string[] keys = { "easy", "medium", "hard" };
			by_difficulty = new ArrayList[keys.Length];
			for (int d = 0; d < keys.Length; d++) {
				by_difficulty[d] = new ArrayList();
				JsonData levels = json[keys[d]];
				for (int i = 0; i < levels.Count; i++) {
					ArrayList boards = new ArrayList();
					for (int b = 0; b < levels[i].Count; b++) {
						JsonData board = levels[i][b];
						JsonData steps = board["rotation_steps"];
						int[] rotation_steps = new int[steps.Count];
						for (int s = 0; s < steps.Count; s++) {
							rotation_steps[s] = (int)steps[s];
						}
						boards.Add(new BrainBlocksLevel((int)board["width"], (int)board["height"], (int)board["blocks_to_guess"], rotation_steps, d));
					}
					by_difficulty[d].Add(boards);
				}
			}
		}

		/// <summary>
		/// Returns the boards of one level: difficulty 0 to 2, number a 0-based index into that
		/// difficulty's list.
		/// </summary>
		public ArrayList GetLevelByDifficulty(int difficulty, int number) {
			return by_difficulty[difficulty][number] as ArrayList;
		}
	}
}
