/*
 * Draws a three-panel messaging screen with Unity's immediate-mode GUI. The left panel is a
 * scrolling friend list and the middle panel shows the selected friend's profile. The right panel
 * shows either that friend's messages with a send box or, when no friend is selected, the pending
 * type "3" requests with an accept button. Nearly all data lives on MCP: Start, friend clicks and
 * the periodic refresh launch coroutines such as GetMessages and GetMemberProfile, and
 * DrawMessages reads their results from MCP.zingMessages, MCP.userInfo and MCP.friendMemberProfile
 * on later frames. DrawMessages stores the caller's panel rects so that Update can route touch
 * scrolling into the matching scroll views.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using LitJson;
using static MCP;
using UnityEngine;

public class NewMessages_Screen : MenuScreen
{
    /// <summary>
    /// Scene object named AvatarImage, found in Start; GetAvatar reads the sprite sheet component
    /// under it, so it must exist before a friend profile arrives.
    /// </summary>
    private GameObject avatarPrefab;
    /// <summary>
    /// Messages sent by currentFriend, excluding type "3", rebuilt from MCP.zingMessages whenever
    /// getMessagesTriggered is false.
    /// </summary>
    private List<ZingMessage> friendMessages;

    /// <summary>
    /// Set when the "Getting profile..." label is shown with no friend selected, and cleared on
    /// each friend click; the "Searching for messages" label is also gated on it.
    /// </summary>
    private bool profilePulled = false;

    string messageText = string.Empty;

    /// <summary>
    /// True once friendMessages has been rebuilt; DrawMessages clears it after ten seconds of
    /// non-transmitting frames and starts GetMessages, which lets the list be rebuilt again.
    /// </summary>
    private bool getMessagesTriggered = false;

    private Color darkBlue;

    /// <summary>
    /// Seconds summed from Time.deltaTime only while MCP.isTransmitting is false; reset to zero on
    /// each rebuild of friendMessages.
    /// </summary>
    private float refreshTimer = 0;
    /// <summary>
    /// Total height of the right-panel rows laid out during the last draw; the next draw uses it as
    /// the scroll content height, so that height lags one frame behind the content.
    /// </summary>
    private float yOffset = 0;
    /// <summary>
    /// Null means the right panel lists friend requests instead of a conversation.
    /// </summary>
    private Friend currentFriend = null;

    /// <summary>
    /// Scroll offsets for the right-panel message or request list (2) and for the full-message view
    /// of a selected request (3); the unqualified scrollPosition serves the friend list.
    /// </summary>
    Vector2 scrollPosition2;
    Vector2 scrollPosition3;

    /// <summary>
    /// Index into the request list rebuilt each draw in the no-friend branch, or -1 for none;
    /// inside the conversation loop a local string of the same name hides this field.
    /// </summary>
    int selectedMessage = -1;

    /// <summary>
    /// Parsed from the friend profile's avatarJSON; while it is null DrawMessages parses it and
    /// calls GetAvatar, so this happens once per selected friend.
    /// </summary>
    private MyAvatar myAvatar = null;

    /// <summary>
    /// Filled by GetAvatar from the sprite sheet: the background, the avatar texture, the
    /// texture-coordinate rect of its sprite and its tint.
    /// </summary>
    private Texture avatarBackground;
    private Texture avatarImage;
    private Rect avatarRect;
    private Color avatarColor;

    /// <summary>
    /// Touch state passed by ref to HandleTouchRects; both right-panel touch areas share
    /// rightTimeTouch and rightScrollVel.
    /// </summary>
    private float leftTimeTouch = 0;
    private float rightTimeTouch = 0;

    private Vector2 leftScrollVel;
    private Vector2 rightScrollVel;

    /// <summary>
    /// Copies of the panel rects from the most recent DrawMessages call; they stay zero-sized until
    /// it first runs.
    /// </summary>
    private Rect leftPanelRect;
    private Rect rightPanelRect;

    /// <summary>
    /// Style names picked in Start from MCP.isJunior, using the white-text variants for junior
    /// users.
    /// </summary>
    string smallLabelStyle;
    string mainLabelStyle;
    string mainLabelCenterStyle;
    /// <summary>
    /// Calls Init first, then creates the message list and finds the avatar object, and starts the
    /// first GetMessages only when MCP.userInfo is set; darkBlue is RGB (15, 58, 76) scaled to
    /// Unity's 0 to 1 range.
    /// </summary>
    void Start()
    {
        Init();

        friendMessages = new List<ZingMessage>();

        avatarPrefab = GameObject.Find("AvatarImage");
        if (MCP.userInfo != null)
        {
            StartCoroutine(MCP.GetMessages());
        }

        darkBlue = new Color(15.0f / 255.0f, 58.0f / 255.0f, 76.0f / 255.0f);
        smallLabelStyle = (MCP.isJunior) ? "SmallLabelLeftWhite" : "SmallLabelLeft";
        mainLabelStyle = (MCP.isJunior) ? "MainLabelLeftWhite" : "MainLabelLeft";
        mainLabelCenterStyle = (MCP.isJunior) ? "MainLabelCenterWhite" : "MainLabelCenter";
    }

    void Update()
    {
        // During the tutorial the friend list and message list are pinned to the top every frame,
        // while scrollPosition3 is left alone; otherwise touch drags over each area move its
        // scroll offset.
        if (MCP.isTutorial)
        {
            scrollPosition = Vector2.zero;
            scrollPosition2 = Vector2.zero;
        }
        else
        {
            this.HandleTouchRects(leftPanelRect, ref leftTimeTouch, ref leftScrollVel, ref scrollPosition);
            // Screen-space touch areas for the message list and the lower view, each shifted down
            // by Screen.height * 0.15 on top of the panel fractions. Example: a right panel at y
            // 100 with height 600 on a 1000-pixel screen puts the message area at 100 + 72 + 150 =
            // 322, with height 285.
            Rect rightRect = new Rect(rightPanelRect.x + rightPanelRect.width * 0.02f, rightPanelRect.y + rightPanelRect.height * 0.12f + Screen.height * 0.15f, rightPanelRect.width * .96f, rightPanelRect.height * 0.475f);
            this.HandleTouchRects(rightRect, ref rightTimeTouch, ref rightScrollVel, ref scrollPosition2);
            Rect rightRect2 = new Rect(rightPanelRect.x + rightPanelRect.width * 0.02f, rightPanelRect.y + rightPanelRect.height * 0.6f + Screen.height * 0.15f, rightPanelRect.width * .96f, rightPanelRect.height * 0.25f);
            this.HandleTouchRects(rightRect2, ref rightTimeTouch, ref rightScrollVel, ref scrollPosition3);
        }
    }

    /// <summary>
    /// Draws nothing; the screen is drawn by DrawMessages, which takes its panel rects as
    /// arguments.
    /// </summary>
    public override void DoGUI()
    {

    }

    /// <summary>
    /// Draws all three panels for one GUI pass and also drives the refresh, friend-acceptance and
    /// avatar steps from the state MCP holds. Each of those steps is guarded by a flag or null
    /// check because this body runs on every draw, not once per change.
    /// </summary>
    public void DrawMessages(Rect bottomPanel, Rect leftPanel, Rect middlePanel, Rect rightPanel)
    {
        // Stored for Update, which uses them on its next run for touch scrolling.
        leftPanelRect = leftPanel;
        rightPanelRect = rightPanel;
        // Refresh cycle: after more than 10 seconds of non-transmitting frames since the last
        // rebuild, and only once a rebuild has happened, GetMessages is started and the flag
        // cleared so the conversation list is rebuilt on a later draw.
        if (!MCP.isTransmitting)
        {
            refreshTimer += Time.deltaTime;
            if (refreshTimer > 10 && getMessagesTriggered)
            {
                Debug.Log("Messages Refreshing");
                StartCoroutine(MCP.GetMessages());
                getMessagesTriggered = false;
            }
        }

        // Starts AcceptFriend whenever MCP flags the friend list as stale and no transfer is in
        // flight.
        if (MCP.friendsListNeedsUpdating && !MCP.isTransmitting)
        {
            StartCoroutine(MCP.AcceptFriend());
        }

        // Waits until GetMemberProfile has stored a profile; the null check on myAvatar limits
        // this to one LitJson parse per selected friend.
        if (MCP.friendMemberProfile != null && myAvatar == null)
        {
            myAvatar = JsonMapper.ToObject<MyAvatar>(MCP.friendMemberProfile.avatarJSON);
            GetAvatar();
        }

        // Sets the shared Label style's text colour on every draw: white for junior users, dark
        // blue otherwise.
        skin.GetStyle("Label").normal.textColor = (MCP.isJunior) ? new Color(1, 1, 1, 1) : darkBlue;

        GUI.BeginGroup(leftPanel);
        GUI.Label(
            new Rect(0, 0, leftPanel.width, leftPanel.height),
            string.Empty,
            (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");
        GUI.Label(
            new Rect(leftPanel.width * 0.05f, leftPanel.height * 0.02f, leftPanel.width * 0.96f, leftPanel.height * 0.1f),
            "Friends List",
            "Heading2Left");

        // Falls back to an empty list when userInfo, friend_list or friends is null, so the loop
        // below draws no friend buttons.
        List<Friend> flist = new List<Friend>();
        if (MCP.userInfo != null && MCP.userInfo.friend_list != null && MCP.userInfo.friend_list.friends != null)
        {
            flist = MCP.userInfo.friend_list.friends;
        }
        // Scroll content is at least the 92% viewport height and otherwise 10% of panel height per
        // friend; with 12 friends, 1.2 × height replaces 0.92 × height.
        float requestHeight = leftPanel.height * 0.92f;
        if (requestHeight < leftPanel.height * 0.1f * flist.Count)
        {
            requestHeight = leftPanel.height * 0.1f * flist.Count;
        }
        scrollPosition = GUI.BeginScrollView(new Rect(leftPanel.width * 0.02f, leftPanel.height * 0.12f, leftPanel.width * 0.96f, leftPanel.height * 0.92f),
                    scrollPosition,
                    new Rect(leftPanel.width * 0.02f, leftPanel.height * 0.02f, leftPanel.width * 0.94f, requestHeight));
        
        // Buttons are drawn half transparent during the tutorial, and their click handlers below
        // skip their work.
        if(MCP.isTutorial)
        {
            GUI.color = new Color(1,1,1,.5f);
        }

        // Clearing currentFriend switches the right panel to the friend-request list.
        if(DoButton(new Rect(leftPanel.width * 0.05f, leftPanel.height * 0.02f, leftPanel.width * .9f, leftPanel.height * 0.1f),
            "Friend Requests",
            "MainButton",true))
        {
            if(!MCP.isTutorial)
            {
                currentFriend = null;
            }
        }

        if (MCP.zingMessages.messages.Count > 0)
        {
            int friendRequestCount = 0;
            for (int i = 0; i < MCP.zingMessages.messages.Count; i++)
            {
                if (MCP.zingMessages.messages[i].hasTripped == "0" && MCP.zingMessages.messages[i].type == "3")
                {
                    friendRequestCount++;
                }
            }
        }

        // MainButton is set to clip without wrapping so long names stay on one line; the previous
        // values are put back after the loop.
        TextClipping oldClip = GUI.skin.GetStyle("MainButton").clipping;
        bool oldWordwrap = GUI.skin.GetStyle("MainButton").wordWrap;
        GUI.skin.GetStyle("MainButton").clipping = TextClipping.Clip;
        GUI.skin.GetStyle("MainButton").wordWrap = false;
        for (int i = 0; i < flist.Count; i++)
        {
            string firstName = flist[i].username;
            // Names over 22 characters keep their first 23 and gain "...", so a 30-character name
            // becomes 26 characters.
            if (firstName.Length > 22)
            {
                string shortName = string.Empty;
                for (int c = 0; c < 23; c++)
                {
                    shortName += firstName[c];
                }
                shortName += "...";
                firstName = shortName;
            }
            // Button i sits at 17% + 11% × i of panel height within the scroll content.
            if (DoButton(new Rect(leftPanel.width * 0.05f, leftPanel.height * 0.17f + leftPanel.height * 0.11f * i, leftPanel.width * .9f, leftPanel.height * 0.1f),
                        firstName,
                        "MainButton", true))
            {
                // Selecting a friend clears every cached piece of the previous one so the profile,
                // avatar and message list are rebuilt for the new friend.
                if(!MCP.isTutorial)
                {
                    Debug.Log("FriendCount: " + flist.Count);
                    profilePulled = false;
                    getMessagesTriggered = false;
                    myAvatar = null;
                    MCP.friendMemberProfile = null;
                    currentFriend = flist[i];
                    StopCoroutine("MCP.GetMemberProfile");
                    // The profile arrives in MCP.friendMemberProfile on a later draw; the avatar
                    // and the Zing Day, Goals and About Me values wait for it.
                    StartCoroutine(MCP.GetMemberProfile(currentFriend.username));
                }
            }

        }
        GUI.skin.GetStyle("MainButton").clipping = oldClip;
        GUI.skin.GetStyle("MainButton").wordWrap = oldWordwrap;

        // Undoes the tutorial transparency before closing the scroll view and group.
        GUI.color = Color.white;
        GUI.EndScrollView();
        GUI.EndGroup();

        GUI.BeginGroup(middlePanel);
        GUI.Label(
            new Rect(0, 0, middlePanel.width, middlePanel.height),
            string.Empty,
            (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");
        GUI.Label(
            new Rect(middlePanel.width * 0.05f, middlePanel.height * 0.02f, GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("User Details")).x, middlePanel.height * 0.1f),
            "User Details",
            "Heading2Left");
        // Saves the small label style's alignment, colour, wrap and font style, then forces
        // wrapping and bold italic; all four are restored after the middle panel.
        TextAnchor tempanchor = MenuScreen.skin.GetStyle(smallLabelStyle).alignment;
        Color tempColor = MenuScreen.skin.GetStyle(smallLabelStyle).normal.textColor;
        bool tempwordWrap = MenuScreen.skin.GetStyle(smallLabelStyle).wordWrap;
        MenuScreen.skin.GetStyle(smallLabelStyle).wordWrap = true;
        FontStyle tempfontStyle = MenuScreen.skin.GetStyle(smallLabelStyle).fontStyle;
        MenuScreen.skin.GetStyle(smallLabelStyle).fontStyle = FontStyle.BoldAndItalic;
        if (currentFriend != null)
        {

            // The avatar is drawn only after GetAvatar has filled avatarImage; both rects take
            // their width and height from panel height so they stay square, with the image inset
            // in its background.
            if (avatarImage != default(Texture))
            {
                GUI.DrawTexture(new Rect(middlePanel.height * 0.05f, middlePanel.height * 0.05f, middlePanel.height * 0.2625f, middlePanel.height * 0.2625f), avatarBackground);
                GUI.color = avatarColor;
                GUI.DrawTextureWithTexCoords(new Rect(middlePanel.height * 0.105f, middlePanel.height * 0.095f, middlePanel.height * .15f, middlePanel.height * .15f), avatarImage, avatarRect);
                GUI.color = Color.white;
            }
            MenuScreen.skin.GetStyle(smallLabelStyle).alignment = TextAnchor.UpperLeft;
            // Label column: each name or username row advances by its value's wrapped height plus
            // 2% when that exceeds 10% of panel height, else by 10%. With height 500, a 70-pixel
            // name advances 80 and a 30-pixel one advances 50.
            float tempYOffset = middlePanel.height * 0.3f;

            GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .1f),
                        "Name:",
                        smallLabelStyle);
            // Measured at the value column's width (47.5%) because the wrapped value, not the
            // label, sets the row height.
            float nameHeight = MenuScreen.skin.GetStyle(smallLabelStyle).CalcHeight(new GUIContent(currentFriend.firstName + " " + currentFriend.lastName), middlePanel.width * 0.475f);
            tempYOffset += (nameHeight > middlePanel.height * 0.1f) ? nameHeight + middlePanel.height * .02f : middlePanel.height * .1f;


            GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .1f),
                        "Username:",
                        smallLabelStyle);
            float usernameHeight = MenuScreen.skin.GetStyle(smallLabelStyle).CalcHeight(new GUIContent(currentFriend.username), middlePanel.width * 0.475f);
            tempYOffset += (usernameHeight > middlePanel.height * 0.1f) ? usernameHeight + middlePanel.height * .02f : middlePanel.height * .1f;

            GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .1f),
                        "Zing Day:",
                        smallLabelStyle);
            tempYOffset += middlePanel.height * 0.075f;

            GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .15f),
                        "Focus\nGroups:",
                        smallLabelStyle);
            tempYOffset += middlePanel.height * 0.110f;

            // Goals and About Me rows appear only once the profile has loaded and holds that text.
            if (MCP.friendMemberProfile != null && MCP.friendMemberProfile.goals != null)
            {
                GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .175f),
                            "Goals:",
                            smallLabelStyle);
                tempYOffset += middlePanel.height * 0.175f;
            }
            if (MCP.friendMemberProfile != null && MCP.friendMemberProfile.aboutMe != null)
            {
                GUI.Label(new Rect(middlePanel.width * .08f, tempYOffset, middlePanel.width * .325f, middlePanel.height * .1f),
                            "About Me:",
                            smallLabelStyle);
                tempYOffset += middlePanel.height * 0.11f;
            }

            MenuScreen.skin.GetStyle(smallLabelStyle).alignment = TextAnchor.UpperLeft;
            // Value column restarts at 30% and repeats the name and username advances so those two
            // values line up with their labels.
            tempYOffset = middlePanel.height * 0.3f;

            GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .1f),
                        currentFriend.firstName + " " + currentFriend.lastName,
                        smallLabelStyle);
            tempYOffset += (nameHeight > middlePanel.height * 0.1f) ? nameHeight + middlePanel.height * .02f : middlePanel.height * .1f;

            GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .1f),
                        currentFriend.username,
                        smallLabelStyle);
            tempYOffset += (usernameHeight > middlePanel.height * 0.1f) ? usernameHeight + middlePanel.height * .02f : middlePanel.height * .1f;

            if(MCP.friendMemberProfile != null)
            {
                // currentZingDay is parsed as an integer and shown plus one, so a stored 0 reads
                // 1; int.Parse throws on text that is not an integer.
                GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .1f),
                        (int.Parse(MCP.friendMemberProfile.currentZingDay) + 1).ToString(),
                        smallLabelStyle);
            }
            tempYOffset += middlePanel.height * 0.110f;

            // A space after each comma gives the wrapped label places to break, so "A,B" shows as
            // "A, B".
            string bigstring = currentFriend.courseName.Replace(",", ", ");
            GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .1f),
                        bigstring,
                        smallLabelStyle);
            tempYOffset += middlePanel.height * 0.110f;

            if (MCP.friendMemberProfile != null)
            {
                if (MCP.friendMemberProfile.goals != null)
                {
                    GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .2f),
                            MCP.friendMemberProfile.goals,
                            smallLabelStyle);
                    tempYOffset += middlePanel.height * 0.175f;
                }

                if (MCP.friendMemberProfile.aboutMe != null)
                {
                    GUI.Label(new Rect(middlePanel.width * .37f, tempYOffset, middlePanel.width * .475f, middlePanel.height * .2f),
                            MCP.friendMemberProfile.aboutMe,
                            smallLabelStyle);
                    tempYOffset += middlePanel.height * 0.110f;
                }
            }

        }
        else if (MCP.isTransmitting && !profilePulled)
        {
            // Reached only with no friend selected; setting profilePulled makes this label show
            // for one draw, after which the branch below shows "No profile selected" until the
            // next friend click.
            profilePulled = true;
            GUI.Label(new Rect(middlePanel.width * .2f, middlePanel.height * .1f, middlePanel.width * .6f, middlePanel.height * .1f),
                       "Getting profile...",
                       mainLabelCenterStyle);
        }
        else
        {

            GUI.Label(new Rect(middlePanel.width * .2f, middlePanel.height * .1f, middlePanel.width * .6f, middlePanel.height * .1f),
                        "No profile selected",
                        mainLabelCenterStyle);
        }
        MenuScreen.skin.GetStyle(smallLabelStyle).alignment = tempanchor;
        MenuScreen.skin.GetStyle(smallLabelStyle).normal.textColor = tempColor;
        MenuScreen.skin.GetStyle(smallLabelStyle).wordWrap = tempwordWrap;
        MenuScreen.skin.GetStyle(smallLabelStyle).fontStyle = tempfontStyle;
        GUI.EndGroup();

        GUI.BeginGroup(rightPanel);
        GUI.Label(
            new Rect(0, 0, rightPanel.width, rightPanel.height),
            string.Empty,
            (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");
        GUI.Label(
            new Rect(rightPanel.width * 0.05f, rightPanel.height * 0.02f, rightPanel.width * 0.96f, rightPanel.height * 0.1f),
            "Messages",
            "Heading2Left");

        // Label wrapping is switched on for the right panel and put back at the end of the
        // conversation branch.
        tempwordWrap = MenuScreen.skin.GetStyle("Label").wordWrap;
        MenuScreen.skin.GetStyle("Label").wordWrap = true;

        if (currentFriend != null)
        {
            // Content height uses yOffset from the previous draw's layout, with 47.5% of panel
            // height as the floor.
            float requestHeight2 = rightPanel.height * .475f;
            if (requestHeight2 < yOffset) { requestHeight2 = yOffset; }
            // The tint set before BeginScrollView colours its scrollbars; it is reset to white
            // afterwards so the message text is not tinted.
            GUI.color = (MCP.isJunior) ? new Color(135.0f / 255.0f, 0, 145.0f / 255.0f) : new Color(51.0f / 255.0f, 169.0f / 255.0f, 1);

            scrollPosition2 = GUI.BeginScrollView(new Rect(rightPanel.width * 0.02f, rightPanel.height * 0.12f, rightPanel.width * .96f, rightPanel.height * 0.475f),
                scrollPosition2,
                new Rect(rightPanel.width * 0.02f, rightPanel.height * 0.12f, rightPanel.width * 0.85f, requestHeight2),
                "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            GUI.color = Color.white;
            // Rebuilds the conversation once per refresh cycle. It keeps messages from
            // currentFriend other than type "3", restarts the ten-second timer and sets the flag
            // that blocks further rebuilds.
            if (MCP.zingMessages != null && MCP.zingMessages.messages != null && MCP.zingMessages.messages.Count > 0 && !getMessagesTriggered)
            {
                Debug.Log("GettingFriendsMessages");
                friendMessages = new List<ZingMessage>();
                foreach (ZingMessage z in MCP.zingMessages.messages)
                {
                    if (z.from == currentFriend.username && z.type != "3")
                    {
                        friendMessages.Add(z);
                    }
                }
                refreshTimer = 0;
                getMessagesTriggered = true;
            }

            // Layout restarts on every draw; the final value becomes the next draw's content
            // height.
            yOffset = rightPanel.height * 0.04f;

            if (friendMessages.Count > 0)
            {
                // Messages are drawn from the last list entry to the first.
                for (int i = friendMessages.Count - 1; i >= 0; i--)
                {
                    // Body height is 10% of panel height, or the message's wrapped height at 90%
                    // width when that is larger.
                    float messageMax = rightPanel.height * .1f;
                    if (messageMax < MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(friendMessages[i].message), rightPanel.width * .9f))
                    {
                        messageMax = MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(friendMessages[i].message), rightPanel.width * .9f);
                    }
                    // Local string hiding the selectedMessage field; it holds the text actually
                    // shown, which type "4" messages replace with a spelled-out time.
                    string selectedMessage = friendMessages[i].message;
                    // Type "4" text is split on ':' into a prefix ending in an hours token, then
                    // minutes, seconds, and a milliseconds token followed by the rest. Example:
                    // "... in 01:02:00:004 rest" becomes "... in 1 hour, 2 minutes, and 4
                    // milliseconds rest"; the seconds part is dropped because it is 0.
                    if (friendMessages[i].type == "4")
                    {
                        string[] goalString = friendMessages[i].message.Split(':');
                        string[] splithour = goalString[0].Split(' ');
                        string hourString = splithour[splithour.Length - 1];
                        goalString[0] = goalString[0].Substring(0, goalString[0].Length - hourString.Length).TrimStart('0');
                        selectedMessage = goalString[0];
                        if (int.Parse(hourString) > 0)
                        {
                            if (int.Parse(hourString) > 1)
                            {
                                selectedMessage = selectedMessage + hourString.TrimStart('0') + " hours, ";
                            }
                            else
                            {
                                selectedMessage = selectedMessage + hourString.TrimStart('0') + " hour, ";
                            }
                        }
                        if (int.Parse(goalString[1]) > 0)
                        {
                            if (int.Parse(goalString[1]) > 1)
                            {
                                selectedMessage = selectedMessage + goalString[1].TrimStart('0') + " minutes, ";
                            }
                            else
                            {
                                selectedMessage = selectedMessage + goalString[1].TrimStart('0') + " minute, ";
                            }

                        }
                        if (int.Parse(goalString[2]) > 0)
                        {
                            if (int.Parse(goalString[2]) > 1)
                            {
                                selectedMessage = selectedMessage + goalString[2].TrimStart('0') + " seconds, ";
                            }
                            else
                            {
                                selectedMessage = selectedMessage + goalString[2].TrimStart('0') + " second, ";
                            }
                        }
                        // Milliseconds lose their leading zeros through int.Parse, and a value of
                        // 0 still prints "and 0 milliseconds".
                        string millistring = goalString[3].Split(' ')[0];
                        goalString[3] = goalString[3].Substring(millistring.Length, goalString[3].Length - millistring.Length);
                        millistring = int.Parse(millistring) + "";
                        if (int.Parse(millistring) == 1)
                        {
                            selectedMessage = selectedMessage + "and " + millistring + " millisecond";
                        }
                        else
                        {
                            selectedMessage = selectedMessage + "and " + millistring + " milliseconds";
                        }
                        selectedMessage = selectedMessage + goalString[3];

                        // The spelled-out text can be taller than the raw message, so the row
                        // height is checked again against it.
                        if (messageMax < MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(selectedMessage), rightPanel.width * .9f))
                        {
                            messageMax = MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(selectedMessage), rightPanel.width * .9f);
                        }

                        // An invisible button over a type "4" message whose rect covers the date
                        // row and the body together.
                        if(DoButton(
                            new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, rightPanel.height * 0.08f + messageMax),
                            string.Empty,
                            mainLabelStyle, true))
                        {
                            // attempt load level

                            string replaceString = friendMessages[i].message;
                            // The original message, with trailing '!' removed, is split on single
                            // spaces. Token 9 is the colon-separated time, token 12 the lowercased
                            // difficulty and token 13 the level number. Tokens 15 onward are
                            // joined with no spaces into the game name, so "Super Game!" gives
                            // "SuperGame".
                            replaceString = replaceString.TrimEnd('!');
                            string[] messageSplit = replaceString.Split(' ');

                            string gameName = string.Empty;
                            for (int c = 15; c < messageSplit.Length; c++)
                            {
                                gameName += messageSplit[c];
                            }
                            string levelDif = messageSplit[12].ToLower();
                            string levelNumber = messageSplit[13];
                            string levelTime = messageSplit[9];

                            GameChallengeInfo gci = new GameChallengeInfo();
                            gci.gameName = gameName;
                            gci.levelDif = levelDif;
                            gci.levelNumber = levelNumber;
                            gci.levelTime = levelTime;

                            // The challenge is handed over through MCP.gameChallengeInfo before
                            // the MyGames_Screen_New scene loads.
                            MCP.gameChallengeInfo = gci;

                            Application.LoadLevel("MyGames_Screen_New");
                        }

                    }
                    // The shown timestamp is two minutes earlier than the stored date (a TimeSpan
                    // of 0 h, 2 min, 0 s), formatted by DateTime's default ToString.
                    string formattedDate = friendMessages[i].date.Subtract(new TimeSpan(0, 2, 0)).ToString();
                    GUI.Label(new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, rightPanel.height * 0.08f),
                        formattedDate);
                    // Row layout: 8% of panel height for the date, then the body at messageMax
                    // over a background texture, then a 2% gap.
                    yOffset += rightPanel.height * 0.08f;

                    GUI.DrawTexture(new Rect(0, rightPanel.height * .1f + yOffset, rightPanel.width * .96f, messageMax), this.menuBackground.texture);
                    GUI.Label(new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, messageMax),
                        selectedMessage);
                    yOffset += messageMax;
                    yOffset += rightPanel.height * 0.02f;


                }
            }
            else if (MCP.isTransmitting && !profilePulled)
            {
                GUI.Label(new Rect(rightPanel.width * 0.2f, rightPanel.height * .125f, rightPanel.width * .6f, rightPanel.height * .1f), "Searching for messages");
            }
            else
            {
                GUI.Label(new Rect(rightPanel.width * 0.2f, rightPanel.height * .125f, rightPanel.width * .6f, rightPanel.height * .1f), "No messages found");
            }
            GUI.EndScrollView();

            // The text box keeps its content in messageText across draws.
            messageText = GUI.TextArea(
                new Rect(rightPanel.width * .02f, rightPanel.height * 0.7125f, rightPanel.width * .96f, rightPanel.height * 0.15f),
                messageText,
                "MainInputUpperLeft");

            // DoButton comes first in the condition so the button is drawn on every draw; sending
            // also needs a friend and non-empty text, and the box is cleared once
            // PostPrivateMessage starts.
            if (DoButton(new Rect(rightPanel.width * 0.25f, rightPanel.height * .875f, rightPanel.width * .5f, rightPanel.height * .1f),
                        "Send Message",
                        "MainButton", true) && currentFriend != null && messageText != string.Empty)
            {
                StartCoroutine(MCP.PostPrivateMessage(currentFriend.username, MCP.userInfo.username, string.Empty, messageText, "0"));
                messageText = string.Empty;
            }
            MenuScreen.skin.GetStyle("Label").wordWrap = tempwordWrap;
        }
        else
        {
            // Request list: the same scroll setup as the conversation branch, still sized from the
            // previous draw's yOffset.
            float requestHeight2 = rightPanel.height * .475f;
            if (requestHeight2 < yOffset) { requestHeight2 = yOffset; }
            int messageCount = 0;
            GUI.color = (MCP.isJunior) ? new Color(135.0f / 255.0f, 0, 145.0f / 255.0f) : new Color(51.0f / 255.0f, 169.0f / 255.0f, 1);
            scrollPosition2 = GUI.BeginScrollView(new Rect(rightPanel.width * 0.02f, rightPanel.height * 0.12f, rightPanel.width * .96f, rightPanel.height * 0.475f),
                            scrollPosition2,
                    new Rect(rightPanel.width * 0.02f, rightPanel.height * 0.12f, rightPanel.width * 0.85f, requestHeight2),
                    "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            GUI.color = Color.white;
            // Keeps the first type "3" message from each sender in collection order and skips
            // later ones from the same sender; messageCount mirrors lastRequests.Count. Messages
            // A(3), B(1), A(3), C(3) give [A, C].
            List<ZingMessage> lastRequests = new List<ZingMessage>();
            bool neverAdded = true;
            foreach (ZingMessage z in MCP.zingMessages.messages)
            {
                neverAdded = true;
                for (int i = 0; i < messageCount; i++)
                {
                    if (z.from == lastRequests[i].from)
                    {
                        neverAdded = false;
                    }
                }
                if (z.type == "3" && neverAdded)
                {
                    lastRequests.Add(z);
                    messageCount++;
                }
            }
            if (messageCount > 0)
            {
                yOffset = rightPanel.height * 0.04f;
                for (int i = 0; i < lastRequests.Count; i++)
                {
                    GUI.Label(new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, rightPanel.height * 0.08f),
                                lastRequests[i].date.ToString());
                    yOffset += rightPanel.height * 0.08f;

                    float messageMax = rightPanel.height * .1f;
                    if (messageMax < MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(lastRequests[i].message), rightPanel.width * .96f))
                    {
                        messageMax = MenuScreen.skin.GetStyle("Label").CalcHeight(new GUIContent(lastRequests[i].message), rightPanel.width * .96f);
                    }
                    // The selected request is highlighted by drawing the background texture behind
                    // it.
                    if (selectedMessage == i)
                    {
                        GUI.DrawTexture(new Rect(0, rightPanel.height * .1f + yOffset, rightPanel.width * .96f, messageMax), this.menuBackground.texture);
                    }
                    GUI.Label(new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, messageMax),
                                lastRequests[i].message);
                    // An invisible button over the request toggles selection: clicking the
                    // selected one clears it, and clicking any other selects that one.
                    if (DoButton(new Rect(rightPanel.width * 0.02f, rightPanel.height * .1f + yOffset, rightPanel.width * .9f, messageMax),
                                    string.Empty,
                                    "TransparentButton", true))
                    {
                        if (selectedMessage == i)
                        {
                            selectedMessage = -1;
                        }
                        else
                        {
                            selectedMessage = i;
                        }

                    }



                    yOffset += messageMax;
                    yOffset += rightPanel.height * 0.02f;
                }
                // Each branch ends the scroll view itself, before drawing the detail view or the
                // empty label outside it.
                GUI.EndScrollView();
                if (selectedMessage >= 0)
                {
                    // Gathers every type "1" message from the selected request's sender for a
                    // second scroll view. Its content height sums each wrapped height at 85% of
                    // left-panel width plus a 5% gap, with 25% of left-panel height as the
                    // minimum.
                    System.Collections.Generic.List<string> allmessages = new System.Collections.Generic.List<string>();
                    float allmessagesHeight = 0;
                    // attempt to show full message
                    bool mycenter = MenuScreen.skin.GetStyle("SmallLabelLeft").wordWrap;
                    MenuScreen.skin.GetStyle("SmallLabelLeft").wordWrap = true;
                    for (int i = 0; i < MCP.zingMessages.messages.Count; i++)
                    {
                        if (MCP.zingMessages.messages[i].type == "1" && MCP.zingMessages.messages[i].from == lastRequests[selectedMessage].from)
                        {
                            allmessages.Add(MCP.zingMessages.messages[i].message);
                            allmessagesHeight += MenuScreen.skin.GetStyle("SmallLabelLeft").CalcHeight(new GUIContent(MCP.zingMessages.messages[i].message), leftPanelRect.width * 0.85f);
                            allmessagesHeight += leftPanelRect.height * 0.05f;
                        }
                    }
                    if (allmessagesHeight < leftPanelRect.height * 0.25f)
                    {
                        allmessagesHeight = leftPanelRect.height * 0.25f;
                    }

                    GUI.color = (MCP.isJunior) ? new Color(135.0f / 255.0f, 0, 145.0f / 255.0f) : new Color(51.0f / 255.0f, 169.0f / 255.0f, 1);

                    scrollPosition3 = GUI.BeginScrollView(new Rect(leftPanelRect.x + leftPanelRect.width * 0.02f, leftPanelRect.y + leftPanelRect.height * 0.6f, leftPanelRect.width * .96f, leftPanelRect.height * 0.25f),
                        scrollPosition3,
                        new Rect(leftPanelRect.x + leftPanelRect.width * 0.02f, leftPanelRect.y + leftPanelRect.height * 0.6f, leftPanelRect.width * 0.8f, allmessagesHeight),
                        "VerticalScrollbarWhite", "VerticalScrollbarWhite");
                    GUI.color = Color.white;

                    // Messages are laid out from the last gathered to the first, starting 65% down
                    // the left panel's height and using the same height-plus-gap step as the total
                    // above.
                    float AMSTOffset = leftPanelRect.y + leftPanelRect.height * 0.65f;
                    for (int i = allmessages.Count - 1; i >= 0; i--)
                    {
                        float allMessageHeight = MenuScreen.skin.GetStyle("SmallLabelLeft").CalcHeight(new GUIContent(allmessages[i]), leftPanelRect.width * 0.85f);
                        GUI.Label(new Rect(leftPanelRect.x + leftPanelRect.width * 0.02f, AMSTOffset, leftPanelRect.width * 0.85f, allMessageHeight),
                            allmessages[i], "SmallLabelLeft");
                        AMSTOffset += allMessageHeight;
                        AMSTOffset += leftPanelRect.height * 0.05f;
                    }
                    MenuScreen.skin.GetStyle("SmallLabelLeft").wordWrap = mycenter;

                    GUI.EndScrollView();
                    // Accepting starts GetFriendInfo for the sender and DeleteMessage with the
                    // request's id, and drops the request from MCP.zingMessages at once. The next
                    // draw's rebuild then no longer lists it, unless the sender has another type
                    // "3" message.
                    if (DoButton(new Rect(rightPanel.width * 0.125f, rightPanel.height * .875f, rightPanel.width * .75f, rightPanel.height * .1f),
                                "Accept Friend",
                                "MainButton", true))
                    {
                        StartCoroutine(MCP.GetFriendInfo(lastRequests[selectedMessage].from));
                        StartCoroutine(MCP.DeleteMessage(lastRequests[selectedMessage].id));
                        MCP.zingMessages.messages.Remove(lastRequests[selectedMessage]);
                        lastRequests.RemoveAt(selectedMessage);
                        selectedMessage = -1;
                    }
                }
            }
            else
            {
                // Closes the empty scroll view before the label is drawn outside it.
                GUI.EndScrollView();
                GUI.Label(new Rect(rightPanel.width * 0.2f, rightPanel.height * .1f, rightPanel.width * .6f, rightPanel.height * .1f),
                "No friend requests found", mainLabelCenterStyle);
            }
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Picks the sprite given by the avatar's x, y, colour and sheet indices on the
    /// StaticSpriteSheet under avatarPrefab. It then copies the resulting background, texture,
    /// sprite rect and tint into the fields the middle panel draws from, so it needs myAvatar set
    /// and the AvatarImage object found in Start.
    /// </summary>
    void GetAvatar()
    {
        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(myAvatar.indexX, myAvatar.indexY, myAvatar.indexColor, myAvatar.sheetIndex);
        avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
        avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
        avatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
        avatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;
    }
}
