/*
 * Creates and migrates the SQLite schema, all through the shared SQLite.getInstance() connection.
 * checkAndUpdateTables creates the file if it is missing, or can read an existing file through
 * once beforehand. It then reads the stored version as Major*1000+Minor and runs, in ascending
 * order, every update step after that version. Each step alters or creates tables and ends by
 * writing its own version into the single-row Version table. A missing Version table causes a full
 * rebuild, and an unknown version number asks the user and then throws. checkIntegrity is a
 * separate query on the same connection.
 */
using System;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;
using DORDANOR.forms.updating;
using System.IO;
using System.Windows.Forms;

namespace DORDANOR.data.database
{
    public static class DbSchema
    {
        /// <summary>
        /// Uses the same Major*1000+Minor encoding as getDbVersion; the last step writes Major 1
        /// and Minor 27, which reads back as 1027.
        /// </summary>
        public const int CURRENT_VERSION = 1027;

        #region Create Structure
        /// <summary>
        /// Builds the base 1.17 schema from nothing; every table is dropped first, so running this
        /// on a populated database deletes its data. NOT NULL ON CONFLICT REPLACE makes SQLite
        /// store the column default when a write supplies NULL, while ON CONFLICT ROLLBACK on key
        /// columns aborts the whole transaction.
        /// </summary>
        static void createStructure_1017()
        {
            SQLite sq = SQLite.getInstance();

            sq.executeNonQuery("DROP TABLE IF EXISTS Courses");
            // Courses rows get an autoincrement Id and must carry a unique Guid; index c1 covers
            // filters on Type followed by LangTaught.
            sq.executeNonQuery("CREATE TABLE Courses ( Id\t\t\t\t\t\tinteger PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE ON CONFLICT ROLLBACK, Guid\t\t\t\t\ttext NOT NULL ON CONFLICT ROLLBACK UNIQUE, VersionSave\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, Title\t\t\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', BoxLink\t\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', SfxPresent\t\t\t\tbool, GfxPresent\t\t\t\tbool, LangSource\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, LangTaught\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, Type\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, Path\t\t\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', SubscribeDate\t\t\tdate, ItemsPerDay\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 30, Today\t\t\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, TodayDone\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, LastPageNum\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, RequestedFI\t\t\tfloat(10) NOT NULL ON CONFLICT REPLACE DEFAULT 10, OptRec\t\t\t\t\tblob, FilterMode\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, FilterSorting\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, FilterId\t\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, LastServerUpdate\t\tdate, KeyboardLayout\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, Flags\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0)");
            sq.executeNonQuery("CREATE INDEX c1 ON Courses (Type, LangTaught)");

            sq.executeNonQuery("DROP TABLE IF EXISTS Subsets");
            // Subsets and Subtypes are keyed per course, so the same SubsetNum or Id may repeat in
            // different courses.
            sq.executeNonQuery("CREATE TABLE Subsets ( SubsetNum\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, CourseId\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, Name\t\t\t\t\ttext, PRIMARY KEY(CourseId, SubsetNum))");

            sq.executeNonQuery("DROP TABLE IF EXISTS Subtypes");
            sq.executeNonQuery("CREATE TABLE Subtypes ( Id\t\t\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, CourseId\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, Name\t\t\t\t\ttext, Enabled\t\t\t\tbool, PRIMARY KEY(CourseId, Id))");

            sq.executeNonQuery("DROP TABLE IF EXISTS Items");
            // Items are keyed by (CourseId, PageNum); a NULL written to the many REPLACE-default
            // columns becomes the default, for example AFactor 3, FirstGrade 6 and QueueOrder 1.
            sq.executeNonQuery("CREATE TABLE Items ( PageNum\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, CourseId\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, Type\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, Disabled\t\t\t\tboolean NOT NULL ON CONFLICT REPLACE DEFAULT 0, Subtype\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, ParentId\t\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, Frequency\t\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, Name\t\t\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', Keywords\t\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', PartOfSpeech\t\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', QueueOrder\t\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 1, PendingDate\t\t\tdate, Status\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, LastRepetition\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, NextRepetition\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, AFactor\t\t\t\tfloat(10,2) NOT NULL ON CONFLICT REPLACE DEFAULT 3, EstimatedFI\t\t\tfloat(10) NOT NULL ON CONFLICT REPLACE DEFAULT 0, ExpectedFI\t\t\t\tfloat(10) NOT NULL ON CONFLICT REPLACE DEFAULT 0, FirstGrade\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 6, Flags\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, Grades\t\t\t\t\tint NOT NULL ON CONFLICT REPLACE DEFAULT 0, Lapses\t\t\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, NewInterval\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, NormalizedGrade\t\tfloat NOT NULL ON CONFLICT REPLACE DEFAULT 0, Repetitions\t\t\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, RepetitionsCategory\tsmallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, UFactor\t\t\t\tfloat(10,2) NOT NULL ON CONFLICT REPLACE DEFAULT 0, UsedInterval\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, PRIMARY KEY(CourseId, PageNum))");
            sq.executeNonQuery("CREATE INDEX i1 ON Items (CourseId, Type, Subtype)");
            sq.executeNonQuery("CREATE INDEX i2 ON Items (CourseId, ParentId)");
            sq.executeNonQuery("CREATE INDEX i3 ON Items (CourseId, Disabled, Status, NextRepetition)");
            sq.executeNonQuery("CREATE INDEX i4 ON Items (Keywords)");
            sq.executeNonQuery("CREATE INDEX i5 ON Items (CourseId, Disabled, QueueOrder)");
            sq.executeNonQuery("CREATE INDEX i6 ON Items (CourseId, PageNum)");

            sq.executeNonQuery("DROP TABLE IF EXISTS ItemSubsets");
            // Links items to subsets; the primary key leads with SubsetNum, so is1 provides the
            // lookup from an item (CourseId, PageNum) to its subsets.
            sq.executeNonQuery("CREATE TABLE ItemSubsets ( CourseId\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, SubsetNum\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, PageNum\t\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, PRIMARY KEY(CourseId, SubsetNum, PageNum))");
            sq.executeNonQuery("CREATE INDEX is1 ON ItemSubsets (CourseId, PageNum)");

            sq.executeNonQuery("DROP TABLE IF EXISTS Version");
            sq.executeNonQuery("CREATE TABLE Version ( Major                integer NOT NULL ON CONFLICT REPLACE DEFAULT 0, Minor                integer NOT NULL ON CONFLICT REPLACE DEFAULT 0 )");
            // Version holds exactly one row from here on; updateVersion changes it without a WHERE
            // clause and getDbVersion reads only the first row, so 1 and 17 read back as 1017.
            sq.executeNonQuery("INSERT INTO Version (Major, Minor) VALUES (1, 17)");
        }
        #endregion

