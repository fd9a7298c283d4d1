/*
 * Shows the player's ambassador messages (inbox, sent and deleted) with Unity's immediate-mode
 * GUI, and lets the player read a message, reply to it, delete it, or act on a friend or challenge
 * request. Start fetches the shared MCP.zingAmbassadorMessages, zingAmbassadorSentMessages and
 * zingAmbassadorDeletedMessages lists through MCP coroutines, and Update fetches them again about
 * once a minute. DoGUI reads those lists on every pass and also edits them locally when the player
 * sends or deletes. DoGUI is a state machine keyed on internalState: the three list states draw
 * DoSideMenu and a scrolling table, and clicking a row stores the message in selectedMessage and
 * selectedMessageIndex, pushes the current state onto prevStates and switches to a reading state.
 * Back pops prevStates, and only hands over to the base screen's Back when that stack is empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derives from MenuScreen. scrollPosition, maximize, positionVec, the three news_* textures and
/// the DoButton, DoCheckBox, DoPopUpBox, Init, UpdateScreen and HandleTouch members used below are
/// not declared in this class, so they come from that base.
/// </summary>
public class Messages_Screen : MenuScreen
{
	//
	// Classes
	//
	[System.Serializable]
	public class MyMessages
	{
		/// <summary>
		/// The class is marked Serializable so Unity can store the public friend list of these
		/// records with the component and show it in the Inspector.
		/// </summary>
		public string name;
		public string date;
		public string course;
		public string contact;
		public string email;
		public string phoneNumber;
	}
	
	//
	// Members
	//
	public List<MyMessages> friend;
	
	// Item used for positioning.
	private Rect screenSize;
	/// <summary>
	/// These rectangles and the three sizes below are rebuilt together in DoGUI whenever the screen
	/// width changes, so they are always in pixels of the current screen.
	/// </summary>
	private Rect topPanelRect;
	private Rect leftPanelRect;
	private Rect rightPanelRect;
	private Rect offsetPanelRect;
	
	// UI
	private float localTeamButtonsWidth;
	/// <summary>
	/// Vertical unit for the side menu. Each button is one spacer tall, and the buttons sit at 1.5,
	/// 3, 4.5 and 6 spacers from the top of the left panel.
	/// </summary>
	private float localBottomPanelSpacer;
	private float elementHeight;
	
	// MEntorMessages
	private int selectedMessageIndex;
	/// <summary>
	/// The inbox reading view works through this reference. readSentPM looks the message up again
	/// by selectedMessageIndex in MCP.zingAmbassadorSentMessages. Both are set together when a row
	/// is clicked.
	/// </summary>
	private MCP.ZingMessage selectedMessage;
	/// <summary>
	/// Guards the MCP.AcceptFriend coroutine so it starts once while MCP.friendsListNeedsUpdating
	/// stays true, not once per GUI pass. Accepting a friend request sets it back to false. It is
	/// separate from the string hasTripped field on each message.
	/// </summary>
	private bool hasTripped;
	/// <summary>
	/// Set by a checkbox that is drawn only in debug builds. The send code checks
	/// Debug.isDebugBuild again, so a value left true has no effect in a release build.
	/// </summary>
	private bool setAsChallenge;
	/// <summary>
	/// Bound to the subject and body text fields in sendPM. Both are reset to empty after a send,
	/// so the next reply starts blank.
	/// </summary>
	private string messageSubject = string.Empty;
	private string messageBody = string.Empty;

	// Misc
	private float scrollAreaHeight;
	/// <summary>
	/// Seconds since the message lists were last fetched. Update starts the fetches again once this
	/// passes 60.
	/// </summary>
	private float refreshTimer;
	
	/// <summary>
	/// Column positions and widths, as fractions of rightPanelRect.width, shared by the header and
	/// every list row. The date spans 0.045 to 0.21, the sender 0.215 to 0.38 and the subject 0.385
	/// to 0.875, with gaps of 0.005 between columns.
	/// </summary>
	private float dateOffsetX = 0.045f;
	private float dateWidth = 0.165f;
	
	private float senderOffsetX = 0.215f;
	private float senderWidth = 0.165f;
	
	private float messageOffsetX = 0.385f;
	private float messageWidth = 0.49f;
	
	// State
	public GameObject gameInformationObject;
	/// <summary>
	/// Current view. The reading and reply views push the state they came from onto prevStates, and
	/// Back pops it, which gives a simple navigation stack.
	/// </summary>
	private InternalState internalState = InternalState.displayInbox;
	private List<InternalState> prevStates;
	/// <summary>
	/// Raised after a send or a delete. The flag is cleared when the matching popup in DoGUI
	/// returns true, and the popup is drawn on every pass while the flag is set.
	/// </summary>
	private bool messageSent;
	private bool messageDeleted;
	
	//
	// Methods
	//
	private void Start()
	{
		// The three fetches run as coroutines, so the MCP lists may still be null during the first
		// frames. DoGUI checks each list for null before it draws it.
		Init();
		
		StartCoroutine(MCP.GetAmbassadorMessages());
		StartCoroutine(MCP.GetAmbassadorSentMessages());
		StartCoroutine(MCP.GetAmbassadorDeletedMessages());
		
		// The icons are looked up by name in a Resources folder. The as cast gives null if an
		// asset is missing or is not a Texture.
		news_infoImage = Resources.Load("news_info") as Texture;
		news_alertImage = Resources.Load("news_alert") as Texture;
		news_criticalImage = Resources.Load("news_critical") as Texture;
		
		internalState = InternalState.displayInbox;
		// prevStates must exist before the first Back call, because Back reads its Count.
		prevStates = new List<InternalState>();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		UpdateScreen();
		HandleTouch();
		
		// Frame times add up here. At 30 frames per second the timer passes 60 after about 1800
		// frames. The lists are then fetched again and the timer goes back to zero, which drops
		// whatever it had gone past 60.
		refreshTimer += Time.deltaTime;
		if (refreshTimer > 60)
		{
			StartCoroutine(MCP.GetAmbassadorMessages());
			StartCoroutine(MCP.GetAmbassadorSentMessages());
			StartCoroutine(MCP.GetAmbassadorDeletedMessages());
		
			refreshTimer = 0.0f;
		}
	}
	
	public void SetMaximize(bool maxBool)
	{
		maximize = maxBool;
	}
	
	public void SetPositionVec(Vector3 hostVec)
	{
		positionVec = hostVec;
	}
	
	public override void DoGUI()
	{
		// store the screen dimensions for relative scaling
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			// Only the width is compared. The layout is therefore built on the first pass, while
			// the stored width is still zero, and again after any change of screen width.
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			
			// Worked example at 1280x720: x = 25.6, y = 36 + 54 + 25.6 = 115.6, width = 1228.8,
			// height = 720 - (72 + 54 + 25.6) - 25.6 = 542.8. The reading and reply views are
			// drawn inside this panel.
			topPanelRect = new Rect(Screen.width * 0.02f, (Screen.height * 0.05f) + (Screen.height * 0.075f) + (Screen.width * 0.02f), Screen.width * 0.96f, Screen.height - ((Screen.height * 0.1f) + (Screen.height * 0.075f) + (Screen.width * 0.02f)) - (Screen.width * 0.02f));
			leftPanelRect = new Rect(screenSize.width * 0.03f, screenSize.height * 0.225f, screenSize.width * 0.16f, screenSize.height * 0.75f);
			// Spans the full screen width, so rightPanelRect.width equals Screen.width and every
			// column fraction below is in effect a fraction of the screen width.
			rightPanelRect = new Rect(0.000f, Screen.height * 0.2f, screenSize.width, screenSize.height * 0.700f);
			
			// Outer group for the whole screen. It moves everything down by 5% of the screen
			// height, so each rect above is drawn that much lower than its own y value.
			offsetPanelRect = new Rect(Screen.width * 0.0f, Screen.height * 0.05f, Screen.width * 1.0f, Screen.height * 1.0f);
			// At 1280x720 these come to 61.2, 184.32 and 45.36 pixels.
			elementHeight 				= screenSize.height 				* 0.085f;
			localTeamButtonsWidth 		= leftPanelRect.width 				* 0.9f;
			localBottomPanelSpacer 		= rightPanelRect.height				* 0.09f;
		}
		
		// Closed by the GUI.EndGroup after the switch. Begin and End group calls must pair up
		// within one GUI pass.
		GUI.BeginGroup(offsetPanelRect);
		
		GUI.Box(topPanelRect, string.Empty, "BackPanel");

		// Left Side Panel Buttons
		if (internalState == InternalState.displayInbox || internalState == InternalState.displayDeleted || internalState == InternalState.displaySent)
		{
			// Only the three list views get the side menu, the column header and the backing
			// panel. The reading and reply views are drawn inside topPanelRect instead.
			DoSideMenu();

			// The header is its own group, while the rows sit in a scroll view inside
			// rightPanelRect. Both use the same column fractions, so each heading lines up with
			// its cells.
			GUI.BeginGroup(new Rect(screenSize.width * 0.21f, screenSize.height * 0.19f, screenSize.width * 0.77f, screenSize.height * 0.075f));

			GUI.Box(new Rect(rightPanelRect.width * 0.010f, 0, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.0325f), string.Empty, "Heading1LeftMagenta");
			GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, 0, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), MCP.Text(1201), "Heading1LeftMagenta");
			if (internalState == InternalState.displaySent)
			{
				// The sent view shows the recipient in this column, so its heading reads To. The
				// other views use the localized sender heading.
				GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, 0, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), "To", "Heading1LeftMagenta");
			}
			else 
			{
				GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, 0, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), MCP.Text(1202), "Heading1LeftMagenta");
			}
			// The subject heading is 0.70 * 0.49 = 0.343 of the width, narrower than the 0.49 used
			// for the subject cells in the rows.
			GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, 0, (rightPanelRect.width * 0.70f)  * messageWidth, rightPanelRect.width * 0.0325f), MCP.Text(1203), "Heading1LeftMagenta");
			
			GUI.EndGroup();
			
			GUI.Box(new Rect(screenSize.width * 0.2f, screenSize.height * 0.25f, screenSize.width * 0.77f, screenSize.height * 0.63f), string.Empty, "BackPanel");
		}
		
		// Right Side View
		switch(internalState)
		{
		// Inbox: lists MCP.zingAmbassadorMessages. Nothing is drawn inside the panel until
		// MCP.userInfo is set.
		case InternalState.displayInbox:

			GUI.BeginGroup(rightPanelRect);

			if (MCP.userInfo != null)
			{
				// so not keep updating due to AcceptFriendsFunction in MCP.GetFriendsList()
				if (MCP.friendsListNeedsUpdating && !hasTripped)
				{
					hasTripped = true;
					StartCoroutine(MCP.AcceptFriend());
				}

				// Ambassador Message List
				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1f);
				// The content height passed here is scrollAreaHeight from the previous pass,
				// because the real height is only known after the rows below are laid out. A new
				// row therefore becomes scrollable one pass later.
				scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.21f, rightPanelRect.height * 0.11f, rightPanelRect.width * 0.75f, rightPanelRect.height * 0.84f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.725f, scrollAreaHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				float xoffset = 0.01f;
				// The inbox puts its first row 1% of the screen height down, which is 7.2 pixels
				// at 720 high. The deleted and sent views start at 0.01 pixels.
				float verticalOffset = Screen.height * xoffset;

				if (MCP.zingAmbassadorMessages != null)
				{
					byte alternating = 0;
					int counter = 0;
					// counter follows each message's position in the list, including rows that are
					// skipped, and becomes selectedMessageIndex when a row is clicked.
					foreach (MCP.ZingMessage zm in MCP.zingAmbassadorMessages.messages)
					{
						// switch to determine notification type/color (0:info-Magenta, 1:alert-yellow, 2:critical-red , 4:mentormess,5:debug-mentormess)
						switch(int.Parse(zm.type))
						{
							// int.Parse throws a FormatException if type is not a whole number. A
							// type without a case, such as 3, gets no icon but its row is still
							// drawn. Type 4 reuses the alert icon.
							case 0://info
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage, 0, true, 10);
								break;
							case 1://alert
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 2://critical
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, 0, true, 10);
								break;
							case 4:
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 5:
							// A continue inside a switch applies to the enclosing foreach, so in
							// release builds a type-5 row is skipped entirely. Nothing is drawn
							// for it, but counter is still advanced so it keeps matching the list index.
							if (!Debug.isDebugBuild)
							{
								counter++;
								continue;
							}
								break;	
						}

						// Rows alternate between the Magenta and Cyan highlight styles. The two
						// branches differ only in the style name.
						if (alternating == 0)
						{
							// An empty button spans the row under its text boxes, which makes the
							// whole row clickable. A click pushes the list state, so Back returns
							// to this list.
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readInboxPM;
								selectedMessage = zm;
								selectedMessageIndex = counter;
							}

							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zm.date.ToShortDateString(), "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zm.from, "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zm.subject, "BoxLeftHighlightMagenta");

							// Rows are 0.05 of the panel width apart. At 1280 wide each row adds
							// 64 pixels, and each row is 41.6 pixels tall.
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 1;
						}
						else
						{
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readInboxPM;
								selectedMessage = zm;
								selectedMessageIndex = counter;
							}

							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zm.date.ToShortDateString(), "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zm.from, "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zm.subject, "BoxLeftHighlightCyan");
							
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 0;
						}
						counter++;
					}
				}
				
				GUI.EndScrollView();
				// The final offset is the height of all the drawn rows and sizes the scroll
				// content on the next pass. With no messages it stays at the starting offset.
				scrollAreaHeight = verticalOffset;
			}
			
			GUI.EndGroup();
			
			break;
		case InternalState.displayDeleted:

			// Deleted: the same table, built from MCP.zingAmbassadorDeletedMessages, with the
			// sender in the second column.
			GUI.BeginGroup(rightPanelRect);

			if (MCP.userInfo != null)
			{
				// Ambassador Message List
				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1f);
				scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.21f, rightPanelRect.height * 0.11f, rightPanelRect.width * 0.75f, rightPanelRect.height * 0.84f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.725f, scrollAreaHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				float xoffset = 0.01f;
				float verticalOffset = xoffset;

				if (MCP.zingAmbassadorDeletedMessages != null)
				{
					byte alternating = 0;
					int counter = 0;
					foreach (MCP.ZingMessage zdm in MCP.zingAmbassadorDeletedMessages.messages)
					{
						// switch to determine notification type/color (0:info-Magenta, 1:alert-yellow, 2:critical-red , 4:mentormess, 5:debug-mentormess)
						switch(int.Parse(zdm.type))
						{
							case 0://info
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage, 0, true, 10);
								break;
							case 1://alert
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 2://critical
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, 0, true, 10);
								break;
							case 4:
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 5:
							// In release builds, the continue moves the foreach past a type-5 row,
							// so that row is not drawn.
							if (!Debug.isDebugBuild)
								continue;
								break;	
						}
						
						if (alternating == 0)
						{
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								// A deleted message opens in the inbox reading view, so its
								// buttons act on selectedMessage. List.Remove on the inbox returns
								// false and changes nothing when the message is not in that list.
								internalState = InternalState.readInboxPM;
								selectedMessage = zdm;
								selectedMessageIndex = counter;
							}
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zdm.date.ToShortDateString(), "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zdm.from, "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zdm.subject, "BoxLeftHighlightMagenta");
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 1;
						}
						else
						{
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readInboxPM;
								selectedMessage = zdm;
								selectedMessageIndex = counter;
							}
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zdm.date.ToShortDateString(), "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zdm.from, "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zdm.subject, "BoxLeftHighlightCyan");
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 0;
						}
						counter++;
					}
				}
				
				GUI.EndScrollView();
				scrollAreaHeight = verticalOffset;
			}
			
			GUI.EndGroup();
			
			break;
		case InternalState.displaySent:

			// Sent: rows come from MCP.zingAmbassadorSentMessages. They show the recipient's
			// username instead of from, and they open readSentPM.
			GUI.BeginGroup(rightPanelRect);

			if (MCP.userInfo != null)
			{
				// Ambassador Message List
				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1f);
				scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.21f, rightPanelRect.height * 0.11f, rightPanelRect.width * 0.75f, rightPanelRect.height * 0.84f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.725f, scrollAreaHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				float xoffset = 0.01f;
				float verticalOffset = xoffset;
				
				if (MCP.zingAmbassadorSentMessages != null)
				{
					byte alternating = 0;
					int counter = 0;
					foreach (MCP.ZingMessage zsm in MCP.zingAmbassadorSentMessages.messages)
					{
						// switch to determine notification type/color (0:info-Magenta, 1:alert-yellow, 2:critical-red, 4Mentormess, 5:debugmentormess)
						switch(int.Parse(zsm.type))
						{
							case 0://info
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage, 0, true, 10);
								break;
							case 1://alert
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 2://critical
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, 0, true, 10);
								break;
							case 4:
								GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, verticalOffset, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, 0, true, 10);
								break;
							case 5:
							// A continue inside a switch applies to the enclosing foreach, so in
							// release builds a type-5 row is skipped entirely. Nothing is drawn
							// for it, but counter is still advanced so it keeps matching the list index.
							if (!Debug.isDebugBuild)
							{
								counter++;
								continue;
							}
								break;	

						}
						
						if (alternating == 0)
						{
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								// readSentPM reads the message again by this index on every pass.
								// That is why counter also advances for the rows skipped in
								// release builds.
								internalState = InternalState.readSentPM;
								selectedMessage = zsm;
								selectedMessageIndex = counter;
							}
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zsm.date.ToShortDateString(), "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zsm.username, "BoxLeftHighlightMagenta");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zsm.subject, "BoxLeftHighlightMagenta");
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 1;
						}
						else
						{
							if (DoButton(new Rect(rightPanelRect.width * 0.175f, verticalOffset, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty, "MainLabelLeft", true))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readSentPM;
								selectedMessage = zsm;
								selectedMessageIndex = counter;
							}
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, verticalOffset, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), zsm.date.ToShortDateString(), "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, verticalOffset, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), zsm.username, "BoxLeftHighlightCyan");
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, verticalOffset, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), zsm.subject, "BoxLeftHighlightCyan");
							verticalOffset += rightPanelRect.width * 0.050f;
							alternating = 0;
						}
						counter++;
					}
				}
				
				GUI.EndScrollView();
				scrollAreaHeight = verticalOffset;
			}
			
			GUI.EndGroup();
			
			break;
		case InternalState.sendPM:
			
			// Reply form. The message goes to selectedMessage.from, the sender of the message that
			// was open when Reply was pressed.
			GUI.BeginGroup(topPanelRect);
			// Junior users get a different label layout. In the later rows their labels sit at 1.3
			// and 2.5 element heights instead of 1 and 2.
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1205) + "  ", "MainLabelLeft");
				// The value label starts to the right of the caption: 10% of the panel width plus
				// the caption's measured width in the Label style. Its x position therefore
				// follows the length of the localized text.
				GUI.Label(new Rect(topPanelRect.width * 0.10f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1205) + "  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1205) + "  ")).x, elementHeight), selectedMessage.from, "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent (MCP.Text(1205))).x, elementHeight), MCP.Text(1205) + "  ", "MainLabelLeft");
				GUI.Label(new Rect(topPanelRect.width * 0.10f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1205) + "  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1204) + " ")).x, elementHeight), selectedMessage.from, "MainLabelLeft");
			}
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.3f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			// The subject field starts after the measured caption, plus 1.5% of the panel width.
			messageSubject = GUI.TextField(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1206))).x + (topPanelRect.width * 0.015f), elementHeight * 1f, topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent ("Subject:")).x - (topPanelRect.width * 0.015f), elementHeight), messageSubject, "MainInputUpperLeft");
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.5f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			// The body field fills 90% of the panel width and is 4.5 element heights tall,
			// starting 2.8 element heights down.
			messageBody = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.8f, topPanelRect.width * 0.9f, elementHeight * 4.5f), messageBody, "MainInputUpperLeft");
	
			if (Debug.isDebugBuild)
			{
				setAsChallenge = DoCheckBox(new Rect(topPanelRect.width * 0.2f, elementHeight * 2.3f, topPanelRect.width * 0.3f, elementHeight), setAsChallenge, MCP.Text(1208));
			}

			// Send starts the post coroutine, then updates local state straight away without
			// waiting for the post to finish.
			if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1209), "MainButton", true))
			{
				Debug.Log("SendTo: " + selectedMessage.from);

				if (Debug.isDebugBuild && setAsChallenge)
				{
					// The last argument is the message type: 4 for a challenge and 0 otherwise,
					// the same codes the list views read.
					StartCoroutine(MCP.PostAmbassadorPrivateMessage(selectedMessage.from, MCP.userInfo.username, messageSubject, messageBody, "4"));
				}
				else
				{
					StartCoroutine(MCP.PostAmbassadorPrivateMessage(selectedMessage.from, MCP.userInfo.username, messageSubject, messageBody, "0"));
				}

				// A local copy goes into the sent list so it shows in the Sent view before the
				// next fetch. from holds the current user and username holds the recipient, which
				// are the fields the Sent table and readSentPM display.
				MCP.ZingMessage zm = new MCP.ZingMessage();
				zm.from = MCP.userInfo.username;
				zm.username = selectedMessage.from;
				// id and date are taken from the message being answered, not created here.
				zm.id = selectedMessage.id;
				zm.date = selectedMessage.date;
				zm.subject = messageSubject;
				zm.message = messageBody;
				zm.type = "0";

				if (Debug.isDebugBuild && setAsChallenge)
				{
					zm.type = "4";
				}

				// Creates the sent list if no fetch has filled it yet, so the Add below has a list
				// to write to.
				if (MCP.zingAmbassadorSentMessages == null || MCP.zingAmbassadorSentMessages.messages == null)
				{
					MCP.zingAmbassadorSentMessages = new MCP.ZingMessages();
					MCP.zingAmbassadorSentMessages.messages = new List<MCP.ZingMessage>();
				}
				MCP.zingAmbassadorSentMessages.messages.Add(zm);

				MCP.userInfo.lastMessageSent = System.DateTime.Now;
				
				Achievements.AddProgress("Wanderlust", 1, 6);

				// Raises the popup flag, clears the form and pops back to the state that was saved
				// when Reply was pressed.
				messageSent = true;
				messageSubject = string.Empty;
				messageBody = string.Empty;
				Back();
			}
			// Cancel leaves messageSubject and messageBody as typed, so reopening the form shows
			// the earlier text.
			if (DoButton(new Rect(topPanelRect.width - (topPanelRect.width * 0.175f), elementHeight * 7.5f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1210), "MainButtonMagenta", true))
			{
				Back();
			}
			GUI.EndGroup();
			
			break;
		case InternalState.readInboxPM:
			
			// mark message as viewed (read)
			GUI.BeginGroup(topPanelRect);
			// viewed is a string flag. It is changed only on the local object, and only when it
			// holds exactly false.
			if (selectedMessage.viewed == "false")
			{
				selectedMessage.viewed = "true";
			}
			
			// mark ambassador message as tripped
			if (selectedMessage.hasTripped != "1")
			{
				// Runs on the first pass that shows the message. The flag is set locally first, so
				// the server call starts just once for this message.
				selectedMessage.hasTripped = "1";
				StartCoroutine(MCP.MarkAmbassadorMessageAsTripped(selectedMessage.id));
			}

			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "MainLabelLeft");
				GUI.Label(new Rect(topPanelRect.width * 0.075f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1205) + "  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1204) + " ")).x, elementHeight), selectedMessage.from, "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "MainLabelLeft");
				GUI.Label(new Rect(topPanelRect.width * 0.075f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent (MCP.Text(1205) + " ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1204) + " ")).x, elementHeight), selectedMessage.from, "MainLabelLeft");
			}
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.3f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent (MCP.Text(1206))).x, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1206))).x + (topPanelRect.width * 0.015f), elementHeight * 1f, topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent ("Subject:")).x - (topPanelRect.width * 0.015f), elementHeight), selectedMessage.subject, "MainInputUpperLeft");
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.5f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.8f, topPanelRect.width * 0.9f, elementHeight * 4.5f), selectedMessage.message, "MainInputUpperLeft");
			
			// The buttons depend on the string fields type and hasTripped, parsed as integers. A
			// value that is not a whole number throws FormatException. Type 3 with hasTripped 0 is
			// a friend request and type 4 with hasTripped 0 is a challenge. Other messages with
			// hasTripped 1 get Reply and Delete, and all the rest fall to the last branch.
			if (int.Parse(selectedMessage.type) == 3 && int.Parse(selectedMessage.hasTripped) == 0)
			{
				// Friend Request
				if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "MainButton", true))
				{
					// Clearing the guard lets the inbox view start MCP.AcceptFriend again the next
					// time MCP.friendsListNeedsUpdating is set.
					hasTripped = false;
					StartCoroutine(MCP.GetFriendInfo(selectedMessage.from));
					StartCoroutine(MCP.DeleteAmbassadorMessage(selectedMessage.id));
					// The entry is removed locally at once, without waiting for the delete
					// coroutine.
					MCP.zingAmbassadorMessages.messages.Remove(selectedMessage);
					Back();
				}
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "MainButtonMagenta", true))
				{
					// Decline only changes the local flag. No server call is made here.
					selectedMessage.hasTripped = "1";
				}
			}
			else if (int.Parse(selectedMessage.type) == 4 && int.Parse(selectedMessage.hasTripped) == 0)
			{
				// Challenge Request
				if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "MainButton", true))
				{
					// '!' is the terminator for the notification so we strip it off
					hasTripped = false;
					// Worked example: a 17-word message ending in ! gives 17 parts after the trim
					// and split. Part 9 is the sport, part 12 the team type (lowercased) and part
					// 13 the team id. Parts 15 and 16 form the user text.
					string notificationString = selectedMessage.message;
					notificationString = notificationString.TrimEnd('!');
					string[] messagePart = notificationString.Split(' ');
					          
					// get user text
					string userText = string.Empty;
					// Parts are joined with no separator, so the words good and luck become
					// goodluck. With 15 or fewer parts the text stays empty.
					for (int i = 15; i < messagePart.Length; i++)
					{
						userText += messagePart[i];
					}

					// get gameInformation
					if (messagePart.Length > 13)
					{
						// Index 13 needs at least 14 parts. A shorter message leaves this screen
						// as it is and does nothing.
						string teamType = messagePart[12].ToLower();
						string teamId = messagePart[13];
						string sport = messagePart[9];

						// Setting Game
						GameObject gi = Instantiate(gameInformationObject) as GameObject;
						// The parsed values are set on a new instance of gameInformationObject,
						// and then the MyGames_Screen scene is loaded.
						gi.GetComponent<GameInformation>().SetValues(userText, teamType, teamId, sport);

						// Load MyGames_Screen
						Application.LoadLevel("MyGames_Screen");
					}
				}
				
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "MainButtonMagenta", true))
				{
					selectedMessage.hasTripped = "1";
				}
			}
			else if (int.Parse(selectedMessage.hasTripped) == 1)
			{
				// Reply pushes this reading state, so Back from the form returns to the message.
				if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1214), "MainButton", true))
				{
					prevStates.Add(internalState);
					internalState = InternalState.sendPM;
				}
				
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1213), "MainButtonMagenta", true))
				{
					// The message is added to the local deleted list so the Deleted view can show
					// it without waiting for a fetch.
					if (MCP.zingAmbassadorDeletedMessages != null && MCP.zingAmbassadorDeletedMessages.messages != null)
					{
						MCP.zingAmbassadorDeletedMessages.messages.Add(selectedMessage);
					}
					else
					{
						MCP.zingAmbassadorDeletedMessages = new MCP.ZingMessages();
						MCP.zingAmbassadorDeletedMessages.messages = new List<MCP.ZingMessage>();
					}
					
					StartCoroutine(MCP.DeleteAmbassadorMessage(selectedMessage.id));
					// The entry is removed locally at once, without waiting for the delete
					// coroutine.
					MCP.zingAmbassadorMessages.messages.Remove(selectedMessage);
					messageDeleted = true;
					Back();
				}
			}
			else
			{
				// The same Reply and Delete buttons as above, but Delete here leaves the local
				// deleted list alone.
				if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1214), "MainButton", true))
				{
					prevStates.Add(internalState);
					internalState = InternalState.sendPM;
				}
				
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1213), "MainButtonMagenta", true))
				{
					StartCoroutine(MCP.DeleteAmbassadorMessage(selectedMessage.id));
					// The entry is removed locally at once, without waiting for the delete
					// coroutine.
					MCP.zingAmbassadorMessages.messages.Remove(selectedMessage);
					messageDeleted = true;
					Back();
				}
			}
			
			// Back pops to the list the message was opened from.
			if (DoButton(new Rect(topPanelRect.width - (topPanelRect.width * 0.175f), elementHeight * 7.5f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1210), "MainButtonMagenta", true))
			{
				Back();
			}
			
			GUI.EndGroup();
			
			break;
		case InternalState.readSentPM:
			
			// mark message as viewed (read)
			GUI.BeginGroup(topPanelRect);
			// The sent reading view marks the message viewed the same way, but makes no server
			// call for hasTripped.
			if (selectedMessage.viewed == "false")
			{
				selectedMessage.viewed = "true";
			}

			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1205) + " ", "MainLabelLeft");
				// Fields are read through selectedMessageIndex into
				// MCP.zingAmbassadorSentMessages, so that list must still hold the message at that
				// position. The recipient's username is shown here.
				GUI.Label(new Rect(topPanelRect.width * 0.075f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent (MCP.Text(1205) + "  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1204) + " ")).x, elementHeight), MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].username, "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1205) + " ", "MainLabelLeft");
				GUI.Label(new Rect(topPanelRect.width * 0.075f + GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent (MCP.Text(1205) + " ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1204) + " ")).x, elementHeight), MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].username, "MainLabelLeft");
			}
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.3f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "MainLabelLeft");
			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent (MCP.Text(1206))).x + (topPanelRect.width * 0.015f), elementHeight * 1f, topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent ("Subject:")).x - (topPanelRect.width * 0.015f), elementHeight), MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].subject, "MainInputUpperLeft");
			
			if (MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.5f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "MainLabelLeft");
			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.8f, topPanelRect.width * 0.9f, elementHeight * 4.5f), MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].message, "MainInputUpperLeft");

			// Same branch rules as the inbox view. The accept button below is drawn only when the
			// message is not from the current user, because && skips the DoButton call otherwise.
			if (int.Parse(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].type) == 3 && int.Parse(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].hasTripped) == 0)
			{
				// Friend Request
				if (MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].from != MCP.userInfo.username && DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "MainButton", true))
				{
					hasTripped = false;
					StartCoroutine(MCP.GetFriendInfo(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].from));
					StartCoroutine(MCP.DeleteAmbassadorMessage(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].id));
					// Removes the entry by its position in the local sent list.
					MCP.zingAmbassadorSentMessages.messages.RemoveAt(selectedMessageIndex);
					Back();
				}
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "MainButtonMagenta", true))
				{
					MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].hasTripped = "1";
				}
			}
			else if (int.Parse(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].type) == 4 && int.Parse(MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].hasTripped) == 0)
			{
				// Challenge Request
				if (DoButton(new Rect(elementHeight * 0.8f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "MainButton", true))
				{
					// '!' is the terminator for the notification so we strip it off
					hasTripped = false;
					// Same parsing as the inbox challenge: trim the trailing !, split on spaces,
					// then take parts 9, 12, 13 and 15 onward.
					string notificationString = MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].message;
					notificationString = notificationString.TrimEnd('!');
					string[] messagePart = notificationString.Split(' ');
					          
					// get user text
					string userText = string.Empty;
					for (int i = 15; i < messagePart.Length; i++)
					{
						userText += messagePart[i];
					}          

					// get gameInformation
					if (messagePart.Length > 13)
					{
						string teamType = messagePart[12].ToLower();
						string teamId = messagePart[13];
						string sport = messagePart[9];

						// Setting Game
						GameObject gi = Instantiate(gameInformationObject) as GameObject;
						gi.GetComponent<GameInformation>().SetValues(userText, teamType, teamId, sport);

						// Load MyGames_Screen
						Application.LoadLevel("MyGames_Screen");
					}
				}
				
				if (DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 7.5f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "MainButtonMagenta", true))
				{
					// Decline only sets the local flag.
					MCP.zingAmbassadorSentMessages.messages[selectedMessageIndex].hasTripped = "1";
				}
			}
			
			if (DoButton(new Rect(topPanelRect.width - (topPanelRect.width * 0.175f), elementHeight * 7.5f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1210), "MainButtonMagenta", true))
			{
				Back();
			}
			
			GUI.EndGroup();
			
			break;
		}
		// Closes the outer offset group opened before the switch. The popups below are drawn
		// outside it.
		GUI.EndGroup();

		// Popup messages
		if (messageSent && DoPopUpBox("Message Sent", "Your message has been sent", PopUpType.notification))
		{
			// DoPopUpBox is called on every pass while the flag is set, and the flag is cleared on
			// the pass where it returns true.
			messageSent = false;
		}
		
		if (messageDeleted && DoPopUpBox("Message Deleted", "The message has been deleted", PopUpType.notification))
		{
			messageDeleted = false;
		}
	}
	
	private void DoSideMenu()
	{
		// DoGUI has already opened offsetPanelRect when this runs, so this second group adds
		// another 5% of the screen height. At 720 high the left panel starts 36 + 36 + 162 = 234
		// pixels down.
		GUI.BeginGroup(offsetPanelRect);

		// Left hand control panel
		GUI.BeginGroup(leftPanelRect);
		
		// Messages the user has received
		if (internalState == InternalState.displayInbox)
		{
			// The button for the current view uses the magenta style and does nothing when
			// clicked, acting as the selected tab.
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 1.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1216), "MainButtonMagenta", true))
			{
				// do nothing
			}
		}
		else
		{
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 1.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1216), "MainButton", true))
			{
				// Tab changes replace internalState without pushing onto prevStates. They also
				// reset the shared scroll position, so the new list opens at the top.
				internalState = InternalState.displayInbox;
				scrollPosition = Vector2.zero;
			}
		}
		
		// Messages the user has sent
		if (internalState == InternalState.displaySent)
		{
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 3, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1217), "MainButtonMagenta", true))
			{
				// do nothing
			}
		}
		else
		{
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 3, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1217), "MainButton", true))
			{
				internalState = InternalState.displaySent;
				scrollPosition = Vector2.zero;
			}
		}
		
		// Messages the user has deleted
		if (internalState == InternalState.displayDeleted)
		{
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 4.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1218), "MainButtonMagenta", true))
			{
				// do nothing
			}
		}
		else
		{
			if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 4.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(1218), "MainButton", true))
			{
				internalState = InternalState.displayDeleted;
				scrollPosition = Vector2.zero;
			}
		}
		
		// Back
		if (DoButton(new Rect(leftPanelRect.width * 0.5f - localTeamButtonsWidth * 0.5f, localBottomPanelSpacer * 6f, localTeamButtonsWidth, localBottomPanelSpacer), "Back", "MainButton", true))
		{
			// subset handling on return to TeamMentor screen
			Camera.main.GetComponent<TeamSheet_Screen>().GotoDisplayContacts();
		}
		// Closes leftPanelRect, then the extra offset group.
		GUI.EndGroup();
		GUI.EndGroup();
	}

	// pop the stack
	public override void Back()
	{
		// Pops the most recently saved state. With an empty stack, it hands over to
		// MenuScreen.Back.
		if (prevStates.Count > 0)
		{
			int idx = prevStates.Count-1;
			internalState = prevStates[idx];
			prevStates.RemoveAt(idx);
		}
		else
		{
			base.Back();
		}
	}

	/// <summary>
	/// The views DoGUI can show. prevStates stores values of this type.
	/// </summary>
	private enum InternalState
	{
		displayInbox,
		contactContact,
		sendPM,
		readInboxPM,
		readSentPM,
		displayDeleted,
		displaySent
	}
}
