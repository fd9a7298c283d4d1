/*
 * Signature for a distance estimate that takes integer x and y offsets.
 */
namespace EpPathFinding
{
    public delegate float HeuristicDelegate(int iDx, int iDy);
}
