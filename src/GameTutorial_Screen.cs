/*
 * A menu screen that wraps a mini-game. Before play it shows a left panel with Help and Highscore
 * tabs beside a preview of the game camera drawn into a texture. After play it shows the final
 * score and posts it to the server. The internalState field drives everything: Update runs the
 * network and scoring work for each state, and DoGUI picks what to draw for it. The Play buttons
 * hand control to the game by sending messages to gameScript and gameTutorialScript. Once Close
 * moves the state to Finish and both score uploads have started, Update loads the main screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameTutorial_Screen : MenuScreen {
    /// <summary>
    /// The skill areas a game can list on its help tab and on its end screen.
    /// </summary>
    public enum BrainSkillAreas
    {
        Reaction,
        Audio,
        Visual,
        Attention,
        Working_Memory,
        Short_Term_Memory,
        Mental_Processing
    };

    /// <summary>
    /// The skill areas shown in both views; a null or empty array simply hides the list.
    /// </summary>
    public BrainSkillAreas[] brainSkillsUsed;
    public Camera renderCamera;

    /// <summary>
    /// Receives "Enable", and "Tutorial" for the tutorial run, through SendMessage when a Play
    /// button is pressed.
    /// </summary>
    public Component gameScript;
    /// <summary>
    /// Receives "Disable" when either Play button is pressed.
    /// </summary>
    public Component gameTutorialScript;

    /// <summary>
    /// When true, the Play Tutorial button is not drawn, so only Play is offered.
    /// </summary>
    public bool disableTutorial = false;

    /// <summary>
    /// Turns an enum value into display text; any value outside the seven named cases, such as a
    /// cast integer, gives an empty string.
    /// </summary>
    private string GetSkillAreaDescription(BrainSkillAreas skillArea)
    {
        switch (skillArea)
        {
            case BrainSkillAreas.Reaction:
                return "Reaction Speed";
            case BrainSkillAreas.Audio:
                return "Auditory Processing";
            case BrainSkillAreas.Visual:
                return "Visual Processing";
            case BrainSkillAreas.Attention:
                return "Attention";
            case BrainSkillAreas.Working_Memory:
                return "Working Memory";
            case BrainSkillAreas.Short_Term_Memory:
                return "Short Term Memory";
            case BrainSkillAreas.Mental_Processing:
                return "Mental Processing";
        }

        return string.Empty;
    }

    public enum InternalState
    {
        Help,
        Highscore,
        Gameplay,
        Scores,
        Finish
    };

    /// <summary>
    /// Help and Highscore draw the tutorial panel, Gameplay draws only the side gizmo, and Scores
    /// and Finish draw the end screen and upload scores.
    /// </summary>
    public InternalState internalState = InternalState.Help;

    public string gameTitle = string.Empty;
    /// <summary>
    /// The name used for high score requests and posts; Start fills it from gameTitle when it is
    /// left empty.
    /// </summary>
    public string gameTitleInHighscoreDatabase = string.Empty;
    public string helpText = string.Empty;
    /// <summary>
    /// The help text used on a device; when it is empty the help tab copies helpText into it the
    /// first time it draws.
    /// </summary>
    public string helpTextDevice = string.Empty;

    /// <summary>
    /// Shown rounded on the end screen, posted as a float by PostScores, and truncated to an int
    /// for SendBrainSkillScore.
    /// </summary>
    public float score = 0.0f;
    /// <summary>
    /// Passed unchanged to SendBrainSkillScore.
    /// </summary>
    public string jsonData = string.Empty;

    /// <summary>
    /// The highscore tab list: one best score per friend plus the user's best, sorted from highest
    /// to lowest.
    /// </summary>
    List<MCP.Score> selectedScores;
    /// <summary>
    /// The code treats a null score here as "no best found yet"; Update fills it in and
    /// DrawEndState compares against it.
    /// </summary>
    MCP.Score personalBest;

    /// <summary>
    /// Set once selectedScores has been built, so the list is built only one time per screen.
    /// </summary>
    private bool highscoresReceived = false;

    /// <summary>
    /// These two flags order the uploads: the high score post goes first, then the brain skill
    /// score, each one started at most once.
    /// </summary>
    private bool highscoreSent = false;
    private bool brainScoreSent = false;

    private Texture glassPanelTex;
    private Texture backgroundTex;

    /// <summary>
    /// The bottom of the help content laid out on the last frame, which sets the scroll height on
    /// the next frame.
    /// </summary>
    private float yOffset;

    void Start()
    {
        Init();

        selectedScores = new List<MCP.Score>();

        glassPanelTex = Resources.Load("GUI/app_glass") as Texture;

        if (MCP.userInfo != null)
            backgroundTex = MCP.userInfo.background;
        else
            backgroundTex = null;

        if (backgroundTex == null)
            backgroundTex = Resources.Load("app_bg2") as Texture;

        // The camera draws into renderTex so DrawTutorial can show it as a preview. The Play
        // buttons set targetTexture back to null so the game renders to the screen again.
        if (renderCamera != null)
        {
            renderTex = new RenderTexture(renderCamera.pixelWidth, renderCamera.pixelHeight, 200);

            renderCamera.targetTexture = renderTex;
        }
        
        if (gameTitleInHighscoreDatabase == string.Empty)
            gameTitleInHighscoreDatabase = gameTitle;

        if (MCP.userInfo != null)
            StartCoroutine(MCP.GetBoosterScores(MCP.userInfo.username, gameTitleInHighscoreDatabase, 1, 1, 1));

        personalBest = new MCP.Score();
        // If the sound manager is not ready, the exception is logged and startup goes on without
        // stopping the music.
        try
        {
            sndManager.StopBackgroundMusic();
        }
        catch (Exception e)
        {
            Debug.Log("Sound Manager Not Initialized" + e.ToString());
        }
    }

	void Update () {
		
        if (internalState == InternalState.Help || internalState == InternalState.Highscore)
        {
            UpdateScreen();

            float screenMoved = 0;
            Vector2 touch = Vector2.zero;

            // This rectangle matches the left BackPanel drawn in DrawTutorial, so a drag there
            // scrolls the help or highscore view through scrollPosition.
            HandleTouchRects(new Rect(Screen.width * 0.02f, Screen.height * 0.10f, Screen.width * 0.3067f, Screen.height * 0.9f - Screen.width * 0.02f) , ref screenMoved, ref touch, ref scrollPosition);
        }

        // While the game runs, this finds the user's best stored score. It runs again each frame
        // until a best is found or while a transmission is in progress, so it can pick up data
        // that arrives late.
        if (internalState == InternalState.Gameplay && personalBest.score == null && !MCP.isTransmitting)
        {
            // calculate personal best

            if (MCP.userInfo != null)
            {
                List<MCP.Score> tmpList = new List<MCP.Score>();

                tmpList = MCP.boosterHighScores.highScores.FindAll(x => x.name == MCP.userInfo.username);

                for (int u = 0; u < tmpList.Count; u++)
                {
                    // Scores are strings, so they are compared as parsed ints. For "120", "90" and
                    // "300" the result is "300", where a plain string compare would rank "90"
                    // highest.
                    if (personalBest.score == null || int.Parse(tmpList[u].score) > int.Parse(personalBest.score))
                        personalBest = tmpList[u];
                }
            }
        }

        switch (internalState)
        {
            case InternalState.Highscore:
                // The leaderboard is built only after the friend list and the booster scores are
                // both present; until then DrawTutorial shows "Retrieving Scores...".
                if (MCP.userInfo != null && MCP.userInfo.friend_list != null && MCP.userInfo.friend_list.friends != null && MCP.boosterHighScoresRecieved)
                {
                    if (highscoresReceived == false)
                    {
                        selectedScores = new List<MCP.Score>();

                        for (int i = 0; i < MCP.userInfo.friend_list.friends.Count; i++)
                        {
                            // The user's own entry in the friend list is skipped here and added
                            // once below, so it does not appear twice.
                            if (MCP.userInfo.friend_list.friends[i].username == MCP.userInfo.username)
                                continue;

                            List<MCP.Score> tmpList = new List<MCP.Score>();
                            tmpList = MCP.boosterHighScores.highScores.FindAll(x => x.name == MCP.userInfo.friend_list.friends[i].username);

                            MCP.Score friendPersonalBest = new MCP.Score();
                            for (int u = 0; u < tmpList.Count; u++)
                            {
                                if (friendPersonalBest.score == null || int.Parse(tmpList[u].score) > int.Parse(friendPersonalBest.score))
                                    friendPersonalBest = tmpList[u];
                            }

                            // Friends with no score for this game are left out of the list.
                            if (friendPersonalBest.score != null)
                                selectedScores.Add(friendPersonalBest);
                        }

                        // calculate personal best
                        List<MCP.Score> tmpList2 = new List<MCP.Score>();

                        tmpList2 = MCP.boosterHighScores.highScores.FindAll(x => x.name == MCP.userInfo.username);

                        MCP.Score personalBestInList = new MCP.Score();
                        for (int u = 0; u < tmpList2.Count; u++)
                        {
                            if (personalBestInList.score == null || int.Parse(tmpList2[u].score) > int.Parse(personalBestInList.score))
                                personalBestInList = tmpList2[u];
                        }

                        if (personalBestInList.score != null)
                        {
                            // This refreshes personalBest as well, so the end screen can use it
                            // even if the Gameplay scan never ran.
                            personalBest = personalBestInList;
                            selectedScores.Add(personalBestInList);
                        }
                        
                        // The sort puts b before a for a descending order. For friends with 50 and
                        // 80 and a user with 65, the order is 80, 65, 50.
                        selectedScores.Sort(delegate(MCP.Score a, MCP.Score b) { return int.Parse(b.score).CompareTo(int.Parse(a.score));});

                        highscoresReceived = true;
                    }
                }
                break;
            case InternalState.Scores:
                // The upload is split across frames. The first idle frame posts the high score,
                // and a later idle frame sends the brain skill score. Each flag is set even when
                // there is no user, so the sequence still completes offline.
                if (highscoreSent == false)
                {
                    if (!MCP.isTransmitting)
                    {
                        if (MCP.userInfo != null)
                            StartCoroutine(MCP.PostScores(MCP.userInfo.username, score, 0.0f, gameTitleInHighscoreDatabase, 1, "Medium", "Easy", MCP.getTimeStamp()));

                        highscoreSent = true;
                    }
                }
                else
                {
                    if (brainScoreSent == false)
                    {
                        if (!MCP.isTransmitting)
                        {
                            if (MCP.userInfo != null)
                                StartCoroutine(MCP.SendBrainSkillScore(gameTitle, ((int)score).ToString(), jsonData));

                            brainScoreSent = true;
                        }
                    }
                }
                break;
            // This repeats the Scores upload sequence so nothing is skipped if Close is pressed
            // before the uploads finish. Once both flags are set, which may already be true on
            // entry, the main screen loads.
            case InternalState.Finish:
                if (highscoreSent == false)
                {
                    if (!MCP.isTransmitting)
                    {
                        if (MCP.userInfo != null)
                            StartCoroutine(MCP.PostScores(MCP.userInfo.username, score, 0.0f, gameTitleInHighscoreDatabase, 1, "Medium", "Easy", MCP.getTimeStamp()));

                        highscoreSent = true;
                    }
                }
                else
                {
                    if (brainScoreSent == false)
                    {
                        if (!MCP.isTransmitting)
                        {
                            if (MCP.userInfo != null)
                                StartCoroutine(MCP.SendBrainSkillScore(gameTitle, ((int)score).ToString(), jsonData));

                            brainScoreSent = true;
                        }
                    }
                }

                if (highscoreSent == true && brainScoreSent == true)
                    LoadMenu("Main_Screen_Blank");

                break;
        }
	}

    void DrawTutorial()
    {
        // GUI.depth sets where this screen's GUI is ordered relative to other OnGUI scripts.
        GUI.depth = 20;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTex);

        DoTitleBar(gameTitle);

        GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.1f, Screen.width * 0.3067f, Screen.height * 0.9f - Screen.width * 0.02f), string.Empty, "BackPanel");
        
        // The magenta style marks the active tab and white marks the inactive one; the two tabs
        // split a width of 0.2667 of the screen.
        GUIStyle existingStyle = new GUIStyle(skin.GetStyle("TabLeftWhite"));

        if (internalState == InternalState.Help)
        {
            existingStyle = new GUIStyle(skin.GetStyle("TabLeftMagenta"));
        }

        if (DoButton(new Rect(Screen.width * 0.04f, Screen.height * 0.12f, Screen.width * 0.2667f * 0.5f, Screen.height * 0.08f), "Help", existingStyle, true))
        {
           internalState = InternalState.Help;
        }

        existingStyle = new GUIStyle(skin.GetStyle("TabRightWhite"));

        if (internalState == InternalState.Highscore)
        {
            existingStyle = new GUIStyle(skin.GetStyle("TabRightMagenta"));
        }

        if (DoButton(new Rect(Screen.width * 0.04f + Screen.width * 0.2667f * 0.5f, Screen.height * 0.12f, Screen.width * 0.2667f * 0.5f, Screen.height * 0.08f), "Highscore", existingStyle, true))
        {
            internalState = InternalState.Highscore;
        }
        
        if (internalState == InternalState.Help)
        {
            // MainLabelLeft is a shared skin style, so its alignment is saved here and put back
            // after the scroll view.
            TextAnchor prevAlignment = skin.GetStyle("MainLabelLeft").alignment;
            skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;

           
            GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);

            // yOffset still holds the last frame's content bottom. Only when it is taller than the
            // 0.65 view does the content rect grow to yOffset and allow scrolling. On the first
            // frame yOffset is 0, so the fixed height is used.
            if (yOffset > (Screen.height * 0.65f))
            {
                scrollPosition =  GUI.BeginScrollView(new Rect(Screen.width * 0.03f, Screen.height * 0.22f, Screen.width * 0.29f, Screen.height * 0.65f), scrollPosition, new Rect(Screen.width * 0.03f, Screen.height * 0.32f, Screen.width * 0.26667f, yOffset), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            else
            {
                scrollPosition =  GUI.BeginScrollView(new Rect(Screen.width * 0.03f, Screen.height * 0.22f, Screen.width * 0.29f, Screen.height * 0.65f), scrollPosition, new Rect(Screen.width * 0.03f, Screen.height * 0.32f, Screen.width * 0.26667f, Screen.height * 0.65f), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            GUI.color = Color.white;
            // The layout restarts at 0.36 of the screen height, and each label below moves yOffset
            // down by its own height.
            yOffset = Screen.height * 0.36f;

            GUI.Label(new Rect(Screen.width * 0.03f, yOffset, Screen.width * 0.30667f, Screen.height * 0.06f), "Skill Areas Tested:", "Heading3LeftMagenta");

            yOffset += Screen.height * 0.06f;

            if (brainSkillsUsed != null)
            {
                foreach (BrainSkillAreas brainSkill in brainSkillsUsed)
                {
                    // Each label's height comes from CalcHeight at the label width, so wrapped
                    // names take as many lines as they need.
                    GUI.Label(new Rect(Screen.width * 0.03f, yOffset, Screen.width * 0.2667f, skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(GetSkillAreaDescription(brainSkill)), Screen.width * 0.2667f)), GetSkillAreaDescription(brainSkill), "MainLabelLeft");

                    yOffset += skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(GetSkillAreaDescription(brainSkill)), Screen.width * 0.2667f);
                    yOffset += Screen.height * 0.02f;
                }
            }

            yOffset += Screen.height * 0.04f;

            GUI.Label(new Rect(Screen.width * 0.03f, yOffset, Screen.width * 0.30667f, Screen.height * 0.06f), "Instructions:", "Heading3LeftMagenta");

            yOffset += Screen.height * 0.06f;

            string text = string.Empty;

            if (helpTextDevice == string.Empty)
                helpTextDevice = helpText;

            // Each sentence break becomes a blank line, and Click or click becomes Tap. For
            // example, "Click the ball. Avoid walls." turns into "Tap the ball", a blank line,
            // then "Avoid walls.".
            text = helpTextDevice.Replace(". ", "\n\n");
            text = text.Replace("Click", "Tap");
            text = text.Replace("click", "tap");

            GUI.Label(new Rect(Screen.width * 0.03f, yOffset, Screen.width * 0.27f, skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(text), Screen.width * 0.27f)), text, "MainLabelLeft");

            // The final yOffset becomes the content height used by the scroll check on the next
            // frame.
            yOffset += skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(text), Screen.width * 0.27f);

            GUI.EndScrollView();

            skin.GetStyle("MainLabelLeft").alignment = prevAlignment;

         }

        if (internalState == InternalState.Highscore)
        {
            if (highscoresReceived == false)
            {
                GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.32f, Screen.width * 0.30667f, Screen.height * 0.1f), "Retrieving Scores...", "MainLabelLeft");
            }
            else
            {
                // The content height equals the view height, and each row is 0.06 of the screen
                // height apart. The list is capped at the first 20 entries.
                float scrollHeight = Screen.height * 0.65f;

                GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
                scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.03f, Screen.height * 0.27f, Screen.width * 0.29f, Screen.height * 0.65f), scrollPosition, new Rect(Screen.width * 0.03f, Screen.height * 0.32f, Screen.width * 0.26667f, scrollHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");

                GUI.color = Color.white;
                
                if (selectedScores.Count > 20)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        GUI.Label(new Rect(Screen.width * 0.03f, Screen.height * 0.32f + (Screen.height * 0.06f * i), Screen.width * 0.175f, Screen.height * 0.06f), (i + 1).ToString() + ": " + selectedScores[i].name, "MainLabelLeft");
                        GUI.Label(new Rect(Screen.width * 0.2175f, Screen.height * 0.32f + (Screen.height * 0.06f * i), Screen.width * 0.125f, Screen.height * 0.06f), selectedScores[i].score, "MainLabelLeft");
                    }
                }
                else if (selectedScores.Count <= 0)
                {
                    GUI.Label(new Rect(Screen.width * 0.03f, Screen.height * 0.32f, Screen.width * 0.30667f, Screen.height * 0.1f), "No Scores Found", "MainLabelLeft");
                }
                else
                {
                    for (int i = 0; i < selectedScores.Count; i++)
                    {
                        GUI.Label(new Rect(Screen.width * 0.03f, Screen.height * 0.32f + (Screen.height * 0.06f * i), Screen.width * 0.175f, Screen.height * 0.08f), (i + 1).ToString() + ": " + selectedScores[i].name, "MainLabelLeft");
                        GUI.Label(new Rect(Screen.width * 0.2175f, Screen.height * 0.32f + (Screen.height * 0.06f * i), Screen.width * 0.125f, Screen.height * 0.08f), selectedScores[i].score, "MainLabelLeft");
                    }
                }

                GUI.EndScrollView();
            }
        }

        GUI.Label(new Rect(Screen.width * 0.36f, Screen.height * 0.10f, Screen.width * 0.6167f, Screen.height * 0.9f - Screen.width * 0.02f), string.Empty, "BackPanel");

        // Play Tutorial starts the game in tutorial mode and moves to Gameplay, after which DoGUI
        // stops drawing this panel.
        if (!disableTutorial && DoButton(new Rect(Screen.width * 0.4f, Screen.height * 0.88f, Screen.width * 0.2f, Screen.height * 0.06f), "Play Tutorial", "MainButton", true))
        {
            if (gameScript != null)
            {
                if (renderCamera != null)
                    renderCamera.targetTexture = null;

                gameScript.SendMessage("Enable");
                gameScript.SendMessage("Tutorial");
            }

            if (gameTutorialScript != null)
            {
                if (renderCamera != null)
                    renderCamera.targetTexture = null;

                gameTutorialScript.SendMessage("Disable");
            }
            
            internalState = InternalState.Gameplay;
        }

        // Play does the same steps without sending the "Tutorial" message.
        if (DoButton(new Rect(Screen.width * 0.7365f, Screen.height * 0.88f, Screen.width * 0.2f, Screen.height * 0.06f), "Play", "MainButton", true))
        {
            if (gameScript != null)
            {
                if (renderCamera != null)
                    renderCamera.targetTexture = null;

                gameScript.SendMessage("Enable");
            }

            if (gameTutorialScript != null)
            {
                if (renderCamera != null)
                    renderCamera.targetTexture = null;

                gameTutorialScript.SendMessage("Disable");
            }

            internalState = InternalState.Gameplay;
        }

        // The preview shows the live camera texture when a camera is set and the static glass
        // panel texture otherwise.
        if (renderCamera != null)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.4033f, Screen.height * 0.2f, Screen.width * 0.53335f, Screen.height * 0.6f), renderTex);
        }
        else
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.4033f, Screen.height * 0.2f, Screen.width * 0.53335f, Screen.height * 0.6f), glassPanelTex);
        }
    }

    void DrawEndState()
    {
        GUI.depth = 20;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTex);

        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f), string.Empty, "BackPanel");

        // Both heading styles are shared, so they are enlarged only for these labels and their old
        // sizes are restored after the personal best line.
        int prevFontSize = skin.GetStyle("Heading1CenterCyan").fontSize;
        skin.GetStyle("Heading1CenterCyan").fontSize = (int)_fontSize_xLarge;
        int prevFontSize2 = skin.GetStyle("Heading1LeftMagenta").fontSize;
        skin.GetStyle("Heading1LeftMagenta").fontSize = (int)_fontSize_xLarge;

        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.15f, Screen.width * 0.8f, Screen.height * 0.2f), gameTitle, "Heading1CenterCyan");
        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.325f, Screen.width * 0.8f, Screen.height * 0.2f), "Final Score: " + Mathf.Round(score).ToString(), "Heading1CenterCyan");

        // The unrounded score is compared with the stored best as an int. If no best was found, as
        // on a first play, the message always shows. A best of "150" and a score of 150.4 shows
        // the message.
        if (personalBest.score != null)
        {
            if (score > int.Parse(personalBest.score))
            {
                TextAnchor prevAlignment2 = skin.GetStyle("Heading1LeftMagenta").alignment;

                skin.GetStyle("Heading1LeftMagenta").alignment = TextAnchor.MiddleCenter;

                GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.50f, Screen.width * 0.8f, Screen.height * 0.2f), "New Personal Best!", "Heading1LeftMagenta");

                skin.GetStyle("Heading1LeftMagenta").alignment = prevAlignment2;
            }
               
        }
        else
        {
            TextAnchor prevAlignment2 = skin.GetStyle("Heading1LeftMagenta").alignment;

            skin.GetStyle("Heading1LeftMagenta").alignment = TextAnchor.MiddleCenter;

            GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.50f, Screen.width * 0.8f, Screen.height * 0.2f), "New Personal Best!", "Heading1LeftMagenta");

            skin.GetStyle("Heading1LeftMagenta").alignment = prevAlignment2;
        }

        skin.GetStyle("Heading1CenterCyan").fontSize = prevFontSize;
        skin.GetStyle("Heading1LeftMagenta").fontSize = prevFontSize2;

        if (brainSkillsUsed != null && brainSkillsUsed.Length > 0)
        {
            // The list is anchored so its last row ends at 0.88 of the screen height. With three
            // skills it starts at 0.88 - 0.06*4 = 0.64, and the rows sit at 0.70, 0.76 and 0.82.
            float brainSkillsStart = Screen.height * 0.88f - (Screen.height * 0.06f * (brainSkillsUsed.Length + 1));

            GUI.Label(new Rect(Screen.width * 0.12f, brainSkillsStart, Screen.width * 0.38f, Screen.height * 0.1f), "Skill Area(s) Measured:", "MainLabelLeft");

            // Names come from the enum name with underscores turned into spaces, so Working_Memory
            // shows as "Working Memory", not the text from GetSkillAreaDescription.
            for (int i = 0; i < brainSkillsUsed.Length; i++)
                GUI.Label(new Rect(Screen.width * 0.12f, brainSkillsStart + (Screen.height * 0.06f * (i + 1)), Screen.width * 0.38f, Screen.height * 0.06f), brainSkillsUsed[i].ToString().Replace("_", " "), "MainLabelLeftMagenta");
        }

        // Close only changes the state; Update then finishes any uploads still pending and loads
        // the main screen.
        if (DoButton(new Rect(Screen.width * 0.68f, Screen.height * 0.78f, Screen.width * 0.2f, Screen.height * 0.1f), "Close", "MainButton", true))
        {
            internalState = InternalState.Finish;
        }
    }

    /// <summary>
    /// In Gameplay neither view is drawn, so only the side gizmo appears over the running game.
    /// </summary>
    public override void  DoGUI()
    {
        switch (internalState)
        {
            case InternalState.Help:
            case InternalState.Highscore:
                DrawTutorial();
                break;
            case InternalState.Scores:
            case InternalState.Finish:
                DrawEndState();
                break;
        }

        DoSideGizmo(true);
    }

    /// <summary>
    /// Back loads the main screen at once, without the score uploads done in Finish.
    /// </summary>
    public override void Back()
    {
        Application.LoadLevel("Main_Screen_Blank");
    }

    public override void EndGUI()
    {
        
    }

    /// <summary>
    /// Created in Start only when renderCamera is set; the preview reads it only in that case.
    /// </summary>
    RenderTexture renderTex;
}
