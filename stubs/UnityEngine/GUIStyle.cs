// Part of the engine stand-in (UnityEngine): GUIStyle and GUIStyleState; sizes are estimated from the text's length and the font size.
using System;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	public class GUIStyle
	{
		// The size a font size of 0 stands for (the font's own size).
		const int DefaultFontSize = 13;

		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset padding = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy();
			focused = other.focused.Copy(); onNormal = other.onNormal.Copy();
			border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping;
		}

		// A style named in a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		int Size { get { return fontSize > 0 ? fontSize : DefaultFontSize; } }
		float CharWidth { get { return Size * (fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic ? 0.58f : 0.52f); } }
		float LineHeight { get { return (float)Math.Round(Size * 1.2f); } }

		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null ? "" : content.text ?? "";
			if (text.Length == 0 && content != null && content.image != null)
				return new Vector2(content.image.width + padding.horizontal, content.image.height + padding.vertical);
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2((float)Math.Ceiling(longest * CharWidth) + padding.horizontal, lines.Length * LineHeight + padding.vertical);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (!wordWrap) return CalcSize(content).y;
			string text = content == null ? "" : content.text ?? "";
			float room = Math.Max(width - padding.horizontal, CharWidth);
			int lines = 0;
			foreach (string paragraph in text.Split('\n'))
			{
				lines++;
				float x = 0f;
				foreach (string word in paragraph.Split(' '))
				{
					float w = word.Length * CharWidth;
					if (x > 0f && x + CharWidth + w > room) { lines++; x = 0f; }
					else if (x > 0f) x += CharWidth;
					while (w > room) { lines++; w -= room; } // a word longer than the line breaks inside
					x += w;
				}
			}
			return lines * LineHeight + padding.vertical;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			maxWidth = CalcSize(content).x;
			minWidth = maxWidth;
			if (!wordWrap || content == null || string.IsNullOrEmpty(content.text)) return;
			int longest = 0;
			foreach (string word in content.text.Split(' ', '\n')) longest = Math.Max(longest, word.Length);
			minWidth = (float)Math.Ceiling(longest * CharWidth) + padding.horizontal;
		}
	}
}
