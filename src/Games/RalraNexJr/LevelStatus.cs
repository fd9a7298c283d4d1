/*
 * Four level outcomes, matching RalraNex.LevelStatus value for value, with LEVEL_UNDEFINED at 3.
 */
namespace Games.RalraNexJr
{
    public enum LevelStatus
    {
        LEVEL_BAD,
        LEVEL_GOOD,
        LEVEL_AVERAGE,
        LEVEL_UNDEFINED
    }
}
