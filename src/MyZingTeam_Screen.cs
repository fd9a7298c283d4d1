/*
 * Hub screen whose tab row switches between seven sections, each of which is a separate scene.
 * DoGUI only records the clicked tab in ambState. Update compares it with ambPrevState and, when
 * they differ, calls ChangeScene, which loads that section's scene and syncs the two fields. On
 * load, Start fetches messages and the mentor image when a user is signed in, and picks avatar
 * textures from a throwaway sprite-sheet instance. It then calls ChangeScene, which loads the
 * scene for the current state. SalesResources_Screen reuses DoGUI to draw the tabs and calls
 * SetState to mark its own section as current.
 */
using UnityEngine;

public class MyZingTeam_Screen : MenuScreen
{
	/// <summary>
	/// Sections of the tab row; none has no case in ChangeScene, so selecting it only plays the
	/// click sound and syncs the state fields.
	/// </summary>
	public enum AmbCentralState
	{
		none,
		addClient,
		salesTools,
		myTeamAndMessages,
		training,
		myProfile,
		myRevenue,
		forum
	}
	
	private Rect screenSize;
	private Rect topPanelRect;
	
	private float logoutButtonScale;
	
	/// <summary>
	/// Both start equal so no scene change is pending; Update calls ChangeScene whenever DoGUI
	/// moves ambState away from ambPrevState.
	/// </summary>
	private AmbCentralState ambPrevState = AmbCentralState.addClient;
	private AmbCentralState ambState = AmbCentralState.addClient;
	
	/// <summary>
	/// Tab width and tab height, computed in DoGUI and read by subclasses to place their content
	/// below the tabs.
	/// </summary>
	protected float teamButtonsWidth;
	protected float bottomPanelSpacer;
	
	/// <summary>
	/// Expected to hold a StaticSpriteSheet in its children; Start instantiates it only to read the
	/// chosen textures.
	/// </summary>
	public GameObject avatarPrefab;
	Texture avatarImage;
	Texture avatarBackground;	
	
	// Internal caching
	private int fontSizeCache;
	private GUIStyle styleCache;
	
	// Positioning variables
	private Vector2 buttonOffset;	
	private GameObject sceneStorer;
		
