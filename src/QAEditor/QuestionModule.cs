using System.Collections.Generic;

namespace QAEditor
{
	/// <summary>
	/// One questionnaire. A training module names it by name and version.
	/// </summary>
	public class QuestionModule
	{
		public string name;
		public int version;
		public List<QuestionEntry> questionList = new List<QuestionEntry>();
	}
}
