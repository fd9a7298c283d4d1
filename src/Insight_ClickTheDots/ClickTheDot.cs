using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Insight_Launcher;

namespace Insight_ClickTheDots
{
    public class ClickTheDot : InsightBase
    {
        // EDITABLE FIELDS
        public bool showResults = true; // This enables or disables the display of summary results
        public bool debugEnabled = true;
        
        // END EDITABLE FIELDS
        const int RESULT_SHOW_CLICK = 1;
        const int RESULT_SHOW_TARGET = 2;

        // Internal states for managing UI
        enum InternalState
        {
            Setup = 0,
            Info,
            Prompt,
            Display,
            Go,
            Find,
            Feedback,
            Results,
            Summary,
            SendData,
            Finish,
            Blank
        }

        private InternalState internalState;

        // List of targets to display
        int[] trials = { 3, 4, 4, 5, 5, 5, 6, 6, 7 };
        int numTargets = 4;                                                         // Number of targets to show
        float timeToDisplay = 1.0f;                                                 // Time to show each target before hiding it
        float fontRatio = 20.0f;
        List<Vector2> targets = new List<Vector2>();
        List<int> clickOrder = new List<int>();

        // Track which trial the participant is on
        private int currentTrial;

        private Texture targetTexture;                                              // Texture to use as the base target
        float fontSize;
        
        bool timeElapsed = true;                                                     // No targets have been displayed, so invert this value

        // Store where the participant clickedd
        Vector2 clickPos;

        // Track how many targets the participant click successfully and not
        int correctClicks = 0, incorrectClicks = 0;
        
        // Track how long it takes the participant to handle one click
        float timer, clickTime, totalTime;

        // Track which target we're currently displaying
        int currentDot;
        int correctRunTotal;
        int numClicksLeft;
        bool timeElapsedTripped = false;
        private bool buttonControl;

        // Bounds of the screen
        private Rect screenBounds;
        private float targetRadius = 1.0f;
        public float targetRadiusRatio = (1.0f / 20.0f);                            // Ratio of the radius of the target to the screen size
        private float twiceTargetRadius = 1.0f;

        private Data fullData = new Data();
        private List<FadingTarget> fadingTargets = new List<FadingTarget>();
        public List<FeedbackPair> feedbackPairs = new List<FeedbackPair>();

        // User data to be sent
        string insightData;
        Vector2 scrollPosition = Vector2.zero;

        float goStateTimer;
        float promptStateTimer;

        bool initScreen = false;

        // Button settings (Uses OnGUI functions)
        private float buttonSize = Screen.width * 0.05f;

        //Feedback
        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;
        bool feedbackPositive = true;
        private bool demoFlag = false;
		
		public bool isInSnapshot;
		private Snapshot snapshotHybrid;
        float WM5_AverageClickDistance;
        float WM5_AverageClickToCorrect;
        float WM5_TotalErrorRate;

        float Vsaccades_AverageClickDis;
        float Vsaccades_TotalErrorRate;

        float Imp5_FirstClickAndOverallClickDiff;

        /// <summary>
        /// Returns the average click distance for calculating the normalized score.
        /// </summary>
        /// <returns>The average click distance.</returns>
        public float getAverageClickDistance()
        {
            return WM5_AverageClickDistance;
        }

        /// <summary>
        /// Returns the average click to correct for calculating the normalized score.
        /// </summary>
        /// <returns>The average click to correct.</returns>
        public float getAverageClickToCorrect()
        {
            return WM5_AverageClickToCorrect;
        }

        /// <summary>
        /// Returns the total error rate,which is used for calculating the normalized score,in the 'Working Memory.
        /// </summary>
        /// <returns>The total error rate.</returns>
        public float getWM5TotalErrorRate()
        {
            return WM5_TotalErrorRate;
        }

        /// <summary>
        /// Returns the average click dis.
        /// </summary>
        /// <returns>The average click dis.</returns>
        public float getAverageClickDis()
        {
            return Vsaccades_AverageClickDis;
        }

        public float getVSTotalErrorRate()
        {
            return Vsaccades_TotalErrorRate;
        }

        /// <summary>
        /// Returns the first click and overall click difference.
        /// </summary>
        /// <returns>The first click and overall click difference.</returns>
        public float getFirstClickAndOverallClickDiff()
        {
            return Imp5_FirstClickAndOverallClickDiff;
        }

