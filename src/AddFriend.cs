/*
 * Drives the add-friend screen, in which the player searches for a username, views the chosen
 * user's details and avatar, and sends a friend request with a message. DrawAddFriend draws three
 * panels and starts requests through MCP coroutines. It reads the results back from
 * MCP.searchForFriendText and MCP.friendMemberProfile on later frames. Update watches the selected
 * row and the fetched profile, turning the profile's avatar JSON into textures that the middle
 * panel draws. The selection index stored in searchResults links the three panels and Update.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How to handle the add friend page
/// </summary>
public partial class AddFriend : MenuScreen
{
    /// <summary>
    /// Sets selectedIndex to -1 to match the initial prevSelectedIndex, so Update requests no
    /// profile until a row is picked. The scene must contain an object named "AvatarImage" with a
    /// StaticSpriteSheet child before an avatar arrives.
    /// </summary>
    private void Start()
    {
        Init();

        searchResults = new RootObject();
        searchResults.selectedIndex = -1;

        messageToSend = string.Empty;

        avatarPrefab = GameObject.Find("AvatarImage");
    }

    /// <summary>
    /// Runs three steps in order each frame: fetch a profile when the selection changes, parse that
    /// profile's avatar once it arrives, then copy the sprite data into the fields the middle panel
    /// draws.
    /// </summary>
    private void Update()
    {
        // Uses the rectangle saved by the last DrawAddFriend call, so touch scrolling follows the
        // left panel as last drawn.
        HandleTouchRects(searchScrollRect, ref searchScrollTime, ref searchScrollVel, ref searchScrollPos);

        if (searchResults != null)
        {
            // Comparing against prevSelectedIndex makes the profile request fire once per change
            // of selection rather than every frame.
            if (searchResults.selectedIndex != prevSelectedIndex)
            {
                prevSelectedIndex = searchResults.selectedIndex;

                if (MCP.userInfo != null)
                {
                    Debug.Log("Getting profile from MCP...");

                    // An index of -1 (nothing selected) or one past the end of the list clears the
                    // avatar instead of fetching.
                    if (searchResults.selectedIndex < searchResults.user.Count && searchResults.selectedIndex > -1)
                    {
                        if (searchResults.user[searchResults.selectedIndex] != null)
                        {
                            StartCoroutine(MCP.GetMemberProfile(searchResults.user[searchResults.selectedIndex].userName));
                        }
                        else
                        {
                            myAvatar = null;
                        }
                    }
                    else
                    {
                        myAvatar = null;
                    }
                }
            }
        }

        // Compares by reference, so each newly fetched profile object is handled once.
        // prevMemberProfile only advances when avatarJSON is present, so a profile without one is
        // checked again every frame.
        if (MCP.friendMemberProfile != prevMemberProfile)
        {
            if (MCP.friendMemberProfile != null)
            {
                if (MCP.friendMemberProfile.avatarJSON != null)
                {
                    myAvatar = JsonMapper.ToObject<MCP.MyAvatar>(MCP.friendMemberProfile.avatarJSON);

                    // Clearing the flag makes the next block pick the new sprite in this same
                    // Update.
                    avatarUpdated = false;
                    prevMemberProfile = MCP.friendMemberProfile;
                }
            }
        }

        // The flag is set even when there is no avatar, so the sprite pick runs once per reset
        // rather than every frame.
        if (!avatarUpdated)
        {
            if (myAvatar != null)
            {
                // PickSprite must run first, because the selected* values read next are whatever
                // this pick leaves on the sprite sheet.
                avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(myAvatar.indexX, myAvatar.indexY, myAvatar.indexColor, myAvatar.sheetIndex);

                friendAvatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
                friendAvatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
                friendAvatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
                friendAvatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;
            }
            else
            {
                // Default Avatar
            }

            avatarUpdated = true;
        }
    }

    /// <summary>
    /// Draws nothing itself; the screen is drawn when DrawAddFriend is called with the panel
    /// rectangles.
    /// </summary>
    public override void DoGUI() { }

    /// <summary>
    /// Every size and position in all three panels is a fraction of leftTab's width and height, so
    /// the middle and right panels take on leftTab's dimensions whatever their own size.
    /// </summary>
    public void DrawAddFriend(Rect bottomPanel, Rect leftTab, Rect middleTab, Rect rightTab)
    {
        searchScrollRect = leftTab;

        GUI.BeginGroup(leftTab);
        GUI.Box(new Rect(leftTab.x, leftTab.y, leftTab.width, leftTab.height), string.Empty, (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");

        GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.02f, GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("Add Username")).x, leftTab.height * 0.1f), "Add Username", "Heading2Left");
        // In tutorial mode the input is replaced by an empty styled label, and the search button
        // is drawn at half alpha and does nothing when pressed.
        if (MCP.isTutorial)
        {
            GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.125f, leftTab.width * 0.9f, leftTab.height * 0.1f), string.Empty, (MCP.isJunior) ? "MainInputDark" : "MainInput");
        }
        else
        {
            usernameToSearch = GUI.TextField(new Rect(leftTab.width * 0.05f, leftTab.height * 0.125f, leftTab.width * 0.9f, leftTab.height * 0.1f), usernameToSearch, (MCP.isJunior) ? "MainInputDark" : "MainInput");
        }

        if (MCP.isTutorial)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.5f);
        }

        if (DoButton(new Rect(leftTab.width * 0.05f, leftTab.height * 0.25f, leftTab.width * 0.9f, leftTab.height * 0.1f), "Search", "MainButton"))
        {
            if (!MCP.isTutorial)
            {
                // Setting searching hides the list and sends drawing to the branch below, which
                // polls for the reply. An empty field still sets the flag without starting a
                // search.
                searching = true;

                if (usernameToSearch != string.Empty)
                {
                    Debug.Log("Starting co routine");
                    StartCoroutine(MCP.SearchForFriends(usernameToSearch));
                }
            }
        }

        GUI.color = Color.white;

        if (!searching && searchResults.user != null)
        {
            searching = false;

            float creepListPos = leftTab.height * 0.425f;

            GUI.color = new Color(0.2f, 0.66f, 1f, 0.5f);
            // The scroll content stays as tall as the view until the rows overflow it, so no
            // scrolling happens for short lists.
            if (searchScrollHeight > leftTab.height * 0.525f)
            {
                searchScrollPos = GUI.BeginScrollView(new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.9f, leftTab.height * 0.525f),
                searchScrollPos, new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.725f, searchScrollHeight),
                "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            else
            {
                searchScrollPos = GUI.BeginScrollView(new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.9f, leftTab.height * 0.525f),
                searchScrollPos, new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.725f, leftTab.height * 0.525f),
                "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            GUI.color = Color.white;

            // Each row is a tenth of the panel height. With a panel 500 high, rows start at 212.5
            // and step by 50, so the third row sits at 312.5.
            for (int i = 0; i < searchResults.user.Count; i++)
            {
                if (searchResults.selectedIndex == i)
                {
                    GUI.color = new Color(0.2f, 0.66f, 1f, 0.8f);
                    GUI.Box(new Rect(leftTab.width * 0.05f, creepListPos, leftTab.width * 0.85f, leftTab.height * 0.075f), string.Empty, "BoxCenterWhite");
                    GUI.color = Color.white;

                    // Pressing the highlighted row deselects it. Its highlight and button are
                    // shorter (0.075) than an unselected row's button (0.1).
                    if (DoButton(new Rect(leftTab.width * 0.05f, creepListPos, leftTab.width * 0.825f, leftTab.height * 0.075f), string.Empty, "TransparentButton"))
                    {
                        Debug.Log("Deselecting Name");
                        searchResults.selectedIndex = -1;

                        // Clearing the texture hides the avatar in the middle panel until Update
                        // runs the sprite pick again.
                        avatarUpdated = false;
                        friendAvatarImage = null;
                    }
                }
                else
                {
                    if (DoButton(new Rect(leftTab.width * 0.05f, creepListPos, leftTab.width * 0.85f, leftTab.height * 0.1f), string.Empty, "TransparentButton"))
                    {
                        Debug.Log("Selecting Name");
                        searchResults.selectedIndex = i;

                        avatarUpdated = false;
                        friendAvatarImage = null;
                    }
                }

                if (!MCP.isJunior)
                {
                    GUI.Label(new Rect(leftTab.width * 0.05f, creepListPos, leftTab.width * 0.85f, leftTab.height * 0.1f),
                    searchResults.user[i].userName, "MainLabelLeft");
                }
                else
                {
                    GUI.Label(new Rect(leftTab.width * 0.05f, creepListPos, leftTab.width * 0.85f, leftTab.height * 0.1f),
                    searchResults.user[i].userName, "MainLabelLeftWhite");
                }

                creepListPos += leftTab.height * 0.1f;
            }

            GUI.EndScrollView();
        }
        else
        {
            // Draws an empty scroll area while results are pending or none have been parsed yet.
            searchScrollPos = GUI.BeginScrollView(new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.9f, leftTab.height * 0.525f),
                           searchScrollPos, new Rect(leftTab.width * 0.05f, leftTab.height * 0.425f, leftTab.width * 0.725f, leftTab.height * 0.525f),
                           "VerticalScrollbarWhite", "VerticalScrollbarWhite");

            GUI.EndScrollView();

            // The reply is read only once MCP has finished transmitting and produced text. Parsing
            // replaces the whole results object, so the selection is reset here.
            if (!MCP.isTransmitting && MCP.searchForFriendText != null)
            {
                searching = false;

                searchResults = JsonMapper.ToObject<RootObject>(MCP.searchForFriendText);
                // Eight users in a panel 500 high give 8 × 50 = 400. That is more than the 262.5
                // view height, so the list scrolls.
                searchScrollHeight = searchResults.user.Count * (leftTab.height * 0.1f);
                searchResults.selectedIndex = -1;
            }
        }

        GUI.EndGroup();

        //  Middle Tab
        GUI.BeginGroup(middleTab);
        // Coordinates here are relative to middleTab's group but sized from leftTab, as in the
        // other panels.
        GUI.Box(new Rect(leftTab.x, leftTab.y, leftTab.width, leftTab.height), string.Empty, (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");

        GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.02f, GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("User Details")).x, leftTab.height * 0.1f), "User Details", "Heading2Left");

        float detailPosY = leftTab.height * 0.025f;
        string detailStyleName = (MCP.isJunior) ? "SmallLabelLeftWhite" : "SmallLabelLeft";
        if (searchResults.selectedIndex != -1)
        {
            // The style is shared through the skin, so its alignment, clipping and wrapping are
            // saved here and restored after the detail rows.
            TextAnchor cachedAlignment = skin.GetStyle(detailStyleName).alignment;
            TextClipping cachedClipping = skin.GetStyle(detailStyleName).clipping;
            bool cachedWordWrap = skin.GetStyle(detailStyleName).wordWrap;

            skin.GetStyle(detailStyleName).clipping = TextClipping.Clip;
            skin.GetStyle(detailStyleName).wordWrap = true;

            if (avatarUpdated && friendAvatarImage != null)
            {
                GUI.DrawTexture(new Rect(leftTab.height * 0.05f, leftTab.height * 0.05f, leftTab.height * 0.2625f, leftTab.height * 0.2625f),
                friendAvatarBackground);

                GUI.color = friendAvatarColor;
                GUI.DrawTextureWithTexCoords(new Rect(leftTab.height * 0.105f, leftTab.height * 0.095f, leftTab.height * 0.15f, leftTab.height * 0.15f),
                friendAvatarImage, friendAvatarRect);
                GUI.color = Color.white;
            }

            // Detail rows start below the avatar picture, which ends at about 0.3125 of the panel
            // height.
            detailPosY = (leftTab.height * 0.3f);
            if (searchResults.user[searchResults.selectedIndex].firstName != null && searchResults.user[searchResults.selectedIndex].lastName != null)
            {
                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperRight;
                GUI.Label(new Rect(leftTab.width * 0.02f, detailPosY, leftTab.width * 0.325f, leftTab.height * 0.1f),
                "Name:", detailStyleName);

                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperLeft;
                GUI.Label(new Rect(leftTab.width * 0.37f, detailPosY, leftTab.width * 0.475f,
                GUI.skin.GetStyle(detailStyleName).CalcHeight(new GUIContent(searchResults.user[searchResults.selectedIndex].firstName + " " + searchResults.user[searchResults.selectedIndex].lastName), leftTab.width * 0.475f)),
                searchResults.user[searchResults.selectedIndex].firstName + " " + searchResults.user[searchResults.selectedIndex].lastName, detailStyleName);

                // The name can wrap to several lines, so the next row moves down by its measured
                // height plus a 1% gap. The other rows move by a fixed 0.075.
                detailPosY += (leftTab.height * 0.01f) + GUI.skin.GetStyle(detailStyleName).CalcHeight(new GUIContent(searchResults.user[searchResults.selectedIndex].firstName + " " + searchResults.user[searchResults.selectedIndex].lastName), leftTab.width * 0.475f);
            }
            if (searchResults.user[searchResults.selectedIndex].userName != null)
            {
                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperRight;
                GUI.Label(new Rect(leftTab.width * 0.02f, detailPosY, leftTab.width * 0.325f, leftTab.height * 0.1f),
                "Username:", detailStyleName);

                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperLeft;
                GUI.Label(new Rect(leftTab.width * 0.37f, detailPosY, leftTab.width * 0.475f,
                GUI.skin.GetStyle(detailStyleName).CalcHeight(new GUIContent(searchResults.user[searchResults.selectedIndex].userName), leftTab.width * 0.475f)),
                searchResults.user[searchResults.selectedIndex].userName, detailStyleName);

                detailPosY += (leftTab.height * 0.075f);
            }
            if (searchResults.user[searchResults.selectedIndex].currentZingDay != null)
            {
                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperRight;
                GUI.Label(new Rect(leftTab.width * 0.02f, detailPosY, leftTab.width * 0.325f, leftTab.height * 0.1f),
                "Zing Day:", detailStyleName);

                skin.GetStyle(detailStyleName).alignment = TextAnchor.UpperLeft;
                // currentZingDay must hold an integer string or int.Parse throws. It is shown one
                // higher, so "0" displays as "1".
                GUI.Label(new Rect(leftTab.width * 0.37f, detailPosY, leftTab.width * 0.475f, leftTab.height * 0.1f),
                (int.Parse(searchResults.user[searchResults.selectedIndex].currentZingDay) + 1).ToString(), detailStyleName);

                detailPosY += (leftTab.height * 0.075f);
            }

            skin.GetStyle(detailStyleName).alignment = cachedAlignment;
            skin.GetStyle(detailStyleName).clipping = cachedClipping;
            skin.GetStyle(detailStyleName).wordWrap = cachedWordWrap;
        }

        GUI.color = Color.white;
        GUI.EndGroup();

        //  Right Tab
        GUI.BeginGroup(rightTab);
        GUI.Box(new Rect(leftTab.x, leftTab.y, leftTab.width, leftTab.height), string.Empty, (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");

        GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.02f, GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("Introduce Yourself")).x, leftTab.height * 0.1f), "Introduce Yourself", "Heading2Left");

        GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.1f, leftTab.width * 0.9f, leftTab.height * 0.1f), "Message:", (MCP.isJunior) ? "MainLabelLeftWhite" : "Heading2Left");

        GUI.color = Color.white;
        if (MCP.isTutorial)
        {
            GUI.Label(new Rect(leftTab.width * 0.05f, leftTab.height * 0.2f, leftTab.width * 0.9f, leftTab.height * 0.6f), string.Empty, "MainInputUpperLeft");
        }
        else
        {
            messageToSend = GUI.TextArea(new Rect(leftTab.width * 0.05f, leftTab.height * 0.2f, leftTab.width * 0.9f, leftTab.height * 0.6f), messageToSend, "MainInputUpperLeft");
        }

        if (MCP.isTutorial)
        {
            GUI.color = new Color(1f, 1f, 1f, 0.5f);
        }

        // Without a selection the button is drawn at half alpha and does nothing.
        if (searchResults.selectedIndex != -1)
        {
            if (DoButton(new Rect(leftTab.width * 0.05f, leftTab.height * 0.85f, leftTab.width * 0.9f, leftTab.height * 0.1f), messageButtonTitle, "MainButton"))
            {
                // Both requests are started together for the selected username, before the search
                // state below is cleared.
                StartCoroutine(MCP.AddFriend(searchResults.user[searchResults.selectedIndex].userName));

                if (MCP.userInfo != null)
                {
                    StartCoroutine(MCP.PostPrivateMessage(searchResults.user[searchResults.selectedIndex].userName, MCP.userInfo.username, MCP.Text(125), messageToSend, "1"));
                }

                // The title stays as "Request Sent" until the three-second timer below runs out.
                messageButtonTitle = "Request Sent";
                messageButtonTimer = 3f;

                messageToSend = string.Empty;
                usernameToSearch = string.Empty;

                // Using an empty list rather than null keeps the results branch drawing an empty
                // list instead of waiting for a new reply.
                searchResults.user = new List<SearchResult>();
                searchResults.selectedIndex = -1;

                showSentPopup = true;

                searchScrollHeight = 0f;
            }
        }
        else
        {
            GUI.color = new Color(1f, 1f, 1f, 0.5f);
            if (DoButton(new Rect(leftTab.width * 0.05f, leftTab.height * 0.85f, leftTab.width * 0.9f, leftTab.height * 0.1f), messageButtonTitle, "MainButton"))
            {
                
            }
        }
        GUI.color = Color.white;

        // The timer drops by the frame time on each draw call until it goes negative, and the
        // title then returns to "Send Request".
        if (messageButtonTimer < 0)
        {
            messageButtonTitle = "Send Request";
        }
        else
        {
            messageButtonTimer -= Time.deltaTime;
        }

        GUI.EndGroup();

        // This ends one more group than the method begins, so the caller must have begun a group
        // before calling.
        GUI.EndGroup();  

        // The popup is drawn each call until DoPopUpBox returns true, which clears the flag.
        if (showSentPopup)
        {
            if (DoPopUpBox(string.Empty, "Friend Request Sent!", PopUpType.notification))
            {
                showSentPopup = false;
            }
        }

        // The group is left open, so the caller has to end it after drawing into bottomPanel.
        GUI.BeginGroup(bottomPanel);
    }

    /// <summary>
    /// Without this, a later instance of the screen would parse the old reply on its first draw,
    /// because the pending branch reads any non-null text.
    /// </summary>
    private void OnDestroy()
    {
        MCP.searchForFriendText = null;
    }
}
