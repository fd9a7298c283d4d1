using System.Collections.Generic;

namespace ActivityMatrix
{
	/// <summary>
	/// One activity. The first letter of id gives its kind (D dynamic, F focus, S stability) and id
	/// is also the animation state the coach plays. activityText holds '*'-separated steps with
	/// tags such as &lt;time&gt; and &lt;rest&gt; that are filled from the level in use.
	/// </summary>
	public class Activity
	{
		public string id;
		public string activityText;
		public string aimText;
		public string brainSkillsTargeted;
		public ActivityLimbs limbs;
		public ActivityLevel lowLevel;
		public ActivityLevel medLevel;
		public ActivityLevel highLevel;
		public List<string> activityParts;
	}
}
