/*
 * Drives the store, games list, FAQ, reminders, the day's session and the boosters as logged-in
 * users. User parses ServerStandIn's dump with LitJson to read stored fields such as zingBits, and
 * MainMenu gives a play on the main menu with its first message closed. Buttons that overlap or
 * repeat are tapped at points computed from the rects StandInGUI.Drawn records.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class StoreTests
	{
		/// <summary>
		/// Parses the user's dump as JSON and returns its "user" object.
		/// </summary>
		static JsonData User(string name) { return JsonMapper.ToObject(ServerStandIn.Dump(name))["user"]; }

		/// <summary>mentor on the main menu, its coach message closed.</summary>
		static Play MainMenu()
		{
			var play = Play.LoggedIn("mentor", "mentor123", "Main_Screen");
			// Returns the same play, so the caller's using still disposes it.
			return play.Until(() => play.Shows("Continue")).Do("click Continue", "frames 2");
		}

		[Fact]
		public void BuyingAGameTakesThePriceAndRecordsThePurchase()
		{
			// The main menu's games button, then the games list's UNLOCK: the store opens on the game's confirmation.
			using (var play = MainMenu())
			{
				play.Do("click #130").Until(() => StandIn.CurrentScene == "MyGames_Screen_New");
				play.Do("frames 2", "click UNLOCK").Until(() => StandIn.CurrentScene == "ZingStore_Screen").Do("frames 2");
				Assert.True(play.Shows("#508 40 #509Sudoku'?"), play.Screen);
				play.Do("click OK");
				// 1000 bits less the price of 40 leaves 960.
				play.Until(() => (string)User("mentor")["zingBits"] == "960");
				Assert.Contains("Sudoku", ServerStandIn.Profile("mentor")["myInventoryJSON"]);
				play.Do("frames 1");
				Assert.False(play.Shows("Sudoku"), play.Screen);
			}
		}
	
		/// <summary>Taps a row's BUY just below the button of the row above, which overlaps it.</summary>
		static string TapBuy(int row)
		{
			// row counts from 1, in the order the BUY buttons were drawn.
			Rect r = StandInGUI.Drawn.Where(c => c.Text == "BUY").ElementAt(row - 1).Rect;
			// Tapping two pixels below the button's bottom edge lands on this row's BUY where the
			// row above does not cover it; a rect from y 100 to 140 gives a tap at y 142.
			return "tap " + (int)r.center.x + " " + (int)(r.yMax + 2);
		}

		[Fact]
		public void BuyingWithTooFewZingBitsIsRefused()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "ZingStore_Screen"))
			{
				play.Do("frames 2", "click #504", "frames 1");
				play.Do(TapBuy(4), "frames 1");
				Assert.True(play.Shows("#516") && play.Shows("#513 500 #514Honeycomb Hex'"), play.Screen);
				play.Do("click OK", "frames 2");
				// The refused purchase leaves mentor's 1000 bits unchanged.
				Assert.Equal("1000", (string)User("mentor")["zingBits"]);
			}
		}

		[Fact]
		public void ATrialUserIsRefused()
		{
			// trialshop: in its trial time, past its first Insight (group 1 open). The games list's UNLOCK (the store opens on
			// that game), then the store's BUY: the trial notice, never the confirmation.
			using (var play = Play.LoggedIn("trialshop", "trial789", "MyGames_Screen_New"))
			{
				play.Do("frames 2", "click UNLOCK").Until(() => StandIn.CurrentScene == "ZingStore_Screen").Do("frames 2");
				Assert.True(play.Shows("#517") && !StandInGUI.Drawn.Any(c => c.Text.StartsWith("#508")), play.Screen);
				play.Do("click OK", "frames 2", "click BUY", "frames 1");
				Assert.True(play.Shows("#517") && !StandInGUI.Drawn.Any(c => c.Text.StartsWith("#508")), play.Screen);
				play.Do("click OK", "frames 2");
				Assert.True(!play.Shows("#517") && play.Shows("Sudoku"), play.Screen);
				Assert.Equal("50", (string)User("trialshop")["zingBits"]);
				// With no inventory field, GetValueOrDefault gives null, and "" keeps
				// DoesNotContain from failing on that.
				Assert.DoesNotContain("Sudoku", ServerStandIn.Profile("trialshop").GetValueOrDefault("myInventoryJSON") ?? "");
			}
		}

		/// <summary>Taps the button drawn under a game's name on the games list.</summary>
		static string TapUnder(string game, string button)
		{
			Rect name = StandInGUI.Drawn.First(c => c.Text == game).Rect;
			// The button taken is the first one drawn whose horizontal span holds the centre x of
			// the game's name.
			Rect r = StandInGUI.Drawn.First(c => c.Text == button && c.Rect.xMin <= name.center.x && name.center.x <= c.Rect.xMax).Rect;
			return "tap " + (int)r.center.x + " " + (int)r.center.y;
		}

		[Fact]
		public void UnlockBuysPuzzleSliderAtItsCostThenTheListPlaysItAndRefusesWhatTheBitsLeftCannotPay()
		{
			// coach: past its first Insight (group 1 open), 100 bits, owns neither Puzzle Slider nor RalraNexJr (75 each).
			using (var play = Play.LoggedIn("coach", "coach123", "MyGames_Screen_New"))
			{
				play.Do("frames 2").Do(TapUnder("PUZZLE SLIDER", "UNLOCK")).Until(() => StandIn.CurrentScene == "ZingStore_Screen").Do("frames 2");
				Assert.True(play.Shows("#508 75 #509Puzzle Slider'?"), play.Screen);
				play.Do("click OK");
				// The 100 bits less the price of 75 leave 25.
				play.Until(() => (string)User("coach")["zingBits"] == "25");
				play.Do("tap 25 25").Until(() => StandIn.CurrentScene == "MyGames_Screen_New").Do("frames 2").Do(TapUnder("RALRANEXJR", "UNLOCK"), "frames 1");
				// The 25 bits left cannot pay RalraNexJr's 75, so the notice shows and the list
				// stays.
				Assert.True(play.Shows("You do not have enough ZingBits to purchase the item.") && StandIn.CurrentScene == "MyGames_Screen_New", play.Screen);
				play.Do("click OK", "frames 2").Do(TapUnder("PUZZLE SLIDER", "PLAY")).Until(() => StandIn.CurrentScene == "PuzzleSlider");
			}
		}

		[Fact]
		public void FaqTabsSwapTheirEntries()
		{
			using (var play = MainMenu())
			{
				play.Do("click #202").Until(() => StandIn.CurrentScene == "FAQ_Screen");
				play.Do("frames 2", "click Question 2", "frames 1");
				Assert.True(play.Shows("Answer 2"), play.Screen);
				play.Do("click About", "frames 2");
				Assert.True(play.Shows("Version") && !play.Shows("Question 1"), play.Screen);
			}
		}

		[Fact]
		public void GlossaryListsALetterAndFindsASearch()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "FAQ_Screen"))
			{
				play.Do("frames 2", "click #1403", "frames 1", "click B", "frames 1");
				Assert.True(play.Shows("Booster") && !play.Shows("Activity"), play.Screen);
				// The partial word "strea" must find Streak and drop the letter's entries.
				play.Do("type strea", "click #1504", "frames 1");
				Assert.True(play.Shows("Streak") && !play.Shows("Booster"), play.Screen);
			}
		}

		[Fact]
		public void ContactRefusesAnEmptyMessageAndSendsAWrittenOne()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "FAQ_Screen"))
			{
				play.Do("frames 2", "click Contact Us", "frames 1", "click #1107", "frames 2");
				Assert.False(play.Shows("Message Sent!"), play.Screen);
				// An empty message adds no submission.
				Assert.Equal(0, User("mentor")["submissions"].Count);
				play.Do("type Hello", "click #1107");
				play.Until(() => User("mentor")["submissions"].Count == 1);
				Assert.Equal("Hello", (string)User("mentor")["submissions"][0]["subject"]);
			}
		}
	
		[Fact]
		public void MyGamesLocksTiersAndLaunchesAGame()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyGames_Screen_New"))
			{
				play.Do("frames 2");
				Assert.True(play.Shows("GROUP 2") && play.Shows("GROUP 3 - COMPLETE INSIGHT #3 TO UNLOCK"), play.Screen);
				play.Do("click PLAY", "frames 1");
				// The game's start is checked by a log line ending with the scene it loads.
				Assert.Contains(StandIn.LogLines, l => l.EndsWith("to 'BrainBlocksScene'"));
			}
		}

		[Fact]
		public void HighScoresListsTheServersScores()
		{
			using (var play = MainMenu())
			{
				var mcp = GameObject.Find("MCP").GetComponent<MCP>();
				// Posts a score of 420 with a time of 12.5 straight through MCP, so the high
				// scores have a known entry.
				mcp.StartCoroutine(MCP.PostScores("mentor", 420, 12.5f, "Brain Blocks", 1, "Easy", "", MCP.getTimeStamp()));
				play.Until(() => !MCP.isTransmitting);
				// The main menu's games button, a game's PLAY, its menu's HIGHSCORES tab and View All.
				play.Do("click #130").Until(() => StandIn.CurrentScene == "MyGames_Screen_New").Do("frames 2", "click PLAY");
				play.Until(() => StandIn.CurrentScene == "BrainBlocksScene").Do("frames 2", "click HIGHSCORES");
				play.Until(() => play.Shows("View All")).Do("click View All").Until(() => StandIn.CurrentScene == "HighScores_Screen").Do("frames 2");
				Assert.True(play.Shows("Brain Blocks #1743") && play.Shows("420") && play.Shows("12.5"), play.Screen);
			}
		}

		[Fact]
		public void RemindersAreSavedAndScheduled()
		{
			using (var play = MainMenu())
			{
				// Counting first lets the check demand exactly one new notification.
				int before = ELANNotification.Scheduled.Count;
				play.Do("click REMINDERS").Until(() => StandIn.CurrentScene == "Reminders_Screen");
				play.Do("frames 2", "tap 85 266", "tap 365 192", "click Save Reminders");
				Assert.True(MCP.GetPlayerPrefBool("Reminder Notification"));
				Assert.Equal(System.DayOfWeek.Monday, MCP.GetPlayerPrefDateTime("Reminder Timer1")[1].Value.DayOfWeek);
				Assert.Equal(before + 1, ELANNotification.Scheduled.Count);
				Assert.Equal(System.DayOfWeek.Monday, ELANNotification.Scheduled.Last().fireDate.DayOfWeek);
			}
		}
	
		[Fact]
		public void TheDaysSessionShowsItsActivityAndTimesARepeat()
		{
			using (var play = MainMenu())
			{
				play.Do("click #128").Until(() => StandIn.CurrentScene == "NewTodaysActivityScreen").Do("frames 10");
				Assert.True(play.Shows("Activity 1 of 2") && play.Shows("Repeats: 0 of 3 complete"), play.Screen);
				// After 45 s the count is still 0 and START TIMER is shown again; clicking it and
				// waiting 20 s more completes the first repeat.
				play.Do("click START TIMER", "wait 45");
				Assert.True(play.Shows("Repeats: 0 of 3 complete") && play.Shows("START TIMER"), play.Screen);
				play.Do("click START TIMER", "wait 20");
				Assert.True(play.Shows("Repeats: 1 of 3 complete"), play.Screen);
			}
		}

		/// <summary>Steps through a repeat by the timer strip's next button (the stopwatch shows the strip).</summary>
		static void Activity(Play play, string rating)
		{
			// The tap at (1000, 470) shows the timer strip; six presses of its next button reach 3
			// of 3.
			play.Do("frames 40", "tap 1000 470", "frames 5");
			for (int i = 0; i < 6; i++) play.Do("click timer_next", "frames 2");
			Assert.True(play.Shows("Repeats: 3 of 3 complete"), play.Screen);
			play.Do("click RATE", "frames 3", "type " + rating);
			// "easy" ticks box 1 and any other rating box 3, the values stored as the ratings.
			play.Do(TapTick(rating == "easy" ? 1 : 3), "click Next Activity", "frames 2", "click OK", "frames 2");
		}

		static string TapTick(int box)
		{
			// box is a 0-based index among the drawn tickbox_bg controls.
			Rect r = StandInGUI.Drawn.Where(c => c.Text == "tickbox_bg").ElementAt(box).Rect;
			return "tap " + (int)r.center.x + " " + (int)r.center.y;
		}

		[Fact]
		public void TheDaysSessionEndsWithRatingsSentAndTheWeekShown()
		{
			// streak: course day 58, a session done yesterday.
			using (var play = Play.LoggedIn("streak", "streak123", "NewTodaysActivityScreen"))
			{
				Activity(play, "easy");
				Assert.True(play.Shows("Activity 2 of 2"), play.Screen);
				Activity(play, "hard");
				play.Until(() => !MCP.isTransmitting).Do("frames 2");
				Assert.True(play.Shows("Weekly Commitment") && play.Shows("Zing Booster"), play.Screen);
				Assert.True(StandInGUI.Drawn.Count(c => c.Text == "determination_brain_tick") == 2, play.Screen); // yesterday's session and today's
				// Entry 1 of the commitment list is today's, after yesterday's.
				JsonData day = User("streak")["commitment"][1];
				Assert.Equal(System.DateTime.Today.ToString("yyyy-MM-dd"), (string)day["date"]); // as a date column gives it
				// Ratings easy then hard give "1 3 easy hard".
				Assert.Equal("1 3 easy hard", (string)day["act1Rat"] + " " + (string)day["act2Rat"] + " " + (string)day["act1RatTxt"] + " " + (string)day["act2RatTxt"]);
				Assert.Equal("120", (string)User("streak")["zingBits"]);
				play.Do("click Zing Booster").Until(() => StandIn.CurrentScene == "ZingBoosterAvailable_Screen");
			}
		}

		[Fact]
		public void TheDaysBoosterLoadsItsGame()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "ZingBoosterAvailable_Screen"))
			{
				play.Do("frames 2");
				Assert.True(play.Shows("Booster: Water Fight") && play.Shows("Don't soak Grandma!"), play.Screen);
				play.Do("click Play Now").Until(() => StandIn.CurrentScene == "Wet Neighbour");
			}
		}

		[Fact]
		public void BoosterFeedbackShowsTheRecentAndBestScores()
		{
			using (var play = MainMenu())
			{
				var mcp = GameObject.Find("MCP").GetComponent<MCP>();
				foreach (int score in new[] { 700, 350 })
				{
					// The timestamp's day digit is score / 100, 7 for 700 and 3 for 350, so each
					// post has its own day and the best score shows with its day.
					mcp.StartCoroutine(MCP.PostScores("mentor", score, 60f, "Dance Fever", 1, "Easy", "", "2026-12-0" + score / 100 + " 10:00:00"));
					play.Until(() => !MCP.isTransmitting);
				}
				play.Do("scene InsightFeedbackReport_Screen", "frames 1");
				play.Until(() => !MCP.isTransmitting && play.Shows("2nd Insight")).Do("tap 300 236", "frames 2", "click Zing Boosters", "wait 2");
				// The button's label holds a line break between its two words.
				play.Do("click Mental\nProcessing", "frames 1");
				Assert.True(play.Shows("Dance Fever") && play.Shows("350") && play.Shows("700 - 7th Dec 2026"), play.Screen);
			}
		}

		[Fact]
		public void TheBoosterMachineOfTodayLoadsItsGame()
		{
			// mentor: day 60 (Water Fight), tutorial step "0", the only step at which PlayerController walks to the machine.
			using (var play = Play.LoggedIn("mentor", "mentor123", "Main_Screen"))
			{
				play.Do("frames 5", "touch BoosterDay60");
				play.Until(() => play.Shows("Water Fight!\n\nTime to boost....")).Do("click OK");
				play.Until(() => StandIn.CurrentScene == "Wet Neighbour");
			}
		}

		[Fact]
		public void APuzzleMenusHelpShowsTheGamesEntries()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyGames_Screen_New"))
			{
				play.Do("frames 2", "click PUZZLE SLIDER").Until(() => StandIn.CurrentScene == "PuzzleSlider");
				play.Do("frames 2", "click HELP", "frames 2");
				// Only the game's fourth entry must be shown.
				Assert.True(play.Shows("INSTRUCTIONS") && play.Shows("Main text 4") && play.Shows("Sub text 4") && !play.Shows("Main text 1"), play.Screen);
			}
		}

		[Fact]
		public void AJuniorOpensItsGameFromTheGamesListAndItsHighScoresListTheScoreJustPosted()
		{
			// jrplayer: a junior past its first Insight who owns RalraNexJr.
			using (var play = Play.LoggedIn("jrplayer", "junior456", "MyGames_Screen_New", junior: true))
			{
				play.Do("frames 2", "click RALRANEXJR").Until(() => StandIn.CurrentScene == "RalraNexJr");
				play.Do("frames 2", "click games_newgame", "frames 2", "click Level 1", "wait 2");
				var blocks = Object.FindObjectsOfType<Collider>().Select(c => c.GetComponent<Games.RalraNexJr.GameBlock>()).Where(b => b != null).ToList();
				// The four lines of the level, dragged with no break, score 100.
				foreach (int[] line in new[] { new[] { 4, 4, 3, 4, 2, 4, 2, 3 }, new[] { 1, 3, 1, 4, 0, 4, 0, 3, 0, 2, 1, 2, 1, 1, 0, 1, 0, 0 },
					new[] { 1, 0, 2, 0, 2, 1, 2, 2, 3, 2, 3, 3, 4, 3, 4, 2 }, new[] { 4, 1, 4, 0, 3, 0, 3, 1 } })
					StandIn.Drag(Enumerable.Range(0, line.Length / 2).Select(i => Camera.main.WorldToScreenPoint(blocks.First(b => b.grid_x == line[2 * i] && b.grid_y == line[2 * i + 1]).transform.position))
						.Select(p => new Vector2(p.x, UnityEngine.Screen.height - p.y)).ToArray());
				// Waits for the result text, then for the score upload, so the high scores read
				// it.
				play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith("Your score was"))).Until(() => !MCP.isTransmitting);
				play.Do("click Menu", "frames 2", "click games_highscores").Until(() => StandIn.CurrentScene == "HighScores_Screen").Do("frames 2");
				Assert.True(play.Shows("RalraNexJr #1743") && play.Shows("jrplayer") && play.Shows("100"), play.Screen);
			}
		}

		[Fact]
		public void AScheduledReminderHasATitle()
		{
			using (var play = MainMenu())
			{
				play.Do("click REMINDERS").Until(() => StandIn.CurrentScene == "Reminders_Screen");
				play.Do("frames 2", "tap 85 266", "tap 365 192", "click Save Reminders");
				Assert.False(string.IsNullOrEmpty(ELANNotification.Scheduled.Last().title));
			}
		}
	}
}