        #region Update database structure
        /// <summary>
        /// Brings the database file to the newest schema; prefetch only matters when the file
        /// already exists.
        /// </summary>
        public static void checkAndUpdateTables(bool prefetch)
        {
            int dbVer = 0;

            // A freshly created file has no Version table, so getDbVersion throws,
            // versionTableExists returns false, dbVer stays 0 and the full create path runs.
            if (!File.Exists(SQLite.Path))
                SQLiteConnection.CreateFile(SQLite.Path);
            else
            {
                // Reads the whole existing file once before any query.
                if (prefetch) preloadCache();
            }

            // A missing Version table is treated as version 0, which rebuilds all tables and
            // drops their data; any other failure to read the version is passed on.
            try
            {
                dbVer = getDbVersion();
            }
            catch
            {
                if (versionTableExists())
                    throw;
            }

            // Each case runs every later step in ascending order, for example a stored 1024 runs
            // 1025, 1026 and 1027. A Version table that exists but has no row also reads as 0 and
            // takes the rebuild path.
            switch (dbVer)
            {
                // createStructure_1017 leaves the version at 1.17, and the chain then moves it
                // step by step to 1.27.
                case 0:             // no version found ... create all tables
                    createStructure_1017();
                    updateToVersion_1018();
                    updateToVersion_1019();
                    updateToVersion_1020();
                    updateToVersion_1021();
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1017:
                    updateToVersion_1018();
                    updateToVersion_1019();
                    updateToVersion_1020();
                    updateToVersion_1021();
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1018:
                    updateToVersion_1019();
                    updateToVersion_1020();
                    updateToVersion_1021();
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1019:
                    updateToVersion_1020();
                    updateToVersion_1021();
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1020:
                    updateToVersion_1021();
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1021:
                    updateToVersion_1022();
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1022:
                    updateToVersion_1023();
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1023:
                    updateToVersion_1024();
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1024:
                    updateToVersion_1025();
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1025:
                    updateToVersion_1026();
                    updateToVersion_1027();
                    break;

                case 1026:
                    updateToVersion_1027();
                    break;

                case 1027: 
                    break;

                // Any other number, including versions above 1027 or below 1017, lands here. The
                // user may open UpdateForm, but InvalidProgramException is thrown either way, so
                // the caller never continues with that database.
                default:
                    if (Txt.MessageRequest_Yes(Txt.get("update.error.incorrect-database")) == DialogResult.Yes)
                    {
                        // ShowDialog blocks until the form closes, and the using block disposes it
                        // afterwards.
                        using (UpdateForm f = new UpdateForm(null, true))
                            f.ShowDialog();
                    }
                    throw new InvalidProgramException();
            }
        }
        #endregion