        /// <summary>
        /// Initial setup of variables
        /// </summary>
        void Start()
        {
            Init();
            debugEnabled = Debug.isDebugBuild;
            fullData.resultsData.Clear();

            // Preload assets
            targetTexture = new Texture();
            targetTexture = Resources.Load("Insight_Assets/Textures/shape_circle_filled") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;

            currentTrial = 0;
            internalState = InternalState.Setup;
            hasSentData = false;

			ResetInstructionsScreen();

            /// <summary>
            /// You will always need to make this call first to fade the screen from black.
            /// The parameters are (fade color, fade time, hold time, delay time)
            /// </summary>
            StartScreenFade(Color.black, 1.5f, 1.0f, 0.0f);
        }
		
        /// <summary>
        /// Prepare a trial with a given difficulty
        /// </summary>
        /// <param name="trialIndex">Trial index.</param>
        private bool SetupTrial(int trialIndex)
        {
            // Repeat the trial index once the end is reached.
            if (trialIndex >= trials.Length)
            {
                trialIndex = 0;
            }
            numTargets = trials[trialIndex];
            insightData = string.Empty;

            clickPos = Vector2.zero;
            clickOrder.Clear();
            fadingTargets.Clear();
            feedbackPairs.Clear();

            timer = 0.0f;
            clickTime = 0.0f;
            totalTime = 0.0f;

            // The radius in pixels follows the current display width, so it is recomputed for each
            // trial.
            targetRadius = visibleDisplayRect.width * targetRadiusRatio;
            twiceTargetRadius = targetRadius * 2;

            numClicksLeft = numTargets;

            correctClicks = incorrectClicks = 0;
            correctRunTotal = 0;

            currentDot = 0;
            
            // Create a set of valid target positions for this round
            bool valid = CalculateTargetPositions();
            // This takes the count actually placed, which is less than requested when placement
            // gave up.
            numTargets = targets.Count;

            timeElapsed = true;
            timeElapsedTripped = false;
            
            return valid;
        }

        /// <summary>
        /// Lets a trial end and saves the resulting data
        /// </summary>
        void WriteResults()
        {
            ResultsData resultsData = new ResultsData();

            foreach (FeedbackPair f in feedbackPairs)
            {
                resultsData.clickInfo.Add(new ClickInfo(f.time, f.distance, f.correct));
            }
            resultsData.numberOfTargets = numTargets;
            resultsData.targetRadiusRatio = targetRadiusRatio.ToString();

            fullData.resultsData.Add(resultsData);
        }

        /// <summary>
        /// Starts a wait function and gives it permission to display another target
        /// </summary>
        /// <param name="seconds">Seconds</param>
        void CallWait(float seconds)
        {
            StartCoroutine(Wait(seconds));
        }
        
        /// <summary>
        /// Define a wait function that doesn't halt code execution
        /// </summary>
        /// <returns>The wait.</returns>
        /// <param name="t">T.</param>
        IEnumerator Wait(float t)
        {
            yield return new WaitForSeconds(t);
            timeElapsed = true;
            timeElapsedTripped = false;
            currentDot++;
        }

        /// <summary>
        /// Define a coroutine that slowly fades and appears small the longer a target has not been clicked
        /// </summary>
        /// <returns>Coroutine</returns>
        IEnumerator FadeTargets()
        {
            // Only one finished target is removed per frame. Breaking out before RemoveAt keeps
            // the list from changing while it is being enumerated.
            while (true)
            {
                int remove = -1;
                int count = 0;
                foreach (FadingTarget f in fadingTargets)
                {
                    float progress = (Time.time - f.startTime) / f.duration;
                    // Lerp from the current value, with progress growing over time, makes alpha
                    // ease towards 0.25 and radius towards 1.
                    f.alpha = Mathf.Lerp(f.alpha, 0.25f, progress);
                    f.radius = Mathf.Lerp(f.radius, 1.0f, progress);

                    // If the animation has run its course, remove the target from the target list
                    if (Time.time > f.startTime + f.duration || f.radius < 2.0f)
                    {
                        remove = count;
                        break;
                    }
                    count++;
                }
                if (remove >= 0)
                {
                    fadingTargets.RemoveAt(remove);
                }
                yield return null;
            }
        }
        
