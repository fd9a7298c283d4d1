/*
 * Runs a three-stage word recognition assessment as a state machine split between Update, which
 * does the steps that draw nothing, and DoGUI, which draws each screen and reads clicks. Start
 * loads a tab-separated word list, shuffles its row indices and gives each stage its own block of
 * ten words. Each stage then passes through Setup (audio loading and answer cells), Info
 * (instructions with an animated demo), Observation (words played as audio or shown as text) and
 * Answer (picking cells before a timer runs out). Stage 0 repeats Observation and Answer for each
 * word with three choices, while stages 1 and 2 present all ten words first and then ask for ten
 * picks from a grid of twenty. Scores go into a ResultsData object after every stage; the Results
 * step sends it once as JSON through the launcher before Finish advances the launcher's counters.
 */
using System.IO;
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Insight_Launcher;
// Class definition

namespace Insight_WordRecognition
{
	/// <summary>
	/// Derives from InsightBase and uses several members that class supplies, such as demoMode,
	/// demoRect, the demo timers and the drawing helpers. Start and Update are Unity message
	/// methods, and DoGUI overrides the base class's GUI method. The shared fields carry the state
	/// between them from frame to frame.
	/// </summary>
	public class Insight_WordRecognition : InsightBase
	{
		/// <summary>
		/// Each member's integer value doubles as a column into a WordObject: Word reads column 0,
		/// Similar column 1 and Unrelated column 2. Misspelling has value 3, which the indexer maps
		/// to its out-of-range string.
		/// </summary>
		public enum WordTypes
		{
			Word,
			Similar,
			Unrelated,
			Misspelling
		}
		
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
		/// Start overwrites this with Debug.isDebugBuild; when it is true, Results leads to the
		/// Summary screen instead of going straight to Finish.
		/// </summary>
		public bool debugEnabled = false;
		public InternalState internalState = InternalState.Setup;
		
		/// <summary>
		/// Number of picks needed before a stage can end: Setup sets it to 1 for stage 0 and to 10
		/// for stages 1 and 2.
		/// </summary>
		public int answersRequired = 1;
		/// <summary>
		/// Position 0..9 within the current stage's ten words. Observation and the stage 0 Answer
		/// step advance it and reset it to 0 when it reaches 10.
		/// </summary>
		public int wordIndex = 0;
		/// <summary>
		/// Number of valid rows kept by LoadWordList; CreateShuffledIndices permutes the indices
		/// 0..wordCount-1.
		/// </summary>
		private int wordCount = 0;
		/// <summary>
		/// Time.time deadline for the next word step in Observation; each advance sets it 2 s
		/// ahead.
		/// </summary>
		private float waitTimer = 0.0f;
		/// <summary>
		/// Time.time deadline for the Answer step: 5 s per word in stage 0, and 120 s for the whole
		/// list in stages 1 and 2. DrawStageTimer shows the time left.
		/// </summary>
		private float answerTimer = 0.0f;
		/// <summary>
		/// Makes sure each word's clip is started only once; it is cleared whenever a new word or
		/// demo word should sound.
		/// </summary>
		private bool playedAudio = false;
		private bool feedbackPositive = true;
		
		private Texture speechBubble = null;

		// Word list as arrays of type then three equivalent words
		private string[,] demoText = new string[,]
		{{"circuit", "talisman", "opal"},
			{"glasses", "bubble", "octopus"},
			{"paper", "lapel", "pantry"}
		};
		
		/// <summary>
		/// Holds one entry per valid line of the word file, in file order; stageIndices and
		/// ToggleAnswer.wordIndex index into this list.
		/// </summary>
		private List<WordObject> wordsList = new List<WordObject>();
		/// <summary>
		/// Holds one row of three words and, once loaded, the spoken clip for the first word. Setup
		/// loads clips for the current stage only and releases the clips of the other stages.
		/// </summary>
		public class WordObject
		{
			private string[] words = new string[3];
			private AudioClip audioClip = null;
			private bool audioLoaded = false;
			public bool AudioLoaded{get{return audioLoaded;}}
			
			public WordObject ()
			{
				for (int j = 0; j < 3; j++)
				{
					words [j] = string.Empty;
				}
				
				audioLoaded = false;
			}
			
			/// <summary>
			/// Indexes 0..2 read and write the word columns. Reads at 3 or above return the literal
			/// "OUTOFBOUNDS", and writes there are dropped; a negative index is not caught and
			/// throws from the array.
			/// </summary>
			public string this [int i] {
				get {
					// This get handles self[x]. This is a getter method for accessing the member data via index
					if (i < 3) {
						return words [i];
					} else {
						return "OUTOFBOUNDS";
					}
				}
				set {
					if (i < 3) {
						words [i] = value;
					}
				}
			}

			/// <summary>
			/// Builds the resource path from column 0, so a row starting with "cat" would load
			/// Insight_Assets/Audio/SpokenWords/cat. An empty first word or a missing resource
			/// leaves audioLoaded false, and the return value reports whether a clip is now held.
			/// </summary>
			public bool LoadAudioClip ()
			{
				if (words[0] != string.Empty)
				{
					string reference = "Insight_Assets/Audio/SpokenWords/"+words[0];
					audioClip = Resources.Load (reference) as AudioClip;
					if (audioClip)
					{
						audioLoaded = true;
					}
				}
				
				return audioLoaded;
			}
			
			/// <summary>
			/// Unloads only a clip that this object loaded; audioLoaded ends false in both
			/// branches, so the return value is false.
			/// </summary>
			public bool ReleaseAudioClip ()
			{
				if (AudioLoaded)
				{
					Resources.UnloadAsset (audioClip);
					audioLoaded = false;	
				}
				return audioLoaded;
			}
			
			public AudioClip GetAudioClip ()
			{
				return audioClip;
			}
		};

