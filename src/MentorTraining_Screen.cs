/*
 * Draws the Mentor Training screen with Unity's immediate-mode GUI. It has a right panel whose
 * content depends on internalState and a left column of three tab buttons that switch that state.
 * In the General state, each entry of training_entry is laid out as a stage icon along a snaking
 * three-column path, with arrows between stages and a mentor badge after the last one. Panel
 * rectangles are cached and rebuilt when the screen width changes. scrollHeight carries the
 * content height measured in one frame into the next frame's scroll view.
 */
using UnityEngine;

//===================================================================================================================
/// <summary>
/// This class manages the user interface and functionality on the Screen/Popup named Mentor Training.
/// </summary>

public class MentorTraining_Screen : MenuScreen {
	
    /// <summary>
    /// Cached layout rectangles and sizes, all fractions of the screen, rebuilt together in DoGUI
    /// whenever the cached width no longer matches Screen.width.
    /// </summary>
    private Rect screenSize;
    private Rect leftPanelRect;
    private Rect rightPanelRect;
    private Texture logoutButtonImage;
    private Texture rightArrowIcon;
    private Texture leftArrowIcon;
    private Texture downArrowIcon;
    private Texture mentorIcon;
    private float logoutButtonScale;
    private float teamButtonsWidth;
    private float courseButtonWidth;
    private float bottomPanelSpacer;
    /// <summary>
    /// Selects which content the right panel draws and which left-column button shows as selected;
    /// Start sets General.
    /// </summary>
    public enum InternalState {General, Mentor, AppUsage};
	
    /// <summary>
    /// Serializable so the array of entries can be edited in the Unity inspector; DoCourseIcon
    /// reads completed to choose between the ticked and the empty box texture.
    /// </summary>
    [System.Serializable]
	public class TrainingElement
	{
		public int level;
		public bool completed;
		public string title;
		public string text;
		public string video;
		public string notes;
		public string test;
	}
	
	/// <summary>
	/// Each element becomes one numbered stage, in array order, starting at Stage 1. With an empty
	/// array only the mentor badge is drawn, in the first slot, and the measured height is one row
	/// step.
	/// </summary>
	public TrainingElement[] training_entry;
	
	/// <summary>
	/// Content height of the General view, written at the end of one frame's drawing and read by
	/// the next frame's scroll view; it is set to 0 on every tab change and to 2000 after a resize.
	/// </summary>
	private float scrollHeight;
	public InternalState internalState;

//-----------------------------------------------------------------------------
	
