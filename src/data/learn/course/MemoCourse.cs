using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.course.filters;
using DORDANOR.data.learn.plan;
using DORDANOR.data.course;
using DORDANOR.data.files;
using DORDANOR.data.database;
using DORDANOR.forms.sql;
using DORDANOR.forms;
using DORDANOR.data.registry;
using DORDANOR.forms.calendar;

namespace DORDANOR.data.learn.course
{
    /// <summary>
    /// The debugger shows title, guid and menuOrder, which are the same values that ToString and
    /// CompareTo use.
    /// </summary>
    [DebuggerDisplay("Name={title}, Guid={guid}, MenuOrder={menuOrder}")]
    public class MemoCourse : StageLists, IComparable<MemoCourse>, DORDANOR.data.learn.course.interfaces.IMemoCourseStats, IDisposable
    {
        /// <summary>
        /// Serves two purposes: it is how long after lastFreeDaysUpdate moveRepetitionsAfterYear
        /// runs again, and it is how far ahead of now free week days are expanded into calendar
        /// days and repetitions are shifted. It is static and writable, so changing it affects
        /// every course.
        /// </summary>
        public static int MOVE_REPEITIONS_YEARS = 1;

        /// <summary>
        /// Stored as a short in the Courses.Flags column. The values are distinct powers of two, so
        /// setFlag, clearFlag and isFlag can combine and test them as bits.
        /// </summary>
        [Flags]
        public enum ARCHFLAGS : short
        {
            NONE = 0,
            STRUCTURE_SYNCHRONIZED = 1,
            MEMO_COURSE_UPDATED = 2,
            COURSE_EDITABLE = 4,
            SELECTED_FOR_SYNCHRO = 8,	// used in dialog
            SECURED_COURSE = 16,
            SECURED_PATCHES = 32
        }

        public enum ITEMS_ORDER : int
        {
            LEVEL_TREE, LEVEL_FREQUENCY, LEVEL_ABC,
            EXAM_TREE, EXAM_FREQUENCY, EXAM_ABC,
            CATEGORY_TREE, CATEGORY_FREQUENCY, CATEGORY_ABC
        }

        /// <summary>
        /// Exposed read-only through isBroken.
        /// </summary>
        protected bool broken = false;

        /// <summary>
        /// These commands are prepared once per instance in PrepareQueries and reused through
        /// db.setCommand. Dispose releases them, and methods that use them cannot run after
        /// Dispose.
        /// </summary>
        private SQLiteCommand cmdInsert, cmdUpdate, cmdLoad, cmdLoadItem, cmdAllItems;
        private SQLiteCommand cmdMoveRepetitions;
        private SQLiteCommand cmdMoveBackRepetitions;

		/// <summary>
		/// Single-entry cache for GetMemoItem, keyed by page number. Callers get the cached object
		/// itself, so changes they make to it are seen by the next call for the same page until
		/// resetMemoItemCache clears it.
		/// </summary>
		private MemoItem lastMemoItem;

        /// <summary>
        /// Null until getSubtypes first loads it, and it is assigned only there, so later changes
        /// to the Subtypes table are not seen by this instance.
        /// </summary>
        private Subtype[] subtypes;
        /// <summary>
        /// Captured from the personal settings when the object is built. isDayFreeWeekDay uses it
        /// to choose how weekday numbers are counted.
        /// </summary>
        private int uiLang;

        // ************************ PROPERTIES ************************

        // not synchronized
        protected int _id;
        /// <summary>
        /// Stays 0 until create, load or an inserting save assigns the database row id.
        /// </summary>
        public int id { get { return _id; } }

        protected string _title;
        public string title { get { return _title; } set { _title = value; } }

        protected string _path;
        public string path { get { return _path; } set { _path = value; } }

        protected string _guid;
        public string guid { get { return _guid; } set { _guid = value; } }

        protected string _boxLink;
        public string boxLink { get { return _boxLink; } }  // not synchronized
        
        // not synchronized
        protected bool _gfxPresent;
        public bool gfxPresent { get { return _gfxPresent; } }

        // synchronized

        protected DateTime _subscribeDate;
        public DateTime subscribeDate { get { return _subscribeDate; } }

        protected float _requestedFI;
        /// <summary>
        /// Defaults to 10. GetMemoItem stamps this value onto every item it loads.
        /// </summary>
        public float requestedFI { get { return _requestedFI; } set { _requestedFI = value; } } 

        protected SMEngine _engine;
        public SMEngine engine { get { return _engine; } }

        protected DateTime _lastServerUpdate;
        public DateTime lastServerUpdate { get { return _lastServerUpdate; } set { _lastServerUpdate = value; } }

        protected DateTime _lastSynchro;
        public DateTime lastSynchro { get { return _lastSynchro; } set { _lastSynchro = value; } }
		
        protected short _keyboardLayout;
        /// <summary>
        /// The setter clamps negative values to 0. load writes the field directly, so a stored
        /// negative value is not clamped there.
        /// </summary>
        public short keyboardLayout { 
            get { return _keyboardLayout; }
            set { _keyboardLayout = value; if (_keyboardLayout < 0) _keyboardLayout = 0; }
        }

        // not synchronized
        protected int _versionSave;
        public int versionSave { get { return _versionSave; } set { _versionSave = value; } }

        protected COURSE_TYPE _type;
        public COURSE_TYPE type { get { return _type; } set { _type = value; } }

        protected int _langSource;
        public int langSource { get { return _langSource; } }

        protected int _langTaught;
        public int langTaught { get { return _langTaught; } }

        protected DateTime _lastFreeDaysUpdate;
        public DateTime lastFreeDaysUpdate { get { return _lastFreeDaysUpdate; } set { _lastFreeDaysUpdate = value; } }

        protected int _menuOrder;
        public int menuOrder { get { return _menuOrder; } set { _menuOrder = value; } }

		private int _countPages = 0;
		/// <summary>
		/// Counts every Items row of the course, including disabled ones, and caches the count. A
		/// cached value of 0 counts as "not yet computed", so a course with no items runs the query
		/// again on each access. Nothing in this class clears a nonzero cached count.
		/// </summary>
		public int countPages { get {
			if (_countPages <= 0) {
				SQLite db = SQLite.getInstance();
				db.prepareQuery("SELECT COUNT(*) FROM Items WHERE CourseId = $cid");
				db.addParam("cid", _id);
				_countPages = db.executeInt();
			}
			return _countPages;
		} }

		/// <summary>
		/// A course whose path is on a CD-ROM drive is reported as existing without checking the
		/// file; any other path is checked with File.Exists.
		/// </summary>
		public bool exists {
            get {
                if (!onHardDrive)
                        return true;
                return File.Exists(_path);
            }
        }
        
        /// <summary>
        /// Compares the path's prefix with each drive's root name (for example "C:\") and lets the
        /// first match decide: it returns false only for a CD-ROM drive. The comparison is
        /// case-sensitive, so a path with a lowercase drive letter, or one matching no drive,
        /// yields true.
        /// </summary>
        public bool onHardDrive {
            get {
                foreach (DriveInfo di in DriveInfo.GetDrives()) {
					if (_path.StartsWith(di.Name)) {
						return (di.DriveType != DriveType.CDRom);
                    }
                }
                return true;
            }
        }

        private AnyFilter.MODE _filterMode;
        private COURSE_SORTING _filterSorting;
        private int _filterId;
        /// <summary>
        /// Stores the filter settings and drops the cached filter, so that Filter rebuilds it on
        /// next access. It also resets the inherited _lastPageNum to 0, so the new-item position in
        /// the queue starts over. UNDEF sorting is replaced by CATEGORY before storing.
        /// </summary>
        public void setFilter(AnyFilter.MODE mode, COURSE_SORTING sort, int id) {
            if (sort == COURSE_SORTING.UNDEF)
                sort = COURSE_SORTING.CATEGORY;  // default for all Filter
            _filterMode = mode;
            _filterSorting = sort;
            _filterId = id;
            _filter = null;
            _lastPageNum = 0;
        }

        /// <summary>
        /// Unlike setFilter, this keeps _lastPageNum. It drops the cached filter and replaces UNDEF
        /// with CATEGORY.
        /// </summary>
        public COURSE_SORTING sorting { 
            get {
                return _filterSorting;
            } 
            set {
                _filterSorting = value;
                _filter = null;
                if (_filterSorting == COURSE_SORTING.UNDEF)
                    _filterSorting = COURSE_SORTING.CATEGORY;
            }
        }

        private AnyFilter _filter;
        /// <summary>
        /// Built lazily from the stored mode, sorting and id, and bound to this course. setFilter,
        /// the sorting setter and update all set _filter to null, so the next read here creates a
        /// fresh filter.
        /// </summary>
        public AnyFilter Filter { 
            get {
                if (_filter == null)
                    _filter = AnyFilter.create(_filterMode, _filterSorting, _filterId, this);
                return _filter;
            }
        }

