using System.Collections.Generic;

namespace QAEditor
{
	/// <summary>
	/// One question. With requiredNumberOfAnswers above zero up to that many of possibleAnswers
	/// may be ticked, and isCorrect marks the right ones (same order); with zero the answer is
	/// typed text.
	/// </summary>
	public class QuestionEntry
	{
		public string question;
		public int requiredNumberOfAnswers;
		public List<string> possibleAnswers = new List<string>();
		public List<bool> isCorrect = new List<bool>();
	}
}