        /// <summary>
        /// Define a wait function that determines when the button press reset should take place
        /// </summary>
        /// <returns>The control.</returns>
        IEnumerator WaitControl()
        {
            yield return new WaitForSeconds(0.2f);
            buttonControl = false;
        }
        
        /// <summary>
        /// Chooses a set of positions that are not within a certain distance of each other ('click tolerance')
        /// </summary>
        /// <returns><c>true</c>, if target positions was calculated, <c>false</c> otherwise.</returns>
        bool CalculateTargetPositions()
        {
            targets.Clear();
            Vector2 pos = Vector2.zero;
            
            float adjustedTarget = targetRadiusRatio * (visibleDisplayRect.width / visibleDisplayRect.height);
            int error = 0;
            // Each candidate is checked only against targets already accepted, so the first target
            // is always accepted.
            while (targets.Count < numTargets)
            {
                bool valid = true;
                // x is kept one radius ratio from each edge; y uses the same margin scaled by
                // width/height, because radii are measured in widths. On a 16:9 display with the
                // default ratio of 0.05, the y margin is 0.05 * 1.78 ≈ 0.089.
                pos.x = Random.Range(targetRadiusRatio, 1.0f - targetRadiusRatio);
                pos.y = Random.Range(adjustedTarget, 1.0f - adjustedTarget);
                // Check the positions of each existing target in the list
                foreach (Vector2 p in targets)
                {
                    // Positions are normalised (0..1 on each axis), so this spacing is not the
                    // same number of pixels across and down. With the default ratio, two targets
                    // must be more than 0.05 * 1.25 * 2 = 0.125 apart.
                    if (Vector2.Distance(pos, p) <= targetRadiusRatio * 1.25f * 2.0f) // 1.25f is clickradius
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    targets.Add(pos);
                }
                else
                {
                    // If you've tried too many times to find a valid position, quit out of the level and prepare it again
                    error++;
                    // This caps retries so a layout that cannot fit the requested count cannot
                    // loop forever. Returning false with the state at Setup makes the next GUI
                    // pass rebuild the trial from scratch.
                    if (error >= 1000)
                    {
                        error = 0;
                        internalState = InternalState.Setup;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Allows the user to select different options for the current level
        /// </summary>
        /// <param name="label">Label</param>
        /// <param name="value">Value</param>
        /// <param name="adjustment">Adjustment</param>
        /// <param name="floor">Floor</param>
        /// <param name="ceiling">Ceiling</param>
        /// <param name="xpos">Xpos</param>
        /// <param name="ypos">Ypos</param>
        void DrawOption(string label, ref int value, int adjustment, int floor, int ceiling, float xpos, float ypos)
        {
            GUI.skin.label.fontSize = (int)fontSize;
            GUI.skin.button.fontSize = (int)fontSize;

            float xoffset = xpos;
            GUI.Label(new Rect(xoffset, ypos + visibleDisplayRect.height / 50, visibleDisplayRect.width * 0.3f, visibleDisplayRect.height / 16), label + value, "InnerLabel");
            xoffset += visibleDisplayRect.width * 0.50f;
            // RepeatButton reports true on every frame it is held. The buttonControl lock
            // rate-limits this, and the value is clamped to the range from floor to ceiling.
            if (GUI.RepeatButton(new Rect(xoffset, ypos, buttonSize, buttonSize), "-", "LightBlueButton") && !buttonControl)
            {
                buttonControl = true;
                StartCoroutine(WaitControl());
                value -= adjustment;
                if (value <= floor)
                {
                    value = floor;
                }
            }
            
            xoffset += buttonSize;
            
            if (GUI.RepeatButton(new Rect(xoffset, ypos, buttonSize, buttonSize), "+", "LightBlueButton") && !buttonControl)
            {
                buttonControl = true;
                StartCoroutine(WaitControl());
                value += adjustment;
                if (value >= ceiling)
                {
                    value = ceiling;
                }
            }
        }

        void DrawOption(string label, ref float value, float adjustment, float floor, float ceiling, float xpos, float ypos)
        {
            GUI.skin.label.fontSize = (int)fontSize;
            GUI.skin.button.fontSize = (int)fontSize;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            float xoffset = xpos;
            GUI.Label(new Rect(xoffset, ypos + visibleDisplayRect.height / 50, visibleDisplayRect.width * 0.65f, visibleDisplayRect.height / 16), label + value, "InnerLabel");
            xoffset += visibleDisplayRect.width * 0.50f;
            if (GUI.RepeatButton(new Rect(xoffset, ypos, buttonSize, buttonSize), "-", "LightBlueButton") && !buttonControl)
            {
                buttonControl = true;
                StartCoroutine(WaitControl());
                value -= adjustment;
                if (value <= floor)
                {
                    value = floor;
                }
            }

            xoffset += buttonSize;

            if (GUI.RepeatButton(new Rect(xoffset, ypos, buttonSize, buttonSize), "+", "LightBlueButton") && !buttonControl)
            {
                buttonControl = true;
                StartCoroutine(WaitControl());
                value += adjustment;
                if (value >= ceiling)
                {
                    value = ceiling;
                }
            }
        }

        /// <summary>
        /// Prepares the current trial and moves on to the instructions or the prompt
        /// </summary>
        void DrawOptions()
        {
			// When placement fails, the state stays at Setup and this is retried on the next GUI
			// pass.
			if (SetupTrial(currentTrial))
            {
				// Only the first trial shows the instructions. Later trials go straight to a
				// one-second prompt.
				if (currentTrial == 0) {
                    internalState = InternalState.Info;
				}
				else {
					internalState = InternalState.Prompt;
					promptStateTimer = Time.time + 1.0f;
				}
            }
            else
            {
                internalState = InternalState.Setup;
            }
        }

        /// <summary>
        /// Paints the results of the player's performance in the GUI
        /// </summary>
        void DrawSummary()
        {
            float textLine = 0.0f;
            float textSpacing = 0.0f;
            float size = visibleDisplayRect.width / 50;
            GUI.skin.label.fontSize = (int)size;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.color = Color.white;
            // The summary shows one line per comma-separated part of the data string.
            string[] strings = insightData.Split(new char[] { ',' });
            scrollPosition = GUI.BeginScrollView(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f),
                scrollPosition, new Rect(0, 0, visibleDisplayRect.width * 0.6f, (strings.Length + 2) * (visibleDisplayRect.height / size)));
            
            foreach (string s in strings)
            {
                GUI.Label(new Rect(textSpacing, visibleDisplayRect.height * 0.05f + textLine, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height / (size / 2)), s);
                textLine += visibleDisplayRect.height / size;
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws a target
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="radius">Radius</param>
        void DrawTarget(Vector2 pos, float radius)
        {
            // The vertical offset also uses the width, so the drawn square, and the circle in it,
            // stays round whatever the aspect ratio.
            float size = radius * visibleDisplayRect.width * 2;
            Rect bounds = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * pos.x - (radius * visibleDisplayRect.width),
									visibleDisplayRect.y + visibleDisplayRect.height * pos.y - (radius * visibleDisplayRect.width), size, size);

            GUI.color = Color.white;
            DrawTexture(bounds, targetTexture, 1.25f, ScaleMode.StretchToFill);
        }

        /// <summary>
        /// Draws a feedback pair: A target position and users cursor position for that target
        /// </summary>
        /// <param name="f">FeedbackPair</param>
        /// <param name="options">Draw Options</param>
        void DrawFeedbackPair(FeedbackPair f, int options)
        {
            float size = targetRadius;
            Rect bounds = new Rect((f.clickPos.x - (size)), (f.clickPos.y - (size)), size * 2, size * 2);
            
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.025f);
            GUI.skin.label.fontStyle = FontStyle.BoldAndItalic;
            if ((options & RESULT_SHOW_TARGET) == RESULT_SHOW_TARGET)
            {
                DrawTarget(f.targetPos, targetRadiusRatio);
                GUI.color = Color.black;
                bounds.Set(visibleDisplayRect.x + visibleDisplayRect.width * f.targetPos.x - targetRadius, 
							visibleDisplayRect.y + visibleDisplayRect.height * f.targetPos.y - targetRadius, twiceTargetRadius, twiceTargetRadius);
                // Show the index of the target
                GUI.Label(bounds, f.index.ToString());
            }
            if ((options & RESULT_SHOW_CLICK) == RESULT_SHOW_CLICK)
            {
                bounds = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * f.clickPos.x - targetRadius,
									visibleDisplayRect.y + (visibleDisplayRect.height * f.clickPos.y - targetRadius),
									targetRadius * 2, targetRadius * 2);

                Color c = colorZingCyan;
                c.a = 0.5f;
                GUI.color = c;
                DrawTexture(bounds, targetTexture, 1.25f, ScaleMode.StretchToFill);
                GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
                // Show the index of the target
                GUI.Label(bounds, f.index.ToString());
                
                GUI.skin.label.fontStyle = FontStyle.Normal;
            }
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.fontStyle = FontStyle.Normal;
        }

        /// <summary>
        /// Draw the list of feedback pairs
        /// </summary>
        /// <param name="options">Drawing Options</param>
        void DrawFeedbackPairs(int options)
        {
            foreach (FeedbackPair f in feedbackPairs)
            {
                DrawFeedbackPair(f, options);
            }
        }

        /// <summary>
        /// Updates the state based on game logic
        /// </summary>
        void Update()
        {
            buttonSize = visibleDisplayRect.width * 0.05f;	
			fontRatio = 30.0f;
            fontSize = (Mathf.Min(visibleDisplayRect.width, visibleDisplayRect.height) / fontRatio);
            
            // Hides the target during the round.
            // This happens once the amount of targets specified have been shown
            if (internalState == InternalState.Display)
            {
                // Only one Wait is started per shown target. Wait clears the tripped flag and
                // advances currentDot, which lets the next one start.
                if (!timeElapsedTripped)
                {
                    StartCoroutine(Wait(timeToDisplay));
                    timeElapsedTripped = true;
                }
                // This is checked after the wait is started. Once every target has been shown, the
                // round moves on to Go.
                if (currentDot >= numTargets)
                {
                    internalState = InternalState.Go;
                    goStateTimer = Time.time + 0.0f;
                    return;
                }
            }

            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }

            // Start timer for user to find all targets
            if (internalState == InternalState.Go && Time.time > goStateTimer)
            {
                PlaySound(highbeep, 1.0f);
                timer = Time.time;
                totalTime = 0.0f;
                clickTime = 0.0f;
                internalState = InternalState.Find;
            }
			
            // When the round is over - whether the participant succeeds or not - save the data from this round
            if (internalState == InternalState.SendData)
            {
                // Results are sent once. Later frames only wait for the transmission and any
                // playing sound to end before the summary is shown.
                if (!hasSentData)
                {
                    fullData.feedbackPositive = feedbackPositive.ToString();
				    insightData = JsonMapper.ToJson(fullData);
			        StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "ClickTheDot", "1.0"));
				    hasSentData = true;
                }
				else if (!Insight_Launcher.Insight_Launcher.isTransmitting  && !IsSoundPlaying())
				{
					internalState = InternalState.Summary;
				}
            }

