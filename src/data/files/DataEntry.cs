using System;
using System.IO;
using System.Text;

namespace DORDANOR.data.files
{
	/// <summary>
	/// One file of a course archive: its name, where its data lies and whether it is deflated.
	/// Entries order by name, as the archive keeps them.
	/// </summary>
	public class DataEntry : IComparable<DataEntry>
	{
		public enum FLAGS : short
		{
			NONE = 0x0000,
			COMPRESSED = 0x0001
		}

		public string name;
		public uint dataOffset;
		public int dataSize;
		public FLAGS flags;
		public int nameOffset;
		public short nameLen;

		public DataEntry(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Reads an entry record written by <see cref="write"/>; its name is taken from the name table.
		/// </summary>
		public static DataEntry read(BinaryReader reader, string names)
		{
			DataEntry e = new DataEntry(null);
			e.nameOffset = reader.ReadInt32();
			e.nameLen = reader.ReadInt16();
			e.flags = (FLAGS)reader.ReadInt16();
			e.dataOffset = reader.ReadUInt32();
			e.dataSize = reader.ReadInt32();
			e.name = names.Substring(e.nameOffset, e.nameLen);
			return e;
		}

		/// <summary>
		/// Adds the name to the name table, each name after a '|', and writes the entry record.
		/// </summary>
		public void write(BinaryWriter writer, StringBuilder names)
		{
			names.Append('|');
			nameOffset = names.Length;
			nameLen = (short)name.Length;
			names.Append(name);
			writer.Write(nameOffset);
			writer.Write(nameLen);
			writer.Write((short)flags);
			writer.Write(dataOffset);
			writer.Write(dataSize);
		}

		public int CompareTo(DataEntry other)
		{
			return String.CompareOrdinal(name, other.name);
		}
	}
}
