/*
 * Runs a two-stage matching game: two coloured monster shapes flash up, then the player taps a
 * tick or a cross to say whether the colours match (stage one) or the shapes match (stage two).
 * Start loads assets once. Update and the GUI overrides DoGUI and EndGUI all read and write the
 * shared internalState. For each stage it moves Setup → Info → Go → ShowSymbols ⇄ GetInput, then
 * Feedback → Results → Summary → Finish → Blank. Show time and answer window shrink after right
 * answers and grow after wrong ones. WriteResults fills one ResultsData per stage, and Results
 * sends both as JSON through the launcher.
 */
#region

using System.Collections.Generic;
using Insight_Launcher_Jr;
using LitJson;
using UnityEngine;

#endregion

namespace Insight_DividedAttention_Jr
{
	/// <summary>
	/// Stage counters are reset by SetupLevel. The adaptive durations are reset only on the Setup
	/// pass that enters Info. outputData and currentLevel carry across both stages.
	/// </summary>
	public class Insight_DividedAttention_Jr : InsightBaseJr
	{
		#region Variables

		public bool soundFinished;

		/// <summary>
		/// Sizes levelSymbols. DrawSymbols reads indices 0 and 1, and PickSymbols' retry loops need
		/// more palette colours and shapes than this count to finish.
		/// </summary>
		public int numSymbols = 2;

		/// <summary>
		/// Replaced in Start by Debug.isDebugBuild. It gates the debug overlay and the JSON summary
		/// screen.
		/// </summary>
		public bool debugEnabled = true;

		private Texture[] symbolTextures;

		private Texture[] symbolFaces;

		private Texture[] buttonTextures;

		/// <summary>
		/// Face overlay scale, indexed by shape number like symbolTextures and symbolFaces, so it
		/// needs one entry per shape; index 1 (triangle) is drawn smaller.
		/// </summary>
		private float[] symbolFaceScales =
		{
			0.7f, 0.45f, 0.7f, 0.7f, 0.7f, 0.7f
		};

		private Rect[] buttonRects;

		private float buttonSize;

		/// <summary>
		/// The six-colour palette that PickSymbols draws every symbol colour from.
		/// </summary>
		private Color[] colours;

		private InternalState internalState;

		/// <summary>
		/// One entry per stage, indexed by currentLevel, written by WriteResults and serialised in
		/// Results.
		/// </summary>
		private ResultsData[] outputData;

		/// <summary>
		/// Holds the JSON sent in Results; DrawSummary splits it for display and Finish clears it.
		/// </summary>
		private string insightData;

		private bool[] symbolFaceFlip = new bool[2];

		#endregion

		#region enums

		/// <summary>
		/// Setup is the enum's default value, so a new instance starts in Setup without any
		/// assignment.
		/// </summary>
		private enum InternalState
		{
			Setup,
			Info,
			Go,
			ShowSymbols,
			GetInput,
			Feedback,
			Results,
			Summary,
			Finish,
			Blank
		}

		#endregion

		#region structs

		/// <summary>
		/// A colour plus a shape index; the shape index selects the body texture, the face texture
		/// and the face scale.
		/// </summary>
		public class Symbol
		{
			private Color color;

			private int shape;

			public Symbol()
			{
				Set(Color.white, 0);
			}

			public Symbol(Color c, int s)
			{
				Set(c, s);
			}

			public Color ColorValue { get { return color; } set { color = value; } }

			public int ShapeValue { get { return shape; } set { shape = value; } }

			public void Set(Color c, int s)
			{
				color = c;
				shape = s;
			}

			public void Set(Symbol s)
			{
				color = s.color;
				shape = s.shape;
			}

			public override bool Equals(object o)
			{
				return true;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// PickSymbols replaces this random RGB colour with a palette colour straight after
			/// calling it.
			/// </summary>
			public void SetRandom()
			{
				ColorValue = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
				ShapeValue = Random.Range(0, Constants.NUM_SHAPES);
			}

			/// <summary>
			/// Two symbols compare equal only when both colour and shape are equal.
			/// </summary>
			public static bool operator ==(Symbol sym1, Symbol sym2)
			{
				return (sym1.color == sym2.color) && (sym1.shape == sym2.shape);
			}

			public static bool operator !=(Symbol sym1, Symbol sym2)
			{
				return (sym1.color != sym2.color) || (sym1.shape != sym2.shape);
			}
		}

		#endregion

		#region levelVariables

		private int correctAnswers;

		private int incorrectAnswers;

		private int currentLevel;

		/// <summary>
		/// Length of the current run of wrong answers. A run is copied into
		/// consecutiveWrongAnswerList only when it is above 1, on the next correct answer or at
		/// stage end.
		/// </summary>
		private int consecutiveWrongAnswers;

		private List<int> consecutiveWrongAnswerList = new List<int>();

		/// <summary>
		/// Its Count is the divisor for the average correct click time in WriteResults.
		/// </summary>
		private List<float> correctClickTimes = new List<float>();

		/// <summary>
		/// Starts each stage at 3.0 s, the largest input window, so the first correct click lowers
		/// it.
		/// </summary>
		private float shortestCorrectAnswerTime;

		private List<ClickInfo> clickInfo = new List<ClickInfo>();

