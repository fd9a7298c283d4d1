// Part of the engine stand-in (UnityEngine): StandInInput, the host's side of Input: mouse, touches, keys, axes and acceleration.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class StandInInput
	{
		// Pixels from the bottom left, as Input.mousePosition.
		public static Vector3 MousePosition;
		public static Vector3 Acceleration;

		internal static string inputString = "";
		internal static Touch[] touches = new Touch[0];
		internal static HashSet<int> heldButtons = new HashSet<int>(), downButtons = new HashSet<int>(), upButtons = new HashSet<int>();
		internal static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>(), downKeys = new HashSet<KeyCode>(), upKeys = new HashSet<KeyCode>();

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<KeyValuePair<int, Vector2>> queuedPresses = new List<KeyValuePair<int, Vector2>>();
		static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		static string queuedString = "";
		// Pressed in the frame that just ended: they come up in the next.
		static readonly List<int> releaseButtons = new List<int>();
		static readonly List<KeyCode> releaseKeys = new List<KeyCode>();
		static Vector2 touchPoint;

		// A mouse button goes down at screenPoint (y up) in the next frame and up in the one after; button 0 also makes a Began then Ended touch.
		public static void Press(int button, Vector2 screenPoint) { queuedPresses.Add(new KeyValuePair<int, Vector2>(button, screenPoint)); }

		// A swipe (y up): button 0 and a touch go down at from in the next frame, the touch moves to to in the one after
		// (phase Moved), then it ends there.
		public static void Swipe(Vector2 from, Vector2 to) { Press(0, from); swipeTo = to; }
		static Vector2? swipeTo;

		// A key goes down in the next frame and up in the one after; a key that types adds its character to Input.inputString.
		public static void KeyDown(KeyCode key)
		{
			queuedKeys.Add(key);
			if (key >= KeyCode.A && key <= KeyCode.Z) queuedString += (char)key;
			else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) queuedString += (char)('0' + (key - KeyCode.Alpha0));
			else if (key == KeyCode.Space) queuedString += " ";
			else if (key == KeyCode.Return || key == KeyCode.KeypadEnter) queuedString += "\r";
			else if (key == KeyCode.Backspace) queuedString += "\b";
		}

		// A drag: mouse button 0 held from the next frame on, or let go (with an ended touch where the mouse is) in the next.
		internal static void Hold(bool held)
		{
			if (held) heldButtons.Add(0);
			else { releaseButtons.Add(0); touchPoint = MousePosition; }
		}

		// Holds until set again.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static float Axis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		internal static void Typed(string text) { queuedString += text; }

		public static void BeginFrame()
		{
			downButtons.Clear(); upButtons.Clear(); downKeys.Clear(); upKeys.Clear();
			List<Touch> frameTouches = new List<Touch>();
			bool moved = false;
			foreach (int b in releaseButtons)
			{
				if (b == 0 && swipeTo.HasValue)
				{
					Vector2 from = touchPoint;
					touchPoint = MousePosition = swipeTo.Value;
					swipeTo = null;
					moved = true;
					frameTouches.Add(new Touch { position = touchPoint, deltaPosition = touchPoint - from, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Moved });
					continue;
				}
				heldButtons.Remove(b);
				upButtons.Add(b);
				if (b == 0) frameTouches.Add(new Touch { position = touchPoint, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Ended });
			}
			foreach (KeyCode k in releaseKeys) { heldKeys.Remove(k); upKeys.Add(k); }
			releaseButtons.Clear(); releaseKeys.Clear();
			if (moved) releaseButtons.Add(0);

			foreach (KeyValuePair<int, Vector2> p in queuedPresses)
			{
				heldButtons.Add(p.Key);
				downButtons.Add(p.Key);
				MousePosition = p.Value;
				if (p.Key == 0)
				{
					touchPoint = p.Value;
					frameTouches.Add(new Touch { position = touchPoint, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Began });
				}
			}
			foreach (KeyCode k in queuedKeys) { heldKeys.Add(k); downKeys.Add(k); }
			queuedPresses.Clear(); queuedKeys.Clear();
			touches = frameTouches.ToArray();
			inputString = queuedString;
			queuedString = "";
		}

		public static void EndFrame()
		{
			releaseButtons.AddRange(downButtons);
			releaseKeys.AddRange(downKeys);
		}
	}
}
