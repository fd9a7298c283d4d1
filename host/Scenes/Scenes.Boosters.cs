// The scene table's part for the booster and other games (see Scenes.cs).
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;
using SS = Games.ShapeSeeker.GameManager;

public static partial class Scenes
{
	static partial void RegisterBoosters()
	{
		Scene("DanceFever", () =>
		{
			GameObject chuck = Obj("Chuck"), gwyn = Obj("Gwyn");
			chuck.AddComponent<Animator>(); gwyn.AddComponent<Animator>();
			Booster<DanceFever>("Dance Fever", null, g => { g.chuckObject = chuck; g.gwynObject = gwyn; });
		});
		Scene("CheekyTotemsDrop", () => Booster<CheekyTotemsDrop>("Cheeky Totems"));
		Scene("Stroop Firing", () =>
		{
			GameObject pause = Obj("PauseButton"), start = Obj("StartButton"), reset = Obj("ResetButton"), tut = Obj("TutorialButton");
			foreach (GameObject b in new[] { pause, start, reset, tut }) b.AddComponent<ColourButton>();
			GameObject spawn = Obj("WordSpawn");
			spawn.transform.position = new Vector3(0, 6, 0);
			Obj("PlayerPlane").transform.position = new Vector3(0, -4, 0);
			Add<StroopWordFactory>(spawn);
			GameObject final = Obj("FinalScore");
			Booster<StroopFiring>("Stroop Firing", "Paint Splat", g =>
			{
				g.gameCamera = g.GetComponent<Camera>();
				g.pauseButton = pause; g.startButton = start; g.resetButton = reset; g.tutorialButton = tut;
				g.spawnObject = spawn; g.playerObject = Obj("Player"); g.textFinalScore = final.AddComponent<UnityEngine.UI.Text>();
			});
		});
		Scene("CorrectCatch", () =>
		{
			foreach (string name in new[] { "WhiteBall", "RedBall" })
			{
				GameObject ball = Obj(name);
				ball.AddComponent<MeshRenderer>(); ball.AddComponent<SphereCollider>();
				Add<Games.CorrectCatch.Ball>(ball, b => b.isWhite = name == "WhiteBall");
			}
			Obj("DemoCamera").AddComponent<Camera>().transform.position = new Vector3(0, 1, -10); // where the main camera looks
			Add<Games.CorrectCatch.TutorialCorrectCatch>(Obj("GameManager"), UiPrefabs);
			Booster<Games.CorrectCatch.GameManager>("Correct Catch", null, null, true);
		});
		Scene("Wet Neighbour", () =>
		{
			Obj("DemoCamera").AddComponent<Camera>();
			Booster<GameManager>("Wet Neighbour", "Water Fight");
		});
		// These two games have no Enable: they run from the scene's start, under the booster host's screens.
		Scene("Treasure Hunter", () => Booster<Games.TreasureHunter.GameManager>("Treasure Hunter", null, null, true));
		Scene("TravelTalk", () =>
		{
			GameObject car = Obj("Car", null, Inactive(Obj("Prefabs")));
			Add<Car>(car);
			Booster<Games.TravelTalk.GameManager>("Travel Talk", null, g =>
			{
				g.menuBackground = Obj("MenuBackground"); g.menuTitle = Obj("MenuTitle"); g.carPrefab = car;
				GameObject[] answers = new GameObject[4];
				for (int i = 0; i < 4; i++) { answers[i] = Obj("Answer" + (i + 1)); answers[i].AddComponent<RectTransform>(); }
				g.answer1 = answers[0]; g.answer2 = answers[1]; g.answer3 = answers[2]; g.answer4 = answers[3];
			}, true);
		});

		// Nothing in the app loads the maze: it runs from this scene under its own name.
		Scene("MazeGame", () => { MainCamera(); Add<Maze_Game.MazeGame>(Obj("Maze")); });
		// Nor Shape Seeker: one level of five trials, a blue circle facing up or down among yellow distractors.
		Scene("ShapeSeeker", () =>
		{
			GameObject quad = Obj("ShapeQuad", null, Inactive(Obj("Prefabs")));
			quad.AddComponent<SpriteRenderer>(); quad.AddComponent<CircleCollider2D>(); quad.AddComponent<Rigidbody2D>();
			Add<Games.ShapeSeeker.Element>(quad);
			Add<SS>(MainCamera(), g =>
			{
				g.shapeQuad = quad; g.backgroundPlane = Obj("Background");
				g.buttonRect = new Rect(20, 20, 150, 80); g.elementDiameter = 8; g.movSpeed = 10; g.rotSpeed = 90;
				var shapes = new List<SS.ElementType>
				{
					new SS.ElementType { shape = SS.CircleShape.blueCircle, rotDir = SS.ElementType.RotDirs.dirUpDown, moving = SS.ElementType.Moving.movingNo, minCopies = 1, maxCopies = 1 },
					new SS.ElementType { shape = SS.CircleShape.yellowCircle, rotDir = SS.ElementType.RotDirs.dirUpDown, moving = SS.ElementType.Moving.movingNo, minCopies = 3, maxCopies = 3 },
				};
				var trial = new SS.Trial { correctShape = SS.CircleShape.blueCircle, elementTypes = shapes };
				var level = new SS.Level { number = 1, numberOfTrials = 5, trials = new List<SS.Trial> { trial } };
				g.blocks.Add(new SS.Block { visible = true, levels = new List<SS.Level> { level } });
			});
		});
	}

