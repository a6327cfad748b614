/*
 * Backs up and restores the user's Repetitions.dat database as gzip-compressed .bak files. A
 * backup stops any open learning session on the UI thread and checks the destination folder. It
 * then shows a modal ProgressForm whose method starts a BackgroundWorker and pumps messages until
 * the worker finishes. The worker closes SQLite, compresses the file and records LastBackupDate,
 * and the completion handler trims old files and prepares learning again. A restore moves the live
 * file aside, decompresses the chosen file, checks the schema version and rolls back on error; on
 * success it sets the settings' Restarting flag and restarts the application. AutomaticBackup
 * reads the schedule flags in BackupSettingsData to decide whether to back up, and it clears
 * Restarting and skips when it finds that flag set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Security;
using System.Security.AccessControl;

using Microsoft.Win32;

using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.database;

namespace DORDANOR.forms.backup
{
    public class BackupManager
    {
        /// <summary>
        /// The number of newest .bak files limitBackupFilesCount keeps after a backup that has the
        /// limit enabled.
        /// </summary>
        public const int MAX_BCKP_FILES = 7;

        /// <summary>
        /// Subfolder of the user data path that getValidatedBackupPath falls back to when the
        /// chosen folder cannot be written.
        /// </summary>
        public const string BCKP_FOLDER_NAME = "Backup";
        public const string BCKP_FILE_EXT = ".bak";
        /// <summary>
        /// Name the live database is moved to during a restore, so it can be put back if the
        /// restore fails.
        /// </summary>
        public const string TEMP_FILE_NAME = "Repetitions.tmp";


        /// <summary>
        /// Runs the compression off the UI thread; makeBackup pumps messages until it is no longer
        /// busy.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backupWorker;
        private LearnManager mgr;
        private ProgressForm form;
        /// <summary>
        /// Set by each Backup call and read later by the completion handler to decide whether to
        /// trim old files.
        /// </summary>
        private bool limitBakFilesCount;

        /// <summary>
        /// Per-user backup settings holding LastBackupDate, the backup folder Path, the Restarting
        /// flag and the schedule options.
        /// </summary>
        private BackupSettingsData data;
        private string userDataPath;
        private bool lastBackupSuccess;

        public BackupSettingsData Data { get { return data; } }
        public string UserDataPath { get { return userDataPath; } }
        public bool LastBackupSuccess { get { return lastBackupSuccess; } }

        /// <summary>
        /// SwitchUser loads the settings before the worker events are wired, and the events are
        /// attached only once, here.
        /// </summary>
        public BackupManager(LearnManager _mgr, string _userDataPath)
        {
            mgr = _mgr;
            form = new ProgressForm();
            SwitchUser(_userDataPath);

            backupWorker = new System.ComponentModel.BackgroundWorker();
            backupWorker.DoWork += backupWorker_DoWork;
            backupWorker.RunWorkerCompleted += backupWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Loading a user clears and saves any pending Restarting flag, turns the file limit back
        /// on and resets the success flag.
        /// </summary>
        public void SwitchUser(string _userDataPath)
        {
            userDataPath = _userDataPath;

            data = new BackupSettingsData(_userDataPath);
            data.Load();
            if (data.Restarting)
            {
                data.Restarting = false;
                data.Save();
            }

            limitBakFilesCount = true;
            lastBackupSuccess = false;
        }


        /// <summary>
        /// The destination is a timestamped file name inside the configured backup folder.
        /// </summary>
        public void Backup(bool keepBakFilesLimit)
        {
            string dest = getNewBackupFileName();
            Backup(dest, keepBakFilesLimit);
        }

        public void Backup(string dest, bool keepBakFilesLimit)
        {
            // An open session must be closed before SQLite is closed; if the user declines, no
            // backup is made.
            if (mgr != null && mgr.stage != LearnManager.STAGE.START)
            {
                if (Txt.MessageRequest_Yes(Txt.get("backup-restore.backup.alert.close-learn")) == DialogResult.Yes)
                {
                    // The session stops on the UI thread before the database is closed.
                    runOnMainForm(
                       (MethodInvoker)delegate
                       {
                           if (mgr.stage == LearnManager.STAGE.EDIT)
                               mgr.stopEdit();
                           mgr.stopLearn(); //must be called on main form's thread
                       });
                }
                else return;
            }
            // Stored for backupWorker_RunWorkerCompleted, which runs after this method's dialog
            // has closed.
            limitBakFilesCount = keepBakFilesLimit;

            // May redirect the file into the user's Backup folder, or return an empty string when
            // the user cancels.
            dest = getValidatedBackupPath(dest);
            if (dest == String.Empty) return;

            // Shown, which starts the work, is raised once per form: each run gets a new one.
            form = new ProgressForm();
            form.resetForm();
            form.ExecuteMethod = makeBackup;
            form.MethodParameters = dest;
            form.ExecuteMode = ProgressForm.EXECUTE_MODE.SYNC;
            form.setTitleText(Txt.get("backup-restore.label"));
            form.setLabelText(Txt.get("backup-restore.backup.progress"));

            // Blocks until the form is closed, which the completion handler or the worker's error
            // path does.
            form.ShowDialog();
        }

        /// <summary>
        /// A second call while the worker is busy does nothing. Otherwise it raises OnBackupBegin,
        /// starts the worker and pumps messages with DoEvents, so the form stays responsive and the
        /// completion event, posted back to this thread, can run.
        /// </summary>
        private void makeBackup(object dest)
        {
            if (!backupWorker.IsBusy)
            {
                if (OnBackupBegin != null)
                    OnBackupBegin(this, new EventArgs());

                backupWorker.RunWorkerAsync(dest);
                while (backupWorker.IsBusy) Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs on the worker thread. If the database or the destination folder is missing, it
        /// returns without a message, leaving LastBackupDate and lastBackupSuccess unchanged.
        /// </summary>
        private void backupWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string local = Path.Combine(userDataPath, "Repetitions.dat");
            string bckp = e.Argument != null ? (string)e.Argument : String.Empty;

            if (!File.Exists(local) || !Directory.Exists(Path.GetDirectoryName(bckp)))
                return;

            try
            {
                // Releases the database file handle before the file is read.
                SQLite.Close();

                // copyFileAndCompress either returns true or throws, so LastBackupDate only
                // advances when a file was fully written; RestoreWithBackup relies on this date to
                // tell that the backup ran.
                if (copyFileAndCompress(local, bckp))
                {
                    data.LastBackupDate = DateTime.Now;
                    data.Save();
                }
                lastBackupSuccess = true;

            }
            catch (Exception ex)
            {
                // The exception is handled here, so the completion handler sees no Error. The
                // partial file is deleted so it cannot later pass as a valid backup.
                form.Close();
                if (File.Exists(bckp)) File.Delete(bckp);

                Txt.logException(ex);
                lastBackupSuccess = false;

                string message = String.Format("{0}\n{1}", Txt.get("backup-restore.backup.error"), ex.Message);
                MessageBox.Show(message, Txt.get("global.title.error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// A cancelled or failed run just closes the form. A normal run trims old files, closes the
        /// form, prepares learning again on the main form and raises OnBackupComplete.
        /// </summary>
        private void backupWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                form.Close();
                return;
            }

            if (e.Error != null)
            {
                form.Close();
                Txt.logException(e.Error);
                return;
            }

            try
            {
                // With 9 valid backups and the limit on, the 2 oldest by write time are deleted.
                if (limitBakFilesCount) limitBackupFilesCount(MAX_BCKP_FILES); // keep the N last
            }
            catch (Exception ex)
            {
                Txt.logException(ex);
                // The exception is logged and thrown again; the finally block still closes the
                // form and refreshes learning first.
                throw ex;
            }
            finally
            {
                form.Close();

                // make sure back tracks, i.e. the LearnMgr.lastItem is up to date
                if (mgr != null && Txt.MainForm != null)
                {
                    runOnMainForm((MethodInvoker)delegate { mgr.prepareLearning(mgr.user); });
                }
            }

            // Reached only when trimming did not throw.
            if (OnBackupComplete != null)
                OnBackupComplete(this, new EventArgs());
        }


        /// <summary>
        /// Restores the file picked in SelectBackupForm, with the usual confirmation.
        /// </summary>
        public void Restore()
        {
            using (SelectBackupForm sf = new SelectBackupForm(this))
            {
                if (sf.ShowDialog() == DialogResult.OK)
                    Restore(sf.SelectedBakFile, true);
            }
        }

        /// <summary>
        /// The bak file must exist, and the user must confirm when restartAlert is true. The
        /// session is stopped directly on the calling thread, then makeRestore runs inside a modal
        /// progress form.
        /// </summary>
        public void Restore(string bak, bool restartAlert)
        {
            if (!File.Exists(bak))
            {
                Txt.MessageInfo(Txt.get("backup-restore.restore.error.no-bak-file"));
                return;
            }

            // Only an explicit Yes continues; closing the prompt or choosing No cancels.
            if (restartAlert && Txt.MessageRequestImportant_No(Txt.get("backup-restore.restore.alert")) != DialogResult.Yes)
                return; // CANCEL 

            // close memos
            if (mgr != null && mgr.stage != LearnManager.STAGE.START)
                mgr.stopLearn();


            // Shown, which starts the work, is raised once per form: each run gets a new one.
            form = new ProgressForm();
            form.resetForm();
            form.ExecuteMethod = makeRestore;
            form.MethodParameters = bak;
            form.ExecuteMode = ProgressForm.EXECUTE_MODE.SYNC;
            form.setTitleText(Txt.get("backup-restore.label"));
            form.setLabelText(Txt.get("backup-restore.restore.progress"));
            form.ShowDialog();
        }

        /// <summary>
        /// Moves the live database to the temp name, decompresses the backup in its place and
        /// checks its schema version. Any exception restores the temp file. On success it validates
        /// course paths and restarts the application with the same user.
        /// </summary>
        private void makeRestore(object parameter)
        {
            string temp = Path.Combine(userDataPath, TEMP_FILE_NAME);
            string local = Path.Combine(userDataPath, "Repetitions.dat");
            string bak = parameter != null ? (string)parameter : string.Empty;
            bool success = false;

            // Needs an existing live database and a non-empty backup path; otherwise it returns
            // before any event or change.
            if (!File.Exists(local) || bak == string.Empty) return;

            if (OnRestoreBegin != null)
                OnRestoreBegin(this, new EventArgs());

            Application.DoEvents();

            SQLite.Close(); //Release handle to database file

            try
            {
                // Any stale temp file is removed first, since File.Move fails when the target
                // exists.
                if (File.Exists(local))
                {
                    if (File.Exists(temp))
                        File.Delete(temp);
                    File.Move(local, temp);
                }


                // Success requires that the original was moved aside, that decompression finished
                // and that the new file is present.
                if (File.Exists(temp) && copyFileAndDecompress(bak, local) && File.Exists(local))
                {
                    // Runs against the restored file. It may upgrade the tables, or throw for a
                    // newer version, which sends control to the rollback below.
                    checkRestoredDbVersion();

                    // The saved original is discarded only after the version check has passed.
                    File.Delete(temp);
                    success = true;
                }
            }
            catch (Exception e)
            {
                Txt.logException(e);

                // GZipStream throws InvalidDataException for data that is not valid gzip, which
                // gets the specific incorrect-file message.
                if (e is InvalidDataException)
                    Txt.MessageError(Txt.get("backup-restore.restore.error.incorrect-bak-file"));
                else
                    Txt.MessageError(e.Message);

                // Rollback: release the database, drop the partly restored file, move the original
                // back and reload learning for the current user.
                SQLite.Close(); //Make sure handle to database file is released
                if (File.Exists(local))
                    File.Delete(local);

                if (File.Exists(temp))
                    File.Move(temp, local);

                if (mgr != null)
                {
                    mgr.prepareLearning(mgr.user);
                }
            }
            finally
            {
                form.Close();
            }

            // validate restored data
            if (success)
            {
                // Marks the coming restart so the Restarting check can skip a backup once.
                SkipBackupDuringNextRestart();
                validateCoursePaths();

                if (OnRestoreComplete != null)
                    OnRestoreComplete(this, new EventArgs());

                // force learning data reload
                Application.DoEvents();


                // Stays null when no user is known, so the restart gets no user argument.
                string args = null;

                // make sure same user is being used
                if (mgr != null && mgr.user != null)
                    args = String.Format("{0} {1}", CmdArguments.USER, mgr.user.login);

                VistaSecurity.RestartApplication(args);
            }
        }


        /// <summary>
        /// Backs up the current data before restoring. The user picks a file and confirms, and the
        /// session is stopped. A backup is made without the file limit, and the restore runs, with
        /// no second prompt, only if LastBackupDate moved forward, showing that the backup
        /// completed.
        /// </summary>
        public void RestoreWithBackup()
        {
            // 1) Select external backup file
            string extBackup = String.Empty;
            using (SelectBackupForm sf = new SelectBackupForm(this))
            {
                if (sf.ShowDialog() == DialogResult.OK)
                    extBackup = sf.SelectedBakFile;
            }

            // A cancelled selection leaves extBackup empty, which File.Exists rejects.
            if (!File.Exists(extBackup)) return; // CANCEL

            if (Txt.MessageRequestImportant_No(Txt.get("backup-restore.restore.alert")) != DialogResult.Yes)
                return; // CANCEL 

            // close memos
            if (mgr != null && mgr.stage != LearnManager.STAGE.START)
                mgr.stopLearn();


            // 2) Backup current local data
            DateTime lastBckpMark = data.LastBackupDate;

            // The limit is off, so the completion handler keeps every file; trimming happens once,
            // after the restore attempt.
            Backup(false);

            // wait for backup to complete
            while (backupWorker.IsBusy) Application.DoEvents();


            // Restart application to restore external backup
            if (data.LastBackupDate > lastBckpMark)
            {
                // Only reached when a fresh backup was recorded, so the current data is never
                // overwritten without a copy.
                Restore(extBackup, false);
            }

            limitBackupFilesCount(MAX_BCKP_FILES); // limit the N last
        }

        /// <summary>
        /// Same sequence as the parameterless overload, for a backup file given by path instead of
        /// picked in the dialog.
        /// </summary>
        public void RestoreWithBackup(string bak)
        {
            if (!File.Exists(bak)) return; // CANCEL

            if (Txt.MessageRequestImportant_No(Txt.get("backup-restore.restore.alert")) != DialogResult.Yes)
                return; // CANCEL 

            // close memos
            if (mgr != null && mgr.stage != LearnManager.STAGE.START)
                mgr.stopLearn();


            // 2) Backup current local data
            DateTime lastBckpMark = data.LastBackupDate;

            Backup(false);

            // wait for backup to complete
            while (backupWorker.IsBusy) Application.DoEvents();


            // Restart application to restore external backup
            if (data.LastBackupDate > lastBckpMark)
            {
                Restore(bak, false);
            }

            limitBackupFilesCount(MAX_BCKP_FILES); // limit the N last
        }

        
        /// <summary>
        /// At startup, when Restarting is not set, it backs up if no backup was ever recorded.
        /// Otherwise it tries each schedule in the order each-days, every-days, once-a-month and
        /// stops at the first that backs up. Each of those calls checks Restarting again.
        /// </summary>
        public bool AutomaticBackup(PREDEFINED_BACKUP_TYPE type)
        {
            bool makeBackup = false;
            if (data.Restarting)
            {
                data.Restarting = false;
                data.Save();
                return false;
            }

            if (type == PREDEFINED_BACKUP_TYPE.STARTUP)
            {
                // DateTime.MinValue stands for no backup recorded in the settings.
                if (data.LastBackupDate == DateTime.MinValue)
                {
                    Backup(true);
                    makeBackup = true;
                }

                if (!makeBackup) makeBackup = AutomaticBackup(AUTOMATIC_TYPE.EACH_DAYS);
                if (!makeBackup) makeBackup = AutomaticBackup(AUTOMATIC_TYPE.EVERY_DAYS);
                if (!makeBackup) makeBackup = AutomaticBackup(AUTOMATIC_TYPE.ONCE_A_MONTH);
            }

            return makeBackup;
        }

        /// <summary>
        /// Every branch returns false when its condition fails; falling out of the chain always
        /// reaches Backup(true). Disabled backups, or a pending Restarting flag, which is cleared
        /// here, return false first.
        /// </summary>
        public bool AutomaticBackup(AUTOMATIC_TYPE type) //during startup or on save settings
        {
            bool makeBackup;
            if (data.Restarting)
            {
                data.Restarting = false;
                data.Save();
                return false;
            }

            if (data.DisabledChecked)
            {
                return false;
            }
            else if (type == AUTOMATIC_TYPE.EACH_DAYS)
            {
                if (!data.EachDaysChecked) return false;
                // Interval backups start counting only after a first backup exists.
                if (data.LastBackupDate == DateTime.MinValue) return false;

                DateTime now = DateTime.Now;
                // Counts whole elapsed days. If the last backup was 3 days 5 hours ago, dif.Days
                // is 3, so a count of 3 backs up and a count of 4 does not.
                TimeSpan dif = new TimeSpan(now.Ticks - data.LastBackupDate.Ticks);
                if (dif.Days <= 0 || dif.Days < data.EachDaysCount) return false;
            }
            else if (type == AUTOMATIC_TYPE.EVERY_DAYS)
            {
                if (!data.EveryDaysChecked) return false;

                DateTime now = DateTime.Now;
                // Only the day-of-year number is compared, so any backup that shares today's day
                // number skips.
                if (now.DayOfYear == data.LastBackupDate.DayOfYear) return false;

                // Today's weekday must be ticked in the settings.
                switch (now.DayOfWeek)
                {
                    case DayOfWeek.Monday: if (!data.MondayChecked) return false; break;
                    case DayOfWeek.Tuesday: if (!data.TuesdayChecked) return false; break;
                    case DayOfWeek.Wednesday: if (!data.WednesdayChecked) return false; break;
                    case DayOfWeek.Thursday: if (!data.ThursdayChecked) return false; break;
                    case DayOfWeek.Friday: if (!data.FridayChecked) return false; break;
                    case DayOfWeek.Saturday: if (!data.SaturdayChecked) return false; break;
                    case DayOfWeek.Sunday: if (!data.SundayChecked) return false; break;
                }
            }
            else if (type == AUTOMATIC_TYPE.ONCE_A_MONTH)
            {
                if (!data.EveryMonthChecked) return false;

                // A month with no backup yet is due; a backup in the same month and year skips.
                if (data.LastBackupDate != DateTime.MinValue)
                {
                    if (DateTime.Now.Month == data.LastBackupDate.Month && DateTime.Now.Year == data.LastBackupDate.Year)
                        return false;
                }
            }
            else if (type == AUTOMATIC_TYPE.DURING_CLOSING)
            {
                // Before a backup at closing, any open session is stopped on the main form.
                if (!data.DuringClosingChecked)
                {
                    return false;
                }
                else
                {
                    if (Txt.MainForm != null && mgr != null && mgr.stage != LearnManager.STAGE.START)
                    {
                        runOnMainForm(
                            (MethodInvoker)delegate
                            {
                                if (mgr.stage == LearnManager.STAGE.EDIT)
                                    mgr.stopEdit();
                                mgr.stopLearn();
                            });
                    }
                    // With mgr null, Backup no longer asks to close the session and the completion
                    // handler no longer prepares learning.
                    mgr = null; //do not handle LearnMgr anymore!
                }
            }
            
            makeBackup = true;
            if (makeBackup) Backup(true);
            return makeBackup;
        }

        /// <summary>
        /// Runs the call on the main form's thread and returns when it is done.
        /// </summary>
        private static void runOnMainForm(MethodInvoker call)
        {
            // Txt.MainForm must be non-null here; Invoke blocks the caller until the delegate has
            // run on the UI thread.
            if (Txt.MainForm.InvokeRequired) Txt.MainForm.Invoke(call);
            else call();
        }

        /// <summary>
        /// The settings are written only when the flag actually changes.
        /// </summary>
        public void SkipBackupDuringNextRestart()
        {
            if (!data.Restarting)
            {
                data.Restarting = true;
                data.Save();
            }
        }

        #region Automatic Type Enum

        /// <summary>
        /// EACH_DAYS, EVERY_DAYS and ONCE_A_MONTH are tried at startup; DURING_CLOSING is used when
        /// the application closes.
        /// </summary>
        public enum AUTOMATIC_TYPE
        {
            EACH_DAYS = 0,
            EVERY_DAYS,
            ONCE_A_MONTH,
            DURING_CLOSING
        };

        public enum PREDEFINED_BACKUP_TYPE
        {
            STARTUP
        }

        #endregion

        /// <summary>
        /// Reads the source in 32 KB chunks and writes them through gzip. It throws if the source
        /// is missing, if the paths are the same string or if no form is set, and otherwise returns
        /// true.
        /// </summary>
        private bool copyFileAndCompress(string src, string dest)
        {
            if (!File.Exists(src))
                throw new FileNotFoundException();

            if (src.Equals(dest) || form == null)
                throw new ArgumentException();

            try
            {
                const int BUFFER_SIZE = 32 * 1024;
                using (System.IO.Stream inStream = new FileStream(src, FileMode.Open, FileAccess.Read))
                {
                    using (System.IO.Stream outStream = new FileStream(dest, FileMode.Create, FileAccess.Write))
                    {
                        // Disposing the gzip stream before the file stream writes the gzip trailer
                        // into the file.
                        using (System.IO.Stream gzipStream = new System.IO.Compression.GZipStream(outStream, System.IO.Compression.CompressionMode.Compress))
                        {
                            long curPos = 0;
                            int count = 0;
                            int counter = 0;
                            byte[] buffer = new byte[BUFFER_SIZE];

                            do
                            {
                                count = inStream.Read(buffer, 0, buffer.Length);
                                gzipStream.Write(buffer, 0, count);
                                curPos += count;

                                // Progress updates every 128 reads. For a 10 MB file there are 320
                                // full reads plus the final empty one, with updates at reads 128
                                // and 256.
                                if (++counter % 128 == 0)
                                    form.setProgress(curPos, inStream.Length);
                            }
                            while (count != 0);

                            form.setFinish();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// The reverse of copyFileAndCompress: it reads through gzip from the .bak file and writes
        /// plain bytes to dest, with the same checks and 32 KB chunks.
        /// </summary>
        private bool copyFileAndDecompress(string src, string dest)
        {
            if (!File.Exists(src))
                throw new FileNotFoundException();

            if (src.Equals(dest) || this.form == null)
                throw new ArgumentException();

            try
            {
                const int BUFFER_SIZE = 32 * 1024;
                using (System.IO.Stream inStream = new FileStream(src, FileMode.Open, FileAccess.Read))
                {
                    using (System.IO.Stream outStream = new FileStream(dest, FileMode.Create, FileAccess.Write))
                    {
                        // Here the gzip stream wraps the input; its Read returns 0 at the end of
                        // the data, which ends the loop.
                        using (System.IO.Stream gzipStream = new System.IO.Compression.GZipStream(inStream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            long curPos = 0;
                            int count = 0;
                            int counter = 0;
                            byte[] buffer = new byte[BUFFER_SIZE];

                            do
                            {
                                count = gzipStream.Read(buffer, 0, buffer.Length);
                                outStream.Write(buffer, 0, count);
                                curPos += count;

                                if (++counter % 128 == 0)
                                    this.form.setProgress(curPos, inStream.Length);
                            }
                            while (count != 0);

                            this.form.setFinish();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// A fourteen-digit timestamp plus .bak, which is the form verifyBakFileName accepts.
        /// </summary>
        private string getNewBackupFileName()
        {
            string name = DateTime.Now.ToString("yyyyMMddHHmmss");
            return String.Format("{0}{1}", Path.Combine(data.Path, name), BCKP_FILE_EXT);
        }

        /// <summary>
        /// Deletes the oldest backups by last write time until at most limit remain, and returns
        /// how many were deleted. It returns 0 when the count is already within the limit or the
        /// limit is negative.
        /// </summary>
        private int limitBackupFilesCount(int limit)
        {
            var bakFiles = getUsedBakFileNames();
            if (bakFiles.Count <= limit || bakFiles.Count == 0 || limit < 0)
                return 0;

            var desc = new System.Collections.Generic.List<KeyValuePair<string, DateTime>>(bakFiles.Count);
            foreach (string bak in bakFiles)
            {
                KeyValuePair<string, DateTime> data = new KeyValuePair<string, DateTime>(bak, File.GetLastWriteTime(bak));
                desc.Add(data);
            }

            // sort ascendently
            desc.Sort((a, b) => { return a.Value.CompareTo(b.Value); });

            // The list is sorted oldest first, so index 0 is always the next file to delete.
            while (desc.Count > limit)
            {
                KeyValuePair<string, DateTime> element = desc[0];
                File.Delete(element.Key);
                desc.Remove(element);
            }
            return bakFiles.Count - desc.Count;
        }

        /// <summary>
        /// Returns the backups in the configured folder whose names pass verifyBakFileName, or an
        /// empty list when the folder does not exist.
        /// </summary>
        public System.Collections.Generic.List<string> getUsedBakFileNames()
        {
            System.Collections.Generic.List<string> bakFiles = new System.Collections.Generic.List<string>();
            if (!Directory.Exists(data.Path)) return bakFiles;

            string backupRepetition = String.Format("*{0}", BCKP_FILE_EXT);
            string[] files = Directory.GetFiles(data.Path, backupRepetition);
            foreach (string dordanorFile in files)
            {
                if (verifyBakFileName(dordanorFile))
                {
                    bakFiles.Add(dordanorFile);
                }
            }
            return bakFiles;
        }


        private bool verifyBakFileName(string bakFullPath)
        {
            // The doubled braces in the format string produce {14}, so names made of fourteen
            // digits followed by the extension pattern pass.
            string bckpRegex = String.Format(@"^[0-9]{{14}}{0}$", BCKP_FILE_EXT);
            string fileName = Path.GetFileName(bakFullPath);
            return System.Text.RegularExpressions.Regex.IsMatch(fileName, bckpRegex);
        }

        /// <summary>
        /// A restored database with a lower version has its tables updated. A higher one throws,
        /// which makes makeRestore roll back, and an equal one needs nothing.
        /// </summary>
        private void checkRestoredDbVersion()
        {
            const int createTablesMask = 1027;

            int bakVersion = DbSchema.getDbVersion();
            if (bakVersion < createTablesMask)
            {
                DbSchema.checkAndUpdateTables(false);
            }
            else if (bakVersion > createTablesMask)
            {
                throw new Exception(Txt.get("backup-restore.restore.newer-bak-file"));
            }
        }

        private string getValidatedBackupPath(string fullPath)
        {
            string bckpPath = Path.GetDirectoryName(fullPath);
            string userData = Path.Combine(userDataPath, BCKP_FOLDER_NAME);
            // A path already in the user's Backup folder skips the checks.
            if (bckpPath != userData)
            {
                // An existing folder with write permission keeps the caller's path as it is.
                if (Directory.Exists(bckpPath) && SecurityManager.IsGranted(
                    new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, bckpPath)))
                {
                    return fullPath;
                }
                else if (DialogResult.Yes == MessageBox.Show(string.Format(Txt.get("backup-restore.backup.alert.path-inaccessible"), bckpPath),
                    Txt.get("global.title.request"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    // With the user's agreement the settings switch to the user's Backup folder,
                    // and the file keeps its name there. DoWork skips without a message if that
                    // folder does not exist.
                    data.Path = userData;
                    data.Save();
                }
                else
                {
                    return String.Empty; // CANCEL
                }
            }

            return Path.Combine(userData, Path.GetFileName(fullPath));
        }

        /// <summary>
        /// Checks every course in the restored database. For a missing course file it tries the
        /// path stored in the registry, then offers a file dialog. Errors are shown per course, and
        /// the loop moves on to the next course.
        /// </summary>
        private void validateCoursePaths()
        {
            const string TITLE = "learn.title.select-course";
            const string TEXT = "learn.misc.select-filter";

            #region [Validate course paths]

            // All ids are read, and the reader disposed, before any course is loaded.
            SQLite sqlite = SQLite.getInstance();
            System.Collections.Generic.List<int> courseIds = new System.Collections.Generic.List<int>();
            sqlite.prepareQuery("SELECT Id FROM COURSES");

            using (System.Data.SQLite.SQLiteDataReader reader = sqlite.executeReader())
            {
                while (reader.Read())
                    courseIds.Add(reader.GetInt32(0));
            }

            foreach (int courseId in courseIds)
            {
                DORDANOR.data.learn.course.MemoCourse memoCourse = new DORDANOR.data.learn.course.MemoCourse();
                memoCourse.load(courseId);

                try
                {
                    if (!File.Exists(memoCourse.path))
                    {
                        // there is a chance that the path is registered in the registry
                        string regPath = DORDANOR.data.registry.RegistryClient.getCoursePath(memoCourse.guid);
                        if (!string.IsNullOrEmpty(regPath) && File.Exists(regPath))
                        {
                            // path found in the registry
                            memoCourse.path = regPath;
                            memoCourse.save();
                        }
                        else if (DialogResult.Yes == Txt.MessageRequest_Yes(string.Format(Txt.get("backup-restore.restore.select-course-file"), memoCourse.title)))
                        {
                            using (OpenFileDialog openFileDlg = new OpenFileDialog())
                            {
                                openFileDlg.DefaultExt = "smpak";
                                openFileDlg.Title = Txt.get(TITLE);
                                openFileDlg.Filter = Txt.get(TEXT);
                                openFileDlg.ReadOnlyChecked = true;

                                bool found = false;
                                // Cancelling ends the loop. A failed activation or patch check
                                // reopens the dialog, a file for another course shows an error and
                                // reopens it, and a match saves the path and stops.
                                while (true)
                                {
                                    if (openFileDlg.ShowDialog() != DialogResult.OK)
                                        break;

                                    // check for course activation
                                    short courseActivation = 0;
                                    string activationCode = null;
                                    // A secured archive needs a valid course activation code
                                    // before it is opened.
                                    if (DORDANOR.data.files.DataInputStream.isArchiveSecured(openFileDlg.FileName, out courseActivation))
                                    {
                                        if (!forms.activation.Activation.CheckCourseActivation(courseActivation, memoCourse.title, out activationCode)) // invalid course activation
                                            continue;
                                    }

                                    // check for patch activations associated with the archive
                                    bool patchesActivated = false;
                                    // The patch activations found are passed on when the archive
                                    // is opened.
                                    System.Collections.Generic.Dictionary<string, string> courseActivations =
                                        forms.activation.Activation.CheckPatchesActivation(out patchesActivated, openFileDlg.FileName);

                                    if (!patchesActivated)
                                        continue;

                                    DORDANOR.data.files.Storage storage = new DORDANOR.data.files.Storage();
                                    try
                                    {
                                        storage.openArchive(openFileDlg.FileName, activationCode, courseActivations);
                                        DORDANOR.data.course.Course course = new DORDANOR.data.course.Course(null, storage);
                                        try
                                        {
                                            course.load();
                                            // Matching guids confirm the chosen file holds the
                                            // same course.
                                            if (course.guid == memoCourse.guid)
                                            {
                                                memoCourse.path = openFileDlg.FileName;
                                                memoCourse.save();
                                                found = true;
                                                break;
                                            }
                                            else
                                            {
                                                Txt.MessageError(String.Format(Txt.get("learn.error.incorrect-course"), memoCourse.title));
                                            }
                                        }
                                        finally
                                        {
                                            ((IDisposable)course).Dispose();
                                        }
                                    }
                                    finally
                                    {
                                        ((IDisposable)storage).Dispose();
                                    }
                                }

                                // Reached when the user cancelled without choosing a matching
                                // file.
                                if (!found)
                                    Txt.MessageError(String.Format(Txt.get("learn.error.course-not-found"), memoCourse.title));
                            }
                        }
                        else
                        {
                            Txt.MessageError(String.Format(Txt.get("learn.error.course-not-found"), memoCourse.title));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing course does not stop the check of the rest.
                    Txt.MessageError(ex.Message);
                }
            }
            #endregion
        }

        #region [EVENTS]

        /// <summary>
        /// Begin is raised in makeBackup before the worker starts; Complete is raised at the end of
        /// a successful completion handler.
        /// </summary>
        public event EventHandler OnBackupBegin;
        public event EventHandler OnBackupComplete;

        /// <summary>
        /// Restore events are raised inside makeRestore, and Complete only on success, just before
        /// the restart.
        /// </summary>
        public event EventHandler OnRestoreBegin;
        public event EventHandler OnRestoreComplete;

        #endregion
    }
}
