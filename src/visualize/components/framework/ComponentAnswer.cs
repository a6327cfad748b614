using System;
using System.Collections.Generic;

namespace DORDANOR.visualize.components.framework
{
	/// <summary>
	/// The answer given in one component: chosen indexes, texts, or an order.
	/// </summary>
	public class ComponentAnswer
	{
		public List<short> List = new List<short>();
		public List<string> SList = new List<string>();
		public string String = String.Empty;
		public short[] sequenceOrder;

		/// <summary>
		/// A single chosen index, kept as the only element of List; -1 when none is chosen.
		/// </summary>
		public short Short
		{
			get { return List.Count > 0 ? List[0] : (short)-1; }
			set
			{
				List.Clear();
				if (value >= 0)
				{
					List.Add(value);
				}
			}
		}

		public string getSequenceOrderString()
		{
			return sequenceOrder == null ? String.Empty : string.Join(",", sequenceOrder);
		}

		public override string ToString()
		{
			return string.Join(",", List);
		}
	}

	/// <summary>
	/// The components rendered on a page.
	/// </summary>
	public class UsedComponentList : List<AnyComponent>
	{
		public AnyComponent find(string elementId)
		{
			return Find(c => c.elementId == elementId);
		}

		public bool isInteractive
		{
			get { return Exists(c => c.isInteractive); }
		}
	}
}
