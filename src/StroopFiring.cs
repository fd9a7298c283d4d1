/*
 * Runs a falling-word colour game as a MonoBehaviour screen. The player taps one of five
 * paint-tube objects, whose colour name is the answer, and the word factory on spawnObject checks
 * that answer. Start and the start button run Reset, AssignActiveTubes and SetUpRules, then stay
 * paused until Update's four-second countdown unpauses play. Each frame, Update spawns words on a
 * timer, sends pressed tubes to SubmitAnswer, changes word speed and release rate from fast
 * streaks and misses, and ends the round by word count or by time limit. The camera position also
 * serves as the screen state, and DoGUI draws the HUD, the countdown and the tutorial popups.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class StroopFiring : MenuScreen
{

    /// <summary>
    /// Cached screen rectangle for DoGUI. It stays zero-sized until the first DoGUI call fills it
    /// from Screen.width and Screen.height.
    /// </summary>
    Rect screenSize;
    public Camera gameCamera;
    public GameObject pauseButton, startButton, resetButton, tutorialButton, easy10WGO, easy25WGO, backGO;
    public GameObject spawnObject, playerObject;
    /// <summary>
    /// Fetched from the button objects in Start. Update polls buttonP, buttonS and buttonT each
    /// frame and clears their pressed flag after acting; buttonRe is only cleared, once, in Start.
    /// </summary>
    ColourButton buttonP, buttonS, buttonRe, buttonT;
    GameObject blueTube, greenTube, redTube, purpleTube, orangeTube;

    StroopWordFactory wordFactory;

    /// <summary>
    /// Template tubes, one per colour, rebuilt by AddPaintTubes. AssignActiveTubes clones these
    /// into the scene.
    /// </summary>
    public List<PaintTubes> paintBox = new List<PaintTubes>();
    /// <summary>
    /// Live tube clones. Update passes a tube's index in this list to SubmitAnswer as indexOfTube,
    /// so the index must match an entry here.
    /// </summary>
    public List<PaintTubes> activePaintTubes = new List<PaintTubes>();

    public Text textFinalScore;
    /// <summary>
    /// Base gap in seconds between spawned words. Timed rounds subtract wordReleaseOffset from it.
    /// </summary>
    float timeToNextWord;
    /// <summary>
    /// Seconds since the last spawn. It is reset to 0 on each spawn.
    /// </summary>
    float timer;
    Texture tempTex;

    #region Variables
    int score;
    /// <summary>
    /// Upper limit for wordSpeedOffset, not for the total speed. With medium60S's base of 2.0 and
    /// cap of 4.0, words can reach 6.0.
    /// </summary>
    float maxWordSpeed;
    float baseWordSpeed;
    int consecutiveCorrect;
    /// <summary>
    /// Correct answers in a row given while GetLowestWordPosition was above GetMidPoint. Each
    /// multiple of three triggers a speed-up in Update.
    /// </summary>
    int consecutiveFastCorrect;
    /// <summary>
    /// Latch that makes a speed-up fire once per multiple of three. Update sets it after speeding
    /// up, and the next correct answer clears it.
    /// </summary>
    bool addedToMultiplier = false;
    /// <summary>
    /// Mirrors the pause state that IsPaused also pushes to the word factory. While true, Update
    /// skips spawning, timing, tube polling and speed-ups.
    /// </summary>
    bool hasPaused = true;
    /// <summary>
    /// Off in the tutorial, where DoGUI creates the words itself. The tutorial's Play button turns
    /// it back on.
    /// </summary>
    bool enableAutoWordGen = true;
    /// <summary>
    /// Added to baseWordSpeed for every new or re-sped word. Fast streaks raise it, and wrong or
    /// missed answers lower it; those lowering paths never take it below 0.
    /// </summary>
    float wordSpeedOffset = 0.1f;
    /// <summary>
    /// Step size for wordSpeedOffset. Only the medium60S case in SetUpRules assigns it, so other
    /// modes keep its last value, which is 0 until medium60S rules have run.
    /// </summary>
    float wordSpeedMultiplier;
    int baseCorrectAnswerScore;
    /// <summary>
    /// Points for each correct answer. It grows by speedUpScoreIncrease on each full speed-up step
    /// and shrinks on mistakes, but a shrink is applied only when the result stays above
    /// baseCorrectAnswerScore.
    /// </summary>
    int currentCorrectAnswerScore;
    int incorrectAnswerScore;
    /// <summary>
    /// When maxWordsToShow is above 0, the round is limited by the number of words spawned. At 0 it
    /// is limited by timeLimit instead. This choice switches spawning, speed changes, the HUD text
    /// and the end check.
    /// </summary>
    int currentWordCount;
    int maxWordsToShow;
    /// <summary>
    /// Seconds left in a timed round. resetTimeLimit keeps the starting value that Reset restores.
    /// </summary>
    float timeLimit;
    float resetTimeLimit;

    #region DataPoints
    /// <summary>
    /// Per-round statistics that SendBrainSkillScore serialises. Answers given in tutorial mode are
    /// never recorded here.
    /// </summary>
    List<float> reactionTimes = new List<float>();
    int correctAnswerTotal = 0;
    int answersTotal = 0;
    int currentWrongStreak = 0;
    int biggestWrongStreak = 0;
    #endregion

    /// <summary>
    /// Set when a speed-up hits either cap. It blocks further speed-ups until a wrong or missed
    /// answer clears it.
    /// </summary>
    bool maxSpeedIncreaseReached;

    #region Countdown
    /// <summary>
    /// Counts down from 4 seconds while the game view is shown and play has not started. Update
    /// maps its whole-second part to the 3, 2, 1 and GO labels.
    /// </summary>
    float countdownTimer = 4.0f;
    CountDownValue countDownValue = CountDownValue.start;
    #endregion

    private Texture toggleUp;

    #region CameraPositions
    /// <summary>
    /// The camera position acts as the screen selector. Update runs the countdown, and DoGUI draws
    /// the HUD, only when the camera sits exactly at gameCameraPos, so moving it to one of the
    /// other points switches menus.
    /// </summary>
    Vector3 mainMenuCameraPos = new Vector3(-40, 1, -10);
    Vector3 settingsMenuCameraPos = new Vector3(-40, 21, -10);
    Vector3 gameCameraPos = new Vector3(0, 1, -10);
    Vector3 finalScoreMenuCameraPos = new Vector3(40, 1, -10);
    #endregion

    public GameMode gameMode = GameMode.medium60S;
    public int tutorialStep = 0;

    /// <summary>
    /// Seconds trimmed off timeToNextWord in timed rounds. It grows by wordReleaseMultiplier per
    /// speed-up, up to maxWordReleaseSpeed.
    /// </summary>
    float wordReleaseOffset;
    float maxWordReleaseSpeed;
    float wordReleaseMultiplier;

    /// <summary>
    /// False while the countdown runs. Tutorial sets it true so the countdown is skipped.
    /// </summary>
    bool gameHasStarted;

    //Special Colours
    bool redActive = true;
    /// <summary>
    /// These flags and redActive above all start true, and the shown code never clears one, so
    /// AssignActiveTubes creates a tube for every colour in paintBox.
    /// </summary>
    bool blueActive = true;
    bool greenActive = true;
    bool orangeActive = true;
    bool purpleActive = true;

    /// <summary>
    /// Bonus added to currentCorrectAnswerScore per speed-up. Only the medium60S case (30) and the
    /// tutorial case (0) set it.
    /// </summary>
    int speedUpScoreIncrease;
    #endregion

    /// <summary>
    /// Builds a template object with a sprite renderer, a 2D box collider and a ColourButton, then
    /// records it with its colour name in paintBox. It then passes the object to Destroy, which
    /// Unity carries out at the end of the current frame.
    /// </summary>
    public void AddTube(string colour, Sprite sprite)
    {
        var tubeGO = new GameObject();
        var tubeSprite = tubeGO.AddComponent<SpriteRenderer>();
        tubeSprite.sprite = sprite;
        tubeGO.AddComponent<BoxCollider2D>();
        tubeGO.AddComponent<ColourButton>();
        var tube = new PaintTubes();
        tube.tube = tubeGO;
        tube.colourButton = tubeGO.GetComponent<ColourButton>();
        tube.colour = colour;
        paintBox.Add(tube);
        Destroy(tubeGO);
    }

    #region Button Callbacks
    /// <summary>
    /// Each mode callback only records the mode and moves the camera back to the main menu
    /// position. The rules for that mode take effect when the start-button handler in Update next
    /// runs SetUpRules.
    /// </summary>
    public void Easy10Word()
    {
        gameMode = GameMode.easy10W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Easy25Word()
    {
        gameMode = GameMode.easy25W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Easy30Sec()
    {
        gameMode = GameMode.easy30S;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Medium25Word()
    {
        gameMode = GameMode.medium25W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Medium50Word()
    {
        gameMode = GameMode.medium50W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Medium60Sec()
    {
        gameMode = GameMode.medium60S;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Hard25Word()
    {
        gameMode = GameMode.hard25W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Hard50Word()
    {
        gameMode = GameMode.hard50W;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void Hard90Sec()
    {
        gameMode = GameMode.hard90S;
        gameCamera.transform.position = mainMenuCameraPos;
    }
    public void BackToMenu()
    {
        gameCamera.transform.position = mainMenuCameraPos;
    }

    /// <summary>
    /// Re-enables this component and sets the camera's target texture to null so it renders to the
    /// screen. It also restores the default mode.
    /// </summary>
    public void Enable()
    {
        enabled = true;
        gameCamera.targetTexture = null;
        gameMode = GameMode.medium60S;
    }

    /// <summary>
    /// Switches to the tutorial with no countdown. gameHasStarted is set so Update skips the
    /// countdown, automatic spawning stops, and DoGUI's tutorial steps restart at 0.
    /// </summary>
    public void Tutorial()
    {
        gameMode = GameMode.tutorial;
        enableAutoWordGen = false;
        gameHasStarted = true;
        tutorialStep = 0;
        HideAllAvatars();
        // Without user info no avatar is shown. Instead, an empty GameObject is created as
        // coachObject and the coach flag is set, so the rotation below always has an object to
        // turn.
        if (MCP.userInfo != null) { ShowAndMoveAvatar(maleAvatar, new Vector3(1.1f, -1.9f, 1.8f)); }
        else { coachObject = new GameObject(); MCP.coachIsUp = true; }
        if (coachObject != null)
        {
            coachObject.transform.localEulerAngles = new Vector3(0, 210, 0);
        }
    }

    #endregion

    #region Main Methods
    // Use this for initialization
    void Start()
    {
        // Init comes from the base class. The first AddPaintTubes, AssignActiveTubes, SetUpRules
        // and ClearActivePaintTubes pass builds the tube clones and then removes them. The scene
        // is set up again below, after wordFactory is fetched.
        Init();
        if (GameObject.Find("BGCanvas") != null && GameObject.Find("BGPlane") != null)
        {
            var canvas = GameObject.Find("BGCanvas").GetComponent<Canvas>();
            // The background plane is scaled to one eighth of the canvas pixel size. For example,
            // a 1920×1080 canvas gives a scale of 240 × 1 × 135.
            GameObject.Find("BGPlane").transform.localScale = new Vector3(canvas.pixelRect.width / 8, 1, canvas.pixelRect.height / 8);
        }
        // Arrow texture for the button that returns from tutorial step 10 to step 8.
        toggleUp = Resources.Load("GUI/toggle_triangle_up") as Texture;

        AddPaintTubes();
        AssignActiveTubes();
        SetUpRules();
        ClearActivePaintTubes();

        buttonP = pauseButton.GetComponent<ColourButton>();
        buttonS = startButton.GetComponent<ColourButton>();
        buttonRe = resetButton.GetComponent<ColourButton>();
        buttonT = tutorialButton.GetComponent<ColourButton>();
        // wordFactory must be assigned before Reset, ClearWords and IsPaused below, because each
        // of them calls into it.
        wordFactory = spawnObject.GetComponent<StroopWordFactory>();
        buttonRe.SetIsPressed(false);
        // Same sequence as the start button in Update: reset state, spawn tubes, apply the mode
        // rules, then hold paused with gameHasStarted false so Update's countdown starts once the
        // camera is at gameCameraPos.
        Reset();
        wordFactory.ClearWords();
        AssignActiveTubes();
        SetUpRules();
        buttonS.SetIsPressed(false);
        IsPaused(true);
        gameHasStarted = false;
        gameCamera.transform.position = gameCameraPos;
    }

    /// <summary>
    /// Replaces paintBox with five fresh templates in the order Blue, Green, Red, Purple, Orange.
    /// Resources.Load returns null for a missing path, which gives that tube a sprite renderer with
    /// no sprite.
    /// </summary>
    public void AddPaintTubes()
    {
        paintBox = new List<PaintTubes>();
        #region Load
        //Add All Preloaded Blue Tubes
        AddTube("Blue", Resources.Load("Stroop Firing Assets/Tubes/Tube(Blue)", typeof(Sprite)) as Sprite);

        //Add All Preloaded Green Tubes
        AddTube("Green", Resources.Load("Stroop Firing Assets/Tubes/Tube(Green)", typeof(Sprite)) as Sprite);

        //Add All Preloaded Red Tubes
        AddTube("Red", Resources.Load("Stroop Firing Assets/Tubes/Tube(Red)", typeof(Sprite)) as Sprite);

        //Add All Preloaded Purple Tubes
        AddTube("Purple", Resources.Load("Stroop Firing Assets/Tubes/Tube(Purple)", typeof(Sprite)) as Sprite);

        //Add All Preloaded Orange Tubes
        AddTube("Orange", Resources.Load("Stroop Firing Assets/Tubes/Tube(Orange)", typeof(Sprite)) as Sprite);
        #endregion
    }

    /// <summary>
    /// Clones each enabled template into the scene at a fixed spot for its colour, halves its x and
    /// y scale, turns its collider into an enabled trigger sized for that tube, and enables its
    /// ColourButton. Clones are appended in paintBox order, so with every colour on the indexes are
    /// Blue 0, Green 1, Red 2, Purple 3, Orange 4. The list is replaced without destroying earlier
    /// clones; each caller in this class clears it first, directly or through Reset.
    /// </summary>
    public void AssignActiveTubes()
    {
        activePaintTubes = new List<PaintTubes>();
        for (int i = 0; i < paintBox.Count; i++)
        {
            if (paintBox[i].colour == "Red" && redActive)
            {
                var TubeGO = Instantiate(paintBox[i].tube, new Vector3(2.75f, -2.86f, 5), Quaternion.identity) as GameObject;
                // Only x and y are halved; z keeps the template's value.
                TubeGO.transform.localScale = new Vector3(0.5f, 0.5f, TubeGO.transform.localScale.z);
                var ColliderGO = TubeGO.GetComponent<BoxCollider2D>();
                ColliderGO.enabled = true;
                ColliderGO.isTrigger = true;
                ColliderGO.size = new Vector2(4.2f, 5.2f);
                var TubeData = new PaintTubes();
                TubeData.tube = TubeGO;
                TubeData.colourButton = TubeGO.GetComponent<ColourButton>();
                TubeData.colour = paintBox[i].colour;
                TubeData.colourButton.enabled = true;
                activePaintTubes.Add(TubeData);
            }
            if (paintBox[i].colour == "Blue" && blueActive)
            {
                var TubeGO = Instantiate(paintBox[i].tube, new Vector3(-0.21f, -2.93f, 5), Quaternion.identity) as GameObject;
                TubeGO.transform.localScale = new Vector3(0.5f, 0.5f, TubeGO.transform.localScale.z);
                var ColliderGO = TubeGO.GetComponent<BoxCollider2D>();
                ColliderGO.enabled = true;
                ColliderGO.isTrigger = true;
                ColliderGO.size = new Vector2(4.0f, 5.2f);
                var TubeData = new PaintTubes();
                TubeData.tube = TubeGO;
                TubeData.colourButton = TubeGO.GetComponent<ColourButton>();
                TubeData.colour = paintBox[i].colour;
                TubeData.colourButton.enabled = true;
                activePaintTubes.Add(TubeData);
            }
            if (paintBox[i].colour == "Green" && greenActive)
            {
                var TubeGO = Instantiate(paintBox[i].tube, new Vector3(5.67f, -2.83f, 5), Quaternion.identity) as GameObject;
                TubeGO.transform.localScale = new Vector3(0.5f, 0.5f, TubeGO.transform.localScale.z);
                var ColliderGO = TubeGO.GetComponent<BoxCollider2D>();
                ColliderGO.enabled = true;
                ColliderGO.isTrigger = true;
                ColliderGO.size = new Vector2(5.0f, 5.2f);
                var TubeData = new PaintTubes();
                TubeData.tube = TubeGO;
                TubeData.colourButton = TubeGO.GetComponent<ColourButton>();
                TubeData.colour = paintBox[i].colour;
                TubeData.colourButton.enabled = true;
                activePaintTubes.Add(TubeData);
            }
            if (paintBox[i].colour == "Orange" && orangeActive)
            {
                var TubeGO = Instantiate(paintBox[i].tube, new Vector3(-3.25f, -2.83f, 5), Quaternion.identity) as GameObject;
                TubeGO.transform.localScale = new Vector3(0.5f, 0.5f, TubeGO.transform.localScale.z);
                var ColliderGO = TubeGO.GetComponent<BoxCollider2D>();
                ColliderGO.enabled = true;
                ColliderGO.isTrigger = true;
                ColliderGO.size = new Vector2(4.2f, 5.2f);
                var TubeData = new PaintTubes();
                TubeData.tube = TubeGO;
                TubeData.colourButton = TubeGO.GetComponent<ColourButton>();
                TubeData.colour = paintBox[i].colour;
                TubeData.colourButton.enabled = true;
                activePaintTubes.Add(TubeData);
            }
            if (paintBox[i].colour == "Purple" && purpleActive)
            {
                var TubeGO = Instantiate(paintBox[i].tube, new Vector3(-6.1f, -2.85f, 5), Quaternion.identity) as GameObject;
                TubeGO.transform.localScale = new Vector3(0.5f, 0.5f, TubeGO.transform.localScale.z);
                var ColliderGO = TubeGO.GetComponent<BoxCollider2D>();
                ColliderGO.enabled = true;
                ColliderGO.isTrigger = true;
                ColliderGO.size = new Vector2(5.0f, 5.2f);
                var TubeData = new PaintTubes();
                TubeData.tube = TubeGO;
                TubeData.colourButton = TubeGO.GetComponent<ColourButton>();
                TubeData.colour = paintBox[i].colour;
                TubeData.colourButton.enabled = true;
                activePaintTubes.Add(TubeData);
            }
        }
    }

    /// <summary>
    /// Destroys each live clone that still exists, then empties the list. Unity's overloaded null
    /// check skips clones that were already destroyed.
    /// </summary>
    public void ClearActivePaintTubes()
    {
        for (int i = 0; i < activePaintTubes.Count; i++)
        {
            if (activePaintTubes[i].tube != null)
            {
                Destroy(activePaintTubes[i].tube);
            }
        }
        activePaintTubes = new List<PaintTubes>();
    }

    /// <summary>
    /// Returns round state and statistics to their starting values and rebuilds the tubes and
    /// words. It unpauses, but every caller in this class pauses again right after. wordSpeedOffset
    /// is zeroed here, so easy30S, medium60S and hard90S, whose cases set no offset, start at 0,
    /// while other modes get their case value because SetUpRules runs after Reset.
    /// currentCorrectAnswerScore is not restored here.
    /// </summary>
    private void Reset()
    {
        currentWordCount = 0;
        timer = 0;
        timeToNextWord = 0;
        IsPaused(false);
        score = 0;
        // resetTimeLimit still holds the previous mode's value at this point. Callers then run
        // SetUpRules, which overwrites timeLimit.
        timeLimit = resetTimeLimit;
        wordReleaseOffset = 0;
        wordSpeedOffset = 0;
        //DataPoints
        reactionTimes = new List<float>();
        answersTotal = 0;
        correctAnswerTotal = 0;
        currentWrongStreak = 0;
        biggestWrongStreak = 0;


        maxSpeedIncreaseReached = false;
        ClearActivePaintTubes();
        AddPaintTubes();
        wordFactory.ClearAll();
    }

    private void Settings_Screen()
    {
    }
    #endregion

    #region Answer Checking
    /// <summary>
    /// Scores one tube press against the word factory. A correct answer adds
    /// currentCorrectAnswerScore and extends the streaks. A wrong answer adds incorrectAnswerScore,
    /// breaks the streaks and, in timed rounds, steps speed, release rate and reward back down.
    /// Statistics and answersTotal change only outside the tutorial. indexOfTube must be a valid
    /// index into activePaintTubes.
    /// </summary>
    public void SubmitAnswer(string answer, int indexOfTube)
    {
        // At tutorial step 5, DoGUI pauses the word at the midpoint; any answer resumes it.
        if (tutorialStep == 5)
        {
            wordFactory.SetPauseState(false);
        }
        if (wordFactory.CheckSubmittedAnswer(answer))
        {
            if (gameMode != GameMode.tutorial)
            {
                reactionTimes.Add(wordFactory.GetTimeToCorrectAnswer());
                correctAnswerTotal++;
                currentWrongStreak = 0;
            }
            activePaintTubes[indexOfTube].colourButton.SetIsPressed(false);
            score = score + currentCorrectAnswerScore;
            consecutiveCorrect++;
            // An answer counts as fast when GetLowestWordPosition is above GetMidPoint. Otherwise
            // the fast streak restarts at 0, while consecutiveCorrect keeps counting.
            if (wordFactory.GetLowestWordPosition() > wordFactory.GetMidPoint())
            {
                consecutiveFastCorrect = consecutiveFastCorrect + 1;
            }
            else {
                consecutiveFastCorrect = 0;
                Debug.Log("Streak Broken");
            }
            // Clearing the latch lets Update apply another speed-up when the fast streak next
            // reaches a multiple of three.
            addedToMultiplier = false;
            // A correct answer at step 5 moves the tutorial on to step 6.
            if (tutorialStep == 5)
            {
                tutorialStep++;
            }
        }
        else
        {
            if (gameMode != GameMode.tutorial)
            {
                currentWrongStreak++;
                if (currentWrongStreak > biggestWrongStreak)
                {
                    biggestWrongStreak = currentWrongStreak;
                }
            }

            activePaintTubes[indexOfTube].colourButton.SetIsPressed(false);
            score = score + incorrectAnswerScore;
            consecutiveCorrect = 0;
            consecutiveFastCorrect = 0;
            Debug.Log("Streak Broken");

            // The offset drops one step here and, in timed rounds, can drop a second step below.
            // Medium60S example with speed 0.6, step 0.2, release 0.05 and release step 0.025:
            // this line gives 0.4; then 0.05−0.025≥0 and 0.4−0.2≥0, so release becomes 0.025,
            // speed 0.2, and the reward falls by 30 if it stays above 100.
            wordSpeedOffset = Mathf.Max(0, wordSpeedOffset - wordSpeedMultiplier);
            // Word-count rounds keep their release rate and reward; only the single step above
            // applies to them.
            if (maxWordsToShow > 0)
            {
                //Do Nothing
            }
            else if (wordReleaseOffset - wordReleaseMultiplier >= 0)
            {
                if (wordSpeedOffset - wordSpeedMultiplier >= 0)
                {
                    wordReleaseOffset = wordReleaseOffset - wordReleaseMultiplier;
                    wordSpeedOffset = wordSpeedOffset - wordSpeedMultiplier;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
                else
                {
                    // There is not enough speed offset left for a second step, so it is floored at
                    // 0, while the release rate and reward still step down.
                    wordReleaseOffset = wordReleaseOffset - wordReleaseMultiplier;
                    wordSpeedOffset = 0;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
            }
            else
            {
                if (wordSpeedOffset - wordSpeedMultiplier >= 0)
                {
                    wordReleaseOffset = 0;
                    wordSpeedOffset = wordSpeedOffset - wordSpeedMultiplier;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
                else
                {
                    // Both offsets are floored at 0, and the reward is left unchanged.
                    wordReleaseOffset = 0;
                    wordSpeedOffset = 0;
                }
            }
            // A wrong answer at step 5 sends the tutorial to step 4's retry popup.
            if (tutorialStep == 5)
            {
                tutorialStep = 4;
            }
            // Every word on screen switches to the new speed. Clearing maxSpeedIncreaseReached
            // allows speed-ups again.
            wordFactory.ChangeAllWordsSpeed(baseWordSpeed + wordSpeedOffset);
            maxSpeedIncreaseReached = false;
            Debug.Log("Speed Down");
        }
        // answersTotal counts right and wrong presses here; Update adds misses separately.
        if (gameMode != GameMode.tutorial)
        {
            answersTotal++;
        }
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        EnableFullScreenButton(false);

        // The countdown runs only while the camera is at the game position and play has not
        // started. Trace: at 3.5 s, (int) gives 3 and 3%3 is 0, so "3"; at 2.5 s, 2%3 is 2 and 2%2
        // is 0, so "2"; at 1.5 s, 1%3 and 1%2 are 1 and 1%1 is 0, so "1"; between 1 and 0 it shows
        // GO; at 0 or below, play unpauses.
        if (gameCamera.transform.position == gameCameraPos)
        {
            if (!gameHasStarted)
            {
                countdownTimer -= Time.deltaTime;
                if (countdownTimer > 1)
                {
                    if (((int)countdownTimer) % 3 == 0)
                    {
                        countDownValue = CountDownValue.three;
                    }
                    else if (((int)countdownTimer) % 2 == 0)
                    {
                        countDownValue = CountDownValue.two;
                    }
                    else if (((int)countdownTimer) % 1 == 0)
                    {
                        countDownValue = CountDownValue.one;
                    }
                }
                else if (countdownTimer > 0)
                {
                    countDownValue = CountDownValue.go;
                }
                else
                {
                    Debug.Log("Game has started");
                    countDownValue = CountDownValue.start;
                    IsPaused(false);
                    // The timer is preset to the spawn gap, and the unpaused block below adds
                    // deltaTime in this same frame, so the first word spawns immediately.
                    timer = timeToNextWord;
                    gameHasStarted = true;
                }
            }
            else
            {
                // While play is running, the countdown is held at 4 so that a later restart counts
                // the full four seconds.
                countdownTimer = 4.0f;
            }
        }
        else
        {
            //DoNothing
        }

        Settings_Screen();

        if (gameMode == GameMode.tutorial)
        {
            TutorialMode();
        }
        // Spawning, timing, tube polling and speed-ups all stop while paused.
        if (!hasPaused)
        {
            timer += Time.deltaTime;
            // timeLimit counts down in every mode and is clamped at 0, but only timed rounds read
            // it, for spawning and for the end check.
            if (timeLimit > 0)
            {
                timeLimit = timeLimit - Time.deltaTime;
            }
            else
            {
                timeLimit = 0.0f;
            }
            if (enableAutoWordGen)
            {
                // Word-count rounds spawn every timeToNextWord seconds until maxWordsToShow words
                // exist. Timed rounds shorten the gap by wordReleaseOffset and stop spawning when
                // time runs out. For example, medium60S at its release cap spawns roughly every
                // 1.10 − 0.5 = 0.6 s.
                if (maxWordsToShow > 0)
                {
                    if ((timer > timeToNextWord) && (currentWordCount < maxWordsToShow))
                    {
                        wordFactory.CreateRandomWord(baseWordSpeed + wordSpeedOffset);
                        currentWordCount++;
                        timer = 0;
                    }
                }
                else
                {
                    if ((timer > timeToNextWord - wordReleaseOffset) && (timeLimit > 0))
                    {
                        wordFactory.CreateRandomWord(baseWordSpeed + wordSpeedOffset);
                        currentWordCount++;
                        timer = 0;
                    }
                }
            }

            // Each pressed tube becomes an uppercase colour answer, and SubmitAnswer clears that
            // tube's pressed flag. Several tubes pressed in the same frame are each scored, in
            // list order.
            for (int i = 0; i < activePaintTubes.Count; i++)
            {
                if (activePaintTubes[i].colourButton.GetIsPressed())
                {
                    if (activePaintTubes[i].colour == "Red")
                    {
                        SubmitAnswer("RED", i);
                    }
                    if (activePaintTubes[i].colour == "Blue")
                    {
                        SubmitAnswer("BLUE", i);
                    }
                    if (activePaintTubes[i].colour == "Green")
                    {
                        SubmitAnswer("GREEN", i);
                    }
                    if (activePaintTubes[i].colour == "Purple")
                    {
                        SubmitAnswer("PURPLE", i);
                    }
                    if (activePaintTubes[i].colour == "Orange")
                    {
                        SubmitAnswer("ORANGE", i);
                    }
                }
            }
            // Fires once each time the fast streak reaches 3, 6, 9 and so on; the latch stops it
            // repeating on later frames. Medium60S from zero: release goes 0→0.025, speed 0→0.2,
            // reward 100→130. If a step would pass a cap, that offset is set to its cap, the other
            // offset still steps, the reward does not grow, and maxSpeedIncreaseReached blocks
            // further steps.
            if (consecutiveFastCorrect != 0 && consecutiveFastCorrect % 3 == 0 && addedToMultiplier == false)
            {
                // Word-count rounds change no offsets, but words are still re-sped below and the
                // latch is still set.
                if (maxWordsToShow > 0)
                {
                    //Do Nothing
                }
                else
                {
                    if (!maxSpeedIncreaseReached)
                    {
                        if (wordReleaseOffset + wordReleaseMultiplier <= maxWordReleaseSpeed)
                        {
                            if (wordSpeedOffset + wordSpeedMultiplier <= maxWordSpeed)
                            {
                                wordReleaseOffset = wordReleaseOffset + wordReleaseMultiplier;
                                wordSpeedOffset = wordSpeedOffset + wordSpeedMultiplier;
                                currentCorrectAnswerScore += speedUpScoreIncrease;
                            }
                            else
                            {
                                wordSpeedOffset = maxWordSpeed;
                                wordReleaseOffset = wordReleaseOffset + wordReleaseMultiplier;
                                maxSpeedIncreaseReached = true;
                                Debug.Log("Hit Max Word Speed");
                            }
                        }
                        else
                        {
                            if (wordSpeedOffset + wordSpeedMultiplier <= maxWordSpeed)
                            {
                                wordSpeedOffset = wordSpeedOffset + wordSpeedMultiplier;
                                wordReleaseOffset = maxWordReleaseSpeed;
                                maxSpeedIncreaseReached = true;
                                Debug.Log("Hit Max Release Speed");
                            }
                            else
                            {
                                wordSpeedOffset = maxWordSpeed;
                                wordReleaseOffset = maxWordReleaseSpeed;
                                maxSpeedIncreaseReached = true;
                                Debug.Log("Hit Max Word & Release Speed");
                            }
                        }
                    }
                }

                wordFactory.ChangeAllWordsSpeed(baseWordSpeed + wordSpeedOffset);
                addedToMultiplier = true;
                Debug.Log("Speed Up");
            }
        }

        // Missed words are checked even while paused. A miss costs the same score and speed
        // step-down as a wrong press. Outside the tutorial it also extends the wrong streak and
        // counts as an answer, but it adds no reaction time and does not change tutorial steps.
        if (wordFactory.CheckForMissedAnswer())
        {
            score = score + incorrectAnswerScore;
            consecutiveCorrect = 0;
            consecutiveFastCorrect = 0;
            Debug.Log("Streak Broken");

            wordSpeedOffset = Mathf.Max(0, wordSpeedOffset - wordSpeedMultiplier);
            if (maxWordsToShow > 0)
            {
                //Do Nothing
            }
            else if (wordReleaseOffset - wordReleaseMultiplier >= 0)
            {
                if (wordSpeedOffset - wordSpeedMultiplier >= 0)
                {
                    wordReleaseOffset = wordReleaseOffset - wordReleaseMultiplier;
                    wordSpeedOffset = wordSpeedOffset - wordSpeedMultiplier;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
                else
                {
                    wordReleaseOffset = wordReleaseOffset - wordReleaseMultiplier;
                    wordSpeedOffset = 0;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
            }
            else
            {
                if (wordSpeedOffset - wordSpeedMultiplier >= 0)
                {
                    wordReleaseOffset = 0;
                    wordSpeedOffset = wordSpeedOffset - wordSpeedMultiplier;
                    if (currentCorrectAnswerScore - speedUpScoreIncrease > baseCorrectAnswerScore)
                    {
                        currentCorrectAnswerScore -= speedUpScoreIncrease;
                    }
                }
                else
                {
                    wordReleaseOffset = 0;
                    wordSpeedOffset = 0;
                }
            }

            if (gameMode != GameMode.tutorial)
            {
                currentWrongStreak++;
                if (currentWrongStreak > biggestWrongStreak)
                {
                    biggestWrongStreak = currentWrongStreak;
                }
                answersTotal++;
            }

            wordFactory.ChangeAllWordsSpeed(baseWordSpeed + wordSpeedOffset);
            maxSpeedIncreaseReached = false;
            Debug.Log("Speed Down");
        }
        // Penalties can push the score below zero; it is clamped back to 0 once per frame here,
        // before DoGUI draws it.
        if (score < 0)
        {
            score = 0;
        }
        // Each press of the pause button toggles the pause state once, then the button is
        // released.
        if (buttonP.GetIsPressed())
        {
            buttonP.SetIsPressed(false);
            IsPaused(!hasPaused);
        }
        // Starts a new round with the currently selected mode: reset state, rebuild tubes, apply
        // rules, then pause with gameHasStarted false and the camera at the game position, so the
        // countdown begins.
        if (buttonS.GetIsPressed())
        {
            Reset();
            wordFactory.ClearWords();
            AssignActiveTubes();
            SetUpRules();
            buttonS.SetIsPressed(false);
            IsPaused(true);
            gameHasStarted = false;
            gameCamera.transform.position = gameCameraPos;
        }
        // Only moves the camera to the settings position. The countdown and HUD stop there because
        // both need the camera at gameCameraPos.
        if (buttonT.GetIsPressed())
        {
            buttonT.SetIsPressed(false);
            gameCamera.transform.position = settingsMenuCameraPos;
        }

        // Word-count rounds end once currentWordCount, which counts words spawned rather than
        // answered, reaches maxWordsToShow. Timed rounds end when timeLimit reaches 0 and also
        // pass the score and the JSON statistics to GameTutorial_Screen. Neither branch clears its
        // own condition, so the end steps repeat every frame until a new round resets it.
        if (maxWordsToShow > 0)
        {
            if (currentWordCount >= maxWordsToShow)
            {
                textFinalScore.text = string.Empty + score;
                IsPaused(true);
                wordFactory.ClearWords();
                ClearActivePaintTubes();
                gameCamera.transform.position = finalScoreMenuCameraPos;
            }
        }
        else
        {
            if (timeLimit <= 0)
            {
                textFinalScore.text = string.Empty + score;
                IsPaused(true);
                wordFactory.ClearWords();
                ClearActivePaintTubes();
                gameCamera.transform.position = finalScoreMenuCameraPos;
                SendBrainSkillScore();
                GetComponent<GameTutorial_Screen>().score = score;
                // The Scores state is set only if the tutorial screen has not already reached
                // Finish.
                if (GetComponent<GameTutorial_Screen>().internalState != GameTutorial_Screen.InternalState.Finish)
                {
                    GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
                }

            }
        }
    }

    private void TutorialMode()
    {
    }

    /// <summary>
    /// Loads the per-mode constants. The cases differ in which fields they set. Only medium60S sets
    /// baseWordSpeed, maxWordSpeed and wordSpeedMultiplier. Only medium60S and tutorial set
    /// speedUpScoreIncrease and currentCorrectAnswerScore. Every field a case leaves out keeps its
    /// previous value.
    /// </summary>
    public void SetUpRules()
    {
        switch (gameMode)
        {
            case GameMode.easy10W:
                {
                    // timeLimit 0 with maxWordsToShow above 0 makes this a word-count round.
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 10;
                    timeToNextWord = 2.5f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.1f;

                    break;
                }
            case GameMode.easy25W:
                {
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 25;
                    timeToNextWord = 2.5f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.1f;

                    break;
                }
            case GameMode.easy30S:
                {
                    // A 33-second timed round, since maxWordsToShow is 0. It sets no
                    // wordSpeedOffset, so the 0 from Reset applies.
                    timeLimit = 33;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 0;
                    timeToNextWord = 2.5f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.5f;
                    wordReleaseMultiplier = 0.05f;

                    break;
                }
            case GameMode.medium25W:
                {
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 25;
                    timeToNextWord = 1.75f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.3f;

                    break;
                }
            case GameMode.medium50W:
                {
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 50;
                    timeToNextWord = 1.75f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 1.25f;
                    wordReleaseMultiplier = 0.1f;
                    wordSpeedOffset = 0.3f;

                    break;
                }
            case GameMode.medium60S:
                {
                    // The only fully specified case. With these values, one speed-up step takes
                    // 0.025 s off the 1.10 s gap and adds 0.2 to the 2.0 base speed. Both caps are
                    // hit after about 20 steps (0.5/0.025 and 4.0/0.2).
                    timeLimit = 60;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 0;
                    speedUpScoreIncrease = 30;
                    baseCorrectAnswerScore = 100;
                    currentCorrectAnswerScore = baseCorrectAnswerScore;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    timeToNextWord = 1.10f;
                    maxWordReleaseSpeed = 0.5f;
                    wordReleaseMultiplier = 0.025f;
                    baseWordSpeed = 2.0f;
                    maxWordSpeed = 4.0f;
                    wordSpeedMultiplier = 0.2f;
                    break;
                }
            case GameMode.hard25W:
                {
                    // Despite its name, this is a 25-second timed round, since maxWordsToShow is
                    // 0.
                    timeLimit = 25;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 0;
                    timeToNextWord = 1.25f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.6f;

                    break;
                }
            case GameMode.hard50W:
                {
                    // timeLimit is set, but maxWordsToShow of 50 makes the word count decide when
                    // the round ends.
                    timeLimit = 30;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 50;
                    timeToNextWord = 2.25f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.6f;

                    break;
                }
            case GameMode.hard90S:
                {
                    timeLimit = 90;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 0;
                    timeToNextWord = 1.25f;
                    baseCorrectAnswerScore = 100;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 1.0f;
                    wordReleaseMultiplier = 0.1f;

                    break;
                }
            // These values apply only when SetUpRules runs while gameMode is tutorial; Tutorial()
            // itself does not call it.
            case GameMode.tutorial:
                {
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 10;

                    timeToNextWord = 3f;
                    speedUpScoreIncrease = 0;
                    baseCorrectAnswerScore = 100;
                    currentCorrectAnswerScore = baseCorrectAnswerScore;
                    incorrectAnswerScore = -75;

                    //Special Colours
                    redActive = true;
                    blueActive = true;
                    greenActive = true;

                    maxWordReleaseSpeed = 0.0f;
                    wordReleaseMultiplier = 0.0f;
                    wordSpeedOffset = 0.6f;
                    break;
                }
        }
    }

    /// <summary>
    /// Keeps this class's pause flag and the word factory's pause state in step. wordFactory must
    /// already be assigned.
    /// </summary>
    public void IsPaused(bool pause)
    {
        hasPaused = pause;
        wordFactory.SetPauseState(pause);
    }

    public int GetScore()
    {
        return score;
    }

    /// <summary>
    /// Each value selects a case in SetUpRules. Whether a round is counted by words or by time
    /// depends on the maxWordsToShow that case sets, not on the value's name.
    /// </summary>
    public enum GameMode
    {
        tutorial, easy10W, easy25W, easy30S, medium25W, medium50W, medium60S, hard25W, hard50W, hard90S
    };

    /// <summary>
    /// start draws nothing; each of the other values selects the label DoGUI draws.
    /// </summary>
    private enum CountDownValue
    {
        three, two, one, go, start
    };

    private struct DataPointStore
    {
        string score;
    };

    /// <summary>
    /// Shape of the statistics JSON; LitJson writes these public fields under their own names.
    /// </summary>
    public class StroopDataPoints
    {
        public List<float> reactionTimes;
        public int correctAnswers;
        public int totalAnswers;
        public int consecutivelyWrongAnswers;
    };

    /// <summary>
    /// colour is compared with the literal names Red, Blue, Green, Purple and Orange, so no other
    /// spelling matches.
    /// </summary>
    public class PaintTubes
    {
        public GameObject tube;
        public string colour;
        public ColourButton colourButton;
    }

    /// <summary>
    /// Serialises the round statistics to JSON and stores the string on the GameTutorial_Screen
    /// component of the same object. Only the timed-round ending in Update calls it.
    /// </summary>
    private void SendBrainSkillScore()
    {
        var jsonData = string.Empty;
        var scoreData = new StroopDataPoints { reactionTimes = reactionTimes, correctAnswers = correctAnswerTotal, totalAnswers = answersTotal, consecutivelyWrongAnswers = biggestWrongStreak };
        jsonData = JsonMapper.ToJson(scoreData);
        GetComponent<GameTutorial_Screen>().jsonData = jsonData;
    }

    private void End()
    {
        wordFactory.ClearAll();
    }

    #region GUI
    /// <summary>
    /// Runs in the GUI pass. It draws the HUD only at gameCameraPos, then either the tutorial step
    /// popups or, outside the tutorial, the countdown label. Tutorial steps advance 0, 1, 2, 3,
    /// then 5; step 4 is reached only from a wrong answer at step 5 and leads back to 5.
    /// </summary>
    public override void DoGUI()
    {
        // The rect is filled only when its width is 0 or NaN, since the self-inequality is true
        // only for NaN.
        if (screenSize.width == 0 || screenSize.width != screenSize.width) screenSize = new Rect(0, 0, Screen.width, Screen.height);

        if (gameCamera.transform.position == gameCameraPos)
        {
            // HUD rectangles are fractions of the screen size, so they scale with the resolution.
            GUI.Box(new Rect(screenSize.width - (screenSize.width * 0.3f), screenSize.height * -0.03f, screenSize.width * 0.45f, screenSize.height * 0.1f), string.Empty, "BackPanelDark");
            GUI.Label(new Rect(screenSize.width - screenSize.width * 0.13f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.03f), "Score: " + score, "Heading3LeftWhite");
            if (gameMode != GameMode.tutorial)
            {
                // Word-count rounds show words left to spawn, maxWordsToShow minus
                // currentWordCount. Timed rounds show the seconds left, truncated to a whole
                // number.
                if (maxWordsToShow > 0)
                {
                    GUI.Label(new Rect(screenSize.width - screenSize.width * 0.28f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.1f), "Words Left: " + (maxWordsToShow - currentWordCount), "Heading3LeftWhite");
                }
                else
                {
                    GUI.Label(new Rect(screenSize.width - screenSize.width * 0.28f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.1f), "Time Left: " + ((int)timeLimit), "Heading3LeftWhite");
                }
            }
            else
            {
                GUI.Label(new Rect(screenSize.width - screenSize.width * 0.28f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.1f), "Tutorial", "Heading3LeftWhite");
            }
        }

        // One of two rich-text colours, chosen by MCP.isJunior and inserted into each popup's tap
        // prompt.
        string highlightColour = MCP.isJunior ? "FFFF00" : "F20063";
        if (gameMode == GameMode.tutorial)
        {
            // Each step advances when DoCoachPopup returns true for it.
            if (tutorialStep == 0 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "Paint Splat uses touch to play.\n\n<color=#" + highlightColour + ">Tap here</color> to start the tutorial."))
            {
                tutorialStep++;
            }
            if (tutorialStep == 1 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "We’ll be using the blue, orange and purple paint tubes in this tutorial.\n\n<color=#" + highlightColour + ">Tap here</color> to continue."))
            {
                tutorialStep++;
            }
            if (tutorialStep == 2 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "A word will move from the top to the bottom of the Screen, " +
                "select on the tube of paint that matches the WORD on the Screen not the colour of the text.\n\n<color=#" + highlightColour + ">Tap here</color> to continue."))
            {
                tutorialStep++;
            }
            // Step 3 jumps straight to step 5; step 4 is only the retry screen.
            if (tutorialStep == 3 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "Select the paint tube that matches the word as" +
                " soon as possible to splat it with the correct coloured paint.\n\n<color=#" + highlightColour + ">Tap here</color> to continue."))
            {
                tutorialStep = 5;
            }
            if (tutorialStep == 4 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "You selected the wrong colour paint, let’s try again.\n\nRemember it’s the word, not the colour of the text.\n\n" +
                "<color=#" + highlightColour + ">Tap here</color> to try again."))
            {
                tutorialStep++;
            }
            // Keeps one scripted word alive and pauses the factory once the lowest word is at or
            // below GetMidPoint. SubmitAnswer then unpauses it and moves to step 6 or step 4.
            if (tutorialStep == 5)
            {
                DoCoachPopup(new Rect(screenSize.width * 0.525f, screenSize.height * 0.65f, screenSize.width * 0.15f, screenSize.height * 0.4f), screenSize.height * 0.61f, "Choose the paint tube that matches the word.");
                if (wordFactory.NumberOfWordsActive() < 1)
                {
                    wordFactory.CreateSpecificWord(2, 4, 0.5f, 2);
                }
                if (wordFactory.NumberOfWordsActive() > 0)
                {
                    if (wordFactory.GetLowestWordPosition() <= wordFactory.GetMidPoint())
                    {
                        wordFactory.SetPauseState(true);
                    }
                }
            }
            // Entering step 7 zeroes score and consecutiveCorrect, so only the answers that follow
            // count toward the three-in-a-row goal.
            if (tutorialStep == 6 && DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f,
                "Good Work! More words are now going to fall from the top of the Screen. Get three correct in a row to continue.\n\n" +
                "<color=#" + highlightColour + ">Tap here</color> to continue."))
            {
                tutorialStep++;
                score = 0;
                consecutiveCorrect = 0;
            }
            if (tutorialStep == 7)
            {
                DoCoachPopup(new Rect(screenSize.width * 0.525f, screenSize.height * 0.6f, screenSize.width * 0.15f, screenSize.height * 0.4f), screenSize.height * 0.61f, "Remember, choose the paint tube that matches the word.");
                // A new scripted word with random values is made whenever the factory reports its
                // cache cleared. Integer UnityEngine.Random.Range excludes its upper bound, so the
                // values are 2 to 4 and 0 to 1.
                if (wordFactory.HasWordCacheCleared())
                {
                    wordFactory.CreateSpecificWord(UnityEngine.Random.Range(2, 5), UnityEngine.Random.Range(2, 5), 0.75f, UnityEngine.Random.Range(0, 2));
                }

                // Any wrong press or miss clears consecutiveCorrect, so the three correct answers
                // must come in a row.
                if (consecutiveCorrect >= 3)
                {
                    tutorialStep++;
                    score = 0;
                    consecutiveCorrect = 0;
                }
            }

            if (tutorialStep == 8)
            {
                string tempStr = "You’re now ready to play Paint Splat, select play to start the main game or select practice to keep practicing.\n\n\n";
                // The popup height is measured from the text in the MainLabelCenterWhite style at
                // 20% of the screen width, and both buttons are placed below that height.
                DoCoachPopupNoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, GUI.skin.GetStyle("MainLabelCenterWhite").CalcHeight(new GUIContent(tempStr), screenSize.width * 0.2f)), screenSize.height * 0.625f,
                    tempStr);
                // Leaves the tutorial for medium60S with the same setup as the start button, and
                // turns automatic spawning back on. gameMode is no longer tutorial, so this branch
                // stops and Update runs the countdown while the camera is at gameCameraPos.
                if (DoButton(new Rect(screenSize.width * 0.6f, screenSize.height * 0.4375f + GUI.skin.GetStyle("MainLabelCenterWhite").CalcHeight(new GUIContent(tempStr), screenSize.width * 0.2f), screenSize.width * 0.1f, screenSize.height * 0.075f), "Play", "MainButton"))
                {
                    gameMode = GameMode.medium60S;
                    wordFactory.ClearWords();
                    Reset();
                    AssignActiveTubes();
                    SetUpRules();
                    buttonS.SetIsPressed(false);
                    IsPaused(true);
                    gameHasStarted = false;
                    enableAutoWordGen = true;
                }
                if (DoButton(new Rect(screenSize.width * 0.485f, screenSize.height * 0.4375f + GUI.skin.GetStyle("MainLabelCenterWhite").CalcHeight(new GUIContent(tempStr), screenSize.width * 0.2f), screenSize.width * 0.1f, screenSize.height * 0.075f), "Practice", "MainButton"))
                {
                    tutorialStep++;
                }
            }

            if (tutorialStep == 9)
            {
                string practiceStr = "Enjoy you practice! Remember to press 'Play' when you are ready for the real thing.\n\n<color=#" + highlightColour + "> Click here </color> to begin your practice";
                practiceStr = practiceStr.Replace("Click", "Tap");
                if (DoCoachPopup(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.2f, screenSize.height * 0.2f), screenSize.height * 0.625f, practiceStr))
                {
                    tutorialStep++;
                }
            }

            // Free practice: a random word at speed 1.5 each time the cache clears, with tutorial
            // mode still keeping statistics off. The arrow button returns to step 8's choice.
            if (tutorialStep == 10)
            {
                if (wordFactory.HasWordCacheCleared())
                {
                    wordFactory.CreateRandomWord(1.5f);
                }
                if (!MCP.coachIsUp)
                {
                    AnimateCoachDown();
                }
                if (DoButton(new Rect(screenSize.width * 0.8f, screenSize.height * 0.92f, screenSize.width * 0.1f, screenSize.height * 0.1f), toggleUp, "BackPanelCyan"))
                {
                    tutorialStep = 8;
                }
            }
        }
        else
        {
            // The label rect is a square 20% of the screen width on each side. The style's font
            // size is scaled for the countdown and restored afterwards, so other labels using that
            // style keep their size. For a 1920×1080 screen: 1080 × (1.78/4) ≈ 480.
            var countDownRect = new Rect(screenSize.width * 0.4f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.width * 0.2f);
            var originalFontSize = GUI.skin.GetStyle("Heading1CenterCyan").fontSize;
            var fontSize = Mathf.Min(screenSize.width, screenSize.height) * (screenSize.width / screenSize.height / 4.0f);
            GUI.skin.GetStyle("Heading1CenterCyan").fontSize = (int)fontSize;
            if (countDownValue == CountDownValue.three)
            {
                GUI.Label(countDownRect, "3", "Heading1CenterCyan");
            }
            if (countDownValue == CountDownValue.two)
            {
                GUI.Label(countDownRect, "2", "Heading1CenterCyan");
            }
            if (countDownValue == CountDownValue.one)
            {
                GUI.Label(countDownRect, "1", "Heading1CenterCyan");
            }
            if (countDownValue == CountDownValue.go)
            {
                GUI.Label(countDownRect, "GO", "Heading1CenterCyan");
            }
            GUI.skin.GetStyle("Heading1CenterCyan").fontSize = originalFontSize;
        }
    }
    #endregion
}
