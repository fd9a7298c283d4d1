/*
 * Draws a debug menu of scene shortcuts in three tabs, built from Inspector-set entries whose type
 * decides the tab. DoGUI rebuilds panel rects and text styles when the screen width changes, then
 * draws the active tab's entries in a scroll view inside the right panel, each title row acting as
 * a button that loads the entry's scene. The tab buttons in the left panel recompute scrollHeight
 * for their entries before switching internalState, so the next frame's scroll view fits the new
 * list. The insight tab adds two test buttons that edit the inventory or bit count held by MCP and
 * start profile coroutines.
 */
using UnityEngine;

public class Debug_Screen : MenuScreen
{
    /// <summary>
    /// Cached screen rect; a width of 0 means not yet laid out, and only a width change, not a
    /// height change, triggers the relayout in DoGUI.
    /// </summary>
    Rect screenSize;
    /// <summary>
    /// Panels are fractions of the screen: on 1000×800 the left panel is (120, 180, 175, 600) and
    /// the right (300, 140, 600, 600).
    /// </summary>
    Rect leftPanelRect;
    Rect rightPanelRect;

    Texture logoutButtonImage;
    Texture arrowIcon;
    float logoutButtonScale;

    /// <summary>
    /// 95% of the left panel width; 166.25 on that 1000×800 screen.
    /// </summary>
    float teamButtonsWidth;
    /// <summary>
    /// 9% of the right panel height (54 on an 800 tall screen), used both as the tab button height
    /// and as the unit for their y offsets 0, 1.5 and 3.
    /// </summary>
    float bottomPanelSpacer;

    /// <summary>
    /// Serializable so entries can be edited in the Inspector; faq_type picks the tab the entry
    /// appears under and scene is the name handed to LoadMenu.
    /// </summary>
    [System.Serializable]
    public class Debug_Entry
    {
        public string title;
        [TextArea]
        public string text;
        public string scene;

        public enum Debug_Type
        {
            client, mentor, insight
        };
        public Debug_Type faq_type;
    }
    /// <summary>
    /// Array order is display order within each tab.
    /// </summary>
    public Debug_Entry[] debug_entries;


    GUIStyle textStyle_Head;
    GUIStyle textStyle;
    /// <summary>
    /// Height of the scroll content for the current tab: the sum of every matching entry's title
    /// and body heights, raised to the right panel height when smaller so short lists still fill
    /// the view.
    /// </summary>
    float scrollHeight = 0f;

    enum InternalState
    {
        General, Mentor, InsightProto
    };

    /// <summary>
    /// Selects which tab's entries the right panel draws and which left button is highlighted.
    /// </summary>
    InternalState internalState;

    string seconds;
    string minutes;
    string interval_seconds;
    string interval_minutes;

    void Start()
    {
        Init();
        if (MCP.isJunior)
        {
            arrowIcon = Resources.Load("JrAssets/GUI/icon_insight") as Texture;
        }
        else
        {
            arrowIcon = Resources.Load("activityicon_bullet") as Texture;
        }

        // Starts on the client tab, which matches the scrollHeight DoGUI computes on its first
        // layout.
        internalState = InternalState.General;
    }

    void Update()
    {
        UpdateScreen();
    }

    public override void DoGUI()
    {
        // True on the first call (width 0) and whenever Screen.width differs from the cached
        // width.
        if (screenSize.width == 0f || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0f, 0f, Screen.width, Screen.height);
            leftPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.225f, screenSize.width * 0.175f, screenSize.height * 0.75f);
            rightPanelRect = new Rect(screenSize.width * 0.3f, screenSize.height * 0.175f, screenSize.width * 0.6f, screenSize.height * 0.75f);

            teamButtonsWidth = leftPanelRect.width * 0.95f;
            bottomPanelSpacer = rightPanelRect.height * 0.09f;
            Debug.Log("Hit resize");

            // GUI.skin is only usable while GUI code runs, so the styles are fetched here rather
            // than in Start.
            textStyle_Head = GUI.skin.GetStyle("Spotlight_Label");
            textStyle = GUI.skin.GetStyle("PopOutGizmo_Link");

