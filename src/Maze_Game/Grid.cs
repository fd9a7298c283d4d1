using System.Collections.Generic;

namespace Maze_Game {
	/// <summary>
	/// A width x height array of cells, addressed by x and y from (0, 0).
	/// </summary>
	public class Grid<T>
	{
		private T[,] cells;

		public Grid(int width, int height)
		{
			cells = new T[width, height];
		}

		public int Width { get { return cells.GetLength(0); } }

		public int Height { get { return cells.GetLength(1); } }

		// Every cell, row by row.
		public IEnumerable<T> CellArray
		{
			get
			{
				for (int y = 0; y < Height; y++)
					for (int x = 0; x < Width; x++)
						yield return cells[x, y];
			}
		}

		public T GetCellAt(int x, int y)
		{
			return cells[x, y];
		}

		public void SetCellAt(int x, int y, T cell)
		{
			cells[x, y] = cell;
		}
	}
}
