/*
 * Runs a two-stage visual memory test in Unity's immediate-mode GUI. Twenty symbols, each with two
 * versions, are shuffled into slots, and each stage shows five of them one at a time. The player
 * is then asked, in reverse order, which version of each symbol was shown. Update drives the
 * show/hide timing, the 10-second answer timeout and the final hand-off to the launcher, while
 * DoGUI draws the current state and moves the state machine through setup, an instructions screen
 * with an animated demo, showing, recognition, optional feedback and results. Both methods share
 * internalState, currentPattern, currentStage and the timer fields, so a change to how one state
 * moves these counters must match the other. WriteResults turns the recorded clicks into averages
 * and an impulsivity score, serializes them to JSON and sends them once through the launcher.
 */
using UnityEngine;
using Insight_Launcher_Jr;
using System.Collections.Generic;
using LitJson;

namespace Insight_PatternTest_Jr
{
    public class PatternsTest_Jr : InsightBaseJr
    {
        /// <summary>
        /// States in the order a run takes them: Setup, Info, ShowPatterns and Recognition for each
        /// stage, then Feedback, Results, Summary in debug builds, Finish, and Blank as the idle
        /// end state.
        /// </summary>
        public enum InternalState {Setup, Info, ShowPatterns, Recognition, Feedback, Results, Summary, Finish, Blank}

        public InternalState internalState = InternalState.Setup;
        /// <summary>
        /// Only 0 or 1 are used while testing; reaching 2 ends the test and resets it to 0.
        /// </summary>
        public int currentStage = 0; // difficulty level
        /// <summary>
        /// Absolute Time.time deadline at which Update flips between showing the current symbol and
        /// the gap after it.
        /// </summary>
        private float showTimer; // when to show the 2nd symbol
        /// <summary>
        /// Start time of the current answer window; the reaction time, the 10 s timeout and the
        /// stage timer bar are all measured from it.
        /// </summary>
        private float answerClickTimer; // timestamps answer clicks
        public ResultsData outputData;
        private string insightData = string.Empty;
        /// <summary>
        /// Indexed as [symbol, version], each of the 20 symbols with versions 0 and 1.
        /// </summary>
        private Texture[,] symbolTextures; // all 20 symbols in 2 states (2 textures each)
        /// <summary>
        /// Indexed by slot, the version shown for that slot; because DrawSymbolPair puts version 0
        /// left and version 1 right, it is also the index of the correct answer square.
        /// </summary>
        private	int[] visualPattern; // each symbol has 2 states (0 or 1)
        /// <summary>
        /// Permutation of 0..19 mapping a slot to a symbol; slots 0-4 are tested in stage 0, 5-9 in
        /// stage 1, and 10-14 and 15-19 are used only by the demos.
        /// </summary>
        private int[] symbolOrder; // which order will symbols be shown in
        [SerializeField]
        public int currentPattern = 0; // current set of symbols to show/recognize
        public bool waiting = false; // waiting for the 2nd pattern in a set to show
        /// <summary>
        /// The two answer squares, left for version 0 and right for version 1, in GUI coordinates.
        /// </summary>
        private Rect[] selectionRects;
        private Texture feedbackButtonPositive, feedbackButtonNegative;
        /// <summary>
        /// Overwritten by SetupLevel for each stage before use.
        /// </summary>
        private float showTime = 2, waitTime = 1;
        /// <summary>
        /// Starts with width 0, which forces a recalculation on the first Update.
        /// </summary>
        private Rect screenBounds; // screen dimensions
        /// <summary>
        /// Overwritten in Awake from the build type; it gates the symbol strip and the summary
        /// screen.
        /// </summary>
        public bool debugEnabled = true;
        private Vector3 scrollPosition = Vector3.zero;
        /// <summary>
        /// In demo case 1 it means the demo symbol is visible; in case 2 it means a cursor move
        /// toward the answer is in progress.
        /// </summary>
        private bool demoSelecting = false;
        private bool feedbackPositive = true;
        
