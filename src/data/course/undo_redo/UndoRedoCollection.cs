using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace DORDANOR.data.course.undo_redo
{
	/// <summary>
	/// Holds UNDO and REDO file entries collections.
	/// <para/><br/> when Undo is performed entry is removed from UNDO and added to REDO.
	/// <para/><br/> when new entry is added to the UNDO list the REDO list we be cleared.
	/// <para/><br/> UNDO and REDO are Linked lists of <see cref="FileEntry"/> objects
	/// </summary>
	class UndoRedoCollection
	{
		/// <summary>
		/// When new action is added : REDO.Count == 0
		/// <para/><br/> During undo/redo operations enties are moved beetwen lists.
		/// </summary>
		LinkedList<FileEntry> UNDO, REDO;

		public UndoRedoCollection()
		{
			UNDO = new LinkedList<FileEntry>();
			REDO = new LinkedList<FileEntry>();
		}

		/// <summary>
		/// When enty is added we remove all entries in the REDO list.
		/// </summary>
		public void Add(FileEntry entry)
		{
			UNDO.AddLast(entry);
			// A new action makes the redo history invalid, so REDO is always empty right after
			// Add.
			REDO.Clear();
		}

		/// <summary>
		/// Move last entry from REDO list to UNDO list and 
		/// returns it.
		/// <para/><br/>If REDO is empty returns null.
		/// </summary>
		public FileEntry Next()
		{
			if (REDO.Count == 0) return null;

			// REDO acts as a stack: the entry undone last is redone first, so redo replays undos
			// in reverse order.
			FileEntry ret = REDO.Last.Value;
			REDO.RemoveLast();
			UNDO.AddLast(ret);

			return ret;
		}

		/// <summary>
		/// Move last entry from UNDO list to REDO list and
		/// returns it.
		/// <para/><br/> If UNDO is empty returns null.
		/// </summary>
		public FileEntry Previous()
		{
			if (UNDO.Count == 0) return null;

			// The most recently added or redone entry is undone first; it is kept in REDO so Next
			// can restore it.
			FileEntry ret = UNDO.Last.Value;
			UNDO.RemoveLast();
			REDO.AddLast(ret);

			return ret;
		}

		/// <summary>
		/// Returns number of all enties (UNDO + REDO)
		/// </summary>
		public int Count()
		{
			return UNDO.Count + REDO.Count;
		}

		/// <summary>
		/// Number of Undoes (UNDO count)
		/// </summary>
		public int UndoCount()
		{
			return UNDO.Count;
		}

		/// <summary>
		/// Number of Redoes (REDO count)
		/// </summary>
		public int RedoCount()
		{
			return REDO.Count;
		}

		/// <summary>
		/// Remove first entry from the UNDO list.
		/// <para/>Usefull when deleting.
		/// </summary>
		public bool RemoveFirstUndo()
		{
			if (UNDO.First != null)
			{
				// Drops the oldest undo entry, e.g. to cap history length; REDO is left untouched.
				UNDO.RemoveFirst();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Prints parsed debugin information - UNDO collection only.
		/// </summary>
		public void CollectionString()
		{
			StringBuilder stringBuild = new StringBuilder();
			stringBuild.AppendLine("UNDO COLLECTION   (data size: " + UndoEntriesSize() + ")");
			stringBuild.AppendLine("----------------------------------");

			long last = 0;
			foreach (FileEntry en in UNDO)
			{
				// Each line shows the start and the exclusive end of one entry, in UNDO order
				// rather than by offset.
				last = en.ElementOffset + en.ElementSize;
				string str = en.ElementOffset + " ---- " + last;
				stringBuild.AppendLine(str);
			}

			stringBuild.AppendLine("----------------------------------");

			MessageBox.Show(stringBuild.ToString());
		}

		/// <summary>
		/// Returns sum of all elements sizes stored in UNDO list.
		/// </summary>
		public long UndoEntriesSize()
		{
			long size = 0;
			foreach (FileEntry en in UNDO)
			{
				size += en.ElementSize;
			}
			return size;
		}

		/// <summary>
		/// Warning: Undo list is mustn't be empty.
		/// </summary>
		public FileEntry MaxUndoOffsetEntry()
		{
			// On an empty UNDO list ret is null, but the loop body never runs, so null is
			// returned.
			FileEntry ret = UNDO.First != null ? UNDO.First.Value : null;

			foreach (FileEntry en in UNDO)
			{
				if (en.ElementOffset > ret.ElementOffset)
					ret = en;
			}
			return ret;
		}

		/// <summary>
		/// Warning: Undo list is mustn't be empty.
		/// </summary>
		public FileEntry MinUndoOffsetEntry()
		{
			FileEntry ret = UNDO.First != null ? UNDO.First.Value : null;

			foreach (FileEntry en in UNDO)
			{
				if (en.ElementOffset < ret.ElementOffset)
					ret = en;
			}
			return ret;
		}

		/// <summary>
		/// Searches thru the UNDO entries and tries to find enoth place between two entries
		/// to store data vitn size <paramref name="size"/>
		/// </summary>
		public long FindUndoBetweenSpace(long size)
		{
			// Sorting a copy leaves UNDO order (the undo sequence) unchanged; the sort order comes
			// from FileEntry's comparison.
			List<FileEntry> entries = new List<FileEntry>(UNDO);
			entries.Sort();

			for (int i = 0; i < entries.Count - 1; i++)
			{
				// The gap is the next start minus this end. For example, blocks at 0 with size 100
				// and at 150 give a gap of 50, so size 50 returns offset 100.
				if (entries[i + 1].ElementOffset - (entries[i].ElementOffset + entries[i].ElementSize) >= size)
					return entries[i].ElementOffset + entries[i].ElementSize;
			}

			// Space before the first entry and after the last is never considered; fewer than two
			// entries always give -1.
			return -1;
		}

		/// <summary>
		/// Searches thru the UNDO entries and tries to find the entry that
		/// covers the given offset.
		/// </summary>
		public FileEntry GetUndoEntryCoveringOffset(long offset)
		{
			foreach (FileEntry en in UNDO)
			{
				// The end is exclusive: a block at 100 with size 50 covers 100 to 149.
				if (en.ElementOffset <= offset && en.ElementOffset + en.ElementSize > offset)
				{
					return en;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears all undo and reod entries. (Removes all FileEntry objects).
		/// </summary>
		public void Clear()
		{
			UNDO.Clear();
			REDO.Clear();
		}

		/// <summary>
		/// First Undo elemnent.
		/// </summary>
		public FileEntry FirstUndo
		{
			get
			{
				LinkedListNode<FileEntry> n = UNDO.First;
				if (n == null)
					return null;
				return n.Value;
			}
		}

		/// <summary>
		/// Last Undo element
		/// </summary>
		public FileEntry LastUndo
		{
			get
			{
				LinkedListNode<FileEntry> n = UNDO.Last;
				if (n == null)
					return null;
				return n.Value;
			}
		}
	}
}
