/*
 * Machine-wide settings kept as plain properties, with defaults set in the constructor. A subclass
 * decides where they are stored by implementing save, which clearUpdateValues calls right after
 * resetting the update state.
 */
using System;

namespace DORDANOR.data.registry
{
    /// <summary>
    /// Options shared by all users of the program, with their defaults.
    /// </summary>
    public abstract class GlobalOptionsReg
    {
        public string coursesDir { get; set; }
        public bool backupCompact { get; set; }
        public bool defSchuffleLists { get; set; }
        public bool hoverAreas { get; set; }
        public bool newsOnLearningPlan { get; set; }
        public DateTime lastInstallDate { get; set; }
        public DateTime lastSynchroDate { get; set; }
        public int ListenSynchroPort { get; set; }
        public string serverAddress { get; set; }
        public int serverPort { get; set; }
        public int serverUpdatePeriod { get; set; }
        public bool updateAvailable { get; set; }
        public DateTime updateDate { get; set; }

        protected GlobalOptionsReg()
        {
            // The default course folder is CommonApplicationData/company name/product
            // name/Courses, built from the application's company and product names.
            coursesDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                System.IO.Path.Combine(System.Windows.Forms.Application.CompanyName, System.IO.Path.Combine(System.Windows.Forms.Application.ProductName, "Courses")));
            backupCompact = true;
            defSchuffleLists = true;
            hoverAreas = true;
            newsOnLearningPlan = true;
            // serverAddress starts as an empty string rather than null. Numbers, dates and
            // updateAvailable keep their type defaults (0, DateTime.MinValue, false).
            serverAddress = String.Empty;
        }

        /// <summary>
        /// Forgets the result of the last update check, so the next start checks again.
        /// </summary>
        public void clearUpdateValues()
        {
            updateAvailable = false;
            // This returns updateDate to DateTime.MinValue, the same value it holds before it is
            // ever set.
            updateDate = DateTime.MinValue;
            save();
        }

        public abstract void save();
    }
}