        #region Update to version ...
        /// <summary>
        /// ALTER TABLE ADD COLUMN fails in SQLite when the column already exists, so each step can
        /// run only once on a database. The switch ensures this by starting after the stored
        /// version.
        /// </summary>
        static void updateToVersion_1018()
        {
            SQLite sq = SQLite.getInstance();
            // SQLite needs a non-null default to add a NOT NULL column to a table with existing
            // rows; the 1970-01-01 default fills those rows.
            sq.executeNonQuery("ALTER TABLE Courses ADD COLUMN LastSynchro date NOT NULL ON CONFLICT REPLACE DEFAULT '1970-01-01'");
            sq.executeNonQuery("ALTER TABLE Courses ADD COLUMN LastFreeDaysUpdate date NOT NULL ON CONFLICT REPLACE DEFAULT '1970-01-01'");
            sq.executeNonQuery("ALTER TABLE Items ADD COLUMN OrigNewInterval integer NOT NULL ON CONFLICT REPLACE DEFAULT 0");

            // FreeWeekDays allows one row per course, while FreeDays allows one row per course and
            // Day.
            sq.executeNonQuery("DROP TABLE IF EXISTS FreeWeekDays");
            sq.executeNonQuery("CREATE TABLE FreeWeekDays (" +
                "CourseId\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "Flags\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "PRIMARY KEY(CourseId))");

            sq.executeNonQuery("DROP TABLE IF EXISTS FreeDays");
            sq.executeNonQuery("CREATE TABLE FreeDays (" +
                "CourseId\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "Day\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "PRIMARY KEY(CourseId, Day))");

            updateVersion(sq, 1, 18);
        }

        static void updateToVersion_1019()
        {
            SQLite sq = SQLite.getInstance();
            // Both tables are dropped and recreated, so any earlier contents are discarded.
            sq.executeNonQuery("DROP TABLE IF EXISTS DeletedPages");
            sq.executeNonQuery("CREATE TABLE DeletedPages (" +
                "CourseId\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "PageNum\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "Date           date NOT NULL ON CONFLICT REPLACE DEFAULT '1970-01-01', " +
                "PRIMARY KEY(CourseId, PageNum))");

            sq.executeNonQuery("DROP TABLE IF EXISTS LearnStats");
            sq.executeNonQuery("CREATE TABLE LearnStats (" +
                "CourseId\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "Day\t\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "AllPagesDone\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "NewPagesDone   integer NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "RepsDone       integer NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "RepsLeft\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "Lapses\t\t\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "PRIMARY KEY(CourseId, Day))");

            updateVersion(sq, 1, 19);
        }

