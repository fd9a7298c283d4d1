/*
 * Runs a colour-word game: a StroopWordFactory spawns words, and the player answers by clicking
 * paint tubes, while an auto-play routine presses the correct tube by itself. Start builds
 * template tubes and clones the active ones into activePaintTubes. It then applies the rules for
 * the current GameMode and queues a start-button press, so the first Update begins play. Each
 * unpaused Update advances the spawn timer and the countdown, spawns a word when due and lets the
 * auto-play act. It then turns every pressed tube into a SubmitAnswer call, which scores the
 * answer and, in modes with maxWordsToShow of zero, moves speedOffset. Pause state lives both in
 * hasPaused and in the word factory, kept in step by IsPaused. The start, tutorial and reset
 * buttons are polled every frame and switch screens by moving the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TutorialStroopFiring : MenuScreen
{
    private Rect screenSize;
    public Camera gameCamera;
    public GameObject pauseButton;
    public GameObject startButton;
    public GameObject resetButton;
    public GameObject tutorialButton;
    public GameObject easy10WGO;
    public GameObject easy25WGO;
    public GameObject backGO;
    /// <summary>
    /// Holds the StroopWordFactory that Start reads into wordFactory; every spawn, answer check,
    /// miss check and pause call goes through that factory.
    /// </summary>
    public GameObject spawnObject;
    public GameObject playerObject;

    //Private objects
    private ColourButton buttonS;
    /// <summary>
    /// ColourButton components of the start, reset and tutorial buttons, fetched in Start and
    /// polled by Update; each press is cleared as soon as it is handled, so it acts once.
    /// </summary>
    private ColourButton buttonRe;
    private ColourButton buttonT;
    private GameObject blueTube;
    private GameObject greenTube;
    private GameObject redTube;
    private GameObject purpleTube;
    private GameObject orangeTube;

    private StroopWordFactory wordFactory;
    public Text textFinalScore;
    /// <summary>
    /// Starts true, so nothing advances until the start press queued in Start is handled by the
    /// first Update.
    /// </summary>
    private bool hasPaused = true;
    /// <summary>
    /// Speed handed to every CreateRandomWord call in Update.
    /// </summary>
    private float wordSpeed = 2.0f;
    /// <summary>
    /// Seconds between spawns, set per mode by SetUpRules; timer counts up from the last spawn and
    /// is compared against it.
    /// </summary>
    private float timeToNextWord;
    private float timer;
    private Texture tempTex;

    /// <summary>
    /// Each value selects one case of SetUpRules, which fills the rule fields below.
    /// </summary>
    public enum GameMode
    {
        tutorial,
        easy10W,
        easy25W,
        easy30S,
        medium25W,
        medium50W,
        medium60S,
        hard25W,
        hard50W,
        hard90S
    }
    /// <summary>
    /// Set by the menu methods below, but Start overwrites it with easy10W, and a new value takes
    /// effect only when SetUpRules next runs on a start press.
    /// </summary>
    public GameMode gameMode = GameMode.easy10W;
    /// <summary>
    /// Pairs a tube object with its colour name and its ColourButton; Update maps the colour string
    /// to the answer it submits.
    /// </summary>
    public class PaintTubes
    {
        public GameObject tube;
        public string colour;
        public ColourButton colourButton;
    }
    /// <summary>
    /// Template tubes from AddTube, in the order Start adds them: Blue, Green, Red, Purple, Orange;
    /// AssignActiveTubes clones from these.
    /// </summary>
    public List<PaintTubes> paintBox = new List<PaintTubes>();
    /// <summary>
    /// Clones shown on screen; SubmitAnswer receives an index into this list to clear the right
    /// tube's press.
    /// </summary>
    public List<PaintTubes> activePaintTubes = new List<PaintTubes>();
    private int score;
    /// <summary>
    /// Points added per correct answer and per wrong or missed answer; the wrong value is negative,
    /// so score is floored at zero at the end of each Update.
    /// </summary>
    private int correctAnswerScore;
    private int incorrectAnswerScore;
    private int currentWordCount;
    private int maxWordsToShow;
    private int consecutiveCorrect;

    /// <summary>
    /// Remaining seconds, counted down by Update and held at zero; resetTimeLimit keeps the mode's
    /// starting value so Reset can restore it.
    /// </summary>
    private float timeLimit;
    private float resetTimeLimit;

    /// <summary>
    /// Moved by SubmitAnswer within zero and maxSpeedIncrease in steps of answerMultiplier; the
    /// caps and steps come from SetUpRules.
    /// </summary>
    private float speedOffset;
    private float maxSpeedIncrease;
    private float answerMultiplier;

    /// <summary>
    /// Read only by AssignActiveTubes, which in Start runs before SetUpRules, so these defaults
    /// decide which tubes appear; SetUpRules assigns only the red, blue and green flags.
    /// </summary>
    private bool redActive = true;
    private bool blueActive = true;
    private bool greenActive = true;
    private bool orangeActive = true;
    private bool purpleActive = true;
    /// <summary>
    /// Cleared at each spawn and set once the auto-play has acted for that word.
    /// </summary>
    private bool aiPicked = false;

    //Camera Move Vector Positions
    private Vector3 mainMenuCameraPos = new Vector3(-40.0f, 1.0f, -10f);
    /// <summary>
    /// Fixed camera spots for the menu, settings and play areas; switching screens means moving
    /// gameCamera to one of these.
    /// </summary>
    private Vector3 settingsMenuCameraPos = new Vector3(-40.0f, 21.0f, -10f);
    private Vector3 gameCameraPos = new Vector3(0.0f, 1.0f, -10f);

    /// <summary>
    /// Builds a template tube with a sprite, a BoxCollider2D and a ColourButton, and records it in
    /// paintBox under the given colour name.
    /// </summary>
    public void AddTube(string colour, Sprite sprite)
    {
        GameObject tube = new GameObject();
        SpriteRenderer spRend = tube.AddComponent<SpriteRenderer>();
        spRend.sprite = sprite;
        tube.AddComponent<BoxCollider2D>();
        tube.AddComponent<ColourButton>();
        PaintTubes pt = new PaintTubes();
        pt.tube = tube;
        pt.colourButton = tube.GetComponent<ColourButton>();
        pt.colour = colour;
        paintBox.Add(pt);
        // Destroy takes effect at the end of the frame, so AssignActiveTubes, called later in the
        // same Start, can still clone this template.
        Destroy(tube);
    }

    /// <summary>
    /// Each menu handler only stores the mode and returns the camera to the main menu; the rules
    /// are applied when the start button is next handled in Update.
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
    /// Removes the tube clones and current words, and turns off an object named Demo Camera when
    /// one exists. It then disables this component, so Update stops running.
    /// </summary>
    public void Disable()
    {
        ClearActivePaintTubes();
        wordFactory.ClearAll();

        if (GameObject.Find("Demo Camera") != null)
        {
            GameObject.Find("Demo Camera").GetComponent<Camera>().enabled = false;
        }

        this.enabled = false;
    }
    /// <summary>
    /// Order matters here: the templates must exist before AssignActiveTubes clones them.
    /// wordFactory must also be set before the first Update, because IsPaused and the miss check
    /// call it every frame.
    /// </summary>
    void Start()
    {

        // Runs only when both objects are found: it scales BGPlane to the canvas pixel size
        // divided by eight, so a 1920 by 1080 canvas gives an x scale of 240 and a z scale of 135.
        if (GameObject.Find("BGCanvas") != null && GameObject.Find("BGPlane") != null)
        {
            Canvas gCanvas = GameObject.Find("BGCanvas").GetComponent<Canvas>();
            GameObject.Find("BGPlane").transform.localScale = new Vector3(gCanvas.pixelRect.width / 8f, 1, gCanvas.pixelRect.height / 8);
        }

        //Creates Paint Tubes to be used
        AddTube("Blue", Resources.Load("Stroop Firing Assets/Tubes/Tube(Blue)", typeof(Sprite)) as Sprite);
        AddTube("Green", Resources.Load("Stroop Firing Assets/Tubes/Tube(Green)", typeof(Sprite)) as Sprite);
        AddTube("Red", Resources.Load("Stroop Firing Assets/Tubes/Tube(Red)", typeof(Sprite)) as Sprite);
        AddTube("Purple", Resources.Load("Stroop Firing Assets/Tubes/Tube(Purple)", typeof(Sprite)) as Sprite);
        AddTube("Orange", Resources.Load("Stroop Firing Assets/Tubes/Tube(Orange)", typeof(Sprite)) as Sprite);

        //Determines what tubes are active in the current game
        AssignActiveTubes();

        // Overrides any mode chosen in the inspector before the rules are applied.
        gameMode = GameMode.easy10W;

        //Set Up Game Rules
        SetUpRules();

        //Grabs ColourButton Component in Start Button Object
        buttonS = startButton.GetComponent<ColourButton>();
        buttonRe = resetButton.GetComponent<ColourButton>();
        buttonT = tutorialButton.GetComponent<ColourButton>();

        wordFactory = spawnObject.GetComponent<StroopWordFactory>();
        // Queues a start press; the first Update then runs SetUpRules again, unpauses and moves
        // the camera to the game position.
        buttonS.SetIsPressed(true);
    }
    /// <summary>
    /// Replaces activePaintTubes with fresh clones of each template whose colour flag is set. It
    /// walks paintBox in order, so the new list keeps paintBox order. Earlier clones are not
    /// destroyed here; ClearActivePaintTubes does that. Each clone is halved in scale, keeping z,
    /// and gets its collider disabled and set as a 3.1 by 5.2 trigger. Its ColourButton component
    /// is also disabled.
    /// </summary>
    public void AssignActiveTubes()
    {
        activePaintTubes = new List<PaintTubes>();

        for (int i = 0; i < paintBox.Count; i++)
        {
            if (paintBox[i].colour == "Red")
            {
                if (redActive)
                {
                    // The five colour blocks differ only in this spawn position; the z of 5 and
                    // the collider settings are the same for all.
                    GameObject t = (GameObject)Instantiate(paintBox[i].tube, new Vector3(2.75f, -2.86f, 5), Quaternion.identity);
                    t.transform.localScale = new Vector3(0.5f, 0.5f, t.transform.localScale.z);
                    BoxCollider2D b = t.GetComponent<BoxCollider2D>();
                    b.enabled = false;
                    b.isTrigger = true;
                    b.size = new Vector2(3.1f, 5.2f);
                    PaintTubes pt = new PaintTubes();
                    pt.tube = t;
                    pt.colourButton = t.GetComponent<ColourButton>();
                    pt.colour = paintBox[i].colour;
                    pt.colourButton.enabled = false;
                    activePaintTubes.Add(pt);
                }
            }
            if (paintBox[i].colour == "Blue")
            {
                if (blueActive)
                {
                    GameObject t = (GameObject)Instantiate(paintBox[i].tube, new Vector3(-0.21f, -2.93f, 5), Quaternion.identity);
                    t.transform.localScale = new Vector3(0.5f, 0.5f, t.transform.localScale.z);
                    BoxCollider2D b = t.GetComponent<BoxCollider2D>();
                    b.enabled = false;
                    b.isTrigger = true;
                    b.size = new Vector2(3.1f, 5.2f);
                    PaintTubes pt = new PaintTubes();
                    pt.tube = t;
                    pt.colourButton = t.GetComponent<ColourButton>();
                    pt.colour = paintBox[i].colour;
                    pt.colourButton.enabled = false;
                    activePaintTubes.Add(pt);
                }
            }
            if (paintBox[i].colour == "Green")
            {
                if (greenActive)
                {
                    GameObject t = (GameObject)Instantiate(paintBox[i].tube, new Vector3(5.67f, -2.83f, 5), Quaternion.identity);
                    t.transform.localScale = new Vector3(0.5f, 0.5f, t.transform.localScale.z);
                    BoxCollider2D b = t.GetComponent<BoxCollider2D>();
                    b.enabled = false;
                    b.isTrigger = true;
                    b.size = new Vector2(3.1f, 5.2f);
                    PaintTubes pt = new PaintTubes();
                    pt.tube = t;
                    pt.colourButton = t.GetComponent<ColourButton>();
                    pt.colour = paintBox[i].colour;
                    pt.colourButton.enabled = false;
                    activePaintTubes.Add(pt);
                }
            }
            if (paintBox[i].colour == "Orange")
            {
                if (orangeActive)
                {
                    GameObject t = (GameObject)Instantiate(paintBox[i].tube, new Vector3(-3.25f, -2.83f, 5), Quaternion.identity);
                    t.transform.localScale = new Vector3(0.5f, 0.5f, t.transform.localScale.z);
                    BoxCollider2D b = t.GetComponent<BoxCollider2D>();
                    b.enabled = false;
                    b.isTrigger = true;
                    b.size = new Vector2(3.1f, 5.2f);
                    PaintTubes pt = new PaintTubes();
                    pt.tube = t;
                    pt.colourButton = t.GetComponent<ColourButton>();
                    pt.colour = paintBox[i].colour;
                    pt.colourButton.enabled = false;
                    activePaintTubes.Add(pt);
                }
            }
            if (paintBox[i].colour == "Purple")
            {
                if (purpleActive)
                {
                    GameObject t = (GameObject)Instantiate(paintBox[i].tube, new Vector3(-6.1f, -2.85f, 5), Quaternion.identity);
                    t.transform.localScale = new Vector3(0.5f, 0.5f, t.transform.localScale.z);
                    BoxCollider2D b = t.GetComponent<BoxCollider2D>();
                    b.enabled = false;
                    b.isTrigger = true;
                    b.size = new Vector2(3.1f, 5.2f);
                    PaintTubes pt = new PaintTubes();
                    pt.tube = t;
                    pt.colourButton = t.GetComponent<ColourButton>();
                    pt.colour = paintBox[i].colour;
                    pt.colourButton.enabled = false;
                    activePaintTubes.Add(pt);
                }
            }
        }
    }

    /// <summary>
    /// Scores the answer named by a tube and clears that tube's press, so each press counts once.
    /// The speed adjustment runs only when maxWordsToShow is zero or less.
    /// </summary>
    public void SubmitAnswer(string answer, int indexOfTube)
    {
        if (wordFactory.CheckSubmittedAnswer(answer))
        {
            activePaintTubes[indexOfTube].colourButton.SetIsPressed(false);
            score += correctAnswerScore;
            consecutiveCorrect++;
            if (maxWordsToShow <= 0)
            {
                // Raises speedOffset by answerMultiplier plus one hundredth of
                // GetLowestWordPosition while the plain step fits under maxSpeedIncrease;
                // otherwise it pins the offset at the cap. With easy30S (step 0.05, cap 0.5), an
                // offset of 0.2 and a lowest position of 3, it becomes 0.2 + 0.05 + 0.03 = 0.28.
                if ((speedOffset + (answerMultiplier)) <= maxSpeedIncrease)
                {
                    speedOffset += answerMultiplier + (0.01f * wordFactory.GetLowestWordPosition());
                }
                else
                {
                    speedOffset = maxSpeedIncrease;
                }
            }
        }
        else
        {
            activePaintTubes[indexOfTube].colourButton.SetIsPressed(false);
            score += incorrectAnswerScore;
            // A wrong answer breaks the streak; a missed word, handled in Update, does not.
            consecutiveCorrect = 0;
            if (maxWordsToShow <= 0)
            {
                // Lowers the offset by one step, floored at zero: with medium60S (step 0.1), an
                // offset of 0.08 drops to 0 rather than -0.02.
                if ((speedOffset - answerMultiplier) >= 0)
                {
                    speedOffset -= answerMultiplier;
                }
                else
                {
                    speedOffset = 0;
                }
            }
        }
    }
    /// <summary>
    /// Destroys every clone still present, then starts a new empty list; the null test skips
    /// entries whose objects are already gone.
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
    /// Returns the word count, timer, score, countdown and speed to their starting state; the rules
    /// and tubes are kept. The reset button pauses again right after this, so the unpause here does
    /// not last.
    /// </summary>
    void Reset()
    {
        currentWordCount = 0;
        timer = 0.0f;
        IsPaused(false);
        score = 0;
        timeLimit = resetTimeLimit;
        speedOffset = 0;
    }

    void Settings_Screen()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // The timer, spawning, auto-play and tube checks run only while unpaused; the miss check,
        // the score floor and the menu buttons run even while paused.
        Settings_Screen();

        if (!hasPaused)
        {
            timer += Time.deltaTime;

            // In modes where SetUpRules sets timeLimit to zero, it stays at zero here.
            if (timeLimit > 0)
            {
                timeLimit -= Time.deltaTime;
            }
            else
            {
                timeLimit = 0;
            }

            // timer is reset to zero rather than reduced by timeToNextWord, so the part of a frame
            // past the interval is dropped; with a 2.5 s interval, a word appears on the first
            // frame after 2.5 s.
            if (timer > timeToNextWord)
            {
                wordFactory.CreateRandomWord(wordSpeed);
                currentWordCount++;
                Debug.Log("Word Created");
                timer = 0.0f;
                // Re-arms the auto-play for the new word; it then acts once timer passes the
                // smaller of 2 s and half the interval, so 1.25 s for a 2.5 s interval.
                aiPicked = false;
            }
            // Demo auto-play: 2 seconds after a spawn, or halfway to the next spawn if that is
            // sooner, it presses the tube for the correct answer once. It indexes
            // activePaintTubes by position, so it needs all five tubes in paintBox order.
            if (timer > Mathf.Min(2f, timeToNextWord / 2f) && aiPicked == false)
            {
                //===================
                // Ai Grab Code
                //===================
                if (wordFactory.GetCorrectAnswer() == "BLUE")
                {
                    activePaintTubes[0].colourButton.SetIsPressed(true);
                }
                if (wordFactory.GetCorrectAnswer() == "GREEN")
                {

                    activePaintTubes[1].colourButton.SetIsPressed(true);
                }
                if (wordFactory.GetCorrectAnswer() == "RED")
                {

                    activePaintTubes[2].colourButton.SetIsPressed(true);
                }
                if (wordFactory.GetCorrectAnswer() == "PURPLE")
                {
                    activePaintTubes[3].colourButton.SetIsPressed(true);
                }
                if (wordFactory.GetCorrectAnswer() == "ORANGE")
                {
                    activePaintTubes[4].colourButton.SetIsPressed(true);
                }

                // Set even when no colour matched, so the auto-play waits for the next spawn.
                aiPicked = true;
            }

            //Checks for which Colour Tube was Clicked
            for (int i = 0; i < activePaintTubes.Count; i++)
            {
                // Every tube pressed this frame is submitted in this pass. Its colour name becomes
                // the upper-case answer passed to CheckSubmittedAnswer, and SubmitAnswer clears
                // the press.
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
        }

        //Checks for missed full words
        if (wordFactory.CheckForMissedAnswer())
        {
            // A missed word costs the same as a wrong answer but leaves consecutiveCorrect and
            // speedOffset unchanged.
            score += incorrectAnswerScore;
        }

        // Floors the score after all of this frame's changes: 50 followed by a wrong answer gives
        // -25, which is set to 0 here.
        if (score < 0)
        {
            score = 0;
        }

        // Start press: reapplies the rules for the chosen mode, restoring timeLimit but leaving
        // score as it is, then unpauses and moves to the game view.
        if (buttonS.GetIsPressed())
        {
            SetUpRules();
            buttonS.SetIsPressed(false);
            IsPaused(false);
            gameCamera.transform.position = gameCameraPos;
        }
        // Tutorial press only moves the camera to the settings position; the pause state is left
        // as it is.
        if (buttonT.GetIsPressed())
        {
            buttonT.SetIsPressed(false);
            gameCamera.transform.position = settingsMenuCameraPos;
        }
        // Reset press: clears the run, pauses, and returns to the main menu.
        if (buttonRe.GetIsPressed())
        {
            buttonRe.SetIsPressed(false);
            Reset();
            IsPaused(true);
            gameCamera.transform.position = mainMenuCameraPos;
        }
    }
    /// <summary>
    /// Loads the numbers for gameMode into the shared rule fields. Every mode scores +100 and -75;
    /// modes differ in timeLimit, maxWordsToShow, spawn interval, speed cap and speed step. A
    /// maxWordsToShow of zero turns on the speed changes in SubmitAnswer. The tube set is not
    /// rebuilt here, so the flags set below have no effect until AssignActiveTubes runs again.
    /// </summary>
    public void SetUpRules()
    {

        switch (gameMode)
        {
            case GameMode.easy10W:
                {
                    timeLimit = 0;
                    resetTimeLimit = timeLimit;
                    maxWordsToShow = 10;
                    timeToNextWord = 2.5f;
                    correctAnswerScore = 100;
                    incorrectAnswerScore = -75;
                    redActive = true;
                    blueActive = true;
                    greenActive = true;
                    maxSpeedIncrease = 0;
                    answerMultiplier = 0;
                }
                break;
            case GameMode.easy25W:
                timeLimit = 0;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 25;
                timeToNextWord = 2.5f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 0;
                answerMultiplier = 0;
                break;
            // 33 s countdown and a spawn every 2.5 s; the speed offset can climb in 0.05 steps to
            // a cap of 0.5.
            case GameMode.easy30S:
                timeLimit = 33;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 0;
                timeToNextWord = 2.5f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 0.50f;
                answerMultiplier = 0.05f;
                break;
            case GameMode.medium25W:
                timeLimit = 0;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 25;
                timeToNextWord = 1.75f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 0;
                answerMultiplier = 0;
                break;
            case GameMode.medium50W:
                timeLimit = 0;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 50;
                timeToNextWord = 1.75f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 1.25f;
                answerMultiplier = 0.10f;
                break;
            case GameMode.medium60S:
                timeLimit = 60;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 0;
                timeToNextWord = 1.75f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 1.0f;
                answerMultiplier = 0.10f;
                break;
            // Sets a 25 s limit with maxWordsToShow of 0, so SubmitAnswer's speed branch runs here
            // with a zero step and a zero cap.
            case GameMode.hard25W:
                timeLimit = 25;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 0;
                timeToNextWord = 1.25f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 0;
                answerMultiplier = 0;
                break;
            // Sets both a 30 s limit and a 50-word count; because maxWordsToShow is not zero, the
            // speed cap and step go unused.
            case GameMode.hard50W:
                timeLimit = 30;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 50;
                timeToNextWord = 2.25f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 0;
                answerMultiplier = 0;
                break;
            case GameMode.hard90S:
                timeLimit = 90;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 0;
                timeToNextWord = 1.25f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 1f;
                answerMultiplier = 0.1f;
                break;
            case GameMode.tutorial:
                timeLimit = 30;
                resetTimeLimit = timeLimit;
                maxWordsToShow = 0;
                timeToNextWord = 2.25f;
                correctAnswerScore = 100;
                incorrectAnswerScore = -75;
                redActive = true;
                blueActive = true;
                greenActive = true;
                maxSpeedIncrease = 1.25f;
                answerMultiplier = 0.1f;
                break;
        }
    }

    /// <summary>
    /// MenuScreen requires this override; this screen draws nothing through it.
    /// </summary>
    public override void DoGUI()
    {
    }

    /// <summary>
    /// Keeps this component's pause flag and the word factory's in step; wordFactory must already
    /// be assigned.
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

    void End()
    {
        wordFactory.ClearAll();
    }

    void OnDestroy()
    {
        ClearActivePaintTubes();
    }
}