            // Heights are measured at 87% of panel width, the width the labels wrap at, so the sum
            // matches the drawn height.
            scrollHeight = 0f;
            foreach (Debug_Entry b in debug_entries)
            {
                if (b.faq_type == Debug_Entry.Debug_Type.client)
                {
                    scrollHeight = scrollHeight+ textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                    scrollHeight = scrollHeight + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                }
            }
            if (scrollHeight < rightPanelRect.height) scrollHeight = rightPanelRect.height;
        }

        DoTitleBar("Debug");
        DoSideGizmo(true);

        // Backdrop spanning 11% to 91% of screen width behind both panels.
        GUI.Box(new Rect(screenSize.width * 0.11f, screenSize.height * 0.15f, screenSize.width * 0.8f, screenSize.height * 0.825f), string.Empty, "GlassBox");
        GUI.Box(rightPanelRect, string.Empty, "PopOutGizmo_Header");

        // Coordinates inside the group are relative to the right panel's top-left corner.
        GUI.BeginGroup(rightPanelRect);

        if (internalState == InternalState.General)
        {
            // The view takes the middle 90% of panel height; content is 87% wide and scrollHeight
            // tall; the vertical scrollbar is always shown and the horizontal never.
            // scrollPosition is shared by all three tabs.
            scrollPosition = GUI.BeginScrollView(new Rect(0f, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect(0f, 0f, rightPanelRect.width * 0.87f, scrollHeight), false, true);

            // Running y position; each entry adds its title height then its body height.
            float currentY = 0f;
            foreach (Debug_Entry b in debug_entries)
            {
                if (b.faq_type == Debug_Entry.Debug_Type.client)
                {
                    // An unlabeled button over the title row makes the whole row clickable;
                    // LoadMenu receives the entry's scene.
                    if (DoButton(new Rect(0f, currentY, rightPanelRect.width * 0.9f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), string.Empty, "RedButton"))
                    {
                        LoadMenu(b.scene);
                    }
                    // Icon size and title offset use whole-screen sizes (5% of width), not panel
                    // sizes, so the title starts just right of the icon at any resolution.
                    GUI.DrawTexture(new Rect(0f, currentY, (float)Screen.width*0.05f, (float)Screen.height*0.05f), arrowIcon);
                    GUI.Label(new Rect(Screen.width*0.05f, currentY, rightPanelRect.width * 0.87f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), b.title, textStyle_Head);
                    currentY = currentY+ textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                    GUI.Label(new Rect(0f, currentY, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f)), b.text, textStyle);
                    currentY = currentY+ textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                }
            }

            GUI.EndScrollView();
        }

        if (internalState == InternalState.Mentor)
        {
            scrollPosition = GUI.BeginScrollView(new Rect(0f, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect(0f, 0f, rightPanelRect.width * 0.87f, scrollHeight), false, true);

            float currentY = 0f;

            foreach (Debug_Entry b in debug_entries)
            {
                if (b.faq_type == Debug_Entry.Debug_Type.mentor)
                {
                    if (DoButton(new Rect(0f, currentY, rightPanelRect.width*0.9f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), string.Empty, "RedButton"))
                    {
                        LoadMenu(b.scene);
                    }
                    GUI.DrawTexture(new Rect(0f, currentY, (float)Screen.width * 0.05f, (float)Screen.height * 0.05f), arrowIcon);
                    GUI.Label(new Rect(Screen.width * 0.05f, currentY, rightPanelRect.width * 0.87f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), b.title, textStyle_Head);
                    currentY = currentY + textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                    GUI.Label(new Rect(0f, currentY, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f)), b.text, textStyle);
                    currentY = currentY + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                }
            }

            GUI.EndScrollView();
        }

        // Same layout as the other tabs for insight entries, followed by two test buttons.
        if (internalState == InternalState.InsightProto)
        {
            scrollPosition = GUI.BeginScrollView(new Rect(0f, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect(0f, 0f, rightPanelRect.width * 0.87f, scrollHeight), false, true);

            float currentY = 0f;
            foreach (Debug_Entry b in debug_entries)
            {
                if (b.faq_type == Debug_Entry.Debug_Type.insight)
                {
                    if (DoButton(new Rect(0f, currentY, rightPanelRect.width * 0.9f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), string.Empty, "RedButton"))
                    {
                        LoadMenu(b.scene);
                    }
                    
                    GUI.DrawTexture(new Rect(0f, currentY, (float)Screen.width * 0.05f, (float)Screen.height * 0.05f), arrowIcon);
                    GUI.Label(new Rect(Screen.width * 0.05f, currentY, rightPanelRect.width * 0.87f, textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f)), b.title, textStyle_Head);
                    currentY = currentY + textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                    GUI.Label(new Rect(0f, currentY, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f)), b.text, textStyle);
                    currentY = currentY + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                    
                }
            }

            // The test buttons sit right below the last insight entry; scrollHeight includes
            // room for them when this tab is selected.
            if (DoButton(new Rect(0f, currentY, rightPanelRect.width * 0.9f, rightPanelRect.height * 0.125f), "Clear Inventory", "RedButton"))
            {
                // Acts only when user info and its inventory exist: clears the avatar, theme and
                // game lists held in MCP, then starts MCP.UpdateMemberProfile(false).
                if (MCP.userInfo != null && MCP.userInfo.memberProfile.myInventory != null)
                {
                    Debug.Log("Clearing Inventory from MCP...");
                    MCP.userInfo.memberProfile.myInventory.avatars.Clear();
                    MCP.userInfo.memberProfile.myInventory.themes.Clear();
                    MCP.userInfo.memberProfile.myInventory.games.Clear();

                    StartCoroutine(MCP.UpdateMemberProfile(false));
                }
            }
            // Moves down 25% of panel height while each button is 12.5% tall, leaving an equal
            // gap: on a 600 tall panel the buttons are 75 high and 150 apart.
            currentY = currentY + rightPanelRect.height * 0.25f;
            if (DoButton(new Rect(0f, currentY, rightPanelRect.width * 0.9f, rightPanelRect.height * 0.125f), "Add 1000 ZingBits", "RedButton"))
            {
                if (MCP.userInfo != null && MCP.userInfo.memberProfile.myInventory != null)
                {
                    Debug.Log("Adding 1000 ZingBits...");
                    // zingBits is kept as text, so it is parsed, raised by 1000 and written back;
                    // int.Parse throws on null or non-numeric text.
                    int currentBits = int.Parse(MCP.userInfo.zingBits);
                    currentBits = currentBits + 1000;
                    MCP.userInfo.zingBits = currentBits.ToString();
                    StartCoroutine(MCP.UpdateMemberProfile(false));
                    StartCoroutine(MCP.UpdateCaptainSugarLump());
                }
                currentY = currentY + rightPanelRect.height * 0.25f;
            }

            GUI.EndScrollView();
        }

        GUI.EndGroup();

        // Tab buttons; coordinates here are relative to the left panel.
        GUI.BeginGroup(leftPanelRect);

        if (internalState == InternalState.General)
        {
            // The active tab is drawn with the SelectedButton style and clicking it does nothing.
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 0f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Client screens", "SelectedButton"))
            {

            }
        }
        else
        {
            // Switching tabs recomputes scrollHeight for the new tab's entries before changing
            // internalState, so the next scroll view is sized for them.
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 0f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Client screens", "RedButton"))
            {
                scrollHeight = 0f;
                foreach (Debug_Entry b in debug_entries)
                {
                    if (b.faq_type == Debug_Entry.Debug_Type.client)
                    {
                        scrollHeight = scrollHeight + textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                        scrollHeight = scrollHeight + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                    }
                }
                if (scrollHeight < rightPanelRect.height) scrollHeight = rightPanelRect.height;

                internalState = InternalState.General;
            }
        }

        if (internalState == InternalState.Mentor)
        {
            // Second tab sits 1.5 spacers down, leaving a half-spacer gap: with a spacer of 54 the
            // buttons start at 0, 81 and 162.
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 1.5f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Mentor screens", "SelectedButton"))
            {
                
            }
        }
        else
        {
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 1.5f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Mentor screens", "RedButton"))
            {
                scrollHeight = 0f;
                foreach (Debug_Entry b in debug_entries)
                {
                    if (b.faq_type == Debug_Entry.Debug_Type.mentor)
                    {
                        scrollHeight = scrollHeight + textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                        scrollHeight = scrollHeight + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                    }
                }
                if (scrollHeight < rightPanelRect.height) scrollHeight = rightPanelRect.height;

                internalState = InternalState.Mentor;
            }
        }

        if (internalState == InternalState.InsightProto)
        {
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 3.0f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Insight proto's", "SelectedButton"))
            {
                
            }
        }
        else
        {
            if (DoButton(new Rect((leftPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), 3f * bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Insight proto's", "RedButton"))
            {
                scrollHeight = 0f;
                foreach (Debug_Entry b in debug_entries)
                {
                    if (b.faq_type == Debug_Entry.Debug_Type.insight)
                    {
                        scrollHeight = scrollHeight + textStyle_Head.CalcHeight(new GUIContent(b.title), (float)rightPanelRect.width * 0.87f);
                        scrollHeight = scrollHeight + textStyle.CalcHeight(new GUIContent(b.text), (float)rightPanelRect.width * 0.87f);
                    }
                }
                // Room for the two test buttons drawn below the insight entries.
                scrollHeight = scrollHeight + rightPanelRect.height * 0.375f;
                // The floor is applied after the room for the test buttons is added.
                if (scrollHeight < rightPanelRect.height) scrollHeight = rightPanelRect.height;

                internalState = InternalState.InsightProto;
            }
        }

        GUI.EndGroup();
    }
}
