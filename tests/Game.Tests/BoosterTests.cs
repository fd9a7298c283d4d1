using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class BoosterTests
	{
		/// <summary>The booster host's help tab, then its tutorial through "Play Tutorial".</summary>
		static void HelpAndTutorial(Play play, string scene, System.Func<bool> tutorialShown)
		{
			Assert.True(play.Shows("Skill Areas Tested:") && play.Shows("Instructions:") && play.Shows("Play Tutorial"), play.Screen);
			play.Do("click Play Tutorial");
			play.Until(tutorialShown, 10f);
			play.Do("scene " + scene, "frames 2");
		}

		/// <summary>After the game: the end screen shows the score, the server holds it and the brain-skill JSON, Close leaves.</summary>
		static string ScoreSent(Play play, string user, string dbTitle, string title)
		{
			play.Until(() => StandInGUI.Drawn.Any(c => c.Text.StartsWith("Final Score: ")), 120f);
			var tutorial = Camera.main.GetComponent<GameTutorial_Screen>();
			int score = (int)Mathf.Round(tutorial.score);
			Assert.True(play.Shows("Final Score: " + score), play.Screen);
			play.Until(() => ServerStandIn.Dump(user).Contains("\"data\""), 10f);
			string dump = ServerStandIn.Dump(user);
			Assert.Contains("\"game\": \"" + dbTitle + "\"", dump.Replace("\":\"", "\": \""));
			play.Do("click Close");
			play.Until(() => StandIn.CurrentScene == "Main_Screen_Blank", 10f);
			return dump;
		}

		static bool UiButtonReady(string name) { var b = GameObject.Find(name); return b != null && b.GetComponent<Button>().interactable; }

		[Fact]
		public void CheekyTotemsScoresTheThreeBackRuleAndPostsItsScore()
		{
			using (var play = Play.LoggedIn("demo", "demo123", "CheekyTotemsDrop"))
			{
				HelpAndTutorial(play, "CheekyTotemsDrop", () => play.Shows("Cheeky Totems uses touch to play.\n\n<color=#F20063> Tap here </color> to start the tutorial"));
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
				HelpAndTutorial(play, "Stroop Firing", () => Camera.main.GetComponent<StroopFiring>().gameMode == StroopFiring.GameMode.tutorial);
				play.Do("click Play");
				var game = Camera.main.GetComponent<StroopFiring>();
				play.Until(() => LowestWord() != null, 10f);
				TapTube(play, game, LowestWord());
				Assert.True(play.Shows("Score: 100"), play.Screen);
				play.Until(() => LowestWord() != null, 10f);
				TapTube(play, game, new[] { "RED", "BLUE" }.First(c => c != LowestWord()));
				Assert.True(play.Shows("Score: 25"), play.Screen);
				string dump = ScoreSent(play, "demo", "Paint Splat", "Stroop Firing");
				Assert.True(int.Parse(System.Text.RegularExpressions.Regex.Match(dump.Replace("\\u0022", "\"").Replace("\\", ""), @"""totalAnswers"":(\d+)").Groups[1].Value) >= 2, dump);
			}
		}
	}
}
