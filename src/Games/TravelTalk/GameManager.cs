using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Games.Shared;

namespace Games.TravelTalk
{
    /// <summary>
    /// GameManager.cs
    /// ---------------
    /// Controls the game's flow by intercepting and routing events.
    /// Child scripts communicate to the GameManager which solely controls
    /// how these events will affect the other scripts.
    /// This is a good place to check preferences to rebind keys
    /// if you don't want to build each script for each input routing.
    /// </summary>
    public class GameManager : MonoBehaviour, IGameOperations
    {
        //The different stages of the game
        private enum GameState
        {
            game,
            menu,
            levelComplete
        }

        //The different symbols that can be used to create math problems
        private enum MathSymbol
        {
            plus,
            minus,
            times,
            dividedBy,
            equals
        }

        //The cars' end-positions (the player switches perspective to these two positions)
        private Vector3 rightPosition;
        private Vector3 leftPosition;

        //The cars' spawn-positions (cars are spawned in these two positions)
        private Vector3 carSpawnLeftPosition;
        private Vector3 carSpawnRightPosition;

        private float timeSinceStarted;

        private float timerMin = 2;
        private float timerMax = 9;
        private float timer;

        /// <summary>
        /// Whole number from 1 to 100. Values below 50 spawn in the left lane, so 49 of 100 go left
        /// and 51 go right.
        /// </summary>
        private float CarPositionRNG;
        /// <summary>
        /// Seconds until the next spawn, drawn between timerMin and timerMax (2 to 9).
        /// </summary>
        private float CarSpawnTimeRNG;

        //Start button displayed on the screen
        private float startButtonX;
        private float startButtonY;
        private float startButtonWidth;
        private float startButtonHeight;

        /// <summary>
        /// Only used to name spawned cars "1", "2" and so on.
        /// </summary>
        private float carNumber;

        private int symbolRNG;
        private int numberRNG;

        //Counter for playing the audio cues for the game
        private int soundCounter;

        //*temp. variable
        private int previousTimerCache;

        //Makes sure math problem is only generated once per level
        private bool problemGenerated;

        //Indicates when the player can answer to the math question
        private bool readyToAnswer;

        //Checks if the camera is moving
        private bool isMoving;

        //Checks in which direction the camera is allowed to move
        private bool moveLeft;

        //*temp. variable
        private bool timerReset;

        //Keeps track of how many cars there are in the game
        private List<GameObject> carsList;

        //The button's texture displayed on the HUD
        private Texture button;

        //The sound cues for individual numbers
        private AudioClip one;
        private AudioClip two;
        private AudioClip three;
        private AudioClip four;
        private AudioClip five;
        private AudioClip six;
        private AudioClip seven;
        private AudioClip eight;
        private AudioClip nine;
        private AudioClip ten;

        //The sound cues for individual math symbols
        private AudioClip plus;
        private AudioClip minus;
        private AudioClip times;
        private AudioClip divBy;
        private AudioClip yes;

        //The randomly chosen sound cues
        private AudioClip firstNumber;
        private AudioClip secondNumber;
        private AudioClip thirdNumber;
        private AudioClip fourthNumber;

        private AudioClip firstSymbol;
        private AudioClip secondSymbol;
        private AudioClip thirdSymbol;

        private List<AudioClip> numbersList;
        private List<AudioClip> symbolList;
        private List<AudioClip> mathProblemList;

        //Style elements of the main-menu
        public GameObject menuBackground;
        public GameObject menuTitle;

        //Generic car prefab to make clone copies of
        public GameObject carPrefab;

        //The images used for the GUI-buttons of the four answer options
        public GameObject answer1;
        public GameObject answer2;
        public GameObject answer3;
        public GameObject answer4;

        /// <summary>
        /// Static, so the SoundManager created by the first GameManager is reused by later
        /// instances instead of a second one being spawned.
        /// </summary>
        public static SoundManager soundManager;
        public static GameObject soundManagerObject;

