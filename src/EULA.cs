/*
 * Shows an agreement text (an end-user licence or a disclaimer) in a scrollable panel and moves
 * the player on once the agreement is recorded. Start reads the matching flag on MCP.userInfo. If
 * the flag is already set, it goes straight to the finish state with hasUpdatedProfile true, so
 * the next OnGUI loads the next scene. Otherwise the accept state shows a tick box. Ticking it
 * sets hasAgreed, which reveals Continue. Continue starts UpdateProfile and switches to finish,
 * which loads the next scene once that coroutine sets hasUpdatedProfile. Update feeds single
 * touches inside the text area into scrollPosition, the same field the scroll view in OnGUI reads
 * and writes.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Toolkit that builds and displays agreement screen which controls accepting agreements at the start of insight.
/// </summary>
public class EULA : MonoBehaviour
{
    /// <summary>
    /// Selects which MCP.userInfo flag Start checks, which server calls UpdateProfile makes, and
    /// which scene the finish state loads (EULA leads to "Disclaimer", Disclaimer to
    /// "Main_Screen").
    /// </summary>
    public enum AgreementType
    {
        EULA,
        Disclaimer
    }

    /// <summary>
    /// accept is the first member and so the default value, which is also the state kept when
    /// MCP.userInfo is null in Start.
    /// </summary>
    private enum InternalStates
    {
        accept,
        view,
        finish
    }

    public string sceneTitle;
    public TextAsset EULAtext;
    public string agreementText;
    public GUISkin skin;
    public AgreementType agreementType;

    /// <summary>
    /// Cached screen layout, rebuilt in OnGUI when it is still zero or the screen width changes;
    /// Update also reads it to build the touch rect.
    /// </summary>
    private Rect screenSize;
    private Rect rightPanelRect;
    private Rect topPanelRect;

    private Texture tickBoxIcon;
    private Texture tickBoxCheckIcon;

    /// <summary>
    /// Seconds over which a released swipe's velocity decays linearly to zero.
    /// </summary>
    private float inertiaDuration = 3.0f;
    private Vector2 scrollPosition2;
    private Texture logoutButtonImage;
    private float logoutButtonScale;
    private float teamButtonsWidth;
    private float bottomPanelSpacer;

    /// <summary>
    /// Set and cleared by the tick box; it gates the Continue button and makes the finish state
    /// show "Loading..." instead of agreementText.
    /// </summary>
    private bool hasAgreed;
    /// <summary>
    /// The finish state loads the next scene only when this is true; UpdateProfile clears it on
    /// entry and sets it after its server calls complete.
    /// </summary>
    private bool hasUpdatedProfile;

    private Touch touch;
    private float scrollVelocityY;
    private float scrollVelocityX;
    private float timeTouchPhaseEnded;
    /// <summary>
    /// Shared by the scroll views drawn in OnGUI and the touch handlers, so swipes and scrollbar
    /// drags move the same text.
    /// </summary>
    public Vector2 scrollPosition;
    private InternalStates internalState;


    private void Start()
    {
        tickBoxIcon = Resources.Load("GUI/NewStyles/tickbox_bg") as Texture;
        tickBoxCheckIcon = Resources.Load("GUI/NewStyles/tickbox_ticked") as Texture;

        // With no user info, no flag is checked and the state stays at its default, accept.
        if (MCP.userInfo != null)
        {
            if (agreementType == AgreementType.Disclaimer && MCP.userInfo.disclaimerAgreed)
            {
                hasAgreed = hasUpdatedProfile = true;
                internalState = InternalStates.finish;
            }
            else if (agreementType == AgreementType.EULA && MCP.userInfo.eulaAgreed)
            {
                hasAgreed = hasUpdatedProfile = true;
                internalState = InternalStates.finish;
            }
            else
            {
                internalState = InternalStates.accept;
                hasUpdatedProfile = false;
            }
        }
		
		// Chosen from MCP.isJunior here, so any skin assigned in the inspector is replaced.
		skin = MCP.isJunior ? Resources.Load("GUI/NewZingSkinJr") as GUISkin : Resources.Load("GUI/NewZingSkin") as GUISkin;
    }

    private void Update()
    {
        // A fresh timer and a velocity copied from the scrollVelocityX/Y fields are passed by ref
        // each frame; changes to them are dropped at the end of the frame, while scrollPosition is
        // written back to the field.
        float scrollTimer21 = 0;
        Vector2 velocity21 = new Vector2(scrollVelocityX, scrollVelocityY);

        // Handle the touch inertia for the agreement text rect
        HandleTouchRects(new Rect(screenSize.width * 0.125f, screenSize.height * 0.2f,
            screenSize.width * 0.55f, screenSize.height * 0.75f),
            ref scrollTimer21, ref velocity21, ref scrollPosition);
    }

    /// <summary>
    /// Centres the title horizontally: x is half the screen width minus half the text width. With a
    /// 1000-pixel-wide screen and a 300-pixel title, the label sits at x 350, width 300, height 50
    /// (5% of screen width).
    /// </summary>
    public void DoTitleBar(string title)
    {
        GUI.Label(
            new Rect(
				Screen.width * 0.5f - GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(title)).x * 0.5f,
                0,
                GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(title)).x,
                Screen.width * 0.05f),title, "Heading1CenterCyan");
    }

    public void OnGUI()
    {
        GUI.skin = skin;

        DoTitleBar(sceneTitle);

        // Labels are forced to wrap so the long agreement text flows inside its column; the old
        // setting is restored at the end of OnGUI because the skin is shared.
        bool oldWordwrap = GUI.skin.label.wordWrap;
        GUI.skin.label.wordWrap = true;

        // Only a width change triggers a rebuild, not a height change alone. For a 1000x800
        // screen: rightPanelRect is (700, 160, 200, 600), teamButtonsWidth 190 and
        // bottomPanelSpacer 54.
        if ((screenSize.width == 0) || (Screen.width != screenSize.width))
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            rightPanelRect = new Rect(screenSize.width * 0.7f, screenSize.height * 0.2f,
                screenSize.width * 0.2f, screenSize.height * 0.75f);
            topPanelRect = new Rect(
                screenSize.width * .11f, screenSize.height * 0.1375f,
                screenSize.width * .78f, screenSize.height - screenSize.height * 0.6f);

            teamButtonsWidth = rightPanelRect.width * 0.95f;
            bottomPanelSpacer = rightPanelRect.height * 0.09f;
        }

        // Draws the backing panel first, so the scroll view and the side panel render on top of
        // it.
        GUI.Label(new Rect(screenSize.width * 0.110f, screenSize.height * 0.15f,
            screenSize.width * .8f, screenSize.height * .825f), "", "BackPanel");

        switch (internalState)
        {
            // Shows the text with the skin's default scrollbars and a Continue button that only
            // writes a log line.
            case InternalStates.view:
                GUI.color = MCP.isJunior ? new Color(0.53f, 0.00f, 0.576f, 0.5f) : new Color(0.2f, 0.66f, 1f, 0.5f);
                // The tint applies to the scroll view frame, and the colour is reset to white
                // before the text. The content height comes from CalcHeight at half the screen
                // width, inside a 55%-wide viewport, so only vertical scrolling is needed.
                scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width * 0.125f, screenSize.height * 0.2f,
                    screenSize.width * 0.55f, screenSize.height * 0.75f), scrollPosition,
                    new Rect(0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text), screenSize.width * 0.5f)));

                GUI.color = Color.white;
                GUI.Label(new Rect(0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text),
                    screenSize.width * 0.5f)), EULAtext.text, "MainLabelLeft");

                GUI.EndScrollView();

                GUI.BeginGroup(topPanelRect);
                GUI.EndGroup();

                GUI.BeginGroup(rightPanelRect);

                // Continue sits at bottomPanelSpacer * 10, 90% down the side panel (540 of 600 in
                // the 1000x800 example).
                if (DoButton(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f),
                    bottomPanelSpacer * 10, teamButtonsWidth,
                    bottomPanelSpacer), "Continue", "MainButton"))
                {
                    Debug.Log("Nothing to see here...");
                }
                GUI.EndGroup();

                break;
            // The only state with the tick box and Cancel button; it uses white scrollbar styles.
            case InternalStates.accept:
                GUI.color = MCP.isJunior ? new Color(0.53f, 0.00f, 0.576f, 0.5f) : new Color(0.2f, 0.66f, 1f, 0.5f);
                scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width * 0.125f, screenSize.height * 0.2f,
                    screenSize.width * 0.55f, screenSize.height * 0.75f), scrollPosition,
                    new Rect(0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text), screenSize.width*0.5f))
                    ,"HorizontalScrollbarWhite", "VerticalScrollbarWhite");

                GUI.color = Color.white;
                GUI.Label(new Rect(
                    0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text), screenSize.width * 0.5f)),
                    EULAtext.text, "MainLabelLeft");

                GUI.EndScrollView();

                GUI.BeginGroup(topPanelRect);
                GUI.EndGroup();

                GUI.BeginGroup(rightPanelRect);

                // Cancel sits at the top of the side panel. It clears both login flags before
                // returning to the login scene.
                if (DoButton(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f),
                    0, teamButtonsWidth,
                    bottomPanelSpacer),"Cancel","MainButton"))
                {
                    MCP.loginSuccess = MCP.loginCompleted = false;
                    Application.LoadLevel("Login_Screen_New");
                }
                // The tick box sits at 45% of the panel height; its drawn size is half of 7.5% of
                // screen width.
                DoCheckBox((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), bottomPanelSpacer * 5, Screen.width * 0.075f);
                GUI.Label(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), bottomPanelSpacer * 6,
                    teamButtonsWidth, teamButtonsWidth), agreementText, "MainLabelLeft");

                // Because of short-circuit evaluation, Continue is not drawn at all until the box
                // is ticked.
                if (hasAgreed && DoButton(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f),
                    bottomPanelSpacer * 10, teamButtonsWidth,
                    bottomPanelSpacer), "Continue", "MainButton"))
                {
                    Debug.Log("Starting UpdateProfile()");
                    // StartCoroutine runs UpdateProfile up to its first yield, which clears
                    // hasUpdatedProfile first. The finish state entered next therefore waits for
                    // the server calls instead of loading straight away.
                    StartCoroutine(UpdateProfile());
                    internalState = InternalStates.finish;
                }
                GUI.EndGroup();
                break;
            case InternalStates.finish:
                // Requesting the load does not stop this frame; the text below is still drawn
                // while the scene changes.
                if (hasUpdatedProfile)
                {
                    switch (agreementType)
                    {
                        case AgreementType.EULA:
                            Application.LoadLevel("Disclaimer");
                            break;
                        case AgreementType.Disclaimer:
                            Application.LoadLevel("Main_Screen");
                            break;
                    }
                }
                GUI.color = MCP.isJunior ? new Color(0.53f, 0.00f, 0.576f, 0.5f) : new Color(0.2f, 0.66f, 1f, 0.5f);
                scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width * 0.125f, screenSize.height * 0.2f,
                    screenSize.width * 0.55f, screenSize.height * 0.75f), scrollPosition,
                    new Rect(0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text), screenSize.width*0.5f))
                    ,"HorizontalScrollbarWhite", "VerticalScrollbarWhite");

                GUI.color = Color.white;
                GUI.Label(new Rect(
                    0, 0, screenSize.width * 0.5f,
                    GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(EULAtext.text), screenSize.width * 0.5f)),
                    EULAtext.text, "MainLabelLeft");
                GUI.EndScrollView();

                GUI.BeginGroup(topPanelRect);
                GUI.EndGroup();

                GUI.BeginGroup(rightPanelRect);
                // Players who already agreed in an earlier session also have hasAgreed set, so
                // they see "Loading..." too.
                GUI.Label(new Rect((rightPanelRect.width * 0.5f) - (teamButtonsWidth * 0.5f), bottomPanelSpacer * 6,
                    teamButtonsWidth, teamButtonsWidth), (hasAgreed ? "Loading..." : agreementText), "MainLabelLeft");
                GUI.EndGroup();

                break;
        }

        GUI.skin.label.wordWrap = oldWordwrap;
    }

    /// <summary>
    /// An unlabeled button gives the click area, and the tick image is drawn after it so it appears
    /// on top. Both branches toggle hasAgreed; only the image differs.
    /// </summary>
    private void DoCheckBox(float offsetX, float offsetY, float size)
    {
        if (hasAgreed)
        {
            if (DoButton(new Rect(offsetX, offsetY, size * 0.5f, size * 0.5f), " "))
            {
                hasAgreed = !hasAgreed;
            }

            GUI.DrawTexture(new Rect(offsetX, offsetY, size * 0.5f, size * 0.5f), tickBoxCheckIcon);

        }
        else
        {
            if (DoButton(new Rect(offsetX, offsetY, size * 0.5f, size * 0.5f), " "))
            {
                hasAgreed = !hasAgreed;
            }

            GUI.DrawTexture(new Rect(offsetX, offsetY, size * 0.5f, size * 0.5f), tickBoxIcon);
        }
    }


    /// <summary>
    /// Custom button method that passes button text to parent screens.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="text">The text.</param>
    /// <param name="style">The style.</param>
    /// <returns></returns>
    public bool DoButton(Rect rect, string text, GUIStyle style)
    {
        // Each DoButton overload returns GUI.Button's click result for that call.
        if (GUI.Button(rect, text, style))
            return true;
        return false;
    }

    public bool DoButton(Rect rect, Texture tex, GUIStyle style)
    {
        if (GUI.Button(rect, tex, style)) return true;

        return false;
    }

    public bool DoButton(Rect rect, Texture tex, bool sound)
    {
        if (GUI.Button(rect, tex))
        {
            return true;
        }

        return false;
    }

    public bool DoButton(Rect rect, Texture tex)
    {
        if (GUI.Button(rect, tex)) return true;

        return false;
    }

    public bool DoButton(Rect rect, string text)
    {
        if (GUI.Button(rect, text)) return true;

        return false;
    }

    /// <summary>
    /// Handles the touch input in the scene.
    /// </summary>
    public void HandleTouch()
    {
        //Check if we have a single touch
        if (Input.touchCount == 1)
        {
            //Grab the first touch
            Touch t = Input.touches[0];

            //If it's started, reset our scroll movement
            if (t.phase == TouchPhase.Began)
            {
                // A new touch cancels any leftover inertia so the text stops under the finger.
                scrollVelocityY = 0;
                scrollVelocityX = 0;
            }
            //If it's cancelled, break out.
            else if (t.phase == TouchPhase.Canceled)
            {

            }
            //if it's moving, move it with the finger
            else if (t.phase == TouchPhase.Moved)
            {
                // Drag moves scrollPosition one-to-one with the finger delta, without the scaling
                // used in HandleTouchRects.
                scrollPosition.x += t.deltaPosition.x;
                scrollPosition.y += t.deltaPosition.y;
            }
            //if it's just ended, save the velocity
            else if (t.phase == TouchPhase.Ended)
            {
                // Velocity in pixels per second, truncated to whole numbers. For example, a
                // 20-pixel move over 0.02 s gives 1000.
                scrollVelocityY = (int)(t.deltaPosition.y / t.deltaTime);
                scrollVelocityX = (int)(t.deltaPosition.x / t.deltaTime);
                timeTouchPhaseEnded = Time.time;
            }
        }
        //If it's not moving, leach off the saved velocity
        else
        {
            // Inertia runs only while the vertical velocity is non-zero; a purely horizontal
            // release gets none.
            if (scrollVelocityY != 0.0f)
            {
                // Fraction of inertiaDuration elapsed since release. Lerp clamps it to 1, so 1.5 s
                // after a 1000 px/s release the speed is 500, and from 3 s on it is 0.
                float timer = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

                float velocityY = Mathf.Lerp(scrollVelocityY, 0, timer);
                float velocityX = Mathf.Lerp(scrollVelocityX, 0, timer);
                scrollPosition.x += velocityX * Time.deltaTime;
                scrollPosition.y += velocityY * Time.deltaTime;
                if (timer >= 1.0f) scrollVelocityY = 0;
                if (timer >= 1.0f) scrollVelocityX = 0;
            }
        }
    }

    /// <summary>
    /// Handles the touch input in a specifed rect.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="timeTouch">The time touch.</param>
    /// <param name="scrollVelocity">The scroll velocity.</param>
    /// <param name="scrollPosition">The scroll position.</param>
    public void HandleTouchRects(Rect rect, ref float timeTouch, ref Vector2 scrollVelocity, ref Vector2 scrollPosition)
    {
        //Check if we have a single touch
        if (Input.touchCount == 1)
        {
            //Grab the first touch
            Touch t = Input.touches[0];

            // Touch positions start at the bottom-left and GUI rects at the top-left, so y is
            // flipped. On an 800-pixel-high screen, touch y 700 becomes 100.
            Vector3 touchCheck = Input.touches[0].position;
            touchCheck.y = Screen.height - touchCheck.y;

            // Touches outside the text area are ignored, but any non-single-touch frame still goes
            // to the inertia branch.
            if (rect.Contains(touchCheck))
            {
                //If it's started, reset our scroll movement
                if (t.phase == TouchPhase.Began)
                {
                    scrollVelocity.y = 0f;
                    scrollVelocity.x = 0f;
                }
                //If it's cancelled, break out.
                else if (t.phase == TouchPhase.Canceled)
                {

                }
                //if it's moving, move it with the finger
                else if (t.phase == TouchPhase.Moved)
                {
                    // Finger deltas are amplified eightfold. x is subtracted and y added because
                    // touch y grows upward while GUI scroll y grows downward, so the content
                    // follows the finger on both axes.
                    scrollPosition.x -= t.deltaPosition.x * 8;
                    scrollPosition.y += t.deltaPosition.y * 8;
                }
                //if it's just ended, save the velocity
                else if (t.phase == TouchPhase.Ended)
                {
                    // Stored in pixels per second, truncated to whole numbers, with y negated.
                    scrollVelocity.y = -(int)(t.deltaPosition.y / t.deltaTime);
                    scrollVelocity.x = (int)(t.deltaPosition.x / t.deltaTime);
                    // This is the same timestamp field HandleTouch uses, so the two methods share
                    // the inertia clock.
                    timeTouchPhaseEnded = Time.time;
                }
            }
        }
        //If it's not moving, leach off the saved velocity
        else
        {
            // Each axis decays separately over inertiaDuration and is zeroed once the elapsed
            // fraction reaches 1.
            if (scrollVelocity.x != 0.0f)
            {
                float timer = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
                float velocityX = Mathf.Lerp(scrollVelocityX, 0, timer);

                scrollPosition.x -= velocityX * Time.deltaTime;
                if (timer >= 1.0f) scrollVelocity.x = 0;
            }

            if (scrollVelocity.y != 0.0f)
            {
                float timer = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
                float velocityY = Mathf.Lerp(scrollVelocityY, 0, timer);

                scrollPosition.y += velocityY * Time.deltaTime;
                if (timer >= 1.0f) scrollVelocity.y = 0;
            }
        }
    }

    /// <summary>
    /// Records the agreement on the server for the current type, waiting for each MCP coroutine in
    /// turn. For the disclaimer it also sets tutorialStep to "1" before pushing the member profile.
    /// </summary>
    IEnumerator UpdateProfile()
    {
        // Cleared at once so the finish state does not load the next scene while the calls are
        // still running.
        hasUpdatedProfile = false;

        switch (agreementType)
        {
            case AgreementType.EULA:
                yield return StartCoroutine(MCP.EULAagreed());
                break;
            case AgreementType.Disclaimer:
                yield return StartCoroutine(MCP.DisclaimerAgreed());
                MCP.userInfo.memberProfile.tutorialStep = "1";
                yield return StartCoroutine(MCP.UpdateMemberProfile(false));
                break;
        }

        // Set once the awaited coroutines complete; the next OnGUI in the finish state then loads
        // the next scene.
        hasUpdatedProfile = true;
    }
}
