/*
 * Contract for placing one decoration at a block position, using an mRandom source.
 */
using UnityEngine;

public interface IDecoration {

    void Decorate(int blockX, int blockY, int blockZ, mRandom random);
}
