/*
 * Contract for taking an integer damage amount at a 2D position from an incoming direction.
 */
using UnityEngine;

namespace Games.Synapse
{
    public interface IDamageable
    {
        void Damage(Vector2 position, Vector2 incomingDir, int damage);
    }
}
