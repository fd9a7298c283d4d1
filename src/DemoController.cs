/*
 * Runs a self-playing demo of a window-shooting game: it builds a two-row grid of windows in front
 * of flat house and background planes, then loops a timed state machine that opens a random
 * window, shows a man, woman or grandma, sprays the man or woman after a short delay and lets the
 * grandma go, then closes the window. Start loads the assets, calls InitWindows and places the
 * scenery; Update advances the state each frame; DoGUI draws the shooter, the running score and
 * fading score popups inside a screen-relative group. The windows are found again by the child
 * names "Target" and "Img", and the water stream by the name "waterParent", so those names tie the
 * methods together. Disable destroys everything Start and InitWindows created and turns the
 * component off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DemoController : MenuScreen 
{
	/// <summary>
	/// Last screen size DoGUI laid out for; a width of 0 means layout has not run yet.
	/// </summary>
	private Rect screenSize;

	/// <summary>
	/// Root object of each window built by InitWindows; the list index is what currentTarget
	/// selects.
	/// </summary>
	public List<GameObject> targetObjs; 
	private GameObject tallWindowObj;
	private GameObject houseBg;
	private Material houseBgMat;
	private Material background;
	private Material houseHalf;
	private Texture waterShooter;
	private GameObject targetObj;
	/// <summary>
	/// Index 0 is the empty look that every target starts with and returns to; indices 1 to 3 are
	/// the ones picked for a round.
	/// </summary>
	private Material[] targetMats;
	private Material waterStream;
	private Rect demoRect;
	/// <summary>
	/// Window count, read once after InitWindows (12 there) and used as the exclusive upper bound
	/// for the random window pick.
	/// </summary>
	int numOfTargets;

	/// <summary>
	/// Keeps the hit voice to one play per round, because the close branch of Update repeats every
	/// frame until the window reports it has closed.
	/// </summary>
	bool playedTargetHitSound;
	AudioClip windowClose;
	AudioClip waterSpray;

	//man woman grandma voices
	AudioClip[] manAppear;
	AudioClip[] womanAppear;
	AudioClip grandmaAppear;

	/// <summary>
	/// Seconds left before the next window is picked; counted down only in the selectTarget state.
	/// </summary>
	float selectTargetTimer;
	/// <summary>
	/// Seconds the target stays up before the round ends on its own, drawn fresh from 1 to 2 for
	/// each round.
	/// </summary>
	float hitTargetTimer;
	/// <summary>
	/// Time the target has been up, fed by ClickTarget; the automatic spray fires once it reaches
	/// 0.5 seconds.
	/// </summary>
	float clickTimer;
	/// <summary>
	/// Set when the current target was sprayed; it picks both the round-ending branch and how the
	/// round is scored.
	/// </summary>
	bool targetClicked;

	GameObject singleTarget;
	int currentTarget;
	/// <summary>
	/// Random value from 1 to 3, used both as the targetMats index and, cast, as the
	/// TargetController state of the shown target.
	/// </summary>
	int currentTargetType;
	GameState gameState;
	float lastReactSpeed;
	int score;
	/// <summary>
	/// Count of good results in a row; sprays of a man or woman and letting a grandma go raise it,
	/// anything else resets it to 0.
	/// </summary>
	int targetStreak;
	float targetPopTimer;

	/// <summary>
	/// One floating score popup; only rect.x and rect.y are set, and the size is measured again
	/// when it is drawn.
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
	/// Popups still on screen; Update adds to it and DoGUI draws, fades and removes them.
	/// </summary>
	List<DynamicScore> dynamicScore;

	/// <summary>
	/// Phases of one round in the order Update steps through them.
	/// </summary>
	public enum GameState
	{
		selectTarget,
		animateWindow,
		animateTarget,
		hitTarget,
		/// <summary>
		/// Update has no case for this value, so in this state the sequence stands still.
		/// </summary>
		blank
	}
	/// <summary>
	/// Order matters here: targetMats, tallWindowObj and targetObj must be loaded before
	/// InitWindows, which uses them, and numOfTargets must be read after it.
	/// </summary>
	void Start() 
	{
		Init();
		//load em up
		windowClose = Resources.Load("Audio/GamesShared/WindowClose") as AudioClip;
		waterSpray =  Resources.Load("Audio/GamesShared/WaterSquirt1") as AudioClip;

		manAppear = new AudioClip[2];
		womanAppear = new AudioClip[2]; 
		womanAppear[0] = Resources.Load("Audio/GamesShared/AppearWoman1") as AudioClip;
		womanAppear[1] = Resources.Load("Audio/GamesShared/AppearWoman2") as AudioClip;
		manAppear[0] = Resources.Load("Audio/GamesShared/AppearMan1") as AudioClip;
		manAppear[1] = Resources.Load("Audio/GamesShared/AppearMan2") as AudioClip;
		grandmaAppear = Resources.Load("Audio/GamesShared/AppearGrandma") as AudioClip;
		
		tallWindowObj = Resources.Load("Wet Neighbour/tallWindow2") as GameObject;
		targetObj = Resources.Load("Wet Neighbour/Target") as GameObject;
		waterShooter = Resources.Load("Wet Neighbour/shooter") as Texture;
		
		//materials
		houseBgMat =  Resources.Load("Wet Neighbour/HouseMatBG") as Material;
		waterStream = Resources.Load("Wet Neighbour/waterStream") as Material;
		houseHalf = Resources.Load("Wet Neighbour/HouseMatHalf") as Material;
		background = Resources.Load("Wet Neighbour/Background") as Material;

		// Four materials loaded by the names Target0 to Target3.
		targetMats = new Material[4];
		
		//ta heck with it
		for(int i=0; i < 4; i++)
		{
			targetMats[i] = Resources.Load("Wet Neighbour/Target" + i) as Material;
		}

		// The list is created here rather than relying on the inspector, so InitWindows always
		// fills an empty list.
		targetObjs = new List<GameObject>();
		InitWindows();
		// With the InitWindows shown here this is 12, giving window indices 0 to 11.
		numOfTargets = targetObjs.Count;

		dynamicScore = new List<DynamicScore>();

		//init house
		Camera.main.transform.localPosition = new Vector3(2, 4, -10);

		// The flat scenery planes are turned 90 degrees about x and 180 about y so they stand
		// upright, and they sit at z 10 to 12, behind the windows at z 0 to 0.1.
		GameObject leftHouse = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		leftHouse.name = "House Left";
		leftHouse.GetComponent<Renderer>().material = houseHalf;
		leftHouse.transform.Rotate(new Vector3(90, 180, 0));
		leftHouse.transform.position = new Vector3(-2.11f, 4.25f, 10);
		leftHouse.transform.localScale = new Vector3(0.825f, 1, 0.85f);

		GameObject rightHouse = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		rightHouse.name = "House Right";
		rightHouse.GetComponent<Renderer>().material = houseHalf;
		rightHouse.transform.Rotate(new Vector3(90, 180, 0));
		rightHouse.transform.position = new Vector3(6.125f, 4.25f, 10);
		// A negative x scale mirrors the same half-house material, so one texture serves both
		// sides; the two halves sit about the camera x of 2.
		rightHouse.transform.localScale = new Vector3(-0.825f, 1, 0.85f);

		GameObject backgroundPlane = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		backgroundPlane.name = "Background";
		backgroundPlane.GetComponent<Renderer>().material = background;
		backgroundPlane.transform.Rotate(new Vector3(90, 180, 0));
		backgroundPlane.transform.position = new Vector3(2, 4, 12);
		backgroundPlane.transform.localScale = new Vector3(1.9f, 1, 1f);

		houseBg = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		houseBg.name = "House Background";
		houseBg.GetComponent<Renderer>().material = houseBgMat;
		houseBg.transform.Rotate(new Vector3(90, 180, 0));
		houseBg.transform.position = new Vector3(2, 3.5f, 11);
		houseBg.transform.localScale = new Vector3(1.3f, 1, 0.5f);


		//start sequence
		gameState = GameState.selectTarget;
		// First round starts after 0.25 to 1 seconds; later rounds wait 1 to 3 seconds.
		selectTargetTimer = UnityEngine.Random.Range(0.25f,1f);
	}

	/// <summary>
	/// Each frame the screen is updated and then the round state machine moves on by at most one
	/// state.
	/// </summary>
	void Update()
	{

		UpdateScreen();

		//score/state machine here
		switch(gameState)
		{
		//pick random window
		case GameState.selectTarget:
			if(selectTargetTimer <= 0)
			{
				// Integer Random.Range excludes the upper bound, so with 12 windows this yields 0
				// to 11.
				currentTarget = UnityEngine.Random.Range(0, numOfTargets);
				// Yields 1, 2 or 3, never 0, so a round never shows the empty look.
				currentTargetType = UnityEngine.Random.Range(1, 4);
				hitTargetTimer = UnityEngine.Random.Range(1f, 2f);

				// The image and the TargetController state are set together here so the picture
				// and the scoring rule match for this round.
				targetObjs[currentTarget].transform.FindChild("Img").GetComponent<Renderer>().material = targetMats[currentTargetType];
				targetObjs[currentTarget].transform.FindChild("Target").GetComponent<TargetController>().targetState = (TargetController.TargetState)(currentTargetType);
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
			// Waits on the window's own animation; the state moves on only in the frame
			// DoAnimation returns true.
			if(targetObjs[currentTarget].GetComponent<WindowController>().DoAnimation() == true)
			{
				playedTargetHitSound = false; 
				targetPopTimer = 0;
				gameState = GameState.animateTarget; 
			}
			break;

		case GameState.animateTarget:
			//add little delay so it appears behind squigs
			if(targetPopTimer <= 0)
			{
				// Both children start inactive from InitWindows and are shown here, so the target
				// appears only after the window animation ends.
				targetObjs[currentTarget].transform.FindChild("Img").gameObject.SetActive(true);
				targetObjs[currentTarget].transform.FindChild("Target").gameObject.SetActive(true);
				
				gameState = GameState.hitTarget;
				clickTimer = 0;
			}
			break;

		// The target's screen position, from the camera named DemoCamera, is taken every frame so
		// a popup appears where the target is; since DoGUI draws inside a group, it is used
		// relative to demoRect.
		case GameState.hitTarget:
				//draw score
				Vector2 position =  GameObject.Find("DemoCamera").GetComponent<Camera>().
					WorldToScreenPoint(targetObjs[currentTarget].transform.position);
			//score
			if(hitTargetTimer <= 0 || targetClicked == true)
			{
				//reset
				selectTargetTimer = UnityEngine.Random.Range(1f,3f);
				// This block runs every frame until CloseWindow returns true, so its steps repeat:
				// the look goes back to targetMats[0], the click flag is cleared and both children
				// are hidden again.
				targetObjs[currentTarget].transform.FindChild("Img").GetComponent<Renderer>().material = targetMats[0];
				targetObjs[currentTarget].transform.FindChild("Target").GetComponent<TargetController>().clicked = false;

				targetObjs[currentTarget].transform.FindChild("Img").gameObject.SetActive(false);
				targetObjs[currentTarget].transform.FindChild("Target").gameObject.SetActive(false);

				// A missed target sets the window's closeTimer to 1, while the spray path earlier
				// set it to 0.
				if(targetClicked == false)
					targetObjs[currentTarget].GetComponent<WindowController>().closeTimer = 1;
				else
				{
					// Guarded by playedTargetHitSound so the repeating close branch plays the
					// voice once; one of the two man or woman clips is picked at random.
					if(playedTargetHitSound == false)
					{
						// The state is still readable here although the Target child was just
						// hidden, because Transform.Find also finds inactive children.
						TargetController.TargetState state = targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState;
						if(state == TargetController.TargetState.grandma)
						{
							sndManager.PlayOneShotSound(grandmaAppear, 0.95f ,1.2f);
						}
						else if(state == TargetController.TargetState.man)
						{
							sndManager.PlayOneShotSound(manAppear[UnityEngine.Random.Range(0,manAppear.Length)], 0.9f, 1.1f);
						}
						else if(state == TargetController.TargetState.woman)
						{
							sndManager.PlayOneShotSound(womanAppear[UnityEngine.Random.Range(0, womanAppear.Length)], 1f, 1.2f);
						}
						playedTargetHitSound = true;
					}
				}

				// The round ends only when the window reports it has closed; until then the state
				// stays hitTarget.
				if(targetObjs[currentTarget].GetComponent<WindowController>().CloseWindow() == true)
				{
					sndManager.PlayOneShotSound(windowClose, true);

					//add points yo
					if(targetClicked == false && targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.grandma)
					{
						// Letting a grandma go unsprayed scores like a good spray, with the same
						// streak bonus.
						DynamicScore newScore = new DynamicScore();
						newScore.rect.x = position.x;
						newScore.rect.y = position.y;
						newScore.timer = 1;

						targetStreak++;
						if(targetStreak > 3)
						{
							// The streak bonus adds 50 for each good result past the third: streak
							// 1 to 3 give 100 each, streak 4 gives 100 + 1 × 50 = 150, and streak
							// 5 gives 200.
							score += 100 + (targetStreak - 3) * 50;
							newScore.score = (100 + (targetStreak - 3) * 50).ToString();
						}
						else
						{
							score += 100;
							newScore.score =  "100";
						}

						newScore.color = Color.green;
						dynamicScore.Add(newScore);
					}
					else if(targetClicked == false && targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState != TargetController.TargetState.grandma)
						targetStreak = 0;

					// Removes the water stream by name, if one was made; a missed man or woman has
					// already reset the streak to 0.
					Destroy(GameObject.Find("waterParent"));
					
					// Back to the start; selectTargetTimer was already set to 1 to 3 seconds in
					// this branch.
					gameState = GameState.selectTarget;
				}
			} 
			else						//actually do the animation
			{
				//pew pew, check to make sure that the correct target animation is loaded
				if(targetObjs[currentTarget].transform.FindChild("Target").GetComponent<TargetController>() && ClickTarget() &&
					targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState != TargetController.TargetState.grandma)
				{
					// ClickTarget is reached only when the Target child has a TargetController; it
					// runs before the grandma check, so the 0.5-second clock advances for a
					// grandma too, but a grandma never passes this condition.
					sndManager.PlayOneShotSound(waterSpray, true);

					// With this set, the next frame takes the round-ending branch, since
					// hitTargetTimer starts at 1 or more and is normally still positive when the
					// 0.5-second spray fires.
					targetClicked = true;

					//score!
					DynamicScore newScore = new DynamicScore();
					newScore.rect.x = position.x;
					newScore.rect.y = position.y;
					newScore.timer = 1;

					// The stream is named waterParent so the round-ending branch and Disable can
					// find and destroy it by name.
					GameObject waterParent = new GameObject();
					waterParent.name = "waterParent";
					waterParent.transform.position = new Vector3(0,0,0);


					// Layer 13 is set as it stands; its meaning is not shown here.
					LineRenderer lineRenderer = waterParent.AddComponent<LineRenderer>();
					waterParent.gameObject.layer = 13;
					// The stream runs from a fixed point (2, 0, 0) under the shooter to the target
					// image at z 0, widening from 0.1 to 0.6 along the way.
					lineRenderer.SetWidth(0.1f,0.6f);
					lineRenderer.SetVertexCount(2);
					lineRenderer.material = waterStream;
					lineRenderer.SetPosition(0, new Vector3(2, 0, 0));
					lineRenderer.SetPosition(1, new Vector3(targetObjs[currentTarget].transform.FindChild("Img").transform.position.x, 
					                                        targetObjs[currentTarget].transform.FindChild("Img").transform.position.y, 0));

					//set timer, reset rect pos
					targetObjs[currentTarget].GetComponent<WindowController>().closeTimer = 0;

					// A man or woman earns 100 plus the streak bonus worked out in the grandma
					// branch; any other state costs 1000, resets the streak and shows a red popup.
					if(targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.man
					   || targetObjs[currentTarget].transform.Find("Target").GetComponent<TargetController>().targetState == TargetController.TargetState.woman)
					{
						targetStreak++;
						if(targetStreak > 3)
						{
							score += 100 + (targetStreak - 3) * 50;
							newScore.score = (100 + (targetStreak - 3) * 50).ToString();
						}
						else
						{
							score += 100;
							newScore.score = "100";
						}
						newScore.color = Color.green;
					}
					else
					{
						targetStreak = 0;
						score -= 1000;
						newScore.score = "-1000";
						newScore.color = Color.red;
					}

					dynamicScore.Add(newScore);


				}
				//countdown
				hitTargetTimer -= Time.deltaTime;
				// Both timers run only while the target is up and not yet sprayed or timed out.
				lastReactSpeed += Time.deltaTime;
			}
			
			
			break;
		}
	}

	/// <summary>
	/// Lays out and draws the shooter, the score label and the popups; all rects inside BeginGroup
	/// are relative to demoRect.
	/// </summary>
	public override void DoGUI()
	{
		// The layout is recalculated on the first call and whenever the screen width changes.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0, Screen.width, Screen.height);
			float newWidth = screenSize.width * 0.53335f;
			float newHeight = screenSize.height * 0.6f;
			
			// The group covers 53.335% by 60% of the screen, starting 40.33% across and 15% down;
			// on a 1920 × 1080 screen it is x 774.3, y 162, width 1024.0 and height 648.
			demoRect = new Rect(screenSize.width * 0.4033f, screenSize.height * 0.15f, newWidth, newHeight);
		}
		GUI.BeginGroup(demoRect); 
			// The shooter image is 8% of the group wide and 10% high, centred horizontally and
			// placed against the bottom edge.
			GUI.DrawTexture(new Rect(demoRect.width * 0.5f - demoRect.width * 0.08f/2, demoRect.height - demoRect.height * 0.1f, demoRect.width * 0.08f, demoRect.height * 0.1f), waterShooter);
			// The label rect is sized from the MainLabelLeft style so the whole "score: " text
			// fits, starting 2.5% across and 10% down in the group.
			GUI.Label(new Rect (demoRect.width * 0.025f, demoRect.height * 0.1f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("score: " + score.ToString())).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("score: " + score.ToString())).y)
				      ,"score: " + score.ToString(), "MainLabelLeft");
		
			
		// Each popup shrinks and fades as its timer falls from 1 toward 0.
		for(int k = 0; k < dynamicScore.Count;k++)
		{
			// The shared skin style's font size is saved here and restored after drawing, so other
			// labels using MainLabelLeftWhite keep their size.
			int size = GUI.skin.GetStyle("MainLabelLeftWhite").fontSize;
			// The font size scales with the group width and the timer: with a 1024-wide group, a
			// timer of 1 gives 102 and a timer of 0.5 gives 51.
			GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = (int)( demoRect.width * 0.1f * dynamicScore[k].timer);
			// Alpha follows the timer, so the popup fades out at the same rate as it shrinks.
			dynamicScore[k].alpha = dynamicScore[k].timer;
			GUI.color = new Color(dynamicScore[k].color.r, dynamicScore[k].color.g, dynamicScore[k].color.b, dynamicScore[k].alpha);
			Vector2 popupSize = GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(dynamicScore[k].score));
			GUI.Label(new Rect(dynamicScore[k].rect.x, dynamicScore[k].rect.y, popupSize.x, popupSize.y), dynamicScore[k].score, "MainLabelLeftWhite");
			GUI.color = Color.white;
			// GUI.color was reset to white just above, so later GUI calls are not tinted.
			GUI.skin.GetStyle("MainLabelLeftWhite").fontSize = size;
			
			// The timer loses 0.35 per second, so a popup starting at 1 lasts about 1 / 0.35 ≈ 2.9
			// seconds before it is removed.
			if(dynamicScore[k].timer <= 0)
			{
				dynamicScore.Remove(dynamicScore[k]);
			}
			else
				dynamicScore[k].timer -= Time.deltaTime * 0.35f;
		}
		GUI.EndGroup();
	
	}
	/// <summary>
	/// Stands in for the player's click: it returns false while adding frame time until clickTimer
	/// reaches 0.5, then returns true on every call until Update resets clickTimer to 0.
	/// </summary>
	bool ClickTarget()
	{
		if( clickTimer < 0.5f)
			clickTimer += Time.deltaTime;
		else
			return true;
		return false;
	}

	//disable stuff (gross)
	public void Disable()
	{
		// Destroying each root also destroys its Window, Target and Img children.
		foreach(GameObject t in targetObjs)
			Destroy(t);
		// The scenery planes are found by the names Start gave them, so renaming them there means
		// changing these lines as well.
		Destroy(GameObject.Find("House Left"));
		Destroy(GameObject.Find("House Right"));
		Destroy(GameObject.Find("House Background"));
		Destroy(GameObject.Find("Background"));

		if(GameObject.Find("waterParent") != null)
			Destroy(GameObject.Find("waterParent"));

				// Turning the component off stops Update, so the state machine does not touch the
				// destroyed windows.
				enabled = false;
	}


	#region init stuff
	/// <summary>
	/// Builds twelve windows in two rows of six; the top roots sit at y 4.3, the bottom at y 1.8,
	/// and both rows share the column x values -4.175, -2.1, -0.125, 3.475, 5.445 and 7.525. Rows
	/// are added top first, so indices 0 to 5 are the top row and 6 to 11 the bottom.
	/// </summary>
	private void InitWindows()
	{
		//A MID
		GameObject mid1 = new GameObject();
		// Each root gets the WindowController that Update calls for DoAnimation, CloseWindow and
		// closeTimer.
		mid1.transform.position = new Vector3(-4.175f, 4.3f, 0);
		mid1.AddComponent<WindowController>();

		//add a window
		GameObject window = GameObject.Instantiate(tallWindowObj, new Vector3(-4.175f + 0.325f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		// The window art is placed 0.325 right of the root and 0.1 behind it in z.
		window.name = "Window"; 

		//add panel and target
		mid1.name = "Mid1"; 
		GameObject target = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		// The "Target" child carries the TargetController that Update reads and writes; its name
		// must stay "Target" because Update finds it by that name.
		target.AddComponent<TargetController>();
		target.GetComponent<Renderer>().material = targetMats[0];
		target.transform.Rotate(new Vector3(90, 180, 0));
		// Children start hidden; Update shows them only in the animateTarget state.
		target.SetActive(false);
		// The target is placed 0.6421 left of the window art at the same height and depth.
		target.transform.position = new Vector3(window.transform.position.x - 0.6421f, window.transform.position.y, window.transform.position.z);
		target.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		// Parenting keeps the world position set above, so the root's offset does not move it.
		target.transform.parent = mid1.transform;
		target.name = "Target";
		// Resetting localRotation before the 90-degree turn about x makes the final orientation
		// relative to the root, whatever rotation was applied earlier.
		target.transform.localRotation = Quaternion.identity;
		target.transform.Rotate(90, 0, 0);



		//target image
		GameObject targetImg = GameObject.Instantiate(targetObj,new Vector3(window.transform.position.x - 0.6421f, window.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		// The image child must keep the name "Img"; Update looks it up to swap its material and to
		// aim the water stream at its position.
		targetImg.name = "Img";
		targetImg.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg.transform.parent = mid1.transform;
		// It starts hidden, like the Target child, and is spawned 0.25 below the target height at
		// z -11 before being parented.
		targetImg.SetActive(false);
		targetImg.transform.localRotation = Quaternion.identity;
		targetImg.transform.Rotate(90, 0, 0);

		window.transform.parent = mid1.transform;
		// Root, window, target and image are all built before the root is added, so a listed
		// window is always complete.
		targetObjs.Add(mid1);


		//A MID 2
		GameObject mid2 = new GameObject();
		mid2.transform.position = new Vector3(-2.1f, 4.3f, 0);
		mid2.AddComponent<WindowController>(); 
		
		//add a window
		GameObject window2 = GameObject.Instantiate(tallWindowObj, new Vector3(-2.1f + 0.325f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		window2.name = "Window"; 
		
		//add panel and target
		mid2.name = "Mid2"; 
		GameObject target2 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target2.AddComponent<TargetController>();
		target2.GetComponent<Renderer>().material = targetMats[0];
		target2.transform.Rotate(new Vector3(90, 180, 0));
		target2.SetActive(false);
		target2.transform.position = new Vector3(window2.transform.position.x - 0.6421f, window2.transform.position.y, window2.transform.position.z);
		target2.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target2.transform.parent = mid2.transform;
		target2.name = "Target";
		target2.transform.localRotation = Quaternion.identity;
		target2.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg2 = GameObject.Instantiate(targetObj,new Vector3(window2.transform.position.x - 0.6421f, window2.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg2.name = "Img";
		targetImg2.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg2.transform.parent = mid2.transform;
		targetImg2.SetActive(false);
		targetImg2.transform.localRotation = Quaternion.identity;
		targetImg2.transform.Rotate(90, 0, 0);
		
		window2.transform.parent = mid2.transform;
		targetObjs.Add(mid2);

		//A MID 3
		GameObject mid3 = new GameObject();
		mid3.transform.position = new Vector3(-0.125f, 4.3f, 0);
		mid3.AddComponent<WindowController>();
		
		//add a window
		GameObject window3 = GameObject.Instantiate(tallWindowObj, new Vector3(-0.125f + 0.325f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		window3.name = "Window"; 
		
		//add panel and target
		mid3.name = "Mid3"; 
		GameObject target3 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target3.AddComponent<TargetController>();
		target3.GetComponent<Renderer>().material = targetMats[0];
		target3.transform.Rotate(new Vector3(90, 180, 0));
		target3.SetActive(false);
		target3.transform.position = new Vector3(window3.transform.position.x - 0.6421f, window3.transform.position.y, window3.transform.position.z);
		target3.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target3.transform.parent = mid3.transform;
		target3.name = "Target";
		target3.transform.localRotation = Quaternion.identity;
		target3.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg3 = GameObject.Instantiate(targetObj,new Vector3(window3.transform.position.x - 0.6421f, window3.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg3.name = "Img";
		targetImg3.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg3.transform.parent = mid3.transform;
		targetImg3.SetActive(false);
		targetImg3.transform.localRotation = Quaternion.identity;
		targetImg3.transform.Rotate(90, 0, 0);
		
		window3.transform.parent = mid3.transform;
		targetObjs.Add(mid3);
		
		//A MID 4
		GameObject mid4 = new GameObject();
		mid4.transform.position = new Vector3(3.475f, 4.3f, 0);
		mid4.AddComponent<WindowController>();
		
		//add a window
		GameObject window4 = GameObject.Instantiate(tallWindowObj, new Vector3(3.475f + 0.35f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		// In this fourth column the window art sits 0.35 right of the root instead of 0.325.
		window4.name = "Window"; 
		
		//add panel and target
		mid4.name = "Mid4"; 
		GameObject target4 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target4.AddComponent<TargetController>();
		target4.GetComponent<Renderer>().material = targetMats[0];
		target4.transform.Rotate(new Vector3(90, 180, 0));
		target4.SetActive(false);
		target4.transform.position = new Vector3(window4.transform.position.x - 0.6421f, window4.transform.position.y, window4.transform.position.z);
		target4.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target4.transform.parent = mid4.transform;
		target4.name = "Target";
		target4.transform.localRotation = Quaternion.identity;
		target4.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg4 = GameObject.Instantiate(targetObj,new Vector3(window4.transform.position.x - 0.6421f, window4.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg4.name = "Img";
		targetImg4.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg4.transform.parent = mid4.transform;
		targetImg4.SetActive(false);
		targetImg4.transform.localRotation = Quaternion.identity;
		targetImg4.transform.Rotate(90, 0, 0);
		
		window4.transform.parent = mid4.transform;
		targetObjs.Add(mid4);

		//A MID 5
		GameObject mid5 = new GameObject();
		mid5.transform.position = new Vector3(5.445f, 4.3f, 0);
		mid5.AddComponent<WindowController>();
		
		//add a window
		GameObject window5 = GameObject.Instantiate(tallWindowObj, new Vector3(5.445f + 0.325f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		window5.name = "Window"; 
		
		//add panel and target
		mid5.name = "Mid5"; 
		GameObject target5 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target5.AddComponent<TargetController>();
		target5.GetComponent<Renderer>().material = targetMats[0];
		target5.transform.Rotate(new Vector3(90, 180, 0));
		target5.SetActive(false);
		target5.transform.position = new Vector3(window5.transform.position.x - 0.6421f, window5.transform.position.y, window5.transform.position.z);
		target5.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target5.transform.parent = mid5.transform;
		target5.name = "Target";  
		target5.transform.localRotation = Quaternion.identity;
		target5.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg5 = GameObject.Instantiate(targetObj,new Vector3(window5.transform.position.x - 0.6421f, window5.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg5.name = "Img";
		targetImg5.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg5.transform.parent = mid5.transform;
		targetImg5.SetActive(false);
		targetImg5.transform.localRotation = Quaternion.identity;
		targetImg5.transform.Rotate(90, 0, 0);
		
		window5.transform.parent = mid5.transform;
		targetObjs.Add(mid5);

		//A MID 6
		GameObject mid6 = new GameObject();
		mid6.transform.position = new Vector3(7.525f, 4.3f, 0);
		mid6.AddComponent<WindowController>();
		
		//add a window
		GameObject window6 = GameObject.Instantiate(tallWindowObj, new Vector3(7.525f + 0.375f, 4.3f, 0.1f), Quaternion.identity) as GameObject;
		// The sixth column uses a 0.375 offset for the window art.
		window6.name = "Window"; 
		
		//add panel and target
		mid6.name = "mid6"; 
		// The root names of this window and the bottom row are lowercase; nothing in this class
		// looks roots up by name.
		GameObject target6 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target6.AddComponent<TargetController>();
		target6.GetComponent<Renderer>().material = targetMats[0];
		target6.transform.Rotate(new Vector3(90, 180, 0));
		target6.SetActive(false);
		target6.transform.position = new Vector3(window6.transform.position.x - 0.6421f, window6.transform.position.y, window6.transform.position.z);
		target6.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target6.transform.parent = mid6.transform;
		target6.name = "Target"; 
		target6.transform.localRotation = Quaternion.identity;
		target6.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg6 = GameObject.Instantiate(targetObj,new Vector3(window6.transform.position.x - 0.6421f, window6.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg6.name = "Img";
		targetImg6.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg6.transform.parent = mid6.transform;
		targetImg6.SetActive(false);
		targetImg6.transform.localRotation = Quaternion.identity;
		targetImg6.transform.Rotate(90, 0, 0);
		
		window6.transform.parent = mid6.transform;
		targetObjs.Add(mid6);



		//A bot1
		GameObject bot1 = new GameObject();
		// The bottom row repeats the top-row columns at y 1.8.
		bot1.transform.position = new Vector3(-4.175f, 1.8f, 0);
		bot1.AddComponent<WindowController>();
		
		//add a window
		GameObject window7 = GameObject.Instantiate(tallWindowObj, new Vector3(-4.175f + 0.325f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window7.name = "Window"; 
		
		//add panel and target
		bot1.name = "bot1"; 
		GameObject target7 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target7.AddComponent<TargetController>();
		target7.GetComponent<Renderer>().material = targetMats[0];
		target7.transform.Rotate(new Vector3(90, 180, 0));
		target7.SetActive(false);
		target7.transform.position = new Vector3(window7.transform.position.x - 0.6421f, window7.transform.position.y, window7.transform.position.z);
		target7.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target7.transform.parent = bot1.transform;
		target7.name = "Target";
		target7.transform.localRotation = Quaternion.identity;
		target7.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg7 = GameObject.Instantiate(targetObj,new Vector3(window7.transform.position.x - 0.6421f, window7.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg7.name = "Img";
		targetImg7.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg7.transform.parent = bot1.transform;
		targetImg7.SetActive(false);
		targetImg7.transform.localRotation = Quaternion.identity;
		targetImg7.transform.Rotate(90, 0, 0);
		
		window7.transform.parent = bot1.transform;
		targetObjs.Add(bot1);

		//A bot2
		GameObject bot2 = new GameObject();
		bot2.transform.position = new Vector3(-2.1f, 1.8f, 0);
		bot2.AddComponent<WindowController>();
		
		//add a window
		GameObject window8 = GameObject.Instantiate(tallWindowObj, new Vector3(-2.1f + 0.325f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window8.name = "Window"; 
		
		//add panel and target
		bot2.name = "bot2"; 
		GameObject target8 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target8.AddComponent<TargetController>();
		target8.GetComponent<Renderer>().material = targetMats[0];
		target8.transform.Rotate(new Vector3(90, 180, 0));
		target8.SetActive(false);
		target8.transform.position = new Vector3(window8.transform.position.x - 0.6421f, window8.transform.position.y, window8.transform.position.z);
		target8.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target8.transform.parent = bot2.transform;
		target8.name = "Target";
		target8.transform.localRotation = Quaternion.identity;
		target8.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg8 = GameObject.Instantiate(targetObj,new Vector3(window8.transform.position.x - 0.6421f, window8.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg8.name = "Img";
		targetImg8.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg8.transform.parent = bot2.transform;
		targetImg8.SetActive(false);
		targetImg8.transform.localRotation = Quaternion.identity;
		targetImg8.transform.Rotate(90, 0, 0);
		
		window8.transform.parent = bot2.transform;
		targetObjs.Add(bot2);
		
		//A bot3
		GameObject bot3 = new GameObject();
		bot3.transform.position = new Vector3(-0.125f, 1.8f, 0);
		bot3.AddComponent<WindowController>();
		
		//add a window
		GameObject window9 = GameObject.Instantiate(tallWindowObj, new Vector3(-0.125f + 0.325f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window9.name = "Window"; 
		
		//add panel and target
		bot3.name = "bot3"; 
		GameObject target9 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target9.AddComponent<TargetController>();
		target9.GetComponent<Renderer>().material = targetMats[0];
		target9.transform.Rotate(new Vector3(90, 180, 0));
		target9.SetActive(false);
		target9.transform.position = new Vector3(window9.transform.position.x - 0.6421f, window9.transform.position.y, window9.transform.position.z);
		target9.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target9.transform.parent = bot3.transform;
		target9.name = "Target";
		target9.transform.localRotation = Quaternion.identity;
		target9.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg9 = GameObject.Instantiate(targetObj,new Vector3(window9.transform.position.x - 0.6421f, window9.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg9.name = "Img";
		targetImg9.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg9.transform.parent = bot3.transform;
		targetImg9.SetActive(false);
		targetImg9.transform.localRotation = Quaternion.identity;
		targetImg9.transform.Rotate(90, 0, 0);
		
		window9.transform.parent = bot3.transform;
		targetObjs.Add(bot3);
		
		//A bot4
		GameObject bot4 = new GameObject();
		bot4.transform.position = new Vector3(3.475f, 1.8f, 0);
		bot4.AddComponent<WindowController>();
		
		//add a window
		GameObject window10 = GameObject.Instantiate(tallWindowObj, new Vector3(3.475f + 0.35f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window10.name = "Window"; 
		
		//add panel and target
		bot4.name = "bot4"; 
		GameObject target10 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target10.AddComponent<TargetController>();
		target10.GetComponent<Renderer>().material = targetMats[0];
		target10.transform.Rotate(new Vector3(90, 180, 0));
		target10.SetActive(false);
		target10.transform.position = new Vector3(window10.transform.position.x - 0.6421f, window10.transform.position.y, window10.transform.position.z);
		target10.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target10.transform.parent = bot4.transform;
		target10.name = "Target";
		target10.transform.localRotation = Quaternion.identity;
		target10.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg10 = GameObject.Instantiate(targetObj,new Vector3(window10.transform.position.x - 0.6421f, window10.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg10.name = "Img";
		targetImg10.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg10.transform.parent = bot4.transform;
		targetImg10.SetActive(false);
		targetImg10.transform.localRotation = Quaternion.identity;
		targetImg10.transform.Rotate(90, 0, 0);
		
		window10.transform.parent = bot4.transform;
		targetObjs.Add(bot4);

		//A bot5
		GameObject bot5 = new GameObject();
		bot5.transform.position = new Vector3(5.445f, 1.8f, 0);
		bot5.AddComponent<WindowController>();
		
		//add a window
		GameObject window11 = GameObject.Instantiate(tallWindowObj, new Vector3(5.445f + 0.325f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window11.name = "Window"; 
		
		//add panel and target
		bot5.name = "bot5"; 
		GameObject target11 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target11.AddComponent<TargetController>();
		target11.GetComponent<Renderer>().material = targetMats[0];
		target11.transform.Rotate(new Vector3(90, 180, 0));
		target11.SetActive(false);
		target11.transform.position = new Vector3(window11.transform.position.x - 0.6421f, window11.transform.position.y, window11.transform.position.z);
		target11.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target11.transform.parent = bot5.transform;
		target11.name = "Target";
		target11.transform.localRotation = Quaternion.identity;
		target11.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg11 = GameObject.Instantiate(targetObj,new Vector3(window11.transform.position.x - 0.6421f, window11.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg11.name = "Img";
		targetImg11.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg11.transform.parent = bot5.transform;
		targetImg11.SetActive(false);
		targetImg11.transform.localRotation = Quaternion.identity;
		targetImg11.transform.Rotate(90, 0, 0);
		
		window11.transform.parent = bot5.transform;
		targetObjs.Add(bot5);
		
		//A bot6
		GameObject bot6 = new GameObject();
		bot6.transform.position = new Vector3(7.525f, 1.8f, 0);
		bot6.AddComponent<WindowController>();
		
		//add a window
		GameObject window12 = GameObject.Instantiate(tallWindowObj, new Vector3(7.525f + 0.375f, 1.8f, 0.1f), Quaternion.identity) as GameObject;
		window12.name = "Window"; 
		
		//add panel and target
		bot6.name = "bot6"; 
		GameObject target12 = (GameObject.CreatePrimitive(PrimitiveType.Plane));
		target12.AddComponent<TargetController>();
		target12.GetComponent<Renderer>().material = targetMats[0];
		target12.transform.Rotate(new Vector3(90, 180, 0));
		target12.SetActive(false);
		target12.transform.position = new Vector3(window12.transform.position.x - 0.6421f, window12.transform.position.y, window12.transform.position.z);
		target12.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		target12.transform.parent = bot6.transform;
		target12.name = "Target";
		target12.transform.localRotation = Quaternion.identity;
		target12.transform.Rotate(90, 0, 0);
		
		
		
		//target image
		GameObject targetImg12 = GameObject.Instantiate(targetObj,new Vector3(window12.transform.position.x - 0.6421f, window12.transform.position.y - 0.25f, -11), Quaternion.identity) as GameObject;
		targetImg12.name = "Img";
		targetImg12.transform.localScale =new Vector3(0.06f, 0.05f, 0.155f);
		targetImg12.transform.parent = bot6.transform;
		targetImg12.SetActive(false);
		targetImg12.transform.localRotation = Quaternion.identity;
		targetImg12.transform.Rotate(90, 0, 0);
		
		window12.transform.parent = bot6.transform;
		// Last window added; with it the list holds 12 roots.
		targetObjs.Add(bot6);
	}
	#endregion

	/// <summary>
	/// The parameter shares the field's name, so the field is reached through this.
	/// </summary>
	void AddToScore(int score)
	{
		this.score += score;
	}
}
