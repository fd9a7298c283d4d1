/*
 * Draws an about screen with a glass backdrop, a scrolling text panel on the left and a column of
 * navigation buttons on the right. A private state chooses between about, credits, disclaimer and
 * licence text. DoGUI caches the panel layout, draws the current text in a scroll view and calls
 * DoRightMenu. DoRightMenu's buttons change that state and clear the shared scroll position, and
 * it can also open other menus through LoadMenu.
 */
using UnityEngine;
using System;
public class About_Screen : MenuScreen 
{

	/// <summary>
	/// Of these inspector-assigned texts, only AboutText is null-checked before drawing; the other
	/// three are read directly when their state is shown.
	/// </summary>
	public TextAsset AboutText;
	public TextAsset CreditsText;
	public TextAsset DisclaimerText;
	public TextAsset EULAtext;

	private Rect screenSize;

	private Rect leftPanelRect;
	private Rect rightPanelRect;

	private Vector2 scrollPosition2;
	Texture logoutButtonImage;
	private float logoutButtonScale;

	private AudioClip easterEgg;

	private float teamButtonsWidth;
	private float bottomPanelSpacer;

	private bool hasAgreed;

	private enum InternalState {
		about,
		credits,
		disclaimer,
		viewEULA
	}

	/// <summary>
	/// Chooses which text DoGUI draws and which right-hand button gets the selected style; Start
	/// resets it to about.
	/// </summary>
	InternalState internalState = InternalState.about;

	void Start()
	{
		Init();

		easterEgg = Resources.Load("Audio/Jarvik - Noise 9b") as AudioClip;
		internalState = InternalState.about;

	}


	void Update()
	{
		UpdateScreen();
		HandleTouch();
	}

	override public void DoGUI()
	{
		DoTitleBar(MCP.Text(1900));
		
		DoSideGizmo(true);

		// The layout is rebuilt only when no width is stored yet or the screen width changes, so a
		// height-only change keeps the old rectangles. On a 1920x1080 screen the left panel
		// becomes 1248x810 at 96,216, the right panel 432x810 at 1392,216, the buttons 410.4 wide
		// and the spacer 72.9 tall.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0,Screen.width,Screen.height);
			leftPanelRect = new Rect(screenSize.width*0.05f,screenSize.height*0.2f,screenSize.width*0.65f,screenSize.height*0.75f);
			rightPanelRect = new Rect(screenSize.width*0.725f,screenSize.height*0.2f,screenSize.width*0.225f,screenSize.height*0.75f);

			teamButtonsWidth = rightPanelRect.width*0.95f;
			bottomPanelSpacer = rightPanelRect.height*0.09f;
		}

		GUI.Box(new Rect(screenSize.width*0.025f,screenSize.height*0.15f, screenSize.width*0.95f, screenSize.height*0.825f),string.Empty,"GlassBox");

		GUI.Box(leftPanelRect,string.Empty,"PopOutGizmo_Header");


