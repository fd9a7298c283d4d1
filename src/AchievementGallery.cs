/*
 * Shows the achievements in MCP.displayedAchievements as rows of icon buttons inside a scrolling
 * glass panel, and opens a details popup for the one clicked. Start loads the star textures and
 * takes the list. Update keeps screenSize and elementWidth in step with the screen width, and
 * DoGUI lays out every row from those two values. A click builds displayedTitle and displayedDesc,
 * stores the achievement and sets achPopup. While achPopup is set, DoGUI draws DoAchievementPopup
 * in place of the first row's scroll view, and the popup's Close button clears the flag again.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementGallery : MenuScreen
{
	private List<MCP.Achievement> achievements = new List<MCP.Achievement>();
	
	private Rect screenSize;
	/// <summary>
	/// Width of one icon slot: a tenth of the screen width, so 100 px on a 1000 px screen.
	/// </summary>
	private float elementWidth;
	/// <summary>
	/// Running x shift within a row; it grows by one elementWidth for each achievement that takes a
	/// slot and is reset before each row.
	/// </summary>
	private float offset = 0;
	
	/// <summary>
	/// Title and description text built when an icon is clicked, then read by the popup on later
	/// passes instead of being rebuilt from the achievement.
	/// </summary>
	private string displayedTitle = string.Empty;
	private string displayedDesc = string.Empty;
	
	private Texture emptyStar;
	private Texture goldStar;
	private Texture silverStar;
	
	/// <summary>
	/// True while the details popup is shown in place of the first row's scroll view.
	/// </summary>
	private bool achPopup = false;
	private MCP.Achievement selectedAchievement;
	
	private void GetAchievements()
	{
		achievements = new List<MCP.Achievement>();
		// The field now refers to the same list object as MCP.displayedAchievements, so later
		// changes made to that list show up here without another call.
		achievements = MCP.displayedAchievements;
	}
	
	private void Start()
	{
		Init();
		scrollPosition = Vector2.zero;
		
		emptyStar = Resources.Load("GUI/star_empty") as Texture;
		goldStar = Resources.Load("GUI/star_gold") as Texture;
		silverStar = Resources.Load("GUI/star_silver") as Texture;
		
		GetAchievements();
	}
	
	private void Update()
	{
		UpdateScreen();
		// A zero width catches the first frame, when screenSize still holds its default Rect.
		// After that, only a change of width refreshes the values; a change of height alone does
		// not.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			elementWidth = screenSize.width * 0.1f;
		}
	}
	
	private Rect GetScrollArea()
	{
		// The content rect holds a slot for each shown achievement and one and a half slots more,
		// and is at least 80% of the screen wide. With a 1000 px screen and 10 shown that is 1150.
		Rect result = new Rect(screenSize.width * 0.11f, screenSize.height * 0.11f, elementWidth * (achievements.FindAll(a => a.showing || a.achieved).Count + 1.5f), screenSize.height * 0.7f);
		// The content is never narrower than the glass box. With 3 shown achievements on a 1000 px
		// screen, the formula gives 450, which is raised to 800.
		if (result.width < screenSize.width * 0.8f) result.width = screenSize.width * 0.8f;
		return result;
	}
	
	/// <summary>
	/// Tints by how far the rank is below the top rank, and only for achievements with at most 3
	/// ranks. For example, maxRank 3 and rank 1 differ by 2 and give the bronze-like brown. Any
	/// other difference, or more than 3 ranks, gives white.
	/// </summary>
	private Color GetRankColor(int currentRank, int maxRank)
	{
		if (maxRank <= 3)
		{
			switch(maxRank - currentRank)
			{
				case 0: return Color.yellow;
				case 1: return new Color(0.9f, 0.9f, 0.9f);
				case 2: return new Color(0.75f, 0.6f, 0.35f);
				case 3: return new Color(0.5f, 0.5f, 0.5f);
			}
		}
		return Color.white;
	}
	
	public override void DoGUI()
	{
		DoTitleBar("Achievements Gallery");
		DoSideGizmo();
		
		GUI.Box(new Rect(screenSize.width * 0.1f, screenSize.height * 0.1f, screenSize.width * 0.8f, screenSize.height * 0.8f), string.Empty, "GlassBox");
		
		// Captured before either branch runs, because achPopup can change during this call (Close
		// clears it, an icon click sets it). Reading it at the end would let BeginScrollView and
		// EndScrollView go unpaired.
		bool scrollViewBegun = !achPopup;
		if (achPopup)
		{
			int originalFontSize = GUI.skin.GetStyle("MyGamesTitleText").fontSize;
			// The font size is raised on the skin's shared style and put back right after the
			// popup is drawn, so other labels using that style keep their size.
			GUI.skin.GetStyle("MyGamesTitleText").fontSize = 32;
			// The popup returns true to stay open and false once Close is clicked, and that result
			// becomes the new flag.
			achPopup = DoAchievementPopup(new Rect(screenSize.width * 0.15f, screenSize.height * 0.15f, screenSize.width * 0.7f, screenSize.height * 0.7f), selectedAchievement, GUI.skin.GetStyle("MyGamesTitleText"), GUI.skin.GetStyle("MyGamesLabelText"));
			GUI.skin.GetStyle("MyGamesTitleText").fontSize = originalFontSize;
		}
		else
		{
			Rect scrollArea1 = GetScrollArea();
			// The viewport is 78% of the screen, while the content rect from GetScrollArea grows
			// with the number of slots, so longer lists scroll sideways.
			scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width * 0.11f, screenSize.height * 0.11f, screenSize.width * 0.78f, screenSize.height * 0.78f), scrollPosition, scrollArea1, false, false);
			GUI.Box(new Rect(screenSize.width * 0.13f, screenSize.height * 0.13f, scrollArea1.width + (elementWidth * 0.5f), elementWidth * 1.2f), string.Empty, "PopOutGizmo_Header");
			GUI.Label(new Rect(screenSize.width * 0.15f, screenSize.height * 0.16f, scrollArea1.width, elementWidth * 0.6f), "Games", "MyGamesTitleText");
			
			offset = 0;
			for (int i = 0; i < achievements.Count; i++)
			{
				// Achievements that are neither showing nor achieved take no slot, so the next one
				// moves left into their place.
				if (achievements[i].showing || achievements[i].achieved)
				{
					Color currentColor = GUI.color;
					// Shown but unachieved icons are drawn at half grey, and the earlier GUI.color
					// is put back after the button.
					if (!achievements[i].achieved) GUI.color = new Color(0.5f, 0.5f, 0.5f);
					
					// Slot n starts at 24% of the width plus n slot widths, with a tenth of a slot
					// as margin, and the icon fills 80% of the slot. On a 1000 px screen the third
					// slot is at 240 + 200 + 10 = 450, 80 px square.
					if (DoButton(new Rect(screenSize.width * 0.24f + offset + (elementWidth * 0.1f), screenSize.height * 0.14f + (elementWidth * 0.1f), (elementWidth * 0.8f), (elementWidth * 0.8f)), achievements[i].icon))
					{
						if (achievements[i].maxRank > 1)
						{
							GUI.color = GetRankColor(achievements[i].rank, achievements[i].maxRank);
							// For example, a name "Big_Win" at rank 2 of 3 becomes "Big Win Rank
							// 2/3".
							displayedTitle = achievements[i].name.Replace("_", " ") + " Rank " + achievements[i].rank + "/" + achievements[i].maxRank;
						}
						else displayedTitle = achievements[i].name.Replace("_", " ");
						if (MCP.ownProfile)
						{
							// At or above the top rank the last target is shown; below it, the
							// target of the next rank. With 3 ranks, rank 1 shows
							// targetProgress[1] and rank 3 shows targetProgress[2].
							if (achievements[i].rank >= achievements[i].maxRank)
							{
								displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank -1] + "]";
							}
							else
							{
								displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank] + "]";
							}
						}
						else
						{
							displayedDesc = achievements[i].desc;
							
							if (achievements[i].rank > 0)
							{
								// For another profile only the target of the reached rank is
								// shown, with no progress. Trailing newlines are trimmed and
								// exactly one is added, so "Win\n\n" at rank 2 becomes "Win
								// [targetProgress[1]]" plus one newline.
								displayedDesc = achievements[i].desc.TrimEnd('\n') + " [" + achievements[i].targetProgress[achievements[i].rank - 1] + "]" + '\n';
							}
							else displayedDesc = achievements[i].desc.TrimEnd('\n') + '\n';
						}
						selectedAchievement = achievements[i];
						// The popup appears on the next pass, because the branch is chosen at the
						// start of DoGUI.
						achPopup = true;
					}
					GUI.color = currentColor;
					offset += elementWidth;
				}
			}
		}
		// The second and third rows repeat the first at 39% and 64% of the height and run whether
		// or not the popup is open. For another profile they keep the description as it is, with
		// no target added.
		offset = 0;
		for (int i = 0; i < achievements.Count; i++)
		{
			if (achievements[i].showing || achievements[i].achieved)
			{
				Color currentColor = GUI.color;
				if (!achievements[i].achieved) GUI.color = new Color(0.5f, 0.5f, 0.5f);
				
				if (DoButton(new Rect(screenSize.width * 0.24f + offset + (elementWidth * 0.1f), screenSize.height * 0.39f + (elementWidth * 0.1f), (elementWidth * 0.8f), (elementWidth * 0.8f)), achievements[i].icon))
				{
					if (achievements[i].maxRank > 1)
					{
						GUI.color = GetRankColor(achievements[i].rank, achievements[i].maxRank);
						displayedTitle = achievements[i].name.Replace("_", " ") + " Rank " + achievements[i].rank + "/" + achievements[i].maxRank;
					}
					else displayedTitle = achievements[i].name.Replace("_", " ");
					if (MCP.ownProfile)
					{
						if (achievements[i].rank >= achievements[i].maxRank)
						{
							displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank -1] + "]";
						}
						else
						{
							displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank] + "]";
						}
					}
					
					else
					{
						displayedDesc = achievements[i].desc;
					}
					selectedAchievement = achievements[i];
					achPopup = true;
				}
				GUI.color = currentColor;
				offset += elementWidth;
			}
		}
		
		offset = 0;
		for (int i = 0; i < achievements.Count; i++)
		{
			if (achievements[i].showing || achievements[i].achieved)
			{
				Color currentColor = GUI.color;
				if (!achievements[i].achieved) GUI.color = new Color(0.5f, 0.5f, 0.5f);
				
				if (DoButton(new Rect(screenSize.width * 0.24f + offset + (elementWidth * 0.1f), screenSize.height * 0.64f + (elementWidth * 0.1f), (elementWidth * 0.8f), (elementWidth * 0.8f)), achievements[i].icon))
				{
					if (achievements[i].maxRank > 1)
					{
						GUI.color = GetRankColor(achievements[i].rank, achievements[i].maxRank);
						displayedTitle = achievements[i].name.Replace("_", " ") + " Rank " + achievements[i].rank + "/" + achievements[i].maxRank;
					}
					else displayedTitle = achievements[i].name.Replace("_", " ");
					if (MCP.ownProfile)
					{
						if (achievements[i].rank >= achievements[i].maxRank)
						{
							displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank -1] + "]";
						}
						else
						{
							displayedDesc = achievements[i].desc + " [" + achievements[i].currentProgress + "/" + achievements[i].targetProgress[achievements[i].rank] + "]";
						}
					}
					else
					{
						displayedDesc = achievements[i].desc;
					}
					selectedAchievement = achievements[i];
					achPopup = true;
				}
				GUI.color = currentColor;
				offset += elementWidth;
			}
		}
		// This closes the scroll view begun on the non-popup branch, and only when it was begun.
		if (scrollViewBegun) GUI.EndScrollView();
	}
	
	/// <summary>
	/// Handles achievements with 1 or 10 ranks; for any other count nothing is drawn. Star sizes
	/// use the popup width for both sides, so each star is square.
	/// </summary>
	private void DrawStars(Rect popupRect, int currentRank, int numberOfRanks)
	{
		if (numberOfRanks == 1)
		{
			if (currentRank >= 1) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.15f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.1f, (popupRect.width) * 0.1f), goldStar);
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.15f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.1f, (popupRect.width) * 0.1f), emptyStar);
		}
		if (numberOfRanks == 10)
		{
			if (currentRank >= 1)
			{
				// With 10 ranks there are five stars at 0, 7, 14, 21 and 28% of the width, each 9%
				// wide. Star k is empty below rank k, silver from rank k to k+4, and gold from
				// rank k+5. At rank 7, stars 1 and 2 are gold and stars 3 to 5 are silver.
				if (currentRank >= 6) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), goldStar);
				else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), silverStar);
			}
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), emptyStar);
			if (currentRank >= 2)
			{
				if (currentRank >= 7) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.07f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), goldStar);
				else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.07f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), silverStar);
			}
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.07f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), emptyStar);
			if (currentRank >= 3)
			{
				if (currentRank >= 8) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.14f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), goldStar);
				else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.14f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), silverStar);
			}
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.14f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), emptyStar);
			if (currentRank >= 4)
			{
				if (currentRank >= 9) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.21f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), goldStar);
				else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.21f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), silverStar);
			}
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.21f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), emptyStar);
			if (currentRank >= 5)
			{
				if (currentRank >= 10) GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.28f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), goldStar);
				else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.28f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), silverStar);
			}
			else GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.28f), popupRect.y + (popupRect.height * 0.7f), (popupRect.width) * 0.09f, (popupRect.width) * 0.09f), emptyStar);
		}
	}
	
	/// <summary>
	/// Draws the details for ach, but the title and description come from the fields set at click
	/// time. Returns false on the frame Close is clicked and true otherwise, so DoGUI keeps calling
	/// it until then.
	/// </summary>
	private bool DoAchievementPopup(Rect popupRect, MCP.Achievement ach, GUIStyle titleStyle, GUIStyle textStyle)
	{
		// Icon
		GUI.DrawTexture(new Rect(popupRect.x + (popupRect.width * 0.055f), popupRect.y + (popupRect.height * 0.01f), popupRect.width * 0.3f, popupRect.width * 0.3f), ach.icon, ScaleMode.StretchToFill);
		// Title
		TextAnchor oldAnchor = GUI.skin.GetStyle(titleStyle.name).alignment;
		// The alignment is changed on the skin's style by name and restored right after the label,
		// so the change stays inside this call.
		GUI.skin.GetStyle(titleStyle.name).alignment = TextAnchor.UpperCenter;
		// The label height is the style's computed height for the title text.
		GUI.Label(new Rect(popupRect.x + (popupRect.width * 0.05f), popupRect.y + (popupRect.height * 0.55f), popupRect.width * 0.3f, GUI.skin.GetStyle(titleStyle.name).CalcSize(new GUIContent(displayedTitle)).y), displayedTitle, titleStyle);
		GUI.skin.GetStyle(titleStyle.name).alignment = oldAnchor;
		
		DrawStars(popupRect, ach.rank, ach.maxRank);
		
		// Gift Reward
		GUI.Label(new Rect(popupRect.x + (popupRect.width * 0.1f), popupRect.y + (popupRect.height * 0.87f), popupRect.width * 0.3f, GUI.skin.GetStyle(textStyle.name).CalcSize(new GUIContent("Reward: " + ach.reward)).y), "Reward: " + ach.reward, textStyle);
		
		// Header
		GUI.Label(new Rect(popupRect.x + (popupRect.width * 0.385f), popupRect.y + (popupRect.height * 0.01f), GUI.skin.GetStyle(titleStyle.name).CalcSize(new GUIContent("Achievement Details:")).x, GUI.skin.GetStyle(titleStyle.name).CalcSize(new GUIContent("Achievement Details:")).y), "Achievement Details:", titleStyle);
		
		// Description
		oldAnchor = GUI.skin.GetStyle(textStyle.name).alignment;
		GUI.skin.GetStyle(textStyle.name).alignment = TextAnchor.UpperLeft;
		// The description is left-aligned in the right-hand 55% of the popup, with the arrow
		// bullet drawn just to its left.
		GUI.Label(new Rect(popupRect.x + (popupRect.width * 0.44f), popupRect.y + (popupRect.height * 0.11f), popupRect.width * 0.55f, GUI.skin.GetStyle(textStyle.name).CalcSize(new GUIContent(displayedDesc)).y), displayedDesc, textStyle);
		GUI.skin.GetStyle(textStyle.name).alignment = oldAnchor;
		DoBullet(new Rect(popupRect.x + (popupRect.width * 0.39f), popupRect.y + (popupRect.height * 0.114f), popupRect.height * 0.05f, popupRect.height * 0.05f), BulletType.Arrow);
		
		// Close
		if (DoButton(new Rect(popupRect.x + (popupRect.width * 0.4f), popupRect.y + (popupRect.height * 0.9f), popupRect.width * 0.2f, popupRect.height * 0.1f), "Close", "RedButton"))
		{
			// Returning false here is what closes the popup, since DoGUI stores this result in
			// achPopup.
			return false;
		}
		return true;
	}
}
