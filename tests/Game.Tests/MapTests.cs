using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class MapTests
	{
		static bool Logged(string text) { return StandIn.LogLines.Any(l => l.Contains(text)); }

		static string Stored(string user, string field)
		{
			return JsonDocument.Parse(ServerStandIn.Dump(user)).RootElement.GetProperty("user").GetProperty(field).GetString();
		}

		/// <summary>The map after its intro scroll, with the given map days of the user marked done and not collected.</summary>
		static Play Map(string user, string password, params int[] doneDays)
		{
			Play play = Play.LoggedIn(user, password, "Main_Screen_Blank");
			foreach (int day in doneDays)
				MCP.userInfo.memberProfile.mapAchievements.mapDays.Add(new MCP.MapDay { dayIndex = (day + 1).ToString(), completed = "1", collected = "0" });
			return play.Do("scene MyZing_Screen", "wait 2.5");
		}

		/// <summary>Moves the map's slider so that the day is in the middle of the map.</summary>
		static void ScrollTo(Play play, int day)
		{
			play.Do("tap " + (30 + 958f * day / (MCP.ReadJSONMap().Count - 1)).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 745", "frames 1");
		}

		[Fact]
		public void MapBuildsADayNodePerMapPointAndOpensTheInsightWhenDue()
		{
			using (Play play = Map("demo", "demo123"))
			{
				Assert.Equal(MCP.ReadJSONMap().Count, GameObject.Find("MapHolder").transform.childCount - GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "midLine" && t.parent.name == "MapHolder"));
				Assert.Equal(10, GameObject.Find("CurrentDay").GetComponentInChildren<MapNode>().dayIndex);
				Assert.True(play.Shows("Dana Example"), play.Screen);
				play.Do("click #349");
				Assert.True(Logged("to 'Insight_Launcher'"), play.Screen);
			}
		}

		[Fact]
		public void DayPopupLeadsToTheDaysActivityWhenNoInsightIsDue()
		{
			using (Play play = Map("trialshop", "trial789")) // day 10, past its first Insight
			{
				Assert.False(play.Shows("#349"), play.Screen);
				play.Do("click #301", "wait 3");
				Assert.True(Logged("to 'NewTodaysActivityScreen'") && play.Shows("D001") && !play.Shows("Course Error"), play.Screen);
			}
		}

		[Fact]
		public void CollectingARewardAddsZingBitsAndSendsTheProfile()
		{
			using (Play play = Map("demo", "demo123", 4))
			{
				ScrollTo(play, 4);
				play.Do("touch Day 4 SubNode");
				play.Do("click #306");
				play.Until(() => !MCP.isTransmitting);
				Assert.True(Stored("demo", "zingBits") == "350", play.Screen);
				Assert.Contains("\"collected\":\"1\"", ServerStandIn.Profile("demo")["mapAchievementsJSON"]);
			}
		}

		[Fact]
		public void AChestIsRefusedWhenTheUserCannotPay()
		{
			using (Play play = Map("mentor", "mentor123", 27))
			{
				MCP.userInfo.zingBits = "400";
				ScrollTo(play, 27);
				play.Do("touch Day 27 SubNode");
				play.Do("click #339");
				play.Until(() => !MCP.isTransmitting);
				Assert.True(Logged("Attempt to deduct 500 ZingBits from ZB balance 400 failed."), play.Screen);
				Assert.Equal("1000", Stored("mentor", "zingBits"));
			}
		}

		[Fact]
		public void CourseSelectorSendsTheChosenCoursesAndTheScore()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "CourseSelector"))
			{
				play.Until(() => play.Shows("Submit") || play.Shows("3"));
				play.Do("click 3", "click Submit", "frames 1", "click Golf", "click Sales", "click OK");
				play.Until(() => Logged("StartSendData(AbilityProfile): Success") && Insight_Launcher.Insight_Launcher.allowLoad);
				Assert.Equal("Golf,Sales", MCP.userInfo.courseName);
				Assert.Contains("\"courseName\":\"Golf,Sales\"", ServerStandIn.Dump("demo"));
				Assert.True(ServerStandIn.Dump("demo").Contains("\"testName\":\"AbilityProfile\""), play.Screen);
			}
		}

		[Fact]
		public void OlderMapBuildsTheDaysAndShowsTheDayPopup()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "ZingMapV2"))
			{
				play.Do("wait 2.5");
				Assert.Equal(10, GameObject.Find("CurrentDay").GetComponentInChildren<MapNode>().dayIndex);
				Assert.True(play.Shows("Dana Example"), play.Screen);
			}
		}

		/// <summary>The report of the mentor's two stored insights: the history lists them, the newer opens on its journey
		/// (a line a component), then its results, then the personal-best dials of its stored scores; its printable page is the member's.</summary>
		[Fact]
		public void ReportShowsTheStoredInsightsInItsTabs()
		{
			using (Play play = Report("InsightFeedbackReport_Screen", "tap 300 236"))
			{
				Assert.Equal(13, GameObject.Find("Line Parent").transform.childCount);
				Assert.True(play.Shows("Compliance"), play.Screen);
				play.Do("click Insight Results", "wait 1");
				Assert.True(play.Shows("Working Memory"), play.Screen);
				play.Do("click Personal Bests", "wait 4");
				Assert.True(play.Shows("280ms") && play.Shows("65%"), play.Screen);
				play.Do("click Printer Friendly");
				Assert.Contains("[OpenURL] " + MCP.serverURL + "Cortex/InsightFeedback/InsightFeedback2015.php?id=" + MCP.userInfo.guid, StandIn.LogLines);
			}
		}

		[Fact]
		public void PotentialRatingIsSentAsFeedbackOnFeedback()
		{
			using (Play play = Report("InsightFeedbackReport_Screen", "tap 300 236", "frames 1", "click My Potential"))
			{
				play.Until(() => !MCP.isTransmitting && play.Shows("This feedback describes me"));
				play.Do("click Agree", "click Submit");
				play.Until(() => !MCP.isTransmitting);
				JsonElement sent = JsonDocument.Parse(ServerStandIn.Dump("mentor")).RootElement.GetProperty("user").GetProperty("feedbackOnFeedback")[0];
				Assert.Equal("2", sent.GetProperty("insightNumber").GetString());
				Assert.Contains("\"feedbackChoice\":1", sent.GetProperty("feedbackJSON").GetString());
				Assert.False(play.Shows("Submit"), play.Screen);
			}
		}

		[Fact]
		public void HistoryScreenLeadsToTheOlderReportAndItsGraph()
		{
			using (Play play = Report("InsightHistory_Screen", "click #703"))
			{
				play.Until(() => play.Shows("2nd Insight")).Do("tap 200 236", "wait 12");
				Assert.True(play.Shows("Insight Report #2"), play.Screen);
				// The bar graph: a row a component, highest score of the 2nd insight first.
				var rows = StandInGUI.Drawn.Where(c => c.Kind == "Label" && c.Text.StartsWith("Component ")).ToList();
				Assert.Equal(13, rows.Count);
				Assert.Equal("Component 5", rows[0].Text);
			}
		}

		/// <summary>The course tool saves a new course under a typed name (a throw-away file, deleted after), lists and loads
		/// it, takes a value typed for an area and saves the file again.</summary>
		[Fact]
		public void CourseCreatorLoadsEditsAndSavesACourseFile()
		{
			string file = null;
			try
			{
				using (Play play = new Play("CourseCreator").Do("frames 1"))
				{
					file = Path.Combine(Application.dataPath, "maptest_v0.1.scc.txt");
					if (play.Shows("Create a new course"))
						play.Do("click Create a new course");
					play.Do("tap 200 55", "type maptest", "click Save");
					Assert.True(File.Exists(file), play.Screen);
					play.Do("scene CourseCreator", "click maptest_v0.1.scc.txt", "frames 1", "click Component 1", "tap 700 260", "type 7", "click Save", "frames 1", "click Save");
					Assert.Contains("\"Emotional_Intelligence\":7", File.ReadAllText(file));
				}
			}
			finally { if (file != null) File.Delete(file); }
		}

		/// <summary>In the map editor File > Open loads the map file (its nodes are the ones it saves) and closes; a day dragged moves with the
		/// pointer and the lines are redrawn; File > Save writes the days where they stand (a throw-away file, deleted
		/// after); File > New clears the map.</summary>
		[Fact]
		public void MapEditorDragsADaySavesTheMapAndStartsANewOne()
		{
			string file = null;
			try
			{
				using (Play play = new Play("ZingMapEditor"))
				{
					file = Path.Combine(Application.dataPath, "Resources", "Map", "maptest.json");
					play.Do("frames 2", "click File", "click Open", "frames 1", "click CourseMap.json", "frames 1");
					Assert.Equal(MCP.ReadJSONMap().Count, LevelEditor.LevelEditor.map.Count);
					Assert.False(Logged("[exception]"), play.Screen);
					GameObject day = GameObject.FindGameObjectsWithTag("Node").First(n => n.GetComponentInChildren<MapNode>().dayIndex == 1);
					GameObject.Find("MapCamera").transform.position = day.transform.position - new Vector3(0, 0, 10);
					play.Do("drag 512 384 562 384 612 384");
					Assert.True(day.transform.position.x > 360 && Logged("Recalc called"), play.Screen);
					play.Do("click File", "click Save", "frames 1", "tap 512 350", "type maptest", "click Save");
					JsonElement saved = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
					Assert.Equal(MCP.ReadJSONMap().Count, saved.GetArrayLength());
					Assert.Equal(day.transform.localPosition.x, saved[1].GetProperty("x").GetSingle());
					play.Do("click File", "click New", "frames 1", "click OK", "frames 1");
					Assert.Empty(GameObject.FindGameObjectsWithTag("Node"));
					Assert.Empty(LevelEditor.LevelEditor.map);
				}
			}
			finally { if (file != null) File.Delete(file); }
		}

		/// <summary>The course map after the map editor in one run: a day touched opens its popup as on a fresh start.</summary>
		[Fact]
		public void MapAfterTheMapEditorTakesTouchesAsAMap()
		{
			using (Play play = Play.LoggedIn("demo", "demo123", "ZingMapEditor"))
			{
				MCP.userInfo.memberProfile.mapAchievements.mapDays.Add(new MCP.MapDay { dayIndex = "5", completed = "1", collected = "0" });
				play.Do("frames 2", "scene MyZing_Screen", "wait 2.5");
				ScrollTo(play, 4);
				play.Do("touch Day 4 SubNode");
				Assert.True(play.Shows("#306") && !Logged("[exception]"), play.Screen);
			}
		}

		/// <summary>A report scene of the mentor, who has two insights stored, once its history is read, then the commands.</summary>
		static Play Report(string scene, params string[] commands)
		{
			Play play = Play.LoggedIn("mentor", "mentor123", scene).Do("frames 1");
			return play.Until(() => !MCP.isTransmitting && (play.Shows("2nd Insight") || play.Shows("#703"))).Do(commands).Do("frames 2");
		}

		/// <summary>A user whose current day is the 30th stands on an insight day.</summary>
		[Fact]
		public void ACurrentDayThirtyDaysOnIsAnInsightDay()
		{
			using (Play play = Map("coach", "coach123"))
			{
				MapNode today = GameObject.Find("CurrentDay").GetComponentInChildren<MapNode>();
				Assert.Equal(30, today.dayIndex);
				Assert.Equal(MapNode.ZingMapNodeType.currentInsightDay, today.nodeType);
			}
		}

		/// <summary>In the map editor each drag redraws the lines between the days once, so none pile up.</summary>
		[Fact]
		public void MapEditorKeepsOneLineBetweenDaysAfterTwoDrags()
		{
			using (Play play = new Play("ZingMapEditor"))
			{
				play.Do("frames 2", "click File", "click Open", "frames 1", "click CourseMap.json", "frames 1");
				GameObject day = GameObject.FindGameObjectsWithTag("Node").First(n => n.GetComponentInChildren<MapNode>().dayIndex == 1);
				GameObject.Find("MapCamera").transform.position = day.transform.position - new Vector3(0, 0, 10);
				play.Do("drag 512 384 562 384", "frames 1", "drag 562 384 612 384", "frames 1");
				Assert.Equal(LevelEditor.LevelEditor.map.Count - 1, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "midLine" && t.parent != null && t.parent.tag == "Node"));
			}
		}
	}
}
