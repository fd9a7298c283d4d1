/*
 * Holds the image-set and stage counts, the recognition time, and the symbol counts, plus three
 * integer result codes.
 */
namespace Insight_PatternTest
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";

        public const int NUM_IMAGE_SETS = 40;
        public const int NUM_STAGES = 2;
        public const float RECOGNITION_TIME = 10f;
        
        public const int SYMBOLS_IN_SET = 2;
        public const int SYMBOLS_TO_SHOW = 10;
        /// <summary>
        /// FALSE, TRUE and MISS are plain ints 0, 1 and 2, not bool values.
        /// </summary>
        public const int FALSE = 0;
        public const int TRUE = 1;
        public const int MISS = 2;
    }
}
