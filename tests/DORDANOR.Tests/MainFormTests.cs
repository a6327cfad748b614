/*
 * Tests the main window under the session that a login starts. Each test gets a uniquely named
 * user, its options and its own Repetitions.dat database, and removes that user's data folder
 * afterwards. The tests build a MainForm and drive it through its menus. Private fields such as
 * mgr and user are read by reflection. Dialogs that open during a click are answered by a timer or
 * by LearnManagerTests.Answering.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.forms;
using Xunit;

namespace DORDANOR.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// A unique login per test instance, so data folders and databases of tests never collide.
        /// </summary>
        readonly User user = new User() { login = "main-" + Guid.NewGuid().ToString("N"), fullName = "Main Form" };
        /// <summary>
        /// The shared Reg.personal is saved so Dispose can put it back.
        /// </summary>
        readonly UserOptionsFile personal = Reg.personal;

        // The session that Program.Main starts for a user who logged in.
        public MainFormTests()
        {
            Txt.init(Language.English);
            // Always reloaded here, unlike the message tests, which keep options already set.
            Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            Reg.personal = new UserOptionsFile();
            Reg.personal.load(user);
            // Order matters: close any open database, point SQLite at this user's file, then
            // create or update its tables.
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            DbSchema.checkAndUpdateTables(true);
        }

        public void Dispose()
        {
            SQLite.Close();
            Reg.personal = personal;
            // Removes the options, database and backups written under the user's data path.
            Directory.Delete(user.dataPath, true);
        }

        [Fact]
        public void MainWindowOpensOnTheStartPageAndKeepsItsPlaceAndBacksUpWhenClosed()
        {
            // Both start at the opposite of the expected outcome, so the checks below fail unless
            // the tick really ran.
            string title = null;
            bool editable = true;
            // Backup on closing is switched on and saved before the window exists, so closing the
            // window is what makes the backup.
            forms.backup.BackupSettingsData backup = new forms.backup.BackupSettingsData(user.dataPath) { EnabledChecked = true, DuringClosingChecked = true };
            backup.Save();
            using (MainForm mf = new MainForm(user))
            {
                // Run as Program.Main runs it (the window shows itself while it is built); it is
                // then moved and closed.
                Timer close = new Timer() { Interval = 100 };
                // Runs once inside Application.Run. It records the title and edit-mode state, then
                // empties the backup folder so only the closing backup is counted.
                close.Tick += delegate
                {
                    close.Stop();
                    title = mf.Text;
                    editable = ((ToolStripMenuItem)mf.MainMenuStrip.Items["mView"]).DropDownItems["mViewEditMode"].Enabled;
                    foreach (string bak in Directory.GetFiles(backup.Path, "*.bak")) File.Delete(bak);
                    // These bounds must be written to the user's options file when the window
                    // closes.
                    mf.Bounds = new System.Drawing.Rectangle(30, 40, 900, 650);
                    mf.Close();
                };
                close.Start();
                // Returns once the timer closes the window.
                Application.Run(mf);
                // A plain close sets no user to switch to.
                Assert.Null(mf.switchUser);
            }
            Assert.Contains(user.login, title);
            // No course is open yet: there is nothing to edit.
            Assert.False(editable);

            // A fresh instance reads the file from disk, so the check sees what was saved and not
            // the copy in memory.
            UserOptionsFile saved = new UserOptionsFile();
            saved.load(user);
            Assert.Equal(new System.Drawing.Rectangle(30, 40, 900, 650), saved.windowBounds);
            // Exactly one .bak remains: the one made while closing.
            Assert.Single(Directory.GetFiles(backup.Path, "*.bak"));
        }

        [Fact]
        public void RemovingTheUserAnsweredNoKeepsTheUserLoggedIn()
        {
            using (MainForm mf = new MainForm(user))
            {
                mf.Show();
                ToolStripItem remove = ((ToolStripMenuItem)mf.MainMenuStrip.Items["mUser"]).DropDownItems["mUserRemove"];
                // The confirmation is answered No while the menu click runs.
                LearnManagerTests.Answering("RequestDelayedForm", request => request.DialogResult = DialogResult.No, remove.PerformClick);
                // The window still holds the very same user object.
                Assert.Same(user, typeof(MainForm).GetField("user", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mf));
            }
        }

        [Fact]
        public void AStagePickedInTheLearningPlanShowsTheCourseContentsAndEditingHidesTheNavigation()
        {
            string name = "Main" + Guid.NewGuid().ToString("N");
            using (MainForm mf = new MainForm(user))
            {
                mf.Show();
                controllers.LearnManager mgr = (controllers.LearnManager)typeof(MainForm).GetField("mgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mf);
                mgr.subscribe(CourseTests.Create(name, "<p>Where is the station?</p>"), name, false);
                Control contents = mf.Controls.Find("treeCourse", true)[0];
                // The course tree is hidden on the start page.
                Assert.False(contents.Visible);
                // The plan's tree sets the stage of the node clicked.
                mgr.setStage(System.Linq.Enumerable.Single(mgr).guid, controllers.LearnManager.STAGE.NEW_MATERIAL);
                Assert.True(contents.Visible);
                // The page is learnt; the course is then reviewed and edited.
                ((data.learn.plan.interfaces.INavigation)mgr).showAnswer();
                ((data.learn.plan.interfaces.INavigation)mgr).assessItem(5);
                mgr.setStage(System.Linq.Enumerable.Single(mgr).guid, controllers.LearnManager.STAGE.REVIEW);
                // The navigation panel keeps out of the way while the course is edited.
                Control navi = (Control)mgr.naviForm;
                ToolStripItem editMode = ((ToolStripMenuItem)mf.MainMenuStrip.Items["mView"]).DropDownItems["mViewEditMode"];
                editMode.PerformClick();
                Assert.False(navi.Visible);
                editMode.PerformClick();
                Assert.True(navi.Visible);
                // Nothing is left to learn after editing: the start page stays drawn.
                Assert.Contains("Planned for today", ((mshtml.IHTMLDocument3)((visualize.interfaces.IVisualizerHost)mf).WebBrowser.Document).getElementById("question").innerText);
                // A null guid with STAGE.START goes back to the start page and hides the tree
                // again.
                mgr.setStage(null, controllers.LearnManager.STAGE.START);
                Assert.False(contents.Visible);
                mf.Close();
            }
            // Removed after the window is disposed, outside the using block.
            Directory.Delete(Path.Combine(DORDANOR.data.files.Storage.myCoursesPath, name), true);
        }

        [Fact]
        public void ARightClickInThePageOpensTheCourseMenuWhileLearningAndTheEditingMenuInEditMode()
        {
            string name = "Main" + Guid.NewGuid().ToString("N");
            using (MainForm mf = new MainForm(user))
            {
                mf.Show();
                System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                controllers.LearnManager mgr = (controllers.LearnManager)typeof(MainForm).GetField("mgr", own).GetValue(mf);
                mgr.subscribe(CourseTests.Create(name, "<p>Where is the station?</p>"), name, false);
                mgr.setStage(System.Linq.Enumerable.Single(mgr).guid, controllers.LearnManager.STAGE.NEW_MATERIAL);
                Control web = ((visualize.interfaces.IVisualizerHost)mf).WebBrowser;
                // The page control hands the click to the page's handler, which opens the host's menu.
                Func<string, bool> rightClick = menu =>
                {
                    // OnMouseUp is protected, so a right button release at (50, 40) is raised on
                    // the page control by reflection.
                    typeof(Control).GetMethod("OnMouseUp", own).Invoke(web, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 50, 40, 0) });
                    ContextMenuStrip strip = (ContextMenuStrip)typeof(MainForm).GetField(menu, own).GetValue(mf);
                    bool shown = strip.Visible;
                    // Closed after reading Visible, so the next check starts with no menu open.
                    strip.Close();
                    return shown;
                };
                Assert.True(rightClick("ctxCourse"));
                ((ToolStripMenuItem)mf.MainMenuStrip.Items["mView"]).DropDownItems["mViewEditMode"].PerformClick();
                // After switching to edit mode, the same click opens the editing menu instead of
                // the course menu.
                Assert.True(rightClick("ctxItemEdit"));
                mf.Close();
            }
            Directory.Delete(Path.Combine(DORDANOR.data.files.Storage.myCoursesPath, name), true);
        }

        [Fact]
        public void CheckAndRepairOfACourseBacksUpFirstAndReportsTheCourseChecked()
        {
            string name = "Main" + Guid.NewGuid().ToString("N");
            bool reported = false;
            using (MainForm mf = new MainForm(user))
            using (Timer answer = new Timer() { Interval = 50 })
            {
                mf.Show();
                controllers.LearnManager mgr = (controllers.LearnManager)typeof(MainForm).GetField("mgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mf);
                mgr.subscribe(CourseTests.Create(name, "<p>Where is the station?</p>"), name, false);
                // Emptied first, so the count at the end sees only the backup this repair makes.
                string backups = Path.Combine(user.dataPath, "Backup");
                foreach (string bak in Directory.GetFiles(backups, "*.bak")) File.Delete(bak);
                answer.Tick += delegate
                {
                    // Forms are matched by type name and only while visible. The course picker
                    // gets its first entry and OK; any message box is closed with OK and noted.
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == "SelectCourseForm" && open.Visible)
                        {
                            ((ListBox)open.Controls.Find("courses", true)[0]).SelectedIndex = 0;
                            ((Button)open.Controls.Find("bOK", true)[0]).PerformClick();
                            return;
                        }
                        else if (open.GetType().Name == "MessageBoxForm" && open.Visible)
                        {
                            reported = true;
                            open.DialogResult = DialogResult.OK;
                            return;
                        }
                };
                answer.Start();
                ToolStripMenuItem repair = (ToolStripMenuItem)((ToolStripMenuItem)mf.MainMenuStrip.Items["mCourse"]).DropDownItems["mCourseRepair"];
                // The backup's dialog runs on the repair's worker thread; a deadlock with its owner
                // stops this thread's timers too, so the test host ends instead of hanging.
                using (new System.Threading.Timer(_ => { Console.Error.WriteLine("check and repair hung"); Environment.Exit(1); }, null, 60000, System.Threading.Timeout.Infinite))
                    repair.DropDownItems["mCourseCheckAndRepair"].PerformClick();
                // A message box must have been shown after the check finished.
                Assert.True(reported);
                Assert.Single(Directory.GetFiles(backups, "*.bak"));
                mf.Close();
            }
            Directory.Delete(Path.Combine(DORDANOR.data.files.Storage.myCoursesPath, name), true);
        }
    }
}
