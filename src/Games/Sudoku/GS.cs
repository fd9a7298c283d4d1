/*
 * Names three game states, valued Menu 0, GamePlay 1 and Pause 2.
 */
using UnityEngine;

namespace Games.Sudoku
{
    public enum GS { Menu, GamePlay, Pause };
}
