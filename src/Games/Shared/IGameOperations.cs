namespace Games.Shared {
    /// <summary>
    /// The operations every game manager offers its menu: pause and resume play, restart or quit
    /// the game, and move its content sideways.
    /// </summary>
    public interface IGameOperations {
        void Pause();
        void Resume();
        void Restart();
        void Quit();
        void ShiftContentLeft();
        void ShiftContentRight();
    }
}
