/*
 * Hosts a tabbed social screen with Profile, Add Friends and Messages tabs plus a fourth Refer A
 * Friend or Ambassador Central tab, and passes the panel body to the selected tab's component.
 * Start adds those components to this GameObject, parses store entries from a JSON text asset, and
 * picks an avatar sprite from the user's saved avatar or a fixed default for the profile
 * component. DoGUI rebuilds the layout rectangles when the resolution changes, draws the tab row,
 * and then draws the active panel inside a bottomPanel group. During the tutorial, the string
 * tutorialStep decides which tab clicks count; a counted click advances the step and saves it
 * through a coroutine, and coach popups force which tab is shown.
 */
using UnityEngine;
using System;
using LitJson;

public class ZingSocial : MenuScreen
{
	
	#region Class Variables
	Rect screenSize;
	Rect buttonRect;
	Rect bottomPanel;
	float borderWidth;
	float borderHeight;
	float buttonWidth;
	
	/// <summary>
	/// This value picks the highlighted tab and the panel DoGUI draws; it starts as Profile, the
	/// enum's first value.
	/// </summary>
	public enum InternalState
	{
		Profile,
		AddFriend,
		Messages,
		ReferAFriend
	}
	
	InternalState internalState;
	
	AddFriend addFriend;
	Profile_Screen profile;
	NewMessages_Screen messages;
	ReferAFriend_Screen refer;
	NewZingStore_Screen store;
	
	public GameObject avatarPrefab;
	
	public Texture[] gamesImages;
	
	/// <summary>
	/// These three equal columns are relative to bottomPanel's group and are used by the Add
	/// Friends panel; the left one is also passed to the profile panel.
	/// </summary>
	Rect addFriendLeft;
	Rect addFriendMiddle;
	Rect addFriendRight;
	
	float threeTabWidth;
	float tabOffset;

	Rect profileLeftRect;
	Rect profileRightRect;
	
	Rect messagesLeftRect;
	Rect messagesMiddleRect;
	Rect messagesRightRect;

	public TextAsset storeEntriesText;
	public Profile_Screen.Store_Entry[] profileStore_Entries;
	
	GUIStyle textStyle_Head;
	#endregion
	
	
	
	#region Unity Functions
	void Start()
	{
		Init();
		
		// Each tab component is added to this same GameObject, and DoGUI calls straight into these
		// references, so Start must have run first.
		addFriend = gameObject.AddComponent<AddFriend>();
		profile = gameObject.AddComponent<Profile_Screen>();
		messages = gameObject.AddComponent<NewMessages_Screen>();
		refer = gameObject.AddComponent<ReferAFriend_Screen>();
		
		// The parsed array is handed to the profile component as the same array instance, not as a
		// copy.
		profileStore_Entries = JsonMapper.ToObject<Profile_Screen.Store_Entry[]>( storeEntriesText.text );
		profile.store_Entries = profileStore_Entries;
		
		// Without user info, a fixed default sprite selection is used for the avatar.
		if(MCP.userInfo != null)
		{
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(
				MCP.userInfo.myAvatar.indexX,
				MCP.userInfo.myAvatar.indexY,
				MCP.userInfo.myAvatar.indexColor,
				MCP.userInfo.myAvatar.sheetIndex );
			profile.avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
			profile.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
			
			profile.avatarPrefab = avatarPrefab;
		}
		else
		{
			avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(5, 0, 3, 1);
			profile.avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
			profile.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
			
			profile.avatarPrefab = avatarPrefab;
		}
		
		// In the tutorial, steps 5, 6 and 7 choose the starting tab: Add Friends, Messages, or,
		// for step 7, either the AddClient_Screen scene for ambassadors or Refer A Friend; any
		// other step leaves Profile.
		if(MCP.isTutorial)
		{
			HideAllAvatars();
			ShowAndMoveAvatar(maleAvatar, new Vector3(-0.78f, -1.95f, 1.75f) );
			
			switch(MCP.userInfo.memberProfile.tutorialStep)
			{
				case "5":
					internalState = InternalState.AddFriend;
					break;
				case "6":
					internalState = InternalState.Messages;
					break;
				case "7":
					if(MCP.userInfo.isAmbassador)
						Application.LoadLevel("AddClient_Screen");
					else
						internalState = InternalState.ReferAFriend;
					break;
			}
		}
		
	}
	
