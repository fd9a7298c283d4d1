/*
 * Draws a two-panel Mentor Training menu with Unity's immediate-mode GUI: a large left area
 * holding a header box, and a right column of six buttons. Each button leaves this screen by
 * loading another scene through Application.LoadLevel. Layout rectangles are cached and rebuilt on
 * the first frame or when the screen width changes, and all positions are fractions of the screen
 * size.
 */
using UnityEngine;

//===================================================================================================================
/// <summary>
/// This class manages the user interface and functionality on the Screen/Popup named Mentor Training.
/// </summary>

public class Training_MTP : MenuScreen {
	
    private Rect screenSize;
    private Rect leftPanelRect;
    private Rect rightPanelRect;
    private Texture logoutButtonImage;
    private float logoutButtonScale;
    private float teamButtonsWidth;
    private float bottomPanelSpacer;
    private enum InternalState {course, profile, training, payment };

//-----------------------------------------------------------------------------
	
	private void Start () {
		Init();	
	}

//-----------------------------------------------------------------------------
	
	/// <summary>
	/// We have to chek the data on each game frame.
	/// </summary>
	private void Update () {
		UpdateScreen();
	}
	
//-----------------------------------------------------------------------------
	
	public override void DoGUI () {
		
		/// Draw the background, header and small gizmo.
		DoTitleBar("Mentor Training");
		DoSideGizmo(true);
		// Set up the main areas.
		if(screenSize.width == 0 || Screen.width != screenSize.width) {	
			// A default Rect has width 0, so this runs on the first frame. Example on 1000x800:
			// leftPanelRect is (110,80,500,600), rightPanelRect is (640,180,250,600), the button
			// width is 237.5 and bottomPanelSpacer is 54.
			screenSize 					= new Rect(0,0,Screen.width, Screen.height);
			leftPanelRect 				= new Rect(screenSize.width*0.11f, screenSize.height*0.1f, screenSize.width*0.5f, screenSize.height*0.75f);
			
			rightPanelRect 				= new Rect(screenSize.width*0.64f, screenSize.height*0.225f, screenSize.width*0.25f, screenSize.height*0.75f);
			teamButtonsWidth 			= rightPanelRect.width * 0.95f;
			bottomPanelSpacer 			= rightPanelRect.height*0.09f;
			
			Debug.Log("Hit resize");
		}
		
		// The glass backdrop is anchored at the left panel's corner and spans 80% of the screen
		// width and 87.5% of its height, so it sits behind both panels.
		GUI.Box(new Rect(leftPanelRect.x, leftPanelRect.y, screenSize.width*0.8f, screenSize.height*0.875f), string.Empty, "GlassBox");
		
		// 1st Left Panel.
		GUI.BeginGroup(leftPanelRect);
			// Group coordinates are relative to leftPanelRect, so this box starts 64% of the way
			// down that panel.
			GUI.Box(new Rect(leftPanelRect.width*0.02f, leftPanelRect.height*0.64f, Screen.width*0.54f, Screen.height*0.24f), string.Empty, "PopOutGizmo_Header");
		GUI.EndGroup();
		
		
		// 2nd Right Panel.
		GUI.BeginGroup(rightPanelRect);
			// Buttons are centred in the panel and stacked at multiples of bottomPanelSpacer (0,
			// 1.5, 3, 4.5 and 6), leaving half-button gaps.
			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, 0, teamButtonsWidth, bottomPanelSpacer), "Resources", "RedButton", true)) {
				Application.LoadLevel("TeamResources_Screen");
			}
							
			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*1.5f, teamButtonsWidth, bottomPanelSpacer), "Snapshot", "RedButton", true)) {
				Application.LoadLevel("Snapshot");
			}

			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*3, teamButtonsWidth, bottomPanelSpacer), "Free Insight", "RedButton", true)) {
				Application.LoadLevel("MyZing_Screen");
			}

			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*4.5f, teamButtonsWidth, bottomPanelSpacer), "Payment", "RedButton", true)) {
				Application.LoadLevel("MyZing_Screen");
			}
							
			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*6, teamButtonsWidth, bottomPanelSpacer), "Tutorial", "RedButton", true)) {
				Application.LoadLevel("MyZing_Screen");
			}

			// Close sits lower, at 8 spacers, and uses the BlueButton style to set it apart from
			// the navigation buttons above.
			if(DoButton(new Rect(rightPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*8, teamButtonsWidth, bottomPanelSpacer), "Close", "BlueButton", true)) {
				Application.LoadLevel("MyZingTeam_Screen");
			}
		GUI.EndGroup();
		
	}
};
