/*
 * Runs a timed golf-shot test as a state machine. DoGUI advances internalState from Initialize
 * through Setup, Info (an animated instruction demo), WaitForFog, PreShot and Shot, then on to
 * Feedback, Results, Summary and Finish. Update, in parallel, hides the ball, ends its animation
 * and makes the final hand-off to the launcher. Each trial picks a random ball start and a random
 * flight time from levelTimes; AnimateShot lerps the ball toward the hole, and the player clicks
 * to mark when it arrives. Trials below practiceTrials run without fog, and at the trial equal to
 * practiceTrials the fog slides in and can hide the ball. Each click becomes a ShotData in
 * resultsData, and after totalTrials WriteResults summarises the timing errors, serialises them to
 * JSON and sends them through the launcher.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Insight;

namespace Insight_Timing_Jr
{

    /// <summary>
    /// One recorded click. It holds the flight time and the signed time remaining, both as text,
    /// plus a flag that is set when the fog was not both settled and rendered on screen.
    /// </summary>
    public class ShotData
    {
        public string shotDuration;
        /// <summary>
        /// Click time minus flight time, as text: negative means the click came before the ball
        /// reached the hole, positive after. For example, a 2.0 s flight clicked at 1.85 s stores
        /// -0.15.
        /// </summary>
        public string timeRemaining;
        public bool practiceShot;
    }

    /// <summary>
    /// Payload that WriteResults serialises to JSON; its numeric summaries are stored as strings.
    /// </summary>
    public class ResultsData
    {
        /// <summary>
        /// Filled only by clicks made during the Shot state, so trials that time out without a
        /// click add no entry and the count can be below totalTrials.
        /// </summary>
        public List<ShotData> clickInfo = new List<ShotData>();
        public string avgTimeFromHole;
        public string standardDeviation;
        /// <summary>
        /// Set to "1.0" only when the mean timing error lies between -0.2 and -0.1 seconds (early
        /// on average) and the standard deviation is below 0.2; otherwise it stays "0.0".
        /// </summary>
        public string anxiety;
        public string feedbackPositive;
    }

    public class Insight_Timing_Jr : InsightBaseJr
    {

        /// <summary>
        /// States of the DoGUI state machine. Update moves from Finish to Blank right after the
        /// hand-off, so the finish steps run once.
        /// </summary>
        private enum InternalState
        {
            Setup,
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

        //-------------------
        // GUI variables
        //-------------------
        private InternalState internalState = InternalState.Initialize;

        //--------------------
        // Variables
        //--------------------
        private float shotDuration = 1.0f;
        /// <summary>
        /// Time.time at which the current shot or demo shot started; every elapsed-time check
        /// subtracts this.
        /// </summary>
        private float shotTimer = 0.0f;
        /// <summary>
        /// Seconds after launch at which a shot with no click ends anyway.
        /// </summary>
        private float timeOut = 10.0f;
        /// <summary>
        /// Trials with an index below this run without fog and show the practice heading.
        /// </summary>
        private int practiceTrials = 3;
        /// <summary>
        /// Total trial count, practice included; with 3 practice trials, 10 fogged trials follow
        /// (indices 3 to 12).
        /// </summary>
        private int totalTrials = 13;
        private int currentTrial = 0;
        /// <summary>
        /// Candidate flight times in seconds. SetupShot picks any entry, or in demo mode only the
        /// first four (6 to 3 s).
        /// </summary>
        private float[] levelTimes = new float[] { 6.0f, 5.0f, 4.0f, 3.0f, 2.5f, 2.0f, 1.5f, 1.0f, 0.75f, 0.5f };
        private Vector3 ballPos = Vector3.zero;
        private Vector3 holePos = Vector3.zero;
        private Vector3 startPos = Vector3.zero;
        private GameObject ballObject;
        private GameObject holeObject;
        private GameObject fogCamera;
        private GameObject wallObject;
        private GameObject fogEmitter;
        private GameObject monsterObject;
        private GameObject monsterEyelid;
        private GolfClubSwing clubSwingScript;
        private Vector3 fogStartPos = Vector3.zero;
        private Vector3 fogEndPos = Vector3.zero;
        private float fogMovementStartTime = 0;
        private float fogMovementDuration = 4.0f;
        /// <summary>
        /// Starts true, so Update's stop check and the fog visibility tests treat the fog as
        /// settled until MoveFog clears it.
        /// </summary>
        private bool fogInPosition = true;
        private ResultsData resultsData;
        private string insightData;
        /// <summary>
        /// Set on the first click of a shot so later clicks in the same shot are ignored; SetupShot
        /// clears it.
        /// </summary>
        private bool clicked = false;
        private bool ballAnimating = false;
        /// <summary>
        /// Indexed by feedbackType, from 0 (smallest timing error) to 3.
        /// </summary>
        private string[] feedback = new string[] { "Perfect!", "Great!", "Good", "Well Done" };
        /// <summary>
        /// Time.time until which the feedback banner stays up, set to 0.75 s after a click.
        /// </summary>
        private float feedbackTimer;
        private bool feedbackShowing = false;
        private int feedbackType = 0;
        /// <summary>
        /// Stages of the instruction demo: cursor started, demo shot launched, and closing cursor
        /// move issued. All three are cleared when the demo loops.
        /// </summary>
        private bool demoLaunched = false;
        private bool demoLaunchedShot = false;
        private bool demoEndShot = false;
        private Material eyelid1, eyelid2;
        private Texture weatherIcon;
        private bool feedbackPositive = true;

        AudioClip golfBallHit;
        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;

        /// <summary>
        /// Blink phase advanced by HandleBlinks: 0 hides the eyelid, 1 shows eyelid1, 2 shows
        /// eyelid2.
        /// </summary>
        private int eyesState = 0;
        private float blinkTimer = 0;
        /// <summary>
        /// Counts demo shots launched; the fog is brought in on every demo loop after the first.
        /// </summary>
        private int playFogDemo = 0;
        private bool stopBlink = false;

        private Vector3 scrollPosition = Vector3.zero;

        public bool debugEnabled = true;

        /// <summary>
        /// Caches the scene objects and loaded assets, resets the state to Initialize, starts the
        /// blink coroutine and fades in from black.
        /// </summary>
        void Start()
        {
            // Get base class variables
            Init();
            // Overwrites the public field, so the summary screen after Results appears only in
            // debug builds.
            debugEnabled = Debug.isDebugBuild;

            ballObject = GetObjectReference("BallBillboard");
            Rotate rotScript = ballObject.GetComponent("Rotate") as Rotate;
            if (rotScript != null) rotScript.SetSpeed(100.0f);
            holeObject = GetObjectReference("HoleBillboard");
            fogCamera = GetObjectReference("FogCamera");
            fogEmitter = GetObjectReference("FogEmitter");
            wallObject = GetObjectReference("VerticalWallBillboard");
            monsterObject = GetObjectReference("MonsterBillboard");
            // Found directly rather than through GetObjectReference, so a missing eyelid is not
            // logged. The eyelid starts hidden until the blink cycle shows it.
            monsterEyelid = GameObject.Find("Eyelid");
            if (monsterEyelid != null) monsterEyelid.GetComponent<Renderer>().enabled = false;
            if (monsterObject != null) clubSwingScript = monsterObject.GetComponentInChildren<GolfClubSwing>();
            stopBlink = false;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            golfBallHit = Resources.Load("Insight_Assets/Audio/GolfClubHit2") as AudioClip;
            eyelid1 = Resources.Load("Insight_Assets/Materials/MonsterEyelid1") as Material;
            eyelid2 = Resources.Load("Insight_Assets/Materials/MonsterEyelid2") as Material;
            weatherIcon = Resources.Load("JrAssets/weather_icon") as Texture;
            internalState = InternalState.Initialize;
            hasSentData = false;

            // Blinking continues until stopBlink is set, which happens once the last trial ends.
            if (!stopBlink) StartCoroutine(HandleBlinks());
            else StopCoroutine(HandleBlinks());

            StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);
        }

        /// <summary>
        /// Resets the layout and the results. It places the hole at a random height near the right
        /// edge, derives the fog and wall positions from the hole, and starts a fresh ResultsData
        /// with the trial index at zero. Runs at startup and again each time the instruction demo
        /// loops.
        /// </summary>
        void Initialize()
        {
            internalState = InternalState.Setup;
            // Set hole position
            SetObjectPosition(ref holePos, 0.9f, UnityEngine.Random.Range(0.2f, 0.5f), -3.0f);
            // Viewport x 0.9 puts the hole at 90% of the screen width, with its height random
            // between 20% and 50% of the screen.
            holeObject.transform.position = holePos;

            // Fog positions
            fogStartPos.Set(12.0f, holePos.y, -5.0f);
            // The fog travels from x 12 to x 2.5 at the hole's height, at depth -5.
            fogEndPos.Set(2.5f, holePos.y, -5.0f);

            // Position the wall next to the hole
            Vector3 tmpPos = wallObject.transform.position;
            // Keeps the wall a fixed 0.225 units to the right of the hole.
            tmpPos.x = holePos.x + 0.225f;
            wallObject.transform.position = tmpPos;

            // Ball postion
            ballObject.transform.position = ballPos;

            // Create results data
            resultsData = new ResultsData();
            insightData = string.Empty;
            resultsData.clickInfo.Clear();
            currentTrial = 0;
        }

        /// <summary>
        /// Looks up a scene object by name and logs when it is missing; the caller still receives
        /// null in that case.
        /// </summary>
        GameObject GetObjectReference(string name)
        {
            GameObject tmp = GameObject.Find(name);
            if (!tmp) Debug.Log(name + " object not found!");
            return tmp;
        }

        /// <summary>
        /// Converts viewport coordinates (0 to 1 across the main camera's view) to world space at
        /// zero distance from the camera, then replaces z with the given depth. For example, x 0.9
        /// lands at 90% of the screen width.
        /// </summary>
        void SetObjectPosition(ref Vector3 pos, float x, float y, float z)
        {
            Vector3 tmpPos = new Vector3(x, y, 0);
            tmpPos = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().ViewportToWorldPoint(tmpPos);
            tmpPos.z = z;
            pos = tmpPos;
        }

        /// <summary>
        /// Steps the eyelid each time blinkTimer passes. State 0 hides it for a random 0.3 to 8 s,
        /// state 1 shows eyelid1 for 0.025 s, state 2 shows eyelid2 for 0.2 s, and then the cycle
        /// returns to 0. It yields first, so stopBlink and the timer are checked once per frame.
        /// </summary>
        IEnumerator HandleBlinks()
        {
            while (!stopBlink)
            {
                yield return null;
                if (Time.time > blinkTimer)
                {
                    if (++eyesState >= 3) eyesState = 0;
                    if (eyesState == 0)
                    {
                        blinkTimer = Time.time + UnityEngine.Random.Range(0.3f, 8.0f);
                        monsterEyelid.GetComponent<Renderer>().enabled = false;
                    }
                    else if (eyesState == 1)
                    {
                        blinkTimer = Time.time + 0.025f;
                        monsterEyelid.transform.localPosition = new Vector3(0.0f, 0.4f, 0.0f);
                        monsterEyelid.transform.localScale = new Vector3(0.5f, 0.3f, 1.0f);
                        monsterEyelid.GetComponent<Renderer>().material = eyelid1;
                        monsterEyelid.GetComponent<Renderer>().enabled = true;
                    }
                    else if (eyesState == 2)
                    {
                        blinkTimer = Time.time + 0.2f;
                        monsterEyelid.transform.localPosition = new Vector3(0.0f, 0.25f, 0.0f);
                        monsterEyelid.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                        monsterEyelid.GetComponent<Renderer>().material = eyelid2;
                        monsterEyelid.GetComponent<Renderer>().enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the ball linearly from startPos to holePos over shotDuration, counted from
        /// shotTimer; for example, 0.5 s into a 2 s shot the ball is a quarter of the way along. It
        /// sets ballAnimating but does not clear it; Update does that once the duration has passed.
        /// </summary>
        IEnumerator AnimateShot()
        {
            ballAnimating = true;
            while ((Time.time - shotTimer) < shotDuration)
            {
                ballObject.transform.position = Vector3.Lerp(startPos, holePos, (Time.time - shotTimer) / shotDuration);
                yield return null;
            }
        }

        /// <summary>
        /// Lerps the fog emitter from fogStartPos to fogEndPos over fogMovementDuration (4 s). It
        /// then marks the fog settled and, outside demo mode, moves straight to PreShot.
        /// </summary>
        IEnumerator MoveFogIntoView()
        {
            while ((Time.time - fogMovementStartTime) < fogMovementDuration)
            {
                fogEmitter.transform.position = Vector3.Lerp(fogStartPos, fogEndPos, (Time.time - fogMovementStartTime) / fogMovementDuration);
                yield return null;
            }
            fogInPosition = true;
            if (!demoMode) internalState = InternalState.PreShot;
        }

        /// <summary>
        /// Begins the fog's entrance. It clears fogInPosition, shows and plays the emitter, stamps
        /// the start time and starts MoveFogIntoView by name, so that Update can stop it by name.
        /// </summary>
        void MoveFog()
        {
            fogInPosition = false;
            fogCamera.transform.position = fogStartPos;
            fogEmitter.GetComponent<Renderer>().enabled = true;
            fogMovementStartTime = Time.time;
            fogEmitter.GetComponent<ParticleSystem>().Play();
            StartCoroutine("MoveFogIntoView");
        }

        /// <summary>
        /// Runs every frame alongside DoGUI. It hides the ball in fog, ends the ball animation when
        /// its time is up, and performs the one-time hand-off to the launcher once Finish is
        /// reached.
        /// </summary>
        void Update()
        {
            // Editor debug Keys
            if (Input.GetKeyDown(KeyCode.S) && Debug.isDebugBuild && clubSwingScript != null)
            {
                // Debug builds only: pressing S triggers a club swing by hand.
                clubSwingScript.StartSwing();
            }

            if (fogInPosition && (Time.time - fogMovementStartTime) > fogMovementDuration)
            {
                // The fog has settled and its 4 s move is over, so the coroutine started by
                // MoveFog is stopped by name.
                StopCoroutine("MoveFogIntoView");
            }

            // Check ball visibility due to thick fog blocking view of the ball (we still track ball position)
            if (internalState == InternalState.Shot && fogEmitter.GetComponent<Renderer>().isVisible && fogInPosition)
            {
                // While the fog is settled and on screen, the ball is hidden once it passes 60% of
                // the screen width; its position keeps updating along the path.
                if (GetComponent<Camera>().WorldToScreenPoint(ballObject.transform.position).x > Screen.width * 0.6f)
                {
                    ballObject.GetComponent<Renderer>().enabled = false;
                }
            }

            // Stop animation when it reaches the hole
            if (internalState == InternalState.Shot && (Time.time - shotTimer) > shotDuration && ballAnimating)
            {
                // Once the flight time has passed, when the ball would be at the hole, it is
                // hidden and ballAnimating is cleared so this block runs once per shot.
                ballAnimating = false;
                ballObject.GetComponent<Renderer>().enabled = false;
                StopCoroutine("AnimateShot");
            }

            if (internalState == InternalState.Finish)
            {
                stopBlink = true;
                // Switching to Blank at once makes this block run only once, so the launcher index
                // and insightProgress each advance once and the fade-out starts once.
                internalState = InternalState.Blank;
                Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                insightProgress++;
                StartScreenFade(Color.black, 1.0f, 0.0f, 1.0f);
            }
        }

        /// <summary>
        /// Prepares one trial. It hides the fog during practice, picks a random flight time, places
        /// the ball at a random start near the left edge with the monster 2 units above it, and
        /// re-enables the ball and the click.
        /// </summary>
        void SetupShot()
        {
            Debug.Log("Setup shot!");
            // Set the fog position and hide it
            if (currentTrial < practiceTrials)
            {
                fogCamera.transform.position = fogEndPos;
                fogEmitter.GetComponent<Renderer>().enabled = false;
            }

            // Set the shot duration
            if (demoMode)
                shotDuration = levelTimes[UnityEngine.Random.Range(0, 4)];
            else
                shotDuration = levelTimes[UnityEngine.Random.Range(0, levelTimes.Length)];
            // Set a random start position
            Debug.Log("Setting random start position");
            // Real trials start the ball at 8.5 to 10% of the screen width and the demo at a fixed
            // 15%; the height is random between 25% and 66% in both.
            if (!demoMode)
                SetObjectPosition(ref startPos, UnityEngine.Random.Range(0.085f, 0.1f), UnityEngine.Random.Range(0.25f, 0.66f), -4.0f);
            else
                SetObjectPosition(ref startPos, 0.15f, UnityEngine.Random.Range(0.25f, 0.66f), -4.0f);
            ballPos = startPos;
            ballObject.transform.position = ballPos;
            monsterObject.transform.position = ballPos + new Vector3(0.0f, 2.0f, 0.0f);
            ballObject.GetComponent<Renderer>().enabled = true;
            clicked = false;
            if (!demoMode) ResetInstructionsScreen();
        }

        /// <summary>
        /// Draws the overlays and advances the state machine by one step per call. The full-screen
        /// buttons in PreShot, Shot and Summary take any click on the screen.
        /// </summary>
        public override void DoGUI()
        {
            // DEBUG SKIP
            if (Debug.isDebugBuild && GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
            {
                // Jumps straight to Finish, and Update then performs the usual hand-off.
                internalState = InternalState.Finish;
            }

            GUI.skin = skin;

            if (feedbackShowing)
            {
                // Block the rest of the UI with solid color
                FillColor(new Rect(0.0f, 0.0f, Screen.width, Screen.height), new Color(0.0f, 0.0f, 0.0f, 0.25f));
                // Draw feedback text
                DrawDropShadowText(visibleDisplayRect, feedback[feedbackType], "InsightTitleLabel", Color.white);
                // The banner hides itself on the first call after feedbackTimer passes.
                if (Time.time > feedbackTimer) feedbackShowing = false;
            }

            if (internalState != InternalState.Summary && internalState != InternalState.Info && internalState != InternalState.Blank)
            {
                GUIStyle labelStyle = GUI.skin.GetStyle("InsightTitleLabel");
                // The shared style's font size and alignment are saved here and restored after
                // drawing, so the headings do not change how other screens draw.
                int tmpInt = labelStyle.fontSize;
                TextAnchor tmpAnch = labelStyle.alignment;
                // Practice trials show a large heading plus a smaller line; later trials show a
                // single smaller line.
                if (currentTrial < practiceTrials)
                {
                    GUI.color = Color.black;
                    labelStyle.fontSize = (int)(Screen.width * 0.03f);
                    labelStyle.alignment = TextAnchor.UpperCenter;
                    GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.0125f, Screen.width * 0.6f, Screen.height * 0.2f), MCP.Text(4708), "InsightTitleLabel");
                    labelStyle.fontSize = (int)(Screen.width * 0.015f);
                    GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.075f, Screen.width * 0.6f, Screen.height * 0.2f), MCP.Text(4709), "InsightTitleLabel");
                }
                else
                {
                    GUI.color = Color.black;
                    labelStyle.fontSize = (int)(Screen.width * 0.015f);
                    labelStyle.alignment = TextAnchor.UpperCenter;
                    GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.025f, Screen.width * 0.5f, Screen.height * 0.3f), MCP.Text(4715), "InsightTitleLabel");
                }
                labelStyle.fontSize = tmpInt;
                labelStyle.alignment = tmpAnch;
            }

            switch (internalState)
            {
                case InternalState.Initialize:
                    Initialize();
                    internalState = InternalState.Setup;
                    break;
                case InternalState.Setup:
                    // SetupShot runs on every visit to Setup. Trial 0 then shows the instructions,
                    // the first fogged trial waits for the fog, and every other trial goes
                    // straight to PreShot.
                    SetupShot();
                    // Show the info panel
                    if (currentTrial == 0)
                    {
                        internalState = InternalState.Info;
                    }
                    // Load in the fog panel
                    else if (currentTrial == practiceTrials)
                    {
                        MoveFog();
                        internalState = InternalState.WaitForFog;
                    }
                    else internalState = InternalState.PreShot;
                    break;

                case InternalState.Info:
                    // The demo plays only while the last instruction screen of
                    // insights[currentTrial] is showing.
                    if (currentInstructionScreen == insights[currentTrial].instructionScreen.Count - 1)
                    {
                        if (!demoLaunched)
                        {
                            if (playFogDemo >= 1) MoveFog();
                            demoLaunched = true;
                            // The cursor glides to the centre of demoRect over 1 s, and the demo
                            // shot fires when the cursor reaches Selecting.
                            StartCursorMovement(new Vector2(demoRect.x, demoRect.y), new Vector2(demoRect.x + demoRect.width * 0.5f, demoRect.y + demoRect.height * 0.5f), 1.0f);
                        }

                        if (demoCursorState == CursorState.Selecting && !demoLaunchedShot)
                        {
                            // Fires a single demo shot per loop, using whatever shotDuration
                            // SetupShot picked in demo mode.
                            shotTimer = Time.time;
                            demoLaunchedShot = true;
                            StartCoroutine("AnimateShot");
                            playFogDemo++;
                        }

                        if (demoLaunchedShot)
                        {
                            float timeElapsed = Time.time - shotTimer;
                            float tmpTimer = shotDuration - timeElapsed;
                            int index = 0;

                            // With less than 0.5 s left, the cursor makes a quick 0.1 s move
                            // toward the three-quarter point of demoRect.
                            if (tmpTimer < 0.5f && !demoEndShot)
                            {
                                demoEndShot = true;
                                StartCursorMovement(new Vector2(demoRect.x, demoRect.y), new Vector2(demoRect.x + demoRect.width * 0.75f, demoRect.y + demoRect.height * 0.75f), 0.1f);
                                index = UnityEngine.Random.Range(0, 3);
                            }
                            else if (tmpTimer <= 0.0f)
                            {
                                // Once the demo ball's time has run out, a feedback word is drawn
                                // in demoRect.
                                GUI.color = Color.black;
                                GUI.skin.label.fontSize = (int)(demoRect.width * 0.1f);
                                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                                GUI.Label(new Rect(demoRect.x, demoRect.y, demoRect.width, demoRect.height), feedback[index]);
                            }

                            if (tmpTimer < -5.0f)
                            {
                                // Five seconds after the demo ball's time ran out, the layout is
                                // reset and the demo flags are cleared, so the demo replays, this
                                // time with fog.
                                Initialize();
                                demoLaunched = false;
                                demoLaunchedShot = false;
                                demoEndShot = false;
                            }
                        }
                    }
                    if (DrawInstructionsScreen(currentTrial))
                    {
                        // Leaving the instructions starts the real trials: demo mode is turned
                        // off, a fresh shot is set up, and the cursor, its selections and the
                        // highlight are cleared.
                        internalState = InternalState.PreShot;
                        mainCamera.cullingMask = ~LayerMask.NameToLayer("UI");
                        mainCamera.cullingMask = ~LayerMask.NameToLayer("Default");
                        StopCoroutine("AnimateShot");
                        SetDemoMode(false);
                        SetupShot();
                        cursorSelections.Clear();
                        StopCursor();
                        Stophighlight();

                        // These run after SetupShot, so the first real shot uses this 1.0 s flight
                        // time instead of the one SetupShot drew.
                        shotDuration = 1.0f;
                        shotTimer = 0.0f;
                        timeOut = 10.0f;
                    }
                    break;

                case InternalState.WaitForFog:
                    // Shows the weather panel on each call until the fog is settled; in demo mode
                    // the state returns to Info at once.
                    GUI.color = Color.white;
                    DrawGUISolidPanel(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.2f, visibleDisplayRect.y + visibleDisplayRect.height * 0.6375f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.35f));
                    GUI.DrawTexture(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.475f, visibleDisplayRect.y + visibleDisplayRect.height * 0.65f, visibleDisplayRect.height * 0.125f, visibleDisplayRect.height * 0.125f), weatherIcon);
                    DrawDropShadowText(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.25f, visibleDisplayRect.y + visibleDisplayRect.height * 0.7375f, visibleDisplayRect.width * 0.5f, visibleDisplayRect.height * 0.25f), "Bad weather forecast - Cloudy", "InsightTitleLabel", Color.white);
                    if (fogInPosition && !demoMode)
                    {
                        internalState = InternalState.PreShot;
                    }
                    else if (demoMode)
                    {
                        internalState = InternalState.Info;
                    }
                    break;

                case InternalState.PreShot:
                    if (GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height), string.Empty))
                    {
                        // A click starts the club swing and clears any leftover feedback banner;
                        // the state does not change here.
                        clubSwingScript.StartSwing();
                        feedbackShowing = false;
                    }
                    break;

                case InternalState.Shot:
                    float timer = Time.time - shotTimer;
                    // Positive before the ball reaches the hole, negative after it.
                    float timeFromHole = shotDuration - timer;

                    if (GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height), string.Empty) && !clicked)
                    {
                        ShotData tmpData = new ShotData();
                        tmpData.shotDuration = string.Empty + shotDuration;
                        tmpData.timeRemaining = string.Empty + (-timeFromHole);

                        feedbackType = 0;
                        float timeNoSign = Mathf.Abs(timeFromHole);
                        // Bands on the absolute error: under 0.05 s gives type 0, under 0.1 s type
                        // 1, under 0.2 s type 2, and anything else type 3. For example, clicking
                        // 0.15 s early gives type 2.
                        if (timeNoSign < 0.05f) feedbackType = 0;
                        else if (timeNoSign < 0.1f) feedbackType = 1;
                        else if (timeNoSign < 0.2f) feedbackType = 2;
                        else feedbackType = 3;

                        tmpData.practiceShot = !(fogInPosition && fogEmitter.GetComponent<Renderer>().isVisible);
                        resultsData.clickInfo.Add(tmpData);

                        clicked = true;
                        PlaySound(click, 1.0f);
                        feedbackShowing = true;
                        feedbackTimer = Time.time + 0.75f;
                    }

                    // End shot after miss timeout or duration
                    if (((timer > timeOut) && !clicked) || (clicked && timer > shotDuration))
                    {
                        // The trial ends 10 s after launch if there was no click, or after the
                        // flight time if there was, but only once the banner has gone. For
                        // example, a click at 1.9 s on a 2 s shot lets the trial end at 2.65 s,
                        // when the banner hides.
                        if (!feedbackShowing)
                        {
                            // After the last of totalTrials, the trial index resets and blinking
                            // stops before the feedback screen.
                            if (++currentTrial >= totalTrials)
                            {
                                currentTrial = 0;
                                stopBlink = true;
                                internalState = InternalState.Feedback;
                            }
                            else internalState = InternalState.Setup;
                        }
                    }
                    break;

                // Have user provide feedback on how easy/hard the assessment was
                case InternalState.Feedback:
                    stopBlink = true;
                    // Without getFeedback the survey is skipped and the feedback counts as
                    // positive.
                    if (!getFeedback)
                    {
                        feedbackPositive = true;
                        internalState = InternalState.Results;
                    }
                    else
                    {
                        // Ask survey question
                        FillColor(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Color.black);
                        GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");

                        // Feedback button
                        if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                        {
                            feedbackPositive = true;
                            internalState = InternalState.Results;
                        }
                        // Feedback button                
                        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            internalState = InternalState.Results;
                        }
                    }

                    break;

                case InternalState.Results:
                    // The first visit writes and sends the results. Later visits wait until the
                    // launcher has stopped transmitting and no sound is playing, then hide the fog
                    // and monster and move to Summary in debug builds or to Finish otherwise.
                    if (!hasSentData) WriteResults();
                    else
                    {
                        if (!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying())
                        {
                            internalState = debugEnabled ? InternalState.Summary : InternalState.Finish;
                            fogEmitter.GetComponent<Renderer>().enabled = false;
                            StopCoroutine(HandleBlinks());
                            monsterObject.GetComponent<Renderer>().enabled = false;
                            monsterEyelid.GetComponent<Renderer>().enabled = false;
                            StopCoroutine(HandleBlinks());
                            Renderer[] rends = monsterObject.GetComponentsInChildren<Renderer>();
                            foreach (Renderer rend in rends) rend.enabled = false;
                        }
                    }
                    break;

                case InternalState.Summary:
                    // Shows the results JSON split at commas until the screen is clicked; when
                    // debugEnabled is false the state goes straight to Finish.
                    if (debugEnabled)
                    {
                        DrawSummary();

                        if (GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height), string.Empty))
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
                case InternalState.Blank:
                    // Keeps the screen black once any fade has finished.
                    if (!fadingScreen)
                        FillColor(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Color.black);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Computes the mean of timeRemaining over the recorded clicks, its standard deviation and
        /// the anxiety flag, leaving all three at "0.0" when there are no clicks. It then
        /// serialises resultsData with LitJson, starts the send coroutine and sets hasSentData, so
        /// Results calls it only once.
        /// </summary>
        void WriteResults()
        {
            // Setup defaults
            resultsData.avgTimeFromHole = "0.0";
            resultsData.standardDeviation = "0.0";
            resultsData.anxiety = "0.0";

            // Get average
            float avgValue = 0.0f;
            if (resultsData.clickInfo.Count > 0)
            {
                foreach (ShotData data in resultsData.clickInfo)
                {
                    avgValue += float.Parse(data.timeRemaining);
                }
                // For example, errors of -0.15, -0.12 and -0.18 give a mean of -0.15.
                avgValue = avgValue / (float)resultsData.clickInfo.Count;
                resultsData.avgTimeFromHole = string.Empty + avgValue;

                // Get standard deviation
                float standardDeviation = GetStandardDeviation(resultsData.clickInfo);
                resultsData.standardDeviation = standardDeviation.ToString();

                // Get anxiety 'readings'
                if (avgValue <= -0.1f && avgValue >= -0.2f && standardDeviation < 0.2f) resultsData.anxiety = "1.0";
            }

            resultsData.feedbackPositive = feedbackPositive.ToString();

            // Return results
            insightData = LitJson.JsonMapper.ToJson(resultsData);

            // Send final data
            StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "TimingTestJr", "1.0"));
            hasSentData = true;
            Debug.Log(insightData);
        }

        /// <summary>
        /// Draws each comma-separated fragment of insightData on its own row inside a scroll view.
        /// The font is a fiftieth of the screen width and the row step is Screen.height divided by
        /// that size; at 1920x1080 the font is 38 and rows are about 28 px apart.
        /// </summary>
        void DrawSummary()
        {
            // Variables
            float spacingY = 0.0f;
            float spacingX = 0.0f;
            float fontSize = (int)(Screen.width / 50.0f);

            // Setup font style
            GUI.skin.label.fontSize = (int)fontSize;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.black;

            String[] lines = insightData.Split(','); // Split insightData into lines

            // Begin Scrollview
            scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.75f),
                                                 scrollPosition, new Rect(0.0f, 0.0f, Screen.width * 0.6f, (lines.Length + 2) * (Screen.height / fontSize)));

            foreach (String line in lines)
            {
                // Draw text
                GUI.Label(new Rect(spacingX, Screen.height * 0.05f + spacingY, Screen.width * 0.75f, Screen.height / (fontSize / 2.0f)), line);
                spacingY += Screen.height / (fontSize);
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Population standard deviation (dividing by Count, not Count - 1) of the parsed
        /// timeRemaining values; for example, -0.1 and -0.3 give a mean of -0.2 and a deviation of
        /// 0.1. An empty list would divide by zero and yield NaN, so WriteResults calls it only
        /// when Count is above zero.
        /// </summary>
        float GetStandardDeviation(List<ShotData> shotData)
        {
            float avgValue = 0.0f;
            float standardDeviation = 0.0f;

            foreach (ShotData data in shotData)
            {
                avgValue += float.Parse(data.timeRemaining);
            }
            avgValue = avgValue / (float)shotData.Count;
            foreach (ShotData data in shotData)
            {
                standardDeviation += Mathf.Pow(float.Parse(data.timeRemaining) - avgValue, 2);
            }
            standardDeviation = standardDeviation / (float)shotData.Count;

            return Mathf.Sqrt(standardDeviation);
        }

        /// <summary>
        /// Begins a shot. It enters Shot and stamps shotTimer, the reference for both the Shot
        /// state's timing and AnimateShot, then starts the ball moving and plays the hit sound.
        /// </summary>
        public void StartShot()
        {
            internalState = InternalState.Shot;
            shotTimer = Time.time;
            StartCoroutine("AnimateShot");
            PlaySound(golfBallHit, UnityEngine.Random.Range(0.98f, 1.1f));
        }
    }
}
