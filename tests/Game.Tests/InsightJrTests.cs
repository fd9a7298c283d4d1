using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Launcher = Insight_Launcher_Jr.Insight_Launcher_Jr;

namespace Game.Tests
{
	/// <summary>The junior Insight: each assessment played by the junior seed user from its instructions to its upload,
	/// and the launcher handing on to the next scene.</summary>
	[Collection("app")]
	public class InsightJrTests
	{
		/// <summary>Logs the junior in, opens the assessment and leaves its instructions by their start button.</summary>
		static Play Start(string scene, string insightName)
		{
			Play play = Play.LoggedIn("junior", "junior123", scene, junior: true);
			play.Do("frames 2");
			Assert.True(play.Shows(insightName), play.Screen);
			play.Do("tap 256 614");
			return play;
		}

		/// <summary>The result was stored under the test's name and the test asked the launcher for the next scene.</summary>
		static void Sent(Play play, string testName, int assessmentBefore)
		{
			play.Until(() => Launcher.currentAssessment == assessmentBefore + 1 && Launcher.allowLoad, 60f);
			Assert.Contains("\"testName\":\"" + testName + "\"", ServerStandIn.Dump("junior"));
		}

		/// <summary>Plays on as a child would, until the result is sent: a stage's instructions are left by their start
		/// button, a button that moves on ("#..." text) is clicked, else the next of the given commands is run.</summary>
		static void PlayThrough(Play play, string testName, float seconds, params string[] taps)
		{
			int assessmentBefore = Launcher.currentAssessment;
			float end = Time.time + seconds;
			for (int i = 0; !(Launcher.currentAssessment == assessmentBefore + 1 && Launcher.allowLoad); i++)
			{
				Assert.True(Time.time < end, "timed out\n" + play.Screen);
				var next = StandInGUI.Drawn.FirstOrDefault(c => c.Kind == "Button" && c.Enabled && c.Text.StartsWith("#"));
				if (play.Shows("#2121: 1 of 1")) play.Do("tap 256 614", "frames 3"); // the next stage's instructions
				else play.Do(next != null ? "click " + next.Text : taps[i % taps.Length], "frames 3");
			}
			Assert.Contains("\"testName\":\"" + testName + "\"", ServerStandIn.Dump("junior"));
		}

		[Fact]
		public void AuditoryProcessingJrPicksTheMatchingMonstersAndSendsTheAnswers()
		{
			using (Play play = Start("Insight_AudioSweeper_Jr", "AuditoryProcessingJr"))
				PlayThrough(play, "AuditoryProcessingJr", 900f, "wait 2", "tap 300 400", "tap 700 400");
		}

		[Fact]
		public void AbilityProfile2JrRatesTheSpinsAndSendsTheScore()
		{
			using (Play play = Start("Insight_BalanceCheckSpin_Jr", "AbilityProfile2Jr"))
				PlayThrough(play, "AbilityProfile2Jr", 600f, "wait 2", "tap 691 287");
		}

		[Fact]
		public void BalanceCheckStaticJrTimesTheStandsAndSendsThem()
		{
			using (Play play = Start("Insight_BalanceCheckStatic_Jr", "BalanceCheckStaticJr"))
				PlayThrough(play, "BalanceCheckStaticJr", 900f, "wait 2", "tap 300 400", "tap 700 400");
		}

		[Fact]
		public void BalanceCheckJrHoldsThePosesAndSendsTheTilt()
		{
			using (Play play = Start("Insight_BalanceCheck_Jr", "BalanceCheckJr"))
				PlayThrough(play, "BalanceCheckJr", 400f, "frames 30", "tap 881 708");
		}

		[Fact]
		public void ClickTheDotJrTapsTheMonstersAndSendsTheClicks()
		{
			using (Play play = Start("Insight_ClickTheDots_Jr", "ClickTheDotJr"))
				PlayThrough(play, "ClickTheDotJr", 600f, "tap 300 300", "tap 700 500", "tap 512 384", "tap 200 600");
		}

		[Fact]
		public void DividedAttentionJrAnswersTheMatchesAndSendsThem()
		{
			using (Play play = Start("Insight_DividedAttention_Jr", "DividedAttentionJr"))
				PlayThrough(play, "DividedAttentionJr", 600f, "tap 768 614", "tap 256 614");
		}

		[Fact]
		public void PatternTestJrPicksTheSeenSymbolsAndSendsThem()
		{
			using (Play play = Start("Insight_PatternTest_Jr", "PatternTestJr"))
				PlayThrough(play, "PatternTestJr", 600f, "tap 200 400", "tap 800 400", "tap 512 384");
		}

		[Fact]
		public void React2JrTapsTheCakeFourTimesAndSendsTheTimes()
		{
			using (Play play = Start("Insight_React2_Jr", "React2Jr"))
			{
				int before = Launcher.currentAssessment;
				TapTheCakes(play);
				Sent(play, "React2Jr", before);
			}
		}

		static void TapTheCakes(Play play)
		{
			for (int round = 0; round < 4; round++)
			{
				play.Until(() => play.Shows("cake1"));
				play.Do("tap 500 400", "frames 1");
				if (round < 3) play.Do("click #4505");
			}
		}

		[Fact]
		public void TheLauncherStartsWithTheQuestionsAndLoadsTheNextSceneWhenATestIsDone()
		{
			using (Play play = Play.LoggedIn("junior", "junior123", "Insight_Launcher_Jr", junior: true))
			{
				play.Until(() => StandIn.CurrentScene == "InsightQuestionaire");
				Assert.Equal(0, Launcher.currentAssessment);
				play.Do("scene Insight_React2_Jr", "frames 2", "tap 256 614");
				TapTheCakes(play);
				play.Until(() => StandIn.CurrentScene == "CourseSelectorJr", 60f);
				Assert.Equal(1, Launcher.currentAssessment);
				Assert.Contains("\"testName\":\"React2Jr\"", ServerStandIn.Dump("junior"));
			}
		}
	}
}
