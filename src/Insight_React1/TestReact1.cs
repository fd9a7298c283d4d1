/*
 * Runs a reaction test in which the player keeps pressing a circle that jumps between the screen
 * corners until, after a random number of presses, a central Stop button appears with a beep and
 * the time to press it is measured. DoGUI drives the state machine, while Update only advances the
 * timer and switches to recording once the press goal is met; both share the counters and
 * stopEnabled. Round 0 is practice, and rounds 1 to 3 are logged with their early presses of the
 * centre button. WriteResults then sends the log as JSON, and the finished state waits for sending
 * before advancing the launcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Insight;
using LitJson;
using Insight_Launcher;

namespace Insight_React1
{
    public class TestReact1 : InsightBase
    {
		/// <summary>
		/// Index of the last round: rounds 0 to 3 run, four in all, and only rounds 1 to 3 reach
		/// the log.
		/// </summary>
		public const int totalStages = 3;

        /// <summary>
        /// Only gates the "Sending here..." log line in WriteResults.
        /// </summary>
        public bool debug = false;

        private InternalState internalState;
        /// <summary>
        /// Seconds of the current round spent in the recording state, from the Stop button
        /// appearing until it is pressed; Update adds to it only outside demo mode.
        /// </summary>
        private float elapsedTime = 0.0f;
        /// <summary>
        /// Top-left pixel positions of the corner icons, recomputed in DoGUI from the screen or
        /// from demoRect.
        /// </summary>
        private Vector2 topLeft;
        private Vector2 topRight;
        private Vector2 bottomLeft;
        private Vector2 bottomRight;
        private Texture testIcon;
        /// <summary>
        /// Icon side length: a tenth of the screen width, or of the demo area's width.
        /// </summary>
        private float testIconScale;
        /// <summary>
        /// Current corner: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, as the switches
        /// in DoGUI draw them.
        /// </summary>
        private int buttonTargetIndex = 0;
        /// <summary>
        /// Corner presses so far this round; the demo also advances it, and nextStage resets it.
        /// </summary>
        private int buttonTargetCount = 0;
        /// <summary>
        /// Presses needed before Stop appears, re-rolled for each round.
        /// </summary>
        private int randomTargetGoal = 0;
        /// <summary>
        /// True while the Stop button is shown; it also guards Update so the switch to recording
        /// happens once per round.
        /// </summary>
        private bool stopEnabled = false;
        /// <summary>
        /// Lets the go beep play only once until nextStage or the start transition clears it.
        /// </summary>
        private bool hasBeeped  = false;
        /// <summary>
        /// Current round, starting at 0 (the practice round) and reaching at most totalStages.
        /// </summary>
        private int stageCount;
        private Data testData;
        /// <summary>
        /// One entry per logged round, kept across rounds and copied into testData by WriteResults.
        /// </summary>
        private List<DataLog> mainLog;
        private AudioClip goBeep;
        private Rect screenBounds;
        /// <summary>
        /// Seconds since the demo last moved the circle or showed Stop; it is reset on each of
        /// those.
        /// </summary>
        private float demoDisplayTimer;

        // Feedback
        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;
        /// <summary>
        /// Sent as "True" or "False"; it stays true when no feedback is asked for.
        /// </summary>
        private bool feedbackPositive = true;

        /// <summary>
        /// Presses on the centre area before Stop appeared this round; it is reset on every Stop
        /// press, so presses in the practice round are dropped.
        /// </summary>
        private int earlyClick = 0;

        /// <summary>
        /// Root object serialized by LitJson; its public fields become the JSON keys insightData
        /// and feedbackPositive.
        /// </summary>
        public class Data
        {
            public List<DataLog> insightData;
            public string feedbackPositive = "True";
        }

        /// <summary>
        /// One logged round: reaction time in seconds, round number (1 to 3) and early presses.
        /// </summary>
        public class DataLog
        {
            public float time;
            public int testNumber;
            public int clickedEarly;
        }

        /// <summary>
        /// testing shows the corner circle; recording is testing with Stop visible and the timer
        /// running; nextStage waits for the player to continue; feedback asks whether the test was
        /// understood; finished waits for the data to be sent; blank only fills the screen black.
        /// </summary>
        private enum InternalState
        {
            start,
            testing,
            recording,
            finished,
            nextStage,
            feedback,
            blank
        }

        // Use this for initialization
        void Start()
        {
			Init();

            internalState = InternalState.start;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            testIcon = Resources.Load("Insight_Assets/Textures/shape_circle_filled") as Texture;
            goBeep = Resources.Load("Insight_Assets/Audio/HighBeep") as AudioClip;

            // determine the initial target
            buttonTargetIndex = UnityEngine.Random.Range(0, 3);
            // Integer Random.Range excludes its maximum, so the starting corner above is 0, 1 or 2
            // and this goal is 6 to 14 presses.
            randomTargetGoal = UnityEngine.Random.Range(6, 15);

            mainLog = new List<DataLog>();

            // reset this flag so that Insight can send data again
            hasSentData = false;

            StartScreenFade(Color.black, 1.5f, 1.0f, 0.0f);
        }

        void Update()
        {

			// Timing and the switch to recording happen only outside demo mode, so the demo on the
			// start screen never begins a timed round.
			if(!demoMode)
			{
	            if (internalState == InternalState.recording)
	            {
	                elapsedTime += Time.deltaTime;
	            }

	            // Reaching the goal shows Stop and starts timing in the same frame. The
	            // stopEnabled check matters after Stop is pressed: the count is still at or above
	            // the goal, so without it the state would be forced back from nextStage or
	            // feedback to recording.
	            if (buttonTargetCount >= randomTargetGoal)
	            {
	                if (!stopEnabled)
	                {
	                    internalState = InternalState.recording;
	                    stopEnabled = true;
	                }
	            }
			}
        }

        /// <summary>
        /// Rolls corners until one differs from currentIndex. Callers pass the current corner, so
        /// the loop runs at least once and the circle always moves before the swish plays.
        /// </summary>
        private void NewRandomCorner(int currentIndex)
        {
            while (currentIndex == buttonTargetIndex)
            {
                buttonTargetIndex = UnityEngine.Random.Range(0, 4);
            }

            PlaySound(swish, 1.0f);
        }

        public override void DoGUI()
        {
            // Debug builds get a Skip button that jumps to finished with hasSentData set, so the
            // test ends without WriteResults sending anything; on the start screen the button sits
            // higher than in later states.
            if (Debug.isDebugBuild)
            {
                GUI.color = Color.white;

	            if (internalState == InternalState.start)
	            {
	                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
	                {
						internalState = InternalState.finished;
                        hasSentData = true;
	                }
				}
	            else if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.4f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
	            {
					internalState = InternalState.finished;
                    hasSentData = true;
	            }
			}

            GUI.skin = skin;

            // bounds checking
            if(screenBounds.width == 0 || Screen.width != screenBounds.width)
            {
                screenSize = new Rect(0.0f, 0.0f, Screen.width, Screen.height);

                if(!demoMode)
                {
                    // Icons are a tenth of the width, with a 2% margin from each edge. On a
                    // 1000x800 screen the icon is 100 and the corners are (20,16), (880,16),
                    // (20,684) and (880,684).
                    testIconScale = (screenSize.width * 0.1f);
                    topLeft = new Vector2(screenSize.width * 0.02f, screenSize.height * 0.02f);
                    topRight = new Vector2(screenSize.width - screenSize.width * 0.02f - testIconScale, screenSize.height * 0.02f);
                    bottomLeft = new Vector2(screenSize.width * 0.02f, screenSize.height - screenSize.height * 0.02f - testIconScale);
                    bottomRight = new Vector2(screenSize.width - screenSize.width * 0.02f - testIconScale, screenSize.height - screenSize.height * 0.02f - testIconScale);
                }
                else
                {
                    // Same layout inside demoRect, offset by its origin so the demo draws within
                    // that area.
                    testIconScale = (demoRect.width * 0.1f);
                    topLeft = new Vector2(demoRect.x + demoRect.width * 0.02f, demoRect.y + demoRect.height * 0.02f);
                    topRight = new Vector2(demoRect.x + (demoRect.width - demoRect.width * 0.02f - testIconScale), demoRect.y + demoRect.height * 0.02f);
                    bottomLeft = new Vector2(demoRect.x + demoRect.width * 0.02f, demoRect.y + (demoRect.height - demoRect.height * 0.02f - testIconScale));
                    bottomRight = new Vector2(demoRect.x + (demoRect.width - demoRect.width * 0.02f - testIconScale), demoRect.y + (demoRect.height - demoRect.height * 0.02f - testIconScale));
                }
            }

			switch (internalState)
            {
				case InternalState.start:
					// When DrawInstructionsScreen returns true the real test begins: demo mode is
					// turned off, and the stop flag and timer are cleared because the demo shares
					// them.
					if(DrawInstructionsScreen(currentInstructionScreen, null))
					{
						hasBeeped = false;
						internalState = InternalState.testing;
						SetDemoMode(false);
						stopEnabled = false;
						elapsedTime = 0.0f;
					}

					if(demoMode)
					{
						demoDisplayTimer += Time.deltaTime;

						switch(buttonTargetIndex)
						{
							case 0:
								GUI.color = colorZingLightCyan;
								GUI.Button(new Rect(topLeft.x, topLeft.y, testIconScale, testIconScale), testIcon);
							break;

							case 1:
								GUI.color = colorZingLightCyan;
								GUI.Button(new Rect(topRight.x, topRight.y, testIconScale, testIconScale), testIcon);
							break;

							case 2:
								GUI.color = colorZingLightCyan;
								GUI.Button(new Rect(bottomLeft.x, bottomLeft.y, testIconScale, testIconScale), testIcon);
							break;

							case 3:
								GUI.color = colorZingLightCyan;
								GUI.Button(new Rect(bottomRight.x, bottomRight.y, testIconScale, testIconScale), testIcon);
							break;
						}

						// The demo threshold of 2 or 3 seconds is re-rolled on every call. The
						// circle moves at most 7 times, and once the count exceeds a re-rolled 5
						// to 9 the demo shows Stop and moves the cursor toward it.
						if(demoDisplayTimer > UnityEngine.Random.Range(2, 4) && !stopEnabled)
						{
							if(buttonTargetCount < 7)
							{
								NewRandomCorner(buttonTargetIndex);
								buttonTargetCount++;
							}

							if(buttonTargetCount > UnityEngine.Random.Range(5, 10))
							{
                                stopEnabled = true;

                                StartCursorMovement(new Vector2(demoRect.x, demoRect.y), new Vector2(demoRect.x + demoRect.width * 0.5f, demoRect.y + demoRect.height * 0.6f), 1.0f);
							}

							demoDisplayTimer = 0.0f;
						}

						GUI.skin = skin;

						if(stopEnabled)
						{
							if(!hasBeeped)
							{
								GetComponent<AudioSource>().PlayOneShot(goBeep);
								hasBeeped = true;
							}

							// Ten seconds after Stop appears the demo loops, clearing the count so
							// the circle starts moving again.
							if(demoDisplayTimer > 10.0f)
							{
								stopEnabled = false;
								demoDisplayTimer = 0.0f;
								buttonTargetCount = 0;
							}

							GUI.Button(new Rect(demoRect.x + (demoRect.width * 0.5f - demoRect.width * 0.15f), demoRect.y + demoRect.height * 0.5f, demoRect.width * 0.3f, demoRect.height * 0.25f), "Stop!", "LightBlueButton");
						}
					}
				break;

                // Both states draw the live corner circle, so corner presses keep counting after
                // Stop appears.
                case InternalState.testing:
                case InternalState.recording:

					switch(buttonTargetIndex)
					{
						case 0:
							GUI.color = colorZingLightCyan;
							if(GUI.Button(new Rect(topLeft.x, topLeft.y, testIconScale, testIconScale), testIcon))
							{
                                PlaySound(click, 1.0f);
                                // Each press records a selection marker at the icon's centre with
                                // the current time before the circle jumps.
                                cursorSelections.Add(new CursorSelect(new Vector2(topLeft.x + testIconScale * 0.5f, topLeft.y + testIconScale * 0.5f), Time.time, 1.5f));
								NewRandomCorner(buttonTargetIndex);
								buttonTargetCount++;
							}
						break;

						case 1:
							GUI.color = colorZingLightCyan;
							if(GUI.Button(new Rect(topRight.x, topRight.y, testIconScale, testIconScale), testIcon))
							{
								PlaySound(click, 1.0f);
                                cursorSelections.Add(new CursorSelect(new Vector2(topRight.x + testIconScale * 0.5f, topRight.y + testIconScale * 0.5f), Time.time, 1.5f));
								NewRandomCorner(buttonTargetIndex);
								buttonTargetCount++;
							}
						break;

						case 2:
							GUI.color = colorZingLightCyan;
							if(GUI.Button(new Rect(bottomLeft.x, bottomLeft.y, testIconScale, testIconScale), testIcon))
							{
								PlaySound(click, 1.0f);
                                cursorSelections.Add(new CursorSelect(new Vector2(bottomLeft.x + testIconScale * 0.5f, bottomLeft.y + testIconScale * 0.5f), Time.time, 1.5f));
								NewRandomCorner(buttonTargetIndex);
								buttonTargetCount++;
							}
						break;

						case 3:
							GUI.color = colorZingLightCyan;
							if(GUI.Button(new Rect(bottomRight.x, bottomRight.y, testIconScale, testIconScale), testIcon))
							{
								PlaySound(click, 1.0f);
                                cursorSelections.Add(new CursorSelect(new Vector2(bottomRight.x + testIconScale * 0.5f, bottomRight.y + testIconScale * 0.5f), Time.time, 1.5f));
								NewRandomCorner(buttonTargetIndex);
								buttonTargetCount++;
							}
						break;
					}

                    GUI.skin = skin;

                    if (stopEnabled)
                    {
                        if (!hasBeeped)
                        {
                            GetComponent<AudioSource>().PlayOneShot(goBeep);
                            hasBeeped = true;
                        }

                        // Stop is centred horizontally: x = 0.5w − 0.075w with width 0.15w, and
                        // its top sits at half the screen height.
                        if (GUI.Button(new Rect(screenSize.width * 0.5f - screenSize.width * 0.075f, screenSize.height * 0.5f, screenSize.width * 0.15f, screenSize.height * 0.2f), MCP.Text(3003), "LightBlueButton"))
                        {
                            PlaySound(positive, 1.0f);
                            // Stage 0 is practice, so its time is not logged and its early
                            // presses are discarded.
                            if (stageCount > 0)
                            {
								DataLog newData = new DataLog();
								newData.testNumber = stageCount;
								newData.time = elapsedTime;
								newData.clickedEarly = earlyClick;
								mainLog.Add(newData);
							}
							// Reset on every Stop press, whether or not the round was logged.
							earlyClick = 0;
								
							// With totalStages at 3, presses in rounds 0, 1 and 2 lead to
							// nextStage and the press in round 3 leads to feedback, so four rounds
							// run and three are logged.
							if(stageCount < totalStages)
                            {
                                stageCount++;
                                internalState = InternalState.nextStage;
                            }
                            else
                            {
                                internalState = InternalState.feedback;
                            }
                        }
                    }
                    else
                    {
                        // Before Stop appears, an unlabelled button fills the same spot, and
                        // pressing it counts as an early press.
                        if (GUI.Button(new Rect(screenSize.width * 0.5f - screenSize.width * 0.075f, screenSize.height * 0.5f, screenSize.width * 0.15f, screenSize.height * 0.2f), ""))
                        {
							earlyClick++;
                        }
                    }
                break;

                case InternalState.nextStage:
                    // Continue button: it starts a new round with a fresh press goal, and the
                    // current corner carries over.
                    if (GUI.Button(new Rect(screenSize.width * 0.5f - screenSize.width * 0.075f, screenSize.height * 0.5f, screenSize.width * 0.15f, screenSize.height * 0.2f), MCP.Text(3002), "LightBlueButton"))
                    {
                        PlaySound(swish, 1.0f);
                        hasBeeped = false;
                        elapsedTime = 0.0f;
                        stopEnabled = false;
                        buttonTargetCount = 0;
                        randomTargetGoal = UnityEngine.Random.Range(6, 15);
                        internalState = InternalState.testing;
                        currentInstructionScreen = 0;
                    }
                break;

				case InternalState.finished:
	                // hasSentData is set by WriteResults or by the debug Skip. The launcher is
	                // advanced only after transmission and sounds have ended, and the move to
	                // blank makes this run once.
	                if (hasSentData)
	                {
						if(!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying())
						{
			                Insight_Launcher.Insight_Launcher.currentAssessment++;
			                Insight_Launcher.Insight_Launcher.allowLoad = true;
							insightProgress++;
                            internalState = InternalState.blank;
						}
	                }
				break;

                case InternalState.feedback:
                    // Without a feedback prompt, the result is sent as understood.
                    if (!getFeedback)
                    {
						feedbackPositive = true;
						WriteResults();
						internalState = InternalState.finished;
                    }
                    else
                    {
                        DrawBackground();

                        GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");

                        // Tick reports the test as understood and cross as not; either one sends
                        // the results.
                        if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                        {
                            feedbackPositive = true;
                            WriteResults();
                            internalState = InternalState.finished;
                        }
                        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            WriteResults();
                            internalState = InternalState.finished;
                        }
                    }
                break;

                case InternalState.blank:
                    // Terminal state: nothing but a black fill is drawn.
                    FillColor(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Color.black);
                break;
                    
            }
        }

        /// <summary>
        /// Copies the logged rounds into a fresh Data and serializes it with LitJson to a shape
        /// like
        /// {"insightData":[{"time":1.2,"testNumber":1,"clickedEarly":0}],"feedbackPositive":"True"}.
        /// It then starts the launcher's send coroutine under "React1" and "1.0". Setting
        /// hasSentData lets the finished state advance.
        /// </summary>
        private void WriteResults()
        {
            if (debug)
            {
                Debug.Log("Sending here...");
            }

            testData = new Data();
			testData.insightData = new List<DataLog>();
			foreach(DataLog newData in mainLog)
			{
				testData.insightData.Add(newData);
			}
			// bool.ToString yields "True" or "False".
			testData.feedbackPositive = feedbackPositive.ToString();

            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(JsonMapper.ToJson(testData), "React1", "1.0"));
            hasSentData = true;
        }

    }
}
