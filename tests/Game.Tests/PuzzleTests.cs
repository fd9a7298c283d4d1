/*
 * Drives each puzzle game through the app: each test logs in on the game's scene, starts level one
 * by clicking menu controls, plays by tapping or dragging at the screen points the camera gives
 * for game objects, and checks the result. Tap, DragLine and DragHexes turn world positions into
 * screen commands with y counted from the top. Solve and SliderSolution work out answers off
 * screen. AssertSaved and Call wait on MCP.isTransmitting before reading the save in MCP.userInfo
 * or the text ServerStandIn holds for a user.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, which these need because they
	/// share MCP's static fields and the loaded scene.
	/// </summary>
	[Collection("app")]
	public class PuzzleTests
	{
		/// <summary>Taps the screen where the camera sees the object.</summary>
		static void Tap(Play play, Component c, Camera camera = null)
		{
			// WorldToScreenPoint gives pixels counted from the bottom left; Camera.main is used
			// unless a camera is passed, as the slider board passes its own.
			Vector3 p = (camera ?? Camera.main).WorldToScreenPoint(c.transform.position);
			// The y is flipped because the tap command counts from the top, and the invariant
			// culture keeps a '.' as the decimal mark on any machine; "0.#" rounds to one place,
			// so 512.36 is sent as 512.4.
			play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0:0.#} {1:0.#}", p.x, UnityEngine.Screen.height - p.y));
		}

		/// <summary>The level's result as the menu saved it and as the server stand-in holds it.</summary>
		static void AssertSaved(Play play, string shown, string user, string game, string title, string difficulty, int level, int score)
		{
			// The screen text is the failure message, so a failing check prints what was drawn.
			Assert.True(play.Shows(shown), play.Screen);
			// Waits for the save upload to finish; reading the server dump earlier could miss the
			// score.
			play.Until(() => !MCP.isTransmitting);
			// The game's save is picked by gameName, then the level by both its number and its
			// difficulty.
			MCP.GameLevel saved = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(s => s.gameName == game).gameLevels.Find(l => l.levelNumber == level && l.difficulty == difficulty);
			Assert.Equal(score, saved.score);
			// The dump is JSON text, checked by substring: the display title (such as "Brain
			// Blocks") and the internal game name (such as "BrainBlocks") can differ.
			string dump = ServerStandIn.Dump(user);
			Assert.Contains("\"game\":\"" + title + "\"", dump);
			Assert.Contains("\"score\":" + score, dump);
			Assert.Contains(game, ServerStandIn.Profile(user)["gameSavesJSON"]);
		}

		static Games.BrainBlocks.GameBlock[] ClickableBrainBlocks()
		{
			// Re-queried on every call, so waits can poll it as blocks become clickable or stop
			// being so.
			return Object.FindObjectsOfType<Games.BrainBlocks.GameBlock>().Where(b => b.can_click).ToArray();
		}

		[Fact]
		public void BrainBlocksLevelOneWithOneWrongBlockScoresFifty()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "BrainBlocksScene"))
			{
				play.Do("frames 2", "click #1722 1");
				play.Until(() => ClickableBrainBlocks().Any());
				// One type-1 block is tapped; the right ones are type 0, so this is the single
				// wrong choice.
				Tap(play, ClickableBrainBlocks().First(b => b.blockType == 1));
				// Waiting first for no clickable block makes the next wait see the level's blocks
				// come back, instead of passing at once on the old ones.
				play.Until(() => !ClickableBrainBlocks().Any());
				play.Until(() => ClickableBrainBlocks().Any());   // the level again, after the answer was shown
				// Every type-0 block is tapped, which answers the repeated level with no mistake.
				foreach (var b in ClickableBrainBlocks().Where(b => b.blockType == 0)) Tap(play, b);
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 50", "demo", "BrainBlocks", "Brain Blocks", "Easy", 1, 50);
			}
		}

		[Fact]
		public void BlockPairsLevelOneWithTwoMismatchesScoresEightyThree()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "BP-Unity"))
			{
				play.Do("frames 2", "click #1722 1");
				play.Until(() => Object.FindObjectsOfType<Games.BlockPairs.GameBlock>().Any(b => b.can_click));
				// Only active blocks count; the level has two pairs, so four are expected.
				var blocks = Object.FindObjectsOfType<Games.BlockPairs.GameBlock>().Where(b => b.gameObject.activeSelf).ToList();
				Assert.Equal(4, blocks.Count);
				// The blocks are split by comparing their cube_type with the first block's, giving
				// the two pairs a and other.
				var a = blocks.Where(b => b.cube_type == blocks[0].cube_type).ToList();
				var other = blocks.Where(b => b.cube_type != blocks[0].cube_type).ToList();
				// Four tries: a[0] with other[0] twice (two mismatches), then each true pair, so
				// two of four tries are wrong and the level scores 83.
				foreach (var pair in new[] { new[] { a[0], other[0] }, new[] { a[0], other[0] }, new[] { a[0], a[1] }, new[] { other[0], other[1] } })
				{
					Tap(play, pair[0]);
					play.Do("frames 15");
					Tap(play, pair[1]);
					play.Do("wait 2");
				}
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 83", "demo", "BlockPairs", "Block Pairs", "Easy", 1, 83);
			}
		}

		/// <summary>Fills the empty cells of a board by backtracking.</summary>
		static bool Solve(int[,] b)
		{
			// Cells are scanned row by row (i = 40 is y = 4, x = 4); each call handles only the
			// first empty cell and leaves the rest to the recursion.
			for (int i = 0; i < 81; i++)
			{
				int y = i / 9, x = i % 9;
				if (b[y, x] != 0) continue;
				for (int d = 1; d <= 9; d++)
				{
					bool free = true;
					for (int j = 0; j < 9 && free; j++)
						free = b[y, j] != d && b[j, x] != d && b[y / 3 * 3 + j / 3, x / 3 * 3 + j % 3] != d;
					if (!free) continue;
					b[y, x] = d;
					// A true return leaves the digits in b, so the caller reads the answer from
					// the array it passed.
					if (Solve(b)) return true;
				}
				// No digit fits here: the cell is reset to 0 and false makes the caller try its
				// next digit.
				b[y, x] = 0;
				return false;
			}
			// No empty cell is left, so the board is solved; a full board returns true at once.
			return true;
		}

		[Fact]
		public void SudokuSolvedWithOneCorrectionScoresNinetyFive()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "Sudoku-Unity"))
			{
				play.Do("frames 2", "click #1722 1");
				play.Until(() => GameObject.Find("sudokuGrid") != null);
				// Empty cells are taken before any input, so the list stays fixed while digits are
				// entered.
				var cells = Object.FindObjectsOfType<Games.Sudoku.GameBlock>().Where(c => c.num_type == Games.Sudoku.NumType.NUM_ZERO).ToList();
				var board = new int[9, 9];
				string given = "003008040504106798089542000410080920008905401052400307001000050000010603637009200";
				// The given board is read row by row, with '0' for an empty cell; subtracting '0'
				// turns each char into its digit.
				for (int i = 0; i < 81; i++) board[i / 9, i % 9] = given[i] - '0';
				Assert.True(Solve(board));
				var first = cells[0];
				Tap(play, first);
				// button_k enters the digit k + 1, so button d % 9 is always wrong for answer d:
				// for 5 it taps button_5 (a 6) where button_4 is right, and for 9 it taps
				// button_0.
				Tap(play, GameObject.Find("button_" + (board[first.grid_y, first.grid_x] % 9)).transform);
				// The loop includes the first cell again, overwriting its wrong digit: the one
				// correction that costs 5 points.
				foreach (var cell in cells)
				{
					Tap(play, cell);
					Tap(play, GameObject.Find("button_" + (board[cell.grid_y, cell.grid_x] - 1)).transform);
				}
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 95", "demo", "Sudoku", "Sudoku", "Easy", 1, 95);
			}
		}

		[Fact]
		public void SynapseLevelOneWithOneWastedMoveScoresNinetyFive()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "Synapse"))
			{
				play.Do("frames 2", "click #1722 1");
				var controller = Object.FindObjectOfType<Games.Synapse.controllerScript>();
				play.Until(() => controller.gameInitialized);
				foreach (string key in new[] { "RightArrow", "UpArrow", "LeftArrow", "DownArrow", "LeftArrow" })
				{
					play.Do("key " + key, "frames 2");
					// Waits until neuronMovement is back to zero before sending the next key.
					play.Until(() => controller.neuronMovement == Vector2.zero);
				}
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 95", "demo", "Synapse", "Synapse", "Easy", 1, 95);
			}
		}

		/// <summary>Drags through the blocks of the given cells (x, y), one frame a cell.</summary>
		static void DragLine<T>(System.Collections.Generic.List<T> blocks, System.Func<T, int> gx, System.Func<T, int> gy, params int[] cells) where T : Component
		{
			// cells holds x, y pairs, so 4, 4, 3, 4 gives two points; an odd last value is
			// ignored.
			var points = new Vector2[cells.Length / 2];
			for (int i = 0; i < points.Length; i++)
			{
				// Each point is the block whose grid_x and grid_y match the pair; First throws if
				// no block does.
				Vector3 p = Camera.main.WorldToScreenPoint(blocks.First(b => gx(b) == cells[2 * i] && gy(b) == cells[2 * i + 1]).transform.position);
				points[i] = new Vector2(p.x, UnityEngine.Screen.height - p.y);
			}
			// The whole path goes to StandIn.Drag in one call, one frame a cell.
			StandIn.Drag(points);
		}

		[Fact]
		public void RalraNexLevelOneWithTwoBrokenLinesScoresSixty()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "MainZingRalraNex"))
			{
				play.Do("frames 2", "click #1722 1", "wait 2");
				// Blocks are found through their colliders, taking only those carrying a RalraNex
				// GameBlock.
				var blocks = Object.FindObjectsOfType<Collider>().Select(c => c.GetComponent<Games.RalraNex.GameBlock>()).Where(b => b != null).ToList();
				System.Func<Games.RalraNex.GameBlock, int> x = b => b.grid_x, y = b => b.grid_y;
				DragLine(blocks, x, y, 4, 4, 3, 4, 2, 4, 2, 3);
				DragLine(blocks, x, y, 2, 3, 2, 4);   // from a source while a line is held: both cleared, a fail
				DragLine(blocks, x, y, 4, 4, 3, 4, 2, 4, 2, 3);   // the same again over the unfinished line: a second fail
				// With the first drag, these three lay the same four lines that the junior test in
				// StoreTests drags with no fail for 100; the two fails here bring it to 60.
				DragLine(blocks, x, y, 1, 3, 1, 4, 0, 4, 0, 3, 0, 2, 1, 2, 1, 1, 0, 1, 0, 0);
				DragLine(blocks, x, y, 1, 0, 2, 0, 2, 1, 2, 2, 3, 2, 3, 3, 4, 3, 4, 2);
				DragLine(blocks, x, y, 4, 1, 4, 0, 3, 0, 3, 1);
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 60", "demo", "RalraNex", "RalraNex", "Easy", 1, 60);
			}
		}

		[Fact]
		public void RalraNexJrLevelOneWithTwoBrokenLinesScoresSixtyForAJunior()
		{
			// The fourth argument logs in as a junior, like the named junior: true in StoreTests.
			using (var play = Play.LoggedIn("junior", "junior123", "RalraNexJr", true))
			{
				// The junior game is started by its new-game and level buttons rather than the
				// control the other games click.
				play.Do("frames 2", "click games_newgame", "frames 2", "click Level 1", "wait 2");
				var blocks = Object.FindObjectsOfType<Collider>().Select(c => c.GetComponent<Games.RalraNexJr.GameBlock>()).Where(b => b != null).ToList();
				System.Func<Games.RalraNexJr.GameBlock, int> x = b => b.grid_x, y = b => b.grid_y;
				DragLine(blocks, x, y, 4, 4, 3, 4, 2, 4, 2, 3);
				DragLine(blocks, x, y, 2, 3, 2, 4);   // from a source of the finished line: it is cleared, a fail
				DragLine(blocks, x, y, 4, 4, 3, 4, 2, 4, 2, 3);   // from the other source while that line is held: a second fail
				DragLine(blocks, x, y, 1, 3, 1, 4, 0, 4, 0, 3, 0, 2, 1, 2, 1, 1, 0, 1, 0, 0);
				DragLine(blocks, x, y, 1, 0, 2, 0, 2, 1, 2, 2, 3, 2, 3, 3, 4, 3, 4, 2);
				DragLine(blocks, x, y, 4, 1, 4, 0, 3, 0, 3, 1);
				// The junior game draws its result as "Your score was ..." instead of the text the
				// other games show.
				play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith("Your score was")));
				// The save goes under RalraNexJr, while the server records the title RalraNex.
				AssertSaved(play, "Your score was 60", "junior", "RalraNexJr", "RalraNex", "Easy", 1, 60);
			}
		}

		/// <summary>Runs an MCP call as the app does and waits for it.</summary>
		static void Call(Play play, System.Collections.IEnumerator call)
		{
			// The coroutine runs on the scene's MCP object, as the app starts its calls; the scene
			// must hold an object named MCP.
			GameObject.Find("MCP").GetComponent<MCP>().StartCoroutine(call);
			play.Until(() => !MCP.isTransmitting);
		}

		[Fact]
		public void MyGamesOpensBrainBlocksWhoseMenuShowsHelpAndHighScoresAndSendsAChallenge()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyGames_Screen_New"))
			{
				// demo asks mentor to be a friend; mentor accepts (MCP's own calls)
				MCP.UserInfo mentor = MCP.userInfo;
				// The password goes as the MD5 sum of itself with MCP.secretKey appended, as the
				// app sends it.
				Call(play, MCP.CheckLogin("demo", MCP.Md5Sum("demo123" + MCP.secretKey)));
				Call(play, MCP.AddFriend("mentor"));
				Call(play, MCP.CheckLogin("mentor", MCP.Md5Sum("mentor123" + MCP.secretKey)));
				MCP.userInfo = mentor;
				Call(play, MCP.GetFriendInfo("demo"));
				Call(play, MCP.AcceptFriend());

				play.Do("frames 2", "click BRAIN BLOCKS");
				play.Until(() => StandIn.CurrentScene == "BrainBlocksScene");
				play.Do("frames 2");
				Assert.True(play.Shows("INSTRUCTIONS"), play.Screen);
				play.Do("click #1722 1");
				play.Until(() => ClickableBrainBlocks().Any());
				// Only type-0 blocks are tapped, with no wrong choice, so the level scores 100.
				foreach (var b in ClickableBrainBlocks().Where(b => b.blockType == 0)) Tap(play, b);
				play.Until(() => play.Shows("#1728 100"));

				play.Do("click #1734", "frames 2");
				play.Do("click #1711", "frames 2", "click Dismiss", "frames 2");
				play.Until(() => !MCP.isTransmitting);
				// The challenge is checked by "#1713" appearing in demo's stored data.
				Assert.Contains("#1713", ServerStandIn.Dump("demo"));

				// the menu's scores are fetched as the game opens: back to the games list and in again
				play.Do("click #1735", "frames 2", "click backArrow");
				play.Until(() => StandIn.CurrentScene == "MyGames_Screen_New");
				play.Do("frames 2", "click BRAIN BLOCKS");
				play.Until(() => StandIn.CurrentScene == "BrainBlocksScene");
				play.Do("frames 2", "click HIGHSCORES");
				// Waits until mentor's name appears in the menu's fetched scores.
				play.Until(() => play.Shows("mentor"));
				play.Do("click View All");
				play.Until(() => StandIn.CurrentScene == "HighScores_Screen");
				play.Do("frames 2");
				Assert.True(play.Shows("Brain Blocks #1743") && play.Shows("mentor") && play.Shows("100"), play.Screen);
			}
		}

		[Fact]
		public void MyGamesSellsHoneycombHexThroughTheStoreAndOpensItsMenu()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyGames_Screen_New"))   // 1000 zingBits; the game costs 1500
			{
				play.Do("frames 2", "swipe 900 430 800 430", "click HONEYCOMB HEX", "frames 2");   // scrolled to group 2
				// With 1000 zingBits the 1500 price is refused on the games list itself.
				Assert.True(play.Shows("You do not have enough ZingBits to purchase the item."), play.Screen);
				play.Do("click OK", "frames 1");
				// Raising the bits only in MCP.userInfo to exactly the price lets the same click
				// open the store.
				MCP.userInfo.zingBits = "1500";
				play.Do("click HONEYCOMB HEX");
				play.Until(() => StandIn.CurrentScene == "ZingStore_Screen");
				play.Do("frames 2");
				Assert.True(play.Shows("#508 1500 #509Honeycomb Hex'?"), play.Screen);
				play.Do("click OK");
				// Waits until the purchase reaches the server and the call has ended.
				play.Until(() => ServerStandIn.Dump("mentor").Contains("Honeycomb Hex") && !MCP.isTransmitting);
				// The 1500 price leaves 1500 - 1500 = 0.
				Assert.Contains("\"zingBits\":\"0\"", ServerStandIn.Dump("mentor"));
				// Reloading the list and scrolling to group 2 again; the game is now owned, so its
				// button opens the game.
				play.Do("scene MyGames_Screen_New", "frames 2", "swipe 900 430 800 430", "click HONEYCOMB HEX");
				play.Until(() => StandIn.CurrentScene == "HoneycombHex");
				play.Do("frames 2");
				Assert.True(play.Shows("Honeycomb Hex") && play.Shows("PLAY"), play.Screen);
			}
		}

		/// <summary>Drags through the given hexagons of the row (numbered by column), one frame each.</summary>
		static void DragHexes(System.Collections.Generic.List<Games.HoneycombHex.Crystal> row, params int[] columns)
		{
			// Each column index picks a hexagon of the row; points are flipped to y from the top
			// like Tap's.
			StandIn.Drag(columns.Select(i => Camera.main.WorldToScreenPoint(row[i].transform.position)).Select(p => new Vector2(p.x, UnityEngine.Screen.height - p.y)).ToArray());
		}

		[Fact]
		public void HoneycombHexClearedInThreeChainsScoresTwoHundredFifty()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "HoneycombHex"))
			{
				play.Do("frames 2", "click PLAY");
				var manager = Object.FindObjectOfType<Games.HoneycombHex.GameManager>();
				play.Until(() => manager.gameReady);
				// Sorting by x makes each list index the column from the left, as DragHexes
				// expects.
				var row = manager.activeCrystals.OrderBy(c => c.transform.position.x).ToList();
				Assert.Equal(11, row.Count);
				DragHexes(row, 10, 9, 8, 7);   // a chain of 4: 100
				DragHexes(row, 6, 5, 4, 3);    // 100
				DragHexes(row, 2, 1, 0);       // 3: 50, and the board is clear
				play.Until(() => manager.gameOver);
				// The three chains give 100 + 100 + 50 = 250.
				Assert.Equal("Final score: 250", GameObject.Find("GameOverScore").GetComponent<UnityEngine.UI.Text>().text);
				play.Until(() => !MCP.isTransmitting);
				string dump = ServerStandIn.Dump("demo");
				Assert.Contains("\"game\":\"Honeycomb Hex\"", dump);
				Assert.True(dump.Contains("\"score\":250"), dump);
			}
		}

		[Fact]
		public void HoneycombHexBombsCostZingBitsAndAreRefusedWhenTheUserCannotPay()
		{
			using (var play = Play.LoggedIn("newtrial", "trial456", "HoneycombHex"))   // 50 zingBits; a bomb costs 8
			{
				play.Do("frames 2", "click PLAY");
				var manager = Object.FindObjectOfType<Games.HoneycombHex.GameManager>();
				play.Until(() => manager.gameReady);
				// Seven tries at 8 bits each would cost 56, more than the 50 held, so only six are
				// paid: 6 × 8 = 48, leaving 2.
				for (int i = 0; i < 7; i++) play.Do("click PlusButton", "wait 1.1");
				play.Until(() => !MCP.isTransmitting);
				Assert.Equal(6, manager.inventory[0].items.Count);
				Assert.Equal("6", GameObject.Find("NumberOfItemsText").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Contains("\"zingBits\":\"2\"", ServerStandIn.Dump("newtrial"));
			}
		}

		/// <summary>The shortest run of taps that puts the 3x3 board back in order (breadth first): each is the cell of the
		/// tile to tap, the cells numbered row by row; a tile belongs at its own number, the empty cell at 8.</summary>
		static System.Collections.Generic.List<int> SliderSolution(int[] board)
		{
			// Maps each board reached to the board it came from and the cell tapped; the start has
			// no parent and cell -1. A board's key is its digits joined, so the solved board is
			// "012345678".
			var from = new System.Collections.Generic.Dictionary<string, (string, int)> { [string.Concat(board)] = (null, -1) };
			var queue = new System.Collections.Generic.Queue<int[]>(new[] { board });
			while (queue.Count > 0)
			{
				int[] b = queue.Dequeue();
				string key = string.Concat(b);
				if (key == "012345678")
				{
					var taps = new System.Collections.Generic.List<int>();
					// Walks parents back to the start; inserting at the front puts the taps in
					// playing order.
					for (; from[key].Item1 != null; key = from[key].Item1) taps.Insert(0, from[key].Item2);
					return taps;
				}
				// The empty cell holds 8.
				int e = System.Array.IndexOf(b, 8);
				// Neighbours of the empty cell: above, below, left unless in column 0, right
				// unless in column 2; for e = 3 that gives 0, 6, -1 and 4.
				foreach (int t in new[] { e - 3, e + 3, e % 3 > 0 ? e - 1 : -1, e % 3 < 2 ? e + 1 : -1 })
				{
					if (t < 0 || t > 8) continue;
					int[] n = (int[])b.Clone();
					// Moving the tapped tile into the empty cell leaves the empty cell where the
					// tile was.
					n[e] = n[t]; n[t] = 8;
					// TryAdd skips boards already seen, so each board is queued once and the first
					// path to reach order is a shortest one.
					if (from.TryAdd(string.Concat(n), (key, t))) queue.Enqueue(n);
				}
			}
			// null means the queue emptied without reaching the ordered board.
			return null;
		}

		[Fact]
		public void PuzzleSliderLevelOneSolvedAfterAMoveThatIsRefused()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "PuzzleSlider"))
			{
				play.Do("frames 2", "click #1722 1");
				var manager = Object.FindObjectOfType<Games.PuzzleSlider.GameManager>();
				play.Until(() => manager.internalState == Games.PuzzleSlider.GameManager.GameStates.playing);
				Camera board = manager.GetComponent<Camera>();
				var tiles = GameObject.FindGameObjectsWithTag("PT").Select(g => g.GetComponent<Games.PuzzleSlider.PuzzleTile>()).ToList();
				// Maps a tile position to its cell: x from 1 to 3 gives columns 0 to 2, z from 2
				// down to 0 gives rows 0 to 2; x = 3, z = 1 is 2 + 3 × 1 = 5.
				System.Func<Vector3, int> cell = p => Mathf.RoundToInt(p.x - 1) + 3 * Mathf.RoundToInt(2 - p.z);
				// A tile more than 1.5 from the empty tile is not next to it, so tapping it must
				// not move anything.
				Tap(play, tiles.First(t => Vector3.Distance(t.transform.position, t.emptyTile.position) > 1.5f), board);
				play.Do("wait 0.5");
				// moves is static on PuzzleTile and still 0, so the refused tap counted no move.
				Assert.Equal(0, Games.PuzzleSlider.PuzzleTile.moves);
				var state = new int[9];
				// Each tile is numbered indexX + 3 × indexY and the empty cell 8, the numbering
				// SliderSolution uses.
				state[cell(tiles[0].emptyTile.position)] = 8;
				foreach (var t in tiles) state[cell(t.transform.position)] = t.indexX + 3 * t.indexY;
				foreach (int c in SliderSolution(state))
				{
					// Tile positions are read again for each tap, since every move changes which
					// tile sits in cell c.
					Tap(play, tiles.First(t => cell(t.transform.position) == c), board);
					play.Do("wait 0.5");
				}
				play.Until(() => play.Shows("#1719"));
				AssertSaved(play, "#1728 100", "demo", "PuzzleSlider", "Puzzle Slider", "Easy", 1, 100);
			}
		}

		[Fact]
		public void PuzzleSliderTilesShowTheirOwnStripOfThePicture()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "PuzzleSlider"))
			{
				play.Do("frames 2", "click #1722 1");
				var manager = Object.FindObjectOfType<Games.PuzzleSlider.GameManager>();
				play.Until(() => manager.internalState == Games.PuzzleSlider.GameManager.GameStates.playing);
				foreach (var t in GameObject.FindGameObjectsWithTag("PT").Select(g => g.GetComponent<Games.PuzzleSlider.PuzzleTile>()))
				{
					Vector2 offset = t.GetComponent<Renderer>().material.mainTextureOffset;
					// Texture v runs bottom up, so row 0 takes the top strip: indexX 1, indexY 0
					// expects (0.333, 0.667), to within 0.001.
					Assert.True(Vector2.Distance(new Vector2(t.indexX / 3f, (2 - t.indexY) / 3f), offset) < 0.001f, t.indexX + "," + t.indexY + ": " + offset);
				}
			}
		}
	}
}
