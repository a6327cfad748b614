/*
 * Tags each recorded state of the undo/redo history with what it captured and which edit made it;
 * UndoRedoManager reads ActionType to tell an inserted page from an edited one.
 */
using System;

namespace DORDANOR.data.course.undo_redo
{
	public enum UNDOREDO_ELEMENT_TYPE
	{
		PAGE,
		PAGES,
		PAGE_CONTAINER,
		TREE,
		TREE_CONTAINER,
		TEMPLATE
	}

	public enum UNDOREDO_ACTION_TYPE
	{
		UNDEFINED,
		INSERT,
		EDIT,
		DELETE,
		CUT,
		PASTE_LOC,
		PASTE_CLIP,
		RENAME,
		TYPE_CHANGE
	}

	/// <summary>
	/// One recorded state of the undo/redo history.
	/// </summary>
	[Serializable]
	public abstract class UndoRedoElement
	{
		public abstract UNDOREDO_ELEMENT_TYPE ElementType { get; }
		public abstract UNDOREDO_ACTION_TYPE ActionType { get; }
	}
}
