/*
 * Shows a scrolling list of document titles from the serialized documentURLS list, each row paired
 * with a Download label, plus a Close button that loads the TeamResources_Screen scene. Start
 * picks the close icon according to MCP.isJunior, Update calls UpdateScreen every frame, and DoGUI
 * draws the title bar, side gizmo and document panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DocumentResources_Screen : MenuScreen 
{
	#region Variables
	[Serializable]
	public class DocumentURL
	{
		public string                   title;
		public string                   url;
		public bool                     isDownloaded = false;
	}

	public List<DocumentURL>         documentURLS;

	private Rect                     screenSize;
	private Rect                     topPanel;

	private Texture                  closeIconImage;
	#endregion

	private float                   logoutButtonScale;

	void Start()
	{
		Init();

		if (MCP.isJunior)
		{
			closeIconImage = Resources.Load("JrAssets/GUI/icon_close") as Texture;	
		}
		else
		{
			closeIconImage = Resources.Load("menuicon_logout") as Texture;	
		}
	}
	
	void Update () 
	{
		UpdateScreen();	
	}

	public override void DoGUI()
	{		
		DoTitleBar("ZingTeam - Document Resources");

		DoSideGizmo(true);
	
		// The panel rect is rebuilt on the first frame and whenever the screen width changes; a
		// change in height alone keeps it.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);

			topPanel = new Rect(screenSize.width * 0.11f, screenSize.height * 0.1f, screenSize.width * 0.78f, screenSize.height  * 0.875f);
		}
		
		GUI.Box(topPanel, string.Empty, "GlassBox");

		GUI.BeginGroup(topPanel);
		
		GUI.Label(new Rect(0, 0, screenSize.width * 0.250f, screenSize.width * 0.040f), "Document Library");

		// The content height is fixed at 2000 units, and the final true keeps the vertical
		// scrollbar always visible.
		scrollPosition = GUI.BeginScrollView(new Rect(
			topPanel.width * 0.05f, 
			topPanel.height * 0.100f, 
			topPanel.width * 0.9f,
			topPanel.height*0.80f), 
			scrollPosition, 
			new Rect(0,0,topPanel.width * 0.87f, 2000), false, true);
		
		float cursorY = 0;
		// Alternates between 0 and 1 on each row, so rows switch between the white and blue box
		// styles. The Download text is drawn as a box, not a button.
		byte banding = 0;
		
		foreach (DocumentURL doc in documentURLS)
		{
			if (banding == 0)
			{
				GUI.Box(new Rect(topPanel.width * 0.03f, cursorY, topPanel.width * 0.685f, topPanel.width * 0.0325f), doc.title, "MessageBoxWhite");
				
				GUI.Box(new Rect(topPanel.width * 0.73f, cursorY, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Download", "MessageBoxWhite");
				
				cursorY += topPanel.width * 0.0325f;

				banding = 1;
			}
			else
			{
				GUI.Box(new Rect(topPanel.width * 0.03f, cursorY, topPanel.width * 0.685f, topPanel.width * 0.0325f), doc.title , "MessageBoxBlue");
				
				GUI.Box(new Rect(topPanel.width * 0.73f, cursorY, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Download", "MessageBoxBlue");
				
				cursorY += topPanel.width * 0.0325f;

				banding = 0;
			}
		}
		
		GUI.EndScrollView();

		if (DoButton(new Rect(topPanel.width - topPanel.width * 0.145f, topPanel.height*0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Close", "BlueButton", true))
		{
			Application.LoadLevel("TeamResources_Screen");
		}
		
		// The close icon is drawn after the button, starting 4% of the panel width to the left of
		// the button's left edge.
		GUI.DrawTexture(new Rect(topPanel.width - topPanel.width * 0.185f, topPanel.height*0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), closeIconImage, ScaleMode.ScaleToFit);

		GUI.EndGroup();
	}


}
