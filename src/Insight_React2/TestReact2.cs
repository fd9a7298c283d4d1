/*
 * Runs a reaction test in which a large outlined circle sits in the centre, turns filled with a
 * beep after a random wait of 4 to 7 seconds, and the time taken to press it is measured. DoGUI
 * runs the state machine and draws the circle through DrawDemo behind the instructions and
 * DrawLevel1 during the test. Update advances the timer and, guarded by testBegun, starts one
 * random-wait coroutine per round. Round 0 is practice, and rounds 1 to 3 are logged with the
 * presses made before the circle filled. WriteResults sends the log as JSON, and the finished
 * state waits for transmission before advancing the launcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Insight;
using LitJson;
using Insight_Launcher;

namespace Insight_React2
{
    public class TestReact2 : InsightBase
    {
		public const int totalStages = 3;

        /// <summary>
        /// Start overwrites this with Debug.isDebugBuild; it only gates a log line in WriteResults.
        /// </summary>
        public bool debug = false;      
        private InternalState internalState;
        /// <summary>
        /// Seconds spent in recording, from the circle filling until it is pressed.
        /// </summary>
        private float elapsedTime = 0.0f;
        /// <summary>
        /// Top-left corner of the centred icon, not the centre point; InitScreenBounds sets it.
        /// </summary>
        private Vector2 center;
        /// <summary>
        /// Outline circle shown while waiting; testIcon_Inner, the filled circle, is shown once
        /// pressing counts.
        /// </summary>
        private Texture testIcon;
        private Texture testIcon_Inner;
        private float testIconScale;
        private int buttonTargetCount = 0;
        private int randomTargetGoal = 0;
        /// <summary>
        /// Set when Update starts the random wait, so only one coroutine starts per round;
        /// nextStage clears it.
        /// </summary>
        private bool testBegun = false;
        /// <summary>
        /// True once the wait ends, or in the demo once its timer passes; it switches DrawLevel1
        /// and DrawDemo to the filled circle.
        /// </summary>
        private bool stopEnabled = false;
        private int level = 0;
        private bool hasBeeped = false;
        private AudioClip goBeep;
        /// <summary>
        /// Current round, from 0 (practice) up to totalStages.
        /// </summary>
        private int stageCount;
        private Data testData;
        private List<DataLog> mainLog;
        /// <summary>
        /// Area the circle is laid out in: the whole screen, or demoRect in demo mode.
        /// </summary>
        private Rect screenBounds;
        private float demoDisplayTimer;

        // Feedback
        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;
        private bool feedbackPositive = true;

        /// <summary>
        /// Presses on the outline before it filled this round; it is reset on every valid press, so
        /// practice presses are dropped.
        /// </summary>
        private int earlyClick = 0;

        /// <summary>
        /// Root object serialized by LitJson into the keys insightData and feedbackPositive.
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
        /// testing waits with the outline shown; recording is the timed phase with the filled
        /// circle; nextStage waits to continue; feedback asks whether the test was understood;
        /// finished waits for sending; blank only fills the screen black.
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

        private void Start()
        {
			Init();

            debug = Debug.isDebugBuild;

            mainLog = new List<DataLog>();

            internalState = InternalState.start;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            testIcon = Resources.Load("Insight_Assets/Textures/shape_circle") as Texture;
            testIcon_Inner = Resources.Load("Insight_Assets/Textures/shape_circle_filled") as Texture;
            goBeep = Resources.Load("Insight_Assets/Audio/HighBeep") as AudioClip;

            randomTargetGoal = UnityEngine.Random.Range(6, 15);

            // reset this flag so that Insight can send data again
            hasSentData = false;

            // Lays out the circle before the first DoGUI call.
            InitScreenBounds();

            StartScreenFade(Color.black, 1.5f, 1.0f, 0.0f);
        }

        private IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Debug.Log("Stop enabled!");
        }

        /// <summary>
        /// Float Random.Range includes both ends, so the wait lasts 4 to 7 seconds as called from
        /// Update. When it ends, recording starts the timer in Update and stopEnabled shows the
        /// filled circle.
        /// </summary>
        IEnumerator WaitRandom(float rangeA, float rangeB)
        {
            var seconds = UnityEngine.Random.Range(rangeA, rangeB);
            yield return new WaitForSeconds(seconds);
            stopEnabled = true;
            internalState = InternalState.recording;
        }

        void Update()
        {
            if (internalState == InternalState.recording)
            {
                elapsedTime += Time.deltaTime;
            }

            switch(level)
            {
                case 0:
                    // Starts one random wait per round; testBegun stays true until nextStage
                    // clears it.
                    if(internalState == InternalState.testing && !testBegun)
                    {
                        StartCoroutine(WaitRandom(4.0f, 7.0f));
                        testBegun = true;
                    }
                break;

                case 1:
                    if (buttonTargetCount >= randomTargetGoal)
                    {
                        if (!stopEnabled)
                        {
                            internalState = InternalState.recording;
                            stopEnabled = true;
                        }
                    }
                break;
            }
        }

        private void NewRandomPoint(int currentIndex, int numberOfPoints)
        {
            int newIndex = currentIndex;
            while (newIndex == currentIndex)
            {
                newIndex = UnityEngine.Random.Range(0, numberOfPoints);
            }
        }

        /// <summary>
        /// The icon is half the area's width, and center is its top-left placed so the icon sits in
        /// the middle: on a 1000x800 screen the icon is 500 and center is (250,150).
        /// </summary>
        private void InitScreenBounds()
        {
			if(!demoMode)
			{
	            screenBounds = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	            testIconScale = (screenBounds.width * 0.5f);
	            center = new Vector2(screenBounds.width * 0.5f - testIconScale * 0.5f, screenBounds.height * 0.5f - testIconScale * 0.5f);
			}
			else
			{
				// Demo layout uses demoRect and adds its origin.
				screenBounds = new Rect(demoRect.x, demoRect.y, demoRect.width, demoRect.height);
				testIconScale = (screenBounds.width * 0.5f);
				center = new Vector2(screenBounds.x + (screenBounds.width * 0.5f - testIconScale * 0.5f), screenBounds.y + (screenBounds.height * 0.5f - testIconScale * 0.5f));
			}
        }

        public override void DoGUI()
        {
			// Debug builds get a Skip button that jumps to finished with hasSentData set, so
			// nothing is sent.
			if(Debug.isDebugBuild)
			{
	            GUI.color = Color.white;
				if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.finished;
                    hasSentData = true;
				}
			}

            GUI.skin = skin;

            // bounds checking
            if (screenBounds.width == 0 || Screen.width != screenBounds.width)
            {
				// In demo mode screenBounds.width is demoRect's width, so while that differs from
				// Screen.width the layout is recomputed on each call; after SetDemoMode(false),
				// this also moves the layout to the full screen.
				InitScreenBounds();
            }

            switch (internalState)
            {
                case InternalState.start:
					// The demo runs behind the instructions for as long as the start state lasts.
					DrawDemo();
					if(DrawInstructionsScreen(0, null))
					{
                    	// Starting the test clears the demo's cursor marks, cursor and highlight,
                    	// along with the shared stopEnabled flag.
                    	hasBeeped = false;
						cursorSelections.Clear();
						StopCursor();
						Stophighlight();
	                    internalState = InternalState.testing;
						SetDemoMode(false);
	                    stopEnabled = false;
	                    elapsedTime = 0.0f;
	                }
                break;

                case InternalState.testing:
                case InternalState.recording:
                    DrawLevel1();
                break;

                case InternalState.nextStage:
                    // Continue button: clearing testBegun lets Update start the next round's
                    // random wait.
                    if (GUI.Button(new Rect(screenBounds.width * 0.5f - screenBounds.width * 0.1f, screenBounds.height * 0.5f - screenBounds.height * 0.1f, screenBounds.width * 0.2f, screenBounds.height * 0.2f), MCP.Text(3102), "LightBlueButton"))
                    {
                        PlaySound(swish, 1.0f);
                        hasBeeped = false;
                        elapsedTime = 0.0f;
                        stopEnabled = false;
                        testBegun = false;
                        internalState = InternalState.testing;
                        currentInstructionScreen = 0;
                    }
                break;

				case InternalState.finished:
                    
					if(hasSentData)
					{
						// Advances the launcher only after transmission ends; the move to blank
						// then keeps this from repeating.
						if(!Insight_Launcher.Insight_Launcher.isTransmitting)
						{
			                Insight_Launcher.Insight_Launcher.currentAssessment++;
			                Insight_Launcher.Insight_Launcher.allowLoad = true;
							insightProgress++;
                            internalState = InternalState.blank;
						}
					}
				break;

                case InternalState.blank:     
                    FillColor(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Color.black);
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
                            PlaySound(click, 1.0f);
                            feedbackPositive = true;
                            WriteResults();
                            internalState = InternalState.finished;
                        }
                        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                        {
                            PlaySound(click, 1.0f);
                            feedbackPositive = false;
                            WriteResults();
                            internalState = InternalState.finished;
                        }
                    }
                break;
                    
            }
        }

        /// <summary>
        /// Pressing the outline before the wait ends plays the negative sound and counts an early
        /// press; pressing the filled circle ends the round.
        /// </summary>
        public void DrawLevel1()
        {
            GUI.color = colorZingLightCyan;

            if (!stopEnabled)
            {
                if (GUI.Button(new Rect(center.x, center.y, testIconScale, testIconScale), testIcon))
                {
                    PlaySound(negative, 1.0f);
                    earlyClick++;
                }
            }
            else
            {
                // The go beep plays once per round; nextStage and the start transition clear the
                // flag.
                if (!hasBeeped)
                {
                    GetComponent<AudioSource>().PlayOneShot(goBeep);
                    hasBeeped = true;
                }

                if (GUI.Button(new Rect(center.x, center.y, testIconScale, testIconScale), testIcon_Inner))
                {
                    PlaySound(positive, 1.0f);
                    // Stage 0 is practice, so nothing is logged and its early presses are
                    // discarded.
                    if (stageCount > 0)
                    {
						DataLog newData = new DataLog();
						newData.testNumber = stageCount;
						newData.time = elapsedTime;
						newData.clickedEarly = earlyClick;
						mainLog.Add(newData);
					}

                    // Reset on every valid press, whether or not the round was logged.
                    earlyClick = 0;

                    // With totalStages at 3, presses in rounds 0, 1 and 2 lead to nextStage and
                    // the press in round 3 leads to feedback, so four rounds run and three are
                    // logged.
                    if (stageCount < totalStages)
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
        }

        /// <summary>
        /// Loops a demo in which the outline shows until the timer passes a threshold of 5, 6 or 7
        /// seconds, re-rolled on each call. The filled circle then appears with a beep while the
        /// cursor moves from demoRect's corner to the circle's centre, and after 10 more seconds
        /// the demo resets.
        /// </summary>
        public void DrawDemo()
        {
            demoDisplayTimer += Time.deltaTime;
            GUI.color = colorZingLightCyan;

            if (!stopEnabled)
            {
                GUI.Button(new Rect(center.x, center.y, testIconScale, testIconScale), testIcon);
                if (demoDisplayTimer > UnityEngine.Random.Range(5, 8))
                {
                    stopEnabled = true;
                    demoDisplayTimer = 0.0f;

                    StartCursorMovement(new Vector2(demoRect.x, demoRect.y), new Vector2(center.x + testIconScale * 0.5f, center.y + testIconScale * 0.5f), 0.5f);
                }
            }
            else
            {
                if (!hasBeeped)
                {
                    GetComponent<AudioSource>().PlayOneShot(goBeep);
                    hasBeeped = true;
                }

                // Clearing hasBeeped as well lets every demo loop beep again.
                if (demoDisplayTimer > 10.0f)
                {
                    stopEnabled = false;
                    hasBeeped = false;
                    demoDisplayTimer = 0.0f;
                }

                GUI.Button(new Rect(center.x, center.y, testIconScale, testIconScale), testIcon_Inner);
            }
        }
        
        /// <summary>
        /// Copies the logged rounds into a fresh Data, serializes it with LitJson and starts the
        /// launcher's send coroutine under "React2" and "1.0". Setting hasSentData lets the
        /// finished state advance.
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

            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(JsonMapper.ToJson(testData), "React2", "1.0"));
            hasSentData = true;
        }

    }
}
