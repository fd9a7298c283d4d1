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
			Add<Games.BrainBlocks.GameManager>(cam, m => { m.CubeCorrect = Cube("CubeCorrect"); m.CubeIncorrect = Cube("CubeIncorrect"); });
			Add<GameBaseMenu>(cam, g => Levels(g, GameBaseMenu.GameTitles.BrainBlocks, "Brain Blocks", 30, 30, 32));
		});
	}

	static GameObject PuzzleCamera()
	{
		GameObject cam = MainCamera();
		cam.AddComponent<AudioSource>();
		return cam;
	}

	/// <summary>A block prefab: a unit cube that a tap can hit.</summary>
	static GameObject Cube(string name)
	{
		GameObject cube = Inactive(Obj(name));
		cube.AddComponent<BoxCollider>();
		cube.AddComponent<MeshRenderer>();
		return cube;
	}

	static void Levels(GameBaseMenu g, GameBaseMenu.GameTitles game, string title, int easy, int medium, int hard)
	{
		g.thisGame = game;
		g.gameTitle = title;
		g.gameLevelsEasy = LevelList(easy);
		g.gameLevelsMedium = LevelList(medium);
		g.gameLevelsHard = LevelList(hard);
	}

	static List<GameBaseMenu.Level> LevelList(int count)
	{
		var list = new List<GameBaseMenu.Level>();
		for (int i = 1; i <= count; i++) list.Add(new GameBaseMenu.Level { numberOfLevel = i });
		return list;
	}
}
