/*
 * Runs a series of timed balance holds as a Unity immediate-mode GUI state machine, keyed on
 * internalState: DoGUI draws the screen for the current state and Update advances the timers.
 * Start chooses and poses the coach avatar under the avatar camera, then begins at state 3. Each
 * trial runs instruction screen, count-down (state 19), live timer, then an adjust screen where
 * DrawTimer lets the user correct the time before AddTimeToLog stores it and resets the timer.
 * After the last trial come an optional debug log view and a feedback prompt; WriteResults then
 * sends the log and the launcher is moved on. OnDestroy undoes the avatar pose and camera changes
 * made here.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Insight_BalanceCheckStatic
{
	public class BalanceCheckStatic : InsightBase
	{
        /// <summary>
        /// Time limits in seconds for the timing states; Start and Update use literals and
        /// balanceTime rather than BALANCE_TIME.
        /// </summary>
        public static class Constants
        {
            public const string version = "1.0";

            public const float BALANCE_TIME = 30.0f;
            /// <summary>
            /// Limit applied only to the States.TestOne timing state in Update; the other timing
            /// states use balanceTime.
            /// </summary>
            public const float CALIBRATION_TIME = 10.0f;
            public const float DATA_IGNORE_TIME = 3.0f;
        }

		/// <summary>
		/// Payload handed to LitJson in WriteResults, so its public field names become the JSON
		/// keys.
		/// </summary>
		public class Data
		{
			public List<DataLog> insightData;

            public string feedbackPositive = "True"; // fudge for txt file format
		}
		
		/// <summary>
		/// One logged trial: the time as text ("12.3" when adjusted, the raw float string
		/// otherwise) and the zero-based trial index from testStage.
		/// </summary>
		public class DataLog
		{
			public string time;
			public int testNumber;
		}
		
		public GameObject avatar;
		
		public Animator animator;

		/// <summary>
		/// Measured time in tenths of a second, set by Update when a timing state ends and changed
		/// by the +/- buttons in DrawTimer within 0 to 300.
		/// </summary>
		public int timeInTenths;
		int seconds;
		int tenths;
		float finalTime;
		
		/// <summary>
		/// Index of the current screen; DoGUI and Update switch on it, and only this class writes
		/// it.
		/// </summary>
		int internalState;
		private List<DataLog> mainLog;
		
		float timer;
		float timeStamp;

		TimeSpan t;
		string niceTime;
		
		Vector2 scrollPosition;
		
		private Data testData;
		
		int testStage;
		/// <summary>
		/// State that GoToCountDownState stores for the count-down to jump to when it runs out.
		/// </summary>
		int stageAfterGo;
		
		/// <summary>
		/// Chooses between logging the adjusted tenths string and the raw finalTime in
		/// AddTimeToLog, and whether DrawTimer shows the +/- adjust controls.
		/// </summary>
		bool allowTimeAdjustment = true;
		public bool debug;
		
		bool feedbackPositive = true;

		DataLog finishedLog;
		
		/// <summary>
		/// Limit for the non-calibration timing states; Start sets it to 10 s in debug builds and
		/// 30 s otherwise.
		/// </summary>
		float balanceTime = 30.0f;

        bool timerFinished;

        /// <summary>
        /// Set when a +/- step is taken and cleared 0.1 s later by ButtonWait, so a held
        /// RepeatButton steps at a limited rate rather than on every GUI event.
        /// </summary>
        bool buttonControl;

        /// <summary>
        /// Count-down state: goTimer is the Time.time of the next tick, goCounter runs 3, 2, 1, 0
        /// ("Go"), and playedGoBeep stops the beep repeating on every frame at 0.
        /// </summary>
        float goTimer;
        int goCounter;
        bool playedGoBeep;

        /// <summary>
        /// Avatar's original local pose, saved in Start and put back in OnDestroy.
        /// </summary>
        Vector3 coachPositionCache = Vector3.zero;
        Vector3 coachRotationCache = Vector3.zero;

        // to avoid moiré
        private RenderTexture avatarRenderTexture;
        private GameObject avatarCamera;

        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;

        /// <summary>
        ///  Our instruction stages aren't the same as our balance stages, so we need this var to track it
        /// </summary>
        int currentInstructionStage = 1;
		
		#region Core functions
		
		// Use this for initialization
		void Start ()
		{
            Init();


            // Debug builds get the Skip button, the log view in state 15 and the shorter
            // balanceTime.
            debug = Debug.isDebugBuild;

            // Reuses a tagged avatar camera if one exists; otherwise a prefab copy is loaded from
            // Resources and named so it can be told apart.
            avatarCamera = GameObject.FindWithTag("AvatarCamera");
            if (avatarCamera == null)
            {
                avatarCamera = Instantiate(Resources.Load("NewAvatarCamera")) as GameObject;
                avatarCamera.name = "NewAvatarCamera";
            }
            else
            {
                Debug.Log("already have an avatar camera");
            }

            // Fallback avatar child name, used when PlayerPrefs holds no "CoachName".
            string avatarName = "cauc_f2_D";
            if (PlayerPrefs.HasKey("CoachName"))
            {
                avatarName = PlayerPrefs.GetString("CoachName");
            }

            if (avatarCamera != null)
            {
                // Turns on only the child whose name matches, saving its pose before moving it to
                // this screen's fixed position and angle; all other children are turned off.
                foreach (Transform child in avatarCamera.transform)
                {
                    if (child.name == avatarName)
                    {
                        avatar = child.transform.gameObject;
                        avatar.SetActive(true);
                        coachPositionCache = avatar.transform.localPosition;
                        coachRotationCache = avatar.transform.localEulerAngles;
                        avatar.transform.localPosition = new Vector3(-0.74f, -1.44f, 1.28f);
                        avatar.transform.localEulerAngles = new Vector3(0, 120, 0);
                    }
                    else
                    {
                        child.transform.gameObject.SetActive(false);
                    }
                }

                // Camera stays off until SetAvatarVisibility turns it on for an adjust screen.
                avatarCamera.SetActive(false);
            }


            mainLog = new List<DataLog>();

            animator = avatar.GetComponent<Animator>();
            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            // Debug builds shorten the non-calibration holds to 10 s; TestOne stays at
            // CALIBRATION_TIME in both.
            balanceTime = debug ? 10.0f :30.0f;

            hasSentData = false;

			testStage = 0;
            // First screen is state 3, an instruction screen that uses insights[1] because
            // currentInstructionStage starts at 1.
            internalState = 3;
            currentInstructionStage = 1;

            StartScreenFade(Color.black, 1.5f, 1.0f, 0);
		}

        /// <summary>
        /// Puts the avatar back in its saved pose, detaches the render texture so the camera
        /// renders to screen again, reactivates the camera, then releases and destroys the texture
        /// made in Update.
        /// </summary>
        void OnDestroy()
        {
            // turn coach back, as a dirty hack, for all auto playback of voice for LM progress
            if (avatar != null)
            {
                avatar.transform.localPosition = coachPositionCache;
                avatar.transform.localEulerAngles = coachRotationCache;
            }

            if (avatarCamera != null)
            {
                avatarCamera.GetComponent<Camera>().targetTexture = null;
                avatarCamera.SetActive(true);
            }

            if (avatarRenderTexture != null)
            {
                avatarRenderTexture.Release();
                Destroy(avatarRenderTexture);
                avatarRenderTexture = null;
            }
        }

		/// <summary>
		/// Records the trial that just ended in mainLog and prepares the next one: testStage counts
		/// up the entry index and timer goes back to 0 for the next timing state. Starting from
		/// state 3, entries are added in states 5, 8, 11 and 14, numbered 0 to 3.
		/// </summary>
		private void AddTimeToLog()
		{
			finishedLog = new DataLog();

            if(allowTimeAdjustment)
			{
				finishedLog.time = GetAdjustedTimeString(timeInTenths);
                Debug.Log("!Adding adjusted time to log: " + finishedLog.time);
			}
			else 
			{
				finishedLog.time = finalTime.ToString();
                Debug.Log("!Adding non-adjusted time to log: " + finishedLog.time);
			}
			
			finishedLog.testNumber = testStage;
			
			// Add to the list
			mainLog.Add(finishedLog);

            testStage++;

            // Timer is reset here, not when the count-down starts, so the count-down seconds are
            // never added to a trial.
            timer = 0;

		}

		/// <summary>
		/// Enters the count-down (state 19), which shows 3, 2, 1, Go about one second each and
		/// switches to stateAfter about four seconds after this call.
		/// </summary>
		void GoToCountDownState(int stateAfter)
		{
            playedGoBeep = false;
            stageAfterGo = stateAfter;
            internalState = 19;
			goCounter = 3;
			goTimer = Time.time + 1;
		}

        /// <summary>
        /// Coroutine that clears buttonControl 0.1 s after a +/- step so the next step can happen.
        /// </summary>
        IEnumerator ButtonWait()
        {
            yield return new WaitForSeconds(0.1f);
            buttonControl = false;
        }
		
		
		#endregion
		
		#region Input / Session Control
		
		/// <summary>
		/// Turns tenths into seconds text without padding, e.g. 123 gives "12.3" and 5 gives "0.5".
		/// </summary>
		public string GetAdjustedTimeString(int tenths)
		{
			return (tenths/10).ToString() + "." + (tenths%10).ToString();
		}
		
		/// <summary>
		/// Draws the result panel and returns true only in the GUI call where the exit button is
		/// clicked, which the adjust states in DoGUI use to log the trial and move on. With
		/// adjustment on it shows the time with +/- steppers; otherwise just the exit button.
		/// </summary>
		public bool DrawTimer()
		{
			bool nextButtonClicked = false;

            Rect buttonPanel = new Rect(Screen.width * 0.4f, Screen.height * 0.125f, Screen.width * 0.55f, Screen.height * 0.75f);
            DrawGUIPanelBorder(buttonPanel);
            GUI.BeginGroup(buttonPanel);

            if (allowTimeAdjustment)
			{
				GUI.color = Color.white;
	            GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
	            GUI.skin.label.alignment = TextAnchor.MiddleCenter;

                float buttonY = buttonPanel.height * 0.0f;
                GUI.Label(new Rect( buttonPanel.width * 0.05f, buttonY, buttonPanel.width * 0.9f, buttonPanel.height * 0.25f), MCP.Text(InsightTranslation.BALANCECHECKSTATIC_ADJUST_TEXT));

                buttonY += buttonPanel.height * 0.35f;
                GUI.Box(new Rect(buttonPanel.width * 0.25f, buttonY, buttonPanel.width * 0.5f, buttonPanel.height * 0.25f), string.Empty, "InsightBorder");
                // Seconds are padded to two digits here but not in the logged string, so 54 tenths
                // shows as "05.4 Seconds" and logs as "5.4".
                GUI.Label(new Rect(buttonPanel.width * 0.25f, buttonY, buttonPanel.width * 0.5f, buttonPanel.height * 0.25f), ((timeInTenths/10).ToString("D2") + "." + (timeInTenths%10) + " Seconds"));


                // Clamping keeps timeInTenths between 0 and 300, i.e. 0.0 to 30.0 s.
                if (GUI.RepeatButton(new Rect(buttonPanel.width * 0.05f, buttonY, buttonPanel.width * 0.15f, buttonPanel.height * 0.25f), "-", "LightBlueButton") && !buttonControl)
				{
                    buttonControl = true;
                    StartCoroutine(ButtonWait());

					timeInTenths -= 1;
				
					if(timeInTenths < 0)
					{
						timeInTenths = 0;
					}
				}


                if (GUI.RepeatButton(new Rect(buttonPanel.width * 0.8f, buttonY, buttonPanel.width * 0.15f, buttonPanel.height * 0.25f), "+", "LightBlueButton") && !buttonControl)
				{
                    buttonControl = true;
                    StartCoroutine(ButtonWait());

					timeInTenths += 1;
				
					if(timeInTenths > 300)
					{
						timeInTenths = 300;
					}
				}
			
                buttonY += buttonPanel.height * 0.275f;
                if (GUI.Button(new Rect(buttonPanel.width * 0.25f, buttonY, buttonPanel.width * 0.5f, buttonPanel.height * 0.25f), MCP.Text(InsightTranslation.Global_EXIT_BUTTON), "LightBlueButton"))
				{
					nextButtonClicked = true;
				}

			} 
			else 
			{

                if (GUI.Button(new Rect(buttonPanel.width * 0.25f, buttonPanel.height * 0.375f, buttonPanel.width * 0.5f, buttonPanel.height * 0.25f), MCP.Text(InsightTranslation.Global_EXIT_BUTTON), "LightBlueButton"))
				{
					nextButtonClicked = true;
				}

			}

            GUI.EndGroup();

            // Sends the avatar camera's output into the render texture and draws it across the
            // whole screen once the texture exists; before Update creates it, nothing of the
            // avatar is drawn.
            if (avatarCamera != null)
            {
                avatarCamera.GetComponent<Camera>().targetTexture = avatarRenderTexture;
                if (avatarRenderTexture != null && avatarRenderTexture.IsCreated())
                {
                    GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), avatarRenderTexture);
                }
            }

			return nextButtonClicked;
		}
		#endregion

        /// <summary>
        /// Turns the avatar camera on only for the adjust states 2, 5, 8, 11 and 14 and off for
        /// every other state. Callers pass the state just entered.
        /// </summary>
        private void SetAvatarVisibility(int state)
        {
            switch (state)
            {
                case 2:
                case 5:
                case 8:
                case 11:
                case 14:
                    avatarCamera.SetActive(true);
                    break;
                default:
                    avatarCamera.SetActive(false);
                    Debug.Log("Hiding avatar");
                    break;
            }
        }


		/// <summary>
		/// Draws the screen for internalState each GUI call and does most state changes caused by
		/// clicks. Instruction states (0, 3, 6, 9, 12) lead into the count-down, timing states (1,
		/// 4, 7, 10, 13) show timer, and adjust states (2, 5, 8, 11, 14) log the result and advance
		/// currentInstructionStage.
		/// </summary>
		public override void DoGUI ()
		{
            if (Debug.isDebugBuild)
            {
                GUI.color = Color.white;

                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    // Setting hasSentData here makes state 17 skip WriteResults and go straight on
                    // to advancing the launcher.
                    internalState = (int)States.end;//debug way to skip to the end
                    hasSentData = true;//dont send data if we skip
                }
            }


            // Screen size is fixed on the first GUI call; DrawTimer and state 15 lay out with it.
            if( screenSize.width == 0)
            {
                screenSize = new Rect(0, 0, Screen.width, Screen.height);
            }


            GUI.skin = skin;

            switch(internalState)
			{
			case 0:
                // Instruction screen for the first trial; leaving it starts the count-down and
                // clears any Skip left set from before.
                if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
                {
                    GoToCountDownState((int)States.TestOne);
                    timerFinished = false;
                }
                break;
			case 1:

                DrawBackground();

				GUI.color = Color.white;

				// Shows seconds and tenths of the running timer, e.g. 7.46 s becomes "07:4".
				t = TimeSpan.FromSeconds(timer);
				
				niceTime = string.Format("{0:D2}:{1:D1}", 
				                         t.Seconds, 
				                         t.Milliseconds/100);
				 
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect( Screen.width * 0.40f, 0.0f, Screen.width * 0.3f, Screen.height), niceTime);
				
				
			break;
				
			case 2:
				
				if(DrawTimer())
				{
					AddTimeToLog();
					PlaySound(click, 1.0f);
					// Leaving an adjust screen: the avatar camera is hidden for the next
					// instruction screen, whose insights entry is picked by the incremented
					// currentInstructionStage.
					internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionStage++;
                    ResetInstructionsScreen();
                }
			break;
				
			case 3:
                if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					GoToCountDownState(internalState + 1);
					timerFinished = false;
				}
			break;
				
			case 4:

                DrawBackground();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds(timer);
				
				niceTime = string.Format("{0:D2}:{1:D1}", 
				                         t.Seconds, 
				                         t.Milliseconds/100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect( Screen.width * 0.40f, 0.0f, Screen.width * 0.3f, Screen.height), niceTime);

                // Skip only sets timerFinished; Update ends the trial on its next frame and
                // records the time reached so far.
                if (GUI.Button(new Rect(Screen.width * 0.40f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text(InsightTranslation.Global_SKIP_BUTTON), "LightBlueButton"))
				{
					timerFinished = true;
				}				
				
			break;
				
			case 5:
				if(DrawTimer())
				{
					AddTimeToLog();
					PlaySound(click, 1.0f);
					internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionStage++;
                    ResetInstructionsScreen();
                }
			break;
				
			case 6:
                if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
                {

                    GoToCountDownState(internalState + 1);
                    timerFinished = false;
                }
            break;
				
			case 7:

                DrawBackground();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds(timer);
				
				niceTime = string.Format("{0:D2}:{1:D1}", 
				                         t.Seconds, 
				                         t.Milliseconds/100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect( Screen.width * 0.40f, 0.0f, Screen.width * 0.3f, Screen.height), niceTime);

                if (GUI.Button(new Rect(Screen.width * 0.40f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text(InsightTranslation.Global_SKIP_BUTTON), "LightBlueButton"))
				{
					timerFinished = true;
				}
				
			break;

			case 8:
				if(DrawTimer())
				{
					AddTimeToLog();
					PlaySound(click, 1.0f);
					internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionStage++;
                    ResetInstructionsScreen();
				}
			break;
				
			case 9:
                if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
                {
					GoToCountDownState(internalState + 1);
					timerFinished = false;
				}
			break;
				
			case 10:
                DrawBackground();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds(timer);
				
				niceTime = string.Format("{0:D2}:{1:D1}", 
				                         t.Seconds, 
				                         t.Milliseconds/100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect( Screen.width * 0.40f, 0.0f, Screen.width * 0.3f, Screen.height), niceTime);

                if (GUI.Button(new Rect(Screen.width * 0.40f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text(InsightTranslation.Global_SKIP_BUTTON), "LightBlueButton"))
				{
					timerFinished = true;
				}
				
			break;

			case 11:
				if(DrawTimer())
				{
					AddTimeToLog();
					PlaySound(click, 1.0f);
					internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionStage++;
                    ResetInstructionsScreen();
				}
				
			break;
				
			case 12:
                if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
                {
					GoToCountDownState(internalState + 1);
					timerFinished = false;
				}
			break;

			case 13:
                DrawBackground();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds(timer);
				
				niceTime = string.Format("{0:D2}:{1:D1}", 
				                         t.Seconds, 
				                         t.Milliseconds/100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect( Screen.width * 0.40f, 0.0f, Screen.width * 0.3f, Screen.height), niceTime);

                if (GUI.Button(new Rect(Screen.width * 0.40f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text(InsightTranslation.Global_SKIP_BUTTON), "LightBlueButton"))
				{
					timerFinished = true;
				}
				
			break;


			case 14:
				if(DrawTimer())
				{
					AddTimeToLog();
					PlaySound(click, 1.0f);
					internalState++;
                    SetAvatarVisibility(internalState);
                    // After the last trial the instruction stage goes back to 0 instead of on to a
                    // further entry.
                    currentInstructionStage = 0;
                    ResetInstructionsScreen();
				}
			break;
				
			// In debug builds this lists each logged trial until exit is clicked; otherwise it
			// moves straight to the feedback state.
			case 15:
			
				if(debug)
				{
		
                    DrawBackground();

					GUI.color = Color.white;
		
					float lineHeight = 0;
		
					GUI.skin.label.fontSize = 20;
		
					scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height*0.98f), scrollPosition, new Rect(0, 0, Screen.width * 0.7f, mainLog.Count * (GUI.skin.label.fontSize * 2)));
		
					float lineCount = 0;
					foreach (DataLog entry in mainLog)
					{
			
						lineCount++;
				
						GUI.Label(new Rect(0, lineHeight, Screen.width, Screen.height * 0.15f), "TestStage = " + entry.testNumber + " Time: " + entry.time);
				
						lineHeight += Screen.height * 0.075f;
					}
		
					GUI.EndScrollView();
			
					if(GUI.Button(new Rect(screenSize.width-screenSize.width*0.2f*1.2f, screenSize.height-screenSize.height*0.125f*1.125f, screenSize.width*0.2f, screenSize.height*0.125f), MCP.Text(InsightTranslation.Global_EXIT_BUTTON), "LightBlueButton"))
					{
						PlaySound(click, 1.0f);
						internalState++;
					}
				}
				else 
				{
					internalState++;
				}
			break;

			// With feedback not requested the answer is recorded as positive; otherwise a tick or
			// cross click sets it before moving on.
			case 16:

                if (!getFeedback)
                {
                    feedbackPositive = true;
                    internalState++;
                }
                else 
                {
                    DrawBackground();

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;

                    GUI.color = Color.white;

                    GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");

                    if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                    {
                        feedbackPositive = true;


                        internalState++;
                    }

                    if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                    {
                        feedbackPositive = false;


                        internalState++;
                    }
                }

			break;

            case 17:
                DrawBackground();

                // First pass sends the results; later passes wait until the launcher has stopped
                // transmitting and no sound is playing, then advance the launcher and this
                // insight's progress once and go to the final black screen.
                if (!hasSentData)
                {
                    WriteResults();
                }
                else if (!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying())
                {
                    Insight_Launcher.Insight_Launcher.currentAssessment++;
                    Insight_Launcher.Insight_Launcher.allowLoad = true;
                    insightProgress++;

                    internalState++;
                }
                break;

			case 18:

                FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);

			break;

			// Count-down display; Update lowers goCounter, and 0 shows the "Go" text.
			case 19:
                DrawBackground();

				GUI.color = Color.white;

				GUI.skin.label.fontSize = (int)(Screen.width * 0.15f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;

			    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), goCounter==0?MCP.Text(InsightTranslation.Global_GO):goCounter.ToString());			
			break;

			}

		}
		
		/// <summary>
		/// Creates the avatar render texture on first use, then advances whichever timing or
		/// count-down state is active.
		/// </summary>
		void Update()
		{
            if (avatarRenderTexture == null)
            {
                avatarRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);
            }

            switch (internalState)
            {
                case (int)States.TestOne:
			
				timer += Time.deltaTime;
				timeStamp += Time.deltaTime;
				
				// A trial ends when the timer reaches its limit or Skip was pressed; finalTime
				// keeps the raw seconds, and moving on to the adjust state plays the win sound and
				// shows the avatar.
				if(timer >= Constants.CALIBRATION_TIME || timerFinished)
				{
					finalTime = timer;
				
					// Truncates to tenths, e.g. 12.37 s gives 123; a frame past the limit can give
					// 300 or a little more.
					timeInTenths = (int)(timer*10);
					
					internalState++;

                    PlaySound(win, 1.0f);

                    SetAvatarVisibility(internalState);
                }

			break;
                case (int)States.TestTwo:
                case (int)States.TestThree:
                case (int)States.TestFour:
                case (int)States.TestFive:
			
				timer += Time.deltaTime;
				timeStamp += Time.deltaTime;
				
				if(timer >= balanceTime || timerFinished)
				{
					finalTime = timer;
				
					timeInTenths = (int)(timer*10);
					
					internalState++;

                    PlaySound(win, 1.0f);

                    SetAvatarVisibility(internalState);
                }
			
			break;
			case (int)States.Countdown:

				// Each second goCounter drops by one; the high beep plays once when it reaches 0,
				// and at -1 control passes to stageAfterGo.
				if(Time.time > goTimer)
				{
					goCounter--;
					goTimer = Time.time + 1;
				}

                if (goCounter == 0 && !playedGoBeep)
                {
                    playedGoBeep = true;
                    PlaySound(highbeep, 1.0f);
                }
				
				if(goCounter < 0)
				{
					internalState = stageAfterGo;
				}
			break;
			}

		}
		
		//sent off the data to the cloud
		private void WriteResults()
		{
			// Copies the log and the feedback answer into a Data object, serializes it to JSON and
			// starts the launcher's send coroutine with this insight's name and version.
			testData = new Data();
			
			testData.insightData = new List<DataLog>();
			
			foreach (DataLog log in mainLog)
			{
				testData.insightData.Add(log);
			}
			
			// Stored as "True" or "False", the text form of the bool.
			testData.feedbackPositive = feedbackPositive.ToString();

            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(LitJson.JsonMapper.ToJson(testData), "BalanceCheckStatic", "1.0"));
            // Flag is set as soon as the send starts, so state 17 calls this only once and then
            // waits on the launcher's isTransmitting.
            hasSentData = true;
		}
	}
}
