/*
 * Holds a list of per-level results and a positive-feedback flag kept as a string, which starts as
 * "True".
 */
using System.Collections.Generic;

namespace Insight_JuggleFactor_Jr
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
}
