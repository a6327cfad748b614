using System;
using System.Collections.Generic;

namespace DORDANOR.data.learn.items
{
	/// <summary>
	/// The items of a course as the old per-user file stored them, in page index order.
	/// </summary>
	[Serializable]
	public class ItemCollection
	{
		private List<MemoItem> items;

		public ItemCollection(int capacity)
		{
			items = new List<MemoItem>(capacity);
		}

		public int Count { get { return items.Count; } }

		public MemoItem getByIndex(int index)
		{
			return items[index];
		}

		/// <summary>
		/// Gives every item its page index again, after the collection was read back.
		/// </summary>
		public void rebuildIndex()
		{
			for (int i = 0; i < items.Count; i++)
				items[i].pageIndex = i;
		}

		public float requestedFI {
			set {
				foreach (MemoItem item in items)
					item.requestedFI = value;
			}
		}

		public int courseId {
			set {
				foreach (MemoItem item in items)
					item.courseId = value;
			}
		}

		/// <summary>
		/// The next item already learned, from position next on; next moves past it. Null at the
		/// end.
		/// </summary>
		public MemoItem getNextRevised(ref int next)
		{
			while (next < items.Count) {
				MemoItem item = items[next++];
				if (item.isRevised)
					return item;
			}
			return null;
		}
	}
}
