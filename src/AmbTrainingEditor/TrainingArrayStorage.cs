using System.Collections.Generic;

namespace AmbTrainingEditor
{
	/// <summary>
	/// Every training course, as read from the training JSON by MyTraining_Screen.
	/// </summary>
	public class TrainingArrayStorage
	{
		public List<TrainingModule> moduleList = new List<TrainingModule>();
	}
}