        // ********** ARCHITECTURE FLAGS ***********

        protected MemoCourse.ARCHFLAGS _flags = ARCHFLAGS.NONE;

        // ************************ CONSTRUCTOR ************************

        public MemoCourse() {
            // PrepareQueries runs at the end and compiles commands on the shared connection, so
            // the SQLite singleton must be ready before a MemoCourse is constructed.
            _engine = new SMEngine();
            _flags = ARCHFLAGS.NONE;

            _newItemsDaily = 30;
            _requestedFI = 10;
            _menuOrder = 0;
            
            _flags = ARCHFLAGS.NONE;
            _type = COURSE_TYPE.REGULAR;

            _path = "";
            uiLang = Reg.personal.uiLang;

            PrepareQueries();
        }

        /// <summary>
        /// Called on new course creation
        /// </summary>
        public void create()
        {
            // Called on a new subscription. It resets the learning counters and the optimization
            // record, then inserts a minimal Courses row holding only Guid, Title and Path and
            // keeps the new row id. guid, title and path must therefore be set before the call.
            // The remaining columns are filled by a later save(), whose UPDATE finds this row by
            // Guid.
            _id = 0;
            _subscribeDate = DateTime.Now;
            _versionSave = 0;
            _newItemsDaily = 30;
            _requestedFI = 10;
            _keyboardLayout = 0;
            _flags = ARCHFLAGS.NONE;
            _type = COURSE_TYPE.REGULAR;
            _engine.CreateNewOptRec();

            _lastPageNum = 0;
            _todayItemsDone = 0;

            // zeroDate means "never updated". moveRepetitionsAfterYear does nothing until
            // MoveFreeDayRepetitions sets a real date here.
            _lastFreeDaysUpdate = DateInDays.zeroDate;
            _lastSynchro = DateInDays.zeroDate;
            _menuOrder = 0;

            SQLite db = SQLite.getInstance();
            db.prepareQuery("INSERT INTO COURSES (Guid, Title, Path) VALUES ($guid, $title, $path)");
            db.addParam("guid", _guid);
            db.addParam("title", _title);
            db.addParam("path", _path);
            _id = db.insert();
        }

        /// <summary>
        /// Copies the descriptive values from the Course, then takes the path and the course's
        /// default daily quota. COURSE_EDITABLE is set or cleared to follow storage.locked. The two
        /// SECURED flags are only ever set, so one that is already present stays set even when
        /// storage no longer reports it.
        /// </summary>
        public void init(Course course, string coursePath, Storage storage)
        {
            copyValuesFromCourse(course);
            _path = coursePath;
            _newItemsDaily = course.defItemsPerDay;
            if (!storage.locked) {
                setFlag(ARCHFLAGS.COURSE_EDITABLE);
            } else {
                clearFlag(ARCHFLAGS.COURSE_EDITABLE);
            }
            if (storage.secured) {
                setFlag(ARCHFLAGS.SECURED_COURSE);
            }
            if (storage.anyPatchSecured) {
                setFlag(ARCHFLAGS.SECURED_PATCHES);
            }
        }

        /// <summary>
        /// Copies the identity and language fields, including guid. Because of this, save()
        /// afterwards targets the Courses row of the Course's Guid.
        /// </summary>
        public void copyValuesFromCourse(Course course)
        {
            _guid = course.guid;
            _title = course.title;
            _versionSave = course.versionSave;
            _boxLink = course.boxLink;
            _type = course.type;
            _langSource = course.languageSource;
            _langTaught = course.languageTaught;
        }

        /// <summary>
        /// Replaces the optimization record with a new one and persists it at once through save().
        /// </summary>
        public void resetOptRec()
        {
            _engine.CreateNewOptRec();
            save();
        }

        private void PrepareQueries()
        {
            // The column order of cmdLoad below is positional: load reads index 13 as
            // length(OptRec) to size the buffer for the blob at index 14, and reads the other
            // fields by their index. Reordering the SELECT requires changing load to match.
            SQLite db = SQLite.getInstance();

            // QUERIES

            // NOTE !!! SetDbParamsForSave method must match save() query !!!
            cmdLoad = db.prepareQuery("SELECT Guid, VersionSave, Title, BoxLink, SfxPresent, GfxPresent, ItemsPerDay, Path, TodayDone, LastPageNum, SubscribeDate, RequestedFI, Today, length(OptRec), OptRec, LastServerUpdate, KeyboardLayout, Type, Flags, LangSource, LangTaught, FilterMode, FilterSorting, FilterId, LastSynchro, LastFreeDaysUpdate, MenuOrder FROM Courses WHERE Id = $Id");
            cmdInsert = db.prepareQuery("INSERT INTO Courses (VersionSave, Title, BoxLink, ItemsPerDay, Path, TodayDone, LastPageNum, SubscribeDate, RequestedFI, Today, OptRec, LastServerUpdate, KeyboardLayout, Type, Flags, LangSource, LangTaught, Guid, FilterMode, FilterSorting, FilterId, MenuOrder ) VALUES ($VersionSave, $Title, $BoxLink, $ItemsPerDay, $Path, $TodayDone, $LastPageNum, $SubscribeDate, $RequestedFI, $Today, $OptRec, $LastServerUpdate, $KeyboardLayout, $Type, $Flags, $LangSource, $LangTaught, $Guid, $FilterMode, $FilterSorting, $FilterId, $MenuOrder )");
            // This UPDATE matches on Guid, not Id. The tab characters only lay out the SQL text.
            // When it changes no row, save() falls back to cmdInsert.
            cmdUpdate = db.prepareQuery("UPDATE Courses SET "
                + "VersionSave"
                + "\t\t\t= $VersionSave, "
                + "Title"
                + "\t\t\t\t\t= $Title, "
                + "BoxLink"
                + "\t\t\t\t= $BoxLink, "
                + "ItemsPerDay"
                + "\t\t\t= $ItemsPerDay, "
                + "Path"
                + "\t\t\t\t\t= $Path, "
                + "TodayDone"
                + "\t\t\t\t= $TodayDone, "
                + "LastPageNum"
                + "\t\t\t= $LastPageNum, "
                + "SubscribeDate"
                + "\t\t\t= $SubscribeDate, "
                + "RequestedFI"
                + "\t\t\t= $RequestedFI, "
                + "Today"
                + "\t\t\t\t\t= $Today, "
                + "OptRec"
                + "\t\t\t\t\t= $OptRec, "
                + "LastServerUpdate"
                + "\t\t= $LastServerUpdate, "
                + "KeyboardLayout"
                + "\t\t\t= $KeyboardLayout, "
                + "Type"
                + "\t\t\t\t\t= $Type, "
                + "Flags"
                + "\t\t\t\t\t= $Flags, "
                + "LangSource"
                + "\t\t\t\t= $LangSource, "
                + "LangTaught"
                + "\t\t\t\t= $LangTaught, "
                + "FilterMode"
                + "\t\t\t\t= $FilterMode, "
                + "FilterSorting"
                + "\t\t\t= $FilterSorting, "
                + "FilterId"
                + "\t\t\t\t= $FilterId, "
                + "LastSynchro            = $LastSynchro, "
                + "LastFreeDaysUpdate     = $LastFreeDaysUpdate, "
                + "MenuOrder              = $MenuOrder "
                + " WHERE Guid = $Guid");

            // NOTE !!! loadPageData and AllItems method must match these queries !!!
            cmdLoadItem = db.prepareQuery("SELECT PageNum, Type, Disabled, Status, LastRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses, NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval, PendingDate, QueueOrder FROM Items WHERE PageNum = $PageNum AND CourseId = $CourseId");
            // Selects the same columns in the same order as cmdLoadItem, so
            // MemoItem.loadFromReader can read rows from either command. It returns items that are
            // not UNTOUCHED and whose LastRepetition is on or after a given day number.
            cmdAllItems = db.prepareQuery("SELECT PageNum, Type, Disabled, Status, LastRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses, NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval, PendingDate, QueueOrder FROM Items WHERE CourseId = $CourseId AND Status != $Status AND LastRepetition >= $date");

            // Shifts items whose NextRepetition falls in [day1, day2] by $size days. SQLite
            // evaluates every SET expression against the old row, so NextRepetition becomes
            // LastRepetition + old NewInterval + size. OrigNewInterval keeps the interval from
            // before the first shift only. Example: LastRepetition 100, NewInterval 10, size 3
            // gives OrigNewInterval 10, NewInterval 13 and NextRepetition 113. A second shift of 2
            // gives 15 and 115 but leaves OrigNewInterval at 10. INDEXED BY makes the statement
            // fail if index i6 is missing.
            cmdMoveRepetitions = db.prepareQuery(
                "UPDATE Items INDEXED BY i6 SET "
                + "OrigNewInterval = "
                + "  CASE WHEN OrigNewInterval = 0 THEN NewInterval ELSE OrigNewInterval END, "
                + "NewInterval = NewInterval + $size, "
                + "NextRepetition = LastRepetition + NewInterval + $size "
                + "WHERE CourseId = $cid AND NOT Disabled AND Type = $type AND Status IN ($status1, $status2) AND "
                + "NextRepetition >= $day1 AND NextRepetition <= $day2");
            // Parameters are declared once with their types; moveRepetitions sets their values
            // before each execution.
            cmdMoveRepetitions.Parameters.Add("cid", System.Data.DbType.Int32);
            cmdMoveRepetitions.Parameters.Add("size", System.Data.DbType.Int32);
            cmdMoveRepetitions.Parameters.Add("type", System.Data.DbType.Int16);
            cmdMoveRepetitions.Parameters.Add("status1", System.Data.DbType.Int16);
            cmdMoveRepetitions.Parameters.Add("status2", System.Data.DbType.Int16);
            cmdMoveRepetitions.Parameters.Add("day1", System.Data.DbType.Int32);
            cmdMoveRepetitions.Parameters.Add("day2", System.Data.DbType.Int32);

            // Undoes cmdMoveRepetitions for rows with a recorded OrigNewInterval and resets
            // OrigNewInterval to 0, which marks the row as unshifted. Continuing the example
            // above: 100, 13, 113 with OrigNewInterval 10 becomes NewInterval 10 and
            // NextRepetition 110. Zeroing OrigNewInterval does not affect the other two
            // assignments, because they read the old value.
            cmdMoveBackRepetitions = db.prepareQuery(
                "UPDATE Items INDEXED BY i6 SET "
                + "NewInterval = OrigNewInterval, "
                + "NextRepetition = LastRepetition + OrigNewInterval, "
                + "OrigNewInterval = 0 "
                + "WHERE CourseId = $cid AND NOT Disabled AND Type = $type AND Status IN ($status1, $status2) AND "
                + "NextRepetition >= $day AND OrigNewInterval <> 0");
            cmdMoveBackRepetitions.Parameters.Add("cid", System.Data.DbType.Int32);
            cmdMoveBackRepetitions.Parameters.Add("type", System.Data.DbType.Int16);
            cmdMoveBackRepetitions.Parameters.Add("status1", System.Data.DbType.Int16);
            cmdMoveBackRepetitions.Parameters.Add("status2", System.Data.DbType.Int16);
            cmdMoveBackRepetitions.Parameters.Add("day", System.Data.DbType.Int32);
        }

