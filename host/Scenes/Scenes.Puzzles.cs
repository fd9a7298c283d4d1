// The scene table's part for the puzzle games (see Scenes.cs): each game scene holds GameBaseMenu (or GameBaseMenuJr)
// on the Main Camera beside the game's manager, with the level lists a designer fills in the inspector.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	/// <summary>
	/// Registers each puzzle scene under the name it is loaded by. Every builder starts from
	/// PuzzleCamera, and the menu component is added after the game's manager, on the same camera
	/// object except in Puzzle Slider.
	/// </summary>
	static partial void RegisterPuzzles()
	{
		Scene("BrainBlocksScene", () =>
		{
			GameObject cam = PuzzleCamera();
			// Both cube prefabs are built inactive by PuzzleBlock, and the menu gets 30 easy, 30
			// medium and 32 hard levels.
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
			// Synapse's grid script lives on its own plane, which has a MeshRenderer, and not on
			// the camera.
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
			// The board object is named "GameManager" and tagged "GameController". It carries both
			// the slider's orthographic camera and its manager, so the tiles are seen from this
			// camera and not from the menu's.
			GameObject board = Obj("GameManager", "GameController");
			board.AddComponent<Camera>().orthographic = true;
			board.transform.position = new Vector3(2f, 10f, 0.81f);
			board.transform.eulerAngles = new Vector3(90f, 0f, 0f);   // looking down on the tiles
			// SliderLevels supplies 30 levels, ten for each board size.
			Add<Games.PuzzleSlider.GameManager>(board, m => m.levels = SliderLevels());
		});
		Scene("RalraNexJr", () =>
		{
			GameObject cam = PuzzleCamera();
			Add<Games.RalraNexJr.GameManager>(cam, m =>
			{
				// Six level files by board size, loaded from the RalraNexJr folder. The
				// MainZingRalraNex scene below loads the very same files.
				m.file_5x5 = RalraNexLevels(5); m.file_6x6 = RalraNexLevels(6); m.file_7x7 = RalraNexLevels(7);
				m.file_8x8 = RalraNexLevels(8); m.file_9x9 = RalraNexLevels(9); m.file_12x12 = RalraNexLevels(12);
			});
			// The junior game uses GameBaseMenuJr, whose level type differs from GameBaseMenu's,
			// so PuzzleJrLevels fills it instead of PuzzleLevels.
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
		// The builder here is the HoneycombScene method itself rather than a lambda.
		Scene("HoneycombHex", HoneycombScene);
		Scene("Sudoku-Unity", () =>
		{
			GameObject cam = PuzzleCamera();
			// Sudoku's levels come from the TextAsset at Resources/Sudoku/SudokuLevels.
			Add<Games.Sudoku.GameManager>(cam, m => { m.Quad = PuzzleBlock("Quad"); m.JSONFile = Resources.Load<TextAsset>("Sudoku/SudokuLevels"); });
			Add<GameBaseMenu>(cam, g => PuzzleLevels(g, GameBaseMenu.GameTitles.Sudoku, "Sudoku", 10, 10, 10));
		});
	}

	/// <summary>Honeycomb Hex: hexagons of radius 5 in columns 1.5 radii apart (x = 7.5 col, y = 4.33 row, odd columns on odd
	/// rows) on a floor, between two walls of boundary hexagons; the camera, the score canvases, the line indicators, one
	/// inventory slot (the bomb, at the menu's price) and the prefabs of Resources/HoneycombHex.</summary>
	static void HoneycombScene()
	{
		// The hexagon radius shared by the floor, the top boundary, the manager's collider
		// settings and both walls.
		const float radius = 5f;
		GameObject cam = PuzzleCamera();
		Camera camera = cam.GetComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of 70 shows 140 units of height. Centred at y = 50, the view spans
		// y = -20 to 120.
		camera.orthographicSize = 70f;
		cam.transform.position = new Vector3(38f, 50f, -10f);
		Add<Games.HoneycombHex.TouchScript>(cam);
		GameObject floor = Obj("World");
		floor.AddComponent<BoxCollider2D>().size = new Vector2(200f, 10f);
		// The collider is 10 tall, so with radius 5 its centre sits at -5 - 4.33 = -9.33 and its
		// top edge at -4.33. That is half a hexagon's height below y = 0, so a row-0 hexagon rests
		// on it.
		floor.transform.position = new Vector3(38f, -5f - radius * Mathf.Sqrt(3f) / 2f, 0f);
		// Only a position is set: 24 × 4.33 ≈ 103.9.
		Obj("TopBoundary").transform.position = new Vector3(38f, 24f * radius * Mathf.Sqrt(3f) / 2f, 0f);

		GameObject world = Obj("WorldCanvas");
		GameObject over = Obj("GameOverCanvas");
		// Makes a child object under parent with a UI Text and returns the Text.
		System.Func<string, GameObject, UnityEngine.UI.Text> text = (name, parent) => Obj(name, null, parent).AddComponent<UnityEngine.UI.Text>();
		// The four world-canvas texts are made here without being stored. Only the two game-over
		// texts are handed to the manager.
		foreach (string name in new[] { "TotalScore", "TotalScoreShadow", "CurrentScore", "CurrentMultiplier" }) text(name, world);
		UnityEngine.UI.Text overText = text("GameOverText", over), overScore = text("GameOverScore", over);

		GameObject slot = Obj("BombSlot");
		slot.transform.position = new Vector3(110f, 60f, 0f);
		slot.AddComponent<SpriteRenderer>();
		text("NumberOfItemsText", slot);
		text("PriceText", slot);
		Obj("ShaderQuad", null, slot).AddComponent<UnityEngine.UI.RawImage>();
		UnityEngine.UI.Button plus = Obj("PlusButton", null, slot).AddComponent<UnityEngine.UI.Button>();
		var inventorySlot = Add<Games.HoneycombHex.InventorySlot>(slot, s =>
		{
			s.type = Games.HoneycombHex.GameManager.SmartBombType.Dynamite;
			s.unlocked = true; s.price = 8; s.maxItems = 9; s.disableDuration = 1f;
		});
		// The listener is added after Add returns because it needs the created slot instance.
		plus.onClick.AddListener(inventorySlot.Buy);

		var indicators = new GameObject[5];
		// Five indicators, matching the five colours in colorOptions and the five sprites added to
		// each list below.
		for (int i = 0; i < 5; i++) (indicators[i] = Obj("Indicator" + i)).AddComponent<SpriteRenderer>();
		var manager = Add<Games.HoneycombHex.GameManager>(cam, m =>
		{
			m.levelsFile = Resources.Load<TextAsset>("CrystalCrushLevels");
			m.colorOptions = new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta };
			m.longestHexagonRadius = radius;
			m.cColliderA = radius; m.cColliderThreshold = 0.98f;
			m.cSnapTreshold = 1f; m.cVelocityTreshold = 5f; m.cMinMagnitude = 1f; m.cGravityMagnitude = 9.81f;
			m.crystalPrefab = Resources.Load<GameObject>("HoneycombHex/Crystal");
			m.localScorePrefab = Resources.Load<GameObject>("HoneycombHex/LocalScore");
			m.scoreToBeAddedPrefab = Resources.Load<GameObject>("HoneycombHex/ScoreToBeAdded");
			m.smartBombPrefab = Resources.Load<GameObject>("HoneycombHex/SmartBomb");
			m.timerPrefab = Resources.Load<GameObject>("HoneycombHex/Timer");
			m.indicators = indicators;
			m.inventory = new[] { inventorySlot };
			// Each sprite list receives five blank 1x1 sprites, one per colour. The lists are
			// added to, so the manager must already hold them.
			for (int i = 0; i < 5; i++) { m.hexSprites.Add(BlankSprite()); m.smartBombSprites.Add(BlankSprite()); }
			// The Canvas components go onto the objects whose Text children were made above.
			m.worldCanvas = world.AddComponent<Canvas>();
			m.gameOverCanvas = over.AddComponent<Canvas>();
			m.gameOverText = overText; m.gameOverScoreText = overScore;
		});
		// The walls are built after the manager exists, and the manager keeps each wall's top
		// hexagon. Column -1 is at x = -7.5 and column 11 at x = 82.5, which is centred on 37.5.
		manager.leftTop = HoneycombWall(-1, radius);
		manager.rightTop = HoneycombWall(11, radius);
		// Unlike the other games, only thisGame is set: no title and no level lists.
		Add<GameBaseMenu>(cam, g => g.thisGame = GameBaseMenu.GameTitles.HoneycombHex);
	}

	/// <summary>
	/// A new 1x1 texture wrapped in a full-rect sprite pivoted at its centre.
	/// </summary>
	static Sprite BlankSprite() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); }

	/// <summary>A wall of 14 boundary hexagons in a column (rows -3 to 23), each linked to the one below it and the lowest to
	/// the top one, as a new line moves the top one to the bottom; returns the top one.</summary>
	static GameObject HoneycombWall(int column, float radius)
	{
		// Half a hexagon's flat-to-flat height. With radius 5 this is 4.33, so rows step by 8.66.
		float s = radius * Mathf.Sqrt(3f) / 2f;
		var points = new Vector2[6];
		// Six corners at 60-degree steps starting on +x, which gives a flat-topped hexagon, each
		// at 0.98 of radius.
		for (int i = 0; i < 6; i++) points[i] = new Vector2(Mathf.Cos(i * Mathf.PI / 3f), Mathf.Sin(i * Mathf.PI / 3f)) * radius * 0.98f;
		var wall = new Games.HoneycombHex.Crystal[14];
		for (int i = 0; i < 14; i++)
		{
			// Named "Boundary" and tagged "Player".
			GameObject hex = Obj("Boundary", "Player");
			// y = (2i - 3)s, so i = 0 gives -3s ≈ -13 and i = 13 gives 23s ≈ 99.6.
			hex.transform.position = new Vector3(column * 1.5f * radius, (2 * i - 3) * s, 0f);
			Obj("SpriteChild", null, hex).AddComponent<SpriteRenderer>();
			// Kinematic, so physics never moves the hexagons, but they still take part in
			// collisions.
			hex.AddComponent<Rigidbody2D>().isKinematic = true;
			hex.AddComponent<PolygonCollider2D>().points = points;
			wall[i] = Add<Games.HoneycombHex.Crystal>(hex, c => c.boundaryType = 1);
		}
		// Each hexagon's neighbours[1] is the one below it, wrapping around: i = 0 takes (0 + 13)
		// % 14 = 13. The neighbours array must already exist on Crystal.
		for (int i = 0; i < 14; i++) wall[i].neighbours[1] = wall[(i + 13) % 14];
		// wall[13] is the highest hexagon, at y = 23s.
		return wall[13].gameObject;
	}

	/// <summary>
	/// For example, size 7 loads "RalraNexJr/JSON/levels_grid_7x7".
	/// </summary>
	static TextAsset RalraNexLevels(int size) { return Resources.Load<TextAsset>("RalraNexJr/JSON/levels_grid_" + size + "x" + size); }

	/// <summary>Ten levels a difficulty: easy on the 3x3 board, medium 4x4, hard 5x5; difficultyLevel is the shuffle's steps.</summary>
	static List<Games.PuzzleSlider.GameManager.Level> SliderLevels()
	{
		var levels = new List<Games.PuzzleSlider.GameManager.Level>();
		// d from 0 to 2 is cast to both the Board and the Difficulty enums. difficultyLevel runs
		// from 6 (d = 0, i = 1) to 24 (d = 0, i = 10) and up to 64 (d = 2, i = 10). Each level
		// gets a blank 1x1 picture.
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
		// The camera object also carries an AudioSource, and the games' scripts are added to it.
		cam.AddComponent<AudioSource>();
		return cam;
	}

	/// <summary>A block prefab: a unit cube that a tap can hit.</summary>
	static GameObject PuzzleBlock(string name)
	{
		// Kept inactive, so the template itself is never drawn or clicked in the scene.
		GameObject cube = Inactive(Obj(name));
		cube.AddComponent<BoxCollider>();
		cube.AddComponent<MeshRenderer>();
		return cube;
	}

	/// <summary>
	/// Sets the menu's game and title, then three lists numbered from 1 to each count.
	/// </summary>
	static void PuzzleLevels(GameBaseMenu g, GameBaseMenu.GameTitles game, string title, int easy, int medium, int hard)
	{
		g.thisGame = game;
		g.gameTitle = title;
		g.gameLevelsEasy = PuzzleLevelList(easy);
		g.gameLevelsMedium = PuzzleLevelList(medium);
		g.gameLevelsHard = PuzzleLevelList(hard);
	}

	/// <summary>
	/// Levels are numbered from 1 to count. A count of 0 gives an empty list.
	/// </summary>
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
