/*
 * Builds a vocabulary course through LearnManagerTests.Start, then joins a PhrasesManager to a
 * BrowserBridge. The glossary is driven as page links drive it: Click passes a COMMAND with its
 * arguments to SinsClick and returns the text of the "template" element, which the asserts search.
 * Add numbers pages through the shared pages counter, and cid holds the learnt course's id, used
 * in phrase ids of the form id_page. Other tests cover a second course and the start page, and the
 * last opens the settings and exercise type dialogs through LearnManagerTests.Answering and reads
 * queue order from the database.
 */
using System;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.controllers.views;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn.plan;
using DORDANOR.forms.navi;
using DORDANOR.forms.sins;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// A vocabulary course (a category of two phrases, each with two exercise types, the cat in an
    /// exam list) learnt with the phrases manager joined to the page bridge as the main window
    /// joins them.
    /// </summary>
    public class VocabularyTests : IDisposable
    {
        /// <summary>
        /// Created with each instance, and disposed last in Dispose.
        /// </summary>
        readonly LearnManagerTests learn = new LearnManagerTests();
        PhrasesManager phrases;
        BrowserBridge bridge;
        int pages, cid;

        public void Dispose()
        {
            // phrases exists only after Open has run.
            if (phrases != null) phrases.Dispose();
            learn.Dispose();
        }

        ItemNode Add(Course course, Storage storage, ItemNode parent, ITEM_TYPE type, int subtype, string name, string question, string answer)
        {
            using (ItemBody body = new ItemBody(storage))
            {
                // pages is incremented before use, so the first page made is page 1; every body
                // uses the course's default template.
                body.init(++pages, course.defTemplateId);
                body.question = question;
                body.answer = answer;
                body.save();
            }
            ItemNode node = new ItemNode();
            node.Init();
            node.pageNum = pages;
            node.name = node.keywords = name;
            node.type = type;
            node.subtypeId = subtype;
            parent.Nodes.Add(node);
            return node;
        }

        void Build(Course course, Storage storage)
        {
            // English as the taught language is what the stem search on "cats" below relies on.
            course.type = COURSE_TYPE.VOCABULARY;
            course.languageTaught = Language.English;
            course.items.AddSubset(1, "Exam A");
            course.items.subtypes.Add(new Subtype(1, "Definition", true, null, null, null, null));
            course.items.subtypes.Add(new Subtype(2, "Spelling", true, null, null, null, null));
            ItemNode category = Add(course, storage, course.items, ITEM_TYPE.PRESENTATION, 0, "Animals", "", "");
            // The category itself is disabled, so learning starts on the cat's page 2.
            category.disabled = true;
            foreach (string[] word in new[] { new[] { "cat", "a small pet" }, new[] { "dog", "a pet that barks" } })
            {
                ItemNode phrase = Add(course, storage, category, ITEM_TYPE.PRESENTATION, 1000, word[0], "", "");
                phrase.partOfSpeech = "noun";
                // Each phrase's frequency is its own page number, 2 for cat and 5 for dog, which
                // the frequency order below uses.
                phrase.frequency = pages;
                for (int subtype = 1; subtype <= 2; subtype++)
                    Add(course, storage, phrase, ITEM_TYPE.EXERCISE_REPEATIBLE, subtype, word[0] + subtype,
                        "<strong>" + word[1] + "</strong><small>An example.</small>", word[0] + " <em>(noun)</em>")
                        .Subsets = word[0] == "cat" ? new[] { 1 } : new int[0];
                // Only the cat and its two exercises belong to subset 1, "Exam A"; the dog's
                // exercises get an empty list.
                if (word[0] == "cat") phrase.Subsets = new[] { 1 };
            }
        }

        // Pages: 1 Animals, 2 cat (3, 4 its exercises), 5 dog (6, 7).
        void Open()
        {
            // The bridge is registered before startLearn, and cid is read once learning has opened
            // the course.
            learn.Start(Build);
            bridge = new BrowserBridge(learn.vis, learn.mgr);
            phrases = new PhrasesManager(learn.mgr, learn.vis);
            phrases.register(bridge);
            learn.mgr.startLearn();
            cid = learn.mgr.memoCourse.id;
        }

        // A page link, as the page's script passes it on.
        string Click(COMMAND cmd, int arg1 = 0, int arg2 = 0, string phrase = "")
        {
            // arg1 and arg2 are the page and course id for phrase commands; phrase carries the
            // comma-separated ids for the list commands.
            bridge.SinsClick((int)cmd, arg1, arg2, phrase);
            return Text;
        }

        string Text
        {
            // Reads the visualizer's document through the MSHTML interface, taking innerText so
            // markup such as <em> drops out of the compared text.
            get { return ((mshtml.IHTMLDocument3)learn.vis.doc).getElementById("template").innerText; }
        }

        [Fact]
        public void PhrasesAreListedQueuedShownFoundAndWalkedBackAndForth()
        {
            Open();
            Assert.Equal(2, learn.mgr.memoItem.pageNum);

            // Tools > Glossary opens the levels: the phrases of the course.
            phrases.show(PhrasesManager.TAB.LEVELS);
            Assert.Contains("cat (noun)", Text);
            Assert.Contains("dog (noun)", Text);
            Assert.Equal(NaviHelper.CONFIGS.VOCABULARY_RESUME_LEARN, learn.navi.Config);

            Assert.Contains("Animals 2", Click(COMMAND.CATEGORY_SHOW));
            Assert.Contains("dog (noun)", Click(COMMAND.CATEGORY_CHANGE, 1, -1));

            // The checked phrases join the list to learn, and one checked leaves it again.
            string text = Click(COMMAND.PENDING_ADD, 0, 0, cid + "_2," + cid + "_5");
            Assert.Contains("cat (noun)", text);
            Assert.Contains("To learn (2)", text);
            text = Click(COMMAND.PENDING_REMOVE, 0, 0, cid + "_2");
            Assert.DoesNotContain("cat (noun)", text);
            Assert.Contains("dog (noun)", text);

            // A phrase's page adds it to the list, or takes it off.
            text = Click(COMMAND.PHRASE_SHOW, 2, cid);
            Assert.Contains("a small pet", text);
            Assert.Contains("Add to", text);
            text = Click(COMMAND.ADD_PENDING, 2, cid);
            Assert.Contains("Remove from", text);
            Assert.Contains("To learn (2)", text);
            // Removing the dog from the two queued phrases leaves one.
            Assert.Contains("To learn (1)", Click(COMMAND.REMOVE_PENDING, 5, cid));

            text = Click(COMMAND.EXAM_SHOW);
            Assert.Contains("Exam A", text);
            // The exam list holds only the cat, since the dog is outside subset 1.
            Assert.DoesNotContain("dog (noun)", text);

            // A search finds the phrase by its stem.
            phrases.show("cats");
            Assert.Contains("a small pet", Text);
            Assert.Contains("Exam A", Click(COMMAND.BACK));
            Assert.Contains("a small pet", Click(COMMAND.FORWARD));

            // Back to learning where it was left.
            Click(COMMAND.EXIT);
            // EXIT returns to page 2 with the question navigation, and the list counter is gone
            // from the page.
            Assert.Equal(2, learn.mgr.memoItem.pageNum);
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_NEXT, learn.navi.Config);
            Assert.DoesNotContain("To learn", Text);
        }

        [Fact]
        public void APhraseOfAnotherCourseOpensItAndLearningGoesBackToTheFirst()
        {
            Open();
            string name = "Vocabulary" + Guid.NewGuid().ToString("N"), path;
            // pages is reset, so the second course is numbered 1 to 7 like the first, and page 5
            // is its dog.
            pages = 0;
            using (Storage storage = Storage.create(name, true))
            using (Course course = new Course(null, storage))
            {
                path = System.IO.Path.Combine(storage.openedPath, "course.smpak");
                course.title = name;
                course.defTemplateId = 1;
                Build(course, storage);
                course.save();
                // The archive is closed before subscribe reads the saved course file.
                storage.closeArchive();
            }
            try
            {
                learn.mgr.subscribe(path, name, false);
                learn.mgr.startLearn();
                phrases.show();
                // The second subscription is expected to get the id after the first course's.
                int other = cid + 1;
                Assert.Contains("a pet that barks", Click(COMMAND.PHRASE_SHOW, 5, other));
                Assert.Equal(other, learn.mgr.memoCourse.id);
                Click(COMMAND.EXIT);
                Assert.Equal(cid, learn.mgr.memoCourse.id);
                Assert.Equal(2, learn.mgr.memoItem.pageNum);
            }
            finally
            {
                // The course folder is deleted even if an assert above fails.
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void PhrasesOpenedOnTheStartPageShowAPhraseOfTheLastCourseAndCloseBackToIt()
        {
            Open();
            // With learning stopped, the glossary opens from the start page with an empty list,
            // and EXIT must go back to that stage.
            learn.mgr.stopLearn();
            phrases.show();
            Assert.Contains("To learn (0)", Text);
            Assert.Contains("a small pet", Click(COMMAND.PHRASE_SHOW, 2, cid));
            Click(COMMAND.EXIT);
            Assert.Equal(LearnManager.STAGE.START, learn.mgr.stage);
            Assert.Contains("Planned for today", Text);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        int QueueOrder(int page)
        {
            // The page number is placed into the SQL text; executeInt returns QueueOrder of the
            // page's row.
            return SQLite.getInstance().executeInt("SELECT QueueOrder FROM Items WHERE PageNum = " + page);
        }

        // The settings' order, exam list and exercise types as the dialog shows them.
        string Settings(Action<Form> change)
        {
            // The handler acts only on the first call. It records the category and exam radio
            // buttons, the exam combo box text and the two type checks, then applies change. An
            // empty combo box text gives the double space in "True False  True True".
            string shown = null;
            using (VocabularySettingsForm form = new VocabularySettingsForm(learn.mgr.memoCourse))
                LearnManagerTests.Answering("VocabularySettingsForm", f =>
                {
                    if (shown != null) return;
                    CheckedListBox types = Find<CheckedListBox>(f, "ExerciseTypes");
                    shown = Find<RadioButton>(f, "rbCategory").Checked + " " + Find<RadioButton>(f, "rbExam").Checked
                        + " " + Find<ComboBox>(f, "cbExam").Text + " " + types.GetItemChecked(0) + " " + types.GetItemChecked(1);
                    change(f);
                }, () => form.ShowDialog());
            return shown;
        }

        [Fact]
        public void VocabularySettingsAndAPhrasesExerciseTypesOpenWithTheirValuesAndAreSaved()
        {
            Open();
            // Page 4, the cat's Spelling exercise, starts fourth in the queue.
            Assert.Equal(4, QueueOrder(4));
            Assert.Equal("True False  True True", Settings(f =>
            {
                Find<RadioButton>(f, "rbMostFreqFirst").Checked = true;
                Find<RadioButton>(f, "rbExam").Checked = true;
                Find<CheckedListBox>(f, "ExerciseTypes").SetItemChecked(1, false);
                Find<Button>(f, "bOK").PerformClick();
            }));
            // The main window saves the course and puts its queue in the new order.
            learn.mgr.memoCourse.save();
            learn.mgr.memoCourse.update(learn.mgr.course);
            Assert.Equal(0, QueueOrder(4));
            Assert.Equal(0, QueueOrder(6));
            Assert.Equal(COURSE_SORTING.FREQUENCY, learn.mgr.memoCourse.Filter.sorting);
            // Reopened, the dialog shows the saved values; Cancel leaves them unchanged.
            Assert.Equal("False True Exam A True False", Settings(f => Find<Button>(f, "bCancel").PerformClick()));

            // Item > Exercise types on the cat: the type left out of the queue is put back.
            bool answered = false;
            // Opened for page 2, the cat. If the dialog does not show Definition checked and
            // Spelling unchecked, it is closed, so ShowDialog does not return OK and the assert
            // fails. Otherwise Spelling is checked again and page 4 regains a queue position.
            using (ExerciseTypesForm form = new ExerciseTypesForm(learn.mgr.memoCourse, 2))
                LearnManagerTests.Answering("ExerciseTypesForm", f =>
                {
                    if (answered) return;
                    answered = true;
                    CheckedListBox types = Find<CheckedListBox>(f, "ExerciseTypes");
                    if (!types.GetItemChecked(0) || types.GetItemChecked(1)) f.Close();
                    types.SetItemChecked(1, true);
                    Find<Button>(f, "bOK").PerformClick();
                }, () => Assert.Equal(DialogResult.OK, form.ShowDialog()));
            Assert.NotEqual(0, QueueOrder(4));
        }
    }
}
