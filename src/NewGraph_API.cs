/*
 * Draws the journey tab and parts of the results tab of an insight feedback screen with Unity's
 * immediate-mode GUI. All animation, popup and selection state lives in static fields, so it
 * persists between OnGUI calls. Init loads the textures, audio, colours and 13 line materials from
 * Resources; it must run before any draw call, because the draw methods read those fields.
 * DrawJourney lays out the graph inside the given panel, picks the journey groups once, and draws
 * the axes, the exceeded-target stars and the date labels. It then hands off to DrawJourneyLines,
 * UpdateJourneyToggles, DrawGraphLabels and DrawCompliance. Clicks on stars, labels or bars set
 * launch flags plus popup data, and the other drawing code checks those flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class NewGraph_API : MonoBehaviour {

    // VARIABLES

    // Popup window vars
    public static bool isPopUpVisible = false;
    /// <summary>
    /// Set when a component label or the working memory label or bar is clicked. While it or
    /// targetPopUpLaunched is true, the result helpers stop offering those click areas.
    /// </summary>
    public static bool popUpLaunched = false;
    public static Rect defaultPopUpWindow;
    private static Texture fadeBackground;
    public static string popUptitle;
    public static string popUpText;
    public static MenuScreen menu;

    public static string bestsPopUpTitle;
    public static string bestsPopUpText;
    /// <summary>
    /// Holds the data point whose exceeded-target star was last clicked in DrawJourney.
    /// </summary>
    public static NewInsightFeedback_Screen.CurrentInsightData popUpData;

    /// <summary>
    /// Passed by ref to HandleTouchRects in UpdateScrollbars, so scroll position, velocity and
    /// timing carry over from frame to frame.
    /// </summary>
    private static Vector2 potScrollPos = Vector2.zero;
    private static Vector2 potScrollVel = Vector2.zero;
    private static float potScrollTime = 0;

    public static bool isTargetPopUpVisible = false;
    public static bool targetPopUpLaunched = false;
    public static bool showTargetPopUp = true;

    public static bool addedZingBits = false;
    public static bool isBestsPopUpVisible = false;
    public static bool isBestsPopUpLaunched = false;

    public static bool isExceededPopUpVisible = false;
    /// <summary>
    /// Set when a journey star is clicked. While it is true, DrawJourney neither draws nor offers
    /// any star.
    /// </summary>
    public static bool exceededPopUpLaunched = false;
    /// <summary>
    /// Rect of the clicked star, in coordinates local to the graph group, not the panel.
    /// </summary>
    public static Rect starPos;

    // Vars to pass to other scenes
    public static Rect journeyGraphRect;
    /// <summary>
    /// These three are copied from DrawJourney's arguments when a star is clicked, together with
    /// journeyGraphRect.
    /// </summary>
    public static Rect panelRect;
    public static Rect glassRect;
    public static Rect graphPanelRect;
    public static int courseSelected;

    // Graph Textures
    public static Texture resultBrain;
    private static Texture resultKey;
    private static Texture resultCircle;
    private static Texture journeyGraphOutline;
    private static Texture journeyExceededStar;
    private static Texture bestsBrain;
    private static Texture challengesNutrition;
    private static Texture challengesExercise;
    private static Texture challengesWellbeing;
    private static Texture resultsGraphCurrent;
    private static Texture resultsGraphTarget;
    private static Texture resultsGraphExceeded;
    private static Texture resultsGraphStar;

    /// <summary>
    /// Init fills slot i from Materials/GraphLineChart0 through GraphLineChart12. A slot stays null
    /// if its asset is missing.
    /// </summary>
    public static Material[] journeyLineMat = new Material[13];

    //Graph colours
    private static Color outlineGrey;
    private static Color outlineBlue;

    private static Color exerciseColor;
    private static Color nutritionColor;
    private static Color wellbeingColor;

    // Graph Vars
    private static Texture graphDial;
    private static Texture graphDialNeedle;
    private static Texture labelLines;
    public static Color zingRed;
    public static Color darkBlue;
    public static Color zingPurple;
    public static Color lightBlue;

    // Dial Vars
    public static Vector2 pivotPointTopLeft;
    public static Vector2 pivotPointTopRight;
    public static Vector2 pivotPointBotLeft;
    public static Vector2 pivotPointBotRight;

    public static float rotAngleTopLeft = 0f;
    public static float rotAngleTopRight = 0f;
    public static float rotAngleBotLeft = 0f;
    public static float rotAngleBotRight = 0f;

    public static bool dialsFinished = false;

    private static float dialBotLeftTimer = 0f;
    private static float dialBotRightTimer = 0f;
    private static float dialTopLeftTimer = 0f;
    private static float dialTopRighttimer = 0f;
    private static float drawTotalsTimer = 0f;
    private static bool drawDialNeedles = true;
    private static bool dialCharged = false;
    private static float dialFinishedPause = 0f;
    private static float dialTimer;
    private static float dialScoreOffset = 0;
    private static float GizmoTimer;

    public static DialStates dialState;
    
    // Points scored on task
    public static FeedbackArea feedbackAreasList;
    public static bool restartDials = false;
    public static bool feedbackOnFeedbackFlag = false;

    // Component Groups
    public static PotentialGroup potGroup1 = new PotentialGroup();
    public static PotentialGroup potGroup2 = new PotentialGroup();
    public static PotentialGroup potGroup3 = new PotentialGroup();

    public static PotentialGroup resultsPotGroup1 = new PotentialGroup();
    public static PotentialGroup resultsPotGroup2 = new PotentialGroup();
    public static PotentialGroup resultsPotGroup3 = new PotentialGroup();

    public static PotentialGroup journeyPotGroup1 = new PotentialGroup();
    public static PotentialGroup journeyPotGroup2 = new PotentialGroup();
    public static PotentialGroup journeyPotGroup3 = new PotentialGroup();

    public static bool pickPotGroups = true;
    public static bool getFeedbackOnFeedback = true;
    public static bool pickResultsGroups = true;
    public static bool pickJourneyGroups = true;

    // Audio
    private static AudioClip click;
    public static AudioClip rise;
    public static AudioClip clack;

    // Line
    public static bool drawTempLine = true;
    private static bool[] setRandCompliance = new bool[] { true, true, true, true, true, true, };

    // Cross Results Screen Textures
    public static Texture rapportTex;
    public static Texture diffTex;
    public static Texture gamechangerTex;
    public static Texture physTex;
    public static Texture mindsetTex;
    public static Texture relTex;
    public static Texture sociaTex;
    public static Texture synTex;
    public static Texture transformTex;

    // Temp vars - results screen anims
    private static float workingMemOffset = 0;
    private static float WorkingMemDynamic = 0;
    public static bool restartWorkingMem = true;
    public static bool restartResultBars = true;
    private static float fadeWorkingMem = 0;
    /// <summary>
    /// Each of these per-item animation arrays has 13 slots, the same count as journeyLineMat.
    /// </summary>
    private static float[] scoreOffset = new float[13];
    private static float[] scoreDynamic = new float[13];
    private static float[] displayScoreDynamic = new float[13];
    private static float[] circleOffset = new float[13];
    private static float[] targetCircleOffset = new float[13];
    private static float[] fadeScore = new float[13];
    private static float fadeLines;
    private static float fadeBrain;
    private static float[] lineOffset = new float[13];

    private static float[] exceededOffset = new float[13];

    // Journey screen star animations
    private static bool[] togglTarget = new bool[13];
    private static bool[] toggleTargetExceeded = new bool[13];
    private static int targetsExceeded = 0;
    private static int targetsBroken = 0;
    private static float targetPopUpDelay;

    // Notification Timing
    private static float nWorkingMemOffset;
    /// <summary>
    /// Working memory slide-in progress, from 0 to 1, advanced by DrawResultsWorkingMemory. These
    /// are static, so once they reach 1 the animation stays finished until they are set back.
    /// </summary>
    private static float nWorkingMemTargetOffset;
    private static float nWaitPause;
    private static float[] nCurrentScoreOffset = new float[13];
    private static float[] nTargetScoreOffset = new float[13];
    private static float[] nExceededTargetOffset = new float[13];

    // Dial and Graph choice
    private static bool showStar = true;
    public static bool feedbackOnFeedbackExists = true;
    private static int tempFeedbackChoice = -1;
    /// <summary>
    /// Multiplier on the working memory bar widths. At 1, a score of 100 fills barRect.width.
    /// </summary>
    public static float scoreBarRatio = 1;

    // Journey
    public static JourneyStates journeyState = new JourneyStates();

    // Temporary debug enabling
    private static bool tempDebug = true;

    // Methods

    // Initialisation method
    public void Init()
    {
        // Load audio
        rise = Resources.Load("Audio/Rise") as AudioClip;
        // Init is an instance method, although every field it sets is static, so a caller needs an
        // instance of the component to run it.
        clack = Resources.Load("Audio/Clack") as AudioClip;

        // Load dial textures
        graphDial = Resources.Load("Graphs/Dials/dial") as Texture;
        graphDialNeedle = Resources.Load("Graphs/Dials/dial_needle") as Texture;

        // Load result screen textures
        resultBrain = Resources.Load("Graphs/brain_transparent") as Texture;
        resultKey = Resources.Load("Graphs/chart_key") as Texture;
        resultCircle = Resources.Load("Graphs/circle_white_512px") as Texture;
        journeyGraphOutline = Resources.Load("Graphs/insightchart_bg") as Texture;
        journeyExceededStar = Resources.Load("Graphs/target_hit_star") as Texture;
        graphDial = Resources.Load("Graphs/Dials/dial") as Texture;
        graphDialNeedle = Resources.Load("Graphs/Dials/dial_needle") as Texture;
        labelLines = Resources.Load("Graphs/whitebg") as Texture;
        fadeBackground = Resources.Load("menu_bg") as Texture;
        bestsBrain = Resources.Load("Graphs/brain_top") as Texture;
        challengesNutrition = Resources.Load("Graphs/icon_nutrition") as Texture;
        challengesExercise = Resources.Load("Graphs/icon_exercise") as Texture;
        challengesWellbeing = Resources.Load("Graphs/icon_wellbeing") as Texture;
        resultsGraphCurrent = Resources.Load("Graphs/insightchart_prog") as Texture;
        resultsGraphTarget = Resources.Load("Graphs/insightchart_target") as Texture;
        resultsGraphExceeded = Resources.Load("Graphs/insightchart_exceeded") as Texture;
        resultsGraphStar = Resources.Load("Graphs/insightchart_stars") as Texture;
        rapportTex = Resources.Load("Graphs/icon_rapport") as Texture;
        diffTex = Resources.Load("Graphs/icon_differentiators") as Texture;
        gamechangerTex = Resources.Load("Graphs/icon_gamechanger") as Texture;
        physTex = Resources.Load("Graphs/icon_physicality") as Texture;
        mindsetTex = Resources.Load("Graphs/icon_mindset") as Texture;
        relTex = Resources.Load("Graphs/icon_relationships") as Texture;
        sociaTex = Resources.Load("Graphs/icon_sociability") as Texture;
        synTex = Resources.Load("Graphs/icon_synergy") as Texture;
        transformTex = Resources.Load("Graphs/icon_transform") as Texture;

        // Load sounds
        click = Resources.Load("Audio/ZingUpGUISounds_Default/Default_ButtonClick") as AudioClip;

        // Define colours
        darkBlue = new Color(0.0586f, 0.227f, 0.297f);
        // Half-transparent white, passed to UpdateJourneyToggles as the outline colour.
        outlineGrey = new Color(1, 1, 1, 0.5f);
        outlineBlue = new Color(0.2f, 0.659f, 1, 1);
        zingRed = new Color(0.9453f, 0, 0.3867f);
        zingPurple = new Color(0.766f, 0.0894f, 0.863f);
        lightBlue = new Color(0.199f, 0.656f, 0.996f);
        exerciseColor = new Color(1, 0.4784f, 0.09f);
        nutritionColor = new Color(0, 0.8f, 0.7215f);
        wellbeingColor = new Color(0.4313f, 0.8392f, 0);

        // Load linemats
        for (var i = 0; i < 13; ++i)
        {
            // `as Material` yields null rather than throwing when the loaded asset is absent or of
            // another type.
            journeyLineMat[i] = Resources.Load("Materials/GraphLineChart" + i) as Material;
        }

    }

    // Scrollbar handling methods
    public static void UpdateScrollbars(NewInsightFeedback_Screen menu, Rect panelSize) 
    {
        // The touch area starts at 0,0 of the current GUI group and covers 99% of the panel width
        // and 97.5% of its height.
        menu.HandleTouchRects(new Rect(0, 0, panelSize.width * 0.99f, panelSize.height * 0.975f), ref potScrollTime, ref potScrollVel, ref potScrollPos);
    }
    
    // Journey tab
    public static void DrawJourney(Rect panelSize, NewInsightFeedback_Screen.CurrentInsightData data, Color[] nameColours, NewInsightFeedback_Screen menuScreen, List<NewInsightFeedback_Screen.ComponentGroups> compGroups, Transform lineParent, Transform[,] lineArray, NewInsightFeedback_Screen.CurrentInsightData[] allData, NewInsightFeedback_Screen.CurrentInsightData[] sortedData, string isTrial, int selectedIndex, Transform[] lineHolderArray, NewInsightFeedback_Screen.CurrentInsightData[] allDataGroups, Rect glassPanelRect, NewInsightFeedback_Screen.CurrentInsightData[] groupData, int courseSelected) 
    {
        // The graph starts 20% in from the left and top and spans 77.5% of the width and 70% of
        // the height. Example: a 1000x500 panel gives (200, 100, 775, 350).
        Rect graphRect = new Rect (panelSize.width * 0.2f, panelSize.height * 0.2f, panelSize.width * 0.775f, panelSize.height * 0.7f);
        // One sixth of the graph width gives six columns. Example: 775 * 0.16667 ≈ 129.2.
        float lineSpacing = graphRect.width * 0.16667f;
        float lineXOffset = 0f;
        // This local hides the static showStar field, and only the local is used in this method.
        bool showStar = true;

        // Draw heading
        if (isTrial == "1") {
            // The heading changes only when isTrial is exactly the string "1". Its rect is sized
            // with CalcSize so the text fits.
            GUI.Label(new Rect(panelSize.width * 0.05f, panelSize.height * 0.0255f, GUI.skin.GetStyle("Heading1LeftMagenta").CalcSize(new GUIContent("Brain Skills - Example")).x, GUI.skin.GetStyle("Heading1LeftMagenta").CalcSize(new GUIContent("Brain Skills - Example")).y), "Brain Skills - Example", "Heading1LeftMagenta");
        } else {
            GUI.Label(new Rect(panelSize.width * 0.05f, panelSize.height * 0.0255f, GUI.skin.GetStyle("Heading1LeftMagenta").CalcSize(new GUIContent("Brain Skills")).x, GUI.skin.GetStyle("Heading1LeftMagenta").CalcSize(new GUIContent("Brain Skills")).y), "Brain Skills", "Heading1LeftMagenta");
        }

        // Runs once while pickJourneyGroups is true. Each group takes its name and description
        // from the selected entry's feedback for the chosen course, with the matching potGroup as
        // a base.
        if (pickJourneyGroups) 
        {
            journeyPotGroup1 = PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group1Name, groupData[selectedIndex].feedback[courseSelected].Group1Desc, potGroup1, groupData[selectedIndex], "Group 1", 1, groupData, selectedIndex);
            journeyPotGroup2 = PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group2Name, groupData[selectedIndex].feedback[courseSelected].Group2Desc, potGroup2, groupData[selectedIndex], "Group 2", 2, groupData, selectedIndex);
            journeyPotGroup3 = PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group3Name, groupData[selectedIndex].feedback[courseSelected].Group3Desc, potGroup3, groupData[selectedIndex], "Group 3", 3, groupData, selectedIndex);

            pickJourneyGroups = false;
        }

        // Draw graph panel
        GUI.BeginGroup(graphRect);

        // Outline
        GUI.color = new Color (0.2f, 0.66f, 1.0f, 0.8f);

        // Left axis, 0.45% of the graph width thick, over the full graph height.
        GUI.DrawTexture(new Rect(0, 0, graphRect.width * 0.0045f, graphRect.height), journeyGraphOutline);
        // Bottom axis at 95% of the graph height. Its thickness is also based on the width, so it
        // matches the left axis.
        GUI.DrawTexture(new Rect(graphRect.width * 0.0045f, graphRect.height * 0.95f, graphRect.width, graphRect.width * 0.0045f), journeyGraphOutline);
        // Six tick marks, one per column, each ending at a multiple of lineSpacing and hanging
        // below the axis for the last 5% of the height. Example: the first tick is at about 129.2
        // - 3.5 = 125.7.
        for(int i = 0; i<6; ++i)
        {
            lineXOffset += lineSpacing;
            GUI.DrawTexture (new Rect (lineXOffset - graphRect.width * 0.0045F, graphRect.height * 0.95F + graphRect.width * 0.0045f, graphRect.width * 0.0045f, graphRect.height * 0.05F), journeyGraphOutline);
        }
        // GUI.color is global state, so it is reset before drawing stars.
        GUI.color = Color.white;

        // The star column starts 2.5% of the width left of the graph origin (-19.4 at width 775)
        // so the star sits over its column.
        lineXOffset = 0.0f - graphRect.width * 0.025f;

        // Covers data points 0 through selectedIndex inclusive. allData needs at least
        // selectedIndex + 1 entries, and each entry needs a feedback entry at courseSelected.
        for(int i = 0; i < selectedIndex + 1; ++i) 
        {

            // Reset for each data point, so a point shows at most one star however many of its
            // components broke their target.
            showStar = true;

            for(int j = 0; j <allData[i].feedback[courseSelected].ComponentList.Count; ++j) 
            {
                // The first component with BrokenTarget draws the star and clears showStar, so
                // later broken components of the same point add nothing.
                if(allData [i].feedback [courseSelected].ComponentList [j].BrokenTarget && showStar) 
                {
                    if (!exceededPopUpLaunched) 
                    {
                        GUI.DrawTexture(new Rect (lineXOffset, graphRect.height * 0.825f, graphRect.width * 0.045f, graphRect.width * 0.045f), journeyExceededStar);
                        // An invisible button over the star. A click is ignored during the
                        // tutorial.
                        if(menuScreen.DoButton(new Rect (lineXOffset, graphRect.height * 0.825f, graphRect.width * 0.045f, graphRect.width * 0.045f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
                        {	
                            // Records the data point, the star position and the layout rects for
                            // the exceeded-target popup.
                            exceededPopUpLaunched = true;
                            popUpData = allData[i];
                            starPos = new Rect (lineXOffset, graphRect.height * 0.825f, graphRect.width * 0.045f, graphRect.width * 0.045f);
                            journeyGraphRect = graphRect;
                            panelRect = panelSize;
                            glassRect = glassPanelRect;
                        }
                    }
                    showStar = false;
                }
            }

            // Advances once per data point, star or not, so star columns stay aligned with the
            // ticks.
            lineXOffset += lineSpacing;
        }

        GUI.EndGroup();

        // Draw line in the graph
        if(drawTempLine) {
            // Runs only while drawTempLine is true. The flag is then cleared, so later frames skip
            // this call until something sets it back to true.
            DrawJourneyLines(panelSize, lineParent, sortedData, isTrial, selectedIndex, journeyLineMat, menuScreen);
            drawTempLine = false;
        }

        // Draw dates under graph
        lineXOffset = panelSize.width * 0.2f;
        // 0.2 * panel width equals graphRect.x, so the date labels start at the graph's left edge
        // in panel coordinates.
        GUI.color = outlineBlue;

        if(isTrial == "1") {

            // Trial mode: six labels one month apart, starting from the first entry's DateStamp.
            System.DateTime trialDate;

            // The result of TryParse is ignored. On failure trialDate is DateTime.MinValue, and
            // the labels count up from there.
            System.DateTime.TryParse(allData[0].DateStamp, out trialDate);

            string dateString = default (string);
            // The format gives the day without a leading zero, the abbreviated month name and a
            // four-digit year.
            dateString = "d MMM yyyy";

            for(int i = 0; i<6; ++i) 
            {
                // Each label is centred on lineXOffset by shifting it left by half its measured
                // width.
                GUI.Label(new Rect(lineXOffset-GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(trialDate.Date.ToString(dateString))).x * 0.5f, panelSize.height * 0.9f, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(trialDate.Date.ToString(dateString))).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(trialDate.Date.ToString(dateString))).y) , trialDate.Date.ToString(dateString), "SmallLabelLeft");
                lineXOffset += lineSpacing;
                trialDate = trialDate.AddMonths(1);
            }
        } else {
            // Real data: one label per entry in allData, text from GetDateString.
            foreach(NewInsightFeedback_Screen.CurrentInsightData dataPoint in allData) {


                System.DateTime trialDate;
                string dateString = default (string);
                dateString = "d MMM yyyy";

                // Only stamps that parse produce a label and advance lineXOffset. A stamp that
                // fails to parse makes every later label move one column left.
                if(System.DateTime.TryParse(dataPoint.DateStamp, out trialDate)) {

                    string label = GetDateString(trialDate);

                    GUI.Label(new Rect(lineXOffset-GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(label)).x * 0.5f, panelSize.height * 0.9f, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(label)).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(label)).y) , label, "SmallLabelLeft");
                    lineXOffset += lineSpacing;
                } else {

                    // The failure is only logged, and drawing continues with the next entry.
                    UnityEngine.Debug.Log("Could not convert to DateTime - Line 342");

                }
            }
        }

        GUI.color = Color.white;
        // The toggles get the grey outline colour and the three journey groups picked above.
        UpdateJourneyToggles (panelSize, menuScreen, outlineGrey, journeyPotGroup1, journeyPotGroup2, journeyPotGroup3);

        DrawGraphLabels (panelSize, data, nameColours, compGroups, graphRect, lineArray, allData, sortedData, isTrial, selectedIndex);

        // DrawCompliance gets the same lineSpacing, so its output lines up with the date columns.
        DrawCompliance (panelSize, lineSpacing, outlineBlue, allData);

        // Glass reflection overlay (for demo)
        if (isTrial == "1") {
            // In trial mode a box with 40% alpha is drawn over the whole panel.
            GUI.color = new Color (Color.white.r, Color.white.g, Color.white.b, 0.4f);
            GUI.Box (new Rect (0, 0, panelSize.width, panelSize.height), string.Empty);
        }

        GUI.color = Color.white;

    }

    /// <summary>
    /// Draws the three group names in a column. Each name is pushed down by barHeight times the
    /// previous group's component count, so it lines up with its group's first bar. Example: with
    /// barHeight 20 and Group1Count 4, group 2's name is drawn 80 below group 1's.
    /// </summary>
    private static void DrawResultGroups (NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, int courseSelected, Rect groupRect, float barHeight, float groupYOffset, float groupLineYOffset, PotentialGroup potGroup1, PotentialGroup potGroup2, PotentialGroup potGroup3) {

        // Draw the group names
        GUI.BeginGroup(groupRect);

        GUI.color = potGroup1.color;
        // Nudged down by 10% of the text height.
        GUI.Label(new Rect(0, groupYOffset + GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y * 0.1f, groupRect.width, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent (potGroup1.name)).y) , potGroup1.name, "SmallLabelLeftWhite");

        groupYOffset += barHeight * groupData [selectedIndex].feedback [courseSelected].Group1Count;
        groupLineYOffset += barHeight * groupData [selectedIndex].feedback [courseSelected].Group1Count;

        GUI.color = potGroup2.color;
        GUI.Label(new Rect(0, groupYOffset + GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 0.1f, groupRect.width, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent (potGroup2.name)).y) , potGroup2.name, "SmallLabelLeftWhite");

        groupYOffset += barHeight * groupData [selectedIndex].feedback [courseSelected].Group2Count;
        groupLineYOffset += barHeight * groupData [selectedIndex].feedback [courseSelected].Group2Count;

        GUI.color = potGroup3.color;
        GUI.Label(new Rect(0, groupYOffset + GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 0.1f, groupRect.width, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent (potGroup3.name)).y) , potGroup3.name, "SmallLabelLeftWhite");
        // Colour is reset before leaving the group so later drawing is not tinted.
        GUI.color = Color.white;
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws one right-aligned label per component, tinted by its group ID. Each label is also an
    /// invisible button that fills the popup title and text with the component's name and
    /// description.
    /// </summary>
    private static void DrawResultLabels (NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, int courseSelected, float barHeight, float labelYOffset, Color group1Color, Color group2Color, Color group3Color, Rect labelRect, NewInsightFeedback_Screen menuScreen) {

        // Skin styles are shared, so the original alignment is saved here and restored at the end.
        // Otherwise every later use of SmallLabelLeftWhite would stay right-aligned.
        TextAnchor labelAlignment = GUI.skin.GetStyle ("SmallLabelLeftWhite").alignment;
        GUI.skin.GetStyle("SmallLabelLeftWhite").alignment = TextAnchor.UpperRight;

        GUI.BeginGroup (labelRect);

        for(int i = 0; i<groupData[selectedIndex].feedback[courseSelected].ComponentList.Count; ++i) 
        {
            // Assign a colour (appropriate to the group) to a single label

            switch (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint) 
            {
            case 1:
                GUI.color = group1Color;
                break;
            case 2:
                GUI.color = group2Color;
                break;
            case 3:
                GUI.color = group3Color;
                break;
            // Any ID other than 1, 2 or 3 falls back to white.
            default:
                GUI.color = Color.white;
                break;
            }

            // The width is cut by 1% so right-aligned text keeps a small margin.
            GUI.Label(new Rect(0, labelYOffset + labelRect.height * 0.005f, labelRect.width - labelRect.width * 0.01f, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y), groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames, "SmallLabelLeftWhite");

            // create a popup if this is clicked on
            if (!popUpLaunched && !targetPopUpLaunched && !MCP.isTutorial) 
            {
                // The button covers the full label width and the label's measured text height.
                if(menuScreen.DoButton(new Rect(0, labelYOffset + labelRect.height * 0.005f, labelRect.width, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
                {	
                    popUpLaunched = true;
                    popUptitle = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames;
                    popUpText = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentDescription;
                }
            }

            // Steps by one barHeight per component, the same step DrawResultGroups uses per group
            // member.
            labelYOffset += barHeight;
            GUI.color = Color.white;
        }
        
        GUI.EndGroup ();

        GUI.skin.GetStyle("SmallLabelLeftWhite").alignment = labelAlignment;
    }

    /// <summary>
    /// Animates and draws the working memory label and bar. The target bar grows first at 0.45 per
    /// second, about 2.2 seconds to full, and then the score bar grows at the same rate.
    /// </summary>
    private static void DrawResultsWorkingMemory (Rect panelSize, NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, Rect barRect, Rect workingMemRect, float barHeight, Rect labelRect, NewInsightFeedback_Screen menuScreen, float WorkingMemOffset) {

        // Advance the slide-in of the target bar, then the score bar
        if(nWorkingMemTargetOffset < 1.0f) nWorkingMemTargetOffset += 0.45f * Time.deltaTime;
        else if(nWorkingMemOffset < 1.0f) nWorkingMemOffset += 0.45f * Time.deltaTime;
        else {
            // clamp to 1 just in case time jumps over 1, through delta
            nWorkingMemTargetOffset = 1.0f;
            // Both are forced to exactly 1 only after each has passed 1, so bar widths never
            // multiply by more than 1 for long.
            nWorkingMemOffset = 1.0f;
        }
        GUI.BeginGroup(workingMemRect);

        // Set text alignment
        TextAnchor textAlignment = GUI.skin.GetStyle ("SmallLabelLeft").alignment;
        // Saved and restored at the end, as in DrawResultLabels, because the style is shared.
        GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.UpperRight;

        float score = (float) groupData [selectedIndex].WorkingMemoryScore;
        // The raw score is clamped to the range 10–100 before CalculatePotentialScore. Example: a
        // raw 5 is treated as 10, and a raw 120 as 100.
        float potScore = CalculatePotentialScore(Mathf.Clamp ((float)groupData [selectedIndex].WorkingMemoryScore,10, 100));

        // Scale score for display
        float scorePercentage = ((float)groupData [selectedIndex].WorkingMemoryScore * 8.765f);

        // Draw label with buttons
        GUI.color = darkBlue;
        // The label is drawn dark blue. Its height comes from the measured text.
        GUI.Label (new Rect(0, 0, labelRect.width, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Working Memory")).y), "Working Memory", "SmallLabelLeft");

        if (!popUpLaunched && !targetPopUpLaunched && !MCP.isTutorial) 
        {
            // An invisible button over the label opens the working memory popup with its
            // description.
            if(menuScreen.DoButton(new Rect(0, 0, labelRect.width, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Working Memory")).y), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {	
                popUpLaunched = true;
                popUptitle = "Working Memory";
                popUpText = groupData[selectedIndex].WorkingMemoryDesc;
            }
        }

        GUI.EndGroup ();
        
        // Now draw the working memory result's little bar
        score = score * scoreBarRatio/100f;
        // score is turned from a 0–100 value into a fraction before scaling, while potScore is
        // scaled as returned. Example: score 50 with scoreBarRatio 1 becomes 0.5, which is half of
        // barRect.width.
        potScore = potScore * scoreBarRatio; 

        // The group takes barRect's x and width but starts at the top and uses workingMemRect's
        // height.
        GUI.BeginGroup(new Rect(barRect.x, 0, barRect.width, workingMemRect.height));

        GUI.color = Color.white;
        // The target bar is drawn first so the current-score bar is drawn over it.
        GUI.DrawTexture(new Rect(0, 0, barRect.width * potScore * nWorkingMemTargetOffset, barHeight * 0.8f), resultsGraphTarget);
        GUI.DrawTexture(new Rect(0, 0 , barRect.width * score * nWorkingMemOffset, barHeight * 0.8f), resultsGraphCurrent);

        // The number appears only after the target bar is done. It counts up with
        // nWorkingMemOffset, formatted with no decimals. Example: score 10 gives 87.65 at the end,
        // shown as 88. It sits 1.2 text widths left of the bar's animated end, so it lies inside
        // the bar.
        if (nWorkingMemTargetOffset >= 1.0)
            GUI.Label(new Rect(barRect.width*0.9975f * score * nWorkingMemOffset - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((scorePercentage * nWorkingMemOffset).ToString("F0"))).x * 1.2f, 0, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((scorePercentage * nWorkingMemOffset).ToString("F0"))).x, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((scorePercentage * nWorkingMemOffset).ToString("F0"))).y) , (scorePercentage*nWorkingMemOffset).ToString("F0"), "SmallLabelLeftWhite");

        if (!popUpLaunched && !targetPopUpLaunched && !MCP.isTutorial)
        {
            // This button uses the full final score width, not the animated width, so it can be
            // clicked before the bar has grown.
            if(menuScreen.DoButton(new Rect(0, 0, barRect.width * score, barHeight*0.8f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {	
                popUpLaunched = true;
                popUptitle = "Working Memory";
                popUpText = groupData[selectedIndex].WorkingMemoryDesc;
            }
        }

        GUI.EndGroup();

        // Reset text anchor so it doesn't overwrite other things
        GUI.skin.GetStyle("SmallLabelLeft").alignment = textAlignment;
    }

}