		/// <summary>
		/// Three blocks of ten distinct word indices, one block per stage, filled by
		/// CreateShuffledIndices; Start must create the lists before that call.
		/// </summary>
		private List<int>[] stageIndices = new List<int>[3];
		public int currentStage = 0;
		/// <summary>
		/// Number of toggles currently selected. A pick adds one, a deselect subtracts one, and
		/// every stage transition sets it back to 0.
		/// </summary>
		public int answersChosen = 0;
		/// <summary>
		/// Stage 0 adds to these counters on each pick in DoGUI, while stages 1 and 2 recount them
		/// from the selections in CalcStageAnswerStats. WriteResults copies them into resultsData.
		/// </summary>
		private int correctAnswersThisStage = 0;
		private int unrelatedAnswersThisStage = 0;
		private int similarAnswersThisStage = 0;
		/// <summary>
		/// Set 0.5 s after a pick. The stage 0 Answer step waits for it to pass, darkening the
		/// display in the meantime, before moving to the next word.
		/// </summary>
		private float buttonClickTimer = 0.0f;

		public DrawWaveform drawWaveform;
		public AudioSource waveformSource;

		/// <summary>
		/// Serialized whole to JSON in the Results step, so every public field becomes a key in the
		/// sent data.
		/// </summary>
		private ResultsData resultsData = new ResultsData();
		/// <summary>
		/// JSON text of resultsData; DrawSummary splits it on commas to list one field per line.
		/// </summary>
		private string insightData = string.Empty;
		private Texture feedbackButtonPositive;
		private Texture feedbackButtonNegative;

		/// <summary>
		/// Screen size last used to build the answer rectangles; a zero or changed width makes
		/// DoGUI rebuild them.
		/// </summary>
		Rect screenBounds = new Rect(0,0,0,0);
		/// <summary>
		/// Cleared whenever demo mode is switched, so that the next DoGUI call rebuilds the
		/// rectangles for the new area.
		/// </summary>
		bool screenInit = false;
		
		/// <summary>
		/// Stops the demo pointer from being relaunched on every GUI pass; it is cleared whenever
		/// the demo should point at a new slot.
		/// </summary>
		bool demoPointerLaunched = false;
		/// <summary>
		/// Set when the Answer step may end: automatically after the single stage 0 pick, or by the
		/// Finish button in stages 1 and 2. It is cleared each time Answer is entered from
		/// Observation.
		/// </summary>
		public bool finished = false;
		
		/// <summary>
		/// Holds one pair per demo word: the key is the demoText row and the value is the answer
		/// slot where that word appears during the demo. Setup redraws the slots for each stage.
		/// </summary>
		KeyValuePair<int, int>[] demoAnswerIndices;
		/// <summary>
		/// Spoken clips for the three demo words, loaded in Start in the same order as the demoText
		/// rows.
		/// </summary>
		AudioClip[] demoClips;
		/// <summary>
		/// Selects which demo word (0..2) is being cued or pointed at on the instructions screen.
		/// </summary>
		int demoIndex = 0;
		int demoAnswerIndex = 0; // index to identify the randomised correct answer element of the demoAnswerIndices array
		
		/// <summary>
		/// One selectable cell: a word row, the column chosen by variation, and whether the player
		/// has picked it.
		/// </summary>
		public class ToggleAnswer
		{
			public int wordIndex;
			public WordTypes variation;
			public bool selected;
			
			public ToggleAnswer (int wordIndex, WordTypes variation)
			{
				this.wordIndex = wordIndex;
				this.variation = variation;
				selected = false;
			}
		};
		
		/// <summary>
		/// Uses plain public fields so that JsonMapper can serialize them. Percentages are stored
		/// as strings from float.ToString, so 5 of 10 becomes "50".
		/// </summary>
		public class ResultsData
		{
			public int overallCorrect;
			public string overallCorrectPercentage;
			public int stage1Correct;
			public string stage1CorrectPercentage;
			public int stage1Similar;
			public string stage1SimilarPercentage;
			public int stage2Correct;
			public string stage2CorrectPercentage;
			public int stage3Correct;
			public string stage3CorrectPercentage;
			public int wordsPerStage;
			public int overallUnrelated;
			public string overallUnrelatedPercentage;
			public string feedbackPositive;
		}
		
		/// <summary>
		/// Vector3.zero converts implicitly to a Vector2 here.
		/// </summary>
		private Vector2 scrollPosition = Vector3.zero;
		
		/// <summary>
		/// Holds the cells for the current display. During Answer in stage 0 it holds three cells
		/// (Word, Similar and Unrelated for one word); otherwise Setup fills twenty, Word and
		/// Unrelated for each of the stage's ten words.
		/// </summary>
		private List<ToggleAnswer> answerList = new List<ToggleAnswer>();
		/// <summary>
		/// Twenty grid cells in row-major order (five rows of four), matched to answerList by
		/// position in stages 1 and 2.
		/// </summary>
		private List<Rect> answerRects = new List<Rect>();
		/// <summary>
		/// Three stacked cells used in stage 0, matched to the first three answerList entries.
		/// </summary>
		private List<Rect> singleAnswerRects = new List<Rect>();

		/// <summary>
		/// Loads assets and the word list, schedules the thirty test words and enters Setup. The
		/// stageIndices lists must exist before CreateShuffledIndices runs, and the
		/// demoAnswerIndices array must exist before Update's first Setup step.
		/// </summary>
		private void Start()
		{
			Init();
			debugEnabled = Debug.isDebugBuild;
			speechBubble = Resources.Load ("Insight_Assets/Textures/SpeechBubble") as Texture;
			feedbackButtonPositive = Resources.Load ("Insight_Assets/Textures/tick") as Texture;
			feedbackButtonNegative = Resources.Load ("Insight_Assets/Textures/cross") as Texture;
			
			demoClips = new AudioClip[3];
			demoClips[0] = Resources.Load ("Insight_Assets/Audio/SpokenWords/circuit") as AudioClip;
			demoClips[1] = Resources.Load ("Insight_Assets/Audio/SpokenWords/glasses") as AudioClip;
			demoClips[2] = Resources.Load ("Insight_Assets/Audio/SpokenWords/paper") as AudioClip;
			
			// Random seed is taken from the current time in ticks.
			UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
			
			string reference = "Insight_Assets/Text/WordRecognition";
			
			
			wordCount = LoadWordList (reference);
			
			// Create word index lists for each stage.
			for (int i = 0; i < 3; i++)
			{
				stageIndices[i] = new List<int>();
			}

			// Set up array of choices and correct index for demo mode
			demoAnswerIndices = new KeyValuePair<int, int>[3];
			
			// Needs at least thirty rows in the word file; see CreateShuffledIndices.
			CreateShuffledIndices ();
			
			CreateAnswerRects (new Rect (demoRect.x, demoRect.x + (demoRect.height*0.1f), demoRect.width, demoRect.height*0.65f));
			
			currentStage = 0;
			
			internalState = InternalState.Setup;
			// hasSentData belongs to the base class; clearing it lets the Results step send the
			// data once.
			hasSentData = false;
			
			StartScreenFade (Color.black, 1.5f, 1.0f, 0.0f);
		}
		
