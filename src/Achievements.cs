///////////////////////////////////////////////////////////////////////////////
public static class Achievements
{
	////////////////////////////// Social Client //////////////////////////////

	// HideAndSeek
	public static MCP.Achievement zingSpree;
	/// <summary>
	/// Each static here is a named achievement slot, grouped by the mini-game or area that awards
	/// it.
	/// </summary>
	public static MCP.Achievement brainiac;
	public static MCP.Achievement megaMind;
	// RingSquare
	public static MCP.Achievement socialButterfly;
	public static MCP.Achievement charismatica;
	public static MCP.Achievement celebrityStatus;
	public static MCP.Achievement socialRoyalty;
	// CoinGrab
	public static MCP.Achievement kerching;
	public static MCP.Achievement celebration;
	// MiniFish
	public static MCP.Achievement knockout;
	public static MCP.Achievement winningStreak;
	public static MCP.Achievement blazeOfGlory;
	// Misc
	public static MCP.Achievement risingStar;
	public static MCP.Achievement shootingStar;
	public static MCP.Achievement overAchiever;
	// Inventory
	// Bronze Skins
	public static MCP.Achievement bronzeAge;
	public static MCP.Achievement silverSurfin;
	public static MCP.Achievement goldenWonder;
	// Props
	public static MCP.Achievement bronzeBallyhoo;
	public static MCP.Achievement silverDollar;
	public static MCP.Achievement goldBullion;

	public static MCP.Achievement gamesAchievement;
	
	/// <summary>
	/// Does nothing for now. Callers should not expect progress to be stored.
	/// </summary>
	private static void AddAchievementProgress(MCP.Achievement a, int progress)
	{
	}

	/// <summary>
	/// id defaults to 0 and progress to 1, so a bare call means one step for the default id.
	/// </summary>
	public static void AddProgress(string achName, int progress = 1, int id = 0)
	{
	}

	/// <summary>
	/// Unlike AddProgress, this sets the value instead of adding to it. The same defaults apply.
	/// </summary>
	public static void SetProgress(string achName, int progress = 1, int id = 0)
	{
	}
	
	public static void UnlockAchievement(string achName)
	{
	}
	
	/// <summary>
	/// Always returns false as it stands, so every check reads as not achieved.
	/// </summary>
	public static bool IsAchieved(string achName, int id = 0)
	{
		return false;
	}
}