		/// <summary>
		/// Absolute Time.time deadline for the stage, re-pinned every frame during Go so the clock
		/// starts when the countdown ends.
		/// </summary>
		private float levelTimer;

		private Symbol[] levelSymbols;

		/// <summary>
		/// The truth for the current pair, set by PickSymbols and checked against the tapped
		/// button.
		/// </summary>
		private bool shapeSame, colorSame;

		/// <summary>
		/// showTimer is the deadline of the current show phase. inputTimer is the deadline for
		/// answering before the pair counts as missed.
		/// </summary>
		private float showTimer, inputTimer;

		/// <summary>
		/// Symbols are drawn in ShowSymbols only while this is true.
		/// </summary>
		private bool showingSymbol;

		/// <summary>
		/// Time.time when the answer window opened; each click's latency is measured from it.
		/// </summary>
		private float clickTimer;

		private int currentSymbol;

		/// <summary>
		/// Question text indexed by currentLevel, using rich-text tags; shown during Go,
		/// ShowSymbols, GetInput and the demo.
		/// </summary>
		private string[] categoryString = 
		{ 
			"<b>Do the <color=#000000>COLOURS</color> of the monsters match?</b>", 
			"<b>Do the <color=#000000>SHAPES</color> of the monsters match?</b>", 
			"<b>Do the <color=#000000>COLOURS MATCH</color> but <color=#000000>SHAPES DIFFER</color>?</b>" 
		};

		/// <summary>
		/// Adaptive: moves 0.05 s per answer and is kept within 0.02 s and 1.0 s.
		/// </summary>
		private float showSymbolDuration = 1.0f;

		/// <summary>
		/// Adaptive like showSymbolDuration, but kept within 0.02 s and 3.0 s.
		/// </summary>
		private float inputWindowDuration = 3.0f;

		/// <summary>
		/// When true, the Setup state calls SetupLevel and GetInput skips drawing. Start and stage
		/// end set it; SetupLevel clears it.
		/// </summary>
		private bool goingToNextStage;

		/// <summary>
		/// Countdown value shown during Go; it drops by one each time goTimer passes.
		/// </summary>
		private int goCounter = 3;
		private float goTimer;

		/// <summary>
		/// Answer windows that ran out with no tap on a button.
		/// </summary>
		private int missedAnswers;

		/// <summary>
		/// Running sum of correct click times; WriteResults divides it by correctAnswers.
		/// </summary>
		private float averageCorrectAnswerDisplayTime;

		private bool feedbackPositive = true;

		private Texture feedbackButtonPositive;

		private Texture feedbackButtonNegative;

		/// <summary>
		/// Pitch of the correct-answer sound. It rises 0.02 per correct answer and resets to 1.0 on
		/// a wrong answer or at stage end, so the fifth correct in a row plays at 1.08.
		/// </summary>
		private float dingPitch = 1.0f;

		#endregion

		/// <summary>
		/// Loads textures so that array index equals shape number. Button 0 is the cross (no) and
		/// button 1 is the tick (yes), which the scoring depends on. It ends with goingToNextStage
		/// set, so the first Setup pass runs SetupLevel.
		/// </summary>
		private void Start()
		{
			Init();
			debugEnabled = Debug.isDebugBuild;

			symbolTextures = new Texture[Constants.NUM_SHAPES];
			symbolFaces = new Texture[Constants.NUM_SHAPES];
			buttonTextures = new Texture[2];

			symbolTextures[0] = Resources.Load("JR Insight Monsters/monster_shapes_circle") as Texture;
			symbolTextures[1] = Resources.Load("JR Insight Monsters/monster_shapes_triangle") as Texture;
			symbolTextures[2] = Resources.Load("JR Insight Monsters/monster_shapes_square") as Texture;
			symbolTextures[3] = Resources.Load("JR Insight Monsters/monster_shapes_hexagon") as Texture;
			symbolTextures[4] = Resources.Load("JR Insight Monsters/monster_shapes_pentagon") as Texture;
			symbolTextures[5] = Resources.Load("JR Insight Monsters/monster_shapes_star") as Texture;

			symbolFaces[0] = Resources.Load("JrAssets/monster_shapes_circle_face") as Texture;
			symbolFaces[1] = Resources.Load("JrAssets/monster_shapes_triangle_face") as Texture;
			symbolFaces[2] = Resources.Load("JrAssets/monster_shapes_square_face") as Texture;
			symbolFaces[3] = Resources.Load("JrAssets/monster_shapes_hexagon_face") as Texture;
			symbolFaces[4] = Resources.Load("JrAssets/monster_shapes_pentagon_face") as Texture;
			symbolFaces[5] = Resources.Load("JrAssets/monster_shapes_star_face") as Texture;

			buttonTextures[0] = Resources.Load("Insight_Assets/Textures/cross") as Texture;
			buttonTextures[1] = Resources.Load("Insight_Assets/Textures/tick") as Texture;

			colours = new Color[6];
			colours[0] = colorZingCyan;
			colours[1] = colorZingGreen;
			colours[2] = colorZingLightCyan;
			colours[3] = colorZingMagenta;
			colours[4] = colorZingOrange;
			colours[5] = colorZingPurple;

			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

			outputData = new ResultsData[2];
			for (var i = 0; i < 2; i++)
			{
				outputData[i] = new ResultsData();
			}
			insightData = string.Empty;

			// Allocated once; PickSymbols overwrites these objects' fields in place for every new
			// pair.
			levelSymbols = new Symbol[numSymbols];

			for (var i = 0; i < numSymbols; i++)
			{
				levelSymbols[i] = new Symbol();
			}

			// Scales with aspect ratio; for a 1600×900 display the size is 1600/900·160 ≈ 284.4.
			buttonSize = visibleDisplayRect.width / visibleDisplayRect.height * 160.0f;
			buttonRects = new Rect[2];
			buttonRects[0] = new Rect(visibleDisplayRect.width * 0.25f - buttonSize * 0.5f,
				visibleDisplayRect.height * 0.8f - buttonSize * 0.5f, buttonSize, buttonSize);
			buttonRects[1] = new Rect(visibleDisplayRect.width * 0.75f - buttonSize * 0.5f,
				visibleDisplayRect.height * 0.8f - buttonSize * 0.5f, buttonSize, buttonSize);

			hasSentData = false;
			goingToNextStage = true;
			StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);
		}

