/*
 * Runs the shared menu and play state machine for several games on one GameObject; internalState
 * decides what DoGUI draws and how Back, Quit and Restart act. Start loads assets and the FAQ JSON
 * and caches best times; Update advances the timer, answers incoming challenges and runs one-off
 * achievement scans. Picking a level stores currentLevel and a start method in doAfterGo and
 * enters Ready; Invoke moves to Go after one second and calls that method by name half a second
 * later. Start*Level and StartNextLevel turn difficulty and level number into each game manager's
 * call, and LevelComplete clamps, saves and posts the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using System.Linq;
using Games;
using Games.Synapse;
using BrainBlocks = Games.BrainBlocks;
using RalraNex = Games.RalraNex;
using PuzzleSlider = Games.PuzzleSlider;
using Sudoku = Games.Sudoku;
using BlockPairs = Games.BlockPairs;
using HoneycombHex = Games.HoneycombHex;

//State Machine for all Games using the Games Menu System

public class GameBaseMenu : GameMenuScreen
{
	#region//Variables
	//Internal Menu
	public enum InternalState
	{// These are all the internal states for the games menu
		/// <summary>
		/// Only Playing advances the timer in Update. LevelSelect, Playing and LoadStats share one
		/// DoGUI case that draws nothing and only refreshes niceTime and the live medal. Paused has
		/// no DoGUI case and is handled only by Quit.
		/// </summary>
		Menu,
		LevelSelect,
		Playing,
		Paused,
		HighScores,
		LevelComplete,
        Ready,
		Go,
		Challenge,
        LoadStats
	}

    /// <summary>
    /// Member names double as save keys: thisGame.ToString() is matched against each save's
    /// gameName, so renaming a member stops it finding existing saves.
    /// </summary>
    public enum GameTitles
    {
        BrainBlocks,
        Sudoku,
        BlockPairs,
        RalraNex,
        PuzzleSlider,
        BeckysUnicorn,
        Synapse,
        ZingCraft,
        HoneycombHex
    }

    /// <summary>
    /// Gate the one-off Easy gold scans in Update; each scan clears its flag after one pass and
    /// Back sets both back to true.
    /// </summary>
    private bool checkBrainBlocksEasyGold = true;
    private bool checkBlockPairsEasyGold = true;

    /// <summary>
    /// Shown in the title bar and sent as the game name with score requests. Update compares it
    /// with the literal titles "Block Pairs" and "Brain Blocks", and DrawGameDescription with FAQ
    /// titles, so it must match those spellings. HoneycombHex overwrites it in Start and in the
    /// menu.
    /// </summary>
    public string gameTitle;
	public GameTitles thisGame;

	public InternalState internalState;
    public bool challenged = false;
	
	//Level things
	[System.Serializable]
	public class Level
	{
		/// <summary>
		/// Only the RalraNex branches read this variant to pick their StartGame code; its
		/// ToString() is also posted with every non-HoneycombHex score.
		/// </summary>
		public enum CustomOptionalDifficulty{
			one,
			two
		}
		
		public CustomOptionalDifficulty customDifficulty;
		public bool locked;
		/// <summary>
		/// 1-based position in its difficulty list. Lookups subtract 1 (bestTimeCache, times,
		/// several game level indexes), and StartNextLevel uses the raw value as the index of the
		/// next entry, so level 3 must sit at index 2 and level 4 at index 3.
		/// </summary>
		public int numberOfLevel;
	}

    public int difficulty;
	public int level;
	/// <summary>
	/// Challenge time to beat, built in RespondToChallenge and reset to an empty TimeSpan when
	/// going to the menu or continuing; the completion panel compares against it only when its
	/// Milliseconds component is above zero.
	/// </summary>
	public TimeSpan targetTime;
	/// <summary>
	/// Starts at zero width so the first DoGUI pass builds the layout; after that the layout is
	/// rebuilt only when Screen.width or Screen.height differs from it.
	/// </summary>
	private Rect screenSize = new Rect(0,0,0,0);
	private Rect topPanelRect;
	private Rect bottomPanelRect;

	private Vector2 goldLevelScrollPos;
	private Vector2 silverLevelScrollPos;
	private Vector2 bronzeLevelScrollPos;

	public enum Difficulty
	{
		Easy,
		Medium,
		Hard

	}

	/// <summary>
	/// Difficulty filter read by DrawHighScores and DoLevelScreen; it is separate from the menu tab
	/// kept in menuDifficultyState.
	/// </summary>
	private Difficulty selectedDifficulty;

    /// <summary>
    /// Best saved time per difficulty row (0 Easy, 1 Medium, 2 Hard) and level column (list
    /// position). Missing entries hold PositiveInfinity, which is never below a limit and so would
    /// rank bronze; callers test isLevelSaved first to show an empty star instead.
    /// </summary>
    private float[,] bestTimeCache;

	/// <summary>
	/// Lowest medal per difficulty as computed by SetBestStar: 3 gold, 2 silver, 1 bronze, 0 when
	/// the scan stopped at an unsaved level.
	/// </summary>
	private int minEasyReward;
	private int minMediumReward;
	private int minHardReward;
	/// <summary>
	/// Scratch medal texture shared by the menu grids and the completion screen; each caller
	/// assigns it just before drawing.
	/// </summary>
	private Texture star;

	//Variable for Hold To Scroll
	private Vector2 helpScrollVelocity;
	/// <summary>
	/// Hold-to-scroll state handed by ref to HandleTouchRects in Update; each list keeps its own
	/// velocity, hold time and scroll position, so switching tabs leaves the others untouched.
	/// </summary>
	private Vector2 hardScrollVelocity;
	private Vector2 mediumScrollVelocity;
	private Vector2 easyScrollVelocity;
	
	private float touchTimeHelp;
	private float touchTimeHard;
	private float touchTimeMedium;
	private float touchTimeEasy;
	
	//Stars
	private Texture star_empty;
	private Texture star_gold;
	private Texture star_silver;
	private Texture star_bronze;
	
	//Textures
	private Texture challengeTex;
	private Texture challengeTexWhite;
	private Texture continueTex;
	private Texture continueTexWhite;
	private Texture menuTex;
	private Texture menuTexWhite;
	private Texture retryTex;
	private Texture retryTexWhite;
	
	//List
	public List<GameBaseMenu.Level> gameLevelsEasy;
	public List<GameBaseMenu.Level> gameLevelsMedium;
	public List<GameBaseMenu.Level> gameLevelsHard;
	
	//Timers
	private float timer;
	private float timeStamp;
	
	//Time Holders
	private string niceTime; //This is the time that the player is on now
	private string niceBestTime; //this is the users best time
	
	//Variables
	private string player;
	private AudioClip finished;
	private TimeSpan t;
	private float levelScore;
	
	/// <summary>
	/// Previous best score and time for the finished level, -1 when LevelComplete finds no save;
	/// the completion panel hides the best-score and best-time lines for -1.
	/// </summary>
	private float userBestScore;
	private float userBestTime;
	
	/// <summary>
	/// Level in play or about to start; set by menu buttons, RespondToChallenge,
	/// updateLevelFromEditor and StartNextLevel. Restart reads null as no level chosen yet.
	/// </summary>
	private Level currentLevel;
	/// <summary>
	/// Difficulty of the level in play, set by each Start*Level method and by StartNextLevel when
	/// it rolls over; it picks limits, save keys and the retry and Restart start method.
	/// </summary>
	private Difficulty currentDifficulty;
	
	/// <summary>
	/// Set when the HIGHSCORES tab is pressed; the tab opens once MCP reports the scores arrived.
	/// highScoresReceived stops that automatic switch after View All has been used.
	/// </summary>
	private bool waitingForHighScores;
	private bool highScoresReceived;
	
	/// <summary>
	/// Set once ChoosePlayer has produced a name so the confirmation pop-up shows; cleared after
	/// the message is posted.
	/// </summary>
	private bool challengeSent;
	private AudioClip Go;
	
	//Delegates
	delegate void DelegateAction();
	/// <summary>
	/// Start method for the Go screen. DoGUI schedules it with Invoke using Method.Name, so it must
	/// name one of this component's own parameterless methods for Unity to find it.
	/// </summary>
	private DelegateAction doAfterGo;
	
	//Menus
	private bool invokeSet;
	/// <summary>
	/// While true, Update returns early in Playing, so neither the timer nor the later challenge
	/// and achievement checks run.
	/// </summary>
	private bool timerFrozen;
	private bool levelLoadedUsingContinue;

    private float bestEasyTime;
    private float bestMediumTime;
    private float bestHardTime;

    
    //Main Menu
	private Rect menuRightPanel;
	private Rect menuLeftPanel;
	
	/// <summary>
	/// Difficulty tab shown in the menu's right panel; it decides which list Update feeds touches
	/// to and which grid DoGUI draws.
	/// </summary>
	private Difficulty menuDifficultyState;
	public enum InfoState
    {
        help,
        highscores
    }
    /// <summary>
    /// Left-panel tab: help shows the FAQ text, highscores shows the top ten.
    /// </summary>
    private InfoState menuInfoState;

    //Help Things
	private Vector2 helpScrollPosition;
	private float helpHeight;
	
	private Vector2 highScoreScrollPosition;
	private float highscoreHeight;

    //Star Limits
    private Vector2 easyScrollPosition;
    /// <summary>
    /// Scroll content heights of the three level grids, derived in DoGUI's layout block from each
    /// list's size and the star size.
    /// </summary>
    private float easyHeight;
    private Vector2 mediumScrollPosition;
    private float mediumHeight;
    private Vector2 hardScrollPosition;
    private float hardHeight;

	/// <summary>
	/// Shape of each object in the GameFAQFile JSON array; LitJson fills the public fields by name
	/// in Start. DrawGameDescription shows every entry whose title equals gameTitle.
	/// </summary>
	public class Game_FAQ
	{
		public string title;
		public string mainText;
		public string subText;
	}

    public class TmpFAQ
    {
        public string title;
        public string mainText;
        public string subText;
    }

    //GameFAQFile
    private TextAsset gameFaqsText;
	/// <summary>
	/// Parsed once in Start and filtered by gameTitle on each draw of the help tab.
	/// </summary>
	private List<Game_FAQ> gameFaqs;
    private List<TmpFAQ> tmpFaqs;
	
	/// <summary>
	/// Horizontal step between level buttons; equal to starSize, which is 22.5% of the right
	/// panel's width.
	/// </summary>
	private float starOffset;
	private float starSize;

    //Honey Hive stuff
    private Texture hexPickerTex;
    private Texture freezeTex;
    private Texture colourBombTex;
    private Texture timeWarpTex;
    private Texture honeyBombTex;
    private Texture zingBitIcon;

    //Synapse level times
    private int[] times;
	#endregion

	// Use this for initialization
	void Start ()
    {
		Init();
        HideAllAvatars();

		// Resources.Load returns null for a missing path and the as casts give null for a wrong
		// type, so a bad asset name surfaces only later as a missing texture or a silent sound.
		finished = Resources.Load("Audio/ZingUpGUISounds_Default/Default_Acheivement2") as AudioClip;
		star_empty = Resources.Load("GUI/star_empty") as Texture;
		star_gold = Resources.Load("GameIcons/game_gold") as Texture;
		star_silver = Resources.Load("GameIcons/game_silver") as Texture;
		star_bronze = Resources.Load("GameIcons/game_bronze") as Texture;
		
		challengeTex = Resources.Load("GameIcons/game_challenge") as Texture;
		challengeTexWhite = Resources.Load("GameIcons/game_challenge_white") as Texture;
		continueTex = Resources.Load("GameIcons/game_next") as Texture;
		continueTexWhite = Resources.Load("GameIcons/game_next_white") as Texture;
		menuTex = Resources.Load("GameIcons/game_menu") as Texture;
		menuTexWhite = Resources.Load("GameIcons/game_menu_white") as Texture;
		retryTex = Resources.Load("GameIcons/game_retry") as Texture;
		retryTexWhite = Resources.Load("GameIcons/game_retry_white") as Texture;

        hexPickerTex = Resources.Load("Games/hhbomb_colpicker") as Texture;
        freezeTex = Resources.Load("Games/hhbomb_freeze") as Texture;
        colourBombTex = Resources.Load("Games/hhbomb_colourbomb") as Texture;
        timeWarpTex = Resources.Load("Games/hhbomb_time") as Texture;
        honeyBombTex = Resources.Load("Games/hhbomb_bomb") as Texture;
        zingBitIcon = Resources.Load("GUI/zingbit_icon") as Texture;
		Go = Resources.Load("Audio/GamesShared/Go") as AudioClip;//audio package
        
        gameFaqsText =  Resources.Load("GameFAQFile") as TextAsset;
        // LitJson maps each object's title, mainText and subText onto Game_FAQ; if GameFAQFile is
        // absent, gameFaqsText is null and this line throws.
        gameFaqs = JsonMapper.ToObject<List<Game_FAQ>>(gameFaqsText.text);

        //Set achievement values
        CacheBestTimes();
        
        // Before this, CacheBestTimes fills bestTimeCache so menu drawing and Update's achievement
        // scans can read it. HoneycombHex fixes its title and requests scores with zero counts for
        // all three difficulties; other games send their list sizes, and only when a user is
        // logged in.
        if (thisGame == GameTitles.HoneycombHex)
        {
            gameTitle = "Honeycomb Hex";
            StartCoroutine(MCP.GetScores(MCP.userInfo.username, gameTitle, 0, 0, 0));
        }
        else
        {
            if(MCP.userInfo != null)
                StartCoroutine(MCP.GetScores(MCP.userInfo.username, gameTitle, gameLevelsEasy.Count, gameLevelsMedium.Count, gameLevelsHard.Count));
        }
	}
	
	/// <summary>
	/// Jumps straight into the challenged level, skipping Ready and Go, and arms targetTime for the
	/// completion panel. levelNumber is 1-based, so "3" selects index 2 of the named difficulty
	/// list; an unknown levelDif string starts nothing.
	/// </summary>
	public void RespondToChallenge(){
		internalState = InternalState.LevelSelect;

        // RalraNex's manager is returned to its menu state before the start method below launches
        // a level on it.
        switch (thisGame)
        {
            case GameTitles.RalraNex:
		        gameObject.GetComponent<RalraNex.GameManager>().gameState = RalraNex.GS.Menu;
                break;
        }


        switch (MCP.gameChallengeInfo.levelDif)
        {
            case "easy":
                currentLevel = gameLevelsEasy[int.Parse(MCP.gameChallengeInfo.levelNumber) - 1];
                doAfterGo = StartEasyLevel;
                StartEasyLevel ();
                break;
		case "medium":
                currentLevel = gameLevelsMedium[int.Parse(MCP.gameChallengeInfo.levelNumber) - 1];
                doAfterGo = StartMediumLevel;
                StartMediumLevel ();
                break;
		case "hard":
                currentLevel = gameLevelsHard[int.Parse(MCP.gameChallengeInfo.levelNumber) - 1];
                doAfterGo = StartHardLevel;
                StartHardLevel ();
                break;
        }

		// levelTime uses the same HH:MM:SS:mmm layout as niceTime, read into hours, minutes,
		// seconds and milliseconds; e.g. "00:01:05:250" gives 1 min 5.25 s. Fewer than four parts
		// or a non-number throws.
		string[] parts = MCP.gameChallengeInfo.levelTime.Split(':');

		targetTime = new TimeSpan(0, int.Parse (parts [0]), int.Parse (parts [1]), int.Parse (parts [2]), int.Parse (parts [3]));
		invokeSet = false;
		levelLoadedUsingContinue = false;
        
		// Clearing gameChallengeInfo after use is what stops Update from calling this again on the
		// next frame.
		challenged = false;
    	//Reset game info    	
    	MCP.gameChallengeInfo = null;
	}

	// Update is called once per frame
	void Update ()
    {
		UpdateScreen();
		
		//Help
		HandleTouchRects(menuLeftPanel, ref touchTimeHelp, ref helpScrollVelocity, ref helpScrollPosition);
		// The help panel always gets touch handling; the right panel gets it only for the
		// difficulty tab on show, with that tab's own scroll state.
		if(menuDifficultyState == Difficulty.Easy)
		{
			HandleTouchRects(menuRightPanel, ref touchTimeEasy, ref easyScrollVelocity, ref easyScrollPosition);
		}
		if(menuDifficultyState == Difficulty.Medium)
		{
			HandleTouchRects(menuRightPanel, ref touchTimeMedium, ref mediumScrollVelocity, ref mediumScrollPosition);
		}
		if(menuDifficultyState == Difficulty.Hard)
		{
			HandleTouchRects(menuRightPanel, ref touchTimeHard, ref hardScrollVelocity, ref hardScrollPosition);
		}
		
		// Level lists only scroll vertically, so horizontal offsets are forced to zero each frame;
		// bronzeLevelScrollPos.x is the offset the hard grid and DoLevelScreen hand to DoButton's
		// culling.
		bronzeLevelScrollPos.x = 0;
		silverLevelScrollPos.x = 0;
		goldLevelScrollPos.x = 0;
		
      	// Timer.
		switch(internalState)
		{
            case InternalState.Playing:
			
                // This return leaves Update entirely, so a frozen timer also postpones the
                // challenge and achievement checks below until it unfreezes.
                if(timerFrozen) return;
			
                // The timer toals all the time taken.
                timer += Time.deltaTime;
			
                // The time stamp is used to check if 1 second has passed.
                timeStamp += Time.deltaTime;
				break;
		}

		//Challenges
		if(MCP.gameChallengeInfo != null && 
			MCP.gameChallengeInfo.gameName != null && MCP.gameChallengeInfo.gameName != string.Empty){
			// Any non-empty incoming game name starts the challenge, whatever internalState is at
			// the time.
			RespondToChallenge();
		}

        //Achievements
        if (gameTitle == "Block Pairs" && checkBlockPairsEasyGold)
        {
            // Counts saved Easy levels finished under the gold limit, once among levels 1–5 and
            // once among 1–11; e.g. golds on levels 1–4 and 6–11 give 4 and 10, so neither award
            // is made. Reaching 5 passes 3 and reaching 11 passes 15 to ProcessAchievement.
            int goldCount = 0, goldCountLvl5 = 0;
            foreach (GameBaseMenu.Level l in gameLevelsEasy)
            {
                if (!isLevelSaved(l, Difficulty.Easy))
                {
                    continue;
                }
                bestEasyTime = GetBestTimes(l, Difficulty.Easy);

                int goldLimit = 0;
                switch (thisGame)
                {
                    case GameTitles.Synapse:
                        goldLimit = times[l.numberOfLevel - 1];
                        break;
                    default:
                        goldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, l)[0];
                        break;
                }

                if (bestEasyTime < goldLimit && l.numberOfLevel <= 5)
                    goldCountLvl5++;

                if (bestEasyTime < goldLimit && l.numberOfLevel <= 11)
                    goldCount++;

            }
            if (goldCountLvl5 >= 5)
            {
                ProcessAchievement(3);
            }
            if (goldCount >= 11)
            {
                ProcessAchievement(15);
            }
            // Cleared after one pass so the scan does not repeat every frame; Back sets it true
            // again, so it reruns on the next visit to the menu.
            checkBlockPairsEasyGold = false;
        }
        if (gameTitle == "Brain Blocks" && checkBrainBlocksEasyGold)
        {
            // Every saved Easy level under gold counts here, whatever its number; thirty or more
            // passes 18 to ProcessAchievement.
            int goldCountLvl30 = 0;
            foreach (GameBaseMenu.Level l in gameLevelsEasy)
            {
                if (!isLevelSaved(l, Difficulty.Easy))
                {
                    continue;
                }
                bestEasyTime = GetBestTimes(l, Difficulty.Easy);
                int goldLimit = 0;
                switch (thisGame)
                {
                    case GameTitles.Synapse:
                        goldLimit = times[l.numberOfLevel - 1];
                        break;
                    default:
                        goldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, l)[0];
                        break;
                }

                if (bestEasyTime < goldLimit)
                {
                   goldCountLvl30++;
                }

            }
            if (goldCountLvl30 >= 30)
            {
               ProcessAchievement(18);
            }
            // Cleared for the same reason as the Block Pairs flag: one scan per menu visit.
            checkBrainBlocksEasyGold = false;
        }
	}

	#region//Timer Methods
	// Resets the timer to 0.
	public void ResetTimer()
	{
	    timer = 0;
	}

    public void FreezeTimer()
    {
        timerFrozen = true;
    }

    public void UnFreezeTimer()
    {
        timerFrozen = false;
    }

    /// <summary>
    /// Unity's Invoke calls UnFreezeTimer by name after time seconds of scaled game time; a
    /// CancelInvoke elsewhere drops a pending unfreeze along with the countdown calls.
    /// </summary>
    public void FreezeTimerFor(float time)
    {
        FreezeTimer();
        Invoke("UnFreezeTimer", time);
    }

    /// <summary>
    /// lvl is a 0-based index across the Easy, Medium and Hard lists laid end to end. With 10 Easy
    /// and 8 Medium levels, lvl 12 picks gameLevelsMedium[2] at Medium and lvl 18 picks
    /// gameLevelsHard[0]; an index at or past the total only logs a message.
    /// </summary>
    public void updateLevelFromEditor(int lvl)
    {
        if (lvl < gameLevelsEasy.Count)
        {
            currentLevel = gameLevelsEasy[lvl];
            currentDifficulty = Difficulty.Easy;
        }
        else if (lvl < gameLevelsEasy.Count + gameLevelsMedium.Count)
        {
            currentLevel = gameLevelsMedium[lvl - gameLevelsEasy.Count];
            currentDifficulty = Difficulty.Medium;
        }
        else if (lvl < gameLevelsEasy.Count + gameLevelsMedium.Count + gameLevelsHard.Count)
        {
            currentLevel = gameLevelsHard[lvl - gameLevelsEasy.Count - gameLevelsMedium.Count];
            currentDifficulty = Difficulty.Hard;
        }
        else
        {
            Debug.Log("Please add this level into the GameBaseMenu script in the Scene!");
        }
    }

	#endregion   
 	
	#region//Challenge Methods
    // ---------------------- Challenge Someone ----------------------------
    private string ChoosePlayer(){
		// Immediate-mode friend picker, called on every GUI pass while in Challenge. It returns
		// the chosen friend's username on the pass its button is pressed and an empty string
		// otherwise, so the caller keeps calling until a name comes back.
		GUI.Box(new Rect(screenSize.width * 0.10f, screenSize.height * 0.10f, screenSize.width * 0.8f, screenSize.height * 0.8f), string.Empty, "BackPanel");
		
		GUI.BeginGroup(new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f, screenSize.width * 0.8f, screenSize.height * 0.8f));
		{
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            
			if(MCP.userInfo == null)
				GUI.Label(new Rect(screenSize.width * 0.5f, screenSize.height * 0.075f, screenSize.width * 0.75f, screenSize.height * 0.15f), "No MCP data", "MainLabelLeft");
			if(MCP.userInfo != null)
			{
				GUI.Box(new Rect(screenSize.width * 0.05f, screenSize.height * 0.2f, screenSize.width * 0.9f, screenSize.height * 0.7f), string.Empty, "MainLabelLeft");
				
				//Sub Topper
				GUI.BeginGroup(new Rect(screenSize.width * 0.05f, screenSize.height * 0.1f + screenSize.height * 0.065f, screenSize.width * 0.95f, screenSize.height * 0.075f));
				{
					GUI.Box(new Rect(screenSize.width * 0.005f, 0, screenSize.width * 0.03f, screenSize.width * 0.0325f), string.Empty, "MainLabelLeft");
					GUI.Box(new Rect(screenSize.width * 0.1f, 0, screenSize.width * 0.195f, screenSize.width * 0.0325f), MCP.Text(1709), "MainLabelLeft");
					GUI.Box(new Rect(screenSize.width * 0.305f, 0, screenSize.width * 0.195f, screenSize.width * 0.0325f), MCP.Text(1710), "MainLabelLeft");
	      		}
				GUI.EndGroup();
				
				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
				// The list's content height is a fixed 2000 pixels and its width follows
				// topPanelRect, which DoGUI's layout block sets.
				scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width * 0.05f, screenSize.height * 0.275f, screenSize.width * 0.8f, screenSize.height * 0.6f), scrollPosition, new Rect(0, 0, topPanelRect.width * 0.87f, 2000), false, false, "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				// List the friends---
				float i = 0;
				if(MCP.userInfo.friend_list != null){
					foreach (MCP.Friend f in MCP.userInfo.friend_list.friends)
					{
						GUI.Box(new Rect(screenSize.width * 0.1f, i, screenSize.width * 0.195f, screenSize.width * 0.0325f), " " + f.firstName, "MainLabelLeft");
						GUI.Box(new Rect(screenSize.width * 0.305f, i, screenSize.width * 0.195f, screenSize.width * 0.0325f), " " + f.lastName, "MainLabelLeft");
						
						if (DoButton(new Rect(screenSize.width * 0.6f, i, screenSize.width * 0.125f, screenSize.width * 0.0325f), MCP.Text(1711), "MainButton", true))
						{
							// Returning from inside the loop skips the EndGroup at the bottom, so
							// the outer group opened above is ended here first.
							GUI.EndGroup();
							return f.username;
						}
						
						// Each friend row steps down 7.5% of the screen height.
						i += screenSize.height * 0.075f;
					}
				}
				GUI.EndScrollView();
			}
			else
			{
				GUI.Label(topPanelRect, MCP.Text(1712));
			}
      	}
		GUI.EndGroup();
		return string.Empty;
	}
	
	/// <summary>
	/// Posts a private challenge message to toUsername. The text joins the sender's username,
	/// localized fragments, niceTime (the last finished run in HH:MM:SS:mmm), the difficulty name,
	/// the level number and gameTitle; MCP.Text(1711) also titles the message.
	/// </summary>
	private void ChallengePlayer(string toUsername){
		string _username = MCP.userInfo.username; 
		string _title = MCP.Text(1711);
		string _message = string.Empty;
		string _gameName = gameTitle;
		string _gameDifficulty = currentDifficulty.ToString();
		
		string _niceTime = this.niceTime;
		string _messageSource = _message; 
		
		_message = 	_messageSource + _username + " " + MCP.Text(1713) + " " + _niceTime + " " + MCP.Text(1714) + " " + _gameDifficulty + " " +currentLevel.numberOfLevel + " " + MCP.Text(1715) +  " " + _gameName + "!";
		Debug.Log("Challenge message: " + _message);
		StartCoroutine(MCP.PostPrivateMessage(toUsername, MCP.userInfo.username, _title, _message, "4"));
	}
    #endregion

    /// <summary>
    /// Fills bestTimeCache from the saved entries of thisGame, one row per difficulty and one
    /// column per list position, sized to the three lists combined. Any break in the lookup chain,
    /// such as no user, no entry for the game or no entry for the level, throws inside the try and
    /// leaves PositiveInfinity. Rerun it after saves change so the menu shows fresh medals.
    /// </summary>
    public void CacheBestTimes()
    {
        int totalLevelAmt = gameLevelsEasy.Count + gameLevelsMedium.Count + gameLevelsHard.Count;
        bestTimeCache = new float[3, totalLevelAmt];
        for (int i = 0; i < 3; i++)
        {
            switch (i)
            {
                case 0:
                    for (int levEasy = 0; levEasy < gameLevelsEasy.Count; levEasy++)
                    {
                        // A save entry matches on both the difficulty name and numberOfLevel, so
                        // the column (list position) and the stored number line up only when the
                        // list is ordered by number.
                        try
                        {
                            bestTimeCache[i, levEasy] =
                                MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.difficulty == Difficulty.Easy.ToString() && x.levelNumber == gameLevelsEasy[levEasy].numberOfLevel).time;
                        }
                        catch
                        {
                            bestTimeCache[i, levEasy] = float.PositiveInfinity;
                        }
                    }
                    break;
                case 1:
                    for (int levMed = 0; levMed < gameLevelsMedium.Count; levMed++)
                    {
                        try
                        {
                            bestTimeCache[i, levMed] =
                                MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.difficulty == Difficulty.Medium.ToString() && x.levelNumber == gameLevelsMedium[levMed].numberOfLevel).time;
                        }
                        catch
                        {
                            bestTimeCache[i, levMed] = float.PositiveInfinity;
                        }
                    }
                    break;
                case 2:
                    for (int levHard = 0; levHard < gameLevelsHard.Count; levHard++)
                    {
                        try
                        {
                            bestTimeCache[i, levHard] =
                                MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.difficulty == Difficulty.Hard.ToString() && x.levelNumber == gameLevelsHard[levHard].numberOfLevel).time;
                        }
                        catch
                        {
                            bestTimeCache[i, levHard] = float.PositiveInfinity;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the cache by numberOfLevel - 1, relying on level numbers matching list positions;
    /// level 1 reads column 0. Only callers that already passed isLevelSaved get a real time; a
    /// missing save yields PositiveInfinity.
    /// </summary>
    public float GetBestTimes(Level level, Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Difficulty.Easy:
                return bestTimeCache[0, level.numberOfLevel - 1];
            case Difficulty.Medium:
                return bestTimeCache[1, level.numberOfLevel - 1];
            case Difficulty.Hard:
                return bestTimeCache[2, level.numberOfLevel - 1];
            default:
                return 0;
        }
    }

    /// <summary>
    /// Walks each difficulty and records the lowest medal reached in minEasyReward, minMediumReward
    /// and minHardReward. The first unsaved level sets 0 and stops that difficulty's scan.
    /// Otherwise the value only moves down: gold, silver, gold gives 3, 2, 2.
    /// </summary>
    public void SetBestStar()
    {
        //Easy
		foreach(GameBaseMenu.Level thisLevel in gameLevelsEasy )
      	{
			if(!isLevelSaved (thisLevel, Difficulty.Easy))
			{
				minEasyReward = 0;
				break;
			}
			
			bestEasyTime = GetBestTimes (thisLevel, Difficulty.Easy);
		    
			// Values 1 and 2 are left as they are so a lower medal found earlier is not raised
			// back to gold.
			if(minEasyReward != 2 && minEasyReward != 1)
      			minEasyReward = 3;
			
			// Synapse takes its limits from times, with silver twice gold; the other games ask
			// GameLimits, whose first entry is the gold limit and second the silver limit.
			int goldLimit = 0;
			int silverLimit = 0;
			switch(thisGame)
			{
            case GameTitles.Synapse:
				goldLimit = times[thisLevel.numberOfLevel - 1];
				silverLimit = times[thisLevel.numberOfLevel - 1] * 2;
				break;
			default:
				goldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, thisLevel)[0];
				silverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, thisLevel)[1];
				break;
			}

			//Gold
			if(bestEasyTime < goldLimit)
			{
				//Do Nothing
			}
			//Silver
			else if(bestEasyTime < silverLimit)
			{
				// Silver caps the running value at 2; a gold level leaves it unchanged.
				if(minEasyReward > 2)
					minEasyReward = 2;
			}
			//Bronze
			else
			{
				if(minEasyReward > 1)
					minEasyReward = 1;
			}
		}
		
		//Medium
		foreach(GameBaseMenu.Level thisLevel in gameLevelsMedium )
		{
			// Same rules as the Easy pass, against Medium limits.
			if(!isLevelSaved (thisLevel, Difficulty.Medium))
			{
				minMediumReward = 0;
				break;
			}
			
			bestMediumTime = GetBestTimes (thisLevel, Difficulty.Medium);
			
			if(minMediumReward != 2 && minMediumReward != 1)
				minMediumReward = 3;
			
			int goldLimit = 0;
			int silverLimit = 0;
			switch(thisGame)
			{
            case GameTitles.Synapse:
				goldLimit  = times[thisLevel.numberOfLevel - 1];
				silverLimit  = times[thisLevel.numberOfLevel - 1] * 2;
				break;
			default:
				goldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Medium, thisLevel)[0];
				silverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Medium, thisLevel)[1];
				break;
			}

			//Gold
			if(bestMediumTime < goldLimit)
			{
				//Do Nothing
			}
			//Silver
			else if(bestMediumTime < silverLimit)
			{
				if(minMediumReward > 2)
					minMediumReward = 2;
			}
			//Bronze
			else
			{
				if(minMediumReward > 1)
					minMediumReward = 1;
			}
        }
		
		//Hard
		foreach(GameBaseMenu.Level thisLevel in gameLevelsHard )
		{
			// Same rules again for Hard.
			if(!isLevelSaved (thisLevel, Difficulty.Hard))
			{
				minHardReward = 0;
				break;
			}
			
			bestHardTime = GetBestTimes (thisLevel, Difficulty.Hard);
			
			if(minHardReward != 2 && minHardReward != 1)
				minHardReward = 3;
			
			int goldLimit = 0;
			int silverLimit = 0;
			switch(thisGame)
			{
            case GameTitles.Synapse:
				goldLimit = times[thisLevel.numberOfLevel - 1];
				silverLimit = times[thisLevel.numberOfLevel - 1] * 2;
				break;
			default:
				goldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Hard, thisLevel)[0];
				silverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Hard, thisLevel)[1];
				break;
			}

			//Gold
			if(bestHardTime < goldLimit)
			{
				//Do Nothing
			}
			//Silver
			else if(bestHardTime < silverLimit)
			{
				if(minHardReward > 2)
					minHardReward = 2;
			}
			//Bronze
			else
			{
				if(minHardReward > 1)
					minHardReward = 1;
			}
        }
    }

    /// <summary>
    /// Finds the map day whose dayIndex string equals dayToAward and marks it completed. Only a day
    /// that was "0" triggers MCP.UpdateMapAchievements, so later scans that find it at "1" send
    /// nothing. With no match, the change lands on a fresh MapDay that is not in the list.
    /// </summary>
    private void ProcessAchievement(int dayToAward)
    {
        bool playAchAnimation = false;
        MCP.MapDay newMapDayAchievement = new MCP.MapDay();
        //This is the desired achievement
        foreach (MCP.MapDay m in MCP.userInfo.memberProfile.newMapAchievements.mapDays)
        {
            if (m.dayIndex == dayToAward.ToString())
            {
                newMapDayAchievement = m;
                break;
            }
        }

        if (newMapDayAchievement.completed == "0")
        {
            newMapDayAchievement.completed = "1";
            playAchAnimation = true;
        }

        if (playAchAnimation && MCP.userInfo.memberProfile.newMapAchievements != null &&
            MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count > 0)
        {
            StartCoroutine(MCP.UpdateMapAchievements());
        }


    }

	#region//GUI
	/// <summary>
	/// Called on every GUI pass. It rebuilds the layout when the screen size changes, then draws
	/// the screen for internalState; most state changes come from button presses inside these
	/// cases.
	/// </summary>
	public override void DoGUI()
	{
		DoSideGizmo();
		
    	// Panel rects, star size and grid heights depend only on the screen size, so they are
    	// rebuilt here rather than on every pass.
    	if(screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect(screenSize.width * 0.21f, screenSize.height * 0.07f, screenSize.width * 0.70f, screenSize.height * 0.315f);
			bottomPanelRect = new Rect(screenSize.width * 0.21f, screenSize.height * 0.08f + screenSize.height * 0.275f * 2, screenSize.width * 0.7f, screenSize.height * 0.315f);
			
			// The left panel takes a third of 96% of the width and the right panel the remaining
			// two thirds less a gap: at 1000 px wide the left is 320 px, the right 620 px starting
			// at x 360.
			menuLeftPanel = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f, screenSize.width * 0.96f/3, screenSize.height * 0.90f - screenSize.width * 0.02f);
			menuRightPanel = new Rect(screenSize.width * 0.04f + menuLeftPanel.width, screenSize.height * 0.1f, menuLeftPanel.width * 2 - screenSize.width * 0.02f, screenSize.height * 0.90f - screenSize.width * 0.02f);
			
			// At that width starSize is 620 × 0.225 = 139.5 px.
			starSize = menuRightPanel.width * 0.225f;
			starOffset = starSize;
			
			// The loops below replay the wrap rule the grids use when drawing: a row is added
			// whenever the next button would pass 85% of the panel width. With a 620 px panel the
			// limit is 527 px and four 139.5 px steps fit per row, so every fourth level adds
			// starSize plus 5% of the panel height.
			float levelX = menuRightPanel.width * 0.05f;
			
			//Height is calculated for three difficulties
			for(int i = 0; i < gameLevelsEasy.Count; i++)
			{
				if(levelX + starOffset > menuRightPanel.width * 0.85f)
				{
					easyHeight += starSize + menuRightPanel.height * 0.05f;
					levelX = menuRightPanel.width * 0.05f;
				}
				else
				{
					levelX += starOffset;
				}
			}
			
			levelX = menuRightPanel.width * 0.05f;
			
			for(int i = 0; i < gameLevelsMedium.Count; i++)
			{
				if(levelX + starOffset > menuRightPanel.width * 0.85f)
				{
					mediumHeight += starSize + menuRightPanel.height * 0.05f;
					levelX = menuRightPanel.width * 0.05f;
				}
				else
				{
					levelX += starOffset;
				}
			}
			
			levelX = menuRightPanel.width * 0.05f;
			
			for(int i = 0; i < gameLevelsHard.Count; i++)
			{
				if(levelX + starOffset > menuRightPanel.width * 0.85f)
				{
					hardHeight += starSize + menuRightPanel.height * 0.05f;
					levelX = menuRightPanel.width * 0.05f;
				}
				else
				{
					levelX += starOffset;
				}
			}
			
			// One more starOffset leaves room for the last, partly filled row.
			easyHeight += starOffset;
			mediumHeight += starOffset;
			hardHeight += starOffset;
		}
		
		// Size of the list being played, which the completion screen compares with numberOfLevel
		// to spot the last level of a difficulty.
		int howManyLevels = 0;
		switch(currentDifficulty)
		{
		case Difficulty.Easy:
			howManyLevels = gameLevelsEasy.Count;
			break;
		case Difficulty.Medium:
			howManyLevels = gameLevelsMedium.Count;
			break;
		case Difficulty.Hard:
			howManyLevels = gameLevelsHard.Count;
			break;
		}

		switch(internalState)
		{
			
			// Menu.
        case InternalState.Menu:
            DoTitleBar(gameTitle);
				// Content
				GUI.Box(menuRightPanel, string.Empty, "BackPanel");
				GUI.Box(menuLeftPanel, string.Empty, "BackPanel");
				
			GUI.BeginGroup(menuLeftPanel);
				
				float panelWidth = menuLeftPanel.width * 0.9f/2;
				float panelHeight = menuLeftPanel.height * 0.075f;
				float marginX = menuLeftPanel.width * 0.05f;
				
				switch(menuInfoState)
				{
				// HELP
				case InfoState.help:
					// Pressing the tab that is already shown does nothing.
					if(DoButton(new Rect(marginX, marginX, panelWidth, panelHeight), "HELP", menuInfoState == InfoState.help ? "TabLeftMagenta" : "TabLeftWhite", true))
					{
					}
					
					// Pressing HIGHSCORES only starts waiting, and only with a user and no wait
					// already running; the tab opens further down once MCP.highScoresRecieved is
					// set.
					if(DoButton(new Rect(marginX + panelWidth, marginX, panelWidth, panelHeight), "HIGHSCORES", menuInfoState == InfoState.highscores ? "TabRightMagenta" : "TabRightWhite", true) && MCP.userInfo != null && !waitingForHighScores)
					{
						waitingForHighScores = true;
					}
					
					// HoneycombHex's title is forced before the FAQ lookup, which matches
					// gameTitle against FAQ titles.
					if(thisGame == GameTitles.HoneycombHex)
					{
						gameTitle = "Honeycomb Hex";
						DrawGameDescription(menuLeftPanel);
					}
					else
					{
						DrawGameDescription(menuLeftPanel);
					}
					break;
					
					// HIGHSCORES
				case InfoState.highscores:
					
					if(DoButton (new Rect(marginX, marginX, panelWidth, panelHeight), "HELP", menuInfoState == InfoState.help ? "TabLeftMagenta" : "TabLeftWhite", true))
					{
						menuInfoState = InfoState.help;
						waitingForHighScores = false;
					}
					
					if(DoButton(new Rect(marginX + panelWidth, marginX, panelWidth, panelHeight), "HIGHSCORES", menuInfoState == InfoState.highscores ? "TabRightMagenta" : "TabRightWhite", true))
					{
						
					}
					
					// Now just do normal high scores stuff.
					if(DrawHighScores(menuLeftPanel))
					{
						// On View All the game name is handed to MCP and the high-score screen
						// loads; highScoresReceived then stops the automatic switch below from
						// reopening the tab.
						MCP.currentGameName = gameTitle;
						
						LoadMenu("HighScores_Screen");
						
						highScoresReceived = true;
					}
					break;
				}
				
			GUI.EndGroup();
				
			//this part is used to resize the menu if it loads the game highscores later
				if(MCP.userInfo != null && waitingForHighScores && MCP.highScoresRecieved && !highScoresReceived)
				{
					// Opens the high-score tab once a requested result has arrived.
					menuInfoState = InfoState.highscores;
				}
			
			GUI.BeginGroup(menuRightPanel);
			
				panelWidth = menuRightPanel.width * 0.9f/3;
				float levelPosX = menuRightPanel.width * 0.025f;
				float levelPosY = menuRightPanel.height * 0.1f;
				
				// HoneycombHex has no level grid: one PLAY button spans all three tab widths, and
				// priced icons are drawn in two columns, three on the left and two on the right.
				if(thisGame == GameTitles.HoneycombHex)
				{
					// PLAY enters Ready without setting currentLevel or doAfterGo; the Go case
					// starts HoneycombHex by switching to Playing directly.
					if(DoButton(new Rect(marginX, marginX, panelWidth * 3 + marginX * 2, panelHeight), "PLAY", "MainButton", true))
					{
						internalState = InternalState.Ready;
						invokeSet = false;
					}
					
					float textX = menuRightPanel.width * 0.15f;
					float iconY = menuRightPanel.height * 0.15f;
					DrawHoneyHexMenuIcon(hexPickerTex, new Rect(textX, iconY, menuRightPanel.width * 0.15f, menuRightPanel.width * 0.15f), "HEX PICKER", 4);
					iconY += menuRightPanel.height * 0.2f;
					DrawHoneyHexMenuIcon(colourBombTex, new Rect(textX, iconY, menuRightPanel.width * 0.15f, menuRightPanel.width * 0.15f), "COLOR BOMB", 4);
					iconY += menuRightPanel.height * 0.2f;
					DrawHoneyHexMenuIcon(honeyBombTex, new Rect(textX, iconY, menuRightPanel.width * 0.15f, menuRightPanel.width * 0.15f), "BOMB", 8);
					
					//reset vars
					iconY = menuRightPanel.height * 0.15f;
					// The second column starts at 55% of the panel width.
					textX = menuRightPanel.width - menuRightPanel.width * 0.45f;
					DrawHoneyHexMenuIcon(freezeTex, new Rect(textX, iconY, menuRightPanel.width * 0.15f, menuRightPanel.width * 0.15f), "FREEZE", 6);
					iconY += menuRightPanel.height * 0.2f;
					DrawHoneyHexMenuIcon(timeWarpTex, new Rect(textX, iconY, menuRightPanel.width * 0.15f, menuRightPanel.width * 0.15f), "TIME WARP", 2);

				}
				else
				{
			switch(menuDifficultyState)
			{
			case Difficulty.Easy:
				levelPosX = menuRightPanel.width * 0.025f;
				levelPosY = menuRightPanel.height * 0.1f;
				// Loads Synapse's times before the medal limits below index into them; for other
				// games it does nothing.
				LoadStats();
				
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
				// Content height comes from easyHeight, so the list scrolls only as far as the
				// layout block computed.
				easyScrollPosition = GUI.BeginScrollView(new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.125f, menuRightPanel.width * 0.9f, menuRightPanel.height * 0.85f), easyScrollPosition, new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.1f, menuRightPanel.width * 0.85f, easyHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				foreach(Level easyLevel in gameLevelsEasy)
				{
					//Only draw the levels inside the visible area
					bool easyVisible = levelPosY > easyScrollPosition.y - menuRightPanel.height * 0.125f && levelPosY < easyScrollPosition.y + menuRightPanel.height * 0.85f + starSize;
					
					// Buttons are drawn only for rows near the scroll window: a row counts when it
					// lies between 12.5% of the panel height above the scroll offset and one star
					// beyond the view's bottom. Hidden rows still advance the position so the grid
					// keeps its layout.
					if(easyVisible)
					{
						// An unsaved level gets the empty star; a saved one gets a medal from its
						// cached best time against that level's limits.
						if(!isLevelSaved(easyLevel, Difficulty.Easy))
						{
							star = star_empty;
						}
						else
						{
							bestEasyTime = GetBestTimes(easyLevel, Difficulty.Easy);
							
							int levelGoldLimit = 0;
							int levelSilverLimit = 0;
							switch(thisGame)
							{
							case GameTitles.Synapse:
								levelGoldLimit = times[easyLevel.numberOfLevel - 1];
								levelSilverLimit = times[easyLevel.numberOfLevel - 1] * 2;
								break;
							default:
								levelGoldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, easyLevel)[0];
								levelSilverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Easy, easyLevel)[1];
								break;
							}
							
							if(bestEasyTime < levelGoldLimit)
							{
								star = star_gold;
							}
							else if(bestEasyTime < levelSilverLimit)
							{
								star = star_silver;
							}
							else
							{
								star = star_bronze;
							}
						}
						
						// Picking a level arms StartEasyLevel and enters Ready; the level actually
						// starts about 1.5 s later, after the 1 s Ready delay and the 0.5 s Go
						// delay.
						if(DoButton(new Rect(levelPosX, levelPosY, starSize, starSize), MCP.Text(1722) + " " + easyLevel.numberOfLevel, star, "SmallLabelLeft", "TransparentButton"))
						{
							currentLevel = easyLevel;
							doAfterGo = StartEasyLevel;
							internalState = InternalState.Ready;
							invokeSet = false;
							levelLoadedUsingContinue = false;
						}
					}
					
					//Increase by offset
					if(levelPosX + starOffset > menuRightPanel.width * 0.85f)
					{
						// Wrap: the next button would pass 85% of the panel width, so move down
						// one star plus 5% of the panel height and back to the left margin.
						levelPosY += starSize + menuRightPanel.height * 0.05f;
						levelPosX = menuRightPanel.width * 0.025f;
					}
					else
					{
						levelPosX += starOffset;
					}
				}
				
				GUI.EndScrollView();
				
				// Tabs are drawn after EndScrollView so they sit in the panel group above the
				// list; the tab already active does nothing when pressed.
				if(DoButton(new Rect(marginX, marginX, panelWidth, panelHeight), "EASY", menuDifficultyState == Difficulty.Easy ? "TabLeftMagenta" : "TabLeftWhite", true))
				{
				}
				if(DoButton(new Rect(marginX + panelWidth, marginX, panelWidth, panelHeight), "MEDIUM", menuDifficultyState == Difficulty.Medium ? "TabCenterMagenta" : "TabCenterWhite", true))
				{
					menuDifficultyState = Difficulty.Medium;
				}
				if(DoButton(new Rect(marginX + panelWidth * 2, marginX, panelWidth, panelHeight), "HARD", menuDifficultyState == Difficulty.Hard ? "TabRightMagenta" : "TabRightWhite", true))
				{
					menuDifficultyState = Difficulty.Hard;
				}
				break;
			case Difficulty.Medium:
				levelPosX = menuRightPanel.width * 0.025f;
				levelPosY = menuRightPanel.height * 0.1f;
				LoadStats();
				
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
				mediumScrollPosition = GUI.BeginScrollView(new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.125f, menuRightPanel.width * 0.9f, menuRightPanel.height * 0.85f), mediumScrollPosition, new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.1f, menuRightPanel.width * 0.85f, mediumHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				// Same culling, medal and wrap rules as the Easy tab, with mediumScrollPosition,
				// mediumHeight and StartMediumLevel.
				foreach(Level mediumLevel in gameLevelsMedium)
				{
					//Only draw the levels inside the visible area
					bool mediumVisible = levelPosY > mediumScrollPosition.y - menuRightPanel.height * 0.125f && levelPosY < mediumScrollPosition.y + menuRightPanel.height * 0.85f + starSize;
					
					if(mediumVisible)
					{
						if(!isLevelSaved(mediumLevel, Difficulty.Medium))
						{
							star = star_empty;
						}
						else
						{
							bestMediumTime = GetBestTimes(mediumLevel, Difficulty.Medium);
							
							int levelGoldLimit = 0;
							int levelSilverLimit = 0;
							switch(thisGame)
							{
							case GameTitles.Synapse:
								levelGoldLimit = times[mediumLevel.numberOfLevel - 1];
								levelSilverLimit = times[mediumLevel.numberOfLevel - 1] * 2;
								break;
							default:
								levelGoldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Medium, mediumLevel)[0];
								levelSilverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Medium, mediumLevel)[1];
								break;
							}
							
							if(bestMediumTime < levelGoldLimit)
							{
								star = star_gold;
							}
							else if(bestMediumTime < levelSilverLimit)
							{
								star = star_silver;
							}
							else
							{
								star = star_bronze;
							}
						}
						
						if(DoButton(new Rect(levelPosX, levelPosY, starSize, starSize), MCP.Text(1722) + " " + mediumLevel.numberOfLevel, star, "SmallLabelLeft", "TransparentButton"))
						{
							currentLevel = mediumLevel;
							doAfterGo = StartMediumLevel;
							internalState = InternalState.Ready;
							invokeSet = false;
							levelLoadedUsingContinue = false;
						}
					}
					
					//Increase by offset
					if(levelPosX + starOffset > menuRightPanel.width * 0.85f)
					{
						levelPosY += starSize + menuRightPanel.height * 0.05f;
						levelPosX = menuRightPanel.width * 0.025f;
					}
					else
					{
						levelPosX += starOffset;
					}
				}
				
				GUI.EndScrollView();
				
				if(DoButton(new Rect(marginX, marginX, panelWidth, panelHeight), "EASY", menuDifficultyState == Difficulty.Easy ? "TabLeftMagenta" : "TabLeftWhite", true))
				{
					menuDifficultyState = Difficulty.Easy;
				}
				if(DoButton(new Rect(marginX + panelWidth, marginX, panelWidth, panelHeight), "MEDIUM", menuDifficultyState == Difficulty.Medium ? "TabCenterMagenta" : "TabCenterWhite", true))
				{
				}
				if(DoButton(new Rect(marginX + panelWidth * 2, marginX, panelWidth, panelHeight), "HARD", menuDifficultyState == Difficulty.Hard ? "TabRightMagenta" : "TabRightWhite", true))
				{
					menuDifficultyState = Difficulty.Hard;
				}
				break;
			case Difficulty.Hard:
				levelPosX = menuRightPanel.width * 0.025f;
				levelPosY = menuRightPanel.height * 0.1f;
				LoadStats();
				
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
				hardScrollPosition = GUI.BeginScrollView(new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.125f, menuRightPanel.width * 0.9f, menuRightPanel.height * 0.85f), hardScrollPosition, new Rect(menuRightPanel.width * 0.05f, menuRightPanel.height * 0.1f, menuRightPanel.width * 0.85f, hardHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				// Same again for Hard, with hardScrollPosition, hardHeight and StartHardLevel.
				foreach(Level hardLevel in gameLevelsHard)
				{
					//Only draw the levels inside the visible area
					bool hardVisible = levelPosY > hardScrollPosition.y - menuRightPanel.height * 0.125f && levelPosY < hardScrollPosition.y + menuRightPanel.height * 0.85f + starSize;
					
					if(hardVisible)
					{
						if(!isLevelSaved(hardLevel, Difficulty.Hard))
						{
							star = star_empty;
						}
						else
						{
							bestHardTime = GetBestTimes(hardLevel, Difficulty.Hard);
							
							int levelGoldLimit = 0;
							int levelSilverLimit = 0;
							switch(thisGame)
							{
							case GameTitles.Synapse:
								levelGoldLimit = times[hardLevel.numberOfLevel - 1];
								levelSilverLimit = times[hardLevel.numberOfLevel - 1] * 2;
								break;
							default:
								levelGoldLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Hard, hardLevel)[0];
								levelSilverLimit = GameLimits.getLimitsForLevel(thisGame, Difficulty.Hard, hardLevel)[1];
								break;
							}
							
							if(bestHardTime < levelGoldLimit)
							{
								star = star_gold;
							}
							else if(bestHardTime < levelSilverLimit)
							{
								star = star_silver;
							}
							else
							{
								star = star_bronze;
							}
						}
						
						// This DoButton overload also culls by a horizontal offset;
						// bronzeLevelScrollPos.x is zeroed every Update, so the test uses the
						// button's own x.
						if(DoButton(new Rect(levelPosX, levelPosY, starSize, starSize), bronzeLevelScrollPos.x, MCP.Text(1722) + " " + hardLevel.numberOfLevel, star, "SmallLabelLeft", "TransparentButton"))
						{
							currentLevel = hardLevel;
							doAfterGo = StartHardLevel;
							internalState = InternalState.Ready;
							invokeSet = false;
							levelLoadedUsingContinue = false;
						}
					}
					
					//Increase by offset
					if(levelPosX + starOffset > menuRightPanel.width * 0.85f)
					{
						levelPosY += starSize + menuRightPanel.height * 0.05f;
						levelPosX = menuRightPanel.width * 0.025f;
					}
					else
					{
						levelPosX += starOffset;
					}
				}
				
				GUI.EndScrollView();
				
				if(DoButton(new Rect(marginX, marginX, panelWidth, panelHeight), "EASY", menuDifficultyState == Difficulty.Easy ? "TabLeftMagenta" : "TabLeftWhite", true))
				{
					menuDifficultyState = Difficulty.Easy;
				}
				if(DoButton(new Rect(marginX + panelWidth, marginX, panelWidth, panelHeight), "MEDIUM", menuDifficultyState == Difficulty.Medium ? "TabCenterMagenta" : "TabCenterWhite", true))
				{
					menuDifficultyState = Difficulty.Medium;
				}
				if(DoButton(new Rect(marginX + panelWidth * 2, marginX, panelWidth, panelHeight), "HARD", menuDifficultyState == Difficulty.Hard ? "TabRightMagenta" : "TabRightWhite", true))
				{
				}
				break;
			}
        }
			// Closes the right-panel group for both the HoneycombHex and the grid layouts.
			GUI.EndGroup();
            break;

            // Level Complete
        case InternalState.LevelComplete:
            // Completion panel, drawn each pass until a button leaves it; timer still holds the
            // finished run because Update only advances it in Playing.
            GUI.Box(new Rect(screenSize.width * 0.5f - screenSize.width * 0.85f * 0.5f, screenSize.height * 0.5f - screenSize.height * 0.85f * 0.5f, screenSize.width * 0.85f, screenSize.height * 0.85f), string.Empty, "BackPanel");

            // "Level Complete!"
            GUI.Label(new Rect(screenSize.width * 0.5f - GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(MCP.Text(1719))).x * 0.5f, screenSize.height * 0.1f, GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(MCP.Text(1719))).x, screenSize.height * 0.1f), MCP.Text(1719), "Heading1CenterCyan");
			
			// Synapse reads its limits from the live grid's minimumTime, with silver at three
			// times gold; e.g. minimumTime 20 and a 45 s run give silver, since 45 is not under 20
			// but is under 60. Other games use GameLimits for the current difficulty and level.
			int goldLimit = 0;
			int silverLimit = 0;
			switch(thisGame)
			{
            case GameTitles.Synapse:
				goldLimit = GameObject.Find("Plane").GetComponent<gridScript>().minimumTime;
				silverLimit = GameObject.Find("Plane").GetComponent<gridScript>().minimumTime * 3;
				break;
			default:
				goldLimit = GameLimits.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[0];
				silverLimit = GameLimits.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[1];
				break;
			}

			if(timer < goldLimit)
			{
				star = star_gold;
			}
			else if(timer < silverLimit)
			{
				star = star_silver;
			}
			else
			{
				star = star_bronze;
			}
			
			//Last level of this difficulty
			if(currentLevel.numberOfLevel == howManyLevels)
			{
				// numberOfLevel equal to the list size marks the last level of this difficulty; on
				// Hard that is the end of all levels, otherwise the message names the difficulty
				// just finished.
				if(currentDifficulty == Difficulty.Hard)
				{
					GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.525f, screenSize.width * 0.2f, screenSize.height * 0.08f), MCP.Text(1720), "MainLabelCenter");
				}
				else
				{
					GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.525f, screenSize.width * 0.2f, screenSize.height * 0.08f), MCP.Text(1721) + " " + currentDifficulty.ToString() + " " + MCP.Text(1723), "MainLabelCenter");
				}
			}
            else
            {
				GUI.Label(new Rect(screenSize.width * 0.15f, screenSize.height * 0.525f, screenSize.width * 0.2f, screenSize.height * 0.08f), MCP.Text(1722) + " " + currentLevel.numberOfLevel.ToString() + MCP.Text(1724), "MainLabelCenter");
            }

            // "Your Time: 00:00:00:00"
            GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.28f, screenSize.width * 0.25f, screenSize.height * 0.08f), MCP.Text(1725) + " " + niceTime, "MainLabelCenter");

			// "Best Time: X / X"
			if(userBestTime != -1)
			{
                // userBestTime was read before LevelComplete saved this run, so a larger stored
                // time means this run set a new record; otherwise the old best is shown.
                if (userBestTime > timer)
                {
                    GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.35f, screenSize.width * 0.25f, screenSize.height * 0.08f), MCP.Text(1726), "MainLabelCenter");
                }
                else
                {
                    if (niceBestTime != null)
                    {
                        GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.35f, screenSize.width * 0.25f, screenSize.height * 0.28f), MCP.Text(1727) + " " + niceBestTime, "MainLabelCenter");
                    }
                }
			}
			
            // "Your Score: X"
            GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.45f, screenSize.width * 0.25f, screenSize.height * 0.08f), MCP.Text(1728) + " " + levelScore.ToString(), "MainLabelCenter");

            // "Best Score: X / X"
			if(userBestScore != -1)
			{
                // For scores a higher value is the record, so the test runs the other way from
                // times.
                if (userBestScore < levelScore)
                {
                    GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.52f, screenSize.width * 0.25f, screenSize.height * 0.08f), MCP.Text(1726), "MainLabelCenter");
                }
                else
                {
                    GUI.Label(new Rect(screenSize.width * 0.2f + screenSize.height * 0.30f, screenSize.height * 0.52f, screenSize.width * 0.25f, screenSize.height * 0.08f), MCP.Text(1729) + " " + userBestScore.ToString(), "MainLabelCenter");
                }
			}

			// A challenge target is compared only when its milliseconds part is above zero.
			// niceTime is split the same way as in RespondToChallenge and the two are compared in
			// ticks.
			if(targetTime.Milliseconds > 0)
			{
				string[] parts = niceTime.Split(':');
				var currentTs = new TimeSpan(0, int.Parse (parts [0]), int.Parse (parts [1]), int.Parse (parts [2]), int.Parse (parts [3]));

				// TimeSpan's default text ends in seven fractional digits, so TrimEnd('0')
				// shortens it; 1 min 5.25 s prints as 00:01:05.25.
				if(currentTs.Ticks < targetTime.Ticks){
					GUI.Label(new Rect(screenSize.width * 0.288f + screenSize.height * 0.1f, screenSize.height * 0.56f, screenSize.width * 0.75f, screenSize.height * 0.08f), MCP.Text(1730) + " " + targetTime.ToString().TrimEnd('0') + "!", "Heading1LeftMagenta");

				}
				else if(currentTs.Ticks == targetTime.Ticks){
					GUI.Label(new Rect(screenSize.width * 0.288f + screenSize.height * 0.1f, screenSize.height * 0.56f, screenSize.width * 0.75f, screenSize.height * 0.08f), MCP.Text(1732) + " " + targetTime.ToString().TrimEnd('0') + "!", "Heading1LeftMagenta");
				}
				else{
					GUI.Label(new Rect(screenSize.width * 0.28f + screenSize.height * 0.1f, screenSize.height * 0.56f, screenSize.width * 0.75f, screenSize.height * 0.08f), MCP.Text(1731) + " " + targetTime.ToString().TrimEnd('0') + "!", "Heading1LeftMagenta");
				}
			}
			
			
            // Medal icons
			GUI.DrawTexture(new Rect(screenSize.width * 0.125f, screenSize.height * 0.15f, screenSize.height * 0.35f, screenSize.height * 0.35f), star, ScaleMode.StretchToFill);
				
            // Buttons
            TextAnchor oldAllignMainMagenta = GUI.skin.GetStyle("MainLabelLeftMagenta").alignment;
			// The shared style's alignment is changed for these buttons and restored after the
			// last one.
			GUI.skin.GetStyle("MainLabelLeftMagenta").alignment = TextAnchor.MiddleCenter;
            // Try again
			if(DoIconButtonNoShadow(new Rect(screenSize.width * 0.125f, screenSize.height - screenSize.height * 0.25f - screenSize.height * 0.1f, screenSize.width * 0.15f, screenSize.height * 0.25f), MCP.Text(1733), retryTex, retryTexWhite, "MainLabelLeftMagenta", "MainButton"))
			{
			// Retry resets the PuzzleSlider board or clears RalraNex paths and colour sources in
			// place, then rearms the start method for currentDifficulty and returns to Ready.
			switch(thisGame)
			{
			case GameTitles.PuzzleSlider:
				PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
				pgm.Reset();
				break;
			case GameTitles.RalraNex:
				//CLEAR ALL PATHS
				RalraNex.GameGrid gRalraNex = GameObject.Find("Grid").GetComponent<RalraNex.GameGrid>();
				gRalraNex.RemoveAllPaths();
				gRalraNex.RemoveAllColorSources();
				break;
			}
				internalState = InternalState.Ready;
				invokeSet = false;
				levelLoadedUsingContinue = false;
                challenged = false;
				if(currentDifficulty == Difficulty.Easy)
				{
					doAfterGo = StartEasyLevel;
				}
				if(currentDifficulty == Difficulty.Medium)
				{
					doAfterGo = StartMediumLevel;
				}
				if(currentDifficulty == Difficulty.Hard)
				{
					doAfterGo = StartHardLevel;
				}
				// timer is zeroed here because the Start*Level methods do not reset it.
				timer = 0;
			}
            // Challenge
            if (DoIconButtonNoShadow(new Rect(screenSize.width * 0.325f, screenSize.height - screenSize.height * 0.25f - screenSize.height * 0.1f, screenSize.width * 0.15f, screenSize.height * 0.25f), MCP.Text(1734), challengeTex , challengeTexWhite, "MainLabelLeftMagenta", "MainButton"))
            {
                // Challenge replaces this panel with the friend picker.
                internalState = InternalState.Challenge;
            }
            // Menu
            if (DoIconButtonNoShadow(new Rect(screenSize.width * 0.525f, screenSize.height - screenSize.height * 0.25f - screenSize.height * 0.1f, screenSize.width * 0.15f, screenSize.height * 0.25f), MCP.Text(1735), menuTex, menuTexWhite, "MainLabelLeftMagenta", "MainButton"))
            {
				// Going to the menu clears the challenge target, closes the game and refreshes
				// bestTimeCache so the grid reflects saves made since the last cache.
				internalState = InternalState.Menu;
				targetTime = new TimeSpan();
				CloseGame();
                CacheBestTimes();
            }
            // Continue
            if (currentLevel.numberOfLevel != howManyLevels || currentDifficulty != Difficulty.Hard)
            {
                // Continue is offered unless this was the last Hard level; StartNextLevel then
                // picks the following level or rolls into the next difficulty.
                if (DoIconButtonNoShadow(new Rect(screenSize.width * 0.725f, screenSize.height - screenSize.height * 0.25f - screenSize.height * 0.1f, screenSize.width * 0.15f, screenSize.height * 0.25f), MCP.Text(1736), continueTex, continueTexWhite, "MainLabelLeftMagenta", "MainButton"))
                {
					targetTime = new TimeSpan();
                    doAfterGo = StartNextLevel;
					internalState = InternalState.Ready;
					invokeSet = false;
					levelLoadedUsingContinue = false;
				}
            }
            GUI.skin.GetStyle("MainLabelLeftMagenta").alignment = oldAllignMainMagenta;
            break;
            // Challenge
        case InternalState.Challenge:
            // Challenge Sender
            if(player == null || player == string.Empty)
            {
				// ChoosePlayer returns empty until a friend is chosen; once player holds a name
				// the next pass sets challengeSent and shows the pop-up.
				player = ChoosePlayer();
            }
            else
            {
                challengeSent = true;
            }
			// Done
			if(challengeSent && DoPopUpBox("Challenge Sent!", "Your challenge has been sent to " + player, MenuScreen.PopUpType.notification))
			{
				// The message goes out only when DoPopUpBox returns true; player is then cleared
				// so the next challenge starts with the picker.
				ChallengePlayer(player);
				challengeSent = false;
            	internalState = InternalState.LevelComplete;
				player = string.Empty;
			}
            break;
            // Level Select
        case InternalState.LevelSelect:
        case InternalState.Playing:
		case InternalState.LoadStats:
			
			//Set the Nice Time	
			t = System.TimeSpan.FromSeconds(timer);
			niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
			                         t.Hours, 
			                         t.Minutes, 
			                         t.Seconds, 
			                         t.Milliseconds);
			
			//Set star
				switch(thisGame)
				{
	            case GameTitles.Synapse:
					goldLimit = GameObject.Find("Plane").GetComponent<gridScript>().minimumTime;
					silverLimit = GameObject.Find("Plane").GetComponent<gridScript>().minimumTime * 3;
					break;
				default:
					goldLimit = GameLimits.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[0];
					silverLimit = GameLimits.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[1];
					break;
				}

				// The live medal for the running time uses the same limits and thresholds as the
				// completion panel.
				if(timer < goldLimit)
				{
					star = star_gold;
				}
				else if(timer < silverLimit)
				{
					star = star_silver;
				}
				else
				{
					star = star_bronze;
				}
		
			break;
			
			// Ready
            case InternalState.Ready:
            // The shared heading style's size and alignment are changed for this one label and put
            // back right after, since later uses of the style would otherwise inherit them; the
            // size is 3.5% of the screen width, e.g. 35 at 1000 px.
            GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), string.Empty, "BackPanel");
            TextAnchor oldAlign = GUI.skin.GetStyle("Heading1LeftMagenta").alignment;
            int oldFontSize = GUI.skin.GetStyle("Heading1LeftMagenta").fontSize;
            GUI.skin.GetStyle("Heading1LeftMagenta").fontSize = (int)(Screen.width * 0.035f);
            GUI.skin.GetStyle("Heading1LeftMagenta").alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(screenSize.width * 0.25f, screenSize.height * 0.43f, screenSize.width * 0.5f, screenSize.height * 0.15f), MCP.Text(1741), "Heading1LeftMagenta");
            GUI.skin.GetStyle("Heading1LeftMagenta").alignment = oldAlign;
            GUI.skin.GetStyle("Heading1LeftMagenta").fontSize = oldFontSize;
            // Schedules SwitchToGoState one second out, once per Ready visit.
            if(!invokeSet)
            {
            	Invoke("SwitchToGoState", 1.0f);
				invokeSet = true;
            }
			break;
			// GO
		case InternalState.Go:
			
            oldAlign = GUI.skin.GetStyle("Heading1LeftMagenta").alignment;
            oldFontSize = GUI.skin.GetStyle("Heading1LeftMagenta").fontSize;
            GUI.skin.GetStyle("Heading1LeftMagenta").fontSize = (int)(Screen.width * 0.075f);
            GUI.skin.GetStyle("Heading1LeftMagenta").alignment = TextAnchor.MiddleCenter;
            GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), string.Empty, "BackPanel");
            GUI.Label(new Rect(screenSize.width * 0.25f, screenSize.height * 0.43f, screenSize.width * 0.5f, screenSize.height * 0.15f), MCP.Text(1742), "Heading1LeftMagenta");
            GUI.skin.GetStyle("Heading1LeftMagenta").alignment = oldAlign;
            GUI.skin.GetStyle("Heading1LeftMagenta").fontSize = oldFontSize;

			// HoneycombHex goes straight to Playing and never sets invokeSet; other games run
			// doAfterGo by name after 0.5 s, and that method sets Playing.
			if(!invokeSet)
            {
				if(thisGame == GameTitles.HoneycombHex)
	            {
					internalState = InternalState.Playing;
		        }
		        else
		        {
            		Invoke(doAfterGo.Method.Name, 0.5f);
					invokeSet = true;
				}
            }
			
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Moves currentLevel to the next entry of its list, or to the first level of the next
	/// difficulty after the last one; past the last Hard level it closes the game and returns to
	/// Menu. Each game is then restarted with its own parameters, and timer and Playing are reset
	/// at the end. E.g. Easy level 4 becomes gameLevelsEasy[4], which is level 5; Easy 10 of 10
	/// becomes Medium 1.
	/// </summary>
	private void StartNextLevel()
	{
		int diffFlag = 0;
		switch(thisGame)
		{
       	case GameTitles.Synapse:
			
			if(currentDifficulty == Difficulty.Easy)
			{
				if(currentLevel.numberOfLevel >= gameLevelsEasy.Count)
				{
					currentDifficulty = Difficulty.Medium;
					currentLevel = gameLevelsMedium[0];
				}
				else
				{
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
				}
			}
			else if(currentDifficulty == Difficulty.Medium)
			{
				if(currentLevel.numberOfLevel >= gameLevelsMedium.Count)
				{
					currentDifficulty = Difficulty.Hard;
					currentLevel = gameLevelsHard[0];
				}
				else
				{
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
				}
			}
			else if(currentDifficulty == Difficulty.Hard)
			{
				if(currentLevel.numberOfLevel >= gameLevelsHard.Count)
				{
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				else
				{
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
				}
			}
            // Synapse's controller keeps one running index across difficulties, so the next level
            // is one higher; the old level is removed before the new one loads.
            GetComponent<controllerScript>().currentLevel = GetComponent<controllerScript>().currentLevel + 1;
            gameObject.GetComponent<controllerScript>().RemoveLevel();
            gameObject.GetComponent<controllerScript>().LoadLevel();
            break;
		case GameTitles.BrainBlocks:
			if(currentDifficulty == Difficulty.Easy)
			{
				if(currentLevel.numberOfLevel >= gameLevelsEasy.Count)
				{
					currentDifficulty = Difficulty.Medium;
					currentLevel = gameLevelsMedium[0];
					diffFlag = 1;
				}
				else
				{
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					diffFlag = 0;
				}
			}
			else if(currentDifficulty == Difficulty.Medium)
			{
				if(currentLevel.numberOfLevel >= gameLevelsMedium.Count)
				{
					currentDifficulty = Difficulty.Hard;
					currentLevel = gameLevelsHard[0];
					diffFlag = 2;
				}
				else
				{
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					diffFlag = 1;
				}
			}
			else if(currentDifficulty == Difficulty.Hard)
			{
				if(currentLevel.numberOfLevel >= gameLevelsHard.Count)
				{
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				else
				{
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					diffFlag = 2;
				}
			}
            // BrainBlocks takes 0, 1 or 2 for Easy, Medium and Hard and a 0-based level index.
            gameObject.GetComponent<BrainBlocks.GameManager>().StartGame(diffFlag, currentLevel.numberOfLevel - 1);
			break;
		case GameTitles.RalraNex:
			// RalraNex difficulty codes are 0, 2 and 4 for the "one" variant and one higher for
			// "two". The "one" branch does not roll over, so the next index has to exist.
			switch(currentLevel.customDifficulty)
			{
			case Level.CustomOptionalDifficulty.one:
				diffFlag = 0;
				if(currentDifficulty == Difficulty.Easy)
				{
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					diffFlag = 0;
				}
				else if(currentDifficulty == Difficulty.Medium)
				{
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					diffFlag = 2;
				}
				else if(currentDifficulty == Difficulty.Hard)
				{
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					diffFlag = 4;
				}
				// RalraNex gets numberOfLevel as is, whereas BrainBlocks and Sudoku get
				// numberOfLevel - 1.
				gameObject.GetComponent<RalraNex.GameManager>().StartGame(diffFlag, currentLevel.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
				diffFlag = 1;
				if(currentDifficulty == Difficulty.Easy)
				{
					if(currentLevel.numberOfLevel >= gameLevelsEasy.Count)
					{
						currentDifficulty = Difficulty.Medium;
						currentLevel = gameLevelsMedium[0];
						diffFlag = 3;
					}
					else
					{
						currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
						diffFlag = 1;
					}
				}
				else if(currentDifficulty == Difficulty.Medium)
				{
					if(currentLevel.numberOfLevel >= gameLevelsMedium.Count)
					{
						currentDifficulty = Difficulty.Hard;
						currentLevel = gameLevelsHard[0];
						diffFlag = 5;
					}
					else
					{
						currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
						diffFlag = 3;
					}
				}
				else if(currentDifficulty == Difficulty.Hard)
				{
					if(currentLevel.numberOfLevel >= gameLevelsHard.Count)
					{
						internalState = InternalState.Menu;
						CloseGame();
						return;
					}
					else
					{
						currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
						diffFlag = 5;
					}
				}
				gameObject.GetComponent<RalraNex.GameManager>().StartGame(diffFlag, currentLevel.numberOfLevel);
				break;
			}
			break;
		case GameTitles.Sudoku:
			diffFlag = 0;
			if(currentDifficulty == Difficulty.Easy)
			{
				if(currentLevel.numberOfLevel >= gameLevelsEasy.Count)
				{
					currentLevel = gameLevelsMedium[0];
					currentDifficulty = Difficulty.Medium;
					diffFlag = 1;
				}
				else
				{
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					diffFlag = 0;
				}
			}
			else if(currentDifficulty == Difficulty.Medium)
			{
				if(currentLevel.numberOfLevel >= gameLevelsMedium.Count)
				{
					currentLevel = gameLevelsHard[0];
					currentDifficulty = Difficulty.Hard;
					diffFlag = 2;
				}
				else
				{
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					diffFlag = 1;
				}
			}
			else if(currentDifficulty == Difficulty.Hard)
			{
				if(currentLevel.numberOfLevel >= gameLevelsHard.Count)
				{
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				else
				{
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					diffFlag = 2;
				}
			}
			
			// Sudoku's StartGame takes the 0-based level first and the difficulty code second, the
			// reverse of the other managers.
			gameObject.GetComponent<Sudoku.GameManager>().StartGame(currentLevel.numberOfLevel - 1,diffFlag);
			break;
		case GameTitles.BlockPairs:
			diffFlag = 0;
			if(currentDifficulty == Difficulty.Easy)
			{
				// BlockPairs detects the end of a difficulty against its manager's own level lists
				// rather than the menu lists.
				if(currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairs.GameManager>().levels.levels_easy.Count)
				{
					currentLevel = gameLevelsMedium[0];
					currentDifficulty = Difficulty.Medium;
					diffFlag = 1;
				}
				else
				{
					currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
					diffFlag = 0;
				}
			}
			else if(currentDifficulty == Difficulty.Medium)
			{
				if(currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairs.GameManager>().levels.levels_medium.Count)
				{
					currentLevel = gameLevelsHard[0];
					currentDifficulty = Difficulty.Hard;
					diffFlag = 2;
				}
				else
				{
					currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
					diffFlag = 1;
				}
			}
			else if(currentDifficulty == Difficulty.Hard)
			{
				if(currentLevel.numberOfLevel >= gameObject.GetComponent<BlockPairs.GameManager>().levels.levels_hard.Count)
				{
					internalState = InternalState.Menu;
					CloseGame();
					return;
				}
				else
				{
					currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
					diffFlag = 2;
				}
			}

			gameObject.GetComponent<BlockPairs.GameManager>().StartGame(diffFlag, currentLevel.numberOfLevel);
			break;
		case GameTitles.PuzzleSlider:
		// PuzzleSlider keeps one flat levels array, so the offset adds the sizes of the earlier
		// difficulties: with 10 Easy and 10 Medium levels, Medium level 3 maps to index 2 + 10 =
		// 12.
		int totalLevelLensOffset = 0;
		if(currentDifficulty == Difficulty.Easy)
		{
			if(currentLevel.numberOfLevel >= gameLevelsEasy.Count)
			{
				currentDifficulty = Difficulty.Medium;
				currentLevel = gameLevelsMedium[0];
				totalLevelLensOffset += gameLevelsEasy.Count;
			}
			else
			{
				currentLevel = gameLevelsEasy[currentLevel.numberOfLevel];
			}
		}
		else if(currentDifficulty == Difficulty.Medium)
		{
			if(currentLevel.numberOfLevel >= gameLevelsMedium.Count)
			{
				currentDifficulty = Difficulty.Hard;
				currentLevel = gameLevelsHard[0];
				totalLevelLensOffset += gameLevelsEasy.Count;
				totalLevelLensOffset += gameLevelsMedium.Count;
			}
			else
			{
				currentLevel = gameLevelsMedium[currentLevel.numberOfLevel];
				totalLevelLensOffset += gameLevelsEasy.Count;
			}
		}
		else if(currentDifficulty == Difficulty.Hard)
		{
			if(currentLevel.numberOfLevel >= gameLevelsHard.Count)
			{
				internalState = InternalState.Menu;
				CloseGame();
				return;
			}
			else
			{
				currentLevel = gameLevelsHard[currentLevel.numberOfLevel];
				totalLevelLensOffset += gameLevelsEasy.Count;
				totalLevelLensOffset += gameLevelsMedium.Count;
			}
		}

			PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
			pgm.Reset();
			pgm.currentLevel = pgm.levels[currentLevel.numberOfLevel - 1 + totalLevelLensOffset];
			pgm.internalState = PuzzleSlider.GameManager.GameStates.shuffling;
			break;
		// BeckysUnicorn and HoneycombHex start nothing here; only the timer reset and Playing
		// below apply.
		case GameTitles.BeckysUnicorn:
			break;
        case GameTitles.HoneycombHex:
            break;
        }
        // Reached by every game that did not return early, so the new level starts from zero time.
        timer = 0;
        internalState = InternalState.Playing;

	}

	/// <summary>
	/// Starts currentLevel at Easy on the active game and sets Playing before the game's own start
	/// call; it leaves timer as it is.
	/// </summary>
	private void StartEasyLevel()
	{
		Level oldLevel = currentLevel;
		currentDifficulty = Difficulty.Easy;
        internalState = InternalState.Playing;
		switch(thisGame)
		{
       	case GameTitles.Synapse:
            // Synapse's controller index for Easy is numberOfLevel - 1; the Medium and Hard
            // starters add the sizes of the earlier lists.
            GetComponent<controllerScript>().currentLevel = currentLevel.numberOfLevel - 1;
            gameObject.GetComponent<controllerScript>().RemoveLevel();
            gameObject.GetComponent<controllerScript>().LoadLevel();
            break;
        case GameTitles.BrainBlocks:
            // The first argument is the difficulty code, 0 here, and the second the 0-based level.
            gameObject.GetComponent<BrainBlocks.GameManager>().StartGame(0, oldLevel.numberOfLevel - 1);
            break;
		case GameTitles.RalraNex:
			switch(oldLevel.customDifficulty)
			{
			case Level.CustomOptionalDifficulty.one:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(0, oldLevel.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(1, oldLevel.numberOfLevel);
				break;
			}
			break;
        case GameTitles.Sudoku:
            gameObject.GetComponent<Sudoku.GameManager>().StartGame(oldLevel.numberOfLevel - 1, 0);
            break;
        case GameTitles.BlockPairs:
            gameObject.GetComponent<BlockPairs.GameManager>().StartGame(0, oldLevel.numberOfLevel);
            break;
        case GameTitles.BeckysUnicorn:
            break;
		case GameTitles.PuzzleSlider:
			PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
			pgm.currentLevel = pgm.levels[oldLevel.numberOfLevel - 1];
			pgm.internalState = PuzzleSlider.GameManager.GameStates.shuffling;
			break;
        case GameTitles.HoneycombHex:
            break;
        }
	}
	
	private void StartMediumLevel()
	{
		Level oldLevel = currentLevel;
		currentDifficulty = Difficulty.Medium;
             
		
        internalState = InternalState.Playing;
		switch(thisGame)
		{
       	case GameTitles.Synapse:
            // Medium follows Easy in Synapse's running index: with 12 Easy levels, Medium level 2
            // maps to 12 + 2 - 1 = 13.
            GetComponent<controllerScript>().currentLevel = gameLevelsEasy.Count + currentLevel.numberOfLevel - 1;
            gameObject.GetComponent<controllerScript>().RemoveLevel();
            gameObject.GetComponent<controllerScript>().LoadLevel();
            break;
		case GameTitles.RalraNex:
			switch(oldLevel.customDifficulty)
			{
			case Level.CustomOptionalDifficulty.one:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(2, oldLevel.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(3, oldLevel.numberOfLevel);
				break;
			}
			break;
        case GameTitles.Sudoku:
            gameObject.GetComponent<Sudoku.GameManager>().StartGame(oldLevel.numberOfLevel - 1, 1);
            break;
        case GameTitles.BlockPairs:
            gameObject.GetComponent<BlockPairs.GameManager>().StartGame(1, oldLevel.numberOfLevel);
            break;
        case GameTitles.BrainBlocks:
            gameObject.GetComponent<BrainBlocks.GameManager>().StartGame(1, oldLevel.numberOfLevel - 1);
            break;
		case GameTitles.PuzzleSlider:
			PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
			// PuzzleSlider's flat array puts Medium after all Easy levels.
			pgm.currentLevel = pgm.levels[oldLevel.numberOfLevel - 1 + gameLevelsEasy.Count];
			pgm.internalState = PuzzleSlider.GameManager.GameStates.shuffling;
			break;
        case GameTitles.HoneycombHex:
            break;
        }
	}
	
	private void StartHardLevel()
	{
		Level oldLevel = currentLevel;
		currentDifficulty = Difficulty.Hard;
		
        internalState = InternalState.Playing;
		switch(thisGame)
		{
       	case GameTitles.Synapse:
            // Hard comes after both earlier lists: 12 Easy and 12 Medium levels make Hard level 1
            // index 24.
            GetComponent<controllerScript>().currentLevel =  gameLevelsMedium.Count + gameLevelsEasy.Count + currentLevel.numberOfLevel - 1;
            gameObject.GetComponent<controllerScript>().RemoveLevel();
            gameObject.GetComponent<controllerScript>().LoadLevel();
            break;
		case GameTitles.BrainBlocks:
			gameObject.GetComponent<BrainBlocks.GameManager>().StartGame(2, oldLevel.numberOfLevel - 1);
			break;
		case GameTitles.RalraNex:
			switch(oldLevel.customDifficulty)
			{
			case Level.CustomOptionalDifficulty.one:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(4, oldLevel.numberOfLevel);
				break;
			case Level.CustomOptionalDifficulty.two:
            	gameObject.GetComponent<RalraNex.GameManager>().StartGame(5, oldLevel.numberOfLevel);
				break;
			}
			break;
        case GameTitles.Sudoku:
            gameObject.GetComponent<Sudoku.GameManager>().StartGame(oldLevel.numberOfLevel - 1, 2);
            break;
        case GameTitles.BlockPairs:
            gameObject.GetComponent<BlockPairs.GameManager>().StartGame(2, oldLevel.numberOfLevel);
            // BlockPairs' Hard start also sets its game state to GamePlay explicitly.
            gameObject.GetComponent<BlockPairs.GameManager>().gameState = BlockPairs.GS.GamePlay;
            break;
		case GameTitles.PuzzleSlider:
			PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
			pgm.currentLevel = pgm.levels[oldLevel.numberOfLevel - 1 + gameLevelsEasy.Count + gameLevelsMedium.Count];
			pgm.internalState = PuzzleSlider.GameManager.GameStates.shuffling;
			break;
        case GameTitles.HoneycombHex:
            break;
        }
	}
	
	/// <summary>
	/// Stops timing and tears down the active game's objects: timer reset, freeze lifted, then a
	/// per-game hide or reset. Reached from Back, Quit, Restart, the Menu button and StartNextLevel
	/// after the last Hard level.
	/// </summary>
	private void CloseGame()
	{
        ResetTimer();
        UnFreezeTimer();
        switch (thisGame)
        {
       	    case GameTitles.Synapse:
                gameObject.GetComponent<controllerScript>().RemoveLevel();
                break;
            case GameTitles.BrainBlocks:
                gameObject.GetComponent<BrainBlocks.GameManager>().lost_in_row = 0;
                gameObject.GetComponent<BrainBlocks.GameManager>().HideAndDisableAll();
                gameObject.GetComponent<BrainBlocks.GameManager>().gameState = BrainBlocks.GS.Menu;
                break;
            case GameTitles.BlockPairs:
                gameObject.GetComponent<BlockPairs.GameManager>().HideAndDisableAll();
                gameObject.GetComponent<BlockPairs.GameManager>().gameState = BlockPairs.GS.Menu;
                break;
			case GameTitles.RalraNex:
                gameObject.GetComponent<RalraNex.GameManager>().HideAndDisableAll();
                gameObject.GetComponent<RalraNex.GameManager>().gameState = RalraNex.GS.Menu;
				break;
			case GameTitles.PuzzleSlider:
				PuzzleSlider.GameManager pgm = GameObject.Find("GameManager").GetComponent<PuzzleSlider.GameManager>();
				pgm.Reset();
				break;
			case GameTitles.Sudoku:
				gameObject.GetComponent<Sudoku.GameManager>().HideAndDisableAll();
                gameObject.GetComponent<Sudoku.GameManager>().gameState = Sudoku.GS.Menu;
				break;
            case GameTitles.HoneycombHex:
				// HoneycombHex is reset through its manager's Restart.
				gameObject.GetComponent<HoneycombHex.GameManager>().Restart();
				break;
        }
	}
	
	/// <summary>
	/// Restarts the current level through the countdown or, before any level was chosen, just
	/// returns to Menu. Both paths play the move sound for the current MenuScreen.maximize and
	/// minimize state and then flip both flags.
	/// </summary>
	protected override void Restart()
	{
		//Restarts current level or goes to main menu
		if(internalState != InternalState.LevelSelect)
		{
			// Closing first also zeroes timer, so the replay starts from zero.
			CloseGame();
		}
		if (currentLevel == null) {
			internalState = InternalState.Menu;
			// Drops any pending SwitchToGoState, start call or unfreeze so nothing fires after
			// returning to the menu.
			this.CancelInvoke();
			if(MenuScreen.maximize)
			{
				MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveIn, true);
			}
			else if(minimize)
			{
				MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveOut, true);
			}
			
			MenuScreen.maximize = !MenuScreen.maximize;
			minimize = !minimize;
			return;
		}
		switch(currentDifficulty)
		{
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
		// HoneycombHex is started directly here because its Go case switches to Playing without
		// calling doAfterGo.
		if(thisGame == GameTitles.HoneycombHex)
		{
			gameObject.GetComponent<HoneycombHex.GameManager>().StartGame();
		}
		// Make go state again.
        internalState = InternalState.Ready;
		
		// Cleared so the Ready case schedules the countdown again.
		invokeSet = false;
		if(MenuScreen.maximize)
		{
			MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveIn, true);
		}
		else if(minimize)
		{
			MenuScreen.sndManager.PlayOneShotSound(MenuScreen.moveOut, true);
		}

		MenuScreen.maximize = !MenuScreen.maximize;
		minimize = !minimize;
	}
	
	public void LevelComplete(int score)
	{
		//Deals with the scores and HighScores, Saves best time 
		//and launches the level complete screen

        if (thisGame != GameTitles.HoneycombHex)
        {
            // Scores for every game but HoneycombHex are clamped to 0–100, e.g. 130 becomes 100
            // and -5 becomes 0; HoneycombHex keeps its raw score and does not open the completion
            // panel.
            if (score > 100)
            {
                score = 100;
            }
            if (score < 0)
            {
                score = 0;
            }
        }
		levelScore = score;
        if (thisGame != GameTitles.HoneycombHex)
        {
            internalState = InternalState.LevelComplete;
        }
		// niceTime is fixed here from the finished timer for the completion panel and for
		// ChallengePlayer.
		t = System.TimeSpan.FromSeconds(timer);
		niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
                                 t.Hours, 
                                 t.Minutes, 
                                 t.Seconds, 
                                 t.Milliseconds);

        if (MCP.userInfo != null)
        {
            // An empty save container is created so the lookups and SaveLevel below have an object
            // to work on.
            if (MCP.userInfo.memberProfile.gameSaves == null)
            {
                MCP.userInfo.memberProfile.gameSaves = new MCP.MyGameSaves();
            }

            // -1 stays when there is no earlier save for this game, difficulty and level; the
            // panel then hides the best lines.
            userBestScore = -1;
            userBestTime = -1;
            // The previous best is read before SaveLevel below runs, so the panel compares this
            // run with the old record.
            if (MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()) != null)
            {
                if (MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString()) != null)
                {
                    userBestScore = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString()).score;
                    userBestTime = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.levelNumber == currentLevel.numberOfLevel && x.difficulty == currentDifficulty.ToString()).time;
                }
            }
            // For -1 this formats a negative time, which the panel never shows because it checks
            // userBestTime first.
            t = System.TimeSpan.FromSeconds(userBestTime);
            niceBestTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
                t.Hours,
                t.Minutes,
                t.Seconds,
                t.Milliseconds);

            // Other games save the level locally with the time rounded to thousandths (12.34567 s
            // becomes 12.346) and post the raw timer with level and difficulty names; HoneycombHex
            // posts as level 1 with empty difficulty strings and skips the local save.
            if (thisGame != GameTitles.HoneycombHex)
            {

                //Save this level's result
                MCP.userInfo.memberProfile.gameSaves.SaveLevel(thisGame.ToString(), currentDifficulty.ToString(), currentLevel.numberOfLevel, levelScore, Mathf.Round(timer * 1000) / 1000);

                StartCoroutine(MCP.PostScores(MCP.userInfo.username, levelScore, timer, gameTitle, currentLevel.numberOfLevel, currentDifficulty.ToString(), currentLevel.customDifficulty.ToString(), MCP.getTimeStamp()));

                StartCoroutine(MCP.UpdateGames());
            }
            else
            {
                StartCoroutine(MCP.PostScores(MCP.userInfo.username, levelScore, timer, gameTitle, 1, "", "", MCP.getTimeStamp()));
                StartCoroutine(MCP.UpdateGames());
            }	
		

        // Special RalraNex Achievement...
        if (thisGame == GameTitles.RalraNex)
        {
			int achievementDay = -1;
			float targetTime = GameLimits.getLimitsForLevel(thisGame, currentDifficulty, currentLevel)[0];
			// The RalraNex achievement only applies to level 15 finished under the gold limit.
			// Easy unlocks day 8 from Zing day 7 onward, and Medium unlocks day 22 from day 21
			// onward.
			if(currentLevel.numberOfLevel == 15 && timer < targetTime)
			{
            	if(currentDifficulty == Difficulty.Easy)
				{
                	if(MCP.userInfo.currentZingDay >= 7)
					{
                    	Debug.Log("UNLOCKED RALRANEX ACHIEVEMENT FOR DAY 8");
						achievementDay = 8;
                	}
           		} 
				else if(currentDifficulty == Difficulty.Medium)
				{
                	if(MCP.userInfo.currentZingDay >= 21)
					{
                    	Debug.Log("UNLOCKED RALRANEX ACHIEVEMENT FOR DAY 22");
						achievementDay = 22;
                	}
            	}
			}
				
			if(achievementDay >= 0)
			{
            	// Only a day with all three fields set, not collected and not completed is marked;
            	// the first match is pushed with UpdateMemberProfile(false) and the loop stops.
            	foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
				{
                	if(day.dayIndex != null && day.collected != null && day.completed != null &&
					   int.Parse(day.dayIndex) == achievementDay && int.Parse(day.collected) != 1 && int.Parse(day.completed) != 1) {
                
                    	//If this is the desired achievement
                    	day.completed = "1";
                    	Debug.Log ("Updating map achievement completed status...");
                    	StartCoroutine(MCP.UpdateMemberProfile(false));
                    	break;
                	}
				}
			}
        }
        }
        // The finished sound plays for every completion, with or without a logged-in user.
        MenuScreen.sndManager.PlaySound(finished, false);
	}

	/// <summary>
	/// Called by name one second after Ready; clearing invokeSet lets the Go case schedule the
	/// start method once. The Go sound plays only when a sound manager exists.
	/// </summary>
	private void SwitchToGoState()
	{
        internalState = InternalState.Go;
		invokeSet = false;

        if(MenuScreen.sndManager != null)
        {
            MenuScreen.sndManager.PlaySound(Go, true);
        }
	}
	
	/// <summary>
	/// Steps back one stage: Ready, Go, Playing, LevelComplete, LevelSelect and Challenge return to
	/// Menu, except that HoneycombHex leaving play goes through the base Back and posts its score.
	/// Every case but default re-arms both achievement scans so they run on the next menu visit.
	/// </summary>
	public override void Back()
	{
		switch(internalState)
		{
		//Playing and this.invokes set
		case InternalState.Ready:
		case InternalState.Go:
			// Resets the current level.
            checkBlockPairsEasyGold = true;
            checkBrainBlocksEasyGold = true;
			if(levelLoadedUsingContinue)
			{
				internalState = InternalState.Menu;
			}
			else
			{
				internalState = InternalState.Menu;
			}
			
        	CloseGame();
        	// Cancels the pending SwitchToGoState or start call so the countdown cannot launch a
        	// level after leaving.
        	this.CancelInvoke();
			break;
		case InternalState.Playing:
		case InternalState.LevelComplete:
            checkBlockPairsEasyGold = true;
            checkBrainBlocksEasyGold = true;
			if(levelLoadedUsingContinue)
			{
				internalState = InternalState.Menu;
			}
			else
            {
                // HoneycombHex leaves through the base Back and posts its current score with the
                // fixed strings "bronze" and "one".
                if (thisGame == GameTitles.HoneycombHex)
                {
                    base.Back();
                    StartCoroutine(MCP.PostScores(MCP.userInfo.username, levelScore, timer, gameTitle, 1, "bronze", "one", MCP.getTimeStamp()));
                }
                else
                {
                    // Other games return to the menu, clear the challenge target and refresh
                    // bestTimeCache.
                    internalState = InternalState.Menu;
				targetTime = new TimeSpan();
                    CloseGame();
                    CacheBestTimes();
                }
			}
			
      	    CloseGame();
			break;
		case InternalState.LevelSelect:
            checkBlockPairsEasyGold = true;
            checkBrainBlocksEasyGold = true;
			internalState = InternalState.Menu;
			break;
            // Challenge
        case InternalState.Challenge:
            checkBlockPairsEasyGold = true;
            checkBrainBlocksEasyGold = true;
			internalState = InternalState.Menu;
			targetTime = new TimeSpan();
        	CloseGame();
            CacheBestTimes();
			break;
		// Any other state, such as Menu, is handled by the base screen.
		default:
			base.Back();
			break;
		}
	}
	
	/// <summary>
	/// Closes the game and cancels pending invokes for any in-game state, then always leaves
	/// through the base Back.
	/// </summary>
	protected override void Quit()
	{
		switch(internalState)
		{
		//Playing and this.invokes set
		case InternalState.Playing:
		case InternalState.Paused:
		case InternalState.LevelComplete:
		case InternalState.Ready:
		case InternalState.Go:
			CloseGame();
			this.CancelInvoke();
			break;
		}
		
		base.Back();
	}

    /// <summary>
    /// Finds the first unsaved level, checking Easy, then Medium, then Hard in list order, and
    /// returns it with the matching start method. With no user or saves, no entry for this game, or
    /// every level saved, it falls back to gameLevelsEasy[0] with StartEasyLevel, so that list must
    /// not be empty.
    /// </summary>
    private void GetContinueLevel(out DelegateAction del, out Level level)
    {
        if (MCP.userInfo != null && MCP.userInfo.memberProfile.gameSaves != null)
        {
            MCP.GameSave saves = MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString());
            if (saves != null)
            {
                foreach (Level lev in gameLevelsEasy)
                {
                    if (saves.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Easy.ToString()) == null)
                    {
                        del = StartEasyLevel;
                        level = lev;
                        return;
                    }
                }
                foreach (Level lev in gameLevelsMedium)
                {
                    if (saves.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Medium.ToString()) == null)
                    {
                        del = StartMediumLevel;
                        level = lev;
                        return;
                    }
                }
                foreach (Level lev in gameLevelsHard)
                {
                    if (saves.gameLevels.Find(x => x.levelNumber == lev.numberOfLevel && x.difficulty == Difficulty.Hard.ToString()) == null)
                    {
                        del = StartHardLevel;
                        level = lev;
                        return;
                    }
                }

            }
        }
        del = StartEasyLevel;
        level = gameLevelsEasy[0];
    }

    /// <summary>
    /// Matches the title case-insensitively through ToUpper; any other title gets "No Description".
    /// </summary>
    private string GenerateGameDescriptions(string title)
	{
		if(title.ToUpper() == "BRAIN BLOCKS")
		{
			return "Remember the pattern of the cubes then recreate it to complete the level.";
		}
		if(title.ToUpper() == "BLOCK PAIRS")
		{
			return "Match all the pairs on the screen to complete the level.";
		}
		if(title.ToUpper() == "SUDOKU")
		{
			return "Fill the grid with numbers and ensure that the digits 1-9 only appear once in each row, column and box.";
		}
		if(title.ToUpper() == "RALRANEX")
		{
			return "Connect the matching symbols with coloured lines to create a stream and complete the level.";
		}
		if(title.ToUpper() == "PUZZLE SLIDER")
		{
			return "Move the pieces around the board until the picture is complete.";
		}
		if(title.ToUpper() == "SYNAPSE")
		{
			return "Collect the energy balls then move the Synapse to the star portal to complete the level.";
		}
		if(title.ToUpper() == "HONEYCOMB HEX")
		{
			return "Match 3 or more hexes of honey to remove them from the hive.";
		}
		return "No Description";
	}
	
	/// <summary>
	/// Draws one grid of level buttons only when selectedDifficulty equals diff. The silverLimit
	/// and goldLimit arguments are overwritten per level before use, and positions advance for
	/// every level even when nothing is drawn.
	/// </summary>
	private void DoLevelScreen(Difficulty diff, Rect panel, int silverLimit, int goldLimit)
	{
		float levelX = menuRightPanel.width * 0.075f;
		float levelY = menuRightPanel.height * 0.1f;
		
		foreach(Level thisLevel in gameLevelsEasy)
		{
			//Set
			if(selectedDifficulty == diff)
			{
				
				//Set the star rank
				if(!isLevelSaved (thisLevel, diff))
				{
					star = star_empty;
				}
				else
				{
					bestEasyTime = GetBestTimes (thisLevel, diff);
					
					//Set the star rank
					
					goldLimit = 0;
					silverLimit = 0;
					switch(thisGame)
					{
            		case GameTitles.Synapse:
						goldLimit = times[thisLevel.numberOfLevel - 1];
						silverLimit = times[thisLevel.numberOfLevel - 1] * 2;
						break;
					default:
						goldLimit = GameLimits.getLimitsForLevel(thisGame, diff, thisLevel)[0];
						silverLimit = GameLimits.getLimitsForLevel(thisGame, diff, thisLevel)[1];
						break;
					}
					
					if(bestEasyTime < goldLimit)
					{
						star = star_gold;
					}
					else if(bestEasyTime < silverLimit)
					{
						star = star_silver;
					}
					else
					{
						star = star_bronze;
					}
				}
				
				// Pressing a level arms StartEasyLevel and enters Ready, as the menu's Easy grid
				// does.
				if(DoButton(new Rect (levelX, levelY, starSize, starSize), bronzeLevelScrollPos.x, MCP.Text(1722) + " " + thisLevel.numberOfLevel, star, "SmallLabelLeft", "TransparentButton"))
				{
					currentLevel = thisLevel;
					doAfterGo = StartEasyLevel;
				    internalState = InternalState.Ready;
					invokeSet = false;
					levelLoadedUsingContinue = false;
				}
			}
			
			//Increase by offset
			if(levelX + starOffset > menuRightPanel.width * 0.85f)
			{
				// The wrap rule matches the menu grids, but rows restart at 7.5% of the panel
				// width.
				levelY += starSize + menuRightPanel.height * 0.05f;
				levelX = menuRightPanel.width * 0.075f;
			}
			else
			{
				levelX += starOffset;
			}
		}
	}
	
	/// <summary>
	/// Reads Synapse's per-level times from the grid once and keeps them; later calls, and every
	/// call for other games, do nothing.
	/// </summary>
	private void LoadStats()
	{
	    if(times == null)
		{
	        switch(thisGame)
			{
            	case GameTitles.Synapse:
					times = GameObject.Find("Plane").GetComponent<gridScript>().ReadTimesFromJson();
					break;
		    }
		}
		else 
		{
		}
	}
	
	private void LevelSelect()
	{
	    
	}
	
	/// <summary>
	/// Lists scores whose difficulty equals selectedDifficulty's name, at most ten since j stops
	/// the loop at 10, tinting the row whose name matches the logged-in user. Rows are drawn only
	/// once MCP.highScoresRecieved is set. Returns true only on the pass View All is pressed.
	/// </summary>
	private bool DrawHighScores(Rect panel)
	{
		List<MCP.Score> temp = MCP.highScores.highScores.FindAll(x => x.difficulty == selectedDifficulty.ToString());
		
		float y = panel.height * 0.125f;
		
		GUI.Label(new Rect(panel.width * 0.05f, y, panel.width * 0.25f, panel.height * 0.1f), "Top 10:", "Heading1LeftMagenta");
		
		y += panel.height * 0.1f;
		
		if(MCP.highScoresRecieved)
		{
			int j = 0;
			foreach(MCP.Score score in temp)
			{
				if(j > 9)
				{
					break;
				}
				
				if(score.name == MCP.userInfo.username)
				{
					GUI.color = new Color(0.2f, 0.66f, 1f, 0.5f);
					GUI.Box(new Rect(panel.width * 0.025f, y, panel.width * 0.95f, panel.height * 0.06f), string.Empty, GUI.skin.GetStyle("BoxCenterWhite"));
					GUI.color = Color.white;
				}
				
				// The rank is right-aligned at 10% of the panel width by subtracting its measured
				// text width.
				GUI.Box(new Rect(panel.width * 0.1f - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent((j + 1).ToString())).x, y, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent((j + 1).ToString())).x, panel.height * 0.06f), (j + 1).ToString(), GUI.skin.GetStyle("MainLabelLeft"));
				GUI.Box(new Rect(panel.width * 0.125f, y + panel.height * 0.0075f, panel.height * 0.5f, panel.width * 0.075f), score.name, GUI.skin.GetStyle("MainLabelLeft"));
				
				y += panel.height * 0.06f;
				
				j++;
			}
			
			y += panel.height * 0.04f;
		}
		
		if(DoButton(new Rect(panel.width * 0.05f, panel.height * 0.9f, panel.width * 0.9f, panel.height * 0.075f), "View All", "MainButton", true))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Makes two passes over gameFaqs: the first sums label heights into helpHeight for the scroll
	/// content size, the second draws the same labels. Both measure with the MainLabelLeft style at
	/// 85% of the panel width, so change them together or the scroll range and the text drift
	/// apart.
	/// </summary>
	private void DrawGameDescription(Rect panel)
	{
		helpHeight = panel.height * 0.15f;
		
		foreach(Game_FAQ fAQ in gameFaqs)
		{
			if(gameTitle == fAQ.title)
			{
				
				helpHeight += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(fAQ.mainText), panel.width * 0.85f) + panel.height * 0.05f;
				helpHeight += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(fAQ.subText), panel.width * 0.85f);
			}
		}
		
		float labelY = panel.height * 0.15f;
		
		GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
		helpScrollPosition = GUI.BeginScrollView(new Rect(panel.width * 0.05f, panel.height * 0.125f, panel.width * 0.9f, panel.height * 0.85f), helpScrollPosition, new Rect(panel.width * 0.05f, panel.height * 0.125f, panel.width * 0.09f, helpHeight), false, false, "VerticalScrollBarWhite", "VerticalScrollBarWhite");
		GUI.color = Color.white;
		
		GUI.Label(new Rect(panel.width * 0.05f, labelY, panel.width * 0.8f, panel.height * 0.1f), "INSTRUCTIONS", "MainLabelLeft");
		labelY += panel.height * 0.1f;
		
		foreach(Game_FAQ fAQ in gameFaqs)
		{
			if(gameTitle == fAQ.title)
			{
				GUI.Label(new Rect(panel.width * 0.05f, labelY, panel.width * 0.85f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(fAQ.mainText), panel.width * 0.85f)), fAQ.mainText, "MainLabelLeft");
				labelY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(fAQ.mainText), panel.width * 0.85f) + panel.height * 0.05f;
				GUI.Label(new Rect(panel.width * 0.05f, labelY, panel.width * 0.85f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(fAQ.subText), panel.width * 0.85f)), fAQ.subText, "MainLabelLeft");
			}
		}
		
		GUI.EndScrollView();
	}
	
	/// <summary>
	/// Draws the icon, its name to the right 20% down from the icon's top, and under the name a
	/// quarter-size zingBitIcon followed by the price in magenta; label sizes come from CalcSize on
	/// the text itself.
	/// </summary>
	private void DrawHoneyHexMenuIcon(Texture tex, Rect rect, string name, int price)
	{
		GUI.DrawTexture(rect, tex);
		
		GUI.Label(new Rect(rect.x + rect.width, rect.y + rect.height * 0.2f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(name)).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(name)).y), name, "MainLabelLeft");
		GUI.DrawTexture(new Rect(rect.x + rect.width, rect.y + rect.height - rect.width * 0.5f, rect.width * 0.25f, rect.width * 0.25f), zingBitIcon);
		GUI.Label(new Rect(rect.x + rect.width + rect.width * 0.25f, rect.y + rect.height - rect.width * 0.5f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(price.ToString())).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(price.ToString())).y), price.ToString(), "MainLabelLeftMagenta");
	}
	
	/// <summary>
	/// True only when thisGame has a save entry holding a level with both the same difficulty name
	/// and numberOfLevel; a missing user, save container or game entry gives false.
	/// </summary>
	private bool isLevelSaved(Level level, Difficulty difficulty)
	{
		if (MCP.userInfo != null && MCP.userInfo.memberProfile.gameSaves != null)
        {
            if(MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()) != null)
            {
                if(MCP.userInfo.memberProfile.gameSaves.listOfSaves.Find(x => x.gameName == thisGame.ToString()).gameLevels.Find(x => x.difficulty == difficulty.ToString() && x.levelNumber == level.numberOfLevel) != null)
                {
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Culling wrapper around the base DoButton: with the rect shifted left by scrollPos, a button
	/// starting past 70% of the screen width or ending before 1.5% of the bottom panel's width is
	/// neither drawn nor clickable. At 1000 px wide, a button at x 720 with scrollPos 0 returns
	/// false.
	/// </summary>
	public bool DoButton(Rect rect, float scrollPos, string text, Texture texture, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		if(rect.x - scrollPos > screenSize.width * 0.7f)
		{
			return false;
		}
		if(rect.x + rect.width - scrollPos < bottomPanelRect.width * 0.015f)
		{
			return false;
		}

		return DoButton(rect, text, texture, textStyle, buttonStyle);
	}

}
