/*
 * Shows an in-game mailbox screen that lists received, sent and deleted messages held in MCP
 * collections, opens one to read, and lets the user reply, delete, or act on special message
 * types. Update redraws the screen and polls MCP.GetMessages every five seconds, while DoGUI draws
 * one view per frame, chosen by internalState. Opening a message from a list, or a reply from a
 * message, pushes the old state onto prevStates, and Back pops it, falling back to the base class
 * Back once the stack is empty. The read and reply views find the open message through
 * selectedMessageIndex, so that index must still match its position in MCP.zingMessages.messages.
 * Layout rectangles are computed from the screen size and reused by every view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClientMessages_Screen : MenuScreen
{
	/// <summary>
	/// Serializable so Unity can save a list of these string-only records in the public field below
	/// and show it in the Inspector.
	/// </summary>
	[System.Serializable]
	public class MyMessages
	{
		public string name;
		public string date;
		public string course;
		public string contact;
		public string email;
		public string phoneNumber;
	}

	public  List<MyMessages> friend;

	/// <summary>
	/// Screen size the panel rectangles below were last computed from; DoGUI compares it with
	/// Screen.width to decide when to rebuild them.
	/// </summary>
	private Rect screenSize;
	private Rect topPanelRect;
	private Rect leftPanelRect;
	private Rect rightPanelRect;
	/// <summary>
	/// Size and vertical step of the side-menu buttons, derived from the left and right panels in
	/// DoGUI.
	/// </summary>
	private float teamButtonsWidth;
	private float bottomPanelSpacer;
	private float elementHeight;
	
	/// <summary>
	/// Reply subject and body typed in the sendPM view; nothing clears them after sending, so the
	/// next reply starts with the previous text.
	/// </summary>
	private string messageSubject = string.Empty;
	private string messageBody = string.Empty;
	
	/// <summary>
	/// Position of the open message in MCP.zingMessages.messages; the read and reply views index
	/// that list with it, and deleting removes that slot.
	/// </summary>
	private int selectedMessageIndex;
	
	/// <summary>
	/// Message whose row was clicked; its from field is the recipient of a reply, and its username,
	/// id and date are copied into the sent-list record.
	/// </summary>
	MCP.ZingMessage selectedMessage;
	
	/// <summary>
	/// Latch so the received view starts MCP.AcceptFriend only once while
	/// MCP.friendsListNeedsUpdating stays set; pressing the accept button on a type 3 message
	/// clears it again.
	/// </summary>
	private bool hasTripped;
	/// <summary>
	/// Debug-only checkbox; when set, a reply is posted and recorded with type "4" instead of "0".
	/// </summary>
	private bool setAsChallenge;
	
	/// <summary>
	/// Height the list content reached on the previous frame, used to size this frame's scroll
	/// view. All three lists share it, so the first frame after switching lists uses the other
	/// list's height.
	/// </summary>
	private float scrollAreaHeight;
	
	/// <summary>
	/// Views drawn by DoGUI; prevStates holds the ones to return to.
	/// </summary>
	private enum InternalState
	{
		displayContacts,
		contactContact,
		sendPM,
		readPM,		
		displayDeleted,
		displaySent,
	}
	
	
	/// <summary>
	/// Seconds since the last message poll; see Update.
	/// </summary>
	private float refreshTimer;
	
	/// <summary>
	/// Prefab instantiated when a type 4 message is accepted; its GameInformation component
	/// receives the details parsed from the message body.
	/// </summary>
	public GameObject gameInformationObject;
	
	
	
	
	
	// Initialization
	void Start()
	{
		// Init runs before the icons load and the state is set.
		Init();
		
		// Row icons, chosen in each list by the message's type.
		news_infoImage = Resources.Load("news_info") as Texture;
		news_alertImage = Resources.Load("news_alert") as Texture;
		news_criticalImage = Resources.Load("news_critical") as Texture;

		
		// The screen always opens on the received list with an empty back stack.
		internalState = InternalState.displayContacts;
		prevStates = new List<InternalState>();
	}
	
	/// <summary>
	/// Column positions and widths for the received list, as fractions of rightPanelRect.width
	/// shared by the header and every row. Date spans 0.045 to 0.21, sender 0.215 to 0.38 and
	/// subject 0.385 to 0.875, leaving a 0.005 gap between columns.
	/// </summary>
	float dateOffsetX = 0.045f;
	float dateWidth = 0.165f;
	
	float senderOffsetX = 0.215f;
	float senderWidth = 0.165f;
	
	float messageOffsetX = 0.385f;
	float messageWidth = 0.49f;
	
	/// <summary>
	/// Current view, plus a stack of earlier views that is pushed on entering readPM or sendPM and
	/// popped by Back.
	/// </summary>
	InternalState internalState;
	List<InternalState> prevStates;
	
	// Update is called once per frame
	void Update()
	{
		UpdateScreen();
		// deltaTime accumulates until it passes 5 seconds; then a fetch coroutine starts and the
		// timer restarts at 0, dropping any overshoot. At 60 frames per second that is every 301st
		// frame. The coroutine runs on this component, so it stops if the object is destroyed.
		refreshTimer += Time.deltaTime;
		
		if(refreshTimer > 5f)
		{
			StartCoroutine(MCP.GetMessages());
			refreshTimer = 0f;
		}
	}
	
	// Displays the gui for this screen
	public override void DoGUI()
	{
		DoTitleBar(MCP.Text(1200));
		DoSideGizmo(true);
		
		// Recomputes the layout on the first draw, when width is still 0, or when the screen width
		// changes. At 1920x1080, topPanelRect is (48, 148.5, 1824, 907.2), leftPanelRect width
		// 307.2 gives teamButtonsWidth 276.48, rightPanelRect height 810 gives bottomPanelSpacer
		// 72.9, and elementHeight is 91.8. A change in height alone keeps the old values.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect(screenSize.width * 0.025f, screenSize.height * 0.1375f, screenSize.width * 0.95f, screenSize.height * 0.84f);
			leftPanelRect = new Rect(screenSize.width * 0.03f, screenSize.height * 0.225f, screenSize.width * 0.16f, screenSize.height * 0.75f);
			rightPanelRect = new Rect(0, screenSize.height * 0.175f, screenSize.width, screenSize.height * 0.75f);
			elementHeight = screenSize.height * 0.085f;	
			
			teamButtonsWidth = leftPanelRect.width * 0.9f;
			bottomPanelSpacer = rightPanelRect.height * 0.09f;
		}
		
		// Glass backdrop drawn under every view.
		GUI.Box(topPanelRect, string.Empty, "GlassBox");
		
		switch(internalState)
		{
		case InternalState.displayContacts:
			DoSideMenu();
			
			// Header strip: an empty box over the icon column, then the date, sender and subject
			// titles placed with the shared column fractions.
			GUI.Box(new Rect(screenSize.width * 0.2f, screenSize.height * 0.175f, screenSize.width * 0.77f, screenSize.height * 0.075f), string.Empty, "PopOutGizmo_Header");	
			
			GUI.BeginGroup(new Rect(screenSize.width * 0.2f, screenSize.height * 0.19f, screenSize.width * 0.77f, screenSize.height * 0.075f));		
			GUI.Box(new Rect(rightPanelRect.width * 0.01f, 0f, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.0325f), string.Empty, "PopOutGizmo_Header");									
			GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, 0f, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), MCP.Text(1201), "PopOutGizmo_Header");	
			GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, 0f, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), MCP.Text(1202), "PopOutGizmo_Header");			
			GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, 0f, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), MCP.Text(1203), "PopOutGizmo_Header");											
			GUI.EndGroup(); 
			
			GUI.Box(new Rect(screenSize.width * 0.2f, screenSize.height * 0.251f, screenSize.width* 0.77f, screenSize.height * 0.69f), string.Empty, "PopOutGizmo_Header");		
			
			GUI.BeginGroup(rightPanelRect);
			
			// Nothing inside the list panel is drawn until MCP.userInfo exists.
			if(MCP.userInfo != null)
			{
				// Without the hasTripped latch, the coroutine would restart on every frame while
				// the flag stays set.
				if(MCP.friendsListNeedsUpdating && !hasTripped)
				{
					hasTripped = true;
					StartCoroutine(MCP.AcceptFriend());
				}
				
				// The content rectangle takes last frame's scrollAreaHeight only once it reaches
				// 87.4% of the panel height; below that it is fixed at that minimum. At 1920x1080
				// the threshold is 707.94: eight rows end at 10.8 + 8 × 96 = 778.8, which becomes
				// the content height, while seven rows end at 682.8 and use 707.94.
				if(scrollAreaHeight >= rightPanelRect.height * 0.874f)
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.21f, rightPanelRect.height * 0.11f , rightPanelRect.width * 0.75f,  rightPanelRect.height * 0.89f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, scrollAreaHeight), false, true);
				}
				else
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.21f, rightPanelRect.height * 0.11f , rightPanelRect.width * 0.75f,  rightPanelRect.height * 0.89f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, rightPanelRect.height * 0.874f), false, true);
				}				
				
				// Rows start slightly below the top of the scroll area, and each row advances by
				// 5% of the panel width, leaving a gap under each row, which is 3.25% high.
				float scrollY = Screen.height * 0.01f;
				
				// Toggles between the White and Blue row styles; skipped rows do not toggle it.
				bool swapColors = false;
				if(MCP.zingMessages != null)
				{
					int index = 0;
					// index counts every message, skipped ones included, so it stays equal to the
					// message's position in MCP.zingMessages.messages, which the read view relies
					// on.
					foreach(MCP.ZingMessage thisMessage in MCP.zingMessages.messages)
					{
						// type is a string parsed on every frame, so a non-numeric value makes
						// int.Parse throw. 0, 1, 2 and 4 pick an icon (1 and 4 share the alert
						// icon), 5 draws no icon and is listed only in debug builds, and any other
						// number is listed without an icon.
						switch(int.Parse(thisMessage.type))
						{
						case 1:
							GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;
						
						case 2:
							GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, ScaleMode.StretchToFill, true, 10);
							break;
							
						case 0:
							GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage , ScaleMode.StretchToFill, true, 10);
							break;

						case 4:
							GUI.DrawTexture(new Rect(rightPanelRect.width * 0.01f, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;



						case 5:
							if(!Debug.isDebugBuild)
							{
								// Skipping still advances index so later rows keep their list
								// positions.
								index++;
								continue;
							}
							break;

						
						}
						
						if(!swapColors)
						{
							// The borderless button beneath the row's boxes makes the row
							// clickable; a click pushes the list view and opens the read view on
							// this message and its index.
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readPM;
								
								selectedMessage = thisMessage;
								selectedMessageIndex = index;
							}
							
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, scrollY, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxWhite");				
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, scrollY, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxWhite");	
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, scrollY, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxWhite");															
							
							scrollY += rightPanelRect.width * 0.05f;
							
							swapColors = true;
						}
						else
						{
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
								prevStates.Add(internalState);
								internalState = InternalState.readPM;
								
								selectedMessage = thisMessage;
								selectedMessageIndex = index;
							}
							
							GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, scrollY, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxBlue");				
							GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, scrollY, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxBlue");	
							GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, scrollY, rightPanelRect.width * messageWidth, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxBlue");								
							
							scrollY += rightPanelRect.width * 0.05f;
						
							swapColors = false;
						}
						
						index++;
					
					}
				
				}
					
				GUI.EndScrollView();
				
				// The total height is known only after every row is placed, so it is stored for
				// the next frame's scroll content.
				scrollAreaHeight = scrollY;
			}
			
			GUI.EndGroup();			
			
			break;
		// Reply view coordinates are relative to topPanelRect through BeginGroup.
		case InternalState.sendPM:
			GUI.BeginGroup(topPanelRect);
			
			// The junior layout moves the labels lower (3% of the panel height, then 1.3 and 2.5
			// element heights) while the text fields keep their positions.
			if(MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "InnerLabel");
				// The recipient name starts after the measured width of Text(1205) plus two spaces
				// in the Label style, and its width is the panel width minus the measured
				// Text(1204) label. It shows the from field of the message at
				// selectedMessageIndex.
				GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1205) + "  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1204) + " ")).x, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].from, "InnerLabel");
			
			}	
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, 0f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "InnerLabel");
				GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1205) + "  ")).x, 0f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1204) + " ")).x, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].from, "InnerLabel");
				
			}
			

			if(MCP.isJunior)
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.3f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "InnerLabel");	
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "InnerLabel");	
				
			}
			// The subject field starts at 7% plus the measured label width plus 1.3%, and its
			// width subtracts the same label width and 1.3% from 90%, so its right edge always
			// lands at 97% of the panel width.
			messageSubject = GUI.TextField(new Rect(topPanelRect.width * 0.07f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1206))).x + topPanelRect.width * 0.013f, elementHeight * 1f, topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1206))).x - topPanelRect.width * 0.013f, elementHeight), messageSubject);			


			if(MCP.isJunior)
			{

			GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.5f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "InnerLabel");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "InnerLabel");

			}
			// The body is a single TextField, 4.5 element heights tall.
			messageBody = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 3f, topPanelRect.width * 0.9f, elementHeight * 4.5f), messageBody);
			
			if(Debug.isDebugBuild)
			{
				setAsChallenge = DoCheckBox(new Rect(topPanelRect.width * 0.2f, elementHeight * 2.3f, topPanelRect.width * 0.3f, elementHeight), setAsChallenge, MCP.Text(1208));
			}
			
			// Either of two buttons sends: the labelled one or the small square one to its left.
			// Because || short-circuits, the square one is not drawn on the frame the labelled one
			// is clicked.
			if(DoButton(new Rect(topPanelRect.width * 0.05f + elementHeight * 0.8f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1209), "RedButtonLeft") || DoButton(new Rect(topPanelRect.width * 0.05f, elementHeight * 8f, elementHeight * 0.85f, elementHeight), string.Empty, "RedButtonLeft"))
			{
				Debug.Log("SendTo: " + selectedMessage.from);
				
				// Type "4" is used only when this is a debug build and the checkbox is set;
				// otherwise the type is "0".
				if(Debug.isDebugBuild && setAsChallenge)
				{
					StartCoroutine(MCP.PostPrivateMessage(selectedMessage.from, MCP.userInfo.username, messageSubject, messageBody, "4"));	
				}
				else
				{
					StartCoroutine(MCP.PostPrivateMessage(selectedMessage.from, MCP.userInfo.username, messageSubject, messageBody, "0"));
				}
				
				// A local record is added to MCP.zingSentMessages so the sent list shows the reply
				// without another fetch; it keeps the original message's id and date rather than
				// new ones.
				MCP.ZingMessage message = new MCP.ZingMessage();
				
				message.from = MCP.userInfo.username;
				message.username = selectedMessage.username;
				message.id = selectedMessage.id;
				message.date = selectedMessage.date;
				message.subject = messageSubject;
				message.message = messageBody;
				message.type = "0";
				
				if(Debug.isDebugBuild && setAsChallenge) message.type = "4";
				
				MCP.zingSentMessages.messages.Add(message);
				
				// Local clock time of this send.
				MCP.userInfo.lastMessageSent = DateTime.Now;
				
				Achievements.AddProgress("Wanderlust", 1, 6);
				
				// Back pops prevStates and returns to the read view the reply was opened from.
				Back();
			}

			if(DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1210), "BlueButton"))
			{
				Back();
			}
			
			
			GUI.EndGroup();
		
			break;
		case InternalState.readPM:
			// The read view uses the same junior offsets as the reply view but shows the stored
			// subject and body as labels.
			GUI.BeginGroup(topPanelRect);
			
			// Marks the message viewed on the first frame it is drawn; only the exact string
			// "false" is changed.
			if(selectedMessage.viewed == "false")
			{
				selectedMessage.viewed = "true";
			}
			
			if(MCP.isJunior)
			{			
				GUI.Label(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.03f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "InnerLabel");
				GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1205) +"  ")).x, topPanelRect.height * 0.03f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1204) + " ")).x, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].from, "InnerLabel");				
			}	
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, 0f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1204), "InnerLabel");
				GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1205) +  " ")).x, 0f, topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1204) + " ")).x, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].from, "InnerLabel");

			}
			
			
			
			if(MCP.isJunior)
			{			
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.3f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "InnerLabel");
			}
			else
			{				
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 1f, topPanelRect.width * 0.45f, elementHeight), MCP.Text(1206), "InnerLabel");

			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1206))).x + topPanelRect.width * 0.015f, elementHeight * 1f, topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent("Subject:")).x - topPanelRect.width * 0.015f, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].subject, "PopOutGizmo_Header");			


			if(MCP.isJunior)
			{
			GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2.5f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "InnerLabel");
			}
			else
			{
				GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 2f, topPanelRect.width * 0.9f, elementHeight), MCP.Text(1207), "InnerLabel");

			}
			GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 3f, topPanelRect.width * 0.9f, elementHeight * 4.5f), MCP.zingMessages.messages[selectedMessageIndex].message, "PopOutGizmo_Header");
			
			// The action buttons depend on the message's type and hasTripped strings, tested in
			// order: an unanswered type 3, an unanswered type 4, anything with hasTripped 1, and
			// otherwise an ordinary message with reply and delete. Both strings are parsed every
			// frame, so a non-numeric value in either throws.
			if(int.Parse(MCP.zingMessages.messages[selectedMessageIndex].type) == 3 && int.Parse(MCP.zingMessages.messages[selectedMessageIndex].hasTripped) == 0)
			{
				if(DoButton(new Rect(elementHeight * 0.8f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "RedButton"))
				{
					// Clearing the latch lets the received view start MCP.AcceptFriend again the
					// next time MCP.friendsListNeedsUpdating is set. The friend lookup and server
					// delete are only started; the message leaves the local list at once, without
					// waiting for them.
					hasTripped = false;
					StartCoroutine(MCP.GetFriendInfo(MCP.zingMessages.messages[selectedMessageIndex].from));
					StartCoroutine(MCP.DeleteMessage(MCP.zingMessages.messages[selectedMessageIndex].id));
					MCP.zingMessages.messages.RemoveAt(selectedMessageIndex);
					Back();
				}			
				 // This button only sets hasTripped to "1", so from the next frame the message
				 // falls into the delete-only branch.
				 if(DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "BlueButton"))
				{
					MCP.zingMessages.messages[selectedMessageIndex].hasTripped = "1";
				}
			}
			else if(int.Parse(MCP.zingMessages.messages[selectedMessageIndex].type) == 4 && int.Parse(MCP.zingMessages.messages[selectedMessageIndex].hasTripped) == 0)
			{
				if(DoButton(new Rect(elementHeight * 0.8f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1211), "RedButton"))
				{
					hasTripped = false;
					
					// This local messageBody hides the reply-body field, so the parsing here never
					// touches the text typed in the reply view.
					string messageBody = MCP.zingMessages.messages[selectedMessageIndex].message;
					// Trailing '!' characters are trimmed, then the body is split on every single
					// space, so doubled spaces yield empty words that still count toward the
					// positions used below.
					messageBody = messageBody.TrimEnd(new char[]{'!'}); 
					
					string[] messageSplit = messageBody.Split(new char[]{' '}); 
					
					string filename = string.Empty;
					// Word 9 becomes the date, word 12 lowercased the player, word 13 the
					// opponent, and words 15 onward are joined with no separator into the
					// filename. A 16-word body gives a filename of just word 15, and a body of
					// fewer than 14 words makes the indexing throw.
					for(int i = 15; i < messageSplit.Length; i++)
					{
						filename += messageSplit[i];
					}
					
					string player = messageSplit[12].ToLower();
					string opponent = messageSplit[13];
					string date = messageSplit[9];
					
					// The prefab must carry a GameInformation component for SetValues to be
					// called; the "MyGames_Screen" scene is loaded right after.
					GameObject temp = (GameObject)Instantiate(gameInformationObject);
					temp.GetComponent<GameInformation>().SetValues(filename, player, opponent, date);				
					
					Application.LoadLevel("MyGames_Screen");

				}
				if(DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1212), "BlueButton"))
				{
					MCP.zingMessages.messages[selectedMessageIndex].hasTripped = "1";
				}
			}
			else if(int.Parse(MCP.zingMessages.messages[selectedMessageIndex].hasTripped) == 1)
			{
				if(DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1213), "BlueButton"))
				{
					// The message is copied to the deleted list only if that container and its
					// list exist, and before RemoveAt, so the index still points at it. The server
					// delete is then started, the local entry removed, and Back returns to the
					// list.
					if(MCP.zingDeletedMessages != null && MCP.zingDeletedMessages.messages != null)
					{
						MCP.zingDeletedMessages.messages.Add(MCP.zingMessages.messages[selectedMessageIndex]);
					}
					
					StartCoroutine(MCP.DeleteMessage(MCP.zingMessages.messages[selectedMessageIndex].id));
					MCP.zingMessages.messages.RemoveAt(selectedMessageIndex);
					Back();
				}
			}
			else
			{
				if(DoButton(new Rect(elementHeight * 0.8f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1214), "RedButton"))
				{
					// Pushing readPM means Back from the reply view returns to this message.
					prevStates.Add(internalState);
					internalState = InternalState.sendPM;
				}
				
				if(DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 8f, topPanelRect.width * 0.3f, elementHeight), MCP.Text(1213), "BlueButton"))
				{
					if(MCP.zingDeletedMessages != null && MCP.zingDeletedMessages.messages != null)
					{
						MCP.zingDeletedMessages.messages.Add(MCP.zingMessages.messages[selectedMessageIndex]);
					}
					
					StartCoroutine(MCP.DeleteMessage(MCP.zingMessages.messages[selectedMessageIndex].id));
					MCP.zingMessages.messages.RemoveAt(selectedMessageIndex);
					Back();
				}
			}
			// The back button appears in every branch of the read view.
			if(DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8f, topPanelRect.width * 0.135f, elementHeight), MCP.Text(1210), "BlueButton"))
			{
				Back();
			}
			
			GUI.EndGroup();
		
			break;
		case InternalState.displayDeleted:
			// The deleted and sent views share the side menu but use a narrower panel and their
			// own column fractions.
			DoSideMenu();
			
			GUI.Box(new Rect(screenSize.width * 0.285f, screenSize.height * 0.175f, screenSize.width * 0.595f, screenSize.height * 0.075f), string.Empty, "PopOutGizmo_Header");	
			
			GUI.BeginGroup(new Rect(screenSize.width * 0.285f, screenSize.height * 0.19f, screenSize.width * 0.595f, screenSize.height * 0.075f));		
			GUI.Box(new Rect(rightPanelRect.width * 0.01f, 0f, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.0325f), string.Empty, "PopOutGizmo_Header");				
			GUI.Box(new Rect(rightPanelRect.width * 0.045f, 0f, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), MCP.Text(1201), "PopOutGizmo_Header");	
			GUI.Box(new Rect(rightPanelRect.width * 0.185f, 0f, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), MCP.Text(1202), "PopOutGizmo_Header");			
			GUI.Box(new Rect(rightPanelRect.width * 0.375f, 0f, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), MCP.Text(1206), "PopOutGizmo_Header");											
			GUI.EndGroup(); 
			
			GUI.Box(new Rect(screenSize.width * 0.285f, screenSize.height * 0.251f, screenSize.width* 0.57f, screenSize.height * 0.655f), string.Empty, "PopOutGizmo_Header");		
			
			GUI.BeginGroup(rightPanelRect);
			
			if(MCP.userInfo != null)
			{				
				// The threshold here is 87.5% of the panel height. Rows start at 0 and advance by
				// exactly the row height (3.25% of the panel width), so rows touch.
				if(scrollAreaHeight >= rightPanelRect.height * 0.875f)
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.01f, rightPanelRect.height * 0.1f, rightPanelRect.width * 0.905f,  rightPanelRect.height * 0.875f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, scrollAreaHeight), false, true);
				}
				else
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.01f, rightPanelRect.height * 0.1f, rightPanelRect.width * 0.905f,  rightPanelRect.height * 0.875f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, rightPanelRect.height * 0.875f), false, true);
				}				
				
				// These lists also store their row height in scrollAreaHeight after drawing, so
				// the next frame sizes the scroll content to them.
				float scrollY = 0f;
				
				bool swapColors = false;
				if(MCP.zingDeletedMessages != null)
				{
					int index = 0;
					foreach(MCP.ZingMessage thisMessage in MCP.zingDeletedMessages.messages)
					{
						// Same icon choice as the received list, but icons sit at x 0 within this
						// scroll view.
						switch(int.Parse(thisMessage.type))
						{
						case 0:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage, ScaleMode.StretchToFill, true, 10);
							break;
							
						case 1:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;
						
						case 2:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, ScaleMode.StretchToFill, true, 10);
							break;
						
						case 4:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;
		
						case 5:
							// In release builds, type 5 rows are skipped without taking space or
							// toggling the row colour.
							if(!Debug.isDebugBuild) continue;
							break;

						
						}	
						
						if(!swapColors)
						{
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
							}
							
							GUI.Box(new Rect(rightPanelRect.width * 0.035f, scrollY, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxWhite");				
							GUI.Box(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxWhite");	
							GUI.Box(new Rect(rightPanelRect.width * 0.365f, scrollY, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxWhite");															
							
							scrollY += rightPanelRect.width * 0.0325f;
							
							swapColors = true;
						}
						else
						{						
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
							}							
							
							GUI.Box(new Rect(rightPanelRect.width * 0.035f, scrollY, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxBlue");				
							GUI.Box(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxBlue");	
							GUI.Box(new Rect(rightPanelRect.width * 0.365f, scrollY, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxBlue");								
							
							scrollY += rightPanelRect.width * 0.0325f;
						
							swapColors = false;
						}
						
						index++;
					
					}
				
				}
					
				GUI.EndScrollView();
				
				scrollAreaHeight = scrollY;
			}
			
			GUI.EndGroup();			
			break;
			
		case InternalState.displaySent:
			DoSideMenu();
			
			GUI.Box(new Rect(screenSize.width * 0.285f, screenSize.height * 0.175f, screenSize.width * 0.595f, screenSize.height * 0.075f), string.Empty, "PopOutGizmo_Header");	
			
			GUI.BeginGroup(new Rect(screenSize.width * 0.285f, screenSize.height * 0.19f, screenSize.width * 0.595f, screenSize.height * 0.075f));		
			GUI.Box(new Rect(rightPanelRect.width * 0.01f, 0f, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.0325f), string.Empty, "PopOutGizmo_Header");				
			GUI.Box(new Rect(rightPanelRect.width * 0.045f, 0f, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), MCP.Text(1201), "PopOutGizmo_Header");	
			GUI.Box(new Rect(rightPanelRect.width * 0.185f, 0f, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), MCP.Text(1202), "PopOutGizmo_Header");			
			GUI.Box(new Rect(rightPanelRect.width * 0.375f, 0f, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), MCP.Text(1206), "PopOutGizmo_Header");											
			GUI.EndGroup(); 
			
			GUI.Box(new Rect(screenSize.width * 0.285f, screenSize.height * 0.251f, screenSize.width* 0.57f, screenSize.height * 0.655f), string.Empty, "PopOutGizmo_Header");		
			
			GUI.BeginGroup(rightPanelRect);
			
			if(MCP.userInfo != null)
			{				
				if(scrollAreaHeight >= rightPanelRect.height * 0.875f)
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.01f, rightPanelRect.height * 0.1f, rightPanelRect.width * 0.905f,  rightPanelRect.height * 0.875f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, scrollAreaHeight), false, true);
				}
				else
				{
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.01f, rightPanelRect.height * 0.1f, rightPanelRect.width * 0.905f,  rightPanelRect.height * 0.875f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.8f, rightPanelRect.height * 0.875f), false, true);
				}				
				
				float scrollY = 0f;
				
				bool swapColors = false;
				// The sent list reads MCP.zingSentMessages, which includes the records this screen
				// adds after each reply.
				if(MCP.zingSentMessages != null)
				{
					int index = 0;
					foreach(MCP.ZingMessage thisMessage in MCP.zingSentMessages.messages)
					{
						switch(int.Parse(thisMessage.type))
						{
						case 0:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_infoImage, ScaleMode.StretchToFill, true, 10);
							break;
							
						case 1:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;
						
						case 2:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_criticalImage, ScaleMode.StretchToFill, true, 10);
							break;
						
						case 4:
							GUI.DrawTexture(new Rect(0, scrollY, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.03f), news_alertImage, ScaleMode.StretchToFill, true, 10);
							break;
		
						case 5:
							if(!Debug.isDebugBuild) continue;
							break;

						
						}	
						
						if(!swapColors)
						{
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
							}
							
							GUI.Box(new Rect(rightPanelRect.width * 0.035f, scrollY, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxWhite");				
							GUI.Box(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxWhite");	
							GUI.Box(new Rect(rightPanelRect.width * 0.365f, scrollY, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxWhite");															
							
							scrollY += rightPanelRect.width * 0.0325f;
							
							swapColors = true;
						}
						else
						{						
							if(DoButton(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.685f, rightPanelRect.width * 0.0325f), string.Empty))
							{
							}							
							
							GUI.Box(new Rect(rightPanelRect.width * 0.035f, scrollY, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), thisMessage.date.ToShortDateString(), "MessageBoxBlue");				
							GUI.Box(new Rect(rightPanelRect.width * 0.175f, scrollY, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), thisMessage.from, "MessageBoxBlue");	
							GUI.Box(new Rect(rightPanelRect.width * 0.365f, scrollY, rightPanelRect.width * 0.5f, rightPanelRect.width * 0.0325f), thisMessage.subject, "MessageBoxBlue");								
							
							scrollY += rightPanelRect.width * 0.0325f;
						
							swapColors = false;
						}
						
						index++;
					
					}
				
				}
					
				GUI.EndScrollView();
				
				scrollAreaHeight = scrollY;
			}
			
			GUI.EndGroup();			
			break;
			
		}
	}
	
	// Displays the menu options to bojects on the left panel
	void DoSideMenu()
	{
		// Four stacked buttons at y = 0, 1.5, 3 and 4.5 × bottomPanelSpacer (0, 109.35, 218.7 and
		// 328.05 at 1080 high), each centred in the left panel. The button for the current view is
		// drawn blue and does nothing when pressed; the others are red.
		GUI.BeginGroup(leftPanelRect);
		if(internalState == InternalState.contactContact)
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, 0, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1215), "BlueButton"))
			{
			}
		}
		else
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, 0, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1215), "RedButton"))
			{
				// Opens the menu named "MyFriends_Screen" through LoadMenu.
				LoadMenu("MyFriends_Screen");	
			}
		}
		
		if(internalState == InternalState.displayContacts)
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 1.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1216), "BlueButton"))
			{
			}
		}
		else
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 1.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1216), "RedButton"))
			{
				// The side menu sets internalState directly and leaves prevStates untouched.
				internalState = InternalState.displayContacts;	
			}
		}
		
		if(internalState == InternalState.displaySent)
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1217), "BlueButton"))
			{
			}
		}
		else
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1217), "RedButton"))
			{
				internalState = InternalState.displaySent;	
			}
		}
		
		if(internalState == InternalState.displayDeleted)
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1218), "BlueButton"))
			{
			}
		}
		else
		{
			if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1218), "RedButton"))
			{
				internalState = InternalState.displayDeleted;	
			}
		}
		
		GUI.EndGroup();
	}
	
	public override void Back ()
	{
		// Pops the most recent state. For example, list, then read, then reply leaves
		// [displayContacts, readPM]: one Back returns to readPM and a second to displayContacts.
		// With an empty stack, the base class Back runs.
		if(prevStates.Count > 0)
		{
			int temp = prevStates.Count - 1;
			internalState = prevStates[temp];
			prevStates.RemoveAt(temp);
		}
		else
		{
			base.Back();
		}
	}
}
