using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Maze_Generator {
	public class Cell {
		public List<Cell> Links = new List<Cell>();
		public bool ExitCell;
		
		//checks if a cell is linked to another cell, used for adjacent neighbor checking
		public bool IsLinked(Cell c){
			// Either direction counts, so a link recorded on only one side still reports true.
			return Links.Contains(c) || c.Links.Contains(this);
		}
		
		//checks if a cell is an edge of the maze
		public bool IsEdge
		{
			get{ return Links.Count == 0;}
		}
	}
}
