/*
 * Shows backup status for a BackupManager and lets the user start a backup or restore, edit the
 * settings, or open the backup folder in Explorer. The constructor builds the controls, subscribes
 * to the manager's begin and complete events, and fills the labels from mgr.Data through
 * fillFormData. While a backup or restore runs, the begin handlers disable the four action buttons
 * and the complete handlers enable them again. The next-backup date comes from the schedule flags
 * in mgr.Data. For weekday schedules that date is computed by getNextSelectedDayDate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DORDANOR.forms.backup
{
    /// <summary>
    /// Окно управления резервным копированием.
    /// </summary>
    public class BackupForm : CustomForm
    {
        /// <summary>
        /// Set once in the constructor. Every handler and fillFormData read the path, the schedule
        /// and the last backup date through its Data.
        /// </summary>
        private BackupManager mgr;

        #region Компоненты.

        /// <summary>
        /// Owns imageList1 and toolTip1, which InitializeComponent creates with it, so Dispose
        /// releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button bSettings;
        private System.Windows.Forms.Button bRestore;
        private System.Windows.Forms.Button bBackup;
        private System.Windows.Forms.Label labelNextBackup;
        private System.Windows.Forms.Label labelLastBackup;
        private System.Windows.Forms.Label labelNextDate;
        private System.Windows.Forms.Label labelLastDate;
        private System.Windows.Forms.TextBox tbPath;
        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.Button bExplore;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        #endregion
        #region Конструктор.

        public BackupForm(BackupManager _mgr)
        {
            //
            // Обязательный вызов для поддержки конструктора форм Windows.
            //
            InitializeComponent();

            //
            // Дополнительная инициализация формы.
            //
            this.InitializeForm(this.panel);

            // Must be assigned before the subscriptions and fillFormData below, since both
            // dereference mgr.
            this.mgr = _mgr;

            mgr.OnBackupBegin += mgr_onBackupBegin;
            mgr.OnBackupComplete += mgr_onBackupComplete;
            mgr.OnRestoreBegin += mgr_onRestoreBegin;
            mgr.OnRestoreComplete += mgr_onRestoreComplete;

            fillFormData();
        }

        #endregion
        #region Обработчики событий интерфейса.

        private void bSettings_Click(object _sender, EventArgs _e)
        {
            using (BackupSettingsForm dialog = new BackupSettingsForm(mgr.Data))
                dialog.ShowDialog(this);

            // Runs whatever the dialog returned, so the labels pick up any change the dialog made
            // to mgr.Data.
            fillFormData();
        }

        private void bBackup_Click(object _sender, EventArgs _e)
        {
            mgr.Backup(true);            
        }

        private void bRestore_Click(object _sender, EventArgs _e)
        {
            mgr.RestoreWithBackup();            
        }

        private void bExplore_Click(object _sender, EventArgs _e)
        {
            try
            {
                // Explorer is given "/e," followed by the configured path. If the process cannot
                // be started, the Win32Exception message is shown instead.
                System.Diagnostics.Process.Start("explorer.exe", string.Format("/e,{0}", mgr.Data.Path));
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region Обработчики событий резервного копирования.

        private void mgr_onBackupBegin(object _sender, EventArgs _e)
        {
            // Close and Settings are disabled as well, so the window cannot be closed or
            // reconfigured until OnBackupComplete arrives.
            bBackup.Enabled = false;
            bRestore.Enabled = false;
            bClose.Enabled = false;
            bSettings.Enabled = false;
        }

        private void mgr_onBackupComplete(object _sender, EventArgs _e)
        {
            bBackup.Enabled = true;
            bRestore.Enabled = true;
            bSettings.Enabled = true;
            bClose.Enabled = true;

            // Only the path and the last date are refreshed here. labelNextDate keeps the text
            // from the last fillFormData call.
            tbPath.Text = mgr.Data.Path;
            DateTime lastBackupDate = mgr.Data.LastBackupDate;
            labelLastDate.Text = (lastBackupDate != DateTime.MinValue) ? lastBackupDate.ToLongDateString() : "-";
        }

        private void mgr_onRestoreBegin(object _sender, EventArgs _e)
        {
            bBackup.Enabled = false;
            bRestore.Enabled = false;
            bClose.Enabled = false;
            bSettings.Enabled = false;
        }

        private void mgr_onRestoreComplete(object _sender, EventArgs _e)
        {
            // Unlike backup completion, no labels are refreshed after a restore.
            bBackup.Enabled = true;
            bRestore.Enabled = true;
            bSettings.Enabled = true;
            bClose.Enabled = true;
        }


        #endregion
        #region Вспомогательные методы.

        /// <summary>
        /// Отображает параметры автоматического бекапа.
        /// </summary>
        private void fillFormData()
        {
            tbPath.Text = mgr.Data.Path;
            DateTime lastBackupDate = mgr.Data.LastBackupDate;
            // DateTime.MinValue means no backup is recorded and is shown as "-".
            labelLastDate.Text = (lastBackupDate != DateTime.MinValue) ? lastBackupDate.ToLongDateString() : "-";

            // When enabled, only the first checked schedule is shown, in the order closing, every
            // N days, weekdays, monthly. If none is checked, labelNextDate keeps its previous
            // text.
            if (mgr.Data.EnabledChecked)
            {
                if (mgr.Data.DuringClosingChecked)
                    labelNextDate.Text = DateTime.Now.Date.ToLongDateString();
                else if (mgr.Data.EachDaysChecked)
                {
                    // Adds EachDaysCount whole days to the last backup moment, so a backup on the
                    // 10th with a count of 3 gives the 13th. With no recorded backup, the sum
                    // starts from MinValue.
                    TimeSpan lastDateTime = new TimeSpan(lastBackupDate.Ticks);
                    TimeSpan nextDateTime = lastDateTime + new TimeSpan(mgr.Data.EachDaysCount, 0, 0, 0);

                    labelNextDate.Text = (new DateTime(nextDateTime.Ticks)).ToLongDateString();
                }
                else if (mgr.Data.EveryDaysChecked)
                {
                    TimeSpan nextDateTime = getNextSelectedDayDate();

                    labelNextDate.Text = (new DateTime(nextDateTime.Ticks)).ToLongDateString();
                }
                else if (mgr.Data.EveryMonthChecked)
                {
                    DateTime now = DateTime.Now;
                    int year = now.Year;
                    int month = now.Month;

                    // December rolls over to January of the following year. Any other month gives
                    // the 1st of the next month.
                    if (month == 12)
                    {
                        month = 1;
                        year = year + 1;
                    }
                    else
                        month = month + 1;

                    DateTime date = new DateTime(year, month, 1);
                    TimeSpan nextDateTime = new TimeSpan(date.Ticks);

                    labelNextDate.Text = (new DateTime(nextDateTime.Ticks)).ToLongDateString();
                }
            }
            else
            {
                // When automatic backup is off, a localized text looked up by key is shown instead
                // of a date.
                labelNextDate.Text = DORDANOR.data.Txt.get("backup-restore.backup.type.manual");
            }
        }

        /// <summary>
        /// Возвращает дату/время следующего резервного копирования.
        /// </summary>
        private TimeSpan getNextSelectedDayDate()
        {
            // Returns the current moment plus the days to the nearest checked weekday, as a
            // TimeSpan of ticks that the caller turns back into a DateTime.
            TimeSpan oneDay = new TimeSpan(24, 0, 0);
            TimeSpan offset = new TimeSpan();

            // Holds 1 to 7 with Monday as 1 and Sunday as 7, so each day's index is its number
            // minus one.
            List<int> weekDays = new List<int>(7);
            for (int i = 0; i < 7; i++)
                weekDays.Add(i + 1);

            List<int> selectedDays = new List<int>();
            if (mgr.Data.MondayChecked)
                selectedDays.Add(1);
            if (mgr.Data.TuesdayChecked)
                selectedDays.Add(2);
            if (mgr.Data.WednesdayChecked)
                selectedDays.Add(3);
            if (mgr.Data.ThursdayChecked)
                selectedDays.Add(4);
            if (mgr.Data.FridayChecked)
                selectedDays.Add(5);
            if (mgr.Data.SaturdayChecked)
                selectedDays.Add(6);
            if (mgr.Data.SundayChecked)
                selectedDays.Add(7);

            // DayOfWeek numbers Sunday as 0, which is remapped to 7 to match the Monday-first
            // numbering.
            int weekDay = (int)DateTime.Now.DayOfWeek;
            if (weekDay == 0)
                weekDay = 7;

            int currDayIndex = weekDays.IndexOf(weekDay);
            // Walks forward from today and adds one day for each unchecked day. With no day
            // checked, the Count guard ends the loop at once and the offset stays zero. Example:
            // today Saturday (6) with only Monday checked skips Saturday and Sunday, giving an
            // offset of two days.
            for (int i = currDayIndex; selectedDays.Count > 0 && i < weekDays.Count; i++)
            {
                if (selectedDays.Contains(i + 1))
                    break;

                // Setting i to -1 lets the i++ wrap from Sunday back to Monday at index 0.
                if (i == weekDays.Count - 1)
                    i = -1;

                offset += oneDay;
            }

            // The current time of day is kept, but only the date part is ever displayed.
            TimeSpan nextDateTime = new TimeSpan(DateTime.Now.Ticks);
            nextDateTime += offset;

            // Applies only when today itself is checked, in which case the offset is zero and
            // nextDateTime is today.
            int index = selectedDays.IndexOf(weekDay);
            if (index >= 0)
            {
                // If today's backup is already done, the result moves on to the next checked day,
                // wrapping after the last one. With Monday, Wednesday and Friday checked,
                // Wednesday adds 5-3=2 days (Friday), Friday adds 7-5+1=3 days (Monday), and a
                // single checked day adds 7.
                if (mgr.Data.LastBackupDate.Date == (new DateTime(nextDateTime.Ticks)).Date)
                {
                    int offsetSelectedDays = 0;

                    if ((index > 0) && (index < selectedDays.Count - 1))
                        offsetSelectedDays = selectedDays[index + 1] - selectedDays[index];
                    else if ((index > 0) && (index == selectedDays.Count - 1))
                        offsetSelectedDays = 7 - selectedDays[index] + selectedDays[0];
                    else if ((index == 0) && (index < selectedDays.Count - 1))
                        offsetSelectedDays = selectedDays[index + 1] - selectedDays[0];
                    else if ((index == 0) && (index == selectedDays.Count - 1))
                        offsetSelectedDays = 7;

                    nextDateTime += new TimeSpan(offsetSelectedDays, 0, 0, 0);
                }
            }

            return nextDateTime;
        }

        #endregion
        #region Автогенерированный код.

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit dispose releases the container. Finalization skips it and goes
            // straight to the base call.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Texts, positions and tooltips are applied from the form's resources, and the Click
        /// handlers are attached here. bClose has no handler: it carries DialogResult.Cancel and is
        /// the form's CancelButton, so Escape acts as pressing it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupForm));
            this.panel = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.bExplore = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelLastBackup = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.labelNextBackup = new System.Windows.Forms.Label();
            this.labelLastDate = new System.Windows.Forms.Label();
            this.bSettings = new System.Windows.Forms.Button();
            this.labelNextDate = new System.Windows.Forms.Label();
            this.bBackup = new System.Windows.Forms.Button();
            this.bClose = new System.Windows.Forms.Button();
            this.bRestore = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.AccessibleDescription = null;
            this.panel.AccessibleName = null;
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel.BackgroundImage = null;
            this.panel.Controls.Add(this.groupBox2);
            this.panel.Controls.Add(this.groupBox1);
            this.panel.Controls.Add(this.bBackup);
            this.panel.Controls.Add(this.bClose);
            this.panel.Controls.Add(this.bRestore);
            this.panel.Font = null;
            this.panel.Name = "panel";
            this.toolTip1.SetToolTip(this.panel, resources.GetString("panel.ToolTip"));
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.tbPath);
            this.groupBox2.Controls.Add(this.bExplore);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox2, resources.GetString("groupBox2.ToolTip"));
            // 
            // tbPath
            // 
            this.tbPath.AccessibleDescription = null;
            this.tbPath.AccessibleName = null;
            resources.ApplyResources(this.tbPath, "tbPath");
            this.tbPath.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tbPath.BackgroundImage = null;
            this.tbPath.Font = null;
            this.tbPath.Name = "tbPath";
            this.tbPath.ReadOnly = true;
            this.tbPath.TabStop = false;
            this.toolTip1.SetToolTip(this.tbPath, resources.GetString("tbPath.ToolTip"));
            // 
            // bExplore
            // 
            this.bExplore.AccessibleDescription = null;
            this.bExplore.AccessibleName = null;
            resources.ApplyResources(this.bExplore, "bExplore");
            this.bExplore.BackColor = System.Drawing.Color.Transparent;
            this.bExplore.BackgroundImage = null;
            this.bExplore.Font = null;
            this.bExplore.ImageList = this.imageList1;
            this.bExplore.Name = "bExplore";
            this.toolTip1.SetToolTip(this.bExplore, resources.GetString("bExplore.ToolTip"));
            this.bExplore.UseVisualStyleBackColor = false;
            this.bExplore.Click += new System.EventHandler(this.bExplore_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "ItemSearch.bmp");
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.labelLastBackup);
            this.groupBox1.Controls.Add(this.labelText);
            this.groupBox1.Controls.Add(this.labelNextBackup);
            this.groupBox1.Controls.Add(this.labelLastDate);
            this.groupBox1.Controls.Add(this.bSettings);
            this.groupBox1.Controls.Add(this.labelNextDate);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // labelLastBackup
            // 
            this.labelLastBackup.AccessibleDescription = null;
            this.labelLastBackup.AccessibleName = null;
            resources.ApplyResources(this.labelLastBackup, "labelLastBackup");
            this.labelLastBackup.BackColor = System.Drawing.Color.Transparent;
            this.labelLastBackup.Font = null;
            this.labelLastBackup.Name = "labelLastBackup";
            this.toolTip1.SetToolTip(this.labelLastBackup, resources.GetString("labelLastBackup.ToolTip"));
            // 
            // labelText
            // 
            this.labelText.AccessibleDescription = null;
            this.labelText.AccessibleName = null;
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.BackColor = System.Drawing.Color.Transparent;
            this.labelText.Font = null;
            this.labelText.Name = "labelText";
            this.toolTip1.SetToolTip(this.labelText, resources.GetString("labelText.ToolTip"));
            // 
            // labelNextBackup
            // 
            this.labelNextBackup.AccessibleDescription = null;
            this.labelNextBackup.AccessibleName = null;
            resources.ApplyResources(this.labelNextBackup, "labelNextBackup");
            this.labelNextBackup.BackColor = System.Drawing.Color.Transparent;
            this.labelNextBackup.Font = null;
            this.labelNextBackup.Name = "labelNextBackup";
            this.toolTip1.SetToolTip(this.labelNextBackup, resources.GetString("labelNextBackup.ToolTip"));
            // 
            // labelLastDate
            // 
            this.labelLastDate.AccessibleDescription = null;
            this.labelLastDate.AccessibleName = null;
            resources.ApplyResources(this.labelLastDate, "labelLastDate");
            this.labelLastDate.BackColor = System.Drawing.Color.Transparent;
            this.labelLastDate.Font = null;
            this.labelLastDate.Name = "labelLastDate";
            this.toolTip1.SetToolTip(this.labelLastDate, resources.GetString("labelLastDate.ToolTip"));
            // 
            // bSettings
            // 
            this.bSettings.AccessibleDescription = null;
            this.bSettings.AccessibleName = null;
            resources.ApplyResources(this.bSettings, "bSettings");
            this.bSettings.BackgroundImage = null;
            this.bSettings.Font = null;
            this.bSettings.Name = "bSettings";
            this.toolTip1.SetToolTip(this.bSettings, resources.GetString("bSettings.ToolTip"));
            this.bSettings.UseVisualStyleBackColor = true;
            this.bSettings.Click += new System.EventHandler(this.bSettings_Click);
            // 
            // labelNextDate
            // 
            this.labelNextDate.AccessibleDescription = null;
            this.labelNextDate.AccessibleName = null;
            resources.ApplyResources(this.labelNextDate, "labelNextDate");
            this.labelNextDate.BackColor = System.Drawing.Color.Transparent;
            this.labelNextDate.Font = null;
            this.labelNextDate.Name = "labelNextDate";
            this.toolTip1.SetToolTip(this.labelNextDate, resources.GetString("labelNextDate.ToolTip"));
            // 
            // bBackup
            // 
            this.bBackup.AccessibleDescription = null;
            this.bBackup.AccessibleName = null;
            resources.ApplyResources(this.bBackup, "bBackup");
            this.bBackup.BackgroundImage = null;
            this.bBackup.Font = null;
            this.bBackup.Name = "bBackup";
            this.toolTip1.SetToolTip(this.bBackup, resources.GetString("bBackup.ToolTip"));
            this.bBackup.UseVisualStyleBackColor = true;
            this.bBackup.Click += new System.EventHandler(this.bBackup_Click);
            // 
            // bClose
            // 
            this.bClose.AccessibleDescription = null;
            this.bClose.AccessibleName = null;
            resources.ApplyResources(this.bClose, "bClose");
            this.bClose.BackgroundImage = null;
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Font = null;
            this.bClose.Name = "bClose";
            this.toolTip1.SetToolTip(this.bClose, resources.GetString("bClose.ToolTip"));
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // bRestore
            // 
            this.bRestore.AccessibleDescription = null;
            this.bRestore.AccessibleName = null;
            resources.ApplyResources(this.bRestore, "bRestore");
            this.bRestore.BackgroundImage = null;
            this.bRestore.Font = null;
            this.bRestore.Name = "bRestore";
            this.toolTip1.SetToolTip(this.bRestore, resources.GetString("bRestore.ToolTip"));
            this.bRestore.UseVisualStyleBackColor = true;
            this.bRestore.Click += new System.EventHandler(this.bRestore_Click);
            // 
            // BackupForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bClose;
            this.Controls.Add(this.panel);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panel.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