	/// <summary>A booster scene: GameTutorial_Screen and the game (disabled until Play) on the Main Camera.
	/// The database title is the one the boosters' feedback screen reads the scores under. A game whose Enable does not
	/// enable it (or that has none) is left enabled from the start.</summary>
	static T Booster<T>(string title, string databaseTitle = null, System.Action<T> setup = null, bool startEnabled = false) where T : Component
	{
		GameObject cam = MainCamera();
		AvatarCamera(); // the coach of the tutorials
		T game = Add<T>(cam, g => { UiPrefabs(g); setup?.Invoke(g); });
		((Behaviour)(Component)game).enabled = startEnabled;
		Add<GameTutorial_Screen>(cam, s =>
		{
			s.gameTitle = title; s.gameTitleInHighscoreDatabase = databaseTitle ?? ""; s.gameScript = game;
			s.helpText = "Help text " + title; // the help's text is not among the sources: a placeholder
			s.brainSkillsUsed = BoosterSkills.GetValueOrDefault(databaseTitle ?? title);
		});
		return game;
	}

	/// <summary>The skill areas of the boosters, as the boosters' feedback screen (ZingBoostersFeedback) files their scores;
	/// Treasure Hunter and Travel Talk post no score and are filed nowhere.</summary>
	static readonly Dictionary<string, GameTutorial_Screen.BrainSkillAreas[]> BoosterSkills = new Dictionary<string, GameTutorial_Screen.BrainSkillAreas[]>
	{
		["Dance Fever"] = new[] { GameTutorial_Screen.BrainSkillAreas.Mental_Processing },
		["Cheeky Totems"] = new[] { GameTutorial_Screen.BrainSkillAreas.Working_Memory },
		["Water Fight"] = new[] { GameTutorial_Screen.BrainSkillAreas.Reaction, GameTutorial_Screen.BrainSkillAreas.Visual },
		["Paint Splat"] = new[] { GameTutorial_Screen.BrainSkillAreas.Visual },
		["Correct Catch"] = new[] { GameTutorial_Screen.BrainSkillAreas.Reaction },
	};

	/// <summary>The canvas and event-system prefabs that a MenuScreen making UI objects (MakeCanvas) instantiates.</summary>
	static void UiPrefabs(Component c)
	{
		if (c is MenuScreen m) { m.canvas = Resources.Load<GameObject>("Prefabs/Canvas"); m.eventSystem = Resources.Load<GameObject>("Prefabs/EventSystem"); }
	}
}
