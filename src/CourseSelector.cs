/*
 * Runs a short quiz and a course-picking screen as one Unity IMGUI state machine, then hands the
 * quiz score to the launcher. Start loads the current course names, from MCP when a user is logged
 * in or from a fixed list otherwise. DoGUI then moves each frame through the states: build the
 * course list, ask the questions, let the user pick up to three courses, wait for transmission,
 * send the score once, and finally advance the launcher's assessment. The fields question, score,
 * selectedCoursesNo and courseList carry state between frames, so the order of states matters.
 */
using UnityEngine;

using Insight_Launcher;
using System.Linq;
using System.Collections.Generic;

public class CourseSelector : InsightBase
{
    const float VERSION = 1.0f;
    
    public enum InternalState
	{
		selectQuestionaire,
        testing,
		results,
        feedback,
        pickFeedback,
        sendFeedback,
        finished
	}

	/// <summary>
	/// Starts at the enum's first value and is set again in Start; only DoGUI changes it after
	/// that.
	/// </summary>
	InternalState internalState;

	//Ability Profiler attributes
    int question = 0;
    /// <summary>
    /// Sum of the chosen answers' scores, filled by Calculate on Submit.
    /// </summary>
    float score = 0f;
    /// <summary>
    /// Number of courses currently marked selected; the picking code keeps it at three or fewer.
    /// </summary>
    int selectedCoursesNo = 0;

    [System.Serializable]
    public class Answer
    {
        public string text;
        public float score;
        public bool selected;

        public Answer()
        { }

    }

    [System.Serializable]
    public class Question
    {
        public bool answered;
        public string text;
        public Answer[] answers;

        public Question()
        { }
    }

    [System.Serializable]
	public class Course
	{
        public string name;
        public bool selected;
	}

    /// <summary>
    /// Must hold at least one question with answers before the testing state runs, because DoGUI
    /// indexes questions[question] directly.
    /// </summary>
    public List<Question> questions = new List<Question>();
    public List<Course> courseList;

    Vector2 scrollPosition = Vector2.zero;

    string courseStr = string.Empty;


    void Start()
    {
        // Init runs before anything else in Start because the other setup steps come after it.
        Init();
        internalState = InternalState.selectQuestionaire;
        hasSentData = false;

        courseList = new List<Course>();

        // With a user, the course names arrive through a coroutine, and the selectQuestionaire
        // state waits on MCP.isTransmitting before reading them. Without a user, a fixed list is
        // used at once.
        if(MCP.userInfo != null)
		{
            StartCoroutine(MCP.GetCurrentCourses());
		}
        else
		{
            MCP.currentCourses = new List<string>();
            MCP.currentCourses.Add("Cricket");
            MCP.currentCourses.Add("Rugby");
            MCP.currentCourses.Add("Golf");
            MCP.currentCourses.Add("General Sport");
            MCP.currentCourses.Add("Soccer");
            MCP.currentCourses.Add("Sales");
            MCP.currentCourses.Add("Public Speaking");
		}
        selectedCoursesNo = 0;
        

        StartScreenFade(Color.black, 1.0f, 1f, 0f);
    }

	/// <summary>
	/// Reads the file SaveData writes for the given version. For example, 1.0 formats as "1.0" and
	/// gives "courseselector_save_v1.0.txt" under Application.dataPath. File.ReadAllText throws if
	/// that file does not exist.
	/// </summary>
	public string LoadData(float versionNumber)
	{
		string data = System.IO.File.ReadAllText(Application.dataPath + "/courseselector_save_v" + versionNumber.ToString("F1") + ".txt");
		
		return data;
	}

	public void SaveData(string saveData)
    {
		Debug.Log("Saving Ability Profile data...");
		// The file name uses VERSION with one decimal place, so it matches what LoadData(VERSION)
		// reads. Any existing file is overwritten.
		System.IO.TextWriter tw = new System.IO.StreamWriter(Application.dataPath + "/courseselector_save_v" + VERSION.ToString("F1") + ".txt");
		// Write out to the document
		tw.WriteLine(saveData);
		tw.Close();

		Debug.Log("Saved to: " + Application.dataPath + "/courseselector_save_v" + VERSION.ToString("F1") + ".txt");
    }

