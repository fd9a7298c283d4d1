using System;
using System.Collections.Generic;

using UnityEngine;

namespace Insight_ClickTheDots
{
	/// <summary>
	/// One round of the dot-clicking test: the number of targets, their radius ratio, and every
	/// click in the round.
	/// </summary>
	public class ResultsData
	{
		public int numberOfTargets;
		public string targetRadiusRatio;

	    public List<ClickInfo> clickInfo;

	    public ResultsData()
	    {
	        clickInfo = new List<ClickInfo>();
	    }
	} 

	public class ClickInfo
	{
		public bool correct;
		public string clickTime;
		public string distance;
		
		/// <summary>
		/// Converts the values to strings with the current culture's number format before they are
		/// stored.
		/// </summary>
		public ClickInfo(float time, float distance, bool correct)
		{
			this.correct = correct;
			this.clickTime = time.ToString();
			this.distance = distance.ToString();
		}

		public ClickInfo(string time, string distance, bool correct)
		{
			this.correct = correct;
			this.clickTime = time;
			this.distance = distance;
		}
	}

	public class Data
	{
        public List<ResultsData> resultsData = new List<ResultsData>();
	    
        public string feedbackPositive;
	}

    /// <summary>
    /// This class is used for the comparison tool to determine which targets have been correctly clicked.
    /// </summary>
    [Serializable]
    public class FeedbackPair
    {
        public Vector2 targetPos;
        public Vector2 clickPos;
        public int index;
        public float distance;
        public float time;
        public bool correct;

        /// <summary>
        /// Instantiates a feedback pair. Target position is the position when the click is made to avoid moving targets.
        /// </summary>
        /// <param name="targetPos"></param>
        /// <param name="clickPos"></param>
        public FeedbackPair(Vector2 targetPos, Vector2 clickPos, float time, int index)
        {
            this.targetPos = targetPos;
            this.clickPos = clickPos;
            this.time = time;
            this.index = index;

            correct = false;

            distance = Vector2.Distance(targetPos, clickPos);
        }
    }

	public class FadingTarget
	{
		public Vector2 pos;
		public float alpha;
		public float duration;
		public float startTime;
		public float radius;

		public FadingTarget()
		{
		}
	}
}
