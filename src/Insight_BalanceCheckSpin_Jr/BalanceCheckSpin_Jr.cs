/*
 * Runs a two-trial self-rated balance check as a state machine split across two Unity callbacks.
 * DoGUI draws the current state and handles its buttons, while Update advances the timers and
 * moves Countdown to the queued state and Testing to Answer. Control starts in Info (the enum
 * default), then goes through a three-second countdown, a timed trial, a rating screen and Result,
 * which either returns to Info for a shorter second trial or goes on to Feedback. At the end, the
 * score and feedback answer are serialized to JSON, handed to the launcher, and the progress
 * counters are advanced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Insight_Launcher_Jr;

namespace Insight_BalanceCheckSpin_Jr {
	
	public class BalanceCheckSpin_Jr : InsightBaseJr {
		
		
		/// <summary>
		/// Unanswered is 0, so a fresh array already reads as unanswered, and Answer treats any
		/// other value as a finished rating.
		/// </summary>
		private enum Response {
			Unanswered = 0,			
			Easy,		
			Bearable,		
			Unpleasant,		
		}
		
		/// <summary>
		/// One rating per trial, indexed by currentStage, so only stages 0 and 1 index it.
		/// </summary>
		private Response[] responses = new Response[Constants.NUM_TESTS];	
		
		//Durations			
		private float roundTime = 10;
		//Data to send off
		private string insightData = string.Empty;
		

	
		
		
		private enum InternalState {
			Info,
			Countdown,
			Testing,
			Answer,
			Result,
			Feedback,
			SendData,
			Finished,
			Blank,
		}
		private InternalState state;	
		private int currentStage;
		
		public GameObject avatar;
		public Animator animator;	
		
		
		/// <summary>
		/// Adjusted time in tenths of a second, which DrawTimer keeps within 0..300 (0.0 to 30.0
		/// seconds).
		/// </summary>
		private int timeInTenths;
		private int seconds;
		private int tenths;
		private Texture timerPlus;
		private Texture timerMinus;	
		
		private float timer;
		private System.TimeSpan t;
		private string niceTime;
		
			
		//scroll position for GUI
		private Vector2 scrollPosition;
		
		private Data testData;
		
		private bool allowTimeAdjustment = true;
		
		public bool	debug;
		/// <summary>
		/// Set when a repeat-button press is accepted and cleared by ButtonWait 0.1 s later, so a
		/// held button steps about ten times a second.
		/// </summary>
		private bool buttonControl;
		
		private InternalState stageAfterGo;
		
		private float goTimer;
		private int goCounter;
		private bool playedGoBeep;
		
		/// <summary>
		/// Serialized by LitJson with both fields as strings, e.g. score 10 becomes "10" and the
		/// flag "True" or "False".
		/// </summary>
		public class Data{			
			public string score;
			public string feedbackPositive = "True";		
		}
		
		public static class Constants {
			public const string version = "1.0";
			public const float BALANCE_TIME = 30.0f;
			public const float CALIBRATION_TIME = 10.0f;
			public const float DATA_IGNORE_TIME = 3.0f;
			public const int NUM_TESTS = 2;		
		}
		

		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;
		private bool feedbackPositive = true;

		/// <summary>
		/// Start overrides the field initializers: score goes from 6 to 0 and roundTime becomes 10
		/// seconds for the first trial. It needs an Animator on avatar and a scene object named
		/// AvatarCamera, which stays hidden until the rating screens.
		/// </summary>
		private void Start () {				
			Init();
			
			debug = Debug.isDebugBuild;
			animator = avatar.GetComponent<Animator>();
			
		
			
			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
			
			
			timerPlus = Resources.Load("timer_plus") as Texture;
			timerMinus = Resources.Load("timer_minus") as Texture;
		
			hasSentData = false;			
			
			currentInstructionStage = 0;
			
			for (int i = 0; i < Constants.NUM_TESTS; i++) {
				responses[i] = Response.Unanswered;	
			}	
			
			roundTime = 10;
			score = 0;
			
			avatarCam = GameObject.Find("AvatarCamera");
			
			avatarCam.SetActive(false);
			
			StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);
		

		}
		
		private int currentInstructionStage;
		private GameObject avatarCam;
		
		/// <summary>
		/// With goCounter at 3 and the first tick one second away, Update shows 3, 2, 1, GO! and
		/// switches to stateAfter on the tick after GO!, about four seconds in all.
		/// </summary>
		private void GoToCountDownState(InternalState stateAfter)
		{
			playedGoBeep = false;
			stageAfterGo = stateAfter;
			state = InternalState.Countdown;
			goCounter = 3;	
			goTimer = Time.time+1;
		}
		
		private IEnumerator ButtonWait()
		{
			yield return new WaitForSeconds(0.1f);
			buttonControl = false;
		}
		
		/// <summary>
		/// Formats tenths as seconds with one decimal, e.g. 127 becomes "12.7".
		/// </summary>
		public string GetAdjustedTimeString()
		{
			return (timeInTenths/10).ToString() + "." + (timeInTenths % 10).ToString();
		}
		
		
		
		public void DrawTimer() 
		{
			if(!allowTimeAdjustment)
				return;
		
			Color timerBackground = new Color(1,1,1,0.5f);
			Rect displayAreaRect = new Rect(Screen.width*0.5f, Screen.height*0.5f, Screen.width*0.33f, Screen.height*0.15f);
			
			GUI.color = Color.white;
			GUI.skin.label.fontSize = (int)(Screen.width*0.025f);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;			
			GUI.Label(new Rect(Screen.width*0.4f, Screen.height*0.25f, Screen.width*0.5f, Screen.height*0.15f), "Please adjust the time you achieved");
			
			FillColor(displayAreaRect, timerBackground);
			
			// RepeatButton is true on every pass while held, and the buttonControl check lets one
			// step through per ButtonWait period.
			if(GUI.RepeatButton( new Rect(Screen.width*0.4f, Screen.height*0.5f, Screen.width*0.1f, Screen.width*0.1f), timerMinus ) && !buttonControl) {
				buttonControl = true;
				StartCoroutine(ButtonWait());
				
				if(--timeInTenths < 0)
					timeInTenths = 0;
			}			
			if(GUI.RepeatButton( new Rect(Screen.width*0.825f, Screen.height*0.5f, Screen.width*0.1f, Screen.width*0.1f), timerPlus) && !buttonControl) {
				buttonControl = true;
				StartCoroutine(ButtonWait());
				if(++timeInTenths > 300)
					timeInTenths = 300;
			}
						
			// D2 pads the whole seconds, so 57 tenths shows "05.7 Seconds".
			GUI.Label(displayAreaRect, (timeInTenths/10).ToString("D2") + "." + (timeInTenths%10).ToString() + " Seconds");
		}
		
	
		
		private float score = 6;
	
		public override void DoGUI () {
		
			// Skip marks the data as sent, so SendData sends nothing and goes to Finished once the
			// launcher is idle.
			if(Debug.isDebugBuild && GUI.Button( new Rect(Screen.width*0.9f, Screen.height*0.1f, Screen.width*0.05f, Screen.height*0.05f), new GUIContent( "Skip"), "GlassButton" ))
			{
				hasSentData = true;
				
			}
		
			if(screenSize.width == 0)
				screenSize = new Rect(0,0, Screen.width, Screen.height);
	
			GUI.skin = skin;
		
			switch(state) {
			case InternalState.Info:
				// The countdown starts only when DrawInstructionsScreen reports that the
				// instructions for currentInstructionStage are done.
				if(DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot)) {
					GoToCountDownState(InternalState.Testing);	
				}
				break;
				
			case InternalState.Testing:	
				DrawBackground();
				
				GUI.color = Color.white;
				
				// Shows seconds and tenths, e.g. timer 7.36 gives "07:3".
				t = System.TimeSpan.FromSeconds( timer );
				niceTime = string.Format("{0:D2}:{1:D1}", 
		                        t.Seconds, 
		                        t.Milliseconds/100);
				
				GUI.skin.label.fontSize = (int)(Screen.width*0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.Label(new Rect(Screen.width*0.4f, 0, Screen.width*0.3f, Screen.height), niceTime);
				
				break;	
				
			case InternalState.Answer:
			
				GUI.skin.label.fontSize = (int)(Screen.width*0.025f);			
				GUI.color = Color.white;
				GUI.Label(new Rect(Screen.width*0.5f, Screen.height*0.15f, Screen.width*0.5f, Screen.height*0.125f), "Please rate how you found this trial");
				
				if( GUI.Button(new Rect(Screen.width*0.55f, Screen.height*0.3f,Screen.width*0.25f, Screen.height*0.15f), "Easy", "LightBlueButton") ) {
					responses[currentStage] = Response.Easy;
				}
				else if( GUI.Button(new Rect(Screen.width*0.55f, Screen.height*0.5f,Screen.width*0.25f, Screen.height*0.15f), "Bearable","LightBlueButton") ) {
					responses[currentStage] = Response.Bearable;
				}
				else if( GUI.Button(new Rect(Screen.width*0.55f, Screen.height*0.7f, Screen.width*0.25f, Screen.height*0.15f), "Unpleasant", "LightBlueButton") ) {
					responses[currentStage] = Response.Unpleasant;
				}
				
				// The screen stays until a button stores a rating; the else-if chain above takes
				// at most one per pass.
				if(responses[currentStage] != Response.Unanswered)
				{
					PlaySound(click, 1.0f);
					state = InternalState.Result;	
					avatarCam.SetActive(true);
				}
				
				break;	
				
			case InternalState.Result:
				
				// Each branch changes state, so Result runs in a single pass. After trial one,
				// Easy or Unpleasant return to Info with instruction set 2 or 1 for a 5-second
				// second trial, while Bearable scores 6 and ends the test.
				if(currentStage == 0)
				{	
					roundTime = 5;
				
					if(responses[currentStage] == Response.Easy)
					{
						currentInstructionStage = 2;
						state = InternalState.Info;				
						avatarCam.SetActive(false);
					}
					else if(responses[currentStage] == Response.Bearable)
					{
						score += 6;						
						currentInstructionStage = 0;
						roundTime = 5;
						state = InternalState.Feedback;	
						
					}
					else
					{
						state = InternalState.Info;	
						currentInstructionStage = 1;
						avatarCam.SetActive(false);
					}
					
					// This makes the next Answer write responses[1] and the next Result take the
					// currentStage == 1 branch.
					currentStage ++;
					
					ResetInstructionsScreen();
				}
				else if(currentStage == 1)
				{
					if(responses[currentStage] == Response.Easy)
					{
						// Points depend on the first rating. After Easy, the second rating adds 0,
						// 2 or 4 for Easy, Bearable or Unpleasant; after Unpleasant it adds 8, 10
						// or -100. For example, Unpleasant then Bearable gives 0 + 10 = 10.
						score += (responses[0]==Response.Easy)?0:8;
					}
					else if(responses[currentStage] == Response.Bearable)
					{
						score += (responses[0]==Response.Easy)?2:10;
					}
					else
					{
						// Subtraction binds tighter than ?:, so the second branch is 0-100, which
						// is -100.
						score += (responses[0]==Response.Easy)?4:0-100;
					}
					
					state = InternalState.Feedback;	
					avatarCam.SetActive(false);					
				}
				else
				{					
					state = InternalState.Feedback;	
					avatarCam.SetActive(false);
				}
					
				break;
				
			case InternalState.Feedback:
				
			// When getFeedback is false, the question is skipped and the feedback counts as
			// positive.
			if(!getFeedback)
			{
				feedbackPositive = true;
				state = InternalState.SendData;
			}
			else
			{

					DrawBackground();
					
					GUI.skin.label.fontSize = (int)(Screen.width*0.03f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					
					GUI.color = Color.white;
					GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.6f, Screen.height*0.2f), "Did you understand the test?");
					
					if(GUI.Button(new Rect(Screen.width*0.1f,Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.4f), feedbackButtonPositive)){
						feedbackPositive = true;
						state = InternalState.SendData;		
					}
					if(GUI.Button(new Rect(Screen.width*0.7f,Screen.height*0.4f,Screen.width*0.2f,Screen.height*0.4f), feedbackButtonNegative)){
						feedbackPositive = false;
						state = InternalState.SendData;
					}
				}
				break;	
				
			case InternalState.SendData:
					
				DrawBackground();

				// The first pass builds the JSON and starts sending, and later passes wait until
				// the launcher stops transmitting.
				if(!hasSentData) {
					Data dataToSend = new Data();
					dataToSend.feedbackPositive = feedbackPositive.ToString();
					dataToSend.score = score.ToString();
					insightData = LitJson.JsonMapper.ToJson(dataToSend);	
				
					StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData, "AbilityProfile2Jr", "1.0"));
					hasSentData = true;
				}
				else if(!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting) {
					state = InternalState.Finished;
				}
				break;	
				
				
			case InternalState.Finished:
			
				DrawBackground();
				// Finished moves straight to Blank, so these counters rise once per run.
				Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
				Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
				InsightBaseJr.insightProgress ++;				
				state = InternalState.Blank;
				break;	
				
			case InternalState.Blank:
				FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);
				break;				
			
			case InternalState.Countdown:
				DrawBackground();
				
				GUI.color = Color.white;
				GUI.skin.label.fontSize = (int)(Screen.width*0.15f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), goCounter == 0?"GO!":goCounter.ToString());
				break;	
				
			}



		}
		
		/// <summary>
		/// The timer runs in every state and is zeroed when the countdown ends, so in Testing it
		/// measures time since GO.
		/// </summary>
		void Update() {
			timer += Time.deltaTime;
			if(state == InternalState.Testing && timer > roundTime) {
				state = InternalState.Answer;
				avatarCam.SetActive(true);
				PlaySound(highbeep, 1.0f);
			}
			
			if(state == InternalState.Countdown)
			{
				// Each tick re-arms from the current time, so slow frames delay later ticks
				// instead of catching up.
				if(Time.time > goTimer)
				{
					goCounter--;
					goTimer = Time.time+1;
				}
				// goCounter stays at 0 for about a second, and playedGoBeep limits the GO beep to
				// one play.
				if(goCounter == 0 && !playedGoBeep){
					playedGoBeep = true;
					PlaySound(highbeep, 1.0f);
				}
				// After the GO second, the code enters the queued state, fires the avatar's Start1
				// trigger and restarts the trial clock.
				if(goCounter < 0)
				{
					//change to data collection state
					state = stageAfterGo;
					animator.SetTrigger("Start1");
					timer = 0;
				}
				
			}
		}
		
		
	}
}
