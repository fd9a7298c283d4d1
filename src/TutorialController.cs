/*
 * Builds a house front of twelve windows and runs a click-the-figure game on it that squirts water
 * at the clicked window. Start loads the sounds, prefabs and materials, builds the scene and fills
 * targetObjs through InitWindows. Update steps gameState through selectTarget, animateWindow,
 * animateTarget and hitTarget, but only while demoState is walkthrough or freeplay. DoGUI draws
 * the demo panel, the mode buttons, the score and fading score popups that hitTarget queues in
 * dynamicScore. Window groups are reached by index in targetObjs and their children by the names
 * "Target" and "Img", so those names must match what InitWindows creates. CleanUp destroys the
 * objects that Start and the click handling create.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialController : MenuScreen {

	/// <summary>
	/// Window groups appended by InitWindows in order: indices 0 to 5 are the upper row from left
	/// to right and 6 to 11 the lower row. currentTarget indexes into this list. Start replaces it
	/// with a new list, so any list assigned in the Inspector is discarded.
	/// </summary>
	public List<GameObject> targetObjs;

	/// <summary>
	/// Window frame prefab, instantiated once per group as the child named "Window".
	/// </summary>
	GameObject tallWindowObj;

	GameObject houseBg;

	Material houseBgMat;
	Material background;
	/// <summary>
	/// Shared by both house-side quads; the right side shows it mirrored through a negative x
	/// scale.
	/// </summary>
	Material  houseHalf;

	/// <summary>
	/// Prefab instantiated once per group as the child named "Img", which shows the figure in the
	/// window.
	/// </summary>
	GameObject targetObj;

	/// <summary>
	/// Materials Target0 to Target3, indexed by target type. Index 0 is put back on the Img when a
	/// target leaves, and freeplay only draws types 1 to 3.
	/// </summary>
	Material[] targetMats;

	/// <summary>
	/// Copied from targetObjs.Count after InitWindows, which gives 12. It is the exclusive upper
	/// bound of the random window pick.
	/// </summary>
	int numOfTargets;

	/// <summary>
	/// Cleared when a window finishes opening and set on clicked targets while the window closes.
	/// </summary>
	bool playedTargetHitSound = false;
	
	/// <summary>
	/// Phases of one target cycle, in the order Update moves through them before returning to
	/// selectTarget.
	/// </summary>
	public enum GameState{
		selectTarget,
		animateWindow,
		animateTarget,
		hitTarget,
		blank
	}
	
	/// <summary>
	/// menu and tripFreeplay hold the target cycle while DoGUI shows buttons. walkthrough runs two
	/// scripted targets and freeplay runs random ones.
	/// </summary>
	public enum DemoState{
		blank,
		menu,
		walkthrough,
		tripFreeplay,
		freeplay
	}
	
	
	
	
	AudioClip windowClose;
	AudioClip waterSpray;
	
	AudioClip[] manAppear;
	
	AudioClip[] womanAppear;
	
	AudioClip grandmaAppear;
	
	/// <summary>
	/// Seconds until the next target is chosen. It starts at 0.25 to 1 s and is reset to 1 to 3 s
	/// while each target leaves.
	/// </summary>
	float selectTargetTimer = 0;
	/// <summary>
	/// Time left for the visible target. It only counts down in freeplay (full speed) and in
	/// walkthrough step 1 (35% speed). In walkthrough step 0 the target therefore stays until it is
	/// clicked.
	/// </summary>
	float hitTargetTimer = 0;
	
	/// <summary>
	/// Latched true on the first frame the visible target's TargetController reports clicked. From
	/// then on it decides the scoring and how the window closes for the rest of the cycle.
	/// </summary>
	bool targetClicked = false;
	
	GameObject singleTarget = null;
	/// <summary>
	/// Index into targetObjs of the window in use this cycle.
	/// </summary>
	int currentTarget;
	/// <summary>
	/// Index into targetMats, also cast to TargetController.TargetState for the Target child.
	/// </summary>
	int currentTargetType;
	
	GameState gameState;
	
	/// <summary>
	/// Starts blank, where Update skips all game logic. This class only moves it on from menu or
	/// tripFreeplay, and the field is public so other code can set it.
	/// </summary>
	public DemoState demoState = DemoState.blank;
	
	/// <summary>
	/// Goes from 0 to 1 after the first walkthrough target closes, and from 1 to 2 only when the
	/// step-1 target closes unclicked. Reaching 2 switches demoState to tripFreeplay.
	/// </summary>
	int walkthroughStep = 0;
	
	/// <summary>
	/// Zeroed when a target is chosen and increased by frame time while that target's timer is
	/// being drained.
	/// </summary>
	float lastReactSpeed = 0f;
	
	int score = 0;
	
	/// <summary>
	/// Count of consecutive good outcomes. Past 3, each one scores 50 more than the base 100.
	/// </summary>
	int targetStreak = 0;
	
	/// <summary>
	/// Zeroed just before animateTarget, so the figure appears on the first frame of that state.
	/// </summary>
	float targetPopTimer = 0;
	
	/// <summary>
	/// Cached screen size, used by DoGUI to notice a width change.
	/// </summary>
	Rect screenSize;
	
	Texture waterShooter;
	Material waterStream;
	
	/// <summary>
	/// Panel area, in screen pixels, that DoGUI draws inside through GUI.BeginGroup.
	/// </summary>
	Rect demoRect;
	
	
	/// <summary>
	/// One floating score popup. Only rect.x and rect.y are set, and the size comes from CalcSize
	/// at draw time. timer runs down from 1 and drives both the font size and the alpha.
	/// </summary>
	public class DynamicScore{
		
		public Rect rect;
		public Color color;
		
		public float alpha;
		public string score;
		
		public float timer;
	}
	
	List<DynamicScore> dynamicScore;
	
	/// <summary>
	/// Setting enabled lets Unity resume calling Update on this component.
	/// </summary>
	public void Enable()
	{
		enabled = true;
	}
		
	// Use this for initialization
	public void Start () {
		
		Init ();
	
		// Resources.Load gives null for a missing path, and the as-cast gives null on a type
		// mismatch, so a bad path leaves the field null rather than throwing.
		windowClose 		= Resources.Load("Audio/GamesShared/WindowClose") as AudioClip;
		waterSpray 			= Resources.Load("Audio/GamesShared/WaterSquirt1") as AudioClip;
		
		manAppear = new AudioClip[2];
		
		womanAppear = new AudioClip[2];
		
		womanAppear[0] 		= Resources.Load("Audio/GamesShared/AppearWoman1") as AudioClip;
		womanAppear[1] 		= Resources.Load("Audio/GamesShared/AppearWoman2") as AudioClip;
	
		manAppear[0] 		= Resources.Load("Audio/GamesShared/AppearMan1") as AudioClip;
		manAppear[1] 		= Resources.Load("Audio/GamesShared/AppearMan2") as AudioClip;
		
		grandmaAppear 		= Resources.Load("Audio/GamesShared/AppearGrandma") as AudioClip;
		
		// Both prefabs must be loaded before InitWindows, which instantiates them for every window
		// group.
		tallWindowObj 		= Resources.Load("Wet Neighbour/tallWindow2") as GameObject;
		targetObj = Resources.Load("Wet Neighbour/Target") as GameObject;
		
		waterShooter = Resources.Load("Wet Neighbour/shooter") as Texture;
		
		houseBgMat = Resources.Load("Wet Neighbour/HouseMatBG") as Material;
		waterStream = Resources.Load("Wet Neighbour/waterStream") as Material;
		houseHalf = Resources.Load("Wet Neighbour/HouseMatHalf") as Material;
		background = Resources.Load("Wet Neighbour/Background") as Material;
		
		
		
		// Must be filled before InitWindows, which puts targetMats[0] on every Target quad.
		targetMats = new Material[4];
		for(int i = 0; i < 4; i++)
		{
			targetMats[i] = Resources.Load("Wet Neighbour/Target"+i) as Material;
		}
	
		targetObjs = new List<GameObject>();
		InitWindows();
		
		// Taken after InitWindows so it reflects the twelve groups just built.
		numOfTargets = targetObjs.Count;	
		
		dynamicScore = new List<DynamicScore>();
		
		// Camera x of 2 is the midpoint of the two house halves below: (-2.11 + 6.125) / 2 =
		// 2.0075.
		Camera.main.transform.localPosition = new Vector3(2, 4, -10);
		
		GameObject houseLeft = GameObject.CreatePrimitive(PrimitiveType.Quad);
		// The names given to the scene quads are how CleanUp finds them again, so renaming one
		// here needs the same change there.
		houseLeft.name = "House Left";
		
		houseLeft.GetComponent<Renderer>().material = houseHalf;
		houseLeft.transform.Rotate(new Vector3(90, 180, 0));
		
		houseLeft.transform.position = new Vector3(-2.11f, 4.25f, 10);
		
		houseLeft.transform.localScale = new Vector3(0.825f, 1, 0.85f);
		
		GameObject houseRight = GameObject.CreatePrimitive(PrimitiveType.Quad);
		houseRight.name = "House Right";
		houseRight.GetComponent<Renderer>().material = houseHalf;
		
		houseRight.transform.Rotate(new Vector3(90, 180, 0));
		
		houseRight.transform.position = new Vector3(6.125f, 4.25f, 10);
		
		// Negative x scale mirrors the shared half-house material for the right side.
		houseRight.transform.localScale = new Vector3(-0.825f, 1, 0.85f);
		
	
		
		// Depth order from the camera at z -10: house halves at z 10, background at 11, house
		// background at 12, each drawn behind the one before.
		GameObject bg = GameObject.CreatePrimitive(PrimitiveType.Quad);
		bg.name = "Background";
		bg.GetComponent<Renderer>().material = background;
		bg.transform.Rotate(new Vector3 (90, 180, 0));
		bg.transform.position = new Vector3(2, 4, 11);
		
		bg.transform.localScale = new Vector3(1.9f, 1, 1);
		
		houseBg = GameObject.CreatePrimitive(PrimitiveType.Quad);
		houseBg.name = "House Background";
		houseBg.GetComponent<Renderer>().material = houseBgMat;
		houseBg.transform.Rotate(new Vector3 (90, 180, 0));
		houseBg.transform.position = new Vector3(2, 4, 12);
		
		houseBg.transform.localScale = new Vector3(1.9f, 1, 1);
		
		gameState = GameState.selectTarget;
		// First target appears after a short random wait of 0.25 to 1 s.
		selectTargetTimer = Random.Range(0.25f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		
		// Runs every frame, even in the blank state.
		UpdateScreen();
		
		if(demoState == DemoState.blank)
			return;
		
		// In these two states the cycle is frozen where it was, and DoGUI shows buttons instead.
		if(demoState == DemoState.menu || demoState == DemoState.tripFreeplay)
		{
		}
		
		else
		{
			switch(gameState)
			{
			case GameState.selectTarget:
				
				if(selectTargetTimer <= 0)
				{
					// Walkthrough always uses window index 5, the sixth window of the upper row.
					if(demoState == DemoState.walkthrough)
					{
						
						
						// Step 0 sets a one-second timer, but that timer is not drained in step 0,
						// so this target waits for a click.
						if(walkthroughStep == 0)
						{
							currentTarget = 5;
							currentTargetType = 1;
							hitTargetTimer = 1;
						}
						
						else if(walkthroughStep == 1)
						{
							// Step 1 reuses the same window with type 3. Its one-second timer
							// drains at 35%, so it lasts about 1 / 0.35 ≈ 2.86 s.
							currentTarget = 5;
							
							currentTargetType = 3;
							hitTargetTimer = 1;
						}
					}
					else if(demoState == DemoState.freeplay)
					{
						// The int Random.Range excludes its upper bound, giving windows 0 to 11
						// and types 1 to 3. The float version gives a timer of 1 to 2 s.
						currentTarget = Random.Range(0, numOfTargets);
						currentTargetType = Random.Range(1, 4);
						hitTargetTimer = Random.Range(1f, 2f);
						
						
					}
					
					// Material and state are set while Img and Target are still inactive. The cast
					// expects TargetState numbering to line up with the targetMats indices.
					targetObjs[currentTarget].transform.FindChild ("Img").GetComponent<Renderer>().material = targetMats[currentTargetType];
					targetObjs[currentTarget].transform.FindChild ("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)currentTargetType;
					// Per-cycle flags are reset here, before the window opens.
					targetClicked = false;
					lastReactSpeed = 0;
					gameState = GameState.animateWindow;
				}
				
				else
				{
					
					selectTargetTimer -= Time.deltaTime;
					
				}
				
				break;
				
			case GameState.animateWindow:
				
				// DoAnimation is polled every frame until it reports the opening is finished.
				if(targetObjs[currentTarget].GetComponent<WindowController>().DoAnimation())
				{
					playedTargetHitSound = false;

					targetPopTimer = 0;
					gameState = GameState.animateTarget;
				}
				
			break;
			
			
			case GameState.animateTarget:
				
				// Always true here, because targetPopTimer was just zeroed when the window
				// finished opening.
				if(targetPopTimer <= 0)
				{
				
				targetObjs[currentTarget].transform.FindChild ("Img").gameObject.SetActive(true);
				
				targetObjs[currentTarget].transform.FindChild("Target").gameObject.SetActive(true);
				
				gameState = GameState.hitTarget;
				
				// Appearance sound follows the state set at selection. man and woman pick one of
				// their two clips at random.
				TargetController.TargetState target = targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState;
				if(target == TargetController.TargetState.grandma)
					sndManager.PlayOneShotSound(grandmaAppear, 0.95f, 1.2f);
				else if(target == TargetController.TargetState.man)
					sndManager.PlayOneShotSound(manAppear[Random.Range(0, manAppear.Length)], 0.9f, 1.1f);
				else if(target == TargetController.TargetState.woman)
					sndManager.PlayOneShotSound(womanAppear[Random.Range(0, womanAppear.Length)], 1f, 1.2f);
				
				// Restarts the 0.5 s count that ClickTarget measures from the moment the figure
				// appears.
				clickTimer = 0;
				}
				
				break;
			
			
			case GameState.hitTarget:
				
				// Popup position is the window group's origin projected through the camera named
				// "DemoCamera", looked up by name every frame.
				GameObject tempDS = GameObject.Find("DemoCamera");
				Vector3 screenPos = tempDS.GetComponent<Camera>().WorldToScreenPoint(targetObjs[currentTarget].transform.position);
				
				// Exit branch. It repeats every frame until CloseWindow reports true, so the steps
				// before that call run again on each of those frames.
				if(hitTargetTimer <= 0 || targetClicked)
				{
					// Mixing an int and a float picks the float overload, so the wait is 1 to 3 s.
					selectTargetTimer = Random.Range(1, 3f);
						
					targetObjs[currentTarget].transform.FindChild ("Img").GetComponent<Renderer>().material = targetMats[0];
					targetObjs[currentTarget].transform.FindChild("Target").GetComponent<TargetController>().clicked = false;
					targetObjs[currentTarget].transform.FindChild ("Img").gameObject.SetActive(false);
					targetObjs[currentTarget].transform.FindChild("Target").gameObject.SetActive(false);
					
					
					// closeTimer is set to 1 only when the target timed out. A clicked target had
					// it set to 0 at the moment of the click.
					if(!targetClicked)
						targetObjs[currentTarget].GetComponent<WindowController>().closeTimer = 1;
					else if(!playedTargetHitSound)
					{
						
						playedTargetHitSound = true;
						
					}
					
					
					// Scoring, cleanup and the move back to selectTarget wait until the window
					// reports it has closed.
					if(targetObjs[currentTarget].GetComponent<WindowController>().CloseWindow())
					{
												
						sndManager.PlayOneShotSound(windowClose, true);
						
						// Leaving a grandma unclicked counts as a success. It extends the streak
						// and scores like a hit.
						if(!targetClicked && targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.grandma)
						{
							DynamicScore temp = new DynamicScore();
							temp.rect.x = screenPos.x;
							temp.rect.y = screenPos.y;
							temp.timer = 1;
							
							targetStreak++;
							
							
							
							// Worked example: streaks 1 to 3 score 100, streak 4 scores 100 + 1 ×
							// 50 = 150, streak 5 scores 200 and streak 6 scores 250.
							if(targetStreak > 3)
							{
								score+= 100+((targetStreak - 3)*50);
								temp.score = (100+((targetStreak - 3)*50)).ToString();
							}
							
							else
							{
								score += 100;
								temp.score = "100";
							}
							
							temp.color = Color.green;
							
							dynamicScore.Add(temp);
						}
						
						else if(!targetClicked && targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState != TargetController.TargetState.grandma)
							targetStreak = 0;
					
						
						// Removes the water stream made on click. Find returns only the first
						// active object with that name.
						Destroy(GameObject.Find("waterParent"));
							// Step 0 advances whatever happened. Step 1 advances only when its
							// target closed unclicked, so clicking it repeats step 1.
							if(demoState == DemoState.walkthrough)
							{
								if(walkthroughStep == 1 && !targetClicked)
									walkthroughStep++;
							
								else if(walkthroughStep < 1)
								{
									walkthroughStep++;
								}
							}
							
							// Reaching step 2 leaves the walkthrough. tripFreeplay freezes this
							// cycle, and DoGUI then offers Practice and Play.
							if(demoState == DemoState.walkthrough && walkthroughStep == 2)
								demoState = DemoState.tripFreeplay;
							
							
							
							gameState = GameState.selectTarget;
					}
				}
				
				else
				{
					
					// The component is checked before its clicked flag is read.
					if(targetObjs[currentTarget].transform.FindChild(("Target")).GetComponent<TargetController>() != null)
					{
					
					if(targetObjs[currentTarget].transform.FindChild(("Target")).GetComponent<TargetController>().clicked)
					{ 	
						sndManager.PlayOneShotSound(waterSpray, true);
						
						// Latched here, so next frame takes the exit branch above.
						targetClicked = true;
						
						DynamicScore temp = new DynamicScore();
						temp.rect.x = screenPos.x;
						temp.rect.y = screenPos.y;
						temp.timer = 1;
						
						// One stream object per click, named so the close step and CleanUp can
						// find it by name.
						GameObject waterParent = new GameObject();
						waterParent.name = "waterParent";
                    	waterParent.transform.position = new Vector3(0, 0, 0);
                       
						LineRenderer l = waterParent.AddComponent<LineRenderer>();
						
						waterParent.gameObject.layer = 13;
						
						// Line narrows from 0.6 at the target end to 0.1 at the shooter end.
						l.SetWidth(0.1f, 0.6f);
						l.SetVertexCount(2);
						
						
						l.material = waterStream;
						
						
						// Starts at x 2, the camera's x, and ends at the Img's x and y with z
						// flattened to 0.
						l.SetPosition(0, new Vector3(2, 0, 0));
						
						l.SetPosition(1, new Vector3((targetObjs[currentTarget].transform.FindChild("Img")).transform.position.x, (targetObjs[currentTarget].transform.FindChild("Img")).transform.position.y, 0));
						
						// A clicked target sets closeTimer to 0 instead of the 1 used for
						// timeouts.
						targetObjs[currentTarget].GetComponent<WindowController>().closeTimer = 0;
						
						// Clicking a man or woman is a hit, scored with the same streak formula as
						// an unclicked grandma.
						if(targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.man || targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.woman)
						{
							
							
							targetStreak++;
							
							
							
							if(targetStreak > 3)
							{
								score+= 100+((targetStreak - 3)*50);
								temp.score = (100+((targetStreak - 3)*50)).ToString();
							}
							
							else
							{
								score += 100;
								temp.score = "100";
							}
							
							temp.color = Color.green;
						}
						
						else
						{
							
							
							
							// Clicking any other state resets the streak and takes 1000 points, so
							// score can go negative.
							targetStreak = 0;
							
							
							score-= 1000;
							
							temp.score = "-1000";
							
							temp.color = Color.red;
						}
						
						dynamicScore.Add(temp);
						
					}
					
					}
					
					// Timer drains at full speed in freeplay and at 35% in walkthrough step 1. In
					// walkthrough step 0 it does not drain at all.
					if(demoState == DemoState.freeplay)
					{
						
						
						
						hitTargetTimer -= Time.deltaTime;
						lastReactSpeed+= Time.deltaTime;
					}
					
					else if(demoState == DemoState.walkthrough && walkthroughStep == 1)
					{
						hitTargetTimer -= (Time.deltaTime*0.35f);
						lastReactSpeed+= Time.deltaTime;
					}
				}
				
				
				
				
				
				
				
				break;
			}
			
		}
		
		

	}
	
	
	
	
	
	/// <summary>
	/// Draws the demo panel and its controls, and advances the popup timers on each call.
	/// </summary>
	public override void DoGUI()
	{
		
		// Recomputed on the first call, when the cached width is 0, or when the width changes; a
		// height-only change keeps the old rect. Example at 1920×1080: x ≈ 774.3, y = 162, width ≈
		// 1024.0, height = 648.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0, Screen.width, Screen.height);
			demoRect = new Rect(Screen.width*0.4033f, Screen.height*0.15f, Screen.width*0.53335f, Screen.height*0.6f);
		}
		
		// Every rect until EndGroup is relative to demoRect's top-left corner and clipped to it.
		GUI.BeginGroup(demoRect);
		// Shooter is centred at the bottom: 8% of the panel width wide and 10% of its height tall.
		// With a 1024×648 panel that is 81.92 wide at x = 512 − 40.96 = 471.04 and y = 648 − 64.8
		// = 583.2.
		GUI.DrawTexture(new Rect(demoRect.width*0.5f - (demoRect.width*0.08f)/2, demoRect.height - (demoRect.height*0.1f), demoRect.width*0.08f, demoRect.height*0.1f), waterShooter);
		
		if(demoState == DemoState.menu)
		{
			// Begin starts the scripted walkthrough, and Update picks it up on the next frame.
			if(DoButton(new Rect(demoRect.width*0.4f, demoRect.height*0.4f, demoRect.width*0.2f, demoRect.height*0.2f), "Begin", "MainButton"))
			{
				demoState = DemoState.walkthrough;
			}
		}
		
		if(demoState == DemoState.tripFreeplay)
		{
			if(DoButton(new Rect(demoRect.width*0.275f, demoRect.height*0.4f, demoRect.width*0.2f, demoRect.height*0.2f), "Practice", "MainButton"))
			{
				// Practice resumes the target cycle with random targets.
				demoState = DemoState.freeplay;
			}
			
			if(DoButton(new Rect(demoRect.width*0.525f, demoRect.height*0.4f, demoRect.width*0.2f, demoRect.height*0.2f), "Play", "MainButton"))
			{
				// Play tears down the scene but leaves demoState at tripFreeplay.
				CleanUp();
			}
		}
		
		// The label is sized to its own text, measured with the same style it is drawn with.
		GUI.Label(new Rect(demoRect.width*0.025f, demoRect.height*0.1f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("score: "+score.ToString())).x,  GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("score: "+score.ToString())).y), "score: "+score.ToString(), "MainLabelLeft");
		
		
		
		for(int i = 0; i < dynamicScore.Count; i++)
		{
			
			
			// The style belongs to the shared skin, so its font size is saved here and restored
			// after each popup to keep other labels unaffected.
			int tempSize = GUI.skin.GetStyle("MainLabelLeftWhite").fontSize;
			
			// Size shrinks with the timer. With a 1024-wide panel it is 102 at timer 1 and 51 at
			// timer 0.5.
			GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = (int)(demoRect.width*0.1f*dynamicScore[i].timer);
			// Fade follows the same timer, reaching transparent as it reaches 0.
			dynamicScore[i].alpha = dynamicScore[i].timer;
			GUI.color = new Color(dynamicScore[i].color.r, dynamicScore[i].color.g, dynamicScore[i].color.b, dynamicScore[i].alpha);
			Vector2 popupSize = GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[i].score));
			GUI.Label(new Rect(dynamicScore[i].rect.x, dynamicScore[i].rect.y, popupSize.x, popupSize.y), dynamicScore[i].score, "MainLabelLeftWhite");
			
			GUI.color = Color.white;
			
			GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = tempSize;
			
						
			// At one call per frame, a popup starting at 1 lasts about 1 / 0.35 ≈ 2.86 s before
			// removal.
			if(dynamicScore[i].timer <= 0)
			{
				// Removes by reference; DynamicScore does not override Equals, so this is that
				// exact entry.
				dynamicScore.Remove(dynamicScore[i]);
				
			}
			
			else
			{
				dynamicScore[i].timer-=(Time.deltaTime*0.35f);
				
			}
			
		}
		
		// Closes the group opened at the start of DoGUI; the two must stay paired.
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Reset to 0 whenever a figure appears.
	/// </summary>
	float clickTimer = 0f;
	
	/// <summary>
	/// Adds frame time on each call until 0.5 s has built up, then returns true on every later
	/// call. Example at 60 fps: false for about 30 calls, then true.
	/// </summary>
	bool ClickTarget()
	{
		
		if(clickTimer < 0.5f)
			clickTimer+= Time.deltaTime;
		
		else
			return true;
		
		return false;
	}
	
	
	/// <summary>
	/// Destroying a window group also destroys its Window, Target and Img children. The scene quads
	/// and the stream are found by the names Start and the click handling gave them.
	/// </summary>
	public void CleanUp()
	{
		
		foreach(GameObject target in targetObjs)
		{
			// Unity carries out Destroy at the end of the frame, so these objects still exist for
			// the rest of the current frame.
			Destroy(target);
			
		}
		
		if(GameObject.Find ("House Left") != null)
			Destroy(GameObject.Find ("House Left"));
		
		if(GameObject.Find ("House Right") != null)
			Destroy(GameObject.Find ("House Right"));
		
		if(GameObject.Find ("Background") != null)
			Destroy(GameObject.Find ("Background"));
		
		if(GameObject.Find("House Background") != null)
			Destroy(GameObject.Find("House Background"));
		
		if(GameObject.Find("waterParent") != null)
			Destroy(GameObject.Find("waterParent"));


	}
	
	
	
	/// <summary>
	/// Builds twelve window groups, six in an upper row at y 4.3 and six in a lower row at y 1.8.
	/// Each group is an empty parent with a WindowController and three children: "Window", "Target"
	/// and "Img". The order of the Add calls fixes each group's index in targetObjs.
	/// </summary>
	void InitWindows()
	{
		
		
		// Children are placed in world space first. Assigning transform.parent keeps world
		// position, so they stay where they were put.
		GameObject win= new GameObject();
		win.transform.position = new Vector3(-4.175f, 4.3f, 0);
		
		win.AddComponent<WindowController>();
		
		// Frame sits 0.275 right of the parent origin and 0.1 deeper.
		GameObject tempObj = Instantiate(tallWindowObj, new Vector3(-3.9f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		
		tempObj.name = "Window";
		
		win.name = "Mid1";
			
		
		// Clickable quad carrying the TargetController. It stays inactive until animateTarget
		// shows it.
		GameObject tempTarget = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget.AddComponent<TargetController>();
		
		tempTarget.GetComponent<Renderer>().material = targetMats[0];
		tempTarget.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget.SetActive(false);
		
		
		
	
		// Placed 0.6421 left of the frame instance, at x −3.9 − 0.6421 = −4.5421.
		tempTarget.transform.position = new Vector3(tempObj.transform.position.x - 0.6421f, tempObj.transform.position.y, tempObj.transform.position.z);
		
		tempTarget.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget.transform.parent = win.transform;
		
		tempTarget.name = "Target";
		
		// Rotation is set relative to the parent, whose rotation is identity, so the quad ends up
		// rotated 90 degrees about x.
		tempTarget.transform.localRotation = Quaternion.identity;
		tempTarget.transform.Rotate(90, 0, 0);
		
		// Figure image shares the Target's x, sits 0.25 lower and is placed at world z −11.
		GameObject tempImg = Instantiate(targetObj, new Vector3(tempObj.transform.position.x - 0.6421f, tempObj.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg.name = "Img";
		
		tempImg.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg.transform.parent = win.transform;
		
		// Hidden until animateTarget activates it together with the Target.
		tempImg.SetActive(false);
		
		tempImg.transform.localRotation = Quaternion.identity;
		tempImg.transform.Rotate(90, 0, 0);
		
		
		tempObj.transform.parent = win.transform;
		
		// First group, index 0.
		targetObjs.Add(win);
		
		
		
		
		// Index 1, built with the same recipe.
		GameObject win2= new GameObject();
		win2.transform.position = new Vector3(-2.1f, 4.3f, 0);
		win2.AddComponent<WindowController>();
		GameObject tempObj2 = Instantiate(tallWindowObj, new Vector3(-1.775f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		tempObj2.name = "Window";
		win2.name = "Mid2";
	
		
		
		GameObject tempTarget2 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget2.AddComponent<TargetController>();
		tempTarget2.GetComponent<Renderer>().material = targetMats[0];
		tempTarget2.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget2.SetActive(false);
		
		
		tempTarget2.transform.position = new Vector3(tempObj2.transform.position.x - 0.6421f, tempObj2.transform.position.y, tempObj2.transform.position.z);
		
		tempTarget2.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget2.transform.parent = win2.transform;
		
		
		tempTarget2.name = "Target";
		
		tempTarget2.transform.localRotation = Quaternion.identity;
		tempTarget2.transform.Rotate(90, 0, 0);
		
		
		
		GameObject tempImg2 = Instantiate(targetObj, new Vector3(tempObj2.transform.position.x - 0.6421f, tempObj2.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg2.name = "Img";
		
		tempImg2.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg2.transform.parent = win2.transform;
		
		tempImg2.SetActive(false);
		
		tempImg2.transform.localRotation = Quaternion.identity;
		tempImg2.transform.Rotate(90, 0, 0);
		
	
		
		tempObj2.transform.parent = win2.transform;
		
	
		
		targetObjs.Add(win2);
		
		// Index 2.
		GameObject win3= new GameObject();
		win3.transform.position = new Vector3(-0.125f, 4.3f, 0);
		win3.AddComponent<WindowController>();
		GameObject tempObj3 = Instantiate(tallWindowObj, new Vector3(0.2f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		tempObj3.name = "Window";
		win3.name = "Mid3";
		
		
		
		GameObject tempTarget3 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget3.AddComponent<TargetController>();
		tempTarget3.GetComponent<Renderer>().material = targetMats[0];
		tempTarget3.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget3.SetActive(false);
		
		
		
		tempTarget3.transform.position = new Vector3(tempObj3.transform.position.x - 0.6421f, tempObj3.transform.position.y, tempObj3.transform.position.z);
		
		tempTarget3.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget3.transform.parent = win3.transform;
		
		
		tempTarget3.name = "Target";
		
		tempTarget3.transform.localRotation = Quaternion.identity;
		tempTarget3.transform.Rotate(90, 0, 0);
		
		
		GameObject tempImg3 = Instantiate(targetObj, new Vector3(tempObj3.transform.position.x - 0.6421f, tempObj3.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg3.name = "Img";
		
		tempImg3.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg3.transform.parent = win3.transform;
		
		tempImg3.SetActive(false);
		
		tempImg3.transform.localRotation = Quaternion.identity;
		tempImg3.transform.Rotate(90, 0, 0);
		
		
		
		
		tempObj3.transform.parent = win3.transform;
		

		
		
		
		
		targetObjs.Add(win3);
		
			
		
		// Index 3. Its Target and Img sit 0.65 left of the frame instead of 0.6421.
		GameObject win4= new GameObject();
		win4.transform.position = new Vector3(3.48f, 4.3f, 0);
		win4.AddComponent<WindowController>();
		GameObject tempObj4 = Instantiate(tallWindowObj, new Vector3(3.85f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		tempObj4.name = "Window";
		win4.name = "Mid4";
		
		
		
		GameObject tempTarget4 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget4.AddComponent<TargetController>();
		
		tempTarget4.GetComponent<Renderer>().material = targetMats[0];
		tempTarget4.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget4.SetActive(false);
		
		
		tempTarget4.transform.position = new Vector3(tempObj4.transform.position.x - 0.65f, tempObj4.transform.position.y, tempObj4.transform.position.z);
		
		tempTarget4.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget4.transform.parent = win4.transform;
		
		
		tempTarget4.name = "Target";
		
		tempTarget4.transform.localRotation = Quaternion.identity;
		tempTarget4.transform.Rotate(90, 0, 0);
		
		
		GameObject tempImg4 = Instantiate(targetObj, new Vector3(tempObj4.transform.position.x - 0.65f, tempObj4.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg4.name = "Img";
		
		tempImg4.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg4.transform.parent = win4.transform;
		tempImg4.SetActive(false);
		
		tempImg4.transform.localRotation = Quaternion.identity;
		tempImg4.transform.Rotate(90, 0, 0);
		
		
		tempObj4.transform.parent = win4.transform;
		
		targetObjs.Add(win4);
		
		// Index 4.
		GameObject win5= new GameObject();
		win5.transform.position = new Vector3(5.45f, 4.3f, 0);
		win5.AddComponent<WindowController>();
		GameObject tempObj5 = Instantiate(tallWindowObj, new Vector3(5.8f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		tempObj5.name = "Window";
		win5.name = "Mid5";
		
		
		GameObject tempTarget5 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget5.AddComponent<TargetController>();
		
		tempTarget5.GetComponent<Renderer>().material = targetMats[0];
		tempTarget5.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget5.SetActive(false);
		
		
		tempTarget5.transform.position = new Vector3(tempObj5.transform.position.x - 0.6421f, tempObj5.transform.position.y, tempObj5.transform.position.z);
		
		tempTarget5.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget5.transform.parent = win5.transform;
		
		
		tempTarget5.name = "Target";
		
		tempTarget5.transform.localRotation = Quaternion.identity;
		tempTarget5.transform.Rotate(90, 0, 0);
		
		
		GameObject tempImg5 = Instantiate(targetObj, new Vector3(tempObj5.transform.position.x - 0.6421f, tempObj5.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg5.name = "Img";
		
		tempImg5.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg5.transform.parent = win5.transform;
		tempImg5.SetActive(false);
		
		tempImg5.transform.localRotation = Quaternion.identity;
		tempImg5.transform.Rotate(90, 0, 0);
		
		
		
		tempObj5.transform.parent = win5.transform;

		targetObjs.Add(win5);
		
		// Index 5, the window the walkthrough always uses.
		GameObject win6= new GameObject();
		win6.transform.position = new Vector3(7.55f, 4.3f, 0);
		win6.AddComponent<WindowController>();
		GameObject tempObj6 = Instantiate(tallWindowObj, new Vector3(7.9f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		tempObj6.name = "Window";
		win6.name = "mid6";
		
		
		GameObject tempTarget6 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget6.AddComponent<TargetController>();
		
		tempTarget6.GetComponent<Renderer>().material = targetMats[0];
		tempTarget6.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget6.SetActive(false);
		
		
		tempTarget6.transform.position = new Vector3(tempObj6.transform.position.x - 0.6421f, tempObj6.transform.position.y, tempObj6.transform.position.z);
		
		tempTarget6.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget6.transform.parent = win6.transform;
		
		tempTarget6.name = "Target";
		
		tempTarget6.transform.localRotation = Quaternion.identity;
		tempTarget6.transform.Rotate(90, 0, 0);
		
		
		GameObject tempImg6 = Instantiate(targetObj, new Vector3(tempObj6.transform.position.x - 0.6421f, tempObj6.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg6.name = "Img";
		
		tempImg6.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg6.transform.parent = win6.transform;
		tempImg6.SetActive(false);
		
		
		tempImg6.transform.localRotation = Quaternion.identity;
		tempImg6.transform.Rotate(90, 0, 0);
		
		tempObj6.transform.parent = win6.transform;

		targetObjs.Add(win6);
		
		// Lower row at y 1.8 reuses the upper row's local variables and fills indices 6 to 11 in
		// the same order.
		win= new GameObject();
		win.transform.position = new Vector3(-4.175f, 1.8f, 0);
		
		win.AddComponent<WindowController>();
		
		tempObj = Instantiate(tallWindowObj, new Vector3(-3.9f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		
		tempObj.name = "Window";
		
		win.name = "bot1";
			
		
		tempTarget = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget.AddComponent<TargetController>();
		
		tempTarget.GetComponent<Renderer>().material = targetMats[0];
		tempTarget.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget.SetActive(false);
		
		
		
	
		tempTarget.transform.position = new Vector3(tempObj.transform.position.x - 0.6421f, tempObj.transform.position.y, tempObj.transform.position.z);
		
		tempTarget.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget.transform.parent = win.transform;
		
		tempTarget.name = "Target";
		
		tempTarget.transform.localRotation = Quaternion.identity;
		tempTarget.transform.Rotate(90, 0, 0);
		
		tempImg = Instantiate(targetObj, new Vector3(tempObj.transform.position.x - 0.6421f, tempObj.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg.name = "Img";
		
		tempImg.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg.transform.parent = win.transform;
		
		tempImg.SetActive(false);
		
		tempImg.transform.localRotation = Quaternion.identity;
		tempImg.transform.Rotate(90, 0, 0);
		
	
		tempObj.transform.parent = win.transform;

		
		
		
		
		targetObjs.Add(win);
		
		
		
		
		// Index 7.
		win2= new GameObject();
		win2.transform.position = new Vector3(-2.1f, 1.8f, 0);
		win2.AddComponent<WindowController>();
		tempObj2 = Instantiate(tallWindowObj, new Vector3(-1.775f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		tempObj2.name = "Window";
		win2.name = "bot2";
	
		
		
		tempTarget2 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget2.AddComponent<TargetController>();
		tempTarget2.GetComponent<Renderer>().material = targetMats[0];
		tempTarget2.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget2.SetActive(false);
		
		
		tempTarget2.transform.position = new Vector3(tempObj2.transform.position.x - 0.6421f, tempObj2.transform.position.y, tempObj2.transform.position.z);
		
		tempTarget2.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget2.transform.parent = win2.transform;
		
		
		tempTarget2.name = "Target";
		
		tempTarget2.transform.localRotation = Quaternion.identity;
		tempTarget2.transform.Rotate(90, 0, 0);
		
		
		tempImg2 = Instantiate(targetObj, new Vector3(tempObj2.transform.position.x - 0.6421f, tempObj2.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg2.name = "Img";
		
		tempImg2.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg2.transform.parent = win2.transform;
		
		tempImg2.SetActive(false);
		
		tempImg2.transform.localRotation = Quaternion.identity;
		tempImg2.transform.Rotate(90, 0, 0);
		
	
		
		tempObj2.transform.parent = win2.transform;

		
		targetObjs.Add(win2);
		
		
		// Index 8.
		win3= new GameObject();
		win3.transform.position = new Vector3(-0.125f, 1.8f, 0);
		win3.AddComponent<WindowController>();
		tempObj3 = Instantiate(tallWindowObj, new Vector3(0.2f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		tempObj3.name = "Window";
		win3.name = "bot3";
		
		
		
		tempTarget3 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget3.AddComponent<TargetController>();
		tempTarget3.GetComponent<Renderer>().material = targetMats[0];
		tempTarget3.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget3.SetActive(false);
		
		
		
		tempTarget3.transform.position = new Vector3(tempObj3.transform.position.x - 0.6421f, tempObj3.transform.position.y, tempObj3.transform.position.z);
		
		tempTarget3.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget3.transform.parent = win3.transform;
		
		
		tempTarget3.name = "Target";
		
		tempTarget3.transform.localRotation = Quaternion.identity;
		tempTarget3.transform.Rotate(90, 0, 0);
		
		
		tempImg3 = Instantiate(targetObj, new Vector3(tempObj3.transform.position.x - 0.6421f, tempObj3.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg3.name = "Img";
		
		tempImg3.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg3.transform.parent = win3.transform;
		
		tempImg3.SetActive(false);
		
		tempImg3.transform.localRotation = Quaternion.identity;
		tempImg3.transform.Rotate(90, 0, 0);
		
		
		tempObj3.transform.parent = win3.transform;
		
		
		
		
		
		targetObjs.Add(win3);
		
			
		
		// Index 9. Its Target and Img sit 0.64 left of the frame.
		win4= new GameObject();
		win4.transform.position = new Vector3(3.48f, 1.8f, 0);
		win4.AddComponent<WindowController>();
		tempObj4 = Instantiate(tallWindowObj, new Vector3(3.85f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		tempObj4.name = "Window";
		win4.name = "bot4";
		
		
		
		tempTarget4 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget4.AddComponent<TargetController>();
		
		tempTarget4.GetComponent<Renderer>().material = targetMats[0];
		tempTarget4.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget4.SetActive(false);
		
		
		tempTarget4.transform.position = new Vector3(tempObj4.transform.position.x - 0.64f, tempObj4.transform.position.y, tempObj4.transform.position.z);
		
		tempTarget4.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget4.transform.parent = win4.transform;
		
		
		tempTarget4.name = "Target";
		
		tempTarget4.transform.localRotation = Quaternion.identity;
		tempTarget4.transform.Rotate(90, 0, 0);
		
		
		tempImg4 = Instantiate(targetObj, new Vector3(tempObj4.transform.position.x - 0.64f, tempObj4.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg4.name = "Img";
		
		tempImg4.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg4.transform.parent = win4.transform;
		tempImg4.SetActive(false);
		
		tempImg4.transform.localRotation = Quaternion.identity;
		tempImg4.transform.Rotate(90, 0, 0);
		
		
		tempObj4.transform.parent = win4.transform;

		targetObjs.Add(win4);
		
		// Index 10.
		win5= new GameObject();
		win5.transform.position = new Vector3(5.45f, 1.8f, 0);
		win5.AddComponent<WindowController>();
		tempObj5 = Instantiate(tallWindowObj, new Vector3(5.8f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		tempObj5.name = "Window";
		win5.name = "bot5";
		
		
		tempTarget5 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget5.AddComponent<TargetController>();
		
		tempTarget5.GetComponent<Renderer>().material = targetMats[0];
		tempTarget5.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget5.SetActive(false);
		
		
		tempTarget5.transform.position = new Vector3(tempObj5.transform.position.x - 0.6421f, tempObj5.transform.position.y, tempObj5.transform.position.z);
		
		tempTarget5.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget5.transform.parent = win5.transform;
		
		
		tempTarget5.name = "Target";
		
		tempTarget5.transform.localRotation = Quaternion.identity;
		tempTarget5.transform.Rotate(90, 0, 0);
		
		
		tempImg5 = Instantiate(targetObj, new Vector3(tempObj5.transform.position.x - 0.6421f, tempObj5.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg5.name = "Img";
		
		tempImg5.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg5.transform.parent = win5.transform;
		tempImg5.SetActive(false);
		
		tempImg5.transform.localRotation = Quaternion.identity;
		tempImg5.transform.Rotate(90, 0, 0);
		
		
		
		tempObj5.transform.parent = win5.transform;

		targetObjs.Add(win5);
		
		// Index 11. Its Target and Img sit 0.65 left of the frame.
		win6= new GameObject();
		win6.transform.position = new Vector3(7.55f, 1.8f, 0);
		win6.AddComponent<WindowController>();
		tempObj6 = Instantiate(tallWindowObj, new Vector3(7.9f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		tempObj6.name = "Window";
		win6.name = "bot6";
		
		
		tempTarget6 = GameObject.CreatePrimitive(PrimitiveType.Quad);
		tempTarget6.AddComponent<TargetController>();
		
		tempTarget6.GetComponent<Renderer>().material = targetMats[0];
		tempTarget6.transform.Rotate(new Vector3(90, 180, 0));
		tempTarget6.SetActive(false);
		
		
		tempTarget6.transform.position = new Vector3(tempObj6.transform.position.x - 0.65f, tempObj6.transform.position.y, tempObj6.transform.position.z);
		
		tempTarget6.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempTarget6.transform.parent = win6.transform;
		
		tempTarget6.name = "Target";
		
		tempTarget6.transform.localRotation = Quaternion.identity;
		tempTarget6.transform.Rotate(90, 0, 0);
		
		tempImg6 = Instantiate(targetObj, new Vector3(tempObj6.transform.position.x - 0.65f, tempObj6.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		tempImg6.name = "Img";
		
		tempImg6.transform.localScale = new Vector3(0.06f, 0.05f, 0.155f);
		
		tempImg6.transform.parent = win6.transform;
		tempImg6.SetActive(false);
		
		
		tempImg6.transform.localRotation = Quaternion.identity;
		tempImg6.transform.Rotate(90, 0, 0);
		
		
		tempObj6.transform.parent = win6.transform;
		
		targetObjs.Add(win6);
	}
	
	/// <summary>
	/// The parameter hides the field of the same name, so the field is reached through this.
	/// </summary>
	void AddToScore(int score)
	{
		this.score += score;
	}
	
	
	
}
