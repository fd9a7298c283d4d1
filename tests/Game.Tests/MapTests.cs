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
			using (Play play = Map("demo", "demo123"))
			{
				MCP.userInfo.memberProfile.currentInsightNumber = "1";
				play.Do("frames 1");
				Assert.False(play.Shows("#349"), play.Screen);
				play.Do("click #301");
				Assert.True(Logged("to 'NewTodaysActivityScreen'"), play.Screen);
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
		public void CourseSelectorJrSendsTheScore()
		{
			using (Play play = Play.LoggedIn("junior", "junior123", "CourseSelectorJr", true))
			{
				play.Do("frames 2", "click 2", "click Submit");
				play.Until(() => Logged("StartSendData(CourseSelector): Success") && Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad);
				Assert.Contains("\"testName\":\"CourseSelector\"", ServerStandIn.Dump("junior"));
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

		[Fact]
		public void MapEditorOpensAMapFile()
		{
			using (Play play = new Play("ZingMapEditor"))
			{
				play.Do("frames 2", "click File", "click Open", "frames 1", "click CourseMap.json", "frames 1");
				Assert.True(Logged("filenameToLoad = Map/CourseMap.json"), play.Screen);
				Assert.Equal(MCP.ReadJSONMap().Count, LevelEditor.LevelEditor.map.Count);
			}
		}

		[Fact]
		public void ReportExplore()
		{
			using (Play play = Play.LoggedIn("mentor", "mentor123", "InsightFeedbackReport_Screen"))
			{
				play.Do("wait 3");
				System.IO.File.WriteAllText("/tmp/map3-screen.txt", play.Screen);
			}
		}
	}
}