	void Start ()
	{
		Init();

		if(MCP.userInfo != null)
		{
			StartCoroutine(MCP.GetMessages());
		}
		
		news_infoImage = Resources.Load("news_info") as Texture;
		news_alertImage = Resources.Load("news_alert") as Texture;
		news_criticalImage = Resources.Load("news_critical") as Texture;		
		
		if(MCP.userInfo != null && MCP.userInfo.mentorProfile != null)
		{
			StartCoroutine(MCP.GetMentorImage());
		}

		// The instance is placed far from the origin and is used only so its sprite sheet can
		// supply the avatar textures.
		GameObject tempObj = Instantiate(avatarPrefab, new Vector3(10000, 0, 0), Quaternion.identity) as GameObject;					

		if(MCP.userInfo != null)
		{
			if(MCP.userInfo.myAvatar != null)
			{
				// Avatar indices come from the signed-in user; without a user or a saved avatar,
				// the fixed default indices are used.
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
	
		// Textures are read after PickSprite so they match the chosen sprite.
		avatarBackground = tempObj.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = tempObj.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;		


		
		buttonOffset = Vector2.zero;
		
		// With the default state this loads AddClient_Screen as soon as this screen starts.
		ChangeScene();
	}
	
	/// <summary>
	/// Draws the background filling width by height at (x, y), with the avatar centred at half that
	/// size; the doubling and halving cancel, e.g. width 100 gives a 100 background and a 50 avatar
	/// offset by 25.
	/// </summary>
	public void DrawAvatar(float x, float y, float width, float height)
	{
		width *= 2;
		height *= 2;
		
		GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
		GUI.color = Color.white;
		
		GUI.DrawTexture(new Rect(x, y, width*0.5f, height*0.5f), avatarBackground);
		GUI.DrawTexture(new Rect(x+width*0.125f, y + height*0.125f, width*0.25f, height*0.25f), avatarImage);
	}

	
	/// <summary>
	/// UpdateScreen runs first; a tab change recorded by DoGUI is then turned into a scene load on
	/// the next Update after the click.
	/// </summary>
	public virtual void Update()
	{
		UpdateScreen();
		
		if(ambState != ambPrevState)
		{
			ChangeScene();
		}
	}
	
	public void ChangeScene()
	{
		// The click sound plays before the switch, also on the call from Start.
		MenuScreen.sndManager.PlayOneShotSound(MenuScreen.buttonClick, true);
		switch(ambState)
		{
		case AmbCentralState.addClient:
			Application.LoadLevel("AddClient_Screen");
			break;
		case AmbCentralState.salesTools:
			Application.LoadLevel("SalesResources_Screen");
			break;			
		case AmbCentralState.myTeamAndMessages:
			Application.LoadLevel("TeamSheet_Screen");
			break;
		case AmbCentralState.training:
			Application.LoadLevel("MyTraining_Screen");
			break;
		case AmbCentralState.myProfile:
			Application.LoadLevel("MentorProfileViewer_Screen");
			break;
		case AmbCentralState.myRevenue:
			Application.LoadLevel("MLM_Test");
			break;
		case AmbCentralState.forum:
			Application.LoadLevel("AmbForum_Screen");
			break;			
		}
		
		// Syncing the previous state stops Update from loading the same scene again every frame.
		ambPrevState = ambState;
	}
	
	/// <summary>
	/// Sets both fields so no scene load follows; the call is ignored while a pop-up is visible.
	/// </summary>
	public void SetState(AmbCentralState state)
	{
		if(!MenuScreen.isPopUpVisible)
		{
			this.ambState = state;
			this.ambPrevState = state;
		}
	}

	public override void DoGUI()
	{
		DoTitleBar("Ambassador Central");
		DoSideGizmo(true);

		// Layout is recomputed on the first call, while screenSize is still zero, and whenever the
		// screen size changes.
		if(screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
		{
			screenSize = new Rect(0,0,Screen.width, Screen.height);
			topPanelRect = new Rect(0,0, screenSize.width * 1.00f, screenSize.height * 0.85f);
					
			// Seven tabs of this width fill 96% of the panel after the 2% left margin, e.g. a
			// 1400-pixel screen gives 192-pixel tabs running from 28 to 1372.
			teamButtonsWidth = topPanelRect.width * 0.137142857f;
			bottomPanelSpacer = screenSize.height * 0.075f;
		}

		buttonOffset = Vector2.zero;
		GUI.BeginGroup(topPanelRect);
			

		// Tabs are drawn faded while a pop-up is open; clicks are also ignored then.
		if(MenuScreen.isPopUpVisible)
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
		}		
		
		
		// GUI.Toggle returns true for an unselected tab only when it is clicked, and returns true
		// every frame for the selected tab, which just reassigns the same state; clicking the
		// selected tab returns false and changes nothing. Clicks are ignored during a pop-up or
		// the tutorial.
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.addClient, "Add Client", "TabLeftMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.addClient;
		}
		
		// Each tab shifts the next one right by one tab width.
		buttonOffset.x += teamButtonsWidth;
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.salesTools, "Sales Tools", "TabCenterMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.salesTools;
		}			
		
		buttonOffset.x += teamButtonsWidth;			
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.myTeamAndMessages, "My Team", "TabCenterMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.myTeamAndMessages;
		}
		
		buttonOffset.x += teamButtonsWidth;
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.training, "My Training", "TabCenterMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.training;
		}
		
		buttonOffset.x += teamButtonsWidth;
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.myProfile, "My Profile", "TabCenterMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.myProfile;
		}
		
		buttonOffset.x += teamButtonsWidth;				
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.myRevenue, "My Revenue", "TabCenterMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.myRevenue;
		}
		
		buttonOffset.x += teamButtonsWidth;					
		
		if(GUI.Toggle(new Rect(topPanelRect.width * 0.020f + buttonOffset.x, screenSize.height * 0.1f, teamButtonsWidth, bottomPanelSpacer), ambState == AmbCentralState.forum, "My Forum", "TabRightMain") && !MenuScreen.isPopUpVisible && !MCP.isTutorial)
		{
			ambState = AmbCentralState.forum;
		}	
		
		// Resets the fade so later GUI draws at full opacity.
		GUI.color = Color.white;
		
		GUI.EndGroup();

	
	}
	
	/// <summary>
	/// In the tutorial, Back writes the next tutorial step to the profile, starts saving it and
	/// goes to the blank main screen instead of using the default back behaviour.
	/// </summary>
	public override void Back()
	{
		if(MCP.isTutorial)
		{
			MCP.userInfo.memberProfile.tutorialStep = "16";
			StartCoroutine(MCP.UpdateMemberProfile(false));
			
			Application.LoadLevel("Main_Screen_Blank");
		}
		else
		{
			base.Back();
		}
	}
}