	void Update()
	{
		// UpdateScreen is skipped for the whole tutorial.
		if(!MCP.isTutorial) UpdateScreen();
	}
	#endregion
	
	
	
	#region Notable functions
	public override void DoGUI()
	{	
		GUI.skin = skin;
		
		// The layout is rebuilt on the first pass, while the stored width is still zero, and again
		// whenever the resolution changes.
		if(screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height )
		{
			screenSize = new Rect( 0, 0, Screen.width, Screen.height );
			borderWidth = screenSize.width * 0.02f;
			borderHeight = screenSize.height * 0.1f;
			// For example, a 1000 px wide screen gives a borderWidth of 20 and a buttonWidth of
			// (1000 - 40) / 4 = 240 for adults, or 320 for junior accounts.
			buttonWidth = MCP.isJunior ? (screenSize.width - borderWidth * 2) / 3 : (screenSize.width - borderWidth * 2) / 4;
			// The tab layout below reads only this rect's y and height.
			buttonRect = new Rect( borderWidth, borderHeight, borderWidth * 5 + buttonWidth * 4, screenSize.height * 0.075f );
			// The panel starts one border below the tab row and ends one border above the bottom
			// edge; on a 1000x600 screen, y = 60 + 45 + 20 = 125 and height = 600 - 125 - 20 =
			// 455.
			bottomPanel = new Rect(borderWidth, buttonRect.y + buttonRect.height + borderWidth, screenSize.width - borderWidth * 2,
					screenSize.height - (buttonRect.y + buttonRect.height + borderWidth) - borderWidth);


			// Three columns with two borders between them fill the panel: with a panel width of
			// 960 and a border of 20, each column is (960 - 40) / 3 ≈ 306.7 px.
			threeTabWidth = (bottomPanel.width - borderWidth * 2) / 3;
			tabOffset = 0;
			addFriendLeft = new Rect(tabOffset, 0,threeTabWidth, bottomPanel.height);
			tabOffset += threeTabWidth + borderWidth;
			addFriendMiddle = new Rect(tabOffset, 0,threeTabWidth, bottomPanel.height);
			tabOffset += threeTabWidth + borderWidth;
			addFriendRight = new Rect(tabOffset, 0,threeTabWidth, bottomPanel.height);

			// The profile view splits into a left area two columns wide and a right area that
			// starts where the third column does.
			profileLeftRect = new Rect(0, 0, threeTabWidth * 2 + borderWidth, bottomPanel.height);
			profileRightRect = new Rect( threeTabWidth * 2 + borderWidth *2, 0, threeTabWidth, bottomPanel.height );

			tabOffset = 0;
			messagesLeftRect = new Rect( tabOffset, 0, threeTabWidth, bottomPanel.height );
			tabOffset += threeTabWidth + borderWidth;
			
			messagesMiddleRect = new Rect( tabOffset, 0, threeTabWidth, bottomPanel.height );
			tabOffset += threeTabWidth + borderWidth;
			
			messagesRightRect = new Rect( tabOffset, 0, threeTabWidth, bottomPanel.height );
		}

		DoTitleBar( MCP.Text( MCP.isJunior ? 132 : 101 ) );
		if(!MCP.isTutorial)
			DoSideGizmo( true );
		else
			DoSideGizmo( false );
		
		// The active tab is drawn magenta and its click does nothing; an inactive tab switches on
		// click, except in the tutorial, where only the tab for the current step responds.
		if(internalState == InternalState.Profile)
		{
			if(DoButton(new Rect(borderWidth, borderHeight, buttonWidth, buttonRect.height), "Profile", "TabLeftMagenta") == true)
			{}
		}
		else
		{
			if(DoButton(new Rect(borderWidth, borderHeight, buttonWidth, buttonRect.height), "Profile", "TabLeftMain") == true)
				if(!MCP.isTutorial)
				internalState = InternalState.Profile;
		}
		
		if(internalState == InternalState.AddFriend)
		{
			if(DoButton(new Rect(borderWidth + buttonWidth, borderHeight, buttonWidth, buttonRect.height), "Add Friends", "TabCenterMagenta") == true)
			{}
		}
		else
		{
			if(DoButton(new Rect(borderWidth + buttonWidth, borderHeight, buttonWidth, buttonRect.height), "Add Friends", "TabCenterMain") == true)
			{
				// In the tutorial, Add Friends responds only at step 12, which advances the step
				// to 13 and saves the profile.
				if(MCP.isTutorial)
				{
					if(MCP.userInfo.memberProfile.tutorialStep == "12")
					{
						MCP.userInfo.memberProfile.tutorialStep = "13";
						StartCoroutine(MCP.UpdateMemberProfile(false));
						internalState = InternalState.AddFriend;
					}
				}
				else
					internalState = InternalState.AddFriend;
			}
		}
		
		if(internalState == InternalState.Messages)
		{
			if(DoButton(new Rect(borderWidth + buttonWidth * 2, borderHeight, buttonWidth, buttonRect.height), "Messages", MCP.isJunior ? "TabRightMagenta" : "TabCenterMagenta") == true)
			{}
		}
		else
		{
			if(DoButton(new Rect(borderWidth + buttonWidth * 2, borderHeight, buttonWidth, buttonRect.height), "Messages", MCP.isJunior ? "TabRightMain" : "TabCenterMain") == true)
			{
				if(MCP.isTutorial)
				{
					if(MCP.userInfo.memberProfile.tutorialStep == "13")
					{
						MCP.userInfo.memberProfile.tutorialStep = "14";
						StartCoroutine(MCP.UpdateMemberProfile(false));
						internalState = InternalState.Messages;
					}
				}
				else
					internalState = InternalState.Messages;
			}
			
			if(MCP.zingMessages.messages.Count > 0)
			{
				int countNew = 0;
				for (int i = 0; i < MCP.zingMessages.messages.Count; i++)
				{
					if(MCP.zingMessages.messages[i].hasTripped == "0" && MCP.zingMessages.messages[i].type == "3")
						countNew++;
				}
			}
		}
		
		// Without user info, neither the fourth tab nor any panel is drawn.
		if(MCP.userInfo != null)
		{
			if(internalState == InternalState.ReferAFriend)
			{
				// Junior accounts get no fourth tab button, yet the refer panel still draws when
				// that state is active.
				if (MCP.isJunior == false)
				{
					if(MCP.userInfo.isAmbassador)
					{
						if(DoButton(new Rect(borderWidth + buttonWidth * 3, borderHeight, buttonWidth, buttonRect.height), "Ambassador Central", "TabRightMagenta") == true)
						{}
					}
					else
					{
						if(DoButton(new Rect(borderWidth + buttonWidth * 3, borderHeight, buttonWidth, buttonRect.height), "Refer A Friend", "TabRightMagenta") == true)
						{}
					}
				}
				
				// DrawRefer ends this group and opens one again itself, so this EndGroup still has
				// a group to close.
				GUI.BeginGroup(bottomPanel);
				refer.DrawRefer(bottomPanel);
				GUI.EndGroup();
			}
			else
			{
				// Ambassadors leave for the AddClient_Screen scene instead of switching tabs; in
				// the tutorial, this happens only at step 14.
				if(MCP.userInfo.isAmbassador)
				{
					if(DoButton(new Rect(borderWidth + buttonWidth * 3, borderHeight, buttonWidth, buttonRect.height), "Ambassador Central", "TabRightMain") == true)
					{
						if(MCP.isTutorial)
						{
							if(MCP.userInfo.memberProfile.tutorialStep == "14")
								Application.LoadLevel("AddClient_Screen");
						}
						else
							Application.LoadLevel("AddClient_Screen");
					}
				}
				else
				{
					if (MCP.isJunior == false)
					{
						if(DoButton(new Rect(borderWidth + buttonWidth * 3, borderHeight, buttonWidth, buttonRect.height), "Refer A Friend", "TabRightMain") == true)
						{
							if(MCP.isTutorial)
							{
								if(MCP.userInfo.memberProfile.tutorialStep == "14")
								{
									MCP.userInfo.memberProfile.tutorialStep = "15";
									StartCoroutine(MCP.UpdateMemberProfile(false));
									internalState = InternalState.ReferAFriend;
								}
							}
							else
								internalState = InternalState.ReferAFriend;
						}
					}
					else if(MCP.isTutorial && MCP.userInfo.memberProfile.tutorialStep == "14")
						MCP.userInfo.memberProfile.tutorialStep = "15";
				}
			}
			
			// ReferAFriend has no case here because its panel is drawn above.
			switch(internalState)
			{
				case InternalState.Profile:
					GUI.BeginGroup(bottomPanel);
					profile.DrawProfile(bottomPanel, profileLeftRect, profileRightRect, addFriendLeft, avatarPrefab);
					GUI.EndGroup();
				break;
					
				case InternalState.AddFriend:
					GUI.BeginGroup(bottomPanel);
					addFriend.DrawAddFriend(bottomPanel, addFriendLeft, addFriendMiddle, addFriendRight);
					GUI.EndGroup();
				break;
					
				case InternalState.Messages:
					GUI.BeginGroup(bottomPanel);
					messages.DrawMessages(bottomPanel, messagesLeftRect, messagesMiddleRect, messagesRightRect);
					GUI.EndGroup();
				break;
			}
		}
	
		
		
		// Coach popups are drawn after the panels so they appear on top, and steps 13 to 15 reset
		// internalState on every pass, overriding any tab the user chose.
		if(MCP.isTutorial)
		{
			switch(MCP.userInfo.memberProfile.tutorialStep)
			{
				case "12":
					DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.45f, screenSize.width * 0.3f, screenSize.height * 0.375f ),
							screenSize.height * 0.675f,
							MCP.Text( 5705 ), true, false );
					GUI.DrawTexture(new Rect(screenSize.width * 0.4f,screenSize.height * 0.15f,screenSize.width * -0.1f,screenSize.height * 0.15f ), guidedArrowTex );
				break;
					
				case "13":
					internalState = InternalState.AddFriend;
					DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.55f, screenSize.width * 0.3f, screenSize.height * 0.35f ),
							screenSize.height * 0.675f,
							MCP.Text( 5706 ), true, false );
					GUI.DrawTexture(new Rect(screenSize.width * 0.71f,screenSize.height * 0.15f,screenSize.width * 0.1f,screenSize.height * 0.15f ), guidedArrowTex );
				break;
					
				case "14":
					internalState = InternalState.Messages;
					
					// For ambassadors, the tab name in the coach text is swapped to match the
					// label of their fourth tab.
					if(MCP.userInfo.isAmbassador)
						DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.55f, screenSize.width * 0.3f, screenSize.height * 0.35f ),
							screenSize.height * 0.675f,
							MCP.Text( 5707 ).Replace( "Refer A Friend", "Ambassador Central" ), true, false );
					else
						DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.55f, screenSize.width * 0.3f, screenSize.height * 0.35f ),
							screenSize.height * 0.675f,
							MCP.Text( 5707 ), true, false );
					GUI.DrawTexture(new Rect(screenSize.width * 0.85f,screenSize.height * 0.15f,screenSize.width * -0.1f,screenSize.height * 0.15f ), guidedArrowTex );
				break;
					
				case "15":
					if(MCP.userInfo.isAmbassador)
					{
						Application.LoadLevel("AddClient_Screen");
						
						DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.55f, screenSize.width * 0.3f, screenSize.height * 0.35f ),
							screenSize.height * 0.675f,
							MCP.Text( 5728 ), true, false );
					}
					else
					{
						internalState = InternalState.ReferAFriend;
						DoCoachPopup( new Rect( screenSize.width * 0.375f, screenSize.height * 0.55f, screenSize.width * 0.3f, screenSize.height * 0.35f ),
							screenSize.height * 0.675f,
							MCP.Text( 5708 ), true, false );
						
					}
					GUI.DrawTexture(new Rect(screenSize.width * 0.05f,screenSize.height * 0.065f,screenSize.width * 0.1f,screenSize.height * 0.15f ), guidedArrowTex );
				break;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// In the tutorial, Back works only at step 15, which advances the step to 16 and saves before
	/// leaving; at any other tutorial step the press is ignored.
	/// </summary>
	public override void Back()
	{
		if(MCP.isTutorial)
		{
			if(MCP.userInfo.memberProfile.tutorialStep == "15")
			{
				MCP.userInfo.memberProfile.tutorialStep = "16";
				StartCoroutine(MCP.UpdateMemberProfile(false));
				base.Back();
			}
		}
		else
			base.Back();
	}
		
	
	
	/// <summary>
	/// The base end-of-GUI step is skipped during the tutorial, while profile popups are drawn last
	/// on every pass so they overlay everything else.
	/// </summary>
	public override void EndGUI()
	{
		if(!MCP.isTutorial) base.EndGUI();
		profile.DrawPopups();
	}
	
	
}
