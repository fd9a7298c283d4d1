/*
 * Collects the per-stage ResultsData list and a feedback flag, starting with an empty list and
 * feedbackPositive false.
 */
using LitJson;
using System.Collections.Generic;

namespace Insight_AudioSweeper
{
    public class Data
    {
        public List<ResultsData> stageData;

        public bool feedbackPositive;


        public Data()
        {
            stageData = new List<ResultsData>();
            feedbackPositive = false;
        }
    }
}
