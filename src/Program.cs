/*
 * Starts the Windows Forms application. It reads command-line switches and may only reserve a URL
 * and exit; otherwise it stops when another instance is running, unless this is an update or
 * restart launch. It then installs exception handlers, loads UI text and global options, runs
 * course migration when needed, and shows a login dialog. Each logged-in user gets personal
 * options, a repetitions database in their data folder and a MainForm. When that form closes, a
 * non-null switchUser starts another session, and null ends the program.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.forms;
using DORDANOR.forms.sql;
using DORDANOR.forms.user;
using System.Runtime.CompilerServices;


namespace DORDANOR
{
    static class Program
    {
        /// <summary>
        /// Main entry point
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Switches are read through CmdArguments. Only the URL reservation branch indexes
                // args directly, taking args[1] as the URL, so that launch needs at least two
                // arguments.
                bool restart = CmdArguments.Contains(CmdArguments.RESTART);
                bool update = CmdArguments.Contains(CmdArguments.UPDATE);
                bool minimized = CmdArguments.Contains(CmdArguments.MINIMIZED);
                bool noMigration = CmdArguments.Contains(CmdArguments.NO_MIGRATION);                
                bool urlReservation = CmdArguments.Contains(CmdArguments.URL_RESERVATION);
                string user = CmdArguments.GetValue(CmdArguments.USER);

                if (urlReservation)
                {
                    DORDANOR.data.WinAPI.ReserveURL(args[1], "D:(A;;GX;;;WD)");
                    return;
                }

                // A normal launch returns at once when SingleInstance reports an instance running
                // under this name. Update and restart launches skip the check.
                if (!update && !restart && SingleInstance.IsInstanceRunning("CALRETIA")) { return; }

                // These must be set before any window is created, which is why they come before
                // the migration message and the login dialog.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // In CatchException mode, UI-thread exceptions go to OnThreadException, which
                // reports them and exits. Exceptions from other threads reach
                // CurrentDomain_UnhandledException, which only reports them.
                Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // Txt must be ready before the migration message, which reads its strings through
                // Txt.get.
                Txt.init(Language.GetCurrentThreadUiLang());
                Reg.options = GlobalOptionsFactory.GetGlobalOptions();

                if (!noMigration)
                {
                    if (CourseMigrator.IsMigrationRequired())
                    {
                        // Only an elevated process migrates, and it exits when Migrate returns
                        // true. A non-elevated one explains, asks to be restarted elevated and
                        // exits.
                        if (VistaSecurity.isAdmin)
                        {
                            if (CourseMigrator.Migrate())
                                return;
                        }
                        else
                        {
                            MessageBox.Show(Txt.get("courses-migration.info.unauthorized-access"), Txt.get("global.title.info"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                            VistaSecurity.RestartElevated(null);
                            return;
                        }
                    }
                }

                User u = null;

                using (UserLoginForm f = new UserLoginForm(true, user))
                {
                    // The dialog is shown only when the form has no result right after
                    // construction. Cancel ends the program.
                    if ((f.result == null) && f.ShowDialog() == DialogResult.Cancel)
                        return;

                    u = f.result;
                }

                // Each pass is one user session; a new user from either login dialog starts the
                // loop again from the top.
                while (u != null)
                {
                    Reg.personal = new UserOptionsFile();
                    Reg.personal.load(u);
    
                    Storage.removeOldTempFiles();
    
                    // The previous session's database is closed before the path is pointed at this
                    // user's Repetitions.dat.
                    SQLite.Close();
                    SQLite.Path = Path.Combine(u.dataPath, "Repetitions.dat");
                    if (!SQLite.Exists())
                    {
                        // With no database file, courses are converted first. Cancelling that
                        // shows a fresh login dialog, where Cancel exits and a chosen user
                        // restarts the loop.
                        if (CourseConverter.convertAllCourses(u) == DialogResult.Cancel)
                        {
                            using (UserLoginForm f = new UserLoginForm(false))
                            {
                                if (f.ShowDialog() == DialogResult.Cancel)
                                {
                                    Application.Exit();
                                    return;
                                }
                                u = f.result;
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // An existing database only has its tables checked and updated.
                        DbSchema.checkAndUpdateTables(true);
                    }
    
                    MainForm mf = new MainForm(u);
                    if (minimized) mf.WindowState = FormWindowState.Minimized;
                    // Run blocks until the main form closes, after which switchUser decides
                    // whether another session follows.
                    Application.Run(mf);
    
                    u = mf.switchUser;
                }
            }
            catch (InvalidProgramException)
            {
                //ignorujeme tato vyjimku, protoze k ni dochazi pri restartu
            }
            catch (Exception e)
            {
                // Startup failures go to the same handler as UI-thread exceptions, so they are
                // reported and Application.Exit is called.
                OnThreadException(null, new ThreadExceptionEventArgs(e));
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;

            Txt.catchException(ex);
        }
        
        /// <summary>
        /// Shared by the UI-thread event and the catch in Main: reports through Txt.catchException,
        /// then exits.
        /// </summary>
        public static void OnThreadException(object sender, ThreadExceptionEventArgs t)
        {
            Txt.catchException(t.Exception);

            Application.Exit();
        }  
        
    }
}