        private void Awake()
        {
            Init();
            // Only development builds therefore show the debug symbol strip and the JSON summary.
            debugEnabled = Debug.isDebugBuild;
            // Setup output data container
            outputData = new ResultsData();
            // Every answer or timeout appends one ClickInfo here, and WriteResults derives all its
            // averages from this list.
            outputData.clickData = new List<ClickInfo>();
            insightData = string.Empty;
            // Init texture arrays
            visualPattern = new int[20];
            symbolOrder = new int[20];
            symbolTextures = new Texture[20, 2];
            // Init buttons
            feedbackButtonPositive = Resources.Load<Texture>("Insight_Assets/Textures/tick");
            feedbackButtonNegative = Resources.Load<Texture>("Insight_Assets/Textures/cross");
            // Load game assets, initialize symbol list and pattern list
            for(int i=0;i<20;i++)
            {
                // The identity order is the starting point that SetupLevel shuffles in place.
                symbolOrder[i] = i;
                for(int j=0;j<2;j++)
                {
                    // Each symbol i needs two textures, Symbol{i}_0 and Symbol{i}_1, under a
                    // Resources folder; a missing one stays null and is reported only in debug
                    // builds.
                    string path = "JrAssets/VisualPatternsJunior/Symbol"+i+"_"+j;
                    symbolTextures[i,j] = Resources.Load<Texture>(path);
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Loaded: " + path);
                        if (symbolTextures[i,j] == null)
                            Debug.Log("Problem with texture " + i + " " + j);
                    }
                }
            }
            // Pre-load other important variables
            selectionRects = new Rect[2];
            // selectionRects must be allocated before this call, since the method only sets the
            // existing rects.
            RecalculateSelectionRects();
            currentStage = 0;
            // Counters start at zero, so the percentage and averages cover only this run.
            outputData.clickData.Clear(); outputData.correctAnswers = outputData.incorrectAnswers = 0;
            internalState = InternalState.Setup;
            ResetInstructionsScreen();
            RecalculateSelectionRects();
            // Clearing this lets the Results state send this run's data exactly once.
            hasSentData = false;
        }
        
        /// <summary>
        /// Places the two answer squares, each a fifth of the visible width, in the second and
        /// fourth fifths, vertically centred; despite its name, up holds the x position. With the
        /// visible area at the origin, 1000 wide and 600 high, the squares are 200 wide at x 200
        /// and x 600, y 200.
        /// </summary>
        private void RecalculateSelectionRects()
        { // Recalculate positions of the 2 choices on the screen
            float squareWidth = visibleDisplayRect.width / 5;
            float up = visibleDisplayRect.x + squareWidth;
            float down = visibleDisplayRect.y + (visibleDisplayRect.height - squareWidth) * 0.5f;
            for(int i=0;i<2;i++)
            {
                selectionRects[i].Set(up, down, squareWidth, squareWidth);
                up += squareWidth * 2;
            }
        }

        /// <summary>
        /// Stage values of 2 or more fall back to 0. Stage 0 shows each symbol for 2 s with 1 s
        /// gaps, and stage 1 shows each for 1 s with 2 s gaps.
        /// </summary>
        private void SetupLevel(int stage)
        { // set up for each level/stage
            if (stage >= 2)
                stage = 0;
            if(Debug.isDebugBuild)
                Debug.Log("CurrentStage: "+currentStage);
            showTime = 2 - stage;
            waitTime = 1 + stage;
            if(stage == 0)
                for(int i=0;i<20;i++)
                { // first level/stage gets new symbols and orders
                    // A Fisher-Yates shuffle: slot i swaps with a random slot from i to 19, since
                    // the int Range excludes its upper bound, and each slot gets a random version
                    // 0 or 1. Stage 1 reuses this arrangement and its own slots 5-9.
                    int temp = symbolOrder[i];
                    int randomIndex = UnityEngine.Random.Range(i, 20);
                    symbolOrder[i] = symbolOrder[randomIndex];
                    symbolOrder[randomIndex] = temp;
                    visualPattern[i] = UnityEngine.Random.Range(0,2);
                }
            // base setup
            waiting = false;
            // Returns the instructions to their first screen for the coming Info state.
            currentInstructionScreen = 0;
        }

        private void Start()
        {
            // The instructions screen opens in demo mode.
            SetDemoMode(true);
        }

