/*
 * Holds the top of a tree of course item nodes, plus a table of named subsets and a list of
 * subtypes, and answers questions about the whole tree. The pre-order enumerator yields every
 * descendant but not the root itself, and the page counters are built on it. The id helpers gather
 * descendants' pageNum values recursively, and RenumberPages rewrites those values in place.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DORDANOR.data.course.items
{
	public class ItemNodeRoot : ItemNode, IEnumerable<ItemNode>
	{
		Dictionary<int, string> _subsets;
		List<Subtype> _subtypes;

		public Dictionary<int, string> subsets
		{
			get { return _subsets; }
		}

		public List<Subtype> subtypes
		{
			get { return _subtypes; }
		}

		public ItemNodeRoot() : base()
		{
			_subsets = new Dictionary<int, string>();
			_subtypes = new List<Subtype>();
			_name = "root";
		}

		public void Save(XmlTextWriter xml)
		{
			Save(xml, this);
		}

		/// <summary>
		/// Keeps only ids that are known subsets, comma-joined in input order with duplicates kept;
		/// for [3, 9, 3] where only 3 is known the result is "3,3", and no match gives an empty
		/// string.
		/// </summary>
		public string CheckSubsets(int[] subsets)
		{
			StringBuilder res = new StringBuilder();

			foreach (int subsetId in subsets)
			{
				if (_subsets.ContainsKey(subsetId))
				{
					if (res.Length > 0)
					{
						res.Append(",");
					}

					res.Append(subsetId);
				}
			}

			return res.ToString();
		}

		/// <summary>
		/// Inserts or overwrites, so adding an id again replaces its name instead of throwing.
		/// </summary>
		public void AddSubset(int id, string name)
		{
			if (_subsets.ContainsKey(id))
			{
				_subsets[id] = name;
			}
			else
			{
				_subsets.Add(id, name);
			}
		}

		public void DeleteSubsets()
		{
			_subsets.Clear();
		}

		public int countPages
		{
			get
			{
				int res = 0;
				foreach (ItemNode ti in this)
				{
					if (!ti.disabled)
					{
						res++;
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Counts only enabled nodes of the two exercise kinds; disabled ones are counted by
		/// countInactive instead.
		/// </summary>
		public int countExercises
		{
			get
			{
				int res = 0;
				foreach (ItemNode ti in this)
				{
					switch (ti.type)
					{
						case ITEM_TYPE.EXERCISE_ONCE:
						case ITEM_TYPE.EXERCISE_REPEATIBLE:
							if (!ti.disabled)
							{
								res++;
							}
							break;
					}
				}
				return res;
			}
		}

		public int countInactive
		{
			get
			{
				int res = 0;
				foreach (ItemNode ti in this)
				{
					if (ti.disabled)
					{
						res++;
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Finds the first gap after the run of ids that starts at 1: for ids {1,2,3,5} the scan
		/// stops at 5 with before at 3, giving 4. With no gap the result is the largest id plus
		/// one, and an empty tree gives 1.
		/// </summary>
		public int GetNextFreeId()
		{
			List<int> existent = new List<int>(1000);
			getNextFreeId(this, existent);

			existent.Sort();
			int maxHole = 0;
			int before = 0;
			foreach (int id in existent)
			{
				if (id - before > 1)
				{
					maxHole = before;
					break;
				}
				before = id;
			}

			if (maxHole == 0 && existent.Count > 0)
			{
				maxHole = existent[existent.Count - 1];
			}

			maxHole++;

			return maxHole;
		}

		public int GetNextFreeId(int afterId)
		{
			List<int> existent = new List<int>(1000);
			getNextFreeId(this, existent);

			existent.Sort();
			int maxHole = 0;
			int before = 0;

			// The slot right after afterId wins if it is unused; otherwise the scan skips ids
			// until before reaches afterId and takes the first gap past it. For afterId 2 and ids
			// {1,2,3,4,7}, the gap between 4 and 7 gives 5.
			int newMaxHole = afterId + 1;
			if (!existent.Contains(newMaxHole))
			{
				return newMaxHole;
			}

			maxHole = 0;
			before = 0;
			foreach (int id in existent)
			{
				if (before < afterId)
				{
					before = id;
				}
				else
				{
					if (id - before > 1)
					{
						maxHole = before;
						break;
					}
					before = id;
				}
			}

			if (maxHole == 0)
			{
				maxHole = existent[existent.Count - 1];
			}

			maxHole++;

			return maxHole;
		}

		void getNextFreeId(ItemNode ti, List<int> list)
		{
			foreach (ItemNode tiChild in ti.Nodes)
			{
				list.Add(tiChild.pageNum);

				getNextFreeId(tiChild, list);
			}
		}

		public int GetMaxNodeId()
		{
			int maxId = 0;
			getMaxNodeId(this, ref maxId);
			return maxId;
		}

		void getMaxNodeId(ItemNode ti, ref int maxId)
		{
			ItemNode child = ti.FirstNode;
			while (child != null)
			{
				if (child.pageNum > maxId)
				{
					maxId = child.pageNum;
				}

				// recursion
				getMaxNodeId(child, ref maxId);

				child = child.NextNode;
			}
		}

		/// <summary>
		/// Numbers nodes consecutively from minNumber in pre-order, and maps each old pageNum to
		/// its new one; two nodes sharing an old number make Dictionary.Add throw.
		/// </summary>
		public Dictionary<int, int> RenumberPages(int minNumber)
		{
			Dictionary<int, int> idMap = new Dictionary<int, int>();
			renumberPages(this, ref idMap, ref minNumber);
			return idMap;
		}

		private void renumberPages(ItemNode treeNode, ref Dictionary<int, int> idMap, ref int minNumber)
		{
			int fillNumber;
			foreach (ItemNode tiChild in treeNode.Nodes)
			{
				fillNumber = minNumber++;
				idMap.Add(tiChild.pageNum, fillNumber);
				tiChild.pageNum = fillNumber;

				renumberPages(tiChild, ref idMap, ref minNumber);
			}
		}

		/// <summary>
		/// Walks in pre-order without a stack: it steps to the first child if there is one, else
		/// climbs through Parent until a node has a NextNode, and stops once Parent gives null.
		/// </summary>
		public IEnumerator<ItemNode> GetEnumerator()
		{
			ItemNode node = FirstNode;
			while (node != null)
			{
				yield return node;

				// recursion
				if (node.Nodes.Count > 0)
				{
					node = node.FirstNode;
				}
				else
				{
					// go back
					while (node != null)
					{
						if (node.NextNode != null)
						{
							node = node.NextNode;
							break;
						}
						else
						{
							node = node.Parent;
						}
					}
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();  // reuse strongly typed one
		}
	}
}
