// What the tests share: a host session on a fresh stand-in (server stand-in on a free port, PlayerPrefs in a
// temporary folder), commands run as the host runs them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public sealed class Play : IDisposable
	{
		readonly HostSession session = new HostSession();

		static Play()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "0");
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
			Directory.CreateDirectory(data);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
			StandIn.Output = null;
		}

		public Play(string scene) { session.Start(scene, RestartStatics); }

		/// <summary>What a new run of the player starts without: the tutorial flag a former test's user left set, and a popup
		/// a former test left open (MenuScreen's static flag, which turns every button into a box).</summary>
		static void RestartStatics()
		{
			MCP.isTutorial = false;
			typeof(MenuScreen).GetField("isPopUpVisible", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		}

		/// <summary>Starts at the splash (the MCP object), logs the user in with MCP's own login calls, as Login_Screen
		/// does, and loads the scene.</summary>
		public static Play LoggedIn(string user, string password, string scene, bool junior = false)
		{
			var play = new Play(junior ? "SplashScreen_Jr" : "Splash_Screen");
			var mcp = GameObject.Find("MCP").GetComponent<MCP>();
			play.Until(() => MCP.cortexVersion != null);
			mcp.StartCoroutine(MCP.CheckLogin(user, MCP.Md5Sum(password + MCP.secretKey)));
			play.Until(() => MCP.loginCompleted);
			Assert.True(MCP.loginSuccess, "login of " + user);
			mcp.StartCoroutine(MCP.GetMemberProfile());
			play.Until(() => !MCP.isTransmitting);
			play.Until(() => UnityEngine.Object.FindObjectOfType<SplashScreen>() == null, 60f); // the splash has handed on
			play.Do("scene " + scene);
			return play;
		}

		/// <summary>Starts the app at the splash and logs in on the login screen as a user does (user name field, then
		/// the password field tapped, then the login button "#3").</summary>
		public static Play AtLogin()
		{
			var play = new Play("Splash_Screen");
			return play.Until(() => StandIn.CurrentScene == "Login_Screen_New" && MCP.cortexVersion != null).Do("frames 2");
		}
		public Play LogIn(string user, string password)
		{
			Do("type " + user, "tap 500 330", "type " + password, "click #3");
			return Until(() => !MCP.isTransmitting && MCP.loginCompleted).Do("frames 5");
		}

		public Play Do(params string[] commands)
		{
			foreach (string c in commands)
			{
				string reply = session.Run(c);
				Assert.False(reply != null && (reply.StartsWith("no ") || reply.StartsWith("unknown")), c + ": " + reply + "\n" + Screen);
			}
			return this;
		}

		/// <summary>Runs frames until the condition holds (at most the given seconds of game time).</summary>
		public Play Until(Func<bool> condition, float seconds = 30f)
		{
			float end = Time.time + seconds;
			while (!condition())
			{
				Assert.True(Time.time < end, "timed out in " + StandIn.CurrentScene + "\n" + Screen);
				StandIn.Frame();
			}
			return this;
		}

		public bool Shows(string text) { return StandInGUI.Drawn.Any(c => c.Text == text); }
		public string Screen { get { return "[" + StandIn.CurrentScene + "]\n" + StandInGUI.Describe() + "\n" + string.Join("\n", StandIn.LogLines.Skip(Math.Max(0, StandIn.LogLines.Count - 30))); } }

		public void Dispose() { session.Dispose(); }
	}

	[CollectionDefinition("app", DisableParallelization = true)]
	public class AppCollection { }
}
