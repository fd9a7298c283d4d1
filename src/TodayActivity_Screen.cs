/*
 * Runs a Unity screen that walks the user through one of the day's two exercises: instructions, an
 * animated demonstration, a countdown timer, a difficulty rating and then a weekly commitment
 * view. Start parses the activity matrix, picks today's activity pair from the profile's course
 * JSON and selects an animator. Update runs the timer, camera toggling and prop placement. DoGUI
 * draws whichever panel internalState names and moves between states. Rating fills courseFeedback,
 * bumps todaysExerciseCount and starts MCP coroutines, so the count's parity decides which
 * activity comes next. setGender and setActivityType both end in swapAnimator, which must run
 * whenever the activity type changes.
 */
using UnityEngine;
using LitJson;
using ActivityMatrix;

using System.Collections.Generic;

using System;

public class TodayActivity_Screen : MenuScreen
{
	/// <summary>
	/// Modes of the screen. DoGUI draws and switches between them, Update compares the current and
	/// previous value to turn the exercise camera on or off, and Exit makes Update leave the screen
	/// through Back.
	/// </summary>
	private enum InternalState
	{
		Instructions,
		Video,
		FullScreen_Video,
		Timer,
		Rate,
		Commitment,
		Exit
	}
	
	/// <summary>
	/// Playback phase of the demonstration. DoAnimationControls moves the two fading values on to
	/// animation or idle once the animator reports that it has reached or left the state named by
	/// the activity id.
	/// </summary>
	private enum AnimState
	{
		animation,
		idle,
		fadingToIdle,
		fadingToAnim
	}
	
	/// <summary>
	/// Selects between the male and female animator sets; stored in PlayerPrefs as 0 for male and 1
	/// for female.
	/// </summary>
	private enum Gender
	{
		male,
		female
	}
	
	/// <summary>
	/// Chosen from the first character of an activity id, 'D', 'F' or 'S'; an id starting with any
	/// other letter leaves the previous type in place.
	/// </summary>
	private enum ActivityType
	{
		dynamic,
		focus,
		stability
	}
	
	/// <summary>
	/// Holds a day's name and whether each of its two activities was done.
	/// </summary>
	public class Day
	{
		public string			name;
		public bool				done1stActivity;
		public bool				done2ndActivity;
	}
	
	/// <summary>
	/// Shape that LitJson fills from the profile's courseJSON. Each list is indexed with
	/// currentZingDay modulo 30, so it needs an entry at every index that day count can reach, up
	/// to 29.
	/// </summary>
	[Serializable]
	public class CourseData{
		public List<string> activity_a;
		public List<string> activity_b;
	}
	
	/// <summary>
	/// Zero width marks the layout as not yet computed; DoGUI rebuilds the panel rects whenever
	/// this width is zero or differs from the current screen width.
	/// </summary>
	private Rect 	screenSize			= new Rect(0, 0, 0, 0);
	
	private Rect	leftPanelRect;
	private Rect	rightPanelRect;
	
	private AnimState animState 		= AnimState.idle;
	
	private Texture	genderMaleButton;
	private Texture	genderFemaleButton;
	private Texture playButton;
	private Texture pauseButton;
	private Texture restartButton;
	
	private Texture	logoutButtonImage;
	
	private Texture	timerBackground;
	private Texture	timerPlus;
	private Texture	timerMinus;
	
	private Texture	tickBox;
	private Texture	tickBox_check;
	
	private Texture brain_tick;
	private Texture brain_cross;
	private Texture brain_empty;
	
	private Texture	leftArrow;
	private Texture	rightArrow;
	
	private Texture	activityIcon;
	
	private GUIStyle textStyle;
	
	private float	logoutButtonScale				= 0f;
	/// <summary>
	/// Both set in DoGUI: the left-panel button width is 95% of that panel, and the spacer, 9% of
	/// the right panel's height, is both a left-panel button's height and the unit its vertical
	/// slots are measured in.
	/// </summary>
	private float	teamButtonsWidth				= 0f;
	private float	bottomPanelSpacer				= 0f;
	
	/// <summary>
	/// Text of the Rate comment field; pre-filled from earlier feedback for the same activity and
	/// cleared once Next Activity is accepted.
	/// </summary>
	private string 	rateComments					= string.Empty;
	
	/// <summary>
	/// True hides the ZingBits popup. Next Activity clears it only for the first two activities of
	/// a day, and dismissing the popup sets it back.
	/// </summary>
	private bool	zingEarnedPopUpTripped			= true;
	
	/// <summary>
	/// The five difficulty choices; the Rate buttons keep at most one of them true, and it is saved
	/// as level "1" for effortless up to "5" for impossible.
	/// </summary>
	private bool	effortless 						= false;
	private bool	easy							= false;
	private bool	manageable 						= false;
	private bool	difficult 						= false;
	private bool	impossible						= false;
	
	/// <summary>
	/// Today's pair, looked up by id in the activity matrix; List.Find yields null when no activity
	/// carries the id taken from courseData.
	/// </summary>
	private ActivityMatrix.Activity				todaysActivityA;
	private ActivityMatrix.Activity				todaysActivityB;
	
	/// <summary>
	/// Activity being shown; its text feeds SplitInstructions, its id names the animator state to
	/// play, and its limbs flags drive the chair and table.
	/// </summary>
	private ActivityMatrix.Activity				currentActivity;
	/// <summary>
	/// 1 or 2, shown in the left panel as the activity's place in the day.
	/// </summary>
	private int									activityIndex;
	/// <summary>
	/// Position used by the debug arrow buttons, which wrap it around both ends of the activity
	/// list.
	/// </summary>
	private int									debugActivityIndex;
	
	//Used for data storing and retrieving.
	public TextAsset 								activityMatrixJSON;
	
	/// <summary>
	/// Instruction text is cut into sentences at every period; trimChars lists the spaces to strip
	/// from their start.
	/// </summary>
	private char[] 									delimiters 					= new char[]{'.'};
	private char[] 									trimChars					= new char[]{' '};
	/// <summary>
	/// Sentences rebuilt by SplitInstructions; DoGUI draws each non-empty one as a bullet and
	/// passes the element by ref to DoBulletedSentence.
	/// </summary>
	public string[] 								splitInstructions; 
	
	//Assets through the inspector
	public GUITexture 								mapBackground;
	
	/// <summary>
	/// Camera whose viewport Update moves every frame in Video state so it sits over the right
	/// panel.
	/// </summary>
	public GameObject 								cameraGo;
	
	/// <summary>
	/// One animator per gender and activity type; swapAnimator turns all six off and activates the
	/// one matching currentGender and currentActivityType.
	/// </summary>
	public Animator 								exerciseAnimatorMaleD;
	public Animator 								exerciseAnimatorMaleF;
	public Animator 								exerciseAnimatorMaleS;
	public Animator 								exerciseAnimatorFemaleD;
	public Animator 								exerciseAnimatorFemaleF;
	public Animator 								exerciseAnimatorFemaleS;

	public GameObject 								chairObject;
	public GameObject 								tableObject;

	public GameObject 								exerciseCamera;

	/// <summary>
	/// Estimated height of the instructions, from SplitInstructions; DoGUI raises it to at least
	/// the panel height and sizes the scroll content to 1.5 times this value.
	/// </summary>
	private float 									scrollHeight 				= 0;

	/// <summary>
	/// While true, swapAnimator carries the playback position over so the newly chosen animator
	/// resumes the activity clip instead of idling.
	/// </summary>
	private bool									exercisePlaying				= false;
	private bool									animPaused					= false;
	/// <summary>
	/// Normalized playback position saved on pause and on animator swaps, and used as the crossfade
	/// start offset when playing again.
	/// </summary>
	private float									exerciseFrameTime			= 0;
	/// <summary>
	/// One second expressed in normalized clip time, 1 divided by the clip length; a 4-second clip
	/// gives 0.25. Play restarts this far before the saved position.
	/// </summary>
	private float									oneSecondTime				= 0;

	public AudioClip 								interval_beep_sound;
	public AudioClip 								finish_beep_sound;

	/// <summary>
	/// Set by Start when a nonzero time is chosen; while set, DoGUI shows the 3-2-1 countdown
	/// before timerRunning begins.
	/// </summary>
	private bool									timerCountdownFlag 			= false;
	
	/// <summary>
	/// Countdown value whose floor is shown as the button label. DoGUI takes half of Time.deltaTime
	/// off it on each call of that branch, so with one call per frame the drop from 3.99 to below 1
	/// lasts about six seconds.
	/// </summary>
	private float									timerCountdown 			= 3.99f;
	
	/// <summary>
	/// Time.time when the next countdown beep is due; each beep pushes it one second ahead.
	/// </summary>
	private float									timerBeepTimer 				= 0;
	
	/// <summary>
	/// Duration chosen when Start was pressed; timer goes back to it when a run finishes or is
	/// stopped, so the same length can be run again.
	/// </summary>
	private float 									storedTimer 				= 20;
	private bool 									timerRunning 				= false;
	/// <summary>
	/// Seconds left or set. The plus buttons stop at 599, shown as 9:59, and only work while the
	/// timer is stopped.
	/// </summary>
	private float									timer 						= 0;
	private string 									seconds;
	private string 									minutes;
	
	/// <summary>
	/// Seconds between interval beeps while the timer runs; 0 turns them off. The plus button has
	/// no upper bound and the minus button stops at 0.
	/// </summary>
	private float									intervalBeep 				= 0;
	/// <summary>
	/// Seconds since the last interval beep, reset whenever one is due.
	/// </summary>
	private float									beepTimer 					= 0;
	private string									interval_seconds;
	private string									interval_minutes;
	
	/// <summary>
	/// Shows Start, a countdown digit or Stop; DoGUI also compares it with "Start" to decide
	/// whether a click begins a run.
	/// </summary>
	private string									timerButtonLabel 			= "Start";
	
	/// <summary>
	/// Parsed from activityMatrixJSON in Start; the debug arrows and the offline path index into
	/// its activities.
	/// </summary>
	public Activitymatrix							activityMatrix;
	
	/// <summary>
	/// Counts feedback entries scanned in the Rate state; scanning repeats only while it is below 2
	/// and restarts from 0 after each accepted rating. With three entries one pass ends it, with
	/// one entry it runs twice, with none it keeps checking.
	/// </summary>
	private int 									getFeedbackData				= 0;
	
