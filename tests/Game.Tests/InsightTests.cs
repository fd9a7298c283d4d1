using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class InsightTests
	{
		/// <summary>The data of the user's last stored result of a test, as the server stand-in holds it.</summary>
		static JsonElement Stored(string user, string test)
		{
			JsonElement results = JsonDocument.Parse(ServerStandIn.Dump(user)).RootElement.GetProperty("user").GetProperty("insightResults");
			JsonElement last = results.EnumerateArray().Last(r => r.GetProperty("testName").GetString() == test);
			return JsonDocument.Parse(last.GetProperty("data").GetString()).RootElement;
		}

		/// <summary>Loads an assessment for the demo user, shows its instructions and presses the blinking START.</summary>
		static Play Started(string scene)
		{
			Play play = Play.LoggedIn("demo", "demo123", scene);
			play.Until(() => play.Shows("#2015"));
			Assert.True(play.Shows("#2021: 1 of 1"), play.Screen);
			play.Do("click #2015");
			return play;
		}

		/// <summary>Waits for the assessment to hand over: the upload done, the next assessment asked for.</summary>
		static void HandsOver(Play play, int before)
		{
			play.Until(() => Insight_Launcher.Insight_Launcher.currentAssessment == before + 1, 60);
			Assert.True(Insight_Launcher.Insight_Launcher.allowLoad);
		}

		[Fact]
		public void LauncherTakesTheUserThroughTheQuestionnaireAndLoadsTheNextAssessment()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "Insight_Launcher"))
			{
				play.Until(() => play.Shows(" Continue "));
				Assert.Equal("InsightQuestionaire", StandIn.CurrentScene);
				play.Do("click Continue", "frames 1", "type 42", "click Continue", "frames 1", "click Male", "click Continue", "frames 1",
					"click Accountant", "click Continue", "frames 1", "type chess", "click Continue", "frames 1");
				play.Until(() => play.Shows(" Begin tests ") && !Insight_Launcher.Insight_Launcher.isTransmitting);
				JsonElement answers = Stored("demo", "BetaQuestions");
				Assert.Equal("42", answers.GetProperty("age").GetString());
				Assert.Equal("male", answers.GetProperty("gender").GetString());
				Assert.Equal("Accountant", answers.GetProperty("occupation").GetString());
				Assert.Equal("chess", answers.GetProperty("primaryHobby").GetString());
				play.Do("click Begin tests");
				play.Until(() => StandIn.CurrentScene == "CourseSelector" || StandIn.LogLines.Any(l => l.Contains("'CourseSelector'")));
				Assert.Equal(1, Insight_Launcher.Insight_Launcher.currentAssessment);
			}
		}
			[Fact]
		public void React2CountsAnEarlyPressAndStoresThreeTimedStages()
		{
			using (Play play = Started("Insight_React2"))
			{
				play.Do("frames 2", "tap 512 384");
				for (int stage = 0; stage < 4; stage++)
				{
					play.Do("wait 7.5", "tap 512 384", "frames 1");
					if (stage < 3) play.Do("click #3102", "frames 1");
				}
				HandsOver(play, 0);
				JsonElement log = Stored("demo", "React2").GetProperty("insightData");
				Assert.Equal(3, log.GetArrayLength());
				Assert.Equal(1, log[0].GetProperty("clickedEarly").GetInt32());
				Assert.InRange(log[1].GetProperty("time").GetDouble(), 0.4, 3.6);
			}
		}

		[Fact]
		public void React1TimesTheStopAfterTheCornerTapsAndStoresAnEarlyStop()
		{
			using (Play play = Started("Insight_React1"))
			{
				play.Do("frames 2", "tap 512 461");
				for (int stage = 0; stage < 4; stage++)
				{
					play.Until(() => { if (!play.Shows("#3003")) play.Do("click shape_circle_filled"); return play.Shows("#3003"); });
					play.Do("frames 10", "click #3003", "frames 1");
					if (stage < 3) play.Do("click #3002", "frames 1");
				}
				HandsOver(play, 0);
				JsonElement log = Stored("demo", "React1").GetProperty("insightData");
				Assert.Equal(3, log.GetArrayLength());
				Assert.Equal(1, log[0].GetProperty("clickedEarly").GetInt32());
				Assert.InRange(log[2].GetProperty("time").GetDouble(), 0.3, 0.5);
			}
		}
	
		[Fact]
		public void Emotion2StoresEachFaceAnsweredWithTheWrongWordCountedWrong()
		{
			using (Play play = Started("Insight_Emotion2"))
			{
				int faces = 0;
				play.Until(() =>
				{
					var words = StandInGUI.Drawn.Where(c => c.Kind == "Button" && c.Text.Length > 0).ToList();
					if (words.Count == 4) { play.Do("click " + words[faces == 0 ? 1 : 0].Text, "frames 1"); faces++; }
					return ServerStandIn.Dump("demo").Contains("Emotion2");
				}, 120);
				HandsOver(play, 0);
				JsonElement log = Stored("demo", "Emotion2").GetProperty("insightData");
				Assert.Equal(faces, log.GetArrayLength());
				Assert.False(log[0].GetProperty("correct").GetBoolean());
				Assert.All(log.EnumerateArray().Skip(1), e => Assert.True(e.GetProperty("correct").GetBoolean()));
			}
		}
	
		[Theory]
		[InlineData(true, false, "Start Insight", "Insight_Launcher")]
		[InlineData(false, true, "Start Insight", "Insight_Launcher")]
		[InlineData(false, false, "OK", "InsightFeedbackReport_Screen")]
		public void MapInsightDayForcesOrSuggestsTheInsightElseOpensTheReport(bool force, bool suggest, string button, string next)
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "MapInsightPopUp"))
			{
				MCP.insightStatus.ForceInsight = force;
				MCP.insightStatus.SuggestInsight = suggest;
				play.Do("touch InsightDay", "frames 1", "click " + button);
				play.Until(() => StandIn.CurrentScene == next || StandIn.CurrentScene == "InsightQuestionaire");
			}
		}

		[Fact]
		public void AccelTestRollsTheBallWithTheTiltAndScoresTheRings()
		{
			using (Play play = new Play("Accel_Test"))
			{
				play.Do("frames 2", "click Start", "frames 5");
				Assert.True(play.Shows("In inner ring"), play.Screen);
				StandInInput.Acceleration = new Vector3(0.05f, 0f, 0f);
				play.Do("wait 3");
				Assert.False(play.Shows("In outer ring"), play.Screen);
				Assert.True(GameObject.Find("Ball").transform.position.x > 3f);
				play.Do("wait 58");
				var box = StandInGUI.Drawn.Single(c => c.Text.StartsWith("Score = "));
				int score = int.Parse(box.Text.Substring(8));
				Assert.InRange(score, 30, 30 * 60);
			}
		}
	}
}