        public void update(Course course)
        {
            // Runs the update inside its own transaction.
            update(course, false);
        }

        public void update(Course course, bool noTransaction)
        {
            // The StopWatch only records timing under the labels given to Stop.
            StopWatch w = new StopWatch();

            SQLite db = SQLite.getInstance();
			SQLiteTransaction transaction = null;
			// With noTransaction false, this method owns the transaction and turns db.synchronized
			// off until after save(). With noTransaction true, the caller controls any transaction
			// and synchronized is left as it is.
			if (!noTransaction) {
				db.synchronized = false;
				transaction = db.beginTransaction();
			}
			// Every item starts at QueueOrder 0, so an item missing from course.items keeps 0. The
			// queue queries in prepareLearning and GetMemorizedData exclude QueueOrder 0.
			db.prepareQuery("UPDATE Items SET QueueOrder = 0 WHERE CourseId = $cid");
            db.addParam("cid", _id);
			db.executeNonQuery();

			int queueOrder = 1;
			// Clearing the cache makes Filter rebuild the filter, so the current mode and sorting
			// are applied to the new orders.
			_filter = null; // necessary for filter changes!

			int order;
			AnyFilter filter = Filter;
			db.prepareQuery("UPDATE Items INDEXED BY i6 SET QueueOrder = $order WHERE CourseId = $cid AND PageNum = $pageNum ");
			db.addParam("cid", _id);
			// Items get a running candidate order 1, 2, 3 … in course.items order. The value
			// returned by filter.updateQueueOrder is what is stored, not the counter. The one
			// prepared statement is executed once per item with pageNum and order bound again each
			// time.
			foreach (ItemNode item in course.items) {
				order = filter.updateQueueOrder(item, queueOrder++);
				db.addParam("pageNum", item.pageNum);
                db.addParam("order", order);
				db.executeNonQuery();
			}

            // Collects the PendingDate of each PRESENTATION item of subtype 1000 that has one,
            // keyed by page number. Dictionary.Add throws if the query returns the same page
            // twice.
            Dictionary<int, DateTime> pageParentPendingMap = new Dictionary<int, DateTime>();
            db.prepareQuery(
                "SELECT PageNum, PendingDate FROM Items INDEXED BY i1 WHERE CourseId = $cid AND "
                + "Type = $itype AND Subtype = $subtype AND PendingDate NOTNULL");
            db.addParam("cid", _id);
            db.addParam("itype", ITEM_TYPE.PRESENTATION);
            db.addParam("subtype", 1000);
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    pageParentPendingMap.Add(rs.GetInt32(0), rs.GetDateTime(1));
                }
            }

            // Clears PendingDate on enabled items outside subtype 1000 that the steps above left
            // at QueueOrder 0.
            db.prepareQuery(
                "UPDATE Items INDEXED BY i5 SET PendingDate = $pending WHERE CourseId = $cid AND Subtype <> $subtype AND "
                + " NOT Disabled AND QueueOrder = $order");
            db.addParam("cid", _id);
            db.addParam("pending", null);
            db.addParam("subtype", 1000);
            db.addParam("order", 0);
            db.executeNonQuery();

            // Each queued child (QueueOrder > 0) of a collected page takes that page's
            // PendingDate. This runs after the clearing step, so the inherited date is not cleared
            // again.
            db.prepareQuery("UPDATE Items INDEXED BY i2 SET PendingDate = $pending WHERE CourseId = $cid AND ParentId = $parent AND QueueOrder > $order");
            db.addParam("cid", _id);
            db.addParam("order", 0);
            foreach (KeyValuePair<int, DateTime> entry in pageParentPendingMap) {
                db.addParam("parent", entry.Key);
                db.addParam("pending", entry.Value);
                db.executeNonQuery();
            }

			// The commit happens before copyValuesFromCourse and save(), so the Courses row is
			// written outside the transaction.
			if (!noTransaction) {
				db.commitTransaction(transaction);
			}
            copyValuesFromCourse(course);
            // MEMO_COURSE_UPDATED is set before save(), so the flag is stored together with the
            // copied Course values.
            setFlag(ARCHFLAGS.MEMO_COURSE_UPDATED);
            save();

