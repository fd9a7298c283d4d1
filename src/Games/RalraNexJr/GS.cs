namespace Games.RalraNexJr
{
    /// <summary>
    /// Keeps the same member order and values as the adult RalraNex state enum.
    /// </summary>
    public enum GS
    {
        Menu,
        GamePlay,
        Pause,
        Complete,
        LevelEditor
    }
}
