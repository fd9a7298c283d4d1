/*
 * Shows two horizontally scrolling rows of game icons, and clicking an icon calls LoadMenu with
 * that entry's scene. The top panel lists every CortexGames entry. The bottom panel lists only the
 * MyGames entries whose show flag Start has set. Update drives touch scrolling for each panel
 * separately, with a position, velocity and touch time field for each. Panel sizes are recomputed
 * in DoGUI only on the first pass or after the screen width changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyGames_Screen : MenuScreen
{
	// rects
	private Rect screenSize;
	private Rect topPanelRect;
	private Rect bottomPanelRect;
	/// <summary>
	/// Spacing in pixels between icon slots, set to 75% of the panel height. Icons are drawn at 85%
	/// of this size.
	/// </summary>
	private float todayButtonScaleTop;
	private float todayButtonScaleBottom;

	//public vars
	[System.Serializable]
	public class MyGames
	{
		public string gameName;
		public string sceneToLoad;
		public Texture gameIcon;
		/// <summary>
		/// Decides whether the entry appears in the bottom row. It is set only in Start.
		/// </summary>
		public bool show;
	}

	public List<MyGames> myGames;
	
	//scroll vars
	private Vector2 myGamesScrollPosition;
	private Vector2 myGamesScrollVelocity;
	private Vector2 cortexGamesScrollVelocity;
	private float touchTimeMyGames;
	private float touchTimeCortexGames;

	[System.Serializable]
	public class CortexGames
	{
		public string gameName;
		public string sceneToLoad;
		public Texture gameIcon;
	}
	
	private Vector2 cortexGamesScrollPosition;
	
	public List<CortexGames> cortexGames;

	void Start ()
	{
		Init ();

		//set default for true/false toggles
		foreach (MyGames item in myGames)
		{
			// With no user info every game is shown. Otherwise every flag starts false, and only
			// games found in the inventory below are switched on.
			item.show = MCP.userInfo == null ? true : false;
		}

		//check if player has a certain game in their inventory
		if (MCP.userInfo != null)
		{
			foreach (MyGames item in myGames)
			{
				foreach (MCP.MyGames item2 in MCP.userInfo.memberProfile.myInventory.games)
				{
					// Matches by exact gameName text. The inner loop stops at the first match.
					if (item.gameName == item2.gameName)
					{
						item.show = true;
						break;
					}
				}
			}
		}
	}
	
	void Update ()
	{
		UpdateScreen ();

		// The separate fields for each panel keep their touch timing and velocity from frame to
		// frame, so the two scroll areas move independently.
		HandleTouchRects (bottomPanelRect, ref touchTimeMyGames, ref myGamesScrollVelocity, ref myGamesScrollPosition);
		HandleTouchRects (topPanelRect, ref touchTimeCortexGames, ref cortexGamesScrollVelocity, ref cortexGamesScrollPosition);
	}

	public override void DoGUI ()
	{
		// Assigns the screen's skin before any drawing, so the style names used below come from
		// that skin.
		GUI.skin = skin;

		DoSideGizmo (true);
		DoTitleBar (MCP.Text (1700));

		// calc rects
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{	
			screenSize = new Rect (0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect (screenSize.width * 0.025f, screenSize.height * 0.175f, screenSize.width * 0.95f, screenSize.height * 0.35f);
			bottomPanelRect = new Rect (screenSize.width * 0.025f, topPanelRect.y + topPanelRect.height + screenSize.height * 0.04f, screenSize.width * 0.95f, screenSize.height * 0.35f);
			todayButtonScaleTop = topPanelRect.height * 0.75f;
			todayButtonScaleBottom = bottomPanelRect.height * 0.75f;
			// Changes the shared style, but only when the layout is recomputed.
			GUI.skin.FindStyle ("MyGamesTitleText").fontSize = 16; 
		}

		GUI.BeginGroup (topPanelRect);
		GUI.Box (new Rect(0, 0, topPanelRect.width, topPanelRect.height), "", (GUIStyle)"GlassBox");
		GUI.Label (new Rect (topPanelRect.width * 0.013f, 0, screenSize.width * 0.25f, topPanelRect.width * 0.05f), MCP.Text (1701), "MyGamesLabelText");
		// Content width is at least 2000 and grows with the number of icons.
		cortexGamesScrollPosition = GUI.BeginScrollView (new Rect (topPanelRect.width * 0.013f, topPanelRect.width * 0.05f, topPanelRect.width * 0.975f, topPanelRect.height - topPanelRect.width * 0.061f), cortexGamesScrollPosition, new Rect (0, 0, Mathf.Max (2000, 10 + cortexGames.Count * todayButtonScaleTop), topPanelRect.height * 0.6f), true, false);
		// The header strip behind the icons is fixed at 2000 px wide, whatever the content width
		// is.
		GUI.Box (new Rect (0, 0, 2000, topPanelRect.height * 0.66f), "", (GUIStyle)"PopOutGizmo_Header");
		float offsetX = 10;
		foreach (CortexGames item in cortexGames)
		{
			if (DoButton (new Rect (offsetX, topPanelRect.height * 0.05f, todayButtonScaleTop * 0.85f, todayButtonScaleTop * 0.85f), item.gameName, item.gameIcon, (GUIStyle)"MyGamesTitleText", (GUIStyle)"Label"))
			{
				LoadMenu (item.sceneToLoad);
			}
			// Each icon takes one slot. With a slot size of 150 the button is 127.5 px, leaving
			// 22.5 px between icons.
			offsetX += todayButtonScaleTop;
		}
		GUI.EndScrollView ();
		GUI.EndGroup ();

		GUI.BeginGroup (bottomPanelRect);
		GUI.Box (new Rect(0, 0, bottomPanelRect.width, bottomPanelRect.height), "", (GUIStyle)"GlassBox");
		GUI.Label (new Rect (topPanelRect.width * 0.013f, 0, screenSize.width * 0.25f, bottomPanelRect.width * 0.05f), MCP.Text (1700), "MyGamesLabelText");
		// The content width counts only the games that are shown, matching the buttons drawn
		// below.
		myGamesScrollPosition = GUI.BeginScrollView (new Rect (bottomPanelRect.width * 0.013f, bottomPanelRect.width * 0.05f, bottomPanelRect.width * 0.975f, bottomPanelRect.height - bottomPanelRect.width * 0.061f), myGamesScrollPosition, new Rect (0, 0, Mathf.Max (2000, 10 + myGames.FindAll (g => g.show).Count * todayButtonScaleTop), bottomPanelRect.height * 0.6f), true, false);
		GUI.Box (new Rect(0, 0, 2000, bottomPanelRect.height * 0.66f), "", (GUIStyle)"PopOutGizmo_Header");
		float offsetX2 = 10;
		foreach (MyGames item in myGames)
		{
			if (item.show)
			{
				if (DoButton (new Rect (offsetX2, topPanelRect.height * 0.05f, todayButtonScaleBottom * 0.85f, todayButtonScaleBottom * 0.85f), item.gameName, item.gameIcon, (GUIStyle)"MyGamesTitleText", (GUIStyle)"Label"))
				{
					LoadMenu (item.sceneToLoad);
				}
				offsetX2 += todayButtonScaleTop;
			}
		}
		GUI.EndScrollView ();
		GUI.EndGroup ();
	}
}
