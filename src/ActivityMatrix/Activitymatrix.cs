using System.Collections.Generic;

namespace ActivityMatrix
{
	/// <summary>
	/// Every daily activity, as read from the activity matrix JSON; a course names them by id.
	/// </summary>
	public class Activitymatrix
	{
		public List<Activity> activities = new List<Activity>();
	}
}
