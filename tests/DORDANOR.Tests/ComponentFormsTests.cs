/*
 * Drives a page component's editing forms the way a user would and checks what they write back
 * into the page. Each test opens a one-page course in a visualizer, uses onForm to queue a handler
 * for the modal form it expects next, and then makes the page call that opens that form. Handlers
 * run from a timer poll inside the modal form's own message loop. A handler that opens a further
 * form queues that form's handler before clicking its button. After the forms close, the test
 * reads the page's question markup from the course manager, or checks a file in its storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.files;
using DORDANOR.data.registry;
using DORDANOR.data.template.areas;
using DORDANOR.forms.components.labels;
using DORDANOR.forms.components.media;
using DORDANOR.forms.components.table;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// The editors that a page component's form opens in turn (image labels, table columns,
    /// rows, cells and CSV import), the page's media and its attachments.
    /// </summary>
    public class ComponentFormsTests : IDisposable
    {
        /// <summary>
        /// A new name for each test instance: "Forms" plus 32 hex digits. It serves as the course's
        /// name and as the prefix of every temp file, so one test's files never share names with
        /// another's.
        /// </summary>
        readonly string name = "Forms" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Set by open. edit and the tests read vis and page, so open must run first.
        /// </summary>
        Visualizer vis;
        BrowserBridge page;

        public ComponentFormsTests()
        {
            // xUnit builds a new instance for each Fact, so this runs once per test.
            CourseTests.Init();
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, so the course created under this instance's
            // name is removed even when the test fails.
            CourseTests.Remove(name);
        }

        // A course of one page with the given question, opened in a visualizer on that page.
        CourseManager open(PageHost host, string question)
        {
            // The visualizer comes back through the out parameter, and the bridge wraps it to make
            // the page script's calls.
            CourseManager mgr = host.Open(CourseTests.Create(name, question), out vis);
            page = new BrowserBridge(vis);
            return mgr;
        }

        // The page's question area edited and the component of the tag double-clicked in it.
        void edit(string tag)
        {
            vis.mode = Visualizer.MODE.SELECT;
            page.AreaEdit("question");
            // First throws when no used component has the tag, so a page without that component
            // fails the test here.
            string id = vis.usedComponents.First(c => c.tag == tag).elementId;
            // an error shown by the page's call is closed, so the test fails rather than waits
            LearnManagerTests.Answering(DialogResult.OK, () => page.ComponentEdit(id));
        }

        // Runs act on the next modal form of the given type once it shows.
        static void onForm<T>(Action<T> act) where T : Form
        {
            // This is a Windows Forms timer, so its Tick runs on the UI thread. It can fire while
            // another form's modal loop is running, which is how the handler reaches the form that
            // the click opened.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Only a modal form that is visible counts, so a form of the same type that is
                // hidden or non-modal is passed over. The poll repeats every 50 ms until a
                // matching form turns up.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible);
                if (form == null) return;
                // The timer is stopped and disposed before act runs, so act runs once. A nested
                // onForm inside act starts its own timer.
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        // Every named control lies whole inside its parent, and a window fits a 1280x1024 screen.
        internal static void Whole(Control control)
        {
            // The screen limit applies only to forms. Children are checked against the client size
            // of their direct parent, one level at a time through the recursion. Unnamed controls
            // are skipped, and their children are not visited.
            Assert.False(control is Form && (control.Width > 1280 || control.Height > 1024), control.Name + " " + control.Size);
            foreach (Control c in control.Controls)
                if (c.Name != "")
                {
                    // For example, a child at Left 0 and Width 100 inside a parent with client
                    // width 90 has Right 100 > 90, so it fails and its bounds appear in the
                    // message.
                    Assert.True(c.Left >= 0 && c.Top >= 0 && c.Right <= control.ClientSize.Width && c.Bottom <= control.ClientSize.Height,
                        c.Name + " " + c.Bounds + " in " + control.Name + " " + control.ClientSize);
                    Whole(c);
                }
        }

        static T field<T>(Form form, string name) where T : Control
        {
            // The search covers all nested controls. An unknown name throws
            // IndexOutOfRangeException, and a control of another type throws InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Clicks the button as the user does; the table's grid buttons answer the mouse click.
        static void click(Form form, string button)
        {
            Button b = field<Button>(form, button);
            // Each TabPage that encloses the button is selected in its TabControl, so the button
            // is on a shown tab before it is clicked.
            for (Control c = b; c != null; c = c.Parent)
                if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            // OnMouseClick is protected, so the grid buttons get it through reflection as a single
            // left click at (5, 5).
            if (b.Parent.Name != "tableDesign") b.PerformClick();
            else typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(b, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        string tempFile(string file, string text)
        {
            // The suffix is appended with no separator, so "q.MP3" gives a file named from the
            // instance name followed by "q.MP3".
            string path = Path.Combine(Path.GetTempPath(), name + file);
            File.WriteAllText(path, text);
            return path;
        }

        // A picture of the given size stored under the media id of page 1.
        void image(CourseManager mgr, string id, int width, int height)
        {
            string png = Path.Combine(Path.GetTempPath(), name + ".png");
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height)) bmp.Save(png);
            // The stored name is page 1's media name for the id plus ".png". The picture test sees
            // id "b" listed as "00001b.png".
            mgr.storage.copyFile(png, Media.getMediaNameNoExtension(1, id) + ".png");
            // The same temp path is reused by every call, so it is removed once copied.
            File.Delete(png);
        }

        [Fact]
        public void LabelsAddedAndEditedOnAnImageAreSavedIntoThePage()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<gfx file=\"b\"><label x=\"10\" y=\"20\">&lt;br&gt; old</label></gfx>"))
            {
                // The picture is 40x30 and blank. Only its size matters to the forms.
                image(mgr, "b", 40, 30);
                // Queued before edit opens the GfxForm. The labels handler is queued inside it
                // before bLabels opens the LabelsForm, and bOK on the picture form runs only after
                // the labels form has closed.
                onForm<forms.components.GfxForm>(gfx =>
                {
                    Whole(gfx);
                    onForm<LabelsForm>(labels =>
                    {
                        // The added label is the one the last assert finds with the text "abc...".
                        // The click at (10, 20) then picks the existing label, whose escaped text
                        // shows unescaped.
                        click(labels, "bAddNew");
                        labels.LabelClick(10, 20);   // the label's page script
                        Assert.Equal("<br> old", field<TextBox>(labels, "tbLabelText").Text);
                        field<TextBox>(labels, "tbLabelText").Text = "new & <old>";
                        click(labels, "bOK");
                    });
                    click(gfx, "bLabels");
                    click(gfx, "bOK");
                });
                edit("gfx");
                // The typed text is written back escaped: & as &amp;, < as &lt; and > as &gt;.
                Assert.Contains("<label x=\"10\" y=\"20\">new &amp; &lt;old&gt;</label>", mgr.itemBody.question);
                Assert.Contains(">abc...</label>", mgr.itemBody.question);
            }
        }

        [Fact]
        public void PictureKeepsItsFileAndOriginalSizeWhenOnlyTheAlternateIsChosen()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<gfx file=\"b\"/>"))
            {
                image(mgr, "b", 40, 30);
                // "bb" shares the prefix of "b", so the selection check shows the file is matched
                // by its whole name.
                image(mgr, "bb", 20, 10);
                image(mgr, "c", 80, 60);
                string[] chosen = null;
                onForm<forms.components.GfxForm>(gfx =>
                {
                    // This records what the form has selected when it opens, before anything is
                    // touched.
                    chosen = field<ListView>(gfx, "EmbFiles").SelectedItems.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    ListView alt = field<ListView>(gfx, "AltFiles");
                    ((TabControl)alt.Parent.Parent.Parent).SelectedTab = (TabPage)alt.Parent.Parent;   // its tab shown first
                    alt.Items.Cast<ListViewItem>().First(i => i.Text == "00001c.png").Selected = true;
                    click(gfx, "bOK");
                });
                edit("gfx");
                Assert.Equal(new[] { "00001b.png" }, chosen);
                // Only altfile is added and no width or height is written, so the picture keeps
                // its own size.
                Assert.Contains("<gfx file=\"b\" altfile=\"c\" />", mgr.itemBody.question);
            }
        }

        [Fact]
        public void PictureSizeKeepsItsAspectRatioWhicheverSideIsChanged()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<gfx file=\"b\"/>"))
            {
                image(mgr, "b", 40, 30);
                string sizes = "";
                onForm<forms.components.GfxForm>(gfx =>
                {
                    NumericUpDown w = field<NumericUpDown>(gfx, "wValue"), h = field<NumericUpDown>(gfx, "hValue");
                    CheckBox custom = field<CheckBox>(gfx, "cbCustomSize"), aspect = field<CheckBox>(gfx, "cbAspectRatio");
                    // The format "0.#" drops a zero decimal, so 160.0 prints as 160.
                    Action size = () => sizes += string.Format("{0:0.#}x{1:0.#} ", w.Value, h.Value);
                    custom.Checked = true;
                    // Trace with a 40x30 picture. Width 80 gives height 60. Height 90 then gives
                    // width 120, and width 160 gives height 120, recorded as "160x120".
                    w.Value = 80;
                    h.Value = 90;
                    w.Value = 160;
                    size();
                    // Turning custom size off and on again restores 40x30, so width 60 gives
                    // height 45.
                    custom.Checked = false;   // back to the picture's own size
                    custom.Checked = true;
                    w.Value = 60;
                    size();
                    // With the ratio unlocked, width 90 leaves height at 45. Relocking keeps that
                    // 2:1 ratio rather than the picture's, so width 180 gives height 90.
                    aspect.Checked = false;
                    w.Value = 90;
                    aspect.Checked = true;
                    w.Value = 180;
                    size();
                    click(gfx, "bOK");
                });
                edit("gfx");
                Assert.Equal("160x120 60x45 180x90", sizes.Trim());
                Assert.Contains("<gfx file=\"b\" width=\"180\" height=\"90\" />", mgr.itemBody.question);
            }
        }

        [Fact]
        public void TableImportedFromCsvTakesItsColumnRowAndCellSettingsIntoThePage()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<table><tr><td>a</td></tr></table>"))
            {
                string csv = tempFile(".csv", "one,two\nthree,four,five\n");
                int cellHeight = 0;
                onForm<TableForm>(table =>
                {
                    // The button named "0" is the first cell's button in the grid.
                    cellHeight = field<Button>(table, "0").Height;   // as the form opens, the one row fills the Design grid
                    onForm<TableImportCSVForm>(import =>
                    {
                        field<TextBox>(import, "chosenFile").Text = csv;   // as the Browse button's dialog
                        // The CSV text is comma-separated, and this index picks the separator the
                        // import must use for the expected cells.
                        field<ComboBox>(import, "separator").SelectedIndex = 1;
                        click(import, "bOK");
                    });
                    click(table, "bImportCSV");
                    onForm<TableColumnForm>(column =>
                    {
                        field<CheckBox>(column, "cbWidth").Checked = true;
                        field<NumericUpDown>(column, "numWidth").Value = 40;
                        click(column, "bOK");
                    });
                    // "col1" is the second column, which is why the first colgroup in the result
                    // stays empty.
                    click(table, "col1");
                    onForm<TableRowForm>(row =>
                    {
                        field<ComboBox>(row, "hAlign").SelectedIndex = 3;
                        click(row, "bOK");
                    });
                    // "row1" is the second row, and hAlign index 3 shows up as align="right".
                    click(table, "row1");
                    onForm<TableCellForm>(cell =>
                    {
                        field<TextBox>(cell, "tbStyle").Text = "color: red";
                        click(cell, "bOK");
                    });
                    // Cell buttons are numbered row by row across the three columns, so "5" is row
                    // 1, column 2 (1*3+2), the cell holding "five".
                    click(table, "5");
                    click(table, "bOK");
                });
                edit("table");
                File.Delete(csv);
                Assert.True(cellHeight > 100);
                // The short first row is padded with an empty cell to three columns.
                Assert.Contains("<colgroup /><colgroup width=\"40%\" /><tr><td>one</td><td>two</td><td></td></tr>"
                    + "<tr align=\"right\"><td>three</td><td>four</td><td style=\"color: red\">five</td></tr>", mgr.itemBody.question);
            }
        }

        [Fact]
        public void EachCellOfAnInsertedTableColumnIsSetOnItsOwn()
        {
            visualize.components.table.TableComponent table = new visualize.components.table.TableComponent(true);
            table.InsertColumn(1);
            table.cells[1].style = "color: red";
            // Exactly one match shows that styling one cell of the inserted column leaves the
            // other cells of that column unstyled.
            Assert.Single(Regex.Matches(table.ToString(), "color: red").Cast<Match>());
        }

        [Fact]
        public void BackticksOfATableCellAreWrittenAsBackticks()
        {
            System.Xml.XmlDocument page = new System.Xml.XmlDocument();
            // Backticks appear in an attribute, in the text and in a nested element's attribute.
            page.LoadXml("<td class=\"a`b\">say `hi` <b title=\"`x`\">now</b></td>");
            System.Xml.XmlDocument saved = new System.Xml.XmlDocument();
            saved.LoadXml(new visualize.components.table.TableCellComponent(page.DocumentElement).ToString());
            // Both sides are parsed, so the comparison is of XML content, not of how the string is
            // quoted or spaced.
            Assert.Equal(page.OuterXml, saved.OuterXml);
        }

        [Fact]
        public void PageMediaSetTheQuestionAndAnswerSoundsAndTheFilesOfThePage()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<p>x</p>"))
            {
                // The question sound has an upper-case extension, and the list expects
                // "00001q.mp3".
                string q = tempFile("q.MP3", "q"), a = tempFile("a.mp3", "a"), b = tempFile("b.txt", "b");
                string[] files = null;
                string selected = null;
                onForm<MediaForm>(media =>
                {
                    media.addFile("q", q);   // the sound buttons with the file chosen
                    media.addFile("a", a);
                    media.addFile("b", b);
                    files = field<ListBox>(media, "lbFiles").Items.Cast<object>().Select(o => o.ToString()).ToArray();
                    // The last file added is the one left selected.
                    selected = media.SelectedFileName;
                    ((Button)media.AcceptButton).PerformClick();
                });
                vis.mode = Visualizer.MODE.SELECT;
                // the page's sound area clicked
                LearnManagerTests.Answering(DialogResult.OK, () => page.AreaEdit(AreaType.getAreaIdFromType(AREATYPE.MEDIA_Q)));
                foreach (string f in new[] { q, a, b }) File.Delete(f);
                // The list is sorted first, so its display order is not part of the check.
                Assert.Equal(new[] { "00001a.mp3", "00001b.txt", "00001q.mp3" }, files.OrderBy(f => f));
                Assert.Equal("00001b.txt", selected);
                // Question audio is turned on and the page is rendered as a question, so the media
                // area holds the player.
                mgr.itemBody.questionAudio = true;
                vis.mode = Visualizer.MODE.QUESTION;
                vis.render();
                string player = ((mshtml.IHTMLDocument3)vis.doc).getElementById(AreaType.getAreaIdFromType(AREATYPE.MEDIA_Q)).innerHTML;
                // The second quoted argument of sfxClick is the file name the player plays. It is
                // read from the media storage's temp path and must hold the question sound's text.
                string played = Regex.Match(player, "sfxClick\\('\\w+', '([^']+)'").Groups[1].Value;
                Assert.Equal("q", File.ReadAllText(Path.Combine(mgr.storage.tempPath, played)));
            }
        }

        [Fact]
        public void AttachmentOpenedFromThePageIsWrittenOutUnderItsOwnName()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<attachment file=\"notes.txt\" fileid=\"b\"/>"))
            {
                string src = tempFile(".txt", "attached text");
                // The attached file is stored under page 1's media name for the page's fileid,
                // keeping the source's extension.
                Assert.Equal("00001b.txt", forms.components.attachments.Attachment.AttachFile(mgr.storage, src, 1));
                File.Delete(src);
                vis.mode = Visualizer.MODE.QUESTION;
                vis.render();
                string link = ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerHTML;
                // The last two arguments, true and false, select opening rather than saving.
                var call = Regex.Match(link, "OpenSaveFile\\('([^']+)', '([^']+)', true, false\\)");
                Assert.True(call.Success, link);
                // the link's click as its page script passes it on; no program here opens a file
                Exception opened = Record.Exception(() => page.OpenSaveFile(call.Groups[1].Value, call.Groups[2].Value, true, false));
                Assert.True(opened == null || opened is System.ComponentModel.Win32Exception, "" + opened);
                // The file is written under the name in the page's file attribute, not its stored
                // media name.
                Assert.Equal("attached text", File.ReadAllText(Path.Combine(mgr.storage.tempPath, "notes.txt")));
            }
        }

        [Fact]
        public void AttachmentSavedFromThePageIsWrittenWhereTheSaveDialogSays()
        {
            using (PageHost host = new PageHost())
            using (CourseManager mgr = open(host, "<attachment file=\"notes.txt\" fileid=\"b\"/>"))
            using (Timer watchdog = new Timer() { Interval = 20000 })
            {
                string src = tempFile(".txt", "attached text"), target = tempFile("saved.txt", "");
                forms.components.attachments.Attachment.AttachFile(mgr.storage, src, 1);
                File.Delete(src);
                // The target is deleted so that reading it later passes only if the save wrote it.
                // tempFile was used just to build the path.
                File.Delete(target);
                vis.mode = Visualizer.MODE.QUESTION;
                vis.render();
                string link = ((mshtml.IHTMLDocument3)vis.doc).getElementById("question").innerHTML;
                // Here the flags are false and true, the link that saves.
                var call = Regex.Match(link, "OpenSaveFile\\('([^']+)', '([^']+)', false, true\\)");
                Assert.True(call.Success, link);
                // Mono's SaveFileDialog is a form of its own: the name typed into its file box and
                // Save pressed; should it stay open, every form is closed after 20 s.
                bool hung = false;
                watchdog.Tick += delegate
                {
                    watchdog.Stop();
                    hung = true;
                    // Forms are closed newest first, so the dialog goes before the forms that own
                    // it.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray()) f.Close();
                };
                watchdog.Start();
                // The dialog's file box and button are private fields of FileDialog, read through
                // reflection.
                Func<object, string, object> field = (dialog, n) => typeof(FileDialog).GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                LearnManagerTests.Answering("DialogForm", form =>
                {
                    // The shown form keeps its FileDialog in a private "owner" field.
                    object dialog = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    ((ComboBox)field(dialog, "fileNameComboBox")).Text = target;
                    ((Button)field(dialog, "openSaveButton")).PerformClick();
                }, () => page.OpenSaveFile(call.Groups[1].Value, call.Groups[2].Value, false, true));
                // This is checked only after the call returns. A watchdog close would otherwise
                // show up only as a missing file.
                Assert.False(hung, "the save dialog was still open after 20 s");
                Assert.Equal("attached text", File.ReadAllText(target));
                File.Delete(target);
            }
        }
    }
}
