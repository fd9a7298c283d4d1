/*
 * Keeps a grid of MapPosition cells in one flat list, together with eleven fixed colour and
 * monster pairs. ImportFromString marks ColorSource cells from a level string, and Export rebuilds
 * that string through GetColorSourceByPair, so both read pair i as predef_sequences[i]. SetBlank
 * clears every cell, while the fill and path methods reset only non-source cells. ExportForServer
 * writes each cell with codes that are positions in this class's static arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Hive.Common;

namespace Games.RalraNexJr
{
    /// <summary>
    /// The level map of a RalraNexJr grid. Cells are stored row by row: index = y * width + x.
    /// A level string lists the source pairs as "x,y;x,y" items split by spaces; pair i takes
    /// the colour and monster of predef_sequences[i].
    /// </summary>
    public class MSGrid
    {
        /// <summary>
        /// Filled once by the constructor in row order and never resized, so GetPosition's
        /// arithmetic always finds the cell with those coordinates. Cells change in place through
        /// SetType.
        /// </summary>
        private List<MapPosition> map;
        private int map_width;
        private int map_height;

        public List<ColorShapePair> predef_sequences;

        /// <summary>
        /// A colour's or a monster's index in these arrays is its code in ExportForServer's output,
        /// so reordering either array changes the exported strings.
        /// </summary>
        private static readonly PositionColor[] colors = { PositionColor.Blue, PositionColor.Green, PositionColor.Magenta, PositionColor.Orange, PositionColor.Purple };
        private static readonly PositionShape[] shapes = { PositionShape.monster_barry, PositionShape.monster_bernard, PositionShape.monster_brian, PositionShape.monster_colin_white, PositionShape.monster_dave };

        public MSGrid(int w, int h)
        {
            map_width = w;
            map_height = h;
            map = new List<MapPosition>();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    map.Add(new MapPosition(x, y));

            // Eleven pairs, enough for the widest grid (width - 1 colours); no two share both
            // colour and monster.
            predef_sequences = new List<ColorShapePair>();
            for (int i = 0; i < 11; i++)
            {
                // Pairs i = 0 to 4 get colour i with monster i. From i = 5 on, the monster moves
                // one place further each time the colours wrap: i = 5 is Blue with monster_bernard
                // ((5 + 1) % 5 = 1), and i = 10 is Blue with monster_brian ((10 + 2) % 5 = 2).
                predef_sequences.Add(new ColorShapePair(colors[i % colors.Length], shapes[(i + i / colors.Length) % shapes.Length]));
            }
        }

        public int Map_width { get { return map_width; } }

        public int Map_height { get { return map_height; } }

        public static int ColorCode(PositionColor color)
        {
            return System.Array.IndexOf(colors, color);
        }

        public static int ShapeCode(PositionShape shape)
        {
            return System.Array.IndexOf(shapes, shape);
        }

        public void SetPosition(int x, int y, PositionType type, PositionColor color, PositionShape shape)
        {
            GetPosition(x, y).SetType(type, color, shape);
        }

        public MapPosition GetPosition(int x, int y)
        {
            // x is not checked against the width: with width 5, (5, 0) reads cell (0, 1), so
            // callers must keep both coordinates inside the grid.
            return map[y * map_width + x];
        }

        public void SetBlank()
        {
            foreach (MapPosition position in map)
                position.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
        }

        public void ImportFromString(string gridExplained)
        {
            // Item i takes pair i, so a twelfth item has no pair and throws, and cells not named
            // keep their state. For "1,0;3,2 0,1;4,4", cells (1,0) and (3,2) become Blue
            // monster_barry sources, and (0,1) and (4,4) become Green monster_bernard sources.
            string[] pairs = gridExplained.Split(' ');
            for (int i = 0; i < pairs.Length; i++)
            {
                ColorShapePair pair = predef_sequences[i];
                foreach (string point in pairs[i].Split(';'))
                {
                    string[] xy = point.Split(',');
                    SetPosition(int.Parse(xy[0]), int.Parse(xy[1]), PositionType.ColorSource, pair.color, pair.shape);
                }
            }
        }

        public List<MapPosition> GetColorSourceByPair(int i)
        {
            ColorShapePair pair = predef_sequences[i];
            List<MapPosition> ret = new List<MapPosition>();
            foreach (MapPosition pos in map)
            {
                // Type, colour and monster must all match. The scan follows row order, so results
                // come sorted by y, then x.
                if (pos.Type == PositionType.ColorSource && pos.Color == pair.color && pos.Shape == pair.shape)
                    ret.Add(pos);
            }
            return ret;
        }

        /// <summary>
        /// Turns every fill of the colour and monster back to blank and returns how many there
        /// were.
        /// </summary>
        public int RemoveAllFillsWithColorAndShape(PositionColor color, PositionShape shape)
        {
            int ret = 0;
            foreach (MapPosition pos in map)
            {
                if (pos.Type == PositionType.ColorFill && pos.Color == color && pos.Shape == shape)
                {
                    pos.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
                    ret++;
                }
            }
            return ret;
        }

        // Blanks the cells of a walked path; its sources stay.
        public void ClearGridPath(List<GameBlock> path)
        {
            foreach (GameBlock block in path)
            {
                MapPosition pos = GetPosition(block.grid_x, block.grid_y);
                if (pos.Type != PositionType.ColorSource)
                    pos.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
            }
        }

        /// <summary>
        /// The level string of the first colors pairs; each needs both of its sources.
        /// </summary>
        public string Export(int colors)
        {
            List<string> items = new List<string>();
            // Inside this method, colors is the int parameter, which hides the static colour
            // array.
            for (int i = 0; i < colors; i++)
            {
                List<MapPosition> ps = GetColorSourceByPair(i);
                // Takes the first two sources in row order, so an item can come out reordered:
                // importing "3,2;1,0" exports "1,0;3,2". A pair with fewer than two sources throws
                // at ps[1].
                items.Add(ps[0].PosX + "," + ps[0].PosY + ";" + ps[1].PosX + "," + ps[1].PosY);
            }
            return string.Join(" ", items.ToArray());
        }

        // Cells separated by "," and rows by ";".
        public string ExportForServer()
        {
            // A 2 by 1 grid with a Blue monster_barry source at (0,0) and a blank at (1,0) gives
            // ">|0_0,_|_".
            List<string> rows = new List<string>();
            for (int y = 0; y < map_height; y++)
            {
                List<string> cells = new List<string>();
                for (int x = 0; x < map_width; x++)
                    cells.Add(GetPosition(x, y).ToExportString());
                rows.Add(string.Join(",", cells.ToArray()));
            }
            return string.Join(";", rows.ToArray());
        }

        public bool HasBlanks()
        {
            foreach (MapPosition position in map)
            {
                if (position.Type == PositionType.Blank)
                    return true;
            }
            return false;
        }

        public void Print()
        {
            for (int y = 0; y < map_height; y++)
            {
                string row = string.Empty;
                for (int x = 0; x < map_width; x++)
                    row += GetPosition(x, y) + " ";
                Debug.Log(row);
            }
        }
    }
}
