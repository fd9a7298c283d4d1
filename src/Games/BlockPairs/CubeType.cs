/*
 * Defines eighteen cube kinds, valued 0 for EIGHTBALL through 17 for TROPHY in declaration order.
 */
using UnityEngine;

namespace Games.BlockPairs
{
    public enum CubeType
    {
        /// <summary>
        /// Inserting or reordering members shifts every later value.
        /// </summary>
        EIGHTBALL,
        BADMINTON,
        BASKETBALL,
        BAT,
        BICYCLE,
        BOWLINGPIN,
        BOXING,
        CRICKET,
        FOOTBALL,
        GOLF,
        HELMET,
        RUGBY,
        RUNNING,
        SPORTSHIRT,
        STOPWATCH,
        TENNIS,
        TRAINER,
        TROPHY
    }
}
