// The scene table's part for the puzzle games (see Scenes.cs): each game scene holds GameBaseMenu (or GameBaseMenuJr)
// on the Main Camera beside the game's manager, with the level lists a designer fills in the inspector.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterPuzzles()
	{
		Scene("BrainBlocksScene", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.BrainBlocks.GameManager>(cam, m => { m.CubeCorrect = PuzzleBlock("CubeCorrect"); m.CubeIncorrect = PuzzleBlock("CubeIncorrect"); });
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.BrainBlocks, "Brain Blocks", 30, 30, 32));
		});
		Scene("BP-Unity", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.BlockPairs.GameManager>(cam);
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.BlockPairs, "Block Pairs", 11, 11, 11));
		});
		Scene("Synapse", () =>
		{
			GameObject cam = PuzzleCamera();
			GameObject plane = Obj("Plane");
			plane.AddComponent<MeshRenderer>();
			Add<Games.Synapse.gridScript>(plane);
			Add<Games.Synapse.controllerScript>(cam, c => c.quad = PuzzleBlock("Quad"));
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.Synapse, "Synapse", 10, 10, 10));
		});
		Scene("PuzzleSlider", () =>
		{
			GameObject cam = PuzzleCamera();
			cam.GetComponent<Camera>().cullingMask = 0;   // draws the menu; the board has its own camera
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.PuzzleSlider, "Puzzle Slider", 10, 10, 10));
			GameObject board = Obj("GameManager", "GameController");
			board.AddComponent<Camera>().orthographic = true;
			board.transform.position = new Vector3(2f, 10f, 0.81f);
			board.transform.eulerAngles = new Vector3(90f, 0f, 0f);   // looking down on the tiles
			Add<Games.PuzzleSlider.GameManager>(board, m => m.levels = SliderLevels());
		});
		Scene("RalraNexJr", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.RalraNexJr.GameManager>(cam, m =>
			{
				m.file_5x5 = RalraNexLevels(5); m.file_6x6 = RalraNexLevels(6); m.file_7x7 = RalraNexLevels(7);
				m.file_8x8 = RalraNexLevels(8); m.file_9x9 = RalraNexLevels(9); m.file_12x12 = RalraNexLevels(12);
			});
			Add<GameBaseMenuJr>(cam, g =>
			{
				g.thisGame = GameBaseMenuJr.GameTitles.RalraNexJr;
				g.gameTitle = "RalraNex";
				g.gameLevelsEasy = PuzzleJrLevels(30);
				g.gameLevelsMedium = PuzzleJrLevels(30);
				g.gameLevelsHard = PuzzleJrLevels(30);
			});
		});
		Scene("MainZingRalraNex", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.RalraNex.GameManager>(cam, m =>
			{
				m.file_5x5 = RalraNexLevels(5); m.file_6x6 = RalraNexLevels(6); m.file_7x7 = RalraNexLevels(7);
				m.file_8x8 = RalraNexLevels(8); m.file_9x9 = RalraNexLevels(9); m.file_12x12 = RalraNexLevels(12);
			});
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.RalraNex, "RalraNex", 30, 30, 30));
		});
		Scene("Sudoku-Unity", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.Sudoku.GameManager>(cam, m => { m.Quad = PuzzleBlock("Quad"); m.JSONFile = Resources.Load<TextAsset>("Sudoku/SudokuLevels"); });
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.Sudoku, "Sudoku", 10, 10, 10));
		});
	}

	static TextAsset RalraNexLevels(int size) { return Resources.Load<TextAsset>("RalraNexJr/JSON/levels_grid_" + size + "x" + size); }

	/// <summary>Ten levels a difficulty: easy on the 3x3 board, medium 4x4, hard 5x5; difficultyLevel is the shuffle's steps.</summary>
	static List<Games.PuzzleSlider.GameManager.Level> SliderLevels()
	{
		var levels = new List<Games.PuzzleSlider.GameManager.Level>();
		for (int d = 0; d < 3; d++)
			for (int i = 1; i <= 10; i++)
				levels.Add(new Games.PuzzleSlider.GameManager.Level { levelNumber = i, pic = new Texture2D(1, 1), board = (Games.PuzzleSlider.GameManager.Board)d,
					difficulty = (Games.PuzzleSlider.GameManager.Level.Difficulty)d, difficultyLevel = 20 * d + 2 * i + 4 });
		return levels;
	}

	static GameObject PuzzleCamera()
	{
		GameObject cam = MainCamera();
		cam.transform.position = new Vector3(0, 0, -10);   // looking at the board's centre
		cam.AddComponent<AudioSource>();
		return cam;
	}

	/// <summary>A block prefab: a unit cube that a tap can hit.</summary>
	static GameObject PuzzleBlock(string name)
	{
		GameObject cube = Inactive(Obj(name));
		cube.AddComponent<BoxCollider>();
		cube.AddComponent<MeshRenderer>();
		return cube;
	}

	static void PuzzleLevels(GameBaseMenu g, GameBaseMenu.GameTitles game, string title, int easy, int medium, int hard)
	{
		g.thisGame = game;
		g.gameTitle = title;
		g.gameLevelsEasy = PuzzleLevelList(easy);
		g.gameLevelsMedium = PuzzleLevelList(medium);
		g.gameLevelsHard = PuzzleLevelList(hard);
	}

	static List<GameBaseMenuJr.Level> PuzzleJrLevels(int count)
	{
		var list = new List<GameBaseMenuJr.Level>();
		for (int i = 1; i <= count; i++) list.Add(new GameBaseMenuJr.Level { numberOfLevel = i });
		return list;
	}

	static List<GameBaseMenu.Level> PuzzleLevelList(int count)
	{
		var list = new List<GameBaseMenu.Level>();
		for (int i = 1; i <= count; i++) list.Add(new GameBaseMenu.Level { numberOfLevel = i });
		return list;
	}
}
