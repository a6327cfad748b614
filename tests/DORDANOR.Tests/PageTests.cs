/*
 * Each test builds its own course through CourseTests and opens it in a PageHost on page 1. It
 * then drives the visualizer by setting vis.mode, rendering and calling its edit methods. Results
 * are checked in two places: the saved XML in mgr.itemBody.question and the live HTML document
 * through element(). The fields vis and path are set by open and read by the helpers, so open must
 * run before element, answer or clickArg. A modal form is met by a WinForms timer that polls
 * Application.OpenForms; the timer is armed before the call that opens the form, because that call
 * blocks in the form's modal loop until the form closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.registry;
using DORDANOR.data.template.areas;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using mshtml;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// A course page in the visualizer as the main window shows it: edited areas, components
    /// inserted through their forms, answers read back from the page.
    /// </summary>
    public class PageTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so every test gets its own course name and
        /// its own temp file names, and parallel or repeated runs do not meet each other's files.
        /// Dispose removes the course by this name.
        /// </summary>
        readonly string name = "Page" + Guid.NewGuid().ToString("N");
        string path;
        Visualizer vis;

        /// <summary>
        /// This runs before every test, because each test has its own instance.
        /// </summary>
        public PageTests()
        {
            CourseTests.Init();
        }

        /// <summary>
        /// This runs after every test, even one whose assertions failed, so no course is left
        /// behind.
        /// </summary>
        public void Dispose()
        {
            CourseTests.Remove(name);
        }

        // A course of pages with the given questions, made as CourseTests makes it, opened in a
        // visualizer on its first page.
        CourseManager open(PageHost host, params string[] questions)
        {
            // The path is kept so that a test can reach the course's file. vis is filled through
            // the out parameter.
            path = CourseTests.Create(name, null, questions);
            return host.Open(path, out vis);
        }

        /// <summary>
        /// The element is looked up in the document that vis is showing now, so a lookup made after
        /// render or after leaving edit mode sees the new page. The result is null when no element
        /// has the id, and the component test checks for that.
        /// </summary>
        IHTMLElement element(string id)
        {
            return ((IHTMLDocument3)vis.doc).getElementById(id);
        }

        // Acts on the next modal form of the given type that opens; an error box that opens
        // instead is closed.
        static void whenOpen<T>(Action<T> act) where T : Form
        {
            // A System.Windows.Forms.Timer ticks on the UI thread. A modal form's loop pumps
            // messages, so the tick still runs while ShowDialog is blocking the test.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // A message box is matched by its type name as well. With Form as T, any modal
                // form matches.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && (f is T || f.GetType().Name == "MessageBoxForm"));
                if (form == null) return;
                // The timer stops at the first match, so act runs only once. Each expected form
                // therefore needs its own call.
                timer.Stop();
                timer.Dispose();
                // Closing an unexpected error box lets the blocked call return. The test then
                // fails on its assertions and does not hang.
                if (form is T) act((T)form); else form.Close();
            };
            timer.Start();
        }

        // Clicks OK in the next form of the given type that opens, after fill has set its fields.
        static void acceptForm<T>(Action<T> fill) where T : Form
        {
            // fill runs before OK is pressed, so the form validates and saves the values the test
            // set. Find searches nested containers, and the [0] throws when no bOK button exists.
            whenOpen<T>(form =>
            {
                if (fill != null) fill(form);
                ((Button)form.Controls.Find("bOK", true)[0]).PerformClick();
            });
        }

        /// <summary>
        /// This takes values from a form and then closes it without accepting, for preview windows
        /// that have no OK.
        /// </summary>
        static void closeForm<T>(Action<T> read) where T : Form
        {
            whenOpen<T>(form => { read(form); form.Close(); });
        }

        /// <summary>
        /// The control is searched by name through all nested containers. The cast throws if the
        /// control is of another type, which makes a wrong name or type show up plainly.
        /// </summary>
        static T field<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void EditModeSelectsTheQuestionAreaAndSavesItsTextStyled()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>plain</p>"))
            {
                // Setting SELECT and then calling editAreaNext makes the first area editable. The
                // assertions show that this first area is the question.
                vis.mode = Visualizer.MODE.SELECT;
                vis.editAreaNext();
                Assert.Equal(AREATYPE.QUESTION, vis.selectedArea);
                Assert.Equal("true", element("question").getAttribute("contentEditable", 0));

                // Uppercase tags are written here in the form the browser's innerHTML gives back.
                element("question").innerHTML = "<P>a <STRONG>bold</STRONG> <U>word</U></P>";
                vis.mode = Visualizer.MODE.SELECT;   // the main window's QuitEditing
                // Strong and underline are saved as styled spans. Each paragraph end becomes a <br
                // /> line, joined with Environment.NewLine.
                Assert.Equal("a <span style=\"font-weight: bold;\">bold</span> <span style=\"text-decoration: underline;\">word</span><br />"
                    + Environment.NewLine + "<br />" + Environment.NewLine, mgr.itemBody.question);
            }
        }

        [Fact]
        public void TextThatReadsLikeMarkupStaysTextThroughEditing()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>Type &lt;br&gt; for a new line</p>"))
            {
                // The first SELECT starts editing through editAreaNext, and the second SELECT ends
                // editing and saves. The escaped text must survive this round trip without turning
                // into a real tag.
                vis.mode = Visualizer.MODE.SELECT;
                vis.editAreaNext();
                vis.mode = Visualizer.MODE.SELECT;
                Assert.Contains("Type &lt;br&gt; for a new line", mgr.itemBody.question);
            }
        }

        [Fact]
        public void TextOfAnElementWithAnIdIsKeptWhenTheEditedAreaIsSaved()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>plain</p>"))
            {
                vis.mode = Visualizer.MODE.SELECT;
                vis.editAreaNext();
                // The div carries an id, and only its text is checked in the saved question.
                element("question").innerHTML = "<DIV id=\"intro\">kept words</DIV>";
                vis.mode = Visualizer.MODE.SELECT;
                Assert.Contains("kept words", mgr.itemBody.question);
            }
        }

        [Fact]
        public void SpellpadTextWithAnAmpersandIsWrittenAsWellFormedXml()
        {
            // The component is built straight from an XML element, with no page or visualizer.
            // Loading its ToString output again proves that the output is well formed. The
            // entities in the source come back as plain & after parsing.
            System.Xml.XmlDocument page = new System.Xml.XmlDocument();
            page.LoadXml("<spellpad correct=\"rock &amp; roll\">Tom &amp; Jerry</spellpad>");
            System.Xml.XmlDocument saved = new System.Xml.XmlDocument();
            saved.LoadXml(new DORDANOR.visualize.components.SpellpadComponent(page.DocumentElement).ToString());
            Assert.Equal("rock & roll", saved.DocumentElement.GetAttribute("correct"));
            Assert.Equal("Tom & Jerry", saved.DocumentElement.InnerText);
        }

        [Fact]
        public void CrosswordPhraseWithAnAmpersandIsWrittenAsWellFormedXml()
        {
            // The value and the definition both carry &amp;. The backticks in the definition must
            // come back unchanged.
            System.Xml.XmlDocument page = new System.Xml.XmlDocument();
            page.LoadXml("<crossword width=\"3\" height=\"1\"><cw-phrase x=\"0\" y=\"0\"><cw-value>R&amp;B</cw-value><cw-definition>rock &amp; `roll`</cw-definition></cw-phrase></crossword>");
            System.Xml.XmlDocument saved = new System.Xml.XmlDocument();
            saved.LoadXml(new DORDANOR.visualize.components.CrosswordComponent(page.DocumentElement).ToString());
            Assert.Equal("R&B", saved.SelectSingleNode("//cw-value").InnerText);
            Assert.Equal("rock & `roll`", saved.SelectSingleNode("//cw-definition").InnerText);
        }

        [Fact]
        public void EachComponentIsInsertedIntoTheEditedAreaAndRendered()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>text</p>"))
            {
                // A 40×30 PNG is saved under item 1's media name for "b". This gives the image
                // form an embedded file to pick from.
                string png = Path.Combine(Path.GetTempPath(), name + ".png");
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(40, 30)) bmp.Save(png);
                mgr.storage.copyFile(png, Media.getMediaNameNoExtension(1, "b") + ".png");
                File.Delete(png);
                vis.mode = Visualizer.MODE.SELECT;
                vis.editAreaNext();
                // For each tag, the form handler is armed before insert, because insert opens the
                // component's form modally. The accepted form then puts the component into the
                // edited question.
                foreach (string tag in new[] { "table", "gfx", "sfx", "spellpad", "radio", "checkbox", "droplist", "true-false", "text", "preview" })
                {
                    acceptForm<Form>(form =>
                    {
                        // Only the image form needs a choice made before OK: the item at index 1
                        // in its EmbFiles list.
                        if (tag == "gfx") field<ListView>(form, "EmbFiles").Items[1].Selected = true;
                    });
                    ComponentFactory.insert(tag, vis);
                    Assert.Contains("<" + tag, mgr.itemBody.question);
                    // Last takes the component added most recently with this tag, which is the one
                    // just inserted. Its element id must be present in the live page. The failure
                    // message shows both the saved and the rendered question.
                    string id = vis.usedComponents.Last(c => c.tag == tag).elementId;
                    Assert.True(element(id) != null, tag + " " + id + " " + mgr.itemBody.question + " ### " + element("question").innerHTML);
                }
            }
        }

        // The exercises of a page and, per tag, the hidden input that its page script fills, with a
        // right and a wrong value.
        const string exercises = "<spellpad correct=\"library\" /> <checkbox><option correct=\"true\">a</option><option>b</option><option correct=\"true\">c</option></checkbox>"
            + "<radio><option>a</option><option correct=\"true\">b</option></radio> <droplist><option>a</option><option correct=\"true\">b</option></droplist>"
            + "<true-false correct=\"false\" /> <ordering-list><option>one</option><option>two</option><option>three</option></ordering-list>"
            + "<select-phrases><option>a</option><option correct=\"true\">b</option></select-phrases> <drag-drop><drop-text>A [0] and a [1]</drop-text><option>cat</option><option>dog</option></drag-drop>"
            + "<m-drop><option>cat</option><option>dog</option><option>oak</option><drop-answers><d-answer>0,1</d-answer><d-answer>2</d-answer></drop-answers></m-drop>"
            + "<crossword width=\"3\" height=\"1\"><cw-phrase x=\"0\" y=\"0\"><cw-value>CAT</cw-value><cw-definition>pet</cw-definition></cw-phrase></crossword>";
        /// <summary>
        /// Each row gives four values: the elementId prefix, the id of the hidden input with {0}
        /// replaced by the digits after the prefix, the right value (column 2) and the wrong value
        /// (column 3). For example, a spellpad with elementId "spell3" has its input "spell3" set
        /// to " Library " or to "librarian". Rows without {0} name a fixed id, which string.Format
        /// leaves unchanged.
        /// </summary>
        static readonly string[][] inputs = {
            new[] { "spell", "spell{0}", " Library ", "librarian" }, new[] { "chkbox", "cb{0}", "5", "2" },
            new[] { "radio", "rd{0}", "1", "0" }, new[] { "droplist", "dd{0}_res", "1", "0" },
            new[] { "truefalse", "tf{0}", "0", "1" }, new[] { "ordering", "rl{0}", "0,1,2", "1,0,2" }, new[] { "phrases", "ph{0}", "2", "1" },
            new[] { "dragdrop", "dp0_0_id", "0_0", "0_1" }, new[] { "dragdrop", "dp0_1_id", "0_1", "0_0" },
            new[] { "mdrop", "md0_answer", "0,1", "2" }, new[] { "mdrop", "md1_answer", "2", "0,1" } };

        /// <summary>
        /// Column 2 fills in every right answer and column 3 every wrong one. The anchored pattern
        /// lets the prefix be followed only by digits.
        /// </summary>
        void answer(int column)
        {
            foreach (AnyComponent comp in vis.usedComponents)
                foreach (string[] input in inputs)
                    if (System.Text.RegularExpressions.Regex.IsMatch(comp.elementId, "^" + input[0] + "\\d+$"))
                        ((IHTMLInputElement)element(string.Format(input[1], comp.elementId.Substring(input[0].Length)))).value = input[column];
            // The crossword's letters are the text of its cells.
            for (int x = 0; x < 3; x++)
                element("cwY0X" + x).innerText = (column == 2 ? "CAT" : "CAR").Substring(x, 1);
        }

        [Fact]
        public void AnswersReadFromThePageAreScoredAndRestoredIntoTheRenderedPage()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, exercises))
            {
                vis.mode = Visualizer.MODE.QUESTION;
                vis.render();
                // There are ten interactive components, one for each exercise tag in exercises.
                Assert.Equal(10, vis.usedComponents.Count(c => c.isInteractive));

                answer(2);
                // With every right value filled in, the page score is 100. Each component must
                // also give 100 on its own.
                Assert.Equal(100, vis.retriveAnswersEx());
                foreach (AnyComponent comp in vis.usedComponents)
                    Assert.True(comp.checkAnswer() == 100, comp.elementId);

                answer(3);
                // With every wrong value, the score is 0, and no component reaches 100.
                Assert.Equal(0, vis.retriveAnswersEx());
                foreach (AnyComponent comp in vis.usedComponents)
                    Assert.True(comp.checkAnswer() < 100, comp.elementId);

                // Rendering again rebuilds the page. The spellpad input must then show the answer
                // given before, and the score stays 0.
                string spell = vis.usedComponents.First(c => c.tag == "spellpad").elementId;
                vis.render();
                Assert.Equal("librarian", ((IHTMLInputElement)element(spell)).value);
                Assert.Equal(0, vis.retriveAnswersEx());

                // The answer shows what was given beside what is right.
                vis.mode = Visualizer.MODE.ANSWER;
                // In answer mode the given answer is shown beside the right one. For the drop text
                // "A [0] and a [1]" with the wrong values 0_1 and 0_0, this reads "A dog | cat and
                // a cat | dog".
                vis.render();
                Assert.Contains("librarian | library", element("question").innerText);
                Assert.Contains("A dog | cat and a cat | dog", element("question").innerText);
            }
        }

        [Fact]
        public void ComponentDoubleClickedInTheEditedAreaOpensItsFormAndTheChangeIsSaved()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>Pick:</p><radio><option correct=\"true\">one</option><option>two</option></radio>"))
            {
                // The bridge receives the calls that the page script makes. AreaEdit here stands
                // in for a click on the question area.
                BrowserBridge page = new BrowserBridge(vis);
                vis.mode = Visualizer.MODE.SELECT;
                page.AreaEdit("question");
                Assert.Equal(AREATYPE.QUESTION, vis.selectedArea);

                string[] shown = null;
                // The handler is armed before ComponentEdit, because ComponentEdit opens the radio
                // form modally.
                acceptForm<forms.components.RadioForm>(form =>
                {
                    TextBox options = field<TextBox>(form, "tbOptions");
                    shown = options.Lines;
                    options.Text += Environment.NewLine + "three";
                    // Index 2 is the new third line, "three", which is marked correct.
                    field<CheckedListBox>(form, "clbCorrect").SetItemChecked(2, true);
                });
                page.ComponentEdit(vis.usedComponents.First(c => c.tag == "radio").elementId);

                // Blank lines are dropped before comparing, so only the two options the form
                // loaded are checked.
                Assert.Equal(new[] { "one", "two" }, shown.Where(l => l.Length > 0));
                // After the change, "one" is saved without a correct attribute and "three" is
                // saved with one. The rendered page shows the new option as well.
                Assert.Contains("<option>one</option>", mgr.itemBody.question);
                Assert.Contains("<option correct=\"true\">three</option>", mgr.itemBody.question);
                Assert.Contains("three", element("question").innerText);
            }
        }

        [Fact]
        public void TheCompositeBackgroundIsPaintedAtTheTemplateSize()
        {
            // Reg.personal is shared by all tests, so the setting is restored in finally whatever
            // the outcome.
            bool custom = Reg.personal.customBgndRenderer;
            Reg.personal.customBgndRenderer = true;
            try
            {
                using (PageHost host = new PageHost())
                using (CourseManager mgr = open(host, "<p>text</p>"))
                {
                    // Bitmaps left by earlier renders are deleted, so Assert.Single counts only
                    // the one written by this render.
                    foreach (string old in Directory.GetFiles(mgr.storage.tempPath, "*.bmp")) File.Delete(old);
                    vis.mode = Visualizer.MODE.QUESTION;
                    vis.render();
                    string bg = Assert.Single(Directory.GetFiles(mgr.storage.tempPath, "*.bmp"));
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bg))
                        Assert.Equal(new System.Drawing.Size(vis.tmpl.width, vis.tmpl.height), bmp.Size);
                }
            }
            finally { Reg.personal.customBgndRenderer = custom; }
        }

        [Fact]
        public void EachVocabularySubtypeBuildsItsExerciseFromTheItemParts()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, ""))
            {
                // The item gets a keyword text, an English translation and a definition, which are
                // the parts each subtype asks for.
                mgr.itemBody.parts.Add(new ItemPart(PART_NAME.PHRASE, PART_TYPE.TEXT, "library"));
                mgr.itemBody.parts.Add(new ItemPart(PART_NAME.PHRASE, PART_TYPE.TRANSLATION_EN, "biblioteka"));
                mgr.itemBody.parts.Add(new ItemPart(PART_NAME.DEFINITION, PART_TYPE.TEXT, "a place with books"));
                // Subtypes 1 to 6 are built in turn. Each gets the same three parts, and the
                // arguments after id and name are null.
                for (int id = 1; id <= 6; id++)
                {
                    Subtype subtype = new Subtype(id, "s" + id, true, null, null, null, null);
                    foreach (SubtypePart.TYPE part in new[] { SubtypePart.TYPE.KEYWORD, SubtypePart.TYPE.TRANSLATIONS_DEFAULT, SubtypePart.TYPE.DEFINITION_TEXT })
                        subtype.parts.AddPart(part, true);
                    var ex = DORDANOR.visualize.subtypes.SubtypeExerciseFactory.Create(subtype, vis.data);
                    string question = ex.renderQuestion(), answer = ex.renderAnswer();
                    // Either the keyword or the translation must appear, and the question must
                    // differ from the answer. The message names the subtype id.
                    Assert.True((question + answer).Contains("library") || (question + answer).Contains("biblioteka"), id + ": " + question + " | " + answer);
                    Assert.NotEqual(question, answer);
                }
            }
        }

        // The first quoted argument after the given pattern in the rendered page's handlers.
        string clickArg(string call)
        {
            // call is a regex, so callers escape the parenthesis. For example, with the pattern
            // PreviewPage\( and the handler text PreviewPage('2'), this returns "2". When nothing
            // matches, it returns an empty string.
            return System.Text.RegularExpressions.Regex.Match(element("question").innerHTML, call + "'([^']*)'").Groups[1].Value;
        }

        [Fact]
        public void PageLinksPlayTheSoundAndPreviewTheImageAndThePageThroughTheBridge()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p><gfx file=\"b\" altfile=\"c\" /> <sfx file=\"s\" /> <preview ref=\"2\">next</preview> <video file=\"v\" /></p>", "<p>second page</p>"))
            {
                string file = Path.Combine(Path.GetTempPath(), name);
                // b is 40×30 and its altfile c is 120×90, so the preview size shows which image
                // was opened.
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(40, 30)) bmp.Save(file + ".png");
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(120, 90)) bmp.Save(file + "c.png");
                // Forty-four zero bytes serve as the sound, and the same bytes are stored as the
                // video's .flv.
                File.WriteAllBytes(file + ".wav", new byte[44]);
                mgr.storage.copyFile(file + ".png", Media.getMediaNameNoExtension(1, "b") + ".png");
                mgr.storage.copyFile(file + "c.png", Media.getMediaNameNoExtension(1, "c") + ".png");
                mgr.storage.copyFile(file + ".wav", Media.getMediaNameNoExtension(1, "s") + ".wav");
                mgr.storage.copyFile(file + ".wav", Media.getMediaNameNoExtension(1, "v") + ".flv");
                // The temp copies are deleted once they are in the course's storage.
                foreach (string ext in new[] { ".png", "c.png", ".wav" }) File.Delete(file + ext);
                vis.mode = Visualizer.MODE.QUESTION;
                vis.render();
                BrowserBridge page = new BrowserBridge(vis);
                Assert.NotNull(element(vis.usedComponents.First(c => c.tag == "video").elementId));

                string played = null;
                // OnPlayStarted is static, so the handler is removed in finally and the player is
                // stopped. This keeps the handler from running during other tests.
                forms.player.Player.playStartedDelegate started = f => played = f;
                forms.player.Player.Init(null, forms.player.Player.MODE.CONTROL);
                forms.player.Player.OnPlayStarted += started;
                try
                {
                    // The second quoted argument of sfxClick is the sound to play, and the player
                    // must report a file that exists.
                    page.PlaySound(clickArg("sfxClick\\('[^']*', "), false);
                    Assert.True(File.Exists(played), played);
                }
                finally { forms.player.Player.OnPlayStarted -= started; forms.player.Player.Stop(); }

                System.Drawing.Size shown = System.Drawing.Size.Empty;
                closeForm<forms.PreviewGfxForm>(form => shown = form.ClientSize);
                page.PreviewImage(clickArg("PreviewImage\\("));
                // The preview window's client size is 120×90, the size of the altfile image and
                // not of b.
                Assert.Equal(new System.Drawing.Size(120, 90), shown);

                string other = null;
                closeForm<forms.PreviewPageForm>(form => other = ((IHTMLDocument3)form.web.Document).getElementById("question").innerText);
                // The preview link's page number is parsed from the handler. The preview window
                // must show page 2's question.
                page.PreviewPage(int.Parse(clickArg("PreviewPage\\(")));
                Assert.Contains("second page", other);
            }
        }
    }
}
