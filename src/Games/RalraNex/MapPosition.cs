/*
 * Holds one grid cell's coordinates with its type, colour and shape, and turns them into two text
 * forms: a display label of at most six characters, and an export token that encodes colour and
 * shape as numbers. The two static lookups map each listed enum value to 0–4 and return -1 for
 * anything else.
 */
using System;
using System.Security;

namespace Games.RalraNex
{
    /// <summary>
    /// One cell of a RalraNex grid: its coordinates plus type, colour and shape.
    /// </summary>
    public class MapPosition
    {
        /// <summary>
        /// Only the two-argument constructor sets the coordinates; the empty constructor leaves
        /// them 0 and the enums at their default values.
        /// </summary>
        public int PosX;
        public int PosY;
        public PositionType Type;
        public PositionColor Color;
        public PositionShape Shape;

        public MapPosition()
        {

        }

        public MapPosition(int x, int y)
        {
            PosX = x;
            PosY = y;
        }

        public void SetType(PositionType t, PositionColor c, PositionShape s)
        {
            Type = t;
            Color = c;
            Shape = s;
        }

        public override string ToString()
        {
            // A type the switch does not list leaves the label empty, so ToString returns "".
            string message = string.Empty;

            switch (Type)
            {
                case PositionType.Blank:
                    message = "Blank0";
                    break;
                case PositionType.ColorFill:
                    // The enum name is padded with spaces, so " Blue " is exactly six characters,
                    // while " Magenta " is nine and is cut below to " Magen".
                    message = " " + Color + " ";
                    break;
                case PositionType.ColorSource:
                    message = "->" + Color;
                    break;
            }

            if (message.Length > 6)
            {
                return message.Substring(0, 6);
            }

            return message;
        }

        public string ToExportString()
        {
            string message = string.Empty;
            switch (Type)
            {
                case PositionType.Blank:
                    // Blank cells return early, with no colour or shape numbers.
                    return "_|_";
                case PositionType.ColorSource:
                    message = ">|";
                    break;
                case PositionType.ColorFill:
                    message = "=|";
                    break;
            }
            // Example: ColorSource, Green, Square gives ">|1_3". An unlisted type has no prefix
            // and gives "1_3", and an unlisted colour gives "=|-1_0".
            return message + GetNumberForColor(this.Color) + "_" + GetNumberForShape(this.Shape );
        }

        public static int GetNumberForShape(PositionShape shape)
        {
            switch (shape)
            {
                case PositionShape.Circle:
                    return 0;
                case PositionShape.Hexagon:
                    return 1;
                case PositionShape.Pentagon:
                    return 2;
                case PositionShape.Square:
                    return 3;
                case PositionShape.Star:
                    return 4;
            }
            return -1;
        }

        public static int GetNumberForColor(PositionColor color)
        {
            switch (color )
            {
                case PositionColor.Blue:
                    return 0;
                case PositionColor.Green:
                    return 1;
                case PositionColor.Magenta:
                    return 2;
                case PositionColor.Orange:
                    return 3;
                case PositionColor.Purple:
                    return 4;
            }
            return -1;
        }
    }
}
