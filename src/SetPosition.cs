/*
 * In the editor outside play mode, places the object every frame at hex-grid cell (x, y): each x
 * step is 1.5 radii and each y step half a radius times √3. With radius 1, cell (2, 1) lands at
 * (3, 0.866).
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetPosition : MonoBehaviour
{
	public SetPosition ()
	{
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		if (!Application.isPlaying) {
			float num = Mathf.Sqrt (3.0f);
			this.transform.position = new Vector2 ((float)this.x * (this.longestHexagonRadius * 0.5f * num) * num, (float)this.y * (this.longestHexagonRadius * 0.5f * num));
		}
	}

	public int x;
	public int y;
	public float longestHexagonRadius;
}
