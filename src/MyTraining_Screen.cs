/*
 * Runs a training screen where the user picks a course, takes its questionnaire and then sees a
 * scored review. Start parses two JSON text assets into course and questionnaire lists and queues
 * profile and message requests. DoGUI then redraws every frame according to internalState, which
 * moves from the course list to the course menu, then the questionnaire, then the results. The
 * chosen course and questionnaire are held in trainingContainer and questionContainer, and
 * answerModule holds one answer record per question. scrollSize is written at the end of one
 * frame's drawing and read as scroll content height on the next frame, and Back walks the states
 * in reverse.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using QAEditor;
using AmbTrainingEditor;
using System.IO;

public class MyTraining_Screen : MyZingTeam_Screen
{
	#region Internal Vars
	/// <summary>
	/// Decides which block of DoGUI draws; it is changed by the buttons in DoGUI and by Back.
	/// </summary>
	private InternalState internalState;

	/// <summary>
	/// Questionnaire found for the current course from its menu; the questionnaire and results
	/// drawing both read it, so those states are only entered after it is set.
	/// </summary>
	private QuestionModule questionContainer;

	private QuestionModule prevContainer;

	/// <summary>
	/// Course picked from the list; it supplies the questionnaire name and version, the pass mark,
	/// the stored score and the name sent with a new score.
	/// </summary>
	private TrainingModule trainingContainer;

	private List<QuestionModule> questionModuleArray;

	/// <summary>
	/// Parsed with LitJson in Start, so their JSON shapes must match QuestionArrayStorage and
	/// TrainingArrayStorage.
	/// </summary>
	public TextAsset questionStorageJSON;
	public TextAsset trainingStorageJSON;

	private QuestionArrayStorage questionStorage;

	private TrainingArrayStorage trainingStorage;

	public FileInfo[] info;
	#endregion
	#region GUI Vars
	/// <summary>
	/// Content height measured while drawing the current list and used as the scroll view's content
	/// height on the next frame, so a list that grows shows its full height one frame late.
	/// </summary>
	public float scrollSize;
	/// <summary>
	/// Only its width is compared, to detect the first frame or a resize and rebuild the other
	/// rects.
	/// </summary>
	private Rect screenSize;
	private Rect mainRect;
	private Rect fullRect;

	private Rect scrollRect;

	//Logout Button Vars
	private float logoutButtonScale;

	//Avatar Vars
	private Texture avatarImage;
	private Texture avatarBackground;

	//Icons
	private Texture video;
	private Texture docs;
	private Texture question;
	#endregion
	#region Internal Enum
	/// <summary>
	/// Nothing here moves into save, and Back has no case for it.
	/// </summary>
	public enum InternalState
	{
		loadTraining,
		trainingMenu,
		watchVideo,
		showDocuments,
		questionnaire,
		results,
		save
	}
	#endregion
	#region Internal Class
	private GUIStyle styleCache;

	bool bButtonAdded = false;

	/// <summary>
	/// Index into the questionnaire's questionList; only this question is drawn, and reaching the
	/// last index swaps Next Question for Submit.
	/// </summary>
	private int activeQuestion;
	/// <summary>
	/// Answers for one question: chosenAnswers has one flag per possible answer for choice
	/// questions and stays empty for free-text questions (requiredAnswers zero), which use
	/// submittedText instead.
	/// </summary>
	private class AnswerModule
	{
		public int requiredAnswers = 0;
		public List<bool> chosenAnswers = new List<bool>();
		public string submittedText = string.Empty;
	}

	/// <summary>
	/// Kept parallel to questionContainer.questionList by index and rebuilt each time a
	/// questionnaire starts, so earlier answers are dropped.
	/// </summary>
	private List<AnswerModule> answerModule = new List<AnswerModule>();

	#endregion

	/// <summary>
	/// While true, DoGUI draws only a Coming Soon panel and none of the training states.
	/// </summary>
	public bool comingSoon = true;

	private void NameConverter(FileInfo filePath)
	{
		return;
	}

	/// <summary>
	/// Init and SetState run before parsing so the base screen is set up first; the coroutines run
	/// only when user info exists, and the mentor image also needs a mentor profile.
	/// </summary>
	void Start()
	{
		Init();
		SetState(AmbCentralState.training);
		questionStorage = JsonMapper.ToObject<QuestionArrayStorage>(questionStorageJSON.text);
		trainingStorage = JsonMapper.ToObject<TrainingArrayStorage>(trainingStorageJSON.text);

		internalState = InternalState.loadTraining;

		video = Resources.Load("actsport_video") as Texture;
		docs = Resources.Load("document") as Texture;
		question = Resources.Load("faq") as Texture;

		if(MCP.userInfo != null)
		{
			StartCoroutine(MCP.GetAmbassadorProfile(MCP.userInfo.guid, true));
		}

		if(MCP.userInfo != null)
		{
			StartCoroutine(MCP.GetMessages());
		}

		if(MCP.userInfo != null && MCP.userInfo.mentorProfile != null)
		{
			StartCoroutine(MCP.GetMentorImage());
		}
	}

	public override void DoGUI()
	{
		base.DoGUI();

		// All layout, list and questionnaire drawing below is skipped while comingSoon is set.
		if(!comingSoon)
		{
			// Font size follows screen width, e.g. 1.75% of a 1280 pixel wide screen is 22.4,
			// truncated to 22.
			styleCache = GUI.skin.GetStyle("MyZingButtonLabel");
			styleCache.fontSize = (int)(Screen.width * 0.0175f);
			// Zero width means the first frame; after that the rects are rebuilt only when the
			// screen width changes, not on a height change alone.
			if(screenSize.width == 0.0f || Screen.width != screenSize.width)
			{
				screenSize = new Rect(0,0,Screen.width, Screen.height);
				// The panel starts below a top band of 17.5% of screen height plus a margin of 2%
				// of screen width, and leaves the same margin at the right and bottom.
				fullRect = new Rect(Screen.width * 0.02f, (Screen.height * 0.1f) + (Screen.height * 0.075f) + (Screen.width * 0.02f), Screen.width * 0.96f, Screen.height - ((Screen.height * 0.1f) + (Screen.height * 0.075f) + (Screen.width * 0.02f)) - (Screen.width * 0.02f));

				// mainRect has fullRect's size but sits at the origin, because everything after
				// this is drawn inside the group begun with fullRect.
				mainRect = new Rect(0,0,fullRect.width * 1.0f, fullRect.height * 1.0f);

				scrollRect = new Rect(mainRect.width * 0.02f, mainRect.height * 0.1f, mainRect.width * 0.96f, (mainRect.height * 0.9f) - (mainRect.width * 0.02f));

				teamButtonsWidth = mainRect.width * 0.22f;
				bottomPanelSpacer = mainRect.height * 0.35f;
			}

			GUI.BeginGroup(fullRect);

			float offsetX = 0.0f;
			float offsetY = 0.0f;
			if(internalState == InternalState.loadTraining)
			{
				GUI.Box(mainRect, string.Empty,"BackPanel");
				Rect menuRect = new Rect(mainRect.width * 0.02f, mainRect.height * 0.05f, mainRect.width * 0.96f, mainRect.height * 0.15f);
				GUI.BeginGroup(menuRect);
				GUI.Label(new Rect(menuRect.width * 0.16f, 0.0f, menuRect.width * 0.2f, menuRect.height), "Passed", "MainLabelLeft");
				GUI.Label(new Rect(menuRect.width * 0.29f, 0.0f, menuRect.width * 0.2f, menuRect.height), "Course", "MainLabelLeft");
				GUI.Label(new Rect(menuRect.width * 0.765f, 0.0f, menuRect.width * 0.2f, menuRect.height), "Score", "MainLabelLeft");

				GUI.EndGroup();

				// The course list is hidden while a request is in flight.
				if(!MCP.isTransmitting)
				{
					bool flipFlopColors = false;
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0.0f, 0.0f, mainRect.width * 0.08f , scrollSize),"VerticalScrollbarWhite","VerticalScrollbarWhite");
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					// For each course, a saved progress entry with the same name overwrites its
					// score and passed flag; if several entries match, the last one wins.
					for(int i = 0; i < trainingStorage.moduleList.Count; i++)
					{
						if(MCP.userInfo != null && MCP.userInfo.ambassadorProfile.trainingStorage != null)
						{
							if(MCP.userInfo.ambassadorProfile.trainingStorage.trainingProgression != null)
							{
								for(int x1 = 0; x1 < MCP.userInfo.ambassadorProfile.trainingStorage.trainingProgression.Count; x1++)
								{
									if(trainingStorage.moduleList[i].name == MCP.userInfo.ambassadorProfile.trainingStorage.trainingProgression[x1].trainingName)
									{
										trainingStorage.moduleList[i].completionTotal = MCP.userInfo.ambassadorProfile.trainingStorage.trainingProgression[x1].trainingPercentage;
										trainingStorage.moduleList[i].hasPassed = MCP.userInfo.ambassadorProfile.trainingStorage.trainingProgression[x1].hasPassed;
									}
								}
							}
						}

						bButtonAdded = true;
						// The label shows underscores as spaces, while the stored name is
						// rewritten with underscores so it matches progress entries and the name
						// sent with a score, e.g. "Basic Safety" is shown as is and stored as
						// "Basic_Safety".
						string result = trainingStorage.moduleList[i].name.Replace('_',' ');
						trainingStorage.moduleList[i].name = trainingStorage.moduleList[i].name.Replace(' ', '_');

						string style;
						if(!flipFlopColors)
							style = "MainButtonMain";
						else
							style = "MainButtonMagenta";

						// Clicking a row selects that course and opens its menu.
						if(DoButton(new Rect(mainRect.width * -0.1f,offsetY,mainRect.width * 1.1f, mainRect.height * 0.1f), result, style))
						{
							trainingContainer = trainingStorage.moduleList[i];
							if(trainingContainer.name == null)
							{
								trainingContainer.name = "Question Name";
							}

							internalState = InternalState.trainingMenu;
						}
						flipFlopColors = !flipFlopColors;

						if(trainingStorage.moduleList[i].hasPassed)
						{
							GUI.Label(new Rect(mainRect.width * 0.675f + offsetX, offsetY, mainRect.width * 0.3f, mainRect.height * 0.1f), trainingStorage.moduleList[i].completionTotal + "%", "Heading1CenterCyan");
						}
						else
						{
							GUI.Label(new Rect(mainRect.width * 0.675f + offsetX, offsetY, mainRect.width * 0.3f, mainRect.height * 0.1f), trainingStorage.moduleList[i].completionTotal + "%", "Heading1CenterCyan");
						}

						// The return value is discarded, so the checkbox only shows the passed
						// flag and clicking it changes nothing.
						GUI.Toggle(new Rect(mainRect.width * 0.075f + offsetX, (mainRect.height * 0.0225f) + offsetY, mainRect.width * 0.03f, mainRect.width * 0.03f), trainingStorage.moduleList[i].hasPassed, string.Empty, "TabCenterMain");

						// bButtonAdded is set for every row, so each row moves the next one down
						// by 10% of panel height; five courses give a content height of half the
						// panel.
						if(bButtonAdded)
						{
							offsetX = 0.0f;
							offsetY += mainRect.height * 0.1f;
							bButtonAdded = false;
						}
					}
					scrollSize = offsetY;
					GUI.EndScrollView();
				}
			}


			Vector2 contentOffset = new Vector2((mainRect.width * 0.1f), mainRect.height * 0.01f);
			if(internalState == InternalState.trainingMenu)
			{
				if(DoButton(new Rect(mainRect.width * 0.7f, mainRect.height * 0.25f, mainRect.width * 0.25f, mainRect.width * 0.25f),"Start Questionnaire", question,"SpotLight_Label", "MainButton"))
				{
					// The questionnaire is matched on both name and version; if none matches, the
					// state stays on the menu, and if several match, the last one is used.
					activeQuestion = 0;
					for(int i = 0; i < questionStorage.qnaList.Count; i++)
					{
						if(trainingContainer.relevantQuestionnaire == questionStorage.qnaList[i].name && trainingContainer.relevantQuestionnaireVersion == questionStorage.qnaList[i].version)
						{
							questionContainer = questionStorage.qnaList[i];

							answerModule = new List<AnswerModule>();

							for(int x1 = 0; x1 < questionContainer.questionList.Count; x1++)
							{
								AnswerModule tempAnswers = new AnswerModule();
								tempAnswers.requiredAnswers = questionContainer.questionList[x1].requiredNumberOfAnswers;
								// Only choice questions get one false flag per possible answer;
								// free-text questions keep an empty list.
								if(tempAnswers.requiredAnswers > 0)
								{
									for(int x2 = 0; x2 < questionContainer.questionList[x1].possibleAnswers.Count; x2++)
									{
										tempAnswers.chosenAnswers.Add(new bool());
									}
								}
								answerModule.Add(tempAnswers);
							}


							internalState = InternalState.questionnaire;
						}
					}
				}


				// The documents and video buttons are drawn disabled so they cannot be clicked;
				// enabling is restored before the state blocks that follow.
				GUI.enabled = false;
				if(DoButton(new Rect(mainRect.width * 0.40f, mainRect.height * 0.25f, mainRect.width * 0.25f, mainRect.width * 0.25f),"Show Documents",docs,"MainLabelLeft","MainButton"))
				{
					internalState = InternalState.showDocuments;
				}

				if(DoButton(new Rect(mainRect.width * 0.10f, mainRect.height * 0.25f, mainRect.width * 0.25f, mainRect.width * 0.25f),"Watch Video",video,"MainLabelLeft","MainButton"))
				{
					internalState = InternalState.watchVideo;
				}
				GUI.enabled = true;
			}


			if(internalState == InternalState.showDocuments)
			{
			}

			if(internalState == InternalState.watchVideo)
			{
			}

			if(internalState == InternalState.questionnaire)
			{
				GUI.Box(mainRect, string.Empty,"BackPanel");
				//Previous Question Button
				if(DoButton(new Rect(mainRect.width * 0.06f, mainRect.height * 0.825f, mainRect.width * 0.2f, mainRect.height * 0.1f),"Previous Question", "MainButton"))
				{
					if(activeQuestion > 0)
					{
						scrollPosition = Vector2.zero;
						activeQuestion--;
					}
				}
				contentOffset = new Vector2((mainRect.width * 0.035f), mainRect.height * 0.0f);

				// Loops over every question but draws only activeQuestion; contentOffset.y starts
				// from zero each frame because it is reassigned just above.
				for(int i = 0; i < questionContainer.questionList.Count; i++)
				{
					if(i == activeQuestion)
					{
						GUI.Box(new Rect(mainRect.width * 0.06f, mainRect.height * 0.05f, mainRect.width * 0.875f, mainRect.height * 0.15f),(i + 1) + ". " + questionContainer.questionList[i].question,"Heading1LeftMagenta");
						if(questionContainer.questionList[i].requiredNumberOfAnswers > 0)
						{
							GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
							scrollPosition = GUI.BeginScrollView(new Rect(mainRect.width * 0.06f, mainRect.height * 0.2f, mainRect.width * 0.875f, mainRect.height * 0.6f), scrollPosition, new Rect(0.0f, 0.0f, mainRect.width * 0.85f , scrollSize),"verticalscrollbarwhite","verticalscrollbarwhite");
							GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
							for(int x = 0; x < questionContainer.questionList[i].possibleAnswers.Count; x++)
							{
								float totalSize = GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(questionContainer.questionList[i].possibleAnswers[x]), mainRect.width * 0.75f);

								// The previous value is kept so the click sound plays only when
								// this answer actually changed.
								bool prevStat = answerModule[i].chosenAnswers[x];
								// The label toggle and the small box toggle below share one flag,
								// so clicking either the text or the box flips it.
								answerModule[i].chosenAnswers[x] = GUI.Toggle(new Rect(contentOffset.x + mainRect.width * 0.05f , contentOffset.y, mainRect.width * 0.75f,totalSize),answerModule[i].chosenAnswers[x],questionContainer.questionList[i].possibleAnswers[x],"MainLabelLeft");
								answerModule[i].chosenAnswers[x] = GUI.Toggle(new Rect(contentOffset.x , contentOffset.y + mainRect.height * 0.005f, mainRect.width * 0.02f,mainRect.width * 0.02f),answerModule[i].chosenAnswers[x],string.Empty,"TabCenterMain");

								if(prevStat != answerModule[i].chosenAnswers[x])
								{
									PlayButtonClickSound();
								}

								contentOffset.y += totalSize + (mainRect.height * 0.0f);

								// Counts all chosen answers so that a pick beyond
								// requiredNumberOfAnswers is undone at once, e.g. with 2 required
								// and A and B chosen, clicking C makes the count 3 and C is
								// cleared.
								int count = 0;
								for(int y = 0; y < answerModule[i].chosenAnswers.Count; y++)
								{
									if(answerModule[i].chosenAnswers[y])
									{
										count++;
									}
								}

								if(count > questionContainer.questionList[i].requiredNumberOfAnswers)
								{
									answerModule[i].chosenAnswers[x] = false;
								}
							}
							GUI.EndScrollView();
						}
						else
						{
							answerModule[i].submittedText = GUI.TextArea(new Rect(mainRect.width * 0.1f, mainRect.height * 0.4f, mainRect.width * 0.8f, mainRect.height * 0.3f), answerModule[i].submittedText);
						}
						// For a free-text question contentOffset.y is still zero, so the scroll
						// height becomes zero.
						scrollSize = contentOffset.y;
					}
				}



				// Uses >= so that an empty question list shows Submit at once.
				if(activeQuestion >= questionContainer.questionList.Count -1)
				{
					if(DoButton(new Rect(mainRect.width * 0.785f, mainRect.height * 0.825f, mainRect.width * 0.2f, mainRect.height * 0.1f),"Submit", "MainButton"))
					{
						internalState = InternalState.results;
						scrollPosition = Vector2.zero;
					}
				}
				else
				{
					if(DoButton(new Rect(mainRect.width * 0.785f, mainRect.height * 0.825f, mainRect.width * 0.2f, mainRect.height * 0.1f),"Next Question", "MainButton"))
					{
						scrollPosition = Vector2.zero;
						activeQuestion++;
					}
				}
			}


			if(internalState == InternalState.results)
			{
				GUI.Box(mainRect, string.Empty, "BackPanel");

				// The score is recomputed each frame from answerModule: totalCorrect counts chosen
				// answers that are correct, and totalQuestions counts the correct answers of each
				// question, capped at its requiredNumberOfAnswers.
				int totalCorrect = 0;
				int totalQuestions = 0;
				for(int x1 = 0; x1 < questionContainer.questionList.Count; x1++)
				{
					int correct = 0;
					for(int x = 0; x < questionContainer.questionList[x1].isCorrect.Count; x++)
					{
						if(answerModule[x1].chosenAnswers[x] && answerModule[x1].chosenAnswers[x] == questionContainer.questionList[x1].isCorrect[x])
						{
							totalCorrect++;
						}

						// Example: Q1 needs 1 answer with B correct, and Q2 needs 2 with A, C and
						// D correct, so totalQuestions is 1 + 2 = 3. Choosing B, then A and D,
						// gives 3 of 3, 100%; choosing C, then A, gives 1 of 3, about 33.3%.
						if(questionContainer.questionList[x1].isCorrect[x] && correct < questionContainer.questionList[x1].requiredNumberOfAnswers)
						{
							totalQuestions++;
							correct++;
						}
					}
				}
				// If totalQuestions is zero, this float division is 0/0, which is NaN, and both
				// the pass comparison and the new-score comparison below come out false.
				float total = ((float)totalCorrect / (float)totalQuestions) * 100.0f;

				GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
				// The scroll view uses the height measured on the last frame, before scrollSize is
				// reset and rebuilt below.
				scrollPosition = GUI.BeginScrollView(new Rect(mainRect.width * 0.06f, mainRect.height * 0.02f, mainRect.width * 0.875f, mainRect.height * 0.78f), scrollPosition, new Rect(0.0f, 0.0f, mainRect.width * 0.85f , scrollSize),"verticalscrollbarwhite","verticalscrollbarwhite");
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				scrollSize = 0.0f;

				string result = string.Empty;
				bool hasPassed = false;
				// Passing needs the percentage to reach the course's percentageToPass; the two
				// branches differ only in text and style.
				if(total >= trainingContainer.percentageToPass)
				{
					result = "PASSED!";
					hasPassed = true;

					GUI.Box(new Rect(mainRect.width * 0.375f, mainRect.height * 0.225f, mainRect.width * 0.875f, mainRect.height * 0.15f),result,"Heading1CenterCyan");
					GUI.Box(new Rect(mainRect.width * 0.40f, mainRect.height * 0.4f, mainRect.width * 0.875f, mainRect.height * 0.15f),total + "%","Heading1CenterCyan");
					GUI.Toggle(new Rect(mainRect.width * 0.25f, mainRect.height * 0.225f, mainRect.width * 0.1f,mainRect.width * 0.1f),hasPassed,string.Empty,"TabCenterMain");
				}
				else
				{
					result = "TRY AGAIN";
					hasPassed = false;

					GUI.Box(new Rect(mainRect.width * 0.375f, mainRect.height * 0.225f, mainRect.width * 0.875f, mainRect.height * 0.15f),result, "Heading1LeftMagenta");
					GUI.Box(new Rect(mainRect.width * 0.40f, mainRect.height * 0.4f, mainRect.width * 0.875f, mainRect.height * 0.15f),total + "%","Heading1LeftMagenta");
					GUI.Toggle(new Rect(mainRect.width * 0.25f, mainRect.height * 0.225f, mainRect.width * 0.1f,mainRect.width * 0.1f),hasPassed,string.Empty,"TabCenterMain");
				}

				// Only a score above the stored completionTotal is stored locally and sent to the
				// server with the pass flag and the user's guid.
				if(total > trainingContainer.completionTotal)
				{
					trainingContainer.UpdateScore(total);
					StartCoroutine(MCP.SetAmbassadorTrainingScore(trainingContainer.name, total, hasPassed, MCP.userInfo.guid));
				}

				GUI.Box(new Rect(mainRect.width * 0.40f, mainRect.height * 0.7f, mainRect.width * 0.875f, mainRect.height * 0.15f),("You scored " + totalCorrect + " out of " + totalQuestions),"MainLabelLeft");

				// The per-question review starts below the summary at 85% of panel height, and
				// each label adds its measured height plus 5% spacing.
				scrollSize += mainRect.height * 0.85f;

				for(int x1 = 0; x1 < questionContainer.questionList.Count; x1++)
				{
					GUI.Label(new Rect(mainRect.width * 0.1f, scrollSize, mainRect.width * 0.4f, mainRect.height * 0.2f), "Question " + (x1+1), "MainLabelLeft");
					scrollSize += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Question " + (x1+1)), mainRect.width * 0.4f);
					scrollSize += mainRect.height * 0.05f;

					GUI.Label(new Rect(mainRect.width * 0.1f, scrollSize, mainRect.width * 0.4f, mainRect.height * 0.2f), "Your Answer", "MainLabelLeft");
					scrollSize += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Your Answer"), mainRect.width * 0.4f);
					scrollSize += mainRect.height * 0.05f;

					// Lists the answers the user chose for this question.
					for(int x = 0; x < questionContainer.questionList[x1].possibleAnswers.Count; x++)
					{
						if(answerModule[x1].chosenAnswers[x])
						{
							GUI.Label(new Rect(mainRect.width * 0.1f, scrollSize, mainRect.width * 0.4f, mainRect.height * 0.2f), questionContainer.questionList[x1].possibleAnswers[x], "MainLabelLeft");
							scrollSize += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(questionContainer.questionList[x1].possibleAnswers[x]), mainRect.width * 0.4f);
							scrollSize += mainRect.height * 0.05f;
						}
					}

					GUI.Label(new Rect(mainRect.width * 0.1f, scrollSize, mainRect.width * 0.4f, mainRect.height * 0.2f), "Possible Answers", "MainLabelLeft");
					scrollSize += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent("Possible Answers"), mainRect.width * 0.4f);
					scrollSize += mainRect.height * 0.05f;

					// Lists the answers marked correct for this question.
					for(int x = 0; x < questionContainer.questionList[x1].possibleAnswers.Count; x++)
					{
						if(questionContainer.questionList[x1].isCorrect[x])
						{
							GUI.Label(new Rect(mainRect.width * 0.1f, scrollSize, mainRect.width * 0.4f, mainRect.height * 0.2f), questionContainer.questionList[x1].possibleAnswers[x], "MainLabelLeft");
							scrollSize += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(questionContainer.questionList[x1].possibleAnswers[x]), mainRect.width * 0.4f);
							scrollSize += mainRect.height * 0.05f;
						}
					}
				}

				GUI.EndScrollView();

				if(DoButton(new Rect(mainRect.width * 0.06f, mainRect.height * 0.825f, mainRect.width * 0.875f, mainRect.height * 0.1f),"Return To Training", "MainButton"))
				{
					internalState = InternalState.loadTraining;
				}
			}
			GUI.EndGroup();
		}
		else
		{
			GUI.Box(new Rect(Screen.width * 0.02f, (Screen.height * 0.1f) + (Screen.height * 0.075f) + (Screen.width * 0.02f), Screen.width * 0.96f, Screen.height - ((Screen.height * 0.1f) + (Screen.height * 0.075f) + (Screen.width * 0.02f)) - (Screen.width * 0.02f)), string.Empty, "BackPanel");
			GUI.Label(new Rect(Screen.width * 0.40f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.2f), "Coming Soon","Heading1CenterCyan");
		}
	}

	/// <summary>
	/// trainingMenu and results return to the course list; video, documents and questionnaire
	/// return to the course menu; and the course list itself loads the ZingSocial_Screen scene.
	/// </summary>
	public override void Back()
	{
		switch(internalState)
		{
		case InternalState.loadTraining:
			Application.LoadLevel("ZingSocial_Screen");
			break;
		case InternalState.trainingMenu:
			internalState = InternalState.loadTraining;
			break;

		case InternalState.watchVideo:
			internalState = InternalState.trainingMenu;
			break;
		case InternalState.showDocuments:
			internalState = InternalState.trainingMenu;
			break;

		case InternalState.questionnaire:
			internalState = InternalState.trainingMenu;
			break;
		case InternalState.results:
			internalState = InternalState.loadTraining;
			break;
		}
	}
}
