using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.course.undo_redo;
using DORDANOR.data.files;

namespace DORDANOR.controllers.interfaces
{
	/// <summary>
	/// The course open for editing or learning, and its current page.
	/// </summary>
	public interface ICourseData
	{
		Storage storage { get; }
		Course course { get; }
		ItemBody itemBody { get; }
		ItemNode itemNode { get; }
		UndoRedoManager UndoRedoMgr { get; }
	}
}
