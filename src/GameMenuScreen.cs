/*
 * Draws the title bar and the slide-in side menu for game screens, using state kept by MenuScreen.
 * Init loads the restart and sound icons after the base setup, so it has to run before DoSideGizmo
 * draws them. The DoTitleBar overloads build on each other: one centers the title, others add
 * right-aligned text, a timer drawn in fixed-width fields, or a star icon left of that timer.
 * DoSideGizmo reads shared fields such as widgetRight, maximize, anchorX, positionVec, trsMatrix
 * and sndManager to place the back button and, when maximized, the restart, sound, help and quit
 * entries. What Restart and Quit do is left to subclasses.
 */
using UnityEngine;
using System;

// GameMenuScreen Class
// 
// A descendant of MenuScreen with the same purpose. The difference is in the enhanced functionality, providing
// specific features for the game bases menus only (like displaying time on the title bar, and so on).
public abstract class GameMenuScreen : MenuScreen
{
	private Texture menuIconRestart;
	private Texture menuIconSoundOn;
	
	public void Init()
	{
		// Base setup runs first; this method only adds the two icons the side menu uses.
		base.Init();
		
		menuIconRestart = Resources.Load("GUI/NewGUI/menu_restart") as Texture;
		menuIconSoundOn = Resources.Load("GUI/NewGUI/menu_soundOn") as Texture;
	}
	
	public void DoTitleBar(string titleLeft)
	{
		// Junior builds use the white heading style and others the cyan one; the same choice is
		// made for the right-hand title.
		GUIStyle tempStyle = GUI.skin.GetStyle(MCP.isJunior ? "Heading1CenterWhite" : "Heading1CenterCyan");
		// Centered: x is half the screen width minus half the text width, and the height is 5% of
		// the screen width. At width 1280 with a text 200 wide, x is 540 and the height is 64.
		Rect tempRect = new Rect(Screen.width * 0.5f - tempStyle.CalcSize(new GUIContent(titleLeft)).x * 0.5f, Screen.height * 0.0f,
		                         tempStyle.CalcSize(new GUIContent(titleLeft)).x, Screen.width * 0.05f);
		GUI.Label(tempRect, titleLeft, tempStyle);
	}
	
