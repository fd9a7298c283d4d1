using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class CoreTests
	{
		/// <summary>Whether a load of the scene was asked for since the log line given (loaded, or refused for want of a
		/// scene of that name, while another part has not registered it).</summary>
		static bool Asked(string scene, int since)
		{
			return StandIn.LogLines.Skip(since).Any(l => l == "[scene] loaded " + scene || l.Contains("'" + scene + "'"));
		}

		static Play MainMenu(string user, string password)
		{
			return Ready(Play.LoggedIn(user, password, "Main_Screen_Blank"));
		}

		static Play Ready(Play play)
		{
			// The menu's buttons answer once its fetches are done (initStage 1).
			var initStage = typeof(Main_Screen).GetField("initStage", BindingFlags.NonPublic | BindingFlags.Instance);
			play.Until(() => (int)initStage.GetValue(Object.FindObjectOfType<Main_Screen>()) > 0).Do("frames 2");
			if (play.Shows("Continue")) play.Do("click Continue", "frames 2"); // the welcome-back popup of a returning user
			if (!play.Shows("REMINDERS")) play.Do("tap 960 745", "frames 2"); // opens the journey panel
			return play;
		}

		[Fact]
		public void MainMenuButtonsLoadTheScreensTheyName()
		{
			using (var play = MainMenu("mentor", "mentor123"))
			{
				// The four top buttons show their text as a label over a blank button: they are tapped.
				foreach (var (button, scene) in new[] { ("tap 150 57", "NewTodaysActivityScreen"), ("tap 351 57", "ZingSocial_Screen"),
					("tap 552 57", "MyGames_Screen_New"), ("tap 753 57", "FAQ_Screen"), ("click REPORT", "InsightFeedbackReport_Screen"), ("click REMINDERS", "Reminders_Screen") })
				{
					int since = StandIn.LogLines.Count;
					play.Do(button, "frames 2");
					Assert.True(Asked(scene, since), button + " -> " + scene + "\n" + play.Screen);
					Ready(play.Do("scene Main_Screen_Blank"));
				}
			}
		}

		[Fact]
		public void SideMenuOpensSettingsAndLogsOut()
		{
			using (var play = MainMenu("mentor", "mentor123"))
			{
				play.Do("tap 990 30", "frames 2");
				Assert.True(play.Shows("ADMIN"), play.Screen);
				play.Do("click SETTINGS", "frames 2");
				Assert.Equal("Settings_Screen", StandIn.CurrentScene);
				play.Do("frames 2", "tap 990 30", "frames 2", "click LOGOUT", "frames 3");
				Assert.Equal("Splash_Screen", StandIn.CurrentScene);
				Assert.False(MCP.loginSuccess);
			}
		}

		[Fact]
		public void SideMenuEntriesLoadTheirScreens()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				foreach (var (entry, scene) in new[] { ("ADMIN", "Admin_Screen"), ("REPORT", "InsightFeedbackReport_Screen"), ("SESSIONS", "NewTodaysActivityScreen"),
					("STORE", "ZingStore_Screen"), ("HELP", "FAQ_Screen"), ("HOME", "Main_Screen_Blank") })
				{
					int since = StandIn.LogLines.Count;
					play.Do("frames 2", "tap 990 30", "frames 2", "click " + entry, "frames 2");
					Assert.True(StandIn.LogLines.Skip(since).Contains("[scene] loaded " + scene), entry + " -> " + scene + "\n" + play.Screen);
					play.Do("scene Settings_Screen");
				}
			}
		}

		[Fact]
		public void ANewDayShowsItsPopupsAndSendsThem()
		{
			// streak: last login yesterday with a streak of 1, Zing day 58 (two days before an Insight).
			using (var play = Play.AtLogin().LogIn("streak", "streak123"))
			{
				play.Until(() => play.Shows("Upcoming Insight!") && play.Shows("Welcome Back!"), 60f);
				play.Until(() => ServerStandIn.Dump("streak").Contains("Upcoming Insight!") && ServerStandIn.Dump("streak").Contains("Welcome Back!"));
				play.Do("click Continue", "frames 2", "click Continue", "frames 2");
				Assert.False(play.Shows("Upcoming Insight!") || play.Shows("Welcome Back!"), play.Screen);
				// The avatar reaches today's machine (tutorial step "0"), which ends the new day: the menu loaded again has no popups.
				play.Until(() => Object.FindObjectOfType<PlayerController>().atZingDay, 60f);
				Ready(play.Do("scene Main_Screen_Blank")).Do("frames 30");
				Assert.False(play.Shows("Upcoming Insight!") || play.Shows("Welcome Back!"), play.Screen);
			}
		}

		[Fact]
		public void ASessionOfAPastDayCountsInTheWeeklyCommitment()
		{
			// streak did a session yesterday; the server gives its date back as a date column does.
			using (var play = Play.AtLogin().LogIn("streak", "streak123"))
			{
				play.Until(() => play.Shows("Welcome Back!"), 60f).Do("click Continue", "frames 2", "click Continue", "frames 2");
				if (!play.Shows("REMINDERS")) play.Do("tap 960 745", "frames 2"); // the journey panel
				play.Until(() => play.Shows("Weekly commitment: 1/14"));
				Assert.DoesNotContain(StandIn.LogLines, l => l.Contains("FormatException"));
			}
		}

		[Fact]
		public void TheJuniorMainMenusReportButtonOpensItsInsightHistory()
		{
			using (var play = Ready(Play.LoggedIn("junior", "junior123", "Main_Screen_Blank", junior: true)))
			{
				int since = StandIn.LogLines.Count;
				play.Do("click ZINGUP REPORT").Until(() => StandIn.CurrentScene == "InsightFeedbackReport_ScreenJr");
				play.Until(() => play.Shows("Insight Results") && play.Shows("Component 1"));
				Assert.DoesNotContain(StandIn.LogLines.Skip(since), l => l.StartsWith("[exception]"));
			}
		}

		[Fact]
		public void SettingsSoundTabIsSavedAndSent()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				bool was = MenuScreen.sndManager.GetSoundEnabled();
				play.Do("frames 3", "click " + MCP.Text(TextId.Sound), "frames 2", "tap 85 258", "frames 3"); // the sound effects' tick box
				Assert.Equal(was ? 0 : 1, PlayerPrefs.GetInt("SoundEnabled"));
				play.Until(() => !MCP.isTransmitting);
			}
		}

		[Fact]
		public void SettingsCoachMusicAndThemeTabsAreSavedAndSent()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				// A second theme, as a map chest gives it.
				MCP.userInfo.memberProfile.myInventory.themes.Add(new MCP.MyTheme { name = "Clouds", themeIndex = "7" });
				int coach = (PlayerPrefs.GetInt("CoachNumber") + 1) % 3;
				play.Do("scene Settings_Screen", "frames 3", "tap 746 532", "frames 2"); // the coach's next ethnicity
				Assert.Equal(coach, PlayerPrefs.GetInt("CoachNumber"));
				Assert.StartsWith(new[] { "cauc_", "afric_", "asian_" }[coach], PlayerPrefs.GetString("CoachName"));
				bool was = MenuScreen.sndManager.GetBackgroundMusicEnabled();
				play.Do("click " + MCP.Text(TextId.Music), "frames 2", "tap 85 228", "frames 2"); // background music's tick box
				Assert.Equal(was ? 0 : 1, PlayerPrefs.GetInt("BackgroundMusicEnabled"));
				play.Do("click " + MCP.Text(TextId.Theme), "frames 2", "click arrow2_right", "frames 2");
				play.Until(() => !MCP.isTransmitting && ServerStandIn.Profile("mentor")["themeIndex"] == "7");
				Assert.Contains("Clouds", ServerStandIn.Dump("mentor"));
				// A sound change on a new visit, the Theme tab left shut, keeps that theme.
				play.Do("scene Settings_Screen", "frames 3", "click " + MCP.Text(TextId.Sound), "frames 2", "tap 85 258", "frames 3").Until(() => !MCP.isTransmitting);
				Assert.Equal("7", ServerStandIn.Profile("mentor")["themeIndex"]);
			}
		}

		[Fact]
		public void SettingsRemindersAreScheduled()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				int before = ELANNotification.Scheduled.Count;
				// The Reminders button under the tabs, Monday's tick box, the first reminder's tick box, its hour up by one, then save.
				play.Do("frames 3", "tap 512 163", "frames 2", "tap 218 339", "tap 92 428", "tap 192 519", "frames 1");
				play.Do("click " + MCP.Text(TextId.SaveReminders), "frames 2");
				Assert.True(MCP.GetPlayerPrefBool("Reminder Notification"));
				ELANNotification reminder = ELANNotification.Scheduled.Skip(before).Single();
				Assert.Equal(System.DayOfWeek.Monday, reminder.fireDate.DayOfWeek);
				Assert.Equal(1, reminder.fireDate.Hour);
			}
		}

		[Fact]
		public void RegisterSendsTheReferralEmail()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Register_Screen"))
			{
				play.Do("frames 2", "click Email address", "type friend@mail.example", "click Register");
				play.Until(() => StandIn.LogLines.Any(l => l.StartsWith("SendClientReferralEmail(): Success")));
				Assert.Contains("friend@mail.example", ServerStandIn.Dump("mentor"));
			}
		}

		[Fact]
		public void AchievementGalleryShowsOnesOwnAchievementsAcrossALogin()
		{
			using (var play = Play.AtLogin())
			{
				for (int login = 0; login < 2; login++)
				{
					// The main menu sets the progress (mentor: 1000 ZingBits earned, Kerching's second rank); the profile
					// opens from the map, and saving it sends the achievements with the inventory.
					play.LogIn("mentor", "mentor123").Until(() => StandIn.CurrentScene == "Main_Screen").Do("wait 3");
					foreach (string popup in new[] { "OK", "Continue" }) // the day's award, then the welcome back
						if (play.Shows(popup)) play.Do("click " + popup, "frames 2");
					play.Do("scene MyZing_Screen", "wait 2.5", "click Profile", "frames 2", "click #402", "frames 1", "click #412");
					play.Until(() => ServerStandIn.Profile("mentor")["myInventoryJSON"].Contains("{\"name\":\"Kerching\",\"achieved\":true,\"rank\":2,\"progress\":1000}"));
					play.Do("frames 1", "click #401", "frames 2");
					Assert.True(play.Shows("social-invfriends-25"), play.Screen);
					play.Do("click social-invfriends-25", "frames 1"); // its details: the progress is the friend count
					Assert.True(play.Shows("Achievement Details:") && StandInGUI.Drawn.Any(c => c.Text.EndsWith(" [" + MCP.userInfo.friend_list.friends.Count + "/25]")), play.Screen);
					play.Do("click Close", "frames 1");
					play.Do("tap 990 30", "wait 1", "click LOGOUT").Until(() => StandIn.CurrentScene == "Login_Screen_New" && MCP.cortexVersion != null).Do("frames 2");
				}
			}
		}

		[Fact]
		public void ProfileScreenRunsOnTheStoreEntries()
		{
			// Nothing in the app loads Profile_Screen (see README): its scene of its own name; leaving it runs OnDestroy.
			using (var play = Play.LoggedIn("mentor", "mentor123", "Profile_Screen"))
			{
				play.Do("frames 5", "scene Settings_Screen", "frames 1");
				Assert.DoesNotContain(StandIn.LogLines.SkipWhile(l => l != "[scene] loaded Profile_Screen"), l => l.Contains("[exception]"));
			}
		}

		[Fact]
		public void AboutScreenDrawsItsTabsAndVersion()
		{
			// Nothing in the app loads About_Screen (see README): its scene of its own name.
			using (var play = Play.LoggedIn("mentor", "mentor123", "About_Screen"))
			{
				play.Do("frames 3");
				Assert.True(play.Shows(MCP.Text(1903)) && play.Shows(MCP.Text(1905) + " 1.0.0.6.3"), play.Screen);
			}
		}

		[Fact]
		public void AnOldTrialMeetsTrialExpired()
		{
			using (var play = Play.LoggedIn("oldtrial", "trial123", "Main_Screen_Blank"))
			{
				play.Until(() => StandIn.CurrentScene == "TrialExpired").Do("frames 2");
				play.Do("click Leave Feedback", "frames 1");
				Assert.Contains("[OpenURL] mailto:hello@feedback.example?subject=ZingUp Feedback", StandIn.LogLines);
				play.Do("click Insight Report", "frames 1");
				Assert.Equal("InsightFeedbackReport_Screen", StandIn.CurrentScene);
				play.Until(() => play.Shows("2nd Insight")).Do("tap 300 236", "frames 2"); // its seeded history
				Assert.True(play.Shows("Component 1"), play.Screen);
			}
		}

		[Fact]
		public void ANewTrialStaysOnTheMainMenu()
		{
			using (var play = MainMenu("newtrial", "trial456"))
			{
				play.Do("frames 30");
				Assert.Equal("Main_Screen_Blank", StandIn.CurrentScene);
			}
		}

		[Fact]
		public void AnHourWithoutATouchLogsOutToTheSplash()
		{
			using (var play = Play.AtLogin().LogIn("mentor", "mentor123"))
			{
				play.Do("scene Register_Screen", "wait 3601", "frames 2"); // a light screen: an hour of frames
				Assert.True(play.Shows("You have been logged out for being idle."), play.Screen);
				play.Do("click Continue", "frames 3");
				Assert.Equal("Splash_Screen", StandIn.CurrentScene);
				Assert.False(MCP.loginSuccess);
			}
		}

		[Fact]
		public void WebVideoPlayerDownloadsAndPlaysTheVideo()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "VideoLibrary_Screen"))
			{
				play.Until(() => GameObject.FindGameObjectsWithTag("MainCamera").Length == 1).Do("frames 2"); // the splash's camera has faded out
				play.Do("click Science_3.ogv");
				play.Until(() => StandIn.LogLines.Contains("Video playback completed."));
				play.Until(() => StandIn.CurrentScene == "VideoLibrary_Screen"); // back where the video was chosen
			}
		}

		[Fact]
		public void SettingsRemindersHaveATitle()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				play.Do("frames 3", "tap 512 163", "frames 2", "tap 218 339", "tap 92 428", "frames 1");
				play.Do("click " + MCP.Text(TextId.SaveReminders), "frames 2");
				Assert.False(string.IsNullOrEmpty(ELANNotification.Scheduled.Last().title));
			}
		}
	}
}