			if (!noTransaction) {
				db.synchronized = true;
			}
            w.Stop("updated");
        }

        /// <summary>
        /// When no Courses row has this id, the reader returns nothing and every field, including
        /// id, keeps its previous value.
        /// </summary>
        public void load(int id)
        {
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdLoad);
            db.addParam("Id", id);

            // Values are read by column position in cmdLoad, and several of them are read as
            // 16-bit integers.
            using (SQLiteDataReader rs = db.executeReader()) {
                if (rs.Read()) {
                    _id = id;
                    _guid = rs.GetString(0);
                    _versionSave = rs.GetInt32(1);
                    _title = rs.GetString(2);
                    _boxLink = rs.GetString(3);
                    _newItemsDaily = rs.GetInt16(6);
                    _path = rs.GetString(7);
                    _todayItemsDone = rs.GetInt16(8);
                    _lastPageNum = rs.GetInt32(9);
                    _subscribeDate = rs.GetDateTime(10);
                    _requestedFI = rs.GetFloat(11);
                    _today = rs.GetInt32(12);
                    // length(OptRec) is read first so the byte buffer can be sized. When it is 0,
                    // the engine keeps the optimization record it already has.
                    int size = rs.GetInt32(13);
                    if (size > 0) {
                        byte[] blob = new byte[size];
                        rs.GetBytes(14, 0, blob, 0, blob.Length);
                        _engine.OptRec = convertOptRec(blob);
                    }
                    _lastServerUpdate = rs.GetDateTime(15);
                    _keyboardLayout = rs.GetInt16(16);
                    _type = (COURSE_TYPE)rs.GetInt16(17);
                    _flags = (MemoCourse.ARCHFLAGS)rs.GetInt16(18);
                    _langSource = rs.GetInt32(19);
                    _langTaught = rs.GetInt32(20);
                    // Goes through setFilter, so UNDEF sorting becomes CATEGORY and the cached
                    // filter is dropped.
                    setFilter((AnyFilter.MODE)rs.GetInt16(21), (COURSE_SORTING)rs.GetInt16(22), rs.GetInt32(23));

                    // LastSynchro and LastFreeDaysUpdate may be NULL and are then mapped to
                    // zeroDate.
                    _lastSynchro = rs.IsDBNull(24) ? DateInDays.zeroDate : rs.GetDateTime(24);
                    _lastFreeDaysUpdate = rs.IsDBNull(25) ? DateInDays.zeroDate : rs.GetDateTime(25);
                    _menuOrder = rs.GetInt16(26);
                }
            }
        }

        /// <summary>
        /// Tries the Guid-based UPDATE first. If it changes no row, for example for a Guid not yet
        /// in Courses, it switches to the INSERT and keeps the new row id. Parameters are bound to
        /// the helper's current command, so setDbParamsForSave is called again after the switch.
        /// </summary>
        public void save()
        {
            SQLite db = SQLite.getInstance();
            
            db.setCommand(cmdUpdate);
            setDbParamsForSave();
            if (db.executeNonQuery() <= 0) {
				db.setCommand(cmdInsert);
                setDbParamsForSave();
                _id = db.insert();
            }
        }

        /// <summary>
        /// Must match save() query !!
        /// </summary>
        private void setDbParamsForSave()
        {
            SQLite db = SQLite.getInstance();
            db.addParam("Guid", _guid);
            db.addParam("VersionSave", _versionSave);
            db.addParam("Title", _title);
            db.addParam("BoxLink", _boxLink);
            db.addParam("ItemsPerDay", _newItemsDaily);
            db.addParam("Path", _path);
            db.addParam("TodayDone", _todayItemsDone);
            db.addParam("LastPageNum", _lastPageNum);
            db.addParam("SubscribeDate", _subscribeDate);
            db.addParam("RequestedFI", _requestedFI);
            db.addParam("Today", _today);
            db.addParam("OptRec", convertOptRec(_engine.OptRec));
            db.addParam("LastServerUpdate", _lastServerUpdate);
            db.addParam("KeyboardLayout", _keyboardLayout);
            db.addParam("Type", _type);
            db.addParam("Flags", _flags);
            db.addParam("LangSource", _langSource);
            db.addParam("LangTaught", _langTaught);
            db.addParam("FilterMode", _filterMode);
            db.addParam("FilterSorting", _filterSorting);
            db.addParam("FilterId", _filterId);
            db.addParam("LastSynchro", _lastSynchro);
            db.addParam("LastFreeDaysUpdate", _lastFreeDaysUpdate);
            db.addParam("MenuOrder", _menuOrder);
       }

        /// <summary>
        /// A null blob gives a null record. Otherwise the bytes are read with BinaryFormatter, so
        /// they must come from the serializing overload below with a compatible OptimizationRecord
        /// type.
        /// </summary>
        private OptimizationRecord convertOptRec(byte[] bytes) {
            if (bytes == null)
                return null;
            using (MemoryStream stream = new MemoryStream(bytes)) {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                stream.Position = 0;
                return (OptimizationRecord)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// A null record gives null bytes. Otherwise the record is written with BinaryFormatter
        /// into a byte array for the OptRec column.
        /// </summary>
        private byte[] convertOptRec(OptimizationRecord optRec) {
            if (optRec == null)
                return null;
            using (MemoryStream stream = new MemoryStream()) {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, optRec);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// now and today are day numbers. The method empties and then refills the inherited lists
        /// in a fixed order: drills, due repetitions, then new items in three passes, each pass
        /// taking only what is left of the daily quota.
        /// </summary>
        public void prepareLearning(int now, bool resetCounters) {
            SQLite db = SQLite.getInstance();
            StopWatch w = new StopWatch();
            w.Stop("--> " + title);

            // Runs first, so the due-repetition query below sees NextRepetition values already
            // shifted off free days.
            moveRepetitionsAfterYear();

            // A new day, or a forced reset, zeroes the day's count. Example: with today 500, now
            // 501 gives a count of 0 and today 501. If the stored today is ahead, as with today
            // 502 and now 501, today drops to 501 and the count is kept.
            if ((now > today) || resetCounters) {
                _todayItemsDone = 0;
                _today = now;
            }
            if (today > now) {
                _today = now;
            }
            // The inherited lists are cleared before refilling, so calling this twice does not add
            // pages twice.
            clearAll();

            // remove old drills
            if (Reg.personal.deleteOldDrills) {
                db.prepareQuery("UPDATE Items INDEXED BY i3 SET Status = $status1 WHERE CourseId = $cid AND NOT Disabled AND "
                                + "Status = $status2 AND LastRepetition < $today");
			    db.addParam("cid", _id);
                db.addParam("status1", ITEM_STATUS.MEMORIZED);
                db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
                db.addParam("today", today);
                db.executeNonQuery();
            }

            w.Stop("p1");
            // load drills
            db.prepareQuery("SELECT PageNum FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND Status = $status");
			// All remaining drills are loaded, whatever their date.
			db.addParam("cid", _id);
            db.addParam("status", ITEM_STATUS.FINAL_DRILL);
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    drillsAdd(rs.GetInt32(0));
                }
            }

            w.Stop("p2");
            // load memorized
            db.prepareQuery("SELECT PageNum FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND Status = $status AND "
                + "Type = $type AND NextRepetition <= $today ORDER BY NextRepetition DESC ");
            // Due repetitions are repeatable exercises with NextRepetition on or before today,
            // listed from the latest due to the earliest.
            db.addParam("cid", _id);
            db.addParam("status", ITEM_STATUS.MEMORIZED);
            db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			db.addParam("today", today);
			using (SQLiteDataReader rs = db.executeReader()) {
				while (rs.Read()) {
					repsAdd(rs.GetInt32(0));
				}
			}

            w.Stop("p3");
            // load new items
            int dailyQuota = newItemsDaily > 0 ? newItemsDaily : 1000;
            int newCount = dailyQuota - todayItemsDone;
            if (newCount > 0) {
                // The first pass takes untouched items that carry a PendingDate, oldest date
                // first.
                db.prepareQuery("SELECT PageNum FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND Status = $status AND "
                    + "Type IN ($type1, $type2, $type3, $type4, $type5) AND PendingDate NOTNULL ORDER BY PendingDate LIMIT $limit");
				db.addParam("limit", newCount);
                db.addParam("cid", id);
                db.addParam("status", ITEM_STATUS.UNTOUCHED);
                db.addParam("type1", ITEM_TYPE.EXERCISE_REPEATIBLE);
                db.addParam("type2", ITEM_TYPE.EXERCISE_ONCE);
                db.addParam("type3", ITEM_TYPE.PRESENTATION);
                db.addParam("type4", ITEM_TYPE.EXAM_DEFINITION);
                db.addParam("type5", ITEM_TYPE.EXAM_GROUP);
                using (SQLiteDataReader rs = db.executeReader()) {
                    while (rs.Read()) {
                        newAdd(rs.GetInt32(0));
                    }
                }
            }
            w.Stop("p4");
            // Finds the queue position of the last page reached, so the next pass can continue
            // from there.
            db.prepareQuery("SELECT QueueOrder FROM Items INDEXED BY i6 WHERE CourseId = $cid AND PageNum = $pageNum");
            db.addParam("cid", _id);
            db.addParam("pageNum", lastPageNum);
            int lastOrder = db.executeInt();
            w.Stop("p5");

            // load new items (lastOrder)
            newCount = dailyQuota - todayItemsDone - this.newCount;
            // this.newCount is the inherited count of new items already added, so this computes
            // what remains. Example: quota 20, 5 done and 6 pending items loaded leaves 9.
            if (newCount > 0) {
                // The second pass continues from the last page's queue position onward, skips
                // items that have a PendingDate, and orders by QueueOrder.
                db.prepareQuery("SELECT PageNum FROM Items INDEXED BY i5 WHERE CourseId = $cid AND NOT Disabled AND Status = $status AND "
                    + "Type IN ($type1, $type2, $type3, $type4, $type5) AND QueueOrder >= $lastOrder AND QueueOrder <> 0 AND "
                    + " PendingDate IS NULL ORDER BY QueueOrder LIMIT $limit");
                db.addParam("lastOrder", lastOrder);
                db.addParam("limit", newCount);
                setParamsAndExecute();
            }
            w.Stop("p6");

            // load new items (other)
            newCount = dailyQuota - todayItemsDone - this.newCount;
            if (newCount > 0) {
                // The third pass starts from the beginning of the queue, with no PendingDate
                // condition, and fills whatever quota is left.
                db.prepareQuery("SELECT I.PageNum FROM Items I INDEXED BY i5 WHERE CourseId = $cid AND NOT Disabled AND Status = $status AND "
                    + "Type IN ($type1, $type2, $type3, $type4, $type5) AND QueueOrder <> 0 ORDER BY QueueOrder LIMIT $limit");
                db.addParam("limit", newCount);
                setParamsAndExecute();
            }
            w.Stop("p7");
        }

        /// <summary>
        /// The caller must already have prepared a query that uses $cid, $status and $type1 to
        /// $type5 and bound any other parameters. This binds the shared values, executes, and adds
        /// each returned page through newAdd.
        /// </summary>
        private void setParamsAndExecute() {
            SQLite db = SQLite.getInstance();
            db.addParam("cid", _id);
            db.addParam("status", ITEM_STATUS.UNTOUCHED);
            db.addParam("type1", ITEM_TYPE.EXERCISE_REPEATIBLE);
            db.addParam("type2", ITEM_TYPE.EXERCISE_ONCE);
            db.addParam("type3", ITEM_TYPE.PRESENTATION);
            db.addParam("type4", ITEM_TYPE.EXAM_DEFINITION);
            db.addParam("type5", ITEM_TYPE.EXAM_GROUP);
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    newAdd(rs.GetInt32(0));
                }
            }
        }

        /// <summary>
        /// Acts only when lastFreeDaysUpdate holds a real date that is at least
        /// MOVE_REPEITIONS_YEARS old. MoveFreeDayRepetitions stamps a new date, so the next run is
        /// again one period later.
        /// </summary>
        private void moveRepetitionsAfterYear() {
            if (lastFreeDaysUpdate > DateInDays.zeroDate) {
                if (DateTime.Now >= lastFreeDaysUpdate.AddYears(MOVE_REPEITIONS_YEARS)) {
                    SQLite db = SQLite.getInstance();

                    List<int> calFreeDays = getAllFreeCalendarDays(_id);
                    List<int> weekFreeDays = getAllFreeWeekDays(_id);
                    List<int> daysToMark = new List<int>();

                    // Weekly free days are turned into explicit FreeDays rows from today up to one
                    // period ahead. Days already stored as calendar free days are skipped.
                    if (weekFreeDays.Count > 0) {
                        int maxMoveDay = DateInDays.toDays(DateTime.Now.AddYears(MOVE_REPEITIONS_YEARS));
                        for (int day = today; day <= maxMoveDay; day++) {
                            if (isDayFreeWeekDay(weekFreeDays, day) && !calFreeDays.Contains(day)) {
                                daysToMark.Add(day);
                            }
                        }
                        if (daysToMark.Count > 0) {
                            // One command is reused for every day, with only the day parameter
                            // changed before each execution.
                            SQLiteCommand cmdMarkDay = new SQLiteCommand("INSERT OR REPLACE INTO FreeDays (CourseId, Day) VALUES($cid, $day)", db.Connection);
                            cmdMarkDay.Parameters.AddWithValue("cid", id);
                            cmdMarkDay.Parameters.AddWithValue("day", 0);
                            db.setCommand(cmdMarkDay);
                            foreach (int day in daysToMark) {
                                cmdMarkDay.Parameters["day"].Value = day;
                                db.executeNonQuery();
                            }
                        }
                    }

                    // Shifting runs when any free day exists, whether newly marked or already
                    // stored.
                    if (daysToMark.Count > 0 || calFreeDays.Count > 0) {
                        // The modal progress dialog runs MoveFreeDayRepetitions inside one
                        // transaction. On an exception it rolls back and rethrows. Closing the
                        // form in finally ends ShowDialog in both cases.
                        using (ProgressForm form = new ProgressForm(ProgressBarStyle.Marquee, false, Txt.get("calendar.info.moving-repetitions"))) {
                            form.ExecuteMode = ProgressForm.EXECUTE_MODE.ASYNC;
                            form.setLabelText(title);
                            form.ExecuteMethod = (arg) => {
                                SQLite dat = SQLite.getInstance();
                                SQLiteTransaction dbTransaction = dat.beginTransaction();
                                try {
                                    MoveFreeDayRepetitions();
                                    db.commitTransaction(dbTransaction);
                                } catch {
                                    dat.rollbackTransaction(dbTransaction);
                                    throw;
                                } finally {
                                    form.Close();
                                }
                            };
                            form.ShowDialog();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached item when the page number matches. Otherwise it loads the row, uses
        /// column 1 to choose the MemoItem subtype through MemoItem.create, and stamps today and
        /// requestedFI. When no row exists it returns null and leaves the previous cache entry in
        /// place.
        /// </summary>
        public MemoItem GetMemoItem(int pageNum) {
            if (lastMemoItem != null && lastMemoItem.pageNum == pageNum)
                return lastMemoItem;
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdLoadItem);
            db.addParam("PageNum", pageNum);
            db.addParam("CourseId", _id);
            using (SQLiteDataReader rs = db.executeReader()) {
                if (rs.Read()) {
                    ITEM_TYPE type = (ITEM_TYPE)rs.GetInt16(1);
                    lastMemoItem = MemoItem.create(type, _id);
                    lastMemoItem.loadFromReader(rs);
                    lastMemoItem.today = today;
                    lastMemoItem.requestedFI = requestedFI;
                    return lastMemoItem;
                }
            }
            return null;
        }

        public void resetMemoItemCache() {
            lastMemoItem = null;
        }

		public void setFlag(ARCHFLAGS f) {
			_flags |= f;
		}

		public void clearFlag(ARCHFLAGS f) {
			_flags &= ~f;
		}

		public bool isFlag(ARCHFLAGS f) {
			// True when any bit of f is set. Example: isFlag(COURSE_EDITABLE | SECURED_COURSE) is
			// true when only one of the two is set.
			return ((_flags & f) > 0);
		}

		public override string ToString() {
			return title;
		}

		/// <summary>
		/// Orders by menuOrder first and by title only on ties. Example: menuOrder 0 sorts before 1
		/// whatever the titles; two courses with menuOrder 0 sort by title.
		/// </summary>
		public int CompareTo(MemoCourse other) {
			int ret = menuOrder.CompareTo(other.menuOrder);
			if (ret == 0)
				return title.CompareTo(other.title);
			return ret;
		}

		public bool isBroken {
			get {
				return broken;
			}
		}

		/// <summary>
		/// Writes one memo-course element with summary attributes, then one child per item that is
		/// not UNTOUCHED and was repeated on or after the day of lastServerUpdate. requested-fi
		/// uses the current culture's number format.
		/// </summary>
		public void Serialize(System.Xml.XmlTextWriter xml) {
			xml.WriteStartElement("memo-course");
			xml.WriteAttributeString("guid", _guid);
			xml.WriteAttributeString("name", _title);
			xml.WriteAttributeString("requested-fi", _requestedFI.ToString());
			xml.WriteAttributeString("subscribe-date", System.Xml.XmlConvert.ToString(_subscribeDate, "yyyy-MM-dd HH:mm:ss"));

			Memorized mem = GetMemorizedData();
			xml.WriteAttributeString("memorized", mem.memorized.ToString());
			xml.WriteAttributeString("total", mem.total.ToString());

            // The same day number both filters the items and is passed to each item's Serialize.
            int days = DateInDays.toDays(lastServerUpdate);
            SQLite db = SQLite.getInstance();
            db.setCommand(cmdAllItems);
            db.addParam("CourseId", _id);
            db.addParam("Status", ITEM_STATUS.UNTOUCHED);
            db.addParam("date", days);
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    ITEM_TYPE type = (ITEM_TYPE)rs.GetInt16(1);
                    MemoItem item = MemoItem.create(type, _id);
                    item.loadFromReader(rs);
                    item.Serialize(xml, days);
                }
            }
			
			xml.WriteEndElement();
			// lastServerUpdate moves to today in memory only; save() has to be called for it to be
			// stored.
			lastServerUpdate = DateTime.Today;
		}

        /// <summary>
        /// Disposes and nulls each prepared command, so a second Dispose call does nothing.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing) {
            if (disposing) {
                if (cmdLoad != null) {
                    cmdLoad.Dispose();
                    cmdLoad = null;
                }
                if (cmdUpdate != null) {
                    cmdUpdate.Dispose();
                    cmdUpdate = null;
                }
                if (cmdInsert != null) {
                    cmdInsert.Dispose();
                    cmdInsert = null;
                }
                if (cmdLoadItem != null) {
                    cmdLoadItem.Dispose();
                    cmdLoadItem = null;
                }
                if (cmdAllItems != null) {
                    cmdAllItems.Dispose();
                    cmdAllItems = null;
                }
                if (cmdMoveRepetitions != null) {
                    cmdMoveRepetitions.Dispose();
                    cmdMoveRepetitions = null;
                }
                if (cmdMoveBackRepetitions != null) {
                    cmdMoveBackRepetitions.Dispose();
                    cmdMoveBackRepetitions = null;
                }
            }
        }

        /// <summary>
        /// Looks up the Items rows of the parent's direct children. The map holds only children
        /// that are queued, have a PendingDate, or are not UNTOUCHED. Untouched children with
        /// neither are noted separately. Children that have no row at all are written through
        /// ItemNodeConverter.
        /// </summary>
        public Dictionary<int, ITEM_STATUS> GetChildrenStatus(ItemNode parent) {
            Dictionary<int, ITEM_STATUS> resultMap = new Dictionary<int, ITEM_STATUS>();
            // A node with no children gives an empty map without touching the database.
            if (parent.Nodes.Count <= 0) {
                return resultMap;
            }

            List<int> newPages = new List<int>();

            StringBuilder sb = new StringBuilder();
            foreach (ItemNode item in parent.Nodes) {
                sb.AppendFormat(", {0}", item.pageNum);
            }
            // Removes the leading ", ". Example: pages 5 and 7 give ", 5, 7", which becomes "5, 7"
            // for the IN list.
            sb.Remove(0, 2);
            SQLite dat = SQLite.getInstance();
            dat.prepareQuery("SELECT PageNum, Status, QueueOrder, PendingDate FROM Items WHERE CourseId = $cid AND PageNum IN (" + sb.ToString() + ") ");
            dat.addParam("cid", _id);
            using (SQLiteDataReader dr = dat.executeReader()) {
                while (dr.Read()) {
                    // Column 2 is QueueOrder, 3 is PendingDate and 1 is Status. A row goes into
                    // the map if any of the three shows progress.
                    if (dr.GetInt32(2) != 0 || !dr.IsDBNull(3) || dr.GetInt32(1) != (int)ITEM_STATUS.UNTOUCHED) {
                        resultMap.Add(dr.GetInt32(0), (ITEM_STATUS)dr.GetInt32(1));
                    } else {
                        newPages.Add(dr.GetInt32(0));
                    }
                }
            }
            // A child missing from both the map and newPages has no Items row, so only such
            // children are saved.
            if (resultMap.Count < parent.Nodes.Count) {
                ItemNodeConverter nodeConverter = new ItemNodeConverter();
                nodeConverter.setCourseId(id);
                foreach (ItemNode item in parent.Nodes) {
                    if (!resultMap.ContainsKey(item.pageNum) && !newPages.Contains(item.pageNum)) {
                        nodeConverter.save(item);
                    }
                }
            }
            return resultMap;
        }

        /// <summary>
        /// Returns object only; does not call properties
        /// </summary>
        public Memorized GetMemorizedData() {
            SQLite db = SQLite.getInstance();
            Memorized mem = new Memorized();

            // total & memorized
            db.prepareQuery(
                    "SELECT COUNT(*) FROM Items INDEXED BY i5 WHERE CourseId = $cid AND NOT Disabled AND QueueOrder <> 0 AND "
                    + "Type NOT IN ($itype1, $itype2)");
            db.addParam("cid", _id);
            db.addParam("itype1", ITEM_TYPE.EXAM_TEST);
            db.addParam("itype2", ITEM_TYPE.EXAM_PRESENTATION);
            mem.total = db.executeInt();

            db.prepareQuery("SELECT COUNT(*) FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND "
                + "Status IN ($status1, $status2, $status3)");
            db.addParam("cid", _id);
            db.addParam("status1", ITEM_STATUS.MEMORIZED);
            db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
            db.addParam("status3", ITEM_STATUS.DISMISSED);
            mem.memorized = db.executeInt();
            return mem;
        }

		public Statistics GetStatistics() {
			SQLite db = SQLite.getInstance();
			Statistics stat = new Statistics();

			Memorized mem = GetMemorizedData();
			stat.memorized = mem.memorized;
			stat.total = mem.total;
			
            stat.subscribed = subscribeDate;
            stat.requestedFI = requestedFI;

			// averageFI
			db.prepareQuery("SELECT AVG(EstimatedFI) FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND "
				+ "Status IN ($status1, $status2) AND EstimatedFI > 0 AND Type = $type");
			// AVG returns NULL when no item qualifies, and avgFI then keeps its default.
			db.addParam("cid", _id);
			db.addParam("status1", ITEM_STATUS.MEMORIZED);
			db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
			db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			using (SQLiteDataReader rs = db.executeReader()) {
				if (rs.Read()) {
					if (!rs.IsDBNull(0)) {
						stat.avgFI = rs.GetFloat(0);
					}
				}
			}

			// averageInterval and averageRepsPerDay
	 		db.prepareQuery("SELECT sum(1.0 / CAST(NewInterval AS REAL)), AVG(NewInterval) "
                    + "FROM Items INDEXED BY i3 WHERE CourseId = $cid AND NOT Disabled AND NewInterval > 0 AND "
                    + "Status IN ($status1, $status2) AND Type = $type");
			db.addParam("cid", _id);
			db.addParam("status1", ITEM_STATUS.MEMORIZED);
			db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
			db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			// The sum of 1/NewInterval is the expected number of repetitions per day. Example:
			// intervals of 2 and 4 days give 0.5 + 0.25 = 0.75 per day and an average interval of
			// 3.
			using (SQLiteDataReader rs = db.executeReader()) {
				if (rs.Read()) {
					if (!rs.IsDBNull(0)) {
						stat.avgRepsPerDay = rs.GetFloat(0);
						stat.avgInterval = rs.GetFloat(1);
					}
				}
			}

			return stat;
		}
		
		/// <summary>
		/// Counts due repeatable items per NextRepetition day within [firstDay, lastDay] and adds
		/// each count at offset day − firstDay. Because it adds instead of assigning, calls for
		/// several courses sum into one table. reps.days must hold lastDay − firstDay + 1 entries.
		/// </summary>
		public void QueryRepetitions(RepsTable reps) {
			SQLite db = SQLite.getInstance();
			db.prepareQuery("SELECT NextRepetition, COUNT(*) FROM Items WHERE CourseId = $cid AND NOT Disabled AND Type = $type AND Status IN ($status1, $status2) AND NextRepetition >= $date1 AND NextRepetition <= $date2 GROUP BY NextRepetition");
			db.addParam("cid", _id);
			db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
			db.addParam("status1", ITEM_STATUS.MEMORIZED);
			db.addParam("status2", ITEM_STATUS.FINAL_DRILL);
			db.addParam("date1", reps.firstDay);
			db.addParam("date2", reps.lastDay);
			using (SQLiteDataReader rs = db.executeReader()) {
				while (rs.Read()) {
					int index = rs.GetInt32(0) - reps.firstDay;
					reps.days[index] += rs.GetInt32(1);
				}
			}
		}

        /// <summary>
        /// Expands each free weekday into calendar days from today up to one period ahead and
        /// appends them to the caller's calDays list. It then saves the calendar days and the
        /// weekday mask. Exceptions are logged and rethrown.
        /// </summary>
        public void SaveCalendarFreeDays(RepsTable reps, List<int> calDays, List<int> weekDayHeaders, bool mark) {
            try {
                if (weekDayHeaders.Count > 0) {
                    int maxMoveDay = DateInDays.toDays(DateTime.Now.AddYears(MOVE_REPEITIONS_YEARS));
                    for (int day = today; day <= maxMoveDay; day++) {
                        if (isDayFreeWeekDay(weekDayHeaders, day) && !calDays.Contains(day)) {
                            calDays.Add(day);
                        }
                    }
                }
                saveCalendarFreeDays(reps, calDays, weekDayHeaders, mark);
                saveWeekFreeDays(reps);
            } catch (Exception ex) {
                Txt.logException(ex);
                throw;
            }
        }

        /// <summary>
        /// With mark set, it stores every day in calDays and does nothing for an empty list.
        /// Otherwise it deletes stored free days in the visible window that are not in calDays, and
        /// clears future days on the given weekdays.
        /// </summary>
        private void saveCalendarFreeDays(RepsTable reps, List<int> calDays, List<int> weekDays, bool mark) {
            SQLite db = SQLite.getInstance();
            if (mark) {
                if (calDays.Count > 0) {
                    using (SQLiteCommand cmd = new SQLiteCommand("INSERT OR REPLACE INTO FreeDays (CourseId, Day) " + "VALUES($cid, $day)", db.Connection)) {
                        cmd.Parameters.AddWithValue("cid", id);
                        cmd.Parameters.AddWithValue("day", 0);
                        db.setCommand(cmd);

                        foreach (int day in calDays) {
                            cmd.Parameters["day"].Value = day;
                            db.executeNonQuery();
                        }
                    }
                } else {
                    return;
                }
            } else if (!mark) {
                StringBuilder sb = new StringBuilder();
                if (calDays.Count > 0) {
                    foreach (int day in calDays) {
                        // Only days from firstDay onward go into the keep-list, which matches the
                        // window of the DELETE.
                        if (day >= reps.firstDay) {
                            if (sb.Length > 0)
                                sb.Append(',');
                            sb.Append(day);
                        }
                    }
                }
                // Deletes days from the later of firstDay and today up to lastDay that are not in
                // the list. With an empty list, SQLite's NOT IN () matches every row in that
                // range.
                db.executeNonQuery(String.Format("DELETE FROM FreeDays WHERE CourseId = {0} AND Day NOT IN ({1}) " +
                    "AND Day >= {2} AND Day <= {3} AND Day >= {4}", id, sb.ToString(), reps.firstDay, reps.lastDay, today));
                if (weekDays.Count > 0) {
                    sb.Length = 0;
                    foreach (int day in weekDays) {
                        // Each weekday is matched within the next seven days, and its day number
                        // modulo 7 is recorded. All day numbers falling on the same weekday share
                        // that remainder. Example: today 700 with a match on 703 records 3, and
                        // the DELETE then removes 703, 710, 717 and so on.
                        for (int d = today; d < today + 7; d++) {
                            if (isDayFreeWeekDay(new List<int> { day }, d)) {
                                if (sb.Length > 0)
                                    sb.Append(',');
                                sb.Append(d % 7);
                            }
                        }
                    }
                    db.executeNonQuery(String.Format("DELETE FROM FreeDays WHERE CourseId = {0} AND Day >= {1} AND (Day % 7) IN ({2})",
                        id, today, sb.ToString()));
                }
            }
        }

        private void saveWeekFreeDays(RepsTable reps) {
            SQLite db = SQLite.getInstance();
            Int16 flags = 0;

            // Bit i stands for freeWeekDays[i], and only the first seven entries are used.
            // Example: entries 5 and 6 give 32 + 64 = 96.
            for (int i = 0; i < Math.Min(reps.freeWeekDays.Length, 7); i++)
                if (reps.freeWeekDays[i])
                    flags |= (Int16)Math.Pow(2, i);

            db.executeNonQuery(String.Format("INSERT OR REPLACE INTO FreeWeekDays " +
                "(CourseId, Flags) VALUES({0},{1})", id, flags));
        }

        /// <summary>
        /// Fills both the calendar free days and the weekday flags of the table.
        /// </summary>
        public void LoadCalendarFreeDays(RepsTable reps) {
            loadFreeCalendarDays(reps);
            loadFreeWeekDays(reps);
        }

        private void loadFreeCalendarDays(RepsTable reps) {
            SQLite db = SQLite.getInstance();
            int index, firstDay = reps.firstDay;
            
            db.prepareQuery(String.Format("SELECT Day FROM FreeDays WHERE CourseId = {0}", id));
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    index = rs.GetInt32(0) - firstDay;
                    // Stored days outside the table's window are ignored. Entries are only set to
                    // true, never cleared here.
                    if (index >= 0 && index < reps.freeDays.Length) {
                        reps.freeDays[index] = true;
                    }
                }
            }
        }

        private void loadFreeWeekDays(RepsTable reps) {
            SQLite db = SQLite.getInstance();
            Int16 flags = (Int16)db.executeInt(String.Format(
                "SELECT Flags FROM FreeWeekDays WHERE CourseId = {0}", id));
            // Every entry is overwritten from the mask, so entries that are no longer free become
            // false.
            for (int i = 0; i < reps.freeWeekDays.Length; i++)
                if ((flags & (Int16)Math.Pow(2, i)) > 0)
                    reps.freeWeekDays[i] = true;
                else
                    reps.freeWeekDays[i] = false;
        }

        /// <summary>
        /// Undoes all earlier shifts before applying shifts for the current free days, so shifts do
        /// not stack and removed free days stop affecting the schedule. The order matters: shifting
        /// first would record OrigNewInterval values that the restore then wipes out.
        /// </summary>
        public void MoveFreeDayRepetitions() {
            try {
                List<int> freeDays = getAllFreeCalendarDays(id);
                moveBackRepetitions(freeDays);
                moveRepetitions(freeDays);
                _lastFreeDaysUpdate = DateTime.Now;
                save();
            } catch (Exception ex) {
                Txt.logException(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes 1 as the day limit, so every shifted repeatable item with NextRepetition of at
        /// least 1 is restored.
        /// </summary>
        private void moveBackRepetitions(List<int> freeCalDays) {
            int MOVED_BACK_DAYS = 1;
            SQLite db = SQLite.getInstance();
            cmdMoveBackRepetitions.Parameters["cid"].Value = _id;
            cmdMoveBackRepetitions.Parameters["type"].Value = ITEM_TYPE.EXERCISE_REPEATIBLE;
            cmdMoveBackRepetitions.Parameters["status1"].Value = ITEM_STATUS.MEMORIZED;
            cmdMoveBackRepetitions.Parameters["status2"].Value = ITEM_STATUS.FINAL_DRILL;
            cmdMoveBackRepetitions.Parameters["day"].Value = MOVED_BACK_DAYS;
            db.setCommand(cmdMoveBackRepetitions);
            db.executeNonQuery();
        }

        /// <summary>
        /// Expects free days in ascending order, as getAllFreeCalendarDays returns them. Each block
        /// shifts every repetition from the block's first day up to the horizon by the block's
        /// length, in ascending order. Example: free days 10, 11 and 20 with items due on 10 and
        /// 18. Block [10,11] moves them to 12 and 20, then block [20] moves the second to 21.
        /// </summary>
        private void moveRepetitions(List<int> freeCalDays) {
            if (freeCalDays.Count == 0) {
                return;
            }
            SQLite db = SQLite.getInstance();

            int minMoveDay = freeCalDays[0];
            int maxMoveDay = DateInDays.toDays(DateTime.Now.AddYears(MOVE_REPEITIONS_YEARS));
            List<List<int>> blocks = getFreeDayBlocks(freeCalDays, minMoveDay, maxMoveDay);
            foreach (List<int> block in blocks) {
                int day1 = block[0];
                int size = block.Count;

                cmdMoveRepetitions.Parameters["cid"].Value = _id;
                cmdMoveRepetitions.Parameters["type"].Value = ITEM_TYPE.EXERCISE_REPEATIBLE;
                cmdMoveRepetitions.Parameters["status1"].Value = ITEM_STATUS.MEMORIZED;
                cmdMoveRepetitions.Parameters["status2"].Value = ITEM_STATUS.FINAL_DRILL;
                cmdMoveRepetitions.Parameters["day1"].Value = day1;
                cmdMoveRepetitions.Parameters["day2"].Value = maxMoveDay;
                cmdMoveRepetitions.Parameters["size"].Value = size;
                db.setCommand(cmdMoveRepetitions);
                db.executeNonQuery();
            }
        }

        /// <summary>
        /// Walks the days from minDay to maxDay. The inner loop consumes a whole run of consecutive
        /// free days, so each run forms exactly one block. The loop's own day++ then skips the day
        /// after the run, which is not free. Example: [10, 11, 20] gives [[10, 11], [20]].
        /// </summary>
        private List<List<int>> getFreeDayBlocks(List<int> freeCalDays, int minDay, int maxDay) {
            List<List<int>> blocks = new List<List<int>>();
            if (freeCalDays.Count == 0) {
                return blocks;
            }
            for (int day = minDay; day <= maxDay; day++) {
                List<int> block = new List<int>();
                while (freeCalDays.Contains(day)) {
                    block.Add(day++);
                }
                if (block.Count > 0)
                    blocks.Add(block);
            }
            return blocks;
        }

        /// <summary>
        /// Moves one item's due day past free calendar days and free weekdays, changing only the
        /// in-memory newInterval. Only OrigNewInterval is written to the database.
        /// </summary>
        public void MoveSingleRepetition(MemoItemExerRepeatible mi) {
            if (mi == null) {
                return;
            }
            List<int> freeCalDays = getAllFreeCalendarDays(_id);
            List<int> freeWeekDays = getAllFreeWeekDays(_id);
            if (freeCalDays.Count == 0 && freeWeekDays.Count == 0)
                return;
            bool moved = false;
            int targetDay = mi.lastRepetition + mi.newInterval;
            while (freeCalDays.Contains(targetDay) || isDayFreeWeekDay(freeWeekDays, targetDay)) {
                // Each jump is the length of the whole free block, including free days before the
                // target. Example: a block 105–106 moves a target of 105 to 107, and a target of
                // 106 to 108.
                targetDay += getFreeDaysBlockSize(freeCalDays, freeWeekDays, targetDay);
                moved = true;
            }
            // Example: lastRepetition 100 and newInterval 5 give a target of 105. If 105 and 106
            // are free, the target becomes 107 and newInterval becomes 7.
            if (moved) {
                mi.newInterval = targetDay - mi.lastRepetition;
            }
            // Counts the stored calendar free days before the target day, including past ones, and
            // stops at the first day that is not earlier because the list is ascending.
            int size = 0;
            foreach (int freeDay in freeCalDays) {
                if (freeDay >= targetDay) {
                    break;
                }
                size++;
            }

            SQLite db = SQLite.getInstance();

            db.prepareQuery("UPDATE Items INDEXED BY i6 SET OrigNewInterval = $origNewInterval WHERE CourseId = $cid AND PageNum = $pageNum"); // do not move back
            db.addParam("cid", _id);
            db.addParam("pageNum", mi.pageNum);
            // With free days only on 105 and 106 in the example, size 2 gives OrigNewInterval 7 −
            // 2 = 5. With no earlier free days, 0 is stored.
            db.addParam("origNewInterval", (size > 0) ? (mi.newInterval - size) : 0);
            db.executeNonQuery();
        }

        /// <summary>
        /// Counts the run of free days, calendar or weekday, that contains day, extending both
        /// backward and forward from it. A day that is not free gives 0.
        /// </summary>
        private int getFreeDaysBlockSize(List<int> freeCalDays, List<int> freeWeekDays, int day) {
            if (!freeCalDays.Contains(day) && !isDayFreeWeekDay(freeWeekDays, day))
                return 0;
            int size = 1;
            
            int minDay = day - 1;
            while (freeCalDays.Contains(minDay) || isDayFreeWeekDay(freeWeekDays, minDay)) {
                size++;
                minDay--;
            }
            int maxDay = day + 1;
            while (freeCalDays.Contains(maxDay) || isDayFreeWeekDay(freeWeekDays, maxDay)) {
                size++;
                maxDay++;
            }
            return size;
        }

        /// <summary>
        /// Ordered ascending, which moveRepetitions and MoveSingleRepetition rely on.
        /// </summary>
        private List<int> getAllFreeCalendarDays(int cid) {
            List<int> freeDays = new List<int>();
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT Day FROM FreeDays WHERE CourseId = $cid ORDER BY Day ASC");
            db.addParam("cid", cid);
            using (SQLiteDataReader rs = db.executeReader()) {
                while (rs.Read()) {
                    freeDays.Add(rs.GetInt32(0));
                }
            }
            return freeDays;
        }

        /// <summary>
        /// Bit i maps to weekday number i + 1, so the result lies in 1..7, whereas saveWeekFreeDays
        /// indexes bits from 0. Example: flags 96 give [6, 7].
        /// </summary>
        private List<int> getAllFreeWeekDays(int cid) {
            List<int> freeDays = new List<int>(7);
            SQLite db = SQLite.getInstance();
            Int16 flags = (Int16)db.executeInt(String.Format(
                "SELECT Flags FROM FreeWeekDays WHERE CourseId = {0}", cid));
            for (int i = 0; i < 7; i++)
                if ((flags & (Int16)Math.Pow(2, i)) > 0)
                    freeDays.Add(i + 1);
            return freeDays;
        }

        private bool isDayFreeWeekDay(List<int> freeWeekDays, int day) {
            // DayOfWeek counts from Sunday = 0 to Saturday = 6. When uiLang is 0 the number is
            // raised by one, and any 0 left becomes 7. Example: with uiLang 1, Sunday is 7 and
            // Monday 1; with uiLang 0, Sunday is 1 and Saturday 7.
            int wday = (int)DateInDays.fromDays(day).DayOfWeek;
            switch (uiLang) {
                case 0: wday++; break;
                case 1: break;
                case 2: break;
            }
            if (wday == 0)
                wday = 7;
            return freeWeekDays.Contains(wday);
        }

        /// <summary>
        /// Linear search through the cached subtypes; returns null when the id is not found.
        /// </summary>
        public Subtype getSubtype(int subtypeId) {
            foreach (Subtype subtype in getSubtypes()) {
                if (subtype.id == subtypeId)
                    return subtype;
            }
            return null;
        }

        /// <summary>
        /// Loads the subtypes once, ordered by id, with their parts. For a course with langTaught 4
        /// and one of four listed Guids, a subtype with no stored parts gets default parts for the
        /// level tied to that Guid. If any defaults were filled in, all subtypes and parts are
        /// written back.
        /// </summary>
        public Subtype[] getSubtypes() {
            if (subtypes == null) {
                SQLite db = SQLite.getInstance();
                List<Subtype> list = new List<Subtype>();
                Subtype subtype;
                db.prepareQuery("SELECT Id, Name, Enabled, NameEn, NamePl, NameDe, NameFr FROM Subtypes WHERE CourseId = $cid ORDER BY Id ");
                db.addParam("cid", _id);
                using (SQLiteDataReader rs = db.executeReader()) {
                    while (rs.Read()) {
                        subtype = new Subtype(rs.GetInt32(0), rs.GetString(1), rs.GetBoolean(2),
                                rs.GetString(3), rs.GetString(4), rs.GetString(5), rs.GetString(6));
                        list.Add(subtype);
                    }
                }
                bool doCommit = false;
                db.prepareQuery("SELECT PartName, Enabled FROM SubtypeParts WHERE CourseId = $CourseId AND SubtypeId = $SubtypeId ORDER BY SubtypeId");
                db.addParam("CourseId", _id);
                foreach (Subtype sub in list) {
                    db.addParam("SubtypeId", sub.id);
                    using (SQLiteDataReader dr = db.executeReader()) {
                        sub.parts.Clear();
                        while (dr.Read()) {
                            // Enum.IsDefined compares names case-sensitively, so a part is kept
                            // only when its upper-cased name equals an enum member name. Unmatched
                            // names are skipped.
                            String stp = dr.GetString(0).ToUpper();
                            if (Enum.IsDefined(typeof(SubtypePart.TYPE), stp)) {
                                SubtypePart.TYPE type = (SubtypePart.TYPE)Enum.Parse(typeof(SubtypePart.TYPE), stp, true);
                                sub.parts.AddPart(type, dr.GetBoolean(1));
                            }
                        }
                        if (sub.parts.Count == 0 && langTaught == 4) {
                            if (guid == "f8d3d5c3-72f6-4d8d-9c2c-42bf591d2a89") {
                                sub.parts.SetDefaultForLevel(1);
                            } else if (guid == "35af1dd8-9dd5-4251-9b2e-90a5b1f8da24") {
                                sub.parts.SetDefaultForLevel(2);
                            } else if (guid == "bfdc10e8-4fd8-473e-8263-45f036a93b9f") {
                                sub.parts.SetDefaultForLevel(3);
                            } else if (guid == "b1e23cc6-a574-411c-becf-c802959373d9") {
                                sub.parts.SetDefaultForLevel(4);
                            }
                            if (sub.parts.Count > 0) {
                                doCommit = true;
                            }
                        }
                    }
                }
                this.subtypes = list.ToArray();
                // The cache is assigned before the write-back, so later calls return the defaults
                // even though they are also stored now.
                if (doCommit) {
                    updateSubtypes(this.subtypes, true);
                }
            }
            return this.subtypes;
        }

        /// <summary>
        /// Returns the ids of enabled subtypes in cached order.
        /// </summary>
        public List<int> getEnabledSubtypes() {
            List<int> resultList = new List<int>();
            foreach(Subtype st in getSubtypes()) {
                if (st.enabled) {
                    resultList.Add(st.id);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Runs in one transaction. The Enabled flag of every given subtype is updated, and when
        /// asked, each of its parts is written with INSERT OR REPLACE under its ToString name.
        /// Stored parts missing from st.parts are left untouched.
        /// </summary>
        public void updateSubtypes(Subtype[] tab, bool updateSubtypeParts) {
            SQLite db = SQLite.getInstance();
            SQLiteTransaction trans = db.beginTransaction();
                db.prepareQuery("UPDATE Subtypes SET Enabled = $enabled WHERE CourseId = $cid AND Id = $id");
                db.addParam("cid", _id);
                foreach (Subtype st in tab) {
                    db.addParam("id", st.id);
                    db.addParam("enabled", st.enabled);
                    db.executeNonQuery();
                }
                if (updateSubtypeParts) {
                    db.prepareQuery("INSERT OR REPLACE INTO SubtypeParts (CourseId, SubtypeId, PartName, Enabled) VALUES "
                        + "($CourseId, $SubtypeId, $PartName, $Enabled)");
                    db.addParam("CourseId", _id);
                    foreach (Subtype st in tab) {
                        db.addParam("SubtypeId", st.id);
                        foreach (SubtypePart sp in st.parts) {
                            db.addParam("PartName", sp.ToString());
                            db.addParam("Enabled", sp.Enabled);
                            db.executeNonQuery();
                        }
                    }
                }
            db.commitTransaction(trans);
        }
    }
}
