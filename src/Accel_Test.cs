/*
 * Runs a one-minute tilt game in three states: 0 waits for Start, 1 plays, 2 shows the score.
 * OnGUI moves from 0 to 1, and Update moves from 1 to 2 after 60 seconds.
 */
using UnityEngine;
using System;

public class Accel_Test: MonoBehaviour {

	int internalState = 0;
	Rect screenSize;

	public SphericalScoreCollider innerRing, middleRing, outerRing;
	float sensV = 35.0F;
	float sensH = 35.0F;
	float smooth = 0.1F;
	float speedAc = 25;
	int score;

	Vector3 curAc;
	float GetAxisV;
	float GetAxisH;
	Vector3 zeroAc;
	float timer;

	public GUISkin skin;

	void Start(){
		zeroAc = Vector3.zero;
	}

	void OnGUI() {
		if (screenSize.width == 0)
		{
			screenSize = new Rect(0,0,Screen.width,Screen.height);
		}

		GUI.skin = skin;

		switch (internalState)
		{
		case 0:
			if (GUI.Button(new Rect((screenSize.width*0.5f)-(screenSize.width*0.2f*0.5f), (screenSize.height*0.5f)-(screenSize.height*0.125f*0.5f), screenSize.width*0.2f, screenSize.height*0.125f),"Start"))
			{
				internalState = 1;
			}
			break;

		case 1:
			// The elapsed time prints as hours:minutes:seconds:milliseconds, so 75.5 seconds shows
			// 00:01:15:500.
			TimeSpan t = TimeSpan.FromSeconds( timer );
			string iElapsedH = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}",
			                                 t.Hours, 
			                                 t.Minutes, 
			                                 t.Seconds, 
			                                 t.Milliseconds );
			
			GUI.Label (new Rect (10,10,250,100), iElapsedH);

			if(innerRing.score != 0)
			{
				GUI.Label (new Rect (10,100,250,30), "In inner ring");
			}
			
			if(middleRing.score != 0)
			{
				GUI.Label (new Rect (10,130,250,30), "In middle ring");
			}
			
			if(outerRing.score != 0)
			{
				GUI.Label (new Rect (10,160,250,30), "In outer ring");
			}
			break;

		case 2:
			GUI.Box(new Rect((screenSize.width*0.5f)-(screenSize.width*0.2f*0.5f), (screenSize.height*0.5f)-(screenSize.height*0.125f*0.5f), screenSize.width*0.2f, screenSize.height*0.125f),"Score = "+score);
			if (GUI.Button(new Rect((screenSize.width*0.5f)-(screenSize.width*0.2f*0.5f), (screenSize.height*0.5f)+(screenSize.height*0.125f*0.5f), screenSize.width*0.2f, screenSize.height*0.125f),"Continue"))
			{
				Application.LoadLevel ("MyZing_Screen");
			}

			break;
		}


	}
	
	void Update() {
		switch (internalState)
		{
		case 0:
			break;
			
		case 1:
			timer += Time.deltaTime;
			// Each frame the reading moves the fraction deltaTime/smooth toward the new value,
			// about 0.17 at 60 frames per second. zeroAc stays zero, so nothing is subtracted.
			curAc = Vector3.Lerp (curAc, Input.acceleration - zeroAc, Time.deltaTime / smooth);
			// With sensitivity 35, a smoothed tilt of 0.02 gives 0.7, and anything past about
			// 0.029 clamps to 1.
			GetAxisV = Mathf.Clamp (curAc.y * sensV, -1, 1);
			GetAxisH = Mathf.Clamp (curAc.x * sensH, -1, 1);

			Vector3 dir = new Vector3 (GetAxisH, 0, GetAxisV);
			GetComponent<Rigidbody> ().AddForce (dir * speedAc);

			if(timer >= 60)
			{
				internalState = 2;
			}

			// Ring scores are added every frame, so the total grows with frame rate. This runs
			// after the 60-second check, so the final frame still counts.
			score += innerRing.score + middleRing.score + outerRing.score;
			break;
		}

	}
}
