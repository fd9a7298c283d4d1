/*
 * Drives the insight report screen through a state machine that Update advances and DoGUI draws:
 * Init, Loading, History, Graph, Boosters and NoData. A coroutine fetches the user's insight
 * history. Loading then parses that JSON, and each course's nested JSON string, into three views
 * of the same components. currentInsightData keeps server order, sortedInsightData orders
 * components by score, and allDataGroups orders them by group number and carries benchmark targets
 * forward from earlier insights. The Graph state passes these arrays to the static NewGraph_API
 * draw methods and shares flags with them, such as restartResultBars, drawTempLine and the pop-up
 * booleans. Back pops prevStates and prevViewedHistory together to reopen an earlier insight
 * before it leaves the screen.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides MenuScreen's DoGUI, Back, EndGUI and DoSideGizmo. Members used here but not declared
/// here, such as sndManager, scrollPosition, isSideGizmoVisible and isPopUpVisible, come from the
/// base class chain.
/// </summary>
public class NewInsightFeedback_Screen : MenuScreen
{
    #region Structs

    /// <summary>
    /// Holds one course's answers to the agreement question asked for each component. insightNumber
    /// is selectedHistoryEntry + 1, so the first array entry is stored as insight 1. The Graph
    /// state builds these for a first insight, and Submit copies only the answered choices into
    /// setFeedbackAreas.
    /// </summary>
    [Serializable]
    public class FeedbackArea
    {
        public string courseName;
        public int insightNumber;
        public List<Choices> choices;
    }

    /// <summary>
    /// Holds the answer for one component. feedbackChoice indexes feedbackOptions and stays -1
    /// until the user picks an option; Submit relies on that -1 to skip unanswered components. The
    /// newline in two of the options splits their labels over two lines in the five-column
    /// selection grid.
    /// </summary>
    [Serializable]
    public class Choices
    {
        public string componentName;
        public string[] feedbackOptions = new string[] { "Strongly\nAgree", "Agree", "Neutral", "Disagree", "Strongly\nDisagree" };
        public int feedbackChoice = -1;
    }

    /// <summary>
    /// One row of the History list, built from each InsightData in Loading. Insight_Number keeps
    /// the server's string. It is parsed later to choose the ordinal label and, in Back, to choose
    /// the array index to reopen.
    /// </summary>
    [Serializable]
    public class History_Entry
    {
        public string name;
        public string date;
        public string Insight_Number;
        public bool completed;
        public bool compare;
    }

    /// <summary>
    /// Target type for JsonMapper.ToObject on MCP.insightHistory. LitJson fills members whose names
    /// match the JSON keys, so renaming insightData or any InsightData property changes what is
    /// read.
    /// </summary>
    [Serializable]
    public class InsightHistory
    {
        public InsightData[] insightData;
    }

    /// <summary>
    /// Wrapper for three parallel arrays that share one insight index: currentInsightData in server
    /// order, sortedInsightData and allDataGroups. Start allocates BenchmarkTarget with 13 slots
    /// for the wrappers it creates.
    /// </summary>
    [Serializable]
    public class CurrentInsightHistory
    {
        public float[] BenchmarkTarget;
        public CurrentInsightData[] currentInsightData;
    }

    [Serializable]
    public class DataHistory
    {
        DataGroup[] dataGroup;
    }

    /// <summary>
    /// Start creates three of these, with IDs 1 to 3, names Group 1 to Group 3, and an empty
    /// CurrentInsightData each.
    /// </summary>
    [Serializable]
    public class DataGroup
    {
        public string name;
        public int ID;
        public CurrentInsightData insightData;
    }

    /// <summary>
    /// Raw per-insight record as the server sends it. The dial scores, minimums and maximums arrive
    /// as strings. They become numbers through float.Parse only while the Personal Bests tab is
    /// drawn, so a non-numeric value throws there rather than during loading. Feedback holds one
    /// JSON string per course, and each string is parsed into TempFeedback.
    /// </summary>
    [Serializable]
    public class InsightData
    {
        public string DateStamp
        {
            get;
            set;
        }
        public string Insight_Number
        {
            get;
            set;
        }
        public double WorkingMemoryScore
        {
            get;
            set;
        }
        public string WorkingMemoryDesc
        {
            get;
            set;
        }
        public string ReactionSpeed_Score
        {
            get;
            set;
        }
        public string ReactionSpeed_Min
        {
            get;
            set;
        }
        public string ReactionSpeed_Max
        {
            get;
            set;
        }
        public string Balance_Score
        {
            get;
            set;
        }
        public string Balance_Min
        {
            get;
            set;
        }
        public string Balance_Max
        {
            get;
            set;
        }
        public string APS_Score
        {
            get;
            set;
        }
        public string APS_Min
        {
            get;
            set;
        }
        public string APS_Max
        {
            get;
            set;
        }
        public string VPS_Score
        {
            get;
            set;
        }
        public string VPS_Min
        {
            get;
            set;
        }
        public string VPS_Max
        {
            get;
            set;
        }
        public List<string> Feedback
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Per-course report content, rebuilt from TempFeedback with its parallel component lists
    /// folded into ComponentList. The three Group counts stay zero in currentInsightData and are
    /// counted only in the allDataGroups copies.
    /// </summary>
    [Serializable]
    public class Feedback
    {
        public string CourseName
        {
            get;
            set;
        }

        public string OpeningStatement
        {
            get;
            set;
        }

        public List<InsightComponent> ComponentList
        {
            get;
            set;
        }

        public string ZingTipCat1
        {
            get;
            set;
        }

        public string ZingTips1
        {
            get;
            set;
        }

        public string ZingTipCat2
        {
            get;
            set;
        }

        public string ZingTips2
        {
            get;
            set;
        }

        public string ZingTipCat3
        {
            get;
            set;
        }

        public string ZingTips3
        {
            get;
            set;
        }

        public string BalanceName
        {
            get;
            set;
        }

        public string BalanceDesc
        {
            get;
            set;
        }

        public string ReactName
        {
            get;
            set;
        }

        public string ReactDesc
        {
            get;
            set;
        }

        public string APSName
        {
            get;
            set;
        }

        public string APSDesc
        {
            get;
            set;
        }

        public string VPSName
        {
            get;
            set;
        }

        public string VPSDesc
        {
            get;
            set;
        }

        public string Group1Name
        {
            get;
            set;
        }

        public string Group1Desc
        {
            get;
            set;
        }

        public string Group2Name
        {
            get;
            set;
        }

        public string Group2Desc
        {
            get;
            set;
        }

        public string Group3Name
        {
            get;
            set;
        }

        public string Group3Desc
        {
            get;
            set;
        }

        public int Group1Count
        {
            get;
            set;
        }

        public int Group2Count
        {
            get;
            set;
        }

        public int Group3Count
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Shape of one course's JSON string. The component fields are parallel lists read with a
    /// shared index. ComponentDescription, ComponentScores, ComponentGroupID and InitialFeedback
    /// must each have at least as many items as ComponentNames, or Loading throws while copying
    /// them.
    /// </summary>
    [Serializable]
    public class TempFeedback
    {
        public string CourseName
        {
            get;
            set;
        }

        public string OpeningStatement
        {
            get;
            set;
        }

        public List<string> ComponentNames
        {
            get;
            set;
        }

        public List<double> ComponentScores
        {
            get;
            set;
        }

        public List<string> ComponentDescription
        {
            get;
            set;
        }

        public List<string> InitialFeedback
        {
            get;
            set;
        }

        public string ZingTipCat1
        {
            get;
            set;
        }

        public string ZingTips1
        {
            get;
            set;
        }

        public string ZingTipCat2
        {
            get;
            set;
        }

        public string ZingTips2
        {
            get;
            set;
        }

        public string ZingTipCat3
        {
            get;
            set;
        }

        public string ZingTips3
        {
            get;
            set;
        }

        public string BalanceName
        {
            get;
            set;
        }

        public string BalanceDesc
        {
            get;
            set;
        }

        public string ReactName
        {
            get;
            set;
        }

        public string ReactDesc
        {
            get;
            set;
        }

        public string APSName
        {
            get;
            set;
        }

        public string APSDesc
        {
            get;
            set;
        }

        public string VPSName
        {
            get;
            set;
        }

        public string VPSDesc
        {
            get;
            set;
        }

        public string Group1Name
        {
            get;
            set;
        }

        public string Group1Desc
        {
            get;
            set;
        }

        public string Group2Name
        {
            get;
            set;
        }

        public string Group2Desc
        {
            get;
            set;
        }

        public string Group3Name
        {
            get;
            set;
        }

        public string Group3Desc
        {
            get;
            set;
        }

        public List<string> ComponentGroupID
        {
            get;
            set;
        }

        public List<int> ComponentGroupIDint
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One insight in the form the screen uses. Loading copies DateStamp, Insight_Number and the
    /// working-memory fields from InsightData, and fills feedback with one Feedback per course. The
    /// dial strings are not copied, so the Bests tab reads them from insightData instead.
    /// </summary>
    [Serializable]
    public class CurrentInsightData
    {
        public string DateStamp
        {
            get;
            set;
        }
        public string Insight_Number
        {
            get;
            set;
        }
        
        public List<double> ComponentScore
        {
            get;
            set;
        }

        public double WorkingMemoryScore
        {
            get;
            set;
        }
        public string WorkingMemoryDesc
        {
            get;
            set;
        }
        public string ReactionSpeed_Score
        {
            get;
            set;
        }
        public string ReactionSpeed_Min
        {
            get;
            set;
        }
        public string ReactionSpeed_Max
        {
            get;
            set;
        }
        public string Balance_Score
        {
            get;
            set;
        }
        public string Balance_Min
        {
            get;
            set;
        }
        public string Balance_Max
        {
            get;
            set;
        }
        public string APS_Score
        {
            get;
            set;
        }
        public string APS_Min
        {
            get;
            set;
        }
        public string APS_Max
        {
            get;
            set;
        }
        public string VPS_Score
        {
            get;
            set;
        }
        public string VPS_Min
        {
            get;
            set;
        }
        public string VPS_Max
        {
            get;
            set;
        }
        public List<Feedback> feedback
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// One scored component of a course. The same instances are shared by currentInsightData,
    /// sortedInsightData and allDataGroups. So ComponentGroupIDint, BenchmarkTarget and
    /// BrokenTarget, which are set while allDataGroups is built, are visible through all three
    /// views.
    /// </summary>
    [Serializable]
    public class InsightComponent
    {
        public string ComponentGroupID
        {
            get;
            set;
        }
        public int ComponentGroupIDint
        {
            get;
            set;
        }
        public string ComponentNames
        {
            get;
            set;
        }
        public string ComponentDescription
        {
            get;
            set;
        }
        public double ComponentScore
        {
            get;
            set;
        }
        public string InitialFeedback
        {
            get;
            set;
        }
        public double FirstInsightScore
        {
            get;
            set;
        }

        public bool BrokenTarget
        {
            get;
            set;
        }

        public float BenchmarkTarget
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Group flag for one component position. Start fills compGroups with 13 of these, and the list
    /// is passed to DrawJourney.
    /// </summary>
    [Serializable]
    public class ComponentGroups
    {
        public int groupID = 0;
        public bool enabled = false;
    }

    #endregion

    #region Enums
    private enum CourseState
    {
        course1,
        course2,
        course3,
        course4
    }

    /// <summary>
    /// Selects which tab's content the Graph state draws. Journey is the opening tab for later
    /// insights, and Results is the opening tab for a first insight, whose Insight_Number is "0".
    /// </summary>
    private enum GraphInternalState
    {
        Journey,
        Results,
        Bests,
        Potential,
        Challenges,
        Feedback
    }

    /// <summary>
    /// Top-level screen states. Init waits for the fetch coroutine, Loading turns the fetched JSON
    /// into the view arrays, and History lists the insights. Graph shows the tabbed report,
    /// Boosters hands the panel to ZingBoostersFeedback, and NoData shows a warning and then loads
    /// a launcher scene.
    /// </summary>
    private enum InternalState
    {
        Init,
        Loading,
        History,
        CoursePicker,
        Graph,
        ZingTips,
        Boosters,
        NoData
    }

    private enum ReportInternalState
    {
        Report,
        ZingTips
    }
    #endregion

    /// <summary>
    /// Set on the first Results pass and never cleared, so the result bars are drawn from the
    /// second Results pass onward.
    /// </summary>
    private bool trip = false;

    private Rect screenSize;

    private Rect leftPanelRect;
    private Rect rightDialPanelRect;
    private Rect leftScrollPanelRect;
    private Rect boxBackPanelRect;
    private Rect rightPanelRect;
    private Rect altRightPanelRect;
    private Rect dialPanelRect;
    private Texture logoutButtonImage;
    private Texture resourcesIconImage;
    private float logoutButtonScale;
    private float teamButtonsWidth;
    private float bottomPanelSpacer;
    private char[] descCharsToTrim;
    private string mainTitle;

    /// <summary>
    /// Animation progress advanced by ScaleTotals. The scale and fade values run from 0 to 1, and
    /// the finished timer counts seconds up to 7.5.
    /// </summary>
    private float totalScale = 0.0f;
    private float totalScaleTimer = 0.0f;
    private float totalScaleFade = 0.0f;
    private float totalScaleFadeTimer = 0.0f;
    private float totalScaleFinishedTimer = 0.0f;

    /// <summary>
    /// Height of the History list's content, measured while the previous pass drew it. The scroll
    /// view uses it to decide whether the content is taller than the panel.
    /// </summary>
    private float scrollAreaHeight;

    /// <summary>
    /// Stack of states to return to. The History buttons and a click on an insight push onto it,
    /// and Back pops it.
    /// </summary>
    private List<InternalState> prevStates;

    /// <summary>
    /// Looped counting sound loaded from Resources in Start. It plays while the result views
    /// animate and StopSounds stops it.
    /// </summary>
    private AudioClip count;
    /// <summary>
    /// Graph layout object whose size DoGUI sets on resize. It is reinitialised when an insight is
    /// opened, and HideBoxAfter clears its pop-up box.
    /// </summary>
    public Graph_API.GraphRect graphRect;

    private float scrollHeight;

    /// <summary>
    /// Index of the insight being shown. It is used alike in currentInsightData, sortedInsightData,
    /// allDataGroups, insightData and insightHistory, which Loading builds in the same order.
    /// </summary>
    int selectedHistoryEntry = 0;
    /// <summary>
    /// Index into the selected insight's feedback list. It is forced to 0 on the Bests and
    /// Challenges tabs and copied into NewGraph_API.courseSelected on every Graph pass.
    /// </summary>
    int courseSelected = 0;
    public NewInsightFeedback_Screen.History_Entry[] insightHistory;
    /// <summary>
    /// Stack parallel to prevStates, used for returns into Graph. The Graph state's History button
    /// pushes currentHistory here, and Back pops it to restore which insight was open.
    /// </summary>
    public List<NewInsightFeedback_Screen.History_Entry> prevViewedHistory = new List<NewInsightFeedback_Screen.History_Entry>();
    public NewInsightFeedback_Screen.History_Entry currentHistory = new NewInsightFeedback_Screen.History_Entry();
    /// <summary>
    /// Instance added to this GameObject in Start. StopSounds uses it to stop graph sounds; the
    /// drawing calls go through NewGraph_API's static members instead.
    /// </summary>
    public NewGraph_API graphAPI;
    public ZingBoostersFeedback boosterFeedback;

    // Rects
    private Rect glassPanelRect;
    private Rect newRightPanelRect;

    // float
    float tabButtonHeight;
    float tabButtonWidth;

    //bool
    bool tabInit;

    /// <summary>
    /// Circle centres for the 13 component positions, as fractions of a panel's width and height.
    /// circlePosWorld holds a matching set with z set to 0.
    /// </summary>
    public Vector2[] circlePositions;
    public Vector3[] circlePosWorld;
    public float circleSize;
    /// <summary>
    /// One colour per component index, filled in Start and passed to DrawJourney.
    /// </summary>
    public Color[] journeyColours;

    public List<ComponentGroups> compGroups;

    public GUITexture glassBackground;
    public GUITexture feedbackBackground;
    public GUITexture feedbackBackgroundAlt;

    public GameObject lineHolder;
    public Camera lineCamera;
    /// <summary>
    /// Pixel insets for the GUITexture backgrounds. DoGUI recomputes them whenever the screen size
    /// changes, and Update applies them.
    /// </summary>
    private Rect feedbackBgRect;
    private float feedbackBgAltWidth;
    private float feedbackBgAltOffset;
    private Rect feedbackBgRectAlt;
    /// <summary>
    /// Lets Update place the alternate background only on the first Journey pass after Start.
    /// </summary>
    private bool drawAltBG = true;
    public int tmpLineVar = 0;
    public float tmpAngle = 0;
    public Vector2 tmpVec = new Vector2(0, 0);

    /// <summary>
    /// Three named groups with IDs 1 to 3, each built in Start with an empty CurrentInsightData.
    /// </summary>
    private DataGroup dataGroup1;
    private DataGroup dataGroup2;
    private DataGroup dataGroup3;

    /// <summary>
    /// View with components ordered by group number, per-group counts and carried-forward benchmark
    /// targets. It is built in Loading and used by the journey, results and potential draws.
    /// </summary>
    private CurrentInsightHistory allDataGroups;

    public CurrentInsightHistory currentInsightData;
    public CurrentInsightHistory sortedInsightData;
    /// <summary>
    /// Deserialised server history. Besides feeding Loading, it supplies the dial strings for
    /// Personal Bests.
    /// </summary>
    public InsightHistory insightData;

    /// <summary>
    /// feedbackAreasList holds the live answers shown in the Feedback tab. setFeedbackAreas
    /// collects the answered subsets each time Submit is pressed.
    /// </summary>
    public List<FeedbackArea> feedbackAreasList;
    public List<FeedbackArea> setFeedbackAreas;

    private bool initialized = false;

    private InternalState internalState = InternalState.Init;
    private InternalState prevInternalState;
    private ReportInternalState reportInternalState = ReportInternalState.Report;
    private GraphInternalState graphInternalState;

    private string seconds;
    private string minutes;
    private string interval_seconds;
    private string interval_minutes;

    public float tmpWidthVar;
    public float pivotPoint;

    /// <summary>
    /// Parent of the journey line holders. Update looks up its children by name and hides it while
    /// the side gizmo is open.
    /// </summary>
    public Transform lineParent;
	/// <summary>
	/// Cached line transforms. The first index is the holder, from 0 to 12; the second is the line
	/// within that holder. Update fills them from the children named "Line Holder i" and "Line j"
	/// under lineParent. The second dimension has 13 slots, so the number of lines looked up per
	/// holder has to stay within 13.
	/// </summary>
	public Transform[,] lineArray;
	public Transform[] lineHolderArray;
    /// <summary>
    /// When true, Update re-reads the line transforms on its next Journey pass. The Journey draw
    /// sets it back to true on every pass it runs.
    /// </summary>
    private bool setLineArray = true;
    /// <summary>
    /// Raised after a Journey pass that found a line holder. The next switch to another tab, to
    /// History or to Loading then calls NewGraph_API.CleanUpJourney once and clears this flag.
    /// </summary>
    private bool cleanUpJourney = false;

    private int tempFeedbackChoice = -1;
    
    /// <summary>
    /// Stops both the looped count sound and any graph sounds, and turns off the runInBackground
    /// setting that Start turned on.
    /// </summary>
    public void OnDestroy()
    {
        Debug.Log("Stopping graph sounds");
        StopSounds();
        
        Application.runInBackground = false;
    }

    // Use this for initialization
    void Start()
    {
        Init();

        isPopUpVisible = false;

        // Keeps the app updating when it loses focus while this screen exists. OnDestroy turns
        // this off again.
        Application.runInBackground = true;

        feedbackAreasList = new List<FeedbackArea>();
        setFeedbackAreas = new List<FeedbackArea>();

        // The graph helper is added at run time and its Init is called before anything else uses
        // it.
        this.gameObject.AddComponent<NewGraph_API>();
        graphAPI = this.gameObject.GetComponent<NewGraph_API>();
        graphAPI.Init();

        // Icon drawn beside the History hint text.
        resourcesIconImage = Resources.Load("icon_resources") as Texture;

        mainTitle = "ZingUp Report";
        // lineHolder is renamed here; lineParent is looked up separately by Update.
        lineHolder.name = "Line Holder";

		// Thirteen slots match the 13 component positions used throughout the screen.
		lineArray = new Transform[13, 13];
		lineHolderArray = new Transform[13];
        // Both backgrounds start hidden. Update shows them only in the Graph state.
        feedbackBackgroundAlt.gameObject.SetActive(false);
        feedbackBackground.gameObject.SetActive(false);

        compGroups = new List<ComponentGroups>();
        // Indices 0 to 4 get group 1, indices 5 to 8 get group 2, and indices 9 to 12 get group 3,
        // which gives groups of 5, 4 and 4. Every entry starts disabled.
        for (int i = 0; i < 13; i++)
        {
            ComponentGroups tmpCG = new ComponentGroups();
            if (i < 5)
                tmpCG.groupID = 1;
            if (i > 4 && i < 9)
                tmpCG.groupID = 2;
            if (i > 8)
                tmpCG.groupID = 3;
            tmpCG.enabled = false;
            compGroups.Add(tmpCG);
        }

        // Indices 9 and 10 are assigned out of order, but every index from 0 to 12 is set exactly
        // once in each of the two position arrays.
        circlePositions = new Vector2[13];
        circlePositions[0] = new Vector2(0.5f, 0.1666f);
        circlePositions[1] = new Vector2(0.6f, 0.2f);
        circlePositions[2] = new Vector2(0.68f, 0.28f);
        circlePositions[3] = new Vector2(0.75f, 0.425f);
        circlePositions[4] = new Vector2(0.735f, 0.6f);
        circlePositions[5] = new Vector2(0.665f, 0.725f);
        circlePositions[6] = new Vector2(0.555f, 0.765f);
        circlePositions[7] = new Vector2(0.445f, 0.765f);
        circlePositions[8] = new Vector2(0.335f, 0.725f);
        circlePositions[10] = new Vector2(0.25f, 0.425f);
        circlePositions[9] = new Vector2(0.265f, 0.6f);
        circlePositions[11] = new Vector2(0.315f, 0.28f);
        circlePositions[12] = new Vector2(0.4f, 0.2f);

        circlePosWorld = new Vector3[13];
        circlePosWorld[0] = new Vector3(0.5f, 0.125f, 0.0f);
        circlePosWorld[1] = new Vector3(0.6f, 0.16f, 0.0f);
        circlePosWorld[2] = new Vector3(0.695f, 0.265f, 0.0f);
        circlePosWorld[3] = new Vector3(0.75f, 0.425f, 0.0f);
        circlePosWorld[4] = new Vector3(0.735f, 0.6f, 0.0f);
        circlePosWorld[5] = new Vector3(0.665f, 0.725f, 0.0f);
        circlePosWorld[6] = new Vector3(0.555f, 0.765f, 0.0f);
        circlePosWorld[7] = new Vector3(0.445f, 0.765f, 0.0f);
        circlePosWorld[8] = new Vector3(0.335f, 0.725f, 0.0f);
        circlePosWorld[10] = new Vector3(0.25f, 0.425f, 0.0f);
        circlePosWorld[9] = new Vector3(0.265f, 0.6f, 0.0f);
        circlePosWorld[11] = new Vector3(0.305f, 0.265f, 0.0f);
        circlePosWorld[12] = new Vector3(0.4f, 0.16f, 0.0f);

        circleSize = 0.09f;

        // Component index i is drawn in journeyColours[i]. ConvertColor receives each colour as
        // three channel values from 0 to 255.
        journeyColours = new Color[13];
        journeyColours[0] = ConvertColor(242, 0, 99);
        journeyColours[1] = ConvertColor(51, 168, 255);
        journeyColours[2] = ConvertColor(255, 122, 23);
        journeyColours[3] = ConvertColor(196, 23, 221);
        journeyColours[4] = ConvertColor(110, 214, 0);
        journeyColours[5] = ConvertColor(255, 188, 0);
        journeyColours[6] = ConvertColor(0, 204, 184);
        journeyColours[7] = ConvertColor(153, 16, 16);
        journeyColours[8] = ConvertColor(15, 58, 76);
        journeyColours[9] = ConvertColor(204, 159, 114);
        journeyColours[10] = ConvertColor(246, 128, 255);
        journeyColours[11] = ConvertColor(23, 114, 27);
        journeyColours[12] = ConvertColor(153, 153, 153);
    
        scrollPosition = Vector2.zero;

        count = Resources.Load("Audio/Count") as AudioClip;

        // Only BenchmarkTarget is allocated here. The insight arrays inside are created in
        // Loading, once the insight count is known.
        currentInsightData = new CurrentInsightHistory();
        currentInsightData.BenchmarkTarget = new float[13];

        allDataGroups = new CurrentInsightHistory();
        allDataGroups.BenchmarkTarget = new float[13];

        // Created empty, so the first Back with nothing pushed falls through to MenuScreen's Back.
        prevStates = new List<InternalState>();

        dataGroup1 = new DataGroup();
        dataGroup2 = new DataGroup();
        dataGroup3 = new DataGroup();

        dataGroup1.insightData = new CurrentInsightData();
        dataGroup1.ID = 1;
        dataGroup1.name = "Group 1";
        dataGroup2.insightData = new CurrentInsightData();
        dataGroup2.ID = 2;
        dataGroup2.name = "Group 2";
        dataGroup3.insightData = new CurrentInsightData();
        dataGroup3.ID = 3;
        dataGroup3.name = "Group 3";

        // The boosters component lives on the same GameObject and stays disabled until the
        // Boosters state turns it on.
        boosterFeedback = this.GetComponent<ZingBoostersFeedback>();
        boosterFeedback.enabled = false;

        // Initialize runs the fetches while internalState stays Init. Update moves on to Loading
        // only after the coroutine has set initialized.
        NewGraph_API.restartResultBars = true;
        StartCoroutine(Initialize());
        internalState = InternalState.Init;

        // During the tutorial, every other avatar is hidden and the male avatar is placed at a
        // fixed position.
        if (MCP.isTutorial)
        {
            HideAllAvatars();
            ShowAndMoveAvatar(maleAvatar, new Vector3(-0.9f, -1.75f, 1.75f));
        }

        // screenSize is still a zero-sized rect at this point, so this rect stays zero-sized until
        // DoGUI's resize check recomputes it with the real screen size.
        newRightPanelRect = new Rect(screenSize.width * 0.02f, (screenSize.height * 0.165f) + (screenSize.width * 0.02f), screenSize.width * 0.94f, screenSize.height * 0.65f);
        NewGraph_API.ResetDials();
    }

    /// <summary>
    /// Runs the two MCP fetches one after the other and only then sets initialized. The fetched
    /// history is not returned here; Loading reads it later from MCP.insightHistory.
    /// </summary>
    IEnumerator Initialize()
    {
        initialized = false;

        yield return StartCoroutine(MCP.GetInsightHistory());
        yield return StartCoroutine(MCP.GetCommitmentData(30));

        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        HandleTouch();

        // Resets the score bar ratio to full on the first frame the state becomes Graph. This
        // check must run before prevInternalState is updated, or it would never see the change.
        if (internalState == InternalState.Graph && prevInternalState != internalState)
        {
            NewGraph_API.scoreBarRatio = 1.0f;
        }

        if (prevInternalState != internalState)
        {
            prevInternalState = internalState;
        }

        // The glass background is kept inactive, but its inset still follows the current screen
        // size.
        glassBackground.gameObject.SetActive(false);
        glassBackground.pixelInset = new Rect(screenSize.width * 0.5125f, screenSize.height * 0.52125f, -(screenSize.width * 0.025f), -(screenSize.height * 0.13f));

        // Sets how many lines per holder Update looks for. A trial user is treated as having 6
        // insights, whatever count was loaded.
        float numInsightsCount = 0.0f;

        if (insightData != null && insightData.insightData != null)
        {
            numInsightsCount = insightData.insightData.Length;
        }

        if (MCP.userInfo != null && MCP.userInfo.isTrial == "1")
        {
            numInsightsCount = 6.0f;
        }

        // Init moves to Loading only after Initialize has finished both fetches.
        if (internalState == InternalState.Init && initialized == true)
        {
            internalState = InternalState.Loading;
        }

        if (internalState == InternalState.Graph)
        {
            if (graphInternalState == GraphInternalState.Journey)
            {
                if (setLineArray == true)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        if (lineParent.FindChild("Line Holder " + i) != null)
                        {
                            lineHolderArray[i] = lineParent.FindChild("Line Holder " + i);
                            for (int j = 0; j < numInsightsCount; j++)
                            {
                                lineArray[i, j] = lineHolderArray[i].FindChild("Line " + j);
                            }
                        }
                    }
                    setLineArray = false;
                }

                
                feedbackBackground.texture = Resources.Load("Graphs/whitebg") as Texture;
                // Places the alternate background once. Its x offset steps right by 19% of the
                // screen width twice, and only the last inset stays. On a 1280-wide screen each
                // step adds 243.2 pixels, 486.4 in all.
                if (drawAltBG == true)
                {
                    feedbackBackgroundAlt.gameObject.SetActive(true);
                    feedbackBackgroundAlt.gameObject.layer = 12;
                    feedbackBackgroundAlt.pixelInset = new Rect(feedbackBgAltOffset, feedbackBgRect.y, feedbackBgAltWidth, feedbackBgRect.height);
                    feedbackBgAltOffset += screenSize.width * 0.19f;
                    feedbackBackgroundAlt.pixelInset = new Rect(feedbackBgAltOffset, feedbackBgRect.y, feedbackBgAltWidth, feedbackBgRect.height);

                    feedbackBackgroundAlt.gameObject.SetActive(true);
                    feedbackBackgroundAlt.gameObject.layer = 12;
                    feedbackBgAltOffset += screenSize.width * 0.19f;
                    feedbackBackgroundAlt.pixelInset = new Rect(feedbackBgAltOffset, feedbackBgRect.y, feedbackBgAltWidth, feedbackBgRect.height);

                    feedbackBackgroundAlt.gameObject.SetActive(true);
                    feedbackBackgroundAlt.gameObject.layer = 12;
                    drawAltBG = false;
                }
                // Hides the journey lines while the side gizmo is open and shows them again once
                // it closes. Checking activeSelf first avoids calling SetActive on every frame.
                if (lineParent != null)
                {
                    if (lineParent.gameObject.activeSelf && isSideGizmoVisible)
                    {
                        lineParent.gameObject.SetActive(false);
                    }
                    else if (lineParent.gameObject.activeSelf == false && isSideGizmoVisible == false)
                    {
                        lineParent.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                feedbackBackground.texture = Resources.Load("Graphs/whitebg") as Texture;
                feedbackBackgroundAlt.gameObject.SetActive(false);
            }
            feedbackBackground.gameObject.SetActive(true);
            // Zero scale leaves the GUITexture's on-screen size set entirely by pixelInset.
            feedbackBackground.transform.localScale = Vector3.zero;

            // The inset's y is measured from the bottom of the screen, so bgTop is converted. On a
            // 1280×720 screen, bgTop = 126 + 25.6 = 151.6 and bgHeight = 720 − 151.6 − 25.6 =
            // 542.8, so y = 720 − 542.8 − 151.6 = 25.6, plus a 5.4-pixel margin. The result
            // matches the GUI.Box that the Graph state draws.
            float bgHeight = screenSize.height - ((screenSize.height * 0.175f) + (screenSize.width * 0.02f)) - (screenSize.width * 0.02f);
            float bgTop = (screenSize.height * 0.175f) + (screenSize.width * 0.02f);
            float bgXoffset = screenSize.width * 0.02f;
            float bgWidth = screenSize.width * 0.96f;

            feedbackBackground.pixelInset = new Rect(bgXoffset + (screenSize.width * 0.0045f), screenSize.height - bgHeight - bgTop + (screenSize.height * 0.0075f), bgWidth - (screenSize.width * 0.0095f), (bgHeight) - (screenSize.height * 0.015f));
        }
        else
        {
            feedbackBackground.gameObject.SetActive(false);
        }

        // Both backgrounds take their x position from GetGizmoAnchor on every frame.
        glassBackground.transform.position = new Vector3(GetGizmoAnchor(), 0, 0);
        feedbackBackground.transform.position = new Vector3(GetGizmoAnchor(), 0, 0);

        UpdateScreen();

        // HandleTouch runs both before and after UpdateScreen, so touches are handled before and
        // after the screen is updated.
        HandleTouch();

        // Scrollbars are driven by the report panel rect that the Graph content is drawn into.
        NewGraph_API.UpdateScrollbars(this, newRightPanelRect);

        // In debug builds only, the space key toggles Graph_API.normalizeData.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Space))
        {
            Graph_API.normalizeData = !Graph_API.normalizeData;
        }
    }

    /// <summary>
    /// Each GUI pass scales the tab fonts and recomputes the layout after a resize. It then draws
    /// the title bar and side gizmo, runs one state of the switch, and finally draws the
    /// NewGraph_API pop-ups and restores the skin values it changed. A state change made during a
    /// pass is drawn from the next pass.
    /// </summary>
    public override void DoGUI()
    {
        // The TabLeftWhite size is saved before the six tab styles are scaled to 1.75% of the
        // screen width, which is 22 points on a 1280-wide screen once truncated. At the end of the
        // pass all six styles are set back to this saved size.
        int normalFont = GUI.skin.GetStyle("TabLeftWhite").fontSize;
        GUI.skin.GetStyle("TabLeftMagenta").fontSize = (int)(screenSize.width * 0.0175f);
        GUI.skin.GetStyle("TabLeftMain").fontSize = (int)(screenSize.width * 0.0175f);
        GUI.skin.GetStyle("TabCenterMagenta").fontSize = (int)(screenSize.width * 0.0175f);
        GUI.skin.GetStyle("TabCenterMain").fontSize = (int)(screenSize.width * 0.0175f);
        GUI.skin.GetStyle("TabRightMagenta").fontSize = (int)(screenSize.width * 0.0175f);
        GUI.skin.GetStyle("TabRightMain").fontSize = (int)(screenSize.width * 0.0175f);

        // The layout is recomputed on the first pass, while screenSize is still zero wide, and
        // whenever the window size changes. Every rect sized from screenSize depends on this
        // block.
        if (screenSize.width == 0 || (int)(UnityEngine.Screen.width) != screenSize.width || (int)(UnityEngine.Screen.height) != screenSize.height)
        {
            screenSize = new Rect(0, 0, (float)Screen.width, (float)Screen.height);
            feedbackBgRect = new Rect(screenSize.width / 1.13149f, screenSize.height / 1.536f, -(screenSize.width / 2.34057f), -(screenSize.height / 2.0945f));
            feedbackBgAltWidth = -(screenSize.width / 1.104f);
            // The alternate background starts at the main background's x, and Update steps it
            // right from here.
            feedbackBgAltOffset = feedbackBgRect.x;

            NewGraph_API.defaultPopUpWindow = this.defaultPopUpWindow;

            // Any custom style whose name contains FeedbackToggle gets a 1.5% screen-width font,
            // which affects the answer grid in the Feedback tab.
            for (int sCount = 0; sCount < GUI.skin.customStyles.Length; sCount++)
            {
                if (GUI.skin.customStyles[sCount].name.Contains("FeedbackToggle"))
                {
                    GUI.skin.customStyles[sCount].fontSize = (int)(screenSize.width * 0.015f);
                }
            }
            // After a resize, the journey lines are cleaned up and a temporary line draw is
            // requested.
            NewGraph_API.CleanUpJourney(lineHolderArray);
            NewGraph_API.drawTempLine = true;

            leftPanelRect = new Rect(screenSize.width * 0.06f, screenSize.height * 0.115f, screenSize.width * 0.45f, screenSize.height * 0.755f);
            leftScrollPanelRect = new Rect(screenSize.width * 0.03f, screenSize.height * 0.175f, screenSize.width * 0.6f, screenSize.height * 0.755f);
            boxBackPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.15f, screenSize.width * 0.96f, screenSize.height * 0.85f - (screenSize.width * 0.02f));
            rightPanelRect = new Rect(screenSize.width * 0.65f, screenSize.height * 0.175f, screenSize.width * 0.3125f, screenSize.height * 0.75f);

            rightDialPanelRect = new Rect(screenSize.width * 0.7f, screenSize.height * 0.115f, screenSize.width * 0.41f, screenSize.height * 0.05f);
            dialPanelRect = new Rect(screenSize.width * 0.1f, -(screenSize.height * 0.05f), screenSize.width * 0.38f, screenSize.height * 0.64175f);

            altRightPanelRect = new Rect(screenSize.width * 0.34f, screenSize.height * 0.175f, screenSize.width * 0.64f, screenSize.height * 0.75f);

            teamButtonsWidth = leftScrollPanelRect.width * 0.95f;
            bottomPanelSpacer = rightPanelRect.height * 0.09f;

            // Tab width depends on the loaded data, so it is set only in states where
            // currentInsightData exists. A first insight shows 6 tabs and a later insight 7,
            // spread across the width minus a 2% margin on each side. On a 1280-wide screen that
            // gives 1228.8 / 6 = 204.8 or 1228.8 / 7 ≈ 175.5 pixels.
            if (internalState != InternalState.History && internalState != InternalState.Loading && internalState != InternalState.Init && internalState != InternalState.NoData)
            {
                if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                {
                    tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 6.0f;
                }
                else
                {
                    tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 7.0f;
                }
            }

            // The graph takes 90% of the left panel's height and is set up for 13 components.
            graphRect.SetSize(new Rect(0, 0, leftPanelRect.width, leftPanelRect.height * 0.9f));
            graphRect.InitGraph(13);

            tabButtonHeight = screenSize.height * 0.075f;

            glassPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f, screenSize.width * 0.96f, screenSize.height * 0.975f);
            newRightPanelRect = new Rect(screenSize.width * 0.02f, (screenSize.height * 0.165f) + (screenSize.width * 0.02f), screenSize.width * 0.94f, screenSize.height * 0.65f);
        }

        TextAnchor prevAlignment1 = GUI.skin.label.alignment;

        DoTitleBar(mainTitle);
        // The side gizmo is not drawn during the tutorial. When the profile's tutorialStep parses
        // to 0, the gizmo is drawn with its hamburger enabled. A non-numeric tutorialStep throws
        // here.
        if (!MCP.isTutorial)
        {
            if(Int32.Parse(MCP.userInfo.memberProfile.tutorialStep) == 0)
            {
                DoSideGizmo(true);
            }
            else
            {
                DoSideGizmo(false);
            }
        }

        switch (internalState)
        {
            // Shows a waiting box until Initialize completes; Update then switches to Loading.
            case InternalState.Init:
                // Initializing
                if (!initialized)
                    GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), "Getting your insight reports...", "BackPanel");
                break;

            // Shows a warning until the user confirms it, then loads the junior or the standard
            // launcher scene.
            case InternalState.NoData:

                if (DoPopUpBox("Warning", "Unfortunately there was a problem generating your Insight Report. You will now be returned to Insight where your assessements can be completed.", PopUpType.warning))
                {
                    if (MCP.isJunior)
                        Application.LoadLevel("Insight_Launcher_Jr");
                    else
                        Application.LoadLevel("Insight_Launcher");
                }
                break;

            // Waits until user info exists and no MCP transfer is running, then builds all the
            // view arrays in one pass and picks the first view. Each failed check below sets
            // NoData and returns from DoGUI at once, so the pop-ups and skin restoration at the
            // end of the method do not run on that pass.
            case InternalState.Loading:
                if (MCP.userInfo != null && MCP.isTransmitting == false)
                {
                    if (MCP.insightHistory != null)
                    {
                        insightData = JsonMapper.ToObject<InsightHistory>(MCP.insightHistory);
                        if (insightData == null || insightData.insightData == null)
                        {
                            Debug.Log("No Data found, Recalculate.");
                            internalState = InternalState.NoData;
                            return;
                        }

                        Debug.Log("MCP.insightHistoryLength: " + insightData.insightData.Length);

                        // If the history holds no more insights than the next required insight
                        // number and the server forces it, the user goes back to take it. For
                        // example, 2 insights with NextInsightNumber 2 and ForceInsight true leads
                        // to NoData.
                        if (insightData.insightData.Length <= MCP.insightStatus.NextInsightNumber && MCP.insightStatus.ForceInsight)
                        {
                            Debug.Log("Force user to do the next insight");
                            internalState = InternalState.NoData;
                            return;
                        }

                        // The profile's current insight number counts from 1 here. With 3 insights
                        // and currentInsightNumber "5", 3 ≤ 4, so recalcInsightNumber becomes 3
                        // and the screen goes to NoData. currentInsightNumber must parse as an
                        // integer.
                        if (insightData.insightData.Length <= Int32.Parse(MCP.userInfo.memberProfile.currentInsightNumber) - 1)
                        {
                            Debug.Log("Recalculate the last insight");
                            MCP.recalcInsightNumber = insightData.insightData.Length;
                            internalState = InternalState.NoData;
                            return;
                        }

                        // All three arrays get the same length as the history, so an index means
                        // the same insight in each. Only the array inside sortedInsightData is
                        // replaced; the wrapper object is reused.
                        insightHistory = new History_Entry[insightData.insightData.Length];
                        currentInsightData.currentInsightData = new CurrentInsightData[insightData.insightData.Length];
                        sortedInsightData.currentInsightData = new CurrentInsightData[insightData.insightData.Length];

                        for (int i = 0; i < insightData.insightData.Length; i++)
                        {
                            currentInsightData.currentInsightData[i] = new CurrentInsightData();
                            currentInsightData.currentInsightData[i].DateStamp = insightData.insightData[i].DateStamp;
                            currentInsightData.currentInsightData[i].Insight_Number = insightData.insightData[i].Insight_Number;
                            currentInsightData.currentInsightData[i].WorkingMemoryScore = insightData.insightData[i].WorkingMemoryScore;
                            currentInsightData.currentInsightData[i].WorkingMemoryDesc = insightData.insightData[i].WorkingMemoryDesc;

                            // Each course arrives as its own JSON string inside
                            // InsightData.Feedback and is parsed separately into TempFeedback.
                            List<TempFeedback> tempFeedback = new List<TempFeedback>();

                            for (int j = 0; j < insightData.insightData[i].Feedback.Count; j++)
                            {
                                TempFeedback tempTF = new TempFeedback();
                                tempTF = JsonMapper.ToObject<TempFeedback>(insightData.insightData[i].Feedback[j]);
                                tempFeedback.Add(tempTF);
                            }
                            currentInsightData.currentInsightData[i].feedback = new List<Feedback>();
                            for (int j = 0; j < tempFeedback.Count; j++)
                            {
                                // Copies the course's texts field by field. Component data is
                                // added separately, and the Group counts are left at zero in this
                                // view.
                                Feedback tempCID = new Feedback();
                                tempCID.CourseName = tempFeedback[j].CourseName;
                                tempCID.OpeningStatement = tempFeedback[j].OpeningStatement;
                                tempCID.ZingTipCat1 = tempFeedback[j].ZingTipCat1;
                                tempCID.ZingTips1 = tempFeedback[j].ZingTips1;
                                tempCID.ZingTipCat2 = tempFeedback[j].ZingTipCat2;
                                tempCID.ZingTips2 = tempFeedback[j].ZingTips2;
                                tempCID.ZingTipCat3 = tempFeedback[j].ZingTipCat3;
                                tempCID.ZingTips3 = tempFeedback[j].ZingTips3;
                                tempCID.BalanceName = tempFeedback[j].BalanceName;
                                tempCID.BalanceDesc = tempFeedback[j].BalanceDesc;
                                tempCID.ReactName = tempFeedback[j].ReactName;
                                tempCID.ReactDesc = tempFeedback[j].ReactDesc;
                                tempCID.APSName = tempFeedback[j].APSName;
                                tempCID.APSDesc = tempFeedback[j].APSDesc;
                                tempCID.VPSName = tempFeedback[j].VPSName;
                                tempCID.VPSDesc = tempFeedback[j].VPSDesc;
                                tempCID.Group1Name = tempFeedback[j].Group1Name;
                                tempCID.Group1Desc = tempFeedback[j].Group1Desc;
                                tempCID.Group2Name = tempFeedback[j].Group2Name;
                                tempCID.Group2Desc = tempFeedback[j].Group2Desc;
                                tempCID.Group3Name = tempFeedback[j].Group3Name;
                                tempCID.Group3Desc = tempFeedback[j].Group3Desc;
                                currentInsightData.currentInsightData[i].feedback.Add(tempCID);
                                currentInsightData.currentInsightData[i].feedback[j].ComponentList = new List<InsightComponent>();
                                // Folds the parallel lists into one InsightComponent per component
                                // name. Index k must be valid in every one of the lists.
                                for (int k = 0; k < tempFeedback[j].ComponentNames.Count; k++)
                                {
                                    InsightComponent tempIC = new InsightComponent();
                                    tempIC.ComponentNames = tempFeedback[j].ComponentNames[k];
                                    tempIC.ComponentDescription = tempFeedback[j].ComponentDescription[k];
                                    tempIC.ComponentScore = tempFeedback[j].ComponentScores[k];
                                    tempIC.ComponentGroupID = tempFeedback[j].ComponentGroupID[k];
                                    tempIC.InitialFeedback = tempFeedback[j].InitialFeedback[k];
                                    currentInsightData.currentInsightData[i].feedback[j].ComponentList.Add(tempIC);
                                }

                            }

                        }

                    }

                    // sortedInsightData gets its own Feedback and list objects but holds the same
                    // InsightComponent objects. The sort below therefore reorders only this view's
                    // lists, while the component fields stay shared. These Feedback objects carry
                    // only ComponentList, with no course names or texts.
                    for (int i = 0; i < insightData.insightData.Length; i++)
                    {
                        sortedInsightData.currentInsightData[i] = new CurrentInsightData();
                        sortedInsightData.currentInsightData[i].feedback = new List<Feedback>();
                        for (int j = 0; j < currentInsightData.currentInsightData[i].feedback.Count; j++)
                        {
                            Feedback tempFeedback = new Feedback();
                            sortedInsightData.currentInsightData[i].feedback.Add(tempFeedback);
                            sortedInsightData.currentInsightData[i].feedback[j].ComponentList = new List<InsightComponent>();
                            for (int k = 0; k < currentInsightData.currentInsightData[i].feedback[j].ComponentList.Count; k++)
                            {
                                InsightComponent tempIC = new InsightComponent();
                                tempIC = currentInsightData.currentInsightData[i].feedback[j].ComponentList[k];
                                sortedInsightData.currentInsightData[i].feedback[j].ComponentList.Add(tempIC);
                            }
                        }
                    }

                    for (int i = 0; i < insightData.insightData.Length; i++)
                    {
                        for (int j = 0; j < currentInsightData.currentInsightData[i].feedback.Count; j++)
                        {
                            // Orders components by ComponentScore, highest first, so scores 40,
                            // 85, 60 become 85, 60, 40. List.Sort is not stable, so components
                            // with equal scores may swap places.
                            sortedInsightData.currentInsightData[i].feedback[j].ComponentList.Sort((x, y) => y.ComponentScore.CompareTo(x.ComponentScore));


                        }
                    }
                    // Builds the view grouped by component group, which also carries the benchmark
                    // targets.
                    allDataGroups.currentInsightData = new CurrentInsightData[insightData.insightData.Length];
                    for (int i = 0; i < insightData.insightData.Length; i++)
                    {
                        allDataGroups.currentInsightData[i] = new CurrentInsightData();
                        allDataGroups.currentInsightData[i].feedback = new List<Feedback>();
                        for (int j = 0; j < currentInsightData.currentInsightData[i].feedback.Count; j++)
                        {
                            Feedback tempFeedback = new Feedback();
                            allDataGroups.currentInsightData[i].feedback.Add(tempFeedback);
                            allDataGroups.currentInsightData[i].feedback[j].ComponentList = new List<InsightComponent>();
                            allDataGroups.currentInsightData[i].feedback[j].Group1Name = currentInsightData.currentInsightData[i].feedback[j].Group1Name;
                            allDataGroups.currentInsightData[i].feedback[j].Group2Name = currentInsightData.currentInsightData[i].feedback[j].Group2Name;
                            allDataGroups.currentInsightData[i].feedback[j].Group3Name = currentInsightData.currentInsightData[i].feedback[j].Group3Name;

                            // Reads exactly 13 components per course, so each course must supply
                            // at least 13 or this throws; any extra components stay out of this
                            // view. The group number is written onto the shared component, so
                            // currentInsightData sees it too.
                            for (int k = 0; k < 13; k++)
                            {
                                InsightComponent tempIC = new InsightComponent();
                                tempIC = currentInsightData.currentInsightData[i].feedback[j].ComponentList[k];
                                // Only the exact strings "Group 1", "Group 2" and "Group 3" are
                                // recognised. Any other id leaves ComponentGroupIDint at 0, is not
                                // counted, and sorts ahead of group 1.
                                if (currentInsightData.currentInsightData[i].feedback[j].ComponentList[k].ComponentGroupID == "Group 1")
                                {
                                    tempIC.ComponentGroupIDint = 1;
                                    allDataGroups.currentInsightData[i].feedback[j].Group1Count += 1;
                                }
                                else if (currentInsightData.currentInsightData[i].feedback[j].ComponentList[k].ComponentGroupID == "Group 2")
                                {
                                    tempIC.ComponentGroupIDint = 2;
                                    allDataGroups.currentInsightData[i].feedback[j].Group2Count += 1;
                                }

                                else if (currentInsightData.currentInsightData[i].feedback[j].ComponentList[k].ComponentGroupID == "Group 3")
                                {
                                    tempIC.ComponentGroupIDint = 3;
                                    allDataGroups.currentInsightData[i].feedback[j].Group3Count += 1;
                                }

                                allDataGroups.currentInsightData[i].feedback[j].ComponentList.Add(tempIC);
                            }

                            allDataGroups.currentInsightData[i].feedback[j].CourseName = currentInsightData.currentInsightData[i].feedback[j].CourseName;
                            // These insight-level fields are written once per course, and every
                            // iteration writes the same values.
                            allDataGroups.currentInsightData[i].DateStamp = currentInsightData.currentInsightData[i].DateStamp;
                            allDataGroups.currentInsightData[i].WorkingMemoryScore = currentInsightData.currentInsightData[i].WorkingMemoryScore;
                            allDataGroups.currentInsightData[i].WorkingMemoryDesc = currentInsightData.currentInsightData[i].WorkingMemoryDesc;
                            allDataGroups.currentInsightData[i].Insight_Number = currentInsightData.currentInsightData[i].Insight_Number;

                            // Orders components by group number, ascending, so group ints 3, 1, 2,
                            // 1 become 1, 1, 2, 3. Within a group, the unstable sort may change
                            // the server order.
                            allDataGroups.currentInsightData[i].feedback[j].ComponentList.Sort((x, y) => x.ComponentGroupIDint.CompareTo(y.ComponentGroupIDint));
                        }
                    }

                    // Carries a benchmark target from insight to insight for each course index and
                    // component position. Scores are clamped to the range 10 to 100. A score of 5
                    // becomes 10, giving currentTarget = 0.10 and currentPot =
                    // CalculatePotentialScore(10). The first insight, or a history of only one
                    // insight, always takes currentPot.
                    for (int i = 0; i < insightData.insightData.Length; i++)
                    {
                        for (int j = 0; j < allDataGroups.currentInsightData[i].feedback.Count; j++)
                        {
                            for (int k = 0; k < allDataGroups.currentInsightData[i].feedback[j].ComponentList.Count; k++)
                            {
                                float currentTarget = Mathf.Clamp((float)allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].ComponentScore, 10.0f, 100.0f) / 100.0f;
                                float currentPot = NewGraph_API.CalculatePotentialScore(Mathf.Clamp((float)allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].ComponentScore, 10.0f, 100.0f));
                                if (i == 0 || insightData.insightData.Length == 1)
                                {
                                    allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BenchmarkTarget = currentPot;
                                }
                                else
                                {
                                    // When the previous insight has this course index, the
                                    // component at the same position is compared. If this
                                    // insight's currentTarget is higher than the earlier
                                    // BenchmarkTarget, the target becomes currentPot and
                                    // BrokenTarget is set; otherwise the earlier target is
                                    // inherited. A course index that the previous insight lacks
                                    // starts fresh from currentPot.
                                    if (allDataGroups.currentInsightData[i - 1].feedback.Count > j)
                                    {
                                        if (currentTarget > allDataGroups.currentInsightData[i - 1].feedback[j].ComponentList[k].BenchmarkTarget)
                                        {
                                            Debug.Log("(" + i + ") (" + k + ")" + allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].ComponentNames + " Target Has Been Broken. Old Target: " + allDataGroups.currentInsightData[i - 1].feedback[j].ComponentList[k].BenchmarkTarget + " Current Score: " + currentTarget + " New Target: " + currentPot);
                                            allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BenchmarkTarget = currentPot;
                                            allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BrokenTarget = true;
                                        }
                                        else
                                        {
                                            if (i == 2)
                                            {
                                                Debug.Log("Didn't break target");
                                            }
                                            allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BenchmarkTarget = allDataGroups.currentInsightData[i - 1].feedback[j].ComponentList[k].BenchmarkTarget;
                                            allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BrokenTarget = false;
                                        }
                                    }
                                    else
                                    {
                                        allDataGroups.currentInsightData[i].feedback[j].ComponentList[k].BenchmarkTarget = currentPot;
                                    }
                                }
                            }
                        }

                    }

                    // Creates one History_Entry per insight, in server order. Insight_Number must
                    // parse as an integer, and 0 marks the first insight.
                    int entryCnt = 0;
                    foreach (InsightData data in insightData.insightData)
                    {
                        insightHistory[entryCnt] = new History_Entry();
                        insightHistory[entryCnt].completed = true;
                        insightHistory[entryCnt].date = data.DateStamp;
                        insightHistory[entryCnt].Insight_Number = data.Insight_Number;
                        if (Int32.Parse(data.Insight_Number) == 0)
                        {
                            insightHistory[entryCnt].name = "First Insight";
                        }
                        else
                        {
                            insightHistory[entryCnt].name = "Insight";
                        }
                        entryCnt++;
                    }
                    // Opens on the most recent insight, the last one in the array. The clamp to 0
                    // matters only for an empty history.
                    selectedHistoryEntry = insightData.insightData.Length - 1;
                    if (selectedHistoryEntry < 0)
                    {
                        selectedHistoryEntry = 0;
                    }
                    // Any journey lines left over are cleaned up once before the first view is
                    // chosen.
                    if (cleanUpJourney == true)
                    {
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                        cleanUpJourney = false;
                    }

                    // Uses the same view setup as the History list and Back. A first insight opens
                    // on Results with 6 tabs and, outside the tutorial, the count sound looping. A
                    // later insight opens on Journey with 7 tabs and all three journeyState flags
                    // set.
                    if (MCP.isTransmitting == false)
                    {
                        if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                        {
                            graphInternalState = GraphInternalState.Results;
                            if (!MCP.isTutorial)
                            {
                                NewGraph_API.restartWorkingMem = true;
                                if (lineHolderArray[0] == null)
                                {
                                    NewGraph_API.drawTempLine = true;
                                }
                                if (sndManager.IsSoundPlaying(count) == false)
                                {
                                    sndManager.PlaySoundLooped(count);
                                }
                            }
                            tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 6.0f;
                        }
                        else
                        {
                            tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 7.0f;
                            graphInternalState = GraphInternalState.Journey;
                            if (lineHolderArray[0] == null)
                            {
                                NewGraph_API.drawTempLine = true;
                            }
                            NewGraph_API.journeyState.Mindset = true;
                            NewGraph_API.journeyState.Rapport = true;
                            NewGraph_API.journeyState.Differentiators = true;
                        }

                        // With more than one insight the user picks one from History; a single
                        // insight opens straight in Graph.
                        if (insightHistory.Length > 1)
                        {
                            internalState = InternalState.History;
                        }
                        else
                        {
                            currentHistory = insightHistory[selectedHistoryEntry];
                            internalState = InternalState.Graph;
                        }
                    }
                }
                break;

            // A single button that moves to History; it is ignored while the side gizmo is open.
            case InternalState.CoursePicker:
                if (DoButton(new Rect(screenSize.width * 0.4f, screenSize.height * 0.45f, screenSize.width * 0.2f, screenSize.height * 0.1f), "Graph", "MainButton", true) && !isSideGizmoVisible)
                {
                    internalState = InternalState.History;
                }
                break;

            // Draws the same tab row as the Graph state while ZingBoostersFeedback draws the
            // content. Each tab first checks that no NewGraph_API pop-up and no side gizmo is
            // open. It then stops sounds, switches state and disables the boosters component.
            case InternalState.Boosters:

                // runningX moves right by one tabButtonWidth per tab drawn. With 7 tabs of 175.5
                // pixels, the last tab starts near 1053.
                float runningX = 0.0f;
                boosterFeedback.enabled = true;

                GUI.BeginGroup(glassPanelRect);

                // My Journey appears only for later insights. For a first insight, Insight Results
                // becomes the left-edge tab in its place.
                if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number != "0")
                {
                    if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "My Journey", "TabLeftMain", true))
                    {
                        if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                        {
                            StopSounds();
                            if (lineHolderArray[0] == null)
                            {
                                NewGraph_API.drawTempLine = true;
                                setLineArray = true;
                            }
                            graphInternalState = GraphInternalState.Journey;
                            internalState = InternalState.Graph;
                            boosterFeedback.enabled = false;
                        }
                    }
                    runningX += tabButtonWidth;
                }
                if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                {
                    if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabLeftMain", true))
                    {
                        if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                        {
                            StopSounds();
                            NewGraph_API.restartWorkingMem = true;
                            NewGraph_API.restartResultBars = true;
                            if (sndManager.IsSoundPlaying(count) == false)
                            {
                                sndManager.PlaySoundLooped(count);
                            }
                            graphInternalState = GraphInternalState.Results;
                            internalState = InternalState.Graph;
                            boosterFeedback.enabled = false;
                        }
                    }
                }
                else
                {
                    if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabCenterMain", true))
                    {
                        if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                        {
                            StopSounds();
                            NewGraph_API.restartWorkingMem = true;
                            NewGraph_API.restartResultBars = true;
                            if (sndManager.IsSoundPlaying(count) == false)
                            {
                                sndManager.PlaySoundLooped(count);
                            }
                            graphInternalState = GraphInternalState.Results;
                            internalState = InternalState.Graph;
                            boosterFeedback.enabled = false;
                        }
                    }
                }

                runningX += tabButtonWidth;

                // Raises NewGraph_API's potential-group and feedback flags before the Potential
                // tab draws.
                if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "My Potential", "TabCenterMain", true))
                {
                    if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                    {
                        StopSounds();
                        NewGraph_API.pickPotGroups = true;
                        NewGraph_API.getFeedbackOnFeedback = true;
                        graphInternalState = GraphInternalState.Potential;
                        internalState = InternalState.Graph;
                        boosterFeedback.enabled = false;
                    }
                }

                runningX += tabButtonWidth;

                // Personal Bests resets the dials so they animate again from the start of that
                // tab.
                if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "Personal Bests", "TabCenterMain", true))
                {
                    if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                    {
                        StopSounds();
                        NewGraph_API.ResetDials();
                        graphInternalState = GraphInternalState.Bests;
                        internalState = InternalState.Graph;
                        boosterFeedback.enabled = false;
                    }
                }

                runningX += tabButtonWidth;

                // Zing Boosters is drawn in the magenta style, which marks the active tab.
                if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "Zing Boosters", "TabCenterMagenta", true))
                {
                    if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                    {
                    }
                }

                runningX += tabButtonWidth;

                // History pushes Boosters so that Back returns here. Unlike the Graph state's
                // History button, it pushes nothing onto prevViewedHistory.
                if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "History", "TabCenterMain", true))
                {
                    if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.History;
                        NewGraph_API.restartResultBars = true;
                        sndManager.StopLoopedSound(count);
                        boosterFeedback.enabled = false;
                    }
                }

                runningX += tabButtonWidth;

                // Opens the printer-friendly report for the user's guid in the browser and then
                // returns to the Graph state.
                if (DoButton(new Rect(runningX, 0.0f, tabButtonWidth, tabButtonHeight), "Printer Friendly", "TabRightMain", true))
                {
                    if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !isSideGizmoVisible)
                    {
                        StopSounds();
                        string url = MCP.serverURL + "Cortex/InsightFeedback/InsightFeedback2015.php?id=" + MCP.userInfo.guid;
                        Debug.Log(url);
                        Application.OpenURL(url);
                        internalState = InternalState.Graph;
                        boosterFeedback.enabled = false;
                    }
                }

                GUI.EndGroup();

                break;

            // Draws the insight list in a scroll view on the left and a hint on the right. Picking
            // a row selects that insight and sets up the Graph state the same way Loading does.
            case InternalState.History:
                mainTitle = "ZingUp Report";

                // Journey lines left over from a Journey view are cleaned up once on entry.
                if (cleanUpJourney == true)
                {
                    NewGraph_API.CleanUpJourney(lineHolderArray);
                    cleanUpJourney = false;
                }
                GUI.Box(boxBackPanelRect, string.Empty, "BackPanel");

                GUI.BeginGroup(leftScrollPanelRect);

                // The scroll content is scrollAreaHeight tall only when the rows measured on the
                // last pass reach the panel height; otherwise it is exactly the panel height and
                // nothing scrolls. The first pass measured nothing, so it uses the panel height.
                if (scrollAreaHeight >= leftScrollPanelRect.height)
                {
                    GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
                    scrollPosition = GUI.BeginScrollView(new Rect(0, leftScrollPanelRect.height * 0.0f, leftScrollPanelRect.width, leftScrollPanelRect.height * 1.0f), scrollPosition, new Rect(0.0f, 0.0f, rightPanelRect.width * 0.87f, scrollAreaHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
                    GUI.color = Color.white;
                }
                else
                {
                    GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
                    scrollPosition = GUI.BeginScrollView(new Rect(0, leftScrollPanelRect.height * 0.0f, leftScrollPanelRect.width, leftScrollPanelRect.height * 1.0f), scrollPosition, new Rect(0.0f, 0.0f, rightPanelRect.width * 0.87f, leftScrollPanelRect.height), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
                    GUI.color = Color.white;
                }

                float scrollAreaLeft = 0.0f;
                int cnt = 0;
                foreach (History_Entry entry in insightHistory)
                {
                    if (entry != null)
                    {
                        // An invisible button covers each row and is 10% of the panel tall. Clicks
                        // are ignored during the tutorial and while the side gizmo is open.
                        if (DoButton(new Rect(0.0f, scrollAreaLeft, leftScrollPanelRect.width, leftScrollPanelRect.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial && !isSideGizmoVisible)
                        {
                            StopSounds();
                            prevStates.Add(internalState);
                            // cnt counts only non-null entries. It matches the array index because
                            // Loading fills every slot.
                            selectedHistoryEntry = cnt;
                            graphRect.InitGraph();
                            if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                            {
                                tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 6.0f;
                                graphInternalState = GraphInternalState.Results;
                                NewGraph_API.restartWorkingMem = true;
                                if (lineHolderArray[0] == null)
                                {
                                    NewGraph_API.drawTempLine = true;
                                }
                                if (sndManager.IsSoundPlaying(count) == false)
                                {
                                    sndManager.PlaySoundLooped(count);
                                }
                            }
                            else
                            {
                                tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 7.0f;
                                graphInternalState = GraphInternalState.Journey;
                                if (lineHolderArray[0] == null)
                                {
                                    NewGraph_API.drawTempLine = true;
                                }
                                NewGraph_API.journeyState.Mindset = true;
                                NewGraph_API.journeyState.Rapport = true;
                                NewGraph_API.journeyState.Differentiators = true;
                            }

                            // currentHistory becomes the entry that the Graph state's History
                            // button later pushes onto prevViewedHistory.
                            currentHistory = entry;

                            internalState = InternalState.Graph;
                        }
                        GUI.skin.label.alignment = TextAnchor.UpperLeft;

                        // Builds an ordinal label from Insight_Number, which counts from 0. "0"
                        // gives 1st, "1" gives 2nd and "2" gives 3rd. Any other value n gives n +
                        // 1 followed by "th", so "4" gives 5th.
                        string tempIndexString = string.Empty;
                        int tempIndex = Int32.Parse(entry.Insight_Number);

                        if (entry.Insight_Number == "0")
                        {
                            tempIndex = tempIndex + 1;
                            tempIndexString = tempIndex.ToString() + "st";
                        }
                        else if (entry.Insight_Number == "1")
                        {
                            tempIndex = tempIndex + 1;
                            tempIndexString = tempIndex.ToString() + "nd";
                        }
                        else if (entry.Insight_Number == "2")
                        {
                            tempIndex = tempIndex + 1;
                            tempIndexString = tempIndex.ToString() + "rd";
                        }
                        else
                        {
                            tempIndex = tempIndex + 1;

                            tempIndexString = tempIndex.ToString() + "th";
                        }

                        GUI.Label(new Rect(leftScrollPanelRect.width * 0.1f, scrollAreaLeft + (leftScrollPanelRect.height * 0.03f), leftScrollPanelRect.width * 0.5f, leftScrollPanelRect.height * 0.1f), tempIndexString + " Insight", "MainLabelLeft");

                        // The date is read as year-month-day before the first space. A missing
                        // part, a non-numeric part or an impossible date throws inside the try,
                        // and dashes are shown instead.
                        string[] dateSplitSpace = entry.date.Split(' ');
                        string[] dateString = dateSplitSpace[0].Split('-');
                        DateTime stampedDate;
                        string dateOutput;
                        try
                        {
                            stampedDate = new DateTime(Int32.Parse(dateString[0]), Int32.Parse(dateString[1]), Int32.Parse(dateString[2]));
                            dateOutput = GetDateString(stampedDate);
                        }
                        catch (Exception)
                        {
                            dateOutput = "---------";
                        }

                        GUI.Label(new Rect(leftScrollPanelRect.width * 0.5f, scrollAreaLeft + (leftScrollPanelRect.height * 0.03f), leftScrollPanelRect.width * 0.5f, leftScrollPanelRect.height * 0.1f), dateOutput, "MainLabelLeft");

                        // Rows advance by 12.5% of the panel height, leaving a gap below each
                        // 10%-tall button, and the total becomes scrollAreaHeight for the next
                        // pass. For example, 4 insights on a 543.6-pixel panel give 4 × 67.95 =
                        // 271.8.
                        scrollAreaLeft += leftScrollPanelRect.height * 0.125f;
                        cnt++;
                    }
                }

                GUI.EndScrollView();

                scrollAreaHeight = scrollAreaLeft;
                GUI.EndGroup();

                GUI.BeginGroup(rightPanelRect);
                // The hint and icon fill the right-hand panel beside the list.
                GUI.Label(new Rect(0.0f, leftScrollPanelRect.height * 0.03f, rightPanelRect.width, bottomPanelSpacer), "Click on an Insight to view your feedback.", "MainLabelLeft");
                GUI.DrawTexture(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 0.0f, bottomPanelSpacer, bottomPanelSpacer), resourcesIconImage, ScaleMode.ScaleToFit);
                GUI.EndGroup();

                // Clearing tabInit makes Graph rebuild feedbackAreasList when a first insight is
                // opened again.
                tabInit = false;

                break;

            // Draws the report panel, a row of course tabs and the state tabs. Only the tab
            // matching graphInternalState draws its content and uses the magenta style.
            case InternalState.Graph:

                GUI.Box(new Rect(screenSize.width * 0.02f, (screenSize.height * 0.175f) + (screenSize.width * 0.02f), screenSize.width * 0.96f, screenSize.height - ((screenSize.height * 0.175f) + (screenSize.width * 0.02f)) - (screenSize.width * 0.02f)), string.Empty, "BackPanelCyanOutline");

                float runningTabLength = 0.0f;
                int feedbackAreas = currentInsightData.currentInsightData[selectedHistoryEntry].feedback.Count;
                // Local reference to this screen, passed to the NewGraph_API draw calls.
                NewInsightFeedback_Screen newInsightFeedback_Screen = this;

                mainTitle = "ZingUp Report";

                // For a first insight, builds one FeedbackArea per course, holding 13 unanswered
                // Choices named after the course's components in server order, and then forces the
                // Results tab. tabInit stops this from running again until the History list clears
                // it.
                if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0" && tabInit == false)
                {
                    feedbackAreasList = new List<FeedbackArea>();
                    for (int i = 0; i < feedbackAreas; i++)
                    {
                        FeedbackArea tmpFeedbackArea = new FeedbackArea();
                        tmpFeedbackArea.choices = new List<Choices>();
                        tmpFeedbackArea.courseName = currentInsightData.currentInsightData[selectedHistoryEntry].feedback[i].CourseName;
                        tmpFeedbackArea.insightNumber = (selectedHistoryEntry+1);
                        for (int j = 0; j < 13; j++)
                        {
                            Choices tmpChoices = new Choices();
                            tmpChoices.componentName = currentInsightData.currentInsightData[selectedHistoryEntry].feedback[i].ComponentList[j].ComponentNames;
                            tmpFeedbackArea.choices.Add(tmpChoices);
                        }
                        feedbackAreasList.Add(tmpFeedbackArea);
                    }
                    graphInternalState = GraphInternalState.Results;
                    tabInit = true;
                }
                GUI.BeginGroup(glassPanelRect);
                // Course tabs share 99.5% of the glass panel width equally. With 3 courses on a
                // 1280-wide screen, each tab is 1228.8 × 0.995 / 3 ≈ 407.6 pixels.
                float courseTabsWidth = (glassPanelRect.width * 0.995f) / feedbackAreas;

                float courseTabsHeight = tabButtonHeight * 0.9f;
                float courseTabsYOffset = (screenSize.height * 0.08f) + (screenSize.width * 0.02f);
                float courseTabsXOffset = glassPanelRect.width * 0.0025f;

                // Bests and Challenges show only the first course. The width was already computed
                // from the full course count, so the single tab keeps that width.
                if (graphInternalState == GraphInternalState.Bests || graphInternalState == GraphInternalState.Challenges)
                {
                    feedbackAreas = 1;
                    courseSelected = 0;
                }

                // On every pass spent on any tab other than Journey, the journey lines are cleaned
                // up.
                if(graphInternalState != GraphInternalState.Journey)
                {
                    NewGraph_API.CleanUpJourney(lineHolderArray);
                }

                GUI.Box(new Rect(glassPanelRect.width * 0.0025f, courseTabsYOffset, glassPanelRect.width * 0.995f, courseTabsHeight), string.Empty, "BoxCenterBlue");

                for (int j = 0; j < feedbackAreas; j++)
                {
                    if (courseSelected == j)
                    {
                        if (DoButton(new Rect(courseTabsXOffset, courseTabsYOffset, courseTabsWidth, courseTabsHeight), currentInsightData.currentInsightData[selectedHistoryEntry].feedback[j].CourseName, "MainButtonWhite", true) && !isSideGizmoVisible)
                        {
                            StopSounds();
                        }
                    }
                    else if (DoButton(new Rect(courseTabsXOffset, courseTabsYOffset, courseTabsWidth, courseTabsHeight), currentInsightData.currentInsightData[selectedHistoryEntry].feedback[j].CourseName, "TransparentButtonWhite", true) && !isSideGizmoVisible)
                    {
                        StopSounds();
                        if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !MCP.isTutorial)
                        {
                            courseSelected = j;
                            NewGraph_API.pickPotGroups = true;
                            NewGraph_API.getFeedbackOnFeedback = true;
                            NewGraph_API.pickResultsGroups = true;
                            NewGraph_API.pickJourneyGroups = true;
                        }
                    }
                    
                    courseTabsXOffset += courseTabsWidth;
                }
                GUI.color = Color.white;
                NewGraph_API.courseSelected = courseSelected;

                GUI.color = Color.white;

                // My Journey is offered for later insights, and to trial users even on a first
                // insight.
                if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number != "0" || MCP.userInfo.isTrial == "1")
                {
                    if (graphInternalState == GraphInternalState.Journey)
                    {
                        GUI.BeginGroup(newRightPanelRect);
                        // Passes the per-insight views, allDataGroups in two argument slots and
                        // the cached line transforms. Afterwards cleanUpJourney is raised if a
                        // line holder exists, and setLineArray makes Update re-cache the lines on
                        // the next frame.
                        NewGraph_API.DrawJourney(newRightPanelRect, currentInsightData.currentInsightData[selectedHistoryEntry], journeyColours, newInsightFeedback_Screen, compGroups, lineParent, lineArray, currentInsightData.currentInsightData, sortedInsightData.currentInsightData, MCP.userInfo.isTrial, selectedHistoryEntry, lineHolderArray, allDataGroups.currentInsightData, glassPanelRect, allDataGroups.currentInsightData, courseSelected);
                        if(lineHolderArray[0] != null)
                        {
                            cleanUpJourney = true;
                        }
                        setLineArray = true;
                        GUI.EndGroup();
                        if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "My Journey", "TabLeftMagenta", true) && !isSideGizmoVisible)
                        {
                            StopSounds();
                        }
                        runningTabLength += tabButtonWidth;
                    }
                    else
                    {
                        if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "My Journey", "TabLeftMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                        {
                            StopSounds();
                            if (lineHolderArray[0] == null)
                            {
                                NewGraph_API.drawTempLine = true;
                                setLineArray = true;
                            }
                            graphInternalState = GraphInternalState.Journey;
                        }
                        runningTabLength += tabButtonWidth;
                    }
                }

                // trip holds off drawing for the first Results pass. After that DrawResultBars
                // runs on every pass, and once it returns false while the count sound is looping,
                // the sound is stopped.
                if (graphInternalState == GraphInternalState.Results)
                {
                    if(cleanUpJourney == true)
                    {
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                        cleanUpJourney = false;
                    }
                    GUI.BeginGroup(newRightPanelRect);
                    if (trip == true)
                    {
                        bool result = NewGraph_API.DrawResultBars(newRightPanelRect, allDataGroups.currentInsightData, selectedHistoryEntry, courseSelected, newInsightFeedback_Screen);
                        if (sndManager.IsSoundPlaying(count) && result == false)
                        {
                            sndManager.StopLoopedSound(count);
                        }
                    }
                    else
                    {
                        trip = true;
                    }
                    GUI.EndGroup();
                    // For a first insight this is the left-edge tab, because My Journey was not
                    // drawn.
                    if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                    {
                        if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabLeftMagenta", true) && !isSideGizmoVisible)
                        {
                        }
                    }
                    else if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabCenterMagenta", true) && !isSideGizmoVisible)
                    {
                    }
                    runningTabLength += tabButtonWidth;
                }
                else
                {
                    if (currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
                    {
                        // Reopening Results restarts its animations and the count sound, but only
                        // when no pop-up, side gizmo or tutorial is active.
                        if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabLeftMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                        {
                            StopSounds();
                            NewGraph_API.restartWorkingMem = true;
                            NewGraph_API.restartResultBars = true;
                            if (sndManager.IsSoundPlaying(count) == false)
                            {
                                sndManager.PlaySoundLooped(count);
                            }
                            graphInternalState = GraphInternalState.Results;
                        }
                    }
                    else if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Insight Results", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        StopSounds();
                        NewGraph_API.restartWorkingMem = true;
                        NewGraph_API.restartResultBars = true;
                        if (sndManager.IsSoundPlaying(count) == false)
                        {
                            sndManager.PlaySoundLooped(count);
                        }
                        graphInternalState = GraphInternalState.Results;
                    }
                    runningTabLength += tabButtonWidth;
                }

                if (graphInternalState == GraphInternalState.Potential)
                {
                    if (cleanUpJourney == true)
                    {
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                        cleanUpJourney = false;
                    }

                    GUI.BeginGroup(newRightPanelRect);
                    // DrawPotential receives the selected insight from both currentInsightData and
                    // allDataGroups, together with the whole history.
                    NewGraph_API.DrawPotential(newRightPanelRect, currentInsightData.currentInsightData[selectedHistoryEntry], currentInsightData.currentInsightData, allDataGroups.currentInsightData[selectedHistoryEntry], selectedHistoryEntry, courseSelected, newInsightFeedback_Screen);
                    GUI.EndGroup();

                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "My Potential", "TabCenterMagenta", true) && !isSideGizmoVisible)
                    {
                        StopSounds();
                    }
                    runningTabLength += tabButtonWidth;
                }
                else
                {
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "My Potential", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        StopSounds();
                        NewGraph_API.pickPotGroups = true;
                        NewGraph_API.getFeedbackOnFeedback = true;
                        graphInternalState = GraphInternalState.Potential;
                    }
                    runningTabLength += tabButtonWidth;
                }

                if (graphInternalState == GraphInternalState.Bests)
                {
                    if (cleanUpJourney == true)
                    {
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                        cleanUpJourney = false;
                    }

                    GUI.BeginGroup(newRightPanelRect);
                    // DrawBests receives the selected course's four name and description pairs.
                    // AnimateDials receives the score, minimum and maximum strings from the raw
                    // insightData, parsed with float.Parse on every pass, so they must be numeric
                    // in the current culture's format.
                    NewGraph_API.DrawBests(newRightPanelRect, pivotPoint,currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].BalanceName, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].BalanceDesc, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ReactName, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ReactDesc, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].APSName, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].APSDesc, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].VPSName, currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].VPSDesc, newInsightFeedback_Screen);
                    NewGraph_API.AnimateDials(rightDialPanelRect, screenSize, dialPanelRect, float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Score), float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Min), float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Max), float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Score), float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Min), float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Max), float.Parse(insightData.insightData[selectedHistoryEntry].APS_Score), float.Parse(insightData.insightData[selectedHistoryEntry].APS_Min), float.Parse(insightData.insightData[selectedHistoryEntry].APS_Max), float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Score), float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Min), float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Max));
                    GUI.EndGroup();

                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Personal Bests", "TabCenterMagenta", true) && !isSideGizmoVisible)
                    {

                    }
                    runningTabLength += tabButtonWidth;
                }
                else
                {
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Personal Bests", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        StopSounds();
                        NewGraph_API.ResetDials();
                        graphInternalState = GraphInternalState.Bests;
                    }
                    runningTabLength += tabButtonWidth;
                }
                if (graphInternalState == GraphInternalState.Challenges)
                {
                    if (cleanUpJourney == true)
                    {
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                        cleanUpJourney = false;
                    }

                    GUI.BeginGroup(newRightPanelRect);
                    // Draws challenges for the selected insight inside the report panel.
                    NewGraph_API.DrawChallenges(newRightPanelRect, currentInsightData.currentInsightData[selectedHistoryEntry]);
                    GUI.EndGroup();
                }

                if (graphInternalState == GraphInternalState.Feedback)
                {
                    // Measures the content height before drawing. Each component adds 30% of the
                    // panel height for its answer row and spacing, plus the height of its name and
                    // of its feedback wrapped at 90% width. One more 30% is added for the Submit
                    // button.
                    float contentSize = 0.0f;
                    float scrollPos = 0.0f;

                    // Dynamically get the height of the scrollable content

                    for (int k = 0; k < 13; k++)
                    {
                        contentSize += (newRightPanelRect.height * 0.3f);
                        contentSize += GUI.skin.label.CalcSize(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[k].ComponentNames)).y;
                        // wordWrap is on only while measuring the feedback, so CalcHeight wraps at
                        // the given width. It is then switched off again.
                        GUI.skin.label.wordWrap = true;
                        contentSize += GUI.skin.label.CalcHeight(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[k].InitialFeedback), newRightPanelRect.width * 0.9f);
                        GUI.skin.label.wordWrap = false;
                    }
                    contentSize += newRightPanelRect.height * 0.3f;


                    GUI.BeginGroup(newRightPanelRect);
                    // Uses the measured contentSize with an always-visible vertical scrollbar. The
                    // content is 95% of the panel wide, so the scrollbar has room.
                    scrollPosition = GUI.BeginScrollView(new Rect(0.0f, 0.0f, newRightPanelRect.width, newRightPanelRect.height), scrollPosition, new Rect(0.0f, 0.0f, newRightPanelRect.width * 0.95f, contentSize), false, true);
                    for (int j = 0; j < 13; j++)
                    {

                        GUI.color = new Color(0.0586f, 0.227f, 0.297f);
                        GUI.Label(new Rect(newRightPanelRect.width * 0.05f, scrollPos, GUI.skin.label.CalcSize(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].ComponentNames)).x, GUI.skin.label.CalcSize(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].ComponentNames)).y), currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].ComponentNames);
                        scrollPos += GUI.skin.label.CalcSize(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].ComponentNames)).y;
                        GUI.skin.label.wordWrap = true;
                        FontStyle prevFontStyle = GUI.skin.label.fontStyle;
                        GUI.skin.label.fontStyle = FontStyle.Italic;
                        GUI.Label(new Rect(newRightPanelRect.width * 0.05f, scrollPos, newRightPanelRect.width * 0.9f, GUI.skin.label.CalcHeight(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].InitialFeedback), newRightPanelRect.width * 0.9f)), currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].InitialFeedback);
                        scrollPos += GUI.skin.label.CalcHeight(new GUIContent(currentInsightData.currentInsightData[selectedHistoryEntry].feedback[courseSelected].ComponentList[j].InitialFeedback), newRightPanelRect.width * 0.9f);
                        GUI.skin.label.wordWrap = false;
                        GUI.skin.label.fontStyle = prevFontStyle;
                        GUI.color = Color.white;


                        // A five-column grid over the options, where -1 shows no selection. A
                        // changed value plays the click sound and is then stored back into the
                        // choice.
                        tempFeedbackChoice = GUI.SelectionGrid(new Rect(newRightPanelRect.width * 0.05f, scrollPos, newRightPanelRect.width * 0.9f, newRightPanelRect.height * 0.2f), feedbackAreasList[courseSelected].choices[j].feedbackChoice, feedbackAreasList[courseSelected].choices[j].feedbackOptions, 5, "FeedbackToggle");


                        if (tempFeedbackChoice != feedbackAreasList[courseSelected].choices[j].feedbackChoice)
                        {
                            sndManager.PlayOneShotSound(buttonClick, false);
                            Debug.Log("CHANGED");
                        }

                        feedbackAreasList[courseSelected].choices[j].feedbackChoice = tempFeedbackChoice;

                        scrollPos += newRightPanelRect.height * 0.3f;
                    }

                    // Submit appends, for each course, a new FeedbackArea holding only the
                    // answered choices; courses with no answers are left out. The Choices objects
                    // are shared with feedbackAreasList, and every press adds another set to
                    // setFeedbackAreas.
                    if (DoButton(new Rect(newRightPanelRect.width * 0.5f - (newRightPanelRect.width * 0.15f), scrollPos, newRightPanelRect.width * 0.3f, newRightPanelRect.height * 0.15f), "Submit", "TabCenterMain", true) && !isSideGizmoVisible)
                    {
                        for (int i = 0; i < feedbackAreas; i++)
                        {
                            FeedbackArea tmpFeedbackArea = new FeedbackArea();
                            tmpFeedbackArea.choices = new List<Choices>();
                            for (int j = 0; j < 13; j++)
                            {
                                if (feedbackAreasList[i].choices[j].feedbackChoice != -1)
                                {
                                    tmpFeedbackArea.choices.Add(feedbackAreasList[i].choices[j]);
                                }
                            }
                            tmpFeedbackArea.courseName = currentInsightData.currentInsightData[selectedHistoryEntry].feedback[i].CourseName;
                            tmpFeedbackArea.insightNumber = (selectedHistoryEntry+1);
                            if (tmpFeedbackArea.choices.Count > 0)
                            {
                                setFeedbackAreas.Add(tmpFeedbackArea);
                            }
                        }
                        if (setFeedbackAreas.Count <= 0)
                        {
                            Debug.Log("Feedback on Feedback was Empty");
                        }
                    }

                    GUI.EndGroup();
                    GUI.EndScrollView();

                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Feedback", "MainButton", true) && !isSideGizmoVisible)
                    {

                    }
                }
                // Continue is shown while the profile's current insight number is 0, and it runs
                // Back.
                if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) == 0)
                {
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Continue", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        Back();
                    }
                }

                // Trial users get a Get Started tab that opens the site's courses page. Everyone
                // else gets Zing Boosters and History.
                if (MCP.userInfo.isTrial == "1")
                {
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Get Started", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        string url = MCP.siteURL + "courses.php";
                        Application.OpenURL(url);
                    }
                }
                else
                {
                    // Switches to Boosters and clears the journey lines, which that state does not
                    // draw. No state is pushed onto prevStates.
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Zing Boosters", "TabCenterMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                    {
                        StopSounds();
                        internalState = InternalState.Boosters;
                        NewGraph_API.CleanUpJourney(lineHolderArray);
                    }

                    runningTabLength += tabButtonWidth;

                    // Records both the state and the insight being viewed, so Back can reopen it.
                    // The sound stops even when the inner check refuses the switch.
                    if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "History", "TabCenterMain", true) && !isSideGizmoVisible)
                    {
                        StopSounds();
                        if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !MCP.isTutorial)
                        {
                            prevStates.Add(internalState);
                            prevViewedHistory.Add(currentHistory);
                            internalState = InternalState.History;
                            NewGraph_API.restartResultBars = true;
                        }
                    }

                    runningTabLength += tabButtonWidth;
                }

                TextAnchor prevAlignment = GUI.skin.GetStyle("SmallLabelLeftWhite").alignment;
                GUI.skin.GetStyle("SmallLabelLeftWhite").alignment = TextAnchor.UpperLeft;

                GUI.skin.GetStyle("SmallLabelLeftWhite").alignment = prevAlignment;
                // Opens the printer-friendly report for the user's guid in the browser. Unlike the
                // Boosters version, it stays in the Graph state.
                if (DoButton(new Rect(runningTabLength, 0.0f, tabButtonWidth, tabButtonHeight), "Printer Friendly", "TabRightMain", true) && !isSideGizmoVisible && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched && !MCP.isTutorial)
                {
                    string url = MCP.serverURL + "Cortex/InsightFeedback/InsightFeedback2015.php?id=" + MCP.userInfo.guid;
                    Debug.Log(url);
                    Application.OpenURL(url);
                }

                GUI.EndGroup();
                break;
        }

        // Pop-ups are drawn after the state content, so they appear on top of it.
        NewGraph_API.DoPopUps();

        // Restores the label alignment and the six tab font sizes changed at the start of the
        // pass.
        GUI.skin.label.alignment = prevAlignment1;
        GUI.skin.GetStyle("TabLeftMagenta").fontSize = normalFont;
        GUI.skin.GetStyle("TabLeftMain").fontSize = normalFont;
        GUI.skin.GetStyle("TabCenterMagenta").fontSize = normalFont;
        GUI.skin.GetStyle("TabCenterMain").fontSize = normalFont;
        GUI.skin.GetStyle("TabRightMagenta").fontSize = normalFont;
        GUI.skin.GetStyle("TabRightMain").fontSize = normalFont;

        // During the tutorial, a coach pop-up is drawn over every state except NoData. Confirming
        // it ends the tutorial and restarts the working-memory and result animations along with
        // the count sound.
        if (MCP.isTutorial && internalState != InternalState.NoData)
        {
            if (DoCoachPopup(new Rect(screenSize.width * 0.35f, screenSize.height * 0.3f, screenSize.width * 0.425f, screenSize.height * 0.325f), screenSize.height * 0.55f, MCP.Text(5714), true))
            {
                MCP.isTutorial = false;
                NewGraph_API.restartWorkingMem = true;
                NewGraph_API.restartResultBars = true;
                if (lineHolderArray[0] == null)
                {
                    NewGraph_API.drawTempLine = true;
                }
                if (sndManager.IsSoundPlaying(count) == false)
                {
                    sndManager.PlaySoundLooped(count);
                }
            }
        }
    }

    /// <summary>
    /// Either helper may be null, for example before Start has added graphAPI, so each is checked
    /// before use.
    /// </summary>
    private void StopSounds()
    {
        if (sndManager != null)
        {
            sndManager.StopLoopedSound(count);
        }

        if(graphAPI != null)
        {
            graphAPI.StopGraphSounds();
        }
    }

    /// <summary>
    /// Draws a title and text2 stacked from offsetY in altRightPanelRect's coordinates. It returns
    /// the y just below them plus a gap of 5% of the panel height, so calls can be chained.
    /// Non-junior users get a bold title and italic text; junior users keep the skin's own style,
    /// with text2 measured at 80% width.
    /// </summary>
    private float DoReportText(float offsetY, string title, string text, string text2)
    {
        float offset = offsetY;

        FontStyle prevFontStyle = GUI.skin.label.fontStyle;
        TextAnchor prevAlignment = GUI.skin.label.alignment;

        if (MCP.isJunior == false)
        {
            GUI.skin.label.fontStyle = FontStyle.Bold;
        }
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offset, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(title), altRightPanelRect.width)), title);
		offset += GUI.skin.label.CalcHeight(new GUIContent(title), altRightPanelRect.width);

        if (MCP.isJunior == false)
        {
            GUI.skin.label.fontStyle = FontStyle.Italic;
            GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offset, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width)), text2);
            offset += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f);
            offset += altRightPanelRect.height * 0.05f;
        }
        else
        {
            GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offset, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.8f)), text2);
            offset += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.8f);
            offset += altRightPanelRect.height * 0.05f;
        }

        // Restores the label style so later GUI code is not left bold or italic.
        GUI.skin.label.fontStyle = prevFontStyle;
        GUI.skin.label.alignment = prevAlignment;

        return offset;
    }

    /// <summary>
    /// Maps 1 to 12 to English month names, optionally cut to the first numberOfChars letters, so
    /// (2, 3) gives "Feb". Any other month falls back to "January". numberOfChars must not exceed
    /// the name's length: (5, 4) throws, because "May" has only 3 letters.
    /// </summary>
    private string GetMonthString(int month, int numberOfChars = -1)
    {
        switch (month)
        {
            case 1:
                if (numberOfChars >= 0)
                {
                    return "January".Substring(0, numberOfChars);
                }
                else
                {
                    return "January";
                }
            case 2:
                if (numberOfChars >= 0)
                {
                    return "February".Substring(0, numberOfChars);
                }
                else
                {
                    return "February";
                }
            case 3:
                if (numberOfChars >= 0)
                {
                    return "March".Substring(0, numberOfChars);
                }
                else
                {
                    return "March";
                }
            case 4:
                if (numberOfChars >= 0)
                {
                    return "April".Substring(0, numberOfChars);
                }
                else
                {
                    return "April";
                }
            case 5:
                if (numberOfChars >= 0)
                {
                    return "May".Substring(0, numberOfChars);
                }
                else
                {
                    return "May";
                }
            case 6:
                if (numberOfChars >= 0)
                {
                    return "June".Substring(0, numberOfChars);
                }
                else
                {
                    return "June";
                }
            case 7:
                if (numberOfChars >= 0)
                {
                    return "July".Substring(0, numberOfChars);
                }
                else
                {
                    return "July";
                }
            case 8:
                if (numberOfChars >= 0)
                {
                    return "August".Substring(0, numberOfChars);
                }
                else
                {
                    return "August";
                }
            case 9:
                if (numberOfChars >= 0)
                {
                    return "September".Substring(0, numberOfChars);
                }
                else
                {
                    return "September";
                }
            case 10:
                if (numberOfChars >= 0)
                {
                    return "October".Substring(0, numberOfChars);
                }
                else
                {
                    return "October";
                }
            case 11:
                if (numberOfChars >= 0)
                {
                    return "November".Substring(0, numberOfChars);
                }
                else
                {
                    return "November";
                }
            case 12:
                if (numberOfChars >= 0)
                {
                    return "December".Substring(0, numberOfChars);
                }
                else
                {
                    return "December";
                }
            default:
                return "January";

        }
    }

    /// <summary>
    /// Draws a bold title in a box 15% of the panel tall but moves down only 10% before drawing the
    /// italic text2. It then returns the y below the text plus a 5% gap, ready for the next call.
    /// </summary>
    private float DoZingTipText(float offsetY, string title, string text2)
    {
        float offset = offsetY;

        FontStyle prevFontStyle = GUI.skin.label.fontStyle;
        TextAnchor prevAlignment = GUI.skin.label.alignment;

        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUI.skin.label.fontStyle = FontStyle.Bold;
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offset, altRightPanelRect.width * 0.85f, altRightPanelRect.height * 0.15f), title);
	
		offset += altRightPanelRect.height * 0.1f;
		GUI.skin.label.fontStyle = FontStyle.Italic;
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offset, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f)), text2);
		offset += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f);
		offset += altRightPanelRect.height * 0.05f;

        GUI.skin.label.alignment = prevAlignment;
        GUI.skin.label.fontStyle = prevFontStyle;

        return offset;
    }

    /// <summary>
    /// Clears graphRect's pop-up box after waitTime seconds. It has to be started with
    /// StartCoroutine to run.
    /// </summary>
    public IEnumerator HideBoxAfter(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        graphRect.drawPopupBox = false;

    }

    /// <summary>
    /// Only waits for waitTime seconds, so another coroutine can yield on it as a delay.
    /// </summary>
    public IEnumerator ShowGraph(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }

    /// <summary>
    /// Only waits for WaitTime seconds, so another coroutine can yield on it as a delay.
    /// </summary>
    public IEnumerator PauseGraph(float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);
    }

    /// <summary>
    /// Each run advances the total animations by one frame's time. totalScale reaches 1 after 4
    /// seconds of accumulated frame time, at 0.25 per second, and totalScaleFade after 2.5 seconds,
    /// at 0.4 per second; Mathf.Lerp clamps both at 1. Once 7.5 seconds have built up, a running
    /// count sound is stopped. The coroutine yields once and ends, so it has to be started on every
    /// frame.
    /// </summary>
    public IEnumerator ScaleTotals()
    {
        if (totalScale < 1.0f)
        {
            totalScaleTimer += 0.25f * Time.deltaTime;
            totalScale = Mathf.Lerp(0.0f, 1.0f, totalScaleTimer);
        }
        if (totalScaleFade < 1.0f)
        {
            totalScaleFadeTimer += 0.4f * Time.deltaTime;
            totalScaleFade = Mathf.Lerp(0.0f, 1.0f, totalScaleFadeTimer);
        }
        if (totalScaleFinishedTimer < 7.5f)
        {
            totalScaleFinishedTimer += Time.deltaTime;
        }
        else if (sndManager && sndManager.IsSoundPlaying(count))
        {
            sndManager.StopLoopedSound(count);
        }
        yield return null;
    }

    /// <summary>
    /// Pops one level of prevStates. With nothing left to pop, it falls through to MenuScreen's
    /// Back and leaves the screen.
    /// </summary>
    public override void Back()
    {
        StopSounds();
        // Any positive tutorialStep is set to "6". The value must parse as an integer.
        if(Int32.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0)
        {
            MCP.userInfo.memberProfile.tutorialStep = "6";
        }
        if (prevStates.Count > 0)
        {
            // Leaving Boosters disables its component before the state changes.
            if(internalState == InternalState.Boosters)
            {
                boosterFeedback.enabled = false;
            }
            int tempStateInt = prevStates.Count - 1;
            internalState = prevStates[tempStateInt];
            prevStates.RemoveAt(tempStateInt);

            // Returning to Graph reopens the insight saved on prevViewedHistory. Its
            // Insight_Number is used directly as selectedHistoryEntry, which points to the right
            // insight when insights are numbered 0, 1, 2 in array order. The tab setup then
            // matches the History list's.
            if (internalState == InternalState.Graph)
            {
                NewGraph_API.restartResultBars = true;
                NewGraph_API.CleanUpJourney(lineHolderArray);
                selectedHistoryEntry = Int32.Parse(prevViewedHistory[prevViewedHistory.Count - 1].Insight_Number);
                graphRect.InitGraph();
                if (prevViewedHistory[prevViewedHistory.Count - 1].Insight_Number == "0")
                {
                    tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 6.0f;
                    graphInternalState = GraphInternalState.Results;
                    NewGraph_API.restartWorkingMem = true;
                    if (lineHolderArray[0] == null)
                    {
                        NewGraph_API.drawTempLine = true;
                    }
                    if (sndManager.IsSoundPlaying(count) == false)
                    {
                        sndManager.PlaySoundLooped(count);
                    }
                }
                else
                {
                    tabButtonWidth = (screenSize.width - (screenSize.width * 0.04f)) / 7.0f;
                    graphInternalState = GraphInternalState.Journey;
                    if (lineHolderArray[0] == null)
                    {
                        NewGraph_API.drawTempLine = true;
                    }
                    NewGraph_API.journeyState.Mindset = true;
                    NewGraph_API.journeyState.Rapport = true;
                    NewGraph_API.journeyState.Differentiators = true;
                }
                // The reopened entry becomes currentHistory and is popped, keeping
                // prevViewedHistory in step with prevStates.
                currentHistory = prevViewedHistory[prevViewedHistory.Count - 1];
                prevViewedHistory.RemoveAt(prevViewedHistory.Count - 1);
                internalState = InternalState.Graph;
            }
        }
        else
        {
            base.Back();
        }
    }

    /// <summary>
    /// The base EndGUI is skipped during the tutorial.
    /// </summary>
    public override void EndGUI()
    {
        if (!MCP.isTutorial)
        {
            base.EndGUI();
        }
    }

    /// <summary>
    /// The side gizmo is drawn only outside the tutorial and while no NewGraph_API pop-up is open.
    /// </summary>
    public override void DoSideGizmo(bool enableHamburger = true)
    {
        if (!MCP.isTutorial && !NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !NewGraph_API.isBestsPopUpLaunched && !NewGraph_API.exceededPopUpLaunched)
        {
            base.DoSideGizmo(enableHamburger);
        }
    }
}
