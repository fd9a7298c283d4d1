using UnityEngine;

public class AnimatedTexture : MonoBehaviour
{
    public int rowNumber;  // Zero indexed row
    public int colNumber;  // Zero indexed column
    Vector2 offset;

    public int colCount = 4;
    public int rowCount = 4;
    /// <summary>
    /// Only the first totalCells cells play, so the default runs one row of the 4x4 grid. A zero
    /// here or in colCount makes the modulo throw.
    /// </summary>
    public int totalCells = 4;
    public int fps = 10;

    void Update()
    {
         SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        // Calculate index
        int index = (int)(Time.time * fps);
        // Repeat when exhausting all cells
        index %= totalCells;
        
        // Size of every cell
        float sizeX = 1.0f / colCount;
        float sizeY = 1.0f / rowCount;
        Vector2 uv = new Vector2(sizeX, sizeY);

        // Split into horizontal and vertical index
        var uIndex = index % colCount;
        // e.g. fps 10 at 2.35 s gives index 23, and 23 % 4 = 3, so uIndex 3 and vIndex 0.
        var vIndex = index / colCount;

        // Build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        float offsetX = (uIndex + colNumber) * uv.x;
        // With rowCount 4, row 0 gets offset 0.75, the top quarter.
        float offsetY = (1.0f - uv.y) - (vIndex + rowNumber) * uv.y;
        
        var offset = new Vector2(offsetX, offsetY);
       
        // material gives this renderer its own copy, so others sharing the asset don't animate.
        GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale  ("_MainTex", new Vector2(sizeX, sizeY));
    }
}
