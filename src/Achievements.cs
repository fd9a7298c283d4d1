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
	/// Adds to the progress, raises the rank through targetProgress up to maxRank, and keeps the
	/// inventory's reference in step, so the next UpdateMemberProfile carries it.
	/// </summary>
	private static void AddAchievementProgress(MCP.Achievement a, int progress)
	{
		a.currentProgress += progress;
		while (a.rank < a.maxRank && a.currentProgress >= a.targetProgress[a.rank])
		{
			a.rank++;
		}
		a.achieved = a.rank > 0;

		MCP.Inventory.AchievementReference r = MCP.userInfo.memberProfile.myInventory.achievements.Find(x => x.name == a.name);
		r.achieved = a.achieved;
		r.rank = a.rank;
		r.progress = a.currentProgress;
	}

	/// <summary>
	/// The achievement of that name and id among the user's, or null (no profile loaded, or not in
	/// the catalogue).
	/// </summary>
	private static MCP.Achievement Find(string achName, int id)
	{
		return MCP.achievements == null ? null : MCP.achievements.Find(x => x.name == achName && x.id == id);
	}

	/// <summary>
	/// id defaults to 0 and progress to 1, so a bare call means one step for the default id.
	/// </summary>
	public static void AddProgress(string achName, int progress = 1, int id = 0)
	{
		MCP.Achievement a = Find(achName, id);
		if (a != null)
		{
			AddAchievementProgress(a, progress);
		}
	}

	/// <summary>
	/// Unlike AddProgress, this sets the value instead of adding to it. The same defaults apply.
	/// </summary>
	public static void SetProgress(string achName, int progress = 1, int id = 0)
	{
		MCP.Achievement a = Find(achName, id);
		if (a != null)
		{
			AddAchievementProgress(a, progress - a.currentProgress);
		}
	}
	
	/// <summary>
	/// Gives the top rank at once; the progress stays as it is.
	/// </summary>
	public static void UnlockAchievement(string achName)
	{
		MCP.Achievement a = Find(achName, 0);
		if (a != null)
		{
			a.rank = a.maxRank;
			AddAchievementProgress(a, 0);
		}
	}
	
	public static bool IsAchieved(string achName, int id = 0)
	{
		MCP.Achievement a = Find(achName, id);
		return a != null && a.achieved;
	}
}
