/*
 * Three kinds of position, valued Blank 0, ColorSource 1, ColorFill 2.
 */
namespace Games.RalraNex
{
    public enum PositionType
    {
        Blank,
        ColorSource,
        ColorFill
    }
}