        private GameState currentGameState;

		/// <summary>
		/// Initialize variables
		/// </summary>
		void Start()
        {
            //Start off with the main menu
            currentGameState = GameState.menu;

            //Set the two camera positions
            rightPosition = new Vector3(4f, 1f, -10f);
            // Camera lanes sit at x 0 and 4. The thresholds in HandleCollisions and MoveCamera
            // (2.5, 3.5, 0.1, 3.9) assume these values. The camera is not moved here, so it must
            // already sit exactly on one of these positions or HandleInput never accepts a lane
            // change.
            leftPosition = new Vector3(0f, 1f, -10f);

            //Set the two car spawn positions
            carSpawnLeftPosition = new Vector3(1f, 1f, 36f);
            // Car lanes sit at x 1 and 5, which HandleCollisions compares exactly. Cars start at z
            // 36 and travel toward the camera at z -10.
            carSpawnRightPosition = new Vector3(5f, 1f, 36f);

            //Set start button's position
            startButtonX = Screen.width * 0.0f;
            startButtonY = Screen.height * 0.4f;
            startButtonWidth = Screen.width * 0.3f;
            startButtonHeight = Screen.height * 0.1f;

            //Random seed based on the PC's internal time/date
            Random.seed = System.DateTime.Now.Millisecond;

            //Keeps track of how many cars there are in the game
            carsList = new List<GameObject>();

            //Carspawn into lane 1 (left) or 2 (right)
            CarPositionRNG = Random.Range(1, 101);

            //Randomize time of new car spawn intervall
            CarSpawnTimeRNG = Random.Range(timerMin, timerMax);

            //Lists of sound cues. Needed to dynamically change sound cues and cycle through them.
            symbolList = new List<AudioClip>();
            numbersList = new List<AudioClip>();
            mathProblemList = new List<AudioClip>();

            //The button's texture displayed on the HUD
            button = Resources.Load("TravelTalk/Textures/car") as Texture;

            //Default values for the randomly chosen sound cues
            firstNumber = one;
            secondNumber = one;
            thirdNumber = one;
            fourthNumber = one;

            firstSymbol = yes;
            secondSymbol = yes;
            thirdSymbol = yes;

            //Check if sound manager instance exists
            if (soundManagerObject == null)
            {
                //Create a sound manager object
                soundManagerObject = Instantiate(Resources.Load("SoundManager")) as GameObject;
                //Get the sound manager script
                soundManager = soundManagerObject.GetComponent<SoundManager>();
            }

            //Load all sound cues into variables
            one = Resources.Load("TravelTalk/Sounds/One") as AudioClip;
            two = Resources.Load("TravelTalk/Sounds/Two") as AudioClip;
            three = Resources.Load("TravelTalk/Sounds/Three") as AudioClip;
            four = Resources.Load("TravelTalk/Sounds/Four") as AudioClip;
            five = Resources.Load("TravelTalk/Sounds/Five") as AudioClip;
            six = Resources.Load("TravelTalk/Sounds/Six") as AudioClip;
            seven = Resources.Load("TravelTalk/Sounds/Seven") as AudioClip;
            eight = Resources.Load("TravelTalk/Sounds/Eight") as AudioClip;
            nine = Resources.Load("TravelTalk/Sounds/Nine") as AudioClip;
            ten = Resources.Load("TravelTalk/Sounds/Ten") as AudioClip;

            plus = Resources.Load("TravelTalk/Sounds/Plus") as AudioClip;
            minus = Resources.Load("TravelTalk/Sounds/Minus") as AudioClip;
            times = Resources.Load("TravelTalk/Sounds/Times") as AudioClip;
            divBy = Resources.Load("TravelTalk/Sounds/DividedBy") as AudioClip;
            yes = Resources.Load("TravelTalk/Sounds/Yes") as AudioClip;

            //Fill the lists with default values
            numbersList.Add(firstNumber);
            numbersList.Add(secondNumber);
            numbersList.Add(thirdNumber);
            numbersList.Add(fourthNumber);

            symbolList.Add(firstSymbol);
            symbolList.Add(secondSymbol);
            symbolList.Add(thirdSymbol);
        }

