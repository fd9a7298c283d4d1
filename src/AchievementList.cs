/*
 * Builds the app's fixed catalogue of achievement definitions. Each call to GetAchievements loads
 * the icon textures from Resources, creates every MCP.Achievement, sets its name, description,
 * reward and icon (plus rank limits, thresholds or visibility for some), and returns them in a
 * fixed order. The public static fields are reassigned on every call. A caller that kept an
 * achievement from an earlier call still holds the old object, not the one in the newest list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AchievementList 
{
    /// <summary>
    /// Null until GetAchievements first runs; after that it holds the instance from the latest
    /// call. The same holds for each public achievement field below.
    /// </summary>
    public static MCP.Achievement zingSpree;  
    static Texture zingSpreeTex;

    public static MCP.Achievement socialButterfly;
    static Texture socialButterfulTex;

    public static MCP.Achievement charismatica;
    static Texture charismaticaTex;

    public static MCP.Achievement celebrityStatus;
    static Texture celebrityStatusTex;

    public static MCP.Achievement socialRoyalty;
    static Texture socialRoyaltyTex;

    public static MCP.Achievement kerching;
    static Texture kerchingTex;

    public static MCP.Achievement celebration;
    static Texture celebrationTex;

    public static MCP.Achievement knockout;
    static Texture knockoutTex;

    public static MCP.Achievement winningStreak;
    static Texture winningStreakTex;

    public static MCP.Achievement blazeOfGlory;
    static Texture blazeOfGloryTex;

    public static MCP.Achievement risingStar;
    static Texture risingStarTex;

    public static MCP.Achievement shootingStar;
    static Texture shootingStarTex;

    public static MCP.Achievement overAchiever;
    static Texture overAchieverTex;

    public static MCP.Achievement gamesAchievement;
    static Texture gamesAchievementTex;

    /// <summary>
    /// Replaced on every call, so a list returned earlier is never changed by a later call.
    /// </summary>
    static List<MCP.Achievement> achievements;

    public static List<MCP.Achievement> GetAchievements()
    {
        // A fresh list on each call keeps repeated calls from piling up duplicate entries.
        achievements = new List<MCP.Achievement>();

        // Textures are loaded before any achievement is built so each icon can be assigned as it
        // is created. The as cast gives null when the asset is missing or is not a Texture, and
        // that achievement then has a null icon.
        zingSpreeTex = Resources.Load("ZingAchievementIcons/achievement_spree") as Texture;
        socialButterfulTex = Resources.Load("ZingAchievementIcons/social-invfriends-25") as Texture;
        charismaticaTex = Resources.Load("ZingAchievementIcons/social-invfriends-50") as Texture;
        celebrityStatusTex = Resources.Load("ZingAchievementIcons/social-invfriends-100") as Texture;
        socialRoyaltyTex = Resources.Load("ZingAchievementIcons/social-invfriends-200") as Texture;
        kerchingTex = Resources.Load("ZingAchievementIcons/achievement_kerching") as Texture;
        celebrationTex = Resources.Load("ZingAchievementIcons/achievement_celebration") as Texture;
        knockoutTex = Resources.Load("ZingAchievementIcons/achievement_knockout") as Texture;
        winningStreakTex = Resources.Load("ZingAchievementIcons/achievement_winstreak") as Texture;
        blazeOfGloryTex = Resources.Load("ZingAchievementIcons/achievement_blaze") as Texture;
        // These two icons come from the GUI folder, not the achievement icon folder.
        risingStarTex = Resources.Load("GUI/headphoto_overlay-1") as Texture;
        shootingStarTex = Resources.Load("GUI/mentor_badge") as Texture;
        overAchieverTex = Resources.Load("ZingAchievementIcons/achievement_overachvr") as Texture;
        gamesAchievementTex = Resources.Load("ZingAchievementIcons/game_player") as Texture;

        // Entries appear in the returned list in the order of these Add calls, from zingSpree at
        // index 0 to gamesAchievement at index 13. Inserting one in the middle shifts the index of
        // every later entry.
        zingSpree = new MCP.Achievement(5000);
        zingSpree.name = "Zing Spree";
        zingSpree.desc = "Spend 5000ZB in the shop";
        zingSpree.reward = 200;
        zingSpree.icon = zingSpreeTex;
        achievements.Add(zingSpree);

        // Four friend-count tiers follow. Each passes the same number to the constructor that its
        // description states (25, 50, 100, 200), and rewards rise 100, 250, 300, 500.
        socialButterfly = new MCP.Achievement(25);
        socialButterfly.name = "Social Butterfly";
        socialButterfly.desc = "25 friends added to friends list";
        socialButterfly.reward = 100;
        socialButterfly.icon = socialButterfulTex;
        achievements.Add(socialButterfly);

        charismatica = new MCP.Achievement(50);
        charismatica.name = "Charismatica";
        charismatica.desc = "50 friends added to friends list";
        charismatica.reward = 250;
        charismatica.icon = charismaticaTex;
        achievements.Add(charismatica);

        celebrityStatus = new MCP.Achievement(100);
        celebrityStatus.name = "Celebrity Status";
        celebrityStatus.desc = "100 friends added to friends list";
        celebrityStatus.reward = 300;
        celebrityStatus.icon = celebrityStatusTex;
        achievements.Add(celebrityStatus);

        socialRoyalty = new MCP.Achievement(200);
        socialRoyalty.name = "Social Royalty";
        socialRoyalty.desc = "200 friends added to friends list";
        socialRoyalty.reward = 500;
        socialRoyalty.icon = socialRoyaltyTex;
        achievements.Add(socialRoyalty);

        // A ranked achievement with maxRank 10. Nine ascending thresholds, from 1000 to 1000000,
        // are appended below. This relies on targetProgress already being a list once the
        // constructor returns; Add would throw on null.
        kerching = new MCP.Achievement(100);
        kerching.name = "Kerching";
        kerching.desc = "Total ZingBitz earned";
        kerching.reward = 50;
        kerching.maxRank = 10;
        kerching.icon = kerchingTex;
        kerching.targetProgress.Add(1000);
        kerching.targetProgress.Add(5000);
        kerching.targetProgress.Add(10000);
        kerching.targetProgress.Add(25000);
        kerching.targetProgress.Add(50000);
        kerching.targetProgress.Add(100000);
        kerching.targetProgress.Add(250000);
        kerching.targetProgress.Add(500000);
        kerching.targetProgress.Add(1000000);
        achievements.Add(kerching);

        // The four login-streak entries each pass 1 to the constructor, whatever day count their
        // description gives. Each reward equals that day count: 10, 30, 90 and 160.
        celebration = new MCP.Achievement(1);
        celebration.name = "Celebration";
        celebration.desc = "Logged in for 10 consecutive days";
        celebration.reward = 10;
        celebration.icon = celebrationTex;
        achievements.Add(celebration);

        knockout = new MCP.Achievement(1);
        knockout.name = "Knockout";
        knockout.desc = "Logged in for 30 consecutive days";
        knockout.reward = 30;
        knockout.icon = knockoutTex;
        achievements.Add(knockout);

        winningStreak = new MCP.Achievement(1);
        winningStreak.name = "Winning Streak";
        winningStreak.desc = "Logged in for 90 consecutive days";
        winningStreak.reward = 90;
        winningStreak.icon = winningStreakTex;
        achievements.Add(winningStreak);

        blazeOfGlory = new MCP.Achievement(1);
        blazeOfGlory.name = "Blaze Of Glory";
        blazeOfGlory.desc = "Logged in for 160 consecutive days";
        blazeOfGlory.reward = 160;
        blazeOfGlory.icon = blazeOfGloryTex;
        achievements.Add(blazeOfGlory);

        // The two referral entries also pass 1 to the constructor. Their rewards are 250 and 500.
        risingStar = new MCP.Achievement(1);
        risingStar.name = "Rising Star";
        risingStar.desc = "Referred 5 friends to ZingUp";
        risingStar.reward = 250;
        risingStar.icon = risingStarTex;
        achievements.Add(risingStar);

        shootingStar = new MCP.Achievement(1);
        shootingStar.name = "Shooting Star";
        shootingStar.desc = "Referred 10 friends to ZingUp";
        shootingStar.reward = 500;
        shootingStar.icon = shootingStarTex;
        achievements.Add(shootingStar);

        // The only entry whose showing flag is set false here. Its reward is 0.
        overAchiever = new MCP.Achievement(1);
        overAchiever.name = "Over Achiever";
        overAchiever.desc = "5 repetition of the daily exercise in 1 day";
        overAchiever.reward = 0;
        overAchiever.icon = overAchieverTex;
        overAchiever.showing = false;
        achievements.Add(overAchiever);

        // Ranked with maxRank 19 and eighteen ascending thresholds from 5000 to 1000000000. The
        // largest literal still fits in an int.
        gamesAchievement = new MCP.Achievement(1000);
        gamesAchievement.name = "Game Rank";
        gamesAchievement.desc = "Points earned throughout games";
        gamesAchievement.reward = 0;
        gamesAchievement.maxRank = 19;
        gamesAchievement.icon = gamesAchievementTex;
        gamesAchievement.targetProgress.Add(5000);
        gamesAchievement.targetProgress.Add(10000);
        gamesAchievement.targetProgress.Add(50000);
        gamesAchievement.targetProgress.Add(100000);
        gamesAchievement.targetProgress.Add(250000);
        gamesAchievement.targetProgress.Add(500000);
        gamesAchievement.targetProgress.Add(750000);
        gamesAchievement.targetProgress.Add(1000000);
        gamesAchievement.targetProgress.Add(2000000);
        gamesAchievement.targetProgress.Add(5000000);
        gamesAchievement.targetProgress.Add(10000000);
        gamesAchievement.targetProgress.Add(15000000);
        gamesAchievement.targetProgress.Add(25000000);
        gamesAchievement.targetProgress.Add(50000000);
        gamesAchievement.targetProgress.Add(100000000);
        gamesAchievement.targetProgress.Add(250000000);
        gamesAchievement.targetProgress.Add(500000000);
        gamesAchievement.targetProgress.Add(1000000000);
        achievements.Add(gamesAchievement);

        return achievements;
    }
}
