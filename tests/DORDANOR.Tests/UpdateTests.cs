using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.forms.controls;
using DORDANOR.visualize;
using DORDANOR.data.database;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.updating;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace DORDANOR.Tests
{
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// A new directory for each test instance, so tests do not share a database, a server
        /// folder or a course file.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());
        readonly string folder;
        readonly UpdateServer server;
        /// <summary>
        /// The proxy in place before the test, put back in Dispose.
        /// </summary>
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        readonly Courses courses;
        /// <summary>
        /// The text of each message box and the name of each details window, in the order they
        /// opened, across all Check calls of a test.
        /// </summary>
        readonly List<string> shown = new List<string>();
        /// <summary>
        /// Forms already handled, so that a form still open at the next tick is not answered twice.
        /// </summary>
        readonly List<Form> answered = new List<Form>();

        public UpdateTests()
        {
            Txt.init(Language.English);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            // The open database is closed before its path changes. The directory is created before
            // the tables are built in it.
            SQLite.Close();
            SQLite.Path = Path.Combine(dir, "Repetitions.dat");
            Directory.CreateDirectory(dir);
            DbSchema.checkAndUpdateTables(true);
            courses = new Courses();
            folder = Path.Combine(dir, "server");
            Directory.CreateDirectory(folder);
            // An empty file stands in for the installed course. Courses reports that file's
            // directory as the course's install path.
            courses.course.path = Path.Combine(dir, "course.smpak");
            File.WriteAllText(courses.course.path, "");
            // The proxy is set from server.Port after Start and not from a fixed number.
            server = new UpdateServer(folder, 0);
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
        }

        public void Dispose()
        {
            // The proxy is put back first, then the server is stopped, and then the temp tree is
            // deleted recursively.
            WebRequest.DefaultWebProxy = proxy;
            server.Stop();
            SQLite.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>The user's one course, installed at version 1.</summary>
        class Courses : ICourseList
        {
            /// <summary>
            /// The installed version is 1, and the tests place patch files numbered 2 in the server
            /// folder.
            /// </summary>
            public readonly MemoCourse course = new MemoCourse() { guid = Guid.NewGuid().ToString(), title = "Animals", versionSave = 1 };
            /// <summary>
            /// The subscribed flag is ignored, and the same single entry is returned.
            /// </summary>
            public LearnManager.CoursePath[] getInstalledCourses(bool subscribed) { return getSubscribedCourses(); }
            public LearnManager.CoursePath[] getSubscribedCourses()
            {
                return new[] { new LearnManager.CoursePath() { guid = course.guid, name = course.title, path = Path.GetDirectoryName(course.path), versionSave = 1 } };
            }
            public void subscribe(string fullPath, string courseName) { }
            public void subscribe(string fullPath, string courseName, bool checkForUpdate) { }
            /// <summary>
            /// Any other guid gives null.
            /// </summary>
            public MemoCourse getMemoCourseByGuid(string guid) { return guid == course.guid ? course : null; }
            public string selectCourseFromList() { return course.guid; }
            public void closeCourse() { }
        }

        /// <summary>
        /// Opens the update window, clicks Check (and ticks the first patch) while a timer records and
        /// declines each message box and patch details window, and returns the window's log and its
        /// list of course patches.
        /// </summary>
        Tuple<List<string>, ListView> Check(bool tickPatch = false)
        {
            using (UpdateForm form = new UpdateForm(courses, false))
            using (Timer timer = new Timer() { Interval = 50 })
            {
                // Each tick answers at most one new form and then returns. A details window is
                // checked by ComponentFormsTests.Whole, its name is recorded, and Cancel is
                // pressed. A message box has its text recorded and is declined with No.
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if ((open.GetType().Name == "MessageBoxForm" || open is UpdateDetailsForm) && !answered.Contains(open))
                        {
                            answered.Add(open);
                            if (open is UpdateDetailsForm)
                            {
                                ComponentFormsTests.Whole(open);
                                shown.Add(open.Controls.Find("NameLabel", true)[0].Text);
                                ((Button)open.Controls.Find("bCancel", true)[0]).PerformClick();
                                return;
                            }
                            shown.Add(LearnManagerTests.MessageText(open));
                            open.DialogResult = DialogResult.No;
                            return;
                        }
                };
                // The timer starts before Check is pressed, so a dialog that opens during the
                // check is answered.
                timer.Start();
                form.Show();
                ((Button)form.Controls.Find("bCheck", true)[0]).PerformClick();
                ListView patches = (ListView)form.Controls.Find("listViewCourseUpdates", true)[0];
                if (tickPatch)
                {
                    // As the user ticks it: the item has the focus, then its box is checked.
                    patches.FocusedItem = patches.Items[0];
                    patches.Items[0].Checked = true;
                    // The queued messages run before the lists are read, so the tick's effect on
                    // the ticked item has already happened.
                    Application.DoEvents();
                }
                List<string> log = new List<string>();
                // The log is the text of each line in the window's Messages list.
                foreach (ListViewItem item in ((ListView)form.Controls.Find("Messages", true)[0]).Items)
                    log.Add(item.Text);
                return Tuple.Create(log, patches);
            }
        }

        [Fact]
        public void CheckOffersANewProgramThenACoursePatchThenNothingAndFailsQuietlyWithoutAServer()
        {
            // A program file offered on the server brings up the new-program box. Declining it is
            // logged as aborted, and nothing else is shown.
            File.WriteAllText(Path.Combine(folder, "tutor_999.0.exe"), "program");
            File.WriteAllText(Path.Combine(folder, courses.course.guid + "_2.zip"), "patch");
            Assert.Contains(Txt.get("update.info.aborted"), Check().Item1);
            Assert.Equal(new List<string> { Txt.get("update.info.new-available") }, shown);

            // A paid patch: ticking it shows its details, and their Cancel leaves it unticked.
            File.Delete(Path.Combine(folder, "tutor_999.0.exe"));
            // The info element's lang is set to the current UI culture's two-letter code, which is
            // the culture the test runs under.
            File.WriteAllText(Path.Combine(folder, courses.course.guid + "_2.zip.xml"), "<smdif pay=\"true\" productId=\"7\"><info lang=\""
                + System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName + "\"><name>Animals 2</name><price>10 EUR</price><description>More animals</description></info></smdif>");
            // The one patch line carries the installed course's title. The details window's Cancel
            // leaves its box unticked.
            ListViewItem patch = Assert.Single(Check(true).Item2.Items.Cast<ListViewItem>());
            Assert.Equal("Animals", patch.Text);
            Assert.False(patch.Checked);
            // The size is 5 because the patch file holds the five bytes of "patch".
            Assert.Equal("Animals 2 (2, " + Txt.formatFileSize(5) + ")", shown[1]);

            // Once the patch file is gone, the log reports that there are no patches.
            File.Delete(Path.Combine(folder, courses.course.guid + "_2.zip"));
            Assert.Contains(Txt.get("update.info.no-patches"), Check().Item1);

            // With the server stopped, the log holds only checking and no-connection, and shown
            // gains no entry.
            server.Stop();
            Assert.Equal(new List<string> { Txt.get("update.info.checking"), Txt.get("update.info.no-connection") }, Check().Item1);
            Assert.Equal(2, shown.Count);
        }

        [Fact]
        public void APatchFileThatIsNoArchiveIsReportedAndTheWindowStaysUsable()
        {
            // A text file with a .zip name, so that opening it as an archive fails.
            string file = Path.Combine(dir, "patch.zip");
            File.WriteAllText(file, "not an archive");
            using (UpdateForm form = new UpdateForm(courses, false))
            {
                form.Show();
                // The worker of "Update from file", given the chosen course and file as its thread is.
                typeof(UpdateForm).GetMethod("updateFromFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { new object[] { courses.course, file } });
                // The window logs two lines for the failed file, and Close remains enabled.
                Assert.Equal(2, ((ListView)form.Controls.Find("Messages", true)[0]).Items.Count);
                Assert.True(((Button)form.Controls.Find("bClose", true)[0]).Enabled);
            }
        }

        // Writes every file of the course (its own and the templates') into one archive, as a
        // course is published: course.smpak in the given folder (written as course.tmp).
        static void Publish(Storage from, string folder)
        {
            using (Storage to = new Storage())
            {
                to.createTempArchive(Path.Combine(folder, "course.smpak"), true);
                // Every file listed in the source is copied stream to stream into the new archive.
                foreach (string name in from.listFiles("", false))
                    using (Stream src = from.getInputStream(name, true))
                    using (Stream dest = to.getOutputStream(name))
                        from.copyStream(src, dest);
                to.closeArchive();
            }
            // The rename happens after closeArchive. File.Move throws if course.smpak already
            // exists, so each folder is published only once.
            File.Move(Path.Combine(folder, "course.tmp"), Path.Combine(folder, "course.smpak"));
        }

        [Fact]
        public void ACoursePatchIsDownloadedAndInstalledIntoTheSubscribedCourse()
        {
            string name = "Update" + Guid.NewGuid().ToString("N"), installed = Path.Combine(dir, "installed"), patch = Path.Combine(dir, "patch");
            string guid;
            using (Storage storage = new Storage())
            {
                // The course is made by CourseTests with one page, loaded, and published as the
                // installed version 1.
                storage.openArchive(CourseTests.Create(name, "<p>first</p>"));
                using (Course course = new Course(null, storage))
                {
                    course.load();
                    guid = course.guid;
                    Publish(storage, installed);
                    // The next version: a second page and a new title, published as a patch.
                    using (ItemBody body = new ItemBody(storage))
                    {
                        // Page 2 is created with the course's default template, and a node for it
                        // is added to the course tree.
                        body.init(2, course.defTemplateId);
                        body.question = "<p>second</p>";
                        body.save();
                        ItemNode node = new ItemNode();
                        node.Init();
                        node.pageNum = 2;
                        course.items.Nodes.Add(node);
                    }
                    course.title = "Animals 2";
                    course.save(true);
                    Publish(storage, patch);
                    // The patch is a zip with one entry, course.smdif1, holding the published
                    // archive of the new version. Its name uses the guid and the versionSave that
                    // the course has after save.
                    using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(folder, guid + "_" + course.versionSave + ".zip"))))
                    {
                        zip.PutNextEntry(new ZipEntry("course.smdif1"));
                        byte[] data = File.ReadAllBytes(Path.Combine(patch, "course.smpak"));
                        zip.Write(data, 0, data.Length);
                    }
                }
            }
            // The working copy is removed, so the course exists only in the installed folder that
            // is subscribed below.
            Directory.Delete(Path.Combine(Storage.myCoursesPath, name), true);

            using (PageHost host = new PageHost(new TreeCourseLearn()))
            using (LearnManager mgr = new LearnManager(new VisualizerEx(host), new LearningPlan(), new RepsGraph(), null))
            {
                host.Show();
                // The navigation control is set before prepareLearning.
                mgr.naviForm = new forms.navi.control.NaviControl(host, mgr);
                mgr.prepareLearning(new User() { login = "updater" });
                mgr.subscribe(Path.Combine(installed, "course.smpak"), name, false);
                // Before the update, the installed course has one new page.
                Assert.Equal(1, mgr.getMemoCourseByGuid(guid).newCount);
                using (UpdateForm form = new UpdateForm(mgr, false))
                {
                    form.Show();
                    ((Button)form.Controls.Find("bCheck", true)[0]).PerformClick();
                    ((Button)form.Controls.Find("bDownload", true)[0]).PerformClick();
                    // The update thread ends only once its last call on this thread, learning prepared again, has run.
                    System.Threading.Thread update = (System.Threading.Thread)typeof(UpdateForm).GetField("thUpdate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    // Messages are pumped while waiting, for at most 30 seconds, so the thread's
                    // call on this thread can run.
                    for (DateTime end = DateTime.Now.AddSeconds(30); update.IsAlive && DateTime.Now < end; System.Threading.Thread.Sleep(10))
                        Application.DoEvents();
                    List<string> log = ((ListView)form.Controls.Find("Messages", true)[0]).Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                    Assert.Contains(Txt.get("update.info.updating-course-finished"), log);
                }
                // After the update, the course has the patch's title, two new pages, and the patch
                // entry unpacked beside the installed course.
                MemoCourse updated = mgr.getMemoCourseByGuid(guid);
                Assert.Equal("Animals 2", updated.title);
                Assert.Equal(2, updated.newCount);
                Assert.True(File.Exists(Path.Combine(installed, "course.smdif1")));
            }
        }
    }
}
