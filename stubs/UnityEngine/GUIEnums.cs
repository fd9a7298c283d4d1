// Part of the engine stand-in (UnityEngine): the small enums of IMGUI text and pictures (TextAnchor, FontStyle, ScaleMode, TextClipping).
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextClipping { Overflow, Clip }
}
