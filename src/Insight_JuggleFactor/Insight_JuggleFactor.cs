/*
 * Runs a two-stage flash-counting test. Red flashes appear on a single centred target in stage 0
 * and on a random one of six targets in stage 1, and the player enters the count on a keypad.
 * Update drives stage setup and the timed flashing, while DoGUI draws instructions, the looping
 * demo, answer entry, feedback, sending and the summary, and moves the flow on from each. Both
 * methods read and write the shared internalState, so a change made by one is picked up by the
 * other on its next call. Each answer is stored as a ResultsData in fullData, which is converted
 * to JSON and sent once after stage 1. The launcher is then told to load the next assessment, and
 * target clicks arrive through CheckClick messages sent upward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using Insight_Launcher;
using Insight_JuggleFactor2;

namespace Insight_JuggleFactor
{
	public class Insight_JuggleFactor : InsightBase
	{
		/// <summary>
		/// Update advances Setup, Wait, Go, Observation and Finish; DoGUI draws and advances Info,
		/// Answer, Feedback, Results and Summary, and also draws Wait, Go and Blank.
		/// </summary>
		enum InternalState
		{
			Info,
			Setup,
			Observation,
			Go,
			Answer,
			Wait,
			Feedback,
			Results,
			Summary,
			Finish,
			Blank
		}

		const int MAX_STAGES = 7;
		/// <summary>
		/// Stage names written into each result; only indices 0 and 1 are reached here, since
		/// NextStage toggles currentStage between those two values.
		/// </summary>
		string[] stages = { "Stage A", "Stage B", "Stage C1", "Stage C2", "Stage D", "Stage E1", "Stage E2" };

		/// <summary>
		/// Collects one ResultsData per answered stage in levelData plus the feedback flag;
		/// converted to JSON once, in the Results state.
		/// </summary>
		Data fullData = new Data();

		public Transform targetPrefab;
		public List<Transform> targetPrefabs = new List<Transform>();
		public bool debugEnabled;
		List<bool> targetChosen = new List<bool>();
		List<int> targetSequence = new List<int>();
		/// <summary>
		/// Indexed by digit 0 to 9 and filled in Start.
		/// </summary>
		Material[] numberMaterials = new Material[10];
		/// <summary>
		/// Touch flag per target id, set by OnTargetClicked and cleared by OnTargetReleased or
		/// ClearTouchFlags; ids come from CheckClick and must stay below 10.
		/// </summary>
		bool[] targetClicked = new bool[10];
		/// <summary>
		/// Target scale per stage index, also used by CreateTargets as the minimum distance between
		/// target centres.
		/// </summary>
		float[] targetSizes = new float[7] { 2.5f, 1.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f };
		/// <summary>
		/// White gap after each red flash, filled by CalculateFlashTimes; 15 slots cover the
		/// largest non-demo flash count of 15.
		/// </summary>
		float[] flashTimes = new float[15];
		/// <summary>
		/// Answer timings for the current stage; cleared in SetupStage and copied into the stage
		/// result by WriteResults.
		/// </summary>
		List<ClickInfo> clickInfo = new List<ClickInfo>();

		/// <summary>
		/// JSON built in the Results state; DrawSummary later splits it at commas for display.
		/// </summary>
		string insightData = string.Empty;

		[SerializeField]
		InternalState internalState = InternalState.Info;
		int currentStage = 0;

		Material white, red;
		/// <summary>
		/// Time.time at which the current red or white phase ends.
		/// </summary>
		float colorTimer;
		/// <summary>
		/// True while the flash is in its red phase.
		/// </summary>
		bool colorChangeOn;
		/// <summary>
		/// Number of red flashes shown in a stage, and so the correct answer.
		/// </summary>
		public int numColorChanges;
		/// <summary>
		/// Completed red flashes; it rises when a red phase turns back to white.
		/// </summary>
		public int colorChangeCount;
		public int answerAttemptsRemaining;
		/// <summary>
		/// Time.time when the answer phase began, used to time the answer.
		/// </summary>
		float clickTimer;
		int highestCorrectSequence;
		int correctSequenceCount;

		/// <summary>
		/// Deadlines that Update checks before leaving the Go and Wait states.
		/// </summary>
		float goStateTimer;
		float waitTimer;

		/// <summary>
		/// Last keypad value entered; WriteResults stores it in the stage result.
		/// </summary>
		int userAnswer;

		Vector2 scrollPosition = Vector2.zero;

		Texture feedbackButtonPositive = null;
		Texture feedbackButtonNegative = null;
		/// <summary>
		/// Defaults to true and is written into fullData as a string in the Results state.
		/// </summary>
		bool feedbackPositive = true;


		void Start()
		{
			Init();

			debugEnabled = Debug.isDebugBuild;

			// Load in all of our assets
			white = Resources.Load("Insight_Assets/Materials/white") as Material;
			red = Resources.Load("Insight_Assets/Materials/red") as Material;
			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			// Load the number materials in from Assets
			for (int i = 0; i < 10; i++) {
				string resourcePath = "Insight_Assets/Materials/" + i.ToString();
				numberMaterials[i] = Resources.Load(resourcePath) as Material;
			}

			// Set world gravity to match the back-facing camera
			Physics.gravity = new Vector3(0, 0, 9.8f);

			insightData = string.Empty;

			targetPrefabs.Clear();
			targetChosen.Clear();

			internalState = InternalState.Info;
			currentStage = 0;
			// The tick count is truncated to int, so each run gets different target positions and
			// flash timings.
			UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
			targetSequence.Clear();

			insightProgress = 0;

			// Set up our state for the demo at start
			hasSentData = false;
			// Demo timer and state are reset so the demo sequence in DoGUI starts from its first
			// step.
			demoTimer = Time.time + 5.0f;
			demoState = 0;

			StartScreenFade(Color.black, 1.5f, 1.0f, 0.0f);

		}

		/// <summary>
		/// Places count targets at random inside a 10 by 10 area around the origin by rejection
		/// sampling, each scaled by the current stage's size; returns false and sets internalState
		/// to Setup when placement keeps failing.
		/// </summary>
		public bool CreateTargets(int count, float minDistance)
		{

			Debug.Log("Creating Targets from state: " + internalState.ToString());

			float minTargetSpacing = targetSizes[currentStage];
			// Keeps each target's edge inside the ±5 area with 0.1 to spare: size 1.0 gives
			// centres between -4.4 and 4.4, and size 2.5 gives -3.65 to 3.65.
			float edgeSpacing = (targetSizes[currentStage] * 0.5f) + 0.1f;

			Debug.Log("Spacing: " + minTargetSpacing + " / Target Size: " + targetSizes[currentStage]);

			// Destroy any old targets first
			for (int i = 0; i < targetPrefabs.Count; ++i)
			{
				// Old targets are destroyed and the lists cleared so indices into targetPrefabs
				// and targetChosen restart at 0.
				Destroy(targetPrefabs[i].gameObject);
			}
			targetPrefabs.Clear();
			targetChosen.Clear();

			List<Vector3> spawnLocations = new List<Vector3>();
			// Restarts CheckClick numbering before the new targets exist, so any CheckClick on
			// them is numbered from 0 as it starts, keeping ids within targetClicked.
			CheckClick.ResetCount();

			Vector3 spawnLocation = Vector3.zero;
			int safetyNet = 0;

			// Pick all of the target locations first
			// Keep picking the position until there are enough in the list
			while (spawnLocations.Count < count)
			{
				bool nearEnough = true;

				// Pick a random spot
				spawnLocation.Set(UnityEngine.Random.Range(-5.0f + edgeSpacing, 5.0f - edgeSpacing), UnityEngine.Random.Range(-5.0f + edgeSpacing, 5.0f - edgeSpacing), 0.0f);

				// A candidate is rejected if its centre is within one target size of any accepted
				// centre; with size 2.5, accepted centres end up more than 2.5 apart.
				foreach (Vector3 cached in spawnLocations)
				{
					// Figure out how far away it is from the others
					float distance = Vector3.Distance(spawnLocation, cached);

					// If it's too close, exit
					if (distance <= minTargetSpacing) {
						nearEnough = false;
						break;
					}
				}

				if (nearEnough == true) {
					spawnLocations.Add(spawnLocation);
				} else {
					// Else, try again but make sure we never end up in an infinite loop
					if (++safetyNet >= 100000) {
						safetyNet = 0;
						Debug.Log("Failed to pick target positions after 100,000 attempts");
						internalState = InternalState.Setup;
						return false;
					}
					continue;
				}
			}

			for (int i = 0; i < spawnLocations.Count; ++i)
			{
				// Each target starts white, is parented to this object so messages CheckClick
				// sends upward reach this script, and is tagged Target.
				Transform target = Instantiate(targetPrefab, spawnLocations[i], Quaternion.identity) as Transform;
				Vector3 newScale = new Vector3(targetSizes[currentStage], targetSizes[currentStage], 1.0f);
				target.localScale = newScale;
				target.GetComponent<MeshRenderer>().material = white;
				target.transform.parent = gameObject.transform;

				target.name = "Target" + i.ToString();

				target.GetComponent<Rigidbody>().velocity = Vector3.zero;
				target.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				// Kinematic bodies are not moved by the scene's gravity or by collisions.
				target.GetComponent<Rigidbody>().isKinematic = true;

				targetPrefabs.Add(target);
				targetChosen.Add(false);

				target.tag = "Target";

			}

			if (demoMode) {
				// In demo mode every object tagged Target in the scene is moved to the Demo layer.
				GameObject[] demoTargets = GameObject.FindGameObjectsWithTag("Target");
				foreach (GameObject target in demoTargets) {
					target.layer = LayerMask.NameToLayer("Demo");
				}
			}

			return true;
		}

		/// <summary>
		/// Only renderers are toggled; colliders and positions are left as they are.
		/// </summary>
		public void ShowTargets(bool show)
		{
			foreach (Transform trans in targetPrefabs)
			{
				trans.GetComponent<Renderer>().enabled = show;
			}
		}

		public void ShuffleTargetSequence()
		{
			for (int i = 0; i < targetSequence.Count; ++i)
			{
				// Each position swaps with a random index anywhere in the list, which can be
				// itself.
				int randPos = UnityEngine.Random.Range(0, targetSequence.Count);
				int tmp = targetSequence[randPos];
				targetSequence[randPos] = targetSequence[i];
				targetSequence[i] = tmp;
			}
		}

		/// <summary>
		/// Gives each target a random impulse of up to 12.5 on x and y; targets whose Rigidbody is
		/// kinematic are not moved by it.
		/// </summary>
		void MoveTargets()
		{
			foreach (Transform trans in targetPrefabs)
			{
				trans.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-12.5f, 12.5f), UnityEngine.Random.Range(-12.5f, 12.5f), 0), ForceMode.Impulse);
			}
		}

		/// <summary>
		/// Zeroes linear and angular velocity of every target, but only outside demo mode.
		/// </summary>
		void StopTargets()
		{
			if (!demoMode)  {
				foreach (Transform trans in targetPrefabs)
				{
					Rigidbody body = trans.GetComponent<Rigidbody>();
					Vector3 noReall = Vector3.zero;
					trans.GetComponent<Rigidbody>().angularVelocity = noReall;
					body.velocity = noReall;
				}
			}
		}

		/// <summary>
		/// Stage 0 advances to 1 and returns false; stage 1 wraps back to 0 and returns true,
		/// meaning both stages are done.
		/// </summary>
		bool NextStage()
		{
			// true -> proceed

			bool ret = false;

			if (currentStage == 0)
			{
				currentStage = 1;
			}
			else if (currentStage == 1)
			{
				currentStage = 0;
				ret = true;
			}

			return ret;
		}

		///////
		// totalTime: showTime: numFlashes: are all advisory
		void CalculateFlashTimes(float totalTime, int numFlashes, float showTime)
		{
			// Example for (20, 12, 0.5): all show time is 6, remaining time is 14, so each of the
			// 12 gaps starts at about 1.167 seconds.
			float remainingTime = totalTime;
			float allShowTime = showTime * numFlashes;

			// First, subtract the show time from the total time to get the time remaining
			remainingTime -= allShowTime;

			// Check that the total Time is not less than the seen time
			if (totalTime < allShowTime) {
				totalTime = allShowTime + 1f;
			}

			// Divide the time evenly between all flashes equally to determine
			// the basic time for a flpas
			float timePerFlash = remainingTime / numFlashes;

			// Clear all the times to empty
			for (int i = 0; i < flashTimes.Length; ++i)
			{
				flashTimes[i] = 0.0f;

				// Fill in the times with the equal amount for each flash
				// to make sure *we* don't know how many flashes total
				if (i < numFlashes) {
					flashTimes[i] = timePerFlash;
				}
			}			

			// Loop through several times and pick two times to decrease and increase
			// This results in (s * 2) adjustments from the base time
			int idx0 = 0, idx1 = 0;
			// Each of the numFlashes * 2 rounds moves an amount from one gap to another, so the
			// gaps differ but their sum stays equal to the remaining time.
			for (int i = 0; i < numFlashes * 2; ++i)
			{
				// Re-rolls until the two gaps differ and the donor is longer than 0.55 seconds.
				do {
					idx0 = UnityEngine.Random.Range(0, numFlashes);
					idx1 = UnityEngine.Random.Range(0, numFlashes);
				} while (idx0 == idx1 || flashTimes[idx0] <= 0.55f);

				// When the donor's excess over 0.55 is at least 0.1, the amount lies between 0.1
				// and that excess, so the donor stays at or above 0.55.
				float decreaseFlashTimeMax = flashTimes[idx0] - 0.55f;
				float decreaseAmount = UnityEngine.Random.Range(0.1f, decreaseFlashTimeMax);
				flashTimes[idx0] -= decreaseAmount;
				flashTimes[idx1] += decreaseAmount;
			}		

			float newTotal = 0.0f;

			for (int i = 0; i < flashTimes.Length; ++i)
			{
				newTotal += flashTimes[i];
			}

			newTotal += allShowTime;

		}

		/// <summary>
		/// Draws six buttons numbered 10 to 15 in two rows of three filling area and returns the
		/// number pressed on this GUI pass, or -1; in demo mode the same layout is drawn as boxes,
		/// so it returns -1.
		/// </summary>
		int GUIKeypad(Rect area)
		{
			int ret = -1;

			GUI.skin = skin;
			int originalFontSize = GUI.skin.button.fontSize;

			// Gap and margin scale with the area width: an 800-wide area gets a gap of 6 and a
			// margin of 20, giving buttons (800 - 52) / 3 ≈ 249.3 wide.
			float shrinkFactor = area.width * 0.0075f;
			float margin = area.width * 0.025f;
			float width = (area.width - ((shrinkFactor * 2f) + (margin * 2f))) / 3f;
			float height = (area.height - ((shrinkFactor * 2) + (margin * 2f))) / 2f;
			float startX = area.x + margin;
			float startY = area.y + margin;

			int buttonNumber = 10;

			for (int y = 0; y < 2; ++y)
			{
				for (int x = 0; x < 3; ++x)
				{
					// Work out our position
					Rect pos = new Rect(startX + (x * (width + shrinkFactor)), startY + (y * (height + shrinkFactor)), width, height);

					if (!demoMode) {
						if (GUI.Button(pos, buttonNumber.ToString(), "LightBlueButton"))
							ret = buttonNumber;				
					} else {
						GUI.Box(pos, buttonNumber.ToString(), "InsightButton");
					}

					++buttonNumber;
				}
			}

			GUI.skin.button.fontSize = originalFontSize;

			return ret;
		}

		/// <summary>
		/// Prepares a stage: targets, a flash count (10 in demo, otherwise 10 to 15, since
		/// Random.Range's int overload excludes 16), the flash gaps and cleared answer timings.
		/// </summary>
		void SetupStage(int stage)
		{
			ClearTouchFlags();

			targetSequence.Clear();

			// Create a shuffled order of targets so that each consecutive is different
			ShuffleTargetSequence();

			switch (stage)
			{
			case 0:
				// The demo uses a shorter fixed sequence of 10 flashes planned over 8 seconds,
				// against 20 seconds in the real test.
				if (demoMode) {
					CreateTargets(1, 0.0f);
					// Stage 0's single target is moved to the origin after its random placement.
					targetPrefabs [0].transform.position = new Vector3 (0f, 0f, 0f);
					numColorChanges = 10;
					colorChangeCount = 0;
					colorChangeOn = false;
					ShowTargets (false);
					CalculateFlashTimes(8f, numColorChanges, 0.2f);
					clickInfo.Clear ();
				} else {
					CreateTargets(1, 0.0f);
					targetPrefabs [0].transform.position = new Vector3 (0f, 0f, 0f);
					numColorChanges = (int)UnityEngine.Random.Range (10, 16);
					colorChangeCount = 0;
					colorChangeOn = false;
					ShowTargets (false);
					CalculateFlashTimes (20f, numColorChanges, 0.5f);
					clickInfo.Clear ();
				}

				break;
			case 1:
				if (demoMode) {
					// Stage 1 uses six targets placed at random.
					CreateTargets(6, 0.0f);
					numColorChanges = 10;
					colorChangeCount = 0;
					colorChangeOn = false;
					ShowTargets(false);
					CalculateFlashTimes(8f, numColorChanges, 0.2f);
					clickInfo.Clear();

				} else {
					CreateTargets(6, 20.0f);
					numColorChanges = (int)UnityEngine.Random.Range(10, 16);
					colorChangeCount = 0;
					colorChangeOn = false;
					ShowTargets(false);
					CalculateFlashTimes(20f, numColorChanges, 0.5f);
					clickInfo.Clear();
				}
				break;
			}
				
			// answerAttemptsRemaining starts at the number of targets created.
			answerAttemptsRemaining = targetPrefabs.Count;
			correctSequenceCount = 0;

			// Re-Show the instructions
			// Check we are not in demo mode
			if (!demoMode) {
				ResetInstructionsScreen();
			}

			ShowTargets(true);

		}

		// Update is called once per frame
		void Update()
		{
	
			// Debug builds only: C starts a cursor movement between two random points and H shows
			// a randomly placed highlight, both inside visibleDisplayRect.
			if (Input.GetKeyDown(KeyCode.C) && Debug.isDebugBuild)
			{
				// Test the cursor

				Vector2 start = new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
				Vector2 target = new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
				StartCursorMovement(start,target,1f);
				//Start Cursor movement from start to target
			}

			if (Input.GetKeyDown(KeyCode.H) && Debug.isDebugBuild)
			{
				// Test the hightlight
				Vector2 highlightPos = new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
				float highlightBoxSize = UnityEngine.Random.Range( visibleDisplayRect.width * 0.125f, visibleDisplayRect.width * 0.25f);
				Rect highlightRect = new Rect(highlightPos.x, highlightPos.y, highlightBoxSize, highlightBoxSize);
				Showhighlight(highlightRect, 5f);
			}

			switch (internalState)
			{
			// Setup runs the stage setup once and switches straight to Observation so it does not
			// repeat on the next frame.
			case InternalState.Setup:
				{
					Debug.Log ("Setting up stage from main code");
					SetupStage(currentStage);
					internalState = InternalState.Observation;					
				}
				break;
			// Resets the stage, blanks the screen and hands control back to the launcher by
			// advancing its assessment index and allowing the next load.
			case InternalState.Finish:
				{
					// Tell the launcher we're done
					// Reset this script to be safe
					currentStage = 0;
					internalState = InternalState.Blank;

					Insight_Launcher.Insight_Launcher.currentAssessment++;
					Insight_Launcher.Insight_Launcher.allowLoad = true;
				}
				break;
			case InternalState.Wait:
				{
					if (Time.time > waitTimer)
					{
						internalState = InternalState.Setup;
					}
				}
				break;
			case InternalState.Go:
				{
					// Go moves to Answer once its deadline passes and starts the answer timer.
					if (Time.time > goStateTimer)
					{
						internalState = InternalState.Answer;
						clickTimer = Time.time;
					}
				}
				break;
			case InternalState.Observation:
				{
					// Block specific updates
					switch (currentStage)
					{
					// Each red phase lasts 0.5 seconds and each white gap lasts
					// flashTimes[colorChangeCount]; the count rises when red turns white. With
					// numColorChanges 2, after two red and two white phases the next toggle turns
					// red again with the count at 2, which triggers the check below.
					case 0:
						if (colorChangeCount <= numColorChanges && Time.time > colorTimer)
						{
							colorChangeOn = !colorChangeOn;
							colorTimer = Time.time + (colorChangeOn ? 0.500f : flashTimes[colorChangeCount]);

							targetPrefabs[0].GetComponent<Renderer>().material = (colorChangeOn ? red : white);

							if (!colorChangeOn)
							{
								colorChangeCount++;
							}
						}

						// That extra red toggle ends observation; targets are hidden in the same
						// frame, so the player sees numColorChanges red flashes.
						if (colorChangeCount >= numColorChanges && colorChangeOn)
						{							
							//Change to the answer stage
							internalState = InternalState.Answer;
							clickTimer = Time.time;
							ShowTargets(false);
						}
						break;
					case 1:
						if (colorChangeCount <= numColorChanges && Time.time > colorTimer)
						{
							colorChangeOn = !colorChangeOn;
							colorTimer = Time.time + (colorChangeOn ? 0.500f : flashTimes[colorChangeCount]);

							// A new random target is picked on every toggle and turns red only
							// during a red phase; the same target can be picked several times in a
							// row.
							int target = UnityEngine.Random.Range(0, targetPrefabs.Count);
							for (int i = 0; i < targetPrefabs.Count; ++i)
							{							
								if (i == target && colorChangeOn)
									targetPrefabs[i].GetComponent<Renderer>().material = red;
								else
									targetPrefabs[i].GetComponent<Renderer>().material = white;
							}

							if (!colorChangeOn)
							{
								colorChangeCount++;
							}
						}

						if (colorChangeCount >= numColorChanges && colorChangeOn)
						{							
							//Change to the answer stage
							internalState = InternalState.Answer;
							clickTimer = Time.time;
							ShowTargets(false);
						}

						break;
					}
				}
				break;
			}
		}

		public override void DoGUI()
		{
			// Useful skip button if we're in debug mode
			GUI.skin = skin;
			if (Debug.isDebugBuild)
			{
				GUI.color = Color.white;
				if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}

			switch (internalState)
			{
			case InternalState.Info:
				{
					// When the instructions screen reports it is done, demo mode ends, Setup
					// starts and colorTimer delays the first flash by one second.
					if (DrawInstructionsScreen(currentStage))
					{
						SetDemoMode (false);
						internalState = InternalState.Setup;
						colorTimer = Time.time + 1.0f;
					}
					// Check if we are in demo mode
					// after the pop up is gone
					if (demoMode) {
						// Demo loop: 0 sets up the stage, 1 plays the flashes (with a highlight in
						// stage 0), 2 shows the keypad while the cursor moves to it, and 3
						// restarts at 0.
						switch (demoState) {
						case 0:
							// Setup the stage
							SetupStage(currentStage);
							demoTimer = Time.time + 1.0f;
							demoState++;

						break;
						case 1:
							// The highlight only restarts once the previous one has finished, and
							// no earlier than one second after setup.
							if(currentStage == 0 && Time.time > demoTimer && highlightState == HighlightState.Finished){
								// The target's screen position from demoCamera gives the
								// highlight's x; y is the vertical centre of the display.
								Vector3 p = demoCamera.WorldToScreenPoint (targetPrefabs [0].transform.position);
								Showhighlight (new Vector2 (p.x, visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f)), visibleDisplayRect.width * 0.25f, 8f);
							}

							// What ever stage it is play the flashing sequence
							if (colorChangeCount <= numColorChanges && Time.time > colorTimer)
							{
								colorChangeOn = !colorChangeOn;
								colorTimer = Time.time + (colorChangeOn ? 0.500f : flashTimes[colorChangeCount]);

								int target = UnityEngine.Random.Range(0, targetPrefabs.Count);
								for (int i = 0; i < targetPrefabs.Count; ++i)
								{							
									if (i == target && colorChangeOn)
										targetPrefabs[i].GetComponent<Renderer>().material = red;
									else
										targetPrefabs[i].GetComponent<Renderer>().material = white;
								}

								if (!colorChangeOn)
								{
									colorChangeCount++;
								}
							}
							//After the lights have finished
							if (colorChangeCount >= numColorChanges && colorChangeOn)
							{							
								//Change to the answer stage
                                Stophighlight();
                                demoState++;
								clickTimer = Time.time;
								ShowTargets(false);

								//Start moving the cursor to the keypad
								StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(visibleDisplayRect.x + (visibleDisplayRect.width * 0.25f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f)), 1.0f);


							}
							break;
						case 2:
							GUI.color = Color.white;
							GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.0375);
							GUI.skin.label.alignment = TextAnchor.MiddleCenter;
							GUI.Label(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.2f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.05f), visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Please enter the number of red dots:");
							GUIKeypad(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.1f),visibleDisplayRect.y + (visibleDisplayRect.height * 0.25f), visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.7f));

							// The demo waits for the cursor to arrive before it loops.
							if(demoCursorState == CursorState.Finished){
								demoState++;
							}

							break;
						case 3:
							// Restart the demo phase
							demoState = 0;
							break;
						}
					}
				}
				break;
			case InternalState.Wait:
				{
					// Wait dims the whole display with a half-transparent black overlay.
					FillColor(new Rect(visibleDisplayRect.x,visibleDisplayRect.y,visibleDisplayRect.width, visibleDisplayRect.height), new Color(0,0,0,0.5f));
				}
				break;
			case InternalState.Go:
				{
					FillColor(new Rect(visibleDisplayRect.x,visibleDisplayRect.y,visibleDisplayRect.width, visibleDisplayRect.height), new Color(0,0,0,0.5f));

					GUI.color = Color.white;

					GUI.skin = skin;
					// The GO label font is a fifth of the display width.
					GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.2f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					GUI.Label(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), "GO!");

				}
				break;
			case InternalState.Setup:
				break;
			case InternalState.Observation:
				break;
			case InternalState.Answer:
				{
					int number = -1;
					bool correct = false;
					float answerTime = 0.0f;

					switch (currentStage)
					{
					case 0:
					case 1:
						GUI.skin = skin;
						GUI.color = Color.white;
						GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.0375);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.Label(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.2f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.05f), visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Please enter the number of red dots:");
						GUI.skin = null;
						number = GUIKeypad(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.1f),visibleDisplayRect.y + (visibleDisplayRect.height * 0.25f), visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.7f));
						break;
					}

					// number stays -1 until a keypad button is pressed, so results are recorded
					// only on the pass where a button is clicked.
					if (number >= 0)
					{						
						// Answer time counts from when the Answer state was entered.
						answerTime = Time.time - clickTimer;
						if (number == numColorChanges)
						{

							PlaySound(click, 1f);
							
							userAnswer = number;
							if (++correctSequenceCount > highestCorrectSequence)
								highestCorrectSequence = correctSequenceCount;

							correctSequenceCount++;
							correct = true;
						}
						else
						{
							PlaySound(click, 1f);

							userAnswer = number;
							// A wrong answer resets the run of correct answers.
							correctSequenceCount = 0;
						}

						// This answer is added before WriteResults copies clickInfo into the stage
						// result.
						clickInfo.Add(new ClickInfo(answerTime, correct));

						clickTimer = Time.time;

						// Write out the results for the current sequence
						WriteResults();

						// Increment the stage (if necessary)
						bool thisStateComplete = NextStage();

						// After stage 0 the demo is switched on for stage 1's instructions; after
						// stage 1 it is switched off and feedback follows.
						SetDemoMode (!thisStateComplete);

						internalState = (thisStateComplete) ? InternalState.Feedback : InternalState.Info;
					}
				}
				break;
			case InternalState.Feedback:
				{
					// When feedback is not requested, it counts as positive and the question is
					// skipped.
					if(!getFeedback){
						feedbackPositive = true;
						internalState = InternalState.Results;
					}else{
						GUI.skin = skin;
						GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.2f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.1f), visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

						if(GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.1f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.4f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f),feedbackButtonPositive)){
							feedbackPositive = true;
							internalState = InternalState.Results;
						}
						if(GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.7f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.4f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f),feedbackButtonNegative)){
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}
				}
				break;
			case InternalState.Results:
				{
					// Data is packaged and sent only once; later passes wait until the launcher
					// stops transmitting before moving to Summary.
					if (!hasSentData)
					{
						fullData.feedbackPositive = feedbackPositive.ToString();

						// First, package the data
						insightData = JsonMapper.ToJson(fullData);

						// Then, submit the data to the server
						StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "JuggleFactor1", "1.0"));

						hasSentData = true;
					}
					else if (!Insight_Launcher.Insight_Launcher.isTransmitting)
					{
						internalState = InternalState.Summary;
						// insightProgress rises once, when the send has finished.
						insightProgress++;
					}					
				}
				break;
			case InternalState.Summary:
				{

					// When debugEnabled is set, the sent JSON is shown with a continue button;
					// otherwise Summary passes straight to Finish.
					if (debugEnabled) {
						GUI.skin = skin;
						DrawSummary();

						// Also draw an onscreen exit box
						if (GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.4f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.8f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.125f), "CONTINUE","LightBlueButton"))
						{
							internalState = InternalState.Finish;	
						}
					} else {
						internalState = InternalState.Finish;
					}

				}
				break;
			case InternalState.Blank:
				{
					// Blank covers the whole screen in black, not just the visible display.
					FillColor(new Rect(0f,0f,Screen.width,Screen.height),Color.black);
				}
				break;
			default:
				break;
			}
		}

		public override void PreGUI()
		{
			base.PreGUI();
		}

		public override void EndGUI()
		{
			base.EndGUI();
		}

		/// <summary>
		/// Only acts when currentStage is above 1 during Answer, where a click on the background
		/// surface is recorded as a miss.
		/// </summary>
		void OnClickSurfaceClicked()
		{
			// If we are past stage 1 and we are currently in the answer state
			// Then make it a miss
			if (currentStage > 1 && internalState == InternalState.Answer)
			{
				PlaySound(click, 1f);
				
				correctSequenceCount = 0;
				
				clickInfo.Add(new ClickInfo(Time.time - clickTimer, false));
				clickTimer = Time.time;
			}
		}

		void OnClickSurfaceReleased()
		{

		}

		public void OnTargetClicked(int targetID)
		{
			// Flags are only set while answering, and clearing first leaves only the latest
			// touched target flagged.
			if (internalState == InternalState.Answer) {
				ClearTouchFlags ();
				targetClicked [targetID] = true;
			}
		}

		public void OnTargetReleased(int targetID)
		{
			// Release clears the flag whatever the state.
			targetClicked[targetID] = false;
		}

		// Helper Funcs

		void ClearTouchFlags()
		{
			for (int i = 0; i < 10; ++i)
			{
				targetClicked[i] = false;
			}
		}

		/// <summary>
		/// Builds one ResultsData for the current stage. Total answer time is the sum of each
		/// clickTime parsed back to float, and scoreDifference is the absolute gap: a correct count
		/// of 12 answered as 10 gives 2. It runs before NextStage, so stageID names the stage just
		/// answered.
		/// </summary>
		void WriteResults()
		{			
			ResultsData dataRes = new ResultsData();
			float totalAnswerTime = 0.0f;

			foreach (ClickInfo click in clickInfo)
			{				
				dataRes.clickInfo.Add(click);
				totalAnswerTime += float.Parse(click.clickTime);
			}

			dataRes.totalAnswerTime = totalAnswerTime.ToString();
			dataRes.correctAnswer = numColorChanges;
			dataRes.usersAnswer = userAnswer;
			dataRes.scoreDifference = Mathf.Abs(dataRes.correctAnswer - dataRes.usersAnswer);

			dataRes.stageID = stages[currentStage];

			fullData.levelData.Add(dataRes);
		}

		/// <summary>
		/// Lists insightData split at commas, one piece per row, in a scroll view; row height is
		/// screen height divided by font size, so a width of 1000 gives font 20 and a height of 800
		/// gives rows 40 high.
		/// </summary>
		void DrawSummary()
		{
			float height = 0f;
			float width = 0f;
			Rect screenRect = visibleDisplayRect;
			float fontSize = (int)(screenRect.width/50);
			GUI.skin.label.fontSize = (int)fontSize;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = Color.white;
			string[] outputArray = insightData.Split(',');
			scrollPosition = GUI.BeginScrollView(new Rect(screenRect.x + (screenRect.width * 0.1f), screenRect.y + (screenRect.height * 0.1f), screenRect.width * 0.8f, screenRect.height * 0.75f), scrollPosition, new Rect(0f,0f,screenRect.width *0.6f, (float)(outputArray.Length+2) * (screenRect.height/fontSize)));
			foreach(string str in outputArray){
				GUI.Label(new Rect(width, screenRect.height *0.05f + height, screenRect.width * 0.75f, screenRect.height/(fontSize/2)), str);
				height += screenRect.height / fontSize;
			}
			GUI.EndScrollView();
		}
	}
}