		/// <summary>
		/// Clears all per-stage counters and lists. It leaves goingToNextStage false, so the next
		/// Setup pass switches to Info and demo mode.
		/// </summary>
		private void SetupLevel()
		{
			levelTimer = Time.time;

			PickSymbols(50, 50);
			incorrectAnswers = correctAnswers = 0;

			levelTimer = Time.time + Constants.LEVEL_DURATION;
			showingSymbol = false;
			consecutiveWrongAnswers = 0;
			consecutiveWrongAnswerList.Clear();
			correctClickTimes.Clear();
			clickInfo.Clear();
			shortestCorrectAnswerTime = 3.0f;
			ResetInstructionsScreen();
			averageCorrectAnswerDisplayTime = 0;
			missedAnswers = 0;
			goingToNextStage = false;
		}

		/// <summary>
		/// Compare a single attribute of two symbols.
		/// </summary>
		private bool SymbolsColorEqual(ref Symbol sym1, ref Symbol sym2)
		{
			return (sym1.ColorValue == sym2.ColorValue);
		}

		private bool SymbolsShapeEqual(ref Symbol sym1, ref Symbol sym2)
		{
			return (sym1.ShapeValue == sym2.ShapeValue);
		}

		/// <summary>
		/// firstSymbol is a hidden reference that is never drawn. When a shared flag is true, every
		/// symbol copies the reference's attribute. Otherwise each symbol gets a value that differs
		/// from the reference and from the others, so the two drawn symbols never share that
		/// attribute.
		/// </summary>
		private void PickSymbols(int sameColorChance, int sameShapeChance)
		{
			var firstSymbol = new Symbol();
			firstSymbol.SetRandom();
			firstSymbol.ColorValue = colours[Random.Range(0, colours.Length)];

			var usedColors = new HashSet<Color>();
			var usedShapes = new HashSet<int>();

			// The integer Random.Range excludes its top, giving 1..99. With a chance of 50, the
			// test is true for 49 of 99 values, just under half.
			shapeSame = (Random.Range(1, 100) < sameShapeChance);
			colorSame = (Random.Range(1, 100) < sameColorChance);

			symbolFaceFlip[0] = (Random.Range(0, 2) == 0) ? true : false;

			symbolFaceFlip[1] = (Random.Range(0, 2) == 0) ? true : false;

			for (var i = 0; i < numSymbols; i++)
			{
				if (colorSame)
				{
					levelSymbols[i].ColorValue = firstSymbol.ColorValue;
				}
				else
				{
					// Retries until the colour differs from the reference and from colours already
					// given, so it needs more than numSymbols palette colours to end.
					do
					{
						levelSymbols[i].ColorValue = colours[Random.Range(0, colours.Length)];
					} while (levelSymbols[i].ColorValue == firstSymbol.ColorValue ||
					         usedColors.Contains(levelSymbols[i].ColorValue));
					usedColors.Add(levelSymbols[i].ColorValue);
				}

				if (shapeSame)
					levelSymbols[i].ShapeValue = firstSymbol.ShapeValue;
				else
				{
					// Same retry for shapes; it needs Constants.NUM_SHAPES to exceed numSymbols.
					do
					{
						levelSymbols[i].ShapeValue = Random.Range(0, Constants.NUM_SHAPES);
					} while (levelSymbols[i].ShapeValue == firstSymbol.ShapeValue ||
					         usedShapes.Contains(levelSymbols[i].ShapeValue));
					usedShapes.Add(levelSymbols[i].ShapeValue);
				}
			}
		}

		/// <summary>
		/// Draws symbol 0 in a box at 15% of the width and symbol 1 at 55%, each 30%×50% of the
		/// display. Each gets its body tinted with its colour and a white face on top.
		/// </summary>
		private void DrawSymbols()
		{
			var w = visibleDisplayRect.width*0.3f;
			var h = visibleDisplayRect.height*0.5f;
			var symbolRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width*0.15f, visibleDisplayRect.y + visibleDisplayRect.height*0.05f, w, h);
	
			GUI.color = levelSymbols[0].ColorValue;
			DrawTexture(symbolRect, symbolTextures[levelSymbols[0].ShapeValue], 1.0f, ScaleMode.ScaleToFit);
	
