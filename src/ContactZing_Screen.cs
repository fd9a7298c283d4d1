/*
 * Runs a contact screen with a main menu of three icon buttons and three forms: direct contact,
 * suggestion and bug report. Start loads the icon textures and leaves the screen blank, and DoGUI
 * then draws nothing until internalState is changed from outside. Each button on the main menu
 * pushes the current state onto prevStates, and Back pops it, so the forms always return to the
 * state they were opened from. The messageSent flag, set by every submit, makes the main menu or
 * the contact form show a confirmation pop-up, and dismissing that pop-up clears the message
 * fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ContactZing_Screen : MenuScreen {

    /// <summary>
    /// Cached screen size used to detect a resolution change, so the panel rects are only rebuilt
    /// when needed.
    /// </summary>
    Rect screenSize;
    Rect topPanelRect;
    Rect middlePanelRect;
    Texture contactDirect;
    Texture suggestBox;
    Texture reportABug;

    float elementHeight;
    float todayButtonScale;
    
    /// <summary>
    /// Current page of the screen; blank hides everything and main shows the three option buttons.
    /// </summary>
    public InternalState internalState; //make public to debug
    public enum InternalState
    {
        main,
        suggestion,
        bug,
        contactDirect,
        blank
    }

    /// <summary>
    /// Stack of states to return to, pushed by the main menu buttons and popped by Back.
    /// </summary>
    List<InternalState> prevStates;
    string messageBody = string.Empty;
    string messageSubject = string.Empty;
    bool messageSent = false;

	void Start () {
		Init ();
        // Removes the AudioListener on this object, if one is present, before the rest of the
        // setup runs.
        Destroy(gameObject.GetComponent<AudioListener>());
        internalState = InternalState.blank;

        // The junior build uses a separate set of icon textures for the same three buttons.
        if (MCP.isJunior)
        {
            contactDirect = Resources.Load("JrAssets/icon_contact") as Texture;
            suggestBox = Resources.Load("JrAssets/icon_suggest") as Texture;
            reportABug = Resources.Load("JrAssets/icon_bug") as Texture;
        }
        else
        {
            contactDirect = Resources.Load("contact_direct") as Texture;
            suggestBox = Resources.Load("suggest_box") as Texture;
            reportABug = Resources.Load("report_bug") as Texture;
        }

        // Created after Init, so a call to Back before Start has run would find prevStates still
        // null.
        prevStates = new List<InternalState>();
	}

    void Update()
    {
        UpdateScreen();
        // While hidden, stale text is wiped every frame, so reopening the screen always starts
        // with empty fields.
        if (internalState == InternalState.blank)
        {
            messageSubject = string.Empty;
            messageBody = string.Empty;
        }
    }
 
    public void SetMaximize(bool maxBool)
    {
        MenuScreen.maximize = maxBool;
    }

    public void SetPositionVec(Vector3 hostVec)
    {
        positionVec = hostVec;
    }

    /// <summary>
    /// Draws the page for the current state in immediate-mode GUI, so it runs several times per
    /// frame, and button clicks change state for the next pass.
    /// </summary>
    public override void DoGUI () {
        if (internalState == InternalState.blank)
            return;

        DoSideGizmo (true);

        // Looks up the FAQ_Screen component on the main camera on every GUI pass and runs its
        // buttons.
        Camera.main.GetComponent<FAQ_Screen> ().RunButtons ();

        // A width of 0 means the layout has never been computed. For example, at 1920x1080
        // middlePanelRect becomes (211.2, 356.4, 1497.6, 550.8), topPanelRect (38.4, 216, 1843.2,
        // 825.6), elementHeight is 86.4 and todayButtonScale is 360.
        if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            middlePanelRect = new Rect(screenSize.width * 0.11f, screenSize.height * 0.33f, screenSize.width * 0.78f, screenSize.height - screenSize.height * 0.49f);
            topPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.2f, screenSize.width * 0.96f, screenSize.height*0.8f - (screenSize.width * 0.02f));
            elementHeight = screenSize.height * 0.08f;
            todayButtonScale = screenSize.width * 0.25f * 0.75f;
        }

        switch (internalState)
        {
            case InternalState.main:
                
                GUI.BeginGroup(middlePanelRect);

                if(MCP.isJunior)
                {
                    // The buttons end at 30%, 60% and 90% of the panel width. At 1920 wide their
                    // left edges fall at 89.28, 538.56 and 987.84, and each button is 360 square.
                    if(DoButton(new Rect((middlePanelRect.width*0.3f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1101).ToUpper(), contactDirect, "MainButton", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.contactDirect;
                    }

                    if(DoButton(new Rect((middlePanelRect.width*0.6f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1102).ToUpper(), suggestBox, "MainButton", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.suggestion;
                    }

                    if(DoButton(new Rect((middlePanelRect.width*0.9f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1103).ToUpper(), reportABug, "MainButton", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.bug;
                    }
                }
                else
                {
                    if(DoButton(new Rect((middlePanelRect.width*0.3f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1101), contactDirect, "Heading1LeftWhite", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.contactDirect;
                    }

                    if(DoButton(new Rect((middlePanelRect.width*0.6f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1102), suggestBox, "Heading1LeftWhite", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.suggestion;
                    }

                    if(DoButton(new Rect((middlePanelRect.width*0.9f) - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), MCP.Text(1103), reportABug, "Heading1LeftWhite", "MainButton"))
                    {
                        prevStates.Add(internalState);
                        internalState = InternalState.bug;
                    }
                }
                
                GUI.EndGroup();

                // This pop-up is reached after the suggestion or bug form submits and calls Back,
                // which lands here with messageSent still true.
                if(messageSent)
                {
                    if(DoPopUpBox("Message Sent!", "We will respond as soon as possible", PopUpType.achievement) == true)
                    {
                        messageSent = false;
                        messageBody = string.Empty;
                        messageSubject = string.Empty;
                    }
                }

                break;
            case InternalState.contactDirect:

                GUI.Box(topPanelRect, string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

                GUI.BeginGroup(topPanelRect);

                GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 0.1f, topPanelRect.width * 0.05f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(MCP.Text(1104))).x, elementHeight), MCP.Text(1104), "MainLabelLeftWhite");
                GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 0.9f, topPanelRect.width * 0.05f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1105))).x, elementHeight), MCP.Text(1105), MCP.isJunior? "MainLabelLeftWhite" : "MainLabelLeft");
                // Once the message is sent, the inputs are replaced by read-only labels, so the
                // text can't be edited while the pop-up is showing.
                if (!messageSent)
                {
                    // The field's x offset and width both depend on the measured label width, so
                    // the field starts just after the label and ends at 95% of the panel.
                    messageSubject = GUI.TextField(new Rect(topPanelRect.width * 0.095f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1105))).x, elementHeight * 1, topPanelRect.width * 0.905f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1105))).x - (topPanelRect.width * 0.05f), elementHeight * 0.8f), messageSubject, "MainInput");
                }
                else
                {
                    GUI.Label(new Rect(topPanelRect.width * 0.1f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1105))).x, elementHeight * 1.1f, topPanelRect.width * 0.905f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1105))).x - (topPanelRect.width * 0.05f), elementHeight * 0.8f), messageSubject, "MainInputUpperLeft");
                }
                GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.05f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1106))).x, elementHeight), MCP.Text(1106), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                if (!messageSent)
                {
                    messageBody = GUI.TextArea(new Rect(topPanelRect.width * 0.05f, elementHeight * 3, topPanelRect.width * 0.9f, elementHeight * 4.5f), messageBody, "MainInputUpperLeft");
                }
                else
                {
                    GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 3, topPanelRect.width * 0.9f, elementHeight * 4.5f), messageBody, "MainInputUpperLeft");
                }

                // Sending is allowed if either the subject or the body has text. Only both being
                // empty blocks it.
                bool nullBody = true;

                if(messageBody != string.Empty || messageSubject != string.Empty)
                    nullBody = false;

                // Dims the send button to half alpha to show it is inactive. A click is still
                // detected but ignored below.
                if(nullBody)
                    GUI.color = new Color(1, 1, 1, 0.5f);

                if(DoButton(new Rect(topPanelRect.width * 0.05f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), "  " + MCP.Text(1107), "MainButton", true))
                {
                    if(!nullBody) {
	                    // The submission runs as a coroutine, so the flag is set right away,
	                    // before it completes.
	                    StartCoroutine(MCP.SubmitContactMessage(messageSubject, messageBody));
	                    messageSent = true;
                    }
                }

                // Restores the colour so later GUI calls in this frame aren't drawn translucent.
                GUI.color = Color.white;

                GUI.EndGroup();

                if(messageSent)
                {
                    // Dismissing the pop-up re-enables the text inputs and clears them for a new
                    // message.
                    if(DoPopUpBox("Message Sent!", "We will respond as soon as possible", PopUpType.achievement) == true)
                    {
                        messageSent = false;
                        messageBody = string.Empty;
                        messageSubject = string.Empty;
                    }
                }

                break;
            case InternalState.suggestion:
                
                GUI.Box(topPanelRect, string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

                GUI.BeginGroup(topPanelRect);

                GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 0.4f, topPanelRect.width * 0.1f + GUI.skin.label.CalcSize(new GUIContent(MCP.Text(1109))).x, elementHeight), MCP.Text(1109), "Heading1LeftWhite");
                GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.4f, topPanelRect.width * 0.05f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1106))).x, elementHeight), MCP.Text(1114), "MainLabelLeft");
                // The suggestion body is a single-line TextField drawn at the height of 5.5
                // elements, using the default skin style.
                messageBody = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 2, topPanelRect.width * 0.9f, elementHeight * 5.5f), messageBody);

                if(DoButton(new Rect(topPanelRect.width * 0.05f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), "  " + MCP.Text(1107), "MainButton", true))
                {
                        // Unlike the contact form, this submit has no empty-text check.
                        StartCoroutine(MCP.SubmitSuggestion(messageBody));
                        messageSent = true;
	                    // The suggestion count is kept as a string. A null value starts it at "1",
	                    // and otherwise it is parsed and incremented, so "4" becomes "5".
	                    if(MCP.userInfo.suggestionsSent == null)
	                    {
	                        MCP.userInfo.suggestionsSent = "1";
	                    }
	                    else
	                    {
	                        MCP.userInfo.suggestionsSent = (int.Parse(MCP.userInfo.suggestionsSent)+1).ToString();
	                    }
	                    Achievements.AddProgress("Bright Spark", 1, 0);
	                    // Back returns to the main menu and clears the text, while messageSent
	                    // stays true, so the confirmation pop-up shows there.
	                    Back();
                }

                // The cancel button is right-aligned, with its right edge at 95% of the panel
                // width. It returns without sending.
                if(DoButton(new Rect(topPanelRect.width - (topPanelRect.width * 0.185f), elementHeight * 8f, topPanelRect.width * 0.135f, elementHeight), MCP.Text (1108), "MainButton", true))
                {
                    Back();
                }

                GUI.EndGroup();
                break;
            case InternalState.bug:
                GUI.Box(topPanelRect, string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

                GUI.BeginGroup(topPanelRect);

                GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.05f, topPanelRect.width * 0.9f, topPanelRect.height * 0.2f), MCP.Text(1111), "Heading1LeftWhite");

                GUI.Label(new Rect(0f + topPanelRect.width * 0.05f, elementHeight * 1.5f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(1116))).x, elementHeight), MCP.Text(1116), "Heading1LeftWhite");

                messageBody = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.25f, topPanelRect.width * 0.9f, elementHeight * 5.5f), messageBody);

                if(DoButton(new Rect(0f + topPanelRect.width * 0.05f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), "  " + MCP.Text(1107), "MainButton", true))
                {
                    // Device details are joined into one comma-separated string and sent alongside
                    // the bug text.
                    string deviceInfo = "Zing version= 1.0.0.6.3, " + SystemInfo.deviceType + ", " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem;
                    StartCoroutine(MCP.SubmitBug(messageBody, deviceInfo));
                    messageSent = true;
                    // Two achievements are advanced on each bug submission, whatever the content
                    // of the report.
                    Achievements.AddProgress("Eureka", 1, 0);
                    Achievements.AddProgress("Wanderlust", 1, 5);
                    Back();
                }

                if(DoButton(new Rect(topPanelRect.width - (topPanelRect.width * 0.185f), elementHeight * 8f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1108), "MainButton", true))
                {
                    Back();
                }

                GUI.EndGroup();
                break;
        }
    }

    /// <summary>
    /// Pops the most recent state from prevStates and clears both message fields. When the stack is
    /// empty, the base screen's Back handles it instead.
    /// </summary>
    public override void Back()
    {
        if(prevStates.Count > 0)
        {
            messageSubject = string.Empty;
            messageBody = string.Empty;
            // The last element is the most recently pushed state. Reading it before RemoveAt keeps
            // the value that is being restored.
            int prevStatesIndex = prevStates.Count - 1;
            internalState = prevStates[prevStatesIndex];
            prevStates.RemoveAt(prevStatesIndex);
        }
        else
            base.Back();
    }
}
