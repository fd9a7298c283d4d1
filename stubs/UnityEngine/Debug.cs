// Part of the engine stand-in (UnityEngine): Debug writes to the host's log. The player is a release build.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { StandIn.Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { StandIn.Write("[warning] " + message); }
		public static void LogError(object message) { StandIn.Write("[error] " + message); }
		public static void LogException(Exception exception) { StandIn.Write("[exception] " + exception); }
	}
}
