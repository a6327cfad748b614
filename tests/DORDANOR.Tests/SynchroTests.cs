/*
 * Runs the program's synchronisation client against a Python service started for each test
 * instance. The service's first output line gives its port, and the constructor points the setting
 * named after the service proxy at that port and installs a service account. Dispose undoes
 * everything: it restores the account and XDG_CONFIG_HOME, removes the temporary folders, closes
 * the database and kills the process. Two tests call SyroTroNetPeer directly, and one reads the
 * summary form filled from a hand-made UserLog. The full test drives MainForm as two users in
 * turn: Login points the config and database at a user, Synchronize starts the menu item and
 * answers its dialogs, and Item reads progress back. xUnit builds a new instance for each test, so
 * each test has its own service, folder names and course title.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.forms;
using DORDANOR.forms.sql;
using DORDANOR.synchro;
using Xunit;

namespace DORDANOR.Tests
{
    // The synchronisation service is its stand-in, stubs/synchro/service.py, started on this
    // machine; the program's own setting points the service proxy at it.
    public class SynchroTests : IDisposable
    {
        /// <summary>
        /// Started with standard output redirected so the constructor can read the port the service
        /// prints.
        /// </summary>
        private Process service;
        /// <summary>
        /// The options Reg.personal held before the constructor replaced them; Dispose puts them
        /// back.
        /// </summary>
        private UserOptionsFile personal;

        public SynchroTests()
        {
            // English texts, because the summary test compares the label's English wording.
            Txt.init(Language.English);
            // Walks up from the test binaries' folder until one of its ancestors holds the "stubs"
            // folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            // Redirecting standard output requires UseShellExecute to be false; the script path is
            // quoted so a folder with spaces stays one argument.
            service = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs/synchro/service.py") + "\" 0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Blocks until the service writes its first line, which is used as the port.
            string port = service.StandardOutput.ReadLine();
            Properties.Settings.Default["syrotro_SyroTroNet_SynchroPOJOService"] = "http://127.0.0.1:" + port + "/synchro";
            // AWrongPasswordIsRefused changes the password on the object installed on the next
            // line.
            personal = Reg.personal;
            Reg.personal = new UserOptionsFile() { smnetUsername = "learner", smnetPassword = "secret" };
        }

        /// <summary>
        /// The database is closed before any folder is removed, so a file opened by Login is not
        /// still open when its folder is deleted.
        /// </summary>
        public void Dispose()
        {
            SQLite.Close();
            // When the variable was unset, oldConfig is null, and setting null removes the
            // variable again.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            if (Directory.Exists(config)) Directory.Delete(config, true);
            // Both the course folder and the ".first" copy that the full synchronisation test
            // moves aside.
            foreach (string dir in new string[] { Path.Combine(Storage.myCoursesPath, title), Path.Combine(Storage.myCoursesPath, title) + ".first" })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Reg.personal = personal;
            service.Kill();
            service.Dispose();
        }

        private const string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<synchro>\n";

        /// <summary>
        /// One editable course with an English description, sent by the first peer and expected
        /// back by a fresh peer on the same account.
        /// </summary>
        private const string PRIVATE_COURSE = HEADER + "<courses>\n"
            + "\t<course guid=\"6f1c2a1e-0d7e-4a54-9b1e-2f4d1c0a9e11\" title=\"My words\" isEditable=\"true\" author=\"Ann\" created=\"2024-03-01T00:00:00\" modified=\"2024-03-02T00:00:00\" pagesDaily=\"20\" forgettingIndex=\"10\" nativeLanguage=\"pl\" taughtLanguage=\"en\" />\n"
            + "\t\t<description language=\"en\">Words I learn</description>\n"
            + "</courses>\n</synchro>";

        [Fact]
        public void ACourseSentByOneProgramReachesAFreshOneOnTheSameAccount()
        {
            // The service is new for this instance, so the first peer sees no courses and receives
            // a session cookie.
            SyroTroNetPeer first = new SyroTroNetPeer(new UserLog());
            Assert.Empty(first.GetCourses());
            Assert.StartsWith("JSESSIONID=", first.SessionId);
            first.SendReceiveCourses(PRIVATE_COURSE);

            SyroTroNetPeer fresh = new SyroTroNetPeer(new UserLog());
            Course course = Assert.Single(fresh.GetCourses());
            Assert.Equal("My words", course.title);
            Assert.True(course.privateFlag && course.paid && course.avail);
            Assert.True(course.options["FreeDays"]);
            // Of the two courses offered, only the private one with the received guid is returned.
            Assert.Equal(new List<string> { course.guid }, fresh.ValidateCourses(HEADER + "<courses>\n\t<course title=\"My words\" guid=\"" + course.guid + "\" private=\"true\" />\n\t<course title=\"Shop\" guid=\"0b7d\" private=\"false\" />\n</courses>\n</synchro>"));

            // Sending an empty course list returns the stored course's details, which are parsed
            // back to check its fields.
            CourseDetails details = Assert.Single(Utils.ParseCourseDetailsXML(fresh.SendReceiveCourses(HEADER + "<courses>\n</courses>\n</synchro>")));
            Assert.Equal("Ann", details.author);
            Assert.Equal(new DateTime(2024, 3, 1), details.created);
            Assert.True(details.editable);
            Assert.Equal(Language.English, details.taughtLanguage);
            Assert.Equal("Words I learn", details.descriptions[Language.English]);
            Assert.True(fresh.GetUserLog().bytesReceived > 0);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            // The same account succeeds first; only the changed password makes GetCourses return
            // null.
            Assert.NotNull(new SyroTroNetPeer(new UserLog()).GetCourses());
            Reg.personal.smnetPassword = "guess";
            Assert.Null(new SyroTroNetPeer(new UserLog()).GetCourses());
        }
   
        [Fact]
        public void TheSummaryShowsTheCountsOfEachCourse()
        {
            // Worked numbers: 2048 and 3072 bytes show as 2 KB and 3 KB, and 65 seconds shows as
            // 0:01:05. The 5 sent are the 3 items plus 2 pages set by hand, and the 7 received can
            // only come from the UpdateUserLog call.
            UserLog log = new UserLog();
            log.bytesSent = 2048;
            log.bytesReceived = 3072;
            log.totalTime = TimeSpan.FromSeconds(65);
            log.Get("6f1c").name = "French";
            log.Get("6f1c").sentItems = 3;
            log.Get("6f1c").sendPages = 2;
            Utils.UpdateUserLog(log, 4, 1, new Course("6f1c"), 2, 1);
            log.Get("0b7d").name = "German";
            // A course with an error code is listed with the code in parentheses and in red.
            log.Get("0b7d").errorCode = 5;

            using (SynchroSummaryForm form = new SynchroSummaryForm(log))
            {
                form.Show();
                ListView list = (ListView)form.Controls.Find("listView", true)[0];
                Assert.Equal("French", list.Items[0].Text);
                Assert.Equal("German (5)", list.Items[1].Text);
                Assert.Equal(Color.Red, list.Items[1].ForeColor);
                Assert.Equal("Sent: 2 KB, 5 pages and items\nReceived: 3 KB, 7 pages and items\nTime: 0:01:05",
                    form.Controls.Find("labInfo", true)[0].Text);
            }
        }
    
        // The users and their data live in a folder of this test only; the course in the user's
        // course folder, under a name of its own.
        private readonly string config = Path.Combine(Path.GetTempPath(), "SynchroTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the instance is built, before Login changes the variable.
        /// </summary>
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string title = "Synchro" + Guid.NewGuid().ToString("N");

        // A user logged in as Program.Main does it, with the account of the service configured.
        private MainForm Login(string login)
        {
            // Set first, so that the options, user data and database below are placed in this
            // instance's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            User user = new User() { login = login, password = Txt.md5("secret") };
            // The account is set after load, so whatever load reads cannot replace the service
            // login.
            Reg.personal = new UserOptionsFile();
            Reg.personal.load(user);
            Reg.personal.smnetUsername = "learner";
            Reg.personal.smnetPassword = "secret";
            Reg.personal.firstSynchronization = false;
            // Any database opened for an earlier user is closed before the path points at this
            // user's file.
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            Assert.Equal(DialogResult.OK, CourseConverter.convertAllCourses(user));
            MainForm main = new MainForm(user);
            main.Show();
            return main;
        }

        /// <summary>
        /// Reads a private instance field of MainForm by name; a wrong name makes GetField return
        /// null and GetValue throw.
        /// </summary>
        private static T Field<T>(MainForm main, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        }

        // Tools > Synchronization > Start: every course offered is picked; gives the summary's text.
        private static string Synchronize(MainForm main)
        {
            // The timer ticks every 50 ms on the UI thread and handles at most one new dialog per
            // tick. answered keeps a form from being handled twice while its posted click is
            // pending.
            string summary = null;
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (answered.Contains(open)) continue;
                        if (open is MultiSelectCourseForm)
                        {
                            // Every course with a non-null Tag is checked, so every course offered
                            // is picked.
                            foreach (ListViewItem item in ((ListView)open.Controls.Find("courses", true)[0]).Items)
                                item.Checked = item.Tag != null;
                            // The click is posted with BeginInvoke, so it runs after the tick has
                            // finished going through Application.OpenForms, which closing the form
                            // changes.
                            open.BeginInvoke((Action)((Button)open.Controls.Find("bOK", true)[0]).PerformClick);
                        }
                        else if (open is SynchroSummaryForm)
                        {
                            summary = open.Controls.Find("labInfo", true)[0].Text;
                            open.BeginInvoke((Action)((Button)open.Controls.Find("butOk", true)[0]).PerformClick);
                        }
                        else continue;
                        answered.Add(open);
                        return;
                    }
                };
                timer.Start();
                // While the menu's dialogs are modal, their message loops keep the timer ticking.
                // The loop below then pumps messages until the summary is read, or gives up after
                // 60 seconds and returns null.
                Field<ToolStripMenuItem>(main, "mToolsSynchronizationStart").PerformClick();
                for (DateTime end = DateTime.Now.AddSeconds(60); summary == null && DateTime.Now < end; )
                    Application.DoEvents();
            }
            return summary;
        }

        /// <summary>
        /// The column name is placed into the SQL text and the page is bound as a parameter; with
        /// no matching row the result is null.
        /// </summary>
        private static object Item(string column, int page)
        {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT " + column + " FROM Items WHERE PageNum = $page");
            db.addParam("page", page);
            using (var rs = db.executeReader())
                return rs.Read() ? rs.GetValue(0) : null;
        }

        [Fact]
        public void AFullSyncSendsPagesMediaAndProgressAndAFreshUserGetsThem()
        {
            // Worked example: the first user subscribes to a two-page course with a picture and
            // marks page 1 learnt, then synchronises. The folder is moved away, and a second user
            // on the same account must receive the pages, picture and progress.
            byte[] picture = { 1, 2, 3, 4 };
            using (MainForm main = Login("first"))
            {
                // A course of two pages, the first showing a picture of the course's media.
                string path = CourseTests.Create(title, null, "<p>Cat <img src=\"media/cat.png\"/></p>", "<p>Dog</p>");
                Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(path), "override/media"));
                File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(path), "override/media/cat.png"), picture);
                LearnManager mgr = Field<LearnManager>(main, "mgr");
                mgr.subscribe(path, title);

                // The first page learnt: memorized after three repetitions and a lapse.
                SQLite db = SQLite.getInstance();
                db.prepareQuery("UPDATE Items SET Status = $status, LastRepetition = $today, Repetitions = 3, Lapses = 1, NewInterval = 6 WHERE PageNum = 1");
                db.addParam("status", (int)ITEM_STATUS.MEMORIZED);
                // LastRepetition holds today as a day count, which the later check that
                // lastSynchro falls on today relies on.
                db.addParam("today", DateInDays.toDays(DateTime.Today));
                db.executeNonQuery();

                // Sent: the two pages and the learnt item.
                Assert.Contains(", 3 pages and items\nReceived", Synchronize(main));
                // The window is closed before its course folder is moved.
                main.Close();
            }
            // The second machine has not the first one's course folder.
            Directory.Move(Path.Combine(Storage.myCoursesPath, title), Path.Combine(Storage.myCoursesPath, title) + ".first");

            using (MainForm main = Login("fresh"))
            {
                // The summary text is not checked here; the files and rows below are.
                Synchronize(main);
                LearnManager mgr = Field<LearnManager>(main, "mgr");
                string dir = Path.Combine(Storage.myCoursesPath, title);
                Assert.Equal(picture, File.ReadAllBytes(Path.Combine(dir, "override/media/cat.png")));
                using (Storage storage = new Storage())
                {
                    // Page 2's question is read from the received archive to show the page content
                    // arrived.
                    storage.openArchive(Path.Combine(dir, "course.smpak"));
                    using (ItemBody body = new ItemBody(storage))
                    {
                        body.load(2);
                        Assert.Equal("<p>Dog</p>", body.question);
                    }
                    storage.closeArchive();
                }
                Assert.Equal((long)ITEM_STATUS.MEMORIZED, Convert.ToInt64(Item("Status", 1)));
                Assert.Equal(3L, Convert.ToInt64(Item("Repetitions", 1)));
                Assert.Equal(1L, Convert.ToInt64(Item("Lapses", 1)));

                // Reset of the state: the next synchronisation starts again from nothing.
                MemoCourse synchronized = new MemoCourse();
                // The fresh user has one course, so its Id is the first one the query returns.
                synchronized.load(SQLite.getInstance().executeInt("SELECT Id FROM Courses"));
                Assert.Equal(DateTime.Today, synchronized.lastSynchro.Date);
                // After the reset menu item, lastSynchro reads back as DateInDays.zeroDate.
                Field<ToolStripMenuItem>(main, "resetStateToolStripMenuItem").PerformClick();
                synchronized.load(synchronized.id);
                Assert.Equal(DateInDays.zeroDate, synchronized.lastSynchro);
                main.Close();
            }
        }
    }
}
