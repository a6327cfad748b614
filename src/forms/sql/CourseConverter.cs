/*
 * Imports courses into the SQLite database, and removes or resets them there, running each job
 * from a CourseConverter behind a modal SqlConverterForm. A static entry point builds a private
 * instance, stores its mode and arguments in fields and shows the dialog; process() then
 * dispatches on the mode. Each worker reports through form.progress and form.finished, and keeps
 * its database writes in one transaction that is rolled back on any exception. The two import
 * paths open a course archive in _storage and call load(), while the beginElement and endElement
 * overrides add each parsed ItemNode to the tree and save it through itemConv, counting done
 * against total. The full conversion can pause to ask the user for a missing course file, blocking
 * on userRequest until the dialog answers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.SQLite;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.learn.course;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.items;
using System.Threading;
using System.Xml;

namespace DORDANOR.forms.sql {
    /**
     * Provides conversion of courses from old smf format to sqlite
     **/
    public class CourseConverter : Course {
        /// <summary>
        /// Set by the static entry point and read by process() to pick the worker; a value with no
        /// case there ends the dialog with Cancel.
        /// </summary>
        private enum MODE {
            CONVERT_ALL_COURSES,
            SUBSCRIBE_COURSE,
            UNSUBSCRIBE_COURSE,
            RESET_COURSE,
            UPDATE_COURSE
        };

        /// <summary>
        /// XML list of subscribed courses in user.dataPath; the full conversion reads it and
        /// afterwards moves it into the NOT_USED subdirectory.
        /// </summary>
        private const string FILE_NAME = "Subscribed.dat";
        /// <summary>
        /// Element name that marks one course entry in that list; each match becomes a
        /// MemoCourseConverter.
        /// </summary>
        private const string XML_TAG = "course";
        /// <summary>
        /// Subdirectory of user.dataPath that receives the old data files after a full conversion;
        /// moveFile builds its target paths from it.
        /// </summary>
        private const string NOT_USED = "not used";

        /// <summary>
        /// Writes item nodes, subsets and subtypes under the course id given to setCourseId, and
        /// answers the guid lookups used by subscribe and unsubscribe.
        /// </summary>
        private ItemNodeConverter itemConv;
        /// <summary>
        /// Copied into mc.lastPageNum after saving; the full conversion takes it from the old
        /// course's last page item, and subscription sets it to 0.
        /// </summary>
        private int  lastPageId;
        /// <summary>
        /// Maximum and current values passed to form.progress; beginElement adds one to done per
        /// parsed element, and the import methods scale total up before parsing starts.
        /// </summary>
        private int  total;
        private int  done;
        private User user;
        private SqlConverterForm form;
        private ProgressHelper progressHelper;
        /// <summary>
        /// Course currently being imported; beginElement reads its title for progress messages, so
        /// it must be set before load() runs.
        /// </summary>
        private MemoCourseConverter mc;
        /// <summary>
        /// Holds every entry of the subscribed list, so all of them are created and loaded before
        /// the first archive is opened.
        /// </summary>
        private List<MemoCourseConverter> memoCourseList;
        /// <summary>
        /// Patch passwords for SUBSCRIBE_COURSE, passed to openArchive together with argument4.
        /// </summary>
        private Dictionary<String,String> argument5;
        /// <summary>
        /// Course file path for SUBSCRIBE_COURSE, guid for UNSUBSCRIBE_COURSE, null for the full
        /// conversion.
        /// </summary>
        private String argument1;
        private String argument4;
        /// <summary>
        /// Memo course and course used by RESET_COURSE.
        /// </summary>
        private MemoCourse argument2;
        private Course argument3;
        private MODE mode;
        /// <summary>
        /// The worker blocks on this after each form.request and then reads form.requestResult, so
        /// it must be set once the user answers; it starts unsignalled.
        /// </summary>
        public ManualResetEvent userRequest;

        /// <summary>
        /// Private, so instances come only from the static entry points; the base is built with
        /// null arguments.
        /// </summary>
        private CourseConverter() : base(null,null) {
            itemConv = new ItemNodeConverter();
            userRequest = new ManualResetEvent(false);
        }

        /// <summary>
        /// Converts every course listed for user u and returns what ShowDialog reports; the form is
        /// disposed when the dialog closes.
        /// </summary>
        public static DialogResult convertAllCourses(User u)
        {
            CourseConverter cc = new CourseConverter();
            cc.user = u;
            cc.argument1 = null;
            cc.mode = MODE.CONVERT_ALL_COURSES;
            DialogResult res;
            using (cc.form = new SqlConverterForm(cc, Txt.get("converter.title.import-all")))
            {
                res = cc.form.ShowDialog();
            }
            return res;
        }

        /// <summary>
        /// Imports one course archive opened with password and patchPasswords; user stays null
        /// because this path reads no user data.
        /// </summary>
        public static DialogResult subscribeCourse(String coursePath, String password, Dictionary<String, String> patchPasswords)
        {
            CourseConverter cc = new CourseConverter();
            cc.user = null;
            cc.argument1 = coursePath;
            cc.argument4 = password;
            cc.argument5 = patchPasswords;
            cc.mode = MODE.SUBSCRIBE_COURSE;

            DialogResult res;
            using (cc.form = new SqlConverterForm(cc,Txt.get("converter.title.subscribe")) )
            {
                res = cc.form.ShowDialog();
            }
            return res;
        }

        /// <summary>
        /// Deletes every row tied to the course with this guid; the dialog result is discarded.
        /// </summary>
        public static void unsubscribeCourse(String guid)
        {
            CourseConverter cc = new CourseConverter();
            cc.mode = MODE.UNSUBSCRIBE_COURSE;
            cc.argument1 = guid;
            using (cc.form = new SqlConverterForm(cc,Txt.get("converter.title.unsubscribe")))
            {
                cc.form.ShowDialog();
            }
        }

        /// <summary>
        /// Resets the learning data of mc, with c passed on to the statistics update.
        /// </summary>
        public static void resetCourse(MemoCourse mc, Course c)
        {
            CourseConverter cc = new CourseConverter();
            cc.mode = MODE.RESET_COURSE;
            cc.argument2 = mc;
            cc.argument3 = c;
            using (cc.form = new SqlConverterForm(cc, Txt.get("converter.title.reset")))
            {
                cc.form.ShowDialog();
            }
        }

        /// <summary>
        /// The workers report their own result through form.finished, and every case returns, so
        /// the Cancel below is reached only when no case matches.
        /// </summary>
        public void process()
        {
            switch (mode) {
            case MODE.CONVERT_ALL_COURSES:
                _convertAllCourses();
                return ;
            case MODE.SUBSCRIBE_COURSE:
                _subscribeCourse(argument1,argument4,argument5);
                return;
            case MODE.UNSUBSCRIBE_COURSE:
                _unsubscribeCourse(argument1);
                return ;
            case MODE.RESET_COURSE:
                _resetCourse(argument2,argument3);
                return ;
            }
            form.finished(DialogResult.Cancel);
        }

        /**
         * The work of converting old SM items to the new format
         */
        private void _convertAllCourses() {
            // Runs in two passes inside one transaction. First every course entry is created and
            // its old items loaded. Then each course archive is opened, its items are parsed and
            // saved, and its statistics are updated. A course whose file is still missing after
            // the user answers is skipped, while a confirmed abort or any exception rolls
            // everything back.
            XmlNodeReader reader=null;
            SQLite db = SQLite.getInstance();
            SQLiteTransaction trans = null;

            memoCourseList = new List<MemoCourseConverter>();
            try {
                progressHelper = new ProgressHelper();
                // Cleared for the whole batch and restored in finally.
                db.synchronized = false;
                // begin transaction:
                trans = db.beginTransaction();
                // create tables:
                DbSchema.checkAndUpdateTables(true);
                // load saved list of memo courses:
                String path = Path.Combine(user.dataPath, FILE_NAME);
                // Without the list file nothing is converted, but the empty transaction is still
                // committed and the data files are still moved.
                if (File.Exists(path) ) {
                    XmlDocument doc = new XmlDocument();
                    // A null XmlResolver keeps the document from fetching external resources such
                    // as DTDs.
                    doc.XmlResolver = null;
                    doc.PreserveWhitespace=true;
                    doc.Load(path);
                    reader = new XmlNodeReader(doc);
                    total = 0;
                    form.progress(Txt.get("converter.status.init"),0,10000);
                    while ( reader.Read() ) {
                        XmlNodeType nType = reader.NodeType;
                        if ( nType==XmlNodeType.Element && reader.Name==XML_TAG ) {
                            // create memo course:
                            mc = new MemoCourseConverter(user,reader);
                            mc.create();
                            // load items:
                            mc.loadFromFile();
                            // create progress:
                            total += mc.MemoItems.Count * 3;
                            done += mc.MemoItems.Count;
                            memoCourseList.Add(mc);
                        }
                    }
                    _storage = new Storage();
                    // Adds 20%. For courses of 100 and 50 items, total is 450 and then 540; done
                    // is 150 here, reaches 300 once both archives are opened, and then grows by
                    // one per parsed element.
                    total = (int)(total*1.2);
                    // for all courses do conversion and saving:
                    for (int i=0;i<memoCourseList.Count;i++ ) {
                        mc = memoCourseList[i];
                        // Read from the old items before conversion and written to mc.lastPageNum
                        // after mc.save().
                        lastPageId = mc.MemoItems.getByIndex(mc.lastPageIndex).pageNum;
                        form.progress(mc.title,done,total);
                        // Repeats until the file exists or the user gives up: the registry path is
                        // tried first, then the user is asked.
                        while ( !System.IO.File.Exists(mc.path) ) {
                            // check if course path is in register:
                            String path2 = RegistryClient.getCoursePath(mc.guid);
                            if ( path2!=null ) {
                                mc.path = path2;
                            }
                            // if file still does not exist, ask user to insert disk or browse:
                            if ( !System.IO.File.Exists(mc.path) ) {
                                // ask user about the path:
                                if ( mc.onHardDrive ) {
                                    // Course on the hard drive: Cancel leads to an abort question,
                                    // where OK throws and any other answer asks again. Any answer
                                    // other than Cancel leaves the loop, and the course is
                                    // converted only if mc.path now exists.
                                    form.request(string.Format(Txt.get("converter.request.course-not-found"),mc.title));
                                    userRequest.WaitOne();
                                    if ( form.requestResult==DialogResult.Cancel ) {
                                        form.request(Txt.get("converter.info.conversion-aborted"));
                                        userRequest.WaitOne();
                                        if ( form.requestResult==DialogResult.OK ) {
                                            // Caught below, where the transaction is rolled back
                                            // and the dialog finishes with Cancel without logging.
                                            throw new InvalidProgramException();
                                        }
                                        continue;
                                    }
                                } else {
                                    // Course on a removable disk: every answer except a confirmed
                                    // abort repeats the check, so this branch ends only when the
                                    // file appears or an exception is thrown.
                                    form.request(string.Format(Txt.get("learn.request.insert_disk"),mc.title));
                                    userRequest.WaitOne();
                                    if ( form.requestResult==DialogResult.Cancel ) {
                                        form.request(Txt.get("converter.info.conversion-aborted"));
                                        userRequest.WaitOne();
                                        if ( form.requestResult==DialogResult.OK ) {
                                            throw new InvalidProgramException();
                                        }
                                    }
                                    continue;
                                }
                            }
                            // ok, break the loop:
                            break;
                        }
                        // convert only if file exists:
                        if ( System.IO.File.Exists(mc.path) ) {
                            // The archive must be open and init() run before load(), and
                            // setCourseId must come before load() so parsed nodes are saved under
                            // this course.
                            _storage.openArchive(mc.path);
                            init();
                            done+=mc.MemoItems.Count;
                            form.progress(mc.title,done,total);
                            // load subsets map:
                            itemConv.setCourseId(mc.id);
                            load();
                            // save memo course:
                            mc.init(this,mc.path,_storage);
                            mc.lastPageNum = lastPageId;
                            mc.save();
                            mc.saveMemoItems();
                            itemConv.saveCourseSubsets(items);
                            itemConv.saveCourseSubtypes(items);
                            // update stats:
                            mc.update(this,true);
                        }
                    }//for
                    // The reader is closed here and again in finally.
                    reader.Close();
                }
                form.progress(Txt.get("converter.status.finished"),done,total);
                
                // Commits before any files are moved. If moving fails afterwards, the failure is
                // logged and the result stays OK, since the data is already committed.
                db.commitTransaction(trans);
                
                // ANALYZE refreshes SQLite's query planner statistics after the bulk writes.
                analyzeTables();

                try {
                    // if everything is OK -> move data files to subdirectory:
                    String subDir = Path.Combine(user.dataPath, NOT_USED);
                    if ( Directory.Exists(subDir) ) {
                        // Any earlier NOT_USED directory is deleted recursively first, so the
                        // moves below start with an empty target directory.
                        Directory.Delete(subDir, true);
                    }
                    Directory.CreateDirectory(subDir);
                    // move course file:
                    path = Path.Combine(user.dataPath, FILE_NAME);
                    // Moves Subscribed.dat, then every *.smusr and *.bak file found directly in
                    // user.dataPath.
                    moveFile(path);
                    // move user files:
                    String[] files = Directory.GetFiles(user.dataPath, "*.smusr");
                    foreach ( string file in files ) {
                        moveFile(file);
                    }
                    // move .bak files:
                    files = Directory.GetFiles(user.dataPath, "*.bak");
                    foreach ( string file in files ) {
                        moveFile(file);
                    }
                } catch ( Exception e3 ) {
                    data.Txt.logException(e3);
                }

                form.finished(DialogResult.OK);
            } catch (ThreadAbortException e1) {
                // a rollback may occur...
                db.rollbackTransaction(trans);
                // The runtime raises a ThreadAbortException again when this catch block ends;
                // finally still runs its cleanup.
                form.finished(DialogResult.Cancel);
            } 
            catch (InvalidProgramException e2)
            {
                // a rollback may occur...
                db.rollbackTransaction(trans);
                form.finished(DialogResult.Cancel);
            }
            catch ( Exception e) {
                // a rollback may occur...
                db.rollbackTransaction(trans);
                form.finished(DialogResult.Cancel);
                // Only unexpected exceptions are logged; thread aborts and confirmed cancellations
                // are not.
                data.Txt.logException(e);
            } finally {
                if ( reader!=null )
                    reader.Close();
                // The archive is closed and disposed on every path, and the field is cleared.
                if ( _storage!=null ) {
                    _storage.closeArchive();
                    _storage.Dispose();
                    _storage = null;
                }
                // synchronized is restored only when a connection still exists.
                if ( db.Connection!=null )
                    db.synchronized = true;
            }
        }

        /**
         * Move files
         */
        private void moveFile(String path) {
            // Moves an existing file into the NOT_USED subdirectory beside it under the same name;
            // a missing path is ignored. File.Move throws if the target exists, and the caller's
            // catch logs it.
            if ( File.Exists(path) ) {
                string dir = Path.GetDirectoryName(path);
                string name = Path.GetFileName(path);
                dir = Path.Combine(dir, NOT_USED);
                dir = Path.Combine(dir, name);
                File.Move(path, dir);
            }
        }

        /**
         * Subscribing a new course .
         */
        private void _subscribeCourse(String coursePath, String password, Dictionary<String,String> patchPasswords) {
            // Imports one archive. course.xml is scanned once to read guid, title and sorting and
            // to count element tags. Unless the guid is already subscribed, the items are then
            // loaded and saved and the statistics updated in one transaction.
            XmlTextReader reader=null;
            SQLite db = SQLite.getInstance();
            SQLiteTransaction trans = null;

            memoCourseList = new List<MemoCourseConverter>();
            try {
                progressHelper = new ProgressHelper();
                db.synchronized = false;

                _storage = new Storage();
                lastPageId = 0;
                _storage.openArchive(coursePath,password,patchPasswords);

                // course.xml is read manually to get all required data in less time:
                String node=null;
                mc = new MemoCourseConverter();
                using ( reader = new XmlTextReader(_storage.getInputStream("course.xml",true))) {
                    reader.XmlResolver = null;
                    total = 0;
                    form.progress(Txt.get("converter.status.init"),0,100);
                    while ( reader.Read() ) {
                        XmlNodeType nType = reader.NodeType;
                        switch ( nType ) {
                            case XmlNodeType.Element:
                                node = reader.Name;
                                if ( node=="element" )
                                    total++;
                                break;
                            case XmlNodeType.Text:
                                switch ( node ) {
                                    case "guid": mc.guid = reader.Value; break;
                                    case "title": mc.title = reader.Value; break;
                                    case "sorting": mc.sorting = CourseSorting.FromString(reader.Value); break;
                                }
                                break;
                        }
                    }
                }
                // check if subscribed already:
                if ( itemConv.isSubscribed(mc.guid) ) {
                    form.finished(DialogResult.Ignore);
                    return ;
                }
                
                // For example, 200 element tags give a total of 250.
                total = (int)( total * 1.25);

                trans = db.beginTransaction();
                // create and save memo course:
                mc.create();
                // reload items:
                itemConv.setCourseId(mc.id);
                // The sorting read from course.xml is passed to load(), after setCourseId so nodes
                // are saved under the new course id.
                load(mc.sorting);
                mc.init(this, coursePath, _storage);
                mc.lastPageNum = lastPageId;
                mc.save();
                itemConv.saveCourseSubsets(items);
                itemConv.saveCourseSubtypes(items);

                form.progress(Txt.get("converter.status.preparing"),done,total);
                // update stats:
                mc.update(this,true);
                form.progress(Txt.get("converter.status.finished"),done,total);

                db.commitTransaction(trans);
                analyzeTables();
                form.finished(DialogResult.OK);
            } catch ( Exception e ) {
                // trans is still null when the failure happens before beginTransaction.
                db.rollbackTransaction(trans);
                form.finished(DialogResult.Cancel);
                data.Txt.logException(e);
            } finally {
                if ( reader!=null )
                    reader.Close();
                if ( _storage!=null ) {
                    _storage.closeArchive();
                    _storage.Dispose();
                    _storage = null;
                }
                db.synchronized = true;
            }
        }

        /// <summary>
        /// Keeps curRoot at the parent for the reader's depth, then loads, attaches and saves the
        /// node and counts progress. The tracked depth moves by at most one level per call. For
        /// example, when tracked depth is 1 and an element arrives at depth 2, the last added node
        /// becomes curRoot and depth becomes 2.
        /// </summary>
        protected override void beginElement(XmlReader reader) {
            // set current node according to the depths:
            int d = reader.Depth;
            if ( d>depth ) {
                curRoot = curRoot.LastNode;
                depth++;
            } else if ( d<depth ) {
                curRoot = curRoot.Parent;
                depth--;
            }
            // load new node:
            ItemNode node = new ItemNode();
            node.Load(reader);
            curRoot.Nodes.Add(node);
            // save node in DB:
            itemConv.save(node);
            // Subsets of the node are stored right after the node itself.
            itemConv.saveItemSubsets(node);
            // update counts:
            done++;
            // Progress is sent only when progressHelper.isTick is true, so most elements do not
            // update the form.
            if ( progressHelper.isTick )
                form.progress(mc.title,done,total);
        }

        /// <summary>
        /// When an element closes above the tracked depth, curRoot moves up one level so that
        /// beginElement works from the right parent.
        /// </summary>
        protected override void endElement(XmlReader reader) {
            if ( reader.Depth<depth ) {
                curRoot = curRoot.Parent;
                depth--;
            }
        }

        /// <summary>
        /// Runs SQLite ANALYZE on the shared connection; each worker calls it after a successful
        /// commit.
        /// </summary>
        protected void analyzeTables() {
            SQLite db = SQLite.getInstance();
            db.executeNonQuery("ANALYZE");
        }

        /**
         * Delete all memo course items
         * from DB. Also create course in DB.
         * */
        private void _unsubscribeCourse(String guid) {
            // Deletes the course with this guid from every course table in one transaction.
            SQLite db = SQLite.getInstance();
            SQLiteTransaction trans = null;
            try {
                db.synchronized = false;
                String msg = Txt.get("converter.status.unsubscribing");

                form.progress(msg,0,100);
                int courseId = itemConv.getCourseId(guid);
                // An unknown guid gives an id of 0 or less and returns before any transaction or
                // deletion.
                if ( courseId<=0 )
                    return;
                // begins transaction:
                trans = db.beginTransaction();

                // item ids:
                db.prepareQuery("DELETE FROM Items WHERE CourseId = $CourseId");
                // Each query is prepared, given its parameter and then executed, in that order;
                // the same three steps repeat for every table below.
                db.addParam("CourseId",courseId);
                db.executeNonQuery();
                form.progress(msg,30,100);

                // item subsets
                db.prepareQuery("DELETE FROM ItemSubsets WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                form.progress(msg,60,100);

                // subsets
                db.prepareQuery("DELETE FROM Subsets WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                db.prepareQuery("DELETE FROM Subtypes WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                db.prepareQuery("DELETE FROM SubtypeParts WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();

                // course
                form.progress(msg,70,100);
                // The Courses row is matched by Id rather than CourseId.
                db.prepareQuery("DELETE FROM Courses WHERE Id = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                // Progress reports finished at 80 while the remaining deletes still run.
                form.progress(Txt.get("converter.status.finished"),80,100);

                // free days
                db.prepareQuery("DELETE FROM FreeDays WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                // free week days
                db.prepareQuery("DELETE FROM FreeWeekDays WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                // delete pages:
                db.prepareQuery("DELETE FROM DeletedPages WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                // learn stats:
                db.prepareQuery("DELETE FROM LearnStats WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();
                // notes:
                db.prepareQuery("DELETE FROM Notes WHERE CourseId = $CourseId");
                db.addParam("CourseId", courseId);
                db.executeNonQuery();

                db.commitTransaction(trans);
                analyzeTables();

                form.finished(DialogResult.OK);
            } catch ( Exception e ) {
                db.rollbackTransaction(trans);
                // The error is shown in a message box as well as logged.
                MessageBox.Show( e.Message);
                data.Txt.logException(e);
                form.finished(DialogResult.Cancel);
            } finally {
                db.synchronized = true;
            }
        }

        /**
         * Unlearns memo course and delete all items stats
         **/
        private void _resetCourse(MemoCourse mc, Course course)
        {
            // Resets a course to unlearned in one transaction. Every item's repetition data is set
            // to fixed starting values, and the FreeDays, FreeWeekDays, LearnStats and Notes rows
            // are deleted. The in-memory memo course is then cleared and passed to update(course,
            // true). Item rows, subsets and deleted pages remain.
            SQLite db = SQLite.getInstance();
            SQLiteTransaction trans = null;
            try {
                db.synchronized = false;
                trans = db.beginTransaction();
                String msg = Txt.get("converter.status.resetting");
                form.progress(msg,0,100);

                // reset items:
                db.prepareQuery("UPDATE Items SET "+
                    "Status = $Status,"+
                    "LastRepetition = $LastRepetition,"+
                    "NextRepetition = $NextRepetition,"+
                    "AFactor = $AFactor,"+
                    "EstimatedFI = $EstimatedFI,"+
                    "ExpectedFI = $ExpectedFI,"+
                    "FirstGrade = $FirstGrade,"+
                    "Flags = $Flags,"+
                    "Grades = $Grades,"+
                    "Lapses = $Lapses,"+
                    "NewInterval = $NewInterval,"+
                    "NormalizedGrade = $NormalizedGrade,"+
                    "Repetitions = $Repetitions,"+
                    "RepetitionsCategory = $RepetitionsCategory,"+
                    "UFactor = $UFactor,"+
                    "UsedInterval = $UsedInterval,"+
                    "PendingDate = $PendingDate,"+
                    "OrigNewInterval = $OrigNewInterval "+
                    "WHERE CourseId = $CourseId");
                // The course is selected by mc.id and is not looked up by guid.
                db.addParam("CourseId",mc.id);
                db.addParam("Status",ITEM_STATUS.UNTOUCHED);
                db.addParam("LastRepetition",0);
                db.addParam("NextRepetition",0);
                // AFactor 3 and FirstGrade 6 are the only nonzero starting values; PendingDate is
                // set to null.
                db.addParam("AFactor",3);
                db.addParam("EstimatedFI",0);
                db.addParam("ExpectedFI",0);
                db.addParam("FirstGrade",6);
                db.addParam("Flags",0);
                db.addParam("Grades",0);
                db.addParam("Lapses",0);
                db.addParam("NewInterval",0);
                db.addParam("NormalizedGrade",0);
                db.addParam("Repetitions",0);
                db.addParam("RepetitionsCategory",0);
                db.addParam("UFactor",0);
                db.addParam("UsedInterval",0);
                db.addParam("PendingDate",null);
                db.addParam("OrigNewInterval",0);
                db.executeNonQuery();
                // delete free days/:
                db.prepareQuery("DELETE FROM FreeDays WHERE CourseId = $CourseId");
                db.addParam("CourseId",mc.id);
                db.executeNonQuery();
                db.prepareQuery("DELETE FROM FreeWeekDays WHERE CourseId = $CourseId");
                db.addParam("CourseId",mc.id);
                db.executeNonQuery();
                // stats:
                db.prepareQuery("DELETE FROM LearnStats WHERE CourseId = $CourseId");
                db.addParam("CourseId",mc.id);
                db.executeNonQuery();
                // notes:
                db.prepareQuery("DELETE FROM Notes WHERE CourseId = $CourseId");
                db.addParam("CourseId",mc.id);
                db.executeNonQuery();

                form.progress(msg,40,100);

                // reinitialize memo course
                mc.lastPageNum = 0;
                mc.todayItemsDone = 0;
                mc.lastSynchro = DateInDays.zeroDate;
                mc.lastFreeDaysUpdate = DateInDays.zeroDate;
                mc.resetOptRec();

                // update course:
                form.progress(Txt.get("converter.status.preparing"), 50,100);
                // Runs before the commit, so any database writes made by update belong to the same
                // transaction as the reset.
                mc.update(course,true);

                form.progress(Txt.get("converter.status.finished"), 70,100);

                db.commitTransaction(trans);
                analyzeTables();

                form.finished(DialogResult.OK);
            }
            catch ( Exception e) {
                db.rollbackTransaction(trans);
                data.Txt.logException(e);
                form.finished(DialogResult.Cancel);
            }
            finally {
                db.synchronized = true;
            }
        }
    }
}
