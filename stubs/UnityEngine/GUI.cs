// Part of the engine stand-in (UnityEngine): GUI, the immediate-mode controls; each records itself with StandInGUI and answers what the host injected.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Turns each control's content into one string, its text or else its picture's name, and
	/// records it with the rect through StandInGUI.Add; buttons, toggles, grid cells and the slider
	/// change their result only on a StandInGUI.Hit.
	/// </summary>
	public class GUI
	{
		static GUISkin s_Skin, s_DefaultSkin;

		public static GUISkin skin
		{
			get { return s_Skin; }
			set { s_Skin = value ?? (s_DefaultSkin ?? (s_DefaultSkin = new GUISkin())); }
		}

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";

		static GUI() { skin = null; }

		static string TextOf(GUIContent c) { return c == null ? "" : !string.IsNullOrEmpty(c.text) ? c.text : c.image != null ? c.image.name : ""; }
		static string TextOf(Texture t) { return t != null ? t.name : ""; }

		// ---- pictures and text ----

		public static void Label(Rect position, string text) { StandInGUI.Add("Label", text, null, position); }
		public static void Label(Rect position, Texture image) { StandInGUI.Add("Label", TextOf(image), null, position); }
		public static void Label(Rect position, GUIContent content) { StandInGUI.Add("Label", TextOf(content), content?.tooltip, position); }
		/// <summary>
		/// Each overload that takes a GUIStyle drops it and calls the plain one, whereas Unity
		/// draws with the given style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content); }

		public static void Box(Rect position, string text) { StandInGUI.Add("Box", text, null, position); }
		public static void Box(Rect position, Texture image) { StandInGUI.Add("Box", TextOf(image), null, position); }
		public static void Box(Rect position, GUIContent content) { StandInGUI.Add("Box", TextOf(content), content?.tooltip, position); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, image); }

		public static void DrawTexture(Rect position, Texture image) { StandInGUI.Add("DrawTexture", TextOf(image), null, position); }
		/// <summary>
		/// The scale mode, blending and aspect are ignored; Unity uses them to fit the picture.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		/// <summary>
		/// The texture coordinates are ignored; Unity draws only that part of the texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

		// ---- buttons ----

		static bool DoButton(string kind, Rect position, string text, string tooltip)
		{
			Vector2 p;
			if (!StandInGUI.Hit(StandInGUI.Add(kind, text, tooltip, position), out p)) return false;
			changed = true;
			return true;
		}

		public static bool Button(Rect position, string text) { return DoButton("Button", position, text, null); }
		public static bool Button(Rect position, Texture image) { return DoButton("Button", position, TextOf(image), null); }
		public static bool Button(Rect position, GUIContent content) { return DoButton("Button", position, TextOf(content), content?.tooltip); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }

		public static bool RepeatButton(Rect position, string text) { return DoButton("RepeatButton", position, text, null); }
		public static bool RepeatButton(Rect position, Texture image) { return DoButton("RepeatButton", position, TextOf(image), null); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, text); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return RepeatButton(position, image); }

		static bool DoToggle(Rect position, bool value, string text, string tooltip)
		{
			Vector2 p;
			if (!StandInGUI.Hit(StandInGUI.Add("Toggle", text, tooltip, position), out p)) return value;
			changed = true;
			return !value;
		}

		public static bool Toggle(Rect position, bool value, string text) { return DoToggle(position, value, text, null); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, text); }

		// Cells fill rows of xCount, left to right, top to bottom.
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int n = texts == null ? 0 : texts.Length;
			if (n == 0) return selected;
			xCount = Math.Max(1, xCount);
			int rows = (n + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			for (int i = 0; i < n; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				Vector2 p;
				if (StandInGUI.Hit(StandInGUI.Add("SelectionGrid", texts[i], null, cell), out p))
				{
					if (i != selected) changed = true;
					selected = i;
				}
			}
			return selected;
		}
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return SelectionGrid(position, selected, texts, xCount); }

		// ---- text fields ----

		public static string TextField(Rect position, string text) { return StandInGUI.Field("TextField", position, text, -1, '\0', false); }
		public static string TextField(Rect position, string text, int maxLength) { return StandInGUI.Field("TextField", position, text, maxLength, '\0', false); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return TextField(position, text, maxLength); }

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return StandInGUI.Field("PasswordField", position, password, maxLength, maskChar, false); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return PasswordField(position, password, maskChar, maxLength); }

		public static string TextArea(Rect position, string text) { return StandInGUI.Field("TextArea", position, text, -1, '\0', true); }
		public static string TextArea(Rect position, string text, int maxLength) { return StandInGUI.Field("TextArea", position, text, maxLength, '\0', true); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return TextArea(position, text); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return TextArea(position, text, maxLength); }

		public static void SetNextControlName(string name) { StandInGUI.SetNextName(name); }
		public static void FocusControl(string name) { StandInGUI.Focus(name); }
		public static string GetNameOfFocusedControl() { return StandInGUI.FocusedName; }

		// ---- sliders ----

		// A click or tap sets the value where it lands along the bar.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			StandInGUI.Control c = StandInGUI.Add("HorizontalSlider", value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture), null, position);
			Vector2 p;
			// Unlike Unity, there is no thumb to drag: the hit's x maps over the whole width, so a
			// 0-to-1 slider at x 10, 100 wide, hit at x 60, gives 0.5.
			if (StandInGUI.Hit(c, out p) && position.width > 0f)
			{
				value = leftValue + Mathf.Clamp01((p.x - position.x) / position.width) * (rightValue - leftValue);
				changed = true;
			}
			return value;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return HorizontalSlider(position, value, leftValue, rightValue); }

		// ---- groups and scroll views ----

		public static void BeginGroup(Rect position) { StandInGUI.PushClip(position.position, position); }
		public static void EndGroup() { StandInGUI.PopClip(); }

		// The scroll position is clamped to the content, as Unity does; the content's (viewRect.x, viewRect.y) shows at the view's top left.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// No scrollbars are drawn or given room, so the clamp uses the whole view, whereas
			// Unity shrinks it for any scrollbar shown; the scrollbar flags and styles are
			// ignored.
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Math.Max(viewRect.width - position.width, 0f));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Math.Max(viewRect.height - position.height, 0f));
			StandInGUI.PushClip(position.position - scrollPosition - viewRect.position, position);
			return scrollPosition;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
		public static void EndScrollView() { StandInGUI.PopClip(); }
	}
}
