/*
 * Drives the course dialogs of the editor and the learner through their Windows Forms controls,
 * finding each control by name and checking the form's state and what it leaves on disk or in the
 * learning manager. Each test gets a fresh course name. The constructor loads texts and options
 * through CourseTests.Init, and Dispose deletes the course folder with that name, so any test that
 * calls newCourse is cleaned up. The class is also an ICourseList: the installed-courses dialog
 * reads the three made-up entries from getInstalledCourses, and its subscribe calls are recorded
 * in the subscribed list. Editing tests open the archive in a PageHost, which also fills the vis
 * field that the preview dialogs use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms;
using DORDANOR.forms.glossary;
using DORDANOR.forms.settings;
using DORDANOR.data.course.glossary;
using DORDANOR.visualize;
using Xunit;
using static DORDANOR.Tests.UserFormsTests;

namespace DORDANOR.Tests
{
    public class CourseDialogsTests : IDisposable, ICourseList
    {
        /// <summary>
        /// Eight hex characters from a new GUID keep runs from colliding in the shared my-courses
        /// folder. The name stays well over three characters, so the new-course dialog accepts it.
        /// </summary>
        readonly string name = "Dialogs" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Filled only by the two subscribe methods below, with the path each call receives. It
        /// stays empty unless a dialog subscribes through this object.
        /// </summary>
        readonly List<string> subscribed = new List<string>();

        public CourseDialogsTests()
        {
            CourseTests.Init();
        }

        public void Dispose()
        {
            CourseTests.Remove(name);
        }

        /// <summary>
        /// The true argument searches nested containers too. When no control has that name,
        /// indexing the empty result throws, so the test fails at the lookup and not later on a
        /// null.
        /// </summary>
        static T Find<T>(Form form, string control) where T : Control
        {
            return (T)form.Controls.Find(control, true)[0];
        }

        // The course made by the new-course dialog, as the New button of the installed-courses
        // dialog makes it; returns the course archive.
        string newCourse()
        {
            using (NewCourseForm form = new NewCourseForm())
            {
                form.Show();
                Type(form, "newName", name);
                Assert.Empty(Click(form, "bCreate"));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The archive sits in the folder the dialog reports in path, under the fixed name
                // course.smpak. CourseTests.Create uses the same name.
                return Path.Combine(form.path, "course.smpak");
            }
        }

        [Fact]
        public void NewCourseNeedsANameOfThreeCharactersThatIsAFileName()
        {
            using (NewCourseForm form = new NewCourseForm())
            {
                form.Show();
                // Two characters is one short of the minimum, so the button stays disabled and no
                // error text is produced.
                Type(form, "newName", "ab");
                Assert.False(Find<Button>(form, "bCreate").Enabled);
                // A slash and a leading dot pass the length check, but clicking reports the
                // invalid-name text. path stays null, so no folder was chosen.
                foreach (string bad in new[] { "a/b" + name, "." + name })
                {
                    Type(form, "newName", bad);
                    Assert.Contains(Txt.get("newcourse.error.invalid-name"), Click(form, "bCreate"));
                    Assert.Null(form.path);
                }
            }

            // Creates the course for real, then opens it straight from the archive to check the
            // dialog's defaults: the typed name as the title, template 1 and a single page.
            string archive = newCourse();
            using (Storage storage = new Storage())
            {
                storage.openArchive(archive);
                using (Course course = new Course(null, storage))
                {
                    Assert.True(course.load());
                    Assert.Equal(name, course.title);
                    Assert.Equal(1, course.defTemplateId);
                    Assert.Equal(1, course.items.countPages);
                }
                storage.closeArchive();
            }

            // A second dialog with the same name finds the course folder already there. It returns
            // the already-exists text and leaves DialogResult at None, so the dialog stays open.
            using (NewCourseForm again = new NewCourseForm())
            {
                again.Show();
                Type(again, "newName", name);
                Assert.Contains(Txt.get("course.error.alreadyexists"), Click(again, "bCreate"));
                Assert.Equal(DialogResult.None, again.DialogResult);
            }
        }

        [Fact]
        public void InstalledCoursesThatAreTickedAreSubscribed()
        {
            string archive = newCourse();
            // Passing this as the course list means the dialog sees the entries built in
            // getInstalledCourses and subscribes through this class.
            using (InstalledCourseForm form = new InstalledCourseForm(this, null))
            {
                form.Show();
                CheckedListBox courses = Find<CheckedListBox>(form, "courses");
                // Two of the three entries are listed, so list indexes differ from indexes into
                // installed. IndexOf finds each entry by its object instead.
                Assert.Equal(2, courses.Items.Count);
                // OK stays disabled until a course is ticked.
                Assert.False(Find<Button>(form, "bOK").Enabled);
                courses.SetItemChecked(courses.Items.IndexOf(installed[0]), true);
                // The one elsewhere asks for its disk until the user gives up.
                courses.SetItemChecked(courses.Items.IndexOf(installed[2]), true);
                Find<Button>(form, "bOK").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // ProcessResult acts on the ticked courses after the dialog has closed. Answering
                // gives Cancel to the disk prompt for the Elsewhere entry, so only the new course
                // is subscribed.
                LearnManagerTests.Answering(DialogResult.Cancel, form.ProcessResult);
            }
            // The recorded path is the archive inside the course folder, the same string newCourse
            // returned.
            Assert.Equal(new[] { archive }, subscribed);
        }

        // The Open button of the installed-courses dialog hands the chosen file to the learning
        // manager with no name: a course archive from any folder is subscribed under its own
        // title, and only once.
        [Fact]
        public void ACourseFileOpenedFromAnotherFolderIsSubscribedOnceUnderItsTitle()
        {
            // The course folder is moved to a sibling of the my-courses folder, named after the
            // course. The archive is then outside the installed folder, and Dispose's Remove no
            // longer finds it.
            string folder = Path.Combine(Path.GetDirectoryName(Storage.myCoursesPath), name);
            string file = Path.Combine(folder, "course.smpak");
            Directory.Move(Path.GetDirectoryName(newCourse()), folder);
            try
            {
                using (LearnManagerTests learn = new LearnManagerTests())
                {
                    learn.Start(null);
                    ICourseList list = learn.mgr;
                    list.subscribe(file, null);
                    // If the file was not subscribed, Array.Find returns null and the next line
                    // fails with NullReferenceException.
                    LearnManager.CoursePath added = Array.Find(list.getSubscribedCourses(), c => c.path == file);
                    Assert.Equal(name, added.name);

                    string shown = null;
                    // Subscribing the same file again shows a message box. The handler keeps its
                    // text and closes it so the call can return.
                    LearnManagerTests.Answering("MessageBoxForm", box =>
                    {
                        shown = LearnManagerTests.MessageText(box);
                        box.Close();
                    }, () => list.subscribe(file, null));
                    Assert.Equal(Txt.get("learn.error.already-subscribed"), shown);
                    Assert.Equal(2, list.getSubscribedCourses().Length);
                }
            }
            finally
            {
                // Dispose only looks in the my-courses folder, so the moved folder is deleted
                // here, even when an assertion has failed.
                Directory.Delete(folder, true);
            }
        }

        // The courses the installed-courses dialog lists: the new one, another without a folder
        // that is not listed, and one whose file is elsewhere.
        LearnManager.CoursePath[] installed;
        /// <summary>
        /// The argument is ignored and every call builds the same three entries. They are stored in
        /// installed so the test can tick them by object.
        /// </summary>
        public LearnManager.CoursePath[] getInstalledCourses(bool subscribed)
        {
            installed = new[] {
                new LearnManager.CoursePath { name = name, path = Path.Combine(Storage.myCoursesPath, name) },
                new LearnManager.CoursePath { name = "No folder" },
                new LearnManager.CoursePath { name = "Elsewhere", path = "/nonexistent" } };
            return installed;
        }
        /// <summary>
        /// The dialog tests need only the installed courses and subscribe. The other members return
        /// null or do nothing.
        /// </summary>
        public LearnManager.CoursePath[] getSubscribedCourses() { return null; }
        public void subscribe(string fullPath, string courseName) { subscribed.Add(fullPath); }
        /// <summary>
        /// Both overloads record only the path and ignore the name and the update flag.
        /// </summary>
        public void subscribe(string fullPath, string courseName, bool checkForUpdate) { subscribed.Add(fullPath); }
        public MemoCourse getMemoCourseByGuid(string guid) { return null; }
        public string selectCourseFromList() { return null; }
        public void closeCourse() { }

        /// <summary>
        /// Set through host.Open's out parameter. The preview tests use the visualizer of the
        /// course opened last.
        /// </summary>
        Visualizer vis;

        CourseManager open(PageHost host, string archive)
        {
            return host.Open(archive, out vis);
        }

        [Fact]
        public void PropertiesAreSavedAndShownAgain()
        {
            string archive = newCourse();
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            {
                using (PropertiesForm form = new PropertiesForm())
                {
                    form.init(mgr, true);
                    form.Show();
                    Type(form, "CourseName", name + " renamed");
                    Type(form, "CourseAuthors", "Ann Author");
                    TextBox description = Find<TextBox>(form, "CourseDescription");
                    // The description is set while it has focus, and focus then moves to OK before
                    // the click, the order a user's typing would take.
                    form.Activate();
                    description.Focus();
                    description.Text = "About the course";
                    Find<Button>(form, "bOK").Focus();
                    Assert.Empty(Click(form, "bOK"));
                    // The course name was changed, and after OK the form reports that a rename is
                    // needed.
                    Assert.True(form.renameRequired);
                }
            }
            // A second host and manager reopen the archive, so the fields below are read from what
            // was saved and not from the first form.
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            using (PropertiesForm form = new PropertiesForm())
            {
                form.init(mgr, false);
                Assert.Equal(name + " renamed", Find<TextBox>(form, "CourseName").Text);
                Assert.Equal("Ann Author", Find<TextBox>(form, "CourseAuthors").Text);
                Assert.Equal("About the course", Find<TextBox>(form, "CourseDescription").Text);
                // The pages box shows the page count, "1" for the new course's single page.
                Assert.Equal("1", Find<TextBox>(form, "pages").Text);
            }
        }

        [Fact]
        public void SettingsKeepTheirRangesAndAreWrittenBackOnOK()
        {
            // A learning course reads its queries from the user's database.
            string db = Path.GetTempFileName();
            // Closing first drops any connection still open on an earlier path. The tables are
            // then created in the new temporary file before the form reads the course's queries.
            data.database.SQLite.Close();
            data.database.SQLite.Path = db;
            data.database.DbSchema.checkAndUpdateTables(true);
            // requestedFI 50 and newItemsDaily 5000 are values the form's controls do not show as
            // they are, and the course file does not exist.
            MemoCourse mc = new MemoCourse() { title = name, path = "/nonexistent/course.smpak", requestedFI = 50 };
            mc.newItemsDaily = 5000;
            using (SettingsForm form = new SettingsForm(mc))
            {
                form.Show();
                NumericUpDown daily = Find<NumericUpDown>(form, "DailyBurden");
                NumericUpDown fi = Find<NumericUpDown>(form, "ForgettingIndex");
                // The stored 5000 and 50 both appear as 10, so neither out-of-range value reaches
                // the controls.
                Assert.Equal(10, daily.Value);
                Assert.Equal(10, fi.Value);
                // The course file at /nonexistent is missing, so the not-found panel is shown.
                Assert.True(Find<Panel>(form, "panelNotFound").Visible);

                daily.Value = 25;
                // The forgetting index control takes a fraction.
                fi.Value = 12.5m;
                Find<Button>(form, "bOK").PerformClick();
                Assert.True(form.refetch);
            }
            Assert.Equal(25, mc.newItemsDaily);
            // 12.5m comes back as the float 12.5f, which holds the value exactly.
            Assert.Equal(12.5f, mc.requestedFI);
            // The connection is closed before the file is deleted, so the file is not held open.
            data.database.SQLite.Close();
            File.Delete(db);
        }

        // The start page's Change link opens a course's settings; their buttons close the dialog
        // for the learning manager to act: Unsubscribe asks first, then drops the course.
        [Fact]
        public void SettingsUnsubscribeButtonDropsTheCourseOnceConfirmed()
        {
            using (LearnManagerTests learn = new LearnManagerTests())
            {
                learn.Start(null, "<p>question</p>");
                ICourseList list = learn.mgr;
                // The action opens the settings for the first subscribed course. The handler
                // clicks Unsubscribe, and if that leaves DialogResult at None it closes the form
                // so the call returns. The inner Answering confirms the prompt that follows with
                // Yes.
                LearnManagerTests.Answering("SettingsForm", form =>
                {
                    Find<Button>(form, "bUnsubscribe").PerformClick();
                    if (form.DialogResult == DialogResult.None) form.Close();
                },
                    () => LearnManagerTests.Answering("RequestDelayedForm", request => request.DialogResult = DialogResult.Yes,
                        () => new BrowserBridge(learn.vis, learn.mgr).ShowSettings(list.getSubscribedCourses()[0].guid)));
                // Once confirmed, the course is dropped and the subscribed list is empty.
                Assert.Empty(list.getSubscribedCourses());
            }
        }

        [Fact]
        public void TemplateDialogShowsTheRenderedTemplateAndChangesThePageType()
        {
            string archive = newCourse();
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            using (SelectTemplateForm form = new SelectTemplateForm(mgr))
            {
                form.Show();
                ListView list = Find<ListView>(form, "tmplList");
                Assert.NotEmpty(list.Items);
                // Selecting a template renders its preview to a file. The picture box's
                // ImageLocation points at that file.
                list.Items[0].Selected = true;
                Assert.True(File.Exists(Find<PictureBox>(form, "tmplBox").ImageLocation));

                Find<RadioButton>(form, "typePresentation").Checked = true;
                Find<Button>(form, "bOK").PerformClick();
                Assert.Equal(ITEM_TYPE.PRESENTATION, form.newType);
                // Each list item's Tag holds its template id as an int.
                Assert.Equal((int)list.Items[0].Tag, form.newTemplateId);

                // The form only returns the choice. The test applies it by setting the page's
                // template and calling editChangeItemType.
                mgr.itemBody.templateId = form.newTemplateId;
                mgr.editChangeItemType(form.newType, form.newChapter);
                // Page 1 is the new course's only page.
                Assert.Equal(ITEM_TYPE.PRESENTATION, mgr.course.items.FindNode(1).type);
            }
        }

        // Without a page the template is drawn with the family's own image in its area.
        [Fact]
        public void TemplateWithoutAPageShowsTheFamilyImage()
        {
            string archive = newCourse();
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            {
                // A solid red 128×88 bitmap is copied into the course's images folder and then
                // deleted from the temp folder.
                string png = Path.Combine(Path.GetTempPath(), name + ".png");
                using (System.Drawing.Bitmap red = new System.Drawing.Bitmap(128, 88))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(red)) g.Clear(System.Drawing.Color.Red);
                    red.Save(png);
                }
                mgr.storage.copyFile(png, "images/red.png");
                File.Delete(png);
                // The image is registered under its file name at 512 resolution and set as the
                // GFX1 area image of the first defined template's family.
                data.course.images.ImageFile image = mgr.course.images.createImageFile(0);
                image.setFileName(visualize.helpers.RESOLUTION.RES_512, "red.png");
                data.template.TemplateMember tmpl = mgr.course.templates.family.selectFirstDefined();
                tmpl.family.setGfx(data.template.areas.AREATYPE.GFX1, new ItemImage { id = image.id });

                string bg = null;
                // Answering dismisses with OK any dialog that rendering shows. render returns a
                // file name relative to the storage's temp path.
                LearnManagerTests.Answering(DialogResult.OK, () => bg = new visualize.helpers.BackgroundRenderer(
                    null, tmpl, mgr.storage, mgr.course.images, visualize.helpers.RESOLUTION.RES_512).render());
                int reds = 0;
                using (System.Drawing.Bitmap drawn = new System.Drawing.Bitmap(Path.Combine(mgr.storage.tempPath, bg)))
                    for (int x = 0; x < drawn.Width; x++)
                        for (int y = 0; y < drawn.Height; y++)
                        {
                            System.Drawing.Color c = drawn.GetPixel(x, y);
                            if (c.R > 200 && c.G < 60 && c.B < 60) reds++;
                        }
                // Counts strongly red pixels, which must number from half to all of the source's
                // 128×88 = 11,264, that is, 5,632 to 11,264.
                Assert.InRange(reds, 128 * 88 / 2, 128 * 88);
            }
        }

        [Fact]
        public void PagePreviewShowsAnotherPageAndGivesTheOpenPageBack()
        {
            string archive = newCourse();
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            {
                // Adds and saves a second page, keeps its number, then goes back to page 1, so the
                // preview shows a page other than the open one.
                mgr.editNewAdd();
                mgr.itemBody.question = "<p>second page</p>";
                mgr.itemBody.save();
                int second = mgr.itemBody.pageNum;
                mgr.goTo(1);

                using (PreviewPageForm form = new PreviewPageForm(vis, second))
                {
                    form.Show();
                    // WebBrowser is reached through the IVisualizerHost interface the form
                    // implements.
                    AxSHDocVw.AxWebBrowser web = ((visualize.interfaces.IVisualizerHost)form).WebBrowser;
                    Assert.Contains("second page", ((mshtml.IHTMLDocument3)web.Document).getElementById("question").innerText);
                    form.Close();
                }
                // After the preview closes, the manager is still on page 1.
                Assert.Equal(1, mgr.itemBody.pageNum);
            }
        }
        // A page's click on an image opens the preview through the page's window.external: the
        // window fits the image, and one larger than the screen is shown at a whole fraction.
        [Fact]
        public void ImagePreviewFitsTheImageAndShrinksOneLargerThanTheScreen()
        {
            string archive = newCourse();
            System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            {
                System.Drawing.Size[] shown = new System.Drawing.Size[2];
                // 120 pixels fits on screen. The second image is 20 pixels short of twice the
                // screen width.
                int[] widths = { 120, 2 * screen.Width - 20 };
                for (int i = 0; i < 2; i++)
                {
                    using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(widths[i], 80))
                    using (Stream os = mgr.storage.getOutputStream("media/image" + i + ".png"))
                        image.Save(os, System.Drawing.Imaging.ImageFormat.Png);
                    // n gives the handler its own copy of the loop index.
                    int n = i;
                    LearnManagerTests.Answering("PreviewGfxForm", form => { shown[n] = form.ClientSize; form.Close(); },
                        () => new BrowserBridge(vis).PreviewImage("image" + i + ".png"));
                }
                Assert.Equal(new System.Drawing.Size(120, 80), shown[0]);
                // For a 1920-wide screen, the second image is 3,820×80. Shown at half size, that
                // is 1,910×40, which is screen.Width − 10 by 40.
                Assert.Equal(new System.Drawing.Size(screen.Width - 10, 40), shown[1]);
            }
        }

        [Fact]
        public void GlossaryFindsATypedPhraseAndShowsItsTranslation()
        {
            string archive = newCourse();
            using (Storage storage = new Storage())
            {
                storage.openArchive(archive);
                // Two English-to-Polish entries are added, then the direction is switched and one
                // reverse entry is added. All of them are saved and the archive is closed before
                // the glossary is reopened through a CourseManager.
                Glossary glossary = new Glossary(storage, Language.English, Language.Polish);
                glossary.Add(new Phrase { id = 1, key = "apple", value = "jablko" });
                glossary.Add(new Phrase { id = 2, key = "pear", value = "gruszka" });
                glossary.Direction = Glossary.DIRECTION.LANG2_LANG1;
                glossary.Add(new Phrase { id = 3, key = "jablko", value = "apple" });
                glossary.save();
                storage.closeArchive();
            }
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, archive))
            using (GlossaryForm form = new GlossaryForm(mgr.course.glossary, mgr.storage))
            {
                form.Show();
                // Typing "pe" selects the entry at index 1, "pear", which follows "apple".
                Type(form, "phrase", "pe");
                ListView list = Find<ListView>(form, "listView");
                Assert.Equal(1, list.SelectedIndices[0]);
                Assert.Equal("pear", list.Items[1].Text);
                // The second direction lists its own entries.
                Find<RadioButton>(form, "lang2").Checked = true;
                Type(form, "phrase", "ja");
                // The second direction holds only the one reverse entry, so the virtual list has a
                // single row.
                Assert.Equal(1, list.VirtualListSize);
                Assert.Equal("jablko", list.Items[list.SelectedIndices[0]].Text);
            }
        }
    }
}
