using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class BoosterTests
	{
		/// <summary>The booster host's help tab (its text and the skill areas the game measures), then its tutorial through "Play Tutorial".</summary>
		static void HelpAndTutorial(Play play, string scene, System.Func<bool> tutorialShown, params string[] skills)
		{
			Assert.True(play.Shows("Skill Areas Tested:") && play.Shows("Instructions:") && play.Shows("Play Tutorial"), play.Screen);
			Assert.True(StandInGUI.Drawn.Any(c => c.Text.StartsWith("Help text ")) && skills.All(play.Shows), play.Screen);
			play.Do("click Play Tutorial");
			play.Until(tutorialShown, 10f);
			play.Do("scene " + scene, "frames 2");
		}

		/// <summary>The day's booster, opened as the app leads: the day's session's Zing Booster screen, then Play Now.</summary>
		static Play DaysBooster(string user, string password, string scene)
		{
			var play = Play.LoggedIn(user, password, "ZingBoosterAvailable_Screen");
			play.Do("frames 2", "click Play Now").Until(() => StandIn.CurrentScene == scene);
			play.Do("frames 2");
			return play;
		}

		/// <summary>After the game: the end screen shows the score and the skill areas measured, the server holds it under the database title and the
		/// brain-skill record (its JSON returned) under the game's title, Close leaves.</summary>
		static string ScoreSent(Play play, string user, string dbTitle, string title)
		{
			play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith("Final Score: ")), 120f);
			string score = ((int)Mathf.Round(Camera.main.GetComponent<GameTutorial_Screen>().score)).ToString();
			Assert.True(play.Shows("Final Score: " + score) && play.Shows("Skill Area(s) Measured:"), play.Screen);
			play.Until(() => ServerStandIn.Dump(user).Contains("\"data\""), 10f);
			LitJson.JsonData held = LitJson.JsonMapper.ToObject(ServerStandIn.Dump(user));
			Assert.Contains(held["scores"].Cast<LitJson.JsonData>(), s => s["game"].ToString() == dbTitle && s["score"].ToString() == score);
			LitJson.JsonData skill = held["user"]["brainSkillScores"].Cast<LitJson.JsonData>().Single(b => b["game"].ToString() == title);
			Assert.Equal(score, skill["score"].ToString());
			play.Do("click Close");
			play.Until(() => StandIn.CurrentScene == "Main_Screen_Blank", 10f);
			return skill["data"].ToString();
		}

		static bool UiButtonReady(string name) { var b = GameObject.Find(name); return b != null && b.GetComponent<Button>().interactable; }

		[Fact]
		public void CheekyTotemsScoresTheThreeBackRuleAndPostsItsScore()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CheekyTotemsDrop"))
			{
				HelpAndTutorial(play, "CheekyTotemsDrop", () => play.Shows("Cheeky Totems uses touch to play.\n\n<color=#F20063> Tap here </color> to start the tutorial"), "Working Memory");
				play.Do("click Play");
				var game = Camera.main.GetComponent<CheekyTotemsDrop>();
				play.Until(() => UiButtonReady("YesButton"), 10f);
				Text score = GameObject.Find("GameScore").GetComponent<Text>();
				// Two right answers (+100, +130 for a streak of two), then a wrong one (-75).
				foreach (bool right in new[] { true, true, false })
				{
					play.Until(() => UiButtonReady("YesButton"), 10f);
					var t = game.totemList;
					bool match = t[t.Count - 1].border == t[t.Count - 4].border;
					play.Do("click " + (match == right ? "YesButton" : "NoButton"), "frames 1");
				}
				Assert.Equal("Score: 155", score.text);
				string dump = ScoreSent(play, "demo", "Cheeky Totems", "Cheeky Totems");
				Assert.Contains("66.66667%", dump);
			}
		}
			/// <summary>The tube for a colour, tapped where the camera shows it.</summary>
		static void TapTube(Play play, StroopFiring game, string colour)
		{
			GameObject tube = game.activePaintTubes.First(t => t.colour.ToUpper() == colour).tube;
			Vector3 p = Camera.main.WorldToScreenPoint(tube.transform.position);
			play.Do("tap " + (int)p.x + " " + (int)(UnityEngine.Screen.height - p.y), "frames 1");
		}

		static string LowestWord()
		{
			WordInstance low = Object.FindObjectsOfType<WordInstance>().Where(w => w.isActive).OrderBy(w => w.transform.position.y).FirstOrDefault();
			return low == null ? null : low.GetComponent<TextMesh>().text;
		}

		[Fact]
		public void StroopFiringScoresTheTubeNamingTheWordAndPostsItsScore()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "Stroop Firing"))
			{
				HelpAndTutorial(play, "Stroop Firing", () => Camera.main.GetComponent<StroopFiring>().gameMode == StroopFiring.GameMode.tutorial, "Visual Processing");
				play.Do("click Play");
				var game = Camera.main.GetComponent<StroopFiring>();
				play.Until(() => LowestWord() != null, 10f);
				TapTube(play, game, LowestWord());
				Assert.True(play.Shows("Score: 100"), play.Screen);
				play.Until(() => LowestWord() != null, 10f);
				TapTube(play, game, new[] { "RED", "BLUE" }.First(c => c != LowestWord()));
				Assert.True(play.Shows("Score: 25"), play.Screen);
				string dump = ScoreSent(play, "demo", "Paint Splat", "Stroop Firing");
				Assert.True((int)LitJson.JsonMapper.ToObject(dump)["totalAnswers"] >= 2, dump);
			}
		}

		/// <summary>The number a game's "SCORE: N" label shows.</summary>
		static int ScoreLabel() { return int.Parse(StandInGUI.Drawn.Last(c => c.Text.StartsWith("SCORE: ")).Text.Substring(7)); }

		/// <summary>Taps an object where the given camera shows it.</summary>
		static void TapAt(Play play, Camera cam, Vector3 world)
		{
			Vector3 p = cam.WorldToScreenPoint(world);
			play.Do("tap " + (int)p.x + " " + (int)(UnityEngine.Screen.height - p.y));
		}

		/// <summary>Two balls that a tap on one cannot both hit (the two may fly in one lane).</summary>
		static bool Apart(Component a, Component b) { return Vector3.Distance(a.transform.position, b.transform.position) > 1.2f; }

		[Fact]
		public void CorrectCatchScoresWhiteCatchesInCombosAndARedCatchCostsAThousand()
		{
			using (var play = DaysBooster("streak", "streak123", "CorrectCatch")) // day 58
			{
				HelpAndTutorial(play, "CorrectCatch", () => play.Shows("Correct Catch uses touch to play. <color=#F20063>Tap here</color> to start the tutorial."), "Reaction Speed");
				play.Do("click Play", "wait 4.1"); // the count down
				Camera demoCam = GameObject.Find("DemoCamera").GetComponent<Camera>();
				var white = GameObject.Find("WhiteBall").GetComponent<Games.CorrectCatch.Ball>();
				var red = GameObject.Find("RedBall").GetComponent<Games.CorrectCatch.Ball>();
				// Six white catches in a row: 100, 100, then x2 (200, 200, 200), then x3 (300); less 10 for the white that the
				// preview let pass (a missed white costs 10 as soon as the score allows it).
				for (int i = 0; i < 6; i++)
				{
					play.Until(() => white.isLive && !white.hasBeenClicked && Apart(white, red), 10f);
					TapAt(play, demoCam, white.transform.position);
					play.Do("frames 1"); // the finger lifted
				}
				Assert.Equal(1090, ScoreLabel());
				play.Until(() => red.isLive && !red.hasBeenClicked && Apart(white, red), 10f);
				TapAt(play, demoCam, red.transform.position);
				Assert.Equal(90, ScoreLabel());
				string dump = ScoreSent(play, "streak", "Correct Catch", "Correct Catch");
				Assert.Contains("redBallsCaught", dump);
			}
		}

		[Fact]
		public void CorrectCatchRoundAfterARedCatchInTheTutorialStartsItsCombosAfresh()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CorrectCatch"))
			{
				Camera demoCam = GameObject.Find("DemoCamera").GetComponent<Camera>();
				var white = GameObject.Find("WhiteBall").GetComponent<Games.CorrectCatch.Ball>();
				var red = GameObject.Find("RedBall").GetComponent<Games.CorrectCatch.Ball>();
				play.Do("click Play Tutorial");
				TapCoach(play, "Correct Catch uses touch");
				System.Action<Games.CorrectCatch.Ball> catchBall = ball =>
				{
					play.Until(() => ball.isLive && !ball.hasBeenClicked && Apart(white, red), 10f);
					TapAt(play, demoCam, ball.transform.position);
					play.Do("frames 1");
				};
				// Three whites, then in the red stage a red and three whites; then the round: three whites are 100, 100, 200.
				foreach (bool w in new[] { true, true, true, false, true, true, true }) catchBall(w ? white : red);
				play.Until(() => play.Shows("Practice"), 10f).Do("click Play", "wait 4.1");
				for (int i = 0; i < 3; i++) catchBall(white);
				Assert.Equal(400, ScoreLabel());
			}
		}

		[Fact]
		public void CorrectCatchWithNoCatchPostsItsScore()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CorrectCatch"))
			{
				play.Do("click Play");
				Assert.Contains("\"clickTimesList\":[]", ScoreSent(play, "demo", "Correct Catch", "Correct Catch"));
			}
		}

		[Fact]
		public void WetNeighbourScoresFiguresHitAndAGrandmaHitCostsAThousand()
		{
			using (var play = DaysBooster("demo", "demo123", "Wet Neighbour")) // day 10
			{
				HelpAndTutorial(play, "Wet Neighbour", () => play.Shows("Water Fight uses touch to play, \n\n Tap Here to see the tutorial."), "Reaction Speed", "Visual Processing");
				play.Do("click Play");
				play.Until(() => play.Shows("SCORE: 0"), 10f);
				int hits = 0, before = -1, after = -1;
				// Every man and woman is squirted; one grandma is too, once the score passes 1000.
				while (!StandInGUI.Drawn.Any(c => c.Text.StartsWith("Final Score: ")))
				{
					TargetController live = Object.FindObjectsOfType<TargetController>().FirstOrDefault(t => t.gameObject.activeInHierarchy && !t.clicked
						&& t.gameState == TargetController.GameState.hitTarget && (t.targetState != TargetController.TargetState.grandma || (before < 0 && ScoreLabel() >= 1000)));
					if (live == null) { play.Do("frames 1"); continue; }
					bool grandma = live.targetState == TargetController.TargetState.grandma;
					int score = ScoreLabel();
					TapAt(play, Camera.main, live.transform.position);
					if (grandma) { before = score; after = ScoreLabel(); }
					else if (++hits == 1) Assert.Equal(100, ScoreLabel());
				}
				Assert.True(before >= 1000, "a grandma hit");
				Assert.Equal(before - 1000, after);
				string dump = ScoreSent(play, "demo", "Water Fight", "Wet Neighbour");
				Assert.Contains("numNeg", dump);
			}
		}

		/// <summary>Dance Fever's rising arrows (images of an arrow sprite), the highest first.</summary>
		static Image[] Arrows()
		{
			return Object.FindObjectsOfType<Image>().Where(i => i.sprite != null && i.sprite.name.StartsWith("danceFever_arrow_"))
				.OrderByDescending(i => i.transform.localPosition.y).ToArray();
		}

		static readonly System.Collections.Generic.Dictionary<string, string> swipes = new System.Collections.Generic.Dictionary<string, string>
			{ ["left"] = "swipe 512 400 312 400", ["right"] = "swipe 512 400 712 400", ["up"] = "swipe 512 400 512 200", ["down"] = "swipe 512 400 512 600" };

		[Fact]
		public void DanceFeverScoresASwipeOnTheTemplateAndASwipeTheWrongWayMisses()
		{
			using (var play = DaysBooster("newtrial", "trial456", "DanceFever")) // day 2
			{
				HelpAndTutorial(play, "DanceFever", () => play.Shows("Dance Fever uses touch to play.\n\n<color=#F20063> Tap here </color> to start the tutorial"), "Mental Processing");
				play.Do("click Play", "frames 1");
				Text score = Object.FindObjectsOfType<Text>().First(t => t.text == "Score: 0");
				// The swipe is judged two frames on (down, then moved), when the arrow has risen two steps (0.01 of the height a
				// frame) into the middle of the "Excellent" band (0.3075 to 0.3275 of the height): 100 x 0.33 x speed 3, raised to 1.
				float h = UnityEngine.Screen.height;
				play.Until(() => Arrows().Length > 0 && Arrows()[0].transform.localPosition.y >= h * 0.2925f, 10f);
				string direction = Arrows()[0].sprite.name.Substring("danceFever_arrow_".Length);
				play.Do(swipes[direction]);
				Assert.Equal("Score: 100", score.text);
				play.Until(() => Arrows().Length > 0 && Arrows()[0].transform.localPosition.y >= h * 0.2925f, 10f);
				direction = Arrows()[0].sprite.name.Substring("danceFever_arrow_".Length);
				play.Do(swipes[swipes.Keys.First(d => d != direction)]);
				Assert.Equal("Score: 100", score.text);
				Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Miss");
				string dump = ScoreSent(play, "newtrial", "Dance Fever", "Dance Fever");
				Assert.Contains("avgResponceTime", dump);
			}
		}

		[Fact]
		public void TheMapAvatarWalksFromYesterdaysMachineToTodays()
		{
			// newtrial: day 2, tutorial step "0" (the avatar walks only then); today's machine is BoosterDay2.
			using (var play = Play.LoggedIn("newtrial", "trial456", "Main_Screen"))
			{
				var avatar = Object.FindObjectOfType<PlayerController>();
				float machine = GameObject.Find("BoosterDay2").transform.position.x;
				play.Do("frames 5");
				Assert.True(avatar.transform.position.x < machine - 5 && !avatar.atZingDay, "walking: x " + avatar.transform.position.x);
				play.Until(() => avatar.atZingDay, 10f);
				Assert.InRange(avatar.transform.position.x, machine, machine + 0.03f); // a frame's step at most
				Assert.False(Main_Screen.journeyVisible);
			}
		}

		[Fact]
		public void ShapeSeekerPlaysItsLevelAndFourOfFiveRightEarnTwoStars()
		{
			using (var play = new Play("ShapeSeeker"))
			{
				var game = Camera.main.GetComponent<Games.ShapeSeeker.GameManager>();
				for (int trial = 0; trial < 5; trial++)
				{
					play.Until(() => game.currentState == Games.ShapeSeeker.GameManager.GameState.playing && play.Shows("UP"), 5f);
					bool up = game.generatedElements.First(e => e.shape == Games.ShapeSeeker.GameManager.CircleShape.blueCircle).facingDirection == Games.ShapeSeeker.GameManager.Direction.up;
					play.Do("click " + ((up == (trial > 0)) ? "UP" : "DOWN"), "frames 1"); // the first answer wrong
					Assert.True(play.Shows(trial > 0 ? "correct" : "incorrect"), play.Screen);
				}
				play.Until(() => play.Shows("2 stars"), 5f);
				Assert.True(play.Shows("Correct: 4/5"), play.Screen);
				Assert.Equal(2, game.totalStars);
			}
		}

		[Fact]
		public void TreasureHunterDigsDownOnTheTargetMinerUntilItsMinuteRunsOutAndSendsNothing()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "Treasure Hunter"))
			{
				Assert.True(play.Shows("Instructions:"), play.Screen); // the booster host's help; the game has no tutorial
				play.Do("click Play", "frames 2");
				// Four target miners dig four levels down; then a miner beside the target costs a level.
				foreach (int depth in new[] { 1, 2, 3, 4, 3 })
				{
					play.Until(() => Object.FindObjectsOfType<MinerController>().Any(m => m.targetActive), 5f);
					Transform target = Object.FindObjectsOfType<MinerController>().First(m => m.targetActive).transform;
					Transform miner = depth == 3 && Camera.main.transform.position.y == -40f ? Object.FindObjectsOfType<MinerController>()
						.Where(m => !m.targetActive && Mathf.Abs(m.transform.position.y - target.position.y) < 1f).First().transform : target;
					Vector3 at = Camera.main.WorldToScreenPoint(miner.position);
					play.Do(System.FormattableString.Invariant($"tap {at.x} {UnityEngine.Screen.height - at.y}"));
					play.Until(() => Camera.main.transform.position.y == -10f * depth, 5f);
					if (depth == 4) Assert.True(play.Shows("350m"), play.Screen); // past depth 3 the gauge's labels scroll
				}
				play.Until(() => play.Shows("TIME: -0"), 70f);
				Assert.DoesNotContain("Treasure Hunter", ServerStandIn.Dump("demo"));
			}
		}

		[Fact]
		public void TravelTalkChangesLaneUntilACarReachesThePlayerAndSendsNothing()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "TravelTalk"))
			{
				Assert.True(play.Shows("Instructions:"), play.Screen); // the booster host's help; the game has no tutorial
				play.Do("click Play", "frames 2"); // the booster host's Play, then the game's own menu
				play.Do("click Play", "frames 2");
				Assert.False(play.Shows("Play"), play.Screen);
				play.Do("key RightArrow");
				play.Until(() => Camera.main.transform.position.x == 4f, 5f);
				play.Until(() => play.Shows("Play"), 120f); // a car in the player's lane ends the round: back to the menu
				Assert.DoesNotContain("Travel Talk", ServerStandIn.Dump("demo"));
			}
		}

		/// <summary>Taps the coach's bubble that shows the given text.</summary>
		static void TapCoach(Play play, string start)
		{
			play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith(start)), 10f);
			Rect r = StandInGUI.Drawn.First(c => c.Text.StartsWith(start)).Rect;
			play.Do("tap " + (int)r.center.x + " " + (int)r.center.y, "frames 1");
		}

		[Fact]
		public void CheekyTotemsPracticeStaysOnItsRefresherPromptPastAMinute()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CheekyTotemsDrop"))
			{
				play.Do("click Play Tutorial");
				var game = Camera.main.GetComponent<CheekyTotemsDrop>();
				TapCoach(play, "Cheeky Totems uses touch");
				TapCoach(play, "First, look at the bottom totem.");
				play.Until(() => UiButtonReady("YesButton"), 10f).Do("click YesButton", "frames 1");
				TapCoach(play, "The totems are about to shift again.");
				play.Until(() => UiButtonReady("NoButton"), 10f).Do("click NoButton", "frames 1");
				TapCoach(play, "Now you try!");
				// Four wrong answers in the practice bring up the refresher prompt.
				while (game.internalState == CheekyTotemsDrop.InternalState.Tutorial6)
				{
					play.Until(() => UiButtonReady("YesButton"), 10f);
					var t = game.totemList;
					play.Do("click " + (t[t.Count - 1].border == t[t.Count - 4].border ? "NoButton" : "YesButton"), "frames 1");
				}
				Assert.Equal(CheekyTotemsDrop.InternalState.TutorialPost6, game.internalState);
				play.Do("wait 65");
				Assert.Equal(CheekyTotemsDrop.InternalState.TutorialPost6, game.internalState);
				Assert.DoesNotContain(StandInGUI.Drawn, c => c.Text.StartsWith("Final Score: "));
			}
		}

		[Fact]
		public void CheekyTotemsUnansweredStoresANoughtAccuracy()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CheekyTotemsDrop"))
			{
				play.Do("click Play");
				Assert.Contains("\"accuracy\":\"0%\"", ScoreSent(play, "demo", "Cheeky Totems", "Cheeky Totems"));
			}
		}

		[Fact]
		public void DanceFeverStoresItsMissesInSeconds()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "DanceFever"))
			{
				play.Do("click Play", "frames 1");
				// Every arrow let pass is a miss of the screen's height: 10 / speed seconds, the speed 1.5 at the least.
				LitJson.JsonData missed = LitJson.JsonMapper.ToObject(ScoreSent(play, "demo", "Dance Fever", "Dance Fever"))["timeMissed"];
				Assert.True(missed.Count > 0);
				foreach (LitJson.JsonData t in missed) Assert.InRange(float.Parse(t.ToString()), 0f, 10f / 1.5f);
			}
		}
	}
}
