/*
 * Keeps the main window's state, lays out its panels, and paints it from a back buffer. It also
 * handles menus, buttons and window messages, and serves the visualizer, the speech analyser and
 * backups through explicit interface members. Layout runs inside DrawBackBuffer, which OnResize
 * calls after rebuilding the buffer, so state changes end with OnResize and OnPaint only copies
 * pixels. The left panel depends on hideLeftPanel and on the showTOC and showGraph options in
 * Reg.personal, which must be loaded before layout runs. Keys reach the navigation panel through
 * PreFilterMessage, and other programs' data arrives through WndProc.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using AxSHDocVw;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;
using DORDANOR.visualize;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.forms
{
    /// <summary>
    /// The main window's state, its layout and painting, the handlers of its menus and buttons that
    /// no other part holds, and what it is to the visualizer, the player and the backups.
    /// </summary>
    public partial class MainForm
    {
        private data.learn.User user;
        private data.learn.User _switchUser;
        private controllers.LearnManager mgr;
        private VisualizerEx vis;
        private BrowserBridge browser;
        private controllers.PhrasesManager metaMgr;
        private backup.BackupManager backupMgr;
        private data.sync.ServerClient serverClient;
        private note.NoteForm noteForm;
        private ToolStripMenuItem ctxFoundSins;
        private FormWindowState normalWindowState = FormWindowState.Normal;
        /// <summary>
        /// True hides the contents tree and the reps panel, and the plan tree then takes the whole
        /// column height. It starts true and is cleared by SHOW_TOC or by showing an item page.
        /// </summary>
        private bool hideLeftPanel = true;
        /// <summary>
        /// Last stage seen by updateMenus. roundPlan is reset only when the stage changes, not on
        /// every menu refresh.
        /// </summary>
        private controllers.LearnManager.STAGE oldStage;
        private bool suspendInterface;

        /// <summary>
        /// Win32 message numbers for a key press and for data sent by another process.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Width of the left column and fixed heights of the plan tree and the reps graph, in
        /// pixels.
        /// </summary>
        private const int LEFT_PANEL_WIDTH = 240;
        private const int PLAN_HEIGHT = 160;
        private const int GRAPH_HEIGHT = 130;

        [DllImport("kernel32.dll")]
        private static extern int SetErrorMode(int mode);

        #region painting

        /// <summary>
        /// Window-sized image of the background, fill and frames; OnPaint copies from it, and each
        /// resize recreates it.
        /// </summary>
        private Bitmap backBuffer;
        // Frames drawn around the page and the left panel, cut by imgLearnRect and imgWorkRect.
        private Bitmap learnFrame;
        private Bitmap workFrame;
        /// <summary>
        /// Tile image of the current template; while it is null, plain BackColor shows behind the
        /// page.
        /// </summary>
        private Image fill;

        /// <summary>
        /// UserPaint with AllPaintingInWmPaint lets OnPaint draw the whole window from the buffer
        /// without a separate background erase. The frames start as flat ControlDark images of
        /// 164×58 and 43×38 pixels.
        /// </summary>
        private void InitializePainting()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            learnFrame = blankFrame(164, 58);
            workFrame = blankFrame(43, 38);
            CreateBackBuffer();
            DrawBackBuffer();
        }

        private static Bitmap blankFrame(int width, int height)
        {
            Bitmap frame = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(frame))
                g.Clear(SystemColors.ControlDark);
            return frame;
        }

        private void CreateBackBuffer()
        {
            // The old buffer is disposed first. Each side is at least 1 pixel, because a Bitmap
            // cannot have a zero dimension and a collapsed client area can report one.
            DisposeObject(backBuffer);
            backBuffer = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
        }

        private void DrawBackBuffer()
        {
            // Draws nothing before CreateBackBuffer has run. Controls are laid out first, because
            // the fill and frames follow the page and tree bounds that layout sets.
            if (backBuffer == null) return;
            layoutControls();
            using (Graphics g = Graphics.FromImage(backBuffer))
            {
                g.Clear(BackColor);
                // The fill is tiled only under the page's rectangle, not the whole window.
                if (fill != null)
                    using (TextureBrush brush = new TextureBrush(fill))
                        g.FillRectangle(brush, web.Bounds);
                // Frames lie 2 pixels outside their control. A 400×300 page at (240,0) gets a
                // frame rectangle of 404×304 at (238,-2).
                if (learnFrame != null && web.Visible)
                    drawFrame(g, learnFrame, imgLearnRect, Rectangle.Inflate(web.Bounds, 2, 2));
                if (workFrame != null && treeCourse.Visible)
                    drawFrame(g, workFrame, imgWorkRect, Rectangle.Inflate(treeCourse.Bounds, 2, 2));
            }
        }

        /// <summary>
        /// Draws a frame from pieces of an image: the corners as they are and the edges stretched.
        /// rects lists the top row, the side pieces, then the bottom row (the middle pieces of the
        /// top and bottom rows are stretched along the edge).
        /// </summary>
        private static void drawFrame(Graphics g, Image img, Rectangle[] rects, Rectangle r)
        {
            // Each edge is at most 2 pixels thick and is stretched to its full length. The top
            // comes from rects[1], the bottom from the second-to-last rectangle, the left from
            // rects[3] and the right from rects[4], so rects needs at least five entries. A first
            // or last piece thinner than 2 pixels keeps its own height.
            int top = rects[0].Height, bottom = rects[rects.Length - 1].Height;
            int left = 2, right = 2;
            g.DrawImage(img, new Rectangle(r.Left, r.Top, r.Width, Math.Min(top, 2)), rects[1], GraphicsUnit.Pixel);
            g.DrawImage(img, new Rectangle(r.Left, r.Bottom - Math.Min(bottom, 2), r.Width, Math.Min(bottom, 2)), rects[rects.Length - 2], GraphicsUnit.Pixel);
            g.DrawImage(img, new Rectangle(r.Left, r.Top, left, r.Height), rects[3], GraphicsUnit.Pixel);
            g.DrawImage(img, new Rectangle(r.Right - right, r.Top, right, r.Height), rects[4], GraphicsUnit.Pixel);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Copies only the clip rectangle from the buffer; before the buffer exists, the base
            // painting runs.
            if (backBuffer != null)
                e.Graphics.DrawImage(backBuffer, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            else
                base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Skipped while minimised and before mgr is set. Otherwise the buffer is rebuilt at
            // the new size, redrawn and fully invalidated; other handlers call this with
            // EventArgs.Empty just to redo the layout.
            if (WindowState == FormWindowState.Minimized || mgr == null) return;
            CreateBackBuffer();
            DrawBackBuffer();
            Invalidate();
        }

        /// <summary>
        /// The learning plan and, while a course is learnt, its contents and the reps panel on the
        /// left; the page fills the rest.
        /// </summary>
        private void layoutControls()
        {
            // Space is taken from the top of the client area: first the menu strip when it is
            // shown, then the toolbox panel at its own height.
            Rectangle area = ClientRectangle;
            if (MainMenuStrip != null && MainMenuStrip.Visible)
            {
                area.Y += MainMenuStrip.Height;
                area.Height -= MainMenuStrip.Height;
            }
            if (ToolboxPanel.Visible)
            {
                ToolboxPanel.SetBounds(area.Left, area.Top, area.Width, ToolboxPanel.Height);
                area.Y += ToolboxPanel.Height;
                area.Height -= ToolboxPanel.Height;
            }
            // Contents show only when the panel is not hidden and the user's showTOC is on; the
            // graph also needs showGraph.
            bool toc = !hideLeftPanel && Reg.personal.showTOC;
            bool graph = toc && Reg.personal.showGraph;
            // Without the reps panel the player, a control then, keeps a line under the contents.
            bool playerLine = toc && !graph && repsGraph.Player != null;
            // Without contents, the plan tree fills the column height minus 4-pixel margins; with
            // them, it is PLAN_HEIGHT tall.
            treePlan.SetBounds(area.Left + 4, area.Top + 4, LEFT_PANEL_WIDTH - 8, toc ? PLAN_HEIGHT : area.Height - 8);
            treeCourse.Visible = toc;
            repsGraph.Visible = graph || playerLine;
            panelRepsButtons.Visible = graph;
            if (toc)
            {
                // Example with the graph on, the area spanning y 0..600 and a 30-pixel button
                // panel. bottom = 600-4-(130+30) = 436, so the contents tree runs from 168 to 436,
                // the buttons from 436 to 466, and the graph from 466 to 596. The tree is never
                // shorter than 20.
                int height = graph ? GRAPH_HEIGHT : playerLine ? repsGraph.Player.Height : 0;
                int bottom = area.Bottom - 4 - (graph ? GRAPH_HEIGHT + panelRepsButtons.Height : playerLine ? height : 0);
                treeCourse.SetBounds(area.Left + 4, treePlan.Bottom + 4, LEFT_PANEL_WIDTH - 8, Math.Max(bottom - treePlan.Bottom - 4, 20));
                if (graph)
                    panelRepsButtons.SetBounds(area.Left + 4, bottom, LEFT_PANEL_WIDTH - 8, panelRepsButtons.Height);
                if (graph || playerLine)
                    repsGraph.SetBounds(area.Left + 4, graph ? panelRepsButtons.Bottom : bottom, LEFT_PANEL_WIDTH - 8, height);
            }
            // The filter button sits at the plan tree's top-right and is brought to front so the
            // tree does not cover it.
            filterChange.Location = new Point(area.Left + LEFT_PANEL_WIDTH - filterChange.Width - 6, treePlan.Top + 2);
            filterChange.BringToFront();
            // web.Tag stores the free space to the right of the left column, at least 1 pixel
            // wide; CenterWebBrowser reads it. The column is reserved even while the contents are
            // hidden.
            web.Tag = new Rectangle(area.Left + LEFT_PANEL_WIDTH, area.Top, Math.Max(area.Width - LEFT_PANEL_WIDTH, 1), area.Height);
            ((IVisualizerHost)this).CenterWebBrowser();
            // The note button is pinned to the page's top-right corner, so it must be placed after
            // CenterWebBrowser sets the page bounds.
            bNote.Location = new Point(web.Right - bNote.Width - 4, web.Top + 4);
            bNote.BringToFront();
        }

        private void DisposeObject(IDisposable obj)
        {
            if (obj != null)
                obj.Dispose();
        }

        #endregion

        #region title and interface state

        private void updateTitle()
        {
            // Builds "product - login - course title". The course title is added only while
            // storage is open and the stage is past START.
            string title = Application.ProductName;
            if (user != null)
                title += " - " + user.login;
            if (mgr != null && mgr.course != null && mgr.storage != null && mgr.storage.opened
                && mgr.stage != controllers.LearnManager.STAGE.START)
                title += " - " + mgr.course.title;
            Text = title;
        }

        private void treePlan_UpdateInterface(object sender, UpdateUIEventArgs e)
        {
            // Each mode ends in a menu refresh and a relayout, so SHOW_TOC and HIDE_TOC take
            // effect at once; the exam modes change nothing else.
            switch (e.Mode)
            {
                case UpdateUIEventArgs.MODE.UPDATE_TITLE:
                    updateTitle();
                    break;
                case UpdateUIEventArgs.MODE.SHOW_TOC:
                    hideLeftPanel = false;
                    break;
                case UpdateUIEventArgs.MODE.HIDE_TOC:
                    hideLeftPanel = true;
                    hideNoteForm();
                    break;
                case UpdateUIEventArgs.MODE.EXIT_PHRASES:
                    roundPhrases.Checked = false;
                    break;
                case UpdateUIEventArgs.MODE.SHOW_NOTE:
                    showNoteForm(false);
                    break;
                case UpdateUIEventArgs.MODE.EXAM_START:
                case UpdateUIEventArgs.MODE.EXAM_STOP:
                    break;
            }
            updateMenus();
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// Editing commands are usable while a course is edited, learning commands while one is
        /// learnt.
        /// </summary>
        private void updateMenus()
        {
            // Does nothing until the learning manager exists.
            if (mgr == null) return;
            bool edit = mgr.stage == controllers.LearnManager.STAGE.EDIT;
            // course is true for any stage besides START and UNDEFINED while a course is loaded;
            // the EDIT stage therefore sets both edit and course.
            bool course = mgr.stage != controllers.LearnManager.STAGE.START
                && mgr.stage != controllers.LearnManager.STAGE.UNDEFINED && mgr.memoCourse != null;
            mItem.Enabled = course;
            mItemCut.Enabled = mItemCopy.Enabled = mItemPaste.Enabled = mItemAdd.Enabled = edit;
            mItemInsert.Enabled = mItemClone.Enabled = mItemDelete.Enabled = mItemRename.Enabled = edit;
            mItemTemplate.Enabled = mItemMedia.Enabled = mItemChapterMenu.Enabled = edit;
            mItemAreaPrev.Enabled = mItemAreaNext.Enabled = edit;
            mViewEditMode.Checked = edit;
            // Editing needs a course; the start page before any course has none.
            mViewEditMode.Enabled = roundEdit.Enabled = mgr.memoCourse != null;
            roundEdit.Checked = edit;
            ToolboxPanel.Visible = edit;
            mCourseSettings.Enabled = mCourseInformation.Enabled = course;
            mCourseProperties.Enabled = course;
            mViewTOC.Enabled = !hideLeftPanel;
            // The reps panel item needs the contents shown, so it follows both hideLeftPanel and
            // the contents item's check.
            mViewRepsPanel.Enabled = !hideLeftPanel && mViewTOC.Checked;
            // The filter button appears only for a vocabulary course.
            filterChange.Visible = course && mgr.course != null && mgr.course.isVocabulary;
            if (oldStage != mgr.stage)
            {
                oldStage = mgr.stage;
                roundPlan.Checked = mgr.stage == controllers.LearnManager.STAGE.START;
            }
        }

        private void menuStrip_MenuActivate(object sender, EventArgs e)
        {
            updateMenus();
        }

        private void menuStrip_MenuDeactivate(object sender, EventArgs e)
        {
            // After a menu closes, focus goes back to the page so it receives keys again; in edit
            // mode, focus is left where it is.
            if (web.Visible && !vis.isModeEdit) web.Focus();
        }

        #endregion

        #region window handlers

        private void MainForm_ResizeBegin(object sender, EventArgs e)
        {
            // The visualizer stops rendering while the border is dragged, and ResizeEnd lays out
            // once more before resuming it.
            if (vis != null) vis.suspendRender();
        }

        private void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            if (vis == null) return;
            OnResize(EventArgs.Empty);
            vis.resumeRender(true);
        }

        private void MainForm_Move(object sender, EventArgs e)
        {
            // Keeps the note window placed against the main window when the window moves.
            refreshNoteFormLocation();
        }

        /// <summary>
        /// In full screen the menu, hidden by a click, comes back when the mouse reaches the top
        /// edge.
        /// </summary>
        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            // A 2-pixel band at the top edge brings the menu back above the page.
            if (Reg.personal.showFullScreen && e.Y <= 2 && !MainMenuStrip.Visible)
            {
                MainMenuStrip.Show();
                MainMenuStrip.BringToFront();
            }
        }

        /// <summary>
        /// Keys pressed anywhere in the window grade and navigate through the navigation panel,
        /// except while a text is typed or a page edited.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Returns true to swallow a key only when the navigation panel handles it. Any other
            // message, or any key with no navigation panel or no focus in the window, passes on.
            if (m.Msg != WM_KEYDOWN || mgr == null || mgr.naviForm == null || !ContainsFocus) return false;
            if (vis.isModeEdit || ActiveControl is TextBoxBase) return false;
            // WParam holds the virtual-key code, and the current modifiers are added, so Ctrl+1
            // arrives as Keys.D1 | Keys.Control.
            Keys key = (Keys)(int)m.WParam & Keys.KeyCode;
            return mgr.naviForm.KeyPressed(key | ModifierKeys);
        }

        /// <summary>
        /// Messages of other programs (WM_COPYDATA) go to the external message handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                // The message is decoded and processed, then still passed to the base handler.
                data.sync.DataMessage.SMMessage smm = data.sync.DataMessage.ReceiveMessage(m);
                ExternaMessageHandler.Process(mgr, vis, treePlan, smm, this);
            }
            base.WndProc(ref m);
        }

        #endregion

        #region buttons and menus

        private void bNote_Click(object sender, EventArgs e)
        {
            // One button toggles the note window; showNoteForm gets true when the user opens it by
            // hand.
            if (noteForm.Visible)
                hideNoteForm();
            else
                showNoteForm(true);
        }

        private void noteForm_OnNoteClose()
        {
            setNoteButtonIcon();
        }

        private void bRepsPlayer_Click(object sender, EventArgs e)
        {
            repsGraph.GraphMode = controls.RepsGraph.MODE.PLAYER;
        }

        private void bRepsGraph_Click(object sender, EventArgs e)
        {
            repsGraph.GraphMode = controls.RepsGraph.MODE.GRAPH;
        }

        private void bRepsFaces_Click(object sender, EventArgs e)
        {
            repsGraph.GraphMode = controls.RepsGraph.MODE.FACES;
        }

        private void repsGraph_OnGraphModeChanged(controls.RepsGraph.MODE graphMode)
        {
            // Without the reps panel its place is the player's line: the faces or the graph that
            // the learning asks for after a page or a grade leave it to the player.
            if (player.Player.Mode == player.Player.MODE.CONTROL && graphMode != controls.RepsGraph.MODE.PLAYER_LINE_TOC)
            {
                repsGraph.GraphMode = controls.RepsGraph.MODE.PLAYER_LINE_TOC;
                return;
            }
            // The label shows the name of the mode that is kept.
            repsGraphName.Text = graphMode.ToString();
        }

        private void player_OnPlayStarted(string file)
        {
            // The reps panel shows the player, where it is the panel's control, while a sound plays.
            if (repsGraph.Player != null && repsGraph.Visible && repsGraph.GraphMode == controls.RepsGraph.MODE.GRAPH)
                repsGraph.GraphMode = controls.RepsGraph.MODE.PLAYER;
        }

        private void player_OnModeChanged(player.Player.MODE mode)
        {
            // The reps panel gets the current player only when it is a PlayerCtrl, otherwise null.
            // A null player also drops the player line in layoutControls.
            repsGraph.Player = player.Player.GetCurrentPlayerInstance as player.PlayerCtrl;
            OnResize(EventArgs.Empty);
        }

        private void mgr_OnShowPhrases(object sender, EventArgs e)
        {
            roundPhrases.Checked = true;
            hideNoteForm();
        }

        private void mgr_OnClosePhrases(object sender, EventArgs e)
        {
            roundPhrases.Checked = false;
        }

        /// <summary>
        /// The vocabulary views open on the pending queue, and close again back to learning.
        /// </summary>
        private void roundPhrases_Click(object sender, EventArgs e)
        {
            if (metaMgr == null) return;
            // A click on the checked button itself resumes learning; any other sender, or an
            // unchecked button, opens the phrases.
            if (roundPhrases.Checked && sender == roundPhrases)
                mgr.resumeLearnFromPhrases();
            else
                metaMgr.show();
        }

        private void roundSearch_Click(object sender, EventArgs e)
        {
            // Blank search text does nothing. Otherwise learning is suspended before the phrases
            // open on the phrase.
            string phrase = roundSearchBox.Text.Trim();
            if (phrase.Length == 0 || metaMgr == null) return;
            mgr.suspendLearnBeforePhrases();
            metaMgr.show(phrase);
        }

        private void roundSearchBox_Click(object sender, EventArgs e)
        {
            // Selecting all the text on a click lets the next search replace the previous phrase.
            roundSearchBox.SelectAll();
        }

        private void mToolsOptions_Click(object sender, EventArgs e)
        {
            // Settings need a loaded course and open for its guid.
            if (mgr.memoCourse != null)
                mgr.showSettings(mgr.memoCourse.guid);
        }

        private void mToolsBackup_Click(object sender, EventArgs e)
        {
            using (backup.BackupForm f = new backup.BackupForm(backupMgr))
                f.ShowDialog(this);
        }

        /// <summary>
        /// Shows the source (item XML) of the page being shown.
        /// </summary>
        private void mToolsShowSource_Click(object sender, EventArgs e)
        {
            // Needs open storage and a page body; the page's XML file name comes from its page
            // number.
            if (mgr.itemBody == null || mgr.storage == null || !mgr.storage.opened) return;
            // A throwaway read-only viewer, disposed when the dialog closes.
            using (Form f = new Form())
            {
                TextBox source = new TextBox();
                source.Multiline = true;
                source.ReadOnly = true;
                source.ScrollBars = ScrollBars.Both;
                source.Dock = DockStyle.Fill;
                source.Text = mgr.storage.readFile(data.course.items.ItemBody.getXmlName(mgr.itemBody.pageNum));
                f.Controls.Add(source);
                f.Text = Text;
                f.Size = new Size(640, 480);
                f.ShowDialog(this);
            }
        }

        /// <summary>
        /// The manual in the language of the interface (manual_LANG.pdf beside the program, where
        /// updates put it), else the English one.
        /// </summary>
        private void mHelpTopics_Click(object sender, EventArgs e)
        {
            string manual = Path.Combine(Application.StartupPath, string.Format("manual_{0}.pdf", Language.ToString(Reg.personal.uiLang)));
            // Falls back to the English manual when the localised file is missing; openFile
            // reports the case where neither exists.
            if (!File.Exists(manual))
                manual = Path.Combine(Application.StartupPath, "manual_en.pdf");
            openFile(manual);
        }

        private void mHelpChangesHistory_Click(object sender, EventArgs e)
        {
            // Opens the same manual as Help Topics.
            mHelpTopics_Click(sender, e);
        }

        /// <summary>
        /// The error log, which a problem report sends along.
        /// </summary>
        private void mHelpReportProblem_Click(object sender, EventArgs e)
        {
            // error.log is looked for in the parent folder of Application.CommonAppDataPath.
            openFile(Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "error.log"));
        }

        private void mHelpAbout_Click(object sender, EventArgs e)
        {
            // Product name and version on one line, the company on the next.
            Txt.MessageInfo(string.Format("{0} {1}\n{2}", Application.ProductName, Application.ProductVersion, Application.CompanyName));
        }

        private void openFile(string path)
        {
            // A missing file gives an error message naming its path. Otherwise the shell opens the
            // file with its associated program, and any launch failure goes to Txt.catchException.
            if (!File.Exists(path))
            {
                Txt.MessageError(string.Format(Txt.get("main.error.nofile"), path));
                return;
            }
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                Txt.catchException(ex);
            }
        }

        #endregion

        #region page editing menus

        private void ctxItemEdit_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu opens only in edit mode with a template. Each area item is enabled when the
            // template has that area, and the answer item when the item has an answer. The media
            // checks mirror the page's audio flags.
            bool edit = mgr.stage == controllers.LearnManager.STAGE.EDIT && vis.tmpl != null;
            ctxItemEditQuestion.Enabled = edit && vis.tmpl.existsArea(AREATYPE.QUESTION);
            ctxItemEditAnswer.Enabled = edit && mgr.itemNode != null && mgr.itemNode.hasAnswer;
            ctxItemEditCommand.Enabled = edit && vis.tmpl.existsArea(AREATYPE.COMMAND);
            ctxItemEditChapter.Enabled = edit && vis.tmpl.existsArea(AREATYPE.CHAPTER);
            ctxItemEditLesson.Enabled = edit && vis.tmpl.existsArea(AREATYPE.LESSON);
            ctxItemEditTitle.Enabled = edit && vis.tmpl.existsArea(AREATYPE.TITLE);
            ctxItemEditMediaQ.Checked = mgr.itemBody != null && mgr.itemBody.questionAudio;
            ctxItemEditMediaA.Checked = mgr.itemBody != null && mgr.itemBody.answerAudio;
            e.Cancel = !edit;
        }

        private void editArea(AREATYPE area)
        {
            ((IVisualizerHost)this).QuitEditing();
            vis.mode = Visualizer.MODE.EDIT;
            vis.selectedArea = area;
            ((IVisualizerHost)this).UpdateSelectedArea(area);
            vis.rerender();
        }

        private void ctxItemEditQuestion_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.QUESTION);
        }

        private void ctxItemEditAnswer_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.ANSWER);
        }

        private void ctxItemEditCommand_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.COMMAND);
        }

        private void ctxItemEditChapter_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.CHAPTER);
        }

        private void ctxItemEditLesson_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.LESSON);
        }

        private void ctxItemEditTitle_Click(object sender, EventArgs e)
        {
            editArea(AREATYPE.TITLE);
        }

        /// <summary>
        /// The component under the menu is opened in its editor.
        /// </summary>
        private void ctxCompEdit_Click(object sender, EventArgs e)
        {
            // OpenCtxMenu stores the component's element id on the menu's Tag before showing it.
            string elementId = ctxComponent.Tag as string;
            if (elementId != null)
                browser.ComponentEdit(elementId);
        }

        private void ctxTreeItem_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Structure edits need the EDIT stage. The learning actions need another stage and a
            // loaded course, and Go to follows mgr.isNavigable.
            bool edit = mgr.stage == controllers.LearnManager.STAGE.EDIT;
            ctxTreeItemCut.Enabled = ctxTreeItemCopyMenu.Enabled = ctxTreeItemPaste.Enabled = edit;
            ctxTreeItemAdd.Enabled = ctxTreeItemInsert.Enabled = ctxTreeItemClone.Enabled = edit;
            ctxTreeItemDelete.Enabled = ctxTreeItemRename.Enabled = ctxTreeItemTemplate.Enabled = edit;
            ctxTreeItemChapter.Enabled = edit;
            ctxTreeItemVerbose.Enabled = ctxTreeItemForget.Enabled = ctxTreeItemDismiss.Enabled = !edit && mgr.memoCourse != null;
            ctxTreeItemGoto.Enabled = mgr.isNavigable;
        }

        #endregion

        #region IVisualizerHost

        bool IVisualizerHost.Editable
        {
            // False before the manager exists.
            get { return mgr != null && mgr.stage == controllers.LearnManager.STAGE.EDIT; }
        }

        bool IVisualizerHost.SuspendInterface
        {
            get { return suspendInterface; }
            set { suspendInterface = value; }
        }

        AxWebBrowser IVisualizerHost.WebBrowser
        {
            get { return web; }
        }

        void IVisualizerHost.UpdateMode(Visualizer.MODE mode, Visualizer.CONTEXT ctx)
        {
            // SELECT counts as editing for the menu check, but the insert toolbar needs EDIT.
            bool edit = mode == Visualizer.MODE.EDIT || mode == Visualizer.MODE.SELECT;
            mViewEditMode.Checked = edit;
            // The navigation panel is hidden while a course is edited (MainForm_Activated keeps it
            // so) and comes back after it.
            if (mgr != null && mgr.naviForm != null && WindowState != FormWindowState.Minimized)
            {
                // The panel is shown again only if the main window is visible; a minimised window
                // leaves it untouched.
                if (edit && mgr.isInEditMode) mgr.naviForm.Hide(); else if (Visible) mgr.naviForm.Show();
            }
            toolStripInsert.Enabled = mode == Visualizer.MODE.EDIT;
            // The search panel shows in full screen, except over injected HTML.
            searchPanel.Visible = Reg.personal.showFullScreen && ctx != Visualizer.CONTEXT.HTML_INJECTED;
            // A course page brings the contents back, also for a stage picked in the learning plan,
            // which sends no SHOW_TOC.
            if (ctx == Visualizer.CONTEXT.ITEM && hideLeftPanel)
            {
                hideLeftPanel = false;
                OnResize(EventArgs.Empty);
            }
            updateMenus();
        }

        void IVisualizerHost.UpdateSelectedArea(AREATYPE area)
        {
            // Nothing can be inserted while no area is selected.
            toolStripInsert.Enabled = area != AREATYPE.NONE;
        }

        void IVisualizerHost.UpdateExpectedMedia(bool question, bool answer)
        {
            sItemQMedia.Checked = question;
            sItemAMedia.Checked = answer;
        }

        void IVisualizerHost.UpdateItemNumber(int itemId)
        {
            // The number is not shown; only the title is refreshed.
            updateTitle();
        }

        /// <summary>
        /// A page that is not well-formed XML is logged.
        /// </summary>
        void IVisualizerHost.ValidateXml(string xml)
        {
            try
            {
                // Backquotes are turned into double quotes before parsing. Only an XmlException is
                // caught, and it is logged, not thrown.
                new XmlDocument().LoadXml(xml.Replace('`', '"'));
            }
            catch (XmlException ex)
            {
                Txt.log("MainForm.ValidateXml", ex.Message);
            }
        }

        IWebBrowserHost IVisualizerHost.GetWebDispatcher()
        {
            return browser;
        }

        /// <summary>
        /// The page keeps the visualizer's size, centred in the space beside the left panel.
        /// </summary>
        void IVisualizerHost.CenterWebBrowser()
        {
            // Does nothing until layoutControls has stored the free space.
            if (!(web.Tag is Rectangle)) return;
            Rectangle space = (Rectangle)web.Tag;
            // Example: an 800×600 visualizer in a 1000×500 space at (240,24) is cut to 800×500 and
            // placed at (340,24). An empty visualizer size takes the whole space.
            Size size = (vis != null && !vis.size.IsEmpty) ? vis.size : space.Size;
            size = new Size(Math.Min(size.Width, space.Width), Math.Min(size.Height, space.Height));
            web.SetBounds(space.Left + (space.Width - size.Width) / 2, space.Top + (space.Height - size.Height) / 2, size.Width, size.Height);
        }

        /// <summary>
        /// The template's fill image tiles the window behind the page.
        /// </summary>
        void IVisualizerHost.DrawFill(string guid, string fileName)
        {
            // The old fill is dropped even when no new one loads, so a template without a fill
            // paints plain.
            DisposeObject(fill);
            fill = null;
            if (guid != null && fileName != null && mgr != null && mgr.storage != null && mgr.storage.opened)
            {
                try
                {
                    // The image is read from the fills folder of the open course storage. Data the
                    // Bitmap constructor cannot decode throws ArgumentException, which leaves no
                    // fill.
                    using (Stream s = mgr.storage.getInputStream("fills/" + fileName, false))
                        if (s != null)
                            fill = new Bitmap(s);
                }
                catch (ArgumentException)
                {
                }
            }
            DrawBackBuffer();
            Invalidate();
        }

        /// <summary>
        /// The edited area is kept and the page shown with its areas to select.
        /// </summary>
        void IVisualizerHost.QuitEditing()
        {
            // Acts only in EDIT mode. The area stays selected while the mode drops to SELECT, and
            // the insert toolbar is disabled.
            if (vis.mode != Visualizer.MODE.EDIT) return;
            vis.mode = Visualizer.MODE.SELECT;
            toolStripInsert.Enabled = false;
            vis.rerender();
        }

        /// <summary>
        /// The main window picks templates in SelectTemplateForm, so it has no template list.
        /// </summary>
        void IVisualizerHost.ClearTemplateDropList()
        {
        }

        void IVisualizerHost.AddTemplateDropList(ToolStripMenuItem[] items, ToolStripMenuItem parent)
        {
        }

        void IVisualizerHost.UpdateTemplateDropList(TemplateFamily tmpl)
        {
        }

        TreeCourse IVisualizerHost.TreeCourse
        {
            get { return treeCourse; }
        }

        /// <summary>
        /// The main window has no template tree.
        /// </summary>
        TreeView IVisualizerHost.TreeTemplate
        {
            get { return null; }
        }

        void IVisualizerHost.OpenCtxMenu(int x, int y)
        {
            // The screen point is converted to the browser's client coordinates, which
            // elementFromPoint and the menus use.
            Point p = web.PointToClient(new Point(x, y));
            if (vis.isModeEdit)
            {
                // Over a component, walked up from the element under the point as QuitEditing walks
                // up to an area, the component's menu opens for it.
                for (mshtml.IHTMLElement el = vis.doc.elementFromPoint(p.X, p.Y); el != null; el = el.parentElement)
                    if (vis.usedComponents.find(el.id) != null)
                    {
                        ctxComponent.Tag = el.id;
                        ctxComponent.Show(web, p);
                        return;
                    }
                // In edit mode, a click outside any component opens the area editing menu.
                ctxItemEdit.Show(web, p);
                return;
            }
            // The text selected in the page is looked up in the glossary and the phrases; the
            // entries of an earlier search are dropped first.
            string txt = ((mshtml.IHTMLTxtRange)vis.doc.selection.createRange()).text;
            if (!string.IsNullOrEmpty(txt) && mgr.course != null)
            {
                while (ctxSinsSearch.Items.Count > 1)
                    ctxSinsSearch.Items.RemoveAt(1);
                ctxFoundSins = null;
                List<int> found = new List<int>();
                txt = txt.Trim();
                // The non-short-circuit | runs both searches, so the menu lists matches from the
                // glossary and the phrases alike. It opens when either search finds something.
                if (searchInGlossary(txt, found) | searchInSins(txt, txt, found))
                {
                    ctxSinsSearch.Show(web, p);
                    return;
                }
            }
            // With no selection or no matches, the exercise configuration menu opens where it
            // applies, otherwise the general course menu.
            if (exerciseConfigurationAvailable())
                ctxExerciseConfiguration.Show(web, p);
            else
                ctxCourse.Show(web, p);
        }

        ContextMenuStrip IVisualizerHost.CtxMenuTreeCourse
        {
            get { return ctxTreeItem; }
        }

        ContextMenuStrip IVisualizerHost.CtxMenuTreeTemplate
        {
            get { return null; }
        }

        string IVisualizerHost.MarkFoundPhrases(string text)
        {
            // Returns the text unchanged; no phrases are marked here.
            return text;
        }

        #endregion

        #region ISpeechHost and IBackupHost

        Control speech.ISpeechHost.OwnerCtrl
        {
            // The speech analyser's owner control is the reps panel.
            get { return repsGraph; }
        }

        bool speech.ISpeechHost.IsSpeechAnalyserAvailable()
        {
            // Always reports the analyser as available.
            return true;
        }

        void speech.ISpeechHost.AnalyseSpeech(string file)
        {
            // Its Close button closes it by DialogResult, so it is shown as a dialog.
            using (speech.AnalyseSpeech f = new speech.AnalyseSpeech())
            {
                // The analyser reads the file through the course storage that is open.
                f.init(file, mgr.storage);
                f.ShowDialog(this);
            }
        }

        public backup.BackupManager BackupMgr
        {
            get { return backupMgr; }
        }

        #endregion
    }
}
