/*
 * Shows a resources menu of four icon buttons in one row, each loading its own library or register
 * scene. Start loads the icon textures. DoGUI draws the title bar and side navigation, then places
 * the buttons inside topPanelRect, whose layout is rebuilt only on the first frame or a width
 * change.
 */
using UnityEngine;
using LitJson;

public class MyZingTeamResources_Screen : MenuScreen 
{
	//GUI Vars
	private Rect screenSize;
	private Rect topPanelRect;

	private Texture video;
	private Texture document;
	private Texture presentation;
	private Texture register;

	//Button Sizes
	private float todayButtonScale;

	void Start()
	{
		Init();

		video = Resources.Load("video") as Texture;
		document = Resources.Load("document") as Texture;
		presentation = Resources.Load("presentation") as Texture;
		register = Resources.Load("register") as Texture;
	}

	void Update()
	{
		UpdateScreen();
	}
	public override void DoGUI()
	{
		//Do Top Bar With Title
		DoTitleBar("MyZingUpTeam - Resources");

		//Do Navigation Gizmo
		DoSideGizmo(true);

		// Zero width marks the first frame, so the rects are computed once and again on resize.
		if(screenSize.width == 0.0f || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0,Screen.width, Screen.height);
			topPanelRect = new Rect(screenSize.width * 0.11f, screenSize.height * 0.33f, screenSize.width * 0.78f, screenSize.height - (screenSize.height * 0.49f));
			// Each button is a square 18.75% of screen width, e.g. 240 pixels on a 1280 wide
			// screen.
			todayButtonScale = screenSize.width * 0.25f * 0.75f;
		}

		GUI.BeginGroup(topPanelRect);

		if(DoButton(new Rect(0.0f, 0.0f, todayButtonScale, todayButtonScale), video, "GlassButton"))
		{
			Application.LoadLevel("VideoLibrary_Screen");
		}
		// The middle two buttons are centred on 37.5% and 62.5% of the panel width, and the outer
		// two sit at its edges.
		if(DoButton(new Rect((topPanelRect.width * 0.375f) - todayButtonScale * 0.5f, 0.0f, todayButtonScale, todayButtonScale), document, "GlassButton"))
		{
			Application.LoadLevel("DocumentLibrary_Screen");
		}
		if(DoButton(new Rect((topPanelRect.width * 0.625f) - todayButtonScale * 0.5f, 0.0f, todayButtonScale, todayButtonScale), register, "GlassButton"))
		{
			Application.LoadLevel("Register_Screen");
		}
		if(DoButton(new Rect(topPanelRect.width - todayButtonScale, 0.0f, todayButtonScale, todayButtonScale), presentation, "GlassButton"))
		{
			Application.LoadLevel("PresentationLibrary_Screen");
		}

		GUI.EndGroup();
	}
}