		/// <summary>
		/// Fills singleAnswerRects with three cells and answerRects with twenty cells. Outside demo
		/// mode the three single cells are placed relative to the whole screen, in demo mode
		/// relative to demoRect; the grid always uses the area argument.
		/// </summary>
		private void CreateAnswerRects (Rect area)
		{
			float xMargin = 0.0f;
			float yMargin = 0.0f;
			float width = 0.0f;
			float height = 0.0f;
			
			if (!demoMode)
			{
				singleAnswerRects.Clear();
				// Places three rows at 14.3%, 42.9% and 71.5% of the height, each 14.3% high and
				// half the width, offset by a quarter width so they sit centred.
				singleAnswerRects.Add (new Rect (Screen.width * 0.25f, Screen.height * 0.143f, Screen.width * 0.5f, Screen.height * 0.143f));
				singleAnswerRects.Add (new Rect (Screen.width * 0.25f, Screen.height * 0.429f, Screen.width * 0.5f, Screen.height * 0.143f));
				singleAnswerRects.Add (new Rect (Screen.width * 0.25f, Screen.height * 0.715f, Screen.width * 0.5f, Screen.height * 0.143f));
				
				answerRects.Clear();
				
				// Five horizontal margins bracket four columns and six vertical margins bracket
				// five rows. For a 1000 by 650 area the margins are 25 and 16.25, and the cells
				// are (1000-125)/4 = 218.75 wide and (650-97.5)/5 = 110.5 high.
				xMargin = area.width * 0.025f;
				yMargin = area.height * 0.025f;
				width = ((area.width) - (xMargin*5))/4.0f;
				height = ((area.height) - (yMargin*6))/5.0f;
			}
			else
			{
				singleAnswerRects.Clear();
				singleAnswerRects.Add (new Rect (demoRect.x + demoRect.width * 0.25f, demoRect.y + demoRect.height * 0.143f, demoRect.width * 0.5f, demoRect.height * 0.143f));
				singleAnswerRects.Add (new Rect (demoRect.x + demoRect.width * 0.25f, demoRect.y + demoRect.height * 0.429f, demoRect.width * 0.5f, demoRect.height * 0.143f));
				singleAnswerRects.Add (new Rect (demoRect.x + demoRect.width * 0.25f, demoRect.y + demoRect.height * 0.715f, demoRect.width * 0.5f, demoRect.height * 0.143f));
				
				answerRects.Clear();
				
				xMargin = area.width * 0.025f;
				yMargin = area.height * 0.025f;
				width = ((area.width) - (xMargin*5))/4.0f;
				height = ((area.height) - (yMargin*6))/5.0f;
			}
			
			for (int row = 0; row < 5; row ++)
			{
				for (int col = 0; col < 4; col++)
				{
					// Continuing the 1000 by 650 example with the area at the origin, row 1 column
					// 2 starts at x = 25 + 243.75*2 = 512.5 and y = 16.25 + 126.75 = 143, and its
					// list index is row*4+col = 6.
					float xPos = area.x + xMargin + ((width + xMargin) * col);
					float yPos = area.y + yMargin + ((height + yMargin) * row);
					
					Rect answerRect = new Rect (xPos, yPos, width, height);
					
					answerRects.Add (answerRect);
				}
			}
		}
		
