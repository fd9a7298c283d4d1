/*
 * Names three distance estimates: Manhattan, Euclidean and Chebyshev.
 */
namespace EpPathFinding
{
    public enum HeuristicMode
    {
        MANHATTAN, EUCLIDEAN, CHEBYSHEV
    }
}
