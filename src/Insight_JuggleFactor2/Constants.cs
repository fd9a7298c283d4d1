/*
 * Holds the version string and an allowed-fails count of 2.
 */
namespace Insight_JuggleFactor2
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";

        public const int FAILS_ALLOWED = 2;

    }
}
