/// <summary>
/// Text ids of the junior Insight assessments, read through MCP.Text.
/// </summary>
public static class TranslationID
{
	public const int tablet_memory__go = 6200;
	public const int jr_insight_0_1_screen_5 = 6201;
	public const int jr_insight_0_1_screen_6 = 6202;
	public const int general__finish = 6203;
}
