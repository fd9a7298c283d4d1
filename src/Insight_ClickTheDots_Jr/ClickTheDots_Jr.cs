/*
 * Holds result records for the click-the-dots task. Each ClickInfo stores one click's correctness,
 * time and distance as strings, ResultsData groups clicks with a target count and radius ratio,
 * and Data collects those groups with a feedback flag. FeedbackPair keeps a target and click
 * position with their distance.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using Insight_Launcher_Jr;

namespace Insight_ClickTheDots_Jr
{
	public class ClickInfo
	{
		public bool correct;
		public string clickTime;
		public string distance;

		/// <summary>
		/// Floats become strings via ToString, so the text follows the current culture's number
		/// format.
		/// </summary>
		public ClickInfo(float time, float distance, bool correct)
		{
			this.correct = correct;
			this.clickTime = time.ToString ();
			this.distance = distance.ToString ();
		}

		public ClickInfo(string time, string distance, bool correct)
		{
			this.correct = correct;
			this.clickTime = time;
			this.distance = distance;
		}

	}

	public class ResultsData
	{
		public int numberOfTargets;
		public string targetRadiusRatio;
		public List<ClickInfo> clickInfo;
		
		public ResultsData()
		{
			// Starts empty so clicks can be added straight away without a null check.
			this.clickInfo = new List<ClickInfo>(); 
		}
	};

	public class Data
	{
		public string feedbackPositive = null;
		// Storing Stimuli information for the insight
		public List<ResultsData> resultsData = new List<ResultsData>();
	}
		
	[Serializable]
	public class FeedbackPair
	{
		public Vector2 targetPos;
		public Vector2 clickPos;
		public int index;
		public float distance;
		public float time;
		public bool correct;

		public FeedbackPair(Vector2 targetPos, Vector2 clickPos, float time, int index)
		{
			this.targetPos = targetPos;
			this.clickPos = clickPos;
			this.time = time;
			this.index = index;
			this.correct = false;
			// Distance is computed once here. Later edits to targetPos or clickPos leave it stale.
			this.distance = Vector2.Distance (targetPos, clickPos);
		}
	}
}//END OF NAMESPACE
