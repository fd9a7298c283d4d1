/*
 * Contract for being picked up at a 2D position with an incoming direction vector.
 */
using UnityEngine;

namespace Games.Synapse
{
    public interface IPickable
    {
        void PickUp(Vector2 position, Vector2 incomingDir);
    }
}
