/*
 * Holds one stage's result: the correct and user answers, their score difference, the total time
 * as text, and a click list that starts empty.
 */
using System.Collections.Generic;

namespace Insight_JuggleFactor_Jr
{
    public class ResultsData
    {
        public string stageID;
        public int scoreDifference;
        public int correctAnswer;
        public int usersAnswer;
        public string totalAnswerTime;

        public List<ClickInfo> clickInfo;

        public ResultsData()
        {
           clickInfo = new List<ClickInfo>();
        }

    }

}
