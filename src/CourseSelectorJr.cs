using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Environment = System.Environment;

/// <summary>
/// Example Insight Minigame
///
/// </summary>
///
public class CourseSelectorJr : InsightBaseJr
{
    //Current version of the game, modify this every time you push out a new build ONLY
    private const float VERSION = 1.0f;

    /// <summary>
    /// Only selectQuestionaire, testing, results and finished are ever set; finished has no case in
    /// DoGUI, so the screen draws only the Skip button from then on.
    /// </summary>
    public enum InternalState
    {
        selectQuestionaire,
        testing,
        results,
        feedback,
        finished
    }

    /// <summary>
    /// Serializable so answer lists can be filled in from the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class Answer
    {
        public string text;
        public float score;
        public bool selected;
    }

    [System.Serializable]
    public class Question
    {
        public bool answered = false;

        public string text;
        public Answer[] answers;
    }

    /// <summary>
    /// Must hold at least one question with answers, since the testing state indexes
    /// questions[question] directly.
    /// </summary>
    public List<Question> questions = new List<Question>();

    /// <summary>
    /// Index of the question on screen; it only ever counts up, from 0 to questions.Count - 1.
    /// </summary>
    private int question;
    private float score;

    private InternalState internalState;

    //On Start initialise the framework and begin with the questionnaire.
    void Start()
    {
        Init();

        internalState = InternalState.selectQuestionaire;
        // Reset so the results state sends the score exactly once.
        hasSentData = false;
    }

    /// <summary>
    /// Loads game data from a text file.
    /// </summary>
    /// <param name="versionNumber"> Version of the game you are loading. </param>
    /// <returns> Returns data as a string, you must convert this to the datatype you saved it as. </returns>
    public string LoadData(float versionNumber)
    {
        //Use Application.dataPath + "/[your filename]_save_v" + versionNumber + ".txt"
        string fileContents = File.ReadAllText(Application.dataPath + "/courseselector_save_v" + versionNumber.ToString("F1") +
                                               ".txt");

        return fileContents;
    }

    /// <summary>
    /// Saves data to a text file.
    /// </summary>
    /// <param name="saveData"> The data you want to save.</param>
    public void SaveData(string saveData)
    {
        Debug.Log("Saving Ability Profile data...");
        // The save name uses VERSION formatted as "F1", so 1.0f gives
        // "courseselector_save_v1.0.txt".
        TextWriter tw = new StreamWriter(Application.dataPath + "/courseselector_save_v" + VERSION.ToString("F1") +
                                         ".txt");
        tw.WriteLine(saveData);
        tw.Close();
        Debug.Log("Saved to: " + Application.dataPath + "/courseselector_save_v" + VERSION.ToString("F1") + ".txt");
    }

    /// <summary>
    /// Sends data to Insight.
    /// </summary>
    /// <param name="data">
    /// The data you want to send to Insight.
    /// </param>
    /// <returns></returns>
    public void SendData(string data)
    {
        // The launcher coroutine runs on this component, so the send stops if this object is
        // disabled or destroyed.
        StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(data, "CourseSelector",
            VERSION.ToString("F1")));
    }

    public void Calculate()
    {
        // Reset first so a repeated call does not add to an earlier total.
        score = 0.0f;

        Debug.Log("Calculating Zing course score...");

        // Sums every selected answer over all questions; unanswered questions add 0, and negative
        // scores lower the total.
        for(int q=0; q < questions.Count; q++)
            foreach(Answer answer in questions[q].answers)
            {
                if(answer.selected)
                {
                    score += answer.score;
                }
            }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateScreen();
    }

    /// <summary>
    /// Draws the questionnaire and moves through its stages.
    /// </summary>
    public override void DoGUI()
    {
        // Drawn every frame before the state switch, so Skip works from any state before finished; setting
        // hasSentData means no score is sent and the flow goes straight to waiting on the
        // launcher.
        if(GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton")
           && internalState != InternalState.finished)
        {
            internalState = InternalState.results;
            hasSentData = true;
        }

        GUI.skin = skin;

        switch (internalState)
        {
            // Passes straight into testing on the first GUI frame.
            case InternalState.selectQuestionaire:
                internalState = InternalState.testing;
                break;
            case InternalState.testing:

                GUI.color = Color.white;

                GUI.skin.label.alignment = TextAnchor.UpperCenter;
                // Font size scales with screen width, e.g. 1920 px wide gives 48.
                GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                GUI.skin.label.wordWrap = true;

                GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.125f), questions[question].text);

                int i = 0;
                foreach(Answer answer in questions[question].answers)
                {
                    //if answer is not selected, select answer
                    //else keep it selected (for that frame)

                    Rect toggleRect = new Rect(Screen.width * 0.4f, Screen.height * 0.25f + i * (Screen.height * 0.1f), Screen.width * 0.2f, Screen.height * 0.125f);

                    // A selected answer is drawn but its toggle result is dropped, so clicking it
                    // again cannot clear it; at least one answer stays chosen.
                    if(!answer.selected)
                    {
                        answer.selected = GUI.Toggle(toggleRect, answer.selected, answer.text, "InsightToggle");
                    }
                    else
                    {
                        GUI.Toggle(toggleRect, answer.selected, answer.text, "InsightToggle");
                    }

                    //if answer is selected, set question to answered and deseleect all other answers
                    if(answer.selected)
                    {
                        questions[question].answered = true;
                        // Clears the other answers so the question keeps a single choice once one
                        // is picked.
                        foreach(Answer answerOther in questions[question].answers)
                            if(answer != answerOther && answerOther.selected)
                                answerOther.selected = false; 
                    }  
                    
                    i++;
                }

                Rect nextRect = new Rect(Screen.width * 0.33f, Screen.height * 0.8f, Screen.width * 0.33f, Screen.height * 0.15f);

                //If answer is selected, allow player to advance
                if(questions[question].answered)
                {
                    //Next button to go to next question if there are more, submit after the last one
                    if(GUI.Button(nextRect, question < questions.Count - 1 ? "Next" : "Submit", "LightBlueButton"))
                    {
                        PlaySound(click, 1f);

                        // The last question shows Submit instead of Next and leads to scoring and
                        // results.
                        if (question < questions.Count - 1)
                        {
                            Debug.Log("Going to next question");
                            if(question < questions.Count - 1)
                                question++;
                        }
                        else
                        {
                            Debug.Log("Submitting answers...");

                            Calculate();

                            internalState = InternalState.results;
                        }
                    }
                }

                break;
            case InternalState.results:
                GUI.skin = skin;
                GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                // First frame in results sends the total and starts the fade; later frames wait
                // for the launcher.
                if (!hasSentData)
                {
                    SendData(score.ToString());
                    StartScreenFade(Color.black, 2.0f, 0.0f, 1.0f);
                    GUI.skin.label.fontSize = 20;
                    hasSentData = true;
                }
                else
                {
                    // Advances the assessment only after transmission ends; moving to finished
                    // stops the increment from running again.
                    if (!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting)
                    {
                        Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                        Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                        internalState = InternalState.finished;
                    }
                }

                break;
        }
    }
}
