/*
 * Draws immediate-mode pop-ups (a summary of exceeded targets and two title-and-text message
 * boxes), formats dates as short display strings, and declares small data classes. Each Do method
 * is drawn once per GUI pass. It first switches GUI.matrix to identity so its layout works in raw
 * screen pixels, then sets a visibility flag shared with the rest of the partial class. On an OK
 * press outside tutorial mode, it clears that flag and the matching launched flag. Every path
 * returns true, so callers learn whether the box was dismissed from those static flags rather than
 * from the return value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class NewGraph_API : MonoBehaviour
{
    public enum ResultsAnimation { Target, Current, NewTarget, Pause }

    /// <summary>
    /// Lists the selected course's components whose targets were broken, then shows the reward line
    /// and an OK button inside a centred panel.
    /// </summary>
    public static bool DoTargetBrokenPopUpBox(NewInsightFeedback_Screen.CurrentInsightData data, MenuScreen menu)
    {
        // The caller's matrix is saved so that both exit paths can put it back after drawing in
        // unscaled screen space.
        Matrix4x4 tempMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        isTargetPopUpVisible = true;

        // On a 1000x800 screen this gives x 175, y 100, width 650 and height 520; the vertical
        // centring uses 0.75 of the height while the size uses 0.65.
        Rect rect = new Rect(Screen.width * 0.5f - Screen.width * 0.65f * 0.5f, Screen.height * 0.5f - Screen.height * 0.75F * 0.5f, Screen.width * 0.65f, Screen.height * 0.65f);

        GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.8f);
        // A full-screen box drawn with 80% black dims everything behind the panel.
        GUI.Box(new Rect(0.0f, 0.0f, Screen.width, Screen.height), "");

        GUI.color = Color.white;
        GUI.Label(rect, "", "BlueButtonInvert");

        // Inside the group, the label and button rects below are measured from the panel's
        // top-left corner.
        GUI.BeginGroup(rect);

        GUI.color = new Color(0.737f, 0.600f, 0.400f);
        float offset = rect.height * 0.05f;
        // Insight_Number is parsed as a zero-based index and shown plus one, so "4" displays as
        // Insight #5; float.Parse throws if the string is not numeric.
        float i = (float.Parse(data.Insight_Number) + 1.0f);
        GUI.Label(new Rect(rect.width * 0.1f, offset, rect.width * 0.8f, rect.height * 0.1f), "Insight #" + i + ": " + data.DateStamp + " - Exceeded Targets", "MainLabelCenter");

        offset += rect.height * 0.15f;
        GUI.color = darkBlue;
        float columnOffset = rect.width * 0.1f;
        // Exactly 13 components are checked, so ComponentList for courseSelected must hold at
        // least 13 entries or indexing throws.
        for (int m = 0; m < 13; m++)
        {
            if (data.feedback[NewGraph_API.courseSelected].ComponentList[m].BrokenTarget)
            {
                GUI.Label(new Rect(columnOffset, offset, GUI.skin.label.CalcSize(new GUIContent(data.feedback[NewGraph_API.courseSelected].ComponentList[m].ComponentNames)).x, GUI.skin.label.CalcSize(new GUIContent(data.feedback[NewGraph_API.courseSelected].ComponentList[m].ComponentNames)).y), data.feedback[NewGraph_API.courseSelected].ComponentList[m].ComponentNames, "SmallLabelLeft");
                offset += rect.height * 0.075f;
                // When the running offset passes the panel's bottom, listing continues in a second
                // column shifted right by 0.4125 of the width, restarting at 0.2 of the height.
                if (offset > rect.height)
                {
                    columnOffset += rect.width * (0.825f * 0.5f);
                    offset = rect.height * 0.2f;
                }
            }
        }

        // The reward is 50 per broken target, so targetsBroken of 3 shows +150.
        GUI.Label(new Rect(columnOffset, offset, GUI.skin.label.CalcSize(new GUIContent("You received +" + (50 * targetsBroken) + " Zing Bits!")).x, GUI.skin.label.CalcSize(new GUIContent("You received +" + (50 * targetsBroken) + " Zing Bits!")).y), "You received +" + (50 * targetsBroken) + " Zing Bits!", "MainLabelCenter");
        GUI.color = Color.white;

        // In tutorial mode, OK presses are ignored and the pop-up stays up.
        if (GUI.Button(new Rect((rect.width * 0.5f) - (rect.width * 0.30f * 0.5f), rect.height * 0.8125f, rect.width * 0.30f, rect.height * 0.125f), "OK", "MainButton") && !MCP.isTutorial)
        {
            targetPopUpLaunched = false;
            isTargetPopUpVisible = false;
            // The group is closed before the matrix is restored so that BeginGroup and EndGroup
            // stay paired.
            GUI.EndGroup();
            GUI.matrix = tempMatrix;
            return true;
        }
        GUI.EndGroup();
        GUI.matrix = tempMatrix;
        return true;
    }

    public static bool DoBestsPopUp(string title, string text)
    {
        Matrix4x4 tempMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        isPopUpVisible = true;

        GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), fadeBackground, ScaleMode.StretchToFill);
        GUI.Box(defaultPopUpWindow, "", "BackPanel");

        // This corrects for aspect ratio against about 16:9; 1.77 divided by 1.78 gives about 1.0,
        // while at 4:3 it gives about 1.33, which lowers the title.
        float heightDiff = 1.77f / (((float)Screen.width) / ((float)Screen.height));
        GUI.Label(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.05f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.0375f * heightDiff), defaultPopUpWindow.width * 0.9f, defaultPopUpWindow.height * 0.15f), title, "MainButton");

        // The shared style's font size is overridden only while the body text is drawn and is
        // restored at once, e.g. 1920 wide gives size 28.
        int fontSizeHolder = GUI.skin.GetStyle("MainLabelCenter").fontSize;
        GUI.skin.GetStyle("MainLabelCenter").fontSize = (int)(Screen.width * 0.015f);
        GUI.Label(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.05f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.3f), defaultPopUpWindow.width * 0.875f, defaultPopUpWindow.height), text, "MainLabelCenter");
        GUI.skin.GetStyle("MainLabelCenter").fontSize = fontSizeHolder;

        if (GUI.Button(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.333f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.8f), defaultPopUpWindow.width * 0.333f, defaultPopUpWindow.height * 0.15f), "OK", "MainButton") && !MCP.isTutorial)
        {
            isBestsPopUpVisible = false;
            isBestsPopUpLaunched = false;
            return true;
        }
        GUI.matrix = tempMatrix;
        return true;
    }

    public static bool DoPopUpBox(string title, string text)
    {
        Matrix4x4 tempMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        isPopUpVisible = true;


        int fontSizeHolder = GUI.skin.GetStyle("MainLabelCenter").fontSize;
        // The body text uses 2% of the screen width, e.g. 1920 wide gives 38, and both return
        // paths restore the saved size.
        GUI.skin.GetStyle("MainLabelCenter").fontSize = (int)(Screen.width * 0.02f);
        GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), fadeBackground, ScaleMode.StretchToFill);

        GUI.Box(defaultPopUpWindow, "", "BackPanel");

        float heightDiff = 1.77f / (((float)Screen.width) / ((float)Screen.height));
        GUI.Label(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.05f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.0375f * heightDiff), defaultPopUpWindow.width * 0.9f, defaultPopUpWindow.height * 0.15f), title, "MainButton");
        GUI.Label(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.05f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.3f), defaultPopUpWindow.width * 0.875f, defaultPopUpWindow.height), text, "MainLabelCenter");

        if (GUI.Button(new Rect(defaultPopUpWindow.x + (defaultPopUpWindow.width * 0.333f), defaultPopUpWindow.y + (defaultPopUpWindow.height * 0.8f), defaultPopUpWindow.width * 0.333f, defaultPopUpWindow.height * 0.15f), "OK", "MainButton") && !MCP.isTutorial)
        {
            isPopUpVisible = false;
            popUpLaunched = false;
            GUI.skin.GetStyle("MainLabelCenter").fontSize = fontSizeHolder;
            return true;
        }

        GUI.matrix = tempMatrix;

        GUI.skin.GetStyle("MainLabelCenter").fontSize = fontSizeHolder;

        return true;
    }

    /// <summary>
    /// The suffix depends only on the exact value: 1, 2 and 3 get st, nd and rd, and any other
    /// number gets th.
    /// </summary>
    private static string GetDayPostfix(int dayNumber)
    {
        switch (dayNumber)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }

    /// <summary>
    /// Months outside 1 to 12 fall back to "Jan" rather than throwing.
    /// </summary>
    private static string GetMonthString(int monthNumber)
    {
        switch (monthNumber)
        {
            case 1:
                return "Jan";
            case 2:
                return "Feb";
            case 3:
                return "Mar";
            case 4:
                return "Apr";
            case 5:
                return "May";
            case 6:
                return "Jun";
            case 7:
                return "Jul";
            case 8:
                return "Aug";
            case 9:
                return "Sep";
            case 10:
                return "Oct";
            case 11:
                return "Nov";
            case 12:
                return "Dec";
            default:
                return "Jan";
        }
    }

    /// <summary>
    /// Day 2 of month 3 produces "2nd Mar " followed by the four-digit year, with no zero padding
    /// on the day.
    /// </summary>
    public static string GetDateString(DateTime date)
    {
        string dateString = string.Empty;
        dateString += date.Day.ToString();
        dateString += GetDayPostfix(date.Day);
        dateString += " ";
        dateString += GetMonthString(date.Month);
        dateString += " ";
        dateString += date.Year.ToString();

        return dateString;
    }

    [Serializable]
    public class FeedbackArea
    {
        public string courseName;
        public int insightNumber;
        public List<Choices> choices;
    }

    [Serializable]
    public class Choices
    {
        public string groupName;
        /// <summary>
        /// These are five fixed labels; the embedded newlines wrap the two longer options onto two
        /// lines.
        /// </summary>
        public string[] feedbackOptions = new string[] { "Strongly\nAgree", "Agree", "Neutral", "Disagree", "Strongly\nDisagree" };
        /// <summary>
        /// The initial value of -1 lies outside the indices of the five options, so it marks that
        /// no choice has been made yet.
        /// </summary>
        public int feedbackChoice = -1;
    }

    public class JourneyStates
    {
        /// <summary>
        /// All three flags start true for every new instance.
        /// </summary>
        public bool Mindset = true;
        public bool Rapport = true;
        public bool Differentiators = true;
    }

    public class PotentialGroup
    {
        public string name;
        public string description;
        public Texture texture;
        public Color color;
        public int groupID;

        /// <summary>
        /// The index fields sit beside the matching score and change fields, keeping each group's
        /// extremes together.
        /// </summary>
        public int highestScoreIndex;
        public int lowestScoreIndex;
        public float highestScore;
        public float lowestScore;
        public float highestScoreChange;
        public float lowestScoreChange;
    }
}
