using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

    public Texture2D canvasTex;
    public float brushWidth = 1f;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. GetPoint and
    /// GetVelocity read points[0] to points[3], so the array needs at least four entries.
    /// </summary>
    public void Reset()
    {
        points = new[]
        {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
    }

    public Vector3 GetPoint (float t) {
        return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity(float t)
    {
        // The derivative is a direction. TransformPoint adds the translation, and subtracting
        // transform.position removes it again, leaving only rotation and scale applied.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    // Paint a square brush of brushWidth around a pixel
    void BrushSquare(int x, int y, Color col)
    {
        canvasTex.SetPixel(x, y, col);

        // A brushWidth of 3 covers x-2 to x+2 and y-2 to y+2, a 5x5 square. Below 1, only the
        // centre pixel is set.
        for (int i = 0; i < (int)brushWidth; i++)
        {
            for (int j = 0; j < (int)brushWidth; j++)
            {
                canvasTex.SetPixel(x + i, y + j, col); //top right
                canvasTex.SetPixel(x + i, y - j, col); //bottom right
                canvasTex.SetPixel(x - i, y + j, col); //top left
                canvasTex.SetPixel(x - i, y - j, col); //bottom left
            }
        }
    }

    /* Draw a line between two normalized points. Where origin [x,y] = [0, 0]
     * and [end.x,end.y] = [1,1]. Meaning [0.5, 0.5] will be center of the canvasTex.      
     */
    void BrushPointToPoint(Vector2 start, Vector2 end, Color col)
    {
        // A point at exactly (0, 0) counts as unset, so a stroke cannot start at the origin.
        if (start == Vector2.zero) return; //don't draw when start point is not yet defined.

        if (end == Vector2.zero) end = start;

        float xDir = end.x - start.x;
        float yDir = end.y - start.y;

        // Always 100 stamps, at 0% to 99% of the way, whatever the line length.
        for (int i = 0; i < 100; i++)
        {
            Vector2 pos = start;
            pos.x += (xDir / 100f) * i;
            pos.y += (yDir / 100f) * i;

            pos.x *= canvasTex.width; //normalized to pixel.
            pos.y *= canvasTex.height;

            BrushSquare((int) pos.x, (int) pos.y, col);
        }

        // One Apply after all stamps uploads the texture once instead of per pixel.
        canvasTex.Apply();
    }

}
