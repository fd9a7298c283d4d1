/*
 * Draws a results panel with Unity's immediate-mode GUI: one horizontal bar per component
 * comparing its benchmark target with its current score, plus group divider lines and a legend.
 * DrawResultBars splits the panel into sub-rectangles. It resets the shared static animation state
 * when restartResultBars is set and picks the result groups once while pickResultsGroups is set.
 * It then calls the drawing helpers on each GUI pass. Bar growth lives in static per-component
 * progress arrays plus nWaitPause and showStar, advanced by Time.deltaTime inside the drawing
 * code, so the animation only moves forward while the panel keeps being drawn.
 */
using UnityEngine;

public partial class NewGraph_API : MonoBehaviour  
{
    /// <summary>
    /// Draws a three-row legend inside keyRect. Each row has a swatch and label on the left, and a
    /// sample bar (target texture partly covered by the current texture) with a benefit label on
    /// the right. GUI.BeginGroup makes all coordinates relative to keyRect's corner, and every size
    /// is a fraction of keyRect.
    /// </summary>
    static void DrawResultsKey(Rect keyRect)
    {
        GUI.BeginGroup(keyRect);

        // The header rule is tinted darkBlue at 80% alpha. GUI.color tints every texture drawn
        // after it, which is why each swatch below first resets it to white.
        GUI.color = new Color(darkBlue.r, darkBlue.g, darkBlue.b, 0.8f);
        GUI.DrawTexture(new Rect(0, 0, keyRect.width, keyRect.height *0.04f), labelLines);

        GUI.color = darkBlue;
        GUI.Label(new Rect(0, keyRect.height * 0.25f, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Key")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Key")).y), "Key", "SmallLabelLeft");

        GUI.color = Color.white;
        float key_offset = keyRect.width * 0.2f;
        // The right-hand label starts at key_offset + (0.025 + 0.01 + 0.24 + 0.2 + 0.01) of the
        // width, which is 0.685 of the width with the default offset. For example, with width 400
        // and a 150 px label, 274 + 150 = 424 > 400, so the margin shrinks to 12.5% (50 px).
        if (keyRect.width * 0.685f + GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Small but noticeable benefit likely")).x > keyRect.width) key_offset = keyRect.width * 0.125f;
        float key_y = keyRect.height * 0.15f;
        float key_x = key_offset;

        // Both sides are sized from the width so the swatch stays square whatever the key's
        // height.
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphCurrent);

        key_x += keyRect.width * 0.025f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Current Score")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Current Score")).y), "Current Score", "SmallLabelLeft");

        // The column step is a fixed 24% and does not depend on the measured label width, so the
        // sample bars line up across all three rows.
        key_x += keyRect.width * 0.24f;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.2f, keyRect.width * 0.025f), resultsGraphTarget);
        // The current texture covers a quarter of the 20% target bar here. Rows 2 and 3 use halves
        // and three quarters, so the uncovered gap to target shrinks down the rows in step with
        // the smaller benefit labels.
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.05f, keyRect.width * 0.025f), resultsGraphCurrent);

        key_x += keyRect.width * 0.2f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Very significant benefit likely")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Very significant benefit likely")).y), "Very significant benefit likely", "SmallLabelLeft");

        //***************    LINE 2

        key_x = key_offset;
        // Rows are 30% of the height apart, so they sit at 15%, 45% and 75% of keyRect.
        key_y += keyRect.height * 0.3f;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphTarget);

        key_x += keyRect.width * 0.025f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Target")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Target")).y), "Target", "SmallLabelLeft");

        key_x += keyRect.width * 0.24f;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.2f, keyRect.width * 0.025f), resultsGraphTarget);
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.1f, keyRect.width * 0.025f), resultsGraphCurrent);

        key_x += keyRect.width * 0.2f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Modest but valuable benefit likely")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Modest but valuable benefit likely")).y), "Modest but valuable benefit likely", "SmallLabelLeft");

        //************ LINE 3
        key_x = key_offset;
        key_y += keyRect.height * 0.3f;
        
        GUI.color = Color.white;

        // The exceeded marker is a sliver 0.5% wide with the star right next to it, mirroring how
        // DrawResultsBarGraph marks a beaten previous target.
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.005f, keyRect.width * 0.025f), resultsGraphExceeded);
        GUI.DrawTexture(new Rect(key_x + keyRect.width * 0.005f, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphStar);

        key_x += keyRect.width * 0.025f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Exceeded Target")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Exceeded Target")).y), "Exceeded Target", "SmallLabelLeft");

        key_x += keyRect.width * 0.24f;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.2f, keyRect.width * 0.025f), resultsGraphTarget);
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.15f, keyRect.width * 0.025f), resultsGraphCurrent);

        key_x += keyRect.width * 0.2f + keyRect.width * 0.01f;

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Small but noticeable benefit likely")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Small but noticeable benefit likely")).y), "Small but noticeable benefit likely", "SmallLabelLeft");

        GUI.EndGroup();
    }

    /// <summary>
    /// Draws a single-row legend with three entries under a "Key" heading. The heading is drawn
    /// while GUI.color is still the 80%-alpha darkBlue set for the header rule.
    /// </summary>
    static void DrawResultsNewKey(Rect keyRect)
    {
        GUI.BeginGroup(keyRect);

        GUI.color = new Color(darkBlue.r, darkBlue.g, darkBlue.b, 0.8f);
        GUI.DrawTexture(new Rect(0, 0, keyRect.width, keyRect.height * 0.04f), labelLines);

        float key_y = keyRect.height * 0.2f;
        float key_x = keyRect.width * 0.2f;

        GUI.Label(new Rect(key_x, key_y, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Key")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Key")).y), "Key", "MainLabelLeft");

        GUI.color = Color.white;
        // Entries sit 10% of the height below the heading and are indented a further 10% of the
        // width. Each later entry steps right by 17.5% and then 15% of the width.
        key_y += keyRect.height * 0.1f;
        key_x += keyRect.width * 0.1f;
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphCurrent);

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x + keyRect.width * 0.035f, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Current Score")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Current Score")).y), "Current Score", "SmallLabelLeft");

        GUI.color = Color.white;
        key_x += keyRect.width * 0.175f;
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphTarget);

        GUI.color = darkBlue;
        GUI.Label(new Rect(key_x + keyRect.width * 0.035f, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Target")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Target")).y), "Target", "SmallLabelLeft");

        GUI.color = Color.white;
        key_x += keyRect.width * 0.15f;
        GUI.DrawTexture(new Rect(key_x, key_y, keyRect.width * 0.005f, keyRect.width * 0.025f), resultsGraphExceeded);
        GUI.DrawTexture(new Rect(key_x + keyRect.width * 0.005f, key_y, keyRect.width * 0.025f, keyRect.width * 0.025f), resultsGraphStar);

        GUI.color = darkBlue;
        // The label gap is 0.04 rather than 0.035 because the star is shifted 0.005 to the right
        // of the marker.
        GUI.Label(new Rect(key_x + keyRect.width * 0.04f, key_y, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Exceeded Target")).x, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Exceeded Target")).y), "Exceeded Target", "SmallLabelLeft");

        // Resets GUI.color so drawing that follows this group is not tinted.
        GUI.color = Color.white;
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws one bar per component of groupData[selectedIndex].feedback[courseSelected], stacked
    /// down by barHeight from barYOffset. The static progress arrays must hold at least
    /// ComponentList.Count entries. For any Insight_Number other than "0", the entry at
    /// selectedIndex - 1 is read, so selectedIndex must be at least 1 there, and that entry needs a
    /// component at each index.
    /// </summary>
    static void DrawResultsBarGraph(NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, int courseSelected, Rect barRect, float barHeight, float barYOffset, NewInsightFeedback_Screen menuScreen)
    {
        GUI.BeginGroup(barRect);

        GUI.color = Color.white;

        float barWidth = 1f;

        for (int i = 0; i < groupData[selectedIndex].feedback[courseSelected].ComponentList.Count; i++)
        {
            // ComponentScore is divided by 100, but BenchmarkTarget is not. For example, a score
            // of 60 and a target of 0.7 give lengths of 0.6 and 0.7 times scoreBarRatio, which are
            // then scaled by barRect.width.
            float barLength = (float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore;
            float targetLength = (float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget;
            // This is the number printed on the bar, for example floor(60 × 8.765) = 525. The
            // label multiplies it by the current progress so the figure counts up as the bar
            // grows.
            float ss = Mathf.Floor((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore * 8.765f);

            barLength = barLength * scoreBarRatio / 100.0f;
            targetLength *= scoreBarRatio;

            // An invisible button over the current-score bar opens the popup with the component's
            // name and description. Its width follows the animated bar, so it has zero width until
            // the bar starts growing. It is skipped while either popup is open or during the
            // tutorial.
            if (!NewGraph_API.popUpLaunched && !NewGraph_API.targetPopUpLaunched && !MCP.isTutorial)
            {
                if (menuScreen.DoButton(new Rect(0, barYOffset, barRect.width * barWidth * barLength * nCurrentScoreOffset[i], barHeight * 0.8f), "", "TransparentButton", true) && !MCP.isTutorial)
                {
                    NewGraph_API.popUpLaunched = true;
                    NewGraph_API.popUptitle = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames;
                    NewGraph_API.popUpText = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentDescription;
                }
            }

            // For a component, the target bar grows first at 0.45 per second (about 2.2 s). Then
            // the shared nWaitPause rises to 1, and then the current bar grows. nWaitPause is
            // bumped once per finished component each frame, so with 8 components it climbs at 0.8
            // per second and the pause lasts about 1.25 s. The final else pins both offsets to
            // exactly 1.
            if (groupData[selectedIndex].Insight_Number == "0")
            {
                if (nTargetScoreOffset[i] < 1)
                {
                    nTargetScoreOffset[i] += 0.45f * Time.deltaTime;
                }
                else if (nWaitPause < 1)
                {
                    nWaitPause += 0.1f * Time.deltaTime;
                }
                else if (nCurrentScoreOffset[i] < 1)
                {
                    nCurrentScoreOffset[i] += 0.45f * Time.deltaTime;
                }
                else
                {
                    nCurrentScoreOffset[i] = 1;
                    nTargetScoreOffset[i] = 1;
                }

                GUI.DrawTexture(new Rect(0, barYOffset, barRect.width * barWidth * targetLength * nTargetScoreOffset[i], barHeight * 0.8f), resultsGraphTarget);
                GUI.DrawTexture(new Rect(0, barYOffset, barRect.width * barWidth * barLength * nCurrentScoreOffset[i], barHeight * 0.8f), resultsGraphCurrent);

                // The score label appears only once the target bar is full. It is right-aligned
                // inside the end of the current bar, pulled back by 1.2 times its own width.
                if (nTargetScoreOffset[i] >= 1)
                {
                    GUI.Label(new Rect(barRect.width * barWidth * barLength * nCurrentScoreOffset[i] - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((ss * nCurrentScoreOffset[i]).ToString("F0"))).x * 1.2f, barYOffset, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((ss * nCurrentScoreOffset[i]).ToString("F0"))).x, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(ss.ToString("F0"))).y), (ss * nCurrentScoreOffset[i]).ToString("F0"), "SmallLabelLeftWhite");
                }

                // Moves down to the next component's row. GUI.color is reset after the white
                // label.
                barYOffset += barHeight;
                GUI.color = Color.white;
            }
            else
            {
                // Follows the same target, pause, then current sequence as the first branch,
                // sharing nWaitPause.
                if (nTargetScoreOffset[i] < 1)
                {
                    nTargetScoreOffset[i] += 0.45f * Time.deltaTime;
                }
                else if (nWaitPause < 1)
                {
                    nWaitPause += 0.1f * Time.deltaTime;
                }
                else if (nCurrentScoreOffset[i] < 1)
                {
                    nCurrentScoreOffset[i] += 0.45f * Time.deltaTime;
                }
                else
                {
                    nCurrentScoreOffset[i] = 1;
                    nTargetScoreOffset[i] = 1;
                }

                // Once the last component's current bar is full, nWaitPause keeps climbing from 1
                // to 2 at 0.05 per second per component row. Clearing showStar then removes the
                // stars and starts growing this insight's own target bars.
                if (nCurrentScoreOffset[groupData[selectedIndex].feedback[courseSelected].ComponentList.Count-1] >= 1)
                {
                    if (nWaitPause < 2)
                    {
                        nWaitPause += 0.05f * Time.deltaTime;
                    }
                    else
                    {
                        showStar = false;
                    }
                }

                if (!showStar)
                {
                    // nExceededTargetOffset starts only after showStar is cleared, so this
                    // insight's target is revealed last.
                    if (nExceededTargetOffset[i] < 1)
                    {
                        nExceededTargetOffset[i] += 0.45f * Time.deltaTime;
                    }
                    else
                    {
                        nExceededTargetOffset[i] = 1;
                    }

                    // This is drawn before the previous target and the current score, and later
                    // textures paint over earlier ones, so the new target shows only where it
                    // extends past them.
                    GUI.DrawTexture(new Rect(0, barYOffset, barRect.width * barWidth * targetLength * nExceededTargetOffset[i], barHeight * 0.8f), resultsGraphTarget);
                }

                // This is the benchmark from the previous insight entry for the same course and
                // component index, drawn with the same growth as the target.
                float prevTargetLength = (float)groupData[(selectedIndex - 1)].feedback[courseSelected].ComponentList[i].BenchmarkTarget;
                GUI.DrawTexture(new Rect(0, barYOffset, barRect.width * barWidth * (prevTargetLength * scoreBarRatio) * nTargetScoreOffset[i], barHeight * 0.8f), resultsGraphTarget);

                GUI.DrawTexture(new Rect(0, barYOffset, barRect.width * barWidth * barLength * nCurrentScoreOffset[i], barHeight * 0.8f), resultsGraphCurrent);

                // The comparison uses the animated length, so the exceeded marker appears at the
                // moment the growing bar passes the previous target. The marker is 1% of the
                // width, rounded to whole pixels, and placed at the previous target's position.
                if (barLength * nCurrentScoreOffset[i] > prevTargetLength * scoreBarRatio)
                {
                    GUI.DrawTexture(new Rect(barRect.width * barWidth * (prevTargetLength * scoreBarRatio), barYOffset, Mathf.RoundToInt(barRect.width * 0.01f), barHeight * 0.8f), resultsGraphExceeded);

                    if (nCurrentScoreOffset[i] >= 1 && showStar)
                    {
                        // The star is drawn only when the bar is full, so it sits 9% of the width
                        // back from the bar's end. It is a square 0.7 × barHeight.
                        GUI.DrawTexture(new Rect(barRect.width * barWidth * barLength - barRect.width * 0.09f * nCurrentScoreOffset[i], barYOffset, barHeight * 0.7f, barHeight * 0.7f), resultsGraphStar);
                    }
                }

                // Mathf.Floor keeps the counting-up label a whole number. The first branch relies
                // only on the "F0" format, which rounds.
                GUI.Label(new Rect(barRect.width * barWidth * barLength * nCurrentScoreOffset[i] - GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent((ss * nCurrentScoreOffset[i]).ToString("F0"))).x * 1.2f, barYOffset, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(Mathf.Floor(ss * nCurrentScoreOffset[i]).ToString("F0"))).x, GUI.skin.GetStyle("SmallLabelLeftWhite").CalcSize(new GUIContent(ss.ToString("F0"))).y), Mathf.Floor(ss * nCurrentScoreOffset[i]).ToString("F0"), "SmallLabelLeftWhite");

                barYOffset += barHeight;
            }
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Draws three horizontal lines in the potGroup colours: one at the top, one after Group1Count
    /// bars and one after Group1Count + Group2Count bars. For example, with barHeight 30 and counts
    /// 3 and 4, the lines fall at 0, 90 and 210. Line thickness is 0.5% of the height rounded to an
    /// int, which is 0 when the height is 100 px or less.
    /// </summary>
    static void DrawResultsGroupDividers(NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, int courseSelected, Rect lineRect, float barHeight)
    {
        GUI.BeginGroup(lineRect);

        float lineY = 0;
        GUI.color = potGroup1.color;
            GUI.DrawTexture(new Rect(0, lineY, lineRect.width, Mathf.RoundToInt(lineRect.height * 0.005f)), labelLines);
        lineY += barHeight * groupData[selectedIndex].feedback[courseSelected].Group1Count;

        GUI.color = potGroup2.color;
            GUI.DrawTexture(new Rect(0, lineY, lineRect.width, Mathf.RoundToInt(lineRect.height * 0.005f)), labelLines);
        lineY += barHeight * groupData[selectedIndex].feedback[courseSelected].Group2Count;

        GUI.color = potGroup3.color;
            GUI.DrawTexture(new Rect(0, lineY, lineRect.width, Mathf.RoundToInt(lineRect.height * 0.005f)), labelLines);

        GUI.color = Color.white;

        GUI.EndGroup();
    }

    /// <summary>
    /// This is the entry point for one GUI pass. It returns true while any current-score bar is
    /// still below 90% of its growth, so the caller can tell when the animation has nearly
    /// finished.
    /// </summary>
    public static bool DrawResultBars(Rect panelSize, NewInsightFeedback_Screen.CurrentInsightData[] groupData, int selectedIndex, int courseSelected, NewInsightFeedback_Screen menuScreen)
    {
        // For example, on a 1000 × 500 panel: the group labels take x 25 with width 125, and the
        // component labels take x 125 with width 182.5. The bars take x 320 to 950, all from y
        // 37.5 with height 400. The key starts at y 437.5.
        Rect barLabelRect1 = new Rect(panelSize.width * 0.025f, panelSize.height * 0.075f, panelSize.width * 0.125f, panelSize.height * 0.8f);
        Rect barLabelRect2 = new Rect(barLabelRect1.width, panelSize.height * 0.075f, panelSize.width * 0.1825f, panelSize.height * 0.8f);
        Rect barDrawRect = new Rect(barLabelRect2.x * 1.1f + barLabelRect2.width, panelSize.height * 0.075f, panelSize.width * 0.95f - (barLabelRect2.x * 1.1f + barLabelRect2.width), panelSize.height * 0.8f);
        Rect barBgLabelRect = new Rect(barLabelRect1.width, 0, panelSize.width * 0.95f, panelSize.height * 0.1f);
        Rect barLineRect = new Rect(panelSize.width * 0.025f, panelSize.height * 0.075f, barLabelRect1.width + barLabelRect2.width - panelSize.width * 0.025f, panelSize.height * 0.8f);
        Rect keyRect = new Rect(panelSize.width * 0.025f, panelSize.height * 0.875f, panelSize.width * 0.95f, panelSize.height * 0.175f);

        // The label column height is shared equally among the components, and each helper stacks
        // its rows with this same barHeight so labels, dividers and bars line up.
        float barHeight = barLabelRect2.height / groupData[selectedIndex].feedback[courseSelected].ComponentList.Count;
        float barYOffset = 0;
        float nextLabelY = 0;
        float nPotentialLineY = 0;
        float linesEnd = 0;
        // restartResultBars rewinds all shared animation state for a fresh run and then clears
        // itself so the bars are not zeroed again on the next pass. Only the first
        // ComponentList.Count slots of each array are reset.
        if (restartResultBars)
        {
            nWaitPause = 0;
            showStar = true;
            nWorkingMemOffset = 0;
            nWorkingMemTargetOffset = 0;

            for (int i = 0; i < groupData[selectedIndex].feedback[courseSelected].ComponentList.Count; i++)
            {
                nTargetScoreOffset[i] = 0;
                nCurrentScoreOffset[i] = 0;
                nExceededTargetOffset[i] = 0;
            }
            restartResultBars = false;
        }

        Color col1 = NewGraph_API.PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group1Name);
        Color col2 = NewGraph_API.PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group2Name);
        Color col3 = NewGraph_API.PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group3Name);

        // The group objects are picked once and cached in static fields, because later passes
        // reuse resultsPotGroup1-3 until pickResultsGroups is set again.
        if (pickResultsGroups)
        {
            resultsPotGroup1 = NewGraph_API.PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group1Name, groupData[selectedIndex].feedback[courseSelected].Group1Desc, NewGraph_API.potGroup1, groupData[selectedIndex], "Group 1", 1, groupData, selectedIndex);
            resultsPotGroup2 = NewGraph_API.PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group2Name, groupData[selectedIndex].feedback[courseSelected].Group2Desc, NewGraph_API.potGroup2, groupData[selectedIndex], "Group 2", 2, groupData, selectedIndex);
            resultsPotGroup3 = NewGraph_API.PickPotentialGroup(groupData[selectedIndex].feedback[courseSelected].Group3Name, groupData[selectedIndex].feedback[courseSelected].Group3Desc, NewGraph_API.potGroup3, groupData[selectedIndex], "Group 3", 3, groupData, selectedIndex);

            pickResultsGroups = false;
        }

        // The zero-initialised offsets are passed by value, so the helpers cannot move them for
        // the calls that follow.
        NewGraph_API.DrawResultGroups(groupData, selectedIndex, courseSelected, barLabelRect1, barHeight, nPotentialLineY, linesEnd, resultsPotGroup1, resultsPotGroup2, resultsPotGroup3);
        NewGraph_API.DrawResultLabels(groupData, selectedIndex, courseSelected, barHeight, nextLabelY, col1, col2, col3, barLabelRect2, menuScreen);

        DrawResultsWorkingMemory(panelSize, groupData, selectedIndex, barDrawRect, barBgLabelRect, barHeight, barLabelRect2, menuScreen, nWorkingMemOffset);
        DrawResultsNewKey(keyRect);
        DrawResultsGroupDividers(groupData, selectedIndex, courseSelected, barLineRect, barHeight);
        // The bar graph is drawn last among these, on top of the working-memory area, with the
        // bars starting at the top of barDrawRect.
        DrawResultsBarGraph(groupData, selectedIndex, courseSelected, barDrawRect, barHeight, barYOffset, menuScreen);

        bool returnedAnimating = false;
        // Every entry of nCurrentScoreOffset is checked, not only the first ComponentList.Count.
        foreach (float checkIndex in nCurrentScoreOffset)
        {
            if (checkIndex < 0.9f)
            {
                returnedAnimating = true;
                break;
            }
        }

        return returnedAnimating;

    }
}
