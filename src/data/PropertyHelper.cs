using System;
using System.Collections.Generic;

namespace DORDANOR.data
{
	/// <summary>
	/// Keeps the changed flag and the modification date of an object whose properties are set
	/// through it.
	/// </summary>
	public class PropertyHelper
	{
		public bool changed { get; set; }
		public DateTime modified { get; set; }

		public PropertyHelper()
		{
			modified = DateTime.Now;
		}

		/// <summary>
		/// Stores the value; a value other than the one held marks the object changed.
		/// </summary>
		public void set<T>(ref T field, T value)
		{
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				changed = true;
			}
		}
	}

	/// <summary>
	/// A dictionary that marks itself changed when an entry is added or the entries are cleared.
	/// </summary>
	public class TrackingDictionary<K, V> : Dictionary<K, V>
	{
		public bool changed { get; set; }

		public TrackingDictionary()
		{
		}

		public TrackingDictionary(IDictionary<K, V> source)
			: base(source)
		{
		}

		/// <summary>
		/// A key given again takes the new value.
		/// </summary>
		public new void Add(K key, V value)
		{
			this[key] = value;
			changed = true;
		}

		public new void Clear()
		{
			base.Clear();
			changed = true;
		}
	}
}
