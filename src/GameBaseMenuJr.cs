/*
 * A shared menu and session controller for several small puzzle games: it draws a title menu, a
 * three-row level select with medal stars, a Ready/Go countdown, an in-game title bar with a
 * running timer, and a results screen. internalState drives both Update, which advances the timer
 * only while Playing, and DoGUI, which draws whichever screen that state names. Choosing a level
 * stores it in currentLevel and a start method in doAfterGo, then moves to Ready. Timed Invoke
 * calls then step Ready to Go and run that start method, which hands the level to the game
 * component picked by thisGame. LevelComplete records a finished run in the user's saves and posts
 * it, and CloseGame tears the active game down whenever the player leaves.
 */
using UnityEngine;
using System.Collections.Generic;

// Resolve ambiguity by fully qualifying Game types with their namespaces
using BrainBlocksGame = Games.BrainBlocks.GameManager;
using RalraNexJrGame = Games.RalraNexJr.GameManager;
using BlockPairsGame = Games.BlockPairs.GameManager;
using PuzzleSliderGame = Games.PuzzleSlider.GameManager;
using SudokuGame = Games.Sudoku.GameManager;
using SynapseGame = Games.Synapse.controllerScript;

/// <summary>
/// Overrides DoGUI, Restart, Back and Quit from GameMenuScreen. Every game-specific branch is a
/// switch on thisGame, so adding a game means adding a case to each start method and to CloseGame.
/// </summary>
public class GameBaseMenuJr : GameMenuScreen {
	/// <summary>
	/// Upper-cased for the title bar and sent as the game name in score requests. Saved progress is
	/// keyed by thisGame.ToString() instead, so the two can differ.
	/// </summary>
	public string gameTitle;
	public GameTitles thisGame;
	[System.Serializable]
	public class Level {
		/// <summary>
		/// Only the RalraNexJr branches read this, to choose between the paired game modes. It is
		/// also posted with scores.
		/// </summary>
		public enum CustomOptionalDifficulty {one, two};
		public CustomOptionalDifficulty customDifficulty;
		public bool locked;
		public int numberOfLevel;
	}
	public InternalState internalState;
	private Rect screenSize;	// Just needs to happen once
	private Rect topPanelRect;
	private Rect middlePanelRect;
	private Rect bottomPanelRect;
	private Rect mainPanelRect;
	private Rect menuPanelRect;
	private float todayButtonScale;
	private Vector2 goldLevelScrollPos;		// Hard
	private Vector2 silverLevelScrollPos;	// Medium
	private Vector2 bronzeLevelScrollPos;	// Easy
	private Texture star_empty;
	private Texture star_gold;
	private Texture star_silver;
	private Texture star_bronze;
	private Texture games_new;
	private Texture games_continue;
	private Texture games_scores;
	/// <summary>
	/// Order matters: the flattened indexes used for Synapse, PuzzleSliderJr and
	/// updateLevelFromEditor count easy levels first, then medium, then hard.
	/// </summary>
	public List<Level> gameLevelsEasy;
	public List<Level> gameLevelsMedium;
	public List<Level> gameLevelsHard;
	/// <summary>
	/// Seconds spent on the current attempt. Medal thresholds, the displayed time and the saved
	/// time all read it.
	/// </summary>
	float timer = 0.0f;
	/// <summary>
	/// Grows alongside timer while playing, but ResetTimer clears only timer.
	/// </summary>
	float timeStamp = 0.0f;
	string niceTime;
	string niceBestTime;
	AudioClip finished;
	private System.TimeSpan t;
	private float levelScore;
	private float userBestScore;
	private float userBestTime;
	/// <summary>
	/// The level being played or about to start. The start methods and LevelComplete read it, and
	/// StartNextLevel replaces it.
	/// </summary>
	private Level currentLevel;
	/// <summary>
	/// Chooses which tier's count becomes levelCount in DoGUI and which tier name is saved. The
	/// start methods set it, and StartNextLevel changes it when a tier runs out.
	/// </summary>
	private Difficulty currentDifficulty;
	/// <summary>
	/// Set when a score request is started, so repeated taps do not launch more coroutines. Cleared
	/// once the results screen is loaded.
	/// </summary>
	private bool waitingForHighScores;
	private bool highScoresReceived;
	private AudioClip Go;
	/// <summary>
	/// Run through Invoke by its method name, so it must name a method on this component, such as
	/// StartEasyLevel or StartNextLevel.
	/// </summary>
	private DelegateAction doAfterGo;
	private delegate void DelegateAction();
	/// <summary>
	/// DoGUI redraws the current state on every call. Without this flag, each call in Ready or Go
	/// would schedule another delayed invoke. Each state change that starts a countdown clears it.
	/// </summary>
	bool invokeSet;
	public enum Difficulty {Easy, Medium, Hard};
	public enum InternalState {Menu, LevelSelect, Playing, Paused, HighScores, LevelComplete, Ready, Go};
	public enum GameTitles {BrainBlocks, Sudoku, BlockPairs, RalraNexJr, PuzzleSliderJr, BeckysUnicorn, Synapse, ZingCraft, CodeSlicer, CellLock};
	
	private bool timerFrozen = false;
	/// <summary>
	/// Decides where Back returns: the title menu if the level came from Continue, otherwise level
	/// select.
	/// </summary>
	private bool levelLoadedUsingContinue = false;
	/// <summary>
	/// Synapse target times, one per level, read once and indexed across all tiers in easy, medium,
	/// hard order.
	/// </summary>
	private int[] times;
	
	// Use this for initialization
	void Start () {
		
		Init();
		
		// Resources.Load returns null for a missing path, and the as-casts then leave the field
		// null.
		finished = Resources.Load("Audio/SolriVioGUISounds_Default/Default_Acheivement2") as AudioClip;
		
		star_empty = Resources.Load("GUI/star_empty") as Texture;
		star_gold = Resources.Load("GUI/star_gold") as Texture;
		star_silver = Resources.Load("GUI/star_silver") as Texture;
		star_bronze = Resources.Load("GUI/star_bronze") as Texture;
		
		games_new = Resources.Load("GUI/games_newgame") as Texture;
		games_continue = Resources.Load("GUI/games_continue") as Texture;
		games_scores = Resources.Load("GUI/games_highscores") as Texture;
		Go = Resources.Load("Audio/GamesShared/Go") as AudioClip;
		
		Debug.Log("this one");
	}

	void Update () {
		
		UpdateScreen();
		
		switch (internalState) {
		
		case InternalState.Playing:
			// While frozen, neither counter advances, so a game can pause the clock without
			// leaving the Playing state.
			if (!timerFrozen) {
				timer += Time.deltaTime; // One timer for all games!
				timeStamp += Time.deltaTime;
			}
			
			break;
		}
		
	}
	
	public void ResetTimer() {
		timer = 0.0f;
	}
	
	public void FreezeTimer() {
		timerFrozen = true;
	}
	
	public void UnFreezeTimer() {
		timerFrozen = false;
	}
	
	/// <summary>
	/// For example, FreezeTimerFor(2) stops the clock for two seconds. A second call before then
	/// schedules another, separate UnFreezeTimer.
	/// </summary>
	public void FreezeTimerFor(float time) {
		FreezeTimer();
		Invoke("UnFreezeTimer", time);
	}
	
