// The host's session: the scene table registered, the server stand-in started, and the commands a user gives
// (frames N, wait S, click TEXT, tap X Y, drag X1 Y1 X2 Y2 ..., type TEXT, key NAME, touch OBJECT, tilt X Y Z, screen, scene NAME, quit).
using System;
using System.Globalization;
using UnityEngine;

public class HostSession : IDisposable
{
	static int serverPort;

	/// <summary>Starts the server stand-in (fresh state from its seed) unless GAME_SERVER_URL names a server already; the app
	/// (MCP) reads GAME_SERVER_URL. Port: GAME_SERVER_PORT, else 8088; "0" takes a free one.</summary>
	static void StartServer()
	{
		if (serverPort == 0)
		{
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) return;
			string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			serverPort = string.IsNullOrEmpty(setting) ? 8088 : int.Parse(setting, CultureInfo.InvariantCulture);
			if (serverPort == 0)
			{
				var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				probe.Start();
				serverPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
		}
		ServerHost server = ServerStandIn.Start(serverPort);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
	}

	/// <summary>Starts a run: the server stand-in, then (for a test, a restart of the player) what is to be done before the
	/// first scene, then the scene table and the first scene.</summary>
	public void Start(string firstScene, Action beforeScene = null)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_RESOURCES")))
			foreach (var meta in typeof(HostSession).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false))
				if (((System.Reflection.AssemblyMetadataAttribute)meta).Key == "ResourcesRoot" && System.IO.Directory.Exists(((System.Reflection.AssemblyMetadataAttribute)meta).Value))
					StandIn.ResourcesRoot = ((System.Reflection.AssemblyMetadataAttribute)meta).Value;
		StartServer();
		beforeScene?.Invoke();
		StandIn.Reset();
		StandInInput.Acceleration = Vector3.zero;
		Scenes.Register();
		StandIn.LoadScene(firstScene);
		StandIn.Frame();
	}

	/// <summary>Runs one command; returns what it prints (null for nothing).</summary>
	public string Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return null;
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "frames": StandIn.Frames(int.Parse(arg, CultureInfo.InvariantCulture)); return null;
			case "wait": StandIn.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return null;
			case "click":
				if (!StandInGUI.Click(arg) && !ClickUiButton(arg)) return "no control \"" + arg + "\" on the screen";
				StandIn.Frame();
				return null;
			case "tap":
				string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				StandIn.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				StandIn.Frame();
				return null;
			case "drag":
				string[] n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var points = new Vector2[n.Length / 2];
				for (int i = 0; i < points.Length; i++)
					points[i] = new Vector2(float.Parse(n[2 * i], CultureInfo.InvariantCulture), float.Parse(n[2 * i + 1], CultureInfo.InvariantCulture));
				StandIn.Drag(points);
				return null;
			case "swipe":
				float[] p = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), v => float.Parse(v, CultureInfo.InvariantCulture));
				StandInInput.Swipe(new Vector2(p[0], Screen.height - p[1]), new Vector2(p[2], Screen.height - p[3]));
				StandIn.Frames(3);
				return null;
			case "type": StandInGUI.Type(arg); StandIn.Frame(); return null;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				StandInGUI.Key(key);
				StandInInput.KeyDown(key);
				StandIn.Frame();
				return null;
			case "touch":
				if (!StandIn.Touch(arg)) return "no object \"" + arg + "\" in the scene";
				StandIn.Frames(2);
				return null;
			case "tilt":
				float[] a = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), v => float.Parse(v, CultureInfo.InvariantCulture));
				StandInInput.Acceleration = new Vector3(a[0], a[1], a[2]);
				return null;
			case "screen": return "[screen " + StandIn.CurrentScene + "]\n" + StandInGUI.Describe();
			case "scene": StandIn.LoadScene(arg); StandIn.Frame(); return null;
			case "quit": Application.Quit(); return null;
			default: return "unknown command: " + command;
		}
	}

	/// <summary>A UI Button (not IMGUI) whose label or object name is the text: its onClick runs, as a tap on it would.</summary>
	static bool ClickUiButton(string text)
	{
		foreach (UnityEngine.UI.Button button in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
		{
			UnityEngine.UI.Text label = button.GetComponentInChildren<UnityEngine.UI.Text>();
			if (button.interactable && (button.name == text || (label != null && label.text == text)))
			{
				button.onClick.Invoke();
				return true;
			}
		}
		return false;
	}

	public void Dispose()
	{
		StandIn.Quit();
		if (serverPort != 0) ServerStandIn.Stop();
	}
}
