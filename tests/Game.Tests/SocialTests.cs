using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class SocialTests
	{
		/// <summary>Taps the middle of the first control drawn with the text (buttons with no text of their own sit under a label).</summary>
		static void TapOn(Play play, string text)
		{
			Rect r = StandInGUI.Drawn.First(c => c.Text == text).Rect;
			play.Do("tap " + (int)r.center.x + " " + (int)r.center.y);
		}

		/// <summary>Types into the n-th text field of the screen (tapped first to take the focus).</summary>
		static void Fill(Play play, int n, string text)
		{
			Rect r = StandInGUI.Drawn.Where(c => c.Kind.StartsWith("Text") || c.Kind == "PasswordField").ElementAt(n).Rect;
			play.Do("tap " + (int)r.center.x + " " + (int)r.center.y, "type " + text);
		}

		/// <summary>What another user's app sends: a form with that user's guid and hash.</summary>
		static void As(Play play, string guid, string path, params string[] fields)
		{
			var form = new WWWForm();
			form.AddField("guid", guid);
			form.AddField("hash", MCP.Md5Sum(guid + MCP.secretKey));
			for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
			var www = new WWW(MCP.serverURL + path, form);
			play.Until(() => www.isDone);
			Assert.Null(www.error);
		}

		static string Dump(string user) { return ServerStandIn.Dump(user); }

		[Fact]
		public void AddFriendsSearchesAUserAndSendsAFriendRequest()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "ZingSocial_Screen"))
			{
				play.Do("frames 2", "click Add Friends", "frames 1");
				Fill(play, 0, "ment");
				play.Do("click Search");
				play.Until(() => play.Shows("mentor"));
				TapOn(play, "mentor");
				play.Do("frames 1", "click Send Request");
				play.Until(() => Dump("mentor").Contains("\"type\":\"3\""));
				Assert.Contains("\"from\":\"demo\"", Dump("mentor"));
			}
		}

		[Fact]
		public void MessagesAcceptsAFriendRequestAndChatsWithTheFriend()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "ZingSocial_Screen"))
			{
				As(play, "7d2f3a10-0004-4c1e-9a11-000000000004", "Friends/AddFriend.php", "friend", "mentor");
				play.Do("scene ZingSocial_Screen");
				play.Do("frames 2", "click Messages");
				play.Until(() => play.Shows("oldtrial"));
				Assert.Contains("oldtrial", Dump("mentor").Split("\"friends\"")[1].Split(']')[0]);
				play.Do("click oldtrial", "frames 5");
				Fill(play, 0, "Hello friend");
				play.Do("click Send Message");
				play.Until(() => Dump("oldtrial").Contains("Hello friend"));
			}
		}

		[Fact]
		public void ReferAFriendSendsTheReferralEmail()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "ZingSocial_Screen"))
			{
				play.Do("frames 2", "click Refer A Friend", "frames 1");
				Fill(play, 0, "Sam");
				Fill(play, 1, "sam@example.invalid");
				play.Do("click Send Message");
				play.Until(() => Dump("demo").Contains("sam@example.invalid"));
			}
		}

		[Fact]
		public void AmbassadorCentralIntroducesAClientByEmail()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "ZingSocial_Screen"))
			{
				play.Do("frames 2", "click Ambassador Central", "frames 2");
				Assert.Equal("AddClient_Screen", StandIn.CurrentScene);
				Fill(play, 0, "Sam");
				Fill(play, 1, "sam@example.invalid");
				play.Do("click #1107");
				play.Until(() => play.Shows("Message Sent"));
				Assert.Contains("sam@example.invalid", Dump("mentor"));
			}
		}

		[Fact]
		public void MyTeamListsTheClientsOfTheAmbassador()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyZingTeam_Screen"))
			{
				play.Do("frames 2", "click My Team", "frames 2");
				play.Until(() => play.Shows("oldtrial"));
				Assert.Equal("TeamSheet_Screen", StandIn.CurrentScene);
				Assert.True(play.Shows("demo"), play.Screen);
			}
		}

		[Fact]
		public void MyTrainingQuestionnaireIsScoredAndStored()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyTraining_Screen"))
			{
				play.Until(() => play.Shows("Training 1"));
				play.Do("click Training 1", "click Start Questionnaire", "click Answer A", "click Next Question", "click Answer B", "click Answer C", "click Submit");
				play.Until(() => Dump("mentor").Contains("Training_1"));
				Assert.True(play.Shows("PASSED!"), play.Screen);
				Assert.Contains("\"trainingPercentage\":\"100\"", Dump("mentor"));
			}
		}

		[Fact]
		public void MyProfileEditIsSaved()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MentorProfileViewer_Screen"))
			{
				play.Do("frames 5", "click Edit", "frames 1");
				Fill(play, 0, "0123 456");
				play.Do("click Stop Editing", "click Save");
				play.Until(() => Dump("mentor").Contains("0123 456"));
			}
		}

		[Fact]
		public void MyRevenueDrawsTheDownlineOfTheAmbassador()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MLM_Test"))
			{
				play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith("You are transforming") && c.Text != "You are transforming 0 lives"));
				play.Do("frames 2");
				Assert.NotNull(GameObject.Find("Tier 1 client 0"));
			}
		}

		[Fact]
		public void ForumPostIsPublished()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "AmbForum_Screen"))
			{
				play.Do("frames 5", "click #TextIndex.NEW_MESSAGE", "frames 1");
				Fill(play, 0, "Subject one");
				Fill(play, 1, "Body one");
				play.Do("click #TextIndex.SUBMIT_REPLY");
				play.Until(() => play.Shows("Subject one"));
			}
		}

		[Fact]
		public void TeamResourcesOpenTheLibraries()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "TeamResources_Screen"))
			{
				play.Do("frames 2", "click video", "frames 2");
				Assert.Equal("VideoLibrary_Screen", StandIn.CurrentScene);
				play.Do("click Close", "frames 2", "click document", "frames 2");
				Assert.Equal("DocumentLibrary_Screen", StandIn.CurrentScene);
				play.Do("click Close", "frames 2", "click presentation", "frames 2");
				Assert.Equal("PresentationLibrary_Screen", StandIn.CurrentScene);
			}
		}

		[Fact]
		public void AdminListsTheClients()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Admin_Screen"))
			{
				play.Until(() => play.Shows("oldtrial"));
				Assert.True(play.Shows("Olly Trial"), play.Screen);
			}
		}

		[Theory]
		[InlineData("MentorZone_Screen")]
		[InlineData("MentorTest_Screen")]
		[InlineData("Training_MTP")]
		[InlineData("ClientMessages_Screen")]
		[InlineData("Forum_Screen")]
		[InlineData("MLM_Simulation")]
		[InlineData("ClientProfile_Screen")]
		[InlineData("MentorTraining_Screen")]
		[InlineData("SalesResources_Screen")]
		public void ScreenRunsFromItsScene(string scene)
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", scene))
			{
				int from = StandIn.LogLines.Count;
				play.Do("frames 10");
				Assert.Equal(scene, StandIn.CurrentScene);
				Assert.DoesNotContain(StandIn.LogLines.Skip(from), l => l.Contains("[exception]"));
			}
		}
	}
}
