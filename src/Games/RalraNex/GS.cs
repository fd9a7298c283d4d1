/*
 * Five game states, with Complete at 3 and LevelEditor at 4 after Menu, GamePlay and Pause.
 */
namespace Games.RalraNex
{
    public enum GS
    {
        Menu,
        GamePlay,
        Pause,
        Complete,
        LevelEditor
    }
}
