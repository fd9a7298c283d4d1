// Part of the engine stand-in (UnityEngine): StandInGUI, the host's side of IMGUI: the controls drawn each frame, and the clicks, taps, text and keys the host injects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class StandInGUI
	{
		public class Control
		{
			public string Kind;
			public string Text;
			public string Tooltip;
			public Rect Rect; // screen coordinates, y down, after groups, scroll views and GUI.matrix
			public bool Enabled;
			public Color Color; // GUI.color when drawn (a tint a user sees, such as a symbol's colour)
			internal Rect Clip;
			internal int Occurrence; // how many controls of the same kind and text came before it in its frame
		}

		// The controls recorded in the last completed frame.
		public static List<Control> Drawn = new List<Control>();

		static readonly string[] Interactive = { "Button", "RepeatButton", "Toggle", "SelectionGrid", "TextField", "PasswordField", "TextArea", "HorizontalSlider" };

		static List<Control> drawing = new List<Control>();
		static Dictionary<string, int> seen = new Dictionary<string, int>(); // kind + text -> how many this frame
		// What the host injected for the next frame, and what this frame answers.
		static Control queuedClick, click;
		static bool queuedHasTap, hasTap;
		static Vector2 queuedTap, tap;
		static string typed;
		static KeyCode queuedKey, key;
		static bool answered;

		// Keyboard focus among the text fields, by their order in the frame.
		static int focusedField = -1, fieldIndex;
		static bool selectAll;
		static string focusedName = "", focusRequest, nextName;

		struct Clip { public Vector2 Offset; public Rect Screen; }
		static List<Clip> clips = new List<Clip>();

		// Queues a click on the control drawn last frame whose text equals, else contains, text; false if none.
		public static bool Click(string text)
		{
			Control c = Find(text, true, true) ?? Find(text, true, false) ?? Find(text, false, true) ?? Find(text, false, false);
			if (c == null) return false;
			if (Array.IndexOf(Interactive, c.Kind) >= 0) queuedClick = c;
			else Tap(c.Rect.center); // a label or picture: whatever button lies under it gets the click
			return true;
		}

		static Control Find(string text, bool interactive, bool exact)
		{
			foreach (Control c in Drawn)
			{
				if (!c.Enabled || (Array.IndexOf(Interactive, c.Kind) >= 0) != interactive) continue;
				if (exact ? c.Text == text : c.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) return c;
			}
			return null;
		}

		public static void Tap(Vector2 guiPoint) { queuedHasTap = true; queuedTap = guiPoint; }

		// Text typed into the focused text field, or into the next one drawn.
		public static void Type(string text)
		{
			typed = (typed ?? "") + text;
			StandInInput.Typed(text);
		}

		// A key press as Event.current in the next frame's OnGUI (StandInInput.KeyDown gives it to Input).
		public static void Key(KeyCode key) { queuedKey = key; }

		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Control c in Drawn)
			{
				sb.Append(c.Kind).Append(" \"").Append(c.Text).Append("\" ");
				sb.Append(string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0}, {2:0}, {3:0})", c.Rect.x, c.Rect.y, c.Rect.width, c.Rect.height));
				if (!c.Enabled) sb.Append(" disabled");
				if (c.Kind == "DrawTexture" && c.Color != Color.white) sb.Append(" tinted ").Append(c.Color.ToString());
				sb.Append('\n');
			}
			return sb.ToString();
		}

		public static void BeginFrame()
		{
			drawing = new List<Control>();
			seen.Clear();
			click = queuedClick; queuedClick = null;
			hasTap = queuedHasTap; tap = queuedTap; queuedHasTap = false;
			key = queuedKey; queuedKey = KeyCode.None;
			answered = false;
			fieldIndex = 0;
			GUI.tooltip = "";
			Event.current.type = key != KeyCode.None ? EventType.KeyDown : click != null || hasTap ? EventType.MouseDown : EventType.Repaint;
			Event.current.keyCode = key;
			BeginOnGUI();
		}

		// The state Unity resets before each behaviour's OnGUI.
		public static void BeginOnGUI()
		{
			GUI.skin = null;
			GUI.matrix = Matrix4x4.identity;
			GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white;
			GUI.enabled = true;
			GUI.changed = false;
			clips.Clear();
			nextName = null;
		}

		public static void EndFrame()
		{
			Drawn = drawing;
			if (focusedField >= fieldIndex) { focusedField = -1; focusedName = ""; }
			click = null; hasTap = false; key = KeyCode.None;
		}

		// ---- used by GUI ----

		internal static Vector2 MouseScreen
		{
			get
			{
				if (click != null) return click.Rect.center;
				if (hasTap) return tap;
				Vector3 m = StandInInput.MousePosition;
				return new Vector2(m.x, Screen.height - m.y);
			}
		}

		internal static Vector2 Offset { get { return clips.Count > 0 ? clips[clips.Count - 1].Offset : Vector2.zero; } }
		static Rect ClipRect { get { return clips.Count > 0 ? clips[clips.Count - 1].Screen : new Rect(-1e6f, -1e6f, 2e6f, 2e6f); } }

		internal static Rect ToScreen(Rect local)
		{
			Vector2 o = Offset;
			Matrix4x4 m = GUI.matrix;
			Vector3 a = m.MultiplyPoint3x4(new Vector3(local.xMin + o.x, local.yMin + o.y, 0f));
			Vector3 b = m.MultiplyPoint3x4(new Vector3(local.xMax + o.x, local.yMin + o.y, 0f));
			Vector3 c = m.MultiplyPoint3x4(new Vector3(local.xMin + o.x, local.yMax + o.y, 0f));
			Vector3 d = m.MultiplyPoint3x4(new Vector3(local.xMax + o.x, local.yMax + o.y, 0f));
			float x0 = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), x1 = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
			float y0 = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), y1 = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		internal static Vector2 ToLocal(Vector2 screen)
		{
			Vector3 p = GUI.matrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0f));
			return new Vector2(p.x, p.y) - Offset;
		}

		// A group or scroll view: local (0,0) moves to origin, and what is drawn is clipped to area.
		internal static void PushClip(Vector2 origin, Rect area)
		{
			Rect s = ToScreen(area), c = ClipRect;
			float x0 = Math.Max(s.xMin, c.xMin), y0 = Math.Max(s.yMin, c.yMin);
			float x1 = Math.Min(s.xMax, c.xMax), y1 = Math.Min(s.yMax, c.yMax);
			clips.Add(new Clip { Offset = Offset + origin, Screen = new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0)) });
		}

		internal static void PopClip() { if (clips.Count > 0) clips.RemoveAt(clips.Count - 1); }

		internal static Control Add(string kind, string text, string tooltip, Rect local)
		{
			Control c = new Control { Kind = kind, Text = text ?? "", Tooltip = tooltip ?? "", Rect = ToScreen(local), Enabled = GUI.enabled, Clip = ClipRect };
			c.Color = GUI.color;
			string k = c.Kind + "\n" + c.Text;
			int n;
			seen.TryGetValue(k, out n);
			c.Occurrence = n;
			seen[k] = n + 1;
			drawing.Add(c);
			if (c.Tooltip.Length > 0 && c.Rect.Contains(MouseScreen) && c.Clip.Contains(MouseScreen)) GUI.tooltip = c.Tooltip;
			return c;
		}

		// Whether this frame's click or tap lands on c (the first enabled control that holds it); point is where, in local coordinates.
		internal static bool Hit(Control c, out Vector2 point)
		{
			point = Vector2.zero;
			if (answered || !c.Enabled) return false;
			Vector2 s;
			if (click != null && click.Kind == c.Kind && click.Text == c.Text && click.Occurrence == c.Occurrence) s = click.Rect.center;
			else if (hasTap && c.Rect.Contains(tap) && c.Clip.Contains(tap)) s = tap;
			else return false;
			answered = true;
			point = ToLocal(s);
			return true;
		}

		internal static void SetNextName(string name) { nextName = name; }
		internal static void Focus(string name) { focusRequest = name; }
		internal static string FocusedName { get { return focusedName; } }

		// A text field: answers a tap (focus) and typed text.
		internal static string Field(string kind, Rect position, string text, int maxLength, char mask, bool multiline)
		{
			text = text ?? "";
			int index = fieldIndex++;
			string name = nextName ?? ""; nextName = null;
			if (focusRequest != null && focusRequest == name) { focusedField = index; focusRequest = null; }
			Control c = Add(kind, Shown(text, mask), null, position);
			Vector2 p;
			if (Hit(c, out p)) { selectAll = focusedField != index; focusedField = index; }
			string value = text;
			if (typed != null && c.Enabled && (focusedField == index || focusedField < 0))
			{
				if ((focusedField != index || selectAll) && !multiline) value = ""; // gaining focus selects all of a one-line field
				selectAll = false;
				focusedField = index;
				value += multiline ? typed : typed.Replace("\r", "").Replace("\n", "");
				typed = null;
			}
			if (maxLength > 0 && value.Length > maxLength) value = value.Substring(0, maxLength);
			if (focusedField == index) focusedName = name;
			c.Text = Shown(value, mask);
			if (value != text) GUI.changed = true;
			return value;
		}

		static string Shown(string text, char mask) { return mask == '\0' ? text : new string(mask, text.Length); }
	}
}
