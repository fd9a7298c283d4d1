using System.Collections;			// needed for Co-Routines
using System.Collections.Generic;	// Needed for lists and such
using UnityEngine;

namespace Games.PuzzleSlider {

	public class GameManager : MonoBehaviour {
		public List<PuzzleTile> tiles;	// This is a list of all the tiles in the current board
		public AudioClip clip;			//	Sound to be played when first starting game

		[System.Serializable]
		public class Level {
			public int levelNumber;
			public Texture pic;
			public Board board;
			public int difficultyLevel;
			public Difficulty difficulty;
			
			//Different levels for different categories
			public enum Difficulty {
				easy,
				medium,
				hard
			}
		}

		public List<Level> levels;	
		//The different boards avaiable in the game
		public enum Board {
			threeXthree,
			fourXfour,
			fiveXfive
		}
		
		// Different game states.
		public enum GameStates {
			menu,		// Initial menu starts.
			shuffling,	// Shuffle Board.
			starting,	// Initial piece is placed.
			playing,	// Playing the game.
			complete,	// Game is complete.
		}
		
		public Level currentLevel;		//	Currently selected level
		
		private bool hasShuffled;		//	Boolean to check if shuffling
		private GameObject prefab;		//	The prefab to be loaded in depending
		public GameStates internalState;//	Current game mode enum

		private GameObject mainCamera;	//	Reference to camera
		
		/// <summary>
		/// Clears the tile list before the scene objects go, so a later Init adds tiles only from
		/// the new board and not on top of old references.
		/// </summary>
		public void Reset() {
			tiles.Clear();
			internalState = GameStates.menu;
			hasShuffled = false;
			StopAllCoroutines();
			if (prefab != null) {
				// The instantiated copy is found by the prefab's name, so any rename of the
				// spawned object stops this lookup from finding it.
				Destroy (GameObject.Find (prefab.name));
				//All the tiles are there, but disabled
				GameObject[] tiles = (GameObject.FindGameObjectsWithTag("PT"));
				for (int i = 0;i < tiles.Length;i++ ) {
					tiles[i].SetActive(false);
				}
			}
		
		}

		private void Start() {
			//Get references
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		
			List<GameBaseMenu.Level> easyList = new List<GameBaseMenu.Level>();
			List<GameBaseMenu.Level> mediumList = new List<GameBaseMenu.Level>();
			List<GameBaseMenu.Level> hardList = new List<GameBaseMenu.Level>();
			for (int i = 0; i < levels.Count; i++)
					{
				switch (levels[i].difficulty)
				{
				case Level.Difficulty.easy:
					// Easy levels are numbered by their place in the list, so level 1 is the first
					// entry.
					GameBaseMenu.Level currentLevel = new GameBaseMenu.Level();
					currentLevel.numberOfLevel = i+1;
					easyList.Add(currentLevel);
					break;
				case Level.Difficulty.medium:
					GameBaseMenu.Level currentLevel2 = new GameBaseMenu.Level();
					// Medium numbering only restarts at 1 if every easy level comes before the
					// first medium one in the list; e.g. with 3 easy levels, list index 3 becomes
					// medium level 1.
					currentLevel2.numberOfLevel = (i+1)-easyList.Count;
					mediumList.Add(currentLevel2);
					break;
				case Level.Difficulty.hard:
					GameBaseMenu.Level currentLevel3 = new GameBaseMenu.Level();
					// Hard numbering subtracts both easy and medium counts, so hard entries must
					// come after all easy and medium entries to start at 1.
					currentLevel3.numberOfLevel = (i+1)-easyList.Count-mediumList.Count;
					hardList.Add(currentLevel3);
					break;
				}
			}
			// These lists hold only level numbers, so a level's position in each list is what the
			// menu shows for that difficulty.
			mainCamera.GetComponent<GameBaseMenu>().gameLevelsEasy = easyList;
			mainCamera.GetComponent<GameBaseMenu>().gameLevelsMedium = mediumList;
			mainCamera.GetComponent<GameBaseMenu>().gameLevelsHard = hardList;
		}
		
