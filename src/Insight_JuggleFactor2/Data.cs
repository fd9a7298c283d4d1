using System.Collections.Generic;
using UnityEngine;

namespace Insight_JuggleFactor2
{
    public class Data
    {
        public string feedbackPositive;
        public List<ResultsData> levelData;

        public Data()
        {
            this.levelData = new List<ResultsData>();
            // Positive feedback is on by default, kept as the text "True" rather than a bool.
            this.feedbackPositive = "True";
        }
    }

    //data object that holds click information
    public class ClickInfo
    {
        //did you miss a ball. false = missed a ball, true = success
        public bool correct;
        //what time did you miss the ball
        public string clickTime;

        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            // float.ToString() uses the current culture, so the stored text can use a comma as the
            // decimal separator; parsing it back must use the same culture.
            this.clickTime = time.ToString();
        }
        /// <summary>
        /// Keeps the time text exactly as given, with no parsing or check.
        /// </summary>
        public ClickInfo(string time, bool correct)
        {
            this.correct = correct;
            this.clickTime = time;
        }
    }
}
