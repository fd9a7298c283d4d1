using Games.RalraNexJr;

namespace Hive.Common
{
    /// <summary>
    /// The colour and monster that together name one pair of sources and the line joining them.
    /// </summary>
    public class ColorShapePair
    {
        public PositionColor color;
        public PositionShape shape;

        public ColorShapePair(PositionColor color, PositionShape shape)
        {
            this.color = color;
            this.shape = shape;
        }

        public override string ToString()
        {
            return color + "_" + shape;
        }
    }
}
