/*
 * Runs a reaction-time test in which a plate is shown and the player taps the screen as soon as a
 * cake appears on it. DoGUI drives a state machine: instruction screens with an animated demo on
 * the last one, a countdown, then trials. While the state is recording, Update accumulates the
 * reaction time. Once the countdown ends, Update starts a coroutine that shows the cake after a
 * random 4 to 7 seconds. A tap on the cake ends a trial, and taps before it are counted as early
 * clicks. After the last trial an optional feedback question is asked, the results are sent as
 * JSON through the launcher, and the launcher is told to load the next assessment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Insight_Launcher_Jr;

// To start setup step go here
namespace Insight_React2_Jr
{
    public class TestReact2_Jr : InsightBaseJr
    {
        public bool debug;
		public const int totalStages = 3;
		
		private enum InternalState {start,testing,recording,finished,nextStage,feedback,blank,fadeout,fadein};
		private InternalState internalState;

		float elapsedTime;      // Time from cursor moving until a selection is made
		Vector2 center;			// Center of the screen

		Texture testIcon;
        Texture testIcon_Inner;

		float testIconScale;	// Size of the test icon

        int  buttonTargetCount;     // Number of targets picked
        int randomTargetGoal;       // Number of targets to pick until we stop

        bool testBegun;             // Activates movement countdown
        bool stopEnabled;           // True when the test stimuli is displayed

        /// <summary>
        /// Never assigned in this class, so it stays 0 and Update only takes its case 0 branch.
        /// </summary>
        int level;                  // Level 1, 2 : Level 1 only one test (i.e., react)

        bool feedbackPositive = true;
        bool hasBeeped;
		
		/// <summary>
		/// Trial counter from 0 to 3. The trial at 0 is not logged, so four trials give three log
		/// entries.
		/// </summary>
		int stageCount;
		Data testData;

		List<DataLog> mainLog;

		Rect           screenBounds;            // Size of entire screen.
		
		float  demoDisplayTimer;					// Local timer for the demo cycle.
		
        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;

		/// <summary>
		/// Taps on the plate before the cake appears in the current trial. It is cleared after each
		/// cake tap, whether or not that trial is logged.
		/// </summary>
		int earlyClick;

		private AudioClip chomp;
		private AudioClip[] plate;
		private AudioClip[] cake;

        void Start()
        {
            Init();
		
			debug = Debug.isDebugBuild;

			mainLog = new List<DataLog>();
			
			countdownTimer    = 0;
			countdownCount    = 4;
			playedGoSound     = false;

			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
		
            testIcon = Resources.Load("Jr Insight Monsters/plate") as Texture;
			testIcon_Inner = Resources.Load("Jr Insight Monsters/cake1") as Texture;

			chomp = Resources.Load("JrAssets/bite2") as AudioClip;
			plate = new AudioClip[2];
			plate[0] = Resources.Load("JrAssets/plate") as AudioClip;
			plate[1] = Resources.Load("JrAssets/plate2") as AudioClip;

			cake = new AudioClip[2];
			cake[0] = Resources.Load("JrAssets/cake") as AudioClip;
			cake[1] = Resources.Load("JrAssets/cake2") as AudioClip;

			// The integer overload excludes the upper bound, so the goal is 6 to 14.
			randomTargetGoal = Random.Range (6, 15);
			hasSentData = false;
			
            InitScreenBounds();
			
			// Fades in from black over 3 seconds as the test opens.
			StartScreenFade(Color.black,3f,1,0);
        }
		
		/// <summary>
		/// Waits the given time and then only logs. It changes no state.
		/// </summary>
		IEnumerator Wait( float seconds )
		{        
    		yield return new WaitForSeconds(seconds);
			Debug.Log("Stop enabled!");
   		}	
		
		/// <summary>
		/// The float overload can return either bound, so the cake appears 4 to 7 seconds after
		/// this starts.
		/// </summary>
		IEnumerator WaitRandom( float rangeA, float rangeB)
		{
			float seconds = Random.Range(rangeA,rangeB);
    		yield return new WaitForSeconds(seconds);
			// Both flags change together: stopEnabled makes DrawLevel1 draw the cake, and the
			// recording state makes Update start adding to elapsedTime.
			stopEnabled = true;
			internalState = InternalState.recording;
   		}	

        void Update()
        {
			// If recording ... ////////////////////////////////////////////////////////////////////////////////////////
			if ( internalState == InternalState.recording)
			{		
				// Counts only from the moment the cake appears, so the logged time is the delay
				// between cake and tap.
				elapsedTime += Time.deltaTime;
			}
			
			// Handle stage specific behaviour
			switch ( level )
			{
			case 0:
				if( internalState == InternalState.testing && testBegun == false )
				{
					// testBegun stops a second coroutine from starting on later frames of the same
					// trial. The nextStage button clears it for the next trial.
					if( DrawCountdownScreen() == true )
					{
						StartCoroutine(WaitRandom(4,7));
						testBegun = true;
					}
				}
				break;
			case 1:
				// Enters recording directly, with no random delay, once enough targets are
				// counted.
				if( buttonTargetCount >= randomTargetGoal && stopEnabled == false )
				{
					internalState = InternalState.recording;
					stopEnabled = true;
				}
				break;
			}
        }

        /// <summary>
        /// Draws indices in [0, numberOfPoints) until one differs from currentIndex. The result
        /// stays in a local variable.
        /// </summary>
        void NewRandomPoint(int currentIndex, int numberOfPoints)
        {
            int newIndex = currentIndex;

            // keep picking new random indexes until we get a new one
            do
            {
                newIndex = Random.Range(0, numberOfPoints);
            }
            while (newIndex == currentIndex);

        }

        void InitScreenBounds()
        {
			if (!demoMode)
			{
            screenBounds = new Rect( 0,0,Screen.width,Screen.height );

            // The icon is half the screen width and square. For a 1024x768 screen that gives 512,
            // and center is its top-left corner at (256, 128).
            testIconScale = (screenBounds.width * 0.5f);

			center = new Vector2( screenBounds.width * 0.5f - testIconScale * 0.5f,
								  screenBounds.height * 0.5f - testIconScale * 0.5f  );
			}
			else		// Use the given demo screen bounds
			{
				screenBounds = new Rect( demoRect.x, demoRect.y, demoRect.width, demoRect.height );

            	testIconScale = (demoRect.width * 0.5f);

				// In demo mode the same layout is offset by the demo rectangle's origin, so the
				// icon sits in the middle of that rectangle.
				center = new Vector2( screenBounds.x + (screenBounds.width * 0.5f - testIconScale * 0.5f),
									  screenBounds.y + (screenBounds.height * 0.5f - testIconScale * 0.5f) );
			}
        }

        public override void DoGUI()
        {
            if (Debug.isDebugBuild)
            {
				// In debug builds this ends the test at once. hasSentData is set without calling
				// WriteResults, so nothing is sent, but the finished state still advances the
				// launcher.
				if( GUI.Button(new Rect(Screen.width*0.9f,Screen.height*0.1f,Screen.width*0.05f,Screen.height*0.05f), new GUIContent("Skip"), "GlassButton") )
                {
                    internalState = InternalState.finished;
                    hasSentData = true;
                }
            }

            GUI.skin = skin;

            // Recomputes the layout on the first frame and whenever the screen width changes.
            if (screenBounds.width == 0 || Screen.width != screenBounds.width)
                InitScreenBounds();	

			// Run explanation before the game proper starts
			switch(internalState)
			{
			case InternalState.start:		// Run instruction custscene
				// The demo plays only while the last instruction screen is up.
				if( currentInstructionScreen == insights[0].instructionScreen.Count-1 )
				{
					DrawDemo();
				}
				// Cycle through the stages and check if it is time to transition to test
				if( DrawInstructionsScreen(0) == true )
				{
					hasBeeped = false;
					cursorSelections.Clear();
					StopCursor();
					Stophighlight ();
					internalState = InternalState.testing;
					// The demo shares stopEnabled and hasBeeped with the real test, so both are
					// reset here. Otherwise the first trial could start with the cake already
					// shown.
					SetDemoMode(false);

					stopEnabled = false;
				}
				break;
			case InternalState.testing:
				if( DrawCountdownScreen() == false )
					DrawCountdownGUI();
				else
					DrawLevel1();
				break;
			case InternalState.recording:
				DrawLevel1();
				break;
			case InternalState.nextStage:
				// Between trials the player must tap this button. It clears the per-trial flags
				// and elapsedTime and goes back to testing, which runs the countdown again.
				if( GUI.Button(new Rect(screenBounds.width * 0.5f - screenBounds.width * 0.1f,
                        screenBounds.height * 0.5f - screenBounds.height * 0.1f,
                        screenBounds.width * 0.2f,
                        screenBounds.height * 0.2f),MCP.Text(4505), "InsightWhiteButtonSmall") )
				{
					hasBeeped = false;
					elapsedTime = 0;
					stopEnabled = false;
					testBegun = false;
					internalState = InternalState.testing;					
					currentInstructionScreen = 0;
					elapsedTime = 0;
				}
				
				break;
			case InternalState.finished:
                
				// Waits until the results were handed off, the launcher has finished transmitting
				// and no sound is playing before moving on.
				if( hasSentData && !Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying())
				{
		            insightProgress++;
		            Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
		            Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
					internalState = InternalState.blank;		
					// Fades to black over 1 second, and blank then keeps the screen black once the
					// fade ends.
					StartScreenFade(Color.black,1f,0,1);
				}
				break;	
			case InternalState.blank:
				if(!fadingScreen)
					FillColor( new Rect(0,0,Screen.width,Screen.height), Color.black);
				break;
            case InternalState.feedback:
                // When feedback is off, the result is recorded as positive and sent straight away.
                if (getFeedback == false)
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

                    if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                    {
                        PlaySound(click);
                        feedbackPositive = true;
                        WriteResults();
                        internalState = InternalState.finished;
					}

                    if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                    {
                        PlaySound(click);
                        feedbackPositive = false;
                        WriteResults();
                        internalState = InternalState.finished;
                    }
                }
                break;
			}
		}
		
	    public void DrawLevel1()
	    {
	    	// Do something for the player
			
			GUI.color = colorZingLightCyan;
			
			if( stopEnabled == false )
			{
				Color GUISave = GUI.color;
				
				GUI.color = Color.white;
                GUI.DrawTexture(new Rect(center.x,
                                         visibleDisplayRect.height * 0.4f,
                                         testIconScale,
                                         testIconScale * 0.5f), testIcon);
				GUI.color = GUISave;
				
				// An invisible button covering the whole display catches a tap anywhere. Before
				// the cake appears, a tap plays a plate sound with a slight random pitch and
				// counts as early.
				if( GUI.Button(new Rect(0, 0,visibleDisplayRect.width,visibleDisplayRect.height), string.Empty) == true )
				{
					PlaySound(plate[Random.Range(0,2)],Random.Range(0.995f, 1.0125f));
                    earlyClick++;
				}
			}
			else
			{
				if( hasBeeped == false )
				{
					// hasBeeped makes the cake sound play once per trial, on the first frame the
					// cake is drawn.
					PlaySound(cake[Random.Range(0,cake.Length)],1 );
					hasBeeped = true;
				}
				
				Color GUISave = GUI.color;
				
				GUI.color = Color.white;
                GUI.DrawTexture(new Rect(center.x,
                                         visibleDisplayRect.height * 0.4f,
                                         testIconScale,
                                         testIconScale * 0.5f), testIcon);
				// Centres the cake on the display, a quarter of the display width to each side of
				// the middle. For a full-screen 1024-wide display, x is 384 and the size is 256.
				GUI.DrawTexture(new Rect(visibleDisplayRect.x + ((visibleDisplayRect.width * 0.5f) - (visibleDisplayRect.width * 0.125f)),
                                         visibleDisplayRect.y + ((visibleDisplayRect.height * 0.5f) - (visibleDisplayRect.height * 0.25f)),
                                         testIconScale * 0.5f,
                                         testIconScale * 0.5f), testIcon_Inner);

				
				GUI.color = GUISave;
				
				if( GUI.Button(new Rect(0, 0,visibleDisplayRect.width,visibleDisplayRect.height), string.Empty) == true )
				{
					PlaySound(chomp, Random.Range(0.95f, 1.1f));
						// Collect the data
						
						if( stageCount > 0 )
						{
							// Trial 0 is skipped and serves as practice. Each logged entry has its
							// trial number, the reaction time in seconds and the early taps before
							// the cake.
							DataLog d = new DataLog();
							d.testNumber = stageCount;
							d.time = elapsedTime;
                            d.clickedEarly = earlyClick;
							
							mainLog.Add( d );
						}
						earlyClick = 0;
						
						// Trials 0, 1 and 2 lead to nextStage. The tap in trial 3 ends the test
						// and goes to feedback.
						if( stageCount < 3 )
						{
							stageCount += 1;
							
							internalState = InternalState.nextStage;
						}
						else
						{
							internalState = InternalState.feedback;
						}
				}
				
				
				
			}
			
	    }
		
		public void DrawDemo()
		{
			demoDisplayTimer += Time.deltaTime;
			
			// Do something for the player
			
			GUI.color = colorZingLightCyan;
			
			if( stopEnabled == false )
			{
				Color GUISave = GUI.color;
				
				GUI.color = Color.white;
                GUI.Button(new Rect(center.x,
                                     center.y,
                                     testIconScale,
                                     testIconScale), testIcon);
				GUI.color = GUISave;
				
				// The integer Range returns 5, 6 or 7 and is drawn again every frame, so the demo
				// cake appears after roughly 5 to 8 seconds.
				if( demoDisplayTimer > Random.Range(5,8) )
				{
					stopEnabled = true;
					demoDisplayTimer = 0;
					// Moves the demo cursor from the demo rectangle's corner to the middle of the
					// icon over 0.5 seconds, showing the tap the player should make.
					StartCursorMovement( new Vector2( demoRect.x, demoRect.y ), new Vector2(center.x + (testIconScale * 0.5f), center.y + (testIconScale * 0.5f) ), 0.5f );
				}
			}
			else
			{
				if( hasBeeped == false )
				{
					PlaySound(swish, 1 );
					hasBeeped = true;
				}
				
				// After 10 seconds of showing the cake, the demo resets and the cycle repeats.
				if( demoDisplayTimer > 10 )
				{
					stopEnabled = false;
					hasBeeped = false;
					demoDisplayTimer = 0;
				}
				
				Color GUISave = GUI.color;
				
				GUI.color = Color.white;
                GUI.Button(new Rect(center.x,
                                     center.y,
                                     testIconScale,
                                     testIconScale), testIcon);
				
                GUI.Button(new Rect(visibleDisplayRect.x + ((visibleDisplayRect.width * 0.5f) - (visibleDisplayRect.width * 0.125f)),
                                     visibleDisplayRect.y + ((visibleDisplayRect.height * 0.5f) - (visibleDisplayRect.height * 0.25f)),
                                     testIconScale * 0.5f,
                                     testIconScale * 0.5f), testIcon_Inner);
				
				GUI.color = GUISave;
				
			}
		}

        private void WriteResults()
        {
            if (debug)
            {
                Debug.Log("Sending here...");
            }
				
			// Get data object
		    testData = new Data();
			// Add all the data
			testData.insightData = new List<DataLog>();
			foreach( DataLog d in mainLog )
				testData.insightData.Add( d );

            // Stored as the text "True" or "False" in the JSON.
            testData.feedbackPositive = feedbackPositive.ToString();


            // Sent with the test name "React2Jr" and version "1.0". hasSentData then lets the
            // finished state advance once the transmission ends.
            StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(JsonMapper.ToJson(testData), "React2Jr", "1.0"));
            hasSentData = true;
        }

        public class Data
        {
            public List<DataLog> insightData;
            public string feedbackPositive = "True";
        }
      
        public class DataLog
        {
		    /// <summary>
		    /// Reaction time in seconds, from when the cake appeared to the tap.
		    /// </summary>
		    public float time;      // Progress in seconds
		    /// <summary>
		    /// Trial number, 1 to 3.
		    /// </summary>
		    public int testNumber;  // Progress in terms of tests number
		    /// <summary>
		    /// Taps on the plate in this trial before the cake appeared.
		    /// </summary>
		    public int clickedEarly;
        }
    }
}
