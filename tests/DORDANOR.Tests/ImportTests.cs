/*
 * Tests three ways of importing pages: a question-and-answer text file into a chapter of an
 * existing course, the same text format into a new course, and the older XML format into a new
 * course. Each test writes the temporary file and then starts the import. Importing runs it under
 * a timer that fills in the chosen file, clicks the start button, closes the finished dialog and
 * records the text of each message box in shown. Afterwards the course is reopened from its
 * archive on disk and its pages are checked through Question. Dispose removes both the temporary
 * file and the course folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.forms;
using DORDANOR.forms.calendar;
using DORDANOR.forms.controls;
using DORDANOR.forms.navi.control;
using DORDANOR.forms.sql;
using DORDANOR.forms.import;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    // Pages imported from a question-and-answer text file (into a chapter or a new course) and
    // from the older XML format (into a new course).
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance, so courses made by different tests never share a folder;
        /// it is also the title typed into the new-course dialog.
        /// </summary>
        readonly string name = "Import" + Guid.NewGuid().ToString("N");
        readonly string file = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".txt");
        /// <summary>
        /// The texts of the message boxes, in the order they opened; the tests compare the whole
        /// array, so an extra or missing box fails them.
        /// </summary>
        readonly List<string> shown = new List<string>();

        public ImportTests()
        {
            // Messages are compared with English texts, and the options are created only when no
            // earlier test in the run has set them.
            Txt.init(Language.English);
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
        }

        public void Dispose()
        {
            File.Delete(file);
            // The course folder under Storage.myCoursesPath is named after the course, as
            // CoursePath shows, and it is deleted with everything in it.
            string dir = Path.Combine(Storage.myCoursesPath, name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        string CoursePath { get { return Path.Combine(Storage.myCoursesPath, name, "course.smpak"); } }

        /// <summary>
        /// Searches nested containers too; indexing the first match throws when no control has that
        /// name, so a renamed control fails the test at once.
        /// </summary>
        static T Find<T>(Form form, string control) where T : Control
        {
            return (T)form.Controls.Find(control, true)[0];
        }

        /// <summary>
        /// Runs the call while a timer works the import dialogs it opens: the file is chosen and
        /// the import started, then the dialog closed; message boxes are recorded and closed.
        /// </summary>
        void Importing(Action call)
        {
            // Dialogs whose start button has already been clicked, so that a later tick on the
            // same dialog closes it instead of starting the import again.
            List<Form> started = new List<Form>();
            // A Windows Forms timer ticks on the UI thread, so it keeps running while call blocks
            // inside the modal dialogs it opens.
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        // Message boxes are found by type name and handled before anything else;
                        // each tick acts on one form only and returns, so the next tick sees the
                        // updated list of open forms.
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            shown.Add(LearnManagerTests.MessageText(open));
                            open.Close();
                            return;
                        }
                        if (!(open is ImportTxt || open is ImportSm2006Form)) continue;
                        // The text-import dialog starts with bOK and the XML-import dialog with
                        // bImport.
                        Button start = Find<Button>(open, open is ImportTxt ? "bOK" : "bImport");
                        if (!started.Contains(open))
                        {
                            started.Add(open);
                            // as the file dialog of the Browse button does
                            Find<TextBox>(open, "chosenFile").Text = file;
                            // The file is set on the text box directly rather than through Browse,
                            // so the button is enabled here as well.
                            start.Enabled = true;
                            // BeginInvoke queues the click to run after this tick returns, instead
                            // of running the import inside the timer handler.
                            open.BeginInvoke((Action)start.PerformClick);
                            return;
                        }
                        Button close = Find<Button>(open, "bCancel");
                        // On later ticks only the text-import dialog is closed, and only once its
                        // Cancel button is enabled; the XML dialog is left to close itself.
                        if (open is ImportTxt && close.Enabled)
                            open.BeginInvoke((Action)close.PerformClick);
                    }
                };
                timer.Start();
                call();
            }
        }

        /// <summary>Creates the course with the new-course dialog, importing the file.</summary>
        void NewCourse(NewCourseForm form, string import)
        {
            using (form)
            {
                form.Show();
                Find<TextBox>(form, "newName").Text = name;
                Find<CheckBox>(form, "cbImportPages").Checked = true;
                // The radio button named by import selects the format, "rbImportQA" or
                // "rbImportSm2006".
                Find<RadioButton>(form, import).Checked = true;
                // Create opens the import dialog, so the click runs under Importing, which works
                // that dialog.
                Importing(Find<Button>(form, "bCreate").PerformClick);
            }
        }

        /// <summary>
        /// Imports the file in the older XML format into a new course through the user's learning
        /// manager, as the main window hands it to the new-course dialog, and checks the course.
        /// </summary>
        void ImportSm2006(Action<MemoCourse> check)
        {
            // A unique login gives a fresh data folder, so the repetitions database below is
            // created from nothing.
            User user = new User() { login = "importer" + Guid.NewGuid().ToString("N") };
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            // Creates the user's repetitions database at the path just set, and it must succeed
            // before the manager is joined.
            Assert.Equal(DialogResult.OK, CourseConverter.convertAllCourses(user));
            using (PageHost page = new PageHost(new TreeCourseLearn()))
            using (LearnManager mgr = new LearnManager(new VisualizerEx(page), new LearningPlan(), new RepsGraph(), null))
            {
                // The navigation panel is attached before prepareLearning, in the same order the
                // other learning tests use.
                mgr.naviForm = new NaviControl(page, mgr);
                mgr.prepareLearning(user);
                NewCourse(new NewCourseForm(mgr), "rbImportSm2006");
                // The manager enumerates its subscribed courses; the imported course must be the
                // only one, and it is handed to check.
                check(Assert.Single(mgr));
            }
            SQLite.Close();
            Directory.Delete(user.dataPath, true);
        }

        /// <summary>
        /// Question, answer and template id are joined with "|" so that one assertion compares all
        /// three.
        /// </summary>
        static string Question(Storage storage, int page)
        {
            using (ItemBody body = new ItemBody(storage))
            {
                body.load(page);
                return body.question + "|" + body.answer + "|" + body.templateId;
            }
        }

        /// <summary>
        /// Page 1 of the new course serves as the chapter; its default template is 1, which
        /// imported pages without a T: line take.
        /// </summary>
        [Fact]
        public void QuestionsAndAnswersAreImportedIntoTheChapter()
        {
            using (Storage storage = Storage.create(name, true))
            using (Course course = new Course(null, storage))
            {
                course.title = name;
                course.defTemplateId = 1;
                using (ItemBody body = new ItemBody(storage))
                {
                    body.init(1, 1);
                    body.save();
                }
                ItemNode chapter = new ItemNode();
                chapter.Init();
                chapter.pageNum = 1;
                course.items.Nodes.Add(chapter);
                course.save();
                storage.closeArchive();
            }
            // There are three blocks. Extra blank lines make no empty page, two Q: lines are
            // joined with a line break, "&" is escaped, T: 2 sets the template, and the last block
            // counts even without a blank line after it.
            File.WriteAllText(file, "Q: What is the capital of France?\r\nA: Paris\r\n\r\n\r\nQ: Two and two?\r\nQ: (in words)\r\nA: four & no more\r\nT: 2\r\n\r\nQ: last one\r\nA: with no blank line after it");

            using (PageHost host = new PageHost())
            {
                Visualizer vis;
                using (CourseManager mgr = host.Open(CoursePath, out vis))
                {
                    Importing(mgr.editChapterImportQA);

                    Assert.Equal(new[] { "3 pages have been imported." }, shown);
                    ItemNodeList pages = mgr.course.items.FindNode(1).Nodes;
                    Assert.Equal(3, pages.Count);
                    Assert.Equal("Imported page 1", pages[0].name);
                    Assert.Equal("What is the capital of France?|Paris|1", Question(mgr.storage, pages[0].pageNum));
                    Assert.Equal("Two and two?<br />\n(in words)|four &amp; no more|2", Question(mgr.storage, pages[1].pageNum));
                    Assert.Equal("last one|with no blank line after it|1", Question(mgr.storage, pages[2].pageNum));
                }
            }
        }

        [Fact]
        public void AMalformedLineStopsTheImportIntoANewCourseWithItsNumber()
        {
            File.WriteAllText(file, "Q: first\nA: one\n\nQ: second\nanswer without its prefix\nA: two\n");
            NewCourse(new NewCourseForm(), "rbImportQA");

            Assert.Equal(new[] { Txt.get("import.error.q-a").Replace("{0}", "5"), Txt.get("import.error.general") }, shown);
            using (Storage storage = new Storage())
            {
                storage.openArchive(CoursePath);
                using (Course course = new Course(null, storage))
                {
                    Assert.True(course.load());
                    Assert.Equal(name, course.title);
                    Assert.Equal(1, course.items.countPages);
                    Assert.Equal("first|one|1", Question(storage, course.items.FirstNode.pageNum));
                }
                storage.closeArchive();
            }
        }

        /// <summary>
        /// The topic becomes a presentation page holding the two items below it. The tags are
        /// stripped from the cat question, both in the page name and in the stored question, and
        /// the status message counts all four pages even though Count says 3.
        /// </summary>
        [Fact]
        public void TheOlderXmlFormatMakesANewCourseWithItsTree()
        {
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<SuperMemoCollection>
  <Count>3</Count>
  <SyroTroElement>
    <ID>1</ID><Type>Topic</Type><Title>Animals</Title>
    <SyroTroElement>
      <ID>2</ID><Type>Item</Type>
      <Question><![CDATA[<b>cat</b>]]></Question><Answer>kot</Answer>
      <Interval>12</Interval><Repetitions>3</Repetitions><Lapses>1</Lapses>
      <LastRepetition>05.03.2026</LastRepetition><AFactor>2,5</AFactor><UFactor>1,8</UFactor>
    </SyroTroElement>
    <SyroTroElement>
      <ID>3</ID><Type>Item</Type><Question>dog</Question><Answer>pies</Answer>
    </SyroTroElement>
  </SyroTroElement>
  <SyroTroElement>
    <ID>4</ID><Type>Item</Type><Question>bird</Question><Answer>ptak</Answer>
  </SyroTroElement>
</SuperMemoCollection>");
            ImportSm2006(subscribed =>
            {
                Assert.Equal(CoursePath, subscribed.path);
                // The repetition history comes with the pages.
                MemoItemExerRepeatible cat = (MemoItemExerRepeatible)subscribed.GetMemoItem(2);
                Assert.Equal(new object[] { 12, (byte)3, (byte)1, 2.5f, 1.8f, DateInDays.toDays(new DateTime(2026, 3, 5)) },
                    new object[] { cat.newInterval, cat.repetitions, cat.lapses, cat.aFactor, cat.uFactor, cat.lastRepetition });
            });
            Assert.Equal(new[] { Txt.get("import.status.imported-qa").Replace("{0}", "4") }, shown);
            using (Storage storage = new Storage())
            {
                storage.openArchive(CoursePath);
                using (Course course = new Course(null, storage))
                {
                    Assert.True(course.load());
                    Assert.Equal(4, course.items.countPages);
                    ItemNode animals = course.items.FirstNode;
                    Assert.Equal("Animals", animals.name);
                    Assert.Equal(ITEM_TYPE.PRESENTATION, animals.type);
                    Assert.Equal(2, animals.Nodes.Count);
                    Assert.Equal(ITEM_TYPE.EXERCISE_REPEATIBLE, animals.FirstNode.type);
                    Assert.Equal("cat", animals.FirstNode.name);
                    Assert.Equal("cat|kot|1", Question(storage, animals.FirstNode.pageNum));
                    Assert.Equal("dog|pies|1", Question(storage, animals.LastNode.pageNum));
                    Assert.Equal("bird", course.items.LastNode.name);
                }
                storage.closeArchive();
            }
        }

        /// <summary>
        /// Dates are relative to today. Overdue was due today-10+5=today-5, "due today"
        /// today-3+3=today, and "later" today-2+10=next (today+8); the fourth item has no
        /// repetitions.
        /// </summary>
        [Fact]
        public void TheOlderXmlFormatsLearntItemsArePlannedOnTheirNextDatesAndTheOthersStayNew()
        {
            DateTime today = DateInDays.todayDate, next = today.AddDays(8);
            string item = "<SyroTroElement><Type>Item</Type><Question>{0}</Question><Answer>a</Answer>{1}</SyroTroElement>";
            string learnt = "<Interval>{0}</Interval><Repetitions>2</Repetitions><LastRepetition>{1:dd.MM.yyyy}</LastRepetition>";
            File.WriteAllText(file, "<SuperMemoCollection>"
                + string.Format(item, "overdue", string.Format(learnt, 5, today.AddDays(-10)))
                + string.Format(item, "due today", string.Format(learnt, 3, today.AddDays(-3)))
                + string.Format(item, "later", string.Format(learnt, 10, next.AddDays(-10)))
                + string.Format(item, "new", "") + "</SuperMemoCollection>");
            ImportSm2006(course =>
            {
                // today's repetitions, the latest due first; the page without repetitions is new
                Assert.Equal(new[] { 2, 1 }, course.repsGet());
                Assert.Equal(new[] { 4 }, course.newGet());
                RepsTable reps = new RepsTable(next.Year, next.Month);
                course.QueryRepetitions(reps);
                // Only "later" falls due on the day next, counted in next's month.
                Assert.Equal(1, reps.days[next.Day - 1]);
            });
        }
    }
}
