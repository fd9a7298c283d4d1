/*
 * Defines plain data holders for the pattern test's results. ClickInfo pairs a correctness flag
 * with a click time kept as text. ResultsData gathers the answer totals, averages stored as
 * strings, and the list of clicks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Insight_PatternTest_Jr
{
    // Keeps track of click time data and which was correct
    public class ClickInfo
    {
        public int correct;
        public string clickTime;

        public ClickInfo()
        {

        }

        /// <summary>
        /// Converts the float time with the default ToString, so the stored text follows the
        /// current culture's number format.
        /// </summary>
        public ClickInfo(float time, int correct)
        {
            this.correct = correct;
            this.clickTime = time.ToString();
        }

        public ClickInfo(string time, int correct)
        {
            this.correct = correct;
            this.clickTime = time;
        }
    }

    [System.Serializable]
    public class ResultsData
    {
        public int correctAnswers;
        public int incorrectAnswers;
        public string correctAnswerPercentage;
        public string avgTapTime;
        public string avgCorrectAnswerTime;
        public string avgIncorrectAnswerTime;
        public string impulsivity;
        public List<ClickInfo> clickData;
        public string feedbackPositive;
    }
}
