using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DORDANOR.data.registry
{
    /// <summary>
    /// What the system registry holds for the program: the installed Internet Explorer and the
    /// folders of the installed courses (HKLM\SOFTWARE\Company\Product\Courses, one value a course
    /// guid, holding the folder of its course.smpak).
    /// </summary>
    public static class RegistryClient
    {
        private const string COURSE_FILE = "course.smpak";

        private static string CoursesKey
        {
            get { return String.Format(@"SOFTWARE\{0}\{1}\Courses", Application.CompanyName, Application.ProductName); }
        }

        /// <summary>
        /// The major version of Internet Explorer; where no installation of it is registered, the
        /// version of the browser control the program is built with.
        /// </summary>
        public static int getWebBrowserVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            {
                if (key == null)
                    return typeof(AxSHDocVw.AxWebBrowser).Assembly.GetName().Version.Major;
                string version = (key.GetValue("svcVersion") ?? key.GetValue("Version") ?? String.Empty).ToString();
                int major;
                return Int32.TryParse(version.Split('.')[0], out major) ? major : 0;
            }
        }

        /// <summary>
        /// The course file of every registered course, by guid.
        /// </summary>
        public static Dictionary<string, string> getAllCoursesPaths()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CoursesKey))
            {
                if (key != null)
                    foreach (string guid in key.GetValueNames())
                        result[guid] = Path.Combine(key.GetValue(guid).ToString(), COURSE_FILE);
            }
            return result;
        }

        /// <summary>
        /// The course file of the registered course, null when it is not registered.
        /// </summary>
        public static string getCoursePath(string guid)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CoursesKey))
            {
                object folder = (key != null) ? key.GetValue(guid) : null;
                return (folder != null) ? Path.Combine(folder.ToString(), COURSE_FILE) : null;
            }
        }

        public static void setCoursePath(string guid, string path)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CoursesKey))
            {
                key.SetValue(guid, path);
            }
        }
    }
}
