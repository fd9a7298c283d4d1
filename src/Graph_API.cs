/*
 * Draws an animated bar chart of thirteen scored rows and a panel of four animated dials with
 * Unity's immediate-mode GUI, plus an info popup that opens when a bar is clicked. A caller keeps
 * a GraphRect, calls SetSize and then InitGraph(int) once to load textures and sounds and lay out
 * the rows, then calls DrawGraph and AnimateDials on every OnGUI pass. Both methods advance timers
 * by Time.deltaTime, so they animate only while called each frame. DrawGraph runs a state machine
 * that alternates timed pauses with bar-growth stages and finally raises graphFinished, which
 * AnimateDials waits for before it sweeps its needles. The static Draw* helpers paint each row and
 * share the static textures, the normalizeData and pauseGraph flags, and the popup state that
 * DoPopUps draws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Graph_API : MonoBehaviour {
	/// <summary>
	/// Popup frame in screen pixels, set by InitGraph(int) to the middle 60% of the screen;
	/// DoPopUpBox copies it on every draw, so InitGraph(int) must have run before a popup can
	/// appear at a usable size.
	/// </summary>
	private static Rect defaultPopUpWindow;
	/// <summary>
	/// isPopUpVisible is raised while DoPopUpBox draws and lowered by its OK button. popUpLaunched
	/// is set by a bar click in DrawElement and gates both DoPopUps and further bar clicks, so only
	/// one popup can be open at a time.
	/// </summary>
	public static bool isPopUpVisible = false;
	private static bool popUpLaunched = false;
	
	/// <summary>
	/// Full-screen fade image and popup background, loaded by InitGraph(int); DoPopUpBox draws
	/// fadeBackground across the whole screen beneath the panel.
	/// </summary>
	private static Texture defaultPopUpTex;
	private static Texture fadeBackground;
	
	/// <summary>
	/// Title and description copied from the clicked row in DrawElement, then shown by DoPopUpBox
	/// until OK is pressed.
	/// </summary>
	private static string popUptitle;
	private static string popUpText;
	
	/// <summary>
	/// Centres about which AnimateDials rotates each needle, in the same coordinates as the dial
	/// panel drawing. AnimateDials recomputes all four on every call as the centre of each dial
	/// square, and because they are static they are shared by every GraphRect.
	/// </summary>
	public static Vector2 pivotPointTopLeft = new Vector2(0,0);
	public static Vector2 pivotPointTopRight = new Vector2(0,0);
	
	public static Vector2 pivotPointBotLeft = new Vector2(0,0);
	public static Vector2 pivotPointBotRight = new Vector2(0,0);
	
	/// <summary>
	/// Needle angles in degrees. AnimateDials sets all four back to 45, the rest position, at the
	/// start of each call, so within a frame each drawn angle comes from that frame's lerp of its
	/// timer.
	/// </summary>
	private static float rotAngleTopLeft = 0;
	private static float rotAngleTopRight = 0;
	private static float rotAngleBotLeft = 0;
	private static float rotAngleBotRight = 0;

	public bool extendTitle = false;
	
	/// <summary>
	/// When true the Draw* helpers keep their scale factor at 1, so bars are drawn at their raw
	/// fraction of the row width. When false each bar is multiplied by width / potential position,
	/// which makes the potential bar fill the full width and stretches the others by the same
	/// ratio.
	/// </summary>
	public static bool normalizeData = true;
	
	/// <summary>
	/// Bar and badge textures, static and shared, loaded by InitGraph(int). The badge behind the
	/// stage label is chosen from graphStart, graphBeyondPotential or graphProgress by the text in
	/// graphText.
	/// </summary>
	public static Texture graphStart;
	public static Texture graphProgress;
	public static Texture graphPotential;
	public static Texture graphLatestProgress;
	
	public static Texture graphBeyondPotential;
	public static Texture graphBackground;
	public static Texture graphStar;
	public static Texture graphExceededBar;
	
	/// <summary>
	/// Raised by DrawGraph while a stage badge is shown; while true the potential and progress bars
	/// are drawn at 25% alpha. At the end of a pause it also decides whether the looped count sound
	/// starts for the next stage.
	/// </summary>
	public static bool pauseGraph = false;
	
	/// <summary>
	/// Dial face and needle textures drawn by AnimateDials, loaded in InitGraph(int).
	/// </summary>
	public static Texture graphDial;
	public static Texture graphDialNeedle;
	
	/// <summary>
	/// Serializable so its public fields show in the Unity inspector. Each instance holds the
	/// animation state of one chart and its dial panel, and its per-row arrays are sized for the
	/// thirteen rows DrawGraph iterates.
	/// </summary>
	[System.Serializable]
		public class GraphRect {
		public string graphText = "Start Score";
		/// <summary>
		/// Per-row bar lengths in pixels returned by the Draw*Element helpers, index i matching
		/// data.ComponentList[i]. DrawGraph feeds them back into DrawScore and, for potentialWidth,
		/// into DrawPersonalBestElement as the target position.
		/// </summary>
		private float[] progressWidth = new float[13];
		private float[] potentialWidth = new float[13];
		private float[] personalBestWidth = new float[13];
		/// <summary>
		/// Pause doubles as the gap between stages: the flags drawTarget, drawProgress,
		/// drawPersonalBest and targetKey decide which stage follows it. ExceededTarget is the end
		/// of the progress chart and only raises graphFinished.
		/// </summary>
		public enum GraphStates {
			StartScores,
			TargetPoint,
			ProgressScores,
			ExceededTarget,
			Pause
		};
		/// <summary>
		/// Idle shows resting needles until graphFinished, Init runs a short charge sweep,
		/// StartDials sweeps the needles to their values, and Finish moves one needle to a fixed
		/// angle before raising dialsFinished.
		/// </summary>
		public enum DialStates {
			Idle,
			Init,
			StartDials,
			Finish,
		};
		
		/// <summary>
		/// Per-row random factors drawn once in InitGraph(int), in [0.75, 1.25] and [1.0, 1.15];
		/// they are passed into the element helpers as their rand arguments.
		/// </summary>
		private float[] randomOffset = new float[13];
		private float[] randomOffset2 = new float[13];
		
		public Vector2 scrollPos;
		public Rect visibleSize, scrollSize;
		public List<GraphElement> graphElements;
		public float listLength;
		
		/// <summary>
		/// Bar height and row-to-row step in pixels, fixed by InitGraph(int) from
		/// visibleSize.height.
		/// </summary>
		private float barHeight;
		private float barPadding;
		/// <summary>
		/// Growth progress in [0, 1] for each bar layer: barOffset for start bars, potentialOffset
		/// for targets, progressOffset and personalBestOffset for the later layers. Each is
		/// Mathf.Lerp(0, 1, timer) of its own timer, and DrawGraph multiplies visibleSize.width by
		/// it to get the animated width.
		/// </summary>
		private float barOffset = 0;
		private float potentialOffset = 0;
		
		private float timer = 0;
		private float startTime = 0;
		private float potTimer = 0;
		private float potStartTime = 0;

		/// <summary>
		/// Once set, each draw flag keeps its layer drawn on every later frame until InitGraph()
		/// clears it, and together they steer which stage follows the next Pause.
		/// </summary>
		public bool drawTarget = false, drawPopupBox = false, drawProgress = false, drawPB = false;
		
		private bool drawStar = false;

		private float progressOffset = 0;
		private float progTimer = 0;

		private float personalBestOffset = 0;
		private float pbTimer = 0;

		public bool drawGraph = false;
		
		/// <summary>
		/// startKey and targetKey record that the start and target stages of the first-insight
		/// chart are done; targetKey also suppresses the badge in the last pause and ends that
		/// chart.
		/// </summary>
		public bool progressKey = false, targetKey = false, pBKey = false, startKey = false;
		
		private float firstScoreOffset = 0;
		private float scoreTimer = 0;

		/// <summary>
		/// A chart begins in Pause, so a 6-second wait comes before the first bars grow.
		/// </summary>
		private GraphStates graphState = GraphStates.Pause;
		DialStates dialState = DialStates.Idle;

		
		/// <summary>
		/// Seconds spent in the current Pause stage; every transition into Pause resets it to 0.
		/// </summary>
		private float pauseTimer = 0;

		private bool drawPersonalBest = false;

		/// <summary>
		/// Completion flags read by the caller. graphFinished also lets AnimateDials leave Idle,
		/// and dialsFinished is raised when the needles reach their targets.
		/// </summary>
		public bool graphFinished = false;
		public bool dialsFinished = false;

		
		/// <summary>
		/// Lerp parameters for each needle, advanced at 0.4 per second in StartDials, so a full
		/// sweep takes 2.5 seconds.
		/// </summary>
		private float dialBotLeftTimer = 0;
		private float dialBotRightTimer = 0;
		
		private float dialTopLeftTimer = 0;
		private float dialTopRighttimer = 0;
		
		/// <summary>
		/// Set once the Init charge sweep has passed its peak, switching Init from rising to easing
		/// back.
		/// </summary>
		private bool dialCharged = false;
		
		/// <summary>
		/// Seconds spent in Finish; dialsFinished is raised once it passes 1.5.
		/// </summary>
		private float dialFinishedPause = 0;

		
		/// <summary>
		/// dialScoreOffset drives the count-up of the dial labels, advanced by dialTimer at 0.4 per
		/// second in StartDials.
		/// </summary>
		private float dialTimer = 0;
		private float dialScoreOffset = 0;
		
		/// <summary>
		/// Seconds waited in Idle after graphFinished; the dials start once it reaches 7.5.
		/// </summary>
		private float drawTotalsTimer = 0;
		
		/// <summary>
		/// Seconds since the side gizmo was hidden; needle rotation resumes after 2.5, and
		/// drawDialNeedles false draws needles unrotated.
		/// </summary>
		private float GizmoTimer = 0;
		bool drawDialNeedles = true;
		/// <summary>
		/// Set when the side gizmo has just closed, so the needles sweep again once GizmoTimer runs
		/// out.
		/// </summary>
		private bool restartDials = false;
		
		/// <summary>
		/// count loops during bar growth and rise plays once per dial sweep. pop is static because
		/// the static DrawElement plays it.
		/// </summary>
		AudioClip count, rise;
		public static AudioClip pop, click;
		
		/// <summary>
		/// Must be called before InitGraph(int), which derives the row height and spacing from
		/// visibleSize.height.
		/// </summary>
		public void SetSize(Rect size){
			visibleSize = size;
		}

		// Stop sound effects if playing
		public void StopGraphSounds ()
		{
			// Does nothing when no sound manager exists. count is started looped, so it needs
			// StopLoopedSound, while rise is stopped with StopSound.
			if(MenuScreen.sndManager) {
				if( MenuScreen.sndManager.IsSoundPlaying( count ) ) {
					MenuScreen.sndManager.StopLoopedSound(count);
				}
				MenuScreen.sndManager.StopSound (rise);
			}
		}

	    /// <summary>
	    /// Loads the shared textures and sounds, lays out the rows for totElements and resets the
	    /// stage and dial counters. It does not reset bar offsets, stage flags or timers, so
	    /// replaying a chart on the same instance also needs InitGraph().
	    /// </summary>
	    public void InitGraph (int totElements)
	    {
            count = Resources.Load("Audio/Count") as AudioClip;
            rise = Resources.Load("Audio/Rise") as AudioClip;
            pop = Resources.Load("Audio/ZingUpGUISounds_Default/Default_Popup") as AudioClip;

	        graphStart = Resources.Load("Graphs/insightchart_start") as Texture;
	            graphProgress = Resources.Load("Graphs/insightchart_prog") as Texture;
	                graphPotential = Resources.Load("Graphs/insightchart_beyondpot") as Texture;
	                    graphLatestProgress = Resources.Load("Graphs/insightchart_latestprog") as Texture;
	                        graphBeyondPotential = Resources.Load("Graphs/insightchart_target") as Texture;
	                            graphBackground = Resources.Load("Graphs/insightchart_bg") as Texture;
	                                graphStar = Resources.Load("Graphs/insightchart_stars") as Texture;
	                                    graphExceededBar = Resources.Load("Graphs/insightchart_exceeded") as Texture;

	        graphDial = Resources.Load("Graphs/Dials/dial") as Texture;
	            graphDialNeedle = Resources.Load("Graphs/Dials/dial_needle") as Texture;

	        // Local row height leaving half a row spare: for a 600 px height and 13 rows, 600 /
	        // 14.5 ≈ 41.4 px. The field of the same name is assigned from it below.
	        float barHeight = visibleSize.height / ((float) totElements + 1.5f);

            //Load assets
            defaultPopUpTex = Resources.Load("GUI/app_popup_bg") as Texture;
            fadeBackground = Resources.Load("menu_bg") as Texture;

            // The bar gets 90% of the local row height, leaving a gap between bars. barPadding
            // spaces row origins by height / totElements × 0.9, so for 600 px and 13 rows the bar
            // is about 37.2 px, the step about 41.5 px, and row 12 starts near 540 px.
            this.barHeight = barHeight * 0.9f;
            barPadding = visibleSize.height / (float)totElements * 0.9f;

            // scrollSize takes the unscaled local row height, not the 90% bar height stored above.
            scrollSize = new Rect(visibleSize.x, visibleSize.y, visibleSize.width * 0.9f, barHeight);
            // A popup 60% of the screen wide and tall with 20% margins: on 1000 × 800 it spans x
            // 200–800 and y 160–640.
            defaultPopUpWindow = new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);

            // Thirteen entries to match the fixed row count used by DrawGraph.
            for (int i = 0; i < 13; i++)
            {
                randomOffset[i] = Random.Range(0.75f, 1.25f);
                randomOffset2[i] = Random.Range(1.0f, 1.15f);
            }

	        rotAngleTopLeft = 0;
            rotAngleTopRight = 0;
            rotAngleBotLeft = 0;
            rotAngleBotRight = 0;

            // Starts in Pause so DrawGraph waits its full 6 seconds before the start bars grow.
            graphState = GraphStates.Pause;
            graphText = "START SCORES";

            pauseTimer = 0;

            dialTimer = 0;
            dialScoreOffset = 0;

            graphFinished = false;
            dialsFinished = false;
        }
        
        /// <summary>
        /// Resets every stage flag, offset and timer so the same GraphRect can replay both
        /// animations. It reloads nothing and keeps the layout and random factors from
        /// InitGraph(int), so InitGraph(int) must still run first on a new instance.
        /// </summary>
        public void InitGraph()
        {
            graphFinished = false;
            dialsFinished = false;
            
            drawTotalsTimer = 0;

            graphState = GraphStates.Pause;
            pauseTimer = 0;
            timer = 0;
            scoreTimer = 0;
            pbTimer = 0;
            potTimer = 0;
            progTimer = 0;
            barOffset = 0;
            drawPB = false;
            drawPersonalBest = false;
            drawTarget = false;
            drawGraph = false;
            drawProgress = false;
            drawStar = false;
            pBKey = false;
            progressKey = false;
            startKey = false;
            targetKey = false;
            firstScoreOffset = 0;
            personalBestOffset = 0;
            potentialOffset = 0;
            progressOffset = 0;

            rotAngleBotLeft = 0;
            rotAngleBotRight = 0;
            rotAngleTopLeft = 0;
            rotAngleTopRight = 0;

            dialTimer = 0;
            dialScoreOffset = 0;

            dialState = DialStates.Idle;

            dialBotLeftTimer = 0;
            dialBotRightTimer = 0;
            
            dialTopLeftTimer = 0;
            dialTopRighttimer = 0;
            
            dialCharged = false;
            
            dialFinishedPause = 0;

            graphText = "START SCORES";
        }

        /// <summary>
        /// Draws message in a box styled RedButton and hands the same string back.
        /// </summary>
        public string DrawPopUp(string message, Rect size)
	    {
	        GUI.Box(size, message, "RedButton");

            return message;
        }

        /// <summary>
        /// Advances the chart by one frame, then draws all thirteen rows, so data.ComponentList,
        /// and firstInsight.ComponentList in the first branch, need at least 13 entries. When
        /// Insight_Number is "0" it shows start scores then targets; otherwise it shows start,
        /// target, progress and personal-best layers in turn.
        /// </summary>
        public void DrawGraph(InsightFeedback_Screen.CurrentInsightData data, InsightFeedback_Screen.CurrentInsightData firstInsight, bool start, bool pause)
		{
            // Rows are placed at barPadding × (i + 1), so the first row sits one step below the
            // top.
            float curHeight = barPadding;

            //Initial graph
            if (data.Insight_Number == "0")
            {
                // Raised on every call; the end of a growth stage lowers it for the rest of that
                // frame.
                drawGraph = true;

                switch (graphState)
                {
                    //Draw Start Scores first
                    case GraphStates.StartScores:
                        // Timers grow by 0.35 per second, so the Lerp reaches 1 after about 2.86
                        // s; barOffset and firstScoreOffset move together, so the score labels
                        // count up in step with the bars.
                        if (barOffset < 1)
                        {
                            timer += 0.35f * Time.deltaTime;
                            scoreTimer += 0.35f * Time.deltaTime;
                            barOffset = Mathf.Lerp(0, 1, timer);
                            firstScoreOffset = Mathf.Lerp (0, 1, scoreTimer);
                        }
                        else
                        {
                            // Start bars are done: target bars are enabled, the badge text becomes
                            // TARGETS, and a pause shows that badge before the targets grow.
                            drawTarget = true;
                            drawGraph = false;
                            graphText = "TARGETS";
                            barOffset = 1;
                            startKey = true;

                            graphState = GraphStates.Pause;
                            pauseTimer = 0;
                        }
                        break;

                    //Draw Potential
                    case GraphStates.TargetPoint:
                        // Target bars grow at the same 0.35 per second rate as the start bars.
                        if (potentialOffset < 1)
                        {
                            potTimer += 0.35f * Time.deltaTime;
                            potentialOffset = Mathf.Lerp(0, 1, potTimer);
                        }
                        else
                        {
                            // targetKey marks the last stage, so the next pause ends the chart
                            // instead of starting another stage.
                            drawGraph = false;
                            potentialOffset = 1;
                            targetKey = true;

                            graphState = GraphStates.Pause;
                        }
                        break;

                    // Pause timeline: 0–4 s waits with no badge, 4–6 s shows the badge for the
                    // coming stage and dims the bars, then after 6 s it starts the next stage or
                    // finishes the chart.
                    case GraphStates.Pause:
                        // Stops count on entering Pause, ending the loop that started at the
                        // previous pause and ran through the growth stage.
                        if (MenuScreen.sndManager) {
                            if( MenuScreen.sndManager.IsSoundPlaying( count ) ) {
                                MenuScreen.sndManager.StopLoopedSound(count);
                            }
                        }
                        if (pauseTimer < 4f)
                        {
                            pauseTimer += Time.deltaTime;

                            pauseGraph = false;
                            drawPopupBox = false;
                        }
                        else if(pauseTimer < 6f){
                            pauseTimer += Time.deltaTime;

                            Matrix4x4 matrixBackup = GUI.matrix;
                            GUI.matrix = Matrix4x4.identity;
                        
                            //PopUp shows the meaning of the score to come.
                            if(!targetKey){
                                drawPopupBox = true;
                            }
                            GUI.matrix = matrixBackup;

                            if (!targetKey)
                            {
                                pauseGraph = true;
                            }
                        }
                        else
                        {
                            // Hides the badge before the state changes.
                            drawPopupBox = false;

                            if (MenuScreen.sndManager) {
                                // pauseGraph is true only when a badge was shown, so count starts
                                // looping into the next growth stage and is stopped when the state
                                // returns to Pause.
                                if (pauseGraph) {
                                    if (!MenuScreen.sndManager.IsSoundPlaying (count)) {
                                        MenuScreen.sndManager.PlaySoundLooped (count);
                                    }
                                } else if (MenuScreen.sndManager.IsSoundPlaying (count)) {
                                    MenuScreen.sndManager.StopLoopedSound (count);
                                }
                            }

							// The state stays Pause with pauseTimer past 6, so this branch runs
							// again on every later frame and keeps graphFinished set.
							if(targetKey){
                                graphFinished = true;
                                if (MenuScreen.sndManager) {
                                    if (MenuScreen.sndManager.IsSoundPlaying (count)) {
                                        MenuScreen.sndManager.StopLoopedSound (count);
                                    }
                                }
							}else if(drawTarget){
                                graphState = GraphStates.TargetPoint;
                                pauseTimer = 0;
                            }
                            else
                            {
                                graphState = GraphStates.StartScores;
                                pauseTimer = 0;
                            }

                            // Returns the bars to full alpha for the next stage.
                            pauseGraph = false;
                        }

                        break;
                }

                // Rows are drawn after the state update, so they use this frame's offsets. Layers
                // are painted in call order, so the start bar lies over the potential bar and the
                // score labels lie over both.
                for (int i = 0; i < 13; i++)
                {
                    if(drawTarget)
                    {
                        // In the first chart both the potential and the start bar come from the
                        // same ComponentScore.
                        potentialWidth[i] = DrawPotentialElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].ComponentScore,
                            curHeight, visibleSize.width * potentialOffset, barHeight, data.ComponentList[i].InitialFeedback,
                            this.randomOffset2[i]);
                    }	
					DrawElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].ComponentScore,
                        curHeight, visibleSize.width * barOffset, barHeight, data.ComponentList[i].InitialFeedback);
					// The row title and the counting number come from firstInsight, scaled by
					// firstScoreOffset, while the bar itself comes from data.
					DrawScore((float)firstInsight.ComponentList[i].ComponentScore * firstScoreOffset, curHeight, visibleSize.width * firstScoreOffset, barHeight,
					          progressWidth[i], personalBestWidth[i], firstInsight.ComponentList[i].ComponentNames,
					          (float)data.ComponentList[i].ComponentScore * progressOffset, visibleSize.width * progressOffset, visibleSize.width * barOffset,
					          potentialOffset, barOffset);

                    curHeight += barPadding;
                }
				// Badge at 10% × 28.5% of the screen, sized 25% × 10%. The label below is centred
				// on 22.5% of the width, which is the badge centre (0.1 + 0.25 / 2).
				if(drawPopupBox){
					GUI.color = new Color(1,1,1,0.75f);
					GUI.color = Color.white;
					// Picks the badge texture by comparing graphText; PERSONAL BEST is only set in
					// the progress branch, and any other text falls back to graphStart.
					if(graphText == "START SCORES")
					{
						GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphStart);
                    }
                    else if(graphText == "TARGETS")
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphBeyondPotential);
                    }
                    else if(graphText == "PERSONAL BEST")
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphProgress);
                    }
                    else
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphStart);
                    }
					
					// TARGETS text is tinted dark blue; the colour goes back to white after the
					// label.
					if(graphText == "TARGETS"){
						GUI.color = new Color(0.0784f, 0.2784f, 0.4f);
					}

					// Centres the label by subtracting half its measured width: for a 200 px wide
					// text on a 1000 px screen, x = 225 − 100 = 125.
					GUI.Label(new Rect(Screen.width * 0.225f - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(graphText)).x * 0.5f, Screen.height * 0.31f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(graphText)).x, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(graphText)).y), graphText, "MainLabelLeftWhite");
					GUI.color = Color.white;
				}
			}
            //Progress graph
            else
            {
                // Progress chart: the start and target layers come from FirstInsightScore and the
                // later layers from ComponentScore.
                drawGraph = true;

                switch (graphState)
                {
                    //Draw Start Scores first
                    case GraphStates.StartScores:
                        // Same 0.35 per second growth as the first chart, but without a separate
                        // score offset; the labels follow barOffset.
                        if (barOffset < 1)
                        {
                            timer += 0.35f * Time.deltaTime;
                            barOffset = Mathf.Lerp(0, 1, timer);
                        }
                        else
                        {
                            // Unlike the first chart, drawTarget is raised here and no startKey is
                            // set.
                            drawGraph = false;
                            graphText = "TARGETS";
                            barOffset = 1;

                            graphState = GraphStates.Pause;
                            drawTarget = true;
                            pauseTimer = 0;
                        }
                        break;

                    //Draw Potential
                    case GraphStates.TargetPoint:
                        if (potentialOffset < 1)
                        {
                            potTimer += 0.35f * Time.deltaTime;
                            potentialOffset = Mathf.Lerp(0, 1, potTimer);
                        }
                        else
                        {
                            // Target bars are done: the badge switches to PERSONAL BEST and the
                            // progress layer is enabled for the stage after the pause.
                            potentialOffset = 1;
                            graphText = "PERSONAL BEST";

                            drawProgress = true;

                            graphState = GraphStates.Pause;
                            pauseTimer = 0;
                        }
                        break;

                    //Then draw Actual Scores
                    //Gap is between Potential and Actual Progress Scores
                    case GraphStates.ProgressScores:
                        // Progress bars grow first; once full, the personal-best markers follow
                        // within the same state at 1 per second, about one second. pauseTimer is
                        // held at 0 throughout, so the next Pause starts fresh.
                        if (progressOffset < 1)
                        {
                            progTimer += 0.35f * Time.deltaTime;
                            progressOffset = Mathf.Lerp(0, 1, progTimer);
                        }
                        else
                        {
                            progressOffset = 1;
                            drawPB = true;
                            pauseTimer = 0;
                                                        
                            if (personalBestOffset < 1)
                            {
                                pbTimer += 1f * Time.deltaTime;
                                personalBestOffset = Mathf.Lerp(0, 1, pbTimer);
                            }
                            else
                            {
                                // drawPersonalBest suppresses the badge and dimming in the next
                                // pause and routes it to ExceededTarget; drawStar lets the star
                                // appear.
                                drawPersonalBest = true;
                                personalBestOffset = 1;
                                drawStar = true;
                                graphState = GraphStates.Pause;
                            }
                        }
                        break;

                    // End of the progress chart; graphFinished is set on every frame spent here.
                    case GraphStates.ExceededTarget:
                        graphFinished = true;
                        break;

                    // Same timeline as the first chart, with an extra window from 6.0 to 6.05 s
                    // that raises pauseGraph and hides the badge just before the transition.
                    case GraphStates.Pause:
                        if (MenuScreen.sndManager) {
                            if( MenuScreen.sndManager.IsSoundPlaying( count ) ) {
                                MenuScreen.sndManager.StopLoopedSound(count);
                            }
                        }
                        if (pauseTimer < 4f) {
                            pauseTimer += Time.deltaTime;
                            
                            pauseGraph = false;
                            drawPopupBox = false;
                        }
                        else if(pauseTimer < 6f){
                            pauseTimer += Time.deltaTime;

                            Matrix4x4 matrixBackup = GUI.matrix;
                            GUI.matrix = Matrix4x4.identity;
                            
                            //PopUp shows the meaning of the score to come.
                            //Don't draw popup box if in personalBest stage
                            if(!drawPersonalBest){
                                drawPopupBox = true;
                            }
                            GUI.matrix = matrixBackup;
                        }
                        else if(pauseTimer < 6.05f){
                            pauseTimer += Time.deltaTime;
                            
                            if(!drawPersonalBest)
                            {
                                pauseGraph = true;
                            }

                            drawPopupBox = false;
                        }
                        else
                        {
                            if (MenuScreen.sndManager) {
                                if (pauseGraph) {
                                    if (!MenuScreen.sndManager.IsSoundPlaying (count)) {
                                        MenuScreen.sndManager.PlaySoundLooped (count);
                                    }
                                } else if (MenuScreen.sndManager.IsSoundPlaying (count)) {
                                    MenuScreen.sndManager.StopLoopedSound (count);
                                }
                            }

                            //Change states as required
                            if (drawPersonalBest)
                            {
                                graphState = GraphStates.ExceededTarget;
                                pauseTimer = 0;
                            }
                            else if (drawProgress)
                            {
                                graphState = GraphStates.ProgressScores;
                                pauseTimer = 0;
                            }
                            else if (drawTarget)
                            {
                                graphState = GraphStates.TargetPoint;
                                pauseTimer = 0;
                            }
                            else
                            {
                                graphState = GraphStates.StartScores;
                                pauseTimer = 0;
                            }

                            pauseGraph = false;
                        }
                        break;
                }

                //Draw graph elements with current state offset
                for (int i = 0; i < 13; i++)
                {
                    // Layers are painted potential, progress, personal-best markers, start bar,
                    // then labels, so later calls cover earlier ones.
                    if (drawTarget)
                    {
                        potentialWidth[i] = DrawPotentialElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].FirstInsightScore, curHeight, visibleSize.width * potentialOffset, barHeight, data.ComponentList[i].InitialFeedback, this.randomOffset2[i]);
                    }
                    if(drawProgress){
                        progressWidth[i] = DrawProgressElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].ComponentScore, curHeight, visibleSize.width * progressOffset, barHeight, data.ComponentList[i].InitialFeedback, this.randomOffset[i], (float)data.ComponentList[i].FirstInsightScore);
					}
					if (drawPB) {
						// Receives this frame's potentialWidth[i] as the target position; the
						// returned gap can be negative when the score is below its potential.
						personalBestWidth[i] = DrawPersonalBestElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].ComponentScore, curHeight, visibleSize.width * personalBestOffset, barHeight, data.ComponentList[i].InitialFeedback, this.randomOffset2[i], this.randomOffset[i], potentialWidth[i], drawStar, (float)data.ComponentList[i].FirstInsightScore);
					}
                    DrawElement(data.ComponentList[i].ComponentNames, (float)data.ComponentList[i].FirstInsightScore, curHeight, visibleSize.width * barOffset, barHeight, data.ComponentList[i].InitialFeedback);
                    // The number counts with barOffset while normalVal follows personalBestOffset.
                    DrawScore((float)data.ComponentList[i].FirstInsightScore * barOffset, curHeight, visibleSize.width * barOffset, barHeight,
                              progressWidth[i], personalBestWidth[i], data.ComponentList[i].ComponentNames,
                              (float)data.ComponentList[i].ComponentScore * personalBestOffset, visibleSize.width * progressOffset, visibleSize.width * barOffset,
                              potentialOffset, barOffset);

                    curHeight += barPadding;
                }

                // Same badge layout as the first chart, but the label is measured and drawn with
                // the default label style.
                if(drawPopupBox){
                    GUI.color = new Color(1,1,1,0.75f);
                    GUI.color = Color.white;
                    if(graphText == "START SCORES")
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphStart);
                    }
                    else if(graphText == "TARGETS")
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphBeyondPotential);
                    }
                    else if(graphText == "PERSONAL BEST")
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphProgress);
                    }
                    else
                    {
                        GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.285f, Screen.width * 0.25f, Screen.height * 0.1f), graphStart);
                    }
                    
                    if(graphText == "TARGETS"){
                        GUI.color = new Color(0.0784f, 0.2784f, 0.4f);
                    }
                    GUI.Label(new Rect(Screen.width * 0.225f - GUI.skin.label.CalcSize(new GUIContent(graphText)).x * 0.5f, Screen.height * 0.31f, GUI.skin.label.CalcSize(new GUIContent(graphText)).x, GUI.skin.label.CalcSize(new GUIContent(graphText)).y), graphText);
                    
                    GUI.color = Color.white;
                }
            }
		}

		/// <summary>
		/// Draws the four dials and their needles inside the dial panel and steps the dial state
		/// machine once. Only the width and height of dialPanelRect are used, so positions are
		/// relative to the current GUI origin; rightDialPanelRect and screenSize matter only in
		/// Finish.
		/// </summary>
		public void AnimateDials (Rect rightDialPanelRect, Rect screenSize, Rect dialPanelRect, float reactionSpeed, float reactionSpeedMax, float reactionSpeedMin, float balance, float balanceMin, float balanceMax, float APS, float APSMin, float APSMax, float VPS, float VPSMin, float VPSMax)
		{
			// Each rotated needle is followed by restoring this matrix so its rotation does not
			// carry into the next draw.
			Matrix4x4 matrixBackup = GUI.matrix;
			GUI.color = Color.white;
			
			// The labels temporarily change the default label font size; this value is put back
			// after each label group.
			int backupFontSize = GUI.skin.label.fontSize;

			//Top Left Gizmo angle - 315 = clockwise rotation by 315 - 45 = counter-clockwise rotation by 45
			float maxRotAngle = 315;
            // Maps reaction speed to a 0–100 position, inverted so a larger value turns the needle
            // less. For reactionSpeed 0.5 in [0, 1]: angle 100 − 50 = 50, rotation 315 / 100 × 50
            // = 157.5. A max equal to the min divides by zero.
            float topLeftAngle = 100 - (reactionSpeed - reactionSpeedMin) / (reactionSpeedMax - reactionSpeedMin) * 100;
            float topLeftRot = maxRotAngle / 100 * topLeftAngle;
			float prevTopLeftRot = 0;
			
			//Top Right Gizmo angle - 315 = clockwise rotation by 315 - 45 = counter-clockwise rotation by 45
			float topRightAngle = (balance - balanceMin) / (balanceMax - balanceMin) * 100;
			float topRightRot = maxRotAngle / 100 * topRightAngle;
			float prevTopRightRot = 0;
			
			//Bottom Left Gizmo angle - 315 = clockwise rotation by 315 - 45 = counter-clockwise rotation by 45
            float botLeftAngle = 100 - (APS - APSMin) / (APSMax - APSMin) * 100;
            float botLeftRot = maxRotAngle / 100 * botLeftAngle;
			float prevBotLeftRot = 0;
			
			//Bottom Right Gizmo angle - 315 = clockwise rotation by 315 - 45 = counter-clockwise rotation by 45
            float botRightAngle = 100 - (VPS - VPSMin) / (VPSMax - VPSMin) * 100;
            float botRightRot = maxRotAngle / 100 * botRightAngle;
			float prevBotRightRot = 0;
			
			// Shifts every needle by 22.5° before clamping: 0% gives 22.5, raised to 45; 100%
			// gives 337.5, cut to 315; the 157.5 example becomes 180.
			topLeftRot += 22.5f;
			topRightRot += 22.5f;
			botLeftRot += 22.5f;
			botRightRot += 22.5f;



			// Clamping to [45, 315] keeps needles on a 270° sweep of the dial face.
			topLeftRot = topLeftRot >= 315 ? 315 : topLeftRot;
			topRightRot = topRightRot >= 315 ? 315 : topRightRot;
			botLeftRot = botLeftRot >= 315 ? 315 : botLeftRot;
			botRightRot = botRightRot >= 315 ? 315 : botRightRot;

			
			topLeftRot = topLeftRot <= 45 ? 45 : topLeftRot;
			topRightRot = topRightRot <= 45 ? 45 : topRightRot;
			botLeftRot = botLeftRot <= 45 ? 45 : botLeftRot;
			botRightRot = botRightRot <= 45 ? 45 : botRightRot;
			// Back to rest every call, so the angles drawn below come only from this frame's lerp.
			rotAngleBotLeft = 45;
			rotAngleBotRight = 45;
			rotAngleTopLeft = 45;
			rotAngleTopRight = 45;

			// While the side gizmo shows, needles are drawn unrotated and GizmoTimer restarts so
			// rotation waits again after it closes.
			if(MenuScreen.isSideGizmoVisible)
			{
				this.drawDialNeedles = false;
				GizmoTimer = 0;
				// Pivot is the dial square's corner plus half its 0.325-wide side: for a 400 px
				// panel the top-left dial spans 40–170 px, so its pivot x is 40 + 65 = 105.
				pivotPointTopLeft.x =  dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointTopLeft.y =  dialPanelRect.height * 0.05f + (dialPanelRect.width * 0.325f / 2f);
						
				pivotPointTopRight.x =  dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointTopRight.y =  dialPanelRect.height * 0.05f + (dialPanelRect.width * 0.325f / 2f);
						
				pivotPointBotLeft.x =  dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointBotLeft.y =  dialPanelRect.height * 0.5f + (dialPanelRect.width * 0.325f / 2f);
				
				pivotPointBotRight.x =  dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointBotRight.y =  dialPanelRect.height * 0.5f + (dialPanelRect.width * 0.325f / 2f);
			}
			else
			{
				// Waits 2.5 s after the gizmo closes before rotating needles again.
				if(GizmoTimer < 2.5f)
				{
					GizmoTimer += Time.deltaTime;
				}
				else
				{
					this.drawDialNeedles = true;
					// Restarts the sweep from rest with a fresh rise sound; the StartDials case
					// clears restartDials on the same pass, so this fires once per gizmo close.
					if(this.restartDials){
						rotAngleBotLeft = 45;
						rotAngleBotRight = 45;
						rotAngleTopLeft = 45;
						rotAngleTopRight = 45;
						dialState = DialStates.StartDials;
						if(MenuScreen.sndManager != null)
						{
							MenuScreen.sndManager.StopSound(this.rise);
							MenuScreen.sndManager.PlaySound(this.rise, false);
						}
					}
				}
				
				pivotPointTopLeft.x =  dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointTopLeft.y =  dialPanelRect.height * 0.05f + (dialPanelRect.width * 0.325f / 2f);
				
				pivotPointTopRight.x =  dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointTopRight.y =  dialPanelRect.height * 0.05f + (dialPanelRect.width * 0.325f / 2f);
				
				pivotPointBotLeft.x =  dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointBotLeft.y =  dialPanelRect.height * 0.5f + (dialPanelRect.width * 0.325f / 2f);
				
				pivotPointBotRight.x =  dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.325f / 2f);
				pivotPointBotRight.y =  dialPanelRect.height * 0.5f + (dialPanelRect.width * 0.325f / 2f);
			}
			
			// Detects the frame the side gizmo closes by comparing with its previous visibility.
			if(!MenuScreen.isSideGizmoVisible && MenuScreen.prevIsSideGizmoVisible)
			{
				this.restartDials = true; 
			}
			
			switch(dialState)
			{
			// Idle draws the dials with unrotated needles. The label values are the prev* locals,
			// which are 0 on every call here, so the labels read 0ms and 0%.
			case DialStates.Idle:
				if(MenuScreen.sndManager != null && MenuScreen.sndManager.IsSoundPlaying(this.rise))
				{
					MenuScreen.sndManager.StopSound(this.rise);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				
				// Labels use this tint and 1.5% of the screen width as font size. Each x is an
				// anchor minus the measured text width, so text is right-aligned to the anchor,
				// and the height is measured from a fixed sample so it stays steady as digits
				// change.
				GUI.color = new Color(0.042f, 0.796f, 0.878f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevTopLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.21f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000%")).y),prevTopRightRot.ToString("F0") + "%","SmallLabelLeftWhite");
				
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotRightRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				
				GUI.color = Color.white;
				GUI.skin.label.fontSize = backupFontSize;

				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				
				// After the chart finishes, waits 7.5 s before starting the needle sweep with the
				// rise sound.
				if(graphFinished){
					if(drawTotalsTimer >= 7.5f){
						dialCharged = false;
						dialTimer = 0;
						dialState = DialStates.StartDials;
						if(MenuScreen.sndManager != null)
						{
							MenuScreen.sndManager.StopSound(this.rise);
		                    MenuScreen.sndManager.PlaySound(this.rise, false);
						}
					}
					else{
						drawTotalsTimer += Time.deltaTime;
					}
				}
				break;
				
			// Charge sweep: the needles swing out from 0 and ease back to rest before StartDials.
			case DialStates.Init:
				restartDials = false;
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);

				// Lerps 0 to 53 at 0.7 per second while not yet charged. Labels show a frame-time
				// value: at deltaTime 0.016 the expression is 0.016 × 3 × 8 / 6 × 1000 = 64, so
				// 64ms, and 6% on the top right.
				if(rotAngleBotLeft <= 52 && !dialCharged){
					dialBotLeftTimer += 0.7f * Time.deltaTime;
					rotAngleBotLeft = Mathf.Lerp(0,53,dialBotLeftTimer);
					prevTopLeftRot = (Time.deltaTime * 3f * 8/6 * 1000);
					prevTopRightRot = (Time.deltaTime * 3f * 8/6 * 100);
					prevBotRightRot = (Time.deltaTime * 3f * 8/6 * 1000);
					prevBotLeftRot = (Time.deltaTime * 3f * 8/6 * 1000);
				}else{
					dialCharged = true;
					prevTopLeftRot = 0;
					prevTopRightRot = 0;
					prevBotRightRot = 0;
					prevBotLeftRot = 0;
				}
				// Once charged, eases back 5° per second toward the 45° rest.
				if(rotAngleBotLeft >= 45 && dialCharged){
					rotAngleBotLeft -= 5 * Time.deltaTime;
				}

				GUI.color = new Color(0.042f, 0.796f, 0.878f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevTopLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.21f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000%")).y),prevTopRightRot.ToString("F0") + "%","SmallLabelLeftWhite");
				
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotRightRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				
				GUI.color = Color.white;
				GUI.skin.label.fontSize = backupFontSize;

				// All four needles in this state turn by the same rotAngleBotLeft angle.
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointTopLeft);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointTopRight);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotLeft);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotRight);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;

				

				// Back at rest after charging: timers and angles reset, and the real sweep begins
				// with the rise sound.
				if(rotAngleBotLeft <= 45 && dialCharged){
					dialBotLeftTimer = 0;
					dialTimer = 0;
					rotAngleBotLeft = 45;
					rotAngleBotRight = 45;
					rotAngleTopLeft = 45;
					rotAngleTopRight = 45;
					dialState = DialStates.StartDials;
					if(MenuScreen.sndManager != null)
					{
						MenuScreen.sndManager.StopSound(this.rise);
	                    MenuScreen.sndManager.PlaySound(this.rise, false);
					}
				}
				break;
				
			// Real sweep: label values count up over 2.5 s while each needle lerps from 45 to its
			// own target.
			case DialStates.StartDials:
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * 0.05f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .1f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);
				GUI.DrawTexture(new Rect(dialPanelRect.width * .55f,dialPanelRect.height * .5f,dialPanelRect.width * 0.325f,dialPanelRect.width * 0.325f),graphDial);

				restartDials = false;
				// Counts the labels up: reactionSpeed 0.35 at offset 0.5 shows 0.35 × 0.5 × 1000 =
				// 175ms; the top right shows topRightAngle × offset as a percentage.
				if(dialScoreOffset < 1)
				{
					dialTimer += 0.4f * Time.deltaTime;
					dialScoreOffset = Mathf.Lerp(0, 1, dialTimer);
					prevTopLeftRot = reactionSpeed * dialScoreOffset * 1000;
					prevTopRightRot = topRightAngle * dialScoreOffset;
					prevBotRightRot = (VPS * dialScoreOffset * 1000);
					prevBotLeftRot = (APS * dialScoreOffset * 1000);
				}
				else
				{
					dialScoreOffset = 1;
				}
				// The angle was reset to 45 at the top, and every target is at least 45, so this
				// holds each frame and the timer keeps running; Mathf.Lerp clamps t at 1, so the
				// angle settles exactly on its target.
				if(rotAngleTopLeft <= topLeftRot){
					dialTopLeftTimer += 0.4f * Time.deltaTime;
					rotAngleTopLeft = Mathf.Lerp(45,topLeftRot,dialTopLeftTimer);
				}
				
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleTopLeft, pivotPointTopLeft);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(rotAngleTopRight <= topRightRot){
					dialTopRighttimer += 0.4f * Time.deltaTime;
					rotAngleTopRight = Mathf.Lerp(45,topRightRot,dialTopRighttimer);
				}
				
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleTopRight, pivotPointTopRight);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.05f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(rotAngleBotLeft <= botLeftRot){
					dialBotLeftTimer += 0.4f * Time.deltaTime;
					rotAngleBotLeft = Mathf.Lerp(45,botLeftRot,dialBotLeftTimer);
				}
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotLeft);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.1f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(rotAngleBotRight <= botRightRot){
					dialBotRightTimer += 0.4f * Time.deltaTime;
					rotAngleBotRight = Mathf.Lerp(45,botRightRot,dialBotRightTimer);
				}
				if(drawDialNeedles){
					GUIUtility.RotateAroundPivot(rotAngleBotRight, pivotPointBotRight);
				}
				GUI.DrawTexture(new Rect(dialPanelRect.width * 0.55f + (dialPanelRect.width * 0.085f / 2f),dialPanelRect.height * 0.5f + dialPanelRect.width * 0.105f,dialPanelRect.width * 0.24f,dialPanelRect.width * 0.205f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				// All four timers advance at the same rate from zero, so the needles land
				// together; the labels then take their final values and dialsFinished is raised.
				if(rotAngleBotRight >= botRightRot && rotAngleBotLeft >= botLeftRot && rotAngleTopLeft >= topLeftRot && rotAngleTopRight >= topRightRot)
				{
					prevTopLeftRot = reactionSpeed * 1000;
					prevTopRightRot = topRightAngle;
					prevBotRightRot = (VPS * 1000);
					prevBotLeftRot = (APS * 1000);
					dialsFinished = true;
					if(MenuScreen.sndManager != null)
					{
						MenuScreen.sndManager.StopSound(this.rise);
					}
				}
				// Labels are drawn after the completion check so final values appear on the same
				// frame.
				GUI.color = new Color(0.042f, 0.796f, 0.878f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevTopLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.21f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,dialPanelRect.height * 0.05f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevTopRightRot.ToString("F0") + "%" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000%")).y),prevTopRightRot.ToString("F0") + "%","SmallLabelLeftWhite");
				
				GUI.Label(new Rect(dialPanelRect.width * .205f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotRightRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotRightRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				GUI.Label(new Rect(dialPanelRect.width * .66f + (dialPanelRect.width * 0.24f / 2f) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,dialPanelRect.height * 0.5f + dialPanelRect.width * 0.22f,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(prevBotLeftRot.ToString("F0") + "ms" )).x,GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("0000ms")).y),prevBotLeftRot.ToString("F0") + "ms","SmallLabelLeftWhite");
				
				GUI.color = Color.white;
				GUI.skin.label.fontSize = backupFontSize;
				
				break;
				
			// Finish draws larger dials placed from rightDialPanelRect and screenSize, eases the
			// top-right needle toward 215°, and raises dialsFinished after 1.5 s.
			case DialStates.Finish:
				if(MenuScreen.sndManager != null && MenuScreen.sndManager.IsSoundPlaying(this.rise))
				{
					MenuScreen.sndManager.StopSound(this.rise);
				}
				GUI.DrawTexture(new Rect(rightDialPanelRect.width * 1.5f,screenSize.height * 0.175f,screenSize.width * 0.125f,screenSize.width * 0.125f),graphDial);
				GUI.DrawTexture(new Rect(rightDialPanelRect.width * 2f,screenSize.height * 0.175f,screenSize.width * 0.125f,screenSize.width * 0.125f),graphDial);
				GUI.DrawTexture(new Rect(rightDialPanelRect.width * 1.5f,screenSize.height * 0.45f,screenSize.width * 0.125f,screenSize.width * 0.125f),graphDial);
				GUI.DrawTexture(new Rect(rightDialPanelRect.width * 2f,screenSize.height * 0.45f,screenSize.width * 0.125f,screenSize.width * 0.125f),graphDial);
				
				// Mathf.Lerp from the current angle toward 215 with a growing t closes a share of
				// the remaining gap each frame.
				if(rotAngleTopRight > 215){
					dialTopRighttimer -= 0.1f * Time.deltaTime;
					rotAngleTopRight = Mathf.Lerp(rotAngleTopRight,215,dialTopRighttimer);
				}else if(rotAngleTopRight < 215){
					dialTopRighttimer += 0.1f * Time.deltaTime;
					rotAngleTopRight = Mathf.Lerp(rotAngleTopRight,215,dialTopRighttimer);
				}else{
					rotAngleTopRight = 215;
				}
				GUIUtility.RotateAroundPivot(rotAngleTopRight, pivotPointTopRight);
				GUI.DrawTexture(new Rect(rightDialPanelRect.width * 2.05f,screenSize.height * 0.245f,screenSize.width * 0.085f,screenSize.width * 0.08f),graphDialNeedle);
				GUI.matrix = matrixBackup;
				
				if(dialFinishedPause <= 1.5f){
					dialFinishedPause += Time.deltaTime;
				}
				else
				{
					dialsFinished = true;
					if(MenuScreen.sndManager != null)
					{
						MenuScreen.sndManager.StopSound(this.rise);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Serializable containers for the inspector: a graph element has a screen rect, named values
	/// and a link string.
	/// </summary>
	[System.Serializable]
	public class GraphElement
	{
		public Rect elementSize;
		public DataElement[] dataElement;
        public string link;
	}

	[System.Serializable]
	public class DataElement
	{       
		public string name;
		public float value;
	}

    /// <summary>
    /// Returns a potential position as a fraction of full width: at 100 it is 1.0, and every other
    /// band in (0, 100) uses 4, so the result adds a quarter of the remaining headroom. Callers
    /// clamp the input to [10, 100] first, so one band always matches.
    /// </summary>
    public static float CalculatePotentialScore(float startValue)
    {
		float maxPer = 0;
		
		if(startValue == 100){
			maxPer = 1;
		}else if(startValue > 95 && startValue < 100){
			maxPer = 4f;
		}else if(startValue > 90 && startValue <= 95){
			maxPer = 4f;
		}else if(startValue > 85 && startValue <= 90){
			maxPer = 4f;
		}else if(startValue > 80 && startValue <= 85){
			maxPer = 4f;
		}else if(startValue > 75 && startValue <= 80){
			maxPer = 4f;
		}else if(startValue > 70 && startValue <= 75){
			maxPer = 4f;
		}else if(startValue > 65 && startValue <= 70){
			maxPer = 4f;
		}else if(startValue > 60 && startValue <= 65){
			maxPer = 4f;
		}else if(startValue > 55 && startValue <= 60){
			maxPer = 4f;
		}else if(startValue > 50 && startValue <= 55){
			maxPer = 4f;
		}else if(startValue > 45 && startValue <= 50){
			maxPer = 4f;
		}else if(startValue > 40 && startValue <= 45){
			maxPer = 4f;
		}else if(startValue > 35 && startValue <= 40){
			maxPer = 4f;
		}else if(startValue > 30 && startValue <= 35){
			maxPer = 4f;
		}else if(startValue > 25 && startValue <= 30){
			maxPer = 4f;
		}else if(startValue > 20 && startValue <= 25){
			maxPer = 4f;
		}else if(startValue > 15 && startValue <= 20){
			maxPer = 4f;
		}else if(startValue > 10 && startValue <= 15){
			maxPer = 4f;
		}else if(startValue > 5 && startValue <= 10){
			maxPer = 4f;
		}else if(startValue > 0 && startValue <= 5){
			maxPer = 4f;
		}

        // For 60: ((100 − 60) / 4 + 60) / 100 = (10 + 60) / 100 = 0.70; for the clamped minimum
        // 10: (22.5 + 10) / 100 = 0.325.
        float newWidth = ((100 - startValue) / maxPer + startValue) / 100;

        return newWidth;
    }

	/// <summary>
	/// Draws a row's title at the left and a number at the end of the bar, temporarily changing the
	/// default label style and restoring it before returning.
	/// </summary>
	public static void DrawScore(float value, float offsetY, float width, float height, float progWidth, float personalBestWidth, string title,
	                             float normalVal, float normWidth, float textWidth, float potOffset, float barOffset)
	{
		TextAnchor originalTextAlign = GUI.skin.label.alignment;
		int	originalFontSize = GUI.skin.label.fontSize;
		GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		bool originalWordWrap = GUI.skin.label.wordWrap;
		GUI.skin.label.wordWrap = false;
		
		// Scores are clamped to [10, 100] before scaling, so 5 becomes 0.1 and 120 becomes 1.0.
		float scoreVal = Mathf.Clamp(value, 10, 100) / 100;
		float potVal = Graph_API.CalculatePotentialScore(Mathf.Clamp(value, 10, 100));
		float normPotVal = Mathf.Clamp(normalVal, 10, 100) / 100;
		
		float curVal = scoreVal * width;
		
		float potPos = potVal * width;
		
		float curNormVal = normPotVal * normWidth;
		
		curNormVal -= curVal;
		
		float difference = 1f;
		// With normalizeData false, difference is 1 / potVal: for value 60 and width 500, potPos
		// 350 and difference ≈ 1.43, so the bar end moves from 300 to about 428.6.
		if(!Graph_API.normalizeData){
			difference = width / (float)potPos;
		}

		float graphBarHeight = Screen.width * 0.005f;
		if(personalBestWidth < 0){
			personalBestWidth = 0;
		}
		progWidth *= 0.2f;

		GUI.color = Color.white;

		// Lets a long title overflow instead of wrapping or being clipped; the style's wrap and
		// clipping are restored after this label.
		bool oldWordWrap = GUI.skin.GetStyle("SmallLabelLeftWhite").wordWrap;
		GUI.skin.GetStyle("SmallLabelLeftWhite").wordWrap = false;
		TextClipping originalClipping = GUI.skin.GetStyle("SmallLabelLeftWhite").clipping;
		GUI.skin.GetStyle("SmallLabelLeftWhite").clipping = TextClipping.Overflow;
		// Title box ends 1.5 number-widths before the bar end so it stays clear of the number: bar
		// end 300 with a 30 px number gives a width of 300 − 45 − graphBarHeight start.
		GUI.Label(new Rect(graphBarHeight, offsetY, (curVal * difference) - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((curVal * difference).ToString("F0"))).x * 1.5f, height),
		          title, "SmallLabelLeftWhite");
        GUI.skin.GetStyle("SmallLabelLeftWhite").wordWrap = oldWordWrap;
		GUI.skin.GetStyle("SmallLabelLeftWhite").clipping = originalClipping;

		GUI.color = Color.white;
		// The number is placed 1.2 of its own width left of the bar end and prints that bar length
		// rounded to whole units, so it counts up as the bar grows.
		GUI.Label(new Rect((curVal * difference) - GUI.skin.GetStyle ("SmallLabelLeftWhite").CalcSize (new GUIContent ((curVal * difference).ToString ("F0"))).x * 1.2f, offsetY, width, height),
		          (curVal * difference).ToString("F0"), "SmallLabelLeftWhite");

		GUI.skin.label.alignment = originalTextAlign;
		GUI.skin.label.wordWrap = originalWordWrap;
		GUI.skin.label.fontSize = originalFontSize;
	}
	
	/// <summary>
	/// Draws the target bar from x 0 and returns its length. For value 60 and width 500 it returns
	/// 350; with normalizeData false the difference makes it exactly width, 500.
	/// </summary>
	public static float DrawPotentialElement (string title, float value, float offsetY, float width, float height, string description, float rand)
	{
		float potVal = Graph_API.CalculatePotentialScore(Mathf.Clamp(value, 10, 100));
		
		float potPos = potVal * width;
		
		float difference = 1f;
		if(!Graph_API.normalizeData){
			difference = width / (float)potPos;
		}

		// Dimmed to 25% alpha while a stage badge is shown.
		if(pauseGraph)
		{
			GUI.color = new Color(1f, 1f, 1f, 0.25f);
		}
		else
		{
			GUI.color = Color.white;
		}

		GUI.DrawTexture(new Rect (0, offsetY, (potPos * difference), height),
		                Graph_API.graphBeyondPotential);

		return potPos * difference;
	}

	/// <summary>
	/// Draws the progress bar starting 1.25% of the screen width in and returns the x of its end.
	/// The first-insight potential only sets the scale factor, so it matches the target and start
	/// bars of the same row.
	/// </summary>
	public static float DrawProgressElement (string title, float value, float offsetY, float width, float height, string description, float rand, float firstInsightValue)
	{
		float val = Mathf.Clamp(value, 10, 100) / 100;
		float potVal = Graph_API.CalculatePotentialScore(Mathf.Clamp(firstInsightValue, 10, 100));

		float curPos = val * width;

		float potPos = potVal * width;

		float difference = 1f;
		if(!Graph_API.normalizeData){
			difference = width / (float)potPos;
		}

		float barOffset = Screen.width * 0.0125f;

		if(pauseGraph)
		{
			GUI.color = new Color(1f, 1f, 1f, 0.25f);
		}
		else
		{
			GUI.color = Color.white;
		}

		// Width is end minus start so the right edge lands at curPos × difference.
		GUI.DrawTexture(new Rect (barOffset, offsetY, (curPos * difference) - barOffset, height),
			                Graph_API.graphProgress);

		return curPos * difference;
	}

	/// <summary>
	/// Marks where the current score passes the first-insight potential and returns that excess in
	/// pixels. For value 80, first score 60, width 500: curPos 400, potPos 350, gap 50.
	/// </summary>
	public static float DrawPersonalBestElement (string title, float value, float offsetY, float width, float height, string description, float rand, float rand2, float targetPos, bool drawStar, float firstInsightValue)
	{
		float val = Mathf.Clamp(value, 10, 100) / 100;
		float potVal = Graph_API.CalculatePotentialScore(Mathf.Clamp(firstInsightValue, 10, 100));
		
		float curPos = val * width;
		
		float potPos = potVal * width;
		
		float gap = curPos - potPos;
		
		float difference = 1f;
		if(!Graph_API.normalizeData){
			difference = width / (float)potPos;
		}
		float breakPos = Screen.width * 0.0125f;

		// Below the potential nothing is drawn, but the negative gap is still returned.
		if(curPos >= potPos){
			if(drawStar){
		if(Graph_API.pauseGraph)
			{
				GUI.color = new Color(1f, 1f, 1f, 0.25f);
			}
			else
			{
				GUI.color = Color.white;
			}
			// The star, a square of the row height, sits at the target bar's end plus the scaled
			// gap.
			GUI.DrawTexture(new Rect(gap * difference + targetPos, offsetY, height, height),
		                          Graph_API.graphStar);
			}
			// A thin marker 0.4 × 1.25% = 0.5% of the screen width at the target bar's end.
			GUI.DrawTexture(new Rect(targetPos, offsetY, breakPos * 0.4f, height),
			                Graph_API.graphExceededBar);
		}

		return gap * difference;
	}

    /// <summary>
    /// Draws the start bar for a row and turns the whole row into an invisible button that opens
    /// the info popup, temporarily changing the default label style and restoring it before
    /// returning.
    /// </summary>
    public static void DrawElement(string title, float value, float offsetY, float width, float height, string description)
    {
		TextAnchor originalTextAlign = GUI.skin.label.alignment;
		int	originalFontSize = GUI.skin.label.fontSize;
		GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		bool originalWordWrap = GUI.skin.label.wordWrap;
		GUI.skin.label.wordWrap = false;
		
		// With normalizeData false, a value of 60 at width 500 draws a bar 0.6 / 0.7 × 500 ≈ 428.6
		// px long.
		float val = Mathf.Clamp(value, 10, 100) / 100;
		float potVal = Graph_API.CalculatePotentialScore(Mathf.Clamp(value, 10, 100));
		
		float curVal = val * width;
		
		float potPos = potVal * width;
		
		float difference = 1f;
		if(!Graph_API.normalizeData){
			difference = width / (float)potPos;
		}
		
		GUI.color = Color.white;
		float graphBarHeight = Screen.width * 0.0125f;

		GUI.color = Color.white;

		GUI.DrawTexture(new Rect(0, offsetY, (curVal * difference),
		                         height), Graph_API.graphStart);

		// No row button exists while a popup is open, so clicks behind it are ignored.
		if(!popUpLaunched){
			//Popup if clicked on play bar element
			if(GUI.Button(new Rect(0, offsetY, width, height),
                          string.Empty, "TransparentButton") && !MCP.isTutorial){
				// Stores the row's text for DoPopUpBox; the popup itself is drawn later by
				// DoPopUps.
				popUpLaunched = true;

		        if (MenuScreen.sndManager != null)
		        {
		            MenuScreen.sndManager.PlaySound(GraphRect.pop, true);
		        }

				popUptitle = title;
				popUpText = description;
			}
		}

		GUI.skin.label.alignment = originalTextAlign;
		GUI.skin.label.wordWrap = originalWordWrap;
		GUI.skin.label.fontSize = originalFontSize;
    }

    /// <summary>
    /// Meant to run after the chart is drawn in the same OnGUI pass so the popup paints over the
    /// bars.
    /// </summary>
    public static void DoPopUps()
	{        
		if(popUpLaunched){
			DoPopUpBox(popUptitle, popUpText);
		}
	}

    /// <summary>
    /// Draws the modal popup over a full-screen fade, with the title, body text and an OK button
    /// that closes it.
    /// </summary>
    public static bool DoPopUpBox(string title, string text)
    {
		Matrix4x4 matrixBackup = GUI.matrix;
		// Identity matrix so the popup uses raw screen pixels whatever scaling the caller set.
		GUI.matrix = Matrix4x4.identity;
		isPopUpVisible = true;
		
		Rect defaultPopScreen = new Rect(defaultPopUpWindow);
		Rect innerScreen = new Rect(defaultPopScreen.x + (defaultPopScreen.width * 0.1f),
		                            defaultPopScreen.y + (defaultPopScreen.height * 0.1f),
		                            defaultPopScreen.width * 0.8f, defaultPopScreen.height * 0.8f);
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeBackground);
		GUI.Box(defaultPopScreen, string.Empty, "BackPanel");
		
		// Title takes 15% of the frame height near the top, text the middle 60%, and the OK button
		// sits at 80%.
		GUI.Label(new Rect(defaultPopScreen.x + defaultPopScreen.width * 0.025f, defaultPopScreen.y + defaultPopScreen.height * 0.05f, defaultPopScreen.width * 0.95f, defaultPopScreen.height * 0.15f), title, "BlueButton");
		GUI.Label(new Rect(defaultPopScreen.x, defaultPopScreen.y + defaultPopScreen.height * 0.2f, defaultPopScreen.width, defaultPopScreen.height * 0.6f), text, "PopUpText");
		
		if(GUI.Button(new Rect(defaultPopScreen.x + defaultPopScreen.width * 0.25f, defaultPopScreen.y + defaultPopScreen.height * 0.8f, defaultPopScreen.width * 0.5f, defaultPopScreen.height * 0.15f), "OK", "RedButton") && !MCP.isTutorial)
		{
			// Clearing popUpLaunched stops DoPopUps from drawing the box and lets DrawElement take
			// bar clicks again.
			isPopUpVisible = false;
			popUpLaunched = false;

            if (MenuScreen.sndManager != null)
            {
                MenuScreen.sndManager.PlaySound(MenuScreen.buttonClick, true);
            }
			
			return true;
		}
		
		GUI.matrix = matrixBackup;
		return true;
    }
	
	/// <summary>
	/// Runs PauseGraph as a coroutine on this MonoBehaviour with a 2-second wait.
	/// </summary>
	public void StartPauseGraph(){
		StartCoroutine(PauseGraph(2f));
	}
	
	/// <summary>
	/// Yields a single WaitForSeconds, so the coroutine ends after waitTime seconds of scaled time.
	/// </summary>
	public static IEnumerator PauseGraph(float waitTime){
		yield return new WaitForSeconds(waitTime);
	}
}