			// Back to white so the face texture keeps its own colours instead of taking the body
			// tint.
			GUI.color = Color.white;
			DrawTexture(symbolRect, symbolFaces[levelSymbols[0].ShapeValue], symbolFaceScales[levelSymbols[0].ShapeValue], ScaleMode.ScaleToFit);
	
			GUI.color = Color.white;
			if (!demoMode)
			{
				symbolRect.y -= visibleDisplayRect.height*0.1f;
				symbolRect.height += visibleDisplayRect.height*0.1f;
			}
	
			symbolRect.Set(visibleDisplayRect.x + visibleDisplayRect.width*0.55f, visibleDisplayRect.y + visibleDisplayRect.height*0.05f, w, h);
	
			GUI.color = levelSymbols[1].ColorValue;
			DrawTexture(symbolRect, symbolTextures[levelSymbols[1].ShapeValue], 1.0f, ScaleMode.ScaleToFit);
	
			GUI.color = Color.white;
			DrawTexture(symbolRect, symbolFaces[levelSymbols[1].ShapeValue], symbolFaceScales[levelSymbols[1].ShapeValue], ScaleMode.ScaleToFit);
	
			GUI.color = Color.white;
			if (!demoMode)
			{
				symbolRect.y -= visibleDisplayRect.height*0.1f;
				symbolRect.height += visibleDisplayRect.height*0.1f;
			}
		}

