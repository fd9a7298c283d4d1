/*
 * Shows a help screen built with Unity's immediate-mode GUI. Start parses the general FAQ JSON
 * with LitJson into allFAQEntries, sets up the avatar camera and additively loads the Glossary and
 * Contact scenes. Update drives touch scrolling for the two panes, resets the selected entry when
 * the tab changes, and each frame either blanks the Glossary and Contact objects or passes them
 * this screen's maximize flag and position. DoGUI recomputes the layout when the resolution
 * changes, draws content for the current state, then calls RunButtons, whose tabs swap the JSON
 * source or hand drawing to the loaded scenes. OnDestroy removes those scenes' objects and
 * restores the camera pose.
 */
using UnityEngine;
using LitJson;

public class FAQ_Screen : MenuScreen
{
	/// <summary>
	/// Caches the last screen size; a width of 0 means the layout has not been computed yet, so the
	/// first DoGUI call always builds it.
	/// </summary>
	private Rect screenSize;
	
	/// <summary>
	/// leftPanelRect is the group that holds the tab row, and rightPanelRect is the content group;
	/// both have the same size, but the content group starts lower (20% of screen height versus
	/// 10%).
	/// </summary>
	private Rect leftPanelRect;
	private Rect rightPanelRect;

	private Texture logoutButtonImage;
	private Texture arrowIcon;
	private float logoutButtonScale;
	
	/// <summary>
	/// One fifth of the tab row width, so five tabs fill it side by side; RunButtons places them at
	/// multiples 0 to 4 (General, Glossary, About, Tutorial, Contact).
	/// </summary>
	private float teamButtonsWidth;
	private float bottomPanelSpacer;
	
	private GameObject localCamObj;
	
	public TextAsset guideInfo;
	/// <summary>
	/// Each asset must hold JSON shaped like FAQ_Entries; Start and the General and About tabs
	/// parse these two into allFAQEntries.
	/// </summary>
	public TextAsset generalFAQInfo;
	public TextAsset aboutInfo;
	
	private GUIStyle textStyle_Head;
	private GUIStyle textStyle_HeadInvert;
	private GUIStyle textStyle;
	
	/// <summary>
	/// Title-pane scroll state: the offset, a velocity that HandleTouchRects updates by reference,
	/// and the content height measured during the previous DoGUI pass.
	/// </summary>
	private Vector2 scrollPositionTitle = Vector2.zero;
	private Vector2 scrollTitleVel = Vector2.zero;
	private float scrollHeightTitle = 0f;
	
	private Vector2 scrollPositionText = Vector2.zero;
	private Vector2 scrollTextVel = Vector2.zero;
	private float scrollHeightText = 0f;
	
	/// <summary>
	/// Update compares prevInternalState with internalState to detect a tab change and reset
	/// selectedTitle.
	/// </summary>
	private InternalState internalState;
	private InternalState prevInternalState;
	
	private string seconds;
	private string minutes;
	private string interval_seconds;
	private string interval_minutes;
	
	/// <summary>
	/// General, About and AppUsage share the title-list and text layout, while Glossary and Contact
	/// hand drawing to the additively loaded scenes.
	/// </summary>
	private enum InternalState
	{
		General,
		Mentor,
		AppUsage,
		Tutorial,
		About,
		Contact,
		Glossary
	}
	
	/// <summary>
	/// Entries are matched by title string, so if two entries share a title, both are highlighted
	/// and both texts are stacked in the text pane.
	/// </summary>
	private string selectedTitle;
	
	/// <summary>
	/// Per-pane values passed by reference to HandleTouchRects alongside the matching velocity and
	/// position.
	/// </summary>
	private float scrollTitleTime;
	private float scrollTextTime;
	
	/// <summary>
	/// One FAQ item as stored in the JSON; LitJson fills it by field name, and the Mentor view
	/// filters on faq_type.
	/// </summary>
	[System.Serializable] public class FAQ_Entry
	{
		public string title;
		public string text;
		
		public FAQ_Type faq_type;
		
		public enum FAQ_Type
		{
			client,
			mentor,
			app
		}
	}
	
