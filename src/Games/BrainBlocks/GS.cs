/*
 * Three game states for this namespace: Menu 0, GamePlay 1, Pause 2.
 */
namespace Games.BrainBlocks
{
    public enum GS
    {
        Menu,
        GamePlay,
        Pause
    }
}
