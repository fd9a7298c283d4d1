/*
 * Runs a three-stage timed test: on each trial two coloured shapes flash briefly, and the player
 * answers a yes/no question about them with a tick or cross button. Each stage asks a different
 * question: do the colours match, do the shapes match, or do the colours match while the shapes
 * differ. Update handles the timing transitions (flash, input window, stage end, countdown), while
 * DoGUI draws each state and handles clicks and instruction demos, and both share the
 * internalState value. Stage counters are reset by SetupLevel and copied into one outputData slot
 * per stage by WriteResults. After the third stage, an optional feedback question follows, then
 * the three slots are serialised with LitJson and passed to the launcher's StartSendData
 * coroutine.
 */
using UnityEngine;
using Insight_Launcher;
using LitJson;
using System.Collections.Generic;

namespace Insight_DividedAttention
{
    public class Insight_DividedAttention : InsightBase
    {
        public bool soundFinished = false;
        /// <summary>
        /// Number of symbols picked per trial. DrawSymbols reads indices 0 and 1, so it must be at
        /// least two. In the distinct-colour case each symbol needs a palette colour unused by the
        /// central symbol and by earlier symbols, so it cannot exceed five.
        /// </summary>
        public int numSymbols = 2;
        /// <summary>
        /// Replaced in Start by Debug.isDebugBuild; it gates the debug overlay during trials and
        /// the JSON summary screen at the end.
        /// </summary>
        public bool debugEnabled = true;

        /// <summary>
        /// Pitch of the positive sound. It rises by 0.02 per correct answer and returns to 1 on a
        /// wrong answer or at stage end, so a third correct answer in a row plays at 1.04.
        /// </summary>
        private float dingPitch = 1;

        private Texture[] symbolTextures;
        private Texture[] buttonTextures;
        /// <summary>
        /// Lengths of runs of more than one wrong answer, recorded when a correct answer or the
        /// stage end breaks the run.
        /// </summary>
        private List<int> consecutiveWrongAnswerList = new List<int>();
        /// <summary>
        /// In WriteResults it serves only as the count that divides the summed correct times.
        /// </summary>
        private List<float> correctClickTimes = new List<float>();
        /// <summary>
        /// One entry per click on either button, holding the reaction time and whether it was
        /// right; timeouts add nothing here.
        /// </summary>
        private List<ClickInfo> clickInfo = new List<ClickInfo>();

        /// <summary>
        /// Index 0 is the cross (answer no) and index 1 the tick (answer yes); DrawButtons rebuilds
        /// both, and the click handler hit-tests against them.
        /// </summary>
        private Rect[] buttonRects;
        private float buttonSize;

        private Color[] colours;

        /// <summary>
        /// Starts at Setup; Update and DoGUI both read and change it, and together they move it
        /// through the sequence listed in InternalState.
        /// </summary>
        public InternalState internalState = InternalState.Setup;


        /// <summary>
        /// Three slots, one per stage, indexed by currentLevel.
        /// </summary>
        private ResultsData[] outputData;
        /// <summary>
        /// JSON of all results. It stays empty until the Results state fills it, and DrawSummary
        /// splits it on commas for display.
        /// </summary>
        private string insightData;

        /// <summary>
        /// Indexed by currentLevel, so its order must match the stage rules in the scoring switch;
        /// the strings carry Unity rich-text tags.
        /// </summary>
        private string[] categoryString = new string[]{
            "<b>Do the <color=#F20063>COLOURS</color> of the symbols match?</b>",
            "<b>Do the <color=#F20063>SHAPES</color> of the symbols match?</b>",
            "<b>Do the <color=#F20063>COLOURS MATCH</color> but <color=#F20063>SHAPES DIFFER</color>?</b>",
        };

        private int correctAnswers;
        private int incorrectAnswers;
        private int currentLevel;
        private int consecutiveWrongAnswers;
        /// <summary>
        /// Reset to 2 seconds per stage; only correct answers faster than the current value lower
        /// it.
        /// </summary>
        private float shortestCorrectAnswerTime;

        /// <summary>
        /// Absolute Time.time deadline for the stage; Update compares it with Time.time.
        /// </summary>
        private float levelTimer;
        private Symbol[] levelSymbols;

        /// <summary>
        /// The answers for the current pair, set by PickSymbols and checked by the scoring and demo
        /// code.
        /// </summary>
        private bool shapeSame;
        private bool colorSame;

        // Before Display
        private float showSymbolDuration = 0.15f;
        /// <summary>
        /// Deadline of the current flash phase, compared against Time.time in Update.
        /// </summary>
        private float showTimer;

        // Wait for Input
        private float inputWindowDuration = 2;
        /// <summary>
        /// Deadline of the input window; when it passes, the trial counts as missed.
        /// </summary>
        private float inputTimer;
        /// <summary>
        /// Start point for reaction times. Update resets it when the symbols disappear, so the time
        /// is measured from the opening of the input window.
        /// </summary>
        private float clickTimer;

        // Display
        private bool showingSymbol;
        private int currentSymbol;

