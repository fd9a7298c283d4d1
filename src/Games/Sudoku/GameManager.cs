/*
 * Owns the Sudoku session. Start builds the cell materials, button materials and NumType lists,
 * ordered so that an index equals a cell value or button index, and creates the level data.
 * LoadLevel creates the GameGrid once, hands it these lists and the level, builds cells and
 * buttons, then reads the board for the level and difficulty from the JSON asset and repaints.
 * Pause and Resume switch gameState, the level timer and grid input together. GridComplete stops
 * the timer and hides the board after any pause plus one second. Start must run before LoadLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Games.Sudoku;
using MSGame;

namespace Games.Sudoku {
	public class GameManager : MonoBehaviour, Games.Shared.IGameOperations {
		[Header("Quad")]
		public GameObject Quad;
		#region Number Materials
		[Header("Materials")]
		public Material number_one;
		public Material number_two;
		public Material number_three;
		public Material number_four;
		public Material number_five;
		public Material number_six;
		public Material number_seven;
		public Material number_eight;
		public Material number_nine;
		public Material ButtonOne;
		public Material ButtonTwo;
		public Material ButtonThree;
		public Material ButtonFour;
		public Material ButtonFive;
		public Material ButtonSix;
		public Material ButtonSeven;
		public Material ButtonEight;
		public Material ButtonNine;
		public Material empty;
		public Material selected;
		#endregion
		
		#region General variables
		/// <summary>
		/// Reset to 0 in Start and set by StartGame; GameGrid reads it to scale the completion
		/// score.
		/// </summary>
		public int difficulty;
		public GS gameState;
		int scores;
		long start_time;
		long end_time;
		private GameGrid sudokuGrid;
		List<Material> materials;
		List<Material> buttons;
		List<NumType> num_types;
		public TextAsset JSONFile;
		#endregion		
		private SudokuLevels levels;
		
		#region Gameplay Event handling
		void Start() {
			
			difficulty = 0;
			
			// Order matters: empty first, then one to nine, so materials[v] is the material for
			// value v.
			materials = new List<Material>();
			materials.Add(empty);
			materials.Add(number_one);
			materials.Add(number_two);
			materials.Add(number_three);
			materials.Add(number_four);
			materials.Add(number_five);
			materials.Add(number_six);
			materials.Add(number_seven);
			materials.Add(number_eight);
			materials.Add(number_nine);
			
			num_types = new List<NumType>();
			num_types.Add(NumType.NUM_ZERO);
			num_types.Add(NumType.NUM_ONE);
			num_types.Add(NumType.NUM_TWO);
			num_types.Add(NumType.NUM_THREE);
			num_types.Add(NumType.NUM_FOUR);
			num_types.Add(NumType.NUM_FIVE);
			num_types.Add(NumType.NUM_SIX);
			num_types.Add(NumType.NUM_SEVEN);
			num_types.Add(NumType.NUM_EIGHT);
			num_types.Add(NumType.NUM_NINE);
			
			levels = new SudokuLevels();
			
			// Index i is the button for the number i + 1.
			buttons = new List<Material>();
			buttons.Add(ButtonOne);
			buttons.Add(ButtonTwo);
			buttons.Add(ButtonThree);
			buttons.Add(ButtonFour);
			buttons.Add(ButtonFive);
			buttons.Add(ButtonSix);
			buttons.Add(ButtonSeven);
			buttons.Add(ButtonEight);
			buttons.Add(ButtonNine);
			
			gameObject.name = "CurrentGame";
		}
		
		void Update()
		{
			
		}
		#endregion

		#region Grid Functions
		
		public void LoadLevel(int level) {
			// The grid and its cells are built only on the first load; later loads reuse them and
			// only reread the board.
			if(sudokuGrid==null) {
				GameObject grid_game = new GameObject();
				grid_game.name = "sudokuGrid";
				sudokuGrid = grid_game.AddComponent<GameGrid>();
				sudokuGrid.myGM = this;
				sudokuGrid.level = levels;
				sudokuGrid.Quad = Quad;
				sudokuGrid.Empty = empty;
				sudokuGrid.Selected = selected;
				sudokuGrid.materials = materials;
				sudokuGrid.button_materials = buttons;
				sudokuGrid.types = num_types;
				sudokuGrid.BuildCubes();
				sudokuGrid.BuildButtons();
			} 
			// The board is read before UpdateGrid so that the repaint shows the new level.
			levels.ReadBoardFromFile(level, difficulty, JSONFile);
			sudokuGrid.UpdateGrid();
		}
		
		private void PrintLevel(List<List<int>> state) {
			foreach(List<int> r in state) {
				string line_result = string.Empty;
				foreach(int i in r) {
					line_result += " " + i.ToString();
				}	
				Debug.Log(line_result);
			}
		}
		
		public void HideAndDisableAll() {
			if(sudokuGrid)
			{
				sudokuGrid.HideAndDisable();
				// Terminate itself calls HideAndDisable, so the grid is hidden twice; both calls
				// need the background created by UpdateGrid.
				sudokuGrid.Terminate();
			}
		}
		
		/// <summary>
		/// Only the Pause state draws anything: a Resume button 100 pixels from the top.
		/// </summary>
		private void OnGUI() {
			int xOffset = 100;
			switch (gameState) {
			case GS.Menu:
				break;
			case GS.GamePlay:
				break;
			case GS.Pause:
				if (GUI.Button(new Rect(0, 0 + xOffset, 100, 50), "Resume")) {
					Resume();
				}
				break;
			}
		}
		#endregion
		
		#region Implment Game Helper Methods
		/// <summary>
		/// Left-pads with zeros to six characters: 42 becomes "000042", and longer numbers are
		/// returned unchanged.
		/// </summary>
		private string PrettyScores(int scores) {
			string sscores = scores.ToString();
			
			int padding = 6 - sscores.Length;
			for(int i = 0; i< padding; i++) {
				sscores = "0"+sscores;
			}
			return sscores;
		}
		
		/// <summary>
		/// Difficulty is set before LoadLevel because ReadBoardFromFile receives it.
		/// </summary>
		public void StartGame(int level, int difficulty) {
			gameState = GS.GamePlay;
			this.difficulty = difficulty;
			LoadLevel(level);
		}
		
		public void GridScore(int s) {
			scores+=s;
		}

		
		public void GridComplete() {
			levels.timer.Stop();
			StartCoroutine("NextLevel");
		}

		/// <summary>
		/// Waits out a pause and a moment to see the solved board, then clears it away.
		/// </summary>
		IEnumerator NextLevel() {
			// Polls every 0.25 seconds, so the board stays up for as long as the game is paused.
			while (gameState == GS.Pause) {
				yield return new WaitForSeconds(0.25f);
			}
			yield return new WaitForSeconds(1f);
			HideAndDisableAll();
		}
		
		/// <summary>
		/// Does nothing unless paused; otherwise restarts the timer and lets the grid accept keys
		/// again.
		/// </summary>
		public void Resume() {
			if(gameState!=GS.Pause)
			{
				return;
			}
			gameState = GS.GamePlay;
			levels.timer.Start();
			sudokuGrid.Resume();
		}
		
		/// <summary>
		/// Does nothing outside GamePlay; it needs sudokuGrid, so a level must have been loaded
		/// first.
		/// </summary>
		public void Pause() {
			if(gameState!=GS.GamePlay)
			{
				return;
			}
			gameState = GS.Pause;
			levels.timer.Stop();
			sudokuGrid.Pause();
		}
		
		public void Restart() {
			
		}
		
		public void Quit() {
			
		}

		
		public void ShiftContentRight() {
			
		}
		
		public void ShiftContentLeft() {
			
		}

		#endregion
	}
}
