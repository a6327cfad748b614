/*
 * Reads and writes a course's per-user progress file and copies its revised items into the SQLite
 * database. The file starts with an 8-byte ASCII marker and a fixed header of scheduling values.
 * Two more 8-byte markers follow, each introducing a BinaryFormatter graph: first the engine's
 * optimization record, then the item collection. Loading falls back to the .bak copy when the main
 * file cannot be read, and saving moves the main file into .bak first when the backup's date is
 * not today. The bytes buffer and the reader and writer fields are replaced by each load or save,
 * so one must finish before another starts on the same instance.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;

namespace DORDANOR.forms.sql {
    public class MemoCourseConverter : MemoCourse {
        public int lastPageIndex {
            get { return _lastPageIndex; }
            set { _lastPageIndex = value; }
        }
        public const string FILE_EXT = ".smusr";
        public const string BAK_EXT = ".bak";
        /// <summary>
        /// Every marker is exactly 8 ASCII characters, which matches the fixed 8-byte reads in
        /// checkChunk and the 8-byte writes in saveToFile.
        /// </summary>
        private const string ARCH_ID = "-SMUser-";
        private const string DATA_CHUNK = "DataChnk";
        private const string ITEMS_CHUNK = "ItmsChnk";
        private const string OPTREC_CHUNK = "OpRcChnk";
        /// <summary>
        /// Files with a higher header version are rejected. Files at this version carry the extra
        /// header block read under the version check in the loader.
        /// </summary>
        private const Int16 ALGORITHM_VERSION = 2049;
        private byte[] bytes;
        private BinaryReader binReader;
        private BinaryWriter binWriter;
        private Encoding enc;
        private BinaryFormatter bf;
        protected string dataPath;
        Int16 _unused1;
        private int _lastPageIndex;
        public ItemCollection _items;
        public ItemCollection MemoItems { get { return _items; } }
        /// <summary>
        /// Both paths join the user's data folder with the course guid, so guid abc gives abc.smusr
        /// and abc.bak.
        /// </summary>
        public string filePath { get { return Path.Combine(dataPath, guid + FILE_EXT); } }
        public string filePathBak { get { return Path.Combine(dataPath, guid + BAK_EXT); } }
        public MemoCourseConverter() {
            enc = new ASCIIEncoding();
            bf = new BinaryFormatter();
            _items = new ItemCollection(0);
        }
        /// <summary>
        /// The guid attribute read here decides both file names used by loading and saving.
        /// </summary>
        public MemoCourseConverter(User user, XmlReader node) : this() {
            dataPath = user.dataPath;
            _title = node.GetAttribute("name");
            _path = node.GetAttribute("path");
            _guid = node.GetAttribute("guid");
        }
        /// <summary>
        /// The private loader turns every failure, corruption included, into FileNotFoundException,
        /// so a damaged main file also leads to the backup attempt. If the backup fails too, broken
        /// is set, which makes saveToFile do nothing, and the main file's exception is rethrown.
        /// </summary>
        public void loadFromFile() {
            StopWatch sw = new StopWatch();
            try {
                try {
                    loadFromFile(filePath);
                } catch (FileNotFoundException fne) {
                    try {
                        loadFromFile(filePathBak);
                        Txt.MessageError(fne.Message);
                        Txt.MessageInfo(Txt.get("learn.info.file-recovered"));
                    } catch (FileNotFoundException) {
                        broken = true;
                        throw fne;
                    }
                }
            } finally {
                sw.Stop("CourseRecord.load");
                // Leaves MemoItems non-null even after a failed load.
                if (_items == null) {
                    _items = new ItemCollection(0);
                }
            }
        }
        private void loadFromFile(string path) {
            FileStream fs = null;
            try {
                fs = File.Open(path, FileMode.Open, FileAccess.Read);
                binReader = new BinaryReader(fs);
                bytes = new byte[8];

                checkChunk(ARCH_ID);
                // The header after the marker is 28 bytes: four Int16 values, a float, two Int32
                // values and an Int64 date. Version 2049 and later adds 16 more bytes. The order
                // must match saveToFile exactly.
                Int16 version = binReader.ReadInt16();
                if (version > ALGORITHM_VERSION) {
                    throw new FormatException(Txt.get("datafile.error.algorithm"));
                }
                _flags = (ARCHFLAGS)binReader.ReadInt16();
                _newItemsDaily = binReader.ReadInt16();
                _todayItemsDone = binReader.ReadInt16();
                requestedFI = binReader.ReadSingle();
                lastPageIndex = binReader.ReadInt32();
                _today = binReader.ReadInt32();
                _subscribeDate = DateTime.FromBinary(binReader.ReadInt64());
                // Older files end their header here, so these four fields keep whatever values
                // they already had.
                if (version >= 2049) {
                    _versionSave = binReader.ReadInt32();
                    lastServerUpdate = DateTime.FromBinary(binReader.ReadInt64());
                    keyboardLayout = binReader.ReadInt16();
                    _unused1 = binReader.ReadInt16();
                }
                checkChunk(OPTREC_CHUNK);
                // Deserialization reads straight from the underlying stream, picking up right
                // after the marker.
                _engine.OptRec = (OptimizationRecord)bf.Deserialize(binReader.BaseStream);
                checkChunk(ITEMS_CHUNK);
                // Skips the item count that saveToFile writes ahead of the collection.
                binReader.ReadInt32();
                _items = (ItemCollection)bf.Deserialize(binReader.BaseStream);
                // The index is rebuilt after deserialization, and the course's value is then
                // passed on to the collection.
                _items.rebuildIndex();
                _items.requestedFI = _requestedFI;
            } catch (DirectoryNotFoundException) {
                throw new FileNotFoundException(
                    string.Format(Txt.get("learn.error.no-file"), title,path), path);
            } catch (FileNotFoundException) {
                throw new FileNotFoundException(
                    string.Format(Txt.get("learn.error.no-file"), title,path), path);
            } catch (Exception) {
                throw new FileNotFoundException(
                    string.Format(Txt.get("learn.error.corrupted-file"), title), path);
            } finally {
                if (fs != null) {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }
        private bool checkChunk(string id) {
            // A short read at the end of the stream returns false without throwing. Only a full 8
            // bytes that differ from id raise FormatException.
            if (binReader.Read(bytes, 0, 8) < 8) {
                return false;
            }
            string chunk = enc.GetString(bytes);
            if (!chunk.Equals(id)) {
                throw new FormatException(Txt.get("datafile.error.user-file"));
            }
            return true;
        }
        public void saveToFile() {
            FileStream fs = null;
            try {
                if (broken) return;

                // DateInDays.isSame decides whether the backup is from today. When it is not, the
                // old backup is deleted and the current file becomes the new backup. A missing
                // backup reports an early default date, so it also triggers this step.
                if (!DateInDays.isSame(File.GetLastWriteTime(filePathBak), DateTime.Now)) {
                    if (File.Exists(filePathBak)) {
                        File.Delete(filePathBak);
                    }
                    if (File.Exists(filePath)) {
                        File.Move(filePath, filePathBak);
                    }
                }
                // File.Create truncates any existing file, so every value is rewritten in full.
                fs = File.Create(filePath, 102400, FileOptions.SequentialScan);
                binWriter = new BinaryWriter(fs);
                bytes = enc.GetBytes(ARCH_ID);
                binWriter.Write(bytes, 0, 8);
                binWriter.Write(ALGORITHM_VERSION);
                binWriter.Write((Int16)_flags);
                binWriter.Write(newItemsDaily);
                binWriter.Write(todayItemsDone);
                binWriter.Write(requestedFI);
                binWriter.Write(lastPageIndex);
                binWriter.Write(today);
                binWriter.Write(_subscribeDate.ToBinary());
                // These fields are always written because the version written is 2049.
                binWriter.Write(versionSave);
                binWriter.Write(lastServerUpdate.ToBinary());
                binWriter.Write(keyboardLayout);
                binWriter.Write(_unused1);
                bytes = enc.GetBytes(OPTREC_CHUNK);
                binWriter.Write(bytes, 0, 8);
                bf.Serialize(binWriter.BaseStream, _engine.OptRec);
                bytes = enc.GetBytes(ITEMS_CHUNK);
                binWriter.Write(bytes, 0, 8);
                // The count is written ahead of the collection, and the loader reads and discards
                // it.
                binWriter.Write(_items.Count);
                bf.Serialize(binWriter.BaseStream, _items);
            } catch (IOException) {
                // On an IO error the user is asked, and answering Yes calls save().
                if (Txt.MessageRequest_Yes(string.Format(Txt.get("datafile.error.access-denied"), filePath)) == DialogResult.Yes) {
                    save();
                }
            } finally {
                if (fs != null) {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }
        /// <summary>
        /// Saves every revised item inside one transaction, stepping through them with the cursor
        /// next. After success _items is null, so MemoItems returns null until the course is loaded
        /// again. Any exception rolls the transaction back and is rethrown.
        /// </summary>
        public void saveMemoItems() {
            SQLite db = SQLite.getInstance();
            SQLiteTransaction transact = null;
            try {
                transact = db.beginTransaction();
                int next = 0;
                _items.courseId = _id;
                MemoItem item = _items.getNextRevised(ref next);
                while (item != null) {
                    item.save();
                    item = _items.getNextRevised(ref next);
                }
                _items = null;
                db.commitTransaction(transact);
            } catch (Exception e) {
                db.rollbackTransaction(transact);
                throw e;
            }
        }
    }
}
