/*
 * Shows a video library as a scrolling column of buttons, one per entry in videoURLS, inside a
 * panel sized from the current screen. Clicking a title stores its URL in MCP.webURLToPlay and
 * then loads the "WebVideoPlayer" menu. The panel layout is cached in screenSize and topPanel and
 * only rebuilt when the screen width changes. The Close button leaves for the
 * "TeamResources_Screen" level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VideoResources_Screen : MenuScreen
{
	[Serializable]
	public class VideoURL
	{
		public string title;
		public string url;
		public bool isDownloaded;
	}

	public List<VideoURL> videoURLS;

    private Rect screenSize;
    private Rect topPanel;
    private Texture closeIconImage;
    private float logoutButtonScale;

	// Use this for initialization
	void Start ()
	{
		Init();
        closeIconImage = Resources.Load("GUI/menuicon_logout") as Texture;
	}
	
	// Update is called once per frame
    void Update()
    {
        UpdateScreen();
        if (MCP.userInfo != null)
        {
        }
    }

    override public void DoGUI()
    {
        DoTitleBar("ZingTeam - Video Resources");
        DoSideGizmo(true);

        // A zero cached width means nothing has been drawn yet. A change in height alone keeps the
        // old layout. Example: a 1000x800 screen gives a panel at (110, 80), 780 wide and 700
        // tall.
        if (screenSize.width == 0.0f || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            // Create Top panel and contents
            // set top panel size to 78% wide by 87.5% tall
            float x = screenSize.width * 0.11f;
            float y = screenSize.height * 0.1f;
            float w = screenSize.width * 0.78f;
            float h = screenSize.height * 0.875f;
            topPanel = new Rect(x, y, w, h);
        }


        GUI.Box(topPanel, "", "GlassBox");

        GUI.BeginGroup(topPanel);

        //title
        GUI.Label(new Rect(0, 0, screenSize.width * 0.25f, screenSize.width * 0.04f), "Video Library");

        // The scroll content is a fixed 2000 units tall, and the vertical scrollbar is always
        // shown; rows are placed from y 0 inside it.
        scrollPosition = GUI.BeginScrollView(new Rect(topPanel.width * 0.05f, topPanel.height * 0.1f, topPanel.width * 0.90f, topPanel.height * 0.75f), scrollPosition, new Rect(0, 0, topPanel.width * 0.87f, 2000), false, true);

        float lastY = 0;
		
        // This flips between 0 and 1 so rows alternate: the first, third and later odd rows are
        // white, and the even rows are blue with a Download box beside them.
        byte i = 0;	// Used for button color
		foreach(VideoURL vidStuff in videoURLS)
		{
			if(i == 0)
            {
                if(DoButton(new Rect(topPanel.width * 0.03f, lastY, topPanel.width * 0.685f, topPanel.width * 0.0325f), vidStuff.title, "MessageBoxWhite"))
                {
					// The player fetches the file from the site's ScienceVideos folder.
					MCP.webURLToPlay = vidStuff.url;
					LoadMenu("WebVideoPlayer");

					Debug.Log("Play vid.");
				}
                // Row height follows the panel width, so a 780-wide panel gives rows about 25.35
                // units tall.
                lastY += topPanel.width * 0.0325f;
                i = 1;
            }
            else
            {
                if(DoButton(new Rect(topPanel.width * 0.03f, lastY, topPanel.width * 0.685f, topPanel.width * 0.0325f), vidStuff.title, "MessageBoxBlue"))
                {
					MCP.webURLToPlay = vidStuff.url;
					LoadMenu("WebVideoPlayer");

					Debug.Log("Play vid.");
				}
                GUI.Box(new Rect(topPanel.width * 0.73f, lastY, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Download", "MessageBoxBlue");
				
                lastY += topPanel.width * 0.0325f;
                i = 0;
            }
        }

        GUI.EndScrollView();

        if(DoButton(new Rect(topPanel.width - topPanel.width * 0.145f, topPanel.height * 0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), "Close", "BlueButton"))
        {
            Application.LoadLevel("TeamResources_Screen");
        }
        // The icon is drawn after the button so it sits on top, shifted left by 4% of the panel
        // width.
        GUI.DrawTexture(new Rect(topPanel.width - topPanel.width * 0.185f, topPanel.height * 0.925f, topPanel.width * 0.135f, topPanel.width * 0.0325f), closeIconImage, ScaleMode.ScaleToFit);
        GUI.EndGroup();
    }
}
