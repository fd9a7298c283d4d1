using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Games.RalraNex {
	/// <summary>
	/// Sits on the main camera beside the games menu. Reads the level lists, builds the grid on
	/// the scene object "Grid" and loads the chosen level into it.
	/// </summary>
	public class GameManager : MonoBehaviour {

		// Text shown by the level editor and what it last exported.
		public static string message = string.Empty;
		public static string clipBoard = string.Empty;

		public GS gameState;

		// The level lists, a JSON array of level strings each; the difficulty code 0 to 5 picks
		// 5x5, 6x6, 7x7, 8x8, 9x9 or 12x12. Empty fields are read from the shared level files.
		public TextAsset file_5x5;
		public TextAsset file_6x6;
		public TextAsset file_7x7;
		public TextAsset file_8x8;
		public TextAsset file_9x9;
		public TextAsset file_12x12;

		private GameGrid grid;
		private AudioClip selectLine;
		private AudioClip lineComplete;

		private static readonly int[] sizes = { 5, 6, 7, 8, 9, 12 };

		void Start() {
			selectLine = Resources.Load("Audio/GamesShared/Swish1") as AudioClip;
			lineComplete = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
		}

		private TextAsset LevelFile(int difficulty) {
			TextAsset[] files = { file_5x5, file_6x6, file_7x7, file_8x8, file_9x9, file_12x12 };
			TextAsset file = files[difficulty];
			if (file == null) {
				file = Resources.Load<TextAsset>("RalraNexJr/JSON/levels_grid_" + sizes[difficulty] + "x" + sizes[difficulty]);
			}
			return file;
		}

		/// <summary>
		/// difficulty is the code 0 to 5 and level the 1-based number in that list.
		/// </summary>
		public void StartGame(int difficulty, int level) {
			JsonData levels = JsonMapper.ToObject(LevelFile(difficulty).text);
			int size = sizes[difficulty];
			MSGrid map = new MSGrid(size, size);
			map.ImportFromString((string)levels[level - 1]);

			if (grid == null) {
				GameObject go = GameObject.Find("Grid");
				if (go == null) {
					go = new GameObject();
					go.name = "Grid";
				}
				grid = go.GetComponent<GameGrid>();
				if (grid == null) {
					grid = go.AddComponent<GameGrid>();
				}
				grid.myGM = this;
			}

			HideAndDisableAll();
			gameState = GS.GamePlay;
			grid.Resume();
			grid.UpdateGrid(map);
		}

		public void HideAndDisableAll() {
			if (grid != null) {
				grid.Terminate();
				grid.HideAndDisable();
			}
		}

		public void SoundSelectLine() {
			PlaySound(selectLine);
		}

		public void SoundLineComplete() {
			PlaySound(lineComplete);
		}

		void PlaySound(AudioClip clip) {
			if (MenuScreen.sndManager) {
				MenuScreen.sndManager.PlayOneShotSound(clip, true);
			}
		}
	}
}
