/*
 * Holds the tuning constants for this game: sweep wait bounds and step, an answer limit, and the
 * stage duration.
 */
namespace Insight_AudioSweeper_Jr
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";

        /// <summary>
        /// Stepping from 0.4 down to 0.05 by 0.01 takes 35 steps, versus 15 in
        /// Insight_AudioSweeper.
        /// </summary>
        public const float MAX_SWEEP_WAIT_TIME = .4f;
        public const float MIN_SWEEP_WAIT_TIME = .05f;
        public const float SWEEP_WAIT_TIME_DELTA = .01f;

        public const int ANSWER_LIMIT = 20;

        public const float STAGE_DURATION = 60F;
    }
}