		switch (internalState)
		{
		case InternalState.about:
			DoRightMenu();
			if (AboutText!= null)
			{
				// The content height is the label's wrapped height at half the screen width plus a
				// tenth of the left panel height, which lets the text scroll a little past its
				// end.
				scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.05f,screenSize.height*0.25f,screenSize.width*0.55f,screenSize.height*0.75f),scrollPosition,new Rect(0, 0, screenSize.width*0.50f, GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(AboutText.text),screenSize.width * 0.5f)+(leftPanelRect.height*0.1f)));

				GUI.Label(new Rect(screenSize.width*0.025f,0,screenSize.width*0.5f,GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(AboutText.text),screenSize.width * 0.5f)),AboutText.text,"InnerLabel");
				
				GUI.EndScrollView();
			}

			break;

		case InternalState.credits:

			DoRightMenu();

			scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.05f,screenSize.height*0.2f,screenSize.width*0.55f,screenSize.height*0.75f),scrollPosition,new Rect(0, 0, screenSize.width*0.50f, GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(CreditsText.text),screenSize.width * 0.5f)+(leftPanelRect.height*0.1f)));

			GUI.Label(new Rect(screenSize.width*0.025f,screenSize.height*0.05f,screenSize.width*0.5f,GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(CreditsText.text),screenSize.width * 0.5f)),CreditsText.text,"InnerLabel");

			// The hidden button's vertical offset comes from measuring the last index characters
			// of the credits. Here index is the position of a name minus the length of a fixed
			// string; the button has no text and plays the clip loaded in Start.
			int index = CreditsText.text.IndexOf("Jarvik")-"Jarvik Lund".Length;
			string secretInvisButton = CreditsText.text.Substring(CreditsText.text.Length-index);

			float totalHeight = GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(secretInvisButton),screenSize.width * 0.5f);
			if (GUI.Button(new Rect(0, totalHeight+(leftPanelRect.height*0.35f), screenSize.width*0.5f, leftPanelRect.height*0.2f),string.Empty))
			{
				GetComponent<AudioSource>().PlayOneShot(easterEgg);
			}

			GUI.EndScrollView();

			break;

		case InternalState.disclaimer:
			DoRightMenu();
			// The skin's label alignment is saved, set to upper-left and restored before the
			// scroll view ends, so later labels using the default label style keep their previous
			// alignment.
			TextAnchor old = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.05f,screenSize.height*0.2f,screenSize.width*0.65f,screenSize.height*0.75f),scrollPosition,new Rect(0, 0, screenSize.width*0.60f, GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(DisclaimerText.text),screenSize.width * 0.6f)*1.25f));

			GUI.Label(new Rect(screenSize.width*0.025f,screenSize.height*0.05f,screenSize.width*0.5f,GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(DisclaimerText.text),screenSize.width * 0.5f)),DisclaimerText.text,"InnerLabel");
			GUI.skin.label.alignment = old;		
			
			GUI.EndScrollView();
			break;

		case InternalState.viewEULA:
			DoRightMenu();
			TextAnchor old2 = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.05f,screenSize.height*0.2f,screenSize.width*0.65f,screenSize.height*0.75f),scrollPosition,new Rect(0, 0, screenSize.width*0.60f, GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(EULAtext.text),screenSize.width * 0.6f)*1.25f));
			
			GUI.Label(new Rect(screenSize.width*0.025f,screenSize.height*0.05f,screenSize.width*0.5f,GUI.skin.GetStyle("InnerLabel").CalcHeight(new GUIContent(EULAtext.text),screenSize.width * 0.5f)),EULAtext.text,"InnerLabel");
			GUI.skin.label.alignment = old2;		

			GUI.EndScrollView();
			break;
		}

	}

	private void DoCheckBox(float offsetX, float offsetY, float size)
	{
		// Both branches draw the same button and toggle hasAgreed; they differ only in which tick
		// icon is drawn over it, chosen from the value before any click this frame.
		if (hasAgreed)
		{
			if (DoButton(new Rect(offsetX,offsetY,size*0.5f, size*0.5f)," "))
			{
				hasAgreed = !hasAgreed;
			}
			GUI.DrawTexture(new Rect(offsetX,offsetY,size*0.5f, size*0.5f),tickBoxCheckIcon);

		}
		else
		{
			if (DoButton(new Rect(offsetX,offsetY,size*0.5f, size*0.5f)," "))
			{
				hasAgreed = !hasAgreed;
			}
			GUI.DrawTexture(new Rect(offsetX,offsetY,size*0.5f, size*0.5f),tickBoxIcon);
		}
	}

	private void DoRightMenu()
	{
		// Positions inside the group are relative to rightPanelRect. Each button is centred at
		// (panel width - button width)/2, for example (432 - 410.4)/2 = 10.8, and stacked at 0,
		// 1.5, 3, 4.5 and 6 spacers.
		GUI.BeginGroup(rightPanelRect);

		// The current state's button uses the selected style and does nothing when clicked; the
		// others switch state and reset scrollPosition so the new text starts at its top.
		if (internalState == InternalState.about)
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), 0, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1900),"SelectedButton",true)) { }
		}
		else
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), 0, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1900),"RedButton",true))
			{
				scrollPosition = Vector2.zero;
				internalState = InternalState.about;
			}
		}
		
		if (internalState == InternalState.disclaimer)
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*1.5f, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1901),"SelectedButton",true)) { }
		}
		else
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*1.5f, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1901),"RedButton",true))
			{
				scrollPosition = Vector2.zero;
				internalState = InternalState.disclaimer;
			}
		}

		if (internalState == InternalState.viewEULA)
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*3, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1902),"SelectedButton",true)) { }
		}
		else
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*3, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1902),"RedButton",true))
			{
				scrollPosition = Vector2.zero;
				internalState = InternalState.viewEULA;
			}
		}








		//Button Teacher Mode
		if (MCP.userInfo!=null)
		{
			// With user info present, the admin button appears only for mentors; when MCP.userInfo
			// is null, the else branch shows it to everyone.
			if (MCP.userInfo.isMentor)
			{		
				if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*4.5f, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1903),"BlueButton",true))
				{			
					LoadMenu("Admin_Screen");			
				}
			}
		}
		else
		{
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*4.5f, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1903),"BlueButton",true))
			{			
				LoadMenu("Admin_Screen");			
			}
		}

		// The debug-screen button is drawn only in development builds.
		if (Debug.isDebugBuild)
		{
			//Button debug mode
			if (DoButton(new Rect((rightPanelRect.width*0.5f)-(teamButtonsWidth*0.5f), bottomPanelSpacer*6, teamButtonsWidth, bottomPanelSpacer),MCP.Text(1904),"BlueButton",true))
			{			
				LoadMenu("Debug_Screen");
			}
		}

		// The footer sits 13% above the panel bottom when user info exists and 10% otherwise.
		if (MCP.userInfo!=null)
		{
			GUI.Label(new Rect(0, rightPanelRect.height - rightPanelRect.height*0.13f, rightPanelRect.width, rightPanelRect.height*0.1f),MCP.Text(1905) + " 1.0.0.6.3","InnerLabel");
		}
		else
		{
			GUI.Label(new Rect(0, rightPanelRect.height - rightPanelRect.height*0.1f, rightPanelRect.width, rightPanelRect.height*0.1f),MCP.Text(1905) + " No MCP!","InnerLabel");
		}


		GUI.EndGroup();
	}
}