	public void DoTitleBar(string titleLeft, string titleRight)
	{
		// The right title uses the same heading style as the left title.
		GUIStyle tempStyle = GUI.skin.GetStyle(MCP.isJunior ? "Heading1CenterWhite" : "Heading1CenterCyan");
		
		DoTitleBar(titleLeft);
		// Right-aligned so its right edge sits at 92% of the width: at 1280 with a title 150 wide,
		// x = 1280 - 102.4 - 150 = 1027.6.
		int titleSize = (int)tempStyle.CalcSize(new GUIContent(titleRight)).x;
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - titleSize, 0.0f, titleSize, Screen.width * 0.05f), titleRight, tempStyle);
	}
	
	public void DoTitleBar(string titleLeft, TimeSpan t)
	{
		DoTitleBar(titleLeft);
		// Each field is measured with fixed samples instead of the live digits, so the label
		// widths stay the same as the time changes and the timer does not shift; sizes[5] holds
		// the total.
		int[] sizes = new int[] {
			(int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent("Time:i")).x,
			(int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent("88")).x,
			(int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(":88")).x,
			(int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(":88")).x,
			(int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent(":888")).x,
			0
		};
		// The total width right-aligns the whole timer at 92% of the width; each later label's x
		// adds the widths of the labels before it.
		sizes[5] = sizes[0] + sizes[1] + sizes[2] + sizes[3] + sizes[4]; 
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - sizes[5], 0.0f, sizes[0], Screen.width * 0.05f), "Time: ", GUI.skin.GetStyle("Heading1CenterCyan"));
		// D2 pads to two digits and only the Hours component is shown, so a span of 25 hours
		// prints 01; D3 prints 5 ms as 005.
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - sizes[5] + sizes[0], 0.0f, sizes[1], Screen.width * 0.05f), String.Format("{0:D2}", t.Hours), GUI.skin.GetStyle("Heading1CenterCyan"));
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - sizes[5] + sizes[0] + sizes[1], 0.0f, sizes[2], Screen.width * 0.05f), String.Format(":{0:D2}", t.Minutes), GUI.skin.GetStyle("Heading1CenterCyan"));
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - sizes[5] + sizes[0] + sizes[1] + sizes[2], 0.0f, sizes[3], Screen.width * 0.05f), String.Format(":{0:D2}", t.Seconds), GUI.skin.GetStyle("Heading1CenterCyan"));
		GUI.Label(new Rect(Screen.width - Screen.width * 0.08f - sizes[5] + sizes[0] + sizes[1] + sizes[2] + sizes[3], 0.0f, sizes[4], Screen.width * 0.05f), String.Format(":{0:D3}", t.Milliseconds), GUI.skin.GetStyle("Heading1CenterCyan"));
	}
	
	public void DoTitleBar(string titleLeft, TimeSpan t, Texture star)
	{
		DoTitleBar(titleLeft, t);
		// The star's offset is measured on the whole timer string as one piece, and the star is
		// placed a further 4% of the width to its left.
		int timeSize = (int)GUI.skin.GetStyle("Heading1CenterCyan").CalcSize(new GUIContent("Time:i88:88:88:888")).x;
		GUI.DrawTexture(new Rect(Screen.width - Screen.width * 0.08f - timeSize - Screen.width * 0.04f, Screen.width * 0.005f, Screen.width * 0.04f, Screen.width * 0.04f), star);
	}
	
	public void DoSideGizmo()
	{
		Texture menuIconBackTemp;
			
		// An override texture, when set, takes precedence over the default back image.
		if (backButtonImageOverride != null) menuIconBackTemp = backButtonImageOverride;
		else menuIconBackTemp = backButtonImage;
			
		// widgetRight picks the side: when false, the anchor is 0 and the back button sits
		// top-right; when true, the anchor is 1.25x the width and the back button sits top-left.
		// The button is skipped when there is no previous menu or a main screen is loaded.
		if (!widgetRight)
		{
			anchorX = 0.0f;
			if (lastMenuScreen != null && Application.loadedLevelName != "Main_Screen" && Application.loadedLevelName != "Main_Screen_Blank")
				if (DoButton(new Rect(Screen.width - Screen.width * 0.05f, Screen.height * 0.01f, Screen.width * 0.04f, Screen.width * 0.04f),
				             menuIconBackTemp, "TransparentButton"))
					Back();
		}
		
		else
		{
			anchorX = Screen.width + Screen.width * 0.25f;
			if (lastMenuScreen != null && Application.loadedLevelName != "Main_Screen" && Application.loadedLevelName != "Main_Screen_Blank")
				if (DoButton(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.width * 0.04f, Screen.width * 0.04f),
				             menuIconBackTemp, "TransparentButton"))
					Back();
		}
		
		// When maximized, the panel is drawn under trsMatrix and the entries sit at fixed offsets
		// from the bottom: y = height - (width*0.024*k + height*0.06) with k = 11, 8.5, 3.5, 1. At
		// 1280x720, restart lands at y 338.88.
		if (maximize)
		{
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = true;
			GUI.matrix = trsMatrix;
			GUI.DrawTexture(new Rect(anchorX - Screen.width * 0.25f, 0.0f, Screen.width * 0.3f, Screen.height), sideGizmoBackground);
			
			// Draw restart button
			GUI.DrawTexture(new Rect(anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 11 + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f),
			                menuIconRestart, ScaleMode.ScaleToFit);
			// Each entry has two buttons, the icon square and the text label, and either one
			// triggers the action.
			if (DoButton(new Rect(anchorX - Screen.width * 0.23f, Screen.height - (Screen.width * 0.024f * 11 + Screen.height * 0.06f), Screen.width * 0.05f, Screen.width * 0.05f),
			             string.Empty, "MainLabelLeftWhite") || DoButton(new Rect(anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 11 + Screen.height * 0.06f), Screen.width * 0.33f, Screen.height * 0.05f),
			                                                                 "RESTART", "MainLabelLeftWhite"))
			{
				Restart();
			}
			
			// Draw sound on/off button
			GUI.DrawTexture(new Rect(anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f),
			                menuIconSoundOn, ScaleMode.ScaleToFit);
			// Sound effects and background music are switched together, and the label shows the
			// current state before the click.
			if (sndManager.GetSoundEnabled())
			{
				if (DoButton(new Rect(anchorX - Screen.width * 0.23f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.05f, Screen.width * 0.05f),
				             string.Empty, "MainLabelLeftWhite") || DoButton(new Rect(anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.33f, Screen.height * 0.05f),
				                                                                 "SOUNDS: ON", "MainLabelLeftWhite"))
				{
					sndManager.SetSoundEnabled(false);
					sndManager.SetBackgroundMusicEnabled(false);
				}
			}
			
			else
			{
				if (DoButton(new Rect(anchorX - Screen.width * 0.23f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.05f, Screen.width * 0.05f),
				             string.Empty, "MainLabelLeftWhite") || DoButton(new Rect(anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.33f, Screen.height * 0.05f),
				                                                                 "SOUNDS: OFF", "MainLabelLeftWhite"))
				{
					sndManager.SetSoundEnabled(true);
					sndManager.SetBackgroundMusicEnabled(true);
				}
			}				
			
			// Draw help button
			GUI.DrawTexture(new Rect(anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 3.5f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f),
			                menuIconHelp, ScaleMode.ScaleToFit);
			if (DoButton(new Rect(anchorX - Screen.width * 0.23f, Screen.height - (Screen.width * 0.024f * 3.5f + Screen.height * 0.06f), Screen.width * 0.05f, Screen.width * 0.05f),
			             string.Empty, "MainLabelLeftWhite") || DoButton(new Rect(anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 3.5f + Screen.height * 0.06f), Screen.width * 0.33f, Screen.height * 0.05f),
			                                                                 "HELP", "MainLabelLeftWhite"))
			{
				// Help opens the same FAQ_Screen menu from every game.
				LoadMenu("FAQ_Screen");
			}
			
			// Draw quit button
			GUI.DrawTexture(new Rect(anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 1.0f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f),
			                menuIconLogout, ScaleMode.ScaleToFit);
			if (DoButton(new Rect(anchorX - Screen.width * 0.23f, Screen.height - (Screen.width * 0.024f * 1.0f + Screen.height * 0.06f), Screen.width * 0.05f, Screen.width * 0.05f),
			             string.Empty, "MainLabelLeftWhite") || DoButton(new Rect(anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 1.0f + Screen.height * 0.06f), Screen.width * 0.33f, Screen.height * 0.05f),
			                                                                 "QUIT GAME", "MainLabelLeftWhite"))
			{
				Quit();
			}
		}
			
		else
		{
			// When not maximized, the gizmo is marked hidden with the previous visibility saved,
			// and trsMatrix is set again so the boxes below use the same transform in both
			// branches.
			GUI.matrix = Matrix4x4.identity;
			
			// ajustare:
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = false;
			if (positionVec.x > -1.0f)
			{
				prevIsSideGizmoVisible = isSideGizmoVisible;
				isSideGizmoVisible = false;
			}	
			GUI.matrix = trsMatrix;
		}
		
		// Draw menu icon and title bar (2nd part)
		GUI.Box(new Rect(anchorX - Screen.width * 0.25f, 0.0f, Screen.width * 0.25f, Screen.height), string.Empty, "MainLabelCenter");
		// The header strip grows with positionVec.magnitude minus 5% of the width, capped at 20%:
		// at 1280 with a magnitude of 200, min(256, 136) gives 136.
		GUI.Box(new Rect(anchorX - Screen.width * 0.25f, 0.0f, Mathf.Min(Screen.width * 0.20f, positionVec.magnitude - Screen.width * 0.05f), Screen.width * 0.05f),
		        string.Empty, "MainLabelCenter");
		GUI.Box(new Rect(anchorX - Screen.width * 0.22f, Screen.height * 0.015f, Screen.width * 0.2f, Screen.width * 0.05f), "MENU", "Heading1LeftWhite");
	}
	
	/// <summary>
	/// Called from the side menu's RESTART and QUIT GAME entries; each game screen supplies its own
	/// behaviour.
	/// </summary>
	protected abstract void Restart();
	
	protected abstract void Quit();
}
