/*
 * Moves course files from an older folder under Program Files to a shared folder under the common
 * application data folder, and points the registry entries at the new place. IsMigrationRequired
 * scans the course paths from RegistryClient. Migrate, which needs administrator rights, runs
 * makeMigration behind a progress dialog and then repeats that scan to report success. The two
 * permission helpers grant or check Modify rights for the built-in Users group on a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using DORDANOR.data.registry;
using DORDANOR.forms;


namespace DORDANOR.data.course
{
    public static class CourseMigrator
    {
        /// <summary>
        /// True as soon as one entry with a non-empty key has a value under OBSOLETE_PATH that
        /// names an existing file; entries whose file is gone never trigger migration.
        /// </summary>
        public static bool IsMigrationRequired()
        {
            Dictionary<string, string> courses = RegistryClient.getAllCoursesPaths();

            foreach (KeyValuePair<string, string> kvp in courses)
                if (!string.IsNullOrEmpty(kvp.Key) &&
                    kvp.Value.StartsWith(OBSOLETE_PATH) &&
                     File.Exists(kvp.Value))
                    return true;
            return false;
        }

        /// <summary>
        /// makeMigration maps an old folder to a new one by a plain string Replace of OBSOLETE_PATH
        /// with PATH, so only paths that start with OBSOLETE_PATH are handled.
        /// </summary>
        private static string PATH = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "SyroTro World\\SyroTro UX\\Courses");

        private static string OBSOLETE_PATH = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), 
            "SyroTro UX\\Courses");

        public static bool Migrate()
        {
            // Without administrator rights, nothing is shown and false comes back.
            if (VistaSecurity.isAdmin == false) return false;

            using (var form = new ProgressForm(ProgressBarStyle.Marquee, false, Txt.get("courses-migration.title")))
            {
                form.setLabelText(Txt.get("courses-migration.info.in-progress"));
                form.ExecuteMode = ProgressForm.EXECUTE_MODE.ASYNC;

                // Whether makeMigration succeeds or throws, the user gets a message and the
                // finally block closes the form, which lets ShowDialog below return.
                form.ExecuteMethod = delegate(object actionInf)
                {
                    try
                    {
                        makeMigration();
                        MessageBox.Show(Txt.get("courses-migration.info.restart-required"),
                            Txt.get("global.title.info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception e)
                    {
                        Txt.logException(e);
                        MessageBox.Show(e.Message, Txt.get("global.title.error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally 
                    {
                        form.Close();
                    }
                };

                form.ShowDialog();
                // Success is judged by scanning again, so a course file that stayed behind, for
                // example because a same-named file already existed at the destination, leaves
                // this false.
                return (!IsMigrationRequired()); 
            }
        }

        private static void makeMigration()
        {
            if (!Directory.Exists(PATH))
                Directory.CreateDirectory(PATH);

            Dictionary<string, string> courses = RegistryClient.getAllCoursesPaths();
            foreach (KeyValuePair<string, string> kvp in courses)
            {
                string courseFile = kvp.Value;
                // Entries outside the old root, or whose file no longer exists, are left alone.
                if (!kvp.Value.StartsWith(OBSOLETE_PATH) || !File.Exists(kvp.Value))
                    continue;

                string courseFolder = Path.GetDirectoryName(courseFile);
                // Replaces the old root with the new one, for example "...\SyroTro UX\Courses\X"
                // becomes "...\SyroTro World\SyroTro UX\Courses\X".
                string newCourseFolder = courseFolder.Replace(OBSOLETE_PATH, PATH);

                if (!Directory.Exists(newCourseFolder))
                    Directory.CreateDirectory(newCourseFolder);

                // Only top-level files move; a file whose name already exists in the new folder
                // stays behind, which also keeps the old folder from being deleted below.
                foreach (string file in Directory.GetFiles(courseFolder))
                {
                    string newfile = Path.Combine(newCourseFolder, Path.GetFileName(file));
                    if (!File.Exists(newfile))
                        File.Move(file, newfile);
                }

                // The old folder is removed only when it holds no files and no subfolders.
                if (Directory.GetFileSystemEntries(courseFolder).Length == 0)
                    Directory.Delete(courseFolder);

                // The registry entry is set to the new folder, not to a file, and only when
                // course.smpak is present there.
                if (File.Exists(Path.Combine(newCourseFolder, "course.smpak")))
                    RegistryClient.setCoursePath(kvp.Key, newCourseFolder);
            }
        }

        /// <summary>
        /// Adds an Allow rule granting Modify to the built-in Users group, inherited by subfolders
        /// and files. It needs administrator rights and an existing folder, and any exception from
        /// the access-control calls gives false.
        /// </summary>
        public static bool SetFolderWritePermission(string destDir)
        {
            if (VistaSecurity.isAdmin == false) return false;

            if (String.IsNullOrEmpty(destDir) || !Directory.Exists(destDir))
                return false;

            try
            {
                DirectorySecurity sec = Directory.GetAccessControl(destDir);
                SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                sec.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                Directory.SetAccessControl(destDir, sec);
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Looks at explicit and inherited rules and returns true at the first Allow rule for the
        /// built-in Users group whose rights include every Modify bit; a missing folder or any
        /// exception gives false.
        /// </summary>
        public static bool HasFolderWritePermission(string destDir)
        {
            if (String.IsNullOrEmpty(destDir) || !Directory.Exists(destDir))
                return false;

            try 
            {
                DirectorySecurity sec = Directory.GetAccessControl(destDir);
                SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                foreach (FileSystemAccessRule rule in sec.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    if (rule.IdentityReference == everyone)
                    {
                        if ((rule.AccessControlType == AccessControlType.Allow) &&
                            ((rule.FileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify))
                            return true;
                    }
                }
                return false;
            }
            catch { return false; }
        }
    }
}
