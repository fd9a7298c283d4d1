namespace ActivityMatrix
{
	/// <summary>
	/// The pose and props of an activity: whether it is done sitting, with a chair (placed at
	/// chairPos 0..2) or with a table.
	/// </summary>
	public class ActivityLimbs
	{
		public bool sitting;
		public bool chair;
		public bool table;
		public int chairPos;
	}
}
