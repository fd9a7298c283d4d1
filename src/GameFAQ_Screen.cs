/*
 * Shows a scrolling help list built from the inspector-filled faq_entries, drawing only entries of
 * the client type. Start runs Init, picks the bullet icon by MCP.isJunior, sets the General state
 * and copies the client entries into gameFaqs, which is only serialized to JSON for the log. DoGUI
 * rebuilds the layout rectangles, styles and total content height whenever the screen width
 * changes. It then draws the title bar, side gizmo and backing panel, and in the General state a
 * scroll view that stacks each entry's icon, heading and body text. The height summed on resize
 * must match the per-entry advance in the drawing loop, or the scroll view will not cover the last
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFAQ_Screen : MenuScreen {

	[System.Serializable]
	public class FAQ_Entry {
		public enum FAQ_Type{
			client, 
			mentor, 
			app
		}
		public string title;
		public string text;
		public FAQ_Type faq_type;
	}
	/// <summary>
	/// Untyped title and text pair, filled in Start only to build the JSON written to the log.
	/// </summary>
	public class Game_FAQ{
		public string title;
		public string text;
	}
	/// <summary>
	/// Last layout size; a width of 0 means no layout exists yet, which makes the first DoGUI call
	/// build one.
	/// </summary>
	private Rect screenSize;
	/// <summary>
	/// Content area inside the back panel: 3% in from the left, starting at 10% of the height, 94%
	/// wide, and down to a bottom margin of 2% of the width. At 1000x600 this gives x 30, y 60,
	/// width 940, height 600-60-20=520.
	/// </summary>
	private Rect rightPanelRect;
	private Texture logoutButtonImage;
	private Texture arrowIcon;
	private float logoutButtonScale;
	private enum InternalState {
		General,
		Mentor,
		AppUsage,
	}
	public FAQ_Entry[] faq_entries;
	List<Game_FAQ> gameFaqs;

	GUIStyle textStyle_Head;
	GUIStyle textStyle;
	/// <summary>
	/// Total height of all client headings and texts measured at 87% of the panel width; used as
	/// the scroll view's content height.
	/// </summary>
	float scrollHeight = 0;
	
	//internal mode/state
	InternalState internalState;

	string seconds;
	string minutes;
	string interval_seconds;
	string interval_minutes;

	// Use this for initialization
	void Start () {
		Init();

		if (MCP.isJunior) {
			arrowIcon = Resources.Load ("JrAssets/GUI/icon_insight") as Texture;
		}
		else{
			arrowIcon = Resources.Load ("activityicon_bullet") as Texture;
		}
		
		internalState = InternalState.General;
		gameFaqs = new List<Game_FAQ>();

		// Same client filter as DoGUI, so the log lists exactly the entries that are drawn.
		foreach(FAQ_Entry f in faq_entries){
			if(f.faq_type == FAQ_Entry.FAQ_Type.client){
				Game_FAQ gameFaq_temp = new Game_FAQ();
				gameFaq_temp.title = f.title;
				gameFaq_temp.text = f.text;				
				gameFaqs.Add(gameFaq_temp);
			}
		}

		string json = LitJson.JsonMapper.ToJson(gameFaqs);
		Debug.Log("Json=  " + json);
	}

	void Update () {
		UpdateScreen();
	}

	public override void DoGUI(){
		//on change resolution
		if(screenSize.width == 0 || Screen.width != screenSize.width){
			screenSize = new Rect(0.0f,0.0f,Screen.width,Screen.height);
			
			rightPanelRect =  new Rect(screenSize.width * 0.03f,
			                           screenSize.height * 0.1f,
			                           screenSize.width * 0.94f, 
			                           screenSize.height - screenSize.height * 0.1f - screenSize.width * 0.02f);
			Debug.Log("Hit resize");
			
			// The styles are fetched together with the layout and reused every frame until the
			// next width change.
			textStyle_Head = GUI.skin.GetStyle("Heading1CenterCyan");
			textStyle = GUI.skin.GetStyle("MainLabelLeft");
			
			//Need Dynamic sizes 
			scrollHeight = 0;

			// Adds the heading height and then the text height of each client entry, the same two
			// steps the drawing loop uses to advance _currentH.
			foreach(FAQ_Entry f in faq_entries){
				if(f.faq_type == FAQ_Entry.FAQ_Type.client){
					scrollHeight += textStyle_Head.CalcHeight(new GUIContent(f.title), rightPanelRect.width * 0.87f);
					scrollHeight += textStyle.CalcHeight(new GUIContent(f.text), rightPanelRect.width * 0.87f);
				}
			}
		}
		
		DoTitleBar("Help");
		DoSideGizmo(true);
	
		// The backing panel uses a 2% side margin, so it is slightly wider than rightPanelRect
		// (3%) and frames it.
		GUI.Box(new Rect(new Rect(screenSize.width * 0.02f, 
		                          screenSize.height * 0.1f,
		                          screenSize.width * 0.96f, 
		                          screenSize.height - screenSize.height * 0.1f - screenSize.width * 0.02f)), 
		        					string.Empty, 
		        					"BackPanel");
		
		// Rects inside the group are relative to the panel's top-left corner; GUI.EndGroup at the
		// end closes it on every path.
		GUI.BeginGroup(rightPanelRect);
		
		if(internalState == InternalState.General){
			// This blue tint is in effect while BeginScrollView draws the scroll bars; it is reset
			// to white before the entries are drawn.
			GUI.color = new Color(0.2f,0.66f,1.0f,1.0f); 

			// The view takes the middle 90% of the panel height after a 5% gap; with a 520 panel
			// it starts at y 26 and is 468 high, and it scrolls once scrollHeight is greater than
			// that.
			scrollPosition = GUI.BeginScrollView(new Rect(0,
			                                              rightPanelRect.height * 0.05f, 
			                                              rightPanelRect.width,
			                                              rightPanelRect.height * 0.9f), 
			                                     scrollPosition,
			                                     new Rect(0,
			         				                     0,
			                                             rightPanelRect.width * 0.87f,
			                                             scrollHeight), 
			                                     "VerticalScrollbarWhite",
			                                     "VerticalScrollbarWhite");
								
			GUI.color = Color.white;
			// Running y position inside the scroll content, advanced by each heading and text
			// height so the entries stack without gaps.
			float _currentH = 0;
			for(int i = 0; i < faq_entries.Length; i++){
				FAQ_Entry _entry = faq_entries[i];
				if(_entry.faq_type == FAQ_Entry.FAQ_Type.client){
					GUI.DrawTexture(new Rect(0,
					                         _currentH,
									  Screen.height * 0.05f,
					                         Screen.height * 0.05f),
									  arrowIcon);
					// The heading is shifted right by 5% of the screen width to clear the icon
					// drawn at x 0.
					GUI.Label(new Rect(Screen.width * 0.05f,
					                   _currentH,
					                   rightPanelRect.width * 0.87f,
					                   textStyle_Head.CalcHeight(new GUIContent(_entry.title), rightPanelRect.width * 0.87f)),
					          		   _entry.title,
					          		   textStyle_Head);
					_currentH += textStyle_Head.CalcHeight(new GUIContent(_entry.title), rightPanelRect.width * 0.87f);
					
					// The body text is drawn 90% of the panel wide, but its height is measured at
					// 87%, the same width as in the scrollHeight sum.
					GUI.Label(new Rect(Screen.width * 0.025f,
					                   _currentH,
					                   rightPanelRect.width * 0.9f,
					                   textStyle.CalcHeight(new GUIContent(_entry.text), rightPanelRect.width * 0.87f)),
					          		   _entry.text,
					          		   textStyle);
					_currentH += textStyle.CalcHeight(new GUIContent(_entry.text), rightPanelRect.width * 0.87f);
				}				
			}
			// The scroll view must be closed before GUI.EndGroup so the two begin/end pairs nest
			// correctly.
			GUI.EndScrollView();
		}
		
		GUI.EndGroup();
	}
}
