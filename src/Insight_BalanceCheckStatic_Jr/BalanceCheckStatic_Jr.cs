using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using System.Collections;
using Insight_Launcher_Jr;

namespace Insight_BalanceCheckStatic_Jr
{
	/// <summary>
	/// Runs a fixed sequence of timed balance trials as a state machine in internalState. The
	/// instruction screens are 3, 6, 9 and 12, trials 4, 7, 10 and 13, time review 5, 8, 11 and 14,
	/// debug log 15, feedback 16, send 17, fade out 18 and countdown 19.
	/// </summary>
	public class BalanceCheckStatic_Jr : InsightBaseJr
	{
		bool disableAvatar = true;
		bool allowTimeAdjustment = true;
		bool feedbackPositive = true; // will record if user clicked the correct feedback button or not
		
		// Insight
		public GameObject avatar;
		/// <summary>
		/// Recorded time in tenths of a second, clamped to 0..300 by the plus and minus buttons.
		/// For example, 123 is logged as "12.3".
		/// </summary>
		public int timeInTenths;
		int seconds;
		int tenths;
		float balanceTime = 30f; // Duration of the balance test
		/// <summary>
		/// Raw timer value from the last trial. It is logged only when allowTimeAdjustment is
		/// false.
		/// </summary>
		float finalTime; // Store data here so it can be referenced later
		/// <summary>
		/// Start sets this to 3, so the first trial starts from the instruction screen at 3. States
		/// 0 to 2 only run if something else sets them.
		/// </summary>
		int internalState; // Internal Basejr state

		// Arrays
		List<DataLog> mainLog; // Create a new List (group of variables) to store data before sending to webservice
		
		// Timer
		float timer; // Timer to record how long the player spends completing an insight
		float timeStamp;
		TimeSpan t;
		string niceTime;
		
		// GUI variables
		Vector2 scrollPosition; // Remember where the scroll bar is
		
		Data testData;
		int testStage = 0;
		/// <summary>
		/// State to enter once the countdown passes zero.
		/// </summary>
		int stageAfterGo;
		
		public bool debug;
		
		DataLog finishedLog;
		bool timerFinished;
		
		/// <summary>
		/// Set for 0.1s after each plus or minus press. Without it, a held RepeatButton would
		/// change the time on every GUI event.
		/// </summary>
		bool buttonControl;
		
		float goTimer;
		int goCounter;

		bool playedGoBeep;
		Texture monsterTexture; // needed here to disable avatar and replace with other texture to occupy part of the screen.
		Texture feedbackButtonPositive;
		Texture feedbackButtonNegative;
		
		int currentInstructionStage = 1;
		
		public static class Constants
		{
			public const string version = "1.0";
			/// <summary>
			/// Start and balanceTime use their own literals, so changing this value does not change
			/// the trial length.
			/// </summary>
			public const float BALANCE_TIME = 30f; // Duration of the balance test, actual test will be less as participant will not be still for 30 seconds.
			public const float CALIBRATION_TIME = 10f;
			public const float DATA_IGNORE_TIME = 3f;
		}
		
