using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, so the static next and the
	/// launcher's static fields set here are not changed by another test mid-run; CoreTests shares
	/// the same collection.
	/// </summary>
	[Collection("app")]
	public class InsightTests
	{
		/// <summary>The data of the user's last stored result of a test, as the server stand-in holds it.</summary>
		static JsonElement Stored(string user, string test)
		{
			// The dump is the demo user's whole JSON record, and its user.insightResults array
			// holds one entry per stored result.
			JsonElement results = JsonDocument.Parse(ServerStandIn.Dump(user)).RootElement.GetProperty("user").GetProperty("insightResults");
			// Tests share one user and may run again, so several entries can carry the same
			// testName; Last takes the newest, and throws if none was stored.
			JsonElement last = results.EnumerateArray().Last(r => r.GetProperty("testName").GetString() == test);
			// An entry's data is itself JSON held as a string, so it is parsed a second time.
			return JsonDocument.Parse(last.GetProperty("data").GetString()).RootElement;
		}

		/// <summary>The scene the launcher loads when the running assessment is done.</summary>
		static string next;

		/// <summary>Logs the demo user in and starts the launcher; once it shows the questionnaire, the launcher is moved on
		/// to the assessment (the steps before it done) and loads it.</summary>
		static Play Launched(string scene)
		{
			Play play = Play.LoggedIn("demo", "demo123", "Insight_Launcher");
			// Waiting for the questionnaire means the launcher object exists and has loaded its
			// first scene before its fields are changed below.
			play.Until(() => StandIn.CurrentScene == "InsightQuestionaire");
			string[] levels = Object.FindObjectOfType<Insight_Launcher.Insight_Launcher>().levels;
			int at = System.Array.IndexOf(levels, scene);
			// If the scene is the last of levels, at + 1 equals the length and next falls to the
			// report screen; the WordRecognition test checks this case.
			next = at + 1 < levels.Length ? levels[at + 1] : "InsightFeedbackReport_Screen";
			// The launcher's position in levels is set to the chosen scene's index, skipping the
			// steps before it.
			Insight_Launcher.Insight_Launcher.currentAssessment = at;
			Insight_Launcher.Insight_Launcher.allowLoad = true;
			// Returns as soon as the assessment's scene is current; its instructions may not be
			// drawn yet.
			return play.Until(() => StandIn.CurrentScene == scene);
		}

		/// <summary>Loads an assessment for the demo user through the launcher, shows its instructions and presses the blinking START.</summary>
		static Play Started(string scene)
		{
			Play play = Launched(scene);
			// The check after this wait requires the first instructions screen to be the single
			// page shown.
			play.Until(() => play.Shows("#2015"));
			Assert.True(play.Shows("#2021: 1 of 1"), play.Screen);
			play.Do("click #2015");
			return play;
		}

		/// <summary>Presses the blinking START of the next instructions screen.</summary>
		static void Next(Play play)
		{
			// A longer timeout than the default, since the next instructions appear only after a
			// whole stage has run.
			play.Until(() => play.Shows("#2015"), 60);
			play.Do("click #2015");
		}

		/// <summary>Waits for the assessment to hand over: the upload done, the launcher loading the next scene.</summary>
		static void HandsOver(Play play)
		{
			// Relies on next as set by the Launched call of the current test.
			play.Until(() => StandIn.CurrentScene == next, 60);
		}

		[Fact]
		public void LauncherTakesTheUserThroughTheQuestionnaireAndLoadsTheNextAssessment()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "Insight_Launcher"))
			{
				// The launcher starts at the questionnaire; each Continue below moves it on one
				// page: age, gender, occupation, hobby.
				play.Until(() => play.Shows(" Continue "));
				Assert.Equal("InsightQuestionaire", StandIn.CurrentScene);
				play.Do("click Continue", "frames 1", "type 42", "click Continue", "frames 1", "click Male", "click Continue", "frames 1",
					"click Accountant", "click Continue", "frames 1", "type chess", "click Continue", "frames 1");
				// Waiting for the launcher to finish transmitting makes sure the BetaQuestions
				// upload is stored before the dump is read.
				play.Until(() => play.Shows(" Begin tests ") && !Insight_Launcher.Insight_Launcher.isTransmitting);
				JsonElement answers = Stored("demo", "BetaQuestions");
				Assert.Equal("42", answers.GetProperty("age").GetString());
				Assert.Equal("male", answers.GetProperty("gender").GetString());
				Assert.Equal("Accountant", answers.GetProperty("occupation").GetString());
				Assert.Equal("chess", answers.GetProperty("primaryHobby").GetString());
				play.Do("click Begin tests");
				// Either the scene loads or the log names it in quotes, the form a refused load
				// takes, as Asked in CoreTests also accepts.
				play.Until(() => StandIn.CurrentScene == "CourseSelector" || StandIn.LogLines.Any(l => l.Contains("'CourseSelector'")));
				// After Begin tests the launcher has moved exactly one step on in its levels.
				Assert.Equal(1, Insight_Launcher.Insight_Launcher.currentAssessment);
			}
		}
			[Fact]
		public void React2CountsAnEarlyPressAndStoresThreeTimedStages()
		{
			using (Play play = Started("Insight_React2"))
			{
				// A tap right after START lands before the stage's signal, so the first stage
				// records an early press.
				play.Do("frames 2", "tap 512 384");
				// The loop runs four stages while only three stored entries are asserted below;
				// the click after the first three moves on from each stage's result.
				for (int stage = 0; stage < 4; stage++)
				{
					play.Do("wait 7.5", "tap 512 384", "frames 1");
					if (stage < 3) play.Do("click #3102", "frames 1");
					if (stage == 0) play.Do("frames 2", "tap 512 384");
				}
				HandsOver(play);
				JsonElement log = Stored("demo", "React2").GetProperty("insightData");
				Assert.Equal(3, log.GetArrayLength());
				Assert.Equal(1, log[0].GetProperty("clickedEarly").GetInt32());
				// The second stored stage's time must fall within a broad window around the 7.5
				// second wait.
				Assert.InRange(log[1].GetProperty("time").GetDouble(), 0.4, 3.6);
			}
		}

		[Fact]
		public void React1TimesTheStopAfterTheCornerTapsAndStoresAnEarlyStop()
		{
			using (Play play = Started("Insight_React1"))
			{
				// As in React2, the first stage gets a tap straight after START to be stored as an
				// early stop.
				play.Do("frames 2", "tap 512 461");
				for (int stage = 0; stage < 4; stage++)
				{
					// Clicks the filled circle shape each frame until the stop button shows, so
					// the corner taps are done by whatever number of circles the stage draws.
					play.Until(() => { if (!play.Shows("#3003")) play.Do("click shape_circle_filled"); return play.Shows("#3003"); });
					// Ten frames pass between the button showing and its click, and the last
					// stage's time is asserted against that short delay.
					play.Do("frames 10", "click #3003", "frames 1");
					if (stage < 3) play.Do("click #3002", "frames 1");
					if (stage == 0) play.Do("frames 2", "tap 512 461");
				}
				HandsOver(play);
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
				// Each frame with exactly four word buttons is a face waiting for an answer; the
				// second word is picked for the first face and the first word for every later one,
				// so the first word is taken to be the right one.
				play.Until(() =>
				{
					var words = StandInGUI.Drawn.Where(c => c.Kind == "Button" && c.Text.Length > 0).ToList();
					if (words.Count == 4) { play.Do("click " + words[faces == 0 ? 1 : 0].Text, "frames 1"); faces++; }
					return ServerStandIn.Dump("demo").Contains("Emotion2");
				}, 120);
				HandsOver(play);
				JsonElement log = Stored("demo", "Emotion2").GetProperty("insightData");
				// One stored entry per face answered, so faces counts the clicks made.
				Assert.Equal(faces, log.GetArrayLength());
				Assert.False(log[0].GetProperty("correct").GetBoolean());
				Assert.All(log.EnumerateArray().Skip(1), e => Assert.True(e.GetProperty("correct").GetBoolean()));
			}
		}
	
		[Fact]
		public void AudioSweeperStoresThreeStagesOfAnsweredSweepPairsWithAWrongPairCountedWrong()
		{
			using (Play play = Started("Insight_AudioSweeper"))
			{
				System.Predicate<string> isPattern = l => l.StartsWith("Sweep pattern: ");
				// seen marks where in the log to look for the next sweep pattern; patterns logged
				// before the start are skipped.
				int seen = StandIn.LogLines.FindLastIndex(isPattern), answered = 0;
				play.Until(() =>
				{
					// Pressing START again moves seen past the patterns logged so far, so none
					// from before this point is answered.
					if (play.Shows("#2015")) { play.Do("click #2015"); seen = StandIn.LogLines.FindLastIndex(isPattern); }
					int at = StandIn.LogLines.FindIndex(seen, isPattern);
					// Patterns logged while the instructions' demo is up are left unanswered.
					if (at >= 0 && !play.Shows("#2021: 1 of 1"))
					{
						// The pattern is the last two characters of its log line, one per sweep of
						// the pair.
						string pattern = StandIn.LogLines[at].Substring(StandIn.LogLines[at].Length - 2);
						seen = at + 1;
						play.Do("wait 1");
						foreach (char sweep in pattern) // 0: down (the left arrow), 1: up; the first pair answered the wrong way round
							play.Do((sweep == '0') == (answered > 0) ? "tap 128 384" : "tap 896 384");
						answered++;
					}
					return ServerStandIn.Dump("demo").Contains("AuditoryProcessing");
				}, 400);
				HandsOver(play);
				JsonElement stages = Stored("demo", "AuditoryProcessing").GetProperty("stageData");
				Assert.Equal(3, stages.GetArrayLength());
				Assert.Equal(1, stages[0].GetProperty("incorrectAnswers").GetInt32());
				Assert.False(stages[0].GetProperty("clickInfo")[0].GetProperty("correct").GetBoolean());
				// Twenty answered pairs per stage; only the first pair of the first stage is
				// wrong, so the last stage has none.
				Assert.All(stages.EnumerateArray(), s => Assert.Equal(20, s.GetProperty("numberOfTestsCompleted").GetInt32()));
				Assert.Equal(0, stages[2].GetProperty("incorrectAnswers").GetInt32());
			}
		}

		[Fact]
		public void BalanceCheckStoresTheMeanTiltOfEachOfItsFiveStands()
		{
			// Launched, not Started: the first instructions are passed by Next inside the loop.
			using (Play play = Launched("Insight_BalanceCheck"))
			{
				for (int stage = 0; stage < 5; stage++)
				{
					// The tilt is set before the stand starts. For stage 3 the command is "tilt
					// 0.3 -0.5 -0.8", and 0.3 is expected back as Y and -0.5 as X.
					play.Do("tilt 0." + stage + " -0.5 -0.8");
					Next(play);
					play.Until(() => play.Shows("#3511"), 40).Do("click #3511");
				}
				// One more press of the same button after the fifth stand ends the assessment.
				play.Do("frames 1", "click #3511");
				HandsOver(play);
				JsonElement log = Stored("demo", "BalanceCheck").GetProperty("insightData");
				Assert.Equal(5, log.GetArrayLength());
				for (int stage = 0; stage < 5; stage++)
				{
					Assert.Equal(-0.5, log[stage].GetProperty("X").GetDouble(), 3);
					Assert.Equal(0.1 * stage, log[stage].GetProperty("Y").GetDouble(), 3);
					// testNumber counts the stands from 1.
					Assert.Equal(stage + 1, log[stage].GetProperty("testNumber").GetInt32());
				}
			}
		}

		[Fact]
		public void SpinScoresAnEasyFirstRoundThenAnUnpleasantSecond()
		{
			using (Play play = Started("Insight_BalanceCheckSpin"))
			{
				play.Until(() => play.Shows("#3704")).Do("click #3704");
				Next(play);
				play.Until(() => play.Shows("#3706")).Do("click #3706");
				HandsOver(play);
				// The score is stored as a string.
				Assert.Equal("4", Stored("demo", "AbilityProfile2").GetProperty("score").GetString());
			}
		}

		[Fact]
		public void BalanceCheckStaticStoresEachSkippedStandWithTheAdjustedTime()
		{
			using (Play play = Started("Insight_BalanceCheckStatic"))
			{
				string shown = null;
				for (int trial = 0; trial < 4; trial++)
				{
					// The first trial's instructions were already passed by Started.
					if (trial > 0) Next(play);
					play.Until(() => play.Shows("#6102")).Do("wait 2", "click #6102", "frames 1");
					if (trial == 0)
					{
						// Only the first trial adjusts the time, with two presses of +, and the
						// label it then shows is read for the check below.
						play.Do("click +", "frames 4", "click +", "frames 1");
						shown = StandInGUI.Drawn.Single(c => c.Text.EndsWith(" Seconds")).Text;
					}
					play.Do("click #6101");
				}
				HandsOver(play);
				JsonElement log = Stored("demo", "BalanceCheckStatic").GetProperty("insightData");
				Assert.Equal(4, log.GetArrayLength());
				// The stored time has no leading zero; "2.2".PadLeft(4, '0') gives "02.2", which
				// matches the shown label "02.2 Seconds".
				Assert.Equal(shown, log[0].GetProperty("time").GetString().PadLeft(4, '0') + " Seconds");
				Assert.Equal("2.2", log[0].GetProperty("time").GetString());
			}
		}

		[Fact]
		public void ClickTheDotStoresEachTrialsTapsWithOneTapAwayFromItsDotCountedWrong()
		{
			using (Play play = Started("Insight_ClickTheDots"))
			{
				var dots = new System.Collections.Generic.List<Vector2>();
				bool missed = false;
				play.Until(() =>
				{
					var dot = StandInGUI.Drawn.FirstOrDefault(c => c.Kind == "DrawTexture" && c.Text == "shape_circle_filled");
					// A button with empty text is drawn while the dots are to be tapped; while it
					// is absent the dots are still being shown.
					bool finding = StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Text == "");
					if (play.Shows("#2705")) play.Do("wait 1", "click #2705"); // the trial's results, looked at: on to the next
					else if (finding && dots.Count > 0)
					{
						// The dots in the order they were shown; one tap goes to the screen corner farthest from them all.
						var corners = new[] { new Vector2(5, 5), new Vector2(1019, 5), new Vector2(5, 763), new Vector2(1019, 763) };
						// The corner whose nearest dot is farthest away: each corner is ordered by
						// its distance to its closest dot, and the largest is taken.
						Vector2 corner = corners.OrderBy(k => dots.Min(d => Vector2.Distance(k, d))).Last();
						// The dot nearest that corner is the one whose tap is moved to the corner,
						// so the wrong tap is the one farthest from every dot.
						Vector2 near = dots.OrderBy(d => Vector2.Distance(corner, d)).First();
						foreach (Vector2 d in dots)
						{
							// missed stays set after the first trial, so only one tap in the whole
							// run goes astray.
							Vector2 at = !missed && d == near ? corner : d;
							play.Do("tap " + (int)at.x + " " + (int)at.y, "frames 1"); // a finger lifted before the next goes down
						}
						missed = true;
						dots.Clear();
					}
					else if (play.Shows("#2021: 1 of 1")) dots.Clear(); // the instructions' demo
					else if (!finding && dot != null && (dots.Count == 0 || dots.Last() != dot.Rect.center)) dots.Add(dot.Rect.center);
					return ServerStandIn.Dump("demo").Contains("ClickTheDot");
				}, 300);
				HandsOver(play);
				JsonElement trials = Stored("demo", "ClickTheDot").GetProperty("resultsData");
				// Nine trials stored, and one tap stored for each target shown.
				Assert.Equal(9, trials.GetArrayLength());
				var clicks = trials.EnumerateArray().SelectMany(t => t.GetProperty("clickInfo").EnumerateArray()).ToList();
				Assert.Equal(trials.EnumerateArray().Sum(t => t.GetProperty("numberOfTargets").GetInt32()), clicks.Count);
				Assert.Single(clicks, c => !c.GetProperty("correct").GetBoolean());
			}
		}

		[Fact]
		public void DividedAttentionStoresThreeRulesAnsweredWithOneWrongAnswer()
		{
			using (Play play = Started("Insight_DividedAttention"))
			{
				System.Collections.Generic.List<StandInGUI.Control> pair = null;
				int answered = 0;
				play.Until(() =>
				{
					if (play.Shows("#2015")) play.Do("click #2015");
					var symbols = StandInGUI.Drawn.Where(c => c.Kind == "DrawTexture" && c.Text.StartsWith("shape_")).ToList();
					// The instructions' demo draws a pair too, and it is dropped so it is not
					// answered.
					if (play.Shows("#2021: 1 of 1")) pair = null;
					else if (symbols.Count == 2) pair = symbols;
					else if (pair != null && StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Text == ""))
					{
						// The pair's sameness is worked out from what was drawn: equal colours and
						// equal texture names.
						bool colour = pair[0].Color == pair[1].Color, shape = pair[0].Text == pair[1].Text;
						string rule = StandInGUI.Drawn.First(c => c.Text.StartsWith("<b>Do the")).Text;
						// The expected answer follows the rule line: for DIFFER, same colour with
						// a different shape; for SHAPES, same shape; otherwise, same colour.
						bool yes = rule.Contains("DIFFER") ? colour && !shape : rule.Contains("SHAPES") ? shape : colour;
						// The first answer is inverted: with yes true and answered at 0, the cross
						// is tapped. Every later answer taps the tick exactly when yes is true.
						Rect button = StandInGUI.Drawn.First(c => c.Kind == "DrawTexture" && c.Text == (yes == (answered > 0) ? "tick" : "cross")).Rect;
						play.Do("tap " + (int)button.center.x + " " + (int)button.center.y);
						answered++;
						pair = null;
					}
					return ServerStandIn.Dump("demo").Contains("DividedAttention");
				}, 200);
				HandsOver(play);
				JsonElement levels = Stored("demo", "DividedAttention").GetProperty("levelData");
				Assert.Equal(3, levels.GetArrayLength());
				Assert.Equal(new[] { 1, 0, 0 }, levels.EnumerateArray().Select(l => l.GetProperty("incorrectAnswers").GetInt32()));
				// Every answer except the first is counted correct across the three rules.
				Assert.Equal(answered - 1, levels.EnumerateArray().Sum(l => l.GetProperty("correctAnswers").GetInt32()));
			}
		}

		[Fact]
		public void PatternTestStoresTwentyPicksOfTheSymbolSeenWithOneWrongPick()
		{
			using (Play play = Started("Insight_PatternTest"))
			{
				// The set of symbols seen is never cleared, so a symbol shown in an earlier trial
				// also counts as seen.
				var seen = new System.Collections.Generic.HashSet<string>();
				int picked = 0;
				play.Until(() =>
				{
					if (play.Shows("#2015")) play.Do("click #2015");
					var symbols = StandInGUI.Drawn.Where(c => c.Kind == "DrawTexture" && c.Text.StartsWith("Symbol")).ToList();
					// Before the question is asked, every symbol drawn goes into the set.
					if (!play.Shows("Which image did you see?")) symbols.ForEach(c => seen.Add(c.Text));
					else if (symbols.Count == 2)
					{
						var pick = symbols.First(c => seen.Contains(c.Text) == (picked > 0)).Rect.center; // the first pick the unseen one
						play.Do("tap " + (int)pick.x + " " + (int)pick.y, "frames 1");
						picked++;
					}
					return ServerStandIn.Dump("demo").Contains("PatternTest");
				}, 300);
				HandsOver(play);
				JsonElement result = Stored("demo", "PatternTest");
				Assert.Equal(20, result.GetProperty("clickData").GetArrayLength());
				Assert.Equal(1, result.GetProperty("incorrectAnswers").GetInt32());
				// The first pick's correct field is stored as the number 0, not as a boolean.
				Assert.Equal(0, result.GetProperty("clickData")[0].GetProperty("correct").GetInt32());
			}
		}

		[Fact]
		public void TimingTestStoresThirteenShotsWithTheEarlyFirstTapCountedAMiss()
		{
			using (Play play = Started("Insight_GolfTiming"))
			{
				// The ball is found once and its transform is read every frame after.
				Transform ball = GameObject.Find("BallBillboard").transform;
				for (int shot = 0; shot < 13; shot++)
				{
					// The ball waits at the tee on the left; a tap on the screen shoots it (the fog comes in before shot 4).
					play.Until(() => Camera.main.WorldToScreenPoint(ball.position).x < 102, 30);
					float tee = ball.position.x;
					// Taps once per frame until the ball has left its recorded tee position.
					play.Until(() => { play.Do("tap 512 384", "frames 1"); return ball.position.x > tee; }, 10);
					if (shot > 0) // watched until it stops at the hole; the first is tapped far too early
						play.Until(() => { Vector3 was = ball.position; play.Do("frames 1"); return ball.position == was; }, 10);
					play.Do("tap 512 384");
				}
				HandsOver(play);
				JsonElement shots = Stored("demo", "TimingTest").GetProperty("clickInfo");
				Assert.Equal(13, shots.GetArrayLength());
				// The first shot's remaining time is well below zero because it was tapped right
				// away, while later shots are tapped within 0.1 seconds of stopping.
				Assert.True(double.Parse(shots[0].GetProperty("timeRemaining").GetString()) <= -0.3);
				Assert.All(shots.EnumerateArray().Skip(1), s => Assert.InRange(double.Parse(s.GetProperty("timeRemaining").GetString()), 0, 0.1));
				// Three of the thirteen shots are stored as practice.
				Assert.Equal(3, shots.EnumerateArray().Count(s => s.GetProperty("practiceShot").GetBoolean()));
			}
		}

		[Fact]
		public void JuggleFactor1StoresTheFlashesCountedWithAWrongCountInTheSecondStage()
		{
			using (Play play = Started("Insight_JuggleFactor"))
			{
				for (int stage = 0; stage < 2; stage++)
				{
					// The first stage's instructions were passed by Started.
					if (stage == 1) Next(play);
					int flashes = 0;
					bool wasRed = false;
					// The red flashes are counted as they show, until the keypad asks for their number.
					play.Until(() =>
					{
						// A flash is counted on the frame its red renderer turns on: red now and
						// not on the frame before, so a flash shown over many frames counts once.
						bool red = Object.FindObjectsOfType<Insight_JuggleFactor.CheckClick>().Any(t =>
							t.GetComponent<Renderer>().enabled && t.GetComponent<Renderer>().sharedMaterial?.name == "red");
						if (red && !wasRed) flashes++;
						wasRed = red;
						// The keypad is known to be showing when a button reading 10 is drawn.
						return StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Text == "10");
					}, 60);
					// The second stage answers one too many, or one too few when the count is 15,
					// so the stored difference is 1 either way.
					play.Do("click " + (stage == 0 ? flashes : flashes == 15 ? 14 : flashes + 1));
				}
				HandsOver(play);
				JsonElement stages = Stored("demo", "JuggleFactor1").GetProperty("levelData");
				Assert.Equal(2, stages.GetArrayLength());
				Assert.Equal(stages[0].GetProperty("correctAnswer").GetInt32(), stages[0].GetProperty("usersAnswer").GetInt32());
				Assert.Equal(1, stages[1].GetProperty("scoreDifference").GetInt32());
			}
		}

		/// <summary>
		/// A texture's index plus one gives its slot character: the first texture is the filler
		/// '1', and the others are the symbols '2' to '4'.
		/// </summary>
		static readonly string[] Tiles = { "tileable_square", "shape_hexagon", "shape_square", "shape_star" };

		/// <summary>The eight stacks of three as drawn, the bottom slot first ('0' empty, '1' filler, '2'-'4' the symbols): the
		/// playing stacks in the lower half of the screen, the ones to match in the upper.</summary>
		static string Stacks(bool playing)
		{
			// Eight stacks of three slots each, all starting empty.
			char[] slots = new string('0', 24).ToCharArray();
			foreach (var c in StandInGUI.Drawn.Where(c => c.Kind == "DrawTexture" && c.Rect.width == 128 && Tiles.Contains(c.Text) && (c.Rect.y >= 384) == playing))
				slots[(int)c.Rect.x / 128 * 3 + 2 - (int)(c.Rect.y % 384) / 128] = (char)('1' + System.Array.IndexOf(Tiles, c.Text));
			return new string(slots);
		}

		/// <summary>The fewest moves (from stack, to stack) that turn the stacks into the goal: a symbol on top moves onto
		/// the lowest empty slot of another stack.</summary>
		static System.Collections.Generic.List<(int, int)> Solve(string from, string goal)
		{
			// Breadth-first search over the 24-character states; seen holds each state once, so no
			// state is queued twice.
			var seen = new System.Collections.Generic.HashSet<string> { from };
			var queue = new System.Collections.Generic.Queue<(string, System.Collections.Generic.List<(int, int)>)>();
			queue.Enqueue((from, new System.Collections.Generic.List<(int, int)>()));
			while (queue.Count > 0)
			{
				var (state, moves) = queue.Dequeue();
				// States are taken in order of move count, so the first goal reached uses the
				// fewest moves.
				if (state == goal) return moves;
				for (int a = 0; a < 8; a++)
				{
					// The highest non-empty slot of stack a; if that is the filler, the stack is
					// skipped, so a symbol under a filler never moves.
					int top = state.Substring(a * 3, 3).LastIndexOfAny(new[] { '1', '2', '3', '4' });
					if (top < 0 || state[a * 3 + top] == '1') continue;
					for (int b = 0; b < 8; b++)
					{
						// A stack cannot take its own symbol; free is its lowest empty slot.
						int free = b == a ? -1 : state.Substring(b * 3, 3).IndexOf('0');
						if (free < 0) continue;
						char[] next = state.ToCharArray();
						next[b * 3 + free] = next[a * 3 + top];
						next[a * 3 + top] = '0';
						if (seen.Add(new string(next))) queue.Enqueue((new string(next), new System.Collections.Generic.List<(int, int)>(moves) { (a, b) }));
					}
				}
			}
			// null when no sequence of moves reaches the goal.
			return null;
		}

		[Fact]
		public void StackMatchStoresThreeStagesMatchedAndTheLastRunOutOfTime()
		{
			using (Play play = Started("Insight_StackMatch2"))
			{
				int solved = 0;
				play.Until(() =>
				{
					// The three-stage limit below means the fourth stage is left alone and runs
					// out of time.
					if (play.Shows("#2015")) play.Do("click #2015");
					else if (solved < 3 && StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Rect.width == 1024))
					{
						foreach (var (a, b) in Solve(Stacks(true), Stacks(false)))
							play.Do("tap " + (a * 128 + 64) + " 576", "tap " + (b * 128 + 64) + " 576", "frames 1");
						solved++;
					}
					play.Do("frames 1");
					return ServerStandIn.Dump("demo").Contains("StackMatch");
				}, 300);
				HandsOver(play);
				JsonElement stages = Stored("demo", "StackMatch").GetProperty("stageResults");
				Assert.Equal(new[] { 2, 3, 4, 5 }, stages.EnumerateArray().Select(r => r.GetProperty("swapsGoal").GetInt32()));
				Assert.Equal(new[] { true, true, true, false }, stages.EnumerateArray().Select(r => r.GetProperty("didComplete").GetBoolean()));
				Assert.All(stages.EnumerateArray().Take(3), r => Assert.InRange(r.GetProperty("swapsTaken").GetInt32(), 1, r.GetProperty("swapsGoal").GetInt32()));
				// The fourth stage's time reaches its limit because it was never solved.
				Assert.True(double.Parse(stages[3].GetProperty("timeToComplete").GetString()) >= 29.9);
			}
		}

		[Fact]
		public void WordRecognitionStoresTheHeardWordsPickedWithTheSimilarOneFirstAndTheReportFollows()
		{
			using (Play play = Started("Insight_WordRecognition"))
			{
				// Each usable line of the word list has three tab-separated fields; others are
				// dropped.
				string[][] rows = ((TextAsset)Resources.Load("Insight_Assets/Text/WordRecognition")).text.Split('\n')
					.Select(l => l.Trim().Split('\t')).Where(r => r.Length == 3).ToArray();
				var picked = new System.Collections.Generic.HashSet<string>();
				play.Until(() =>
				{
					// The first word heard is answered with its similar word, every other with the word itself.
					bool answering = StandInGUI.Drawn.Any(c => c.Kind == "Button" && c.Text == "" && c.Rect.width == 1024) && !play.Shows("#2021: 1 of 1");
					// The first pick looks for a word in the second field and every later pick for
					// one in the first; picked stops a word from being chosen twice.
					var word = StandInGUI.Drawn.FirstOrDefault(c => c.Kind == "Label" && !picked.Contains(c.Text)
						&& rows.Any(r => r[picked.Count == 0 ? 1 : 0] == c.Text));
					if (play.Shows("#2015")) play.Do("click #2015");
					else if (answering && play.Shows("Finish")) play.Do("click Finish");
					else if (answering && word != null) { picked.Add(word.Text); play.Do("tap " + (int)word.Rect.center.x + " " + (int)word.Rect.center.y); }
					play.Do("frames 2");
					return ServerStandIn.Dump("demo").Contains("WordRecognition");
				}, 400);
				Assert.Equal("InsightFeedbackReport_Screen", next); // the last test: the launcher leads to the report
				HandsOver(play);
				JsonElement result = Stored("demo", "WordRecognition");
				Assert.Equal(9, result.GetProperty("stage1Correct").GetInt32());
				Assert.Equal(1, result.GetProperty("stage1Similar").GetInt32());
				Assert.Equal(10, result.GetProperty("stage2Correct").GetInt32());
				Assert.Equal(10, result.GetProperty("stage3Correct").GetInt32());
				// The overall count is the three stage counts added: 9 + 10 + 10.
				Assert.Equal(29, result.GetProperty("overallCorrect").GetInt32());
			}
		}

		/// <summary>The server forces the Insight of forced, suggests that of suggested, and neither of demo's.</summary>
		[Theory]
		[InlineData("forced", "forced123", "Start Insight", "Insight_Launcher")]
		[InlineData("suggested", "suggest123", "Start Insight", "Insight_Launcher")]
		[InlineData("demo", "demo123", "OK", "InsightFeedbackReport_Screen")]
		public void MapInsightDayForcesOrSuggestsTheInsightElseOpensTheReport(string user, string password, string button, string next)
		{
			using (Play play = Play.LoggedIn(user, password, "MapInsightPopUp"))
			{
				play.Do("touch InsightDay", "frames 1", "click " + button);
				// The launcher may go straight on to its questionnaire, so reaching that scene
				// also passes.
				play.Until(() => StandIn.CurrentScene == next || StandIn.CurrentScene == "InsightQuestionaire");
			}
		}

		/// <summary>The main menu's Insight popup when the server forces the Insight (forced), and the trial popup of a trial
		/// run out before its second Insight (lapsed, past its first, its account 40 days old): each leads to the launcher.</summary>
		[Theory]
		[InlineData("forced", "forced123", "#117", "Start Insight")]
		[InlineData("lapsed", "trial000", "Trial Expired", "Continue")]
		public void MainMenuLeadsToTheLauncherWhenTheInsightIsForcedOrTheTrialIsOver(string user, string password, string title, string button)
		{
			using (Play play = Play.LoggedIn(user, password, "Login_Screen_New"))
			{
				// The menu is loaded once the session exists, and its popup is waited for and then
				// answered.
				play.Do("scene Main_Screen_Blank").Until(() => play.Shows(title) && play.Shows(button)).Do("click " + button);
				play.Until(() => StandIn.CurrentScene == "InsightQuestionaire");
			}
		}

		[Fact]
		public void AccelTestRollsTheBallWithTheTiltAndScoresTheRings()
		{
			// Runs a scene on its own, with no login.
			using (Play play = new Play("Accel_Test"))
			{
				play.Do("frames 2", "click Start", "frames 5");
				Assert.True(play.Shows("In inner ring"), play.Screen);
				play.Do("tilt 0.05 0 0", "wait 3");
				Assert.False(play.Shows("In outer ring"), play.Screen);
				// A small tilt along x is enough to roll the ball past x 3 within three seconds.
				Assert.True(GameObject.Find("Ball").transform.position.x > 3f);
				play.Do("wait 58");
				var box = StandInGUI.Drawn.Single(c => c.Text.StartsWith("Score = "));
				// The score follows the eight characters of "Score = ".
				int score = int.Parse(box.Text.Substring(8));
				Assert.InRange(score, 30, 30 * 60);
			}
		}

		[Fact]
		public void QuestionnaireStoresNoOccupationWhenNoneIsTicked()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "Insight_Launcher"))
			{
				play.Until(() => play.Shows(" Continue "));
				// The same answers as the launcher test, except that the occupation page is passed
				// with nothing ticked.
				play.Do("click Continue", "frames 1", "type 42", "click Continue", "frames 1", "click Male", "click Continue", "frames 1",
					"click Continue", "frames 1", "type chess", "click Continue", "frames 1");
				play.Until(() => play.Shows(" Begin tests ") && !Insight_Launcher.Insight_Launcher.isTransmitting);
				// The occupation is then stored as an empty string, not left out.
				Assert.Equal("", Stored("demo", "BetaQuestions").GetProperty("occupation").GetString());
			}
		}
	}
}
