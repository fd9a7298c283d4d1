/*
 * Runs a two-stage balance test as a state machine over Unity's immediate-mode GUI: instructions,
 * a 3-2-1 countdown, a timed round, a difficulty rating shown over a rendered coach avatar,
 * optional feedback on whether the test was understood, then upload of a score. DoGUI draws the
 * current InternalState and makes most transitions on button presses. Update advances the
 * countdown and ends the timed round, so both methods share state, timer and the countdown fields.
 * The first rating decides whether a second test runs and which instructions come before it. The
 * second rating adds points that depend on both answers. Start borrows an avatar from a shared
 * avatar camera, and OnDestroy puts its pose back.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using Insight_Launcher;

namespace Insight_BalanceCheckSpin
{
	public class BalanceCheckSpin: InsightBase
	{
		public static class Constants
		{
			/// <summary>
			/// Passed to StartSendData alongside the JSON payload.
			/// </summary>
			public const string version = "1.0";
			public const float BALANCE_TIME = 30f;
			public const float CALIBRATION_TIME = 10f;
			public const float DATA_IGNORE_TIME = 3f;
			/// <summary>
			/// Sizes responses; Result only handles stages 0 and 1.
			/// </summary>
			public const int NUM_TESTS = 2;
		}

		/// <summary>
		/// Blank is the final state and only paints the screen black.
		/// </summary>
		private enum InternalState {Info, Countdown, Testing, Answer, Result, Feedback, SendData, Finished, Blank};
		/// <summary>
		/// Unanswered marks a stage whose rating buttons have not been pressed; Answer leaves only
		/// once the value changes.
		/// </summary>
		private enum Response {Unanswered, Easy, Bearable, Unpleasant};
		private InternalState state;

		/// <summary>
		/// Index into responses; Result moves it from 0 to 1 after the first rating.
		/// </summary>
		private int currentStage;
		private Response[] responses = new Response[Constants.NUM_TESTS];

		public GameObject avatar;
		public Animator animator;

		private RenderTexture avatarRenderTexture;
		private GameObject avatarCamera;

		/// <summary>
		/// Adjusted time in tenths of a second, kept within 0 to 300 (0.0 to 30.0 s) by DrawTimer.
		/// </summary>
		private int timeInTenths;
		private int seconds;
		private int tenths;
		private Texture timerPlus, timerMinus;

		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;
		private int currentInstructionStage;

		/// <summary>
		/// Length of the timed round in seconds: 10 for the first test, set to 5 once the first
		/// rating is processed.
		/// </summary>
		private float roundTime = 10f;
		/// <summary>
		/// Seconds since the last countdown ended; Update adds to it every frame and compares it
		/// with roundTime while Testing.
		/// </summary>
		private float timer;
		private TimeSpan t;
		private string niceTime;

		/// <summary>
		/// Start sets this to 0, so the uploaded total comes only from the Result rules.
		/// </summary>
		[SerializeField]
		private float score = 6f;

		private Vector2 scrollPosition;

		private string insightData = string.Empty;

		/// <summary>
		/// Payload serialized by LitJson; both fields hold ToString results rather than numbers or
		/// booleans.
		/// </summary>
		public class Data
		{
			public string score;
			public string feedbackPositive = "True";

		}
		private Data testData;

		public bool debug = false;

		private bool allowTimeAdjustment = true;

		/// <summary>
		/// Debounce flag: while true, DrawTimer ignores held buttons; ButtonWait clears it 0.1 s
		/// later.
		/// </summary>
		private bool buttonControl;

		IEnumerator ButtonWait()
		{
			yield return new WaitForSeconds(0.1f);
			buttonControl = false;
		}

		/// <summary>
		/// Formats tenths as seconds with one decimal, e.g. 125 becomes "12.5" and 7 becomes "0.7".
		/// </summary>
		public string GetAdjustedTimeString()
		{
			return (timeInTenths/10).ToString() + "." + (timeInTenths % 10).ToString();
		}

		/// <summary>
		/// RepeatButton reports true on every GUI event while held, so the buttonControl debounce
		/// limits a held button to about one 0.1 s step per 0.1 s of real time.
		/// </summary>
		public void DrawTimer()
		{
			if (!allowTimeAdjustment)
				return;

			Color myColor = new Color(1, 1, 1, 0.5f);
			Rect backgroundRect = new Rect(Screen.width * 0.5f,
				Screen.height * 0.5f,
				Screen.width * 0.33f, 
				Screen.height * 0.15f);

			GUI.color = Color.white;
			GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;

			GUI.Label(new Rect(Screen.width * 0.4f,
				Screen.height * 0.25f,
				Screen.width * 0.5f,
				Screen.height * 0.15f), 
				"Please adjust the time you achieved");

			FillColor(backgroundRect, myColor);

			if (GUI.RepeatButton(new Rect(Screen.width * 0.4f, Screen.height * 0.5f, Screen.width * 0.1f, Screen.width * 0.1f), timerMinus))
			{
				if (!buttonControl)
				{
					buttonControl = true;
					StartCoroutine(ButtonWait());

					timeInTenths--;
					if (timeInTenths < 0)
					{
						timeInTenths = 0;
					}
				}
			}

			if (GUI.RepeatButton(new Rect(Screen.width * 0.825f, Screen.height * 0.5f, Screen.width * 0.1f, Screen.width * 0.1f), timerPlus))
			{
				if (!buttonControl)
				{
					buttonControl = true;
					StartCoroutine(ButtonWait());

					timeInTenths++;
					if (timeInTenths > 300)
					{
						timeInTenths = 300;
					}
				}
			}

			// Whole seconds are padded to two digits: 5 tenths shows "00.5 Seconds", 300 shows
			// "30.0 Seconds".
			GUI.Label(backgroundRect, (timeInTenths/10).ToString("D2") + "." + (timeInTenths % 10).ToString() + " Seconds");
		}

		private void OnDestroy()
		{
			// Restores the pose saved in Start so the shared avatar is left as it was found, and
			// reactivates the camera that Start hid.
			if (avatar != null)
			{
				avatar.transform.localPosition = coachPositionCache;
				avatar.transform.localEulerAngles = coachRotationCache;
			}
			
			if (avatarCamera != null)
			{
				avatarCamera.SetActive(true);
			}

		}

		private void Start ()
		{
			Init();

			debug = Debug.isDebugBuild;

			// Reuses a tagged camera if one exists; otherwise instantiates the prefab from
			// Resources.
			avatarCamera = GameObject.FindWithTag("AvatarCamera");
			if (avatarCamera == null)
			{
				avatarCamera = Instantiate(Resources.Load("NewAvatarCamera") as GameObject) as GameObject;
				avatarCamera.name = "NewAvatarCamera";
			}
			else
			{
				Debug.Log("already have an avatar camera");
			}

			// Used when no "CoachName" preference is saved.
			string characterName = "cauc_f2_D";
			if (PlayerPrefs.HasKey("CoachName"))
			{
				characterName = PlayerPrefs.GetString("CoachName");
				Debug.Log("CoachName: " + characterName);
			}

			if (avatarCamera != null)
			{
				// Only the child named characterName stays active; its local pose is cached for
				// OnDestroy before it is moved into view. If no child matches, avatar and animator
				// keep the values they already had.
				foreach(Transform child in avatarCamera.transform)
				{
					if (child.name == characterName)
					{
						avatar = child.transform.gameObject;
						avatar.SetActive(true);
						coachPositionCache = avatar.transform.localPosition;
						coachRotationCache = avatar.transform.localEulerAngles;
						avatar.transform.localPosition = new Vector3(-0.55f, -1.44f, 1.28f);
						avatar.transform.localEulerAngles = new Vector3(0f, 140f, 0f);

						animator = avatar.GetComponent<Animator>();
					}
					else
					{
						child.transform.gameObject.SetActive(false);
					}
				}

				// Hidden until the Answer stage needs the avatar.
				avatarCamera.SetActive(false);

			}
			else
			{
				Debug.Log("Avatar camera is null");
			}

			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			timerPlus = Resources.Load("timer_plus") as Texture;
			timerMinus = Resources.Load("timer_minus") as Texture;

			hasSentData = false;

			currentInstructionStage = 0;

			// Clears both ratings so Answer waits for a fresh press at each stage.
			for(int i = 0; i < Constants.NUM_TESTS; i++)
			{
				responses[i] = Response.Unanswered;
			}

			roundTime = 10f;

			score = 0f;

			StartScreenFade(Color.black, 1.5f, 1f, 0f);
		}


		private int goCounter;
		private float goTimer;
		private InternalState stageAfterGo;
		private bool playedGoBeep = false;
		/// <summary>
		/// Countdown shows 3, 2, 1, then the go text, one step per second. stateAfter is entered
		/// about four seconds later, with timer reset to 0.
		/// </summary>
		private void GoToCountDownState(InternalState stateAfter)
		{
			playedGoBeep = false;
			stageAfterGo = stateAfter;
			state = InternalState.Countdown;
			goCounter = 3;
			goTimer = Time.time + 1f;
		}

		private bool feedbackPositive = true;
		private Vector3 coachPositionCache = Vector3.zero;
		private Vector3 coachRotationCache = Vector3.zero;
			
		public override void DoGUI()
		{
			
			// Skip jumps straight to Finished with hasSentData set, so nothing is uploaded.
			if (Debug.isDebugBuild)
			{
				GUI.color = Color.white;
				if (GUI.Button(new Rect(Screen.width * 0.9f,
					Screen.height * 0.1f,
					Screen.width * 0.05f,
					Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					state = InternalState.Finished;
					hasSentData = true;
				}
			}


			// Caches the screen size on the first GUI call.
			if (screenSize.width == 0)
			{
				screenSize = new Rect(0, 0, Screen.width, Screen.height);
			}

			GUI.skin = skin;
			
			switch (state)
			{
				case InternalState.Info:
				{
					// DrawInstructionsScreen returns true when the player is done; every
					// instruction stage leads to the countdown and then Testing.
					if (DrawInstructionsScreen(currentInstructionStage, insights[currentInstructionStage].instructionScreen[currentInstructionScreen].screenshot))
					{
						GoToCountDownState(InternalState.Testing);
					}
					break;
				}

				case InternalState.Testing:
				{
					DrawBackground();

					GUI.color = Color.white;

					// Example: a timer of 7.34 gives 7 seconds and 340 ms, shown as "07:3".
					t = TimeSpan.FromSeconds(timer);
					niceTime = string.Format("{0:D2}:{1:D1}", 
						t.Seconds, 
						t.Milliseconds / 100);

					GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
					GUI.skin.label.alignment = TextAnchor.MiddleLeft;

					GUI.Label(new Rect(Screen.width * 0.4f, 0, Screen.width * 0.3f, Screen.height), niceTime);
					break;
				}
				
				case InternalState.Answer:
				{
					if (avatarCamera != null)
					{
						// The camera renders into the texture made in Update, which is drawn full
						// screen only once it is created.
						avatarCamera.GetComponent<Camera>().targetTexture = avatarRenderTexture;
						if (avatarRenderTexture != null)
						{
							if (avatarRenderTexture.IsCreated())
							{
								GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), avatarRenderTexture);
							}
						}
					}

					GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
					GUI.color = Color.white;
					GUI.Label(new Rect(Screen.width * 0.5f, 
						Screen.height * 0.15f, 
						Screen.width * 0.5f, 
						Screen.height * 0.125f), MCP.Text(3703));

					// The else-if chain records at most one rating per GUI event.
					if (GUI.Button(new Rect(Screen.width * 0.55f, 
						Screen.height * 0.3f, 
						Screen.width * 0.25f, 
						Screen.height * 0.15f), MCP.Text(3704), "LightBlueButton"))
					{
						responses[currentStage] = Response.Easy;
					}
					else if (GUI.Button(new Rect(Screen.width * 0.55f, 
						Screen.height * 0.5f, 
						Screen.width * 0.25f, 
						Screen.height * 0.15f), MCP.Text(3705), "LightBlueButton"))
					{
						responses[currentStage] = Response.Bearable;
					}
					else if (GUI.Button(new Rect(Screen.width * 0.55f, 
						Screen.height * 0.7f, 
						Screen.width * 0.25f, 
						Screen.height * 0.15f), MCP.Text(3706), "LightBlueButton"))
					{
						responses[currentStage] = Response.Unpleasant;
					}

					// Any rating moves on to Result with the avatar camera active.
					if (responses[currentStage] != Response.Unanswered)
					{
						PlaySound(click, 1f);
						state = InternalState.Result;
						avatarCamera.SetActive(true);
					}
					break;
				}
				
				case InternalState.Result:
				{
					// First rating: Easy leads to instruction stage 2 and a second test, and
					// Unpleasant leads to instruction stage 1 and a second test. Bearable adds 6
					// and goes straight to feedback. Any second round lasts 5 s.
					if (currentStage == 0)
					{
						roundTime = 5f;
						if (responses[currentStage] == Response.Easy)
						{
							currentInstructionStage = 2;
							state = InternalState.Info;
							avatarCamera.SetActive(false);
						}
						else if (responses[currentStage] == Response.Bearable)
						{
							score += 6f;
							currentInstructionStage = 0;
							state = InternalState.Feedback;
						}
						else
						{
							state = InternalState.Info;
							currentInstructionStage = 1;
							avatarCamera.SetActive(false);
						}
						currentStage++;
						ResetInstructionsScreen();
					}
					else if (currentStage == 1)
					{
						// Points depend on the first answer. If it was Easy,
						// Easy/Bearable/Unpleasant add 0/2/4; otherwise 8/10/-100. Example:
						// Unpleasant then Bearable totals 10.
						if (responses[currentStage] == Response.Easy)
						{
							score += (responses[0] == Response.Easy) ? 0f : 8f;
						}
						else if (responses[currentStage] == Response.Bearable)
						{
							score += (responses[0] == Response.Easy) ? 2f : 10f;
						}
						else
						{
							score += (responses[0] == Response.Easy) ? 4f : -100f;
						}
						state = InternalState.Feedback;
						avatarCamera.SetActive(false);
					}

					else
					{
						state = InternalState.Feedback;
						avatarCamera.SetActive(false);
					}

					break;
				}

				case InternalState.Feedback:
				{
					// When getFeedback is false, a positive answer is assumed and the question is
					// skipped.
					if (!getFeedback)
					{
						feedbackPositive = true;
						state = InternalState.SendData;
					}
					else
					{
						DrawBackground();

						GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");
						
						if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							state = InternalState.SendData;
						}
						
						if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							state = InternalState.SendData;
						}
					}

					break;
				}
				
				case InternalState.SendData:
					
					DrawBackground();
					
					// The payload is built and sent on the first pass only; later passes wait
					// until the launcher reports it is no longer transmitting.
					if (!hasSentData)
					{
						testData = new Data();
						testData.feedbackPositive = feedbackPositive.ToString();
						testData.score = score.ToString();
						// Example: a score of 2 with the tick pressed gives score "2" and
						// feedbackPositive "True".
						insightData = JsonMapper.ToJson(testData);
						
						StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "AbilityProfile2", Constants.version));
						
						hasSentData = true;
					}
					else
					{
						if (!Insight_Launcher.Insight_Launcher.isTransmitting)
						{
							state = InternalState.Finished;
						}
					}
					
					break;

				case InternalState.Finished:
				{
					DrawBackground();

					// Switching to Blank right after these increments keeps them from repeating on
					// later GUI calls.
					Insight_Launcher.Insight_Launcher.currentAssessment++;
					Insight_Launcher.Insight_Launcher.allowLoad = true;
					insightProgress++;

					state = InternalState.Blank;

					break;
				}

				case InternalState.Blank:
				{
					FillColor(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), Color.black);

					break;
				}

				case InternalState.Countdown:
				{
					DrawBackground();
					
					GUI.color = Color.white;
					GUI.skin.label.fontSize = (int)(Screen.width * 0.15f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					
					GUI.Label(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), (goCounter == 0) ? MCP.Text(3702) : goCounter.ToString());
					
					break;
				}

			}
		}

		void Update()
		{
			// Created on the first frame at the current screen size and reused in the Answer
			// stage.
			if (avatarRenderTexture == null)
			{
				avatarRenderTexture = new RenderTexture(Screen.width, Screen.height, 200);
			}

			timer += Time.deltaTime;
			
			if (state == InternalState.Testing)
			{
				// Ends the round: the rating screen appears with the avatar, and a beep plays.
				if (timer > roundTime)
				{
					state = InternalState.Answer;
					avatarCamera.SetActive(true);
					PlaySound(highbeep, 1f);
				}
			}

			if (state == InternalState.Countdown)
			{
				// One counter step per second of game time.
				if (Time.time > goTimer)
				{
					goCounter--;
					goTimer = Time.time + 1f;
				}
				
				// playedGoBeep limits the beep to one play during the go step.
				if (goCounter == 0 && !playedGoBeep)
				{
					playedGoBeep = true;
					PlaySound(highbeep, 1f);
				}

				// After the go step, enter the stored next state and restart the round timer.
				if (goCounter < 0)
				{
					state = stageAfterGo;
					timer = 0;
				}
			}
		}


	}
}