            if (internalState == InternalState.Finish)
            {
				// The state moves to Blank first, so this block runs only once per Finish.
				currentTrial = 0;
				internalState = InternalState.Blank;
				SetDemoMode(false);
                // Go to next assessment
                Insight_Launcher.Insight_Launcher.currentAssessment += 1;
                Insight_Launcher.Insight_Launcher.allowLoad = true;
                insightProgress += 1;
                // The presence of a SnapshotHybrid object decides whether results go to the
                // combined assessment screen.
                GameObject snapshotHybridGameObject = GameObject.Find("SnapshotHybrid");
				if(snapshotHybridGameObject == null)
				{
					isInSnapshot = false;
				}
				else
				{
					isInSnapshot = true;
				}
				if(isInSnapshot)
				{
					snapshotHybrid = snapshotHybridGameObject.GetComponent<Snapshot>();
					snapshotHybrid.setIsInInsight(false);
					snapshotHybrid.insightsComplete = true;
				}

                int roundCount = 0;
                int correctCount = 0;
                float allTimes = 0.0f;

                int falseCount = 0;
                float clickDis = 0.0f;

                float firstTimes = 0.0f;

                float allTimeDif = 0.0f;

                int allTargetNum = 0;
                float errorFlag = 0.0f;
                float WM5_RunningErrorRate = 0.0f;

                foreach (ResultsData resultsData in fullData.resultsData)
                {
                    int flag = 0;
                    int errorFlag2 = 0;
                    roundCount += 1;

                    int feedPairsCount = 0;
                    foreach (ClickInfo f in resultsData.clickInfo)
                    {
                        if (f.correct)
                        {
                            correctCount += 1;
                            allTimes += float.Parse(f.clickTime);
                        }
                        else
                        {
                            falseCount += 1;
                            errorFlag2 += 1;
                            allTimes += float.Parse(f.clickTime);
                        }
                        clickDis = clickDis + float.Parse(f.distance);

                        if (feedPairsCount == 0)
                        {
                            firstTimes = firstTimes + float.Parse(f.clickTime);
                        }

                        allTimeDif = allTimeDif + float.Parse(f.clickTime);
                        feedPairsCount++;
                    }

                    allTargetNum = allTargetNum + resultsData.numberOfTargets;
                    flag = resultsData.numberOfTargets;
                    errorFlag = errorFlag + (float)errorFlag2 / flag;
                }

                // This is the summed click distance divided by the targets shown, so it is a mean
                // distance in normalised units, not a rate.
                WM5_RunningErrorRate = clickDis / allTargetNum;

                float averageClickTime = 0.0f;
                if (correctCount != 0)
                {
                    // Times from incorrect clicks are also added to allTimes, but the sum is
                    // divided only by the number of correct clicks.
                    averageClickTime = allTimes / correctCount;
                }
                else
                {
                    averageClickTime = 0;
                }
                // The 10000 offset keeps a negative difference from showing as a negative score.
                // The mean click time is taken over all targets, not over clicks. For example,
                // with 2 rounds of 3 targets, 12 s of click time in total and 5 s of first clicks:
                // 12/6 - 5/2 = -0.5, so the score is 9999.5.
                Imp5_FirstClickAndOverallClickDiff = 10000f + (allTimeDif / allTargetNum - firstTimes / roundCount);
                WM5_AverageClickDistance = WM5_RunningErrorRate;
                WM5_AverageClickToCorrect = averageClickTime;
                WM5_TotalErrorRate = errorFlag;

                Vsaccades_AverageClickDis = WM5_RunningErrorRate;
                Vsaccades_TotalErrorRate = errorFlag;

                // The cached values are read only after the scores above are assigned, and before
                // the scene is changed.
                if(isInSnapshot)
                {
                    snapshotHybrid.CacheValuesFromClickTheDot();
                    Application.LoadLevel("Snapshot");
                }
            }

