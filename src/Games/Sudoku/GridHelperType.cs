/*
 * Three kinds of grid group: column 0, row 1 and quadrant 2.
 */
namespace Games.Sudoku
{
    public enum GridHelperType
    {
        GRID_COLUMN,
        GRID_ROW,
        GRID_QUADRANT
    }
}
