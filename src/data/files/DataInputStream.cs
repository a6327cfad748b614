using DORDANOR.data.course;
using System;
using System.IO;
using System.Collections.Generic;
using DORDANOR.data;

namespace DORDANOR.data.files
{
    /// <summary>
    /// Provides an input stream interface for reading data back from the data file.
    /// </summary>
    public abstract class DataInputStream : Stream, IEnumerable<DataEntry>
    {
        /// <summary> Returns the total number of entries in the archive </summary>
        public abstract Int32 getNumEntries();

        /// <summary> Returns the length in bytes of the file with given name </summary>
        public abstract Int64 getFileSize(String name);
        /// <summary> Gets the size of all the files of given type </summary>
        public abstract Int64 countSize(Media.TYPE type);
        /// <summary> Starts reading from the specified data entry </summary>
        public abstract Boolean SeekEntry(String name, Boolean throwOnFileNotFound);
        /// <summary> Returns the enumerator to enumerate the archive entries </summary>
        public abstract IEnumerator<DataEntry> GetEnumerator();

        /// <summary> Tells if the reading is possible </summary>
        public override Boolean CanRead { get { return true; } }
        /// <summary> Tells if seeking is possible </summary>
        public override Boolean CanSeek { get { return false; } }
        /// <summary> Tells if writing is possible (no it is not)</summary>
        public override Boolean CanWrite { get { return false; } }
        /// <summary> Gets the length of the file </summary>
        public override Int64 Length { get { return entry.dataSize; } }

        public override Int64 Position
        {
            // Position is relative to the start of the current entry's data, not the archive file.
            get { return stream.Position - entry.dataOffset; }
            set { stream.Position = entry.dataOffset + value; bytesRead = (Int32)value; }
        }

        /// <summary> If the archive has been locked with write once property</summary>
        public Boolean locked { get { return ((flags & DataFile.ARCHFLAGS.LOCKED) > 0); } }
        /// <summary> If the archive is secured, meaning it has password protection </summary>
        public Boolean secured { get { return ((flags & DataFile.ARCHFLAGS.SECURED) > 0); } }
        /// <summary> creator version major. Ready only! </summary>
        public Int32 versionMajor { get { return _versionMajor; } }
        /// <summary> creator version minor. Ready only! </summary>
        public Int32 versionMinor { get { return _versionMinor; } }
        /// <summary> creator version save ID (not in format standard) Ready only! </summary>
        public Int32 versionSave { get { return _versionSave; } }
        /// <summary> Creator version in format major.minor.save </summary>
        public String version { get { return new Version(_versionMajor, _versionMinor, _versionSave).ToString(); } }
        /// <summary> Archive format in format major.minor </summary>
        public String format { get { return String.Format("{0}.{1}", archFormat / 256, archFormat % 256); } }
        /// <summary> Returns the secured bound product id </summary>
        public Int16 productId { get { return _productId; } }

        protected Stream stream;
        protected BinaryReader binReader;
        protected BinaryWriter binWriter;
        protected DataEntry entry;
        protected String names;
        protected String filter;
        protected UInt32 entriesOffset;
        protected UInt32 namesOffset;
        /// <summary>
        /// Counts bytes read from the current entry so Read never goes past the entry's dataSize.
        /// </summary>
        protected Int32 bytesRead = 0;
        protected DataFile.ARCHFLAGS flags;
        protected List<String> deleted;
        protected Int16 archFormat;
        private String deletedFilePath;
        protected Int32 _versionMajor;
        protected Int32 _versionMinor;
        protected Int32 _versionSave;
        protected Int16 _productId;

        // Static method to read the archive contents from the disk
        public static DataInputStream createInputStream(String path)
        {
            // Excecute with empty password
            return createInputStream(path, null);
        }

