using System.Collections.Generic;

namespace QAEditor
{
	/// <summary>
	/// Every questionnaire, as read from the questionnaire JSON by MyTraining_Screen.
	/// </summary>
	public class QuestionArrayStorage
	{
		public List<QuestionModule> qnaList = new List<QuestionModule>();
	}
}
