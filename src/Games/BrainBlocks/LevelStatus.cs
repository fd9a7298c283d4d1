/*
 * Four level outcomes: bad 0, good 1, average 2, and LEVEL_UNDEFINED last at 3.
 */
namespace Games.BrainBlocks
{
    public enum LevelStatus
    {
        LEVEL_BAD,
        LEVEL_GOOD,
        LEVEL_AVERAGE,
        LEVEL_UNDEFINED
    }
}
