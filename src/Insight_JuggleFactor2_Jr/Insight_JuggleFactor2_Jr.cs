/*
 * Runs a Unity memory-sequence test in which a row of eggs shows numbers one at a time and the
 * player then taps the eggs in that same order. One MonoBehaviour drives it with an InternalState
 * machine split across Update and DoGUI: Info shows instructions and a looping demo, Setup counts
 * down and builds a trial, Observation reveals the sequence, Go opens answering, Answer scores
 * taps, and Wait decides whether to retry, move to the next trial or move to the next stage. Both
 * methods read and write the same counters, such as colorChangeCount, trialCounter, currentStage
 * and failedRound, so the order in which states set them matters. When a stage ends, WriteResults
 * appends its statistics to fullData. After the last stage, Feedback and Results send that data as
 * JSON through the launcher, then Summary and Finish hand control back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace Insight_JuggleFactor2_Jr
{
	/// <summary>
	/// Depends on many inherited members from InsightBaseJr, such as colorTimer, demoMode,
	/// demoState, the sound clips, the cursor demo state, screenSize and the countdown and
	/// instruction screens, so changes to that base class affect this flow.
	/// </summary>
	public class Insight_JuggleFactor2_Jr : InsightBaseJr
	{
		/// <summary>
		/// Update handles Setup, Observation, Go, Wait and Finish, and DoGUI handles Info, Answer,
		/// Feedback, Results, Summary and Blank. Setup and Wait have work in both methods.
		/// </summary>
		private enum InternalState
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

		/// <summary>
		/// currentStage starts at 3 and goes up by one after each completed stage, so stages 3 and
		/// 4 are played and reaching 5 leads to Feedback.
		/// </summary>
		private const int MAX_STAGES = 5;
		
		//target resources
		public GameObject targetPrefab;
		
		/// <summary>
		/// Set from the tick or cross answer in Feedback, or forced to true when no feedback is
		/// asked for, then stored in fullData before sending.
		/// </summary>
		private bool feedbackPositive = true;
		
		public bool debugEnabled = false;		// flag to turn on debug messages
		/// <summary>
		/// Each played stage adds one ResultsData to levelData in WriteResults, and the whole
		/// object is serialized once in Results.
		/// </summary>
		private Data fullData = new Data();		// data to be uploaded to the server
		
		/// <summary>
		/// Holds the JSON sent in Results. DrawSummary splits it on commas for display.
		/// </summary>
		private string insightData = string.Empty;
		
		/// <summary>
		/// Serialized so the current state can be watched in the Unity inspector.
		/// </summary>
		[SerializeField]	
		private InternalState internalState;

		/// <summary>
		/// Indexed directly by currentStage in WriteResults, so index 3 labels the first played
		/// stage and index 4 the second.
		/// </summary>
		private string[] stages = new string[] {
			"Stage 0", 
			"Stage 1", 
			"Stage A", 
			"Stage B", 
			"Stage C", 
			"Stage D", 
			"Stage E"};

		/// <summary>
		/// Start and NextStage set this back to 3, while Finish sets it to 0. currentStage-3
		/// selects the instruction set in Info.
		/// </summary>
		public int currentStage = 3;			// current running set
		
		// targets
		public List<Transform> targetPrefabs = new List<Transform>();
		/// <summary>
		/// Assigned a prefab in the inspector, then replaced in Start by a spawned instance that
		/// later appears as a distraction during stage 4.
		/// </summary>
		public GameObject brianMonster;
		public List<GameObject> brianMonsters = new List<GameObject>();
		/// <summary>
		/// Holds target indices in the order their numbers are shown and must be tapped. SetupStage
		/// fills it as 0..n-1.
		/// </summary>
		private List<int> targetSequence = new List<int>();	
		/// <summary>
		/// Holds one flag per target, set once that egg has been tapped in the current trial, so a
		/// second tap on the same egg is ignored.
		/// </summary>
		public List<bool> targetChosen = new List<bool>();
		/// <summary>
		/// Sized for at most ten targets. OnTargetClicked sets one entry, and Answer reads and
		/// clears them.
		/// </summary>
		private bool[] targetClicked = new bool[10];
		private Material brianMat;
		private Material numberBackground;
		private Material eggTopMat;
		private Material eggBotMat;
		/// <summary>
		/// Index 0 is the plain egg material. Indices 1 to 7 hold the digit shown during
		/// Observation, where target i uses entry i+1.
		/// </summary>
		private Material[] numberMaterials = new Material[8];
		/// <summary>
		/// Only indices 1 to 7 are loaded. Answer picks numCount+1 so an opened egg shows the order
		/// in which it was tapped.
		/// </summary>
		private Material[] numBGMaterials = new Material[8];
		/// <summary>
		/// Flips every second during Observation. The target's number appears on the "on" half, and
		/// the sequence index moves forward on the "off" half.
		/// </summary>
		private bool colorChangeOn = false;
		/// <summary>
		/// Set to the target count. Observation stops once colorChangeCount reaches it on an "off"
		/// step.
		/// </summary>
		public int numColorChanges = 0;
		/// <summary>
		/// Has three uses: it is the index of the number being shown during Observation, the index
		/// of the next expected target during Answer, and the count of eggs the demo cursor has
		/// opened.
		/// </summary>
		public int colorChangeCount = 0;
		private float movementTimer;
		/// <summary>
		/// Only set for stages above 4. It holds Observation until movementTimer has passed.
		/// </summary>
		private bool targetsMoving = false;
		
		/// <summary>
		/// Counts trials within a stage. It indexes targetSizes and targetsPerTrial and is reset to
		/// 0 when a stage starts or the test finishes.
		/// </summary>
		private int trialCounter;

		/// <summary>
		/// Overwritten in SetupStage with targetsPerTrial.Length, so a stage has six trials with 2
		/// to 7 targets.
		/// </summary>
		private int trialCount = 1;
		
		// correct clicks
		public int answerAttemptsRemaining;			// number of answers left in the current trial
		/// <summary>
		/// Restarted in Go, after each accepted tap, and on a click-surface press, so each recorded
		/// time covers only the span since the last of these.
		/// </summary>
		private float clickTimer = 0.0f;			// time to record click time
		
		// test settings
		private float[] targetSizes = new float[] {2.75f, 2.5f, 2.25f, 2f, 1.75f, 1.5f, 1.25f};	// size of the targets in each trial
		/// <summary>
		/// Only CalculateFlashTimes writes to this array.
		/// </summary>
		private float[] flashTimes = new float[15];									// used to store individual flash speed of each target
		
		/// <summary>
		/// Set to 1.5 seconds after the last egg animation ends, and Update's Wait state acts once
		/// it has passed.
		/// </summary>
		private float waitTimer;
		/// <summary>
		/// Cleared only when trial 0 is set up with no failed attempts, so it collects taps from
		/// every trial of a stage, retries included, until WriteResults sums them.
		/// </summary>
		private List<ClickInfo> clickInfo = new List<ClickInfo>();

		// results data
		public int highestCorrectSequence = 0; 		// largest correct sequence set completed by pupil
		public int correctSequenceCount = 0;		// current correct sequence by pupil
		private int scoreDifference = 0;			// how many extra/fewer targets than the current challenge
		public int failedTrials = 0;				// number of consecutive failed rounds (max 2)
		public bool failedRound = false;			// was a target incorrectly clicked
		public int totalCirclesInTest = 0;			// total number of circles generated in each individual test (sum of targets in each trial)
		
		// bubbles
		private int randNum;
		/// <summary>
		/// Counts taps in the current trial and is reset for every target in CreateTargets. Answer
		/// uses it to choose which order number an opened egg shows.
		/// </summary>
		private int numCount;
		
		// setup
		private int[] targetsPerTrial = new int[] {2, 3, 4, 5, 6, 7};

		// scroll
		private Vector2 scrollPosition = Vector2.zero;
		
		// ui
		public bool showInstructions = true;
		/// <summary>
		/// Answer sets this to false while any egg-opening or number animation is still playing,
		/// which delays the move to Wait.
		/// </summary>
		private bool canFinish = true;
		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;
		/// <summary>
		/// Makes the demo cursor open only one egg for each cursor move. A new move sets it to
		/// false.
		/// </summary>
		private bool selected = false;
        
        // Use this for initialization
		void Start()
		{
			// Init comes from the base class and runs before any of the local setup below.
			Init();
			
			debugEnabled = Debug.isDebugBuild;
			
			// Resources.Load returns null for a missing path, and the "as" casts keep that null,
			// so a renamed asset shows up later as a null material or texture.
			brianMat = Resources.Load("JR Insight Monsters/Materials/brian") as Material;
			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			// Index 0 takes the egg material, and each other index loads a digit material and a
			// background material named by i.
			for(int i=0; i<8; i++)
			{
				if(i == 0)
				{
					numberMaterials[i] = Resources.Load("JR Insight Monsters/Materials/egg") as Material;
				}
				else
				{
					string numberMatString = "JR Insight Monsters/Materials/" + i;
					numberMaterials[i] = Resources.Load(numberMatString) as Material;
				
					string numBGMatString = "JR Insight Monsters/Materials/n" + i;
					numBGMaterials[i] = Resources.Load(numBGMatString) as Material;	
				}
			}
			
			// Gravity is pointed along +z, into the scene, instead of the Unity default along -y.
			Physics.gravity = new Vector3(0, 0, 9.8f);
			
			insightData = string.Empty;	
			targetPrefabs.Clear();
			targetChosen.Clear();

			internalState = InternalState.Info;
			currentStage = 3;
			
			// Seeds Unity's random generator from the clock ticks truncated to int, so target
			// layouts and distractors differ from run to run.
			UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
			
			
			targetSequence.Clear();
			
			hasSentData = false;
			
			// demoTimer and demoState belong to the base class and drive the demo steps in Info.
			demoTimer = Time.time + 5f;
			demoState = 0;
			
			// Starts a fade from black at the start of the test.
			StartScreenFade(Color.black,3f,1f,0f);
			
			
			// Replaces the inspector reference with a live instance at the origin and hides its
			// renderer until stage 4 shows it.
			brianMonster = Instantiate(brianMonster , new Vector3(0,0,0), Quaternion.identity) as GameObject;
			brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = false;
		}

		// create a set number of random targets
		public bool CreateTargets(int count, float minDistance)
		{
			// The spacing size is 10% larger than the drawn scale. For example, trial 0 draws eggs
			// at 2.75 but keeps centres more than 3.025 apart.
			float targetSize = targetSizes[trialCounter] * 1.1f;	// targets are scaled to fit

			// The radius keeps every centre at least one radius inside the area. For trial 0, x
			// falls in [-3.4875, 3.4875] and y in [-3.4875, 2.9875].
			float targetRadius = targetSize * 0.5f;
			// remove any, if any, existing targets
			for(int i=0; i<targetPrefabs.Count; i++)
				Destroy(targetPrefabs[i].gameObject);
			
			targetPrefabs.Clear();
			targetChosen.Clear();
			
			List<Vector3> _targetPositions = new List<Vector3>();	// position of all targets once place

			// CheckClick's counter is reset before new targets exist.
			CheckClick.ResetCount();
			
			Vector3 randomPos = Vector3.zero;
			int zeroCounter = 0;
			// iterate until all targets have been assigned with no collisions with each other
			while(_targetPositions.Count < count)
			{
				bool isPlaceable = true;
				
				// Each attempt draws a new point in the x-y plane at z = 0. The top limit of 4.5
				// leaves less room above than below.
				randomPos.Set(UnityEngine.Random.Range(-5f + targetRadius, 5f - targetRadius),
								UnityEngine.Random.Range(-5f + targetRadius, 4.5f - targetRadius),
								0);

				// check each position agains all others in the list to ensure no overlaps or being too close
				foreach(Vector3 pos in _targetPositions)
				{
					// A candidate is rejected when its distance to any placed centre is at most
					// targetSize, which means centres closer than 1.1 egg widths.
					float distance = Vector3.Distance(randomPos, pos);
					// no overlapping and no touching
					if(distance <= targetSize)
					{
						Debug.Log("Failed distance: " + distance.ToString("F2"));
						// failed
						isPlaceable = false;	
						break;
					}
				}
				// all targets checked and this position is viable
				if(isPlaceable)
				{
					// Points are accepted one at a time and never moved, so a crowded early layout
					// can force many rejections later.
					_targetPositions.Add(randomPos);
				}
				// count the attempts to stop an infinite loop in such a small free area to place targets in
				else if(++zeroCounter >= 100000)
				{
					// something has gone very wrong
					zeroCounter = 0;
					// failed
					Debug.Log("Failed to pick target positions after 100,000 attempts");
					// On failure the state goes back to Setup and nothing is instantiated, while
					// the previous targets have already been destroyed.
					internalState = InternalState.Setup;
					return false;
				}
			}
			
			// create targets
			for(int i=0; i<_targetPositions.Count; i++)
			{
				
				Transform prefab;

				// Each target is spawned from targetPrefab at its chosen point, so the list order
				// matches the placement order.
				GameObject tempObj = Instantiate(targetPrefab, _targetPositions[i] , Quaternion.identity) as GameObject;
				prefab = tempObj.transform;

				// The z scale stays 1, so only x and y change from trial to trial.
				Vector3 targetScale = new Vector3(targetSizes[trialCounter], targetSizes[trialCounter],  1);

				prefab.localScale = targetScale;
				prefab.transform.parent = this.gameObject.transform; // put in game world
				prefab.name = "Target"+ i.ToString();

				targetPrefabs.Add(tempObj.transform);

				// A new target shows only the closed egg. Its number, opened shell and number
				// badge stay hidden until Observation or Answer turn them on.
				targetPrefabs[i].Find("Egg").GetComponent<Renderer>().enabled = true;
				targetPrefabs[i].Find("Num").GetComponent<Renderer>().enabled = false;
				
				// Target i shows digit i+1, so up to seven targets are covered by the eight-slot
				// material array.
				targetPrefabs[i].Find("Num").GetComponent<Renderer>().material = numberMaterials[i+1];
				targetPrefabs[i].Find("EggBack").GetComponent<Renderer>().enabled = false;
				targetPrefabs[i].Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
				targetPrefabs[i].Find("EggBot").GetComponent<Renderer>().enabled = false;
				targetPrefabs[i].Find("NumBG").GetComponent<Renderer>().enabled = false;
				targetPrefabs[i].Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
				// This starting badge is overwritten in Answer with the tap order.
				targetPrefabs[i].Find("NumBG").Find("Number").GetComponent<Renderer>().material = numBGMaterials[i+1];
				// targetChosen gains one false entry per target, so its indices line up with
				// targetPrefabs.
				targetChosen.Add(false);
				
				prefab.tag = "Target";
				// numCount is reset inside the loop, so it ends at 0 whenever at least one target
				// is created.
				numCount = 0;
			}
			
			// In demo mode every object tagged "Target" is moved to the "Demo" layer, so the demo
			// can be drawn or handled apart from normal play.
			if(demoMode)
			{
				GameObject[] tempTargets = GameObject.FindGameObjectsWithTag("Target");
				
				foreach(GameObject temp in tempTargets)
				{
					temp.layer = LayerMask.NameToLayer("Demo");
				}
			}
			
			Debug.Log("Created " + targetPrefabs.Count.ToString() + " targets");
			return true;
		}

		// turn on/off targets if in range of visibility (is visible)
		public void ShowTargets(bool show)
		{
			// Only logs the request. Visibility is controlled by the renderer toggles elsewhere.
			Debug.Log("Show targets: " + show.ToString());
		}

		// shuffle order function for random flash sequence
		public void ShuffleTargetSequence()
		{
			// Swaps each position with a random position taken from the whole list, so the result
			// is always a permutation of the original entries.
			for(int i=0; i<targetSequence.Count; ++i)
			{
				int randomindex = UnityEngine.Random.Range(0, targetSequence.Count);
				int temp = targetSequence[randomindex];
				targetSequence[randomindex] = targetSequence[i];
				targetSequence[i] = temp;
			}
		}
		
		private void MoveTargets()
		{
		}
		
		private void StopTargets()
		{
		}
		
		private bool NextStage()
		{
			// Ends a full run at stage 5: stage 2 is moved to 3 and then bumped to 4, and stage 5
			// is bumped to 6, which resets to 3 and returns true.
			bool finished = false;
			
			// show instructions every time
			showInstructions = true;
			
			// Moving from stage 2 also clears failedTrials, so failures from the trial stages do
			// not count against the core stages.
			if(currentStage == 2)
			{
				failedTrials = 0;	// reset in the switch from trials to core
				currentStage = 3;	// we need to skip the save this time
			}
			
			// bump to the next stage
			if(++currentStage >= 6)
			{
				Debug.Log("Finished all stages of JF2");
				
				failedTrials = 0;
				// Resets to 3 so that a replay starts at the first core stage.
				currentStage = 3;			// reset in case we're playing again
				finished = true;
			}
			
			if(finished == false)
				Debug.Log("JF2 running setup for stage " + currentStage);
			
			return finished;
		}
		
		private void CalculateFlashTimes(float totalTime, int numFlashes, float showTime)
		{
			// The free time is what remains after every flash gets its showTime. With totalTime
			// 10, numFlashes 4 and showTime 1, timeToShow is 4 and 6 seconds remain.
			float currentTime = totalTime;
			float timeToShow = showTime*numFlashes;
			currentTime -= timeToShow;
			
			if(totalTime < timeToShow)	// allow min time for change
				totalTime = timeToShow + 1;
			
			// The free time is first split evenly, 1.5 seconds each in the example, and slots
			// beyond numFlashes are set to zero.
			float timeEach = currentTime / (float)numFlashes;
			
			// dummy setup
			for(int i=0; i<flashTimes.Length; ++i)
			{
				flashTimes[i] = 0.0f;
				
				if(i < numFlashes)
					flashTimes[i] = timeEach;
			}

			// swap time around
			int indexA = 0;
			int indexB = 0;
			// Runs 2×numFlashes random transfers between two different slots. Each transfer takes
			// from a slot with more than 0.55 and leaves it at least 0.55, so the total stays
			// unchanged.
			for(int i=0; i<numFlashes*2; ++i)
			{
				// random select
				do
				{
					// Both indices come from the active slots only, because the upper bound of
					// Random.Range for ints is exclusive.
					indexA = UnityEngine.Random.Range(0, numFlashes);
					indexB = UnityEngine.Random.Range(0, numFlashes);
				}while((indexA == indexB) || (flashTimes[indexA] <= 0.55f));
	
				float dif = flashTimes[indexA] - 0.55f;
				float change = UnityEngine.Random.Range(0.1f, dif);	// random amount to change

				flashTimes[indexA] -= change;
				flashTimes[indexB] += change;
			}
			
			// count adds up all slots plus the show time, which gives back the original total
			// time.
			float count = 0;
			
			for(int i=0; i<flashTimes.Length; ++i)
				count += flashTimes[i];
			
			
			// add in show
			count += timeToShow;
		}
		
		private void SetupStage(int stage)
		{
			// Clears the per-trial state before new targets exist, so stale taps or sequence
			// entries cannot carry into the new trial.
			scoreDifference = 0;	// clear each time so that it's just the round failed
			ClearTouchFlags();
			targetsMoving = false;
			targetSequence.Clear();
			
			// Trial count comes from the targetsPerTrial table, giving six trials per stage. The
			// return value of CreateTargets is not checked.
			trialCount = targetsPerTrial.Length;
			
			// create targets
			CreateTargets(targetsPerTrial[trialCounter], 5f);

			// create the sequence in which the targets will flash in
			for(int i=0; i<targetPrefabs.Count; ++i)
				targetSequence.Add(i);
			
			// There is one number reveal per target, and the sequence is 0..n-1 unless it is
			// shuffled.
			numColorChanges = targetPrefabs.Count;
			colorChangeCount = 0;
			colorChangeOn = false;
			
			ShowTargets(false);

			// In live play, and only on the first attempt at trial 0, the stage's click log and
			// circle total are cleared. Retries add their circles again, so passing six trials
			// straight gives 2+3+4+5+6+7 = 27.
			if(!demoMode)
			{
				// only clear list in first round
				if(trialCounter == 0 && failedTrials == 0)
				{
					clickInfo.Clear();
					Debug.Log("Clearing circle count");
					totalCirclesInTest = 0;
				}
				
				Debug.Log("Adding " + targetsPerTrial[trialCounter] + " to circle count");
				totalCirclesInTest += targetsPerTrial[trialCounter];
				failedRound = false;
			}
				
			// The player gets exactly one tap per target, and each accepted tap uses up one.
			answerAttemptsRemaining = targetPrefabs.Count;
			correctSequenceCount = 0;
			
			// In live play failedRound has just been cleared, so highestCorrectSequence resets
			// whenever trial 0 is set up. In demo mode the reset depends on the previous round.
			if(trialCounter == 0 && failedRound == false)
				highestCorrectSequence = 0;
			
			if(!demoMode)
			{
				// This rewinds the base class instruction screens, so the next Info visit starts
				// from the first page.
				ResetInstructionsScreen();
			}
			
			ShowTargets(true);
		}

		// Update is called once per frame
		void Update()
		{
			// Update and DoGUI both switch on internalState, so a state can be advanced by either
			// method in the same frame.
			switch(internalState)
			{
				case InternalState.Setup:
				{
					// The stage is built only after the countdown reports that it is done. While
					// it runs, DoGUI hides the eggs and draws the countdown.
					if(DrawCountdownScreen())
					{
						// move onto create
						SetupStage(currentStage);
						internalState = InternalState.Observation;
					}
					break;	
				}
				
				// Finish resets the counters, blanks the screen and advances the launcher's
				// assessment index so that the next test can load.
				case InternalState.Finish:
				{
					trialCounter = 0;
					currentStage = 0;
					internalState = InternalState.Blank;
					
					Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
					Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
					InsightBaseJr.insightProgress++;
					
					StartScreenFade(Color.black,1f,0f,1f); //	fade in 
					break;	
				}
				
				case InternalState.Wait:
				{
					// Waits 1.5 seconds after the egg animations end, then chooses between retry,
					// next trial, next stage or feedback.
					if(Time.time > waitTimer)
					{
						// Passing the last trial of a stage writes its results before currentStage
						// goes up, so stages[currentStage] names the stage that was just played.
						if(!failedRound)
						{
							Debug.Log("You passed the trial: trial " + trialCounter + " of " + trialCount);
							// passed round ok with completed answer
							
							if(++trialCounter < trialCount)
							{
								// A pass clears the failure count, so failedTrials counts failed
								// attempts in a row for the current trial only.
								failedTrials = 0;
								
								foreach(Transform target in targetPrefabs)
								{
									target.Find("Egg").GetComponent<Renderer>().enabled = false;
									target.Find("EggBack").GetComponent<Renderer>().enabled = false;
									target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
									target.Find("EggBot").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
								}
								
								internalState = InternalState.Setup;
							}
							else
							{
								// completed entire stage (all trials)
								WriteResults();
								
								// After stage 3 the value becomes 4 and the next stage begins.
								// After stage 4 it becomes 5, which leads to Feedback.
								if(++currentStage >= MAX_STAGES)	// last stage - goes straight to results
								{
									foreach(Transform target in targetPrefabs)
									{
										target.Find("Egg").GetComponent<Renderer>().enabled = false;
										target.Find("EggBack").GetComponent<Renderer>().enabled = false;
										target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
										target.Find("EggBot").GetComponent<Renderer>().enabled = false;
										target.Find("NumBG").GetComponent<Renderer>().enabled = false;
										target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
									}
									
									ShowTargets(false);
									internalState = InternalState.Feedback;
								}
								else
								{
									foreach(Transform target in targetPrefabs)
									{
										target.Find("Egg").GetComponent<Renderer>().enabled = false;
										target.Find("EggBack").GetComponent<Renderer>().enabled = false;
										target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
										target.Find("EggBot").GetComponent<Renderer>().enabled = false;
										target.Find("NumBG").GetComponent<Renderer>().enabled = false;
										target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
									}
									
									// Before the next stage the instructions and demo are shown
									// again from trial 0.
									SetDemoMode(true);
									trialCounter = 0;
									demoState = 0;
									failedTrials = 0;
									internalState = InternalState.Info;
								}
							}
						}
						else
						{
							Debug.Log("you failed the trial");
							// failed round so either try setup again or move on to the next stage after failing twice
							if(++failedTrials >= 2)
							{
								// A second failure on the same trial ends the stage. The results
								// are still written and the test moves on as if the stage had been
								// passed.
								Debug.Log("Going to info state after failing twice");
								foreach(Transform target in targetPrefabs)
								{
									target.Find("Egg").GetComponent<Renderer>().enabled = false;
									target.Find("EggBack").GetComponent<Renderer>().enabled = false;
									target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
									target.Find("EggBot").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
								}
								
								// The stage's data is recorded before currentStage goes up, so the
								// stage ID is correct.
								WriteResults();	// get stats for this stage
								
								if(++currentStage >= MAX_STAGES)	// last stage - goes straight to results
								{
									ShowTargets(false);
									internalState = InternalState.Feedback;
								}
								else
								{
									// failed too many, go straight to the next stage
									SetDemoMode(true);
									trialCounter = 0;
									demoState = 0;
									failedTrials = 0;
									internalState = InternalState.Info;
								}
								
							}
							else
							{
								// After one failure the same trialCounter is set up again with new
								// random positions.
								Debug.Log("Going to setup state after failed round");
								foreach(Transform target in targetPrefabs)
								{
									target.Find("Egg").GetComponent<Renderer>().enabled = false;
									target.Find("EggBack").GetComponent<Renderer>().enabled = false;
									target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
									target.Find("EggBot").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").GetComponent<Renderer>().enabled = false;
									target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
								}
								
								// Setup runs the countdown again and then calls SetupStage for the
								// same trial.
								internalState = InternalState.Setup;
							}
						
						}
	                }
					break;	
				}
				
				case InternalState.Go:
				{
					// The beep marks the moment answers open. This state lasts only one Update
					// before moving to Answer.
					PlaySound(highbeep, 1f);
					clickTimer = Time.time;	// answers open now - time spent watching is not counted
					internalState = InternalState.Answer;
					break;	
				}
				
				// Each second colorChangeOn flips. An "on" step shows the number of
				// targetSequence[colorChangeCount], and an "off" step moves the index forward, so
				// each number stays visible about two seconds until the next one replaces it.
				case InternalState.Observation:
				{
					// if still sequence to flash
					if(colorChangeCount <= numColorChanges && Time.time > colorTimer)
					{
						// Turning on hides the previous target's number (i-1). The last number
						// stays visible until Answer hides them all.
						colorChangeOn = !colorChangeOn;
						colorTimer = Time.time + 1f;
						
						int randomTarget = 0;
						int lastRandomTarget = 0;
						
						// This guard stops out-of-range indexing if the count goes past the target
						// list.
						if(colorChangeCount < 0 || colorChangeCount >= targetPrefabs.Count)
						{
							Debug.Log("colorchangecount: " + colorChangeCount);
							return;
						}
						
						// change color of target at current index in sequence
						int targetID = targetSequence[colorChangeCount];
						
						// In stage 4 a distractor index is drawn that differs from the current
						// target and from the draw before it. The loop starts with both at 0, so
						// it draws at least once when targetID is not 0.
						if(currentStage == 4)
						{
							while(randomTarget == targetID || randomTarget == lastRandomTarget)
							{
								lastRandomTarget = randomTarget;
								randomTarget = UnityEngine.Random.Range(0, targetSequence.Count);
							}
						}

						// The shown and hidden numbers use indices i and i-1 directly, which only
						// matches targetSequence while the sequence is 0..n-1.
						for(int i=0; i<targetPrefabs.Count; ++i)
						{
							// Resetting the rotation makes the revealed number upright, and the
							// pop sound's pitch varies between 0.9 and 1.1.
							if(i == targetID && colorChangeOn)
							{
								targetPrefabs[i].FindChild("Num").GetComponent<Renderer>().enabled = true;
								if(i > 0)
								{
									targetPrefabs[i-1].Find("Num").GetComponent<Renderer>().enabled = false;
								}
								targetPrefabs[i].transform.rotation = Quaternion.Euler(Vector3.zero);
								
								PlaySound(pop, UnityEngine.Random.Range(0.9f, 1.1f));
							}
							
							// distracting monster on stage B
							if(currentStage == 4 && i == randomTarget && colorChangeOn)
							{
								// Picks one of four screen edges. Each places the monster at 5% or
								// 95% of the viewport, 15 units from the camera, at a random point
								// along the edge, and turns it to face inward.
								randNum = UnityEngine.Random.Range(0, 4);
								
								switch(randNum)
								{
									case 0:
										brianMonster.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, UnityEngine.Random.Range(0.075f, 0.925f), 15));
										brianMonster.transform.rotation = Quaternion.Euler(0,0,270);
										brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
										break;
									
									case 1:
										brianMonster.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, UnityEngine.Random.Range(0.075f, 0.925f), 15));
										brianMonster.transform.rotation = Quaternion.Euler(0,0,90);
										brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
										break;
									
									case 2:
										brianMonster.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.075f, 0.925f), 0.95f, 15));
										brianMonster.transform.rotation = Quaternion.Euler(0,0,180);
										brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
										break;
										
									case 3:
										brianMonster.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.075f, 0.925f), 0.05f, 15));
										brianMonster.transform.rotation = Quaternion.Euler(0,0,0);
										brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
										break;
								}
								
								brianMonster.gameObject.transform.Find("Brian").GetComponent<Animation>().Play();
							}
						}
						
						// The index moves forward only on the "off" step, so each target gets one
						// full on-off cycle.
						if(colorChangeOn == false)
							colorChangeCount++;
						
						// When every number has been shown, stages above 4 start a six-second
						// movement phase, and the others go straight to Go.
						if(colorChangeCount >= numColorChanges && colorChangeOn == false)
						{
							colorChangeCount = 0;
						
							if(currentStage > 4)
							{
								targetsMoving = true;
								MoveTargets();
								movementTimer = Time.time + 6f;
							}
							else
								internalState = InternalState.Go;
							
							return;
						}
					}
					
					// check move timer too...
					if(targetsMoving && Time.time > movementTimer)
					{
						// After movement the click timer restarts, so time spent watching the
						// motion is not counted.
						targetsMoving = false;
						StopTargets();
						internalState = InternalState.Go;
						clickTimer = Time.time;	// 'ready' to check right away - don't want time spent watching animations after movement being included
						return;
					}
					
					break;
				}
			}
		}
		
		public override void DoGUI()
		{
			// allow skipping straight to the end in debug builds
			if(Debug.isDebugBuild)
			{
				// The debug Skip button jumps straight to Finish, which skips Feedback and
				// Results, so no data is sent.
				if(GUI.Button( new Rect(screenSize.width*0.9f, screenSize.height*0.1f, screenSize.width*0.05f, screenSize.height*0.05f), new GUIContent("Skip") , "GlassButton" ))
				{
					internalState = InternalState.Finish;
				}
			}
			
			switch(internalState)
			{
				case InternalState.Info:
				{	
					// Resets the base class countdown fields on every Info pass, so the next Setup
					// countdown starts from 4.
					countdownTimer = 0;
					playedGoSound = false;
					countdownCount = 4;
					
					GUI.skin = skin;

					if(showInstructions)
					{
						if(demoMode)
						{
							// The demo plays only on the last instruction page of the current
							// stage's set, and only if that set exists.
							if(currentStage-3 < insights.Count)
							{
								if(currentInstructionScreen == (insights[currentStage-3].instructionScreen.Count-1))
								{
									// The demo loops through its steps: set up a trial, wait a
									// frame, reveal the numbers, let a guide cursor open each egg
									// in order, pause for 3 seconds, then start again.
									switch(demoState)
									{
										case 0:
										{
											// The demo always uses the smallest trial. SetupStage
											// runs in demo mode, which skips the click log and
											// circle counts.
											trialCounter = 0;
											SetupStage(currentStage);
											demoTimer = Time.time + 1f;
											demoState++;
											colorChangeCount = 0;
											colorTimer = Time.time + 1;
											targetsMoving = false;
											
											colorChangeOn = false;
											
											break;	
										}
										
										case 1:
										{
											demoState++;
											break;
										}
										
										case 2:
										{
											// This copies Observation's reveal timing, but indexes
											// through targetSequence and plays no sound.
											if(colorChangeCount <= numColorChanges && Time.time > colorTimer)
											{
												colorChangeOn = !colorChangeOn;
												colorTimer = Time.time + 1f;
												
												int randomTarget = 0;
												int lastRandomTarget = 0;
												
												if(colorChangeCount < 0 || colorChangeCount >= targetPrefabs.Count)
												{
													Debug.Log("colorchangecount: " + colorChangeCount);
													return;
												}
												
												// change color of target at current index in sequence
												int targetID = 0;
												// Falls back to target 0 if the sequence is shorter
												// than the count.
												if(colorChangeCount < targetSequence.Count)
													targetID = targetSequence[colorChangeCount];
	
												if(currentStage == 4)
												{
													while(randomTarget == targetID || randomTarget == lastRandomTarget)
													{
														lastRandomTarget = randomTarget;
														randomTarget = UnityEngine.Random.Range(0, targetSequence.Count);
													}
												}
		
												for(int i=0; i<targetPrefabs.Count; ++i)
												{
													if(i == targetID && colorChangeOn)
													{
														// Shows the number of the target that holds position
														// i in the sequence, and hides the one before it in
														// the sequence.
														targetPrefabs[targetSequence[i]].FindChild("Num").GetComponent<Renderer>().enabled = true;
														if(i > 0)
														{
															targetPrefabs[targetSequence[i-1]].Find("Num").GetComponent<Renderer>().enabled = false;
														}
														targetPrefabs[targetSequence[i]].transform.rotation = Quaternion.Euler(Vector3.zero);
													}
													
													if(currentStage == 4 && i == randomTarget  && colorChangeOn)
													{
														// Random.Range for ints excludes the upper bound, so
														// randNum is always 2 and the demo monster always
														// appears at the top centre, (0, 6.5).
														randNum = UnityEngine.Random.Range(2, 3);
									
														switch(randNum)
														{
															case 0:
																brianMonster.transform.position = new Vector3(-10.5f, UnityEngine.Random.Range(-3.9f, 3.9f), 0);
																brianMonster.transform.rotation = Quaternion.Euler(0,0,270);
																brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
																break;
												
															case 1:
																brianMonster.transform.position = new Vector3(10.5f, UnityEngine.Random.Range(-3.9f, 3.9f), 0);
																brianMonster.transform.rotation = Quaternion.Euler(0,0,90);
																brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
																break;
												
															case 2:
																brianMonster.transform.position = new Vector3(0, 6.5f, 0);
																brianMonster.transform.rotation = Quaternion.Euler(0,0,180);
																brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
																break;
															
															case 3:
																brianMonster.transform.position = new Vector3(0, -6.5f, 0);
																brianMonster.transform.rotation = Quaternion.Euler(0,0,0);
																brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = true;
																break;
														}
														
														brianMonster.gameObject.transform.Find("Brian").GetComponent<Animation>().Play();
									
													}
												}
												
												if(colorChangeOn == false)
													colorChangeCount++;
												
												// After the last reveal all numbers are hidden and
												// the demo moves to the guided taps.
												if(colorChangeCount >= numColorChanges && colorChangeOn == false)
												{
													colorChangeCount = 0;
													demoState++;
													foreach(Transform target in targetPrefabs)
													{
														target.Find("Num").GetComponent<Renderer>().enabled = false;
													}
													return;
												}
											}
											
											break;	
										}
										
										case 3:		//	touch guider - selects the targets in sequence order
										{
											GUI.skin = skin;
											
											GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.025f);
											GUI.skin.label.alignment = TextAnchor.MiddleCenter;
											GUI.color = Color.white;
											
											bool reverse = false;
											
											// reverse is always false here, so the cursor visits
											// targets in sequence order.
											int colorID = (reverse == true) ? targetPrefabs.Count-1-colorChangeCount : colorChangeCount;
	
											// Move
											if(demoCursorState == CursorState.Finished && demoCamera != null)
											{
												// Unity screen points count y from the bottom while
												// GUI counts from the top. The two steps flip y
												// inside visibleDisplayRect: with a full-screen rect
												// of height H, a point at y becomes H − y.
												Vector3 temp = demoCamera.WorldToScreenPoint(targetPrefabs[targetSequence[colorID]].transform.position);
												temp.y = visibleDisplayRect.y + (visibleDisplayRect.height - temp.y);
	
												// move from a random point to the target
												StartCursorMovement(	new Vector2(	UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), 
																					UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height) ), 
																		new Vector2(	temp.x, screenSize.height - (visibleDisplayRect.y + visibleDisplayRect.height) + temp.y), 
																		1.0f);
												// Each new cursor move allows one selection when the
												// cursor reaches its Selecting state.
												selected = false;
											}
											
											if(!selected)
											{
												// When the cursor selects, the egg opens with the
												// same visuals and animations as a real correct tap,
												// and the count moves on to the next target.
												if(demoCursorState == CursorState.Selecting)
												{
													if(targetSequence[colorID]  < targetPrefabs.Count)
													{	
														targetPrefabs[targetSequence[colorID]].Find("Egg").GetComponent<Renderer>().enabled = false;
														targetPrefabs[targetSequence[colorID]].Find("EggBack").GetComponent<Renderer>().enabled = true;
														targetPrefabs[targetSequence[colorID]].Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = true;
														targetPrefabs[targetSequence[colorID]].Find("EggBot").GetComponent<Renderer>().enabled = true;
														targetPrefabs[targetSequence[colorID]].Find("NumBG").GetComponent<Renderer>().enabled = true;
														targetPrefabs[targetSequence[colorID]].Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = true;
														targetPrefabs[targetSequence[colorID]].Find("EggTopPivot").GetComponent<Animation>().Play();
														targetPrefabs[targetSequence[colorID]].Find("NumBG").GetComponent<Animation>().Play();
													}
													
													colorChangeCount++;
													selected = true;
												}
											}
											
											// When every target has been opened, the demo sets a
											// 3-second hold.
											if(colorChangeCount >= targetPrefabs.Count)	// go to next step
											{
												demoTimer = Time.time+3;
												demoState++;
											}
											break;
										}
										
										case 4:
										{
											// After the hold, the demo goes back to step 0 and
											// rebuilds a new trial.
											if(Time.time > demoTimer)
											{
												demoState = 0;
											}
											break;
										}
									}
								}
							}
						}
						
						// when the instructions are done, start the test
						if(DrawInstructionsScreen(currentStage-3, null))
						{
							// Finishing the instructions ends demo mode and hides the demo eggs.
							// Setup then builds the real first trial.
							SetDemoMode(false);
							
							foreach(Transform target in targetPrefabs)
							{
								target.Find("Egg").GetComponent<Renderer>().enabled = false;
								target.Find("EggBack").GetComponent<Renderer>().enabled = false;
								target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
								target.Find("EggBot").GetComponent<Renderer>().enabled = false;
								target.Find("NumBG").GetComponent<Renderer>().enabled = false;
								target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
							}

							internalState = InternalState.Setup;
							colorTimer = Time.time + 1;
						}	
					}
					else
					{
						// Without instructions, Observation starts straight away with the targets
						// that already exist.
						internalState = InternalState.Observation;
						colorTimer = Time.time + 1;
						StopTargets();
						ShowTargets(true);
						
						foreach(Transform target in targetPrefabs)
						{
							target.Find("Egg").GetComponent<Renderer>().enabled = false;
							target.Find("EggBack").GetComponent<Renderer>().enabled = false;
							target.Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = false;
							target.Find("EggBot").GetComponent<Renderer>().enabled = false;
							target.Find("NumBG").GetComponent<Renderer>().enabled = false;
							target.Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = false;
						}
					}
					break;
				}
				
				case InternalState.Wait:
				{
					// Darkens the screen between trials while Update's Wait timer runs.
					FillColor(new Rect(0,0,screenSize.width,screenSize.height), new Color(0,0,0,0.6f));
					break;	
				}
				
				case InternalState.Go:
				{
					break;	
				}
				
				case InternalState.Setup:
				{
					// During the countdown, closed eggs, numbers and the monster are all hidden,
					// so the next trial's layout is not seen early.
					if(!DrawCountdownScreen())
					{
						foreach(Transform target in targetPrefabs)
						{
							target.Find("Egg").GetComponent<Renderer>().enabled = false;
							target.Find("Num").GetComponent<Renderer>().enabled = false;
						}
						
						brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = false;
						
						DrawCountdownGUI();
					}
					break;	
				}
				
				case InternalState.Observation:
				{
					break;	
				}
				
				case InternalState.Answer:
				{
					// Numbers are hidden on every Answer pass, which also clears the last one left
					// visible by Observation.
					for(int i=0; i<targetPrefabs.Count; ++i)
					{
						targetPrefabs[i].Find("Num").GetComponent<Renderer>().enabled = false;
					}
					
					// answer time
					int answerPressTarget = -1;		// the id of the target that was answered
					bool correctClick = false;
					float clickTime = 0;
					bool reverse = false;
					
					brianMonster.transform.Find("Brian").GetComponent<Renderer>().enabled = false;
					
					if(currentStage == 3)
					{
						reverse = false;
					}

					GUI.skin = skin;
					
					GUI.skin.label.fontSize = (int)(screenSize.width * 0.025f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					
					// Taps are taken while taps remain. On a full correct run colorChangeCount
					// wraps to 0, so answerAttemptsRemaining reaching 0 is what ends the trial.
					if(colorChangeCount < targetPrefabs.Count && answerAttemptsRemaining > 0)
					{
						// find any clicked target that has not already been clicked
						for(int i=0; i<targetPrefabs.Count; ++i)
						{
							// Takes the first flagged target that has not been tapped yet. Flags
							// are cleared right away, so one press counts once.
							if(targetClicked[i] && !targetChosen[i])
							{
								// The recorded time runs from the last timer restart to this tap,
								// and the timer then restarts for the next tap.
								clickTime = Time.time - clickTimer;
								clickTimer = Time.time;
								
								ClearTouchFlags();
								answerAttemptsRemaining--;
								targetChosen[i] = true;
								answerPressTarget = i;
								break;
							}
						}
						
						// colorID is the target expected next. With reverse false it is
						// targetSequence[colorChangeCount].
						int colorID = targetSequence[(reverse == true) ? targetPrefabs.Count-1-colorChangeCount : colorChangeCount];
						
						// if we chose something
						if(answerPressTarget >= 0)
						{
							// The opened egg shows its tap order: the first tap shows 1 and the
							// second shows 2, whether the tap was right or wrong.
							targetPrefabs[answerPressTarget].Find("NumBG").Find("Number").GetComponent<Renderer>().material = numBGMaterials[numCount+1];
							
							numCount++;
							targetPrefabs[answerPressTarget].Find("Egg").GetComponent<Renderer>().enabled = false;
							targetPrefabs[answerPressTarget].Find("EggBack").GetComponent<Renderer>().enabled = true;
							targetPrefabs[answerPressTarget].Find("EggTopPivot").Find("EggTop").GetComponent<Renderer>().enabled = true;
							targetPrefabs[answerPressTarget].Find("EggBot").GetComponent<Renderer>().enabled = true;
							targetPrefabs[answerPressTarget].Find("NumBG").GetComponent<Renderer>().enabled = true;
							targetPrefabs[answerPressTarget].Find("NumBG").Find("Number").GetComponent<Renderer>().enabled = true;
							targetPrefabs[answerPressTarget].Find("EggTopPivot").GetComponent<Animation>().Play();
							targetPrefabs[answerPressTarget].Find("NumBG").GetComponent<Animation>().Play();
							PlaySound(eggBreak, 1f);
							
							// The Rotate component is looked up by name and turned on only if the
							// target has one.
							Insight.Rotate spinningBlock = targetPrefabs[answerPressTarget].GetComponent("Rotate") as Insight.Rotate;
							
							if(spinningBlock)
								spinningBlock.enabled = true;

							// After the first mistake every later tap counts as incorrect. For
							// example, with three targets tapped 0, 2, 1, the log holds one
							// correct and two incorrect taps and highestCorrectSequence is 1.
							if(answerPressTarget == colorID && !failedRound)	// colorID is the number in the sequence, offset by reverse
							{
								// correct target touched
								correctSequenceCount++;
								if(correctSequenceCount > highestCorrectSequence)
									highestCorrectSequence = correctSequenceCount;
								correctClick = true;

								// Moves on to the next expected target and wraps to 0 after the
								// last.
								if(++colorChangeCount >= targetPrefabs.Count)
									colorChangeCount = 0;
							}
							else
							{
								// uh oh
								failedRound = true;	// stops score dependent upon -> discard whole round
								correctSequenceCount = 0;
								correctClick = false;
							}
							
							// Every accepted tap is logged, and WriteResults later adds up times
							// by correctness.
							clickInfo.Add(new ClickInfo(clickTime, correctClick));
						}
					}
					else
					{
						// all answers given => go to next state once the animations are done
						canFinish = true;
						
						// Waits until every egg-opening and number animation has finished before
						// moving on.
						for(int i=0; i<targetPrefabs.Count; ++i)
						{
							if(targetPrefabs[i].Find("EggTopPivot").GetComponent<Animation>().isPlaying || targetPrefabs[i].Find("NumBG").GetComponent<Animation>().isPlaying)
							{
								canFinish = false;
							}
						}
						
						if(canFinish)
						{
							// The pause before Wait decides what happens next.
							waitTimer = Time.time + 1.5f;
							internalState = InternalState.Wait;
						}
					}
					
					break;	
				}
				
				case InternalState.Feedback:
				{
					// When getFeedback is false, no question is asked and the answer is stored as
					// positive.
					if(getFeedback == false)
					{
						feedbackPositive = true;
						internalState = InternalState.Results;
					}
					else
					{
						GUI.skin = skin;
						
						GUI.skin.label.fontSize = (int)(screenSize.width * 0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label(new Rect(screenSize.width*0.2f, screenSize.height*0.1f, screenSize.width*0.6f, screenSize.height*0.2f), "Did you understand the test?");
					
					
						// Tick on the left and cross on the right record the answer, and either
						// one moves to Results.
						if(GUI.Button(new Rect(screenSize.width*0.1f, screenSize.height*0.4f, screenSize.width*0.2f, screenSize.height*0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.Results;
						}
						
						if(GUI.Button(new Rect(screenSize.width*0.7f, screenSize.height*0.4f, screenSize.width*0.2f, screenSize.height*0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}
					break;	
				}
				
				case InternalState.Results:
				{
					// store results
					if(hasSentData == false)
					{
						// send
						fullData.feedbackPositive = feedbackPositive.ToString();
						// Serialized once, guarded by hasSentData. Later passes wait until the
						// launcher reports no transmission and no sound is playing before Summary.
						insightData = JsonMapper.ToJson(fullData);
						Debug.Log("Data string length: " + insightData.Length);
						// The upload runs as a coroutine, so this state keeps polling
						// isTransmitting instead of blocking.
						StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "JuggleFactor2Jr", "1.0"));
						
						hasSentData = true;
					}
					else
					{
						// move to next state when data has been sent and the sounds have finished
						if(!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying())
						{
							internalState = InternalState.Summary;
						}
					}
					break;	
				}
				
				case InternalState.Summary:
				{
					// Only debug builds show the data summary and wait for a button. Other builds
					// go straight to Finish.
					if(debugEnabled)
					{
						GUI.skin = skin;
						DrawSummary();
						
						if(GUI.Button(new Rect(screenSize.width*0.4f, screenSize.height*0.8f, screenSize.width*0.2f, screenSize.height*0.125f), MCP.Text(4010), "LightBlueButton"))
						{
							internalState = InternalState.Finish;	// overall end of test
						}
					}
					else
					{
						internalState = InternalState.Finish;
					}
					
					break;	
				}
				
				case InternalState.Blank:
				{
					// Blank keeps the screen black except while a fade is running.
					if(!fadingScreen)
						FillColor(new Rect(0,0,screenSize.width,screenSize.height), Color.black);
					break;	
				}
				
				default:
				{
					break;	
				}
			}
		}
		
		void OnClickSurfaceClicked()
		{
			// During Answer, from stage 2 on, pressing the click surface restarts the timer, so
			// the next tap's time is measured from that press.
			if(currentStage > 1)
				if(internalState == InternalState.Answer)
					clickTimer = Time.time;
		}
		
		void OnClickSurfaceReleased()
		{
		}
		
		public void OnTargetClicked(int targetID)
		{
			// Taps are ignored outside Answer. IDs of 10 or more are dropped to stay inside
			// targetClicked.
			if(internalState == InternalState.Answer)
			{
				if(targetID < targetClicked.Length)
				{
					ClearTouchFlags();	// clears MORE than one target
		 			targetClicked[targetID] = true;
				}
			}
		}
		
		public void OnTargetReleased(int targetID)
		{
			// A release clears its flag in any state.
			if(targetID < targetClicked.Length)
			{
				targetClicked[targetID] = false;
			}
		}
		
		// turn off all flags
		private void ClearTouchFlags()
		{
			// The 10 here matches the size of targetClicked.
			for(int i=0; i<10; ++i)
			{
				targetClicked[i] = false;
			}
		}
		
		private void WriteResults()
		{
			// Builds one record for the stage just played from the shared click log, circle total
			// and best run.
			ResultsData results = new ResultsData();
			// currentStage has not gone up yet when this is called, so the label matches the
			// finished stage.
			results.stageID = stages[currentStage];
			results.scoreDifference = scoreDifference;
			results.totalCirclesInTest = this.totalCirclesInTest;	// count of circles appearing over all trials (of accessed stage)
	
			float correctClickTotal = 0;
			float incorrectClickTotal = 0;
			
			results.correctAnswers = 0;
			results.incorrectAnswers = 0;
			
			// The click log covers every trial and retry of the stage, so the counts and time
			// totals include failed rounds.
			foreach(ClickInfo info in clickInfo)
			{
				if(info.correct)
				{
					// ClickInfo keeps the time as a string, so it is parsed back to a float before
					// being added.
					correctClickTotal += float.Parse(info.clickTime);
					results.correctAnswers++;
				}
				else
				{
					incorrectClickTotal += float.Parse(info.clickTime);
					results.incorrectAnswers++;
				}
			}
			
			results.totalCorrectAnswerTime = correctClickTotal.ToString();
			results.totalIncorrectAnswerTime = incorrectClickTotal.ToString();
			results.highestCorrectSequence = highestCorrectSequence;

			// Adds one record per stage, so a full run leaves two entries before sending.
			fullData.levelData.Add(results);
		}
		
		private void DrawSummary()
		{
			float offset = 0;
			float xOffset = 0;
			// The font size follows the screen width. At 1000 pixels wide it is 20, and each
			// line's height is screen height divided by 20.
			float fontSize = (int)(screenSize.width/ 50.0f);
			
			GUI.skin.label.fontSize = (int)fontSize;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = Color.white;
			
			// insight data now set
			string[] tempData = insightData.Split(','); 
					
			// The scroll content is sized for all comma-split pieces plus two extra rows at that
			// line height.
			scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.1f, screenSize.height*0.1f, screenSize.width*0.8f, screenSize.height*0.75f), scrollPosition, new Rect(0f,0f,screenSize.width*0.6f,(tempData.Length+2)*(screenSize.height/fontSize)));
			foreach(string temp in tempData)
			{
				GUI.Label(new Rect(xOffset, screenSize.height*0.05f + offset, screenSize.width*0.75f, screenSize.height/(fontSize/2.0f)), temp);
				// Each piece of the JSON string goes on its own row, so one field per comma is
				// shown.
				offset += screenSize.height/fontSize;
			}
			GUI.EndScrollView();
		}
	}
}
