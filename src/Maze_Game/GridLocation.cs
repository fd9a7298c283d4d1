/*
 * Mutable value type holding integer x and y grid coordinates; assignment copies both fields.
 */
using UnityEngine;
namespace Maze_Game{
public struct GridLocation 
{
	public int x;
	public int y;
    public GridLocation(int px, int py)
    {
        x = px;
		y = py;
    }
}
}