		/// <summary>
		/// Reads a TextAsset from Resources and keeps each non-empty line that splits into exactly
		/// three fields, returning how many rows it kept. Lines with any other field count are
		/// skipped without notice. wordsList is cleared first, so the count equals wordsList.Count.
		/// </summary>
		private int LoadWordList (string wordFilePath)
		{
			wordsList.Clear ();
	 		
			TextAsset assetFile = Resources.Load(wordFilePath) as TextAsset;
			int retVal = 0;
			StringReader sr = null;
			
			sr = new StringReader (assetFile.text);
			
			if (sr == null)
			{
				Debug.Log ("word file not found or is unreadable");
			}
			
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				// Split up the string into a set of three words. In the csv file they are words and synonyms derived from those words and misspellings of the words.
				if (line.Length > 0)
				{
					// Splits on tab only, so a row "a<tab>b<tab>c" gives the three columns that
					// the Word, Similar and Unrelated values read.
					string[] subStrings = line.Split ('\t');
					
					if (subStrings.Length == 3)
					{
						WordObject word = new WordObject();
						
						for (int j = 0; j < 3; j++)
						{
							word[j] = subStrings[j];
						}
						wordsList.Add (word);
						
						retVal++;
					}
				}
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Builds a permutation of all word rows by swapping each position with a random one, then
		/// hands out the first thirty entries as three blocks of ten, so no word is tested in two
		/// stages. With fewer than thirty rows the block fill reads past indexList and throws; rows
		/// beyond the first thirty are not used in the run.
		/// </summary>
		private void CreateShuffledIndices ()
		{
			int[] indexList = new int[wordCount];
			
			// Create the index array
			for (int i = 0; i < wordCount; i++)
			{
				indexList[i] = i;
			}
			
			// Shuffle the index array
			for (int i = 0; i < wordCount; i++)
			{
				// Random.Range with int arguments excludes the upper bound, so j falls in
				// 0..wordCount-1.
				int j = UnityEngine.Random.Range (0, wordCount);
				int temp = indexList [i];
				indexList[i] = indexList[j];
				indexList[j] = temp;
			}
			
			// Schedule words for testing in blocks per stage. Stage 1, 10 words, Stage 2, 10 words, Stage 3, 10 words.
			for (int stage = 0; stage < 3; stage ++)
			{
				stageIndices[stage].Clear ();
			}
			
			int count = 0;
			for (int stage = 0 ; stage < 3; stage ++)
			{
				for (int i = 0; i < 10; i ++)
				{
					// Add these words to the current stage ready for testing
					stageIndices[stage].Add (indexList[count++]);
				}
			}
		}
		
		/// <summary>
		/// Draws answerList into the cell rectangles. In stage 0 demo mode, dmoIndex names the slot
		/// whose text is replaced by the current demoText row; in later stages the demo slots come
		/// from demoAnswerIndices instead. Needs at least three answerList entries in stage 0 and
		/// twenty otherwise.
		/// </summary>
		private void DrawToggleAnswers (int dmoIndex = -1)
		{
			if (answerList.Count == 0)
			{
				return;
			}
			
			// Saved so the button style's size can be put back after the grid is drawn.
			float cachedFontSize = GUI.skin.GetStyle ("InsightButton").fontSize;
			// On Stage 1 only one answer visible at a time. On Stages 2 and 3 all the current words on the list should be show.
			GUI.color = Color.white;
			
			if (currentStage == 0)
			{
				GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.05f);
				GUI.skin.GetStyle("InsightButton").fontSize = (int)(visibleDisplayRect.width * 0.05f);
				
				// Draw only the current pair
				for (int i = 0; i < 3; i++)
				{
					if (!demoMode)
					{
						GUI.Label (singleAnswerRects[i], wordsList[answerList[i].wordIndex][(int)answerList[i].variation], "LightBlueButton");
					}
					else
					{
						string displayValue = wordsList[answerList[i].wordIndex][(int)answerList[i].variation];
						if (dmoIndex == i)
						{
							// The demo row comes from the demoIndex field; the parameter only
							// selects the slot.
							displayValue = demoText[demoIndex,0];
						}
						
						GUI.Label (singleAnswerRects[i], displayValue, "InsightButton");
					}
				}
			}
			else
			{
				if (!demoMode)
				{
					// Scales the label font by the ratio of display width to cell width; a
					// 1000-wide display with 218.75-wide cells gives 1000/218.75*7, about 32.
					GUI.skin.label.fontSize = (int)((visibleDisplayRect.width/answerRects[0].width)*7f);
				}
				else
				{
					GUI.skin.GetStyle ("InsightButton").fontSize = (int)(demoRect.width*0.0375f);
				}
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				
				int count = 0;
				
				// count runs 0..19 across all cells in order, so this loop shape only has to total
				// twenty; it walks answerRects in that list's own row-major order.
				for (int row = 0; row < 4; row++)
				{
					for (int col = 0; col < 5; col++)
					{
						if (!demoMode)
						{
						if (answerList[count].selected)
						{
							GUI.Label (answerRects[count], wordsList[answerList[count].wordIndex][(int)answerList[count].variation], "LightBlueButtonInverse");
						}
						else
						{
							GUI.Label (answerRects[count], wordsList[answerList[count].wordIndex][(int)answerList[count].variation], "LightBlueButton");
						}
						}
						else
						{
							string displayValue = wordsList[answerList[count].wordIndex][(int)answerList[count].variation];
							
							// Mark correct answer
							for (int a = 0; a < 3; a++)
							{
								// Any cell holding one of the three chosen demo slots shows that
								// demo word instead of its list word.
								if (count == demoAnswerIndices[a].Value)
								{
									displayValue = demoText[demoAnswerIndices[a].Key,0];
									break;
								}
							}
							
							if (answerList[count].selected)
							{
								GUI.Label (answerRects[count], displayValue, "InsightButton");
							}
							else
							{
								GUI.Label (answerRects[count], displayValue, "InsightButton");
							}
						}
						count++;
					}
				}
				
				GUI.skin.GetStyle("InsightButton").fontSize = (int)cachedFontSize;
				GUI.skin.label.fontStyle = FontStyle.Normal;
			}
		}
		
