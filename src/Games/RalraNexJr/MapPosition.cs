namespace Games.RalraNexJr
{
    /// <summary>
    /// One cell of a RalraNexJr grid: its coordinates plus type, colour and monster.
    /// </summary>
    public class MapPosition
    {
        public int PosX;
        public int PosY;
        public PositionType Type;
        public PositionColor Color;
        public PositionShape Shape;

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
            switch (Type)
            {
                case PositionType.ColorFill:
                    return "=" + Color;
                case PositionType.ColorSource:
                    return ">" + Color;
            }
            return "_";
        }

        /// <summary>
        /// Blank is "_|_"; a source is "&gt;|" and a fill "=|", followed by colour code "_"
        /// monster code, the codes being the places in MSGrid's colour and monster lists.
        /// </summary>
        public string ToExportString()
        {
            switch (Type)
            {
                case PositionType.ColorSource:
                    return ">|" + MSGrid.ColorCode(Color) + "_" + MSGrid.ShapeCode(Shape);
                case PositionType.ColorFill:
                    return "=|" + MSGrid.ColorCode(Color) + "_" + MSGrid.ShapeCode(Shape);
            }
            return "_|_";
        }
    }
}
