/*
 * Runs a three-stage listening test in which two tone sweeps play in a row, each either down or
 * up, and the player taps the left (down) or right (up) arrow buttons in the same order. Stage 0
 * is the plain test, stage 1 adds a moving circle that lights up at scheduled times and should be
 * tapped, and stage 2 fades in background noise. Control is a state machine. DoGUI runs the
 * instructions and demo, plays the sweeps, takes input and adjusts difficulty, while Update ends
 * each stage, moves the circle and advances the launcher when finished. Each stage's statistics
 * are appended to one Data object by WriteResults, which is sent as JSON once after the last
 * stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Insight_Launcher;

namespace Insight_AudioSweeper
{
		/// <summary>
		/// The test component. numSweeps must be set before Start, because the sweep and answer
		/// arrays are sized from it there.
		/// </summary>
		public class AudioSweeper : InsightBase
		{

				AudioPlayer audioPlayer;
				WhiteNoiseGenerator whiteNoiseGenerator;

				Texture[] buttonTextures;
				Texture[] buttonTexturesClicked;

				Texture targetTextureOff;
				Texture targetTextureOn;

				/// <summary>
				/// Expected direction of each sweep in the current trial: 0 means down, played with
				/// PlayDownSweep and answered with the left button, and 1 means up, answered with
				/// the right button.
				/// </summary>
				int[] sweepStages;
				/// <summary>
				/// Player's answer for each sweep, using the same 0/1 coding. PickSweeps resets
				/// every entry to -1, which never equals a sweep value, so an unanswered slot
				/// counts as wrong.
				/// </summary>
				int[] roundInput;

				/// <summary>
				/// Drives both DoGUI and Update. The normal order is Setup, Info, then a
				/// SweepAudio, PlayerInput, Wait loop per stage; after the last stage it goes
				/// Feedback, Results, Summary, Finish, Blank.
				/// </summary>
				InternalState internalState;
				/// <summary>
				/// Difficulty step from 0 to 7. It is passed to the audio player with every sweep
				/// and indexes leveltimes for the HUD.
				/// </summary>
				int level;
				/// <summary>
				/// Stage index 0–2. Stage 1 enables the moving target and stage 2 starts noise;
				/// values above 2 end the assessment.
				/// </summary>
				public int stage;
				/// <summary>
				/// Shared cursor into sweepStages and roundInput. Sweep playback, demo playback and
				/// player input each reset it to 0 when they finish so the next phase starts at the
				/// first sweep.
				/// </summary>
				public int currentSweep;
				public int numSweeps = 2;
				public float targetScale = 10.0f;
				public float targetPxPerSec = 20.0f;
				public float roundTime = 60.0f;
				public bool debugEnabled;
				/// <summary>
				/// Absolute Time.time at which the current stage's round time runs out.
				/// </summary>
				float stageTimer;
				float buttonSize = 1.0f;

				/// <summary>
				/// Time.time before which the next sweep may not start; it enforces the gap of
				/// sweepWaitTime between sweeps.
				/// </summary>
				float waitTimer;
				private Vector2 mousepos;

				Rect[] buttonRects;

				private Rect distractionBGRect;
				public Rect distractionTargetRect;
				private Vector2 distractionTargetPos;
				private Vector2 distractionMovement;

				/// <summary>
				/// Time.time at which the target last lit up, used to measure how fast it was
				/// tapped.
				/// </summary>
				public float targetClickTimer;
				Rect screenBounds;

				Data data;

				public List<float> correctClickTimes = new List<float>();
				public List<float> incorrectClickTimes = new List<float>();
				public List<float> targetClickTimes = new List<float>();
				public int correctClicks;
				public int incorrectClicks;

				/// <summary>
				/// Time.time when the answer period began; it is set when the last sweep of a trial
				/// is started, not when it ends, so answer times include that sweep's playback.
				/// </summary>
				float clickTimer;

				/// <summary>
				/// Values in seconds for levels 0–7. Each entry equals GetSweepTime(level + 1): for
				/// example, level 1 gives (-1 + 24 - 215 + 792) / 6 = 100 ms, matching 0.1.
				/// </summary>
				float[] leveltimes = { 0.1f, 0.075f, 0.056f, 0.042f, 0.032f, 0.025f, 0.02f, 0.016f };

				int highestLevel;
				/// <summary>
				/// Number of consecutive correct trials; two in a row raise the level and reset it,
				/// and any wrong trial resets it.
				/// </summary>
				public int correctPairsCount;
				string outputData;
				bool clicked;
				public Vector3 infoScrollPos = Vector3.zero;

				/// <summary>
				/// Time.time when the one-second pause after an answered trial ends.
				/// </summary>
				float waitingTimer;

				/// <summary>
				/// Per-button Time.time until which the tapped button is drawn highlighted.
				/// </summary>
				float[] feedbackTimers;

				Texture feedbackButtonPositive;
				Texture feedbackButtonNegative;
				bool feedbackPositive = true;
				/// <summary>
				/// Set when a trial's answers are complete and cleared when input starts. Update
				/// only ends a stage on time-out while this is true, so a stage never stops half
				/// way through an answer.
				/// </summary>
				public bool inputCompleted;

				/// <summary>
				/// Time.time when the stage began; target on/off times are offsets from it.
				/// </summary>
				float stageStartTime;
				public int targetClickCount = 0;
				int numTargetChanges = 8;
				public int targetChangedCount = 0;
				public bool targetChanged = false;
				/// <summary>
				/// Target light-up and light-off offsets in seconds from stageStartTime. Update
				/// consumes them by index and overwrites each used entry with roundTime so it
				/// cannot fire again.
				/// </summary>
				float[] targetChangeOnTimes;
				float[] targetChangeOffTimes;
				float targetChangeDuration = 3.0f;
				float targetWidth = 1.0f;
				float halfTargetWidth = 0.5f;
				/// <summary>
				/// Gap between the two sweeps in seconds, kept within 0.05–0.2 and tightened or
				/// widened by 0.01 per level step.
				/// </summary>
				float sweepWaitTime = 0.2f;

				/// <summary>
				/// Random 0–3 selector passed to the audio player with each sweep of a trial.
				/// </summary>
				int sweepRange;
				public int numberOfTestsCompleted = 0;
				public int visualDistractionsClicked = 0;
				Vector3 scrollPosition = Vector3.zero;
				List<ClickInfo> clickInfo;
				/// <summary>
				/// Blocks the stage-end check in Update once all three stages are done.
				/// </summary>
				bool assessmentFinished = false;

				/// <summary>
				/// Latch so that one demo cursor selection plays the click and advances only once.
				/// </summary>
				bool demoSelecting;
				float demoTargetTimer;

				Vector2 pivotPoint;
				/// <summary>
				/// Rotation in degrees of the unlit target; it keeps growing across frames.
				/// </summary>
				float rotAngle;

				enum InternalState
				{
						Setup,
						Info,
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
				/// Loads textures and sizes arrays before the first DoGUI, which is where Setup
				/// actually begins the first stage.
				/// </summary>
				void Start ()
				{
						Init ();

						debugEnabled = Debug.isDebugBuild;
						roundTime = Debug.isDebugBuild ? 20 : 60;
						roundTime = 60;

						whiteNoiseGenerator = GameObject.Find ("WhiteNoiseGenerator").GetComponent<WhiteNoiseGenerator> ();
						audioPlayer = GetComponent<AudioPlayer> ();

						whiteNoiseGenerator.enabled = false;

						buttonRects = new Rect[2];
						buttonTextures = new Texture[2];
						buttonTexturesClicked = new Texture[2];
						feedbackTimers = new float[2];

						buttonTextures [0] = Resources.Load ("Insight_Assets/Textures/arrowdown_press") as Texture;
						buttonTextures [1] = Resources.Load ("Insight_Assets/Textures/arrowup_press") as Texture;
						buttonTexturesClicked [0] = Resources.Load ("Insight_Assets/Textures/arrowdown") as Texture;
						buttonTexturesClicked [1] = Resources.Load ("Insight_Assets/Textures/arrowup") as Texture;

						targetTextureOff = Resources.Load ("Insight_Assets/Textures/new_circle") as Texture;
						targetTextureOn = Resources.Load ("Insight_Assets/Textures/shape_circle_filled") as Texture;

						feedbackButtonPositive = Resources.Load ("Insight_Assets/Textures/tick") as Texture;
						feedbackButtonNegative = Resources.Load ("Insight_Assets/Textures/cross") as Texture;

						targetChangeOnTimes = new float[numTargetChanges];
						targetChangeOffTimes = new float[numTargetChanges];

						// Depends on roundTime, numTargetChanges and the two arrays above, so it
						// must follow them.
						CalculateTargetTriggerTimes ();

						sweepWaitTime = 0.2f;

						sweepStages = new int[numSweeps];
						roundInput = new int[numSweeps];

						// DoGUI's Setup case runs SetupGame and moves to the instructions on the
						// first GUI pass.
						internalState = InternalState.Setup;
						correctPairsCount = 0;
						stage = 0;

						data = new Data ();
						clickInfo = new List<ClickInfo> ();

						hasSentData = false;
						assessmentFinished = false;

						// Called after buttonRects is allocated, since it writes into it.
						RecalcScreenLayout ();

						StartScreenFade (Color.black, 1.5f, 1, 0);
				}

				/// <summary>
				/// Lays everything out from visibleDisplayRect. For example, with a width of 1200,
				/// the buttons are 200 px squares at x = 50 and x = 950, vertically centred. The
				/// target panel spans x = 300 to 900, and the target is 150 px wide and moves at
				/// 120 px/s.
				/// </summary>
				void RecalcScreenLayout ()
				{
						buttonSize = visibleDisplayRect.width / 6;

						buttonRects [0].Set (visibleDisplayRect.x + buttonSize * 0.25f, visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f) - (buttonSize * 0.5f), buttonSize, buttonSize);
						buttonRects [1].Set (visibleDisplayRect.x + (visibleDisplayRect.width - (buttonSize * 1.25f)), visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f) - (buttonSize * 0.5f), buttonSize, buttonSize);

						// Panel sits between the two buttons: it starts 1.5 button widths in and
						// is 3 button widths narrower than the display.
						distractionBGRect = new Rect (visibleDisplayRect.x + buttonSize * 1.5f, visibleDisplayRect.y + visibleDisplayRect.height * 0.025f, visibleDisplayRect.width - buttonSize * 3, visibleDisplayRect.height * 0.8875f);
						// Overrides the field initialiser every time the layout is recomputed, so
						// target size always comes from this value.
						targetScale = 1.25f;
						targetWidth = visibleDisplayRect.width * 0.1f * targetScale;
						halfTargetWidth = targetWidth * 0.5f;
						targetPxPerSec = visibleDisplayRect.width * 0.1f;
				}

				/// <summary>
				/// Resets the per-stage statistics and puts the target at the centre of the panel.
				/// It does not reset sweepWaitTime; the Setup case in DoGUI does that.
				/// </summary>
				void SetupGame ()
				{
						correctClickTimes.Clear ();
						incorrectClickTimes.Clear ();
						targetClickTimes.Clear ();
						clickInfo.Clear ();
						targetClickCount = 0;
						level = 0;
						correctClicks = incorrectClicks = 0;
						distractionTargetPos = new Vector2 (distractionBGRect.x + distractionBGRect.width / 2, distractionBGRect.y + distractionBGRect.height / 2);
						currentSweep = 0;

						// The integer is passed to Cos and Sin as radians; whatever value comes
						// out, the result is a unit vector, so the target's speed stays exactly
						// targetPxPerSec.
						int randAngle = UnityEngine.Random.Range (0, 359);
						distractionMovement.Set (Mathf.Cos (randAngle), Mathf.Sin (randAngle));
						highestLevel = 0;
						outputData = string.Empty;

						ResetInstructionsScreen ();
				}

				/// <summary>
				/// Spreads the eight 3-second light-ups evenly across the round and then jitters
				/// them. With roundTime 60: lit time totals 24 s, the remaining 36 s split into 9
				/// gaps of 4 s, giving on-times 4, 11, 18 … 53 and off-times 7, 14 … 56.
				/// </summary>
				void CalculateTargetTriggerTimes ()
				{
						float totalOffTime = numTargetChanges * targetChangeDuration;
						float totalOnTime = roundTime - totalOffTime;
						float offDuration = totalOnTime / (numTargetChanges + 1);
						for (int i = 0; i < numTargetChanges; i++) {
								targetChangeOnTimes [i] = offDuration + (offDuration + targetChangeDuration) * i;
								targetChangeOffTimes [i] = targetChangeOnTimes [i] + targetChangeDuration;
						}

						//randomly shift pairs of change on/off trigger times against each other
						int first = 0;
						int second = 0;
						int num = numTargetChanges;
						// Each pass moves one light-up earlier and a different one later by the
						// same random amount between 0.1 s and half a gap (2 s in the example).
						// The same index can be picked on several passes, so shifts can add up.
						for (int i = 0; i < num; i++) {
								do {
										first = UnityEngine.Random.Range (0, numTargetChanges);
										second = UnityEngine.Random.Range (0, numTargetChanges);
								} while (first == second);

								float max = offDuration * 0.5f;
								float random = UnityEngine.Random.Range (0.1f, max);
								targetChangeOnTimes [first] -= random;
								targetChangeOffTimes [first] -= random;
								targetChangeOnTimes [second] += random;
								targetChangeOffTimes [second] += random;
						}
				}

				/// <summary>
				/// Cubic of the level returning seconds. Level 0 gives 792 / 6 = 132 ms and level 1
				/// gives 100 ms; level n+1 matches leveltimes[n].
				/// </summary>
				float GetSweepTime (int lev)
				{
						float l = (float)lev;
						float t = 1.0f / 6.0f * (Mathf.Pow (-1 * l, 3) + 24 * (l * l) - 215 * l + 792);
						return t * 0.001f;
				}

				/// <summary>
				/// Starts a new trial: a random sweepRange, a random 0/1 direction for each sweep
				/// and cleared answers.
				/// </summary>
				void PickSweeps ()
				{
						sweepRange = UnityEngine.Random.Range (0, 4);
						for (int i = 0; i < numSweeps; i++) {
								sweepStages [i] = UnityEngine.Random.Range (0, 2);
								roundInput [i] = -1;
						}
						// Logs only the first two entries, so it assumes numSweeps is at least 2.
						Debug.Log ("Sweep pattern: " + sweepStages [0] + sweepStages [1]);
						currentSweep = 0;
				}

				/// <summary>
				/// Draws the panel and the target. A lit target is drawn filled and unrotated; an
				/// unlit one is drawn as an outline spinning about its centre.
				/// </summary>
				void DrawDistraction ()
				{
						GUI.color = Color.white;

						//background
						GUI.color = Color.white;

						DrawGUIPanelBorder (distractionBGRect);

						if (targetChanged) {
								DrawTexture (distractionTargetRect, targetTextureOn, targetScale);
						} else {
								//rotate
								pivotPoint = new Vector2 (distractionTargetRect.x + distractionTargetRect.width * 0.5f, distractionTargetRect.y + distractionTargetRect.height * 0.5f);
								GUIUtility.RotateAroundPivot (rotAngle, pivotPoint);

								DrawTexture (distractionTargetRect, targetTextureOff, targetScale);

								// RotateAroundPivot takes degrees, so this spins at 55 degrees per
								// second of frame time for each call.
								rotAngle += 55 * Time.deltaTime;

								// Restores the GUI matrix so the rotation does not apply to
								// anything drawn afterwards.
								GUI.matrix = Matrix4x4.identity;
						}
				}

				/// <summary>
				/// Starts the one-second gap between trials, and marks the trial as complete so
				/// Update may end the stage here.
				/// </summary>
				void SetWait ()
				{
						waitingTimer = Time.time + 1.0f;
						internalState = InternalState.Wait;
						inputCompleted = true;
				}

				/// <summary>
				/// Handles stage changes, the hand-off back to the launcher and, in stage 1, target
				/// motion and the lighting schedule.
				/// </summary>
				void Update ()
				{
						if (!assessmentFinished) {
								// && binds tighter than ||, so reaching 20 completed trials ends
								// the stage on its own, whatever the state. Otherwise the stage
								// ends once the round time is over and the last trial's answers
								// are complete.
								if ((internalState == InternalState.PlayerInput || internalState == InternalState.Wait) && ((Time.time > stageTimer) && inputCompleted) || numberOfTestsCompleted >= 20) {
										Debug.Log ("internalState: " + internalState.ToString ());
										inputCompleted = false;
										WriteResults ();
										Debug.Log ("incrementing stage counter");
										stage++;
										// Stages 0, 1 and 2 each write a results record; after the
										// third the noise level is faded and the feedback question
										// follows.
										if (stage > 2) {
												assessmentFinished = true;
												stage = 0;
												audioPlayer.SetNoiseFade (0.5f, audioPlayer.GetCurrentNoiseLevel (), 0);
												internalState = InternalState.Feedback;
												return;
										}

										// Going back to Setup makes DoGUI reset the game and show
										// the next stage's instructions.
										infoScrollPos = Vector3.zero;
										Debug.Log ("Going to Setup state");
										internalState = InternalState.Setup;
										currentInstructionScreen = 0;

										numberOfTestsCompleted = 0;
										level = 0;
										return;
								}
						}

						// Runs only once, because the state is moved to Blank straight away; the
						// static launcher counters then allow the next assessment to load.
						if (internalState == InternalState.Finish) {
								internalState = InternalState.Blank;

								SetDemoMode (false);

								Insight_Launcher.Insight_Launcher.currentAssessment++;
								Insight_Launcher.Insight_Launcher.allowLoad = true;
								InsightBase.insightProgress++;
						}

						if (stage == 1) {
								// While the instructions are showing, the target moves only if the
								// demo is running, so the demo shows a moving target too.
								if (internalState != InternalState.Info || demoMode) {
										distractionTargetPos += distractionMovement * targetPxPerSec * Time.deltaTime;
										distractionTargetRect.Set (distractionTargetPos.x - halfTargetWidth, distractionTargetPos.y - halfTargetWidth, targetWidth, targetWidth);

										// Each of the four edge checks pushes the centre 2 px back
										// inside the panel and reverses that axis, so the target
										// bounces without sticking to the edge.
										if (distractionTargetPos.x < distractionBGRect.x + halfTargetWidth) {
												distractionTargetPos.x = distractionBGRect.x + halfTargetWidth + 2;
												distractionMovement.x *= -1;
										}

										if (distractionTargetPos.x > distractionBGRect.x + distractionBGRect.width - halfTargetWidth) {
												distractionTargetPos.x = distractionBGRect.x + distractionBGRect.width - halfTargetWidth - 2;
												distractionMovement.x *= -1;
										}

										if (distractionTargetPos.y < distractionBGRect.y + halfTargetWidth) {
												distractionTargetPos.y = distractionBGRect.y + halfTargetWidth + 2;
												distractionMovement.y *= -1;
										}

										if (distractionTargetPos.y > distractionBGRect.y + distractionBGRect.height - halfTargetWidth) {
												distractionTargetPos.y = distractionBGRect.y + distractionBGRect.height - halfTargetWidth - 2;
												distractionMovement.y *= -1;
										}

										// Schedule entries are handled strictly in index order,
										// one at a time; once all eight are used, the target stays
										// unlit.
										if (targetChangedCount < numTargetChanges) {
												// Light-up stamps the reaction timer; the used time
												// is replaced with roundTime so it does not fire
												// again later in the stage.
												if (Time.time > stageStartTime + targetChangeOnTimes [targetChangedCount]) {
														targetChanged = true;
														targetClickTimer = Time.time;

														targetChangeOnTimes [targetChangedCount] = roundTime;
												}

												// Light-off advances to the next entry whether or
												// not the target was tapped. If both times have
												// passed, on and off happen in the same frame.
												if (Time.time > stageStartTime + targetChangeOffTimes [targetChangedCount]) {
														targetChanged = false;
														targetChangeOffTimes [targetChangedCount] = roundTime;
														targetChangedCount++;
												}
										}
								}
						}
				}

				/// <summary>
				/// Counts a hit only when a tap lands while the target is lit. It records the
				/// reaction time since light-up and unlights the target, so one light-up scores at
				/// most once.
				/// </summary>
				void OnTargetClicked (bool clicked)
				{
						if (clicked && targetChanged) {
								visualDistractionsClicked++;
								targetChanged = false;
								targetClickCount++;
								targetClickTimes.Add (Time.time - targetClickTimer);
								PlaySound (click, 1);
						}
				}

				void DrawHUDInfo ()
				{
						if (Debug.isDebugBuild) {
								// Debug-only overlay, hidden once the stage's time has run out.
								float timeLeft = stageTimer - Time.time;
								if (timeLeft < 0)
										return;

								GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.02f);
								GUI.skin.label.alignment = TextAnchor.UpperLeft;
								GUI.color = colorZingMagenta;
				
								GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.025f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Stage: " + (stage + 1));

								GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.075f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Level: " + (level + 1) + " " + leveltimes [level] * 1000 + "ms");
								GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.125f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Time Remaining: " + timeLeft.ToString ("0"));
				
								GUI.Label (new Rect (visibleDisplayRect.width * 0.01f, visibleDisplayRect.height * 0.175f, visibleDisplayRect.width * 0.25f, visibleDisplayRect.height * 0.1f), "Sweep Gap: " + sweepWaitTime.ToString ());
						}
				}

				/// <summary>
				/// True only when every sweep direction was answered correctly and in order.
				/// </summary>
				public bool ComparePlayerInput ()
				{
						bool compare = true;
						for (int i = 0; i < numSweeps; i++) {
								if (roundInput [i] != sweepStages [i]) {
										compare = false;
										break;
								}
						}
						return compare;
				}

				/// <summary>
				/// Draws the current state and moves it forward on user input; Setup, Info and the
				/// sweep/answer loop all advance here rather than in Update.
				/// </summary>
				public override void DoGUI ()
				{
						//skip button
						if (Debug.isDebugBuild) {
								GUI.color = Color.white;
								if (GUI.Button (new Rect (Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent ("Skip"), "GlassButton")) {
										internalState = InternalState.Finish;
								}
						}

						// Recomputes the layout on the first call (width still 0) and whenever the
						// screen width changes.
						if (screenBounds.width == 0 || screenBounds.width != Screen.width) {
								screenBounds = new Rect (0, 0, Screen.width, Screen.height);
								RecalcScreenLayout ();
						}

						GUI.skin = skin;

						// Buttons are dimmed while sweeps play or during the pause, and shown at
						// full strength while answers are expected.
						if (internalState == InternalState.PlayerInput || internalState == InternalState.Wait || internalState == InternalState.SweepAudio) {
								Color c = Color.white;
								//draw buttons
								for (int i = 0; i < numSweeps; i++) {
										c = Color.white;
										if (internalState == InternalState.SweepAudio || internalState == InternalState.Wait) {
												c.a = 0.6f;
										}
										
										GUI.color = c;
										if (Time.time < feedbackTimers [i]) {
												GUI.DrawTexture (buttonRects [i], buttonTextures [i]);
										} else {
												GUI.DrawTexture (buttonRects [i], buttonTexturesClicked [i]);
										}
								}
						}

						if (internalState != InternalState.Info && internalState != InternalState.Summary) {
								DrawHUDInfo ();
						}

						switch (internalState) {
						case InternalState.Setup:
								Debug.Log ("In setup state of OnGUI, going to INFO state");
								SetupGame ();
								internalState = InternalState.Info;
								SetDemoMode (true);
								RecalcScreenLayout ();
								currentInstructionScreen = 0;
								infoScrollPos = Vector3.zero;

								// stageTimer is set again when the instructions are dismissed, so
								// the round time counts from there.
								stageTimer = Time.time + roundTime;
								waitTimer = Time.time + 0.2f;
								sweepWaitTime = 0.2f;

								break;

						//instruction screen
						case InternalState.Info:
								// DrawInstructionsScreen returns true once the instructions are
								// dismissed. Only then does the real stage start: a fresh trial,
								// target schedule re-rolled for stage 1, noise faded in for stage
								// 2, and stageStartTime anchored.
								if (DrawInstructionsScreen (stage)) {
										//end of screen
										SetDemoMode (false);
										PickSweeps ();
										internalState = InternalState.SweepAudio;
										targetChangedCount = 0;
										stageTimer = Time.time + roundTime;
										OnTargetClicked (false);
										visualDistractionsClicked = 0;
										if (stage == 1) {
												CalculateTargetTriggerTimes ();
										}
										if (stage == 2) {
												audioPlayer.SetNoiseFade (3, 0, 1);
										}
										RecalcScreenLayout ();
										stageStartTime = Time.time;
								}

								//demo logic and drawing
								switch (demoState) {
								// Demo loop shown beside the instructions: 0 picks a trial, 1
								// plays its sweeps, 2 moves a simulated cursor to tap the answers
								// (and the target in stage 1), 3 waits 2 s, and 4 starts again.
								case 0:
										//reset the demo stuff
										PickSweeps ();
										demoTimer = Time.time + 0.1f; //wait before demo starts
										demoState++;
										break;
							
								case 1:
										//play each sweep
										GUI.color = new Color (1, 1, 1, 0.5f);
										GUI.DrawTexture (buttonRects [0], buttonTexturesClicked [0]);
										GUI.DrawTexture (buttonRects [1], buttonTexturesClicked [1]);

										DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), 0, numSweeps, false);

										// Same playback rule as the real test: a sweep starts only
										// when the previous one has stopped and the gap has
										// passed.
										if (!audioPlayer.SweepPlaying () && (Time.time > waitTimer)) {
												if (sweepStages [currentSweep] == 0) {
														audioPlayer.PlayDownSweep (sweepRange, level);
												} else {
														audioPlayer.PlayUpSweep (sweepRange, level);
												}
									
												if (++currentSweep >= numSweeps) {
														currentSweep = 0;
														demoState++;
												}

												waitTimer = Time.time + sweepWaitTime;
										}

										if (stage == 1) {
												DrawDistraction ();
										}
										break;
							
								case 2:
										//cursor arrow move
										GUI.color = Color.white;
										GUI.DrawTexture (buttonRects [0], buttonTexturesClicked [0]);
										GUI.DrawTexture (buttonRects [1], buttonTexturesClicked [1]);

										DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), currentSweep, numSweeps, false);

										if (demoCursorState == CursorState.Finished) {
												// demoTargetTimer starts at 0, so the first demo
												// light-up can happen right away; later ones are
												// 7–10 s apart.
												if (stage == 1 && !targetChanged && Time.time > demoTargetTimer) {
														//target change demo
														targetChanged = true;
														StartCursorMovement (new Vector2 (UnityEngine.Random.Range (visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range (visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), distractionTargetPos, 0.25f);
												}

												// Aims at the button for the current expected
												// direction; the y value is replaced with the
												// display's vertical centre on the next line.
												Vector3 mp = new Vector2 (buttonRects [sweepStages [currentSweep]].x + buttonSize * 0.4f, buttonRects [sweepStages [currentSweep]].y - buttonSize * 1.0f);
												mp.y = visibleDisplayRect.y + visibleDisplayRect.height * 0.5f;

												//tap playersweep button
												StartCursorMovement (new Vector2 (UnityEngine.Random.Range (visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range (visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), mp, 0.5f);
												demoSelecting = false;
										}

										// Selecting is reached once per cursor move; the latch
										// stops the click and the advance from repeating on later
										// frames.
										if (demoCursorState == CursorState.Selecting && !demoSelecting) {
												demoSelecting = true;
												PlaySound (click, 1);
												if (targetChanged) {
														targetChanged = false;
														demoTargetTimer = Time.time + UnityEngine.Random.Range (7.0f, 10.0f);
												} else if (++currentSweep >= numSweeps) {
														// After the last demo answer, the demo pauses 2 s in
														// state 3.
														demoState++;
														demoTimer = Time.time + 2;
												}
										}

										if (stage == 1) {
												DrawDistraction ();
										}
										break;

								case 3:
										//demo wait
										GUI.color = Color.white;
										GUI.DrawTexture (buttonRects [0], buttonTexturesClicked [0]);
										GUI.DrawTexture (buttonRects [1], buttonTexturesClicked [1]);

										DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), numSweeps, numSweeps, false);

										if (Time.time > demoTimer) {
												demoState++;
										}

										if (stage == 1) {
												DrawDistraction ();
										}
										break;
							
								case 4:
										//end of demo, restart demo
										demoState = 0;
										break;
								}
								break;

						case InternalState.SweepAudio:

								//check if target is clicked
								if (GUI.Button (new Rect (visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty)) {
										// Input y runs from the bottom, GUI y from the top, so y
										// is flipped against the display height. A hit needs a
										// distance below targetWidth, which is twice the drawn
										// radius.
										mousepos.x = Input.mousePosition.x;
										mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;
										if (Vector2.Distance (mousepos, distractionTargetPos) < targetWidth) {
												OnTargetClicked (true);
										}
								}

								// When the last sweep has been started, input opens at once, so
								// the player may answer while that sweep is still playing.
								if (!audioPlayer.SweepPlaying () && (Time.time > waitTimer)) {
										if (sweepStages [currentSweep] == 0) {
												audioPlayer.PlayDownSweep (sweepRange, level);
										} else {
												audioPlayer.PlayUpSweep (sweepRange, level);
										}
								
										if (++currentSweep >= numSweeps) {
												//sweeps over, start player timer
												internalState = InternalState.PlayerInput;
												clickTimer = Time.time;
												inputCompleted = false;
												currentSweep = 0;
										}

										waitTimer = Time.time + sweepWaitTime;
								}

								GUI.color = Color.white;
								DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), 0, numSweeps, false);

								break;

						//waiting for a period of time before the next cycle
						case InternalState.Wait:
								//check if target is clicked
								if (GUI.Button (new Rect (visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty)) {
										// Taps during the pause can still hit the target, but
										// cannot answer sweeps.
										mousepos.x = Input.mousePosition.x;
										mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;
										if (Vector2.Distance (mousepos, distractionTargetPos) < targetWidth) {
												OnTargetClicked (true);
										}
								}

								// After the pause, a new trial starts; the stage-end check in
								// Update runs first and can end the stage instead.
								if (Time.time > waitingTimer) {
										PickSweeps ();
										internalState = InternalState.SweepAudio;
								}
								GUI.color = Color.white;
								DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), numSweeps, numSweeps, false);

								break;

						case InternalState.PlayerInput:
								GUI.color = Color.white;
								bool inputDone = false;
								// One full-screen invisible button catches every tap; the hit
								// position is then tested against the arrows and the target.
								clicked = GUI.Button (new Rect (visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty);

								if (clicked) {
										// A tap outside both arrows leaves the slot at -1, so
										// currentSweep does not advance and the tap is not counted
										// as an answer.
										mousepos.x = Input.mousePosition.x;
										mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;
										if (buttonRects [0].Contains (mousepos)) {
												roundInput [currentSweep] = 0;
										}
										if (buttonRects [1].Contains (mousepos)) {
												roundInput [currentSweep] = 1;
										}
										if (Vector2.Distance (mousepos, distractionTargetPos) < targetWidth) {
												OnTargetClicked (true);
										}
										if (roundInput [currentSweep] >= 0) {
												feedbackTimers [roundInput [currentSweep]] = Time.time + 0.125f;
												currentSweep++;
												PlaySound (click, 1);
										}
										// When all answers are in, the trial is scored and its
										// time measured from clickTimer.
										if (currentSweep >= numSweeps) {

												float clickTime = Time.time - clickTimer;

												inputDone = true;
												numberOfTestsCompleted++;

												if (ComparePlayerInput ()) {
														correctClicks++;
														correctClickTimes.Add (clickTime);
														clickInfo.Add (new ClickInfo (clickTime.ToString (), true));
														// Staircase: two correct trials in a row cut the gap
														// by 0.01 s (min 0.05) and raise the level (max 7).
														// For example, from 0.2 s at level 0, two correct
														// give 0.19 s at level 1, and a following wrong
														// gives back 0.2 s at level 0.
														if (++correctPairsCount >= 2) {
																correctPairsCount = 0;
																sweepWaitTime -= 0.01f;
																if (sweepWaitTime < 0.05f) {
																		sweepWaitTime = 0.05f;
																}
																if (++level > 7) {
																		level = 7;
																}
																// highestLevel keeps the best level reached in the
																// stage and feeds the results.
																if (level > highestLevel) {
																		highestLevel = level;
																}
														}
												} else {
														incorrectClicks++;
														incorrectClickTimes.Add (clickTime);
														clickInfo.Add (new ClickInfo (clickTime.ToString (), false));
														correctPairsCount = 0;
														sweepWaitTime += 0.01f;
														if (sweepWaitTime > 0.2f) {
																sweepWaitTime = 0.2f;
														}
														if (--level < 0) {
																level = 0;
														}
												}
												// Restarts the timer so any later tap is timed from
												// here.
												clickTimer = Time.time;
										}
								}

								//evaluate input
								if (inputDone) {
										// Moves to the one-second pause, where Update may end the
										// stage.
										SetWait ();
										//reset variables
										clicked = false;
								}

								GUI.color = Color.white;
								DrawProgressBar (new Rect (visibleDisplayRect.x + visibleDisplayRect.width * 0.4f, visibleDisplayRect.y + visibleDisplayRect.height * 0.9125f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.085f), currentSweep, numSweeps, false);
								break;

						case InternalState.Feedback:
								// If no feedback is asked for, the answer is recorded as positive.
								if (!getFeedback) {
										feedbackPositive = true;
										internalState = InternalState.Results;
								} else {
										FillColor (new Rect (0, 0, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
										GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
										GUI.skin.label.alignment = TextAnchor.MiddleCenter;

										GUI.color = Color.white;
										GUI.Label (new Rect (visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");
										if (GUI.Button (new Rect (visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive)) {
												feedbackPositive = true;
												internalState = InternalState.Results;
										}
										if (GUI.Button (new Rect (visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative)) {
												feedbackPositive = false;
												internalState = InternalState.Results;
										}
								}
								break;

						case InternalState.Results:
								Debug.Log ("In results state");
								// Data is serialised and the send coroutine started only once;
								// later frames wait until sending has stopped and no sound is
								// playing.
								if (!hasSentData) {
										data.feedbackPositive = feedbackPositive;
										outputData = JsonMapper.ToJson (data);

										StartCoroutine (Insight_Launcher.Insight_Launcher.StartSendData (outputData, "AuditoryProcessing", "1.0"));
										hasSentData = true;
								} else if (!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying ()) {
										// Debug builds show the JSON summary first; other builds
										// finish straight away.
										internalState = debugEnabled ? InternalState.Summary : InternalState.Finish;
								}
								break;

						case InternalState.Summary:
								if (debugEnabled) {
										GUI.skin = skin;
										DrawSummary ();
										if (GUI.Button (new Rect (0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty)) {
												internalState = InternalState.Finish;
										}
								} else {
										internalState = InternalState.Finish;
								}
								break;

						case InternalState.Blank:
								FillColor (new Rect (0, 0, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
								break;
						}

						if (stage == 1) {
								if (internalState == InternalState.PlayerInput || internalState == InternalState.SweepAudio || internalState == InternalState.Wait) {
										// Drawn after the switch so the target appears on top
										// during the stage-1 trial states.
										DrawDistraction ();
								}
						}
				}

				/// <summary>
				/// Appends one ResultsData for the stage just ended to data.stageData; it must run
				/// before the stage counters are reset in Setup.
				/// </summary>
				private void WriteResults ()
				{
						Debug.Log ("writing results for stage: " + stage);

						ResultsData results = new ResultsData ();

						results.numberOfTestsCompleted = numberOfTestsCompleted;

						// Only stage 1 has light-ups, so the other stages report 0 possible
						// targets.
						results.numVisualDistractions = 0;
						if (stage == 1) {
								results.numVisualDistractions = numTargetChanges;
						}
						results.visualDistractionsClicked = visualDistractionsClicked;

						results.correctAnswers = correctClicks;
						results.incorrectAnswers = incorrectClicks;
						// Reports the leveltimes value at the best level reached, and that level
						// counted from 1; for example, highestLevel 3 gives "0.042" and 4.
						results.lowestCorrectTime = leveltimes [highestLevel].ToString ();
						results.highestLevel = highestLevel + 1;

						// Accuracy is correct over all answered trials. For example, 12 correct
						// and 4 wrong give 75; with no trials it is 0.
						int total = correctClicks + incorrectClicks;
						float accuracy = 0;
						if (total == 0) {
								accuracy = 0;
						} else {
								accuracy = ((float)correctClicks / (float)total) * 100;
						}
						results.accuracyPercentage = accuracy.ToString ();

						// Gathers the time of every answer, correct and wrong, and is divided by
						// the total below, making it the mean time across all trials.
						float avgTimeExplore = 0;//speed of tap: avg time accross all taps, correct or not(similar to speed of target click)
						float avgCorrectTime = 0;
						if (correctClickTimes.Count > 0) {
								foreach (float t in correctClickTimes) {
										avgCorrectTime += t;
										avgTimeExplore += t;
								}
								avgCorrectTime /= correctClickTimes.Count;
						}
						results.avgCorrectAnswerTime = avgCorrectTime.ToString ();

						// The wrong-answer average is written only when there were wrong answers;
						// otherwise that field keeps the ResultsData default.
						float avgIncorrectTime = 0;
						if (incorrectClickTimes.Count > 0) {
								foreach (float t in incorrectClickTimes) {
										avgIncorrectTime += t;
										avgTimeExplore += t;
								}
								avgIncorrectTime /= incorrectClickTimes.Count;
								results.avgIncorrectAnswerTime = avgIncorrectTime.ToString ();
						}
						if (total > 0) {
								avgTimeExplore /= total;
								results.avgTapAnswerTime = avgTimeExplore.ToString ();
						}

						float avgTargetTime = 0;
						if (targetClickTimes.Count > 0) {
								foreach (float t in targetClickTimes) {
										avgTargetTime += t;
								}

								avgTargetTime /= targetClickTimes.Count;
						}

						foreach (float t in targetClickTimes) {
								results.distractionClickTimes.Add (t.ToString ());
						}

						results.avgSpeedTargetClick = avgTargetTime.ToString ();
					
						// Always divided by the eight scheduled light-ups, even in stages without
						// a target.
						results.percentageTargetClicks = ((float)targetClickCount / numTargetChanges * 100).ToString ();

						//impulsivity -1,-0.5,0.5,1
						float imp = 0;
						// The impulsivity score below uses the two averages; with no correct
						// answers, tim is 0.
						float dif = avgIncorrectTime;
						float tim = avgCorrectTime;
						// Compares the average wrong-answer time with the average right-answer
						// time. Wrong answers at under two thirds of the correct time give 1,
						// under four fifths give 0.5, and the reverse ratios give -1 or -0.5. For
						// example, a correct time of 1.5 s and a wrong time of 0.9 s gives 1. With
						// no wrong answers, the score stays 0.
						if (incorrectClickTimes.Count == 0) {
								imp = 0;
						} else if (dif < tim / 1.5f) {
								imp = 1;
						} else if (dif < tim / 1.25f) {
								imp = 0.5f;
						} else if (tim < dif / 1.5f) {
								imp = -1;
						} else if (tim < dif / 1.25f) {
								imp = -0.5f;
						}
						results.impulsivity = imp.ToString ();

						results.stageID = stage;
						results.stageDuration = roundTime;
						// clickInfo is cleared when each stage is set up, so each stage's record
						// holds only that stage's clicks.
						foreach (ClickInfo c in clickInfo) {
								results.clickInfo.Add (c);
						}

						// Records from all stages build up in data and are sent together in
						// Results.
						data.stageData.Add (results);
				}

				/// <summary>
				/// Debug view showing the sent JSON in a scroll view, one comma-separated piece per
				/// line.
				/// </summary>
				void DrawSummary ()
				{
						//dump the json data on screen
						float yPos = 0;
						// Line step is display height over fontsize; for example, a 1000 px wide
						// display gives size 20 and a step of 5% of the height.
						float fontsize = (int)(visibleDisplayRect.width / 50);
						GUI.skin.label.fontSize = (int)fontsize;
						GUI.skin.label.alignment = TextAnchor.UpperLeft;

						GUI.color = Color.white;

						string[] lines = outputData.Split (new char[]{ ',' });
						// Content height allows for every line plus two steps of margin, so the
						// last lines can be scrolled into view.
						scrollPosition = GUI.BeginScrollView (new Rect (visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f), scrollPosition, 
                        new Rect (0, 0, visibleDisplayRect.width * 0.6f, (lines.Length + 2) * (visibleDisplayRect.height / fontsize)));

						foreach (string s in lines) {
								GUI.Label (new Rect (0, visibleDisplayRect.height * 0.05f + yPos, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height / (fontsize / 2)), s);
								yPos += visibleDisplayRect.height / fontsize;
						}

						GUI.EndScrollView ();
				}
		}
}
