/*
 * Builds and parses fixed 32-byte index records, each pairing a digest of an entry's name from
 * MD5C with that entry's name position, flags and data location. write serializes a DataEntry into
 * a record; getEntry and getName read one back, cutting the name out of a shared name string.
 * CompareHash orders records by their leading hash bytes.
 */
using System;
using System.Text;
using System.IO;
using DORDANOR.data.files.helpers;


namespace DORDANOR.data.files
{
    public class NameHash : IComparable<NameHash>
    {
        /// <summary>
        /// Byte offsets inside one record: the hash fills the first 16 bytes, followed by name
        /// offset, name length, flags, data offset and data size.
        /// </summary>
        private const int hashPos = 0;
        private const int nameOffsetPos = 16;
        private const int nameSizePos = 20;
        private const int flagsPos = 22;
        private const int dataOffsetPos = 24;
        private const int dataSizePos = 28;
        private const int endPos = 32;

        static MD5C md5 = new MD5C();

        public const int length = 32;

        public DataEntry e;
        public byte[] hash;

        public NameHash(DataEntry entry)
        {
            e = entry;
            hash = computeHash(e.name);
        }

        public static byte[] computeHash(String data)
        {
            return md5.computeBytes(data);
        }

        public void write(BinaryWriter bw)
        {
            // The write order must match the offset constants that getEntry reads; BitConverter
            // emits bytes in host byte order.
            bw.Write(hash);
            bw.Write(BitConverter.GetBytes(e.nameOffset));
            bw.Write(BitConverter.GetBytes(e.nameLen));
            bw.Write(BitConverter.GetBytes((short)e.flags));
            bw.Write(BitConverter.GetBytes(e.dataOffset));
            bw.Write(BitConverter.GetBytes(e.dataSize));
        }

        //read
        public static DataEntry getEntry(byte[] buf, int offset, string nameBuf)
        {
            DataEntry e = new DataEntry("");
            e.nameOffset = BitConverter.ToInt32(buf, offset + nameOffsetPos);
            e.nameLen = BitConverter.ToInt16(buf, offset + nameSizePos);
            e.flags = (DataEntry.FLAGS)BitConverter.ToInt16(buf, offset + flagsPos);
            e.dataOffset = BitConverter.ToUInt32(buf, offset + dataOffsetPos);
            e.dataSize = BitConverter.ToInt32(buf, offset + dataSizePos);

            // The name must lie inside nameBuf, or Substring throws ArgumentOutOfRangeException.
            e.name = nameBuf.Substring(e.nameOffset, e.nameLen);
            return e;
        }

        public static string getName(byte[] buf, int offset, string nameBuf)
        {
            int nameOffset = BitConverter.ToInt32(buf, offset + nameOffsetPos);
            Int16 nameLen = BitConverter.ToInt16(buf, offset + nameSizePos);
            return nameBuf.Substring(nameOffset, nameLen);
        }

        #region IComparable<NameHash> Members

        public int CompareTo(NameHash other)
        {
            return CompareHash(hash, 0, other.hash, 0);
        }

        public static int CompareHash(byte[] buf1, int offset1, byte[] buf2, int offset2)
        {
            for (int i = 0; i < nameOffsetPos; i++)
            {
                // The first differing byte decides, compared as unsigned values: 0x10 against 0x0F
                // gives a positive result.
                if (buf1[offset1+i] != buf2[offset2+i]) { return buf1[offset1+i].CompareTo(buf2[offset2+i]); }
            }
            // Reached only when all 16 bytes match, so this returns 0.
            return buf1[offset1].CompareTo(buf2[offset2]);
        }

        #endregion
    }
}
