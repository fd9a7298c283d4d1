/*
 * Holds one stage's results as public fields; several of the timing and percentage values are kept
 * as strings rather than numbers.
 */
using LitJson;
using System.Collections.Generic;

namespace Insight_AudioSweeper
{
    public class ResultsData
    {
        public int stageID;

        public float stageDuration;

        public int numberOfTestsCompleted;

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

        public string impulsivity;

        /// <summary>
        /// Both lists start empty so callers can add distraction times and click records directly;
        /// every other field keeps its default value.
        /// </summary>
        public ResultsData()
        {
            distractionClickTimes = new List<string>();

            clickInfo = new List<ClickInfo>();
        }

    }
}
