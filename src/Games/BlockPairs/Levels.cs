/*
 * Builds the level tables of the block-pairs game in code. GameManager creates one instance in
 * Awake. LoadLevel uses levels_medium for difficulty 1, levels_hard for 2 and levels_easy for any
 * other value, then reads entry number - 1 of that list.
 */
using System.Collections.Generic;

namespace Games.BlockPairs
{
    /// <summary>
    /// The level lists of every difficulty. A shaped level must use one of the block counts that
    /// GameGrid knows for that shape, and no level may use more than 36 blocks (18 cube types).
    /// </summary>
    public class Levels
    {
        /// <summary>
        /// Used for difficulty 0, and for any difficulty that is neither 1 nor 2. Each entry passes
        /// 0 as its third argument.
        /// </summary>
        public List<BlockPairsLevel> levels_easy;
        /// <summary>
        /// Used for difficulty 1. Each entry passes 1 as its third argument.
        /// </summary>
        public List<BlockPairsLevel> levels_medium;
        /// <summary>
        /// Used for difficulty 2. Each entry passes 2 as its third argument.
        /// </summary>
        public List<BlockPairsLevel> levels_hard;

        /// <summary>
        /// Every list is filled here, so all three are non-null once the constructor returns.
        /// </summary>
        public Levels()
        {
            // Each list holds 11 levels, so valid 1-based level numbers run from 1 to 11. Level 0
            // or 12 makes list[number - 1] throw. For example, StartGame(1, 3) loads
            // levels_medium[2], the 3, 6 hexagon level.
            levels_easy = new List<BlockPairsLevel> {
                new BlockPairsLevel(2, 2, 0, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(2, 3, 0, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(3, 2, 0, BlockPairsLevel.Shape.hexagon),
                new BlockPairsLevel(2, 4, 0, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(2, 4, 0, BlockPairsLevel.Shape.rhombus),
                new BlockPairsLevel(2, 5, 0, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(2, 5, 0, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(2, 5, 0, BlockPairsLevel.Shape.upArrow),
                new BlockPairsLevel(3, 4, 0, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(3, 4, 0, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(4, 4, 0, BlockPairsLevel.Shape.none)
            };
            // The order here is the order of the level numbers; inserting an entry renumbers every
            // level after it.
            levels_medium = new List<BlockPairsLevel> {
                new BlockPairsLevel(4, 4, 1, BlockPairsLevel.Shape.rhombus),
                new BlockPairsLevel(3, 6, 1, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(3, 6, 1, BlockPairsLevel.Shape.hexagon),
                new BlockPairsLevel(3, 6, 1, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(4, 5, 1, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(2, 11, 1, BlockPairsLevel.Shape.upArrow),
                new BlockPairsLevel(2, 11, 1, BlockPairsLevel.Shape.rightArrow),
                new BlockPairsLevel(4, 6, 1, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(4, 6, 1, BlockPairsLevel.Shape.rhombus),
                new BlockPairsLevel(4, 7, 1, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(4, 7, 1, BlockPairsLevel.Shape.z)
            };
            // Unlike the other lists, some entries here repeat an earlier entry exactly.
            levels_hard = new List<BlockPairsLevel> {
                new BlockPairsLevel(5, 6, 2, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(5, 6, 2, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(4, 8, 2, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(2, 17, 2, BlockPairsLevel.Shape.rightArrow),
                new BlockPairsLevel(6, 6, 2, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(6, 6, 2, BlockPairsLevel.Shape.hexagon),
                new BlockPairsLevel(4, 7, 2, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(5, 6, 2, BlockPairsLevel.Shape.z),
                new BlockPairsLevel(6, 6, 2, BlockPairsLevel.Shape.none),
                new BlockPairsLevel(6, 6, 2, BlockPairsLevel.Shape.hexagon),
                new BlockPairsLevel(2, 17, 2, BlockPairsLevel.Shape.rightArrow)
            };
        }
    }
}
