using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using Launcher = Insight_Launcher_Jr.Insight_Launcher_Jr;

namespace Game.Tests
{
	/// <summary>The junior Insight: each assessment loaded by the launcher, played by the junior seed user from its
	/// instructions to its upload, and the launcher loading the next scene.</summary>
	[Collection("app")]
	public class InsightJrTests
	{
		/// <summary>The scene the launcher loads when the running assessment is done.</summary>
		static string next;

		static bool NextLoaded() { return StandIn.CurrentScene == next; }

		/// <summary>Logs the junior in and starts the launcher; once it shows the questions, the launcher is moved on to the
		/// assessment (the earlier steps done), whose instructions are left by their start button.</summary>
		static Play Start(string scene, string insightName)
		{
			Play play = Play.LoggedIn("junior", "junior123", "Insight_Launcher_Jr", junior: true);
			play.Until(() => StandIn.CurrentScene == "InsightQuestionaire");
			string[] levels = UnityEngine.Object.FindObjectOfType<Launcher>().levels;
			Launcher.currentAssessment = Array.IndexOf(levels, scene);
			next = Launcher.currentAssessment + 1 < levels.Length ? levels[Launcher.currentAssessment + 1] : "InsightFeedbackReport_ScreenJr";
			Launcher.allowLoad = true;
			play.Until(() => StandIn.CurrentScene == scene).Until(() => play.Shows(insightName), 5f);
			play.Do("tap 256 614");
			return play;
		}

		/// <summary>The launcher loaded the next scene, and the result was stored under the test's name.</summary>
		static void Sent(Play play, string testName)
		{
			play.Until(NextLoaded, 60f);
			Assert.Contains("\"testName\":\"" + testName + "\"", ServerStandIn.Dump("junior"));
		}

		/// <summary>Plays on as a child would, until the result is sent: a stage's instructions are left by their start
		/// button, a button that moves on ("#..." text) is clicked, else the next of the given commands is run.</summary>
		static void PlayThrough(Play play, string testName, float seconds, params string[] taps)
		{
			float end = Time.time + seconds;
			for (int i = 0; !NextLoaded(); i++)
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
			{
				PlayThrough(play.Do("tilt 0.1 -0.2 -0.9"), "BalanceCheckJr", 400f, "frames 30", "tap 881 708");
				JsonElement log = Stored("BalanceCheckJr").GetProperty("insightData");
				Assert.Equal(5, log.GetArrayLength());
				Assert.All(log.EnumerateArray(), e =>
				{
					Assert.Equal(-0.2, e.GetProperty("X").GetDouble(), 3); // the device's y axis
					Assert.Equal(0.1, e.GetProperty("Y").GetDouble(), 3);
					Assert.Equal(-0.9, e.GetProperty("Z").GetDouble(), 3);
				});
			}
		}

