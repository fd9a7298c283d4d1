/*
 * Bit flags for a cell's exits, combined with |, for example North | East = 5.
 */
using System;
using UnityEngine;

namespace Maze_Game
{
	[Flags]
	public enum MazeCellExits
	{
		None = 0,
		North = 1,
		South = 2,
		East = 4,
		West = 8
	}

}
