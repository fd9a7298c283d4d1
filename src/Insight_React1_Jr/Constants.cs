/*
 * Holds only the version string for this game, set to 1.0.
 */
namespace Insight_React1_Jr
{
    public static class Constants
    {
        // Version
        public const string version = "1.0";
    }
}
