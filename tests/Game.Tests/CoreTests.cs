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
			if (!play.Shows("ZINGUP REPORT")) play.Do("tap 960 745", "frames 2"); // opens the journey panel
			return play;
		}

		[Fact]
		public void MainMenuButtonsLoadTheScreensTheyName()
		{
			using (var play = MainMenu("mentor", "mentor123"))
			{
				// The four top buttons show their text as a label over a blank button: they are tapped.
				foreach (var (button, scene) in new[] { ("tap 150 57", "NewTodaysActivityScreen"), ("tap 351 57", "ZingSocial_Screen"),
					("tap 552 57", "MyGames_Screen_New"), ("tap 753 57", "FAQ_Screen"), ("click ZINGUP REPORT", "InsightFeedbackReport_Screen"), ("click REMINDERS", "Reminders_Screen") })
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
				foreach (var (entry, scene) in new[] { ("ADMIN", "Admin_Screen"), ("ZINGUP REPORT", "InsightFeedbackReport_Screen"), ("ZING SESSIONS", "NewTodaysActivityScreen"),
					("ZING STORE", "ZingStore_Screen"), ("HELP", "FAQ_Screen"), ("HOME", "Main_Screen_Blank") })
				{
					int since = StandIn.LogLines.Count;
					play.Do("frames 2", "tap 990 30", "frames 2", "click " + entry, "frames 2");
					Assert.True(StandIn.LogLines.Skip(since).Contains("[scene] loaded " + scene), entry + " -> " + scene + "\n" + play.Screen);
					play.Do("scene Settings_Screen");
				}
			}
		}

		[Fact]
		public void SettingsSoundTabIsSavedAndSent()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				play.Do("frames 3", "click " + MCP.Text(TextId.Sound), "frames 2", "click  ", "frames 3");
				Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
				play.Until(() => !MCP.isTransmitting);
			}
		}

		[Fact]
		public void SettingsRemindersAreScheduled()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Settings_Screen"))
			{
				play.Do("frames 3", "click " + MCP.Text(TextId.Reminders), "frames 2");
				play.Do("frames 1", "click " + MCP.Text(TextId.SaveReminders), "frames 2");
				Assert.True(MCP.GetPlayerPrefBool("Reminder Notification"));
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
		public void AnOldTrialMeetsTrialExpired()
		{
			using (var play = Play.LoggedIn("oldtrial", "trial123", "Main_Screen_Blank"))
			{
				play.Until(() => StandIn.CurrentScene == "TrialExpired").Do("frames 2");
				Assert.True(play.Shows("Leave Feedback"), play.Screen);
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
		public void WebVideoPlayerDownloadsAndPlaysTheVideo()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "Main_Screen_Blank"))
			{
				play.Until(() => GameObject.FindGameObjectsWithTag("MainCamera").Length == 1); // the splash's camera has faded out
				MCP.webURLToPlay = "Science_3.ogv";
				play.Do("scene WebVideoPlayer");
				play.Until(() => StandIn.LogLines.Contains("Video playback completed."));
			}
		}
	}
}
