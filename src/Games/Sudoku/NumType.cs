/*
 * Digits zero to nine take values 0 to 9, so NUM_BUTTON is 10.
 */
namespace Games.Sudoku
{
    public enum NumType
    {
        NUM_ZERO, NUM_ONE, NUM_TWO, 
        NUM_THREE, NUM_FOUR, NUM_FIVE, 
        NUM_SIX, NUM_SEVEN, NUM_EIGHT, 
        NUM_NINE, NUM_BUTTON
    }
}
