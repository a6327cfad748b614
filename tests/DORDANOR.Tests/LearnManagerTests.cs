using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.backup;
using DORDANOR.forms.controls;
using DORDANOR.forms.navi;
using DORDANOR.forms.navi.control;
using DORDANOR.forms.navi.interfaces;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// The learning manager joined as the main window joins it: a visualizer on the page host, the
    /// learning plan, the reps graph and the embedded navigation panel, over a course subscribed
    /// into a fresh repetitions database.
    /// </summary>
    public class LearnManagerTests : IDisposable, IBackupHost
    {
        readonly string name = "Learn" + Guid.NewGuid().ToString("N");
        readonly string db = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".dat");
        readonly PageHost host = new PageHost(new TreeCourseLearn());
        internal LearnManager mgr;
        internal VisualizerEx vis;
        internal INaviForm navi;
        internal LearningPlan plan;
        internal string path;

        public LearnManagerTests()
        {
            Txt.init(Language.English);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            Reg.personal = new UserOptionsFile();
            SQLite.Close();
            SQLite.Path = db;
            DbSchema.checkAndUpdateTables(true);
        }

        public BackupManager BackupMgr { get { return null; } }

        public void Dispose()
        {
            if (mgr != null) mgr.Dispose();
            host.Dispose();
            // The verbose window and the find results stay open, as in the main window.
            foreach (Form open in new System.Collections.ArrayList(Application.OpenForms)) open.Dispose();
            SQLite.Close();
            File.Delete(db);
            string dir = Path.Combine(Storage.myCoursesPath, name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Creates a course of the given pages as the new-course dialog does, lets the course
        /// change before it is saved, and subscribes to it.
        /// </summary>
        internal void Start(Action<Course, Storage> build, params string[] questions)
        {
            path = CourseTests.Create(name, (course, storage) =>
            {
                // Each page is named by its question.
                int page = 0;
                foreach (ItemNode node in course.items) node.name = questions[page++];
                if (build != null) build(course, storage);
            }, questions);
            host.Show();
            vis = new VisualizerEx(host);
            mgr = new LearnManager(vis, plan = new LearningPlan(), new RepsGraph(), this);
            NaviControl panel = new NaviControl(host, mgr);
            host.Controls.Add(panel);
            mgr.naviForm = navi = panel;
            mgr.prepareLearning(new User() { login = "tester" });
            mgr.subscribe(path, name, false);
        }

        /// <summary>
        /// Runs the action, answering each dialog of the given kind that it opens as soon as it
        /// is open.
        /// </summary>
        internal static void Answering(string dialog, Action<Form> answer, Action action)
        {
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == dialog && open.Visible)
                        {
                            answer(open);
                            return;
                        }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>The text of one of Mono's message boxes, which it draws from this field.</summary>
        internal static string MessageText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
        }

        internal static void Answering(DialogResult result, Action action)
        {
            Answering("MessageBoxForm", box => box.DialogResult = result, action);
        }

        internal string Page
        {
            get { return ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerText; }
        }

        ITEM_STATUS Status(int page)
        {
            SQLite sql = SQLite.getInstance();
            sql.prepareQuery("SELECT Status FROM Items WHERE PageNum = " + page);
            using (var rs = sql.executeReader())
            {
                rs.Read();
                return (ITEM_STATUS)rs.GetInt32(0);
            }
        }

        [Fact]
        public void ASessionRunsFromTheStartPageThroughGradesBackToTheStartPage()
        {
            Start(null, "<p>first</p>", "<p>second</p>");
            Assert.Contains(name.Substring(0, 20), Page);
            Assert.Equal(NaviHelper.CONFIGS.UNDEFINED_START, navi.Config);

            // Enter presses the default bubble: start learning, then show the answer.
            Assert.True(navi.KeyPressed(Keys.Enter));
            Assert.Equal(LearnManager.STAGE.NEW_MATERIAL, mgr.stage);
            Assert.Equal(1, mgr.memoItem.pageNum);
            Assert.Contains("first", Page);
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER, navi.Config);
            navi.KeyPressed(Keys.Enter);
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_GRADES_ALL, navi.Config);
            Assert.Equal(NaviHelper.TYPE.GRADE_GRADE_5, navi.Default);

            // The digit grades; with the graph shown the session pauses on the verbose bubble.
            navi.KeyPressed(Keys.D5);
            Assert.Equal(ITEM_STATUS.MEMORIZED, Status(1));
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_VERBOSE, navi.Config);
            navi.KeyPressed(Keys.Enter);
            Assert.Equal(2, mgr.memoItem.pageNum);

            // A failed page goes to the final drill and comes back once the new pages are done.
            navi.KeyPressed(Keys.Enter);
            navi.KeyPressed(Keys.D0);
            Assert.Equal(ITEM_STATUS.FINAL_DRILL, Status(2));
            navi.KeyPressed(Keys.Enter);
            Assert.Equal(LearnManager.STAGE.DRILLS, mgr.stage);
            Assert.Equal(2, mgr.memoItem.pageNum);
            navi.KeyPressed(Keys.Enter);
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_GRADES_DRILLS, navi.Config);
            navi.KeyPressed(Keys.D5);

            // Nothing is left: the start page is drawn again, and Learn asks to learn ahead.
            Assert.Equal(LearnManager.STAGE.START, mgr.stage);
            Assert.Contains(name.Substring(0, 20), Page);
            Assert.DoesNotContain("second", Page);
            Answering(DialogResult.No, () => navi.KeyPressed(Keys.Enter));
            Assert.Equal(LearnManager.STAGE.START, mgr.stage);
        }

        [Fact]
        public void ADismissedPageLeavesTheQueueAndAForgottenOneComesBack()
        {
            Start(null, "<p>first</p>", "<p>second</p>");
            mgr.startLearn();
            Answering(DialogResult.OK, mgr.dismissItem);
            Assert.Equal(ITEM_STATUS.DISMISSED, Status(1));
            Assert.Equal(2, mgr.memoItem.pageNum);
        }
    
        int[] Order()
        {
            int[] order = new int[mgr.course.items.Nodes.Count];
            for (int i = 0; i < order.Length; i++) order[i] = ((ItemNode)mgr.course.items.Nodes[i]).pageNum;
            return order;
        }

        // A selected tree page is loaded by the manager's timer, as a click on the tree loads it.
        void GoTo(int page)
        {
            mgr.goTo(page);
            for (int i = 0; i < 100 && mgr.itemNode.pageNum != page; i++)
            {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }
        }

        [Fact]
        public void PagesAreAddedClonedMovedRetypedFoundAndDeletedInEditMode()
        {
            Start(null, "<p>alpha</p>", "<p>beta</p>", "<p>gamma beta</p>");
            mgr.startLearn();
            mgr.startEdit();
            Assert.Equal(LearnManager.STAGE.EDIT, mgr.stage);
            Assert.Equal(1, mgr.itemNode.pageNum);

            mgr.editNewAdd();
            Assert.Equal(new[] { 1, 2, 3, 4 }, Order());
            GoTo(1);
            mgr.editClone();
            Assert.Equal(new[] { 1, 5, 2, 3, 4 }, Order());

            GoTo(3);
            mgr.editCut();
            GoTo(1);
            mgr.editPaste();
            Assert.Equal(new[] { 3, 1, 5, 2, 4 }, Order());
            GoTo(2);
            mgr.editCopy();
            GoTo(4);
            mgr.editPaste();
            Assert.Equal(new[] { 3, 1, 5, 2, 6, 4 }, Order());
            GoTo(6);
            Assert.Contains("beta", mgr.itemBody.question);

            mgr.editChangeItemType(ITEM_TYPE.PRESENTATION, false);
            Assert.Equal(ITEM_TYPE.PRESENTATION, mgr.course.items.FindNode(6).type);

            GoTo(1);
            Answering("FindItemForm", find =>
            {
                find.Controls.Find("tText", true)[0].Text = "beta";
                ((Button)find.Controls.Find("bOK", true)[0]).PerformClick();
            }, mgr.Find);
            mgr.FindNext();
            GoTo(mgr.TreeCourse.SelectedPageNum);
            int hit = mgr.itemNode.pageNum;
            Assert.Contains("beta", mgr.itemBody.question);
            mgr.FindNext();
            GoTo(mgr.TreeCourse.SelectedPageNum);
            Assert.NotEqual(hit, mgr.itemNode.pageNum);
            Assert.Contains("beta", mgr.itemBody.question);

            GoTo(5);
            Answering(DialogResult.Yes, mgr.editDelete);
            Assert.Null(mgr.course.items.FindNode(5));

            // Back to learning, the added pages wait in the new material.
            mgr.stopEdit();
            Assert.NotEqual(LearnManager.STAGE.EDIT, mgr.stage);
            Assert.NotNull(mgr.memoCourse.GetMemoItem(4));
        }

        // A page that is not in the course gives no exam, and the course's tree stays.
        [Fact]
        public void NoExamIsMadeOfAPageNotInTheCourse()
        {
            Start(null, "<p>first</p>");
            mgr.startLearn();
            TreeCourseLearn tree = (TreeCourseLearn)mgr.TreeCourse;
            Assert.Null(tree.setExamMode(99));
            tree.rebuildTree();
            Assert.Equal(1, (int)tree.Nodes[0].Tag);
        }

        // An exam page with one test page under it: its introduction, the exam, and the result
        // drawn on the exam page once concluded (the learning plan's Conclude button).
        [Fact]
        public void AnExamShowsItsIntroductionThenItsResultOnceConcluded()
        {
            Start((course, storage) =>
            {
                ItemNode exam = (ItemNode)course.items.Nodes[0], test = (ItemNode)course.items.Nodes[1];
                exam.type = ITEM_TYPE.EXAM_DEFINITION;
                test.type = ITEM_TYPE.EXAM_TEST;
                course.items.Nodes.Remove(test);
                exam.Nodes.Add(test);
                using (ItemBody body = new ItemBody(storage)) { body.load(1); body.examTime = 15; body.examTreshold = 50; body.save(); }
                using (ItemBody body = new ItemBody(storage)) { body.load(2); body.examPoints = 10; body.save(); }
            }, "", "<radio><option>a</option><option correct=\"true\">b</option></radio>");
            mgr.startLearn();
            Assert.Contains(Txt.get("learn.info.exam-info1"), Page);
            Assert.Contains(string.Format(Txt.get("learn.info.exam-time-limit"), 15), Page);
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_EXAM_START, navi.Config);

            navi.KeyPressed(Keys.Enter);
            Assert.Equal(LearnManager.STAGE.EXAM, mgr.stage);
            string radio = vis.usedComponents.First(c => c.tag == "radio").elementId;
            ((mshtml.IHTMLInputElement)((mshtml.IHTMLDocument3)vis.doc).getElementById("rd" + radio.Substring(5))).value = "1";
            mgr.examConclude();
            Assert.Contains(Txt.get("learn.title.exam-result"), Page);
            Assert.Contains("10/10", Page);
            Assert.Contains(Txt.get("learn.title.exam-passed"), Page);
            Assert.Equal(ITEM_STATUS.MEMORIZED, Status(1));
        }
    }
}
