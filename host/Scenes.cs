// The scene table: scene name -> the objects it holds (scenes are not written; this is what the scripts need of them).
// Every scene has a "Main Camera" tagged MainCamera; the splash scene has the "MCP" object.
using System;
using UnityEngine;
using static SceneKit;

public static class Scenes
{
	static void Scene(string name, Action build) { StandIn.RegisterScene(name, () => { build(); Wake(); }); }

	public static void Register()
	{
		// Nothing in the app loads the maze: it runs from this scene under its own name.
		Scene("MazeGame", () => { MainCamera(); Add<Maze_Game.MazeGame>(Obj("Maze")); });
	}
}
