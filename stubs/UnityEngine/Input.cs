// Part of the engine stand-in (UnityEngine): Input, Touch and TouchPhase; what they answer is set by the host through StandInInput.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Answers each query from state StandInInput holds, copying the touch array for touches; a key
	/// name goes through KeyFromName, which throws for a name matching no KeyCode member.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Input
	{
		public static Vector3 mousePosition { get { return StandInInput.MousePosition; } }
		public static Vector3 acceleration { get { return StandInInput.Acceleration; } }
		public static string inputString { get { return StandInInput.inputString; } }
		public static bool anyKey { get { return StandInInput.heldKeys.Count > 0 || StandInInput.heldButtons.Count > 0; } }

		public static bool GetMouseButton(int button) { return StandInInput.heldButtons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return StandInInput.downButtons.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return StandInInput.upButtons.Contains(button); }

		public static bool GetKey(KeyCode key) { return StandInInput.heldKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return StandInInput.downKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return StandInInput.upKeys.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		// Unity's key names: "a", "1", "space", "left shift", "up", "enter", "escape"...
		static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			if (n == "enter") return KeyCode.Return;
			KeyCode k;
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static float GetAxis(string axisName) { return StandInInput.Axis(axisName); }

		public static Touch[] touches { get { return (Touch[])StandInInput.touches.Clone(); } }
		public static int touchCount { get { return StandInInput.touches.Length; } }
		public static Touch GetTouch(int index) { return StandInInput.touches[index]; }
	}
}
