/*
 * Contract for reacting to a crossing at a 2D position with an incoming direction.
 */
using UnityEngine;

namespace Games.Synapse
{
    public interface ICrossable
    {
        void Cross(Vector2 position, Vector2 incomingDir);
    }
}