		/// <summary>
		/// Must run before currentStage is incremented, because it picks the stage fields by
		/// currentStage. It adds this stage's correct and unrelated counts to the running totals,
		/// and on the last stage divides those totals by thirty, so 15 correct overall gives "50".
		/// </summary>
		private void WriteResults ()
		{
			resultsData.overallCorrect += correctAnswersThisStage;
			resultsData.overallUnrelated += unrelatedAnswersThisStage;
			resultsData.wordsPerStage = 10;
			
			switch (currentStage)
			{
				case 0:
					resultsData.stage1Correct = correctAnswersThisStage;
					resultsData.stage1CorrectPercentage = ((correctAnswersThisStage/10.0f)*100.0f).ToString();
					resultsData.stage1Similar = similarAnswersThisStage;
					resultsData.stage1SimilarPercentage = ((similarAnswersThisStage/10.0f)*100.0f).ToString();
					break;
				
				case 1:
					resultsData.stage2Correct = correctAnswersThisStage;
					resultsData.stage2CorrectPercentage = ((correctAnswersThisStage/10.0f)*100.0f).ToString();
					break;
				
				case 2:
					// Last stage
					resultsData.stage3Correct = correctAnswersThisStage;
					resultsData.stage3CorrectPercentage = ((correctAnswersThisStage/10.0f)*100.0f).ToString();
					resultsData.overallCorrectPercentage = ((resultsData.overallCorrect/30.0f)*100.0f).ToString();
					resultsData.overallUnrelatedPercentage = ((resultsData.overallUnrelated/30.0f)*100.0f).ToString();
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Shows a debug view of the sent JSON split at commas. On a 1000 by 500 screen the font is
		/// 20, each line steps down 500/20 = 25 pixels and each label is 500/10 = 50 high; the
		/// scroll content leaves room for two extra lines.
		/// </summary>
		private void DrawSummary ()
		{
			float yTop = 0.0f;
			float xMargin = 0.0f;
			float fontSize = (int)(Screen.width/50.0f);
			
			GUI.skin.label.fontSize = (int)fontSize;
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.color = Color.white;
			
			string[] entries = insightData.Split(',');
			
			scrollPosition = GUI.BeginScrollView (
				new Rect (Screen.width*0.1f, Screen.height*0.1f, Screen.width*0.8f, Screen.height*0.75f),
				scrollPosition,
				new Rect(0, 0, Screen.width*0.6f, ((float)(entries.Length + 2)) * ((float)Screen.height/fontSize) ) );
			
			foreach (string entry in entries)
			{
				GUI.Label (new Rect (xMargin, Screen.height*0.05f + yTop, Screen.width*0.75f, (float)Screen.height/((float)fontSize/2.0f)), entry);
				yTop += Screen.height/fontSize;
			}
			GUI.EndScrollView ();
		}
		
		/// <summary>
		/// Swaps each position with a random position anywhere in the list; the selected flags move
		/// together with their words.
		/// </summary>
		private void ShuffleAnswerList ()
		{
			// Shuffle this aswell
			for (int i = 0; i < answerList.Count; i ++)
			{
				int j = UnityEngine.Random.Range (0, answerList.Count);
				ToggleAnswer temp = answerList[i];
				answerList[i] = answerList[j];
				answerList[j] = temp;
			}
		}
		
		/// <summary>
		/// Clears every pick and the pick count together, so answersChosen stays equal to the
		/// number of selected cells.
		/// </summary>
		private void DeselectAnswers ()
		{
			for (int i = 0; i < answerList.Count; i ++)
			{
				answerList[i].selected = false;
			}
			answersChosen = 0;
		}
		
		/// <summary>
		/// Recounts the current stage from the selection flags, in stages 1 and 2 only. In stage 0
		/// it just zeroes the counters, which would discard the counts gathered during Answer. A
		/// toggle counts when its word is in the current stage block; the block's indices are
		/// distinct, so each selected toggle is counted once.
		/// </summary>
		private void CalcStageAnswerStats ()
		{
			correctAnswersThisStage = 0;
			unrelatedAnswersThisStage = 0;
			similarAnswersThisStage = 0;
			
			if (currentStage > 0)
			{
				foreach (ToggleAnswer toggle in answerList)
				{
					for (int i = 0; i < stageIndices[currentStage].Count; i++)
					{
						if (toggle.wordIndex == stageIndices[currentStage][i])
						{
							if (toggle.selected)
							{
								switch (toggle.variation)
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
		}

		/// <summary>
		/// Per-frame logic for the states that draw nothing; DoGUI handles the transitions between
		/// the other states.
		/// </summary>
		void Update()
		{
			switch (internalState)
			{
				case InternalState.Setup:
					// Keeps consecutive demo words from sharing a slot by redrawing until each
					// pick differs from the previous one; the first and third picks can still
					// coincide. Stage 0 draws from the three single cells, the other stages from
					// the twenty grid cells.
					int lastIndex = -1;
					for (int a = 0; a < 3; a++)
					{
						do
						{
							if (currentStage == 0)
							{
								demoAnswerIndices[a] = new KeyValuePair<int, int>(a, UnityEngine.Random.Range (0, singleAnswerRects.Count));
							}
							else
							{
								demoAnswerIndices[a] = new KeyValuePair<int, int>(a, UnityEngine.Random.Range (0, answerRects.Count));
							};
						}while (demoAnswerIndices[a].Value == lastIndex);
						
						lastIndex = demoAnswerIndices[a].Value;
					}
					
					// Release previously used audioclips, which will be the ones for the other stage not currently in use for the other stage.
					// Load audio clips for the current stage.
					for (int stageSwitch = 0; stageSwitch < 3; stageSwitch++)
					{
						
						// Frees the clips of the two other stages and loads those of the current
						// stage; for example, entering stage 1 unloads the clips left from stage 0
						// and loads the ten for stage 1.
						for (int j = 0; j < 10; j++)
						{
							if (stageSwitch != currentStage && wordsList[stageIndices[stageSwitch][j]].AudioLoaded)
							{
								wordsList[stageIndices[stageSwitch][j]].ReleaseAudioClip();
							}
							else if (stageSwitch == currentStage && !wordsList[stageIndices[stageSwitch][j]].AudioLoaded)
							{
								wordsList[stageIndices[stageSwitch][j]].LoadAudioClip();
							}
						}
					}

					
					switch (currentStage)
					{
						// The instructions demo draws this twenty-entry list in stage 0;
						// Observation replaces it with three cells per word before each Answer
						// step.
						case 0: // Two word stage for the current one (always stage 0), and plus one from stage 1
							answersRequired = 1;
							answerList.Clear ();
							for (int i = 0; i < 10; i++)
							{
								int wordIndex = stageIndices[currentStage][i];
								answerList.Add (new ToggleAnswer(wordIndex, WordTypes.Word));
								answerList.Add (new ToggleAnswer(wordIndex, WordTypes.Unrelated));
							}
							break;
						
						case 1: // Two plus one stage (previous + current + mispeeled versions)
						case 2: // As stage 1 but with all variations of the current word
							// Asks for ten picks from twenty shuffled cells: half are the stage's
							// own words and half are their Unrelated column.
							answersRequired = 10;
							answerList.Clear ();
							for (int i = 0; i < 10; i++)
							{
								int wordIndex = stageIndices[currentStage][i];
								answerList.Add (new ToggleAnswer(wordIndex, WordTypes.Word));
								answerList.Add (new ToggleAnswer(wordIndex, WordTypes.Unrelated));
							}
							ShuffleAnswerList ();
							break;
						default:
							break;
					}
					
					playedAudio = false;
					// Only the correct count is cleared here. Stage 0 starts from the fields'
					// initial zeros, and stages 1 and 2 recount everything in
					// CalcStageAnswerStats.
					correctAnswersThisStage = 0;
					internalState = InternalState.Info;
					
					// Sets the camera mask from the value returned for the "demo" layer name and
					// then sets bit 0, the Default layer.
					mainCamera.cullingMask =~LayerMask.NameToLayer("demo");
					mainCamera.cullingMask |= 1;
					// Ensure that demo pointer is launched
					demoPointerLaunched = false;
					// Switches the base class into demo mode; clearing screenInit makes DoGUI
					// rebuild the cells for demoRect on its next call.
					SetDemoMode (true);
					screenInit = false;
					ResetInstructionsScreen ();
					break;
				
				// Stages 0 and 2 play each word's clip. Stage 1 plays nothing here: DoGUI shows
				// each word as text while this branch advances every 2 s.
				case InternalState.Observation:
					if (currentStage == 0 || currentStage == 2)
					{
						if (!playedAudio)
						{
							// The clip comes from the current stage's loaded set; the field stays
							// null when the resource could not be loaded.
							waveformSource.clip = wordsList[stageIndices[currentStage][wordIndex]].GetAudioClip();
							waveformSource.Play ();
							playedAudio = true;
						}
						
						if (Time.time>waitTimer)
						{
							// Next word
							if (currentStage == 0)
							{
								internalState = InternalState.Answer;
								finished = false;
								// Stage 0 answers one word at a time within 5 s. The list becomes
								// that word's three columns, shuffled so the correct one does not
								// always sit in the same cell.
								answerTimer = Time.time + 5.0f;
								
								// Setup next answer list for this word
								answerList.Clear ();
								int currentWordIndex = stageIndices[currentStage][wordIndex];
								answerList.Add (new ToggleAnswer(currentWordIndex, WordTypes.Word));
								answerList.Add (new ToggleAnswer(currentWordIndex, WordTypes.Similar));
								answerList.Add (new ToggleAnswer(currentWordIndex, WordTypes.Unrelated));								
								ShuffleAnswerList ();
							}
							else
							{
								// Stage 2 plays all ten words 2 s apart, then asks for all picks
								// within 120 s. After word index 9 has played, the increment gives
								// 10, so wordIndex resets to 0 and Answer starts.
								waitTimer = Time.time + 2.0f;
								playedAudio = false;
								
								if (++wordIndex >= 10)
								{
									wordIndex = 0;
									internalState = InternalState.Answer;
									finished = false;
									answerTimer = Time.time + 120.0f;
								}
							}
						}
					}
					else
					{
						// Next word
						if (Time.time > waitTimer)
						{
							waitTimer = Time.time + 2.0f;
							if (++wordIndex >= 10)
							{
								wordIndex = 0;
								finished = false;
								internalState = InternalState.Answer;
								answerTimer = Time.time + 120.0f;
							}
							
							// Plays on each stage 1 advance, including the one that ends the list.
							PlaySound (swish, UnityEngine.Random.Range (0.95f, 1.10f));
						}
					}
					break;

				case InternalState.Results:
					// Sends only once: the first Results frame serializes resultsData and starts
					// the launcher coroutine, and later frames wait until both transmission and
					// sound have stopped.
					if (!hasSentData)
					{
						resultsData.feedbackPositive = feedbackPositive.ToString();
						insightData = JsonMapper.ToJson(resultsData);
						StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData (insightData, "WordRecognition", "1.0"));
						hasSentData = true;
					}
					else if (!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying())
					{
						internalState = debugEnabled ? InternalState.Summary : InternalState.Finish;
						
					}
					break;
				
				case InternalState.Finish:
					// Moves to Blank at once so the launcher counters below are bumped on a single
					// frame.
					internalState = InternalState.Blank;
					Insight_Launcher.Insight_Launcher.currentAssessment++;
					Insight_Launcher.Insight_Launcher.allowLoad = true;
					InsightBase.insightProgress++;
					break;
				
				default:
					break;
			}
		}
		
		/// <summary>
		/// proportion is the time left over the full window: with 120 s and 30 s remaining it is
		/// 0.25, and past the deadline it drops below zero.
		/// </summary>
		public void DrawStageTimer (Rect outer)
		{
			float time = 5.0f;
			if (currentStage > 0)
			{
				time = 120.0f;
			}

			float proportion = (answerTimer-Time.time)/time;

			DrawTimer (outer, proportion);
		}

		/// <summary>
		/// Draws the GUI-side states and takes their input. Before the state switch it rebuilds the
		/// cells when the screen width changes or screenInit was cleared, using demoRect in demo
		/// mode and otherwise the band from 10% to 75% of the screen height.
		/// </summary>
		public override void DoGUI ()
		{
			if (Debug.isDebugBuild)
			{
				GUI.color = Color.white;
				// Debug builds only: jumps straight to Finish, which skips the Results step, so
				// nothing is sent.
				if (GUI.Button (new Rect (Screen.width*0.9f, Screen.height*0.1f, Screen.width*0.05f, Screen.height*0.05f), new GUIContent("Skip"), "GlassButton"))
				{
					internalState = InternalState.Finish;
				}
			}
			
			if (screenBounds.width == 0 || screenBounds.width != Screen.width)
			{
				screenBounds = new Rect(0,0,Screen.width, Screen.height);

				if (!demoMode)
				{
					CreateAnswerRects (new Rect (0.0f, Screen.height*0.1f, Screen.width, Screen.height*0.65f));
				}
				else
				{
					CreateAnswerRects (new Rect (demoRect.x, demoRect.y + (demoRect.height*0.1f), demoRect.width, demoRect.height*0.65f));
				}
			}
			
			if (!screenInit)
			{
				screenInit = true;
				
				if (!demoMode)
				{
					CreateAnswerRects (new Rect (0.0f, Screen.height*0.1f, Screen.width, Screen.height*0.65f));
				}
				else
				{
					CreateAnswerRects (new Rect (demoRect.x, demoRect.y + (demoRect.height*0.1f), demoRect.width, demoRect.height*0.65f));
				}
			}
			GUI.skin = skin;
			
			Rect labelRect = new Rect ();
			
			switch (internalState)
			{
				case InternalState.Info:
					
					// Leaving the instructions turns off demo mode and rebuilds the full-screen
					// cells. waitTimer gives the first word 2 s, and buttonClickTimer starts 0.5 s
					// ahead.
					if (DrawInstructionsScreen (currentStage))
					{
						internalState = InternalState.Observation;
						waitTimer = Time.time + 2.0f;
						CreateAnswerRects (new Rect (0.0f, Screen.height*0.1f, Screen.width, Screen.height*0.65f));
						mainCamera.cullingMask |= LayerMask.NameToLayer("demo");
						mainCamera.cullingMask |= 1;
						playedAudio = false;
						SetDemoMode (false);
						screenInit = false;
						demoState = 0;
						demoAnswerIndex = 0;
						buttonClickTimer = Time.time + 0.5f;
					}

					// Runs the demo loop while instructions are shown: state 0 starts a 2.5 s cue,
					// state 1 plays or shows each demo word, state 2 moves the pointer to that
					// word's slot, and state 3 pauses before restarting.
					switch (demoState)
					{
						case 0: // initialise pointer
							demoState ++;
							demoTimer = Time.time + 2.5f;
							demoPointerLaunched = false;
							playedAudio = false;
							break;
						case 1: // pause - play demo audio if not stage 1 (no word)
							if (currentStage != 1)
							{
								DrawLogoHeader (new Rect (demoRect.x, demoRect.y + (demoRect.width*0.2f), 0, demoRect.height*0.1f), string.Empty);
								Color speechBaloonColour = new Color (1.0f, 1.0f, 1.0f, 0.4f);
								
								if (waveformSource.isPlaying)
								{
									speechBaloonColour.a = 1.0f;
								}
								
								GUI.color = speechBaloonColour;
								labelRect.Set (demoRect.x + (demoRect.width * 0.1f), demoRect.y + (0.0f), demoRect.width*0.8f, demoRect.height);
								GUI.DrawTexture (labelRect, speechBubble);
								
								Rect numberRect = new Rect (demoRect.x, demoRect.y + (demoRect.height * 0.025f), demoRect.width * 0.2f, demoRect.height * 0.125f);
								DrawTitleLeft (numberRect, (demoIndex + 1).ToString(), 0.75f);
								
								if (!playedAudio && demoIndex < 3)
								{
									waveformSource.clip = demoClips[demoIndex];
									waveformSource.Play ();
									playedAudio = true;
								}
							}
							else
							{
								//	Show whether there's a word or not
								GUI.skin.label.fontSize = (int)(demoRect.width*0.15f);
								GUI.skin.label.alignment = TextAnchor.MiddleCenter;
								GUI.color = Color.white;
								labelRect.Set (demoRect.x, demoRect.y, demoRect.width, demoRect.height);
								if (demoIndex < 3)
								{
									GUI.Label (labelRect, demoText[demoIndex, 0]);
								}
								else
								{
									GUI.Label (labelRect, "NO WORD");
								}
							}
							// Stage 0 cues one demo word and then points at a random one of the
							// three single cells. Stages 1 and 2 cue all three words about 2 s
							// apart before pointing at the slot chosen for demo word 0.
							if (Time.time > demoTimer)
							{
								if (currentStage == 0)
								{
									demoState ++;
									demoPointerLaunched = false;
									demoAnswerIndex = UnityEngine.Random.Range (0, 3);
									demoTimer = Time.time + 2.0f;
								}
								else
								{
									if (++demoIndex > 2)
									{
										demoState ++;
										demoPointerLaunched = false;
										demoIndex = 0;
										// Index to point to chosen random answer sequence
										demoAnswerIndex = demoAnswerIndices[demoIndex].Value;
									}
									else
									{
										playedAudio = false;
									}
									
									demoTimer = Time.time + 2.0f;
								}
							}
							break;
						case 2: // dance pointer between correct answers, start random, end random - ternminate on last answer
							DrawToggleAnswers (demoAnswerIndex);
							
							// Launches once per target, starting from the centre of demoRect; in
							// stage 0 the target x is the centre of visibleDisplayRect.
							if (!demoPointerLaunched)
							{
								// Decide where to start and where to end
								Vector2 destination = Vector2.zero;
								if (currentStage == 0)
								{
									destination = new Vector2 (visibleDisplayRect.x + (visibleDisplayRect.width * 0.5f), singleAnswerRects[demoAnswerIndex].y + (singleAnswerRects[demoAnswerIndex].height * 0.5f));
								}
								else
								{
									destination = new Vector2 (answerRects[demoAnswerIndex].x + (answerRects[demoAnswerIndex].width * 0.5f), answerRects[demoAnswerIndex].y + (answerRects[demoAnswerIndex].height * 0.5f));
								}
								Debug.Log ("Launching pointer: " + demoAnswerIndex);
								
								StartCursorMovement 
								(
									new Vector2 (demoRect.x + (demoRect.width*0.5f), demoRect.y + (demoRect.height*0.5f)),
									destination,
									0.5f
								);
								
								demoPointerLaunched = true;
							}
							
							// In stages 1 and 2 the pointer visits the three chosen slots in turn
							// and then waits in state 3. In stage 0 it returns to state 0 to cue
							// the next demo word, until all three have been shown.
							if (demoCursorState == InsightBase.CursorState.Finished && demoPointerLaunched)
							{
								if (currentStage > 0)
								{
									if (++demoIndex > 2)
									{
										demoState ++;
										demoTimer = Time.time + 2.0f;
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
									if (++demoIndex > 2)
									{
										demoIndex = 0;
										demoState ++;
									}
									else
									{
										demoState = 0;
									}
								
									playedAudio = false;
								}
							}
							break;
						// After the pause the demo restarts from state 0, so it loops until the
						// instructions are dismissed.
						case 3:
							if (Time.time>demoTimer)
							{
								demoState = 0;
							}
							break;
						default:
						break;
					}
					break;

				case InternalState.Observation:
					// Draw header
					DrawLogoHeader (new Rect (0.0f, Screen.width*0.2f, 0, Screen.height*0.1f), string.Empty);
					
					// The bubble is drawn at 40% opacity and becomes opaque while the word's clip
					// plays; the number shows wordIndex+1, so 1..10.
					if (currentStage == 0 || currentStage == 2)
					{
						Color speechBaloonColour = new Color (1.0f, 1.0f, 1.0f, 0.4f);
						
						if (waveformSource.isPlaying)
						{
							speechBaloonColour.a = 1.0f;
						}
						GUI.color = speechBaloonColour;
						
						labelRect.Set (Screen.width*0.1f, 0.0f, Screen.width*0.8f, Screen.height);
						GUI.DrawTexture (labelRect, speechBubble);
						
						Rect numberRect = new Rect (0.0f, Screen.height * 0.025f, Screen.width * 0.2f, Screen.height * 0.125f);
						DrawTitleLeft (numberRect, (wordIndex+1).ToString(), 0.75f);
					}
					
					if (currentStage == 1)
					{
						GUI.skin.label.fontSize = (int)(Screen.width*0.15f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						labelRect.Set (0, 0, Screen.width, Screen.height);
						// Stage 1 shows column 0 of the current word, the Word variant.
						GUI.Label (labelRect, wordsList[stageIndices[currentStage][wordIndex]][0]);
					}
					break;
					
				case InternalState.Answer:
					DrawStageTimer (new Rect (Screen.width*0.2f, 0.0f, Screen.width*0.6f, Screen.height*0.1f));
					DrawToggleAnswers ();
					
					int answerIndex = -1;
					Vector2 pointerPos = Vector2.zero;
					
					if (currentStage > 0)
					{
						DrawProgressBar (new Rect(Screen.width*0.2f, Screen.height*0.85f, Screen.width*0.6f, Screen.height*0.075f), answersChosen, answersRequired);
					}

					// A transparent button over the top 85% of the screen, or the space key,
					// counts as a click. The point is taken from the mouse either way, with y
					// flipped because Input measures from the bottom and GUI from the top.
					if (GUI.Button (new Rect (0.0f, 0.0f, Screen.width, Screen.height*0.85f), string.Empty) || (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Space))
					{
						pointerPos.x = Input.mousePosition.x;
						pointerPos.y = Screen.height - Input.mousePosition.y;
						
						// Loops over answerList, so stage 0 checks the three single cells and
						// later stages check the twenty grid cells; the first cell containing the
						// point wins.
						for (int answerRectIndex = 0; answerRectIndex < answerList.Count; answerRectIndex++)
						{
							if (currentStage == 0 && singleAnswerRects[answerRectIndex].Contains (pointerPos) ||
								currentStage > 0 && answerRects[answerRectIndex].Contains (pointerPos))
							{
								answerIndex = answerRectIndex;
								buttonClickTimer = Time.time + 0.5f;
								break;
							}
						}
						
						if (answerIndex >= 0)
						{
							PlaySound (click);
							// Once the required number of picks is reached, further new picks are
							// ignored; in later stages picked entries can still be deselected. The break leaves
							// the switch, so nothing else in Answer is drawn for that frame.
							if (answersChosen >= answersRequired && (currentStage == 0 || !answerList[answerIndex].selected))
							{
								break;
							}
							
							// Toggling keeps answersChosen equal to the number of selected cells:
							// a new pick adds one, and a second click on a picked cell removes it.
							answerList[answerIndex].selected = !answerList[answerIndex].selected;
							answersChosen += answerList[answerIndex].selected ? 1 : -1;
							
							// Stage 1 means there are only two answers - Correct word and correct and incorrect variations of that word
							if (currentStage == 0 && answerList[answerIndex].wordIndex == stageIndices[currentStage][wordIndex])
							{
								// First stage is a race
								if (answerList[answerIndex].variation == WordTypes.Word)
								{
									// Stage 0 scores each pick as it is made; only one pick per
									// word is allowed, so each word adds to at most one counter.
									correctAnswersThisStage++;
								}
								else if (answerList[answerIndex].variation == WordTypes.Unrelated)
								{
									unrelatedAnswersThisStage++;
								}
								else if (answerList[answerIndex].variation == WordTypes.Similar)
								{
									similarAnswersThisStage++;
								}
							}
						}
					}
					
					// Finish this stage
					if (answersChosen >= answersRequired)
					{
						GUI.color = Color.white;

						// Stage 0 ends as soon as its single pick is made; stages 1 and 2 show a
						// Finish button once ten cells are selected.
						if (currentStage == 0)
						{
							finished = true;
						}
						else if (GUI.Button (new Rect (Screen.width*0.825f, Screen.height - (Screen.height*0.185f), Screen.width*0.15f, Screen.height*0.15f), "Finish", "LightBlueButton"))
						{
							finished = true;
						}
					}
					
					// A stage also ends when its timer runs out, with however many picks were
					// made; a stage 0 timeout with no pick scores nothing for that word.
					if (finished || Time.time > answerTimer)
					{
						if (currentStage == 0)
						{
							// Word comparison stage. Reveal correct answer
							if (Time.time > buttonClickTimer)
							{
								// Waits for buttonClickTimer so the pick stays visible for 0.5 s
								// under a dark overlay. After word index 9, the stage's results
								// are written and Setup prepares stage 1.
								if (++wordIndex >= 10)
								{
									WriteResults ();
									currentStage ++;
									wordIndex = 0;
									internalState = InternalState.Setup;
									answersChosen = 0;
								}
								else
								{
									internalState = InternalState.Observation;
									waitTimer = Time.time + 2.0f;
									playedAudio = false;
									answersChosen = 0;
								}
							}
							else
							{
								FillColor (visibleDisplayRect, new Color(0.0f, 0.0f, 0.0f, 0.5f));
							}
						}
						else
						{
							// Two stage and overall stage where thewords to match are clear.
							CalcStageAnswerStats ();
							// Stats are recounted from the selection flags before writing. After
							// stage 2 the run moves to Feedback, and currentStage returns to 0.
							WriteResults ();
							if (++currentStage >= 3)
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
								waitTimer = Time.time + 2.0f;
							}
						}
					}
					break;

				case InternalState.Feedback:
					
					// getFeedback comes from the base class; when it is off, the answer is
					// recorded as positive without asking.
					if (!getFeedback)
					{
						feedbackPositive = true;
						internalState = InternalState.Results;
					}
					else
					{
						GUI.skin.label.fontSize = (int)(Screen.width*0.03f);
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;
						GUI.color = Color.white;
						GUI.Label (new Rect(Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.6f, Screen.height*0.2f), "Did you understand the test?");
						
						if (GUI.Button (new Rect (Screen.width*0.1f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.4f), feedbackButtonPositive))
						{
							feedbackPositive = true;
							internalState = InternalState.Results;
						}
						
						if (GUI.Button (new Rect (Screen.width*0.7f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.4f), feedbackButtonNegative))
						{
							feedbackPositive = false;
							internalState = InternalState.Results;
						}
					}
					break;

				// Reached only when debugEnabled is set, because Results picks Finish otherwise; a
				// click anywhere or the space key ends it.
				case InternalState.Summary:
					if (debugEnabled)
					{
						DrawSummary ();
						
						if (GUI.Button (new Rect (0.0f, 0.0f, Screen.width, Screen.height), string.Empty) || Input.GetKeyDown (KeyCode.Space))
						{
							internalState = InternalState.Finish;
						}
					}
					else
					{
						internalState = InternalState.Finish;
					}
					break;
				
				case InternalState.Blank:
					// Finish moves here, and nothing but the debug Skip button leads out, so the
					// screen stays black.
					FillColor (new Rect (0.0f, 0.0f, Screen.width, Screen.height), Color.black);
					break;

				default:
					break;
			}
		}
		
		/// <summary>
		/// Writes text to the log only when debugEnabled is true.
		/// </summary>
		private void Message (string text)
		{
			if (debugEnabled)
			{
				Debug.Log (text);
			}
		}
		
	}
}
