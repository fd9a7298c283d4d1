namespace Games.BlockPairs
{
    /// <summary>
    /// Plain data for one level: the grid size, the difficulty (0 to 2) and the shape the blocks
    /// are laid out in. width * height is the number of blocks, two of each cube type.
    /// </summary>
    public class BlockPairsLevel
    {
        public enum Shape
        {
            none,
            hexagon,
            rhombus,
            upArrow,
            rightArrow,
            z
        }

        public int width;
        public int height;
        public int difficulty;
        public Shape shape;

        public BlockPairsLevel(int width, int height, int difficulty, Shape shape)
        {
            this.width = width;
            this.height = height;
            this.difficulty = difficulty;
            this.shape = shape;
        }

        public override string ToString()
        {
            return "[BlockPairsLevel] " + width + "x" + height + " " + shape;
        }
    }
}
