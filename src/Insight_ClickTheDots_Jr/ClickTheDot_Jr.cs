/*
 * Runs a timed memory game: each trial places a set number of monsters at random, well-spaced
 * points, shows them one at a time, then asks the player to tap where each one was. One
 * InternalState value drives the game. DoGUI draws the current state and reacts to taps, while
 * Update advances the states that depend on timers: Prompt, Display, WaitForDig, Go, SendData and
 * Finish. SetupTrial fills the monster and target lists that the later states read, and
 * WriteResults copies each trial's clicks into fullData. After the last trial, fullData is
 * serialized to JSON and sent through the launcher, which is then told to move on to the next
 * assessment.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using Insight_Launcher_Jr;

namespace Insight_ClickTheDots_Jr
{   
    /// <summary>
    /// Keeps all of its positions in two spaces. Targets, monster positions, flag positions and
    /// clicks are normalized, from 0 to 1 across visibleDisplayRect. They are multiplied by the
    /// rect's width or height only when drawn.
    /// </summary>
    public class ClickTheDot_Jr : InsightBaseJr
    {
        //state of the game 
        enum InternalState
        {
            /// <summary>
            /// While in this state, DoGUI calls StartTrial on every frame. A trial whose layout
            /// fails is therefore retried on the next frame, with no other handling.
            /// </summary>
            Setup,
            Info,
            Prompt,
            Display,
            /// <summary>
            /// Entered after the last monster has been told to dig. The game stays here until no
            /// monster is digging, which lets the final dig animation play out.
            /// </summary>
            WaitForDig,
            Go,
            Find,
            /// <summary>
            /// Asks for feedback only if getFeedback is set; otherwise it passes straight to
            /// SendData with a positive answer.
            /// </summary>
            Feedback,
            Results,
            Summary,
            /// <summary>
            /// Update sends the data once, then waits here until the launcher stops transmitting
            /// and no sound is playing.
            /// </summary>
            SendData,
            Finish,
            Blank
        }

        //constants for results sessions
        const int RESULT_SHOW_CLICK = 1;
        const int RESULT_SHOW_TARGET = 2;

        //working variables - not to be set in editor
        InternalState internalState = InternalState.Setup;
        /// <summary>
        /// Holds the absolute Time.time at which Update makes the next monster dig during Display.
        /// It is spaced timeToDisplay seconds apart.
        /// </summary>
        float monsterShowTimer;     //monsters show for a time then go back in
        int currentTrial = 0; //keeps track of how many trials we are in 
        Texture dirtTexture;
        Vector2 clickPos = Vector2.zero;

        float timer = 0;    //timer to record our clicks
        float clickTime = 0;    //clicking time
        float totalTime = 0;    //total time
        int currentMonster; //keep track of which monster we are up to
        int numClicksLeft;
        /// <summary>
        /// Caches the screen size, so DoGUI recomputes targetRadius only when the width changes, on
        /// the first frame (width 0) or when initScreen is set.
        /// </summary>
        Rect screenBounds;
        string insightData = string.Empty;

        float goStateTimer;     //used for the 'go'

        float promptStateTimer;     //used for the 'ready to go' state
        float displayDelayTimer;    //used to give a delay between displaying the monsters
        /// <summary>
        /// Setting this to true makes the next DoGUI call rerun the resize block once, even if the
        /// screen width has not changed.
        /// </summary>
        bool initScreen;

        //textures, click sound and audio
        Texture[] monsterTextures;
        Texture monsterFlag;
        /// <summary>
        /// A permutation of the seven texture slots, reshuffled by SetupTrial. Its first
        /// numMonsters entries give each monster in a trial a different texture.
        /// </summary>
        int[] monsterIndices;

        AudioClip[] monsterSounds;
        AudioClip[] flagSound;
        AudioClip announce;
        AudioClip monsterDigSound;

        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;

        bool demoFlag = false;

        //controlling the trials
        //monsters per trial determines number of monsters each trial.
        int[] monstersPerTrial = new int[] { 2, 3, 3, 4, 4, 5 };    //monsters per trial

        /// <summary>
        /// After SetupTrial this equals targets.Count and the size of monsters. DrawMonsters and
        /// the Find state rely on that equality.
        /// </summary>
        int numMonsters = 4;    //monster numbers we will use for this trial            
        /// <summary>
        /// The number of seconds between one monster digging and the next during Display.
        /// </summary>
        float timeToDisplay = 1.0f;  //defaults 1.0            
        public bool showResults = true;
        public bool debugEnabled = true;

        //monsters and their positions
        [SerializeField] List<Monster> monsters = new List<Monster>();
        /// <summary>
        /// Holds the normalized position of each tap made in the Find state. It is drawn as flags
        /// in Find and Results.
        /// </summary>
        [SerializeField] List<Vector2> flagPositions = new List<Vector2>();
        /// <summary>
        /// Holds normalized target points from CalculateTargetPositions, listed in the order they
        /// were generated. SetupTrial sorts the monster list but not this one.
        /// </summary>
        List<Vector2> targets = new List<Vector2>();

        //results
        List<ClickInfo> clickInfo = new List<ClickInfo>();
        List<int> clickOrder = new List<int>();
        public List<FeedbackPair> feedbackPairs = new List<FeedbackPair>();

        //time
        bool timeElapsed = true;
        /// <summary>
        /// Stored in pixels: the display width times targetRadiusRatio. For example, a width of
        /// 1024 gives 51.2.
        /// </summary>
        float targetRadius = 1.0f;
        /// <summary>
        /// The target radius as a fraction of the display width. It sets target spacing, the
        /// monster sprite size and the hit distance.
        /// </summary>
        public float targetRadiusRatio = 0.05f;

        //stored data
        Data fullData = new Data();

        //summary
        Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Holds pixel positions of the flags placed by the simulated cursor during the instruction
        /// demo. It is cleared each time the demo restarts.
        /// </summary>
        List<Vector2> demoFlagPositions = new List<Vector2>();

        bool feedbackPositive = true;

        // Use this for initialization
        //prepare the game - setup textures, sound, data and glow stuff
        void Start()
        {
            Init();
            countdownTimer = 0.0f;

            // Overrides the serialized value, so the summary screen appears only in debug builds.
            debugEnabled = Debug.isDebugBuild;

            fullData.resultsData.Clear();

            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;

            //randomize our indices
            monsterIndices = new int[7];


            //load our textures for the monsters
            monsterTextures = new Texture[7];
            // The sound at each index belongs to the texture at the same index. Update plays
            // monsterSounds[m.index] to match the monster being shown.
            monsterSounds = new AudioClip[7];
            monsterTextures[0] = Resources.Load("Jr Insight Monsters/monster_barry") as Texture;
            monsterTextures[1] = Resources.Load("Jr Insight Monsters/monster_dave") as Texture;
            monsterTextures[2] = Resources.Load("Jr Insight Monsters/monster_bernard") as Texture;
            monsterTextures[3] = Resources.Load("Jr Insight Monsters/monster_felix") as Texture;
            monsterTextures[4] = Resources.Load("Jr Insight Monsters/monster_steve") as Texture;
            monsterTextures[5] = Resources.Load("Jr Insight Monsters/monster_wayne") as Texture;
            monsterTextures[6] = Resources.Load("Jr Insight Monsters/monster_dennis") as Texture;
            monsterFlag = Resources.Load("Jr Insight Monsters/monster_flag") as Texture;

            monsterSounds[0] = Resources.Load("JrAssets/monster_sound3") as AudioClip;
            monsterSounds[1] = Resources.Load("JrAssets/monster_sound2") as AudioClip;
            monsterSounds[2] = Resources.Load("JrAssets/monster_sound4") as AudioClip;
            monsterSounds[3] = Resources.Load("JrAssets/monster_sound7") as AudioClip;
            monsterSounds[4] = Resources.Load("JrAssets/monster_sound5") as AudioClip;
            monsterSounds[5] = Resources.Load("JrAssets/monster_sound6") as AudioClip;
            monsterSounds[6] = Resources.Load("JrAssets/monster_sound8") as AudioClip;
            announce = Resources.Load("JrAssets/JrInsightAnnounce") as AudioClip;

            flagSound = new AudioClip[2];
            flagSound[0] = Resources.Load("JrAssets/Dig1") as AudioClip;
            flagSound[1] = Resources.Load("JrAssets/Dig2") as AudioClip;

            monsterDigSound = Resources.Load("JrAssets/MonsterDig") as AudioClip;

            dirtTexture = Resources.Load("Jr Insight Monsters/soil") as Texture;

            currentTrial = 0;
            // Starting in Setup means the first DoGUI call builds trial 0 through StartTrial.
            internalState = InternalState.Setup;
            hasSentData = false;

            ResetInstructionsScreen();
            StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);
        }

        //draws all the debug information for our monsters. Mainly just the internal data to read through
        void DrawMonsterDebug()
        {
            // Screen.height / monsters.Count divides two ints, so the row height is truncated to
            // whole pixels. The local numMonsters below hides the field and only counts rows: each
            // monster line goes 10% of the screen height further down, under the header line.
            float itemHeight = (Screen.height / monsters.Count);
            int oldFont = GUI.skin.label.fontSize;
            TextAnchor oldAlignment = GUI.skin.label.alignment;
            Color oldColor = GUI.color;
            GUI.color = Color.black;

            GUI.skin.label.wordWrap = true;
            GUI.skin.label.fontSize = (int)((float)Screen.width * 0.025f);

            //debug text
            Rect debugRect = new Rect(0, 0, Screen.width, Screen.height * 0.1f);
            int numMonsters = 1;

            GUI.Label(debugRect, "Texture Array Length: " + monsterTextures.Length + " currentMonster: " + currentMonster.ToString());

            foreach (Monster m in monsters)
            {
                debugRect.Set(0, numMonsters * (Screen.height * 0.1f), Screen.width, itemHeight);
                GUI.Label(debugRect, "M" + m.index + " digging: " + m.digging + " visible: " + m.visible + " progress: " + m.digProgress);
                numMonsters++;
            }

            GUI.skin.label.fontSize = oldFont;
            GUI.skin.label.alignment = oldAlignment;
            GUI.color = oldColor;
        }

        //setup everything to do with a trial - this calls the calculate target position function and then 
        //randomises our monster position
        bool SetupTrial(int trialIndex)
        {

            // Wraps an out-of-range index back to the first entry of monstersPerTrial, so the
            // table is never indexed past its end.
            if (trialIndex >= monstersPerTrial.Length)
            {
                trialIndex = 0;
            }

            //clean up lists
            clickInfo.Clear();
            monsters.Clear();
            flagPositions.Clear();

            //set clicks
            numMonsters = monstersPerTrial[trialIndex];

            //clear our results
            insightData = string.Empty; //clear the results data from the laster trial           
            clickPos = Vector2.zero;
            clickOrder.Clear();

            feedbackPairs.Clear();

            //setup time
            timer = 0.0f;
            clickTime = 0.0f;
            totalTime = 0.0f;

            //this is our space that we'll calculate in
            //we pass this in based off the click region being 2x the monster area
            targetRadius = visibleDisplayRect.width * targetRadiusRatio;

            //setup number of clicks
            numClicksLeft = numMonsters;

            //setup monster ordereding
            currentMonster = 0;

            //calculate our target positions - if we fail here send us back to the start to try again
            bool res = CalculateTargetPositions();
            // If target generation gave up early, targets may hold fewer points than requested.
            // The monster count follows whatever was actually placed.
            numMonsters = targets.Count;

            timeElapsed = true;

            //we need to randomise our monster indices - so we can get different monsters per trial
            //initialiase our indices
            for (int i = 0; i < monsterIndices.Length; i++)
            {
                monsterIndices[i] = i;
            }

            // Swaps every slot with a randomly chosen slot. The array stays a permutation of 0 to
            // 6, so the first five entries are always distinct textures.
            for (int i = 0; i < monsterIndices.Length; i++)
            {
                int randSwitch = UnityEngine.Random.Range(0, monsterIndices.Length);
                int tmp = monsterIndices[randSwitch];
                monsterIndices[randSwitch] = monsterIndices[i];
                monsterIndices[i] = tmp;
            }

            //create our monster positions
            for (int n = 0; n < numMonsters; n++)
            {             
                // A monster starts visible unless in demo mode, but the loop below hides them all
                // anyway. Only visibility changes made after SetupTrial matter.
                Monster newMonster = new Monster(monsterIndices[n], !this.demoMode, targets[n]);
                monsters.Add(newMonster);                    
            }

            if (!demoMode)  //if we're not in demo mode, sort the monsters
            {
                // Sorts by ascending pos.y (see Monster.CompareTo). Because GUI y grows downward,
                // monsters are then shown from the top of the screen to the bottom.
                monsters.Sort();
            }

            foreach (Monster m in monsters)
            {
                m.visible = false;
            }

            // Only the first monster is revealed. Update reveals each later one as the previous
            // one starts digging.
            monsters[currentMonster].visible = true;

            return res;
        }

        //write results data to our results structure
        void WriteResults()
        {
            // Copies the current trial's clicks into a new entry in fullData. This must run before
            // SetupTrial, which clears clickInfo for the next trial.
            ResultsData results = new ResultsData();
            foreach (ClickInfo c in clickInfo)
            {
                results.clickInfo.Add(c);
            }

            results.numberOfTargets = numMonsters;
            results.targetRadiusRatio = targetRadiusRatio.ToString();
            fullData.resultsData.Add(results);
        }

        //creates our target positions - holds check to make sure targets aren't created to near to each and are with in our constraints
        bool CalculateTargetPositions()
        {
            targets.Clear();
            Vector2 newTarget = Vector2.zero;
            // The aspect ratio converts the horizontal radius into a vertical one of the same
            // pixel size. For example, at 16:9 with a ratio of 0.05, halfRadiusRatioY is about
            // 0.089.
            float ratio = (visibleDisplayRect.width / visibleDisplayRect.height);
            float halfRadiusRatioY = targetRadiusRatio * ratio;

            int iterations = 0;

            while (targets.Count < numMonsters)
            {
                bool clear = true;

                // x stays one radius in from each side. In the 16:9 example, y runs from about
                // 0.178 to 0.911, leaving two vertical radii of space at the top.
                newTarget.x = UnityEngine.Random.Range(targetRadiusRatio, 1.0f - targetRadiusRatio);
                newTarget.y = UnityEngine.Random.Range(halfRadiusRatioY * 2.0f, 1.0f - halfRadiusRatioY);

                foreach (Vector2 t in targets)
                {
                    // The minimum spacing is 2.5 radii in normalized units: 0.05 × 1.25 × 2 =
                    // 0.125. Because the units are normalized, the same number is a different
                    // pixel distance along each axis.
                    if (Vector2.Distance(newTarget, t) <= (targetRadiusRatio * 1.25f) * 2)
                    {
                        clear = false;
                        break;
                    }
                }

                if (clear == true)
                {
                    targets.Add(newTarget);
                }
                else
                {
                    // Only rejected candidates count, and the count is never reset after a
                    // success. The 1000 limit therefore covers the whole layout, not each target.
                    // Giving up sets the state to Setup, so StartTrial tries again on the next
                    // frame.
                    if (++iterations >= 1000)
                    {
                        iterations = 0;
                        internalState = InternalState.Setup;
                        return false;
                    }
                }
            }

            return true;
        }

        //setup our trial - generates the target positions and sets us ready to go
        void StartTrial()
        {
            // Trial 0 goes to Info so the instruction screens can play first. Later trials go
            // straight to the countdown in Prompt, with the announce sound.
            if (SetupTrial(currentTrial))
            {                
                if (currentTrial == 0)
                {
                    internalState = InternalState.Info;                   
                }
                else
                {
                    internalState = InternalState.Prompt;
                    countdownCount = 3;
                    countdownTimer = Time.time + 1.0f;
                    PlaySound(announce, 1.0f);
                    promptStateTimer = Time.time + 1.0f;
                }
            }
            else
            {               
                //failed to generate positions setup the trial again
                internalState = InternalState.Setup;
            }
        }

        //draws the data summary for debug information - basically all the data that we store and send to the server
        void DrawSummary()
        {
            float itemHeight = 0;
            float startHeight = 0;
            // Font size and line spacing both come from the display size. For example, a 1024 ×
            // 768 rect gives a font of 20 and a line step of about 37.5 pixels.
            float fontSize = (visibleDisplayRect.width / 50.0f);

            GUI.skin.label.fontSize = (int)fontSize;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.black;

            //wordwrap the insightdata
            string[] words = insightData.Split(new char[] { ',' });

            // insightData holds the JSON written in SendData. Splitting it on commas gives one
            // label per field, and the scroll content is sized for that many lines plus two.
            scrollPosition = GUI.BeginScrollView(
                new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f,
                    visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f),
                scrollPosition, new Rect(0, 0, visibleDisplayRect.width * 0.6f, (words.Length + 2) * (visibleDisplayRect.height / fontSize)));

            foreach (string s in words)
            {
                GUI.Label(new Rect(startHeight, visibleDisplayRect.height * 0.05f + itemHeight, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height / (fontSize / 2.0f)), s);
                itemHeight += visibleDisplayRect.height / (fontSize);
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws a square sprite two radii wide. It is centred horizontally on the monster's
        /// normalized position and shifted up by a fixed fraction of its width, so it appears above
        /// that point.
        /// </summary>
        void DrawMonster(Monster m, float opacity = 1.0f)
        {
            float actualTargetRadius = targetRadiusRatio;
            float boxWidth = actualTargetRadius * visibleDisplayRect.width * 2;
            Rect glowRect = new Rect(
                visibleDisplayRect.x + m.pos.x * visibleDisplayRect.width - boxWidth * 0.5f,
                visibleDisplayRect.y + m.pos.y * visibleDisplayRect.height - boxWidth * 0.94921875f,
                boxWidth, boxWidth);            

            if (m.index < monsterTextures.Length)
            {
                if (m.digging)
                {
                    Rect dirtRect = glowRect;
                    dirtRect.height *= 0.5f;

                    dirtRect.y += boxWidth * 0.75f;

                    // digProgress rises from 0 to 1 over digDuration. It is only updated here, so
                    // a dig advances only while the monster is being drawn, and MonstersAreDigging
                    // depends on that.
                    m.digProgress = (Time.time - m.digStartTime) / m.digDuration;
                    float maxShakeAmount = visibleDisplayRect.width * 0.005f;
                    // Adds a random horizontal shake of up to 0.5% of the display width each frame
                    // while the monster digs.
                    glowRect.x += UnityEngine.Random.Range(-maxShakeAmount, maxShakeAmount);

                    if (m.visible)
                    {
                        GUI.color = new Color(1, 1, 1, (1 - m.digProgress));
                        // The monster fades as 1 − digProgress while its texture window shifts by
                        // digProgress. The dirt fades as 1.5 − digProgress, so it stays visible
                        // after the monster is gone.
                        GUI.DrawTextureWithTexCoords(glowRect, monsterTextures[m.index], new Rect(0, m.digProgress, 1, 1));
                        GUI.color = new Color(1, 1, 1, (1.5f - m.digProgress));
                        GUI.DrawTexture(dirtRect, dirtTexture);
                    }

                    // Once progress passes 1, the monster is both stopped and hidden. DrawMonsters
                    // then skips it, and WaitForDig can end.
                    if (m.digProgress > 1)
                    {
                        m.digging = m.visible = false;
                    }
                }
                else
                {
                    GUI.color = new Color(1, 1, 1, opacity);
                    GUI.DrawTexture(glowRect, monsterTextures[m.index], ScaleMode.ScaleToFit);
                }
            }
            else
            {
                Debug.Log("CTD: DrawTexture(): texture index out of range!");
            }
        }

        /// <summary>
        /// Takes a pixel position, not a normalized one. The flag texture is drawn at 10% of the
        /// display width and offset by fixed fractions of that width from the point.
        /// </summary>
        void DrawFlag(Vector2 pos)
        {
            float boxWidth = visibleDisplayRect.width * 0.1f;
            Rect flagRect = new Rect(
                pos.x - boxWidth * 0.35546875f,
                pos.y - boxWidth * 0.9765625f,
                boxWidth, boxWidth);

            GUI.DrawTexture(flagRect, monsterFlag);
        }

        //detect if the monsters are doing anything
        bool MonstersAreDigging()
        {
            // Returns true as soon as any monster is digging. An empty list gives false.
            bool isDigging = false;

            foreach (Monster m in monsters)
            {
                if (m.digging)
                {
                    isDigging = true;
                    break;
                }
            }

            return isDigging;
        }

		// Update is called once per frame
		void Update () 
        {
            // On each timeToDisplay tick, the current monster starts a half-second dig, and the
            // next monster is revealed with its sound and a cursor marker above it.
            if (internalState == InternalState.Display && 
                currentMonster <= monsters.Count - 1 && Time.time > monsterShowTimer)
            {
                monsterShowTimer = Time.time + timeToDisplay;                
                Debug.Log("Calling monster dig");              
                monsters[currentMonster].Dig(0.5f);

                PlaySound(monsterDigSound, UnityEngine.Random.Range(0.98f, 1.10f));

                currentMonster++;

                // After the last monster, the index wraps to 0 and the game moves to WaitForDig.
                // The check below then fails, so no extra monster is revealed.
                if (currentMonster >= monsters.Count)
                {
                    currentMonster = 0;
                    internalState = InternalState.WaitForDig;
                }

                if (currentMonster > 0)
                {
                    monsters[currentMonster].visible = true;
                    PlaySound(monsterSounds[monsters[currentMonster].index], UnityEngine.Random.Range(0.95f, 1.10f));
                    cursorSelections.Add(new CursorSelect(new Vector2(monsters[currentMonster].pos.x * visibleDisplayRect.width, monsters[currentMonster].pos.y * visibleDisplayRect.height - targetRadius), Time.time, 0.5f));
                }
            }

            // Resets currentMonster and gives a one-second Go message before taps are accepted.
            if (internalState == InternalState.WaitForDig && !MonstersAreDigging())
            {
                currentMonster = 0;
                internalState = InternalState.Go;
                goStateTimer = Time.time + 1.0f;
            }

            // timer starts here, so the first clickTime in Find is measured from the moment
            // tapping was allowed.
            if (internalState == InternalState.Go && Time.time > goStateTimer)
            {
                //we just finished our trial - let the user click again                
                timer = Time.time;
                totalTime = 0.0f;
                clickTime = 0.0f;
                internalState = InternalState.Find;
            }

            //send data over to the launcher
            if (internalState == InternalState.SendData)
            {
                // hasSentData makes the JSON send happen only once. On later frames the branch
                // below only polls for the end of the send and of any sound.
                if (!hasSentData)
                {
                    fullData.feedbackPositive = feedbackPositive.ToString();
                    insightData = JsonMapper.ToJson(fullData);
                    StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "ClickTheDotJr", "1.0"));
                    hasSentData = true;
                }
                else
                {
                    //just wait for data to send and file to be written
                    if (!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying())
                        internalState = InternalState.Summary;
                }                
            }

            // Runs once, because the state changes to Blank right away. It then tells the launcher
            // to advance and allows loading, and fades the screen to black.
            if (internalState == InternalState.Finish)
            {              
                currentTrial = 0;
                internalState = InternalState.Blank;               

                //we need to tell the launcher that we ready to go to the followup game
                Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                insightProgress++;
                StartScreenFade(Color.black, 1.0f, 0.0f, 1.0f);
            }

            // DoGUI keeps pushing promptStateTimer one second ahead until the countdown finishes,
            // so this waits at least a second after it ends.
            if (internalState == InternalState.Prompt && DrawCountdownScreen() && Time.time > promptStateTimer)
            {               
                // displayDelayTimer adds up frame time until it reaches 1.5 seconds. Nothing shown
                // resets it, so later prompts move to Display as soon as the check above passes.
                if (displayDelayTimer >= 1.5f)
                {
                    StartScreenFade(Color.black, 0.5f, 0.4f, 0.0f);
                    internalState = InternalState.Display;
                    monsterShowTimer = Time.time + timeToDisplay;
                    PlaySound(monsterSounds[monsters[currentMonster].index], UnityEngine.Random.Range(0.95f, 1.10f));
                    cursorSelections.Add(new CursorSelect(new Vector2(monsters[currentMonster].pos.x * visibleDisplayRect.width, monsters[currentMonster].pos.y * visibleDisplayRect.height - targetRadius), Time.time, 0.5f));
                }
                else
                    displayDelayTimer += Time.deltaTime;
            }
        }


        //draw the monsters
        public void DrawMonsters(float opacity = 1.0f)
        {
            // Loops up to numMonsters rather than monsters.Count; SetupTrial keeps these equal.
            // Hidden monsters are skipped.
            for (int n = 0; n < numMonsters; n++)
            {
                if (monsters[n].visible == true)
                {
                    DrawMonster(monsters[n], opacity);
                }
            }
        }

        /// <summary>
        /// Runs the drawing and tap handling for the current state. Some states also change state
        /// here, such as Setup, Feedback, Summary and the end of Find or Results.
        /// </summary>
        public override void DoGUI()
        {	
            
            // In debug builds, this button jumps straight to Finish, skipping the remaining trials
            // and the SendData step.
            if (Debug.isDebugBuild && GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
            {                
                internalState = InternalState.Finish;
            }

            GUI.skin = skin;

            //CALL ON SCREEN RESIZE
            if (screenBounds.width != Screen.width || screenBounds.width == 0.0f || initScreen == true)
            {
                initScreen = false;
                screenBounds = new Rect(0, 0, Screen.width, Screen.height);
                targetRadius = (visibleDisplayRect.width * targetRadiusRatio);
            }

            switch (internalState)
            {
                case InternalState.Setup:
                    StartTrial();
                    break;

                case InternalState.Go:
                    GUI.skin.label.fontSize = (int)((float)visibleDisplayRect.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    // The alpha equals the seconds left on goStateTimer, so the Go text fades from
                    // fully opaque to clear over one second.
                    GUI.color = new Color(1, 1, 1, goStateTimer - Time.time);
                    GUI.Label(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), MCP.Text(TranslationID.tablet_memory__go));
                    break;

                // The demo runs only while the last instruction screen is showing. The instruction
                // screens themselves are drawn on every frame in this state, by the block further
                // down.
                case InternalState.Info:
                    //check to see if we need to do demo stuff
                    if (currentInstructionScreen == (insights[currentTrial].instructionScreen.Count - 1))
                    {
                        foreach (Monster m in monsters)
                        {
                            if (m.visible)
                                DrawMonster(m);
                        }


                        if (demoFlagPositions.Count > 0)
                        {
                            foreach (Vector2 v in demoFlagPositions)
                            {
                                DrawFlag(v);
                            }
                        }
                        // Steps through the demo loop: build a layout, show the monster count,
                        // reveal and dig the monsters in turn, move a simulated cursor to each
                        // spot, hold, then start again.
                        switch (demoState)
                        {
                            // Builds trial 0, hides every monster and clears earlier demo flags.
                            // The count message then shows for three seconds.
                            case 0:
                                SetupTrial(0);
                                demoTimer = Time.time + 3.0f;
                                demoFlagPositions.Clear();
                                demoState++;
                                foreach (Monster m in monsters)
                                {
                                    m.visible = false;
                                }
                                break;
                            case 1:
                                //popup effect with num monsters
                                GUI.skin.label.fontSize = (int)((float)visibleDisplayRect.width * 0.1f);
                                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                                GUI.color = Color.black;
                                DrawDropShadowText(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), numMonsters + " " + MCP.Text(TranslationID.jr_insight_0_1_screen_5), "InsightTitleLabel", Color.white);

                                if (Time.time > demoTimer)
                                {
                                    demoTimer = Time.time + 0.75f;
                                    currentMonster = 0;
                                    demoFlag = true;
                                    demoState++;
                                }
                                break;

                            // Every 0.75 seconds demoFlag flips. A true phase reveals the current
                            // monster; a false-phase tick makes it dig for one second and moves to
                            // the next. One extra tick after the last monster moves on to the
                            // cursor step.
                            case 2:
                                //popp them all clicking
                                if (demoFlag)
                                {
                                    //make them selectable                                                                
                                    if (currentMonster < numMonsters)
                                    {
                                        if (!monsters[currentMonster].visible)
                                            monsters[currentMonster].visible = true;
                                    }
                                }

                                if (Time.time > demoTimer)
                                {
                                    demoTimer = Time.time + 0.75f;

                                    // When currentMonster reaches numMonsters there is nothing to
                                    // dig, so the guard below skips the call and only the counter
                                    // moves on.
                                    if (!demoFlag)
                                    {
                                        if (currentMonster < monsters.Count)
                                        {
                                            monsters[currentMonster].Dig(1.0f);
                                        }

                                        currentMonster++;

                                        if (currentMonster > numMonsters)
                                        {
                                            currentMonster = 0;                                           
                                            demoState++;
                                            demoFlag = false;
                                        }
                                    }
                                    
                                    demoFlag = !demoFlag;
                                }
                                break;

                            // Each time the previous cursor movement has finished, a new one
                            // starts from a random point and ends at the next monster's spot.
                            case 3:
                                //simulate cursor clicking
                                if (demoCursorState == CursorState.Finished &&
                                    currentMonster < numMonsters)
                                {
                                    Vector2 startPos = new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
                                    Vector2 endPos = new Vector2(visibleDisplayRect.x + (targets[currentMonster].x * visibleDisplayRect.width), visibleDisplayRect.y + (monsters[currentMonster].pos.y * visibleDisplayRect.height));
                                    StartCursorMovement(startPos, endPos, 1.0f);
                                    demoFlag = true;
                                }

                                // A flag is placed as the cursor starts selecting. demoFlag
                                // ensures each movement adds only one flag.
                                if (demoFlag && demoCursorState == CursorState.Selecting)
                                {
                                    demoFlagPositions.Add(new Vector2(visibleDisplayRect.x + (targets[currentMonster].x * visibleDisplayRect.width), visibleDisplayRect.y + (monsters[currentMonster].pos.y * visibleDisplayRect.height)));
                                    demoFlag = false;
                                    currentMonster++;

                                    if (currentMonster >= numMonsters)
                                    {
                                        foreach (Monster m in monsters)
                                        {
                                            m.visible = true;
                                        }
                                        demoState++;
                                        demoTimer = Time.time + 3.0f;
                                    }
                                }

                                break;

                            // Holds the finished demo for three seconds, then restarts it from
                            // step 0.
                            case 4:
                                if (Time.time > demoTimer)
                                {
                                    demoState = 0;
                                }
                                break;
                        }
                    }

                        // When the last instruction screen is dismissed, the demo layout is
                        // replaced by a real trial 0 built with demo mode off, and the countdown
                        // is started from 4.
                        if (currentTrial == 0)
                        {                        
                            if (DrawInstructionsScreen(currentTrial))
                            {
                                //fix bug with text striking 2 not being small enough to fit in <TAP ANYWHERE ..> container
                                initScreen = true;
                                SetDemoMode(false);
                                currentTrial = 0;
                                SetupTrial(currentTrial);
                                internalState = InternalState.Prompt;
                                promptStateTimer = Time.time + 1.0f;
                                countdownCount = (3 + 1);
                                countdownTimer = 0 + (0);
                                PlaySound(announce, 1.0f);
                                promptStateTimer = Time.time + 1.0f;
                                currentMonster = 0;
                            }
                        }
                        else
                        {                            
                            // Later trials skip the instructions and move to the countdown right
                            // away.
                            internalState = InternalState.Prompt;
                            promptStateTimer = Time.time + 1.0f;
                            countdownCount = (3 + 1);
                            countdownTimer = 0 + (0);
                            PlaySound(announce, 1.0f);
                            promptStateTimer = Time.time + 1.0f;
                        }
                        break;

                case InternalState.Prompt:
                            // Once the countdown is over, the screen is dimmed and the number of
                            // monsters to remember is shown, while Update waits to move to
                            // Display.
                            if (DrawCountdownScreen())
                            {
                                FillColor(visibleDisplayRect,new Color(0,0,0,0.4f));
                                DrawDropShadowText(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), numMonsters + " " + MCP.Text(TranslationID.jr_insight_0_1_screen_5), "InsightTitleLabel", Color.white);

                            }
                            else
                            {
                                DrawCountdownGUI();
                                // Keeps the timer one second ahead during the countdown. This
                                // creates the pause that Update waits for after the countdown
                                // ends.
                                promptStateTimer = Time.time + 1.0f;
                            }
                            break;

                case InternalState.Display:
                            if (timeElapsed == true)
                            {                               
                                if (currentMonster < numMonsters)
                                    DrawMonsters();
                            }
                            playedGoSound = false;
                            break;

                // Keeps drawing during the final dig, because DrawMonster is what finishes a dig
                // (see DrawMonster).
                case InternalState.WaitForDig:                
                    DrawMonsters();
                    break;

                case InternalState.Find:
                            // An invisible full-screen button catches each tap. clickTime is the
                            // gap since the previous tap, or since entering Find for the first
                            // tap.
                            foreach (Vector2 v in flagPositions)
                            {
                                DrawFlag(new Vector2(v.x * visibleDisplayRect.width, v.y * visibleDisplayRect.height));
                            }

                            if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                            {
                                clickTime = Time.time - timer;
                                totalTime += clickTime;
                                timer = Time.time;

                                float dist = 0;
                                // Mouse y starts at the bottom while GUI y starts at the top, so y
                                // is flipped before both axes are normalized. For example, a mouse
                                // y of 700 on a 768-high rect gives 0.089.
                                clickPos.x = Input.mousePosition.x / visibleDisplayRect.width;
                                clickPos.y = (visibleDisplayRect.height - ((Input.mousePosition.y))) / visibleDisplayRect.height;

                                // With more than one finger down, the first touch is used instead
                                // of the mouse position.
                                if (Input.touchCount > 1)
                                {
                                    clickPos.x = Input.GetTouch(0).position.x / visibleDisplayRect.width;
                                    clickPos.y = (visibleDisplayRect.height - (Input.GetTouch(0).position.y)) / visibleDisplayRect.height;
                                }

                                flagPositions.Add(clickPos);

                                int closestMonsterIndex = -1;
                                // The start value is the display width in pixels. Normalized
                                // distances are at most about 1.41, so the first monster always
                                // replaces it. With no monsters the index stays −1, and no sound
                                // or ClickInfo is recorded.
                                float closestToMonster = visibleDisplayRect.width;
                                int monsterCount = 0;

                                foreach (Monster m in monsters)
                                {
                                    dist = Vector2.Distance(clickPos, m.pos);

                                    // Uses <=, so on a tie the later monster in the list is taken
                                    // as the nearest.
                                    if (dist <= closestToMonster)
                                    {
                                        closestToMonster = dist;
                                        closestMonsterIndex = monsterCount;
                                    }

                                    monsterCount++;
                                }

                                if (closestMonsterIndex >= 0)
                                {
                                    PlaySound(flagSound[UnityEngine.Random.Range(0, flagSound.Length)], UnityEngine.Random.Range(0.98f, 1.10f));
                                    bool monsterHit = false;

                                    // A tap hits when it lands within two radii in normalized
                                    // units. For example, a ratio of 0.05 gives 0.1, which is 10%
                                    // of the width across and 10% of the height down.
                                    if (Vector2.Distance(clickPos, monsters[closestMonsterIndex].pos) < (targetRadiusRatio * 2.0f))
                                    {
                                        monsterHit = true;
                                    }

                                    clickInfo.Add(new ClickInfo(clickTime, closestToMonster, monsterHit));

                                }

                                // Every tap uses up one click, even one that recorded no
                                // ClickInfo.
                                numClicksLeft--;
                            }

                            // Moves to Results once the player has used one tap per monster, or
                            // straight away if no targets were placed.
                            if ((numClicksLeft <= 0) || (targets.Count == 0))
                            {
                                internalState = InternalState.Results;

                                foreach (Monster m in monsters)
                                {
                                    m.visible = true;
                                }
                            }

                            break;

                case InternalState.Feedback:
                            countdownTimer = 0.0f;
                            countdownCount = (3 + 1);
                            playedGoSound = false;
                            if (!getFeedback)
                            {
                                feedbackPositive = true;
                                internalState = InternalState.SendData;
                            }
                            else
                            {
                                GUI.skin.label.fontSize = (int)((float)visibleDisplayRect.width * 0.03f);
                                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                                GUI.color = Color.white;

                                GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

                                if (GUI.Button(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
                                {
                                    feedbackPositive = true;
                                    internalState = InternalState.SendData;
                                }

                                if (GUI.Button(new Rect(visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
                                {
                                    feedbackPositive = false;
                                    internalState = InternalState.SendData;
                                }
                            }

                            break;

                case InternalState.Results:
                            string resultMsg;
                            resultMsg = MCP.Text(TranslationID.jr_insight_0_1_screen_6);

                            // The monsters are drawn at half opacity under the player's flags, so
                            // each guess can be compared with the real spot.
                            DrawMonsters(0.5f);
                            GUI.color = Color.white;

                            foreach (Vector2 v in flagPositions)
                            {
                                DrawFlag(new Vector2(v.x * visibleDisplayRect.width, v.y * visibleDisplayRect.height));
                            }

                            GUI.color = Color.black;
                            int fSize = GUI.skin.label.fontSize;
                            GUI.skin.label.fontSize = (int)((float)Screen.width * 0.075f);

                            Rect messageRect = new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.85f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.1f);
                            // The message bobs up and down by at most one pixel. The sine's speed
                            // grows with the display height.
                            messageRect.y += Mathf.Sin(Time.time * (visibleDisplayRect.height * 0.01f));
                            DrawDropShadowText(messageRect, resultMsg, "InsightTitleLabel", Color.white);
                            GUI.skin.label.fontSize = fSize;

                            if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                            {
                                // Records this trial and sets up the next one. After the sixth
                                // trial the increment reaches the length of monstersPerTrial, and
                                // the game moves to Feedback instead.
                                WriteResults();
                                internalState = InternalState.Setup;
                                if (++currentTrial >= monstersPerTrial.Length)
                                {
                                    internalState = InternalState.Feedback;
                                }
                            }
                            break;

                case InternalState.Summary:
                            // debugEnabled is set from Debug.isDebugBuild in Start. Release builds
                            // therefore pass straight through to Finish without drawing a summary.
                            if (debugEnabled)
                            {
                                DrawSummary();
                                GUI.color = Color.white;

                                if (GUI.Button(new Rect(visibleDisplayRect.width * 0.4f, visibleDisplayRect.height * 0.8f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.125f), MCP.Text(TranslationID.general__finish), "InsightWhiteButtonSmall"))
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
                            // Keeps the screen black once any fade has finished, while the
                            // launcher loads the next game.
                            if (!fadingScreen)
                                FillColor(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
                            break;
		    }
	    }

        /// <summary>
        /// One monster: its texture index, normalized position, visibility, and the timing of its
        /// dig animation.
        /// </summary>
        [System.Serializable]
        public class Monster : System.IComparable
        {
            public int index;
            public bool visible;
            public Vector2 pos;

            public bool digging;
            public float digStartTime;
            public float digDuration;
            public float digProgress;

            public Monster(int index, bool visible, Vector2 pos)
            {
                this.digging = false;
                this.index = index;
                this.visible = visible;
                this.pos = pos;
            }

            /// <summary>
            /// Orders monsters by ascending pos.y, so List.Sort places those nearer the top of the
            /// screen first. Equal y values compare as 0.
            /// </summary>
            public int CompareTo(object obj)
            {
                Monster otherMonster = obj as Monster;

                if (otherMonster.pos.y < this.pos.y)
                {
                    return 1;
                }

                if (otherMonster.pos.y > this.pos.y)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Records the start time and duration of a dig. DrawMonster works out the progress
            /// from these and clears digging once it passes 1.
            /// </summary>
            public void Dig(float duration)
            {
                this.digDuration = duration;
                this.digStartTime = Time.time;
                this.digging = true;                
            }
        }
	}
}
