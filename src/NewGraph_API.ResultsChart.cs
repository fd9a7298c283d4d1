/*
 * Draws one frame of an animated radial results chart with Unity's immediate-mode GUI. Thirteen
 * component circles sit around a central brain image, each with a target ring, a connector line
 * and a label, followed by a group legend, a working-memory score and a key. Animation progress
 * lives in static fields that each call advances by Time.deltaTime, in a chain: the brain fades
 * in, target rings grow one after another, then lines, score circles and counters, then label
 * colours, then gold rings for broken targets and finally a one-time target pop-up. Setting
 * restartWorkingMem makes the next call zero all of that progress so the sequence replays. Clicks
 * on circles, labels or the brain only fill the pop-up fields; nothing here shows the pop-up
 * itself.
 */
using UnityEngine;

public partial class NewGraph_API : MonoBehaviour
{
	/// <summary>
	/// Must run inside a GUI pass because it issues GUI draw and button calls. circlePositions and
	/// the selected feedback's ComponentList each need at least 13 entries, and circlePositions
	/// holds fractions of the panel size. When the selected entry's Insight_Number is not "0",
	/// selectedIndex must be at least 1, because the previous entry in groupData is read for its
	/// targets and scores.
	/// </summary>
	public static void DrawResults( Rect panelSize, Vector2[] circlePositions, float circleSize, Camera lineCam, int tmpVar, float tmpAngle, Vector2 tmpVec, NewInsightFeedback_Screen menuScreen, int selectedIndex, NewInsightFeedback_Screen.CurrentInsightData[] groupData, float[] benchmarkTargets)
	{
		// Centre of the brain image, at half the panel width and 47.5% of its height; the line
		// angles, the brain button and the working-memory text are all placed from it.
		Vector2 gizmoPos = new Vector2(panelSize.width*0.5f,panelSize.height*0.475f);

		Vector2[] circlePos = new Vector2[13];
		Vector2[] circleAngPos = new Vector2[13];
		Vector2[] labelPos = new Vector2[13];
		Vector2[] labelAngPos = new Vector2[13];
		Vector2[] gizmoAngPos = new Vector2[13];
		Vector2[] temp = new Vector2[13];
		Vector2[] temp2 = new Vector2[13];
		
		float[] lineAngle = new float[13];
		float[] labelAngle = new float[13];
		
		// Every rotation below is undone by assigning this matrix back, so later draws are not
		// left rotated.
		Matrix4x4 savedMatrix = GUI.matrix;
		// Store our current GUI matrix
		if(restartWorkingMem)
		{
			// One-shot reset: the flag is cleared here, so the zeroing happens on one call only
			// and later calls animate forward from zero.
			workingMemOffset = 0f;
			WorkingMemDynamic = 0.0f;
			restartWorkingMem = false;
			fadeWorkingMem = 0f;
			
			// Re-arms the single diagnostic log pass that runs in the component loop below.
			tempDebug = true;
			
			fadeBrain = 0f;
			fadeLines = 0f;
			for (int i = 0; i < 13; i++)
			{
				scoreOffset[i] = 0f;
				circleOffset[i] = 0f;
				targetCircleOffset[i] = 0f;
				fadeScore[i] = 0f;
				
				lineOffset[i] = 0f;
				
				exceededOffset[i] = 0f;
				
				// The broken/exceeded counters and the pop-up delay are shared by all components;
				// they are reset along with the per-component toggles so the counts start again
				// from zero.
				targetsExceeded = 0;
				targetsBroken = 0;
				
				targetPopUpDelay = 0f;
				// Re-arms the target pop-up, which fires at most once per reset.
				showTargetPopUp = true;
				
				toggleTargetExceeded[i] = false;
				
				togglTarget[i] = false;
			}
		}
		
		for (int i = 0; i < 13; i++)
		{
			
			// Converts fractional positions to pixels, e.g. (0.5, 0.1) on an 800x600 panel gives
			// (400, 60).
			circlePos[i] = new Vector2(panelSize.width*circlePositions[i].x,panelSize.height*circlePositions[i].y);
			circleAngPos[i] = new Vector2(panelSize.width*circlePositions[i].x,panelSize.height*circlePositions[i].y);
			
			temp[i] = circlePos[i] - gizmoPos;
			
			gizmoAngPos[i] = circlePos[i];
			
			temp2[i] = gizmoPos;
			
			// This point shares the circle's x and the centre's y, so C below is the horizontal
			// leg and D is the straight distance from centre to circle.
			labelAngPos[i] = new Vector2(circlePos[i].x,gizmoPos.y);
			// Angle of Lines
			float D_Squared = Mathf.Pow((temp2[i].x - gizmoAngPos[i].x),2) + Mathf.Pow((temp2[i].y - gizmoAngPos[i].y),2);
			float D = Mathf.Sqrt(D_Squared);
			
			float C_Squared = Mathf.Pow((labelAngPos[i].x - temp2[i].x),2) + Mathf.Pow((labelAngPos[i].y - temp2[i].y),2);
			float C = Mathf.Sqrt(C_Squared);
			
			if (i < 4)
			{
				// asin(C/D) is the angle off vertical in radians; 57.2957795 converts it to
				// degrees. Example: a circle 30 px right and 40 px above centre gives D = 50, C =
				// 30, asin(0.6) ≈ 36.87°, so the angle is about 126.87°.
				lineAngle[i] = Mathf.Asin(C/D)*57.2957795f+90;
			}
			
			else if (i>=10)
			{
				
				// Vector3.Angle is unsigned (0 to 180°), measured between the circle-to-centre
				// vector and the +x axis. A circle 40 px left and 30 px above centre gives c =
				// (40, 30) and about 36.87°.
				Vector3 c = new Vector3(gizmoPos.x-circlePos[i].x, gizmoPos.y-circlePos[i].y, 0);
				Vector3 d = new Vector3 (1,0,0);
				float angle = Vector3.Angle(c, d);
				lineAngle[i] = angle;
			}
		}
		
		
		// Indices 4 to 9 get no computed angle in the loop above; they use these fixed rotations
		// instead.
		lineAngle[4] = 195f;
		lineAngle[5] = 225f;
		lineAngle[6] = 260;
		lineAngle[7] = 290;
		lineAngle[8] = 315;
		lineAngle[9] = 345;
		
		
		// Angle of Labels
		
		labelPos[0] = new Vector2(panelSize.width*0.525f, panelSize.height*0.045f);
		// Labels 0 to 6 sit in the right half of the panel (x ≥ 0.525) and labels 7 to 12 in the
		// left half; the draw code below depends on this split.
		labelPos[1] = new Vector2(panelSize.width*0.65f, panelSize.height*0.1f);
		labelPos[2] = new Vector2(panelSize.width*0.725f, panelSize.height*0.2f);
		labelPos[3] = new Vector2(panelSize.width*0.775f, panelSize.height*0.375f);
		labelPos[4] = new Vector2(panelSize.width*0.77f, panelSize.height*0.675f);
		labelPos[5] = new Vector2(panelSize.width*0.7f, panelSize.height*0.8f);
		labelPos[6] = new Vector2(panelSize.width*0.575f, panelSize.height*0.8705f);
		
		labelPos[7] = new Vector2(panelSize.width*0.425f, panelSize.height*0.8705f);
		labelPos[8] = new Vector2(panelSize.width*0.31f, panelSize.height*0.775f);
		labelPos[9] = new Vector2(panelSize.width*0.24f, panelSize.height*0.675f);
		labelPos[10] = new Vector2(panelSize.width*0.225f, panelSize.height*0.35f);
		labelPos[11] = new Vector2(panelSize.width*0.28f, panelSize.height*0.2f);
		labelPos[12] = new Vector2(panelSize.width*0.365f, panelSize.height*0.1f);
		
		// Rotation, in degrees, of the short connector segment drawn at each label position.
		labelAngle[0] = 115f;
		labelAngle[1] = 127.5f;
		labelAngle[2] = 127.5f;
		labelAngle[3] = 127.5f;
		labelAngle[4] = -130.5f;
		labelAngle[5] = -130.5f;
		labelAngle[6] = -112.5f;
		labelAngle[7] = -72.5f;
		labelAngle[8] = -47.5f;
		labelAngle[9] = -62.5f;
		labelAngle[10] = 60;
		labelAngle[11] = 55;
		labelAngle[12] = 55;
		
		
		GUI.matrix = savedMatrix;
		
		Color resultsColor1 = PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group1Name);
		Color resultsColor2 = PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group2Name);
		Color resultsColor3 = PickResultsColour(groupData[selectedIndex].feedback[courseSelected].Group3Name);
		
		for (int i = 0; i < 13; i++)
		{
			// Score clamped to 10..100, then scaled to 0.1..1. A score of 5 gives 0.1 and 150
			// gives 1, so a circle never shrinks below a tenth of its full size from the score
			// alone.
			float scoreTotal = Mathf.Clamp((float)(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore),10,100)/100;
			
			float scoreBenchmarkTarget = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget;
			float scoreBenchmarkPreviousPot = 0f;
			// Only later insights read the previous entry's target, which is why selectedIndex
			// must be at least 1 there.
			if (groupData[selectedIndex].Insight_Number != "0")
			{
				scoreBenchmarkPreviousPot = groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].BenchmarkTarget;
			}
			
			float difference = 0f;
			if (groupData[selectedIndex].Insight_Number == "0")
			{
				// First insight: the gap is measured against the current target, so a score above
				// the target gives a negative gap and full size.
				difference = (scoreBenchmarkTarget - scoreTotal);
			}
			else
			{
				if (scoreTotal > scoreBenchmarkPreviousPot)
				{
					// Beating the previous target stores 1, which the next step maps to a
					// full-size factor.
					difference = 1;
				}
				else
				{
					difference = (scoreBenchmarkPreviousPot - scoreTotal);
				}
			}
			
			// Only a gap strictly between 0 and 1 shrinks the circle: a gap of 0.2 gives 1 -
			// 0.2*3.5 = 0.3; a negative or zero gap, or a beaten previous target, leaves the
			// factor at 1. A gap above about 0.286 holds the factor at 0.
			if (difference<1f && difference>0f)
			{
				difference = Mathf.Max(0f, 1f - ((difference)*3.5f));
			}
			else
			{
				difference = 1;
			}
			
			if (tempDebug == true)
			{
				// Logs each component once on the first pass after a reset; clearing the flag at
				// the last index stops further logging.
				Debug.Log ("score: " + scoreTotal + " Prev Pot: " + scoreBenchmarkPreviousPot + " Difference: " + difference);
				if (i == 12)
				{
					tempDebug = false;
				}
			}
			
			// The connector line only starts growing once this component's target ring is
			// complete.
			if (lineOffset[i] < 1f)
			{
				if (targetCircleOffset[i] >= 1f)
				{
					lineOffset[i] += 0.35f*Time.deltaTime;
				}
			}
			
			GUI.color = darkBlue;
			
			// Rotates about the circle centre so the line texture, drawn rightward from the
			// circle, points along lineAngle.
			GUIUtility.RotateAroundPivot(lineAngle[i], circleAngPos[i]);
			if(MenuScreen.isSideGizmoVisible == false)
			{
				// Line length grows with lineOffset up to 20% of panel width. Its thickness is 1%
				// of panel height, centred on the circle's y.
				GUI.DrawTexture(new Rect(circlePos[i].x-lineOffset[i]*0.5f,circlePos[i].y-panelSize.height*0.005f-lineOffset[i]*0.5f,panelSize.width*0.2f*lineOffset[i],panelSize.height*0.01f),labelLines);
			}
			GUI.matrix = savedMatrix;
			
			// Target Ring
			
			GUI.color = darkBlue;
			
			// Rings grow in a cascade: ring 0 waits until the brain has fully faded in, and each
			// later ring starts once the one before passes 0.2. At 0.35 per second, each ring
			// takes about 2.9 s, and the next one starts about 0.57 s after the previous.
			if (i == 0)
			{
				if (targetCircleOffset[i] < 1f)
				{
					if (fadeBrain >= 1f)
					{
						targetCircleOffset[i] += 0.35f*Time.deltaTime;
					}
				}
			}
			else
			{
				if (targetCircleOffset[i] < 1f)
				{
					if (targetCircleOffset[i-1] > 0.2f)
					{
						targetCircleOffset[i] += 0.35f*Time.deltaTime;
					}
				}
			}
			
			if (groupData[selectedIndex].Insight_Number =="0")
			{
				// Ring diameter is panel width × circleSize × target × progress, with width also
				// used for height so it stays round. Example: width 1000, circleSize 0.1, target
				// 0.8 and full progress give 80 px, with the rect offset 40 px up and left of the
				// centre.
				GUI.DrawTexture(new Rect(panelSize.width*circlePositions[i].x-panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]*0.5f,panelSize.height*circlePositions[i].y-panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]*0.5f,panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i],panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]),resultCircle);
			}
			
			else
			{
				// For later insights the ring shows the previous entry's target, so the new score
				// is judged against the earlier goal.
				GUI.DrawTexture(new Rect(panelSize.width*circlePositions[i].x-panelSize.width*circleSize*groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]*0.5f,panelSize.height*circlePositions[i].y-panelSize.width*circleSize*groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]*0.5f,panelSize.width*circleSize*groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i],panelSize.width*circleSize*groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].BenchmarkTarget*targetCircleOffset[i]),resultCircle);
				
				// Broken targets get an extra gold ring once the labels have faded in. It grows
				// until exceededOffset passes 1.1, and then that component counts as exceeded.
				if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BrokenTarget == true)
				{
					if (fadeLines >= 1f)
					{
						if (exceededOffset[i] < 1.1f)
						{
							
							// The toggles make each component add to targetsBroken and
							// targetsExceeded only once per reset, even though this runs every
							// frame.
							if (togglTarget[i] == false)
							{
								togglTarget[i] = true;
								targetsBroken += 1;
							}
							
							exceededOffset[i] += 0.35f*Time.deltaTime;
						}
						else
						{
							if (toggleTargetExceeded[i] == false)
							{
								toggleTargetExceeded[i] = true;
								targetsExceeded += 1;
							}
							
							// The delay is shared and advances once per finished component each
							// frame, so several finished components reach 1 sooner than the
							// single-component 5 s.
							if (targetPopUpDelay < 1f)
							{
								targetPopUpDelay += (0.2f*Time.deltaTime);
							}
							// The pop-up waits until every component that started a gold ring has
							// also finished it.
							if (targetsExceeded >= targetsBroken)
							{
								if (showTargetPopUp == true && targetPopUpDelay >= 1f)
								{
									targetPopUpLaunched = true;
									
									// Hands the selected entry and screen to the target pop-up
									// through static fields; showTargetPopUp then blocks a second
									// launch.
									popUpData = groupData[selectedIndex];
									menu = menuScreen;
									
									showTargetPopUp = false;
								}
							}
						}
						GUI.color = new Color(0.96f, 0.694f, 0.066f);
						// Unlike the grey ring for later insights, the gold ring is sized from the
						// current entry's target.
						GUI.DrawTexture(new Rect(panelSize.width*circlePositions[i].x-panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*exceededOffset[i]*0.5f,panelSize.height*circlePositions[i].y-panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*exceededOffset[i]*0.5f,panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*exceededOffset[i],panelSize.width*circleSize*groupData[selectedIndex].feedback[courseSelected].ComponentList[i].BenchmarkTarget*exceededOffset[i]),resultCircle);
					}
				}
			}
			
			
			// This sits inside the component loop, so it can advance up to thirteen times per
			// frame, about 2.6 per second, reaching full opacity in roughly 0.4 s once the last
			// score has finished counting.
			if (fadeLines < 1f)
			{
				if (scoreOffset[12] >= 1f)
				{
					fadeLines += (0.2f*Time.deltaTime);
				}
			}
			if(MenuScreen.isSideGizmoVisible == false)
			{	
				// Label colour follows the component's group ID (1 to 3), with alpha from
				// fadeLines. Any other ID keeps whatever colour was set last.
				if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 1)
				{
					GUI.color = new Color(resultsColor1.r,resultsColor1.g,resultsColor1.b,fadeLines);
				}
				else if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 2)
				{
					GUI.color = new Color(resultsColor2.r,resultsColor2.g,resultsColor2.b,fadeLines);
				}
				else if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 3)
				{
					GUI.color = new Color(resultsColor3.r,resultsColor3.g,resultsColor3.b,fadeLines);
				}
				
				// Right-side labels: the underline runs rightward from labelPos for the text width
				// plus 2% of panel width. The matrix is reset to identity for these draws and the
				// saved one restored afterwards.
				if (i < 7)
				{
					GUI.matrix = Matrix4x4.identity;
					
					if(i == 1)
					{
						// Indices 1, 2, 5 and 6 get pixel-level nudges so their underlines meet
						// their connector segments.
						GUI.DrawTexture(new Rect(labelPos[i].x-panelSize.width*0.001f,labelPos[i].y-panelSize.height*0.001f,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else if(i == 2)
					{
						GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y-panelSize.height*0.001f,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else if(i == 5)
					{
						GUI.DrawTexture(new Rect(labelPos[i].x+(panelSize.width*0.002f),labelPos[i].y-panelSize.height*0.001f,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else if(i == 6)
					{
						GUI.DrawTexture(new Rect(labelPos[i].x+(panelSize.width*0.002f),labelPos[i].y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else
					{
						GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					
					GUI.matrix = savedMatrix;
				}
				else
				{
					// Horizontal Lines - Labels
					
					GUI.matrix = Matrix4x4.identity;
					
					// Left-side labels are rotated 180° about labelPos, so the same rect extends
					// leftward from the label point.
					GUIUtility.RotateAroundPivot(-180, labelPos[i]);
					
					if(i == 8)
					{
						GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y-panelSize.height*0.001f,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else if(i == 12)
					{
						GUI.DrawTexture(new Rect(labelPos[i].x+(panelSize.width*0.003f),labelPos[i].y-panelSize.height*0.002f,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					else
					{
						GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f),2),labelLines,ScaleMode.StretchToFill);
					}
					
					GUI.matrix = savedMatrix;
				}
				
				GUI.matrix = Matrix4x4.identity;
				
				// The connector segment is 5% of panel width for indices 3 and 8 and 6% for the
				// others. It is rotated by labelAngle about labelPos.
				GUIUtility.RotateAroundPivot(labelAngle[i], labelPos[i]);
				
				if(i == 8)
				{
					GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y,panelSize.width*0.05f,2),labelLines);
				}
				else if(i == 3)
				{
					GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y,panelSize.width*0.05f,2),labelLines);
				}
				else
				{
					GUI.DrawTexture(new Rect(labelPos[i].x,labelPos[i].y,panelSize.width*0.06f,2),labelLines);
				}
				
				GUI.matrix = savedMatrix;
				
				if (i < 7)
				{
					// The x terms reduce to labelPos.x + 2% of width, so the text ends flush with
					// the underline's outer end. Its y sits the text height plus 2 px above the
					// underline.
					GUI.Label (new Rect(labelPos[i].x + GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f) - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x ,labelPos[i].y - 2 - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x),groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames,"SmallLabelLeft");
				}
				else
				{
					// Mirror of the right-side case: the text spans from labelPos.x − textWidth −
					// 2% of width to labelPos.x − 2% of width, matching the leftward underline.
					GUI.Label (new Rect(labelPos[i].x - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x - (panelSize.width*0.02f),labelPos[i].y - 2 - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x),groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames,"SmallLabelLeft");
				}
			}
			
			// Circle
			if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 1)
			{
				GUI.color = resultsColor1;
			}
			else if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 2)
			{
				GUI.color = resultsColor2;
			}
			else if (groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentGroupIDint == 3)
			{
				GUI.color = resultsColor3;
			}
			
			// The score circle grows only after its target ring is complete.
			if (circleOffset[i] < 1f)
			{
				if (targetCircleOffset[i] >= 1f)
				{
					circleOffset[i] += 0.35f*Time.deltaTime;
				}
			}
			
			// Diameter is width × circleSize × scoreTotal × difference × progress. Example: width
			// 1000, circleSize 0.1 and a score of 60 give 60 px; with a 0.2 gap the factor of 0.3
			// gives 18 px.
			GUI.DrawTexture(new Rect(panelSize.width*circlePositions[i].x-panelSize.width*circleSize*scoreTotal*difference*circleOffset[i]*0.5f,panelSize.height*circlePositions[i].y-panelSize.width*circleSize*scoreTotal*difference*circleOffset[i]*0.5f,panelSize.width*circleSize*scoreTotal*difference*circleOffset[i],panelSize.width*circleSize*scoreTotal*difference*circleOffset[i]),resultCircle);
			
			
			GUI.color = Color.white;
			
			// Score Number
			if (groupData[selectedIndex].Insight_Number == "0")
			{
				// Counts up from 0 as scoreOffset rises. A score of 50 shows floor(50 × 8.765 ×
				// 0.5) = 219 halfway through and 438 at the end. scoreDynamic keeps the unscaled
				// count alongside.
				scoreDynamic[i] = Mathf.Floor((float)((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore*scoreOffset[i]));
				displayScoreDynamic[i] = Mathf.Floor((float)((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f*scoreOffset[i]));
				
				if (scoreOffset[i] < 1f)
				{
					if (targetCircleOffset[i] >= 1f)
					{
						scoreOffset[i] += 0.35f*Time.deltaTime;
					}
				}
				if (fadeScore[i] < 1f)
				{
					if (targetCircleOffset[i] >= 1f)
					{
						fadeScore[i] += 0.35f*Time.deltaTime;
					}
				}
				GUI.color = new Color(Color.white.r,Color.white.g,Color.white.b,fadeScore[i]);
				
				GUI.Label(new Rect(circlePos[i].x-GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).x*0.5f,circlePos[i].y-GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).y*0.5f,GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).x,GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).y),displayScoreDynamic[i].ToString("0"));
			}
			
			// Second insight onwards: start from the previous score and count up to the new one if it is higher
			else
			{
				if (fadeScore[i] < 1f)
				{
					if (targetCircleOffset[i] >= 1f)
					{
						fadeScore[i] += 0.35f*Time.deltaTime;
					}
				}
				GUI.color = new Color(Color.white.r,Color.white.g,Color.white.b,fadeScore[i]);
				
				// Starts from the previous entry's scaled score and switches to counting the new
				// one only when the new score is higher and the count has passed the old value.
				// Example: old 40 → 350 and new 50 → 438.25, so the number holds at 350 until
				// scoreOffset exceeds 0.8. A lower or equal new score keeps showing the old value.
				displayScoreDynamic[i] = Mathf.Floor((float)((float)groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f));
				
				if (((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f) >  ((float)groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f)
				    && ((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f*scoreOffset[i]) >  ((float)groupData[selectedIndex-1].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f))
				{
					displayScoreDynamic[i] = Mathf.Floor((float)((float)groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore*8.765f*scoreOffset[i]));
				}
				
				
				if (scoreOffset[i] < 1f)
				{
					if (targetCircleOffset[i] >= 1f)
					{
						scoreOffset[i] += 0.35f*Time.deltaTime;
					}
				}
				
				GUI.Label(new Rect(circlePos[i].x-GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).x*0.5f,circlePos[i].y-GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).y*0.5f,GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).x,GUI.skin.label.CalcSize(new GUIContent(displayScoreDynamic[i].ToString("0"))).y),displayScoreDynamic[i].ToString("0"));
			}
			
			// Component buttons exist only when no pop-up of any of the three kinds is open and
			// the tutorial is off. Once a click sets popUpLaunched, later components in the same
			// pass skip their buttons.
			if (popUpLaunched == false)
			{
				if (targetPopUpLaunched == false)
				{
					if (isBestsPopUpLaunched == false)
					{
						if(MCP.isTutorial == false)
						{
							// Hit area is a square 7% of panel width wide, starting 0.4 ×
							// circleSize × width above and left of the circle centre.
							if (menuScreen.DoButton(new Rect(circlePos[i].x-panelSize.width*circleSize*0.4f,circlePos[i].y-panelSize.width*circleSize*0.4f,panelSize.width*0.07f,panelSize.width*0.07f),string.Empty,"TransparentButton",true))
							{
								if(MCP.isTutorial == false)
								{
									popUpLaunched = true;
									popUptitle = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames;
									popUpText = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentDescription;
								}
							}
							
							if (i < 7)
							{
								// Same rect as the right-side label text, with the height set to
								// 1.1 × the text height so the whole label is clickable.
								if (menuScreen.DoButton(new Rect(labelPos[i].x + GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x + (panelSize.width*0.02f) - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x ,labelPos[i].y - 2 - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y*1.1f),string.Empty,"TransparentButton",true))
								{
									if(MCP.isTutorial == false)
									{
										popUpLaunched = true;
										popUptitle = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames;
										popUpText = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentDescription;
									}
								}
							}
							else if (i >= 7)
							{
								if (menuScreen.DoButton(new Rect(labelPos[i].x - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x - (panelSize.width*0.02f),labelPos[i].y - 2 - GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).x,GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames)).y*1.1f),string.Empty,"TransparentButton",true))
								{
									if(MCP.isTutorial == false)
									{
										popUpLaunched = true;
										popUptitle = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentNames;
										popUpText = groupData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentDescription;
									}
								}
							}
						}
					}
				}
			}
		}
		
		if (popUpLaunched == false)
		{
			if(MCP.isTutorial == false)
			{
				// Hit area centred on the brain centre: 27.5% of panel width wide and 20% tall. It
				// checks only popUpLaunched and the tutorial flag.
				if (menuScreen.DoButton(new Rect(panelSize.width*0.5f-panelSize.width*0.275f/2, panelSize.height*0.475f-panelSize.width*0.2f/2,panelSize.width*0.275f,panelSize.width*0.2f),string.Empty,"TransparentButton",true))
				{
					if(MCP.isTutorial == false)
					{
						popUpLaunched = true;
						popUptitle = "Working Memory";
						popUpText = groupData[selectedIndex].WorkingMemoryDesc;
					}
				}
			}
		}
		
		// fadeBrain advances after the component loop, so ring 0, which waits for it, starts on
		// the call after the brain finishes fading in, about 2.9 s after a reset.
		if (fadeBrain < 1f)
		{
			fadeBrain += 0.35f*Time.deltaTime;
		}
		
		GUI.color = new Color(Color.white.r,Color.white.g,Color.white.b,fadeBrain);
		
		// Brain image centred on the brain centre, 35% × 27.5% of panel width, drawn with
		// fadeBrain as its alpha.
		GUI.DrawTexture(new Rect(panelSize.width*0.5f-panelSize.width*0.35f/2, panelSize.height*0.475f-panelSize.width*0.275f/2,panelSize.width*0.35f,panelSize.width*0.275f),resultBrain);
		
		
		// Group Labels
		GUI.color = resultsColor1;
		
		// Legend boxes sit in three corners: group 1 top-right, group 2 bottom-left and group 3
		// top-left. Each is 1.2 × the text width and 1.1 × the text height, tinted with its group
		// colour.
		GUI.Box(new Rect(panelSize.width*0.975f-GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).x*1.2f,panelSize.height*0.025f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).x*1.2f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).y*1.1f),string.Empty,"BoxCenterWhite");
		
		GUI.color = resultsColor2;
		
		GUI.Box(new Rect(panelSize.width*0.0175f,panelSize.height*0.975f-GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).y*1.1f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).x*1.2f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).y*1.1f),string.Empty,"BoxCenterWhite");
		
		GUI.color = resultsColor3;
		
		GUI.Box(new Rect(panelSize.width*0.0175f,panelSize.height*0.025f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group3Name)).x*1.2f,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group3Name)).y*1.1f),string.Empty,"BoxCenterWhite");
		
		GUI.color = Color.white;
		
		// Insetting by 0.1 × the text width centres the text inside the 1.2 × wide box. For
		// example, 100 px of text gets a 120 px box with 10 px on each side.
		GUI.Label(new Rect (panelSize.width*0.975f + (GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).x*0.1f) - GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).x*1.2f, panelSize.height*0.025f, GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).x,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group1Name)).y),groupData[selectedIndex].feedback[courseSelected].Group1Name);
		
		GUI.Label(new Rect (panelSize.width*0.0175f + (GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).x*0.1f) ,panelSize.height*0.975f - GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).y*1.1f, GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).x,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group2Name)).y),groupData[selectedIndex].feedback[courseSelected].Group2Name);
		
		GUI.Label(new Rect (panelSize.width*0.0175f + (GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group3Name)).x*0.1f), panelSize.height*0.025f, GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group3Name)).x,GUI.skin.label.CalcSize(new GUIContent(groupData[selectedIndex].feedback[courseSelected].Group3Name)).y),groupData[selectedIndex].feedback[courseSelected].Group3Name);
		
		// Working Memory
		GUI.color = darkBlue;
		
		if (groupData[selectedIndex].Insight_Number == "0")
		{
			// First insight: the working-memory score counts up from 0 in the same way as the
			// component scores.
			WorkingMemDynamic = Mathf.Floor((float)((float)groupData[selectedIndex].WorkingMemoryScore*8.765f*workingMemOffset));
			
			if (workingMemOffset < 1f)
			{
				workingMemOffset += 0.35f*Time.deltaTime;
			}
		}
		
		else
		{
			// Later insights first fade the number in while it shows the previous entry's value.
			// workingMemOffset only starts advancing after the fade completes.
			GUI.color = new Color(darkBlue.r, darkBlue.g, darkBlue.b, fadeWorkingMem);
			
			if (fadeWorkingMem < 1f)
			{
				
				fadeWorkingMem += 0.35f*Time.deltaTime;
				
				WorkingMemDynamic = Mathf.Floor((float)((float)groupData[selectedIndex-1].WorkingMemoryScore*8.765f));
				
			}
			
			else
			{
				
				// The same rule as the component scores: count the new value only when it is
				// higher and the count has passed the old one; otherwise the previous value set
				// during the fade stays shown.
				if (((float)groupData[selectedIndex].WorkingMemoryScore*8.765f) > ((float)groupData[selectedIndex-1].WorkingMemoryScore*8.765f)
				    && ((float)groupData[selectedIndex].WorkingMemoryScore*8.765f*workingMemOffset) > ((float)groupData[selectedIndex-1].WorkingMemoryScore*8.765f))
				{
					WorkingMemDynamic = Mathf.Floor((float)((float)groupData[selectedIndex].WorkingMemoryScore*8.765f*workingMemOffset));
				}
				
				if (workingMemOffset < 1f)
				{
					workingMemOffset += 0.35f*Time.deltaTime;
				}
			}
		}
		
		// The "Working Memory" caption is centred on the brain centre.
		GUI.Label(new Rect (gizmoPos.x - GUI.skin.label.CalcSize(new GUIContent("Working Memory")).x*0.5f, gizmoPos.y - GUI.skin.label.CalcSize(new GUIContent("Working Memory")).y*0.5f, GUI.skin.label.CalcSize(new GUIContent("Working Memory")).x, GUI.skin.label.CalcSize(new GUIContent("Working Memory")).y),"Working Memory");
		
		
		// The number's bottom edge sits on the brain centre's y, so it appears above the centre
		// line.
		GUI.Label (new Rect(gizmoPos.x - GUI.skin.GetStyle("WorkingMemoryLabel").CalcSize (new GUIContent (WorkingMemDynamic.ToString("F0"))).x*0.5f, gizmoPos.y - GUI.skin.GetStyle("WorkingMemoryLabel").CalcSize (new GUIContent (WorkingMemDynamic.ToString("F0"))).y, GUI.skin.GetStyle("WorkingMemoryLabel").CalcSize (new GUIContent (WorkingMemDynamic.ToString("F0"))).x, GUI.skin.GetStyle("WorkingMemoryLabel").CalcSize (new GUIContent (WorkingMemDynamic.ToString("F0"))).y), WorkingMemDynamic.ToString("F0"),"WorkingMemoryLabel");
		GUI.color = Color.white;
		
		// Key texture, a square 10% of panel width, placed at 85% of panel height just left of the
		// right-aligned " Current Score " text.
		GUI.DrawTexture(new Rect(panelSize.width*0.975f-GUI.skin.label.CalcSize(new GUIContent(" Current Score "))	.x - panelSize.width*0.1f, panelSize.height*0.85f, panelSize.width*0.1f, panelSize.width*0.1f),resultKey);
		
		GUI.color = darkBlue;
		
		GUI.Label(new Rect (panelSize.width*0.975f-GUI.skin.label.CalcSize(new GUIContent(" Current Score "))	.x, panelSize.height*0.85f+panelSize.width*0.03f, GUI.skin.label.CalcSize(new GUIContent(" Current Score "))	.x, GUI.skin.label.CalcSize(new GUIContent(" Current Score "))	.y), " Current Score ");
		
		// " Current Target " sits left of the key. The extra 1% of width over the key's size
		// leaves a gap between them.
		GUI.Label(new Rect (panelSize.width*0.975f-GUI.skin.label.CalcSize(new GUIContent(" Current Score "))	.x - GUI.skin.label.CalcSize(new GUIContent(" Current Target "))	.x - panelSize.width*0.11f, panelSize.height*0.85f+panelSize.width*0.0275f, GUI.skin.label.CalcSize(new GUIContent(" Current Target "))	.x, GUI.skin.label.CalcSize(new GUIContent(" Current Target "))	.y), " Current Target ");
		
		GUI.color = Color.white;
	}
}