	/// <summary>
	/// Root JSON object; the array must be under the key faq_entries.
	/// </summary>
	public class FAQ_Entries
	{
		public FAQ_Entry[] faq_entries;
	}
	
	/// <summary>
	/// Replaced entirely whenever the General or About tab is chosen.
	/// </summary>
	public FAQ_Entries allFAQEntries = new FAQ_Entries();
	
	void Start () 
	{
		// Base-class setup runs before anything here reads inherited state.
		Init();
		
		allFAQEntries = JsonMapper.ToObject<FAQ_Entries>(generalFAQInfo.text);
		
		// Needs at least one entry; an empty or missing array throws here.
		selectedTitle = allFAQEntries.faq_entries[0].title;
		
		internalState = InternalState.General;
		prevInternalState = InternalState.General;
		
		// Reuses an existing tagged avatar camera, or else instantiates the prefab from Resources
		// under a fixed name.
		localCamObj = GameObject.FindWithTag("AvatarCamera");
		if (localCamObj == null) 
		{
			localCamObj = Instantiate(Resources.Load("NewAvatarCamera") as GameObject) as GameObject;
			localCamObj.name = "NewAvatarCamera";
		}
		
		if (MCP.isJunior) 
		{
			arrowIcon = Resources.Load("JrAssets/GUI/icon_insight") as Texture;
			
		} else {
			
			arrowIcon = Resources.Load("activityicon_bullet") as Texture;
		}
		
		// Looks the tag up again, so the position reset applies to whichever object carries the
		// tag at this point.
		GameObject camObj = GameObject.FindWithTag("AvatarCamera");
		if (camObj != null) {

			camObj.transform.localPosition = Vector3.zero;
		}

		HideAllAvatars();

		ShowAndMoveAvatar(maleAvatar, new Vector3(-0.92f, -1.65f, 1.75f));

		// Additive loads keep this screen alive alongside the Glossary and Contact scenes; their
		// objects may not exist yet on early frames, so Update checks for null before using them.
		Application.LoadLevelAdditive("Glossary_Screen");
		Application.LoadLevelAdditive("ContactZing_Screen");
	}
	
	public void Update()
	{	
		UpdateScreen();
		
		// The two rects below match the title and text scroll views that DoGUI draws in
		// rightPanelRect coordinates, so drags move the same panes.
		HandleTouch();
		
		//Handle touch
		HandleTouchRects(new Rect(rightPanelRect.width*0f, rightPanelRect.height*0.02f, rightPanelRect.width*0.375f, rightPanelRect.height*0.95f), ref scrollTitleTime, ref scrollTitleVel, ref scrollPositionTitle);
		HandleTouchRects(new Rect(rightPanelRect.width*0.38f, rightPanelRect.height*0.02f, rightPanelRect.width*0.62f, rightPanelRect.height*0.95f), ref scrollTextTime, ref scrollTextVel, ref scrollPositionText);
		
		if (Application.isEditor && Input.GetKeyDown(KeyCode.I) && Input.GetKey(KeyCode.LeftControl))
		{
			Application.LoadLevel((MCP.isJunior) ? "Insight_Launcher_Jr" : "Insight_Launcher");
		}

		// Every frame, the glossary is set to blank unless its tab is active; when it is active,
		// it follows this screen's maximize state and position so it moves with the menu.
		if (internalState != InternalState.Glossary)
		{
			if (GameObject.Find("Glossary") != null)
			{
				GameObject.Find("Glossary").GetComponent<Glossary_Screen>().internalState = Glossary_Screen.InternalState.blank;
			}
		}
		else
		{
			
			if (GameObject.Find("Glossary") != null)
			{
				Glossary_Screen glossaryScreen = GameObject.Find("Glossary").GetComponent<Glossary_Screen>();
				glossaryScreen.SetMaximize(MenuScreen.maximize);
				glossaryScreen.SetPositionVec(positionVec);
			}
			
		}

		if (internalState != InternalState.Contact)
		{
			if (GameObject.Find("Contact") != null)
			{
				GameObject.Find("Contact").GetComponent<ContactZing_Screen>().internalState = ContactZing_Screen.InternalState.blank;
			}
		}
		else
		{
			
			if (GameObject.Find("Contact") != null)
			{
				ContactZing_Screen contactScreen = GameObject.Find("Contact").GetComponent<ContactZing_Screen>();
				contactScreen.SetMaximize(MenuScreen.maximize);
				contactScreen.SetPositionVec(positionVec);
			}
			
		}
		
		// Tab buttons swap allFAQEntries during DoGUI, and this picks the first entry of the new
		// data on the following Update; it throws if the new array is empty.
		if (internalState != prevInternalState)
		{
			selectedTitle = allFAQEntries.faq_entries[0].title;
			prevInternalState = internalState;
		}
	}

