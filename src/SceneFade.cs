/*
 * Draws a full-screen fade overlay with a spinning waiting icon, and loads fadeScene once the
 * overlay is fully opaque. Nothing is drawn until start is set. The object is kept across the
 * load, OnLevelWasLoaded switches it to fading in, and it destroys itself once alpha falls to
 * zero.
 */
using UnityEngine;

public class SceneFade : MonoBehaviour {

	public bool start = false;
	
	public float fadeTime;
	public string fadeScene;
	
	public float alpha = 0;
	public Color fadeColor;
	
	public bool isFadeIn = false;

	public float startTime = 0;
	
	//Rotation variables
	Vector2 pivotPoint;
	float rotAngle = 0.0f;
	
	Texture waitingIcon;

	// Use this for initialization
	void Start () {
		waitingIcon = Resources.Load("waiting_symbol_cyan") as Texture;
	}
	
	void OnGUI () {
		
		if(!start) {
			return;
		}
		
		GUI.depth = 0;
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		
		// This one-pixel fadeColor texture is rebuilt on every GUI call and is stretched over the
		// screen only when no user background exists.
		Texture2D tex = new Texture2D(1,1);
		tex.SetPixel(0,0,fadeColor);
		tex.Apply();
		
		if(MCP.userInfo != null) {
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),	MCP.userInfo.background);
		} else {
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),	tex);
		}
		
		// The icon turns 110 degrees per second once startTime has passed or while a level loads.
		if(Time.time > startTime || Application.isLoadingLevel){
			pivotPoint = new Vector2(Screen.width * 0.5f, Screen.height * 0.55f);
			GUIUtility.RotateAroundPivot(rotAngle,pivotPoint);
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - Screen.width * 0.0375f ,Screen.height * 0.55f - Screen.width * 0.0375f, Screen.width * 0.075f, Screen.width * 0.075f), waitingIcon);
			rotAngle += 110f * Time.deltaTime;
		}
		if(isFadeIn){
			// Lerping toward just past the target, -0.01 or 1.01, lets alpha actually reach 0 or
			// 1, so the checks below can fire.
			alpha = Mathf.Lerp(alpha,-0.01f,(1.0f / fadeTime) * Time.deltaTime);
		}
		else{
			alpha = Mathf.Lerp(alpha,1.01f,(1.0f / fadeTime) * Time.deltaTime);
		}
		
		if(alpha >= 1 && !isFadeIn) {
			Application.LoadLevel(fadeScene);
			DontDestroyOnLoad(gameObject);
		} else if (alpha <= 0 && isFadeIn && !Application.isLoadingLevel) {
			Destroy(gameObject);
		}
	}
	
	void OnLevelWasLoaded (int level) {
		isFadeIn = true;
	}
}