		[Fact]
		public void BalanceCheckJrShowsTheAvatarLayerOnTheContinueStepAndHidesItAfter()
		{
			using (Play play = Start("Insight_BalanceCheck_Jr", "BalanceCheckJr"))
			{
				Func<bool> avatarShown = () => (Camera.main.cullingMask & 1 << LayerMask.NameToLayer("Character")) != 0;
				play.Until(() => play.Shows("#5005"));
				Assert.True(avatarShown());
				play.Do("click #5005");
				Assert.False(avatarShown());
			}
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
				TapTheCakes(play);
				Sent(play, "React2Jr");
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

		/// <summary>The data of the junior's last stored result of a test, as the server stand-in holds it.</summary>
		static JsonElement Stored(string test)
		{
			JsonElement results = JsonDocument.Parse(ServerStandIn.Dump("junior")).RootElement.GetProperty("user").GetProperty("insightResults");
			JsonElement last = results.EnumerateArray().Last(r => r.GetProperty("testName").GetString() == test);
			return JsonDocument.Parse(last.GetProperty("data").GetString()).RootElement;
		}

		static List<StandInGUI.Control> Buttons() { return StandInGUI.Drawn.Where(c => c.Kind == "Button" && c.Text.Length > 0).ToList(); }

		[Fact]
		public void Emotion2JrStoresEachFaceWithTheWrongWordCountedWrong()
		{
			using (Play play = Start("Insight_Emotion2_Jr", "Emotion2Jr"))
			{
				int faces = 0; // the face's own word is drawn first, wherever its button stands
				play.Until(() =>
				{
					if (Buttons().Count == 4) { play.Do("click " + Buttons()[faces == 0 ? 1 : 0].Text, "frames 1"); faces++; }
					return NextLoaded();
				}, 200);
				JsonElement log = Stored("Emotion2Jr").GetProperty("insightData");
				Assert.Equal(7, faces);
				Assert.Equal(7, log.GetArrayLength());
				Assert.False(log[0].GetProperty("correct").GetBoolean());
				Assert.All(log.EnumerateArray().Skip(1), e => Assert.True(e.GetProperty("correct").GetBoolean()));
			}
		}

		[Fact]
		public void TimingTestJrSwingsAndStoresWhenEachTapCameAgainstTheBallReachingTheHole()
		{
			using (Play play = Start("Insight_Timing_Jr", "TimingTestJr"))
			{
				// A tap swings the club (the shot starts when the one-second swing ends); the tap two seconds later
				// comes one second into the shot.
				play.Until(() => { play.Do("tap 512 384", "wait 2"); return NextLoaded(); }, 300);
				JsonElement shots = Stored("TimingTestJr").GetProperty("clickInfo");
				Assert.Equal(13, shots.GetArrayLength());
				Assert.All(shots.EnumerateArray(), s => Assert.Equal(1.0,
					double.Parse(s.GetProperty("shotDuration").GetString()) + double.Parse(s.GetProperty("timeRemaining").GetString()), 1));
			}
		}

		[Fact]
		public void JuggleFactor1JrCountsTheTapsWhileTheTargetsFlash()
		{
			using (Play play = Start("Insight_JuggleFactor_Jr", "JuggleFactor1Jr"))
			{
				foreach (int taps in new[] { 3, 12 })
				{
					if (taps == 12) play.Until(() => play.Shows("#2121: 1 of 1")).Do("tap 256 614");
					play.Until(() => play.Shows("0")); // the count, drawn while the targets flash
					for (int i = 0; i < taps; i++) play.Do("tap 300 200", "frames 2");
				}
				play.Until(NextLoaded, 60);
				JsonElement stages = Stored("JuggleFactor1Jr").GetProperty("levelData");
				Assert.Equal(2, stages.GetArrayLength());
				for (int i = 0; i < 2; i++)
				{
					int flashes = stages[i].GetProperty("correctAnswer").GetInt32(), answer = stages[i].GetProperty("usersAnswer").GetInt32();
					Assert.Equal(i == 0 ? 3 : 12, answer);
					Assert.InRange(flashes, 10, 15);
					Assert.Equal(Math.Abs(flashes - answer), stages[i].GetProperty("scoreDifference").GetInt32());
				}
			}
		}

		[Fact]
		public void JuggleFactor2JrTapsTheEggsInTheFlashedOrderThenFailsTheNextStageTwice()
		{
			using (Play play = Start("Insight_JuggleFactor2_Jr", "JuggleFactor2Jr"))
			{
				for (int stage = 0; stage < 2; stage++)
				{
					if (stage == 1) play.Until(() => play.Shows("#2121: 1 of 1")).Do("tap 256 614");
					for (int eggs = 2; eggs <= (stage == 0 ? 7 : 3); eggs++)
					{
						int n = stage == 0 ? eggs : 2; // the failed round is played again with as many eggs
						// The last egg's number shows when the sequence has flashed; the answers are open when it is hidden again.
						Func<bool> lastShown = () => { GameObject last = GameObject.Find("Target" + (n - 1)); return last != null && last.transform.Find("Num").GetComponent<Renderer>().enabled; };
						play.Until(lastShown, 60);
						play.Until(() => !lastShown(), 10);
						for (int i = 0; i < n; i++) play.Do("touch Target" + (stage == 0 ? i : n - 1 - i));
					}
				}
				play.Until(NextLoaded, 60);
				JsonElement stages = Stored("JuggleFactor2Jr").GetProperty("levelData");
				Assert.Equal(7, stages[0].GetProperty("highestCorrectSequence").GetInt32());
				Assert.Equal(27, stages[0].GetProperty("correctAnswers").GetInt32());
				Assert.Equal(0, stages[0].GetProperty("incorrectAnswers").GetInt32());
				Assert.Equal(0, stages[1].GetProperty("correctAnswers").GetInt32());
				Assert.Equal(4, stages[1].GetProperty("incorrectAnswers").GetInt32());
			}
		}

		/// <summary>Plays the word test: in the first stage the similar word is picked for the first word heard and the
		/// heard word for the others; in the others the five heard words are picked, then Finish.</summary>
		static void PlayWords(Play play)
		{
			string[][] rows = ((TextAsset)Resources.Load("JrAssets/WordRecognition")).text.Split('\n')
				.Select(l => l.Trim().Split('\t')).Where(r => r.Length == 3).ToArray();
			var picked = new HashSet<string>();
			play.Until(() =>
			{
				bool answering = StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Text == "") && !play.Shows("#2121: 1 of 1");
				var word = StandInGUI.Drawn.FirstOrDefault(c => c.Kind == "Label" && !picked.Contains(c.Text)
					&& rows.Any(r => r[picked.Count == 0 ? 1 : 0] == c.Text));
				var finish = StandInGUI.Drawn.FirstOrDefault(c => c.Text == "Finish");
				if (play.Shows("#2121: 1 of 1")) play.Do("tap 256 614");
				else if (answering && finish != null) play.Do("tap " + (int)finish.Rect.center.x + " " + (int)finish.Rect.center.y);
				else if (answering && word != null) { picked.Add(word.Text); play.Do("tap " + (int)word.Rect.center.x + " " + (int)word.Rect.center.y); }
				play.Do("frames 2");
				return NextLoaded();
			}, 300);
		}