		void Start ()
		{
			Init ();

			if (this.disableAvatar)
				SetAvatarVisibility(-1);

			debug = Debug.isDebugBuild;
			
			// Create a new List
			mainLog = new List<DataLog> ();
			
			feedbackButtonPositive = Resources.Load ("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load ("Insight_Assets/Textures/cross") as Texture;
			monsterTexture = Resources.Load ("JrAssets/balance_standing") as Texture;
			
			// Debug builds cut each trial to 10 seconds so testing goes faster.
			balanceTime = debug ? 10f : 30f;
			
			hasSentData = false;
			
			testStage = 0;
			// Skips states 0 to 2 and starts at the second instruction screen.
			// currentInstructionStage still starts at 1 here.
			internalState = 3;
			
			currentInstructionStage = 1;

			StartScreenFade(Color.black, 3f, 1f, 0f); // Reveal the scene with a fade in
		}
		
		void AddTimeToLog ()
		{
			// Store the time of the last balance test in log

			finishedLog = new DataLog ();
			// The logged time comes from what the user adjusted on the timer screen, not the raw
			// timer.
			if(allowTimeAdjustment){
				finishedLog.time = GetAdjustedTimeString (timeInTenths);
				Debug.Log("!Adding adjusted time to log: "+finishedLog.time);
				
			}else{
				
				finishedLog.time = finalTime.ToString ();
				
				Debug.Log ("!Adding non-adjusted time to log: " + finishedLog.time);
			}
			
			// Stage of the adventure the test occured at. Needed for later analysis as results from the same stage may be clumped together.
			finishedLog.testNumber = testStage;
			
			// Add finishedLog to a holder list for later json conversion with the rest of the insight input data
			mainLog.Add (finishedLog);
			
			// Each call moves testStage on by one, so a full run logs testStage values in order
			// starting at 0.
			testStage ++;
			
			// Resetting this matters because the next trial's Update adds to timer and compares it
			// against balanceTime.
			timer = 0; // Reset the timer. Not needed but it keeps everything tidy
		}
		
		void GoToCountDownState(int stateAfter)
		{
			// Sets us up for the countdown! Sets the number to count from, and tells us what stage we should attempt to go to after it
			
			playedGoBeep = false;
			stageAfterGo = stateAfter;
			// 19 is the countdown state. Both Update and DoGUI read goCounter from it.
			internalState = 19;
			goCounter = 3;
			// The countdown shows 3, 2, 1 and then the go text, one step per second. It leaves
			// once goCounter drops below zero, about 4 seconds after this call.
			goTimer = Time.time + 1f;
		}

		IEnumerator ButtonWait ()
		{
			yield return new WaitForSeconds(0.1f);

			buttonControl = false;
		}

		public string GetAdjustedTimeString(int tenths){
			// Has no zero padding, unlike the on-screen display. For example, 5 tenths becomes
			// "0.5" and 123 becomes "12.3".
			return (tenths/10).ToString()+"."+(tenths%10).ToString(); 
		}

		/// <summary>
		/// Draws the review panel. Returns true on the single frame the continue button is clicked.
		/// </summary>
		public bool DrawTimer()
		{
			bool pressedButton = false;

			Rect panel = new Rect (Screen.width * 0.4f, Screen.height * 0.125f, Screen.width * 0.55f, Screen.height * 0.75f);

			DrawGUIPanelBorder (panel);
			
			if (disableAvatar) {
				GUI.DrawTexture (new Rect (Screen.width * 0.025f, Screen.height * 0.1f, Screen.width * 0.4f, Screen.height * 0.8f), monsterTexture);
			}
				
			GUI.BeginGroup (panel);

			if (allowTimeAdjustment) {

				GUI.color = Color.white;
				GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;

				float heightSoFar = panel.height * 0.1f;

				GUI.Label (new Rect (0, heightSoFar, panel.width, panel.height * 0.25f), 
				           MCP.Text (5108));

				heightSoFar += panel.height * 0.35f;

				GUI.Box (new Rect (panel.width * 0.25f, heightSoFar, panel.width * 0.5f, panel.height * 0.25f), string.Empty, GUI.skin.GetStyle ("InsightBorder"));

				{
					// All this string stuff is to make sure it will always display in the format 00.0 for the time
					Rect timeLabelRect = new Rect (panel.width * 0.25f, heightSoFar, panel.width * 0.5f, panel.height * 0.25f);
					// D2 pads the seconds, so 45 tenths shows as "04.5".
					string seconds = ((int)(timeInTenths / 10)).ToString ("D2");
					string dot = ".";
					string tenths = ((int)(timeInTenths % 10)).ToString ();
					GUI.Label (timeLabelRect, seconds + dot + tenths + " Seconds");
				}

				if (GUI.RepeatButton (new Rect(panel.width * 0.05f, heightSoFar, panel.width * 0.15f, panel.height * 0.25f),"-",GUI.skin.GetStyle ("InsightWhiteButton")) && !buttonControl) 
				{
					buttonControl = true;
					
					StartCoroutine (ButtonWait ());

					// Clamps at zero so the time never goes negative.
					if (--timeInTenths < 0) {
						timeInTenths = 0;
					}	
				}
			
			
				if (GUI.RepeatButton (new Rect (panel.width * 0.8f, heightSoFar, panel.width * 0.15f, panel.height * 0.25f), "+", 
				                     GUI.skin.GetStyle ("InsightWhiteButton")) && !buttonControl) 
				{
					buttonControl = true;
					
					StartCoroutine (ButtonWait ());
					
					// This stops you adding more than 30 seconds! RepeatButton means that's how long they have to hold it for to activate.
					if (++timeInTenths > 300) {
						timeInTenths = 300;
					}
				}
				
				heightSoFar += panel.height * 0.275f;

				if (GUI.Button (new Rect(panel.width * 0.25f, heightSoFar, panel.width * 0.5f, panel.height * 0.25f), MCP.Text (5109), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
					pressedButton = true;
				}
			}
			else if (GUI.Button (new Rect(panel.width * 0.25f, panel.height * 0.375f, panel.width * 0.5f, panel.height * 0.25f), MCP.Text (5109), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
				pressedButton = true;
			}
			
			
			GUI.EndGroup ();

			return pressedButton;
		}

		/// <summary>
		/// States 2, 5, 8, 11 and 14 are the review screens. Culling layer 1 is always left on
		/// after this call.
		/// </summary>
		void SetAvatarVisibility (int state)
		{
			switch (state) {
			case 2:
			case 5:
			case 8:
			case 11:
			case 14:
				
				if (this.disableAvatar == false) {
					mainCamera.cullingMask = ~LayerMask.NameToLayer ("Character");
					mainCamera.cullingMask = mainCamera.cullingMask | 1;
				}
				break;
				
			default:
				
				mainCamera.cullingMask = mainCamera.cullingMask & ~(1 << LayerMask.NameToLayer ("Character"));
				mainCamera.cullingMask = mainCamera.cullingMask | 1;
				
				Debug.Log ("Hiding avatar");
				break;
			}

			mainCamera.cullingMask = mainCamera.cullingMask | 1;
		}

		public override void DoGUI ()
		{
			// This will place the skip button at the top of the screen to allow skipping of insights in the exe build, only appears in the Editor and debug versions.
			if (Debug.isDebugBuild) 
			{
				if (GUI.Button (new Rect (Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent ("Skip"), GUI.skin.GetStyle ("GlassButton"))) {
					// Jumps straight to the send state. Because hasSentData is set, WriteResults
					// is skipped and nothing is sent for this insight.
					internalState = 17;
					
					hasSentData = true;
				}
			}
			
			// Cached on the first GUI pass. The debug-screen continue button is placed from this
			// value.
			if (screenSize.width == 0)			
				screenSize = new Rect (0, 0, Screen.width, Screen.height);
			
			GUI.skin = skin;

			switch (internalState) {
			case 0:
				
				if (DrawInstructionsScreen (currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					SetDemoMode(false);
					
					GoToCountDownState (1);
					
					this.timerFinished = false;
				}
				break;
				
			case 1:
				
				// Draw background
				DrawBackground ();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds ((double)timer); // store time in sec.millisec
				// Formats as seconds and tenths, for example 12.34s shows "12:3". Minutes are
				// dropped, which is fine because trials stop at balanceTime.
				niceTime = string.Format ("{0:D2}:{1:D1}", t.Seconds, t.Milliseconds / 100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;

				GUI.Label (new Rect (Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
				
				break;
				
			case 2:
				
				if (DrawTimer ())
				{
					AddTimeToLog();
				
					PlaySound (click, 1f);
					
					internalState ++;
					SetAvatarVisibility(internalState);
					currentInstructionStage++;
					ResetInstructionsScreen();

				}
				
				break;
				
			case 3:
				
				if (DrawInstructionsScreen (currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					GoToCountDownState (internalState + 1);
					
					this.timerFinished = false;
				}
				break;
				
				
			case 4:
				
				// Draw background
				DrawBackground ();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds ((double)timer); // store time in sec.millisec
				niceTime = string.Format ("{0:D2}:{1:D1}", t.Seconds, t.Milliseconds / 100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;

				GUI.Label (new Rect (Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
				
				// The stop button ends the trial early. Update sees the flag on the next frame.
				if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text (5107), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
					this.timerFinished = true;
				}
				
				break;
			case 5:
				
				if (DrawTimer ())
				{
					AddTimeToLog();
				
					PlaySound (click, 1f);
					
					internalState ++;
					SetAvatarVisibility(internalState);
					currentInstructionStage++;
					ResetInstructionsScreen();

				}
				
				break;
				
				
			case 6:
				
				if (DrawInstructionsScreen (currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					GoToCountDownState (internalState + 1);
					
					this.timerFinished = false;
				}
				break;
				
				
			case 7:
				
				// Draw background
				DrawBackground ();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds ((double)timer); // store time in sec.millisec
				niceTime = string.Format ("{0:D2}:{1:D1}", t.Seconds, t.Milliseconds / 100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;

				GUI.Label (new Rect (Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
				
				if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text (5107), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
					this.timerFinished = true;
				}
				
				break;
				
			case 8:
				
				if (DrawTimer ())
				{
					AddTimeToLog();
				
					PlaySound (click, 1f);
					
					internalState ++;
					SetAvatarVisibility(internalState);
					currentInstructionStage++;
					ResetInstructionsScreen();

				}
				
				break;
				
			case 9:
				
				if (DrawInstructionsScreen (currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					GoToCountDownState (internalState + 1);
					
					this.timerFinished = false;
				}
				break;
				
				
			case 10:
				
				// Draw background
				DrawBackground ();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds ((double)timer); // store time in sec.millisec
				niceTime = string.Format ("{0:D2}:{1:D1}", t.Seconds, t.Milliseconds / 100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;

				GUI.Label (new Rect (Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
				
				if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text (5107), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
					this.timerFinished = true;
				}
				
				break;

			case 11:
				
				if (DrawTimer ())
				{
					AddTimeToLog();
				
					PlaySound (click, 1f);
					
					internalState ++;
					SetAvatarVisibility(internalState);
					currentInstructionStage++;
					ResetInstructionsScreen();

				}
				
				break;
				
			case 12:
				
				if (DrawInstructionsScreen (currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
				{
					GoToCountDownState (internalState + 1);
					
					this.timerFinished = false;
				}
				break;
				
			case 13:
				
				// Draw background
				DrawBackground ();

				GUI.color = Color.white;
				
				t = TimeSpan.FromSeconds ((double)timer); // store time in sec.millisec
				niceTime = string.Format ("{0:D2}:{1:D1}", t.Seconds, t.Milliseconds / 100);
				
				GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;

				GUI.Label (new Rect (Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
				
				if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f), MCP.Text (5107), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
					this.timerFinished = true;
				}
				
				break;
	
			case 14:
				
				if (DrawTimer ())
				{
					AddTimeToLog();
				
					PlaySound (click, 1f);
					
					internalState ++;
					SetAvatarVisibility(internalState);
					// After the last trial the instruction stage resets to 0.
					currentInstructionStage = 0;
					ResetInstructionsScreen();

				}
				
				break;
				
				
			case 15:
			
				// We can set debug to true if we want to see every test result at the end of the insight in order to help debugging.
				if (this.debug) {
				
					// Draw background
					DrawBackground ();

					GUI.color = Color.white;
					
					float positionY = 0; // Used for iteratively drawing parts of the log to the screen

					GUI.skin.label.fontSize = 20;
					
					scrollPosition = GUI.BeginScrollView (new Rect(Screen.width * 0.2f, Screen.height * 0.1f, (Screen.width * 0.8f), (Screen.height * 0.98f)),
					                                      scrollPosition,
					                                      new Rect (0, 0, Screen.width * 0.7f, (this.mainLog.Count) * (GUI.skin.label.fontSize * 2f)));
					
					float counterForDataFinished = 0;
					
					// loop through the log and paste the results into the gui log
					foreach (DataLog entry in this.mainLog) 
					{
						counterForDataFinished++;


						GUI.Label (new Rect (0, positionY, Screen.width, Screen.height * 0.15f), "TestStage = " + entry.testNumber + " Time: " + entry.time);
						positionY += Screen.height * 0.075f; // Similar to carriage return.
					}
					
					GUI.EndScrollView (); 
					
					// Proceed to the feedback screen
					if (GUI.Button (new Rect (screenSize.width - (screenSize.width * 0.2f * 1.2f), screenSize.height - (screenSize.height * 0.125f * 1.125f), screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text (5109), GUI.skin.GetStyle ("InsightWhiteButtonSmall"))) {
						PlaySound (click, 1f);
						internalState = 16;
					}
					
				} else {
					internalState = 16;
				}
				
				break;
			
			case 16:
				// Did user understand what they had to do? Feedback button
				if (!this.getFeedback) {
					this.feedbackPositive = true;
					internalState = 17;
				} else {
					// Draw background
					DrawBackground ();


					GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					
					GUI.Label (new Rect (Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), 
					           "Did you understand the test?");
					
					if (GUI.Button (new Rect (Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), this.feedbackButtonPositive)) {
						this.feedbackPositive = true;
						internalState = 17;
					}
					
					if (GUI.Button (new Rect (Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), this.feedbackButtonNegative)) {
						this.feedbackPositive = false;
						internalState = 17;
					}
				}
				
				break;
				
			case 17:
			
				// Draw background
				DrawBackground ();
				
				// The first frame of this state sends the data. Later frames wait for the
				// transmission and any sound to finish before moving to the next assessment.
				if (!hasSentData) {
					
					WriteResults ();
					
				} else {
					
					if (!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying()) {
						
						// If there is no data being transmitted, load the next insight
						Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
						Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
						// allowLoad hands control back to the launcher, which loads the next
						// assessment.
						insightProgress++;
						internalState = 18;
						StartScreenFade (Color.black, 1f, 0f, 1f);
					}
				}
				
				break;
				
			case 18:
			
				if (!fadingScreen)
				{
					FillColor (new Rect (0, 0, Screen.width, Screen.height), Color.black);	
				}
								
				break;

			// Draw the countdown screen
			case 19:
				
				DrawBackground ();

				GUIStyle titleStyle = GUI.skin.GetStyle("InsightTitleLabel");
				// The shared title style is changed for this draw and put back afterwards, so
				// other screens keep their own look.
				TextAnchor oldAlignment = titleStyle.alignment;
				int oldFontSize = titleStyle.fontSize;

				titleStyle.alignment = TextAnchor.MiddleCenter;
				titleStyle.fontSize = (int)(Screen.width * 0.2f);

				GUI.color = Color.white;

				GUI.skin.label.fontSize = (int)(Screen.width * 0.15f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				
				DrawDropShadowText (new Rect (0, 0, Screen.width, Screen.height), (goCounter == 0) ? MCP.Text(5106): goCounter.ToString(),
					"InsightTitlelabel", Color.white, (int)(Screen.width * 0.2f));

				titleStyle.fontSize = oldFontSize;
				titleStyle.alignment = oldAlignment;

				break;
			} // END OF GUI
		}
		
		void Update ()
		{
			switch (internalState) {
			case 1:
				// This is the timer displayer below:
				timer += Time.deltaTime;
				timeStamp += Time.deltaTime;
				
				
				// State 1 has a fixed 10 second limit no matter what balanceTime is.
				if (timer >= 10f || this.timerFinished) {
					finalTime = timer;
					
					// Truncates, so 9.97s becomes 99 tenths.
					timeInTenths = (int)(timer * 10f);
					
					internalState++;
					
					PlaySound (win, 1f);
					
					SetAvatarVisibility(internalState);

				}
				break;
				
			case 4:
			case 7:
			case 10:
			case 13:
				// This is the timer displayer below:
				timer += Time.deltaTime;
				timeStamp += Time.deltaTime;
				
				// Ends the trial when time runs out or stop was pressed. The timer is not reset
				// here; AddTimeToLog resets it after review.
				if (timer >= this.balanceTime || this.timerFinished) {
					finalTime = timer;
					
					timeInTenths = (int)(timer * 10f);
					
					internalState++;
					
					PlaySound (win, 1f);
					
					SetAvatarVisibility(internalState);

				}
				break;
				
			case 19:
				
				// The counter drops by one roughly once a second. goTimer is reset from the
				// current time, so a late frame does not make up the lost time.
				if (Time.time > goTimer) {
					goCounter--;

					goTimer = Time.time + 1f;
				}
				
				// The go sound plays once, when the counter reaches 0. A slightly random pitch is
				// used.
				if ((goCounter == 0) && !playedGoBeep) {
					playedGoBeep = true;
					
					PlaySound (goSounds [UnityEngine.Random.Range (0, goSounds.Length)],
					                        UnityEngine.Random.Range (0.98f, 1.1f));
				}
				
				// Leaves only after the go text has been on screen for one more second.
				if (goCounter < 0) {
					internalState = stageAfterGo;
				}
				break;
			} // END OF UPDATE SWITCH
		} // END OF UPDATE

		void WriteResults ()
		{
			// Write the results of the insight out and send them in JSON format.
			
			// Copy the log entries into testData
			
			testData = new Data();
			
			testData.insightData = new List<DataLog> ();
			foreach (DataLog entry in mainLog) {
				testData.insightData.Add (entry);
			}
			
			// Stored as "True" or "False" for the JSON output.
			testData.feedbackPositive = feedbackPositive.ToString ();

			// We can then convert to JSON!
			StartCoroutine (Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData (JsonMapper.ToJson (testData) , "BalanceCheckStaticJr", Constants.version));
			
			hasSentData = true;
		}
		
		// Results of the insight
		public class Data
		{

			public List<DataLog> insightData; // Use multiple log entries and store them in a list
			public string feedbackPositive = "True";
		}
		
		// Store a single balance test result
		public class DataLog 
		{
			public string time; // The time it took to keep balance
			public int testNumber; // Used to sort results into the correct balance test stage they were from.
		}
	} // END OF CLASS
} // END OF NAMESPACE
