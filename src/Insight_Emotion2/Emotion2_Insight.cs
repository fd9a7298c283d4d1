/*
 * Runs an emotion-recognition test. For each emotion, in shuffled order, emotionPlayer plays an
 * animated face clip and the player picks one of four labelled buttons. Each pick is logged with
 * its elapsed time and whether it matched. A single internalState drives both Unity callbacks:
 * Update advances timers, starts clips and handles the prompt delay and timeouts, while DoGUI
 * draws each state and handles clicks, the Continue step, feedback and sending. The flow goes from
 * StartCalibrate (instructions with a looping demo) to Prompt, then Testing and Continue once per
 * emotion, then Feedback, SendData and Blank. Results are serialised to JSON with LitJson and
 * passed to Insight_Launcher, whose transmitting flag gates the move to the next assessment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace Insight_Emotion2{
	public class Emotion2_Insight : InsightBase {
		
		/// <summary>
		/// Must be assigned before Start runs: Start, DoGUI and Update all read its renderer, fps,
		/// emotions array and Play directly.
		/// </summary>
		public EmotionPlayerStatic emotionPlayer;

		public float displayTime = 1f;
		/// <summary>
		/// Counted once per repeat plus once more when countDownStart is computed; see Start for
		/// the formula.
		/// </summary>
		public float hideTime = 1f;
		/// <summary>
		/// Number of clip starts an emotion gets before Update's timeout path lets Testing move on;
		/// it also scales countDownStart.
		/// </summary>
		public int repeats = 5;
		public int rateSeconds = 3;

		public static class Constants {
			public const string version = "1.0";
		}

		/// <summary>
		/// Each value selects both what DoGUI draws and which timer logic Update runs; transitions
		/// are assigned directly, so the member order carries no meaning.
		/// </summary>
		enum InternalState {
			StartCalibrate,
			Prompt,
			Testing,
			Continue,
			Feedback,
			SendData,
			DisplayResults,
			Blank,
		}
		
		private InternalState internalState = InternalState.StartCalibrate;			

		/// <summary>
		/// One answer: seconds from the start of the emotion's countdown to the click, and whether
		/// the picked label matched the playing emotion. An emotion that times out adds no entry.
		/// </summary>
		public class DataLog {
			public float elapsedTime;
			public bool correct;
		}
		
		/// <summary>
		/// Payload serialised in WriteResults; feedbackPositive holds the bool's text, "True" or
		/// "False".
		/// </summary>
		public class Data {
			public List<DataLog> insightData;
			public string feedbackPositive = "True";
		}
		
		private List<DataLog> mainLog;
		private Data testData;

		private float timer;

		/// <summary>
		/// True asks Update to start a clip on its next frame and false means a clip is running.
		/// DoGUI shows the face only while this is false and time remains.
		/// </summary>
		private bool hideImage = true;

		/// <summary>
		/// Counts down from countDownStart by Time.deltaTime in Update. It can go below zero after
		/// a timeout and is refilled by Prompt, Continue and each demo loop.
		/// </summary>
		private float countdownTimer;
		private float countDownStart;

		private System.TimeSpan t;
		private string niceTime;


		/// <summary>
		/// Position in randomEmotionList, not an index into emotionPlayer.emotions; it is advanced
		/// only in the Continue state.
		/// </summary>
		private int emoIndex;


		/// <summary>
		/// Shuffled indices into emotionPlayer.emotions, one per emotion. It is built on the first
		/// DoGUI call and rebuilt after the instructions are dismissed.
		/// </summary>
		private List<int> randomEmotionList = new List<int>();

		/// <summary>
		/// Counts clip starts for the current emotion; reset when a button is picked or when a
		/// timeout ends the emotion.
		/// </summary>
		private int repeatIndex;
		private Vector2 scrollPosition;

		private float buttonWidth;

		/// <summary>
		/// Each of these enums lists the four labels offered for one emotion, with the matching
		/// label first. Every one has exactly four members, one per entry of buttonRects, so a
		/// fifth member would index past that array in DoGUI. Labels are compared with the playing
		/// emotion's name after ToLower, so the first member must lowercase to that name.
		/// </summary>
		enum anger
		{
			Anger,
			Disgusted,
			Sadness,
			Fear
		}

		enum disgusted
		{
			Disgusted,
			Pain,
			Fear,
			Sadness
		}

		enum fear
		{
			Fear,
			Surprise,
			Disgusted,
			Anger
		}

		enum hatred
		{
			Hatred,
			Disgusted,
			Pain,
			Fear
		}

		enum pride
		{
			Pride,
			Happy,
			Flirtatious,
			Surprise

		}

		enum happy
		{
			Happy,
			Pride,
			Compassion,
			Fear
		}

		enum embarrassed
		{
			Embarrassed,
			Fear,
			Disgusted,
			Hatred
		}

		enum pain
		{
			Pain,
			Disgusted,
			Fear,
			Surprise
		}
		enum shame
		{
			Shame,
			Embarrassed,
			Fear,
			Compassion
		}

		enum compassion
		{
			Compassion,
			Pride,
			Sadness,
			Fear
		}

		/// <summary>
		/// The matching label Sadness lowercases to "sadness", not "sad", so DoGUI checks this
		/// choice against sad.Sadness directly instead of by name.
		/// </summary>
		enum sad
		{
			Sadness,
			Fear,
			Shame, 
			Embarrassed
		}

		enum flirtatious
		{
			Flirtatious,
			Pride,
			Happy,
			Surprise
		}

		enum surprise
		{
			Surprise,
			Pride,
			Fear,
			Flirtatious
		}

		/// <summary>
		/// Overwritten in Start with Debug.isDebugBuild, so a value set in the Inspector does not
		/// survive. When true, button slots are not shuffled and a status line is drawn during
		/// testing.
		/// </summary>
		public bool debug;



		/// <summary>
		/// Time.time deadline that Update's Prompt branch waits for before starting the test.
		/// </summary>
		private float promptTimer;

		/// <summary>
		/// Four screen slots for the answer buttons. Labels are drawn into them in fixed enum
		/// order, so shuffling the slots moves where the correct first label appears.
		/// </summary>
		private Rect[] buttonRects;
		/// <summary>
		/// Shared cursor into buttonRects for whichever draw loop is running; reset before each
		/// loop.
		/// </summary>
		private int buttonIndex;

		/// <summary>
		/// Sets up the log, hides the face, lays out the buttons, loads the tick and cross textures
		/// and computes the countdown length.
		/// </summary>
		void  Start (){
			Init();

			debug = UnityEngine.Debug.isDebugBuild;


			mainLog = new List<DataLog>();

			// Kept hidden until DoGUI decides a clip should be visible.
			emotionPlayer.GetComponent<Renderer>().enabled = false;



			// Must exist before RecalcButtonPositions fills it; its length of four fixes how many
			// answers each emotion can offer.
			buttonRects = new Rect[4];

			RecalcButtonPositions();



			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			// Each repeat is allowed fps/100*10 seconds (fps/10), plus hideTime for every repeat
			// and one extra. With repeats 5, fps 30 and hideTime 1: 5 * 3 + 1 * 6 = 21 seconds.
			countDownStart = repeats * ((emotionPlayer.fps/100f * 10f)) + hideTime * (repeats + 1);
			countdownTimer = countDownStart;
			emoIndex = 0;

			// Cleared so the SendData state calls WriteResults on its first pass.
			hasSentData = false;
			StartScreenFade(Color.black , 1.5f , 1 , 0);
	
		}

		/// <summary>
		/// False makes DoGUI rebuild and reshuffle the emotion order on its next call.
		/// </summary>
		private bool emotionsInitialised;

		/// <summary>
		/// Lays the four buttons out in a row. Each is 19.5% of the available width, the first
		/// starts half a button in, and each next one steps 1.05 widths along. On a 1000-pixel
		/// screen that gives width 195 and x at 97.5, 302.25, 507 and 711.75, with the last ending
		/// at 906.75. In demo mode the same layout is placed inside demoRect instead of the screen.
		/// </summary>
		private void RecalcButtonPositions()
		{
			if (demoMode == false)
			{
				buttonWidth = Screen.width * 0.195f;
				var x = buttonWidth / 2.0f;
				for (int i = 0; i < buttonRects.Length; i++) 
				{
					buttonRects[i] = new Rect(x, Screen.height * 0.85f, buttonWidth, Screen.height * 0.125f);
					x += buttonWidth * 1.05f;
				}
			}
			else
			{
				buttonWidth = demoRect.width * 0.195f;
				var x = buttonWidth / 2.0f;
				for (int i = 0; i < buttonRects.Length; i++) 
				{
					buttonRects[i] = new Rect(demoRect.x + x, demoRect.y + demoRect.height * 0.85f, buttonWidth, demoRect.height * 0.125f);
					x += buttonWidth * 1.05f;
				}
			}
		}

		/// <summary>
		/// Swaps each slot with one chosen at random from the whole array, so labels drawn in fixed
		/// enum order land in varying places. Skipped when debug is true, which leaves the first
		/// (correct) label in the leftmost slot.
		/// </summary>
		void ShuffleButtonPositions()
		{
			if (debug == true)
				return;

			for (var i = 0; i < buttonRects.Length; i++)
			{
				var randomIndex = UnityEngine.Random.Range(0, buttonRects.Length); 
				var tmp = buttonRects[i];
				buttonRects[i] = buttonRects[randomIndex]; 
				buttonRects[randomIndex] = tmp;
			}
		}
		
		/// <summary>
		/// Last screen size seen by DoGUI; its zero width before the first call forces an initial
		/// layout.
		/// </summary>
		private Rect screenBounds;

		/// <summary>
		/// Makes the demo cursor movement start only once per demo loop; Update clears it when the
		/// demo countdown restarts.
		/// </summary>
		private bool demoClickLaunched;

		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;

		/// <summary>
		/// Draws the current state and reacts to clicks. It also performs the Continue,
		/// feedback-skip and SendData transitions, which take effect on whichever GUI event reaches
		/// them first.
		/// </summary>
		public override void DoGUI(){

			//manual data submission
			if (UnityEngine.Debug.isDebugBuild){
				GUI.color = Color.white;

				// Jumps straight to SendData with hasSentData already true, so WriteResults is
				// never called. The state still waits for the launcher and then advances.
				if (GUI.Button( new Rect( Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f ), new GUIContent("Skip"), "GlassButton") ){
					internalState = InternalState.SendData;	//no need for feedback getting a bit tired and I don't like to loose it when testing
					hasSentData = true;
				}
			}

			// Re-lays the buttons when the screen width changes, and on the first call when
			// screenBounds is still empty.
			if  (screenBounds.width != Screen.width || screenBounds.width == 0)
			{
				screenBounds = new Rect(0,0, Screen.width, Screen.height);
				RecalcButtonPositions();
			}


			// Runs on the first call and again after the instructions are dismissed, so the real
			// test uses a fresh order. Each swap picks its partner from anywhere in the list.
			if (emotionsInitialised == false) {

				emotionsInitialised = true;
							
				screenSize = new Rect(0,0, Screen.width, Screen.height);
				buttonWidth = Screen.width * 0.13f;
				
				randomEmotionList.Clear();
				for (int i = 0; i < emotionPlayer.emotions.Length; ++i) {
					randomEmotionList.Add(i);
				}
				
				for (var i = 0; i < randomEmotionList.Count; i++) {
					var tmp = UnityEngine.Random.Range(0, randomEmotionList.Count);
					var tmp2 = randomEmotionList[i];
					randomEmotionList[i] = randomEmotionList[tmp];
					randomEmotionList[tmp] = tmp2;
				}

				// Recomputed with the same formula as Start because it depends on
				// emotionPlayer.fps.
				countDownStart = repeats * ((emotionPlayer.fps/100f * 10f)) + hideTime * (repeats + 1);
			}

			GUI.skin = skin;
			GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);


			// The face is visible only after a clip has started and before the countdown runs out.
			// After a timeout it stays hidden even though Update keeps restarting clips.
			if (hideImage == false && countdownTimer > 0) {
				
				emotionPlayer.GetComponent<Renderer>().enabled = true;
			} else {
				
				emotionPlayer.GetComponent<Renderer>().enabled = false;
			}
			float  pos;



			switch (internalState) {
			case InternalState.StartCalibrate:
				GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;

				DoDemo();
			
				// When the instructions screen reports it is done, the test begins. Clearing
				// emotionsInitialised reshuffles the emotions on the next call, Prompt runs for
				// three seconds, and the character layer is added to the camera's culling mask.
				if(DrawInstructionsScreen(0))
				{
					emotionsInitialised = false;

					internalState = InternalState.Prompt;
					promptTimer = Time.time + 3.0f;
					PlaySound(click);

                    RecalcButtonPositions();
					mainCamera.cullingMask = mainCamera.cullingMask | 1 << LayerMask.NameToLayer("character");

					// The buttons are laid out again after demo mode is turned off, so they fill
					// the screen rather than demoRect.
					SetDemoMode(false);
					RecalcButtonPositions();

					emotionPlayer.GetComponent<Renderer>().enabled = false;
				}

				break;
			// Shows a full-screen message with the face hidden; Update switches to Testing once
			// promptTimer passes.
			case InternalState.Prompt:
				emotionPlayer.GetComponent<Renderer>().enabled = false;
				GUI.skin.label.fontSize = (int)(Screen.width * 0.035f);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.color = colorZingLightCyan;
				GUI.Label(new Rect(Screen.width * 0.2f,  Screen.height * 0.3f,Screen.width * 0.6f , Screen.height * 0.4f),MCP.Text(3402));
				break;
			case InternalState.Testing:
			
				DrawGUIPanelBorder(new Rect(Screen.width * 0.25f, Screen.height * 0.075f, Screen.width * 0.5f, Screen.height * 0.65f));

				// The bar shrinks from full to empty as countdownTimer goes from countDownStart to
				// zero. It is not drawn once the timer is negative.
				if (countdownTimer >= 0)
					DrawTimer(new Rect(Screen.width * 0.1f, Screen.height * 0.75f, Screen.width * 0.8f, Screen.height * 0.1f), countdownTimer/countDownStart);
				
				// Builds hh:mm:ss:fff text, which is used only by the debug label below.
				t = TimeSpan.FromSeconds( countdownTimer );
				niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", 
				                         t.Hours, 
				                         t.Minutes, 
				                         t.Seconds, 
				                         t.Milliseconds);
				
				pos = 0;
				
				if (debug) {
					GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					GUI.Label(new Rect(10, 10, Screen.width -10, 100),"Current emotion number =: "+ (emoIndex+1) + " Emo name =" +  emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString()	+" tD = "+ niceTime);
				}

				// The playing emotion's name selects which option enum to draw. A name that
				// matches no branch draws no buttons, so that emotion can only end through
				// Update's timeout. Every branch repeats the same click handling.
				if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("anger")== 0) {

					buttonIndex = 0;
					// buttonIndex walks buttonRects in step with the enum's four members.
					foreach( anger foo in Enum.GetValues( typeof(anger)))

					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);

							DataLog newDataLog = new DataLog();
							// Seconds since this emotion's countdown began, for example 21 - 17.5
							// = 3.5. A click after the countdown has passed zero gives more than
							// countDownStart.
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							// Correct when the emotion name equals the lowercased label, so
							// "anger" matches only Anger.
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;

							}else{
								
								
								newDataLog.correct = false;

							}
							
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							// With hideImage true, Update starts the next emotion's clip once
							// Continue has advanced emoIndex; repeatIndex restarts for that
							// emotion.
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("disgusted")== 0) {

					buttonIndex = 0;
					foreach( disgusted foo in Enum.GetValues( typeof(disgusted)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							DataLog newDataLog = new DataLog();

							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (String.Compare(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString() , "hatred")==0){
					
					buttonIndex = 0;
					foreach( hatred foo in Enum.GetValues( typeof(hatred)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();

							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());


							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("pride")== 0) {

					buttonIndex = 0;
					foreach( pride foo in Enum.GetValues( typeof(pride)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("compassion")== 0) {

					buttonIndex = 0;
					foreach( compassion foo in Enum.GetValues( typeof(compassion)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);
							
							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("flirtatious")== 0) {

					buttonIndex = 0;
					foreach( flirtatious foo in Enum.GetValues( typeof(flirtatious)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("embarrassed")== 0) {

					
					buttonIndex = 0;
					foreach( embarrassed foo in Enum.GetValues( typeof(embarrassed)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("shame")== 0) {

					buttonIndex = 0;
					foreach( shame foo in Enum.GetValues( typeof(shame)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
							
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("pain")== 0) {

					buttonIndex = 0;
					foreach( pain foo in Enum.GetValues( typeof(pain)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("fear")== 0) {

					buttonIndex = 0;
					foreach( fear foo in Enum.GetValues( typeof(fear)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("surprise")== 0) {

					buttonIndex = 0;
					foreach( surprise foo in Enum.GetValues( typeof(surprise)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("happy")== 0) {

					buttonIndex = 0;
					foreach( happy foo in Enum.GetValues( typeof(happy)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							if(emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(foo.ToString().ToLower()) == 0 ){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());

							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}	
				}
				else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("sad")== 0) {

					buttonIndex = 0;
					foreach( sad foo in Enum.GetValues( typeof(sad)))
					{	
						if(GUI.Button(buttonRects[buttonIndex++], foo.ToString() , "LightBlueButton"))
						{
							PlaySound(click);
							
							DataLog newDataLog = new DataLog();
							
							newDataLog.elapsedTime = countDownStart - countdownTimer;
							
							// Checked by member because "Sadness" lowercased does not equal the
							// emotion name "sad".
							if(foo == sad.Sadness){
								newDataLog.correct = true;
								
							}else{
								
								
								newDataLog.correct = false;
								
							}
							
							if (debug == true)
							Debug.Log("Logging Elpsed time as : " + newDataLog.elapsedTime + " Answer = "+ newDataLog.correct.ToString());
							
							mainLog.Add(newDataLog);

							timer = 0;
							
							hideImage = true;
							
							repeatIndex = 0;
							
							internalState = InternalState.Continue;
						}
						pos += buttonWidth * 1.05f;
					}
				}
				break;
			// Refills the countdown and moves to the next shuffled emotion, or to Feedback after
			// the last one. It is reached both after a click and after Update's timeout.
			case InternalState.Continue:
				
				countdownTimer = countDownStart;
				if(emoIndex < randomEmotionList.Count-1){
					
					emoIndex++;
					internalState = InternalState.Testing;
					promptTimer = Time.time + 3.0f;
					
					// Reshuffled per emotion so answer positions vary from trial to trial.
					ShuffleButtonPositions();
				}else{
					internalState = InternalState.Feedback;
				}
				break;	

			case InternalState.Feedback:
					
				// When no feedback is requested, the question is skipped and the feedback counts
				// as positive.
				if	(getFeedback == false){
							
					feedbackPositive = true;
					internalState = InternalState.SendData;
					
				}else{
					
					FillColor(new Rect(0,0,Screen.width,Screen.height), new Color(0,0,0,0.5f));
					
					GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.color = Color.white;
					
					GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");
					
					if(GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f),feedbackButtonPositive)){
						
						feedbackPositive = true;
						
						internalState = InternalState.SendData;
						
						PlaySound(click);
					}
					if(GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f),feedbackButtonNegative)){
						
						feedbackPositive = false;
						
						internalState = InternalState.SendData;
						
						PlaySound(click);
					}
				}
				
				break;
			// The first pass calls WriteResults, which sets hasSentData. Later passes wait until
			// Insight_Launcher.isTransmitting clears, then advance the launcher's assessment
			// counter and allow it to load. Switching to Blank stops this from running again.
			case InternalState.SendData:
						
				if (hasSentData == false){
					
					WriteResults();
					
				}else if (Insight_Launcher.Insight_Launcher.isTransmitting == false){
							
					Insight_Launcher.Insight_Launcher.currentAssessment++;
					Insight_Launcher.Insight_Launcher.allowLoad = true;
					
					insightProgress++;
					
					internalState = InternalState.Blank;

				}
				break;
			// Lists every log entry in a scroll view and returns to SendData on Continue. The
			// content height allows two font sizes per entry, while rows are drawn 7.5% of the
			// screen height apart.
			case InternalState.DisplayResults: 
				
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
				
				pos = 0;
				
				scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.5f, Screen.height * 0.6f),scrollPosition,new Rect(0,0,Screen.width * 0.45f,mainLog.Count * (GUI.skin.label.fontSize * 2)));
				
				foreach(var log in mainLog ){
					
					GUI.Label(new Rect(0,pos,Screen.width,Screen.height * 0.15f),"Time = "+log.elapsedTime + " / Correct: " + log.correct.ToString());
					
					pos += Screen.height * 0.075f;
				}
				
				GUI.EndScrollView();
				
				if (GUI.Button(new Rect(Screen.width - Screen.width * 0.2f * 1.2f, Screen.height - Screen.height * 0.125f * 1.125f, Screen.width * 0.2f, Screen.height * 0.125f),"Continue","LightBlueButton")){
							
					internalState = InternalState.SendData;
				}
					
				break;

			case InternalState.Blank:
				// Final state: the screen is filled black while the launcher takes over.
				FillColor(new Rect(0,0,Screen.width,Screen.height), Color.black);
				break;
			
			}
		}
		
		/// <summary>
		/// Set by the tick or cross button, or true when feedback is skipped; read by WriteResults.
		/// </summary>
		private bool feedbackPositive = true;
		
		/// <summary>
		/// Copies the log entries into a new Data object and adds the feedback answer as text. It
		/// then starts the launcher's send coroutine with the JSON, the test name and version
		/// "1.0". The list holds the same DataLog objects that mainLog references.
		/// </summary>
		void WriteResults(){
			
			Debug.Log("Sending here...");

			testData = new Data();
			testData.insightData = new List<DataLog>();
			
			
			foreach(var item in mainLog)
				testData.insightData.Add(item);	
			
			testData.feedbackPositive = feedbackPositive.ToString();
			
			StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(LitJson.JsonMapper.ToJson(testData),"Emotion2","1.0"));
			
			// Set as soon as the coroutine starts, so later SendData passes wait on isTransmitting
			// instead of sending again.
			hasSentData = true;
		}

		/// <summary>
		/// Drives the time-based parts: the demo loop, the test clips and the prompt delay. All
		/// other states are handled in DoGUI.
		/// </summary>
		void Update () {


			switch (internalState) {
			case InternalState.StartCalibrate:
				
				// Loops the player's first emotion for the demo. When the countdown reaches zero,
				// it hides the face, refills the countdown and re-arms the demo cursor, and the
				// next frame starts the clip again.
				timer += Time.deltaTime;
				countdownTimer -= Time.deltaTime;

				
				if (hideImage == true) {
					timer = 0;
					
					repeatIndex ++;
					hideImage = false;

					emotionPlayer.Play(0);


				} else if (countdownTimer <= 0.0f) {
					timer = 0;
					
					hideImage = true;
					countdownTimer = countDownStart;
					demoClickLaunched = false;
					

					
					if (repeatIndex >= repeats && countdownTimer < 0) {
						repeatIndex = 0;
						timer = 0;
						
					}
				}
				break;
			case InternalState.Testing:
				
				
				timer += Time.deltaTime;
				countdownTimer -= Time.deltaTime;

				
				// A pending start plays the current shuffled emotion and counts one repeat.
				if (hideImage == true) {
					timer = 0;
					
					repeatIndex ++;
					hideImage = false;
					
					emotionPlayer.Play(randomEmotionList[emoIndex]);


				} else if (countdownTimer <= 0.0f) {
					
					
					// countdownTimer is not refilled here. Once it runs out, this branch and the
					// one above alternate every frame, restarting the clip, until repeatIndex
					// reaches repeats. The emotion then ends with no log entry.
					timer = 0;
					
					hideImage = true;

						
					if (repeatIndex >= repeats && countdownTimer < 0) {
						repeatIndex = 0;
						
						internalState = InternalState.Continue;
						timer = 0;
						
					}
				}
				break;
			case InternalState.Prompt:
				// After the prompt delay, this arms the first clip with a full countdown and
				// shuffles the answer slots.
				if (Time.time > promptTimer){
					hideImage = true;
					countdownTimer = countDownStart;
					internalState = InternalState.Testing;
					
					ShuffleButtonPositions();
				}
				break;
			}

			
		}


		/// <summary>
		/// Draws the instructions demo inside demoRect: a panel border, the countdown bar and the
		/// four anger labels as non-clickable labels in the current button slots. Once half the
		/// countdown has elapsed, it starts a cursor movement from demoRect's corner to the centre
		/// of the first slot, once per demo loop.
		/// </summary>
		void DoDemo(){
			
			DrawGUIPanelBorder( new Rect(demoRect.x + demoRect.width * 0.25f, demoRect.y + demoRect.height * 0.075f, demoRect.width * 0.5f, demoRect.height * 0.65f));
			
			if (countdownTimer >= 0)
				DrawTimer(new Rect(demoRect.x + demoRect.width * 0.1f, demoRect.y + demoRect.height * 0.75f, demoRect.width * 0.8f, demoRect.height * 0.1f), countdownTimer/countDownStart);
			
			if (countdownTimer < countDownStart * 0.5 && demoClickLaunched == false ){
				demoClickLaunched = true;
				StartCursorMovement(new Vector2(demoRect.x , demoRect.y), new Vector2(buttonRects[0].x + buttonRects[0].width * 0.5f, buttonRects[0].y + buttonRects[0].height * 0.5f), 1.0f);
			}
			
			float pos = 0;
			// The InsightButton font is scaled to demoRect for each label and restored straight
			// after, so the shared style is unchanged for other drawing.
			float prevSize = GUI.skin.GetStyle("InsightButton").fontSize;
			
			
			
			buttonIndex = 0;
			
			foreach( anger foo in Enum.GetValues( typeof(anger)))
				
			{	GUI.skin.GetStyle("InsightButton").fontSize = (int) (demoRect.width * 0.0375f);
				GUI.Label(buttonRects[buttonIndex++], foo.ToString(),"InsightButton");
				
				GUI.skin.GetStyle("InsightButton").fontSize =  (int)(prevSize);
				
				pos += buttonWidth * 1.05f;
			}
		}
		
	}
}
