/*
 * Keeps the backup settings in memory and stores them as attributes of a single backup-settings
 * XML element in backup.dat inside the user data folder. The constructor fills every field with
 * defaults, which also creates a Backup subfolder on disk. Load then overwrites those fields from
 * the file when it exists, and Save writes all of them back. When the file cannot be parsed, Load
 * falls back to the defaults and rewrites the file with them. The disabled and enabled flags are
 * kept opposite only by their property setters.
 */
using DORDANOR.data;
using System;
using System.IO;
using System.Xml;

namespace DORDANOR.forms.backup
{
    public class BackupSettingsData
    {
        /// <summary>
        /// Name of the settings file, combined with userDataPath in both Save and Load.
        /// </summary>
        public const string FILE_NAME = "backup.dat";

        #region members

        /// <summary>
        /// Folder that holds backup.dat and the default backup folder; setDefaultSettings combines
        /// it without a null check, so the constructor needs a non-null value.
        /// </summary>
        private string userDataPath;

        // manual - disabled/enabled
        private bool disabledChecked;

        private bool enabledChecked;

        // after
        private bool duringClosingChecked;

        // regularly
        // each
        private bool eachDaysChecked;

        /// <summary>
        /// Day interval for the each-days option; it defaults to 3.
        /// </summary>
        private int eachDaysCount;

        private bool everyMonthChecked;
        private string path;
        /// <summary>
        /// Stored as DateTime ticks so it can be written and parsed as a plain integer; the default
        /// of 0 ticks reads back as DateTime.MinValue.
        /// </summary>
        private long lastBackupDate;
        private bool restarting;
        private bool everyDaysChecked;

        private bool mondayChecked;
        private bool tuesdayChecked;
        private bool wednesdayChecked;
        private bool thursdayChecked;
        private bool fridayChecked;
        private bool saturdayChecked;
        private bool sundayChecked;

        #endregion members

        #region constructor

        /// <summary>
        /// Defaults are applied at once, so an instance is usable even if Load is never called or
        /// finds no file.
        /// </summary>
        public BackupSettingsData(string _userDataPath)
        {
            userDataPath = _userDataPath;
            setDefaultSettings();
        }

        #endregion constructor

        #region properties

        public string UserDataPath
        {
            get { return userDataPath; }
            set { userDataPath = value; }
        }

        /// <summary>
        /// Setting either flag forces the other to the opposite value, e.g. DisabledChecked = true
        /// leaves EnabledChecked false; Load assigns the fields directly and bypasses this pairing.
        /// </summary>
        public bool DisabledChecked
        {
            get { return disabledChecked; }
            set
            {
                disabledChecked = value;
                enabledChecked = !value;
            }
        }

        public bool EnabledChecked
        {
            get { return enabledChecked; }
            set
            {
                enabledChecked = value;
                disabledChecked = !value;
            }
        }

        public bool DuringClosingChecked
        {
            get { return duringClosingChecked; }
            set { duringClosingChecked = value; }
        }

        public bool EachDaysChecked
        {
            get { return eachDaysChecked; }
            set { eachDaysChecked = value; }
        }

        public int EachDaysCount
        {
            get { return eachDaysCount; }
            set { eachDaysCount = value; }
        }

        public bool EveryMonthChecked
        {
            get { return everyMonthChecked; }
            set { everyMonthChecked = value; }
        }

        /// <summary>
        /// Destination folder for backups, separate from UserDataPath; it defaults to the Backup
        /// subfolder of that folder.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Converts to and from the tick count in lastBackupDate, so only Ticks survive and the
        /// Kind of the assigned value is not kept.
        /// </summary>
        public DateTime LastBackupDate
        {
            get { return new DateTime(lastBackupDate); }
            set { lastBackupDate = value.Ticks; }
        }

        public bool Restarting
        {
            get { return restarting; }
            set { restarting = value; }
        }

        public bool EveryDaysChecked
        {
            get { return everyDaysChecked; }
            set { everyDaysChecked = value; }
        }

        public bool MondayChecked { get { return mondayChecked; } set { mondayChecked = value; } }

        public bool TuesdayChecked { get { return tuesdayChecked; } set { tuesdayChecked = value; } }

        public bool WednesdayChecked { get { return wednesdayChecked; } set { wednesdayChecked = value; } }

        public bool ThursdayChecked { get { return thursdayChecked; } set { thursdayChecked = value; } }

        public bool FridayChecked { get { return fridayChecked; } set { fridayChecked = value; } }

        public bool SaturdayChecked { get { return saturdayChecked; } set { saturdayChecked = value; } }

        public bool SundayChecked { get { return sundayChecked; } set { sundayChecked = value; } }

        #endregion properties

        #region methods