        // Static method to read the archive contents from disk
        public static DataInputStream createInputStream(String path, String password)
        {
            // Encoding of properties in datafile...
            System.Text.Encoding asciienc = new System.Text.ASCIIEncoding();

            // Open the stream
            Stream s = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader r = new BinaryReader(s);          // Binary reader for this file

            // Compare datafile header to the one used by the datafile format
            Byte[] header = new Byte[8];
            r.Read(header, 0, 8);
            // The first 8 bytes must be the ASCII signature, otherwise the file is rejected. The
            // opened stream is not closed when this throws.
            if (!asciienc.GetString(header).Equals("-SMArch-"))
            {
                throw new FormatException(Txt.get("datafile.error.file"));
            }

            // Read the version of archive
            Int16 v = r.ReadInt16();

            // Check version
            if (v > 0x200)
            {
                throw new FormatException(Txt.get("datafile.error.version"));
            }
            
            // Create accordingly
            if (v == 0x200)
            {
                return new DataInputStreamV2(r, path, v, password);
            }
            return new DataInputStreamV1(r, path, v);
        }

        ~DataInputStream()
        {
            Txt.log("DataFile.InputStream.Destructor", "Object not disposed!!!");
            // Runs only when DisposeArchive() was never called, since that call suppresses
            // finalization.
            DisposeArchive(false);
        }

        // Static method to allow check that does the file need a password 
        // to read its header.
        public static Boolean isArchiveSecured(String path)
        {
            Int16 productId;
            return isArchiveSecured(path, out productId);
        }

