/*
 * Contract for adding decorations across a given list of chunks.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IWorldDecorator {

    void GenerateWorldDecorations(List<Chunk> chunks);
}
