/*
 * Reads the table of contents of a version-1 archive and looks up, sizes and enumerates its
 * entries. The constructor expects the reader positioned just past the version field. It parses
 * flags, the entry-table offset and the names offset, matching the header DataOutputStream writes
 * without format2. Entries stay in file order, which the writer sorted, so lookups use binary
 * search. Entries in the inherited deleted set are skipped when enumerating and counting.
 */
using System.Collections.Generic;
using System.IO;

namespace DORDANOR.data.files {
    public class DataInputStreamV1 : DataInputStream {
        List<DataEntry> entries;

        public DataInputStreamV1(BinaryReader br, string path, short ver) {
            binReader = br;
            stream = br.BaseStream;
            archFormat = ver;
            flags = (DataFile.ARCHFLAGS)binReader.ReadInt16();
            entriesOffset = binReader.ReadUInt32();
            namesOffset = binReader.ReadUInt32();
            stream.Position = namesOffset;
            // Skips the names-length integer that the writer stores before the length-prefixed
            // string.
            binReader.ReadUInt32();
            names = binReader.ReadString();

            stream.Position = entriesOffset;
            int num = binReader.ReadInt32();
            entries = new List<DataEntry>(num);
            for (int i = 0; i < num; i++) {
                // Each entry reads its name out of the shared names string.
                entry = DataEntry.read(binReader, names);
                entries.Add(entry);
            }

            readDeletedList(path);
        }

        public override int getNumEntries() {
            return entries.Count;
        }

        /// <summary>
        /// Path separators are normalized but case is not; a missing name gives 0.
        /// </summary>
        public override long getFileSize(string name) {
            name = name.Replace(@"\", "/");
            DataEntry tmpEntry = new DataEntry(name);
            int i = entries.BinarySearch(tmpEntry);
            return (i >= 0) ? entries[i].dataSize : 0;
        }
        public override long countSize(course.Media.TYPE type) {
            long size = 0;
            // The writer stores duplicate content once and points several entries at the same
            // offset, so each offset is counted only once.
            List<uint> countedOffsets = new List<uint>();
            foreach (DataEntry e in entries) {
                if (!deleted.Contains(e.name) && course.Media.getFileType(e.name) == type && !countedOffsets.Contains(e.dataOffset)) {
                    size += e.dataSize;
                    countedOffsets.Add(e.dataOffset);
                }
            }
            return size;
        }

        /// <summary>
        /// On success the stream is positioned at the entry's data and bytesRead is reset. On
        /// failure, entry is left holding the search probe rather than null.
        /// </summary>
        public override bool SeekEntry(string name, bool throwOnFileNotFound) {
            name = name.Replace(@"\", "/").ToLower();
            this.entry = null;
            this.entry = new DataEntry(name);
            int i = entries.BinarySearch(this.entry);
            if (i >= 0) {
                this.entry = entries[i];
                stream.Position = this.entry.dataOffset;
                bytesRead = 0;
                return true;
            } else if (throwOnFileNotFound)
                throw new FileNotFoundException("", name);
            return false;
        }

        public override IEnumerator<DataEntry> GetEnumerator() {
            entry = null;
            // Names sharing the filter prefix sit together in sorted order, starting at the match
            // or at its insertion point (~i). Iteration stops at the first name without the
            // prefix. For example, with entries "a", "img/1", "img/2", "snd/x" and filter "img/",
            // it starts at index 1, yields both img entries and stops at "snd/x".
            if (filter != null && filter.Length > 0) {
                entry = new DataEntry(filter);
                int i = entries.BinarySearch(entry);
                if (i < 0) {
                    i = ~i;
                    if (i == entries.Count)
                        yield break;
                }
                for (int j = i; j < entries.Count; j++) {
                    entry = entries[j];
                    if (deleted.Contains(entry.name)) continue;
                    if (!string.IsNullOrEmpty(filter) && !entry.name.StartsWith(filter)) yield break;
                    yield return entry;
                }
            } else {
                foreach (DataEntry en in entries) {
                    if (deleted.Contains(en.name)) continue;
                    entry = en;
                    yield return entry;
                }
            }
        }
    }
}
