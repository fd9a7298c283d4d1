/*
 * Plain data holders for divided-attention results: Data holds one ResultsData per level, and each
 * ResultsData keeps answer counts, timing and accuracy figures as strings, plus a ClickInfo entry
 * per click recording its time and whether it was correct. The constructors create every list, so
 * callers can add entries without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using Insight_Launcher_Jr;


namespace Insight_DividedAttention_Jr
{
    public class ClickInfo
    {
        public bool correct;
        public string clickTime;

        /// <summary>
        /// Both constructors end with clickTime as text: the float overload converts with ToString,
        /// which follows the current culture, and the string overload stores the given text as is.
        /// </summary>
        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            clickTime = time.ToString();
        }
        public ClickInfo(string time, bool correct)
        {
            this.correct = correct;
            clickTime = time;
        }
    }

    public class ResultsData
    {
        public int stage; //which level did this happen on

        public int correctAnswers;
        public int incorrectAnswers;
        public int missedAnswers; //didn't click in time
        public string shortestCorrectAnswerTime;
        public string avgCorrectAnswerTime;
        public string averageCorrectAnswerDisplayTime;
        public string overallAccuracy;
        public string accuracy1001to2000ms;
        public string accuracy0to1000ms;
        public string accuracyFirst20percent;
        public List<int> consecutiveWrongAnswerList;
        public List<ClickInfo> ClickInfo;
        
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
            feedbackPositive = "True"; //Defaults to this setting
        }
    }
}
