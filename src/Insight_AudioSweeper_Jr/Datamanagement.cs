/*
 * Plain data containers for game results: Data holds one ResultsData per stage plus a feedback
 * flag, and each ResultsData gathers summary metrics alongside per-click ClickInfo records and
 * distraction click times.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Insight_AudioSweeper_Jr
{
    public class ClickInfo
    {
        public bool correct;
        public string clickTime;

        // Constructors
        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            // float.ToString uses the current culture, so the decimal separator in the stored time
            // can differ by locale.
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
        public int stageID;
        public float stageDuration;
        public int numberOfTestsCompleted;

        /// <summary>
        /// Timing and percentage metrics are held as preformatted strings, while counts stay
        /// integers.
        /// </summary>
        public string lowestCorrectTime;

        public int highestLevel;

        public string accuracyPercentage;

        public int correctAnswers;
        public int incorrectAnswers;

        public string percentageTargetClicks;
        public string avgSpeedTargetClick;

        public string avgTapAnswerTime;

        public string avgCorrectAnswerTime;
        public string avgIncorrectAnswerTime;

        public int numVisualDistractions;
        public int visualDistractionsClicked;
        public List<string> distractionClickTimes;

        public List<ClickInfo> clickInfo;

        // Derived metric
        public string impulsivity;

        /// <summary>
        /// Both lists are created here so callers can add entries without null checks.
        /// </summary>
        public ResultsData()
        {
            this.distractionClickTimes = new List<string>();
            this.clickInfo = new List<ClickInfo>();
        }
    }

    public class Data
    {
        public List<ResultsData> stageData;
        public bool feedbackPositive;

        public Data()
        {
            stageData = new List<ResultsData>();
            // Feedback starts negative until set by the caller.
            this.feedbackPositive = false;
        }
    }
}
