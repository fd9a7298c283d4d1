/*
 * Walks the app's start chain from the login screen: Play.AtLogin opens it and LogIn submits a
 * user and password. Each test then waits on StandIn.CurrentScene or screen text and checks MCP's
 * login state, PlayerPrefs or the data ServerStandIn holds for the user.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start chain: splash, login, EULA and disclaimer, the coach, the main menu, logout.</summary>
	[Collection("app")]
	public class StartTests
	{
		[Fact]
		public void LoginReachesTheMainMenu()
		{
			using (Play play = Play.AtLogin().LogIn("mentor", "mentor123"))
			{
				// Until returns the play, so the scene wait and the text wait chain.
				play.Until(() => StandIn.CurrentScene == "Main_Screen").Until(() => play.Shows("REMINDERS"));
				Assert.Equal("mentor", MCP.userInfo.username);
				Assert.True(play.Shows("1010"), play.Screen);
			}
		}

		[Fact]
		public void AWrongPasswordOrUnknownUserShowsTheFailureAndStays()
		{
			using (Play play = Play.AtLogin())
			{
				// A wrong password, an unknown user and an empty user must each fail and stay on
				// the login screen.
				foreach (var (user, password) in new[] { ("mentor", "wrong"), ("nobody", "mentor123"), ("", "x") })
				{
					play.LogIn(user, password);
					Assert.False(MCP.loginSuccess);
					Assert.True(play.Shows("#13"), play.Screen);
					// After the failure notice is closed, the scene must still be the login
					// screen.
					play.Do("click #8", "frames 3");
					Assert.Equal("Login_Screen_New", StandIn.CurrentScene);
				}
			}
		}

		[Fact]
		public void EulaAndDisclaimerAreAgreedAndSent()
		{
			using (Play play = Play.AtLogin().LogIn("demo", "demo123"))
			{
				play.Until(() => StandIn.CurrentScene == "EULA_Screen").Do("frames 2");
				// Continue is not shown until the tap at (740, 430).
				Assert.False(play.Shows("Continue"));
				play.Do("tap 740 430", "click Continue").Until(() => StandIn.CurrentScene == "Disclaimer").Do("frames 2");
				play.Do("tap 740 430", "click Continue").Until(() => StandIn.CurrentScene == "Main_Screen");
				string stored = ServerStandIn.Dump("demo");
				// Spaces are removed so the check holds however the JSON is spaced.
				Assert.Contains("\"eulaAgreed\":true", stored.Replace(" ", ""));
				Assert.Contains("\"disclaimerAgreed\":true", stored.Replace(" ", ""));
			}
		}

		[Fact]
		public void TheChosenCoachIsKeptAndTheMainMenuFollows()
		{
			using (Play play = Play.AtLogin().LogIn("demo", "demo123"))
			{
				play.Until(() => StandIn.CurrentScene == "EULA_Screen").Do("frames 2", "tap 740 430", "click Continue");
				play.Until(() => StandIn.CurrentScene == "Disclaimer").Do("frames 2", "tap 740 430", "click Continue");
				play.Until(() => StandIn.CurrentScene == "ChooseAvatar_Screen").Do("frames 2");
				// One step right from the first coach, then Select, must store that coach's name
				// and its gender setting.
				play.Do("click arrow2_right", "frames 2", "click Select").Until(() => StandIn.CurrentScene == "Main_Screen_Blank");
				Assert.Equal("cauc_m2_D", PlayerPrefs.GetString("CoachName"));
				Assert.Equal((int)MaleFemaleSetting.Male, PlayerPrefs.GetInt("TodaysActivityVideoGender"));
			}
		}

		[Fact]
		public void LogoutFromTheSideMenuReturnsToTheSplash()
		{
			using (Play play = Play.AtLogin().LogIn("mentor", "mentor123"))
			{
				play.Until(() => play.Shows("OK")).Do("click OK", "frames 5", "tap 990 30", "wait 1", "click LOGOUT");
				play.Until(() => StandIn.CurrentScene == "Splash_Screen");
			}
		}

		[Fact]
		public void RememberMeLogsInAgainAfterARestart()
		{
			using (Play play = Play.AtLogin())
			{
				// The tap at (285, 505) is made before logging in; the second session must then
				// show mentor's name.
				play.Do("tap 285 505").LogIn("mentor", "mentor123");
			}
			// PlayerPrefs' non-public static Reload is called by reflection between the two
			// sessions, so the second reads what the first saved.
			PlayerPrefsReload();
			using (Play play = Play.AtLogin(freshDevice: false))
			{
				Assert.True(play.Shows("mentor") || StandInGUI.Drawn.Any(c => c.Text == "mentor"), play.Screen);
				play.Do("click #3").Until(() => MCP.loginCompleted);
				Assert.True(MCP.loginSuccess, play.Screen);
			}
		}

		static void PlayerPrefsReload()
		{
			typeof(PlayerPrefs).GetMethod("Reload", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
		}
	}
}
