using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;

namespace DORDANOR.data.course.undo_redo
{
    /// <summary>
    /// Klasa obiektu w serializacji. Przechowuje informacje o polozeniu i rozmiarze obiektu <code>UndoRedoElement</code>.
    /// </summary>
    internal class FileEntry : IComparable<FileEntry>
    {
        /// <summary>
        /// Byte length stored in the file, including the 4-byte length prefix when compressed.
        /// </summary>
        private int elementSize;
        private long elementOffset;
        private bool compressed;

        public FileEntry(long elementOffset, int elementSize, bool compressed)
        {
            this.elementOffset = elementOffset;
            this.elementSize = elementSize;
            this.compressed = compressed;
        }

        /// <summary>
        /// Orders entries by file offset only, so two entries at the same offset compare equal.
        /// </summary>
        public int CompareTo(FileEntry fe)
        {
            if (elementOffset > fe.elementOffset)
                return 1;
            else if (elementOffset < fe.elementOffset)
                return -1;
            else
                return 0;
        }

        public int ElementSize
        {
            get { return this.elementSize; }
        }

        public long ElementOffset
        {
            get { return this.elementOffset; }
        }

        public bool Compressed
        {
            get { return this.compressed; }
        }
    }

    /// <summary>
    /// Klasa obslugi struktur undo/redo w trybie edycji.
    /// </summary>
    internal class UndoRedoFileManager
    {
        private long maxFileSize;
        private FileStream FS;
        private String fileName;
        private BinaryFormatter formatter;
        private UndoRedoCollection Collection;

        /// <summary>
        /// Konstruktor maxymalny.
        /// </summary>
        /// <param name="_maxFileSizeMB">Maksymalny rozmiar (w MB) pliku tymczasowego przechowujacego elementy UndoRedo.</param>
        public UndoRedoFileManager(int _maxFileSizeMB)
        {
            // Values below 100 MB are raised to 100 MB; otherwise MB are converted to bytes by
            // shifting left 20 bits, for example 150 becomes 157286400.
            this.maxFileSize = (_maxFileSizeMB < 100) ? 100 * 1024 * 1024 : ((long)_maxFileSizeMB << 20);

            // A new GUID in the name gives each manager its own temporary file.
            this.fileName = System.IO.Path.GetTempPath() + "smed_" + Guid.NewGuid().ToString();
            this.Collection = new UndoRedoCollection();
            this.formatter = new BinaryFormatter();
            // Clear creates or truncates the file and opens FS on it.
            Clear();
        }

