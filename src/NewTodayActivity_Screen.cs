/*
 * Runs one session of a day's guided activity on a menu screen. Awake picks today's activity from
 * the member's course JSON and the activity matrix, and SplitInstructions turns its starred text
 * into numbered groups with the level's timing values filled in; Update and DoGUI then step the
 * user through those groups. A 3D two-digit timer with a ring of 60 pips counts down timed or rest
 * groups after a beeping 3, 2, 1, GO countdown, and progress is held in currentActivityMaster (the
 * highlighted group), currentRepeats (completed passes) and the main button's label, whose text
 * doubles as its state. internalState moves from Init to Activity, then through GoToRate to the
 * Rate form, and from there either back to Activity with the second activity or through
 * GoToCommitment to the weekly commitment view. Level strings must be set before SplitInstructions
 * runs, because the numbers are baked into the instruction text, so every level change is followed
 * by a new split and a timer preset.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using LitJson;
using ActivityMatrix;
using System.Threading;

/// <summary>
/// Drives the screen from three entry points: Awake builds everything once, Update advances timers
/// and state every frame, and the DoGUI override draws and handles input. Many fields are shared
/// between Update and DoGUI, so a value changed in one is seen by the other on its next call.
/// </summary>
public class NewTodayActivity_Screen : MenuScreen {

	
	/// <summary>
	/// Holds one group of instruction lines, as delimited by &lt;group&gt;, plus the flags
	/// SplitInstructions sets when the group's text held &lt;rest&gt;, &lt;time&gt;, &lt;repsec&gt;
	/// or &lt;totreps&gt;. The repeat fields come from a &lt;repeat,g,n&gt; tag in the group and
	/// drive the REPEAT(n) button in DoGUI.
	/// </summary>
	private class GroupInstructions{

        /// <summary>
        /// Count of filled slots and index of the next AddString write; the backing array is fixed
        /// at 32 entries, so a 33rd AddString throws IndexOutOfRangeException.
        /// </summary>
        private int numberOfInstructions = 0;
        private string[] activityInstruction = new string[32];
		public bool hasRest;
		public bool hasTime;
		public bool hasRepsec;
		public bool hasTotalReps;

		/// <summary>
		/// Group index the REPEAT button jumps back to, parsed from the first character after the
		/// first comma of the tag.
		/// </summary>
		public int gotoGroup;
		/// <summary>
		/// originalRepeatAmount keeps the parsed count so ResetAmountOfRepeats can restore it, and
		/// currentRepeatAmount drops by one on each REPEAT press. Both stay 0 for groups without a
		/// repeat tag, which makes DoGUI label such a group NEXT INSTRUCTION.
		/// </summary>
		public int originalRepeatAmount;   
		public int currentRepeatAmount;

		public GroupInstructions(){

        }
		
		/// <summary>
		/// Sets both counts together so a later reset returns to this same value.
		/// </summary>
		public void SetAmountOfRepeats( int amountOfRepeats ){
            originalRepeatAmount = amountOfRepeats;
            currentRepeatAmount = amountOfRepeats;
        }
        
        public void ResetAmountOfRepeats(){
            currentRepeatAmount = originalRepeatAmount;
        }
		
		public void AddString(string stringToAdd){
            activityInstruction[numberOfInstructions] = stringToAdd;
            numberOfInstructions++;
        }
        
        /// <summary>
        /// Returns the slot's string, or null for a slot never filled. DoGUI peeks at index j + 1
        /// after the last entry and relies on that null; any index of 32 or more throws.
        /// </summary>
        public string GetString(int index){
            if(activityInstruction[index] != null){
                return activityInstruction[index];
            }
            return null;
        }

        public int GetArrayLength(){
            return numberOfInstructions;
        }

        /// <summary>
        /// Leaves numberOfInstructions at zero, so the next AddString writes to slot 0 again.
        /// </summary>
        public void ClearStringArray(){
            for(int i=0; i < activityInstruction.Length; i++){
                if(numberOfInstructions <= 0){
                    break;
                }else{
                    activityInstruction[numberOfInstructions] = null;
                    numberOfInstructions--;
                }
            }
            numberOfInstructions = 0;
        }

        /// <summary>
        /// Writes only into slots that already hold a string, so it never grows the group;
        /// AnalyzeMarkup uses it to strip tags from lines in place.
        /// </summary>
        public void ReplaceString( int index, string replaceString){
            if(activityInstruction[index] != null){
                activityInstruction[index] = replaceString;
            }
        }
    }
	
	/// <summary>
	/// Repeat target and counts for one &lt;repeat,g,n&gt; tag, filled in by AnalyzeMarkup in the
	/// order the tags appear in the activity text.
	/// </summary>
	private class RepeatModule{
		
		public int gotoGroup;
		public int originalRepeatAmount;   
		public int currentRepeatAmount;
		
		public RepeatModule(){
			
		}
		
		public void SetAmountOfRepeats( int amountOfRepeats ){
            originalRepeatAmount = amountOfRepeats;
            currentRepeatAmount = amountOfRepeats;
        }
        
        public void ResetAmountOfRepeats(){
            currentRepeatAmount = originalRepeatAmount;
        }
	}
	
	/// <summary>
	/// GoToRate and GoToCommitment are one-step transition states. DoGUI turns GoToRate into Rate
	/// after resetting the session once MCP.isTransmitting is false, and Update turns
	/// GoToCommitment into Commitment after building the week display. Exit makes Update call Back.
	/// </summary>
	enum InternalState {
		Init,
		Activity,
		Rate,
		GoToRate,
		Commitment,
		GoToCommitment,
		Tutorial,
		Exit
	}
	
	/// <summary>
	/// Tracks the coach animator for DoAnimationControls: the fading states wait until the
	/// animator's current state name does or does not match the activity id, and animation drops to
	/// idle once the clip has left that state.
	/// </summary>
	public enum AnimState{
		animation,
		idle,
		fadingToIdle,
		fadingToAnim
	}
	
	enum Gender{
		male,
		female
	}
	
	enum DebugDifficulty{
		low,
		medium,
		high
	}

	/// <summary>
	/// Tells AnalyzeMarkup which number the next comma inside a tag introduces: the goto group
	/// first, then the repeat count. A '&gt;' switches back to gotoInt.
	/// </summary>
	enum RepeatValue{
		gotoInt,
		repeatInt
	}

	enum ActivityType{
		dynamic,
		focus,
		stability
	}
	
	/// <summary>
	/// Member course read from memberProfile.courseJSON by LitJson. Awake indexes both lists with
	/// currentZingDay mod 30, so each list must hold more entries than that index or Awake reports
	/// a course error.
	/// </summary>
	[System.Serializable]
    public class CourseData{
       public List<string> activity_a;
       public List<string> activity_b;
       public CourseData() {}
    }
	
	/// <summary>
	/// Created on the first entry to GoToCommitment in Update; until then DrawWeeklyCommitment
	/// draws nothing and returns 1.
	/// </summary>
	CommitmentWeekDisplay commitmentWeekDisplay;
	
	public float floatAdjuster;
	
	public Canvas canvasTimer;
	int debugTickCount = 2;
	
	GameObject avatarCamera;
	
    Rect screenSize;
    Rect rightPanelRect;
    Rect fixedCanvasRect;
    bool matrixSeleted;
	
	Texture background;
	
	Texture soundOnButton;
	Texture soundOffButton;
	
	Texture playButton;
	Texture stopButton;
	Texture logoutButtonImage;
	Texture timerPlus;
	Texture timerMinus;
	Texture stopwatch;
	Texture tickBox;
	Texture tickBox_check;
	Texture close;

	Texture info;
	Texture rewindButton;
    Texture forwardButton;
	
	Texture activityIcon;
	
	Texture brain_tick;
	Texture brain_cross;
	Texture brain_empty;
	
	float logoutButtonScale;
	
	Texture speechBubbleStart;
	
	List<MCP.CommitmentData> commitmentList;
	
	// Timer Buttons
	Texture timerButtonsBackground;
	float teamButtonsWidth;
	
	float bottomPanelSpacer;
	
	/// <summary>
	/// Recomputed in Awake from MCP.serverURL; when true, the debug previous and next activity
	/// buttons are drawn even outside debug builds.
	/// </summary>
	bool isDevBuild = true;
	
	Texture[] ticks;

	/// <summary>
	/// 0 shows the five info buttons on the rating form; 1 to 5 shows the popup for that rating,
	/// using infoTitles and infoStrings at the same index.
	/// </summary>
	int ratingInfoPopup;
	bool commitmentDebugFlag;
	GUIStyle textStyle;
	
	/// <summary>
	/// Scrolls the instruction panel from its current y to scrollReset, the top of the highlighted
	/// group as measured by the latest DoGUI layout. scrollReset is read on every frame, so the
	/// target follows layout changes during the move. With y at 300, scrollReset at 100 and a
	/// duration of 1, y is 200 after half a second. The animation controls are shown again at the
	/// end.
	/// </summary>
	private IEnumerator MoveScrollbarToInstruction( float duration ){
		float localTime = 0;
		float originalYPos = thisScrollPosition.y;
		
		while( localTime < duration ){
			float incrementPos = Mathf.Lerp( originalYPos, scrollReset, localTime / duration );
			thisScrollPosition = new Vector2( 0, incrementPos );
			
			yield return null;
			localTime += Time.deltaTime;

		}
		showAnimControl = true;
	}

	/// <summary>
	/// Slides timerScrollXPos from currentPos to newPos over duration. DoGUI places the timer
	/// button strip at x = screen width * (0.5 + timerScrollXPos), so 0 shows it from mid-screen
	/// and 1 puts it past the right edge; Update moves the 3D digits with the same value.
	/// </summary>
	IEnumerator MoveTimerButtons( float currentPos, float newPos, float duration ){
		float localTime = 0;
			
		while( localTime < duration ){
			timerScrollXPos = Mathf.Lerp( currentPos, newPos, localTime / duration);

			yield return null;
			localTime += Time.deltaTime;
		}
		Rect pipCameraRect = pipCameraCam.rect;
		pipCameraRect = new Rect( timerScrollXPos + 0.25f, screenSize.height*0.35f*(1/screenSize.height), pipCameraRect.width, pipCameraRect.height );
	}
	
	/// <summary>
	/// Slides nextButtonScrollXPos the same way; Update starts it toward 0 once all total repeats
	/// are done and toward 0.5 otherwise.
	/// </summary>
	IEnumerator MoveNextButtons( float currentPos, float newPos, float duration ){
		float localTime = 0;
			
		while( localTime < duration ){
			nextButtonScrollXPos = Mathf.Lerp( currentPos, newPos, localTime / duration);

			yield return null;
			localTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Horizontal slide factor shared by the timer buttons and the 3D digits: 0 is shown, 1 is
	/// hidden.
	/// </summary>
	float timerScrollXPos = 0.5f;
	
	/// <summary>
	/// Time.time at which the next countdown beep may play, so beeps during the 3, 2, 1 countdown
	/// come at most once per second.
	/// </summary>
	float timerBeepTimer = 0.0f;
			
	/// <summary>
	/// Pre-start countdown value. Each DoGUI call lowers it by half the frame time; its floor
	/// values 3, 2 and 1 are shown as the label, below 1 the label reads GO, and below 0.5 the
	/// timer starts.
	/// </summary>
	float timerCountdown = 0.0f;

	float tempOffsetY;
	
	/// <summary>
	/// The earned popup is hidden while this is true. Setting it false makes DoGUI show the popup,
	/// and dismissing it advances to the next activity or to the commitment view.
	/// </summary>
	bool zingEarnedPopUpTripped=true;
    /// <summary>
    /// Tutorial bubbles shown in order. The first asks for Play. The second is set when the demo
    /// animation ends while the timer is idle, and asks for the stopwatch. The third asks to start
    /// the timer or go to the next instruction.
    /// </summary>
    bool tutorialPopUpEnabled=true;
    bool tutorialPopUpEnabled2=false;
    bool tutorialPopUpEnabled3=false;
    bool showAnimControl=true;

	/// <summary>
	/// Stops the timer and animates the digits from the rounded current timer toward targetTime.
	/// The Lerp factor is localTime / (duration / 2), and Mathf.Lerp clamps it at 1, so the digits
	/// arrive halfway through and then hold. For timer 30, targetTime 60 and duration 1, the
	/// display reads 45 after a quarter second. At the end timer itself is set, which is what
	/// Update counts down from, and the timer restarts only when startTimer is true.
	/// </summary>
	IEnumerator SetInitialTime( int targetTime, float duration, bool startTimer ){
		timerRunning = false;
		float localTime = 0;
		
		while ( localTime < duration ){
			if ( localTime < duration / 0.5f ){
				SetTime( (int)Mathf.Lerp( (float)Mathf.RoundToInt( timer ), targetTime, localTime / ( duration / 2 ) ) );
			}
			
            yield return null;
            localTime += Time.deltaTime;
		}
		timer = targetTime;
		SetTime( targetTime );
		
		if( startTimer ){
			timerRunning = true;	
		}
		Debug.Log( "targetTime " + targetTime );
	}
	
	/// <summary>
	/// Static, so today's two activities outlive this screen instance and a scene reload. Awake
	/// sets them from the course, and the save path switches to todaysActivityB for the second
	/// activity.
	/// </summary>
	public static ActivityMatrix.Activity todaysActivityA = null;
	public static ActivityMatrix.Activity todaysActivityB = null;
	private ActivityMatrix.Activity currentActivity = null;
	
	/// <summary>
	/// 0 while doing todaysActivityA and 1 for todaysActivityB. It selects the word in
	/// activityLevelsText, the feedback slot and the number in the activity count label.
	/// </summary>
	private int activityIndex = 0;
	/// <summary>
	/// Static index used by the debug stepping buttons and forceRefreshActivity; ChangeActivity
	/// wraps it into range.
	/// </summary>
	public static int debugActivityIndex = 0;
    /// <summary>
    /// Index of the last group built by SplitInstructions, which is the group count minus one.
    /// MarkUpListNext never moves past it, and DoGUI only highlights a group when it is above 0.
    /// </summary>
    private int g_groupIndex = 0;
	private int currentRepeatMarkup = 0;
	/// <summary>
	/// Number of full passes completed through all groups. Update compares currentRepeats + 1 with
	/// currentTotalRepititions whenever a &lt;totreps&gt; group is current.
	/// </summary>
	private int currentRepeats = 0;
    private int currentTotalRepeats = 0;
	public static bool forceRefreshActivity = false;
	

	/// <summary>
	/// Index into groupInstructions of the group being performed; the highlight, the timer preset
	/// and the button label all follow it.
	/// </summary>
	private int currentActivityMaster = 0;
    System.IO.FileInfo tempFile;


	/// <summary>
	/// The five current* strings are copied from the chosen level by the SetCurrentActivityTo
	/// methods, substituted into the instruction text and parsed with int.Parse, which throws on an
	/// empty or non-numeric value.
	/// </summary>
	private string currentRestTimeInSeconds;
	
	private string currentTimeInSeconds;

	private string currentRepSec;
	
	private string currentRepitions;

	private string currentTotalRepititions;

	string seconds;
	string minutes;
	string interval_seconds;
	string interval_minutes;

	public FileInfo[] infoF;
	
	private string activityLevelsText;
	private string[] activityLevels;
	public bool levelTextSet = false;
	
	public GUITexture timerBackground;
    public GUITexture timerBtnBG;
	public GUITexture mapBackground;
	
	public TextAsset activityMatrixJSON;
	
	InternalState internalState;
	Gender currentGender;
	
	AnimatorStateInfo currentState;
	private Animator currentAnimator;
	
	RepeatValue repeatValue;
	DebugDifficulty debugDifficulty;
	
	RepeatModule[] repeatModulesList;
	
	List<GroupInstructions> groupInstructions;
	
	bool fatalCrash=false;
	string crashTitle=string.Empty;
    string crashMessage=string.Empty;
	
	public AudioClip interval_beep_sound;
 	public AudioClip finish_beep_sound;
	/// <summary>
	/// Instruction text is split into lines at '*', and trimChars removes the leading spaces of
	/// each line.
	/// </summary>
	private char[] delimiters = new char[] {'*'};
	private char[] trimChars = new char[] {' '};
	
	/// <summary>
	/// When this is true and activityLevelsText is known, Update applies the level once via
	/// SetActivityLevel and clears the flag. The save path sets it again after switching to the
	/// second activity.
	/// </summary>
	private bool setActivityLevels=true;

    private string rateComments = string.Empty;
	
	/// <summary>
	/// Scratch state for AnalyzeMarkup: markup collects the text of every tag in order, and
	/// markupList holds each tag's body without its angle brackets.
	/// </summary>
	string markup = string.Empty;
	bool saveString = false;
	bool saveStringMarkupList = false;
	bool openGotoInt = false;
	bool openRepeatInt = false;
	List<string> markupList = new List<string>();
	
	string tempString = string.Empty;
    /// <summary>
    /// The label is also the button's state. DoGUI compares this text to decide what a press does
    /// (START TIMER, PAUSE, CONTINUE, NEXT INSTRUCTION, REPEAT(n), RATE ...), and during the
    /// countdown it holds 3, 2, 1 or GO. Changing one of these strings in only one place breaks the
    /// matching comparison.
    /// </summary>
    string timerButtonLabel="START TIMER";
	
	/// <summary>
	/// True from a START TIMER press until the countdown falls below 0.5 and the timer starts.
	/// </summary>
	bool isTimerCountingDown = false;
    /// <summary>
    /// When true, DoGUI treats the main timer button as pressed; the START TIMER branch clears it.
    /// </summary>
    bool autoTriggerButton = false;

    bool enableMatrixSelector = false;
    bool enableDifficultySelector = false;
	bool bPrevPosWanted=true;
	
	public MCP.CourseFeedbackData courseFeedback;

	/// <summary>
	/// When true, both debug stepping buttons act as pressed on every DoGUI call; the next-activity
	/// branch clears it.
	/// </summary>
	bool autoRefreshEnabled = false;

	/// <summary>
	/// Keeps Update from turning the pip camera on until the flag is cleared, either by a stopwatch
	/// press or by Update's branch that hides the timer strip.
	/// </summary>
	bool disableCameraAtStart=true;
	bool prevFullScreenState;
	
	bool timerShown=false;
	
	/// <summary>
	/// Parsed from activityMatrixJSON in Awake; it is static so that FindActivityIndex can search
	/// it without an instance.
	/// </summary>
	public static ActivityMatrix.Activitymatrix activityMatrix;
	
	/// <summary>
	/// Update counts timer down only while this is true and the state is Activity.
	/// </summary>
	bool timerRunning = false;
	bool restTimeRunning=false;

	bool activityMusicEnabled;
	float activityMusicVolume = 1f;
	bool playOneShotSound = true;

	/// <summary>
	/// Rating choice on the Rate form. Each tickbox press sets exactly one of the five, and the
	/// save path maps them to levels 0 to 4.
	/// </summary>
	bool effortless;
	bool easy;
	bool manageable;
	bool difficult;
	bool impossible;
	bool askToSelectRating;
	bool pauseOn;
	
	/// <summary>
	/// Entry 0 of infoTitles and infoStrings lines up with ratingInfoPopup 0, which opens no popup,
	/// so values 1 to 5 index the five ratings directly.
	/// </summary>
	string[] infoTitles=new string[] { "infoTitles", "Effortless", "Easy", "Manageable", "Difficult", "Impossible" };

	string[] infoStrings=new string[] { "Rating Info",
        "You performed the activity with no mistakes and no mental effort was required",
        "You performed the activity with no mistakes but some mental effort was required",
        "You were able to perform the activity, but with minor mistakes",
        "You were able to perform the activity, but with frequent mistakes",
        "You were unable to perform the activity" };

	/// <summary>
	/// While the brain skill box is open, the timer strip is slid away, the pip camera is off and
	/// the tutorial bubbles are hidden.
	/// </summary>
	bool bBrainSkillBoxActive=false;
    /// <summary>
    /// touchTime and scrollVelocity are passed by ref to HandleTouchRects together with
    /// thisScrollPosition on every frame, so their values carry over between frames.
    /// </summary>
    float touchTime = 0;

    Vector2 scrollVelocity = Vector2.zero;
    Vector2 thisScrollPosition = Vector2.zero;
    Vector2 scrollPositionActivityList = Vector2.zero;

    float scrollSize = 0;
    public float timerPositionX;
    public float timerPositionY;
	
	/// <summary>
	/// These feed the normalized start time of the play crossfade as max(exerciseFrameTime -
	/// oneSecondTime, 0). Both are zeroed when the demo animation ends or is stopped.
	/// </summary>
	float oneSecondTime=0.0f;
	float exerciseFrameTime = 0.0f;
	
	float dayPositionOffset = 0;
	float dayPositionStart = 0;

    public GameObject pipPrefab;
	/// <summary>
	/// One pip per second of a 60-second dial. Awake rotates pip i by -6 * i degrees, so the 60
	/// pips close a full circle.
	/// </summary>
	GameObject[] pipObjects = new GameObject[60];
	
	GameObject camObj;
	Camera camObjCam;
	
	GameObject timerObject;
    GameObject firstDigit;
    GameObject secondDigit;
	
	public GameObject chairObject;
	public GameObject tableObject;
	
	public GameObject pipCamera;
	Camera pipCameraCam;
	
	Rect pipCameraRect;
	
	/// <summary>
	/// Seconds remaining, as a float. Update lowers it by the frame time, and the int field time
	/// holds the value last shown on the digits.
	/// </summary>
	float timer = 0.0f;
	
	public Camera testCamera;
	
	public int time;
	
	/// <summary>
	/// Seconds between interval beeps while the timer runs. It comes from the level's repSec when
	/// the group has &lt;repsec&gt;; otherwise it is 0, which mutes the beeps.
	/// </summary>
	float intervalBeep = 0.0f;
	
	/// <summary>
	/// Seconds since the last interval beep.
	/// </summary>
	float beepTimer=0.0f;
	
	float scrollHeight=0.0f;
	float animationTime=0.0f;
	float instructionOffset=0.0f;
	/// <summary>
	/// myOffset is the running y during the instruction layout, and its final value becomes the
	/// scroll view's content height on the next DoGUI call. scrollReset is the y where the
	/// highlighted group begins.
	/// </summary>
	float myOffset=0.0f;
	float scrollReset=0.0f;

    public string[] splitInstructions;
	
	public AnimState animState = AnimState.idle;
	
	public CourseData courseData;
	
	Vector3 prevRotation;

    float nextButtonScrollXPos = 0.5f;
	
	float changeCanvasTimer=0.0f;

	/// <summary>
	/// Copies the five high-level strings into the current* fields; SplitInstructions must run
	/// afterwards for the instruction text to show them. If the high level is missing, every field
	/// gets the string "888", which still parses as a number. A null currentActivity leaves the
	/// fields unchanged.
	/// </summary>
	public void SetCurrentActivityToHigh(){
		if( currentActivity != null ){
			if( currentActivity.highLevel != null ){
				currentRestTimeInSeconds = currentActivity.highLevel.restTimeInSeconds;
				currentTimeInSeconds = currentActivity.highLevel.timeInSeconds;
				currentRepSec = currentActivity.highLevel.repSeconds;
				currentRepitions = currentActivity.highLevel.repetitions;
				currentTotalRepititions = currentActivity.highLevel.totalRepetitions;
			}else{
				currentRestTimeInSeconds = "888";
				currentTimeInSeconds = "888";
				currentRepSec = "888";
				currentRepitions = "888";
				currentTotalRepititions = "888";
			}
		}
	}

	/// <summary>
	/// Draws seven day boxes with one brain icon per daily session. It returns 1 if there is no
	/// commitmentWeekDisplay yet and 0 otherwise. Box i from the left shows dayIndex 6 - i, so
	/// dayIndex 0 is the rightmost box. For an area 1000 wide, spacing is 5 and each box is (1000 -
	/// 40) / 7 ≈ 137 wide; with 2 sessions per day each icon is (137 - 15) / 2 ≈ 61 wide.
	/// </summary>
	public int DrawWeeklyCommitment( Rect area ){
		int firstMember = 0;
		if( commitmentWeekDisplay == null ){
			return 1;
		}
		float spacing = area.width * 0.005f;
		float dayWidth = ( area.width - spacing * 8f ) / 7f;
		GUI.Box( area, string.Empty, "BackPanel" );
		float titleWidth = GUI.skin.GetStyle( "Heading1LeftCyan" ).CalcSize( new GUIContent( "Weekly Commitment" ) ).x;
		Rect iconRect = new Rect( area.x + area.width * 0.33f, area.y + area.height * 0.1f, area.width * 0.125f, area.width * 0.125f );
		GUI.DrawTexture( iconRect, activityIcon );
		GUI.Label( new Rect( iconRect.x + iconRect.width + spacing, iconRect.y, titleWidth, iconRect.height ), "Weekly Commitment", "Heading1LeftCyan" );
		for( int i = 0; i < 7; i++ ){
			int dayIndex = 6 - i;
			Rect dayRect = new Rect( area.x + spacing + ( dayWidth + spacing ) * i, area.y + area.height * 0.4f + spacing, dayWidth, dayWidth );
			GUI.Box( dayRect, string.Empty, "BackPanelDark" );
			// With 0 sessions per day no icons are drawn.
			int sessionsPerDay = MCP.insightStatus.ActivitySessionsPerDay;
			for( int k = 0; k < sessionsPerDay; k++ ){
				float totalSpacing = spacing * ( sessionsPerDay + 1 );
				float brainWidth = ( dayRect.width - totalSpacing ) / sessionsPerDay;
				Rect brainRect = new Rect( dayRect.x + spacing + ( brainWidth + spacing ) * k, dayRect.y + dayRect.height * 0.25f, brainWidth, dayRect.height * 0.5f );
				// The icon is chosen by these checks in order: blank for days before the account's
				// creation date, a tick for each completed session, blank for unfinished sessions
				// on dayIndex 0, and a cross for unfinished sessions on any other day.
				if( commitmentWeekDisplay.dateOfDay[dayIndex].Date < MCP.userInfo.created.Date ){
					GUI.DrawTexture( brainRect, brain_empty, ScaleMode.ScaleToFit );
				}else if( k < commitmentWeekDisplay.sessionsCompletedOnDay[dayIndex] ){
					GUI.DrawTexture( brainRect, brain_tick, ScaleMode.ScaleToFit );
				}else if( dayIndex == 0 ){
					GUI.DrawTexture( brainRect, brain_empty, ScaleMode.ScaleToFit );
				}else{
					GUI.DrawTexture( brainRect, brain_cross, ScaleMode.ScaleToFit );
				}
			}
			GUI.Label( dayRect, commitmentWeekDisplay.nameOfDay[dayIndex], "MainLabelCenterWhite" );
		}
		return firstMember;
	}

	/// <summary>
	/// Same as SetCurrentActivityToHigh but reading medLevel; SetActivityLevel picks this for any
	/// level word other than High or Low.
	/// </summary>
	public void SetCurrentActivityToMed(){
		if( currentActivity != null ){
			if( currentActivity.medLevel != null ){
				currentRestTimeInSeconds = currentActivity.medLevel.restTimeInSeconds;
				currentTimeInSeconds = currentActivity.medLevel.timeInSeconds;
				currentRepSec = currentActivity.medLevel.repSeconds;
				currentRepitions = currentActivity.medLevel.repetitions;
				currentTotalRepititions = currentActivity.medLevel.totalRepetitions;
			}else{
				currentRestTimeInSeconds = "888";
				currentTimeInSeconds = "888";
				currentRepSec = "888";
				currentRepitions = "888";
				currentTotalRepititions = "888";
			}
		}
	}

	/// <summary>
	/// Same pattern for lowLevel. Awake applies this level first, before the member's level words
	/// are known.
	/// </summary>
	public void SetCurrentActivityToLow(){
		if( currentActivity != null ){
			if( currentActivity.lowLevel != null ){
				currentRestTimeInSeconds = currentActivity.lowLevel.restTimeInSeconds;
				currentTimeInSeconds = currentActivity.lowLevel.timeInSeconds;
				currentRepSec = currentActivity.lowLevel.repSeconds;
				currentRepitions = currentActivity.lowLevel.repetitions;
				currentTotalRepititions = currentActivity.lowLevel.totalRepetitions;
			}else{
				currentRestTimeInSeconds = "888";
				currentTimeInSeconds = "888";
				currentRepSec = "888";
				currentRepitions = "888";
				currentTotalRepititions = "888";
			}
		}
	}

	/// <summary>
	/// Rebuilds groupInstructions from currentActivity.activityText using the current* strings,
	/// resets the highlight to group 0 and leaves g_groupIndex at the last group index. Each '*'
	/// piece is numbered by its position in the split. Placeholders are replaced with level values
	/// while the group flags are set. A &lt;repeat,g,n&gt; tag sets the group's goto and count, a
	/// &lt;totreps&gt; piece is dropped but flags its group, and a line containing &lt;group&gt;
	/// closes the current group.
	/// </summary>
	private void SplitInstructions(){
		groupInstructions = new List<GroupInstructions>();
		int groupIndex = 0;
		currentActivityMaster = 0;
		groupInstructions.Add( new GroupInstructions() );
		groupInstructions[groupIndex].hasRest = false;
		groupInstructions[groupIndex].hasTime = false;
		groupInstructions[groupIndex].hasRepsec = false;
		groupInstructions[groupIndex].hasTotalReps = false;

		if( currentActivity != null ){
			splitInstructions = currentActivity.activityText.Split( delimiters );
			for( int i = 0; i < splitInstructions.Length; i++ ){
				splitInstructions[i] = splitInstructions[i].TrimStart( trimChars );
				// Pieces of one character or fewer skip the cleanup and the numbering, but their
				// position still counts toward the next number.
				if( splitInstructions[i].Length > 1 ){
					splitInstructions[i] = splitInstructions[i].Replace( "time(s)", "times" );
					splitInstructions[i] = splitInstructions[i].Replace( "1 times", "1 time" );
					splitInstructions[i] = ( i + 1 ).ToString() + " . " + splitInstructions[i];
					splitInstructions[i] = splitInstructions[i].Replace( "\n", string.Empty );
					splitInstructions[i] = splitInstructions[i].Replace( "*", string.Empty );
				}

				if( groupInstructions[groupIndex] != null ){
					// Each placeholder found marks the group it lands in, and that flag later
					// chooses the timer preset: <time> uses currentTimeInSeconds, <rest> uses
					// currentRestTimeInSeconds, and <repsec> enables the interval beep. <reps> is
					// only substituted.
					if( splitInstructions[i].Contains( "<rest>" ) ){
						groupInstructions[groupIndex].hasRest = true;
						splitInstructions[i] = splitInstructions[i].Replace( "<rest>", currentRestTimeInSeconds );
					}
					if( splitInstructions[i].Contains( "<time>" ) ){
						groupInstructions[groupIndex].hasTime = true;
						splitInstructions[i] = splitInstructions[i].Replace( "<time>", currentTimeInSeconds );
					}
					if( splitInstructions[i].Contains( "<repsec>" ) ){
						groupInstructions[groupIndex].hasRepsec = true;
						splitInstructions[i] = splitInstructions[i].Replace( "<repsec>", currentRepSec );
					}
					if( splitInstructions[i].Contains( "<reps>" ) ){
						splitInstructions[i] = splitInstructions[i].Replace( "<reps>", currentRepitions );
					}
					// Reads the single character after each of the first two commas of the first
					// tag in the line. So '<repeat,1,3>' gives gotoGroup 1 and 3 repeats, while
					// '<repeat,1,12>' gives 1 and 1. A non-digit after a comma makes int.Parse
					// throw.
					if( splitInstructions[i].Contains( "<repeat" ) ){
						bool insideTag = false;
						int valuesRead = 0;
						for( int j = 0; j < splitInstructions[i].Length; j++ ){
							if( splitInstructions[i][j] == '<' ){
								insideTag = true;
							}
							if( splitInstructions[i][j] == '>' ){
								insideTag = false;
								break;
							}
							if( insideTag ){
								if( valuesRead > 1 ){
									insideTag = false;
									break;
								}
								if( splitInstructions[i][j] == ',' && valuesRead == 0 ){
									groupInstructions[groupIndex].gotoGroup = int.Parse( splitInstructions[i][j + 1].ToString() );
									valuesRead++;
								}else if( splitInstructions[i][j] == ',' && valuesRead == 1 ){
									groupInstructions[groupIndex].SetAmountOfRepeats( int.Parse( splitInstructions[i][j + 1].ToString() ) );
									valuesRead++;
								}
							}
						}
						// The tag is rebuilt from the parsed digits before removal, so it is only
						// erased when written exactly as '<repeat,g,n>' with single digits.
						// AnalyzeMarkup strips any repeat tags left over, after ChangeActivity.
						splitInstructions[i] = splitInstructions[i].Replace( "<repeat," + groupInstructions[groupIndex].gotoGroup + "," + groupInstructions[groupIndex].originalRepeatAmount + ">", string.Empty );
					}
					// The whole <totreps> piece is blanked so it is never listed. Only the flag
					// remains on the current group, and when that group becomes current Update
					// ends a pass.
					if( splitInstructions[i].Contains( "<totreps>" ) ){
						groupInstructions[groupIndex].hasTotalReps = true;
						splitInstructions[i] = string.Empty;
					}
					// Example: with timeInSeconds "10", the text 'Sit *Raise arm for <time>
					// sec<group>* Rest' yields group 0 = '1 . Sit ' and '2 . Raise arm for 10 sec'
					// (hasTime), and group 1 = '3 . Rest', so g_groupIndex is 1. A final piece
					// that ends in <group> leaves an empty last group.
					if( splitInstructions[i] != string.Empty ){
						if( splitInstructions[i].Contains( "<group>" ) ){
							splitInstructions[i] = splitInstructions[i].Replace( "<group>", string.Empty );
							groupInstructions[groupIndex].AddString( splitInstructions[i] );
							groupIndex++;
							groupInstructions.Add( new GroupInstructions() );
						}else{
							groupInstructions[groupIndex].AddString( splitInstructions[i] );
						}
					}
				}else{
					Debug.Log( "groupInstruction is null" );
				}
			}
		}
		g_groupIndex = groupIndex;
	}
	
	/// <summary>
	/// Sets up the cameras, loads textures, parses the matrix and the course, chooses today's
	/// activity, spawns the 60 pips, applies the low level, splits the instructions and presets the
	/// timer. The course block must finish before SetCurrentActivityToLow and SplitInstructions,
	/// which read currentActivity. On a course error currentActivity stays null, and fatalCrash
	/// makes Update skip its main block and DoGUI show the error popup instead of the activity.
	/// </summary>
	void Awake () {

		MCP.isNewZingDay = false;

	    commitmentList = new List<MCP.CommitmentData>();
		
		// The picture-in-picture camera stays off until the user opens the timer strip.
		pipCameraCam = pipCamera.GetComponent<Camera>();
		pipCameraCam.enabled = false;
		
		disableCameraAtStart = true;
		prevFullScreenState = Screen.fullScreen;
		
		// Turning the MCP object's Idle component off and on again makes Unity run its OnDisable
		// and then its OnEnable.
		if ( GameObject.Find( "MCP" ) ) {
			GameObject.Find( "MCP" ).GetComponent<Idle>().enabled = false;
			GameObject.Find( "MCP" ).GetComponent<Idle>().enabled = true;
		}

		// Reuses a camera tagged AvatarCamera or instantiates the NewAvatarCamera prefab. Its
		// children are all activated here, and PickAvatar later leaves just one of them active.
		camObj = GameObject.FindWithTag ( "AvatarCamera" );
		
		if ( camObj == null ){
			camObj = Instantiate ( Resources.Load ("NewAvatarCamera") as GameObject );
			camObj.name = "NewAvatarCamera";
		}

        camObjCam = camObj.GetComponent<Camera> ();
        for (int i = 0; i < camObj.transform.childCount; i++)
        {
            camObj.transform.GetChild(i).gameObject.SetActive( true );
        }
		camObj.transform.position = new Vector3( 0.3f, 0f, 0.3f );
		camObj.transform.eulerAngles = new Vector3( 0f, 220.0f, 0f );


		// Dev mode is on whenever MCP.serverURL does not contain the fixed host string checked
		// here.
		isDevBuild = false;
		if ( ! MCP.serverURL.Contains( "www.solrivio.example" ) ) {
			isDevBuild = true;
		}
		
		Debug.Log( "IsDevBuild: " + isDevBuild );

		// Starts the seven-day commitment download as a coroutine; Update's Init step copies
		// MCP.commitmentDataList only once MCP.isTransmitting is false.
		if(MCP.userInfo != null){
			StartCoroutine(MCP.GetCommitmentData(7));
		}

		chairObject.SetActive( false );
		tableObject.SetActive( false );
		Init();


        if (MCP.isJunior)
        {
            playButton = Resources.Load("JrAssets/GUI/icon_play") as Texture;
            speechBubbleStart = Resources.Load("GUI/speechbubble_pointer_jr") as Texture;
        }
        else
        {
			speechBubbleStart = Resources.Load ("GUI/speechbubble_pointer") as Texture;
			playButton = Resources.Load ("GUI/activity_play") as Texture;
        }
		close = Resources.Load ("JrAssets/GUI/icon_close") as Texture;
		stopButton = Resources.Load ("GUI/activity_pause") as Texture;
		timerPlus = Resources.Load ("timer_plus") as Texture;
		timerMinus = Resources.Load ("timer_minus") as Texture;
        tickBox = Resources.Load("GUI/NewStyles/tickbox_bg") as Texture;
        tickBox_check = Resources.Load("GUI/NewStyles/tickbox_ticked") as Texture;
		info = Resources.Load ("GUI/icon_about2") as Texture;
		soundOnButton = Resources.Load ("GUI/soundicon_on2") as Texture;
        soundOffButton = Resources.Load("GUI/soundicon_off2") as Texture;
        rewindButton = Resources.Load("GUI/timer_back") as Texture;
		forwardButton = Resources.Load("GUI/timer_next") as Texture;
		stopwatch = Resources.Load ("GUI/timer_button") as Texture;

		activityIcon = Resources.Load ("activity_icon") as Texture;
		
		brain_tick = Resources.Load ("GUI/determination_brain_tick") as Texture;
		brain_cross = Resources.Load ("GUI/determination_brain_cross") as Texture;
        brain_empty = Resources.Load("GUI/determination_brain_blank") as Texture;



        if(MCP.isJunior){
            background = Resources.Load("JrAssets/monster_wallpaper") as Texture;
        }else{
		    background = Resources.Load<Texture>( "GUI/NewGUI/appbg_v4" );
        }
		
		// A background chosen by the user replaces the default.
		if(MCP.userInfo != null && MCP.userInfo.background != null){
			background = MCP.userInfo.background;
		}


		if(MCP.insightStatus != null){
			ticks = new Texture[MCP.insightStatus.ActivitySessionsPerDay];
		}

        if(MCP.isJunior){
            timerButtonsBackground = Resources.Load("GUI/timer_bg2_jr") as Texture;
        }else{
            timerButtonsBackground = Resources.Load("GUI/timer_bg2") as Texture;
        }
		
		internalState = InternalState.Init;
		
		beepTimer = intervalBeep;
		
		// The activity matrix is parsed from the TextAsset on every Awake.
		activityMatrix = JsonMapper.ToObject<Activitymatrix>(activityMatrixJSON.text);
		
		activityIndex = 0;

		if(sndManager != null && MCP.userInfo != null){
			activityMusicEnabled = sndManager.GetActivityMusicEnabled();
			sndManager.SetActivityMusicVolume( .75f );
		}
		
		// Course selection. A parse failure, or a course list shorter than the day index, ends in
		// fatalCrash with a message; a null course sets fatalCrash with no title or message. The
		// day index is currentZingDay mod 30, so day 47 uses entry 17 of both lists. An even
		// todaysExerciseCount picks activity A and an odd one picks B, so after one rated activity
		// the screen opens on B.
		if(MCP.userInfo != null && MCP.userInfo.memberProfile != null){
		

            try{
                courseData = JsonMapper.ToObject<CourseData>( MCP.userInfo.memberProfile.courseJSON );
            } catch {
                (pipCameraCam as Camera).enabled = false;
				for ( int i = 0; i < camObj.transform.childCount; i++ )
                {
                    camObj.transform.GetChild(i).gameObject.SetActive (false);
                }
                fatalCrash = true;
                crashTitle = "Course Not Found";
                crashMessage = "A course was not found for this account. Please contact Zing Up for more information.";
            }

            if( courseData == null ){
                fatalCrash = true;
            }else if( courseData.activity_a.Count <= int.Parse(MCP.userInfo.memberProfile.currentZingDay) % 30 ||
                courseData.activity_b.Count <= int.Parse(MCP.userInfo.memberProfile.currentZingDay) % 30 ){
                (pipCameraCam as Camera).enabled = false;
                for ( int i = 0; i < camObj.transform.childCount; i++ )
                {
                    camObj.transform.GetChild(i).gameObject.SetActive (false);
                }
                fatalCrash = true;
                crashTitle = "Course Error";
                crashMessage = "An error with your course has occured. Please contact Zing Up for more information.";
            }else{
                todaysActivityA = activityMatrix.activities.Find(a => a.id == courseData.activity_a[(int.Parse(MCP.userInfo.memberProfile.currentZingDay))%30] );

                todaysActivityB = activityMatrix.activities.Find(a => a.id == courseData.activity_b[(int.Parse(MCP.userInfo.memberProfile.currentZingDay))%30] );

                int count = int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount);

                if(count%2==0){
    	            currentActivity = todaysActivityA;
	            	activityIndex = 0;
                }else{
	            	activityIndex=1;
                    currentActivity = todaysActivityB;
                }
                StartCoroutine(MCP.CheckActivityLevel( todaysActivityA.id, todaysActivityB.id ) );
            }
		}else{
			// Without a member profile, the screen shows the matrix activity with id "S193".
			currentActivity = activityMatrix.activities.Find (a => a.id =="S193");
		}

		courseFeedback = new MCP.CourseFeedbackData();
		
		// The 3D timer is the scene object named DigitsGameObject; the pips are parented to it so
		// that they move with it.
		timerObject = GameObject.Find ("DigitsGameObject");
		fixedCanvasRect = canvasTimer.pixelRect;
		
		timerScrollXPos += screenSize.width * 2;
		
		// Pip i is rotated -6 * i degrees about z, so pips 0 to 59 cover 360 degrees; SetTime
		// lights pips 0 to time - 1.
		for ( int i = 0; i < 60; ++i ){
			pipObjects[i] = (GameObject)Instantiate ( pipPrefab );
			pipObjects[i].transform.SetParent( timerObject.transform );
			pipObjects[i].transform.localPosition = new Vector3( 2.95f, -3f, 0 );
			pipObjects[i].transform.localScale = new Vector3( 0.45f, 0.45f, 1f );
			pipObjects[i].transform.Rotate( new Vector3 ( 0, 0, ( -i * 6 ) ) );
			pipObjects[i].isStatic = true;
			pipObjects[i].layer = LayerMask.NameToLayer("Background");
		}
		
		
		// Starts at the low level; Update switches to the member's level once MCP.activityLevels
		// has arrived.
		SetCurrentActivityToLow();
		SplitInstructions();
		
		// Presets the digits for group 0 without starting the timer: the level's time for a <time>
		// group, the rest time for a <rest> group, otherwise 0. int.Parse throws here if the
		// chosen value is empty or not a number.
		if( currentActivity != null ){
			
			SetTime( time );
			if ( ! timerRunning ){
				if( groupInstructions[currentActivityMaster].hasTime ){
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
				}else if( groupInstructions[currentActivityMaster].hasRest ){
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
				}else{
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( 0, 1f, false ) );
				}
			}

			showAnimControl=true;
			if( currentActivity.activityParts == null ){
				Debug.Log( "Activity parts are not defined in the ActivityMatrix" );
			}

			pauseOn = false;
			timerRunning = false;
			StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );

			// Fades out background music, restores any activity music volume saved in PlayerPrefs,
			// and fades activity music in.
			if( activityMusicEnabled && sndManager != null ){

				if( sndManager.IsBackgroundMusicPlaying() ){
					sndManager.StartFadeOutBackgroundMusic( 3.0f );
				}
				if( PlayerPrefs.HasKey( "ActivityMusicVolume" ) ){
					sndManager.SetActivityMusicVolume( PlayerPrefs.GetFloat( "ActivityMusicVolume" ) );
				}
				sndManager.StartFadeInActivityMusic( 1.5f, true );
			}
			
			timerShown = false;
		}
	}

	void Start(){
	}

	/// <summary>
	/// Moves each pip's texture offset to (0.5, 0), the opposite half from the (0, 0) offset that
	/// ActivatePip sets.
	/// </summary>
	private void DeactivateAllPips () {
		foreach ( GameObject entry in pipObjects ) {
			entry.transform.FindChild("pip").GetComponent<Renderer>().material.mainTextureOffset = new Vector2( 0.5f, 0 );
		}
	}
	
	private void ActivatePip ( int number, int time ){
		pipObjects[number].transform.FindChild("pip").GetComponent<Renderer>().material.mainTextureOffset = new Vector2( 0f, 0 );
	}
	
	/// <summary>
	/// Shows _time on the two digit quads and lights pips 0 to _time - 1. Each digit picks a cell
	/// of a 4 by 4 texture atlas: column d % 4 and row 3 - d / 4, in steps of 0.25. For 37, the 3
	/// uses offset (0.75, 0.75) and the 7 uses (0.75, 0.5). Below 10 the first digit uses cell 10,
	/// offset (0.5, 0.25). A value of 0 lights no pips, and 60 or more lights all 60.
	/// </summary>
	private void SetTime ( int _time ) {
		
		time = _time;
		int firstDigitTime = _time / 10;
		int secondDigitTime = _time % 10;
		
		if ( _time < 10 ) {
			firstDigitTime = 10;
		}
		
		int horizTexNum = firstDigitTime % 4;
		int vertTexNum = 3 - ( firstDigitTime / 4 );
		GameObject firstNumber = GameObject.Find( "FirstDigit" ) as GameObject;
		if ( firstNumber != null ) {
			firstNumber.GetComponent<Renderer>().material.mainTextureOffset = new Vector2( ( 0.25f * horizTexNum ), ( 0.25f * vertTexNum ) );
		}
		
		horizTexNum = secondDigitTime % 4;
		vertTexNum = 3 - ( secondDigitTime / 4 );
		GameObject secondNumber = GameObject.Find( "SecondDigit" ) as GameObject;
		if ( secondNumber != null ) {
			secondNumber.GetComponent<Renderer>().material.mainTextureOffset = new Vector2( ( 0.25f * horizTexNum ), ( 0.25f * vertTexNum ) );
		}
		
		DeactivateAllPips( );
		for ( int i = 0; i < pipObjects.Length; ++i ){
			if(i == _time) return;
			ActivatePip( i, _time );
		}
	}


    /// <summary>
    /// Use this when setting a different level from the matrix
    /// </summary>
	public void SetActivityLevel(){
		// Applies the member's level for the current activity. activityLevelsText is split on
		// spaces, and the word at activityIndex picks High, Low or, for anything else, medium;
		// with "Low High" and activityIndex 1 the high level is used. A text with fewer words than
		// activityIndex + 1 makes the index throw. It then re-splits the instructions and presets
		// the timer unless it is running. Without a member profile the level is left unchanged.
		activityLevels=new string[2];
		activityLevels[0]=string.Empty;
		activityLevels[1]=string.Empty;
		
		activityLevels = activityLevelsText.Split (' ');
		
		if ( MCP.userInfo != null && MCP.userInfo.memberProfile != null ){
			if (activityLevels[activityIndex] == "High"){
				SetCurrentActivityToHigh();
			}else if (activityLevels[activityIndex] == "Low"){
				SetCurrentActivityToLow();
			}else{
				SetCurrentActivityToMed();
			}

			SplitInstructions();

			if ( ! timerRunning ){
				if( groupInstructions[currentActivityMaster].hasTime ){
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
				}else if( groupInstructions[currentActivityMaster].hasRest ){
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
				}else{
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( 0, 1f, false ) );
				}
			}
		}
	}
		
	/// <summary>
	/// Runs every frame. It handles the debug keys, touch scrolling and the arrival of level data.
	/// Then, unless fatalCrash is set, it positions the 3D timer, handles the Init and Exit states
	/// and the furniture, runs the countdown with its beeps, and checks for the end of a pass at
	/// &lt;totreps&gt; groups. GoToCommitment is handled last, outside the fatalCrash check.
	/// </summary>
	void Update () {
		
		if ( Application.isEditor ) {
			// Editor-only keypad control of debugTickCount, which never drops below 1.
			if ( Input.GetKeyDown( KeyCode.KeypadPlus ) ) {
				debugTickCount += 1;
			}
			if ( Input.GetKeyDown( KeyCode.KeypadMinus ) ) {
				debugTickCount -= 1;
				if ( debugTickCount < 1 ) {
					debugTickCount = 1;
				}
			}
		}

        // In debug builds, C toggles between the commitment view and the activity.
        if( Debug.isDebugBuild && Input.GetKeyDown( KeyCode.C ) ) {
            commitmentDebugFlag = !commitmentDebugFlag;
            if( commitmentDebugFlag ){
                if( MCP.isTutorial ){
                    camObjCam.enabled = true;
                }
                internalState = InternalState.GoToCommitment;
            }else{
                internalState = InternalState.Activity;
            }
        }
        
        UpdateScreen();

        // The touch rect is the same rect as the instruction panel box drawn in DoGUI.
        HandleTouchRects( 
            new Rect(screenSize.width*-0.025f, 
                    screenSize.height*-0.2f, 
                    screenSize.width*0.38f, 
                    screenSize.height*1.3f ), ref touchTime, ref scrollVelocity, ref thisScrollPosition );

	    // Copies MCP.activityLevels once, when no transmission is in progress and no level text
	    // has been taken yet, and flags it to be applied below.
	    if ( ! MCP.isTransmitting && activityLevelsText == null ){
		    activityLevelsText = MCP.activityLevels;
		    setActivityLevels = true;
	    }

        // DoGUI and Update index groupInstructions on every call, so it is built here if it is
        // still null.
        if(groupInstructions == null){
            SplitInstructions();
        }

        if( fullScreen_iconOverride == null){
            fullScreen_iconOverride = Resources.Load("GUI/fullscreen_enter2") as Texture;
        }
        
        if( exitFullScreen_iconOverride == null){
            exitFullScreen_iconOverride = Resources.Load("GUI/fullscreen_exit2") as Texture;
        }
        
        if ( ! fatalCrash ) {
            if ( changeCanvasTimer > 0.5f ){
            }else{
                changeCanvasTimer += Time.deltaTime;
            }
            
            // The x term reduces to screen width * timerScrollXPos * 0.85 from the canvas centre,
            // because the -width/2 and width*0.5 terms cancel. At 0 the digits are centred and at
            // 1 they sit 0.85 screen widths to the right; y is -0.15 canvas heights.
            timerObject.transform.localPosition = new Vector3( -(fixedCanvasRect.width / 2) + (fixedCanvasRect.width*0.5f + (screenSize.width*(timerScrollXPos*0.85f))), (fixedCanvasRect.height / 2) - (fixedCanvasRect.height*0.65f), 0 );
            timerObject.transform.localScale = new Vector3( fixedCanvasRect.width*0.025f, fixedCanvasRect.width*0.025f, 1 );

            // While the brain skill box is open or minimize is false, the timer slides to hidden
            // and the pip camera is turned off on every frame. Otherwise the camera comes back
            // once disableCameraAtStart has been cleared.
            if ( bBrainSkillBoxActive || !minimize ){
                StopCoroutine( "MoveTimerButtons" );
                StartCoroutine( MoveTimerButtons( timerScrollXPos, 1f, 0.1f ) );
                timerShown = false;
                (pipCameraCam as Camera).enabled = false;
                disableCameraAtStart = false;
            }else if(!disableCameraAtStart){
                (pipCameraCam as Camera).enabled = true;
            }
            
            if ( setActivityLevels && activityLevelsText != null ){
                SetActivityLevel();
                setActivityLevels = false;
            }
            
            // Setting the static forceRefreshActivity from elsewhere reloads debugActivityIndex
            // here.
            if ( forceRefreshActivity ) {
                forceRefreshActivity = false;
                ChangeActivity( debugActivityIndex );
            }
            
            // Init finishes once transmissions are done. commitmentList gets a copy of
            // MCP.commitmentDataList, and if any entry is dated today the first entry of the list
            // is removed. Then the state becomes Activity and the coach is chosen.
            if ( internalState == InternalState.Init && ! MCP.isTransmitting ) {
                commitmentList.Clear();
                
                if (MCP.commitmentDataList != null) 
                {
                    if(MCP.commitmentDataList.Count > 0){
                        foreach( MCP.CommitmentData data in MCP.commitmentDataList ) {
                            commitmentList.Add( data );
                        }
                        if( DataExistsForDay( System.DateTime.Today ) ){
                            commitmentList.RemoveAt( 0 );
                        }
                    }	
                }
                internalState = InternalState.Activity;
                PickAvatar();
            }

            // With a logged-in user, Back waits for transmissions to finish; without one it runs
            // at once.
            if ( internalState == InternalState.Exit ) {
                if ( MCP.userInfo != null ) {
                    if ( ! MCP.isTransmitting ) {
                        Back();
                    }
                }else{
                    Back();
                }
            }


            // Chair and table follow the activity's limbs data: they are hidden when not needed,
            // scaled by gender, and placed unless the rating or commitment view is showing.
            // chairPos 0 to 3 select fixed poses; any other value leaves the chair where it was.
            if( ! currentActivity.limbs.chair ){
                chairObject.SetActive ( false );
            }
            if ( ! currentActivity.limbs.table ) {
                tableObject.SetActive ( false );
            }
            
            if( currentGender == Gender.female ) {
                chairObject.transform.localScale = new Vector3( .6f, .6f, .6f );
                tableObject.transform.localScale = new Vector3( .8f, .8f, .8f );
            }
            
            if( currentGender == Gender.male ){
                chairObject.transform.localScale = new Vector3( .6f, .6f, .6f );
                tableObject.transform.localScale = new Vector3( .85f, .85f, .85f );
            }
            
            if( currentActivity.limbs.chair && internalState != InternalState.Rate && internalState != InternalState.Commitment ) {
                switch( currentActivity.limbs.chairPos ){
                    case 0:
                        chairObject.SetActive( true );
                        chairObject.gameObject.transform.position = new Vector3 ( -0.15f, 0.4f, -0.15f );
                        chairObject.gameObject.transform.rotation = Quaternion.Euler( 0, 130 ,0 );
                        break;
                    case 1:
                        chairObject.SetActive( true );
                        chairObject.gameObject.transform.position = new Vector3 ( 0.6f, 0.4f, 0.65f );
                        chairObject.gameObject.transform.rotation = Quaternion.Euler( 0, 130, 0 );
                        break;
                    case 2:
                        chairObject.SetActive( true );
                        chairObject.gameObject.transform.position = new Vector3 ( 0.8f, 0.4f, -0.25f );;
                        chairObject.gameObject.transform.rotation = Quaternion.Euler( 0, 40, 0 );
                        break;
                    case 3:
                        chairObject.SetActive( true );
                        chairObject.gameObject.transform.position = new Vector3 ( -0.4f, 0.4f, 0.85f );
                        chairObject.gameObject.transform.rotation = Quaternion.Euler( 0, 220 ,0 ); 
                        break;
                }
            }
            
            if ( currentActivity.limbs.table && internalState != InternalState.Rate && internalState != InternalState.Commitment) {
                tableObject.SetActive( true );
                
                tableObject.gameObject.transform.position = new Vector3 ( -0.35f, 0.25f, -0.45f );
            }
            
            // Keeps the map background horizontally aligned with the side gizmo anchor.
            mapBackground.transform.position = new Vector3( GetGizmoAnchor()+0.5f, mapBackground.transform.position.y, mapBackground.transform.position.z );
            
            if ( timerRunning && internalState == InternalState.Activity ) {
                
                // The interval beep fires when the accumulated beepTimer plus this frame reaches
                // intervalBeep with more than 0.55 s left. With intervalBeep 3 it beeps about
                // every 3 seconds. With 0 the test passes every frame, so beepTimer resets each
                // frame but nothing plays.
                if ( beepTimer + Time.deltaTime  >= intervalBeep &&  timer > 0.55f) {
                    if ( intervalBeep > 0 ) {
                        if ( sndManager ) {
                            sndManager.PlayOneShotSound( interval_beep_sound, false );
                        } else {
                            GetComponent<AudioSource>().pitch = 1;
                            GetComponent<AudioSource>().PlayOneShot( interval_beep_sound );
                        }
                    }
                    beepTimer = 0;
                } else {
                    beepTimer += Time.deltaTime;
                }
                
                // Counts down while another frame fits. When this frame would reach 0, the timer
                // stops and the finish beep plays. playOneShotSound is re-armed for the next GO
                // beep, the label and countdown are reset, and MarkUpListNext moves to the next
                // group.
                if ( timer - Time.deltaTime > 0 ) {
                    SetTime((int)timer);
                    timer -= Time.deltaTime;
                    SetTime(Mathf.RoundToInt(timer));
                } else {
                    timerRunning = false;
                    if ( sndManager ) {
                        sndManager.PlayOneShotSound( finish_beep_sound, true );
                        playOneShotSound = true;
                    } else {
                        GetComponent<AudioSource>().PlayOneShot( finish_beep_sound );
                        playOneShotSound = true;
                    }
                    
                    timerButtonLabel = "START TIMER";
                    isTimerCountingDown = false;
                    timerCountdown = 3.99f;
                    MarkUpListNext();
                }
            }
            
            // restTimeRunning is cleared once timer is exactly 0.
            if ( restTimeRunning && timer == 0 ){
                restTimeRunning = false;
            }
            
            // A group flagged by <totreps> ends a pass as soon as it becomes current. With a total
            // of "3", the first arrival makes currentRepeats 1, resets every group's repeat count
            // and returns to group 0; the second makes it 2. The third finds 2 + 1 not below 3, so
            // it sets the count to 3 and slides the next buttons to position 0. This check runs on
            // every frame while the group stays current.
            if ( groupInstructions[currentActivityMaster].hasTotalReps ) {
                if ( currentRepeats + 1 < int.Parse( currentTotalRepititions ) ) {
                    currentRepeats++;
                    for ( int i = 0; i < groupInstructions.Count; i++ ) {
                        if ( groupInstructions[i] != null ) {
                            groupInstructions[i].ResetAmountOfRepeats();
                        }
                    }
                    
                    currentActivityMaster = 0;
                    pauseOn = false;
                    timerRunning = false;
                    StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
                    
                    if ( ! timerRunning ) {
                        if( groupInstructions[currentActivityMaster].hasTime ){
                            timerObject.SetActive( true );
                            StartCoroutine ( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
                        }else if( groupInstructions[currentActivityMaster].hasRest ){
                            timerObject.SetActive( true );
                            StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
                        }else{
                            timerObject.SetActive( true );
                            StartCoroutine( SetInitialTime( 0, 1f, false ) );
                        }
                    }
                }else{
                    currentRepeats = int.Parse(currentTotalRepititions);
                    
                    for ( int i = 0; i < groupInstructions.Count; i++ ) {
                        if ( groupInstructions[i] != null ) {
                            groupInstructions[i].ResetAmountOfRepeats();
                        }
                    }
                    
                    StartCoroutine( MoveNextButtons( nextButtonScrollXPos, 0, 0.1f ) );
                }
            }else{
                StartCoroutine( MoveNextButtons( nextButtonScrollXPos, 0.5f, 0.1f ) );
            }
        }
        
        // Editor shortcut: holding R reloads this scene.
        if ( Application.isEditor && Input.GetKey( KeyCode.R ) ) {
            Application.LoadLevel( "NewTodaysActivityScreen" );
        }
        
        // Builds the week display on first use and re-initializes it from commitmentList on each
        // entry, then shows it through the Commitment state.
        if ( internalState == InternalState.GoToCommitment ) {
            if (commitmentWeekDisplay == null)
            {
                commitmentWeekDisplay = new CommitmentWeekDisplay();
            }
            commitmentWeekDisplay.Init(ref commitmentList, true);
            internalState = InternalState.Commitment;
        }
	}
	
	/// <summary>
	/// Create and display the avatars rendered speech bubble
	/// </summary>
	/// <param name="nameOfAvatar">
	/// Name of Avatar
	/// </param>
	/// <param name="information">
	/// What will be displayed in the speech bubble
	/// </param>
	public void CreateSpeechBubble(string nameOfAvatar, string information){
		// Sizes the bubble to the text: its height is the text's height at a quarter of the screen
		// width plus 5% of the screen height. It is drawn right of the instruction panel with the
		// pointer image at its right edge.
		float tempf = 0.0f;
		float heigtVal = GUI.skin.GetStyle("MainLabelLeftWhite").CalcHeight( new GUIContent(information), screenSize.width * 0.25f );
		GUI.Box( new Rect(screenSize.width*(0.35f+tempf), screenSize.height*0.225f, screenSize.width*0.3f, heigtVal + screenSize.height*0.05f), string.Empty, "BackPanelCyan" );
        GUI.DrawTexture( new Rect(screenSize.width*(0.685f+tempf), screenSize.height*0.26f, screenSize.width*-0.05f, screenSize.height*0.04f), speechBubbleStart );
		GUI.Label( new Rect(screenSize.width*(0.37f+tempf), screenSize.height*0.245f, screenSize.width*0.25f, heigtVal), information, "MainLabelLeftWhite" );
	}
	
	/// <summary>
	/// This is useful for when you want to determine what index an activity is in the activity matrix
	/// </summary>
	/// <returns>
	/// What index the activity is on the matrix
	/// </returns>
	/// <param name='id'>
	/// Id of the activity
	/// </param>
	public static int FindActivityIndex(string id){
		// Returns the position of the first activity whose id contains id as a substring, so "S1"
		// also matches "S193". If nothing matches, the result equals activities.Count, one past
		// the last valid index.
		int info = 0;
		foreach( ActivityMatrix.Activity x in activityMatrix.activities ){
			if( x.id.Contains( id ) ){
				break;
			}else{
				info++;
			}
		}
		return info;
	}
	
	/// <summary>
	/// Hides every child of the avatar camera, then shows the coach model named from the saved
	/// CoachName and the current activity. The name is split at '_'. The result is the first part,
	/// then '_', then the first letter of the second part, then a suffix from the activity id's
	/// first letter: D gives '2_D', F gives '1_F', S gives '3_S'. The default "cauc_f2_D" with
	/// activity "S193" gives "cauc_f3_S". A saved name without '_' makes strs[1] throw.
	/// </summary>
	private void PickAvatar(){
		foreach ( Transform child in camObj.transform ){
			child.gameObject.SetActive( false );
		}

		string newCoachName = "cauc_f2_D";
		if(PlayerPrefs.HasKey("CoachName") && PlayerPrefs.GetString("CoachName") != null){
			newCoachName = PlayerPrefs.GetString("CoachName");
		}
		string[] strs = newCoachName.Split('_');

		Debug.Log( newCoachName );

		string coachIdentity = strs[0];
		//m for male, f for female
		string coachGender = strs[1];
		char coachIdLevels = coachGender[0];
		string coachDisplayed = coachIdentity + "_"+ coachIdLevels;

		switch( currentActivity.id[0] ){
		case 'D' : coachDisplayed += "2_D";break;
		case 'F' : coachDisplayed += "1_F";break;
		case 'S' : coachDisplayed += "3_S";break;
		}
		
		Debug.Log ( "New Coach Name: " + coachDisplayed );
		
		foreach ( Transform child in camObj.transform ){
			// The matching model is reset to the camera's local origin and crossfaded to "Idle
			// 02", and its Animator becomes the one DoAnimationControls drives. If no child
			// matches, all stay hidden and currentAnimator is left as it was.
			if ( child.name == coachDisplayed ){
				print ("Found Coach Object: " + child.name);
				child.gameObject.SetActive( true );
				currentAnimator = child.gameObject.GetComponent<Animator>();
                child.gameObject.transform.localPosition = Vector3.zero;
                child.gameObject.transform.localEulerAngles = Vector3.zero;
				child.GetComponent<Animator>().CrossFade( "Idle 02", 1.0f );
				
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Switches to the matrix activity at activityIndex, wrapping -1 to the last entry and Count to
	/// 0. It then applies debugDifficulty, re-splits, restarts at group 0 with no passes, presets
	/// the timer and re-picks the coach. Parse errors in the preset are caught and logged, so a bad
	/// level value does not stop the switch.
	/// </summary>
	private void ChangeActivity( int activityIndex ) {
		debugActivityIndex = activityIndex;
		if( repeatModulesList != null){
			for(int i=0; i < repeatModulesList.Length; i++){
				repeatModulesList[i].ResetAmountOfRepeats();
			}
		}
		if ( debugActivityIndex < 0 ) {
			debugActivityIndex = activityMatrix.activities.Count - 1;
		} else if ( debugActivityIndex >= activityMatrix.activities.Count ) {
			debugActivityIndex = 0;
		}
		
		currentActivity = activityMatrix.activities[debugActivityIndex];
		currentRepeats = 0;
		switch( debugDifficulty ){
			case DebugDifficulty.low : SetCurrentActivityToLow(); break;
			case DebugDifficulty.medium : SetCurrentActivityToMed(); break;
			case DebugDifficulty.high : SetCurrentActivityToHigh(); break;
		}
		
		SplitInstructions();
		
		currentActivityMaster = 0;
        pauseOn = false;
        timerRunning = false;
        StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
		
		if ( ! timerRunning ) {
			if( groupInstructions[currentActivityMaster].hasTime ){
				try {
					StartCoroutine ( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
					timerObject.SetActive( true );
				} catch ( Exception e ) {
					Debug.Log( e.ToString() );
				}
			}else if( groupInstructions[currentActivityMaster].hasRest ){
				try {
					timerObject.SetActive( true );
                    StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
				} catch ( Exception e ) {
					Debug.Log( e.ToString() );
				}
			}else{
				try {
					timerObject.SetActive( true );
					StartCoroutine( SetInitialTime( 0, 1f, false ) );
				} catch ( Exception e ) {
					Debug.Log( e.ToString() );
				}
			}
		}
		
		// AnalyzeMarkup must follow SplitInstructions, since it edits the groups that call has
		// just built.
		AnalyzeMarkup();
		PickAvatar();
	}
	
	/// <summary>
	/// Draws the screen for the current state and handles its buttons. In Activity it sets the main
	/// button label from the current group, lays out the instruction list, and runs the timer strip
	/// and the 3, 2, 1, GO countdown. GoToRate resets the session and returns early, Rate draws the
	/// comment field and the five-level rating, and Commitment draws the week view. The earned
	/// popup, the fatal error popup, the tutorial step 7 overlay and the side gizmo are handled
	/// last.
	/// </summary>
	public override void DoGUI() {

		if ( ! fatalCrash ) {
			// Read from the profile on every call, so a change made further down takes effect on
			// the next call.
			int myActivityCount=0;
			if(MCP.userInfo != null){
				myActivityCount = int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount);
			}
			
			// Groups without time or rest get an action label. A <totreps> group shows RATE & NEXT
			// ACTIVITY when the day's count is even and RATE ACTIVITY when it is odd. Other groups
			// show NEXT INSTRUCTION when no repeats are left, else REPEAT(n). Timed groups fall
			// back to START TIMER only when nothing is running, paused or counting down, so PAUSE,
			// CONTINUE and the countdown labels survive.
			if ( !groupInstructions[currentActivityMaster].hasTime && !groupInstructions[currentActivityMaster].hasRest ){
				if ( groupInstructions[currentActivityMaster].hasTotalReps ) {
					if((myActivityCount%2)==0){
						timerButtonLabel = "RATE & NEXT ACTIVITY";
					}else{
						timerButtonLabel = "RATE ACTIVITY";
					}
				}else if ( groupInstructions[currentActivityMaster].currentRepeatAmount <= 0 ) {
					timerButtonLabel = "NEXT INSTRUCTION";
				}else{
					timerButtonLabel = "REPEAT(" + groupInstructions[currentActivityMaster].currentRepeatAmount + ")";
				}
			}else if ( ! timerRunning && ! pauseOn && ! isTimerCountingDown ){
				timerButtonLabel = "START TIMER";
			}

			// Layout rects are rebuilt on the first call, while the width is 0, and whenever the
			// window size changes.
			if ( screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height ) {
				screenSize = new Rect( 0, 0, Screen.width, Screen.height );
				
				mapBackground.pixelInset = new Rect(-( screenSize.width * 0.4f ), -( screenSize.height * 0.47f ), screenSize.width * 0.805f, screenSize.height * 0.825f);
				rightPanelRect = new Rect( screenSize.width * 0.38f, screenSize.height * 0.175f, screenSize.width * 0.5f, screenSize.height * 0.7f );
				dayPositionOffset = screenSize.width * 0.137f;
				dayPositionStart = screenSize.width * 0.735f;
				fixedCanvasRect = canvasTimer.pixelRect;
			}

			string headerString = "Activity";
			matrixSeleted = false;

			if(MCP.userInfo != null){
				headerString = headerString + " " + (activityIndex).ToString() + " of 2";
			}

			if ( internalState == InternalState.Activity ) {
				string nameOfAvatar = string.Empty;
				
				if( maleAvatar ){
					nameOfAvatar = "Zed";
				}else{
					nameOfAvatar = "Zee";
				}
				
				// Tutorial bubbles are suppressed while the brain skill box or the side gizmo is
				// visible.
				if(!bBrainSkillBoxActive && !isSideGizmoVisible){
					if ( tutorialPopUpEnabled && MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null && MCP.userInfo.memberProfile.tutorialStep !="7" ) {
						CreateSpeechBubble( nameOfAvatar, "Click the 'Play' button to watch the activity." );
					}
					
					if ( tutorialPopUpEnabled2 ) {
						CreateSpeechBubble( nameOfAvatar, "Now it's your turn, click the Stopwatch to bring out the activity buttons." );
					}
					
					if ( tutorialPopUpEnabled3 ) {
						if ( groupInstructions[currentActivityMaster].hasTime ) {
							CreateSpeechBubble( nameOfAvatar, "After reading the highlighted instruction click the 'Start Timer' button to begin." );
						} else if ( groupInstructions[currentActivityMaster].hasRest ) {
							CreateSpeechBubble( nameOfAvatar, "After reading the highlighted instruction click the 'Start Timer' button to begin." );
						} else {
							CreateSpeechBubble( nameOfAvatar, "After completing the highlighted instruction click the 'Next Instruction' button to continue." );
						}
					}
				}
				
				// Debug stepping: the minus and plus buttons move to the previous or next matrix
				// activity.
				if ( Debug.isDebugBuild || isDevBuild ) {
					if ( DoRepeatButton( new Rect( screenSize.width * 0.75f, screenSize.height * 0.05f, screenSize.width * 0.1f, screenSize.height * 0.05f), timerMinus ) || autoRefreshEnabled ) {
						ChangeActivity( debugActivityIndex - 1 );
						switch(debugDifficulty){
							case DebugDifficulty.low : SetCurrentActivityToLow(); break;
							case DebugDifficulty.medium : SetCurrentActivityToMed(); break;
							case DebugDifficulty.high : SetCurrentActivityToHigh(); break;
						}
						SplitInstructions();
					}
					
					if ( DoRepeatButton( new Rect( screenSize.width * 0.85f, screenSize.height * 0.05f, screenSize.width * 0.1f, screenSize.height * 0.05f), timerPlus ) || autoRefreshEnabled ) {
						ChangeActivity( debugActivityIndex + 1 );
						switch(debugDifficulty){
							case DebugDifficulty.low : SetCurrentActivityToLow(); break;
							case DebugDifficulty.medium : SetCurrentActivityToMed(); break;
							case DebugDifficulty.high : SetCurrentActivityToHigh(); break;
						}
						SplitInstructions();
						autoRefreshEnabled = false;
					}
				}

				// Instruction panel background; the same rect is the touch area passed to
				// HandleTouchRects in Update.
				GUI.Box( new Rect( screenSize.width*-0.025f, screenSize.height*-0.2f, screenSize.width*0.38f, screenSize.height*1.3f ), string.Empty, "BackPanel" );
	            
				if ( MCP.userInfo != null ) {
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					string activityCountLabel = "Activity " + (activityIndex+1) + " of 2";
					GUI.Label( new Rect( screenSize.width*0.045f, screenSize.height*-0.2f, screenSize.width*0.4f, screenSize.height*0.5f ), activityCountLabel, "Heading1CenterCyan" );
				}else{
					GUI.Label( new Rect( screenSize.width*0.045f, screenSize.height*-0.2f, screenSize.width*0.4f, screenSize.height*0.5f ), "Activity 1 of 2", "Heading1CenterCyan" );
	            }

				GUI.Label( new Rect( screenSize.width*0.285f, screenSize.height*0.9f, screenSize.width*0.3f, screenSize.height*0.1f ), currentActivity.id.ToString(), "MainLabelLeft" );

	            // Either the wide button or the info icon toggles the brain skill box, except on
	            // tutorial step 7.
	            if( DoButton( new Rect( screenSize.width*0.02f, screenSize.height*0.105f, screenSize.width*0.32f, screenSize.height*0.06f ), "Brain Skill Areas Targeted", "MainButton", true ) ||
	                DoButton( new Rect( screenSize.width*0.025f, screenSize.height*0.1125f, screenSize.width*0.25f, screenSize.height*0.04f ), info, "MainLabelLeft", true ) ){
					if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
						bBrainSkillBoxActive = !bBrainSkillBoxActive;
					}
				}
				
				if ( bBrainSkillBoxActive && minimize ) {
                    // The box height follows the brainSkillsTargeted text measured at 35% of the
                    // screen width, and the transparent button over the close icon toggles the box
                    // shut.
                    GUI.Box( new Rect( screenSize.width*0.5f, screenSize.height*0.2f, screenSize.width*0.4f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight( new GUIContent( currentActivity.brainSkillsTargeted ), screenSize.width*0.35f ) + screenSize.height*0.2f ), string.Empty, "BackPanel" );
                    GUI.Box( new Rect( screenSize.width*0.53f, screenSize.height*0.35f, screenSize.width*0.35f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight( new GUIContent( currentActivity.brainSkillsTargeted ), screenSize.width*0.35f ) ), currentActivity.brainSkillsTargeted, "MainLabelLeft" );
                    GUI.Label( new Rect( screenSize.width*0.53f, screenSize.height*0.225f, screenSize.width*0.4f, screenSize.height*0.1f), "Brain Skill Targeted", "MainLabelLeft" );
                    GUI.DrawTexture( new Rect( screenSize.width*0.84f, screenSize.height*0.21f, screenSize.width*0.05f, screenSize.width*0.05f), close );
	                if( DoButton( new Rect( screenSize.width*0.82f, screenSize.height*0.19f, screenSize.width*0.09f, screenSize.height*0.11f), string.Empty, "TransparentButton", true ) ){
						bBrainSkillBoxActive = !bBrainSkillBoxActive;
					}
				}

				if ( bPrevPosWanted ) {
					bPrevPosWanted = false;
				}

				// Plain Text Instruction Starts Here
				
				float myWidth = 0.30f;
				float currentHeight = 0.05f;
				
				string thisStyle = "MainLabelLeft";
				string childStyle = "MainLabelLeftWhite";
				string childStyle2 = "BoxCenterCyan";
				
				GUI.color = new Color( 0.2f, 0.659f, 1.0f );
				
				if(MCP.isJunior){
					GUI.color = new Color( 0.53f, 0.0f, 0.5764f );
				}
				
	            // The content height is myOffset from the previous call: it is reset just below
	            // and rebuilt by the layout loop, so a change in text height is picked up one call
	            // later.
	            thisScrollPosition = GUI.BeginScrollView( 
	                new Rect( 
	                    screenSize.width*0.0f, 
	                    screenSize.height*0.22f, 
	                    screenSize.width*0.35f, 
	                    screenSize.height*0.675f), 
	                thisScrollPosition, 
	                new Rect( 
	                    screenSize.width*0.0f, 
	                    screenSize.height*0.0f, 
	                    screenSize.width*(0.28f), 
	                    myOffset ),"verticalscrollbarwhite", "verticalscrollbarwhite");
	            
				GUI.color = Color.white;
				myOffset = (screenSize.height*0.0f);
				
				for( int i=0; i < groupInstructions.Count; i++ ){
	                
					if ( groupInstructions[i] != null ) {
						GroupInstructions temp = groupInstructions[i];
						if ( temp == groupInstructions[currentActivityMaster] && g_groupIndex > 0 ) {
							float extraOffset = 0.0f;

							for ( int j = 0; j < groupInstructions[i].GetArrayLength(); ++j ) {
								if ( groupInstructions[i].GetString(j) != null ) {
									if ( groupInstructions[i].GetArrayLength() > 1 && groupInstructions[i].GetString(j + 1) != null ) {
										GUI.Box( new Rect( screenSize.width*-0.19f, myOffset, screenSize.width*(myWidth+0.22f), GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) ),string.Empty, childStyle2 );
										GUI.Box( new Rect( screenSize.width*0.02f, myOffset, screenSize.width*myWidth, GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) ), groupInstructions[i].GetString(j), childStyle );
										myOffset += GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) + screenSize.height*currentHeight;
										extraOffset += GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) + screenSize.height*currentHeight;
										scrollReset = myOffset - extraOffset;
									}else{
										GUI.Box( new Rect( screenSize.width*-0.19f, myOffset, screenSize.width*(myWidth+0.22f), GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) ),string.Empty, childStyle2 );
										GUI.Box( new Rect( screenSize.width*0.02f, myOffset, screenSize.width*myWidth, GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) ), groupInstructions[i].GetString(j), childStyle );
										myOffset += GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) + screenSize.height*currentHeight;
										extraOffset += GUI.skin.GetStyle(childStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) + screenSize.height*currentHeight;
										scrollReset = myOffset - extraOffset;
									}
								}
							}
						} else {
							for ( int j = 0; j < groupInstructions[i].GetArrayLength(); ++j ) {
								if ( groupInstructions[i].GetString(j) != null ) {
	                                GUI.Box( new Rect( screenSize.width*0.02f, myOffset, screenSize.width*myWidth, GUI.skin.GetStyle(thisStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) ), groupInstructions[i].GetString(j), thisStyle );
									myOffset += GUI.skin.GetStyle(thisStyle).CalcHeight(new GUIContent( groupInstructions[i].GetString(j) ), screenSize.width*myWidth) + screenSize.height*currentHeight;
								}
							}
						}
					}
				}
				
				GUI.EndScrollView();
					
				// Shows completed passes against the level's total; an empty total string shows an
				// error text instead of being parsed.
				if ( currentTotalRepititions != string.Empty ) {
					GUI.Label( new Rect( screenSize.width*0.025f, screenSize.height*0.9f, screenSize.width*0.4f, screenSize.height*0.1f), "Repeats: " + currentRepeats + " of " + int.Parse(currentTotalRepititions) + " complete", "MainLabelLeft" );
				} else {
					GUI.Label( new Rect( screenSize.width*0.05f, screenSize.height*0.9f, screenSize.width*0.4f, screenSize.height*0.1f), "###ERROR###", "MainLabelLeft" );
				}

				// The speaker button toggles activity music through sndManager and shows the
				// matching icon.
				if ( ! bBrainSkillBoxActive && minimize ) {
					if ( activityMusicEnabled ) {
						if ( DoButton( new Rect( screenSize.width*0.94f, screenSize.height*0.275f, screenSize.width*0.12f, screenSize.width*0.05f), string.Empty, "BackPanel", true ) ) {
							activityMusicEnabled = ! activityMusicEnabled;
							Debug.Log( "Stopping activity music" );
	                        sndManager.StopActivityMusic();
						}
						GUI.DrawTexture( new Rect( screenSize.width*0.955f, screenSize.height*0.285f, screenSize.width*0.04f, screenSize.width*0.04f), soundOnButton );
					} else {
						if ( DoButton( new Rect( screenSize.width*0.94f, screenSize.height*0.275f, screenSize.width*0.12f, screenSize.width*0.05f), string.Empty, "BackPanel", true ) ) {
							activityMusicEnabled = ! activityMusicEnabled;
							Debug.Log( "Starting activity music" );
							sndManager.StartActivityMusic();
						}
						GUI.DrawTexture( new Rect( screenSize.width*0.955f, screenSize.height*0.285f, screenSize.width*0.04f, screenSize.width*0.04f), soundOffButton );
					}
				}
				
				if ( !bBrainSkillBoxActive && minimize && showAnimControl ) {
					DoAnimationControls();
				}
				
				// Stopwatch button. On a press, an active first or third tutorial bubble clears
				// all three, while an active second bubble on its own moves on to the third. The
				// strip is then toggled and the pip camera enabled. The click sound plays even
				// when tutorial step 7 blocks the rest.
				if ( ! bBrainSkillBoxActive && ! bBrainSkillBoxActive && minimize ) {
					if ( DoButton( new Rect( screenSize.width*0.945f, screenSize.height*0.58f, screenSize.width*0.125f, screenSize.width*0.05f), string.Empty, "BackPanel", false ) ) {
						if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
		                    if( tutorialPopUpEnabled || tutorialPopUpEnabled3 ){
								tutorialPopUpEnabled = false;
								tutorialPopUpEnabled2 = false;
								tutorialPopUpEnabled3 = false;
							}
		                    
							if ( tutorialPopUpEnabled2 ) {
								tutorialPopUpEnabled2 = false;
								tutorialPopUpEnabled3 = true;
					        }

							timerShown = !timerShown;
							disableCameraAtStart = false;

							if( !pipCameraCam.enabled ){
								pipCameraCam.enabled = true;
							}
						}
						
						sndManager.PlayOneShotSound( ( timerShown ? moveOut : moveIn ), true );
					}
					GUI.DrawTexture( new Rect( screenSize.width*0.955f, screenSize.height*0.5925f, screenSize.width*0.035f, screenSize.width*0.035f), stopwatch );
					// Each call restarts the slide, toward 0 when the strip is shown or toward 1
					// when hidden.
					StopCoroutine( "MoveTimerButtons" );
					if ( timerShown ) {
						StartCoroutine( MoveTimerButtons( timerScrollXPos, 0.0f, 0.1f ) );
					} else {
						StartCoroutine( MoveTimerButtons( timerScrollXPos, 1.0f, 0.1f ) );
					}
					 
					// Button rects are relative to the group below, which starts at x = screen
					// width * (0.5 + timerScrollXPos).
					float buttonWidth= screenSize.width*0.05f;
					float buttonHeight= screenSize.width*0.09f;
					 
					Rect rewindPosition = new Rect( screenSize.width*0.14f, screenSize.width*0.03f, buttonWidth, buttonHeight );
					 
					Rect timerButtonPos = new Rect( screenSize.width*0.195f, screenSize.width*0.0525f, buttonWidth*5f, buttonHeight*0.5f );
					 
					Rect nextPosition = new Rect( screenSize.width*(0.448f+floatAdjuster), screenSize.width*0.03f, buttonWidth, buttonHeight );
	                
	                GUI.BeginGroup( new Rect( screenSize.width*(0.5f+timerScrollXPos), screenSize.height*0.65f, screenSize.width*0.7f, screenSize.height*0.6f ) );

					GUI.DrawTexture ( new Rect( screenSize.width*0f, screenSize.height*0f, screenSize.width*0.6f, screenSize.width*0.15f ), timerButtonsBackground );

					// Previous and next are ignored while the timer runs or on tutorial step 7.
					if ( DoButton( rewindPosition, rewindButton, "Heading1CenterCyan", true ) ) {
						if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
							if ( ! timerRunning ) {
								MarkUpListBack();
							}
						}
					}

					if ( DoButton( nextPosition, forwardButton, "Heading1CenterCyan", true ) ) {
						if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
							if ( ! timerRunning ) {
								MarkUpListNext();
							}
						}
					}
	                
					// A press acts on the label as it was when pressed. The if/else chain handles
					// START TIMER, PAUSE and CONTINUE; the separate checks after it then see the
					// possibly updated label, which is why PAUSE turning into CONTINUE triggers
					// nothing further.
					if ( DoButton( timerButtonPos, timerButtonLabel, "MainButton", true ) || autoTriggerButton ) {
						if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
							if ( tutorialPopUpEnabled ) {
								tutorialPopUpEnabled = false;
							}
							if ( tutorialPopUpEnabled2 ) {
								tutorialPopUpEnabled2 = false;
							}
							if ( tutorialPopUpEnabled3 ) {
								tutorialPopUpEnabled3 = false;
							}

							// START TIMER only arms the countdown at 3.99; the timer itself starts
							// further down in this method, once timerCountdown falls below 0.5.
							if ( timerButtonLabel == "START TIMER"){
								
								StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );

								autoTriggerButton = false;
								beepTimer = 0;
								timerCountdown = 3.99f;
								isTimerCountingDown = true;
								if ( groupInstructions[currentActivityMaster].hasRepsec ) {
									intervalBeep = int.Parse( currentRepSec );
								} else {
									intervalBeep = 0;
								}
							} else if ( timerButtonLabel == "PAUSE" ) {
								pauseOn = true;
								timerRunning = false;
								timerButtonLabel = "CONTINUE";
							} else if ( timerButtonLabel == "CONTINUE" ) {
								pauseOn = false;
								timerRunning = true;
								timerButtonLabel = "PAUSE";
							}
							
							if ( timerButtonLabel == "NEXT INSTRUCTION" ) {
								MarkUpListNext();
							}
							// Rating is entered through GoToRate, which is handled lower in this
							// same call.
							if ( timerButtonLabel == ( "RATE & NEXT ACTIVITY" ) || timerButtonLabel == "RATE ACTIVITY" )  {
								internalState = InternalState.GoToRate;
								currentRepeats = 0;
								pipCameraCam.enabled = false;
								effortless = false;
								easy = false;
								manageable = false;
								difficult = false;
								impossible = false;
								askToSelectRating = false;
							}
							if ( timerButtonLabel == "REPEAT(" + groupInstructions[currentActivityMaster].currentRepeatAmount + ")" ) {
								// Decrements the current group's count once, then walks back from
								// the current group to gotoGroup - 1. Earlier groups that have
								// their own repeats are reset on the way. The loop then jumps to
								// gotoGroup, and going below group 0 stops it at 0.
								int repeatGroup = currentActivityMaster;
								groupInstructions[repeatGroup].currentRepeatAmount -= 1;
								// Example: current group 3, with gotoGroup 1 and 2 repeats. The
								// press leaves group 3 at 1, and the loop steps the index to 2, 1
								// and 0, resetting each of those groups that has its own repeats.
								// It then reaches -1, which it clamps to 0 before stopping, and
								// the highlight jumps to group 1. Group 3 is not reset, so the
								// next visit shows REPEAT(1) and the one after that NEXT
								// INSTRUCTION.
								for ( int i = currentActivityMaster; i >= groupInstructions[repeatGroup].gotoGroup - 1; i-- ) {
									currentActivityMaster -= 1;
									if ( currentActivityMaster >= 0 ) {
										if ( groupInstructions[currentActivityMaster].originalRepeatAmount > 0 ) {
											groupInstructions[currentActivityMaster].ResetAmountOfRepeats();
										}
									} else {
										currentActivityMaster = 0;
										break;
									}
								}
								currentActivityMaster = groupInstructions[repeatGroup].gotoGroup;
								StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
							}
						}
					}

					GUI.EndGroup();
					
					// Countdown: shows 3, 2, 1 from the floor of timerCountdown with an interval
					// beep at most once per second, then GO with a single finish beep guarded by
					// playOneShotSound. Below 0.5 the timer starts with half a second added to
					// timer, and the label becomes PAUSE.
					if ( ! timerRunning && internalState == InternalState.Activity ) {
						//INITIAL BEEP STARTS HERE
						if ( timerCountdown >= 1f && isTimerCountingDown ) {
							timerButtonLabel = Mathf.Floor( timerCountdown ).ToString();
							timerCountdown -= Time.deltaTime * 0.5f;
							if ( Time.time > timerBeepTimer ) {
								if ( sndManager ) {
									sndManager.PlayOneShotSound( interval_beep_sound, false );
								} else {
									GetComponent<AudioSource>().pitch = 1;
									GetComponent<AudioSource>().PlayOneShot( interval_beep_sound );
								}
								timerBeepTimer = Time.time + 1f;
							}
						} else if ( timerCountdown < 1f && isTimerCountingDown ) {
							if ( playOneShotSound ) {
								if ( sndManager ) {
									sndManager.PlayOneShotSound( finish_beep_sound, false );
									playOneShotSound = false;
								} else {
									GetComponent<AudioSource>().pitch = 1;
									GetComponent<AudioSource>().PlayOneShot( finish_beep_sound );
									playOneShotSound = false;
								}
							}
							timerButtonLabel = "GO";
							timerCountdown -= Time.deltaTime * 0.5f;
						}
						if ( timerCountdown < 0.5f && isTimerCountingDown ) {
							isTimerCountingDown = false;
							timerRunning = true;
							timer += 0.5f;
							timerButtonLabel = "PAUSE";
						}
					}
				}
			}

			float ratePosY = screenSize.height * 0.02f;

			// Runs once transmissions are done. It resets the session, stops all coroutines on
			// this behaviour, sends the coach to Idle2 and re-arms the first tutorial bubble. It
			// then looks for a commitment entry whose yyyy-mm-dd date equals today in UTC and
			// copies its ratings into courseFeedback, so a rating saved earlier for the other
			// activity is kept alongside this one. Null fields become empty strings first, and
			// dates with fewer than three parts are skipped. The method returns here on every call
			// in this state.
			if ( internalState == InternalState.GoToRate ) {
				if ( ! MCP.isTransmitting ) {
					internalState = InternalState.Rate;
					animState = AnimState.fadingToIdle;
					currentRepeats = 0;
					currentActivityMaster = 0;
					restTimeRunning = false;
					StopAllCoroutines();
					currentAnimator.SetBool( "Idle2", true );
					exerciseFrameTime = 0.0f;
					
					tutorialPopUpEnabled = true;
					tutorialPopUpEnabled2 = false;
					
					Debug.Log ( "Checking for previous activity data" );
					System.DateTime posibleNull = System.DateTime.UtcNow;
					
					Debug.Log ( "today: " + posibleNull.ToString() );
					
					if ( commitmentList.Count > 0 ) {
						foreach ( MCP.CommitmentData data in commitmentList ) {
							if ( data.zingDay == null ) {
								data.zingDay = String.Empty;
							}
							if ( data.date == null ) {
								data.date = "1970-01-01";
							}
							if ( data.act1ID == null ) {
								data.act1ID = String.Empty;
							}
							if ( data.act1Rat == null ) {
								data.act1Rat = String.Empty;
							}
							if ( data.act2ID == null ) {
								data.act2ID = String.Empty;
							}
							if ( data.act2Rat == null ) {
								data.act2Rat = String.Empty;
							}
							
							string[] dates = data.date.Split('-');
							
							if ( dates.Length < 3 ){
								continue;
							}
							
							if ( int.Parse( dates[0] ) == posibleNull.Year && int.Parse( dates[1] ) == posibleNull.Month && int.Parse( dates[2] ) == posibleNull.Day ) {
								Debug.Log ( "Commitment for this date found: " + posibleNull.ToString() );
								courseFeedback.exercise1Feedback = data.act1RatTxt;
								courseFeedback.exercise2Feedback = data.act2RatTxt;
								courseFeedback.exercise1Level = data.act1Rat;
								courseFeedback.exercise2Level = data.act2Rat;
								courseFeedback.exerciseID1 = data.act1ID;
								courseFeedback.exerciseID2 = data.act2ID;
							}
						}
					}
					
					rateComments = String.Empty;
					effortless = easy = manageable = difficult = impossible = false;
				}
				timerRunning = false;
				beepTimer = 0;
				timerCountdown = 0;
				return;
			}
			
			// Rate form: the checked tickbox is still drawn as a button, but its result is
			// ignored, so pressing it keeps the choice. Pressing an unchecked box selects it and
			// clears the other four.
			if ( internalState == InternalState.Rate ) {
				chairObject.SetActive( false );
				tableObject.SetActive( false );
				Rect rateArea = screenSize;

				GUI.Box( new Rect( screenSize.width*0.02f, screenSize.height*0.1f + screenSize.width*0.02f, screenSize.width*0.96f, screenSize.height*0.9f - screenSize.width*0.04f ), string.Empty, "BackPanel" );
				ratePosY += rateArea.height*0.1f;

				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label( new Rect( 0, ratePosY, rateArea.width, rateArea.height*0.15f ), "Comments about this activity (optional)", "Heading1CenterCyan" );
				ratePosY += rateArea.height*0.125f;
				rateComments = GUI.TextField( new Rect( rateArea.width*0.05f, ratePosY, rateArea.width*0.9f, rateArea.height*0.2f ), rateComments, "MainInputUpperLeft" );
				ratePosY += rateArea.height*0.175f;
				GUI.Label( new Rect( 0, ratePosY, rateArea.width, rateArea.height*0.15f ), "Rate how you found this activity", "Heading1CenterCyan" );
				ratePosY += rateArea.height*0.075f;

				if ( effortless ) {
					DoButton( new Rect( rateArea.width*0.15f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f ), tickBox_check, "TransparentButton", true );
				} else {
					if ( DoButton( new Rect( rateArea.width*0.15f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox, "TransparentButton", true ) ) {
						effortless = true;
						easy = false;
						manageable = false;
						difficult = false;
						impossible = false;
					}
				}
				if ( easy ) {
					DoButton( new Rect( rateArea.width*0.3f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox_check, "TransparentButton", true );
				} else {
					if ( DoButton( new Rect( rateArea.width*0.3f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox, "TransparentButton", true ) ) {
						effortless = false;
						easy = true;
						manageable = false;
						difficult = false;
						impossible = false;
					}
				}
				if ( manageable ) {
					DoButton( new Rect( rateArea.width*0.45f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox_check, "TransparentButton", true );
				} else {
					if ( DoButton( new Rect( rateArea.width*0.45f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox, "TransparentButton", true ) ) {
						effortless = false;
						easy = false;
						manageable = true;
						difficult = false;
						impossible = false;
					}
				}
				if ( difficult ) {
					DoButton( new Rect( rateArea.width*0.6f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox_check, "TransparentButton", true );
				} else {
					if ( DoButton( new Rect( rateArea.width*0.6f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox, "TransparentButton", true ) ) {
						effortless = false;
						easy = false;
						manageable = false;
						difficult = true;
						impossible = false;
					}
				}
				if ( impossible ) {
					DoButton( new Rect( rateArea.width*0.75f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox_check, "TransparentButton", true );
				} else {
					if ( DoButton( new Rect( rateArea.width*0.75f, ratePosY, rateArea.width*0.1f, rateArea.width*0.1f), tickBox, "TransparentButton", true ) ) {
						effortless = false;
						easy = false;
						manageable = false;
						difficult = false;
						impossible = true;
					}
				}
				ratePosY += rateArea.height*0.125f;
				
				GUI.Label( new Rect( rateArea.width*0.1f, ratePosY, rateArea.width*0.2f, rateArea.height*0.15f), "Effortless", "MainLabelCenter" );
				GUI.Label( new Rect( rateArea.width*0.25f, ratePosY, rateArea.width*0.2f, rateArea.height*0.15f), "Easy", "MainLabelCenter" );
				GUI.Label( new Rect( rateArea.width*0.4f, ratePosY, rateArea.width*0.2f, rateArea.height*0.15f), "Manageable", "MainLabelCenter" );
				GUI.Label( new Rect( rateArea.width*0.55f, ratePosY, rateArea.width*0.2f, rateArea.height*0.15f), "Difficult", "MainLabelCenter" );
				GUI.Label( new Rect( rateArea.width*0.7f, ratePosY, rateArea.width*0.2f, rateArea.height*0.15f), "Impossible", "MainLabelCenter" );
				ratePosY += rateArea.height*0.075f;

				// Info Buttons Begin
				if ( ratingInfoPopup == 0 ) {
					// Each info icon opens the popup for its rating; closing the popup sets
					// ratingInfoPopup back to 0.
					if ( DoButton( new Rect( rateArea.width*0.185f, ratePosY, rateArea.width*0.025f, rateArea.width*0.025f), info, "TransparentButton", true ) ) {
						ratingInfoPopup = 1;
					}
					if ( DoButton( new Rect( rateArea.width*0.335f, ratePosY, rateArea.width*0.025f, rateArea.width*0.025f), info, "TransparentButton", true ) ) {
						ratingInfoPopup = 2;
					}
					if ( DoButton( new Rect( rateArea.width*0.485f, ratePosY, rateArea.width*0.025f, rateArea.width*0.025f), info, "TransparentButton", true ) ) {
						ratingInfoPopup = 3;
					}
					if ( DoButton( new Rect( rateArea.width*0.635f, ratePosY, rateArea.width*0.025f, rateArea.width*0.025f), info, "TransparentButton", true ) ) {
						ratingInfoPopup = 4;
					}
					if ( DoButton( new Rect( rateArea.width*0.785f, ratePosY, rateArea.width*0.025f, rateArea.width*0.025f), info, "TransparentButton", true ) ) {
						ratingInfoPopup = 5;
					}
				} else if ( ratingInfoPopup <= 5 ) {
					if ( DoPopUpBox( infoTitles[ratingInfoPopup], infoStrings[ratingInfoPopup], PopUpType.notification ) ) {
						ratingInfoPopup = 0;
					}
				}
				// Info Buttons End
				ratePosY += rateArea.height*0.125f;

				// Save Button Begins
				if ( effortless || easy || manageable || difficult || impossible ) {
					// Next Activity appears only after a rating is chosen and while no info popup
					// is open.
					if ( ratingInfoPopup == 0 && DoButton( new Rect( rateArea.width*0.25f, ratePosY, rateArea.width*0.5f, rateArea.height*0.1f), "Next Activity", "MainButton", true ) ) {
						pipCameraCam.enabled = true;
						// The index is saved before any switch to the second activity, so
						// UpdateCommitmentData reports the activity that was rated.
						int ratedActivityIndex = activityIndex;
						if ( effortless || easy || manageable || difficult || impossible ) {
							internalState = InternalState.Activity;
							currentRepeats = 0;
							currentActivityMaster = 0;
							if ( MCP.userInfo != null ) {
								courseFeedback.zingDay = MCP.userInfo.currentZingDay.ToString();
								courseFeedback.exerciseID1 = todaysActivityA.id;
								courseFeedback.exerciseID2 = todaysActivityB.id;
								
								// Ratings map to levels 0 (effortless) through 4 (impossible),
								// stored as text in the slot for activity 1 or activity 2.
								int ratingLevel = 1;
								if ( effortless ) {
									ratingLevel = 0;
								} else if ( easy ) {
									ratingLevel = 1;
								} else if ( manageable ) {
									ratingLevel = 2;
								} else if ( difficult ) {
									ratingLevel = 3;
								} else if ( impossible ) {
									ratingLevel = 4;
								}
								
								if ( activityIndex == 0 ) {
									courseFeedback.exercise1Feedback = rateComments;
									courseFeedback.exercise1Level = ratingLevel.ToString();
								} else {
									courseFeedback.exercise2Feedback = rateComments;
									courseFeedback.exercise2Level = ratingLevel.ToString();
								}

								// The earned popup is armed while the day's count was 0 or 1
								// before this rating. For a day: the first rating goes from 0 to 1
								// and shows the popup, and closing it moves to activity B because
								// 1 is odd. The second goes from 1 to 2, and closing the popup
								// opens the commitment view because 2 is even. Later ratings move
								// on through the count > 2 branch below.
								if ( myActivityCount <= 1 ) {
									zingEarnedPopUpTripped = false;
									myActivityCount++;
									MCP.userInfo.memberProfile.todaysExerciseCount = myActivityCount.ToString();
									StartCoroutine( MCP.UpdateMemberProfile( false ) );
								} else {
									zingEarnedPopUpTripped = true;
									myActivityCount++;
									MCP.userInfo.memberProfile.todaysExerciseCount = myActivityCount.ToString();
									StartCoroutine( MCP.UpdateMemberProfile( false ) );
								}
							} else {
								// Without a user the count starts from 0 on each call, so it only
								// reaches 1 and the screen returns to Activity on the same
								// activity.
								myActivityCount++;
								if ( MCP.userInfo != null && MCP.userInfo.memberProfile != null ) {
									MCP.userInfo.memberProfile.todaysExerciseCount = myActivityCount.ToString();
								}
							}

							// From the third rating of the day on, an even count opens the
							// commitment view, disabling the leeroom2 object in tutorial mode, and
							// an odd count loads activity B.
							if ( myActivityCount > 2 ) {
								if ( myActivityCount % 2 == 0 ) {
									if ( MCP.isTutorial ) {
										camObjCam.enabled = true;
										GameObject tempg = GameObject.Find( "leeroom2" );
										if ( tempg != null ) {
											Debug.Log ( "Disabling leeroom2" );
											tempg.SetActive( false );
										}
									}
                                    internalState = InternalState.GoToCommitment;
								} else {
								    currentRepeats = 0;
								    currentActivityMaster = 0;
								    restTimeRunning = false;
								    activityIndex += 1;
                                    currentActivity = todaysActivityB;
								    // setActivityLevels makes Update apply the member's level for
								    // activityIndex 1, which re-splits the instructions again with
								    // B's values.
								    setActivityLevels = true;
								    SplitInstructions();
							        StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
								    
								    if ( ! timerRunning ) {
									    if ( groupInstructions[currentActivityMaster].hasTime && currentTimeInSeconds != null && currentTimeInSeconds != string.Empty ) {
										    timerObject.SetActive( true );
										    StartCoroutine ( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
									    } else if ( groupInstructions[currentActivityMaster].hasRest && currentRestTimeInSeconds != null && currentRestTimeInSeconds != string.Empty ) {
										    timerObject.SetActive( true );
										    StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
									    } else {
										    timerObject.SetActive( true );
										    StartCoroutine( SetInitialTime( 0, 1f, false ) );
									    }
								    }
                                }
							}
							PickAvatar();
						} else {
							askToSelectRating = true;
						}

						if ( ratedActivityIndex == 0 ) {
							UpdateCommitmentData( 1 );
						} else {
							UpdateCommitmentData( 2 );
						}
					}
				}

				if ( askToSelectRating ) {
					GUI.Box( new Rect( rateArea.width*0.75f, ratePosY, rateArea.width*0.5f, rateArea.height*0.15f), "Please Select a Rating", "MainLabelLeft" );
				}
			}

			// Commitment view: hides the pip camera, the furniture, every object tagged Character
			// and the map background, then draws the week. When a booster is still due and
			// tutorial mode is off, the booster button appears, and Continue moves left to make
			// room (isTutorialClicked is true when that button was drawn). Continue calls Back,
			// and in tutorial mode it marks step 9 first.
			if ( internalState == InternalState.Commitment ) {
				if ( MCP.isTutorial ) {
					camObjCam.enabled = true;
					GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), background );
				}
				timerShown = false;
				pipCameraCam.enabled = false;

				chairObject.SetActive( false );
				tableObject.SetActive( false );

				GameObject[] characters = GameObject.FindGameObjectsWithTag("Character");
				foreach( GameObject x in characters ) {
					x.SetActive( false );
				}

				mapBackground.gameObject.SetActive( false );

				int firstMember = DrawWeeklyCommitment( new Rect( screenSize.width*0.02f, screenSize.height*0.145f, screenSize.width*0.96f, screenSize.height*0.815f) );

				GUI.color = Color.white;
				if ( MCP.userInfo != null ) {
					if ( !BoosterAlreadyDone() ) {
						if ( MCP.isTutorial && MCP.coachIsUp ) {
							GUI.color = new Color( 1, 1, 1, 0.5f );
						}

						bool isTutorialClicked = false;
						if ( ! MCP.isTutorial && MCP.userInfo.memberProfile != null ) {
							if ( DoButton( new Rect( screenSize.width*0.525f, screenSize.height*0.8f, screenSize.width*0.2f, screenSize.height*0.1f ), "Zing Booster", "MainButton", true ) ) {
								LoadMenu( "ZingBoosterAvailable_Screen" );
							}
							isTutorialClicked = true;
						}

						GUI.color = Color.white;

						float continueButtonXPos = screenSize.width*0.4f;
						if ( isTutorialClicked ) {
							continueButtonXPos = screenSize.width*0.275f;
						}
					
						if ( DoButton( new Rect( continueButtonXPos, screenSize.height*0.8f, screenSize.width*0.2f, screenSize.height*0.1f), "Continue", "MainButton", true ) ) {
							if ( MCP.isTutorial ) {
								MCP.userInfo.memberProfile.tutorialStep = "9";
							}
							Back();
						}
					} else if ( DoButton( new Rect( screenSize.width*0.4f, screenSize.height*0.8f, screenSize.width*0.2f, screenSize.height*0.1f), "Continue", "MainButton", true ) ) {
						if ( MCP.isTutorial ) {
							MCP.userInfo.memberProfile.tutorialStep = "9";
						}
						Back();
					}
				}

				// Tutorial step 8 places the coach in the room and shows a coach popup; dismissing
				// it sets step 9.
				if ( MCP.isTutorial && MCP.userInfo.memberProfile.tutorialStep == "8" ) {
					camObjCam.enabled = true;

					if ( camObj.transform.FindChild( "Directional light" ) != null ) {
						camObj.transform.FindChild( "Directional light" ).gameObject.SetActive( true );
					}
	                tableObject.SetActive( false );
					chairObject.SetActive( false );
					ShowAndMoveAvatar( maleAvatar, new Vector3( -1.2f, -1.95f, 1.75f ) );
					coachObject.transform.localEulerAngles = new Vector3( 0f, 120.0f, 0f );

					coachObject.SetActive( true );
					if ( DoCoachPopup( new Rect( screenSize.width*0.25f, screenSize.height*0.4f, screenSize.width*0.25f, screenSize.height*0.3f), screenSize.height*0.54f, MCP.Text(5716), true, false ) ) {
						MCP.userInfo.memberProfile.tutorialStep = "9";
					}
				}
			}
			
			// Closing the earned popup adds 10 to the user's zingBits and starts
			// MCP.UpdateCaptainSugarLump. It then moves on by the day's count read at the top of
			// this call, which already includes the rating: an even count goes to the commitment
			// view, and an odd count loads activity B with the same steps as the save path.
			if ( !zingEarnedPopUpTripped && DoPopUpBox( "ZingBits Earned!", "Congratulations you have earned 10 ZingBits!", PopUpType.zingbitearned ) ) {
			    zingEarnedPopUpTripped = true;
				
				if ( MCP.userInfo != null ) {
					int newZingBits = int.Parse( MCP.userInfo.zingBits ) + 10;
					Debug.Log( "Adding 10 ZingBits...." );
					MCP.userInfo.zingBits = newZingBits.ToString();
					StartCoroutine( MCP.UpdateCaptainSugarLump() );

					if ( myActivityCount % 2 == 0 ) {
						if ( MCP.isTutorial ) {
							camObjCam.enabled = true;
							
							GameObject tempg = GameObject.Find( "leeroom2" );
							if ( tempg != null ) {
								Debug.Log ( "Disabling leeroom2" );
								tempg.SetActive( false );
							}
						}
                        internalState = InternalState.GoToCommitment;
					} else {
					    currentRepeats = 0;
					    currentActivityMaster = 0;
					    restTimeRunning = false;
					    activityIndex += 1;
                        currentActivity = todaysActivityB;
					    setActivityLevels = true;
					    SplitInstructions();
					    StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
					    if ( !timerRunning ) {
						    if ( groupInstructions[currentActivityMaster].hasTime && currentTimeInSeconds != null && currentTimeInSeconds != String.Empty ) {
							    timerObject.SetActive( true );
							    StartCoroutine ( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
						    } else if ( groupInstructions[currentActivityMaster].hasRest && currentRestTimeInSeconds != null && currentRestTimeInSeconds != String.Empty ) {
							    timerObject.SetActive( true );
							    StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
						    } else {
							    timerObject.SetActive( true );
							    StartCoroutine( SetInitialTime( 0, 1f, false ) );
						    }
					    }
					}
				}
			}
		} else if ( DoPopUpBox( crashTitle, crashMessage, PopUpType.critical ) ) {
			MCP.userInfo.memberProfile.tutorialStep = "8";
			Application.LoadLevel( "Main_Screen_Blank" );
		}

		// Tutorial step 7 overlay. The label style's colour and alignment are saved and restored
		// around the bubble, so later GUI calls keep theirs. The bubble grows with its text, and a
		// transparent button over it moves to step 8 and turns the avatar camera off. Step 7 also
		// blocks most other buttons on this screen.
		if ( MCP.isTutorial && MCP.userInfo.memberProfile.tutorialStep == "7" ) {
			Color previousTextColor = MenuScreen.skin.label.normal.textColor;
			MenuScreen.skin.label.normal.textColor = Color.black;
			TextAnchor previousAlignment = MenuScreen.skin.label.alignment;
			MenuScreen.skin.label.alignment = TextAnchor.UpperCenter;

			Rect bubbleRect = new Rect( screenSize.width*0.225f, screenSize.height*0.175f, screenSize.width*0.3f, screenSize.height*0.325f );
			float pointerOffset = 19f;
			float bubbleTextHeight = MenuScreen.skin.GetStyle( "MainLabelCenterWhite" ).CalcHeight( new GUIContent( MCP.Text(5724) ), bubbleRect.width*1.125f ) + bubbleRect.height*0.2f;

			if ( bubbleTextHeight > bubbleRect.height*0.5f ) {
				GUI.Label( new Rect( bubbleRect.x - bubbleRect.width*0.05f, bubbleRect.y - bubbleRect.height*0.25f, bubbleRect.width*1.5f, bubbleTextHeight ), string.Empty, "BackPanelCyan" );
			} else {
				GUI.Label( new Rect( bubbleRect.x - bubbleRect.width*0.05f, bubbleRect.y - bubbleRect.height*0.25f, bubbleRect.width*1.5f, bubbleRect.height*0.5f ), string.Empty, "BackPanelCyan" );
			}

			Rect pointerRect = new Rect( bubbleRect.x + bubbleRect.width*1.7125f - pointerOffset, screenSize.height*0.225f, bubbleRect.width*-0.25f, bubbleRect.height*0.2f );
			GUI.DrawTexture( pointerRect, popupBubblePointer );

			Rect textRect = new Rect( bubbleRect.x + bubbleRect.width*0.15f, bubbleRect.y - bubbleRect.height*0.175f, bubbleRect.width*1.125f, bubbleTextHeight );
			GUI.Label( textRect, MCP.Text(5724), "MainLabelCenterWhite" );

			MenuScreen.skin.label.normal.textColor = previousTextColor;
			MenuScreen.skin.label.alignment = previousAlignment;

			if ( DoButton( new Rect( bubbleRect.x - bubbleRect.width*0.1f, bubbleRect.y - bubbleRect.height*0.3f, bubbleRect.width*1.75f, bubbleRect.height*1.75f ), string.Empty, "MainLabelCenter", true ) ) {
				camObjCam.enabled = false;
				MCP.userInfo.memberProfile.tutorialStep = "8";
			}
		}

		// The side gizmo is drawn only outside tutorial mode.
		if ( ! MCP.isTutorial ) {
			DoSideGizmo( true );
		}
    }
	
	private void setGender( Gender g ) {
		currentGender = g;
	}
	
	public void VerifyMatrix() {
	}
	
	/// <summary>
	/// Runs the play and stop button for the coach's demo animation, using the animator's current
	/// state on layer 0 to finish the fading transitions. Play re-picks the coach, crossfades to
	/// the state named after the activity id with a normalized transition of 1 / clip length, and
	/// lifts the animator speed to 1 if it was 0.25 or less. Stop halts all coroutines on this
	/// behaviour, including timer presets and scroll moves, and sets Idle, or Idle2 when the
	/// animator is already in "Idle 01".
	/// </summary>
	public void DoAnimationControls() {
		if ( currentAnimator == null ) {
			return;
		}
		
		AnimatorStateInfo stateInfo = currentAnimator.GetCurrentAnimatorStateInfo(0);

			if ( animState == AnimState.fadingToAnim && stateInfo.IsName( currentActivity.id ) ) {
				animState = AnimState.animation;
			}
			if ( animState == AnimState.fadingToIdle && ! stateInfo.IsName( currentActivity.id ) ) {
				animState = AnimState.idle;
			}
			// When the demo leaves the activity state on its own, the frame counters reset and, if
			// the timer is idle, the second tutorial bubble appears.
			if ( animState == AnimState.animation && ! stateInfo.IsName( currentActivity.id ) ) {
				exerciseFrameTime = 0;
				oneSecondTime = 0;
				if ( ! timerRunning ) {
					tutorialPopUpEnabled2 = true;
				}
				animState = AnimState.idle;
			}
			if ( animState == AnimState.animation ) {
				if ( DoButton( new Rect( screenSize.width*0.91f, screenSize.height*0.4f, screenSize.width*0.12f, screenSize.width*0.08f), string.Empty, "BackPanel", true ) ) {
					restTimeRunning = false;
					StopAllCoroutines();

					if ( ! stateInfo.IsName( "Idle 01" ) ) {
						currentAnimator.SetBool( "Idle", true );
					} else {
						currentAnimator.SetBool( "Idle2", true );
					}
					exerciseFrameTime = 0;
                    animState = AnimState.fadingToIdle;
				    Debug.Log ( "going to fading to idle 2" );
					currentRepeats = 0;
				}
				GUI.DrawTexture( new Rect( screenSize.width*0.94f, screenSize.height*0.423f, screenSize.width*0.05f, screenSize.width*0.05f), stopButton );
			} else if ( animState == AnimState.idle ) {
				if ( DoButton( new Rect( screenSize.width*0.91f, screenSize.height*0.4f, screenSize.width*0.12f, screenSize.width*0.08f), string.Empty, "BackPanel", true ) ) {
					if(!MCP.isTutorial || MCP.userInfo.memberProfile.tutorialStep != "7"){
						PickAvatar();

						currentAnimator.CrossFade( currentActivity.id, 1.0f / stateInfo.length, 0 , ( exerciseFrameTime - ( 1.0f * oneSecondTime) > 0 ? ( exerciseFrameTime - ( 1.0f * oneSecondTime ) ) : 0 ) );
						currentAnimator.SetBool( "Idle", false );
						currentAnimator.SetBool( "Idle2", false );
						if ( currentAnimator.speed <= 0.25f ) {
							currentAnimator.speed = 1;
						}
						if ( tutorialPopUpEnabled ) {
							tutorialPopUpEnabled = false;
						}
					    animState = AnimState.fadingToAnim;
					}
				}
				GUI.DrawTexture( new Rect( screenSize.width*0.94f, screenSize.height*0.423f, screenSize.width*0.05f, screenSize.width*0.05f), playButton );
			}
		
	}
	
	/// <summary>
	/// Returns a three-letter upper-case day name after shifting the number by one week into range,
	/// so -1 gives SAT and 8 gives MON. Values below -7 or above 13 stay out of range: DayOfWeek
	/// then formats as a number, and Substring throws when that text has fewer than three
	/// characters.
	/// </summary>
	private string GetDayOfTheWeek( int dayNumber ) {
		if ( dayNumber < 0 ) {
			dayNumber += 7;
		}
		if ( dayNumber >= 7 ) {
			dayNumber -= 7;
		}
		string dayName = ( (DayOfWeek) dayNumber ).ToString();
		dayName = dayName.ToUpper().Substring( 0,3 );
		return dayName;
	}
	
	/// <summary>
	/// Returns true when any commitment entry's date, in year, month, day order with '-' or '/' as
	/// separators, matches day. Entries with a null date are skipped, and an entry with too few
	/// parts or with non-numeric parts is logged and skipped.
	/// </summary>
	private bool DataExistsForDay( DateTime day ) {
		bool returnBool = false;
		int counter = 0;
		foreach ( MCP.CommitmentData comment in commitmentList ) {
			if ( comment.date == null ){
				continue;
			}
			String build = comment.date;
			
			build=build.Replace('-','/');
			String[] splitString = build.Split( new Char[] {'/'}, StringSplitOptions.RemoveEmptyEntries );
			
			int year=0;
			int month=0;
			int timeDay=0;
			try{
				year = int.Parse( splitString[0] );
				month = int.Parse( splitString[1] );
				timeDay = int.Parse( splitString[2] );
				if ( timeDay == day.Day && month == day.Month && year == day.Year ) {
					returnBool = true;
					break;
				}
			}catch(System.Exception exc){
				Debug.Log(exc.ToString());
				returnBool = false;
			}

			counter++;
		}
		return returnBool;
	}

    /// <summary>
    /// Copies courseFeedback into the shared MCP.commitmentData and starts the upload for
    /// activityNumber. The count already includes this rating, so act1Count is count / 2 rounded up
    /// and act2Count is count / 2 rounded down: 3 ratings give 2 and 1. The date uses
    /// DateTime.Today.ToString(), which follows the current culture. Null rating fields are
    /// replaced with empty strings before sending.
    /// </summary>
    private void UpdateCommitmentData( int activityNumber ) {
        if (MCP.commitmentData == null)
        {
            MCP.commitmentData = new MCP.CommitmentData();
        }
		int count = int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount);
		MCP.commitmentData.date = System.DateTime.Today.ToString();
        MCP.commitmentData.act1RatTxt = courseFeedback.exercise1Feedback;
        MCP.commitmentData.act1Rat = courseFeedback.exercise1Level;
        MCP.commitmentData.act1Count = ((count / 2) + count % 2).ToString();
        MCP.commitmentData.act1ID = courseFeedback.exerciseID1;
        MCP.commitmentData.act2RatTxt = courseFeedback.exercise2Feedback;
        MCP.commitmentData.act2Rat = courseFeedback.exercise2Level;
        MCP.commitmentData.act2Count = ((count / 2)).ToString();
        MCP.commitmentData.act2ID = courseFeedback.exerciseID2;
        MCP.commitmentData.zingDay = (MCP.userInfo.currentZingDay).ToString();

        if ( MCP.commitmentData.act1Rat == null ) {
            Debug.Log( "Act1Rat is null" );
            MCP.commitmentData.act1Rat = string.Empty;
        }
        if ( MCP.commitmentData.act2Rat == null ) {
            Debug.Log( "Act2Rat is null" );
            MCP.commitmentData.act2Rat = string.Empty;
        }
        if ( MCP.commitmentData.act1RatTxt == null ) {
            Debug.Log( "Act1RatTxt is null" );
            MCP.commitmentData.act1RatTxt = string.Empty;
        }
        if ( MCP.commitmentData.act2RatTxt == null ) {
            Debug.Log( "Act2RatTxt is null" );
            MCP.commitmentData.act2RatTxt = string.Empty;
        }

        Debug.Log( "act1Rat: " + courseFeedback.exercise1Level + " act2Rat: " + courseFeedback.exercise2Level + " act1ID: " + courseFeedback.exerciseID1 + " act2ID: " + courseFeedback.exerciseID2 );

        StartCoroutine(MCP.UpdateCommitmentData(activityNumber));
	}
	
	/// <summary>
	/// Moves the highlight to the next group, staying on the last one, and presets that group's
	/// timer without starting it; beep state and countdown are cleared first. TryParse leaves 0 for
	/// an empty or non-numeric level value, so unlike the other presets this one never throws.
	/// </summary>
	private void MarkUpListNext() {
		beepTimer = intervalBeep = 0;
        isTimerCountingDown = false;
		pauseOn = false;
		timerRunning = false;
		StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
		
		if ( currentActivityMaster < g_groupIndex ) {
			currentActivityMaster += 1;
		}
		
		if ( ! timerRunning ) {
			if ( groupInstructions[currentActivityMaster].hasTime ) {
				timerObject.SetActive( true );
				int temp1 = 0;
				int.TryParse( currentTimeInSeconds, out temp1 );
				StartCoroutine( SetInitialTime( temp1, 1f, false ) );
			}else if( groupInstructions[currentActivityMaster].hasRest ){
				int temp1 = 0;
				int.TryParse( currentRestTimeInSeconds, out temp1 );
				timerObject.SetActive( true );
				StartCoroutine( SetInitialTime( temp1, 1f, false ) );
			}else{
				timerObject.SetActive( true );
				StartCoroutine( SetInitialTime( 0, 1f, false ) );
			}
		}

		Debug.Log ( "currentActivityMaster " + currentActivityMaster );
	}
	
	/// <summary>
	/// Moves the highlight back one group. At group 0 with passes already done, it returns to the
	/// group before the last and undoes one pass: with g_groupIndex 4 and 2 passes it goes to group
	/// 3 with 1 pass. At group 0 with no passes it stays put, and the timer is then preset as
	/// elsewhere.
	/// </summary>
	private void MarkUpListBack() {
		pauseOn = false;
		timerRunning = false;
		StartCoroutine( MoveScrollbarToInstruction( 1.0f ) );
		
		if ( currentActivityMaster > 0 ) {
			currentActivityMaster -= 1;
		} else if ( currentActivityMaster == 0 && currentRepeats > 0 ) {
			currentActivityMaster = Mathf.Max( 0, g_groupIndex - 1 );
			currentRepeats--;
		}
		
		if ( ! timerRunning ) {
			if ( groupInstructions[currentActivityMaster].hasTime ) {
				timerObject.SetActive( true );
				StartCoroutine( SetInitialTime( int.Parse( currentTimeInSeconds ), 1f, false ) );
			} else if ( groupInstructions[currentActivityMaster].hasRest ) {
				timerObject.SetActive( true );
				StartCoroutine( SetInitialTime( int.Parse( currentRestTimeInSeconds ), 1f, false ) );
			} else {
				timerObject.SetActive( true );
				StartCoroutine( SetInitialTime( 0, 1f, false ) );
			}
			Debug.Log( "currentActivityMaster " + currentActivityMaster );
		}
	}

	/// <summary>
	/// Leaves the shared avatar camera in a fixed pose with its directional light on for the next
	/// screen. It fades activity music out over 5 s and, if background music is enabled, fades it
	/// back in over 2 s.
	/// </summary>
	public void OnDestroy() {
		if ( camObj != null ) {
			if ( camObj.transform.FindChild( "Directional light" ) != null ) {
				camObj.transform.FindChild( "Directional light" ).gameObject.SetActive( true );
			}

            camObj.transform.position = new Vector3(-0.77f, 1.81f, -1.38f );

			camObj.transform.eulerAngles = new Vector3( 0, 63f, 0 );
		}

		if ( sndManager != null ) {
			sndManager.StartFadeOutActivityMusic( 5f );
			
			if ( sndManager.GetBackgroundMusicEnabled() ) {
				sndManager.StartFadeInBackgroundMusic( 2f, true );
			}
		}
	}

	/// <summary>
	/// Fills repeatModulesList from the repeat tags in the raw activity text and removes every tag
	/// containing "repeat" from the current group lines. Pass one copies all characters from '&lt;'
	/// to '&gt;' into markup. Inside a tag, the character after the first comma becomes the
	/// module's gotoGroup and the one after the second its repeat count, and then the next module
	/// is used; '&lt;repeat,2,3&gt;' gives module 0 goto 2 and 3 repeats. A non-digit after a comma
	/// throws, and more than 32 such tags overrun the array.
	/// </summary>
	void AnalyzeMarkup() {

		openGotoInt = false;
		openRepeatInt = false;
		
		repeatModulesList = new RepeatModule[ 32 ];
		for( int x=0; x < 32; x++ ){
			repeatModulesList[x] = new RepeatModule();
		}
		
		markup = String.Empty;
		markupList.Clear();
		
		currentRepeatMarkup = 0;
		for ( int i = 0; i < currentActivity.activityText.Length; ++i ) {
			if ( currentActivity.activityText[i] == '<' ) {
				saveString = true;
			}

			if ( openGotoInt ) {
				repeatModulesList[currentRepeatMarkup].gotoGroup = int.Parse(currentActivity.activityText[i].ToString());
				repeatValue = RepeatValue.repeatInt;
			}

			if ( openRepeatInt ) {
				repeatModulesList[currentRepeatMarkup].SetAmountOfRepeats(int.Parse(currentActivity.activityText[i].ToString()));
				currentRepeatMarkup++;
				repeatValue = RepeatValue.gotoInt;
			}

			openGotoInt = false;
			openRepeatInt = false;

			if ( currentActivity.activityText[i] == ',' && repeatValue == RepeatValue.gotoInt && saveString){
				openGotoInt = true;
			}

			if ( currentActivity.activityText[i] == ',' && repeatValue == RepeatValue.repeatInt && saveString){
				openRepeatInt = true;
			}

			if ( currentActivity.activityText[i] == '>' ) {
				repeatValue = RepeatValue.gotoInt;
				saveString = false;
				markup = markup + currentActivity.activityText[i];
			}
			

			if ( saveString ) {
				markup = markup + currentActivity.activityText[i];
			}
		}

		// Pass two cuts markup into tag bodies: characters after each '<' collect in tempString,
		// and each '>' adds the body, such as 'repeat,2,3', to markupList.
		for ( int i = 0; i < markup.Length; ++i ) {
			if ( markup[i] == '<' ) {
				saveStringMarkupList = true;
			}
			
			if ( markup[i] == '>' ) {
				saveStringMarkupList = false;
			}

			if ( saveStringMarkupList ) {
				if ( markup[i] != '<' ) {
					tempString = tempString + markup[i];
				}
			} else {
				markupList.Add( tempString );
				tempString = String.Empty;
			}
			
		}
		
		// Pass three rebuilds each repeat tag from its body and deletes it from every group line,
		// so it relies on groupInstructions matching currentActivity.
		for ( int i = 0; i < markupList.Count; ++i ) {
			if ( markupList[i].Contains( "repeat" ) ) {
				for ( int j = 0; j < groupInstructions.Count; j++ ) {
					if ( groupInstructions[j] != null ) {
						for ( int k = 0; k < groupInstructions[j].GetArrayLength(); ++k ) {
							if ( groupInstructions[j].GetString(k) != null ) {
								groupInstructions[j].ReplaceString( k, groupInstructions[j].GetString(k).Replace( "<" + markupList[i] + ">", String.Empty ) );
							}
						}
					}
				}
			}
		}
	}
    private bool ZingBoosterAvailable(){
		return true;
	}
	
	/// <summary>
	/// In tutorial mode, leaving is allowed only past step 7 and after at least one exercise today,
	/// and the avatars are hidden first; otherwise it defers to the base Back.
	/// </summary>
	public override void Back() {
		if ( MCP.isTutorial ) {
			if ( MCP.userInfo.memberProfile.tutorialStep != "7" && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) > 0  ) {
				HideAllAvatars();
				base.Back();
			}
		} else {
			base.Back();
		}
	}
	
	/// <summary>
	/// The base EndGUI is skipped in tutorial mode.
	/// </summary>
	public override void EndGUI(){
		if ( ! MCP.isTutorial ) {
			base.EndGUI();
		}
	}

    /// <summary>
    /// Returns true when a recorded booster day equals the current day, or when the current day is
    /// even and a booster day equals the day before it. Day 10 with a booster on day 9 counts as
    /// done; day 11 with one on day 10 does not. With no booster data it returns false, so the
    /// booster button is offered.
    /// </summary>
    bool BoosterAlreadyDone(){
        if(MCP.boosterData == null){
            Debug.Log( "BoosterDataNotFound" );
            return false;
        }
        
        foreach(string zday in MCP.boosterData.zingDay){
            if( int.Parse(zday) == MCP.userInfo.currentZingDay ) {
                return true;
            } else if ( ( MCP.userInfo.currentZingDay % 2 == 0 ) && ( int.Parse(zday) == ( MCP.userInfo.currentZingDay-1 ) ) ){
                return true;
            }
        }
        return false;
    }
}
