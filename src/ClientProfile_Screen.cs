/*
 * Shows and edits a member's profile page: Start decides whose profile to show, loads the stat
 * textures, picks an avatar sprite and reads the profile addons into bought and show flags plus
 * birthday, food and dream text. DoGUI then draws the page on every GUI pass. It rebuilds the
 * layout rects when the screen width changes and runs a one-time addon setup once a profile with
 * achievements exists. It then draws either the read-only profile view or the edit form.
 * Confirming the edit copies the fields back into the inventory addons and starts
 * MCP.UpdateMemberProfile. The state switch, show and bought flags, birthday strings and
 * scrollHeight carry over from one GUI pass to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClientProfile_Screen : MenuScreen
{
	/// <summary>
	/// Only two modes exist: the EDIT button moves to edit, and CONFIRM moves back to profile. EDIT
	/// is only drawn when MCP.selectedFriend is null, so a friend's profile can never be edited.
	/// </summary>
	private enum InternalState
	{
		profile,			// state for viewing profile
		edit,				// state for editing profile
	}

	/// <summary>
	/// Start sets this to profile, so the screen always opens in view mode.
	/// </summary>
	private InternalState internalState;

	/// <summary>
	/// screen sizes and GUI container sizes and positions
	/// </summary>
	private Rect screenSize;
	/// <summary>
	/// These rects are rebuilt together in DoGUI whenever screenSize.width is zero or differs from
	/// Screen.width. Because screenSize starts zero-wide, the first DoGUI call always builds them.
	/// topPanelRect is the avatar area and the origin for the avatar group.
	/// </summary>
	private Rect topPanelRect;
	/// <summary>
	/// The profile state resets its height on every frame: 0.485 of screen height when stats are
	/// shown, otherwise 0.75. The edit state always uses 0.75. It is the viewport of the scroll
	/// view on the right.
	/// </summary>
	private Rect rightPanelRect;
	/// <summary>
	/// Sits below the top panel: y = 0.1775 × screen height + topPanelRect.height. On a 1280×720
	/// screen that is 127.8 + 360 = 487.8, with height 0.245 × 720 = 176.4.
	/// </summary>
	private Rect statsPanelRect;
	/// <summary>
	/// Height of the scroll view content. It is written at the end of each profile or edit frame
	/// and read by the next frame's BeginScrollView, so the scrollable extent always trails the
	/// drawn content by one frame.
	/// </summary>
	private float scrollHeight = 0.0f;

	/// <summary>
	/// cache the profile of the user we're viewing
	/// </summary>
	public MCP.MemberProfile memberProfile;

	/// <summary>
	/// Stuff that we should really cache from the networking message;
	/// there is no need to call it 1000's of times for static stuff
	/// </summary>
	private Texture avatarImage;
	/// <summary>
	/// Both textures come from the avatar prefab's StaticSpriteSheet after PickSprite, and
	/// DrawAvatar draws them. They must be read after PickSprite or they hold the previous
	/// selection.
	/// </summary>
	private Texture avatarBackground;

	/// <summary>
	/// Stuff for drawing the stat bars
	/// </summary>
	private Texture statGradient;
	/// <summary>
	/// Loaded from Resources in Start. DrawClientStats tints statGradient for each bar and draws
	/// statStar or statStarEmpty as the rank icon.
	/// </summary>
	private Texture statStar;
	private Texture statStarEmpty;

	private static Dictionary<string, int> nd = new Dictionary<string, int> {
		{"ALEPH",1},
		{"BETH",2},
		{"GIMEL",3},
		{"DALETH",4},
		{"TAW",400},
		{"SHIN",300},
		{"RESH",200},
		{"QOPH",100},
		{"PE",80},
		{"AYIN",70},
		{"SAMEKH",60},
		{"NUN",50},
		{"MEM",40},
		{"LAMED",30},
		{"KAPH",20},									
		{"YOD",10},
		{"TSADE",90},
		{"HE",5},
		{"VAU",6},
		{"ZAIN",7},
		{"HETH",8},
		{"TETH",9}	
	};

	[System.Serializable]
	public class MentorStats
	{
		public float charisma;
		public float drive;
		public float loyalty;
		public float fellowship;
		public float health;
		public float experience;
	}

	public MentorStats mentorStats;

	// the prefab to be used as a profile image
	public GameObject avatarPrefab;

	[System.Serializable]
	public class BioExtensions
	{
		public string name;
		public string data; 
	}

	/// <summary>
	/// Use this to store the xtra bio details in a generic Key and property manner
	/// </summary>
	public List<BioExtensions> bioExtensions;

	//buyables
	private string birthdayDay = "1";
	/// <summary>
	/// Defaults used until addon 2 supplies a value. The addon stores both as "day.MONTH", for
	/// example "14.FEB" gives day "14" and month "FEB". The edit fields cap them at 2 and 3
	/// characters.
	/// </summary>
	private string birthdayMonth = "JAN";
	private string isMentor;

	/// <summary>
	/// Taken from memberProfile.myInventory in Start and again in DoGUI's one-time setup. Confirm
	/// writes the edited values into its profileAddons before the profile update starts, so a
	/// profile must have been present for confirm to work.
	/// </summary>
	private MCP.Inventory inv;
	/// <summary>
	/// Filled only by GetMemberProfile from the friend's avatarJSON. GetAvatar reads it.
	/// </summary>
	private MCP.MyAvatar myAvatar;
	/// <summary>
	/// Loading replaces null addon content with empty text, so the drawing code can read .Length
	/// and pass these to text fields.
	/// </summary>
	private string favoriteFood		            = string.Empty;
	private string dreamForFuture	            = string.Empty;
	/// <summary>
	/// Bought flags decide which fields and checkboxes the edit form offers, and show flags decide
	/// which sections the view draws. statsBought is only set true in the editor branch of Start.
	/// </summary>
	private bool statsBought		            = false;
	private bool horoscopesBought	            = false;
	private bool favFoodBought		            = false;
	private bool dreamBought  		            = false;
	private bool showStats                      = false;
	private bool showHoroscope                  = false;
	private bool showFavoriteFood               = false;
	private bool showDreamForFuture             = false;
	/// <summary>
	/// Guards the addon parsing in DoGUI so it runs once. It becomes true on the first frame where
	/// memberProfile and its mapAchievements are both non-null. For a friend, that is after
	/// GetMemberProfile completes. Nothing here sets it back to false.
	/// </summary>
	private bool profileSetup                   = false;

	/// <summary>
	/// use to set up the profile and avatar
	/// </summary>
	public IEnumerator GetMemberProfile(string username)
	{

        // Coroutine: it requests the profile for username, appending "&hash=" and the MD5 of the
        // username joined with MCP.secretKey, then waits for the download. On error it only logs,
        // and memberProfile keeps its previous value.
        Debug.Log(MCP.memberProfileURL + username);
		WWW hs_get = new WWW(MCP.memberProfileURL + username + "&hash=" + MCP.Md5Sum(username + MCP.secretKey));
		// Start does not wait on this coroutine. DoGUI keeps drawing with whatever memberProfile
		// holds until the assignment below, which runs in the same step as all the nested
		// deserialisation that follows it.
		yield return hs_get;
		if (hs_get.error != null)
		{
			Debug.Log("GetMemberProfile(): ERROR: " + hs_get.error);
		}
		else
		{	
			Debug.Log(string.Empty + hs_get.text);
			Debug.Log("GetMemberProfile(): success");
			// LitJson maps the response into a fresh MemberProfile. Several members arrive as JSON
			// strings and are deserialised one by one below.
			memberProfile = LitJson.JsonMapper.ToObject<MCP.MemberProfile>(hs_get.text);


			if (memberProfile == null)
			{
				Debug.Log("Profile null");
			}

            if (memberProfile.gameSavesJSON != null)
            {
                memberProfile.gameSaves = LitJson.JsonMapper.ToObject<MCP.MyGameSaves>(memberProfile.gameSavesJSON);
                Debug.Log("Game Saves: " + memberProfile.gameSavesJSON);
            }


			// avatarJSON is parsed twice into two separate MyAvatar objects: one kept on the
			// profile, one kept in myAvatar for GetAvatar.
			memberProfile.profileImage = LitJson.JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON);
			myAvatar = LitJson.JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON);

			// A missing inventory becomes a new Inventory, so later code that reads
			// memberProfile.myInventory gets an object instead of null.
			if (memberProfile.myInventoryJSON == null)
			{
				Debug.Log( "User has no inventory, instantiating as empty" );
				// Deserialize the inventory as an empty object if no inv avail
				memberProfile.myInventory = new MCP.Inventory();				
			}
			else
			{
				memberProfile.myInventory =  LitJson.JsonMapper.ToObject<MCP.Inventory>(memberProfile.myInventoryJSON);
				Debug.Log("Inventory: " + memberProfile.myInventoryJSON);
			}
			
			// Achievements get the same treatment. Because mapAchievements is non-null after this,
			// DoGUI's one-time setup can start on its next pass.
			if (memberProfile.mapAchievementsJSON == null)
			{
				Debug.Log( "User has no achievements, instantiating as empty" );
				memberProfile.mapAchievements = new MCP.MapAchievements();				
			}
			else
			{
				memberProfile.mapAchievements = LitJson.JsonMapper.ToObject<MCP.MapAchievements>(memberProfile.mapAchievementsJSON);
				Debug.Log("Achievements: " + memberProfile.mapAchievements);
			}
		}
	}

	// pull the character image out of the myAvatar hashtable containing image details
	private void GetAvatar()
	{
		// Applies the friend's sprite indices to the prefab's StaticSpriteSheet, then reads back
		// the selected background and avatar textures. Only DoGUI's one-time setup calls it, for a
		// friend, so myAvatar has already been filled by GetMemberProfile.
		avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(myAvatar.indexX, myAvatar.indexY, myAvatar.indexColor,myAvatar.sheetIndex);
		avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
	}

	// Use this for initialization
	void Start () 
	{
		// first order of business always - set all the fonts, sizes and colors
		Init();	

		// sets their star sign
		StarSigns.PopulateStarSigns();				
		
		// Init and StarSigns.PopulateStarSigns have already run at this point, so fonts and star
		// sign data exist before any drawing.
		internalState = InternalState.profile;

		// Apparently Start is called only once for a prefab that's loaded on demand.  Weird.
		statGradient = Resources.Load("GUI/graph_gradient") as Texture;
		statStar = Resources.Load("GUI/star_silver") as Texture;
		statStarEmpty = Resources.Load("GUI/star_empty") as Texture;

		// With a logged-in user, a friend's profile is fetched asynchronously while the user's own
		// profile is taken straight from MCP.userInfo. Either way the sprite is first picked from
		// the user's own avatar, so a friend's page shows the viewer's avatar until GetAvatar runs
		// in DoGUI's one-time setup.
		if(MCP.userInfo != null)
		{
			Debug.Log ("Getting profile from MCP...");
			if (MCP.selectedFriend != null)
			{
				StartCoroutine (GetMemberProfile (MCP.selectedFriend.username));
			}
			else
			{
				memberProfile = MCP.userInfo.memberProfile;
			}
			// PickSprite must come before the two reads, because the textures are whatever the
			// sprite sheet selected last.
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY, MCP.userInfo.myAvatar.indexColor,MCP.userInfo.myAvatar.sheetIndex);
			avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
			avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
		}
		else
		{
			// Without user info, a fixed set of sprite indices is used, and memberProfile stays as
			// it was.
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(5, 0, 3,1);
			avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
			avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
		}

		
		// For a friend, the coroutine has only reached its first yield here, so this block works
		// on whatever memberProfile held before. DoGUI's one-time setup repeats the parsing once
		// the download completes.
		if (memberProfile != null)
		{
			inv = memberProfile.myInventory;
			// set the values from init to prevent the 'true reads as false' problems
			// etc
			foreach(MCP.MyProfileAddons pa in inv.profileAddons)
			{
				// Null addon fields are replaced with defaults so the comparisons with "1" and the
				// int.Parse of addonIndex below see strings. int.Parse would throw on a null
				// addonIndex.
				if (pa.bought == null)
				{
					pa.bought = "0";
				}
				if (pa.name == null)
				{
					pa.name = string.Empty;
				}					
				if (pa.showing == null)
				{
					pa.showing = "0";
				}
				if (pa.content == null)
				{
					pa.content = string.Empty;
				}	
				if (pa.addonIndex == null)
				{
					pa.addonIndex = "0";
				}	
				if (pa.unlocked == null)
				{
					pa.unlocked = "0";					
				}
			}
			
			
			foreach (MCP.MyProfileAddons addon in inv.profileAddons)
			{
				// addonIndex picks the addon: 1 is favourite food, 2 is birthday and horoscope, 3
				// is dream for the future, 4 is the stats preference. Other numbers are ignored. A
				// non-numeric index makes int.Parse throw and aborts Start.
				int index = int.Parse(addon.addonIndex);
				switch(index)
				{
				case 1: //favoriteFood
					// Only the exact string "1" counts as true. "0", "" or anything else reads as
					// false.
					favFoodBought = addon.bought == "1" ? true : false;
					showFavoriteFood = addon.showing == "1" ? true : false;
					favoriteFood = addon.content;

					if(favoriteFood == null)
					{
						favoriteFood = string.Empty;

					}
					break;
				
				case 2: //horoscope, birthdate										
					
					horoscopesBought = addon.bought == "1" ? true : false;
					showHoroscope = addon.showing == "1" ? true : false;					
					string birthdate = addon.content;
					string[] birthdateArray = new string[2]{string.Empty, string.Empty};
					// Content "7.MAR" splits on the dot into day "7" and month "MAR". Empty or
					// null content keeps the defaults "1" and "JAN".
					if (birthdate != string.Empty && birthdate != null)
					{
						birthdateArray = birthdate.Split('.');
						// [0] is day number, [1] is day string
						birthdayDay = birthdateArray[0];
						birthdayMonth = birthdateArray[1];
					}
					break;
				
				case 3: //dreamForFuture					
					
					dreamBought = addon.bought == "1" ? true : false;
					showDreamForFuture = addon.showing == "1" ? true : false;					
					dreamForFuture = addon.content;
					
					if(dreamForFuture == null)
					{
						dreamForFuture = string.Empty;
					}
					break;
				
					// the "SHOW STATS" preference
				case 4: //showStats
					
					// Start reads nothing from addon 4. showStats is taken from it only in DoGUI's
					// one-time setup.
					break;
				}
				
			}	
		}		
		
		//for Testing in editor
		if (Application.isEditor)
		{
			// In the editor every section is switched on and given sample dream text so the full
			// layout can be seen. DoGUI's one-time setup later overwrites the flags of any addons
			// the profile actually holds, but statsBought stays true.
			showDreamForFuture = showFavoriteFood = showHoroscope = showStats = true;
			dreamBought = favFoodBought = horoscopesBought = statsBought = true;
			dreamForFuture = @"Mary had a little lamb, it's fleece was white as snow, and everywhere that Mary went the lamb was sure to go. The quick brown fox jumps over the lazy dog.";

		}

	}
	// Update is called once per frame
	void Update () {
		
		UpdateScreen();
		
		HandleTouch();

	}
	
	/// <summary>
	/// Runs on every GUI pass. It saves the default label alignment and font size, forces
	/// upper-left alignment, and restores both at the end so the changes made here do not leak into
	/// other screens. Order: title bar and side gizmo, layout rebuild, one-time setup, then the
	/// drawing for the current state.
	/// </summary>
	public override void DoGUI()
	{
		// CACHE GUI STATES
		TextAnchor oldAlign = GUI.skin.label.alignment;
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		int oldSize = GUI.skin.label.fontSize;
			
		DoTitleBar(MCP.Text(400 /*"PROFILE"*/));
		DoSideGizmo(true);
		
		
		// Do any re-orientation logic
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			// Example on 1280×720: topPanelRect is (25.6, 106.2, 1228.8, 360) and statsPanelRect
			// is (25.6, 487.8, 1228.8, 176.4). rightPanelRect is at x 384 with height 349.2 when
			// stats show, or 540 when they do not. A change of height alone does not trigger a
			// rebuild.
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1475f, screenSize.width * 0.96f, screenSize.height * 0.5f);
			statsPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1775f + topPanelRect.height, topPanelRect.width, screenSize.height * 0.245f);
			// if we show the stats we have to make adjustments
			if(showStats)
			{
				rightPanelRect = new Rect(screenSize.width * 0.30f, screenSize.height * 0.1475f, screenSize.width * 0.675f, screenSize.height * 0.485f);

			}
			else
			{
				rightPanelRect = new Rect(screenSize.width * 0.30f, screenSize.height * 0.1475f, screenSize.width * 0.675f, screenSize.height * 0.75f);
			}
		}
		
		// do any one time set up we may need to do and can only occur after the profile is set
		if (memberProfile != null && memberProfile.mapAchievements != null)
		{
			
			// Repeats Start's addon parsing, this time also reading showStats from addon 4. For a
			// friend it also calls GetAvatar so the friend's avatar replaces the one picked in
			// Start. It runs once, on the first frame the downloaded or cached profile has
			// achievements.
			if(!profileSetup)
			{
				inv = memberProfile.myInventory;
				foreach (MCP.MyProfileAddons addon in inv.profileAddons)
				{
					int index = int.Parse(addon.addonIndex);
					switch(index)
					{
					case 1: //favoriteFood
						favFoodBought = addon.bought == "1" ? true : false;
						showFavoriteFood = addon.showing == "1" ? true : false;
						favoriteFood = addon.content;
						
						if(favoriteFood == null)
						{
							favoriteFood = string.Empty;
						}
						break;
						
					case 2: //horoscope, birthdate
						
						horoscopesBought = addon.bought == "1" ? true : false;
						showHoroscope = addon.showing == "1" ? true : false;
						string birthdate = addon.content;
						string[] birthdateArray = new string[2]{string.Empty, string.Empty};
						if (birthdate != string.Empty && birthdate != null)
						{
							birthdateArray = birthdate.Split('.');
							// [0] is day number, [1] is day string
							birthdayDay = birthdateArray[0];
							birthdayMonth = birthdateArray[1];
						}
						break;
						
					case 3: //dreamForFuture					
						
						dreamBought = addon.bought == "1" ? true : false;
						showDreamForFuture = addon.showing == "1" ? true : false;					
						dreamForFuture = addon.content;
						
						if(dreamForFuture == null)
						{
							dreamForFuture = string.Empty;
						}
						break;
						
						// the "SHOW STATS" preference
					case 4: //showStats
						// This is the only place showStats is read from the stored addon.
						showStats = addon.showing == "1" ? true : false;	
						break;
					}
				}
				
				if(MCP.selectedFriend != null)
				{
					// myAvatar is only filled for friends, so the user's own profile keeps the
					// avatar picked in Start.
					GetAvatar();
				}
				
				profileSetup = true;
			}
		}
		
		switch(internalState)
		{
		// VIEW STATES
		case InternalState.profile:

			
			// adjust the positioning for the display of stats
			if(showStats)
			{
				// Setting the height on every frame lets a showStats change made in edit take
				// effect as soon as the view returns, without waiting for a layout rebuild.
				rightPanelRect.height = screenSize.height * 0.485f;
			}
			else
			{
				rightPanelRect.height = screenSize.height * 0.75f;
			}
			
			// draw the container
			GUI.Box(new Rect(screenSize.width * 0.01f, screenSize.height * 0.1375f, screenSize.width * 0.98f, screenSize.height * 0.80f), string.Empty, "BackPanel");
			
			// draw the avatar on the left
			GUI.BeginGroup(topPanelRect);
			// Inside BeginGroup, coordinates are relative to topPanelRect. DrawAvatar receives
			// half the panel width and 1.25 times its height, and halves both again itself.
			GUI.Box(new Rect(topPanelRect.width * 0.02f, topPanelRect.height * 0.01f,topPanelRect.width * 0.25f, topPanelRect.height * 0.6f), string.Empty, "BackPanel");
			DrawAvatar(topPanelRect.width * 0.02f, 0.0f, topPanelRect.width * 0.5f, topPanelRect.height * 1.25f);
			GUI.EndGroup();
			
			// Drawn after EndGroup, so its rect is in screen coordinates even though it is sized
			// from topPanelRect. The user's own profile points the gallery at MCP.achievements. A
			// friend's profile builds a fresh list from MCP.GetAchievements and overlays the
			// friend's stored progress, then AchievementGallery is loaded.
			if ( DoButton( new Rect(topPanelRect.width * 0.045f, topPanelRect.height * 1.0f, topPanelRect.width * 0.24f, topPanelRect.height * 0.1f), MCP.Text(/*"ACHIEVEMENTS"*/401), "MainButton" , true) )
            {
				if(MCP.selectedFriend == null)
				{
					// assign own achievements
					MCP.displayedAchievements = MCP.achievements;
					MCP.ownProfile = true;
				}
				else
				{
					// set up the achievement values
					bool requiresArrayGeneration = false;					
					// The empty list is immediately replaced by the result of MCP.GetAchievements.
					List<MCP.Achievement> list = new List<MCP.Achievement>();
					list = MCP.GetAchievements();					
					
					foreach(MCP.Achievement a in list)
					{
						
						//if their achievement list is null lets just initialize all of them to false and 0
						if(memberProfile.myInventory.achievements == null)
						{
							// The null check only succeeds on the first pass, because it replaces
							// the list. From then on requiresArrayGeneration stays true, so every
							// achievement gets a zeroed reference. For example, 10 achievements
							// and a null list give 10 entries with achieved false and rank and
							// progress 0, while the Achievement objects keep the values from
							// GetAchievements.
							requiresArrayGeneration = true;	
							memberProfile.myInventory.achievements = new List<MCP.Inventory.AchievementReference>();
						}
						
						if(requiresArrayGeneration)
						{
							// just generate a basic value
							MCP.Inventory.AchievementReference temp = new MCP.Inventory.AchievementReference();
							temp.name = a.name;
							temp.achieved = false;
							temp.rank = 0;
							temp.progress = 0;
							// add it in the false state
							memberProfile.myInventory.achievements.Add(temp);
						}
						else
						{
							
							//since its not null run and set them
							foreach(MCP.Inventory.AchievementReference temp in memberProfile.myInventory.achievements)
							{
								
								//Yay name they are the same
								if(temp.name == a.name)
								{
									// set them up
									a.achieved = temp.achieved;
									// Matching is by name only. If two stored references share a
									// name, the later one wins because the inner loop keeps going.
									a.rank = temp.rank;
									a.currentProgress = temp.progress;
								}
							}
						}
						
					}
					
					//save the list
					MCP.displayedAchievements = list;

					// combo achievements
					List<MCP.ComboAchievement> comboList = new List<MCP.ComboAchievement>();

					// Ensures the friend's inventory holds a combo list, empty if none came with
					// the profile.
					if(memberProfile.myInventory.comboAchievements == null)
					{
						memberProfile.myInventory.comboAchievements = new List<MCP.Inventory.ComboAchievementReference>();
					}

					// combo achievements
					foreach(MCP.ComboAchievement a in comboList)
					{
						foreach(MCP.Achievement taskAchieve in a.tasks)
						{
							//if their achievement list is null lets just initialize all of them to false and 0
							if(requiresArrayGeneration)
							{
								// just generate a basic value
								MCP.Inventory.ComboAchievementReference temp = new MCP.Inventory.ComboAchievementReference();
								temp.name = taskAchieve.name;
								temp.achieved = false;
								temp.rank = 0;
								temp.progress = 0;
								// add it in the false state
								memberProfile.myInventory.comboAchievements.Add(temp);
							}
							else
							{
								
								//since its not null run and set them
								foreach(MCP.Inventory.ComboAchievementReference temp in memberProfile.myInventory.comboAchievements)
								{
									
									//Yay name they are the same
									if(temp.name == taskAchieve.name && temp.id == taskAchieve.id)
									{
										// set them up
										taskAchieve.achieved = temp.achieved;
										taskAchieve.rank = temp.rank;
										taskAchieve.currentProgress = temp.progress;
									}
								}
							}
						}
					}
					
					MCP.ownProfile = false;
				}
				
				// Both branches end here, after MCP.displayedAchievements and MCP.ownProfile have
				// been set for the gallery.
				LoadMenu("AchievementGallery");
			}
			
			// we're viewing our own profile, add the edit button and functions
			if (MCP.selectedFriend == null)
			{
				// Placed 0.15 of the panel height below ACHIEVEMENTS, and only for the user's own
				// profile.
				if ( DoButton( new Rect(topPanelRect.width * 0.045f, topPanelRect.height * 1.15f, topPanelRect.width * 0.24f, topPanelRect.height * 0.1f), MCP.Text(/*"EDIT"*/402), "MainButton" , true) )
				{
					internalState = InternalState.edit;
				}
			}
			
			// DRAW THE PROFILE DETAILS ON THE RIGHT
			scrollPosition = GUI.BeginScrollView( rightPanelRect, scrollPosition, new Rect(0.0f,0.0f,rightPanelRect.width * 0.5f, scrollHeight));			
			// The background is 2000 screen heights tall, so it covers any scroll extent the
			// content can reach.
			GUI.Box(new Rect(0.0f, 0.0f, screenSize.width * 0.8525f, screenSize.height * 2000.0f), string.Empty, "BackPanel");
			
			// offsetY is measured inside the scroll content and starts at 0. Each section below
			// advances it, and its final value becomes scrollHeight.
			float offsetY = rightPanelRect.height * 0.0f;
			
			// MainLabelLeft's alignment is flipped between right and left for every row below.
			// This saved value restores it after the dream section.
			TextAnchor ta = GUI.skin.GetStyle("MainLabelLeft").alignment;
			
			if (memberProfile != null)
			{				
				
				// Each row is a right-aligned caption in a 0.2-screen-wide column and a
				// left-aligned value starting at 0.23 of screen width. Rows step 0.15 of the panel
				// height, for example 0.15 × 349.2 = 52.38 px.
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"NAME:" */403),"MainLabelLeft");
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f),
				          memberProfile.firstName + " " + memberProfile.lastName,"MainLabelLeft");
				
				
				offsetY += rightPanelRect.height * 0.15f;
				
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"USERNAME:" */404),"MainLabelLeft");
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
				// A friend's username comes from the selected friend entry, otherwise from
				// MCP.userInfo.
				if (MCP.selectedFriend != null)
				{
					GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f),
					          MCP.selectedFriend.username,"MainLabelLeft");
				}
				else
				{
					GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f),
					          MCP.userInfo.username,"MainLabelLeft");
				}
				
				offsetY += rightPanelRect.height * 0.15f;
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"DAY:" */405)+" ","MainLabelLeft");
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f),
				          memberProfile.currentZingDay,"MainLabelLeft");
				
				offsetY += rightPanelRect.height * 0.15f;
				
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"COURSE:" */406)+" ","MainLabelLeft");
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
				
				// The course percentage is currentZingDay divided by 180, times 100, truncated.
				// Day "45" shows 25% and "90" shows 50%. A non-numeric day makes int.Parse throw.
				// The course name is read from MCP.userInfo.
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f),MCP.userInfo.courseName + ": "+ (int)(int.Parse(memberProfile.currentZingDay)/180f * 100) + "%","MainLabelLeft");
				
				
				
				offsetY += rightPanelRect.height * 0.15f;
			}
			else
			{
				// We are in MCP mode, or a non-vg page
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"SAVES:" */407),"MainLabelLeft");
				offsetY += rightPanelRect.height * 0.1f;

				// TARGET:
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"TARGET:" */408), "MainLabelLeft");
				offsetY += rightPanelRect.height * 0.1f;

				// RANK
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f),
				          MCP.Text(/*"RANK:" */409), "MainLabelLeft");
				offsetY += rightPanelRect.height * 0.1f;
				
			}		
			
			// Favorite Food
			if(showFavoriteFood)
			{
				// The row heights are measured with the default label style at each column's
				// width. The advance after the row is a fixed 0.15 of the panel height, plus the
				// 0.1 gap before it.
				offsetY += rightPanelRect.height * 0.1f;
				
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(/*"FAVORITE FOOD:"*/410)+" "),screenSize.width * 0.2f) ),
				          MCP.Text(/*"FAVORITE FOOD:" */410)+" ","MainLabelLeft");
				
				GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.28f,  GUI.skin.label.CalcHeight(new GUIContent(favoriteFood),screenSize.width * 0.28f)),
				          favoriteFood,"MainLabelLeft");				
				
				//something is jacked up, hack it for now, because its off by 0.01 somewhere - adjust this later
				offsetY += rightPanelRect.height * 0.15f;
			}
			
			// Dream for Future
			if(showDreamForFuture)
			{
				// tta is the skin's own MainLabelLeft style object, so changing its alignment
				// changes the shared style. That is why the saved alignment is restored
				// afterwards.
				GUIStyle tta = GUI.skin.GetStyle("MainLabelLeft");
				
				offsetY += rightPanelRect.height * 0.1f;
				
				tta.alignment = TextAnchor.UpperRight;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.01f, offsetY, screenSize.width * 0.2f,  tta.CalcHeight(new GUIContent(MCP.Text(/*"DREAMS FOR THE FUTURE:"*/411)+" "),screenSize.width * 0.2f)),
				          MCP.Text(/*"DREAMS FOR THE FUTURE:" */411)+" ",
				          tta);
				
				tta.alignment = TextAnchor.UpperLeft;
				GUI.Label(new Rect(screenSize.x + screenSize.width * 0.23f, offsetY, screenSize.width * 0.4f,  tta.CalcHeight(new GUIContent(dreamForFuture),screenSize.width *  0.4f)),
				          dreamForFuture,
				          tta);
				
				if(dreamForFuture.Length > 0)
				{
					// The advance is the measured height of caption and dream together at 0.4 of
					// screen width. With empty text it falls back to 0.2 of the panel height.
					offsetY += tta.CalcHeight(new GUIContent(MCP.Text(/*"DREAMS FOR THE FUTURE:"*/411) +" "+dreamForFuture),screenSize.width * 0.4f);
				}
				else
				{
					offsetY += rightPanelRect.height * 0.2f;
				}
				
			}
			
			GUI.skin.GetStyle("MainLabelLeft").alignment = ta;
			// Horoscopes/Star Signs need to go on Right panel and inside the scroll box
			if(showHoroscope)
			{
				offsetY += DoStarSign(offsetY);
			}
			
			// The offsetY reached by now is stored into scrollHeight just below, and that sizes
			// the content on the next frame.
			GUI.EndScrollView();
			
			// HANDLE THE PLAYER STAT BARS
			if(showStats)
			{
				// The stat bars sit outside the scroll view, in statsPanelRect, which is why the
				// right panel is shorter whenever showStats is on.
				DrawClientStats();
			}
			
			// store for later to adjust in confirm being pressed on 'edit'
			scrollHeight = offsetY;
			break;
		// EDIT STATES
		case InternalState.edit:
			
			
			// Edit mode always uses the tall panel, because the stats panel is not drawn here.
			rightPanelRect.height = screenSize.height * 0.75f;
			
			// start container
			GUI.Box(new Rect(screenSize.width * 0.01f, screenSize.height * 0.1375f, screenSize.width * 0.98f, screenSize.height * 0.80f), string.Empty, "BackPanel");
			
			// draw the avatar on the left
			GUI.BeginGroup(topPanelRect);
			GUI.Box(new Rect(topPanelRect.width * 0.02f, topPanelRect.height * 0.01f,topPanelRect.width * 0.25f, topPanelRect.height * 0.6f), string.Empty, "BackPanel");
			DrawAvatar(topPanelRect.width * 0.02f, 0.0f, topPanelRect.width * 0.5f, topPanelRect.height * 1.25f);
			GUI.EndGroup();
			
			// Confirm sits 1.7 panel heights down, below the avatar. With user info, it writes the
			// show flags as "1"/"0" and the text into addons 1–3, leaves the bought values and
			// addon 4 untouched, and starts MCP.UpdateMemberProfile(false). The state goes back to
			// profile in all cases, but the rest of the edit form still draws this frame.
			if ( DoButton( new Rect(topPanelRect.width * 0.045f, topPanelRect.height * 1.7f, topPanelRect.width * 0.24f, topPanelRect.height * 0.1f), MCP.Text(/*"CONFIRM"*/412), "MainButton" , true) )
            {

				// if this is a personal profile perform the save otherwise go back home
				if(MCP.userInfo != null)
				{		
					foreach(MCP.MyProfileAddons addon in inv.profileAddons)
					{
						int index = int.Parse(addon.addonIndex);
						switch(index)
						{
						case 1: //favoriteFood
							
							addon.showing = showFavoriteFood ? "1" : "0";
							
							addon.content = favoriteFood;						
							
							break;
						
						case 2: //horoscope, birthdate
							
							addon.showing = showHoroscope ? "1" : "0";
							
							// The birthday is saved as day, a dot, then month, for example "7" and
							// "MAR" give "7.MAR". That is the same format the loading code splits
							// on.
							addon.content = birthdayDay+"."+birthdayMonth;
							
							break;
						
						case 3: //dreamForFuture					
							addon.showing = showDreamForFuture ? "1" : "0";
							
							addon.content = dreamForFuture;
							
							break;
						
							// the "SHOW STATS" preference
						case 4: //showStats						
						
							break;
						}
						
					}					
					
					// this will record any special data values like Star Sign, Drunkenness Level, etc
					StartCoroutine(MCP.UpdateMemberProfile(false));
				}
				
				internalState = InternalState.profile;
			}
			
			
			// EDIT STUFF ON THE RIGHT
			scrollPosition = GUI.BeginScrollView( rightPanelRect, scrollPosition,new Rect(0.0f,0.0f,screenSize.width * 0.5f, scrollHeight * 1.2f));
			
			GUI.Box(new Rect(0.0f, 0.0f, screenSize.width * 0.8525f, screenSize.height * 2000.0f), string.Empty, "BackPanel");

			// Default to The first day of the month of January, the default month, and gracefully catch errors
			
			// TITLE
			GUI.Label(new Rect(screenSize.width * 0.02f,  screenSize.height * 0.08f, screenSize.width * 0.4f, screenSize.height * 0.2f),
			          MCP.Text(/*"BIRTHDAY:"*/413)+" ",
			          "MainLabelLeft");

			// LABELS
			GUI.Label(new Rect(screenSize.width * 0.15f, screenSize.height * -0.1f, screenSize.width * 0.4f, screenSize.height * 0.2f),
			          MCP.Text(/*"DAY"*/414),
			          "MainLabelLeft");
			
			// The DAY and MONTH captions run from −0.1 to +0.1 of screen height, so they straddle
			// the top edge of the scroll content.
			GUI.Label(new Rect(screenSize.width * 0.27f, screenSize.height * -0.1f, screenSize.width * 0.4f, screenSize.height * 0.2f),
			          MCP.Text(/*"MONTH"*/415),
			          "MainLabelLeft");


			// INPUT FIELDS						
			birthdayDay = GUI.TextField(new Rect(screenSize.width * 0.2f, screenSize.height * 0.07f, screenSize.width * 0.1f, screenSize.height * 0.05f), 
			                             birthdayDay, 2,"TextField");
			
			// The field is fed the uppercased month, so any lowercase letters typed this frame are
			// uppercased on the next one. It holds at most 3 characters.
			birthdayMonth = GUI.TextField(new Rect(screenSize.width * 0.32f, screenSize.height * 0.07f, screenSize.width * 0.2f, screenSize.height * 0.05f), 
			                              birthdayMonth.ToUpper(), 3, "TextField");
			// The day is clamped only when the field is non-empty, so it can be cleared while
			// typing. "45" becomes "31" and "0" becomes "1". "ab" fails TryParse, leaves dayResult
			// at 0, and also becomes "1".
			int dayResult = 0;
			// sow too bad that ParseOrDefault isn't implemented on ints yet :(
			if (birthdayDay.Length > 0)
			{				
					int.TryParse(birthdayDay, out dayResult);					
					if(dayResult > 31) //the day math for gematria/star signs/attributes		
					{
						birthdayDay = "31";
					}
					if(dayResult < 1)
					{
						birthdayDay = "1";
					}
			}
			// A month is only checked once it reaches three characters. An unknown one such as
			// "XYZ" resets to "JAN", while shorter text is left alone so typing can continue.
			if(birthdayMonth.Length >= 3 && !IsMonthValid(birthdayMonth.ToUpper()))
			{
				birthdayMonth = "JAN";
			}
			
			// SHOW OR NO SHOW? AND TOGGLE IF DIFFERENT

			offsetY = screenSize.height * 0.22f;

			// Horoscope/"Star Sign" Field
			if (horoscopesBought && showHoroscope)
			{
				// The star sign is recomputed from the current birthday fields on every frame
				// while the horoscope is bought and shown. The Latin name is only drawn for a
				// valid month.
				StarSigns.SetUserStarSign(birthdayDay, birthdayMonth);
				GUI.Label(new Rect(screenSize.width * 0.02f, offsetY , rightPanelRect.width * 0.6f, rightPanelRect.height * 0.1f),
				          "Horoscope: ",
				          "MainLabelLeft");
				// Guard against invalid months
				if(IsMonthValid(birthdayMonth.ToUpper()))
				{
					GUI.Label(new Rect(screenSize.width * 0.2f, offsetY, rightPanelRect.width * 0.6f, GUI.skin.label.CalcHeight(new GUIContent(StarSigns.currentStartSign.latin),rightPanelRect.width *  0.3f)),
					          StarSigns.currentStartSign.latin,
					          "MainLabelLeft");
				}
				
				offsetY += screenSize.height * 0.12f;
			}
	
			// Favorite Food Field
			if (favFoodBought && showFavoriteFood)
			{
				
				GUI.Label(new Rect(screenSize.width * 0.02f, offsetY, screenSize.width * 0.4f, screenSize.height * 0.2f),
				          MCP.Text(/*"FAVOURITE FOOD:"*/410)+" ",
				          "MainLabelLeft");
				
				// Favourite food is limited to 24 characters. The dream field below allows 256.
				favoriteFood = GUI.TextField(new Rect(screenSize.width * 0.2f, offsetY, screenSize.width * 0.4f, screenSize.height * 0.05f), favoriteFood, 24);
				
				offsetY += screenSize.height * 0.13f;
			}
			
			// Dream For Future Field
			if (dreamBought && showDreamForFuture)
			{
				
				GUI.Label(new Rect(screenSize.width * 0.02f, offsetY, screenSize.width * 0.4f, screenSize.height * 0.2f),
				          MCP.Text(/*"DREAM FOR THE FUTURE":*/416)+" ",
				          "MainLabelLeft");
				dreamForFuture = GUI.TextField(new Rect(screenSize.width * 0.2f, offsetY, screenSize.width * 0.4f, screenSize.height * 0.29f), dreamForFuture,256);
				// dyn offset
				offsetY += screenSize.height * 0.13f;
				
				
			}
			
			// The checkboxes below are not in the scroll view. Example scrollHeight with all three
			// fields on a 720-high screen: offsetY is 0.22h + 0.12h + 0.13h + 0.13h = 0.60h = 432,
			// plus rightPanelRect.y 106.2 gives 538.2, which the next frame scales to 645.84.
			GUI.EndScrollView();
			
			// debugging purposes
			if(MCP.userInfo != null)
			{
				// After the fields are drawn, the bought flags for addons 1–3 are refreshed from
				// the inventory. This only ever sets them true. Without user info, all three are
				// forced true, so every checkbox appears.
				List<MCP.MyProfileAddons> mia = inv.profileAddons;
				foreach(MCP.MyProfileAddons tem in mia)
				{
					switch(int.Parse(tem.addonIndex))
					{
					case 1: //favoriteFood
						if(tem.bought == "1")
						{
							favFoodBought = true;
						}
						break;
					
					case 2: //horoscope, birthdate
						if(tem.bought == "1")
						{
							horoscopesBought = true;
						}
						break;
					
					case 3: //dreamForFuture					
						if(tem.bought == "1")
						{
							dreamBought = true;
						}
						break;
					}
				}
			}
			else
			{
				horoscopesBought = true;
				favFoodBought = true;
				dreamBought = true;
			}
			
			// cache current values
			int currentSize = GUI.skin.FindStyle("MainLabelLeft").fontSize;
			TextAnchor currentAlign = GUI.skin.FindStyle("MainLabelLeft").alignment;
			// make all this text smaller
			GUI.skin.FindStyle("MainLabelLeft").fontSize = 14;
			GUI.skin.FindStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
			
			// GO! Better make the toggles for the horoscope, 
			// favfood, and dreamforfuture;
			if(favFoodBought)
			{
				// Each checkbox writes straight into its show flag. That flag decides, on the next
				// frame, whether the matching edit field is drawn, and it is what Confirm saves.
				showFavoriteFood = DoCheckBox(new Rect(screenSize.width * 0.05f, screenSize.height * 0.475f, screenSize.width * 0.1f, screenSize.height * 0.1f),
				                              showFavoriteFood, string.Empty);
				
				GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.48f, screenSize.width * 0.2f, screenSize.height * 0.2f),
				          MCP.Text(/*"SHOW FAVORITE"*/417),
				          "MainLabelLeft");
			}
			
			if(horoscopesBought)
			{
				showHoroscope = DoCheckBox(new Rect(screenSize.width * 0.05f, screenSize.height * 0.575f, screenSize.width * 0.1f, screenSize.height * 0.1f),
				                           showHoroscope, string.Empty);
				
				GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.58f, screenSize.width * 0.2f, screenSize.height * 0.2f),
				          MCP.Text(/*"SHOW HOROSCOPE"*/418),
				          "MainLabelLeft");				
			}
			
			// GO!
			if(dreamBought)
			{
				showDreamForFuture = DoCheckBox(new Rect(screenSize.width * 0.05f, screenSize.height * 0.675f, screenSize.width * 0.1f, screenSize.height * 0.1f),
				                                showDreamForFuture, string.Empty);
				
				GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.675f, screenSize.width * 0.15f, screenSize.height * 0.2f),
				          MCP.Text(/*"SHOW DREAMS"*/419),
				          "MainLabelLeft");		
			}
			
			// Only statsBought gates the stats toggle, and Start sets it true only in the editor.
			if(statsBought)
			{
				showStats = DoCheckBox(new Rect(screenSize.width * 0.05f, screenSize.height * 0.775f, screenSize.width * 0.1f, screenSize.height * 0.1f),
				                       showStats, string.Empty);
				
				GUI.Label(new Rect(screenSize.width * 0.1f, screenSize.height * 0.78f, screenSize.width * 0.2f, screenSize.height * 0.2f),
				          MCP.Text(/*"SHOW STATS"*/420),
				          "MainLabelLeft");	
			}
			
			// dynamically adjust the height of the container
			scrollHeight = offsetY + rightPanelRect.y;
			
			// revert them back
			GUI.skin.FindStyle("MainLabelLeft").fontSize = currentSize;
			GUI.skin.FindStyle("MainLabelLeft").alignment = currentAlign;

			break;
		}
		
		// END CONTENT: REVERT GUI STATES
		GUI.skin.label.alignment = oldAlign;
		// Restores the label alignment and font size saved at the start, so other screens see the
		// skin unchanged.
		GUI.skin.label.fontSize = oldSize;
		
	}
	
	
	
	/// <summary>
	/// Picks the profile field CalculateStatValue parses. drive has no case there, so it always
	/// yields 0.1.
	/// </summary>
	private enum MemberStat
	{
		charisma,
		drive,
		loyalty,
		fellowship,
		health,
		experience
	}
	
	
	/// <summary>
	/// Parses the chosen profile string as a float and returns it when it is greater than zero.
	/// Null, non-numeric, zero or negative text all fall through to 0.1, so the bar always has some
	/// width. For example "42.5" gives 42.5, while "abc" and "-3" give 0.1. memberProfile must be
	/// non-null, which DrawClientStats checks before calling.
	/// </summary>
	private float CalculateStatValue(MemberStat stat)
	{
		float placeholder = 0.0f; // supposed to test for garbage in the database
		switch(stat)
		{
		
		case MemberStat.charisma:
			
			if (float.TryParse(memberProfile.charisma, out placeholder))
			{
				if (placeholder > 0.0f)
				{
					return float.Parse(memberProfile.charisma);
				}
			}
			break;
			
		case MemberStat.experience:
			if (float.TryParse(memberProfile.xp, out placeholder))
			{
				if (placeholder > 0.0f)
				
				{
					return float.Parse(memberProfile.xp);
				}
			}
			break;
			
		case MemberStat.fellowship:
			if (float.TryParse(memberProfile.fellowship, out placeholder))
			{
				if (placeholder > 0.0f)
				{
					return float.Parse(memberProfile.fellowship);
				}
			}
			break;
			
		case MemberStat.health:
			if (float.TryParse(memberProfile.health, out placeholder))
			{
				if (placeholder > 0.0f)
				{
					return float.Parse(memberProfile.health);
				}
			}
			break;
			
		case MemberStat.loyalty:
			if (float.TryParse(memberProfile.loyalty, out placeholder))
			{
				if (placeholder > 0.0f)
				{
					return float.Parse(memberProfile.loyalty);
				}
			}
			break;
		}
		// whatever happens just show some bar
		return 0.1f;
	}
	
	/// <summary>
	/// Chooses the color for the bargraph based on rank.
	/// </summary>
	/// <returns>The bar color.</returns>
	/// <param name="statLevel">Stat level.</param>
	private Color ChooseBarColor(int statLevel)
	{
		// Levels above 3 are clamped to 3. 0 is white, 1 is a brownish tone, 2 is light grey and 3
		// is yellow. Negative levels match no case and also return white.
		if(statLevel > 3)
		{
			statLevel = 3;
		}
		switch(statLevel)
		{
		case 0:
			return Color.white;
		case 1:
			return new Color(0.75f,0.6f,0.35f);
		case 2:
			return new Color(0.9f,0.9f,0.9f);
		case 3:
			return Color.yellow;
		}
		return Color.white;
	}
	
	
	/// <summary>
	/// Draws the player stats bars
	/// </summary>
	public void DrawClientStats()
	{
		
		// Draws five rows (charisma, health, loyalty, fellowship, experience) inside
		// statsPanelRect, starting at 0.075 of its height and spaced 0.18 apart. GUI.color is
		// saved here and restored after each row so the tints do not spill into the next row.
		int tempRank;
		Color temp = GUI.color;
		
		
		GUI.Box(statsPanelRect, string.Empty, "BackPanel");
		
		
		// draw the stats left and right
		GUI.BeginGroup(statsPanelRect);
		// Each row has a caption in the left 22.5% and a backing box 70% wide. The bar and star
		// are only drawn when a profile exists.
		float offsetY = statsPanelRect.height * 0.075f;
		GUI.Label(new Rect( 0.0f, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), MCP.Text(/*"CHARISMA"*/421), "MainLabelLeft");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f), string.Empty, "BackPanel");
		if(memberProfile != null)
		{
			
			// The level string picks the star tint. An unparsable level is treated as white.
			if(int.TryParse(memberProfile.charismaLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.charismaLevel));
			}
			else
			{
				GUI.color = Color.white;
			}
			// A white tint means level 0, a negative level or an unparsable one, and gets the
			// empty star. Any other level gets the filled star in its colour. Example: level "2"
			// draws a light grey filled star.
			if(GUI.color == Color.white)
			{
				// draw the blank
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty, ScaleMode.ScaleToFit);
			}
			else
			{
				// draw the star
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar, ScaleMode.ScaleToFit);
			}
			//bring color back
			if(int.TryParse(memberProfile.charismaLevel, out tempRank))
			{
				// The bar uses the colour of the next level up. Level 1 gives a grey bar, and
				// level 3 stays yellow because of the clamp. An unparsable level gets the brownish
				// level-1 colour.
				GUI.color = ChooseBarColor(int.Parse(memberProfile.charismaLevel) + 1);
			}
			else
			{
				GUI.color = new Color(0.75f,0.6f,0.35f);
			}
			// Bar width is 0.007 × value × panel width, so a value of 100 fills the 0.7-wide box
			// exactly: on a 1228.8-wide panel that is 860.16 px. Larger values run past the box,
			// and the 0.1 fallback gives a sliver.
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * ((0.007f) * CalculateStatValue(MemberStat.charisma)), statsPanelRect.height * 0.1f),
			                statGradient);
		}
		GUI.color = temp;
		
		offsetY += statsPanelRect.height * 0.18f;
		
		// Health repeats the charisma pattern with the health level and value.
		GUI.Label(new Rect(0.0f, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), MCP.Text(/*"HEALTH"*/422), "MainLabelLeft");		
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f), string.Empty, "BackPanel");
		if(memberProfile != null)
		{
			if(int.TryParse(memberProfile.healthLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.healthLevel));
			}
			else
			{
				GUI.color = Color.white;
			}
			if(GUI.color == Color.white)
			{
				// draw the blank
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty, ScaleMode.ScaleToFit);
			}
			else
			{
				// draw the star
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar, ScaleMode.ScaleToFit);
			}
			//bring color back
			if(int.TryParse(memberProfile.healthLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.healthLevel) + 1);
			}
			else
			{
				GUI.color = new Color(0.75f,0.6f,0.35f);
			}
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * ((0.007f) * CalculateStatValue(MemberStat.health)), statsPanelRect.height * 0.1f),
			                statGradient);
		}
		
		GUI.color = temp;
		
		offsetY += statsPanelRect.height * 0.18f;
		
		// Loyalty follows the same star-then-bar pattern.
		GUI.Label(new Rect( 0.0f, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), MCP.Text(/*"LOYALTY"*/423), "MainLabelLeft");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f), string.Empty, "BackPanel");
		if(memberProfile != null)
		{
			if(int.TryParse(memberProfile.loyaltyLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.loyaltyLevel));
			}
			else
			{
				GUI.color = Color.white;
			}
			if(GUI.color == Color.white)
			{
				// draw the blank
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty, ScaleMode.ScaleToFit);
			}
			else
			{
				// draw the star
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar, ScaleMode.ScaleToFit);
			}
			//bring color back
			if(int.TryParse(memberProfile.loyaltyLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.loyaltyLevel) + 1);
			}
			else
			{
				GUI.color = new Color(0.75f,0.6f,0.35f);
			}
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * ((0.007f) * CalculateStatValue(MemberStat.loyalty)), statsPanelRect.height * 0.1f),
			                statGradient);
		}
		
		GUI.color = temp;
		
		offsetY += statsPanelRect.height * 0.18f;
		
		// Fellowship follows the same pattern.
		GUI.Label(new Rect( 0.0f, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), MCP.Text(/*"FELLOWSHIP"*/424), "MainLabelLeft");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f), string.Empty, "BackPanel");		
		
		if(memberProfile != null)
		{
			if(int.TryParse(memberProfile.fellowshipLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.fellowshipLevel));
			}
			else
			{
				GUI.color = Color.white;
			}
			if(GUI.color == Color.white)
			{
				// draw the blank
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty, ScaleMode.ScaleToFit);
			}
			else
			{
				// draw the star
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.938f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar, ScaleMode.ScaleToFit);
			}
			//bring color back
			if(int.TryParse(memberProfile.fellowshipLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.fellowshipLevel) + 1);
			}
			else
			{
				GUI.color = new Color(0.75f,0.6f,0.35f);
			}
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * ((0.007f) * CalculateStatValue(MemberStat.fellowship)), statsPanelRect.height * 0.1f),
			                statGradient);
		}
		GUI.color = temp;
		
		offsetY += statsPanelRect.height * 0.18f;
		
		// Experience reads xpLevel for the star and bar colour, and xp for the bar length.
		GUI.Label(new Rect( 0.0f, offsetY, statsPanelRect.width * 0.225f, statsPanelRect.height * 0.1f), MCP.Text(/*"EXPERIENCE"*/425), "MainLabelLeft");
		GUI.Box(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * 0.7f, statsPanelRect.height * 0.1f), string.Empty, "BackPanel");
		
		if(memberProfile != null)
		{
			if(int.TryParse(memberProfile.xpLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.xpLevel));
			}
			else
			{
				GUI.color = Color.white;
			}
			if(GUI.color == Color.white)
			{
				// draw the blank
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.939f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStarEmpty, ScaleMode.ScaleToFit);
			}
			else
			{
				// draw the star
				GUI.DrawTexture(new Rect(statsPanelRect.width * 0.939f, offsetY - statsPanelRect.height * 0.1f, statsPanelRect.width * 0.051f, statsPanelRect.height * 0.26f), statStar, ScaleMode.ScaleToFit);
			}
			//bring color back
			if(int.TryParse(memberProfile.xpLevel, out tempRank))
			{
				GUI.color = ChooseBarColor(int.Parse(memberProfile.xpLevel) + 1);
			}
			else
			{
				GUI.color = new Color(0.75f,0.6f,0.35f);
			}
			GUI.DrawTexture(new Rect(statsPanelRect.width * 0.225f, offsetY, statsPanelRect.width * ((0.007f) * CalculateStatValue(MemberStat.experience)), statsPanelRect.height * 0.1f),
			                statGradient);
		}
		GUI.color = temp;		
		// Closes the group opened at the top, after the last colour restore.
		GUI.EndGroup();
		

	}
	
	/// <summary>
	/// Draws the avatar, duh.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void DrawAvatar(float x, float y, float width, float height)
	{
		// Do the rect, halved
		Rect r = new Rect(x, y, width * 0.5f, height * 0.5f);		
		
		// update shadow
		Rect shadow = new Rect(r);
		// The background rect is half the width and height passed in, and the shadow is the same
		// rect moved by shadowOffset on both axes and tinted shadowColor. The avatar is drawn a
		// quarter of the size at an inset of one eighth, which centres it in the background.
		// Example with the profile call on a 1228.8×360 panel: background 307.2×225 at (24.576,
		// 0), image 153.6×112.5 at (101.376, 56.25). GUI.color is left white afterwards.
		shadow.x += shadowOffset;
		shadow.y += shadowOffset;
		
		// draw shadow
		GUI.color = shadowColor;		
		GUI.DrawTexture(shadow, avatarBackground, ScaleMode.ScaleToFit);
		
		// Do the BG
		GUI.color = Color.white;
		GUI.DrawTexture(r, avatarBackground, ScaleMode.ScaleToFit);
		
		
		// Do the image
		GUI.DrawTexture(new Rect(x + (width * 0.125f), y + (height * 0.125f), width * 0.25f, height * 0.25f), avatarImage, ScaleMode.ScaleToFit);
		
		
		
	}
	
	/// <summary>
	/// Accepts only the twelve three-letter month abbreviations in upper case. Callers uppercase
	/// the text first, so "feb" passes as "FEB".
	/// </summary>
	private bool IsMonthValid(string month)
	{
		switch (month)
		{
		case "JAN":
			return true;
		case "FEB":
			return true;
		case "MAR":
			return true;
		case "APR":
			return true;
		case "MAY":
			return true;
		case "JUN":
			return true;
		case "JUL":
			return true;
		case "AUG":
			return true;
		case "SEP":
			return true;
		case "OCT":
			return true;
		case "NOV":
			return true;
		case "DEC":
			return true;
		default:
			return false;
		}
	}
	
	
	/// <summary>
	/// Runs all teh star sign logic down to math gamatria applications
	/// </summary>
	/// <returns>The star sign.</returns>
	/// <param name="offsetY">Offset Y, hoping they won't need X.</param>
	public float DoStarSign(float offsetY)
	{		
		// Recomputes the star sign from the current birthday strings, so an edited birthday shows
		// as soon as the view returns. Every field below reads StarSigns.currentStartSign
		// afterwards.
		StarSigns.SetUserStarSign(birthdayDay, birthdayMonth);
		
		//temp
		int tempSize = GUI.skin.label.fontSize;
		TextAnchor tempAlign = GUI.skin.label.alignment;
		// The default label is enlarged to 2.5 times the extra-large font and centred for the
		// symbol. Its size and alignment are restored after the symbol is drawn.
		GUI.skin.label.fontSize = (int)(_fontSize_xLarge * 2.5f);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		
		// A background box sized by the enlarged symbol's height at 0.3 of the panel width.
		GUI.Label(new Rect(rightPanelRect.width * 0.025f, offsetY, rightPanelRect.width * 0.25f,
		                   GUI.skin.label.CalcHeight(new GUIContent("" + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.3f)),
		          string.Empty, "BackPanel");
		
		
		// Vertical steps in this method are fractions of statsPanelRect's height, even though the
		// drawing is in the right scroll panel.
		offsetY += statsPanelRect.height * 0.15f;
		
		Color TEMP = GUI.color;
		GUI.color = colorZingMagenta;
		// The symbol is drawn in colorZingMagenta. In junior mode it sits 0.15 stats-panel heights
		// lower, otherwise 0.1 higher.
		if(MCP.isJunior)
		{
			GUI.Label(new Rect(rightPanelRect.width * 0.0f, offsetY + (statsPanelRect.height * 0.15f), rightPanelRect.width * 0.3f, 
			                   GUI.skin.label.CalcHeight(new GUIContent("" + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.4f)),
			          "" + StarSigns.currentStartSign.symbol);
		}
		else
		{
			GUI.Label(new Rect(rightPanelRect.width * 0.0f, offsetY - (statsPanelRect.height * 0.1f), rightPanelRect.width * 0.3f, 
			                   GUI.skin.label.CalcHeight(new GUIContent("" + StarSigns.currentStartSign.symbol), rightPanelRect.width * 0.4f)),
			          "" + StarSigns.currentStartSign.symbol);
		}
		
		
		GUI.color = TEMP;
		
		// revert it back
		GUI.skin.label.fontSize = tempSize;
		GUI.skin.label.alignment = tempAlign;
		
		// The net shift from the symbol block is +0.05 of the stats panel height. With a 176.4
		// panel: +26.46 − 17.64 = +8.82 before the name rows begin.
		offsetY -= statsPanelRect.height * 0.1f;
		
		// this is the period of the sun sign;
		GUI.Label(new Rect(rightPanelRect.width * 0.078f, offsetY, rightPanelRect.width * 0.45f, rightPanelRect.height * 0.15f),
		          MCP.Text(/*"SUN SIGN"*/426),
		          "MainLabelLeft");
		// The name rows sit at 0.35 of the panel width, to the right of the symbol. The sun sign
		// caption is on the same line as the Latin name.
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f, rightPanelRect.height * 0.15f),
		          MCP.Text(/*"Latin:"*/427)+" " + StarSigns.currentStartSign.latin,
		          "MainLabelLeft");
		
		// Each row advances by its text height at 0.6 panel width plus 0.15 panel height. A 24 px
		// line on a 349.2 panel moves down 24 + 52.38 = 76.38.
		offsetY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"Latin:"*/427)+" " +  StarSigns.currentStartSign.latin), rightPanelRect.width * 0.6f) + (rightPanelRect.height * 0.15f);
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f,
		                   GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"English:"*/428) + " " + StarSigns.currentStartSign.english), rightPanelRect.width * 0.3f)),
		          MCP.Text(/*"English:"*/428) + " " + StarSigns.currentStartSign.english,
		          "MainLabelLeft");

		offsetY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"English:"*/428) + " " +  StarSigns.currentStartSign.english), rightPanelRect.width * 0.6f) + (rightPanelRect.height * 0.15f);
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f, rightPanelRect.height * 0.15f),
		          MCP.Text(/*"Greek:" */429)+ " " + StarSigns.currentStartSign.greek,
		          "MainLabelLeft");
		
		offsetY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"Greek:" */429)+ " " +  StarSigns.currentStartSign.greek), rightPanelRect.width * 0.6f) + (rightPanelRect.height * 0.15f);
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f, rightPanelRect.height * 0.15f),
		          MCP.Text(/*"Sanskrit:"*/430) + " " + StarSigns.currentStartSign.sanskrit,
		          "MainLabelLeft");
		
		offsetY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"Sanskrit:"*/430) + " " +  StarSigns.currentStartSign.sanskrit), rightPanelRect.width * 0.6f) + (rightPanelRect.height * 0.15f);
		GUI.Label(new Rect(rightPanelRect.width * 0.35f, offsetY, rightPanelRect.width * 0.6f,
		                   GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"Sumero Babylonian:"*/431) + " " + StarSigns.currentStartSign.sumeroBabylonian), rightPanelRect.width * 0.5f)),
		          MCP.Text(/*"Sumero Babylonian:"*/431) + " " + StarSigns.currentStartSign.sumeroBabylonian,
		          "MainLabelLeft");
		
		offsetY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(MCP.Text(/*"Sumero Babylonian:"*/431) + " " +  StarSigns.currentStartSign.sumeroBabylonian), rightPanelRect.width * 0.6f) + (rightPanelRect.height * 0.15f);

		// Returns the offsetY reached, which is a position in the scroll content rather than the
		// height of the section.
		return offsetY;
	}

}
