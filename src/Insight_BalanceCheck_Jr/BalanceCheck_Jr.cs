/*
 * Runs a balance assessment as a GUI-driven state machine: a 10-second calibration, then four
 * 30-second balance trials, each introduced by an instruction screen and a countdown. DoGUI draws
 * the screen for the current internalState and advances it on button presses. In the same
 * countdown states, Update samples the accelerometer, averages each stage's samples into one
 * record and advances the state when the stage's time is up. The averaged records collect in
 * mainLog, which WriteResults serializes to JSON with the feedback answer and hands to the
 * launcher's sending coroutine, after which the code waits for transmission and sound to end
 * before moving the launcher on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


namespace Insight_BalanceCheck_Jr {
    /// <summary>
    /// States run in order: 0 instructions, 1 calibration, then for each trial a Continue screen,
    /// an instruction screen and a timed countdown (2–4, 5–7, 8–10, 11–13), then 14 Continue, 15
    /// debug results, 16 feedback, 17 send and 18 black screen.
    /// </summary>
    public class BalanceCheck_Jr : InsightBaseJr {

        public static class Constants{

            /// <summary>
            /// Sent with the results as the task version string.
            /// </summary>
            public const string version = "1.0"; //taskVersion

            /// <summary>
            /// Length in seconds of each balance trial (states 4, 7, 10, 13); samples are kept only
            /// from the 3 s mark, so about 27 s of each trial is averaged.
            /// </summary>
            public const float BALANCE_TIME = 30.0f;
            /// <summary>
            /// Length in seconds of the calibration stage (state 1); with samples starting at 3 s,
            /// about 7 s are averaged.
            /// </summary>
            public const float CALIBRATION_TIME = 10.0f;



        }

        /// <summary>
        /// Payload passed to JsonMapper.ToJson; its public fields become the JSON keys insightData
        /// and feedbackPositive.
        /// </summary>
        public class Data {

            public List<DataLog> insightData;

            //feedback
            public string feedbackPositive = "True";

        }

        /// <summary>
        /// One accelerometer reading, or the mean of a stage's readings; X holds the device's y
        /// axis and Y its x axis, as swapped in Update.
        /// </summary>
        public class DataLog{


            public float X;
            public float Y;
            public float Z;

            /// <summary>
            /// Stage the record belongs to: 1 for calibration, 2 to 5 for the trials. Raw samples
            /// taken during trials leave it at 0; only their mean gets the stage number.
            /// </summary>
            public int testNumber;




        }

        public GameObject avatar;

        /// <summary>
        /// Incremented after each stage's mean is stored, so it runs from 1 to 6 by the end.
        /// </summary>
        private int testStage = 1; 
        /// <summary>
        /// Current step of the state machine, read and advanced by both DoGUI and Update.
        /// </summary>
        private int internalState = 0;

        //buffer calibration here
        private Vector3 curAc;

        /// <summary>
        /// One averaged record per completed stage, five in all after state 13; this list is what
        /// gets sent.
        /// </summary>
        private List<DataLog> mainLog;
        /// <summary>
        /// Raw samples of the stage in progress; emptied once their mean is taken.
        /// </summary>
        private List<DataLog> tempLog;

        /// <summary>
        /// Seconds elapsed in the current stage since its countdown finished; reset to 0 at each
        /// stage's end and shown on screen by DoGUI.
        /// </summary>
        private float timer;
        /// <summary>
        /// Seconds since the last sample; it is reset to 0 rather than reduced by 0.1, so at 60 fps
        /// a sample is taken every 7 frames, about every 0.117 s.
        /// </summary>
        private float timeStamp;

        private TimeSpan t;
        /// <summary>
        /// Timer text rebuilt from t on each GUI pass.
        /// </summary>
        private string niceTime;

        private Vector2 scrollPosition;

        /// <summary>
        /// Built by WriteResults just before sending.
        /// </summary>
        private Data testData;

        /// <summary>
        /// Overwritten in Start with Debug.isDebugBuild, so a value set in the inspector does not
        /// last.
        /// </summary>
        public bool debug = false;

        /// <summary>
        /// Most recent stage mean; the same object is also added to mainLog.
        /// </summary>
        private DataLog finishedLog;


        //store stuff here
        private Texture screenshot1;
        private Texture screenshot2;

        //feedback 
        private bool feedbackPositive = true;

        /// <summary>
        /// Tick and cross images for the feedback buttons, loaded in Start.
        /// </summary>
        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;

        /// <summary>
        /// Index into insights for DrawInstructionsScreen; it moves from 0 to 4 as the Continue
        /// buttons are pressed and goes back to 0 after the last trial.
        /// </summary>
        private int currentInstructionsStage = 0;

        /// <summary>
        /// Trial length read by Update; set again to the constant in Start.
        /// </summary>
        private float balanceTime = Constants.BALANCE_TIME; 

        void Start () {

            // Base-class setup runs first, before the fields below are filled in.
            Init();

            debug = Debug.isDebugBuild;

            mainLog = new List<DataLog>();
            tempLog = new List<DataLog>();

            // Every countdown state is entered with these same two values, reset again each time
            // an instruction screen is finished.
            countdownTimer = 0.0f;
            countdownCount = 4.0f;

            playedGoSound = false;

            // Resources.Load finds these only inside a Resources folder; the as-cast leaves the
            // field null if the asset is missing or is not a Texture.
            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;


            balanceTime = Constants.BALANCE_TIME;
            currentInstructionsStage = 0;



            // Guards case 17 so that WriteResults runs only once.
            hasSentData = false;

            ResetInstructionsScreen();

            // Initial screen fade when the task opens.
            StartScreenFade(Color.black, 3.0f, 1.0f, 0.0f);

        }

        public override void DoGUI () {

            // In debug builds, Skip jumps straight to state 17 with hasSentData already set, so
            // nothing is sent and the task moves on once the launcher is idle and no sound plays.
            if (Debug.isDebugBuild && GUI.Button (new Rect(Screen.width*0.9f, Screen.height*0.1f, Screen.width*0.05f, Screen.height*0.05f), new GUIContent("Skip"), "GlassButton")) {
                internalState = 17;
                hasSentData = true;
            }

            // screenSize is captured once, on the first GUI pass, and places the Continue buttons;
            // later resolution changes do not move them.
            if (screenSize.width == 0.0f) {
                screenSize = new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);
            }
            GUI.skin = skin;

            switch(internalState){
            case 0:

                //intro 1

                if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot )) {

                    // Finishing the instructions plays a sound and resets the countdown fields so
                    // that state 1 starts a fresh countdown.
                    PlaySound(win, 1.0f);
                    internalState = 1;
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;

                }


                break;

            case 1:

                //countdown

                if(DrawCountdownScreen()){

                    // DrawCountdownScreen is also checked in Update; when it returns true, Update
                    // is adding to timer and this branch shows it counting up.
                    DrawBackground();

                    GUI.color = Color.white;

                    t = TimeSpan.FromSeconds( timer );

                    // Seconds and tenths: a timer of 12.34 gives t.Seconds 12 and t.Milliseconds
                    // 340, shown as "12.3"; t.Seconds wraps at 60, which the 30 s trials never
                    // reach.
                    niceTime = string.Format("{0:D2}.{1:D1}", 
                                             t.Seconds, 
                                             t.Milliseconds / 100 );

                    // Ten percent of screen width, e.g. 100 px on a 1000-px-wide screen.
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;

                    GUI.Label(new Rect(Screen.width*0.4f, 0.0f, Screen.width*0.3f, Screen.height), niceTime);


                }else{

                    // Until the countdown is over, only the countdown is drawn and Update records
                    // nothing.
                    DrawCountdownGUI();

                }


                break;

            // Continue button at the bottom right: on a 1000×800 screen it is a 200×100 rect at
            // (760, 687.5), leaving 40 px to the right and 12.5 px below.
            case 2:

                //intro 2

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    internalState++;
                    // Going from state 2 to 3 hides the Character layer again, since only the
                    // Continue states show it.
                    SetAvatarVisibility(internalState);
                    // Moves the instructions on to the next trial's pages.
                    currentInstructionsStage++;
                    ResetInstructionsScreen();

                }

                break;

            case 3:

                // Same as state 0, but for the page set chosen by currentInstructionsStage.
                if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot )) {

                    PlaySound(win, 1.0f);
                    internalState++;
                    SetAvatarVisibility(internalState);
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;


                }

                break;

            // The trial countdowns 4, 7, 10 and 13 draw exactly as state 1; only the stage length,
            // applied in Update, differs.
            case 4:

                //countdown

                if(DrawCountdownScreen()){

                    DrawBackground();

                    GUI.color = Color.white;

                    t = TimeSpan.FromSeconds( timer );

                    niceTime = string.Format("{0:D2}.{1:D1}", 
                                             t.Seconds, 
                                             t.Milliseconds / 100 );

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;

                    GUI.Label(new Rect(Screen.width*0.4f, 0.0f, Screen.width*0.3f, Screen.height), niceTime);


                }else{

                    DrawCountdownGUI();

                }

                break;

            case 5:

                //intro 3

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionsStage++;
                    ResetInstructionsScreen();

                }

                break;

            case 6:

                if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot )) {

                    PlaySound(win, 1.0f);
                    internalState++;
                    SetAvatarVisibility(internalState);
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;


                }

                break;

            case 7:

                //countdown

                if(DrawCountdownScreen()){

                    DrawBackground();

                    GUI.color = Color.white;

                    t = TimeSpan.FromSeconds( timer );

                    niceTime = string.Format("{0:D2}.{1:D1}", 
                                             t.Seconds, 
                                             t.Milliseconds / 100 );

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;

                    GUI.Label(new Rect(Screen.width*0.4f, 0.0f, Screen.width*0.3f, Screen.height), niceTime);


                }else{

                    DrawCountdownGUI();

                }


                break;

            case 8:

                //intro 4

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionsStage++;
                    ResetInstructionsScreen();

                }

                break;

            case 9:

                if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot )) {

                    PlaySound(win, 1.0f);
                    internalState++;
                    SetAvatarVisibility(internalState);
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;


                }

                break;

            case 10:

                if(DrawCountdownScreen()){

                    DrawBackground();

                    GUI.color = Color.white;

                    t = TimeSpan.FromSeconds( timer );

                    niceTime = string.Format("{0:D2}.{1:D1}", 
                                             t.Seconds, 
                                             t.Milliseconds / 100 );

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;

                    GUI.Label(new Rect(Screen.width*0.4f, 0.0f, Screen.width*0.3f, Screen.height), niceTime);


                }else{

                    DrawCountdownGUI();

                }

                break;

            case 11:

                //intro 5

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionsStage++;
                    ResetInstructionsScreen();

                }

                break;

            case 12:

                if (DrawInstructionsScreen(currentInstructionsStage, insights[currentInstructionsStage].instructionScreen[currentInstructionScreen].screenshot )) {

                    PlaySound(win, 1.0f);
                    internalState++;
                    SetAvatarVisibility(internalState);
                    countdownTimer = 0.0f;
                    countdownCount = 4.0f;


                }

                break;

            case 13:

                //countdown

                if(DrawCountdownScreen()){

                    DrawBackground();

                    GUI.color = Color.white;

                    t = TimeSpan.FromSeconds( timer );

                    niceTime = string.Format("{0:D2}.{1:D1}", 
                                             t.Seconds, 
                                             t.Milliseconds / 100 );

                    GUI.skin.label.fontSize = (int)(Screen.width * 0.1f);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;

                    GUI.Label(new Rect(Screen.width*0.4f, 0.0f, Screen.width*0.3f, Screen.height), niceTime);


                }else{

                    DrawCountdownGUI();

                }

                break;

            case 14:

                //results

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    // Leaving the last Continue screen hides the character and sets
                    // currentInstructionsStage back to 0.
                    internalState++;
                    SetAvatarVisibility(internalState);
                    currentInstructionsStage = 0;
                    ResetInstructionsScreen();

                }

                break;

            case 15:

                // Debug builds list each stored mean, one row per 7.5% of screen height, inside a
                // scroll area whose content is fixed at 2000 px high.
                if(debug){

                    float offset = 0.0f;
                    GUI.skin.label.fontSize = 20;

                    scrollPosition = GUI.BeginScrollView(new Rect(Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.8f, Screen.height * 0.98f), scrollPosition, new Rect(0.0f, 0.0f, Screen.width*0.7f, 2000.0f) );

                    float i = 0.0f;

                    foreach(DataLog da in mainLog){
                        

                        // i counts rows from 1, which matches each record's testNumber because
                        // records are added in stage order.
                        i++;

                        GUI.Label(new Rect(0.0f, offset, Screen.width, Screen.height*0.15f), "TestStage = " + i + " X G's = " + da.X  + " Y G's = " + da.Y + " Z G's = " + da.Z);
                        offset+= Screen.height * 0.075f;
                    }


                    GUI.EndScrollView();

                }

                if (GUI.Button (new Rect(screenSize.width - screenSize.width * 0.2f * 1.2f, screenSize.height - screenSize.height * 0.125f * 1.125f, screenSize.width * 0.2f, screenSize.height * 0.125f), MCP.Text(5005), "InsightWhiteButtonSmall")) {

                    // Continue moves on to the feedback question whether or not the debug list is
                    // shown.
                    internalState = 16;
                }

                break;

            case 16:

                //FEEDBACK?

                if(!getFeedback){
                    
                    
                    // With feedback turned off, the answer is recorded as positive and the
                    // question is skipped in the same frame.
                    feedbackPositive = true;
                    internalState = 17;
                    
                }else{
                    
                    
                    DrawBackground();
                    
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.color = Color.white;
                    
                    GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.6f, Screen.height*0.2f), "Did you understand the test?");
                    
                    // The tick on the left records a positive answer and the cross on the right a
                    // negative one; either moves on to sending.
                    if(GUI.Button (new Rect(Screen.width*0.1f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.4f), feedbackButtonPositive)){
                        
                        
                        feedbackPositive = true;
                        internalState = 17;
                        
                    }
                    
                    
                    if(GUI.Button (new Rect(Screen.width*0.7f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.4f), feedbackButtonNegative)){
                        
                        
                        feedbackPositive = false;
                        internalState = 17;
                        
                    }
                    
                }
            



                break;

            case 17:

                // The first pass in state 17 sends; later passes wait.
                if(!hasSentData){

                    WriteResults();

                }else if(!Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting && !IsSoundPlaying()){

                    // Reached only when the launcher is no longer transmitting and no sound plays;
                    // these three updates move the launcher to the next assessment and allow it to
                    // load.
                    Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                    
                    Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                    insightProgress++;
                    
                    // Moving to state 18 makes this block run only once.
                    internalState = 18;
                    StartScreenFade(Color.black, 1.0f, 0.0f, 1.0f);

                }



                break;

            case 18:

                // Once the fade has finished, the screen is kept filled with black on every GUI
                // pass.
                if(!fadingScreen){
                    
                    FillColor( new Rect(0, 0, Screen.width, Screen.height), Color.black );
                }


                break;



            }

        }

        /// <summary>
        /// On the Continue steps (2, 5, 8, 11 and 14) the "Character" layer bit is added to the
        /// main camera's culling mask; on all other steps it is taken out. Bit 0 is always kept.
        /// </summary>
        private void SetAvatarVisibility(int state){

            
            if(state == 2 || state == 5 || state == 8 || state == 11 || state == 14)
                mainCamera.cullingMask |= (1 << LayerMask.NameToLayer("Character"));
            else
                mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Character"));
            // Bit 0 is Unity's Default layer.
            mainCamera.cullingMask |= 1;
            
            
            
        }

        void Update () {

            //accelerometer state (countdown)
            switch(internalState){
            // Calibration stage: the same sampling as the trials, but it ends after
            // CALIBRATION_TIME.
            case 1:

                if(DrawCountdownScreen()){

                    timer += Time.deltaTime;
                    timeStamp += Time.deltaTime;

                    // Latest reading; Unity reports Input.acceleration in units of g.
                    curAc = Input.acceleration;

                    //record data after calibration, every 0.1 seconds
                    if(timer >= 3.0f && timeStamp > 0.1f){

                        // The first 3 s of each stage are not recorded; after that a sample is
                        // kept whenever more than 0.1 s has passed since the previous one.
                        DataLog dl = new DataLog();

                        // The device's x and y axes are swapped into the record's Y and X.
                        dl.X = curAc.y;
                        dl.Y = curAc.x;
                        dl.Z = curAc.z;


                        dl.testNumber = testStage;

                        if(debug){
                            Debug.Log("Write data");
                        }

                        tempLog.Add(dl);

                        timeStamp = 0.0f;

                    }

                    if(timer >= Constants.CALIBRATION_TIME){

                        // timer restarts from 0 for the next stage while timeStamp keeps its
                        // value, so the next stage's first sample comes on its first frame at or
                        // past 3 s.
                        timer = 0.0f;

                        float meanX = 0.0f;
                        float meanY = 0.0f;
                        float meanZ = 0.0f;
                        
                        int size = 0;
                        
                        foreach(DataLog recdat in tempLog){
                            
                            meanX += recdat.X;
                            meanY += recdat.Y;
                            meanZ += recdat.Z;
                            
                            ++size;
                            
                        }

                        // Mean of the samples: X readings of 0.1, 0.2 and 0.3 give 0.2. If no
                        // sample was taken, size is 0 and each float division yields NaN.
                        meanX = meanX/size;
                        meanY = meanY/size;
                        meanZ = meanZ/size;

                        finishedLog = new DataLog();
                        finishedLog.X = meanX;
                        finishedLog.Y = meanY;
                        finishedLog.Z = meanZ;
                        finishedLog.testNumber = testStage;

                        mainLog.Add(finishedLog);

                        tempLog.Clear();

                        // Goes to state 2, whose Continue screen shows the Character layer.
                        internalState++;

                        SetAvatarVisibility(internalState);

                        PlaySound(win, 1.0f);

                        testStage++;

                    }



                }

                break;

            // Balance trials sample as calibration does, but each lasts balanceTime.
            case 4:
            case 7:
            case 10:
            case 13:

                if(DrawCountdownScreen()){

                    timer += Time.deltaTime;
                    timeStamp += Time.deltaTime;
                    
                    curAc = Input.acceleration;
                    
                    //record data after calibration, every 0.1 seconds
                    if(timer >= 3.0f && timeStamp > 0.1f){
                        
                        DataLog dl = new DataLog();
                            
                        dl.X = curAc.y;
                        dl.Y = curAc.x;
                        dl.Z = curAc.z;
                        
                        if(debug){
                            Debug.Log("Write data x" + dl.X + " y" + dl.Y + " z" + dl.Z);
                        }
                        
                        tempLog.Add(dl);
                        
                        timeStamp = 0.0f;
                        
                    }
                    
                    // At 60 fps, sampling about every 0.117 s over the 27 s after the 3 s mark
                    // gives roughly 230 readings per trial.
                    if(timer >= balanceTime){
                        
                        timer = 0.0f;

                        float meanX = 0.0f;
                        float meanY = 0.0f;
                        float meanZ = 0.0f;
                        
                        int size = 0;
                        
                        foreach(DataLog recdat in tempLog){
                            
                            meanX += recdat.X;
                            meanY += recdat.Y;
                            meanZ += recdat.Z;
                            
                            ++size;

                            // Logs the running X sum after every sample, whether or not debug is
                            // set.
                            Debug.Log(meanX);
                            
                        }
                        
                        meanX = meanX/size;
                        meanY = meanY/size;
                        meanZ = meanZ/size;
                        
                        finishedLog = new DataLog();
                        finishedLog.X = meanX;
                        finishedLog.Y = meanY;
                        finishedLog.Z = meanZ;
                        finishedLog.testNumber = testStage;
                        
                        mainLog.Add(finishedLog);
                        
                        testStage++;



                        tempLog.Clear();

                        
                        // From 4, 7 or 10 this goes to the next Continue screen (5, 8, 11); from
                        // 13 it goes to 14.
                        internalState++;
                        
                        SetAvatarVisibility(internalState);
                        
                        PlaySound(win, 1.0f);
                        
                        
                        
                    }
                    
                    
                    
                }

                break;

            }
        }


        void WriteResults(){
            
            if(debug){
                Debug.Log("Sending here...");
            }
            
            
            
            // The list is new but holds the same DataLog objects as mainLog.
            testData = new Data();
            
            testData.insightData = new List<DataLog>();
            
            foreach(DataLog dLog in mainLog){
                
                testData.insightData.Add(dLog);
                
            }

            // bool.ToString gives "True" or "False".
            testData.feedbackPositive = feedbackPositive.ToString();

            // LitJson writes public fields, so each record appears with X, Y, Z and testNumber;
            // the results are sent under the task name "BalanceCheckJr" with the version constant.
            StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(JsonMapper.ToJson(testData),"BalanceCheckJr", Constants.version ) );
            
            // Set as soon as the coroutine starts, before sending completes; case 17 then checks
            // isTransmitting to know when it is done.
            hasSentData = true;
            

        }

    }
}
