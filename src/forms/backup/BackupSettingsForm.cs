/*
 * Dialog for editing automatic backup settings held in the BackupSettingsData object given to the
 * constructor. setControlsData copies that object into the controls, and the radio-button handlers
 * then enable or grey out dependent controls as the user changes choices. OK copies every control
 * back into the object and calls Save. Enabled is saved true only when some schedule is chosen,
 * and the weekday schedule only when at least one weekday is ticked. Default resets just the
 * controls, and Cancel closes through the button's DialogResult without touching the object.
 */
namespace DORDANOR.forms.backup
{
    using System;
    using System.Windows.Forms;

    public class BackupSettingsForm : CustomForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelAutomatic;
        private System.Windows.Forms.Button bBrowsePath;
        private System.Windows.Forms.TextBox tbBackupPath;
        private System.Windows.Forms.NumericUpDown numEachDays;
        private System.Windows.Forms.RadioButton rbEachDays;
        private System.Windows.Forms.RadioButton rbDuringClosing;
        private System.Windows.Forms.RadioButton rbEnabled;
        private System.Windows.Forms.RadioButton rbDisabled;
        private System.Windows.Forms.Label labelDay;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.RadioButton rbEveryDays;
        private System.Windows.Forms.CheckBox cbSunday;
        private System.Windows.Forms.CheckBox cbSaturday;
        private System.Windows.Forms.CheckBox cbFriday;
        private System.Windows.Forms.CheckBox cbThursday;
        private System.Windows.Forms.CheckBox cbWednesday;
        private System.Windows.Forms.CheckBox cbTuesday;
        private System.Windows.Forms.CheckBox cbMonday;
        private System.Windows.Forms.Panel panelDays;
        private System.Windows.Forms.RadioButton rbOnceAMonth;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bDefault;
        private System.Windows.Forms.GroupBox gBAutomaticBackup;
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Read by setControlsData and written by bOk_Click; bDefault_Click reads only its
        /// UserDataPath.
        /// </summary>
        private BackupSettingsData data;

        public BackupSettingsForm()
        {
            InitializeComponent();
            InitializeForm(panelAutomatic);
        }

        /// <summary>
        /// setControlsData must run after InitializeComponent, because it writes into the controls
        /// created there. Setting the radio buttons fires their CheckedChanged handlers as the
        /// values load.
        /// </summary>
        public BackupSettingsForm(BackupSettingsData _data)
        {
            InitializeComponent();
            InitializeForm(panelAutomatic);
            this.data = _data;
            setControlsData();
        }