        /// <summary>
        /// The temporary file is deleted only when FS is still open; a failed delete is ignored.
        /// </summary>
        ~UndoRedoFileManager()
        {
            if (FS != null)
            {
                FS.Close();
                FS = null;
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Dokleja element do kolekcji, uwzgledniajac rozmiar pliku tymczasowego.
        /// </summary>
        /// <param name="element">Element konczacy operacje.</param>
        public void Add(UndoRedoElement element)
        {
            // Every element is compressed except one of type PAGES with action DELETE.
            bool compress = (element.ElementType != UNDOREDO_ELEMENT_TYPE.PAGES) || (element.ActionType != UNDOREDO_ACTION_TYPE.DELETE);
            byte[] bytes = SerializeElement(element, compress);

            // dany element wiekszy od rozmiaru pliku tymczasowego !!!

            if (bytes.Length > maxFileSize)
                return;

            FileEntry lastEntry = Collection.LastUndo;
            FileEntry firstEntry = Collection.FirstUndo;

            FileEntry fe;

            // nie ma wpisow w pliku, pierwszy element

            if (lastEntry == null)
            {
                fe = new FileEntry(0, bytes.Length, compress);
                WriteElement(fe, bytes);
                return;
            }

            // sprawdzam czy wpis miesci sie bezposrednio za ostani wpisem

            long epos;

            // When the last entry is not before the first one, the data has not wrapped yet, so
            // the space after the last entry is tried first.
            if (lastEntry.ElementOffset >= firstEntry.ElementOffset)
            {
                epos = lastEntry.ElementOffset + lastEntry.ElementSize;
                // For example, with 100 MB max, a last entry ending at 99 MB and a 2 MB element,
                // this fails and the oldest entries get evicted.
                if (epos + bytes.Length <= maxFileSize)
                {
                    fe = new FileEntry(epos, bytes.Length, compress);
                    WriteElement(fe, bytes);
                    return;
                }
            }

            // wyliczam ile miejsca usunac aby wpisac nowy element
            long freeSize = 0;

            // After wrapping, the gap between the end of the newest entry and the start of the
            // oldest is already free.
            long off2 = lastEntry.ElementOffset + lastEntry.ElementSize;
            if (firstEntry.ElementOffset > off2)
                freeSize = firstEntry.ElementOffset - off2;

            epos = firstEntry.ElementOffset;

            // kasuje pierwszy entry

            while (freeSize < bytes.Length && Collection.FirstUndo != null)
            {
                freeSize += Collection.FirstUndo.ElementSize;
                Collection.RemoveFirstUndo();
            }

            firstEntry = Collection.FirstUndo;

            // dodaje

            if (firstEntry != null && (off2 + bytes.Length <= firstEntry.ElementOffset || firstEntry.ElementOffset == 0))
                epos = off2;
            else
                epos = 0;

            fe = new FileEntry(epos, bytes.Length, compress);
            WriteElement(fe, bytes);
        }

        /// <summary>
        /// Pobranie nastepnego elementu.
        /// </summary>
        /// <returns>Zwraca nastepny element lub <code>null</code>.</returns>
        public UndoRedoElement Next()
        {
            // jesli brak elementow
            if (Collection.RedoCount() == 0)
                return null;

            // A temporary file removed from outside empties the whole history rather than reading
            // from a missing file.
            if (!File.Exists(fileName))
            {
                Clear();
                return null;
            }

            FileEntry fe = Collection.Next();
            if (fe == null)
                return null;

            return ReadElement(fe);
        }

        /// <summary>
        /// Pobranie poprzedniego elementu.
        /// </summary>
        /// <returns>Zwraca poprzedni element lub <code>null</code>.</returns>
        public UndoRedoElement Previous()
        {
            if (Collection.UndoCount() == 0)
                return null;

            if (!File.Exists(fileName))
            {
                Clear();
                return null;
            }

            FileEntry fe = Collection.Previous();
            if (fe == null)
                return null;

            return ReadElement(fe);
        }

        /// <summary>
        /// Zapis elementu
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="bytes"></param>
        private void WriteElement(FileEntry entry, byte[] bytes)
        {
            // The entry is added to the collection before the bytes are written, so a failed write
            // leaves an entry pointing at unwritten data.
            Collection.Add(entry);
            WriteElementBytes(entry, bytes);
        }

        /// <summary>
        /// Odczyt elementu
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private UndoRedoElement ReadElement(FileEntry entry)
        {
            byte[] bytes = ReadElementBytes(entry);
            if (bytes != null)
                return DeserializeElement(bytes, entry.Compressed);
            else
                return null;
        }

        /// <summary>
        /// Odczyt bajtow obiektu <code>UndoRedoElement</code> z pliku tymczasowego.
        /// </summary>
        /// <param name="entry">Zmienna przechowujaca polozenie i rozmiar obiektu <code>UndoRedoElement</code></param>
        /// <returns></returns>
        private byte[] ReadElementBytes(FileEntry entry)
        {
            // odczytuje wpis
            byte[] bytes = new byte[entry.ElementSize];
            
            FS.Seek(entry.ElementOffset, SeekOrigin.Begin);
            // A short read, for example past the end of the file, returns null instead of partial
            // bytes.
            int len = FS.Read(bytes, 0, bytes.Length);

            if (len == entry.ElementSize)
                return bytes;
            else
                return null;
        }

        /// <summary>
        /// Zapis bajtow obiektu <code>UndoRedoElement</code> do pliku tymczasowego.
        /// </summary>
        /// <param name="entry">Zmienna przechowujaca polozenie i rozmiar obiektu <code>UndoRedoElement</code></param>
        /// <param name="bytes">Tablica przechowujaca obiekt <code>UndoRedoElement</code> w postaci zserializowanej.</param>
        private void WriteElementBytes(FileEntry entry, byte[] bytes)
        {
            FS.Seek(entry.ElementOffset, SeekOrigin.Begin);
            FS.Write(bytes, 0, entry.ElementSize);
            // Flushes after every write so that a later read through the same stream sees the
            // data.
            FS.Flush();
        }

        /// <summary>
        /// Serializuje obiekt do strumienia pamieci, ktory nastepnie jest zapisany do pliku tymczasowego.
        /// </summary>
        /// <param name="el">Obiekt do zserializowania.</param>
        /// <returns>Tablica bajtow.</returns>
        private byte[] SerializeElement(UndoRedoElement el, bool compress)
        {
            if (el == null)
                throw new System.NullReferenceException();

            using (MemoryStream ms = new MemoryStream())
            {
                formatter.Serialize(ms, el);
                ms.Flush();

                if(!compress)
                    return ms.ToArray();

                byte[] comp = CompressBytes(ms.ToArray());

                byte[] buff = new byte[comp.Length + 4];
                // Compressed layout: a 4-byte uncompressed length (BitConverter, so machine byte
                // order) followed by the GZip data.
                Buffer.BlockCopy(BitConverter.GetBytes((int)ms.Length), 0, buff, 0, 4);
                Buffer.BlockCopy(comp, 0, buff, 4, comp.Length);

                return buff;
            }
        }

        /// <summary>
        /// Deserializacja obiektu z tablicy bajtow.
        /// </summary>
        /// <param name="bytes">Bajty.</param>
        private UndoRedoElement DeserializeElement(byte[] bytes, bool decompress)
        {
            byte[] decomp = null;

            if (decompress)
            {
                // The length prefix sizes the output buffer; the 4 header bytes are skipped when
                // the stream is created.
                int s = BitConverter.ToInt32(bytes, 0);
                decomp = new byte[s];

                using (MemoryStream ms = new MemoryStream(bytes, 4, bytes.Length - 4))
                {
                    DecompressBytes(ms, decomp);
                }
            }

            // Only SerializationException is caught and shown; other exceptions propagate to the
            // caller.
            try
            {
                if (!decompress)
                    decomp = bytes;
                using (MemoryStream ms = new MemoryStream(decomp))
                {
                    UndoRedoElement el = (UndoRedoElement)formatter.Deserialize(ms);
                    return el;
                }
            }
            catch (SerializationException e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }

        private byte[] CompressBytes(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    zip.Write(bytes, 0, bytes.Length);
                    // Closing the GZip stream writes its final block before ms.ToArray, which
                    // still works on a closed MemoryStream.
                    zip.Close();
                    return ms.ToArray();
                }
            }
        }

        private void DecompressBytes(Stream compressedStream, byte[] decompBytes)
        {
            using (GZipStream zip = new GZipStream(compressedStream, CompressionMode.Decompress))
            {
                int total = 0;
                int read;
                // Loops because one GZip Read may return fewer bytes than requested.
                while (total < decompBytes.Length && (read = zip.Read(decompBytes, total, decompBytes.Length - total)) > 0)
                    total += read;
            }
        }

        private void DecompressBytes(byte[] compBytes, byte[] decompBytes)
        {
            using (MemoryStream ms = new MemoryStream(compBytes))
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    zip.Read(decompBytes, 0, decompBytes.Length);
                }
            }
        }

