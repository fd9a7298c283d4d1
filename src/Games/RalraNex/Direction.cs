/*
 * Two orientations plus UNDEFINED, which sits between them with value 1.
 */
namespace Games.RalraNex
{
    public enum Direction
    {
        LEFT_RIGHT,
        UNDEFINED,
        TOP_BOTTOM
    }
}
