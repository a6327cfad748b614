using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.synchro;
using Xunit;

namespace DORDANOR.Tests
{
    // The synchronisation service is its stand-in, stubs/synchro/service.py, started on this
    // machine; the program's own setting points the service proxy at it.
    public class SynchroTests : IDisposable
    {
        private Process service;
        private UserOptionsFile personal;

        public SynchroTests()
        {
            Txt.init(Language.English);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            service = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs/synchro/service.py") + "\" 0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            string port = service.StandardOutput.ReadLine();
            Properties.Settings.Default["syrotro_SyroTroNet_SynchroPOJOService"] = "http://127.0.0.1:" + port + "/synchro";
            personal = Reg.personal;
            Reg.personal = new UserOptionsFile() { smnetUsername = "learner", smnetPassword = "secret" };
        }

        public void Dispose()
        {
            Reg.personal = personal;
            service.Kill();
            service.Dispose();
        }

        private const string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<synchro>\n";

        private const string PRIVATE_COURSE = HEADER + "<courses>\n"
            + "\t<course guid=\"6f1c2a1e-0d7e-4a54-9b1e-2f4d1c0a9e11\" title=\"My words\" isEditable=\"true\" author=\"Ann\" created=\"2024-03-01T00:00:00\" modified=\"2024-03-02T00:00:00\" pagesDaily=\"20\" forgettingIndex=\"10\" nativeLanguage=\"pl\" taughtLanguage=\"en\" />\n"
            + "\t\t<description language=\"en\">Words I learn</description>\n"
            + "</courses>\n</synchro>";

        [Fact]
        public void ACourseSentByOneProgramReachesAFreshOneOnTheSameAccount()
        {
            SyroTroNetPeer first = new SyroTroNetPeer(new UserLog());
            Assert.Empty(first.GetCourses());
            Assert.StartsWith("JSESSIONID=", first.SessionId);
            first.SendReceiveCourses(PRIVATE_COURSE);

            SyroTroNetPeer fresh = new SyroTroNetPeer(new UserLog());
            Course course = Assert.Single(fresh.GetCourses());
            Assert.Equal("My words", course.title);
            Assert.True(course.privateFlag && course.paid && course.avail);
            Assert.True(course.options["FreeDays"]);
            Assert.Equal(new List<string> { course.guid }, fresh.ValidateCourses(HEADER + "<courses>\n\t<course title=\"My words\" guid=\"" + course.guid + "\" private=\"true\" />\n\t<course title=\"Shop\" guid=\"0b7d\" private=\"false\" />\n</courses>\n</synchro>"));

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
            Assert.NotNull(new SyroTroNetPeer(new UserLog()).GetCourses());
            Reg.personal.smnetPassword = "guess";
            Assert.Null(new SyroTroNetPeer(new UserLog()).GetCourses());
        }
   
        [Fact]
        public void TheSummaryShowsTheCountsOfEachCourse()
        {
            UserLog log = new UserLog();
            log.bytesSent = 2048;
            log.bytesReceived = 3072;
            log.totalTime = TimeSpan.FromSeconds(65);
            log.Get("6f1c").name = "French";
            log.Get("6f1c").sentItems = 3;
            log.Get("6f1c").sendPages = 2;
            Utils.UpdateUserLog(log, 4, 1, new Course("6f1c"), 2, 1);
            log.Get("0b7d").name = "German";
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
    }
}
