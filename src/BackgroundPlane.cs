using UnityEngine;

/// <summary>
/// Put on a camera: gives it a child plane named "BackgroundPlane" far in front of it that shows
/// the user's background texture, so the camera still draws the theme while a scene loads.
/// </summary>
public class BackgroundPlane : MonoBehaviour
{
	void Awake()
	{
		GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		plane.name = "BackgroundPlane";
		plane.transform.parent = transform;
		// A plane faces up; turned -90 degrees about X it faces back along the camera's view.
		plane.transform.localPosition = new Vector3(0f, 0f, 50f);
		plane.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		plane.transform.localScale = new Vector3(10f, 1f, 10f);

		if(MCP.userInfo != null && MCP.userInfo.background != null)
		{
			plane.GetComponent<Renderer>().material.mainTexture = MCP.userInfo.background;
		}
	}
}
