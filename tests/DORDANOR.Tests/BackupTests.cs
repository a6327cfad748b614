using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.registry;
using DORDANOR.forms.backup;
using Xunit;

namespace DORDANOR.Tests
{
    // Backups of a user's learning data (Repetitions.dat in the user's data folder). A restore ends
    // by restarting the program, so it runs in its own application domain.
    public class BackupTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());

        public BackupTests()
        {
            Directory.CreateDirectory(dir);
            Open(dir);
            DbSchema.checkAndUpdateTables(true);
            // Every test starts from these three pages, and the restore tests expect the count
            // back at 3.
            AddPages(3);
        }

        public void Dispose()
        {
            SQLite.Close();
            Directory.Delete(dir, true);
        }

        static void Open(string dir)
        {
            Txt.init(Language.English);
            // Reg.personal is static and shared by the tests in a domain, so it is made only once.
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            // The connection to the previous path is closed before Path changes.
            SQLite.Close();
            SQLite.Path = Path.Combine(dir, "Repetitions.dat");
        }

        static void AddPages(int n)
        {
            SQLite db = SQLite.getInstance();
            for (int i = 0; i < n; i++)
                db.executeNonQuery("INSERT INTO Items (CourseId, PageNum, Type) VALUES (1, (SELECT COUNT(*) + 1 FROM Items), 1)");
        }

        static int Pages()
        {
            return SQLite.getInstance().executeInt("SELECT COUNT(*) FROM Items");
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs the call while a timer answers the dialogs it opens: message boxes and requests
        /// Yes, the backup list picks its newest row. Returns the texts of the message boxes.
        /// </summary>
        static List<string> Answering(Action call)
        {
            List<string> shown = new List<string>();
            List<Form> answered = new List<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (answered.Contains(open)) continue;
                        // The click runs once the tick is over, because the restore opens message
                        // boxes of its own that later ticks answer.
                        if (open is SelectBackupForm)
                            open.BeginInvoke((Action)Find<Button>(open, "bRestore").PerformClick);
                        else if (open.GetType().Name == "MessageBoxForm")
                        {
                            shown.Add(LearnManagerTests.MessageText(open));
                            open.DialogResult = DialogResult.Yes;
                        }
                        else if (open.GetType().Name == "RequestDelayedForm")
                            open.DialogResult = DialogResult.Yes;
                        else continue;
                        answered.Add(open);
                        return;
                    }
                };
                timer.Start();
                call();
            }
            return shown;
        }

        /// <summary>Runs the call in a new application domain on the same user's data folder.</summary>
        void InOwnDomain(CrossAppDomainDelegate call)
        {
            // The other domain opens the same database file, so this domain's connection lets go
            // of it first.
            SQLite.Close();
            // With the same setup, the new domain loads the test and program assemblies from the
            // same folder.
            AppDomain domain = AppDomain.CreateDomain("restore", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("dir", dir);
                domain.DoCallBack(call);
                // A failure inside the domain comes back as text under "failed"; no data means
                // none.
                Assert.Equal("", domain.GetData("failed") ?? "");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            // The restore replaced the database file, so this domain opens it again for the checks
            // that follow.
            Open(dir);
        }

        static BackupManager DomainManager()
        {
            // Static fields start empty in each domain, so the folder comes in as domain data.
            string dir = (string)AppDomain.CurrentDomain.GetData("dir");
            Open(dir);
            return new BackupManager(null, dir);
        }

        static byte[] Gunzip(string file)
        {
            using (MemoryStream unpacked = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(File.OpenRead(file), CompressionMode.Decompress))
                    gz.CopyTo(unpacked);
                return unpacked.ToArray();
            }
        }

        [Fact]
        public void BackUpNowGzipsTheDataUnderItsTimeAndKeepsTheNewestSeven()
        {
            BackupManager mgr = new BackupManager(null, dir);
            string folder = mgr.Data.Path;
            for (int day = 1; day <= 8; day++)
            {
                // Eight old backups are named and dated 1 to 8 January 2020. With the new one that
                // makes nine, so the two oldest go and seven stay.
                string old = Path.Combine(folder, string.Format("202001{0:00}120000.bak", day));
                File.WriteAllText(old, "old");
                File.SetLastWriteTime(old, new DateTime(2020, 1, day));
            }
            // A .bak whose name is not a timestamp is neither counted nor removed.
            File.WriteAllText(Path.Combine(folder, "notes.bak"), "not a backup of this program");

            using (BackupForm form = new BackupForm(mgr))
            {
                form.Show();
                Assert.Equal("-", Find<Label>(form, "labelLastDate").Text);
                Find<Button>(form, "bBackup").PerformClick();
                Assert.Equal(DateTime.Now.ToLongDateString(), Find<Label>(form, "labelLastDate").Text);
            }
            Assert.True(mgr.LastBackupSuccess);
            List<string> kept = mgr.getUsedBakFileNames();
            Assert.Equal(7, kept.Count);
            Assert.False(File.Exists(Path.Combine(folder, "20200101120000.bak")));
            Assert.False(File.Exists(Path.Combine(folder, "20200102120000.bak")));
            Assert.True(File.Exists(Path.Combine(folder, "notes.bak")));
            // The old names all contain "2020010", so this finds the backup just made.
            string made = kept.Find(f => !f.Contains("2020010"));
            Assert.Matches(new Regex(@"^\d{14}\.bak$"), Path.GetFileName(made));
            Assert.InRange(DateTime.ParseExact(Path.GetFileNameWithoutExtension(made), "yyyyMMddHHmmss", null), DateTime.Now.AddMinutes(-1), DateTime.Now);
            // A backup is the database file gzipped byte for byte.
            Assert.Equal(File.ReadAllBytes(SQLite.Path), Gunzip(made));

            // A second backup of the same session.
            Thread.Sleep(1100);
            mgr.Backup(true);
            Assert.Equal(7, mgr.getUsedBakFileNames().Count);
            Assert.False(File.Exists(Path.Combine(folder, "20200103120000.bak")));
        }

        [Fact]
        public void AutomaticBackupsFollowTheSettingsThatTheDialogSaves()
        {
            BackupManager mgr = new BackupManager(null, dir);
            BackupSettingsData data = mgr.Data;
            Action<string[]> settings = controls =>
            {
                using (BackupSettingsForm form = new BackupSettingsForm(data))
                {
                    form.Show();
                    foreach (string name in controls)
                    {
                        Control c = form.Controls.Find(name, true)[0];
                        if (c is RadioButton) ((RadioButton)c).Checked = true; else ((CheckBox)c).Checked = true;
                    }
                    Find<Button>(form, "bOk").PerformClick();
                }
            };
            // This pretends the last backup was that many days ago and runs the startup check.
            Func<int, bool> atStartAfter = days =>
            {
                data.LastBackupDate = DateTime.Now.AddDays(-days);
                return mgr.AutomaticBackup(BackupManager.PREDEFINED_BACKUP_TYPE.STARTUP);
            };

            // The first start makes a backup whatever the schedule.
            settings(new[] { "rbDisabled" });
            // No backup exists yet, so the first start backs up even with backups disabled.
            Assert.True(mgr.AutomaticBackup(BackupManager.PREDEFINED_BACKUP_TYPE.STARTUP));
            Assert.Single(mgr.getUsedBakFileNames());
            Assert.False(atStartAfter(400));
            Assert.False(mgr.AutomaticBackup(BackupManager.AUTOMATIC_TYPE.DURING_CLOSING));

            settings(new[] { "rbEnabled", "rbEachDays" });      // every 3 days
            // The settings are read back from the file, so this checks what the dialog saved
            // rather than the object in memory.
            BackupSettingsData saved = new BackupSettingsData(dir);
            saved.Load();
            Assert.True(saved.EnabledChecked && saved.EachDaysChecked && !saved.DuringClosingChecked);
            Assert.Equal(3, saved.EachDaysCount);
            Assert.False(atStartAfter(2));
            // Two days is too soon for a three-day schedule and three is due; the backup made
            // resets the date to now.
            Assert.True(atStartAfter(3));
            Assert.InRange(data.LastBackupDate, DateTime.Now.AddMinutes(-1), DateTime.Now);

            // The weekday boxes are named "cb" plus the DayOfWeek name.
            string today = "cb" + DateTime.Now.DayOfWeek, tomorrow = "cb" + DateTime.Now.AddDays(1).DayOfWeek;
            settings(new[] { "rbEveryDays", tomorrow });
            Assert.False(atStartAfter(1));
            settings(new[] { today });
            Assert.True(atStartAfter(1));
            // Today is ticked, but a day that already had a backup gets no second one.
            Assert.False(atStartAfter(0));

            settings(new[] { "rbOnceAMonth" });
            Assert.False(atStartAfter(0));
            // A backup made a month back makes one due under once a month.
            data.LastBackupDate = DateTime.Now.AddMonths(-1);
            Assert.True(mgr.AutomaticBackup(BackupManager.PREDEFINED_BACKUP_TYPE.STARTUP));

            settings(new[] { "rbDuringClosing" });
            Assert.False(atStartAfter(30));
            Assert.True(mgr.AutomaticBackup(BackupManager.AUTOMATIC_TYPE.DURING_CLOSING));
            // After a restore the program restarts without a backup, once.
            mgr.SkipBackupDuringNextRestart();
            Assert.False(mgr.AutomaticBackup(BackupManager.AUTOMATIC_TYPE.DURING_CLOSING));
            // The skip holds for one closing only.
            Assert.True(mgr.AutomaticBackup(BackupManager.AUTOMATIC_TYPE.DURING_CLOSING));
        }

        [Fact]
        public void RestoringAChosenBackupBringsTheDataBackAndBacksUpTheCurrentDataFirst()
        {
            new BackupManager(null, dir).Backup(true);
            // The pause gives the backup made during the restore a name of its own, so two backups
            // are counted afterwards.
            Thread.Sleep(1100);
            AddPages(2);
            // There are five pages at this point, and the restore must bring back the three of the
            // backup.
            InOwnDomain(RestoreFromTheBackupWindow);

            Assert.Equal(3, Pages());
            BackupSettingsData data = new BackupSettingsData(dir);
            data.Load();
            Assert.True(data.Restarting);   // the restarted program makes no backup at its start
            Assert.Equal(2, new BackupManager(null, dir).getUsedBakFileNames().Count);
        }

        /// <summary>
        /// The Backup window opened over the main window as Tools > Backup opens it: the restart
        /// that ends the restore ends the main loop too (a loop left waiting fails at the watchdog).
        /// </summary>
        static void RestoreFromTheBackupWindow()
        {
            BackupManager mgr = DomainManager();
            List<string> shown = null;
            using (Form main = new Form())
            using (BackupForm form = new BackupForm(mgr))
            using (System.Windows.Forms.Timer open = new System.Windows.Forms.Timer() { Interval = 50, Enabled = true })
            using (System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer() { Interval = 30000, Enabled = true })
            {
                // (A timer's exception leaves the loops; one in a BeginInvoke call would be kept.)
                watchdog.Tick += delegate { throw new TimeoutException("the program did not end after the restore"); };
                // The timer is stopped first so the dialog opens only once; ShowDialog runs inside
                // this tick until the restart ends it.
                open.Tick += delegate { open.Stop(); shown = Answering(() => form.ShowDialog(main)); };
                form.Shown += delegate { form.BeginInvoke((Action)Find<Button>(form, "bRestore").PerformClick); };
                // This returns only when the restart, or the watchdog's exception, has ended the
                // main loop.
                Application.Run(main);
            }
            // Any message box during a restore counts as a failure.
            if (shown.Count > 0) AppDomain.CurrentDomain.SetData("failed", string.Join("\n", shown));
        }

        [Fact]
        public void LearningDataSavedToAChosenFileLoadBack()
        {
            InOwnDomain(SaveAndLoad);
            Assert.Equal(3, Pages());
            // The data replaced by the load were backed up first.
            Assert.Single(new BackupManager(null, dir).getUsedBakFileNames());
        }

        static void SaveAndLoad()
        {
            BackupManager mgr = DomainManager();
            string chosen = Path.Combine((string)AppDomain.CurrentDomain.GetData("dir"), "my learning.bak");
            mgr.Backup(chosen, false);
            AddPages(2);
            List<string> shown = Answering(() => mgr.RestoreWithBackup(chosen));
            // The chosen file must remain after loading from it.
            if (shown.Count > 0 || !File.Exists(chosen)) AppDomain.CurrentDomain.SetData("failed", string.Join("\n", shown) + chosen);
        }

        [Fact]
        public void ABrokenBackupIsRefusedAndTheDataStay()
        {
            string broken = Path.Combine(dir, "broken.bak");
            File.WriteAllText(broken, "not gzip");
            BackupManager mgr = new BackupManager(null, dir);
            // (Mono's gzip reader reports the fault as an IOException of its own words.)
            Assert.Single(Answering(() => mgr.Restore(broken, false)));
            Assert.Equal(3, Pages());
            // A refused restore leaves no temporary file behind.
            Assert.False(File.Exists(Path.Combine(dir, BackupManager.TEMP_FILE_NAME)));
        }
    }
}