		/// <summary>
		/// Acts only in Info. On the last instruction screen it plays a looping demo. State 0 picks
		/// a pair, state 1 shows it for 2 s and then moves the demo cursor to the right answer, and
		/// state 2 waits for the cursor before starting again.
		/// </summary>
		public override void EndGUI()
		{
			if (internalState == InternalState.Info)
			{
				var qRect = new Rect();
				if (currentInstructionScreen == insights[currentLevel].instructionScreen.Count - 1)
				{
					switch (demoState)
					{
						case 0:
							PickSymbols(50, 50);
							demoTimer = Time.time + 2.0f;
							demoState++;
							break;
						case 1:
							if (Time.time < demoTimer)
								DrawSymbols();
							else
							{
								// Same answer rule as the scoring in DoGUI: 1 means tick, 0 means
								// cross.
								var button = 0;
								switch (currentLevel)
								{
									case 0:
										if (colorSame)
											button = 1;
										else
											button = 0;
										break;
									case 1:
										if (shapeSame)
											button = 1;
										else
											button = 0;
										break;
									case 2:
										if (colorSame && !shapeSame)
											button = 1;
										else
											button = 0;
										break;
								}

								// Animates from a random point on the display to the centre of the
								// correct button.
								StartCursorMovement(
									new Vector2(Random.Range(visibleDisplayRect.x,
										visibleDisplayRect.x + visibleDisplayRect.width),
										Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)),
									new Vector2(buttonRects[button].x + buttonRects[button].width*0.5f,
										buttonRects[button].y + buttonRects[button].height*0.5f), 1.0f);
								demoState++;
							}
							DrawButtons();
							GUI.color = Color.white;
							qRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width*0.33f, visibleDisplayRect.y + visibleDisplayRect.height*0.7f, visibleDisplayRect.width*0.33f, visibleDisplayRect.height*0.2f);
							GUI.skin.label.fontStyle = FontStyle.Bold;
							DrawFormattedText(qRect, categoryString[currentLevel], (int) (visibleDisplayRect.width*0.025f),
								FontStyle.Bold);
							break;
						case 2:
							DrawButtons();
							GUI.color = Color.white;
							qRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width*0.33f, visibleDisplayRect.y + visibleDisplayRect.height*0.7f, visibleDisplayRect.width*0.33f, visibleDisplayRect.height*0.2f);
							GUI.skin.label.fontStyle = FontStyle.Bold;
							DrawFormattedText(qRect, categoryString[currentLevel], (int) (visibleDisplayRect.width*0.025f),
								FontStyle.Bold);
							if (demoCursorState == CursorState.Finished)
							{
								demoState = 0;
							}
							break;
					}
				}
				// Leaving the instructions turns off demo mode and starts a countdown from 3, one
				// number per second.
				if (DrawInstructionsScreen(currentLevel, null))
				{
					SetDemoMode(false);
					goTimer = Time.time + 1.0f;
					goCounter = 3;
					internalState = InternalState.Go;
					playedGoSound = false;
				}
			}

			base.EndGUI();
		}

		private void DrawSymbol()
		{
			var d = visibleDisplayRect.width / 3.0f;
			var r = new Rect((visibleDisplayRect.width - d) * 0.5f, (visibleDisplayRect.height - d) * 0.5f, d, d);
			GUI.color = levelSymbols[currentSymbol].ColorValue;
			GUI.DrawTexture(r, symbolTextures[levelSymbols[currentSymbol].ShapeValue]);

			Debug.Log("Drawing symbol face");
			GUI.DrawTexture(r, symbolFaces[levelSymbols[currentSymbol].ShapeValue]);
		}

		/// <summary>
		/// Rebuilds the cross and tick rects each call, offset by the display origin and centred at
		/// 25% and 75% of the width and 80% of the height. GetInput hit-tests the click against
		/// exactly these rects.
		/// </summary>
		private void DrawButtons()
		{
			buttonRects[0] = new Rect
				(visibleDisplayRect.x + (visibleDisplayRect.width*0.25f - buttonSize*0.5f),
					visibleDisplayRect.y + (visibleDisplayRect.height*0.8f - buttonSize*0.5f),
					buttonSize,
					buttonSize);
			buttonRects[1] = new Rect
				(visibleDisplayRect.x + (visibleDisplayRect.width*0.75f - buttonSize*0.5f),
					visibleDisplayRect.y + (visibleDisplayRect.height*0.8f - buttonSize*0.5f),
					buttonSize,
					buttonSize);
			buttonSize = visibleDisplayRect.width * 0.2f;
			GUI.color = Color.white;

			var qRect = new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f, visibleDisplayRect.y + (visibleDisplayRect.height * 0.55f), visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.5f);

			if (demoMode)
			{
				qRect.height = visibleDisplayRect.height * 0.45f;
			}

			// Buttons are dimmed to 40% alpha while the pair is on screen and drawn fully once the
			// answer window opens.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, (internalState == InternalState.ShowSymbols ? 0.4f : 1.0f));

			GUI.DrawTexture(buttonRects[0], buttonTextures[0]);
			GUI.DrawTexture(buttonRects[1], buttonTextures[1]);
		}

		private void DrawLevelTimer()
		{
		}
		
		/// <summary>
		/// In debug builds it shows both symbols at all times, plus the truth flags, time left,
		/// score and current adaptive durations.
		/// </summary>
		private void DrawDebug()
		{
			if (debugEnabled)
			{
				DrawSymbols();
				GUI.color = Color.black;
				GUI.skin.label.fontSize = (int)(visibleDisplayRect.width/60.0f);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
					GUI.Label(new Rect(visibleDisplayRect.width*0.025f, visibleDisplayRect.height*0.05f, visibleDisplayRect.width*0.25f, GUI.skin.label.fontSize*2), "Same Shape: " + shapeSame);
				GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Same Color: " + colorSame);
				GUI.Label(new Rect(visibleDisplayRect.width * 0.025f, visibleDisplayRect.height * 0.15f, visibleDisplayRect.width * 0.25f, GUI.skin.label.fontSize * 2), "Level: " + (currentLevel + 1) + " " + (levelTimer - Time.time).ToString("0.0"));
					GUI.Label(new Rect(visibleDisplayRect.width*0.025f, visibleDisplayRect.height*0.2f, visibleDisplayRect.width*0.25f, GUI.skin.label.fontSize * 2), "Correct: " + correctAnswers);
					GUI.Label(new Rect(visibleDisplayRect.width*0.025f, visibleDisplayRect.height*0.25f, visibleDisplayRect.width*0.25f, GUI.skin.label.fontSize * 2), "Incorrect: " + incorrectAnswers);
					GUI.Label(new Rect(visibleDisplayRect.width*0.025f, visibleDisplayRect.height*0.3f, visibleDisplayRect.width*0.25f, GUI.skin.label.fontSize * 2), "Show Time: " + showSymbolDuration);
					GUI.Label(new Rect(visibleDisplayRect.width*0.025f, visibleDisplayRect.height*0.35f, visibleDisplayRect.width*0.25f, GUI.skin.label.fontSize * 2), "Input Window: " + inputWindowDuration);
				GUI.color = Color.white;
			}
		}

		/// <summary>
		/// Checks run in order, so one frame can pass from ShowSymbols into GetInput and then run
		/// the stage-end check in the same frame.
		/// </summary>
		private void Update()
		{
			if (internalState == InternalState.ShowSymbols)
			{
				// Two-phase timer. The first expiry shows the pair for showSymbolDuration. The
				// next hides it, counts a symbol, and opens an input window of
				// inputWindowDuration, e.g. 1.0 s shown then 3.0 s to answer.
				if (Time.time > showTimer)
				{
					if (showingSymbol)
					{
						currentSymbol++;
						showingSymbol = false;
						showTimer = Time.time + 1.0f;
						internalState = InternalState.GetInput;
						inputTimer = Time.time + inputWindowDuration;
						clickTimer = Time.time;
					}
					else
					{
						showingSymbol = true;
						showTimer = Time.time + showSymbolDuration;
					}
				}
			}

			if (internalState == InternalState.GetInput)
			{
				// A timeout counts as missed only. It adds no ClickInfo, leaves durations and
				// pitch unchanged, and moves straight on to a new pair.
				if (Time.time > inputTimer)
				{
					PlaySound(swish, Random.Range(0.95f, 1.1f));
					missedAnswers++;
					NextSymbols();
					return;
				}

				// The stage ends only from GetInput, once its time is up or correct plus incorrect
				// answers reach Constants.MAX_ANS_PER_STAGE.
				if ((Time.time > levelTimer) || (incorrectAnswers + correctAnswers >= Constants.MAX_ANS_PER_STAGE))
				{
					goingToNextStage = true;
					PlaySound(win);
					dingPitch = 1.0f;
					// Flushes a wrong-answer run still open at stage end so WriteResults sees it.
					if (consecutiveWrongAnswers > 1)
					{
						consecutiveWrongAnswerList.Add(consecutiveWrongAnswers);
						consecutiveWrongAnswers = 0;
					}

					WriteResults();

					// After the second stage currentLevel goes back to 0 and the game moves to
					// Feedback. Otherwise it fades and returns to Setup, which waits for the win
					// sound to stop.
					currentLevel++;
					if (currentLevel >= 2)
					{
						currentLevel = 0;
						internalState = InternalState.Feedback;
					}
					else
					{
						StartScreenFade(Color.black, win.length, 0.0f, 0.75f);
						internalState = InternalState.Setup;
					}
				}
			}
			

			//Finish gets called at end of game, starting transition back to assessment rings
			if(internalState == InternalState.Finish)
			{
				internalState = InternalState.Blank;
				insightData = string.Empty;
				
				// Tells the launcher to move to its next assessment and allows it to load.
				Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment ++;
				Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
				insightProgress++;
			}

			// Countdown trace: goTimer starts 1 s ahead, so the counter reads 2, 1, 0 after 1, 2
			// and 3 s. At 0 the go sound plays once and the go label shows. At −1, after 4 s, play
			// begins.
			if (internalState == InternalState.Go)
			{
				if (Time.time > goTimer)
				{
					goCounter--;
					goTimer = Time.time + 1.0f;
				}

				if (goCounter < 1)
				{
					if (!playedGoSound)
					{
						playedGoSound = true;
						PlaySound(goSounds[Random.Range(0, goSounds.Length)], Random.Range(0.98f, 1.1f));
					}
				}

				if (goCounter < 0)
				{
					// Because showingSymbol is false, the first Update in ShowSymbols finds
					// showTimer already passed and shows this pair at once.
					internalState = InternalState.ShowSymbols;
					PickSymbols(50, 50);
					levelTimer = Time.time + Constants.LEVEL_DURATION;
					showingSymbol = false;
				}
			}
		}

		/// <summary>
		/// The new pair appears immediately with no blank gap and stays for the current
		/// showSymbolDuration.
		/// </summary>
		private void NextSymbols()
		{
			PickSymbols(50, 50);
			showingSymbol = true;
			internalState = InternalState.ShowSymbols;
			clickTimer = Time.time;
			showTimer = Time.time + showSymbolDuration;
		}

		public override void DoGUI()
		{
			// In debug builds a Skip button jumps to Finish, bypassing results and sending.
			if (Debug.isDebugBuild)
			{
				if (
					GUI.Button(new Rect(Screen.width*0.9f, Screen.height*0.1f, Screen.width*0.05f, Screen.height*0.05f),
						new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}

			GUI.skin = skin;
			switch (internalState)
			{
				// Waits for any playing sound, then takes two passes: first SetupLevel, then Info
				// with demo mode and durations back at 1.0 s and 3.0 s.
				case InternalState.Setup:
					if (!IsSoundPlaying())
					{
						if (goingToNextStage)
						{
							SetupLevel();
						}
						else
						{
							internalState = InternalState.Info;
							SetDemoMode(true);
							showSymbolDuration = 1.0f;
							inputWindowDuration = 3.0f;
							showTimer = Time.time + showSymbolDuration;
						}
					}
					break;
				case InternalState.Go:
					GUI.skin = skin;
					DrawButtons();
					// Pinned every frame so the stage clock only starts counting after the
					// countdown.
					levelTimer = Time.time + Constants.LEVEL_DURATION;
					DrawLevelTimer();
					FillColor(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height),
						new Color(0, 0, 0, 0.5f));
					GUI.skin.label.fontSize = (int) (visibleDisplayRect.height * 0.5f);
					GUI.skin.label.fontStyle = FontStyle.Normal;
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					// Alpha is the time left to goTimer, so each number fades from 1 to 0 over its
					// second.
					GUI.color = new Color(colorZingLightCyan.r, colorZingLightCyan.g, colorZingLightCyan.b,
						goTimer - Time.time);
					var titleStyle = GUI.skin.GetStyle("InsightTitleLabel");
					var originalAlignment = titleStyle.alignment;
					var originalFontSize = titleStyle.fontSize;
					titleStyle.fontSize = (int) (visibleDisplayRect.width*0.2f);
					titleStyle.alignment = TextAnchor.MiddleCenter;
					if (goCounter > 0)
						GUI.Label(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height),
							goCounter.ToString(), "InsightTitleLabel");
					else
						GUI.Label(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height),
							MCP.Text(4812), "InsightTitleLabel");
					// The title style belongs to the shared skin, so its alignment and size are
					// restored for other users.
					titleStyle.alignment = originalAlignment;
					titleStyle.fontSize = originalFontSize;
					break;
				case InternalState.ShowSymbols:
					DrawLevelTimer();
					DrawButtons();
					if (showingSymbol)
						DrawSymbols();
					DrawDebug();
					break;
				case InternalState.GetInput:
					// Set once the stage has ended; it skips drawing and the input test, and the
					// return also skips the question text below.
					if (goingToNextStage)
						return;

					DrawLevelTimer();
					DrawButtons();
					DrawDebug();
					var correct = false;
					float clickTime = 0f;
					// A full-screen invisible button catches any click; the hit test then uses the
					// GUI-space mouse position, which matches the space the button rects use.
					if (GUI.Button(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
					{
						clickTime = Time.time - clickTimer;
						var mousePos = new Vector2();
						mousePos.x = Event.current.mousePosition.x;
						// GUI-space position already includes the visibleDisplayRect offset that
						// DrawButtons places the rects at.
						mousePos.y = Event.current.mousePosition.y;

						var buttonClicked = -1;
						if (buttonRects[0].Contains(mousePos))
							buttonClicked = 0;
						if (buttonRects[1].Contains(mousePos))
							buttonClicked = 1;

						if (buttonClicked != -1)
						{
							// Tick is right when the stage's condition holds, cross when it does
							// not. In stage index 2 the tick is right only when colours match and
							// shapes differ.
							switch (currentLevel)
							{
								case 0:
									if (((colorSame) && (buttonClicked == 1)) || ((!colorSame) && (buttonClicked == 0)))
										correct = true;
									break;
								case 1:
									if (((shapeSame) && (buttonClicked == 1)) || ((!shapeSame) && (buttonClicked == 0)))
										correct = true;
									break;
								case 2:
									if (((colorSame) && (!shapeSame) && (buttonClicked == 1)) ||
									    ((!(colorSame) || shapeSame) && (buttonClicked == 0)))
										correct = true;
									break;
							}

							// Each correct answer cuts 0.05 s from both durations. From the start
							// values, three in a row give 0.85 s shown and 2.85 s to answer.
							if (correct)
							{
								PlaySound(positive, dingPitch);
								dingPitch += 0.02f;

								correctAnswers++;
								correctClickTimes.Add(clickTime);

								if (clickTime < shortestCorrectAnswerTime)
									shortestCorrectAnswerTime = clickTime;
								// This adds this click's time; WriteResults divides the sum by
								// correctAnswers.
								averageCorrectAnswerDisplayTime += clickTime;

								if (consecutiveWrongAnswers > 1)
								{
									consecutiveWrongAnswerList.Add(consecutiveWrongAnswers);
									consecutiveWrongAnswers = 0;
								}

								//Adaptive time step in or step out						
								showSymbolDuration -= 0.05f;
								if (showSymbolDuration <= 0.02f)
									showSymbolDuration = 0.02f;
								inputWindowDuration -= 0.05f;
								if (inputWindowDuration <= 0.02f)
									inputWindowDuration = 0.02f;
							}
							else
							{
								// Each wrong answer adds 0.05 s back to both durations, up to 1.0
								// s and 3.0 s.
								PlaySound(buzzer);
								dingPitch = 1.0f;

								incorrectAnswers++;
								consecutiveWrongAnswers++;
								//Adaptive time step in or step out						
								showSymbolDuration += 0.05f;
								if (showSymbolDuration >= 1.0f)
									showSymbolDuration = 1.0f;
								inputWindowDuration += 0.05f;
								if (inputWindowDuration >= 3.0f)
									inputWindowDuration = 3.0f;
							}


							Debug.Log("Float AnswerTime: " + clickTime);
							// Only taps on a button are recorded; misses and taps outside both
							// buttons add nothing here.
							clickInfo.Add(new ClickInfo(clickTime, correct));
							Debug.Log("String AnswerTime: " + float.Parse(clickInfo[clickInfo.Count - 1].clickTime));
							NextSymbols();
						}
					}
					break;
				case InternalState.Feedback:
					// When no feedback is wanted, the answer is recorded as positive and the
					// question is skipped.
					if (getFeedback == false)
					{
						feedbackPositive = true;
						internalState = InternalState.Results;
					}
					else
					{
						FillColor(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height),
							new Color(0, 0, 0, 0.5f));
						GUI.skin.label.fontSize = (int) (visibleDisplayRect.width*0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label(
							new Rect(visibleDisplayRect.width*0.2f, visibleDisplayRect.height*0.1f,
								visibleDisplayRect.width*0.6f, visibleDisplayRect.height*0.2f),
							"Did you understand the test?");
						if (GUI.Button(
							new Rect(visibleDisplayRect.width*0.1f, visibleDisplayRect.height*0.4f,
								visibleDisplayRect.width*0.2f,
								visibleDisplayRect.height*0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.Results;
						}
						if (GUI.Button(
							new Rect(visibleDisplayRect.width*0.7f, visibleDisplayRect.height*0.4f,
								visibleDisplayRect.width*0.2f,
								visibleDisplayRect.height*0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}
					break;
				case InternalState.Results:
					// Sends once, guarded by hasSentData. It then stays in Results until the
					// launcher reports that transmission has finished.
					if (!hasSentData)
					{
						var data = new Data();
						
						for (var i = 0; i < 2; i++)
						{
							data.levelData.Add(outputData[i]);
						}

						data.feedbackPositive = feedbackPositive.ToString();
						insightData = JsonMapper.ToJson(data);
						StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData,
							"DividedAttentionJr", "1.0"));
						hasSentData = true;
					}
		
					else if(!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting)
					{
						internalState = InternalState.Summary;
					}
					break;

				case InternalState.Summary:
					// Debug builds show the sent JSON and wait for a tap anywhere; other builds go
					// straight to Finish.
					if(debugEnabled)
					{
						DrawSummary();

						if(GUI.Button(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
						{
							internalState = InternalState.Finish;
							StartScreenFade(Color.black, 1.0f, 0.0f, 1.0f);
						}
					}
					else
					{
						internalState = InternalState.Finish;
					}
					break;

				case InternalState.Blank:
					// Covers the display in black once any fade has finished, while the launcher
					// loads the next assessment.
					if(!fadingScreen)
						FillColor(new Rect(0.0f, 0.0f, visibleDisplayRect.width, visibleDisplayRect.height), Color.black);
					break;
				default:
					break;
			}
			// The question for the current stage stays visible through the countdown, the show
			// phase and the answer window.
			if (internalState == InternalState.GetInput || internalState == InternalState.ShowSymbols ||
			    internalState == InternalState.Go)
			{
				GUI.color = Color.white;
				var qRect = new Rect(visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.7f,
					visibleDisplayRect.width * 0.33f, visibleDisplayRect.height * 0.2f);
				GUI.skin.label.fontStyle = FontStyle.Bold;
				DrawFormattedText(qRect, categoryString[currentLevel], (int) (visibleDisplayRect.width*0.025f),
					FontStyle.Bold);
			}
		}

		#region serialisation

		/// <summary>
		/// Writes the stage's counts, click log and wrong runs into outputData[currentLevel], then
		/// derives timing figures. The currentLevel guard keeps the index within the two entries.
		/// </summary>
		private void WriteResults()
		{
			if (currentLevel > 1) return;

			var attempts = incorrectAnswers + correctAnswers;

			outputData[currentLevel].stage = currentLevel + 1;
			outputData[currentLevel].incorrectAnswers = incorrectAnswers;
			outputData[currentLevel].correctAnswers = correctAnswers;
			outputData[currentLevel].missedAnswers = missedAnswers;

			foreach (var ii in clickInfo)
			{
				outputData[currentLevel].ClickInfo.Add(ii);
			}

			foreach (var ii in consecutiveWrongAnswerList)
			{
				outputData[currentLevel].consecutiveWrongAnswerList.Add(ii);
			}

			var midlow = 0.0f;
			var midhigh = 0.0f;
			var avgClickTime = 0.0f;
			var avgFirstTwentyClickTime = 0.0f;
			var overAllCorrects = 0.0f;

			var mid1 = 0;
			var mid2 = 0;

			// Size of the first 20% of clicks, truncated: 10 clicks give 2, 4 clicks give 0.
			var first20Section = (int) (clickInfo.Count*0.2f);

			if (clickInfo.Count > 0)
			{
				var counter = 0;
				foreach (var t in clickInfo)
				{
					if (t.correct)
					{
						avgClickTime += float.Parse(t.clickTime);
						++overAllCorrects;
						if (counter < first20Section)
						{
							avgFirstTwentyClickTime += float.Parse(t.clickTime);
						}

						if (float.Parse(t.clickTime) < 1.0)
						{
							++mid1;
						}
						else if (float.Parse(t.clickTime) <= 2.0f)
						{
							++mid2;
						}
					}
					++counter;
				}

				// Correct clicks over all recorded clicks, missed windows excluded: 8 correct of
				// 10 gives 0.8.
				overAllCorrects /= clickInfo.Count;
				outputData[currentLevel].overallAccuracy = overAllCorrects.ToString();

				if (avgFirstTwentyClickTime > 0.0f)
				{
					// Sums correct click times among the first first20Section clicks, divides by
					// that count and multiplies by 100.
					outputData[currentLevel].accuracyFirst20percent =
						((avgFirstTwentyClickTime/first20Section)*100).ToString();
				}
				// Share of attempts (correct plus incorrect) answered correctly in under 1 s, and
				// in 1 to 2 s inclusive. With 3 fast correct of 10 attempts the first figure is
				// 30.
				if (mid1 > 0)
					midlow = (mid1/(float) attempts)*100;

				if (mid2 > 0)
					midhigh = (mid2/(float) attempts)*100;

				avgClickTime /= correctClickTimes.Count;
			}

			outputData[currentLevel].accuracy0to1000ms = midlow.ToString();
			outputData[currentLevel].accuracy1001to2000ms = midhigh.ToString();
			outputData[currentLevel].avgCorrectAnswerTime = avgClickTime.ToString();
			outputData[currentLevel].averageCorrectAnswerDisplayTime =
				(averageCorrectAnswerDisplayTime/correctAnswers).ToString();

			outputData[currentLevel].shortestCorrectAnswerTime = shortestCorrectAnswerTime.ToString();
		}

		#endregion

		private Vector3 scrollPosition = Vector3.zero;
		/// <summary>
		/// Splits the JSON on commas and draws one label per piece inside a scroll view. With a
		/// 1000-wide, 600-high display the font is 20 and each row is 30 units lower.
		/// </summary>
		private void DrawSummary()
		{
			float yPos = 0;
			float xPos = 0;
			float fontSize = (int)(visibleDisplayRect.width/50.0f);
			GUI.skin.label.fontSize = (int)fontSize;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = Color.white;
			
			string[] lines = insightData.Split(","[0]);
			scrollPosition = GUI.BeginScrollView(new Rect(visibleDisplayRect.width*0.1f, visibleDisplayRect.height*0.10f, visibleDisplayRect.width*0.8f, visibleDisplayRect.height*0.75f), scrollPosition, new Rect(0, 0, visibleDisplayRect.width*0.6f, (lines.Length + 2)*(visibleDisplayRect.height/(fontSize))));
			foreach(string line in lines)
			{
				GUI.Label(new Rect(xPos, (visibleDisplayRect.height*0.05f) + yPos, visibleDisplayRect.width*0.75f, visibleDisplayRect.height/(fontSize/2.0f)), line);
				yPos += visibleDisplayRect.height/(fontSize);
			}
			GUI.EndScrollView();
		}
	}
}
