/*
 * Every frame, even in the editor, rewrites this object's 2D collider points from side length a
 * and scale threshold. The object's name picks one of three boundary lines; otherwise a
 * PolygonCollider2D gets a hexagon and any other object gets an edge along the hexagon's top.
 */
using UnityEngine;

// 在编辑模式下也会执行该脚本！
[ExecuteInEditMode]
public class FixCollider : MonoBehaviour {
	public float a;
    public float threshold;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// b is half a side, so b * height equals a * threshold * √3 / 2, the hexagon's
		// half-height.
		float b = a * 0.5f;
		float Sqrt3 = Mathf.Sqrt(3);
		float height = Sqrt3 * threshold;

		if (gameObject.name == "LeftBoundary")
		{
			EdgeCollider2D l = GetComponent<EdgeCollider2D>();
			Vector2[] points = new Vector2[2];
			// a为一个边长，threshold为全屏填充长度
			points[0] = new Vector2(-a * threshold, a * 22);
			points[1] = new Vector2(-a * threshold, -b * height);
			l.points = points;
		}
		else if (gameObject.name == "BotBoundary")
		{
			EdgeCollider2D l = GetComponent<EdgeCollider2D>();
			Vector2[] points = new Vector2[2];
			points[0] = new Vector2(-a * threshold, -b * height);
			// The right end is 16 * a * threshold, so with a = 1 and threshold = 1 the floor runs
			// from x = -1 to x = 16.
			points[1] = new Vector2(-a * threshold + 17 * (a * threshold), -b * height);
			l.points = points;
		}
		else if (gameObject.name == "RightBoundary")
		{
			EdgeCollider2D l = GetComponent<EdgeCollider2D>();
			Vector2[] points = new Vector2[2];
			points[0] = new Vector2(-a * threshold + 17 * (a * threshold), a * 22);
			points[1] = new Vector2(-a * threshold + 17 * (a * threshold), -b * height);
			l.points = points;
		}
		else if (GetComponent< PolygonCollider2D>() != null)
		{
            PolygonCollider2D l = GetComponent<PolygonCollider2D>();
			Vector2[] points = new Vector2[6];
			// Regular flat-topped hexagon with side a * threshold; for a = 1 and threshold = 1 the
			// vertices run clockwise from (0.5, 0.866) through (1, 0).
			points[0] = new Vector2(b * threshold, b * height);
			points[1] = new Vector2(a * threshold, 0 * threshold);
			points[2] = new Vector2(b * threshold, -b * height);
			points[3] = new Vector2(-b * threshold, -b * height);
			points[4] = new Vector2(-a * threshold, 0 * threshold);
			points[5] = new Vector2(-b * threshold, b * height);
			l.points = points;
		}
		else
		{
			EdgeCollider2D l = GetComponent<EdgeCollider2D>();
			Vector2[] points = new Vector2[2];
			points[0] = new Vector2(-b * threshold, b * height);
			points[1] = new Vector2(b * threshold, b * height);
			l.points = points;
		}
	}
}