		/// <summary>
		/// Runs once per game start from Update while in the shuffling state; the board type picks
		/// a resource named 3x3, 4x4 or 5x5, which must exist under Resources.
		/// </summary>
		private void Init() {
			string prefabString = string.Empty;
			switch (currentLevel.board) {
				case Board.threeXthree:
					prefabString = "3x3";
					break;
				case Board.fourXfour:
					prefabString = "4x4";
					break;
				case Board.fiveXfive:
					prefabString = "5x5";
					break;
			}
			//Load in the selected prefab
			prefab = (GameObject)Instantiate (Resources.Load(prefabString)); //3x3,4x4,5x5
			internalState = GameStates.menu;


			//All the tiles are there, but disabled
			GameObject[] tiles = (GameObject.FindGameObjectsWithTag("PT"));
			foreach (GameObject gObject in tiles) {
				// Every tile with the PT tag is collected, so tiles left in the scene from another
				// board would be added here as well.
				this.tiles.Add(gObject.GetComponent<PuzzleTile>());
				//Set correct camera position/frustrum for boards
				switch (currentLevel.board) {
				case Board.threeXthree:
					// Camera placement and size are set again for every tile; the result is the
					// same each time, and the values are tuned per board size.
					transform.position = new Vector3(2.0f, transform.position.y, 0.81f);
					transform.GetComponent<Camera>().orthographicSize = 2.25f;
					gObject.GetComponent<PuzzleTile>().puzzleDimension = new Vector2(3.0f, 3.0f);

					break;
				case Board.fourXfour:
					transform.position = new Vector3(1.25f, transform.position.y, 1.26f);
					transform.GetComponent<Camera>().orthographicSize = 2.82f;
					gObject.GetComponent<PuzzleTile>().puzzleDimension = new Vector2(4.0f, 4.0f);

					break;
				case Board.fiveXfive:
					transform.position = new Vector3(1.75f, transform.position.y, 1.72f);
					transform.GetComponent<Camera>().orthographicSize = 3.4f;
					gObject.GetComponent<PuzzleTile>().puzzleDimension = new Vector2(5.0f, 5.0f);
					break;
				}
				gObject.GetComponent<PuzzleTile>().GetComponent<Renderer>().material.mainTexture = currentLevel.pic;
				// Init records the tile's starting spot as its solved position, so it must run
				// before the shuffle moves it.
				gObject.GetComponent<PuzzleTile>().Init();
			}
			//Set all tiles to disable, so they can't be moved
			foreach (PuzzleTile pt in this.tiles) {
				// Tiles stay disabled until the shuffle ends, so OnMouseUp ignores clicks during
				// the countdown.
				pt.enabled = false;
			}
		}

		//Shuffle the tiles
		private void	Shuffle(int steps) {
			tiles.Shuffle();
			int count = 0;
			while (count < steps) {
				foreach (PuzzleTile tile in tiles) {
					//If the tiles distance is one from empty, we can move it
					if (Vector3.Distance(tile.emptyTile.position, tile.transform.position) == 1) {
						//We can now swap values for the two, move the tile to empty tile and empty tile to the movet tiles location
						float xTemp = tile.transform.position.x;
						float zTemp = tile.transform.position.z;

						tile.transform.position = new Vector3(tile.emptyTile.position.x, 0, tile.emptyTile.position.z);
						tile.emptyTile.position = new Vector3(xTemp, 0,zTemp);
						count++;


						//If we have shuffled enough we stop, otherwise we re-loop and find another valid tile
						if (steps == count) {
							return;
						}
					}
				}
			}
		}