            // Switch between pre-round and round
            if (internalState == InternalState.Prompt && Time.time > promptStateTimer)
            {
                internalState = InternalState.Display;
            }
        }


		/// <summary>
		/// Main method for drawing the UI
		/// </summary>
		public override void DoGUI()
		{
			if(Debug.isDebugBuild) {
				GUI.color = Color.white;
				if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton")) {
					internalState = InternalState.Finish;
				}
			}		
			
			// Update all UI element dimensions if the screen size changes at any point
			if (screenBounds.width != Screen.width || screenBounds.width == 0.0f || initScreen)
			{
                initScreen = false;
                screenBounds = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
                targetRadius = visibleDisplayRect.width * targetRadiusRatio;
                twiceTargetRadius = targetRadius * 2;
			}

            switch (internalState)
            {
                // --- Setup --- 
                // Prepares the current trial
            case InternalState.Setup:
                {
                    GUI.skin = skin;
                    DrawOptions();
                    break;
                }

                // --- Go --- 
                // Displays the "Go!" message
            case InternalState.Go:
                {
                    GUI.skin = skin;
                    GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.color = new Color(1, 1, 1, goStateTimer - Time.time);
                    GUI.Label(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), MCP.Text(2706));
                    break;
                }

            case InternalState.Info:
                {
                    if (currentTrial == 0)
                    {
                        // Draw the instructions screen based on the level A->B->C etc.
						if (DrawInstructionsScreen(currentTrial, null)) {
							initScreen = true;
                            SetDemoMode(false);
							currentTrial = 0;
							SetupTrial(currentTrial);
							internalState = InternalState.Prompt;
							promptStateTimer = Time.time + 1.0f;
							currentDot = 0;
						}
                    }
                    else
                    {
                        internalState = InternalState.Prompt;
                        promptStateTimer = Time.time + 1.0f;
                    }
					switch(demoState) {
						case 0:
							SetupTrial(0);
							demoTimer = Time.time + 3.0f;
							++demoState;
							break;
						case 1:
							GUI.skin = skin;
							GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.1f);
							GUI.skin.label.alignment = TextAnchor.MiddleCenter;
							GUI.color = Color.white;
							GUI.Label(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), numTargets + " " + MCP.Text(2704));
							if (Time.time > demoTimer) {
								demoTimer = Time.time + 0.75f;
								currentDot = 0;
								demoFlag = true;
								++demoState;
							}						
							break;
						case 2:
							// The demo alternates every 0.75 s between showing and hiding a dot.
							// currentDot advances only at the end of a hidden phase.
							if (demoFlag) {
								if (currentDot < numTargets) {
									DrawTarget(targets[currentDot], targetRadiusRatio);
								}
							}
							if (Time.time > demoTimer) {
								demoTimer = Time.time + 0.75f;
								if (!demoFlag) {
									// The pre-increment lets the count reach numTargets + 1 before
									// the demo moves on, which adds one extra blank interval.
									if (++currentDot > numTargets) {
										currentDot = 0;
										demoState++;
										demoFlag = false;
									}
								}
								demoFlag = !demoFlag;
							}
							break;
						case 3:
							DrawFeedbackPairs(RESULT_SHOW_CLICK);
							if (demoCursorState == CursorState.Finished && currentDot < numTargets) {
								Vector2 demoCursorPosition = new Vector2(Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height));							
								StartCursorMovement(demoCursorPosition, new Vector2(visibleDisplayRect.x + targets[currentDot].x * visibleDisplayRect.width, 
									visibleDisplayRect.y + targets[currentDot].y * visibleDisplayRect.height), 1.5f);
								demoFlag = true;
							}
							if (demoFlag && demoCursorState == CursorState.Selecting) {
								demoFlag = false;
								// Get a pair of click/target positions
								Vector2 clickOffsetFromTarget = new Vector2(Random.Range(0.00f, 0.05f), Random.Range(0.00f, 0.05f));
								FeedbackPair f = new FeedbackPair(targets[currentDot] + clickOffsetFromTarget, targets[currentDot], clickTime, feedbackPairs.Count + 1);
								feedbackPairs.Add(f);
								if (++currentDot >= numTargets) {
									demoState++;
									demoTimer = Time.time + 3.0f;
								}
							}
							break;
						case 4:
							DrawFeedbackPairs(RESULT_SHOW_TARGET + RESULT_SHOW_CLICK);
							if (Time.time > demoTimer) {
								// After showing the targets together with the clicks, the demo
								// restarts from its first step.
								demoState = 0;
							}
							break;
					}
                    break;
                }

                // --- Prompt --- 
                // Prompts the user to find a certain amount of targets to make the game a little easier to follow
            case InternalState.Prompt:
                {
                    GUI.skin = skin;
                    GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.color = Color.white;
                    GUI.Label(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height), numTargets + " " + MCP.Text(2704));
                    break;
                }

                // --- Display --- 
                // Display each target in turn
            case InternalState.Display:
                {
                    GUI.skin = skin;
                    if (timeElapsed && currentDot < numTargets)
                    {
                        DrawTarget(targets[currentDot], targetRadiusRatio);
                    }
                    
                    break;
                }

                // --- Find ---
                // The user must click all targets as fast as possible
            case InternalState.Find:
                {
                    GUI.skin = skin;
                    if (debugEnabled)
                    {
                        // Show all targets that spawn during this round
                        foreach (Vector2 pos in targets)
                        {
                            GUI.color = Color.white;
                            DrawTarget(pos, targetRadiusRatio);
                        }
                    }
                    DrawFeedbackPairs(RESULT_SHOW_CLICK);

                    if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                    {
                        // clickTime is the time since the Go beep for the first click, and the
                        // time since the previous click after that.
                        clickTime = Time.time - timer;
                        totalTime += clickTime;
                        timer = Time.time;

                        // Get a pair of click/target positions
                        float xLength = 0.0f;
                        clickPos.x = (float)Input.mousePosition.x / (float)visibleDisplayRect.width;
                        // Input positions are measured from the bottom of the screen, while GUI
                        // coordinates start at the top, so y is flipped before it is normalised.
                        clickPos.y = ((float)visibleDisplayRect.height - (float)Input.mousePosition.y) / (float)visibleDisplayRect.height;

                        // The touch position replaces the mouse position only when two or more
                        // touches are down.
                        if (Input.touchCount > 1)
                        {
                            clickPos.x = (float)Input.GetTouch(0).position.x / (float)visibleDisplayRect.width;
                            clickPos.y = ((float)visibleDisplayRect.height - (float)Input.GetTouch(0).position.y) / (float)visibleDisplayRect.height;
                        }

                        cursorSelections.Add(new CursorSelect(new Vector2(clickPos.x * visibleDisplayRect.width, clickPos.y * visibleDisplayRect.height), Time.time, 1.0f));
                        int cut = -1;
                        
                        // The search starts from the display width in pixels while distances are
                        // normalised, so any target beats it. This means cut is set whenever at
                        // least one target remains.
                        float shortestDistance = visibleDisplayRect.width;
                        int count = 0;
                        foreach (Vector2 t in targets)
                        {
                            xLength = Vector2.Distance(clickPos, t);
                            
                            // With <=, a tie goes to the later target in the list.
                            if (xLength <= shortestDistance)
                            {
                                shortestDistance = xLength;
                                cut = count;
                            }
                            count += 1;
                        }
                        if (cut >= 0)
                        {
                            // Get a pair of click/target positions
                            FeedbackPair f = new FeedbackPair(targets[cut], clickPos, clickTime, feedbackPairs.Count + 1);
                            // The matched target is removed, so each target can be credited to
                            // only one click, and later clicks match only the targets left.
                            targets.RemoveAt(cut);

                            PlaySound(click, 1.0f);
                            // Setup data to send to Insight
                            if (f.distance < (targetRadiusRatio * 2))
                            {
                                f.correct = true;
                                correctClicks++;
                                correctRunTotal++;                          
                            }
                            else
                            {
                                f.correct = false;
                                incorrectClicks++;
                                correctRunTotal = 0;
                            }
                            feedbackPairs.Add(f);
                        }
                        // Every click uses up one click, whether or not it was judged correct, so
                        // a round always ends after numTargets clicks.
                        numClicksLeft--;
                    }
                    
                    if (numClicksLeft <= 0 || targets.Count == 0)
                    {
                        internalState = InternalState.Results;
                    }
                    break;
                }
                
                // Click to enter results of the final round
            case InternalState.Feedback:
                {
                    if (!getFeedback)
                    {
                        // When feedback is not requested, the participant is recorded as having
                        // understood the test.
                        feedbackPositive = true;
                        internalState = InternalState.SendData;
					}
					else
					{
						GUI.skin = skin;
						GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

						if (GUI.Button(new Rect(visibleDisplayRect.width * 0.1f,
							visibleDisplayRect.height * 0.4f,
							visibleDisplayRect.width * 0.2f,
							visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.SendData;							
						}
						
						if (GUI.Button(new Rect(visibleDisplayRect.width * 0.7f,
							visibleDisplayRect.height * 0.4f,
							visibleDisplayRect.width * 0.2f,
							visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.SendData;							
						}

					}

                    break;
                }

                // --- Results ---
                // Shows the results from the last round the user played
            case InternalState.Results:
                {
                    GUI.skin = skin;
                    DrawFeedbackPairs(RESULT_SHOW_TARGET);
                    DrawFeedbackPairs(RESULT_SHOW_CLICK);

                    GUI.color = Color.white;
                    if (GUI.Button(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.85f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.1f), MCP.Text(2705), "WhiteButton"))
                    {
                        // This round's results are saved before the trial index moves on. After
                        // the last difficulty, the participant is asked for feedback instead of
                        // starting another round.
                        WriteResults();
                        internalState = InternalState.Setup;
                        if (++currentTrial >= trials.Length)
                        {
                            internalState = InternalState.Feedback;
                        }
                    }
                    
                    break;
                }
                
                // Show the text that is to be sent to the server
            case InternalState.Summary:
                {
                    // In non-debug builds the summary is skipped entirely.
                    if (debugEnabled)
                    {
                        GUI.skin = skin;
                        DrawSummary();

                        if (GUI.Button(new Rect(visibleDisplayRect.width * 0.4f, visibleDisplayRect.height * 0.8f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.125f),
                                MCP.Text(2705), "LightBlueButton"))
                        {
                            internalState = InternalState.Finish;
                        }
                    }
                    else
                    {
                        internalState = InternalState.Finish;
                    }
                    break;
                }

			// Null
			case InternalState.Blank:
				{
					FillColor(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
					break;
				}

            // None
            default:
                {
                    break;
                }
            }
            }
        }
    }
