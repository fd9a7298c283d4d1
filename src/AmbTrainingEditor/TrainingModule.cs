namespace AmbTrainingEditor
{
	/// <summary>
	/// One training course: the questionnaire (name and version) that tests it, the percentage
	/// needed to pass, and the best score reached so far.
	/// </summary>
	public class TrainingModule
	{
		public string name;
		public string relevantQuestionnaire;
		public int relevantQuestionnaireVersion;
		public float completionTotal;
		public float percentageToPass;
		public bool hasPassed;

		/// <summary>
		/// Records score as the new best total (the caller passes only a higher one); a score at or
		/// above percentageToPass marks the course passed,
		/// and a pass is never taken back.
		/// </summary>
		public void UpdateScore(float score)
		{
			completionTotal = score;
			if(score >= percentageToPass)
			{
				hasPassed = true;
			}
		}
	}
}