        static void updateToVersion_1020()
        {
            SQLite sq = SQLite.getInstance();

            // remove data with wrong version
            sq.executeNonQuery("DELETE FROM LearnStats");
            sq.executeNonQuery("DELETE FROM DeletedPages");

            // The two tables were emptied just above, so no existing row receives the 0 defaults
            // of ParentNum, PrevNum or AllRepsDone.
            sq.executeNonQuery("ALTER TABLE DeletedPages  ADD COLUMN ParentNum\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0");
            sq.executeNonQuery("ALTER TABLE DeletedPages  ADD COLUMN PrevNum\tinteger NOT NULL ON CONFLICT REPLACE DEFAULT 0");

            sq.executeNonQuery("ALTER TABLE LearnStats ADD COLUMN AllRepsDone   integer NOT NULL ON CONFLICT REPLACE DEFAULT 0");

            updateVersion(sq, 1, 20);
        }

        static void updateToVersion_1021()
        {
            SQLite sq = SQLite.getInstance();

            // Three text name columns are added; existing subtypes get '' in each.
            sq.executeNonQuery("ALTER TABLE Subtypes ADD COLUMN NamePl   text NOT NULL ON CONFLICT REPLACE DEFAULT ''");
            sq.executeNonQuery("ALTER TABLE Subtypes ADD COLUMN NameEn   text NOT NULL ON CONFLICT REPLACE DEFAULT ''");
            sq.executeNonQuery("ALTER TABLE Subtypes ADD COLUMN NameDe   text NOT NULL ON CONFLICT REPLACE DEFAULT ''");

            updateVersion(sq, 1, 21);
        }

        static void updateToVersion_1022()
        {
            SQLite sq = SQLite.getInstance();
            
            // Existing rows start with '' and are filled from Keywords just below.
            sq.executeNonQuery("ALTER TABLE Items ADD COLUMN Keywords2   text NOT NULL ON CONFLICT REPLACE DEFAULT ''");

            // StripAccents is not a built-in SQLite function, so it must already be registered on
            // this connection or the UPDATE fails. The transaction commits all rows together, and
            // rows with empty Keywords keep the '' default.
            SQLiteTransaction st = sq.beginTransaction();
            sq.executeNonQuery("UPDATE Items SET Keywords2 = StripAccents(Keywords) WHERE LENGTH(Keywords) > 0");
            sq.commitTransaction(st);

            updateVersion(sq, 1, 22);
        }

        static void updateToVersion_1023()
        {
            SQLite sq = SQLite.getInstance();

            sq.executeNonQuery("ALTER TABLE Subtypes ADD COLUMN NameFr text NOT NULL ON CONFLICT REPLACE DEFAULT ''");

            sq.executeNonQuery("DROP TABLE IF EXISTS Notes");
            // Notes allow one row per (CourseId, PageNum), holding position, text and visibility.
            sq.executeNonQuery("CREATE TABLE Notes ( " +
                "CourseId\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "PageNum\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "X\t        smallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "Y\t        smallint NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "Text\t\ttext NOT NULL ON CONFLICT REPLACE DEFAULT '', " +
                "Visible\tbool NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "PRIMARY KEY(CourseId, PageNum))");

            updateVersion(sq, 1, 23);
        }

        static void updateToVersion_1024()
        {
            SQLite sq = SQLite.getInstance();

            // Existing courses get MenuOrder 0, and existing notes get Width and Height 0.
            sq.executeNonQuery("ALTER TABLE Courses ADD COLUMN MenuOrder smallint NOT NULL ON CONFLICT REPLACE DEFAULT 0");
            sq.executeNonQuery("ALTER TABLE Notes ADD COLUMN Width integer NOT NULL ON CONFLICT REPLACE DEFAULT 0");
            sq.executeNonQuery("ALTER TABLE Notes ADD COLUMN Height integer NOT NULL ON CONFLICT REPLACE DEFAULT 0");

            updateVersion(sq, 1, 24);
        }

