using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.updating;
using Xunit;

namespace DORDANOR.Tests
{
    public class UpdateTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());
        readonly string folder;
        readonly UpdateServer server;
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        readonly Courses courses;
        readonly List<string> shown = new List<string>();
        readonly List<Form> answered = new List<Form>();

        public UpdateTests()
        {
            Txt.init(Language.English);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            SQLite.Close();
            SQLite.Path = Path.Combine(dir, "Repetitions.dat");
            Directory.CreateDirectory(dir);
            DbSchema.checkAndUpdateTables(true);
            courses = new Courses();
            folder = Path.Combine(dir, "server");
            Directory.CreateDirectory(folder);
            courses.course.path = Path.Combine(dir, "course.smpak");
            File.WriteAllText(courses.course.path, "");
            server = new UpdateServer(folder, 0);
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = proxy;
            server.Stop();
            SQLite.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>The user's one course, installed at version 1.</summary>
        class Courses : ICourseList
        {
            public readonly MemoCourse course = new MemoCourse() { guid = Guid.NewGuid().ToString(), title = "Animals", versionSave = 1 };
            public LearnManager.CoursePath[] getInstalledCourses(bool subscribed) { return getSubscribedCourses(); }
            public LearnManager.CoursePath[] getSubscribedCourses()
            {
                return new[] { new LearnManager.CoursePath() { guid = course.guid, name = course.title, path = Path.GetDirectoryName(course.path), versionSave = 1 } };
            }
            public void subscribe(string fullPath, string courseName) { }
            public void subscribe(string fullPath, string courseName, bool checkForUpdate) { }
            public MemoCourse getMemoCourseByGuid(string guid) { return guid == course.guid ? course : null; }
            public string selectCourseFromList() { return course.guid; }
            public void closeCourse() { }
        }

        /// <summary>
        /// Opens the update window, clicks Check while a timer records and declines each message
        /// box, and returns the window's log and its list of course patches.
        /// </summary>
        Tuple<List<string>, ListView> Check()
        {
            using (UpdateForm form = new UpdateForm(courses, false))
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == "MessageBoxForm" && !answered.Contains(open))
                        {
                            answered.Add(open);
                            shown.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                            open.DialogResult = DialogResult.No;
                            return;
                        }
                };
                timer.Start();
                form.Show();
                ((Button)form.Controls.Find("bCheck", true)[0]).PerformClick();
                List<string> log = new List<string>();
                foreach (ListViewItem item in ((ListView)form.Controls.Find("Messages", true)[0]).Items)
                    log.Add(item.Text);
                return Tuple.Create(log, (ListView)form.Controls.Find("listViewCourseUpdates", true)[0]);
            }
        }

        [Fact]
        public void CheckOffersANewProgramThenACoursePatchThenNothingAndFailsQuietlyWithoutAServer()
        {
            File.WriteAllText(Path.Combine(folder, "tutor_999.0.exe"), "program");
            File.WriteAllText(Path.Combine(folder, courses.course.guid + "_2.zip"), "patch");
            Assert.Contains(Txt.get("update.info.aborted"), Check().Item1);
            Assert.Equal(new List<string> { Txt.get("update.info.new-available") }, shown);

            File.Delete(Path.Combine(folder, "tutor_999.0.exe"));
            ListView patches = Check().Item2;
            Assert.Equal("Animals", Assert.Single(patches.Items.Cast<ListViewItem>()).Text);

            File.Delete(Path.Combine(folder, courses.course.guid + "_2.zip"));
            Assert.Contains(Txt.get("update.info.no-patches"), Check().Item1);

            server.Stop();
            Assert.Equal(new List<string> { Txt.get("update.info.checking"), Txt.get("update.info.no-connection") }, Check().Item1);
            Assert.Single(shown);
        }
    }
}
