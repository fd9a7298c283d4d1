/*
 * Runs a timed listening test in three stages, in which the player picks which of two monster
 * buttons played a pitch sweep going the same way as a reference sweep. DoGUI drives most of the
 * flow as a state machine. It goes from an instruction screen with an automated demo, through
 * setup and a countdown, and then loops over trials of reference sweep, the two sweeps, a player
 * tap and a short wait. Update ends each stage on a time or answer limit and times the pop-up
 * distraction monster used in stage 1. Each correct pair of answers shortens the gap between
 * sweeps and raises the level, and each wrong answer does the reverse. WriteResults condenses each
 * stage into data, which the Results state serialises to JSON and sends through the launcher once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Insight_AudioSweeper_Jr
{
	public class AudioSweeper_Jr : InsightBaseJr
	{

		/// <summary>
		/// Trial and screen states; DoGUI switches on this every GUI pass, and Update reads it to
		/// decide when a stage is over.
		/// </summary>
		private enum InternalState
		{
			Setup,
			Info,
			Countdown,
			PlayReference,
			SweepAudio,
			PlayerInput,
			Wait,
			Feedback,
			Results,
			Summary,
			Finish,
			Blank
		}

		/// <summary>
		/// Visibility of the distraction monster; AnimateDistraction moves Appearing on to Visible
		/// and Disappearing on to Hidden once its animation time has elapsed.
		/// </summary>
		private enum DistractionState
		{
			Hidden,
			Appearing,
			Visible,
			Disappearing
		}

		// Debug / Demo Props
		//
		public bool debugEnabled = false;

		//Game Logic Props
		//
		private Texture[] monsterTextures;
		private AudioClip[] monsterSounds;
		/// <summary>
		/// Shuffled permutation of 0..6 into monsterTextures; entry 0 is the reference monster and
		/// entries 1 and 2 are the two button monsters, so each trial shows three different
		/// monsters.
		/// </summary>
		private int[] monsterIndices;

		/// <summary>
		/// Must stay 2: the code reads sweepStages[1] and monsterIndices[1 + i], lays out exactly
		/// two buttonRects and allocates two feedbackTimers.
		/// </summary>
		public int numSweeps = 2;
		/// <summary>
		/// Time at which PlayReference hands over to SweepAudio; set 5 s ahead after the
		/// instructions and 2 s ahead after each Wait.
		/// </summary>
		private float referenceStateTimer = 0f;
		private bool referencePlayed = false;
		private AudioPlayer audioPlayer;
		private WhiteNoiseGenerator whiteNoiseGenerator;

		//Main GUI
		private Texture[] buttonTextures;
		private Texture[] buttonTexturesClicked;
		private Rect[] buttonRects;
		private float buttonSize = 1f;

		private Texture targetTextureOff;

		/// <summary>
		/// Direction of each sweep in playback order (0 plays a down sweep, 1 an up sweep);
		/// position i is also the button i that the sweep belongs to.
		/// </summary>
		private int[] sweepStages;
		/// <summary>
		/// Direction of the reference sweep, 0 for down and 1 for up.
		/// </summary>
		private int referenceSweep;
		/// <summary>
		/// Direction of the sweep behind the button the player tapped, or -1 while no button has
		/// been tapped this trial.
		/// </summary>
		private int roundInput;
		private InternalState internalState = InternalState.Info;
		private int level = 0;
		public int stage;
		/// <summary>
		/// Index of the next sweep to play in SweepAudio and demo state 2; in PlayerInput it
		/// instead counts valid button taps.
		/// </summary>
		public int currentSweep;
		private float waitTimer = 0f;
		public List<float> correctClickTimes = new List<float>();
		public List<float> incorrectClickTimes = new List<float>();
		public List<float> targetClickTimes = new List<float>();

		public Vector3 infoScrollPos = Vector3.zero;
		Vector2 mousepos = new Vector2();

		private Rect distractionBGRect;
		public Rect distractionTargetRect;
		private Vector2 distractionMovement = new Vector2();
		/// <summary>
		/// Time.time when the distraction last started to appear; each hit's reaction time is
		/// measured from it.
		/// </summary>
		public float targetClickTimer = 0f;
		private Rect screenBounds = new Rect();

		private int numTargetChanges = 8;
		private float targetChangeDuration = 3f;
		public float targetScale = 10f;
		public float targetPxPerSec = 20f;

		private Data data;
		/// <summary>
		/// Time at which the current stage's roundTime runs out; Update still waits 4 more seconds
		/// and for a finished answer before ending the stage.
		/// </summary>
		private float stageTimer = 0f;
		public int correctClicks;
		public int incorrectClicks;
		public float roundTime = 60f;
		private float clickTimer;
		private int highestLevel = 0;
		/// <summary>
		/// Gap in seconds between the two sweeps of a trial; it adapts between 0.05 and 0.4 and is
		/// reset to 0.4 at every countdown.
		/// </summary>
		private float sweepWaitTime = 0.2f;
		/// <summary>
		/// Consecutive correct answers since the last level change; two in a row raise the level
		/// and a wrong answer clears it.
		/// </summary>
		public int correctPairsCount = 0;
		bool feedbackPositive = true;

		private Vector3 scrollPosition = Vector3.zero;
		private string outputData;
		bool clicked = false;

		/// <summary>
		/// Time.time at which the Wait state starts the next trial, one second after an answer.
		/// </summary>
		private float waitingTimer = 0f;
		float[] feedbackTimers;
		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;
		/// <summary>
		/// Set by SetWait once an answer is counted; the stage time limit only ends a stage while
		/// this is true, so a timed-out stage still finishes its current trial.
		/// </summary>
		public bool inputCompleted = false;

		bool demoSelecting = false;

		Vector2 pivotPoint;

		public int targetClickCount = 0;
		public int targetChangedCount = 0;
		float[] targetChangeOnTimes;
		float[] targetChangeOffTimes;
		public bool targetChanged = false;
		Texture soilTexture;

		DistractionState distractionState = DistractionState.Hidden;
		float distractionAnimStartTime = 0f;
		float distractionAnimDuration = 1f;
		/// <summary>
		/// Fraction of the current appear or disappear animation done, updated every frame by
		/// AnimateDistraction and read as alpha by DrawDistraction.
		/// </summary>
		float distractionProgress = 0f;

		/// <summary>
		/// Twelve level values indexed by level, which stays clamped to 0..11; the HUD shows the
		/// current one in milliseconds and WriteResults reports the one at highestLevel.
		/// </summary>
		float[] leveltimes = {0.2f, 0.175f, 0.15f, 0.125f, 0.1f, 0.075f, 0.056f, 0.042f, 0.032f, 0.025f, 0.02f, 0.016f};

		/// <summary>
		/// Random value from 0 to 3 picked per trial and passed with the level to every sweep the
		/// audio player plays.
		/// </summary>
		int sweepRange = 0;

		/// <summary>
		/// These three fields time the stage 1 distraction both in the instruction demo and in live
		/// trials; randomTime is the seconds demoDistractionTimer must reach before the next show
		/// or hide.
		/// </summary>
		bool demoDistUp = false;
		float demoDistractionTimer = 0f;
		float randomTime = 0;

		/// <summary>
		/// Trials answered in the current stage; reaching 20 ends the stage in Update regardless of
		/// time.
		/// </summary>
		public int numberOfTestsCompleted;
		public int visualDistractionsClicked;
		private int numDistractionsShown;
		
		private List<ClickInfo> clickInfo;

		private bool assessmentFinished = false;

		float stageStartTime = 0f;

		/// <summary>
		/// Init runs first, and buttonRects must exist before RecalcScreenLayout, just as the
		/// trigger-time arrays must exist before CalculateTargetTriggerTimes.
		/// </summary>
		void Start()
		{
			Init();

			debugEnabled = Debug.isDebugBuild;

			roundTime = Debug.isDebugBuild ? 20f : 60f;

			roundTime = 60f;

			// The noise generator is looked up by object name and starts disabled.
			whiteNoiseGenerator = GameObject.Find ("WhiteNoiseGenerator").GetComponent<WhiteNoiseGenerator>();
			audioPlayer = GetComponent<AudioPlayer>();
			whiteNoiseGenerator.enabled = false;

			buttonRects = new Rect[2];
			
			buttonTextures = new Texture[2];
			buttonTexturesClicked = new Texture[2];
			buttonTextures[0] = Resources.Load("Insight_Assets/Textures/arrowdown_press") as Texture;
			buttonTextures[1] = Resources.Load("Insight_Assets/Textures/arrowup_press") as Texture;
			buttonTexturesClicked[0] = Resources.Load("Insight_Assets/Textures/arrowdown") as Texture;
			buttonTexturesClicked[1] = Resources.Load("Insight_Assets/Textures/arrowup") as Texture;

			targetTextureOff = Resources.Load("Jr Insight Monsters/monster_colin_purple") as Texture;

			feedbackButtonPositive = Resources.Load ("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load ("Insight_Assets/Textures/cross") as Texture;
			feedbackTimers = new float[2];

			// Seven indices, one for each entry in monsterTextures and monsterSounds.
			monsterIndices = new int[7];

			monsterTextures = new Texture[7];
			monsterTextures[0] = Resources.Load ("Jr Insight Monsters/monster_barry") as Texture;
			monsterTextures[1] = Resources.Load("Jr Insight Monsters/monster_dave") as Texture;
			monsterTextures[2] = Resources.Load("Jr Insight Monsters/monster_bernard") as Texture;
			monsterTextures[3] = Resources.Load("Jr Insight Monsters/monster_felix") as Texture;
			monsterTextures[4] = Resources.Load("Jr Insight Monsters/monster_steve") as Texture;
			monsterTextures[5] = Resources.Load("Jr Insight Monsters/monster_wayne") as Texture;
			monsterTextures[6] = Resources.Load("Jr Insight Monsters/monster_dennis") as Texture;

			monsterSounds = new AudioClip[7];
			monsterSounds[0] = Resources.Load ("JrAssets/monster_sound3") as AudioClip;
			monsterSounds[1] = Resources.Load("JrAssets/monster_sound2") as AudioClip;
			monsterSounds[2] = Resources.Load("JrAssets/monster_sound4") as AudioClip;
			monsterSounds[3] = Resources.Load("JrAssets/monster_sound7") as AudioClip;
			monsterSounds[4] = Resources.Load("JrAssets/monster_sound5") as AudioClip;
			monsterSounds[5] = Resources.Load("JrAssets/monster_sound6") as AudioClip;
			monsterSounds[6] = Resources.Load("JrAssets/monster_sound8") as AudioClip;

			soilTexture = Resources.Load("Jr Insight Monsters/soil") as Texture;

			// Both arrays are sized from numTargetChanges before CalculateTargetTriggerTimes fills
			// them.
			targetChangeOnTimes = new float[numTargetChanges];
			targetChangeOffTimes = new float[numTargetChanges];
			CalculateTargetTriggerTimes();

			sweepWaitTime = 0.4f;

			sweepStages = new int[numSweeps];
			internalState = InternalState.Info;

			// The game opens on the instruction screens in demo mode, so the automated demo in the
			// Info state can run.
			this.SetDemoMode(true);

			RecalcScreenLayout();

			correctPairsCount = 0;
			stage = 0;
			// The first distraction can appear 3 to 6 seconds after the distraction timer starts
			// counting.
			randomTime = Random.Range(3f, 6f);
			data = new Data();

			clickInfo = new List<ClickInfo>();

			// Cleared so that the Results state sends the data exactly once per run.
			hasSentData = false;
			assessmentFinished = false;

			RecalcScreenLayout();
			this.StartScreenFade(Color.black, 3f, 1f, 0f);
		}

		/// <summary>
		/// Lays out both answer buttons and the distraction from visibleDisplayRect; for a
		/// 1200-wide display buttons are 200 square at x 200 and x 800, mirrored about the centre
		/// and vertically centred, and the distraction is 240 square at x 480, 10% down from the
		/// top.
		/// </summary>
		void RecalcScreenLayout()
		{
			buttonSize = visibleDisplayRect.width / 6f;
			buttonRects[0].Set(visibleDisplayRect.x + buttonSize, visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f - buttonSize * 0.5f), buttonSize, buttonSize);
			buttonRects[1].Set(visibleDisplayRect.x + (visibleDisplayRect.width - buttonSize * 2f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f - buttonSize * 0.5f), buttonSize, buttonSize);

			float size = visibleDisplayRect.width * 0.2f;
			distractionTargetRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f - size * 0.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.1f, size, size);

			targetScale = 1.25f;
			// The distraction speed is set to 10% of the display width per second.
			targetPxPerSec = visibleDisplayRect.width * 0.1f;
		}

		/// <summary>
		/// Per-stage reset run from the Setup state, so the click lists, counters and highestLevel
		/// that WriteResults reads cover one stage only.
		/// </summary>
		void SetupGame()
		{
			Debug.Log("In setup game function");
			correctClickTimes.Clear();
			incorrectClickTimes.Clear();
			targetClickTimes.Clear();
			clickInfo.Clear();

			level = 0;
			correctClicks = incorrectClicks = 0;
			visualDistractionsClicked = targetClickCount = numDistractionsShown = 0;
			currentSweep = 0;
			int angle = UnityEngine.Random.Range(0, 359);
			distractionMovement.Set(Mathf.Cos(angle), Mathf.Sin(angle));
			highestLevel = 0;
			outputData = string.Empty;
			ResetInstructionsScreen();
		}

		/// <summary>
		/// Spreads the distraction windows over the round. With 60 s, 8 changes of 3 s: 36 s are
		/// free, the gap is 36 / 9 = 4, and windows open at 4, 11, 18 … 53 s and close 3 s later.
		/// </summary>
		void CalculateTargetTriggerTimes()
		{
			float totalChangeDuration = numTargetChanges * targetChangeDuration;
			float availableTime = roundTime - totalChangeDuration;
			float changeDelay = availableTime / (numTargetChanges + 1);
			for (int i = 0; i < numTargetChanges; ++i)
			{
				targetChangeOnTimes[i] = changeDelay + (changeDelay + targetChangeDuration) * i;
				targetChangeOffTimes[i] = targetChangeOnTimes[i] + targetChangeDuration;
			}

			int ind1 = 0;
			int ind2 = 0;
			// Each pass moves one window earlier and a different one later by the same random
			// offset of 0.1 up to half the gap (2 s in the example), so the spacing varies while
			// the total shift cancels out.
			for (int i = 0; i < numTargetChanges; ++i)
			{
				// Redraws until the two indices differ, so an offset is never applied to one
				// window in both directions.
				do
				{
					ind1 = UnityEngine.Random.Range(0, numTargetChanges);
					ind2 = UnityEngine.Random.Range(0, numTargetChanges);
				}while(ind1 == ind2);

				float max = changeDelay * 0.5f;

				float offset = UnityEngine.Random.Range(0.1f, max);

				targetChangeOnTimes[ind1] -= offset;
				targetChangeOffTimes[ind1] -= offset;

				targetChangeOnTimes[ind2] += offset;
				targetChangeOffTimes[ind2] += offset;
			}
		
			// The count of changes seen restarts with each new set of times.
			targetChangedCount = 0;
		}

		/// <summary>
		/// Cubic in the level, divided by 6 and scaled from milliseconds to seconds; level 0 gives
		/// 792 / 6 = 132 ms = 0.132 s and level 1 gives 600 / 6 = 100 ms = 0.1 s.
		/// </summary>
		float GetSweepTime(int lev)
		{
			float x = (float)lev;
			float result = 0.16666667f * (Mathf.Pow(-1 * x, 3) + 24 * (x * x)- 215 * x + 792);
			
			return result * 0.001f;
		}

		/// <summary>
		/// Sets up one trial: three monsters, a sweep range, the reference direction and the
		/// playback order of the two sweeps, and clears the previous answer and playback state.
		/// </summary>
		void PickSweeps()
		{
			// monster sounds / icons
			for (int i = 0; i < monsterIndices.Length; i++)
			{
				monsterIndices[i] = i;
			}

			// Each position is swapped with a randomly chosen position anywhere in the array, so
			// the result is always a permutation of 0..6.
			for (int i = 0; i < monsterIndices.Length; i++)
			{
				int a = Random.Range(0, monsterIndices.Length);
				int temp = monsterIndices[a];
				monsterIndices[a] = monsterIndices[i];
				monsterIndices[i] = temp;
			}

			// Unity's integer Random.Range excludes the upper bound, so sweepRange is 0..3 and
			// referenceSweep is 0 or 1.
			sweepRange = UnityEngine.Random.Range(0, 4);

			// sweeps
			referenceSweep = Random.Range(0, 2);
			for (int i = 0; i < numSweeps; i++)
			{
				sweepStages[i] = i;
			}
			// shuffle
			for (int i = 0; i < numSweeps; i++)
			{
				int a = Random.Range(0, numSweeps);
				int temp = sweepStages[a];
				sweepStages[a] = sweepStages[i];
				sweepStages[i] = temp;
			}
			// -1 marks that no button has been tapped yet this trial; PlayerInput only counts a
			// tap once this changes.
			roundInput = -1;
			
			Debug.Log("Sweep pattern: " + sweepStages[0] + sweepStages[1]);
			currentSweep = 0;
			// Lets PlayReference play the reference sweep again for the new trial.
			referencePlayed = false;
		}

		/// <summary>
		/// Starts a timed animation into the given state; the state is set immediately and
		/// AnimateDistraction finishes the transition when the duration has passed.
		/// </summary>
		void TriggerDistraction(DistractionState state, float duration)
		{
			distractionState = state;
			distractionAnimStartTime = Time.time;
			distractionAnimDuration = duration;

			StartCoroutine(AnimateDistraction());
		}

		/// <summary>
		/// Recomputes distractionProgress every frame as elapsed time over duration, so a 0.25 s
		/// appear reaches 1 after 0.25 s; past 1 the loop ends and the state settles to Visible or
		/// Hidden.
		/// </summary>
		IEnumerator AnimateDistraction()
		{
			while (true)
			{
				distractionProgress = (Time.time - distractionAnimStartTime) / distractionAnimDuration;
				if (distractionProgress > 1f)
					break;

				yield return null;
			}

			if (distractionState == DistractionState.Disappearing)
				distractionState = DistractionState.Hidden;
			else if (distractionState == DistractionState.Appearing)
				distractionState = DistractionState.Visible;
		}

		/// <summary>
		/// Draws the distraction monster for its current state and then the soil strip under it,
		/// which is drawn in every state, Hidden included.
		/// </summary>
		void DrawDistraction()
		{
			Rect targRect = distractionTargetRect;

			// Horizontal shake amplitude of 1% of the display width, applied at random each GUI
			// pass while the monster appears or disappears.
			float rndX = visibleDisplayRect.width * 0.01f;

			GUI.color = Color.white;
			switch(distractionState)
			{
			case DistractionState.Visible:
					GUI.DrawTexture(distractionTargetRect, targetTextureOff);
				break;

			case DistractionState.Appearing:
				// Alpha follows progress while appearing, and the vertical texture offset moves
				// with it, so the image slides as it fades in.
				GUI.color = new Color(1f, 1f, 1f, distractionProgress);
				targRect.x += Random.Range(-rndX, rndX);
				GUI.DrawTextureWithTexCoords(targRect, targetTextureOff, new Rect(0f, 1f - distractionProgress, 1f, 1f));
				break;

			case DistractionState.Disappearing:
				GUI.color = new Color(1f, 1f, 1f, 1f - distractionProgress);
				targRect.x += Random.Range(-rndX, rndX);
				GUI.DrawTextureWithTexCoords(targRect, targetTextureOff, new Rect(0f, distractionProgress, 1f, 1f));
				break;

			case DistractionState.Hidden:
			default:
				break;
			}

			// The soil starts 80% of the way down the distraction rect and is 35% of its height,
			// overlapping the monster's lower part.
			Rect r = distractionTargetRect;
			r.y += r.height * 0.8f;
			r.height *= 0.35f;
			GUI.color = Color.white;
			GUI.DrawTexture(r, soilTexture);
		}
		
		/// <summary>
		/// Ends a trial: the next one starts one second later from the Wait state, and
		/// inputCompleted lets Update end the stage if its time is up.
		/// </summary>
		void SetWait()
		{
			waitingTimer = Time.time + 1f;
			internalState = InternalState.Wait;
			inputCompleted = true;
		}

		/// <summary>
		/// Per-frame checks that end a stage, hand over to the launcher after Finish, and show or
		/// hide the stage 1 distraction.
		/// </summary>
		void Update()
		{
			if (assessmentFinished == false)
			{
				// A stage ends after roundTime plus 4 seconds once the current answer is done, or
				// after 20 answers; with roundTime 60 and a start at time T, the first answer
				// after T + 64 ends it.
				if (((internalState == InternalState.PlayerInput || internalState == InternalState.Wait)
				    && (Time.time > (stageTimer + 4) && inputCompleted == true)) || numberOfTestsCompleted >= 20)
				{
					Debug.Log("internalState: " + internalState.ToString());
					inputCompleted = false;
					WriteResults();
					// WriteResults runs before stage is advanced, so the record carries the stage
					// it describes.
					stage++;

					// Only passes once stages 0, 1 and 2 have all been written; assessmentFinished
					// then keeps this block from running again.
					if (stage > 2)
					{
						assessmentFinished = true;
						stage = 0;
						// The background noise is faded out before the feedback question is shown.
						audioPlayer.SetNoiseFade(0.5f, audioPlayer.GetCurrentNoiseLevel(),0f);
						internalState = InternalState.Feedback;
						return;
					} else
					{
						infoScrollPos = Vector3.zero;

						Debug.Log("Going to Info state");
						internalState = InternalState.Info;
						
						// Returns to the instruction screens and their demo for the next stage,
						// with the answer count and level reset.
						this.SetDemoMode(true);
						RecalcScreenLayout();

						currentInstructionScreen = 0;
						numberOfTestsCompleted = 0;
						level = 0;
						return;
					}
				}
			}

			// Runs for a single frame: Finish is immediately replaced by Blank, so the launcher
			// counters are advanced only once.
			if (internalState == InternalState.Finish)
			{
				StartScreenFade(Color.black, 1f, 0f, 1f);
				internalState = InternalState.Blank;

				Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment += 1;
				Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
				insightProgress += 1;
			}

			// Distractions only occur in stage 1, during live play or the demo.
			if (stage == 1)
			{
				if ((internalState != InternalState.Info) ||
				    (this.demoMode == true))
				{
					this.demoDistractionTimer += Time.deltaTime;
					
					// Shows the monster once the timer passes randomTime; appearances are only
					// counted in numDistractionsShown during live trial states, so demo
					// appearances are not reported.
					if (this.demoDistractionTimer > this.randomTime && demoDistUp == false)
					{
						this.targetChanged = true;
						demoDistUp = true;
						TriggerDistraction(DistractionState.Appearing, 0.25f);
						targetClickTimer = Time.time;
						if (internalState == InternalState.PlayReference || internalState == InternalState.SweepAudio ||
						    internalState == InternalState.PlayerInput || internalState == InternalState.Wait)
							numDistractionsShown++;
						// The timer keeps running, so adding 3 keeps the monster up for about 3
						// more seconds; with randomTime 4 it appears at 4 s and hides at 7 s.
						randomTime += 3f;
					}
					// Hides the monster, restarts the timer and picks a 5 to 8 second pause before
					// it appears again.
					if (this.demoDistractionTimer > this.randomTime && demoDistUp == true)
					{
						this.targetChanged = false;
						demoDistUp = false;
						if (distractionState == DistractionState.Visible)
							TriggerDistraction(DistractionState.Disappearing, 1f);
						demoDistractionTimer = 0f;
						randomTime = Random.Range(5f, 8f);
						Debug.Log("RandTime: " + randomTime);
					}
				}
			}
		}
		
		/// <summary>
		/// Counts a hit only while the distraction is up, and at most once per appearance because
		/// targetChanged is cleared on the first hit; a false argument does nothing.
		/// </summary>
		void OnTargetClicked(bool clicked)
		{
			if (clicked == false)
				return;

			if (targetChanged == true)
			{
				visualDistractionsClicked++;
				targetChanged = false;
				targetClickCount++;
				this.targetClickTimes.Add(Time.time - targetClickTimer);
				if (demoMode == false)
					PlaySound(click, 1f);

				StopCoroutine(AnimateDistraction());
				TriggerDistraction(DistractionState.Disappearing, 0.5f);
			}
		}

		/// <summary>
		/// Debug-build overlay with stage, level time, seconds left and the current sweep gap; it
		/// is hidden once the stage timer has run out.
		/// </summary>
		void DrawHUDInfo()
		{
			if (Debug.isDebugBuild == false)
			{
				// don't draw HUD in release mode
				return;
			}

			float timeLeft = stageTimer - Time.time;

			if (timeLeft < 0)
				return;
			
			GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.02f);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = Color.black;
			GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.025f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Stage: " + (stage + 1));
			GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.075f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Level: " + (level + 1) + " " + (leveltimes[level] * 1000f) + "ms");
			GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.125f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Time Remaining: " + timeLeft.ToString ("0"));
			GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.175f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Sweep Gap: " + this.sweepWaitTime.ToString ());
		}
		
		/// <summary>
		/// roundInput holds the direction of the sweep behind the tapped button, so the answer is
		/// right when it matches the reference direction; -1 never matches.
		/// </summary>
		public bool ComparePlayerInput()
		{
			bool correct = true;
			if (roundInput != referenceSweep)
			{
				correct = false;
			}
			return correct;
		}

		/// <summary>
		/// Called for every GUI pass; it draws the stage 1 distraction and answer buttons, then
		/// runs the current state's step, which may advance internalState.
		/// </summary>
		public override void DoGUI()
		{
			if (Debug.isDebugBuild)
			{
				if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}

			// Rebuilds the layout on the first pass and whenever the screen width changes.
			if (screenBounds.width == 0 || screenBounds.width != Screen.width)
			{
				screenBounds = new Rect(0, 0, Screen.width, Screen.height);
				RecalcScreenLayout();
			}

			GUI.skin = this.skin;

			if (this.stage == 1)
			{
				if (this.internalState == InternalState.PlayerInput ||
				    this.internalState == InternalState.PlayReference ||
				    this.internalState == InternalState.SweepAudio ||
				    this.internalState == InternalState.Wait)
				{
					DrawDistraction();
				}
			}


			// The button at position i shows monster monsterIndices[1 + i], and it is dimmed to
			// 60% alpha while sweeps play or the next trial is pending.
			if (internalState == InternalState.PlayerInput ||
			    internalState == InternalState.Wait ||
			    internalState == InternalState.SweepAudio)
			{
				Color buttonColour = Color.white;

				for (int i = 0; i < this.numSweeps; ++i)
				{
					buttonColour = Color.white;
					if (internalState == InternalState.SweepAudio || internalState == InternalState.Wait)
					{
						buttonColour.a = 0.6f;
					}
					GUI.color = buttonColour;

					if (Time.time < this.feedbackTimers[i])
					{
						GUI.DrawTexture(this.buttonRects[i], this.monsterTextures[this.monsterIndices[1 + i]]);
					}
					else
					{
						GUI.DrawTexture(this.buttonRects[i], this.monsterTextures[this.monsterIndices[1 + i]]);
					}
				}
			}


			if (internalState != InternalState.Info && internalState != InternalState.Summary)
			{
				DrawHUDInfo();
			}
	
			switch (internalState)
			{
			case InternalState.Setup:
				SetupGame();
				internalState = InternalState.Countdown;
				RecalcScreenLayout();
				break;
				
			// Clears the shared countdown values so the next Countdown state starts fresh.
			case InternalState.Info:
				InsightBaseJr.countdownTimer = 0f;
				InsightBaseJr.countdownCount = 4f;
				InsightBaseJr.playedGoSound = false;

				// The automated demo only runs on the last instruction screen of the current
				// stage; demoState cycles 0 to 5 and back.
				if (currentInstructionScreen == insights[stage].instructionScreen.Count - 1)
				{
					switch (demoState)
					{
					case 0:
						// Waits 5.5 seconds of accumulated frame time, then picks a trial for the
						// demo.
						if (startDemoPause >= 5.5f)
						{
							PickSweeps();
							demoTimer = Time.time + 1f;
							demoState = 1;
							demoSelecting = false;
						}
						else
						{
							startDemoPause += Time.deltaTime;
						}
						break;
					// Shows the reference monster and plays the reference sweep once, with a
					// cursor highlight on the monster, then moves on 2 seconds later.
					case 1:
						StopCursor();

						float demoSize = visibleDisplayRect.width * 0.3f;
						Rect demoRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f - demoSize * 0.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.65f - demoSize * 0.5f, demoSize, demoSize); 
						GUI.color = Color.white;
						GUI.DrawTexture(demoRect, this.monsterTextures[monsterIndices[0]]);


						if (audioPlayer.SweepPlaying() == false && demoSelecting == false)
						{
							if (referenceSweep == 0)
							{
								audioPlayer.PlayDownSweep(this.sweepRange, this.level);
							}
							else
							{
								audioPlayer.PlayUpSweep(this.sweepRange, this.level);
							}
							cursorSelections.Add(new CursorSelect( new Vector2(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.65f), Time.time, 0.5f) );

							demoSelecting = true;
							demoTimer = Time.time + 2f;
						}
						else if (Time.time > this.demoTimer)
						{
							demoState = 2;
							demoTimer = Time.time + 1f;
						}
						break;

					// Plays both sweeps one after the other at half-alpha buttons, highlighting
					// each button as its sweep starts, then goes to state 3.
					case 2:
						GUI.color = new Color(1f, 1f, 1f, 0.5f);

						GUI.DrawTexture(this.buttonRects[0], this.monsterTextures[monsterIndices[1]]);
						GUI.DrawTexture(this.buttonRects[1], this.monsterTextures[monsterIndices[2]]);

						if (audioPlayer.SweepPlaying() == false && Time.time > waitTimer)
						{
							if (sweepStages[currentSweep] == 0)
							{
								audioPlayer.PlayDownSweep(this.sweepRange, this.level);
							}
							else
							{
								audioPlayer.PlayUpSweep(this.sweepRange, this.level);
							}

							Vector2 pos = new Vector2(buttonRects[currentSweep].x + buttonRects[currentSweep].width * 0.5f, buttonRects[currentSweep].y + buttonRects[currentSweep].height * 0.5f);
							cursorSelections.Add(new CursorSelect( pos, Time.time, 0.5f) );
							
							if (++currentSweep >= numSweeps)
							{
								currentSweep = 0;
								demoState = 3;
							}

							waitTimer = Time.time + sweepWaitTime;
						}

						if (this.stage == 1)
						{
							DrawDistraction();
						}

						break;

					// Moves the demo cursor to the right answer, or in stage 1 sometimes to the
					// visible distraction first.
					case 3:
						GUI.color = Color.white;
						
						GUI.DrawTexture(this.buttonRects[0], this.monsterTextures[monsterIndices[1]]);
						GUI.DrawTexture(this.buttonRects[1], this.monsterTextures[monsterIndices[2]]);

						if (this.demoCursorState == CursorState.Finished)
						{
							if (this.stage == 1 && this.demoDistUp == true && UnityEngine.Random.Range(0, 5) < 1)
							{
								this.targetChanged = true;

								this.StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(distractionTargetRect.x + distractionTargetRect.width * 0.5f, distractionTargetRect.y + distractionTargetRect.height * 0.5f), 0.25f);
								// Pushing the timer far past randomTime makes Update hide the
								// distraction on its next frame.
								this.demoDistractionTimer = 100000f;
							}

							if (this.targetChanged == false)
							{
								// sweepStages is a permutation of two items, so it is either the
								// identity or a swap and is its own inverse;
								// sweepStages[referenceSweep] is therefore the button whose sweep
								// matches the reference.
								Vector3 pos = new Vector2(this.buttonRects[this.sweepStages[this.referenceSweep]].x + this.buttonSize * 0.4f, this.buttonRects[this.sweepStages[this.referenceSweep]].y + this.buttonSize * 0.5f);
								this.StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), pos, 0.5f);
								this.demoSelecting = false;
							}
						}

						// When the cursor arrives a click is played; a distraction hit leaves
						// state 3 to move on to the answer, while an answer click goes to state 4
						// for 2 seconds.
						if (this.demoCursorState == CursorState.Selecting && this.demoSelecting == false)
						{
							this.demoSelecting = true;
							PlaySound(click, 1f);
							if (this.targetChanged == true)
							{
								this.targetChanged = false;
							}
							else
							{
								this.demoState = 4;
								this.demoTimer = Time.time + 2f;
							}
						}


						if (this.stage == 1)
						{
							DrawDistraction();
						}

						break;

					// Holds the answered demo for 2 seconds, waiting until the distraction is
					// down, then restarts the cycle through state 5.
					case 4:
						GUI.color = Color.white;
	
						GUI.DrawTexture(this.buttonRects[0], this.monsterTextures[monsterIndices[1]]);
						GUI.DrawTexture(this.buttonRects[1], this.monsterTextures[monsterIndices[2]]);

						if (this.stage == 1 && this.demoDistUp == true && UnityEngine.Random.Range(0, 5) < 1)
						{
							this.targetChanged = true;

							this.StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(distractionTargetRect.x + distractionTargetRect.width * 0.5f, distractionTargetRect.y + distractionTargetRect.height * 0.5f), 0.25f);
							this.demoDistractionTimer = 100000f;
						}

						if (Time.time > this.demoTimer && this.demoDistUp == false)
						{
							this.demoState = 5;
							if (distractionState == DistractionState.Visible)
								TriggerDistraction(DistractionState.Disappearing, 1f);
						}

						if (this.stage == 1)
						{
							DrawDistraction();
						}

						break;

					case 5:
						this.demoState = 0;
						break;
					}
				}
	
				// When the player leaves the instructions, demo mode ends and a real trial is
				// prepared; the reference sweep waits 5 seconds after the countdown state is
				// entered.
				if (DrawInstructionsScreen(this.stage, null))
				{
					this.SetDemoMode(false);
					RecalcScreenLayout();

					PickSweeps();
					internalState = InternalState.Setup;
					referencePlayed = false;
					referenceStateTimer = Time.time + 5f;
					currentInstructionScreen = 0;
					this.startDemoPause = 0f;
				}
				break;
				
			// Once the countdown ends, the stage timer starts and the first reference sweep plays.
			case InternalState.Countdown:
				
				if (DrawCountdownScreen())
				{
					internalState = InternalState.PlayReference;
					infoScrollPos = Vector3.zero;
					
					Debug.Log("Reseting stage timer");
					sweepWaitTime = 0.4f;

					// Stage 2 is the only stage that starts the background noise fade.
					if (stage == 2)
					{
						audioPlayer.SetNoiseFade(2f, 0f, 1f);
					}
					// Stage 1 gets fresh trigger times and starts with the distraction hidden.
					if (stage == 1)
					{
						CalculateTargetTriggerTimes();
						distractionState = DistractionState.Hidden;
					}

					stageTimer = Time.time + roundTime;
					waitTimer = Time.time + 0.2f;

					stageStartTime = Time.time;
				}
				else
				{
					DrawCountdownGUI();
				}
				break;
				
			// Plays the reference sweep once and shows its monster large at 65% of the display
			// height until referenceStateTimer passes.
			case InternalState.PlayReference:

                      
				if (referencePlayed == false)
				{
					referencePlayed = true;

					if (referenceSweep == 0)
					{
						audioPlayer.PlayDownSweep(this.sweepRange, this.level);
					}
					else
					{
						audioPlayer.PlayUpSweep(this.sweepRange, this.level);
					}
					cursorSelections.Add(new CursorSelect( new Vector2(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.65f), Time.time, 0.5f) );
				}


				float size = visibleDisplayRect.width * 0.3f;
				Rect tRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f - size * 0.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.65f - size * 0.5f, size, size); 
				GUI.color = Color.white;
				GUI.DrawTexture(tRect, this.monsterTextures[monsterIndices[0]]);

				if (Time.time > referenceStateTimer)
				{
					internalState = InternalState.SweepAudio;
					OnTargetClicked(false);
				}

				// An invisible button over the whole display catches taps, which here can only hit
				// the distraction.
				if (GUI.Button(visibleDisplayRect, string.Empty))
				{
					// Input.mousePosition counts y from the bottom, while GUI rects count from the
					// top, so y is flipped against the display height.
					Vector2 pos = new Vector2(Input.mousePosition.x, visibleDisplayRect.height - Input.mousePosition.y);

					if (distractionTargetRect.Contains(pos))
					{
						OnTargetClicked(true);
					}
				}

				break;
				
			// Plays the two sweeps in sweepStages order, each after the previous one has finished
			// and the gap has passed, and highlights the button each belongs to.
			case InternalState.SweepAudio:
				if (GUI.Button(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
				{
					mousepos.x = Input.mousePosition.x;
					mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;

					if (distractionTargetRect.Contains(mousepos))
					{
						OnTargetClicked(true);
					}
				}


				if (audioPlayer.SweepPlaying() == false && Time.time > waitTimer)
				{
					if (sweepStages[currentSweep] == 0)
					{
						audioPlayer.PlayDownSweep(this.sweepRange, this.level);
					}
					else
					{
						audioPlayer.PlayUpSweep(this.sweepRange, this.level);
					}

					Vector2 pos = new Vector2(buttonRects[currentSweep].x + buttonRects[currentSweep].width * 0.5f, buttonRects[currentSweep].y + buttonRects[currentSweep].height * 0.5f);
					cursorSelections.Add(new CursorSelect( pos, Time.time, 0.33f) );
					
					// After the last sweep, input opens and clickTimer starts timing the answer.
					if (++currentSweep >= numSweeps)
					{
						internalState = InternalState.PlayerInput;
						clickTimer = Time.time;
						inputCompleted = false; 
						currentSweep = 0;
					}
					waitTimer = Time.time + sweepWaitTime;
				}
				GUI.color = Color.white;
				
				break;
				
			// Still accepts distraction taps during the one-second pause before the next trial is
			// picked.
			case InternalState.Wait:
				if (GUI.Button(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
				{
					mousepos.x = Input.mousePosition.x;
					mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;

					if (distractionTargetRect.Contains(mousepos))
					{
						OnTargetClicked(true);
					}
				}

				if (Time.time > waitingTimer)
				{
					PickSweeps();
					internalState = InternalState.PlayReference;
					referencePlayed = false;
					referenceStateTimer = Time.time + 2f;
				}
				GUI.color = Color.white;
				break;
				
			// Reads one tap per trial; a tap on a button records that button's sweep direction, is
			// scored and adapts the difficulty.
			case InternalState.PlayerInput:
				GUI.color = Color.white;
				bool playerTimedOut = false;

				clicked = GUI.Button(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty);

				if (clicked)
				{
					mousepos.x = Input.mousePosition.x;
					mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;

					if (buttonRects[0].Contains(mousepos))
					{
						roundInput = sweepStages[0];
					}
					// The two button rects do not overlap in the layout, so at most one of these
					// checks sets roundInput.
					if (buttonRects[1].Contains(mousepos))
					{
						roundInput = sweepStages[1];
					}
					if (distractionTargetRect.Contains(mousepos))
					{
						OnTargetClicked(true);
					}

					// only increase current sweep if they successfully clicked on one of the buttons
					if (roundInput >= 0)
					{
						currentSweep++;
						PlaySound(click, 1f);
					}

					// currentSweep was reset to 0 when input opened, so the first valid button tap
					// ends the trial.
					if (currentSweep >= 1)
					{
						float time = Time.time - clickTimer;

						playerTimedOut = true;
						numberOfTestsCompleted++;
						
						if (ComparePlayerInput())
						{
							correctClicks++;
							correctClickTimes.Add(time);
							clickInfo.Add(new ClickInfo(time.ToString(), true));

							// Two correct answers in a row make the test harder: from 0.4 the gap
							// drops to 0.39 and the level rises by one, with the gap floored at
							// 0.05 and the level capped at 11.
							if (++correctPairsCount >= 2)
							{
								correctPairsCount = 0;
								sweepWaitTime -= 0.01f;
								if (sweepWaitTime < 0.05f) 
								{
									sweepWaitTime = 0.05f;
								}
								
								if (++level >= leveltimes.Length)
								{
									level = leveltimes.Length - 1;
								}
								if (level > highestLevel)
								{
									highestLevel = level;
								}
							}
						}
						else
						{
							incorrectClicks++;		
							incorrectClickTimes.Add(time);
							clickInfo.Add(new ClickInfo(time.ToString(), false));

							correctPairsCount = 0;
							
							// A wrong answer makes the test easier by one step, with the gap
							// capped at 0.4 and the level floored at 0.
							sweepWaitTime += 0.01f;
							if (sweepWaitTime > 0.4f) 
							{
								sweepWaitTime = 0.4f;
							}
							
							if (--level < 0)
							{
								level = 0;
							}
						}
						clickTimer = Time.time;
					}
				}
				// playerTimedOut is set whenever a tap was scored, and sends the game to Wait.
				if (playerTimedOut)
				{
					SetWait();
					clicked = false;
				}
				GUI.color = Color.white;
				break;
			// Asks whether the player understood the test unless getFeedback is off, in which case
			// a positive answer is assumed.
			case InternalState.Feedback:
				if (getFeedback == false){
					feedbackPositive = true;
					internalState = InternalState.Results;
				}else{
					FillColor (new Rect (0, 0, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
					GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					
					
					GUI.Label (new Rect (visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");
					if (GUI.Button (new Rect (visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive)) {	
						feedbackPositive = true;
						internalState = InternalState.Results;
					}
					
					if (GUI.Button (new Rect (visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative)){
						feedbackPositive = false;
						internalState = InternalState.Results;
					}
				}
				break;
			// Sends the serialised stage records once, then waits until the launcher has stopped
			// transmitting and sounds have finished before leaving.
			case InternalState.Results:
				Debug.Log ("In results state");
				if (!hasSentData)
				{
					data.feedbackPositive = feedbackPositive;
					outputData = JsonMapper.ToJson(data);
					StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(outputData, "AuditoryProcessingJr", "1.0"));
					hasSentData = true;
				}
				else if (Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting == false && this.IsSoundPlaying() == false)
				{
					// The summary screen is only shown in debug builds.
					internalState = (debugEnabled ? InternalState.Summary : InternalState.Finish);
				}

				break;

			case InternalState.Summary:

				if (debugEnabled == true)
				{
					GUI.skin = this.skin;
					DrawSummary();
					if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
					{
						internalState = InternalState.Finish;
					}
				}
				else
				{
					internalState = InternalState.Finish;
				}
				break;

			// After the final fade, the screen is kept black.
			case InternalState.Blank:
				if (fadingScreen == false)
				{
					FillColor(new Rect(0f, 0f, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
				}
				break;

			default:
				break;
			}
		}
		
		/// <summary>
		/// Condenses the current stage's counters and timing lists into one ResultsData entry
		/// appended to data.stageData.
		/// </summary>
		void WriteResults()
		{
			Debug.Log("writing results for stage: " + this.stage);

			ResultsData results = new ResultsData();

			results.numberOfTestsCompleted = this.numberOfTestsCompleted;

			results.numVisualDistractions = 0;
			// Distraction counts are only reported for stage 1, where distractions run.
			if (this.stage == 1)
				results.numVisualDistractions = this.numDistractionsShown;

			results.visualDistractionsClicked = this.visualDistractionsClicked;
			results.correctAnswers = this.correctClicks;
			results.incorrectAnswers = this.incorrectClicks;
			results.lowestCorrectTime = leveltimes[highestLevel].ToString();
			results.highestLevel = (highestLevel + 1);
			
			int totalAnswers = correctClicks + incorrectClicks; 
			float accuracy = 0f;
			
			if (totalAnswers == 0)
			{
				accuracy = 0f;
			}
			else
			{
				// Percentage of answers that were correct; 6 correct and 2 wrong give 6 / 8 × 100
				// = 75.
				accuracy = ((float)correctClicks / (float)totalAnswers) * 100f;
			}
			
			results.accuracyPercentage = accuracy.ToString();
			
			float avgTime = 0f;
			float avgCorrectTime = 0f;
			
			// avgTime collects every answer time from both lists; each answer lands in exactly one
			// list, so dividing by totalAnswers gives the mean over all answers.
			if (correctClickTimes.Count > 0)
			{
				foreach(float number in correctClickTimes)
				{
					avgCorrectTime += number;
					avgTime += number;
				}
				avgCorrectTime /= correctClickTimes.Count;
			}
			results.avgCorrectAnswerTime = avgCorrectTime.ToString();
			
			float avgIncorrectTime = 0f;

			if (incorrectClickTimes.Count > 0)
			{
				foreach(float number in incorrectClickTimes)
				{
					avgIncorrectTime += number;
					avgTime += number;
				}
				avgIncorrectTime /= incorrectClickTimes.Count;
				results.avgIncorrectAnswerTime = avgIncorrectTime.ToString ();
			}
			
			if (totalAnswers > 0)
			{
				avgTime /= totalAnswers;
				results.avgTapAnswerTime = avgTime.ToString();
			}

			// Mean reaction time to the distraction, left at 0 when it was never hit.
			float avgDistractionTime = 0f;
			if (targetClickTimes.Count > 0)
			{
				foreach(float number in targetClickTimes)
				{
					avgDistractionTime += number;
				}
				avgDistractionTime /= targetClickTimes.Count;
			}

			foreach(float number in targetClickTimes)
			{
				results.distractionClickTimes.Add(number.ToString());
			}
			results.avgSpeedTargetClick = avgDistractionTime.ToString();
			// The share is taken over the distractions shown. For example, 6 hits out of 8 gives
			// 75.
			results.percentageTargetClicks = (this.numDistractionsShown > 0 ? (((float)this.targetClickCount / (float)this.numDistractionsShown) * 100f) : 0f).ToString();

			// Compares mean wrong and right answer times: with a right-answer mean of 1.2 s, a
			// wrong-answer mean of 0.7 s (under 0.8) gives 1, and 0.9 s (under 0.96) gives 0.5;
			// reversed ratios give -1 or -0.5, and no wrong answers gives 0.
			float impulse = 0f;
			float incorrect = avgIncorrectTime;
			float correct = avgCorrectTime;
			if (incorrectClickTimes.Count == 0)
			{
				impulse = 0f;
			}
			else if (incorrect < (correct / 1.5f))
			{
				impulse = 1f;
			}
			else if (incorrect < (correct / 1.25f))
			{
				impulse = 0.5f;
			}
			else if (correct < (incorrect / 1.5f))
			{
				impulse = -1f;
			}
			else if (correct < (incorrect / 1.25f))
			{
				impulse = -0.5f;
			}
			results.impulsivity = impulse.ToString();

			results.stageID = this.stage;
			results.stageDuration = this.roundTime;
			
			foreach (ClickInfo info in clickInfo)
			{
				results.clickInfo.Add(info);
			}
			
			// append stage results
			data.stageData.Add(results);
		}
		
		/// <summary>
		/// Debug summary that splits the JSON output at commas and draws each piece as its own
		/// label in a scroll view.
		/// </summary>
		void DrawSummary()
		{
			float length = 0f;
			float width = 0f;

			float textSize = (int)(visibleDisplayRect.width / 50f);
			GUI.skin.label.fontSize = (int)textSize;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = Color.black;
			string[] results = this.outputData.Split(',');
			
			// The scroll content height grows with the number of pieces, at one line step of
			// display height over text size per piece.
			this.scrollPosition = GUI.BeginScrollView(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f), this.scrollPosition, new Rect(0f, 0f, visibleDisplayRect.width  * 0.6f, (results.Length + 2) * (visibleDisplayRect.height / textSize)));
			foreach(string label in results)
			{
				GUI.Label (new Rect (width, visibleDisplayRect.height * 0.05f + length, visibleDisplayRect.width * 0.75f, (visibleDisplayRect.height / (textSize / 2f))), label);
				length += (visibleDisplayRect.height / textSize);
			}
			GUI.EndScrollView();
		}
	}
}
