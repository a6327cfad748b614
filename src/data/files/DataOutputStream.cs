/*
 * Writes a course archive as a stream, with each entry's bytes following a "DataChnk" marker.
 * Closing the archive appends the sorted entry table, the names chunk and, in format2, a name-hash
 * chunk, then rewrites the header with their offsets. Callers open each entry with PutNextEntry,
 * write its bytes through Write, and must finish with DisposeArchive. Close only ends the current
 * entry, and the finalizer writes nothing. Entries whose bytes hash equal to an earlier entry's
 * are collapsed onto the earlier data. The header's flags, product id and version parts are taken
 * from the object's state when DisposeArchive runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DORDANOR.data.files
{
    public class DataOutputStream : Stream
    {
        byte[] bytes;
        Stream stream;
        BinaryWriter binWriter;
        Encoding enc;
        DataEntry entry;
        List<DataEntry> entries;

        DataFile.ARCHFLAGS flags;
        /// <summary>
        /// Maps a content hash to the first entry holding those bytes, used to collapse duplicates.
        /// </summary>
        Dictionary<string, DataEntry> hashTable;
        bool format2;
        string securePassword;
        short secureProdId;

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return stream.Length; }
        }

        public override long Position
        {
            get { return stream.Position; }
            set { throw new NotSupportedException(); }
        }

        public bool locked {
            // This is the LOCKED bit of the header flags; only the final header written by
            // DisposeArchive records it.
            get { return (flags & DataFile.ARCHFLAGS.LOCKED) > 0; }
            set { 
                flags &= ~DataFile.ARCHFLAGS.LOCKED; 
                if (value) flags |= DataFile.ARCHFLAGS.LOCKED; 
            }
        }

        protected int _versionMajor;
        public int versionMajor {
            get { return _versionMajor; }
            set { _versionMajor = value; }
        }
        protected int _versionMinor;
        public int versionMinor {
            get { return _versionMinor; }
            set { _versionMinor = value; }
        }
        protected int _versionSave;
        public int versionSave {
            get { return _versionSave; }
            set { _versionSave = value; }
        }
        public string version {
            get {
                return new Version(_versionMajor, _versionMinor, _versionSave).ToString();
            }
            // Parses a dotted string, so "2.1.7" gives major 2, minor 1 and save 7. With only two
            // parts, Version.Build is -1, so save becomes -1.
            set {
                Version v = new Version(value);
                _versionMinor = v.Minor;
                _versionMajor = v.Major;
                _versionSave = v.Build;
            }
        }

        public DataOutputStream(string path, bool makeTemp, bool format2) {
            hashTable = new Dictionary<string, DataEntry>(1000);
            entries = new List<DataEntry>(1000);
            enc = new ASCIIEncoding();
            this.format2 = format2;
            securePassword = null;
            string file = makeTemp ? "course.tmp" : "course.smpak";
            // File.Create truncates an existing file of that name.
            stream = File.Create(Path.Combine(path, file));
            binWriter = new BinaryWriter(stream);
            // Reserves the header with zero offsets. All its fields have fixed width, so
            // DisposeArchive can overwrite it in place.
            writeHeader(0, 0, 0);
        }

        /// <summary>
        /// With disposing false, DisposeArchive returns at once. An archive not closed through
        /// DisposeArchive() therefore lacks its tables and its real header.
        /// </summary>
        ~DataOutputStream() {
            DisposeArchive(false);
        }

        /// <summary>
        /// Only ends the current entry; the underlying file stays open for more entries.
        /// </summary>
        public override void Close() {
            CloseEntry();
        }

        public void DisposeArchive() {
            DisposeArchive(true);
            GC.SuppressFinalize(this);
        }

        protected void DisposeArchive(bool disposing) {
            // Returns when the stream was already released, so repeated calls do nothing.
            if (stream == null || !disposing)
                return;

            Flush();
            Close();

            bytes = enc.GetBytes("EntrChnk");
            binWriter.Write(bytes, 0, 8);
            // The recorded chunk offsets point just past each 8-byte marker.
            uint entrOffset = (uint)stream.Position;
            binWriter.Write(entries.Count);
            // Sorting lets the reader binary-search the table by name.
            entries.Sort();
            StringBuilder names = new StringBuilder();
            foreach (DataEntry entry in entries) {
                // Each entry is written with the shared builder collecting names, and the builder
                // is then written as the names chunk.
                entry.write(binWriter, names);
            }

            bytes = enc.GetBytes("NameChnk");
            binWriter.Write(bytes, 0, 8);
            uint nameOffset = (uint)stream.Position;
            binWriter.Write(names.Length);
            binWriter.Write(names.ToString());

            uint nameHashOffset = 0;
            if (format2) {
                bytes = enc.GetBytes("HashChnk");
                binWriter.Write(bytes, 0, 8);
                nameHashOffset = (uint)stream.Position;

                binWriter.Write(entries.Count);
                saveNameHash(binWriter);
            }

            // The header is rewritten last, now carrying the real offsets.
            stream.Position = 0;
            writeHeader(entrOffset, nameOffset, nameHashOffset);

            stream.Close();
            stream.Dispose();
            stream = null;
        }

        private void writeHeader(uint entriesOffset, uint namesOffset, uint nameHashOffset) {
            bytes = enc.GetBytes("-SMArch-");
            binWriter.Write(bytes, 0, 8);
            // Version 512 marks format2 and 257 marks the shorter layout. Format2 adds the product
            // id, three version ints and the hash offset, making the header 38 bytes instead of
            // 24.
            short ver = format2 ? (short)512 : (short)257;
            binWriter.Write(ver);
            binWriter.Write((short)flags);
            if (format2) {
                binWriter.Write(secureProdId);
                binWriter.Write(_versionMajor);
                binWriter.Write(_versionMinor);
                binWriter.Write(_versionSave);
            }
            binWriter.Write(entriesOffset);
            binWriter.Write(namesOffset);
            if (format2) binWriter.Write(nameHashOffset);
        }

        private void saveNameHash(BinaryWriter binWriter) {
            using (MemoryStream ms = new MemoryStream()) {
                BinaryWriter writer = new BinaryWriter(ms);
                List<NameHash> lst = new List<NameHash>(entries.Count);
                foreach (DataEntry e in entries) lst.Add(new NameHash(e));
                lst.Sort();

                for (int i = 0; i < lst.Count; i++) {
                    lst[i].write(writer);
                }
                byte[] bytes = ms.ToArray();
                // Each byte is XORed with the password's ASCII bytes in turn, repeating the key.
                // With a three-byte key, data bytes 0, 1, 2 and 3 use key bytes 0, 1, 2 and 0.
                if (!string.IsNullOrEmpty(securePassword)) {
                    //encode
                    byte[] keyBytes = enc.GetBytes(securePassword);
                    int keyIndex = 0;
                    for (int iByte = 0; iByte < bytes.Length; iByte++) {
                        bytes[iByte] = (byte)(bytes[iByte] ^ keyBytes[keyIndex]);
                        keyIndex++;
                        if (keyIndex >= keyBytes.Length)
                            keyIndex = 0;
                    }
                }
                binWriter.Write(bytes);
            }
        }

        public override void Flush() {
            stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }

        public override void SetLength(long value) {
            throw new NotSupportedException();
        }

        public void CloseEntry() {
            if (entry != null) {
                // The size is everything written since the offset taken just after the entry's
                // marker.
                entry.dataSize = (int)(stream.Position - entry.dataOffset);

                string hash = getEntryDataHash(entry);
                // For duplicate content, the entry points at the earlier copy. The write position
                // rewinds past this copy and its 8-byte marker, so the next marker or the tables
                // overwrite them. For example, a marker at 100 with 50 data bytes at 108 leaves
                // the position at 158, which is rewound to 100.
                if (hashTable.ContainsKey(hash)) {
                    DataEntry prevEntry = hashTable[hash];
                    entry.dataOffset = prevEntry.dataOffset;
                    entry.dataSize = prevEntry.dataSize;
                    stream.Position = stream.Position - entry.dataSize - enc.GetBytes("DataChnk").Length;
                } else {
                    hashTable.Add(hash, entry);
                }

                entries.Add(entry);
                entry = null;
            }
        }

        public void PutNextEntry(string name) {
            PutNextEntry(name, false);
        }

        public void PutNextEntry(string name, bool deflated) {
            CloseEntry();
            bytes = enc.GetBytes("DataChnk");
            binWriter.Write(bytes, 0, 8);
            // Names are stored with forward slashes, in lower case and without a leading slash,
            // the form the reader's SeekEntry searches for.
            name = name.Replace("\\", "/").ToLower();
            if (name.StartsWith("/")) name = name.Substring(1);

            entry = new DataEntry(name);
            entry.dataOffset = (uint)stream.Position;
            entry.flags = DataEntry.FLAGS.NONE;
            // This only flags the entry; Write stores bytes as given, so the caller supplies data
            // that is already compressed.
            if (deflated) {
                entry.flags |= DataEntry.FLAGS.COMPRESSED;
            }
        }

        public override void Write(byte[] b, int off, int len) {
            // Bytes are accepted only between PutNextEntry and the next CloseEntry.
            if (entry == null) {
                throw new InvalidOperationException();
            }
            stream.Write(b, off, len);
        }

        public long getSize() {
            return stream != null ? stream.Length : 0;
        }

        private string getEntryDataHash(DataEntry entry) {
            // Reads the whole entry back from the file into memory and hashes it with the
            // platform's default hash algorithm. The stream position is restored afterwards.
            byte[] bytes = new byte[entry.dataSize];
            long pos = stream.Position;
            stream.Position = entry.dataOffset;
            stream.Read(bytes, 0, bytes.Length);
            stream.Position = pos;
            System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create();
            byte[] result = hash.ComputeHash(bytes);
            return BitConverter.ToString(result);
        }

        public void setEncodingPassword(string passwd, short productId) {
            // Only format2 has the product-id field and hash chunk, so any other archive rejects a
            // password with FormatException.
            if (!format2) throw new FormatException();
            securePassword = passwd;
            secureProdId = productId;
            flags |= DataFile.ARCHFLAGS.SECURED;
        }
    }
}
