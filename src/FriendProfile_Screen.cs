/*
 * Shows another member's profile. Start loads textures and starts a coroutine that downloads the
 * selected friend's profile, decodes its nested JSON parts and stores them in memberProfile. Until
 * that finishes, DoGUI draws only the title bar and side gizmo. Once the profile and its
 * achievements exist, the first such frame reads the inventory's profile add-ons into the show
 * flags and text fields and picks the avatar sprite. After that, every frame lays out the avatar
 * panel, a scrolling details panel and an optional stats panel. The scroll content height is the
 * offsetY left by the previous frame, including the position DoStarSign returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FriendProfile_Screen : MenuScreen
{
	/// <summary>
	/// Selects which profile field CalculateStatValue reads. drive has no case there, so it always
	/// yields the 0.1 fallback.
	/// </summary>
	enum MemberStat   { charisma,     drive,     loyalty,     fellowship,     health,     experience }
	
	/// <summary>
	/// Starts true and can be switched off by add-on 4 during profile setup. It decides both the
	/// right panel's height and whether DrawClientStats runs.
	/// </summary>
	bool showStats = true;
	
	/// <summary>
	/// Whole-screen rect whose zero width marks layout as not yet computed. The panel rects below
	/// are fractions of it.
	/// </summary>
	private Rect screenSize;
	private Rect topPanelRect;
	private Rect rightPanelRect;
	private Rect statsPanelRect;
	
	/// <summary>
	/// Content height for the scroll view, copied from offsetY at the end of each DoGUI. The scroll
	/// view therefore always uses the height measured on the previous frame.
	/// </summary>
	private float scrollHeight;
	
	/// <summary>
	/// Stays null until GetMemberProfile parses a successful response. Every drawing path checks it
	/// before reading profile values.
	/// </summary>
	public  MCP.MemberProfile memberProfile;
	
	private Texture avatarImage;
	private Texture avatarBackground;
	private Texture statGradient;
	private Texture statStar;
	private Texture statStarEmpty;	
	private Texture achievementTex;
	
	public  GameObject avatarPrefab;
		
	/// <summary>
	/// Inventory taken from memberProfile during the one-time setup in DoGUI. Its profileAddons
	/// drive the show flags.
	/// </summary>
	private MCP.Inventory   inv;
	/// <summary>
	/// Avatar description decoded from avatarJSON. GetAvatar passes its sprite indices to the
	/// sprite sheet.
	/// </summary>
	private MCP.MyAvatar    myAvatar;
	
	/// <summary>
	/// Each flag comes from an add-on's showing field, where "1" means visible. Each one gates one
	/// section of the scrolling panel.
	/// </summary>
	private bool        showHoroscope = false;
	private bool 		showFavoriteFood = false;
	private bool	    showDreamForFuture = false;
	
	/// <summary>
	/// Defaults used by DoStarSign when the profile has no birthday add-on or its content is empty.
	/// </summary>
	private string      birthdayDay = "1";
	private string      birthdayMonth = "JAN";
	private string      favoriteFood = string.Empty;
	private string      dreamForFuture = string.Empty;
	
	/// <summary>
	/// Running y position inside the scroll view, reset near the top of each frame's scroll
	/// content. Each drawn row advances it, and its final value becomes scrollHeight.
	/// </summary>
	private float       offsetY;
	
	/// <summary>
	/// Guards the add-on parsing and GetAvatar so they run once, on the first frame after the
	/// profile has fully loaded.
	/// </summary>
	private bool 		profileSetup = false;
	
	/// <summary>
	/// Coroutine that requests the profile for username and waits for the download. On a network
	/// error it only logs, leaving memberProfile as it was. On success it maps the JSON and then
	/// decodes each embedded JSON string into its typed field.
	/// </summary>
	public IEnumerator GetMemberProfile(string username) 
	{
	Debug.Log(MCP.memberProfileURL + username);
		// Fetch the member profile from the CMS (pass in the username to do so)
		WWW hs_get = new WWW(MCP.memberProfileURL + username + "&hash=" + MCP.Md5Sum(username + MCP.secretKey));
		// Yielding the WWW object suspends the coroutine until the request finishes, so the error
		// and text checks below see the final result.
		yield return hs_get;
		if (hs_get.error != null)
		{
			Debug.Log("GetMemberProfile(): ERROR: " + hs_get.error);
		} else
		{
			Debug.Log(string.Empty + hs_get.text);
			Debug.Log("GetMemberProfile(): success");


			// Convert the profile to its own variables
			memberProfile = JsonMapper.ToObject<MCP.MemberProfile>(hs_get.text);
			// A null mapping result ends the coroutine, so DoGUI keeps showing only the title bar.
			if (memberProfile == null)
			{
				Debug.Log("Profile null");
				yield break;
			}

			// Game saves are optional and are decoded only when present.
			if (memberProfile.gameSavesJSON != null)
			{
				memberProfile.gameSaves = JsonMapper.ToObject<MCP.MyGameSaves>(memberProfile.gameSavesJSON);
			    Debug.Log("Game Saves: " + memberProfile.gameSavesJSON);
			}
			
			// The same avatar JSON is mapped twice, giving profileImage and myAvatar two
			// separately parsed objects.
			memberProfile.profileImage = JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON);
			myAvatar = JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON);


			// A missing inventory becomes an empty Inventory, so DoGUI can read inv.profileAddons
			// and the achievement button can reach myInventory without a null profile part.
			if (memberProfile.myInventoryJSON == null)
			{
				Debug.Log("User has no inventory, instantiating as empty");
				memberProfile.myInventory = new MCP.Inventory();
			} else
			{

				memberProfile.myInventory = JsonMapper.ToObject<MCP.Inventory>(memberProfile.myInventoryJSON);
				Debug.Log("Inventory: " + memberProfile.myInventoryJSON);
			}


			// mapAchievements is assigned last, and DoGUI waits for it to be non-null. Drawing
			// therefore begins only after every earlier part has been decoded.
			if (memberProfile.mapAchievementsJSON == null)
			{
				Debug.Log("User has no achievements, instantiating as empty");
				memberProfile.mapAchievements = new MCP.MapAchievements();
			} else
			{
				memberProfile.mapAchievements = JsonMapper.ToObject<MCP.MapAchievements>(memberProfile.mapAchievementsJSON);
				Debug.Log("Achievements: " + memberProfile.mapAchievements);
			}
		}
		
	}
	

	/// <summary>
	/// Init runs before anything else. Star-sign data is populated before DoStarSign can ask for
	/// the user's sign. The profile download starts last, using the friend chosen in
	/// MCP.selectedFriend.
	/// </summary>
	void Start ()
	{
		Init();

		StarSigns.PopulateStarSigns();
		
		statGradient = Resources.Load("GUI/graph_gradient") as Texture;
		statStar = Resources.Load("GUI/star_silver") as Texture;
		statStarEmpty = Resources.Load("GUI/star_empty") as Texture;
		achievementTex = Resources.Load("JrAssets/icon_achievements") as Texture;
	    StartCoroutine(GetMemberProfile(MCP.selectedFriend.username));
	}
	
	/// <summary>
	/// PickSprite must run before the two reads that follow, because those reads take the
	/// background and avatar that it selected. The method needs myAvatar, so DoGUI calls it only
	/// after the profile is parsed.
	/// </summary>
	private void GetAvatar()
	{
		avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(myAvatar.indexX, myAvatar.indexY, myAvatar.indexColor, myAvatar.sheetIndex);
		
		avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
	}

	
	
	/// <summary>
	/// Delegates per-frame work to UpdateScreen; all drawing happens in DoGUI.
	/// </summary>
	void Update ()
	{
		UpdateScreen();
	}
	
	/// <summary>
	/// Runs on every GUI event. It recomputes layout when needed, parses add-ons once after
	/// loading, then draws the avatar panel, the scrolling details, optional add-on sections and
	/// optional stats.
	/// </summary>
	public override void DoGUI ()
	{
		// Layout is rebuilt on the first call, when the width is still zero, and whenever the
		// screen width changes. A height-only change leaves the old rects in place. For a 1000x800
		// screen, topPanelRect becomes x 120, y 118, 760 by 400, and statsPanelRect starts at y
		// 142 + 400 = 542 with height 196.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0,Screen.width,Screen.height);
			topPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.1475f, screenSize.width * 0.76f, screenSize.height * 0.5f);
			statsPanelRect = new Rect(screenSize.width * 0.12f, (screenSize.height * 0.1775f) + topPanelRect.height, topPanelRect.width, screenSize.height * 0.245f);
			
			// With stats shown, the right panel is 0.485 of the screen height (388 on an 800-high
			// screen), leaving room for the stats panel below. Without stats it grows to 0.75
			// (600).
			if (showStats)
			{
				rightPanelRect = new Rect(screenSize.width * 0.325f, screenSize.height * 0.1475f, screenSize.width * 0.55f, screenSize.height * 0.485f);
			} else 
			{
				rightPanelRect = new Rect(screenSize.width * 0.325f, screenSize.height * 0.1475f, screenSize.width * 0.55f, screenSize.height * 0.75f);
			}
		}
		
		// The title comes from MCP.selectedFriend, so it shows before the profile has downloaded.
		DoTitleBar(MCP.selectedFriend.firstName + " " + MCP.selectedFriend.lastName + "'s Profile");
		
	    DoSideGizmo(true);
		
		// mapAchievements is the last field GetMemberProfile sets. Checking it ensures the profile
		// is fully decoded before any of it is drawn.
		if (memberProfile != null && memberProfile.mapAchievements != null) 
		{           	
			if (!profileSetup)
			{
				inv = memberProfile.myInventory;
				foreach (MCP.MyProfileAddons p in inv.profileAddons)
				{
				    // The add-on index is parsed as an integer: 1 is favourite food, 2 is
				    // birthday, 3 is dream for the future and 4 toggles stats. Other numbers are
				    // ignored, and a non-numeric index makes int.Parse throw.
				    switch (int.Parse(p.addonIndex))
					{
						//Favorite Food
					    case 1: 
						    showFavoriteFood = p.showing == "1" ? true : false;
							favoriteFood     = p.content;
				            // A null content becomes an empty string so the label text can still
				            // be built.
				            if (favoriteFood == null)
					        {
					            favoriteFood = string.Empty;
					        }
						    break;
						//Birthday
					    case 2: 
						    showHoroscope = p.showing == "1" ? true : false;
							string        birthday = p.content;
							string[]      days = new string[] {string.Empty, string.Empty};
						
							// Birthday content is expected as "day.month", for example "14.FEB",
							// giving birthdayDay "14" and birthdayMonth "FEB". It must contain a
							// dot for days[1] to exist.
							if (birthday != string.Empty && birthday != null)
							{
								days = birthday.Split('.');
							    birthdayDay = days [0];
						        birthdayMonth = days[1];
							}
						    break;
						//Dream for the Future
					    case 3:
						    showDreamForFuture = p.showing == "1" ? true : false;
						    dreamForFuture = p.content;
					        if (dreamForFuture == null)
					        {
					            dreamForFuture = string.Empty;
					        }
						    break;
						//showStats
						case 4:
							showStats = p.showing == "1" ? true : false;
							break;
					}
				}
				GetAvatar();
				profileSetup = true;
			}
			
			// The rect is rebuilt every frame because add-on 4 may have changed showStats after
			// the layout block above had already run.
			if (showStats)
			{
				rightPanelRect = new Rect(screenSize.width * 0.325f, screenSize.height * 0.1475f, screenSize.width * 0.55f, screenSize.height * 0.485f);
			} else 
			{
				rightPanelRect = new Rect(screenSize.width * 0.325f, screenSize.height * 0.1475f, screenSize.width * 0.55f, screenSize.height * 0.75f);
			}
			
			GUI.Box(new Rect(screenSize.width * 0.11f,screenSize.height * 0.1375f,screenSize.width * 0.78f,screenSize.height * 0.8f),string.Empty,"GlassBox");
			
			GUI.BeginGroup(topPanelRect);
			//Avatar
			GUI.Box(new Rect(0,0, topPanelRect.width * 0.25f, topPanelRect.width * 0.25f), string.Empty, "PopOutGizmo_Header");
			DrawAvatar(0,0,topPanelRect.width * 0.5f, topPanelRect.width * 0.5f);
			if (memberProfile != null)
			{
				// Progress is currentZingDay out of 180, shown as a truncated percentage. For
				// example, "45" gives 45 / 180 × 100 = 25%, and "90" gives 50%.
				GUI.Label(new Rect(screenSize.width * 0.001f,screenSize.height * 0.26f, topPanelRect.width * 0.25f, topPanelRect.height * 0.5f), (int)((int.Parse(memberProfile.currentZingDay) / 180f) * 100f) + "%", "ScreenTitle");
			} else
			{
				GUI.Label(new Rect(screenSize.width * 0.001f,screenSize.height * 0.26f, topPanelRect.width * 0.25f, topPanelRect.height * 0.5f), "0%", "ScreenTitle");
			}
			GUI.EndGroup();
			
			// The view is 0.5 of the screen wide, and its height is last frame's offsetY.
			scrollPosition = GUI.BeginScrollView(rightPanelRect, scrollPosition, new Rect(0,0, screenSize.width * 0.5f, scrollHeight));
			
			// An oversized backdrop box, so the background covers however far the content scrolls.
			GUI.Box (new Rect(0,0, screenSize.width * 0.8525f, screenSize.height * 2000), string.Empty, "PopOutGizmo_Header");
			
			// Rows start 2.5% of the panel height down and step by 10% of it. On a 388-high panel
			// the first row is at 9.7, and the next at 48.5.
			offsetY = rightPanelRect.height * 0.025f;
			
			if (memberProfile != null)
			{
				GUI.Box (new Rect(0, offsetY - (rightPanelRect.height * 0.1f), screenSize.width * 0.8525f, rightPanelRect.height * 0.37f), string.Empty, "PopOutGizmo_Header");
				
				if (MCP.isJunior)
				{
					GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Name: " + memberProfile.firstName + " " + memberProfile.lastName, "InnerLabel");
				} else 
				{
					GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Name: " + memberProfile.firstName + " " + memberProfile.lastName, "InnerLabel");
				}
				
				offsetY += rightPanelRect.height * 0.1f;
				
				// Username and course come from MCP.selectedFriend, not from the downloaded
				// profile.
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Username: " + MCP.selectedFriend.username, "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
				
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Current Zing Day: " + memberProfile.currentZingDay + "  Course: " + MCP.selectedFriend.courseName, "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
			} else
			{
				GUI.Box (new Rect(0, offsetY - (rightPanelRect.height * 0.1f), screenSize.width * 0.8525f, rightPanelRect.height * 0.35f), string.Empty, "PopOutGizmo_Header");
				
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Name: Unknown", "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
				
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Username:Unknown", "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
				
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY,screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), "Current Zing Day: Unknown   Course: Unknown", "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
			}

			// The achievements button exists only in debug builds.
			if (Debug.isDebugBuild)
			{
				if (DoButton(new Rect(screenSize.width * 0.4f, screenSize.height * 0, topPanelRect.width * 0.22f, topPanelRect.height * 0.22f), achievementTex))
			   {
	                //load achievements...
    	            bool applyBlanks                     = false;
					List<MCP.Achievement> availableAchievements = new List<MCP.Achievement>();

						availableAchievements = MCP.GetAchievements();
						foreach (MCP.Achievement ach in availableAchievements)
					{
						if (memberProfile.myInventory.achievements == null)
						{
							applyBlanks = true;
							memberProfile.myInventory.achievements = new List<MCP.Inventory.AchievementReference>();
						}
						if (applyBlanks)
						{
							//apply blank achievements to this user, and save the inventory...
							MCP.Inventory.AchievementReference achievement = new MCP.Inventory.AchievementReference();
							achievement.name = ach.name;
							achievement.achieved = false;
							achievement.rank = 0;
							achievement.progress = 0;
							memberProfile.myInventory.achievements.Add(achievement);
						}
						else
						{
							// When the friend already has achievements, progress is copied onto
							// the shared MCP.Achievement objects by matching names. Achievements
							// the friend lacks keep whatever values they already had.
							foreach (MCP.Inventory.AchievementReference userAchievement in memberProfile.myInventory.achievements)
							{
								//Does this user have the achievement he's looking for?
								if (userAchievement.name == ach.name)
								{
									//USER HAS ACHIEVEMENT
									ach.achieved = userAchievement.achieved;
									ach.rank = userAchievement.rank;
									ach.currentProgress = userAchievement.progress;
								}
							}
						}
					}
				                                            
					// The gallery screen reads this list, and ownProfile = false tells it the
					// achievements belong to someone else.
					MCP.displayedAchievements = availableAchievements;
			    
					List<MCP.ComboAchievement> comboAchievements = new List<MCP.ComboAchievement>();

						if (memberProfile.myInventory.comboAchievements == null)
					{
						memberProfile.myInventory.comboAchievements = new List<MCP.Inventory.ComboAchievementReference>();
					}
						foreach (MCP.ComboAchievement ca in comboAchievements)
					{
						foreach (MCP.Achievement ach in ca.tasks)
						{
							if (applyBlanks)
							{
							    //apply blank achievements to this user, and save the inventory...
						    	MCP.Inventory.ComboAchievementReference achievement = new MCP.Inventory.ComboAchievementReference();
							    achievement.name = ach.name;
							    achievement.achieved = false;
							    achievement.rank = 0;
							    achievement.progress = 0;
						    	memberProfile.myInventory.comboAchievements.Add(achievement);
						    }
						    else
						    {
						        // Combo tasks must match on both name and id before progress is
						        // copied.
						        foreach (MCP.Inventory.ComboAchievementReference userAchievement in memberProfile.myInventory.comboAchievements)
						        {
						            //Does this user have the achievement he's looking for?
						            if (userAchievement.name == ach.name && userAchievement.id == ach.id)
						            {
						                //USER HAS ACHIEVEMENT
						                ach.achieved = userAchievement.achieved;
						                ach.rank = userAchievement.rank;
						                ach.currentProgress = userAchievement.progress;
						            }
						        }
						    }
					    }
				    }
			    
				    MCP.ownProfile = false;
			    
					LoadMenu("AchievementGallery");
	            }	
			}
			
		    // Food and dream boxes size their height with CalcHeight at the label's width, so long
		    // text wraps and the box grows with it. The food box pads by 2% of the screen width.
		    if (showFavoriteFood)
			{
	    		offsetY += rightPanelRect.height * 0.1f;
				
			    GUI.Box (new Rect(0, offsetY - (rightPanelRect.height * 0.025f), screenSize.width * 0.55f, (screenSize.width * 0.02f) + GUI.skin.label.CalcHeight(new GUIContent("Favourite Food: " + favoriteFood), screenSize.width * 0.5f)), string.Empty, "PopOutGizmo_Header");
				
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY ,screenSize.width * 0.5f, GUI.skin.label.CalcHeight(new GUIContent("Favourite Food: " + favoriteFood), screenSize.width * 0.5f)), "Favourite Food: " + favoriteFood, "InnerLabel");
				
				offsetY += rightPanelRect.height * 0.1f;
	    	}
			
			if (showDreamForFuture)
			{
	    		// Unlike the food section, offsetY here advances by the measured wrapped height
	    		// plus padding. A long dream therefore pushes the star sign further down.
	    		offsetY += rightPanelRect.height * 0.1f;
				
				GUI.Box (new Rect(0, offsetY - (rightPanelRect.height * 0.025f), screenSize.width * 0.55f, (screenSize.height * 0.02f) + GUI.skin.label.CalcHeight(new GUIContent("Dream for the Future: " + dreamForFuture), screenSize.width * 0.4f)), string.Empty, "PopOutGizmo_Header");
			    
				GUI.Label(new Rect(screenSize.x + (screenSize.width * 0.01f),offsetY ,screenSize.width * 0.4f, GUI.skin.label.CalcHeight(new GUIContent("Dream for the Future: " + dreamForFuture), screenSize.width * 0.4f)), "Dream for the Future: " + dreamForFuture, "InnerLabel");
			    
				offsetY += (screenSize.height * 0.02f) + GUI.skin.label.CalcHeight(new GUIContent("Dream for the Future: " + dreamForFuture), screenSize.width * 0.4f);
	    	}
			
			if (showHoroscope)
			{
			    offsetY += rightPanelRect.height * 0.1f;
			    // DoStarSign starts drawing at offsetY and returns a y position. That position is
			    // added to offsetY, which becomes next frame's scroll height.
			    offsetY += DoStarSign(offsetY);
			}
			GUI.EndScrollView();
			
			if (showStats)
			{
				DrawClientStats();
			}
		} 
		
		// Runs even before the profile loads, when offsetY is still zero or holds the last value,
		// so the scroll height never depends on a half-built layout.
		scrollHeight = offsetY;
	}
	
	
	/// <summary>
	/// Draws five rows inside statsPanelRect: charisma, health, loyalty, fellowship and XP. Each
	/// row has a label, a track, a star and a bar. The star reflects the current level and the bar
	/// colour the next level. The bar length comes from CalculateStatValue, and GUI.color is
	/// restored after each row so later drawing is not tinted.
	/// </summary>
	public void DrawClientStats()
	{
		int charisma = 0;
		int loyalty  = 0;
		int fellow   = 0;
		int health   = 0;
		int xp       = 0;
		Color colorBackup = GUI.color;
		
		GUI.Box(statsPanelRect, string.Empty, "PopOutGizmo_Header");
		
		GUI.BeginGroup(statsPanelRect);
		
		//Charisma
		float offsetY = (statsPanelRect.height * 0.075f);
		
		GUI.Label(new Rect(0, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), "Charisma", "InsightEntry");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f),string.Empty,"PopOutGizmo_Header");
		if (memberProfile != null)
		{
			//Calculate user stars:
			if (int.TryParse(memberProfile.charismaLevel, out charisma))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.charismaLevel));
			} else
			{
				GUI.color = Color.white;
			}
		
			// White means level 0, a negative level or an unparsable level, which draws the empty
			// star. Any other level colour draws the silver star tinted by that colour.
			if (GUI.color == Color.white)
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty);
			} else
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar);
			}
	
			//Calculate bar color and length for the next star
			if (int.TryParse(memberProfile.charismaLevel, out charisma))
			{
			    // The bar takes the colour of the next level. For level 2, ChooseBarColor(3) gives
			    // yellow. An unparsable level falls back to the level-1 tan.
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.charismaLevel) + 1);
			} else
			{
			    GUI.color = new Color(0.75f,0.6f,0.35f);
			}
		
			// Bar width is 0.007 of the panel width per stat point, so a value of 100 gives 0.7,
			// exactly the track's width. A value of 50 fills half the track.
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * (0.007f * CalculateStatValue(MemberStat.charisma)), statsPanelRect.height * 0.1f), statGradient);
		}
		GUI.color = colorBackup;
		
		//Health
		offsetY += (statsPanelRect.height * 0.18f);
		
		GUI.Label(new Rect(0,offsetY,statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), "Health", "InsightEntry");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f),string.Empty,"PopOutGizmo_Header");
		if (memberProfile != null)
		{
			if (int.TryParse(memberProfile.healthLevel, out health))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.healthLevel));
			} else
			{
				GUI.color = Color.white;
			}
		
			if (GUI.color == Color.white)
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty);
			} else
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar);
			}
		
			if (int.TryParse(memberProfile.healthLevel, out health))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.healthLevel) + 1);
			} else
			{
			    GUI.color = new Color(0.75f,0.6f,0.35f);
			}
		
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * (0.007f * CalculateStatValue(MemberStat.health)), statsPanelRect.height * 0.1f), statGradient);
		}

		GUI.color = colorBackup;
		
		//Loyalty
		offsetY += (statsPanelRect.height * 0.18f);
		
		GUI.Label(new Rect(0,offsetY,statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), "Loyalty", "InsightEntry");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f),string.Empty,"PopOutGizmo_Header");
		if (memberProfile != null)
		{
			if (int.TryParse(memberProfile.loyaltyLevel, out loyalty))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.loyaltyLevel));
			} else
			{
				GUI.color = Color.white;
			}
		
			if (GUI.color == Color.white)
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty);
			} else
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar);
			}
			
			if (int.TryParse(memberProfile.loyaltyLevel, out loyalty))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.loyaltyLevel) + 1);
			} else
			{
			    GUI.color = new Color(0.75f,0.6f,0.35f);
			}
		
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * (0.007f * CalculateStatValue(MemberStat.loyalty)), statsPanelRect.height * 0.1f), statGradient);
		}
		GUI.color = colorBackup;
		
		//Fellowship
		offsetY += (statsPanelRect.height * 0.18f);
		
		GUI.Label(new Rect(0,offsetY,statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), "Fellowship", "InsightEntry");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f),string.Empty,"PopOutGizmo_Header");
		if (memberProfile != null)
		{
			if (int.TryParse(memberProfile.fellowshipLevel, out fellow))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.fellowshipLevel));
			} else
			{
				GUI.color = Color.white;
			}
		
			if (GUI.color == Color.white)
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty);
			} else
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar);
			}
		
			if (int.TryParse(memberProfile.fellowshipLevel, out fellow))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.fellowshipLevel) + 1);
			} else
			{
			    GUI.color = new Color(0.75f,0.6f,0.35f);
			}
		
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * (0.007f * CalculateStatValue(MemberStat.fellowship)), statsPanelRect.height * 0.1f), statGradient);
		}
		GUI.color = colorBackup;
		
		//XP
		offsetY += (statsPanelRect.height * 0.18f);
		
		GUI.Label(new Rect(0,offsetY,statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), "XP", "InsightEntry");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f),string.Empty,"PopOutGizmo_Header");
		if (memberProfile != null)
		{
			if (int.TryParse(memberProfile.xpLevel, out xp))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.xpLevel));
			} else
			{
				GUI.color = Color.white;
			}
		
			if (GUI.color == Color.white)
			{
				// This row's star sits at 0.939 of the width rather than 0.938.
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.939f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty);
			} else
			{
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.939f, offsetY - (statsPanelRect.height * 0.10f), statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar);
			}
		
			if (int.TryParse(memberProfile.xpLevel, out xp))
			{
			    GUI.color = ChooseBarColor(int.Parse(memberProfile.xpLevel) + 1);
			} else
			{
			    GUI.color = new Color(0.75f,0.6f,0.35f);
			}
		
		
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * (0.007f * CalculateStatValue(MemberStat.experience)), statsPanelRect.height * 0.1f), statGradient);
		}
		GUI.color = colorBackup;
		
		GUI.EndGroup();
	}

	/// <summary>
	/// Reads the raw stat string picked by stat and returns it as a float only when it parses and
	/// is above zero. For example, "42.5" gives 42.5, while "0" or "abc" give 0.1. The 0.1 keeps a
	/// sliver of bar visible (0.0007 of the panel width).
	/// </summary>
	private float CalculateStatValue(MemberStat stat)
	{
		float testedVal = 0;

		switch (stat)
		{
		   case MemberStat.charisma:
			if (float.TryParse(memberProfile.charisma, out testedVal))
			{
				if (testedVal > 0)
				{
				    return float.Parse(memberProfile.charisma);
				}
			}
		    break;
		case MemberStat.experience:
			if (float.TryParse(memberProfile.xp, out testedVal))
			{
				if (testedVal > 0)
                {
                    return float.Parse(memberProfile.xp);
		        }
			}
		    break;
		case MemberStat.fellowship:
			if (float.TryParse(memberProfile.fellowship, out testedVal))
			{
				if (testedVal > 0)
                {
                    return float.Parse(memberProfile.fellowship);
		        }
			}
		    break;
		case MemberStat.health:
			if (float.TryParse(memberProfile.health, out testedVal))
			{
				if (testedVal > 0)
                {
                    return float.Parse(memberProfile.health);
		        }
			}
		    break;
		case MemberStat.loyalty:
			if (float.TryParse(memberProfile.loyalty, out testedVal))
			{
				if (testedVal > 0)
                {
                    return float.Parse(memberProfile.loyalty);
		        }
			}
		    break;
		}

        return 0.1f; //default as we don't want 0 bars...
	}
	
	/// <summary>
	/// Maps a level to a colour. Levels above 3 are clamped to 3, so 5 gives yellow. 0 gives white,
	/// 1 tan, 2 light grey and 3 yellow. Negative levels reach the default case and get white,
	/// which DrawClientStats treats as "no star".
	/// </summary>
	private Color ChooseBarColor( int statLevel )
	{
		if (statLevel > 3)
	    {
		    statLevel = 3;
	    }
		
		switch (statLevel)
		{
		    case 0:
		        return Color.white;
		    case 1:
		        return new Color(0.75f,0.6f,0.35f);
		    case 2:
		        return new Color(0.9f,0.9f,0.9f);
		    case 3:
		        return Color.yellow; 
		    default:
		        return Color.white;
		}
	}
	
	/// <summary>
	/// The background fills half the given size, and the avatar is a quarter of that size offset by
	/// an eighth, which centres it. DoGUI passes 0.5 of a 760-wide panel (380), so the background
	/// is 190 square, matching the header box, and the avatar is 95 square at 47.5, 47.5.
	/// </summary>
	public void DrawAvatar (float x, float y, float width, float height)
	{
		GUI.DrawTexture(new Rect(x, y, width * 0.5f, height * 0.5f), avatarBackground);
		GUI.DrawTexture(new Rect(x + (width * 0.125f), y + (height * 0.125f), width * 0.25f, height * 0.25f), avatarImage);
	}
	
	/// <summary>
	/// Looks up the sign from the stored birthday, draws a large glyph with a framed backdrop, then
	/// draws the label "Star Sign" and five name lines. It returns the y below the last line. Skin
	/// settings are changed only for the glyph and restored afterwards.
	/// </summary>
	public float DoStarSign (float offsetY)
	{
		StarSigns.SetUserStarSign(birthdayDay, birthdayMonth);
		
		//Draw the glyph
		int storeFontSize = GUI.skin.label.fontSize;
		TextAnchor storeAlignment = GUI.skin.label.alignment;
		
		GUI.skin.label.fontSize = (int)(_fontSize_xLarge * 2.5f);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		
		// Empty text drawn in the header style, measured from the glyph at the enlarged font,
		// gives a backdrop sized to the symbol.
		GUI.Label(new Rect(0, offsetY, rightPanelRect.width * 0.3f, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.3f)), string.Empty, "PopOutGizmo_Header");
		offsetY += (statsPanelRect.height * 0.15f);
		
		// Junior mode places the glyph 0.15 of the stats panel height below the advanced offset;
		// otherwise it sits 0.10 above it.
		if (MCP.isJunior)
		{
			GUI.Label(new Rect(rightPanelRect.width * 0, offsetY + (statsPanelRect.height * 0.15f), rightPanelRect.width * 0.3f, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.4f)), string.Empty + StarSigns.currentStartSign.symbol);
		} else 
		{
			GUI.Label(new Rect(rightPanelRect.width * 0, offsetY - (statsPanelRect.height * 0.10f), rightPanelRect.width * 0.3f, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.4f)), string.Empty + StarSigns.currentStartSign.symbol);	
		}
		
		GUI.skin.label.fontSize = storeFontSize;
		GUI.skin.label.alignment = storeAlignment;
		
		GUI.Label(new Rect(rightPanelRect.width * 0.078f, offsetY - (statsPanelRect.height * 0.10f), rightPanelRect.width * 0.45f, rightPanelRect.height * 0.15f), "Star Sign", "InnerLabel");
		
		String      starSignDetails; //can set maximum width of these panels to be 0.6 for now...
		
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.60f, rightPanelRect.height * 0.15f), "Latin: " + StarSigns.currentStartSign.latin, "InnerLabel");
		
		// Each detail line advances offsetY by its wrapped height at 0.6 of the panel width. The
		// measurement runs after the font was restored, so it uses the normal label size.
		offsetY += GUI.skin.label.CalcHeight(new GUIContent("Latin: " + StarSigns.currentStartSign.latin), rightPanelRect.width * 0.6f);
		starSignDetails = "English: " + StarSigns.currentStartSign.english;
		
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.60f, GUI.skin.label.CalcHeight(new GUIContent(starSignDetails), rightPanelRect.width * 0.3f)), starSignDetails, "InnerLabel");
			
		offsetY += GUI.skin.label.CalcHeight(new GUIContent("English: " + StarSigns.currentStartSign.english), rightPanelRect.width * 0.6f);
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f, rightPanelRect.height * 0.15f), "Greek: " + StarSigns.currentStartSign.greek, "InnerLabel");
		offsetY += GUI.skin.label.CalcHeight(new GUIContent("Greek: " + StarSigns.currentStartSign.greek), rightPanelRect.width * 0.6f);

		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f, rightPanelRect.height * 0.15f), "Sanskrit: " + StarSigns.currentStartSign.sanskrit, "InnerLabel");
		offsetY += GUI.skin.label.CalcHeight(new GUIContent("Sanskrit: " + StarSigns.currentStartSign.sanskrit), rightPanelRect.width * 0.6f);
			
		starSignDetails = "Sumero-Babylonian: " + StarSigns.currentStartSign.sumeroBabylonian;
		
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.5f, GUI.skin.label.CalcHeight(new GUIContent(starSignDetails), rightPanelRect.width * 0.50f)), starSignDetails, "InnerLabel");
		offsetY += GUI.skin.label.CalcHeight(new GUIContent("Sumero-Babylonian: " + StarSigns.currentStartSign.sumeroBabylonian), rightPanelRect.width * 0.6f);
		
		// The result is an absolute y position inside the scroll view, not the height added by
		// this method.
		return offsetY;
	}
}
