/*
 * Two orientations with UNDEFINED between them at value 1, same layout as RalraNex.Direction.
 */
namespace Games.RalraNexJr
{
    public enum Direction
    {
        LEFT_RIGHT,
        UNDEFINED,
        TOP_BOTTOM
    }
}