	/// <summary>
	/// Tutorial popups: start shows on entry, commitment after the ZingBits popup, reminder when
	/// Continue is pressed in tutorial mode. isTutorial is set when the user has zing day 0 or no
	/// exercise yet today.
	/// </summary>
	private bool									popStartTutorial			= false;
	private bool									popCommitmentTutorial		= false;
	private bool									popReminderTutorial			= false;
	private bool 									isTutorial					= false;
	
	/// <summary>
	/// courseFeedback collects today's two ratings: exercise1 fields after the first activity,
	/// exercise2 fields after the second. It is created fresh in Start.
	/// </summary>
	public CourseData 								courseData;
	public MCP.CourseFeedbackData					courseFeedback;
	
	/// <summary>
	/// Update compares these two to react once to each state change, then copies the current value
	/// over.
	/// </summary>
	private InternalState							internalState				= InternalState.Instructions;
	private InternalState							lastInternalState			= InternalState.Instructions;
	
	public Animator 								currentAnimator;
	private Gender 									currentGender				= Gender.male;
	private ActivityType							currentActivityType			= ActivityType.dynamic;
	
	/// <summary>
	/// Set when the Rate state starts MCP.GetCourseFeedback, so the request is not started again on
	/// every call while MCP.courseData is still null; cleared once data appears.
	/// </summary>
	private bool 									isTransmitting				= false;
	/// <summary>
	/// Horizontal spacing and start of the commitment view's day columns, as fractions of the
	/// screen width; the start is recomputed each time the view is drawn.
	/// </summary>
	private float 									dayPositionOffset			= Screen.width * 0.137f;
	private float 									dayPositionStart			= Screen.width * 0.735f;
	
	private List<Day>                               dayList;
	
	/// <summary>
	/// Rounds to the nearest multiple of 10 through Mathf.Round of i/10, e.g. 34 gives 30 and 36
	/// gives 40; halfway values go to the even multiple, so 25 gives 20 and 35 gives 40.
	/// </summary>
	public static int RoundOff(int i){
		float fi = Mathf.Round(i/10f) * 10;
		return (int)fi;
	}

