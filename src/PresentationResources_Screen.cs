/*
 * Shows a scrolling list of presentations, one row per entry in presentationURLS, and a Close
 * button that returns to TeamResources_Screen. Start picks the close icon for the junior or the
 * regular look. DoGUI lays out rows whose height scales with the panel width.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentationResources_Screen : MenuScreen
{
	/// <summary>
	/// Serializable so the list can be filled in the Unity inspector.
	/// </summary>
	[System.Serializable]
	public class PresentationURL
	{
		public string title;
		public string url;
		public bool isDownloaded;
	}
	
	public List<PresentationURL> presentationURLS;
	
	private Rect screenSize;
	private Rect topPanel;
	
	private Texture closeIconImage;

	private float logoutButtonScale;
	
	void Start()
	{
		Init();
		
		if(MCP.isJunior)
		{
			closeIconImage = Resources.Load("JrAssets/GUI/icon_close") as Texture;
		}
		else
		{
			closeIconImage = Resources.Load("menuicon_logout") as Texture;
		}		
	}
	
	void Update()
	{
		UpdateScreen();
	}
	
	public override void DoGUI()
	{
		DoTitleBar("ZingTeam - Presentation Resources");
		DoSideGizmo(true);
		
		// The panel is recomputed on the first frame and when the screen width changes; a height
		// change alone keeps the old panel.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0,0,Screen.width, Screen.height);
			topPanel = new Rect(screenSize.width * 0.11f, screenSize.height * 0.1f, screenSize.width * 0.78f, screenSize.height * 0.875f);
		}
				
		
		GUI.Box(topPanel, string.Empty, "GlassBox");
		GUI.BeginGroup(topPanel);
		
		GUI.Label(new Rect(0, 0,  screenSize.width * 0.25f, screenSize.width * 0.04f), "Presentation Library");
		
		// Content height is fixed at 2000 whatever the number of rows; e.g. a 780-wide panel gives
		// rows about 25.4 high, so about 78 rows fit.
		scrollPosition = GUI.BeginScrollView(new Rect(topPanel.width * 0.05f,  topPanel.height * 0.1f, topPanel.width * 0.9f, topPanel.height * 0.75f), scrollPosition, new Rect(0, 0,  topPanel.width * 0.87f, 2000), false, true);
		
			float offsetY = 0;
			// Row counter toggled between 0 and 1 to alternate white and blue rows.
			byte temp = 0;
			
			foreach(PresentationURL p in presentationURLS)
			{
				
				if(temp == 0)
				{
					GUI.Box(new Rect(topPanel.width * 0.03f, offsetY +  0, topPanel.width * 0.685f, topPanel.width * 0.0325f), p.title, "MessageBoxWhite");	
					GUI.Box(new Rect(topPanel.width * 0.73f, offsetY +  0, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Download", "MessageBoxWhite");
					offsetY += topPanel.width * 0.0325f;
					temp = 1;	
				}
				else
				{				
					GUI.Box(new Rect(topPanel.width * 0.03f, offsetY +  0, topPanel.width * 0.685f, topPanel.width * 0.0325f), p.title, "MessageBoxBlue");	
					GUI.Box(new Rect(topPanel.width * 0.73f, offsetY +  0, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Download", "MessageBoxBlue");
					offsetY += topPanel.width * 0.0325f;
					
					temp = 0;
				}
			}
		
		GUI.EndScrollView();
		
		if(DoButton(new Rect(topPanel.width - topPanel.width * 0.145f, topPanel.height * 0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Close", "BlueButton", true))
		{
			Application.LoadLevel("TeamResources_Screen");
		}
		// Drawn after the button so the icon sits on top of it.
		GUI.DrawTexture(new Rect(topPanel.width - topPanel.width * 0.185f, topPanel.height * 0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), closeIconImage, ScaleMode.ScaleToFit);
		
		GUI.EndGroup();
	}
}
