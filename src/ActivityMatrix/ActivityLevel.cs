namespace ActivityMatrix
{
	/// <summary>
	/// The timings of one difficulty level, as strings that are put into the activity text and
	/// parsed as whole numbers of seconds or repetitions.
	/// </summary>
	public class ActivityLevel
	{
		public string restTimeInSeconds;
		public string timeInSeconds;
		public string repSeconds;
		public string repetitions;
		public string totalRepetitions;
	}
}
