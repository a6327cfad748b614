/*
 * The main window of the learning program builds its working parts in SwitchUser and routes menu
 * clicks to them. Those parts are the visualizer `vis`, the LearnManager `mgr`, the browser
 * bridge, the phrases manager, the navigation panel and the server client. Most handlers forward
 * to `mgr`, sometimes after a dialog, and then rebuild the tree, resume learning or call
 * `vis.rerender`. Window layout, full-screen, TOC and graph choices are read from and written to
 * `data.registry.Reg.personal`. The constructor must set `user` before SwitchUser, which prepares
 * learning for it, and must create `backupMgr` after it, because `mgr` is assigned there.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Media;
using System.Management;
using mshtml;

namespace DORDANOR.forms
{
    public partial class MainForm : Form, visualize.interfaces.IVisualizerHost, forms.speech.ISpeechHost, IMessageFilter, backup.IBackupHost
    {

        /// <summary>
        /// Set by mUserSwitch_Click just before Close; FormClosing skips the automatic closing
        /// backup while it is non-null, and it is public to read but only this class or subclasses
        /// can set it.
        /// </summary>
        public data.learn.User switchUser
        {
            get { return _switchUser; }
            protected set { _switchUser = value; }
        }

        /// <summary>
        /// Eight fixed rectangles forming a three-by-three grid whose middle row has no centre
        /// cell: rows at y 0, 34 and 37, columns at x 0, 146 and 149.
        /// </summary>
        private Rectangle[] imgLearnRect = new Rectangle[] {
            new Rectangle(0, 0, 145, 33), new Rectangle(146, 0, 1, 33), new Rectangle(149, 0, 15, 33),
            new Rectangle(0, 34, 145, 1), new Rectangle(149, 34, 15, 1),
            new Rectangle(0, 37, 145, 21), new Rectangle(146, 37, 1, 21), new Rectangle(149, 37, 15, 21) };

        /// <summary>
        /// Ten fixed rectangles in four rows; the two middle rows hold only a left and a right
        /// cell, leaving their centre empty.
        /// </summary>
        private Rectangle[] imgWorkRect = new Rectangle[] {
            new Rectangle(0, 0, 20, 6), new Rectangle(21, 0, 1, 6), new Rectangle(24, 0, 19, 6),
            new Rectangle(0, 6, 6, 12), new Rectangle(28, 6, 15, 12),
            new Rectangle(0, 19, 6, 1), new Rectangle(28, 19, 15, 1),
            new Rectangle(0, 22, 20, 16), new Rectangle(21, 22, 1, 16), new Rectangle(24, 22, 19, 16) };

        /// <summary>
        /// This constructor receives the user
        /// </summary>
        /// <param name="u">user to log in</param>
        public MainForm(data.learn.User u)
        {
            user = u;
            switchUser = null;
            // Left null so that SwitchUser finds nothing to dispose and starts a fresh server
            // client on this first call.
            serverClient = null;
            // Cleared again at the end of MainForm_FormClosing.
            forms.CustomFormFoundation.OwnerForm = this;
            // Runs before SwitchUser, which picks the thread culture and text tables from the
            // stored uiLang, so a user whose language differs starts in their own language.
            if (user.isLangDiffrent(data.registry.Reg.personal.uiLang))
            {
                data.registry.Reg.personal.uiLang = user.newUILanguage;
                data.registry.Reg.personal.save();
            }
            // With Opaque set, WinForms does not erase the form's background before painting.
            this.SetStyle(ControlStyles.Opaque, true);
            // The form is an IMessageFilter; this registration lets it see messages of the
            // application loop before they are dispatched.
            Application.AddMessageFilter(this);

            // Suppresses on non-managed exception error, which we awoid
            SetErrorMode(1);

            // Setup
            SwitchUser();
            // mgr only exists once SwitchUser has run, so the backup manager must be built after
            // it.
            backupMgr = new backup.BackupManager(mgr, u.dataPath);
            
            // Start-up always train
            backupMgr.AutomaticBackup(backup.BackupManager.PREDEFINED_BACKUP_TYPE.STARTUP);

            // Metamemory events
            mgr.OnShowPhrases += new EventHandler(mgr_OnShowPhrases);
            // Both phrase events come from the LearnManager built in SwitchUser; a later
            // SwitchUser replaces mgr, and these two subscriptions stay on the old instance.
            mgr.OnClosePhrases += new EventHandler(mgr_OnClosePhrases);

            // Notes
            this.noteForm = new note.NoteForm(this);
            // The note form is created once per window, not per user switch, and reports its
            // closing through this delegate.
            this.noteForm.OnNoteClose += new note.NoteForm.noteCloseDelegate(noteForm_OnNoteClose);
            // SwitchUser calls Player.Init only when the chosen media player is not Flash, so
            // these links between the graph and the player are made only in that case.
            if (player.Player.IsInitialized)
            {
                // repsGraph <--> player
                this.repsGraph.Player = player.Player.GetCurrentPlayerInstance as player.PlayerCtrl;
                this.repsGraph.graphModeChanged += new controls.RepsGraph.graphModeChangedDelegate(repsGraph_OnGraphModeChanged);
                player.Player.OnPlayStarted += new player.Player.playStartedDelegate(player_OnPlayStarted);
                player.Player.OnPlayerModeChanged += new player.Player.playerModeChangedDelegate(player_OnModeChanged);
            }
            // SystemEvents is static and keeps this handler, and with it the form, referenced
            // until it is removed.
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(OnPowerModeChanged);
        }

        /// <summary>
        /// Hides and disables the item and leaves the string "off" in its Tag as a marker.
        /// </summary>
        private void DisableMenuItem(ToolStripItem tsi)
        {
            tsi.Enabled = false;
            tsi.Visible = false;
            tsi.Tag = "off";
        }

        /// <summary>
        /// Replaces any open navigation panel, carrying its Config over. The new panel is embedded
        /// as a NaviControl among the form's controls unless showTranspNavi is set, in which case a
        /// separate Vista-style form is created. It is then placed by loadWindowPosition and shown
        /// only when asked; SwitchUser calls this once hidden and once shown.
        /// </summary>
        private void openNaviPanel(bool show)
        {
            // On the first call there is no panel yet, so config comes back as UNDEFINED_START.
            navi.NaviHelper.CONFIGS config = closeNaviPanel();
            if (!data.registry.Reg.personal.showTranspNavi)
            {
                navi.control.NaviControl p = new navi.control.NaviControl(this, mgr);
                Controls.Add(p);
                p.BringToFront();
                mgr.naviForm = p;
            }
            else
            {
                mgr.naviForm = navi.form.NaviFormVista.createInstance(this, mgr);
            }

            // The config must be set before Reconfigure so the new panel adopts the previous
            // layout.
            mgr.naviForm.Config = config;
            mgr.naviForm.Reconfigure();            
            // Positions mgr.naviForm, so it must come after the new panel has been assigned.
            loadWindowPosition();
            if (show) mgr.naviForm.Show();
        }

        /// <summary>
        /// Closes, disposes and forgets mgr.naviForm, returning its Config, or UNDEFINED_START when
        /// no panel was open.
        /// </summary>
        private navi.NaviHelper.CONFIGS closeNaviPanel()
        {
            navi.NaviHelper.CONFIGS naviConfig = navi.NaviHelper.CONFIGS.UNDEFINED_START;
            if (mgr.naviForm != null)
            {
                naviConfig = mgr.naviForm.Config;
                mgr.naviForm.Close();
                mgr.naviForm.Dispose();
                mgr.naviForm = null;
            }
            return naviConfig;
        }

        #region mainform routines

        #region window handlers

        /// <summary>
        /// The order matters: the window position is saved first, then any open edit is ended, then
        /// changed item and course data are written and the course record refreshed. Only after
        /// that does the closing backup run, so it includes those writes.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // user is null after mUserRemove_Click removed the account, and then the position is
            // not written for it.
            if (user != null)
                saveWindowPosition();

            if (vis.mode == visualize.Visualizer.MODE.EDIT)
            {
                vis.host.QuitEditing();
            }
            if (mgr.itemBody.changed) mgr.itemBody.save();
            if (mgr.course.changed) mgr.course.save();
            if (mgr.stage == controllers.LearnManager.STAGE.EDIT)
            {
                mgr.memoCourse.update(mgr.course);
            }
            // No closing backup while switching user or after removing the account.
            if (backupMgr != null && switchUser == null && user != null)
                backupMgr.AutomaticBackup(backup.BackupManager.AUTOMATIC_TYPE.DURING_CLOSING);
            if (vis != null) vis.clear();
            forms.CustomFormFoundation.OwnerForm = null;
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Without a user the application ends before any window state is touched.
            if (user == null)
            {
                Application.Exit();
                return;
            }
            updateTitle();
            mgr.naviForm.Show();
            // A browser version below 7 only raises an error message; startup continues.
            if (data.registry.RegistryClient.getWebBrowserVersion() < 7)
                data.Txt.MessageError(data.Txt.get("main.error.obsolete-browser"));
            // The flag is cleared and saved before the history menu item is clicked, so the change
            // history shows only once after an update.
            if (data.registry.Reg.personal.startAfterUpdate)
            {
                data.registry.Reg.personal.startAfterUpdate = false;
                data.registry.Reg.personal.save();
                mHelpChangesHistory.PerformClick();
            }

            // The update check runs after the window is shown; Activate then brings the main
            // window back to the front.
            updating.UpdateChecker u = new updating.UpdateChecker(this, mgr);
            u.check();
            Activate();
         }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            // The activation event can fire while SwitchUser is still building these objects,
            // hence the null checks.
            if (mgr == null || mgr.naviForm == null || vis == null) return;
            // The navigation panel is re-shown on activation unless the visualizer is in edit
            // mode.
            if (this.Visible && !vis.isModeEdit) mgr.naviForm.Show();

            if (noteForm == null) return;
            // While the note form is open, activating the main window moves focus back to it.
            if (noteForm.Visible && !Focused)
                Focus();
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (mgr == null || mgr.naviForm == null) return;
            // Minimising hides the navigation panel, which may be a separate window, and stops any
            // playback.
            if (WindowState == FormWindowState.Minimized)
            {
                mgr.naviForm.Hide();
                player.Player.Stop();
            }
        }

        private void MainForm_MouseClick(object sender, MouseEventArgs e)
        {
            // Only in full screen, where the menu strip is hidden: any click hides a visible menu,
            // and a right click shows a hidden one. A left click while it is hidden does nothing.
            if (!data.registry.Reg.personal.showFullScreen) return;
            if (MainMenuStrip.Visible)
                MainMenuStrip.Hide();
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    MainMenuStrip.Show();
                    MainMenuStrip.BringToFront();
                    MainMenuStrip.Focus();
                }
            }
        }
        
        #endregion

        #region main menu buttons' click handlers

        private void filterChange_Click(object sender, EventArgs e)
        {
            using (DORDANOR.forms.sins.VocabularySettingsForm filterForm = new DORDANOR.forms.sins.VocabularySettingsForm(mgr.memoCourse))
            {
                setFormAtMousePosition(filterForm);
                // OK saves the filter and reloads the course with the new sorting, then re-plans
                // today and resumes learning, with the busy indicator around the whole reload. Yes
                // opens the phrases manager and ticks its button. Any other result changes
                // nothing.
                switch (filterForm.ShowDialog(this))
                {
                    case DialogResult.OK:
                        // OK button
                        data.Txt.Busy(true);
                        mgr.memoCourse.save();
                        mgr.course.load(mgr.memoCourse.Filter.sorting);
                        mgr.memoCourse.update(mgr.course);
                        mgr.memoCourse.prepareLearning(mgr.memoCourse.today, false);
                        mgr.TreeCourse.rebuildTree();
                        mgr.resumeLearn();
                        data.Txt.Busy(false);
                        break;
                    case DialogResult.Yes:
                        metaMgr.show();
                        this.roundPhrases.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Centres the form on the mouse pointer, clamping only the left and top edges. For
        /// example, with the pointer at (100, 300) and a 400×200 form, X is 100−200=−100, clamped
        /// to 0, and Y is 300−100=200.
        /// </summary>
        private void setFormAtMousePosition(Form form)
        {
            Point p = new Point();
            p.X = Control.MousePosition.X - form.Width / 2;
            if (p.X < 0) p.X = 0;
            p.Y = Control.MousePosition.Y - form.Height / 2;
            if (p.Y < 0) p.Y = 0;
            form.Location = p;
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            forms.CustomFormFoundation.Ctrl_A_KeyUp(sender, e);
        }

        private void mWindowMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        #endregion

        /// <summary>
        /// React on system awakening. Prepare learning if necessary.
        /// </summary>
        private void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            string guid;
            // Only a resume from sleep is handled, and only when the day recorded in mgr is no
            // longer today.
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Resume:
                    if (mgr.today != data.learn.plan.DateInDays.today)
                    {
                        // With an open course, learning is re-planned without restarting and that
                        // course is reopened. With none open (empty guid), prepareLearning
                        // receives true and nothing is reopened.
                        guid = mgr.memoCourse != null ? mgr.memoCourse.guid : string.Empty;
                        mgr.prepareLearning(mgr.user, guid == string.Empty);
                        if (guid != string.Empty) mgr.startLearn(guid);
                    }
                    break;
            }
        }

        #endregion

        #region buttons and menus processing

        private void mLearnStart_Click(object sender, EventArgs e)
        {
            mgr.startLearn();
        }

        private void mLearnStop_Click(object sender, EventArgs e)
        {
            vis.clear();
            mgr.stopLearn();
        }

        private void mLearnCalendar_Click(object sender, EventArgs e)
        {
            using (calendar.CalendarForm clnd = new calendar.CalendarForm(mgr))
            {
                DialogResult res = clnd.ShowDialog(this);
                // The calendar dialog reports whether the plan changed; the dialog result itself
                // is not used.
                if (clnd.prepareLearningRequired)
                {
                    // On the start page a full re-plan is enough. Inside a course, the plan is
                    // rebuilt with false and the same course is moved back to the new-material
                    // stage by its guid.
                    if (mgr.stage == controllers.LearnManager.STAGE.START)
                        mgr.prepareLearning(this.user);
                    else
                    {
                        string guid = mgr.memoCourse.guid;
                        mgr.prepareLearning(this.user, false);
                        mgr.setStage(guid, controllers.LearnManager.STAGE.NEW_MATERIAL);
                    }
                }
            }

        }

        private void mLearnSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.RestoreDirectory = true;
                sfd.Filter = "smux backup files (*.bak)|*.bak";
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    string fileName = sfd.FileName;
                    // The extension check is case-sensitive: "mine" becomes "mine.bak", while
                    // "MINE.BAK" becomes "MINE.BAK.bak".
                    if (!fileName.EndsWith(".bak"))
                        fileName += ".bak";
                    backupMgr.Backup(fileName, false);
                }
            }
        }

        private void mLearnLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.RestoreDirectory = true;
                ofd.Filter = "smux backup files (*.bak)|*.bak";
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    // Unlike saving, the chosen name is passed on unchanged.
                    backupMgr.RestoreWithBackup(ofd.FileName);
                }
            }
        }

        private void mLearnExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, with its saves and closing backup, before the application
            // loop ends.
            Close();
            Application.Exit();
        }

        #region courses handling operations

        private void mCourseSubscribe_Click(object sender, EventArgs e)
        {
            ((data.learn.plan.interfaces.INavigation)mgr).subscribe();
        }

        private void mCourseUnsubscribe_Click(object sender, EventArgs e)
        {
            string guid = mgr.selectCourseFromList();
            // A null guid means the course list was cancelled; the same rule holds for the reset,
            // reset-optimisation and delete handlers below.
            if (guid == null) return;
            mgr.unsubscribe(guid, true);
        }

        private void mCourseDeactivate_Click(object sender, EventArgs e)
        {
            // Learning stops, as from the menu, only when deactivation reports success.
            if (mgr.deactivate(mgr.course.guid))
                mLearnStop_Click(sender, e);
        }

        private void mCourseReset_Click(object sender, EventArgs e)
        {
            string guid = mgr.selectCourseFromList();
            if (guid == null) return;
            mgr.reset(guid);
        }

        private void mCourseResetOptRec_Click(object sender, EventArgs e)
        {
            string guid = mgr.selectCourseFromList();
            if (guid == null) return;
            mgr.resetOptRec(guid);
        }

        private void mCourseDelete_Click(object sender, EventArgs e)
        {
            string guid = mgr.selectCourseFromList();
            if (guid == null) return;
            mgr.delete(guid);
        }

        private void mCourseSettings_Click(object sender, EventArgs e)
        {
            mgr.showSettings(mgr.memoCourse.guid);
        }

        private void mCourseProperties_Click(object sender, EventArgs e)
        {
            // Needs a loaded course and open storage; the dialog is told whether the course is
            // being edited.
            if (mgr.course == null || !mgr.storage.opened) return;
            using (PropertiesForm pf = new PropertiesForm())
            {
                pf.init(mgr, mgr.stage == controllers.LearnManager.STAGE.EDIT);
                // The course data is updated only on OK, and renamed only when the dialog asked
                // for it.
                if (DialogResult.OK == pf.ShowDialog(this))
                    mgr.updateCourseData(mgr.course, pf.renameRequired);
            }
        }

        private void mCourseInformation_Click(object sender, EventArgs e)
        {
            mgr.showStats(mgr.memoCourse.guid);
        }

        private void ctxCourseInformation_Click(object sender, EventArgs e)
        {
            mCourseInformation_Click(this, new EventArgs());
        }

        private void mCourseCheckAndRepair_Click(object sender, EventArgs e)
        {
            data.learn.course.MemoCourse mc = mgr.selectMemoCourseFromList();
            if (mc == null) return;
            // A course whose data no longer exists is not repaired; its title is shown in an error
            // instead.
            if (mc.exists)
                mgr.checkAndRepair(mc, true);
            else
                data.Txt.MessageError(string.Format(data.Txt.get("learn.error.course-not-found"), mc.title));
        }

        #endregion

        #region course structure and content processing 

            #region courses data structure

        /// <summary>
        /// These structure-editing handlers each forward to mgr with no checks of their own.
        /// </summary>
        private void mItemCut_Click(object sender, EventArgs e)
        {
            mgr.editCut();
        }

        private void mItemCopy_Click(object sender, EventArgs e)
        {
            mgr.editCopy();
        }

        private void mItemPaste_Click(object sender, EventArgs e)
        {
            mgr.editPaste();
        }

        private void mItemRename_Click(object sender, EventArgs e)
        {
            mgr.editRename();
        }

        private void mItemAdd_Click(object sender, EventArgs e)
        {
            mgr.editNewAdd();
        }

        private void mItemInsert_Click(object sender, EventArgs e)
        {
            mgr.editNewInsert();
        }

        private void mItemClone_Click(object sender, EventArgs e)
        {
            mgr.editClone();
        }

        private void mItemChapterCut_Click(object sender, EventArgs e)
        {
            mgr.editChapterCut();
        }
        private void mItemChapterCopy_Click(object sender, EventArgs e)
        {
            mgr.editChapterCopy();
        }

        private void mItemChapterImportQA_Click(object sender, EventArgs e)
        {
            mgr.editChapterImportQA();
        }


        private void mItemDelete_Click(object sender, EventArgs e)
        {
            mgr.editDelete();
        }

            #endregion

        private void mItemTemplate_Click(object sender, EventArgs e)
        {
            using (SelectTemplateForm f = new SelectTemplateForm(mgr))
            {
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    // The template id is set on the item body before its type is changed, then
                    // temporary storage files are released and the page rerendered.
                    mgr.itemBody.templateId = f.newTemplateId;
                    mgr.editChangeItemType(f.newType, f.newChapter);
                    mgr.storage.releaseAllTempFiles();
                    // need to rerender
                    vis.rerender();
                }
            }
        }

        private void mItemAreaPrev_Click(object sender, EventArgs e)
        {
            // Moving between edit areas only applies in the EDIT stage.
            if (mgr.stage == controllers.LearnManager.STAGE.EDIT) vis.editAreaPrev();
        }

        private void mItemAreaNext_Click(object sender, EventArgs e)
        {
            if (mgr.stage == controllers.LearnManager.STAGE.EDIT) vis.editAreaNext();
        }

        private void mItemMedia_Click(object sender, EventArgs e)
        {
            using (forms.components.media.MediaForm f = new forms.components.media.MediaForm(vis, null))
            {
                // The page is rerendered whatever the dialog returned.
                f.ShowDialog(this);
                vis.rerender();
            }
        }

        private void mItemNote_Click(object sender, EventArgs e)
        {
            bNote_Click(sender, e);
        }

        private void mItemGoPrev_Click(object sender, EventArgs e)
        {
            // Page stepping is ignored when the manager reports the course is not navigable.
            if (!mgr.isNavigable) return;
            mgr.goPrev(false);

        }

        private void mItemGoNext_Click(object sender, EventArgs e)
        {
            if (!mgr.isNavigable) return;
            mgr.goNext(false);

        }

        private void mItemGoto_Click(object sender, EventArgs e)
        {
            // Does nothing when the item's parent menu is disabled.
            if (!mItemGoto.OwnerItem.Enabled) return;
            // When free navigation is not allowed, only the current page number is shown.
            if (!mgr.isNavigable)
            {
                data.Txt.MessageInfo(string.Format(data.Txt.get("learn.info.page-num"), mgr.itemBody.pageNum));
                return;
            }
            using (RequestIntegerForm f = new RequestIntegerForm())
            {
                // The dialog starts at the current page and is bounded by the largest node id in
                // the course.
                f.init(data.Txt.get("item.title.jumpto"), data.Txt.get("item.info.jumpto"), mgr.itemBody.pageNum, mgr.course.items.GetMaxNodeId());
                if (DialogResult.OK == f.ShowDialog(this))
                {
                    // gotoPage returns false when no page matches the number, which is then
                    // reported.
                    if (!mgr.gotoPage(f.result))
                        data.Txt.MessageInfo(data.Txt.get("main.error.noitem"));
                }
            }
        }

        private void mItemFind_Click(object sender, EventArgs e)
        {
            mgr.Find();
        }

        private void mItemFindNext_Click(object sender, EventArgs e)
        {
            mgr.FindNext();
        }

        private void mItemFindPrev_Click(object sender, EventArgs e)
        {
            mgr.FindPrev();
        }

        private void mItemFindList_Click(object sender, EventArgs e)
        {
            mgr.FoundList();
        }

        private void mItemVerbose_Click(object sender, EventArgs e)
        {
            mgr.verboseShow();
        }

        private void mItemForget_Click(object sender, EventArgs e)
        {
            mgr.forgetItem();
        }

        private void mItemDismiss_Click(object sender, EventArgs e)
        {
            mgr.dismissItem();
        }


        private void mItemExercisesTypes_Click(object sender, EventArgs e)
        {
            TreeNode node = treeCourse.SelectedNode;
            // The selected tree node's Tag holds the numeric item node id.
            if (node == null || node.Tag == null) return;
            int itemNodeId = (int)node.Tag;
            data.course.items.ItemNode itemNode = mgr.course.items.FindNode(itemNodeId);
            // Walks up from the selected item, itself included, to the nearest node of type
            // PRESENTATION with subtypeId 1000. Reaching the root without one ends the handler.
            while (itemNode.type != data.course.items.ITEM_TYPE.PRESENTATION
                || itemNode.subtypeId != 1000)
            {
                itemNode = itemNode.Parent;
                if (itemNode == null) return;
            }
            using (forms.sins.ExerciseTypesForm f = new forms.sins.ExerciseTypesForm(mgr.memoCourse, itemNode.pageNum))
            {
                setFormAtMousePosition(f);
                // On OK, today's plan is rebuilt for the course, as after a filter change.
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    mgr.memoCourse.prepareLearning(mgr.memoCourse.today, false);
                    mgr.TreeCourse.rebuildTree();
                    mgr.resumeLearn();
                }
            }
        }





        #endregion

        #region other operations

        private void mViewTOC_Click(object sender, EventArgs e)
        {
            // While the left panel is forced hidden, the click only restores the check mark from
            // the stored setting.
            if (hideLeftPanel)
            {
                this.mViewTOC.Checked = data.registry.Reg.personal.showTOC;
                return;
            }
            // The stored value is the inverse of the current check mark; switchTOC then syncs the
            // menu. For example, Checked true gives showTOC false, switchTOC sees the mismatch and
            // unchecks it.
            data.registry.Reg.personal.showTOC = !this.mViewTOC.Checked;
            switchTOC();
        }

        private void switchTOC()
        {
            // Acts only when a menu check mark differs from the stored setting, so repeated calls
            // with nothing changed do nothing.
            if (mViewTOC.Checked != data.registry.Reg.personal.showTOC
                || mViewRepsPanel.Checked != data.registry.Reg.personal.showGraph)
            {
                this.OnResize(new EventArgs());
                mViewTOC.Checked = data.registry.Reg.personal.showTOC;
                mViewRepsPanel.Checked = data.registry.Reg.personal.showGraph;
                // The reps panel item is usable only outside the START stage and while the TOC is
                // shown.
                mViewRepsPanel.Enabled = (mgr.stage != controllers.LearnManager.STAGE.START) && mViewTOC.Checked;

                // switch graph mode also
                if (player.Player.IsInitialized)
                {
                    player.Player.MODE old_mode = player.Player.Mode;
                    // The player shares the TOC area only when both graph and TOC are shown; in
                    // every other case it is a plain control.
                    player.Player.Mode = (data.registry.Reg.personal.showGraph && data.registry.Reg.personal.showTOC)
                        ? player.Player.MODE.PLAYER_AND_TOC : player.Player.MODE.CONTROL;
                    // The graph mode is switched only when the player mode actually changed.
                    if (player.Player.Mode != old_mode)
                        repsGraph.GraphMode =
                            (player.Player.Mode == player.Player.MODE.CONTROL) ?
                            controls.RepsGraph.MODE.PLAYER_LINE_TOC : controls.RepsGraph.MODE.LINE_TOC;
                }
            }
        }

        private void mViewRepsPanel_Click(object sender, EventArgs e)
        {
            data.registry.Reg.personal.showGraph = !this.mViewRepsPanel.Checked;
            switchTOC();
        }

        private void mViewFullScreen_Click(object sender, EventArgs e)
        {
            // The layout of the mode being left is saved before the flag flips, so each mode keeps
            // its own navigation panel position.
            saveWindowPosition();
            data.registry.Reg.personal.showFullScreen = !this.mViewFullScreen.Checked;
            data.registry.Reg.personal.save();
            switchFullScreen();
        }

        /// <summary>
        /// Applies the stored showFullScreen value, hiding the window and pausing rendering during
        /// the change. SwitchUser calls it to apply the stored mode at startup.
        /// </summary>
        private void switchFullScreen()
        {
            mgr.naviForm.Hide();
            vis.suspendRender();
            Visible = false;
            mgr.switchFullScreen();
            SuspendLayout();
            if (!data.registry.Reg.personal.showFullScreen)
            {
                mViewFullScreen.Checked = false;
                FormBorderStyle = FormBorderStyle.Sizable;
                // Restores the window state recorded when full screen was entered.
                WindowState = normalWindowState;
                MainMenuStrip.Visible = true;
                data.registry.Reg.personal.showFullScreen = false;
                topPanel.Visible = false;
                searchPanel.Visible = false;
                mWindowMinimize.Visible = false;
                mWindowFullScreen.Image = Properties.Resources.WindowFullScreen;
            }
            else
            {
                mViewFullScreen.Checked = true;
                // Records the current state for the way back, then covers the primary screen with
                // a borderless window.
                normalWindowState = WindowState;
                FormBorderStyle = FormBorderStyle.None;
                Bounds = Screen.PrimaryScreen.Bounds;
                MainMenuStrip.Visible = false;
                data.registry.Reg.personal.showFullScreen = true;
                // The top panel is pinned to the top-right corner, with the search panel 30 pixels
                // to its left. Search stays hidden for pages in the HTML_INJECTED context.
                topPanel.Location = new Point(this.ClientSize.Width - topPanel.Width, 1);
                topPanel.Visible = true;
                searchPanel.Location = new Point(this.topPanel.Left - searchPanel.Width - 30, 1);
                searchPanel.Visible = !(vis.context == visualize.Visualizer.CONTEXT.HTML_INJECTED);
                mWindowMinimize.Visible = true;
                mWindowFullScreen.Image = Properties.Resources.WindowWindow;
            }
            ResumeLayout();
            // Runs after the mode change so the panel position stored for the new mode applies.
            loadWindowPosition();
            Visible = true;
            vis.resumeRender(true);
            mgr.naviForm.Show();
            // The back buffer is rebuilt for the new client size before repainting.
            CreateBackBuffer();
            DrawBackBuffer();
            Invalidate();
            // Brings the TOC and graph check marks and player mode in line with the settings.
            switchTOC();
        }

        /// <summary>
        /// In windowed mode it stores the panel location, the window state and, only in the Normal
        /// state, the bounds. A maximised window therefore keeps the last normal bounds. In full
        /// screen only the panel location is stored.
        /// </summary>
        private void saveWindowPosition()
        {
            data.registry.UserOptionsFile uo = data.registry.Reg.personal;
            if (!uo.showFullScreen)
            {
                uo.buttonsNormal = mgr.naviForm.Location;
                uo.windowState = WindowState;
                if (uo.windowState == FormWindowState.Normal)
                    uo.windowBounds = this.Bounds;
            }
            else
            {
                uo.buttonsFullScreen = mgr.naviForm.Location;
            }
            uo.save();
        }

        /// <summary>
        /// Empty stored values act as "never saved": the bounds are left as they are and the panel
        /// goes to the bottom-right of the window.
        /// </summary>
        private void loadWindowPosition()
        {
            data.registry.UserOptionsFile uo = data.registry.Reg.personal;
            if (!uo.showFullScreen)
            {
                WindowState = uo.windowState;
                if (!uo.windowBounds.IsEmpty && uo.windowState == FormWindowState.Normal)
                    Bounds = uo.windowBounds;
                if (!uo.buttonsNormal.IsEmpty)
                    mgr.naviForm.Location = uo.buttonsNormal;
                else
                    mgr.naviForm.SetInRightBottom(Bounds);
            }
            else
            {
                if (!uo.buttonsFullScreen.IsEmpty)
                    mgr.naviForm.Location = uo.buttonsFullScreen;
                else
                    mgr.naviForm.SetInRightBottom(Bounds);
            }
            // navigation bar -> open semitransparent
            Rectangle bnds = uo.showTranspNavi ? Screen.PrimaryScreen.Bounds : this.ClientRectangle;
            // A transparent panel is kept on the primary screen, an embedded one inside the client
            // area.
            mgr.naviForm.SetInBounds(bnds);
        }

        private void mViewEditMode_Click(object sender, EventArgs e)
        {
            // Question and answer modes start editing, edit and select modes stop it, and other
            // modes change nothing.
            switch (vis.mode)
            {
                case visualize.Visualizer.MODE.QUESTION:
                case visualize.Visualizer.MODE.ANSWER:
                    mgr.startEdit();
                    break;
                case visualize.Visualizer.MODE.EDIT:
                case visualize.Visualizer.MODE.SELECT:
                    mgr.stopEdit();
                    break;
            }
            // Editing that ends with nothing to learn has drawn the start page, with the course
            // closed: there is no course page to draw again.
            if (mgr.stage != controllers.LearnManager.STAGE.START)
                vis.rerender();
        }

        private void mUserSwitch_Click(object sender, EventArgs e)
        {
            // set new current display options
            saveWindowPosition();
            // The current user is kept when the dialog is cancelled, or when the same login is
            // chosen without a language change.
            using (forms.user.UserLoginForm ulf = new forms.user.UserLoginForm(false))
            {
                if (ulf.ShowDialog(this) == DialogResult.Cancel) return;
                if (this.user != null && this.user.login == ulf.result.login
                    && !ulf.result.isLangDiffrent(data.registry.Reg.personal.uiLang)) return;
                switchUser = ulf.result;
            }
            // Closing hands the chosen user to the code reading switchUser; FormClosing skips the
            // closing backup because switchUser is now set.
            Close();
        }

        /// <summary>
        /// Tears down and rebuilds the whole window for the current user: it drops the old
        /// visualizer, manager and browser bridge and clears all controls. It then sets the culture
        /// and recreates the designer controls and the subsystems. After that it re-plans learning,
        /// applies full screen, shows the navigation panel and restarts the server client.
        /// </summary>
        private void SwitchUser()
        {
            // first we clear previous visualization
            vis = null;
            // The previous manager is disposed before the controls it uses are cleared.
            DisposeObject(mgr);
            browser = null;
            SuspendLayout();
            Controls.Clear();
            // uiLang 1, 2 and 3 choose the matching culture and text table, and any other value
            // falls back to en-US with table 0. Passing false ignores the user's regional
            // overrides in Windows.
            switch (data.registry.Reg.personal.uiLang)
            {
                case 1:
                    System.Globalization.CultureInfo cultureProvider1 = new System.Globalization.CultureInfo("pl-PL", false);
                    System.Threading.Thread.CurrentThread.CurrentCulture = cultureProvider1;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = cultureProvider1;
                    data.Txt.init(1);
                    break;
                case 2:
                    System.Globalization.CultureInfo cultureProvider2 = new System.Globalization.CultureInfo("de-DE", false);
                    System.Threading.Thread.CurrentThread.CurrentCulture = cultureProvider2;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = cultureProvider2;
                    data.Txt.init(2);
                    break;
                case 3:
                    System.Globalization.CultureInfo cultureProvider3 = new System.Globalization.CultureInfo("pt-BR", false);
                    System.Threading.Thread.CurrentThread.CurrentCulture = cultureProvider3;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = cultureProvider3;
                    data.Txt.init(3);
                    break;
                default:
                    System.Globalization.CultureInfo cultureProvider = new System.Globalization.CultureInfo("en-US", false);
                    System.Threading.Thread.CurrentThread.CurrentCulture = cultureProvider;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = cultureProvider;
                    data.Txt.init(0);
                    break;
            }
            // Rebuilds every designer control after Controls.Clear, under the culture set above.
            InitializeComponent();
            if (data.registry.Reg.personal.mediaPlayer != player.PLAYER_TYPE.Flash)
            {
                player.Player.Init(this, data.registry.Reg.personal.showGraph
                    ? player.Player.MODE.PLAYER_AND_TOC : player.Player.MODE.CONTROL);
            }

            // initialize new
            // temporarily disable source
            mToolSeparator2.Visible = false;
            mToolsShowSource.Visible = false;
            mToolsShowSource.Enabled = false;
            // The visualizer must exist before the manager, and the manager before the bridge and
            // phrases manager that take it.
            vis = new visualize.VisualizerEx(this);

            mgr = new controllers.LearnManager(vis, treePlan, repsGraph, this);
            mgr.SelectCourse += new EventHandler(mCourseSubscribe_Click);
            mgr.UpdateInterface += new EventHandler<data.learn.plan.UpdateUIEventArgs>(treePlan_UpdateInterface);
            browser = new visualize.BrowserBridge(vis, mgr);
            metaMgr = new controllers.PhrasesManager(mgr, vis);
            metaMgr.register(browser);
            // The panel is created hidden here; it is shown by the second call after full screen
            // is applied.
            openNaviPanel(false);
            InitializePainting();
            // UNDEFINED forces the next stage change to be seen as new.
            oldStage = controllers.LearnManager.STAGE.UNDEFINED;
            topPanel.Visible = false;
            searchPanel.Visible = false;
            ResumeLayout();

            // Rendering is held while the plan is prepared, and resuming with false redraws
            // nothing yet.
            vis.suspendRender(); // not necessary before container is shown
            // initialize learning subsystem
            mgr.prepareLearning(this.user);
            vis.resumeRender(false);

            switchFullScreen();
            openNaviPanel(true);

            forms.InstalledCourseForm.checkInstalledCourses(mgr, mgr);

            // Set up internet communication

            if (serverClient != null) serverClient.Dispose();
            serverClient = new data.sync.ServerClient(mgr);
            serverClient.Start();
            serverClient.ConnectNow();
        }

        private void mUserCreate_Click(object sender, EventArgs e)
        {
            using (forms.user.UserLoginForm ulf = new forms.user.UserLoginForm(false))
                ulf.CreateUser();
        }

        private void mUserChangeDetails_Click(object sender, EventArgs e)
        {
            using (forms.user.UserLoginForm ulf = new forms.user.UserLoginForm(false))
            {
                ulf.ChangeDetails(this.user);
                // Only the custom page shows user details, so only that context is rendered again.
                if (vis.context == visualize.Visualizer.CONTEXT.CUSTOM) // rerender to see new data
                    vis.render(mgr);
            }
        }

        private void mUserChangePwd_Click(object sender, EventArgs e)
        {
            using (forms.user.UserLoginForm ulf = new forms.user.UserLoginForm(false))
                ulf.ChangePassword(this.user);
        }

        private void mUserRemove_Click(object sender, EventArgs e)
        {
            using (forms.user.UserLoginForm ulf = new forms.user.UserLoginForm(false))
            {
                string login = this.user.login;
                data.learn.User current = this.user;
                // user is cleared before removal, so the later FormClosing skips saving the window
                // position and the closing backup for the removed account; answered No, it stays.
                this.user = null;
                // RemoveUser returning false means the removal did not happen, so the user is
                // restored.
                if (!ulf.RemoveUser(login)) this.user = current;
            }
        }

        private void mToolsGlossary_Click(object sender, EventArgs e)
        {
            if (mgr.course == null) return;
            // Glossary courses open the glossary form, vocabulary courses open the phrases manager
            // on its levels tab, and other courses do nothing.
            if (mgr.course.isGlossary)
            {
                using (DORDANOR.forms.glossary.GlossaryForm gf = new DORDANOR.forms.glossary.GlossaryForm(mgr.course.glossary, mgr.storage))
                    gf.ShowDialog(this);
            }
            else
            {
                if (mgr.course.isVocabulary && metaMgr != null)
                {
                    metaMgr.show(controllers.PhrasesManager.TAB.LEVELS);
                    this.roundPhrases.Checked = true;
                }
            }
        }

        private void mToolsSynchronizationStart_Click(object sender, EventArgs e)
        {
            synchro.SyroTroNetPeer peer = new synchro.SyroTroNetPeer(new synchro.UserLog());
            System.Collections.Generic.List<synchro.Course> courses = peer.GetCourses();
            // null: the service refused the account
            if (courses == null)
            {
                data.Txt.MessageError(data.Txt.get("synchro.login-failed"));
                return;
            }
            // The local course list is checked with the service before the selection dialog is
            // built.
            System.Collections.Generic.List<string> validCourses = peer.ValidateCourses(new synchro.XMLSerializer().CreateCourseList());
            using (MultiSelectCourseForm selectForm = new MultiSelectCourseForm(courses, validCourses, this))
            {
                if (selectForm.ShowDialog(this) != DialogResult.OK) return;
                // the progress form works through its Owner, so it is shown with one
                new synchro.SynchroProgressForm(selectForm.Courses, mgr, user, peer, this).ShowDialog(this);
            }
        }

        private void mToolsSynchronizationConfiguration_Click(object sender, EventArgs e)
        {
            using (synchro.SynchroConfigurationForm configurationForm = new synchro.SynchroConfigurationForm())
                configurationForm.ShowDialog(this);
        }

        /// <summary>
        /// The next synchronisation sends every page and item again, as the first one did.
        /// </summary>
        private void resetStateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sets LastSynchro to zeroDate in every Courses row through a bound parameter.
            data.database.SQLite db = data.database.SQLite.getInstance();
            db.prepareQuery("UPDATE Courses SET LastSynchro=$LastSynchro");
            db.addParam("LastSynchro", data.learn.plan.DateInDays.zeroDate);
            db.executeNonQuery();
            // The open course's in-memory copy is reset as well, since a later save could
            // otherwise write the old date back.
            if (mgr.memoCourse != null)
                mgr.memoCourse.lastSynchro = data.learn.plan.DateInDays.zeroDate;
        }

        private void mToolsUpgrade_Click(object sender, EventArgs e)
        {
            // Opens the update dialog with false as its second argument.
            using (updating.UpdateForm dlg = new updating.UpdateForm(mgr, false))
                dlg.ShowDialog(this);
        }

        #endregion
        #endregion

    }
}
