/*
 * Runs a timed stack-sorting puzzle as a Unity IMGUI state machine. The upper row of stacks shows
 * a target arrangement, and the player moves top symbols between the lower stacks until every
 * column matches it. Start loads the textures and grid presets. DoGUI then drives internalState
 * through stage setup, an instruction demo on the first stage, a short goal banner, the source and
 * destination clicks, and the transfer check. Update enforces the 30 second limit and the move
 * limit while a stage is in play. Each of the four stages in movesPerStage loads a preset from
 * levelGrids through SetupGame and LoadGrid, and ends with WriteResults adding a StageResults to
 * data before NextStage advances. After the last stage the results are either reduced to averaged
 * scores for the Snapshot component or serialized to JSON and sent through the launcher, and the
 * Finish state hands control back to the launcher.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Insight_Launcher;

namespace Insight_StackMatch2
{
    public class StackMatch2 : InsightBase
    {
        /// <summary>
        /// States handled by DoGUI. Update also reads the three play states (SelectSource,
        /// SelectDest, Swap) to apply its limits, and watches Finish to hand back to the launcher.
        /// Info, TrialInfoFade and TrialInfo run before each stage's play, and Blank is the
        /// terminal state that only paints the screen black.
        /// </summary>
        private enum InternalState { Setup, Info, TrialInfoFade, TrialInfo, SelectSource, SelectDest, Swap, Feedback, Results, Summary, Finish, Blank }

        InternalState internalState;

        /// <summary>
        /// The public default is replaced by Debug.isDebugBuild in Start. The value decides whether
        /// Results goes on to the Summary screen and whether Message logs anything.
        /// </summary>
        public bool debugEnabled = true;

        /// <summary>
        /// Indexed directly by cell value: 0 is the filler tile and 1 to 3 are the three symbols.
        /// Cells holding -1 are empty slots and are never drawn, so they need no texture.
        /// </summary>
        Texture[] symbolTextures;

        /// <summary>
        /// Set by RecalculateBoundingRects. stackWidth is the display width divided by numStacks
        /// (one eighth with the default of 8), and stackHeight is stackDepth cells of that width.
        /// </summary>
        float stackHeight;
        float stackWidth;
        float maxSymbolHeight;
        /// <summary>
        /// Accumulated every frame in Update and zeroed when a stage's play begins in TrialInfo, so
        /// WriteResults records the seconds spent playing that stage.
        /// </summary>
        float timeTaken;

        /// <summary>
        /// Parallel lists rebuilt by SetupGame with numStacks entries each. refStacks holds the
        /// target arrangement and playStacks the one the player edits, while the two rect lists
        /// hold the screen area at the same index. Index i in all four lists refers to the same
        /// column.
        /// </summary>
        List<Stack> refStacks = new List<Stack>();
        List<Stack> playStacks = new List<Stack>();
        List<Rect> refStackRects = new List<Rect>();
        List<Rect> playStackRects = new List<Rect>();

        public int numStacks = 8;
        /// <summary>
        /// Chosen column indices into playStacks, with -1 meaning nothing is chosen. DrawStacks
        /// pulses the top cell of sourceStack, and Swap resets both to -1 after each attempt that
        /// does not win.
        /// </summary>
        int sourceStack = -1;
        int targetStack = -1;

        /// <summary>
        /// Cells per stack, used for layout and drawing. LoadGrid always writes indices 0 to 2 of
        /// each play column, whatever this value is.
        /// </summary>
        public int stackDepth = 3;
        Vector2 mousepos = Vector2.zero;

        /// <summary>
        /// Sine of each whole degree from 0 to 359, filled in Start and read by UpdateSelectedScale
        /// in 5 degree steps.
        /// </summary>
        float[] sinLook = new float[360];

        /// <summary>
        /// Current pulse value between -1 and 1 from UpdateSelectedScale. DrawStacks multiplies it
        /// into the offset and widening of the selected top cell.
        /// </summary>
        float selectedScale = 1f;

        /// <summary>
        /// Move count handed to SetupGame. The Setup state sets it from movesPerStage and lowers it
        /// only when a setup attempt fails.
        /// </summary>
        int roundSymbolCount = 1;
        /// <summary>
        /// Move goal for stages 0 to 3, which is also the levelGrids index loaded for that stage.
        /// Its length sets how many stages run before Feedback, and twice a stage's goal is the
        /// move limit checked in Update.
        /// </summary>
        int[] movesPerStage = new int[] { 2, 3, 4, 5 };

        /// <summary>
        /// JSON of data built in Results when no Snapshot component is present. DrawSummary splits
        /// it at commas for the debug summary.
        /// </summary>
        string insightData;
        int movesTaken;

        /// <summary>
        /// Absolute Time.time at which the current stage's 30 seconds run out. Update compares the
        /// clock against it, and DrawStageTimer shows the remainder as a bar.
        /// </summary>
        float roundTimer;
        float roundTime;
        /// <summary>
        /// Time.time when play began or when the latest successful move was made. Only the
        /// difference at the first move is kept, as firstSwapTime.
        /// </summary>
        float swapTimer;

        /// <summary>
        /// Index into movesPerStage. NextStage advances it and wraps it to 0 after the last stage.
        /// </summary>
        int currentStage;

        bool didComplete = false;

        /// <summary>
        /// firstSwapTime holds the seconds from the start of play to the first successful move, and
        /// stays 0 when no move succeeds. timeToComplete is set whenever a stage ends, while
        /// WriteResults stores timeTaken instead; Results reuses this field as a running sum.
        /// </summary>
        float firstSwapTime = 0f;
        float timeToComplete = 0f;
        bool feedbackPositive = true;

        /// <summary>
        /// Collects one StageResults per finished stage plus the feedback answer. It is created in
        /// Start and read in Results.
        /// </summary>
        Data data;
        /// <summary>
        /// Column of the leftmost playable stack. SetupGame sets it to (numStacks - playStackCount)
        /// / 2, which is (8 - 3) / 2 = 2, so columns 2, 3 and 4 are in play.
        /// </summary>
        int firstPlayStackIndex;
        int playStackCount = 4;

        Texture feedbackButtonPositive;
        Texture feedbackButtonNegative;

        /// <summary>
        /// Cleared once the snapshot scores are computed in Results. While it is false, DoGUI draws
        /// nothing but the debug Skip button.
        /// </summary>
        bool isActive = true;

        /// <summary>
        /// Scroll offset of the debug summary view. GUI.BeginScrollView takes and returns a
        /// Vector2, so the value passes through Unity's implicit Vector2/Vector3 conversion and z
        /// stays 0.
        /// </summary>
        Vector3 scrollPosition = Vector3.zero;

        /// <summary>
        /// Set by Update when a stage ends on the time limit or the move limit. Each flag blocks
        /// the other check, so one frame cannot record the stage twice. SetupGame clears both.
        /// </summary>
        bool timeExpired = false, movesExpired = false;

        /// <summary>
        /// True when a GameObject named SnapshotHybrid exists at Start. In that case Results hands
        /// the scores to that component and loads the Snapshot scene.
        /// </summary>
        bool isSnapshotMode;

        /// <summary>
        /// Scores computed once in the snapshot branch of Results and exposed through the getters
        /// below. They stay 0 until then.
        /// </summary>
        float SptlPln_SolvedFirstTime;
        float SptlPln_AverageExtraSwaps;
        float SptlPln_AverageSpeedToComplete;

        float Imp4_AverageExtraChoices;
        float Imp4_AverageSpeedFirstClick;

        /// <summary>
        /// Weighted count of stages solved in exactly the goal number of moves, ranging from 0 to 1
        /// as computed in Results.
        /// </summary>
        public float getSolvedFirstTime()
        {
            return SptlPln_SolvedFirstTime;
        }

        /// <summary>
        /// Weighted extra moves on completed stages, divided by four. This is the same value
        /// getAverageExtraChoices returns.
        /// </summary>
        public float getAverageExtraSwaps()
        {
            return SptlPln_AverageExtraSwaps;
        }

        /// <summary>
        /// Sum of the recorded stage times divided by four.
        /// </summary>
        public float getAverageSpeedToComplete()
        {
            return SptlPln_AverageSpeedToComplete;
        }

        public float getAverageExtraChoices()
        {
            return Imp4_AverageExtraChoices;
        }

        /// <summary>
        /// Sum of the first-move times divided by four. A stage with no successful move adds 0 to
        /// the sum.
        /// </summary>
        public float getAverageSpeedFirstClick()
        {
            return Imp4_AverageSpeedFirstClick;
        }

        /// <summary>
        /// Endless coroutine started in Start. Each frame it steps 5 degrees through sinLook, so
        /// selectedScale completes one sine cycle every 72 frames, whatever the frame time.
        /// </summary>
        IEnumerator UpdateSelectedScale()
        {
            while (true)
            {
                for (int d = 0; d < 360; d += 5)
                {
                    selectedScale = sinLook[d];
                    yield return null;
                }
            }
        }

        /// <summary>
        /// End time of the two second goal banner shown in TrialInfo.
        /// </summary>
        float trialInfoTimer;

        /// <summary>
        /// Screen size last used for layout. DoGUI and HandleScreenResize rebuild the rects when
        /// the screen width differs from it or when its width is still 0.
        /// </summary>
        Rect screenBounds;

        /// <summary>
        /// Set from the SnapshotHybrid object when it exists. Results uses its presence to choose
        /// between snapshot scoring and sending JSON.
        /// </summary>
        Snapshot snapshotHybrid;

        /// <summary>
        /// Lets LoadGrid build the presets on demand if it runs before Start has called
        /// SetupGridData.
        /// </summary>
        bool gridDataIsSetup = false;

        /// <summary>
        /// Presets indexed by the number of moves needed, 0 to 8. Each grid is 9 ints in three
        /// groups of three, one group per play column, listed bottom cell first. A value of -1 is
        /// an empty slot, 0 is a filler that can't be moved, and 1 to 3 are symbols.
        /// </summary>
        List<SetupInfo>[] levelGrids = new List<SetupInfo>[9];
        /// <summary>
        /// Clears and refills all nine lists, so repeated calls don't duplicate entries. In every
        /// start and end grid below, the fillers sit at cells 3, 6 and 7. That gives the first
        /// column three usable slots, the second two and the third one, so only symbols ever have
        /// to move. The third argument repeats the list's move count.
        /// </summary>
        void SetupGridData()
        {
            for (int i = 0; i <= 8; i++)
            {
                if (levelGrids[i] == null)
                {
                    levelGrids[i] = new List<SetupInfo>();
                }
                levelGrids[i].Clear();
            }

            /* Player doesn't need to understand game */

            levelGrids[0].Add(     new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 },
                                     0));


            // Start and end grids are identical here, as in the other level 0 entry, so the loaded
            // play and reference stacks already match.
            levelGrids[0].Add(new SetupInfo(

                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                                     0));

            /* Player needs to swap once */

            levelGrids[1].Add(new SetupInfo(

                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { -1, -1, -1, 
                                                    0, 2, 1, 
                                                    0, 0, 3 }, 

                                     1));


            // One move: the 3 on top of the third group moves onto the 1 in the first group, which
            // leaves the third column holding only its two fillers.
            levelGrids[1].Add(new SetupInfo(             //start
                                                         new int[] { 1, -1, -1, 
                                                                     0, 2, -1, 
                                                                     0, 0, 3 }, 
                            
                                                         //end
                                                         new int[] { 1, 3, -1, 
                                                                     0, 2, -1, 
                                                                     0, 0, -1 }, 
                                                 1));

            // Same start and end grids as the entry above, so within levelGrids[1] this
            // arrangement is drawn by two of the six random indices.
            levelGrids[1].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, 3, -1, 
                                                    0, 2, -1, 
                                                    0, 0, -1 }, 
                                     1));

            levelGrids[1].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, -1, -1, 
                                                    0, 2, 1, 
                                                    0, 0, -1 }, 
                                     1));


            levelGrids[1].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, -1 }, 
                                     1));

            levelGrids[1].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, -1, -1, 
                                                    0, 1, -1, 
                                                    0, 0, 3 }, 
                                     1));

            /* Player needs to swap twice */

            levelGrids[2].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 2, -1, 
                                                    0, 1, -1, 
                                                    0, 0, -1 }, 
                                     2));


            // Two moves: the 2 goes to the empty first column, then the 1 goes on top of it, which
            // leaves the third column untouched.
            levelGrids[2].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 1, -1, 
                                                    0, -1, -1, 
                                                    0, 0, 3 }, 
                                     2));

            levelGrids[2].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, -1, -1, 
                                                    0, 1, 3, 
                                                    0, 0, -1 }, 
                                     2));

            levelGrids[2].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 3, -1, 
                                                    0, 1, -1, 
                                                    0, 0, -1 }, 
                                     2));

            /* Player needs to swap three times */

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 1 }, 
                                     3));


            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, -1 }, 
                                     3));


            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, -1, -1,
                                                    0, 3, -1, 
                                                    0, 0, 2 }, 
                                     3));

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { 2, 3, -1, 
                                                    0, 1, -1, 
                                                    0, 0, -1 }, 
                            
                                        //end
                                        new int[] { 2, 1, -1, 
                                                    0, 3, -1, 
                                                    0, 0, -1 }, 
                                     3));


            // Three moves: the 3 goes to the empty first column, then the 2 and the 1 follow onto
            // it in that order.
            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 2, 1, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     3));

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 1, 3, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     3));

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 1, -1, 
                                                    0, 3, -1, 
                                                    0, 0, -1 }, 
                                     3));

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 3, 1, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     3));

            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, 3, -1, 
                                                    0, -1, -1, 
                                      0, 0, 1 }, 
                                     3));



            levelGrids[3].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 3, 
                                      0, 0, 2 }, 
                                     3));




            /* Player needs to swap four times */

            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 1, 2, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     4));


            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 2, -1, 
                                                    0, -1, -1, 
                                                    0, 0, 1 }, 
                                     4));


            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { 3, 1, -1, 
                                                    0, -1, -1, 
                                                    0, 0, 2 }, 
                            
                                        //end
                                        new int[] { 2, 3, -1, 
                                                    0, 1, -1, 
                                                    0, 0, -1 }, 
                                     4));

            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, 2, -1, 
                                                    0, 3, -1, 
                                                    0, 0, -1 }, 
                            
                                        //end
                                        new int[] { 2, 1, -1, 
                                                    0, 3, -1, 
                                                    0, 0, -1 }, 
                                     4));


            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, -1, -1, 
                                                    0, 3, 1, 
                                                    0, 0, -1 }, 
                                     4));

            levelGrids[4].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 2, -1, -1, 
                                                    0, 3, -1, 
                                                    0, 0, 1 }, 
                                     4));

            /* Player needs to swap five times */

            levelGrids[5].Add(new SetupInfo(
                                        //start
                                        new int[] { 1, -1, -1, 
                                                    0, 2, -1, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 3, 2, 1, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     5));

            levelGrids[5].Add(new SetupInfo(
                                        //start
                                        new int[] { 3, 2, -1, 
                                                    0, -1, -1, 
                                                    0, 0, 1 }, 
                            
                                        //end
                                        new int[] { 2, 3, -1, 
                                                    0, 1, -1, 
                                                    0, 0, -1 }, 
                                     5));

            levelGrids[5].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { -1, -1, -1, 
                                                    0, 3, 1, 
                                                    0, 0, 2 }, 
                                     5));

            levelGrids[5].Add(new SetupInfo(
                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { -1, -1, -1, 
                                                    0, 3, 2, 
                                                    0, 0, 1 }, 
                                     5));

            /* Player needs to swap six times */

            levelGrids[6].Add(new SetupInfo(

                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, -1, -1, 
                                                    0, 3, -1, 
                                                    0, 0, 2 }, 
                                     6));

            levelGrids[6].Add(new SetupInfo(

                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, -1, -1, 
                                                    0, 3, 2, 
                                                    0, 0, -1 }, 6));
            /* Player needs to swap seven times */

            levelGrids[7].Add(new SetupInfo(

                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, 2, -1, 
                                                    0, 3, -1, 
                                                    0, 0, -1 }, 
                                     7));

            /* Player needs to swap eight times */

            levelGrids[8].Add(new SetupInfo(

                                        //start
                                        new int[] { -1, -1, -1, 
                                                    0, 1, 2, 
                                                    0, 0, 3 }, 
                            
                                        //end
                                        new int[] { 1, 2, 3, 
                                                    0, -1, -1, 
                                                    0, 0, -1 }, 
                                     8));


            // Set after all nine lists are filled so LoadGrid skips rebuilding them.
            Debug.Log("Finished setting up grid data...");
            gridDataIsSetup = true;

        }

        /// <summary>
        /// Copies one preset into the three play columns of both playStacks and refStacks. It
        /// indexes the stacks directly, so SetupGame must have created all numStacks stacks first.
        /// The filler columns outside the play range are left as SetupGame made them.
        /// </summary>
        void LoadGrid(int numSwaps)
        {
            /*
             * For some reason, the number of swaps are occasionally passed in as a much larger number, causing a crash
             */

            if (numSwaps > 8)
            {
                numSwaps = 0;
            }

            if (!gridDataIsSetup) SetupGridData();

            // Half the time the preset runs backwards: its end grid becomes the player's start.
            // Moves only take top symbols, so each step can be undone and the reverse puzzle needs
            // the same number of moves.
            bool swap = ((UnityEngine.Random.Range(0, 100) < 50) ? true : false);

            int[] grid = new int[9];

            // Mapping from grid group i to play column firstPlayStackIndex + stack[i]. The same
            // mapping is used for both grids, so the reference and play columns stay consistent.
            int[] stack = new int[] { 0, 1, 2 };
            //randomise the stack order
            if (!demoMode)
            {
                for (int i = 0; i < 3; ++i)
                {
                    int r = UnityEngine.Random.Range(0, 3);
                    int temp = stack[i];
                    stack[i] = stack[r];
                    stack[r] = temp;
                }
            }

            // Random entry from the list for this move count. The int overload of Random.Range
            // excludes its upper bound, so any result is a valid index while the list is not
            // empty.
            int gridIndex = UnityEngine.Random.Range(0, levelGrids[numSwaps].Count);
            // Demo mode pins entry 0, the forward direction and the unshuffled column order, so
            // the scripted demo in DoGUI finds its symbol and free cell where it expects them.
            if (demoMode)
            {
                gridIndex = 0;
                swap = false;
            }

            grid = ((swap) ? levelGrids[numSwaps][gridIndex].GetEndGrid() : levelGrids[numSwaps][gridIndex].GetStartGrid());

            int grid_index = 0;
            for (int i = 0; i < 3; ++i)
            {
                // Group i fills column firstPlayStackIndex + stack[i], with j running from the
                // bottom cell upward. With stack = {2, 0, 1}, grid cells 0 to 2 go into column 2 +
                // 2 = 4.
                int index = firstPlayStackIndex + stack[i];
                for (int j = 0; j < 3; ++j)
                {
                    playStacks[index][j] = grid[grid_index++];
                }
            }

            // The reference stacks get the other grid of the same entry, using the same column
            // mapping.
            grid = ((swap) ? levelGrids[numSwaps][gridIndex].GetStartGrid() : levelGrids[numSwaps][gridIndex].GetEndGrid());
        
            grid_index = 0;

            for (int i = 0; i < 3; ++i)
            {
                int index = firstPlayStackIndex + stack[i];
                for (int j = 0; j < 3; ++j)
                {
                    refStacks[index][j] = grid[grid_index++];
                }
            }

            Debug.Log("Loaded arrangement " + gridIndex + " from levelGrids[" + numSwaps + "]");
        }

        void Start()
        {
            Debug.Log("Stackmatch2 Start()");

            // The presence of the SnapshotHybrid object switches Results to the snapshot scoring
            // path.
            var GO = GameObject.Find("SnapshotHybrid");
            if (GO)
                isSnapshotMode = true;


            Init();

            // Overrides the public default, so the Summary screen and Message logging follow the
            // build type.
            debugEnabled = Debug.isDebugBuild;

            SetupGridData();

            // Texture order must match the cell values, because DrawStacks indexes this array with
            // the cell value itself: 0 is the filler tile and 1 to 3 are the hexagon, square and
            // star.
            symbolTextures = new Texture[4];
            symbolTextures[0] = Resources.Load("Insight_Assets/Textures/tileable_square") as Texture;
            symbolTextures[1] = Resources.Load("Insight_Assets/Textures/shape_hexagon") as Texture;
            symbolTextures[2] = Resources.Load("Insight_Assets/Textures/shape_square") as Texture;
            symbolTextures[3] = Resources.Load("Insight_Assets/Textures/shape_star") as Texture;

            feedbackButtonPositive = Resources.Load("Insight_Assets/Textures/tick") as Texture;
            feedbackButtonNegative = Resources.Load("Insight_Assets/Textures/cross") as Texture;

            internalState = InternalState.Setup;

            // Precomputes the sine for 0 to 359 degrees, so the pulse coroutine only reads the
            // table.
            for (int i = 0; i < 360; ++i)
            {
                sinLook[i] = Mathf.Sin(Mathf.Deg2Rad * i);
            }

            // Starts the endless selection pulse. It keeps running until the component is disabled
            // or destroyed.
            StartCoroutine("UpdateSelectedScale");

            data = new Data();

            insightData = string.Empty;

            // Cleared so that Results sends the JSON exactly once.
            hasSentData = false;

            // Stored so that DoGUI's size check rebuilds the layout only when the width actually
            // changes. SetupGame builds the first rects itself.
            screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);

            GameObject go = GameObject.Find("SnapshotHybrid");
            // When the object is absent, snapshotHybrid stays null, which sends Results down the
            // JSON path.
            if (go == null)
            {
                Debug.Log("SM: Snapshot hybrid gameobject not found.");
            }
            else
            {
                snapshotHybrid = go.GetComponent<Snapshot>();
            }

            if (snapshotHybrid == null)
            {
                Debug.Log("SM: Snapshot hybrid script reference not found.");
            }

            StartScreenFade(Color.black, 1.5f, 1f, 0.0f);
        }

        /// <summary>
        /// Polls eight times a second and rebuilds the stack rects when the screen width differs
        /// from the stored one, or when no width has been stored yet.
        /// </summary>
        public IEnumerator HandleScreenResize()
        {
            while (true)
            {
                if (screenBounds.width != Screen.width || screenBounds.width == 0)
                {
                    Debug.Log("Recalculating screen layout areas");
                    screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
                    RecalculateBoundingRects();
                }

                yield return new WaitForSeconds(0.125f);
            }
        }

        /// <summary>
        /// Rebuilds both rect lists from visibleDisplayRect. Every column gets the same width, with
        /// the reference row ending at the display's vertical middle and the play row ending at its
        /// bottom.
        /// </summary>
        void RecalculateBoundingRects()
        {
            refStackRects.Clear();
            playStackRects.Clear();

            stackWidth = visibleDisplayRect.width / numStacks;
            stackHeight = stackWidth * stackDepth;

            // The loop runs over refStacks.Count, so no rects exist until SetupGame has created
            // the stacks.
            for (int i = 0; i < refStacks.Count; ++i)
            {
                // With an 800 by 600 display at the origin, stackWidth is 100 and stackHeight is
                // 300. Reference column i then starts at x = 100 * i and y = 300 - 300 = 0, and
                // the play rect below starts at y = 600 - 300 = 300.
                Rect r = new Rect(visibleDisplayRect.x + i * stackWidth,
                    visibleDisplayRect.y + ((visibleDisplayRect.height * 0.5f) - (stackWidth * stackDepth)),
                    stackWidth,
                    stackHeight);

                refStackRects.Add(r);
                // Rect is a struct, so the copy already added to refStackRects is unaffected when
                // r is reused for the play rect.
                r.Set(visibleDisplayRect.x + i * stackWidth, visibleDisplayRect.y + ((visibleDisplayRect.height) - stackHeight), stackWidth, stackHeight);
                playStackRects.Add(r);
            }
        }

        /// <summary>
        /// Prepares a stage of numSwaps moves. It rebuilds both stack lists, fills the outer
        /// columns with fillers, loads a preset, rebuilds the layout, and resets the per-stage
        /// counters and limit flags. Every path shown returns true, and the retry loop in DoGUI
        /// treats that as success.
        /// </summary>
        bool SetupGame(int numSwaps)
        {
            Debug.Log("Num swaps = " + numSwaps);
            // Three play columns, matching the three groups in each preset. firstPlayStackIndex is
            // derived from this count on the next line.
            playStackCount = 3;

            firstPlayStackIndex = (numStacks - playStackCount) / 2;

            refStacks.Clear();
            playStacks.Clear();

            for (int i = 0; i < numStacks; ++i)
            {
                refStacks.Add(new Stack(stackDepth));
                playStacks.Add(new Stack(stackDepth));
            }

            //Not all of the stacks are in play - there's some unused on the outer edges
            for (int i = 0; i < numStacks; ++i)
            {
                // Columns outside the play range are filled with fillers to full depth in both
                // lists. SelectSource never picks them because their top cell is 0, and they match
                // their reference columns, which get the same fillers.
                if (i < firstPlayStackIndex || i >= (firstPlayStackIndex + playStackCount))
                {
                    for (int j = 0; j < stackDepth; ++j)
                    {
                        refStacks[i].Push(0);
                        playStacks[i].Push(0);
                    }
                }
            }

            //Add symbols to the reference stacks, and move an equal number into the play stacks
            LoadGrid(numSwaps);

            RecalculateBoundingRects();
            // Clearing the selection keeps a stale source highlight from the previous stage off
            // the new grid.
            sourceStack = targetStack = -1;

            didComplete = false;

            firstSwapTime = 0f;

            timeToComplete = 0f;

            movesTaken = 0;

            ResetInstructionsScreen();

            timeExpired = false;
            movesExpired = false;

            return true;
        }

        /// <summary>
        /// Moves the top cell of source onto target and reports whether anything moved. It refuses
        /// when source is empty, target is full, or the top cell is a filler (0), so fillers never
        /// leave their columns. Swap uses the result to count moves and pick the sound.
        /// </summary>
        bool TransferSymbol(Stack source, Stack target)
        {
            bool success = false;

            if (!source.Empty() && !target.Full())
            {
                //see what symbol is at the top of source stack
                int value = source[source.GetTopElementIndex()];

                if (value == 0) return false;

                value = source.Pop();
                target.Push(value);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// True only when all numStacks columns, filler columns included, match their reference.
        /// The scan stops at the first mismatch.
        /// </summary>
        bool CompareStackLists()
        {
            bool isEqual = true;
            for (int i = 0; i < numStacks; ++i)
            {
                if (!playStacks[i].Equal(refStacks[i]))
                {
                    isEqual = false;
                    break;
                }
            }

            return isEqual;
        }

        /// <summary>
        /// Fraction of the 30 second stage time still left. With roundTimer 12 seconds ahead of
        /// Time.time, t is 12 / 30 = 0.4.
        /// </summary>
        public void DrawStageTimer(Rect outer)
        {
            float t = (roundTimer - Time.time) / 30;

            DrawTimer(outer, t);
        }

        void DrawStackElement(int element)
        {

        }

        /// <summary>
        /// Draws the play row, then the reference row at 60% opacity, then a black divider between
        /// them. Each cell is a third of its column rect, with j = 0 at the bottom. Negative cells
        /// are skipped, and filler cells get light cyan edge strips where they border something
        /// other than filler.
        /// </summary>
        void DrawStacks()
        {
            Rect drawStackRect = new Rect();

            GUI.color = Color.white;

            int i = 0;
            foreach (Stack playStack in playStacks)
            {
                for (int j = 0; j < stackDepth; ++j)
                {
                    drawStackRect = playStackRects[i];
                    drawStackRect.height = playStackRects[i].height / stackDepth;
                    // Cell j sits (stackDepth - 1 - j) cells below the rect's top. With stackDepth
                    // 3, j = 0 is the bottom cell and j = 2 the top one.
                    drawStackRect.y = playStackRects[i].y + ((stackDepth - 1 - j) * drawStackRect.height);

                    // Only the top cell of the chosen source column pulses.
                    bool isSelected = (i == sourceStack && j == playStacks[i].GetTopElementIndex());

                    if (isSelected)
                    {
                        // The offset is scaled by frame time. With a 300 unit tall column,
                        // deltaTime 1/60 and timeScale 1, the cell shifts by at most 5 units and
                        // widens by up to about 1.7 units on each side for a 100 unit wide column.
                        drawStackRect.y += selectedScale * (playStackRects[i].height * (Time.deltaTime / Time.timeScale));
                        float deviation = selectedScale * playStackRects[i].width * (Time.deltaTime / Time.timeScale);

                        drawStackRect.width += deviation * 2;
                        drawStackRect.x -= deviation;
                    }

                    // Empty slots (-1) are skipped. Fillers and symbols are both drawn tinted with
                    // colorZingMagenta.
                    if (playStack[j] >= 0)
                    {
                        GUI.color = colorZingMagenta;
                        GUI.DrawTexture(drawStackRect, symbolTextures[playStack[j]]);

                        if (playStack[j] == 0)
                        {
                            // Top edge strip: drawn when the filler is the top cell or the cell
                            // above it isn't a filler, which marks where the column's usable space
                            // begins.
                            if (j == (stackDepth - 1) || playStack[j + 1] != 0)
                            {
                                FillColor(new Rect(drawStackRect.x, drawStackRect.y, drawStackRect.width, drawStackRect.height * 0.05f), colorZingLightCyan);
                            }

                            // Side strips appear where the neighbouring column's cell at the same
                            // depth isn't a filler. The bounds checks keep i - 1 and i + 1 inside
                            // playStacks.
                            if(i > 0)
                            {
                                if (playStacks[i-1][j] != 0)
                                {
                                    FillColor(new Rect(drawStackRect.x, drawStackRect.y, drawStackRect.width * 0.05f, drawStackRect.height * 1.05f), colorZingLightCyan);
                                }
                            }
                            if (i < playStacks.Count - 1)
                            {
                                if (playStacks[i + 1][j] != 0)
                                {
                                    FillColor(new Rect(drawStackRect.x + drawStackRect.width, drawStackRect.y, drawStackRect.width * 0.05f, drawStackRect.height * 1.05f), colorZingLightCyan);
                                }
                            }
                        }
                    }
                }
                i++;
            }

            i = 0;

            // The reference row uses translucent white with no magenta tint, so it reads
            // differently from the play row.
            GUI.color = new Color(1f, 1f, 1f, 0.6f);

            foreach (Stack refStack in refStacks)
            {
                for (int j = 0; j < stackDepth; ++j)
                {
                    drawStackRect = refStackRects[i];
                    drawStackRect.height = refStackRects[i].height / stackDepth;
                    drawStackRect.y = refStackRects[i].y + ((stackDepth - 1 - j) * drawStackRect.height);

                    if (refStack[j] >= 0)
                    {
                        GUI.DrawTexture(drawStackRect, symbolTextures[refStack[j]]);

                        if (refStack[j] == 0)
                        {
                            if (j == (stackDepth - 1) || refStack[j + 1] != 0)
                            {
                                FillColor(new Rect(drawStackRect.x, drawStackRect.y, drawStackRect.width, drawStackRect.height*0.05f), colorZingLightCyan);

                            }

                            // In this row the side strips are decided by the cell at the same
                            // depth in the neighbouring playStacks columns.
                            if(i > 0)
                            {
                                if (playStacks[i - 1][j] != 0)
                                {
                                    FillColor(new Rect(drawStackRect.x, drawStackRect.y, drawStackRect.width * 0.05f, drawStackRect.height * 1.05f), colorZingLightCyan);
                                }
                            }

                            if(i < playStacks.Count - 1)
                            {
                                if (playStacks[i + 1][j] != 0)
                                {
                                    FillColor(new Rect(drawStackRect.x + drawStackRect.width, drawStackRect.y, drawStackRect.width * 0.05f, drawStackRect.height * 1.05f), colorZingLightCyan);
                                }
                           }
                        }
                    }
                }
                i++;
            }

            // Black divider at the display's vertical middle, where the reference rects end.
            FillColor(new Rect(visibleDisplayRect.x, (visibleDisplayRect.y + (visibleDisplayRect.height * 0.5f)), visibleDisplayRect.width, visibleDisplayRect.height * 0.01f), Color.black);
        }

        /// <summary>
        /// Appends a StageResults for currentStage to data. Callers run it before NextStage because
        /// it reads currentStage for both the stage ID and the goal. Times are stored as strings:
        /// timeToComplete takes timeTaken, the seconds since play began, and timeAllowed is always
        /// 30.
        /// </summary>
        void WriteResults()
        {
            Debug.Log("writing results! for stage" + currentStage);

            StageResults r = new StageResults();
            r.didComplete = didComplete;
            r.firstSwapTime = firstSwapTime.ToString();
            r.stageID = currentStage;
            r.swapsGoal = movesPerStage[currentStage];
            r.swapsTaken = movesTaken;
            r.timeAllowed = 30f.ToString();
            r.timeToComplete = timeTaken.ToString();



            data.stageResults.Add(r);
        }

        /// <summary>
        /// Debug view that splits the JSON in insightData at commas and prints each piece on its
        /// own row inside a scroll view. Font size and spacing scale with the display. With a 1000
        /// by 600 display, resizeToLetters is 20, so the font size is 20, rows sit 600 / 20 = 30
        /// units apart and each label is 60 units tall.
        /// </summary>
        void DrawSummary()
        {
            float moveDown = 0.0f;
            float moveRight = 0.0f;

            float resizeToLetters = (int)(visibleDisplayRect.width / 50.0f);

            GUI.skin.label.fontSize = (int)(resizeToLetters);


            GUI.skin.label.alignment = TextAnchor.UpperLeft;

            GUI.color = Color.white;

            string[] l_seperatedData = insightData.Split(new char[] { ',' });

            // The content height is the number of pieces plus two more rows at the spacing used
            // below.
            scrollPosition = GUI.BeginScrollView(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.8f, visibleDisplayRect.height * 0.75f),
                scrollPosition, new Rect(0f, 0f, visibleDisplayRect.width * 0.6f, (l_seperatedData.Length + 2) * (visibleDisplayRect.height / resizeToLetters)));

            foreach (String l_seperatedTag in l_seperatedData)
            {
                GUI.Label(new Rect(moveRight, visibleDisplayRect.height * 0.05f + moveDown, visibleDisplayRect.width * 0.75f, visibleDisplayRect.height / (resizeToLetters / 2.0f)), l_seperatedTag);
                
                moveDown += (visibleDisplayRect.height / (resizeToLetters));
            }

            GUI.EndScrollView();
        }

        /// <summary>
        /// Runs every frame alongside DoGUI. It counts stage time, and in the three play states it
        /// ends the stage when either limit is reached, recording it as not completed.
        /// </summary>
        void Update()
        {
            timeTaken += Time.deltaTime;

            if (internalState == InternalState.SelectSource || internalState == InternalState.SelectDest || internalState == InternalState.Swap)
            {
                // Time limit: once Time.time passes roundTimer, the stage is recorded as failed
                // with the full 30 seconds and play moves on to the next stage.
                if (!movesExpired && Time.time > roundTimer)
                {
                    timeExpired = true;
                    Debug.Log("Time expired, trying next round");

                    roundTime = 30;
                    timeToComplete = roundTime;

                    didComplete = false;
                    WriteResults();

                    NextStage();
                }

                // Move limit: the stage fails once successful moves exceed twice the goal, so with
                // a goal of 3 the seventh move triggers it. This check is skipped when the time
                // limit already fired.
                if (!timeExpired && movesTaken > movesPerStage[currentStage] * 2)
                {
                    movesExpired = true;
                    Debug.Log("Moves expired, trying next round");

                    // In this branch roundTime is the number of seconds still left on the clock.
                    roundTime = roundTimer - Time.time;
                    timeToComplete = roundTime;

                    didComplete = false;
                    WriteResults();
                    NextStage();
                }
            }

            // Finish runs once: it switches to Blank immediately, then tells the launcher to
            // advance to the next assessment and allow loading.
            if (internalState == InternalState.Finish)
            {
                internalState = InternalState.Blank;
                Insight_Launcher.Insight_Launcher.currentAssessment++;
                Insight_Launcher.Insight_Launcher.allowLoad = true;
                insightProgress++;
            }
        }

        /// <summary>
        /// After stage 3, the last of the four entries in movesPerStage, the stage index wraps to 0
        /// and play ends in Feedback. Otherwise Setup prepares the next stage.
        /// </summary>
        void NextStage()
        {
            currentStage++;
            if (currentStage > movesPerStage.Length - 1)
            {
                currentStage = 0;
                internalState = InternalState.Feedback;
            }
            else
            {
                internalState = InternalState.Setup;
            }
        }

        /// <summary>
        /// Draws the current state and advances internalState, with each case drawing its screen
        /// and deciding the next state. It rebuilds the layout when the screen width changes. While
        /// a stage is in play, it draws the timer bar after the switch.
        /// </summary>
        public override void DoGUI()
        {
            // Debug builds get a Skip button that jumps straight to Finish, which ends this
            // assessment without scoring or sending results.
            if (Debug.isDebugBuild)
            {
                GUI.color = Color.white;
                if (GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.1f, Screen.width * 0.05f, Screen.height * 0.05f), new GUIContent("Skip"), "GlassButton"))
                {
                    internalState = InternalState.Finish;
                }
            }

            if (isActive)
            {
                if (screenBounds.width != Screen.width || screenBounds.width == 0)
                {
                    screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
                    RecalculateBoundingRects();
                }

                switch (internalState)
                {
                    case (InternalState.Setup):
                        // Retry loop: a failed SetupGame lowers the move count by one, never below
                        // 1, for up to 50 attempts. SetupGame as shown returns true, so a single
                        // pass sets up the stage.
                        int tries = 0;

                        roundSymbolCount = movesPerStage[currentStage];

                        bool success = false;

                        do
                        {
                            success = SetupGame(roundSymbolCount);

                            if (!success)
                            {
                                ++tries;
                                int new_num = roundSymbolCount - 1;
                                roundSymbolCount = new_num;

                                if (roundSymbolCount < 1)
                                {
                                    roundSymbolCount = 1;
                                }
                            }

                        } while (tries < 50 && !success);

                        // On failure the state stays Setup, so the next GUI pass starts again from
                        // movesPerStage.
                        if (tries >= 50)
                        {
                            Debug.Log("Failed To Setup Game With Current Parameters...");
                            return;
                        }

                        internalState = InternalState.Info;
                        break;


                    case (InternalState.Info):
                        // Only the first stage shows the instructions, with a scripted demo
                        // looping behind them. Later stages fade straight into the goal banner.
                        if (currentStage == 0)
                        {

                            // Once DrawInstructionsScreen returns true, demo mode is turned off
                            // and a random two-move grid replaces the demo layout before the fade.
                            if (DrawInstructionsScreen(currentStage, null))
                            {
                                SetDemoMode(false);

                                RecalculateBoundingRects();

                                //set up a "solvable" stack
                                LoadGrid(2);

                                StartScreenFade(Color.black, 0.25f, 0f, 0.5f);
                                internalState = InternalState.TrialInfoFade;
                            }
                        }
                        else
                        {
                            internalState = InternalState.TrialInfoFade;
                            StartScreenFade(Color.black, 0.25f, 0f, 0.5f);
                        }

                        DrawStacks();

                        // Scripted demo steps: 0 loads the demo grid and clears the markers, 1
                        // points the cursor at the top cell of the third play column, 2 moves it
                        // to the first free cell of the first play column, 3 performs the
                        // transfer, and 4 waits three seconds before restarting.
                        switch (demoState)
                        {
                        case(0):
                            // With demoMode set, LoadGrid(2) loads entry 0 of levelGrids[2]
                            // forwards and unshuffled. Column firstPlayStackIndex is then empty,
                            // and column firstPlayStackIndex + 2 holds two fillers under a 3.
                            LoadGrid(2);
                            sourceStack = -1;
                            Stophighlight();
                            StopCursor();
                            demoState++;
                            break;

                        case(1):
                            roundTimer = Time.time + 30.0f;
                            // Cell 2 is the top cell. Its rect y is the column's bottom minus
                            // three thirds of stackHeight, which is just below the column's top.
                            int index = 2;
                            Rect symbolToEMpty = new Rect(playStackRects[firstPlayStackIndex + 2].x, playStackRects[firstPlayStackIndex + 2].y + stackHeight - ((index + 1) * (stackHeight * 0.33f)), playStackRects[firstPlayStackIndex].width, stackHeight * 0.33f);
                            Showhighlight(ScaleRect(symbolToEMpty, 2.5f, 2.5f), 1.0f);
                            StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(symbolToEMpty.x + (symbolToEMpty.width) * 0.5f, symbolToEMpty.y + (symbolToEMpty.height) * 0.5f), 1.0f);
                            demoState++;
                            break;

                        case(2):
                            if (demoCursorState == CursorState.Finished)
                            {
                                Stophighlight();
                                sourceStack = firstPlayStackIndex + 2;
                                targetStack = firstPlayStackIndex;

                                // GetTopFreeElementIndex locates the cell the demo symbol will
                                // land in, and both the highlight and the cursor aim at it.
                                int emptyIndex = playStacks[targetStack].GetTopFreeElementIndex();
                                Rect emptyStackRect = new Rect(playStackRects[targetStack].x, playStackRects[targetStack].y + stackHeight - ((emptyIndex + 1) * (stackHeight * 0.33f)), stackWidth, stackHeight * 0.33f);
                                StartCursorMovement(new Vector2(UnityEngine.Random.Range(visibleDisplayRect.x, visibleDisplayRect.x + visibleDisplayRect.width), UnityEngine.Random.Range(visibleDisplayRect.y, visibleDisplayRect.y + visibleDisplayRect.height)), new Vector2(emptyStackRect.x + (emptyStackRect.width) * 0.5f, emptyStackRect.y + (emptyStackRect.height) * 0.5f), 1.0f);
                                Showhighlight(ScaleRect(emptyStackRect, 2.5f, 2.5f), 1.0f);
                                demoState++;
                            }
                            break;

                        case(3):

                            if (demoCursorState == CursorState.Finished)
                            {
                                // Uses the same TransferSymbol as real play, but the demo move is
                                // not counted.
                                TransferSymbol(playStacks[sourceStack], playStacks[targetStack]);
                                sourceStack = targetStack = -1;
                                demoTimer = Time.time + 3.0f;
                                PlaySound(swish, 1.0f);
                                demoState++;
                            }
                            break;

                        case(4):
                            if (Time.time > demoTimer)
                            {
                                demoState = 0;
                            }
                            break;
                        }

                        break;

                    case (InternalState.TrialInfoFade):
                        DrawStacks();
                        if (!fadingScreen)
                        {
                            internalState = InternalState.TrialInfo;
                            // The goal banner shows for two seconds.
                            trialInfoTimer = Time.time + 2.0f;
                        }
                        break;

                    case (InternalState.TrialInfo):
                        DrawStacks();

                        // Dims the stacks behind the banner, which shows the stage's move goal.
                        FillColor(visibleDisplayRect, new Color(0f, 0f, 0f, 0.5f));

                        GUI.color = Color.white;
                        GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.075f);
                        GUI.Label(visibleDisplayRect, (movesPerStage[currentStage]).ToString() + " " + MCP.Text(2605));
                        // Play starts here: the 30 second clock, the first-move timer and
                        // timeTaken all count from this moment.
                        if (Time.time > trialInfoTimer)
                        {
                            internalState = InternalState.SelectSource;
                            roundTimer = Time.time + 30.0f;
                            swapTimer = Time.time;
                            sourceStack = -1;
                            timeTaken = 0f;
                        }
                        break;

                    //user is choosing the source stack
                    case (InternalState.SelectSource):

                        GUI.skin = skin;

                        DrawStacks();
                        // An invisible full-display button catches the click, and the click
                        // position is then matched against the play rects.
                        if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                        {
                            mousepos.x = Input.mousePosition.x;
                            // Input.mousePosition counts y from the bottom while GUI rects count
                            // from the top, so y is flipped against visibleDisplayRect.height.
                            mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;
                            int i = 0;

                            foreach (Rect r in playStackRects)
                            {
                                // A column qualifies only if it has a top cell and that cell isn't
                                // a filler. The outer filler columns, and columns whose top is a
                                // filler, are never chosen.
                                if (r.Contains(mousepos) && !playStacks[i].Empty() && playStacks[i][playStacks[i].GetTopElementIndex()] != 0)
                                {
                                    sourceStack = i;

                                    PlaySound(click, 1.0f);
                                    break;
                                }
                                ++i;
                            }

                            // A click that hits no valid column leaves sourceStack at -1 and the
                            // state unchanged.
                            if (sourceStack >= 0)
                            {
                                cursorSelections.Add(new CursorSelect(new Vector2(mousepos.x, mousepos.y), Time.time, 1.0f));
                                internalState = InternalState.SelectDest;
                                
                            }
                        }
                        break;

                    //the user is choosing the dest stack
                    case (InternalState.SelectDest):

                        GUI.skin = skin;

                        DrawStacks();
                        if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                        {
                            mousepos.x = Input.mousePosition.x;
                            mousepos.y = visibleDisplayRect.height - Input.mousePosition.y;
                            int i = 0;

                            // Any column counts as a target here. Whether the move is allowed is
                            // left to TransferSymbol in Swap.
                            foreach (Rect r in playStackRects)
                            {
                                if (r.Contains(mousepos))
                                {
                                    targetStack = i;
                                    break;
                                }
                                ++i;
                            }

                            // Clicking the source column again doesn't advance: the player stays
                            // in SelectDest with the same source.
                            if (targetStack >= 0 && targetStack != sourceStack)
                            {
                                cursorSelections.Add(new CursorSelect(new Vector2(mousepos.x, mousepos.y), Time.time, 1.0f));
                                internalState = InternalState.Swap;
                            }
                        }
                        break;

                    //try to move a symbol from the source to the target
                    case (InternalState.Swap):
                        DrawStacks();
                        GUI.skin = skin;
                        // Only successful transfers count as moves and reset swapTimer. A refused
                        // transfer plays the negative sound and costs no move, but still returns
                        // to SelectSource.
                        if (TransferSymbol(playStacks[sourceStack], playStacks[targetStack]))
                        {
                            PlaySound(swish, UnityEngine.Random.Range(0.95f, 1.1f));
                            if (playStacks[targetStack][playStacks[targetStack].GetTopElementIndex()] == refStacks[targetStack][playStacks[targetStack].GetTopElementIndex()])
                            {
                            }

                            // firstSwapTime is measured from the start of play to the first
                            // successful move.
                            if (movesTaken == 0)
                            {
                                firstSwapTime = Time.time - swapTimer;
                            }

                            movesTaken++;

                            swapTimer = Time.time;

                            Debug.Log("Moves Taken: " + movesTaken + " / " + (movesPerStage[currentStage] * 2));
                        }
                        else
                        {
                            PlaySound(negative, 1.0f);
                        }

                        // Checked after every attempt, whether the transfer succeeded or was
                        // refused.
                        bool won = CompareStackLists();

                        if (won)
                        {
                            internalState = InternalState.Setup;


                            PlaySound(positive, 1.0f);

                            // On a win roundTime is the time left. WriteResults runs before
                            // NextStage, so it records this stage's index and goal.
                            roundTime = roundTimer - Time.time;

                            didComplete = true;

                            timeToComplete = roundTime;

                            WriteResults();

                            NextStage();
                        }
                        else
                        {
                            sourceStack = targetStack = -1;
                            internalState = InternalState.SelectSource;
                        }
                        break;

                    case (InternalState.Feedback):

                        // When getFeedback is off, the question is skipped and a positive answer
                        // is recorded.
                        if (!getFeedback)
                        {
                            feedbackPositive = true;
                            internalState = InternalState.Results;
                        }
                        else
                        {
                            GUI.skin = skin;

                            GUI.skin.label.fontSize = (int)(visibleDisplayRect.width * 0.03f);
                            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                            GUI.color = Color.white;

                            GUI.Label(new Rect(visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.1f, visibleDisplayRect.width * 0.6f, visibleDisplayRect.height * 0.2f), "Did you understand the test?");

                            if (GUI.Button(new Rect(visibleDisplayRect.width * 0.1f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonPositive))
                            {
                                feedbackPositive = true;
                                internalState = InternalState.Results;
                            }

                            if (GUI.Button(new Rect(visibleDisplayRect.width * 0.7f, visibleDisplayRect.height * 0.4f, visibleDisplayRect.width * 0.2f, visibleDisplayRect.height * 0.4f), feedbackButtonNegative))
                            {
                                feedbackPositive = false;
                                internalState = InternalState.Results;
                            }
                        }

                        break;

                    // Results takes one of two paths. With a Snapshot component it scores the
                    // recorded stages, caches the scores and, in snapshot mode, loads the Snapshot
                    // scene. Otherwise it sends the JSON once and waits for the launcher to finish
                    // transmitting before moving on.
                    case (InternalState.Results):

                        if (isSnapshotMode)
                        {
                            // Refreshes snapshotHybrid from the SnapshotHybrid object before
                            // scoring.
                            var GO = GameObject.Find("SnapshotHybrid");
                            snapshotHybrid = GO.GetComponent<Snapshot>();
                        }

                        float complete = 0.0f;
                        if (snapshotHybrid)
                        {
                            // Stage weights rise with difficulty. An exact solve adds 0.1, 0.2,
                            // 0.3 or 0.4 for stages 0 to 3, so four exact solves give 1.0. A
                            // completed stage with extra moves instead adds its extra moves times
                            // 0.9, 0.8, 0.7 or 0.6; for example, stage 2 (goal 4) solved in 6
                            // moves adds (6 - 4) * 0.7 = 1.4 to extraSwaps. Failed stages add to
                            // neither sum.
                            int sumSwaps = 0;
                            float sumFirstSwap = 0f;
                            float extraSwaps = 0;
                            timeToComplete = 0f;
                            foreach(StageResults results in data.stageResults)
                            {
                                switch (results.stageID)
                                {
                                    case 0:
                                        // float.Parse reads strings that WriteResults produced
                                        // with ToString, and both use the current culture.
                                        sumFirstSwap += float.Parse(results.firstSwapTime);
                                        sumSwaps += results.swapsTaken;
                                        if (results.didComplete)
                                        {
                                            if(results.swapsGoal == results.swapsTaken)
                                            { 
                                                complete += 0.1f;
                                            }
                                            else
                                            {
                                                extraSwaps += (results.swapsTaken - results.swapsGoal) * 0.9f;
                                            }
                                        }
                                        break;

                                    case 1:
                                        sumFirstSwap += float.Parse(results.firstSwapTime);
                                        sumSwaps += results.swapsTaken;
                                        if (results.didComplete)
                                        {
                                            if (results.swapsGoal == results.swapsTaken)
                                            {
                                                complete += 0.2f;
                                            }
                                            else
                                            {
                                                extraSwaps += (results.swapsTaken - results.swapsGoal) * 0.8f;
                                            }
                                        }
                                        break;

                                    case 2:
                                        sumFirstSwap += float.Parse(results.firstSwapTime);
                                        sumSwaps += results.swapsTaken;
                                        if (results.didComplete)
                                        {
                                            if (results.swapsGoal == results.swapsTaken)
                                            {
                                                complete += 0.3f;
                                            }
                                            else
                                            {
                                                extraSwaps += (results.swapsTaken - results.swapsGoal) * 0.7f;
                                            }
                                        }
                                        break;

                                    case 3:
                                        sumFirstSwap += float.Parse(results.firstSwapTime);
                                        sumSwaps += results.swapsTaken;
                                        if (results.didComplete)
                                        {
                                            if (results.swapsGoal == results.swapsTaken)
                                            {
                                                complete += 0.4f;
                                            }
                                            else
                                            {
                                                extraSwaps += (results.swapsTaken - results.swapsGoal) * 0.6f;
                                            }
                                        }
                                        break;

                                    default:
                                        break;
                                }

                                // timeToComplete is cleared before this loop, so this sums only the
                                // stage times.
                                timeToComplete += float.Parse(results.timeToComplete);
                            }

                            //End of game
                            isActive = false;
                            // In snapshot mode the Snapshot component is told that this assessment
                            // has ended before the scores are cached.
                            if (isSnapshotMode)
                            {
                                snapshotHybrid.setIsInInsight(false);
                            }



                            //CACHE DATA FOR SNAPSHOT WITH RESULTS

                            SptlPln_SolvedFirstTime = complete;
                            // Each average divides by four whatever number of stages was recorded,
                            // and extraSwaps feeds two of the values.
                            SptlPln_AverageExtraSwaps = extraSwaps / 4f;
                            SptlPln_AverageSpeedToComplete = timeToComplete / 4f;

                            Imp4_AverageExtraChoices = extraSwaps / 4f;
                            Imp4_AverageSpeedFirstClick = sumFirstSwap / 4f;


                            if (isSnapshotMode)
                            {
                                // Runs after all five values above are assigned, and then the
                                // Snapshot scene replaces this one.
                                snapshotHybrid.CacheValuesFromStackMatch();
                                Application.LoadLevel("Snapshot");
                            }
                        }
                        else if (!hasSentData)
                        {
                            // feedbackPositive is written into data just before serialization, so
                            // the JSON carries the answer given in Feedback.
                            data.feedbackPositive = feedbackPositive;

                            insightData = LitJson.JsonMapper.ToJson(data);
                            // Sent once, guarded by hasSentData. Later passes wait on
                            // isTransmitting instead.
                            StartCoroutine(Insight_Launcher.Insight_Launcher.StartSendData(insightData, "StackMatch", "1.0"));

                            hasSentData = true;
                        }
                        else if (!Insight_Launcher.Insight_Launcher.isTransmitting)
                        {
                            // Debug builds stop on the summary screen, and other builds go
                            // straight to Finish.
                            internalState = debugEnabled ? InternalState.Summary : InternalState.Finish;
                        }

                        break;

                    //In debug mode, display a summary
                    case (InternalState.Summary):
                        if (debugEnabled)
                        {
                            GUI.skin = skin;
                            DrawSummary();
                            // Any click on the display closes the summary.
                            if (GUI.Button(new Rect(0, 0, visibleDisplayRect.width, visibleDisplayRect.height), string.Empty))
                            {
                                internalState = InternalState.Finish;
                            }
                        }
                        else
                        {
                            internalState = InternalState.Finish;
                        }
                        break;

                    case (InternalState.Blank):
                        // Covers the whole screen, not just the display rect, while the launcher
                        // loads the next assessment.
                        FillColor(new Rect(0f, 0f, Screen.width, Screen.height), Color.black);
                        break;

                    default:
                        break;
                }

                // Timer bar across the top tenth of the display, drawn only while a stage is in
                // play. It is drawn after the state's own drawing so it appears over the stacks.
                if (internalState == InternalState.SelectSource || internalState == InternalState.SelectDest || internalState == InternalState.Swap)
                {
                    //fill the bar of the user timer
                    DrawStageTimer(new Rect(visibleDisplayRect.x, visibleDisplayRect.y, visibleDisplayRect.width, visibleDisplayRect.height * 0.1f));
                }
            }
        }

        /// <summary>
        /// Logs s only when debugEnabled is set.
        /// </summary>
        void Message(string s)
        {
            if (debugEnabled)
            {
                Debug.Log(s);
            }
        }
    }
}
