/*
 * Drives the app's social, ambassador, admin and library screens through scripted play sessions,
 * checking what each screen draws, which scene it reaches and what ServerStandIn.Dump reports as
 * stored for a user. Helpers find controls in StandInGUI.Drawn by text or kind and tap their
 * centres, log out and in again as another user, or post forms as another user's app would. Tests
 * chain them: requests sent through RequestMentor by two users are later accepted by mentor
 * through AcceptFirstRequest. Until polls after each send or scene change, so asserts read the
 * settled result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, so these tests share the app's
	/// static state (MCP, StandIn.LogLines, the server's data) without running at the same time.
	/// </summary>
	[Collection("app")]
	public class SocialTests
	{
		/// <summary>Taps the middle of the first control drawn with the text (buttons with no text of their own sit under a label).</summary>
		static void TapOn(Play play, string text)
		{
			// First throws when no drawn control has exactly this text, which fails the test
			// there; several controls with the text resolve to the earliest drawn.
			Rect r = StandInGUI.Drawn.First(c => c.Text == text).Rect;
			// The centre is cast to int, so a rect at x 100 with width 51 is tapped at 125, not
			// 125.5.
			play.Do("tap " + (int)r.center.x + " " + (int)r.center.y);
		}

		/// <summary>Types into the n-th text field of the screen (tapped first to take the focus).</summary>
		static void Fill(Play play, int n, string text)
		{
			// Only controls whose Kind starts with "Text" or is "PasswordField" count, in drawing
			// order, so n 1 is the second such field; ElementAt throws when fewer are drawn.
			Rect r = StandInGUI.Drawn.Where(c => c.Kind.StartsWith("Text") || c.Kind == "PasswordField").ElementAt(n).Rect;
			play.Do("tap " + (int)r.center.x + " " + (int)r.center.y, "type " + text);
		}

		/// <summary>What another user's app sends: a form with that user's guid and hash.</summary>
		static void As(Play play, string guid, string path, params string[] fields)
		{
			var form = new WWWForm();
			form.AddField("guid", guid);
			// The hash is Md5Sum of the guid followed by MCP.secretKey, computed here as the other
			// user's app would.
			form.AddField("hash", MCP.Md5Sum(guid + MCP.secretKey));
			// The fields come in name, value pairs: ("to", "mentor", "from", "oldtrial") adds
			// to=mentor and from=oldtrial; an odd count makes fields[i + 1] throw.
			for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
			var www = new WWW(MCP.serverURL + path, form);
			// The request runs on its own, so frames are played until it finishes; a transport
			// error then fails the test through the null check.
			play.Until(() => www.isDone);
			Assert.Null(www.error);
		}

		static string Dump(string user) { return ServerStandIn.Dump(user); }

		/// <summary>The side menu's LOGOUT; the next user logs in on the login screen (a fresh device: no PlayerPrefs).</summary>
		static void LogInAs(Play play, string user, string password)
		{
			play.Do("tap 990 30", "wait 1", "click LOGOUT");
			// Clearing the saved preferences keeps the previous user's stored details from
			// reaching the login screen.
			PlayerPrefs.DeleteAll();
			// LogIn runs only once the login scene is current and has drawn two frames.
			play.Until(() => StandIn.CurrentScene == "Login_Screen_New").Do("frames 2").LogIn(user, password);
		}

		/// <summary>The main menu past its popups (a new day's, the welcome), then its social button.</summary>
		static void Social(Play play)
		{
			// Waits for at least one popup, then dismisses them one at a time, Continue before OK,
			// until neither is shown.
			play.Until(() => play.Shows("Continue") || play.Shows("OK"));
			while (play.Shows("Continue") || play.Shows("OK"))
				play.Do(play.Shows("Continue") ? "click Continue" : "click OK", "wait 1");
			TapOn(play, "#129");
		}

		/// <summary>The social screen's Add Friends: finds mentor and sends the request.</summary>
		static void RequestMentor(Play play)
		{
			play.Do("frames 2", "click Add Friends", "frames 1");
			// "ment" is only part of the name; the search results must still list mentor.
			Fill(play, 0, "ment");
			play.Do("click Search");
			play.Until(() => play.Shows("mentor"));
			TapOn(play, "mentor");
			play.Do("frames 1", "click Send Request");
			// Dismiss closes the notice shown after the request is sent.
			play.Until(() => play.Shows("Dismiss")).Do("click Dismiss", "frames 1");
		}

		/// <summary>The rows of Messages' friend requests, each under the date of its request.</summary>
		static Rect[] Requests()
		{
			// One snapshot of the drawn controls, so indexes stay valid for the query below.
			var drawn = StandInGUI.Drawn.ToList();
			// A control counts as a request date when its text contains a slash and parses as a
			// date; Skip(i) keeps the date control itself, so the first Button at or after it is
			// taken, and First throws when none follows.
			return Enumerable.Range(0, drawn.Count).Where(i => drawn[i].Text.Contains('/') && System.DateTime.TryParse(drawn[i].Text, out _))
				.Select(i => drawn.Skip(i).First(b => b.Kind == "Button").Rect).ToArray();
		}

		/// <summary>Selects the first of the requests and presses Accept Friend.</summary>
		static void AcceptFirstRequest(Play play, int requests)
		{
			// Waits for the exact count, so rows still loading are not tapped.
			play.Until(() => Requests().Length == requests);
			// Requests is called twice and reads the drawn controls anew each time.
			play.Do("tap " + (int)Requests()[0].center.x + " " + (int)Requests()[0].center.y, "click Accept Friend");
		}

		[Fact]
		public void MessagesAcceptsOnlyTheFriendRequestWhoseAcceptIsPressedAndTheFriendsChat()
		{
			using (var play = Play.LoggedIn("newtrial", "trial456", "ZingSocial_Screen"))
			{
				// newtrial's request is sent first and streak's second; the accept below relies on
				// that order.
				RequestMentor(play);
				LogInAs(play, "streak", "streak123");
				Social(play);
				RequestMentor(play);
				LogInAs(play, "mentor", "mentor123");
				Social(play);
				play.Do("frames 2", "click Messages");
				AcceptFirstRequest(play, 2); // newtrial's, the first sent
				play.Until(() => play.Shows("newtrial") && Requests().Length == 1);
				Assert.False(play.Shows("streak"), play.Screen);
				// Splitting after "friends": and cutting at the first ']' leaves ["newtrial" only
				// when newtrial is the single friend stored.
				Assert.Equal("[\"newtrial\"", Dump("mentor").Split("\"friends\":")[1].Split(']')[0]);
				Assert.Contains("\"type\":\"3\",\"hasTripped\":\"0\"", Dump("streak")); // streak's request still waits
				// Lines logged before this point are ignored by the check below.
				int from = StandIn.LogLines.Count;
				play.Do("click newtrial", "frames 5"); // the new friend's chat draws its avatar
				Assert.DoesNotContain(StandIn.LogLines.Skip(from), l => l.Contains("[exception]"));
				LogInAs(play, "newtrial", "trial456");
				// Back as newtrial, the chat with mentor is opened; the message counts only once
				// mentor's stored data holds it.
				play.Do("scene ZingSocial_Screen", "frames 2", "click Messages", "frames 2", "click mentor", "frames 5");
				Fill(play, 0, "Hello friend");
				play.Do("click Send Message");
				play.Until(() => Dump("mentor").Contains("Hello friend"));
			}
		}

		[Fact]
		public void ReferAFriendSendsTheReferralEmail()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "ZingSocial_Screen"))
			{
				play.Do("frames 2", "click Refer A Friend", "frames 1");
				Fill(play, 0, "Sam");
				// The second text field is the address; the first takes the name.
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
				// Ambassador Central loads the AddClient_Screen scene directly.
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
			using (var play = Play.LoggedIn("mentor", "mentor123", "AddClient_Screen"))
			{
				play.Do("frames 2", "click My Team", "frames 2");
				play.Until(() => play.Shows("oldtrial"));
				Assert.Equal("TeamSheet_Screen", StandIn.CurrentScene);
				Assert.True(play.Shows("demo"), play.Screen);
			}
		}

		[Fact]
		public void MyTrainingQuestionnaireIsScoredStoredAndListedAfterARetake()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MyTraining_Screen"))
			{
				play.Until(() => play.Shows("Training 1"));
				// The first attempt answers only one question before Submit, so the stored result
				// fails; the second answers all three and must pass.
				play.Do("click Training 1", "click Start Questionnaire", "click Answer A", "click Next Question", "frames 1", "click Submit");
				play.Until(() => Dump("mentor").Contains("Training_1"));
				Assert.True(play.Shows("TRY AGAIN"), play.Screen);
				play.Do("scene MyTraining_Screen"); // opened again: the stored 33.3% is listed
				play.Until(() => play.Shows("Training 1"));
				play.Do("click Training 1", "click Start Questionnaire", "click Answer A", "click Next Question", "click Answer B", "click Answer C", "click Submit");
				Assert.True(play.Shows("PASSED!"), play.Screen);
				// The 100 percentage is stored after the passed screen shows, so the dump is
				// polled.
				play.Until(() => Dump("mentor").Contains("\"trainingPercentage\":\"100\""));
				play.Do("click Return To Training");
				play.Until(() => play.Shows("Training 1") && play.Shows("100%"));
			}
		}

		[Fact]
		public void MyProfileEditAndPhotoAreSaved()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MentorProfileViewer_Screen"))
			{
				play.Do("frames 5", "click Edit", "frames 1");
				Fill(play, 0, "0123 456");
				play.Do("click Take Photo", "frames 2", "click Snap", "click Stop Editing", "click Save");
				play.Until(() => Dump("mentor").Contains("0123 456") && Dump("mentor").Contains("\"picture\":\"iVBOR"));
			}
		}

		[Fact]
		public void MyRevenueCountsEachPersonOfTheDownlineOnce()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "MLM_Test"))
			{
				// mentor's five clients (demo, junior, oldtrial, newtrial and streak) and the ambassador coach, tier 1 of the tree
				play.Until(() => play.Shows("You are transforming 6 lives")).Do("frames 2");
				// The tier-1 client objects are named by tier and index; index 0 exists when the
				// tree was built.
				Assert.NotNull(GameObject.Find("Tier 1 client 0"));
				TapOn(play, "Revenue");
				play.Do("frames 1");
				Assert.True(play.Shows("39.00"), play.Screen); // the five clients at 31.2 a client and 25%
			}
		}

		[Fact]
		public void ForumPostIsPublishedCommentedAndDeleted()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "AmbForum_Screen"))
			{
				play.Do("frames 5", "click #TextIndex.NEW_MESSAGE", "frames 1");
				// Titles and bodies hold & and = so the test checks that they come back whole in
				// the list and in the opened post.
				Fill(play, 0, "Q&A = answers");
				Fill(play, 1, "a=1 & b=2");
				play.Do("click #TextIndex.SUBMIT_REPLY");
				play.Until(() => play.Shows("Q&A = answers") && play.Shows("#TextIndex.FORUM_DATE"));
				TapOn(play, "Q&A = answers");
				play.Do("frames 1");
				Assert.True(play.Shows("a=1 & b=2"), play.Screen);
				play.Do("click #TextIndex.REPLY", "frames 1");
				Fill(play, 0, "Tea & biscuits");
				play.Do("click #TextIndex.SUBMIT_REPLY");
				// A comment is listed as the author's name, a colon and the text.
				play.Until(() => play.Shows("mentor: Tea & biscuits"));
				play.Do("click #TextIndex.DELETE");
				play.Until(() => play.Shows("#TextIndex.NEW_MESSAGE") && !play.Shows("Q&A = answers"));
			}
		}

		[Fact]
		public void TeamResourcesOpenTheLibraries()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "TeamResources_Screen"))
			{
				play.Do("frames 2", "click video", "frames 2");
				Assert.Equal("VideoLibrary_Screen", StandIn.CurrentScene);
				// Close returns to the resources screen before the next library is opened.
				play.Do("click Close", "frames 2", "click document", "frames 2");
				Assert.Equal("DocumentLibrary_Screen", StandIn.CurrentScene);
				play.Do("click Close", "frames 2", "click presentation", "frames 2");
				Assert.Equal("PresentationLibrary_Screen", StandIn.CurrentScene);
			}
		}

		[Fact]
		public void AdminListsTheClients()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Main_Screen_Blank"))
			{
				play.Until(() => play.Shows("Continue")).Do("click Continue", "frames 2", "tap 990 30", "wait 1", "click ADMIN"); // the side menu's entry
				play.Until(() => play.Shows("oldtrial"));
				Assert.True(play.Shows("Olly Trial"), play.Screen);
			}
		}

		/// <summary>
		/// Used by As to post as oldtrial.
		/// </summary>
		const string OldTrial = "7d2f3a10-0004-4c1e-9a11-000000000004";

		[Fact]
		public void TeamMessagesAreReadRepliedToAndDeleted()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "TeamSheet_Screen"))
			{
				// The message arrives on the server before mentor opens Messages, so the list has
				// to fetch it.
				As(play, OldTrial, "Messages/PostAmbassadorPrivateMessage.php", "to", "mentor", "from", "oldtrial", "subject", "Question one", "message", "Body one", "type", "0");
				play.Do("frames 2", "click Messages");
				play.Until(() => play.Shows("Question one"));
				TapOn(play, "Question one");
				play.Do("frames 1");
				Assert.True(play.Shows("Body one"), play.Screen);
				play.Do("click #1214", "frames 1");
				Fill(play, 0, "Answer one");
				Fill(play, 1, "Reply body");
				play.Do("click #1209");
				// The reply is stored under oldtrial, the sender of the message.
				play.Until(() => Dump("oldtrial").Contains("Reply body"));
				play.Do("click Dismiss", "click #1213");
				// The deletion is checked in mentor's stored data.
				play.Until(() => Dump("mentor").Contains("\"deleted\":true"));
				play.Do("click Dismiss", "click #1217", "frames 1");
				// A separate view lists the reply sent with its subject.
				Assert.True(play.Shows("Answer one"), play.Screen);
				play.Do("click #1218", "frames 1");
				TapOn(play, "Question one");
				play.Do("frames 1");
				Assert.True(play.Shows("Body one"), play.Screen);
			}
		}

		[Fact]
		public void AChallengeInTheChatShowsItsTimeAndOpensTheGameAtItsLevel()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "ZingSocial_Screen"))
			{
				// oldtrial first asks to be mentor's friend, which gives the one pending request
				// accepted below.
				As(play, OldTrial, "Friends/AddFriend.php", "friend", "mentor");
				// The text GameBaseMenu.ChallengePlayer sends: user, text 1713, time, text 1714, difficulty, level, text 1715, game.
				As(play, OldTrial, "Messages/PostPrivateMessage.php", "to", "mentor", "from", "oldtrial", "subject", "#1711", "type", "4",
					"message", "oldtrial t1 t2 t3 t4 t5 t6 t7 t8 00:00:42:000 t9 t10 Easy 1 t11 Block Pairs!");
				play.Do("scene ZingSocial_Screen", "frames 2", "click Messages");
				AcceptFirstRequest(play, 1);
				play.Until(() => play.Shows("oldtrial")).Do("click oldtrial");
				// The time 00:00:42:000 is drawn as 42 seconds, and 0 milliseconds; the other
				// words of the message are kept as sent.
				play.Until(() => play.Shows("oldtrial t1 t2 t3 t4 t5 t6 t7 t8 42 seconds, and 0 milliseconds t9 t10 Easy 1 t11 Block Pairs!"));
				TapOn(play, StandInGUI.Drawn.First(c => c.Text.EndsWith("Block Pairs!")).Text);
				// The tap on the challenge opens the game scene; the wait also needs
				// MCP.gameChallengeInfo to be null.
				play.Until(() => StandIn.CurrentScene == "BP-Unity" && MCP.gameChallengeInfo == null);
			}
		}

		[Fact]
		public void MyProfileShowsTheEditedAddOnAndOpensTheAchievements()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Main_Screen_Blank"))
			{
				// A map reward's add-on, as ZingMap gives it.
				MCP.userInfo.memberProfile.myInventory.profileAddons.Add(new MCP.MyProfileAddons { addonIndex = "1", name = "Favourite Food", bought = "1" });
				play.Do("scene ClientProfile_Screen", "frames 2");
				Assert.True(play.Shows("Morgan Coach"), play.Screen);
				play.Do("click #402", "frames 1");
				TapOn(play, " "); // the check box that shows the favourite food
				play.Do("frames 1");
				// The third text field appears once the check box is set.
				Fill(play, 2, "Pasta");
				play.Do("click #412");
				play.Until(() => Dump("mentor").Contains("Pasta"));
				play.Do("frames 1");
				Assert.True(play.Shows("Pasta"), play.Screen);
				play.Do("click #401", "frames 2");
				Assert.Equal("AchievementGallery", StandIn.CurrentScene);
			}
		}

		[Fact]
		public void SalesResourcesOpenTheSalesPortal()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "SalesResources_Screen"))
			{
				play.Do("frames 2", "click Videos", "frames 1", "click Download");
				Assert.Contains("[OpenURL] http://www.salesportal.example/", StandIn.LogLines);
			}
		}

		[Fact]
		public void FriendProfileShowsTheSelectedFriend()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Main_Screen_Blank"))
			{
				// The friend's info is fetched on the MCP object before the profile scene loads;
				// the scene is opened only once MCP.selectedFriend is set.
				GameObject.Find("MCP").GetComponent<MCP>().StartCoroutine(MCP.GetFriendInfo("oldtrial"));
				play.Until(() => MCP.selectedFriend != null);
				int from = StandIn.LogLines.Count;
				play.Do("scene FriendProfile_Screen", "frames 10");
				Assert.True(play.Shows("Olly Trial's Profile"), play.Screen);
				Assert.DoesNotContain(StandIn.LogLines.Skip(from), l => l.Contains("[exception]"));
			}
		}

		[Fact]
		public void VideoLibraryPlaysAVideoFromTheServer()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "VideoLibrary_Screen"))
			{
				play.Do("frames 2", "click Science_3.ogv");
				// This needs a log line equal to the text, while the URL check below only needs a
				// line containing it.
				play.Until(() => StandIn.LogLines.Contains("Video playback completed."));
				Assert.Contains(StandIn.LogLines, l => l.Contains("Video URL = Science_3.ogv"));
			}
		}

		[Fact]
		public void AdminEditsAClientAndShowsItsLogAndRecalculatesAnInsight()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Admin_Screen"))
			{
				play.Until(() => play.Shows("Morgan Coach"));
				TapOn(play, "Olly Trial");
				// The edit form is ready once Save shows and a control holds the client's stored
				// first name.
				play.Until(() => play.Shows("Save") && StandInGUI.Drawn.Any(c => c.Text == "Olly"));
				Fill(play, 0, "Olivia");
				play.Do("click Save");
				play.Until(() => Dump("oldtrial").Contains("\"firstName\":\"Olivia\""));
				// The tabs are drawn again once the saved account and its log are fetched.
				play.Until(() => play.Shows("Log") && StandInGUI.Click("Log") && play.Do("frames 1").Shows("account edited"));
				play.Do("click Client List", "frames 1");
				// Tapping the user name of a row opens that client, here mentor itself.
				TapOn(play, "mentor"); // the user name column
				play.Until(() => play.Shows("Save"));
				play.Do("click Insight");
				play.Until(() => play.Shows("Recalc"));
				play.Do("click Recalc");
				// Recalc counts as done once a log line starts with the report step's name.
				play.Until(() => StandIn.LogLines.Any(l => l.StartsWith("ProcessFirstInsightReport(): ")));
			}
		}

		[Fact]
		public void AdminGeneratesVoucherCodes()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "Admin_Screen"))
			{
				play.Until(() => play.Shows("Voucher Codes"));
				play.Do("click Voucher Codes", "frames 1", "click Generate");
				// A generated code is drawn as ten digits or capital letters A to F, and any one
				// such control is enough.
				play.Until(() => StandInGUI.Drawn.Any(c => System.Text.RegularExpressions.Regex.IsMatch(c.Text, "^[0-9A-F]{10}$")));
			}
		}

		/// <summary>
		/// Runs once for each scene listed, logged in as mentor.
		/// </summary>
		[Theory]
		[InlineData("MentorZone_Screen")]
		[InlineData("MentorTest_Screen")]
		[InlineData("Training_MTP")]
		[InlineData("ClientMessages_Screen")]
		[InlineData("Forum_Screen")]
		[InlineData("MLM_Simulation")]
		[InlineData("MentorTraining_Screen")]
		public void ScreenRunsFromItsScene(string scene)
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", scene))
			{
				int from = StandIn.LogLines.Count;
				play.Do("frames 10");
				Assert.Equal(scene, StandIn.CurrentScene);
				// Only lines logged during the ten frames are checked for exceptions.
				Assert.DoesNotContain(StandIn.LogLines.Skip(from), l => l.Contains("[exception]"));
			}
		}

		[Fact]
		public void AmbassadorCentralTakesAnAddressWithCapitalsAndTellsWhenAReferralIsNotSent()
		{
			using (var play = Play.LoggedIn("mentor", "mentor123", "AddClient_Screen"))
			{
				play.Do("frames 2");
				Fill(play, 0, "Sam");
				Fill(play, 1, "Sam.Lee@Example.invalid");
				play.Do("click #1107");
				play.Until(() => play.Shows("Message Sent"));
				// The address is stored with its capitals as typed.
				Assert.Contains("Sam.Lee@Example.invalid", Dump("mentor"));
				play.Do("click Dismiss", "frames 1");
				Fill(play, 0, "Sam");
				Fill(play, 1, "sam@example.invalid");
				// Stopping the server makes the next send fail.
				ServerStandIn.Stop(); // the connection is lost
				play.Do("click #1107");
				play.Until(() => play.Shows("Message Not Sent"));
				play.Do("click Accept", "frames 1");
				// After a failed send the typed address stays in its field.
				Assert.True(play.Shows("sam@example.invalid"), play.Screen); // kept for another try
			}
		}
	}
}