	/// <summary>
	/// Maps one flat index across all three tiers to a level. With 10 easy and 8 medium levels, lvl
	/// 12 is past the easy count, so it selects gameLevelsMedium[2] at Medium.
	/// </summary>
	public void updateLevelFromEditor(int lvl) {
		
		if (lvl < gameLevelsEasy.Count) {
			currentLevel = gameLevelsEasy[lvl];
			currentDifficulty = Difficulty.Easy;
		} else if (lvl < gameLevelsEasy.Count + gameLevelsMedium.Count) {
			currentLevel = gameLevelsMedium[lvl - gameLevelsEasy.Count];
			currentDifficulty = Difficulty.Medium;
		} else if (lvl < gameLevelsEasy.Count + gameLevelsMedium.Count + gameLevelsHard.Count) {
			currentLevel = gameLevelsHard[lvl - gameLevelsEasy.Count - gameLevelsMedium.Count];
			currentDifficulty = Difficulty.Hard;
		} else {
			// An index beyond all three lists leaves currentLevel and currentDifficulty unchanged.
			Debug.Log ("Please add this level into the GameBaseMenu script in the Scene!");
		}
		
	}
	
	public override void DoGUI() {

		DoSideGizmo();
		
		// All sizes relative to screen size
		
		if (screenSize.width == 0 || Screen.width != screenSize.width) {
			screenSize = new Rect(0f, 0f, Screen.width, Screen.height);
			
			// The three level rows start at 7%, 35% and 63% of screen height and are each 31.5%
			// tall, so neighbouring rows overlap slightly.
			topPanelRect = new Rect(screenSize.width * 0.21f, screenSize.height * 0.07f,
			                        screenSize.width * 0.7f, screenSize.height * 0.315f);
			middlePanelRect = new Rect(screenSize.width * 0.21f, screenSize.height * 0.075f + screenSize.height * 0.275f,
			                           screenSize.width * 0.7f, screenSize.height * 0.315f);
			bottomPanelRect = new Rect(screenSize.width * 0.21f, screenSize.height * 0.08f + screenSize.height * 0.275f * 2,
			                           screenSize.width * 0.7f, screenSize.height * 0.315f);
			
			mainPanelRect = new Rect(screenSize.width * 0.075f, screenSize.height * 0.1f,
			                         screenSize.width * 0.85f, screenSize.height * 0.85f);
			menuPanelRect = new Rect(screenSize.width * 0.15f, screenSize.height * 0.4f,
			                         screenSize.width * 0.78f, screenSize.height - screenSize.height * 0.49f);
			
			// For example, on a 1920-wide screen, each square menu button is 1920 × 0.25 × 0.75 =
			// 360 pixels.
			todayButtonScale = screenSize.width * 0.25f * 0.75f;
		}
		
		// Number of levels in the current tier. It is used for the "n/count" title and to detect
		// the final level of a tier on the results screen.
		int levelCount = 0;
		switch (currentDifficulty) {
			case Difficulty.Easy:
				levelCount = gameLevelsEasy.Count;
				break;
			case Difficulty.Medium:
				levelCount = gameLevelsMedium.Count;
				break;
			case Difficulty.Hard:
				levelCount = gameLevelsHard.Count;
				break;
		}
		
		switch (internalState) {
		case InternalState.Menu:
			DoTitleBar(gameTitle.ToUpper());

			GUI.BeginGroup(menuPanelRect);
			// New game only opens level select. No level starts until one is picked there.
			if (DoButton(new Rect(0f, 0f, todayButtonScale, todayButtonScale), games_new, "GlassButton")) {
				internalState = InternalState.LevelSelect;
				
				switch (thisGame) {
				case GameTitles.RalraNexJr:
					// RalraNexJr's own state is put back to Menu here as well.
					GetComponent<RalraNexJrGame>().gameState = Games.RalraNexJr.GS.Menu;
					break;
				}
			}
			// The three buttons are spaced using topPanelRect's width: one at the left, one
			// centred, one flush right inside the menu group.
			if (DoButton(new Rect(topPanelRect.width * 0.5f - todayButtonScale * 0.5f, 0f, todayButtonScale, todayButtonScale), games_continue, "GlassButton")) {
				DelegateAction del;
				Level level;
				// Continue picks the first level without a save, then enters the same Ready
				// countdown a level-select click would.
				GetContinueLevel(out del, out level);
				doAfterGo = del;
				currentLevel = level;
				internalState = InternalState.Ready;
				invokeSet = false;
				levelLoadedUsingContinue = true;
			}
			if (DoButton(new Rect(topPanelRect.width - todayButtonScale, 0f, todayButtonScale, todayButtonScale), games_scores, "GlassButton")) {
				// A request is started only for a logged-in user with no request already pending.
				if (MCP.userInfo != null && !waitingForHighScores) {
					StartCoroutine(MCP.GetScores(MCP.userInfo.username, gameTitle, gameLevelsEasy.Count, gameLevelsMedium.Count, gameLevelsHard.Count));
					waitingForHighScores = true;
					highScoresReceived = false;
				}
			}
			GUI.EndGroup();
			
			// Polled on each Menu redraw. MCP.highScoresRecieved is set elsewhere, and
			// highScoresReceived makes sure the scores screen is loaded only once per request.
			if (MCP.userInfo != null && waitingForHighScores
			    && MCP.highScoresRecieved && !highScoresReceived) {
					LoadMenu("HighScores_Screen");
					highScoresReceived = true;
					waitingForHighScores = false;
			}
			
			break;
			
		case InternalState.LevelSelect:
			
			switch (thisGame) {
			case GameTitles.Synapse:
				// The Synapse times are read from the grid object on first entry and kept for
				// later redraws.
				if(times == null)
					times = GameObject.Find("Plane").GetComponent<Games.Synapse.gridScript>().ReadTimesFromJson();
				break;
			}
			
			Texture star_level;
			// The label alignment belongs to the shared skin, so it is saved here and restored at
			// the end of this case to keep LowerLeft out of other screens.
			TextAnchor ta = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.LowerLeft;
			
			DoTitleBar(gameTitle.ToUpper(), "Level select");
			
			GUI.Box(mainPanelRect, string.Empty, "GlassBox");
			
			GUI.Label(new Rect(mainPanelRect.x, topPanelRect.y + Screen.height * 0.19f, Screen.height * 0.2f, Screen.height * 0.1f),
			          "Easy", "InsightEntry");
			
			GUI.BeginGroup(topPanelRect);
			
			// The visible width is the smaller of the content width and 97.5% of the row. For
			// example, with 10 levels at height 1080, content is 1728 pixels against 1310.4
			// available on a 1920-wide screen, so the row scrolls.
			float scrollViewWidth = gameLevelsEasy.Count * Screen.height * 0.160f < topPanelRect.width * 0.975f
									? gameLevelsEasy.Count * Screen.height * 0.160f : topPanelRect.width * 0.975f;
			bronzeLevelScrollPos = GUI.BeginScrollView(
				new Rect(topPanelRect.width * 0.015f, topPanelRect.width * 0.05f, scrollViewWidth, topPanelRect.height - topPanelRect.width * 0.055f),
				bronzeLevelScrollPos,
				new Rect(0, 0, gameLevelsEasy.Count * Screen.height * 0.160f, topPanelRect.height * 0.650f),
				false, false);
			
			GUI.Box(new Rect(0, 0, gameLevelsEasy.Count * Screen.height * 0.160f, topPanelRect.height * 0.660f),
				string.Empty, "PopOutGizmo_Header");

        	float easyScroll = 0;
        	// Summary medal for the whole row, kept as the worst result among its levels: 3 gold,
        	// 2 silver, 1 bronze, 0 when any level is unsaved.
        	int starCount = 3;
        	foreach (Level lev in gameLevelsEasy) {
				// A click only records the level and its start method and enters Ready. The game
				// starts after the countdown.
				if (DoButton(new Rect(easyScroll, 0f, Screen.height * 0.16f, screenSize.width * 0.25f * 0.5f),	string.Empty)) {
					currentLevel = lev;
					doAfterGo = StartEasyLevel;
					internalState = InternalState.Ready;
					invokeSet = false;
					levelLoadedUsingContinue = false;
				}
				// Any unsaved level shows an empty star and drops the row summary to empty, and
				// later levels cannot raise it again.
				if (!isLevelSaved(lev, Difficulty.Easy)) {
					star_level = star_empty;
					starCount = 0;
				}
				else {
					
					// isLevelSaved has just confirmed that the game entry and this level's entry
					// both exist, so this chain returns the stored best time.
					float userTime = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
						.gameLevels.Find(x => x.difficulty == Difficulty.Easy.ToString() && x.levelNumber == lev.numberOfLevel)
						.time;
					
					float minScoreTime = 0f, silverScoreTime = 0f;
					
					switch (thisGame) {
					case GameTitles.Synapse:
						// Synapse uses its own per-level time for gold and twice that for silver.
						// Easy levels start the flat index at 0.
						minScoreTime = times[lev.numberOfLevel - 1];
						silverScoreTime = times[lev.numberOfLevel - 1] * 2;
						break;
					default:
						// For the other games, the first two entries from GameLimitsJr are the
						// gold and silver time limits.
						minScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Easy, lev)[0];
						silverScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Easy, lev)[1];
						break;
					}
					
					// Lower times are better. With limits 30 and 60, a saved time of 45 gets
					// silver and caps the row summary at 2.
					if (userTime < minScoreTime) {
						star_level = star_gold;
					} else if (userTime < silverScoreTime) {
						star_level = star_silver;
						if (starCount > 2)
							starCount = 2;
					} else {
						star_level = star_bronze;
						if (starCount > 1)
							starCount = 1;
					}
				}
				GUI.DrawTexture(new Rect(easyScroll + Screen.height * 0.01f, 0f, Screen.height * 0.15f, Screen.height * 0.15f), star_level);
				// Single-digit level numbers are shifted a little further right so the label sits
				// centred under the star.
				GUI.Label(new Rect(easyScroll + Screen.height * (lev.numberOfLevel < 10 ? 0.02f : 0.01f), Screen.height * 0.1f, Screen.height * 0.15f, Screen.height * 0.1f),
				          "Level " + lev.numberOfLevel);

				// Each level cell is 16% of screen height wide, matching the content width given
				// to the scroll view.
				easyScroll += Screen.height * 0.16f;
            }
			