        static void updateToVersion_1025()
        {
            SQLite sq = SQLite.getInstance();
            // This step has no DROP TABLE IF EXISTS, so it runs only on a database where
            // Fingerprints does not exist yet; one row is kept per ProductId.
            sq.executeNonQuery("CREATE TABLE Fingerprints ( " +
                "ProductId\t\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "Data\t\t\tblob, " +
                "PRIMARY KEY(ProductId))");

            updateVersion(sq, 1, 25);
        }

        static void updateToVersion_1026()
        {
            SQLite sq = SQLite.getInstance();

            sq.executeNonQuery("DROP TABLE IF EXISTS SubtypeParts");
            // The key allows one Enabled flag per course, subtype and part name.
            sq.executeNonQuery("CREATE TABLE SubtypeParts ( " +
                "CourseId\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "SubtypeId\tinteger NOT NULL ON CONFLICT ROLLBACK, " +
                "PartName   text NOT NULL ON CONFLICT ROLLBACK, " +
                "Enabled\tbool NOT NULL ON CONFLICT REPLACE DEFAULT 0, " +
                "PRIMARY KEY(CourseId, SubtypeId, PartName))");

            updateVersion(sq, 1, 26);
        }

        static void updateToVersion_1027()
        {
            SQLite sq = SQLite.getInstance();
            // Fingerprints exists from step 1025 onward, so this column is added to it in every
            // chain that reaches here.
            sq.executeNonQuery("ALTER TABLE Fingerprints ADD COLUMN Serial text NOT NULL ON CONFLICT REPLACE DEFAULT ''");
            updateVersion(sq, 1, 27);
        }
        #endregion

        #region Update of database structure

        /// <summary>
        /// Reads the whole database file once in 100000-byte chunks and discards the bytes;
        /// FileShare.ReadWrite lets the open succeed while other handles have the file open for
        /// writing.
        /// </summary>
        static void preloadCache()
        {
            int cacheSize = 100000;
            byte[] buf = new byte[cacheSize];

            using (FileStream fs = File.Open(SQLite.Path, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite))
            {
                // The loop stops at the first read that returns fewer bytes than requested, for
                // example a 250000-byte file gives 100000, 100000 and 50000, then stops.
                do { } while (fs.Read(buf, 0, cacheSize) >= cacheSize);
                fs.Close();
            }
        }

        /// <summary>
        /// Major and Minor are passed as parameters, so the stored pair reads back as
        /// Major*1000+Minor; with no row in Version nothing changes.
        /// </summary>
        static void updateVersion(SQLite db, short major, short minor)
        {
            db.prepareQuery("UPDATE Version SET Major = $major, Minor = $minor");
            db.addParam("major", major);
            db.addParam("minor", minor);
            db.executeNonQuery();
        }

        #endregion Update of database structure

        #region Methods
        /// <summary>
        /// Returns Major*1000+Minor from the first row, for example 1 and 26 give 1026. An empty
        /// table gives 0, and a missing table makes the query throw, which checkAndUpdateTables
        /// relies on.
        /// </summary>
        public static int getDbVersion()
        {
            int version = 0;
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT Major, Minor FROM Version");
            using (SQLiteDataReader dr = db.executeReader())
                if (dr.Read())
                {
                    version = dr.GetInt32(0) * 1000;
                    version += dr.GetInt32(1);
                }
            return version;
        }

        /// <summary>
        /// True when the database holds a table named Version.
        /// </summary>
        private static bool versionTableExists()
        {
            SQLite db = SQLite.getInstance();
            // sqlite_master lists every schema object; the count comes back as a 64-bit integer,
            // hence GetInt64.
            db.prepareQuery("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = 'Version'");
            using (SQLiteDataReader dr = db.executeReader())
                return dr.Read() && dr.GetInt64(0) > 0;
        }

        public static bool checkIntegrity()
        {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("PRAGMA integrity_check;");

            using (SQLiteDataReader dr = db.executeReader())
                if (dr.Read() && dr.GetString(0).ToLower().Trim() == "ok")
                    return true;

            return false;
        }
        #endregion Methods
    }
}