        /// <summary>
        /// In the Setup state, true makes the next pass call SetupLevel and false moves on to the
        /// instructions. Start and each stage end set it to true, and SetupLevel clears it.
        /// </summary>
        private bool goingToNextStage;
        private float goTimer;
        /// <summary>
        /// Countdown value in the Go state: 3, 2 and 1 are shown as digits, 0 shows a text entry,
        /// and below 0 the stage begins.
        /// </summary>
        private int goCounter = 3;
        /// <summary>
        /// Trials whose input window ran out without a button click.
        /// </summary>
        private int missedAnswers;

        private bool feedbackPositive = true;

        /// <summary>
        /// Running sum of correct reaction times during a stage; WriteResults turns it into an
        /// average.
        /// </summary>
        private float averageCorrectAnswerDisplayTime;
        private Vector3 scrollPosition = Vector3.zero;

        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;

        /// <summary>
        /// Loads textures, builds the colour palette, result slots, symbol objects and the first
        /// button layout, then sets goingToNextStage so the first Setup pass runs SetupLevel.
        /// </summary>
        void Start()
        {
            Init();

            debugEnabled = Debug.isDebugBuild;

            // Six indices are written below, so Constants.NUM_SHAPES must be at least six.
            symbolTextures = new Texture[Constants.NUM_SHAPES];
            buttonTextures = new Texture[2];

            symbolTextures[0] = Resources.Load("Insight_Assets/Textures/shape_circle") as Texture;
            symbolTextures[1] = Resources.Load("Insight_Assets/Textures/shape_triangle") as Texture;
            symbolTextures[2] = Resources.Load("Insight_Assets/Textures/shape_square") as Texture;
            symbolTextures[3] = Resources.Load("Insight_Assets/Textures/shape_hexagon") as Texture;
            symbolTextures[4] = Resources.Load("Insight_Assets/Textures/shape_pentagon") as Texture;
            symbolTextures[5] = Resources.Load("Insight_Assets/Textures/shape_star") as Texture;

            buttonTextures[0] = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            buttonTextures[1] = Resources.Load("Insight_Assets/Textures/tick") as Texture;

            // Palette that PickSymbols draws symbol colours from; its size limits how many
            // distinct non-central colours exist.
            colours = new Color[6];

            colours[0] = colorZingCyan;
            colours[1] = colorZingGreen;
            colours[2] = Color.white;
            colours[3] = colorZingMagenta;
            colours[4] = colorZingOrange;
            colours[5] = colorZingPurple;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            // One result slot per stage; the count matches the wrap of currentLevel at 3 in
            // Update.
            outputData = new ResultsData[3];

            for (int i = 0; i < 3; i++)
            {
                outputData[i] = new ResultsData();
            }
            
            insightData = string.Empty;


            levelSymbols = new Symbol[numSymbols];
            
            for(int i = 0; i < numSymbols; i++)
            {
                levelSymbols[i] = new Symbol();
            }

            // Aspect ratio times 160, so a 1600 by 900 area gives about 284 pixels; DrawButtons
            // later replaces it with a fifth of the width.
            buttonSize = (visibleDisplayRect.width / visibleDisplayRect.height) * 160;
            buttonRects = new Rect[2];

            buttonRects[0] = new Rect((visibleDisplayRect.width * 0.25f) - (buttonSize * 0.5f), (visibleDisplayRect.height * 0.8f) - (buttonSize * 0.5f), buttonSize, buttonSize);
            buttonRects[1] = new Rect((visibleDisplayRect.width * 0.75f) - (buttonSize * 0.5f), (visibleDisplayRect.height * 0.8f) - (buttonSize * 0.5f), buttonSize, buttonSize);

            hasSentData = false;

            // Makes the first Setup pass in DoGUI run SetupLevel instead of going straight to the
            // instructions.
            goingToNextStage = true;

            StartScreenFade(Color.black, 1.5f, 1, 0);
        }

        /// <summary>
        /// Clears every per-stage counter and list and picks a first pair. DoGUI calls it from the
        /// Setup state, and clearing goingToNextStage at the end sends the next pass to the
        /// instructions.
        /// </summary>
        void SetupLevel()
        {
            levelTimer = Time.time;

            PickSymbols(50, 50);

            incorrectAnswers = correctAnswers = 0;
            // This deadline counts from setup; the Go state and the end of the countdown set it
            // again so the stage clock starts after the countdown.
            levelTimer = Time.time + Constants.LEVEL_DURATION;
            showingSymbol = false;
            consecutiveWrongAnswers = 0;

            consecutiveWrongAnswerList.Clear();
            correctClickTimes.Clear();
            clickInfo.Clear();
            // Two seconds is also the longest input window, so any correct answer inside the
            // window can lower this value.
            shortestCorrectAnswerTime = 2; // set to 2 seconds at the start of every level

            ResetInstructionsScreen();
            averageCorrectAnswerDisplayTime = 0;

            missedAnswers = 0;

            goingToNextStage = false;
        }