        private void Update()
        {
            // After the first frame, only a change of screen width moves the answer squares.
            if (screenBounds.width != Screen.width || screenBounds.width == 0)
            {
                screenBounds = new Rect(0,0,Screen.width,Screen.height);
                RecalculateSelectionRects();
            }
            if (Input.GetKeyDown(KeyCode.Escape))
                Application.Quit();
            if(internalState == InternalState.ShowPatterns)
            { // show patterns waiting timer
                // Each pattern cycles between being shown until showTimer and a gap of waitTime,
                // after which currentPattern advances and the next symbol is shown for showTime.
                // This timer also runs while the countdown screen is being drawn.
                if (Time.time > showTimer)
                { // pattern waiting timer
                    if (!waiting)
                    { // hide pattern, wait for a certain time
                        showTimer = Time.time + waitTime;
                        waiting = true;
                        PlaySound(swish, 1);
                    }
                    else
                    { // show next pattern
                        showTimer = Time.time + showTime;
                        waiting = false;
                        currentPattern++;
                        PlaySound(swish, 0.95f);
                    }
                }
                // The switch happens in the same frame the fifth gap ends, so pattern 5 is never
                // drawn.
                if (currentPattern >= 5)
                { // move to recognition
                    currentPattern = 0;
                    internalState = InternalState.Recognition;
                    answerClickTimer = Time.time;
                }
            }
            if(internalState == InternalState.Recognition)
            { // timeout answer timer for player
                // A symbol left unanswered for 10 s is logged with time 10 and correct flag 2 and
                // counted as incorrect. It then advances exactly like a tapped answer in DoGUI.
                if (Time.time - answerClickTimer > 10f)
                { // player forgets to tap
                    outputData.clickData.Add(new ClickInfo(10.0f.ToString(), 2));
                    outputData.incorrectAnswers++;
                    PlaySound(swish, 1);
                    // go to next stage or end trial
                    if( (++currentPattern) >= 5)
                    {
                        // After stage 0 the countdown is reset and Setup runs again for stage 1;
                        // after stage 1 the test goes to Feedback.
                        if((++currentStage) >= 2)
                        {
                            currentStage = 0;
                            internalState = InternalState.Feedback;
                        }
                        else
                        {
                            countdownTimer = 0;
                            countdownCount = 4;
                            playedGoSound = false;
                            internalState = InternalState.Setup;
                        }
                    }
                    // Restarting the clock gives the next symbol its own 10 s.
                    answerClickTimer = Time.time;
                }
            }
            if (internalState == InternalState.Finish)
            {
                // Finish is left in the same frame, so the launcher's assessment counter and
                // insightProgress advance only once.
                internalState = InternalState.Blank;
                Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                insightProgress++;
            }
        }
        
        /// <summary>
        /// A debug strip of twenty squares along the bottom shows every slot's symbol in its chosen
        /// version, with slot 0 at the left. It is hidden in demo mode.
        /// </summary>
        private void DrawSymbolList()
        { // List all 20 symbols at the bottom of the visible area
            if (demoMode) return;
            float squareWidth = visibleDisplayRect.width / 20;
            GUI.color = Color.white;
            for(int i=0;i<20;i++)
            {
                Rect symbolRect = new Rect(visibleDisplayRect.x + i*squareWidth, visibleDisplayRect.y + visibleDisplayRect.height - squareWidth, squareWidth, squareWidth);
                FillColor(symbolRect, Color.white);
                DrawTexture(symbolRect, symbolTextures[symbolOrder[i],visualPattern[i]], 1.0f, ScaleMode.StretchToFill);
            }
        }
        
        /// <summary>
        /// The index passed in is a symbol number, not a slot, so callers translate through
        /// symbolOrder first.
        /// </summary>
        private void DrawSymbolPair(int symbolIndex)
        { // Draw the symbol pair on the screen
            for(int i=0;i<2;i++)
                DrawSymbol(selectionRects[i], symbolTextures[symbolIndex,i]);
        }
        
        private void DrawSymbol(Rect r, Texture t)
        { // draw a symbol with totally opaque background
            Color c = Color.white;
            GUI.color = c;
            DrawTexture(r, t, 1.0f, ScaleMode.StretchToFill);
        }
        
