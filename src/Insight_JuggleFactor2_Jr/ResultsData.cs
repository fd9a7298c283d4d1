/*
 * Plain record of one stage's scores and answer counts; the two answer-time totals are kept as
 * strings rather than numbers.
 */
namespace Insight_JuggleFactor2_Jr
{
    public class ResultsData
    {
        public string stageID;
        public int scoreDifference;
        public int highestCorrectSequence;
        public int correctAnswers;
        public int incorrectAnswers;
        public int totalCirclesInTest;
        public string totalCorrectAnswerTime;
        public string totalIncorrectAnswerTime;
    }
}
