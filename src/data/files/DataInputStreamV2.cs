/*
 * Reads a version 2 course archive whose directory is a table of fixed 32-byte hash records sorted
 * by name hash, plus one string of names separated by '|'. The constructor parses the header,
 * loads both tables, XOR-decodes the hash table with the password when the archive is secured and
 * loads the deleted list, so every other method depends on it having run. Lookups hash the
 * normalized file name and binary-search the table. Size queries and enumeration hide deleted
 * entries, while seeking and enumeration leave the found record in the shared entry field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.IO;
using DORDANOR.data.course;

namespace DORDANOR.data.files
{

    public class DataInputStreamV2 : DataInputStream
    {

        /// <summary>
        /// Raw 32-byte records, numEntries of them, decoded one at a time by NameHash.getEntry.
        /// </summary>
        private byte[] hashTab;
        private int numEntries;
        private uint hashOffset;

        public DataInputStreamV2(BinaryReader br, string path, short ver, string password)
        {

            binReader = br;
            stream = br.BaseStream;

            archFormat = ver;

            System.Text.Encoding a = new System.Text.ASCIIEncoding();

            // Header
            flags = (DataFile.ARCHFLAGS)binReader.ReadInt16();
            _productId = binReader.ReadInt16();
            _versionMajor = binReader.ReadInt32();
            _versionMinor = binReader.ReadInt32();
            _versionSave = binReader.ReadInt32();
            // These offsets are absolute stream positions used to jump to the entry, name and hash
            // tables.
            entriesOffset = binReader.ReadUInt32();
            namesOffset = binReader.ReadUInt32();
            hashOffset = binReader.ReadUInt32();

            // Namenstabelle lesen
            stream.Position = namesOffset;
            // A 32-bit value precedes the name string and is skipped; ReadString then reads the
            // length-prefixed names.
            binReader.ReadUInt32();
            names = binReader.ReadString();

            // Hash-Tabelle lesen
            stream.Position = this.hashOffset;
            this.numEntries = binReader.ReadInt32();
            hashTab = binReader.ReadBytes(numEntries * 32);

            if (this.secured)
            {
                if (!string.IsNullOrEmpty(password))
                {
                    // XOR-Verschlüsselung der Hash-Tabelle
                    byte[] pwTab = a.GetBytes(password);
                    // The ASCII password bytes are applied cyclically: with a 3-byte password,
                    // table byte i is XORed with password byte i mod 3.
                    int pw = 0;
                    for (int i = 0; i < this.hashTab.Length; i++)
                    {
                        this.hashTab[i] = (byte)(this.hashTab[i] ^ pwTab[pw]);
                        pw++;
                        if (pw >= pwTab.Length)
                        {
                            pw = 0;
                        }
                    }
                }
                else
                {
                    // A secured archive without a password cannot be read, so construction fails.
                    throw new ArgumentException("Course is encrypted. Password required!");
                }
            }

            // Liste mit gelöschten Files aus File laden
            readDeletedList(path);
        }

        public override int getNumEntries()
        {
            return this.numEntries;
        }

        /// <summary>
        /// Returns 0 for names that are absent or deleted; a hash match with a different stored
        /// name throws from searchHashTab instead.
        /// </summary>
        public override long getFileSize(String name)
        {
            DataEntry e = this.searchHashTab(name);
            if (e != null && !deleted.Contains(e.name))
            {
                return e.dataSize;
            }
            else
            {
                return 0L;
            }
        }

        public override long countSize(Media.TYPE type)
        {
            long size = 0L;
            // Entries sharing a data offset are counted once: two names at offset 1000 with 50
            // bytes each add 50, not 100.
            List<uint> dups = new List<uint>();

            for (int e = 0; e < hashTab.Length; e += 32)
            {
                DataEntry de = NameHash.getEntry(hashTab, e, this.names);
                if (!deleted.Contains(de.name) &&
                    Media.getFileType(de.name) == type &&
                    !dups.Contains(de.dataOffset))
                {
                    size += de.dataSize;
                    dups.Add(de.dataOffset);
                }
            }
            return size;
        }

        public override bool SeekEntry(String name, bool throwOnFileNotFound)
        {
            this.entry = this.searchHashTab(name);
            if (this.entry != null)
            {
                // Moves the shared stream to the entry's data and restarts the byte count for the
                // new entry.
                this.stream.Position = this.entry.dataOffset;
                this.bytesRead = 0;
                return true;
            }
            else
            {
                if (throwOnFileNotFound)
                {
                    throw new FileNotFoundException("", name);
                }
                else
                {
                    return false;
                }
            }
        }

        private DataEntry searchHashTab(String fileName)
        {
            // Backslashes become slashes and the name is lowercased before hashing, so
            // "Media\A.png" and "media/a.png" find the same record.
            fileName = fileName.Replace("\\", "/").ToLower();
            int start = 0;
            int limit = this.numEntries;
            int middle = -1;
            int pos, lastMiddle;
            byte[] hash = NameHash.computeHash(fileName);

            while (start != limit)
            {
                lastMiddle = middle;
                // start moves to middle rather than middle + 1, so the search ends when middle
                // repeats: with 4 entries and a hash above all of them, middle goes 2, 3, 3 and
                // the loop breaks, returning null.
                middle = start + (limit - start) / 2;
                if (lastMiddle == middle)
                {
                    break;
                }
                pos = middle * 32;
                int comp = NameHash.CompareHash(hash, 0, this.hashTab, pos);
                if (comp > 0)
                {
                    start = middle;
                }
                else if (comp < 0)
                {
                    limit = middle;
                }
                else
                {
                    DataEntry e = NameHash.getEntry(this.hashTab, pos, this.names);
                    // Equal hashes with a different stored name are reported as a missing file
                    // rather than as no match.
                    if (e.name != fileName)
                    {
                        throw new System.IO.FileNotFoundException("", fileName);
                    }
                    return e;
                }
            }
            return null;
        }

        public override IEnumerator<DataEntry> GetEnumerator()
        {
            // Each yielded record is also left in the shared entry field, which SeekEntry sets
            // too.
            this.entry = null;
            if (this.filter != null && this.filter.Length > 0)
            {
                int pos = 0;
                do
                {
                    pos = this.names.IndexOf(this.filter, pos);
                    if (pos >= 0)
                    {
                        // A name runs from the match to the next '|' or to the end of the name
                        // table.
                        int end = names.IndexOf("|", pos);
                        if (end < 0)
                        {
                            end = this.names.Length;
                        }
                        string name = this.names.Substring(pos, end - pos);
                        // Advancing pos makes the next IndexOf start past this match; the
                        // character at pos - 2 is the one just before the match and must be '|',
                        // so only matches at the start of a name are looked up.
                        pos++;
                        if (pos <= 0 || this.names.Substring(pos - 2, 1) == "|")
                        {
                            this.entry = this.searchHashTab(name);
                            // The found name must also begin with the filter and not be deleted.
                            if (this.entry != null && !this.deleted.Contains(this.entry.name) && this.entry.name.StartsWith(this.filter))
                            {
                                yield return this.entry;
                            }
                        }
                    }
                } while (pos >= 0);
            }
            else
            {
                for (int offset = 0; offset < this.hashTab.Length; offset += 32)
                {
                    this.entry = NameHash.getEntry(hashTab, offset, this.names);
                    if (!this.deleted.Contains(this.entry.name))
                    {
                        yield return this.entry;
                    }
                }
            }

        }
    }
}
