using System.Collections.Generic;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.task;

namespace DORDANOR.controllers.interfaces
{
	/// <summary>
	/// The learning session: the user, the subscribed courses and the page being learnt.
	/// </summary>
	public interface ILearnData : ICourseData, IEnumerable<MemoCourse>
	{
		MemoCourse memoCourse { get; }
		MemoItem memoItem { get; }
		int stageIndex { get; set; }
		LearnManager.STAGE stage { get; }
		User user { get; }
		TaskList tasks { get; }
		bool setStage(string guid, LearnManager.STAGE stage);
		void stopEdit();
		void examConclude();
	}
}
