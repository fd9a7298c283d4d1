/*
 * Draws a settings screen with immediate-mode GUI. On every GUI pass, DoGUI draws one of three
 * internal states: the main panel, the avatar picker or the background picker. Start reads the
 * saved avatar indices from MCP.userInfo and asks the prefab's StaticSpriteSheet for the matching
 * textures. The picker buttons change those indices and call GetAvatar to refresh the cached
 * textures. Save and the theme buttons write back to MCP.userInfo and start MCP.UpdateMemberPrefs
 * as a coroutine.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MyZingSettings_Screen : MenuScreen
{
    public FileInfo[] info;
    Rect screenSize;
    Rect bottomPanelRect;
    Rect topPanelRect;

    float logoutButtonScale = 0;
    Vector2 scrollPosition2;
    float teamButtonsWidth;
    float bottomPanelSpacer;
    /// <summary>
    /// These toggles are only drawn and held in these fields; nothing here writes them to userInfo.
    /// </summary>
    bool progressVisible;
    bool courseVisible;
    public GameObject avatarPrefab;
    Texture avatarImage;
    Texture avatarBackground;

    /// <summary>
    /// The avatar buttons keep X and Y within 0–7, and the colour buttons produce 0–5. The sheet
    /// index is only loaded in Start and saved back; no button changes it.
    /// </summary>
    int avatarIndexX;
    int avatarIndexY;
    int avatarSheetIndex;
    int avatarColorIndex;

    enum InternalStates
    {
        main,
        changeBackground,
        changeAvatar
    }

    InternalStates internalState = InternalStates.main;

    [System.Serializable]
    public class Theme
    {
        public string themeName;
        public Texture backgroundTexture;
    }

    public Texture[] backgroundTextures;
    public List<Theme> themes;
    void Start()
    {
        // Init and UpdateScreen come from the MenuScreen base. Without userInfo or myAvatar, all
        // four indices stay 0.
        Init();
        internalState = InternalStates.main;

        if (MCP.userInfo != null && MCP.userInfo.myAvatar != null)
        {
            avatarIndexX = MCP.userInfo.myAvatar.indexX;
            avatarIndexY = MCP.userInfo.myAvatar.indexY;
            avatarColorIndex = MCP.userInfo.myAvatar.indexColor;
            avatarSheetIndex = MCP.userInfo.myAvatar.sheetIndex;
        }

        // Arguments follow the same order as in GetAvatar (X, Y, colour, sheet), so this shows the
        // user's saved avatar, or (0, 0), colour 0, sheet 0 when there is none.
        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(avatarIndexX, avatarIndexY, avatarColorIndex, avatarSheetIndex); //test loading in avatar
        avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
        avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
    }

    void Update()
    {
        UpdateScreen();
    }

    public override void DoGUI()
    {
        DoTitleBar("My ZingUP Settings");
        DoSideGizmo(true);

        //mobile screen ratio test
        if (screenSize.width == 0 || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            topPanelRect = new Rect(screenSize.width * 0.11F, (screenSize.height * 0.1375F), screenSize.width * 0.78F, screenSize.height - (screenSize.height * 0.6f));
            bottomPanelRect = new Rect(screenSize.width * 0.11F, (screenSize.height * 0.175F) + (screenSize.height - (screenSize.height * 0.6f)), screenSize.width * 0.78F, topPanelRect.height);
            teamButtonsWidth = bottomPanelRect.width * .3f;
            bottomPanelSpacer = bottomPanelRect.height * .175f;
        }

        // One glass box starts at the top panel and is as tall as both panels together.
        GUI.Box(new Rect(topPanelRect.x, topPanelRect.y, topPanelRect.width, topPanelRect.height + bottomPanelRect.height), string.Empty, Styles.GlassBox);

        //main
        //all user info

        switch (internalState)
        {
            case InternalStates.main:
                GUI.BeginGroup(topPanelRect);
                GUI.DrawTexture(new Rect(0, 0, Screen.width * .25f, Screen.width * .25f), avatarBackground);
                GUI.DrawTexture(new Rect(Screen.width * 0.025f, Screen.width * 0.025f, Screen.width * 0.2f, Screen.width * 0.2f), avatarImage);

                courseVisible = GUI.Toggle(new Rect(topPanelRect.width - (topPanelRect.width * 0.33f), bottomPanelSpacer, topPanelRect.width * 0.33f, bottomPanelSpacer), courseVisible, "Course Visible");
                progressVisible = GUI.Toggle(new Rect(topPanelRect.width - (topPanelRect.width * 0.33f), bottomPanelSpacer * 3, topPanelRect.width * 0.33f, bottomPanelSpacer), progressVisible, "Progress Visible");
                GUI.EndGroup();

                //main buttons
                GUI.BeginGroup(bottomPanelRect);
                // With the numbers above, x = 780*0.33 - 234 = 23.4, so the three left buttons
                // stand in one column, one spacer apart.
                if (DoButton(new Rect((((bottomPanelRect.width * 0.33f) - teamButtonsWidth)), bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), "Change Avatar", Styles.RedButton, true))
                {
                    internalState = InternalStates.changeAvatar;
                }

                if (DoButton(new Rect((((bottomPanelRect.width * 0.33f) - teamButtonsWidth)), bottomPanelSpacer * 2, teamButtonsWidth, bottomPanelSpacer), "Change Background", Styles.RedButton, true))
                {
                    internalState = InternalStates.changeBackground;
                }

                // Both this button and Save and Exit load MLM_Test; neither writes to
                // MCP.userInfo.
                if (DoButton(new Rect((bottomPanelRect.width * 0.33f) - teamButtonsWidth, bottomPanelSpacer * 3, teamButtonsWidth, bottomPanelSpacer), "Change Password", Styles.RedButton, true))
                    Application.LoadLevel("MLM_Test");

                if (DoButton(new Rect((bottomPanelRect.width - teamButtonsWidth) - (bottomPanelRect.width * .05f), bottomPanelSpacer * 3 , teamButtonsWidth, bottomPanelSpacer), "Save and Exit", Styles.RedButton, true))
                    Application.LoadLevel("MLM_Test");

                GUI.EndGroup();
            break;
            case InternalStates.changeAvatar:
                GUI.BeginGroup(new Rect(Screen.width * 0.25F, 0,Screen.width * 0.45F,Screen.height));
                GUI.DrawTexture(new Rect(0, 0, Screen.width * .425f, Screen.width * .425f), avatarBackground);
                GUI.DrawTexture(new Rect(Screen.width * 0.075f, Screen.width * 0.075f, Screen.width * 0.265f, Screen.width * 0.265f), avatarImage);

                // Steps X up through 0–7 and then moves to the next Y row; after (7,7) it returns
                // to (0,0). Example: (7,3) becomes (0,4).
                if (DoButton(new Rect(0, Screen.width * 0.4F,Screen.width * 0.15F, Screen.height * 0.075F), "<", Styles.BlueButton, true))
                {
                    if (avatarIndexX < 7)
                        avatarIndexX += 1;
                    else if(avatarIndexY < 7)
                    {
                        avatarIndexX = 0;
                        avatarIndexY += 1;
                    }
                    else
                    {
                        avatarIndexX = 0;
                        avatarIndexY = 0;
                    }
                        
                    GetAvatar();
                }

                GUI.Label(new Rect(Screen.width * 0.15F,Screen.width * 0.4F, Screen.width * 0.15F, Screen.height * 0.1F), "Select Avatar", Styles.PopUpTitle);

                if (DoButton(new Rect(Screen.width * 0.3F, Screen.width * 0.4F, Screen.width * 0.15F, Screen.height * 0.075F), ">", Styles.BlueButton, true))
                {
                    // Steps X down while it is above 1, otherwise moves up a row with X = 7.
                    // Examples: (5,2) becomes (4,2), (1,3) becomes (7,2), and (1,1) becomes (7,7).
                    if (avatarIndexX > 1)
                        avatarIndexX -= 1;
                    else if (avatarIndexY > 1)
                    {
                        avatarIndexX = 7;
                        avatarIndexY -= 1;
                    }
                    else
                    {
                        avatarIndexX = 7;
                        avatarIndexY = 7;
                    }
                        
                    GetAvatar();
                }

                if (DoButton(new Rect(0, Screen.width * 0.45F, Screen.width * 0.15F, Screen.height * 0.075F), "<", Styles.RedButton, true))
                {
                    // Cycles 0 to 4, then 4 goes back to 0.
                    if (avatarColorIndex < 4)
                        avatarColorIndex += 1;
                    else
                        avatarColorIndex = 0;

                    GetAvatar();
                }

                GUI.Label(new Rect(Screen.width * 0.15F, Screen.width * 0.45F, Screen.width * 0.15F, Screen.height * 0.1F), "ChangeColor", Styles.PopUpTitle);

                if (DoButton(new Rect(Screen.width * 0.3F, Screen.width * 0.45F, Screen.width * 0.15F, Screen.height * 0.075F), ">", Styles.RedButton, true))
                {
                    // 3 goes to 2; 1 or 0 goes to 5.
                    if (avatarColorIndex > 1)
                        avatarColorIndex -= 1;
                    else
                        avatarColorIndex = 5;

                    GetAvatar();
                }

                GUI.EndGroup();

                // This button is drawn after EndGroup, so its rect is in screen coordinates, not
                // group coordinates.
                if (DoButton(new Rect(Screen.width * 0.3F, Screen.width * 0.45F, Screen.width * 0.15F, Screen.height * 0.075F), "Save", Styles.RedButton, true))
                {
                    if (MCP.userInfo != null)
                    {
                        MCP.userInfo.myAvatar.indexColor = avatarColorIndex;
                        MCP.userInfo.myAvatar.indexX = avatarIndexX;
                        MCP.userInfo.myAvatar.indexY = avatarIndexY;
                        MCP.userInfo.myAvatar.sheetIndex = avatarSheetIndex;
                        // The coroutine is only started; the screen returns to main in the same
                        // pass without waiting for it.
                        StartCoroutine(MCP.UpdateMemberPrefs());
                    }

                    internalState = InternalStates.main;
                }
            
            break;
            case InternalStates.changeBackground:
                GUI.BeginGroup(new Rect(Screen.width * 0.25F, 0, Screen.width * 0.45F, Screen.height));
                // Each theme button sits 0.15 of the screen height below the previous one.
                float backgroundOffsetY = 0;

                scrollPosition2 = GUI.BeginScrollView(new Rect(Screen.width * 0.17F, topPanelRect.y, Screen.width * .17F, Screen.height * .75F), 
                    scrollPosition2, new Rect(0, 0, Screen.width * 0.15F, backgroundTextures.Length * Screen.height * 0.15f));

                foreach(Theme t in themes)
                {
                    if (DoButton(new Rect(Screen.width * 0.025F, backgroundOffsetY, Screen.width * 0.15F, Screen.height * 0.15F), t.backgroundTexture, Styles.BlueButton, true))
                    {
                        // A click stores the theme and sends it at once; the internal state stays
                        // on this picker.
                        if(MCP.userInfo != null)
                        {
                            MCP.userInfo.background = t.backgroundTexture;
                            MCP.userInfo.themeName = t.themeName;
                            StartCoroutine(MCP.UpdateMemberPrefs());
                        }                    
                    }

                    backgroundOffsetY += Screen.height * 0.15f;
                }

                GUI.EndScrollView();
                GUI.EndGroup();
                break;
        }
    }
    
    void GetAvatar()
    {
        // PickSprite uses the order X, Y, colour, sheet. The two textures are cached here so that
        // DoGUI draws the new avatar on its next pass.
        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(avatarIndexX, avatarIndexY, avatarColorIndex, avatarSheetIndex);
        avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
        avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar; 
    }
}
