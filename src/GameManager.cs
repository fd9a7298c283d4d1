/*
 * Runs a timed shooting game in which figures appear in twelve windows of a house facade and the
 * player clicks them to spray water. Start loads assets, builds the facade and the window grid,
 * and puts the game into a countdown. Update spawns targets into targetList on a timer and moves
 * each target through its TargetController phases. It scores clicks and misses and adjusts the
 * spawn interval as it goes. DoGUI draws the countdown, HUD and floating scores, and it hands
 * results to GameTutorial_Screen once the timer runs out. Tutorial switches to a scripted
 * walkthrough that DoDemoPopup steps through with menuStep and walkthroughStep.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MenuScreen
{
	/// <summary>
	/// Holds the root object of each window, in the order InitWindows adds them; a Target's id is
	/// an index into this list.
	/// </summary>
	public List<GameObject> targetObjs;
	GameObject tallWindowObj;
	GameObject houseBg;
	
	Material houseBgMat;
	Material background;
	Material houseHalf;
	
	GameObject targetObj;
	Material[] targetMats;
	/// <summary>
	/// Set once in Start from targetObjs.Count (twelve after InitWindows); it is the exclusive
	/// upper bound for random window ids.
	/// </summary>
	int numOfTargets;
	
	AudioClip windowClose;
	AudioClip waterSpray;
	AudioClip[] manAppear;
	AudioClip[] womanAppear;
	AudioClip grandmaAppear;
	
	///////////////////////
	
	GameObject singleTarget;
	int currentTarget;
	/// <summary>
	/// Index shared by targetMats and the TargetController.TargetState cast; 0 is the plain
	/// closed-window material, and 1 to 3 are figure types.
	/// </summary>
	int currentTargetType;
	
	/// <summary>
	/// Windows that are currently active; the spawn loop keeps each window id in here at most once.
	/// </summary>
	public List<Target> targetList;
	
	/// <summary>
	/// Pairs a window root with per-appearance flags; a new instance is made for every spawn.
	/// </summary>
	public class Target
	{
		/// <summary>
		/// -1 means no window is chosen yet; the random spawn loop keeps drawing until this holds
		/// an id not already in targetList.
		/// </summary>
		public int id = -1;
		public bool clicked = false;
		/// <summary>
		/// Stops the figure's hit sound from replaying on every frame while its window is closing.
		/// </summary>
		public bool playedTargetHitSound = false;
		public GameObject obj;
	}
	
	/// <summary>
	/// Only countdown, play and blank are assigned in this class; the phase of each window is
	/// tracked separately by TargetController.GameState.
	/// </summary>
	public enum GameState
	{
		countdown,
		play,
		selectTarget,
		animateWindow,
		animateTarget,
		hitTarget,
		blank
	}
	GameState gameState;
	
	/// <summary>
	/// blank, the default value, is the normal timed game; the other values are tutorial modes that
	/// stop the timer and skip the countdown.
	/// </summary>
	public enum DemoState
	{
		blank,
		menu,
		walkthrough,
		tripFreeplay,
		freeplay,
	}
	public DemoState demoState;
	/// <summary>
	/// Counts scripted tutorial targets: 0 is the first figure, which waits until it is clicked,
	/// and 1 is the figure the player must leave alone. It reaches 2 once that figure is left
	/// unclicked.
	/// </summary>
	int walkthroughStep = 0 ;
	/// <summary>
	/// Selects which DoDemoPopup case is shown while demoState is menu.
	/// </summary>
	int menuStep = 0;
	/// <summary>
	/// Turns the component back on after CleanUp has disabled it, so Update runs again.
	/// </summary>
	public void Enable()
	{
		enabled = true;

	}
	
	bool demo = false ;
	/// <summary>
	/// Starts tutorial mode: it positions the coach avatar, then sets demo and addDemoTarget and
	/// opens the first menu popup. menuStep is left as it is.
	/// </summary>
	public void Tutorial()
	{
		if (MCP.userInfo != null)
		{
			HideAllAvatars();
			ShowAndMoveAvatar(maleAvatar, new Vector3(1.2f,-1.75f,1.75f));
		}
		else
		{
			// Without user info no avatar is shown; an empty object still gives Update a
			// coachObject whose rotation it can set in menu mode.
			coachObject = new GameObject();
		}
		
		demo = true;
		addDemoTarget = true;
		demoState = DemoState.menu;
		walkthroughStep = 0;
	}
	
	/// <summary>
	/// Seconds left until the next random spawn. It counts down in Update, and when it drops below
	/// zero a target spawns and the value resets to addTargetMultiplier.
	/// </summary>
	float dynamicAddTarget;
	
	/// <summary>
	/// Loads sounds, prefabs and materials, builds the scene, and then starts the countdown. The
	/// targetMats, tallWindowObj and targetObj loads must come before InitWindows, which uses them
	/// for every window.
	/// </summary>
	void Start ()
	{
		Init();
		
		targetList = new List<Target>();
		
		windowClose = Resources.Load("Audio/GamesShared/WindowClose") as AudioClip;
		waterSpray = Resources.Load("Audio/GamesShared/WaterSquirt1") as AudioClip;
		
		manAppear = new AudioClip[2];
		womanAppear = new AudioClip[2];
		
		womanAppear[0] = Resources.Load("Audio/GamesShared/AppearWoman1") as AudioClip;
		womanAppear[1] = Resources.Load("Audio/GamesShared/AppearWoman2") as AudioClip;
		manAppear[0] = Resources.Load("Audio/GamesShared/AppearMan1") as AudioClip;
		manAppear[1] = Resources.Load("Audio/GamesShared/AppearMan2") as AudioClip;
		grandmaAppear = Resources.Load("Audio/GamesShared/AppearGrandma") as AudioClip;

		targetObjs = new List<GameObject>();
		
		tallWindowObj = Resources.Load("Wet Neighbour/tallWindow2") as GameObject;
		targetObj = Resources.Load("Wet Neighbour/Target") as GameObject;
		waterShooter = Resources.Load("Wet Neighbour/shooter") as Texture;
		houseBgMat = Resources.Load("Wet Neighbour/HouseMatBG") as Material;
		waterStream = Resources.Load("Wet Neighbour/waterStream") as Material;
		houseHalf = Resources.Load("Wet Neighbour/HouseMatHalf") as Material;
		background = Resources.Load("Wet Neighbour/Background") as Material;
		toggleUp = Resources.Load("GUI/toggle_triangle_up") as Texture;

		// Loads Target0 to Target3; index 0 is the idle window look, and the remaining indices
		// match the figure types chosen in Update.
		targetMats = new Material[4];
		for (int i = 0; i < 4 ; i++)
		{
			targetMats[i] = Resources.Load("Wet Neighbour/Target" + i) as Material;
		}
		
		InitWindows();
		
		numOfTargets = targetObjs.Count;

		dynamicScore = new List<DynamicScore>();

		// The fixed camera position that the facade and window coordinates below are laid out for.
		Camera.main.transform.localPosition = new Vector3(2,4,-10);
		
		//MAKE FACADE/HOUSE
		{
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.name = "House Left";
			cube.GetComponent<Renderer>().material = houseHalf;
			cube.transform.Rotate( new Vector3(90, 180, 0));
			cube.transform.position = new Vector3(-2.11f, 4.25f, 10);
			
			cube.transform.localScale = new Vector3(0.825f, 1, 0.85f);
		}
		
		{
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.name = "House Right";
			cube.GetComponent<Renderer>().material = houseHalf;
			cube.transform.Rotate( new Vector3(90, 180, 0));
			cube.transform.position = new Vector3(6.125f, 4.25f, 10);
			
			// The negative X scale mirrors the same houseHalf material, so one texture serves both
			// sides of the house.
			cube.transform.localScale = new Vector3(-0.825f, 1, 0.85f);
		}
		
		{
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.name = "Background";
			cube.GetComponent<Renderer>().material = background;
			cube.transform.Rotate( new Vector3(90, 180, 0));
			cube.transform.position = new Vector3(2, 4, 12);
			
			cube.transform.localScale = new Vector3(1.9f, 1, 1);
		}
		
		// Kept in a field and named so that CleanUp can find it with GameObject.Find("House
		// Background").
		houseBg = GameObject.CreatePrimitive(PrimitiveType.Cube);
		houseBg.name = "House Background";
		houseBg.GetComponent<Renderer>().material = houseBgMat;
		houseBg.transform.Rotate( new Vector3(90, 180, 0));
		houseBg.transform.position = new Vector3(2, 3.5f, 11.5f);
		houseBg.transform.localScale = new Vector3(1.3f, 1, 0.5f);
		
		// demoState is still blank here, so unless Tutorial is called, Update runs the 3-2-1-GO
		// countdown before play.
		gameState = GameState.countdown;
		
		positiveReact = new List<float>();
		negativeReact = new List<float>();
		results = new Results();
	}
	
	/// <summary>
	/// Summary of reaction times that SendBrainSkillScore fills and serializes to JSON.
	/// </summary>
	public class Results
	{
		public float avgPos;
		public float fastestPos;
		public float avgNeg;
		public int numNeg;
	}
	
	int score = 0 ;
	/// <summary>
	/// Number of man or woman hits in a row; any miss of a man or woman, or any click on another
	/// figure, resets it to 0.
	/// </summary>
	int targetStreak = 0 ;
	/// <summary>
	/// Per frame, it counts down the game timer and then takes one branch. In tutorial menu mode it
	/// only turns the coach. In play it spawns targets and advances every active target. In
	/// countdown it steps the countdown. In every other case it moves demo modes straight to play.
	/// </summary>
	void Update () 
	{
		UpdateScreen();

		EnableFullScreenButton(false);
		
		// The game timer only decreases outside demo and after the countdown. Once it reaches 0,
		// gameState is forced to blank on every frame, which makes DoGUI show the results.
		if (gameTimer > 0)
		{
			if (!demo && gameState != GameState.countdown)
				gameTimer -= Time.deltaTime;
		}
		else
		{
			gameState = GameState.blank;
		}
		
		// While a tutorial popup is shown, no targets spawn or advance; the coach is only kept at
		// a Y rotation of 210 degrees.
		if (demo && demoState == DemoState.menu)
		{
			if (coachObject.transform.localEulerAngles.y != 210)
				coachObject.transform.localEulerAngles = new Vector3(0,210,0);
		}
		else if (gameState != GameState.blank && gameState != GameState.countdown)
		{
			// Walkthrough spawns one scripted target each time addDemoTarget is set by Tutorial or
			// a popup button, instead of using the spawn timer.
			if (demo && demoState == DemoState.walkthrough)
			{
				if (addDemoTarget)
				{
					Target newTarget = new Target();
					
					// First scripted target: window 0 (Mid1) with figure type 1 and a 1 second
					// timer. Its timer is never decremented at this step, so it waits for a click.
					if (walkthroughStep == 0)
					{
						newTarget = new Target();
						newTarget.id = 0 ;
						newTarget.obj = targetObjs[newTarget.id];

						currentTargetType = 1;

						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().hitTargetTimer = 1;
						
						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().clicked = false;
						newTarget.clicked = false;
						newTarget.playedTargetHitSound = false;
						newTarget.obj.GetComponent<WindowController>().closeTimer = 0;
						
						// The Img material and the TargetState both come from the same type index,
						// so the picture always matches the figure logic.
						newTarget.obj.transform.FindChild("Img").GetComponent<Renderer>().material = targetMats[currentTargetType];
						
						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)currentTargetType;					
					
						targetList.Add(newTarget);
						addDemoTarget = false;
					}
					else
					{
						// Any later step spawns window 1 (Mid2) with type 3 and a 3 second timer.
						// Leaving this one unclicked is what advances the walkthrough.
						newTarget = new Target();
						newTarget.id = 1 ;
						newTarget.obj = targetObjs[newTarget.id];
						
						currentTargetType = 3;
						
						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().hitTargetTimer = 3;
						
						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().clicked = false;
						newTarget.clicked = false;
						newTarget.playedTargetHitSound = false;
						newTarget.obj.GetComponent<WindowController>().closeTimer = 0;
						
						newTarget.obj.transform.FindChild("Img").GetComponent<Renderer>().material = targetMats[currentTargetType];
						
						newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)currentTargetType;					
						
						targetList.Add(newTarget);
						addDemoTarget = false;
					}
				
				}
			}
			else
			{
				// Random spawning, used in the timed game and in freeplay.
				if (dynamicAddTarget < 0)
				{
					Target newTarget = new Target();

					// Redraws a window id (0 to numOfTargets-1) until it is not in targetList, so
					// two targets never share one window.
					while (newTarget.id == -1)
					{
						newTarget.id = Random.Range(0, numOfTargets);

						foreach (Target tar in targetList )
						{
							if (newTarget.id == tar.id)
							{
								newTarget.id = -1;
								break;
							}
						}
					}

					// The integer Random.Range excludes its maximum, so this yields 1, 2 or 3 and
					// never the idle material 0.
					currentTargetType = Random.Range(1,4);

					newTarget.obj = targetObjs[newTarget.id];

					GameObject target = newTarget.obj.transform.FindChild("Img").gameObject;
					target.GetComponent<Renderer>().material = targetMats[currentTargetType];

					newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)currentTargetType;

					// Each random figure stays visible for a random 1 to 1.5 seconds before its
					// window starts closing.
					newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().hitTargetTimer = Random.Range(1,1.5f);
					newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().clicked = false;
					newTarget.clicked = false;
					newTarget.playedTargetHitSound = false;
					newTarget.obj.GetComponent<WindowController>().closeTimer = 0;
					newTarget.obj.transform.FindChild("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)currentTargetType;

					targetList.Add(newTarget);

					// Restarts the spawn countdown from the current interval, which misses and
					// streaks push up or down.
					dynamicAddTarget = addTargetMultiplier;
				}
				else
				{
					dynamicAddTarget -= Time.deltaTime;
				}
			}
			
			// Drives each active target by the phase stored on its TargetController.
			for (int i = 0 ; i < targetList.Count ; i++)
			{
				switch (targetList[i].obj.transform.FindChild("Target").GetComponent<TargetController>().gameState)
				{
				// The window is opening: the animation is advanced and the figure and its hit area
				// are shown.
				case (TargetController.GameState.animateWindow):
				{
					targetList[i].obj.GetComponent<WindowController>().DoAnimation();
					
					targetList[i].playedTargetHitSound = false;
					
					targetList[i].obj.transform.FindChild("Img").gameObject.SetActive(true);
					targetList[i].obj.transform.FindChild("Target").gameObject.SetActive(true);
					
					// As soon as Img shows a material other than Target0, the target moves to
					// hitTarget and becomes clickable.
					if (targetList[i].obj.transform.FindChild("Img").GetComponent<Renderer>().material.name != "Target0")
					{
						targetList[i].obj.transform.FindChild("Target").GetComponent<TargetController>().gameState = TargetController.GameState.hitTarget;
					}

					// The reaction clock is shared and restarts on every frame any target is in
					// animateWindow, so it measures from the most recent window opening.
					lastReactSpeed = 0 ;
					
					break;
				}
				case (TargetController.GameState.animateTarget):
				{
					break;
				}
				case (TargetController.GameState.hitTarget):
				{
					// Guards the shared reaction clock so it gains deltaTime only once per frame,
					// however many targets are in hitTarget.
					if (lastReactFrame != Time.frameCount)
					{
						lastReactSpeed += Time.deltaTime;
						lastReactFrame = Time.frameCount;
					}

						
					// Screen position of the window, used as the anchor for the floating score; Y
					// counts up from the bottom of the screen.
					Vector3 objPos = Camera.main.WorldToScreenPoint(targetList[i].obj.transform.position);

					// The figure has timed out or was clicked on an earlier frame: the window goes
					// back to its idle look and the hit area is hidden.
					if (targetList[i].obj.transform.FindChild("Target").GetComponent<TargetController>().hitTargetTimer <= 0 || targetList[i].clicked)
					{
						//return to window mode
						targetList[i].obj.transform.FindChild("Img").GetComponent<Renderer>().material = targetMats[0];
						targetList[i].obj.transform.FindChild("Img").gameObject.SetActive(true);
						targetList[i].obj.transform.FindChild("Target").gameObject.SetActive(false);

						// A figure that timed out gets a close delay of 1; a clicked figure keeps
						// the 0 it was given on the click frame.
						if (!targetList[i].clicked)
						{
							targetList[i].obj.GetComponent<WindowController>().closeTimer = 1f;
						}
						else
						{
							// Plays the grandma, man or woman sound once, picking one of the two
							// man or woman clips at random.
							if (!targetList[i].playedTargetHitSound)
							{
								TargetController.TargetState currentState = targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().targetState;
								
								if (currentState == TargetController.TargetState.grandma)
								{
									MenuScreen.sndManager.PlaySound(grandmaAppear, 0.95f, 1.2f);
								}
								else if (currentState == TargetController.TargetState.man)
								{
									MenuScreen.sndManager.PlaySound(manAppear[ Random.Range(0, manAppear.Length)], 0.9f, 1.1f);
								}
								else if (currentState == TargetController.TargetState.woman)
								{
									MenuScreen.sndManager.PlaySound(womanAppear[ Random.Range(0, womanAppear.Length)], 1f, 1.2f);
								}
								
								targetList[i].playedTargetHitSound = true;
							}
						}
						
						// Scoring and removal wait until CloseWindow returns true, so this block
						// runs once for each appearance.
						if (targetList[i].obj.GetComponent<WindowController>().CloseWindow())
						{
							sndManager.PlaySound(windowClose, true);
							
							// Leaving grandma alone earns a flat 100, shown as a green floating
							// score.
							if (!targetList[i].clicked && targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.grandma)
							{
								DynamicScore newDyScore = new DynamicScore();
								
								newDyScore.rect.x = objPos.x ;
								newDyScore.rect.y = objPos.y ;
								newDyScore.timer = 1 ;
								
								score += 100;
								
								newDyScore.score = "100";
                                newDyScore.color = Color.green;

								dynamicScore.Add(newDyScore);
							}
							else if (!targetList[i].clicked && targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().targetState != TargetController.TargetState.grandma)
							{
								// Letting a man or woman escape breaks the streak, resets the
								// per-hit reward to 100 and may lengthen the spawn interval.
								targetStreak = 0 ;
								
								dynScore = 100 ;


								// The interval only grows while it stays under 2.25 seconds. With
								// the defaults, 1.25 + 1 * 1.35 = 2.6, so it is left at 1.25.
								if (addTargetMultiplier + addTargetIncrease * 1.35f < 2.25f)
								{
									addTargetMultiplier += addTargetIncrease * 1.35f;
								}
							}
							
							// Walkthrough progress: the first figure moves the step to 1. At step
							// 1, leaving the figure alone moves to step 2 with the final popup
							// (menuStep 4), and clicking it shows the retry popup (menuStep 3).
							if (demo && demoState == DemoState.walkthrough)
							{
								if (walkthroughStep == 1 && !targetList[i].clicked)
								{
									walkthroughStep++;
									menuStep = 4;
								}
								else if (walkthroughStep == 1 && targetList[i].clicked)
								{
									menuStep = 3;
								}
								else if (walkthroughStep < 1)
								{
									walkthroughStep++;
								}
							}
							
							// Removes the spray line made on the click; the name waterParent is
							// how it is found.
							Destroy(GameObject.Find("waterParent"));
							
							// In tutorial modes other than freeplay, each closed window brings
							// back the current popup.
							if (demoState != DemoState.freeplay && demoState != DemoState.blank)
								demoState = DemoState.menu;
							
							// Re-arms the window for its next appearance and removes it from
							// targetList. The next entry shifts into slot i and is skipped until
							// the next frame.
							targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().gameState = TargetController.GameState.animateWindow;
							targetList.RemoveAt(i);
							
						}
					}
					else
					{
						// The hit area registered a click on this frame: it sprays, marks the
						// target, and scores by figure type.
						if (targetList[i].obj.transform.FindChild("Target").GetComponent<TargetController>().clicked)
						{
							sndManager.PlaySound(waterSpray, true);
							
							targetList[i].clicked = true;
							
							DynamicScore newDyScore = new DynamicScore();
							newDyScore.rect.x = objPos.x ;
							newDyScore.rect.y = objPos.y ;
							newDyScore.timer = 1 ;
							
							// The shooter graphic width takes its sign from the half of the screen
							// the target is in. DoGUI draws it centred with this signed width, so
							// it points toward the target.
							if (objPos.x > screenSize.width * 0.5f)
							{
								waterShooterWidth = screenSize.width * 0.18f;
							}
							else
							{
								waterShooterWidth = -(screenSize.width * 0.18f);
							}
							
							// The spray is a two-point line from (2,0,0) to the figure's Img
							// position at z -1, placed on layer 13.
							GameObject target = new GameObject();
							target.name = "waterParent" ;
							
							target.transform.position = new Vector3(0,0,0);
							
							LineRenderer lineRenderer = target.AddComponent<LineRenderer>();

							target.gameObject.layer = 13;

							lineRenderer.SetWidth(0.1f, 0.6f);
							lineRenderer.SetVertexCount(2);
							
							lineRenderer.material = waterStream;
							
							lineRenderer.SetPosition(0, new Vector3(2, 0, 0));
							lineRenderer.SetPosition(1, new Vector3(targetList[i].obj.transform.FindChild("Img").transform.position.x, targetList[i].obj.transform.FindChild("Img").transform.position.y, -1));
							
							targetList[i].obj.GetComponent<WindowController>().closeTimer = 0f;
							
							// Clicking a man or a woman is a correct hit; its reaction time goes
							// into positiveReact.
							if (targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.man || targetList[i].obj.transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.woman)
							{
								positiveReact.Add(lastReactSpeed);
								
								targetStreak ++;
								
								// Hits 4 to 11 of a streak each add 100 to the reward before
								// scoring, so hit 4 gives 200 and hit 11 gives 900. Hits 1 to 3
								// and 12 onward score the current reward unchanged.
								if (targetStreak > 3 && targetStreak < 12)
								{
									dynScore += 100;
									
									score += dynScore;
									
									newDyScore.score = dynScore.ToString();
									
									//increase spawn speed
									
									if (addTargetMultiplier - addTargetIncrease > 0.2f)
									{
										// Shortens the spawn interval while interval minus
										// addTargetIncrease is above 0.2. With the defaults, 1.25
										// - 1 = 0.25 passes and the interval becomes 0.92, after
										// which 0.92 - 1 fails.
										addTargetMultiplier -= addTargetIncrease * 0.33f;
									}
								}
								else
								{
									score += dynScore ;
									
									newDyScore.score = dynScore.ToString();
								}
								
								newDyScore.color = Color.green;
							}
							else
							{
								// Clicking any other figure, such as grandma, is a wrong hit: its
								// time goes into negativeReact, and the streak, reward and
								// interval are handled as for a miss.
								negativeReact.Add(lastReactSpeed);
								
								targetStreak = 0 ;
								dynScore = 100 ;
								
								if (addTargetMultiplier + addTargetIncrease * 1.35f < 2.25f)
								{
									addTargetMultiplier += addTargetIncrease * 1.35f;
								}

								// Takes 1000 off the score but never lets it go below 0; the popup
								// still reads -1000.
								if (score - 1000 >= 0)
								{
									score -= 1000;
								}
								else
								{
									score = 0 ;
								}
								
								newDyScore.score = "-1000";
                                newDyScore.color = Color.red;
							}
							
							// The walkthrough shows no floating scores.
							if (demoState != DemoState.walkthrough)
							{
								dynamicScore.Add(newDyScore);
							}
						}
						
						// Freezes the timer of the first walkthrough figure so it stays open until
						// clicked.
						if (!(demo && demoState == DemoState.walkthrough && walkthroughStep == 0))
						{
							targetList[i].obj.transform.FindChild("Target").GetComponent<TargetController>().hitTargetTimer -= Time.deltaTime;
						}
						
					}
					
					break;
				}
				default:
				break;
				}
			}
		}
		else if (gameState == GameState.countdown && demoState == DemoState.blank)
		{
			// Counts down from 4. The integer part picks the digit: 3.x gives 3 % 3 == 0 (three),
			// 2.x gives 2 % 2 == 0 (two), 1.x falls through to one, values in (0,1] show GO, and
			// at 0 or below play starts.
			countdownTimer -= Time.deltaTime;

			if (countdownTimer > 1)
			{
				if ((int)countdownTimer % 3 == 0)
				{
					countDownValue = CountDownValue.three;
				}
				else if ((int)countdownTimer % 2 == 0)
				{
					countDownValue = CountDownValue.two;
				}
				else if ((int)countdownTimer % 1 == 0)
				{
					countDownValue = CountDownValue.one;
				}
			}
			else if (countdownTimer > 0)
			{
				countDownValue = CountDownValue.go;
			}
			else
			{
				Debug.Log("Game has started");
				gameState = GameState.play;
				countDownValue = CountDownValue.start;
			}
		}
		else 
		{
			// Reached in a demo mode while gameState is still countdown: the game goes straight to
			// play. countdownTimer is kept at 4 for a later real countdown.
			if (demoState != DemoState.blank)
			{
				gameState = GameState.play;
			}
			countdownTimer = 4f;
		}
	}
	
	/// <summary>
	/// A floating score label. timer starts at 1 and drives both size and alpha until it reaches 0,
	/// and rect holds only the screen anchor point.
	/// </summary>
	public class DynamicScore
	{
		public Rect rect;
		public Color color;
		public float alpha;
		public string score;
		public float timer;
	}
	
	/// <summary>
	/// Draws the countdown, the water shooter, and one of three things: the tutorial popup, the
	/// end-of-game handoff, or the HUD with floating scores.
	/// </summary>
	public override void DoGUI ()
	{
		Debug.Log("gamestate: " + gameState);
		
		if (gameState == GameState.countdown)
		{
			Rect countdownRect = new Rect(screenSize.width * 0.4f, screenSize.height * 0.35f, (screenSize.width * 0.2f), (screenSize.width * 0.2f));
			// The shared style's font size is saved and restored after use. The temporary size is
			// min(w,h) * (w/h/4), so 1920x1080 gives 1080 * 0.444, about 480.
			int fontSize = GUI.skin.GetStyle("Heading1CenterCyan").fontSize;
			GUI.skin.GetStyle("Heading1CenterCyan").fontSize = (int)(Mathf.Min(screenSize.width, screenSize.height) * (screenSize.width / screenSize.height / 4f));
			
			if (countDownValue == CountDownValue.three)
			{
				GUI.Label(countdownRect, "3", "Heading1CenterCyan");
			}
			
			if (countDownValue == CountDownValue.two)
			{
				GUI.Label(countdownRect, "2", "Heading1CenterCyan");
			}
			
			if (countDownValue == CountDownValue.one)
			{
				GUI.Label(countdownRect, "1", "Heading1CenterCyan");
			}
			
			if (countDownValue == CountDownValue.go)
			{
				GUI.Label(countdownRect, "GO", "Heading1CenterCyan");
			}
			
			GUI.skin.GetStyle("Heading1CenterCyan").fontSize = fontSize;
		}

		// Re-reads the screen size on first use or after a width change, and resets the shooter
		// width to its positive value.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0,Screen.width, Screen.height);
			waterShooterWidth = screenSize.width * 0.18f;
		}
		

		// The shooter sits centred in the bottom quarter of the screen whenever a game or demo is
		// running.
		if (demo || gameState != GameState.blank)
		GUI.DrawTexture(new Rect(screenSize.width * 0.5f - waterShooterWidth / 2, screenSize.height - screenSize.height * 0.25f, waterShooterWidth, screenSize.height * 0.25f), waterShooter);
		
		if (demo && demoState == DemoState.menu)
		{
			DoDemoPopup(menuStep);
		}
		else if (gameState == GameState.blank)
		{
			// End of the timed game: results are serialized and handed to GameTutorial_Screen.
			// This runs on every DoGUI call while gameState stays blank.
			GUI.color = new Color(0,0,0,0.8f);
			GUI.color = Color.white;
			
			SendBrainSkillScore();
			
			GetComponent<GameTutorial_Screen>().score = score;
			
			// Moves the screen to Scores unless it has already reached Finish.
			if (GetComponent<GameTutorial_Screen>().internalState != GameTutorial_Screen.InternalState.Finish)
				GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
			
			gameState = GameState.blank;
		}
		else
		{
			// HUD in the top-right quarter of the screen, hidden during the walkthrough.
			if (demoState != DemoState.walkthrough && gameState != GameState.blank)
			{
				GUI.color = new Color(0,0,0,0.6f);
				GUI.Box(new Rect(screenSize.width - screenSize.width * 0.25f, 0, screenSize.width * 0.25f, screenSize.height * 0.05f), string.Empty, "BoxCenterWhite");
				GUI.color = Color.white;
				
				if (demo && demoState == DemoState.freeplay)
				{
					// Freeplay has no time limit, so a placeholder time is shown.
					GUI.Label(new Rect(screenSize.width - screenSize.width * 0.245f, screenSize.height * 0.005f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("TIME:  --.-")).x , GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("TIME:  --.-")).y), "TIME:  --.-" , "MainLabelLeftWhite");
				}
				else
				{
					// The label is sized from the one-decimal text but draws the whole seconds, so
					// the rect is always wide enough; for example "TIME: 59.3" sizes a label that
					// shows "TIME: 59".
					GUI.Label(new Rect(screenSize.width - screenSize.width * 0.245f, screenSize.height * 0.005f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("TIME: " + gameTimer.ToString("F1"))).x , GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("TIME: " + gameTimer.ToString("F1"))).y), "TIME: " + ((int)gameTimer).ToString() , "MainLabelLeftWhite");
				}
				
				GUI.Label(new Rect(screenSize.width - screenSize.width * 0.14f, screenSize.height * 0.005f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("SCORE: " + score.ToString())).x , GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("SCORE: " + score.ToString())).y), "SCORE: " + score.ToString(), "MainLabelLeftWhite");
				
				if (demo && demoState == DemoState.freeplay)
				{
					// Leaves freeplay and returns to the final tutorial popup, closing any open
					// windows first.
					if (DoButton(new Rect(screenSize.width * 0.8f, screenSize.height * 0.92f, screenSize.width * 0.1f, screenSize.height * 0.1f), toggleUp, "BackPanelCyan"))
					{
						demoState = DemoState.menu;
						
						if (targetList != null)
						{
							for (int i = 0 ; i < targetList.Count ; i ++)
							{
								// Marking targets clicked stops them from counting as misses or
								// grandma bonuses when Update processes them later.
								targetList[i].clicked = true;
								targetList[i].obj.GetComponent<WindowController>().closeTimer = 1;
								targetList[i].obj.GetComponent<WindowController>().CloseWindow();
							}
						}
						
						menuStep = 4;
					}
				}
			}
			
			// Draws each floating score, growing and fading with its timer. At width 1000 and
			// timer 1 the font is 100, and at timer 0.5 it is 50 at half alpha.
			for (int i = 0 ; i < dynamicScore.Count ; i ++)
			{
				int fontSize = GUI.skin.GetStyle("MainLabelLeftWhite").fontSize;
				
				GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = (int)(screenSize.width * 0.1f * (dynamicScore[i].timer));
				dynamicScore[i].alpha = dynamicScore[i].timer;
				GUI.color = new Color (dynamicScore[i].color.r, dynamicScore[i].color.g, dynamicScore[i].color.b, dynamicScore[i].alpha);
				
				// The screen Y is flipped with height - y because GUI coordinates count from the
				// top and WorldToScreenPoint counts from the bottom.
				GUI.Label(new Rect(dynamicScore[i].rect.x - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[i].score)).x * 0.25f, screenSize.height - dynamicScore[i].rect.y - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[i].score)).y * 0.5f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[i].score)).x , GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[i].score)).y), dynamicScore[i].score, "MainLabelLeftWhite");
				
				GUI.color = Color.white;
				
				GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = fontSize;
				
				// An expired entry is removed, and the entry after it shifts into slot i and is
				// skipped on this pass. The others lose 0.35 per second, so one lasts about 2.9
				// seconds.
				if (dynamicScore[i].timer <= 0)
				{
					dynamicScore.Remove(dynamicScore[i]);
				}
				else
				{
					dynamicScore[i].timer -= Time.deltaTime * 0.35f;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the Results summary from the recorded reaction times, logs it, and stores its JSON on
	/// GameTutorial_Screen. The averages are 0 when their list is empty.
	/// </summary>
	void SendBrainSkillScore()
	{
		string resultJsonData = string.Empty;
		
		results.avgPos = 0;
		if (positiveReact.Count > 0)
		{
			foreach (float react in positiveReact)
			{
				results.avgPos += react ;
			}
			results.avgPos = results.avgPos / positiveReact.Count ;
		}
		
		results.avgNeg = 0;
		if (negativeReact != null)
		{
			foreach (float react in negativeReact)
			{
				results.avgNeg += react ;
			}
			
			if (negativeReact.Count > 0)
			{
				results.avgNeg = results.avgNeg / negativeReact.Count ;
			}
		}
		
		// For example, positive times [0.5, 0.3, 0.7] give an average of 0.5 and a fastest time of
		// 0.3.
		if (positiveReact.Count > 0)
		{
			results.fastestPos = positiveReact[0];
			
			foreach (float react in positiveReact)
			{
				if (react < results.fastestPos)
				{
					results.fastestPos = react;
				}
			}
		}
		else
		{
			// With no correct hits, the fastest time is reported as 2.
			results.fastestPos = 2;
		}
		
		results.numNeg = negativeReact.Count;
		
		// LitJson serializes the public fields of Results: avgPos, fastestPos, avgNeg and numNeg.
		resultJsonData = LitJson.JsonMapper.ToJson(results); 
		
		
		Debug.Log("RESULTS: average positive = " + results.avgPos + " average negative = " + results.avgNeg + " fastest positive = " + results.fastestPos + " negative count " + results.numNeg + " JSON: " + resultJsonData);
		
		GetComponent<GameTutorial_Screen>().jsonData = resultJsonData ;
	}
	
	/// <summary>
	/// The parameter shadows the field, so this.score is needed to reach the running total.
	/// </summary>
	void AddToScore(int score)
	{
		this.score += score ;
	}
	
	enum CountDownValue
	{
		three,
		two,
		one,
		go,
		start
	}
	
	/// <summary>
	/// Destroys the window roots and the scene objects found by name, including any spray line, and
	/// then disables this component until Enable is called.
	/// </summary>
	public void CleanUp()
	{
		foreach(GameObject target in targetObjs)
		{
			Destroy(target);
		}
		
		Destroy(GameObject.Find("House"));
		Destroy(GameObject.Find("House Background"));
		
		if (GameObject.Find("waterParent") != null)
		{
			Destroy(GameObject.Find("waterParent"));
		}
		enabled = false;
	}
	
	/// <summary>
	/// Builds twelve windows, six at y 4.3 and then six at y 1.8, with columns from x -4.175 to
	/// 7.55. Each root gets children named Window, Target and Img, the exact names Update and
	/// CleanUp look up.
	/// </summary>
	void InitWindows()
	{
		//MID 1
		{
			// The root carries the WindowController that Update calls for opening and closing
			// animations.
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-4.175f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			// The window graphic, placed just behind (z 0.1) and to the right of the root.
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(-3.9f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "Mid1" ;
			
			// The clickable hit area. It holds the TargetController whose phase, timer, clicked
			// flag and figure type Update reads, and it starts inactive until a figure appears.
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			// Resetting the local rotation after parenting discards the earlier Rotate, so the
			// final orientation is only this 90 degree turn about X.
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			// The figure picture, 0.25 below the hit area. Its material is swapped between Target0
			// and the figure types.
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			// Adding in this order makes Mid1 to Mid6 ids 0 to 5 and bot1 to bot6 ids 6 to 11.
			targetObjs.Add(parent);
		}
		//MID 2
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-2.1f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(-1.775f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "Mid2" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}

		//MID 3
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-0.125f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(0.2f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "Mid3" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//MID 4
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(3.48f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(3.825f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "Mid4" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			// This window offsets its hit area and picture by 0.65 rather than 0.6421.
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.65f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.65f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//MID 5
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(5.45f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(5.8f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "Mid5" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//MID 6
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(7.55f, 4.3f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(7.9f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "mid6" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}

		//BOT 1
		{
			// Bottom row: the same layout as the middle row at y 1.8.
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-4.175f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(-3.9f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot1" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//BOT 2
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-2.1f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(-1.775f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot2" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		
		//BOT 3
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(-0.125f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(0.2f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot3" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//BOT 4
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(3.48f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(3.825f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot4" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.64f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.64f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//BOT 5
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(5.45f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(5.8f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot5" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.6421f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
		//BOT 6
		{
			GameObject parent = new GameObject();
			parent.transform.position = new Vector3(7.55f, 1.8f, 0);
			parent.AddComponent<WindowController>();
			
			GameObject respawnArea = Instantiate(tallWindowObj, new Vector3(7.9f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
			respawnArea.name = "Window";
			
			parent.name = "bot6" ;
			
			GameObject targetArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
			targetArea.AddComponent<TargetController>();
			targetArea.GetComponent<Renderer>().material = targetMats[0];
			targetArea.transform.Rotate( new Vector3(90, 180, 0));
			targetArea.SetActive(false);
			targetArea.transform.position = new Vector3(respawnArea.transform.position.x - 0.65f, respawnArea.transform.position.y, respawnArea.transform.position.z);
			targetArea.transform.localScale = new Vector3(0.15f, 0.075f, 0.18f);
			targetArea.transform.parent = parent.transform;
			targetArea.name = "Target";
			
			targetArea.transform.localRotation = Quaternion.identity;
			targetArea.transform.Rotate(90, 0, 0);
			
			GameObject target = Instantiate(targetObj, new Vector3(respawnArea.transform.position.x - 0.65f, respawnArea.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
			
			target.name = "Img";
			target.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
			target.transform.parent = parent.transform;
			target.SetActive(true);
			
			target.transform.localRotation = Quaternion.identity;
			target.transform.Rotate(90, 0, 0);
			
			respawnArea.transform.parent = parent.transform;
			targetObjs.Add(parent);
		}
	}
	
	/// <summary>
	/// The shared reaction clock, restarted when a window opens and recorded into positiveReact or
	/// negativeReact on a click.
	/// </summary>
	float lastReactSpeed = 0f;
	/// <summary>
	/// Starts at -1 so the first hitTarget frame always counts.
	/// </summary>
	int lastReactFrame = -1;
	List<float> positiveReact;
	List<float> negativeReact;
	Results results;

	///////////////////////////////
	
	void DoDemoPopup(int step)
	{
		// Shows the tutorial popup for the given menuStep; pressing a popup's button changes the
		// state so the next one appears or play resumes.
		string text = string.Empty;
		string button = string.Empty;
		
		text = "touch";
		button = "Tap";
		
		switch (step)
		{
		// Intro popup: its button moves to step 1.
		case 0:
			
			if (DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.50f, screenSize.width * 0.2f, screenSize.height * 0.25f),screenSize.height * 0.55f, "Water Fight uses " + text + " to play, \n\n " + button + " Here to see the tutorial.", false, false))
			{
				menuStep ++;
				dynamicScore.Clear();
			}
			
			break;
			
		case 1:
			
			// Explains the figures and starts the walkthrough: addDemoTarget spawns the first
			// scripted figure.
			if (DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.50f, screenSize.width * 0.2f, screenSize.height * 0.25f), screenSize.height * 0.55f, "A man or a woman will open a window in the house. When you spot them, click on them to squirt them with water. \n\n " + button + " Here to continue.", false, false))
			{
				menuStep ++;
				addDemoTarget = true;
				demoState = DemoState.walkthrough;
				dynamicScore.Clear();
			}
			
			break;
			
		case 2:
			
			// Spawns the second scripted figure. menuStep is left unchanged here, because the
			// close logic in Update sets it to 3 or 4.
			if (DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.50f, screenSize.width * 0.2f, screenSize.height * 0.25f), screenSize.height * 0.55f, "Nice work! Now you’ll see a Grandma in the window, be careful not to shoot her as you don’t receive any points. \n\n " + button + " Here to continue.", false, false))
			{
				demoState = DemoState.walkthrough;
				addDemoTarget = true;
				dynamicScore.Clear();
			}
			
			break;
			
		case 3:
			
			// Retry after the second figure was clicked; it spawns that figure again at the same
			// walkthroughStep.
			if (DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.50f, screenSize.width * 0.2f, screenSize.height * 0.25f), screenSize.height * 0.55f, "Remember to not shoot Grandma as you don't receive any points. \n\n " + button + " Here to continue.", false, false))
			{
				demoState = DemoState.walkthrough;
				addDemoTarget = true;
				dynamicScore.Clear();
			}
			
			break;
			
		case 4:
			
			// Final popup; its two buttons are only drawn while MCP.coachIsUp is true.
			DoCoachPopupNoButton(new Rect(screenSize.width * 0.425f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.height * 0.15f), screenSize.height * 0.55f, "Great! You’re now ready to play Water Fight. Remember shoot the figures in the window but don’t shoot Grandma! \n\n" + button + " Practice to try again.\n", false, false);
			
			if (MCP.coachIsUp)
			{
				if (DoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.325f + GUI.skin.GetStyle("MainLabelLeft").CalcHeight(
					new GUIContent("Great! You’re now ready to play Water Fight. Remember shoot the figures in the window but don’t shoot Grandma! \n\n" + button + " Practice to try again.\n"), screenSize.width * 0.2f),
				                              screenSize.width * 0.1f, screenSize.height * 0.05f), "Practice", "MainButton"))
				{
					// Practice enters untimed freeplay with a fresh score, streak and reward; the
					// reaction lists keep their entries.
					demoState = DemoState.freeplay;
					dynamicScore.Clear();
					
					score = 0 ;
					targetStreak = 0 ;
					dynScore = 100;
				}
				
				if (DoButton(new Rect(screenSize.width * 0.575f, screenSize.height * 0.325f + GUI.skin.GetStyle("MainLabelLeft").CalcHeight(
					new GUIContent("Great! You’re now ready to play Water Fight. Remember shoot the figures in the window but don’t shoot Grandma! \n\n" + button + " Practice to try again.\n"), screenSize.width * 0.2f),
				                              screenSize.width * 0.1f, screenSize.height * 0.05f), "Play", "MainButton"))
				{
					// Play leaves demo mode, clears all recorded results and restarts the 4-second
					// countdown, which Update runs because demoState is blank again.
					demoState = DemoState.blank;
					demo = false;
					positiveReact.Clear();
					negativeReact.Clear();
					dynamicScore.Clear();
					
					score = 0 ;
					targetStreak = 0 ;
					dynScore = 100;
					
					gameState = GameState.countdown;
					countdownTimer = 4;
				}
			}
			
			break;
		}
	}

	///////////////////////////////

	int dynScore = 100;
	
	/// <summary>
	/// Seconds of play in the timed game; the game ends when this reaches 0.
	/// </summary>
	float gameTimer = 60;
	/// <summary>
	/// Start value of the countdown; 4 gives roughly one second each for 3, 2, 1 and GO.
	/// </summary>
	float countdownTimer = 4;
	
	/// <summary>
	/// Step size for spawn interval changes: misses and wrong clicks add 1.35 times it, and streak
	/// hits subtract 0.33 times it.
	/// </summary>
	[SerializeField]
	float addTargetIncrease = 1;
	/// <summary>
	/// Current seconds between random spawns, kept under 2.25 when it grows.
	/// </summary>
	float addTargetMultiplier = 1.25f;
	
	/// <summary>
	/// One-shot flag for the next scripted walkthrough spawn, cleared once the target is added.
	/// </summary>
	bool addDemoTarget = true;
	
	CountDownValue countDownValue = CountDownValue.start;
	
	Rect screenSize;
	
	Texture waterShooter;
	Texture toggleUp;

	/// <summary>
	/// Signed width of the shooter graphic; its sign is set on each click from the target's screen
	/// side.
	/// </summary>
	float waterShooterWidth;
	
	Material waterStream;
	
	/// <summary>
	/// Floating score labels added by Update and drawn and expired by DoGUI.
	/// </summary>
	List<DynamicScore> dynamicScore;
}
