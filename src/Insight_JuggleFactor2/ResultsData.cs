/*
 * Serializable per-stage result record; Insight_JuggleFactor adds instances to the data it
 * converts to JSON, with times stored as strings.
 */
using System;
using UnityEngine;

namespace Insight_JuggleFactor2
{
	[Serializable]
	public class ResultsData
	{
		public string stageID;
		public int scoreDifference;
		public int highestCorrectSequence;
		public int correctAnswers;
		public int incorrectAnswers;
		public int totalCirclesInTest;
		public string totalCorrectAnswerTime;
		public string totalIncorrectAnswerTime;
	}
}