		[Fact]
		public void WordRecognitionJrStoresTheHeardWordsPickedAndTheSimilarOneThenTheLauncherEndsOnTheJuniorReport()
		{
			using (Play play = Start("Insight_WordRecognition_Jr", "WordRecognitionJr"))
			{
				Assert.Equal("InsightFeedbackReport_ScreenJr", next); // the last test
				PlayWords(play);
				JsonElement result = Stored("WordRecognitionJr");
				Assert.Equal(4, result.GetProperty("stage1Correct").GetInt32());
				Assert.Equal(1, result.GetProperty("stage1Similar").GetInt32());
				Assert.Equal(5, result.GetProperty("stage2Correct").GetInt32());
				Assert.Equal(5, result.GetProperty("stage3Correct").GetInt32());
				Assert.Equal(14, result.GetProperty("overallCorrect").GetInt32());
			}
		}

		[Fact]
		public void TheMapsInsightDayTakesTheJuniorThroughTheQuestionsAndTheCoursesToTheFirstTest()
		{
			using (Play play = Play.LoggedIn("junior", "junior123", "Main_Screen_Blank", junior: true))
			{
				play.Do("scene MyZing_Screen", "wait 2.5", "click #349");
				play.Until(() => play.Shows(" Continue "));
				Assert.Equal("InsightQuestionaire", StandIn.CurrentScene);
				play.Do("click Continue", "frames 1", "type 9", "click Continue", "frames 1", "click Male", "click Continue", "frames 1",
					"click Continue", "frames 1", "type chess", "click Continue", "frames 1");
				play.Until(() => play.Shows(" Begin tests ") && !Launcher.isTransmitting);
				Assert.Contains("\"testName\":\"BetaQuestions\"", ServerStandIn.Dump("junior"));
				play.Do("click Begin tests");
				play.Until(() => StandIn.CurrentScene == "CourseSelectorJr").Do("frames 2", "click 2", "click Submit");
				play.Until(() => StandIn.CurrentScene == "Insight_AudioSweeper_Jr", 60f);
				Assert.Contains("\"testName\":\"CourseSelector\"", ServerStandIn.Dump("junior"));
				Assert.Equal(2, Launcher.currentAssessment);
			}
		}

		[Fact]
		public void AuditoryProcessingJrStoresEachStagesOwnAnswersAndDistractionHits()
		{
			using (Play play = Start("Insight_AudioSweeper_Jr", "AuditoryProcessingJr"))
			{
				PlayThrough(play, "AuditoryProcessingJr", 900f, "wait 2", "tap 300 400", "tap 512 180", "tap 700 400");
				JsonElement stages = Stored("AuditoryProcessingJr").GetProperty("stageData");
				Assert.All(stages.EnumerateArray(), s => Assert.Equal(s.GetProperty("correctAnswers").GetInt32() + s.GetProperty("incorrectAnswers").GetInt32(),
					s.GetProperty("clickInfo").GetArrayLength()));
				int hits = stages[1].GetProperty("visualDistractionsClicked").GetInt32();
				Assert.InRange(hits, 2, stages[1].GetProperty("numVisualDistractions").GetInt32());
				Assert.Equal(stages[1].GetProperty("distractionClickTimes").GetArrayLength(), hits);
				Assert.Equal("0", stages[2].GetProperty("percentageTargetClicks").GetString());
			}
		}

		[Fact]
		public void JuggleFactor2JrTimesTheTapsFromWhenTheAnswersOpen()
		{
			using (Play play = Start("Insight_JuggleFactor2_Jr", "JuggleFactor2Jr"))
			{
				for (int stage = 0; stage < 2; stage++)
				{
					if (stage == 1) play.Until(() => play.Shows("#2121: 1 of 1")).Do("tap 256 614");
					for (int eggs = 2; eggs <= (stage == 0 ? 7 : 3); eggs++)
					{
						int n = stage == 0 ? eggs : 2;
						Func<bool> lastShown = () => { GameObject last = GameObject.Find("Target" + (n - 1)); return last != null && last.transform.Find("Num").GetComponent<Renderer>().enabled; };
						play.Until(lastShown, 60).Until(() => !lastShown(), 10);
						for (int i = 0; i < n; i++) play.Do("touch Target" + (stage == 0 ? i : n - 1 - i));
					}
				}
				play.Until(NextLoaded, 60);
				JsonElement first = Stored("JuggleFactor2Jr").GetProperty("levelData")[0];
				Assert.InRange(float.Parse(first.GetProperty("totalCorrectAnswerTime").GetString()), 0f, first.GetProperty("correctAnswers").GetInt32() * 0.5f);
			}
		}
	}
}
