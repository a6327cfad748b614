using System;
using System.Linq;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.items;
using DORDANOR.forms;
using DORDANOR.forms.note;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// The course editing commands of the Item menu that LearnManagerTests leaves out, through
    /// the learning manager of LearnManagerTests in edit mode.
    /// </summary>
    public class EditingTests : IDisposable
    {
        readonly LearnManagerTests t = new LearnManagerTests();

        public void Dispose()
        {
            t.Dispose();
        }

        // The course tree as page numbers, a chapter's pages in brackets: "1 2(3)".
        static string Tree(ItemNode parent)
        {
            return string.Join(" ", parent.Nodes.Select(node =>
                node.pageNum + (node.Nodes.Count > 0 ? "(" + Tree(node) + ")" : "")));
        }

        void GoTo(int page)
        {
            t.mgr.goTo(page);
            for (int i = 0; i < 100 && t.mgr.itemNode.pageNum != page; i++)
            {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }
        }

        [Fact]
        public void PagesAreInsertedRenamedMovedByChapterFoundBackwardsAndReachedByNumber()
        {
            // Page 2 is a chapter holding pages 3 and 4.
            t.Start((course, storage) =>
            {
                for (int i = 0; i < 2; i++)
                {
                    ItemNode page = (ItemNode)course.items.Nodes[2];
                    course.items.Nodes.Remove(page);
                    ((ItemNode)course.items.Nodes[1]).Nodes.Add(page);
                }
            }, "<p>alpha</p>", "<p>beta</p>", "<p>gamma beta</p>", "<p>delta</p>");
            t.mgr.startLearn();
            t.mgr.startEdit();
            Assert.Equal("1 2(3 4)", Tree(t.mgr.course.items));

            GoTo(1);
            t.mgr.editNewInsert();
            Assert.Equal("5 1 2(3 4)", Tree(t.mgr.course.items));
            GoTo(5);
            LearnManagerTests.Answering("EditLabelForm", label =>
            {
                ((EditLabelForm)label).Label.Text = "inserted";
                label.DialogResult = DialogResult.OK;
            }, t.mgr.editRename);
            Assert.Equal("inserted", t.mgr.course.items.FindNode(5).name);

            // A chapter's pages are copied, then cut, and pasted before the current page.
            GoTo(2);
            t.mgr.editChapterCopy();
            GoTo(5);
            t.mgr.editPaste();
            Assert.Equal("6 7 5 1 2(3 4)", Tree(t.mgr.course.items));
            Assert.Equal(5, t.mgr.TreeCourse.Nodes.Count);
            GoTo(2);
            t.mgr.editChapterCut();
            GoTo(1);
            t.mgr.editPaste();
            Assert.Equal("6 7 5 3 4 1 2", Tree(t.mgr.course.items));

            // From a page without a hit the walk backwards starts at the last hit; the closed
            // list comes back.
            GoTo(1);
            LearnManagerTests.Answering("FindItemForm", find =>
            {
                find.Controls.Find("tText", true)[0].Text = "beta";
                ((Button)find.Controls.Find("bOK", true)[0]).PerformClick();
            }, t.mgr.Find);
            Form list = Application.OpenForms.Cast<Form>().Single(form => form.GetType().Name == "ItemListForm");
            t.mgr.FindPrev();
            GoTo(t.mgr.TreeCourse.SelectedPageNum);
            Assert.Equal(2, t.mgr.itemNode.pageNum);
            t.mgr.FindPrev();
            GoTo(t.mgr.TreeCourse.SelectedPageNum);
            Assert.Equal(3, t.mgr.itemNode.pageNum);
            list.Hide();
            t.mgr.FoundList();
            Assert.True(list.Visible);

            // Go to page, in edit mode and in learning (an untouched page is learnt as new).
            Assert.True(t.mgr.gotoPage(1));
            Assert.Contains("alpha", t.mgr.itemBody.question);
            Assert.False(t.mgr.gotoPage(99));
            t.mgr.stopEdit();
            Assert.True(t.mgr.gotoPage(3));
            Assert.Equal(LearnManager.STAGE.NEW_MATERIAL, t.mgr.stage);
            Assert.Contains("gamma", t.mgr.itemBody.question);
        }

        [Fact]
        public void ADeletedChapterTakesTheBodiesOfAllItsPagesWithIt()
        {
            // Page 2 is a chapter holding the chapter 3 (with page 4) and the pages 5 and 6.
            t.Start((course, storage) =>
            {
                ItemNode chapter = (ItemNode)course.items.Nodes[1];
                for (int i = 0; i < 4; i++)
                {
                    ItemNode page = (ItemNode)course.items.Nodes[2];
                    course.items.Nodes.Remove(page);
                    (i == 1 ? (ItemNode)chapter.Nodes[0] : chapter).Nodes.Add(page);
                }
            }, "<p>a</p>", "<p>b</p>", "<p>c</p>", "<p>d</p>", "<p>e</p>", "<p>f</p>");
            t.mgr.startLearn();
            t.mgr.startEdit();
            Assert.Equal("1 2(3(4) 5 6)", Tree(t.mgr.course.items));

            GoTo(2);
            LearnManagerTests.Answering(DialogResult.Yes, t.mgr.editDelete);
            Assert.Equal("1", Tree(t.mgr.course.items));
            for (int page = 2; page <= 6; page++)
                Assert.False(t.mgr.storage.fileExists(ItemBody.getXmlName(page)), "page " + page);

            // Undo writes the chapter back with its pages.
            t.mgr.itemUndo();
            Assert.Equal("1 2(3(4) 5 6)", Tree(t.mgr.course.items));
            using (ItemBody body = new ItemBody(t.mgr.storage))
            {
                body.load(4);
                Assert.Contains("d", body.question);
            }
        }

        [Fact]
        public void APageNoteIsShownEditedSavedAndReopenedWithItsPage()
        {
            t.Start(null, "<p>first</p>", "<p>second</p>");
            t.mgr.startLearn();
            MemoItem first = t.mgr.memoItem, second = t.mgr.memoCourse.GetMemoItem(2);
            using (NoteForm note = new NoteForm((Form)t.vis.host))
            {
                TextBox text = (TextBox)note.Controls.Find("tText", true)[0];
                bool closed = false;
                note.OnNoteClose += () => closed = true;

                // The Note button shows an empty note; its close button hides and stores it.
                note.ShowNote(first, true);
                Assert.True(note.Visible);
                text.Text = "  remember  ";
                note.Close();
                Assert.True(closed);
                Assert.False(note.Visible);
                Assert.Equal("remember", NoteManager.Load(first.courseId, first.pageNum).Text);

                // Each page shown gets its own note; a closed note waits for the button, an open
                // one comes back with its page.
                note.ShowNote(second, false);
                Assert.False(note.Visible);
                Assert.Equal("", text.Text);
                note.ShowNote(first, false);
                Assert.False(note.Visible);
                note.ShowNote(first, true);
                Assert.Equal("remember", text.Text);
                note.ShowNote(second, false);
                note.ShowNote(first, false);
                Assert.True(note.Visible);

                // A note emptied is deleted.
                text.Text = " ";
                note.CloseNote();
                Assert.True(NoteManager.Load(first.courseId, first.pageNum).IsEmpty());
            }
        }
    }
}
