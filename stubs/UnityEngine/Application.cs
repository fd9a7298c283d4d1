// Part of the engine stand-in (UnityEngine): Application; scene loads go through the host's scene table (StandIn).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool runInBackground { get; set; }

		public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(StandIn.ResourcesRoot).TrimEnd('/', '\\')); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>Setting GAME_DATA_PATH, else a folder under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-standin");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string loadedLevelName { get { return StandIn.CurrentScene; } }
		public static int levelCount { get { return StandIn.SceneNames.Count; } }
		public static bool isLoadingLevel { get { return StandIn.IsLoading; } }

		public static void LoadLevel(string name) { StandIn.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { StandIn.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return StandIn.RequestLoad(name, false); }

		/// <summary>
		/// Only writes the address to the host's output here; Unity opens it with the system's
		/// browser or handler.
		/// </summary>
		public static void OpenURL(string url) { StandIn.Write("[OpenURL] " + url); }
		public static void Quit() { StandIn.Write("[Application.Quit]"); StandIn.QuitRequested = true; }
		public static bool HasProLicense() { return false; }
		/// <summary>
		/// Always true in this stub, with no prompt; Unity reports whether the user has granted
		/// that permission.
		/// </summary>
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { done = true }; }
	}
}