        private byte[] DecompressBytes(byte[] bytes, int decompressedSize)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    byte[] decompBytes = new byte[decompressedSize];
                    zip.Read(decompBytes, 0, decompBytes.Length);
                    return decompBytes;
                }
            }
        }

        /// <summary>
        /// Usuwanie wszystkich element UndoRedo.
        /// </summary>
        public void Clear()
        {
            // Drops all entries and reopens the file with FileMode.Create, which truncates it.
            Collection.Clear();
            if (FS != null)
                FS.Close();
            try
            {
                FS = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
            }
            catch (IOException)
            {
                // If the file cannot be created, FS keeps the stream closed above or stays null,
                // and FileError reports it.
                MessageBox.Show(Txt.get("course.undo-redo.error.create-file"));
            }
        }

        /// <summary>
        /// Zwraca ilosc wolnego miejsca w pliku przechowujacym stan "undo".
        /// </summary>
        /// <returns>Ilosc wolnego miejsca przeznaczony na stan "undo".</returns>
        public long FileFragmentationBytes()
        {
            // Bytes in the file not used by undo entries; redo entries and gaps both count here,
            // and -1 means there is no stream.
            if(FS != null)
                return FS.Length - Collection.UndoEntriesSize();
            else
                return -1;
        }

        /// <summary>
        /// Zwraca ilosc wszystkich element w przechowywanych w pliku tymczasowym.
        /// </summary>
        /// <returns>Ilosc element w <code>FS</code>.</returns>
        public int Count()
        {
            return UndoCount() + RedoCount();
        }

        /// <summary>
        /// Zwraca ilosc element w kolekcji "undo".
        /// </summary>
        /// <returns>Ilosc element w kolekcji "undo".</returns>
        public int UndoCount()
        {
            return Collection.UndoCount();
        }

        /// <summary>
        /// Zwraca ilosc wszystkich element w kolekcji "redo".
        /// </summary>
        /// <returns>Ilosc elementow w kolekcji "redo".</returns>
        public int RedoCount()
        {
            return Collection.RedoCount();
        }

        public long MaxFileSize
        {
            get { return this.maxFileSize; }
        }

        public bool FileError
        {
            get { return (FS == null || !FS.CanRead || !FS.CanWrite); }
        }

    }
}
