/*
 * Runs a three-stage spoken and written word recognition test and sends its scores as JSON through
 * the launcher. Start loads tab-separated word triples, shuffles them and gives each stage five
 * distinct words. Update drives the timed transitions: stage setup, audio playback, sending
 * results and finishing. DoGUI draws each state and handles the instruction demo, answer clicks
 * and feedback. Stage 0 plays one word and asks for one of three choices, five times over; stage 1
 * shows five words and stage 2 plays five words, and each then asks for five picks from ten. Both
 * loops share internalState, currentStage, wordIndex, answerList and the per-stage counters, and
 * Start must run before Setup reads stageIndices.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Insight_Launcher_Jr;
using System;
using System.IO;
using System.Linq;
using Insight_WordRecognition;

namespace Insight_WordRecognition_Jr
{
	public class Insight_WordRecognition_Jr : InsightBaseJr
	{
		
		/// <summary>
		/// Copied from Debug.isDebugBuild in Start; after results are sent it chooses between the
		/// Summary screen (true) and Finish (false).
		/// </summary>
		public bool debugEnabled;
		/// <summary>
		/// Shared by Update and DoGUI, which each act on the current value and move it on.
		/// </summary>
		public InternalState internalState;
		
		/// <summary>
		/// Position 0..4 within the current stage's five words. In stage 0 it also picks which
		/// word's three choices are scored, and it goes back to 0 whenever a stage's five words are
		/// used up.
		/// </summary>
		public int wordIndex;
		/// <summary>
		/// Count of valid lines read by LoadWordList, so it equals wordsList.Count;
		/// CreateShuffledIndices needs at least 15.
		/// </summary>
		private int wordCount;
		
		/// <summary>
		/// Time.time deadline that Observation waits for before it advances to the next word or to
		/// Answer.
		/// </summary>
		private float waitTimer;
		/// <summary>
		/// Time.time deadline for the Answer state: 5 seconds in stage 0 and 120 seconds in stages
		/// 1 and 2, matching the divisor in DrawStageTimer.
		/// </summary>
		private float answerTimer;
		
		private List<WordObject> wordsList = new List<WordObject>();
		/// <summary>
		/// One list per stage, each holding five indices into wordsList; all three are cut from one
		/// permutation, so no word appears in two stages.
		/// </summary>
		private List<int>[] stageIndices = new List<int>[3];
		
		/// <summary>
		/// Keeps a clip from restarting each frame; it is cleared whenever the next word or demo
		/// step should play its audio.
		/// </summary>
		private bool playedAudio;
		
		/// <summary>
		/// Runs 0..2; it reaches 3 only for the moment between the last stage's results and being
		/// reset to 0 when Feedback starts.
		/// </summary>
		public int currentStage;

		private ResultsData		resultsData = new ResultsData();
		private string			insightData = string.Empty;
		
		/// <summary>
		/// Number of toggles now selected; once it reaches answersRequired, further unselected
		/// clicks are ignored and finishing becomes possible.
		/// </summary>
		public int answersChosen;
		/// <summary>
		/// Stage 0 fills these counters one click at a time in DoGUI, while stages 1 and 2 recount
		/// them in CalcStageAnswerStats; WriteResults then reads them.
		/// </summary>
		private int correctAnswersThisStage;
		private int unrelatedAnswersThisStage;
		private int similarAnswersThisStage;
		
		private List<ToggleAnswer> answerList = new List<ToggleAnswer>();
		
		/// <summary>
		/// Ten cells in a two-column, five-row grid for stages 1 and 2, added row by row, so index
		/// = row * 2 + column.
		/// </summary>
		private List<Rect> answerRects = new List<Rect>();
		/// <summary>
		/// Three stacked rows used for stage 0's single-choice answers, laid out against the screen
		/// or against demoRect in demo mode.
		/// </summary>
		private List<Rect> singleAnswerRects = new List<Rect>();
		/// <summary>
		/// 1 in stage 0 and 5 in stages 1 and 2, set by Setup.
		/// </summary>
		public int answersRequired = 1;
		
		/// <summary>
		/// Waveform display and source for the test words; the demo pair below plays the demo clips
		/// during the instruction screen.
		/// </summary>
		public DrawWaveform		drawWaveform;
		public DrawWaveform		demoWaveform;
		public AudioSource			waveformSource;
		public AudioSource			demoformSource;
		
		private Texture			computerScreenTex;
		private Texture			plasticTexture;
		private Texture			computerTex;
		
		private Rect			screenBounds;
		
		private Texture			feedbackButtonPositive;
		private Texture			feedbackButtonNegative;
		
		private bool			feedbackPositive = true;
		
		/// <summary>
		/// Whenever this is false, DoGUI rebuilds the answer rectangles. Setup and leaving Info
		/// both set it to false.
		/// </summary>
		private bool			screenInit = false;
		
		//Demo
		private string[,] demoText = 
		{
			{"circuit",		"talisman", "opal"},
			{"glasses",		"bubble", "octopus"},
			{"paper",		"lapel", "pantry"}
		};
		
		/// <summary>
		/// Three pairs: the key is a demo word row (0..2) and the value is a random answer slot
		/// that shows that word. Setup regenerates them so each value differs from the one before
		/// it.
		/// </summary>
		private KeyValuePair<int, int>[] demoAnswerIndices;
		
		/// <summary>
		/// Clips for the three demo words, in the same row order as demoText.
		/// </summary>
		private AudioClip[] demoClips;
		
		/// <summary>
		/// Ensures the demo cursor is launched once per demo answer step; it is cleared to launch
		/// the next one.
		/// </summary>
		private bool demoPointerLaunched = false;
		/// <summary>
		/// Which of the three demo words is showing; once it passes 2 the demo moves on and the
		/// index goes back to 0.
		/// </summary>
		private int demoIndex = 0;
		/// <summary>
		/// Answer slot the demo cursor moves to: a row 0..2 in stage 0, or a grid cell 0..9
		/// otherwise.
		/// </summary>
		private int demoAnswerIndex = 0;
		
		/// <summary>
		/// Scroll offset for the debug summary, kept between frames so the view stays where the
		/// user left it.
		/// </summary>
		private Vector3 scrollPosition = Vector3.zero;
		
		/// <summary>
		/// Set when an answer is confirmed; the Answer state advances when this is true or
		/// answerTimer has passed.
		/// </summary>
		public bool finished = false;

		/// <summary>
		/// Loading the words must come before CreateShuffledIndices, which sizes its permutation
		/// from wordCount, and the three stageIndices lists must exist before it clears and fills
		/// them. The state then starts at Setup so Update builds stage 0.
		/// </summary>
		void Start ()
		{
			Init();
			countdownTimer = 0;
			countdownCount = 4;
			playedGoSound = false;		

			debugEnabled = Debug.isDebugBuild;
			
			//STORE OUR FEEDBACK BUTTONS
			feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;
			
			demoClips = new AudioClip[3];
			demoClips[0] = Resources.Load("Insight_Assets/Audio/SpokenWords/circuit") as AudioClip;
			demoClips[1] = Resources.Load("Insight_Assets/Audio/SpokenWords/glasses") as AudioClip;
			demoClips[2] = Resources.Load("Insight_Assets/Audio/SpokenWords/paper") as AudioClip;
			
			computerScreenTex = Resources.Load("Jr Insight Monsters/monster_computer_screen") as Texture;
			plasticTexture = Resources.Load("Jr Insight Monsters/plastic_texture") as Texture;
			computerTex = Resources.Load("Jr Insight Monsters/monster_computer2") as Texture;

			// Ticks is a 64-bit count, so the cast keeps only its low 32 bits as the seed.
			UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;

			string wordFilePath = "JrAssets/WordRecognition";
			wordCount = LoadWordList(wordFilePath);
			for(int i = 0; i < 3; i++)
			{
				stageIndices[i] = new List<int>();
			}
			demoAnswerIndices = new KeyValuePair<int, int>[3];
			
			CreateShuffledIndices();
			CreateAnswerRects(new Rect(demoRect.x, demoRect.x + demoRect.height * 0.1f, demoRect.width, demoRect.height * 0.65f));
			currentStage = 0;
			internalState = InternalState.Setup;
			hasSentData = false;

			StartScreenFade(Color.black, 3, 1, 0);
		}


		/// <summary>
		/// Fills singleAnswerRects with three rows and answerRects with a 2x5 grid inside area; the
		/// two branches differ only in the single-answer rows. For a 1000x500 area: xGap 25, yGap
		/// 12.5, cell width (1000 - 125) / 2 = 437.5, cell height (500 - 75) / 5 = 85. Columns
		/// start at x+25 and x+487.5, and rows at y+12.5, y+110 and so on, with the last row ending
		/// exactly at y+500.
		/// </summary>
		private void CreateAnswerRects(Rect area)
		{
			float xGap, yGap, width, height;
			if(!demoMode){
				singleAnswerRects.Clear();
				singleAnswerRects.Add(new Rect(Screen.width * 0.3f, Screen.height * 0.143f,	Screen.width * 0.45f, Screen.height * 0.143f));
				singleAnswerRects.Add(new Rect(Screen.width * 0.3f, Screen.height * 0.429f, Screen.width * 0.45f, Screen.height * 0.143f));
				singleAnswerRects.Add(new Rect(Screen.width * 0.3f, Screen.height * 0.715f, Screen.width * 0.45f, Screen.height * 0.143f));
				
				answerRects.Clear();
				xGap		= area.width * 0.025f;
				yGap		= area.height * 0.025f;
				width		= (area.width - xGap * 5) / 2;
				height	= (area.height - yGap * 6) / 5;
			}
			else {
				singleAnswerRects.Clear();
				singleAnswerRects.Add(new Rect(demoRect.x + demoRect.width * 0.3f, demoRect.y + demoRect.height * 0.143f,	demoRect.width * 0.45f, demoRect.height * 0.143f));
				singleAnswerRects.Add(new Rect(demoRect.x + demoRect.width * 0.3f, demoRect.y + demoRect.height * 0.429f, demoRect.width * 0.45f, demoRect.height * 0.143f));
				singleAnswerRects.Add(new Rect(demoRect.x + demoRect.width * 0.3f, demoRect.y + demoRect.height * 0.715f, demoRect.width * 0.45f, demoRect.height * 0.143f));
				
				answerRects.Clear();
				xGap		= area.width * 0.025f;
				yGap		= area.height * 0.025f;
				width		= (area.width - xGap * 5) / 2;
				height	= (area.height - yGap * 6) / 5;
			}
			// Rows are the outer loop and columns the inner one, so cells 0 and 1 share the top
			// row.
			for(int j = 0; j < 5; j++)
			{
				for(int i = 0; i < 2; i++)
				{
					Rect r = new Rect(area.x + xGap + (width + xGap) * i, area.y + yGap + (height + yGap) * j, width, height);
					answerRects.Add(r);
				}
			}
		}


		/// <summary>
		/// Reads a Resources text asset line by line and keeps only lines with exactly three
		/// tab-separated fields, so blank or malformed lines are skipped without notice. The
		/// columns land in WordObject slots 0, 1 and 2, which the WordTypes values Word, Similar
		/// and Unrelated then index. Slot 0 is both the shown word and the audio resource name.
		/// </summary>
		private int LoadWordList(string wordFilePath)
		{
			wordsList.Clear();
			TextAsset wordFile = Resources.Load(wordFilePath) as TextAsset;
			int wordcount = 0;
			StringReader reader = null;
			
			reader = new StringReader (wordFile.text);
			if( reader == null )
			{
				Debug.Log ("word file not found or is unreadable");
			}
			
			string line = null;
			while( ( line = reader.ReadLine() ) != null )
			{
				if(line.Length > 0)
				{
					string[] segments = line.Split ('\t');
					
					if(segments.Length == 3)
					{
						WordObject wo = new WordObject();
						for (int i = 0; i < 3; i++)
						{
							wo[i] = segments[i];							
						}
						wordsList.Add(wo);
						wordcount++;
					}
				}
				
			}
			
			return wordcount;
		}
		
		

		/// <summary>
		/// Builds a permutation of 0..wordCount-1 by swapping each position with a random position
		/// anywhere in the array. It then hands out the first 15 entries in order: 0-4 to stage 0,
		/// 5-9 to stage 1 and 10-14 to stage 2. Fewer than 15 loaded words makes the final loop
		/// throw IndexOutOfRangeException.
		/// </summary>
		private void CreateShuffledIndices()
		{
			int[] randomIndices = new int[wordCount];
			for(int j = 0; j < wordCount; j++)
			{
				randomIndices[j] = j;
			}
			
			for(int i = 0; i < wordCount; i++)
			{
				int randnum = UnityEngine.Random.Range(0, wordCount);
				
				int tmpval = randomIndices[i];
				randomIndices[i] = randomIndices[randnum];
				randomIndices[randnum] = tmpval;
			}
			
			for(int i = 0; i < 3; i++)
			{
				stageIndices[i].Clear();
			}
			int count = 0;
			
			for(int i = 0; i < 3; i++)
			{
				for(int j = 0; j < 5; j++)
				{
					stageIndices[i].Add(randomIndices[count++]);
				}
			}
		}
		
		
		/// <summary>
		/// Draws answerList over the current layout. Stage 0 uses the first three entries on
		/// singleAnswerRects; stages 1 and 2 use ten entries on answerRects, with inverse styling
		/// for selected ones. In demo mode, dmoIndex names the stage 0 row that shows the current
		/// demo word, and in later stages the slots listed in demoAnswerIndices show the demo
		/// words.
		/// </summary>
		void DrawToggleAnswers(int dmoIndex = -1)
		{
			// Before Setup fills the list there is nothing to draw.
			if(answerList.Count == 0)
			{
				return;
			}
			
			int prevFont = GUI.skin.GetStyle("InsightButton").fontSize;
			if(currentStage == 0)
			{
				
				
				GUI.DrawTexture(visibleDisplayRect, plasticTexture);
				
				if(!demoMode){
					GUI.DrawTexture(new Rect(0, -(Screen.height * 0.25f), Screen.width, Screen.height * 1.5f), computerScreenTex,ScaleMode.StretchToFill);
				
					// Label size is the display width divided by one cell width, times 10; for
					// example 1000 / 437.5 * 10 gives 22.
					GUI.skin.label.fontSize = (int)(visibleDisplayRect.width / answerRects[0].width * 10);
					
					GUI.color = Color.green;
					// Button text scales with demoRect width: a width of 800 gives 800 / 100 *
					// 8.75 = 70.
					GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *8.75f );
					GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *8.75f);
				}
				else{
					GUI.DrawTexture(visibleDisplayRect, computerScreenTex, ScaleMode.ScaleToFit);
					
					GUI.color = Color.green;
					GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *3.75f);
					GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *3.75f);
				}
				for(int i = 0; i < 3; i++)
				{
					if(!demoMode){
						// The variation enum is used as the column index into the word triple, so
						// Word shows the word, Similar its similar form and Unrelated the
						// unrelated one.
						GUI.Label(singleAnswerRects[i], wordsList[answerList[i].wordIndex][(int)answerList[i].variation], "RedButton");
					}
					else{
						string txt = wordsList[answerList[i].wordIndex][(int)answerList[i].variation];
						if(dmoIndex == i){
							txt = demoText[demoIndex, 0];
						}
						GUI.Label(singleAnswerRects[i], txt, "RedButton");
					}
				}
			}
			else
			{
				GUI.DrawTexture(visibleDisplayRect, plasticTexture);
				if(!demoMode){
				GUI.DrawTexture(new Rect(0, -(Screen.height * 0.25f), Screen.width, Screen.height * 1.5f), computerScreenTex, ScaleMode.StretchToFill);
				
				GUI.skin.label.fontSize = (int)(visibleDisplayRect.width / answerRects[0].width * 7);
				GUI.color = Color.green;
				GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *6.75f );
				GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *6.75f);
				}
				else{
					GUI.DrawTexture(new Rect(visibleDisplayRect.x, visibleDisplayRect.y - visibleDisplayRect.height * 0.25f, visibleDisplayRect.width, visibleDisplayRect.height * 1.5f), computerScreenTex, ScaleMode.ScaleToFit);
				
					GUI.color = Color.green;
					GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *2.5f);
					GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *2.5f);
				
				}
				
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				// count walks 0..9 across both loops, pairing answerList[count] with
				// answerRects[count]; the loop shape does not change which cell is drawn.
				int count = 0;
				for(int j = 0; j < 2; j++)
				{
					for(int i = 0; i < 5; i++)
					{
						if(!demoMode){
							GUI.color = Color.green;
							
							if(answerList[count].selected)
							{
								GUI.Label(answerRects[count], wordsList[answerList[count].wordIndex][(int)answerList[count].variation], "RedButtonInverse");
							}
							else
							{
								GUI.Label(answerRects[count], wordsList[answerList[count].wordIndex][(int)answerList[count].variation], "RedButton");
							}
						}
						else{
							string txt = wordsList[answerList[count].wordIndex][(int)answerList[count].variation];
							
							for(int k = 0; k < 3; k++)
							{
								// The first demo pair whose slot matches this cell replaces its
								// text with that pair's demo word.
								if(count == demoAnswerIndices[k].Value)
								{
									txt = demoText[demoAnswerIndices[k].Key, 0];
									break;
								}
							}
							
							GUI.color = Color.green;
							
							if(answerList[count].selected)
							{
								GUI.Label(answerRects[count], txt, "RedButtonInverse");
							}
							else
							{
								GUI.Label(answerRects[count], txt, "RedButton");
							}
						}
						
						count++;
					}
				}
				
				GUI.skin.GetStyle("InsightWhiteButton").fontSize = prevFont;
				GUI.skin.label.fontStyle = FontStyle.Normal;
				GUI.color = Color.white;
			}
		}
		
		
		/// <summary>
		/// Called once when each stage ends. It adds this stage's correct and unrelated counts to
		/// the running totals and stores the per-stage figures. Percentages are out of five words
		/// and are stored as strings: 3 correct gives (3 / 5.0) * 100 = "60". Only the final stage
		/// computes the overall percentages, out of 15.
		/// </summary>
		private void WriteResults()
		{
			resultsData.overallCorrect += correctAnswersThisStage;
			resultsData.overallUnrelated += unrelatedAnswersThisStage;
			
			resultsData.wordsPerStage = 5;
			
			switch(currentStage)
			{
				case 0:
					resultsData.stage1Correct				= correctAnswersThisStage;
					resultsData.stage1CorrectPercentage		= ((correctAnswersThisStage / 5.0f) * 100).ToString();
					resultsData.stage1Similar				= similarAnswersThisStage;
					resultsData.stage1SimilarPercentage		= ((similarAnswersThisStage / 5.0f) * 100).ToString();
					break;
				case 1:
					resultsData.stage2Correct				= correctAnswersThisStage;
					resultsData.stage2CorrectPercentage		= ((correctAnswersThisStage / 5.0f) * 100).ToString();
					break;
				case 2:
					resultsData.stage3Correct				= correctAnswersThisStage;
					resultsData.stage3CorrectPercentage		= ((correctAnswersThisStage / 5.0f) * 100).ToString();
					resultsData.overallCorrectPercentage	= ((resultsData.overallCorrect / 15.0f) * 100).ToString();
					resultsData.overallUnrelatedPercentage	= ((resultsData.overallUnrelated / 15.0f) * 100).ToString();
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Debug view that splits the JSON results on commas and shows one fragment per row in a
		/// scroll view. At 1000x600 the font is 1000 / 50 = 20 and rows sit 600 / 20 = 30 pixels
		/// apart. The content height allows two extra rows.
		/// </summary>
		void DrawSummary()
		{
			float yPos = 0;
			float xPos = 0;
			float fontSize = (int)(Screen.width/50f);
			
			GUI.skin.label.fontSize = (int)fontSize;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color	= Color.white;
			
			string[] lines = insightData.Split(',');
			
			scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.75f), scrollPosition, 
				new Rect(0, 0, Screen.width * 0.6f, (lines.Length + 2) * (Screen.height / fontSize)));
			
			foreach(string dataLines in lines)
			{
				GUI.Label(new Rect(xPos, Screen.height * 0.05f + yPos, Screen.width * 0.75f, Screen.height / (fontSize/2)), dataLines);
				yPos += (Screen.height / fontSize);
			}
			GUI.EndScrollView();
		}
		
		/// <summary>
		/// Swaps each position with a random position anywhere in the list, so the stage 0 choices
		/// and the stage 1 and 2 grids do not appear in a fixed order.
		/// </summary>
		void ShuffleAnswerList()
		{
			for(int i = 0; i < answerList.Count; i++)
			{
				int randIndex = UnityEngine.Random.Range(0, answerList.Count);
				
				ToggleAnswer tmp = answerList[i];
				answerList[i] = answerList[randIndex];
				answerList[randIndex] = tmp;
			}
		}
		
		/// <summary>
		/// Clears every toggle and resets the selection count, so the counts and flags stay in
		/// step.
		/// </summary>
		void DeselectAnswers()
		{
			for(int i = 0; i < answerList.Count; i++)
			{
				answerList[i].selected = false;
			}
			answersChosen = 0;
		}


		/// <summary>
		/// Recounts the selected toggles for stages 1 and 2 by variation, and does nothing but zero
		/// the counters in stage 0. Stage word indices are distinct, so each selected answer
		/// matches at most once. For example, four selected Word entries and one Unrelated give
		/// correct 4 and unrelated 1.
		/// </summary>
		private void CalcStageAnswerStats()
		{
			correctAnswersThisStage = 0;
			unrelatedAnswersThisStage = 0;
			similarAnswersThisStage = 0;
			if(currentStage > 0)
			{
				foreach(ToggleAnswer answer in answerList)
				{
					for(int i = 0; i < stageIndices[currentStage].Count; i++)
					{
						if(answer.wordIndex == stageIndices[currentStage][i] && answer.selected)
						{
							switch(answer.variation)
							{
								case WordTypes.Word:
									correctAnswersThisStage++;
									break;
								case WordTypes.Unrelated:
									unrelatedAnswersThisStage++;
									break;
								case WordTypes.Similar:
									similarAnswersThisStage++;
									break;
								default:
									break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Handles the timed and non-drawing transitions. Setup prepares a stage and moves to Info.
		/// Observation plays or steps through words after the countdown. Results sends data once
		/// and then waits, and Finish hands control back to the launcher.
		/// </summary>
		void Update()
		{
			switch(internalState)
			{
				case InternalState.Setup:
				{
					//set some demo randomness
					int pastIndex = -1;
					// Each demo slot is redrawn until it differs from the one just before it. This
					// keeps neighbouring demo answers apart, but the first and third may still
					// match.
					for(int i = 0; i < 3; i++)
					{
						do{
						demoAnswerIndices[i] = new KeyValuePair<int, int>(i, UnityEngine.Random.Range(0, currentStage == 0 ? singleAnswerRects.Count : answerRects.Count));
						}
						while(demoAnswerIndices[i].Value == pastIndex);
						pastIndex = demoAnswerIndices[i].Value;
					}
					//set audio load and release
					for(int j = 0; j < 3; j++)
					{
						for(int i = 0; i < 5; i++)
						{
							if(j != currentStage)
							{
								if(wordsList[stageIndices[j][i]].AudioLoaded)
								{
									wordsList[stageIndices[j][i]].ReleaseAudioClip();
								}
							}
							else
							{
								if(!wordsList[stageIndices[j][i]].AudioLoaded)
								{
									wordsList[stageIndices[j][i]].LoadAudioClip();
								}
							}
						}
					}
										
					//STAGE SETUP
					if(currentStage == 0)
					{
						answersRequired = 1;
						answerList.Clear();
						for(int i = 0; i < 5; i++)
						{
							int wordIndex = stageIndices[currentStage][i];
							
							answerList.Add(new ToggleAnswer(wordIndex, WordTypes.Word));
							answerList.Add(new ToggleAnswer(wordIndex, WordTypes.Unrelated));
						}
					}
					else
					{
						answersRequired = 5;
						answerList.Clear();
						// Stages 1 and 2 offer the Word and Unrelated forms of all five words,
						// shuffled into ten cells.
						for(int i = 0; i < 5; i++)
						{
							int wordIndex = stageIndices[currentStage][i];
							
							answerList.Add(new ToggleAnswer(wordIndex, WordTypes.Word));
							answerList.Add(new ToggleAnswer(wordIndex, WordTypes.Unrelated));
						}
						ShuffleAnswerList();
					}

					playedAudio =  false;
					// Only the correct counter is zeroed here; the unrelated and similar counters
					// are zeroed by CalcStageAnswerStats.
					correctAnswersThisStage = 0;
					
					internalState = InternalState.Info;
					
					mainCamera.cullingMask = ~LayerMask.NameToLayer("demo");
					mainCamera.cullingMask |= 1; 
					
					//start the demo
					demoPointerLaunched = false;
					SetDemoMode(true);
					
					screenInit = false;
					ResetInstructionsScreen();
					break;
				}
				case InternalState.Observation:
				{
					// Nothing here runs until DrawCountdownScreen returns true.
					if(DrawCountdownScreen())
					{
						if(currentStage == 0 || currentStage == 2)//play an audio clip in stage 1 and 3
						{
							
							if(!playedAudio)
							{
								// Plays the current word's clip once; wordIndex picks it from this
								// stage's five indices.
								waveformSource.clip = wordsList[stageIndices[currentStage][wordIndex]].GetAudioClip();
								waveformSource.Play();
								playedAudio = true;
							}
							if(Time.time > waitTimer)
							{
								// Stage 0 moves to Answer after each word with a 5-second limit
								// and three shuffled choices: the word, its similar form and its
								// unrelated form.
								if(currentStage == 0)//in stage 1 three words respond, go straight to answer state
								{
									internalState = InternalState.Answer;
									finished = false;
									answerTimer = Time.time + 5;
									
									answerList.Clear();
									int stageWordIndex = stageIndices[currentStage][wordIndex];
									
									answerList.Add(new ToggleAnswer(stageWordIndex, WordTypes.Word));
									answerList.Add(new ToggleAnswer(stageWordIndex, WordTypes.Similar));
									answerList.Add(new ToggleAnswer(stageWordIndex, WordTypes.Unrelated));
									
									ShuffleAnswerList();
								}
								else//in stage 3 play 5 clips
								{
									// Stage 2 plays the next clip two seconds after the previous
									// deadline; after the fifth it opens the answer grid for 120
									// seconds.
									waitTimer = Time.time + 2f;
									playedAudio = false;
									if(++wordIndex >= 5)
									{
										wordIndex = 0;
										internalState = InternalState.Answer;
										finished = false;
										answerTimer = Time.time + 120;
									}
								}
							}
						}
						else
						{
							// Stage 1 shows each word (drawn in DoGUI) for two seconds with a
							// swish, then opens the answer grid after the fifth.
							if(Time.time > waitTimer)
							{
								waitTimer = Time.time + 2f;
								
								if(++wordIndex >= 5)
								{
									wordIndex = 0;
									finished = false;
									internalState = InternalState.Answer;
									answerTimer = Time.time + 120;
								}
								PlaySound(swish, UnityEngine.Random.Range(0.95f, 1.1f));
							}
						}
					}
					
					break;
				}
				case InternalState.Results:
				{
					// The first Results frame serializes resultsData and starts the send
					// coroutine; later frames wait for sending and any sound to end.
					if(!hasSentData)
					{
						resultsData.feedbackPositive = this.feedbackPositive.ToString();
						
						insightData = JsonMapper.ToJson(resultsData);
	
						StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(insightData,
						"WordRecognitionJr",
						"1.0"));
						hasSentData = true;
					}
					else
					{
						if(!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying())
						{
							internalState = (debugEnabled == false)?InternalState.Finish:InternalState.Summary;
						}
					}
					break;
				}
				case InternalState.Finish:
				{
					// Blank keeps the screen black after the fade; the launcher counters are
					// raised so the next assessment can load.
					internalState = InternalState.Blank;
					Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
					Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
					insightProgress++;
					StartScreenFade(Color.black, 1, 0, 1);
					break;
				}
				default:
					break;
			}
		}
		
		/// <summary>
		/// Draws the remaining answer time as a fraction of the stage's full limit; in stage 1, 30
		/// seconds left gives 30 / 120 = 0.25.
		/// </summary>
		public void DrawStageTimer(Rect outer)
		{
			float reloadTime = 5;
			if(currentStage > 0)
			{
				reloadTime = 120;
			}
			float percentage	= (answerTimer - Time.time) / reloadTime;
			DrawTimer(outer, percentage, Color.green);
		}
		
		/// <summary>
		/// Draws the current state and handles its input; Answer, Info, Feedback and Summary all
		/// change internalState from here.
		/// </summary>
		public override void DoGUI()
		{
			if(Debug.isDebugBuild)
			{
				// The debug Skip button jumps straight to Finish, so Results is never reached and
				// no data is sent.
				if(GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}
			
			// Rebuilds the layout when the screen width changes or screenInit is false. The grid
			// area keeps 10% side margins, starts 20% down the display and is 55% of its height.
			if(screenBounds.width == 0 || screenBounds.width != Screen.width || !screenInit)
			{
				screenBounds = new Rect(0, 0, Screen.width, Screen.height);
				CreateAnswerRects(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.1f, visibleDisplayRect.y + visibleDisplayRect.height * 0.2f, visibleDisplayRect.width - (visibleDisplayRect.width * 0.2f), visibleDisplayRect.height * 0.55f));
			}
			
			GUI.skin = skin;
			switch(internalState)
			{
				case InternalState.Info:
				{
					demoWaveform.GetComponent<GUITexture>().enabled = false;
					// The animated demo runs only while the last instruction screen for this stage
					// is showing.
					if(currentInstructionScreen == insights[currentStage].instructionScreen.Count - 1)
					{
						switch(demoState)
						{
							case 0://pause for effect
							{
								// Waits one second of accumulated frame time, then starts the
								// first demo step with a 2.5-second display.
								if(startDemoPause >= 1f)
								{
									demoState++;
									demoTimer = Time.time + 2.5f;
									demoPointerLaunched = false;
									
									playedAudio = false;
								}
								else
								{
									startDemoPause += Time.deltaTime;
								}
								break;
							}
							case 1://audio or words appear
							{
								// Stages 0 and 2 demonstrate with audio and a waveform; stage 1
								// shows the demo word as text instead.
								if(currentStage != 1)
								{
									DrawLogoHeader(new Rect(demoRect.x, demoRect.y + demoRect.width * 0.2f, 0, demoRect.height * 0.1f), string.Empty);
									Color waveColor = new Color(1, 1, 1, 1);
								
									if(waveformSource.isPlaying)
									{
										waveColor.a = 1;
									}
									GUI.color = waveColor;
								
									Rect wordBox		= new Rect(demoRect.x + demoRect.width * 0.1f, demoRect.y, demoRect.width * 0.8f, demoRect.height);
									DrawTexture(visibleDisplayRect, computerTex, 1.25f, ScaleMode.ScaleToFit);
									
									demoWaveform.GetComponent<GUITexture>().enabled = true;
									demoWaveform.transform.localScale = Vector3.one;
									demoWaveform.transform.localPosition = Vector3.zero;
									demoWaveform.GetComponent<GUITexture>().pixelInset = new Rect(visibleDisplayRect.width * 0.75f - (screenSize.height * 0.1125f), visibleDisplayRect.height * 0.8f, 
										visibleDisplayRect.width * -0.5f + screenSize.height * 0.15f, visibleDisplayRect.height * -0.4f);
									
									Rect tmp = new Rect(demoRect.x, demoRect.y + demoRect.height * 0.025f, demoRect.width * 0.2f , demoRect.height * 0.125f);
									DrawTitleLeft(tmp, (demoIndex + 1).ToString(), 0.75f);
									if(!playedAudio && demoIndex < 3)
									{
										demoformSource.clip = demoClips[demoIndex];
										demoformSource.Play();
										playedAudio = true;
									}
								}
								else
								{
									GUIStyle gsTmp = GUI.skin.GetStyle("RedButton");
									gsTmp.fontSize = (int)(demoRect.width * 0.075f);
									gsTmp.alignment = TextAnchor.MiddleCenter;
									Rect demoBox		= new Rect(demoRect.x - (demoRect.width * 0.05f), demoRect.y - (demoRect.height * 0.05f), demoRect.width, demoRect.height);
									if(demoIndex < 3)
									{
										GUI.DrawTexture(new Rect(visibleDisplayRect.x - (visibleDisplayRect.width * 0), 
											visibleDisplayRect.y - (visibleDisplayRect.height * 0), 
											visibleDisplayRect.width * 1, 
											visibleDisplayRect.height * 1), computerTex, ScaleMode.ScaleToFit); //if scale is used here need to be fixed on mobile device
										
										GUI.DrawTexture(new Rect(visibleDisplayRect.x + visibleDisplayRect.width * 0.08f, 
											visibleDisplayRect.y + visibleDisplayRect.height * 0.06f, 
											visibleDisplayRect.width * 0.725f, 
											visibleDisplayRect.height * 0.725f), computerScreenTex, ScaleMode.ScaleToFit); //if scale is used here need to be fixed on mobile device
										
										GUI.Label(demoBox, demoText[demoIndex, 0], "RedButton");
									}
									else
									{
										GUI.Label(demoBox, "NO WORD", "RedButton");
									}
								}
								if(Time.time > demoTimer)
								{
									// Stage 0 goes to the pointer step after each demo word and
									// picks a random row 0..2. Later stages first show all three
									// demo words two seconds apart, then point at the first demo
									// slot.
									if(currentStage == 0)
									{
										demoState++;
										demoPointerLaunched = false;
										
										demoAnswerIndex = UnityEngine.Random.Range(0, 3);
										
										demoTimer = Time.time + 2;
									}
									else
									{
										if(++demoIndex > 2)
										{
											demoState++;
											demoPointerLaunched = false;
											demoIndex = 0;
											demoAnswerIndex = demoAnswerIndices[demoIndex].Value;
										}
										else
										{
											playedAudio = false;
										}
										demoTimer = Time.time + 2;
									}
								}
								break;
							}
							case 2:
							{
								demoWaveform.GetComponent<GUITexture>().enabled = false;
								DrawToggleAnswers(demoAnswerIndex);
								// The cursor is launched once, from the middle of demoRect to the
								// centre of the chosen answer slot.
								if(!demoPointerLaunched)
								{
									Vector2 dest = Vector2.zero;
									if(currentStage == 0)
									{
										dest = new Vector2(visibleDisplayRect.x + visibleDisplayRect.width * 0.5f, 
											singleAnswerRects[demoAnswerIndex].y + singleAnswerRects[demoAnswerIndex].height * 0.5f);
									}
									else
									{
										dest = new Vector2(answerRects[demoAnswerIndex].x + answerRects[demoAnswerIndex].width * 0.5f, 
											answerRects[demoAnswerIndex].y + answerRects[demoAnswerIndex].height * 0.5f);
									}
									Debug.Log("Launching Pointer: " + demoAnswerIndex.ToString());
									StartCursorMovement(new Vector2(demoRect.x + demoRect.width * 0.5f, demoRect.y + demoRect.height * 0.5f),
														dest, 0.5f);
									demoPointerLaunched = true;
								}
								// Stages 1 and 2 point at the three demo slots in turn and then
								// pause. Stage 0 returns to step 0 for the next demo word;
								// startDemoPause is still at least 1 there, so the next word
								// starts at once.
								if(demoCursorState == CursorState.Finished && demoPointerLaunched)
								{
									if(currentStage > 0)
									{
										if(++demoIndex > 2)
										{
											demoState++;
											demoTimer = Time.time + 2;
											demoIndex = 0;
											playedAudio = false;
										}
										else
										{
											demoPointerLaunched = false;
											demoAnswerIndex = demoAnswerIndices[demoIndex].Value;
										}
									}
									else
									{
										if(++demoIndex > 2)
										{
											demoIndex = 0;
										
											demoState++;
										}
										else
										{
											demoState = 0;
										}
										
										playedAudio = false;
									}
								}
								break;
							}
							case 3:
							{
								// After the pause the demo starts over, so it loops until the
								// instructions are dismissed.
								if(Time.time > demoTimer)
								{
									demoState = 0;
								}
								break;
							}
						}
					}
					
					// Leaving the instructions restarts the countdown, turns off demo mode and
					// gives the first word a six-second deadline.
					if(DrawInstructionsScreen(currentStage, null))
					{
						countdownCount = 4;
						countdownTimer = 0;
						playedGoSound = false;
						
						startDemoPause = 0;
						
						internalState = InternalState.Observation;
						waitTimer = Time.time + 2 + 4;
						
						// Answer cells now span the full screen width starting 10% down, replacing
						// the demo layout.
						CreateAnswerRects(new Rect(0, Screen.height * 0.1f, Screen.width, Screen.height * 0.65f));
						
						mainCamera.cullingMask |= LayerMask.NameToLayer("demo");
						mainCamera.cullingMask |= 1; 
						playedAudio = false;
						SetDemoMode(false);
						
						screenInit = false;
						
						demoState = 0;
						demoAnswerIndex = 0;
					}
					break;
				}
				case InternalState.Observation:
				{
					demoWaveform.GetComponent<GUITexture>().enabled = false;
					DrawLogoHeader(new Rect(0, Screen.width * 0.2f, 0, Screen.height * 0.1f), string.Empty);
					
					// Stages 0 and 2 show the waveform and the word number, which is wordIndex +
					// 1.
					if(currentStage == 0 || currentStage == 2)
					{
						Color waveColor = new Color(1, 1, 1, 1);
						
						if(waveformSource.isPlaying)
						{
							waveColor.a = 1;
						}
						GUITexture texture = drawWaveform.GetComponent<GUITexture>();
						
						texture.enabled = true;
						drawWaveform.transform.localScale = Vector3.one;
						drawWaveform.transform.localPosition = Vector3.zero;
						drawWaveform.GetComponent<GUITexture>().pixelInset = new Rect(visibleDisplayRect.width * 0.72f - (screenSize.height * 0.125f), visibleDisplayRect.height * 0.8f, 
							visibleDisplayRect.width * -0.5f + screenSize.height * 0.15f, visibleDisplayRect.height * -0.4f);
						
						GUI.color = waveColor;
						Rect wordBox = new Rect(Screen.width * 0.1f, 0, Screen.width * 0.8f, Screen.height);
						
						DrawTexture(visibleDisplayRect, computerTex, 1.25f, ScaleMode.ScaleToFit);
						
						Rect tmp = new Rect(0, Screen.height * 0.025f, Screen.width * 0.2f , Screen.height * 0.125f);
						DrawTitleLeft(tmp, (wordIndex + 1).ToString(), 0.75f);
					}
					if(currentStage == 1)
					{
						if(!demoMode){
							DrawTexture(visibleDisplayRect, computerTex, 1.25f, ScaleMode.ScaleToFit);
						
							GUI.DrawTexture(new Rect(visibleDisplayRect.x - (visibleDisplayRect.width * 0.05f), visibleDisplayRect.y - (visibleDisplayRect.height * 0.075f), visibleDisplayRect.width * 0.9925f, visibleDisplayRect.height * 0.925f), computerScreenTex, ScaleMode.ScaleToFit);
						
							GUI.skin.label.fontSize = (int)(visibleDisplayRect.width / answerRects[0].width * 7);
							GUI.color = Color.green;
							GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *18.75f);
							GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *18.75f);
						}else{
							GUI.color = Color.green;
							GUI.skin.GetStyle("RedButton").fontSize = (int)(demoRect.width /100 *3.75f);
							GUI.skin.GetStyle("RedButtonInverse").fontSize = (int)(demoRect.width /100 *3.75f);
						}
						Rect word		= new Rect(0, 0, Screen.width * 0.9f, Screen.height * 0.8f);
					
						// Stage 1 shows the current word's text from slot 0 only after the
						// countdown.
						if(DrawCountdownScreen())
						{
							GUI.Label(word, wordsList[stageIndices[currentStage][wordIndex]][0], "RedButton");
						}
					}
					
					
					if(!DrawCountdownScreen())
					{
						DrawCountdownGUI();
					}
					
					break;
				}
				case InternalState.Answer:
				{
					drawWaveform.GetComponent<GUITexture>().enabled = false;
					DrawToggleAnswers();
					
					int toggledIndex = -1;
					Vector2 mousePosition = Vector2.zero;
					if(currentStage > 0)
					{
						DrawProgressBar(new Rect(Screen.width * 0.20f, Screen.height * 0.85f, Screen.width * 0.60f, Screen.height * 0.075f), answersChosen, answersRequired, Color.green);
					}
				
					// An invisible button over the top 85% of the screen, or the space key,
					// registers a press. Input coordinates have y measured from the bottom, so y
					// is flipped: at a height of 600, an Input y of 100 becomes 500.
					if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height * 0.85f), string.Empty) || (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Space))
					{
						mousePosition.x = Input.mousePosition.x;
						mousePosition.y = Screen.height - Input.mousePosition.y;
						for(int i = 0; i < answerList.Count; i++)
						{
							// Stage 0 tests the three single-answer rows and later stages test the
							// ten grid cells; answerList has 3 or 10 entries to match.
							if((currentStage == 0 && singleAnswerRects[i].Contains(mousePosition)) ||
								(currentStage > 0 && answerRects[i].Contains(mousePosition)))
							{
								toggledIndex = i;
						
								break;
							}
						}
						if(toggledIndex >= 0)
						{
							PlaySound(click, 1f);
							// At the limit, a click on an unselected answer returns from DoGUI at
							// once, skipping the timer and the completion checks for that frame.
							if(answersChosen >= answersRequired && !answerList[toggledIndex].selected)
							{
								return;//return if answers required have been selected, disable potential mid-clicks
							}
						
							answerList[toggledIndex].selected = !answerList[toggledIndex].selected;
							answersChosen += answerList[toggledIndex].selected ? 1 : -1;
						
							//track variations
							if(currentStage == 0 && answerList[toggledIndex].wordIndex == stageIndices[currentStage][wordIndex])
							{
								if(answerList[toggledIndex].variation == WordTypes.Word)
								{
									correctAnswersThisStage++;
								}
								else if(answerList[toggledIndex].variation == WordTypes.Unrelated)
								{
									unrelatedAnswersThisStage++;
								}
								else if(answerList[toggledIndex].variation == WordTypes.Similar)
								{
									similarAnswersThisStage++;
								}
							}
						}
					}
					
					DrawStageTimer(new Rect(Screen.width * 0.2f, Screen.height * 0.07f, Screen.width * 0.6f, Screen.height * 0.1f));
					
					if(answersChosen >= answersRequired)
					{
						// In stage 0 a single selection finishes the word at once.
						if(currentStage == 0)//this is set only when an answer button has been pressed which is the same as the continue for mobile
						{
							finished = true;
						}
						else
						{
							Rect tmp = new Rect(Screen.width * 0.425f, Screen.height - Screen.height * 0.265f, 
								Screen.width * 0.15f, Screen.height * 0.125f);
							GUI.Box(tmp, "Finish", "InsightWhiteButtonSmall");
							// mousePosition is non-zero only in a frame where the full-screen
							// button fired, so Finish responds only to clicks inside both this box
							// and that button.
							if(tmp.Contains(mousePosition))
							{
								PlaySound(click, 1f);
								finished = true;
							}
						}
					}
					
					// A time-out advances just like a confirmed answer, and any answers not picked
					// count for nothing.
					if(finished || Time.time > answerTimer)
					{
						if(currentStage == 0)
						{
							// After the fifth stage 0 word, results are written and stage 1 begins
							// at Setup; otherwise the next word plays after two seconds.
							if(++wordIndex >= 5)
							{
								WriteResults();
								
								currentStage++;
								wordIndex = 0;
								internalState = InternalState.Setup;
								answersChosen = 0;
							}
							else
							{
								internalState = InternalState.Observation;
								waitTimer = Time.time + 2;
								playedAudio = false;
								answersChosen = 0;
							}
						}
						else
						{
							//prepare stage results per new stage implementation
							CalcStageAnswerStats();
							
							WriteResults();
							
							// After the third stage, currentStage goes back to 0 and feedback is
							// collected; otherwise the next stage is set up.
							if(++currentStage >= 3)
							{
								currentStage = 0;
								internalState = InternalState.Feedback;
								answersChosen = 0;
							}
							else
							{
								internalState = InternalState.Setup;
								wordIndex = 0;
								playedAudio = false;
								
								answersChosen = 0;
								waitTimer = Time.time + 2;
							}
						}
					}
					
					break;
				}
				
				case InternalState.Feedback:
				{
					// When getFeedback is false, the answer is recorded as positive without
					// asking.
					if(getFeedback)
					{
						GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						
						GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");
						if(GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.Results;
						}
						if(GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}
					else
					{
						feedbackPositive = true;
						internalState = InternalState.Results;
					}
					break;
				}
				case InternalState.Summary:
				{
					// The summary waits for a full-screen click or Space before finishing; outside
					// debug builds it goes straight to Finish.
					if(debugEnabled)
					{
						DrawSummary();
						
						if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty) || Input.GetKeyDown(KeyCode.Space))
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
					// Once the fade is done, the screen is filled black until the next scene
					// loads.
					if(!fadingScreen)
					{
						FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);
					}
					break;
				}
			}
		}
					
		/// <summary>
		/// Writes to the log only in debug builds.
		/// </summary>
		void Message(string text)
		{
			if(debugEnabled)
			{
				Debug.Log(text);
			}
		}
		
		/// <summary>
		/// The usual path is Setup, Info, Observation, Answer, then back to Observation or Setup,
		/// and finally Feedback, Results, Summary or Finish, and Blank.
		/// </summary>
		public enum InternalState
		{
			Setup,
			Info,
			Audio,
			Observation,
			Answer,
			Feedback,
			Results,
			Summary,
			Finish,
			Blank
		}
		
		/// <summary>
		/// The first three values, 0..2, double as column indices into WordObject. Misspelling is
		/// 3, so the indexer would return "OUTOFBOUNDS" for it.
		/// </summary>
		public enum WordTypes
		{
			Word,
			Similar,
			Unrelated,
			Misspelling
		}
		
		/// <summary>
		/// One choice on screen: which word, which of its forms, and whether the user has selected
		/// it.
		/// </summary>
		public class ToggleAnswer
		{
			public int wordIndex;
			public WordTypes variation;
			public bool selected;
			
			public ToggleAnswer(int wordIndex, WordTypes variation)
			{
				this.wordIndex = wordIndex;
				this.variation = variation;
				this.selected = false;
			}
		}
		
		/// <summary>
		/// JsonMapper serializes these public fields as the result payload; percentages are kept as
		/// strings.
		/// </summary>
		public class ResultsData
		{
			public int		overallCorrect;
			public string	overallCorrectPercentage;
			
			public int		stage1Correct;
			public string	stage1CorrectPercentage;
			public int		stage1Similar;
			public string	stage1SimilarPercentage;

			public int		stage2Correct;
			public string	stage2CorrectPercentage;
			
			public int		stage3Correct;
			public string	stage3CorrectPercentage;
			
			public int		wordsPerStage;
			
			public int		overallUnrelated;
			public string	overallUnrelatedPercentage;
			
			public string	feedbackPositive;
		}
		
		/// <summary>
		/// Holds one line of the word file (word, similar form, unrelated form) and the spoken clip
		/// of the word, loaded on demand.
		/// </summary>
		public class WordObject
		{
			private string[] words = new string[3];
			
			private AudioClip audioClip;
			
			private bool audioLoaded;

			public WordObject()
			{
				for(int i = 0; i < 3; i++)
				{
					words[i] = string.Empty;
				}
				
				audioLoaded = false;
			}
			
			public bool AudioLoaded {get{return audioLoaded;}}
			
			/// <summary>
			/// Writes to index 3 or above are ignored, and reads there return "OUTOFBOUNDS"; a
			/// negative index still throws.
			/// </summary>
			public string this[int i]
			{
				set
				{
					if(i < 3)
					{
						words[i] = value;
					}
				}
				
				get
				{
					return i < 3 ? words[i] : "OUTOFBOUNDS";
				}
			}
			
			/// <summary>
			/// Loads the clip named after slot 0. It returns true only if the resource was found,
			/// and an empty word leaves the state unchanged.
			/// </summary>
			public bool LoadAudioClip()
			{
				if(words[0] != string.Empty) 
				{
					string path = "Insight_Assets/Audio/SpokenWords/" + words[0];

					audioClip = Resources.Load(path) as AudioClip;
					if(audioClip) 
					{
						audioLoaded = true;
					}
				}
				return audioLoaded;
			}
			
			/// <summary>
			/// Unloads the clip if one was loaded and returns the new loaded flag, which is false
			/// whenever a clip was released.
			/// </summary>
			public bool ReleaseAudioClip()
			{
				if(AudioLoaded)
				{
					Resources.UnloadAsset(audioClip);
					audioLoaded = false;
				}
				return audioLoaded;
			}
			
			/// <summary>
			/// Returns the last loaded clip reference, or null if none was ever loaded.
			/// </summary>
			public AudioClip GetAudioClip()
			{
				return audioClip;
			}
		}
	}
}