        /// <summary> Returns true if the archive is secured, i.e. password needed to read.
        /// This method also returns the product ID for which the secure file is bound. </summary>
        /// <param name="productId"> Returns the related product ID or zero if archive is not
        /// bound to any product. </param>
        public static Boolean isArchiveSecured(String path, out Int16 productId)
        {
            // Encoding of properties in datafile...
            System.Text.Encoding asciienc = new System.Text.ASCIIEncoding();
            productId = 0;

            // Open the stream
            using (Stream s = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader r = new BinaryReader(s);          // Binary reader for this file

                // Compare datafile header to the one used by the datafile format
                Byte[] header = new Byte[8];
                r.Read(header, 0, 8);
                if (!asciienc.GetString(header).Equals("-SMArch-"))
                {
                    throw new FormatException(Txt.get("datafile.error.file"));
                }

                // Read the version of archive
                Int16 v = r.ReadInt16();

                // Check version
                if (v > 0x200)
                {
                    throw new FormatException(Txt.get("datafile.error.version"));
                }

                // Get from V2 archive
                if (v == 0x200)
                {
                    // Only V2 headers carry flags and a product id right after the version; older
                    // archives always count as unsecured with product id 0.
                    DataFile.ARCHFLAGS f = (DataFile.ARCHFLAGS)r.ReadInt16();
                    productId = r.ReadInt16();
                    if ((f & DataFile.ARCHFLAGS.SECURED) > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Dummy method that is called by BufferedStream.Dispose() when it is
        /// disposing object. Call Stream.Dispose() yourself to dispose archive
        /// </summary>
        public override void Close()
        {
        }

        public void DisposeArchive()
        {
            DisposeArchive(true);
            GC.SuppressFinalize(this);
        }

        protected void DisposeArchive(Boolean disposing)
        {
            if (binReader != null)
            {
                binReader.Close();
                binReader = null;
            }

            if (binWriter != null)
            {
                binWriter.Close();
                binWriter = null;
            }

            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
                stream = null;
            }
        }

        /// <summary> Returns the current size of the archive on disk </summary>
        public Int64 getSize()
        {
            if (stream != null) return stream.Length;
            return 0;
        }

        public override void Flush()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read the specified number of bytes into the buffer at the specified offset
        /// </summary>
        public override int Read(byte[] b, int off, int len)
        {
            if (entry == null)
                throw new InvalidOperationException();

            // Clamps the request to the bytes left in the entry, e.g. dataSize 100, 90 already
            // read and len 50 gives 10. It returns 0 once the entry is exhausted.
            int n = entry.dataSize - bytesRead;
            if (len > n) len = n;

            /** Note that this may return less number of bytes, needs to be checked **/
            n = stream.Read(b, off, len);
            bytesRead += n;
            return n;
        }

        /// <summary>
        /// Seeks to a new position in the underlying base stream
        /// </summary>
        public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case (SeekOrigin.Begin):
                    // Begin is relative to the entry start, while Current moves the raw stream
                    // without checking entry bounds; bytesRead follows the new position.
                    stream.Position = entry.dataOffset + offset;
                    break;

                case (SeekOrigin.Current):
                    stream.Position = stream.Position + offset;
                    break;

                case (SeekOrigin.End):
                    throw new NotSupportedException();
            }
            bytesRead = (Int32)Position;
            return (Position);
        }

        public override void SetLength(Int64 value)
        {
            throw new NotSupportedException();
        }

        public Boolean isEntryDeflated()
        {
            return ((entry.flags & DataEntry.FLAGS.COMPRESSED) > 0);
        }

        public override void Write(Byte[] b, int off, int len)
        {
            throw new NotSupportedException();
        }

        /// <summary> Reads the file which contains the list of deleted files (override archive) </summary>
        protected void readDeletedList(String path)
        {
            // The deleted list lives in an "override" folder next to the archive, as
            // override/deleted.txt.
            path = Path.GetDirectoryName(path);
            path = Path.Combine(path, "override");
            deletedFilePath = Path.Combine(path, "deleted.txt");
            deleted = new List<String>();
            if (File.Exists(deletedFilePath))
            {
                String line;

                using (FileStream stream = File.Open(deletedFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        do
                        {
                            line = reader.ReadLine();
                            if (line != null)
                            {
                                deleted.Add(line);
                            }
                        } while (line != null);
                    }
                }
            }
        }

        /// <summary> Writes the file which contains the list of deleted files (override archive) </summary>
        private void writeDeletedList()
        {
            String path = Path.GetDirectoryName(deletedFilePath);
            if(!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The whole list is rewritten each time, creating the override folder first if needed.
            File.WriteAllLines(deletedFilePath, deleted.ToArray(), System.Text.Encoding.UTF8);
        }

        /** 
         * deletes currently open evaluated resource 
         **/
        public void Delete()
        {
            // Works on the entry opened last; with no entry opened this throws.
            if(!deleted.Contains(entry.name))
            {
                deleted.Add(entry.name);
            }
            writeDeletedList();
        }

        public Boolean Undelete(String name)
        {
            if (deleted.Contains(name))
            {
                deleted.Remove(name);
                writeDeletedList();
                return true;
            }
            return false;
        }

        public Int32 getNumDeleted()
        {
            return deleted.Count;
        }

        /// <summary> Returns the path for all deleted files. This is override
        /// structure and it may not exist </summary>
        /// <param name="sort">Should we sort the return list</param>
        public String[] getDeletedNames(Boolean sort)
        {
            List<String> resnames = new List<string>();
            for (int i = 0; i < deleted.Count; i++)
            {
                String s = deleted[i];
                // filter must already be set via SetEnumFilter; a null filter throws here.
                if (s.StartsWith(filter))
                {
                    resnames.Add(s);
                }
            }
            if (sort) resnames.Sort();

            return resnames.ToArray();
        }

        /// <summary>
        /// Sets the filter by which we will be enumerating entries. Default
        /// is empty string. After entries have been returned with enumerator
        /// interface, they are returned starting from the root folder.
        /// </summary>
        /// <param name="startingFrom">new filter string</param>
        public void SetEnumFilter(String startingFrom)
        {
            // Backslashes become forward slashes so Windows-style paths match the stored entry
            // names.
            filter = startingFrom.Replace("\\", "/");
        }

        // -------------------------------------------------------------------
        // Interface implements
        // -------------------------------------------------------------------

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
