namespace Maze_Game {
	/// <summary>
	/// One cell of a maze and the sides it opens to. North leads to y - 1, South to y + 1, East
	/// to x + 1 and West to x - 1.
	/// </summary>
	public class MazeCell
	{
		public GridLocation Location;
		public MazeCellExits Exits;

		public MazeCell(int x, int y)
		{
			Location = new GridLocation(x, y);
		}

		public bool ExitNorth { get { return (Exits & MazeCellExits.North) != 0; } }
		public bool ExitSouth { get { return (Exits & MazeCellExits.South) != 0; } }
		public bool ExitEast { get { return (Exits & MazeCellExits.East) != 0; } }
		public bool ExitWest { get { return (Exits & MazeCellExits.West) != 0; } }
	}
}
