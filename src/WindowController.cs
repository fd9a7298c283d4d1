/*
 * Swings a window open and snaps it shut; callers poll each method every frame until it returns
 * true.
 */
using UnityEngine;

public class WindowController : MonoBehaviour {
	
	public enum WindowState { open, closed, }
	public WindowState windowState;
	
	private float degrees;
	public float closeTimer;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Grows the y component by 0.35 per second, with w derived to keep unit length; y reaching 1
	/// takes about 2.9 seconds.
	/// </summary>
	public bool DoAnimation() {
		if(transform.localRotation.y < 1.0f) {
			degrees += Time.deltaTime * 0.35f;	
			transform.localRotation = new Quaternion(transform.localRotation.x, degrees, transform.localRotation.z, Mathf.Sqrt(Mathf.Max(0f, 1f - degrees * degrees)));
		}
		else {
			degrees = 90;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Waits 0.75 seconds of calls, then resets the rotation.
	/// </summary>
	public bool CloseWindow() {
		if(closeTimer < 0.75f) {
			closeTimer += Time.deltaTime;	
		}
		else {
			transform.localRotation = Quaternion.identity;
			return true;
		}
		
		return false;
	}
}
