/*
 * Runs a timed emotion-recognition test. EmotionPlayerStatic holds labelled emotion images and
 * shows one on its renderer. Insight_Emotion_Jr drives a state machine: instructions with a
 * looping demo, a countdown, then one answer round per emotion in shuffled order, then optional
 * feedback and an upload. DoGUI draws and handles clicks for the current state, while Update
 * advances timers and image visibility. The two share internalState, hideImage, countdownTimer,
 * emoIndex and repeatIndex, so a state change made in one is picked up by the other on its next
 * call. Each answered round adds a DataLog to mainLog, which WriteResults serializes with LitJson
 * and hands to the launcher's StartSendData coroutine.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System;
using Insight_Launcher_Jr;

namespace Insight_Emotion2_Jr
{

    /// <summary>
    /// Holds the emotion images with their labels and shows a chosen one as the main texture of
    /// this object's renderer. Insight_Emotion_Jr decides visibility by enabling and disabling that
    /// renderer, not through this class.
    /// </summary>
    public class EmotionPlayerStatic : MonoBehaviour
    {

        public bool playing = false;
        public int imageIndex = 4;
        /// <summary>
        /// Insight_Emotion_Jr reads this as fps / 10 seconds of display time per repeat when it
        /// computes countDownStart. No frame rate is applied in this class.
        /// </summary>
        public int fps = 10;

        /// <summary>
        /// Enumeration of Emotion labels
        /// </summary>
        public enum Emotion
        {
            anger,
            disgusted,
            fear,
            happy,
            pain,
            sad,
            surprise
        }

        /// <summary>
        /// One entry per image. The test picks its choice set and judges answers by the name of
        /// emotion, e.g. "anger", so this label decides which answer counts as correct for
        /// emotionImage. Serializable lets the array be edited in the Unity inspector.
        /// </summary>
        [System.Serializable]
        public class EmotionObjectStatic
        {
            public Texture emotionImage;
            public Emotion emotion;
        }
        /// <summary>
        /// Index order matters: the instruction demo always shows entry 0, and the test shows every
        /// entry once in shuffled order.
        /// </summary>
        public EmotionObjectStatic[] emotions;

        /// <summary>
        /// Indexes emotions directly, so indexIn must be in range. It swaps the main texture on the
        /// Renderer of this GameObject and sets playing; it does not enable the renderer.
        /// </summary>
        public void Play(int indexIn = 0)
        {
            GetComponent<Renderer>().material.mainTexture = emotions[indexIn].emotionImage;
            playing = true;

        }
        /// <summary>
        /// Returns the entry only. Unlike Play, it leaves the displayed texture unchanged.
        /// </summary>
        public EmotionObjectStatic SetEmotionImage(int index)
        {
            return emotions[index];
        }
    }

    /// <summary>
    /// Runs the emotion test on top of InsightBaseJr. It uses emotionPlayer for the image, and
    /// inherited members such as countdownTimer, DrawInstructionsScreen, DrawCountdownScreen,
    /// PlaySound and StartScreenFade for the shared test flow.
    /// </summary>
    public class Insight_Emotion_Jr : InsightBaseJr
    {
        /// <summary>
        /// Normal order: StartCalibrate, then Prompt, then Testing and Continue alternating once
        /// per emotion, then Feedback, SendData and Blank. DisplayResults hands on to SendData when
        /// its button is pressed.
        /// </summary>
        private enum InternalState
        {
            StartCalibrate = 0,	//Show instructions screen
            Prompt, //Waits for test to be ready to play
            Testing,	//Plays Test
            Continue,	//Does what's necessary to progress through the tests
            Feedback,	//Allow test to ask for user feedback
            SendData,	//Send all the data to the server
            DisplayResults,	//Show before sending, debugging
            Blank	//Resting state, incase we get an extra click or something silly
        };


        /// <summary>
        /// Enumeration of Choices
        /// </summary>
        private enum anger
        {
            /// <summary>
            /// Each choice enum lists exactly four labels, one per button slot, with the matching
            /// answer first. A branch draws the labels in declared order, so the correct answer
            /// always goes into buttonRects[0], and only the shuffling of the slots moves it on
            /// screen.
            /// </summary>
            Anger,
            Disgusted ,
            Sadness,
            Fear
        }

        private enum disgusted
        {
            Disgusted,
            Pain,
            Fear,
            Sadness
        }

        private enum fear
        {
            Fear,
            Surprise,
            Disgusted,
            Anger
        }
        private enum happy
        {
            Happy,
            Surprise,
            Pain,
            Fear
        }
        private enum pain
        {
            Pain,
            Disgusted,
            Fear,
            Surprise
        }
        private enum sad
        {
            /// <summary>
            /// This is the only set whose matching label is not the emotion name in other case
            /// ("Sadness" versus "sad"). For that reason the sad branch judges correctness by value
            /// rather than by string comparison.
            /// </summary>
            Sadness,
            Fear,
            Disgust,
            Pain
        }
        private enum surprise
        {
            Surprise,
            Fear,
            Happy,
            Anger
        }
        public float displayTime = 1.0f;
        /// <summary>
        /// Feeds only countDownStart, which adds hideTime once for each of the repeats + 1 gaps.
        /// </summary>
        public float hideTime = 1.0f;
        /// <summary>
        /// Used twice: in the countDownStart formula, and in Update as the repeatIndex count that
        /// must be reached after the timer runs out before an unanswered emotion is given up.
        /// </summary>
        public int repeats = 5;
        public int rateSeconds = 3;

        public EmotionPlayerStatic emotionPlayer; //The object with the textures for display in the game world

        //Internal state machine
        private InternalState internalState = InternalState.StartCalibrate;

        //Keep track of our values
        private bool hideImage = true;
        /// <summary>
        /// Holds one DataLog per answered emotion, in display order. An emotion that times out adds
        /// no entry, so the count can be lower than the number of emotions.
        /// </summary>
        private List<DataLog> mainLog = new List<DataLog>();
        /// <summary>
        /// Built only in WriteResults, from mainLog and feedbackPositive.
        /// </summary>
        private Data testData;

        //Workings for current item
        private float timer;
        /// <summary>
        /// The answer window per emotion in seconds, and also the value countdownTimer is reset to.
        /// Formula: repeats * (fps / 100 * 10) + hideTime * (repeats + 1). With repeats 5, fps 10
        /// and hideTime 1 this gives 5 * 1 + 1 * 6 = 11 seconds.
        /// </summary>
        private float countDownStart;

        /// <summary>
        /// Indices into emotionPlayer.emotions in shuffled order. emoIndex walks this list, so each
        /// emotion is shown at most once per run.
        /// </summary>
        private List<int> randomEmotionList = new List<int>();
        private TimeSpan t;
        private string niceTime;

        //Emotion tracker
        private int emoIndex;
        /// <summary>
        /// Counts how often the current image has been shown. It is reset to 0 after an answer, or
        /// when Update gives up on the emotion.
        /// </summary>
        private int repeatIndex;

        //Scroll position used for results scroll panel
        private Vector2 scrollPosition;

        //Button sizes
        private float buttonWidth;	//Recalculated

        //Tester 
        public bool debug = false;

        /// <summary>
        /// Four screen slots shared by every choice set. RecalcButtonPositions fills them left to
        /// right and ShuffleButtonPositions reorders them, so after a shuffle buttonRects[0] is no
        /// longer the leftmost slot.
        /// </summary>
        private Rect[] buttonRects;
        /// <summary>
        /// Running slot index while one choice set is drawn. It is reset to 0 before each set, so
        /// the k-th enum value uses buttonRects[k].
        /// </summary>
        private int buttonIndex;

        //One time setup check
        private bool emotionsInitialised = false;

        /// <summary>
        /// The last screen size seen. It starts with zero width, so the first DoGUI call always
        /// lays out the buttons. Only width is compared, so a change in height alone does not
        /// trigger a new layout.
        /// </summary>
        private Rect screenBounds;

        /// <summary>
        /// Set once the demo cursor move has started in the current demo cycle. Update clears it
        /// when the demo countdown restarts.
        /// </summary>
        private bool demoClickLaunched = false;

        //User feedback, default to postive
        private bool feedbackPositive = true;
        /// <summary>
        /// Tick and cross images for the feedback screen, loaded in Start.
        /// </summary>
        private Texture feedbackButtonPositive;
        private Texture feedbackButtonNegative;

        /// <summary>
        /// Recalc button positions. Put in a function for clarity
        /// </summary>
        private void RecalcButtonPositions()
        {
            // Lays out four equal slots from left to right in a band at 85% of the height,
            // starting half a slot in and placing each slot 1.05 widths after the previous one.
            // For Screen.width 1000: width 195, x = 97.5, 302.25, 507, 711.75, and the last right
            // edge is at 906.75.
            if (demoMode == false)
            {
                buttonWidth = Screen.width * 0.195f;
                float counter = buttonWidth * 0.5f;
                for (int i = 0; i < buttonRects.Length; i++)
                {
                    buttonRects[i] = new Rect(counter, Screen.height * 0.85f, (buttonWidth), Screen.height * 0.125f);
                    counter += (buttonWidth * 1.05f);
                }
            }
            else
            {
                // Same layout, but sized from demoRect and offset by its origin so the demo labels
                // follow the demo area.
                buttonWidth = demoRect.width * 0.195f;
                float counter = buttonWidth * 0.5f;
                for (int i = 0; i < buttonRects.Length; i++)
                {
                    buttonRects[i] = new Rect(demoRect.x + counter, demoRect.y + demoRect.height * 0.85f, (buttonWidth), demoRect.height * 0.125f);
                    counter += (buttonWidth * 1.05f);
                }
            }
        }

        /// <summary>
        /// Called when the object is instantiated
        /// </summary>
        void Start()
        {
            //Setup the base values
            Init();

            //Check for debugging states
            debug = Debug.isDebugBuild;

            mainLog = new List<DataLog>();

            emotionPlayer.GetComponent<Renderer>().enabled = false; // Start hidden

            // Four slots, matching the four values in every choice enum. A set with more values
            // would index past the end of this array.
            buttonRects = new Rect[4];
            //Related to screen sizes.
            RecalcButtonPositions();

            //Setup the pre test countdown
            countdownTimer = 0;
            countdownCount = 3.0f;
            playedGoSound = false;

            //Find user feedback screen assets
            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            //Calculate the count down start, so that hideTime come inbetween display times
            countDownStart = (repeats * ((emotionPlayer.fps / 100f) * 10f)) + ((hideTime) * (repeats + 1));

            //Reset the index
            emoIndex = 0;

            // Cleared so that SendData calls WriteResults once before it starts waiting on the
            // launcher.
            hasSentData = false;
            StartScreenFade(Color.black, 3, 1, 0.0f);

        }

        /// <summary>
        /// Swaps each slot with a randomly picked slot, which may be the slot itself. With debug
        /// set the laid-out order is kept, so the correct answer stays in the leftmost slot.
        /// </summary>
        void ShuffleButtonPositions()
        {
            if (debug == true)
            {
                return;
            }
            //Shuffle the button positions, used for test user feedback
            for (int i = 0; i < buttonRects.Length; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so this picks from 0
                // to 3.
                int randomIndex = UnityEngine.Random.Range(0, buttonRects.Length);
                Rect temp = buttonRects[i];
                buttonRects[i] = buttonRects[randomIndex];
                buttonRects[randomIndex] = temp;
            }
        }

        /// <summary>
        /// Main GUI function
        /// </summary>
        public override void DoGUI()
        {
            // Debug-build shortcut. It jumps to SendData with hasSentData already true, so
            // WriteResults is not called, and the test ends once the launcher is not transmitting.
            if (Debug.isDebugBuild)
            {
                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = InternalState.SendData;
                    hasSentData = true;
                }
            }
            //Check for resize
            if (screenBounds.width != Screen.width || screenBounds.width == 0.0f)
            {
                // Also runs on the first frame, because screenBounds starts with zero width.
                screenBounds = new Rect(0, 0, Screen.width, Screen.height);
                RecalcButtonPositions();
            }
            //When we are in testing mode and we haven't configured our state, do it now
            if (emotionsInitialised == false)
            {
                screenSize = new Rect(0, 0, Screen.width, Screen.height);
                //Create our random index list
                buttonWidth = Screen.width * 0.13f;
                // Cleared first because this block runs again after the instructions finish.
                // Appending would duplicate the indices.
                randomEmotionList.Clear();
                //Create ordered list 
                for (int i = 0; i < emotionPlayer.emotions.Length; i++)
                {
                    randomEmotionList.Add(i);
                }

                //Shuffle the sequence.
                for (int i = 0; i < randomEmotionList.Count; i++)
                {
                    // Swap shuffle of the ordered list. The result is still a permutation of
                    // 0..n-1, so no emotion repeats.
                    int rnd = UnityEngine.Random.Range(0, randomEmotionList.Count);
                    int tempGO = randomEmotionList[i];
                    randomEmotionList[i] = randomEmotionList[rnd];
                    randomEmotionList[rnd] = tempGO;
                }
                if (debug)
                {
                    for (int i = 0; i < randomEmotionList.Count; i++)
                        Debug.Log("Random Emo " + i + " : " + emotionPlayer.emotions[randomEmotionList[i]].emotion.ToString());
                }

                //Calculate the count down start, so that hideTime come inbetween display times
                countDownStart = (repeats * ((emotionPlayer.fps / 100f) * 10f)) + ((hideTime) * (repeats + 1));

                // emoIndex is 0 on both passes through this block, so emotionPlayer.emotions needs
                // at least one entry. This preloads the texture of the first shuffled emotion.
                emotionPlayer.Play(randomEmotionList[emoIndex]);
                emotionsInitialised = true;
            }

            GUI.skin = skin;

            // Default label size, 1.25% of the screen width. Individual states override it.
            GUI.skin.label.fontSize = (int)(Screen.width * 0.0125f);


            //Keep track of the renderer
            if (hideImage == false && countdownTimer > 0)
            {
                // The image is visible only while it is not hidden and the answer window still has
                // time left. Once countdownTimer reaches 0 the image disappears, even if hideImage
                // stays false.
                emotionPlayer.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                emotionPlayer.GetComponent<Renderer>().enabled = false;
            }
            float counter;
            switch (internalState)
            {
                /*
                * This screen is the same for all games, although the shown instructions will change.
                * The last instructions screen also plays a demo of the test.
                * When the instructions are completed the countdown to the test starts.
                */
                case InternalState.StartCalibrate:
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;

                    emotionPlayer.GetComponent<Renderer>().enabled = false;
                    //If we are on the last screen engage demo mode
                    if (currentInstructionScreen == insights[0].instructionScreen.Count - 1)
                    {
                        // On the last instruction screen the image is shown and DoDemo draws a
                        // mock round. On earlier screens the image stays hidden.
                        emotionPlayer.GetComponent<Renderer>().enabled = true;
                        DoDemo();
                    }
                    // DrawInstructionsScreen returns true once the player has finished the
                    // instructions.
                    if (DrawInstructionsScreen(0))
                    {
                        //CountDown has completed
                        emotionsInitialised = false;
                        // emotionsInitialised is cleared before entering Prompt, so the next DoGUI
                        // call reshuffles the emotion order, recomputes countDownStart and
                        // preloads the first image before Testing starts.
                        internalState = InternalState.Prompt;
                        countdownTimer = countDownStart;
                        Debug.Log("CountdownStart: " + countDownStart);
                        PlaySound(click, 1.0f);
                        RecalcButtonPositions();
                        SetDemoMode(false);
                        hideImage = false;
                        // Demo mode is off by now, so this layout spans the full screen instead of
                        // demoRect. The shuffle that follows then works on full-screen slots.
                        RecalcButtonPositions();
                        //Randomise the buttons
                        ShuffleButtonPositions();
                        emotionPlayer.GetComponent<Renderer>().enabled = false;
                    }

                    break;

                /*
                * Countdown to the start of the test.
                * When countdown hits zero, hand off the control to the Testing state.
                */
                case InternalState.Prompt:
                    // DrawCountdownGUI is drawn only while DrawCountdownScreen reports that the
                    // countdown is still running. Update makes the same check to switch to
                    // Testing.
                    if (!DrawCountdownScreen()) { DrawCountdownGUI(); }
                    break;

                /*
                * Main Test: Add behaviours at will.
                * Each cycle of this, needs to add new data to the main log using a data log class.
                * These data log classes get stored inside a List of type Data Log. The Main Log.
                */
                case InternalState.Testing:

                    DrawGUIPanelBorder(new Rect(Screen.width * 0.25f, Screen.height * 0.075f, Screen.width * 0.5f, Screen.height * 0.65f));
                    if (countdownTimer >= 0.0f)
                    {
                        // The bar fraction runs from 1 at the start of the window to 0 at timeout;
                        // for example, 5.5 of 11 seconds left gives 0.5. The bar is not drawn once
                        // countdownTimer goes negative.
                        DrawTimer(new Rect(Screen.width * 0.1f, Screen.height * 0.75f, Screen.width * 0.8f, Screen.height * 0.1f), countdownTimer / countDownStart);
                    }
                    t = TimeSpan.FromSeconds((double)countdownTimer);
                    // Formats the remaining time as hours:minutes:seconds:milliseconds; for
                    // example, 5.25 seconds gives 00:00:05:250. It is shown only in the debug
                    // label.
                    niceTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
                                             t.Hours,
                                             t.Minutes,
                                             t.Seconds,
                                             t.Milliseconds);

                    counter = 0;
                    Debug.Log("emoIndex: " + emoIndex + "emotionlist size: " + randomEmotionList.Count);
                    if (debug)
                    {
                        GUI.skin.label.fontSize = (int)(Screen.width * 0.02f);
                        GUI.skin.label.alignment = TextAnchor.UpperLeft;
                        GUI.Label(new Rect(10.0f, 10.0f, Screen.width - 10.0f, 100), "Current emotion number =: " + (emoIndex + 1) + " Emo name =" + emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString() + " tD = " + niceTime);
                    }
                    // The choice set is picked by the name of the displayed entry's emotion. Every
                    // branch draws four labels and logs a click the same way; they differ only in
                    // the enum used, and the sad branch also in how it judges correctness.
                    if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("anger") == 0)
                    {
                        buttonIndex = 0;

                        foreach (anger a in System.Enum.GetValues(typeof(anger)))
                        {
                            // GUI.Button returns true only on the frame the slot is clicked. The
                            // label is the enum name, e.g. "Anger".
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                // Seconds from the start of the answer window to the click. For
                                // example, countDownStart 11 with 7.5 seconds left logs 3.5.
                                dl.elapsedTime = countDownStart - countdownTimer;
                                // Correct when the displayed emotion's name equals the clicked
                                // label in lower case. For example, with "anger" shown, clicking
                                // "Anger" gives "anger", which matches; "Disgusted" or "Fear" do
                                // not.
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                // With hideImage true and repeatIndex 0, Update shows the next
                                // emotion straight away once Continue has switched back to
                                // Testing.
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("disgusted") == 0)
                    {
                        buttonIndex = 0;
                        foreach (disgusted a in System.Enum.GetValues(typeof(disgusted)))
                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("pain") == 0)
                    {
                        buttonIndex = 0;

                        foreach (pain a in System.Enum.GetValues(typeof(pain)))
                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("fear") == 0)
                    {
                        buttonIndex = 0;

                        foreach (fear a in System.Enum.GetValues(typeof(fear)))
                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("surprise") == 0)
                    {
                        buttonIndex = 0;
                        foreach (surprise a in System.Enum.GetValues(typeof(surprise)))
                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("happy") == 0)
                    {
                        buttonIndex = 0;

                        foreach (happy a in System.Enum.GetValues(typeof(happy)))
                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo(a.ToString().ToLower()) == 0)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }
                    else if (emotionPlayer.emotions[randomEmotionList[emoIndex]].emotion.ToString().CompareTo("sad") == 0)
                    {
                        buttonIndex = 0;

                        foreach (sad a in System.Enum.GetValues(typeof(sad)))

                        {
                            if (GUI.Button(buttonRects[buttonIndex++], a.ToString(), "InsightWhiteButtonSmall"))
                            {
                                PlaySound(click, 1.0f);
                                DataLog dl = new DataLog();
                                dl.elapsedTime = countDownStart - countdownTimer;
                                // The sad set has no label that equals "sad" in lower case, so
                                // correctness is decided by value, and only Sadness counts as
                                // right.
                                if (a == sad.Sadness)
                                {
                                    dl.correct = true;
                                }
                                else
                                {
                                    dl.correct = false;
                                }
                                if (debug)
                                {
                                    Debug.Log("Logging Elpsed time as : " + dl.elapsedTime + " Answer = " + dl.correct);
                                }
                                mainLog.Add(dl);
                                timer = 0;
                                hideImage = true;
                                repeatIndex = 0;
                                internalState = InternalState.Continue;
                            }
                            counter += buttonWidth * 1.05f;
                        }
                    }


                    break;
                case InternalState.Continue:
                    // Each new emotion gets a full answer window.
                    countdownTimer = countDownStart;

                    // Moves to the next shuffled emotion until the last index has been handled.
                    // For example, with 7 emotions emoIndex runs from 0 to 6, and then the state
                    // becomes Feedback.
                    if (emoIndex < randomEmotionList.Count - 1)
                    {
                        emoIndex++;
                        internalState = InternalState.Testing;
                        //Randomise the buttons
                        ShuffleButtonPositions();

                    }
                    else
                    {
                        internalState = InternalState.Feedback;
                    }
                    break;

                //User feedback
                case InternalState.Feedback:
                    // When getFeedback is false, the answer is recorded as positive and the screen
                    // is skipped.
                    if (getFeedback == false)
                    {
                        feedbackPositive = true;
                        internalState = InternalState.SendData;
                    }
                    else
                    {
                        FillColor(new Rect(0, 0, Screen.width, Screen.height), new Color(0, 0, 0, 0.5f));
                        GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.color = Color.white;
                        GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f, Screen.width * 0.6f, Screen.height * 0.2f), "Did you understand the test?");
                        if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonPositive))
                        {
                            feedbackPositive = true;
                            internalState = InternalState.SendData;
                            PlaySound(click, 1.0f);
                        }
                        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.4f), feedbackButtonNegative))
                        {
                            feedbackPositive = false;
                            internalState = InternalState.SendData;
                            PlaySound(click, 1.0f);
                        }
                    }
                    break;
                /*
                 * Data is now packed up, send it to the server
                 */
                case InternalState.SendData:

                    // The first frame in SendData starts the upload. Later frames wait for the
                    // launcher's isTransmitting to clear before control goes back to the launcher.
                    if (hasSentData == false)
                    {
                        WriteResults();
                    }

                    else if (Insight_Launcher_Jr.Insight_Launcher_Jr.isTransmitting == false)
                    {
                        // Tells the launcher to move on to and load the next assessment. Blank
                        // then keeps the screen black.
                        Insight_Launcher_Jr.Insight_Launcher_Jr.currentAssessment++;
                        Insight_Launcher_Jr.Insight_Launcher_Jr.allowLoad = true;
                        insightProgress++;
                        internalState = InternalState.Blank;
                        StartScreenFade(Color.black, 1.0f, 0, 1);
                    }
                    break;

                /*
                 * Shows the logged results of the test, used for debugging before sending.
                 */
                case InternalState.DisplayResults:
                    // Debug listing of mainLog. Its Continue button leads to SendData.
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
                    counter = 0;
                    // The scrollable content is two font sizes tall per entry; for example, 7
                    // entries at size 25 give 350 pixels. Rows are placed 7.5% of the screen
                    // height apart.
                    scrollPosition = GUI.BeginScrollView(new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.5f, Screen.height * 0.6f), scrollPosition,
                                                        new Rect(0, 0, Screen.width * 0.45f, mainLog.Count * (GUI.skin.label.fontSize * 2.0f)));
                    foreach (DataLog d in mainLog)
                    {
                        GUI.Label(new Rect(0, counter, Screen.width, Screen.height * 0.15f), "Time = " + d.elapsedTime + " / Correct: " + d.correct);
                        counter += Screen.height * 0.075f;

                    }
                    GUI.EndScrollView();

                    if (GUI.Button(new Rect(Screen.width - (Screen.width * 0.2f) * 1.2f, Screen.height - (Screen.height * 0.125f) * 1.125f, Screen.width * 0.2f, Screen.height * 0.125f), "Continue", "InsightWhiteButtonSmall"))
                    {
                        internalState = InternalState.SendData;
                    }
                    break;

                /*
             * Blank screen once the test is complete
             */
                case InternalState.Blank:
                    // Fills the screen black only once the fade started in SendData has finished.
                    if (!fadingScreen) { FillColor(new Rect(0, 0, Screen.width, Screen.height), Color.black); }

                    break;
            }
        }


        /// <summary>
        /// Send the results to the server
        /// </summary>
        void WriteResults()
        {
            // Copies mainLog into a new Data object and stores the feedback answer as "True" or
            // "False" from bool.ToString. It then serializes with LitJson's JsonMapper and starts
            // the launcher's send coroutine, tagged "Emotion2Jr" and Constants.version. Setting
            // hasSentData afterwards makes SendData call this only once.
            Debug.Log("Sending here...");
            //Pack the data
            testData = new Data();
            testData.insightData = new List<DataLog>();
            foreach (DataLog d in mainLog)
            {
                testData.insightData.Add(d);

            }
            testData.feedbackPositive = feedbackPositive.ToString();
            StartCoroutine(Insight_Launcher_Jr.Insight_Launcher_Jr.StartSendData(JsonMapper.ToJson(testData), "Emotion2Jr", Constants.version));
            hasSentData = true;


        }



        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
            // Per-frame timing for the three time-driven states. Every other state is handled
            // entirely in DoGUI.
            switch (internalState)
            {
                case InternalState.StartCalibrate:
                    // Drives the looping demo round shown with the instructions. A frame with
                    // hideImage set shows emotions[0]. Each time countdownTimer runs out, the
                    // window restarts at countDownStart, so the demo repeats about every
                    // countDownStart seconds. countdownTimer starts at 0, so the first restart
                    // comes right after the first show.
                    timer += Time.deltaTime;
                    countdownTimer -= Time.deltaTime;
                    if (hideImage)
                    {
                        timer = 0;
                        repeatIndex++;

                        hideImage = false;
                        //display first emotion blank for calibration
                        emotionPlayer.Play(0);
                    }
                    else if (countdownTimer <= 0)
                    {
                        timer = 0;
                        hideImage = true;
                        countdownTimer = countDownStart;
                        // Lets DoDemo launch the cursor move again in the new cycle.
                        demoClickLaunched = false;
                        if (repeatIndex >= repeats && countdownTimer < 0.0f)
                        {
                            repeatIndex = 0;
                            timer = 0;

                        }
                    }

                    break;
                // Answer window: countdownTimer keeps falling, even below zero, until an answer is
                // logged or the emotion is given up.
                case InternalState.Testing:
                    timer += Time.deltaTime;
                    countdownTimer -= Time.deltaTime;

                    if (hideImage)
                    {
                        // Runs after an answer, and on alternate frames after a timeout. It shows
                        // the current emotion again and counts the showing in repeatIndex.
                        timer = 0;
                        repeatIndex++;

                        hideImage = false;
                        emotionPlayer.Play(randomEmotionList[emoIndex]);
                    }
                    else if (countdownTimer <= 0)
                    {
                        // After the window runs out, hideImage flips back to true here on
                        // alternate frames, so repeatIndex rises every second frame. DoGUI still
                        // keeps the renderer off, because countdownTimer is no longer positive.
                        timer = 0;
                        hideImage = true;

                        if (repeatIndex >= repeats && countdownTimer < 0.0f)
                        {
                            repeatIndex = 0;
                            // Gives up on an unanswered emotion once repeatIndex has reached
                            // repeats. No DataLog is added, and DoGUI's Continue case moves on.
                            internalState = InternalState.Continue;
                            timer = 0;

                        }
                    }
                    break;

                /*
                 * When state changes to Prompt, we are counting down to the start of the game.
                 * When the count down is complete, progress to the testing state.
                 */
                case InternalState.Prompt:
                    // DrawCountdownScreen returning true marks the end of the pre-test countdown.
                    // Until then, hideImage is kept true.
                    if (DrawCountdownScreen())
                    {
                        //Countdown has completed
                        internalState = InternalState.Testing;
                        countdownTimer = countDownStart;
                        // The first emotion becomes visible at once. Its texture was already set
                        // when DoGUI rebuilt the emotion order.
                        hideImage = false;
                    }

                    else { hideImage = true; }
                    break;
            }


        }

        /// <summary>
        /// Draws a mock round inside demoRect: the panel and timer bar as in Testing, and the four
        /// anger choices as plain labels in the slots. Once less than half the window remains, it
        /// starts one cursor move per cycle, from demoRect's top-left corner to the centre of
        /// buttonRects[0], the slot that holds "Anger".
        /// </summary>
        private void DoDemo()
        {
            //Start the drawing
            DrawGUIPanelBorder(new Rect(demoRect.x + (demoRect.width * 0.25f), demoRect.y + (demoRect.height * 0.075f), demoRect.width * 0.5f, demoRect.height * 0.65f));
            if (countdownTimer >= 0.0f)
            {
                DrawTimer(new Rect(demoRect.x + (demoRect.width * 0.1f), demoRect.y + (demoRect.height * 0.75f), demoRect.width * 0.8f, demoRect.height * 0.1f), countdownTimer / countDownStart);
            }

            // For example, with countDownStart 11 the move starts when fewer than 5.5 seconds
            // remain.
            if (countdownTimer < (countDownStart * 0.5) && !demoClickLaunched)
            {
                demoClickLaunched = true;
                StartCursorMovement(new Vector2(demoRect.x,demoRect.y), new Vector2(buttonRects[0].x + (buttonRects[0].width * 0.5f), buttonRects[0].y + (buttonRects[0].height * 0.5f)), 1.0f);
            }
            float counter = 0;

            // The style's size is saved and restored around each label, so the demo's size does
            // not carry over to other uses of InsightButton.
            float sizeStored = GUI.skin.GetStyle("InsightButton").fontSize;
            buttonIndex = 0;
            foreach (anger a in System.Enum.GetValues(typeof(anger)))
            {
                GUI.skin.GetStyle("InsightButton").fontSize = (int)(demoRect.width * 0.0375f);
                GUI.Label(buttonRects[buttonIndex++], a.ToString(), "InsightButton");
                GUI.skin.GetStyle("InsightButton").fontSize = (int)sizeStored;
                counter += buttonWidth * 1.05f;
            }
        }

        #region jsonData

        /// <summary>
        /// Holder of constants
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// Sent with every upload as the data version.
            /// </summary>
            public const string version = "1.0";
        }


        /// <summary>
        /// Outermost wrapper for JSON
        /// </summary>
        public class Data
        {
            /// <summary>
            /// Serialized as the upload body. feedbackPositive holds "True" or "False".
            /// </summary>
            public List<DataLog> insightData;
            public string feedbackPositive = "True";
        }

        /// <summary>
        /// Custom class for logging the main data
        /// </summary>
        public class DataLog
        {
            /// <summary>
            /// Seconds from the start of the answer window to the click.
            /// </summary>
            public float elapsedTime;
            public bool correct;

        }
        #endregion
    }
}
