/*
 * Holds the parts of a vocabulary page as a list and carries them to and from the item XML.
 * ReadXml appends what it reads without clearing the list, so it belongs on a new or emptied list.
 * WriteXml writes names and types in lower case and ReadXml parses them ignoring case, so written
 * parts read back the same. The GetPart lookups return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DORDANOR.data.course.items
{
	/// <summary>
	/// The parts of a vocabulary page, kept in its item XML as
	/// &lt;parts&gt;&lt;part id name type&gt;value&lt;/part&gt;...&lt;/parts&gt;.
	/// </summary>
	public class ItemParts : List<ItemPart>
	{
		public ItemPart GetPart(PART_NAME name, PART_TYPE type)
		{
			return Find(p => p.Name == name && p.Type == type);
		}

		public ItemPart GetPart(int id, PART_NAME name, PART_TYPE type)
		{
			return Find(p => p.Id == id && p.Name == name && p.Type == type);
		}

		public bool Contains(PART_NAME name, PART_TYPE type, string value)
		{
			return Contains(new ItemPart(name, type, value));
		}

		/// <summary>
		/// Reads the content of the parts element the reader stands on, up to its end.
		/// </summary>
		public void ReadXml(XmlTextReader reader)
		{
			// An empty parts element has no end tag, so the loop below would read on past it; the
			// reader is left standing on it.
			if (reader.IsEmptyElement)
			{
				return;
			}
			while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == "parts"))
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "part")
				{
					// A missing id reads as 0. A missing or unknown name or type makes Enum.Parse
					// throw, which ends the read part-way with the earlier parts already added.
					int id = XmlConvert.ToInt32(reader.GetAttribute("id") ?? "0");
					PART_NAME name = (PART_NAME)Enum.Parse(typeof(PART_NAME), reader.GetAttribute("name"), true);
					PART_TYPE type = (PART_TYPE)Enum.Parse(typeof(PART_TYPE), reader.GetAttribute("type"), true);
					Add(new ItemPart(id, name, type, reader.IsEmptyElement ? String.Empty : reader.ReadString()));
				}
			}
		}

		public void WriteXml(XmlTextWriter writer, string elementName)
		{
			writer.WriteStartElement(elementName);
			foreach (ItemPart part in this)
			{
				writer.WriteStartElement("part");
				writer.WriteAttributeString("id", XmlConvert.ToString(part.Id));
				writer.WriteAttributeString("name", part.Name.ToString().ToLower());
				writer.WriteAttributeString("type", part.Type.ToString().ToLower());
				writer.WriteString(part.Value);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
