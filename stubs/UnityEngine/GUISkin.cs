// Part of the engine stand-in (UnityEngine): GUISkin, the set of styles; a style asked for by name is made on first use.
using System;

namespace UnityEngine
{
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea", wordWrap = true };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle b in new[] { box, button, toggle, label, textField, textArea })
				if (string.Equals(b.name, styleName, StringComparison.OrdinalIgnoreCase)) return b;
			foreach (GUIStyle c in customStyles)
				if (c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase)) return c;
			GUIStyle s = new GUIStyle { name = styleName ?? "" };
			Array.Resize(ref customStyles, customStyles.Length + 1);
			customStyles[customStyles.Length - 1] = s;
			return s;
		}

		// Unity answers null for a name the skin lacks; the stand-in's skins come without their styles, so it makes one as GetStyle does.
		public GUIStyle FindStyle(string styleName) { return GetStyle(styleName); }
	}
}