		//After setting up the tiles and shuffling them, we will wait for a given time, before the game started and all tiles are enabled
		private IEnumerator WaitToShuffle(float seconds, int difficulty) {
			//We wait a few seconds before starting to shuffle tiles
			yield return new WaitForSeconds(seconds);
			// The shared sound manager is used when present; otherwise this object needs its own
			// AudioSource.
			if (MenuScreen.sndManager) {
				MenuScreen.sndManager.PlayOneShotSound(clip,true);
			}
			else {
				GetComponent<AudioSource>().PlayOneShot(clip);
			}
			yield return new WaitForSeconds(2);
			// difficultyLevel is the number of shuffle moves, and the score formula below uses the
			// same value as the expected move count.
			Shuffle(difficulty);

			foreach (PuzzleTile pt in this.tiles) {
				pt.enabled = true;
			}
			internalState = GameStates.starting;
		}




		private void	Update() {
			switch (internalState) {
			case GameStates.shuffling:
				//The first time, when we switch to shuffling, we shuffle the tiles and wait a couple of seconds
				if (!hasShuffled) {
					Init();
					mainCamera.GetComponent<GameBaseMenu>().ResetTimer();
					mainCamera.GetComponent<GameBaseMenu>().FreezeTimer();

					StartCoroutine(WaitToShuffle(5, currentLevel.difficultyLevel));


					hasShuffled = true;

				}
				break;
			case GameStates.starting:
				// The timer stays frozen through the countdown and shuffle and only runs from this
				// point.
				mainCamera.GetComponent<GameBaseMenu>().UnFreezeTimer();
				internalState = GameStates.playing;
				break;
			case GameStates.playing:
				// Cleared here so that a later switch back to shuffling sets up a new board.
				hasShuffled = false;

				int correctCount = 0;
				//See if the tiles are all in the correct position
				foreach (PuzzleTile pt in this.tiles) {
					if (pt.correct) {
						correctCount++;
					}
				}

				switch (currentLevel.board) {
					case Board.threeXthree:
						// The board counts as solved when the number of correct tiles equals width
						// times height minus one.
						if (correctCount == 8) {
							// Score starts at 100 and drops with moves beyond difficultyLevel,
							// then is clamped to 0..100. The subtraction is integer, so odd extra
							// moves round toward zero. E.g. difficulty 10 with 30 moves: 10 * 100
							// / (10^1.3 * 1.6) is about 31, so the score is 69.
							float quality = 100-((PuzzleTile.moves- currentLevel.difficultyLevel)/2)*(100/(Mathf.Pow((float) currentLevel.difficultyLevel, 1.3f)*((float)correctCount/5)));
							if (quality > 100) {
								quality = 100;
							} else if (quality < 0) {
								quality = 0;
							}
							GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", Mathf.FloorToInt(quality), SendMessageOptions.DontRequireReceiver);
							Debug.Log("Complete!");
						internalState = GameStates.complete;
						}
						break;
					case Board.fourXfour:
						if (correctCount == 15) {
							float quality = 100-((PuzzleTile.moves- currentLevel.difficultyLevel)/2)*(100/(Mathf.Pow((float) currentLevel.difficultyLevel, 1.3f)*((float)correctCount/5)));
							if (quality > 100) {
								quality = 100;
							} else if (quality < 0) {
								quality = 0;
							}
							GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", Mathf.FloorToInt(quality), SendMessageOptions.DontRequireReceiver);
							Debug.Log("Complete!");
							internalState = GameStates.complete;
						}
						break;
					case Board.fiveXfive:
						if (correctCount == 24) {
						float quality = 100-((PuzzleTile.moves- currentLevel.difficultyLevel)/2)*(100/(Mathf.Pow((float) currentLevel.difficultyLevel, 1.3f)*((float)correctCount/5)));
						if (quality > 100) {
							quality = 100;
						} else if (quality < 0) {
							quality = 0;
						}
						GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", Mathf.FloorToInt(quality), SendMessageOptions.DontRequireReceiver);
						Debug.Log("Complete!");
						internalState = GameStates.complete;
						}
						break;
					}

				break;
			case GameStates.complete:
				if (prefab) {
					// This destroys the prefab asset reference and not the spawned board; the
					// spawned copy is removed by name in Reset.
					Destroy(prefab);
				}
				break;
			}
		
		}
		
		
	}
}
