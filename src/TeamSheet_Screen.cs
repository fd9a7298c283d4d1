/*
 * Shows an ambassador's team as a two-tab list of clients and fellow ambassadors, with a detail
 * panel for the chosen member and a form for sending them a private message. Start requests the
 * team from the server. Update parses the reply into RootObject once the shared MCP transmit flag
 * is clear, fetches a profile whenever the selected username changes, and copies the avatar sprite
 * into the friendAvatar fields. DoGUI then draws whatever internalState selects, reading
 * selectedTeamMember, those avatar fields and heights measured on the previous frame, while the
 * messages state loads a separate Messages scene that Update keeps in step and later removes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TeamSheet_Screen : MyZingTeam_Screen
{
	//Private parameters
	Rect screenSize;
	Rect topPanelRect;
	Rect topPanelRectWide;
	Texture friendAvatarImage;
	Texture friendAvatarBackground;
	Rect friendAvatarRect;
	Color friendAvatarColor;
	Texture teamAvatarImage;
	Texture messageIcon;
	Texture emailIcon;
	Texture phoneIcon;
	Texture comingSoonIcon;
	/// <summary>
	/// Row unit for the message form, 8.5% of screen height; e.g. 51 on a 600 px tall screen, which
	/// puts the Send button at 7.6 units, about 388 px down the form.
	/// </summary>
	float elementHeight;
	/// <summary>
	/// Content height of the team list as measured at the end of the previous frame's rows, used to
	/// size the next frame's scroll view.
	/// </summary>
	float scrollAreaHeight;
	/// <summary>
	/// Set once the team JSON has been parsed, so the parse in Update runs only once per screen
	/// instance.
	/// </summary>
	bool isTeamDone = false;

	//Objectelements
	RootObject teamMember;
	/// <summary>
	/// Member shown in the detail panel and addressed by the message form; null while nothing is
	/// chosen, which hides the detail panel, and reset to null on every tab switch.
	/// </summary>
	TeamMember selectedTeamMember;

	//Caches
	int fontSizeCache;
	GUIStyle styleCache;

	//Other variables
	public MCP.MemberProfile memberProfile;
	public MCP.MyAvatar myAvatar;
	/// <summary>
	/// False means Update must refresh the friendAvatar fields from avatarPrefab; DoGUI draws the
	/// friend avatar only while this is true.
	/// </summary>
	bool avatarUpdated;
	/// <summary>
	/// Last MCP.friendMemberProfile whose avatar was applied, compared by reference so each new
	/// profile object triggers exactly one re-parse.
	/// </summary>
	MCP.MemberProfile prevMemberProfile;
	/// <summary>
	/// Running content height of the detail scroll view; it is reset and rebuilt every frame, and
	/// the final value of one frame sizes the next frame's view.
	/// </summary>
	float scrollOffset = 0f;

	//Internal states
	public InternalState internalState;
	/// <summary>
	/// Raised by Send and cleared when the confirmation popup is dismissed.
	/// </summary>
	bool messageSent;

	//DoPopUpBox()
	string messageSubject = string.Empty;
	string messageBody = string.Empty;

	//Profile Buttons
	//Profile Buttons - X Offsets
	float firstnameOffsetX = 0.04f;
	float firstnameWidth = 0.18f;

	float lastnameOffsetX = 0.25f;
	float lastnameWidth = 0.245f;

	float usernameOffsetX = 0.5f;
	/// <summary>
	/// Tier column, drawn only on the Ambassadors tab.
	/// </summary>
	float levelOffsetX = 0.8f;

	float levelWidth = 0.149f;
	float usernameWidth = 0.28f;

	/// <summary>
	/// True shows the Clients tab (members with isAmbassador false); false shows the Ambassadors
	/// tab, which also adds the tier column, the tier detail line and the Profile button.
	/// </summary>
	bool displayClients = true;

	/// <summary>
	/// Username whose profile was last requested; Update fetches again only when the selected
	/// username differs from it.
	/// </summary>
	string prevUserName = string.Empty;

	/// <summary>
	/// Scroll position of the detail panel's field list, kept apart from the team list's
	/// scrollPosition.
	/// </summary>
	Vector2 smallBoxScrollBar = Vector2.zero;

	public float tempVar = 75f;

	// Use this for initialization
	void Start ()
	{
		// Init and SetState run before any assets load; the texture paths are Resources folder
		// paths, and a missing asset leaves its field null.
		Init();
	
		// STart at team screen
		SetState(AmbCentralState.myTeamAndMessages);

		teamAvatarImage = Resources.Load("icon_mentorprofile") as Texture;
		messageIcon = Resources.Load("message") as Texture;
		emailIcon = Resources.Load("email") as Texture;
		phoneIcon = Resources.Load("call") as Texture;
		comingSoonIcon = Resources.Load("GUI/coming_soon_banner") as Texture;

		internalState = InternalState.displayContacts;
	
		// Requests the team for the logged-in user, so MCP.userInfo must already be set when this
		// screen starts; Update picks the result up from MCP.ambassadorTeamString.
		StartCoroutine(MCP.GetAmbassadorTeam(MCP.userInfo.guid));
	}

	public override void Update()
	{
		UpdateScreen();
		base.Update();
		HandleTouch();

		// Parses the team on the first frame where no request is in flight, then never again;
		// MCP.isTransmitting is shared with GetMemberProfile, which raises and lowers it around
		// its own request.
		if(MCP.isTransmitting == false && isTeamDone == false)
		{
			teamMember = JsonMapper.ToObject<RootObject>(MCP.ambassadorTeamString);
			isTeamDone = true;
		}

		// The Messages scene lives only while internalState is messages: in any other state the
		// object loaded by the Messages button is destroyed, and in that state it is given this
		// screen's maximize flag and position every frame.
		if(internalState != InternalState.messages)
		{
			if(GameObject.Find("Messages"))
			{
				Destroy(GameObject.Find("Messages"));
			}
		}
		else
		{
			if(GameObject.Find("Messages"))
			{
				Messages_Screen mcsObject = GameObject.Find("Messages").GetComponent<Messages_Screen>();
				mcsObject.SetMaximize(MenuScreen.maximize);
				mcsObject.SetPositionVec(positionVec);
			}
		}

		// Fetches a profile only when the selected username changes; clearing the selection leaves
		// prevUserName as it was, so reselecting the same member later does not fetch again.
		if(selectedTeamMember != null && selectedTeamMember.username != prevUserName)
		{
			prevUserName = selectedTeamMember.username;

			if(MCP.userInfo != null)
			{
				Debug.Log("Getting profile from MCP...");
				if(selectedTeamMember != null)
				{
					StartCoroutine(GetMemberProfile(selectedTeamMember.username));
				}
				else
				{
					myAvatar = null;
					memberProfile = MCP.userInfo.memberProfile;
				}
			}
		}

		// A new profile object published in MCP.friendMemberProfile replaces myAvatar from its
		// avatar JSON and queues a repaint through avatarUpdated.
		if(MCP.friendMemberProfile != prevMemberProfile && MCP.friendMemberProfile != null && MCP.friendMemberProfile.avatarJSON != null)
		{
			myAvatar = JsonMapper.ToObject<MCP.MyAvatar>(MCP.friendMemberProfile.avatarJSON);
			avatarUpdated = false;

			prevMemberProfile = MCP.friendMemberProfile;
		}

		// Copying the sheet's background, texture, sprite rectangle and tint into fields keeps the
		// friend's look for drawing even after DoGUI repoints the same StaticSpriteSheet at the
		// user's own avatar on a screen resize.
		if(avatarUpdated == false)
		{
			if(myAvatar != null)
			{
				avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(myAvatar.indexX, myAvatar.indexY, myAvatar.indexColor, myAvatar.sheetIndex);
				friendAvatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
				friendAvatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
				friendAvatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
				friendAvatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;
			}
			else
			{
				// Without avatar data the default sprite indices 1, 0, 3, 1 are picked, the same
				// default DoGUI uses for the user's own avatar.
				avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
				friendAvatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
				friendAvatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
				friendAvatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
				friendAvatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;
			}

			avatarUpdated = true;
		}
	}

	/// <summary>
	/// Returns the screen to the team list; leaving the messages state this way also makes the next
	/// Update destroy the Messages scene object.
	/// </summary>
	public void GotoDisplayContacts()
	{
		internalState = InternalState.displayContacts;
	}

		
	/// <summary>
	/// Downloads one member's profile into memberProfile, holding MCP.isTransmitting raised until
	/// done. The URL is MCP.memberProfileURL followed by the username and a hash from MCP.Md5Sum
	/// over the username joined to MCP.secretKey. On a WWW error it only logs, leaving
	/// memberProfile and myAvatar as they were.
	/// </summary>
	public IEnumerator GetMemberProfile(string username)
	{
		MCP.isTransmitting = true;

		Debug.Log(MCP.memberProfileURL + username + "&hash=" + MCP.Md5Sum(username + MCP.secretKey));
		
		WWW hs_get = new WWW(MCP.memberProfileURL + username + "&hash=" + MCP.Md5Sum(username + MCP.secretKey));
		
		yield return hs_get;
		
		if (hs_get.error != null)
		{
			Debug.Log("GetMemberProfile(): ERROR: " + hs_get.error);
		}
		else
		{
			Debug.Log(string.Empty + hs_get.text);
			Debug.Log("GetMemberProfile(): success");
		
			// The profile carries nested JSON strings; each is parsed into its typed member here,
			// and a missing inventory or achievements string becomes an empty object so later
			// readers get a non-null value.
			memberProfile = JsonMapper.ToObject<MCP.MemberProfile>(hs_get.text);
			if(memberProfile==null)
			{
				Debug.Log("Profile null");	
			}
			if(memberProfile.gameSavesJSON != null)
			{
				memberProfile.gameSaves = JsonMapper.ToObject<MCP.MyGameSaves>(memberProfile.gameSavesJSON);	
				Debug.Log("Game Saves: " + memberProfile.gameSavesJSON);
			}
			
			if(memberProfile.avatarJSON != null)
			{
				memberProfile.profileImage = JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON);
			}
			
			// Parses the avatar for myAvatar and clears avatarUpdated so the next Update repaints
			// the friend avatar fields; with no avatar JSON myAvatar is null and the default
			// sprite is used.
			myAvatar = memberProfile.avatarJSON != null ? JsonMapper.ToObject<MCP.MyAvatar>(memberProfile.avatarJSON) : null;
			avatarUpdated = false;

			if(memberProfile.myInventoryJSON == null)
			{
				Debug.Log("User has no inventory, instantiating as empty");
				memberProfile.myInventory = new MCP.Inventory();
			}
			else
			{
				memberProfile.myInventory = JsonMapper.ToObject<MCP.Inventory>(memberProfile.myInventoryJSON);
				Debug.Log("Inventory: " + memberProfile.myInventoryJSON);
			}

			if(memberProfile.mapAchievementsJSON == null)
			{
				Debug.Log("User has no achievements, instantiating as empty");
				memberProfile.mapAchievements = new MCP.MapAchievements();
			}
			else
			{
				memberProfile.mapAchievements = JsonMapper.ToObject<MCP.MapAchievements>(memberProfile.mapAchievementsJSON);
				Debug.Log("Achievements: " + memberProfile.mapAchievements);
			}
		}
		
		// Lowered on both the success and the error path; Update's one-time team parse also waits
		// on this flag.
		MCP.isTransmitting = false;
	}


	/// <summary>
	/// Recomputes layout only on the first call or after the screen width changes, then draws the
	/// detail panel (contacts state only), the state's main panel inside a group shifted down by
	/// 10% of screen height, and last any pending popup.
	/// </summary>
	public override void	DoGUI()
	{
		base.DoGUI();

		styleCache = GUI.skin.GetStyle("MainButton");

		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
			// Left panel: 2% margin, 64% wide, filling to the bottom less the 10% top band,
			// bottomPanelSpacer and two margins; e.g. on 1000x600 with a spacer of 0 it is at x
			// 20, y 20, 640 wide and 600 - 80 - 20 = 500 high. topPanelRectWide is the same but
			// 96% wide, for the message form.
			topPanelRect = new Rect(Screen.width * 0.02f, bottomPanelSpacer + Screen.width*0.02f, Screen.width * 0.64f, Screen.height - ((Screen.height * 0.1f)+bottomPanelSpacer + Screen.width*0.02f) - Screen.width*0.02f);

			topPanelRectWide = new Rect(Screen.width * 0.02f, bottomPanelSpacer + Screen.width*0.02f, Screen.width * 0.96f, Screen.height - ((Screen.height * 0.1f)+bottomPanelSpacer + Screen.width*0.02f) - Screen.width*0.02f);

			elementHeight = screenSize.height * 0.085f;

			// Points the shared sprite sheet at the user's own avatar, or at the default indices
			// when there is no avatar or no user.
			if(MCP.userInfo != null)
			{
				if (MCP.userInfo.myAvatar != null)
				{
					avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY, MCP.userInfo.myAvatar.indexColor, MCP.userInfo.myAvatar.sheetIndex);
				}
				else
				{
					avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
				}
			}
			else
			{
				avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
			}
		}

		if(internalState == InternalState.displayContacts)
		{
			// This panel is drawn outside the shifted group, so its y adds Screen.height * 0.1
			// itself to line up with the left panel; x starts at 68%, just right of the left
			// panel's 66% edge.
			GUI.Box(new Rect(screenSize.width * 0.68f, Screen.height * 0.1f + bottomPanelSpacer + Screen.width*0.02f, screenSize.width * 0.30f, Screen.height - ((Screen.height * 0.1f)+bottomPanelSpacer + Screen.width*0.02f) - Screen.width*0.02f), string.Empty, "BackPanel");

			if (selectedTeamMember != null)
			{
				// Drawn only after Update has refreshed the friend avatar fields for the current
				// selection.
				if(avatarUpdated == true)
				{
					GUI.DrawTexture(new Rect(screenSize.width * 0.6775f, screenSize.height * 0.20f, screenSize.width * 0.125f, screenSize.width * 0.125f), friendAvatarBackground);
					GUI.color = friendAvatarColor;
					GUI.DrawTextureWithTexCoords(new Rect(screenSize.width * 0.7075f, screenSize.height * 0.245f, screenSize.width * 0.065f, screenSize.width * 0.065f), friendAvatarImage, friendAvatarRect);
					GUI.color = Color.white;
				}

				if(displayClients == false)
				{
					// Profile opens the mentor profile screen, keyed by guid, for ambassadors and
					// the client profile screen, keyed by username, for everyone else.
					if(DoButton(new Rect(screenSize.width * 0.800f, screenSize.height * 0.32f, screenSize.width * 0.17f, screenSize.height * 0.060f), "Profile", "MainButton"))
					{
						if (selectedTeamMember.isAmbassador == true)
						{
							MCP.friendAmbassadorProfile = new MCP.AmbassadorProfile();
							MCP.friendAmbassadorProfile.guid = selectedTeamMember.guid;
							LoadMenu("MentorProfileViewer_Screen");
						}
						else
						{
							MCP.selectedFriend = new MCP.Friend();
							MCP.selectedFriend.username = selectedTeamMember.username;
							LoadMenu("ClientProfile_Screen");
						}
					}
				}
				// Send Message is drawn only while a member is selected, which the sendPM state
				// relies on when it reads selectedTeamMember.
				if(DoButton(new Rect(screenSize.width * 0.800f, screenSize.height * 0.25f, screenSize.width * 0.17f, screenSize.height * 0.060f), "Send Message", "MainButton"))
				{
					internalState = InternalState.sendPM;
				}


				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
				// The content height passed here is the scrollOffset left by the previous frame,
				// because it is reset right after this call and rebuilt by the fields below.
				smallBoxScrollBar = GUI.BeginScrollView(new Rect(screenSize.width * 0.7f, screenSize.height * 0.40f, screenSize.width * 0.275f, screenSize.height * 0.55f), smallBoxScrollBar, new Rect(0.0f, 0.0f, screenSize.width * 0.200f, scrollOffset), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				scrollOffset = 0.0f;
				
				// Each non-empty field is stacked under the previous one: its wrapped height at
				// 20% of screen width plus a 5% screen-height gap. E.g. two one-line fields 30 px
				// high on a 600 px screen give 30 + 30 + 30 + 30 = 120 px of content.
				if((selectedTeamMember.username != null) && (selectedTeamMember.username != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "Username: " + selectedTeamMember.username, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Username: " + selectedTeamMember.username), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				
				if((selectedTeamMember.firstname != null) && (selectedTeamMember.firstname != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.00f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.20f, screenSize.height * 0.175f), "First Name: " + selectedTeamMember.firstname, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("First Name: " + selectedTeamMember.firstname), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				
				if((selectedTeamMember.lastname != null) && (selectedTeamMember.lastname != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "Surname: " + selectedTeamMember.lastname, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Surname: " + selectedTeamMember.lastname), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				
				if((selectedTeamMember.phoneNumber != null) && (selectedTeamMember.phoneNumber != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "Phone: " + selectedTeamMember.phoneNumber, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Phone: " + selectedTeamMember.phoneNumber), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				if((selectedTeamMember.email != null) && (selectedTeamMember.email != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "E-Mail: " + selectedTeamMember.email, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("E-Mail: " + selectedTeamMember.email), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				if((selectedTeamMember.contact != null) && (selectedTeamMember.contact != string.Empty))
				{
					GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "Contact: " + selectedTeamMember.contact, "MainLabelLeft");
					scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Contact: " + selectedTeamMember.contact), screenSize.width * 0.200f) + (Screen.height * 0.05f);
				}
				if(displayClients == false)
				{
					if((selectedTeamMember.tier != null) && (selectedTeamMember.tier != string.Empty))
					{
						GUI.Box(new Rect(screenSize.width * 0.000f, screenSize.height * 0.000f + scrollOffset, screenSize.width * 0.200f, screenSize.height * 0.175f), "Tier: " + selectedTeamMember.tier, "MainLabelLeft");
						scrollOffset += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Tier: " + selectedTeamMember.tier), screenSize.width * 0.200f) + (Screen.height * 0.05f);
					}
				}
				
				GUI.EndScrollView();
			}
			
		}

		// Everything drawn inside this group is offset 10% of screen height down, so the
		// rectangles in the switch are relative to that band.
		GUI.BeginGroup(new Rect(Screen.width * 0.0f, Screen.height * 0.1f, Screen.width * 1.0f, Screen.height * 1.0f));
		switch(internalState)
		{
			// Display Contacts ============================================================
			case InternalState.displayContacts:
			GUI.Box(new Rect(topPanelRect.x, topPanelRect.y, topPanelRect.width, topPanelRect.height), string.Empty, "BackPanel");

			//Team Members
			//Show Buttons for my clients / Other Ambs...
			if(displayClients == true)
			{
				// The active tab is drawn magenta and does nothing when pressed; the other tab
				// flips displayClients and clears the selection, which hides the detail panel.
				if(DoButton(new Rect(screenSize.width * 0.05f, screenSize.height * 0.135f, screenSize.width * 0.15f, screenSize.height * 0.060f), "Clients", "MainButtonMagenta"))
				{
				}

				if(DoButton(new Rect(screenSize.width * 0.200f, screenSize.height * 0.135f, screenSize.width * 0.15f, screenSize.height * 0.060f), "Ambassadors", "MainButton"))
				{
					displayClients = false;
					selectedTeamMember = null;
				}
			}
			else
			{
				if(DoButton(new Rect(screenSize.width * 0.05f, screenSize.height * 0.135f, screenSize.width * 0.15f, screenSize.height * 0.060f), "Clients", "MainButton"))
				{
					displayClients = true;
					selectedTeamMember = null;
				}

				if(DoButton(new Rect(screenSize.width * 0.200f, screenSize.height * 0.135f, screenSize.width * 0.15f, screenSize.height * 0.060f), "Ambassadors", "MainButtonMagenta"))
				{
				}
			}
				
			// Moves to the messages state and loads the Messages scene on top of this one; Update
			// destroys it again once the state changes.
			if(DoButton(new Rect(screenSize.width * 0.48f, screenSize.height * 0.135f, screenSize.width * 0.15f, screenSize.height * 0.060f), "Messages", "MainButton"))
			{
				internalState = InternalState.messages;
				Application.LoadLevelAdditive("Messages_screen");
			}
			
			// Sets alignment on the shared skin's label style, so it stays in effect for later
			// label drawing until something changes it.
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;

			float xOffset;
			float yOffset;

			// yOffset first places the column headers, then is reused from 0 as the running row
			// position inside the scroll view.
			xOffset = Screen.width * 0.030f;
			yOffset = Screen.height * 0.1f;

			// Without a logged-in user only the no-account message is shown.
			if((MCP.userInfo != null))
			{
				GUI.Box(new Rect(topPanelRect.width * 0.010f, topPanelRect.height * 0.15f, topPanelRect.width * 0.98f, topPanelRect.height * 0.830f), string.Empty, "Heading1LeftMagenta");

				GUI.BeginGroup(new Rect(topPanelRect.width * 0.011f, screenSize.height * 0.12f, topPanelRect.width * 0.99f, screenSize.height * 0.9f));

				GUI.Box(new Rect(topPanelRect.width * 0.005f, 0.0f, topPanelRect.width * 0.030f, topPanelRect.width * 0.0325f), string.Empty, "Heading1LeftMagenta");

				GUI.Box(new Rect(topPanelRect.width * firstnameOffsetX + xOffset, yOffset, topPanelRect.width * firstnameWidth, topPanelRect.width * 0.0325f), MCP.Text(MCPStrID.FirstnameAccessid), "Heading1LeftMagenta");
				GUI.Box(new Rect(topPanelRect.width * lastnameOffsetX + xOffset, yOffset, topPanelRect.width * lastnameWidth, topPanelRect.width * 0.0325f), MCP.Text(MCPStrID.LastnameAccessid), "Heading1LeftMagenta");
				GUI.Box(new Rect(topPanelRect.width * usernameOffsetX + xOffset, yOffset, topPanelRect.width * usernameWidth, topPanelRect.width * 0.0325f), MCP.Text(MCPStrID.UsernameAccessid), "Heading1LeftMagenta");

				if(displayClients == false)
				{
					GUI.Box(new Rect(topPanelRect.width * levelOffsetX + xOffset, yOffset, topPanelRect.width * levelWidth, topPanelRect.width * 0.0325f), MCP.Text(MCPStrID.TierAccessid), "Heading1LeftMagenta");
				}
				GUI.EndGroup();

				float totalLength;
				totalLength = 0.0f;
				// Content height is the previous frame's row total but never less than 62.5% of
				// the panel height; e.g. a 500 px panel gives at least 312.5, while rows totalling
				// 400 give 400.
				if(scrollAreaHeight >= topPanelRect.height * 0.625f)
				{
					totalLength = scrollAreaHeight;
				}
				else
				{
					totalLength = topPanelRect.height * 0.625f;
				}

				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
				scrollPosition = GUI.BeginScrollView(new Rect(topPanelRect.width * 0.011f + xOffset, topPanelRect.height * 0.225f + yOffset, topPanelRect.width * 0.970f, topPanelRect.height * 0.75f), scrollPosition, new Rect(0, 0, topPanelRect.width * 0.8f, totalLength), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				if((teamMember != null) && (teamMember.teamMember != null))
				{
					if(displayClients == true)
					{
						yOffset = 0.0f;
						// Clients tab lists only members with isAmbassador false; each row starts
						// after a gap of 1.5% of panel width.
						foreach(TeamMember teamMemberElement  in teamMember.teamMember)
						{
							if(teamMemberElement.isAmbassador == false)
							{
								yOffset += topPanelRect.width * 0.015f;

								// Any of the icon, first name, last name or username cells selects
								// the row; || stops at the first DoButton that returns true, so
								// the later cells of a clicked row are not drawn that frame.
								// Selecting clears avatarUpdated so the avatar is repainted.
								if(DoButton(new Rect(topPanelRect.width * 0.004f, yOffset, topPanelRect.width * 0.0326f, topPanelRect.width * 0.0325f), teamAvatarImage, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * firstnameOffsetX, yOffset, topPanelRect.width * firstnameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.firstname), topPanelRect.width * firstnameWidth)), teamMemberElement.firstname, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * lastnameOffsetX, yOffset, topPanelRect.width * lastnameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.lastname), topPanelRect.width * lastnameWidth)), teamMemberElement.lastname, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * usernameOffsetX, yOffset, topPanelRect.width * usernameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.username), topPanelRect.width * usernameWidth)), teamMemberElement.username, "MainLabelLeft"))
								{
									selectedTeamMember = teamMemberElement;
									avatarUpdated = false;
								}

								// Row height is the tallest wrapped text of the three name columns
								// at their own widths; e.g. heights 20, 40 and 20 advance yOffset
								// by 40, after the 9.6 px gap of a 640 px panel.
								List<float> offsetList = new List<float>();
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.firstname), topPanelRect.width * firstnameWidth));
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.lastname), topPanelRect.width * lastnameWidth));
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.username), topPanelRect.width * usernameWidth));

								float biggestOffsetHeight;
								biggestOffsetHeight = 0.0f;

								for(int i = 0; i < offsetList.Count; i++)
								{
									if(offsetList[i] > biggestOffsetHeight) biggestOffsetHeight = offsetList[i];
								}

								yOffset += biggestOffsetHeight;
							}
						}
					}
					else
					{
						yOffset = 0.0f;
						foreach(TeamMember teamMemberElement  in teamMember.teamMember)
						{
							if(teamMemberElement.isAmbassador == true)
							{
								yOffset += topPanelRect.width * 0.015f;

								// Ambassadors tab uses the same layout with the tier as a fifth
								// clickable cell; its height is fixed and does not count toward
								// the row height.
								if(DoButton(new Rect(topPanelRect.width * 0.004f, yOffset, topPanelRect.width * 0.0326f, topPanelRect.width * 0.0325f), teamAvatarImage, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * firstnameOffsetX, yOffset, topPanelRect.width * firstnameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.firstname), topPanelRect.width * firstnameWidth)), teamMemberElement.firstname, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * lastnameOffsetX, yOffset, topPanelRect.width * lastnameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.lastname), topPanelRect.width * lastnameWidth)), teamMemberElement.lastname, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * usernameOffsetX, yOffset, topPanelRect.width * usernameWidth, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.username), topPanelRect.width * usernameWidth)), teamMemberElement.username, "MainLabelLeft") || DoButton(new Rect(topPanelRect.width * levelOffsetX, yOffset, topPanelRect.width * levelWidth, topPanelRect.width * 0.0325f), teamMemberElement.tier, "MainLabelLeft"))
								{
									selectedTeamMember = teamMemberElement;
									avatarUpdated = false;
								}
								
								List<float> offsetList = new List<float>();
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.firstname), topPanelRect.width * firstnameWidth));
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.lastname), topPanelRect.width * lastnameWidth));
								offsetList.Add(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(teamMemberElement.username), topPanelRect.width * usernameWidth));
								
								float biggestOffsetHeight;
								biggestOffsetHeight = 0.0f;
								
								for(int i = 0; i < offsetList.Count; i++)
								{
									if(offsetList[i] > biggestOffsetHeight) biggestOffsetHeight = offsetList[i];
								}
								
								yOffset += biggestOffsetHeight;
							}
						}
					}
				}
				// Saved so the next frame's scroll view can size its content to the rows drawn
				// now.
				scrollAreaHeight = yOffset;
				GUI.EndScrollView();
			}
			else
			{
				GUI.Label(topPanelRect, MCP.Text(MCPStrID.NoAccountFoundAccessid));
			}

			break;
			
			// Type of message to send ============================================================
			case InternalState.messageType:
			
			
			
			// Chooser for how to contact the member: only Message leads anywhere, to the message
			// form, while E-Mail and Call are covered by the coming-soon banner drawn after them.
			if(DoButton(new Rect(screenSize.width * 0.1f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.height * 0.35f), "Message", messageIcon, styleCache, "MainButton"))
			{
				internalState = InternalState.sendPM;
			}

			if(DoButton(new Rect(screenSize.width * 0.4f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.height * 0.35f), "E-Mail", emailIcon, styleCache, "MainButton"))
			{

			}

			if(DoButton(new Rect(screenSize.width * 0.7f, screenSize.height * 0.35f, screenSize.width * 0.2f, screenSize.height * 0.35f), "Call", phoneIcon, styleCache, "MainButton"))
			{

			}
			
			GUI.DrawTexture(new Rect(screenSize.width * 0.4f, screenSize.height * 0.35f, screenSize.width * 0.15f, screenSize.height * 0.25f), comingSoonIcon);
			GUI.DrawTexture(new Rect(screenSize.width * 0.7f, screenSize.height * 0.35f, screenSize.width * 0.15f, screenSize.height * 0.25f), comingSoonIcon);
			break;
			
			// Send PM ============================================================
			case InternalState.sendPM:
			// Message form on the wide panel; positions inside the group are relative to
			// topPanelRectWide and laid out in elementHeight rows.
			GUI.Box(new Rect(topPanelRectWide.x, topPanelRectWide.y, topPanelRectWide.width, topPanelRectWide.height), string.Empty, "BackPanel");

			GUI.BeginGroup(topPanelRectWide);

			GUI.Label(new Rect(topPanelRectWide.width * 0.05f, topPanelRectWide.height * 0.03f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.ToAccessid))).x, elementHeight), MCP.Text(MCPStrID.ToAccessid), "MainLabelLeft");
			// The recipient's name sits after the To label plus a 5% gap; the surname is moved
			// further right by the measured width of the first name with a "." appended, leaving a
			// small space between the two.
			GUI.Label(new Rect((topPanelRectWide.width * 0.10f) + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.ToAccessid))).x, topPanelRectWide.height * 0.03f,  GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(selectedTeamMember.firstname)).x , elementHeight), selectedTeamMember.firstname, "MainLabelLeft");
			GUI.Label(new Rect((topPanelRectWide.width * 0.10f) + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.ToAccessid))).x + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(selectedTeamMember.firstname + ".")).x, topPanelRectWide.height * 0.03f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(selectedTeamMember.lastname)).x , elementHeight), selectedTeamMember.lastname, "MainLabelLeft");

			GUI.Label(new Rect(topPanelRectWide.width * 0.05f, elementHeight * 1.0f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.SubjectAccessid))).x, elementHeight), MCP.Text(MCPStrID.SubjectAccessid), "MainLabelLeft");
			// Subject field starts after the measured Subject label plus 1.5% and takes the width
			// left up to the 95% edge.
			messageSubject = GUI.TextField(new Rect((topPanelRectWide.width * 0.05f) + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.SubjectAccessid))).x + (topPanelRectWide.width * 0.015f), elementHeight * 1.1f, (topPanelRectWide.width * 0.905f) - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.SubjectAccessid))).x - (topPanelRectWide.width * 0.015f), elementHeight * 0.8f), messageSubject, "MainInput");

			GUI.Label(new Rect(topPanelRectWide.width * 0.05f, elementHeight * 2.0f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(MCPStrID.MessageAccessid))).x, elementHeight), MCP.Text(MCPStrID.MessageAccessid), "MainLabelLeft");
			messageBody = GUI.TextField(new Rect(topPanelRectWide.width * 0.05f, elementHeight * 3, topPanelRectWide.width * 0.9f, elementHeight * 4.5f), messageBody, "MainInputUpperLeft");

			if(DoButton(new Rect(topPanelRectWide.width * 0.01f + (elementHeight * 0.8f), elementHeight * 7.6f, topPanelRectWide.width * 0.300f, elementHeight), MCP.Text(MCPStrID.SendAccessid), "MainButton"))
			{
				// Posts the message with recipient, sender, subject, body and type "0" as its own
				// coroutine, so the form resets below without waiting for the result.
				StartCoroutine(MCP.PostAmbassadorPrivateMessage(selectedTeamMember.username, MCP.userInfo.username, messageSubject, messageBody, "0"));
				
				MCP.ZingMessage zingMessage = new MCP.ZingMessage();
				
				zingMessage.from 		= MCP.userInfo.username;
				zingMessage.username 	= selectedTeamMember.username;
				zingMessage.date 		= System.DateTime.Now;
				zingMessage.subject 	= messageSubject;
				zingMessage.message		= messageBody;
				zingMessage.type = "0";
				
				// Makes sure the sent-messages container and its list exist.
				if((MCP.zingAmbassadorSentMessages != null) && (MCP.zingAmbassadorSentMessages.messages != null))
				{
				}
				else
				{
					MCP.zingAmbassadorSentMessages = new MCP.ZingMessages();
					MCP.zingAmbassadorSentMessages.messages = new System.Collections.Generic.List<MCP.ZingMessage>();
				}
				
				// Triggers the confirmation popup, returns to the list, stamps the send time on
				// the user and clears the form for the next message.
				messageSent = true;
				
				internalState = InternalState.displayContacts;
				MCP.userInfo.lastMessageSent = System.DateTime.Now;
				messageSubject = string.Empty;
				messageBody = string.Empty;

				// Counts this send toward the Wanderlust achievement through
				// Achievements.AddProgress.
				Achievements.AddProgress("Wanderlust", 1, 6);
			}
			
			// Cancel returns to the list and keeps the typed subject and body for the next visit.
			if(DoButton(new Rect(topPanelRectWide.width - (topPanelRectWide.width * 0.185f), elementHeight * 7.6f, topPanelRectWide.width * 0.135f, elementHeight), MCP.Text(MCPStrID.CancelAccessid), "MainButton"))
			{
				internalState = InternalState.displayContacts;
			}
			
			GUI.EndGroup();
			break;

		}

		GUI.EndGroup();






		// Drawn after both groups close, so it uses full-screen coordinates; it is drawn every
		// frame until DoPopUpBox returns true.
		if(messageSent == true)
        {
            if(DoPopUpBox("Message Sent", "Your message has been sent", PopUpType.notification))
            {
                messageSent = false;
            }
        }
	}

	/// <summary>
	/// Back leaves this screen for ZingSocial_Screen whatever internal state is showing.
	/// </summary>
	public override void Back ()
	{
		Application.LoadLevel("ZingSocial_Screen");
	}


	#region Serializable definitions
	
	/// <summary>
	/// One entry of the team JSON; LitJson maps keys to these public fields by name, so renaming a
	/// field stops that key from being read. isAmbassador decides which tab lists the member and
	/// which profile screen Profile opens.
	/// </summary>
	[System.Serializable]
	public class TeamMember
	{
		public string name;					//	[OPTIONAL]	First name of the team member
		public string firstname;			//	[OPTIONAL]	First name of the team member
		public string lastname;				//	[OPTIONAL]	Second name of the team member
		public string username;				//	[MANDATORY]	Username of the team member
		public string guid;					//	[MANDATORY]	Guid of the team member
		public string sguid;				//	[MANDATORY] S-Guid of the team member
		public string date;					//	[OPTIONAL]	Date created (DD/MM/YY)
		public string course;
		public string contact;
		public string email;				//	[OPTIONAL]	Email of the team member
		public string phoneNumber;			//	[OPTIONAL]	Phoennumber of the team member
		public bool isAmbassador;

		public string tier;
	}
	
	/// <summary>
	/// Top-level shape of MCP.ambassadorTeamString: an object whose teamMember key holds the member
	/// array; a missing key leaves the list null, which DoGUI checks before drawing rows.
	/// </summary>
	public class RootObject
	{
		public List<TeamMember> teamMember;
	}

	/// <summary>
	/// Selects what DoGUI draws and whether Update keeps the Messages scene alive; contactContact
	/// has no case in the DoGUI switch.
	/// </summary>
	public enum InternalState
	{
		displayContacts,
		contactContact,
		messageType,
		sendPM,
		messages
	}
	#endregion
}