			GUI.EndScrollView();
			GUI.EndGroup();
			
			// The row summary star is drawn beside the row, outside the scroll view.
			if (starCount == 0) {
				star_level = star_empty;
			} else if (starCount == 1) {
				star_level = star_bronze;
			} else if (starCount == 2) {
				star_level = star_silver;
			} else {
				star_level = star_gold;
			}
			
			GUI.DrawTexture(new Rect(mainPanelRect.x * 1.1f, topPanelRect.y + screenSize.height * 0.035f,
			    Screen.height * 0.2f, Screen.height * 0.2f), 
				star_level);
			
			
			// The Medium row repeats the Easy row's layout and medal logic with its own list,
			// scroll position and start method.
			GUI.Label(new Rect(mainPanelRect.x, middlePanelRect.y + Screen.height * 0.19f, Screen.height * 0.2f, Screen.height * 0.1f),
			          "Medium", "InsightEntry");
			
			GUI.BeginGroup(middlePanelRect);
			
			scrollViewWidth = gameLevelsMedium.Count * Screen.height * 0.160f < topPanelRect.width * 0.975f
									? gameLevelsMedium.Count * Screen.height * 0.160f : topPanelRect.width * 0.975f;
			silverLevelScrollPos = GUI.BeginScrollView(
				new Rect(bottomPanelRect.width * 0.015f, bottomPanelRect.width * 0.05f, scrollViewWidth, bottomPanelRect.height - bottomPanelRect.width * 0.055f),
				silverLevelScrollPos,
				new Rect(0, 0, gameLevelsMedium.Count * Screen.height * 0.160f, middlePanelRect.height * 0.650f),
				false, false);
			
			GUI.Box(new Rect(0, 0, gameLevelsMedium.Count * Screen.height * 0.160f, bottomPanelRect.height  * 0.660f),
				string.Empty, "PopOutGizmo_Header");
			
			float mediumScroll = 0;
			starCount = 3;
			foreach (Level lev in gameLevelsMedium) {

				if (DoButton(new Rect(mediumScroll, 0f, Screen.height * 0.16f, screenSize.width * 0.25f * 0.5f),	string.Empty)) {
					currentLevel = lev;
					doAfterGo = StartMediumLevel;
					internalState = InternalState.Ready;
					invokeSet = false;
					levelLoadedUsingContinue = false;
				}
				if (!isLevelSaved(lev, Difficulty.Medium)) {
					star_level = star_empty;
					starCount = 0;
				}
				else {
					
					float userTime = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
						.gameLevels.Find(x => x.difficulty == Difficulty.Medium.ToString() && x.levelNumber == lev.numberOfLevel)
						.time;
					
					float minScoreTime = 0f, silverScoreTime = 0f;

					switch (thisGame) {
					case GameTitles.Synapse:
						// Medium Synapse times follow all easy ones. With 12 easy levels, medium
						// level 3 reads times[14].
						minScoreTime = times[lev.numberOfLevel - 1 + gameLevelsEasy.Count];
						silverScoreTime = times[lev.numberOfLevel - 1 + gameLevelsEasy.Count] * 2;
						break;
					default:
						minScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Medium, lev)[0];
						silverScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Medium, lev)[1];
						break;
					}
					
