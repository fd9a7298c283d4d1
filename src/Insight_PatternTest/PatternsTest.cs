/*
 * Runs a two-stage visual memory test in which each stage shows ten symbols one at a time, each in
 * one of two drawn variants, and then asks the player which variant they saw, in reverse order.
 * Start loads a 40×2 texture table and builds the working arrays. Update drives the timed showing
 * and the answer timeouts, while DoGUI moves the InternalState machine from Setup through Info,
 * ShowPatterns and Recognition, then on to Feedback, Results, an optional Summary and Finish. Both
 * methods share currentStage, currentPattern, the timers and outputData, so a state change made in
 * one is picked up by the other on its next call. WriteResults turns the collected ClickInfo
 * records into averages and an impulsivity score and sends them as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Insight_PatternTest
{
	/// <summary>
	/// One answer record. correct is 1 for a right pick, 0 for a wrong pick and 2 when the
	/// ten-second answer window ran out; clickTime holds the seconds since the window opened, as
	/// text that WriteResults parses back with float.Parse.
	/// </summary>
	public class ClickInfo
	{
		public int correct;
		public string clickTime;
		
		public ClickInfo()
		{
		}
		
		public ClickInfo(float time, int correct)
		{
			this.correct = correct;
			clickTime = time.ToString();
		}
		
		public ClickInfo(string time, int correct)
		{
			this.correct = correct;
			clickTime = time;
		}
	}

	/// <summary>
	/// Payload serialised by LitJson in WriteResults; averages, percentage, impulsivity and the
	/// feedback flag are stored as strings and stay "0.0" when their divisor is zero.
	/// </summary>
	[Serializable]
	public class ResultsData
	{
		public int correctAnswers = 0;
		public int incorrectAnswers = 0;
		public string correctAnswerPercentage;
		public string avgTapTime;
		public string avgCorrectAnswerTime;
		public string avgIncorrectAnswerTime;
		public string impulsivity;
		public List<ClickInfo> clickData;
		public string feedbackPositive;

	}


	/// <summary>
	/// Patterns test script.
	/// </summary>
	public class PatternsTest : InsightBase
	{
		
		public bool debugEnabled = true;
		public InternalState internalState;

		/// <summary>
		/// Stage index, 0 or 1; it selects the block of ten slots starting at 10 × stage and the
		/// show/gap timing set in SetupLevel.
		/// </summary>
		public int currentStage = 0;
		/// <summary>
		/// Time.time at which the current show or gap phase ends in Update; showTime and waitTime
		/// are overwritten per stage by SetupLevel.
		/// </summary>
		private float showTimer = 0;
		private float showTime = 2.0f;
		private float waitTime = 1.0f;
		/// <summary>
		/// Time.time when the current answer window opened; reaction times and the ten-second
		/// timeout are measured from it.
		/// </summary>
		private float answerClickTimer = 0;

		public ResultsData outputData;
		private string insightData = string.Empty;

	
		/// <summary>
		/// Indexed [symbol, variant]; symbolOrder is a permutation of the 40 symbol ids, and
		/// visualPattern holds the variant (0 or 1) chosen for each slot, which is also the index
		/// of the correct answer box.
		/// </summary>
		private Texture[,] symbolTextures;
		private int[] visualPattern;
		private int[] symbolOrder;

		
		[SerializeField]
		public int currentPattern = 0;
		/// <summary>
		/// True during the blank gap between two shown symbols.
		/// </summary>
		public bool waiting = false;

		
		/// <summary>
		/// The two answer boxes; box 0 draws variant 0 and box 1 draws variant 1.
		/// </summary>
		private Rect[] selectionRects;
		private Vector3 scrollPosition = Vector3.zero;

		// Feedback
		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;

		private bool feedbackPositive = true;
		
		// Device/Resolution tracking
		private Rect screenBounds;
		
		/// <summary>
		/// In demo phase 1 this alternates each second between showing a symbol and a gap; in phase
		/// 2 it marks that a simulated cursor move is under way.
		/// </summary>
		private bool demoSelecting;
		private ScreenOrientation screenOrientation;

		public enum InternalState
		{
			Setup,
			Info,
			ShowPatterns,
			Recognition,
			Feedback,
			Results,
			Summary,
			Finish,
			Blank
		}
		
		
		/// <summary>
		/// The arrays must exist before RecalculateSelectionRects and SetupLevel use them, and the
		/// state is set to Setup so that the first DoGUI call prepares stage 0.
		/// </summary>
		void Start()
		{
			Init();
			
			debugEnabled = Debug.isDebugBuild;

			outputData = new ResultsData();

			outputData.clickData = new List<ClickInfo>();

			insightData = string.Empty;

			visualPattern = new int[40];
			symbolOrder = new int[40];
			symbolTextures = new Texture[40, 2];


			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			
			// symbolOrder starts as the identity permutation 0..39, and SetupLevel shuffles it in
			// place. Textures load from Resources as Symbol{pattern}_{t}; a missing one leaves a
			// null entry, which is logged only in debug builds.
			for(int pattern = 0; pattern < 40; pattern++)
			{
				symbolOrder[pattern] = pattern;

				for(int t = 0; t < 2; t++)
				{
					string path = "Insight_Assets/Textures/VisualPatterns/Symbol" + pattern + "_" + t;
					
					symbolTextures[pattern,t] = Resources.Load(path) as Texture;

					if(Debug.isDebugBuild == true)
					{
						Debug.Log("Loaded: " + path);
						
						if(symbolTextures[pattern,t] == null)
						{
							Debug.Log("Problem with texture " + pattern + " " + t);
						}
					}
				}
				
			}

			// Set up our selection rectangles
			selectionRects = new Rect[2];
			RecalculateSelectionRects();

			currentStage = 0;
			outputData.clickData.Clear();
			outputData.correctAnswers = outputData.incorrectAnswers = 0;
			internalState = InternalState.Setup;
			
			ResetInstructionsScreen();
			RecalculateSelectionRects();

			hasSentData = false;

		
			StartScreenFade(Color.black, 1.5f, 1f, 0);

			screenOrientation = Screen.orientation;
		}
		
		
		/// <summary>
		/// Regaining focus recomputes the answer boxes so they follow any change to the display
		/// area.
		/// </summary>
		void OnApplicationFocus(bool focusState)
		{
			if (focusState)
			{
				RecalculateSelectionRects();
			}
		}

		
		/// <summary>
		/// Splits the visible width into fifths and places two square boxes, each one fifth wide,
		/// in the second and fourth fifths, centred vertically. Example: a visible rect at x 0 with
		/// width 1000 and height 600 gives size 200, boxes at x 200 and x 600, both at y 200.
		/// </summary>
		private void RecalculateSelectionRects()
		{
			float selectionSize = visibleDisplayRect.width / 5.0f;

			float x = visibleDisplayRect.x + selectionSize;
			float y = visibleDisplayRect.y + (visibleDisplayRect.height - selectionSize) * 0.5f;

			for(int t = 0; t < 2; t++)
			{
				selectionRects[t].Set(x, y, selectionSize, selectionSize);

				x += selectionSize * 2;
			}
		}
		
		
		/// <summary>
		/// A stage of 2 or more is treated as stage 0. Stage 0 shows each symbol for 2 s with 1 s
		/// gaps, and stage 1 for 1 s with 2 s gaps. Only stage 0 reshuffles, so stage 1 takes its
		/// slots 10..19 from the same shuffle.
		/// </summary>
		private void SetupLevel(int stage)
		{
			if (stage >= 2) 
			{
				stage = 0;
			}
			
			if(Debug.isDebugBuild == true)
			{
				Debug.Log("CurrentStage: " + currentStage);
			}
			
			showTime = 2.0f - stage;
			waitTime = 1.0f + stage;
			
			if(stage == 0)
			{
				// In-place Fisher–Yates shuffle: each slot swaps with a random slot from itself to
				// 39 (the integer Random.Range excludes its upper bound), and each slot also gets
				// a random variant, 0 or 1.
				for(int pattern = 0; pattern < 40; pattern++)
				{
					int temp = symbolOrder[pattern];
					int newSlot = UnityEngine.Random.Range(pattern, 40);
					
					symbolOrder[pattern] = symbolOrder[newSlot];
					symbolOrder[newSlot] = temp;

					visualPattern[pattern] = UnityEngine.Random.Range(0, 2);
				}
			}
			

			waiting = false;
			currentInstructionScreen = 0;
		}
		
		
		/// <summary>
		/// Runs before DoGUI each frame and handles layout changes, quitting, the timed show
		/// sequence and answer timeouts; clicks and most state transitions happen in DoGUI.
		/// </summary>
		void Update()
		{
			if (screenOrientation != Screen.orientation)
			{
				reinitScreen = true;
				screenOrientation = Screen.orientation;
				RecalculateSelectionRects();
			}


			// A zero width catches the first frame, before screenBounds has been set.
			if(screenBounds.width != Screen.width || screenBounds.width == 0)
			{
				reinitScreen = true;
				screenBounds = new Rect(0, 0, Screen.width, Screen.height);
				RecalculateSelectionRects();
			}
			
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}

			
			if(internalState == InternalState.ShowPatterns)
			{
				// Alternates the phases: when a show phase ends, a gap of waitTime begins; when
				// the gap ends, the next symbol shows for showTime and currentPattern advances. In
				// stage 0 the ten symbols take ten cycles of 3 s each.
				if(Time.time > showTimer)
				{
					if(waiting == false)
					{
						showTimer = Time.time + waitTime;
						waiting = true;
						PlaySound(swish, 1.0f);
					}
					else
					{
						showTimer = Time.time + showTime;
						waiting = false;
						currentPattern ++;
						PlaySound(swish, 0.95f);
					}
				}
				

				// After the tenth gap the answer phase starts at pattern 0, which Recognition maps
				// back to the last symbol shown.
				if(currentPattern >= 10)
				{
					currentPattern = 0;
					internalState = InternalState.Recognition;
					answerClickTimer = Time.time;
				}
				
			}
			
			if(internalState == InternalState.Recognition)
			{
				// Check if we ran out of time to choose
				if((Time.time - answerClickTimer) > 10.0f)
				{
					// A timeout is logged as a wrong answer with time 10 and code 2 and advances
					// exactly as a click does; resetting answerClickTimer opens the next
					// ten-second window.
					outputData.clickData.Add(new ClickInfo(10.0f.ToString(), 2));
					outputData.incorrectAnswers ++;

					PlaySound(swish, 1.0f);

					if(++currentPattern >= 10)
					{
						if(++currentStage >= 2)
						{
							currentStage = 0;
							internalState = InternalState.Feedback;
						}
						else
						{
							internalState = InternalState.Setup;
						}
					}

					answerClickTimer = Time.time;
				}
			}
			
			// Finish is handled once: the state moves straight to Blank, and the launcher is told
			// to load the next assessment.
			if(internalState == InternalState.Finish)
			{
				internalState = InternalState.Blank;
				Insight_Launcher.Insight_Launcher.currentAssessment ++;
				Insight_Launcher.Insight_Launcher.allowLoad = true;
				InsightBase.insightProgress++;
			}
			
		}
		
		/// <summary>
		/// Debug-only strip of all 40 slots along the bottom edge, each square 1/40 of the visible
		/// width, showing the variant each slot uses.
		/// </summary>
		void DrawSymbolList()
		{
			float width = visibleDisplayRect.width / 40.0f;
			
			GUI.color = Color.white;
			
			for(int t = 0; t < 40; t++)
			{
				Rect square = new Rect((visibleDisplayRect.x + t * width), visibleDisplayRect.y + (visibleDisplayRect.height - width), width, width);
				
				FillColor(square, Color.white);
				
				DrawTexture(square, symbolTextures[symbolOrder[t], visualPattern[t]]);
			}
		}
		
		void DrawSymbolPair(int symbolIndex)
		{
			for(int t = 0; t < 2; t ++)
			{
				DrawSymbol(selectionRects[t], symbolTextures[symbolIndex, t]);
			}   
		}
		
		/// <summary>
		/// Layers a border at 1.4× the rect, then a solid panel at 1.1×, then the texture at the
		/// rect itself, so each later draw covers the earlier ones.
		/// </summary>
		void DrawSymbol(Rect r, Texture t)
		{
			GUI.color = Color.white;

			Rect outer = ScaleRect(r, 1.4f, 1.4f);

			DrawGUIPanelBorder(outer);

			outer = ScaleRect(r, 1.1f, 1.1f);

			DrawGUISolidPanel(outer);

			DrawTexture(r, t);
		}

		
		/// <summary>
		/// Passes the fraction of the ten-second window still left: 2.5 s after answerClickTimer
		/// gives (10 − 2.5) / 10 = 0.75.
		/// </summary>
		public void DrawStageTimer(Rect outer)
		{
			// Timer for this symbol
			float answerWaitTime = 10.0f;
			
			float timeRemaining = (answerWaitTime - (Time.time - answerClickTimer)) / answerWaitTime;
			
			DrawTimer(outer, timeRemaining);
		}

		/// <summary>
		/// IMGUI entry point that can run several times per frame; a transition set here takes
		/// effect on its next call. The debug Skip button jumps straight to Finish without sending
		/// results.
		/// </summary>
		override public void DoGUI()
		{
			if(Debug.isDebugBuild == true)
			{
				GUI.color = Color.white;
				if(GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}

			GUI.skin = skin;

			int t = 0;

			DrawBackground();
			
			switch(internalState)
			{
				// Setup lasts one call: it prepares the stage and starts the demo that plays
				// beside the instructions.
				case InternalState.Setup:
				{
					SetupLevel(currentStage);
					internalState = InternalState.Info;

					SetDemoMode(true);

					cursorSelections.Clear();
					
					RecalculateSelectionRects();
					break;
				}

				case InternalState.Info:
				{
					// When the instructions screen reports completion, the demo stops and the
					// stage is set up again; currentPattern must return to 0 because the demo also
					// advanced it.
					if(DrawInstructionsScreen(currentStage))
					{
						SetDemoMode(false);

						cursorSelections.Clear();
						StopCursor();
						Stophighlight();

						SetupLevel(currentStage);
						RecalculateSelectionRects();

						internalState = InternalState.ShowPatterns;
                    	waiting = false;
                    	showTimer = Time.time + showTime;
                    	currentPattern = 0;
					}

					// Demo loop shown with the instructions: phase 0 arms a one-second timer,
					// phase 1 shows five symbols, phase 2 has a simulated cursor answer them, and
					// phase 3 pauses briefly and restarts. Demo slots start at 20 + 10 × stage,
					// for example slot 32 for stage 1, pattern 2, so they never overlap the test's
					// slots 0..19.
					switch(demoState)
					{
						case 0:
							{
								demoState++;
								demoTimer = Time.time + 1.0f;
								currentPattern = 0;
								break;
							}

						case 1:
							{
								if(demoSelecting == true)
								{
									int symbolIndex = 20 + (10 * currentStage) + currentPattern;
					
									float width = visibleDisplayRect.width / 3.0f;

									Rect square = new Rect(visibleDisplayRect.x + (visibleDisplayRect.width - width) * 0.5f, visibleDisplayRect.y + (visibleDisplayRect.height - width) * 0.5f, width, width);

									DrawSymbol(square, symbolTextures[symbolOrder[symbolIndex], visualPattern[symbolIndex]]);
								}


								if(debugEnabled)
								{
									DrawSymbolList();
								}

								// The display flips each second between a symbol and a gap; a
								// symbol counts as done when its gap begins, and after five
								// symbols the demo moves on to answering 0.25 s later.
								if(Time.time > demoTimer)
								{
                    				demoTimer = Time.time + 1.0f;
									demoSelecting = !demoSelecting;

									if(demoSelecting == false)
									{
										currentPattern++;

										if(currentPattern >= 5)
										{
											currentPattern = 0;

											demoState++;

											demoTimer = Time.time + 0.25f;

		               						answerClickTimer = Time.time;
										}
									}
								}

								break;
							}

						case 2:
						{
							DrawTitleLeft(new Rect(visibleDisplayRect.x, visibleDisplayRect.y + visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.3f, visibleDisplayRect.height * 0.15f), "Which image did you see?", 0.4f);
		                	
		                	DrawStageTimer(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f, visibleDisplayRect.y, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.1f));

		                	if(debugEnabled)
							{
								DrawSymbolList();
							}

							if(Time.time > demoTimer)
							{
		                		int symbolIndex = 20 + (10 * currentStage) + currentPattern;
		                    
		                		DrawSymbolPair(symbolOrder[symbolIndex]);


		                		if(demoSelecting == false)
                            	{
                                	// The cursor travels from a random point in the visible area
                                	// to the centre of the box that matches the slot's variant, so
                                	// the demo always picks the right answer.
                                	if(demoCursorState == CursorState.Finished)
									{
										int pattern = visualPattern[symbolIndex];

										StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(selectionRects[pattern].x + selectionRects[pattern].width * 0.5f, selectionRects[pattern].y + selectionRects[pattern].height * 0.5f), 0.75f);
                              			
                                  		demoSelecting = true;
                              		}
                            	}

                             	// The cursor reaching its selecting state counts as the answer,
                             	// and the next pair appears 0.25 s later.
                             	if(demoSelecting && demoCursorState == CursorState.Selecting)
								{
                               		answerClickTimer = Time.time;

                              		demoSelecting = false;

                              		demoTimer = Time.time + 0.25f;
									currentPattern++;

                            		// All of the answers are done
                            		if(currentPattern >= 5)
                               		{
                                  		demoState++;

                               			demoTimer = Time.time + 0.5f;
                               		}
								}
							}

							break;
						}

						case 3:
							{
								if(Time.time > demoTimer)
								{
									demoState = 0;
								}
								break;
							}
					}

					break;
				}
				
				case InternalState.ShowPatterns:
				{
					if(debugEnabled)
					{
						DrawSymbolList();
					}

					// Draws only during a show phase, so gaps leave the screen empty. The slot is
					// 10 × stage + pattern, so stage 1 shows slots 10..19.
					if(waiting == false && currentPattern < 40)
					{
						int symbolIndex = (10 * currentStage) + currentPattern;
						
						float width = visibleDisplayRect.width / 3.0f;

						Rect square = new Rect((visibleDisplayRect.width - width) * 0.5f, (visibleDisplayRect.height - width) * 0.5f, width, width);

						DrawSymbol(square, symbolTextures[symbolOrder[symbolIndex], visualPattern[symbolIndex]]);	
					}
					
					break;
				}
				
				case InternalState.Recognition:
				{
					if(debugEnabled)
					{
						DrawSymbolList();
					}
					
					DrawStageTimer(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f, visibleDisplayRect.y, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.1f));
					
					// Questions run in the reverse of the showing order: stage 0 asks slots 9 down
					// to 0 and stage 1 asks slots 19 down to 10; for example, stage 1, pattern 0
					// gives 10 × 2 − 1 − 0 = 19.
					int symbolIndex = (10 * (currentStage + 1)) - 1 - currentPattern;

					DrawTitleLeft(new Rect(visibleDisplayRect.x, visibleDisplayRect.y + visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.3f, visibleDisplayRect.height * 0.15f), "Which image did you see?", 0.4f);
					
					DrawSymbolPair(symbolOrder[symbolIndex]);
					
					// An invisible full-screen button catches the tap, and its position is then
					// tested against the two boxes. Input.mousePosition has its origin at the
					// bottom left while GUI rects use the top left, hence y is flipped against the
					// visible height.
					if(GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
					{
						Vector2 mousePosition = Vector2.zero;
						mousePosition.x = Input.mousePosition.x;

						mousePosition.y = visibleDisplayRect.height - Input.mousePosition.y;
						
						int selection = -1;
						
						for(t = 0; t < 2; t ++)
						{
							if(selectionRects[t].Contains(mousePosition))
							{
								selection = t;
								break;
							}
						}
						
						// A tap outside both boxes is ignored and keeps the window open.
						if(selection >= 0)
						{
							cursorSelections.Add(new CursorSelect(new Vector2(mousePosition.x, mousePosition.y), Time.time, 1.0f));

							ClickInfo clickInfo = new ClickInfo();
							clickInfo.clickTime = (Time.time - answerClickTimer).ToString();

							// The box index equals the variant index, so an answer is right when
							// it matches the variant stored for the slot.
							if(visualPattern[symbolIndex] == selection)
							{
								outputData.correctAnswers++;
								clickInfo.correct = 1;
								PlaySound(click, 1.0f);
							}
							else
							{
								outputData.incorrectAnswers++;
								clickInfo.correct = 0;
								PlaySound(click, 1.0f);
							}
							 
							// We go to the next one
							if(++currentPattern >= 10)
							{
								// After ten answers the stage ends: stage 0 returns to Setup to
								// begin stage 1, while stage 1 ends the test and goes to Feedback.
								if(++currentStage >= 2)
								{
									currentStage = 0;
									internalState = InternalState.Feedback;
								}
								else
								{
									internalState = InternalState.Setup;
								}

								currentPattern = 0;
							}

							outputData.clickData.Add(clickInfo);
							answerClickTimer = Time.time;
						}
					}
					break;
				}

				case InternalState.Feedback:
				{
					// With getFeedback off, the question is skipped and a positive answer is
					// recorded.
					if(getFeedback == false)
					{
						feedbackPositive= true;
						internalState = InternalState.Results;
					}
					else
					{
						DrawBackground();

						GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;

						GUI.color = Color.white;

						GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");
						
						if(GUI.Button(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.Results;
						}

						if(GUI.Button(new Rect(visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}

					break;
				}

				case InternalState.Results:
				{
					// WriteResults runs once, guarded by hasSentData; the state then waits until
					// the launcher has stopped transmitting and no sound is playing.
					if(hasSentData == false)
					{
						WriteResults();
					}
					else
					{
						if (!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying())
							internalState = debugEnabled == true ? InternalState.Summary : InternalState.Finish;
					}
					
					break;
				}

				case InternalState.Summary:
				{
                	if(debugEnabled)
                	{
                		DrawSummary();
						
						if(GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
						{
							internalState = InternalState.Finish;
						}

					}
					else
					{
						internalState = InternalState.Finish;
					}
					break;
				}

				case InternalState.Blank:
				{
					FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);
					break;
				}
				default:
				{
					break;
				}
			}
		}
		
		#region Results
		/// <summary>
		/// Averages are taken per outcome: correct times are divided by correctAnswers, and all
		/// other times, wrong picks and 10 s timeouts alike, by incorrectAnswers, which counts
		/// both. Example: correct times 2 and 4 plus one timeout give an average correct time of 3,
		/// an average incorrect time of 10 and an average tap time of 16 / 3.
		/// </summary>
		void WriteResults()
		{ 
			float sumTime = 0.0f;
			float correctTime = 0.0f;
			float incorrectTime = 0.0f;

			outputData.avgCorrectAnswerTime = "0.0" ;
			outputData.avgIncorrectAnswerTime = "0.0";
			outputData.avgTapTime = "0.0";
			outputData.correctAnswerPercentage = "0.0";

			
			foreach(ClickInfo info in outputData.clickData)
			{
				float time = float.Parse(info.clickTime);
				sumTime += time;

				// Timeouts (2) add to the incorrect sum, as incorrectAnswers includes them.
				if(info.correct == 1)
				{
					correctTime += time;
				}
				else
				{
					incorrectTime += time;
				}
			}
			
			if(outputData.correctAnswers > 0)
			{
				correctTime /= outputData.correctAnswers;
				outputData.avgCorrectAnswerTime = correctTime.ToString();
			}
			
			if(outputData.incorrectAnswers > 0)
			{
				incorrectTime /= outputData.incorrectAnswers;
				outputData.avgIncorrectAnswerTime = (incorrectTime).ToString();
			}
			
			if(outputData.clickData.Count > 0)
			{
				sumTime/= outputData.clickData.Count;
				outputData.avgTapTime = sumTime.ToString();
			}

			// Compares the two averages: 1 when wrong answers are faster than correct ones by more
			// than a factor of 1.5, 0.5 when by more than 1.25, −1 and −0.5 for the reverse, and
			// otherwise 0. Example: correct 3.0 s and incorrect 1.8 s give 1.8 < 2.0, so 1. With
			// no correct answers correctLevel is 0, so any positive incorrect average gives −1.
			float impulse = 0.0f;

			float correctLevel = correctTime;
			float incorrectLevel = incorrectTime;

			if(outputData.incorrectAnswers == 0)
			{
				impulse = 0.0f;
			}
			else if(incorrectLevel < correctLevel / 1.5f)			// Very impulsive
			{
				impulse = 1.0f;
			}
			else if(incorrectLevel < correctLevel / 1.25f)		// A bit impulsive
			{
				impulse = 0.5f;
			}
			else if(correctLevel < incorrectLevel / 1.5f)		// Very slow
			{
				impulse = -1.0f;
			}
			else if(correctLevel < incorrectLevel / 1.25f)		// A bit slow
			{
				impulse = -0.5f;
			}

			outputData.impulsivity = impulse.ToString();
		
			
			// Example: 15 correct out of 20 records gives 75.
			if(outputData.clickData.Count > 0)
			{
				outputData.correctAnswerPercentage = ((float)outputData.correctAnswers / (float)outputData.clickData.Count * 100).ToString();
			}

			outputData.feedbackPositive = feedbackPositive.ToString();

			// The JSON is kept in insightData for DrawSummary and then sent by a launcher
			// coroutine, tagged with the test name and a version string.
			insightData = LitJson.JsonMapper.ToJson(outputData);
			
			StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "PatternTest", "1.0"));
			
			hasSentData = true;
		}
		
		
		/// <summary>
		/// Splits the JSON at each comma and draws every fragment as one label row inside a scroll
		/// view, so nested click records appear as separate fragments. The row height is the
		/// visible height divided by textSize, which is one fiftieth of the width, truncated.
		/// </summary>
		void DrawSummary()
		{
			float row = 0;
			
			float x = 0;
			float textSize = (int)(visibleDisplayRect.width/50);
			
			GUI.skin.label.fontSize = (int)textSize;
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			
			string[] resultsSummary = insightData.Split(',');
			

			GUI.color = Color.white;
			
			scrollPosition = GUI.BeginScrollView(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f), scrollPosition, new Rect(0, 0, visibleDisplayRect.width * 0.6f, (resultsSummary.Length + 2) * (visibleDisplayRect.height/textSize)));

			foreach(string summaryLine in resultsSummary)
			{
				
				GUI.Label(new Rect(x, visibleDisplayRect.height * 0.05f + row, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height/(textSize/2)), summaryLine);
				row += visibleDisplayRect.height/textSize;
			}
			
			GUI.EndScrollView();
		}
		#endregion
	}
}
