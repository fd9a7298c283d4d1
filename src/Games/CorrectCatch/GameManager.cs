/*
 * Runs a Correct Catch round. A countdown plays first, then a white and a red ball are set in
 * flight from three lanes, and the player catches them by tapping. White catches add a
 * combo-multiplied score, while red catches cost points and a life, until the time or the lives
 * run out. Update is the per-frame state machine for the game and tutorial states: it reads touch
 * input, raycasts into the balls and acts on the score and sound flags the balls raise. DoGUI
 * draws the matching interface and also switches tutorial stages or starts play from button
 * presses. SpawnBall puts a ball in a lane the other ball does not occupy, UpdateScore applies the
 * scoring rules, and the finished round's click data is written as JSON onto the
 * GameTutorial_Screen component.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Games.CorrectCatch
{
    public class GameManager : MenuScreen, Games.Shared.IGameOperations
    {

        public class ScorePopUp
        {
            public Rect rect;
            public Color color;
            public float alpha;
            public float timer;
            public string score;
        }
        //Enums 
        public enum GameState
        {

            /// <summary>
            /// Start selects this state, and neither Update nor DoGUI has a case for it, so while
            /// in demo they do nothing beyond the full-screen call and the screen-size check.
            /// </summary>
            demo,
            game,
            /// <summary>
            /// Entered from game once gameOver is set; on every GUI pass in this state DoGUI hands
            /// the score and the JSON data to GameTutorial_Screen.
            /// </summary>
            levelcomplete,
            tutorial
        }

        /// <summary>
        /// inputMethod moves to whiteBallIntro when the coach popup is tapped. whiteBallIntro moves
        /// to redBallIntro, and redBallIntro moves to end, each when noOfTutBalls reaches zero.
        /// pratice is entered from end by its Practice button and goes back to end through the
        /// toggle button.
        /// </summary>
        public enum TutorialStage

        {
            inputMethod,
            whiteBallIntro,
            redBallIntro,
            end,
            pratice
        }

        /// <summary>
        /// Serialized whole by SendBrainSkillScore with LitJson; fastestClickTime is recomputed
        /// from clickTimesList just before each serialization.
        /// </summary>
        public struct DataPoints
        {
            public List<float> clickTimesList;
            public float fastestClickTime;
            public int redBallsCaught;
        }

        /// <summary>
        /// Update steps through three, two, one and go, one second each, while countdownTimer falls
        /// from 4 to 0; start means no countdown label is drawn.
        /// </summary>
        enum CountDownValue
        {
            three,
            two,
            one,
            go,
            start
        }



        //ints

        int whiteBallScore = 100;
        /// <summary>
        /// Deducted, not added, when the red ball is caught; UpdateScore clamps the result at 0.
        /// </summary>
        int redBallScore = 1000;
        private int currentScore;
        /// <summary>
        /// Multiplier on whiteBallScore. It grows by one on every third unbroken white catch and
        /// drops to 1 on a red catch or when a white ball respawns unclicked.
        /// </summary>
        private int timesToMultiplyScore = 1;
        /// <summary>
        /// Number of white catches since the last red catch; only its multiples of three change the
        /// multiplier.
        /// </summary>
        private int ongoingCombo;
        [System.NonSerialized]
        public int noOfTutBalls = 3;
        /// <summary>
        /// Each red catch takes one life, so the sixth red catch sets gameOver.
        /// </summary>
        int lives = 6;
        /// <summary>
        /// Seconds left in a round, counted down by ManageTimer except during practice.
        /// </summary>
        private float timer = 60f;
        [System.NonSerialized]
        public int timesToMultiplySpeed = 1;
        [System.NonSerialized]
        public int maxTimesToMultiplySpeed = 3;
        [System.NonSerialized]
        public int minTimesToMultiplySpeed = 1;
        int randomNoWhite;
        int randomNoRed;
        /// <summary>
        /// Lane indices 0 to 2 from the previous SpawnBall call. Starting them at 0 and 1 keeps the
        /// first white ball out of lane 1 and the first red ball out of lane 0.
        /// </summary>
        int lastSpawnWhite = 0;
        int lastSpawnRed = 1;
        /// <summary>
        /// Number shown in the floating score label; its sign is drawn separately, chosen by
        /// scoreIsPositive.
        /// </summary>
        int scorePopUpText;

        //floats
        [System.NonSerialized]
        public float feedbackTimer = 1f;
        /// <summary>
        /// Starting at 4 gives 3, 2, 1 and GO about one second each before the balls spawn.
        /// </summary>
        float countdownTimer = 4f;
        [System.NonSerialized]
        public float timeSinceBallSpawn;
        [System.NonSerialized]
        public float scorePopUpTimer;
        [System.NonSerialized]
        public float scoreAlphaTimer;
        //bools

        [System.NonSerialized]
        public bool isTiming;
        /// <summary>
        /// Raised by Reset and cleared by the next LateUpdate.
        /// </summary>
        public bool ballReset = false;
        [System.NonSerialized]
        public bool isInInteractiveTut;
        /// <summary>
        /// Set by a red catch; the next white catch then scores at multiplier 1 without extending
        /// the combo, and clears this flag.
        /// </summary>
        bool breakCombo = false;
        bool gameOver = false;
        /// <summary>
        /// False from Reset until the countdown reaches zero; while it is false, Update keeps both
        /// balls inactive.
        /// </summary>
        bool gameHasStarted;
        [System.NonSerialized]
        public bool isInPractice;
        /// <summary>
        /// Chooses between the full coach popup and the small arrow button during practice in the
        /// game state.
        /// </summary>
        bool maximiseCoach;
        [System.NonSerialized]
        public bool scoreIsPositive;

        //objects
        private Rect screenSize;
        /// <summary>
        /// Camera used for touch raycasts in both the game and tutorial states.
        /// </summary>
        private Camera demoCam;
        private Ball whiteBall;
        private Ball redBall;

        private string touchOrMouseText;
        private string tapHereOrClickHereText;
        private string tapOrClickText;

        private AudioClip boo;
        private AudioClip launcherSound;
        private AudioClip ambience;
        /// <summary>
        /// Four catch sounds, indexed by the white ball's consecutive catch count capped at 3.
        /// </summary>
        private AudioClip[] ding;

        //collections
        [System.NonSerialized]
        public List<ScorePopUp> scorePopUpList;
        /// <summary>
        /// Screen-space anchor of the score popup. DoGUI centres a label one fifth of the screen
        /// wide on its x and flips its y into GUI coordinates.
        /// </summary>
        [System.NonSerialized]
        public Vector3 screenPos;

        //Textures

        Texture arrowUp;
        Texture toggleUp;


        //structs
        public DataPoints dataPointsInstance;

        //enums

        CountDownValue countDownValue = CountDownValue.start;
        public TutorialStage currentTutorialStage;
        /// <summary>
        /// Set to demo by Start and switched by Enable, Tutorial, the Play buttons in DoGUI, and
        /// gameOver in Update.
        /// </summary>
        public GameState currentGameState;



        #region state loops
        /// <summary>
        /// Looks up the scene balls and camera by GameObject name. GameObject.Find returns null for
        /// a missing name, so the GetComponent call after it would throw.
        /// </summary>
        void Start()
        {
            Init();
            screenSize = new Rect(0, 0, Screen.width, Screen.height);


            whiteBall = GameObject.Find("WhiteBall").GetComponent<Ball>();
            redBall = GameObject.Find("RedBall").GetComponent<Ball>();
            demoCam = GameObject.Find("DemoCamera").GetComponent<Camera>();

            // The four slots must match the clamp to 0..3 in ManageSounds.
            ding = new AudioClip[4];
            ding[0] = Resources.Load("Audio/GamesShared/BaseballPositive0") as AudioClip;
            ding[1] = Resources.Load("Audio/GamesShared/BaseballPositive1") as AudioClip;
            ding[2] = Resources.Load("Audio/GamesShared/BaseballPositive2") as AudioClip;
            ding[3] = Resources.Load("Audio/GamesShared/BaseballPositive3") as AudioClip;
            launcherSound = Resources.Load("Audio/GamesShared/PitchingMachineLaunch") as AudioClip;
            ambience = Resources.Load("Audio/GamesShared/BaseballAmbience1") as AudioClip;
            boo = Resources.Load("Audio/GamesShared/Boo") as AudioClip;

            // arrowUp and toggleUp load the same resource, so the game-state and practice toggle
            // buttons share one image.
            arrowUp = Resources.Load("GUI/toggle_triangle_up") as Texture;

            toggleUp = Resources.Load("GUI/toggle_triangle_up") as Texture;

            // A new DataPoints starts with a null list, so the list is created here before any
            // click time can be added.
            dataPointsInstance = new DataPoints();
            dataPointsInstance.clickTimesList = new List<float>();
            scorePopUpList = new List<ScorePopUp>();
            //Default game state

            currentGameState = GameState.demo;
            currentTutorialStage = TutorialStage.inputMethod;


            // The wording is fixed to touch, which matches Update reading only Input.touches.
            touchOrMouseText = "touch";
            tapHereOrClickHereText = "<color=#F20063>Tap here</color>";
            tapOrClickText = "Tap";
        }

        /// <summary>
        /// Restores the per-round score, combo, timer, lives and flags. It leaves
        /// timesToMultiplySpeed, the click data and the balls' own score flags unchanged, so the
        /// Play handlers in DoGUI clear those themselves.
        /// </summary>
        void Reset()
        {
            currentScore = 0;
            timesToMultiplyScore = 1;
            ongoingCombo = 0;
            timer = 60;
            lives = 6;
            breakCombo = false;
            gameOver = false;
            ballReset = true;
            // Clearing this makes the next game-state Update run the countdown again from 4.
            gameHasStarted = false;
        }

        #region public methods

        /// <summary>
        /// Starts a scored round directly, skipping the tutorial; the countdown still runs before
        /// any ball spawns.
        /// </summary>
        public void Enable()
        {
            currentGameState = GameState.game;
            isTiming = true;
            // Zeroing these hides leftover feedback text and any score popup from a previous
            // round.
            feedbackTimer = 0;
            scorePopUpTimer = 0;
            Ball.feedback = string.Empty;
            Reset();
        }

        /// <summary>
        /// Switches to the interactive tutorial with timing off. It clears all six ball sound
        /// flags, so no leftover launch, ding or boo sound is played when ManageSounds next runs.
        /// </summary>
        public void Tutorial()
        {

            currentGameState = GameState.tutorial;
            whiteBall.playBoo = whiteBall.playDing = whiteBall.playLaunch = redBall.playBoo = redBall.playDing = redBall.playLaunch = false;
            // With user info present, the male avatar is shown and moved into view. Otherwise
            // coachObject becomes a new empty GameObject, so the tutorial GUI's rotation call has
            // a non-null target.
            if (MCP.userInfo != null)
            {
                HideAllAvatars();
                ShowAndMoveAvatar(maleAvatar, new Vector3(1.1f, -2.1f, 1.8f));
            }
            else
            {

                coachObject = new GameObject();
                MCP.coachIsUp = true;
            }

            isInInteractiveTut = true;
            isTiming = false;
            Ball.feedback = string.Empty;

            Reset();
        }
        #endregion

        /// <summary>
        /// Empty override, so ending the GUI changes nothing in this manager.
        /// </summary>
        public override void                EndGUI()
        {
            
        }

        /// <summary>
        /// Only the game and tutorial states do work here. Both read input the same way before
        /// acting on their own state-specific flags.
        /// </summary>
        void Update()
        {
            EnableFullScreenButton(false);
            switch (currentGameState)
            {


                case GameState.game:              
                    // The countdown only advances before the round starts. Once started,
                    // countdownTimer is held at 4, so the next Reset begins a full countdown.
                    if (!gameHasStarted)
                    {
                        countdownTimer -= Time.deltaTime;
                        if (countdownTimer > 1) 
                        {
                            // Traced through the truncated value: 3.x gives 3 % 3 == 0, so three.
                            // 2.x fails % 3 but passes % 2, so two. 1.x fails both and passes % 1,
                            // so one.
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
                            // Both balls spawn in the same frame that the countdown ends.
                            Debug.Log("Game has started");
                            countDownValue = CountDownValue.start;
                            gameHasStarted = true;
                            SpawnBall(whiteBall);
                            SpawnBall(redBall);
                        }                            
                    }
                    else
                    {
                        countdownTimer = 4;
                    }

                    
                // Checked after the countdown block, so the frame that starts the round already
                // activates the balls and runs the timer.
                if(gameHasStarted)
                    {
                        
                        whiteBall.gameObject.SetActive(true);
                        redBall.gameObject.SetActive(true);
                        ManageTimer();
                        ManageSounds();                        
                        // These run only while the round is live; DoGUI shows the feedback text
                        // and the popup while their timers are above zero.
                        feedbackTimer -= Time.deltaTime;
                        timeSinceBallSpawn += Time.deltaTime;
                        scorePopUpTimer -= Time.deltaTime;
                    }
                    else
                    {
                        whiteBall.gameObject.SetActive(false);
                        redBall.gameObject.SetActive(false);
                    }
                   
                    //---------------------------

                    Vector3 gameInput = Vector3.zero;
                    bool accepted = false;
                    if (Input.touches.Length > 0)
                    {
                        gameInput = Input.touches[0].position;
                        accepted = Input.touches[0].phase == TouchPhase.Began;
                    }

                    Ray touchRay = demoCam.ScreenPointToRay(gameInput);
                    RaycastHit hit = new RaycastHit();

                    //Raycaster
                    if (accepted && gameInput != Vector3.zero && Physics.Raycast(touchRay, out hit, Mathf.Infinity) && hit.collider != null)
                    {
                        // Any Ball that is hit gets caught, white or red; the score flags below
                        // tell the two apart.
                        if (hit.collider.gameObject.GetComponent<Ball>()     != null)
                        {                                                    
                            hit.collider.gameObject.GetComponent<Ball>().CatchBall();
                        }
                    }

                    //Check the score update
                    if (whiteBall.updateScoreWhite)
                    {
                        // In the interactive tutorial a catch pauses timing and hides both balls
                        // instead of scoring; the ball's flag is not cleared here.
                        if (isInInteractiveTut)
                        {
                            isTiming = false;
                            whiteBall.gameObject.SetActive(false);
                            redBall.gameObject.SetActive(false);
                        }
                        else
                        {
                            UpdateScore(whiteBall);
                        }
                    }

                    // Same handling as the white ball, but a red catch in play costs points and a
                    // life through UpdateScore.
                    if (redBall.updateScoreRed)
                    {
                        if (isInInteractiveTut)
                        {
                            isTiming = false;
                            whiteBall.gameObject.SetActive(false);
                            redBall.gameObject.SetActive(false);
                        }                                                  
                        else
                        {
                            UpdateScore(redBall);
                        }
                    }

                    // The 10-point deduction happens only if the score stays at or above 0.
                    // Otherwise the flag stays set and the check repeats every frame.
                    if (whiteBall.removeScore)
                    {
                        if(currentScore - 10 >= 0)
                        {
                            whiteBall.removeScore = false;
                            currentScore -= 10;
                        }
                    }

                    //Check the lives 
                    if (lives <= 0)
                    {
                        gameOver = true;
                    }
                    //Check if game over if so Audio and game change state 
                    if (gameOver)
                    {
                        whiteBall.gameObject.SetActive(false);
                        redBall.gameObject.SetActive(false);
                        currentGameState = GameState.levelcomplete;
                        sndManager.StopSound(ambience);
                    }
                    break;
                // Runs sounds and input without the countdown, timer or score handling, so catches
                // here never change currentScore.
                case GameState.tutorial:
                   
                    ManageSounds();

                    //---------------------------

                    gameInput = Vector3.zero;
                    accepted = false;
                    if (Input.touches.Length > 0)
                    {
                        gameInput = Input.touches[0].position;
                        accepted = Input.touches[0].phase == TouchPhase.Began;
                    }

                    // Same first-touch raycast as in the game state.
                    touchRay = demoCam.ScreenPointToRay(gameInput);
                    hit = new RaycastHit();

                    //Raycaster
                    if (accepted && gameInput != Vector3.zero && Physics.Raycast(touchRay, out hit, Mathf.Infinity) && hit.collider != null)
                    {
                        if (hit.collider.gameObject.GetComponent<Ball>() != null)
                        {
                            hit.collider.gameObject.GetComponent<Ball>().CatchBall();
                        }
                    }
                    // Only ball visibility and stage changes happen here; the step from
                    // inputMethod is driven by the coach popup in DoGUI. end and pratice have no
                    // case, so the balls keep their last visibility there.
                    switch(currentTutorialStage)
                    {
                        case TutorialStage.inputMethod:                            
                            whiteBall.gameObject.SetActive(false);
                            redBall.gameObject.SetActive(false);
                            break;
                        case TutorialStage.whiteBallIntro:
                             whiteBall.gameObject.SetActive(true);                           
                            // Refilling to 3 before switching gives the red-ball stage its own
                            // count of three.
                            if (noOfTutBalls == 0)
                            {
                                noOfTutBalls = 3;
                                currentTutorialStage = TutorialStage.redBallIntro;
                            }
                            break;
                        case TutorialStage.redBallIntro:
                            // The white ball is not hidden here, so both balls are active in this
                            // stage.
                            redBall.gameObject.SetActive(true);                          
                            if (noOfTutBalls == 0)
                            {
                                currentTutorialStage = TutorialStage.end;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the flag Reset raised, which limits how long it stays visible to other scripts'
        /// per-frame code.
        /// </summary>
        void LateUpdate()
        {
            //Reset check
            if (ballReset)
            {
                ballReset = false;
            }
        }
        #endregion

        #region GUI methods

        /// <summary>
        /// Draws the interface for the current state and also carries out state changes from button
        /// presses, so several transitions happen during the GUI pass rather than in Update.
        /// </summary>
        public override void DoGUI()
        {
            //Check if screen size is now different
            if (screenSize.width == 0 || Screen.width != screenSize.width)
            {
                screenSize = new Rect(0, 0, Screen.width, Screen.height);              
            }          
           
            switch (currentGameState)
            {
                case GameState.game:
                    Rect groupRect = new Rect(screenSize.width * 0.4f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.width * 0.2f);
                    int temp = GUI.skin.GetStyle("Heading1CenterCyan").fontSize;
                    // The font size is the smaller screen side times the aspect ratio, divided by
                    // 4. At 1920 by 1080 that is 1080 × 1.778 = 1920, so the size is 480.
                    float sizePercentage = (Mathf.Min(screenSize.width, screenSize.height) * (screenSize.width / screenSize.height) / 4);

                    // The shared skin style is changed for these labels and restored from temp
                    // afterwards, so other uses of Heading1CenterCyan keep their size.
                    GUI.skin.GetStyle("Heading1CenterCyan").fontSize = (int)sizePercentage;
                    if(countDownValue == CountDownValue.three)
                    {
                        GUI.Label(groupRect, "3", "Heading1CenterCyan");
                    }
                    if (countDownValue == CountDownValue.two)
                    {
                        GUI.Label(groupRect, "2", "Heading1CenterCyan");
                    }
                    if(countDownValue == CountDownValue.one)
                    {
                        GUI.Label(groupRect, "1", "Heading1CenterCyan");
                    }
                    if (countDownValue == CountDownValue.go)
                    {
                        GUI.Label(groupRect, "GO", "Heading1CenterCyan");
                    }

                    GUI.skin.GetStyle("Heading1CenterCyan").fontSize = temp;

                    // TIMER UI
                    if (isTiming)
                    {
                        GUI.Box(new Rect(screenSize.width - screenSize.width * 0.3f, screenSize.height * -0.03f, screenSize.width * 0.45f, screenSize.height * 0.1f), string.Empty, "BackPanelDark");
                        GUI.Label(new Rect(screenSize.width - screenSize.width * 0.28f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.1f), "TIME" + ": " + ((int)timer).ToString(), "Heading3LeftWhite");                        
                        GUI.Label(new Rect(screenSize.width - screenSize.width * 0.15f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.03f), "SCORE" + ": " + currentScore.ToString(), "Heading3LeftWhite");
                    }
                    else
                    {
                        // Without timing, the time field shows a placeholder and only the score
                        // keeps updating.
                        GUI.Box(new Rect(screenSize.width - screenSize.width * 0.3f, screenSize.height * -0.03f, screenSize.width * 0.45f, screenSize.height * 0.1f), string.Empty, "BackPanelDark");
                        GUI.Label(new Rect(screenSize.width - screenSize.width * 0.28f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.1f), "--.-", "Heading3LeftWhite");                        
                        GUI.Label(new Rect(screenSize.width - screenSize.width * 0.15f, screenSize.height * 0.015f, screenSize.width * 0.2f, screenSize.height * 0.03f), "SCORE" + ": " + currentScore.ToString(), "Heading3LeftWhite");                        
                    }                  


                    // SCORE UI
                    if (feedbackTimer > 0)
                         GUI.Label(new Rect(0, screenSize.height * 0.9f, screenSize.width, screenSize.height * 0.1f), Ball.feedback, "Heading1CenterWhite");

                    // scoreAlphaTimer is counted down here in the GUI pass, not in Update.
                    if (scoreAlphaTimer > 0)
                    {
                        scoreAlphaTimer -= Time.deltaTime;
                    }
                    if (scorePopUpTimer > 0)
                    {
                        
                        if(scoreIsPositive)
                        {
                            // The x is shifted left by half the label width to centre it on
                            // screenPos. screenPos.y is subtracted from the height because GUI y
                            // grows downward while screen y grows upward.
                            GUI.Label(new Rect((screenPos.x - screenSize.width * 0.2f * 0.5f), screenSize.height - screenPos.y, screenSize.width * 0.2f, screenSize.height * 0.1f), "+ " + scorePopUpText.ToString(), "Heading1CenterGreen");
                        }
                        else
                        {
                            GUI.Label(new Rect((screenPos.x - screenSize.width * 0.2f * 0.5f), screenSize.height - screenPos.y, screenSize.width * 0.2f, screenSize.height * 0.1f), "- " + scorePopUpText.ToString(), "Heading1CenterRed");
                        }
                    }                 

                    // COACH UI
                    if (isInPractice)
                    {
                        // Play ends practice and restarts the round, including the countdown,
                        // because Reset clears gameHasStarted. Practice folds the popup back into
                        // the arrow button.
                        if (maximiseCoach)
                        {
                           
                                DoCoachPopupNoButton(new Rect(screenSize.width * 0.3f, screenSize.height * 0.75f, screenSize.width * 0.3f, screenSize.height * 0.6f), screenSize.height * 0.7f, "You're now ready to put your brain to the test in Correct Catch." + " " + tapOrClickText + " Play to continue or Practice to try again", false);

                            if (DoButton(new Rect(screenSize.width * 0.55f, screenSize.height * 0.83f, screenSize.width * 0.15f, screenSize.height * 0.1f), "Play", "MainButton",true))
                            {
                                maximiseCoach = false;
                                isTiming = true;
                                isInInteractiveTut = false;
                                isInPractice = false;
                                // Some of these overlap with Reset; timesToMultiplySpeed and the
                                // two ball score flags are cleared only here.
                                currentScore = 0;
                                whiteBall.updateScoreWhite = false;
                                redBall.updateScoreRed = false;
                                timesToMultiplyScore = 1;
                                timesToMultiplySpeed = 1;
                                ongoingCombo = 0;
                                Reset();
                            }

                            if (DoButton(new Rect(screenSize.width * 0.32f, screenSize.height * 0.83f, screenSize.width * 0.15f, screenSize.height * 0.1f), "Practice", "MainButton",true))
                            {
                                maximiseCoach = false;
                            }
                        }
                        else
                        {
                            if (DoButton(new Rect(screenSize.width - (screenSize.width * 0.02f + screenSize.width * 0.15f), screenSize.height - screenSize.height * 0.1f, screenSize.width * 0.15f, screenSize.height * 0.1f), arrowUp, "BackPanelCyan", true))
                            {
                                maximiseCoach = true;
                            }
                        }
                    }

                    whiteBall.gameObject.SetActive(true);
                    redBall.gameObject.SetActive(true);

                    break;

                case GameState.levelcomplete:
                    // Runs on every GUI pass while in levelcomplete, so the JSON and the score are
                    // rebuilt and written each time.
                    SendBrainSkillScore();
                    GetComponent<GameTutorial_Screen>().score = currentScore;
                    // A GameTutorial_Screen already at Finish is not moved back to Scores.
                    if(GetComponent<GameTutorial_Screen>().internalState != GameTutorial_Screen.InternalState.Finish)
                    {
                        GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
                    }                    
                    break;

                case GameState.tutorial:
                   
                    // Null-checked because Tutorial creates coachObject only when there is no user
                    // info.
                    if (coachObject != null)
                    {
                        coachObject.transform.localEulerAngles = new Vector3(0, 220, 0);                         
                    }
                    switch (currentTutorialStage)
                    {
                        case TutorialStage.inputMethod:
                            // When the popup returns true, the tutorial moves on, and Update then
                            // shows the white ball.
                            if (DoCoachPopup(new Rect(screenSize.width * 0.325f, screenSize.height * 0.75f, screenSize.width * 0.25f, screenSize.height * 0.5f), screenSize.height * 0.7f, "Correct Catch uses " + touchOrMouseText + " to play." + " " + tapHereOrClickHereText + " to start the tutorial.", false))
                                currentTutorialStage = TutorialStage.whiteBallIntro;
                            break;
                        case TutorialStage.whiteBallIntro:
                            // The return value is ignored here: this stage ends from Update when
                            // noOfTutBalls reaches zero.
                            DoCoachPopup(new Rect(screenSize.width * 0.3f, screenSize.height * 0.7f, screenSize.width * 0.275f, screenSize.height * 0.5f), screenSize.height * 0.7f, "White cricket balls will fire from the ball machine towards you. Try and " + tapOrClickText + " on them as soon as possible so you don't miss the catch. Catch 3 white balls to continue.", false);

                            break;

                        case TutorialStage.redBallIntro:
                            DoCoachPopup(new Rect(screenSize.width * 0.325f, screenSize.height * 0.7f, screenSize.width * 0.25f, screenSize.height * 0.5f), screenSize.height * 0.7f, "Red cricket balls will now begin to fire at the same time. Don't " + tapOrClickText + " these as they will remove points from your final score. Catch 3 white balls to continue", false);
                            break;

                        case TutorialStage.end:
                            
                                DoCoachPopupNoButton(new Rect(screenSize.width * 0.25f, screenSize.height * 0.75f, screenSize.width * 0.3f, screenSize.height * 0.5f), screenSize.height * 0.7f, "You're now ready to put your brain to the test in Correct Catch." + " " + tapOrClickText + " Play to continue or Practice to try again", false);

                            // Play leaves the tutorial for a scored game, clearing multipliers,
                            // ball score flags and feedback; Reset also clears gameHasStarted, so
                            // the countdown runs first.
                            if (GUI.Button(new Rect(screenSize.width * 0.49f, screenSize.height * 0.88f, screenSize.width * 0.15f, screenSize.height * 0.06f), "Play", "MainButton"))
                            {
                                currentGameState = GameState.game;
                                isTiming = true;
                                isInInteractiveTut = false;
                                currentScore = 0;
                                whiteBall.updateScoreWhite = false;
                                redBall.updateScoreRed = false;
                                timesToMultiplyScore = 1;
                                timesToMultiplySpeed = 1;
                                ongoingCombo = 0;
                                Reset();
                                Ball.feedback = string.Empty;
                            }

                            if (GUI.Button(new Rect(screenSize.width * 0.29f, screenSize.height * 0.88f, screenSize.width * 0.15f, screenSize.height * 0.06f), "Practice", "MainButton"))
                            {
                                // Practice keeps the tutorial state, so Update keeps handling
                                // input and sounds with no scoring or timer.
                                currentTutorialStage = TutorialStage.pratice;
                            }
                               
                            break;

                        case TutorialStage.pratice:

                        if (!MCP.coachIsUp)
                        {  
                            AnimateCoachDown();
                        }

                        // The toggle button goes back to the end stage and its Play and Practice
                        // choice.
                        if (DoButton(new Rect(screenSize.width * 0.8f, screenSize.height * 0.92f, screenSize.width * 0.1f, screenSize.height * 0.1f), toggleUp, "BackPanelCyan", true))
                        {
                            currentTutorialStage = TutorialStage.end;                            
                        }                        
                            break;
                    }
                    break;

            }
             

        }
        #endregion

        #region private methods

        /// <summary>
        /// Fills fastestClickTime, turns the whole DataPoints struct into JSON and hands the string
        /// to GameTutorial_Screen.jsonData.
        /// </summary>
        void SendBrainSkillScore()
        {
            dataPointsInstance.fastestClickTime = CalcFastestClick();
            string jsonString = string.Empty;
            jsonString = JsonMapper.ToJson(dataPointsInstance);
            GetComponent<GameTutorial_Screen>().jsonData = jsonString;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Readies a ball for a new throw. It picks distinct lanes for both balls, moves only the
        /// given ball, randomizes its spin and timing, and makes it visible and hittable again.
        /// </summary>
        public void SpawnBall(Ball ball)
        {

            if (ball.isWhite)
            {
                timeSinceBallSpawn = 0;
            }
            // A white ball respawning unclicked drops the multiplier to 1 but leaves ongoingCombo
            // alone. For example, a combo of 4 continues at 5 with multiplier 1, and the sixth
            // catch raises it to 2.
            if (!ball.hasBeenClicked)
            {
                if (ball.isWhite == true)
                {
                    timesToMultiplyScore = 1;
                    // In demo, the feedback timer of the TutorialCorrectCatch on the object named
                    // GameManager is set to 0.1 seconds; in the game state this manager's own
                    // timer is set to 1 second.
                    if(currentGameState == GameState.demo)
                    {
                        GameObject.Find("GameManager").GetComponent<TutorialCorrectCatch>().feedbackTimer = 0.1f;
                    }
                    else if(currentGameState == GameState.game)
                    {
                        feedbackTimer = 1f;
                    }
                    
                }               
             
            }
            // White avoids the previous red lane, and red avoids both the previous white lane and
            // the new white lane, so with three lanes red always has a choice left and both loops
            // end. From the start values 0 and 1, white draws 0 or 2, say 2; red must then avoid 0
            // and 2, so it gets 1.
            do
            {
                randomNoWhite = UnityEngine.Random.Range(0, 3);
            } while (randomNoWhite == lastSpawnRed);

            do
            {
                randomNoRed = UnityEngine.Random.Range(0, 3);
            } while (randomNoRed == lastSpawnWhite || randomNoRed == randomNoWhite);

            // Both lane records update on every call, even though only the given ball is moved.
            lastSpawnRed = randomNoRed;
            lastSpawnWhite = randomNoWhite;
            if (ball.isWhite == true)
            {
                ball.currentSpeed = 1f;
                switch (randomNoWhite)
                {
                    case 0:
                        // Lanes 0, 1 and 2 sit at x = -2.5, 0 and 2.5, all at height 4.4.
                        ball.transform.position = new Vector3(-2.5f, 4.4f, 0);
                        break;
                    case 1:
                        ball.transform.position = new Vector3(0, 4.4f, 0);
                        break;
                    case 2:
                        ball.transform.position = new Vector3(2.5f, 4.4f, 0);
                        break;

                }
            }
            else
            {
                // Red balls start at 1.5 times the white ball's speed.
                ball.currentSpeed = 1.5f;

                switch (randomNoRed)
                {
                    case 0:
                        ball.transform.position = new Vector3(-2.5f, 4.4f, 0);
                        break;
                    case 1:
                        ball.transform.position = new Vector3(0, 4.4f, 0);
                        break;
                    case 2:
                        ball.transform.position = new Vector3(2.5f, 4.4f, 0);
                        break;
                }
            }
            ball.hasScored = false;
            ball.isLive = false;
            ball.hasBeenClicked = false;
            // The rotation is built from random raw quaternion components, not from angles.
            ball.transform.localRotation = new Quaternion(UnityEngine.Random.Range(5f, 10f), UnityEngine.Random.Range(5f, 10f), UnityEngine.Random.Range(5f, 10f), 5);
            // Each throw gets a random target time between 2 and 2.9 seconds and a catch timer of
            // 3 seconds.
            ball.targetTime = UnityEngine.Random.Range(2f, 2.9f);
            ball.ballCatchTimer = 3f;
            ball.randRotation = new Vector3(UnityEngine.Random.Range(2.5f, 9f), UnityEngine.Random.Range(4f, 9f), UnityEngine.Random.Range(4f, 9f));
            // Re-enabling the renderer and collider makes the ball visible and reachable by the
            // touch raycast again.
            ball.GetComponent<Renderer>().enabled = true;
            ball.GetComponent<SphereCollider>().enabled = true;
            // The launch sound is requested only in the game state; ManageSounds plays it and
            // clears the flag.
            if(currentGameState == GameState.game)
            {
                ball.playLaunch = true;
            }
            
        }
       
      
        /// <summary>
        /// IGameOperations members with empty bodies, so calling them leaves the game running
        /// unchanged.
        /// </summary>
        public void Pause() { }         // Pause the game
        public void Resume() { }        // Resume the game
        public void Quit() { }          // Quit the game
        public void Restart() { }       // Restart the game
        public void ShiftContentLeft() { }  // Placeholder, not needed for this game
        public void ShiftContentRight() { } // Placeholder, not needed for this game

        #endregion

        #region private methods

        /// <summary>
        /// Applies a catch for whichever of the two balls is passed in; any other ball changes
        /// nothing.
        /// </summary>
        void UpdateScore(Ball ball)
        {

            if(ball == whiteBall)
            {
                // Combo trace with no red catches: catches 1 and 2 score 100. Catch 3 raises the
                // multiplier to 2, for 200. Catches 4 and 5 score 200, and catch 6 raises it to 3,
                // for 300.
                if (breakCombo == false)
                {
                    ongoingCombo++;
                    if (ongoingCombo % 3 == 0)
                    {
                        timesToMultiplyScore++;
                    }
                }
                else
                {
                    // After a red catch, the next white catch scores 100 and does not count toward
                    // the combo; breakCombo is then cleared below.
                    timesToMultiplyScore = 1;
                }
                currentScore += (whiteBallScore * timesToMultiplyScore);
                scorePopUpText = (whiteBallScore * timesToMultiplyScore);
                whiteBall.canScore = false;
                whiteBall.updateScoreWhite = false;
                breakCombo = false;
               
            }
            if(ball == redBall)
            {
                // A red catch costs 1000 points clamped at 0, so a score of 600 becomes 0; it also
                // resets the combo and takes a life.
                if(currentScore - redBallScore >= 0)
                {
                    currentScore -= redBallScore;
                }
                else
                {
                    currentScore = 0;
                }
                scorePopUpText = redBallScore;
                breakCombo = true;
                ongoingCombo = 0;
                timesToMultiplyScore = 1;
                redBall.updateScoreRed = false;
                lives -= 1;
            }
        }

        /// <summary>
        /// Plays the one-shot sounds flagged on the balls and clears each flag, and restarts the
        /// ambience whenever it has stopped.
        /// </summary>
        void ManageSounds()
        {
            if (!sndManager.IsSoundPlaying(ambience))
            {
                sndManager.PlaySound(ambience, 0.95f, 1.1f);
            }

            if (whiteBall.playLaunch)
            {
                sndManager.PlaySound(launcherSound, true);
                whiteBall.playLaunch = false;
            }

            // Handled before the ding, so a boo in the same frame resets consecutiveCatches before
            // the ding clip is chosen.
            if (redBall.playBoo)
            {
                if (!sndManager.IsSoundPlaying(boo))
                {
                    sndManager.PlaySound(boo, 0.95f, 1.1f);
                }
                whiteBall.consecutiveCatches = 0;
                redBall.playBoo = false;
            }
            if (whiteBall.playDing)
            {
                // The clamp keeps the index inside the four-clip array; for example, 5 consecutive
                // catches play ding[3].
                int temp = Mathf.Clamp(whiteBall.consecutiveCatches, 0, 3);
                sndManager.PlaySound(ding[temp], 0.95f, 1.1f);
                whiteBall.playDing = false;
            }
        }

        /// <summary>
        /// The clock runs only outside practice. Once it drops below 0, timing stops and gameOver
        /// is set, which Update acts on in the same frame.
        /// </summary>
        void ManageTimer()
        {
            if (!isInPractice)
            {
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    isTiming = false;
                    gameOver = true;
                }
            }
           
        }

        /// <summary>
        /// A linear minimum over clickTimesList, written into dataPointsInstance as well as
        /// returned. dataPointsInstance is a field, so these member assignments change the struct
        /// in place.
        /// </summary>
        float CalcFastestClick()
        {
            // Seeds the minimum with the first entry; a round with no recorded click reports 0.
            dataPointsInstance.fastestClickTime = dataPointsInstance.clickTimesList.Count > 0 ? dataPointsInstance.clickTimesList[0] : 0;
            for (int i = 0; i < dataPointsInstance.clickTimesList.Count; i++)
            {
                if (dataPointsInstance.fastestClickTime > dataPointsInstance.clickTimesList[i])
                {
                    dataPointsInstance.fastestClickTime = dataPointsInstance.clickTimesList[i];

                }
            }
            return dataPointsInstance.fastestClickTime;
        }

        #endregion
    }
}