					if (userTime < minScoreTime) {
						star_level = star_gold;
					} else if (userTime < silverScoreTime) {
						star_level = star_silver;
						if (starCount > 2)
							starCount = 2;
					} else {
						star_level = star_bronze;
						if (starCount > 1)
							starCount = 1;
					}
				}
				GUI.DrawTexture(new Rect(mediumScroll + Screen.height * 0.01f, 0f, Screen.height * 0.15f, Screen.height * 0.15f), star_level);
				GUI.Label(new Rect(mediumScroll + Screen.height * (lev.numberOfLevel < 10 ? 0.02f : 0.01f), Screen.height * 0.1f, Screen.height * 0.17f, Screen.height * 0.1f),
				          "Level " + lev.numberOfLevel);

				mediumScroll += Screen.height * 0.16f;
			}

			GUI.EndScrollView();
			GUI.EndGroup();
			
			if (starCount == 0) {
				star_level = star_empty;
			} else if (starCount == 1) {
				star_level = star_bronze;
			} else if (starCount == 2) {
				star_level = star_silver;
			} else {
				star_level = star_gold;
			}
			
			GUI.DrawTexture(new Rect(mainPanelRect.x * 1.1f, middlePanelRect.y + screenSize.height * 0.035f,
			    Screen.height * 0.2f, Screen.height * 0.2f), 
				star_level);
			
			
			// The Hard row repeats the same pattern, offset past both easy and medium levels in
			// the Synapse table.
			GUI.Label(new Rect(mainPanelRect.x, bottomPanelRect.y + Screen.height * 0.19f, Screen.height * 0.2f, Screen.height * 0.1f),
			          "Hard", "InsightEntry");
			
			GUI.BeginGroup(bottomPanelRect);
			
			scrollViewWidth = gameLevelsHard.Count * Screen.height * 0.160f < topPanelRect.width * 0.975f
									? gameLevelsHard.Count * Screen.height * 0.160f : topPanelRect.width * 0.975f;
			goldLevelScrollPos = GUI.BeginScrollView(
				new Rect(bottomPanelRect.width * 0.015f, bottomPanelRect.width * 0.05f, scrollViewWidth, bottomPanelRect.height - bottomPanelRect.width * 0.055f),
				goldLevelScrollPos,
				new Rect(0, 0, gameLevelsHard.Count * Screen.height * 0.160f, bottomPanelRect.height * 0.650f),
				false, false);
			
			GUI.Box(new Rect(0, 0, gameLevelsHard.Count * Screen.height * 0.160f, bottomPanelRect.height * 0.660f),
				string.Empty, "PopOutGizmo_Header");
			
			float hardScroll = 0;
			starCount = 3;
			foreach (Level lev in gameLevelsHard) {
				if (DoButton(new Rect(hardScroll, 0f, Screen.height * 0.16f, screenSize.width * 0.25f * 0.5f),	string.Empty)) {
					currentLevel = lev;
					doAfterGo = StartHardLevel;
					internalState = InternalState.Ready;
					invokeSet = false;
					levelLoadedUsingContinue = false;
				}
				if(!isLevelSaved(lev, Difficulty.Hard)) {
					star_level = star_empty;
					starCount = 0;
				}
				else {
					
					float userTime = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
						.gameLevels.Find(x => x.difficulty == Difficulty.Hard.ToString() && x.levelNumber == lev.numberOfLevel)
						.time;
					
					float minScoreTime = 0f, silverScoreTime = 0f;

					switch (thisGame) {
					case GameTitles.Synapse:
						// Hard Synapse times follow easy and medium. With 12 easy and 10 medium
						// levels, hard level 1 reads times[22].
						minScoreTime = times[lev.numberOfLevel - 1 + gameLevelsEasy.Count + gameLevelsMedium.Count];
						silverScoreTime = times[lev.numberOfLevel - 1 + gameLevelsEasy.Count + gameLevelsMedium.Count] * 2;
						break;
					default:
						minScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Hard, lev)[0];
						silverScoreTime = GameLimitsJr.getLimitsForLevel(thisGame, Difficulty.Hard, lev)[1];
						break;
					}
					
					if (userTime < minScoreTime) {
						star_level = star_gold;
					} else if (userTime < silverScoreTime) {
						star_level = star_silver;
						if (starCount > 2)
							starCount = 2;
					} else {
						star_level = star_bronze;
						if (starCount > 1)
							starCount = 1;
					}
				}
				GUI.DrawTexture(new Rect(hardScroll + Screen.height * 0.01f, 0f, Screen.height * 0.15f, Screen.height * 0.15f), star_level);
				GUI.Label(new Rect(hardScroll + Screen.height * (lev.numberOfLevel < 10 ? 0.02f : 0.01f), Screen.height * 0.1f, Screen.height * 0.17f, Screen.height * 0.1f),
				          "Level " + lev.numberOfLevel);

				hardScroll += Screen.height * 0.16f;
			}
			
			GUI.EndScrollView();
			GUI.EndGroup();
			
			if (starCount == 0) {
				star_level = star_empty;
			} else if (starCount == 1) {
				star_level = star_bronze;
			} else if (starCount == 2) {
				star_level = star_silver;
			} else {
				star_level = star_gold;
			}
			
			GUI.DrawTexture(new Rect(mainPanelRect.x * 1.1f, bottomPanelRect.y + screenSize.height * 0.035f,
			    Screen.height * 0.2f, Screen.height * 0.2f), 
				star_level);
			
			// Restores the alignment saved on entry to this case.
			GUI.skin.label.alignment = ta;
			
			break;
		case InternalState.LevelComplete:
			// Copy and Paste from "ready" but titles change
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "PopOutGizmo_Header");
			GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), 
				string.Empty, "PopOutGizmo_Header");
			GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.15f), 
				"Well Done", 
				"GameScoreTitle");

			// These limits decide the medal for this run. Synapse takes gold from its grid's
			// minimumTime and silver at three times that.
			int limitTime, limitSilvTime;
			switch (thisGame) {
			case GameTitles.Synapse:
				limitTime = GameObject.Find("Plane").GetComponent<Games.Synapse.gridScript>().minimumTime;
				limitSilvTime = GameObject.Find("Plane").GetComponent<Games.Synapse.gridScript>().minimumTime * 3;
				break;
			default:
				limitTime = GameLimitsJr.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[0];
				limitSilvTime = GameLimitsJr.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[1];
				break;
			}
			
			Texture scoreStar;
			string star;
			// Compares the live timer, so the medal matches the time shown below it.
			if (timer < limitTime) {
				scoreStar = star_gold;
				star = "GOLD";
			} else if (timer < limitSilvTime) {
				scoreStar = star_silver;
				star = "SILVER";
			} else {
				scoreStar = star_bronze;
				star = "BRONZE";
			}
			
			
			
			// A level whose number equals the tier's count is the last of that tier, and the final
			// Hard level ends the whole game.
			if (currentLevel.numberOfLevel == levelCount) {
				if (currentDifficulty == Difficulty.Hard) {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.40f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"All levels completed", 
						"GameScoreText");
				} else {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.40f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"Difficulty " + currentDifficulty.ToString() + " completed", 
						"GameScoreText");
				}
			} else {
				GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.40f, Screen.width * 0.25f, Screen.height * 0.08f), 
					"Level " + currentLevel.numberOfLevel.ToString() + " completed", 
					"GameScoreText");
			}
			
			// Only the SmallText style is greyed for the best-time and best-score lines, and its
			// colour is restored after them so other screens keep the original.
			Color originalStarTextColour = GUI.skin.GetStyle("SmallText").normal.textColor;
			GUI.skin.GetStyle("SmallText").normal.textColor = new Color(0.7f, 0.7f, 0.7f);
			
			GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.48f, Screen.width * 0.25f, Screen.height * 0.08f), 
				"You got " + star + "!", 
				"GameScoreText");
			
			GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.56f, Screen.width * 0.25f, Screen.height * 0.08f), 
				"Your time was " + niceTime, 
				"GameScoreText");
			
			// -1 means LevelComplete found no earlier save for this level, so no comparison line
			// is drawn.
			if (userBestTime != -1) {
				// The best time was read before this run was saved, so a larger old time means
				// this run beat it.
				if (userBestTime > timer) {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.60f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"YOUR NEW RECORD!", 
						"SmallText");
				} else {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.60f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"Your best time: " + niceBestTime, 
						"SmallText");
				}
			}
			
			GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.64f, Screen.width * 0.25f, Screen.height * 0.08f), 
				"Your score was " + levelScore, 
				"GameScoreText");
			
			if (userBestScore != -1) {
				// Higher scores are better, the opposite direction to times.
				if (userBestScore < levelScore) {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.68f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"YOUR NEW RECORD!", 
						"SmallText");
				} else {
					GUI.Label(new Rect(Screen.width * 0.25f + Screen.height * 0.3f, Screen.height * 0.68f, Screen.width * 0.25f, Screen.height * 0.08f), 
						"Your best score: " + userBestScore, 
						"SmallText");
				}
			}
	
			GUI.skin.GetStyle("SmallText").normal.textColor = originalStarTextColour;
			
			GUI.DrawTexture(new Rect(Screen.width * 0.25f, Screen.height * 0.30f, Screen.height * 0.35f, Screen.height * 0.35f), scoreStar);
			
			// Leaving for the menu tears the game down and zeroes the timer through CloseGame.
			if (DoButton(new Rect(Screen.width * 0.1f, Screen.height - Screen.height * 0.25f, Screen.width * 0.15f, Screen.height * 0.10f), "Menu", "BlueButton")) {
				internalState = InternalState.Menu;
				CloseGame();
			}
			
			// On the final Hard level, the right-hand button leaves instead of offering Next.
			if (currentLevel.numberOfLevel == levelCount && currentDifficulty == Difficulty.Hard) {
				if (DoButton(new Rect(Screen.width - Screen.width * 0.25f, Screen.height - Screen.height * 0.25f, Screen.width * 0.15f, Screen.height * 0.10f), "Back to menu", "BlueButton")) {
					internalState = InternalState.Menu;
					CloseGame();
				}
			} else if (DoButton(new Rect(Screen.width - Screen.width * 0.25f, Screen.height - Screen.height * 0.25f, Screen.width * 0.15f, Screen.height * 0.10f), "Next", "BlueButton")) {

				// Next reuses the Ready/Go countdown, with StartNextLevel as the action to run
				// afterwards.
				doAfterGo = StartNextLevel;
				internalState = InternalState.Ready;
				invokeSet = false;
				levelLoadedUsingContinue = false;
			}
			
			break;
			
		case InternalState.Playing:

			// The clock is shown as hours:minutes:seconds:milliseconds. For example, 75.5 seconds
			// becomes 00:01:15:500.
			t = System.TimeSpan.FromSeconds(timer);
			
			niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
					t.Hours, 
					t.Minutes, 
					t.Seconds, 
					t.Milliseconds);
			
			int starTextLimit, starTextLimitSilver;
			switch (thisGame) {
			case GameTitles.Synapse:
				starTextLimit = GameObject.Find("Plane").GetComponent<Games.Synapse.gridScript>().minimumTime;
				starTextLimitSilver = GameObject.Find("Plane").GetComponent<Games.Synapse.gridScript>().minimumTime * 3;
				break;
			default:
				starTextLimit = GameLimitsJr.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[0];
				starTextLimitSilver = GameLimitsJr.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[1];
				break;
			}
			
			// The title bar star shows the medal the player would get if they finished now, so it
			// can drop from gold to silver to bronze as time passes.
			if (timer < starTextLimit) {
				scoreStar = star_gold;
			} else if (timer < starTextLimitSilver) {
				scoreStar = star_silver;
			} else {
				scoreStar = star_bronze;
			}
			// ZingCraft gets no title bar while playing.
			if (thisGame != GameTitles.ZingCraft) {
				DoTitleBar("Level " + currentLevel.numberOfLevel.ToString() + "/" + levelCount + " " + currentDifficulty.ToString(),
					t, scoreStar);
			}
			
			break;
			
		case InternalState.Ready:

			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "PopOutGizmo_Header");
			GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), 
					string.Empty, "PopOutGizmo_Header");
			GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.43f, Screen.width * 0.5f, Screen.height * 0.15f), 
					"Ready...", 
					"GameScoreTitle");
			
			// After one second, SwitchToGoState moves to Go and clears invokeSet for the next
			// stage.
			if (!invokeSet) {
				Invoke("SwitchToGoState", 1f);
				invokeSet = true;
			}

			break;
			
		case InternalState.Go:
			
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "PopOutGizmo_Header");
			GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), 
				string.Empty, "PopOutGizmo_Header");
			GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.43f, Screen.width * 0.5f, Screen.height * 0.15f), 
					"GO!", 
					"GameScoreTitle");
			
			if (!invokeSet) {
				// Invoke takes a method name, so doAfterGo is run by name half a second after GO
				// appears.
				Invoke(doAfterGo.Method.Name, 0.5f);
				invokeSet = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// Moves currentLevel to the following level, crossing into the next tier when one runs out,
	/// and starts it in the active game. After the last Hard level it closes the game and returns
	/// before the state is set to Playing.
	/// </summary>
	private void StartNextLevel () {
		int prevLevels = 0;
		switch (thisGame) {
		case GameTitles.Synapse:
			
			if (currentDifficulty == Difficulty.Easy) {
				// numberOfLevel is 1-based, so using it as a list index reaches the next level.
				// Reaching the count moves to the first level of the next tier.
				if (currentLevel.numberOfLevel >= gameLevelsEasy.Count) {
					currentDifficulty = Difficulty.Medium;
					currentLevel = gameLevelsMedium[0];
				} else {
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
				}
			} else if (currentDifficulty == Difficulty.Medium) {
				if (currentLevel.numberOfLevel >= gameLevelsMedium.Count) {
					currentDifficulty = Difficulty.Hard;
					currentLevel = gameLevelsHard[0];
				} else {
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
				}
			} else if (currentDifficulty == Difficulty.Hard) {
				if (currentLevel.numberOfLevel >= gameLevelsHard.Count) {
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
			}
			
			// Synapse keeps one flat level index across tiers, so advancing is always plus one,
			// even at a tier boundary.
			GetComponent<SynapseGame>().currentLevel = GetComponent<SynapseGame>().currentLevel + 1;
			gameObject.GetComponent<SynapseGame>().RemoveLevel();
			gameObject.GetComponent<SynapseGame>().LoadLevel();
			
			break;
			
		case GameTitles.BrainBlocks:
			
			if (currentDifficulty == Difficulty.Easy) {
				if (currentLevel.numberOfLevel >= gameLevelsEasy.Count) {
					currentDifficulty = Difficulty.Medium;
					currentLevel = gameLevelsMedium[0];
					// prevLevels is the tier index given to the game: 0 easy, 1 medium, 2 hard.
					prevLevels = 1;
				} else {
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					prevLevels = 0;
				}
			} else if (currentDifficulty == Difficulty.Medium) {
				if (currentLevel.numberOfLevel >= gameLevelsMedium.Count) {
					currentDifficulty = Difficulty.Hard;
					currentLevel = gameLevelsHard[0];
					prevLevels = 2;
				} else {
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					prevLevels = 1;
				}
			} else if (currentDifficulty == Difficulty.Hard) {
				if (currentLevel.numberOfLevel >= gameLevelsHard.Count) {
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
				prevLevels = 2;
			}
			
			// BrainBlocks takes a zero-based level within the tier.
			gameObject.GetComponent<BrainBlocksGame>().StartGame(prevLevels, currentLevel.numberOfLevel - 1); //other difficulty levels have been completed
			break;
			
		case GameTitles.RalraNexJr:
			
			// RalraNexJr packs two variants per difficulty into six modes: 0/1 easy, 2/3 medium,
			// 4/5 hard. The second value of each pair is for customDifficulty two.
			switch (currentLevel.customDifficulty) {
			case Level.CustomOptionalDifficulty.one:
				prevLevels = 0;
				if (currentDifficulty == Difficulty.Easy) {
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					prevLevels = 0;
				} else if (currentDifficulty == Difficulty.Medium) {
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					prevLevels = 2;
				} else if (currentDifficulty == Difficulty.Hard) {
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					prevLevels = 4;
				}
				// This branch steps to the next level in the same tier and passes numberOfLevel to
				// the game unchanged.
				gameObject.GetComponent<RalraNexJrGame>().StartGame(prevLevels, currentLevel.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
				prevLevels = 1;
				if (currentDifficulty == Difficulty.Easy) {
					if (currentLevel.numberOfLevel >= gameLevelsEasy.Count) {
						currentDifficulty = Difficulty.Medium;
						currentLevel = gameLevelsMedium[0];
						prevLevels = 3;
					} else {
						currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
						prevLevels = 1;
					}
				} else if (currentDifficulty == Difficulty.Medium) {
					if (currentLevel.numberOfLevel >= gameLevelsMedium.Count) {
						currentDifficulty = Difficulty.Hard;
						currentLevel = gameLevelsHard[0];
						prevLevels = 5;
					} else {
						currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
						prevLevels = 3;
					}
				} else if (currentDifficulty == Difficulty.Hard) {
					if (currentLevel.numberOfLevel >= gameLevelsHard.Count) {
						internalState = InternalState.Menu;
						CloseGame();
						return;
					}
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					prevLevels = 5;
				}
				gameObject.GetComponent<RalraNexJrGame>().StartGame(prevLevels, currentLevel.numberOfLevel);
				break;
			}
			break;
			
		case GameTitles.Sudoku:
			
			prevLevels = 0;
			if (currentDifficulty == Difficulty.Easy) {
				if (currentLevel.numberOfLevel >= gameLevelsEasy.Count) {
					currentLevel = gameLevelsMedium[0];
					currentDifficulty = Difficulty.Medium;
					prevLevels = 1;
				} else {
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					prevLevels = 0;
				}
			} else if (currentDifficulty == Difficulty.Medium) {
				if (currentLevel.numberOfLevel >= gameLevelsMedium.Count) {
					currentLevel = gameLevelsHard[0];
					currentDifficulty = Difficulty.Hard;
					prevLevels = 2;
				} else {
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					prevLevels = 1;
				}
			} else if (currentDifficulty == Difficulty.Hard) {
				if (currentLevel.numberOfLevel >= gameLevelsHard.Count) {
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
				prevLevels = 2;
			}
			
			// Sudoku takes its arguments in the reverse order: zero-based level first, then the
			// tier index.
			gameObject.GetComponent<SudokuGame>().StartGame(currentLevel.numberOfLevel - 1, prevLevels); //other difficulty levels have been completed
			break;
			
		case GameTitles.BlockPairs:
			prevLevels = 0;
			if (currentDifficulty == Difficulty.Easy) {
				// BlockPairs measures each tier's end by the game's own level lists instead of the
				// menu's lists.
				if (currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairsGame>().levels.levels_easy.Count) {
					currentLevel = gameLevelsMedium[0];
					currentDifficulty = Difficulty.Medium;
					prevLevels = 1;
				} else {
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					prevLevels = 0;
				}
			} else if (currentDifficulty == Difficulty.Medium) {
				if (currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairsGame>().levels.levels_medium.Count) {
					currentLevel = gameLevelsHard[0];
					currentDifficulty = Difficulty.Hard;
					prevLevels = 2;
				} else {
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					prevLevels = 1;
				}
			} else if (currentDifficulty == Difficulty.Hard) {
				if (currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairsGame>().levels.levels_hard.Count) {
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
				prevLevels = 2;
			}
			
			gameObject.GetComponent<BlockPairsGame>().StartGame(prevLevels, currentLevel.numberOfLevel); //other difficulty levels have been completed
			break;
		case GameTitles.PuzzleSliderJr:
			// offset turns the tier-relative level into an index into the slider's single level
			// list, by counting the levels of earlier tiers.
			int offset = 0;
			//Pick the next level
			if (currentDifficulty == Difficulty.Easy) {
				if (currentLevel.numberOfLevel >= gameLevelsEasy.Count) {
					currentDifficulty = Difficulty.Medium;
					currentLevel = gameLevelsMedium [0];
					offset += gameLevelsEasy.Count;
				} else {
					currentLevel = gameLevelsEasy [currentLevel.numberOfLevel];
				}
			} else if (currentDifficulty == Difficulty.Medium) {
				if (currentLevel.numberOfLevel >= gameLevelsMedium.Count) {
					currentDifficulty = Difficulty.Hard;
					currentLevel = gameLevelsHard [0];
					offset += gameLevelsEasy.Count;
					offset += gameLevelsMedium.Count;
				} else {
					currentLevel = gameLevelsMedium [currentLevel.numberOfLevel];
					offset += gameLevelsEasy.Count;
				}
			} else if (currentDifficulty == Difficulty.Hard) {
				if (currentLevel.numberOfLevel >= gameLevelsHard.Count) {
					internalState = InternalState.Menu;
					CloseGame ();
					return;
				}
				currentLevel = gameLevelsHard [currentLevel.numberOfLevel];
				offset += gameLevelsEasy.Count;
				offset += gameLevelsMedium.Count;
			}
			
			PuzzleSliderGame sliderGame = GameObject.Find ("GameManager").GetComponent<PuzzleSliderGame>();
			// The slider is reset before its next level and shuffle state are set.
			sliderGame.Reset();
			//Load the level on the game. Only the slider game has the ability to load a level externally. The other one that does it
			//is the synapse, but it's more complicated because it's doing it with a file load.
			sliderGame.currentLevel = sliderGame.levels [currentLevel.numberOfLevel - 1 + offset];
			sliderGame.internalState = PuzzleSliderGame.GameStates.shuffling;
			break;
		case GameTitles.BeckysUnicorn:
			break;
		}

		timer = 0; // needed anyway for other operations, but not used to initialize a level
		internalState = InternalState.Playing;
	}
	
	/// <summary>
	/// Starts currentLevel as an Easy level once the countdown ends. Unlike StartNextLevel, the
	/// Easy, Medium and Hard start methods do not zero the timer.
	/// </summary>
	private void StartEasyLevel () {
		// Keeps a reference to the chosen level so each game branch reads the same level.
		Level levelBefore = currentLevel;
		
		currentDifficulty = Difficulty.Easy;
		// The state is Playing before the game starts, so the timer runs from this frame.
		internalState = InternalState.Playing;
		switch (thisGame) {
		case GameTitles.Synapse:
			// Synapse's flat index for an easy level is its number minus one.
			GetComponent<SynapseGame>().currentLevel = currentLevel.numberOfLevel - 1;
			gameObject.GetComponent<SynapseGame>().RemoveLevel();
			gameObject.GetComponent<SynapseGame>().LoadLevel();
			break;
		case GameTitles.BrainBlocks:
			gameObject.GetComponent<BrainBlocksGame>().StartGame(0, levelBefore.numberOfLevel - 1);
			break;
		case GameTitles.RalraNexJr:
			switch (levelBefore.customDifficulty) {
			case Level.CustomOptionalDifficulty.one:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(0, levelBefore.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(1, levelBefore.numberOfLevel);
				break;
			}
			break;
		case GameTitles.Sudoku:
			gameObject.GetComponent<SudokuGame>().StartGame(levelBefore.numberOfLevel - 1, 0);
			break;
		case GameTitles.BlockPairs:
			gameObject.GetComponent<BlockPairsGame>().StartGame(0, levelBefore.numberOfLevel);
			break;
		case GameTitles.BeckysUnicorn:
			break;
		case GameTitles.PuzzleSliderJr:
			PuzzleSliderGame sliderGame = GameObject.Find ("GameManager").GetComponent<PuzzleSliderGame>();
			sliderGame.currentLevel = sliderGame.levels [levelBefore.numberOfLevel - 1];
			sliderGame.internalState = PuzzleSliderGame.GameStates.shuffling;
			break;
		}
	}
	
	/// <summary>
	/// Same as StartEasyLevel for the medium tier. Games with flat level lists add the easy count
	/// to the index.
	/// </summary>
	private void StartMediumLevel () {
		Level levelBefore = currentLevel;
		
		currentDifficulty = Difficulty.Medium;
		internalState = InternalState.Playing;
		switch (thisGame) {
		case GameTitles.Synapse:
			// With 12 easy levels, medium level 3 becomes Synapse level 14.
			GetComponent<SynapseGame>().currentLevel = gameLevelsEasy.Count + currentLevel.numberOfLevel - 1;
			gameObject.GetComponent<SynapseGame>().RemoveLevel();
			gameObject.GetComponent<SynapseGame>().LoadLevel();
			break;
		case GameTitles.RalraNexJr:
			switch (levelBefore.customDifficulty) {
			case Level.CustomOptionalDifficulty.one:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(2, levelBefore.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(3, levelBefore.numberOfLevel);
				break;
			}
			break;
		case GameTitles.Sudoku:
			gameObject.GetComponent<SudokuGame>().StartGame(levelBefore.numberOfLevel - 1, 1);
			break;
		case GameTitles.BlockPairs:
			gameObject.GetComponent<BlockPairsGame>().StartGame(1, levelBefore.numberOfLevel);
			break;
		case GameTitles.BrainBlocks:
			gameObject.GetComponent<BrainBlocksGame>().StartGame(1, levelBefore.numberOfLevel - 1);
			break;
		case GameTitles.PuzzleSliderJr:
			PuzzleSliderGame sliderGame = GameObject.Find ("GameManager").GetComponent<PuzzleSliderGame>();
			sliderGame.currentLevel = sliderGame.levels [levelBefore.numberOfLevel - 1 + gameLevelsEasy.Count];
			sliderGame.internalState = PuzzleSliderGame.GameStates.shuffling;
			break;
		}
	}
	
	/// <summary>
	/// Same as StartEasyLevel for the hard tier. Flat indexes skip both easy and medium levels.
	/// </summary>
	private void StartHardLevel () {
		Level levelBefore = currentLevel;
		
		currentDifficulty = Difficulty.Hard;
		internalState = InternalState.Playing;
		switch (thisGame) {
		case GameTitles.Synapse:
			// With 12 easy and 10 medium levels, hard level 1 becomes Synapse level 22.
			GetComponent<SynapseGame>().currentLevel = gameLevelsMedium.Count + gameLevelsEasy.Count + currentLevel.numberOfLevel - 1;
			gameObject.GetComponent<SynapseGame>().RemoveLevel();
			gameObject.GetComponent<SynapseGame>().LoadLevel();
			break;
		case GameTitles.BrainBlocks:
			gameObject.GetComponent<BrainBlocksGame>().StartGame(2, levelBefore.numberOfLevel - 1);
			break;
		case GameTitles.RalraNexJr:
			switch (levelBefore.customDifficulty) {
			case Level.CustomOptionalDifficulty.one:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(4, levelBefore.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
				gameObject.GetComponent<RalraNexJrGame>().StartGame(5, levelBefore.numberOfLevel);
				break;
			}
			break;
		case GameTitles.Sudoku:
			gameObject.GetComponent<SudokuGame>().StartGame(levelBefore.numberOfLevel - 1, 2);
			break;
		case GameTitles.BlockPairs:
			gameObject.GetComponent<BlockPairsGame>().StartGame(2, levelBefore.numberOfLevel);
			gameObject.GetComponent<BlockPairsGame>().gameState = Games.BlockPairs.GS.GamePlay; //something in Game.Instruction is setting to instructions, so force back
			break;
		case GameTitles.PuzzleSliderJr:
			PuzzleSliderGame sliderGame = GameObject.Find ("GameManager").GetComponent<PuzzleSliderGame>();
			sliderGame.currentLevel = sliderGame.levels [levelBefore.numberOfLevel - 1 + gameLevelsEasy.Count + gameLevelsMedium.Count];
			sliderGame.internalState = PuzzleSliderGame.GameStates.shuffling;
			break;
		}
	}
	
	/// <summary>
	/// Zeroes the timer, then hides or resets the active game and puts its own state back to Menu
	/// where it has one. Back, Quit, Restart and the results buttons all go through here.
	/// </summary>
	private void CloseGame() {
		ResetTimer();
		switch (thisGame) {
		case GameTitles.Synapse:
			gameObject.GetComponent<SynapseGame>().RemoveLevel();
			break;
		case GameTitles.BrainBlocks:
			gameObject.GetComponent<BrainBlocksGame>().lost_in_row = 0; 
			gameObject.GetComponent<BrainBlocksGame>().HideAndDisableAll();
			gameObject.GetComponent<BrainBlocksGame>().gameState = Games.BrainBlocks.GS.Menu;
			break;
		case GameTitles.BlockPairs:
			gameObject.GetComponent<BlockPairsGame>().HideAndDisableAll();
			gameObject.GetComponent<BlockPairsGame>().gameState = Games.BlockPairs.GS.Menu;
			break;
		case GameTitles.RalraNexJr:
			gameObject.GetComponent<RalraNexJrGame>().HideAndDisableAll();
			gameObject.GetComponent<RalraNexJrGame>().gameState = Games.RalraNexJr.GS.Menu;
			break;
		case GameTitles.PuzzleSliderJr:
			PuzzleSliderGame sliderGame = GameObject.Find ("GameManager").GetComponent<PuzzleSliderGame>();
			sliderGame.Reset();
			break;
		case GameTitles.Sudoku:
			gameObject.GetComponent<SudokuGame>().HideAndDisableAll();
			gameObject.GetComponent<SudokuGame>().gameState = Games.Sudoku.GS.Menu;
			break;
		}
	}
	
	/// <summary>
	/// Tears the game down and restarts the same level through a fresh Ready/Go countdown, choosing
	/// the start method from the current tier.
	/// </summary>
	protected override void Restart () {
		CloseGame();
		
		switch (currentDifficulty) {
		case Difficulty.Easy:
			doAfterGo = StartEasyLevel;
			break;
		case Difficulty.Medium:
			doAfterGo = StartMediumLevel;
			break;
		case Difficulty.Hard:
			doAfterGo = StartHardLevel;
			break;
		}
		
		internalState = InternalState.Ready;
		invokeSet = false;
		
		// Plays moveIn while maximize is set, or moveOut while minimize is set, then flips both
		// flags.
		if (MenuScreen.maximize) {
			MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveIn, true);
		}
		else if (minimize) {
			MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveOut, true);
		}
		
		MenuScreen.maximize = !MenuScreen.maximize;
		minimize = !minimize;
	}
	
	/// <summary>
	/// Called with the final score when a level is finished. It shows the results screen, stores
	/// the run in the user's saves, posts it, and plays the completion sound.
	/// </summary>
	public void LevelComplete (int score) {
		
		// The score is clamped to 0–100: 130 becomes 100, and -5 becomes 0.
		if (score > 100) score = 100;
		if (score < 0) score = 0;
		
		levelScore = score;
		internalState = InternalState.LevelComplete;
		t = System.TimeSpan.FromSeconds(timer);
		niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
			t.Hours, 
			t.Minutes, 
			t.Seconds, 
			t.Milliseconds);
		
		if (MCP.userInfo != null) {
			// A user with no saves yet gets an empty save collection, so SaveLevel below has
			// somewhere to write.
			if (MCP.userInfo.memberProfile.gameSaves == null) {
				MCP.userInfo.memberProfile.gameSaves = new MCP.MyGameSaves();
			}
			
			// -1 marks "no earlier record" for the results screen. It stays -1 unless this level
			// already has a save.
			userBestScore = -1;
			userBestTime = -1;
			
			// The game entry is checked first, so the level lookup runs only when that entry
			// exists.
			if (MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()) != null
			    && MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
				.gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString()) != null) {
				
				userBestScore = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
					.gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString())
					.score;
				
				userBestTime = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
					.gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString())
					.time;
				
			}
			
			t = System.TimeSpan.FromSeconds(userBestTime);
			
			niceBestTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
				t.Hours, 
				t.Minutes, 
				t.Seconds, 
				t.Milliseconds);
			
			// The earlier bests were read above, before this save, so the results screen compares
			// against the old record. The saved time is rounded to milliseconds: 12.34567 becomes
			// 12.346.
			MCP.userInfo.memberProfile.gameSaves.SaveLevel(thisGame.ToString(), currentDifficulty.ToString(), currentLevel.numberOfLevel, 
				levelScore, Mathf.Round(timer * 1000.0f) / 1000.0f); 
					
			// The posted time is the unrounded timer, along with the tier and custom difficulty
			// names.
			StartCoroutine(MCP.PostScores(
					MCP.userInfo.username,
					levelScore,
					timer,
					gameTitle,
					currentLevel.numberOfLevel,
					currentDifficulty.ToString(),
					currentLevel.customDifficulty.ToString(),
					MCP.getTimeStamp())
			);
			StartCoroutine(MCP.UpdateGames());
		}
		
		MenuScreen.sndManager.PlaySound(finished, false);
	}
	
	/// <summary>
	/// Run by Invoke from the Ready state. Clearing invokeSet lets the Go case schedule doAfterGo
	/// once.
	/// </summary>
	private void SwitchToGoState () {
		internalState = InternalState.Go;
		invokeSet = false;
		
		if (MenuScreen.sndManager != null) {
			MenuScreen.sndManager.PlaySound(Go, true);
		}
		
	}
	
	/// <summary>
	/// Ready, Go, Playing and LevelComplete return to Menu or LevelSelect, depending on how the
	/// level was opened, and close the game. LevelSelect goes to Menu, and any other state uses the
	/// base behaviour.
	/// </summary>
	public override void Back() {
		
		switch (internalState) {
			case InternalState.Ready:
			case InternalState.Go:
				if (levelLoadedUsingContinue) {
					internalState = InternalState.Menu;
				} else {
					internalState = InternalState.LevelSelect;
				}
				CloseGame();
				// Cancels the pending SwitchToGoState or start-method call, so the level does not
				// start after the player has backed out.
				CancelInvoke();
				break;
			case InternalState.Playing:
			case InternalState.LevelComplete:
				if (levelLoadedUsingContinue) {
					internalState = InternalState.Menu;
				} else {
					internalState = InternalState.LevelSelect;
				}
				CloseGame();
				break;
			
			case InternalState.LevelSelect:
				internalState = InternalState.Menu;
				break;
				
			default:
				base.Back();
				break;
		}
	}
	
	/// <summary>
	/// Closes any active session and cancels pending invokes before leaving through the base Back,
	/// whatever the state.
	/// </summary>
	protected override void Quit() {
		switch (internalState) {
		case InternalState.Playing:
		case InternalState.Paused:
		case InternalState.LevelComplete:
		case InternalState.Ready:
		case InternalState.Go:
			CloseGame();
			CancelInvoke();
			break;
		}
		
		base.Back();
	}
	
	/// <summary>
	/// Returns the first level with no save, scanning easy, then medium, then hard in list order,
	/// with its matching start method.
	/// </summary>
	private void GetContinueLevel(out DelegateAction del, out Level level) {
		// Default to easy level 1 at least
		
		if (MCP.userInfo != null && MCP.userInfo.memberProfile.gameSaves != null) {
			
			MCP.GameSave gameSave = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString());
			
			if(gameSave != null) {
				foreach (Level lev in gameLevelsEasy) {
					if (gameSave.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Easy.ToString()) == null) {
						del = StartEasyLevel;
						level = lev;
						return;
					}
				}
				
				foreach (Level lev in gameLevelsMedium) {
					if (gameSave.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Medium.ToString()) == null) {
						del = StartMediumLevel;
						level = lev;
						return;
					}
				}
				
				foreach (Level lev in gameLevelsHard) {
					if (gameSave.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Hard.ToString()) == null) {
						del = StartHardLevel;
						level = lev;
						return;
					}
				}
			}
		}
		
		// Default
		del = StartEasyLevel;
		// Used when there is no user, no save collection, no entry for this game, or every level
		// is saved. gameLevelsEasy must hold at least one level.
		level = gameLevelsEasy[0];
	}
	
	/// <summary>
	/// True only when the user, their save collection, this game's entry and an entry for this tier
	/// and level number all exist. The &amp;&amp; chain stops at the first missing one, so no Find
	/// runs on a null.
	/// </summary>
	private bool isLevelSaved(Level level, Difficulty difficulty) {
		if (MCP.userInfo != null && MCP.userInfo.memberProfile.gameSaves != null
		    && MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())!= null
		    && MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString())
		    .gameLevels.Find(x => x.difficulty == difficulty.ToString() && x.levelNumber == level.numberOfLevel) != null) {
			return true;
		}
		
		return false;
	}
}
