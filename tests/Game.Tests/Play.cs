// What the tests share: a host session on a fresh stand-in (server stand-in on a free port, PlayerPrefs in a
// temporary folder), commands run as the host runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

		/// <summary>A run of the player; on a fresh device (the default) with no PlayerPrefs a former test saved.</summary>
		public Play(string scene, bool freshDevice = true)
		{
			if (freshDevice) PlayerPrefs.DeleteAll();
			session.Start(scene, RestartStatics);
		}

		static List<KeyValuePair<FieldInfo, object>> initialStatics;

		/// <summary>What a new run of the player starts with: the static fields of the app's scripts as they were before the
		/// first run of this process (taken then; collections and other objects copied, so later runs cannot change them).</summary>
		static void RestartStatics()
		{
			StandIn.LogLines.Clear();
			if (initialStatics == null)
			{
				initialStatics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type t in typeof(MCP).Assembly.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral)
							try { initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null)))); }
							catch (TypeInitializationException) { }
				}
				return;
			}
			foreach (var pair in initialStatics)
			{
				if (!pair.Key.IsInitOnly) { pair.Key.SetValue(null, Copy(pair.Value)); continue; }
				object now = pair.Key.GetValue(null);
				if (now is IList list && pair.Value is IList before && !list.IsFixedSize) { list.Clear(); foreach (object o in before) list.Add(o); }
				else if (now is IDictionary map && pair.Value is IDictionary was) { map.Clear(); foreach (DictionaryEntry e in was) map.Add(e.Key, e.Value); }
			}
		}

		static object Copy(object value)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is UnityEngine.Object || value is Delegate || value is Type || value is MemberInfo) return value;
			if (value is Array array) return array.Clone();
			if (value is IList || value is IDictionary)
				try { return Activator.CreateInstance(value.GetType(), value); } catch (MissingMethodException) { }
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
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
		public static Play AtLogin(bool freshDevice = true)
		{
			var play = new Play("Splash_Screen", freshDevice);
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
