/*
 * Runs a two-stage flash-counting assessment as a state machine on internalState: Update advances
 * the timed states and animates flashes, while the DoGUI override draws screens and makes the
 * input-driven transitions. Each stage is first shown as a demo on its last instruction screen and
 * then played for real. SetupStage spawns targets through CreateTargets and precomputes gaps with
 * CalculateFlashTimes, and the player taps or presses Space once per red flash. WriteResults
 * appends one record per stage to fullData, which is serialized to JSON and sent once after the
 * second stage, before Summary and Finish hand control back to the launcher.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using Insight_Launcher_Jr;

namespace Insight_JuggleFactor_Jr
{
	public class Insight_JuggleFactor_Jr : InsightBaseJr 
    {
        /// <summary>
        /// Sets the length of targetSizes; the stages array also holds seven labels.
        /// </summary>
        private const int MAX_STAGES = 7;

        // ***** PUBLIC VARIABLES *****
        public Transform targetPrefab;
        /// <summary>
        /// Start overwrites this with Debug.isDebugBuild, and the Summary state shows its data
        /// screen only when it is true.
        /// </summary>
        public bool debugEnabled;

        // ***** PRIVATE VARIABLES *****
        private Data fullData = new Data();
        /// <summary>
        /// Empty until the Results state serializes fullData into it; DrawSummary then splits this
        /// JSON text on commas to list it.
        /// </summary>
        private string insightData = string.Empty;
        /// <summary>
        /// WriteResults labels each record by indexing this with currentStage, which NextStage
        /// keeps at 0 or 1, so records come out as Stage A and then Stage B.
        /// </summary>
        private string[] stages = { "Stage A", "Stage B", 
            "Stage C1", "Stage C2", 
            "Stage D", 
            "Stage E1", "Stage E2" }; 

        //Targets
        public List<Transform> targetPrefabs = new List<Transform>();	// Target Prefabs
        /// <summary>
        /// Kept parallel to targetPrefabs: CreateTargets clears both together and adds one false
        /// entry per spawned target.
        /// </summary>
        private List<bool> targetChosen = new List<bool>();				// Target chosen flags -- don't double-pick a target when making list
        /// <summary>
        /// Serialized so the current state shows in the Inspector; Start sets it back to Info
        /// regardless of the saved value.
        /// </summary>
        [SerializeField]
        private InternalState internalState = InternalState.Info;
        private int currentStage = 0;
        /// <summary>
        /// SetupStage clears this list and then shuffles it, so it is empty whenever a stage
        /// starts.
        /// </summary>
        private List<int> targetSequence = new List<int>();
        /// <summary>
        /// Indexed by currentStage. The value is the x and y scale of each spawned target and also
        /// the minimum centre spacing in CreateTargets, so stage 0 uses 7 and stage 1 uses 2.
        /// </summary>
        private float[] targetSizes = new float[MAX_STAGES] { 7.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f };

        //Materials
        private Material[] numberMaterials = new Material[10];
        private Material white, red;
        private bool colorChangeOn = false;
        /// <summary>
        /// numColorChanges is the number of red flashes in a stage and the correct answer that
        /// WriteResults stores. colorChangeCount counts completed flashes, rising each time the
        /// target turns back to white.
        /// </summary>
        public int numColorChanges;
        public int colorChangeCount = 0;
        public int answerAttemptsRemaining = 0;
        /// <summary>
        /// Off-time in seconds after each flash, filled by CalculateFlashTimes. Fifteen slots cover
        /// the largest real count, because Random.Range(10, 16) yields at most 15; slots past the
        /// flash count are zero.
        /// </summary>
        private float[] flashTimes = new float[15];

        // Touch flags
        private bool[] targetClicked = new bool[10];

        //timers
        private float clickTimer;
        /// <summary>
        /// Deadlines compared with Time.time in Update: Go moves to Answer after goStateTimer, and
        /// Wait moves to Setup after waitTimer. clickTimer marks when answering began or when the
        /// last surface click happened.
        /// </summary>
        private float goStateTimer;
        private float waitTimer;

        //user info
        private int userAnswer;
        /// <summary>
        /// One entry per recorded surface click; SetupStage clears it, and WriteResults copies it
        /// and sums its click times.
        /// </summary>
        private List<ClickInfo> clickInfo = new List<ClickInfo>();

        //GUI
        private Vector2 scrollPosition = Vector2.zero;
        private Texture feedbackButtonPositive, feedbackButtonNegative;
        /// <summary>
        /// Defaults to true, so a run without the feedback prompt is recorded as understood; the
        /// Results state stores it as a string in fullData.
        /// </summary>
        private bool feedbackPositive = true;

        /// <summary>
        /// Phases of one run. Update drives Setup, Wait, Go, Observation and Finish. DoGUI drives
        /// Info, Answer, Feedback, Results, Summary and Blank, and it also draws screens for Wait,
        /// Go, Setup and Observation.
        /// </summary>
        private enum InternalState
        {
            Info,
            Setup,
            Observation,
            Go,
            Answer,
            Wait,
            Feedback,
            Results,
            Summary,
            Finish,
            Blank
        }
	
		/// <summary>
		/// Calls the base Init first and then loads the shared materials and textures. It resets
		/// every per-run field so the run starts at stage 0 in Info, and it turns demo mode on with
		/// demoTimer five seconds ahead while a black screen fade starts.
		/// </summary>
		void Start () 
        {
            Init();
            debugEnabled = Debug.isDebugBuild;

            white = Resources.Load("Insight_Assets/Materials/white_Jr") as Material;
            red = Resources.Load("Insight_Assets/Materials/red_Jr") as Material;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            // Loads one number material for each digit from 0 to 9, addressed by that digit in its
            // resource path.
            for (int i = 0; i < 10; i++) 
            {
                string numberString = "Insight_Assets/Materials/" + i.ToString();
                numberMaterials[i] = Resources.Load(numberString) as Material;
            }
            // turn gravity on to push balls down
            Physics.gravity = new Vector3(0, 0, 9.8f);

            insightData = string.Empty;
            targetPrefabs.Clear();
            targetChosen.Clear();
            internalState = InternalState.Info;
            currentStage = 0;
            // Casting the long tick count to int keeps only its low 32 bits, which still differ
            // between runs.
            Random.seed = (int)System.DateTime.Now.Ticks;
            targetSequence.Clear();
            // Clearing hasSentData lets the Results state send this run's data exactly once.
            InsightBaseJr.insightProgress = 0;
            hasSentData = false;

            // Demo mode starts on because the first instruction screen plays a demo; DoGUI turns
            // it off when the instructions are dismissed.
            SetDemoMode(true);
            demoTimer = Time.time + 5.0f;
            demoState = 0;
            StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);
        }

        /// <summary>
        /// Clears the previous targets, then picks count random positions by rejection: a candidate
        /// inside the play area is kept only if its centre is more than one target size from every
        /// kept centre. On success it spawns, scales, tags and parents one target per position and
        /// returns true. After 100,000 rejected candidates it gives up, sets the state to Setup and
        /// returns false with no targets spawned.
        /// </summary>
        public bool CreateTargets(int count, float minDistance)
        {
            Debug.Log("Creating Targets from state: " + internalState.ToString());
            float dist = targetSizes[currentStage];
            // Half the target size plus a 0.1 margin keeps each target inside x -7..7 and y -4..3.
            // For stage 1, a size of 2 gives an offset of 1.1, so centres fall in x -5.9..5.9 and
            // y -2.9..1.9.
            float targetOffset = targetSizes[currentStage] * 0.5f + 0.1f;
            Debug.Log("Spacing: " + dist + " / Target Size: " + targetSizes[currentStage]);

            //destroy existing targets
            for(int i = 0; i < targetPrefabs.Count; i++) 
            {
                Destroy(targetPrefabs[i].gameObject);
            }
            targetPrefabs.Clear();
            targetChosen.Clear();

            List<Vector3> usedPositions = new List<Vector3>();
            // Restarts the shared CheckClick id counter, so the ids handed out to this batch start
            // at zero again.
            CheckClick.ResetCount();
            Vector3 pos = Vector3.zero;
            int attempts = 0;
            // attempts counts every rejection during this call, not just consecutive ones. A
            // success does not reset it, so the 100,000 limit bounds the whole placement.
            while(usedPositions.Count < count)
            {
                bool passed = true;
                pos.Set(Random.Range(-7.0f + targetOffset, 7.0f - targetOffset), Random.Range(-4.0f + targetOffset, 3.0f - targetOffset), -1);
                
                foreach(Vector3 position in usedPositions)
                {
                    float d = Vector3.Distance(pos, position);
                    // Using <= also rejects a candidate exactly one size away. With size 2,
                    // centres must be more than 2 units apart, so equally scaled targets stay
                    // apart.
                    if (d <= dist)
                    {
                        passed = false;
                        break;
                    }
                }          
                if(passed)
                {
                    usedPositions.Add(pos);
                    continue;
                }
                else
                {
                    attempts++;
                    if (attempts >= 100000)
                    {
                        attempts = 0;
                        Debug.Log("Failed to pick target positions after 100,000 attempts");
                        Debug.Log("going to setup state");
                        internalState = InternalState.Setup;
                        return false;
                    }
                }                
            }
            Debug.Log("Used Positions: " + usedPositions.Count);
            // Scales each target in x and y by the stage size with z left at 1, starts it white
            // and names it by index. It is tagged Target so the demo relayering and
            // CollisionHandler's sound can find it.
            for (int i = 0; i < usedPositions.Count; i++) 
            {
                Transform spawnedTarget = Instantiate(targetPrefab, usedPositions[i], Quaternion.identity) as Transform;
                float scale = targetSizes[currentStage];
                Vector3 targetScale = new Vector3(scale, scale, 1.0f);
                spawnedTarget.localScale = targetScale;

                spawnedTarget.GetComponent<MeshRenderer>().material = white;
                spawnedTarget.transform.parent = this.gameObject.transform;
                spawnedTarget.name = "Target" + i.ToString();
                
                targetPrefabs.Add(spawnedTarget);
                targetChosen.Add(false);
                
                spawnedTarget.tag = "Target";
            }

            // FindGameObjectsWithTag scans the whole scene, so every active object tagged Target
            // is moved to the Demo layer, not only this batch.
            if (demoMode)
            {
                //change target layers
                GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
                foreach (GameObject target in targets)
                {
                    target.layer = LayerMask.NameToLayer("Demo");
                }
            }

            return true;        
        }

        /// <summary>
        /// Toggles only the renderers; colliders and rigidbodies stay active while targets are
        /// hidden.
        /// </summary>
        public void ShowTargets(bool show)
        {
            foreach (Transform target in targetPrefabs)
            {
                target.GetComponent<Renderer>().enabled = show;
            }
        }

        /// <summary>
        /// Swaps each position with a randomly chosen index anywhere in the list; on an empty list
        /// the loop does nothing.
        /// </summary>
        public void ShuffleTargetSequence()
        {
            for (int i = 0; i < targetSequence.Count; i++) 
            {
                int index = Random.Range(0, targetSequence.Count);
                int temp = targetSequence[index];
                targetSequence[index] = targetSequence[i];
                targetSequence[i] = temp;            
            }        
        }

        /// <summary>
        /// Gives each target's Rigidbody one impulse, with x and y each drawn from -12.5 to 12.5
        /// and no z component.
        /// </summary>
        private void MoveTargets()
        {
            foreach (Transform target in targetPrefabs)
            {
                target.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-12.5f, 12.5f), Random.Range(-12.5f, 12.5f), 0), ForceMode.Impulse);
            }
        }

        /// <summary>
        /// Zeroes both linear and angular velocity on every target's Rigidbody so the targets halt
        /// at once.
        /// </summary>
        private void StopTargets()
        {
            foreach (Transform target in targetPrefabs)
            {
                Rigidbody rb = target.GetComponent<Rigidbody>();
                Vector3 zeroVelocity = Vector3.zero;
                target.GetComponent<Rigidbody>().angularVelocity = zeroVelocity;
                rb.velocity = zeroVelocity;
            }
        }
        
        /// <summary>
        /// Steps through the two stages: 0 goes to 1 and returns false, and 1 wraps to 0 and
        /// returns true to signal that both stages are done. Any other value is left as it is and
        /// returns false.
        /// </summary>
        private bool NextStage()
        {
            bool reset = false;
            if (currentStage == 0)
            {
                currentStage = 1;
            }
            else if (currentStage == 1)
            {
                currentStage = 0;
                reset = true;
            }
            return reset;
        }
        /// <summary>
        /// Fills flashTimes with the off-time after each of numFlashes flashes. The time left after
        /// every flash has been shown for showTime is split evenly, then moved between random pairs
        /// of slots, so the gaps vary while their sum stays fixed. Example: 20 s, 12 flashes and
        /// 0.5 s shown leave 14 s, about 1.167 s per gap before randomising.
        /// </summary>
        private void CalculateFlashTimes(float totalTime, int numFlashes, float showTime)
        {
            float timeLeft = totalTime;
            float initialDuration = showTime * numFlashes; //this is how long the color change reel should be displayed upfront
            timeLeft -= initialDuration;
            if (totalTime < initialDuration)
            {
                totalTime = initialDuration + 1;
            }
            float timePerFlash = timeLeft / numFlashes;

            //Initialise all to zero
            for (int i = 0; i < flashTimes.Length; i++)
            {
                flashTimes[i] = 0.0f;
                // Only the first numFlashes slots get a gap; the rest are zeroed so values from a
                // larger earlier call do not remain.
                if (i < numFlashes)
                {
                    flashTimes[i] = timePerFlash;
                }
            }

            //randomise times
            int randIndex1 = 0, randIndex2 = 0;

            // Makes 2 × numFlashes transfers. Each one takes a random amount from one slot and
            // adds it to a different slot, so the total never changes.
            for (int i = 0; i < numFlashes * 2; i++)
            {
                do
                {
                    randIndex1 = Random.Range(0, numFlashes);
                    randIndex2 = Random.Range(0, numFlashes);
                } while ((randIndex1 == randIndex2) || (flashTimes[randIndex1] <= 0.55f));
                float max = flashTimes[randIndex1] - 0.55f;
                float amount = Random.Range(0.1f, max);
                flashTimes[randIndex1] -= amount;
                flashTimes[randIndex2] += amount;
            }

            //DEBUG
            float counter = 0;
            // Adds the gaps and the shown time back together. Because the transfers keep the sum,
            // the result equals the totalTime passed in, 20 in the example above.
            for (int i = 0; i < flashTimes.Length; i++)
            {
                counter += flashTimes[i];
            }
            counter += initialDuration;
            
        }
        /// <summary>
        /// Draws a 2-by-3 grid of keys inside area and returns the value of the key pressed this
        /// GUI pass, or -1 if none was pressed. The 2.5% outer margin and the 0.75% gaps are taken
        /// from area.width. With a width of 1000, each key is (1000 - 15 - 50) / 3, about 311.7
        /// wide.
        /// </summary>
        private int GUIKeypad(Rect area)
        {
            int key = -1;
            GUI.skin = skin;
            int cachefontsize = GUI.skin.button.fontSize;
            float gridMargin = area.width * 0.0075f;
            float gameMargin = area.width * 0.025f;
            float buttonWidth = ((area.width - gridMargin * 2 - gameMargin * 2) / 3);
            float buttonHeight = ((area.height - gridMargin * 2 - gameMargin * 2) / 2);
            float left = area.x + gameMargin;
            float top = area.y + gameMargin;
            GUI.color = Color.white;
            // Keys are labelled 10 to 15, counting along each row and then down.
            int keyValue = 10;

            for (int r = 0; r < 2; ++r)
            {
                for (int c = 0; c < 3; ++c)
                {
                    Rect keyPosition = new Rect(
                        left + c * (buttonWidth + gridMargin),
                        top + r * (buttonHeight + gridMargin),
                        buttonWidth,
                        buttonHeight);

                    // In demo mode the keys are drawn as boxes, which take no input, so the method
                    // returns -1.
                    if (demoMode == false)
                    {
                        if (GUI.Button(keyPosition, keyValue.ToString(), "InsightWhiteButton"))
                        {
                            key = keyValue;
                        }
                    }
                    else
                    {
                        GUI.Box(keyPosition, keyValue.ToString(), "InsightWhiteButton");
                    }
                    keyValue++;
                }
            }
            // Puts back the button font size cached on entry, because the skin is shared with
            // other GUI code.
            GUI.skin.button.fontSize = cachefontsize;
            return key;
        }

        /// <summary>
        /// Resets the touch flags and the target sequence, then builds the given stage: stage 0 has
        /// one centred target and stage 1 has six placed at random. Demo runs use 10 flashes spread
        /// over 8 s with 0.2 s shown; real runs use 10 to 15 flashes over 20 s with 0.5 s shown.
        /// Any other stage value skips the switch and keeps the previous targets.
        /// </summary>
        private void SetupStage(int stage)
        {
            //reset flags
            ClearTouchFlags();
            targetSequence.Clear();
            ShuffleTargetSequence();
            
            switch (stage)
            {
                    //intro
                case (0):
                    if (demoMode)
                    {
                        CreateTargets(1, 0);
                        // CreateTargets places the single target at a random spot first, so it is
                        // then moved to the world origin at z -1.
                        targetPrefabs[0].transform.position = new Vector3(0.0f, 0.0f, -1.0f);
                        numColorChanges = 10;
                        colorChangeCount = 0;
                        colorChangeOn = false;
                        ShowTargets(false);
                        CalculateFlashTimes(8, numColorChanges, 0.2f);
                        clickInfo.Clear();
                    }
                    else
                    {
                        CreateTargets(1, 0);
                        targetPrefabs[0].transform.position = new Vector3(0.0f, 0.0f, -1.0f);
                        // Random.Range with ints excludes the upper bound, so this yields 10 to 15
                        // flashes.
                        numColorChanges = Random.Range(10, 16);
                        colorChangeCount = 0;
                        colorChangeOn = false;
                        ShowTargets(false);
                        CalculateFlashTimes(20, numColorChanges, 0.5f);
                        clickInfo.Clear();
                    }
                    break;

                    //stage 1
                case (1):
                    if (demoMode)
                    {
                        CreateTargets(6, 0f);
                        numColorChanges = 10;
                        colorChangeCount = 0;
                        colorChangeOn = false;
                        ShowTargets(false);
                        CalculateFlashTimes(8, numColorChanges, 0.2f);
                        clickInfo.Clear();
                    }
                    else
                    {
                        CreateTargets(6, 20.0f);
                        numColorChanges = Random.Range(10, 16);
                        colorChangeCount = 0;
                        colorChangeOn = false;
                        ShowTargets(false);
                        CalculateFlashTimes(20, numColorChanges, 0.5f);
                        clickInfo.Clear();
                    }
                    break;
            }
            // One answer attempt per spawned target: 1 in stage 0 and 6 in stage 1.
            answerAttemptsRemaining = targetPrefabs.Count;
            if (!demoMode)
            {
                ResetInstructionsScreen();
            }

            ShowTargets(true);
        }
		
		/// <summary>
		/// Advances the timed states each frame. The debug-build test keys come first and draw
		/// their random points from visibleDisplayRect.
		/// </summary>
		void Update () 
        {
            if (Input.GetKeyDown(KeyCode.C) && Debug.isDebugBuild)	// simulate cursor movement
            {
				Vector2 v1 = new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),
							Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
				Vector2 v2 = new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),
							Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
                StartCursorMovement(v1, v2, 1.0f);
            }
            if (Input.GetKeyDown(KeyCode.H) && Debug.isDebugBuild)	// simulate highlight
            {
				Vector2 p = new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width),
							Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));
                // The highlight is square, with a side between an eighth and a quarter of the
                // visible width.
                float rad = Random.Range(visibleDisplayRect.width * 0.125f,  visibleDisplayRect.width * 0.25f);
                Rect highlightRect = new Rect(p.x, p.y, rad, rad);
                Showhighlight(highlightRect, 5.0f);
            }
            
            switch (internalState)
            {
                case (InternalState.Setup):
                    Debug.Log("Setting up stage from main code");
                    Debug.Log("going to observation state");
                    // SetupStage runs only on the frame DrawCountdownScreen returns true, so the
                    // targets are rebuilt once per countdown.
                    if (DrawCountdownScreen())
                    {
                        SetupStage(currentStage);
                        internalState = InternalState.Observation;
                        // Adds 4 s to the deadline set when Info ended (Time.time + 1), so the
                        // first flash waits until 5 s after the instructions closed. If the
                        // countdown took longer than that, the first flash starts on the next
                        // frame.
                        colorTimer += 4.0f;
                    }
                    break;
                case (InternalState.Finish):
                    // Resets to stage 0 and parks in Blank so Finish runs only once. It advances
                    // the launcher's assessment index and the progress counter, allows the
                    // launcher to load, and starts a fade to black.
                    currentStage = 0;
                    internalState = InternalState.Blank;
                    Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                    Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                    InsightBaseJr.insightProgress++;
                    
                    StartScreenFade(Color.black, 1.0f, 0.0f, 1.0f);
                    break;
                case (InternalState.Wait):
                    // Wait and Go each hold until their deadline passes; Go then opens the answer
                    // phase and starts clickTimer from that moment.
                    if (Time.time > waitTimer)
                    {
                        internalState = InternalState.Setup;
                    }
                    break;
                case (InternalState.Go):
                    if (Time.time > goStateTimer)
                    {
                        internalState = InternalState.Answer;
                        clickTimer = Time.time;
                    }
                    break;
                case (InternalState.Observation):
                    // Every Space press or left click counts as one flash, whether or not a flash
                    // is showing, and plays a swish at a slightly varied pitch.
                    if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
                    {
                        userAnswer++;
                        PlaySound(swish, Random.Range(0.98f, 1.1f));
                    }
                    switch (currentStage)
                    {
                        case (0):
                            // Each flash is two toggles. Turning red lasts 0.5 s. Turning back to
                            // white lasts that flash's gap from flashTimes and increments
                            // colorChangeCount. With 10 flashes, the count reaches 10 after the
                            // tenth white toggle, and the next toggle turns red again.
                            if (colorChangeCount <= numColorChanges)
                            {
                                //time to change color?
                                if (Time.time > colorTimer)
                                {
                                    //swap to a different color
                                    colorChangeOn = !colorChangeOn;
                                    //and set the timer until the next color change
                                    colorTimer = Time.time + (colorChangeOn ? 0.5f : flashTimes[colorChangeCount]);

                                    targetPrefabs[0].GetComponent<Renderer>().material = colorChangeOn ? red : white;
                                    if (!colorChangeOn)
                                    {
                                        colorChangeCount++;
                                    }
                                }
                            }

                            // Ends on the red toggle that follows the last counted flash. The
                            // targets are hidden in that same frame, so the extra red is never
                            // seen and exactly numColorChanges flashes appear.
                            if ((colorChangeCount >= numColorChanges) && colorChangeOn == true)
                            {
                                internalState = InternalState.Answer;
                                clickTimer = Time.time;

                                ShowTargets(false);
                                
                            }
                            break;
                        case (1):
                            if (colorChangeCount <= numColorChanges)
                            {
                                //time to change color?
                                if (Time.time > colorTimer)
                                {
                                    //swap to a different color
                                    colorChangeOn = !colorChangeOn;
                                    //and set the timer until the next color change
                                    colorTimer = Time.time + (colorChangeOn ? 0.5f : flashTimes[colorChangeCount]);
                                    //set the flashing target
                                    int flashingTargetID = Random.Range(0, targetPrefabs.Count);
                                    // A new random target is picked on every toggle, and only that
                                    // one turns red while colorChangeOn is true; the same target
                                    // can flash several times in a row. All others are reset to
                                    // white.
                                    for (int i = 0; i < targetPrefabs.Count; i++)
                                    {
                                        if (i == flashingTargetID && colorChangeOn == true)
                                        {
                                            targetPrefabs[i].GetComponent<Renderer>().material = red;
                                        }
                                        else
                                        {
                                            targetPrefabs[i].GetComponent<Renderer>().material = white;
                                        }
                                    }
                                    if (!colorChangeOn)
                                    {
                                        colorChangeCount++;
                                    }
                                }
                            }

                            if ((colorChangeCount >= numColorChanges) && colorChangeOn == true)
                            {
                                internalState = InternalState.Answer;
                                clickTimer = Time.time;

                                ShowTargets(false);
                                
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the current state's screen and makes the transitions that depend on GUI input,
        /// finished sends or finished sounds. In debug builds a Skip button jumps straight to
        /// Finish.
        /// </summary>
        public override void DoGUI()
        {
            if (Debug.isDebugBuild)
            {
                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f),
                  new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = InternalState.Finish;
                }
            }
            switch (internalState)
            {
                case (InternalState.Info):
                    GUI.skin = skin;
                    // When the instructions are dismissed, the demo ends, the first flash is
                    // scheduled 1 s ahead (Setup adds 4 more), and the player's counted total is
                    // zeroed.
                    if (DrawInstructionsScreen(currentStage))
                    {

                        SetDemoMode(false);
                        Debug.Log("going to setup state");

                        internalState = InternalState.Setup;
                        colorTimer = Time.time + 1.0f;
                        userAnswer = 0;
                        
                    }
                    if (demoMode) 
                    {
                        // The demo plays only while the last instruction screen of the current
                        // stage is showing. demoState step 0 builds the stage, 1 runs the flashes,
                        // 2 waits for the demo cursor, and 3 returns to 0 so the demo loops.
                        if (currentInstructionScreen == insights[currentStage].instructionScreen.Count - 1) 
                        {
                            switch (demoState) 
                            {
                                //intialise
                                case (0):
                                    SetupStage(currentStage);
                                    demoTimer = Time.time + 1.0f;
                                 	demoState++;   
                                    break;
                                
                                //intro state
                                case (1):
                                    // In stage 0, after the 1 s delay and once any previous
                                    // highlight has finished, the single target is highlighted at
                                    // its screen x and at the vertical middle of the visible area;
                                    // demoCamera converts its world position to screen space.
                                    if (currentStage == 0)
                                    { 
                                        if (Time.time > demoTimer)
                                        {
                                            //All demo objects have been placed - finish the highlight
                                            if (highlightState == HighlightState.Finished)
                                            {
                                                if (demoCamera != null)
                                                {
                                                    Vector3 pos = demoCamera.WorldToScreenPoint(targetPrefabs[0].transform.position);
                                                    Showhighlight(new Vector2(pos.x, visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f)), visibleDisplayRect.width * 0.25f, 8.0f);
                                                }
                                                else
                                                {
                                                    Debug.Log("no demo camera");
                                                }
                                            }
                                        }
                                    }
                                    
                                    //once the assets have been put in place
                                    if (colorChangeCount <= numColorChanges)
                                    {
                                        //time to change color?
                                        if (Time.time > colorTimer)
                                        {
                                            //swap to a different color
                                            colorChangeOn = !colorChangeOn;
                                            //and set the timer until the next color change
                                            colorTimer = Time.time + (colorChangeOn ? 0.5f : flashTimes[colorChangeCount]);
                                            //set the flashing target
                                            int flashingTargetID = Random.Range(0, targetPrefabs.Count);
                                            // Uses the same toggle rules as the Observation state,
                                            // with the demo gaps from SetupStage. With only one
                                            // target in stage 0, index 0 is always the one chosen.
                                            for (int i = 0; i < targetPrefabs.Count; ++i)
                                            {
                                                if (i == flashingTargetID && colorChangeOn == true)
                                                {
                                                    targetPrefabs[i].GetComponent<Renderer>().material = red;
                                                }
                                                else
                                                {
                                                    targetPrefabs[i].GetComponent<Renderer>().material = white;
                                                }
                                            }
                                            if (!colorChangeOn)
                                            {
                                                colorChangeCount++;
                                            }
                                        }
                                    }

                                    // On the red toggle after the last flash, stops the highlight
                                    // and hides the targets, then moves on to waiting for the demo
                                    // cursor.
                                    if ((colorChangeCount >= numColorChanges) && colorChangeOn == true)
                                    {
                                        Stophighlight();
                                        demoState ++;
                                        clickTimer = Time.time;

                                        ShowTargets(false);
                                    }
                                    break;
                                
                                case(2):
                                    GUI.color = Color.black;
                                    GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.0375f);
                                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                                    // Stays in this step until the demo cursor reports Finished;
                                    // the label settings above carry over to later labels in this
                                    // pass.
                                    if (demoCursorState == CursorState.Finished)
                                    {
                                        demoState ++;                                    
                                    }
                                    break;
                                case(3):
                                    // Returning to 0 rebuilds the stage on the next pass, so the
                                    // demo replays for as long as this screen is shown.
                                    demoState = 0;
                                    break;
                            }
                        }
                    }
                    break;
                case (InternalState.Wait):
                    // Dims the visible area with half-transparent black.
                    FillColor(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), new Color(0, 0, 0, 0.5f));
 
                    break;
                case (InternalState.Go):
                    FillColor(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), new Color(0, 0, 0, 0.5f));
 
                        GUI.color = Color.white;
                        GUI.skin = skin;
                        GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.2f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), MCP.Text(3804/*"GO!"*/));
                    break;
                case (InternalState.Setup):
                     // Targets stay hidden while the countdown is still running and are shown once
                     // it returns true.
                     if (DrawCountdownScreen() == false)
                    {
                        foreach (Transform target in targetPrefabs)
                        {
                            target.GetComponent<Renderer>().enabled = false;
                        }

                        DrawCountdownGUI();
                    }
                     else
                     {
                         foreach (Transform target in targetPrefabs)
                         {
                             target.GetComponent<Renderer>().enabled = true;
                         }
                     }
                     break;
                case (InternalState.Observation):