        bool SymbolsColorEqual(ref Symbol sym1, ref Symbol sym2)
        {
            return sym1.ColorValue == sym2.ColorValue;
        }

        bool SymbolsShapeEqual(ref Symbol sym1, ref Symbol sym2)
        {
            return sym1.ShapeValue == sym2.ShapeValue;
        }

        /// <summary>
        /// Chooses a central symbol, then gives every level symbol either that symbol's colour or a
        /// colour unique among the symbols, and does the same for shapes. This makes each flag the
        /// true answer to whether the shown symbols match. The arguments are percentage chances for
        /// a match.
        /// </summary>
        void PickSymbols(int sameColorChance, int sameShapeChance)
        {
            Symbol centralSymbol = new Symbol();
            centralSymbol.SetRandom();
            // Replaces the arbitrary colour from SetRandom with a palette colour, so a match uses
            // a palette colour and the no-match loop can exclude it.
            centralSymbol.ColorValue = colours[Random.Range(0, colours.Length)];
            HashSet<Color> colorPickedSet = new HashSet<Color>();
            HashSet<int> shapePickedSet = new HashSet<int>();


            // Random.Range with int arguments excludes the maximum, so it yields 1 to 99. A chance
            // of 50 is therefore true for 1 to 49, which is 49 out of 99 draws.
            shapeSame = (Random.Range(1, 100) < sameShapeChance);
            colorSame = (Random.Range(1, 100) < sameColorChance);

            for (int i = 0; i < numSymbols; i++)
            {
                if (colorSame)
                {
                    levelSymbols[i].ColorValue = centralSymbol.ColorValue;
                }
                else
                {
                    // Draws again until the colour differs from the central one and from every
                    // colour already given. For example, with cyan central and green picked for
                    // symbol 0, symbol 1 may get neither cyan nor green.
                    do
                    {
                        levelSymbols[i].ColorValue = colours[Random.Range(0, colours.Length)];
                    } while (levelSymbols[i].ColorValue == centralSymbol.ColorValue || colorPickedSet.Contains(levelSymbols[i].ColorValue));

                    colorPickedSet.Add(levelSymbols[i].ColorValue);
                }

                if (shapeSame)
                {
                    levelSymbols[i].ShapeValue = centralSymbol.ShapeValue;
                }
                else
                {
                    // Same exclusion for shapes, drawn from the loaded texture indices.
                    do
                    {
                        levelSymbols[i].ShapeValue = Random.Range(0, symbolTextures.Length);
                    } while (levelSymbols[i].ShapeValue == centralSymbol.ShapeValue || shapePickedSet.Contains(levelSymbols[i].ShapeValue));

                    shapePickedSet.Add(levelSymbols[i].ShapeValue);
                }
            }
        }

        /// <summary>
        /// Draws symbols 0 and 1 side by side in the top half, at 15% and 55% of the width. The
        /// symbol is drawn first, and in live mode only the frame is then grown upward by a tenth
        /// of the height.
        /// </summary>
        void DrawSymbols()
        {
            Rect sym1 = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.15f), visibleDisplayRect.y, visibleDisplayRect.width * 0.3f, visibleDisplayRect.height * 0.5f);

            GUI.color = levelSymbols[0].ColorValue;
            DrawTexture(sym1, symbolTextures[levelSymbols[0].ShapeValue], 1, ScaleMode.ScaleToFit);
            GUI.color = Color.white;

            if(!demoMode)
            {
                sym1.y -= (visibleDisplayRect.height * 0.1f);
                sym1.height += (visibleDisplayRect.height * 0.1f);
            }

            DrawGUIPanelBorder(sym1);