        #region РАЗРАБОТЧИК
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupSettingsForm));
            this.panelAutomatic = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbBackupPath = new System.Windows.Forms.TextBox();
            this.bBrowsePath = new System.Windows.Forms.Button();
            this.gBAutomaticBackup = new System.Windows.Forms.GroupBox();
            this.rbDisabled = new System.Windows.Forms.RadioButton();
            this.rbEnabled = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbEachDays = new System.Windows.Forms.RadioButton();
            this.rbOnceAMonth = new System.Windows.Forms.RadioButton();
            this.numEachDays = new System.Windows.Forms.NumericUpDown();
            this.rbDuringClosing = new System.Windows.Forms.RadioButton();
            this.panelDays = new System.Windows.Forms.Panel();
            this.cbWednesday = new System.Windows.Forms.CheckBox();
            this.cbSunday = new System.Windows.Forms.CheckBox();
            this.cbMonday = new System.Windows.Forms.CheckBox();
            this.cbSaturday = new System.Windows.Forms.CheckBox();
            this.cbTuesday = new System.Windows.Forms.CheckBox();
            this.cbFriday = new System.Windows.Forms.CheckBox();
            this.cbThursday = new System.Windows.Forms.CheckBox();
            this.rbEveryDays = new System.Windows.Forms.RadioButton();
            this.labelDay = new System.Windows.Forms.Label();
            this.bDefault = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOk = new System.Windows.Forms.Button();
            this.panelAutomatic.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gBAutomaticBackup.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numEachDays)).BeginInit();
            this.panelDays.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAutomatic
            // 
            this.panelAutomatic.AccessibleDescription = null;
            this.panelAutomatic.AccessibleName = null;
            resources.ApplyResources(this.panelAutomatic, "panelAutomatic");
            this.panelAutomatic.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panelAutomatic.BackgroundImage = null;
            this.panelAutomatic.Controls.Add(this.groupBox1);
            this.panelAutomatic.Controls.Add(this.gBAutomaticBackup);
            this.panelAutomatic.Controls.Add(this.bDefault);
            this.panelAutomatic.Controls.Add(this.bCancel);
            this.panelAutomatic.Controls.Add(this.bOk);
            this.panelAutomatic.Font = null;
            this.panelAutomatic.Name = "panelAutomatic";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.tbBackupPath);
            this.groupBox1.Controls.Add(this.bBrowsePath);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tbBackupPath
            // 
            this.tbBackupPath.AccessibleDescription = null;
            this.tbBackupPath.AccessibleName = null;
            resources.ApplyResources(this.tbBackupPath, "tbBackupPath");
            this.tbBackupPath.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tbBackupPath.BackgroundImage = null;
            this.tbBackupPath.Font = null;
            this.tbBackupPath.Name = "tbBackupPath";
            this.tbBackupPath.ReadOnly = true;
            this.tbBackupPath.TabStop = false;
            // 
            // bBrowsePath
            // 
            this.bBrowsePath.AccessibleDescription = null;
            this.bBrowsePath.AccessibleName = null;
            resources.ApplyResources(this.bBrowsePath, "bBrowsePath");
            this.bBrowsePath.BackgroundImage = null;
            this.bBrowsePath.Name = "bBrowsePath";
            this.bBrowsePath.UseVisualStyleBackColor = true;
            this.bBrowsePath.Click += new System.EventHandler(this.bBackupPath_Click);
            // 
            // gBAutomaticBackup
            // 
            this.gBAutomaticBackup.AccessibleDescription = null;
            this.gBAutomaticBackup.AccessibleName = null;
            resources.ApplyResources(this.gBAutomaticBackup, "gBAutomaticBackup");
            this.gBAutomaticBackup.BackColor = System.Drawing.Color.Transparent;
            this.gBAutomaticBackup.BackgroundImage = null;
            this.gBAutomaticBackup.Controls.Add(this.rbDisabled);
            this.gBAutomaticBackup.Controls.Add(this.rbEnabled);
            this.gBAutomaticBackup.Controls.Add(this.panel1);
            this.gBAutomaticBackup.Font = null;
            this.gBAutomaticBackup.Name = "gBAutomaticBackup";
            this.gBAutomaticBackup.TabStop = false;
            // 
            // rbDisabled
            // 
            this.rbDisabled.AccessibleDescription = null;
            this.rbDisabled.AccessibleName = null;
            resources.ApplyResources(this.rbDisabled, "rbDisabled");
            this.rbDisabled.BackColor = System.Drawing.Color.Transparent;
            this.rbDisabled.BackgroundImage = null;
            this.rbDisabled.Font = null;
            this.rbDisabled.Name = "rbDisabled";
            this.rbDisabled.TabStop = true;
            this.rbDisabled.UseVisualStyleBackColor = false;
            this.rbDisabled.CheckedChanged += new System.EventHandler(this.rbManual_CheckedChanged);
            // 
            // rbEnabled
            // 
            this.rbEnabled.AccessibleDescription = null;
            this.rbEnabled.AccessibleName = null;
            resources.ApplyResources(this.rbEnabled, "rbEnabled");
            this.rbEnabled.BackColor = System.Drawing.Color.Transparent;
            this.rbEnabled.BackgroundImage = null;
            this.rbEnabled.Font = null;
            this.rbEnabled.Name = "rbEnabled";
            this.rbEnabled.TabStop = true;
            this.rbEnabled.UseVisualStyleBackColor = false;
            this.rbEnabled.CheckedChanged += new System.EventHandler(this.rbAutomatic_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.rbEachDays);
            this.panel1.Controls.Add(this.rbOnceAMonth);
            this.panel1.Controls.Add(this.numEachDays);
            this.panel1.Controls.Add(this.rbDuringClosing);
            this.panel1.Controls.Add(this.panelDays);
            this.panel1.Controls.Add(this.rbEveryDays);
            this.panel1.Controls.Add(this.labelDay);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // rbEachDays
            // 
            this.rbEachDays.AccessibleDescription = null;
            this.rbEachDays.AccessibleName = null;
            resources.ApplyResources(this.rbEachDays, "rbEachDays");
            this.rbEachDays.BackColor = System.Drawing.Color.Transparent;
            this.rbEachDays.BackgroundImage = null;
            this.rbEachDays.Font = null;
            this.rbEachDays.Name = "rbEachDays";
            this.rbEachDays.UseVisualStyleBackColor = false;
            this.rbEachDays.CheckedChanged += new System.EventHandler(this.cbEachDays_CheckedChanged);
            // 
            // rbOnceAMonth
            // 
            this.rbOnceAMonth.AccessibleDescription = null;
            this.rbOnceAMonth.AccessibleName = null;
            resources.ApplyResources(this.rbOnceAMonth, "rbOnceAMonth");
            this.rbOnceAMonth.BackColor = System.Drawing.Color.Transparent;
            this.rbOnceAMonth.BackgroundImage = null;
            this.rbOnceAMonth.Font = null;
            this.rbOnceAMonth.Name = "rbOnceAMonth";
            this.rbOnceAMonth.UseVisualStyleBackColor = false;
            // 
            // numEachDays
            // 
            this.numEachDays.AccessibleDescription = null;
            this.numEachDays.AccessibleName = null;
            resources.ApplyResources(this.numEachDays, "numEachDays");
            this.numEachDays.Font = null;
            this.numEachDays.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numEachDays.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numEachDays.Name = "numEachDays";
            this.numEachDays.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // rbDuringClosing
            // 
            this.rbDuringClosing.AccessibleDescription = null;
            this.rbDuringClosing.AccessibleName = null;
            resources.ApplyResources(this.rbDuringClosing, "rbDuringClosing");
            this.rbDuringClosing.BackColor = System.Drawing.Color.Transparent;
            this.rbDuringClosing.BackgroundImage = null;
            this.rbDuringClosing.Font = null;
            this.rbDuringClosing.Name = "rbDuringClosing";
            this.rbDuringClosing.UseVisualStyleBackColor = false;
            // 
            // panelDays
            // 
            this.panelDays.AccessibleDescription = null;
            this.panelDays.AccessibleName = null;
            resources.ApplyResources(this.panelDays, "panelDays");
            this.panelDays.BackColor = System.Drawing.Color.Transparent;
            this.panelDays.BackgroundImage = null;
            this.panelDays.Controls.Add(this.cbWednesday);
            this.panelDays.Controls.Add(this.cbSunday);
            this.panelDays.Controls.Add(this.cbMonday);
            this.panelDays.Controls.Add(this.cbSaturday);
            this.panelDays.Controls.Add(this.cbTuesday);
            this.panelDays.Controls.Add(this.cbFriday);
            this.panelDays.Controls.Add(this.cbThursday);
            this.panelDays.Font = null;
            this.panelDays.Name = "panelDays";
            // 
            // cbWednesday
            // 
            this.cbWednesday.AccessibleDescription = null;
            this.cbWednesday.AccessibleName = null;
            resources.ApplyResources(this.cbWednesday, "cbWednesday");
            this.cbWednesday.BackColor = System.Drawing.Color.Transparent;
            this.cbWednesday.BackgroundImage = null;
            this.cbWednesday.Font = null;
            this.cbWednesday.Name = "cbWednesday";
            this.cbWednesday.UseVisualStyleBackColor = false;
            // 
            // cbSunday
            // 
            this.cbSunday.AccessibleDescription = null;
            this.cbSunday.AccessibleName = null;
            resources.ApplyResources(this.cbSunday, "cbSunday");
            this.cbSunday.BackColor = System.Drawing.Color.Transparent;
            this.cbSunday.BackgroundImage = null;
            this.cbSunday.Font = null;
            this.cbSunday.Name = "cbSunday";
            this.cbSunday.UseVisualStyleBackColor = false;
            // 
            // cbMonday
            // 
            this.cbMonday.AccessibleDescription = null;
            this.cbMonday.AccessibleName = null;
            resources.ApplyResources(this.cbMonday, "cbMonday");
            this.cbMonday.BackColor = System.Drawing.Color.Transparent;
            this.cbMonday.BackgroundImage = null;
            this.cbMonday.Font = null;
            this.cbMonday.Name = "cbMonday";
            this.cbMonday.UseVisualStyleBackColor = false;
            // 
            // cbSaturday
            // 
            this.cbSaturday.AccessibleDescription = null;
            this.cbSaturday.AccessibleName = null;
            resources.ApplyResources(this.cbSaturday, "cbSaturday");
            this.cbSaturday.BackColor = System.Drawing.Color.Transparent;
            this.cbSaturday.BackgroundImage = null;
            this.cbSaturday.Font = null;
            this.cbSaturday.Name = "cbSaturday";
            this.cbSaturday.UseVisualStyleBackColor = false;
            // 
            // cbTuesday
            // 
            this.cbTuesday.AccessibleDescription = null;
            this.cbTuesday.AccessibleName = null;
            resources.ApplyResources(this.cbTuesday, "cbTuesday");
            this.cbTuesday.BackColor = System.Drawing.Color.Transparent;
            this.cbTuesday.BackgroundImage = null;
            this.cbTuesday.Font = null;
            this.cbTuesday.Name = "cbTuesday";
            this.cbTuesday.UseVisualStyleBackColor = false;
            // 
            // cbFriday
            // 
            this.cbFriday.AccessibleDescription = null;
            this.cbFriday.AccessibleName = null;
            resources.ApplyResources(this.cbFriday, "cbFriday");
            this.cbFriday.BackColor = System.Drawing.Color.Transparent;
            this.cbFriday.BackgroundImage = null;
            this.cbFriday.Font = null;
            this.cbFriday.Name = "cbFriday";
            this.cbFriday.UseVisualStyleBackColor = false;
            // 
            // cbThursday
            // 
            this.cbThursday.AccessibleDescription = null;
            this.cbThursday.AccessibleName = null;
            resources.ApplyResources(this.cbThursday, "cbThursday");
            this.cbThursday.BackColor = System.Drawing.Color.Transparent;
            this.cbThursday.BackgroundImage = null;
            this.cbThursday.Font = null;
            this.cbThursday.Name = "cbThursday";
            this.cbThursday.UseVisualStyleBackColor = false;
            // 
            // rbEveryDays
            // 
            this.rbEveryDays.AccessibleDescription = null;
            this.rbEveryDays.AccessibleName = null;
            resources.ApplyResources(this.rbEveryDays, "rbEveryDays");
            this.rbEveryDays.BackColor = System.Drawing.Color.Transparent;
            this.rbEveryDays.BackgroundImage = null;
            this.rbEveryDays.Font = null;
            this.rbEveryDays.Name = "rbEveryDays";
            this.rbEveryDays.UseVisualStyleBackColor = false;
            this.rbEveryDays.CheckedChanged += new System.EventHandler(this.cbEveryDays_CheckedChanged);
            // 
            // labelDay
            // 
            this.labelDay.AccessibleDescription = null;
            this.labelDay.AccessibleName = null;
            resources.ApplyResources(this.labelDay, "labelDay");
            this.labelDay.BackColor = System.Drawing.Color.Transparent;
            this.labelDay.Font = null;
            this.labelDay.Name = "labelDay";
            // 
            // bDefault
            // 
            this.bDefault.AccessibleDescription = null;
            this.bDefault.AccessibleName = null;
            resources.ApplyResources(this.bDefault, "bDefault");
            this.bDefault.BackgroundImage = null;
            this.bDefault.Font = null;
            this.bDefault.Name = "bDefault";
            this.bDefault.UseVisualStyleBackColor = true;
            this.bDefault.Click += new System.EventHandler(this.bDefault_Click);
            // 
            // bCancel
            // 
            this.bCancel.AccessibleDescription = null;
            this.bCancel.AccessibleName = null;
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.BackgroundImage = null;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = null;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOk
            // 
            this.bOk.AccessibleDescription = null;
            this.bOk.AccessibleName = null;
            resources.ApplyResources(this.bOk, "bOk");
            this.bOk.BackgroundImage = null;
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Font = null;
            this.bOk.Name = "bOk";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            // 
            // BackupSettingsForm
            // 
            this.AcceptButton = this.bOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.panelAutomatic);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelAutomatic.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gBAutomaticBackup.ResumeLayout(false);
            this.gBAutomaticBackup.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numEachDays)).EndInit();
            this.panelDays.ResumeLayout(false);
            this.panelDays.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region CONTROLS_EVENT_HANDLING
        /// <summary>
        /// The handler ignores whether rbDisabled became checked or unchecked, so each firing greys
        /// out the schedule choices; rbAutomatic_CheckedChanged always re-enables them.
        /// </summary>
        private void rbManual_CheckedChanged(object sender, EventArgs e)
        {
            setManual(true);
        }

        private void rbAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            setAutomatic(true);
        }

        /// <summary>
        /// The event also fires on unchecking, so picking another schedule greys out the count box.
        /// </summary>
        private void cbEachDays_CheckedChanged(object sender, EventArgs e)
        {
            numEachDays.Enabled = rbEachDays.Checked;
        }

        private void cbEveryDays_CheckedChanged(object sender, EventArgs e)
        {
            panelDays.Enabled = rbEveryDays.Checked;
        }

        /// <summary>
        /// Only a confirmed dialog replaces the path, and cancelling keeps the old text. The box is
        /// read-only, so apart from this dialog only Default changes the path.
        /// </summary>
        private void bBackupPath_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                fbd.ShowNewFolderButton = true;
                fbd.RootFolder = Environment.SpecialFolder.Desktop;
                if (DialogResult.OK == fbd.ShowDialog(this))
                {
                    tbBackupPath.Text = fbd.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Example: rbEnabled with rbEveryDays chosen but no weekday ticked gives EveryDaysChecked
        /// false, so EnabledChecked is false and DisabledChecked true. The other radio, count and
        /// weekday states are still stored as shown.
        /// </summary>
        private void bOk_Click(object sender, EventArgs e)
        {
            data.Path = tbBackupPath.Text;
            data.EveryDaysChecked = rbEveryDays.Checked &&
                (cbMonday.Checked || cbTuesday.Checked || cbWednesday.Checked ||
                cbThursday.Checked || cbFriday.Checked || cbSaturday.Checked || cbSunday.Checked);
            data.EnabledChecked = rbEnabled.Checked && (rbDuringClosing.Checked || rbEachDays.Checked || data.EveryDaysChecked || rbOnceAMonth.Checked);
            // The pair is always saved as opposites, whatever the two radio buttons show.
            data.DisabledChecked = !data.EnabledChecked;
            data.DuringClosingChecked = rbDuringClosing.Checked;
            data.EachDaysChecked = rbEachDays.Checked;
            // InitializeComponent limits the control to 1 through 999.
            data.EachDaysCount = (int)numEachDays.Value;
            data.EveryMonthChecked = rbOnceAMonth.Checked;
            data.MondayChecked = cbMonday.Checked;
            data.TuesdayChecked = cbTuesday.Checked;
            data.WednesdayChecked = cbWednesday.Checked;
            data.ThursdayChecked = cbThursday.Checked;
            data.FridayChecked = cbFriday.Checked;
            data.SaturdayChecked = cbSaturday.Checked;
            data.SundayChecked = cbSunday.Checked;
            data.Save();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Defaults are automatic backup every 3 days into a Backup folder under UserDataPath, with
        /// no weekdays ticked. Nothing reaches data until OK.
        /// </summary>
        private void bDefault_Click(object sender, EventArgs e)
        {
            tbBackupPath.Text = System.IO.Path.Combine(data.UserDataPath, "Backup");
            // Order matters. Unchecking rbDisabled fires its handler, which greys the schedules
            // out, and checking rbEnabled next fires the handler that enables them again.
            rbDisabled.Checked = false;
            rbEnabled.Checked = true;
            rbDuringClosing.Checked = false;
            rbEachDays.Checked = true;
            numEachDays.Value = 3;
            rbEveryDays.Checked = false;
            rbOnceAMonth.Checked = false;

            cbMonday.Checked = false;
            cbTuesday.Checked = false;
            cbWednesday.Checked = false;
            cbThursday.Checked = false;
            cbFriday.Checked = false;
            cbSaturday.Checked = false;
            cbSunday.Checked = false;
        }
        #endregion

        #region КОНТРОЛЬ_ВЫВОДА
        private void setManual(bool en)
        {
            setAutomatic(!en);
        }

        /// <summary>
        /// Example: en false greys out numEachDays even while rbEachDays stays checked. panelDays
        /// is changed only while rbEveryDays is checked; otherwise it keeps whatever state it had.
        /// </summary>
        private void setAutomatic(bool en)
        {
            rbDuringClosing.Enabled = en;
            rbEachDays.Enabled = en;
            rbEveryDays.Enabled = en;
            rbOnceAMonth.Enabled = en;
            numEachDays.Enabled = rbEachDays.Checked && rbEachDays.Enabled;
            if (rbEveryDays.Checked)
            {
                panelDays.Enabled = en;
            }
        }

        /// <summary>
        /// Handlers fire only when Checked actually changes, so the enabled states of numEachDays
        /// and panelDays are set here directly from data.
        /// </summary>
        private void setControlsData()
        {
            tbBackupPath.Text = data.Path;

            rbEnabled.Checked = data.EnabledChecked;
            rbDisabled.Checked = data.DisabledChecked;

            // The four schedule radios share panel1, a separate group from rbEnabled and
            // rbDisabled, so checking one unchecks the other schedules but leaves the enabled
            // choice alone.
            rbDuringClosing.Checked = data.DuringClosingChecked;

            rbEachDays.Checked = data.EachDaysChecked;
            // A stored count outside 1 through 999 makes the NumericUpDown setter throw.
            numEachDays.Value = data.EachDaysCount;
            numEachDays.Enabled = data.EachDaysChecked && rbEachDays.Enabled;

            rbOnceAMonth.Checked = data.EveryMonthChecked;

            rbEveryDays.Checked = data.EveryDaysChecked;
            // The weekday panel needs both backup and the weekday schedule to be on, as
            // setAutomatic also requires.
            panelDays.Enabled = data.EveryDaysChecked && data.EnabledChecked;
            cbMonday.Checked = data.MondayChecked;
            cbTuesday.Checked = data.TuesdayChecked;
            cbWednesday.Checked = data.WednesdayChecked;
            cbThursday.Checked = data.ThursdayChecked;
            cbFriday.Checked = data.FridayChecked;
            cbSaturday.Checked = data.SaturdayChecked;
            cbSunday.Checked = data.SundayChecked;
        }
        #endregion
    }
}