	private void Start () {
		Init();	
		// Resources.Load with an as Texture cast yields null when the asset is missing or is not a
		// texture.
		rightArrowIcon  	= Resources.Load("right_arrow") as Texture;
		leftArrowIcon  		= Resources.Load("left_arrow") as Texture;
		downArrowIcon  		= Resources.Load("down_arrow") as Texture;
		tickBoxIcon  		= Resources.Load("tickbox") as Texture;
		tickBoxCheckIcon	= Resources.Load("tickbox_tick") as Texture;
		mentorIcon			= Resources.Load("GUI/mentor_badge") as Texture;
		internalState 		= InternalState.General;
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
				
		// Set up the main areas.
		if(screenSize.width == 0 || Screen.width != screenSize.width) {	
			// A default Rect has width 0, so this block runs on the first frame and again whenever
			// the screen width changes. Example on 1000x800: rightPanelRect is (300,140,600,600),
			// courseButtonWidth is 120 and the stage column step is 0.33*600 = 198.
			screenSize 				= new Rect(0,0,Screen.width, Screen.height);
			leftPanelRect 			= new Rect(screenSize.width*0.12f, screenSize.height*0.225f, screenSize.width*0.175f, screenSize.height*0.75f);
			rightPanelRect 			= new Rect(screenSize.width*0.3f, Screen.height*0.175f, screenSize.width*0.6f, screenSize.height*0.75f);
			teamButtonsWidth 		= leftPanelRect.width * 0.95f;
			courseButtonWidth		= rightPanelRect.width * 0.2f;
			bottomPanelSpacer 		= rightPanelRect.height*0.09f;
			
			Debug.Log("Hit resize");
			// A large starting height keeps the first General frame scrollable until the real
			// height has been measured.
			scrollHeight = 2000f;
		}
		
		/// Draw the background, header and small gizmo.
		DoTitleBar("Mentor Training");
		DoSideGizmo(true);
		
		GUI.Box(new Rect(screenSize.width*0.11f, screenSize.height*0.15f, screenSize.width*0.8f, screenSize.height*0.825f), string.Empty, "GlassBox");	
		GUI.Box(rightPanelRect, string.Empty, "PopOutGizmo_Header");
		
		/// Right panel.
		GUI.BeginGroup(rightPanelRect);
		
		if(internalState == InternalState.General) {
			
			// The content rect uses the measured height only when it exceeds the 90% viewport;
			// otherwise the content equals the viewport, so there is nothing to scroll.
			if(scrollHeight > rightPanelRect.height * 0.9f) {
				scrollPosition = GUI.BeginScrollView (new Rect (0, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect (0, 0, rightPanelRect.width * 0.87f, scrollHeight), false, true);
			} else {
				scrollPosition = GUI.BeginScrollView (new Rect(0,rightPanelRect.height * 0.05f,rightPanelRect.width,rightPanelRect.height*0.9f), scrollPosition, new Rect(0,0,rightPanelRect.width*0.87f,rightPanelRect.height*0.9f), false, true);
			}
				
			float offsetY 	= 0;
			float offsetX 	= rightPanelRect.width*0.05f;
			int countStep 	= 0;
			
			// flip marks rows that run right to left, and countStep holds the stage's position 0
			// to 2 within its row.
			bool flip 		= false;
			
			int stageIndex = 0;
			
			// Snake layout, traced with column step s = 0.33*width: stages 1 to 3 sit at x 0.05w,
			// 0.38w and 0.71w, with right arrows after the first two and a down arrow under the
			// third. The row then advances, flip turns on and offsetX drops to 0.38w, so stages 4
			// to 6 are drawn at offsetX+s, that is 0.71w, 0.38w and 0.05w, with left arrows. After
			// stage 6, offsetX is -0.28w, and the switch back to adding s returns it to 0.05w.
			foreach(TrainingElement t in training_entry) {
				stageIndex++;
				if(flip == false) {
					DoCourseIcon(offsetX, offsetY, stageIndex, t.completed);
				}
				else {
					DoCourseIcon(offsetX+(rightPanelRect.width*0.33f), offsetY, stageIndex, t.completed);
				}
				
				if(countStep < 2) {
					if(flip == false) {
						GUI.DrawTexture(new Rect(offsetX+(courseButtonWidth*1.15f), offsetY+(courseButtonWidth*0.25f), courseButtonWidth*0.33f, courseButtonWidth*0.33f), rightArrowIcon);
					}
					else {
						GUI.DrawTexture(new Rect(offsetX+(courseButtonWidth*1.15f), offsetY+(courseButtonWidth*0.25f), courseButtonWidth*0.33f, courseButtonWidth*0.33f), leftArrowIcon);
					}
				}
				else {
					if(flip == false) {
						GUI.DrawTexture(new Rect((offsetX+(courseButtonWidth*0.5f)), offsetY+(courseButtonWidth*1.15f), courseButtonWidth*0.33f, courseButtonWidth*0.33f), downArrowIcon);
					}
					else {
						// In right-to-left rows the third stage always lands in the left column,
						// so the down arrow uses a fixed x instead of offsetX.
						GUI.DrawTexture(new Rect((courseButtonWidth*0.5f), offsetY+(courseButtonWidth*1.15f), courseButtonWidth*0.33f, courseButtonWidth*0.33f), downArrowIcon);
					}
				}
				
				countStep++;
				
				if(countStep > 2) {
					offsetY += rightPanelRect.width*0.33f;
					countStep = 0;
					flip = !flip;
				}
				
				if(flip == false) {
					offsetX += rightPanelRect.width*0.33f;
				}
				else {
					offsetX -= rightPanelRect.width*0.33f;
				}
			}
			
			// After the loop, offsetX and offsetY already point at the slot following the last
			// stage, so the badge takes that slot.
			GUI.DrawTexture(new Rect(offsetX+(courseButtonWidth*0.2f), offsetY, courseButtonWidth*0.6f, courseButtonWidth*0.6f), mentorIcon);
			
			// One more row step past the badge gives the total content height, which the next
			// frame's scroll view uses.
			offsetY += rightPanelRect.width*0.33f;
			scrollHeight = offsetY;
			
			
			GUI.EndScrollView();
		}
		
		if(internalState == InternalState.Mentor) {
						
			if(scrollHeight > rightPanelRect.height * 0.9f) {
				scrollPosition = GUI.BeginScrollView (new Rect (0, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect (0, 0, rightPanelRect.width * 0.87f, scrollHeight), false, true);
			} else {
				scrollPosition = GUI.BeginScrollView (new Rect(0,rightPanelRect.height * 0.05f,rightPanelRect.width,rightPanelRect.height*0.9f), scrollPosition, new Rect(0,0,rightPanelRect.width*0.87f,rightPanelRect.height*0.9f), false, true);
			}

			float offsetY 	= 0;
			// This state draws no content, so scrollHeight drops to 0 and the next frame falls
			// back to the viewport-sized content rect.
			scrollHeight = offsetY;
			
			GUI.EndScrollView();
		}
		
		if(internalState == InternalState.AppUsage) {
						
			if(scrollHeight > rightPanelRect.height * 0.9f) {
				scrollPosition = GUI.BeginScrollView (new Rect (0, rightPanelRect.height * 0.05f, rightPanelRect.width, rightPanelRect.height * 0.9f), scrollPosition, new Rect (0, 0, rightPanelRect.width * 0.87f, scrollHeight), false, true);
			} else {
				scrollPosition = GUI.BeginScrollView (new Rect(0,rightPanelRect.height * 0.05f,rightPanelRect.width,rightPanelRect.height*0.9f), scrollPosition, new Rect(0,0,rightPanelRect.width*0.87f,rightPanelRect.height*0.9f), false, true);
			}

			float offsetY 	= 0;
			
			// Same as the Mentor state: no content, so the next frame uses the viewport-sized
			// content rect.
			scrollHeight = offsetY;
			
			GUI.EndScrollView();
		}
		
		GUI.EndGroup();
		
		// Left panel.
		GUI.BeginGroup(leftPanelRect);
		
			if(internalState == InternalState.General) {
				// Each tab button is drawn with SelectedButton while its state is active, where a
				// click does nothing. Otherwise it uses RedButton, and a click switches state and
				// zeroes scrollHeight so the previous view's height is not reused. Buttons sit at
				// 0, 1.5 and 3 times bottomPanelSpacer, leaving half-button gaps.
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, 0, teamButtonsWidth, bottomPanelSpacer), "Training Course", "SelectedButton", true)) {
					
				}
			}
			else {
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, 0, teamButtonsWidth, bottomPanelSpacer), "Training Course", "RedButton", true)) {
					scrollHeight = 0;
					internalState = InternalState.General;
				}
			}
			
			if(internalState == InternalState.Mentor) {
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*1.5f, teamButtonsWidth, bottomPanelSpacer), "Mentor Profile", "SelectedButton", true)) {
					
				}
			}
			else {
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*1.5f, teamButtonsWidth, bottomPanelSpacer), "Mentor Profile", "RedButton", true)) {
					scrollHeight = 0;
					internalState = InternalState.Mentor;
				}
			}

			if(internalState == InternalState.AppUsage) {
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*3, teamButtonsWidth, bottomPanelSpacer), "Payment Details", "SelectedButton", true)) {
					
				}
			}
			else {
				if(DoButton(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f, bottomPanelSpacer*3, teamButtonsWidth, bottomPanelSpacer), "Payment Details", "RedButton", true)) {
					scrollHeight = 0;
					internalState = InternalState.AppUsage;
				}
			}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Draws one square stage button of courseButtonWidth, a tick box centred in its top 60% (inset
	/// 0.2, size 0.6) and a Stage label below it starting at 0.65; completed only changes which box
	/// texture is shown.
	/// </summary>
	private void DoCourseIcon(float offsetX, float offsetY, int trainingIndex, bool completed) {
		if(completed == true) {
			if(DoButton(new Rect(offsetX, offsetY, courseButtonWidth, courseButtonWidth), " ")){
			}
			
			GUI.DrawTexture(new Rect(offsetX+(courseButtonWidth*0.2f), offsetY, courseButtonWidth*0.6f, courseButtonWidth*0.6f), tickBoxCheckIcon);
			GUI.Label(new Rect(offsetX, offsetY+(courseButtonWidth*0.65f), courseButtonWidth, courseButtonWidth*0.4f), "Stage "+trainingIndex);
		}
		else {
			if(DoButton(new Rect(offsetX, offsetY, courseButtonWidth, courseButtonWidth), " ")){
			}
			
			GUI.DrawTexture(new Rect(offsetX+(courseButtonWidth*0.2f), offsetY, courseButtonWidth*0.6f, courseButtonWidth*0.6f), tickBoxIcon);
			GUI.Label(new Rect(offsetX, offsetY+(courseButtonWidth*0.65f), courseButtonWidth, courseButtonWidth*0.4f), "Stage "+trainingIndex);
		}
	}
}