        /// <summary>
        /// The bar is full at the start of the answer window and empty at 10 s; after 4 s it is (10
        /// - 4) / 10 = 0.6.
        /// </summary>
        public void DrawStageTimer(Rect outer)
        { // timer specifically for pattern selection task for each stage
            float maxTimer = 10;
            float timePercentage = (maxTimer - (Time.time - answerClickTimer)) / maxTimer;
            DrawTimer (outer, timePercentage);
        }

        public override void DoGUI()
        {
            // In debug builds a Skip button jumps straight to Finish, which bypasses WriteResults,
            // so nothing is sent for that run.
            if(Debug.isDebugBuild)
            if (GUI.Button(new Rect((float)Screen.width*0.9f,(float)Screen.height*0.1f,(float)Screen.width*0.05f,(float)Screen.height*0.05f), new GUIContent("Skip"), "GlassButton"))
            {
                internalState = InternalState.Finish;
            }

            GUI.skin = skin;
            int symIndex = 0;
            DrawBackground();
            switch(internalState)
            {
            case InternalState.Setup:
                // Setup lasts a single frame: it prepares the level and hands over to Info.
                SetupLevel(currentStage);
                internalState = InternalState.Info;
                SetDemoMode(true);
                cursorSelections.Clear();
                RecalculateSelectionRects();
                break;
            case InternalState.Info:
                // The demo runs only on the last instruction screen, stepping through the base
                // class's demoState from 0 to 3.
                if(currentInstructionScreen == insights[currentStage].instructionScreen.Count-1)
                { // show demo assistance in tutorial
                    switch(demoState)
                    {
                    case 0:
                        demoState++;
                        // The demo starts after a 1 s pause from pattern 0.
                        demoTimer = Time.time + 1.0f;
                        currentPattern = 0;
                        break;
                    case 1:
                        // show symbol pair fading in/out
                        if(demoSelecting)
                        {
                            // The demo cycles through this stage's five demo slots, 10+5*stage
                            // to 10+5*stage+4, which the test never asks, showing each for 1 s
                            // and then hiding it for 1 s.
                            symIndex = 10 + 5*currentStage + currentPattern;
                            float symSize = visibleDisplayRect.width / 3;
                            Rect symRect = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width - symSize)*0.5f,
                                                     visibleDisplayRect.y + (visibleDisplayRect.height - symSize)*0.5f, symSize, symSize);
                            DrawSymbol(symRect, symbolTextures[symbolOrder[symIndex],visualPattern[symIndex]]);
                        }
                        if(debugEnabled)
                            DrawSymbolList();
                        if(Time.time > demoTimer)
                        {
                            // Every second the demo symbol toggles between shown and hidden, and
                            // the pattern advances on each hide.
                            demoTimer = Time.time + 1.0f;
                            demoSelecting = !demoSelecting;
                            if(!demoSelecting)
                            { // move to the next pattern
                                if( (++currentPattern) >= 5)
                                {
                                    currentPattern = 0;
                                    demoState++;
                                    // After five demo symbols, the answering demo in case 2 starts
                                    // 0.25 s later with a fresh timer bar.
                                    demoTimer = Time.time + 0.25f;
                                    answerClickTimer = Time.time;
                                }
                            }
                        }
                        break;
                    case 2:
                            // Case 2 mirrors the recognition screen with the same title and timer
                            // bar. Its demo slots run forward from 10 + 5*stage, while the real
                            // test asks in reverse.
                            DrawTitleLeft(new Rect(visibleDisplayRect.x,
                                                   visibleDisplayRect.y + visibleDisplayRect.height * 0.1f,
                                                   visibleDisplayRect.width * 0.3f,
                                                   visibleDisplayRect.height * 0.15f),
                                          MCP.Text(3906),0.4f);
                            DrawStageTimer(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f,
                                                   visibleDisplayRect.y,
                                                   visibleDisplayRect.width * 0.8f,
                                                   visibleDisplayRect.height * 0.1f));
                        if (debugEnabled)
                            DrawSymbolList();
                        if (Time.time > demoTimer)
                        { // demo the start of test
 
                                symIndex = 10 + 5*currentStage + currentPattern;
                                DrawSymbolPair(symbolOrder[symIndex]);
                                if(!demoSelecting && demoCursorState == CursorState.Finished)
                                {
                                // The cursor travels from a random point in the visible area to
                                // the centre of the correct square, whose index is the slot's
                                // version.
                                int nsel = visualPattern[symIndex];

                                StartCursorMovement(new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),
                                                                Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)),
                                          new Vector2(selectionRects[nsel].x + selectionRects[nsel].width * 0.5f,
                                                      selectionRects[nsel].y + selectionRects[nsel].height * 0.5f), 0.75f);
                                    
