/*
 * Sales Tools section of the hub, which reuses the parent's tab row and adds its own area below
 * it. Start marks salesTools as current with SetState, so the parent's Update sees no pending
 * change, then loads the three category icons and fetches messages and the mentor image. DoGUI
 * first lets base.DoGUI draw the tabs, which also computes bottomPanelSpacer. It then draws either
 * a three-button sub-menu or a scrolling list of download rows, depending on internalState. When
 * comingSoon is set, only a Coming Soon panel is drawn.
 */
using UnityEngine;

public class SalesResources_Screen : MyZingTeam_Screen
{
	//my zingteam menu
	private Rect screenSize;
	private Rect topPanelRect;
	
	Texture addClient;
	Texture salesTools;
	Texture myMessage;
	Texture myTraining;
	Texture myProfile;		
	Texture myTeam;
	Texture myRevenue;
	Texture myForum;
	Texture tempDefault;
	
	private float logoutButtonScale;

	/// <summary>
	/// Width and height of each category button; the height equals the height of the whole content
	/// area.
	/// </summary>
	private float localTeamButtonsWidth;
	private float localBottomPanelSpacer;

	//sales tools
	Texture videoTex;
	Texture powerpointTex;
	Texture documentTex;

	// Internal caching
	private int fontSizeCache;
	private GUIStyle styleCache;

	private Vector2 scrollPos;
	/// <summary>
	/// Height of the scroll content, measured while drawing the rows and used as the content height
	/// on the next frame.
	/// </summary>
	private float offsetY;

	/// <summary>
	/// Only subMenu and mainMenu draw anything; the other states leave the area empty.
	/// </summary>
	enum InternalState
	{
		subMenu,
		videoTestimonials,
		video,
		powerpointPresentation,
		documents,
		freeInsight,
		mainMenu,
	}

	private InternalState internalState;

	/// <summary>
	/// When set, DoGUI shows a Coming Soon panel instead of the tools.
	/// </summary>
	public bool comingSoon;
	
