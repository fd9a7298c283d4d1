/*
 * Draws a scrollable panel for one course and insight with Unity's immediate-mode GUI, showing
 * three student groups. Each group gets a tinted name tag, a description, and its best and
 * developing component scores. When their flags are set, the method starts the
 * GetFeedbackOnFeedback coroutine and picks the three groups, building a FeedbackArea whose three
 * Choices line up with the groups in order. While feedbackOnFeedbackExists is false, each group
 * also shows a Likert-style selection grid, and the panel ends with a Submit button that
 * serializes the choices to JSON and sends them through a coroutine. All of this state lives in
 * static fields of the partial class, so it persists across the repeated GUI calls that run this
 * method.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public partial class NewGraph_API : MonoBehaviour
{
    /// <summary>
    /// An alternate feedback system that prioritizes students into 'groups' that describe their success for a given course's feedback
    /// </summary>
    public static void DrawPotential(Rect panelSize,
                                    NewInsightFeedback_Screen.CurrentInsightData data,
                                    NewInsightFeedback_Screen.CurrentInsightData[] allData,
                                    NewInsightFeedback_Screen.CurrentInsightData groupData,
                                    int selectedIndex,
                                    int courseSelected,
                                    NewInsightFeedback_Screen menuScreen)
    {
        // GetStyle hands back the skin's own SmallLabelLeft style, so wordWrap and alignment are
        // changed on the shared skin for every later user of that style, not just here. They are
        // set again on every call so measurements below use wrapped, top-left text.
        GUIStyle feedbackLabel = GUI.skin.GetStyle("SmallLabelLeft");
        feedbackLabel.wordWrap = true;
        feedbackLabel.alignment = TextAnchor.UpperLeft; 

        // One-shot request: the coroutine is started once and the flag cleared, otherwise every
        // GUI event would start another request. The insight number is one-based, e.g.
        // selectedIndex 0 is sent as 1.
        if (getFeedbackOnFeedback)
        {
            //GET THE FEEDBACK ON THE FEEDBACK MODE IF ITS THE CASE
            menuScreen.StartCoroutine(MCP.GetFeedbackOnFeedback(selectedIndex + 1, data.feedback[courseSelected].CourseName));

            // Clearing here is what keeps the request from repeating on the next repaint or layout
            // pass.
            getFeedbackOnFeedback = false;
        }
        

        // Group picking also runs once per flag set. Each call receives the previous group value,
        // and its result must provide name, description, color, highestScoreIndex and
        // lowestScoreIndex, which are read on every frame below.
        if (pickPotGroups)
        {
            // The three calls differ only in the course's group name and description, the label
            // and the number 1 to 3. Their order fixes which potGroup maps to which Choices slot.
            potGroup1 = PickPotentialGroup(data.feedback[courseSelected].Group1Name, data.feedback[courseSelected].Group1Desc, potGroup1, groupData, "Group 1", 1, allData, selectedIndex);
            potGroup2 = PickPotentialGroup(data.feedback[courseSelected].Group2Name, data.feedback[courseSelected].Group2Desc, potGroup2, groupData, "Group 2", 2, allData, selectedIndex);
            potGroup3 = PickPotentialGroup(data.feedback[courseSelected].Group3Name, data.feedback[courseSelected].Group3Desc, potGroup3, groupData, "Group 3", 3, allData, selectedIndex);


            // A fresh FeedbackArea replaces any earlier one, so choices made before a re-pick are
            // dropped. It carries the same course name and one-based insight number that the
            // submit call sends alongside it.
            feedbackAreasList = new FeedbackArea();
            feedbackAreasList.courseName = data.feedback[courseSelected].CourseName;
            feedbackAreasList.insightNumber = selectedIndex+1;
            feedbackAreasList.choices = new List<Choices>();
            // Exactly three Choices are added, matching the three groups. Indices 0, 1 and 2 are
            // read directly in the group blocks and the submit loops.
            for (int j = 0; j < 3; j++)
            {
                Choices choice = new Choices();
                feedbackAreasList.choices.Add(choice);
            }

            // Storing each group's name ties every answer in the serialized record to the group it
            // was given for.
            feedbackAreasList.choices[0].groupName = potGroup1.name;
            feedbackAreasList.choices[1].groupName = potGroup2.name;
            feedbackAreasList.choices[2].groupName = potGroup3.name;


            // Cleared last, after feedbackAreasList is fully built, so the drawing code never sees
            // a half-built list on a later call.
            pickPotGroups = false;
        }



        //////////
        /// POT GROUP 1
        //////////
        float size1 = panelSize.height * 0.275f;//initial size

        // Group height is a sum of measured text heights plus fixed shares of panel height. Before
        // submission the extra share is 0.38 of the height to fit the prompt, the grid and the
        // buttons; after submission it is 0.1. Example with height 1000, description 60, name 40
        // (44 after ×1.1) and two 20-high score lines: submitted gives 80+60+44+20+20+100 = 324,
        // unsubmitted gives 604.
        if (feedbackOnFeedbackExists)
        {
            // This branch measures the name with the MainLabelLeftWhite heading style, which is
            // the style the name label is drawn with.
            size1 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup1.description), (panelSize.width * 0.74f)) + //label of description
                    GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup1.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.1f);//submit button, done button, and space between
        }
        else 
        {
            size1 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup1.description), (panelSize.width * 0.74f)) + //label of description
                    feedbackLabel.CalcSize(new GUIContent(potGroup1.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup1.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.38f);//checkbox label, checkboxs, submit button, done button, and space between
        }
        // Floor of 0.275 of panel height, so short descriptions still leave room. In the example,
        // anything under 275 is raised to 275.
        if (size1 < panelSize.height * 0.275f)
        {
            size1 = panelSize.height * 0.275f;
        }
        // Group 1 starts 5% down and 5% in, spanning 90% of panel width. These coordinates are
        // relative to the scroll view's content area opened below.
        Rect groupRect = new Rect(panelSize.width * 0.05f, panelSize.height * 0.05f, panelSize.width * 0.9f, size1);


        //////////
        /// POT GROUP 2
        //////////
        float size2 = panelSize.height * 0.275f;//initial size


        // Same sum as group 1, but the component names here are read from data's course entry.
        if (feedbackOnFeedbackExists)
        {
            size2 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup2.description), (panelSize.width * 0.74f)) + //label of description size
                    GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + data.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + data.feedback[courseSelected].ComponentList[potGroup2.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.1f);//submit button, done button, and space between
        }
        else
        {
            size2 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup2.description), (panelSize.width * 0.74f)) + //label of description size
                    feedbackLabel.CalcSize(new GUIContent(potGroup2.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + data.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + data.feedback[courseSelected].ComponentList[potGroup2.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.38f);//checkbox label, checkboxs, submit button, done button, and space between
        }
        // Same 0.275-of-height floor as group 1.
        if (size2 < panelSize.height * 0.275f)
        {
            size2 = panelSize.height * 0.275f;
        }
        // Group 2 is stacked directly under group 1, so any change to size1 shifts groups 2 and 3
        // and the submit button.
        Rect groupRect2 = new Rect(panelSize.width * 0.05f, panelSize.height * 0.05f + size1, panelSize.width * 0.9f, size2);

        //////////
        /// POT GROUP 3
        //////////
        float size3 = panelSize.height * 0.275f;//initial size

        // Same two-branch sum as the other groups, for group 3.
        if (feedbackOnFeedbackExists)
        {
            size3 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup3.description), (panelSize.width * 0.74f)) + //label of description size
                    GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + data.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + data.feedback[courseSelected].ComponentList[potGroup3.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.1f);//submit button, done button, and space between
        }
        else
        {
            size3 = panelSize.height * 0.08f + //studentGroupsLabel near top of panel
                    feedbackLabel.CalcHeight(new GUIContent(potGroup3.description), (panelSize.width * 0.74f)) + //label of description size
                    feedbackLabel.CalcSize(new GUIContent(potGroup3.name)).y * 1.1f + // groupLabel y size
                    feedbackLabel.CalcHeight(new GUIContent("Highest Score: " + data.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // bestScore y size
                    feedbackLabel.CalcHeight(new GUIContent("Developing: " + data.feedback[courseSelected].ComponentList[potGroup3.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f)) + // worstScore y size
                    (panelSize.height * 0.38f);//checkbox label, checkboxs, submit button, done button, and space between
        }
        // Same minimum-height floor as the other groups.
        if (size3 < panelSize.height * 0.275f)
        {
            size3 = panelSize.height * 0.275f;
        }

        // Starts below both earlier groups. With the 604-high unsubmitted example and height 1000,
        // the three groups start at 50, 654 and 1258.
        Rect groupRect3 = new Rect(panelSize.width * 0.05f, panelSize.height * 0.05f + size1 + size2, panelSize.width * 0.9f, size3);

        //////////
        /// SCROLLVIEW CALCULATIONS
        //////////

        float svHeight = 0;
        // Content height is the three groups plus the panel's y offset. Before submission another
        // 0.3 of height is added for the Submit button placed after the groups.
        if (feedbackOnFeedbackExists)
        {
            svHeight = panelSize.y + size1 + size2 + size3;
        }
        else
        {
            svHeight = panelSize.y + size1 + size2 + size3 + (panelSize.height * 0.3f);
        }
        // Never shorter than the panel itself. Example: three 324-high groups with y 0 give 972,
        // which is raised to 1000.
        if (svHeight < panelSize.height)
        {
            svHeight = panelSize.height;
        }

        //////////
        /// BEG SCROLLVIEW
        //////////
        UnityEngine.GUI.color = new Color(0.2f, 0.66f, 1f, 1);

        // The color tint set above applies to the scroll view's drawing and is reset to white
        // right after. The returned position is stored back into the static potScrollPos so
        // scrolling persists between frames. Everything until the EndScrollView near the end is
        // drawn in scroll-content coordinates, and the two calls must stay paired.
        potScrollPos = UnityEngine.GUI.BeginScrollView(new Rect(0,
                                                                0,
                                                                panelSize.width * 0.99f,
                                                                panelSize.height * 0.975f),
                                                                potScrollPos, new Rect(0,
                                                                                       0,
                                                                                       panelSize.width * 0.925f,
                                                                                       svHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
        // Reset so the groups are not drawn with the scrollbar tint.
        UnityEngine.GUI.color = Color.white;

        //////////
        /// POT GROUP 1
        //////////
        TextAnchor t = UnityEngine.GUI.skin.GetStyle("SmallLabelLeft").alignment;



        // BeginGroup makes all Rects inside relative to groupRect's corner and clips to it. That
        // is why y values below start near zero rather than at the group's offset. The alignment
        // was saved into t just before, so it can be put back after this group's labels.
        GUI.BeginGroup(groupRect);

        // The group's own color tints the box behind its name, giving each group a colored tag.
        GUI.color = potGroup1.color;
        // The box is 1.2 times the name's width and 1.1 times its height. Its vertical position is
        // derived from panel width, so vertical spacing in the group header scales with width, not
        // height.
        GUI.Box(new Rect(panelSize.width * 0.125f, panelSize.width * 0.05f - (UnityEngine.GUI.skin.label.CalcSize(new GUIContent(potGroup1.name)).y) * 0.5f,
                GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).x * 1.2f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y * 1.1f), "", "BoxCenterWhite");
        GUI.color = Color.white;
        // Shifting the label right by 0.1 of the name width centres it in the 1.2-wide box, since
        // (1.2 − 1) / 2 = 0.1. Example: a 200-wide name sits 20 in from the box edge.
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).x * 0.1f,
                                       panelSize.width * 0.05f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y) * 0.5f,
                                        GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).x, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y), potGroup1.name, "MainLabelLeftWhite");
        // Subsequent text in this group is tinted darkBlue.
        GUI.color = darkBlue; ;
        //NAME OF GROUP
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                        panelSize.width * 0.09f,
                                        panelSize.width * 0.74f,
                                        feedbackLabel.CalcHeight(new GUIContent(potGroup1.description), (panelSize.width * 0.74f))),
                                        potGroup1.description, feedbackLabel);
         //DESCRIPTION OF GROUP
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                                   feedbackLabel.CalcHeight(new GUIContent(potGroup1.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y,
                                                   panelSize.width * 0.74f,
                                                   feedbackLabel.CalcHeight(new GUIContent("Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                                   "Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        //BEST SCORE
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                                   feedbackLabel.CalcHeight(new GUIContent(potGroup1.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup1.name)).y + feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup1.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)),
                                                   panelSize.width * 0.74f,
                                                   feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup1.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                                    "Developing Score: " + groupData.feedback[courseSelected].ComponentList[potGroup1.lowestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup1.lowestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        // The prompt and the choice grid appear only until the answers are submitted. Both are
        // anchored to the bottom of the group: with height 1000 and size1 604, the prompt sits at
        // y 354 and the grid fills 454 to 604. The 275 floor on size1 keeps the prompt at y 25 or
        // lower.
        if (!feedbackOnFeedbackExists)
        {
            // darkBlue tint for the centred prompt. Its x is half the panel width minus half its
            // measured width.
            UnityEngine.GUI.color = darkBlue;;
            //WORST SCORE
            GUI.Label(new Rect(panelSize.width * 0.5f - feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x * 0.5f,
                                size1 - panelSize.height * 0.25f,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).y),
                                "This feedback describes me", feedbackLabel);

            // White tint so the grid buttons show their style's own colors.
            UnityEngine.GUI.color = Color.white;
            // SelectionGrid returns the index chosen this frame, laying options out five per row.
            // It is compared with the stored value so the click sound plays only when the
            // selection actually changes, and not on every redraw.
            tempFeedbackChoice = GUI.SelectionGrid(new Rect(panelSize.width * 0.125f,
                                       size1 - panelSize.height * 0.15f,
                                       panelSize.width * 0.775f,
                                       panelSize.height * 0.15f),
                                       feedbackAreasList.choices[0].feedbackChoice, feedbackAreasList.choices[0].feedbackOptions, 5, "MainButton");
            // Playing the sound before storing the new index keeps the comparison against the
            // previous choice.
            if (tempFeedbackChoice != feedbackAreasList.choices[0].feedbackChoice)
            {
                MenuScreen.sndManager.PlayOneShotSound(click);
            }
            // Writing back into the shared Choices object is what the Submit button later
            // serializes.
            feedbackAreasList.choices[0].feedbackChoice = tempFeedbackChoice;
        }


        
        // Puts back the alignment saved into t, because feedbackLabel is the skin's shared
        // SmallLabelLeft style.
        UnityEngine.GUI.skin.GetStyle("SmallLabelLeft").alignment = t;

        // Reset tint before closing the group so later drawing is not colored; EndGroup pairs with
        // the BeginGroup above.
        GUI.color = Color.white;
        GUI.EndGroup();

        //////////
        /// POT GROUP 2
        //////////

        GUI.BeginGroup(groupRect2);

        // Same header layout as group 1: a tinted box sized from the name, then the name label
        // offset by 0.1 of its width.
        GUI.color = potGroup2.color;
        // Here the box's vertical offset uses half of the 1.1-scaled name height, so it lines up
        // with its own height.
        GUI.Box(new Rect(panelSize.width * 0.125f, panelSize.width * 0.05f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 1.1f) * 0.5f,
                GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).x * 1.2f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 1.1f), "", "BoxCenterWhite");
        // The darkBlue set here is immediately replaced by white for the name label, and is set
        // again below for the body text.
        UnityEngine.GUI.color = darkBlue; ;
        GUI.color = Color.white;
        // Name label on top of the box, using the same width-derived y as the box.
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).x * 0.1f,
                                       panelSize.width * 0.05f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y) * 0.5f,
                                        GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).x, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y), potGroup2.name, "MainLabelLeftWhite");
        //NAME OF GROUP

        UnityEngine.GUI.color = darkBlue; ;

        // The earlier restore to t changed the shared SmallLabelLeft style, so wrap and top-left
        // alignment are set again before measuring and drawing this group's description with
        // feedbackLabel.
        GUI.skin.GetStyle("SmallLabelLeft").wordWrap = true;
        GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
        // Description width is 0.74 of panel width, the same width used in the height sums so the
        // group's size matches what is drawn.
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       panelSize.width * 0.09f,
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup2.description), (panelSize.width * 0.74f))),
                                       potGroup2.description, feedbackLabel);
        //DESCRIPTION OF GROUP
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup2.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y,
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent("Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                       "Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        //BEST SCORE
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup2.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup2.name)).y + feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup2.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)),
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup2.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                       "Developing Score: " + groupData.feedback[courseSelected].ComponentList[potGroup2.lowestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup2.lowestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        // Same prompt and grid as group 1, anchored to size2 and writing to Choices slot 1.
        if (!feedbackOnFeedbackExists)
        {
            // darkBlue for the prompt, then white for the grid, in the same order as group 1.
            UnityEngine.GUI.color = darkBlue;
            GUI.Label(new Rect(panelSize.width * 0.5f - feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x * 0.5f,
                                size2 - panelSize.height * 0.25f,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).y),
                                "This feedback describes me", feedbackLabel);

            // White tint so the grid buttons keep their style colors.
            UnityEngine.GUI.color = Color.white;
            // Reads and writes choices[1], the slot that holds group 2's name.
            tempFeedbackChoice = GUI.SelectionGrid(new Rect(panelSize.width * 0.125f,
                                       size2 - panelSize.height * 0.15f,
                                       panelSize.width * 0.775f,
                                       panelSize.height * 0.15f),
                                       feedbackAreasList.choices[1].feedbackChoice, feedbackAreasList.choices[1].feedbackOptions, 5, "MainButton");
            // Sound only when group 2's selection changes this frame.
            if (tempFeedbackChoice != feedbackAreasList.choices[1].feedbackChoice)
            {
                MenuScreen.sndManager.PlayOneShotSound(click);
            }
            // Stored for serialization on submit.
            feedbackAreasList.choices[1].feedbackChoice = tempFeedbackChoice;
        }



        // Restores the saved alignment on the shared style once more.
        UnityEngine.GUI.skin.GetStyle("SmallLabelLeft").alignment = t;

        // Reset tint and close group 2's clipped area.
        GUI.color = Color.white;
        GUI.EndGroup();

        //////////
        /// POT GROUP 3
        //////////

        GUI.BeginGroup(groupRect3);

        // Group 3 header: colored box and name label, positioned the same way as group 2.
        GUI.color = potGroup3.color;
        GUI.Box(new Rect(panelSize.width * 0.125f, panelSize.width * 0.05f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 1.1f) * 0.5f,
                GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).x * 1.2f, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 1.1f), "", "BoxCenterWhite");
        // White for the name label so only the box carries the group color.
        GUI.color = Color.white;
        // Same 0.1-of-width offset to centre the name in its 1.2-wide box.
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).x * 0.1f,
                                       panelSize.width * 0.05f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y) * 0.5f,
                                        GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).x, GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y), potGroup3.name, "MainLabelLeftWhite");
        //NAME OF GROUP
        UnityEngine.GUI.color = darkBlue; ;
        // Re-applies wrap and alignment after group 2's restore, because the description below is
        // drawn by style name.
        GUI.skin.GetStyle("SmallLabelLeft").wordWrap = true;
        GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
        // Passing "SmallLabelLeft" by name resolves to the same skin style as feedbackLabel, so
        // the two lines above decide how this text wraps.
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       panelSize.width * 0.09f,
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup3.description), (panelSize.width * 0.74f))),
                                       potGroup3.description, "SmallLabelLeft");
        //DESCRIPTION OF GROUP
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup3.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y,
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent("Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                       "Best Score: " + groupData.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        //BEST SCORE
        UnityEngine.GUI.Label(new Rect(panelSize.width * 0.125f,
                                       feedbackLabel.CalcHeight(new GUIContent(potGroup3.description), (panelSize.width * 0.74f)) + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y * 1.5f + panelSize.height * 0.07f + GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent(potGroup3.name)).y + feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup3.highestScoreIndex].ComponentNames), (panelSize.width * 0.74f)),
                                       panelSize.width * 0.74f,
                                       feedbackLabel.CalcHeight(new GUIContent("Developing: " + groupData.feedback[courseSelected].ComponentList[potGroup3.lowestScoreIndex].ComponentNames), (panelSize.width * 0.74f))),
                                       "Developing Score: " + groupData.feedback[courseSelected].ComponentList[potGroup3.lowestScoreIndex].ComponentNames + " - " + Mathf.Floor((float)(groupData.feedback[courseSelected].ComponentList[potGroup3.lowestScoreIndex].ComponentScore * 8.765f)).ToString(), feedbackLabel);
        // Same prompt and grid as the other groups, anchored to size3 and using Choices slot 2.
        if (!feedbackOnFeedbackExists)
        {
            // darkBlue for the prompt, white for the grid that follows.
            UnityEngine.GUI.color = darkBlue;
            GUI.Label(new Rect(panelSize.width * 0.5f - feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x * 0.5f,
                                size3 - panelSize.height * 0.25f,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).x,
                                feedbackLabel.CalcSize(new GUIContent("This feedback describes me")).y),
                                "This feedback describes me", feedbackLabel);

            // White tint for the grid buttons.
            UnityEngine.GUI.color = Color.white;
            // Reads and writes choices[2], which holds group 3's name.
            tempFeedbackChoice =GUI.SelectionGrid(new Rect(panelSize.width * 0.125f,
                                       size3 - panelSize.height * 0.15f,
                                       panelSize.width * 0.775f,
                                       panelSize.height * 0.15f),
                                       feedbackAreasList.choices[2].feedbackChoice, feedbackAreasList.choices[2].feedbackOptions, 5, "MainButton");
            // Sound only on a changed selection.
            if (tempFeedbackChoice != feedbackAreasList.choices[2].feedbackChoice)
            {
                MenuScreen.sndManager.PlayOneShotSound(click);
            }
            // Stored for serialization on submit.
            feedbackAreasList.choices[2].feedbackChoice = tempFeedbackChoice;
        }

        // Last restore of the shared style's alignment.
        UnityEngine.GUI.skin.GetStyle("SmallLabelLeft").alignment = t;

        // Reset tint and close group 3's clipped area.
        GUI.color = Color.white;
        GUI.EndGroup();

        // The Submit button sits right after the three groups, inside the extra 0.3 of height
        // added to the scroll content before submission. In tutorial mode a click does nothing,
        // because the MCP.isTutorial check fails the condition.
        if (!feedbackOnFeedbackExists)
        {
            //WRITE LIKERT SCALE ANSWERS TO DATABASE
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.5f - panelSize.width * 0.15f,
                                                     panelSize.y + size1 + size2 + size3,
                                                     panelSize.width * 0.3f,
                                                     panelSize.height * 0.15f), "Submit", "MainButton", true) && !MCP.isTutorial)
            {
                // The first and last option labels are switched to single-line text before
                // serializing, so the JSON holds them without line breaks. This requires each
                // Choices to have at least five options.
                for (int i = 0; i < 3; i++)
                {
                    // Index 0 is the first option, written without a line break for the stored
                    // record.
                    feedbackAreasList.choices[i].feedbackOptions[0] = "Strongly Agree";
                    // Index 4 is the fifth option, likewise written on one line.
                    feedbackAreasList.choices[i].feedbackOptions[4] = "Strongly Disagree";
                }
                // Set before sending, so from the next frame the grids and button vanish and group
                // heights use the smaller 0.1 share.
                feedbackOnFeedbackExists = true;
                // JsonMapper.ToJson runs at this point, while the labels are single-line, and the
                // resulting string is handed to the coroutine with the one-based insight number
                // and the course name.
                menuScreen.StartCoroutine(MCP.SetFeedbackOnFeedback(JsonMapper.ToJson(feedbackAreasList), selectedIndex+1, data.feedback[courseSelected].CourseName));
            }


            // Runs on every frame while answers are unsubmitted, including right after a submit,
            // so the grid buttons always show the two-line labels.
            for (int i = 0; i < 3; i++)
            {
                // Line-broken label for the first option, used only for display.
                feedbackAreasList.choices[i].feedbackOptions[0] = "Strongly\nAgree";
                // Line-broken label for the fifth option, used only for display.
                feedbackAreasList.choices[i].feedbackOptions[4] = "Strongly\nDisagree";
            }
        }
        //////////
        /// END SCROLLVIEW
        //////////
        UnityEngine.GUI.EndScrollView();

        // Reset after closing the scroll view so GUI drawn after this method is not tinted.
        UnityEngine.GUI.color = Color.white;
    }
}
