/*
 * Plain data holders for divided-attention results: a Data keeps one ResultsData per level plus a
 * feedback flag, and each ResultsData keeps that level's counts, timing and accuracy values as
 * text, and a list of ClickInfo entries.
 */
using System.Collections.Generic;

namespace Insight_DividedAttention
{
    public class ClickInfo
    {
        public bool correct;
        public string clickTime;

        /// <summary>
        /// Converts the time with float.ToString, so the stored text follows the current culture's
        /// number format.
        /// </summary>
        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            this.clickTime = time.ToString();
        }
        public ClickInfo(string time, bool correct)
        {
            this.correct = correct;
            this.clickTime = time;
        }
    }

    public class ResultsData
    {
		public int stage;
        public int correctAnswers;
        public int incorrectAnswers;
        public int missedAnswers;
        public string shortestCorrectAnswerTime;
        public string avgCorrectAnswerTime;
        public string averageCorrectAnswerDisplayTime;
        public string overallAccuracy;
        public string accuracy1001to2000ms;
        public string accuracy0to1000ms;
        public string accuracyFirst20percent;
        public List<int> consecutiveWrongAnswerList;
        public List<ClickInfo> ClickInfo;
        
        /// <summary>
        /// Both lists start empty rather than null, so entries can be added straight away.
        /// </summary>
        public ResultsData()
        {
            consecutiveWrongAnswerList = new List<int>();
            ClickInfo = new List<ClickInfo>();
        }
    }

    public class Data
    {
        public List<ResultsData> levelData;
        public string feedbackPositive;

        public Data()
        {
            levelData = new List<ResultsData>();
            // Starts as the text "True".
            feedbackPositive = "True";
        }
    }
}
