using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.forms.activation;
using Xunit;

namespace DORDANOR.Tests
{
    public class ActivationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, archive and
        /// database.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());
        readonly List<string> shown = new List<string>();
        readonly List<Form> answered = new List<Form>();
        string course;

        public ActivationTests()
        {
            Txt.init(Language.English);
            Directory.CreateDirectory(dir);
            DataOutputStream dfos = new DataOutputStream(dir, false, true);
            // The password with product id 7 makes the archive secured; the tests read that id
            // back through isArchiveSecured.
            dfos.setEncodingPassword("secret", 7);
            dfos.PutNextEntry("course.xml", false);
            byte[] xml = Encoding.UTF8.GetBytes("<course/>");
            dfos.Write(xml, 0, xml.Length);
            dfos.DisposeArchive();
            course = Path.Combine(dir, DataFile.ARCH_NAME);

            // The learning database of the user, where activations are kept.
            SQLite.Path = Path.Combine(dir, "Repetitions.dat");
            SQLite.getInstance().executeNonQuery("CREATE TABLE Fingerprints (ProductId integer, Data blob, Serial text)");
        }

        public void Dispose()
        {
            // The database file stays open until closed, and an open file can stop the folder from
            // being deleted.
            SQLite.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Runs the call while a timer answers each dialog it opens: message boxes are recorded and
        /// answered Yes, the activation form gets a serial number, the others are confirmed.
        /// </summary>
        T Answering<T>(Func<T> call)
        {
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        // A form stays in OpenForms until it closes, so without this list it would
                        // be answered again every 50 ms.
                        if (answered.Contains(open)) continue;
                        answered.Add(open);
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            shown.Add(LearnManagerTests.MessageText(open));
                            open.DialogResult = DialogResult.Yes;
                        }
                        else
                        {
                            shown.Add(open.GetType().Name);
                            if (open is ActivateCourseForm || open is DeactivateCourseForm) ComponentFormsTests.Whole(open);
                            foreach (Control serial in open.Controls.Find("SerialBox", true)) serial.Text = "1234-5678";
                            // Clicked once the tick is over: the click opens message boxes of its own.
                            Button ok = (Button)open.Controls.Find("bOk", true)[0];
                            open.BeginInvoke((Action)ok.PerformClick);
                        }
                        // Only one form is handled per tick, because answering can close it and
                        // change Application.OpenForms while it is enumerated.
                        return;
                    }
                };
                timer.Start();
                return call();
            }
        }

        [Fact]
        public void ASecuredCourseAsksForActivationAndStaysLockedWhenTheHardwareCannotBeRead()
        {
            short productId;
            Assert.True(DataInputStream.isArchiveSecured(course, out productId));

            string password = "";
            Assert.False(Answering(() => Activation.CheckCourseActivation(productId, "Secured course", out password)));
            // A failed activation sets the password to null, not the empty string it held before.
            Assert.Null(password);
            Assert.Contains("ActivateCourseForm", shown);
            // After the activation form was confirmed, the last message shown is the one for the
            // failed hardware read.
            Assert.Equal(Txt.get("activation.error.no-wmi"), shown[shown.Count - 1]);
            Assert.False(Activation.IsActivated(course));
        }

        [Fact]
        public void DeactivatingACourseThatWasNeverActivatedOnThisComputerSucceeds()
        {
            Assert.True(Answering(() => Activation.DeactivateCourse(course, "Secured course", null)));
            Assert.Equal(new List<string> { "DeactivateCourseForm", Txt.get("activation.info.deactivated") }, shown);
        }
    }
}