        /// <summary>
        /// Writes every field as a string attribute; bool.ToString gives True or False, which
        /// Boolean.Parse in Load reads back.
        /// </summary>
        public void Save()
        {
            // Without a user data folder nothing is written and no error is raised.
            if (string.IsNullOrEmpty(userDataPath)) return;
            string file = System.IO.Path.Combine(userDataPath, FILE_NAME);

            // Save the Document via the TextWriter
            using (XmlTextWriter writer = new XmlTextWriter(file, System.Text.Encoding.UTF8))
            {
                // The writer creates or overwrites the file, and all settings go into one element
                // with no children, which is the element Load searches for.
                writer.WriteStartElement("backup-settings");
                writer.WriteAttributeString("path", path);
                writer.WriteAttributeString("disabled-checked", disabledChecked.ToString());
                writer.WriteAttributeString("enabled-checked", enabledChecked.ToString());
                writer.WriteAttributeString("during-closing-checked", duringClosingChecked.ToString());
                writer.WriteAttributeString("each-days-checked", eachDaysChecked.ToString());
                writer.WriteAttributeString("each-days-count", eachDaysCount.ToString());
                writer.WriteAttributeString("every-month-checked", everyMonthChecked.ToString());
                writer.WriteAttributeString("every-days-checked", everyDaysChecked.ToString());
                writer.WriteAttributeString("monday-checked", mondayChecked.ToString());
                writer.WriteAttributeString("tuesday-checked", tuesdayChecked.ToString());
                writer.WriteAttributeString("wednesday-checked", wednesdayChecked.ToString());
                writer.WriteAttributeString("thursday-checked", thursdayChecked.ToString());
                writer.WriteAttributeString("friday-checked", fridayChecked.ToString());
                writer.WriteAttributeString("saturday-checked", saturdayChecked.ToString());
                writer.WriteAttributeString("sunday-checked", sundayChecked.ToString());
                writer.WriteAttributeString("last-backup-date", lastBackupDate.ToString());
                writer.WriteAttributeString("restarting", restarting.ToString());
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Keeps the current values when backup.dat does not exist; otherwise it reads the first
        /// backup-settings element and replaces every field from its attributes.
        /// </summary>
        public void Load()
        {
            string file = System.IO.Path.Combine(userDataPath, FILE_NAME);
            if (!File.Exists(file)) return;

            try
            {
                // load
                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    // No resolver is set, so nothing outside the file is fetched while parsing.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        // The first node with this name is the start element that Save writes, and
                        // the break ends reading there.
                        if (reader.Name.Equals("backup-settings"))
                        {
                            path = reader["path"];
                            // A missing attribute yields null, and Boolean.Parse or Int32.Parse
                            // then throws, so any absent or malformed value sends the whole load
                            // to the catch block, where the fields already assigned are replaced
                            // by defaults.
                            disabledChecked = Boolean.Parse(reader["disabled-checked"]);
                            enabledChecked = Boolean.Parse(reader["enabled-checked"]);
                            duringClosingChecked = Boolean.Parse(reader["during-closing-checked"]);
                            eachDaysChecked = Boolean.Parse(reader["each-days-checked"]);
                            eachDaysCount = Int32.Parse(reader["each-days-count"]);
                            everyMonthChecked = Boolean.Parse(reader["every-month-checked"]);
                            everyDaysChecked = Boolean.Parse(reader["every-days-checked"]);
                            mondayChecked = Boolean.Parse(reader["monday-checked"]);
                            tuesdayChecked = Boolean.Parse(reader["tuesday-checked"]);
                            wednesdayChecked = Boolean.Parse(reader["wednesday-checked"]);
                            thursdayChecked = Boolean.Parse(reader["thursday-checked"]);
                            fridayChecked = Boolean.Parse(reader["friday-checked"]);
                            saturdayChecked = Boolean.Parse(reader["saturday-checked"]);
                            sundayChecked = Boolean.Parse(reader["sunday-checked"]);
                            lastBackupDate = Int64.Parse(reader["last-backup-date"]);
                            restarting = Boolean.Parse(reader["restarting"]);
                            break;
                        }
                    }
                }
                // Example: a stored value one day ahead of now becomes now, and it is written back
                // together with all the other loaded fields.
                if (lastBackupDate > DateTime.Now.Ticks)
                {
                    // if last backup lies in the future (??), set the last backup date to now and save it,
                    // in order to get automatic-backups working
                    lastBackupDate = DateTime.Now.Ticks;
                    Save();
                }
            }
            catch (Exception e)
            {
                // Defaults are restored first, so Save writes a complete file in place of the
                // unreadable one before the exception is logged.
                setDefaultSettings();
                Save();
                Txt.logException(e);
                return;
            }
        }

        private void setDefaultSettings()
        {
            // The default destination is created on disk here if it is missing, so even the
            // constructor touches the file system.
            path = System.IO.Path.Combine(userDataPath, "Backup");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Defaults: backups enabled, every 3 days, no weekday or monthly schedule, and no
            // backup recorded yet.
            disabledChecked = false;
            enabledChecked = true;
            duringClosingChecked = false;
            eachDaysChecked = true;
            eachDaysCount = 3;
            everyDaysChecked = false;
            everyMonthChecked = false;
            mondayChecked = false;
            tuesdayChecked = false;
            wednesdayChecked = false;
            thursdayChecked = false;
            fridayChecked = false;
            saturdayChecked = false;
            sundayChecked = false;
            // Goes through the property, so MinValue is stored as 0 ticks.
            LastBackupDate = DateTime.MinValue;
            restarting = false;
        }

        #endregion methods
    }
}
