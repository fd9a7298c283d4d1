/// <summary>
/// Text ids of the Insight assessments, read through MCP.Text.
/// </summary>
public static class InsightTranslation
{
	public const int BALANCECHECKSTATIC_ADJUST_TEXT = 6100;
	public const int Global_EXIT_BUTTON = 6101;
	public const int Global_SKIP_BUTTON = 6102;
	public const int Global_GO = 6103;
}
