/*
 * Tests logging in to the program and its message link with other programs. Each test points
 * XDG_CONFIG_HOME at a fresh temporary folder and puts it back afterwards. The tests drive real
 * windows on the test thread: a 50 ms timer fills in the dialogs that open during a button click.
 * `MessageSender` is a second window that sends XML actions as WM_COPYDATA and collects the XML
 * answers, so a test can check the `<code>` that ends each reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.data.sync;
using DORDANOR.forms;
using DORDANOR.forms.sql;
using DORDANOR.forms.user;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// A window of another program: it keeps the answers (WM_COPYDATA) that it receives.
    /// </summary>
    internal class MessageSender : Form
    {
        /// <summary>
        /// Answers are kept in arrival order, so tests read them by index: the first message sent
        /// gets answers[0].
        /// </summary>
        public List<string> answers = new List<string>();

        protected override void WndProc(ref Message m)
        {
            // Only WM_COPYDATA messages are collected; every message, collected or not, still goes
            // to the base handler.
            if (m.Msg == DataMessage.WM_COPYDATA)
                answers.Add(DataMessage.ReceiveMessage(m).xml);
            base.WndProc(ref m);
        }

        /// <summary>
        /// Sends the message and lets the receiver's window go on until it is idle, as between the
        /// messages of another program.
        /// </summary>
        public void Send(Form to, string xml)
        {
            // The sender passes its own handle so the receiver knows which window to answer.
            DataMessage.SendMessage(new DataMessage.SMMessage() { hWnd = to.Handle, xml = xml }, Handle);
            // Both windows run on the test's thread, so it pumps messages ten times at 20 ms each,
            // about 200 ms. This gives the receiver time to handle the action and lets the answer
            // reach WndProc before Send returns.
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }
        }
    }

    public class LoginTests : IDisposable
    {
        // The users and their data live in a folder of this test only.
        private readonly string config = Path.Combine(Path.GetTempPath(), "LoginTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved before the constructor replaces it, so Dispose can restore the value the process
        /// had.
        /// </summary>
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public LoginTests()
        {
            // Set before any form is built, so users and settings are read from and written to
            // this test's folder only.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Txt.init(Language.English);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            // Resets the texts after each test, so the next test starts in English whatever
            // language this one picked.
            Txt.init(Language.English);
            // Deleted recursively, together with the user created during the test.
            if (Directory.Exists(config)) Directory.Delete(config, true);
        }

        [Fact]
        public void TheFirstUserIsCreatedAndLogsInWithItsPasswordOrByTheUserSwitch()
        {
            // The empty second argument shows the login window; the "anna" case below shows a name
            // there logs in directly.
            using (UserLoginForm form = new UserLoginForm(true, ""))
            {
                form.Show();
                // Clicking bCreate runs the create dialog inside the click. This timer ticks
                // within that loop and fills the dialog once it appears among the open forms.
                using (Timer fill = new Timer() { Interval = 50 })
                {
                    fill.Tick += delegate
                    {
                        foreach (Form open in Application.OpenForms)
                            if (open is UserCreateForm)
                            {
                                // Stopped before typing and clicking OK, so no later tick handles
                                // the dialog a second time.
                                fill.Stop();
                                UserFormsTests.Type(open, "Login", "anna");
                                UserFormsTests.Type(open, "Password1", "secret");
                                UserFormsTests.Type(open, "Password2", "secret");
                                ((Button)open.Controls.Find("bOK", true)[0]).PerformClick();
                                return;
                            }
                    };
                    fill.Start();
                    ((Button)form.Controls.Find("bCreate", true)[0]).PerformClick();
                }
                // After the create dialog closes, the login box holds the new user's name.
                Assert.Equal("anna", form.Controls.Find("Login", true)[0].Text);

                // The first login window speaks Polish until another language is picked.
                UserFormsTests.Type(form, "Password", "wrong");
                // Click returns the messages shown while the click runs. A wrong password gives
                // exactly one message, and result stays null.
                List<string> shown = UserFormsTests.Click(form, "bOK");
                Assert.Equal(new List<string>() { Txt.get("user.error.password-wrong") }, shown);
                Assert.NotEqual(Txt.get("user.error.password-wrong", Language.English), shown[0]);
                Assert.Null(form.result);

                // ctxLang is private, so it is read by reflection.
                ContextMenuStrip languages = (ContextMenuStrip)typeof(UserLoginForm).GetField("ctxLang", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                foreach (ToolStripItem item in languages.Items)
                    Assert.True(item.Available, item.Text);
                // The language picked here must come back in result.newUILanguage after the
                // correct password.
                languages.Items["langGerman"].PerformClick();

                UserFormsTests.Type(form, "Password", "secret");
                Assert.Empty(UserFormsTests.Click(form, "bOK"));
                Assert.Equal("anna", form.result.login);
                Assert.Equal(Language.German, form.result.newUILanguage);
            }

            // "/user anna": logged in without the window.
            using (UserLoginForm form = new UserLoginForm(true, "anna"))
                Assert.Equal("anna", form.result.login);
        }

        [Fact]
        public void AMessageToTheLoginWindowIsAnsweredThatALoginIsInProgress()
        {
            // While the login window is open, a message to it is answered with code 1, whereas the
            // main window answers the same Ping with 0.
            using (UserLoginForm form = new UserLoginForm(true, ""))
            using (MessageSender sender = new MessageSender())
            {
                form.Show();
                sender.Send(form, "<action><name>Ping</name></action>");
                // Exactly one answer is expected for one message.
                Assert.Single(sender.answers);
                Assert.EndsWith("<code>1</code></return>", sender.answers[0]);
            }
        }
    }

    public class MainWindowMessageTests : IDisposable
    {
        private readonly string config = Path.Combine(Path.GetTempPath(), "MainWindowMessageTests" + Guid.NewGuid().ToString("N"));
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string course = "Messages" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Reg.personal is static and shared between tests; it is restored in Dispose.
        /// </summary>
        private readonly UserOptionsFile oldPersonal = Reg.personal;

        public MainWindowMessageTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Txt.init(Language.English);
            // Set only when no earlier test has filled it.
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
        }

        public void Dispose()
        {
            // The static database is closed before its folders are removed, and so the next test
            // can open its own path.
            SQLite.Close();
            Reg.personal = oldPersonal;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            if (Directory.Exists(config)) Directory.Delete(config, true);
            // Courses live under Storage.myCoursesPath, not in the temporary config folder, so the
            // course is removed separately.
            string dir = Path.Combine(Storage.myCoursesPath, course);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void TheMainWindowAnswersAPingAndAddsPagesToANewCourse()
        {
            // The start of a first login, as Program.Main makes it.
            User user = new User() { login = "pages", password = Txt.md5("secret") };
            Reg.personal = new UserOptionsFile();
            Reg.personal.load(user);
            // Closed before the path changes, so the next use opens the new user's file.
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            // The conversion must report OK before the main window is built.
            Assert.Equal(DialogResult.OK, CourseConverter.convertAllCourses(user));

            using (MainForm main = new MainForm(user))
            using (MessageSender sender = new MessageSender())
            using (Timer create = new Timer() { Interval = 50 })
            {
                main.Show();
                sender.Send(main, "<action><name>Ping</name></action>");
                // answers[0] belongs to the Ping; the three AddPage actions below give answers[1]
                // to answers[3].
                Assert.EndsWith("<code>0</code></return>", sender.answers[0]);

                // No editable course yet: the new-course dialog asks for one.
                create.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if (open is NewCourseForm)
                        {
                            create.Stop();
                            UserFormsTests.Type(open, "newName", course);
                            ((Button)open.Controls.Find("bCreate", true)[0]).PerformClick();
                            return;
                        }
                };
                create.Start();
                sender.Send(main, "<action><name>AddPage</name><question>What?</question><answer>That.</answer></action>");
                sender.Send(main, "<action><name>AddPage</name><question>Who?</question></action>");
                // A page without a question is refused with code -4 and adds nothing. That is why
                // two pages are counted, not three.
                sender.Send(main, "<action><name>AddPage</name><answer>No question.</answer></action>");
                Assert.EndsWith("<code>0</code></return>", sender.answers[1]);
                Assert.EndsWith("<code>0</code></return>", sender.answers[2]);
                Assert.EndsWith("<code>-4</code></return>", sender.answers[3]);

                // mgr is private, so it is read by reflection.
                LearnManager mgr = (LearnManager)typeof(MainForm).GetField("mgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                Assert.Equal(course, mgr.course.title);
                Assert.Equal(2, mgr.course.items.countPages);
                using (ItemBody body = new ItemBody(mgr.storage))
                {
                    // Pages keep the order they were added: the first node is "What?", the last is
                    // "Who?".
                    body.load(mgr.course.items.FirstNode.pageNum);
                    Assert.Equal("What?", body.question);
                    body.load(mgr.course.items.LastNode.pageNum);
                    Assert.Equal("Who?", body.question);
                }
                main.Close();
            }
        }
    }
}
