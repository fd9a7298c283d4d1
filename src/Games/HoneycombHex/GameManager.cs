/*
 * Runs a hexagonal crystal-matching game in Unity. It loads level settings from a JSON levels
 * file, fills the board with rows pushed up from the bottom and single crystals dropped from the
 * top, scores chains of same-coloured neighbours, and drives smart bombs, timers, sounds and game
 * over. OnGUI starts play once the shared menu reports Playing; StartGame then configures the
 * board, and Update polls timers, generation and keyboard shortcuts each frame. Coroutines such as
 * GenerateNewLine and InitialSettlement animate rows and wait for the board to settle, sharing
 * activeCrystals, numberOfUnsnapped, allSnapped and the score fields with Crystal and smart-bomb
 * components that call back into the public methods. In debug builds OnGUI also hosts a level
 * editor that reads, writes and deletes entries of the levels file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Games.Shared;
using LitJson;

namespace Games.HoneycombHex
{
	/// <summary>
	/// Implements IGameOperations, so Pause, Resume, Quit and the content-shift methods are the
	/// entry points an outside host uses; everything else is driven by Unity callbacks and by
	/// crystals and bombs calling the public members.
	/// </summary>
	public class GameManager : MonoBehaviour, IGameOperations
	{	
		/// <summary>
		/// Begins in menu. OnGUI moves it to game exactly once, after calling StartGame. Update and
		/// OnGUI only do board work in the game state; the queue of top spawns at the top of Update
		/// runs in either state.
		/// </summary>
		private InternalState internalState = InternalState.menu;
		/// <summary>
		/// Gravity scale given back to crystals after GenerateNewLine has held them at zero gravity
		/// while pushing a row upward.
		/// </summary>
		public float normalGravityScale = 20f;

		//EDITOR SETTINGS
		public int currentLevelNumber = 0;
		/// <summary>
		/// Set in Start. WriteLevel and DeleteLevel write to this path, while ReadLevel parses the
		/// levelsFile asset instead of reading it.
		/// </summary>
		private string pathToLevelsFile = string.Empty;
		/// <summary>
		/// Cached copy of the level list. ReadLevel and WriteLevel rebuild it from their sources;
		/// DeleteLevel removes from whatever it holds at that moment. The editor uses its Count to
		/// decide which buttons to draw.
		/// </summary>
		private List<Level> levels = new List<Level>(); 

		//SETTINGS
		public ControlMode controlMode;
		/// <summary>
		/// Toggled during play with the a key; stored per level.
		/// </summary>
		public bool autoCrush;
		/// <summary>
		/// Toggled with the c key; stored per level.
		/// </summary>
		public bool chainReactions;
		/// <summary>
		/// When set, the generation timer in Update stops running until allSnapped is true, and
		/// GenerateNewLine freezes crystals while a row rises. Toggled with the w key.
		/// </summary>
		public bool waitToRest;
		
		/// <summary>
		/// Turns on the five countdown indicators and the periodic new row started from Update once
		/// timeForGeneration passes currentGeneratePeriod.
		/// </summary>
		public bool automaticBottomUpGenerationEnabled;
		/// <summary>
		/// Lets crushed chains queue crystals that drop from the top; see
		/// ActionAfterCrushingSeveralCrystals.
		/// </summary>
		public bool fallFromTheTopEnabled;
		/// <summary>
		/// Shifts the camera further right in StartGame, and AddNewSmartBombToSlot does nothing
		/// while it is off.
		/// </summary>
		public bool inventoryEnabled;
		/// <summary>
		/// Makes StartGame register crystals already placed in the scene (boundaryType 0) as active
		/// crystals.
		/// </summary>
		public bool manualBottomUpGenerationEnabled;
		/// <summary>
		/// When off, InitialRockLevelProbability always returns 0, so new crystals get no rock
		/// level.
		/// </summary>
		public bool rocksEnabled;
		/// <summary>
		/// Hides the score texts and makes UpdateScore and AddScoreOfChain return at once when off.
		/// </summary>
		public bool scoreEnabled;
		/// <summary>
		/// Cleared by StartGame if falling crystals, automatic generation or rocks are on. GameOver
		/// raises TopBoundary only in this mode.
		/// </summary>
		public bool puzzleModeEnabled;

		/// <summary>
		/// Index 0 governs Mono runes and index 1 RockOn runes, as the editor labels and
		/// DarkRuneOccurenceProbability show.
		/// </summary>
		public bool[] darkRunesEnabled;

		public int maxRockLevel;

		/// <summary>
		/// Full palette. The editor lists every entry, and selectedColorOptions holds the chosen
		/// subset.
		/// </summary>
		public Color[] colorOptions;
		
		/// <summary>
		/// Distance from a hexagon's centre to a corner. Column spacing in TryBruteForceSettle and
		/// TransformToRealPosition is 1.5 times this value.
		/// </summary>
		public float longestHexagonRadius;
		/// <summary>
		/// Number of colours in selectedColorOptions. It is used as the exclusive upper bound of
		/// Random.Range when picking a colour index, so it must be at least 1.
		/// </summary>
		[HideInInspector]
		public int nbOfColours = 0;

		/// <summary>
		/// Compacted list of the chosen colours; a crystal's hexSpriteIndex indexes into it.
		/// </summary>
		[HideInInspector]
		public Color[] selectedColorOptions;
		[HideInInspector]
		public bool actionCausedByUser = false;

		/// <summary>
		/// Centre-to-edge distance, computed in Start as longest/2 times the square root of 3. For
		/// example, 2 gives about 1.732. A vertical row unit is this length, so one cell up is two
		/// units.
		/// </summary>
		[HideInInspector]
		public float shortestHexagonRadius;

		/// <summary>
		/// Lower bound, in percent of chain length, for how many crystals fall after a crush; see
		/// CrystalFallProbability.
		/// </summary>
		public int minCrystalFallProbability;
		/// <summary>
		/// Upper bound of the same percentage. Random.Range excludes it before the +1, so the roll
		/// lies in min+1..max.
		/// </summary>
		public int maxCrystalFallProbability;
		
		/// <summary>
		/// Percent chance of rock level 1. The three level probabilities are checked as cumulative
		/// bands in InitialRockLevelProbability.
		/// </summary>
		public int initialRockLevel1Probability;
		/// <summary>
		/// Percent band for rock level 2, placed directly after level 1's band.
		/// </summary>
		public int initialRockLevel2Probability;
		/// <summary>
		/// Percent band for rock level 3, placed after levels 1 and 2.
		/// </summary>
		public int initialRockLevel3Probability;

		/// <summary>
		/// Percent chance that RockOnRockLevelProbability returns 1.
		/// </summary>
		public int rockOnProbability;
		/// <summary>
		/// One percent value per SmartBombType, in enum order. The editor pads it with zeros to the
		/// enum's length before indexing it.
		/// </summary>
		public int[] smartBombOccurences;
		/// <summary>
		/// Percent band (starting at 1) in which DarkRuneOccurenceProbability picks Mono.
		/// </summary>
		public int monoOccurence;
		/// <summary>
		/// Percent band that follows the Mono band, in which RockOn is picked.
		/// </summary>
		public int rockOnOccurence;

		/// <summary>
		/// Physics2D settings captured in Awake and written back in CloseGame.
		/// </summary>
		private int velocityIterations;
		private int positionIterations;
		private float baumgarteScale;
		
		/// <summary>
		/// Stamped when GenerateNewLine finishes all its rows.
		/// </summary>
		public float timeOfLastChange = 0f;
		/// <summary>
		/// Incremented for every point sound played, so the chromatic pitch climbs with each scored
		/// chain.
		/// </summary>
		public int pointAddStep = 0;
		/// <summary>
		/// Earliest Time.time at which Update may spawn the next queued top crystal.
		/// </summary>
		private float generateFromTopDelay = 0f;
		/// <summary>
		/// Count of top crystals requested but not yet spawned. GenerateOneFromTheTop() adds to it
		/// and Update drains it one at a time.
		/// </summary>
		private int generateFromTopPending = 0;
		/// <summary>
		/// Lets Update play the clock tick only when the number of lit indicators changes, not on
		/// every frame.
		/// </summary>
		private int indicatorsActiveLastFrame = 0;

		/// <summary>
		/// Restores normal speed and clears queued top spawns. Setting fixedDeltaTime to 0.02 times
		/// the time scale keeps the same number of physics steps per game second; Restart calls
		/// this after HideAndDisableAll.
		/// </summary>
		public void Reset()
		{
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			generateFromTopPending = 0;
		}
		
		/// <summary>
		/// Snapshots every editable setting into a Level, rereads the full list from the file,
		/// replaces or appends the entry, and writes the whole list back. An index at or beyond
		/// Count appends; for example, with 3 saved levels, 3 adds a fourth entry and 1 overwrites
		/// the second. The editor passes levels.Count for "Save as new".
		/// </summary>
		void WriteLevel(int lvlNb)
		{
			Level lvl = new Level();
			lvl.boolSelectedColours = boolSelectedColours;
			lvl.numberOfLinesInitially = numberOfLinesInitially;
			lvl.controlMode = (int)controlMode;
			lvl.targetScoreEnabled = targetScoreEnabled;
			lvl.autoCrush = autoCrush;
			lvl.chainReactions = chainReactions;
			lvl.inventoryEnabled = inventoryEnabled;
			lvl.rocksEnabled = rocksEnabled;
			lvl.initialRockLevel1Probability = initialRockLevel1Probability;
			lvl.initialRockLevel2Probability = initialRockLevel2Probability;
			lvl.initialRockLevel3Probability = initialRockLevel3Probability;
			lvl.smartBombOccurences = smartBombOccurences;
			lvl.darkRunesEnabled = darkRunesEnabled;
			lvl.monoOccurence = monoOccurence;
			lvl.rockOnOccurence = rockOnOccurence;
			lvl.rockOnProbability = rockOnProbability;
			lvl.scoreEnabled = scoreEnabled;
			lvl.fallFromTheTopEnabled = fallFromTheTopEnabled;
			lvl.minCrystalFallProbability = minCrystalFallProbability;
			lvl.maxCrystalFallProbability = maxCrystalFallProbability;
			lvl.manualBottomUpGenerationEnabled = manualBottomUpGenerationEnabled;
			lvl.automaticBottomUpGenerationEnabled = automaticBottomUpGenerationEnabled;
			lvl.minGeneratePeriod = minGeneratePeriod;
			lvl.generatePeriod = generatePeriod;
			lvl.generatePeriodDecreasement = generatePeriodDecreasement;
			lvl.generatePeriodDecreasementPeriod = generatePeriodDecreasementPeriod;
			lvl.puzzleModeEnabled = puzzleModeEnabled;
			lvl.showFPS = showFPS;		

			// The file is reread so the write keeps every other saved level as it is on disk, not
			// as last cached.
			StreamReader reader = new StreamReader(pathToLevelsFile);

			string jsonLevels = reader.ReadToEnd();
			reader.Close();
			
			// Cleared first so levels mirrors the file exactly before the new entry is merged.
			levels.Clear();
			levels.AddRange(JsonMapper.ToObject<Level[]>(jsonLevels));

			if (lvlNb >= levels.Count)
				levels.Add(lvl);
			else
				levels[lvlNb] = lvl;

			// Serialises the whole list as one JSON array, the same shape ReadLevel parses as
			// Level[].
			jsonLevels = JsonMapper.ToJson(levels);

			TextWriter tw = new StreamWriter(pathToLevelsFile);
			tw.WriteLine(jsonLevels);
			tw.Close();

			// The editor then treats the saved slot as the current level.
			currentLevelNumber = lvlNb;
		}

		/// <summary>
		/// Loads level lvlNb from the levelsFile asset into the live settings, then rebuilds the
		/// colour subset. If lvlNb is out of range, every setting keeps its current value but the
		/// colour subset is still rebuilt, so boolSelectedColours must already be set.
		/// </summary>
		void ReadLevel(int lvlNb)
		{
			levels.Clear();
			// Parses the bundled text asset, not pathToLevelsFile, and replaces the cached list
			// with its contents.
			levels.AddRange(JsonMapper.ToObject<Level[]>(levelsFile.text));

			if (lvlNb < levels.Count)
			{
				boolSelectedColours = levels[lvlNb].boolSelectedColours;
				numberOfLinesInitially = levels[lvlNb].numberOfLinesInitially;
				controlMode = (ControlMode)levels[lvlNb].controlMode;
				targetScoreEnabled = levels[lvlNb].targetScoreEnabled;
				autoCrush = levels[lvlNb].autoCrush;
				chainReactions = levels[lvlNb].chainReactions;
				inventoryEnabled = levels[lvlNb].inventoryEnabled;
				rocksEnabled = levels[lvlNb].rocksEnabled;
				initialRockLevel1Probability = levels[lvlNb].initialRockLevel1Probability;
				initialRockLevel2Probability = levels[lvlNb].initialRockLevel2Probability;
				initialRockLevel3Probability = levels[lvlNb].initialRockLevel3Probability;
				smartBombOccurences = levels[lvlNb].smartBombOccurences;
				darkRunesEnabled = levels[lvlNb].darkRunesEnabled;
				monoOccurence = levels[lvlNb].monoOccurence;
				rockOnProbability = levels[lvlNb].rockOnProbability;
				rockOnOccurence = levels[lvlNb].rockOnOccurence;
				scoreEnabled  = levels[lvlNb].scoreEnabled;
				fallFromTheTopEnabled  = levels[lvlNb].fallFromTheTopEnabled;
				minCrystalFallProbability  = levels[lvlNb].minCrystalFallProbability;
				maxCrystalFallProbability  = levels[lvlNb].maxCrystalFallProbability;
				manualBottomUpGenerationEnabled  = levels[lvlNb].manualBottomUpGenerationEnabled;
				automaticBottomUpGenerationEnabled  = levels[lvlNb].automaticBottomUpGenerationEnabled;
				// Level keeps the four period values as double; they are narrowed to float for the
				// game fields.
				minGeneratePeriod = (float)levels[lvlNb].minGeneratePeriod;
				generatePeriod  = (float)levels[lvlNb].generatePeriod;
				generatePeriodDecreasement  = (float)levels[lvlNb].generatePeriodDecreasement;
				generatePeriodDecreasementPeriod  = (float)levels[lvlNb].generatePeriodDecreasementPeriod;
				puzzleModeEnabled  = levels[lvlNb].puzzleModeEnabled;
				showFPS  = levels[lvlNb].showFPS;
			}

			// Counts the ticked colours. For example, [false, true, false, true] gives 2.
			nbOfColours = 0;
			
			foreach (var bol in boolSelectedColours)
				if (bol) nbOfColours++;
			
			// With no colour ticked, the first one is forced on so colour picks always have at
			// least one value to draw from.
			if (nbOfColours == 0)
			{
				nbOfColours = 1;
				boolSelectedColours[0] = true;
			}

			// Compacts the ticked colours in palette order. With [false, true, false, true] the
			// result is {colorOptions[1], colorOptions[3]}, and crystals then use indices 0 and 1.
			selectedColorOptions = new Color[nbOfColours];
			
			int j = 0;
			for (int i = 0; i < boolSelectedColours.Length; i++)
			{
				if (boolSelectedColours[i])
				{
					selectedColorOptions[j] = colorOptions[i];
					j++;
				}
			}

			currentLevelNumber = lvlNb;
		}

		/// <summary>
		/// Removes the entry from the cached list, writes the list to the file, and loads a
		/// neighbour. Deleting level 2 loads level 1; deleting level 0 loads the new level 0, which
		/// was level 1 before.
		/// </summary>
		void DeleteLevel(int lvlNb)
		{
			levels.RemoveAt(lvlNb);
			
			string jsonLevels = JsonMapper.ToJson(levels);
			
			TextWriter tw = new StreamWriter(pathToLevelsFile);
			tw.WriteLine(jsonLevels);
			tw.Close();

			if (lvlNb > 0)
				ReadLevel(lvlNb - 1);
			else
				ReadLevel(0);
		}

		/// <summary>
		/// Same as PauseGame(true).
		/// </summary>
		public void Pause()
		{
			PauseGame(true);
		}

		/// <summary>
		/// Same as PauseGame(false).
		/// </summary>
		public void Resume()
		{
			PauseGame(false);
		}

		public void Quit()
		{
		}

		public void ShiftContentLeft()
		{

		}

		public void ShiftContentRight()
		{
		}

		/// <summary>
		/// Pausing sets the time scale to 0 and leaves fixedDeltaTime as it is. Resuming returns to
		/// the slow-motion scale if slow motion is still on, otherwise to 1, and resets
		/// fixedDeltaTime to match. Either way the inventory buttons refresh their enabled state.
		/// </summary>
		public void PauseGame(bool on)
		{
			if (on)
			{
				gamePaused = true;
				Time.timeScale = 0f;
				foreach (InventorySlot slot in inventory)
					slot.UpdateButtonDisability();
				return;
			}
		    else
		    {
				gamePaused = false;

				if (slowMotionON)
                {
					Time.timeScale = slowMotionTimeScale;
					Time.fixedDeltaTime = 0.02f*Time.timeScale;
				}
			    else
			    {
					Time.timeScale = 1f;
					Time.fixedDeltaTime = 0.02f * Time.timeScale;
				}

				foreach (InventorySlot slot in inventory)
					slot.UpdateButtonDisability();
			}
		}

		/// <summary>
		/// Tears down a round. It stops every coroutine, empties the inventory, zeroes score, combo
		/// and timing state, destroys timers and loose crystals, returns boundary crystals to their
		/// grid places, and deactivates scene objects outside a fixed keep-list. StartGame
		/// reactivates the snapshot taken in Start.
		/// </summary>
		public void HideAndDisableAll()
		{
			StopAllCoroutines();

			foreach (InventorySlot slot in inventory)
			{
				slot.Reset();
			}
			
			// StartSlowMotion returns early while gameOver is set, which is why slowMotionON is
			// also cleared directly below; Restart calls Reset afterwards to restore the time
			// scale.
			StartSlowMotion(false);
			containsMono = false;
			containsRockOn = false;
			gamePaused = true;
			realTotalScore = 0;
			shownTotalScore = 0;
			scoreMultiplier = 1;
			scoreBaseToMultiply = 0;
			scoreNbOfChains = 0;
			scoreToBeUpdated = false;
			smartBombDragTarget = null;
			totalScoreText.text = shownTotalScore.ToString();
			totalScoreTextShadow.text = shownTotalScore.ToString();
			currentScoreText.enabled = false;
			currentMultiplierText.enabled = false;
			freezeGenerationAfterExplosion = false;
			smartBombDraggingInProgress = false;
			switchControlInProgress = false;
			drawControlInProgress = false;
			lineGenerationInProgress = false;
			actionsCausingFreeze = 0;
			dynamiteUsedTime = 0f;
			rockOnTimeActivated = 0f;
			monoTimeActivated = 0f;
			slowMotionFinishTime = 0f;
			freezeFinishTime = 0f;
			timeOfLastAllSnapped = 0f;
			lastTimeAllSnappedChangedToFalse = 0f;
			timeOfLastAllSnapped = 0f;
			scoreTimeOfLastAction = 0f;
			timeForGeneration = 0f;
			gameReady = false;
			activeCrystals.Clear();
			
			foreach (Timer timer in timers)
				Destroy(timer.gameObject);
			
			timers.Clear();
			slowMotionON = false;
			freezeON = false;
			slowMotionON = false;

			// Lowers TopBoundary by four edge radii, the same distance GameOver raises it in
			// puzzle mode.
			if (gameOver)
				GameObject.Find("TopBoundary").transform.localPosition = GameObject.Find("TopBoundary").transform.localPosition - new Vector3(0f, shortestHexagonRadius*4f);
			
			gameOver = false;

			// Snapshot of the active objects, taken before crystals are destroyed below.
			GameObject[] objects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

			// Crystals with boundaryType 0 are the playable ones and are destroyed. Those with
			// boundaryType 1 are moved back to the world position of their stored hex coordinate.
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("Player"))
			{
				if (g.GetComponent<Crystal>() != null)
				{
					if (g.GetComponent<Crystal>().boundaryType == 0)
					{
						Destroy(g);
					}
					else if (g.GetComponent<Crystal>().boundaryType == 1)
					{
						g.gameObject.transform.localPosition = TransformToRealPosition(TransformFromHexCoord(g.GetComponent<Crystal>().hexPosition));
					}
				}
			}

			int worldLayer = 12;
			// The assigned value above is replaced by the layer lookup.
			worldLayer = LayerMask.NameToLayer("World");

			// Every object outside the keep-list (named objects, tagged controller and camera, and
			// the Character and World layers) is deactivated.
			foreach (GameObject obj in objects)
			{
				if (obj.name != "GameOverCanvas" &&
				    obj.name != "Main Camera" &&
				    obj.name != "MCP" &&
				    obj.name != "SoundManager" &&
				    obj.name != "World" &&
				    obj.tag != "PlayerController" &&
				    obj.tag != "AvatarCamera" &&
				    obj.layer != LayerMask.NameToLayer("Character") &&
				    obj.name != "BackgroundPlane" &&
				    obj.layer != worldLayer)
					obj.SetActive(false);
				
				// Smart bomb instances, whether the original or clones, are destroyed rather than
				// only hidden.
				if (obj.name == "SmartBomb" || obj.name == "SmartBomb(Clone)")
					Destroy(obj);
			}
		}

		/// <summary>
		/// Teardown runs first so that Reset restores time scale and timing after the slow-motion
		/// state has been cleared.
		/// </summary>
		public void Restart()
		{
			HideAndDisableAll();
			Reset();
		}
		
		/// <summary>
		/// Marks every listed achievement day whose condition is met and which is not yet
		/// completed. If none match, curr stays a fresh MapDay and nothing is sent, unless a
		/// fresh MapDay reports completed as "0".
		/// </summary>
		void ProcessAchievements()
		{
			bool changed = false;
			MCP.MapDay curr = new MCP.MapDay();

			// Each listed dayIndex is paired with one stat collected during play: hexes destroyed,
			// bombs used, freeze used three times, twenty at once, or four bombs in one freeze.
			foreach (MCP.MapDay day in MCP.userInfo.memberProfile.newMapAchievements.mapDays)
			{
				if (day.dayIndex == "23" && numberOfHexesDestroyed >= 100) // Destroy 100 hexes
				{ 
					curr = day;
				}
				
				if (day.dayIndex == "44" && numberOfBombsUsed >= 10) // Use 10 bombs
				{ 
					curr = day;
				}
				
				if (day.dayIndex == "50" && freezeUsedThreeTimes) // Use freeze 3 times
				{ 
					curr = day;
				}
				
				if (day.dayIndex == "54" && achievedTwentyAtOnce) // Destroy 20 at once
				{ 
					curr = day;
				}
				
				if (day.dayIndex == "71" && freezeMultiBombAchFinished) // Use 4 in one freeze
				{ 
					curr = day;
				}

				// curr keeps its value across iterations, so once a matched day is marked "1"
				// later iterations leave it as it is until another day matches.
				if (curr.completed == "0")
				{
					curr.completed = "1";
					changed = true;
				}
			}
			
			if (curr.completed == "0")
			{
				curr.completed = "1";
				changed = true;
			}


			// The upload coroutine starts only when a day was marked and the profile has map days.
			if (changed && MCP.userInfo.memberProfile.newMapAchievements != null
			    && MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count != 0)
				StartCoroutine(MCP.UpdateMapAchievements());

		}

		/// <summary>
		/// Shuts a session down. It stops coroutines, restores normal time and the physics solver
		/// settings saved in Awake, records achievements when a member profile is loaded, and stops
		/// the looping drag sound. OnDestroy calls it.
		/// </summary>
		public void CloseGame()
		{
			StopAllCoroutines();
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;

			Physics2D.velocityIterations = velocityIterations;
			Physics2D.positionIterations = positionIterations;
			Physics2D.baumgarteScale = baumgarteScale;

			if (MCP.userInfo != null && MCP.userInfo.memberProfile != null &&
			    MCP.userInfo.memberProfile.newMapAchievements != null)
				ProcessAchievements();

			StopLineMoveSoundLooping();
		}

		void OnDestroy()
		{
            CloseGame();
        }

		/// <summary>
		/// Saves the engine's solver settings before play so CloseGame can put them back. Each
		/// value is captured only when it differs from the listed number; otherwise its field keeps
		/// its default.
		/// </summary>
		void Awake ()
		{
			// save the old calculation values of the physics engine
			if (Physics2D.velocityIterations != 70)
				velocityIterations = Physics2D.velocityIterations;
			if (Physics2D.positionIterations != 25)
				positionIterations = Physics2D.positionIterations;
			if (Physics2D.baumgarteScale != 0.8f)
				baumgarteScale = Physics2D.baumgarteScale;
		}

		// Use this for initialization
		void Start ()
		{
			// Tells the shared menu component which game it is hosting.
			GetComponent<GameBaseMenu>().thisGame = GameBaseMenu.GameTitles.HoneycombHex;
			// create levels file
			if (!Application.isEditor)
			{
				if (!File.Exists(Application.persistentDataPath + "/CrystalCrushLevels.txt"))
				{
					TextAsset file = (TextAsset)Resources.Load("CrystalCrushLevels");
					File.WriteAllText(Application.persistentDataPath + "/CrystalCrushLevels.txt", file.text);
				}

				pathToLevelsFile = Application.persistentDataPath + "/CrystalCrushLevels.txt";
			}
			else
			{
				// In the editor, saves go straight into the Resources source file.
				pathToLevelsFile = Application.dataPath + "/Resources/CrystalCrushLevels.txt";
			}
			
			lineMove = Resources.Load("Audio/GamesShared/StoneDragLoop") as AudioClip;
			lineStop = Resources.Load("Audio/GamesShared/Thud1") as AudioClip;
			explosion = Resources.Load("Audio/GamesShared/Explosion") as AudioClip;
			implosion = Resources.Load("Audio/GamesShared/Implosion") as AudioClip;
			swap = Resources.Load("Audio/GamesShared/Swish1") as AudioClip;

			// Three clink variants; PlayCrystalClinkSound indexes this array, so callers must pass
			// 0 to 2.
			clink = new AudioClip[3];
			clink[0] = Resources.Load("Audio/GamesShared/Clink0") as AudioClip;
			clink[1] = Resources.Load("Audio/GamesShared/Clink1") as AudioClip;
			clink[2] = Resources.Load("Audio/GamesShared/Clink2") as AudioClip;
			points = Resources.Load("Audio/Ding_C4") as AudioClip;
			pointsAdd = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
			bees = Resources.Load("Audio/GamesShared/Bees") as AudioClip;
			fall = Resources.Load("Audio/GamesShared/Fall") as AudioClip;
			tick = Resources.Load("Audio/GamesShared/ClockTick") as AudioClip;
			freeze = Resources.Load("Audio/GamesShared/Freeze") as AudioClip;
			speedDown = Resources.Load("Audio/GamesShared/SpeedDown") as AudioClip;
			speedUp = Resources.Load("Audio/GamesShared/SpeedUp") as AudioClip;
			link = Resources.Load("Audio/GamesShared/Lock") as AudioClip;
			alarm = Resources.Load("Audio/GamesShared/Alarm") as AudioClip;

			// Starts from the full palette; ReadLevel below narrows it to the level's colours.
			selectedColorOptions = colorOptions;
			nbOfColours = selectedColorOptions.Length;

			// Score labels are found by child name under worldCanvas, so those children must exist
			// with these names.
			totalScoreText = worldCanvas.transform.FindChild("TotalScore").GetComponent<Text>();
			totalScoreTextShadow = worldCanvas.transform.FindChild("TotalScoreShadow").GetComponent<Text>();
			currentScoreText = worldCanvas.transform.FindChild("CurrentScore").GetComponent<Text>();
			currentMultiplierText = worldCanvas.transform.FindChild("CurrentMultiplier").GetComponent<Text>();
			totalScoreText.enabled = scoreEnabled;
			totalScoreTextShadow.enabled = scoreEnabled;
			currentScoreText.enabled = false;
			currentMultiplierText.enabled = false;
			
			// Edge radius from corner radius. For example, 2 × √3 / 2 gives about 1.732.
			shortestHexagonRadius = (longestHexagonRadius/2f)*Mathf.Sqrt(3f);
			
			// Snapshot of every active object at startup. StartGame reactivates these after they
			// are hidden below.
			allDefaultObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

			// Held paused until StartGame runs, so Update's timers and generation stay idle while
			// the menu is shown.
			gamePaused = true;

			int worldLayer = 12;
			worldLayer = LayerMask.NameToLayer("World");

			foreach (GameObject obj in allDefaultObjects)
			{
				if (obj.name != "GameOverCanvas" && 
				   obj.name != "Main Camera" && 
				   obj.name != "MCP" && 
				   obj.name != "SoundManager" && 
				   obj.name != "World" && 
				   obj.tag != "PlayerController" && 
				   obj.tag != "AvatarCamera" && 
				   obj.layer != LayerMask.NameToLayer("Character") && 
				   obj.name != "BackgroundPlane" && 
				   obj.layer != worldLayer)
					obj.SetActive(false);
			}

			// Level settings from the file override the inspector values.
			ReadLevel(currentLevelNumber);
		}

		/// <summary>
		/// Applies the loaded settings and starts a round. It sets up indicators and the camera,
		/// colours and rocks the active crystals, starts the settle watcher, reactivates hidden
		/// objects, resets the generation period, and schedules the initial rows 0.1 s later. OnGUI
		/// calls it when play begins, and the editor calls it on exit.
		/// </summary>
		public void StartGame ()
		{
			// The coroutine is started by name, so StopAllCoroutines in HideAndDisableAll also
			// ends it.
			if(showFPS)
				StartCoroutine("calculateFPS");
			
			numberOfUnsnapped = 0;
			numberOfAwaken = 0;
			totalScoreText.enabled = scoreEnabled;
			totalScoreTextShadow.enabled = scoreEnabled;
			// Exactly five indicator objects are addressed here and in Update.
			if (!automaticBottomUpGenerationEnabled)
			{
				for (int i = 0; i < 5; i++)
					indicators[i].GetComponent<SpriteRenderer>().enabled = false;
			}
			else
			{
				for (int i = 0; i < 5; i++)
					indicators[i].GetComponent<SpriteRenderer>().enabled = true;
			}

			// The camera sits further right when the inventory column is shown.
			if (inventoryEnabled)
				Camera.main.transform.position = new Vector3(19f + 34f, Camera.main.transform.position.y, Camera.main.transform.position.z);
			else
				Camera.main.transform.position = new Vector3(19f + 19f, Camera.main.transform.position.y, Camera.main.transform.position.z);

			// Puzzle mode cannot run together with falling crystals, automatic generation or
			// rocks; in that case it is switched off for this round.
			if (puzzleModeEnabled)
			{
				if (fallFromTheTopEnabled || automaticBottomUpGenerationEnabled || rocksEnabled)
				{
					print ("Puzzle mode cannot be enabled because at least one of the following is enabled: rocksEnabled, fallFromTheTopEnabled or automaticBottomUpGenerationEnabled");
					puzzleModeEnabled = false;
				}
			}
			// With manual generation, crystals placed in the scene beforehand become active
			// crystals so they are coloured below.
			if (manualBottomUpGenerationEnabled)
			{
				foreach (GameObject o in GameObject.FindGameObjectsWithTag("Player"))
				{
					if (o.GetComponent<Crystal>() != null)
					{
						if (o.GetComponent<Crystal>().boundaryType == 0)
						{
							activeCrystals.Add(o.GetComponent<Crystal>());
							o.GetComponent<Crystal>().isPartOfActiveCrystals = true;
						}
					}
				}
			}
			// Gives each live active crystal a random colour. Kinematic crystals are tinted with
			// the background colour of a Camera on this object. Others either gain a rock level
			// (and possibly a dark rune) or show their colour.
			foreach (Crystal c in activeCrystals)
			{
				if(c == null || c.destroyed)
					continue;
				c.hexSpriteIndex = Random.Range(0, nbOfColours);
				c.color = selectedColorOptions[c.hexSpriteIndex];
				
				int rock = InitialRockLevelProbability();
				if(c.GetComponent<Rigidbody2D>().isKinematic)
				{
					c.gameObject.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().color = GetComponent<Camera>().backgroundColor;
				}
				else if (rock > 0)
				{
					c.AddRockLevel(rock);
					if (c.rockLevel > 0)
						c.type = (Crystal.Type)DarkRuneOccurenceProbability();
				}
				else
				{
					c.gameObject.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().color = c.color;
				}
			}
			
			// Waits for the board to settle, then sets gameReady.
			StartCoroutine(InitialSettlement());
			
			// Reactivates the startup snapshot except the game-over canvas and the main camera.
			if (allDefaultObjects != null)
			{
				foreach (GameObject obj in allDefaultObjects)
				{
					if (obj != null && obj.name != "GameOverCanvas" && obj.name != "Main Camera")
						obj.SetActive(true);
				}
			}

			// Each round restarts the row countdown from the level's initial period; Update
			// shortens currentGeneratePeriod over time.
			currentGeneratePeriod = generatePeriod;
			gamePaused = false;
			// The delay uses scaled time, so the first rows appear 0.1 game seconds after start.
			Invoke("InitialConfiguration", 0.1f);
			// The canvas is hidden while its children are made active, so they appear as soon as
			// GameOver shows the canvas.
			gameOverCanvas.gameObject.SetActive(false);
			
			for (int i = 0; i < gameOverCanvas.gameObject.transform.childCount; i++)
				gameOverCanvas.gameObject.transform.GetChild(i).gameObject.SetActive(true);
			
			// Slot Start is called directly to reinitialise each slot for the new round.
			foreach (InventorySlot slot in inventory)
				slot.Start();

			if (inventoryEnabled)
				LoadInventory();
		}

		public void LoadInventory()
		{
		}
		
		/// <summary>
		/// Pushes up numberOfLinesInitially rows as the opening board; run through Invoke from
		/// StartGame.
		/// </summary>
		void InitialConfiguration ()
		{
			StartCoroutine(GenerateNewLine(false, numberOfLinesInitially));
		}
		
		/// <summary>
		/// Per-frame loop. It drains the top-spawn queue, then, in game state, handles score
		/// commit, slow-motion and freeze expiry, achievement flags, the generation countdown and
		/// its indicators, keyboard shortcuts, and finally SetAllSnapped.
		/// </summary>
		void Update ()
		{	
			// Spawns one queued top crystal at a time, with a random colour and rock level, and
			// waits a random 0.5 to 1 s before the next one.
			if(generateFromTopPending > 0 && Time.time > generateFromTopDelay)
			{
				int index = Random.Range(0, nbOfColours);
					GenerateOneFromTheTop(index, InitialRockLevelProbability());
				generateFromTopPending--;
				generateFromTopDelay = Time.time + Random.Range(0.5f, 1f);
			}
			
			switch (internalState) 
			{
		    	case InternalState.menu:
			
		        break;
		    	case InternalState.game:

				// A pending combo score is committed once the board has been fully settled for 2
				// seconds.
				if (timeOfLastAllSnapped + 2f < Time.time && scoreToBeUpdated && !gamePaused)
					UpdateScore();

				if (slowMotionON && !gamePaused && Time.time > slowMotionFinishTime)
				{
					StartSlowMotion(false);
					PlaySlowMoSound(false);
				}

				if (freezeON && !gamePaused && Time.time > freezeFinishTime)
					StartFreezeAction(false);

				// The four-bomb achievement needs all four bomb flags to be set within a single
				// freeze; whenever freeze is off the flags are cleared.
				if (freezeON)
				{
					if (hasBombUsed && hasColourBombUsed && hasHexPickerUsed && hasTimeWarpUsed)
						freezeMultiBombAchFinished = true;
				}
				else
				{
					hasBombUsed = false;
					hasColourBombUsed = false;
					hasHexPickerUsed = false;
					hasTimeWarpUsed = false;
				}

				if (freezeUsed >= 3)
					freezeUsedThreeTimes = true;

				Color defaultColorWhite, defaultColorDarkGray, gameWarning, freezeCallout, freezeCalloutDimmed;

				defaultColorWhite = Color.white;
				defaultColorDarkGray = new Color(0.235f, 0.235f, 0.235f);
				gameWarning = Color.red;
				freezeCallout = new Color(0f, 0.7f, 1f);
				freezeCalloutDimmed = new Color(0.235f, 0.235f, 0.6f);
				
				Color defaultColor, defaultColorDimmed;
				
				// The countdown stops while waiting for the board to rest, after an explosion,
				// during freeze or while paused. The indicators then switch to the blue freeze
				// colours, and the warning colour matches them so they do not blink.
				if ((waitToRest && !allSnapped) || (freezeGenerationAfterExplosion || freezeON || gamePaused))
				{
					defaultColor = freezeCallout;
					defaultColorDimmed = freezeCalloutDimmed;
					gameWarning = defaultColor;
				}
				else
				{
					timeForGeneration += Time.deltaTime;
					defaultColor = defaultColorWhite;
					defaultColorDimmed = defaultColorDarkGray;
					gameWarning = defaultColorDimmed;

					// Shortens the period once each time Time.time crosses a multiple of the
					// decrease period. For example, with a period of 10, a frame going from 19.98
					// to 20.01 has floor(2.001)×10 = 20 inside that interval, so one decrease is
					// applied; the next one happens at 30.
					if (automaticBottomUpGenerationEnabled && !gameOver && !gamePaused && Mathf.Floor(Time.time / generatePeriodDecreasementPeriod) * generatePeriodDecreasementPeriod < Time.time && Mathf.Floor(Time.time / generatePeriodDecreasementPeriod) * generatePeriodDecreasementPeriod > Time.time - Time.deltaTime && currentGeneratePeriod > minGeneratePeriod)
						currentGeneratePeriod -= generatePeriodDecreasement;
				}
				
				if (automaticBottomUpGenerationEnabled && !gameOver && !gamePaused)
				{
					// True only on the first counting frame after GenerateNewLine reset
					// timeForGeneration to 0, because 0 plus deltaTime equals deltaTime exactly;
					// all indicators are dimmed then.
					if (timeForGeneration == Time.deltaTime)
					{
						indicators[0].GetComponent<SpriteRenderer>().color = defaultColorDimmed;
						indicators[1].GetComponent<SpriteRenderer>().color = defaultColorDimmed;
						indicators[2].GetComponent<SpriteRenderer>().color = defaultColorDimmed;
						indicators[3].GetComponent<SpriteRenderer>().color = defaultColorDimmed;
						indicators[4].GetComponent<SpriteRenderer>().color = defaultColorDimmed;
					}
				
					// Finds the highest a from 5 down to 1 whose threshold (about period × a / 6)
					// has been passed. For example, with a period of 12 the thresholds are roughly
					// 2, 4, 6, 8 and 10, so at 7 seconds three indicators are lit.
					int indicatorsActive = 0; 
					for (int a = 5; a > 0; a--)
					{
						float temp = currentGeneratePeriod*(0.1666f*a);
						if (timeForGeneration > temp)
						{
							indicatorsActive = a;
							break;
						}
					}

					if (indicatorsActive != indicatorsActiveLastFrame && indicatorsActive > 0)
					{
						PlayClockTickSound();
					}

					indicatorsActiveLastFrame = indicatorsActive;
				
					// Lights the first indicatorsActive indicators; the rest keep the dimmed
					// colour set at the start of the cycle.
					for (int a = 0; a < indicatorsActive; a++)
						indicators[a].GetComponent<SpriteRenderer>().color = a <= indicatorsActive ? defaultColor : defaultColorDimmed;
				
					// In the last 0.4 s the indicators switch between the warning colour and the
					// default colour every 0.1 s. The later checks override the earlier ones,
					// which produces the blink.
					if (timeForGeneration > currentGeneratePeriod - 0.4f)
					{
						for (int a = 0; a < 5; a++)
						indicators[a].GetComponent<SpriteRenderer>().color = gameWarning;
					}
					if (timeForGeneration > currentGeneratePeriod - 0.3f)
					{
						for (int a = 0; a < 5; a++)
							indicators[a].GetComponent<SpriteRenderer>().color = defaultColor;
					}
				
					if (timeForGeneration > currentGeneratePeriod - 0.2f)
					{
						for (int a = 0; a < 5; a++)
							indicators[a].GetComponent<SpriteRenderer>().color = gameWarning;
					}
				
					if (timeForGeneration > currentGeneratePeriod - 0.1f)
					{
						for (int a = 0; a < 5; a++)
							indicators[a].GetComponent<SpriteRenderer>().color = defaultColor;
					}
				
					// Past the period, all indicators turn red and a new row starts unless one is
					// already rising. GenerateNewLine resets timeForGeneration for each row.
					if (timeForGeneration > currentGeneratePeriod)
					{
						for (int a = 0; a < 5; a++)
							indicators[a].GetComponent<SpriteRenderer>().color = Color.red;
						
						if (!lineGenerationInProgress)
							StartCoroutine(GenerateNewLine(false, 1));
					}
				}

				// q forces every live active crystal to settle at once.
				if (Input.GetKeyDown("q"))
				{
					print("BruteForceSettle applied");
					foreach(Crystal c in activeCrystals)
					{
						if (c == null || c.destroyed)
							continue; 

						c.BruteForceSettle();
					}
				}
				
				// m restarts, x starts a round and z tears the board down.
				if (Input.GetKeyDown("m"))
					Restart();
				
				if (Input.GetKeyDown("p"))
				{
					gamePaused = !gamePaused;
					Pause();
				}
				
				if (Input.GetKeyDown("x"))
					StartGame();
				
				if (Input.GetKeyDown("z"))
					HideAndDisableAll();

				// Gameplay shortcuts only work while the round is running. h queues a top crystal,
				// r and t add Dynamite and SloMo bombs, and w, a and c flip the matching settings.
				if (!gameOver && !gamePaused)
				{
					if (Input.GetKeyDown("h"))
						GenerateOneFromTheTop();
				
				
					if (Input.GetKeyDown("r"))
						AddNewSmartBombToSlot(SmartBombType.Dynamite);
				
					if (Input.GetKeyDown("t"))
						AddNewSmartBombToSlot(SmartBombType.SloMo);
					
					if (Input.GetKeyDown("w"))
						waitToRest = !waitToRest;
						
					if (Input.GetKeyDown("a"))
						autoCrush = !autoCrush;
						
					if (Input.GetKeyDown("c"))
						chainReactions = !chainReactions;
				}

			// Runs on every game-state frame so allSnapped reflects numberOfUnsnapped.
			SetAllSnapped();
		        break;
		    }

		    
		}
		
		// camera shake
		float cameraShakeDuration = 1f;
		float cameraShakeMagnitude = 1f;
		
		/// <summary>
		/// Starts a camera shake and vibrates a handheld device. A shake started while another is
		/// running begins from wherever the camera is at that moment.
		/// </summary>
		public void StartCameraShake(float magnitude, float duration)
		{
			cameraShakeDuration = duration;
			cameraShakeMagnitude = magnitude;
			StartCoroutine(CameraShake());
			Handheld.Vibrate();
		}
		
		/// <summary>
		/// Jitters the main camera around its starting position each frame. The damper stays at 1
		/// for the first 75% of the duration and then falls linearly to 0; for example, at 87.5% it
		/// is 1 − (3.5 − 3) = 0.5. The camera is put back at the end. Progress uses scaled
		/// deltaTime, so slow motion lengthens the shake.
		/// </summary>
		IEnumerator CameraShake()
		{
			float elapsed = 0f;

			Vector3 originalCamPos = Camera.main.transform.position;
			
			while (elapsed < cameraShakeDuration)
			{
				elapsed += Time.deltaTime;          
				
				float percentComplete = elapsed / cameraShakeDuration;         
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
				
				// map noise to [-1, 1]
				float x = Random.Range(-1f, 1f);
				float y = Random.Range(-1f, 1f);
				
				x *= cameraShakeMagnitude * damper;
				y *= cameraShakeMagnitude * damper;
				
				Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z); 
				
				yield return null;
			}
			
			Camera.main.transform.position = originalCamPos;
		}
		
		/// <summary>
		/// Updates the settle state from numberOfUnsnapped, which crystals and this class keep as
		/// the count of crystals still moving. At zero it schedules the score commit and ends the
		/// post-explosion generation freeze. It also snaps everything into place once all playable
		/// rigidbodies are asleep. When the count rises again it records the time and clears both
		/// settle flags.
		/// </summary>
		public void SetAllSnapped()
		{
			if (numberOfUnsnapped == 0)
			{
				// The combo is only scheduled for commit if the last scoring chain is more than
				// 0.2 s old and no commit is already pending.
				if (scoreBaseToMultiply > 0 && Time.time - 0.2f > scoreTimeOfLastAction && !scoreToBeUpdated)
				{
					timeOfLastAllSnapped = Time.time;
					scoreToBeUpdated = true;
					freezeGenerationAfterExplosion = false;
				}					
				
				// The position check scans every scene object on each frame until every playable,
				// not destroyed crystal's rigidbody is asleep.
				if (!allSnappedPositions)
				{
					bool ok = true;
					foreach (GameObject o in (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject)))
					{
						if (o.GetComponent<Crystal>() != null)
						{
							if (o.GetComponent<Crystal>().boundaryType == 0 && !o.GetComponent<Crystal>().destroyed && o.GetComponent<Crystal>().GetComponent<Rigidbody2D>().IsAwake())
							{
								ok = false;
								break;
							}
						}
					}
					if (ok)
					{
						foreach(Crystal c in activeCrystals)
						{
							if (c == null || c.destroyed)
								continue;
							
							c.BruteForceSettle();
						}
						allSnappedPositions = true;
					}
				}	
				
				allSnapped = true;
			}
			else if (allSnapped)
			{
				// TryBruteForceSettle waits one second after this moment before it will intervene.
				lastTimeAllSnappedChangedToFalse = Time.time;
				allSnapped = false;
				allSnappedPositions = false;
			}
		}

		/// <summary>
		/// Scores the crushed chain, then, with falling crystals on and no freeze active, queues
		/// top crystals in proportion to the chain length. The loop bound calls
		/// CrystalFallProbability again on every test, so it is re-rolled on each iteration.
		/// </summary>
		public void ActionAfterCrushingSeveralCrystals(List<Crystal> list, bool generate)
		{
			AddScoreOfChain(list);
			
			if (fallFromTheTopEnabled && generate && !freezeON)
			{
				for (int i = 0; i < CrystalFallProbability(list.Count); i++) GenerateOneFromTheTop();
			}
		}

		/// <summary>
		/// Only queues a request; Update spawns the crystal later, spaced out in time.
		/// </summary>
		public void GenerateOneFromTheTop ()
		{
			generateFromTopPending++;
		}
		
		/// <summary>
		/// Drops one crystal above the lowest of the eleven columns. Each column's height is the
		/// highest row (y − z of hex coordinates) of its live active crystals. The chosen cell
		/// keeps the column's row parity. The crystal starts as dynamic, counted as unsnapped and
		/// marked as falling, so the board is unsettled until it lands.
		/// </summary>
		public void GenerateOneFromTheTop (int index, int rockLvl)
		{
			if (gameOver)
				return;

			int hexLevel = 22;
			int[] maxLevels = new int[11];
			
			// Empty columns default to row −2 for even columns and −1 for odd ones, the rows where
			// GenerateNewLine places new crystals. The edge columns get 100 so they never look
			// like the lowest.
			for (int i = 0; i < 11; i++)
			{
				if (i % 2 == 0)
					maxLevels[i] = -2;
				else
					maxLevels[i] = -1;
			}

			maxLevels[0] = 100;
			maxLevels[10] = 100;
			
			foreach(Crystal c in activeCrystals)
			{							
				if(c == null || c.destroyed)
					continue;

				// y − z of the hex coordinate gives back the row. For example, column 3 row 5 is
				// stored as (3, 1, −4), and 1 − (−4) = 5.
				if (Mathf.RoundToInt(c.hexPosition.y) - Mathf.RoundToInt(c.hexPosition.z) > maxLevels[Mathf.RoundToInt(c.hexPosition.x)])
					maxLevels[Mathf.RoundToInt(c.hexPosition.x)] = Mathf.RoundToInt(c.hexPosition.y) - Mathf.RoundToInt(c.hexPosition.z);	
			}
			
			int lowMaxLvlIDX = 0;
			
			for (int i = 1; i < 10; i++)
			{
				// A column more than two rows below both neighbours is treated as one row below
				// the lower neighbour. For example, neighbours at 8 and 10 give 7, so narrow pits
				// are not filled first.
				if (maxLevels[i - 1] > maxLevels[i] + 2 && maxLevels[i + 1] > maxLevels[i] + 2)
				{
					maxLevels[i] = Mathf.Min(maxLevels[i - 1], maxLevels[i + 1]) - 1;
				}
				
				// Keeps the lowest column; on a tie a later column wins half the time, spreading
				// drops across equal columns.
				if (maxLevels[lowMaxLvlIDX] > maxLevels[i])
				{
					lowMaxLvlIDX = i;
				}
				else if(maxLevels[lowMaxLvlIDX] == maxLevels[i] && Random.Range(0, 2) == 1)
				{
					lowMaxLvlIDX = i;
				}
			}
			
			GameObject newCrystal = (GameObject)Instantiate(crystalPrefab);
			newCrystal.GetComponent<Rigidbody2D>().isKinematic = true;
			
			// Crystals spawn at row 22 unless the column already reaches row 21, in which case
			// they spawn two rows above its top.
			if (maxLevels[lowMaxLvlIDX] >= hexLevel - 1)
				hexLevel = maxLevels[lowMaxLvlIDX] + 2;
			
			// Even columns use even rows and odd columns odd rows. For example, column 3 with top
			// 22 gives 24, which is bumped to 25.
			if (lowMaxLvlIDX % 2 == 0 && hexLevel % 2 == 1)
				hexLevel--;
			else if (lowMaxLvlIDX % 2 == 1 && hexLevel % 2 == 0)
				hexLevel++;
			
			newCrystal.GetComponent<Crystal>().SetPosition(lowMaxLvlIDX, hexLevel);
			newCrystal.GetComponent<Crystal>().hexPosition = TransformToHexCoord(new Vector2(lowMaxLvlIDX, hexLevel));
			newCrystal.GetComponent<Crystal>().FixCollider();
			
			// The crystal is kinematic and marked with isActive 1 while its position, colour and
			// rock are set, then handed to physics with isActive 0 below.
			newCrystal.GetComponent<Crystal>().isActive = 1;
			newCrystal.GetComponent<Crystal>().color = selectedColorOptions[index];
			newCrystal.GetComponent<Crystal>().timeOfLastRockOn = 0f;
			
			newCrystal.GetComponent<Crystal>().hexSpriteIndex = index;
			newCrystal.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().color = Color.white;
			
			newCrystal.GetComponent<Crystal>().AddRockLevel(rockLvl);

			if (newCrystal.GetComponent<Crystal>().rockLevel > 0)
				newCrystal.GetComponent<Crystal>().type = (Crystal.Type)DarkRuneOccurenceProbability();

			newCrystal.GetComponent<Crystal>().GetComponent<Rigidbody2D>().isKinematic = false;
			newCrystal.GetComponent<Crystal>().isActive = 0;
			newCrystal.transform.localPosition = newCrystal.transform.localPosition + Vector3.up;
			newCrystal.GetComponent<Crystal>().fallingDown = true;
			
			// The new crystal passes through the object tagged Finish.
			Physics2D.IgnoreCollision(GameObject.FindGameObjectWithTag("Finish").GetComponent<Collider2D>(), newCrystal.GetComponent<Collider2D>());
			
			newCrystal.GetComponent<Crystal>().snapped = false;
			numberOfUnsnapped++;
			newCrystal.GetComponent<Crystal>().crushingFromBeginning = true;
			activeCrystals.Add(newCrystal.GetComponent<Crystal>()); 
			newCrystal.GetComponent<Crystal>().isPartOfActiveCrystals = true;
			
			PlayFallSound();
		}
		
		/// <summary>
		/// Column-wrapping layout helper for the editor that starts in column 1, which is 180 px to
		/// the right of column 0.
		/// </summary>
		Rect EditorRect(ref int currRow, int x, int width, int height, int blockHeight)
		{
			return EditorRect(ref currRow, 1, x, width, height, blockHeight);
		}

		/// <summary>
		/// Returns the next rectangle in a column layout and advances currRow by height. With k =
		/// (currRow + blockHeight) / Screen.height, using integer division, the control goes to
		/// screen column k: y = currRow − k × height and x shifts by 170k. If the block would
		/// straddle the bottom edge, currRow jumps to the top of the next column. For example, with
		/// height 600, currRow 590 and block 22, k is 1, y is −10, so currRow becomes 600 and y 0.
		/// </summary>
		Rect EditorRect(ref int currRow, int startingCol, int x, int width, int height, int blockHeight)
		{
			if (currRow - Screen.height * ((currRow + blockHeight) / Screen.height) < 0)
			{
				currRow = currRow - (currRow - Screen.height * ((currRow + blockHeight) / Screen.height)); 
			}
			Rect r = new Rect(startingCol * 180 + 10 + x + 170 * ((currRow + blockHeight) / Screen.height), currRow - Screen.height * ((currRow + blockHeight) / Screen.height), width, height);
			currRow += height;
			return r;
		}

		/// <summary>
		/// In menu state, waits for the shared menu to report Playing and then starts the game
		/// once. In game state, debug builds draw either an Enter Editor button (with an optional
		/// FPS label) or the full level editor.
		/// </summary>
		public void OnGUI ()
		{
			switch (internalState) 
			{
		    	case InternalState.menu:
					if(GetComponent<GameBaseMenu>().internalState == GameBaseMenu.InternalState.Playing ) 
					{
						StartGame();
						internalState = InternalState.game;
					}
						
			        break;
			    
		    	case InternalState.game:

					if (Debug.isDebugBuild)
					{
					int y = 40; int h = 22;

					int currRow = y;
					int settingsRow = 0;
					// Entering the editor reloads the current level, darkens the background,
					// clears the board, and rebuilds the colour ticks by matching each palette
					// entry against the selected colours.
					if (!editorOn)
					{
						if(showFPS)
						{
							GUI.Label(new Rect(0, 40, 100, 40), framesPerSec.ToString());
						}
						if (GUI.Button(new Rect(0, 0, 100, 40), "Enter Editor"))
						{
							ReadLevel(currentLevelNumber);

							bgColor = Camera.main.backgroundColor;
							Camera.main.backgroundColor = new Color(0.1f, 0.1f, 0.1f);
							editorOn = true;

							HideAndDisableAll();
							boolSelectedColours = new bool[colorOptions.Length];
							
							for (int i = 0; i < colorOptions.Length; i++)
							{
								foreach (Color clr in selectedColorOptions)
								{
									if (colorOptions[i] == clr)
										boolSelectedColours[i] = true;
								}
							}
						}
					}
					else
					{
						GUIStyle guiStyle = new GUIStyle(GUI.skin.toggle);
						GUIStyle guiStyleGray = new GUIStyle(GUI.skin.label);
						guiStyleGray.normal.textColor = new Color(0.55f, 0.55f, 0.55f);

						// Exiting reloads the current level from the asset, so edits that were not
						// saved are dropped, and then starts a fresh round.
						if (GUI.Button(new Rect(0, 0, 100, 40), "Exit Editor"))
						{
							Camera.main.backgroundColor = bgColor;
							editorOn = false;
							ReadLevel(currentLevelNumber);
							StartGame();
						}
						
						// The left column (save, delete, load) is laid out with currRow starting
						// at 40. The settings column uses settingsRow starting at 0 through the
						// overload that places it 180 px to the right.
						currRow += h;
						GUI.Label(EditorRect(ref currRow, 0, 0, 160, h, h * 5), "Save level:");
						
						// Replace is offered only when at least one level exists.
						if (levels.Count > 0 && GUI.Button(EditorRect(ref currRow, 0, 5, 155, h * 2, h * 2), "Replace this level (#" + currentLevelNumber + ")"))
						{
							WriteLevel(currentLevelNumber);
						}
						
						currRow += h;
						if (GUI.Button(EditorRect(ref currRow, 0, 5, 155, h, h), "Save as new level (#" + levels.Count + ")"))
						{
							WriteLevel(levels.Count);
						}
						
						currRow += h;
						if (levels.Count > 0)
						{
							GUI.Label(EditorRect(ref currRow, 0, 0, 160, h, h * 5), "Delete level:");
										
							if (GUI.Button(EditorRect(ref currRow, 0, 5, 155, h * 2, h * 2), "Delete level #" + currentLevelNumber))
							{
								DeleteLevel(currentLevelNumber);
							}
						}

						if (levels.Count > 0)
						{						
							currRow += h;
							GUI.Label(EditorRect(ref currRow, 0, 0, 160, h, h * 3), "Load level:");
							guiStyle = new GUIStyle(GUI.skin.label);
							guiStyle.normal.textColor = Color.red;
							GUI.Label(EditorRect(ref currRow, 0, 5, 155, h, h), "(all changes will be lost)", guiStyle);
							// Level buttons are laid out five per row. For i % 5 > 0 the row is
							// stepped back so buttons sit side by side 30 px apart; for example,
							// level 6 lands on the second row at x + 30. The current level is
							// shown as a red label instead of a button.
							for (int i = 0; i < levels.Count; i++)
							{
								if (i % 5 > 0)
									currRow -= h;
								if (i == currentLevelNumber)
								{
									guiStyle = new GUIStyle(GUI.skin.label);
									guiStyle.alignment = TextAnchor.MiddleCenter;
									guiStyle.fontStyle = FontStyle.Bold;
									guiStyle.normal.textColor = Color.red;
									GUI.Label(EditorRect(ref currRow, 0, 5 + (i % 5) * 30, 30, h, h), "" + i, guiStyle);
								}
								else if (GUI.Button(EditorRect(ref currRow, 0, 5 + (i % 5) * 30, 30, h, h), "" + i))
									ReadLevel(i);
							}
						}

						GUI.Label(EditorRect(ref settingsRow, 0, 160, h, h * 2), "Colours");

						// Colours are shown two per row as hex codes of their channels; odd
						// indices step the row back to share the line.
						for (int i = 0; i < colorOptions.Length; i++)
						{
							guiStyle = new GUIStyle(GUI.skin.toggle);
							guiStyle.onNormal.textColor = colorOptions[i];
							guiStyle.hover.textColor = colorOptions[i];
							
							if (i % 2 == 1)
								settingsRow -= h;
							
							boolSelectedColours[i] = GUI.Toggle(EditorRect(ref settingsRow , (i % 2) * 80, 80, h, h), boolSelectedColours[i], "#"+((int)(colorOptions[i].r * 255)).ToString("X2")+((int)(colorOptions[i].g * 255)).ToString("X2")+((int)(colorOptions[i].b * 255)).ToString("X2"), guiStyle);
						}
						// The label shows twice the stored value; the slider edits
						// numberOfLinesInitially from 0 to 10.
						GUI.Label(EditorRect(ref settingsRow, 0, 160, h, h + 15), "Initial number of Rows: " + numberOfLinesInitially * 2);

						numberOfLinesInitially = (int)GUI.HorizontalSlider(EditorRect(ref settingsRow, 0, 160, 15, 15), numberOfLinesInitially, 0, 10);

						GUI.Label(EditorRect(ref settingsRow, 0, 160, h, h + 60), "Control Mode:");
						// Names are listed in enum order so the grid index casts straight back to
						// ControlMode.
						string[] controlModeNames = {ControlMode.drawMode.ToString(), ControlMode.switchMode.ToString(), ControlMode.drawAndSwitch.ToString()};
		           		controlMode = (ControlMode)GUI.SelectionGrid(EditorRect(ref settingsRow, 0, 160, 60, 60), (int)controlMode, controlModeNames, 1);
		           		
		           		GUI.Label(EditorRect(ref settingsRow, 0, 160, h, h * 2), "Gameplay Settings:");
						
						targetScoreEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 100, h, h), targetScoreEnabled, targetScoreEnabled ? "Target Score:" : "Target Score");
						if (targetScoreEnabled)
						{
							settingsRow -= h;
							// The field shows the current value, and TryParse sets targetScore to
							// 0 if the text is not a number.
							string newTargetScore = GUI.TextField(EditorRect(ref settingsRow, 100, 60, h, h), targetScore.ToString());
							int.TryParse(newTargetScore, out targetScore);
						}
						
						showFPS = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), showFPS, "Show FPS");
						
						autoCrush = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), autoCrush, "Auto Crush");
						chainReactions = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), chainReactions, "Chain Reactions");
						
						inventoryEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), inventoryEnabled, "Inventory");

						rocksEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), rocksEnabled, "Rocks");
						
						if (rocksEnabled)
						{
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h * 2), "Rock Lvl Probabilities:", guiStyleGray);
							
							GUI.Label(EditorRect(ref settingsRow, 10, 10, h, h), "1", guiStyleGray);
							settingsRow -= h;
							// Percent fields show the value with a "%" suffix and strip a trailing
							// "%" before parsing. Empty text becomes "%" so the last-character
							// check has a character to read. For example, "35%" parses to 35 and
							// "abc" leaves 0.
							string tempStr = GUI.TextField(EditorRect(ref settingsRow, 20, 40, h, h), initialRockLevel1Probability.ToString() + "%");

							if (tempStr == string.Empty)
								tempStr = "%";

							int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out initialRockLevel1Probability);

							// Steps back a row so the next label and field share the line with
							// this one.
							settingsRow -= h;
							
							GUI.Label(EditorRect(ref settingsRow, 60, 10, h, h), "2", guiStyleGray);
							settingsRow -= h;
							tempStr = GUI.TextField(EditorRect(ref settingsRow, 70, 40, h, h), initialRockLevel2Probability.ToString() + "%");

							if (tempStr == string.Empty)
								tempStr = "%";

							int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out initialRockLevel2Probability);

							settingsRow -= h;

							GUI.Label(EditorRect(ref settingsRow, 110, 10, h, h), "3", guiStyleGray);
							settingsRow -= h;
							tempStr = GUI.TextField(EditorRect(ref settingsRow, 120, 40, h, h), initialRockLevel3Probability.ToString() + "%");

							if (tempStr == string.Empty)
								tempStr = "%";

							int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out initialRockLevel3Probability);
							
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h * 2), "SmartBomb Occurence:", guiStyleGray);
							
							// Pads the occurrence array with zeros up to the number of bomb types
							// so indexing by j below stays within bounds.
							if (smartBombOccurences.Length < SmartBombType.GetValues(typeof(SmartBombType)).Length)
							{
								List<int> list = new List<int>();
								list.AddRange(smartBombOccurences);
								for (int i = 0; i < SmartBombType.GetValues(typeof(SmartBombType)).Length - smartBombOccurences.Length; i++)
									list.Add(0);

								smartBombOccurences = list.ToArray();
							}

							int j = 0;
							foreach (SmartBombType val in SmartBombType.GetValues(typeof(SmartBombType)))
							{
								GUI.Label(EditorRect(ref settingsRow, 10, 100, h, h), val.ToString(), guiStyleGray);
								settingsRow -= h;
								tempStr = GUI.TextField(EditorRect(ref settingsRow, 110, 50, h, h), smartBombOccurences[j].ToString() + "%");

								if (tempStr == string.Empty)
									tempStr = "%";

								int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out smartBombOccurences[j]);
								
								j++;
							}

							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h * 2), "Dark Runes:", guiStyleGray);

							darkRunesEnabled[0] = GUI.Toggle(EditorRect (ref settingsRow, 10, 75, h, h), darkRunesEnabled[0], "Mono");
							settingsRow -= h;
							darkRunesEnabled[1] = GUI.Toggle(EditorRect (ref settingsRow, 85, 75, h, h), darkRunesEnabled[1], "RockOn");

							if (darkRunesEnabled[0])
							{
								
								GUI.Label(EditorRect(ref settingsRow, 10, 100, h, h), "Mono Occ.:", guiStyleGray);
								settingsRow -= h;
								tempStr = GUI.TextField(EditorRect(ref settingsRow, 110, 50, h, h), monoOccurence.ToString() + "%");

								if (tempStr == string.Empty)
									tempStr = "%";

								int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out monoOccurence);
							}
							else
							{
								// An unused rectangle is still reserved so settingsRow advances by
								// the same amount whether or not the field is shown, and controls
								// further down keep their places.
								EditorRect(ref settingsRow, 110, 50, h, h);
							}

							if (darkRunesEnabled[1])
							{
								GUI.Label(EditorRect(ref settingsRow, 10, 100, h, h), "RockOn Occ.:", guiStyleGray);
								settingsRow -= h;
								tempStr = GUI.TextField(EditorRect(ref settingsRow, 110, 50, h, h), rockOnOccurence.ToString() + "%");

								if (tempStr == string.Empty)
									tempStr = "%";

								int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out rockOnOccurence);

								GUI.Label(EditorRect(ref settingsRow, 10, 100, h, h), "RockOn Probab.:", guiStyleGray);
								settingsRow -= h;
								tempStr = GUI.TextField(EditorRect(ref settingsRow, 110, 50, h, h), rockOnProbability.ToString() + "%");

								if (tempStr == string.Empty)
									tempStr = "%";

								int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out rockOnProbability);
							}
							else
							{
								// Two rectangles are reserved for the hidden RockOn fields so the
								// layout below does not shift.
								EditorRect(ref settingsRow, 110, 50, h, h);
								EditorRect(ref settingsRow, 110, 50, h, h);
							}
						}
						else
						{
							// Reserves the space the rock section would use (label, field, bomb
							// labels, one row per bomb type, runes and their fields) so the
							// controls below stay put.
							EditorRect(ref settingsRow, 10, 150, h, h * 2);
							EditorRect(ref settingsRow, 120, 40, h, h);
							EditorRect(ref settingsRow, 10, 150, h, h * 2);
							
							for (int i = 0; i < SmartBombType.GetValues(typeof(SmartBombType)).Length; i++)
								EditorRect(ref settingsRow, 110, 50, h, h);

							EditorRect(ref settingsRow, 10, 150, h, h * 2);
							EditorRect(ref settingsRow, 85, 75, h, h);
							EditorRect(ref settingsRow, 110, 50, h, h);
							EditorRect(ref settingsRow, 110, 50, h, h);
							EditorRect(ref settingsRow, 110, 50, h, h);
						}

						scoreEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), scoreEnabled, "Score");

						fallFromTheTopEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), fallFromTheTopEnabled, "Falling Crystals");

						if (fallFromTheTopEnabled)
						{
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h * 2), "Crystal Fall Probability:", guiStyleGray);
							GUI.Label(EditorRect(ref settingsRow, 10, 30, h, h), "from", guiStyleGray);
							settingsRow -= h;
							string tempStr = GUI.TextField(EditorRect(ref settingsRow, 40, 45, h, h), minCrystalFallProbability.ToString() + "%");

							if (tempStr == string.Empty)
								tempStr = "%";

							int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out minCrystalFallProbability);
							settingsRow -= h;

							GUI.Label(EditorRect(ref settingsRow, 85, 30, h, h), "to", guiStyleGray);
							settingsRow -= h;
							tempStr = GUI.TextField(EditorRect(ref settingsRow, 115, 45, h, h), maxCrystalFallProbability.ToString() + "%");

							if (tempStr == string.Empty)
								tempStr = "%";

							int.TryParse(tempStr.Substring(0, tempStr[tempStr.Length - 1] == '%' ? tempStr.Length - 1 : tempStr.Length), out maxCrystalFallProbability);
						}
						else
						{
							// Reserves the label and field rows of the hidden fall-probability
							// section.
							EditorRect(ref settingsRow, 10, 150, h, h * 2);
							EditorRect(ref settingsRow, 40, 45, h, h);
						}

						manualBottomUpGenerationEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), manualBottomUpGenerationEnabled, "Man. Bot-Up Generation");
					
						automaticBottomUpGenerationEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), automaticBottomUpGenerationEnabled, "Auto Bot-Up Generation");
						
						if (automaticBottomUpGenerationEnabled)
						{
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h * 2 + 15), "Bot-Up Genarate Periods:", guiStyleGray);
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h + 15), "Min. gen. period: " + minGeneratePeriod.ToString("F2"), guiStyleGray);
							// The slider ranges chain the values: the initial period cannot go
							// below the minimum, and the decrease cannot exceed the initial
							// period.
							minGeneratePeriod = GUI.HorizontalSlider(EditorRect(ref settingsRow, 10, 150, 15, 15), minGeneratePeriod, 1, 30);
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h + 15), "Initial gen. period: " + generatePeriod.ToString("F2"), guiStyleGray);
							generatePeriod = GUI.HorizontalSlider(EditorRect(ref settingsRow, 10, 150, 15, 15), generatePeriod, minGeneratePeriod, 60);
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h + 15), "Decrease: " + generatePeriodDecreasement.ToString("F2"), guiStyleGray);
							generatePeriodDecreasement = GUI.HorizontalSlider(EditorRect(ref settingsRow, 10, 150, 15, 15), generatePeriodDecreasement, 0, generatePeriod);
							GUI.Label(EditorRect(ref settingsRow, 10, 150, h, h + 15), "Decrease period: " + generatePeriodDecreasementPeriod.ToString("F2"), guiStyleGray);
							generatePeriodDecreasementPeriod = GUI.HorizontalSlider(EditorRect(ref settingsRow, 10, 150, 15, 15), generatePeriodDecreasementPeriod, 1, 60);
						}
						else
						{
							// Reserves the nine rows of the hidden period sliders and labels.
							EditorRect(ref settingsRow, 0, 160, h, h * 2 + 15);
							EditorRect(ref settingsRow, 10, 150, h, h + 15);
							EditorRect(ref settingsRow, 10, 150, 15, 15);
							EditorRect(ref settingsRow, 10, 150, h, h + 15);
							EditorRect(ref settingsRow, 10, 150, 15, 15);
							EditorRect(ref settingsRow, 10, 150, h, h + 15);
							EditorRect(ref settingsRow, 10, 150, 15, 15);
							EditorRect(ref settingsRow, 10, 150, h, h + 15);
							EditorRect(ref settingsRow, 10, 150, 15, 15);
						}
						
						guiStyle = new GUIStyle(GUI.skin.toggle);
						string str;
						// The toggle is labelled as conditional and turns red on hover when a
						// setting that blocks puzzle mode is on.
						if (automaticBottomUpGenerationEnabled || fallFromTheTopEnabled || rocksEnabled)
						{
							guiStyle.hover.textColor = Color.red;
							guiStyle.active.textColor = Color.red;
							str = "PuzzleMode (condit.-ed)";
						}
						else
						{
							str = "PuzzleMode";
						}
						
						// The toggle shows as off, and stores false, whenever a conflicting
						// setting is on.
						puzzleModeEnabled = GUI.Toggle(EditorRect(ref settingsRow, 0, 160, h, h), puzzleModeEnabled && !automaticBottomUpGenerationEnabled && !fallFromTheTopEnabled && !rocksEnabled, str, guiStyle);
					}
				}

					break;
			    }
				
		}
		
		/// <summary>
		/// Ends a round once. It stops sound, shakes the camera, settles every live crystal, makes
		/// all Player-tagged rigidbodies kinematic, pauses timers, commits the score, shows the
		/// game-over canvas and reports the final score.
		/// </summary>
		public void GameOver ()
		{
			if(!gameOver)
			{
				StopLineMoveSoundLooping();
				StartCameraShake(0.5f, 3f);
				PlayExplosionSound();
				
				gameOver = true;

				foreach(Crystal c in activeCrystals)
				{
					if (c == null || c.destroyed)
						continue;

					// Unsnapped playable crystals are taken off the counter as they are forced to
					// snapped, keeping numberOfUnsnapped consistent.
					if (!c.snapped && c.boundaryType == 0)
						numberOfUnsnapped--;
					c.snapped = true;
					
					c.Settle();
				}

				foreach(GameObject go in GameObject.FindGameObjectsWithTag("Player"))
				{
					if(go.gameObject.GetComponent<Rigidbody2D>() != null)
						go.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
				}
				
				foreach (Timer timer in timers)
					timer.PauseCountDown(true);

				foreach (InventorySlot slot in inventory)
					slot.UpdateButtonDisability();

				UpdateScore();
				
				StartSlowMotion(false);
				gameOverCanvas.gameObject.SetActive(true);
				// UpdateScore just zeroed scoreBaseToMultiply when scoring is on, so this addition
				// only changes the total when scoreEnabled is false and UpdateScore returned
				// early.
				realTotalScore += scoreBaseToMultiply * scoreMultiplier;
				// Sends the floored score to the object tagged MainCamera and its children;
				// DontRequireReceiver allows there to be no listener.
				GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", Mathf.FloorToInt((float)realTotalScore), SendMessageOptions.DontRequireReceiver);

				if (scoreEnabled)
					gameOverScoreText.text = "Final score: " + realTotalScore.ToString();
				else
					gameOverScoreText.text = string.Empty;

				if (puzzleModeEnabled || realTotalScore > targetScore)
				{
					gameOverText.text = "Honeycomb Hex";
				}
				else
				{
					gameOverText.text = "Honeycomb Hex";
				}

				// Puzzle mode raises the top boundary by four edge radii; HideAndDisableAll lowers
				// it again.
				if (puzzleModeEnabled)
					GameObject.Find("TopBoundary").transform.localPosition = GameObject.Find("TopBoundary").transform.localPosition + new Vector3(0f, shortestHexagonRadius*4f);
			}
		}
		
		/// <summary>
		/// Forces unsnapped crystals into their grid cells when every one of them is already near a
		/// cell. It does nothing while settled, within one second of the board becoming unsettled,
		/// or while a row is rising. InitialSettlement calls it repeatedly.
		/// </summary>
		public void TryBruteForceSettle()
		{
			if (allSnapped || lastTimeAllSnappedChangedToFalse + 1f > Time.time)
				return;

			foreach(Crystal c in activeCrystals)
			{
				if (c == null || c.destroyed)
					continue;

				if (!c.snapped)
				{
					// Nearest column index from x, using a column spacing of 1.5 corner radii.
					float x = Mathf.Round(c.transform.position.x / (longestHexagonRadius / 2f * 3f));
					// Nearest row of matching parity. Even columns round y to a multiple of two
					// edge radii; odd columns shift by one edge radius first and subtract 1. For
					// example, with an edge radius of 1.732, an even column and y = 7 gives
					// round(2.02) × 2 = row 4, at height 6.93.
					Vector2 hex = new Vector2(x, Mathf.Round((((x % 2f) * shortestHexagonRadius) + c.transform.position.y) / (shortestHexagonRadius*2f)) * 2 - (x % 2));
					
					Vector2 target = new Vector2(hex.x * longestHexagonRadius / 2f * 3f, hex.y * shortestHexagonRadius);
					// A single crystal further than cSnapTreshold from its cell cancels the whole
					// pass.
					if (((Vector3)target - c.transform.position).magnitude > cSnapTreshold || lineGenerationInProgress)
							return;
				}
			}
			
			print("BruteForceSettle applied");
			foreach(Crystal c in activeCrystals)
			{				
				if (c == null || c.destroyed)
					continue; 

				if (!c.snapped)
					c.BruteForceSettle();
			}
			
			// With waitToRest on, the settle flags are refreshed at once so generation can
			// continue without waiting a frame.
			if (waitToRest)
				SetAllSnapped();
		}
		
		/// <summary>
		/// Every sound helper below plays only when the shared sound manager exists.
		/// </summary>
		public void PlayAlarmSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(alarm);
		}
		
		public void PlayPathLinkSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(link, 0.98f, 1.05f);
		}
		
		public void PlayFreezeSound()
		{
			// In slow motion the freeze sound plays at half pitch.
			if (MenuScreen.sndManager != null)
			{
				if (!slowMotionON)
					MenuScreen.sndManager.PlaySound(freeze);
				else
					MenuScreen.sndManager.PlaySound(freeze, 0.5f, 0.5f);
			}
		}
		
		public void PlayClockTickSound()
		{
			if (MenuScreen.sndManager != null)
			{
				// The clock tick drops to half pitch in slow motion, matching the slowed game.
				if (!slowMotionON)
					MenuScreen.sndManager.PlaySound(tick);
				else
					MenuScreen.sndManager.PlaySound(tick, 0.5f, 0.5f);
			}
		}
		
		public void PlayFallSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(fall, 0.95f, 1.25f);
		}
		
		/// <summary>
		/// The explosion pitch range is 0.95 to 1.15, halved to 0.475 to 0.575 in slow motion; the
		/// bees sound uses the same range.
		/// </summary>
		public void PlayExplosionSound(bool withbees = false)
		{
			if (MenuScreen.sndManager != null)
			{
				float minPitch = 0.95f;
				float maxPitch = 1.15f;
				
				if (slowMotionON)
				{
					minPitch *= 0.5f;
					maxPitch *= 0.5f;
				}
				
				MenuScreen.sndManager.PlaySound(explosion, minPitch, maxPitch);
				
				if (withbees)
					MenuScreen.sndManager.PlaySound(bees, minPitch, maxPitch);
			}
		}
		
		public void PlaySlowMoSound(bool down)
		{
			if (MenuScreen.sndManager != null)
			{
				if (down)
					MenuScreen.sndManager.PlaySound(speedDown, 1f, 1f);
				else
					MenuScreen.sndManager.PlaySound(speedUp, 1f, 1f);
			}
		}
		
		public void PlayColorBombSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(implosion, 0.95f, 1.10f);
		}
		
		public void PlayColorPickerSound()
		{
			if (MenuScreen.sndManager != null)
			{
			}
		}
		
		/// <summary>
		/// Limited to one clink every 25 ms of game time so a burst of contacts does not stack
		/// sounds.
		/// </summary>
		public void PlayCrystalClinkSound(int index)
		{
			if (MenuScreen.sndManager != null && Time.time > clinkTimer)
			{
				MenuScreen.sndManager.PlaySound(clink[index], 1.00f, 1.10f);
				clinkTimer = Time.time + 0.025f;
			}
		}
		
		public void PlaySwapSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(swap, 0.95f, 1.10f);
		}
		
		/// <summary>
		/// step is passed as a chromatic scale step, so consecutive chains rise in pitch.
		/// </summary>
		public void PlayPointsSound(int step)
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(points, step, SoundManager.ScaleMode.Chromatic);
		}
		
		public void PlayLineMoveSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(lineMove);
		}
		
		/// <summary>
		/// The loop only starts when it is not already playing, so repeated calls do not layer
		/// copies.
		/// </summary>
		public void StartLineMoveSoundLooped()
		{
			if (MenuScreen.sndManager != null)
			{
				if (!MenuScreen.sndManager.IsSoundPlaying(lineMove))
					MenuScreen.sndManager.PlaySoundLooped(lineMove);
			}
		}
		
		public void StopLineMoveSoundLooping()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.StopLoopedSound(lineMove);
		}
		
		public void PlayLineStopSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(lineStop);
		}
		
		public void PlayPointsAddSound()
		{
			if (MenuScreen.sndManager != null)
				MenuScreen.sndManager.PlaySound(pointsAdd);
		}
		
		/// <summary>
		/// Switches slow motion on or off and is ignored after game over. The end time is computed
		/// in scaled time, so duration × scale game seconds equal duration real seconds; for
		/// example, 5 s at scale 0.5 ends 2.5 game seconds later.
		/// </summary>
		public void StartSlowMotion(bool on)
		{
			if (gameOver)
				return;

			if (on)
			{
				slowMotionON = true;
				slowMotionFinishTime = Time.time + slowMotionDuration*slowMotionTimeScale;
				Time.timeScale = slowMotionTimeScale;
				Time.fixedDeltaTime = 0.02f	* Time.timeScale;
			}
			else
			{
				slowMotionON = false;
				Time.timeScale = 1f;
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
			}
		}
		
		/// <summary>
		/// Switches freeze on or off and is ignored after game over. Turning it off resolves the
		/// board: chains are collected from every live crystal without rock and crushed with time
		/// stopped, and top generation is skipped.
		/// </summary>
		public void StartFreezeAction(bool on)
		{
			if (gameOver)
				return;

			if (on)
			{
				freezeON = true;
				PlayFreezeSound();
				freezeFinishTime = Time.time + freezeDuration;
			}
			else
			{
				freezeON = false;
				List<List<Crystal>> chains = new List<List<Crystal>>();
				foreach(Crystal c in activeCrystals)
				{							
					if(c == null || c.destroyed)
						continue;

					if (c.rockLevel == 0)
					{
						List<Crystal> chain = new List<Crystal>();
						// FindChain leaves each visited crystal marked with the starting crystal's
						// position, so later searches from the same start stop early.
						chain = FindChain(c, c.hexPosition);
						if (chain.Count > 0)
							chains.Add(chain);
					}			
				}
				float originalTimeScale = Time.timeScale;
				// Time is stopped so physics cannot move crystals between crushes; the previous
				// scale is restored afterwards.
				Time.timeScale = 0f;
				while (chains.Count > 0)
				{
					// A chain whose first crystal was already crushed through an overlapping chain
					// is skipped. CrushChain only crushes chains longer than two.
					if (!chains[0][0].destroyed)
						CrushChain(chains[0], chains[0][0].hexPosition, false);

					chains.RemoveAt(0);
				}
				Time.timeScale = originalTimeScale;
			}
		}
		
		/// <summary>
		/// Keeps one timer per type. An existing timer of that type is reinitialised and its
		/// countdown reset. A new one is created 4 units below the last, so the third timer sits at
		/// defaultPosition − 8.
		/// </summary>
		public void AddTimer(float totalTime, Color color, Sprite sprite, Timer.Type type)
		{
			Timer timer = timers.Find(x => x.type == type);
			if (timer != null)
			{
				timer.Initialize(color, sprite);
				timer.SetCountDown(totalTime);
			}
			else
			{
				GameObject g = (GameObject)Instantiate(timerPrefab);
				
				timer = g.GetComponent<Timer>();
				timer.Initialize(color, sprite);
				timer.transform.position = timer.defaultPosition + new Vector3(0, -4 * timers.Count);
				timer.requiredPosition = timer.transform.position;
				timer.type = type;
				timers.Add(timer);
				
				timer.StartCountdown(totalTime);
			}
		}
		
		/// <summary>
		/// Closes the gap after removal by giving every remaining timer a target slot in list
		/// order. For example, removing the first of three moves the others to offsets 0 and −4.
		/// </summary>
		public void RemoveTimer(Timer timer)
		{
			timers.Remove(timer);
			
			int o = 0;
			foreach (Timer t in timers)
			{
				t.requiredPosition = t.defaultPosition + new Vector3(0, -4 * o++);
			}
		}

		/// <summary>
		/// A user action commits any pending combo at once and lets generation resume after an
		/// explosion.
		/// </summary>
		public void ActionAfterUserInput()
		{
			UpdateScore();
			
			freezeGenerationAfterExplosion = false;
		}

		/// <summary>
		/// Commits the pending combo. Base points times the multiplier are added to realTotalScore,
		/// an animated ScoreToBeAdded is spawned, and the combo state is cleared. For example, 300
		/// base points over 3 chains use multiplier 4, adding 1200. The pending flag is cleared
		/// even when the base is 0.
		/// </summary>
		public void UpdateScore()
		{	
			if (!scoreEnabled)
				return;

			scoreToBeUpdated = false;

			if (scoreBaseToMultiply == 0)
				return;

			realTotalScore += scoreBaseToMultiply * scoreMultiplier;

			GameObject g = (GameObject)Instantiate(scoreToBeAddedPrefab);
			g.transform.SetParent(worldCanvas.transform);
			g.GetComponent<ScoreToBeAdded>().Initialize(totalScoreText.rectTransform.localPosition, totalScoreText.rectTransform.rect.height, scoreBaseToMultiply * scoreMultiplier, 0.5f);
			
			scoreBaseToMultiply = 0;
			scoreMultiplier = 1;
			scoreNbOfChains = 0;
			currentScoreText.enabled = false;
			currentMultiplierText.enabled = false;
		}
		
		/// <summary>
		/// The displayed total is kept separately from realTotalScore and is raised step by step
		/// through this method; both the text and its shadow are updated.
		/// </summary>
		public void AddToShownScore(int score)
		{
			shownTotalScore += score;
				totalScoreText.text = shownTotalScore.ToString();
				totalScoreTextShadow.text = shownTotalScore.ToString();
		}

		/// <summary>
		/// Attaches the bomb component matching the type to g. Unknown values fall back to
		/// Dynamite.
		/// </summary>
		public SmartBombBase NewSmartBomb(GameObject g, SmartBombType type)
		{
			SmartBombBase bomb;
			switch (type)
			{
				case SmartBombType.Dynamite:
				bomb = g.AddComponent<SmartBombDynamite>();
				break;
				case SmartBombType.ColourBomb:
				bomb = g.AddComponent<SmartBombColourBomb>();
				break;
				case SmartBombType.SloMo:
				bomb = g.AddComponent<SmartBombSloMo>();
				break;
				case SmartBombType.ColourPicker:
				bomb = g.AddComponent<SmartBombColourPicker>();
				break;
				case SmartBombType.Freeze:	
				bomb = g.AddComponent<SmartBombFreeze>();
				break;
			default:
				bomb = g.AddComponent<SmartBombDynamite>();
				break;
			}
			return bomb;
		}
		
		/// <summary>
		/// The position (−100, −100, −100) marks that no drop position was given, so the bomb
		/// appears directly in its slot.
		/// </summary>
		public void AddNewSmartBombToSlot(SmartBombType type)
		{
			AddNewSmartBombToSlot(type, new Vector3( -100f, -100f, -100f));
		}
		
		/// <summary>
		/// Puts a new bomb of the given type into the first unlocked slot of that type; it stops
		/// when there is no such slot or the slot is full. Each item sits 0.001 closer on z than
		/// the previous one. With a drop position, the bomb starts there with its collider off and
		/// PlaceNewBomb moves it into the slot.
		/// </summary>
		public void AddNewSmartBombToSlot(SmartBombType type, Vector3 position)
		{
			if (!inventoryEnabled)
				return;

			InventorySlot slot = null;
			foreach (InventorySlot sl in inventory)
			{
				if (sl.type == type && sl.unlocked)
				{
					slot = sl;
					break;
				}
			}
			
			if (slot == null)
			{
				print("inventory slot not defined or locked");
				return;
			}
			
			if (!slot.Available())
			{
				print("inventory slot full");
				return;
			}
			GameObject g = (GameObject)Instantiate(smartBombPrefab);
			
			SmartBombBase bomb = NewSmartBomb(g, type);
			
			bomb.slot = slot.number;
			
			if (position == new Vector3(-100f, -100f, -100f))
			{
				bomb.transform.position = new Vector3 (slot.transform.position.x, slot.transform.position.y, slot.transform.position.z - 1f - 0.001f*slot.items.Count);
			}
			else
			{
				bomb.transform.position = new Vector3 (position.x, position.y, slot.transform.position.z - 1f - 0.001f*slot.items.Count);
				bomb.GetComponent<BoxCollider2D>().enabled = false;
				StartCoroutine(PlaceNewBomb(slot, bomb));
			}
			
			slot.Add(bomb);
		}

		/// <summary>
		/// Records which crystal triggered Mono and when.
		/// </summary>
		public void DrainColors(Crystal c)
		{
			monoSource = c;
			monoTimeActivated = Time.time;
		}
		
		/// <summary>
		/// Records which crystal triggered RockOn and when.
		/// </summary>
		public void RockOn(Crystal c)
		{
			rockOnSource = c;
			rockOnTimeActivated = Time.time;
		}
		
		/// <summary>
		/// Returns how many crystals should fall for a chain of nb. The percentage is drawn from
		/// min+1 to max and applied to the chain length, then rounded. For example, with 20 and 50
		/// and a chain of 6, a roll of 40 gives 2.4, which rounds to 2.
		/// </summary>
		int CrystalFallProbability(int nb)
		{
			int rand = Random.Range(minCrystalFallProbability, maxCrystalFallProbability) + 1;
			return Mathf.RoundToInt((float)nb * (float)rand / 100f);
		}
		
		/// <summary>
		/// Rolls 1 to 100 against cumulative bands. With 10, 5 and 2, rolls 1–10 give level 1,
		/// 11–15 level 2, 16–17 level 3 and anything else 0.
		/// </summary>
		int InitialRockLevelProbability()
		{
			if (!rocksEnabled)
				return 0;
			
			int rand = Random.Range(0, 100) + 1;
			if (rand <= initialRockLevel1Probability)
				return 1;
			if (rand <= initialRockLevel1Probability + initialRockLevel2Probability)
				return 2;
			if (rand <= initialRockLevel1Probability + initialRockLevel2Probability + initialRockLevel3Probability)
				return 3;
			else
				return 0;
		}
		
		/// <summary>
		/// A roll of 1 to 100 at or below rockOnProbability gives 1.
		/// </summary>
		public int RockOnRockLevelProbability()
		{
			int rand = Random.Range(0, 100) + 1;
			if (rand <= rockOnProbability)
				return 1;
			else
				return 0;
		}
		
		/// <summary>
		/// Walks the bomb types in enum order, each occupying the range after the previous ones.
		/// Returns the type index plus 1, or 0 when no band matches. For example, with occurrences
		/// 10 and 5, rolls 1–9 give 1 and 11–14 give 2.
		/// </summary>
		public int SmartBombOccurenceProbability()
		{
			int rand = Random.Range(0, 100) + 1;
			int start = 0;
			for (int i = 0; i < SmartBombType.GetValues(typeof(SmartBombType)).Length; i++)
			{
				if (rand > start && rand < start + smartBombOccurences[i])
					return i + 1;
				
				start += smartBombOccurences[i];
			}
			return 0;
		}
		
		/// <summary>
		/// Rolls 1 to 100. 1..mono picks Mono (1), and the next rockOn values pick RockOn (2). Each
		/// kind is handed out only while its contains flag is clear, and the flag is set when it is
		/// given. A disabled kind returns 0 without setting the flag. For example, with 5 and 10, a
		/// roll of 12 gives RockOn.
		/// </summary>
		public int DarkRuneOccurenceProbability()
		{
			int rand = Random.Range(0, 100) + 1;
			if (rand <= monoOccurence && !containsMono)
			{
				if (!darkRunesEnabled[0])
					return 0;
				
				containsMono = true;
				return 1;
			}
			else if (rand > monoOccurence && rand <= rockOnOccurence + monoOccurence && !containsRockOn)
			{
				if (!darkRunesEnabled[1])
					return 0;
				
				containsRockOn = true;
				return 2;
			}
			else
				return 0;
		}
		
		/// <summary>
		/// Counts nested freeze requests. Crystals stay kinematic while the count is above zero and
		/// become dynamic again only when it returns to zero. For example, two requests followed by
		/// one release leave them frozen.
		/// </summary>
		public void FreezeCrystals(bool freeze)
		{
			if (freeze)
				actionsCausingFreeze++;
			else
				actionsCausingFreeze--;
			
			if (actionsCausingFreeze == 0)
			{
				foreach(Crystal o in activeCrystals)
				{				
					if(o == null || o.destroyed)
						continue;

					o.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
				}
			}
			else
			{
				foreach(Crystal o in activeCrystals)
				{
					if(o == null || o.destroyed)
						continue;

					o.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
				}				
			}
		}

		/// <summary>
		/// Depth-first search from c over recorded neighbours of the same colour, without rock,
		/// that AreTheyRealNeighbours confirms. Each visited crystal gets root added to its
		/// chainRoots, and neighbours already holding root are not visited again. The result always
		/// includes c.
		/// </summary>
		public List<Crystal> FindChain(Crystal c, Vector3 root)
		{	
			List<Crystal> set = new List<Crystal>();
			set.Add(c);
			c.chainRoots.Add(root);
			foreach(Crystal o in c.neighbours)
			{		
				if (o != null && o.color == c.color && o.rockLevel == 0 && AreTheyRealNeighbours(c, o))
				{
					if (o.chainRoots.FindIndex(y => y == root) == -1)
					{
						set.AddRange(FindChain(o, root));
					}
				}
			}	
			
			return set;
		}
		
		/// <summary>
		/// Adds a crushed chain to the running combo. A combo already waiting to be committed is
		/// committed first, so this chain starts a fresh one. Points are added to the base, the
		/// chain count sets the multiplier, and a floating label is placed at the chain's mean
		/// position. For example, chains of 3 then 4 give base 150 with multiplier 2.
		/// </summary>
		public void AddScoreOfChain(List<Crystal> list)
		{
			if (!scoreEnabled || gameOver)
				return;

			if (scoreToBeUpdated)
				UpdateScore();

			// A rising-pitch point sound plays at most every 0.125 s.
			if (Time.time > pointSoundtimer)
			{
				PlayPointsSound(pointAddStep++);
				pointSoundtimer = Time.time + 0.125f;
			}
			
			int pointsForChain = PointsForSingleChain(list.Count);
			Vector2 sumOfPositions;
			sumOfPositions = new Vector2();
			foreach (Crystal c in list)
			{
				sumOfPositions += (Vector2)c.transform.localPosition;
			}
			
			// Mean local position of the chain's crystals, used as the floating label's position.
			sumOfPositions /= list.Count;
			GameObject g = (GameObject)Instantiate(localScorePrefab);

			g.transform.SetParent(worldCanvas.transform);

			g.GetComponent<LocalScore>().Initialize(sumOfPositions, Color.white, pointsForChain);
			
			scoreBaseToMultiply += pointsForChain;
			
			// The first chain of a combo stamps the time that SetAllSnapped compares against its
			// 0.2 s delay.
			if (scoreNbOfChains == 0)
				scoreTimeOfLastAction = Time.time;
			
			// Only chains that added points raise the chain count.
			if (scoreBaseToMultiply > 0)
				scoreNbOfChains++;
			
			scoreMultiplier = ScoreMultiplier(scoreNbOfChains);
			
			// Feeds ProcessAchievements: a single chain of 20 or more, and the running total of
			// destroyed hexes.
			if (list.Count >= 20)
				achievedTwentyAtOnce = true;
			
			numberOfHexesDestroyed += list.Count;
			
			PrintCurrentScore();
		}
		
		/// <summary>
		/// Shows the pending base and multiplier. The multiplier text grows 1.5 units taller per
		/// step and becomes more opaque by tier; for example, ×12 is 30 tall and fully white. It is
		/// shown only above ×1.
		/// </summary>
		void PrintCurrentScore()
		{
			currentScoreText.text = scoreBaseToMultiply.ToString();
			currentMultiplierText.text = "x" + scoreMultiplier.ToString();
			currentMultiplierText.rectTransform.sizeDelta = new Vector2(160f, 12f + 1.5f * scoreMultiplier);
			currentScoreText.enabled = true;
			
			if (scoreMultiplier > 1)
			{
				currentMultiplierText.enabled = true;
				
				if (scoreMultiplier > 8)
					currentMultiplierText.color = Color.white;
				else if (scoreMultiplier > 4)
					currentMultiplierText.color = new Color(1f, 1f, 1f, 0.75f);
				else if (scoreMultiplier > 2)
					currentMultiplierText.color = new Color(1f, 1f, 1f, 0.5f);
				else
					currentMultiplierText.color = new Color(1f, 1f, 1f, 0.25f);
			}
		}
		
		/// <summary>
		/// Chains longer than two are scored and crushed. Shorter ones lose root from their
		/// crystals' chainRoots so a later search from the same root can reach them again.
		/// </summary>
		public void CrushChain(List<Crystal> cList, Vector3 root, bool generate)
		{
			if (cList.Count > 2)
			{
				ActionAfterCrushingSeveralCrystals(cList, generate);
				
				foreach(Crystal o in cList)
				{				
					o.Crush();
				}
			}
			else
				foreach(Crystal o in cList)
					o.chainRoots.Remove(root);
		}
		
		/// <summary>
		/// The multiplier by number of scoring chains in one combo is 1, 1, 2, 4, 8, then 12 from
		/// five chains on.
		/// </summary>
		private int ScoreMultiplier(int nbOfChains)
		{
			switch (nbOfChains)
			{
			case 0:
				return 1;
			case 1:
				return 1;
			case 2:
				return 2;
			case 3:
				return 4;
			case 4:
				return 8;
			case 5:
				return 12;
			default:
				return 12;
			}
		}

		/// <summary>
		/// Chains shorter than three score nothing; 3 to 8 score 50, 100, 150, 250, 400 and 500,
		/// and longer chains stay at 500.
		/// </summary>
		int PointsForSingleChain(int length)
		{
			switch(length)
		    {
				case 0:
				return 0;
				case 1:
				return 0;
				case 2:
			    return 0;
		    	case 3:
			    return 50;
			    case 4:
			    return 100;
			    case 5:
			    return 150;
			    case 6:
			    return 250;
			    case 7:
				return 400;
				case 8:
				return 500;
				default:
				return 500; 
		    }
		}
		
		/// <summary>
		/// True when a touches b in any of the six directions within 0.3, whatever the neighbour
		/// list records.
		/// </summary>
		public bool AreTheyRealNeighboursByPosition(Crystal a, Crystal b)
		{
			float epsilon = 0.3f;
			return (a.IsTouching(b, 0, epsilon) ||
			        a.IsTouching(b, 1, epsilon) ||
			        a.IsTouching(b, 2, epsilon) ||
			        a.IsTouching(b, 3, epsilon) ||
			        a.IsTouching(b, 4, epsilon) ||
			        a.IsTouching(b, 5, epsilon));
		}
		
		/// <summary>
		/// Stricter than the positional check: b must be recorded as a's neighbour in some
		/// direction and also touch a in that same direction within 0.3.
		/// </summary>
		public bool AreTheyRealNeighbours(Crystal a, Crystal b)
		{
			float epsilon = 0.3f;
			return ((a.neighbours[0] != null && a.neighbours[0] == b && a.IsTouching(b, 0, epsilon)) ||
			        (a.neighbours[1] != null && a.neighbours[1] == b && a.IsTouching(b, 1, epsilon)) ||
			        (a.neighbours[2] != null && a.neighbours[2] == b && a.IsTouching(b, 2, epsilon)) ||
			        (a.neighbours[3] != null && a.neighbours[3] == b && a.IsTouching(b, 3, epsilon)) ||
			        (a.neighbours[4] != null && a.neighbours[4] == b && a.IsTouching(b, 4, epsilon)) ||
			        (a.neighbours[5] != null && a.neighbours[5] == b && a.IsTouching(b, 5, epsilon)));
		}
		
		/// <summary>
		/// Converts (column, row) to the hex coordinate stored on crystals, returned as (x, z, y)
		/// with z = (row − column) / 2 and y = −(x + z). For example, (3, 5) gives (3, 1, −4). Row
		/// and column share parity on this grid, so the division is exact.
		/// </summary>
		public Vector3 TransformToHexCoord(Vector2 pos)
		{
			int x = (int)pos.x;
			int z = ((int)pos.y - (int)pos.x) / 2;
			int y = -(x + z);
			
			return new Vector3(x, z, y);
		}
		
		/// <summary>
		/// Inverse of TransformToHexCoord. The row is x + 2 × the second component, so (3, 1, −4)
		/// gives (3, 5).
		/// </summary>
		public Vector2 TransformFromHexCoord(Vector3 pos)
		{
			int x = (int)pos.x;
			int z = (int)pos.x + 2 * (int)pos.y;
			
			return new Vector2(x, z);
		}
		
		/// <summary>
		/// Grid to world: x × 1.5 corner radii and y × one edge radius. For example, with a corner
		/// radius of 2, (3, 5) maps to (9, 8.66).
		/// </summary>
		public Vector3 TransformToRealPosition(Vector2 unitPosition)
		{
			float cSqrtThree = Mathf.Sqrt(3.0f);
			
			return new Vector3(unitPosition.x * (longestHexagonRadius / 2.0f * cSqrtThree) * cSqrtThree, unitPosition.y * (longestHexagonRadius / 2.0f * cSqrtThree), 0f);
		}
		
		/// <summary>
		/// Moves a dropped bomb into its slot at 500 units per real second; dividing by timeScale
		/// cancels slow motion. The last step lands exactly on the target, and the collider is
		/// re-enabled only on arrival.
		/// </summary>
		IEnumerator PlaceNewBomb(InventorySlot slot, SmartBombBase bomb)
		{
			float speed = 500f;
			Vector3 targetPosition = new Vector3(slot.transform.position.x, slot.transform.position.y, bomb.transform.position.z);
			Vector3 rest = targetPosition - bomb.transform.position;
			while (rest.magnitude > 0f)
			{
				Vector3 offset = speed * Time.deltaTime / Time.timeScale * (targetPosition - bomb.transform.position).normalized;
				if (rest.magnitude > offset.magnitude)
				{
					rest = targetPosition - (bomb.transform.position + offset);
				}
				else
				{
					offset = rest;
					rest = Vector3.zero;
				}
				
				bomb.transform.position = bomb.transform.position + offset;
				
				yield return null;
			}
			bomb.GetComponent<BoxCollider2D>().enabled = true;
		}

		/// <summary>
		/// Waits 0.3 s, then tries to settle every 0.1 s until the board reports allSnapped, and
		/// marks the round ready. Until then GenerateNewLine pushes every crystal, not just those
		/// resting on others.
		/// </summary>
		IEnumerator InitialSettlement()
		{
			yield return new WaitForSeconds(0.3f);
			while (!allSnapped)
			{
				yield return new WaitForSeconds(0.1f);
				TryBruteForceSettle();
			}
			gameReady = true;
		}
		
		/// <summary>
		/// Pushes up nbOfLines rows one at a time. Each pass spawns eleven crystals below the
		/// board, raises everything that rests on something by one cell (two edge radii) at 20
		/// units per second, shifts hex coordinates and the top boundary markers, and adds the new
		/// crystals to activeCrystals. While it runs, lineGenerationInProgress blocks Update from
		/// starting another row and TryBruteForceSettle from acting.
		/// </summary>
		IEnumerator GenerateNewLine(bool manual, int nbOfLines)
		{
			StartLineMoveSoundLooped();
			
			lineGenerationInProgress = true;
			while (nbOfLines-- > 0)
			{
				float speed = 20f;
				List<Crystal> newCrystals = new List<Crystal>();
				
				foreach (GameObject o in GameObject.FindGameObjectsWithTag("Player"))
				{
					if(o.GetComponent<Crystal>() != null)
					{
						if (o.GetComponent<Crystal>().boundaryType == 1)
						{
							o.GetComponent<Crystal>().Settle();
						}
					}
				}
				
				for (int i = 0; i < 11; i++)
				{
					GameObject newCrystal = (GameObject)Instantiate(crystalPrefab);
					
					newCrystal.GetComponent<Rigidbody2D>().isKinematic = true;
				
					// New crystals sit at row −2 in even columns and −1 in odd ones, one cell
					// under row 0.
					newCrystal.GetComponent<Crystal>().SetPosition(i, i % 2 - 2);
					newCrystal.GetComponent<Crystal>().hexPosition = TransformToHexCoord(new Vector2(i, i % 2 - 2));
					newCrystal.GetComponent<Crystal>().FixCollider();
					
					newCrystal.GetComponent<Crystal>().isActive = 1;
					
					newCrystal.GetComponent<Crystal>().hexSpriteIndex = Random.Range(0, nbOfColours);
					newCrystal.GetComponent<Crystal>().color = selectedColorOptions[newCrystal.GetComponent<Crystal>().hexSpriteIndex];
					newCrystal.GetComponent<Crystal>().snapped = true;
					newCrystal.GetComponent<Crystal>().timeOfLastRockOn = 0f;

					newCrystal.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().color = Color.white;
					
					newCrystal.GetComponent<Crystal>().AddRockLevel(InitialRockLevelProbability());

					if (newCrystal.GetComponent<Crystal>().rockLevel > 0)
						newCrystal.GetComponent<Crystal>().type = (Crystal.Type)DarkRuneOccurenceProbability();

					newCrystals.Add(newCrystal.GetComponent<Crystal>());
				}

				// With waitToRest on, crystals are held kinematic while the row rises so they
				// cannot fall into the moving rows.
				if (waitToRest)
				{
					FreezeCrystals(true);
				}

				float rest = (shortestHexagonRadius) * 2f;
				float epsilon = 1f;
				while (rest > 0f)
				{
					// The rise pauses with the game and continues afterwards.
					while (gamePaused)
						yield return null;

					float offset = speed * Time.deltaTime;

					if (rest > offset)
					{
						rest -= offset;
					}
					else
					{
						offset = rest;
						rest = 0f;
					}
					
					foreach (GameObject crystal in GameObject.FindGameObjectsWithTag("Player"))
					{
						if (crystal != null && crystal.GetComponent<Crystal>() != null)
						{
							// A crystal is pushed up if it is a playable or boundary crystal that
							// is not falling and either the round is not ready yet, it is a
							// boundary crystal, it is still flagged active, or it touches a
							// neighbour in directions 0 to 2 within 1 unit. Others have gravity
							// restored and fall freely.
							if (crystal.GetComponent<Crystal>().boundaryType < 2 && crystal.GetComponent<Crystal>().fallingDown == false && (!gameReady || crystal.GetComponent<Crystal>().boundaryType == 1 || crystal.GetComponent<Crystal>().isActive != 0 || (crystal.GetComponent<Crystal>().neighbours[0] != null && crystal.GetComponent<Crystal>().IsTouching(crystal.GetComponent<Crystal>().neighbours[0], 0, epsilon) || 
							                                                                                                                                                                                                       (crystal.GetComponent<Crystal>().neighbours[1] != null && crystal.GetComponent<Crystal>().IsTouching(crystal.GetComponent<Crystal>().neighbours[1], 1, epsilon) ||
							                                                                                                                                                                                                        (crystal.GetComponent<Crystal>().neighbours[2] != null && crystal.GetComponent<Crystal>().IsTouching(crystal.GetComponent<Crystal>().neighbours[2], 2, epsilon))))))
							{
								if (crystal.GetComponent<Rigidbody2D>().gravityScale > 0f)
								{
									crystal.GetComponent<Rigidbody2D>().gravityScale = 0f;
								}
								crystal.transform.position = crystal.transform.position + new Vector3(0f, offset, 0f);
							}
							else
							{
								if (crystal.GetComponent<Rigidbody2D>().gravityScale == 0f)
								{
									crystal.GetComponent<Rigidbody2D>().gravityScale = normalGravityScale;
								}
							}
						}
					}

					foreach (GameObject g in invisibleSwappingCrystals)
						g.transform.position = g.transform.position + new Vector3(0f, offset, 0f);

					yield return null;

					// A game over during the rise ends the coroutine immediately.
					if (gameOver)
					{
						yield break;
					}
				}
				
				foreach (GameObject crystal in GameObject.FindGameObjectsWithTag("Player"))
				{
					if (crystal.GetComponent<Crystal>() != null)
					{
						if (crystal.GetComponent<Crystal>().boundaryType < 2)
							crystal.GetComponent<Rigidbody2D>().gravityScale = normalGravityScale;
					}
				}
				
				// Adding (0, 1, −1) raises y − z by 2, one cell up; for example, row 5 becomes row
				// 7.
				foreach (GameObject crystal in GameObject.FindGameObjectsWithTag("Player"))
				{
					if (crystal.GetComponent<Crystal>() != null)
					{
						if (crystal.GetComponent<Crystal>().boundaryType < 2)
						{
							crystal.GetComponent<Crystal>().hexPosition += new Vector3(0, 1, -1);
							crystal.GetComponent<Crystal>().lastHexPosition += new Vector3(0, 1, -1);
						}
					}
				}

				foreach (GameObject crystal in GameObject.FindGameObjectsWithTag("Player"))
				{				
					if (crystal.GetComponent<Crystal>() != null)
					{
						if (crystal.GetComponent<Crystal>().boundaryType < 2)
						{
							crystal.GetComponent<Crystal>().Settle();
						}
					}
				}
				
				if (waitToRest)
				{
					FreezeCrystals(false);
				}

				// The tracked top-left and top-right boundary crystals are moved down (y − z drops
				// by 28) and re-placed at row −3. Tracking then passes to their neighbour in
				// direction 1.
				leftTop.GetComponent<Crystal>().hexPosition.y -= 14;
				leftTop.GetComponent<Crystal>().hexPosition.z += 14;
				leftTop.GetComponent<Crystal>().SetPosition((int)leftTop.GetComponent<Crystal>().hexPosition.x, -3);
				leftTop = leftTop.GetComponent<Crystal>().neighbours[1].gameObject;
				rightTop.GetComponent<Crystal>().hexPosition.y -= 14;
				rightTop.GetComponent<Crystal>().hexPosition.z += 14;
				rightTop.GetComponent<Crystal>().SetPosition((int)rightTop.GetComponent<Crystal>().hexPosition.x, -3);
				rightTop = rightTop.GetComponent<Crystal>().neighbours[1].gameObject;
				
				foreach (Crystal newCrystal in newCrystals)
				{
					// New crystals are released to physics and become part of activeCrystals.
					newCrystal.GetComponent<Rigidbody2D>().isKinematic = false;
					newCrystal.isActive = 0;
					
					newCrystal.isPartOfActiveCrystals = true;
				}
				
				activeCrystals.AddRange(newCrystals);
				
				timeForGeneration = 0;

				// If a freeze is still holding crystals, every live crystal is forced to snapped
				// and settled, with the unsnapped counter reduced to match.
				if (waitToRest && actionsCausingFreeze > 0)
				{
					foreach(Crystal c in activeCrystals)
					{
						if (c == null || c.destroyed)
							continue;

						if (!c.snapped)
							numberOfUnsnapped--;

						c.snapped = true;
						c.Settle();
					}
				}
			}
			
			// Runs only when every row has finished; it stamps the change time and swaps the drag
			// loop for the stop thud.
			lineGenerationInProgress = false;
			timeOfLastChange = Time.time;
			StopLineMoveSoundLooping();
			PlayLineStopSound();
		}
		
		/* This is kind of junk, as it doesn't smooth out the CPU wait time between checking FPS,
		 * and won't take into account latent GPU noise. However, it's useful for testing,
		 * and instructional to Unity users who may not be aware of Time.realtimeSinceStartup
		 */
		private IEnumerator calculateFPS() 
		{
			// Every 0.5 scaled seconds, divides the frames counted by the real time elapsed; for
			// example, 30 frames in 0.5 s gives 60.
			for(;;) 
			{
				int  lastFrameCount = Time.frameCount;
				float lastTime = Time.realtimeSinceStartup;
				
				yield return new WaitForSeconds(0.5f);
				
				float timeSpan = Time.realtimeSinceStartup - lastTime;
				int  frameCount = Time.frameCount - lastFrameCount;
				
				framesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			}
			
		}
		
		/// <summary>
		/// One saved level as stored in the JSON file. Field names are the JSON keys, and
		/// WriteLevel and ReadLevel copy them to and from the live settings one by one.
		/// </summary>
		public class Level
		{
			public bool[] boolSelectedColours;
			public int numberOfLinesInitially;
			/// <summary>
			/// Stored as the integer value of ControlMode.
			/// </summary>
			public int controlMode;
			public bool targetScoreEnabled;
			public bool autoCrush;
			public bool chainReactions;
			public bool inventoryEnabled;
			public bool rocksEnabled;
			public int initialRockLevel1Probability;
			public int initialRockLevel2Probability;
			public int initialRockLevel3Probability;
			public int[] smartBombOccurences;
			public bool[] darkRunesEnabled;
			public int monoOccurence;
			public int rockOnOccurence;
			public int rockOnProbability;
			public bool scoreEnabled;
			public bool fallFromTheTopEnabled;
			public int minCrystalFallProbability;
			public int maxCrystalFallProbability;
			public bool manualBottomUpGenerationEnabled;
			public bool automaticBottomUpGenerationEnabled;
			/// <summary>
			/// The four period fields are double here and cast to float when loaded.
			/// </summary>
			public double minGeneratePeriod;
			public double generatePeriod;
			public double generatePeriodDecreasement;
			public double generatePeriodDecreasementPeriod;
			public bool puzzleModeEnabled;
			public bool showFPS;
		}
		
		/// <summary>
		/// Menu waits for the shared menu to start play; game runs the round.
		/// </summary>
		public enum InternalState
		{
			menu,
			game
		}
		
		/// <summary>
		/// Order matches the editor's selection grid, whose index is cast straight to this enum.
		/// </summary>
		public enum ControlMode
		{
			drawMode,
			switchMode,
			drawAndSwitch
		}

		/// <summary>
		/// Order matters: smartBombOccurences is indexed in this order, and
		/// SmartBombOccurenceProbability returns the position plus one.
		/// </summary>
		public enum SmartBombType
		{
			Dynamite,
			ColourBomb,
			SloMo,
			ColourPicker,
			Freeze
		}

		#region sounds
		AudioClip explosion, implosion, swap, points, pointsAdd, lineMove, lineStop, bees, fall, tick, freeze, speedDown, speedUp, link, alarm;
		/// <summary>
		/// Three variants chosen by index in PlayCrystalClinkSound.
		/// </summary>
		AudioClip[] clink;
		/// <summary>
		/// Game time before which another clink is suppressed.
		/// </summary>
		float clinkTimer = 0f;
		/// <summary>
		/// Game time before which another point sound is suppressed.
		/// </summary>
		float pointSoundtimer = 0f;
		#endregion
		
		#region animation
		/// <summary>
		/// Time the board last went from settled to moving; TryBruteForceSettle waits one second
		/// past it.
		/// </summary>
		float lastTimeAllSnappedChangedToFalse = 0f;
		[HideInInspector]
		public bool allSnapped = false;
		/// <summary>
		/// Crystals still moving toward a cell. New top crystals add to it and GameOver and
		/// GenerateNewLine subtract when forcing crystals to snapped; SetAllSnapped reads it every
		/// frame.
		/// </summary>
		public int numberOfUnsnapped = 0;
		public int numberOfAwaken = 0;
		[HideInInspector]
		public bool allSnappedPositions = false;
		[HideInInspector]
		public int actionsCausingFreeze = 0;
		[HideInInspector]
		public List<Crystal> activeCrystals = new List<Crystal>();
		[HideInInspector]
		public bool switchControlInProgress = false;
		[HideInInspector]
		public List<Crystal> switchControlFirstSelected = new List<Crystal>();
		[HideInInspector]
		public bool drawControlInProgress = false;
		[HideInInspector]
		public List<Crystal> controlChainSelected = new List<Crystal>();
		[HideInInspector]
		public bool lineGenerationInProgress = true;
		[HideInInspector]
		public List<GameObject> invisibleSwappingCrystals = new List<GameObject>();

		#endregion

		#region prefabs
		public GameObject crystalPrefab;
		public GameObject localScorePrefab;
		public GameObject scoreToBeAddedPrefab;
		public GameObject smartBombPrefab;
		public GameObject icePrefab;
		public GameObject timerPrefab;
		
		/// <summary>
		/// Five countdown sprites, lit in order by Update.
		/// </summary>
		public GameObject[] indicators;
		#endregion
		
		#region inventory
		public InventorySlot[] inventory;
		
		public Sprite boundarySprite;
		public Sprite lockedInventorySlotSprite;
		public List<Sprite> rockSprites;
		public List<Sprite> hexSprites;
		public List<Sprite> smartBombSprites;
		#endregion
		
		#region bombs
		public int dynamiteRadius;
		public float freezeDuration;
		public float slowMotionDuration;
		/// <summary>
		/// Time scale applied during slow motion; also used to convert its duration to game time.
		/// </summary>
		public float slowMotionTimeScale;
		private float freezeFinishTime;
		private float slowMotionFinishTime;
		[HideInInspector]
		public float dynamiteUsedTime = 0f;
		[HideInInspector]
		public bool freezeGenerationAfterExplosion = false;
		[HideInInspector]
		public bool slowMotionON = false;
		[HideInInspector]
		public bool freezeON = false;
		[HideInInspector]
		public List<Timer> timers = new List<Timer>();
		#endregion
		
		#region windowGeneration
		public float generatePeriod;
		public float generatePeriodDecreasement;
		public float generatePeriodDecreasementPeriod;
		public float minGeneratePeriod;
		public int numberOfLinesInitially;
		/// <summary>
		/// Live row period, started from generatePeriod and lowered over time down to about
		/// minGeneratePeriod.
		/// </summary>
		private float currentGeneratePeriod;
		/// <summary>
		/// Game seconds counted toward the next automatic row; reset by GenerateNewLine.
		/// </summary>
		private float timeForGeneration = 0f;
		/// <summary>
		/// Boundary crystals at the top corners, moved to the bottom on each new row.
		/// </summary>
		public GameObject leftTop, rightTop;
		#endregion
		
		#region mouseControl
		[HideInInspector]
		public bool smartBombDraggingInProgress = false;
		[HideInInspector]
		public Crystal smartBombDragTarget = null;
		[HideInInspector]
		public List<Crystal> smartBombSelectedCrystals = new List<Crystal>();
		#endregion
		
		#region score
		public bool targetScoreEnabled;
		public int targetScore;
		/// <summary>
		/// Committed score; the displayed value catches up through AddToShownScore.
		/// </summary>
		private int realTotalScore = 0;
		private int shownTotalScore = 0;
		/// <summary>
		/// Current combo multiplier from ScoreMultiplier; reset to 1 on commit.
		/// </summary>
		private int scoreMultiplier = 1;
		/// <summary>
		/// Points of the current combo not yet committed.
		/// </summary>
		private int scoreBaseToMultiply = 0;
		private int scoreNbOfChains = 0;
		private float scoreTimeOfLastAction = 0f;
		/// <summary>
		/// When the board last became settled with points pending; Update commits 2 s later.
		/// </summary>
		private float timeOfLastAllSnapped = 0f;
		/// <summary>
		/// Set while a combo is waiting for its delayed commit.
		/// </summary>
		private bool scoreToBeUpdated = false;
		private Text totalScoreText;
		private Text totalScoreTextShadow;
		private Text currentScoreText;
		private Text currentMultiplierText;
	
		# endregion
		
		#region runes
		[HideInInspector]
		public int newRocks = 0;
		// dark bombs
		public float darkRunePulseDelay;
		[HideInInspector]
		public Crystal monoSource;
		[HideInInspector]
		public float monoTimeActivated;
		public float monoDuration;
		public float rockOnDuration;
		public Color monoColor;
		[HideInInspector]
		public bool hasColourBombUsed = false;
		[HideInInspector]
		public bool hasHexPickerUsed = false;
		[HideInInspector]
		public bool hasBombUsed = false;
		[HideInInspector]
		public bool hasTimeWarpUsed = false;
		[HideInInspector]
		public bool freezeMultiBombAchFinished = false;
		[HideInInspector]
		public int freezeUsed = 0;
		[HideInInspector]
		public bool freezeUsedThreeTimes = false;
		[HideInInspector]
		public Crystal rockOnSource;
		[HideInInspector]
		public float rockOnTimeActivated;
		/// <summary>
		/// Set when a Mono rune is handed out and blocks further Mono rolls until it is cleared.
		/// </summary>
		[HideInInspector]
		public bool containsMono = false;
		/// <summary>
		/// Same as containsMono, for RockOn runes.
		/// </summary>
		[HideInInspector]
		public bool containsRockOn = false;
		#endregion
		
		#region GameOver
		public Image gameOverPanel;
		public Text gameOverText;
		public Text gameOverScoreText;
		
		[HideInInspector]
		public bool gameReady;
		
		[HideInInspector]
		public bool gameOver;
		[HideInInspector]
		public bool gamePaused;
		
		/// <summary>
		/// Objects active at startup; StartGame reactivates them after teardown.
		/// </summary>
		GameObject[] allDefaultObjects;
		
		public Canvas gameOverCanvas;
		public Canvas worldCanvas;
		#endregion
		
		#region Crystal variables
		public float cColliderA;
		public float cColliderThreshold;
		/// <summary>
		/// Maximum distance from a cell at which TryBruteForceSettle will still snap a crystal.
		/// </summary>
		public float cSnapTreshold;
		public float cVelocityTreshold;
		public float cMinMagnitude;
		public float cAdjustTreshold;
		public float cGravityMagnitude;
		public float cSwitchMiniatureFactor = 0.6f;
		public float cDrawMiniatureFactor = 0.8f;
		
		public GameObject darkRunePrefab;
		#endregion

		#region Achievements
		private bool achievedTwentyAtOnce = false;
		private int numberOfHexesDestroyed = 0;
		public int numberOfBombsUsed = 0;
		#endregion
		
		private bool editorOn = false;
		/// <summary>
		/// One tick per palette entry, parallel to colorOptions; ReadLevel derives the colour
		/// subset from it.
		/// </summary>
		private bool[] boolSelectedColours;
		private Color bgColor;
		/// <summary>
		/// Text asset that ReadLevel parses for the level list.
		/// </summary>
		public TextAsset levelsFile;

#region FPS
		/// <summary>
		/// Last value measured by calculateFPS, shown when showFPS is on.
		/// </summary>
		private int framesPerSec = 0;
		public bool showFPS = false;
#endregion
	}
}