                                    demoSelecting = true;
                                }
                                // Once the base reports the cursor as selecting, the demo counts
                                // it as an answer, waits 0.25 s and moves to the next slot; after
                                // five it moves to case 3 after 0.5 s.
                                if(demoSelecting && demoCursorState == CursorState.Selecting)
                                {
                                    answerClickTimer = Time.time;
                                    demoSelecting = false;
                                    demoTimer = Time.time + 0.25f;

                                    if ((++currentPattern) >= 5)
                                    {
                                        demoState++;
                                        demoTimer = Time.time + 0.5f;
                                    }
                                }
                            
                        }
                            
                        break;
                    case 3:
                        // Returning to case 0 restarts the demo, so it loops until the player
                        // leaves the instructions.
                        if(Time.time > demoTimer)
                            demoState = 0;
                        break;
                    }
                }
                // When the player leaves the instructions, the demo cursor and highlight are
                // cleared and SetupLevel runs again. In stage 0 this reshuffles, so the test's
                // order and versions are drawn afresh after the demo.
                if (DrawInstructionsScreen(currentStage))
                {
                    SetDemoMode(false);
                     cursorSelections.Clear();
                    StopCursor();
                    Stophighlight();

                    SetupLevel(currentStage);
                    RecalculateSelectionRects();
                    internalState = InternalState.ShowPatterns;
                    waiting = false;
                    // Update's show timer runs during the countdown, so the countdown uses up part
                    // of these extra 3.5 s and the first symbol's showTime.
                    showTimer = Time.time + showTime +3.5f;
                    currentPattern = 0;

                }
                break;
            case InternalState.ShowPatterns:
                if (DrawCountdownScreen())
                {
                    if (debugEnabled)
                        DrawSymbolList();
                    // Nothing is drawn during a gap, while waiting is true.
                    if (!waiting && currentPattern < 20)
                    {
                        // Stage 0 shows slots 0-4 and stage 1 shows slots 5-9, never the demo
                        // slots 10-19.
                        symIndex = 5*currentStage + currentPattern;
                        float symSize = visibleDisplayRect.width / 3;
                        Rect symRect = new Rect( (visibleDisplayRect.width - symSize)*0.5f,
                                 (visibleDisplayRect.height - symSize)*0.5f, symSize, symSize);
                        DrawSymbol(symRect, symbolTextures[symbolOrder[symIndex],visualPattern[symIndex]]);

                    }

                }
                else if(!DrawCountdownScreen())
                {
                    DrawCountdownGUI();
                }
                break;
            case InternalState.Recognition:
                if (debugEnabled)
                    DrawSymbolList();
                DrawStageTimer(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f,
                                                   visibleDisplayRect.y,
                                                   visibleDisplayRect.width * 0.8f,
                                                   visibleDisplayRect.height * 0.1f));
                // Symbols are asked for in reverse order: in stage 0, pattern 0 asks slot 4 and
                // pattern 4 asks slot 0; in stage 1 the slots run from 9 down to 5.
                symIndex = 5*(currentStage+1) - 1 - currentPattern;


                                            DrawTitleLeft(new Rect(visibleDisplayRect.x,
                                                   visibleDisplayRect.y + visibleDisplayRect.height * 0.1f,
                                                   visibleDisplayRect.width * 0.3f,
                                                   visibleDisplayRect.height * 0.15f),
                                          MCP.Text(3906),0.4f);
                DrawSymbolPair(symbolOrder[symIndex]);
                // An invisible button over the whole visible area catches any tap, and the squares
                // are hit-tested by hand below.
                if (GUI.Button(new Rect(0,0,visibleDisplayRect.width,visibleDisplayRect.height), string.Empty))
                {
                    Vector2 p = Vector2.zero; p.x = Input.mousePosition.x;
                    // Input.mousePosition counts y from the bottom, while GUI rects count from the
                    // top, so y is flipped against the visible height.
                    p.y = visibleDisplayRect.height - Input.mousePosition.y;
                    int choice;
                    // choice ends as 2 when the tap hit neither square; such taps record nothing
                    // and the answer clock keeps running.
                    for(choice = 0;choice < 2;choice++)
                        if(selectionRects[choice].Contains(p))
                            break;
                    if(choice < 2)
                    {
                        ClickInfo clickInfo = new ClickInfo();
                        clickInfo.clickTime = (Time.time - answerClickTimer).ToString();
                        // The tap is correct when the chosen square's index equals the version
                        // shown for this slot.
                        if(visualPattern[symIndex] == choice)
                        { // correct answer
                            outputData.correctAnswers++;
                            clickInfo.correct = 1;
                            PlaySound(click, 1);
                        }
                        else
                        { // incorrect answer
                            outputData.incorrectAnswers++;
                            clickInfo.correct = 0;
                            PlaySound(click, 1);
                        }
                        // This advances the test the same way as the timeout in Update, and also
                        // resets currentPattern for the next stage.
                        if( (++currentPattern) >= 5)
                        { // go to next stage/pattern
                            if((++currentStage) >= 2)
                            { // end of game
                                currentStage = 0;
                                internalState = InternalState.Feedback;
                            }
                            else
                            {
                                countdownTimer = 0;
                                countdownCount = 4;
                                playedGoSound = false;
                                internalState = InternalState.Setup;
                            }
                            currentPattern = 0;
                        }
                        // The click is logged after the state change, but its time and flag were
                        // already fixed above.
                        outputData.clickData.Add(clickInfo);
                        answerClickTimer = Time.time;
                    }
                }
                break;
            case InternalState.Feedback:
                // getFeedback is decided by the base class; without it, feedback counts as
                // positive.
                if(!getFeedback)
                { // no feedback
                    feedbackPositive = true;
                    internalState = InternalState.Results;
                }
                else
                { // get feedback from player
                    DrawBackground();
                    GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.color = Color.white;
                    GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f,
                        visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");
                    if (GUI.Button(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f,
                                            visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
                    { // player leaves positive feedback
                        feedbackPositive = true;
                        internalState = InternalState.Results;
                    }
                    if (GUI.Button(new Rect(visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f,
                                            visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
                    { // player leaves negative feedback
                        feedbackPositive = false;
                        internalState = InternalState.Results;
                    }
                }
                break;
            case InternalState.Results:
                // WriteResults runs on the first Results frame and sets hasSentData, so later
                // frames only wait.
                if(!hasSentData) WriteResults();
                else
                {
                    // The test waits until the launcher has finished transmitting and no sound is
                    // playing before leaving Results.
                    if (Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting==false && IsSoundPlaying()==false)
                        internalState  = (debugEnabled) ? InternalState.Summary : InternalState.Finish; // move to correct end state
                }
                break;
            case InternalState.Summary:
                if(debugEnabled)
                {
                    DrawSummary();
                    // In the summary, a tap anywhere closes the screen.
                    if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                    { // (TAP) to say that you acknowledge there's more after game...
                        internalState = InternalState.Finish;
                    }
                }
                else
                    internalState = InternalState.Finish;
                break;
            case InternalState.Blank:
                // Blank only repaints the background while the launcher loads the next assessment.
                DrawBackground();
                break;
            }

        }
        
        /// <summary>
        /// Derives the averages from clickData: flag 1 entries feed the correct average and flag 0
        /// entries the incorrect average. Timeout entries (flag 2) count only toward the overall
        /// tap average and the percentage's denominator.
        /// </summary>
        private void WriteResults()
        {
            float timeSum = 0, correctTimes = 0, incorrectTimes = 0;
            int wrongTaps = 0;
            // CALCULATE VARIOUS INDICATORS
            outputData.avgCorrectAnswerTime = "0.0";
            outputData.avgIncorrectAnswerTime = "0.0";
            outputData.avgTapTime = "0.0";
            outputData.correctAnswerPercentage = "0.0";
            foreach(ClickInfo c in outputData.clickData)
            { // add times
                // Click times were stored as strings, so they are parsed back here.
                timeSum += float.Parse(c.clickTime);
                if(c.correct == 1)
                    correctTimes += float.Parse(c.clickTime);
                else if(c.correct == 0)
                {
                    incorrectTimes += float.Parse(c.clickTime);
                    wrongTaps++;
                }
            }
            // correctAnswers rises together with every flag 1 entry, so this divides by the number
            // of times summed. With no correct answers, correctTimes stays 0.
            if(outputData.correctAnswers > 0)
            { // calculate correct answer time
                correctTimes /= outputData.correctAnswers;
                outputData.avgCorrectAnswerTime = correctTimes.ToString();
            }
            if(wrongTaps > 0)
            { // calculate incorrect answer time
                // wrongTaps counts only flag 0 entries, so timeouts do not dilute this average.
                incorrectTimes /= wrongTaps;
                outputData.avgIncorrectAnswerTime = incorrectTimes.ToString();
            }
            if(outputData.clickData.Count > 0)
            { // calculate average
                timeSum /= outputData.clickData.Count;
                outputData.avgTapTime = timeSum.ToString();
            }
            // longerTime and shorterTime are simply the correct and incorrect averages, whichever
            // of them is larger.
            float impulsiveTime = 0;
            float longerTime = correctTimes;
            float shorterTime = incorrectTimes;
            // Impulsivity compares the average incorrect time with the average correct time. With
            // correct 3.0 s, incorrect 1.8 s is below 2.0, giving 1; incorrect 2.2 s is below 2.4,
            // giving 0.5. When there are no wrong taps, impulsivity stays 0.
            if(wrongTaps == 0)
                impulsiveTime = 0;
            else if(shorterTime < longerTime / 1.5f)
                impulsiveTime = 1;
            else if(shorterTime < longerTime / 1.25f)
                impulsiveTime = 0.5f;
            else if(longerTime < shorterTime / 1.5f)
                impulsiveTime = -1;
            else if(longerTime < shorterTime / 1.25f)
                impulsiveTime = -0.5f;
            // Negative values mark incorrect answers that are slower than correct ones. With
            // correct 3.0 s, incorrect 4.6 s gives -1 (3.0 < 3.07) and incorrect 3.9 s gives -0.5
            // (3.0 < 3.12). Any incorrect time from 2.4 s to 3.75 s gives 0.
            outputData.impulsivity = impulsiveTime.ToString();
            if(outputData.clickData.Count > 0)
                outputData.correctAnswerPercentage = (((float)outputData.correctAnswers / outputData.clickData.Count) * 100.0f).ToString();
            outputData.feedbackPositive = feedbackPositive.ToString();
            // CONVERT RESULTS TO STRING
            insightData = JsonMapper.ToJson(outputData);
            // The launcher sends the JSON under the labels PatternTestJr and 1.0, and hasSentData
            // keeps this from repeating.
            StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "PatternTestJr", "1.0"));
            hasSentData = true;
        }
        
        /// <summary>
        /// Shows the sent JSON as a scrolling list of lines. The font size is a fiftieth of the
        /// visible width, and rows are spaced by height divided by that size: a 1000 by 600 area
        /// gives size 20 and rows 30 apart.
        /// </summary>
        private void DrawSummary()
        {
            float yOffset = 0, xOffset = 0;
            float summaryFontSize = (int)(visibleDisplayRect.width / 50);
            GUI.skin.label.fontSize = (int)summaryFontSize;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.white;
            // Every comma, including those inside the click list, starts a new line.
            string[] summaryText = insightData.Split(',');
            scrollPosition = GUI.BeginScrollView(
                new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f),
                scrollPosition,
                new Rect(0, 0, visibleDisplayRect.width * 0.6f, (summaryText.Length + 2) * (visibleDisplayRect.height / summaryFontSize)));
            foreach(string s in summaryText)
            {
                GUI.Label(new Rect(xOffset, visibleDisplayRect.height * 0.05f + yOffset, visibleDisplayRect.width * 0.75f,
                    visibleDisplayRect.height / (summaryFontSize * 0.5f)), s);
                yOffset += visibleDisplayRect.height / summaryFontSize;
            }
            GUI.EndScrollView();
        }
    }
}
