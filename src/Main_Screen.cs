/*
 * Drives a hub menu screen built with Unity's immediate-mode GUI. Awake loads textures, places the
 * avatar and starts the Init coroutine. Init fetches map achievements, notifications, messages,
 * friends, booster, profile, feedback and commitment data one request after another, then sets
 * initStage to 1; until then Update and LateUpdate do nothing and the screen's buttons ignore
 * clicks. After that, LateUpdate runs UpdateAchievements once and calls UpdateMapAchievements
 * every frame; it checks one game per finished score fetch, walks the AchievementAnalyzer members
 * in order, and uploads map-day changes after the last member if any day changed. Update moves the
 * camera rig toward desiredZoom or slides it home. DoGUI draws the navigation buttons, the journey
 * panel, the notification and welcome popups and, during the tutorial, the coach steps chosen by
 * the tutorialStep string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws with inherited MenuScreen helpers such as DoButton, DoButtonNoShadow, DoPopUpBox,
/// DoCoachPopup and LoadMenu, and reads and writes static fields on MCP such as userInfo,
/// userScores, highScores and zingNotifications.
/// </summary>
public class Main_Screen : MenuScreen {

    
    /// <summary>
    /// Declaration order is processing order. UpdateMapAchievements starts at brainBlocks, moves to
    /// the next member with achAnalyzer += 1 after each game is counted, and stops once the integer
    /// value reaches the member count, 8. Adding, removing or reordering members changes which game
    /// is checked and when the final upload happens.
    /// </summary>
    private enum AchievementAnalyzer { brainBlocks, blockPairs, sudoku, ralranex, ralranexTime, puzzleSlider, synapse, zingBooster, };  

    /// <summary>
    /// Stays 0 until Init has run all of its requests with a non-null MCP.userInfo, then becomes 1.
    /// At 0, Update and LateUpdate skip all work. Every button DoGUI draws is still drawn but
    /// ignores clicks, because each click test is written as DoButton(...) &amp;&amp; initStage
    /// &gt; 0.
    /// </summary>
    private int initStage = 0;

    /// <summary>
    /// Snapshot of MCP.insightStatus.SuggestInsight taken in Awake. It is cleared when the
    /// suggestion popup returns true, so the suggestion shows at most once per instance of this
    /// screen.
    /// </summary>
    bool suggestInsight = false;

	/// <summary>
	/// Created on demand in Init. Its own Init is called only while initialized is false; after
	/// that it supplies the completed-session count shown as the weekly commitment.
	/// </summary>
	private CommitmentWeekDisplay  commitmentWeekDisplay = null;

    /// <summary>
    /// Cached copy of the screen dimensions. DoGUI rebuilds it and the panel rects below whenever
    /// the width is 0 or Screen.width or Screen.height differs, so a resize or rotation re-lays out
    /// the screen on the next GUI pass.
    /// </summary>
    Rect screenSize;
    /// <summary>
    /// Only this rect's width and height are read: the width sizes buttonBorder and
    /// todayButtonScale, and the height is the height of each of the four top buttons.
    /// </summary>
    Rect topPanelRect;
    /// <summary>
    /// Journey panel area: the bottom 30% of the screen, starting at the same x as the third top
    /// button.
    /// </summary>
    Rect bottomPanelRect;

    /// <summary>
    /// Normal and active textures for the top buttons are passed in pairs to DoButtonNoShadow. The
    /// active variants are loaded only in the non-junior branch of Awake, so in junior mode they
    /// stay null.
    /// </summary>
    Texture zingSessions;
    Texture zingSessionsActive;
    Texture zingSocial;
    Texture zingSocialActive;
    Texture zingGames;
    Texture zingGamesActive;
    Texture whatIsAMentor;
	Texture zingHelp;
    Texture zingHelpActive;
    Texture logoutButtonImage;
    Texture messageIconImage;
    
    /// <summary>
    /// Collapse and expand icons for the journey panel: journeyMin is drawn while the panel is
    /// open, journeyMax while it is closed.
    /// </summary>
    Texture journeyMin;
    Texture journeyMax;

    /// <summary>
    /// Icons for the home, zoom-in and zoom-out buttons and the ZingBits counter, loaded in Awake
    /// for both junior and non-junior modes.
    /// </summary>
    Texture homeIcon;
    Texture plusIcon;
    Texture minusIcon;
    Texture zingbitIcon;

    MapNode selectedMapNode;

    /// <summary>
    /// Width of each top button, set in DoGUI as (topPanelRect.width - 3 * buttonBorder) / 5. On a
    /// screen 1000 pixels wide the top panel is 950 wide, the border 11.875 and each button 182.875
    /// pixels.
    /// </summary>
    float todayButtonScale;
    /// <summary>
    /// Set to 1.25% of the top panel's width; used only to derive todayButtonScale.
    /// </summary>
    float buttonBorder;
    float logoutButtonScale;

    /// <summary>
    /// Set together with MCP.welcomeBackMessageTripped when a welcome-back popup returns true.
    /// While it is false and tutorialStep is 0 or less, DoGUI takes the welcome and insight branch
    /// instead of the selected-notification branch.
    /// </summary>
    bool welcomeHasTripped = false;
    /// <summary>
    /// Set when a selected-notification popup returns true; from then on it blocks that branch for
    /// the rest of this screen's life.
    /// </summary>
    bool notificationHasTripped = false;
    int dayType;
    /// <summary>
    /// One-based index into MCP.zingNotifications.messages: 0 means none is selected and n shows
    /// messages[n - 1]. Reset to 0 when its popup returns true.
    /// </summary>
    int selectedNotificationIndex = 0;

    /// <summary>
    /// Target local z of playerCam. The buttons change it in steps of 0.25 within -1.75 to 1.75,
    /// and pinching adds pixel distances to it. Update moves the camera toward it at 0.5 units per
    /// second and stops moving once the camera is past -1.75 or 1.75.
    /// </summary>
    float desiredZoom = -1.75f;

    /// <summary>
    /// Static, so the open or closed state of the journey panel carries over to later instances of
    /// this screen. Tutorial step 9 forces it open, because the REMINDERS button that step enables
    /// sits inside the open panel.
    /// </summary>
    public static bool journeyVisible = true;

    /// <summary>
    /// True once any music entry is flagged for background or activity use; reset when DoGUI adds
    /// the default track to an empty list.
    /// </summary>
    bool musicSet = false;

    /// <summary>
    /// Limits the determination update in DoGUI to one attempt per instance. It is set before the
    /// date comparison, so a mismatched date also uses up the attempt.
    /// </summary>
    bool determinationTripped = false;

	/// <summary>
	/// Completed-session count for the week, shown as the numerator of the Weekly commitment label.
	/// It stays 0 when Init cannot read commitment data.
	/// </summary>
	int numberOfDaysCommitment;
	
	/// <summary>
	/// Each yield return StartCoroutine waits for that request to finish before the next one
	/// starts, so the calls run strictly in order and initStage turns 1 only after the last. Inside
	/// this class a call to Init() resolves to this coroutine; Awake reaches the inherited setup
	/// through base.Init().
	/// </summary>
	IEnumerator Init()
	{
        initStage = 0;

        // With no user loaded, nothing is fetched and initStage stays 0. The screen is then drawn
        // but inert: no achievement checks, no zoom and no button responses.
        if (MCP.userInfo != null)
        {
            
            // Pending map-day changes are pushed first, and only when the list holds at least one
            // day, so they go out before GetMapAchievements fetches the list later in this
            // sequence.
            if (MCP.userInfo.memberProfile.newMapAchievements != null && MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count != 0)
            {
                yield return StartCoroutine(MCP.UpdateMapAchievements());
            }

            yield return StartCoroutine(MCP.GetNotifications());

            yield return StartCoroutine(MCP.GetMessages());

            yield return StartCoroutine(MCP.GetFriends(MCP.userInfo.username));

            yield return StartCoroutine(MCP.GetMapAchievements());

            yield return StartCoroutine(MCP.GetBoosterData());
            
            // UpdateAchievements parses totalZingBits with Int32.Parse, so a null value is seeded
            // from zingBits before the profile update.
            if (MCP.userInfo.totalZingBits == null)
            {
                MCP.userInfo.totalZingBits = MCP.userInfo.zingBits;
            }
            // The flag passed is true only while MCP.welcomeBackMessageTripped is still false,
            // that is, before a welcome-back popup has been dismissed.
            yield return StartCoroutine(MCP.UpdateMemberProfile(!MCP.welcomeBackMessageTripped));

            yield return StartCoroutine(MCP.GetCourseFeedback());

            // MCP.userInfo is shared static state, so it is tested again after the awaited
            // requests rather than assumed to stay set.
            if (MCP.userInfo != null)
            {

                // On a first launch, help is turned off both on this screen and in the profile
                // string. int.Parse throws if firstLaunch is not a number, which ends the
                // coroutine before initStage is set.
                if (int.Parse(MCP.userInfo.firstLaunch) == 1)
                {
                    isHelpEnabled = false;
                    MCP.userInfo.memberProfile.isHelpEnabled = "0";
                }

                // if this is a mentor, collect the data as well
                if( MCP.userInfo.isMentor )
                {
                    // Mentor accounts need two extra requests, the profile and then the image,
                    // before the commitment data is fetched.
                    yield return StartCoroutine(MCP.GetMentorProfile());
                    yield return StartCoroutine(MCP.GetMentorImage());
                }
            }

            // Check to see if we've met last week's session commitment
            if (MCP.userInfo != null)
            {
                // Fills MCP.commitmentDataList, which the count below reads; DoGUI shows that
                // count against ActivitySessionsPerDay * 7.
                yield return StartCoroutine(MCP.GetCommitmentData(7));
            }

			// Reset before the checks so the label shows 0 when any of the required objects is
			// null.
			numberOfDaysCommitment = 0;

			if(commitmentWeekDisplay == null)
			{
				commitmentWeekDisplay = new CommitmentWeekDisplay();
			}

			if(MCP.userInfo != null 
			   && MCP.userInfo.memberProfile != null 
			   && MCP.commitmentDataList != null)
			{

				// The list is passed by reference, and only while the display is not yet
				// initialized.
				if( ! commitmentWeekDisplay.initialized)
				{
					commitmentWeekDisplay.Init(ref MCP.commitmentDataList, true);
				}
				numberOfDaysCommitment = commitmentWeekDisplay.GetRecommendedSessionsCompleted();

			}

            // Reached only when MCP.userInfo was non-null at the start. From here Update,
            // LateUpdate and all button clicks are active.
            initStage = 1;
        }
	}

    /// <summary>
    /// Unity calls this after a scene load. It re-enables the first Renderer found under the object
    /// tagged World, and does nothing when either one is missing.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (GameObject.FindGameObjectWithTag("World") != null && GameObject.FindGameObjectWithTag("World").GetComponentInChildren<Renderer>() != null)
        {
            GameObject.FindGameObjectWithTag("World").GetComponentInChildren<Renderer>().enabled = true;
        }
    }

    /// <summary>
    /// Runs once from LateUpdate, after MCP.achievements exists. The friend count, total ZingBits
    /// and the game-score sum go through SetProgress. The streak and daily-exercise tiers call
    /// AddProgress each time their threshold is met. Every numeric profile string is read with
    /// Int32.Parse, so a null or non-numeric value throws. The referral request at the end is
    /// started without waiting for it.
    /// </summary>
    private void UpdateAchievements()
    {
        // Social
        Achievements.SetProgress("Social Butterfly", MCP.userInfo.friend_list.friends.Count);
        // The same friend count goes to all four social achievements.
        Achievements.SetProgress("Charismatica", MCP.userInfo.friend_list.friends.Count);
        Achievements.SetProgress("Celebrity Status", MCP.userInfo.friend_list.friends.Count);
        Achievements.SetProgress("Social Royalty", MCP.userInfo.friend_list.friends.Count);

        // Kerching!
        Achievements.SetProgress("Kerching", Int32.Parse(MCP.userInfo.totalZingBits));

        // Streaks
        if (Int32.Parse(MCP.userInfo.memberProfile.currentZingStreak) > 10)
        {
            // The tiers are nested with strict > tests. A streak of 10 adds nothing; 11 adds
            // Celebration; 95 adds Celebration, Knockout and Winning Streak; Blaze Of Glory needs
            // 161 or more.
            Achievements.AddProgress("Celebration");
            if (Int32.Parse(MCP.userInfo.memberProfile.currentZingStreak) > 30)
            {
                Achievements.AddProgress("Knockout");
                if (Int32.Parse(MCP.userInfo.memberProfile.currentZingStreak) > 90)
                {
                    Achievements.AddProgress("Winning Streak");
                    if (Int32.Parse(MCP.userInfo.memberProfile.currentZingStreak) > 160)
                    {
                        Achievements.AddProgress("Blaze Of Glory");
                    }
                }
            }
        }
    
        
        // Over Achiever
        if (Int32.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) >= 10)
        {
            // Uses >= unlike the streak tiers, so exactly 10 exercises today is enough.
            Achievements.AddProgress("Over Achiever");
        }
        
        // Game Rank
        if (MCP.userInfo.memberProfile.gameSaves != null)
        {
            // Sums every level's score across all saves. For one save with levels scored 120 and
            // 80 and another with 50, Game Rank gets 250.
            int totalGameScore = 0;
            foreach (MCP.GameSave gameSave in MCP.userInfo.memberProfile.gameSaves.listOfSaves)
            {
                foreach (MCP.GameLevel level in gameSave.gameLevels)
                {
                    // Each level score is cast to int before it is added.
                    totalGameScore += (int)level.score;
                }
            }
            Achievements.SetProgress("Game Rank", totalGameScore);
        }

        // Ultimate Zinger
        StartCoroutine(MCP.GetNumberOfReferrales(MCP.userInfo.guid));
    }

    /// <summary>
    /// Finds the map day whose dayIndex equals the given string and marks it completed. Returns
    /// true only when completed changes from "0" to "1"; a second call for the same day, or any
    /// other value, returns false. Callers treat that true as the signal that something needs
    /// uploading. Because callers test it last in an &amp;&amp; chain, it runs only after their
    /// count and description tests pass.
    /// </summary>
    private bool CompleteMapAchievement(string dayIndex)
    {
        // Fallback when no entry matches, so the completed test below reads this new MapDay's
        // value instead.
        MCP.MapDay day = new MCP.MapDay();
        foreach (MCP.MapDay d in MCP.userInfo.memberProfile.newMapAchievements.mapDays)
        {
            // There is no break, so if several entries share the dayIndex, the last one is used.
            if (d.dayIndex == dayIndex)
            {
                day = d;   
            }
        }

        if (day.completed == "0")
        {
            day.completed = "1";
            return true;
        }
        return false;
    }

    /// <summary>
    /// The game currently being checked; Awake resets it to brainBlocks.
    /// </summary>
    private AchievementAnalyzer achAnalyzer = AchievementAnalyzer.brainBlocks;
    /// <summary>
    /// Set once every analyzer has run; LateUpdate stops calling UpdateMapAchievements after that.
    /// </summary>
    bool achivementsUpdated = false;
    /// <summary>
    /// Carries the completed flag between frames, since each call handles at most one game and the
    /// upload decision is made only after the last one.
    /// </summary>
    bool mapAchCompleted = false;
    /// <summary>
    /// Guards UpdateAchievements so it runs once per instance.
    /// </summary>
    bool progressAchievementsUpdated = false;

    /// <summary>
    /// Called every LateUpdate frame until achivementsUpdated is set. Each call first re-checks the
    /// session and insight goals on the map days. Then, while MCP.isTransmitting is false, it works
    /// on the current game. If MCP.userScores.id is null it starts a score fetch. Otherwise it
    /// counts distinct score ids per difficulty and level band, checks the day's description text,
    /// advances achAnalyzer and nulls id. A day counts only when the text from MCP.GetAchDayDesc
    /// contains both the number and the game name tested.
    /// </summary>
    private void UpdateMapAchievements()
    {
        if (MCP.userInfo.memberProfile.newMapAchievements != null)
        {
            // Starts from the value saved by earlier frames, so completions found before are kept.
            bool completed = mapAchCompleted;
            for (int i = 0; i < MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count; i++)
            {
                MCP.MapDay day = MCP.userInfo.memberProfile.newMapAchievements.mapDays[i];

                // 4 Zing Sessions
                if (MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Zing Sessions") && day.dayIndex == MCP.userInfo.memberProfile.currentZingDay && Int32.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) >= 4 && day.completed == "0")
                {
                    // Marks only the entry whose dayIndex equals memberProfile.currentZingDay. The
                    // description must mention Zing Sessions, at least 4 exercises must be done
                    // today, and the day must still be "0".
                    day.completed = "1";
                    completed = true;
                }

                // Insight goals are checked only when the current day's description mentions Do
                // Insight.
                if (MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Do Insight"))
                {
                    // Big Commit
                    if (MCP.userInfo.currentZingDay == 30 && Int32.Parse(MCP.userInfo.memberProfile.currentInsightNumber) > 1 && day.completed == "0")
                    {
                        // Day 30 needs currentInsightNumber above 1, that is, at least a second
                        // insight.
                        day.completed = "1";
                        completed = true;
                    }

                    // Bigger Commit
                    if (MCP.userInfo.currentZingDay == 60 && Int32.Parse(MCP.userInfo.memberProfile.currentInsightNumber) > 2 && day.completed == "0")
                    {
                        // Day 60 needs currentInsightNumber above 2, that is, at least a third
                        // insight.
                        day.completed = "1";
                        completed = true;
                    }
                }
            }

            // GAMES ACHIEVEMENTS
            if (!MCP.isTransmitting)
            {
                // A fetch started in one frame is picked up in a later frame, once
                // MCP.userScores.id holds data. No new request is started while MCP.isTransmitting
                // is true.
                switch (achAnalyzer)
                {
                    case AchievementAnalyzer.blockPairs:
                        // A null id means this game's scores have not been fetched yet.
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Block Pairs"));
                        }
                        else
                        {
                            // Each difficulty keeps its own list of ids already counted, so
                            // repeated ids add nothing. Only levels 11 and below count: 11
                            // distinct bronze ids at level 11 or less make bpbronze 11.
                            int bpbronze = 0;
                            int bpsilver = 0;
                            int bpgold = 0;
                            List<int> bpb = new List<int>();
                            List<int> bps = new List<int>();
                            List<int> bpg = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze" && MCP.userScores.level[i] <= 11 && !bpb.Contains(MCP.userScores.id[i]))
                                {
                                    bpbronze++;
                                    bpb.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "silver" && MCP.userScores.level[i] <= 11 && !bps.Contains(MCP.userScores.id[i]))
                                {
                                    bpsilver++;
                                    bps.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "gold" && MCP.userScores.level[i] <= 11 && !bpg.Contains(MCP.userScores.id[i]))
                                {
                                    bpgold++;
                                    bpg.Add(MCP.userScores.id[i]);
                                }
                            }

                            Debug.Log("Counting Block Pairs: " + bpsilver);
                            
                            // Any difficulty reaching 11 can complete a day whose description
                            // contains 11 and Block Pairs. Once one of the three checks marks the
                            // day, CompleteMapAchievement returns false for the others.
                            if (bpbronze >= 11 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("11") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Block Pairs") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bpsilver >= 11 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("11") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Block Pairs") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bpgold >= 11 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("11") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Block Pairs") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            // Moves on to the next game in enum order.
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.brainBlocks:
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Brain Blocks"));
                        }
                        else
                        {
                            // Bronze splits into bands up to 10, 11-20 and 21-30 that share one id
                            // list, so an id counted in one band is not counted again in another.
                            // Gold does the same with bands up to 15 and 16-30 through bbg. Silver
                            // counts levels up to 25 only.
                            int bbb1 = 0;
                            int bbb2 = 0;
                            int bbb3 = 0;
                            int bbs = 0;
                            int bbg1 = 0;
                            int bbg2 = 0;
                            List<int> bbb = new List<int>();
                            List<int> bbs2 = new List<int>();
                            List<int> bbg = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze")
                                {
                                    if (MCP.userScores.level[i] <= 10 && !bbb.Contains(MCP.userScores.id[i]))
                                    {
                                        bbb1++;
                                        bbb.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 11 && MCP.userScores.level[i] <= 20 && !bbb.Contains(MCP.userScores.id[i]))
                                    {
                                        bbb2++;
                                        bbb.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 21 && MCP.userScores.level[i] <= 30 && !bbb.Contains(MCP.userScores.id[i]))
                                    {
                                        bbb3++;
                                        bbb.Add(MCP.userScores.id[i]);
                                    }
                                }
                                if (MCP.userScores.difficulty[i] == "silver" && MCP.userScores.level[i] <= 25 && !bbs2.Contains(MCP.userScores.id[i]))
                                {
                                    bbs++;
                                    bbs2.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "gold")
                                {
                                    if (MCP.userScores.level[i] <= 15 && !bbg.Contains(MCP.userScores.id[i]))
                                    {
                                        bbg1++;
                                        bbg.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 16 && MCP.userScores.level[i] <= 30 && !bbg.Contains(MCP.userScores.id[i]))
                                    {
                                        bbg2++;
                                        bbg.Add(MCP.userScores.id[i]);
                                    }
                                }
                            }
                            Debug.Log("Counting Brain Blocks: " + bbb1 + ", " + bbs);
                            
                            // Each bronze band needs 10 distinct ids, silver needs 25 and each
                            // gold band needs 15. Both bounds of a band must appear in the
                            // description: a day for levels 11 to 20 needs both 11 and 20 in its
                            // text.
                            if (bbb1 >= 10 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("10") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bbb2 >= 10 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("11") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("20") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bbb3 >= 10 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("21") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("30") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bbs >= 25 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("25") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bbg1 >= 15 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("15") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (bbg2 >= 15 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("16") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("30") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Brain Blocks") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.ralranex:
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "RalraNex"));
                        }
                        else
                        {
                            // Same pattern as Brain Blocks. The bronze bands (up to 25, 26-50 and
                            // 51-80) share mindb, while the two silver bands (up to 30 and 31-80)
                            // keep separate lists.
                            int mindb1 = 0;
                            int mindb2 = 0;
                            int mindb3 = 0;
                            int minds1 = 0;
                            int minds2 = 0;
                            List<int> mindb = new List<int>();
                            List<int> minds = new List<int>();
                            List<int> minds22 = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze")
                                {
                                    if (MCP.userScores.level[i] <= 25 && !mindb.Contains(MCP.userScores.id[i]))
                                    {
                                        mindb1++;
                                        mindb.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 26 && MCP.userScores.level[i] <= 50 && !mindb.Contains(MCP.userScores.id[i]))
                                    {
                                        mindb2++;
                                        mindb.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 51 && MCP.userScores.level[i] <= 80 && !mindb.Contains(MCP.userScores.id[i]))
                                    {
                                        mindb3++;
                                        mindb.Add(MCP.userScores.id[i]);
                                    }
                                }
                                if (MCP.userScores.difficulty[i] == "silver")
                                {
                                    if (MCP.userScores.level[i] <= 30 && !minds.Contains(MCP.userScores.id[i]))
                                    {
                                        minds1++;
                                        minds.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 31 && MCP.userScores.level[i] <= 80 && !minds22.Contains(MCP.userScores.id[i]))
                                    {
                                        minds2++;
                                        minds22.Add(MCP.userScores.id[i]);
                                    }
                                }
                            }
                            
                            // Each bronze band needs 25 distinct ids; the two silver bands need 30
                            // and 50.
                            if (mindb1 >= 25 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("25") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (mindb2 >= 25 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("26") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("50") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (mindb3 >= 25 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("51") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("80") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (minds1 >= 30 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("30") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (minds2 >= 50 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("31") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("80") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.ralranexTime:
                        // This case reads the high-score table in MCP.highScores instead of
                        // userScores, and proceeds once that table is non-null.
                        if (MCP.highScores == null)
                        {
                            StartCoroutine(MCP.GetScores(MCP.userInfo.username, "RalraNex", 1, 51, 1));
                        }
                        else
                        {
                            // Infinity stands for the user not being found, so the time test below
                            // fails in that case.
                            float mindTime = Mathf.Infinity;
                            // highscores are sorted and only the top ten and user score are returned
                            // so if the user is in the returned scores - we must be at the highest
                            foreach (MCP.Score score in MCP.highScores.highScores)
                            {
                                // Only the user's own entry matters; its time string is parsed as
                                // a float.
                                if (score.name == MCP.userInfo.username)
                                {
                                    mindTime = float.Parse(score.time);
                                    break;
                                }
                            }
                            // 960 equals 16 × 60, and the description must contain 16 minutes; a
                            // parsed time of 960 or less completes the day.
                            if (mindTime <= 960.0f && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("16 minutes") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("RalraNex") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.puzzleSlider:
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Puzzle Slider"));
                        }
                        else
                        {
                            // Bronze and silver each count distinct ids at level 10 or below.
                            // Either one needs 10 to complete a day whose description mentions 10
                            // and Puzzle Slider.
                            int psb = 0;
                            int pss = 0;
                            List<int> psb1 = new List<int>();
                            List<int> pss2 = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze" && MCP.userScores.level[i] <= 10 && !psb1.Contains(MCP.userScores.id[i]))
                                {
                                    psb++;
                                    psb1.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "silver" && MCP.userScores.level[i] <= 10 && !pss2.Contains(MCP.userScores.id[i]))
                                {
                                    pss++;
                                    pss2.Add(MCP.userScores.id[i]);
                                }
                            }

                            Debug.Log("Counting Puzzle Slider: " + psb);  

                            if (psb >= 10 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("10") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Puzzle Slider") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (pss >= 10 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("10") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Puzzle Slider") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.sudoku:
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Sudoku"));
                        }
                        else
                        {
                            // Bronze only, in bands up to 5, 6-13 and 14-20 that share sdb2l. Each
                            // threshold below equals the number of levels in its band (5, 8 and
                            // 7), though what is counted is distinct score ids.
                            int sdb1 = 0;
                            int sdb2 = 0;
                            int sdb3 = 0;
                            List<int> sdb2l = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze")
                                {
                                    if (MCP.userScores.level[i] <= 5 && !sdb2l.Contains(MCP.userScores.id[i]))
                                    {
                                        sdb1++;
                                        sdb2l.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 6 && MCP.userScores.level[i] <= 13 && !sdb2l.Contains(MCP.userScores.id[i]))
                                    {
                                        sdb2++;
                                        sdb2l.Add(MCP.userScores.id[i]);
                                    }
                                    if (MCP.userScores.level[i] >= 14 && MCP.userScores.level[i] <= 20 && !sdb2l.Contains(MCP.userScores.id[i]))
                                    {
                                        sdb3++;
                                        sdb2l.Add(MCP.userScores.id[i]);
                                    }
                                }
                            }

                            Debug.Log("Counting Sudoku: " + (sdb1));  

                            if (sdb1 >= 5 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("5") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Sudoku") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (sdb2 >= 8 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("6") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("13") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Sudoku") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (sdb3 >= 7 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("14") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("20") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Sudoku") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    case AchievementAnalyzer.synapse:
                        if (MCP.userScores.id == null)
                        {
                            StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Synapse"));
                        }
                        else
                        {
                            // Each difficulty counts distinct ids at level 15 or below and needs
                            // 15.
                            int snb = 0;
                            int sns = 0;
                            int sng = 0;
                            List<int> snb2 = new List<int>();
                            List<int> sns2 = new List<int>();
                            List<int> sng2 = new List<int>();
                            for (int i = 0; i < MCP.userScores.score.Count; i++)
                            {
                                if (MCP.userScores.difficulty[i] == "bronze" && MCP.userScores.level[i] <= 15 && !snb2.Contains(MCP.userScores.id[i]))
                                {
                                    snb++;
                                    snb2.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "silver" && MCP.userScores.level[i] <= 15 && !sns2.Contains(MCP.userScores.id[i]))
                                {
                                    sns++;
                                    sns2.Add(MCP.userScores.id[i]);
                                }
                                if (MCP.userScores.difficulty[i] == "gold" && MCP.userScores.level[i] <= 15 && !sng2.Contains(MCP.userScores.id[i]))
                                {
                                    sng++;
                                    sng2.Add(MCP.userScores.id[i]);
                                }
                            }

                            Debug.Log("Counting Synapse: " + snb);  

                            // The description's wording picks the difficulty: easy pairs with
                            // bronze, medium with silver and hard with gold.
                            if (snb >= 15 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("15") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("easy") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Synapse") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (sns >= 15 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("15") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("medium") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Synapse") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            if (sng >= 15 && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("15") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("hard") && MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains("Synapse") && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                            {
                                completed = true;
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;
                    // Picks one booster game from the last digit of currentZingDay, then checks
                    // today's best score in it against the target written in the day's
                    // description.
                    case AchievementAnalyzer.zingBooster:
                        string type = string.Empty;
                        // Remainders 1-2, 3-4, 5-6, 7-8 and 9-0 map to the five games, so day 23
                        // gives 3 and Cheeky Totems. A remainder with no game, such as the
                        // negative values % returns for a negative day, leaves type empty.
                        switch (MCP.userInfo.currentZingDay % 10)
                        {
                            case 1: case 2: type = "Dance Fever"; break;
                            case 3: case 4: type = "Cheeky Totems"; break;
                            case 5: case 6: type = "Paint Splat"; break;
                            case 7: case 8: type = "Correct Catch"; break;
                            case 0: case 9: type = "Water Fight"; break;
                            case 11: case 12:
                                break;
                            case 13: case 14:
                                break;
                            case 15: case 16:
                                break;
                        }

                        // Rebuilt on every call, holding only the fetched entries dated today.
                        MCP.UserScore localUserScores; 
                        localUserScores = new MCP.UserScore();
                        
                        localUserScores.id = new List<int>();
                        localUserScores.date = new List<string>();
                        localUserScores.level = new List<int>();
                        localUserScores.score = new List<int>();
                        localUserScores.difficulty = new List<string>();

                        // Today's date at UTC midnight; an entry is kept only when its parsed date
                        // equals it.
                        DateTime endDate = new DateTime(System.DateTime.UtcNow.Year, System.DateTime.UtcNow.Month, System.DateTime.UtcNow.Day, 0, 0, 0);

                        if (MCP.userScores.id == null)
                        {
                            // With no game for today, the analyzer moves on without fetching
                            // anything.
                            if (type != string.Empty)
                            {
                                StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, type));
                            }
                            else
                            {
                                achAnalyzer += 1;
                            }

                        }
                        else
                        {

                            // Parses each date string by hand. '-' and ' ' are separators, and
                            // each one increments counter, so characters before the first go to
                            // year, before the second to month, and before the third to day. For a
                            // string shaped YYYY-MM-DD hh:mm:ss, the first character of the time
                            // reaches counter 3 and builds d1. A string with no fourth field never
                            // builds it, so d1 stays DateTime's default and never matches today.
                            for (int i = 0; i < MCP.userScores.date.Count; i++)
                            {
                                DateTime d1 = new DateTime();
                                int counter = 0;
                                string year = string.Empty;
                                string month = string.Empty;
                                string day = string.Empty;
                                string dateString = MCP.userScores.date[i].ToString();
                                for (int a = 0; a < MCP.userScores.date[i].ToString().Length; a++)
                                {
                                    if (dateString[a] != '-' && dateString[a] != ' ')
                                    {
                                        if (counter == 0)
                                        {
                                            year += dateString[a];
                                        }
                                        if (counter == 1)
                                        {
                                            month += dateString[a];
                                        }
                                        if (counter == 2)
                                        {
                                            day += dateString[a];
                                        }
                                        if (counter >= 3 || counter < 0)
                                        {
                                            // int.Parse throws if a piece holds anything but
                                            // digits, so the date part may contain only digits and
                                            // those two separators.
                                            d1 = new DateTime(int.Parse(year), int.Parse(month), int.Parse(day), 0, 0, 0);
                                            break;
                                        }

                                    }
                                    else
                                    {
                                        counter += 1;
                                    }
                                }

                                // Copies all five parallel lists at the same index, so the
                                // filtered entries stay aligned.
                                if (endDate == d1)
                                {
                                    localUserScores.id.Add(MCP.userScores.id[i]);
                                    localUserScores.date.Add(MCP.userScores.date[i]);
                                    localUserScores.level.Add(MCP.userScores.level[i]);
                                    localUserScores.score.Add(MCP.userScores.score[i]);
                                    localUserScores.difficulty.Add(MCP.userScores.difficulty[i]);
                                }
                            }

                            // Best score today. It starts at 0, so with no entries today, or only
                            // negative scores, it stays 0.
                            int score = 0;
                            if (localUserScores.score != null)
                            {
                                for (int a = 0; a < localUserScores.score.Count; a++)
                                {
                                    if (score < localUserScores.score[a])
                                    {
                                        score = localUserScores.score[a];
                                    }
                                }
                            }
                            
                            // The target is the token after score of. Characters go into day1
                            // until day1 contains score of, then into day2 up to the next space.
                            // From a description containing "score of 500 points", day2 is 500.
                            if (MCP.GetAchDayDesc(MCP.userInfo.currentZingDay).Contains(type))
                            {
                                string day = MCP.GetAchDayDesc(MCP.userInfo.currentZingDay);
                                string day1 = string.Empty;
                                string day2 = string.Empty;
                                for (int i = 0; i < day.Length; i++)
                                {
                                    if (!day1.Contains("score of "))
                                    {
                                        day1 += day[i];
                                    } else
                                    {
                                        if (day[i] == ' ')
                                        {
                                            break;
                                        } else
                                        {
                                            day2 += day[i];
                                        }
                                    }
                                }

                                // Completes the day when today's best score meets or beats the
                                // target. Int32.Parse throws if day2 is empty or not a number,
                                // which happens when the description lacks score of or a number
                                // after it.
                                if (score >= Int32.Parse(day2) && CompleteMapAchievement(MCP.userInfo.currentZingDay.ToString()))
                                {
                                    completed = true;
                                }
                            }
                            achAnalyzer += 1;
                            MCP.userScores.id = null; //Force a reload
                        }
                        break;

                }
            }

            
            // Saved so the next frame continues from this value.
            mapAchCompleted = completed;
            Debug.Log("Updating Game Achievement: " + (int)achAnalyzer + " - " + achAnalyzer);
            // The value reaches the member count only after zingBooster advances. The upload
            // therefore happens once, after the last game, and only when at least one day was
            // marked; achivementsUpdated then stops further calls.
            if ((int)achAnalyzer >= Enum.GetValues(typeof(AchievementAnalyzer)).Length)
            {
                if (completed)
                {
                    StartCoroutine(MCP.UpdateMapAchievements());
                }
                achivementsUpdated = true;
            }
        }
    }

    /// <summary>
    /// Runs before Start. StartCoroutine runs Init up to its first request and returns, so the
    /// textures and avatar below are set up while the requests are still in flight.
    /// </summary>
    void Awake()
    {
        suggestInsight = MCP.insightStatus.SuggestInsight;
        // Restarts the game-achievement pass from the first member each time the screen is
        // created.
        achAnalyzer = AchievementAnalyzer.brainBlocks;

        base.Init();
        StartCoroutine(Init());

        // set the default images first to prevent issues later
        if (MCP.isJunior)
        {
            zingSessions = Resources.Load("JrAssets/GUI/icon_myzing") as Texture;
            zingSocial = Resources.Load("JrAssets/GUI/icon_world") as Texture;
            zingGames = Resources.Load("JrAssets/GUI/icon_games") as Texture;
            zingHelp = Resources.Load("JrAssets/GUI/icon_play") as Texture;
        }
        else
        {
            zingSessions = Resources.Load("GUI/NewGUI/zing_sessions") as Texture;
            zingSocial = Resources.Load("GUI/zing_social") as Texture;
            zingGames = Resources.Load("GUI/zing_games") as Texture;
            zingHelp = Resources.Load("GUI/zing_help") as Texture;

            zingSessionsActive = Resources.Load("GUI/NewGUI/zing_sessions_active") as Texture;
            zingSocialActive = Resources.Load("GUI/NewGUI/zing_social_active") as Texture;
            zingGamesActive = Resources.Load("GUI/NewGUI/zing_games_active") as Texture;
            zingHelpActive = Resources.Load("GUI/NewGUI/zing_help_active") as Texture;
        }
        
        homeIcon = Resources.Load("GUI/NewGUI/menu_icon_home") as Texture;
        plusIcon = Resources.Load("GUI/map_zoomin") as Texture;
        minusIcon = Resources.Load("GUI/map_zoomout") as Texture;
        zingbitIcon = Resources.Load("GUI/zingbit_icon") as Texture;

        
        // These use the typed Resources.Load<Texture>. The other loads cast with as, which gives
        // null if the asset is missing or is not a Texture.
        journeyMin = Resources.Load<Texture>("GUI/toggle_triangle");
        journeyMax = Resources.Load<Texture>("GUI/toggle_triangle_up");

        // With DontRequireReceiver, Unity raises no error when no component on this object or its
        // children has an AddMessage method.
        BroadcastMessage("AddMessage", "test message", SendMessageOptions.DontRequireReceiver);

        GameObject avatarCamera = GameObject.FindWithTag("AvatarCamera");

        // The Camera on the object tagged AvatarCamera is enabled only if one is attached.
        if (avatarCamera.GetComponent<Camera>() != null)
        {
            avatarCamera.GetComponent<Camera>().enabled = true;
        }
        
        // Hides every avatar, then shows maleAvatar at a fixed local position.
        HideAllAvatars();
		ShowAndMoveAvatar(maleAvatar, new Vector3(-0.78f, -1.95f, 1.75f));

        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null)
        {
            // A tutorialStep above 0 turns on tutorial mode, which Update, DoGUI and
            // ProcessTutorial all branch on. In this class it is cleared only when step 21 is
            // confirmed.
            if (Int32.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0)
            {
                MCP.isTutorial = true;
            }
        }
    }

    /// <summary>
    /// Applies the saved background-music volume. If background music is enabled, it selects the
    /// track marked for background use and starts a fade-in, unless music is already playing.
    /// </summary>
    void Start()
    {
        if (soundManager != null)
        {
            if (PlayerPrefs.HasKey("BackgroundMusicVolume"))
            {
                sndManager.SetBackgroundMusicVolume(PlayerPrefs.GetFloat("BackgroundMusicVolume"));
            }

            if (sndManager.GetBackgroundMusicEnabled())
            {
                // Every entry flagged selectedBackgroundMusic is applied in turn, so when several
                // are flagged the last one ends up on the AudioSource. Passing preview true skips
                // storing the track again.
                foreach (MCP.MyMusic a in MCP.userInfo.memberProfile.myInventory.music)
                {
                    if (a.selectedBackgroundMusic)
                    {
                        SetBackgroundMusic(a.clip, true);
                    }
                }
                if (!sndManager.IsBackgroundMusicPlaying())
                {
                    sndManager.StartFadeInBackgroundMusic(2);
                }
            }

        }
    }
    
    /// <summary>
    /// Loads the clip from Resources by path onto the sound manager's AudioSource; a path with no
    /// asset leaves the clip null. Only when preview is false is the path also stored through
    /// SetBackgroundMusicTrack.
    /// </summary>
    void SetBackgroundMusic(string musicPath, bool preview = false)
    {
        soundManager.GetComponent<AudioSource>().clip = Resources.Load(musicPath) as AudioClip;
        if (!preview)
        {
            sndManager.SetBackgroundMusicTrack(musicPath);
        }
	}

    /// <summary>
    /// Finger distance in pixels captured when the second touch began; kept between frames.
    /// </summary>
    float startMag;
    /// <summary>
    /// Pinch input for desiredZoom. It is ignored while popups are open or while fewer than two
    /// fingers touch.
    /// </summary>
    private void DoTouchScroll(Touch[] touches)
    {
        if (!ArePopupsVisible())
        {
            if (touches.Length > 1)
            {

                float m = (touches[0].position - touches[1].position).magnitude;

                if (touches[1].phase == TouchPhase.Began)
                {
                    startMag = m;
                }

                // Adds m - startMag on every frame the fingers stay down. Fingers that began 200
                // pixels apart and are held at 260 raise desiredZoom by 60 per frame.
                desiredZoom += (m - startMag);
            }
        }
    }

    /// <summary>
    /// While true, Update slides playerView back toward x = -0.75 instead of zooming. The home
    /// button sets it, and the slide clears it when it ends.
    /// </summary>
    public bool homeClicked = false;

    /// <summary>
    /// When null, Update fills these by tag lookup: playerCam from the PlayerController component's
    /// playerCam, playerView from the object tagged Player.
    /// </summary>
    public Transform playerCam;
    public Transform playerView;

    /// <summary>
    /// Runs after Update each frame. Once Init is done and the profile and friend list exist, it
    /// runs UpdateAchievements once, as soon as MCP.achievements is non-null. It then calls
    /// UpdateMapAchievements every frame until achivementsUpdated is set.
    /// </summary>
    void LateUpdate()
    {
        if (initStage != 0)
        {
            if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.friend_list != null && !achivementsUpdated)
            {
                if (MCP.achievements != null && !progressAchievementsUpdated)
                {
                    UpdateAchievements();
                    progressAchievementsUpdated = true;
                }

                UpdateMapAchievements();
            }
        }
    }

    /// <summary>
    /// Per-frame work after Init: editor test popups, the inherited UpdateScreen outside the
    /// tutorial, the home slide or zoom of the camera rig, the tutorial coach pose and pinch input.
    /// </summary>
    void Update()
    {
        if (initStage != 0)
        {
            // Editor-only shortcut: P queues a popup with MCP.Text of a random number from 0 to
            // 999, since Random.Range with ints excludes the upper bound.
            if (Application.isEditor)
            {
                if (Input.GetKeyDown(KeyCode.P))
                {
                    if (PopupManager.instance != null)
                    {
                        PopupManager.instance.AddPopup(MCP.Text(UnityEngine.Random.Range(0, 1000)), "Random Test Popup");
                    }
                }
            }

            if (!MCP.isTutorial)
            {
                UpdateScreen();
            }
            
            if (playerCam == null)
            {
                playerCam = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<PlayerController>().playerCam.transform;
            }

            if (playerView == null)
            {
                playerView = GameObject.FindGameObjectWithTag("Player").transform;
            }

            // The home slide depends on x. Left of -0.7, it moves right at (0.7 - x) / 2 per
            // second, which is 1.35 per second from x = -2. Right of -0.6, it moves left at 4.5
            // per second. Inside -0.7 to -0.6, it snaps to -0.75 and the slide ends.
            if (homeClicked)
            {

                if (playerView.localPosition.x < -0.7f)
                {
                    playerView.localPosition = new Vector3(playerView.localPosition.x + (-playerView.localPosition.x + 0.7f) / 2 * Time.deltaTime, playerView.localPosition.y, playerView.localPosition.z);
                } else if (playerView.localPosition.x > -0.6f)
                {
                    playerView.localPosition = new Vector3(playerView.localPosition.x - 4.5f * Time.deltaTime, playerView.localPosition.y, playerView.localPosition.z);
                } else
                {
                    homeClicked = false;
                    playerView.localPosition = new Vector3(-0.75f, playerView.localPosition.y, playerView.localPosition.z);
                }
            }
            else
            {
                // Camera z moves 0.5 units per second toward desiredZoom, and only while it is
                // inside -1.75 to 1.75. A desiredZoom pushed further by pinching still leaves the
                // camera near those limits.
                if (desiredZoom > playerCam.localPosition.z)
                {
                    if (playerCam.localPosition.z < 1.75f)
                    {
                        playerCam.localPosition = new Vector3(playerCam.localPosition.x, playerCam.localPosition.y, playerCam.localPosition.z + 0.5f * Time.deltaTime);
                    }
                }
                if (desiredZoom < playerCam.localPosition.z)
                {
                    if (playerCam.localPosition.z > -1.75f)
                    {
                        playerCam.localPosition = new Vector3(playerCam.localPosition.x, playerCam.localPosition.y, playerCam.localPosition.z - 0.5f * Time.deltaTime);
                    }
                }
            }
            

            // Coach Stuff
            if (MCP.isTutorial)
            {
                // Keeps the coach model turned to 140 degrees on y throughout the tutorial.
                if (coachObject.transform.localEulerAngles.y != 140)
                {
                    coachObject.transform.localEulerAngles = new Vector3(0, 140, 0);
                }

                if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null)
                {
                    if (MCP.userInfo.memberProfile.tutorialStep == "9")
                    {
                        journeyVisible = true;
                    }
                }
            }

            //PROCESS INPUT
            DoTouchScroll(Input.touches);
        }
    }

    /// <summary>
    /// Called from DoGUI on every GUI pass while MCP.isTutorial is set, so each case repeats until
    /// the step changes. Coach-popup steps advance when DoCoachPopup returns true; steps 6, 9, 11
    /// and 16 wait for the highlighted button in DoGUI; steps handled by other screens load them at
    /// once. Rects are fractions of screenSize: on a 1000 × 600 screen, step 2's popup sits at x
    /// 375, y 381, 300 wide and 195 high.
    /// </summary>
    private void ProcessTutorial()
    {
        // tutorialStep is compared as a string, so a value such as "09" matches no case.
        switch (MCP.userInfo.memberProfile.tutorialStep)
        {
            // Step 1 leaves for ChooseAvatar_Screen with Application.LoadLevel, without a fade.
            case "1":
                //If they skip avatar home screen, change the screen and step
                Application.LoadLevel(("ChooseAvatar_Screen"));
                
                break;

            case "2":
                if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.635f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5703)))
                {
                    MCP.userInfo.memberProfile.tutorialStep = "3";
                }
                break;

            case "3":
                if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5723)))
                {
                    MCP.userInfo.memberProfile.tutorialStep = "4";
                }
                break;

            case "4":
                // A returning user who already has an insight skips to step 6. Otherwise,
                // confirming the popup sets isNewZingDay false and welcomeBackMessageTripped true,
                // then fades to the insight launcher (the _Jr scene in junior mode).
                if (int.Parse(MCP.userInfo.firstLaunch) == 0 && int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) > 0)
                {
                    MCP.userInfo.memberProfile.tutorialStep = "6";
                    break;
                } else
                {
                    if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5713)))
                    {
                        MCP.isNewZingDay = false;
                        MCP.welcomeBackMessageTripped = true;
                        if (MCP.isJunior)
                        {
                            SceneFader.Fade("Insight_Launcher_Jr", 0.075f);
                        }
                        else
                        {
                            SceneFader.Fade("Insight_Launcher", 0.075f);
                        }
                    }
                }
            break;

            case "5":
                // Step 5 opens the insight report once an insight exists; with none yet, it falls
                // back to step 4.
                if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) > 0)
                {
                    MCP.welcomeBackMessageTripped = true;
                    MCP.isNewZingDay = false;
                    if (MCP.isJunior)
                    {
                        LoadMenu("InsightFeedbackReport_ScreenJr");
                    }
                    else
                    {
                        LoadMenu("InsightFeedbackReport_Screen");
                    }
                } else
                {
                    MCP.userInfo.memberProfile.tutorialStep = "4";
                }

                break;

            case "6":

                DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.6f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5715));
                // The arrows are drawn over the coach popup. The second arrow has a negative width
                // and height, so GUI.DrawTexture draws it mirrored on both axes.
                GUI.DrawTexture(new Rect(screenSize.width * 0.15f, screenSize.height * 0.12f, screenSize.width * 0.1f, screenSize.height * 0.15f), guidedArrowTex);
                GUI.DrawTexture(new Rect(screenSize.width * 0.53f, screenSize.height * 0.39f, screenSize.width * -0.1f, screenSize.height * -0.15f), guidedArrowTex);

                break;

            case "7":
                LoadMenu("NewTodaysActivityScreen");
                break;

            case "8":
                LoadMenu("NewTodaysActivityScreen");
                break;

            case "9":
                DoCoachPopup(new Rect(screenSize.width * 0.35f, screenSize.height * 0.4f, screenSize.width * 0.25f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5725) + MCP.Text(5726));
                GUI.DrawTexture(new Rect(screenSize.width * 0.775f, screenSize.height * 0.925f, -screenSize.width * 0.1f, screenSize.height * -0.15f), guidedArrowTex);

                break;

            case "10":
                LoadMenu("Reminders_Screen");
                break;

            case "11":
                DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.7f, screenSize.width * 0.25f, screenSize.height * 0.35f), screenSize.height * 0.7f, MCP.Text(5704));
                GUI.DrawTexture(new Rect(screenSize.width * 0.37f, screenSize.height * 0.1f, screenSize.width * 0.1f, screenSize.height * 0.15f), guidedArrowTex);
                break;

            case "12":
                LoadMenu("ZingSocial_Screen");
                break;

            case "13":
                LoadMenu("ZingSocial_Screen");
                break;

            case "14":
                LoadMenu("ZingSocial_Screen");
                break;

            case "15":
                LoadMenu("ZingSocial_Screen");
                break;

            case "16":
                DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5709));
                // Only the width is negative here, so the arrow is mirrored left to right.
                GUI.DrawTexture(new Rect(screenSize.width * 0.425f, screenSize.height * 0.1f, screenSize.width * -0.1f, screenSize.height * 0.15f), guidedArrowTex);
                break;

            case "17":
                LoadMenu("MyGames_Screen_New");
                break;

            case "18":
                LoadMenu("MyGames_Screen_New");
                break;

            case "19":
                // Step 19 turns the coach to 160 degrees before showing its popup.
                if (coachObject.transform.localEulerAngles.y != 160)
                {
                    coachObject.transform.localEulerAngles = new Vector3(0, 160, 0);                    
                }
                if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5712)))
                {
                    MCP.userInfo.memberProfile.tutorialStep = "20";
                }
                GUI.DrawTexture(new Rect(screenSize.width * 0.75f, screenSize.height * 0.1f, screenSize.width * 0.1f, screenSize.height * 0.15f), guidedArrowTex);
                break;

            case "20":
                if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5719)))
                {
                    MCP.userInfo.memberProfile.tutorialStep = "21";
                }
                GUI.DrawTexture(new Rect(screenSize.width * 0.925f, screenSize.height * 0.1f, screenSize.width * -0.1f, screenSize.height * 0.15f), guidedArrowTex);
                break;

            case "21":
                if (DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.625f, screenSize.width * 0.3f, screenSize.height * 0.325f), screenSize.height * 0.7f, MCP.Text(5720)))
                {
                    // Ends the tutorial: the step goes back to "0", first launch is cleared and
                    // tutorial mode is turned off. UpdateMemberProfile and UpdateFirstLaunch are
                    // then started without waiting for them.
                    MCP.userInfo.memberProfile.tutorialStep = "0";
                    MCP.userInfo.firstLaunch = "0";
                    MCP.isTutorial = false;
                    StartCoroutine(MCP.UpdateMemberProfile(false));
                    StartCoroutine(MCP.UpdateFirstLaunch());
                }
                break;
        }
    }
	
	#region GUI
	/// <summary>
	/// Immediate-mode GUI, run on every GUI pass, in a fixed order. It draws the zoom and home
	/// controls, the side gizmo, and the four top buttons with tutorial highlighting. It then
	/// handles music defaults and the determination update, draws the journey panel, the
	/// notification and welcome popups, and finally the tutorial coach. Later draws appear over
	/// earlier ones.
	/// </summary>
	public override void DoGUI()
	{
        GUI.skin = skin;

        // The three map controls are always translucent, and fainter still while a popup is up.
        if (isPopUpVisible)
        {
            GUI.color = new Color(1, 1, 1, 0.25f);
        }
        else
        {
            GUI.color = new Color(1, 1, 1, 0.5f);
        }

        // DoButton runs before the initStage test, so the button is drawn even while its click is
        // ignored. Home resets desiredZoom to -1.75 and starts the slide in Update.
        if (DoButton(new Rect(screenSize.width * 0.02f, screenSize.height * 0.425f, screenSize.width * 0.04f, screenSize.width * 0.04f), homeIcon, "TransparentButton") && initStage > 0)
        {
            if (!MCP.isTutorial)
            {
                if (!ArePopupsVisible())
                {
                    desiredZoom = -1.75f;
                    homeClicked = true;
                }
            }
        }

        if (DoButton(new Rect(screenSize.width * 0.02f, screenSize.height * 0.2f, screenSize.width * 0.04f, screenSize.width * 0.04f), plusIcon, "TransparentButton") && initStage > 0)
        {
            if (!MCP.isTutorial)
            {
                if (!ArePopupsVisible())
                {
                    // Zoom moves in steps of 0.25: from -1.75 it takes 14 presses to reach 1.75.
                    if (desiredZoom < 1.75f)
                    {
                        desiredZoom += (0.25f);
                    }
                }
            }
        }

        if (DoButton(new Rect(screenSize.width * 0.02f, screenSize.height * 0.3f, screenSize.width * 0.04f, screenSize.width * 0.04f), minusIcon, "TransparentButton") && initStage > 0)
        {
            if (!MCP.isTutorial)
            {
                if (!ArePopupsVisible())
                {
                    if (desiredZoom > -1.75f)
                    {
                        desiredZoom -= (0.25f);
                    }
                }
            }
        }

        GUI.color = Color.white;

        if (!MCP.isTutorial)
        {
            // Hidden during the tutorial except at step 20, which draws it just below.
            DoSideGizmo(true);
        }

        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null)
        {
            if (MCP.userInfo.memberProfile.tutorialStep == "20")
            {
                DoSideGizmo(true);
            }
        }

        // Only the first pass and a change of resolution rebuild the layout. The map controls
        // above read the size left from the previous pass.
        if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
        {
            screenSize = new Rect(0, 0, (float)Screen.width, (float)Screen.height);

            //Updates the panels
            topPanelRect = new Rect(screenSize.width * 0.025f, 0, screenSize.width * 0.95f, screenSize.height * 0.15f);
            buttonBorder = topPanelRect.width * 0.0125f;
            todayButtonScale = (topPanelRect.width - (buttonBorder * 3)) / 5;
            // x is 0.06 + 0.352 of the width, the same as the games button. On a 1000 × 600 screen
            // the panel sits at (412, 420) and is 575 × 180.
            bottomPanelRect = new Rect(screenSize.width * 0.02f * 3 + screenSize.width * 0.176f * 2, screenSize.height - screenSize.height * 0.3f, screenSize.width * 0.575f, screenSize.height * 0.3f);
        }

        // TOP PANEL BUTTONS

        if (isPopUpVisible)
        {
            GUI.color = new Color(1, 1, 1, 0.75f);
        }
        else
        {
            GUI.color = Color.white;
        }
        // During the tutorial, only the button for the current step is drawn at full opacity: step
        // 6 for sessions, 11 for social, 16 for games and 19 for help. The others are dimmed to
        // 0.75 alpha.
        if (MCP.isTutorial)
        {
            if (MCP.userInfo.memberProfile.tutorialStep != "6")
            {
                GUI.color = new Color(1, 1, 1, 0.75f);
            }
            else
            {
                GUI.color = Color.white;
            }
        }
        // Top buttons sit at x = 0.02 × (n + 1) + 0.176 × n of the width for n = 0 to 3: 20, 216,
        // 412 and 608 pixels on a 1000-wide screen. In the tutorial this button responds only at
        // step 6, which it advances to 7 before loading the sessions screen.
        if (DoButtonNoShadow(new Rect(screenSize.width * 0.02f * 1 + screenSize.width * 0.176f * 0, 0, todayButtonScale, topPanelRect.height), MCP.Text(128).ToUpper(), zingSessions, zingSessionsActive, "Heading3LeftMagenta", "BackPanelMagentaNoTop") && initStage > 0)
        {
            if (!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep == "6")
            {
                if (MCP.userInfo.memberProfile.tutorialStep == "6")
                {
                    MCP.userInfo.memberProfile.tutorialStep = "7";
                }
                LoadMenu("NewTodaysActivityScreen");
            }
        }

        if (isPopUpVisible)
        {
            GUI.color = new Color(1, 1, 1, 0.75f);
        }
        else
        {
            GUI.color = Color.white;
        }

        if (MCP.isTutorial)
        {
            if (MCP.userInfo.memberProfile.tutorialStep != "11")
            {
                GUI.color = new Color(1, 1, 1, 0.75f);
            }
            else
            {
                GUI.color = Color.white;
            }
        }
        if (DoButtonNoShadow(new Rect(screenSize.width * 0.02f * 2 + screenSize.width * 0.176f * 1, 0, todayButtonScale, topPanelRect.height), MCP.Text(MCP.isJunior ? 131 : 129).ToUpper(), zingSocial, zingSocialActive, "Heading3LeftPurple", "BackPanelPurpleNoTop") && initStage > 0)
        {
            if (!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep == "11")
            {
                if (MCP.userInfo.memberProfile.tutorialStep == "11")
                {
                    MCP.userInfo.memberProfile.tutorialStep = "12";
                }
                LoadMenu("ZingSocial_Screen");
            }
        }

        if (isPopUpVisible)
        {
            GUI.color = new Color(1, 1, 1, 0.75f);
        }
        else
        {
            GUI.color = Color.white;
        }
        if (MCP.isTutorial)
        {
            if (MCP.userInfo.memberProfile.tutorialStep != "16")
            {
                GUI.color = new Color(1, 1, 1, 0.75f);
            }
            else
            {
                GUI.color = Color.white;
            }
        }
        // MainLabelLeft's font size is overridden for the labels that follow and set back to
        // GUI.skin.label's size after them. Both branches compute the same value: with
        // todayButtonScale 182.875 the size is (int)(182.875 × 0.325 × 0.34) = 20.
        int headerFontSize = 0;
        GUIStyle headerStyle;
        if (!MCP.isJunior)
        {
            headerFontSize = GUI.skin.label.fontSize;
            headerStyle = GUI.skin.GetStyle("MainLabelLeft");
            headerStyle.fontSize = (int)(todayButtonScale * 0.325f * 0.34f);
        }
        else
        {
            headerFontSize = GUI.skin.label.fontSize;
            headerStyle = GUI.skin.GetStyle("MainLabelLeft");
            headerStyle.fontSize = (int)(todayButtonScale * 0.325f * 0.34f);
        }

        if (MCP.userInfo != null)
        {
            if (MCP.userInfo.memberProfile != null)
            {
                if (MCP.userInfo.memberProfile.myInventory != null)
                {
                    if (MCP.userInfo.memberProfile.myInventory.music != null)
                    {
                        // An empty music inventory gets a default Sunlight track flagged for both
                        // background and activity music, and musicSet is cleared so the flags are
                        // read again.
                        if (MCP.userInfo.memberProfile.myInventory.music.Count <= 0)
                        {
                            MCP.MyMusic addMusic = new MCP.MyMusic();
                            addMusic.name = "Sunlight";
                            addMusic.clip = "Audio/_sunlight_";
                            addMusic.selectedBackgroundMusic = true;
                            addMusic.selectedActivityMusic = true;
                            MCP.userInfo.memberProfile.myInventory.music.Add(addMusic);
                            musicSet = false;
                        }
                        if (!musicSet)
                        {
                            foreach (MCP.MyMusic a in MCP.userInfo.memberProfile.myInventory.music)
                            {
                                if (a.selectedBackgroundMusic)
                                {
                                    musicSet = true;
                                }
                                if (a.selectedActivityMusic)
                                {
                                    musicSet = true;
                                }
                            }
                        }
                    }
                }

                // Determination is processed only when consecutiveDay is 1 or 3, at most once per
                // instance. It also requires the last course day's date string to equal today's
                // UTC midnight formatted with DateTime.ToString().
                if (MCP.consecutiveDay == 1 || MCP.consecutiveDay == 3)
                {
                    if (!determinationTripped)
                    {
                        if (MCP.courseDayDataList != null && MCP.courseDayDataList.Count > 0)
                        {
                            determinationTripped = true;
                            Debug.Log("Determination Before: " + MCP.userInfo.memberProfile.determination);
                            // Built from the UTC year, month and day, so it is midnight UTC
                            // whatever the local time zone.
                            DateTime today = new DateTime(System.DateTime.UtcNow.Year, System.DateTime.UtcNow.Month, System.DateTime.UtcNow.Day, 0, 0, 0);
                            if (MCP.courseDayDataList[MCP.courseDayDataList.Count - 1].date == today.ToString())
                            {
                                int exerciseCount = int.Parse(MCP.courseDayDataList[MCP.courseDayDataList.Count - 1].exerciseCount);
                                float determinationFactor = 0f;
                                // Exercises done that day map to a factor: 0 gives 0, 1 gives
                                // 0.75, 2 gives 1, and 3 or more give 1.2.
                                if (exerciseCount >= 1)
                                {
                                    determinationFactor = 0.75f;
                                }
                                if (exerciseCount >= 2)
                                {
                                    determinationFactor = 1f;
                                }
                                if (exerciseCount >= 3)
                                {
                                    determinationFactor = 1.2f;
                                }
                                MCP.userInfo.memberProfile.ProcessDetermination(determinationFactor);
                                Debug.Log("Determination After: " + MCP.userInfo.memberProfile.determination);
                                StartCoroutine(MCP.UpdateMemberProfile(false));
                            }
                        }
                        else
                        {
                            // Without course-day data, determination is set to "100" and
                            // determinationTripped stays false, so this branch runs again on each
                            // pass while the list is null or empty.
                            MCP.userInfo.memberProfile.determination = "100";
                        }
                    }
                }
            }

            
        }
        else
        {
            // Without a user, the top panel shows MCP.Text(102) here instead.
            GUI.Label(new Rect(topPanelRect.width * 0.375f + todayButtonScale * 0.2f, todayButtonScale * 0.1f, todayButtonScale * 0.25f, todayButtonScale * 0.25f), MCP.Text(102), "MainLabelLeft");
        }

        headerStyle.fontSize = headerFontSize;

        if (MCP.isTutorial)
        {
            if (MCP.userInfo.memberProfile.tutorialStep != "16")
            {
                GUI.color = new Color(1, 1, 1, 0.75f);
            }
        }
        // In the tutorial, only step 16 makes this respond; it advances the step to 17 before
        // loading the games screen.
        if (DoButtonNoShadow(new Rect(screenSize.width * 0.02f * 3 + screenSize.width * 0.176f * 2, 0, todayButtonScale, topPanelRect.height), MCP.Text(130).ToUpper(), zingGames, zingGamesActive, "Heading3LeftOrange", "BackPanelOrangeNoTop") && initStage > 0)
        {
            if (!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep == "16")
            {
                if (MCP.userInfo.memberProfile.tutorialStep == "16")
                {
                    MCP.userInfo.memberProfile.tutorialStep = "17";
                }
                LoadMenu("MyGames_Screen_New");
            }
        }


        // LOGOUT BUTTON
        if (isPopUpVisible)
        {
            GUI.color = new Color(1, 1, 1, 0.75f);
        }
        else
        {
            GUI.color = Color.white;
        }

        // The help button is drawn the same way whether or not MCP.loginSuccess is set. It opens
        // FAQ_Screen only outside the tutorial, even at step 19, where the coach popup advances
        // the step instead.
        if (MCP.userInfo != null)
        {
            if (MCP.loginSuccess)
            {
                if (isPopUpVisible)
                {
                    GUI.color = new Color(1, 1, 1, 0.75f);
                }
                else
                {
                    GUI.color = Color.white;
                }

                if (MCP.isTutorial)
                {
                    if (MCP.userInfo.memberProfile.tutorialStep != "19")
                    {
                        GUI.color = new Color(1, 1, 1, 0.75f);
                    }
                }

                if (DoButtonNoShadow(new Rect(screenSize.width * 0.02f * 4 + screenSize.width * 0.176f * 3, 0, todayButtonScale, topPanelRect.height), MCP.Text(202).ToUpper(), zingHelp, zingHelpActive, MCP.isJunior ? "Heading3LeftCyanMain" : "Heading3LeftCyan", "BackPanelCyanNoTop") && initStage > 0)
                {
                    if (!MCP.isTutorial)
                    {
                        LoadMenu("FAQ_Screen");
                    }
                }

            }
            else
            {
                if (isPopUpVisible)
                {
                    GUI.color = new Color(1, 1, 1, 0.75f);
                }
                else
                {
                    GUI.color = Color.white;
                }
                if (MCP.isTutorial)
                {
                    GUI.color = new Color(1, 1, 1, 0.75f);
                }
                if (DoButtonNoShadow(new Rect(screenSize.width * 0.02f * 4 + screenSize.width * 0.176f * 3, 0, todayButtonScale, topPanelRect.height), MCP.Text(202).ToUpper(), zingHelp, zingHelpActive, MCP.isJunior ? "Heading3LeftCyanMain" : "Heading3LeftCyan", "BackPanelCyanNoTop") && initStage > 0)
                {
                    if (!MCP.isTutorial)
                    {
                        LoadMenu("FAQ_Screen");
                    }
                }

                GUI.color = Color.white;

            }
        }


        GUI.color = Color.white;
        // JOURNEY PANEL
        if (journeyVisible)
        {
            // The box is 10% taller than the panel, and the panel already reaches the bottom of
            // the screen, so the extra part falls below the edge.
            GUI.Box(new Rect(bottomPanelRect.x, bottomPanelRect.y, bottomPanelRect.width, bottomPanelRect.height * 1.1f), "", "BackPanel");
            // Rects inside the group are relative to the panel's top-left corner.
            GUI.BeginGroup(bottomPanelRect);

            Color ccc = GUI.color;
            // The collapse arrow is tinted with the heading style's text colour, and the previous
            // colour is put back after it.
            GUI.color = GUI.skin.GetStyle("Heading1LeftCyan").normal.textColor;
            if (DoButton(new Rect(bottomPanelRect.width - bottomPanelRect.width * 0.175f, bottomPanelRect.height * 0.04f, bottomPanelRect.width * 0.185f, bottomPanelRect.height * 0.185f), journeyMin, "TransparentButton") && initStage > 0)
            {
                if (!MCP.isTutorial)
                {
                    journeyVisible = false;
                }
            }
            GUI.color = ccc;

            GUI.Label(new Rect(bottomPanelRect.width * 0.05f, 0, bottomPanelRect.width, bottomPanelRect.height * 0.23f), "ZING JOURNEY", "Heading1LeftCyan");
            // The alignment is saved here and written back after the labels, leaving the shared
            // style as it was.
            TextAnchor t = GUI.skin.GetStyle("MainLabelLeft").alignment;

            if (MCP.userInfo != null)
            {
                GUI.Label(new Rect(bottomPanelRect.width * 0.05f, bottomPanelRect.height * 0.21f, bottomPanelRect.width * 0.5f, bottomPanelRect.height * 0.23f), "ZingBits:", "MainLabelLeft");
                GUI.DrawTexture(new Rect(bottomPanelRect.width * 0.062f + MenuScreen.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("ZingBits:")).x, bottomPanelRect.height * 0.21f, bottomPanelRect.width * 0.05f, bottomPanelRect.width * 0.05f), zingbitIcon);
                GUI.Label(new Rect(bottomPanelRect.width * 0.12f + MenuScreen.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("ZingBits:")).x, bottomPanelRect.height * 0.21f, bottomPanelRect.width * 0.5f, bottomPanelRect.height * 0.23f), MCP.userInfo.zingBits, "MainLabelLeft");
                // currentZingDay is zero-based, so day 0 is shown as Zing Day: 1.
                GUI.Label(new Rect(bottomPanelRect.width * 0.05f, bottomPanelRect.height * 0.385f, bottomPanelRect.width * 0.5f, bottomPanelRect.height * 0.23f), "Zing Day: " + (MCP.userInfo.currentZingDay + 1), "MainLabelLeft");
                // Computed as 30 - day % 30: day 0 shows 30, day 29 shows 1, and day 30 starts
                // again at 30.
                GUI.Label(new Rect(bottomPanelRect.width * 0.05f, bottomPanelRect.height * 0.56f, bottomPanelRect.width * 0.5f, bottomPanelRect.height * 0.23f), "Days until Insight: " + ((30 - MCP.userInfo.currentZingDay % 30)), "MainLabelLeft");
            }
            // The weekly target is sessions per day × 7, so 2 per day shows as n/14.
            int tempSessions = MCP.insightStatus.ActivitySessionsPerDay * 7;
            GUI.Label(new Rect(bottomPanelRect.width * 0.05f, bottomPanelRect.height * 0.735f, bottomPanelRect.width * 0.5f, bottomPanelRect.height * 0.23f), "Weekly commitment: " + numberOfDaysCommitment + "/" + tempSessions, "MainLabelLeft");

            GUI.skin.GetStyle("MainLabelLeft").alignment = t;
            
            if (MCP.isTutorial)
            {
                GUI.color = new Color(1f, 1f, 1f, 0.5f);
            }
            // Translucent and inactive during the tutorial. Otherwise it opens the insight report,
            // the Jr variant in junior mode.
            if (DoButton(new Rect(bottomPanelRect.width * 0.63f, bottomPanelRect.height * 0.3f, bottomPanelRect.width * 0.33f, bottomPanelRect.height * 0.25f), "ZINGUP REPORT", "MainButton") && initStage > 0)
            {
                if (!MCP.isTutorial)
                {
                    if (MCP.isJunior)
                    {
                        LoadMenu("InsightFeedbackReport_ScreenJr");
                    }
                    else
                    {
                        LoadMenu("InsightFeedbackReport_Screen");
                    }
                }
            }

            GUI.color = Color.white;
            if (MCP.isTutorial)
            {
                if (MCP.userInfo.memberProfile.tutorialStep != "9")
                {
                    GUI.color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
            // Active outside the tutorial and at step 9, where it leads to Reminders_Screen.
            if (DoButton(new Rect(bottomPanelRect.width * 0.63f, bottomPanelRect.height * 0.6f, bottomPanelRect.width * 0.33f, bottomPanelRect.height * 0.25f), "REMINDERS", "MainButton") && initStage > 0)
            {
                if (!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep == "9")
                {
                    LoadMenu("Reminders_Screen");
                }
            }

            GUI.color = Color.white;
            //End Journey Panel
            GUI.EndGroup();
        }
        else
        {
            //Closed Journey Panel
            GUI.BeginGroup(new Rect(bottomPanelRect.x, screenSize.height - bottomPanelRect.height * 0.23f, bottomPanelRect.width, bottomPanelRect.height * 0.23f));
            // The collapsed strip is a group 23% of the panel's height at the bottom edge. The box
            // is drawn 33% tall, and the group clips the rest.
            GUI.Box(new Rect(0, 0, bottomPanelRect.width, bottomPanelRect.height * 0.33f), "", "BackPanel");

            GUI.Label(new Rect(bottomPanelRect.width * 0.05f, 0, bottomPanelRect.width, bottomPanelRect.height * 0.23f), "ZING JOURNEY", "Heading1LeftCyan");
            Color ccc = GUI.color;
            GUI.color = GUI.skin.GetStyle("Heading1LeftCyan").normal.textColor;
            // Expanding is blocked during the tutorial; at step 9 Update opens the panel instead.
            if (DoButton(new Rect(bottomPanelRect.width - bottomPanelRect.width * 0.175f, bottomPanelRect.height * 0.04f, bottomPanelRect.width * 0.185f, bottomPanelRect.height * 0.185f), journeyMax, "TransparentButton") && initStage > 0)
            {
                if (!MCP.isTutorial)
                {
                    journeyVisible = true;
                }
            }
            GUI.color = ccc;
            GUI.EndGroup();
        }
        // Notification Stuff
        #region Notifications
            
        if (MCP.zingNotifications != null && MCP.zingNotifications.messages != null)
        {

            // Buddy notifications (types 6 and 7) are shown one at a time. The loop breaks at the
            // first untripped one, so the next appears only after this one is marked tripped. A
            // result of 1 marks it tripped both locally and through MarkNotificationAsTripped.
            for (int i = 0; i < MCP.zingNotifications.messages.Count; i++)
            {

                // grab the buddy request messages and friend buddy notifications
                if (int.Parse(MCP.zingNotifications.messages[i].type) == 6 && MCP.zingNotifications.messages[i].hasTripped == "0")
                {
                    MCP.ZingMessage msg = MCP.zingNotifications.messages[i];
                    int result = DoBuddyPopup(ref msg);
                    if (result == 1)
                    {
                        msg.hasTripped = "1";
                        StartCoroutine(MCP.MarkNotificationAsTripped(msg.id));
                    }
                    break;
                }
                else if (int.Parse(MCP.zingNotifications.messages[i].type) == 7 && MCP.zingNotifications.messages[i].hasTripped == "0")
                {
                    MCP.ZingMessage msg = MCP.zingNotifications.messages[i];
                    int result = DoBuddyPopup(ref msg);
                    if (result == 1)
                    {
                        msg.hasTripped = "1";
                        StartCoroutine(MCP.MarkNotificationAsTripped(msg.id));
                    }
                    break;
                }

            }

			// Type 5 notifications force an insight. The message body is parsed as the highest
			// insight number the notice applies to, so a message of 2 is shown to a user whose
			// currentInsightNumber is 0, 1 or 2. Confirming marks it tripped locally only and
			// fades to the insight launcher. int.Parse throws if the body is not a plain integer.
			foreach (MCP.ZingMessage notification in MCP.zingNotifications.messages)
			{
				if( int.Parse(notification.type) == 5 )
				{
					int maxNumberOfInsights = int.Parse (notification.message);

                    int currentMember = 0;

                    // Without a user, currentMember stays 0 and the comparison uses that.
                    if (MCP.userInfo != null)
                    {
                        currentMember = int.Parse(MCP.userInfo.memberProfile.currentInsightNumber);  
                    }

					if (currentMember <= maxNumberOfInsights  && int.Parse(notification.hasTripped) == 0 && initStage > 0 )
					{
						if (DoPopUpBox(notification.subject, MCP.Text(106), PopUpType.doInsight))
						{
                            UnityEngine.Debug.Log("Force insight notification tripped!");
							notification.hasTripped = "1";

                            MCP.welcomeBackMessageTripped = true;
                            if (MCP.isJunior)
                            {
                                SceneFader.Fade("Insight_Launcher_Jr", 0.075f);
                            }
                            else
                            {
                                SceneFader.Fade("Insight_Launcher", 0.075f);
                            }
						}
					}
				}
			}
        }
        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && initStage > 0)
        {
            // The welcome and insight popups are only for users past the tutorial (tutorialStep 0
            // or below), and only until welcomeHasTripped is set on this instance. Otherwise the
            // selected-notification branch below is used.
            if (!welcomeHasTripped && int.Parse(MCP.userInfo.memberProfile.tutorialStep) <= 0)
            {
                // Without braces, this if covers only the switch; the insight popups that follow
                // run whether or not it passes. A welcome popup needs a welcome message not yet
                // dismissed, a launch other than the first, and a day past 0. consecutiveDay 2
                // shows nothing.
                if (!MCP.welcomeBackMessageTripped && int.Parse(MCP.userInfo.firstLaunch) != 1 && MCP.userInfo.currentZingDay > 0)
                    switch (MCP.consecutiveDay)
                    {
                        // Cases 0 and 3 both include the last login date; case 1 includes the
                        // streak award, MCP.zbStreakAward.
                        case 0:
                            if (DoPopUpBox(MCP.Text(107), MCP.Text(108) + " " + MCP.userInfo.firstName + " " + MCP.userInfo.lastName + MCP.Text(109) + MCP.FormatDate(MCP.userInfo.lastLogin) + ".", PopUpType.largeNotification))
                            {
                                welcomeHasTripped = MCP.welcomeBackMessageTripped = true;
                            }
                            break;

                        case 1:
                            if (DoPopUpBox(MCP.Text(107), MCP.Text(108) + MCP.userInfo.firstName + " " + MCP.userInfo.lastName + MCP.Text(111) + MCP.zbStreakAward + MCP.Text(112), PopUpType.zingbitearned))
                            {
                                welcomeHasTripped = MCP.welcomeBackMessageTripped = true;
                            }
                            break;

                        case 2:
                            break;

                        case 3:
                            string firstLogin = MCP.FormatDate(MCP.userInfo.lastLogin);
                            if (DoPopUpBox(MCP.Text(107), MCP.Text(108) + MCP.userInfo.firstName + " " + MCP.userInfo.lastName + MCP.Text(113) + firstLogin + MCP.Text(114), PopUpType.largeNotification))
                            {
                                welcomeHasTripped = MCP.welcomeBackMessageTripped = true;
                            }
                            break;
                    }

                // ForceInsight takes precedence. The suggestion popup appears only when no insight
                // is forced, and only until suggestInsight is cleared.
                if (int.Parse(MCP.userInfo.firstLaunch) != 1 && initStage > 0)
                {
                    if (MCP.insightStatus.ForceInsight)
                    {
                        if (DoPopUpBox(MCP.Text(117), MCP.Text(106), PopUpType.doInsight))
                        {
                            MCP.welcomeBackMessageTripped = true;

                            if (MCP.isJunior)
                            {
                                SceneFader.Fade("Insight_Launcher_Jr", 0.075f);
                            }
                            else
                            {
                                SceneFader.Fade("Insight_Launcher", 0.075f);
                            }
                        }
                    }
                    else
                    {
                        if (suggestInsight)
                        {
                            if (DoPopUpBox(MCP.Text(117), MCP.Text(119), PopUpType.suggestInsight))
                            {
                                suggestInsight = false;
                            }
                        }
                    }
                }
            }
            else if (!notificationHasTripped && selectedNotificationIndex != 0 && initStage > 0)
            {
                // Types 0, 1, 2 and 4 each pick a title and popup style; any other type shows
                // nothing. The index is one-based, hence the - 1.
                switch (int.Parse(MCP.zingNotifications.messages[selectedNotificationIndex - 1].type))
                {
                    case 0:
                        if (DoPopUpBox(MCP.Text(122), MCP.zingNotifications.messages[selectedNotificationIndex - 1].message, PopUpType.largeNotification))
                        {
                            notificationHasTripped = true;
                            selectedNotificationIndex = 0;
                        }
                        break;

                    case 1:
                        if (DoPopUpBox(MCP.Text(123), MCP.zingNotifications.messages[selectedNotificationIndex - 1].message, PopUpType.warning))
                        {
                            notificationHasTripped = true;
                            selectedNotificationIndex = 0;
                        }
                        break;

                    case 2:
                        if (DoPopUpBox(MCP.Text(124), MCP.zingNotifications.messages[selectedNotificationIndex - 1].message, PopUpType.critical))
                        {
                            notificationHasTripped = true;
                            selectedNotificationIndex = 0;
                        }
                        break;

                    case 4:
                        if (DoPopUpBox(MCP.Text(125), MCP.zingNotifications.messages[selectedNotificationIndex - 1].message, PopUpType.critical))
                        {
                            notificationHasTripped = true;
                            selectedNotificationIndex = 0;
                        }
                        break;
                }
            }
        }

        #endregion Notifications

        // Coach Drawing
        if (MCP.isTutorial)
        {
            // The tutorial coach steps run last, so their popups and arrows draw over everything
            // else. Outside the tutorial, a coach that is still up is hidden and animated down.
            ProcessTutorial();
        }
        else if (MCP.coachIsUp)
        {
            coachObject.SetActive(false);
            AnimateCoachDown();
        }

        
	}
		#endregion
		
    /// <summary>
    /// Plays popUpOpen as a one-shot sound through sndManager.
    /// </summary>
    public void ShowPopUp(MapNode type)
    {
        sndManager.PlayOneShotSound(popUpOpen, true);
    }
}
