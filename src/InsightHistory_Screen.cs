/*
 * Draws an immediate-mode menu screen listing insight history entries beside an options panel.
 * Start runs the shared Init, starts the MCP.GetMessages coroutine and loads the icon texture, and
 * Update calls UpdateScreen and HandleTouch each frame. DoGUI rebuilds its cached panel rectangles
 * whenever the screen width changes, then draws the entries from the public insightHistory list in
 * a scroll view on the left. Completed entries get a working compare toggle and a row button that
 * opens a report screen; the right panel's red button opens InsightFeedback_Screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class InsightHistory_Screen : MenuScreen
{
    private enum InternalStates : int
    {
        main,
        sound,
        changeBackground,
        changeAvatar
    }

    /// <summary>
    /// Screen size the cached layout was built for; a width of 0 means no layout has been computed
    /// yet.
    /// </summary>
    private Rect screenSize = new Rect();
    private Rect leftPanelRect = new Rect();
    private Rect rightPanelRect = new Rect();
    private Texture resourcesIconImage = null;
    private float teamButtonsWidth = 0;
    private float bottomPanelSpacer = 0;


    public GameObject avatarPrefab;
    public List<History_Entry> insightHistory = new List<History_Entry>();

    /// <summary>
    /// Marked serializable so Unity can store and edit the entries of insightHistory in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class History_Entry
    {
        public string name;
        public string date;
        public bool completed;
        public bool compare;
    }


    // Use this for initialization
    private void Start()
    {
        Init();
        StartCoroutine(MCP.GetMessages());
        resourcesIconImage = Resources.Load("icon_resources") as Texture;
    }

    // Update is called once per frame, use to handle any input or non-GUI issues, since GUI updates may be called multiple times per frame
    private void Update()
    {
        UpdateScreen();
        HandleTouch();
    }

    public override void DoGUI()
    {
        DoTitleBar(MCP.Text(700));
        DoSideGizmo(true);

        // Layout is rebuilt only when the width changes, so a height-only change keeps the old
        // rectangles. At 1920x1080 the left panel is 1056x810 at (240, 216), the right panel is
        // 384 wide at x 1344, buttons are 364.8 wide and the spacer is 72.9.
        if (screenSize.width == 0 || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            leftPanelRect = new Rect(screenSize.width * 0.125f, screenSize.height * 0.2f, screenSize.width * 0.55f, screenSize.height * 0.75f);
            rightPanelRect = new Rect(screenSize.width * 0.7f, screenSize.height * 0.2f, screenSize.width * 0.2f, screenSize.height * 0.75f);
            teamButtonsWidth = rightPanelRect.width * 0.95f;
            bottomPanelSpacer = rightPanelRect.height * 0.09f;
            Debug.Log("Hit resize");
        }

        GUI.Box(new Rect(screenSize.width * 0.11f, screenSize.height * 0.15f, screenSize.width * 0.8f, screenSize.height * 0.825f), string.Empty, "GlassBox");
        GUI.Box(leftPanelRect, string.Empty, "PopOutGizmo_Header");

        //Draw Left Panel List
        GUI.BeginGroup(leftPanelRect);

        // The content height is at least 2000 and grows with the entry count, one row step of
        // 0.125 * panel height per entry, so every row can be scrolled into view.
        scrollPosition = GUI.BeginScrollView(new Rect(0, leftPanelRect.height * 0.05f, leftPanelRect.width, leftPanelRect.height * 0.9f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.87f, Mathf.Max(2000f, insightHistory.Count * leftPanelRect.height * 0.125f)), false, true);
        float localY = 0;
        foreach (History_Entry h in insightHistory)
        {
            if (h.completed)
            {
                h.compare = GUI.Toggle(new Rect(leftPanelRect.height * 0.05f, localY, leftPanelRect.height * 0.1f, leftPanelRect.height * 0.1f), h.compare, string.Empty, "InsightToggle");
                // The text-less button spans the row and is drawn before the labels, so the name
                // and date show over it; which report screen loads depends only on MCP.isJunior.
                if (DoButton(new Rect(leftPanelRect.height * 0.15f, localY, leftPanelRect.width * 0.85f, leftPanelRect.height * 0.1f), string.Empty))
                {
                    LoadMenu(MCP.isJunior ? "InsightFeedbackReport_ScreenJr" : "InsightFeedbackReport_Screen");
                }
                GUI.Label(new Rect(leftPanelRect.height * 0.15f, localY, leftPanelRect.width * 0.5f, leftPanelRect.height * 0.1f), h.name, "InsightEntry");
                GUI.Label(new Rect(leftPanelRect.height * 0.15f + leftPanelRect.width * 0.5f, localY, leftPanelRect.width * 0.5f, leftPanelRect.height * 0.1f), h.date, "InsightEntry");
                localY += leftPanelRect.height * 0.125f;
            }
            else
            {
                // The toggle's result is discarded, so compare cannot change on an entry that is
                // not completed.
                GUI.Toggle(new Rect(leftPanelRect.height * 0.05f, localY, leftPanelRect.height * 0.1f, leftPanelRect.height * 0.1f), h.compare, string.Empty, "InsightToggleNull");
                GUI.Label(new Rect(leftPanelRect.height * 0.15f, localY, leftPanelRect.width * 0.5f, leftPanelRect.height * 0.1f), MCP.Text(701), "InsightEntry");
                // Both branches advance by the same step, so rows 0.1 of panel height tall sit
                // 0.125 apart; an 810-high panel gives 81-pixel rows every 101.25 pixels.
                localY += leftPanelRect.height * 0.125f;
            }
        }

        GUI.EndScrollView();
        GUI.EndGroup();

        //Draw Right Panel Options
        GUI.BeginGroup(rightPanelRect);
        // The label sits one spacer below the panel top, centered across the button width, with
        // the square icon drawn above it at the column's left edge.
        GUI.Label(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), MCP.Text(702), "Spotlight_Label");
        GUI.DrawTexture(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 0, bottomPanelSpacer, bottomPanelSpacer), resourcesIconImage, ScaleMode.ScaleToFit);
        // Placed 1.5 spacers above the panel bottom, so the one-spacer-high button leaves a
        // half-spacer margin beneath it.
        if (DoButton(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), rightPanelRect.height - (bottomPanelSpacer * 1.5f), teamButtonsWidth, bottomPanelSpacer), MCP.Text(703), "RedButton", true))
        {
            LoadMenu("InsightFeedback_Screen");
        }
        GUI.EndGroup();
    }
}
