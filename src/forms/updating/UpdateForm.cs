/*
 * Runs a dialog that checks a server for newer application and course versions, then downloads and
 * applies them on a background thread while showing progress and messages in the window. The first
 * check stores the parsed reply in `ur`, and later checks and both update workers reuse it. The
 * application path backs up data, swaps in a newer updater if there is one, downloads the new
 * package and then starts the updater and exits. The course path closes the open course, downloads
 * each chosen patch zip, unpacks its entries next to the course file and reapplies the course; a
 * patch zip can also be picked from disk. Without admin rights, each update action instead
 * restarts the program elevated with an argument naming the update type, which the Shown handler
 * reads back to resume.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.files;
using DORDANOR.data.files.network;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.activation;
using DORDANOR.forms.sql;

namespace DORDANOR.forms.updating
{
    /// <summary>
    /// Window holding the message log, the list of course patches and the progress bar. Methods
    /// called from worker threads send their control access back to the UI thread through Invoke.
    /// </summary>
    public class UpdateForm : CustomForm
    {
        /// <summary>
        /// Members match imageList1's images by position (info, warning, error, OK), because log
        /// casts the value straight to an image index.
        /// </summary>
        public enum ICON
        {
            INFO,
            WARNING,
            ERROR,
            OK
        }

        /// <summary>
        /// Member names are written to the command line for elevated restarts and parsed back in
        /// UpdateForm_Shown, so renaming a member stops such an update from resuming.
        /// </summary>
        private enum UPDATE_TYPE
        {
            APPLICATION,
            COURSES_SELECTED,
            COURSES_FROMFILE
        }

        /// <summary>
        /// Current worker thread; bAbort_Click aborts it and FormClosing blocks a user close while
        /// it is alive.
        /// </summary>
        private Thread thUpdate = null;
        /// <summary>
        /// Set by the Abort button and cleared by startStop(true); the workers' ArgumentException
        /// handlers read it to log "aborted" instead of "no connection".
        /// </summary>
        private bool abort = false;
        private bool autostart = false;
        /// <summary>
        /// Time of the last progress repaint; downloadProgress skips calls that come less than 0.3
        /// s after it. makeUpdate resets it when a run starts.
        /// </summary>
        private DateTime lastPr;
        /// <summary>
        /// Course manager; may be null, in which case closing the course, course patching and
        /// patching from a file are skipped.
        /// </summary>
        private ICourseList mgr;
        /// <summary>
        /// Server reply cached by getUpdatesDataFromServer; once set it is not fetched again by
        /// this form, and removeItemsFromAvailableUpdates edits its course patch lists in place.
        /// </summary>
        private UpdateResultEx ur = null;
        /// <summary>
        /// Lets closeCourse close the course only once per form.
        /// </summary>
        private bool courseClosed;
        /// <summary>
        /// Taken from the LearnManager's backup host when it has one; while null, no backup is made
        /// before updating and no skip-backup flag is set.
        /// </summary>
        private DORDANOR.forms.backup.BackupManager backup;
        /// <summary>
        /// Current user, whose login is passed on as a quoted argument when the program restarts
        /// elevated.
        /// </summary>
        private User user;

        private IContainer components = null;
        private ListView Messages;
        private ColumnHeader columnHeader;
        private Button bCheck;
        private Button bClose;
        private Button bAbort;
        private ProgressBar progressBar;
        private ImageList imageList1;
        private GroupBox groupBox1;
        private Label DownloadedLabel;
        private Panel panel;
        private Button bFromFile;
        private OpenFileDialog openFileDialog1;
        private ListView listViewCourseUpdates;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Button bDownload;
        private ColumnHeader columnHeader3;
        private ImageList imageList2;

        /// <summary>
        /// Static, so it is shared by every instance: each constructor sets it and any form's
        /// FormClosed clears it.
        /// </summary>
        private static bool isOpened = false;
        public static bool IsOpened
        {
            get { return isOpened; }
        }

        /// <summary>
        /// Puts the buttons into their idle state; the backup manager and the user are taken from
        /// mgr only when it is a LearnManager, other ICourseList implementations leave both null.
        /// </summary>
        public UpdateForm(ICourseList mgr, bool autostart)
        {
            InitializeComponent();

            InitializeForm(panel);

            // Without admin rights these two buttons lead to an elevated restart, so they show the
            // shield icon.
            if (!VistaSecurity.isAdmin)
            {
                VistaSecurity.AddShieldToButton(bFromFile);
                VistaSecurity.AddShieldToButton(bDownload);
            }

            DownloadedLabel.Text = "";

            bAbort.Enabled = false;
            bClose.Enabled = true;
            bCheck.Enabled = true;
            // Download stays hidden until a patch row is checked;
            // listViewCourseUpdates_ItemChecked shows it.
            bDownload.Visible = false;

            this.mgr = mgr;
            this.autostart = autostart;
            this.courseClosed = false;

            isOpened = true;

            this.backup = null;
            this.user = null;
            if (mgr != null && mgr is LearnManager)
            {
                LearnManager man = mgr as LearnManager;
                DORDANOR.forms.backup.IBackupHost backupHost = man.BackupHost;
                if (backupHost != null && backupHost.BackupMgr != null)
                {
                    this.backup = backupHost.BackupMgr;
                }

                this.user = man.user;
            }
        }

        /// <summary>
        /// Fetches or reuses the server reply on the UI thread, then either offers the application
        /// update or lists the course patches with the ids from getFreeAndActivatedUpdatesIds
        /// already checked.
        /// </summary>
        private void bCheck_Click(object sender, EventArgs e)
        {
            bool errorOccured = false;
            try
            {
                getUpdatesDataFromServer();
            }
            catch (Exception ex)
            {
                errorOccured = true;

                // Both types come from an empty reply or a failed request, so they get the
                // no-connection message rather than the raw exception text.
                if (ex is ArgumentException || ex is System.Net.WebException)
                {
                    log(Txt.get("update.info.no-connection"), ICON.ERROR);
                }
                else
                {
                    log(ex.Message, ICON.ERROR);
                }
            }
            finally
            {
                // Check is disabled whatever the outcome; only startStop(false) turns it back on.
                bCheck.Enabled = false;
            }

            if (!errorOccured && ur != null)
            {
                // A newer application build takes priority: course patches are not listed at all
                // in this case.
                if (ur.availableTutor.version > ur.localTutor)
                {
                    if (System.Windows.Forms.DialogResult.Yes == Txt.MessageRequest_Yes(Txt.get("update.info.new-available")))
                    {
                        makeUpdate(UPDATE_TYPE.APPLICATION);
                    }
                    else
                    {
                        log(Txt.get("update.info.aborted"), ICON.WARNING);
                    }
                }
                else
                {
                    if (ur.isAnyCourseUpdateAvailable())
                    {
                        List<int> freeAndActivatedUpdatesIds = getFreeAndActivatedUpdatesIds();
                        loadUpdatesListView(freeAndActivatedUpdatesIds);
                    }
                    else
                    {
                        log(Txt.get("update.info.not-required"), ICON.INFO);
                        log(Txt.get("update.info.no-patches"), ICON.INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens when no row is checked.
        /// </summary>
        private void bDownload_Click(object sender, EventArgs e)
        {
            if (listViewCourseUpdates.CheckedItems.Count > 0)
            {
                makeUpdate(UPDATE_TYPE.COURSES_SELECTED);
            }
        }

        /// <summary>
        /// The flag is set before the thread is aborted, so a failed download caught by the worker
        /// is reported as aborted; the controls are reset at once, without waiting for the thread
        /// to end.
        /// </summary>
        private void bAbort_Click(object sender, EventArgs e)
        {
            abort = true;
            if (thUpdate != null)
            {
                thUpdate.Abort();
            }
            startStop(false);
        }

        /// <summary>
        /// Resumes an update passed on the command line, in the form written by makeUpdate and
        /// bFromFile_Click before an elevated restart. Does nothing unless the form was opened with
        /// autostart.
        /// </summary>
        private void UpdateForm_Shown(object sender, EventArgs e)
        {
            if (autostart)
            {
                // A value such as "COURSES_SELECTED [12,40]" loses its bracketed id list and
                // surrounding spaces, leaving "COURSES_SELECTED" for the enum lookup.
                string updateVal = CmdArguments.GetValue(CmdArguments.UPDATE);
                string updateValClean = Regex.Replace(updateVal, @"\[.*\]", string.Empty).Trim();
                if (Enum.IsDefined(typeof(UPDATE_TYPE), updateValClean))
                {
                    UPDATE_TYPE type = (UPDATE_TYPE)Enum.Parse(typeof(UPDATE_TYPE), updateValClean);                        
                    switch (type)
                    {
                        case UPDATE_TYPE.APPLICATION:
                        case UPDATE_TYPE.COURSES_FROMFILE:
                            makeUpdate(type);
                            break;

                        case UPDATE_TYPE.COURSES_SELECTED:
                            try
                            {
                                // Repaints the form before the blocking server request.
                                Refresh();
                                getUpdatesDataFromServer();
                            }
                            catch (Exception ex)
                            {
                                if (ex is UnauthorizedAccessException)
                                {
                                    log(Txt.get("update.info.unauthorized-access"), ICON.ERROR);
                                }
                                else if (ex is ArgumentException)
                                {
                                    log(Txt.get("update.info.no-connection"), ICON.ERROR);
                                }
                                else
                                {
                                    log(ex.Message, ICON.ERROR);
                                }
                                return;
                            }
                            // The ids are parsed from the full value, brackets included; ids that
                            // the server no longer lists cannot be checked, because only listed
                            // rows get checked.
                            List<int> ids = getCheckedUpdatesIdsFromParameter(updateVal);
                            loadUpdatesListView(ids);
                            // Starts downloading at once when any of the passed ids are still
                            // listed.
                            if (listViewCourseUpdates.CheckedItems.Count > 0)
                            {
                                makeUpdate(UPDATE_TYPE.COURSES_SELECTED);
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // A value that is not an UPDATE_TYPE name just runs a normal check.
                    bCheck.PerformClick();
                }
            }
        }

        /// <summary>
        /// While a worker runs, a user close aborts it and cancels this close, so the user has to
        /// close again; closes caused by Application.Exit, such as the one in restart, go through.
        /// </summary>
        private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (thUpdate != null && thUpdate.IsAlive && e.CloseReason != CloseReason.ApplicationExitCall)
            {
                bAbort_Click(sender, e);
                e.Cancel = true;
            }
        }

        private void UpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            isOpened = false;
        }

        /// <summary>
        /// Shows Download whenever at least one row is checked, including rows checked in code by
        /// loadUpdatesListView.
        /// </summary>
        private void listViewCourseUpdates_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            bool courseChecked = listViewCourseUpdates.CheckedItems.Count > 0;

            bDownload.Visible = courseChecked;
            if (courseChecked)
            {
                bDownload.BringToFront();
            }
        }

        /// <summary>
        /// Raised before a check state changes. For a paid patch that is not activated it shows the
        /// details dialog and cancels the check unless the user confirms; for a free patch with
        /// both a name and a description it only shows the details.
        /// </summary>
        private void listViewCourseUpdates_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Checks made while no item has focus pass straight through without any dialog.
            if (listViewCourseUpdates.FocusedItem == null)
            {
                return;
            }

            ListViewItem li = listViewCourseUpdates.Items[e.Index];
            if (li == null || li.Tag == null || !(li.Tag is UpdatePatch))
            {
                return;
            }
                        
            UpdatePatch up = li.Tag as UpdatePatch;
            if (e.NewValue == CheckState.Checked)
            {
                if (up.IsPaid)
                {
                    // Paid patches whose product is already activated are checked with no dialog.
                    if (Activation.IsActivated(up.productId))
                    {
                        return;
                    }

                    using (UpdateDetailsForm form = new UpdateDetailsForm(up))
                    {
                        // Any answer other than OK leaves the paid patch unchecked.
                        if (form.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                        {
                            e.NewValue = CheckState.Unchecked;
                            // Mono's ListViewItem ticks the item whatever NewValue says: untick it after.
                            BeginInvoke((MethodInvoker)delegate { li.Checked = false; });
                        }
                    }
                }
                else if (up.name != string.Empty && up.description != string.Empty)
                {
                    using (UpdateDetailsForm form = new UpdateDetailsForm(up))
                    {
                        form.ShowDialog(this);
                    }
                }
            }
        }

        #region upate progress
        /// <summary>
        /// Progress callback for FileDownloader and for zip unpacking; moves to the UI thread and
        /// repaints at most once every 0.3 s.
        /// </summary>
        private delegate void UpdateProgressDelegate(long bytesRead, long totalBytes);
        private void downloadProgress(long bytesRead, long totalBytes)
        {
            if (progressBar.InvokeRequired)
            {
                UpdateProgressDelegate d = new UpdateProgressDelegate(downloadProgress);
                Invoke(d, new object[] { bytesRead, totalBytes });
                return;
            }

            TimeSpan dif = DateTime.Now.Subtract(lastPr);
            if (dif.TotalSeconds < 0.3) return;

            lastPr = DateTime.Now;

            // A negative total, meaning the size is unknown, is set to the bytes read so far, so
            // the bar shows full.
            if (totalBytes < 0) totalBytes = bytesRead;
            progressBar.Maximum = Convert.ToInt32(totalBytes);
            progressBar.Value = Convert.ToInt32(bytesRead);
            DownloadedLabel.Text = Txt.formatFileSize(bytesRead);
        }

        private delegate void ComputeProgressDelegate(int bytesRead, int totalBytes);
        /// <summary>
        /// Shows done out of total as a bar and a whole percentage: 3 of 8 gives 100*3/8 = 37%, as
        /// integer division rounds down.
        /// </summary>
        public void computeProgress(int done, int total)
        {
            if (progressBar.InvokeRequired)
            {
                ComputeProgressDelegate d = new ComputeProgressDelegate(computeProgress);
                Invoke(d, new object[] { done, total });
                return;
            }

            // A negative total counts as finished, and done is capped at total so Value never
            // exceeds Maximum.
            if (total < 0) total = done;
            if (done > total) done = total;
            progressBar.Maximum = total;
            progressBar.Value = done;
            DownloadedLabel.Text = string.Format("{0}%", 100 * done / total);
        }

        /// <summary>
        /// Fills the bar to 100% when a download ends.
        /// </summary>
        private void downloadComplete()
        {
            computeProgress(1, 1);
        }

        private void downloadError()
        {
            log(Txt.get("update.info.no-connection"), ICON.ERROR);
        }
        #endregion

        private delegate void RestartDelegate();
        /// <summary>
        /// On the UI thread: tells the user a restart is needed, saves registry flags so the
        /// program starts again after updating, skips the backup on that restart, starts the
        /// updater and exits the application.
        /// </summary>
        private void restart()
        {
            if (InvokeRequired)
            {
                RestartDelegate d = new RestartDelegate(restart);
                Invoke(d);
                return;
            }

            // Without a reply there is no updater path to start.
            if (ur == null) return;

            Txt.MessageInfo(Txt.get("update.info.restart-required"));

            Reg.options.clearUpdateValues();
            Reg.personal.startAfterUpdate = true;
            Reg.personal.save();

            if (backup != null)
            {
                backup.SkipBackupDuringNextRestart();
            }

            var process = new Process
            {
                StartInfo =
                {
                    CreateNoWindow = false,
                    FileName = ur.getUpdaterPath(),
                    UseShellExecute = true
                }
            };

            process.Start();
            // FormClosing lets this close through because its reason is ApplicationExitCall, even
            // though the worker thread is still in its finally block.
            Application.Exit();
        }

        private delegate void CloseCourseDelegate();
        /// <summary>
        /// Closes the manager's open course on the UI thread before course files are overwritten.
        /// </summary>
        private void closeCourse()
        {
            if (progressBar.InvokeRequired)
            {
                CloseCourseDelegate d = new CloseCourseDelegate(closeCourse);
                Invoke(d);
                return;
            }

            if (courseClosed)
            {
                return;
            }

            if (mgr != null)
            {
                mgr.closeCourse();
                // The flag is set only when a manager exists; without one the call does nothing
                // each time.
                courseClosed = true;
            }
        }

        private delegate void LogDelegate(string message, ICON type);
        /// <summary>
        /// Appends a message with its ICON image to the Messages list from any thread and scrolls
        /// it into view; null messages are dropped.
        /// </summary>
        public void log(string message, ICON type)
        {
            if (progressBar.InvokeRequired)
            {
                LogDelegate d = new LogDelegate(log);
                Invoke(d, new object[] { message, type });
                return;
            }

            if (message != null)
            {
                // A literal "(null)" text is replaced by the localized unknown-error message.
                if (message == "(null)")
                {
                    message = Txt.get("update.error.unknown-error");
                }

                ListViewItem li = new ListViewItem(message, (int)type);
                Messages.Items.Add(li);
                li.EnsureVisible();
                Messages.Refresh();
            }
        }

        private delegate void StartStopDelegate(bool processing);
        /// <summary>
        /// Switches the controls between the running and idle states. makeUpdate, bFromFile_Click
        /// and startDownload call it with true; the course and file workers call it with false when
        /// they end.
        /// </summary>
        private void startStop(bool processing)
        {
            if (progressBar.InvokeRequired)
            {
                StartStopDelegate d = new StartStopDelegate(startStop);
                Invoke(d, new object[] { processing });
                return;
            }

            // A Maximum of 0 empties the bar; the progress callbacks set the real range later.
            progressBar.Minimum = 0;
            progressBar.Maximum = 0;
            progressBar.Value = 0;

            if (processing)
            {
                DownloadedLabel.Text = Txt.formatFileSize(0); ;
                bAbort.Enabled = true;
                bClose.Enabled = false;
                bCheck.Enabled = false;
                bFromFile.Enabled = false;
                bDownload.Visible = false;

                // Clears an earlier abort so the new run is not reported as aborted.
                abort = false;

                listViewCourseUpdates.Enabled = false;
            }
            else
            {
                DownloadedLabel.Text = "";
                bAbort.Enabled = false;
                bClose.Enabled = true;
                bCheck.Enabled = true;
                bFromFile.Enabled = true;
                // Download comes back only if rows are still checked; applied patches have been
                // removed from the list by then.
                bDownload.Visible = listViewCourseUpdates.CheckedItems.Count > 0 ;

                listViewCourseUpdates.Enabled = true;
            }
        }

        private delegate void PrepareLearningAfterUpdateDelegate();
        /// <summary>
        /// On the UI thread, stops and prepares learning again for the current user so the patched
        /// course is loaded; done only for a LearnManager that has a user.
        /// </summary>
        private void prepareLearningAfterUpdate()
        {
            if (InvokeRequired)
            {
                PrepareLearningAfterUpdateDelegate d = new PrepareLearningAfterUpdateDelegate(prepareLearningAfterUpdate);
                Invoke(d);
                return;
            }

            if (mgr != null && mgr is LearnManager)
            {
                LearnManager learnMan = mgr as LearnManager;
                if (learnMan.user != null)
                {
                    learnMan.stopLearn();
                    learnMan.prepareLearning(learnMan.user);
                }
            }
        }

        private delegate void RemoveItemsFromAvailableUpdatesDelegate(List<UpdatePatch> updatedPatches);
        /// <summary>
        /// Drops applied patches from the list view and from the cached ur course lists, so the
        /// cached reply matches what the list shows.
        /// </summary>
        private void removeItemsFromAvailableUpdates(List<UpdatePatch> updatedPatches)
        {
            if (InvokeRequired)
            {
                RemoveItemsFromAvailableUpdatesDelegate d = new RemoveItemsFromAvailableUpdatesDelegate(removeItemsFromAvailableUpdates);
                Invoke(d, new object[] { updatedPatches });
                return;
            }

            foreach (ListViewItem li in listViewCourseUpdates.Items)
            {
                UpdatePatch itemPatch = li.Tag as UpdatePatch;
                if (itemPatch != null && updatedPatches.Contains(itemPatch))
                {
                    listViewCourseUpdates.Items.Remove(li);
                }
            }

            foreach (UpdateCourse course in ur.courses)
            {
                foreach (UpdatePatch updatedPatch in updatedPatches)
                {
                    if (course.availablePatches.Contains(updatedPatch))
                    {
                        course.availablePatches.Remove(updatedPatch);
                    }
                }
            }
        }

        private delegate void MakeBackupBeforeUpdateDelegate();
        /// <summary>
        /// Runs the backup on the UI thread, so the worker waits until it finishes; Abort is
        /// disabled meanwhile. Callers then read LastBackupSuccess.
        /// </summary>
        private void makeBackupBeforeUpdate()
        {
            if (InvokeRequired)
            {
                MakeBackupBeforeUpdateDelegate d = new MakeBackupBeforeUpdateDelegate(makeBackupBeforeUpdate);
                Invoke(d);
                return;
            }
            
            if (this.backup != null)
            {
                bAbort.Enabled = false;
                this.backup.Backup(true);
                bAbort.Enabled = true;
            }
        }

        /// <summary>
        /// Wraps a value in double quotes and puts a backslash before each inner quote; ab"c
        /// becomes "ab\"c" and null becomes "".
        /// </summary>
        private static string quoteArgument(string value)
        {
            return string.Format("\"{0}\"", (value ?? string.Empty).Replace("\"", "\\\""));
        }

        /// <summary>
        /// With admin rights starts the chosen update: the application or the checked courses on a
        /// worker thread, or patching from a file through the From file button. Without them it
        /// asks the user and restarts elevated with the UPDATE switch, the type name, the bracketed
        /// ids for selected courses and the quoted user login.
        /// </summary>
        private void makeUpdate(UPDATE_TYPE type)
        {
            if (VistaSecurity.isAdmin)
            {
                lastPr = DateTime.Now;
                startStop(true);
                switch (type)
                {
                    case UPDATE_TYPE.APPLICATION:
                        thUpdate = new Thread(updateApplication);
                        thUpdate.IsBackground = true;
                        thUpdate.Start();
                        break;

                    case UPDATE_TYPE.COURSES_SELECTED:
                        // The ids are read here on the UI thread and passed to the worker as its
                        // start argument.
                        List<int> checkedIds = getCheckedUpdatesIds();
                        thUpdate = new Thread(updateCourses);
                        thUpdate.IsBackground = true;
                        thUpdate.Start(checkedIds);
                        break;

                    case UPDATE_TYPE.COURSES_FROMFILE:
                        // bFromFile_Click sets the running state itself, so the state set above is
                        // undone first.
                        startStop(false);
                        bFromFile.PerformClick();
                        break;

                    default:
                        return;
                }
            }
            else
            {
                if (Txt.MessageRequest_OK(Txt.get("update.info.unauthorized-access")) == System.Windows.Forms.DialogResult.OK)
                {
                    // Sets the skip-backup flag for the elevated restart; the update it resumes
                    // can make its own backup.
                    if (this.backup != null)
                    {
                        this.backup.SkipBackupDuringNextRestart();
                    }

                    // With patches 12 and 40 checked this builds the UPDATE switch followed by
                    // "COURSES_SELECTED [12,40]", which UpdateForm_Shown splits back into type and
                    // ids.
                    string arg = string.Format("{0} {1}", CmdArguments.UPDATE, type);
                    if (type == UPDATE_TYPE.COURSES_SELECTED)
                    {
                        arg += getUpdateParameterValueFromCheckedUpdates();
                    }
                    if (this.user != null)
                    {
                        arg += string.Format(" /user {0}", quoteArgument(this.user.login));
                    }

                    VistaSecurity.RestartElevated(arg);
                }
                else
                {
                    log(Txt.get("update.info.aborted"), ICON.WARNING);
                }
            }
        }

        /// <summary>
        /// Worker for the application update: backs up, replaces the updater when the server has a
        /// newer one, downloads the new package beside the executable and restarts only when that
        /// file exists.
        /// </summary>
        private void updateApplication()
        {
            string path = string.Empty;
            bool donwloadedNewVersion = false;            
            try
            {
                // Reuses the cached reply when a check already ran.
                getUpdatesDataFromServer();
                // main application require update
                if (ur.availableTutor.version > ur.localTutor)
                {
                    if (this.backup != null)
                    {
                        makeBackupBeforeUpdate();
                        // Stops before any file is touched if the backup did not succeed.
                        if (!this.backup.LastBackupSuccess)
                        {
                            log(Txt.get("backup-restore.backup.error"), ICON.ERROR);
                            return;
                        }
                    }
                     
                    // updater require update
                    if (ur.availableUpdater.version > ur.localUpdater)
                    {
                        log(Txt.get("update.info.downloading-updater"), ICON.INFO);

                        path = ur.getUpdaterPath();
                        // The updater goes to a .tmp file and is moved over the old one only once
                        // the download exists, so a failed download leaves the old updater in
                        // place.
                        string tempPath = path + ".tmp";

                        // - try delete tmp
                        if (File.Exists(tempPath))
                        {
                            File.Delete(tempPath);
                        }

                        // - download to tmp
                        startDownload(ur.availableUpdater.path, tempPath);
                        // A missing file after the download becomes an ArgumentException, which
                        // the handler below reports as aborted or as no connection depending on
                        // the abort flag.
                        if (!File.Exists(tempPath))
                        {
                            throw new ArgumentException();
                        }

                        // - delete updater
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        // - swith to new updater
                        File.Move(tempPath, path);
                    }

                    // - download tutor
                    log(string.Format(Txt.get("update.info.downloading-app"), ur.availableTutor.version), ICON.INFO);

                    // availableTutor.path is used both as the remote path and as the file name
                    // under the startup folder.
                    path = Path.Combine(Application.StartupPath, ur.availableTutor.path);

                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    startDownload(ur.availableTutor.path, path);
                    if (!File.Exists(path))
                    {
                        throw new ArgumentException();
                    }

                    donwloadedNewVersion = true;
                }
                else
                {
                    log(Txt.get("update.info.not-required"), ICON.INFO);
                }
            }
            catch (UnauthorizedAccessException)
            {
                log(Txt.get("update.info.unauthorized-access"), ICON.ERROR);
            }
            catch (ArgumentException)
            {
                string info = abort ? Txt.get("update.info.aborted") : Txt.get("update.info.no-connection");
                log(info, ICON.ERROR);
            }
            catch (ThreadAbortException)
            {
                log(Txt.get("update.info.aborted"), ICON.WARNING);
            }
            catch (Exception ex)
            {
                log(ex.Message, ICON.ERROR);
            }
            finally
            {
                // restart runs from finally, but the flag is set only after the package file
                // exists, so a failed run does not restart.
                if (donwloadedNewVersion)
                {
                    restart();
                }
            }
        }

        /// <summary>
        /// Worker for the selected course patches: closes the open course, backs up, then for each
        /// course on disk downloads each chosen patch zip into the course folder, unpacks it there,
        /// deletes the zip and reapplies the course through CourseUpdater.
        /// </summary>
        private void updateCourses(object obj)
        {
            bool updated = false;
            string path = string.Empty;
            List<int> selectedUpdateIds = obj as List<int>;
            // A null or empty id list ends the worker at once.
            if (selectedUpdateIds == null || selectedUpdateIds.Count == 0)
            {
                return;
            }
            
            try
            {
                getUpdatesDataFromServer();

                // course require update
                if (ur.isAnyCourseUpdateAvailable(selectedUpdateIds))
                {
                   closeCourse();   

                   if (this.backup != null)
                   {
                       makeBackupBeforeUpdate();
                       if (!this.backup.LastBackupSuccess)
                       {
                           log(Txt.get("backup-restore.backup.error"), ICON.ERROR);
                           return;
                       }
                   }

                    CourseUpdater courseUpdater = new CourseUpdater(this);
                    foreach (UpdateCourse course in ur.courses)
                    {
                        // Courses not on disk are skipped, as are all courses when there is no
                        // manager.
                        if (mgr != null && course.IsOnHardDrive)
                        {
                            List<UpdatePatch> updatedPatches = new List<UpdatePatch>();
                            foreach (UpdatePatch patch in course.GetPatchesForLocalCourseVersion())
                            {
                                if (selectedUpdateIds.Contains(patch.UniqueId))
                                {
                                    log(string.Format(Txt.get("update.info.downloading-course"), course.name + " (" + patch.size + ")"), ICON.INFO);

                                    path = Path.Combine(Path.GetDirectoryName(course.localPath), Path.GetFileName(patch.path));
                                    startDownload(patch.path, path);
                                    if (!File.Exists(path))
                                    {
                                        throw new ArgumentException();
                                    }

                                    log(Txt.get("update.info.copying-patch"), ICON.INFO);

                                    if (unpackAllEntriesFromZip(path, Path.GetDirectoryName(course.localPath)))
                                    {
                                        updatedPatches.Add(patch);
                                        File.Delete(path);
                                    }
                                    else
                                    {
                                        // A zip that yields no files stops the whole run; courses
                                        // already patched earlier in the loop stay patched.
                                        throw new FileNotFoundException(Txt.get("update.error.zip"));
                                    }
                                }
                            }

                            // CourseUpdater runs once per course after all its chosen patches are
                            // unpacked, not once per patch.
                            if (updatedPatches.Count > 0)
                            {
                                courseUpdater.updateCourse(course.localPath, course.guid);

                                removeItemsFromAvailableUpdates(updatedPatches);                            
                                
                                updated = true;
                            }
                        }
                    }

                    if (!updated)
                    {
                        log(Txt.get("update.info.no-patches"), ICON.INFO);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                log(Txt.get("update.info.unauthorized-access"), ICON.ERROR);
            }
            catch (ArgumentException ex)
            {
                string info = abort ? Txt.get("update.info.aborted") : Txt.get("update.info.no-connection");
                log(info, ICON.ERROR);
                Txt.logException(ex);
            }
            catch (ThreadAbortException)
            {
                log(Txt.get("update.info.aborted"), ICON.WARNING);
            }
            catch (Exception ex)
            {
                log(ex.Message, ICON.ERROR);
                Txt.logException(ex);
            }
            finally
            {
                startStop(false);
                if (updated)
                {
                    prepareLearningAfterUpdate();
                }
                
                // path holds the last zip handled; if the run stopped before that zip was deleted,
                // it is removed here.
                if (path != string.Empty && File.Exists(path)) 
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a course and a patch zip and applies it on a worker thread; without
        /// admin rights it offers an elevated restart that resumes through COURSES_FROMFILE.
        /// </summary>
        private void bFromFile_Click(object sender, EventArgs e)
        {                        
            if (VistaSecurity.isAdmin)
            {
                if (mgr == null)
                {
                    return;
                }

                // A null guid means no course was picked and nothing happens.
                string guid = mgr.selectCourseFromList();
                if (guid != null)
                {
                    MemoCourse c = mgr.getMemoCourseByGuid(guid);
                    if (c != null)
                    {
                        DialogResult res = openFileDialog1.ShowDialog(this);
                        if (res == DialogResult.OK)
                        {
                            startStop(true);
                            thUpdate = new Thread(updateFromFile);
                            thUpdate.IsBackground = true;
                            // Course and file name go to the worker as a two-item array, in the
                            // order updateFromFile reads them.
                            thUpdate.Start(new object[] { c, openFileDialog1.FileName });
                        }
                    }
                }
            }
            else
            {
                if (Txt.MessageRequest_OK(Txt.get("update.info.unauthorized-access")) == System.Windows.Forms.DialogResult.OK)
                {
                    if (this.backup != null)
                    {
                        this.backup.SkipBackupDuringNextRestart();
                    }

                    string arg = string.Format("{0} {1}", CmdArguments.UPDATE, UPDATE_TYPE.COURSES_FROMFILE);
                    if (this.user != null)
                    {
                        arg += string.Format(" /user {0}", quoteArgument(this.user.login));
                    }
                    VistaSecurity.RestartElevated(arg);
                }                
            }
        }

        /// <summary>
        /// Unpacks the zip's accepted entries into the course folder and reapplies the course.
        /// After any error, every file in that folder whose name matches an entry of the zip is
        /// deleted.
        /// </summary>
        private void updateFromFile(object obj)
        {
            object[] parms = obj as object[];
            if (parms == null || parms.Length < 2)
            {
                return;
            }
            
            MemoCourse memo = (MemoCourse)parms[0];
            string patchZipFile = (string)parms[1];
            string destDir = Path.GetDirectoryName(memo.path);
            bool errorOccured = false;
            try
            {
                log(Txt.get("update.info.copying-patch"), ICON.INFO);

                // False means no file was written, which is reported as a zip error through the
                // IOException handler.
                if (!unpackAllEntriesFromZip(patchZipFile, destDir))
                {
                    throw new IOException();
                }

                CourseUpdater courseUpdater = new CourseUpdater(this);
                
                // Learning is restarted and success logged only when CourseUpdater returns true.
                if (courseUpdater.updateCourse(memo.path, memo.guid))
                {
                    prepareLearningAfterUpdate();

                    log(Txt.get("update.info.finished"), ICON.OK);
                }
            }
            catch (UnauthorizedAccessException)
            {
                errorOccured = true;
                log(Txt.get("update.info.unauthorized-access"), ICON.ERROR);
            }
            catch (IOException)
            {
                errorOccured = true;
                log(Txt.get("update.error.zip"), ICON.ERROR);
            }
            catch (ThreadAbortException)
            {
                errorOccured = true;
                log(Txt.get("update.info.aborted"), ICON.WARNING);
            }
            catch (Exception ex)
            {
                errorOccured = true;
                log(ex.Message, ICON.ERROR);
            }
            finally
            {
                startStop(false);
                // The zip is opened again only to learn which file names to delete; a failure here
                // is only logged.
                if (errorOccured)
                {
                    try
                    {
                        ZipFile zf = new ZipFile(patchZipFile);
                        
                        foreach (ZipEntry entry in getSmdifEntriesFromZip(zf))
                        {
                            string destFilePath = Path.Combine(destDir, entry.Name);

                            if (File.Exists(destFilePath))
                            {
                                File.Delete(destFilePath);
                            }
                        }

                        zf.Close();
                    }
                    catch (Exception ex)
                    {
                        Txt.logException(ex);
                    }
                }
            }
            
        }

        /// <summary>
        /// Collects the file entries whose names SmdifManager accepts; directories and any other
        /// files are left out, and a null zip gives an empty list.
        /// </summary>
        private List<ZipEntry> getSmdifEntriesFromZip(ZipFile zip)
        {
            List<ZipEntry> smdifEntries = new List<ZipEntry>();

            if (zip != null)
            {
                foreach (ZipEntry entry in zip)
                {
                    // only *.smdif files with md5 hash
                    if (!entry.IsDirectory && SmdifManager.IsValidSmdifFileName(entry.Name))
                    {
                        smdifEntries.Add(entry);
                    }
                }
            }

            return smdifEntries;
        }

        /// <summary>
        /// Copies one entry to destFilePath in 10,000-byte chunks and reports this entry's running
        /// count against the size of all entries: with two 30,000-byte entries the total is 60,000,
        /// so the bar fills to half for the first entry and starts again from 0 for the second.
        /// </summary>
        private void unpackEntryFromZip(ZipFile zf, ZipEntry entry, string destFilePath, long totalEntriesSize)                                             
        {
            using (FileStream sw = new FileStream(destFilePath, FileMode.Create))
            {
                using (Stream sr = zf.GetInputStream(entry))
                {
                    byte[] buffer = new byte[10000];
                    int size = 0;
                    int total = 0;
                    while ((size = sr.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        sw.Write(buffer, 0, size);
                        total += size;
                        // Progress is no longer reported once an entry's count passes the declared
                        // total.
                        if (total <= totalEntriesSize)
                        {
                            downloadProgress(total, (int)(totalEntriesSize));
                        }
                    }
                    sr.Close();
                }
                sw.Close();
            }
        }

        /// <summary>
        /// Extracts every accepted entry into destDir, each through a .tmp file that is then moved
        /// over the old file; returns true only when at least one file was written. Access denied
        /// is rethrown; any other failure deletes the temp file and every file this call already
        /// wrote, then returns false.
        /// </summary>
        private bool unpackAllEntriesFromZip(string zipPath, string destDir)
        {
            // A missing zip counts as nothing unpacked.
            if (!File.Exists(zipPath))
            {
                return false;
            }

            List<string> updatedFiles = new List<string>();

            FileStream fs = new FileStream(zipPath, FileMode.Open, FileAccess.Read);
            ZipFile zf = new ZipFile(fs);
            List<ZipEntry> zipEntries = getSmdifEntriesFromZip(zf);
            if (zipEntries.Count > 0)
            {
                // Sum of the uncompressed entry sizes, used as the progress total for each entry.
                long totalEntriesSize = 0;
                foreach (ZipEntry entry in zipEntries)
                {
                    totalEntriesSize += entry.Size;
                }

                foreach (ZipEntry entry in zipEntries)
                {
                    string destPath = Path.Combine(destDir, entry.Name);
                    string tmpPath = destPath + ".tmp";
                    try
                    {
                        unpackEntryFromZip(zf, entry, tmpPath, totalEntriesSize);

                        if (File.Exists(tmpPath))
                        {
                            if (File.Exists(destPath))
                            {
                                File.Delete(destPath);
                            }
                            File.Move(tmpPath, destPath);
                            updatedFiles.Add(destPath);
                        }
                    }
                    catch (UnauthorizedAccessException uaex)
                    {
                        zf.Close();
                        throw uaex;
                    }
                    catch (Exception ex)
                    {
                        zf.Close();
                        Txt.logException(ex);

                        if (File.Exists(tmpPath))
                        {
                            File.Delete(tmpPath);
                        }

                        // Removes the files this call already replaced; their earlier versions
                        // were deleted before each move and are not brought back.
                        foreach (string updFile in updatedFiles)
                        {
                            if (File.Exists(updFile))
                            {
                                File.Delete(updFile);
                            }
                        }

                        return false;
                    }
                }
            }

            zf.Close();

            return (updatedFiles.Count > 0);
        }

        #region get server reply
        /// <summary>
        /// Sends one request and caches the parsed reply in ur; once ur is set the call returns at
        /// once. An empty reply raises ArgumentException, shown as no connection.
        /// </summary>
        private void getUpdatesDataFromServer()
        {
            if (ur == null)
            {
                log(Txt.get("update.info.checking"), ICON.OK);
                UpdateRequestEx data = new UpdateRequestEx(mgr);
                byte[] reply = data.send();

                if (reply == null || reply.Length <= 0)
                {
                    throw new ArgumentException();
                }

                ur = new UpdateResultEx(reply, mgr);
                // ur is assigned before this check, so a reply carrying an error message stays
                // cached and is not requested again; the message is looked up as a text key and
                // thrown.
                if (ur.errorMsg != "")
                {
                    throw new Exception(Txt.get(ur.errorMsg));
                }
            }
        }
        #endregion

        #region downloader
        private void startDownload(string remotePath, string localPath)
        {
            startStop(true);
            string url = remotePath.StartsWith("http://") ? remotePath : "http://updates.example/smux/" + remotePath;
            FileDownloader fd = new FileDownloader();
            fd.OnDownloadComplete += new DownloadCompleteCallback(downloadComplete);
            fd.OnProgressUpdate += new ProgressUpdateCallback(downloadProgress);
            fd.OnDownloadError += new DownloadErrorCallback(downloadError);
            fd.Download(url, localPath);
        }
        #endregion

        /// <summary>
        /// Rebuilds the patch list from ur, one row per patch returned for the local course
        /// version, showing course name, patch version and size; rows whose UniqueId is in
        /// checkedIds are checked.
        /// </summary>
        private void loadUpdatesListView(List<int> checkedIds)
        {
            if (ur == null) return;

            listViewCourseUpdates.Items.Clear();
            listViewCourseUpdates.SuspendLayout();

            foreach (UpdateCourse course in ur.courses)
            {
                foreach (UpdatePatch updatePatch in course.GetPatchesForLocalCourseVersion())
                {
                    ListViewItem li = new ListViewItem(course.name, 0);
                    li.UseItemStyleForSubItems = false;
                    li.Tag = updatePatch;
                    
                    li.SubItems.Add(updatePatch.version.ToString());
                    li.SubItems.Add(updatePatch.size);
                    listViewCourseUpdates.Items.Add(li);
                    // Checked once in the list, so that ItemChecked shows the Download button.
                    if (checkedIds != null && checkedIds.Contains(updatePatch.UniqueId))
                    {
                        li.Checked = true;
                    }
                }
            }
            
            listViewCourseUpdates.ResumeLayout();
        }

        /// <summary>
        /// Collects the UniqueIds returned by GetPatchesForLocalCourseVersion with these flags,
        /// which bCheck_Click checks in the list; no reply gives an empty list.
        /// </summary>
        private List<int> getFreeAndActivatedUpdatesIds()
        {
            List<int> checkedIds = new List<int>();
            
            if (ur == null)
            {
                return checkedIds;
            }

            foreach (UpdateCourse course in ur.courses)
            {
                foreach (UpdatePatch updatePatch in course.GetPatchesForLocalCourseVersion(true, false, true))
                {
                    checkedIds.Add(updatePatch.UniqueId);                    
                }
            }

            return checkedIds;
        }

        /// <summary>
        /// Reads the UniqueIds of checked rows whose tag is an UpdatePatch.
        /// </summary>
        private List<int> getCheckedUpdatesIds()
        {
            List<int> checkedIds = new List<int>();

            foreach (ListViewItem li in listViewCourseUpdates.CheckedItems)
            {
                UpdatePatch item = li.Tag as UpdatePatch;
                if (item != null)
                {
                    checkedIds.Add(item.UniqueId);
                }
            }

            return checkedIds;
        }

        /// <summary>
        /// Parses the bracketed list: "COURSES_SELECTED [12,x,40]" gives 12 and 40, since parts
        /// that are not integers are skipped; a value without brackets gives an empty list.
        /// </summary>
        private List<int> getCheckedUpdatesIdsFromParameter(string updateVal)
        {
            List<int> checkedIds = new List<int>();
            Match match = Regex.Match(updateVal, @"\[(.*)\]");
            if (match.Success)
            {
                int id = 0;
                string[] ids = match.Groups[1].Value.Split(new char[] { ',' });
                foreach (string idStr in ids)
                {
                    if (int.TryParse(idStr, out id))
                    {
                        checkedIds.Add(id);
                    }
                }
            }

            return checkedIds;
        }

        /// <summary>
        /// Builds the " [ids]" suffix for the command line: ids 12 and 40 give ",12" then ",12,40",
        /// the leading comma is cut, and the result is " [12,40]". No checked rows give an empty
        /// string.
        /// </summary>
        private string getUpdateParameterValueFromCheckedUpdates()
        {
            string paramValue = string.Empty;
            List<int> checkedIds = getCheckedUpdatesIds();
            if (checkedIds.Count > 0)
            {
                foreach (int id in checkedIds)
                {
                    paramValue = string.Format("{0},{1}", paramValue, id);
                }
                if (paramValue.StartsWith(","))
                {
                    paramValue = paramValue.Remove(0, 1);
                }
                paramValue = string.Format(" [{0}]", paramValue);
            }

            return paramValue;
        }

        /// <summary>
        /// Disposes the designer's components container, which owns both image lists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: creates the controls, applies texts and layout from resources and wires
        /// the event handlers; the image order in imageList1 must follow ICON.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateForm));
            this.imageList1 = new ImageList(this.components);
            this.panel = new Panel();
            this.listViewCourseUpdates = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.imageList2 = new ImageList(this.components);
            this.bFromFile = new Button();
            this.Messages = new ListView();
            this.columnHeader = new ColumnHeader();
            this.groupBox1 = new GroupBox();
            this.DownloadedLabel = new Label();
            this.progressBar = new ProgressBar();
            this.bClose = new Button();
            this.bAbort = new Button();
            this.bCheck = new Button();
            this.bDownload = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.panel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "Info.bmp");
            this.imageList1.Images.SetKeyName(1, "Warning.bmp");
            this.imageList1.Images.SetKeyName(2, "Error.bmp");
            this.imageList1.Images.SetKeyName(3, "OK.bmp");
            // 
            // panel
            // 
            this.panel.BackColor = Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.listViewCourseUpdates);
            this.panel.Controls.Add(this.bFromFile);
            this.panel.Controls.Add(this.Messages);
            this.panel.Controls.Add(this.groupBox1);
            this.panel.Controls.Add(this.bClose);
            this.panel.Controls.Add(this.bAbort);
            this.panel.Controls.Add(this.bCheck);
            this.panel.Controls.Add(this.bDownload);
            this.panel.Name = "panel";
            // 
            // listViewCourseUpdates
            // 
            this.listViewCourseUpdates.CheckBoxes = true;
            this.listViewCourseUpdates.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3});
            resources.ApplyResources(this.listViewCourseUpdates, "listViewCourseUpdates");
            this.listViewCourseUpdates.GridLines = true;
            this.listViewCourseUpdates.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewCourseUpdates.MultiSelect = false;
            this.listViewCourseUpdates.Name = "listViewCourseUpdates";
            this.listViewCourseUpdates.ShowGroups = false;
            this.listViewCourseUpdates.SmallImageList = this.imageList2;
            this.listViewCourseUpdates.UseCompatibleStateImageBehavior = false;
            this.listViewCourseUpdates.View = View.Details;
            this.listViewCourseUpdates.ItemChecked += new ItemCheckedEventHandler(this.listViewCourseUpdates_ItemChecked);
            this.listViewCourseUpdates.ItemCheck += new ItemCheckEventHandler(this.listViewCourseUpdates_ItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = (ImageListStreamer)resources.GetObject("imageList2.ImageStream");
            this.imageList2.TransparentColor = Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "download.png");
            this.imageList2.Images.SetKeyName(1, "information.png");
            // 
            // bFromFile
            // 
            resources.ApplyResources(this.bFromFile, "bFromFile");
            this.bFromFile.Name = "bFromFile";
            this.bFromFile.UseVisualStyleBackColor = true;
            this.bFromFile.Click += new EventHandler(this.bFromFile_Click);
            // 
            // Messages
            // 
            this.Messages.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader});
            this.Messages.HeaderStyle = ColumnHeaderStyle.None;
            resources.ApplyResources(this.Messages, "Messages");
            this.Messages.MultiSelect = false;
            this.Messages.Name = "Messages";
            this.Messages.ShowGroups = false;
            this.Messages.SmallImageList = this.imageList1;
            this.Messages.UseCompatibleStateImageBehavior = false;
            this.Messages.View = View.Details;
            // 
            // columnHeader
            // 
            resources.ApplyResources(this.columnHeader, "columnHeader");
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.Controls.Add(this.DownloadedLabel);
            this.groupBox1.Controls.Add(this.progressBar);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // DownloadedLabel
            // 
            resources.ApplyResources(this.DownloadedLabel, "DownloadedLabel");
            this.DownloadedLabel.Name = "DownloadedLabel";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // bClose
            // 
            resources.ApplyResources(this.bClose, "bClose");
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Name = "bClose";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // bAbort
            // 
            resources.ApplyResources(this.bAbort, "bAbort");
            this.bAbort.Name = "bAbort";
            this.bAbort.UseVisualStyleBackColor = true;
            this.bAbort.Click += new EventHandler(this.bAbort_Click);
            // 
            // bCheck
            // 
            resources.ApplyResources(this.bCheck, "bCheck");
            this.bCheck.Name = "bCheck";
            this.bCheck.UseVisualStyleBackColor = true;
            this.bCheck.Click += new EventHandler(this.bCheck_Click);
            // 
            // bDownload
            // 
            resources.ApplyResources(this.bDownload, "bDownload");
            this.bDownload.Name = "bDownload";
            this.bDownload.UseVisualStyleBackColor = true;
            this.bDownload.Click += new EventHandler(this.bDownload_Click);
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            // 
            // UpdateForm
            // 
            this.AcceptButton = this.bCheck;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.UpdateForm_Shown);
            this.FormClosed += new FormClosedEventHandler(this.UpdateForm_FormClosed);
            this.FormClosing += new FormClosingEventHandler(this.UpdateForm_FormClosing);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
