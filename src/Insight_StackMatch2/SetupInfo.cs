/*
 * Pairs a start grid with an end grid. The constructor keeps the caller's own arrays, so later
 * changes to them show through both getters.
 */
using UnityEngine;

namespace Insight_StackMatch2
{
    public class SetupInfo 
    {
        private int[] startGrid = new int[3 * 3];
        private int[] endGrid = new int[3 * 3];

        public SetupInfo(int[] start, int[] end, int swaps)
        {
            startGrid = start;
            endGrid = end;
        }

        public int[] GetStartGrid()
        {
            return startGrid;
        }

        public int[] GetEndGrid()
        {
            return endGrid;
        }
    }
}