	/// <summary>
	/// Rebuilds splitInstructions and scrollHeight from currentActivity. It measures with textStyle
	/// and rightPanelRect, so it must run after DoGUI has set them; DoGUI calls it on its first
	/// layout and the activity-changing paths call it again. Example: "Stand tall. Lift arm 1
	/// time(s)." gives " Stand tall.", " Lift arm 1 time." and an empty tail.
	/// </summary>
	private void SplitInstructions()
	{
		splitInstructions = currentActivity.activityText.Split(delimiters);
		scrollHeight = 0;
		
		// The aim line is measured first, since DoGUI draws it above the sentences; an empty
		// aimText falls back to a default sentence that differs for seated activities.
		if(currentActivity.aimText == string.Empty){
			if(!currentActivity.limbs.sitting){
				scrollHeight += textStyle.CalcHeight(new GUIContent("Aim: Remain balanced and controlled throughout the exercise"), rightPanelRect.width * 0.725f);
			}else{
				scrollHeight += textStyle.CalcHeight(new GUIContent("Aim: Remain balanced and controlled throughout the exercise, whilst seated"), rightPanelRect.width * 0.725f);
			}
		}else{
			scrollHeight += textStyle.CalcHeight(new GUIContent(currentActivity.aimText), rightPanelRect.width * 0.725f);
		}
		
		for(int i = 0; i < splitInstructions.Length; ++i){
			splitInstructions[i].TrimStart(trimChars);
			
			// Pieces of one character or less, such as the empty tail after the last period, are
			// left untouched and get no period back.
			if(splitInstructions[i].Length > 1){
				// Order matters: "time(s)" first becomes "times", then a count of 1 is made
				// singular.
				splitInstructions[i] = splitInstructions[i].Replace("time(s)", "times");
				splitInstructions[i] = splitInstructions[i].Replace("1 times", "1 time");
				
				// Later pieces keep the space that followed the previous period, so the first gets
				// one too and all bullets line up.
				if(i == 0){
					splitInstructions[i] = " "+splitInstructions[i];
				}
				
				splitInstructions[i] += ".";
			}
			
			// Every piece, empty ones included, adds its measured height plus a gap of 3.75% of
			// the panel height, the same gap DoGUI leaves when drawing.
			scrollHeight += textStyle.CalcHeight(new GUIContent(splitInstructions[i]), rightPanelRect.width * 0.725f); 
			scrollHeight += rightPanelRect.height * 0.0375f;
		}
		
		// New text starts scrolled to the top.
		scrollPosition = Vector2.zero;
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();

		// Junior builds use a different play icon; the other textures come from the same Resources
		// paths either way.
		if(MCP.isJunior)
		{
			playButton = Resources.Load("JrAssets/GUI/icon_play") as Texture;
		}
		else
		{
			playButton = Resources.Load("playericon_play") as Texture;
		}

		genderMaleButton	= Resources.Load("GUI/activityicon_male") as Texture;
		genderFemaleButton	= Resources.Load("GUI/activityicon_female") as Texture;

		pauseButton			= Resources.Load("playericon_pause") as Texture;
		restartButton 		= Resources.Load("playericon_restart") as Texture;
		
		timerBackground		= Resources.Load("timer_bg") as Texture;
		timerPlus			= Resources.Load("timer_plus") as Texture;
		timerMinus			= Resources.Load("timer_minus") as Texture;
		
		tickBox				= Resources.Load("tickbox") as Texture;
		tickBox_check		= Resources.Load("tickbox_tick") as Texture;
		
		brain_tick			= Resources.Load("GUI/determination_brain_tick") as Texture;
		brain_cross			= Resources.Load("GUI/determination_brain_cross") as Texture;
		brain_empty			= Resources.Load("GUI/determination_brain_blank") as Texture;

		leftArrow 			= Resources.Load("left_arrow") as Texture;
		rightArrow 			= Resources.Load("right_arrow") as Texture;

		activityIcon 		= Resources.Load("activity_icon") as Texture;		

		//We'll initialise at this point, instead of deep within the method.
		internalState = InternalState.Instructions;
		lastInternalState = internalState;
		
		beepTimer = intervalBeep;

		// The activity list comes from the JSON text asset assigned in the inspector.
		activityMatrix = JsonMapper.ToObject<Activitymatrix>(activityMatrixJSON.text);

		activityIndex = 1;
		
		for(int i = 0; i < activityMatrix.activities.Count; ++i){
		}
		
		
		if(MCP.userInfo != null){
			// When the stored course JSON contains an HTML line break, only the text between the
			// first and second '{' is kept and a '{' put back, e.g. x</br>{"activity_a":[..]}
			// becomes {"activity_a":[..]}; the result is written back to the profile. The whole
			// object survives only when it has no nested braces.
			if(MCP.userInfo.memberProfile.courseJSON.Contains("</br>")){
				char[] char_array_d = {'{'};
				string[] segmentedSentence = MCP.userInfo.memberProfile.courseJSON.Split(char_array_d);
				
				MCP.userInfo.memberProfile.courseJSON = "{" + segmentedSentence[1];
			}
			courseData = JsonMapper.ToObject<CourseData>(MCP.userInfo.memberProfile.courseJSON);
			
			// The zing day picks an entry from each list modulo 30, e.g. day 47 uses index 17, and
			// the id found there is looked up in the activity matrix.
			todaysActivityA = activityMatrix.activities.Find(am => am.id == courseData.activity_a[int.Parse(MCP.userInfo.memberProfile.currentZingDay) % 30]);
			todaysActivityB = activityMatrix.activities.Find(am => am.id == courseData.activity_b[int.Parse(MCP.userInfo.memberProfile.currentZingDay) % 30]);
			
			// An even exercise count means the next activity is the first of the pair: 0 or 2
			// gives A as activity 1, while 1 or 3 gives B as activity 2.
			if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) % 2 == 0){
				currentActivity = todaysActivityA;
				activityIndex = 1;
			}else{
				currentActivity = todaysActivityB;
				activityIndex = 2;
			}
		}else{
			// Without a logged-in user, matrix entry 1 serves as both the current activity and
			// activity B, and todaysActivityA is left unset.
			currentActivity = activityMatrix.activities[activityIndex];
			todaysActivityB = activityMatrix.activities[activityIndex];
		}
		
		courseFeedback = new MCP.CourseFeedbackData();
		
		// Male dynamic is the starting animator; setGender below runs swapAnimator, which replaces
		// it.
		exerciseAnimatorMaleD.gameObject.SetActive(true);
		currentAnimator = exerciseAnimatorMaleD;
		
		// A saved 0 means male, any other saved value means female, and no saved value means male.
		if(PlayerPrefs.HasKey("TodaysActivityVideoGender"))
		{
			if(PlayerPrefs.GetInt("TodaysActivityVideoGender") == 0)
			{
				setGender(Gender.male);
			}
			else
			{
				setGender(Gender.female);
			}
		}
		else
		{
			setGender(Gender.male);
		}
		
		// The id's first letter picks the animator set; each set call runs swapAnimator again.
		switch(currentActivity.id[0]){
			
		case 'D':
			setActivityType(ActivityType.dynamic);
			break;
			
		case 'F':
			setActivityType(ActivityType.focus);
			break;
			
		case 'S':
			setActivityType(ActivityType.stability);
			break;
			
		}
		
		// Props start hidden; Update shows them each frame from the activity's limbs flags.
		chairObject.SetActive(false);
		tableObject.SetActive(false);
		
		effortless 					= false;
		easy						= false;
		manageable 					= false;
		difficult 					= false;
		impossible					= false;
		
		if(MCP.userInfo != null)
		{
			// Zing day 0, or no exercise done yet today, turns on tutorial mode and the start
			// popup.
			if(MCP.userInfo.currentZingDay == 0 || int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0){
				isTutorial = true;
				popStartTutorial = true;
			}
			
			// Both are started as coroutines and keep running after Start returns; the commitment
			// view later reads MCP.commitmentDataList.
			StartCoroutine(MCP.GetCourseHistory());
			StartCoroutine(MCP.GetCommitmentData(7));
		}
		else
		{
			// Offline, one sample commitment record is added so the commitment view has something
			// to draw.
			MakeDebugDay();
		}
	}
	
	void Update()
	{
		UpdateScreen();
		HandleTouch();
		
		// The background texture follows the side gizmo's anchor horizontally.
		mapBackground.transform.position = new Vector3(GetGizmoAnchor() + 0.5f, mapBackground.transform.position.y, mapBackground.transform.position.z);
		
		// When logged in, leaving waits until MCP reports no transmission in progress; on a first
		// launch help is switched on before going back. Offline the screen leaves at once.
		if(internalState == InternalState.Exit && MCP.userInfo != null){
			
			if(!MCP.isTransmitting)
			{
				if(int.Parse(MCP.userInfo.firstLaunch) == 1){
					MCP.userInfo.memberProfile.isHelpEnabled = "1";
				}
				
				Back();
			}
		}
		else if(internalState == InternalState.Exit)
		{
			Back();
		}
		
		// In Video state the camera's normalized viewport is placed over the right panel and
		// shifted with the gizmo anchor, every frame.
		if(internalState == InternalState.Video){
			cameraGo.GetComponent<Camera>().rect = new Rect(GetGizmoAnchor() + 0.38f, 0.125f, 0.5f, 0.685f);
		}
		
		// Leaving Video for anything but full screen turns the exercise camera off; entering Video
		// or full screen turns it on.
		if(lastInternalState != internalState){
			if(lastInternalState == InternalState.Video && internalState != InternalState.FullScreen_Video){
				exerciseCamera.SetActive(false);
			}else if( (internalState == InternalState.Video) || (internalState == InternalState.FullScreen_Video)){
				exerciseCamera.SetActive(true);
			}
			
			lastInternalState = internalState;
		}
		
		if(timerRunning)
		{
			// An interval beep is due once beepTimer plus this frame reaches intervalBeep, but not
			// in the last 0.55 seconds, where the finish beep follows. With intervalBeep 0 the
			// condition holds every frame, so beepTimer stays 0 and nothing sounds; with 5 a beep
			// comes about every 5 seconds.
			if((beepTimer + Time.deltaTime) >= intervalBeep && timer > 0.55f)
			{
				if(intervalBeep > 0)
				{
				// The shared sound manager is used when present; otherwise this object's
				// AudioSource plays the clip at normal pitch.
				if(sndManager)
				{
					sndManager.PlayOneShotSound(interval_beep_sound, false);
				}
				else
				{
					GetComponent<AudioSource>().pitch = 1f;
					GetComponent<AudioSource>().PlayOneShot(interval_beep_sound);
					}
				}
				beepTimer = 0;
			}
			else
			{
				beepTimer += Time.deltaTime;
			}
			
			// The timer only counts down while the result stays positive; the frame that would
			// reach zero instead stops the run, restores storedTimer, plays the finish beep and
			// resets the button and countdown state.
			if((timer - Time.deltaTime) > 0)
			{
				timer -= Time.deltaTime;
			}
			else
			{
				timerRunning = false;
				timer = storedTimer;
				
				if(sndManager)
				{
					sndManager.PlayOneShotSound(finish_beep_sound, true);
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(finish_beep_sound);
				}
				
				timerButtonLabel = "Start";
				
				timerCountdownFlag = false;
				timerCountdown = 3.99f;
			}
		}

		// Props the activity does not use are hidden, then chair and table are scaled for the
		// chosen gender and placed, every frame.
		if(!currentActivity.limbs.chair){
			chairObject.SetActive(false);
		}
		if(!currentActivity.limbs.table){
			tableObject.SetActive(false);
		}

		if(currentGender == Gender.female){
			chairObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			tableObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		if(currentGender == Gender.male){
			chairObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			tableObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		}

		if(currentActivity.limbs.chair){
			// chairPos 0 to 3 selects one of four fixed positions and facings; any other value
			// leaves the chair's active state and placement unchanged.
			switch(currentActivity.limbs.chairPos){
			case 0:
				chairObject.SetActive(true);
				chairObject.gameObject.transform.position = new Vector3(-0.55f, 0.5f, -0.65f);
				chairObject.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 130, 0));
				break;
				
			case 1:
				chairObject.SetActive(true);
				chairObject.gameObject.transform.position = new Vector3(0.25f, 0.5f, 0.35f);
				chairObject.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 130, 0));
				break;
				
			case 2:
				chairObject.SetActive(true);
				chairObject.gameObject.transform.position = new Vector3(-0.75f, 0.5f, 0.55f);
				chairObject.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 220, 0));
				break;
				
			case 3:
				chairObject.SetActive(true);
				chairObject.gameObject.transform.position = new Vector3(0.75f, 0.5f, -0.55f);
				chairObject.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 40, 0));
				break;
			}
		}
		
		// The table has a single fixed position.
		if(currentActivity.limbs.table){
			tableObject.SetActive(true);
			tableObject.gameObject.transform.position = new Vector3(-0.35f, 0.25f, -0.45f);
		}
	}
	
	/// <summary>
	/// Copies courseFeedback into MCP.commitmentData with today's date and starts the
	/// MCP.UpdateCommitmentData coroutine; needs MCP.userInfo. The counts split todaysExerciseCount
	/// between the two activities: activity 1 gets the rounded-up half and activity 2 the
	/// rounded-down half, so 3 gives 2 and 1, and 4 gives 2 and 2.
	/// </summary>
	private void UpdateCommitmentData(int activityNumber){
		
		if(MCP.commitmentData == null)
			MCP.commitmentData = new MCP.CommitmentData();
		
		// DateTime.ToString formats the date with the current culture.
		MCP.commitmentData.date					= System.DateTime.Today.ToString();
		
		MCP.commitmentData.act1RatTxt			= courseFeedback.exercise1Feedback;
		
		MCP.commitmentData.act1Rat 				= courseFeedback.exercise1Level;
		MCP.commitmentData.act1Count			= (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) / 2 + int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) % 2).ToString();
		MCP.commitmentData.act1ID				= courseFeedback.exerciseID1;
		
		MCP.commitmentData.act2RatTxt 			= courseFeedback.exercise2Feedback;
		
		MCP.commitmentData.act2Rat 				= courseFeedback.exercise2Level;
		MCP.commitmentData.act2Count			= (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) / 2).ToString();
		MCP.commitmentData.act2ID				= courseFeedback.exerciseID2;
		 
		MCP.commitmentData.zingDay 				= MCP.userInfo.currentZingDay.ToString();
		
		StartCoroutine(MCP.UpdateCommitmentData(activityNumber));
	}
	
	/// <summary>
	/// Debug-build helper, bound to the Space key in DoGUI, that builds thirty sample records for
	/// the last 29 days and today. Days whose offset is a multiple of three, today included, count
	/// zero for both activities, and zingDay runs from 11 for the oldest to 40 for today. Each
	/// record starts its own coroutine.
	/// </summary>
	private void PopulateCommitmentDatabase(){
		if(Debug.isDebugBuild){
			for(int i = 29; i >= 0; --i){
				MCP.CommitmentData cd = new MCP.CommitmentData();
				
				cd.date						= System.DateTime.Today.Subtract( new System.TimeSpan(i, 0, 0, 0) ).ToString();
				
				cd.act1RatTxt				= string.Empty;
				
				cd.act1Rat 					= "1";
				if( (i % 3) == 0){
					cd.act1Count				= "0";
				}else{
					cd.act1Count				= "1";
				}
				
				cd.act2RatTxt				= string.Empty;
				
				cd.act2Rat 					= "2";
				if( (i % 3) == 0){
					cd.act2Count				= "0";
				}else{
					cd.act2Count				= "1";
				}
				
				cd.zingDay 					= (40 - i).ToString();
				
				StartCoroutine(MCP.UpdateCommitmentData(cd));
			}
		}
	}
	
	/// <summary>
	/// Immediate-mode drawing for the whole screen. It rebuilds the layout when needed, draws the
	/// panels for internalState and handles their buttons, then draws any pending popups, which can
	/// change internalState themselves.
	/// </summary>
	public override void DoGUI()
	{
		if(Input.GetKeyDown(KeyCode.Space)){
			PopulateCommitmentDatabase();
		}
		
		// Only width is compared, so a change in height alone keeps the old layout.
		if( (screenSize.width == 0) || (Screen.width != screenSize.width) )
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			
			// Panels are screen fractions; at 1920 by 1080 the left panel is 441.6 by 810 at
			// (230.4, 243) and the right 960 by 756 at (729.6, 189).
			leftPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.225f, screenSize.width * 0.23f, screenSize.height * 0.75f);
			rightPanelRect = new Rect(screenSize.width * 0.38f, screenSize.height * 0.175f, screenSize.width * 0.50f, screenSize.height * 0.7f);
			
			mapBackground.pixelInset = new Rect(-(screenSize.width * 0.4f), -(screenSize.height * 0.47f), screenSize.width * 0.805f, screenSize.height * 0.825f);
			
			teamButtonsWidth = leftPanelRect.width * 0.95f;
			bottomPanelSpacer = rightPanelRect.height * 0.09f;
			
			// textStyle has to be set before SplitInstructions, which measures with it.
			textStyle = GUI.skin.GetStyle("PopOutGizmo_Link");
			
			SplitInstructions();
		}
		
		if(Debug.isDebugBuild){
			// Debug builds get arrows that step through every activity in the matrix, wrapping at
			// both ends, and refresh the text and animator.
			if(DoButton(new Rect(screenSize.width * 0.75f, screenSize.height * 0.05f, screenSize.width * 0.1f, screenSize.height * 0.05f), leftArrow))
			{
				--debugActivityIndex;
				if(debugActivityIndex < 0)
					debugActivityIndex = activityMatrix.activities.Count - 1;
				
				currentActivity = activityMatrix.activities[debugActivityIndex];
				
				SplitInstructions();
				swapAnimator();
			}
			
			if(DoButton(new Rect(screenSize.width * 0.85f, screenSize.height * 0.05f, screenSize.width * 0.1f, screenSize.height * 0.05f), rightArrow))
			{
				++debugActivityIndex;
				if(debugActivityIndex >= activityMatrix.activities.Count)
					debugActivityIndex = 0;

				currentActivity = activityMatrix.activities[debugActivityIndex];
				
				SplitInstructions();
				swapAnimator();
			}
		}
		
		// The standard two-panel layout serves every state except full-screen video and
		// commitment.
		if((internalState != InternalState.FullScreen_Video) && (internalState != InternalState.Commitment))
		{
			DoTitleBar("My Zing - Today's Activities");
			
			DoSideGizmo(true);
			
			// Inside the group, coordinates are relative to the right panel.
			GUI.BeginGroup(rightPanelRect);
			{
				switch(internalState){
					
				case InternalState.Instructions:
					GUI.Box(new Rect(0, rightPanelRect.height * 0.015f, rightPanelRect.width, rightPanelRect.height * 1.15f), string.Empty, "ActivityInstructionsLabel");
					
					//Minimum scrollHeight to stop errors from showing up
					if(scrollHeight < rightPanelRect.height)
						scrollHeight = rightPanelRect.height;
					
					// The content rect is 1.5 times the estimated height, leaving room beyond the
					// measurement; the vertical scrollbar is always shown.
					scrollPosition = GUI.BeginScrollView(new Rect(rightPanelRect.width * 0.05f, rightPanelRect.height * 0.015f, rightPanelRect.width * 0.95f, rightPanelRect.height * 0.985f), scrollPosition, new Rect( 0, 0, rightPanelRect.width * 0.87f, scrollHeight * 1.5f ), false, true);
					
					if(currentActivity.aimText == string.Empty)
					{
						if(!currentActivity.limbs.sitting)
						{
							GUI.Label(new Rect(0, 0, rightPanelRect.width * 0.85f, Screen.height * 0.15f), "Aim: Remain balanced and controlled throughout the exercise", "ActivityInstructionsLabel");
						}
						else
						{
							GUI.Label(new Rect(0, 0, rightPanelRect.width * 0.85f, Screen.height * 0.15f), "Aim: Remain balanced and controlled, whilst seated, throughout the exercise", "ActivityInstructionsLabel");
						}
					}
					else
					{
						GUI.Label(new Rect(0, 0, rightPanelRect.width * 0.85f, Screen.height * 0.15f), currentActivity.aimText, "ActivityInstructionsLabel");
					}
					
					// Sentences start below the aim label, which is 15% of the screen height tall.
					float nextYPosition = Screen.height * 0.1825f;
					// i tracks each sentence's array index so the element itself can be passed by
					// ref; empty pieces are not drawn but still advance the position.
					int i = 0;
					
					foreach(string str in splitInstructions){
						
						float calculatedHeight = textStyle.CalcHeight(new GUIContent(str), rightPanelRect.width * 0.85f);
						
						Rect textRect = new Rect(0, nextYPosition, rightPanelRect.width * 0.85f, calculatedHeight);
						Rect bullet = new Rect(0, nextYPosition + rightPanelRect.height * 0.001f, rightPanelRect.width * 0.06f, rightPanelRect.height * 0.06f);
						if(str.Length > 0)
							DoBulletedSentence(textRect, bullet, ref splitInstructions[i], GUI.skin.GetStyle("Spotlight_Label"), MenuScreen.BulletType.Circle);
						
						nextYPosition += calculatedHeight;
						nextYPosition += rightPanelRect.height * 0.0375f;
						
						++i;
					}
					
					GUI.EndScrollView();
					break;
					
				// Only the control strip is drawn in the GUI here, beside the viewport Update
				// gives the camera.
				case InternalState.Video:
					GUI.Box(new Rect(rightPanelRect.width * 0.85f, rightPanelRect.height * 0.015f, rightPanelRect.width * 0.15f, rightPanelRect.height), string.Empty, "PopOutGizmo_Header");
					
					DoAnimationControls(new Rect(rightPanelRect.width * 0.87f, rightPanelRect.height * 0.015f, rightPanelRect.width * 0.11f, rightPanelRect.height));
					break;
					
				case InternalState.Timer:
					GUI.Box(new Rect(0, rightPanelRect.height * 0.015f, rightPanelRect.width, rightPanelRect.height), string.Empty, "PopOutGizmo_Header");
					
					float contentYPos = rightPanelRect.height * 0.05f;
				
					// This changes the shared label style, and the alignment stays until some
					// other drawing code sets it.
					GUI.skin.label.alignment = TextAnchor.MiddleRight;
					GUI.Label(new Rect( rightPanelRect.width * 0.77f - (GUI.skin.label.CalcSize(new GUIContent("Timer")).x / 2), contentYPos + Screen.height * 0.03f, GUI.skin.label.CalcSize(new GUIContent("Timer")).x * 2, GUI.skin.label.CalcSize(new GUIContent("Timer")).y), "Timer", "Spotlight_Label");
					contentYPos += rightPanelRect.height * 0.025f;
				
					// Plus buttons add 60, 10 or 1 seconds while stopped, each guarded so the
					// total cannot pass 599; at 545, +60 is refused and +10 gives 555.
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.175f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerPlus))
						if(timerRunning == false)
							if(timer < 540 )
								timer += 60;
				
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.275f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerPlus))
						if(timerRunning == false)
							if(timer < 590 )
								timer += 10;
				
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.35f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerPlus))
						if(timerRunning == false)
							if(timer < 599 )
								timer += 1;
				
					contentYPos += rightPanelRect.height * 0.1125f;
				
					// Minutes are the whole sixties and seconds the remainder, e.g. 125.3 shows
					// 2:05.
					minutes = Mathf.Floor(timer / 60).ToString("0");
					seconds = (timer % 60).ToString("00");
				
					GUI.Box(new Rect(rightPanelRect.width * 0.125f, contentYPos, rightPanelRect.width * 0.725f, rightPanelRect.height * 0.2f), string.Empty, "PopOutGizmo_Header");
					GUI.Label(new Rect(rightPanelRect.width * 0.16f - GUI.skin.label.CalcSize(new GUIContent(minutes)).x, contentYPos, GUI.skin.label.CalcSize(new GUIContent(minutes)).x, rightPanelRect.height * 0.225f), minutes, "Timer");
					GUI.Label(new Rect(rightPanelRect.width * 0.205f, contentYPos - rightPanelRect.height * 0.015f, rightPanelRect.width * 0.135f, rightPanelRect.height * 0.225f), ":", "Timer");
					GUI.Label(new Rect(rightPanelRect.width * 0.24f, contentYPos, GUI.skin.label.CalcSize(new GUIContent(seconds)).x, rightPanelRect.height * 0.225f), seconds, "Timer");
				
					contentYPos += rightPanelRect.height * 0.215f;
				
					// Minus buttons mirror them, each checking the set time before subtracting.
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.175f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerMinus))
						if(timerRunning == false)
							if(timer >= 60 )
								timer -= 60;
				
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.275f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerMinus))
						if(timerRunning == false)
							if(timer >= 10 )
								timer -= 10;
				
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.35f, contentYPos, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.1f), timerMinus))
						if(timerRunning == false)
							if(timer > 0 )
								timer -= 1;
				
					contentYPos += rightPanelRect.height * 0.2f;
				
					GUI.Box(new Rect(rightPanelRect.width * 0.125f, contentYPos, rightPanelRect.width * 0.725f, rightPanelRect.height * 0.01f), string.Empty, "PopOutGizmo_Header");
					
					contentYPos += rightPanelRect.height * 0.15f;
				
					GUI.Label(new Rect(rightPanelRect.width * 0.725f - GUI.skin.GetStyle("PopOutGizmo_Header").CalcSize(new GUIContent("Interval Beep")).x / 2, contentYPos, GUI.skin.GetStyle("PopOutGizmo_Header").CalcSize(new GUIContent("Interval Beep")).x, GUI.skin.GetStyle("PopOutGizmo_Header").CalcSize(new GUIContent("Interval Beep")).y), "Interval Beep", "Spotlight_Label");
				
					contentYPos -= rightPanelRect.height * 0.05f;
				
					GUI.DrawTexture(new Rect(rightPanelRect.width * 0.15f, contentYPos, rightPanelRect.width * 0.4f, rightPanelRect.height * 0.175f), timerBackground);
				
					contentYPos += rightPanelRect.height * 0.035f;
				
					// Interval beep: plus has no limit, minus stops at 0, and both only work while
					// stopped.
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.45f, contentYPos, rightPanelRect.width * 0.1f, rightPanelRect.height * 0.1f), timerPlus))
						if(timerRunning == false)
							intervalBeep += 1;
				
					contentYPos -= rightPanelRect.height * 0.06f;
				
					interval_minutes = Mathf.Floor(intervalBeep / 60).ToString("0");
					interval_seconds = (intervalBeep % 60).ToString("00");
				
					GUI.Label(new Rect(rightPanelRect.width * 0.0825f, contentYPos, rightPanelRect.width * 0.53f, rightPanelRect.height * 0.225f), interval_minutes+":"+interval_seconds, "IntervalBeep");
				
					contentYPos += rightPanelRect.height * 0.065f;
					if(DoRepeatButton(new Rect(rightPanelRect.width * 0.15f, contentYPos, rightPanelRect.width * 0.1f, rightPanelRect.height * 0.1f), timerMinus))
						if(timerRunning == false)
							if(intervalBeep > 0 )
								intervalBeep -= 1;
				
					// Stopped: the button starts a run. A click while it reads Start beeps, saves
					// the duration and begins the countdown only if some time is set; clicks while
					// it shows a digit do nothing.
					if(timerRunning == false)
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.5f, rightPanelRect.height * 0.2125f, rightPanelRect.width * 0.325f, rightPanelRect.height * 0.15f), timerButtonLabel, "LightBlueButton", true))
						{
							if(timerButtonLabel == "Start")
							{
								//If we are running the timer now.
							
								if(sndManager)
								{
									sndManager.PlayOneShotSound(interval_beep_sound, false);
								}
								else
								{
									GetComponent<AudioSource>().pitch = 1f;
									GetComponent<AudioSource>().PlayOneShot(interval_beep_sound);
								}
							
								storedTimer = timer;
							
								beepTimer = 0;
								if(timer > 0)
									timerCountdownFlag = true;
							
								timerBeepTimer = Time.time + 1;
							}
						}
						// During the countdown the label shows the floored value, 3, 2 then 1,
						// with a beep at most once a second.
						if(timerCountdown >= 1 && timerCountdownFlag)
						{
							timerButtonLabel = Mathf.Floor(timerCountdown).ToString();
							timerCountdown -= Time.deltaTime * 0.5f;
						
							if(Time.time > timerBeepTimer)
							{
								//If we are running the timer now.
							
								if(sndManager)
								{
									sndManager.PlayOneShotSound(interval_beep_sound, false);
								}
								else
								{
									GetComponent<AudioSource>().pitch = 1f;
									GetComponent<AudioSource>().PlayOneShot(interval_beep_sound);
								}
								timerBeepTimer = Time.time + 1;
							}
						
						}
						else if(timerCountdown < 1 && timerCountdownFlag)
						{
							// Countdown done: finish beep, then the run starts with half a second
							// added, so a 30-second setting counts down from 30.5 while
							// storedTimer keeps the plain 30.
							if(sndManager)
							{
								sndManager.PlayOneShotSound(finish_beep_sound, false);
							}
							else
							{
								GetComponent<AudioSource>().pitch = 1f;
								GetComponent<AudioSource>().PlayOneShot(finish_beep_sound);
							}
							timer += 0.5f;
							timerRunning = true;
							timerCountdownFlag = false;
							timerButtonLabel = "Stop";
						}
					}
					else
					{
						// Running: the button reads Stop and cancels the run, restoring the saved
						// duration without the finish beep.
						if(DoButton(new Rect(rightPanelRect.width * 0.5f, rightPanelRect.height * 0.2125f, rightPanelRect.width * 0.325f, rightPanelRect.height * 0.15f), timerButtonLabel, "LightBlueButton", true))
						{
							timer = storedTimer;
							timerRunning = false;
							beepTimer = 0;
							timerCountdown = 3.99f;
							timerButtonLabel = "Start";
						}
					}
					break;
				
				case InternalState.Rate:
					int n;
					
					//Get data only twice.
					if(getFeedbackData < 2)
					{
						//If we don't have the data
						if(MCP.courseData == null && isTransmitting == false)
						{
							//Send off request for it.
							if(MCP.userInfo != null)
							{
								// Logged in, feedback is requested once; offline an empty list is
								// created, so the scan finds nothing and later saves have a list
								// to add to.
								StartCoroutine(MCP.GetCourseFeedback());
								isTransmitting = true;
							}
							else
							{
								MCP.courseData = new List<MCP.CourseFeedbackData>();
							}
						}
						//else, if we do have the data,
						else if(MCP.courseData != null)
						{
							isTransmitting = false;
							
							//BUT! We still check to see if it's empty!
							Debug.Log("Course Data Count: "+MCP.courseData.Count);
							
							n = 0;
							
							// Every entry overwrites rateComments and the choice flags, and an
							// entry matching neither id clears them, so what is pre-filled comes
							// from the last entry in the list.
							foreach(MCP.CourseFeedbackData cfd in MCP.courseData)
							{
								// Null fields become empty strings before being compared with the
								// activity id.
								if(cfd.zingDay == null)
									cfd.zingDay = string.Empty;
								
								if(cfd.exerciseID1 == null)
									cfd.exerciseID1 = string.Empty;
								
								if(cfd.exerciseID2 == null)
									cfd.exerciseID2 = string.Empty;
								
								//If we do!
								if(cfd.exerciseID1 == currentActivity.id)
								{
									Debug.Log("Found previous data for this activity (exc1).");
									
									if(cfd.exercise1Feedback != null)
									{
										rateComments = cfd.exercise1Feedback;
									}
									else
									{
										rateComments = string.Empty;
									}
									
									// Stored level "1" to "5" selects one difficulty; any other
									// value clears the choice.
									switch(cfd.exercise1Level){
										
									case "1":
										effortless 						= true;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "2":
										effortless 						= false;
										easy							= true;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "3":
										effortless 						= false;
										easy							= false;
										manageable 						= true;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "4":
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= true;
										impossible						= false;
										break;
										
									case "5":
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= true;
										break;
									
									default:
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									}
								}
								else if(cfd.exerciseID2 == currentActivity.id)
								{
									Debug.Log("Found previous data for this activity (exc2).");
									
									if(cfd.exercise2Feedback != null)
									{
										rateComments = cfd.exercise2Feedback;
									}
									else
									{
										rateComments = string.Empty;
									}
									
									// Same level mapping, read from the second activity's fields.
									switch(cfd.exercise2Level){
										
									case "1":
										effortless 						= true;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "2":
										effortless 						= false;
										easy							= true;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "3":
										effortless 						= false;
										easy							= false;
										manageable 						= true;
										difficult 						= false;
										impossible						= false;
										break;
										
									case "4":
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= true;
										impossible						= false;
										break;
										
									case "5":
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= true;
										break;
									
									default:
										effortless 						= false;
										easy							= false;
										manageable 						= false;
										difficult 						= false;
										impossible						= false;
										break;
										
									}
								}
								//No previous data.
								else
								{
									Debug.Log("No previous data for this activity was found.");
									rateComments = string.Empty;
									effortless 						= false;
									easy							= false;
									manageable 						= false;
									difficult 						= false;
									impossible						= false;
								}
								
								++n;
								
								// Advances by one per scanned entry, which is what stops further
								// scans once two entries have been seen.
								getFeedbackData += 1;
							}
							
							if(MCP.courseData.Count == 0)
								Debug.Log("No course data found.");
						}
					}
					
					GUI.Box(new Rect(0, rightPanelRect.height * 0.015f, rightPanelRect.width, rightPanelRect.height), string.Empty, "PopOutGizmo_Header");
					float curYPos = 0;
				
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.Label(new Rect(0, curYPos, rightPanelRect.width, rightPanelRect.height * 0.15f), "Comments about this activity (optional)");
					curYPos += rightPanelRect.height * 0.15f;
				
					rateComments = GUI.TextField(new Rect(rightPanelRect.width * 0.05f, curYPos, rightPanelRect.width * 0.9f, rightPanelRect.height * 0.25f), rateComments);
					curYPos += rightPanelRect.height * 0.25f;
				
					GUI.Label(new Rect(0, curYPos, rightPanelRect.width, rightPanelRect.height * 0.15f), "Rate how difficult you found this activity");
					curYPos += rightPanelRect.height * 0.15f;
				
					//EASY
					if(effortless)
					{
						// A checked box is drawn as a button whose click does nothing; an
						// unchecked one selects itself and clears the other four, so at most one
						// flag is true. Boxes sit at 5, 25, 45, 65 and 85% of the panel width.
						DoButton(new Rect(rightPanelRect.width * 0.05f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox_check);
					}
					else
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.05f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox))
						{
							effortless = true;
							easy = false;
							manageable = false;
							difficult = false;
							impossible = false;
						}
					}
				
					//PRETTY EASY
					if(easy)
					{
						DoButton(new Rect(rightPanelRect.width * 0.25f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox_check);
					}
					else
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.25f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox))
						{
							effortless = false;
							easy = true;
							manageable = false;
							difficult = false;
							impossible = false;
						}
					}
				
					//NEUTRAL
					if(manageable)
					{
						DoButton(new Rect(rightPanelRect.width * 0.45f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox_check);
					}
					else
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.45f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox))
						{
							effortless = false;
							easy = false;
							manageable = true;
							difficult = false;
							impossible = false;
						}
					}
				
					//PRETTY HARD
					if(difficult)
					{
						DoButton(new Rect(rightPanelRect.width * 0.65f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox_check);
					}
					else
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.65f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox))
						{
							effortless = false;
							easy = false;
							manageable = false;
							difficult = true;
							impossible = false;
						}
					}
				
					//VERY HARD
					if(impossible)
					{
						DoButton(new Rect(rightPanelRect.width * 0.85f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox_check);
					}
					else
					{
						if(DoButton(new Rect(rightPanelRect.width * 0.85f, curYPos, rightPanelRect.width * 0.1f, rightPanelRect.width * 0.1f), tickBox))
						{
							effortless = false;
							easy = false;
							manageable = false;
							difficult = false;
							impossible = true;
						}
					}
				
					curYPos += rightPanelRect.height * 0.15f;
				
					// SmallText alignment is saved and restored so centering applies only to these
					// five captions.
					TextAnchor temp = GUI.skin.GetStyle("SmallText").alignment;
					GUI.skin.GetStyle("SmallText").alignment = TextAnchor.UpperCenter;
				
					GUI.Label(new Rect(0							, curYPos, rightPanelRect.width * 0.2f, rightPanelRect.height * 0.15f), "Effortless*", "SmallText");
					GUI.Label(new Rect(rightPanelRect.width * 0.2f	, curYPos, rightPanelRect.width * 0.2f, rightPanelRect.height * 0.15f), "Easy*", "SmallText");
					GUI.Label(new Rect(rightPanelRect.width * 0.4f	, curYPos, rightPanelRect.width * 0.2f, rightPanelRect.height * 0.15f), "Manageable*", "SmallText");
					GUI.Label(new Rect(rightPanelRect.width * 0.6f	, curYPos, rightPanelRect.width * 0.2f, rightPanelRect.height * 0.15f), "Difficult*", "SmallText");
					GUI.Label(new Rect(rightPanelRect.width * 0.8f	, curYPos, rightPanelRect.width * 0.2f, rightPanelRect.height * 0.15f), "Impossible*", "SmallText");
				
					GUI.skin.GetStyle("SmallText").alignment = temp;
				
					curYPos += rightPanelRect.height * 0.06f;
				
					// With no difficulty chosen, Next Activity is drawn at 40% opacity and its
					// click is ignored.
					if(effortless == false && easy == false && manageable == false && difficult == false && impossible == false)
					{
						GUI.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.4f);
					}
					else
					{
						GUI.color = Color.white;
					}
				
					if(DoButton(new Rect(rightPanelRect.width * 0.25f, curYPos, rightPanelRect.width * 0.5f, rightPanelRect.height * 0.15f), "Next Activity", "BlueButton", true))
					{
						if(effortless == true || easy == true || manageable == true || difficult == true || impossible == true)
						{
							// Next always moves to activity B: the animator type is taken from B's
							// id before B becomes current and its instructions are rebuilt.
							switch(todaysActivityB.id[0])
							{
							case 'D':
								setActivityType(ActivityType.dynamic);
								break;
								
							case 'F':
								setActivityType(ActivityType.focus);
								break;
								
							case 'S':
								setActivityType(ActivityType.stability);
								break;
								
							}
							
							currentActivity = todaysActivityB;
							internalState = InternalState.Instructions;
							
							SplitInstructions();
							
							//Is the user logged in?
							if(MCP.userInfo != null)
							{
								//If we are processing the first activity of the day.
								if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0)
								{
									// Count 0 before the increment: the first activity of the day.
									// Its rating goes into the exercise1 fields, the profile save
									// is started, commitment data goes out as activity 1, and the
									// ZingBits popup is armed.
									zingEarnedPopUpTripped = false;
									
									//We recognise the increment, but we don't actually count to the StreakMaster.
									MCP.userInfo.memberProfile.todaysExerciseCount = (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) + 1).ToString();
									
									Debug.Log("HIT FIRST ACTIVITY OF THE DAY");
									
									//Set up my course feedback
									courseFeedback.zingDay 					= MCP.userInfo.currentZingDay.ToString();
									
									courseFeedback.exerciseID1				= todaysActivityA.id;
									courseFeedback.exercise1Feedback 		= rateComments;

									
									// Exactly one flag is true here, so exactly one level is
									// stored.
									if(effortless){
										courseFeedback.exercise1Level 		= "1";
									}
									
									if(easy){
										courseFeedback.exercise1Level 		= "2";
									}
									
									if(manageable){
										courseFeedback.exercise1Level 		= "3";
									}
									
									if(difficult){
										courseFeedback.exercise1Level 		= "4";
									}
									
									if(impossible){
										courseFeedback.exercise1Level 		= "5";
									}
									
									//Save the data to go
									if(MCP.userInfo != null)
										StartCoroutine(MCP.UpdateMemberProfile(false));
									
									UpdateCommitmentData(1);
								}
								//If we are processing the second activity of the day.
								else if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 1)
								{
									// Count 1 before the increment: the second activity. Its
									// rating goes into the exercise2 fields and the ZingBits popup
									// is armed again.
									zingEarnedPopUpTripped = false;
									
									//We recognise the increment, but we don't actually count to the StreakMaster.
									MCP.userInfo.memberProfile.todaysExerciseCount = (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) + 1).ToString();
									
									courseFeedback.zingDay 					= MCP.userInfo.currentZingDay.ToString();
									
									courseFeedback.exerciseID2				= todaysActivityB.id;
									courseFeedback.exercise2Feedback 			= rateComments;
									
									if(effortless){
										courseFeedback.exercise2Level 		= "1";
									}
									
									if(easy){
										courseFeedback.exercise2Level 		= "2";
									}
									
									if(manageable){
										courseFeedback.exercise2Level 		= "3";
									}
									
									if(difficult){
										courseFeedback.exercise2Level 		= "4";
									}
									
									if(impossible){
										courseFeedback.exercise2Level 		= "5";
									}
									
									//Save the data to go
									if(MCP.userInfo != null)
										StartCoroutine(MCP.UpdateMemberProfile(false));
									
									// The count was 1 and is now 2, so this always runs here: a
									// day record with today's UTC date at midnight is appended,
									// and UpdateCourseHistory and UpdateCommitmentData(2) are
									// started.
									if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) > 1){
										MCP.CourseDayData cdd 		= new MCP.CourseDayData();
										cdd.date 				= new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0).ToString();
										cdd.exerciseCount 		= (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount)).ToString();
										
										MCP.courseDayDataList.Add(cdd);
										
										StartCoroutine(MCP.UpdateCourseHistory());
										
										if(MCP.commitmentData == null)
											MCP.commitmentData = new MCP.CommitmentData();
										
										UpdateCommitmentData(2);
									}
									
								}
								else
								{
									//We recognise the increment, but we don't actually count to the ActivtyMaster.
									MCP.userInfo.memberProfile.todaysExerciseCount = (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) + 1).ToString();
									
									// Reached with a count of 2 or more before the increment:
									// repeat rounds, with no popup. An even count after the
									// increment means the second activity of a round, an odd one
									// the first.
									if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) % 2 == 0)
									{
										Debug.Log("HIT SECOND ACTIVITY");
										
										courseFeedback.exerciseID2				= todaysActivityB.id;
										courseFeedback.exercise2Feedback 			= rateComments;
										if(effortless){
											courseFeedback.exercise2Level 		= "1";
										}
										
										if(easy){
											courseFeedback.exercise2Level 		= "2";
										}
										
										if(manageable){
											courseFeedback.exercise2Level 		= "3";
										}
										
										if(difficult){
											courseFeedback.exercise2Level 		= "4";
										}
										
										if(impossible){
											courseFeedback.exercise2Level 		= "5";
										}
										
										//Save the data to go
										if(MCP.courseData != null)
										{
											// Only repeat rounds add the whole courseFeedback to
											// MCP.courseData and start UpdateCourseData.
											MCP.courseData.Add(courseFeedback);
											StartCoroutine(MCP.UpdateCourseData());
										}
										
										// The last day record gets the new count, e.g. "4" after
										// the fourth activity; an empty list gets a new record for
										// today.
										if(MCP.courseDayDataList.Count <= 0)
										{
											MCP.CourseDayData cdd 		= new MCP.CourseDayData();
											cdd.date 				= new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0).ToString();
											cdd.exerciseCount 		= (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount)).ToString();
										
											MCP.courseDayDataList.Add(cdd);
										}
										else
										{
											MCP.courseDayDataList[MCP.courseDayDataList.Count - 1].exerciseCount = (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount)).ToString();
										}
										
										
										StartCoroutine(MCP.UpdateCourseHistory());
										
										if(MCP.commitmentData == null)
											MCP.commitmentData = new MCP.CommitmentData();
										
										UpdateCommitmentData(2);
									}
									else
									{
										// Odd count: a new round's first activity only fills the
										// exercise1 fields and starts commitment data as activity
										// 1; the profile save below runs for both cases.
										Debug.Log("HIT FIRST ACTIVITY");
										
										courseFeedback.zingDay 					= MCP.userInfo.currentZingDay.ToString();
										
										courseFeedback.exerciseID1				= todaysActivityA.id;
										courseFeedback.exercise1Feedback 		= rateComments;
										
										if(effortless){
											courseFeedback.exercise1Level 		= "1";
										}
										
										if(easy){
											courseFeedback.exercise1Level 		= "2";
										}
										
										if(manageable){
											courseFeedback.exercise1Level 		= "3";
										}
										
										if(difficult){
											courseFeedback.exercise1Level 		= "4";
										}
										
										if(impossible){
											courseFeedback.exercise1Level 		= "5";
										}
										
										UpdateCommitmentData(1);
									}
									
									if(MCP.userInfo != null)
										StartCoroutine(MCP.UpdateMemberProfile(false));
								}
							}
							else
							{
								//We recognise the increment, but we don't actually count to the ActivtyMaster.
								if(MCP.userInfo != null)
									MCP.userInfo.memberProfile.todaysExerciseCount = (int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) + 1).ToString();
								
								//Save the data to go
								if(MCP.userInfo != null)
									StartCoroutine(MCP.UpdateMemberProfile(false));
							}
							
							//First activity, do not process new data.
							if(MCP.userInfo != null && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) >= 2){
								// From a count of 2 on, an even count opens the commitment view
								// and an odd one moves to activity 2. Below 2, the move to
								// activity 2 waits until the ZingBits popup is dismissed.
								if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) % 2 == 0){
									internalState = InternalState.Commitment;
								}else{
									++activityIndex;
									currentActivity = todaysActivityB;
								}
							}
							
							// Rating state is cleared and getFeedbackData reset so Rate scans
							// again for the next activity.
							rateComments = string.Empty;
							effortless = false;
							easy = false;
							manageable = false;
							difficult = false;
							impossible = false;
							
							getFeedbackData = 0;
						}
					}
				
					curYPos += rightPanelRect.height * 0.15f;
				
					GUI.color = Color.white;
					// The *required note is centered under the button, with full opacity restored
					// first.
					GUI.Label(new Rect(rightPanelRect.width * 0.5f - GUI.skin.GetStyle("SmallText").CalcSize(new GUIContent("*required")).x * 0.5f, curYPos, GUI.skin.GetStyle("SmallText").CalcSize(new GUIContent("*required")).x, GUI.skin.GetStyle("SmallText").CalcSize(new GUIContent("*required")).y), "*required", "SmallText");
					break;
				}
			}
			GUI.EndGroup();
			
			
			GUI.BeginGroup(leftPanelRect);
			{
				// Header label: the activity id with its place in the day, shortened to "Act."
				// when the long form, measured for activity 2, would not fit. Offline or in the
				// commitment state it always reads 1 of 2.
				if(MCP.userInfo != null && (internalState != InternalState.Commitment))
				{
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					
					if(GUI.skin.label.CalcSize(new GUIContent(currentActivity.id.ToString() + "( Activity 2 of 2 )")).x > leftPanelRect.width)
						GUI.Label(new Rect (0, 0, leftPanelRect.width, bottomPanelSpacer), currentActivity.id.ToString() + " (Act. "+ activityIndex.ToString() +" of 2)", "Spotlight_Label");
					else
						GUI.Label(new Rect (0, 0, leftPanelRect.width, bottomPanelSpacer), currentActivity.id.ToString() + " (  Activity "+ activityIndex.ToString() +"  of  2)", "Spotlight_Label");
					
				}
				else
				{
					if(GUI.skin.label.CalcSize(new GUIContent(currentActivity.id.ToString() + "( Activity 2 of 2 )")).x > leftPanelRect.width)
						GUI.Label(new Rect (0, 0, leftPanelRect.width, bottomPanelSpacer), currentActivity.id.ToString() + " (Act. 1 of 2)", "Spotlight_Label");
					else
						GUI.Label(new Rect (0, 0, leftPanelRect.width, bottomPanelSpacer), currentActivity.id.ToString() + " (  Activity 1  of  2)", "Spotlight_Label");
				}
				
				// Each of the four state buttons is white and inert for the current state and red
				// otherwise; clicking a red one switches to its state, and Instructions also
				// rebuilds the text.
				switch(internalState)
				{
				case InternalState.Instructions:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 2f, teamButtonsWidth, bottomPanelSpacer), "Instructions", "WhiteButton", true))
					{}
					break;
				default:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 2f, teamButtonsWidth, bottomPanelSpacer), "Instructions", "RedButton", true))
					{
						
						lastInternalState = internalState;
						internalState = InternalState.Instructions;
						SplitInstructions();
					}
					break;
				}
				
				switch(internalState)
				{
				case InternalState.Video:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3.25f, teamButtonsWidth, bottomPanelSpacer), "Video", "WhiteButton", true))
					{}
					break;
				default:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3.25f, teamButtonsWidth, bottomPanelSpacer), "Video", "RedButton", true))
					{
						lastInternalState = internalState;
						internalState = InternalState.Video;
					}
					break;
				}
				
				switch(internalState)
				{
				case InternalState.Timer:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), "Timer", "WhiteButton", true))
					{}
					break;
				default:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), "Timer", "RedButton", true))
					{
						lastInternalState = internalState;
						internalState = InternalState.Timer;
					}
					break;
				}
				
				switch(internalState)
				{
				case InternalState.Rate:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 5.75f, teamButtonsWidth, bottomPanelSpacer * 2f), "Rate & \nNext Activity", "WhiteButton", true))
					{}
					break;
				default:
					if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 5.75f, teamButtonsWidth, bottomPanelSpacer * 2f), "Rate & \nNext Activity", "RedButton", true))
					{
						internalState = InternalState.Rate;
					}
					break;
				}
				
				// Close only sets Exit; Update performs the actual return.
				if(DoButton(new Rect(leftPanelRect.width * 0.5f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 9f, teamButtonsWidth, bottomPanelSpacer), "Close", "BlueButton", true))
				{
					internalState = InternalState.Exit;
				}
			}
			GUI.EndGroup();
		}
		else if(internalState == InternalState.FullScreen_Video)
		{
			// Full-screen video draws only the control strip along the right edge; the exercise
			// camera was given the whole viewport when this state was entered.
			GUI.Box(new Rect(Screen.width - rightPanelRect.width * 0.15f, 0, rightPanelRect.width * 0.15f, Screen.height), string.Empty, "PopOutGizmo_Header");
			DoAnimationControls(new Rect(Screen.width - rightPanelRect.width * 0.13f, rightPanelRect.height * 0.2f, rightPanelRect.width * 0.11f, rightPanelRect.height));
		}
		else if(internalState == InternalState.Commitment)
		{
			DoTitleBar("My Zing - Today's Activities");
			DoSideGizmo(true);
			// The map background is hidden while the commitment view is shown.
			mapBackground.gameObject.SetActive(false);
			
			GUI.Box(new Rect(Screen.width * 0.01f, Screen.height * 0.145f, Screen.width * 0.98f, Screen.height * 0.6f), string.Empty, "GlassBox");
			
			GUIStyle commitmentTitle = MenuScreen.skin.GetStyle("WorkingMemoryLabel");
			// Sets bold italic on the shared skin style, which stays set after this call.
			commitmentTitle.fontStyle = FontStyle.BoldAndItalic;
			GUI.Label(new Rect(Screen.width * 0.5f - GUI.skin.label.CalcSize(new GUIContent("My Commitment")).x / 6.5f, Screen.height * 0.28f, GUI.skin.label.CalcSize(new GUIContent("My Commitment")).x, Screen.height * 0.1f), "My Commitment", commitmentTitle);
			
			GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.225f, Screen.width * 0.125f, Screen.height * 0.22f), activityIcon);
			
			// Today's column sits one spacing right of 73.75% of the width and each earlier day
			// one spacing further left; at 1000 pixels wide today is at 874.5, yesterday at 737.5
			// and six days back at 52.5.
			dayPositionStart = Screen.width * 0.7375f + dayPositionOffset;
			
			int dayInt = (int)System.DateTime.Today.DayOfWeek + 1;
			string day = GetDayOfTheWeek(dayInt);
			
			GUI.Box(new Rect(dayPositionStart - Screen.width * 0.019f, Screen.height * 0.50f, Screen.width * 0.11f, Screen.height * 0.14f), string.Empty, "PopOutGizmo_Header");
			
			// DayOfWeek counts from Sunday as 0, matching the DayOfWeek cast in GetDayOfTheWeek.
			dayInt = (int)System.DateTime.Today.DayOfWeek;
			day = GetDayOfTheWeek(dayInt);
			
			GUI.Label(new Rect(dayPositionStart - Screen.width * 0.019f, Screen.height * 0.62f, Screen.width * 0.10f, Screen.height * 0.10f), day);
			
			// Today's first brain is ticked after one activity, the second only from a count of 3.
			if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) >= 1)
			{
				GUI.DrawTexture(new Rect(dayPositionStart - Screen.width * 0.0125f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), brain_tick);
			}
			else
			{
				GUI.DrawTexture(new Rect(dayPositionStart - Screen.width * 0.0125f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), brain_empty);
			}
						
			if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) >= 3)
			{
				GUI.DrawTexture(new Rect(dayPositionStart + Screen.width * 0.040f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), brain_tick);
			}
			else
			{
				GUI.DrawTexture(new Rect(dayPositionStart + Screen.width * 0.040f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), brain_empty);
			}
			
			dayPositionStart -= dayPositionOffset;
			
			// Counts the days so far that had no record. The record for day_int is read at Count
			// minus (day_int minus bcount), e.g. with 5 records and yesterday present it reads
			// index 4; if day 2 is missing, day 3 reads index 3.
			int bcount = 0;
			
			for(int day_int = 1; day_int < 7; ++day_int)
			{
				Texture mic_tx		= brain_cross;
				Texture sd_tx		= brain_cross;
				
				//Use this to find dates with data.
				if(MCP.commitmentDataList != null && DataExistsForDay(System.DateTime.Today.Subtract( new System.TimeSpan(day_int, 0, 0, 0) )))
				{
					int bcount2 = MCP.commitmentDataList.Count - (day_int - bcount);
					
					// Both brains of a past day read act2Count: one tick from 1, two from 2. Days
					// without a record stay crosses, or empty when they fall before the account
					// was created.
					if(int.Parse(MCP.commitmentDataList[bcount2].act2Count) >= 1){
						mic_tx		= brain_tick;
					}
					
					if(int.Parse(MCP.commitmentDataList[bcount2].act2Count) >= 2){
						sd_tx		= brain_tick;
					}
				}
				else
				{
					if(System.DateTime.Today.Subtract( new System.TimeSpan(day_int, 0, 0, 0) ).CompareTo(MCP.userInfo.created.Date) < 0 )
					{
						mic_tx		= brain_empty;
						sd_tx		= brain_empty;
					}
					
					++bcount;
				}
				
				GUI.Box(new Rect(dayPositionStart - Screen.width * 0.019f, Screen.height * 0.50f, Screen.width * 0.11f, Screen.height * 0.14f), string.Empty, "PopOutGizmo_Header");
				
				// The offset can go negative; GetDayOfTheWeek wraps it.
				dayInt = (int)System.DateTime.Today.DayOfWeek - day_int;
				day = GetDayOfTheWeek(dayInt);
				
				GUI.Label(new Rect(dayPositionStart - Screen.width * 0.019f, Screen.height * 0.62f, Screen.width * 0.10f, Screen.height * 0.10f), day);
				
				GUI.DrawTexture(new Rect(dayPositionStart - Screen.width * 0.0125f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), mic_tx);
				GUI.DrawTexture(new Rect(dayPositionStart + Screen.width * 0.040f, Screen.height * 0.53f, rightPanelRect.width * 0.075f, rightPanelRect.height * 0.12f), sd_tx);
				
				dayPositionStart -= dayPositionOffset;
			}
			
			if(GUI.Button(new Rect(Screen.width * 0.40f, Screen.height * 0.80f, Screen.width * 0.20f, Screen.height * 0.10f), "Continue", "RedButton"))
			{
				// In tutorial mode Continue opens the reminder popup instead of leaving.
				if(isTutorial)
				{
					popReminderTutorial = true;
				}
				else
				{
					internalState = InternalState.Exit;
				}
			}
			
			if(popCommitmentTutorial && DoPopUpBox("Commitment", "Here you can see how many activities per day you have completed. The more ticks you have, the quicker you'll make progress.", PopUpType.largeNotification))
			{
				popCommitmentTutorial = false;
			}
			
			if(popReminderTutorial)
			{
				// Result 1 opens Settings with the reminder tutorial flag set, 2 leaves the
				// screen, and anything else keeps the popup.
				int result = DoReminderPopUpBox("Reminders", "Tell me when you want to do your activities and make sure you don’t forget.");
				
				if(result == 1)
				{
					MCP.reminderTutorial = true;
					Application.LoadLevel("Settings_Screen");
				}
				
				if(result == 2)
				{
					internalState = InternalState.Exit;
				}
			}
		}
		
		// Popups are drawn after the panels, in any state, until their button returns true.
		if(popStartTutorial && DoPopUpBox("Today's Activities", "Your activities are ready for you.\n" +
			"Remember to rate how easy or difficult you found both " +
			"parts of your Zing Activities.", PopUpType.largeNotification))
		{
			popStartTutorial = false;
		}
		
		// Dismissing ZingBits adds 10 of them and then does the step Next Activity deferred: an
		// even count opens the commitment view with its tutorial, an odd one moves to activity 2.
		if(!zingEarnedPopUpTripped && DoPopUpBox("ZingBits Earned!", "Congratulations you have earned 10 ZingBits!", PopUpType.zingbitearned))
		{
			zingEarnedPopUpTripped = true;
			
			if(MCP.userInfo != null){
				Debug.Log("Adding 10 ZingBits....");
				AddZingBits(10);
				
				if(int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) % 2 == 0){
					internalState = InternalState.Commitment;
					popCommitmentTutorial = true;
				}else{
					++activityIndex;
					currentActivity = todaysActivityB;
				}
			}
		}
	}

	/// <summary>
	/// Changing either gender or activity type reselects the animator at once through swapAnimator.
	/// </summary>
	private void setGender(Gender g){

		currentGender = g;
		swapAnimator();

	}
	
	private void setActivityType(ActivityType a){

		currentActivityType = a;
		swapAnimator();
	}

	/// <summary>
	/// Activates the single animator matching currentGender and currentActivityType. A playing
	/// clip's position is kept as its fraction within the loop, e.g. normalized time 2.37 resumes
	/// at 0.37, and the new animator plays the state named by the activity id from there; otherwise
	/// it plays Idle 01. Chair and table are hidden here and Update shows them again next frame.
	/// </summary>
	private void swapAnimator(){

		if(exercisePlaying){
			AnimatorStateInfo _state = currentAnimator.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
			exerciseFrameTime = _state.normalizedTime % 1;
		}

		exerciseAnimatorMaleD.gameObject.SetActive(false);
		exerciseAnimatorMaleF.gameObject.SetActive(false);
		exerciseAnimatorMaleS.gameObject.SetActive(false);
		exerciseAnimatorFemaleD.gameObject.SetActive(false);
		exerciseAnimatorFemaleF.gameObject.SetActive(false);
		exerciseAnimatorFemaleS.gameObject.SetActive(false);
		chairObject.SetActive(false);
		tableObject.SetActive(false);

		switch(currentGender){
		case Gender.female:
			switch(currentActivityType){
			case ActivityType.dynamic:
				exerciseAnimatorFemaleD.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorFemaleD;
				break;
			case ActivityType.focus:
				exerciseAnimatorFemaleF.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorFemaleF;
				break;
			case ActivityType.stability:
				exerciseAnimatorFemaleS.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorFemaleS;
				break;
			default:
				exerciseAnimatorFemaleD.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorFemaleD;
				break;
			}
			break;
		case Gender.male:
			switch(currentActivityType){
			case ActivityType.dynamic:
				exerciseAnimatorMaleD.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorMaleD;
				break;
			case ActivityType.focus:
				exerciseAnimatorMaleF.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorMaleF;
				break;
			case ActivityType.stability:
				exerciseAnimatorMaleS.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorMaleS;
				break;
			default:
				exerciseAnimatorMaleD.gameObject.SetActive(true);
				currentAnimator = exerciseAnimatorMaleD;
				break;
			}
			break;
		default:
			exerciseAnimatorMaleD.gameObject.SetActive(true);
			currentAnimator = exerciseAnimatorMaleD;
			break;
		}

		if(exercisePlaying){
			Debug.Log(currentActivity.id);
			currentAnimator.GetComponent<Animator>().Play(currentActivity.id,0,exerciseFrameTime);
		}else{
			currentAnimator.GetComponent<Animator>().Play("Idle 01",0);
		}
	}

	/// <summary>
	/// Draws the animation controls in a vertical strip, each button a square of the strip's width:
	/// restart in slot 1, play or pause in slot 2, full screen in slot 3 and gender in slot 4. It
	/// first advances animState from what the animator reports.
	/// </summary>
	public void DoAnimationControls(Rect rect){
		AnimatorStateInfo _state = currentAnimator.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

		if(( animState == AnimState.fadingToAnim )&& _state.IsName(currentActivity.id)) {
			animState = AnimState.animation;
		}

		if(( animState == AnimState.fadingToIdle ) && !_state.IsName(currentActivity.id)) {
			animState = AnimState.idle;
		}

		// Once the animator has left the activity state while marked as playing, everything resets
		// to idle with position 0.
		if(animState == AnimState.animation && !_state.IsName(currentActivity.id)) {
			exercisePlaying = false;
			exerciseFrameTime = 0;
			oneSecondTime = 0;
			animState = AnimState.idle;
		}

		if(animState == AnimState.animation){
			if(!animPaused){
				// Pause saves the position and one second of normalized time, crossfades toward
				// Idle 01 over that second and freezes the animator at speed 0.
				if(DoButton(new Rect(rect.x, rect.y + rect.width * 2, rect.width, rect.width), pauseButton)){
					exerciseFrameTime = _state.normalizedTime;
					oneSecondTime = 1.00f/_state.length;
					currentAnimator.GetComponent<Animator>().CrossFade("Idle 01", oneSecondTime, 0);
					currentAnimator.GetComponent<Animator>().speed = 0;
					exercisePlaying = false;
					animPaused = true;
					animState = AnimState.idle;
				}
			}
		}else if(animState == AnimState.idle){

			// Besides the strip button, a large central play button covers half the panel, or half
			// the screen in full-screen mode.
			Rect full = new Rect(rightPanelRect.width * 0.25f, rightPanelRect.height * 0.25f, rightPanelRect.width * 0.5f, rightPanelRect.height * 0.5f);
			
			if(internalState == InternalState.FullScreen_Video)
			{
				full.Set(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
			}

			if(DoButton(new Rect(rect.x, rect.y + rect.width * 2, rect.width, rect.width), playButton) || DoButton(full, playButton)){

				switch(currentActivity.id[0]){
				case 'D':
					setActivityType(ActivityType.dynamic);
					break;

				case 'F':
					setActivityType(ActivityType.focus);
					break;

				case 'S':
					setActivityType(ActivityType.stability);
					break;

				}
			
				// Playback crossfades into the activity clip starting one second before the saved
				// position, never below 0; with a 4-second clip paused at 0.6 it starts at 0.35.
				// Speed goes back to 1 after a pause (0) or a paused restart (0.05).
				currentAnimator.GetComponent<Animator>().CrossFade(currentActivity.id, 1.0F/_state.length, 0, exerciseFrameTime - 1 * oneSecondTime>0?exerciseFrameTime - 1 * oneSecondTime:0);
				currentAnimator.GetComponent<Animator>().SetBool("Idle", false);
				currentAnimator.GetComponent<Animator>().SetBool("Idle2", false);
				if(currentAnimator.GetComponent<Animator>().speed <= 0.25){
					currentAnimator.GetComponent<Animator>().speed = 1;
				}
				exercisePlaying = true;
				animPaused = false;
				animState = AnimState.fadingToAnim;
			}
		}

		// Restart while not paused sets the Idle or Idle2 parameter depending on the current state
		// and marks the clip as playing, so the next call's check resets to idle. While paused it
		// crossfades to Idle 01 at slow speed and clears the position so play starts from the
		// beginning.
		if(DoButton(new Rect(rect.x, rect.y + rect.width * 1, rect.width, rect.width), restartButton)){

			if(!animPaused){
				if(!_state.IsName("Idle 01")){
					currentAnimator.GetComponent<Animator>().SetBool("Idle", true);
				}else{
					currentAnimator.GetComponent<Animator>().SetBool("Idle2", true);
				}
				exerciseFrameTime = 0.0f;
				
				exercisePlaying = false;
				animState = AnimState.animation;
			}

			if(animPaused){
				currentAnimator.GetComponent<Animator>().SetBool("Idle", true);
				exerciseFrameTime = _state.normalizedTime;
				oneSecondTime = 1.00f/_state.length;
				currentAnimator.GetComponent<Animator>().CrossFade("Idle 01", oneSecondTime, 0);
				currentAnimator.GetComponent<Animator>().speed = 0.05f;
				exercisePlaying = false;

				exerciseFrameTime = 0.0f;
			}
		}

		// In Video the button goes full screen and widens the exercise camera's viewport to the
		// whole screen; in full screen it returns to Video.
		if(internalState == InternalState.Video){
			if(DoButton(new Rect(rect.x, rect.y + rect.width * 3, rect.width, rect.width), fullScreen_icon)){
				internalState = InternalState.FullScreen_Video;
				exerciseCamera.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
			}
		}else{
			if(DoButton(new Rect(rect.x, rect.y + rect.width * 3, rect.width, rect.width), exitFullScreen_icon)){
				internalState = InternalState.Video;
			}
		}

		if(currentGender == Gender.female){
			// The button shows the other gender; choosing it is saved to PlayerPrefs at once.
			if(DoButton(new Rect(rect.x, rect.y + rect.width * 4, rect.width, rect.width), genderMaleButton))
			{
				setGender(Gender.male);
				PlayerPrefs.SetInt("TodaysActivityVideoGender", 0);
				PlayerPrefs.Save();
			}
		}else{
			if(DoButton(new Rect(rect.x, rect.y + rect.width * 4, rect.width, rect.width), genderFemaleButton))
			{
				setGender(Gender.female);
				PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// True when any record's date matches day. Each date is cut at the first space, dashes become
	/// slashes, and the three parts are read as year, month and day; the rebuilt midnight date is
	/// compared with day through ToString, so day should be a midnight value like those from
	/// DateTime.Today.
	/// </summary>
	bool DataExistsForDay(DateTime day)
	{
		foreach(MCP.CommitmentData cd in MCP.commitmentDataList)
		{
			//2011-02-17 17:36:08.790518
			
			string _temp_date = cd.date.Split(new char[]{' '})[0];
			_temp_date = _temp_date.Replace('-', '/');
			
			//2011/02/17
			
			string[] tempDate = _temp_date.Split(new char[]{'/'}, System.StringSplitOptions.RemoveEmptyEntries);
			
			DateTime newDate = new DateTime(int.Parse(tempDate[0]), int.Parse(tempDate[1]), int.Parse(tempDate[2]));
			
			if(newDate.ToString() == day.ToString())
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Maps an offset day number to a three-letter upper-case name, wrapping once in each direction
	/// so -7 to 13 are accepted; 0 is Sunday, and -2 becomes 5, giving FRI.
	/// </summary>
	string GetDayOfTheWeek(int dayNumber){
		if(dayNumber < 0){
			dayNumber += 7;
		}

		if(dayNumber >= 7){
			dayNumber -= 7;
		}
		
		string day = ((DayOfWeek)dayNumber).ToString();
		day = day.ToUpper().Substring(0,3);
		
		return day;
	}
	
	/// <summary>
	/// Adds one sample record dated four days ago, with activity 2 counted once, creating the
	/// shared list if needed.
	/// </summary>
	void MakeDebugDay()
	{
		MCP.CommitmentData cd = new MCP.CommitmentData();
		
		cd.date = System.DateTime.Today.Subtract( new System.TimeSpan(4, 0, 0, 0) ).ToString();
		
		cd.act1Count = "0";
		
		cd.act1RatTxt = string.Empty;
		cd.act1Rat = "1";
		
		cd.act2Count = "1";
		
		cd.act2RatTxt = string.Empty;
		cd.act2Rat = "3";
		
		cd.zingDay = "2";
		
		if(MCP.commitmentDataList == null)
			MCP.commitmentDataList = new List<MCP.CommitmentData>();
		
		MCP.commitmentDataList.Add(cd);
	}
}
