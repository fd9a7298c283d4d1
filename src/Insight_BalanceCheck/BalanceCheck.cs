/*
 * Runs a balance assessment as a state machine held in internalState, which DoGUI and Update
 * share. DoGUI draws instruction pages, a running clock, Continue buttons, an optional debug list,
 * a feedback question and a final black screen, and it advances the state on button presses.
 * Update records accelerometer samples during the five recording states and advances when the time
 * is up. Each recording is reduced to one averaged DataLog in mainLog. State 1 is a 10 s
 * calibration, and states 4, 7, 10 and 13 are 30 s balance stages. After the last stage,
 * WriteResults serializes the log to JSON and hands it to Insight_Launcher, then the launcher is
 * told to move on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Insight_Launcher;
using LitJson;

namespace Insight_BalanceCheck
{
    public class BalanceCheck : InsightBase
    {
        /// <summary>
        /// Durations are in seconds. CALIBRATION_TIME ends the first recording (state 1), and
        /// BALANCE_TIME, copied into balanceTime in Start, ends the other four.
        /// </summary>
        public static class Constants
        {
            public const string version = "1.0";
            public const float BALANCE_TIME = 30.0f;
            public const float CALIBRATION_TIME = 10.0f;
        }


        /// <summary>
        /// Current step of the flow. 0, 3, 6, 9 and 12 show instructions. 1, 4, 7, 10 and 13
        /// record. 2, 5, 8, 11 and 14 wait for Continue. 15 shows results, 16 asks for feedback, 17
        /// sends and 18 is the end screen.
        /// </summary>
        int internalState;
        /// <summary>
        /// Stamped on each averaged entry. It starts at 1 for calibration and rises after every
        /// recording, so mainLog entries carry 1 to 5.
        /// </summary>
        private int testStage = 1;
        public GameObject avatar;
        public Animator animator;
        Vector3 curAc;
        bool feedbackPositive = true;
        /// <summary>
        /// mainLog gets one averaged entry per recording, in order. tempLog holds the raw samples
        /// of the recording in progress and is cleared after averaging.
        /// </summary>
        List<DataLog> mainLog;
        List<DataLog> tempLog;
        /// <summary>
        /// Seconds since the current recording began, reset to 0 when it ends. timeStamp counts
        /// seconds since the last stored sample.
        /// </summary>
        float timer;
        float timeStamp;
        float balanceTime = 30f;
        System.TimeSpan t;
        string niceTime;

        Vector2 scrollPosition; // for debugging

        //For results
        Data testData;
        public bool debug;
        DataLog finishedLog;
        Texture screenshot1;
        Texture screenshot2;
        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;

        /// <summary>
        /// Index into insights that picks the instruction pages. It rises by one at each Continue
        /// from 2 to 11, so it reaches 4, and state 14 sets it back to 0.
        /// </summary>
        int currentInstructionsStage;

        /// <summary>
        /// Object that WriteResults serializes to JSON. feedbackPositive is kept as the text "True"
        /// or "False".
        /// </summary>
        public class Data
        {
            public List<DataLog> insightData;
            public string feedbackPositive = "True";
        }

        /// <summary>
        /// One accelerometer reading or average, in g as Input.acceleration reports it. Update
        /// stores the device's y axis in X and its x axis in Y.
        /// </summary>
        public class DataLog
        {
            public float X;
            public float Y;
            public float Z;
            public int testNumber;
        }

        void Start()
        {
            Init();
            debug = Debug.isDebugBuild;

            mainLog = new List<DataLog>();
            tempLog = new List<DataLog>();
            // avatar must be assigned before Start runs. Otherwise GetComponent is called on null
            // and throws.
            animator = avatar.GetComponent<Animator>();

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            balanceTime = Insight_BalanceCheck.BalanceCheck.Constants.BALANCE_TIME; 


            currentInstructionsStage = 0;
            hasSentData = false;
            ResetInstructionsScreen();
            StartScreenFade(Color.black, 1.5f, 1, 0);

        }

        /// <summary>
        /// Recording states only draw the clock here. Their move to the next state happens in
        /// Update once the timer runs out.
        /// </summary>
        public override void DoGUI()
        {
            if (Debug.isDebugBuild)
            {
                GUI.color = Color.white;
                // Jumps straight to state 17 with hasSentData already true. WriteResults is then
                // never called, and the flow moves on as soon as the launcher is not transmitting
                // and no sound is playing.
                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = 17;
                    hasSentData = true;
                }
            }

            // Sized from Screen on the first GUI pass, while the width is still 0. The Continue
            // buttons lay out from it afterwards.
            if (screenSize.width == 0.0f)
            {
                screenSize = new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);
            }

            GUI.skin = skin;

            switch (internalState)
            {
                case 0:
                    // When the instruction pages report they are done, Start1 fires and Update
                    // begins the calibration recording in state 1.
                    if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot))
                    {
                        animator.SetTrigger("Start1");
                        PlaySound(win, 1.0f);
                        internalState = 1;
                    }
                    break;
                case 1:
                    // Draw back blank button
                    DrawBackground();
                    GUI.color = Color.white;
                    t = TimeSpan.FromSeconds(timer);
                    // D2/D3 zero-pad each part. For example, a timer of 12.345 s gives
                    // "00:00:12:345".
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.Label(new Rect(10, 10, 500, 100), niceTime);
                    break;
                case 2:
                    // The Continue button is 0.2 × 0.125 of the screen, placed at x = 0.76 width
                    // and y = 0.859375 height. On a 1920×1080 screen it sits at (1459.2, 928.1)
                    // with size 384×135.
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        // Each stage's trigger fires twice: here on Continue and again when its
                        // instruction pages close. The stages use Start1 through Start4 in turn.
                        animator.SetTrigger("Start1");
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        // Moves to the next stage's instruction pages. ResetInstructionsScreen is
                        // called right after so those pages start fresh.
                        currentInstructionsStage += 1;
                        ResetInstructionsScreen();
                    }
                    break;
                case 3:

                    if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot))
                    {
                        animator.SetTrigger("Start1");
                        PlaySound(win, 1.0f);
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                    }
                    break;
                case 4:
                    // Draw back blank button
                    DrawBackground();
                    GUI.color = Color.white;
                    t = TimeSpan.FromSeconds(timer);
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.Label(new Rect(10, 10, 500, 100), niceTime);
                    break;
                case 5:
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        animator.SetTrigger("Start2");
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        currentInstructionsStage += 1;
                        ResetInstructionsScreen();
                    }
                    break;
                case 6:

                    if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot))
                    {
                        animator.SetTrigger("Start2");
                        PlaySound(win, 1.0f);
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                    }
                    break;
                case 7:
                    // Draw back blank button
                    DrawBackground();
                    GUI.color = Color.white;
                    t = TimeSpan.FromSeconds(timer);
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.Label(new Rect(10, 10, 500, 100), niceTime);
                    break;
                case 8:
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        animator.SetTrigger("Start3");
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        currentInstructionsStage += 1;
                        ResetInstructionsScreen();
                    }
                    break;
                case 9:

                    if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot))
                    {
                        animator.SetTrigger("Start3");
                        PlaySound(win, 1.0f);
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                    }
                    break;
                case 10:
                    // Draw back blank button
                    DrawBackground();
                    GUI.color = Color.white;
                    t = TimeSpan.FromSeconds(timer);
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.Label(new Rect(10, 10, 500, 100), niceTime);
                    break;
                case 11:
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        animator.SetTrigger("Start4");
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        currentInstructionsStage += 1;
                        ResetInstructionsScreen();
                    }
                    break;
                case 12:

                    if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot))
                    {
                        animator.SetTrigger("Start4");
                        PlaySound(win, 1.0f);
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                    }
                    break;
                case 13:
                    // Draw back blank button
                    DrawBackground();
                    GUI.color = Color.white;
                    t = TimeSpan.FromSeconds(timer);
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.Label(new Rect(10, 10, 500, 100), niceTime);
                    break;
                case 14:
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        // No animator trigger here. The state moves to 15, where
                        // SetAvatarVisibility hides the Character layer.
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        // Puts the instruction index back to the first set once all stages are
                        // done.
                        currentInstructionsStage = 0;
                        ResetInstructionsScreen();
                    }
                    break;
                case 15:
                    // Lists every averaged entry. i counts rows from 1, so it matches the entry's
                    // place in mainLog, and rows step down by 0.075 of the screen height. The
                    // scroll content is fixed at 2000 px high.
                    if (debug)
                    {
                        float y = 0.0f;
                        GUI.skin.label.fontSize = 20;
                        scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.98f), scrollPosition, new Rect(0, 0, Screen.width * 0.7f, 2000));
                        float i = 0.0f;
                        foreach (DataLog log in mainLog)
                        {
                            i++;
                            GUI.Label(new Rect(0, y, (float)Screen.width, Screen.height * 0.15f), "TestStage = " + i + " X G's = " + log.X + " Y G's = " + log.Y + " Z G's = " + log.Z);
                            y = y + (Screen.height * 0.075f);
                        }
                        GUI.EndScrollView();
                    }
                    if (GUI.Button(new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(3511), "LightBlueButton"))
                    {
                        internalState = 16;
                    }
                    break;
                case 16:
                    // When no feedback is requested, the result is recorded as positive and the
                    // question is skipped.
                    if (!getFeedback)
                    {
                        feedbackPositive = true;
                        internalState = 17;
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
                            internalState = 17;
                        }
                        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            internalState = 17;
                        }
                    }
                    break;
                case 17:
                    // WriteResults sets hasSentData, so sending starts once. Later GUI passes fall
                    // through to the wait below.
                    if (!hasSentData)
                    {
                        WriteResults();

                    }

                    else if (!Insight_Launcher.Insight_Launcher.isTransmitting && !IsSoundPlaying())
                    {
                        Insight_Launcher.Insight_Launcher.currentAssessment += 1;
                        Insight_Launcher.Insight_Launcher.allowLoad = true;
                        insightProgress += 1;
                        internalState = 18;
                    }
                    break;
                case 18:
                    // Keeps the screen black after hand-off to the launcher.
                    FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black);
                    break;
            }
        }

        /// <summary>
        /// On the Continue states the "Character" layer bit is added to the camera mask. On all
        /// other states it is taken out of the mask. Bit 0 is always added back afterwards.
        /// </summary>
        void SetAvatarVisibility(int state)
        {
            switch (state)
            {
                case 2:
                case 5:
                case 8:
                case 11:
                case 14:
                    mainCamera.cullingMask |= (1 << LayerMask.NameToLayer("Character"));
                    break;
                default:
                    mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Character"));
                    Debug.Log("Hiding avatar");
                    break;
            }
            // LayerMask.NameToLayer returns -1 for an unknown name. In C# a shift count is masked
            // to 5 bits, so 1 << -1 becomes bit 31.
            mainCamera.cullingMask |= 1 << 0;
        }


        /// <summary>
        /// Only the recording states do work here. The other states are driven by DoGUI.
        /// </summary>
        void Update()
        {
            switch (internalState)
            {
                case 1:
                    timer += Time.deltaTime;
                    timeStamp += Time.deltaTime;

                    curAc = Input.acceleration;
                    // The first 3 s of each recording are not sampled. After that, a sample is
                    // stored once more than 0.1 s has passed since the last one. That gives at
                    // most about 70 samples for calibration and about 270 per balance stage, fewer
                    // at low frame rates.
                    if (timer >= 3.0 && timeStamp > 0.1f)
                    {
                        DataLog temp = new DataLog();
                        // X and Y are swapped on purpose to match the DataLog layout.
                        temp.X = curAc.y;
                        temp.Y = curAc.x;
                        temp.Z = curAc.z;
                        temp.testNumber = testStage;
                        if(debug)
                        Debug.Log("Write data");
                        tempLog.Add(temp);
                        timeStamp = 0;
                    }
                    // Each axis is averaged separately. For example, X samples of 0.1, 0.2 and 0.3
                    // give an entry with X = 0.2.
                    if (timer >= Insight_BalanceCheck.BalanceCheck.Constants.CALIBRATION_TIME)
                    {
                        timer = 0;
                        float tempX = 0.0f;
                        float tempY = 0.0f;
                        float tempZ = 0.0f;
                        int count = 0;
                        foreach (DataLog log in tempLog)
                        {

                            tempX += log.X;
                            tempY += log.Y;
                            tempZ += log.Z;
                            count++;

                        }
                        tempX = tempX / count;
                        tempY = tempY / count;
                        tempZ = tempZ / count;
                        finishedLog = new DataLog();
                        finishedLog.X = tempX;
                        finishedLog.Y = tempY;
                        finishedLog.Z = tempZ;
                        finishedLog.testNumber = testStage;
                        mainLog.Add(finishedLog);
                        tempLog.Clear();
                        // Moves to the Continue state 2, shows the Character layer and plays the
                        // win sound.
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        PlaySound(win, 1.0f);
                        testStage += 1;
                    }
                    break;
                // Same sampling as calibration but bounded by balanceTime. Raw samples here keep
                // testNumber 0, and only the averaged entry gets testStage.
                case 4:
                case 7:
                case 10:
                case 13:
                    timer += Time.deltaTime;
                    timeStamp += Time.deltaTime;
                    curAc = Input.acceleration;
                    if (timer >= 3.0 && timeStamp > 0.1f)
                    {
                        DataLog temp = new DataLog();
                        temp.X = curAc.y;
                        temp.Y = curAc.x;
                        temp.Z = curAc.z;
                        if (debug)
                        Debug.Log("Write data x" + temp.X + " y" + temp.Y + " z" + temp.Z);
                        tempLog.Add(temp);
                        timeStamp = 0;
                    }
                    if (timer >= balanceTime)
                    {
                        timer = 0;
                        float tempX = 0.0f;
                        float tempY = 0.0f;
                        float tempZ = 0.0f;
                        int count = 0;
                        foreach (DataLog log in tempLog)
                        {

                            tempX += log.X;
                            tempY += log.Y;
                            tempZ += log.Z;
                            count++;
                            Debug.Log(tempX);
                        }
                        tempX = tempX / count;
                        tempY = tempY / count;
                        tempZ = tempZ / count;
                        finishedLog = new DataLog();
                        finishedLog.X = tempX;
                        finishedLog.Y = tempY;
                        finishedLog.Z = tempZ;
                        finishedLog.testNumber = testStage;
                        mainLog.Add(finishedLog);
                        testStage += 1;
                        tempLog.Clear();
                        internalState += 1;
                        SetAvatarVisibility(internalState);
                        PlaySound(win, 1.0f);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies mainLog into a new Data with the feedback flag and serializes it with LitJson's
        /// JsonMapper. The JSON goes to the launcher's StartSendData coroutine tagged
        /// "BalanceCheck" and "1.0".
        /// </summary>
        void WriteResults()
        {
            if (debug)
            Debug.Log("Sending here...");
            testData = new Data();
            testData.insightData = new List<DataLog>();
            foreach (DataLog log in mainLog)
            {
                testData.insightData.Add(log);
            }
            // bool.ToString yields "True" or "False".
            testData.feedbackPositive = feedbackPositive.ToString();

            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(JsonMapper.ToJson(testData), "BalanceCheck", "1.0"));
            // Set at once, not when transmission ends. DoGUI state 17 then polls isTransmitting to
            // know when the send has finished.
            hasSentData = true;
        }
    }
}
