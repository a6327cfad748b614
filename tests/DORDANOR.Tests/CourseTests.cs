/*
 * Builds courses directly through Storage, Course and ItemBody and checks that pages, bodies and
 * the glossary come back from the archive, and that editor operations such as undo, type changes
 * and paste act on them. Create writes one page body per question, adds a node for each page, lets
 * an optional build callback change the course, then saves and closes. The other tests reopen the
 * archive path it returns. Init and Remove are static so CourseDialogsTests can share them. Each
 * instance uses a name made from a new GUID, and Dispose deletes that course folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.registry;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    public class CourseTests : IDisposable
    {
        /// <summary>
        /// The full 32-character GUID makes the course folder unique to this test.
        /// </summary>
        readonly string name = "Course" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Set by create to the archive path, and reopened by each test.
        /// </summary>
        string path;

        public CourseTests()
        {
            Init();
        }

        public void Dispose()
        {
            Remove(name);
        }

        // The texts and options that the program loads before a course is opened.
        internal static void Init()
        {
            Txt.init(Language.English);
            // Options are set only when missing, so later calls keep the ones already loaded.
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
        }

        // The course made under the given name is deleted with its folder.
        internal static void Remove(string name)
        {
            string dir = Path.Combine(Storage.myCoursesPath, name);
            // The existence check lets tests that never made the course, or that moved it away,
            // dispose without error.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        // Creates a course from the built-in templates as the new-course dialog does: a first
        // page with the given question, saved into the course's override folder.
        void create(string question)
        {
            path = Create(name, question);
        }

        // The archive path of the course made under the given name.
        internal static string Create(string name, string question)
        {
            return Create(name, null, question);
        }

        // A course of a page for each question; build, when given, changes the course before it
        // is saved.
        internal static string Create(string name, Action<Course, Storage> build, params string[] questions)
        {
            string path;
            using (Storage storage = Storage.create(name, true))
            using (Course course = new Course(null, storage))
            {
                // The path is taken from openedPath while the archive is still open.
                path = Path.Combine(storage.openedPath, "course.smpak");
                course.title = name;
                course.defTemplateId = 1;
                foreach (string question in questions)
                    using (ItemBody body = new ItemBody(storage))
                    {
                        // countPages + 1 numbers the new page after those already in the course,
                        // so one question gives page 1.
                        body.init(course.items.countPages + 1, course.defTemplateId);
                        body.question = question;
                        body.save();
                        ItemNode node = new ItemNode();
                        node.Init();
                        // The node points to its body by page number.
                        node.pageNum = body.pageNum;
                        course.items.Nodes.Add(node);
                    }
                // build runs after the pages are added and before the save, so whatever it changes
                // is saved.
                if (build != null) build(course, storage);
                course.save();
                storage.closeArchive();
            }
            return path;
        }

        [Fact]
        public void NewCourseIsSavedAndReadBackWithItsPageAndAnEditedBody()
        {
            create("<p>first</p>");

            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (Course course = new Course(null, storage))
                {
                    Assert.True(course.load());
                    Assert.Equal(name, course.title);
                    Assert.Equal(1, course.items.countPages);
                    using (ItemBody body = new ItemBody(storage))
                    {
                        // The body is loaded by the first node's page number.
                        body.load(course.items.FirstNode.pageNum);
                        Assert.Equal("<p>first</p>", body.question);
                        body.question = "<p>edited</p>";
                        body.save();
                    }
                }
                storage.closeArchive();
            }

            // The edited body is written as a file in the override folder next to the archive.
            // Reopening the archive reads the edited text.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(path), "override", ItemBody.getXmlName(1))));
            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (ItemBody body = new ItemBody(storage))
                {
                    body.load(1);
                    Assert.Equal("<p>edited</p>", body.question);
                }
                storage.closeArchive();
            }
        }

        [Fact]
        public void FindTextGivesThePagesThatHoldIt()
        {
            // The page also holds a crossword, yet the search still finds a single page.
            create("<p>Where is the library?</p><crossword width=\"3\" height=\"1\"><cw-phrase x=\"0\" y=\"0\"><cw-value>CAT</cw-value></cw-phrase></crossword>");
            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (Course course = new Course(null, storage))
                {
                    course.load();
                    // With every flag false, upper-case LIBRARY matches "library" on page 1 only.
                    // Setting the first flag finds nothing, and so does "lib" with the third flag
                    // set.
                    List<Found> found = course.findText("LIBRARY", false, false, false, false);
                    Assert.Single(found);
                    Assert.Equal(1, found[0].pageId);
                    Assert.Empty(course.findText("LIBRARY", true, false, false, false));
                    Assert.Empty(course.findText("lib", false, false, true, false));
                }
                storage.closeArchive();
            }
        }

        // The course opened for editing in a visualizer, as the main window opens it.
        Visualizer vis;

        CourseManager open(PageHost host)
        {
            return host.Open(path, out vis);
        }

        [Fact]
        public void PageIsRenderedFromTheDefaultTemplate()
        {
            create("<p>Where is the library?</p>");
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host))
            {
                vis.render();
                // The family id matches the default template id 1 that create stored.
                Assert.Equal(1, mgr.course.templates.family.id);
                string page = ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerText;
                Assert.Contains("Where is the library?", page);
                Assert.NotNull(((mshtml.IHTMLDocument3)vis.doc).getElementById(AreaIdOf(data.template.areas.AREATYPE.PRIMARY)));
            }
        }

        static string AreaIdOf(data.template.areas.AREATYPE area)
        {
            return data.template.areas.AreaType.getAreaIdFromType(area);
        }

        [Fact]
        public void AddedPageIsUndoneAndRedone()
        {
            create("<p>one</p>");
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host))
            {
                mgr.editNewAdd();
                // Each of undo and redo moves the page count by one.
                Assert.Equal(2, mgr.course.items.countPages);

                mgr.itemUndo();
                Assert.Equal(1, mgr.course.items.countPages);

                mgr.itemRedo();
                Assert.Equal(2, mgr.course.items.countPages);
            }
        }

        [Fact]
        public void ChangedPageTypeIsUndone()
        {
            create("<p>one</p>");
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host))
            {
                mgr.editChangeItemType(ITEM_TYPE.PRESENTATION, false);
                Assert.Equal(ITEM_TYPE.PRESENTATION, mgr.course.items.FindNode(1).type);

                mgr.itemUndo();
                // A page made by create is EXERCISE_REPEATIBLE, and undo restores that type.
                Assert.Equal(ITEM_TYPE.EXERCISE_REPEATIBLE, mgr.course.items.FindNode(1).type);
            }
        }
    
        [Fact]
        public void CopiedPageIsPastedAsANewPageWithTheSameContent()
        {
            create("<p>copied</p>");
            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (Course course = new Course(null, storage))
                {
                    course.load();
                    data.clipboard.ClipboardManager clipboard = new data.clipboard.ClipboardManager(course, storage);
                    clipboard.CopyPagesToSystemClipboard(course.items.FirstNode);
                    // Pasting onto the first node adds a page. Afterwards the first node is the
                    // pasted one, with a new page number but the same question.
                    clipboard.PastePagesFromSystemClipboard(course.items.FirstNode);

                    Assert.Equal(2, course.items.countPages);
                    ItemNode pasted = course.items.FirstNode;
                    Assert.NotEqual(1, pasted.pageNum);
                    using (ItemBody body = new ItemBody(storage))
                    {
                        body.load(pasted.pageNum);
                        Assert.Equal("<p>copied</p>", body.question);
                    }
                }
                storage.closeArchive();
            }
        }
    
        [Fact]
        public void GlossarySavedWithTheCourseIsReadBackAndSought()
        {
            create("<p>one</p>");
            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (Course course = new Course(null, storage))
                {
                    course.load();
                    // A new course has no glossary until one is saved.
                    Assert.False(course.isGlossary);
                    data.course.glossary.Glossary glossary = course.glossary;
                    foreach (string key in new[] { "zebra", "apple", "mango" })
                        glossary.Add(new data.course.glossary.Phrase() { key = key, value = "<b>" + key + "</b>" });
                    // Sorting before the save orders the entries apple, mango, zebra in the
                    // archive.
                    glossary.Sort();
                    glossary.save();
                }
                storage.closeArchive();
            }

            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                using (Course course = new Course(null, storage))
                {
                    course.load();
                    Assert.True(course.isGlossary);
                    data.course.glossary.Glossary glossary = course.glossary;
                    Assert.Equal(3, glossary.Count);
                    // Seek on the reopened glossary finds an entry from a prefix, here "man" for
                    // mango.
                    Assert.Equal("mango", glossary[glossary.Seek("man")].key);
                    Assert.Equal("<b>zebra</b>", glossary[glossary.Seek("zebra")].value);
                }
                storage.closeArchive();
            }
        }
    }
}
