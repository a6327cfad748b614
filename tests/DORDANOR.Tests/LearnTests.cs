/*
 * Tests the repetition side on its own and joined to the learning manager. LearnTests gives each
 * test a fresh repetitions database holding three repeatable pages in course 1, and grades them by
 * running SMEngine's steps by hand. LearnFromStartTests creates a new user's database as a first
 * start does, and joins a LearnManager with the plan, the graph and a navigation panel. Each of
 * its tests subscribes a one-page course made by CourseTests.Create, and most of them learn that
 * page and grade it 5 through learnPage. Both classes close SQLite and delete their files in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.database;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.forms.calendar;
using DORDANOR.forms.controls;
using DORDANOR.forms.navi.control;
using DORDANOR.forms.sql;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// Works on rows in the Items table directly, without any course file or window.
    /// </summary>
    public class LearnTests : IDisposable
    {
        /// <summary>
        /// A new database file for each test instance, set as SQLite.Path before any query so that
        /// nothing reuses another test's rows.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".dat");
        readonly SMEngine engine = new SMEngine();

        public LearnTests()
        {
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            // Any open connection is closed before the path changes, and the tables are then
            // created in the new file.
            SQLite.Close();
            SQLite.Path = path;
            DbSchema.checkAndUpdateTables(true);
            SQLite db = SQLite.getInstance();
            // Inserts pages 1 to 3 with CourseId 1, the id that MemoCourse.create is asserted to
            // get in CalendarCountsTheRepetitionsOfEachDay.
            db.prepareQuery("INSERT INTO Items (CourseId, PageNum, Type) VALUES (1, $page, $type)");
            db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
            for (int page = 1; page <= 3; page++) {
                db.addParam("page", page);
                db.executeNonQuery();
            }
            // Set once here, so every Grade call in these tests runs with SuspendRandom on.
            engine.SuspendRandom = true;
        }

        public void Dispose()
        {
            SQLite.Close();
            File.Delete(path);
        }

        /// <summary>
        /// The item is created by the type stored in its row and then filled from the reader; the
        /// assertion fails when the page has no row in course 1.
        /// </summary>
        static MemoItemExerRepeatible Load(int page)
        {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT PageNum, Type, Disabled, Status, LastRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses, NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval, PendingDate, QueueOrder FROM Items WHERE PageNum = $page AND CourseId = 1");
            db.addParam("page", page);
            using (var rs = db.executeReader()) {
                Assert.True(rs.Read());
                MemoItemExerRepeatible item = (MemoItemExerRepeatible)MemoItem.create((ITEM_TYPE)rs.GetInt16(1), 1);
                item.loadFromReader(rs);
                return item;
            }
        }

        // Grades the stored item on the day its repetition falls due, as the program does, and
        // saves it.
        MemoItemExerRepeatible Grade(int page, byte grade, float requestedFI, int firstDay)
        {
            MemoItemExerRepeatible item = Load(page);
            item.requestedFI = requestedFI;
            // The first grade falls on firstDay and each later one on the day the last one made
            // due, lastRepetition + newInterval, so every repetition is on time.
            item.today = item.repetitions == 0 ? firstDay : item.lastRepetition + item.newInterval;
            engine.Item = item;
            item.grade = grade;
            // The engine steps run in this order, initialising, computing and then committing; the
            // item must be set on the engine and graded before they start.
            engine.InitializeOptRec();
            engine.ComputeNewInterval();
            engine.CommitOptRec();
            // As assessItemNew leaves it: a passed page is memorized, a failed one drilled.
            item.status = grade >= 4 ? ITEM_STATUS.MEMORIZED : ITEM_STATUS.FINAL_DRILL;
            item.save();
            // Reading the row back makes the assertions check what was saved rather than the item
            // in memory.
            return Load(page);
        }

        /// <summary>
        /// Four grades of 5 must each lengthen the interval and store NextRepetition as
        /// lastRepetition + newInterval; after that, a grade of 3 counts as a failure, since a pass
        /// needs 4.
        /// </summary>
        [Fact]
        public void GradesScheduleGrowingIntervalsAndAFailureShortensThem()
        {
            Assert.Equal(DbSchema.CURRENT_VERSION, DbSchema.getDbVersion());
            int day = 20000;
            int previous = 0;
            for (int i = 0; i < 4; i++) {
                MemoItemExerRepeatible item = Grade(1, 5, 10, day);
                Assert.True(item.newInterval > previous);
                Assert.Equal(item.lastRepetition + item.newInterval,
                    SQLite.getInstance().executeInt("SELECT NextRepetition FROM Items WHERE PageNum = 1"));
                previous = item.newInterval;
            }
            // Because repetitions is above zero by now, day is ignored and the grade falls on the
            // due day.
            MemoItemExerRepeatible failed = Grade(1, 3, 10, day);
            Assert.True(failed.newInterval > 0 && failed.newInterval < previous);
            Assert.Equal(1, failed.lapses);
            Assert.NotNull(engine.OptRec);
        }

        [Fact]
        public void AnOlderDatabaseIsUpgradedStepByStepKeepingItsItems()
        {
            // The database as version 1025 left it: no exercise-part table, no fingerprint serial.
            SQLite db = SQLite.getInstance();
            // These three statements set the database back as the comment above describes, and
            // closing it makes checkAndUpdateTables open it again and upgrade it.
            db.executeNonQuery("DROP TABLE SubtypeParts");
            db.executeNonQuery("ALTER TABLE Fingerprints DROP COLUMN Serial");
            db.executeNonQuery("UPDATE Version SET Minor = 25");
            SQLite.Close();

            DbSchema.checkAndUpdateTables(true);
            Assert.Equal(DbSchema.CURRENT_VERSION, DbSchema.getDbVersion());
            db = SQLite.getInstance();
            // The three inserted pages survive; SubtypeParts is created again, empty, and
            // COUNT(Serial) can only run once the column exists, with no values in it yet.
            Assert.Equal(3, db.executeInt("SELECT COUNT(*) FROM Items"));
            Assert.Equal(0, db.executeInt("SELECT COUNT(*) FROM SubtypeParts"));
            Assert.Equal(0, db.executeInt("SELECT COUNT(Serial) FROM Fingerprints"));
        }

        [Fact]
        public void AHigherRequestedForgettingIndexGivesLongerIntervals()
        {
            MemoItemExerRepeatible low = null, high = null;
            // Both pages are graded 4 three times on the same days, differing only in requested
            // forgetting index, 5 against 20.
            for (int i = 0; i < 3; i++) {
                low = Grade(2, 4, 5, 20000);
                high = Grade(3, 4, 20, 20000);
            }
            Assert.True(high.newInterval > low.newInterval);
        }

        [Fact]
        public void CalendarCountsTheRepetitionsOfEachDay()
        {
            // Both pages are graded the same way on the same day, so both fall due on the same
            // day, which the calendar must count twice.
            MemoItemExerRepeatible first = Grade(1, 5, 10, 20000);
            Grade(2, 5, 10, 20000);
            DateTime due = DateInDays.fromDays(first.lastRepetition + first.newInterval);
            RepsTable reps = new RepsTable(due.Year, due.Month);
            MemoCourse mc = new MemoCourse();
            mc.guid = "guid";
            mc.title = "title";
            mc.create();
            // The first course created gets id 1, the CourseId of the inserted rows.
            Assert.Equal(1, mc.id);
            mc.QueryRepetitions(reps);
            Assert.Equal(2, reps.days[due.Day - 1]);
        }
    }

    // The learning side as the main window joins it, from a new user's first start: a course made
    // by the new-course code is subscribed, learnt and graded through the learning manager.
    public class LearnFromStartTests : IDisposable
    {
        readonly string name = "Course" + Guid.NewGuid().ToString("N");
        readonly User user = new User() { login = "learner" + Guid.NewGuid().ToString("N") };
        readonly PageHost host = new PageHost(new TreeCourseLearn());
        readonly LearningPlan plan = new LearningPlan();
        /// <summary>
        /// A nonzero size is needed because DrawToBitmap draws into a bitmap of the graph's size,
        /// and a bitmap needs a positive width and height.
        /// </summary>
        readonly RepsGraph graph = new RepsGraph() { Size = new System.Drawing.Size(220, 120) };
        readonly LearnManager mgr;
        readonly VisualizerEx vis;

        public LearnFromStartTests()
        {
            Txt.init(Language.English);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            // As Program.Main opens a user who has no repetitions database yet.
            SQLite.Close();
            // The path is set before convertAllCourses, which must create the database of a user
            // who has none.
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            Assert.Equal(DialogResult.OK, CourseConverter.convertAllCourses(user));
            // Placing the plan on the host lets planNodes read the course lines from its tree.
            host.Controls.Add(plan);
            host.Show();
            vis = new VisualizerEx(host);
            // No backup host is passed here, unlike LearnManagerTests, which passes itself.
            mgr = new LearnManager(vis, plan, graph, null);
            mgr.naviForm = new NaviControl(host, mgr);
            mgr.prepareLearning(user);
        }

        public void Dispose()
        {
            host.Dispose();
            SQLite.Close();
            // Every test subscribes a course made under name, so both folders are removed here.
            Directory.Delete(user.dataPath, true);
            Directory.Delete(Path.Combine(Storage.myCoursesPath, name), true);
        }

        /// <summary>
        /// The texts of the plan's top-level nodes; a course line reads "&lt;title&gt; - &lt;new
        /// pages&gt;", as learnPage's checks show.
        /// </summary>
        string[] planNodes()
        {
            TreeView tree = plan.Controls.OfType<TreeView>().Single();
            return tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        // Subscribes the new course, learns its page and grades it 5 with the navigation panel.
        MemoItem learnt;

        /// <summary>
        /// Grading goes through INavigation, as the navigation panel calls it, and the graded item
        /// is kept in learnt for the graph test.
        /// </summary>
        MemoCourse learnPage()
        {
            mgr.subscribe(CourseTests.Create(name, "<p>Where is the library?</p>"), name, false);
            MemoCourse mc = Assert.Single(mgr);
            Assert.Equal(1, mc.newCount);
            Assert.Contains(name + " - 1", planNodes());

            mgr.startLearn();
            Assert.Equal(LearnManager.STAGE.NEW_MATERIAL, mgr.stage);
            ((INavigation)mgr).showAnswer();
            learnt = mgr.memoItem;
            ((INavigation)mgr).assessItem(5);
            Assert.Equal(0, mc.newCount);
            Assert.Contains(name + " - 0", planNodes());
            return mc;
        }

        /// <summary>
        /// The due day of the course's memorized page; the reset test expects 0 when no page is
        /// memorized.
        /// </summary>
        static int dueDay(MemoCourse mc)
        {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT NextRepetition FROM Items WHERE CourseId = $id AND Status = $status");
            db.addParam("id", mc.id);
            db.addParam("status", ITEM_STATUS.MEMORIZED);
            return db.executeInt();
        }

        [Fact]
        public void ASubscribedCourseIsLearntAndItsRepetitionFallsDueOnALaterDay()
        {
            Assert.Equal(DbSchema.CURRENT_VERSION, DbSchema.getDbVersion());
            MemoCourse mc = learnPage();
            int due = dueDay(mc);
            Assert.True(due > DateInDays.today);
            // A course loaded again from the database and prepared for the due day finds the page
            // among that day's repetitions.
            MemoCourse later = new MemoCourse();
            later.load(mc.id);
            later.prepareLearning(due, false);
            Assert.Equal(1, later.repsCount);
        }

        [Fact]
        public void AFreeDayMovesTheRepetitionOffItAndBackWhenEnabledAgain()
        {
            MemoCourse mc = learnPage();
            int due = dueDay(mc);
            DateTime date = DateInDays.fromDays(due);
            RepsTable reps = new RepsTable(date.Year, date.Month);

            // Marking the due day as free and moving the repetitions pushes the page to the next
            // day, due + 1.
            mc.SaveCalendarFreeDays(reps, new List<int> { due }, new List<int>(), true);
            mc.MoveFreeDayRepetitions();
            Assert.Equal(due + 1, dueDay(mc));

            // As the calendar enables a day: the days listed are the ones that stay free.
            mc.SaveCalendarFreeDays(reps, new List<int>(), new List<int>(), false);
            mc.MoveFreeDayRepetitions();
            Assert.Equal(due, dueDay(mc));
        }

        [Fact]
        public void ResettingTheCourseMakesItsPageNewAgain()
        {
            MemoCourse mc = learnPage();
            // After a reset, a course loaded again has the page as new and no memorized page left,
            // so dueDay gives 0.
            CourseConverter.resetCourse(mc, mgr.course);
            MemoCourse reset = new MemoCourse();
            reset.load(mc.id);
            reset.prepareLearning(DateInDays.today, true);
            Assert.Equal(1, reset.newCount);
            Assert.Equal(0, dueDay(reset));
        }

        [Fact]
        public void ADailyQuotaOfZeroSetInTheSettingsStillLoadsTheNewPages()
        {
            mgr.subscribe(CourseTests.Create(name, "<p>Where is the library?</p>"), name, false);
            MemoCourse mc = Assert.Single(mgr);
            // Even with a daily quota of 0, preparing today's learning still counts the one new
            // page.
            mc.newItemsDaily = 0;
            mc.prepareLearning(DateInDays.today, true);
            Assert.Equal(1, mc.newCount);
        }
    
        [Fact]
        public void TheRepsGraphPaintsTheProjectedIntervalsLeavingThePageAsGraded()
        {
            MemoCourse mc = learnPage();
            MemoItemExerRepeatible page = (MemoItemExerRepeatible)learnt;
            int interval = page.newInterval;
            graph.GraphMode = RepsGraph.MODE.GRAPH;
            // Updating and drawing the projected intervals must leave the graded page's interval
            // and last repetition as they were; the page was graded today in learnPage.
            graph.update(page, mc.GetMemorizedData(), true);
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(graph.Width, graph.Height))
                graph.DrawToBitmap(bmp, graph.ClientRectangle);
            Assert.Equal(interval, page.newInterval);
            Assert.Equal(DateInDays.today, page.lastRepetition);
        }

        [Fact]
        public void TheStartPageListsTheCoursesTasksAndATipOfTheDay()
        {
            mgr.subscribe(CourseTests.Create(name, "<p>Where is the library?</p>"), name, false);
            mgr.tasks.addOrUpdate(new DORDANOR.data.task.Task() { title = "Read chapter one" });
            // Rendering the manager draws the start page into the custom context; the table of
            // courses carries a StartLearn call with the course's guid.
            vis.render(mgr);
            Assert.Equal(Visualizer.CONTEXT.CUSTOM, vis.context);
            string page = ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerText;
            Assert.Contains(name.Substring(0, 20), page);   // titles are cut to 35 characters
            Assert.Contains("Read chapter one", page);
            Assert.Contains(Txt.get("learn.tip-of-day.title"), page);
            Assert.Contains("window.external.StartLearn('" + Assert.Single(mgr).guid + "')",
                ((mshtml.IHTMLDocument3)vis.doc).getElementById("dragTable").innerHTML);
        }

        [Fact]
        public void PageCallbacksThroughTheBridgeStartLearningAndGradeThePage()
        {
            mgr.subscribe(CourseTests.Create(name, "<p>Where is the library?</p>"), name, false);
            MemoCourse mc = Assert.Single(mgr);
            BrowserBridge page = new BrowserBridge(vis, mgr);
            // A task of the course, learnt from the start page, opens the task's page.
            DORDANOR.data.task.Task task = new DORDANOR.data.task.Task() { title = "Library", courseGuid = mc.guid, coursePage = 1 };
            mgr.tasks.addOrUpdate(task);
            // Answering Yes in the task dialog opens the course page the task points at.
            LearnManagerTests.Answering("TaskDetailsForm", form => form.DialogResult = DialogResult.Yes, () => page.ShowTaskDetails(task.guid));
            Assert.Contains("Where is the library?", ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerText);
            mgr.stopLearn();
            page.StartLearn(mc.guid);
            Assert.Equal(LearnManager.STAGE.NEW_MATERIAL, mgr.stage);
            Assert.Contains("Where is the library?", ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerText);
            ((INavigation)mgr).showAnswer();
            page.AssessItem(5);
            // The grade from the bridge is waited for while messages are pumped, for ten seconds
            // at most, until the new-page count reaches 0.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (mc.newCount > 0 && DateTime.Now < end) Application.DoEvents();
            Assert.Equal(0, mc.newCount);

            DORDANOR.controllers.views.SinsCommand clicked = null;
            page.SinsClicked += (sender, cmd) => clicked = cmd;
            // The second argument of SinsClick becomes arg1 of the command, and the last one
            // becomes its phrase.
            page.SinsClick(2, 3, 4, "library");
            Assert.Equal("library", clicked.phrase);
            Assert.Equal(3, clicked.arg1);
        }
    }
}
