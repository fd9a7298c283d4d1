/// <summary>
/// Names of the skin styles the settings screen draws with; a name converts to the skin's GUIStyle.
/// </summary>
public static class Styles
{
	public const string GlassBox = "GlassBox";
	public const string RedButton = "RedButton";
	public const string BlueButton = "BlueButton";
	public const string PopUpTitle = "PopUpTitle";
}