	void Start ()
	{
		Init();
		
		// Setting both state fields to salesTools keeps the parent's Update from loading another
		// scene.
		SetState(AmbCentralState.salesTools);
		
		videoTex = Resources.Load("video") as Texture;
		powerpointTex = Resources.Load("presentation") as Texture;
		documentTex = Resources.Load("document") as Texture;
		internalState = InternalState.subMenu;

		if(MCP.userInfo != null)
		{
			StartCoroutine(MCP.GetMessages());
		}
		
		if(MCP.userInfo != null && MCP.userInfo.mentorProfile != null)
		{
			StartCoroutine(MCP.GetMentorImage());
		}
		
		// Instance kept only for its sprite sheet; the avatar indices follow the same fallback as
		// the parent's.
		GameObject tempObj = Instantiate(avatarPrefab, new Vector3(10000, 0, 0), Quaternion.identity) as GameObject;					
		
		if(MCP.userInfo != null)
		{
			if(MCP.userInfo.myAvatar != null)
			{
				tempObj.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY, MCP.userInfo.myAvatar.indexColor, MCP.userInfo.myAvatar.sheetIndex);
			}
			else
			{
				tempObj.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
			}
		}
		else
		{
			tempObj.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
		}		

	}
	
	public override void DoGUI()
	{				
		// Must run first: it draws the tabs and fills bottomPanelSpacer, which the content area
		// below is positioned from.
		base.DoGUI();

		if(!comingSoon)
		{
			if(screenSize.width == 0 || Screen.width != screenSize.width)
			{
				screenSize = new Rect(0,0,Screen.width, Screen.height);
				// Content starts below the title area (10% of height), the tab row, and a margin
				// of 2% of screen width.
				topPanelRect = new Rect(screenSize.width * 0.00f, Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f, screenSize.width * 1.00f, Screen.height * 0.78f - Screen.width * 0.02f);

				localTeamButtonsWidth = topPanelRect.width * 0.3f;
				localBottomPanelSpacer = Screen.height * 0.78f - Screen.width * 0.02f;
			}



			switch(internalState)
			{
				case InternalState.subMenu:
				GUI.BeginGroup(topPanelRect);
					// The three buttons span 2-32%, 35.5-65.5% and 68-98% of the width; each one
					// switches to the same download list.
					if(DoButton(new Rect(topPanelRect.width * 0.68f, 0,localTeamButtonsWidth, localBottomPanelSpacer), "Videos", videoTex, "MainButton", "MainButton"))
					{
						internalState = InternalState.mainMenu;
					}
		
					if(DoButton(new Rect(topPanelRect.width * 0.355f, 0,localTeamButtonsWidth, localBottomPanelSpacer), "Powerpoint\nPresentations", powerpointTex, "MainButton", "MainButton"))
					{
						internalState = InternalState.mainMenu;
					}	
	
					if(DoButton(new Rect(topPanelRect.width * 0.02f, 0,localTeamButtonsWidth, localBottomPanelSpacer), "Documents", documentTex, "MainButton", "MainButton"))
					{
						internalState = InternalState.mainMenu;
					}
					
				GUI.EndGroup();
					break;
				case InternalState.mainMenu:
	
					// The panel fills the area from below the tabs down to a bottom margin of 2%
					// of screen width.
					Rect tempVideoRect = new Rect(Screen.width * 0.02f, Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f, Screen.width * 0.96f,  Screen.height - (Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f) - (Screen.width * 0.02f));
					GUI.Box(tempVideoRect, string.Empty, "BackPanel");
		
					// The blue tint applies to the scroll view's own drawing and is reset before
					// the rows are drawn.
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					// Content height uses offsetY from the previous frame, since offsetY is reset
					// and rebuilt below; on the first frame it is zero.
					scrollPos = GUI.BeginScrollView(new Rect(Screen.width * 0.02f, Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f, Screen.width * 0.95f, Screen.height * 0.78f - Screen.width * 0.02f), scrollPos, 
					                                new Rect(0,0, tempVideoRect.width * 0.8f, offsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					GUI.color = Color.white;
					
					// Each row adds 20% of the panel height; eight rows give 1.6 times the panel
					// height, e.g. 800 for a 500-high panel.
					offsetY = 0.0f;
		
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					// Each Download button opens the same fixed web address through
					// Application.OpenURL.
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}		
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}		
					
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}
										
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}	
					
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}		
					
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}	
					
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}		
					
					offsetY += tempVideoRect.height * 0.20f;
					
					GUI.Label(new Rect(tempVideoRect.width * 0.05f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Loren Ipsum", "MainLabelLeft");
					if(GUI.Button(new Rect(tempVideoRect.width * 0.4f, offsetY + tempVideoRect.height * 0.05f, tempVideoRect.width * 0.4f, tempVideoRect.height * 0.1f), "Download", "MainButton"))
					{
						Application.OpenURL("http://www.salesportal.example/");
					}	
					
					offsetY += tempVideoRect.height * 0.20f;
		
					GUI.EndScrollView();
					break;
				case InternalState.videoTestimonials:
					break;
				case InternalState.video:
					break;
				case InternalState.powerpointPresentation:
					break;
				case InternalState.documents:
					break;
				case InternalState.freeInsight:
					break;
			}
		}
		else
		{
			// Uses the same vertical offset as the tab area, with Screen.height * 0.075 matching
			// bottomPanelSpacer.
			GUI.Box(new Rect(Screen.width * 0.02f, Screen.height * 0.1f + Screen.height * 0.075f + Screen.width * 0.02f, Screen.width * 0.96f,  Screen.height - (Screen.height * 0.1f + Screen.height * 0.075f + Screen.width * 0.02f) - (Screen.width * 0.02f)), string.Empty, "BackPanel");
			GUI.Label(new Rect(Screen.width * 0.4f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f), "Coming Soon", "Heading1CenterCyan");
		}
	}
	
	/// <summary>
	/// Back returns to the sub-menu first and leaves for ZingSocial_Screen only from the sub-menu.
	/// It does not call the parent's Back, so the tutorial handling there does not apply.
	/// </summary>
	public override void Back()
	{
		if(internalState == InternalState.subMenu)
		{
			Application.LoadLevel("ZingSocial_Screen");
		}
		else
		{
			internalState = InternalState.subMenu;
		}
	}
}
