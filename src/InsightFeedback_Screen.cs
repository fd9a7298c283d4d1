/*
 * Shows a user's insight history, a graph with score totals and calibration dials for one chosen
 * entry, and a detailed text report with tips, all drawn each frame through the immediate-mode
 * GUI. DoGUI acts as a state machine on the static internalState. Loading starts one download
 * through MCP, waits until MCP.isTransmitting clears, then turns the JSON into parallel per-entry
 * arrays. History lists the entries, Graph draws the selected one, and DetailedReport shows its
 * text. Each forward move pushes the current state onto prevStates, and Back pops that stack, so
 * every screen reads selectedHistoryEntry as an index into the same-length insightData and
 * currentInsightData arrays.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A menu screen driven by DoGUI, with Update advancing shared screen logic and touch handling
/// between GUI passes. Most state lives in instance fields, but the current and last states are
/// static, so they are shared by every instance of this class.
/// </summary>
public class InsightFeedback_Screen : MenuScreen 
{
	/// <summary>
	/// Top-level views that DoGUI switches on. Loading moves to History, or straight to Graph for a
	/// user's first insight. History and Graph lead on to Graph and DetailedReport, and Back
	/// returns along prevStates.
	/// </summary>
	public enum InternalState
	{
		Loading,
		History,
		Graph,
		Dials,
		DetailedReport,
		ZingTips
	}
	
	/// <summary>
	/// Which tab the DetailedReport view shows. It is static and is not reset in Start, so the tab
	/// chosen last stays selected the next time the report opens.
	/// </summary>
	public enum ReportInternalState
	{
		Report,
		ZingTips
	}
	
	/// <summary>
	/// Zero width means no layout has been computed yet; DoGUI rebuilds every panel rectangle when
	/// this is zero or when Screen.width changes.
	/// </summary>
	private Rect screenSize;
	/// <summary>
	/// Panel rectangles are fractions of the screen size. For example, on a 1920-wide screen
	/// leftPanelRect starts at x = 115.2 and is 864 wide.
	/// </summary>
	private Rect	leftPanelRect;
	private Rect	rightDialPanelRect;
	private Rect	leftScrollPanelRect;
	private Rect	rightPanelRect;
	
	private Rect	altLeftPanelRect;
	private Rect	altRightPanelRect;
	
	private Rect	botRightPanelRect;
	private Rect	dialPanelRect;
	private Rect	botLeftPanelRect;
	
	private Texture			logoutButtonImage;
	private Texture			resourcesIconImage;
	private Texture			viewReportButtonImage;
	private Texture			currentMonthScoreImage;
	private Texture			totalScoreUnderlineImage;
	private Texture			graphDial;
	private Texture			insightChartHelp;
	
	/// <summary>
	/// Sizes taken from the layout: teamButtonsWidth sets the width of the report-tab buttons, and
	/// bottomPanelSpacer sets their height and vertical spacing.
	/// </summary>
	private float			logoutButtonScale;
	private float			teamButtonsWidth;
	private float			bottomPanelSpacer;
	
	//Testing
	private bool			showFirstLaunchInfo;
	private int				firstLaunchInfoState;
	
	/// <summary>
	/// Draws the component graph and dials, plays their sounds, and reports graphFinished, which
	/// gates the animated totals.
	/// </summary>
	public Graph_API.GraphRect	graphRect;
	/// <summary>
	/// Passed to DrawGraph on every Graph frame. They are set only by the ShowGraph, PauseGraph and
	/// HideBoxAfter coroutines.
	/// </summary>
	private bool				startGraph, pauseGraph;
	/// <summary>
	/// Content height of the DetailedReport scroll view, measured on one frame and used as the
	/// scroll extent on the next. A layout rebuild sets it back to zero.
	/// </summary>
	private float				scrollHeight;
	/// <summary>
	/// Index into insightHistory, insightData.insightData and currentInsightData.currentInsightData
	/// at once. All three arrays are built with the same length and order, so one index selects the
	/// same entry in each.
	/// </summary>
	private int					selectedHistoryEntry;
	private char[]				descCharsToTrim;
	
	private string				mainTitle;
	/// <summary>
	/// Animation state for the totals under the graph. totalScale and totalScaleFade grow from 0
	/// toward 1 through ScaleTotals and scale the shown numbers and their alpha. totalsFinished
	/// becomes true once the finished timer passes 7.5 seconds.
	/// </summary>
	private float				totalScale;
	private float				totalScaleTimer;
	private float				totalScaleFade;
	private float				totalScaleFadeTimer;
	private bool				totalsFinished;
	private float				totalScaleFinishedTimer;
	
	/// <summary>
	/// Height the history rows took on the previous frame. History uses it to decide whether the
	/// scroll content must be taller than the panel.
	/// </summary>
	private float				scrollAreaHeight;
	
	/// <summary>
	/// Back stack of views. A forward move adds the view being left, and Back removes and restores
	/// the most recent one. When the stack is empty, Back falls through to the base screen.
	/// </summary>
	private List<InternalState> prevStates;
	
	//Data
	public History_Entry[]			insightHistory;
	/// <summary>
	/// Makes sure the Loading state starts the download coroutine only once, even though DoGUI runs
	/// many times while the request is in flight. It is cleared once transmission ends.
	/// </summary>
	private bool					isDownloading;
	public 	InsightHistory			insightData;
	public 	CurrentInsightHistory	currentInsightData;
	/// <summary>
	/// Static, so the current view is shared across instances and outlives this object. Start sets
	/// it back to Loading each time the screen starts.
	/// </summary>
	public static InternalState		internalState;
	public static InternalState		lastInternalState;
	public static ReportInternalState	reportInternalState;
	
	string seconds;
	string minutes;
	string interval_seconds;
	string interval_minutes;
	
	[Serializable]
	public class History_Entry
	{
		public string name;
		public string date;
		public bool completed;
		public bool compare;
		public string insightNumber;
	}
	
	[Serializable]
	public class InsightHistory
	{
		public InsightData[] insightData;
	}
	
	[Serializable]
	public class CurrentInsightHistory
	{
		public CurrentInsightData[] currentInsightData;
	}
	
	[Serializable]
	public class InsightData
	{	
		public string 		DateStamp {get;set;}
		public string		Insight_Number {get;set;}
		public string		CourseName {get;set;}
		public string		OpeningStatement {get;set;}
		public List<string> ComponentNames {get;set;}
		public List<string> ComponentDescription {get;set;}
		public List<double>	ComponentScore {get;set;}
		public List<string>	InitialFeedback {get;set;}
		public List<string> ComponentGroupID {get;set;}
		public string		ZingTipCat1 {get;set;}
		public string		ZingTips1 {get;set;}
		public string		ZingTipCat2 {get;set;}
		public string		ZingTips2 {get;set;}
		public string		ZingTipCat3 {get;set;}
		public string		ZingTips3 {get;set;}
		public string		ReactionSpeed_Score {get;set;}
		public string		ReactionSpeed_Min {get;set;}
		public string		ReactionSpeed_Max {get;set;}
		public string		Balance_Score {get;set;}
		public string		Balance_Min {get;set;}
		public string		Balance_Max {get;set;}
		public string		APS_Score {get;set;}
		public string 		APS_Min {get;set;}
		public string		APS_Max {get;set;}
		public string		VPS_Score {get;set;}
		public string		VPS_Min {get;set;}
		public string		VPS_Max {get;set;}
		public string		BalanceName {get;set;}
		public string		BalanceDesc {get;set;}
		public string		ReactName {get;set;}
		public string		ReactDesc {get;set;}
		public string		APSName {get;set;}
		public string		APSDesc {get;set;}
		public string		VPSName {get;set;}
		public string		VPSDesc {get;set;}
		public string		Group1Name {get;set;}
		public string		Group1Desc {get;set;}
		public string		Group2Name {get;set;}
		public string		Group2Desc {get;set;}
		public string		Group3Name {get;set;}
		public string		Group3Desc {get;set;}
		public double		WorkingMemoryScore {get;set;}
		public string		WorkingMemoryDesc {get;set;}
	}
	
	
	[Serializable]
	public class CurrentInsightData
	{
		/// <summary>
		/// Only DateStamp is copied during loading; Date is never assigned in the shown code.
		/// </summary>
		public string		DateStamp {get;set;}
		public DateTime		Date {get;set;}
		public string		Insight_Number {get;set;}
		public string		CourseName {get;set;}
		public string		OpeningStatement {get;set;}
		
		public List<InsightComponent> ComponentList {get;set;}
		/// <summary>
		/// The sum of score × 6 / 12 × 20 over all components, which works out to ten times the
		/// summed raw scores. Example: components scoring 4.5 and 3 give 45 + 30 = 75.
		/// </summary>
		public float		ComponentTotalScore {get;set;}
		public string		ZingTips1 {get;set;}
		public string		ZingTips2 {get;set;}
	}
	
	[Serializable]
	public class InsightComponent
	{
		public string		ComponentNames {get;set;}
		public string		ComponentDescription {get;set;}
		public double		ComponentScore {get;set;}
		public string		InitialFeedback {get;set;}
		public double		FirstInsightScore {get;set;}	
	}
	
	/// <summary>
	/// Stops any sounds the graph is playing, so they do not go on after the screen is destroyed.
	/// </summary>
	public void OnDestroy()
	{
		Debug.Log("Stopping graph sounds");
		graphRect.StopGraphSounds();
	}
	
	
	/// <summary>
	/// Runs the base Init, loads the textures used by the Graph and Dials views, and resets the
	/// view to Loading with an empty back stack. The download itself is started later, from DoGUI.
	/// </summary>
	void Start()
	{
		Init ();
		isPopUpVisible = false;
		
		viewReportButtonImage 		= Resources.Load("right_arrow") as Texture;
		resourcesIconImage			= Resources.Load("icon_resources") as Texture;
		currentMonthScoreImage 		= Resources.Load("Graphs/insightchart_prog") as Texture;
		totalScoreUnderlineImage 	= Resources.Load("Graphs/insightchart_bg") as Texture;
		graphDial					= Resources.Load("Graphs/Dials/dial") as Texture;
		insightChartHelp			= Resources.Load("Graphs/insightchart_help") as Texture;
		
		mainTitle 					= MCP.Text(StringNames.NAV_MENU_INSIGHT);
		
		internalState				= InternalState.Loading;
		lastInternalState			= internalState;
		scrollPosition				= Vector2.zero;
		
		currentInsightData 			= new CurrentInsightHistory();
		prevStates 					= new List<InternalState>();
		
		// In tutorial mode only the male avatar is shown, moved beside the content, and the coach
		// object is turned to face the screen.
		if(MCP.isTutorial)
		{
			HideAllAvatars();
			ShowAndMoveAvatar(maleAvatar, new Vector3(-0.9f, -1.75f, 1.75f));
			coachObject.transform.Rotate(0, 20, 0);
		}
	}
	
	void Update ()
	{
		UpdateScreen();
		HandleTouch();
		
		// Debug builds only: the space key toggles the static Graph_API.normalizeData flag.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Space))
		{
			Graph_API.normalizeData = !Graph_API.normalizeData;
		}
	}
	
	
	/// <summary>
	/// End of GUI rendering - Draws the sidebar and top bar onces GUI has been rendered.
	/// </summary>
	public override void EndGUI()
	{
		// During the tutorial the base top and side bars are not drawn, so only this screen's
		// content and the coach popup appear.
		if(!MCP.isTutorial)
		{
			base.EndGUI();
		}
	}
	
	public override void DoGUI()
	{
		GUI.skin = skin;
		
		// The layout is rebuilt lazily on the first GUI pass and again whenever the screen width
		// changes. Rebuilding also clears scrollHeight and re-sizes and re-inits the graph for 13
		// components, the same count the report loop reads.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize 			= new Rect(0, 0, Screen.width, Screen.height);
			
			leftPanelRect		= new Rect(screenSize.width * 0.06f, screenSize.height * 0.115f, screenSize.width * 0.45f, screenSize.height * 0.755f);
			leftScrollPanelRect = new Rect(screenSize.width * 0.03f, screenSize.height * 0.175f, screenSize.width * 0.6f, screenSize.height * 0.755f);
			rightPanelRect		= new Rect(screenSize.width * 0.65f, screenSize.height * 0.175f, screenSize.width * 0.23f, screenSize.height * 0.75f);
			
			rightDialPanelRect	= new Rect(screenSize.width * 0.56f, screenSize.height * 0.115f, screenSize.width * 0.41f, screenSize.height * 0.05f);
			dialPanelRect		= new Rect(screenSize.width * 0.56f, screenSize.height * 0.155f, screenSize.width * 0.41f, screenSize.height * 0.64175f);
			botRightPanelRect	= new Rect(screenSize.width * 0.56f, screenSize.height * 0.82f, screenSize.width * 0.41f, screenSize.height * 0.15f);
			
			botLeftPanelRect	= new Rect(screenSize.width * 0.0375f, screenSize.height * 0.77f, screenSize.width * 0.495f, screenSize.height * 0.2f);
			
			altLeftPanelRect	= new Rect(screenSize.width * 0.02f, screenSize.height * 0.225f, screenSize.width * 0.32f, screenSize.height * 0.75f);
			altRightPanelRect	= new Rect(screenSize.width * 0.34f, screenSize.height * 0.175f, screenSize.width * 0.64f, screenSize.height * 0.75f);
			
			teamButtonsWidth	= leftScrollPanelRect.width * 0.95f;
			bottomPanelSpacer	= rightPanelRect.height * 0.09f;
			
			scrollHeight 					= 0;
			// The graph rectangle is relative to leftPanelRect, because DrawGraph is called inside
			// a GUI group that begins at that panel.
			graphRect.SetSize(new Rect(0, leftPanelRect.height * 0.09f, leftPanelRect.width * 0.95f, leftPanelRect.height * 0.86f));
			graphRect.InitGraph(13);
		}
		
		TextAnchor oldAlignment = GUI.skin.label.alignment;
		
		DoTitleBar(mainTitle);
		
		// The side gizmo's hamburger button is turned on only when tutorialStep is zero or less.
		// int.Parse throws if the profile value is not numeric.
		if(int.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0)
		{
			DoSideGizmo(false);
		}
		else
		{
			DoSideGizmo(true);
		}
		
		switch(internalState)
		{
			// Loading polls every frame. The first frame with user info starts the coroutine, and
			// later frames wait until MCP.isTransmitting is false and then either parse the result
			// or fall through to an empty history.
			case InternalState.Loading:
				if(MCP.userInfo != null && !isDownloading)
				{	
					Debug.Log ("Getting Insight History...");
					StartCoroutine(MCP.GetInsightHistory());
					isDownloading = true;
				}
				
				if(MCP.userInfo != null)
				{
					if(!MCP.isTransmitting)
					{
						if(MCP.insightHistory != null)
						{
							// LitJson maps JSON keys onto the public properties by name, so the
							// server's key names must match the InsightData property names.
							insightData = JsonMapper.ToObject<InsightHistory>(MCP.insightHistory);
							Debug.Log ("Insight_Data= " + MCP.insightHistory);
							
							 Debug.Log ("Insight_Data_Length= " + insightData.insightData.Length);
							
							// Both display arrays get the same length as the parsed data, so
							// selectedHistoryEntry is a valid index into all three.
							insightHistory 					= new History_Entry[insightData.insightData.Length];
							
							currentInsightData.currentInsightData = new CurrentInsightData[insightData.insightData.Length];
							
							for(int index = 0; index < insightData.insightData.Length; index++)
							{				
								currentInsightData.currentInsightData[index] 				= new CurrentInsightData();
								currentInsightData.currentInsightData[index].DateStamp 		= insightData.insightData[index].DateStamp;
								
								currentInsightData.currentInsightData[index].Insight_Number = insightData.insightData[index].Insight_Number;
								currentInsightData.currentInsightData[index].CourseName 	= insightData.insightData[index].CourseName;
								currentInsightData.currentInsightData[index].OpeningStatement = insightData.insightData[index].OpeningStatement;
								
								currentInsightData.currentInsightData[index].ZingTips1 		= insightData.insightData[index].ZingTips1;
								currentInsightData.currentInsightData[index].ZingTips2 		= insightData.insightData[index].ZingTips2;
							
								
								currentInsightData.currentInsightData[index].ComponentList 	= new List<InsightComponent>();
								
								// Loops over ComponentNames.Count, so ComponentDescription,
								// ComponentScore and InitialFeedback must each have at least that
								// many elements, or the indexing throws.
								for(int index2 = 0; index2 <  insightData.insightData[index].ComponentNames.Count; index2++)
								{
									// The description is stripped of the listed substrings,
									// newlines included, before it is copied. The stripped text is
									// also written back into insightData.
									insightData.insightData[index].ComponentDescription[index2] = insightData.insightData[index].ComponentDescription[index2].Replace("/u00ao", string.Empty);
									insightData.insightData[index].ComponentDescription[index2] = insightData.insightData[index].ComponentDescription[index2].Replace("\n", string.Empty);
									insightData.insightData[index].ComponentDescription[index2] = insightData.insightData[index].ComponentDescription[index2].Replace("\u0008r", string.Empty);
									
									// The float cast happens before the arithmetic, so fractional
									// scores are kept. Example: 4.5 × 6 = 27, / 12 = 2.25, × 20 =
									// 45 is added to the total.
									currentInsightData.currentInsightData[index].ComponentTotalScore +=  ((float) insightData.insightData[index].ComponentScore[index2] * 6 / 12 * 20);
									
									InsightComponent tempComponent 	=  new InsightComponent();
									
									tempComponent.ComponentNames 		=  insightData.insightData[index].ComponentNames[index2];
									tempComponent.ComponentScore 		=  insightData.insightData[index].ComponentScore[index2];
									tempComponent.ComponentDescription 	=  insightData.insightData[index].ComponentDescription[index2];
									tempComponent.InitialFeedback 		=  insightData.insightData[index].InitialFeedback[index2];
									// The baseline is the raw score at the same list position in
									// history entry 0. Pairing happens before the sort below, so
									// each component keeps the first-insight score of the same
									// server-ordered component, even after its place in the list
									// changes.
									tempComponent.FirstInsightScore 	=  insightData.insightData[0].ComponentScore[index2];
								
									currentInsightData.currentInsightData[index].ComponentList.Add(tempComponent);									
								}
								
								// Sorts each entry's components by score, highest first. The
								// report view lists them in this order and the graph receives them
								// in it too.
								currentInsightData.currentInsightData[index].ComponentList.Sort(delegate(InsightComponent x, InsightComponent y) 
								{					
									return y.ComponentScore.CompareTo(x.ComponentScore);
								});
							}
							
							
							
							int index3 = 0;
							
							// A second pass over the same array, in the same order, so
							// insightHistory[i] lines up with currentInsightData[i].
							foreach(InsightData data in insightData.insightData)
							{
								Debug.Log ("New HistoryEntry");
								insightHistory[index3] 					= new History_Entry();
								insightHistory[index3].completed 		= true;
								insightHistory[index3].date 			= data.DateStamp;
								insightHistory[index3].insightNumber 	= data.Insight_Number;
								// temp starts at 1, so a missing or non-numeric Insight_Number
								// gets the normal label. Only a value that parses to 0 gets the
								// welcome label.
								int temp = 1;
								try { 
									temp = int.Parse(data.Insight_Number); 
								} catch (System.Exception) { }
								if(temp == 0)
								{
									insightHistory[index3].name 	= MCP.Text(StringNames.INSIGHT_WELCOME);
								}
								else
								{
									insightHistory[index3].name 	= MCP.Text(StringNames.INSIGHT_NORMAL);
								}
								
								index3++;
							}
						}
					
						// Reached whenever transmission has stopped, including when the download
						// returned nothing. In that case the history list is left empty.
						isDownloading = false;
						internalState = InternalState.History;
						// With no usable download the array stays null. It is replaced by an empty
						// array so the History loop and the Length check below can run.
						if(insightHistory == null)
						{
							insightHistory = new History_Entry[0];
						}
						
						//If it's the first time, go straight to graph view
						if(MCP.userInfo != null && insightHistory.Length > 0 && int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= 1)
						{
							selectedHistoryEntry = 0;
							
							graphRect.InitGraph();
							
							totalsFinished = false;
							
							internalState = InternalState.Graph;
						}
					}
				}
				break;
				
			// History draws one transparent full-width button per entry inside a scroll view;
			// pressing it records History on the back stack and opens that entry's graph.
			case InternalState.History:
				//Select entry for report
				//Pushes to graph at top for selected object 
				
				GUI.Box(new Rect(screenSize.width * 0.01f, screenSize.height * 0.15f, screenSize.width * 0.98f, screenSize.height * 0.825f), string.Empty, "BackPanel");
				
				GUI.BeginGroup(leftScrollPanelRect);
				
				// The tint applies to the scroll view and its scrollbar style; junior users get a
				// purple tint instead of the default blue. Color is set back to white before the
				// rows.
				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
				
				if(MCP.isJunior)
				{
					GUI.color = new Color(0.5333f, 0.0f, 0.5765f);
				}
				
				// The content height comes from the previous frame's row total. It is never less
				// than the visible panel, so a short list does not scroll.
				if(scrollAreaHeight >= leftScrollPanelRect.height)
				{
					scrollPosition = GUI.BeginScrollView(new Rect(0, leftScrollPanelRect.height * 0.0f, leftScrollPanelRect.width, leftScrollPanelRect.height * 1.0f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.87f, scrollAreaHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				}
				else
				{
					scrollPosition = GUI.BeginScrollView(new Rect(0, leftScrollPanelRect.height * 0.0f, leftScrollPanelRect.width, leftScrollPanelRect.height * 1.0f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.87f, leftScrollPanelRect.height), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				}
				
				GUI.color = Color.white;
				float offsetY 			= 0;
				int historyIndex		= 0;
				
				foreach(History_Entry entry in insightHistory)
				{
					if(entry == null) 
					{
						continue;
					}
					
					// The whole row is the hit area. It is ignored during the tutorial, and a
					// press resets the graph and the totals animation for the new entry.
					if(DoButton (new Rect(0, offsetY, leftScrollPanelRect.width, leftScrollPanelRect.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
					{
						prevStates.Add(internalState);
						
						selectedHistoryEntry = historyIndex;
						
						graphRect.InitGraph();
						
						totalsFinished = false;
						
						internalState = InternalState.Graph;
					}
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					
					string insightText = string.Empty;
					// Builds an English ordinal from the zero-based insight number: "0" becomes
					// "1st", "1" becomes "2nd", "2" becomes "3rd", and anything else gets "th", so
					// "10" becomes "11th". int.Parse throws on a non-numeric number.
					int insight = int.Parse(entry.insightNumber);
					insight++;
					if(entry.insightNumber == "0")
					{
						insightText = insight.ToString() + "st Insight";
					}
					else if(entry.insightNumber == "1")
					{
						insightText = insight.ToString() + "nd Insight";
					}
					else if(entry.insightNumber == "2")
					{
						insightText = insight.ToString() + "rd Insight";
					}
					else
					{
						insightText = insight.ToString() + "th Insight";
					}
					
					GUI.Label (new Rect(0, offsetY + leftScrollPanelRect.height * 0.03f, leftScrollPanelRect.width * 0.5f, leftScrollPanelRect.height * 0.1f), insightText, "MainLabelLeft");
					
					// Takes the text before the first space and splits it on '-', expecting year,
					// month and day in that order. Too few parts, non-numeric parts or an invalid
					// day all throw and are caught, so the row shows dashes instead of a date.
					string[] dateSplit 	= entry.date.Split(" "[0])[0].Split("-"[0]);
					string dateString;
					DateTime tempDate;
					try
					{
						tempDate 	= new DateTime(int.Parse(dateSplit[0]), int.Parse(dateSplit[1]), int.Parse(dateSplit[2]));
						dateString 	= GetDateString(tempDate);
					}
					catch(Exception)
					{
						dateString 	= "---------";
					}
					
					GUI.Label (new Rect(leftScrollPanelRect.width * 0.4f, offsetY + leftScrollPanelRect.height * 0.03f, leftScrollPanelRect.width * 0.5f, leftScrollPanelRect.height * 0.1f), dateString, "MainLabelLeft");
					
					// Rows are 10% of the panel height tall but advance by 12.5%, which leaves a
					// gap between rows. The running total becomes scrollAreaHeight for the next
					// frame.
					offsetY += leftScrollPanelRect.height * 0.125f;
					
					historyIndex++;
				}
				
				GUI.EndScrollView();
				scrollAreaHeight 				= offsetY;
				GUI.EndGroup();
				
				
				// The right panel holds the select-an-entry prompt and the resources icon.
				GUI.BeginGroup(rightPanelRect);
				
				GUI.Label (new Rect(0, bottomPanelSpacer, rightPanelRect.width, bottomPanelSpacer), MCP.Text(StringNames.INSIGHT_SELECT), "Spotlight_Label");
				
				GUI.DrawTexture(new Rect(rightPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, 0, bottomPanelSpacer, bottomPanelSpacer), 			resourcesIconImage, ScaleMode.ScaleToFit);
				
				GUI.EndGroup();
				break;
			
			// Graph draws three back panels, a legend and the animated totals along the bottom
			// left, the four calibration dials on the right, the report button, and the graph
			// itself last, in the left panel.
			case InternalState.Graph:				
				// The report number shown is the list position plus one, not the server's
				// Insight_Number.
				mainTitle =  "Insight Report #" + (selectedHistoryEntry + 1).ToString();
				
				GUI.color = Color.white;
				
				GUI.Box(new Rect(leftPanelRect.x - leftPanelRect.width * 0.05f, leftPanelRect.y, leftPanelRect.width  * 1.1f, leftPanelRect.height * 1.135f), string.Empty, "BackPanel");
				
				GUI.Box(new Rect(botRightPanelRect.x, botRightPanelRect.y, botRightPanelRect.width, botRightPanelRect.height), string.Empty, "BackPanel");
				
				GUI.Box(new Rect(dialPanelRect.x, rightDialPanelRect.y, dialPanelRect.width, dialPanelRect.height * 1.05f), string.Empty, "BackPanel");
				
				GUI.color = Color.white;
				
				GUI.color = new Color(0.945f, 0.0f, 0.387f);
				
				
				// The skin's label font size is saved here and written back after each temporary
				// size change, because the skin is shared with all later GUI drawing.
				int fontSize = GUI.skin.label.fontSize;
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
				GUI.skin.label.fontSize = fontSize;
				
				GUI.color = Color.white;
				
				GUI.BeginGroup(botLeftPanelRect);
				
				GUI.color = new Color(0.078f, 0.277f, 0.398f, 0.3f);
					
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.05f, 0, botLeftPanelRect.width * 0.9f, botLeftPanelRect.height * 0.02f), 	totalScoreUnderlineImage);
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.05f, botLeftPanelRect.height * 0.4f, botLeftPanelRect.width * 0.9f, botLeftPanelRect.height * 0.02f), 	totalScoreUnderlineImage);
				
				GUI.color = Color.white;
				
					
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.color = new Color (0.945f, 0.0f, 0.387f);
				GUI.Label(new Rect(botLeftPanelRect.width * 0.05f, botLeftPanelRect.height * 0.075f, GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(StringNames.REPORT_PERFORMANCE))).x, GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(StringNames.REPORT_PERFORMANCE))).y), MCP.Text(StringNames.REPORT_PERFORMANCE));
				GUI.color = Color.white;
				GUI.color = new Color(0.078f, 0.277f, 0.398f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
				
				GUI.Label(new Rect(botLeftPanelRect.width * 0.25f, botLeftPanelRect.height * 0.125f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_STARTING_IQ))).x, Screen.height * 0.1f), MCP.Text(StringNames.INSIGHT_STARTING_IQ));
				GUI.Label(new Rect(botLeftPanelRect.width * 0.4f, botLeftPanelRect.height * 0.125f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_PROGRESS))).x, Screen.height * 0.2f), MCP.Text(836));       
				GUI.Label(new Rect(botLeftPanelRect.width * 0.6f, botLeftPanelRect.height * 0.125f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_BEYOND_POTENTIAL))).x, Screen.height * 0.2f), MCP.Text(StringNames.INSIGHT_BEYOND_POTENTIAL));     
				GUI.Label(new Rect(botLeftPanelRect.width * 0.825f, botLeftPanelRect.height * 0.125f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_CURRENT))).x, Screen.height * 0.2f), MCP.Text(StringNames.INSIGHT_CURRENT));   
					
				GUI.color = new Color (1.0f, 1.0f, 1.0f, 0.8f);
				GUI.Label(new Rect(botLeftPanelRect.width * 0.6f, botLeftPanelRect.height * 0.05f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.REPORT_COMPREHENSIVE))).x, Screen.height * 0.2f), MCP.Text(StringNames.REPORT_COMPREHENSIVE));    
				GUI.Label(new Rect(botLeftPanelRect.width * 0.825f, botLeftPanelRect.height * 0.05f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_GROUP))).x, Screen.height * 0.2f), MCP.Text(StringNames.INSIGHT_GROUP));  
				
				GUI.color = new Color(0.078f, 0.277f, 0.398f);                     
				GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
				
				GUI.Label(new Rect(botLeftPanelRect.width * 0.125f, botLeftPanelRect.height * 0.45f,  GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_EFFORT))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_EFFORT))).y), MCP.Text(StringNames.INSIGHT_EFFORT));        
				GUI.color = Color.white;
				
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.05f, botLeftPanelRect.height * 0.5f, botLeftPanelRect.width * 0.05f, botLeftPanelRect.width * 0.05f), insightChartHelp);
				
				GUI.skin.label.alignment 		= TextAnchor.MiddleCenter;
				GUI.skin.label.fontSize 		= (int)(Screen.width * 0.015f);
				GUI.skin.label.fontSize 		= fontSize;
				GUI.skin.label.alignment 		= TextAnchor.UpperLeft;
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.2f, botLeftPanelRect.height * 0.125f, botLeftPanelRect.width * 0.04f, botLeftPanelRect.width * 0.04f), 	Graph_API.graphStart);
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.35f, botLeftPanelRect.height * 0.125f, botLeftPanelRect.width * 0.04f, botLeftPanelRect.width * 0.04f), 	Graph_API.graphBeyondPotential);
				
				// For a first insight, Insight_Number "0", the progress legend icon is drawn at
				// 25% alpha, since there is no earlier result to compare against.
				if(currentInsightData.currentInsightData[selectedHistoryEntry].Insight_Number == "0")
				{
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
				}
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.55f, botLeftPanelRect.height * 0.125f, botLeftPanelRect.width * 0.04f, botLeftPanelRect.width * 0.04f), 	Graph_API.graphProgress);
				
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.775f, botLeftPanelRect.height * 0.125f, botLeftPanelRect.width * 0.04f, botLeftPanelRect.width * 0.04f), 	Graph_API.graphStar);
				GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.76f, botLeftPanelRect.height * 0.125f, botLeftPanelRect.width * 0.01f, botLeftPanelRect.width * 0.04f), 	Graph_API.graphExceededBar);
				
				GUI.color = Color.white;
				
				// Entries after the first compare against the entry just before them in the list;
				// the first entry compares against zero and is drawn at lower alpha.
				if(selectedHistoryEntry > 0)
				{
					if(graphRect.graphFinished)
					{
						// This coroutine takes one step and then yields, so starting it on every
						// GUI pass while the graph is finished is what moves totalScale and
						// totalScaleFade forward.
						StartCoroutine(ScaleTotals());
						
						float curentTotal  	= (currentInsightData.currentInsightData[selectedHistoryEntry].ComponentTotalScore   * totalScale);
						float prevTotal		= (currentInsightData.currentInsightData[selectedHistoryEntry - 1].ComponentTotalScore * totalScale);
						
						// The current total is raised to at least the previous one, so the
						// difference shown is never negative. Example: with the previous total at
						// 300, the current at 280 and totalScale at 1, the screen shows 300 and
						// (+0).
						curentTotal 		= (curentTotal < prevTotal) ? prevTotal : curentTotal;
						
						
						float diffTotal 	= (curentTotal - prevTotal) * totalScale;
						
						GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
						
						GUI.color = new Color (0.078f, 0.277f, 0.398f, 1.0f * totalScaleFade);
						GUI.Label(new Rect(botLeftPanelRect.width * 0.35f, botRightPanelRect.height * 0.6f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_COMPLETED))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_COMPLETED))).y), "  " + MCP.Text(StringNames.INSIGHT_COMPLETED));       
						GUI.Label(new Rect(botLeftPanelRect.width * 0.6f, botRightPanelRect.height * 0.6f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SINCE_NORM))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SINCE_NORM))).y), "  " + MCP.Text(StringNames.INSIGHT_SINCE_NORM));  
						GUI.Label(new Rect(botLeftPanelRect.width * 0.85f, botRightPanelRect.height * 0.65f, GUI.skin.GetStyle("Label").CalcSize(new GUIContent("(+" + diffTotal.ToString("F0") + ")")).x, GUI.skin.label.CalcSize(new GUIContent("(+" + diffTotal.ToString("F0") + ")")).y), "(+" + diffTotal.ToString("F0") + ")");  
						GUI.color = Color.white;
						
						GUI.skin.label.fontSize = fontSize;
				
						GUI.color = new Color (1.0f, 1.0f, 1.0f, 1.0f * totalScaleFade);
						GUI.skin.label.fontSize = (int)(Screen.width * 0.021f);
						GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.445f, botLeftPanelRect.height * 0.475f, botLeftPanelRect.width * 0.13f, botLeftPanelRect.height * 0.25f), Graph_API.graphPotential);
					
						// Labels are centred on a point by subtracting half their measured size;
						// the previous total sits at 61.5% and the current at 91.5% of
						// botRightPanelRect's width, inside the bottom-left group.
						GUI.Label(new Rect(botRightPanelRect.width * 0.615f - GUI.skin.label.CalcSize(new GUIContent(prevTotal.ToString("F0"))).x * 0.5f, botRightPanelRect.height * 0.8f - GUI.skin.label.CalcSize(new GUIContent(prevTotal.ToString("F0"))).y * 0.5f, GUI.skin.GetStyle("Label").CalcSize(new GUIContent(prevTotal.ToString("F0"))).x, GUI.skin.label.CalcSize(new GUIContent(prevTotal.ToString())).y), prevTotal.ToString("F0"));
						
						GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.695f, botLeftPanelRect.height * 0.475f, botLeftPanelRect.width * 0.13f, botLeftPanelRect.height * 0.25f), currentMonthScoreImage);
						GUI.Label(new Rect(botRightPanelRect.width * 0.915f - GUI.skin.label.CalcSize(new GUIContent(curentTotal.ToString("F0"))).x * 0.5f, botRightPanelRect.height * 0.8f - GUI.skin.label.CalcSize(new GUIContent(prevTotal.ToString("F0"))).y * 0.5f, GUI.skin.GetStyle("Label").CalcSize(new GUIContent(curentTotal.ToString("F0"))).x, GUI.skin.label.CalcSize(new GUIContent(curentTotal.ToString())).y), curentTotal.ToString("F0"));
					}
					
					GUI.color = Color.white;
					
					GUI.skin.label.fontSize = fontSize;
				}
				else
				{
					if(graphRect.graphFinished)
					{
						StartCoroutine(ScaleTotals());
						
						float curentTotal  	= (currentInsightData.currentInsightData[selectedHistoryEntry].ComponentTotalScore   * totalScale);
						// With no earlier entry the baseline is zero. Example: a total of 400 at
						// totalScale 0.5 shows 200, and the difference is (200 − 0) × 0.5 = 100,
						// shown as "(+100)".
						float prevTotal		= 0;
						
						float diffTotal 	= (curentTotal - prevTotal) * totalScale;
						
						GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
						
						GUI.color = new Color (0.078f, 0.277f, 0.398f, 0.25f * totalScaleFade);
						GUI.Label(new Rect(botLeftPanelRect.width * 0.35f, botRightPanelRect.height * 0.6f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_COMPLETED))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_COMPLETED))).y), "  " + MCP.Text(StringNames.INSIGHT_COMPLETED));       
						
						GUI.color = new Color (0.078f, 0.277f, 0.398f, 1.0f * totalScaleFade);
						GUI.Label(new Rect(botLeftPanelRect.width * 0.6f, botRightPanelRect.height * 0.6f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SINCE_NORM))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SINCE_NORM))).y), "  " + MCP.Text(StringNames.INSIGHT_SINCE_NORM));  
						GUI.Label(new Rect(botLeftPanelRect.width * 0.85f, botRightPanelRect.height * 0.65f, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("(+" + diffTotal.ToString("F0") + ")")).x, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent("(+" + diffTotal.ToString("F0") + ")")).y), "(+" + diffTotal.ToString("F0") + ")", "SmallLabelLeftWhite");  
						GUI.color = Color.white;
						
						GUI.skin.label.fontSize = (int)(Screen.width * 0.021f);
						GUI.color = new Color (1.0f, 1.0f, 1.0f, 0.25f * totalScaleFade);
						GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.445f, botLeftPanelRect.height * 0.475f, botLeftPanelRect.width * 0.13f, botLeftPanelRect.height * 0.25f), Graph_API.graphPotential);
						GUI.Label(new Rect(botRightPanelRect.width * 0.615f - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(prevTotal.ToString("F0"))).x * 0.5f, botRightPanelRect.height * 0.8f - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(prevTotal.ToString("F0"))).y * 0.5f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(prevTotal.ToString("F0"))).x, GUI.skin.label.CalcSize(new GUIContent(prevTotal.ToString())).y), prevTotal.ToString("F0"), "MainLabelLeftWhite");
						
						GUI.color = new Color (1.0f, 1.0f, 1.0f, 1.0f * totalScaleFade);
						GUI.DrawTexture(new Rect(botLeftPanelRect.width * 0.695f, botLeftPanelRect.height * 0.475f, botLeftPanelRect.width * 0.13f, botLeftPanelRect.height * 0.25f), currentMonthScoreImage);
						GUI.Label(new Rect(botRightPanelRect.width * 0.915f - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(curentTotal.ToString("F0"))).x * 0.5f, botRightPanelRect.height * 0.8f - GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(prevTotal.ToString("F0"))).y * 0.5f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(curentTotal.ToString("F0"))).x, GUI.skin.label.CalcSize(new GUIContent(curentTotal.ToString())).y), curentTotal.ToString("F0"), "MainLabelLeftWhite");
					}
					
					GUI.color = Color.white;
					
					GUI.skin.label.fontSize = fontSize;
				}
				
				GUI.EndGroup();
						
				// The dial area is drawn in dialPanelRect's group, so positions inside it are
				// relative to that panel.
				GUI.BeginGroup(dialPanelRect);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
				
				GUI.color = new Color (0.945f, 0.0f, 0.387f);
				GUI.Label(new Rect(rightDialPanelRect.x * 1.03f, leftPanelRect.height * 0.15f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_CALIBRATION))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_CALIBRATION))).y), MCP.Text(StringNames.INSIGHT_CALIBRATION));
				GUI.skin.label.fontSize = fontSize;
				
				// Empty dial strings are replaced with "0" in the stored data, so float.Parse gets
				// a number on this frame and on all later ones. A null value is not equal to
				// string.Empty and is left unchanged.
				if(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Score == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].ReactionSpeed_Score = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Min == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].ReactionSpeed_Min = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Max == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].ReactionSpeed_Max = "0";
				}				
				
				if(insightData.insightData[selectedHistoryEntry].Balance_Score == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].Balance_Score = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].Balance_Min == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].Balance_Min = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].Balance_Max == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].Balance_Max = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].APS_Score == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].APS_Score = "0";
				}

				if(insightData.insightData[selectedHistoryEntry].APS_Min == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].APS_Min = "0";
				}

				if(insightData.insightData[selectedHistoryEntry].APS_Max == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].APS_Max = "0";
				}

				if(insightData.insightData[selectedHistoryEntry].VPS_Score == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].VPS_Score = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].VPS_Min == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].VPS_Min = "0";
				}
				
				if(insightData.insightData[selectedHistoryEntry].VPS_Max == string.Empty)
				{
					insightData.insightData[selectedHistoryEntry].VPS_Max = "0";
				}
				
				
				// If any of the twelve values fails to parse, the exception is swallowed and the
				// dials are not drawn for that frame.
				try{
				graphRect.AnimateDials(rightDialPanelRect, screenSize, dialPanelRect, 
					float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Score), 
					float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Min), 
					float.Parse(insightData.insightData[selectedHistoryEntry].ReactionSpeed_Max), 
					float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Score), 
					float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Min), 
					float.Parse(insightData.insightData[selectedHistoryEntry].Balance_Max), 
					float.Parse(insightData.insightData[selectedHistoryEntry].APS_Score), 
					float.Parse(insightData.insightData[selectedHistoryEntry].APS_Min),
					float.Parse(insightData.insightData[selectedHistoryEntry].APS_Max), 
					float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Score), 
					float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Min), 
					float.Parse(insightData.insightData[selectedHistoryEntry].VPS_Max));
				}
				catch(Exception)
				{}
				
				GUI.color = new Color(0.078f, 0.277f, 0.398f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);
				
				// Captions are centred under two dial columns that start at 10% and 55% of the
				// panel width and are each 32.5% wide. Centre x equals column start plus half the
				// column width minus half the label width.
				GUI.Label(new Rect(dialPanelRect.width * 0.1f + dialPanelRect.width * 0.325f / 2.0f - GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SPEED))).x / 2.0f, dialPanelRect.height * 0.05f + dialPanelRect.width * 0.325f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SPEED))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_SPEED))).y), MCP.Text(StringNames.INSIGHT_SPEED));
				GUI.Label(new Rect(dialPanelRect.width * 0.55f + dialPanelRect.width * 0.325f / 2.0f - GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_BALANCE))).x / 2.0f, dialPanelRect.height * 0.05f + dialPanelRect.width * 0.325f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_BALANCE))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_BALANCE))).y), MCP.Text(StringNames.INSIGHT_BALANCE));
				
				GUI.Label(new Rect(dialPanelRect.width * 0.55f + dialPanelRect.width * 0.325f / 2.0f - GUI.skin.label.CalcSize(new GUIContent("........." + MCP.Text(StringNames.INSIGHT_FAST))).x / 2.0f, dialPanelRect.height * 0.5f + dialPanelRect.width * 0.325f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_OVER))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_OVER))).y), "          " + MCP.Text(StringNames.INSIGHT_OVER));
				GUI.Label(new Rect(dialPanelRect.width * 0.1f + dialPanelRect.width * 0.325f / 2.0f - GUI.skin.label.CalcSize(new GUIContent(".........." + MCP.Text(StringNames.INSIGHT_OVER))).x / 2.0f, dialPanelRect.height * 0.5f + dialPanelRect.width * 0.325f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_FAST))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.INSIGHT_FAST))).y), "          " + MCP.Text(StringNames.INSIGHT_FAST));
				
				GUI.EndGroup();
				GUI.color = Color.white;
				GUI.skin.label.fontSize = fontSize;
				
				GUI.color = new Color (0.945f, 0.0f, 0.387f);
				GUI.Label(new Rect(rightDialPanelRect.x + rightDialPanelRect.width * 0.05f, rightDialPanelRect.y + rightDialPanelRect.height * 0.25f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(MCP.Text(StringNames.REPORT_COMPREHENSIVE))).x, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(MCP.Text(StringNames.REPORT_COMPREHENSIVE))).y), MCP.Text(StringNames.REPORT_COMPREHENSIVE), "MainLabelLeftWhite");
				GUI.color = Color.white;
				
				// Report & Zing Tips Button
				if(DoButton(new Rect(botRightPanelRect.x + botRightPanelRect.width * 0.475f, botRightPanelRect.y + botRightPanelRect.height * 0.1f, botRightPanelRect.width * 0.5f, botRightPanelRect.height * 0.8f), "     " + MCP.Text(StringNames.COMP_INSIGHT_REPORT), "RedButton") && !MCP.isTutorial)
				{
					graphRect.StopGraphSounds();
					
					prevStates.Add(internalState);
					
					internalState = InternalState.DetailedReport;
				}
				
				GUI.DrawTexture(new Rect(botRightPanelRect.x + botRightPanelRect.width * 0.5f, botRightPanelRect.y + botRightPanelRect.height * 0.38f, botRightPanelRect.width * 0.05f, botRightPanelRect.width * 0.05f), viewReportButtonImage, ScaleMode.ScaleToFit);
				GUI.color = new Color (0.078f, 0.277f, 0.398f);
				GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
				GUI.Label(new Rect(botRightPanelRect.x + botRightPanelRect.width * 0.05f, botRightPanelRect.y + botRightPanelRect.height * 0.5f - GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.COMP_INSIGHT_REPORT_DOWNLAOD))).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.COMP_INSIGHT_REPORT_DOWNLAOD))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.COMP_INSIGHT_REPORT_DOWNLAOD))).y), MCP.Text(StringNames.COMP_INSIGHT_REPORT_DOWNLAOD));
				
				GUI.color = Color.white;
				
				GUI.skin.label.fontSize = fontSize;
				
				GUI.BeginGroup(leftPanelRect);
				
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				
				Color tempColor = GUI.color;
				GUI.color = colorZingMagenta;
				GUI.color = tempColor;
				
				
				// The selected entry is drawn against entry 0, which gives every graph the user's
				// first insight as a baseline.
				graphRect.DrawGraph(currentInsightData.currentInsightData[selectedHistoryEntry], currentInsightData.currentInsightData[0], startGraph, pauseGraph);
							
				GUI.EndGroup();
				GUI.color = Color.white;
				break;
			
			
			// Dials draws the heading and four copies of the dial texture on a 2 × 2 grid, with
			// the dial size taken from the screen width.
			case InternalState.Dials:
				GUI.Box(new Rect(screenSize.width * 0.11f, screenSize.height * 0.15f, screenSize.width * 0.8f, screenSize.height * 0.825f), string.Empty, "BackPanel");
				
				fontSize = GUI.skin.label.fontSize;
				GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
				
				GUI.color = new Color (0.945f, 0.0f, 0.387f);
				GUI.Label(new Rect(leftPanelRect.width * 0.26f, leftPanelRect.height * 0.23f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.COMP_INSIGHT_DIALS))).x, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(StringNames.COMP_INSIGHT_DIALS))).y), MCP.Text(StringNames.COMP_INSIGHT_DIALS));
				GUI.skin.label.fontSize = fontSize;
				
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(screenSize.width * 0.2f, screenSize.height * 0.25f, screenSize.width * 0.165f, screenSize.width * 0.165f), graphDial);
				GUI.DrawTexture(new Rect(screenSize.width * 0.4f, screenSize.height * 0.25f, screenSize.width * 0.165f, screenSize.width * 0.165f), graphDial);
				GUI.DrawTexture(new Rect(screenSize.width * 0.2f, screenSize.height * 0.6f, screenSize.width * 0.165f, screenSize.width * 0.165f), graphDial);
				GUI.DrawTexture(new Rect(screenSize.width * 0.4f, screenSize.height * 0.6f, screenSize.width * 0.165f, screenSize.width * 0.165f), graphDial);
				break;
			
			
			// DetailedReport shows the Report or Zing tips tab on the right and the tab, download
			// and back buttons on the left.
			case InternalState.DetailedReport:
				
				GUI.Box(new Rect(screenSize.width * 0.01f, screenSize.height * 0.15f, screenSize.width * 0.98f, screenSize.height * 0.825f), string.Empty, "BackPanelTransparent");
				GUI.Box(altRightPanelRect, string.Empty, "BackPanel");
				GUI.BeginGroup(altRightPanelRect);
				
				if(reportInternalState == ReportInternalState.Report)
				{
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					
					if(MCP.isJunior)
					{
						GUI.color = new Color(0.5333f, 0.0f, 0.5765f);
					}
					
					// The scroll extent is the height measured on the previous frame, which is
					// written back after the loop below.
					scrollPosition = GUI.BeginScrollView(new Rect(0, altRightPanelRect.height * 0.05f, altRightPanelRect.width, altRightPanelRect.height * 0.9f), scrollPosition, new Rect(0, 0, altRightPanelRect.width * 0.87f, scrollHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					GUI.color = Color.white;
					float offsetY2 = 0;
					
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
				
					// Always reads exactly 13 components, so each entry's ComponentList must hold
					// at least 13 items, or the indexing throws. Items are shown in the sorted,
					// highest-score-first order.
					for(int componentIndex = 0; componentIndex < 13; componentIndex++)
					{
						offsetY2 = DoReportText(offsetY2, currentInsightData.currentInsightData[selectedHistoryEntry].ComponentList[componentIndex].ComponentNames, currentInsightData.currentInsightData[selectedHistoryEntry].ComponentList[componentIndex].ComponentDescription, currentInsightData.currentInsightData[selectedHistoryEntry].ComponentList[componentIndex].InitialFeedback);
					}
					
					scrollHeight 				= offsetY2;
					GUI.EndScrollView();
				}
				
				
				// The tips tab reads ZingTips1 and ZingTips2 from the raw insightData, and shows a
				// no-category caption with empty text when either one is null.
				if(reportInternalState == ReportInternalState.ZingTips)
				{
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					
					if(MCP.isJunior)
					{
						GUI.color = new Color(0.5333f, 0.0f, 0.5765f);
					}
					
					// Scrolling is enabled only when the stored content height goes beyond the
					// visible area, which is 90% of the panel.
					if(scrollHeight > altRightPanelRect.height * 0.9f)
					{
						scrollPosition = GUI.BeginScrollView(new Rect(0, altRightPanelRect.height * 0.05f, altRightPanelRect.width, altRightPanelRect.height * 0.9f), scrollPosition, new Rect(0, 0, altRightPanelRect.width * 0.87f, scrollHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					}
					else
					{
						scrollPosition = GUI.BeginScrollView(new Rect(0, altRightPanelRect.height * 0.05f, altRightPanelRect.width, altRightPanelRect.height * 0.9f), scrollPosition, new Rect(0, 0, altRightPanelRect.width * 0.87f, altRightPanelRect.height * 0.9f), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					}
					
					GUI.color = Color.white;
					float offsetY2 = 0;
					
					if(insightData.insightData[selectedHistoryEntry].ZingTips1 != null)
					{
						offsetY2 += DoZingTipText(offsetY2, MCP.Text(827), insightData.insightData[selectedHistoryEntry].ZingTips1);
					}
					else
					{
						offsetY2 += DoZingTipText(offsetY2, MCP.Text(StringNames.COMP_NO_CAT_1), string.Empty);
					}
					
					if(insightData.insightData[selectedHistoryEntry].ZingTips2 != null)
					{
						offsetY2 += DoZingTipText(offsetY2, MCP.Text(829), insightData.insightData[selectedHistoryEntry].ZingTips2);
					}
					else
					{
						offsetY2 += DoZingTipText(offsetY2, MCP.Text(StringNames.COMP_NO_CAT_2), string.Empty);
					}
					
					offsetY2 += altLeftPanelRect.height * 0.05f;
					
					// The content height for the next frame is raised to the panel height when it
					// is below it, and otherwise taken from the measured tips height.
					if(scrollHeight < altRightPanelRect.height)
					{
						scrollHeight = altRightPanelRect.height;
					}
					else
					{
						scrollHeight = offsetY2;
					}
					
					GUI.EndScrollView();
				}
				
				GUI.EndGroup();
				
				
				GUI.BeginGroup(altLeftPanelRect);
				
				if(reportInternalState == ReportInternalState.Report)
				{
					// The button for the active tab is drawn in the selected style and does
					// nothing when pressed; the other tab's button switches tabs and scrolls back
					// to the top.
					if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, 0, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.INSIGHT_REPORT), "SelectedButton"))
					{
						
					}
				}
				else
				{
					if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, 0, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.INSIGHT_REPORT), "RedButton") && !MCP.isTutorial)
					{
						scrollPosition 			= Vector2.zero;
						reportInternalState		= ReportInternalState.Report;
					}
				}
				
				if(reportInternalState == ReportInternalState.ZingTips)
				{
					if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, bottomPanelSpacer * 1.5f, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.INSIGHT_ZING), "SelectedButton"))
					{
						
					}
				}
				else
				{
					if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, bottomPanelSpacer * 1.5f, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.INSIGHT_ZING), "RedButton") && !MCP.isTutorial)
					{
						scrollPosition 			= Vector2.zero;
						reportInternalState		= ReportInternalState.ZingTips;
					}
				}
				
				string reportType = string.Empty;
				// The printable report type follows the selected entry: Insight_Number 0 requests
				// the first-insight layout and any other value the normal one. int.Parse throws on
				// non-numeric input.
				if(int.Parse(insightData.insightData[selectedHistoryEntry].Insight_Number) == 0)
				{
					reportType = "first";
				}
				else
				{
					reportType = "normal";
				}
				
				// Opens the printable report in the system browser. The request is built from the
				// server URL, the user's guid and the report type, and junior users get a separate
				// path.
				if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, bottomPanelSpacer * 3.0f, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.USER_MENU_DETAILED_ABILITY), "RedButton") && !MCP.isTutorial)
				{
					string dlURL = MCP.serverURL + "InsightFeedback/newReportPrintable3.php?id=" + MCP.userInfo.guid + "&type=" + reportType;
					if(MCP.userInfo != null && MCP.isJunior)
					{
						dlURL	= MCP.serverURL + "InsightFeedbackJr/newReportPrintable3.php?id=" + MCP.userInfo.guid + "&type=" + reportType;
					}
					Debug.Log(dlURL);
					Application.OpenURL(dlURL);
				}
				
				// Back pops the back stack, normally to Graph, and the state is then set to Graph
				// anyway, so the view always returns to the graph even when the stack was empty
				// and the base Back ran.
				if(DoButton(new Rect(altLeftPanelRect.width * 0.5f - teamButtonsWidth * 0.22f, bottomPanelSpacer * 6, teamButtonsWidth * 0.44f, bottomPanelSpacer), MCP.Text(StringNames.COMP_INSIGHT_BACK), "RedButton") && !MCP.isTutorial)
				{
					Back();
					internalState = InternalState.Graph;
				}
				
				GUI.EndGroup();
				break;
		}
		
		// Pop-ups are drawn after the state content on every pass, so they appear above it.
		Graph_API.DoPopUps();
		
		GUI.skin.label.alignment = oldAlignment;
		
		if(MCP.isTutorial)
		{
			// During the tutorial a coach popup is drawn over the screen, and the tutorial flag
			// clears once the popup reports that it was dismissed.
			if(DoCoachPopup(new Rect(screenSize.width * 0.35f, screenSize.height * 0.2f, screenSize.width * 0.4f, screenSize.height * 0.325f), screenSize.height * 0.525f, MCP.Text(StringNames.TRAINING_INTRO_2_BOUNCE1_A), true))
			{
				MCP.isTutorial	= false;
			}
		}
	}
	
	/// <summary>
	/// Draws a component title and its feedback text one after the other, starting at offsetY, and
	/// returns the y just past them, so callers can chain calls to stack entries. The GUI colour
	/// and the skin's label style, alignment and word wrap are saved and put back, so the changes
	/// do not leak into later drawing.
	/// </summary>
	private float DoReportText(float offsetY, string title, string text, string text2)
	{
		Color rectcolor = GUI.color;
		GUI.color = Color.black;
		FontStyle origStyle 		= GUI.skin.label.fontStyle;
		TextAnchor origAnchor 		= GUI.skin.label.alignment;
		
		if(!MCP.isJunior)
		{
			GUI.skin.label.fontStyle 	= FontStyle.Bold;
		}
		
		bool origWordWrap			= GUI.skin.label.wordWrap;
		GUI.skin.label.wordWrap		= true;
		
		GUI.skin.label.alignment 	= TextAnchor.UpperLeft;
		
		// Height is measured with word wrap at the full panel width, and the running offset moves
		// down by exactly that height.
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offsetY, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(title), altRightPanelRect.width)), title);
		offsetY += GUI.skin.label.CalcHeight(new GUIContent(title), altRightPanelRect.width);
		
		// Non-junior users get bold titles and italic feedback; junior users keep the skin's own
		// font style and measure the feedback at 80% width. Both add a gap of 5% of the panel
		// height after each entry.
		if(!MCP.isJunior)
		{
			GUI.skin.label.fontStyle 	= FontStyle.Italic;
			GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offsetY, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width)), text2);
			offsetY += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f);
			offsetY += altRightPanelRect.height * 0.05f;
		}
		else
		{
			GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offsetY, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.8f)), text2);
			offsetY += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.8f);
			offsetY += altRightPanelRect.height * 0.05f;
		}
		
		GUI.skin.label.fontStyle 	= origStyle;
		GUI.skin.label.alignment 	= origAnchor;
		GUI.color 					= rectcolor;
		
		GUI.skin.label.wordWrap	= origWordWrap;
		
		return offsetY;
	}
	
	
	
	
	/// <summary>
	/// Draws one tip with a bold caption and italic wrapped text and returns the new y offset,
	/// saving and restoring the same GUI and label settings as DoReportText.
	/// </summary>
	private float DoZingTipText(float offsetY, string title, string text2)
	{
		FontStyle origStyle 		= GUI.skin.label.fontStyle;
		TextAnchor origAnchor 		= GUI.skin.label.alignment;
		Color rectcolor = GUI.color;
		GUI.color = Color.black;
		
		bool origWordWrap			= GUI.skin.label.wordWrap;
		GUI.skin.label.wordWrap		= true;
		
		GUI.skin.label.alignment 	= TextAnchor.UpperLeft;
		GUI.skin.label.fontStyle 	= FontStyle.Bold;
		
		// The caption box is 15% of the panel height, but the offset moves only 10%, so the tip
		// text starts partway down the caption's box.
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offsetY, altRightPanelRect.width * 0.85f, altRightPanelRect.height * 0.15f), title);
		offsetY += altRightPanelRect.height * 0.10f;

		GUI.skin.label.fontStyle 	= FontStyle.Italic;
		GUI.Label(new Rect(altRightPanelRect.width * 0.05f, offsetY, altRightPanelRect.width * 0.85f, GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f)), text2);
		offsetY += GUI.skin.label.CalcHeight(new GUIContent(text2), altRightPanelRect.width * 0.85f);
		offsetY += altRightPanelRect.height * 0.05f;
		
		GUI.skin.label.alignment 	= origAnchor;
		GUI.skin.label.fontStyle 	= origStyle;
		GUI.skin.label.wordWrap	= origWordWrap;
		GUI.color 					= rectcolor;
		
		return offsetY;
	}
	
	
	/// <summary>
	/// After the delay, the graph's popup box is hidden and the graph is paused through the flag
	/// passed to DrawGraph.
	/// </summary>
	public IEnumerator HideBoxAfter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		graphRect.drawPopupBox 	= false;
		pauseGraph				= true;
	}
	
	/// <summary>
	/// Sets startGraph after the given delay; DrawGraph receives it on later Graph frames.
	/// </summary>
	public IEnumerator ShowGraph(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		startGraph 	= true;
	}
	
	public IEnumerator PauseGraph(float WaitTime)
	{
		yield return new WaitForSeconds(WaitTime);
		pauseGraph	= true;
	}
	
	/// <summary>
	/// Each start advances the animation once by Time.deltaTime and then yields, so progress builds
	/// up over repeated starts. At 0.25 per second totalScale reaches 1 after about 4 seconds, at
	/// 0.4 per second totalScaleFade after about 2.5 seconds, and totalsFinished is set once 7.5
	/// seconds have passed.
	/// </summary>
	public IEnumerator ScaleTotals()
	{
		if(totalScale < 1.0f)
		{
			totalScaleTimer += 0.25f * Time.deltaTime;
			totalScale = Mathf.Lerp(0, 1.0f, totalScaleTimer);
		}
		
		if(totalScaleFade < 1.0f)
		{
			totalScaleFadeTimer += 0.4f * Time.deltaTime;
			totalScaleFade = Mathf.Lerp(0, 1.0f, totalScaleFadeTimer);
		}
		
		if(totalScaleFinishedTimer < 7.5f)
		{
			totalScaleFinishedTimer += Time.deltaTime;
		}
		else
		{
			totalsFinished = true;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Stops graph sounds and returns to the most recent view in prevStates. If the stack is empty
	/// it hands off to the base Back, which leaves this screen.
	/// </summary>
	public override void Back()
	{
		graphRect.StopGraphSounds();
		
		// Any positive tutorialStep is set to "6" whenever Back is used. int.Parse throws if the
		// stored step is not numeric.
		if(int.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0)
		{
			MCP.userInfo.memberProfile.tutorialStep = "6";
		}
		
		if(prevStates.Count > 0)
		{
			int newIndex 	= prevStates.Count - 1;
			internalState	= prevStates[newIndex];
			prevStates.RemoveAt(newIndex);
		}
		else
		{
			base.Back();
		}
	}
	
	/// <summary>
	/// The side gizmo is drawn only outside the tutorial, which matches EndGUI skipping the base
	/// bars.
	/// </summary>
	public override void DoSideGizmo(bool enableHamburger = true)
	{
		if(!MCP.isTutorial)
		{
			base.DoSideGizmo(enableHamburger);
		}
	}
}
