using System.Collections.Generic;

namespace Maze_Game {
	/// <summary>
	/// Makes a perfect maze (one path between any two cells) by a depth-first walk that knocks
	/// through to a random unvisited neighbour and backs up when there is none. The same seed
	/// gives the same maze.
	/// </summary>
	public class Maze
	{
		public Grid<MazeCell> GenerateMaze(int width, int height, int seed)
		{
			System.Random random = new System.Random(seed);
			Grid<MazeCell> grid = new Grid<MazeCell>(width, height);
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					grid.SetCellAt(x, y, new MazeCell(x, y));

			bool[,] visited = new bool[width, height];
			Stack<MazeCell> stack = new Stack<MazeCell>();
			stack.Push(grid.GetCellAt(0, 0));
			visited[0, 0] = true;

			int[] dx = { 0, 0, 1, -1 };
			int[] dy = { -1, 1, 0, 0 };
			MazeCellExits[] way = { MazeCellExits.North, MazeCellExits.South, MazeCellExits.East, MazeCellExits.West };
			MazeCellExits[] back = { MazeCellExits.South, MazeCellExits.North, MazeCellExits.West, MazeCellExits.East };

			while (stack.Count > 0)
			{
				MazeCell cell = stack.Peek();
				List<int> options = new List<int>();
				for (int d = 0; d < 4; d++)
				{
					int nx = cell.Location.x + dx[d];
					int ny = cell.Location.y + dy[d];
					if (nx >= 0 && ny >= 0 && nx < width && ny < height && !visited[nx, ny])
						options.Add(d);
				}
				if (options.Count == 0)
				{
					stack.Pop();
					continue;
				}
				int dir = options[random.Next(options.Count)];
				MazeCell next = grid.GetCellAt(cell.Location.x + dx[dir], cell.Location.y + dy[dir]);
				cell.Exits |= way[dir];
				next.Exits |= back[dir];
				visited[next.Location.x, next.Location.y] = true;
				stack.Push(next);
			}
			return grid;
		}
	}
}