	public override void DoGUI ()
	{
		GUI.skin = skin;
		
		// Rebuilds the layout on first use or on a resolution change. For example, at 1920×1080
		// leftPanelRect is (38.4, 108, 1843.2, 825.6), teamButtonsWidth is 368.64 and
		// bottomPanelSpacer is 81.
		if (screenSize.width == 0f || Screen.width != screenSize.width || Screen.height != screenSize.height)
		{
			screenSize = new Rect(0f, 0f, Screen.width, Screen.height);
			
			leftPanelRect = new Rect(screenSize.width*0.02f, screenSize.height*0.1f, screenSize.width*0.96f, screenSize.height*0.8f - screenSize.width*0.02f);
			rightPanelRect = new Rect(screenSize.width*0.02f, screenSize.height*0.2f, screenSize.width*0.96f, screenSize.height*0.8f - screenSize.width*0.02f);
			
			teamButtonsWidth = leftPanelRect.width * 0.2f;		
			bottomPanelSpacer = screenSize.height * 0.075f;
			
			Debug.Log("Hit resize");
			
			textStyle_Head = GUI.skin.GetStyle("BoxCenterWhite");
			textStyle_HeadInvert = GUI.skin.GetStyle("BoxCenterCyan");
			textStyle = GUI.skin.GetStyle((MCP.isJunior) ? "MainLabelLeftWhite" : "MainLabelLeft");
			
			// This changes the shared skin's label alignment, not a copy, so every later label
			// drawn with this skin is affected.
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}

		DoSideGizmo(true);
			
		// The Glossary and Contact scenes draw their own backgrounds, so the panel box is skipped
		// for them.
		if (internalState != InternalState.Glossary && internalState != InternalState.Contact)
		{
			GUI.Box(rightPanelRect, string.Empty, (MCP.isJunior) ? "BackPanelTransparent" : "BackPanel");
		}
		
		// Everything up to EndGroup is positioned relative to rightPanelRect's top-left corner.
		GUI.BeginGroup(rightPanelRect);
		
		switch(internalState)
		{
			case InternalState.General:
			case InternalState.About:
			case InternalState.AppUsage:
				
				// The styles come from the shared skin, so their wrap and alignment are saved here
				// and restored at the end of this case.
				bool hw_head_invert = textStyle_HeadInvert.wordWrap;
				bool hw_head = textStyle_Head.wordWrap;
				
				TextAnchor ho_head_invert = textStyle_HeadInvert.alignment;
				TextAnchor ho_head = textStyle_Head.alignment;
				TextAnchor ho_txt = textStyle.alignment;
				
				textStyle_HeadInvert.wordWrap = true;
				textStyle_Head.wordWrap = true;
				
				textStyle_HeadInvert.alignment = TextAnchor.UpperLeft;
				textStyle_Head.alignment = TextAnchor.UpperLeft;
				textStyle.alignment = TextAnchor.MiddleLeft;
				
				float height = 0f;
				float height2 = 0f;

				// The tint only colours the scrollbar; the colour is set back to white right after
				// BeginScrollView so the content is not tinted.
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);

				if (MCP.isJunior) 
				{
					GUI.color = Color.white;						
				}

				// The content height comes from the previous pass, because the list height is only
				// known after the entries are drawn below.
				scrollPositionTitle = GUI.BeginScrollView(new Rect(rightPanelRect.width*0f, rightPanelRect.height*0.02f, rightPanelRect.width*0.375f, rightPanelRect.height*0.95f), scrollPositionTitle, new Rect(0, 0, rightPanelRect.width * 0.3f, scrollHeightTitle), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				scrollHeightTitle = 0f;
				
				foreach(FAQ_Entry FAQEntry in allFAQEntries.faq_entries)
				{
					// Trims leading and trailing newlines in place on every pass, so the entries
					// themselves change and title comparisons use the trimmed text.
					FAQEntry.title = FAQEntry.title.Trim(new char[]{'\n'});
					FAQEntry.text = FAQEntry.text.Trim(new char[]{'\n'});
					
					if (selectedTitle == FAQEntry.title)
					{
						
						// The selected title is drawn as a plain box in the inverted style, so it
						// cannot be clicked again.
						GUI.Box(new Rect(screenSize.width * 0.02f, height, rightPanelRect.width * 0.3f, textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.3f)), FAQEntry.title, textStyle_HeadInvert);
						
					}
					else
					{
						if (DoButton(new Rect(screenSize.width * 0.02f, height, rightPanelRect.width * 0.3f, textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.3f)), FAQEntry.title, textStyle_Head, true))
						{
							selectedTitle = FAQEntry.title;
						}
					}
					
					height += textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.3f);
					height += rightPanelRect.height * 0.025f;	
				}
				
				height += rightPanelRect.height * 0.075f;
				
				scrollHeightTitle = height;
				
				GUI.EndScrollView();
				
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);

				if (MCP.isJunior) 
				{
					GUI.color = Color.white;						
				}

				scrollPositionText = GUI.BeginScrollView(new Rect(rightPanelRect.width*0.38f, rightPanelRect.height*0.02f, rightPanelRect.width*0.6f, rightPanelRect.height*0.95f), scrollPositionText, new Rect(0, 0, rightPanelRect.width * 0.58f, scrollHeightText), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				scrollHeightText = 0;
				
				foreach(FAQ_Entry FAQEntry in allFAQEntries.faq_entries)
				{	
					if (selectedTitle == FAQEntry.title)
					{
						// Short text is given a box of 90% of the pane height (720 for a panel 800
						// high), while longer text gets its full measured height so the scroll
						// view can reach it.
						if (textStyle.CalcHeight(new GUIContent(FAQEntry.text), rightPanelRect.width * 0.55f) < rightPanelRect.height*0.9f)
						{
							GUI.Label(new Rect(screenSize.width * 0.02f, height2, rightPanelRect.width * 0.55f, rightPanelRect.height*0.9f), FAQEntry.text, textStyle);
							height2 += rightPanelRect.height*0.9f;
						}
						else
						{
							GUI.Label(new Rect(screenSize.width * 0.02f, height2, rightPanelRect.width * 0.55f, textStyle.CalcHeight(new GUIContent(FAQEntry.text), rightPanelRect.width * 0.55f)), FAQEntry.text, textStyle);
							height2 += textStyle.CalcHeight(new GUIContent(FAQEntry.text), rightPanelRect.width * 0.55f);
						}
					}
				}
				
				height2 += rightPanelRect.height * 0.025f;	
				
				scrollHeightText = height2;
				
				GUI.EndScrollView();

				// Puts back the skin style settings saved before this case.
				textStyle_HeadInvert.wordWrap = hw_head_invert;
				textStyle_Head.wordWrap = hw_head;
				
				textStyle_HeadInvert.alignment = ho_head_invert;
				textStyle_Head.alignment = ho_head;
				textStyle.alignment = ho_txt;

				break;
				
			// Nothing is drawn here; the additively loaded scene draws this content.
			case InternalState.Glossary:
				
				break;
				
			case InternalState.Contact:
				
				break;
				
			case InternalState.Mentor:
							
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);

				if (MCP.isJunior) 
				{
					GUI.color = Color.white;						
				}

				// Uses the inherited scrollPosition and takes scrollHeightTitle as its content
				// height; it lists every mentor-type entry with an icon, a title and the text
				// below.
				scrollPosition = GUI.BeginScrollView(new Rect(0f, rightPanelRect.height*0.0f, rightPanelRect.width, rightPanelRect.height*1f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.87f, scrollHeightTitle), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				float height3 = 0f;
				
				foreach(FAQ_Entry FAQEntry in allFAQEntries.faq_entries)
				{
					if (FAQEntry.faq_type == FAQ_Entry.FAQ_Type.mentor)
					{
						GUI.Box(new Rect(0, height3, rightPanelRect.width * 0.9f, textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.87f)), string.Empty, "BackPanel");
						
						// The icon is a square with sides of 5% of the screen height, set at the
						// row's top-left.
						GUI.DrawTexture(new Rect(0, height3, screenSize.height*0.05f, screenSize.height * 0.05f), arrowIcon);
						GUI.Label(new Rect(screenSize.width * 0.05f, height3, rightPanelRect.width * 0.87f, textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.87f)), FAQEntry.title, textStyle_Head);
						height3 += textStyle_Head.CalcHeight(new GUIContent(FAQEntry.title), rightPanelRect.width * 0.87f);
					
						GUI.Label(new Rect(screenSize.width * 0.025f, height3, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(FAQEntry.text), rightPanelRect.width * 0.87f)), FAQEntry.text, textStyle);
						height3 += textStyle.CalcHeight(new GUIContent(FAQEntry.text), rightPanelRect.width * 0.87f);
					}
				}
				
				GUI.EndScrollView();
				
				break;
		}
		
		GUI.EndGroup();
		
		// Drawn outside the group, so these rects use full-screen coordinates; the style settings
		// are saved and restored as in the list view.
		if (internalState == InternalState.Tutorial)
		{
			bool hw_head_invert_t = textStyle_HeadInvert.wordWrap;
			bool hw_head_t = textStyle_Head.wordWrap;
			
			TextAnchor ho_head_invert_t = textStyle_HeadInvert.alignment;
			TextAnchor ho_head_t = textStyle_Head.alignment;
			TextAnchor ho_txt_t = textStyle.alignment;
			
			textStyle_HeadInvert.wordWrap = true;
			textStyle_Head.wordWrap = true;
			
			textStyle_HeadInvert.alignment = TextAnchor.UpperLeft;
			textStyle_Head.alignment = TextAnchor.UpperLeft;
			textStyle.alignment = TextAnchor.UpperLeft;

			string txt = MCP.Text(1405);

			// Turns the avatar camera to face the coach popup; OnDestroy restores a fixed pose.
			localCamObj.transform.eulerAngles = new Vector3(0f, 286f, 0f);

			DoCoachPopup(new Rect(screenSize.width * 0.325f, screenSize.height * 0.325f, screenSize.width*0.275f, screenSize.height * 0.5f), screenSize.height * 0.4f, txt, true, false);

			if (DoButton(new Rect(screenSize.width*0.75f, screenSize.height*0.825f, screenSize.width*0.2f, screenSize.height*0.1f), "Play Tutorial", "MainButton", true))
			{
				// Records the tutorial step on the user profile before switching scenes.
				MCP.userInfo.memberProfile.tutorialStep = "2";
				Application.LoadLevel("Main_Screen_Blank");
				
			}
			
			textStyle_HeadInvert.wordWrap = hw_head_invert_t;
			textStyle_Head.wordWrap = hw_head_t;
			
			textStyle_HeadInvert.alignment = ho_head_invert_t;
			textStyle_Head.alignment = ho_head_t;
			textStyle.alignment = ho_txt_t;
		}
		
		// The tab bar is not drawn while Glossary or Contact is active.
		if (internalState != InternalState.Glossary && internalState != InternalState.Contact)
		{
			RunButtons();
		}
	}
	
	/// <summary>
	/// Each tab draws a magenta style with an empty click handler when it is current; otherwise a
	/// click switches state, and for list tabs also resets the scroll and reloads the data.
	/// </summary>
	public void RunButtons()
	{
		DoTitleBar(MCP.Text(1400));
		
		GUI.BeginGroup(leftPanelRect);

		// About =======================================================================
		if (internalState == InternalState.About)
		{
			if (DoButton(new Rect(teamButtonsWidth*2f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), "About", "TabCenterMagenta", true))
			{
				
			}
			
		}
		else
		{
			
			if (DoButton(new Rect(teamButtonsWidth*2f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), "About", "TabCenterMain", true))
			{
				// The scroll is reset and the About JSON is reparsed; selectedTitle is updated by
				// Update on the next frame.
				scrollPosition = Vector2.zero;
				scrollHeightTitle = 0;
				allFAQEntries = new FAQ_Entries();
				allFAQEntries = JsonMapper.ToObject<FAQ_Entries>(aboutInfo.text);
				internalState = InternalState.About;
			}
			
		}

		// General =======================================================================
		if (internalState == InternalState.General)
		{
			if (DoButton(new Rect(0f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1401), "TabLeftMagenta", true))
			{
				
			}
			
		}
		else
		{
			
			if (DoButton(new Rect(0f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1401), "TabLeftMain", true))
			{
				scrollPosition = Vector2.zero;
				scrollHeightTitle = 0;
				allFAQEntries = new FAQ_Entries();
				allFAQEntries = JsonMapper.ToObject<FAQ_Entries>(generalFAQInfo.text);
				internalState = InternalState.General;
			}
			
		}
		
		// Tutorial =======================================================================
		if (internalState == InternalState.Tutorial)
		{
			if (DoButton(new Rect(teamButtonsWidth * 3f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1406), "TabCenterMagenta", true))
			{
				
			}
			
		}
		else
		{
			
			if (DoButton(new Rect(teamButtonsWidth * 3f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1406), "TabCenterMain", true))
			{
				scrollPosition = Vector2.zero;
				scrollHeightTitle = 0;
				internalState = InternalState.Tutorial;
				// The tutorial popup is shown without avatars.
				HideAllAvatars();
			}
			
		}
		
		// Glossary =======================================================================
		if (internalState == InternalState.Glossary)
		{
			if (DoButton(new Rect(teamButtonsWidth*1f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1403), "TabCenterMagenta", true))
			{
				
			}
			
		}
		else
		{
			
			if (DoButton(new Rect(teamButtonsWidth*1f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), MCP.Text(1403), "TabCenterMain", true))
			{
				// Needs the Glossary object from the additive load to exist; it is switched out of
				// blank before this screen changes state.
				GameObject.Find("Glossary").GetComponent<Glossary_Screen>().internalState = Glossary_Screen.InternalState.letter;
				internalState = InternalState.Glossary;
			}
			
		}
		
		// Contact Us =======================================================================
		if (internalState == InternalState.Contact)
		{
			if (DoButton(new Rect(teamButtonsWidth*4f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), "Contact Us", "TabRightMagenta", true))
			{
				
			}
			
		}
		else
		{
			
			if (DoButton(new Rect(teamButtonsWidth*4f, leftPanelRect.width*0f, teamButtonsWidth, bottomPanelSpacer), "Contact Us", "TabRightMain", true))
			{
				// Same pattern as above, for the Contact scene's object.
				GameObject.Find("Contact").GetComponent<ContactZing_Screen>().internalState = ContactZing_Screen.InternalState.contactDirect;
				internalState = InternalState.Contact;
			}
			
		}
		
		GUI.EndGroup();
	}
		
	/// <summary>
	/// Removes the objects that Start loaded additively and puts the avatar camera back at a fixed
	/// position and angle.
	/// </summary>
	void OnDestroy()
	{
		if (GameObject.Find("Glossary") != null)
		{
			Destroy(GameObject.Find("Glossary"));
		}
		
		if (GameObject.Find("Contact") != null)
		{
			Destroy(GameObject.Find("Contact"));
		}
		
		if (localCamObj != null) 
		{
			localCamObj.transform.position = new Vector3(-0.77f, 1.81f, -1.38f);
			localCamObj.transform.eulerAngles = new Vector3(0f, 63f, 0f);
		}
	}
}
