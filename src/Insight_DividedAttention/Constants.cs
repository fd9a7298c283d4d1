/*
 * Holds the timing and size constants for this game: display and answer windows, the adjustment
 * step, and the waits. It also sets the level count and duration, the shape count, and a per-stage
 * answer cap.
 */
namespace Insight_DividedAttention
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";

        /// <summary>
        /// Going from 0.15 down to 0.01 in 0.01 adjustments takes 14 steps.
        /// </summary>
        public const float MAX_DISPLAY_TIME = 0.15f;
        public const float MAX_ANSWER_TIME = 2f;
        public const float MIN_DISPLAY_TIME = 0.01f;
        public const float TIME_ADJUSTMENT = 0.01f;
        public const float WAIT_TIME = 0.15f;
        public const float DEMO_TIME = 10.0f;
        public const float LEVEL_DURATION = 30.0f;
        /// <summary>
        /// NUM_LEVELS times LEVEL_DURATION gives 3 × 30 = 90.
        /// </summary>
        public const int NUM_LEVELS = 3;
        public const int NUM_SHAPES = 6;
        public const float LEVEL_WAIT_TIME = 2.0f;
        public const int MAX_ANS_PER_STAGE = 30;
    }
}
