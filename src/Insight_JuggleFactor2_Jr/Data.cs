/*
 * Plain holders: Data keeps a text flag and a list of ResultsData, and ClickInfo records whether a
 * player's answer was correct and when.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Insight_JuggleFactor2_Jr
{
    public class Data
    {
        public string feedbackPositive;
        public List<ResultsData> levelData = new List<ResultsData>();
        
        public Data()
        {
            levelData = new List<ResultsData>();
            feedbackPositive = "True";
        }
        
    }

    public class ClickInfo
    {
        //hold the answer provided by the player and the time it occured
        public bool correct;
        public string clickTime;

        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            // The time is formatted with the current culture, so both constructors fill the same
            // text field.
            clickTime = time.ToString();
        }

        public ClickInfo(string time, bool correct)
        {
            this.correct = correct;
            clickTime = time;
        }
    }

}
