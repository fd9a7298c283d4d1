/// <summary>
/// Text ids of the Insight report screens, read through MCP.Text.
/// </summary>
public static class StringNames
{
	/// <summary>
	/// The ids here run one after another with no gap, from 6000 up to 6028. They stay below 6200,
	/// where TranslationID's junior assessment ids begin, and clear of Message's 1737, so no number
	/// is shared across these classes. As const values, they are copied into the code that uses
	/// them.
	/// </summary>
	public const int NAV_MENU_INSIGHT = 6000;
	public const int INSIGHT_WELCOME = 6001;
	public const int INSIGHT_NORMAL = 6002;
	public const int INSIGHT_SELECT = 6003;
	public const int REPORT_PERFORMANCE = 6004;
	public const int INSIGHT_STARTING_IQ = 6005;
	public const int INSIGHT_PROGRESS = 6006;
	public const int INSIGHT_BEYOND_POTENTIAL = 6007;
	public const int INSIGHT_CURRENT = 6008;
	public const int REPORT_COMPREHENSIVE = 6009;
	public const int INSIGHT_GROUP = 6010;
	public const int INSIGHT_EFFORT = 6011;
	public const int INSIGHT_COMPLETED = 6012;
	public const int INSIGHT_SINCE_NORM = 6013;
	public const int INSIGHT_CALIBRATION = 6014;
	public const int INSIGHT_SPEED = 6015;
	public const int INSIGHT_BALANCE = 6016;
	public const int INSIGHT_FAST = 6017;
	public const int INSIGHT_OVER = 6018;
	public const int COMP_INSIGHT_REPORT = 6019;
	public const int COMP_INSIGHT_REPORT_DOWNLAOD = 6020;
	public const int COMP_INSIGHT_DIALS = 6021;
	public const int COMP_NO_CAT_1 = 6022;
	public const int COMP_NO_CAT_2 = 6023;
	public const int INSIGHT_REPORT = 6024;
	public const int INSIGHT_ZING = 6025;
	public const int USER_MENU_DETAILED_ABILITY = 6026;
	public const int COMP_INSIGHT_BACK = 6027;
	/// <summary>
	/// This is the highest id in the run, so the next unused number after it is 6029.
	/// </summary>
	public const int TRAINING_INTRO_2_BOUNCE1_A = 6028;
}
