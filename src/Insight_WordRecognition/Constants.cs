/*
 * Holds the word and stage counts, the wait and answer times, and the answers per group for this
 * game.
 */
namespace Insight_WordRecognition
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";

        /// <summary>
        /// Ten words per stage over three stages gives 30 words in total.
        /// </summary>
        public const int wordsPerStage = 10;
        public const int numStages = 3;
        public const float waitTime = 2.0f;
        public const float multipleAnswerTime = 120.0f;
        public const float singleAnswerTime = 5.0f;
        public const int answersPerGroup = 3;
    }
}
