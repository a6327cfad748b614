namespace DORDANOR.visualize
{
	/// <summary>
	/// The content of a page that is not a course page (the learning plan, vocabulary views).
	/// </summary>
	public class VisualizerData
	{
		public int templateId;
		public string content;
		public string lesson;
		public string chapter;
		public string command;
		public string customStyles;
		public string customScript;
		public string focusElementId;
	}
}