#region draw scores
                    // Shows the running flash count in red in the top-left corner. The shared
                    // title style's alignment and font size are cached and restored so other
                    // screens are not affected.
                    GUIStyle labelStyle = GUI.skin.GetStyle("InsightTitleLabel");
                    TextAnchor backupAnchor = labelStyle.alignment;
                    int cachefontSize = labelStyle.fontSize;
                    labelStyle.alignment = TextAnchor.MiddleCenter;

                    GUI.color = Color.black;
                    DrawDropShadowText(new Rect(visibleDisplayRect.x, visibleDisplayRect.y,
                                visibleDisplayRect.width * 0.125f, visibleDisplayRect.height * 0.2f),
                                userAnswer.ToString(), "InsightTitleLabel", Color.red, (int)(visibleDisplayRect.width * 0.075f));
                                
                    labelStyle.fontSize = cachefontSize;
                    GUI.color = Color.white;
                    labelStyle.alignment = backupAnchor;
#endregion
                    break;
                case (InternalState.Answer):
                    // Answer lasts a single GUI pass: it resets the base countdown fields for the
                    // next Setup, records this stage's results and advances. After stage 0 the
                    // game returns to Info with demo mode on for stage 1's instructions. After
                    // stage 1, reset is true, demo mode goes off and the run moves to Feedback.
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;
                    playedGoSound = false;
                    WriteResults();
                    bool reset = NextStage();
                    SetDemoMode(!reset);
                    if (reset)
                    {
                        internalState = InternalState.Feedback;
                    }
                    else
                    {
                        internalState = InternalState.Info;
                    }
                    break;
                case (InternalState.Feedback):
                    // Without getFeedback the prompt is skipped and the answer is taken as
                    // positive; otherwise the tick and cross buttons set feedbackPositive.
                    if (!getFeedback)
                    {
                        feedbackPositive = true;
                        internalState = InternalState.Results;
                    }
                    else
                    {
                        GUI.skin = skin;
                        GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.2f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.1f), visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

                        if (GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.1f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.4f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
                        {
                            feedbackPositive = true;
                            internalState = InternalState.Results;
                        }
                        if (GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.7f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.4f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            internalState = InternalState.Results;
                        }
                    }
                    break;
                case (InternalState.Results):
                    // On the first pass, stores the feedback, serializes fullData to JSON with
                    // LitJson and starts the send coroutine once, guarded by hasSentData. Later
                    // passes wait until the launcher stops transmitting and no sound is playing
                    // before moving to Summary.
                    if (!hasSentData)
                    {
                        fullData.feedbackPositive = feedbackPositive.ToString();
                        insightData = JsonMapper.ToJson(fullData);
                        StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "JuggleFactor1Jr", "1.0")); 
                        hasSentData = true;              
                    }
                    else
                    {
                        if (!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting)
                        {
                            if (!IsSoundPlaying())
                            {
                                internalState = InternalState.Summary;
                                insightProgress ++;
                            }
                        }
                    }
                    break;
                case (InternalState.Summary):
                    // Only debug builds show the data and a CONTINUE button; otherwise Finish
                    // follows at once.
                    if (debugEnabled)
                    {
                        GUI.skin = skin;
                        DrawSummary();
                        if (GUI.Button(new Rect(visibleDisplayRect.x + (visibleDisplayRect.width * 0.4f), visibleDisplayRect.y + (visibleDisplayRect.height * 0.8f), visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.125f), "CONTINUE", "InsightWhiteButtonSmall"))
                        {
                            internalState = InternalState.Finish;
                        }
                    }
                    else
                    {
                        internalState = InternalState.Finish;
                    }
                    break;
                case (InternalState.Blank):
                    // Keeps the screen filled with black once the fade has ended.
                    if (!fadingScreen)
                    {
                        FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);
                    }

                    break;
                default:
                    break;
            }
        }
        public override void PreGUI()
        {
            base.PreGUI();
        }

        public override void EndGUI()
        {
            base.EndGUI();
        }

        /// <summary>
        /// Logs the time since the previous surface click, or since answering began, as a ClickInfo
        /// flagged false, then restarts clickTimer. It records only in the Answer state and only
        /// when currentStage is above 1.
        /// </summary>
        private void OnClickSurfaceClicked()
        {
            if (currentStage > 1)
            {
                if (internalState == InternalState.Answer)
                {
                    clickInfo.Add(new ClickInfo(Time.time - clickTimer, false));
                    clickTimer = Time.time;
                }
            }
        }

        private void OnClickSurfaceReleased()
        {
        }

        // Check if users selected target
        public void OnTargetClicked(int targetID)
        {
            // Acts only in the Answer state and only for ids below 10. The flags are cleared
            // first, so at most one target is marked as held.
            if (internalState == InternalState.Answer)
            {
                if (targetID < targetClicked.Length)
                {
                    ClearTouchFlags();
                    targetClicked[targetID] = true;
                }
                
            }
        }
        public void OnTargetReleased(int targetID)
        {
            // Clears the flag in any state, for ids below 10.
            if (targetID < targetClicked.Length)
            {
                targetClicked[targetID] = false;
            }
        }

        private void ClearTouchFlags()
        {
            for (int i = 0; i < targetClicked.Length; i++)
            {
                targetClicked[i] = false;
            }
        }

        /// <summary>
        /// Builds one ResultsData record from this stage's clicks and counts and appends it to
        /// fullData. It runs before NextStage, so the label matches the stage just played. Example:
        /// 12 flashes and 10 counted taps give a scoreDifference of 2, and 10 flashes with 12 taps
        /// also give 2 because of Mathf.Abs.
        /// </summary>
        private void WriteResults()
        {
            ResultsData resultsData = new ResultsData();
            float totalTime = 0;
            foreach(ClickInfo ci in clickInfo)
            {
                resultsData.clickInfo.Add(ci);
                // Click times are stored as strings, so they are parsed back to floats here to
                // total them.
                totalTime += float.Parse(ci.clickTime);
            }
            resultsData.totalAnswerTime = totalTime.ToString();
            
            resultsData.correctAnswer = numColorChanges;
            resultsData.usersAnswer = userAnswer;
            resultsData.scoreDifference = Mathf.Abs(resultsData.correctAnswer - resultsData.usersAnswer);
            resultsData.stageID = stages[currentStage];

            fullData.levelData.Add(resultsData);
            
        }
        /// <summary>
        /// Lists insightData one comma-separated piece per row inside a scroll view. The font size
        /// is a fiftieth of the visible width, and each row is height / fontSize tall. With a 1000
        /// by 600 area, rows hold 20-point text 30 units apart, and the content height is (pieces +
        /// 2) × 30.
        /// </summary>
        private void DrawSummary()
        {
            float xOffset = 0, yOffset = 0;
            Rect workingRect = visibleDisplayRect;
            float fontSize = (int)(workingRect.width / 50);
            GUI.skin.label.fontSize = (int)fontSize;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            GUI.color = Color.white;


            string[] allData = insightData.Split(',');

            scrollPosition = GUI.BeginScrollView(
                new Rect(workingRect.x + (workingRect.width * 0.1f), workingRect.y + (workingRect.height * 0.1f),
                    (workingRect.width * 0.8f), (workingRect.height * 0.75f)),
                scrollPosition,
                new Rect(0, 0, (workingRect.width * 0.6f), (allData.Length + 2) * (workingRect.height / fontSize)));

            GUI.color = Color.black;
            foreach (string d in allData)
            {
                GUI.Label(new Rect(xOffset, workingRect.height * 0.05f + yOffset,
                    workingRect.width * 0.75f, workingRect.height / (fontSize / 2)), d);
                yOffset += (workingRect.height / fontSize);
            }
            GUI.color = Color.white;
            
            GUI.EndScrollView();
        }
    }
}
