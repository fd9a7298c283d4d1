/*
 * Runs a settings menu screen with pages for the coach model, sound effects, music tracks,
 * background theme, avatar and weekly reminder notifications. Start fills the working fields from
 * the user profile, the sound manager and PlayerPrefs, and snapshots the values that Back may
 * restore. Update shows the coach model that matches the chosen gender and ethnicity. On each GUI
 * pass, DoGUI draws the page named by internalState plus a tab row. Any control that edits a
 * setting raises hasSettingChanged, and the block at the end of that same pass turns it into
 * PlayerPrefs writes, the MCP.UpdateMemberPrefs coroutine and sound-manager calls. The track
 * choosers are pushed onto prevStates so Back returns to the Music page, and the Reminders page
 * stores its schedule through its own Save button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Settings_Screen : MenuScreen
{
	/// <summary>
	/// Working values edited by the Sound and Music pages. Start overwrites these initializers from
	/// the sound manager when one exists, and the save block at the end of DoGUI pushes them back
	/// to the sound manager and PlayerPrefs.
	/// </summary>
	public bool backgroundMusicEnabled = false;
	public bool activityMusicEnabled = false;
	public bool soundEnabled = true;
	public float backgroundMusicVolume = 1;
	public float activityMusicVolume = 1;
	public float soundVolume = 1;
	/// <summary>
	/// Enabled flags as read at the end of Start. RevertSoundSettings feeds them back when Back
	/// leaves the Sound page before anything was saved.
	/// </summary>
	private bool oldBackgroundMusicEnabled;
	private bool oldActivityMusicEnabled;
	private bool oldSoundEnabled;
	/// <summary>
	/// Volumes as read in Start and refreshed by the save block. A slider release counts as a
	/// change only when the slider differs from these, and RevertSoundSettings sends them to the
	/// sound manager.
	/// </summary>
	private float oldBackgroundMusicVolume = 1f;
	private float oldActivityMusicVolume = 1f;
	private float oldSoundVolume = 1f;
	/// <summary>
	/// Name of the track that was selected when a Choose Track button was pressed. Back uses it to
	/// restore that selection when leaving a track chooser.
	/// </summary>
	private string oldBackgroundMusicName = string.Empty;
	private string oldActivityMusicName = string.Empty;
	/// <summary>
	/// True until the Reminders page has read the stored reminder times once. After that first read
	/// the editable arrays keep the user's edits instead of being reloaded every GUI pass.
	/// </summary>
	bool populateReminders=true;
	bool[] weekDayReminderToggle;   //0: Sun, 1: mon, 2: tue, 3: wed, 4: thurs, 5: fri, 6: saturday
	bool[] reminderTimeToggle;		//0: 1st reminder,  1: 2nd reminder
	/// <summary>
	/// Hour (0-23) and minute (0-59) of each of the two reminders as shown in the pickers. The plus
	/// and minus buttons keep the values inside these ranges.
	/// </summary>
	int[] reminderHours;
	int[] reminderMins;
	TimeSpan reminderInterval;
	int dayInterval;
	DateTime?[] timer1Dates;		//1st reminder Sun - Sat
	DateTime?[] timer2Dates;		//2nd reminder Sun - Sat
	/// <summary>
	/// Notifications built by the last Save press, one slot per weekday (0 is Sunday). They are
	/// kept so the next Save can call cancel on them before it schedules new ones.
	/// </summary>
	public ELANNotification[] reminderNotification1;
	public ELANNotification[] reminderNotification2;
	Texture reminderTimerBG;
	/// <summary>
	/// Seconds after midnight for each reminder time, recomputed on every pass of the Reminders
	/// page.
	/// </summary>
	int[] reminderInSecs;
	/// <summary>
	/// Titles for notifications; Save picks one of the 18 entries at random for each notification.
	/// </summary>
	string[] reminderMessage;
	Texture minus;
	Texture plus;
	/// <summary>
	/// Notifications and fire dates assembled by a Save press. The date list is what the
	/// development-build readout under the Save button prints.
	/// </summary>
	public List<ELANNotification> reminderNotList;
	public List<DateTime> reminderDateList;
	/// <summary>
	/// Screen size the layout rects were computed for; a mismatch with the current Screen size
	/// makes DoGUI recompute every rect.
	/// </summary>
	Rect screenSize;
	Rect leftPanelRect, leftPanelRectScroll;
	Rect rightPanelRect;
	
	Texture networkFeedBackground;
	Texture leftArrowTex;
	Texture rightArrowTex;
	RenderTexture coachRenderTexture;
	
	/// <summary>
	/// Raised by any control that edits a setting; the block at the end of DoGUI persists
	/// everything in the same GUI pass and clears it again.
	/// </summary>
	bool hasSettingChanged = false;
	
	public Texture[] backgroundTextures;
	
	
	/// <summary>
	/// Page DoGUI draws. prevStates holds the pages to return to, pushed when a Choose Track button
	/// opens a chooser and popped by Back.
	/// </summary>
	InternalStates internalState;
	List<InternalStates> prevStates;
	
	/// <summary>
	/// Serializable so the themes list can be filled in the Unity inspector with a name and a
	/// preview texture per theme.
	/// </summary>
	[Serializable]
	public class Theme
	{
		public string themeName;
		public Texture backgroundTexture;
	}
	public List<Theme> themes;
	
	/// <summary>
	/// Pages of the screen; exactly one is held in internalState and DoGUI draws the matching
	/// branch.
	/// </summary>
	private enum InternalStates
	{
		main,
		coach,
		sound,
		music,
		changeBackground,
		changeAvatar,
		personal,
		chooseBackgroundTrack,
		chooseActivityTrack,
		reminders
	}
	
	private bool progressVisible;
	private bool courseVisible;
	
	
	private float logoutButtonScale;
	
	private float teamButtonsWidth;
	private float bottomPanelSpacer;
	
	private GameObject currentCoachObject;
	private GameObject coachParentObject;
	
	public GameObject avatarPrefab;
	private Texture avatarImage;
	private Texture avatarBackground;
	private Texture backgroundImage;
	
	private Texture oldBackground;
	/// <summary>
	/// Content height measured by the last pass that drew a scrolling page. The next pass sizes its
	/// scroll view from it, because the height is only known after the rows have been laid out.
	/// </summary>
	private float scrollAreaOffset = 0f;
	private bool revertBackground=false;
	private string oldThemeName;
	private string oldThemeIndex;
	
	/// <summary>
	/// Ethnicity choice 0, 1 or 2, wrapped by the coach-page arrows and stored under CoachNumber;
	/// GetCoachName turns it into the model name prefix.
	/// </summary>
	private int coachNumber;
	/// <summary>
	/// Sprite-sheet coordinates, sheet and color of the avatar being previewed; GetAvatar turns
	/// them into the textures drawn on the avatar page.
	/// </summary>
	private int avatarIndexX;
	private int avatarIndexY;
	private int avatarSheetIndex = 0;
	private int avatarColorIndex = 0;
	/// <summary>
	/// Edited copies of the help-overlay and full-screen options. They reach the profile and
	/// PlayerPrefs only through the save block.
	/// </summary>
	private bool tempHelpEnabled;
	
	private bool tempStartFullScreen;
	
	
	/// <summary>
	/// Position in avatarList shown by the avatar page, wrapped to the other end of the list by its
	/// arrows.
	/// </summary>
	public int avatarInventoryIndex;
	
	/// <summary>
	/// Gender at Start or at the last save. Back sets MenuScreen.maleAvatar back to it, so gender
	/// flips that were never saved are undone.
	/// </summary>
	bool oldCoach;
	int selectedTheme;
	/// <summary>
	/// Asks Update to show the coach matching the current gender and ethnicity; raised by Start and
	/// by every coach-page arrow, cleared once Update has acted.
	/// </summary>
	bool switchCoach;
	
	List<MCP.MyAvatar> avatarList;
	List<MCP.MyTheme> themeList;
	/// <summary>
	/// True until the first save. While it is true, Back restores the snapshot sound settings and
	/// the track selected before a chooser opened.
	/// </summary>
	bool revert = true;
	
	
	/// <summary>
	/// Builds the screen's state once, after Init. It loads textures, reads the profile, sound
	/// manager and PlayerPrefs, snapshots what Back may restore, and activates the current coach
	/// model under the avatar camera.
	/// </summary>
	void Start()
	{
		Init();
		
		// Reuses the object tagged AvatarCamera or creates one from the NewAvatarCamera resource,
		// then enables its Camera component.
		UnityEngine.GameObject avatarCam = UnityEngine.GameObject.FindWithTag("AvatarCamera");
        if (avatarCam == null)
        {
            avatarCam = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load("NewAvatarCamera") as UnityEngine.GameObject);
            avatarCam.name = "NewAvatarCamera";
        }
        avatarCam.GetComponent<UnityEngine.Camera>().enabled = true;

        // The camera object needs a child named "Directional light"; FindChild returns null
        // otherwise and this line throws.
        avatarCam.transform.FindChild("Directional light").gameObject.SetActive(true);
		
		// Reminder arrays are sized here: seven weekday slots indexed like DayOfWeek (0 Sunday to
		// 6 Saturday) and two reminder times.
		weekDayReminderToggle= new bool[7];
		reminderTimeToggle=new bool[2];
		reminderHours=new int[2];
		reminderMins=new int[2];
		timer1Dates=new DateTime?[7];
		timer2Dates=new DateTime?[7];
		reminderNotification1= new ELANNotification[7];
		reminderNotification2= new ELANNotification[7];
		reminderTimerBG= Resources.Load("timer_bg") as Texture;
		reminderInSecs=new int[2];
		// Every one of the 18 titles gets the same localized text, so the random pick at Save
		// yields that text whatever index comes out.
		reminderMessage=new string[18];
		for(int i=0;i<reminderMessage.Length;i++)
			reminderMessage[i]=MCP.Text(TextId.Reminder);
		minus = Resources.Load("timer_minus") as Texture;
		plus = Resources.Load("timer_plus") as Texture;
		reminderNotList=new List<ELANNotification>();
		reminderDateList=new List<DateTime>();
		
		networkFeedBackground = Resources.Load("GUI/activity_scrollbar16px") as Texture;
		
		leftArrowTex = Resources.Load("GUI/NewGUI/arrow2_left") as Texture;
		rightArrowTex = Resources.Load("GUI/NewGUI/arrow2_right") as Texture;
		
		chuckAvatar = Resources.Load("Chuck_Avatar") as Texture;
		lucyAvatar = Resources.Load("Lucy_Avatar") as Texture;
		
		
		// The coach page opens first unless the reminder tutorial flag further down sends the
		// screen straight to Reminders.
		internalState = InternalStates.coach;
		
		
		oldCoach = MenuScreen.maleAvatar;
		
		// TodaysActivityVideoGender is 0 for a male coach and 1 for a female one; the same mapping
		// is written on gender changes, in the save block and in Back.
		if (MenuScreen.maleAvatar)
		{
			PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
		}
		else
		{
			PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
		}
		
		// Without a stored CoachNumber the field keeps its default of 0.
		if (PlayerPrefs.HasKey("CoachNumber"))
		{
			coachNumber = PlayerPrefs.GetInt("CoachNumber");
		}
		
		// With no user info there is no avatar, theme or music inventory: sheet 1 is used, and
		// avatarList and themeList stay null.
		if (MCP.userInfo != null)
		{
			if (MCP.userInfo.myAvatar != null)
				avatarSheetIndex = MCP.userInfo.myAvatar.sheetIndex;
			avatarList = MCP.userInfo.memberProfile.myInventory.avatars;
			themeList = MCP.userInfo.memberProfile.myInventory.themes;
			oldBackground = MCP.userInfo.background;
			oldThemeName = MCP.userInfo.themeName;
			oldThemeIndex = MCP.userInfo.memberProfile.themeIndex;
		}
		else
		{
			avatarSheetIndex = 1;
		}
		
		//      ***************  Create some new Themes *********************
		
		//Create Default theme
		
		if(themeList!=null){
			// Looks for the Default theme by name. A theme named Default anywhere in the list
			// counts, and it is left where it is rather than moved to the front.
			bool createDefault = true;
	
			//If theme list does not contain Default theme pack, create default and insert at top of list
			foreach(MCP.MyTheme thm in themeList){
				if(thm.name=="Default"){
					createDefault=false;
					break;
				}
			}
			
			// Insertion at position 0 shifts every other theme up by one index.
			if(themeList.Count<1 || createDefault)
			{
				Debug.Log("Adding default theme to themelist");
				MCP.MyTheme defaultTheme= new MCP.MyTheme();
				defaultTheme.themeIndex="0";
				defaultTheme.name="Default";
				themeList.Insert(0, defaultTheme);
			}
		}
	
		
		//      ***************  Almost done with the themes *********************
		
		int newAvatarIndexX = 0;
		int newAvatarIndexY = 0;
		avatarIndexX = 0;
		avatarIndexY = 0;
		int newAvatarSheetIndex = avatarSheetIndex;
		
		// This first GetAvatar uses indices 0, 0, color 0 and the sheet read above. The PickSprite
		// call below replaces its result once the profile values are known.
		GetAvatar();
		
		if (MCP.userInfo != null)
		{
			if (MCP.userInfo.myAvatar != null)
			{
				newAvatarIndexX = MCP.userInfo.myAvatar.indexX;
				newAvatarIndexY = MCP.userInfo.myAvatar.indexY;
				newAvatarSheetIndex = MCP.userInfo.myAvatar.sheetIndex;
				avatarColorIndex = MCP.userInfo.myAvatar.indexColor;
				Debug.Log( "MCP.userInfo.myAvatar: IndexX=" + newAvatarIndexX + " IndexY=" + newAvatarIndexY + " Sheet=" + newAvatarSheetIndex);
			}
			else
			{
				Debug.Log("MCP.userinfo.myAvatar is NULL!");
			}
			
			avatarIndexX = newAvatarIndexX;
			avatarIndexY = newAvatarIndexY;
			avatarSheetIndex = newAvatarSheetIndex;
			// PickSprite has to run before selectedBackground and selectedAvatar are read below,
			// since those hold the textures of the last pick.
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(newAvatarIndexX, newAvatarIndexY, avatarColorIndex, newAvatarSheetIndex);
			
			// isHelpEnabled is a string flag: only "1" turns the overlay option on, and any other
			// text leaves tempHelpEnabled false.
			if (MCP.userInfo.memberProfile.isHelpEnabled == "1")
			{
				tempHelpEnabled = true;
			}
		}
		else
		{
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(avatarIndexX, avatarIndexY, 0, avatarSheetIndex);
		}
		
		avatarSheetIndex = newAvatarSheetIndex;
		
		avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
		
		
		
		// Fallbacks for when no sound manager or no user is present: both music kinds off at
		// volume 0, and effects on at 0.75.
		backgroundMusicEnabled = false;
		activityMusicEnabled = false;
		soundEnabled = true;
		
		backgroundMusicVolume = 0f;
		activityMusicVolume = 0f;
		soundVolume = 0.75f;
		
		if (MenuScreen.sndManager != null && MCP.userInfo != null)
		{
			backgroundMusicEnabled = MenuScreen.sndManager.GetBackgroundMusicEnabled();
			activityMusicEnabled = MenuScreen.sndManager.GetActivityMusicEnabled();
			soundEnabled = MenuScreen.sndManager.GetSoundEnabled();
			
			backgroundMusicVolume = MenuScreen.sndManager.GetBackgroundMusicVolume();
			activityMusicVolume = MenuScreen.sndManager.GetActivityMusicVolume();
			soundVolume = MenuScreen.sndManager.GetSoundVolume();
		}
		
		// The snapshot is taken after the real values are loaded, so RevertSoundSettings returns
		// to what was in effect when the screen opened.
		oldBackgroundMusicVolume = backgroundMusicVolume;
		oldActivityMusicVolume = activityMusicVolume;
		oldSoundVolume = soundVolume;
		
		oldBackgroundMusicEnabled = backgroundMusicEnabled;
		oldActivityMusicEnabled = activityMusicEnabled;
		oldSoundEnabled = soundEnabled;
		
		// Stored as 1 or 0; any stored value other than 1 reads as off, and a missing key leaves
		// the field at false.
		if (PlayerPrefs.HasKey("StartFullScreen"))
		{
			if (PlayerPrefs.GetInt("StartFullScreen") == 1)
			{
				tempStartFullScreen = true;
			}
			else
			{
				tempStartFullScreen = false;
			}
		}
		
		// No theme is picked until the Theme tab is opened, so a save keeps the profile's theme.
		selectedTheme = -1;
		// Same tag lookup as at the top of Start; the coach models are children of this camera
		// object.
		coachParentObject = GameObject.FindWithTag("AvatarCamera");
		if (coachParentObject == null)
		{
			Debug.Log("Creating avatar camera object");
			coachParentObject = GameObject.Instantiate(Resources.Load("NewAvatarCamera")) as GameObject;
			coachParentObject.name = "NewAvatarCamera";
		}
		
		// Activates the child named by GetCoachName, turned 180 degrees about Y and lowered 1.3
		// units. Other children on the Character layer are hidden, and children on any other layer
		// are left untouched.
		foreach (Transform child in coachParentObject.transform)
		{
			if (child.name == GetCoachName())
			{
				currentCoachObject = child.gameObject;
				
				currentCoachObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
				currentCoachObject.transform.localPosition = new Vector3(0f, -1.3f, 0f);
				currentCoachObject.SetActive(true);
			}
			else if (child.gameObject.layer == LayerMask.NameToLayer("Character"))
			{
				child.gameObject.SetActive(false);
			}
		}
		
		if (MCP.reminderTutorial)
		{
			internalState = InternalStates.reminders;
		}
		
		// An empty stack means Back leaves the screen through base.Back until a track chooser is
		// opened.
		prevStates = new List<InternalStates>();
		// Makes the first Update that sees the coach page reposition the coach to its coach-page
		// offset.
		switchCoach = true;
	}
	
	/// <summary>
	/// Builds the coach model name from an ethnicity prefix, a gender letter and the fixed "2_D"
	/// suffix. For example, coachNumber 1 with a female coach gives "afric_f2_D". A coachNumber
	/// outside 0-2 adds no prefix, giving "m2_D" or "f2_D".
	/// </summary>
	string GetCoachName()
	{
		string n = string.Empty;
		
		switch (coachNumber)
		{
		case 0:
			n = "cauc_";
			break;
		case 1:
			n = "afric_";
			break;
		case 2:
			n = "asian_";
			break;
		}
		
		n += MenuScreen.maleAvatar ? "m" : "f";
		
		
		n += "2_D";
		
		return n;
	}
	
	
	/// <summary>
	/// Runs the base screen's touch handling and update first. Then, on the coach page, it acts on
	/// a pending coach switch once and clears the flag, so the child scan does not repeat on every
	/// frame.
	/// </summary>
	void Update()
	{
		HandleTouch();
		
		UpdateScreen();
		
		if (internalState == InternalStates.coach && switchCoach)
		{
			Debug.Log("Switching coach");
			
			foreach (Transform child in coachParentObject.transform)
			{
				if (child.name == GetCoachName())
				{
					currentCoachObject = child.gameObject;
					currentCoachObject.SetActive(true);
					currentCoachObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
					// On this path the coach sits 3 units forward in local Z, unlike the zero Z
					// offset set in Start.
					currentCoachObject.transform.localPosition = new Vector3(-0f, -1.3f, 3f);
				}
				else if (child.gameObject.layer == LayerMask.NameToLayer("Character"))
				{
					child.gameObject.SetActive(false);
				}
			}
			switchCoach = false;
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI: each GUI event draws the title, the page chosen by internalState, the
	/// tab row and Reminders button, and finally saves pending changes. Controls return their new
	/// value on every call, so all state lives in fields and not in the widgets.
	/// </summary>
	public override void DoGUI()
	{
		DoTitleBar(MCP.Text(TextId.Settings));
		DoSideGizmo(true);
		
		// Layout is recomputed on the first pass, while the width is still 0, and whenever the
		// screen size changes. At 1920x1080, leftPanelRect is (38.4, 216, 1843.2, 825.6) and
		// rightPanelRect is 1843.2 wide. That makes each tab 460.8 wide, or 614.4 for junior
		// users, whose row has three tabs instead of four.
		if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			leftPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.2f, screenSize.width * 0.96f, (screenSize.height * 0.8f) - (screenSize.width * 0.02f));
			leftPanelRectScroll = new Rect(screenSize.width * 0.02f, screenSize.height * 0.21f,screenSize.width * 0.94f, screenSize.height * 0.825f );
			rightPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f, screenSize.width * 0.96f, screenSize.height * 0.725f);
			
			teamButtonsWidth = (rightPanelRect.width * (MCP.isJunior ?0.33333334f :0.25f));
			bottomPanelSpacer = screenSize.height * 0.075f;
			Debug.Log("Hit resize");
		}
		
		
		
		// The coach page draws the rendered coach across the whole screen instead of a panel
		// background.
		if (internalState != InternalStates.coach)
		{
			GUI.Box(leftPanelRect, string.Empty, MCP.isJunior ? "BackPanelTransparent":"BackPanel");
		}
		
		
		float pos = 0;
		
		if (internalState == InternalStates.main)
		{
			// The options row sits 30% of the way down the panel.
			pos = leftPanelRect.height * 0.3f;
			
			GUI.BeginGroup(leftPanelRect);
			
			// The label style belongs to the shared skin, so its alignment and font style are put
			// back before the group ends; otherwise every later label would inherit bold
			// left-aligned text.
			FontStyle originalFontStyle = GUI.skin.label.fontStyle;
			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			
			GUI.skin.label.fontStyle = FontStyle.Normal;
			
			TextAnchor option = GUI.skin.label.alignment;
			
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			
			// Comparing the value before and after the checkbox tells whether the user toggled it
			// during this event.
			bool originalHelpEnabled = tempHelpEnabled;
			
			tempHelpEnabled = DoCheckBox(new Rect(leftPanelRect.width * 0.15f, pos, leftPanelRect.width*0.75f, teamButtonsWidth * 0.2f), tempHelpEnabled,"  " + MCP.Text(TextId.HelpOverlays));
			
			if (originalHelpEnabled != tempHelpEnabled)
			{
				hasSettingChanged = true;
			}
			
			bool originalStartFullScreen=tempStartFullScreen;
			tempStartFullScreen = DoCheckBox(new Rect(leftPanelRect.width * 0.65f, pos, leftPanelRect.width*0.75f, teamButtonsWidth * 0.2f), tempStartFullScreen,"  Start Full-Screen");
			if (originalStartFullScreen != tempStartFullScreen)
			{
				hasSettingChanged = true;
			}
			
			pos += leftPanelRect.height * 0.25f;
			
			GUI.skin.label.alignment = option;
			
			GUI.skin.label.fontStyle = originalFontStyle;
			
			GUI.EndGroup();
		}
		else if (internalState == InternalStates.coach)
		{
			// Created once, at the screen size of the first coach-page pass. The coach camera
			// renders into it and the texture is drawn full screen behind the controls.
			if (coachRenderTexture == null)
			{
				coachRenderTexture = new RenderTexture((int)screenSize.width, (int)screenSize.height, 200);
			}
			
			if (coachParentObject != null)
			{
				coachParentObject.GetComponent<Camera>().targetTexture = coachRenderTexture;
				
				// Drawing waits until the texture actually exists, which it may not on the first
				// passes after creation.
				if (coachRenderTexture != null && coachRenderTexture.IsCreated())
				{
					GUI.DrawTexture(new Rect(0f, 0f, screenSize.width, screenSize.height), coachRenderTexture);
				}
			}
			
			
			GUI.BeginGroup(leftPanelRect);
			// Heading1CenterDarkBlue is a shared skin style, so its alignment is switched to left
			// only for these three labels and then restored.
			TextAnchor tempTextAlignment = MenuScreen.skin.GetStyle("Heading1CenterDarkBlue").alignment;
			
			MenuScreen.skin.GetStyle("Heading1CenterDarkBlue").alignment = TextAnchor.MiddleLeft;
			
			GUI.Label(new Rect(leftPanelRect.width * 0.05f, leftPanelRect.height * 0.05f, leftPanelRect.width, leftPanelRect.height * 0.15f), "Select Your Coach:", MCP.isJunior ?"Heading1LeftWhite" : "Heading1CenterDarkBlue");
			
			GUI.Label(new Rect(leftPanelRect.width * 0.075f, leftPanelRect.height * 0.26f, leftPanelRect.width, leftPanelRect.height * 0.15f), "Gender:", MCP.isJunior ? "Heading1LeftWhite": "Heading1CenterDarkBlue");
			GUI.Label(new Rect(leftPanelRect.width * 0.075f, leftPanelRect.height * 0.56f, leftPanelRect.width, leftPanelRect.height * 0.15f), "Ethnicity:", MCP.isJunior ? "Heading1LeftWhite": "Heading1CenterDarkBlue");
			
			MenuScreen.skin.GetStyle("Heading1CenterDarkBlue").alignment = tempTextAlignment;
			
			
			pos += leftPanelRect.height * 0.1f;
			
			GUI.color = colorZingMagenta;
			
			// With two genders, both gender arrows simply flip maleAvatar. Each press asks Update
			// to switch the model, stores the matching video gender and flags a save.
			if (DoButton(new Rect(leftPanelRect.width * 0.2f, leftPanelRect.height*0.25f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), leftArrowTex, "TransparentButton"))
			{
				switchCoach = true;
				MenuScreen.maleAvatar = !MenuScreen.maleAvatar;
				if (MenuScreen.maleAvatar)
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
				}
				else
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
				}
				
				hasSettingChanged = true;
			}
			
			if (DoButton(new Rect(leftPanelRect.width * 0.7f, leftPanelRect.height*0.25f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), rightArrowTex, "TransparentButton"))
			{
				switchCoach = true;
				MenuScreen.maleAvatar = !MenuScreen.maleAvatar;
				
				if (MenuScreen.maleAvatar)
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
				}
				else
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
				}
				
				hasSettingChanged = true;
			}
			
			// Ethnicity arrows wrap over 0-2: the left arrow from 0 gives 2 and the right arrow
			// from 2 gives 0. The number is stored immediately, while the visible model changes on
			// the next Update.
			if (DoButton(new Rect(leftPanelRect.width * 0.2f, leftPanelRect.height*0.55f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), leftArrowTex, "TransparentButton"))
			{
				switchCoach = true;
				coachNumber--;
				if (coachNumber < 0)
				{
					coachNumber = 2;	
				}
				
				PlayerPrefs.SetInt("CoachNumber", coachNumber);
				
				hasSettingChanged = true;
			}
			
			if (DoButton(new Rect(leftPanelRect.width * 0.7f, leftPanelRect.height*0.55f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), rightArrowTex, "TransparentButton"))
			{
				switchCoach = true;
				coachNumber++;
				
				if (coachNumber > 2)
				{
					coachNumber = 0;
				}
				
				PlayerPrefs.SetInt("CoachNumber", coachNumber);
				hasSettingChanged = true;
			}
			
			GUI.color = Color.white;
			
			GUI.EndGroup();
		}
		else if (internalState == InternalStates.sound)
		{
			GUI.BeginGroup(leftPanelRect);
			pos = leftPanelRect.height * 0.15f;
			
			Rect scrollRect = new Rect(leftPanelRectScroll);
			scrollRect.height *= 0.9f;
			
			if (scrollAreaOffset >= leftPanelRect.height)
			{
				GUI.color = new Color(0.2f,0.66f,1f,1f);
				GUI.color = Color.white;
			}
			else
			{
				GUI.color = new Color(0.2f,0.66f,1f,1f);
				GUI.color = Color.white;
			}
			
			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			FontStyle origStyle = GUI.skin.label.fontStyle;
			GUI.skin.label.fontStyle = FontStyle.BoldAndItalic;
			
			GUI.skin.label.fontStyle = origStyle;
			
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			
			// While effects are on, the label shows the volume: soundVolume 0.75 gives "75%",
			// since F0 rounds to a whole percent.
			string soundLabel="  " + MCP.Text(TextId.SoundEffects);
			if(soundEnabled)
			{
				soundLabel="  " + MCP.Text(1806) + " " + (soundVolume * 100).ToString("F0") + "%";
				
			}
			
			soundEnabled= DoCheckBox(new Rect(leftPanelRect.width*0.05f,pos,leftPanelRect.width * 0.75f, leftPanelRect.height * 0.1f), soundEnabled, soundLabel);
			
			pos += leftPanelRect.height * 0.075f;
			
			// Turning effects on applies at once and plays a click as audible feedback. The sound
			// manager's own flag is what reveals a toggle, so the change is flagged in the pass
			// where the two disagree.
			if(soundEnabled)
			{
				if(!MenuScreen.sndManager.GetSoundEnabled())
				{					
					MenuScreen.sndManager.SetSoundEnabled(true);
					
					MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick,true);
					
					hasSettingChanged = true;
				}
				
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.04f), networkFeedBackground);
				
				soundVolume = GUI.HorizontalSlider(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.06f), soundVolume, 0f, 1f, "HorizontalSliderCyan", "HorizontalSliderWhiteThumb");
				
				// A slider change is flagged only when the touch or mouse is released, so dragging
				// does not trigger a save and profile update every frame.
				if ((Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))  && soundVolume != oldSoundVolume)
				{
					hasSettingChanged = true;
				}
			}
			else
			{
				if(MenuScreen.sndManager.GetSoundEnabled())
				{
					MenuScreen.sndManager.SetSoundEnabled(false);
					hasSettingChanged = true;
				}
			}
			
			GUI.EndGroup();
		}
		else if (internalState == InternalStates.music)
		{
			GUI.BeginGroup(leftPanelRect);
			pos = leftPanelRect.height * 0.1f;
			
			if (scrollAreaOffset >= leftPanelRect.height)
			{
				GUI.color = new Color(0.2f,0.66f,1f,1f);
				GUI.color = Color.white;
			}
			else
			{
				GUI.color = new Color(0.2f,0.66f,1f,1f);
				GUI.color = Color.white;
			}
			
			
			
			// While background music is on, the label shows its volume as a whole percent, 0.5
			// giving "50%".
			string backMusicLabel="  " + MCP.Text(1807);
			if(backgroundMusicEnabled)
			{
				backMusicLabel="  " + MCP.Text(1808) + " " + (backgroundMusicVolume * 100).ToString("F0") + "%";
				
			}
			backgroundMusicEnabled= DoCheckBox(new Rect(leftPanelRect.width*0.05f,pos,leftPanelRect.width * 0.8f, leftPanelRect.height * 0.1f), backgroundMusicEnabled, backMusicLabel);
			
			pos += leftPanelRect.height * 0.05f;
			
			// The background checkbox only flags a change, in either direction, by comparing with
			// the sound manager's current flag; the save block at the end of DoGUI is what applies
			// it.
			if(backgroundMusicEnabled)
			{
				if(!MenuScreen.sndManager.GetBackgroundMusicEnabled())
				{
					hasSettingChanged = true;
				}
				
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.04f), networkFeedBackground);
				
				backgroundMusicVolume = GUI.HorizontalSlider(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.06f), backgroundMusicVolume, 0f, 1f, "HorizontalSliderCyan", "HorizontalSliderWhiteThumb");
				
				if ((Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))  && backgroundMusicVolume != oldBackgroundMusicVolume)
				{
					hasSettingChanged = true;
				}
			}
			else
			{
				if(MenuScreen.sndManager.GetBackgroundMusicEnabled()){
					hasSettingChanged = true;
				}
			}
			
			
			pos += leftPanelRect.height * 0.1f;
			
			string backMusicName = string.Empty;
			string actMusicName = string.Empty;
			
			// Finds the names of the selected background and activity tracks for the labels. If
			// several tracks carry a flag, the last one in the inventory wins, and with no user
			// both names stay empty.
			if (MCP.userInfo != null)
			{
				foreach (MCP.MyMusic musicInventory in MCP.userInfo.memberProfile.myInventory.music)
				{
					if (musicInventory.selectedBackgroundMusic)
					{
						backMusicName = musicInventory.name;
					}
					if(musicInventory.selectedActivityMusic)
					{
						actMusicName = musicInventory.name;
					}
				}
			}
			GUI.Label(new Rect(leftPanelRect.width * 0.05f, pos + (leftPanelRect.height * 0.04f), leftPanelRect.width, leftPanelRect.height * 0.1f), MCP.Text(TextId.SelectedMusicTrack) + " " + backMusicName, MCP.isJunior ? "MainLabelLeftWhite":"MainLabelLeft");
			pos += leftPanelRect.height * 0.1f;
			// Remembers the current background track so Back can restore it, resets the scroll,
			// and pushes the Music page so Back returns here from the chooser.
			if (DoButton(new Rect(leftPanelRect.width * 0.05f, pos + (leftPanelRect.height * 0.04f), leftPanelRect.width * 0.4f , leftPanelRect.height * 0.1f), MCP.Text(TextId.ChooseTrack), "MainButton",true))
			{
				foreach (MCP.MyMusic musicInventory in MCP.userInfo.memberProfile.myInventory.music)
				{
					if (musicInventory.selectedBackgroundMusic)
					{
						oldBackgroundMusicName = musicInventory.name;
					}
				}
				
				scrollPosition = Vector2.zero;
				prevStates.Add(internalState);
				internalState = InternalStates.chooseBackgroundTrack;
			}
			
			pos += leftPanelRect.height * 0.2f;
			
			
			string activityMusicLabel="  " + MCP.Text(1811);
			if(activityMusicEnabled)
			{
				activityMusicLabel="  " + MCP.Text(1812) + " " + (activityMusicVolume * 100).ToString("F0")  + "%";
			}
			activityMusicEnabled= DoCheckBox(new Rect(leftPanelRect.width*0.05f,pos,leftPanelRect.width * 0.75f, leftPanelRect.height * 0.1f), activityMusicEnabled, activityMusicLabel);
			
			
			pos += leftPanelRect.height * 0.05f;
			
			// Unlike background music, the activity flag is pushed to the sound manager as soon as
			// the checkbox changes.
			if(activityMusicEnabled)
			{
				if(!MenuScreen.sndManager.GetActivityMusicEnabled())
				{
					MenuScreen.sndManager.SetActivityMusicEnabled(true);
					hasSettingChanged = true;
				}
				
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.04f), networkFeedBackground);
				
				
				activityMusicVolume = GUI.HorizontalSlider(new Rect(leftPanelRect.width * 0.15f, pos + leftPanelRect.height * 0.04f, leftPanelRect.width - (leftPanelRect.width*0.3125f), leftPanelRect.height * 0.06f), activityMusicVolume, 0f, 1f, "HorizontalSliderCyan", "HorizontalSliderWhiteThumb");
				
				if ((Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0)) && activityMusicVolume != oldActivityMusicVolume)
				{
					hasSettingChanged = true;
				}
			}
			else
			{
				if(MenuScreen.sndManager.GetActivityMusicEnabled())
				{
					MenuScreen.sndManager.SetActivityMusicEnabled(false);
					hasSettingChanged = true;
				}
			}
			
			
			pos += leftPanelRect.height * 0.1f;
			
			GUI.Label(new Rect(leftPanelRect.width * 0.05f, pos + (leftPanelRect.height * 0.04f), leftPanelRect.width, leftPanelRect.height * 0.1f), MCP.Text(TextId.SelectedMusicTrack) + " " + actMusicName, MCP.isJunior? "MainLabelLeftWhite":"MainLabelLeft");
			pos += leftPanelRect.height * 0.1f;
			
			if (DoButton(new Rect(leftPanelRect.width * 0.05f, pos + (leftPanelRect.height * 0.04f), leftPanelRect.width * 0.4f , leftPanelRect.height * 0.1f), MCP.Text(TextId.ChooseTrack), "MainButton", true))
			{
				
				foreach (MCP.MyMusic musicInventory in MCP.userInfo.memberProfile.myInventory.music)
				{
					if (musicInventory.selectedActivityMusic)
					{
						oldActivityMusicName = musicInventory.name;
					}
				}
				
				scrollPosition = Vector2.zero;
				prevStates.Add(internalState);
				internalState = InternalStates.chooseActivityTrack;
			}
			
			pos += leftPanelRect.height * 0.2f;
			
			// The measured height of the music page is kept for the next pass.
			scrollAreaOffset = pos;
			
			GUI.EndGroup();
			
		}
		else if (internalState == InternalStates.reminders)
		{
			
			// A fresh list on every pass; only a Save press fills it, so the debug readout lists
			// dates just for the pass in which Save was pressed.
			reminderDateList = new List<DateTime>();
			
			// Pop Notif mirrors Reminder Notification, so stored times are read only when the last
			// Save finished and set that flag to true.
			if(MCP.GetPlayerPrefBool("Reminder Notification")){
				MCP.SetPlayerPrefBool("Pop Notif", true);
			
			}
			if(!MCP.GetPlayerPrefBool("Reminder Notification")){
				MCP.SetPlayerPrefBool("Pop Notif", false);
			
			}
			// The load runs once per screen instance; afterwards the arrays hold the user's edits.
			if(populateReminders)
			{
				
				if( MCP.GetPlayerPrefBool("Pop Notif")){
					timer1Dates=MCP.GetPlayerPrefDateTime("Reminder Timer1");
					timer2Dates=MCP.GetPlayerPrefDateTime("Reminder Timer2");
				
					// Every checked weekday stores the same two times, so the last weekday holding
					// a value supplies the hour and minute shown. Days without a value leave the
					// earlier ones in place.
					for(int i=0; i<timer1Dates.Length; i++){
					 	if( timer1Dates[i].HasValue)
						{
							reminderMins[0]=timer1Dates[i].Value.Minute;
							reminderHours[0]=timer1Dates[i].Value.Hour;
						}
						
					 	if(timer2Dates[i].HasValue)
						{
							reminderMins[1]=timer2Dates[i].Value.Minute;
							reminderHours[1]=timer2Dates[i].Value.Hour;
						}
						
					}
				
					// A stored weekday array replaces the default only when present, so with no
					// stored array every day starts unchecked.
					if(MCP.GetPlayerPrefBoolArray("Reminder WeekDay")!=null)
						weekDayReminderToggle=MCP.GetPlayerPrefBoolArray("Reminder WeekDay");
				    
					bool[] timeToggle=new bool[2] ;
					if(MCP.GetPlayerPrefBoolArray("Reminder Timer Toggle")!=null)
					timeToggle=MCP.GetPlayerPrefBoolArray("Reminder Timer Toggles");
				
					reminderTimeToggle=timeToggle;
				
					// Clearing Pop Notif marks the stored values as consumed.
					MCP.SetPlayerPrefBool("Pop Notif", false);
				}
				
				populateReminders=false;
			}
			pos=leftPanelRect.height * 0.05f;
			
			Rect scrollRect = new Rect(leftPanelRect);
			scrollRect.width += (leftPanelRect.width * 0.035f);
			
			pos = leftPanelRect.height * 0.05f;
			scrollRect = new Rect(leftPanelRect);
			
			// Content height is last pass's measurement when it exceeds the panel; otherwise it is
			// 95% of the panel, so short content gets no scrollbar.
			if (scrollAreaOffset >= leftPanelRect.height)
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, leftPanelRect.width * 0.95f, scrollAreaOffset));
			}
			else
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, leftPanelRect.width * 0.95f, leftPanelRect.height*0.95f));
			}
			
			GUI.Label(new Rect(leftPanelRect.width*0.05f, pos, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(TextId.DailyReminderDays))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(TextId.DailyReminderDays))).y), MCP.Text(TextId.DailyReminderDays), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			
			pos += leftPanelRect.height  * 0.15f;
			
			// Seven equal columns across 90% of the panel; a 1843.2-wide panel gives columns about
			// 237 wide.
			float width=(leftPanelRect.width*0.9f)/7;
			float pos2=leftPanelRect.width*0.05f;
			// One character per weekday is taken from this localized string, starting with Sunday,
			// so the text needs at least seven characters or the indexing throws.
			string wkDate=MCP.Text(TextId.ReminderWeekDays);
			for(int i=0; i<7; i++){
				GUI.Label(new Rect(pos2, pos, GUI.skin.label.CalcSize(new GUIContent(wkDate[i].ToString())).x, GUI.skin.label.CalcSize(new GUIContent(wkDate[i].ToString())).y), wkDate[i].ToString(), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
				pos2+=width;
			}
			
			pos += leftPanelRect.height * 0.075f;	
			
			pos2=leftPanelRect.width*0.05f;
			for(int i=0; i<7; i++){
				weekDayReminderToggle[i]=DoCheckBox(new Rect(pos2, pos, width*0.7f, width*0.7f), weekDayReminderToggle[i], string.Empty);
				pos2+=width;
			}
			
			
			pos += leftPanelRect.height * 0.15f;
			
			float pos3=leftPanelRect.width*0.05f;
			
			// The loop index is zero-based, so the labels read Reminder 1 and Reminder 2.
			for(int i=0; i<reminderTimeToggle.Length; i++)
			{
				reminderTimeToggle[i]=DoCheckBox(new Rect(pos3, pos, width*0.7f, width*0.7f), reminderTimeToggle[i], string.Empty);
				GUI.Label(new Rect(pos3+ (width*0.4f), pos, GUI.skin.label.CalcSize(new GUIContent( MCP.Text(TextId.Reminder) + " " + (i)+ ":")).x, GUI.skin.label.CalcSize(new GUIContent( MCP.Text(TextId.Reminder) + " "+ (i)+ ":")).y),  MCP.Text(TextId.Reminder) + " " + (i+1)+ ":", MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
				pos3+=(leftPanelRect.width*0.9f)/reminderTimeToggle.Length;
				
			}
			
			pos3=leftPanelRect.width*0.05f;
			
			pos += leftPanelRect.height * 0.15f;
			
			// X positions for the plus row, the minus row and the time display of the first
			// picker. After the first pass of the loop they move to 55%, 55% and 50% for the
			// second picker.
			float timerPos1=leftPanelRect.width*0.1f;
			float timerPos2=leftPanelRect.width*0.1f;
			float timerPos3=leftPanelRect.width*0.05f;
			
			
			// Remembers the top of the picker row so both pickers are drawn at the same height,
			// side by side.
			float height=pos;
			for(int i=0; i<reminderTimeToggle.Length; i++){
				
				// A disabled reminder is drawn at 30% alpha, but its buttons still respond and
				// change the stored time.
				if(!reminderTimeToggle[i]){
					GUI.color = new Color (1,1,1,0.3f);
				}
				else
				{
					GUI.color=Color.white;
				}
				
				//increase hours
				
				if(DoRepeatButton(new Rect(timerPos1, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), plus ))
				{
					if(reminderHours[i]+10 > 23)
					{
						if(reminderHours[i]-20 >=0 ){
							reminderHours[i]-=20;
						}					
						else{
							reminderHours[i]-=10;
						}							
					}
					else if(reminderHours[i]<23  ){
						reminderHours[i]+=10;
					}
				}
				timerPos1+=leftPanelRect.width*0.05f; // 5%
				
				// Steps up one hour, and 23 wraps to 0.
				if(DoRepeatButton(new Rect(timerPos1, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), plus ))
				{
					if(reminderHours[i]+1 > 23)
					{
						reminderHours[i]=0;
					}
					else if(reminderHours[i]<23  ){
						reminderHours[i]++;
					}
					
				}
				//increase minutes
				timerPos1+=leftPanelRect.width*0.075f;// *7.5%
				// Adds ten minutes within 0-59: 45 becomes 55, while 55 would pass 59 and so
				// becomes 5 by taking 50 off.
				if(DoRepeatButton(new Rect(timerPos1, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), plus ))
				{
					if(reminderMins[i]+10 > 59)
					{
						reminderMins[i]-=50;	
					}
					else if(reminderMins[i]< 59 ){
						reminderMins[i]+=10;
					}
				}
				timerPos1+=leftPanelRect.width*0.05f;// 5%
				// Steps up one minute, and 59 wraps to 0.
				if(DoRepeatButton(new Rect(timerPos1, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), plus ))
				{
					if(reminderMins[i]+1 > 59)
					{
						reminderMins[i]=0;	
					}
					else if(reminderMins[i]< 59 ){
						reminderMins[i]++;
					}
				}
				//timer bg
				
				pos += leftPanelRect.height * 0.075f;
				GUI.DrawTexture(new Rect(timerPos3, pos, leftPanelRect.width*0.3f, leftPanelRect.height*0.175f), reminderTimerBG);
				pos += leftPanelRect.height * 0.025f;
				//display the hours
				timerPos3+=leftPanelRect.width*0.06f;// 6%
				// Hours are right-aligned, the colon centred and the minutes left-aligned, each
				// printed with two digits so 7 shows as "07". These alignments are set on the
				// shared label style and stay set after the loop.
				GUI.skin.GetStyle((MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft")).alignment=TextAnchor.UpperRight;
				GUI.Label(new Rect(timerPos3, pos, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(reminderHours[i].ToString("00"))).x, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(reminderHours[i].ToString("00"))).y), reminderHours[i].ToString("00"),(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft"));
				timerPos3+=leftPanelRect.width*0.09f; // 9%
				GUI.skin.GetStyle((MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft")).alignment=TextAnchor.UpperCenter;
				GUI.Label(new Rect(timerPos3, pos, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(":")).x, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(":")).y), ":",(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft"));
				timerPos3+=leftPanelRect.width*0.03f;// 3%
				GUI.skin.GetStyle((MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft")).alignment=TextAnchor.UpperLeft;
				GUI.Label(new Rect(timerPos3, pos, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(reminderMins[i].ToString("00"))).x, GUI.skin.GetStyle(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft").CalcSize(new GUIContent(reminderMins[i].ToString("00"))).y), reminderMins[i].ToString("00"),(MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft"));
				
				
				pos += leftPanelRect.height * 0.15f;
				//decrease hours
				if(DoRepeatButton(new Rect(timerPos2, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), minus )){
					if (reminderHours[i] > 10){
						reminderHours[i]-=10;
					}
				}
				timerPos2+=leftPanelRect.width*0.05f; // 5%
				
				
				// One hour down, stopping at 0.
				if(DoRepeatButton(new Rect(timerPos2, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), minus )){
					if(reminderHours[i]>0)
					{
						reminderHours[i]--;
					}
				}
				timerPos2+=leftPanelRect.width*0.075f;// *7.5%
				//decrease mins
				if(DoRepeatButton(new Rect(timerPos2, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), minus )){
					if(reminderMins[i]>10)
					{
						reminderMins[i]-=10;
					}
				}
				
				timerPos2+=leftPanelRect.width*0.05f;// 5%
				// One minute down, stopping at 0.
				if(DoRepeatButton(new Rect(timerPos2, pos, leftPanelRect.width*0.05f, leftPanelRect.width*0.05f ), minus )){
					if(reminderMins[i] >0){
						reminderMins[i]--;
					}
				}
				// For example, 07:30 gives 7*3600 + 30*60 = 27000 seconds.
				reminderInSecs[i]=(reminderHours[i]*60*60)+(reminderMins[i]*60);
				
				// Every picker but the last returns to the shared top row; after the last one, pos
				// stays below it so the Save button is placed under both.
				if(i<reminderTimeToggle.Length-1){
					
					pos=height;
				}
				timerPos1=leftPanelRect.width*0.55f;
				timerPos2=leftPanelRect.width*0.55f;
				timerPos3=leftPanelRect.width*0.50f;
				
			}
			
			pos += leftPanelRect.height * 0.15f;	
			
			GUI.color=Color.white;
			
			// Replaces the whole schedule. It cancels the notifications from the previous save,
			// wipes the stored reminders, builds dates for the checked weekdays and reminders,
			// sends them, and then stores the new state. Reminder Notification stays false from
			// the wipe until the last line, so the stored state reads as having no reminders until
			// the save completes.
			if(DoButton(new Rect(leftPanelRect.width*0.05f, pos, leftPanelRect.width*0.25f, leftPanelRect.height*0.15f), MCP.Text(TextId.SaveReminders),"MainButton",true)){
				
				for(int i=0; i<7; i++){
					if(reminderNotification1[i]!=null){
						reminderNotification1[i].cancel();
					}
					
					if(reminderNotification2[i]!=null){
						reminderNotification2[i].cancel();
					}
				}
				
				Debug.Log("Setting Reminder Notification to false in Player Prefs");
				MCP.SetPlayerPrefBool("Reminder Notification", false);
				reminderNotList.Clear();
				reminderDateList.Clear();
				
				bool[] emptyTimerToggle = new bool[2];
				bool[] emptyWeekDayToggle = new bool[7];
				DateTime?[] emptyTimer = new DateTime?[7];
				
				MCP.SetPlayerPrefBoolArray("Reminder Weekday", emptyWeekDayToggle);
				MCP.SetPlayerPrefBoolArray("Reminder Timer Toggle", emptyTimerToggle);
				MCP.SetPlayerPrefDateTime("Reminder Timer1", emptyTimer);
				MCP.SetPlayerPrefDateTime("Reminder Timer2", emptyTimer);
				
				timer1Dates=new DateTime?[7];
				timer2Dates=new DateTime?[7];
				
				
				// A weekday gets a date for a reminder only when both its day box and that
				// reminder's box are checked. Enum.Parse of the index text gives the DayOfWeek, so
				// "0" is Sunday and "6" is Saturday.
				for(int i=0;i<7;i++)
				{
					if(!weekDayReminderToggle[i])
					{
						timer1Dates[i]=null;
						timer2Dates[i]=null;
						
					}
					else{
						if(reminderTimeToggle[0])
						{
							timer1Dates[i]= ExtensionMethods.SetTimer(DateTime.Now, (DayOfWeek) Enum.Parse(typeof (DayOfWeek), i.ToString()), reminderMins[0], reminderHours[0]);
						}
						else{
							timer1Dates[i]= null;
						}
						
						if(reminderTimeToggle[1])
						{
							timer2Dates[i]= ExtensionMethods.SetTimer(DateTime.Now, (DayOfWeek) Enum.Parse(typeof (DayOfWeek), i.ToString()), reminderMins[1], reminderHours[1]);
						}
						else{
							timer2Dates[i]=null;
						}
						
					}
				}
				
				reminderNotList=new List<ELANNotification>();
				
				// Each date becomes a notification with sound, vibration and a random title.
				// Random.Range with int bounds excludes 18, so the index stays within 0-17. Each
				// notification is kept in its weekday slot so the next Save can cancel it.
				for(int i=0;i<7;i++)
				{
					if(timer1Dates[i]!=null)
					{
						int tempMsg=UnityEngine.Random.Range(0, 18);
						reminderNotification1[i]=new ELANNotification();
						reminderNotification1[i].title=reminderMessage[tempMsg];
						reminderNotification1[i].useSound=true;
						reminderNotification1[i].useVibration=true;
						reminderNotification1[i].setFireDate((DateTime)timer1Dates[i]);
						reminderNotification1[i].message="Go to the App!";
						reminderNotList.Add(reminderNotification1[i]);
						reminderDateList.Add((DateTime) timer1Dates[i]);
					}
					if(timer2Dates[i]!=null)
					{
						int tempMsg=UnityEngine.Random.Range(0, 18);
						reminderNotification2[i]=new ELANNotification();
						reminderNotification2[i].title=reminderMessage[tempMsg];
						reminderNotification2[i].useSound=true;
						reminderNotification2[i].useVibration=true;
						reminderNotification2[i].setFireDate((DateTime)timer2Dates[i]);
						reminderNotification2[i].message="Go to the App!";
						reminderNotList.Add(reminderNotification2[i]);
						reminderDateList.Add((DateTime) timer2Dates[i]);
					}
				}
				
				// Sending happens only after the whole list is built.
				for(int i=0; i<reminderNotList.Count;i++)
				{
					reminderNotList[i].send();
				}
				
				// The new dates and toggles are stored for the next time the page loads them.
				MCP.SetPlayerPrefDateTime("Reminder Timer1", timer1Dates);
				MCP.SetPlayerPrefDateTime("Reminder Timer2", timer2Dates);
				MCP.SetPlayerPrefBoolArray("Reminder WeekDay", weekDayReminderToggle);
				MCP.SetPlayerPrefBoolArray("Reminder Timer Toggles", reminderTimeToggle);
				
				
				MCP.SetPlayerPrefBool("Reminder Notification", true);
				Debug.Log("Setting Reminder Notification to true in Player Prefs");
			}
			
			
			
			pos += leftPanelRect.height * 0.2f;	
			
			float Debugpos=pos;
			float debugpos2=leftPanelRect.width*0.05f;
			// Development builds show the current time, the notification flag and the dates built
			// by a Save in this pass.
			if(Debug.isDebugBuild)
			{
				//scrollboxdebug
				
				GUI.Label(new Rect(leftPanelRect.width*0.05f, Debugpos, leftPanelRect.width*0.9f, GUI.skin.label.CalcSize(new GUIContent("Reminder Debug")).y),"Reminder Debug - " + DateTime.Now + " - " +  MCP.GetPlayerPrefBool("Reminder Notification").ToString(),MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
				
				Debugpos+=leftPanelRect.height*0.1f;
				
				// Dates fill a column downward. After the eighth entry (index 7), the rest move to
				// a second column 45% to the right, starting again at the top row.
				for(int i=0;i<reminderDateList.Count;i++)
				{
					GUI.Label(new Rect(debugpos2, Debugpos, leftPanelRect.width*0.45f, GUI.skin.label.CalcSize(new GUIContent("Reminder Debug")).y),reminderDateList[i].ToString(), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
					Debugpos+=leftPanelRect.height*0.1f;
					
					if(i==7)
					{
						debugpos2+=leftPanelRect.width*0.45f;
						Debugpos=pos;
					}
					
				}
				
			}
			
			// The content height for the next pass's scroll view includes the debug rows through
			// Debugpos.
			pos += leftPanelRect.height * 0.5f + Debugpos;
			scrollAreaOffset = pos;
			
			GUI.EndScrollView();
		}
		else if (internalState == InternalStates.chooseBackgroundTrack)
		{
			// Lists every track in the music inventory with a select button and a preview button.
			// They sit inside a scroll view shifted down 10% of the panel and shortened by 27.5%.
			pos = leftPanelRect.height * 0.05f;
			Rect scrollRect = new Rect(leftPanelRect);
			scrollRect.y += leftPanelRect.height * 0.1f;
			scrollRect.width *= 0.98f;
			scrollRect.height -= leftPanelRect.height * 0.275f;
			
			GUI.Label(new Rect(screenSize.width *0.15f, screenSize.height * 0.22f, screenSize.width * 0.5f, screenSize.height * 0.1f), MCP.Text(1813), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			GUI.color = new Color(0.2f,0.659f,1f);
			
			if (scrollAreaOffset >= scrollRect.height)
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, scrollRect.width * 0.9f, scrollAreaOffset), "verticalscrollbarwhite", "verticalscrollbarwhite");
			}
			else
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, scrollRect.width * 0.9f, scrollRect.height * 0.95f), "verticalscrollbarwhite", "verticalscrollbarwhite");
			}
			
			GUI.color = Color.white;
			
			pos = scrollRect.height * 0.1f;
			foreach (MCP.MyMusic musicInventory in MCP.userInfo.memberProfile.myInventory.music)
			{
				// Selecting marks this track as the only background track, plays it, flags a save
				// and returns to the Music page. preview is true here, so this call only plays the
				// clip and does not set the sound manager's track.
				if (DoButton(new Rect(scrollRect.width *0.05f, pos, scrollRect.width * 0.5f, scrollRect.height * 0.1f), musicInventory.name, "MainButton",true))
				{
					musicInventory.selectedBackgroundMusic = true;
					foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
					{
						if (otherMusic != musicInventory)
						{
							otherMusic.selectedBackgroundMusic = false;
						}
					}
					
					SetBackgroundMusic(musicInventory.clip, true);
					hasSettingChanged = true;
					internalState = InternalStates.music;
				}
				
				// Preview plays the clip without touching any selection flag.
				if (DoButton(new Rect(scrollRect.width * 0.67f, pos, scrollRect.width * 0.25f, scrollRect.height * 0.1f), MCP.Text(TextId.Preview),"MainButton",true))
				{
					SetBackgroundMusic(musicInventory.clip, true);
				}
				
				// Rows are 15% of the scroll height apart, and their total becomes the next pass's
				// content height.
				pos += scrollRect.height * 0.15f;
			}
			
			scrollAreaOffset = pos;
			
			GUI.EndScrollView();
		}
		else if (internalState == InternalStates.chooseActivityTrack)
		{
			pos = leftPanelRect.height * 0.05f;
			Rect scrollRect = new Rect(leftPanelRect);
			scrollRect.y += leftPanelRect.height * 0.1f;
			scrollRect.width *= 0.98f;
			scrollRect.height -= leftPanelRect.height * 0.275f;
			
			GUI.Label(new Rect(screenSize.width * 0.15f, screenSize.height * 0.22f, screenSize.width * 0.5f, screenSize.height * 0.1f), MCP.Text(1815), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			GUI.color = new Color(0.2f,0.659f,1f);
			
			if (scrollAreaOffset >= scrollRect.height)
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, scrollRect.width * 0.9f, scrollAreaOffset), "verticalscrollbarwhite", "verticalscrollbarwhite");
			}
			else
			{
				scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0, 0, scrollRect.width * 0.9f, scrollRect.height * 0.95f), "verticalscrollbarwhite", "verticalscrollbarwhite");
			}
			
			GUI.color = Color.white;
			
			pos = scrollRect.height * 0.1f;
			foreach (MCP.MyMusic musicInventory in MCP.userInfo.memberProfile.myInventory.music)
			{
				// Selecting marks this track as the only activity track, stops and clears the
				// shared audio source, and records the track in the sound manager. It then plays
				// the selected background track again and starts background music.
				if (DoButton(new Rect(scrollRect.width *0.05f, pos, scrollRect.width * 0.5f, scrollRect.height * 0.1f), musicInventory.name, "MainButton",true))
				{
					musicInventory.selectedActivityMusic = true;
					foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
					{
						if (otherMusic != musicInventory)
						{
							otherMusic.selectedActivityMusic = false;
						}
					}
					
					MenuScreen.soundManager.GetComponent<AudioSource>().Stop();
					MenuScreen.soundManager.GetComponent<AudioSource>().clip = null;
					SetActivityMusic(musicInventory.clip);
					hasSettingChanged = true;
					internalState = InternalStates.music;
					
					foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
					{
						if (otherMusic.selectedBackgroundMusic)
						{
							SetBackgroundMusic(otherMusic.clip, true);
						}
					}
					
					MenuScreen.sndManager.StartBackgroundMusic();
				}
				
				// Activity previews play through the same audio source as background music.
				if (DoButton(new Rect(scrollRect.width * 0.67f, pos, scrollRect.width * 0.25f, scrollRect.height * 0.1f), MCP.Text(TextId.Preview),"MainButton",true))
				{
					SetActivityMusic(musicInventory.clip, true);
				}
				
				pos += scrollRect.height * 0.15f;
			}
			
			scrollAreaOffset = pos;
			
			GUI.EndScrollView();
		}
		else if (internalState == InternalStates.changeAvatar)
		{	
			GUI.BeginGroup(leftPanelRect);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.Label(new Rect(0f, 0f, leftPanelRect.width, leftPanelRect.height * 0.15f), MCP.Text(TextId.ChooseYourAvatars), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			GUI.skin.label.fontStyle = FontStyle.Normal;
			pos += leftPanelRect.height * 0.1f;
			
			// A square preview 30% of the panel wide; the avatar image is drawn over its
			// background, scaled to 60% by ScaleRect.
			Rect r = new Rect(leftPanelRect.width * 0.355f, leftPanelRect.height * 0.1f, leftPanelRect.width * 0.3f, leftPanelRect.width * 0.3f);
			GUI.DrawTexture(r, avatarBackground);
			
			r = ScaleRect(r, 0.6f, 0.6f);
			
			GUI.DrawTexture(r, avatarImage);
			
			// The arrows step through the owned avatars and wrap at both ends: from index 0 the
			// left arrow goes to the last one. With no avatars the press does nothing.
			if (DoButton(new Rect(leftPanelRect.width * 0.1f, leftPanelRect.height * 0.55f, leftPanelRect.width * 0.15f, leftPanelRect.height * 0.075f), "←", "MainButton",true))
			{
				if (avatarList != null && avatarList.Count > 0)
				{
					Debug.Log("Avatar--");
					if (--avatarInventoryIndex < 0)
					{
						avatarInventoryIndex = avatarList.Count - 1;
					}
					
					avatarIndexX = avatarList[avatarInventoryIndex].indexX;
					avatarIndexY = avatarList[avatarInventoryIndex].indexY;
					avatarSheetIndex = avatarList[avatarInventoryIndex].sheetIndex;
					
					Debug.Log("CurrentAvatar: Index=" + avatarInventoryIndex + " x=" + avatarList[avatarInventoryIndex].indexX + " y=" + avatarList[avatarInventoryIndex].indexY + " sheetIndex=" + avatarList[avatarInventoryIndex].sheetIndex);
					
					GetAvatar();
					
					hasSettingChanged = true;
				}
			}
			
			GUI.color = Color.white;
			
			GUI.Label(new Rect(leftPanelRect.width * 0.1f, leftPanelRect.height * 0.55f, leftPanelRect.width * 0.8f, leftPanelRect.height * 0.075f), MCP.Text(TextId.Character), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			
			
			if (DoButton(new Rect(leftPanelRect.width * 0.75f, leftPanelRect.height * 0.55f, leftPanelRect.width * 0.15f, leftPanelRect.height * 0.075f), "→", "MainButton",true))
			{
				if (avatarList != null && avatarList.Count > 0)
				{
					Debug.Log("Avatar++");
					if (++avatarInventoryIndex >= avatarList.Count)
					{
						avatarInventoryIndex = 0;
					}
					
					avatarIndexX = avatarList[avatarInventoryIndex].indexX;
					avatarIndexY = avatarList[avatarInventoryIndex].indexY;
					avatarSheetIndex = avatarList[avatarInventoryIndex].sheetIndex;
					
					Debug.Log("CurrentAvatar: Index=" + avatarInventoryIndex + " x=" + avatarList[avatarInventoryIndex].indexX + " y=" + avatarList[avatarInventoryIndex].indexY + " sheetIndex=" + avatarList[avatarInventoryIndex].sheetIndex);
					
					GetAvatar();
					
					hasSettingChanged = true;
				}
			}
			
			Rect labelRect = new Rect(leftPanelRect.width * 0.425f, leftPanelRect.height * 0.62f, leftPanelRect.width * 0.15f, leftPanelRect.height * 0.075f);
			// Shows the one-based position, so the first of three avatars reads "1/3".
			GUI.Label(labelRect, (avatarInventoryIndex+1).ToString() + "/" + MCP.userInfo.memberProfile.myInventory.avatars.Count, MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			
			// Color steps over 0-5. This left arrow counts up and wraps 5 to 0, and the right
			// arrow counts down and wraps 0 to 5. Color changes alone do not flag a save.
			if (DoButton(new Rect(leftPanelRect.width * 0.1f, leftPanelRect.height * 0.7f, leftPanelRect.width * 0.15f, leftPanelRect.height * 0.075f), "←", "MainButton",true))
			{
				//leftArrow color
				if (avatarColorIndex < 5)
				{
					avatarColorIndex++;
				}
				else
				{
					avatarColorIndex = 0;
				}
				
				GetAvatar();
				
			}
			
			GUI.color = Color.white;
			
			GUI.Label(new Rect(leftPanelRect.width * 0.1f, leftPanelRect.height * 0.7f, leftPanelRect.width * 0.8f, leftPanelRect.height * 0.075f), MCP.Text(TextId.Color), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			
			if (DoButton(new Rect(leftPanelRect.width * 0.75f, leftPanelRect.height * 0.7f, leftPanelRect.width * 0.15f, leftPanelRect.height * 0.075f), "→", "MainButton",true))
			{
				if (avatarColorIndex > 0)
				{
					avatarColorIndex--;
				}
				else
				{
					avatarColorIndex = 5;
				}
				
				GetAvatar();
			}
			
			// Set writes the previewed avatar into the profile and starts MCP.UpdateMemberPrefs as
			// a coroutine. It then moves to the Sound page and flags the other settings for the
			// save block.
			if (DoButton(new Rect(leftPanelRect.width * 0.33f, leftPanelRect.height * 0.85f, leftPanelRect.width * 0.33f, leftPanelRect.height * 0.1f), MCP.Text(TextId.Set),"MainButton",true))
			{
				if (MCP.userInfo != null)
				{
					MCP.userInfo.myAvatar.indexColor = avatarColorIndex;
					MCP.userInfo.myAvatar.indexX = avatarIndexX;
					MCP.userInfo.myAvatar.indexY = avatarIndexY;
					MCP.userInfo.myAvatar.sheetIndex = avatarSheetIndex;
					
					StartCoroutine(MCP.UpdateMemberPrefs());
				}
				internalState = InternalStates.sound;
				hasSettingChanged = true;
			}
			
			GUI.EndGroup();
		}
		else if (internalState == InternalStates.changeBackground)
		{
			GUI.BeginGroup(leftPanelRect);
			
			GUI.color = Color.white;
			GUI.Label(new Rect(leftPanelRect.width * 0.05f, leftPanelRect.height * 0.05f, leftPanelRect.width, leftPanelRect.height * 0.15f), "Select Your Theme",MCP.isJunior?"Heading1LeftWhite":"Heading1LeftDarkBlue");
			pos += leftPanelRect.height * 0.1f;
			
			
			Rect rect = new Rect(leftPanelRect.width * 0.355f, leftPanelRect.height * 0.25f, leftPanelRect.width * 0.3f, leftPanelRect.width * 0.3f);
			// selectedTheme must be a valid index into themes here; opening the Theme tab sets it
			// from the profile's themeIndex.
			Texture previewTexture=themes[selectedTheme].backgroundTexture;
			
			// The selected theme is applied to the profile and to the BackgroundPlane texture on
			// every pass this page is drawn.
			MCP.GetTheme(selectedTheme);
			
			
			GameObject.Find("BackgroundPlane").GetComponent<Renderer>().material.mainTexture = MCP.userInfo.background;
			
			GUI.DrawTexture(rect,previewTexture, ScaleMode.ScaleToFit);
			
			// The arrows appear only when more than one theme is owned, and they wrap over the
			// owned count. The new index is written to the profile as text at once.
			if(MCP.userInfo.memberProfile.myInventory.themes.Count > 1)
			{
				GUI.color=colorZingMagenta;
				if (DoButton(new Rect(leftPanelRect.width * 0.15f, leftPanelRect.height * 0.435f,leftPanelRect.width * 0.15f, leftPanelRect.height * 0.3f), leftArrowTex,"TransparentButton"))
				{
					selectedTheme--;
					Debug.Log(selectedTheme);
					
					if(selectedTheme < 0)
					{
						selectedTheme = MCP.userInfo.memberProfile.myInventory.themes.Count - 1;
					}
					
					MCP.userInfo.memberProfile.themeIndex = selectedTheme.ToString();
					hasSettingChanged = true;
				}
				
				if (DoButton(new Rect(leftPanelRect.width * 0.7f, leftPanelRect.height*0.435f, leftPanelRect.width * 0.15f, leftPanelRect.height*0.3f), rightArrowTex,"TransparentButton"))
				{
					selectedTheme++;
					
					if(selectedTheme > MCP.userInfo.memberProfile.myInventory.themes.Count - 1)
					{
						selectedTheme = 0;
					}
					
					MCP.userInfo.memberProfile.themeIndex = selectedTheme.ToString();
					hasSettingChanged = true;
				}
			}
			GUI.color = Color.white;
			GUI.EndGroup();
		}
		else if (internalState == InternalStates.personal)
		{
			pos = 0f;
			
			GUI.BeginGroup(leftPanelRect);
			
			// Sets the shared label font size to 2.5% of the screen width, which is 48 at 1920
			// wide.
			GUI.skin.label.fontSize = (int)(screenSize.width * 0.025f);
			GUI.Label(new Rect(0f, 0f, leftPanelRect.width * 0.75f, leftPanelRect.height * 0.1f), MCP.Text(TextId.CplPersonalPrefs), MCP.isJunior?"MainLabelLeftWhite":"MainLabelLeft");
			pos += leftPanelRect.height * 0.1f;
			
			courseVisible = DoCheckBox(new Rect(0f, pos, leftPanelRect.width * 0.33f, leftPanelRect.height * 0.1f), courseVisible, MCP.Text(TextId.ShowCourse));
			
			pos += leftPanelRect.height * 0.15f;
			
			progressVisible = DoCheckBox(new Rect(0f, pos, leftPanelRect.width * 0.33f, leftPanelRect.height * 0.1f), progressVisible, MCP.Text(TextId.ShowProgress));
			
			GUI.EndGroup();
		}
		
		
		//	 ************************  Bottom Panel **************************
		GUI.BeginGroup(rightPanelRect);
		
		// The tabs are toggles laid side by side, each teamButtonsWidth wide. A toggle is drawn on
		// when its page is current, and clicking it switches pages, with a click sound only when
		// the page actually changes.
		float tempPos = 0f;
		float multiplier = 1;
		float toggleXPos = 0;
		if (GUI.Toggle(new Rect(toggleXPos, rightPanelRect.height * tempPos, teamButtonsWidth, bottomPanelSpacer), internalState == InternalStates.coach, "Coach", "TabLeftMain"))
		{
			if (internalState != InternalStates.coach)
			{
				MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick,true);
			}
			
			internalState = InternalStates.coach;
		}
		toggleXPos += teamButtonsWidth * multiplier;
		
		if (GUI.Toggle(new Rect(toggleXPos, rightPanelRect.height * tempPos, teamButtonsWidth, bottomPanelSpacer), internalState == InternalStates.sound, MCP.Text(TextId.Sound), "TabCenterMain"))
		{
			if (internalState != InternalStates.sound)
			{
				MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick,true);
			}
			
			internalState = InternalStates.sound;
		}
		toggleXPos += teamButtonsWidth * multiplier;
		
		if (GUI.Toggle(new Rect(toggleXPos, rightPanelRect.height * tempPos, teamButtonsWidth, bottomPanelSpacer), internalState == InternalStates.music, MCP.Text(TextId.Music),MCP.isJunior?"TabRightMain":"TabCenterMain"))
		{
			if (internalState != InternalStates.music)
			{
				MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick,true);
			}
			
			internalState = InternalStates.music;
			// Entering Music re-applies the sound manager's current background-music flag to the
			// sound manager itself.
			MenuScreen.sndManager.SetBackgroundMusicEnabled(MenuScreen.sndManager.GetBackgroundMusicEnabled());
		}
		toggleXPos += teamButtonsWidth * multiplier;
		
		
		// Junior users have no Theme tab, so their Music tab takes the right-end style.
		if (!MCP.isJunior)
		{
			if (GUI.Toggle(new Rect(toggleXPos, rightPanelRect.height * tempPos, teamButtonsWidth, bottomPanelSpacer), internalState == InternalStates.changeBackground, MCP.Text(TextId.Theme),"TabRightMain"))
			{
				if (internalState != InternalStates.changeBackground)
				{
					MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick,true);
					
					// Opening the Theme tab loads selectedTheme from the profile's themeIndex;
					// int.Parse throws if that text is not a number.
					selectedTheme=int.Parse(MCP.userInfo.memberProfile.themeIndex);
				}
				
				internalState = InternalStates.changeBackground;
			}
			toggleXPos += teamButtonsWidth * multiplier;
		}
		
		// On the row under the tabs.
		if (DoButton(new Rect(rightPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer, teamButtonsWidth, bottomPanelSpacer), MCP.Text(TextId.Reminders),"MainButton",true))
		{
			scrollPosition = Vector2.zero;
			
			internalState = InternalStates.reminders;
		}
		
		GUI.EndGroup();
		
		GUI.BeginGroup(leftPanelRect);
		
		// Saving happens in the same GUI pass that raised the flag. Profile fields are written and
		// MCP.UpdateMemberPrefs is started when a user exists. Sound settings go to the sound
		// manager and to PlayerPrefs as 1/0 flags and 0-1 volumes.
		if (hasSettingChanged)
		{
			PlayerPrefs.SetInt("StartFullScreen", tempStartFullScreen ? 1 : 0);
			
			oldCoach=MenuScreen.maleAvatar;
			if (MenuScreen.maleAvatar)
			{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
			}
			else
			{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
			}
			
			if (MCP.userInfo != null)
			{
				MCP.userInfo.memberProfile.isHelpEnabled = tempHelpEnabled ? "1" : "0";
				
				// Refreshing the volume snapshots means a later slider release counts as a change
				// only when the value differs from the last saved one.
				oldSoundVolume=soundVolume;
				oldBackgroundMusicVolume=backgroundMusicVolume;
				oldActivityMusicVolume=activityMusicVolume;
				
				// selectedTheme indexes themes and themeList together. Both need at least
				// selectedTheme + 1 entries. It is -1 until the Theme tab is opened.
				if(selectedTheme>=0){
					MCP.userInfo.background=themes[selectedTheme].backgroundTexture;
							
					MCP.userInfo.themeName=themeList[selectedTheme].name;
					MCP.userInfo.memberProfile.themeIndex=themeList[selectedTheme].themeIndex;
				}
				
				oldBackground = MCP.userInfo.background;
				oldThemeName = MCP.userInfo.themeName;
				oldThemeIndex = MCP.userInfo.memberProfile.themeIndex;
				
				
				
				StartCoroutine(MCP.UpdateMemberPrefs());
			}
			
			if (MenuScreen.sndManager != null)
			{
				// Background music is started or stopped to match its flag, while activity music
				// only has its flag applied and stored.
				MenuScreen.sndManager.SetBackgroundMusicEnabled(backgroundMusicEnabled);
				MenuScreen.sndManager.SetActivityMusicEnabled(activityMusicEnabled);
				MenuScreen.sndManager.SetSoundEnabled(soundEnabled);
				
				if (backgroundMusicEnabled)
				{
					if (MenuScreen.sndManager.IsBackgroundMusicPlaying() == false)
					{
						MenuScreen.sndManager.StartBackgroundMusic();
					}
					PlayerPrefs.SetInt("BackgroundMusicEnabled", 1);
				}
				else
				{
					if (MenuScreen.sndManager.IsBackgroundMusicPlaying())
					{
						MenuScreen.sndManager.StopBackgroundMusic();
					}
					
					PlayerPrefs.SetInt("BackgroundMusicEnabled", 0);
				}
				
				if (activityMusicEnabled)
				{
					PlayerPrefs.SetInt("ActivityMusicEnabled", 1);
				}
				else
				{
					PlayerPrefs.SetInt("ActivityMusicEnabled", 0);
				}
				
				if (soundEnabled)
				{
					
					PlayerPrefs.SetInt("SoundEnabled", 1);
				}
				else
				{
					PlayerPrefs.SetInt("SoundEnabled", 0);
				}
				
				PlayerPrefs.SetFloat("SoundVolume", soundVolume);
				PlayerPrefs.SetFloat("BackgroundMusicVolume", backgroundMusicVolume);
				PlayerPrefs.SetFloat("ActivityMusicVolume", activityMusicVolume);
				
				MenuScreen.sndManager.SetBackgroundMusicVolume(backgroundMusicVolume);
				MenuScreen.sndManager.SetActivityMusicVolume(activityMusicVolume);
				MenuScreen.sndManager.SetSFXVolume(soundVolume);
				
				
				
				
				if (MenuScreen.maleAvatar)
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
				}
				else
				{
					PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
				}
				
				// Stores the model name of the chosen coach, for example "cauc_m2_D".
				PlayerPrefs.SetString("CoachName", GetCoachName());
				
				// The flag and revert are cleared inside the sound-manager branch; with revert
				// false, Back no longer undoes sound and track choices.
				hasSettingChanged = false;
				revert = false;
			}
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// When the screen is destroyed, re-applies the sound manager's own background-music flag to
	/// the sound manager.
	/// </summary>
	private void OnDestroy()
	{
		MenuScreen.sndManager.SetBackgroundMusicEnabled(MenuScreen.sndManager.GetBackgroundMusicEnabled());
	}
	
	/// <summary>
	/// Undoes unsaved changes for the page being left. It then goes back one page from prevStates,
	/// or leaves the screen through base.Back when none is left.
	/// </summary>
	public override void Back()
	{
        // Sound settings are restored only when Back is pressed on the Sound page before any save.
        if (internalState == InternalStates.sound && revert)
		{
			RevertSoundSettings();
		}
		
		// Gender goes back to its Start or last-saved value. coachNumber was already stored by its
		// arrows and is not restored here.
		MenuScreen.maleAvatar = oldCoach;
		
		if (MenuScreen.maleAvatar)
		{
				PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
		}
		else
		{
				PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
		}
		
		
		if (revertBackground)
		{
			MCP.userInfo.background = oldBackground;
			MCP.userInfo.themeName = oldThemeName;
			MCP.userInfo.memberProfile.themeIndex = oldThemeIndex;
			
			
			GameObject.Find("BackgroundPlane").GetComponent<Renderer>().material.mainTexture = MCP.userInfo.background;
			
			StartCoroutine(MCP.UpdateMemberPrefs());
		}

		//BACK GROUND MUSIC
        if (internalState == InternalStates.chooseBackgroundTrack)
        {
            // Before any save, the track that was selected when the chooser opened becomes the
            // only selected background track again and is played and recorded.
            if (revert)
            {
                foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                {
                    if (music.name == oldBackgroundMusicName)
                    {
                        music.selectedBackgroundMusic = true;

                        SetBackgroundMusic(music.clip);

						foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
                        {
                            if (otherMusic != music)
                            {
                                otherMusic.selectedBackgroundMusic = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // After a save, the old track is restored only if no track carries the flag;
                // notSelected ends true as soon as some track is selected.
                bool notSelected = false;
                foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                {
                    if (music.selectedBackgroundMusic)
                    {
                        notSelected = true;
                    }
                }

                if (notSelected == false)
                {
                    foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                    {
                        if (music.name == oldBackgroundMusicName)
                        {
                            SetBackgroundMusic(music.clip);
                            
                            music.selectedBackgroundMusic = true;

                            foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
                            {
                                if (otherMusic != music)
                                {
                                    otherMusic.selectedBackgroundMusic = false;
                                }
                            }
                        }
                    }
                }
            }
            // Whatever is now selected is played and recorded through PlayBackgroundMusic.
            PlayBackgroundMusic();
        }

		//ACTIVITY MUSIC
		if (internalState == InternalStates.chooseActivityTrack)
        {
            // Same restore as for background music, applied to the activity selection and recorded
            // through SetActivityMusic.
            if (revert)
            {
                foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                {
                    if (music.name == oldActivityMusicName)
                    {
                        music.selectedActivityMusic = true;

                        SetActivityMusic(music.clip);

						foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
                        {
                            if (otherMusic != music)
                            {
                                otherMusic.selectedActivityMusic = false;
                            }
                        }
                    }
                }
            }
            else
            {
                bool notSelected = false;
                foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                {
                    if (music.selectedActivityMusic)
                    {
                        notSelected = true;
                    }
                }

                if (notSelected == false)
                {
                    foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
                    {
                        if (music.name == oldActivityMusicName)
                        {
                            music.selectedActivityMusic = true;

                            SetActivityMusic(music.clip);

                            foreach (MCP.MyMusic otherMusic in MCP.userInfo.memberProfile.myInventory.music)
                            {
                                if (otherMusic != music)
                                {
                                    otherMusic.selectedActivityMusic = false;
                                }
                            }
                        }
                    }
                }
            }
			PlayBackgroundMusic();
        }

		// Pops the page most recently pushed by a Choose Track button.
		if (prevStates.Count > 0)
		{
			int ind = prevStates.Count - 1;
			internalState = prevStates[ind];
			prevStates.RemoveAt(ind);
		}
		else
		{
			base.Back();
		}
	}
	
	/// <summary>
	/// Plays and records each selected background track in turn. With several selected, the last
	/// one in the inventory is the one left playing.
	/// </summary>
	void PlayBackgroundMusic()
	{
		foreach (MCP.MyMusic music in MCP.userInfo.memberProfile.myInventory.music)
        {
            if (music.selectedBackgroundMusic)
            {
				SetBackgroundMusic(music.clip);
            }
        }
	}
	
	/// <summary>
	/// Restores the enabled flags both in this screen and in the sound manager, and sends the
	/// snapshot volumes to the sound manager.
	/// </summary>
	void RevertSoundSettings()
	{
		backgroundMusicEnabled = oldBackgroundMusicEnabled;
		activityMusicEnabled = oldActivityMusicEnabled;
		soundEnabled = oldSoundEnabled;
		
		MenuScreen.sndManager.SetBackgroundMusicEnabled(oldBackgroundMusicEnabled);
		MenuScreen.sndManager.SetActivityMusicEnabled(oldActivityMusicEnabled);
		MenuScreen.sndManager.SetSoundEnabled(oldSoundEnabled);
		MenuScreen.sndManager.SetBackgroundMusicVolume(oldBackgroundMusicVolume);
		MenuScreen.sndManager.SetActivityMusicVolume(oldActivityMusicVolume);
		MenuScreen.sndManager.SetSFXVolume(oldSoundVolume);
		
	}
	
	/// <summary>
	/// Picks the sprite for the current indices and color, then copies the picked background and
	/// avatar textures for drawing. Call it after changing any avatar index.
	/// </summary>
	private void GetAvatar()
	{
		Debug.Log("GetAvatar: avatarColorIndex: " + avatarColorIndex);
		
		avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(avatarIndexX, avatarIndexY, avatarColorIndex, avatarSheetIndex);
		
		
		avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
	}
	
	/// <summary>
	/// Loads the clip from a Resources path and plays it on the sound manager's audio source. When
	/// not a preview, the path is also recorded as the background track.
	/// </summary>
	private void SetBackgroundMusic(string musicPath, bool preview = false)
	{
		MenuScreen.soundManager.GetComponent<AudioSource>().clip = Resources.Load(musicPath) as AudioClip;
		MenuScreen.soundManager.GetComponent<AudioSource>().Play();

		if (!preview)
		{
			MenuScreen.sndManager.SetBackgroundMusicTrack(musicPath);
		}
	}

	/// <summary>
	/// A preview only plays the clip. Otherwise the path is only recorded as the activity track,
	/// without playing it.
	/// </summary>
	private void SetActivityMusic(string musicPath, bool preview = false)
	{
		if (preview)
        {
		    MenuScreen.soundManager.GetComponent<AudioSource>().clip = Resources.Load(musicPath) as AudioClip;
		    MenuScreen.soundManager.GetComponent<AudioSource>().Play();
        }
		else
		{
			MenuScreen.sndManager.SetActivityMusicTrack(musicPath);
		}
	}
}