	public void SendData(string data)
    {
        // Sends only for a logged-in user whose currentInsightNumber parses to 0. int.Parse throws
        // if that text is not an integer.
        if(MCP.userInfo != null)
        {
            if(int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) == 0)
            {
                Debug.Log("Sending Data for ability profiler");
                StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(data, "AbilityProfile", VERSION.ToString("F1")));
            }
        }
    }

	// Calculate the total score of the answers submitted
    public void Calculate()
    {
        // Adds up the score of every selected answer across all questions. Only one answer per
        // question stays selected, so answers scoring 2 and 3.5 give 5.5.
        score = 0f;

        Debug.Log("Calculating Zing course score...");

        for (int q = 0; q < questions.Count; q++)
        {
            foreach (Answer a in questions[q].answers)
            {
                if (a.selected)
                {
                    score += a.score;
                }
            }
        }
    }

    void Update()
    {
		UpdateScreen();
    }

    public override void DoGUI()
    {
        if (Debug.isDebugBuild)
        {
            // Shown only in debug builds. It jumps to results with hasSentData already true, so no
            // score is sent and the screen goes straight to waiting on the launcher.
            Rect skipButtonRect = new Rect(Screen.width * 0.9f,Screen.height * 0.05f,Screen.width * 0.05f,Screen.height * 0.05f);
            if (GUI.Button(skipButtonRect, new GUIContent("Skip"), "GlassButton"))
            {
                internalState = InternalState.results;
                hasSentData = true;
            }
        }

        GUI.skin = skin;

        float topPos = 0f;
        float leftPos = 0f;

        switch (internalState)
        {
            case InternalState.selectQuestionaire:
                // Waits until any course fetch started in Start has finished, then builds the
                // course list once and leaves this state in the same frame.
                if (!MCP.isTransmitting)
                {
                    internalState = InternalState.testing;

                    if(MCP.userInfo != null)
					{
                        // A nonzero insight number skips the questions and goes straight to course
                        // picking.
                        if(int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) != 0)
						{
                            internalState = InternalState.pickFeedback;
						}
					}

                    courseList.Clear();

                    string defaultFavourites = "Cricket,Rugby,Golf";

                    string[] favs;
                    if(MCP.userInfo != null)
					{
                        favs = MCP.userInfo.courseName.Split(',');
					}
                    else
					{
                        favs = defaultFavourites.Split(',');
					}

                    foreach (string courseName in MCP.currentCourses)
                    {
                        Course course = new Course();
                        course.name = courseName;
                        course.selected = false;

                        // Pre-marks the user's saved favourites, or the defaults without a user,
                        // as selected. It stops marking once the counter reaches three.
                        if (selectedCoursesNo < 3)
                        {
                            foreach (string s in favs)
                            {
                                if (s == courseName)
                                {
                                    course.selected = true;
                                    selectedCoursesNo++;
                                }
                            }
                        }
                        courseList.Add(course);
                    }
                }
                break;
            case InternalState.testing:
                GUI.color = Color.white;
                GUI.skin.label.alignment = TextAnchor.UpperCenter;
                GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                GUI.skin.label.wordWrap = true;
                GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.125f), questions[question].text);
                int i = 0;

                // Displays a list of toggle buttons with a possible answer per line
                foreach (Answer a in questions[question].answers)
                {
                    Rect r = new Rect(Screen.width * 0.4f, Screen.height * 0.25f + (i * (Screen.height * 0.1f)), Screen.width * 0.2f, Screen.height * 0.125f);
                    if (a.selected == false)
                    {
                        // An unselected answer takes the toggle's new value. A selected one is
                        // drawn but its return value is ignored, so clicking it again cannot clear
                        // it.
                        a.selected = GUI.Toggle(r, a.selected, a.text, "InsightToggle");

                        if (a.selected == true)
                        {
                            PlaySound(click, 1f);
                        }
                    }
                    else
                    {
                        GUI.Toggle(r, a.selected, a.text, "InsightToggle");
                    }

                    // Keeps the question single-choice: a selected answer clears all its siblings
                    // and marks the question answered. Once set, answered never goes back to
                    // false.
                    if (a.selected == true)
                    {
                        questions[question].answered = true;

                        // We want to only select only one question, so when one is selected all others will be deselected.
                        foreach (Answer ans in questions[question].answers)
                        {
                            if (a != ans)
                            {
                                if (ans.selected)
                                {
                                    ans.selected = false;
                                }
                            }
                        }
                    }

                    i++;
                }

                // Creates the "Next" or "Submit" button at the bottom of the page
                Rect nextButtonRect = new Rect(Screen.width * 0.33f, Screen.height * 0.8f, Screen.width * 0.33f, Screen.height * 0.15f);
                // The button appears only after an answer is chosen. It reads "Next" until the
                // last question, where it becomes "Submit".
                if (questions[question].answered == true)
                {
                    if (GUI.Button(nextButtonRect, question < questions.Count-1 ? "Next" : "Submit", "LightBlueButton"))
                    {
                        PlaySound(swish, 1f);
                        // "Next" will go to the next question.
                        if (question < questions.Count - 1)
                        {
                            Debug.Log("Going to next question");
                            if (question < questions.Count - 1)
                            {
                                question++;
                            }
                        }
                        // "Submit" will trigger Calculate() and will go to the results page.
                        else
                        {
                            Debug.Log("Submitting answers...");
                            Calculate();
                            scrollPosition = Vector2.zero;
                            // Resets the scroll so the course grid opens at the top.
                            internalState = InternalState.pickFeedback;
                        }
                    }
                }
                break;

            case InternalState.pickFeedback:
                Rect boxRect = new Rect(screenSize.width * 0.05f, screenSize.height * 0.135f, screenSize.width * 0.9f, screenSize.height * 0.8f);
                GUI.Label(new Rect((Screen.width * 0.5f) - (Screen.width * 0.15f), Screen.height * 0.025f, Screen.width * 0.3f, Screen.height * 0.1f), "Choose your feedback", "ScreenTitle");
                GUI.Box(boxRect,string.Empty, "GlassBox");
                Rect labelRect = new Rect(screenSize.width * 0.05f, Screen.height * 0.18f, Screen.width * 0.9f, Screen.height * 0.05f);
                GUI.Label(labelRect, "After completing Insight your feedback will look at SolriVio's life skills.", "InnerLabelCenter");
                labelRect.y += screenSize.height * 0.05f;
                GUI.Label(labelRect, "You can also view your feedback in up to 3 other areas that interest you", "InnerLabelCenter");

                GUI.Box(new Rect((Screen.width * 0.55f) - (Screen.width * 0.48f), Screen.height * 0.3f, Screen.width * 0.83f, Screen.height * 0.5f), string.Empty , "PopOutGizmo_Header");
                Rect boundingBox = new Rect((Screen.width * 0.55f) - (Screen.width * 0.48f), Screen.height * 0.3f, Screen.width * 0.87f, Screen.height * 0.5f);

                Rect viewRect = new Rect(Screen.width * 0.3f, Screen.height * 0.5f, Screen.width * 0.825f, Screen.height * 0.05f * courseList.Count);
                
                scrollPosition = GUI.BeginScrollView(boundingBox, scrollPosition, viewRect);

                float gap = boundingBox.width * 0.025f;
                // Sizes three columns with four gaps. With Screen.width 1000, boundingBox width is
                // 870, the gap is 21.75, viewRect width is 825 and each button is 246 wide.
                // leftPos then runs 21.75, 289.5 and 557.25, and reaches 825 after the third
                // button, which is at least 742.5, so it wraps to a new row.
                float width = (viewRect.width - (gap * 4)) / 3f;
                // Sizes the rows so four rows with five gaps fill the visible box height.
                float height = ((boundingBox.height - (gap * 5)) / 4f);

                leftPos = gap;
                topPos = gap;
					for(int xx = 0; xx < courseList.Count; xx++)
					{
                        Rect buttonRect = new Rect(viewRect.x + leftPos, viewRect.y + topPos, width, height);
                        if(GUI.Button(buttonRect, courseList[xx].name, courseList[xx].selected ? "RedButtonInvert" : "WhiteTextButton"))
						{
                            if(courseList[xx].selected)
							{
                                PlaySound(click, 1f);
                                courseList[xx].selected = false;
                                selectedCoursesNo--;
							}
                            else
							{
                                // A fourth selection is ignored. The pop sound's pitch rises with
                                // the count: 1.0, 1.125 and 1.25 for the first, second and third
                                // pick.
                                if(selectedCoursesNo < 3)
								{
                                    PlaySound(pop, 1f + (selectedCoursesNo * 0.125f));
                                    courseList[xx].selected = true;
                                    selectedCoursesNo++;
								}
							}
						}
						leftPos += width + gap;

                        if(leftPos >= viewRect.width *0.9f)
						{
							leftPos = gap;
							topPos += height + gap;
						}
					}

                GUI.EndScrollView();

                if (GUI.Button(new Rect((Screen.width * 0.5f) - (Screen.width * 0.1f), Screen.height * 0.8325f, Screen.width * 0.2f, Screen.height * 0.075f), "OK", "RedButtonInvert"))
                {
                    PlaySound(click, 1f);
                    courseStr = string.Empty;
                    int count = 0;

                    // Joins at most three selected names in list order. For example, Cricket and
                    // Golf give "Cricket,Golf," and the trim makes that "Cricket,Golf". With
                    // nothing selected the string is empty.
                    for(int index = 0; index < courseList.Count; index++)
					{
                        if(courseList[index].selected)
						{
                            courseStr += courseList[index].name + ",";
						    count++;
                            if(count >= 3)
							{
                                break;
							}
						}
					}

                    courseStr = courseStr.TrimEnd(',');

                    Debug.Log("Setting course string with: " + courseStr);

                    if(MCP.userInfo != null)
					{
                        // The joined string is sent through MCP and also stored locally on
                        // userInfo, but only when a user is logged in.
                        StartCoroutine(MCP.SetCurrentCourses(courseStr));
                        MCP.userInfo.courseName = courseStr;
					}

                    internalState = InternalState.sendFeedback;
                }
                break;
            case InternalState.sendFeedback:
                // Waits for the course update to finish transmitting. Clearing hasSentData lets
                // the results state send the score on its first frame.
                if(!MCP.isTransmitting)
				{
                    internalState = InternalState.results;
                    hasSentData = false;
				}
                break;
            case InternalState.results:
                GUI.skin = skin;
                GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);

                // The first results frame sends the score. Later frames wait for the launcher to
                // stop transmitting, then move it to the next assessment and allow loading. The
                // finished state does nothing further.
                if (!hasSentData)
                {
					SendData(score.ToString());
                    GUI.skin.label.fontSize = 20;

					hasSentData = true;
                }
                else if (!Insight_Launcher.Insight_Launcher.isTransmitting)
                {
                    Insight_Launcher.Insight_Launcher.currentAssessment++;
                    Insight_Launcher.Insight_Launcher.allowLoad = true;
                    internalState = InternalState.finished;
                }

                break;
        }
    }
}
