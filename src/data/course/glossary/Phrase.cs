using System;
using DORDANOR.data.files.helpers;

namespace DORDANOR.data.course.glossary
{
	/// <summary>
	/// One glossary entry, or a sub-entry of one (parentId). Phrases sort by key, so that a
	/// glossary list can be searched with BinarySearch.
	/// </summary>
	public class Phrase : IComparable<Phrase>
	{
		public static int autoincId;

		public int id;
		public int parentId;
		public int page;
		public short course;
		public short lesson;
		public string key;
		public string type;
		public string type2;
		public string file;
		public string value;

		public Phrase()
		{
			id = autoincId++;
		}

		/// <summary>
		/// The key as plain text: without tags and entities.
		/// </summary>
		public string getFilteredKey(Glossary glossary)
		{
			return XmlHelper.unescapeEntities(XmlHelper.stripHtml(key ?? String.Empty));
		}

		/// <summary>
		/// The key with the key of its entry, the types and the value, on one line.
		/// </summary>
		public string ToStringLong(Glossary glossary)
		{
			string text = getFilteredKey(glossary);
			Phrase parent = parentId > 0 ? glossary.GetFromId(parentId) : null;
			if (parent != null)
			{
				text = parent.getFilteredKey(glossary) + ": " + text;
			}
			if (!String.IsNullOrEmpty(type))
			{
				text += " " + type;
			}
			if (!String.IsNullOrEmpty(type2))
			{
				text += " (" + type2 + ")";
			}
			return text + " - " + XmlHelper.unescapeEntities(XmlHelper.stripHtml(value ?? String.Empty));
		}

		public int CompareTo(Phrase other)
		{
			return String.Compare(key, other.key, StringComparison.CurrentCultureIgnoreCase);
		}

		public override string ToString()
		{
			return key;
		}
	}
}
