/*
 * Stores a rectangular board of MapPosition cells in one row-major list and offers reads, writes
 * and bulk clears on them. Cells are filled either from game blocks or from a pair string in which
 * the i-th pair of coordinates gets the i-th entry of predef_sequences, and Export writes that
 * same pair string back out. Other methods count blanks, find color sources, clear fills or paths,
 * and turn the board into text row by row for logging or for a server.
 */
using Common;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Games
{
	namespace RalraNex
	{
		public class MSGrid
		{
			/// <summary>
			/// Row-major cell list: the cell at column x, row y sits at index y * map_width + x.
			/// </summary>
			private List<MapPosition> map;
			private int map_width;
			private int map_height;

			public MSGrid(int w,int h)
			{
				map_width = w;
				map_height = h;
				map = new List<MapPosition>();
				
				// The outer counter walks rows and the inner one columns, and MapPosition receives
				// (column, row), so cells are appended in the order GetPosition indexes them; with
				// width 5, cell (2,3) lands at index 3*5+2 = 17.
				for (int x=0; x<h; x++)
					for (int y=0; y<w; y++)
					{
						MapPosition t_point = new MapPosition(y,x);
						map.Add(t_point);
					}
				
				// Eleven color/shape pairs; entry i labels the i-th pair read by ImportFromVectors
				// and searched by GetColorSourceByPair, so imports and Export go past the end of
				// this list beyond eleven pairs.
				predef_sequences = new List<ColorShapePair>{ 
					new ColorShapePair(PositionColor.Blue, PositionShape.Square),
					new ColorShapePair(PositionColor.Green, PositionShape.Circle),
					new ColorShapePair(PositionColor.Magenta, PositionShape.Hexagon),
					new ColorShapePair(PositionColor.Orange, PositionShape.Pentagon),
					new ColorShapePair(PositionColor.Purple, PositionShape.Star),
					new ColorShapePair(PositionColor.Blue, PositionShape.Star),
					new ColorShapePair(PositionColor.Orange, PositionShape.Circle),
					new ColorShapePair(PositionColor.Green, PositionShape.Hexagon),
					new ColorShapePair(PositionColor.Magenta, PositionShape.Square),
					new ColorShapePair(PositionColor.Purple, PositionShape.Pentagon),
					new ColorShapePair(PositionColor.Blue, PositionShape.Circle),
					};
			}
			
	
			public int Map_width {
				get {
					return map_width;
				}
			}

			public int Map_height {
				get {
					return map_height;
				}
			}
			
			public List<ColorShapePair> predef_sequences;
			
			public void SetPosition(int x, int y, PositionType type, PositionColor color, PositionShape shape)
			{
				MapPosition position = this.GetPosition(x, y);
				position.Color = color;
				position.Type = type;
				position.Shape = shape;
			}

			/// <summary>
			/// No bounds check here: callers keep 0 &lt;= x &lt; width and 0 &lt;= y &lt; height,
			/// or use GetPositionColor, which checks first.
			/// </summary>
			public MapPosition GetPosition(int x, int y)
			{
				return map[y * this.map_width + x];
			}

			/// <summary>
			/// Returns the cell only when it is inside the grid and already holds the given color;
			/// a different color also yields null.
			/// </summary>
			public MapPosition GetPositionColor(int x, int y, PositionColor color)
			{
				
				// Cells outside the grid return null; row 0 and column 0 are included.
				if ((x >= 0) && (x < Map_width) && (y >= 0) && (y < map_height))
				{
					MapPosition position = GetPosition(x,y);
					if (position.Color == color)
						return position;
				}
				
				return null;
			}
			
			
			public bool IsBlank(int x, int y)
			{
				MapPosition position = GetPosition(x,y);
				return (position.Type == PositionType.Blank);
			}
			
			/// <summary>
			/// Resets every cell, color sources included, to Blank with no color or shape.
			/// </summary>
			public void SetBlank()
			{
				for (int i=0; i<map.Count; i++)
				{
					MapPosition position = map[i];
					position.SetType(PositionType.Blank,PositionColor.None,PositionShape.None);
				}
			}
			
			/// <summary>
			/// Fraction of non-blank cells: on a 4x4 grid with 4 blanks, 1 - 4/16 = 0.75. total is
			/// a float so the division is not integer; a zero-size grid gives 0/0, which is NaN.
			/// </summary>
			public float GetPercentage()
			{
				float total = map_width*map_height;
				float count = 0;
				
				foreach(MapPosition position in map)
				{
					if (position.Type == PositionType.Blank)
						count++;
				}
				
				return 1f - (count/total);
			}
			
			/// <summary>
			/// Unlike SetBlank, only ColorFill cells are cleared; color sources and blanks stay as
			/// they are.
			/// </summary>
			public void ClearFills()
			{
				for (int i=0; i<map.Count; i++)
				{
					MapPosition position = map[i];
					if (position.Type == PositionType.ColorFill)
						position.SetType(PositionType.Blank,PositionColor.None,PositionShape.None);
				}
			}
			
			/// <summary>
			/// Only blocks that report being color sources are written, with their own color and
			/// shape; every other cell keeps its current state.
			/// </summary>
			public void ImportFromGameBlocks(List<GameBlock> quads)
			{
				foreach(GameBlock block in quads)
				{
					if (block.IsColorSource())
						this.SetPosition(block.grid_x, block.grid_y, PositionType.ColorSource, block.color_shape.color,block.color_shape.shape);
				}
			}
			
			/// <summary>
			/// Expects space-separated pairs written as "x,y;x,y", the format Export produces; e.g.
			/// "0,0;4,4 1,0;3,2" places Blue Square sources at (0,0) and (4,4) and Green Circle
			/// sources at (1,0) and (3,2). A token missing a ';' or ',' throws an index exception
			/// and a non-number throws from int.Parse, before any cell is set.
			/// </summary>
			public void ImportFromString(string gridExplained)
			{
				var spaceSplit = new char[] { ' ' };
				var semiColonSplit = new char[] { ';' };
				var commaSplit = new char[] { ',' };
				
				var colorPairs = gridExplained.Split(spaceSplit);
				List<List<Vector2>> predefinedMap = new List<List<Vector2>>();
				foreach(string pair in colorPairs)
				{
					var pairSplits = pair.Split(semiColonSplit);
					var firstPos = pairSplits[0];
					var secondPos = pairSplits[1];
					var firstX = int.Parse(firstPos.Split(commaSplit)[0]);
                    var firstY = int.Parse(firstPos.Split(commaSplit)[1]);
					var secondX = int.Parse(secondPos.Split(commaSplit)[0]);
                    var secondY = int.Parse(secondPos.Split(commaSplit)[1]);
					
					predefinedMap.Add(new List<Vector2>{new Vector2(firstX,firstY), new Vector2(secondX,secondY)});
				}
				
				this.ImportFromVectors(predefinedMap);
			}
			
			public void ImportFromVectors(List<List<Vector2>> vectorMap)
			{
				// Pair i takes predef_sequences[i]; every position in a pair becomes a
				// ColorSource, and its float coordinates are truncated by the int casts.
				for(int i=0;i<vectorMap.Count;i++)
				{
					List<Vector2> vectorMapItem = vectorMap[i];
					ColorShapePair color = predef_sequences[i];
					
					foreach(Vector2 position in vectorMapItem)
					{
						this.SetPosition((int)position.x, (int)position.y, PositionType.ColorSource, color.color, color.shape);
					}
				}
			}
			
			/// <summary>
			/// Maps 0 to 10 onto the same order AllColors returns; any other count gives Undefined.
			/// ImportFromInternalString uses it to turn a stored color number back into a color.
			/// </summary>
			public static PositionColor GetPositionColorByCount(int count)
			{
				switch (count) {
				case 0:
					return PositionColor.Blue;
				case 1:
					return PositionColor.Green;
				case 2:
					return PositionColor.Red;
				case 3:
					return PositionColor.Yellow;
				case 4:
					return PositionColor.Magenta;
				case 5:
					return PositionColor.Gray;
				case 6:
					return PositionColor.Black;
				case 7:
					return PositionColor.Cyan;
				case 8:
					return PositionColor.Orange;
				case 9:
					return PositionColor.Purple;
				case 10:
					return PositionColor.Brown;
				default:
					return PositionColor.Undefined;
				}
			}
			
			public static List<PositionColor> AllColors()
			{
				return new List<PositionColor>{
					PositionColor.Blue,
					PositionColor.Green,
					PositionColor.Red,
					PositionColor.Yellow,
					PositionColor.Magenta,
					PositionColor.Gray,
					PositionColor.Black,
					PositionColor.Cyan,
					PositionColor.Orange,
					PositionColor.Purple,
					PositionColor.Brown
				};
			}
			
			/// <summary>
			/// Finds color sources whose color and shape both match pair i; the scan is row-major,
			/// so results come in row, then column order.
			/// </summary>
			public List<MapPosition> GetColorSourceByPair(int i)
			{
				ColorShapePair color_scenario = predef_sequences[i];
				
				List<MapPosition> ret = new List<MapPosition>();
				foreach(MapPosition pos in map)
				{
					if ((pos.Color == color_scenario.color) && (pos.Shape == color_scenario.shape) && (pos.Type == PositionType.ColorSource))
						ret.Add(pos);
				}
				
				return ret;
			}
			
			/// <summary>
			/// Matches on type and color only, so sources of that color with any shape are
			/// returned.
			/// </summary>
			public List<MapPosition> GetColorSourceByColor(PositionColor color)
			{
				List<MapPosition> ret = new List<MapPosition>();
				foreach(MapPosition pos in map)
				{
					if ((pos.Type == PositionType.ColorSource) && (pos.Color == color))
						ret.Add(pos);
				}
				
				return ret;
			}
			
			public void Print()
			{
				for (int y=0; y<map_height; y++)
				{
					string str_row = string.Empty;
					for (int x=0; x<map_width; x++)
					{
						int y_shift = y * map_width;
						int pos = y_shift + x;
						
						MapPosition position = map[pos];
						
						str_row = str_row + position + " ";
					}
					
					Debug.Log(str_row);
				}
			}
			
			/// <summary>
			/// One string per row of space-separated ToExportString tokens, each row ending in a
			/// trailing space.
			/// </summary>
			private List<string>ExportForInternalUsage()
			{
				List<string> ret = new List<string>();
				
				for (int y=0; y<map_height; y++)
				{
					string str_row = string.Empty;
					for (int x=0; x<map_width; x++)
					{
						int y_shift = y * map_width;
						int pos = y_shift + x;
						
						MapPosition position = map[pos];
						
						str_row = str_row + position.ToExportString() + " ";
					}
					
					ret.Add(str_row);
				}
				
				return ret;
			}
			
			/// <summary>
			/// Cells are joined by commas and rows by semicolons with no trailing separator, so a
			/// 2x2 grid becomes "a,b;c,d".
			/// </summary>
			public string ExportForServer()
			{
				string ret = string.Empty;
				
				for (int y=0; y<map_height; y++)
				{
					string str_row = string.Empty;
					for (int x=0; x<map_width; x++)
					{
						int y_shift = y * map_width;
						int pos = y_shift + x;
						
						MapPosition position = map[pos];
						
						str_row += position.ToExportString();
						
						if (x != (map_width - 1))
						   str_row += ",";
					}
					
					ret += str_row;
					
					if (y != (map_height - 1))
						ret += ";";
				}
				
				return ret;
			}
			
			/// <summary>
			/// Reads "type|color" tokens: "_" makes a blank, "=" a ColorFill, any other type a
			/// ColorSource, with shape always None and the color number decoded through
			/// GetPositionColorByCount.
			/// </summary>
			private void ImportFromInternalString(List<string> import_string)
			{
				int pos_x = 0;
				int pos_y = 0;
				
				foreach(string str_line in import_string)
				{
					var substringSplit = new char[] { ' ' };
					var stringSplit = new char[] { '|' };
					
					string[] tokenSuperStrings = str_line.Split(substringSplit);
					foreach(string tokenSuperString in tokenSuperStrings)
					{
						string[] tokens = tokenSuperString.Split(stringSplit);
						
						// A token without exactly one '|' ends the whole import at once, leaving
						// the remaining cells unchanged.
						if (tokens.Length != 2)
							return;
						
						string str_type = tokens[0];
						string str_color = tokens[1];
						
						if (str_type == "_")
						{
							this.SetPosition(pos_x,pos_y,PositionType.Blank, PositionColor.None,PositionShape.None);
						}
						else
						{
							// Convert.ToInt32 throws on a non-numeric color field; blank tokens
							// never reach this parse.
							int col_num = Convert.ToInt32(str_color);
							PositionColor color = GetPositionColorByCount(col_num);
							
							PositionType type;
							if (str_type == "=")
								type = PositionType.ColorFill;
							else
								type = PositionType.ColorSource;
							
							this.SetPosition(pos_x,pos_y,type, color, PositionShape.None);
						}
						
						pos_x++;
					}
					
					pos_y++;
				}
			}
			
			/// <summary>
			/// Clears every fill matching both color and shape and returns how many were cleared;
			/// SetPosition only changes cells, not the list, so iterating map meanwhile is allowed.
			/// </summary>
			public int RemoveAllFillsWithColorAndShape(PositionColor color, PositionShape shape)
			{
				int ret = 0;
				foreach(MapPosition pos in map)
				{
					if ((pos.Type == PositionType.ColorFill) && (pos.Color == color) && (pos.Shape == shape))
					{
						this.SetPosition(pos.PosX, pos.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
						ret++;
					}
				}
				
				return ret;
			}
			
			/// <summary>
			/// Color sources on the path survive; every other listed cell is reset to Blank.
			/// </summary>
			public void RemovePath(List<MapPosition> path)
			{
				foreach(MapPosition pos in path)
				{
					if (pos.Type != PositionType.ColorSource)
						this.SetPosition(pos.PosX, pos.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
				}
			}
			
			/// <summary>
			/// Same rule as RemovePath, but each cell is looked up from the block's grid
			/// coordinates.
			/// </summary>
			public void ClearGridPath(List<GameBlock> path)
			{
				foreach(GameBlock block in path)
				{
					MapPosition pos = this.GetPosition(block.grid_x, block.grid_y);
					
					if (pos.Type != PositionType.ColorSource)
						this.SetPosition(pos.PosX, pos.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
				}
			}
			
			public bool TestPointWithPath(List<MapPosition> path, MapPosition point)
			{
				foreach(MapPosition pos in path)
				{
					if (pos == point)
						return true;
				}
				
				return false;
			}
			
			private void PrintSequence(List<int> sequence)
			{
				string seq = string.Empty;
				foreach(int i in sequence)
				{
					seq = seq + i + " ";
				}
				Debug.Log(seq);
			}
			
			/// <summary>
			/// Writes "x,y;x,y" for each of the first colors pairs, separated by spaces, using the
			/// first two matching sources in row-major order; a pair with fewer than two sources
			/// throws, and any extra sources are left out.
			/// </summary>
			public string Export(int colors)
			{
				string ret = string.Empty;
				for(int i=0; i<colors; i++)
				{
					List<MapPosition> ps = this.GetColorSourceByPair(i);
					MapPosition p1 = ps[0];
					MapPosition p2 = ps[1];
					
						ret = ret + p1.PosX+ "," + p1.PosY + ";" + p2.PosX + "," + p2.PosY;
					
					
					if (i != (colors - 1))
						ret = ret + " ";
				}
				
				return ret;
			}
			
			private bool hasInt(List<int> scenario, int value)
			{
				foreach(int v in scenario)
				{
					if (v == value)
						return true;
				}
				
				return false;
			}
			
			/// <summary>
			/// Returns at the first Blank cell, so only a board with no blanks is scanned to the
			/// end.
			/// </summary>
			public bool HasBlanks()
			{
				foreach(MapPosition position in map)
				{
					if (position.Type == PositionType.Blank)
						return true;
				}
				
				return false;
			}
		}
	}
}
