/*
 * Collects per-stage outcomes in stageResults, which the Data constructor creates empty, together
 * with one feedback flag. Each StageResults keeps its times as strings and its swap counts as
 * integers.
 */
namespace Insight_StackMatch2
{
    public class StageResults
    {
        public string timeToComplete;
        public string timeAllowed;
        public string firstSwapTime;
        public bool didComplete = false;
        public int stageID = 0;
        public int swapsTaken = 0;
        public int swapsGoal = 0;


    }

    public class Data
    {
        public System.Collections.Generic.List<StageResults> stageResults;
        public bool feedbackPositive;
        public Data()
        {
            stageResults = new System.Collections.Generic.List<StageResults>();
        }
    }
}