            Rect sym2 = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.55f), visibleDisplayRect.y, visibleDisplayRect.width * 0.3f, visibleDisplayRect.height * 0.5f);

            GUI.color = levelSymbols[1].ColorValue;
            DrawTexture(sym2, symbolTextures[levelSymbols[1].ShapeValue], 1, ScaleMode.ScaleToFit);
            GUI.color = Color.white;

            if(!demoMode)
            {
                sym2.y -= (visibleDisplayRect.height * 0.1f);
                sym2.height += (visibleDisplayRect.height * 0.1f);
            }

            DrawGUIPanelBorder(sym2);
        }

        /// <summary>
        /// Draws the symbol at currentSymbol in a centred square whose side is a third of the
        /// width.
        /// </summary>
        void DrawSymbol()
        {
            float smallestDimension = visibleDisplayRect.width / 3;

            Rect sym = new Rect((visibleDisplayRect.width - smallestDimension) * 0.5f, (visibleDisplayRect.height - smallestDimension) * 0.5f, smallestDimension, smallestDimension);

            GUI.color = levelSymbols[currentSymbol].ColorValue;
            GUI.DrawTexture(sym, symbolTextures[levelSymbols[currentSymbol].ShapeValue]);
        }

        /// <summary>
        /// Rebuilds both button rects relative to visibleDisplayRect. The rects use the buttonSize
        /// from the previous call, because the new size on the following line takes effect on the
        /// next call.
        /// </summary>
        void DrawButtons()
        {
            buttonRects[0] = new Rect(visibleDisplayRect.x + ((visibleDisplayRect.width * 0.25f) - (buttonSize * 0.5f)), visibleDisplayRect.y + ((visibleDisplayRect.height * 0.8f) - (buttonSize * 0.5f)), buttonSize, buttonSize);
            buttonRects[1] = new Rect(visibleDisplayRect.x + ((visibleDisplayRect.width * 0.75f) - (buttonSize * 0.5f)), visibleDisplayRect.y + ((visibleDisplayRect.height * 0.8f) - (buttonSize * 0.5f)), buttonSize, buttonSize);

            buttonSize = visibleDisplayRect.width * 0.2f;

            GUI.color = Color.white;
            Rect panel = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f, visibleDisplayRect.y + visibleDisplayRect.height * 0.55f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.5f);
            if (demoMode)
            {
                panel.height = visibleDisplayRect.height * 0.45f;
            }

            DrawGUIPanelBorder(panel);

            // Alpha is 0.4 while symbols flash and 1 once input is accepted, so the buttons look
            // inactive during the flash.
            GUI.color = new Color(colorZingMagenta.r, colorZingMagenta.g, colorZingMagenta.b, internalState == InternalState.ShowSymbols ? 0.4f : 1);
            GUI.DrawTexture(buttonRects[0], buttonTextures[0]);

            GUI.color = new Color(colorZingGreen.r, colorZingGreen.g, colorZingGreen.b, internalState == InternalState.ShowSymbols ? 0.4f : 1);
            GUI.DrawTexture(buttonRects[1], buttonTextures[1]);
        }

        void DrawLevelTimer()
        {
        }

        /// <summary>
        /// When debugEnabled, shows the current pair even outside the flash, plus both flags, the
        /// stage number counted from 1, the seconds left and the answer counts.
        /// </summary>
        void DrawDebug()
        {
            if(debugEnabled)
            {
                DrawSymbols();

                GUI.color = colorZingLightCyan;
                GUI.skin.label.fontSize = (int)(visibleDisplayRect.width / 60);
                GUI.skin.label.alignment = TextAnchor.UpperLeft;

                GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.05f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Same Shape: " + shapeSame.ToString());
                GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Same Color: " + colorSame.ToString());
                GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.15f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Level: " + (currentLevel + 1).ToString() + " " + (levelTimer - Time.time).ToString("0.0"));

                GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.2f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Correct: " + correctAnswers.ToString());
                GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.25f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Incorrect: " + incorrectAnswers.ToString());
            }
        }

        /// <summary>
        /// Handles time-driven changes: quitting on Escape, the flash, input timeout, stage end,
        /// the countdown and the final hand-off to the launcher.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }

            // The flash has two phases. When showTimer passes while hidden, the symbols show for
            // showSymbolDuration; when it passes while showing, they hide and the input window
            // opens. At the starting values the symbols are visible 0.15 s, followed by a 2 s
            // window.
            if (internalState == InternalState.ShowSymbols)
            {
                if (Time.time > showTimer)
                {
                    if (showingSymbol)
                    {
                        currentSymbol++;
                        showingSymbol = false;
                        showTimer = Time.time + 0.15f;
                        internalState = InternalState.GetInput;
                        inputTimer = Time.time + inputWindowDuration;
                        clickTimer = Time.time;
                    }
                    else
                    {
                        showingSymbol = true;
                        showTimer = Time.time + showSymbolDuration;
                    }
                }
            }
            else if (internalState == InternalState.GetInput)
            {
                // Timeout: the trial counts as missed and a new pair starts flashing; missed
                // trials are not added to clickInfo or to the answered total.
                if (Time.time > inputTimer)
                {
                    PlaySound(swish, Random.Range(0.95f, 1.1f));
                    
                    missedAnswers++;
                    NextSymbols();
                }
                else if (Time.time > levelTimer || (incorrectAnswers + correctAnswers) >= Constants.MAX_ANS_PER_STAGE)
                {
                    goingToNextStage = true;
                    dingPitch = 1;

                    // Flushes a pending run of more than one wrong answer so it is included in
                    // this stage's results.
                    if (consecutiveWrongAnswers > 1)
                    {
                        consecutiveWrongAnswerList.Add(consecutiveWrongAnswers);
                        consecutiveWrongAnswers = 0;
                    }

                    // Must run before currentLevel is incremented, because it writes into the slot
                    // of the stage just finished.
                    WriteResults();

                    // After the third stage the level wraps to 0 and feedback follows. Otherwise
                    // Setup runs again, and because goingToNextStage is true it calls SetupLevel.
                    if (++currentLevel >= 3)
                    {
                        currentLevel = 0;
                        internalState = InternalState.Feedback;
                    }
                    else
                    {
                        internalState = InternalState.Setup;
                    }
                }
            }
            else if (internalState == InternalState.Finish)
            {
                internalState = InternalState.Blank;
                SetDemoMode(false);

                insightData = string.Empty;

                Insight_Launcher.Insight_Launcher.currentAssessment++;
                Insight_Launcher.Insight_Launcher.allowLoad = true;
                insightProgress++;
            }
            else if (internalState == InternalState.Go)
            {
                // Decrements once per second. From goCounter 3, set on leaving the instructions,
                // it reaches -1 after about four seconds (3, 2, 1, the text, then start).
                if (Time.time > goTimer)
                {
                    goCounter--;
                    goTimer = Time.time + 1;
                }

                // Starts the stage with a fresh pair and a stage deadline counted from this
                // moment. showingSymbol is false, so the next Update pass begins the visible
                // phase.
                if (goCounter < 0)
                {
                    internalState = InternalState.ShowSymbols;
                    PickSymbols(50, 50);
                    levelTimer = Time.time + Constants.LEVEL_DURATION;
                    showingSymbol = false;
                }

            }
        }

        /// <summary>
        /// Starts a new trial with the symbols already visible, skipping the hidden phase, and sets
        /// showTimer so Update hides them after showSymbolDuration.
        /// </summary>
        void NextSymbols()
        {
            PickSymbols(50, 50);
            showingSymbol = true;
            internalState = InternalState.ShowSymbols;
            clickTimer = Time.time;
            showTimer = Time.time + showSymbolDuration;
        }

        /// <summary>
        /// Draws the current state every GUI pass, handles button clicks and demo animation, and
        /// changes state for input-driven steps.
        /// </summary>
        public override void DoGUI()
        {
            if (Debug.isDebugBuild)
            {
                GUI.color = Color.white;

                // Debug-build shortcut that jumps to Finish, bypassing feedback, results and
                // sending.
                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = InternalState.Finish;
                }
            }

            GUI.skin = skin;

            switch (internalState)
            {
                // Each stage passes through Setup twice. The first pass, with goingToNextStage
                // true, calls SetupLevel, which clears it, and the second pass starts the
                // instructions.
                case InternalState.Setup:
                    if (goingToNextStage)
                    {
                        SetupLevel();
                    }
                    else
                    {
                        internalState = InternalState.Info;

                        SetDemoMode(true);

                        // Restores the starting difficulty, so the adaptation from the previous
                        // stage does not carry over.
                        showSymbolDuration = 0.15f;
                        inputWindowDuration = 2;

                        showTimer = Time.time + showSymbolDuration;
                    }
                    break;
                case InternalState.Info:
                    // When the instructions screen returns true, the demo stops and a countdown
                    // from 3 begins, with one second until the first tick.
                    if (DrawInstructionsScreen(currentLevel))
                    {
                        SetDemoMode(false);
                        goTimer = Time.time + 1;
                        goCounter = 3;
                        internalState = InternalState.Go;
                    }

                    // Demo loop: pick a pair, show it for 0.3 s, move the cursor from a random
                    // point to the centre of the correct button, and repeat once the cursor
                    // finishes.
                    switch (demoState)
                    {
                        case 0: // show symbols for a while
                            PickSymbols(50, 50);
                            demoTimer = Time.time + 0.3f;
                            demoState++;
                            break;
                        case 1:
                            if (Time.time < demoTimer)
                            {
                                DrawSymbols();
                            }
                            else
                            {
                                // Uses the same mapping as scoring: 1, the tick, when the stage's
                                // condition holds, otherwise 0, the cross.
                                int btn = 0;

                                switch (currentLevel)
                                {
                                    case 0:
                                        btn = (colorSame) ? 1 : 0;
                                        break;
                                    case 1:
                                        btn = (shapeSame) ? 1 : 0;
                                        break;
                                    case 2:
                                        btn = (colorSame && !shapeSame) ? 1 : 0;
                                        break;
                                }

                                StartCursorMovement(new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(buttonRects[btn].x + (buttonRects[btn].width * 0.5f), buttonRects[btn].y + (buttonRects[btn].height * 0.5f)), 1);
                                demoState++;
                            }
                            DrawButtons();
                            GUI.color = colorZingLightCyan;
                            Rect cat1 = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.33f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.7f), visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.2f);
                            DrawFormattedText(cat1, categoryString[currentLevel], (int)(visibleDisplayRect.width * 0.025f), FontStyle.Italic);
                            break;
                        case 2:
                            DrawButtons();
                            GUI.color = colorZingLightCyan;
                            Rect cat2 = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.33f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.7f), visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.2f);
                            DrawFormattedText(cat2, categoryString[currentLevel], (int)(visibleDisplayRect.width * 0.025f), FontStyle.Italic);
                            if (demoCursorState == CursorState.Finished)
                                demoState = 0;
                            break;
                    }
                    break;
                case InternalState.Go:
                    GUI.skin = skin;
                    DrawButtons();

                    // Pushes the stage deadline forward every pass while counting down, so the
                    // countdown uses none of the stage time.
                    levelTimer = Time.time + Constants.LEVEL_DURATION;

                    DrawLevelTimer();

                    FillColor(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), new Color(0, 0, 0, 0.5f));

                    GUI.skin.label.fontSize = (int)(visibleDisplayRect.height * 0.5f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    // Saves the label font style so it can be restored after the countdown, as the
                    // skin is shared with other drawing.
                    FontStyle tempFStyle = GUI.skin.label.fontStyle;
                    GUI.skin.label.fontStyle = FontStyle.Normal;

                    // Alpha is the time left until the next tick, so each number fades from 1 to 0
                    // over its second.
                    GUI.color = new Color(colorZingLightCyan.r, colorZingLightCyan.g, colorZingLightCyan.b, goTimer - Time.time);

                    if (goCounter > 0)
                    {
                        GUI.Label(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), goCounter.ToString());
                    }
                    else
                    {
                        GUI.Label(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), MCP.Text(3310));
                    }

                    GUI.skin.label.fontStyle = tempFStyle;

                    break;
                case InternalState.ShowSymbols:
                    DrawLevelTimer();
                    DrawButtons();

                    if (showingSymbol)
                    {
                        DrawSymbols();
                    }

                    DrawDebug();
                    break;
                case InternalState.GetInput:
                    if (goingToNextStage)
                    {
                        return;
                    }

                    DrawLevelTimer();
                    DrawButtons();
                    DrawDebug();

                    bool foundCorrect = false;

                    float clickTime = 0;

                    // An invisible button over the whole area catches any click, and the click is
                    // then hit-tested against the two button rects. Input.mousePosition counts y
                    // from the bottom, so it is flipped using the display height to match GUI
                    // coordinates.
                    if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                    {
                        float symbolSearchTime = Time.time - clickTimer;
                        clickTime = symbolSearchTime;
                        Vector2 buttonClickPosition = Vector2.zero;
                        buttonClickPosition.x = Input.mousePosition.x;
                        buttonClickPosition.y = visibleDisplayRect.height - Input.mousePosition.y;

                        int clickedButtonIndex = -1;

                        if (buttonRects[0].Contains(buttonClickPosition))
                        {
                            clickedButtonIndex = 0;
                        }

                        // Checked after the cross, so if the rects overlap the tick wins. A click
                        // outside both does nothing, and the input window keeps running.
                        if (buttonRects[1].Contains(buttonClickPosition))
                        {
                            clickedButtonIndex = 1;
                        }

                        if (clickedButtonIndex != -1)
                        {
                            // Index 1, the tick, means yes. On stage 2, only colorSame true with
                            // shapeSame false makes the tick correct; every other combination
                            // makes the cross correct.
                            switch (currentLevel)
                            {
                                case 0:
                                    if ((colorSame && clickedButtonIndex == 1) || (!colorSame && clickedButtonIndex == 0))
                                    {
                                        foundCorrect = true;
                                    }
                                    break;
                                case 1:
                                    if ((shapeSame && clickedButtonIndex == 1) || (!shapeSame && clickedButtonIndex == 0))
                                    {
                                        foundCorrect = true;
                                    }
                                    break;
                                case 2:
                                    if ((colorSame && !shapeSame && clickedButtonIndex == 1) || ((!colorSame || shapeSame) && clickedButtonIndex == 0))
                                    {
                                        foundCorrect = true;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (foundCorrect)
                            {
                                PlaySound(positive, dingPitch);
                                dingPitch += 0.02f;

                                correctAnswers++;

                                correctClickTimes.Add(symbolSearchTime);

                                // "Shortest Answer Time"
                                if (symbolSearchTime < shortestCorrectAnswerTime)
                                {
                                    shortestCorrectAnswerTime = symbolSearchTime;
                                }

                                // This adds this answer's time; WriteResults divides the sum by
                                // correctAnswers.
                                averageCorrectAnswerDisplayTime += symbolSearchTime;

                                // if more than 1 wrong has been submitted, we're also taking a look at when we got it right, therefore we add it to the list
                                if (consecutiveWrongAnswers > 1)
                                {
                                    consecutiveWrongAnswerList.Add(consecutiveWrongAnswers);
                                    consecutiveWrongAnswers = 0;
                                }

                                // Each correct answer shortens the flash and the input window by
                                // 10 ms, down to 20 ms. After five correct answers from the start,
                                // the flash is about 0.10 s and the window about 1.95 s.
                                showSymbolDuration -= 0.01f;
                                if (showSymbolDuration <= 0.02f)
                                {
                                    showSymbolDuration = 0.02f;
                                }

                                inputWindowDuration -= 0.01f;
                                if (inputWindowDuration <= 0.02f)
                                {
                                    inputWindowDuration = 0.02f;
                                }
                            }
                            else
                            {
                                PlaySound(buzzer, 1);
                                dingPitch = 1;
                                incorrectAnswers++;
                                consecutiveWrongAnswers++;

                                // Each wrong answer lengthens both by 10 ms, back up to their
                                // starting values of 0.15 s and 2 s.
                                showSymbolDuration += 0.01f;
                                if (showSymbolDuration >= 0.15f)
                                {
                                    showSymbolDuration = 0.15f;
                                }

                                inputWindowDuration += 0.01f;
                                if (inputWindowDuration >= 2f)
                                {
                                    inputWindowDuration = 2f;
                                }
                            }

                            //This is for the dot-plot graph
                            clickInfo.Add(new ClickInfo(symbolSearchTime, foundCorrect));

                            // Any button click, right or wrong, ends the trial and starts the next
                            // flash at once.
                            NextSymbols();
                        }
                    }
                    break;
                case InternalState.Feedback:
                    // When feedback is turned off, the understanding question is skipped and
                    // recorded as positive.
                    if (!getFeedback)
                    {
                        feedbackPositive = true;
                        internalState = InternalState.Results;
                    }
                    else
                    {
                        FillColor(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), new Color(0, 0, 0, 0.5f));
                        GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

                        if (GUI.Button(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
                        {
                            feedbackPositive = true;
                            internalState = InternalState.Results;
                        }

                        if (GUI.Button(new Rect(visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            internalState = InternalState.Results;
                        }
                    }
                    break;
                case InternalState.Results:
                    // hasSentData ensures the results are serialised and sent once. Later passes
                    // wait until the launcher reports it is no longer transmitting before the
                    // summary.
                    if (!hasSentData)
                    {
                        Data temp = new Data();

                        for(int i = 0; i < 3; i++)
                        {
                            temp.levelData.Add(outputData[i]);
                        }

                        temp.feedbackPositive = feedbackPositive.ToString();

                        insightData = JsonMapper.ToJson(temp);

                        StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "DividedAttention", "1.0"));
                        hasSentData = true;
                    }
                    else
                    {
                        if (!Insight_Launcher.Insight_Launcher.isTransmitting)
                        {
                            internalState = InternalState.Summary;
                        }
                    }
                    break;
                case InternalState.Summary:
                case InternalState.Finish:
                    // In debug builds the JSON stays on screen until a click. Otherwise the state
                    // goes straight to Finish, and Update then moves it to Blank.
                    if (debugEnabled)
                    {
                        DrawSummary();

                        if(GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                        {
                            internalState = InternalState.Finish;
                        }
                    }
                    else
                    {
                        internalState = InternalState.Finish;
                    }
                    break;
                case InternalState.Blank:
                    FillColor(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
                    break;
            }

            // Shows the current stage's question below the symbols during the countdown and the
            // trials.
            if (internalState == InternalState.GetInput || internalState == InternalState.ShowSymbols || internalState == InternalState.Go)
            {
                GUI.color = colorZingLightCyan;
                Rect cat = new Rect(visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.7f, visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.2f);
                DrawFormattedText(cat, categoryString[currentLevel], (int)(visibleDisplayRect.width * 0.025f), FontStyle.Italic);
            }
        }

        /// <summary>
        /// Copies the just-finished stage's counters and click lists into its output slot and
        /// derives accuracy and timing figures as strings. The guard ignores levels past the third.
        /// </summary>
        private void WriteResults()
        {
            if(currentLevel > 2)
            {
                return;
            }

            // Counts answered trials only; timeouts are not included.
            int total = incorrectAnswers + correctAnswers;

            outputData[currentLevel].stage = currentLevel + 1;
           
            outputData[currentLevel].incorrectAnswers = incorrectAnswers;
            outputData[currentLevel].correctAnswers = correctAnswers;
            outputData[currentLevel].missedAnswers = missedAnswers;

            foreach(ClickInfo ci in clickInfo)
            {
                outputData[currentLevel].ClickInfo.Add(ci);
            }
            
            foreach(int i in consecutiveWrongAnswerList)
            {
                outputData[currentLevel].consecutiveWrongAnswerList.Add(i);
            }

            float acc0to999ms = 0;    
            float acc1to2000ms = 0;
            float correctAnswerTimeAvg = 0;

            float totalOfFirst20PercentCorrect = 0;

            float overallAccuracy = 0;

            float correctAnswersUnder1Second = 0;
            float correctAnswersUnder2Seconds = 0;

            // Number of clicks treated as the first 20%, truncated, so 12 clicks give 2 and fewer
            // than 5 clicks give 0.
            int numFirst20Percent = (int)(clickInfo.Count * 0.2f);

            if (clickInfo.Count > 0)
            {
                int thingsAppended = 0;

                foreach(ClickInfo ci in clickInfo)
                {
                    // The click time is stored as a string in ClickInfo and parsed back here.
                    float time = float.Parse(ci.clickTime);

                    if(ci.correct)
                    {
                        correctAnswerTimeAvg += time;
                        overallAccuracy++;

                        if(thingsAppended < numFirst20Percent)
                        {
                            totalOfFirst20PercentCorrect += time;
                        }

                        // Correct clicks fall into one of two bands, under 1 s or from 1 s to 2 s
                        // inclusive; slower ones count in neither.
                        if (time < 1)
                        {
                            correctAnswersUnder1Second++;
                        }
                        else if (time <= 2)
                        {
                            correctAnswersUnder2Seconds++;
                        }
                    }

                    thingsAppended++;
                }

                // Share of clicks that were correct, from 0 to 1; for example, 9 correct out of 12
                // clicks gives 0.75.
                overallAccuracy /= clickInfo.Count;
                outputData[currentLevel].overallAccuracy = overallAccuracy.ToString();

                if (totalOfFirst20PercentCorrect > 0)
                {
                    // Sum of correct reaction times among the first clicks, divided by the size of
                    // that window and times 100. For example, times of 0.5 and 0.7 in a window of
                    // 2 give 60. Without correct early clicks it is not written.
                    float accuracyFirst20Percent = (totalOfFirst20PercentCorrect / (numFirst20Percent)) * 100.0f;
                    outputData[currentLevel].accuracyFirst20percent = accuracyFirst20Percent.ToString();
                }

                if (correctAnswersUnder1Second > 0)
                {
                    // Percentage of answered trials that were correct in under a second; for
                    // example, 6 out of 12 gives 50.
                    acc0to999ms = (correctAnswersUnder1Second / total) * 100.0f;
                }

                if (correctAnswersUnder2Seconds > 0)
                {
                    acc1to2000ms = (correctAnswersUnder2Seconds / total) * 100.0f;
                }
                
                // The divisor equals the number of correct clicks; with clicks but none correct,
                // this float division is 0 by 0 and gives NaN.
                correctAnswerTimeAvg /= correctClickTimes.Count;

            }

            outputData[currentLevel].accuracy0to1000ms = acc0to999ms.ToString();
            outputData[currentLevel].accuracy1001to2000ms = acc1to2000ms.ToString();
            outputData[currentLevel].avgCorrectAnswerTime = correctAnswerTimeAvg.ToString();

            // Float division again, so a stage with no correct answers writes NaN.
            outputData[currentLevel].averageCorrectAnswerDisplayTime = (averageCorrectAnswerDisplayTime / correctAnswers).ToString();
            outputData[currentLevel].shortestCorrectAnswerTime = shortestCorrectAnswerTime.ToString();
        }

        /// <summary>
        /// Shows the JSON split on commas, one piece per line, in a scroll view. For a 1600 by 900
        /// area, the font is 32 and the lines are about 28 pixels apart.
        /// </summary>
        private void DrawSummary()
        {
            float height = 0;
            float padding = 0;
            float linesPerPage = 50;
            float textHeight = (int)(visibleDisplayRect.width / linesPerPage);

            GUI.skin.label.fontSize = (int)textHeight;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.white;

            string[] substrings = insightData.Split(',');

            scrollPosition = GUI.BeginScrollView(new Rect(
                visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f),
                scrollPosition, new Rect(
                0, 0, visibleDisplayRect.width * 0.6f, (substrings.Length + 2) * (visibleDisplayRect.height / textHeight)));

            foreach (string s in substrings)
            {
                GUI.Label(new Rect(padding, visibleDisplayRect.height * 0.05f + height, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height / (textHeight / 2)), s);
                height += (visibleDisplayRect.height / textHeight);
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Mutable colour and shape pair. The == and != operators compare both fields; the colour
        /// comparison uses UnityEngine.Color's own equality.
        /// </summary>
        public class Symbol
        {
            private Color color;
            private int shape;

            public Symbol()
            {
                Set(Color.white, 0);
            }

            public Symbol(Color c, int s)
            {
                Set(c, s);
            }

            public void Set(Color c, int s)
            {
                color = c;
                shape = s;
            }

            public void Set(Symbol s)
            {
                color = s.color;
                shape = s.shape;
            }

            public override bool Equals(object o)
            {
                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public Color ColorValue
            {
                get { return color; }
                set { color = value; }
            }

            public int ShapeValue
            {
                get { return shape; }
                set { shape = value; }
            }

            /// <summary>
            /// Gives an arbitrary RGB colour and a shape index from 0 to Constants.NUM_SHAPES minus
            /// 1; PickSymbols replaces the colour with a palette entry.
            /// </summary>
            public void SetRandom()
            {
                ColorValue = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                ShapeValue = Random.Range(0, Constants.NUM_SHAPES);
            }

            public static bool operator ==(Symbol sym1, Symbol sym2)
            {
                return (sym1.color == sym2.color && sym1.shape == sym2.shape);
            }

            public static bool operator !=(Symbol sym1, Symbol sym2)
            {
                return (sym1.color != sym2.color || sym1.shape != sym2.shape);
            }
        }

        /// <summary>
        /// Normal run order: Setup, Info, Go, then ShowSymbols and GetInput alternating. This
        /// repeats from Setup for each stage, and after three stages comes Feedback, Results,
        /// Summary, Finish and finally Blank.
        /// </summary>
        public enum InternalState
        {
            Setup,
            Info,
            Go,
            ShowSymbols,
            GetInput,
            Feedback,
            Results,
            Summary,
            Finish,
            Blank,
        }
    }
}