        /// <summary>
        /// Runs the per-frame logic that belongs to the current game state.
        /// </summary>
        void Update()
        {
            switch (currentGameState)
            {
                case GameState.game:
                    // HandleCollisions runs before DestroyAllCars, so a car is still tested in the
                    // frame it gets removed.
                    GenerateCars();
                    HandleInput();
                    MoveCamera();
                    HandleCollisions();
                    DestroyAllCars();
                    GenerateMathProblem();
                    break;

                case GameState.levelComplete:
                    break;

                //Reset when in main-menu
                case GameState.menu:
                    // Runs every frame while in the menu, so cars left over from the last round
                    // are cleared before Play is pressed again.
                    if (carsList.Count > 0)
                    {
                        for (int i = 0; i < carsList.Count; i++)
                        {
                            Destroy(carsList[i].gameObject);
                            carsList.Remove(carsList[i]);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rendering of GUI is put under this method so that it is more clear which part of the code renders GUI.
        /// </summary>
        void OnGUI()
        {
            // OnGUI can run several times per frame (layout and repaint events), so the work in
            // each branch repeats within one frame.
            switch (currentGameState)
            {
                case GameState.game:
                    menuBackground.SetActive(false);
                    menuTitle.SetActive(false);
                    DrawAnswers();
                    break;

                case GameState.levelComplete:
                    break;

                //Show main menu
                case GameState.menu:
                    menuBackground.SetActive(true);
                    menuTitle.SetActive(true);

                    // GUI.Button returns true only in the event where the click is released over
                    // it.
                    if (GUI.Button(new Rect(startButtonX, startButtonY,
                                            startButtonWidth, startButtonHeight), "Play"))
                    {
                        problemGenerated = false;
                        readyToAnswer = false;
                        soundCounter = 0;
                        mathProblemList.Clear();
                        currentGameState = GameState.game;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Draw the answer buttons on the HUD
        /// </summary>
        void DrawAnswers()
        {
            // Converts each image's RectTransform into GUI space. localPosition is measured from
            // the screen centre with y up, while GUI rects start at the top-left with y down. The
            // math treats localPosition as the bottom-left corner, so height is subtracted.
            // Example: on an 800x600 screen, localPosition (-100, 50) with size 120x40 gives
            // Rect(300, 210, 120, 40).
            GUI.DrawTexture(new Rect((Screen.width * 0.5f + answer1.GetComponent<RectTransform>().localPosition.x), (Screen.height * 0.5f - answer1.GetComponent<RectTransform>().localPosition.y) - (answer1.GetComponent<RectTransform>().rect.height), answer1.GetComponent<RectTransform>().rect.width, answer1.GetComponent<RectTransform>().rect.height), button);
            GUI.DrawTexture(new Rect((Screen.width * 0.5f + answer2.GetComponent<RectTransform>().localPosition.x), (Screen.height * 0.5f - answer2.GetComponent<RectTransform>().localPosition.y) - (answer2.GetComponent<RectTransform>().rect.height), answer2.GetComponent<RectTransform>().rect.width, answer2.GetComponent<RectTransform>().rect.height), button);
            GUI.DrawTexture(new Rect((Screen.width * 0.5f + answer3.GetComponent<RectTransform>().localPosition.x), (Screen.height * 0.5f - answer3.GetComponent<RectTransform>().localPosition.y) - (answer3.GetComponent<RectTransform>().rect.height), answer3.GetComponent<RectTransform>().rect.width, answer3.GetComponent<RectTransform>().rect.height), button);
            GUI.DrawTexture(new Rect((Screen.width * 0.5f + answer4.GetComponent<RectTransform>().localPosition.x), (Screen.height * 0.5f - answer4.GetComponent<RectTransform>().localPosition.y) - (answer4.GetComponent<RectTransform>().rect.height), answer4.GetComponent<RectTransform>().rect.width, answer4.GetComponent<RectTransform>().rect.height), button);
        }

        /// <summary>
        /// Generate a mathematical problem each level to answer to
        /// </summary>
        void GenerateMathProblem()
        {
            //Only play if player hasn't answered to a mathematical problem yet (they are locked in place from doing any input)
            if (!readyToAnswer)
            {
                //Only execute once per level
                if (!problemGenerated)
                {
                    //Generate four random numbers between 1-10 from the sound cue lists
                    for (int i = 0; i < numbersList.Count; i++)
                    {
                        // Integer overload gives 1 to 10. Every value has a case, so no entry is
                        // left unassigned.
                        numberRNG = Random.Range(1, 11);

                        switch (numberRNG)
                        {
                            case 1:
                                numbersList[i] = one;
                                break;
                            case 2:
                                numbersList[i] = two;
                                break;
                            case 3:
                                numbersList[i] = three;
                                break;
                            case 4:
                                numbersList[i] = four;
                                break;
                            case 5:
                                numbersList[i] = five;
                                break;
                            case 6:
                                numbersList[i] = six;
                                break;
                            case 7:
                                numbersList[i] = seven;
                                break;
                            case 8:
                                numbersList[i] = eight;
                                break;
                            case 9:
                                numbersList[i] = nine;
                                break;
                            case 10:
                                numbersList[i] = ten;
                                break;
                        }
                    }

                    //Generate three math symbols from the sound cue lists
                    for (int i = 0; i < symbolList.Count; i++)
                    {
                        // Gives 1 to 4, so only plus, minus, times and divided-by are chosen; yes
                        // is never picked here.
                        symbolRNG = Random.Range(1, 5);

                        switch (symbolRNG)
                        {
                            case 1:
                                symbolList[i] = plus;
                                break;
                            case 2:
                                symbolList[i] = minus;
                                break;
                            case 3:
                                symbolList[i] = times;
                                break;
                            case 4:
                                symbolList[i] = divBy;
                                break;
                        }
                    }

                    //Fill the math problem list with the four number sound cues and three symbols
                    for (int i = 0; i < numbersList.Count; i++)
                    {
                        // Builds number, symbol, number, symbol, number, symbol, number: seven
                        // clips. Add appends and the list is not cleared here, so problemGenerated
                        // is what keeps it from growing.
                        mathProblemList.Add(numbersList[i]);

                        // Only three symbols exist, so no symbol follows the last number.
                        if (i < 3)
                        {
                            mathProblemList.Add(symbolList[i]);
                        }
                    }

                    //Make sure that this block of code only executes once
                    problemGenerated = true;
                }

                //Detect if audio playback is completed before playing the next audio cue
                if (soundCounter == 0 || !soundManager.IsSoundPlaying(mathProblemList[soundCounter - 1]))
                {
                    //Cycle through all the sound cues, one at a time
                    if (soundCounter < mathProblemList.Count)
                    {
                        // soundCounter is the index of the next clip. The check above waits for
                        // clip soundCounter - 1 to stop, and soundCounter == 0 short-circuits so
                        // index -1 is never read.
                        soundManager.PlaySound(mathProblemList[soundCounter], true);
                    }
                    //If all of the sound cues have been played, let the user answer the question
                    else
                    {
                        // Reached once soundCounter is 7 and the last clip has stopped. While
                        // readyToAnswer stays true this method does nothing.
                        soundCounter = 0;
                        readyToAnswer = true;
                    }

                    //Increment counter until all of the sound cues inside the list have been played
                    if (soundCounter < mathProblemList.Count)
                    {
                        // Clip 0 plays at 0 and moves the counter to 1; after clip 6 plays the
                        // counter rests at 7.
                        soundCounter++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Check if player is colliding with a car. If player is in the same lane as any car
        /// reset the game.
        /// </summary>
        void HandleCollisions()
        {
            if (carsList.Count > 0)
            {
                // A car counts as reaching the player once z is below -6. From spawn at z 36,
                // moving 0.2 per frame, that takes 210 frames (3.5 s at 60 fps). It is flagged for
                // removal below z -10, after 230 frames.
                for (int i = 0; i < carsList.Count; i++)
                {
                    //Check player collision with left lane's cars
                    if (carsList[i].transform.position.z < -6)
                    {
                        // Exact float comparison holds because cars only move along z (Translate
                        // with identity rotation), so x stays at its spawn value of 1 or 5.
                        if (carsList[i].transform.position.x == 1)
                        {
                            // Requires a Camera on this same GameObject. Camera x below 3.5 counts
                            // as the left lane. Together with the right-lane test (x above 2.5), a
                            // camera between 2.5 and 3.5 mid-move is hit by cars in either lane.
                            if (GetComponent<Camera>().gameObject.transform.position.x < 3.5f)
                            {
                                // Only the state changes here. Update's menu branch clears the
                                // cars, and the math-problem and sound fields keep their values.
                                currentGameState = GameState.menu;
                            }
                        }
                    }

                    //Check player collision with right lane's cars
                    if (carsList[i].transform.position.z < -6)
                    {
                        if (carsList[i].transform.position.x == 5)
                        {
                            if (GetComponent<Camera>().gameObject.transform.position.x > 2.5f)
                            {
                                currentGameState = GameState.menu;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destroy the cars that are out of bounds to prevent the computer's memory from being overwhelmed
        /// </summary>
        void DestroyAllCars()
        {
            if (carsList.Count > 0)
            {
                for (int i = 0; i < carsList.Count; i++)
                {
                    //Car script has a flag telling when the car is out of bounds and can be destroyed
                    if (carsList[i].gameObject.GetComponent<Car>().destroyCar)
                    {
                        Destroy(carsList[i].gameObject);
                        carsList.Remove(carsList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Spawn all cars to make the game look more busy
        /// </summary>
        void GenerateCars()
        {
            //Count up a timer
            timer += Time.deltaTime;

            //Cars should spawn at random intervalls
            if (timer >= CarSpawnTimeRNG)
            {
                // Set and consumed in the same frame; both spawn branches below clear it again.
                timerReset = true;
            }

            //Make sure that the timer doesn't repeat the same intervall twice in a row
            if (timerReset == true)
            {
                //Spawn car in either lane 1 (left) or 2 (right) at random
                GameObject car;
                if (CarPositionRNG < 50)
                {
                    //Spawn car in left lane
                    car = (GameObject)Instantiate(carPrefab, carSpawnLeftPosition, Quaternion.identity);
                    //Reset the timer and get new RNG for when to spawn the next car
                    timerReset = false;
                    // Restarts at 0 rather than carrying over the overshoot, so each gap is the
                    // drawn interval plus the rest of that frame.
                    timer = 0;
                    CarPositionRNG = Random.Range(1, 101);
                    CarSpawnTimeRNG = Random.Range(timerMin, timerMax);
                    while (CarSpawnTimeRNG == previousTimerCache)
                    {
                        CarSpawnTimeRNG = Random.Range(timerMin, timerMax);
                    }
                    previousTimerCache = (int)CarSpawnTimeRNG;
                }
                else
                {
                    //Spawn car in right lane
                    car = (GameObject)Instantiate(carPrefab, carSpawnRightPosition, Quaternion.identity);
                    //Reset the timer and get new RNG for when to spawn the next car
                    timerReset = false;
                    timer = 0;
                    CarPositionRNG = Random.Range(1, 101);
                    CarSpawnTimeRNG = Random.Range(timerMin, timerMax);
                    while (CarSpawnTimeRNG == previousTimerCache)
                    {
                        CarSpawnTimeRNG = Random.Range(timerMin, timerMax);
                    }
                    previousTimerCache = (int)CarSpawnTimeRNG;
                }
                //Whenever a car is spawned, increment the counter
                carNumber++;
                //Change the spawned car's name to correspond with the car number
                car.name = carNumber.ToString();
                //Add the car to the list of cars
                carsList.Add(car);
            }
        }

        /// <summary>
        /// The user input for lane-change
        /// </summary>
        void HandleInput()
        {
            //Lane change from right to left
            if (Input.GetKeyDown(KeyCode.LeftArrow) && gameObject.GetComponent<Camera>().transform.position == rightPosition)
            {
                // Accepted only while the camera rests on a lane position (Vector3 == allows a
                // tiny tolerance), so presses during a move are ignored.
                isMoving = true;
                moveLeft = true;
            }
            //Lane change from left to right
            if (Input.GetKeyDown(KeyCode.RightArrow) && gameObject.GetComponent<Camera>().transform.position == leftPosition)
            {
                isMoving = true;
                moveLeft = false;
            }
        }

        /// <summary>
        /// Moves the camera between the two lanes
        /// </summary>
        void MoveCamera()
        {
            timeSinceStarted += Time.deltaTime;

            //Lane change from left to right and handling linear movement
            if (moveLeft == false)
            {
                //Move the camera to the right if the user pressed the input for changing lane
                if (isMoving)
                {
                    // Lerp covers 4 * deltaTime of the remaining gap each frame, about 6.7% at 60
                    // fps. The camera slows as it nears the lane and never lands exactly, so the
                    // snap below ends the move. If deltaTime exceeds 0.25, Lerp clamps t to 1 and
                    // the camera jumps straight there.
                    gameObject.GetComponent<Camera>().transform.position = Vector3.Lerp(gameObject.GetComponent<Camera>().transform.position, rightPosition, 4 * Time.deltaTime);
                }
                //If the camera has reached its target position, stop the camera from moving anymore
                if (gameObject.GetComponent<Camera>().transform.position == rightPosition)
                {
                    // moveLeft keeps its value and still picks the branch next frame; with
                    // isMoving false, neither branch moves the camera.
                    isMoving = false;
                }
            }
            //Lane change from right to left and backward handling of linear movement
            else
            {
                //Move the camera to the left if the user pressed the input for changing lane
                if (isMoving)
                {
                    gameObject.GetComponent<Camera>().transform.position = Vector3.Lerp(gameObject.GetComponent<Camera>().transform.position, leftPosition, 4 * Time.deltaTime);
                }
                //If the camera has reached its target position, stop the camera from moving anymore
                if (gameObject.GetComponent<Camera>().transform.position == leftPosition)
                {
                    isMoving = false;
                }
            }

            //Hard assignment of position so that camera doesn't overshoot and get stuck between two positions
            if (gameObject.GetComponent<Camera>().transform.position.x > 3.9f && isMoving && moveLeft == false)
            {
                // Within 0.1 of the lane, snap onto the exact position so the == checks here and
                // in HandleInput can succeed.
                gameObject.GetComponent<Camera>().transform.position = rightPosition;
            }
            else if (gameObject.GetComponent<Camera>().transform.position.x < 0.1f && isMoving && moveLeft == true)
            {
                gameObject.GetComponent<Camera>().transform.position = leftPosition;
            }
        }

        /// <summary>
        /// Interface IGameOperations implementation,
        /// these methods are unnecessary for this mini-game and are left empty
        /// </summary>
        public void Pause() { }
        public void Resume() { }
        public void Quit() { }
        public void Restart() { }
        public void ShiftContentLeft() { }
        public void ShiftContentRight() { }
    }
}
