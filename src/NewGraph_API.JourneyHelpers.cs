/*
 * Static helpers for the journey graph screen. They project a potential score, build one
 * LineRenderer path per component and draw the side labels, group toggle buttons, compliance
 * percentages and popups with Unity's immediate-mode GUI, then destroy the line holders on
 * clean-up. The journeyState flags flipped by UpdateJourneyToggles are read by DrawGraphLabels,
 * which hides or shows each group's rows and line renderers to match. Each component loop runs
 * over indices 0 to 12 of feedback[courseSelected].ComponentList, and courseSelected picks the
 * course entry throughout. DoPopUps draws whichever popups have their launch flags set, and
 * DoExceededPopUpBox clears its own flags when dismissed.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NewGraph_API : MonoBehaviour {

	/// <summary>
	/// Calculates the potential score for the individual component
	/// based on their insight score
	/// </summary>
	/// <returns>The potential score.</returns>
	public static float CalculatePotentialScore(float startValue)
	{
		// Only a startValue in the range above 0 up to 100 sets a divisor; anything else leaves 0
		// here, and the float division below then gives infinity or NaN instead of throwing.
		float _deltaScore = 0;

		// Exactly 100 uses a divisor of 1, so the gap term is 0 and the result is 1.0; every band
		// from just above 0 to below 100 uses 4.
		if (startValue == 100) 
		{
			_deltaScore = 1;
		}
		else if (startValue > 95 && startValue < 100) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 90 && startValue <= 95) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 85 && startValue <= 90) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 80 && startValue <= 85) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 75 && startValue <= 80) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 70 && startValue <= 75) 
		{
			_deltaScore = 4;
		}
		else if (startValue > 65 && startValue <= 70) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 60 && startValue <= 65) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 55 && startValue <= 60) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 50 && startValue <= 55) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 45 && startValue <= 50) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 40 && startValue <= 45) 
		{
			_deltaScore = 4;
		}
		else if (startValue > 35 && startValue <= 40) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 30 && startValue <= 35) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 25 && startValue <= 30) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 20 && startValue <= 25) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 15 && startValue <= 20) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 10 && startValue <= 15) 
		{
			_deltaScore = 4;
		}
		else if (startValue > 5 && startValue <= 10) 
		{
			_deltaScore = 4;
		} 
		else if (startValue > 0 && startValue <= 5) 
		{
			_deltaScore = 4;
		}

		// Closes a quarter of the remaining gap to 100: for 60, (100 - 60) / 4 + 60 = 70.
		float _potentialScore = (100 - startValue) / _deltaScore + startValue;

		// Scales to a 0 to 1 fraction, so the 60 example returns 0.7.
		_potentialScore = _potentialScore / 100;

		return _potentialScore;
	}

	/// <summary>
	/// Draw the labels for the graph side bars
	/// </summary>
	/// <param name="panelSize">Panel size.</param>
	/// <param name="data">Data.</param>
	/// <param name="nameColours">Name colours.</param>
	/// <param name="compGroups">Comp groups.</param>
	/// <param name="graphRect">Graph rect.</param>
	/// <param name="lineArray">Line array.</param>
	private static void DrawGraphLabels(Rect panelSize, NewInsightFeedback_Screen.CurrentInsightData data, Color[] nameColours, List<NewInsightFeedback_Screen.ComponentGroups> compGroups, Rect graphRect, Transform[,] lineArray, NewInsightFeedback_Screen.CurrentInsightData[] allData, NewInsightFeedback_Screen.CurrentInsightData[] sortedData, string isTrial, int selectedIndex){
		// The first label row sits 28.5% plus 4% of the graph height down; each enabled row then
		// adds 6.75%.
		float startHeight = graphRect.height * 0.285f + graphRect.height * 0.04f;

		int lineCount = 0;
		// Sets how many segment columns per component get shown or hidden. In trial mode this is
		// 6, the number of segments DrawJourneyLines builds there; otherwise it is selectedIndex,
		// the segment count of its other branch.
		lineCount = selectedIndex;

		if (isTrial == "1") {
			lineCount = 6;
		}

		//loop through all components
		for (int j = 0; j < 13; j++) {
			// Components whose ComponentGroupID is "Group 1" follow the Mindset toggle. Their
			// compGroups entry is set to match, and each line renderer in columns 0 to lineCount -
			// 1 is shown or hidden, skipping null slots. Because this runs before row j's label,
			// row j's enabled flag is settled before it is tested below.
			if (!journeyState.Mindset) {
				//ignore because disabled
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 1") {
						compGroups [k].enabled = false;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k, i].GetComponent<Renderer> ().enabled = false;
							}
						}
					}
				}
			} else {
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 1") {
						compGroups [k].enabled = true;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k, i].GetComponent<Renderer> ().enabled = true;
							}
						}
					}
				}
			}
			
			// Same rule for "Group 2" with the Rapport toggle.
			if (!journeyState.Rapport) {
				//ignore because disabled
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 2") {
						compGroups [k].enabled = false;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k,i].GetComponent<Renderer> ().enabled = false;
							}
						}
					}
				}
			} else {
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 2") {
						compGroups [k].enabled = true;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k,i].GetComponent<Renderer> ().enabled = true;
							}
						}
					}
				}
			}

			// Same rule for "Group 3" with the Differentiators toggle; components in any other
			// group keep whatever enabled flag they already had.
			if (!journeyState.Differentiators) {
				//ignore because disabled
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 3") {
						compGroups [k].enabled = false;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k,i].GetComponent<Renderer> ().enabled = false;
							}
						}
					}
				}
			} else {
				for (int k = 0; k < 13; k++) {
					if (data.feedback [courseSelected].ComponentList [k].ComponentGroupID == "Group 3") {
						compGroups [k].enabled = true;
						for (int i = 0; i < lineCount; i++) {
							if (lineArray [k, i] != null) {
								lineArray [k,i].GetComponent<Renderer> ().enabled = true;
							}
						}
					}
				}
			}

			// nameColours needs at least 13 entries, one per row.
			GUI.color = nameColours [j];

			int fSize = 0;
			// The style's font size is saved so it can be set to 1.4% of the screen width for
			// these labels and put back at the end of each row.
			int tempSize = GUI.skin.GetStyle ("SmallLabelLeftWhite").fontSize;
			GUI.skin.GetStyle ("SmallLabelLeftWhite").fontSize = (int) (Screen.width*0.014f);

			fSize = 0;
			// Names are read from the last sorted entry, or from entry 0 when there is only one.
			if(sortedData.Length > 1)
				fSize = sortedData.Length-1;

			// Disabled rows draw nothing and do not advance startHeight, so the remaining labels
			// close up.
			if(compGroups[j].enabled)
			{
				// Right-aligns the name to 20% of the panel width; measuring it with an extra "#"
				// leaves a one-character gap before the graph.
				GUI.Label (new Rect (panelSize.width * 0.2f - GUI.skin.GetStyle ("SmallLabelLeftWhite").CalcSize (new GUIContent (sortedData[fSize].feedback[courseSelected].ComponentList[j].ComponentNames + "#")).x, startHeight, GUI.skin.GetStyle ("SmallLabelLeftWhite").CalcSize (new GUIContent (sortedData[fSize].feedback[courseSelected].ComponentList[j].ComponentNames)).x, GUI.skin.GetStyle ("SmallLabelLeftWhite").CalcSize (new GUIContent (sortedData[fSize].feedback[courseSelected].ComponentList[j].ComponentNames)).y), sortedData[fSize].feedback[courseSelected].ComponentList[j].ComponentNames, "SmallLabelLeftWhite");
				
				startHeight += graphRect.height * 0.0675f;
			}

			GUI.skin.GetStyle ("SmallLabelLeftWhite").fontSize = tempSize;

		}
	}

	/// <summary>
	/// updates the toggles to do with the journey
	/// </summary>
	/// <param name="panelSize">Panel size.</param>
	/// <param name="menuScreen">Menu screen.</param>
	static void UpdateJourneyToggles (Rect panelSize, NewInsightFeedback_Screen menuScreen, Color outlineGrey, PotentialGroup group1, PotentialGroup group2, PotentialGroup group3)
	{
		GUI.color = outlineGrey;

		// Places the row so that the three buttons, each 1.2 times its label width, plus two gaps
		// of 1% of the panel end at 97.5% of the panel width: 0.985 - 0.03 leaves 0.955, and the
		// gaps add 0.02.
		float xPos = panelSize.width * 0.985f - panelSize.width * 0.03f - GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group1.name)).x * 1.2f 
			- GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group2.name)).x * 1.2f - GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group3.name)).x * 1.2f;

		// A toggle that is off draws at half alpha.
		if (!journeyState.Mindset) {
			GUI.color = new Color (1, 1, 1, 0.5f);
		} else {
			GUI.color = Color.white;
		}

		// While the bests popup is open no toggle buttons are drawn, so none can be clicked behind
		// it.
		if (!isBestsPopUpLaunched) 
		{

			// Clicks during the tutorial are ignored; otherwise a click flips the Mindset flag
			// that DrawGraphLabels reads.
			if(menuScreen.DoButton (new Rect(xPos, panelSize.height*0.025f, GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group1.name)).x * 1.2f, panelSize.height * 0.085f), group1.name, "MainButton", true) && !MCP.isTutorial)
			{
				if(!journeyState.Mindset)
				{
					journeyState.Mindset = true;
				}
				else
				{
					journeyState.Mindset = false;
				}
			}

			if (!journeyState.Rapport) {
				GUI.color = new Color (1, 1, 1, 0.5f);
			} else {
				GUI.color = Color.white;
			}

			// Moves past the first button plus a 1% gap; the third button is placed the same way.
			xPos += panelSize.width * 0.01f + GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group1.name)).x * 1.2f;

			if(menuScreen.DoButton (new Rect(xPos, panelSize.height*0.025f, GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group2.name)).x * 1.2f, panelSize.height * 0.085f), group2.name, "MainButton", true) && !MCP.isTutorial)
			{
				if(!journeyState.Rapport)
				{
					journeyState.Rapport = true;
				}
				else
				{
					journeyState.Rapport = false;
				}
			}

			if (!journeyState.Differentiators) {
				GUI.color = new Color (1, 1, 1, 0.5f);
			} else {
				GUI.color = Color.white;
			}

			xPos += panelSize.width * 0.01f + GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group2.name)).x * 1.2f;

			if(menuScreen.DoButton (new Rect(xPos, panelSize.height*0.025f, GUI.skin.GetStyle ("MainButton").CalcSize (new GUIContent (group3.name)).x * 1.2f, panelSize.height * 0.085f), group3.name, "MainButton", true) && !MCP.isTutorial)
			{
				if(!journeyState.Differentiators)
				{
					journeyState.Differentiators = true;
				}
				else
				{
					journeyState.Differentiators = false;
				}
			}

		}
		
	}

	/// <summary>
	/// Fills group with a name, description, ID, and a texture and colour chosen by groupName. It
	/// then finds which of the group's components scored highest and lowest, and how much each rose
	/// since the previous insight.
	/// </summary>
	public static PotentialGroup PickPotentialGroup(string groupName, string groupDesc, PotentialGroup group, NewInsightFeedback_Screen.CurrentInsightData data, string groupIDname, int groupID, NewInsightFeedback_Screen.CurrentInsightData[] allData, int selectedIndex){

		group.name = groupName;
		group.description = groupDesc;
		group.groupID = groupID;

		// Names are matched exactly, including "Syngery"; any unmatched name falls back to synTex
		// and lightBlue. The colours match PickResultsColour, so a change to one mapping belongs
		// in both.
		if(groupName == "Rapport")
		{
			Texture graphTexture = rapportTex;
			group.texture = graphTexture;
			group.color = lightBlue;
		}
		else if(groupName == "Differentiators")
		{
			Texture graphTexture = diffTex;
			group.texture = graphTexture;
			group.color = zingPurple;
		}
		else if(groupName == "Game Changers")
		{
			Texture graphTexture = gamechangerTex;
			group.texture = graphTexture;
			group.color = zingPurple;
		}
		else if(groupName == "Physicality")
		{
			Texture graphTexture = physTex;
			group.texture = graphTexture;
			group.color = zingPurple;
		}
		else if(groupName == "Mindset")
		{
			Texture graphTexture = mindsetTex;
			group.texture = graphTexture;
			group.color = zingRed;
		}
		else if(groupName == "Relationships")
		{
			Texture graphTexture = relTex;
			group.texture = graphTexture;
			group.color = lightBlue;
		}
		else if(groupName == "Sociability")
		{
			Texture graphTexture = sociaTex;
			group.texture = graphTexture;
			group.color = lightBlue;
		}
		else if(groupName == "Syngery")
		{
			Texture graphTexture = synTex;
			group.texture = graphTexture;
			group.color = lightBlue;
		}
		else if(groupName == "Transformers")
		{
			Texture graphTexture = transformTex;
			group.texture = graphTexture;
			group.color = zingPurple;
		}
		else if(groupName == "Enhancer")
		{
			Texture graphTexture = diffTex;
			group.texture = graphTexture;
			group.color = zingPurple;
		}
		else
		{
			Texture graphTexture = synTex;
			group.texture = graphTexture;
			group.color = lightBlue;
		}

		// A score of 0 doubles as "not found yet". A group with no matching components returns
		// both indices and scores as 0, and a score of 0 or below can never become the highest.
		group.highestScore = 0;
		group.lowestScore = 0;
		group.highestScoreIndex = 0;
		group.lowestScoreIndex = 0;

		//get the highest and lowest scoring components for their given group
		for(int i = 0; i < 13; i ++)
		{
			// Only components whose integer group ID equals groupID count.
			if(data.feedback[courseSelected].ComponentList[i].ComponentGroupIDint == groupID)
			{
				if(data.feedback[courseSelected].ComponentList[i].ComponentScore > group.highestScore)
				{
					group.highestScoreIndex = i;
					group.highestScore = (float)data.feedback[courseSelected].ComponentList[i].ComponentScore;

					// For insight "0" the change fields keep whatever the passed group held.
					// Otherwise the change compares allData at selectedIndex and selectedIndex -
					// 1, which needs selectedIndex to be at least 1.
					if(data.Insight_Number != "0")
					{
						group.highestScoreChange = (float)(allData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore - allData[selectedIndex-1].feedback[courseSelected].ComponentList[i].ComponentScore);

						// A drop counts as no change: a fall from 70 to 65 gives -5, which is
						// stored as 0.
						if(group.highestScoreChange < 0)
							group.highestScoreChange = 0;
					}
				}

				// lowestScore of 0 means unset, so the first member always takes it. Scores of 40,
				// 70 and 55 give a lowest of 40 at the first index and a highest of 70.
				if(data.feedback[courseSelected].ComponentList[i].ComponentScore < group.lowestScore || group.lowestScore == 0)
				{
					group.lowestScoreIndex = i;
					group.lowestScore = (float)data.feedback[courseSelected].ComponentList[i].ComponentScore;

					if(data.Insight_Number != "0")
					{
						group.lowestScoreChange = (float)(allData[selectedIndex].feedback[courseSelected].ComponentList[i].ComponentScore - allData[selectedIndex-1].feedback[courseSelected].ComponentList[i].ComponentScore);

						if(group.lowestScoreChange < 0)
							group.lowestScoreChange = 0;
					}
				}
			}
		}

		return group;
	}

	/// <summary>
	/// Uses the same name-to-colour rules as PickPotentialGroup, with lightBlue for unknown names;
	/// the empty Color is always replaced.
	/// </summary>
	static Color PickResultsColour (string groupName)
	{
		Color col = new Color ();
		if(groupName == "Rapport")
		{
			col = lightBlue;
		}
		else if(groupName == "Differentiators")
		{
			col = zingPurple;
		}
		else if(groupName == "Game Changers")
		{
			col = zingPurple;
		}
		else if(groupName == "Physicality")
		{
			col = zingPurple;
		}
		else if(groupName == "Mindset")
		{
			col = zingRed;
		}
		else if(groupName == "Relationships")
		{
			col = lightBlue;
		}
		else if(groupName == "Sociability")
		{
			col = lightBlue;
		}
		else if(groupName == "Syngery")
		{
			col = lightBlue;
		}
		else if(groupName == "Transformers")
		{
			col = zingPurple;
		}
		else if(groupName == "Enhancer")
		{
			col = zingPurple;
		}
		else
		{
			col = lightBlue;
		}

		return col;
	}

	/// <summary>
	/// Builds one holder GameObject per component under lineParent. Each holder gets two-point
	/// LineRenderer segments on layer 13 that step right by 11.5% of the camera's visible width,
	/// starting 27% of that width left of centre.
	/// </summary>
	static void DrawJourneyLines(Rect panelSize, Transform lineParent, NewInsightFeedback_Screen.CurrentInsightData[] sortedData, string isTrial, int selectedIndex, Material[] lineMat, NewInsightFeedback_Screen menuScreen){

		// Trial users get six segments per component, starting from the score at selectedIndex and
		// each rising by a random 0 to 0.4.
		if (isTrial == "1") {
			for (int j = 0; j < 13; j++) {
				
				// Maps the score to world height: 60 gives -3.5 + 3.15 = -0.35, and the clamp
				// keeps the result within -3.5 to 0.25.
				float startY = Mathf.Clamp ((float)(-3.5f + 0.0525f * sortedData [selectedIndex].feedback [courseSelected].ComponentList [j].ComponentScore), -3.5f, 0.25f); 

				float prevEndY = 0;

				// The world width of an orthographic view is twice its half-height times the
				// screen aspect ratio.
				float screenWidth = Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
				float dist = screenWidth * 0.115f;

				float tempOffset = screenWidth * -0.27f;

				GameObject lineHolder = new GameObject ();
				lineHolder.name = "Line Holder " + j;
				lineHolder.transform.parent = lineParent;

				// Material j takes the texture loaded from "Graphs/lineColour" + j, so lineMat
				// needs 13 entries.
				lineMat [j].SetTexture ("_MainTex", Resources.Load ("Graphs/lineColour" + j) as Texture);

				for (int i = 0; i < 6; i++) {

					float add = Random.Range (0f, 0.4f);
					// Each segment starts where the previous one ended.
					prevEndY = startY;

					//prevent lines going off top of chart
					if (startY + add < 1.1f) {
						startY += add;
					}

					GameObject newLine = new GameObject ();
					LineRenderer lRend = newLine.AddComponent<LineRenderer> ();
					newLine.gameObject.layer = 13;
					
					newLine.transform.parent = lineHolder.transform;

					lRend.SetWidth (0.05f, 0.05f);
					lRend.SetVertexCount (2);
					lRend.material = lineMat [j];
					lRend.SetPosition (0, new Vector3 (tempOffset, prevEndY, 3f));
					tempOffset += dist;
					lRend.SetPosition (1, new Vector3 (tempOffset, startY, 3f));
					
					newLine.name = "Line " + i;
				}
			}
		} else {
			// Otherwise each component gets one segment per insight below selectedIndex, joining
			// the score of sorted insight i to that of insight i + 1.
			for (int j = 0; j < 13; j++) {

				float screenWidth = Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
				float dist = screenWidth * 0.115f;
				
				float tempOffset = screenWidth * -0.27f;
				
				GameObject lineHolder = new GameObject ();
				lineHolder.name = "Line Holder " + j;
				lineHolder.transform.parent = lineParent;
				
				lineMat [j].SetTexture ("_MainTex", Resources.Load ("Graphs/lineColour" + j) as Texture);

				for(int i = 0; i < selectedIndex; i ++)
				{
					// Scores are scaled by 0.8 and offset from -3.15: 50 gives -3.15 + 2.1 =
					// -1.05, and 100 gives 1.05, which is clamped to 0.75.
					float startY = Mathf.Clamp ((float)(-3.15f + 0.0525f * sortedData [i].feedback [courseSelected].ComponentList [j].ComponentScore * 0.8f), -3.5f, 0.75f); 
					
					float endY = startY;
					
					// With no next insight the segment stays flat at the current score.
					if(i+1 < sortedData.Length)
					{
						endY = Mathf.Clamp ((float)(-3.15f + 0.0525f * sortedData [i+1].feedback [courseSelected].ComponentList [j].ComponentScore * 0.8f), -3.5f, 0.75f); 
					}
					
					GameObject newLine = new GameObject ();
					LineRenderer lRend = newLine.AddComponent<LineRenderer> ();
					newLine.gameObject.layer = 13;
					
					newLine.transform.parent = lineHolder.transform;
					
					lRend.SetWidth (0.05f, 0.05f);
					lRend.SetVertexCount (2);
					lRend.material = lineMat [j];
					lRend.SetPosition (0, new Vector3 (tempOffset, startY, 3f));
					tempOffset += dist;
					lRend.SetPosition (1, new Vector3 (tempOffset, endY, 3f));
					
					// Only lines built in this branch get a MeshRenderer; trial lines do not.
					newLine.AddComponent<MeshRenderer> ();
					
					newLine.name = "Line " + i;

				}
			}
		}
	}

	/// <summary>
	/// Reports whether any entry in MCP.commitmentDataList falls on the given calendar day,
	/// returning true at the first match.
	/// </summary>
	static bool DataExistsForDay (System.DateTime day)
	{
		//loop through data to get info
		foreach (MCP.CommitmentData cData in MCP.commitmentDataList) {
			
			//ignore if null
			if (cData.date == null)
				continue;
			
			// Keeps the text before the first space, dropping any time part.
			string justDate = cData.date.Split (' ')[0];
			
			//replace for error in logging that uses '-'
			justDate = justDate.Replace('-', '/');
			
			// Because of the replace, either separator works; empty pieces from doubled separators
			// are dropped.
			string[] date = justDate.Split (new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
			
			try{
				// Fields are read in the order year, month, day.
				if(int.Parse(date[0]) == day.Year && int.Parse(date[1]) == day.Month && int.Parse(date[2]) == day.Day)
				{
					return true;
				}
			}catch(System.Exception e){
				// A parse failure or fewer than three fields on any entry logs and returns false
				// at once, so entries after it are not checked.
				Debug.Log(e);
				// This logs the fields that were found, however many there are.
				Debug.Log("Date fields: " + string.Join(", ", date));
				return false;
			}

		}

		return false;
	}

	/// <summary>
	/// Computes a percentage from how long ago the second-to-last insight was: 30 divided by the
	/// days elapsed, times 100, capped at 100 and rounded.
	/// </summary>
	static int GetCompliance(NewInsightFeedback_Screen.CurrentInsightData[] allData){

		// With fewer than two insights there is no entry to measure from, so 0 is returned.
		if(allData.Length < 2)
		{
			Debug.Log("Calling compliance from first insight or data is erroring");
			return 0;
		}

		//Remove 2 from length because of max index and the first insight is complete when you become a full member
		int index = allData.Length - 2;

		// The DateStamp has to be year-month-day separated by '-' before any space; other shapes
		// throw from the parse or the indexing.
		string[] stringDate = allData[index].DateStamp.Split(' ')[0].Split('-');

		System.DateTime checkInsightDate = new System.DateTime(int.Parse(stringDate[0]), int.Parse(stringDate[1]), int.Parse(stringDate[2]));

		float daysSinceInsight = (float)(System.DateTime.Today - checkInsightDate).TotalDays;

		// 60 days gives 50, and 20 days gives 150, capped to 100. On the insight's own day the
		// elapsed time is 0, the float division gives infinity and the cap returns 100.
		float result = (30f / daysSinceInsight) * 100f;

		if(result > 100f)
		{
			result = 100f;
		}


		return (int)Mathf.Round(result);

	}

	private static void DrawCompliance(Rect panelSize, float groupWidth, Color outlineGrey, NewInsightFeedback_Screen.CurrentInsightData[] allData){

		if (MCP.userInfo.isTrial == "1")
		{
			// Draws a "Compliance" row label, then one centred percentage per column, each column
			// groupWidth wide, starting at 20% of the panel width.
			float startPos = groupWidth;
			
			GUI.color = outlineGrey;
			
			// Right-aligned to 20% of the panel like the graph side labels, with "#" measured in
			// as a gap.
			GUI.Label (new Rect (panelSize.width * 0.2f - GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance#")).x, panelSize.height * 0.125f, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance")).x, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance")).y), "Compliance", "SmallLabelLeft");
			
			startPos = panelSize.width * 0.2f + groupWidth;
			
			// Trial users get six columns: the first from GetCompliance, the others from valArray.
			int[] valArray = new int[6] {100, 100, 100, 100, 100, 100 };
			
			for (int i = 0; i < 6; i ++) {
				
				if(i == 0)
				{
					int val = GetCompliance(allData);
					
					// Centres the text in the current column: startPos is the column's right edge,
					// so half the column width and half the text width are subtracted.
					GUI.Label (new Rect (startPos - groupWidth * 0.5f - GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).x * 0.5f, panelSize.height * 0.125f, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).x, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).y), val.ToString() + "%", "SmallLabelLeft");
					
					startPos += groupWidth;
				}
				else
				{
					if(setRandCompliance[i])
					{
						// Integer Random.Range excludes its upper bound, giving 80 to 99; clearing
						// the flag means a new value is drawn only when setRandCompliance[i] is
						// set again.
						valArray[i] = Random.Range(80, 100);
						setRandCompliance[i] = false;
					}
					
					
					
					GUI.Label (new Rect (startPos - groupWidth * 0.5f - GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (valArray[i].ToString() + "%")).x * 0.5f, panelSize.height * 0.125f, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (valArray[i].ToString() + "%")).x, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (valArray[i].ToString() + "%")).y), valArray[i].ToString() + "%", "SmallLabelLeft");
					
					startPos += groupWidth;
				}			
			}
		}
		else
		{
			float startPos = groupWidth;
			
			GUI.color = outlineGrey;
			
			GUI.Label (new Rect (panelSize.width * 0.2f - GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance#")).x, panelSize.height * 0.125f, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance")).x, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent("Compliance")).y), "Compliance", "SmallLabelLeft");
			
			startPos = panelSize.width * 0.2f + groupWidth;

			// Non-trial users get one column per insight except the last, each showing the
			// GetCompliance result.
			for (int i = 0; i < allData.Length -1; i ++) 
			{	
				int val = GetCompliance(allData);
				
				GUI.Label (new Rect (startPos - groupWidth * 0.5f - GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).x * 0.5f, panelSize.height * 0.125f, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).x, GUI.skin.GetStyle ("SmallLabelLeft").CalcSize (new GUIContent (val.ToString() + "%")).y), val.ToString() + "%", "SmallLabelLeft");
				
				startPos += groupWidth;
			}
		}
		
	}

	public static void CleanUpJourney(Transform[] lineHolderArray){

		//clean up
		for (int i = lineHolderArray.Length - 1; i >= 0; i--) {
			if(lineHolderArray[i] != null && lineHolderArray[i].gameObject != null)
				Destroy(lineHolderArray[i].gameObject);
		}
	}



	public static void DoPopUps ()
	{
		// Draws every popup whose launch flag is set, in this order, so several can appear in one
		// GUI pass, each later one drawn over the earlier.
		if (popUpLaunched) 
		{
			DoPopUpBox (popUptitle, popUpText);
		}

		if (exceededPopUpLaunched) 
		{
			DoExceededPopUpBox(popUpData, starPos, journeyGraphRect, panelRect);
		}

		if (targetPopUpLaunched) 
		{
			DoTargetBrokenPopUpBox (popUpData, menu);
		}

		if (isBestsPopUpLaunched) 
		{
			DoBestsPopUp (bestsPopUpTitle, bestsPopUpText);
		}
	}

	/// <summary>
	/// Pop up box
	/// Used for the new target hitting popups for dashboard
	/// </summary>
	/// <returns><c>true</c>, if pop up box was done, <c>false</c> otherwise.</returns>
	/// <param name="data">Insight data.</param>
	/// <param name="starPos">Star position.</param>
	/// <param name="graphRect">Graph rect.</param>
	/// <param name="panelRect">Panel rect.</param>
	public static bool DoExceededPopUpBox(NewInsightFeedback_Screen.CurrentInsightData data, Rect starPos, Rect graphRect, Rect panelRect){

		Texture exceceedStar = Resources.Load ("Graphs/target_hit_star") as Texture;

		//NOTE need to reset the base GUI transform to just the identity (no skewing/moving)
		Matrix4x4 temp = GUI.matrix;
		// The popup is laid out in raw screen pixels, so the current matrix is saved and restored
		// before the graph groups are re-entered.
		GUI.matrix = Matrix4x4.identity;

		isExceededPopUpVisible = true;

		//Draw the base pop up
		Rect baseBoxSize = new Rect (Screen.width * 0.5f - Screen.width * 0.65f * 0.5f, Screen.height*0.5f - Screen.height*0.75f*0.5f, Screen.width*0.65f, Screen.height*0.65f);

		// A full-screen box at 80% black dims the page. The panel is 65% of the screen wide and
		// high but offset by half of 75%, so it spans 12.5% to 77.5% of the screen height.
		GUI.color = new Color (0, 0, 0, 0.8f);
		GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty);

		GUI.color = Color.white;

		GUI.Label (baseBoxSize, string.Empty, "BackPanel");

		// Coordinates inside this group are relative to the panel.
		GUI.BeginGroup (baseBoxSize);

		//Title colour
		GUI.color = new Color (0.737f, 0.6f, 0.4f);

		float textHeight = baseBoxSize.height * 0.05f;

		// Insight numbers show one higher than stored, so stored "0" shows as #1. A non-numeric
		// Insight_Number throws here because this parse is outside the try.
		float dataInsightNum = float.Parse (data.Insight_Number) + 1f;

		string[] dateStampArray = data.DateStamp.Split (' ')[0].Split ('-');

		System.DateTime checkInsightDate = new System.DateTime();

		string dateText;

		// A malformed DateStamp shows a dashed placeholder instead of a date.
		try
		{
			checkInsightDate = new System.DateTime (int.Parse(dateStampArray[0]), int.Parse(dateStampArray[1]), int.Parse(dateStampArray[2]));
			
			dateText = GetDateString (checkInsightDate);
		}
		catch(System.Exception)
		{
			dateText = "---------";
		}
		


		//Draw title
		GUI.Label (new Rect (baseBoxSize.width * 0.1f, textHeight, baseBoxSize.width * 0.8f, baseBoxSize.height*0.1f),"Insight #" + dataInsightNum + ": " + dateText + " - Exceeded Targets");

		textHeight += baseBoxSize.height*0.15f;

		GUI.color = darkBlue;

		//loop through component name list and draw the components that broke targets
		float startX = baseBoxSize.width*0.1f;

		// Lists each component flagged BrokenTarget, one row per 7.5% of the panel height.
		for(int i = 0; i < 13; i ++)
		{
			if(data.feedback[courseSelected].ComponentList[i].BrokenTarget == true)
			{
				GUI.Label (new Rect(startX, textHeight, GUI.skin.label.CalcSize(new GUIContent (data.feedback[courseSelected].ComponentList[i].ComponentNames)).x, GUI.skin.label.CalcSize(new GUIContent (data.feedback[courseSelected].ComponentList[i].ComponentNames)).y), data.feedback[courseSelected].ComponentList[i].ComponentNames, "SmallLabelLeftWhite");

				textHeight += baseBoxSize.height*0.075f;

				//if (out of room head over to next range
				if(textHeight > baseBoxSize.height*0.7f)
				{
					// Past 70% of the panel height the list wraps to a new column 41.25% of the
					// panel width to the right, restarting at 20%, the height of the first row.
					startX += baseBoxSize.width*0.4125f;
					textHeight = baseBoxSize.height*0.2f;
				}
			}
		}

		GUI.color = Color.white;

		//Draw OK button
		if(GUI.Button(new Rect(baseBoxSize.width*0.5f - baseBoxSize.width*0.3f*0.5f, baseBoxSize.height*0.8125f, baseBoxSize.width*0.3f, baseBoxSize.height*0.125f), "OK", "MainButton") && !MCP.isTutorial)
		{
			// OK clears both flags so DoPopUps stops drawing this popup. The group is ended and
			// the matrix restored before returning, which keeps BeginGroup and EndGroup balanced.
			exceededPopUpLaunched = false;
			isExceededPopUpVisible = false;
			GUI.EndGroup ();
			GUI.matrix = temp;
			return true;
		}

		GUI.EndGroup ();

		GUI.matrix = temp;

		// Re-enters the same three nested groups as the graph, so starPos is read in graph
		// coordinates and the star lands on its spot in the chart.
		GUI.BeginGroup (glassRect);
		GUI.BeginGroup (panelRect);
		GUI.BeginGroup (graphRect);
				
		//draw texture
		GUI.DrawTexture (starPos, exceceedStar);
				
		// An invisible button over the star dismisses the popup just like OK, ending all three
		// groups before it returns.
		if(GUI.Button (starPos, string.Empty, "TransparentButton") && !MCP.isTutorial){
			exceededPopUpLaunched = false;
			isExceededPopUpVisible = false;
			GUI.EndGroup ();
			GUI.EndGroup ();
			GUI.EndGroup ();
			return true;
		}

		GUI.EndGroup ();
		GUI.EndGroup ();
		GUI.EndGroup ();

		// Every path returns true; whether the popup closed is shown by exceededPopUpLaunched.
		return true;
	}

	/// <summary>
	/// Resets the picture dials
	/// </summary>
	public static void ResetDials ()
	{

		// Angles, timers and the score offset all go back to 0 together, so no dial resumes from a
		// partial position when restartDials takes effect.
		rotAngleBotLeft = 0;
		rotAngleBotRight = 0;
		rotAngleTopLeft = 0;
		rotAngleTopRight = 0;
		
		dialBotLeftTimer = 0;
		dialBotRightTimer = 0;
		dialTopLeftTimer = 0;
		dialTopRighttimer = 0;
		
		dialTimer = 0;
		
		dialScoreOffset = 0;

		restartDials = true;
		dialsFinished = false;

		dialState = DialStates.Init;
	}
}
