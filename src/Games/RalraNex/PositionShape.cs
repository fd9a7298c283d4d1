/*
 * Five shapes follow None at 0, from Circle at 1 to Star at 5.
 */
namespace Games.RalraNex
{
    public enum PositionShape
    {
        None,
        Circle,
        Hexagon,
        Pentagon,
        Square,
        Star
    }
}
