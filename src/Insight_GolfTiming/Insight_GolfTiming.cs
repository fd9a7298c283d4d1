/*
 * Runs a timing test: a ball slides across the screen toward a hole, and the player taps when they
 * judge it arrives. DoGUI drives a state machine through instruction screens with a looping demo,
 * then three practice shots without fog, then ten shots where fog hides the ball's last stretch.
 * Update, AnimateShot and the fog coroutines move and hide objects while DoGUI records each tap's
 * signed gap from arrival. WriteResults averages the gaps, computes their spread, sets an anxiety
 * flag and sends the JSON through the launcher. Once finished, Update bumps the launcher's
 * assessment counter.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

namespace Insight_GolfTiming
{
    /// <summary>
    /// Holds one accepted tap as strings for the JSON: the level duration, and tap time minus
    /// arrival time, so a positive value means late. practiceShot is true when the fog was not in
    /// place and visible.
    /// </summary>
    public class ShotData
    {
        public string shotDuration;
        public string timeRemaining;
        public bool practiceShot;
    }

    /// <summary>
    /// Forms the JSON payload: every recorded tap plus the summary values that WriteResults fills
    /// in, all as strings.
    /// </summary>
    public class ResultsData
    {
        public List<ShotData> clickInfo = new List<ShotData>();
        public string avgTimeFromHole;
        public string standardDeviation;
        public string anxiety;
        public string feedbackPositive;
    }

    public class Insight_GolfTiming : InsightBase
    {
        /// <summary>
        /// DoGUI steps through these states on each GUI pass, while Update handles Finish by moving
        /// to Blank.
        /// </summary>
        public enum InternalState
        {
            Setup = 0,
            Initialize,
            Info,
            PreShot,
            WaitForFog,
            Shot,
            Feedback,
            Results,
            Summary,
            Finish,
            Blank
        }

        public bool debugEnabled = true;

        public InternalState internalState = InternalState.Initialize;

        //Time variables
        private float shotDuration = 1.0f;
        private float shotTimer = 0f;
        /// <summary>
        /// This is how many seconds a launched shot waits for a tap before it is abandoned and the
        /// next trial starts.
        /// </summary>
        private float timeOut = 10f;
        /// <summary>
        /// Trials 0-2 are practice with the fog hidden; at trial 3 the fog moves in and stays for
        /// the rest of the 13.
        /// </summary>
        private int practiceTrials = 3;
        private int currentTrial = 0;
        private int totalTrials = 13;

        /// <summary>
        /// These are the possible ball travel times in seconds. Demo mode draws only from the first
        /// four (6 down to 3), real shots from all ten.
        /// </summary>
        private float[] levelTimes = new float[]{6, 5, 4, 3, 2.5f, 2, 1.5f, 1, 0.75f, 0.5f};

        //GameObjects
        private GameObject ballObject;
        private GameObject holeObject;
        private GameObject fogCamera;
        private GameObject wallObject;
        private GameObject fogEmitter;

        private Vector3 ballPos = Vector3.zero;
        private Vector3 holePos = Vector3.zero;
        private Vector3 startPos = Vector3.zero;

        private Vector3 fogStartPos = Vector3.zero;
        private Vector3 fogEndPos = Vector3.zero;
        private float fogMovementStartTime;
        private float fogMovementDuration = 4.0f;
        /// <summary>
        /// Starts true, so nothing waits on fog before MoveFog runs; MoveFog clears it and
        /// MoveFogIntoView sets it again.
        /// </summary>
        private bool fogInPosition = true;
        
        //Results
        private ResultsData resultsData;
        private string insightData; 

        //GUI stuff
        private bool clicked = false;
        /// <summary>
        /// AnimateShot sets this, and Update clears it once the travel time has passed, hiding the
        /// ball at the same moment.
        /// </summary>
        private bool ballAnimating;
        /// <summary>
        /// feedbackType indexes this array with 0-3, from the tightest timing band to the loosest.
        /// </summary>
        private string[] feedback = new string[] {"Perfect!","Great!", "Good", "Well Done"};
        private float feedbackTimer;
        private bool feedbackShowing;
        private int feedbackType;
        private Texture guiArrow;
        
        //Demo stuff
        private bool demoLaunched;
        private bool demoLaunchedShot;
        private bool demoEndShot;

        //Feedback
        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;
        private bool feedbackPositive = true;

        //Summary values
        private Vector3 scrollPosition = Vector3.zero;

        /// <summary>
        /// Demo mode is on from the start and is switched off only when the instruction screens are
        /// done. debugEnabled is replaced here by the build type, so the inspector value does not
        /// carry into play.
        /// </summary>
        private void Start()
        {
            Init();
            SetDemoMode(true);
            debugEnabled = Debug.isDebugBuild;
          
            ballObject        = GetObjectReference("BallBillboard");
            Insight.Rotate ballRotateClass = ballObject.GetComponent("Rotate") as Insight.Rotate;
            // The ball spins only if it has a Rotate component.
            if(ballRotateClass)
            {
                ballRotateClass.SetSpeed(100f);
            }
            holeObject        = GetObjectReference("HoleBillboard");
            fogCamera         = GetObjectReference("FogCamera");
            fogEmitter        = GetObjectReference("FogEmitter");
            wallObject       = GetObjectReference("VerticalWallBillboard");

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            guiArrow = Resources.Load("Insight_Assets/Textures/arrowleft") as Texture;
          
            internalState = InternalState.Initialize;
            hasSentData = false;

            StartScreenFade(Color.black, 1.5f, 1.0f, 0f);
        }

        /// <summary>
        /// Places the hole 87.6% across the view at a random 15-35% height and lines the fog path
        /// and the wall up with it. It also clears all recorded taps, and since the demo loop calls
        /// it again, each demo pass starts from fresh results.
        /// </summary>
        private void Initialize()
        {
            internalState = InternalState.Setup;

            SetObjectPosition(ref holePos, 0.876f, Random.Range(0.15f, 0.35f), -3f);
            holeObject.transform.position = holePos;

            // The fog slides in from x 12 to x 2.5 at the hole's height.
            fogStartPos.Set(12f, holePos.y, -5f);
            fogEndPos.Set(2.5f, holePos.y, -5f);
            
            Vector3 wallPos = wallObject.transform.position;
            // The wall stands 0.225 world units to the right of the hole.
            wallPos.x = holePos.x + 0.225f;
            wallObject.transform.position = wallPos; 

            ballObject.transform.position = ballPos;
            
            resultsData = new ResultsData();
            insightData = string.Empty;
            resultsData.clickInfo.Clear();
            currentTrial = 0;
        }

        private GameObject GetObjectReference(string name)
        {
            GameObject gameobject = GameObject.Find(name);

            if(!gameobject)
            {
                Debug.Log(name+" object not found!");
            }

            return gameobject;
        }

        /// <summary>
        /// Converts a viewport position (0-1 across and up) to world space through the main camera,
        /// then replaces the depth with z. For example, x 0.075 puts the ball start 7.5% in from
        /// the left edge.
        /// </summary>
        private void SetObjectPosition(ref Vector3 pos, float x, float y, float z)
        {
            Vector3 positionO = new Vector3(x, y, 0f);
            Camera cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            positionO = cam.ViewportToWorldPoint(positionO);
            positionO.z = z;
            pos = positionO;
        }
      
        /// <summary>
        /// Moves the ball linearly from startPos to holePos over shotDuration, counted from
        /// shotTimer; with 2 s it is halfway at 1 s. It ends without clearing ballAnimating or
        /// hiding the ball, because Update does both once the time has passed.
        /// </summary>
        private IEnumerator AnimateShot()
        {
            ballAnimating = true;

            while(Time.time - shotTimer < shotDuration)
            {
                ballObject.transform.position = Vector3.Lerp(startPos, holePos, (Time.time - shotTimer) / shotDuration);
                yield return null;
            }
        }

        /// <summary>
        /// Slides the fog emitter over fogMovementDuration (4 s), then marks it in place. Outside
        /// demo mode it also releases the first fogged shot by moving to PreShot.
        /// </summary>
        private IEnumerator MoveFogIntoView () 
        {
            while (Time.time - fogMovementStartTime < fogMovementDuration)
            {
                fogEmitter.transform.position = Vector3.Lerp(fogStartPos, fogEndPos, (Time.time - fogMovementStartTime) / fogMovementDuration);
                yield return null;
            }

            fogInPosition = true;
            
            if(!demoMode)
            {
                internalState = InternalState.PreShot;
            }
        }

        /// <summary>
        /// Puts the fog camera at the start position, shows and plays the emitter, and starts the
        /// slide. The coroutine is started by name because it is stopped by name in Update, and
        /// Unity's StopCoroutine with a string only stops coroutines started that way.
        /// </summary>
        private void MoveFog()
        {
            fogInPosition = false;
            fogCamera.transform.position = fogStartPos;
            fogEmitter.GetComponent<Renderer>().enabled = true;
            fogMovementStartTime = Time.time;
            fogEmitter.GetComponent<ParticleSystem>().Play();
            StartCoroutine("MoveFogIntoView");
        }
      
        void Update()
        {
            if(fogInPosition && Time.time - fogMovementStartTime > fogMovementDuration)
            {
                StopCoroutine("MoveFogIntoView");
            }

            // While the fog is up, the ball is hidden once its screen x passes 60% of the width,
            // so its final approach to the hole is not visible.
            if(internalState == InternalState.Shot && fogEmitter.GetComponent<Renderer>().isVisible && fogInPosition)
            {
                if(GetComponent<Camera>().WorldToScreenPoint(ballObject.transform.position).x > Screen.width * 0.6f)
                {
                    ballObject.GetComponent<Renderer>().enabled = false;
                }
            }

            // After the travel time the ball is hidden and its animation stopped; the
            // ballAnimating check makes this run once per shot.
            if(internalState == InternalState.Shot && (Time.time - shotTimer > shotDuration) && ballAnimating)
            {
                ballAnimating = false;
                ballObject.GetComponent<Renderer>().enabled = false;
                StopCoroutine("AnimateShot");
            }
            
            // Moving to Blank first means the launcher counters and insightProgress are bumped on
            // a single frame.
            if(internalState == InternalState.Finish)
            {
                internalState = InternalState.Blank;

                Insight_Launcher.Insight_Launcher.currentAssessment++;
                Insight_Launcher.Insight_Launcher.allowLoad = true;

                insightProgress += 1;
            }
        }

        /// <summary>
        /// Prepares a trial: hides the fog during practice, picks a travel time, places and shows
        /// the ball 7.5% across at a random 30-85% height, and clears the tap and feedback flags.
        /// Resetting feedbackType matters because a leftover -1 from a missed tap would end the
        /// next shot at once in the Shot state.
        /// </summary>
        private void SetupShot() 
        {
            if(currentTrial < practiceTrials)
            {
                fogCamera.transform.position = fogEndPos;
                fogEmitter.GetComponent<Renderer>().enabled = false;
            }

            if(demoMode)
            {
                shotDuration = levelTimes[Random.Range(0,4)];
            }
            else
            {
                shotDuration = levelTimes[Random.Range(0,levelTimes.Length)];
            }

            SetObjectPosition(ref startPos, 0.075f, Random.Range(0.30f, 0.85f), -4f);

            ballPos                        = startPos;
            ballObject.transform.position = ballPos;
            ballObject.GetComponent<Renderer>().enabled = true;
            clicked                        = false;

            if(!demoMode)
            {
                ResetInstructionsScreen();
            }

            feedbackType                   = 0;
            feedbackShowing                = false;
        }

        /// <summary>
        /// Draws the overlays first, then advances internalState; most state changes happen here
        /// rather than in Update.
        /// </summary>
        public override void DoGUI()
        {
            if(Debug.isDebugBuild)
            {
                GUI.color = Color.white;
                // Debug builds get a Skip button that jumps straight to Finish, bypassing feedback
                // and results.
                if(GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = InternalState.Finish;
                }
            }

            GUI.skin = skin;

            //Draw feedback overlay
            if(feedbackShowing)
            {
                // The overlay shows for 0.5 s after a tap in a timing band; feedbackType is 0-3
                // whenever feedbackShowing is true, so the index stays in range.
                FillColor(new Rect(0,0,Screen.width,Screen.height),new Color(0,0,0,0.25f));

                GUI.color = Color.white;
                GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(0,0,Screen.width,Screen.height),feedback[feedbackType]);

                if(Time.time > feedbackTimer)
                {
                    feedbackShowing = false;
                }
            }

            // Except on the instruction and summary screens, an arrow is drawn just right of the
            // hole. Screen y is flipped because WorldToScreenPoint counts from the bottom while
            // GUI rectangles count from the top.
            if(!(internalState == InternalState.Summary || internalState == InternalState.Info))
            {
                Vector3 screenPos = GetComponent<Camera>().WorldToScreenPoint(holePos);
                DrawTexture(new Rect(screenPos.x + Screen.width * 0.05f , Screen.height - screenPos.y - Screen.height * 0.035f , Screen.width * 0.05f, Screen.width * 0.05f),guiArrow);
                
               

                if(debugEnabled)
                {
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
                    GUI.Label(new Rect(Screen.width * 0.01f,Screen.height * 0.05f, Screen.width * 0.25f,Screen.height * 0.05f), "Time Elapsed: "+(Time.time-fogMovementStartTime).ToString("F2"));
                }

                // Practice trials show two instruction texts and fogged trials one, each looked up
                // by id.
                if(currentTrial < practiceTrials)
                {
                    GUI.Box(new Rect(Screen.width * 0.2f,Screen.height * 0.0125f, Screen.width * 0.6f, Screen.height * 0.15f), string.Empty, "InsightBorder");
                    GUI.color = colorZingLightCyan;
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.Label(new Rect(Screen.width * 0.2f,Screen.height * 0.0125f, Screen.width * 0.6f, Screen.height * 0.2f), MCP.Text(3203));

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
                    GUI.Label(new Rect(Screen.width * 0.2f,Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), MCP.Text(3204));
                }
                else
                {
                    GUI.Box(new Rect(Screen.width * 0.2f,Screen.height * 0.0175f, Screen.width * 0.6f, Screen.height * 0.1f), string.Empty, "InsightBorder");
                    GUI.color = colorZingLightCyan;
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.Label(new Rect(Screen.width * 0.25f,Screen.height * 0.025f, Screen.width * 0.5f, Screen.height * 0.3f), MCP.Text(3205));
                } 

            }

            switch(internalState)
            {
            case InternalState.Initialize:
                DrawBackground();
                Initialize();
                internalState = InternalState.Setup;
                break;
            case InternalState.Setup:
                DrawBackground();
                SetupShot();

                // Trial 0 goes to the instructions, trial 3 brings in the fog and waits for it,
                // and every other trial goes straight to PreShot.
                if(currentTrial == 0)
                {
                    internalState = InternalState.Info;
                }
                else if(currentTrial == practiceTrials)
                {
                    MoveFog();
                    internalState = InternalState.WaitForFog;
                }
                else
                {
                    internalState = InternalState.PreShot;
                }
                break;
            case InternalState.Info:
                // When the instructions return true, the real test starts: a fresh shot is set up,
                // the demo cursor and highlight stop, any demo shot animation is stopped and demo
                // mode ends.
                if(DrawInstructionsScreen(currentTrial,null))
                {
                    internalState = InternalState.PreShot;
                    SetupShot();
                    StopCursor();
                    Stophighlight();
                    mainCamera.cullingMask  = ~LayerMask.NameToLayer("UI");
                    mainCamera.cullingMask  = ~LayerMask.NameToLayer("Default");
                    StopCoroutine("AnimateShot");
                    SetDemoMode(false);
                }
                else
                {
                    // Until then a demo loops. The fog moves in if currentInstructionScreen is 1,
                    // a cursor glides to the middle of demoRect, and when the cursor reaches
                    // Selecting a demo shot is launched.
                    if(!demoLaunched)
                    {
                        if(currentInstructionScreen == 1)
                        {
                            MoveFog();
                        }

                        demoLaunched = true;
                        StartCursorMovement(new Vector2(demoRect.x,demoRect.y), new Vector2(demoRect.x+(demoRect.width * 0.5f),demoRect.y+(demoRect.height*0.5f)), 1f);
                    }

                    if(demoCursorState == InsightBase.CursorState.Selecting && !demoLaunchedShot)
                    {
                        shotTimer = Time.time;    
                        demoLaunchedShot = true;
                        StartCoroutine("AnimateShot");
                    }

                    if(demoLaunchedShot)
                    {
                        float shotTime = Time.time-shotTimer;
                        float timeRemaining = shotDuration-shotTime;

                        int index = 0;

                        // Half a second before arrival the cursor makes a 0.1 s move toward the
                        // lower right of demoRect; demoEndShot keeps this to once per demo shot.
                        if((timeRemaining < 0.5f && !demoEndShot))
                        {
                            demoEndShot = true;
                            StartCursorMovement(new Vector2(demoRect.x,demoRect.y), new Vector2(demoRect.x+(demoRect.width*0.75f),demoRect.y+(demoRect.height*0.75f)), 0.1f);
                            index = UnityEngine.Random.Range(0,3);
                        }
                        else if(timeRemaining <= 0)
                        {
                            // After arrival a feedback word is drawn inside demoRect.
                            GUI.color = Color.white;
                            GUI.skin.label.fontSize = (int)(demoRect.width * 0.1f);
                            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                            GUI.Label(new Rect(demoRect.x,demoRect.y,demoRect.width,demoRect.height),feedback[index]);
                        }

                        // Five seconds after arrival the demo resets the scene and its flags, so
                        // it replays from the start.
                        if(timeRemaining < -5f)
                        {
                            Initialize();

                            demoLaunched = false;
                            demoLaunchedShot = false;
                            demoEndShot = false;
                        }
                    }
                }
                break;

            case InternalState.WaitForFog:
                // Outside demo mode this waits for MoveFogIntoView to finish; in demo mode it
                // returns to the instructions.
                if(fogInPosition && !demoMode)
                {
                    internalState = InternalState.PreShot;
                }
                else if(demoMode)
                {
                    internalState = InternalState.Info;
                }
                break;

            case InternalState.PreShot:
                // A tap anywhere on the screen launches the ball and starts timing from this
                // frame.
                if(GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty))
                {
                    PlaySound(click);
                    shotTimer = Time.time;   
                    feedbackShowing = false;
                    internalState = InternalState.Shot;
                    StartCoroutine("AnimateShot");
                }

                break;

            case InternalState.Shot:
                float shotElapsed = Time.time-shotTimer;
                float remaining = shotDuration-shotElapsed;

                // clicked blocks any tap after a banded one within a shot. remaining is arrival
                // time minus now, stored negated so a late tap is positive: with shotDuration 2
                // and a tap at 1.92 s, timeRemaining is -0.08.
                if(GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty) && !clicked)
                {
                    ShotData tempSD = new ShotData();
                    tempSD.shotDuration = string.Empty+shotDuration;
                    tempSD.timeRemaining = string.Empty+(-remaining);
                    feedbackType = 0;

                    // Taps are banded by absolute error: under 0.05 s is 0, under 0.1 is 1, under
                    // 0.2 is 2, under 0.3 is 3, and anything else is -1. The 0.08 s example gives
                    // 1, "Great!".
                    float rem = Mathf.Abs(remaining);
                    if(rem < 0.05f)
                    {
                        feedbackType = 0;
                    }
                    else if(rem < 0.1f)
                    {
                        feedbackType = 1;
                    }
                    else if(rem < 0.2f)
                    {
                        feedbackType = 2;
                    }
                    else if(rem < 0.3f)
                    {
                        feedbackType = 3;
                    }
                    else
                    {
                        feedbackType = -1;
                    }
                    // A tap counts as practice unless the fog is in place and on screen.
                    tempSD.practiceShot = !(fogInPosition && fogEmitter.GetComponent<Renderer>().isVisible);

                    // Each accepted tap is recorded, including ones outside all bands.
                    resultsData.clickInfo.Add(tempSD);

                    // A banded tap shows feedback and locks out further taps. A tap outside the
                    // bands only plays a sound, and its -1 ends the trial in the check below.
                    if(feedbackType >= 0)
                    {
                        feedbackShowing = true;
                        clicked = true;
                        PlaySound(positive);
                    }
                    else if(feedbackType == -1)
                    {
                        PlaySound(swish);
                    }

                    feedbackTimer = Time.time + 0.5f;
                }

                // && binds tighter than ||, so the trial ends in one of two ways. Either the
                // feedback is gone and the shot timed out untapped (over 10 s) or was tapped and
                // its travel time has passed, or the last tap missed every band.
                if(((shotElapsed > timeOut && !clicked) || (clicked && shotElapsed > shotDuration)) && !feedbackShowing  ||  feedbackType == -1)
                {
                    // Trials 0-12 run; after the 13th the counter resets and the test moves to the
                    // feedback question.
                    if(++currentTrial < totalTrials )
                    {
                        ballAnimating = false;
                        ballObject.GetComponent<Renderer>().enabled = false;
                        StopCoroutine("AnimateShot");
                        clicked = false;
                        internalState = InternalState.Setup;
                    }
                    else
                    {
                        currentTrial = 0;
                        internalState = InternalState.Feedback;
                    }
                }
                break;
            case InternalState.Feedback:
                // Without getFeedback the answer defaults to positive; otherwise a tick or cross
                // button records whether the test was understood.
                if(!getFeedback)
                {
                    feedbackPositive = true;
                    internalState = InternalState.Results;
                }
                else
                {
                    FillColor(new Rect(0,0,Screen.width,Screen.height), Color.black);
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.color = Color.white;
                    GUI.Label(new Rect(Screen.width * 0.2f,Screen.height * 0.1f,Screen.width * 0.6f,Screen.height * 0.2f),"Did you understand the test?");

                    if(GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                    {
                        feedbackPositive = true;
                        internalState = InternalState.Results;
                    }
                    if(GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                    {
                        feedbackPositive = false;
                        internalState = InternalState.Results;
                    }
                }
                break;
            case InternalState.Results:
                DrawBackground();

                // Results are written and sent once. The state then waits until the launcher stops
                // transmitting before showing the summary (debug) or finishing.
                if(!hasSentData)
                {
                    WriteResults();

                }
                else if(!Insight_Launcher.Insight_Launcher.isTransmitting)
                {
                    internalState = debugEnabled ? InternalState.Summary : InternalState.Finish;
                }
                break;
            case InternalState.Summary:
                DrawBackground();

                // In debug builds the summary stays up until a tap anywhere moves to Finish.
                if(debugEnabled)
                {
                    DrawSummary();
                    if(GUI.Button(new Rect(0,0,Screen.width,Screen.height),string.Empty))
                    {
                        internalState = InternalState.Finish;
                    }
                }
                else
                {
                    internalState = InternalState.Finish;
                }
                break;
            case InternalState.Finish:
                FillColor(new Rect(0,0,Screen.width,Screen.height), Color.black);
                break;
            case InternalState.Blank:
                FillColor(new Rect(0,0,Screen.width,Screen.height), Color.black);
                break;
            }
        }

        /// <summary>
        /// Fills the summary fields, serialises resultsData with LitJson and starts the launcher
        /// upload under the name TimingTest. avgTimeFromHole is the mean of the signed tap errors,
        /// so early and late taps offset each other. All three summaries stay "0.0" when no tap was
        /// made.
        /// </summary>
        private void WriteResults()
        {
            resultsData.avgTimeFromHole = "0.0";
            resultsData.standardDeviation = "0.0";
            resultsData.anxiety = "0.0";
          
            float total = 0;

            if(resultsData.clickInfo.Count > 0)
            {                
                foreach(ShotData data in resultsData.clickInfo)
                {
                    total += float.Parse(data.timeRemaining);
                }

                total /= resultsData.clickInfo.Count;
                resultsData.avgTimeFromHole = string.Empty+ total;

                float std = GetStandardDeviation(resultsData.clickInfo);
                resultsData.standardDeviation = std.ToString();

                // anxiety becomes "1.0" when taps average 0.1-0.2 s early with a spread under 0.2
                // s. For example, errors -0.15, -0.12 and -0.18 average -0.15 with a deviation
                // near 0.024, so it is set.
                if(total <= -0.1f && total >= -0.2f && std < 0.2f)
                {
                    resultsData.anxiety = "1.0";
                }
            }

            resultsData.feedbackPositive = feedbackPositive.ToString();

            insightData = JsonMapper.ToJson(resultsData);
            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "TimingTest","1.0"));
            hasSentData = true;
            Debug.Log(insightData);
        }

        /// <summary>
        /// Shows the sent JSON split at commas, one label per piece, inside a scroll view. height
        /// is Screen.width/50 with integer division (1920 gives 38) and serves as both the font
        /// size and the divisor for the row step, so a 1080-high screen gives rows about 28.4 px
        /// apart.
        /// </summary>
        private void DrawSummary()
        {
            float offset = 0;
            float offsetX = 0;
            float height = (int)(Screen.width/50);
            GUI.skin.label.fontSize = (int)height;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.white;
            string[] splitStrings = insightData.Split(new char[]{','});

            scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.75f), scrollPosition, new Rect(0, 0, Screen.width * 0.6f, (splitStrings.Length+2) * (Screen.height / height)));
            foreach(string s in splitStrings)
            {
                GUI.Label(new Rect(offsetX,(Screen.height * 0.05f)+offset,Screen.width * 0.75f,Screen.height/(height/2)),s);
                offset += Screen.height / height;
            }
            GUI.EndScrollView();

        }


        /// <summary>
        /// Computes the population standard deviation of the signed tap errors: the mean, then the
        /// mean squared distance from it, then the square root. It divides by the count, so it
        /// relies on WriteResults calling it only when at least one tap exists.
        /// </summary>
        private float GetStandardDeviation(List<ShotData> shotData)
        {
            float total = 0f;
            float standardDeviation = 0f;

            foreach(ShotData data in shotData)
            {
                total += float.Parse(data.timeRemaining);
            }

            total /= shotData.Count;

            foreach(ShotData data in shotData)
            {
                standardDeviation += Mathf.Pow(float.Parse(data.timeRemaining) - total, 2);
            }

            standardDeviation /= shotData.Count;

            return Mathf.Sqrt(standardDeviation);
        }
    }
}
