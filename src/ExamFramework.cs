/*
 * Serializable data shapes for exam questions: question text with a list of answers, each flagged
 * true or false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExamFramework : MonoBehaviour
{
	[System.Serializable]
	public class MultipleChoice
	{
		public string question;
		public List<Answer> answers;
	}

	[System.Serializable]
	public class WordCloud
	{
		public string question;
		public List<Answer> answers;
	}

	[System.Serializable]
	public class Answer
	{
		public string answer;
		public bool isTrue;
	}
}
