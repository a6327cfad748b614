/*
 * Shows one month of scheduled repetitions for either every course or a single course, and lets
 * the user mark or unmark free days (single dates or whole weekdays) that repetitions are moved
 * away from. The constructor fills the course list and loads the current month, and the
 * previous/next buttons rebuild the month table and reload it. Calendar selection events keep
 * `marked`, `selectedCalDays` and the enable/disable button in step. `bDisable_Click` saves the
 * change for each affected course inside one SQLite transaction, running behind a progress dialog,
 * and then reloads the month.
 */
using System;
using System.Windows.Forms;

using DORDANOR.controllers.interfaces;
using DORDANOR.data;
using DORDANOR.data.learn;
using DORDANOR.data.learn.course;
using System.Collections.Generic;
using System.Drawing;
using DORDANOR.data.database;

namespace DORDANOR.forms.calendar
{
    public class CalendarForm : CustomForm
    {
        #region variables

        /// <summary>
        /// Set to true at the end of every `bDisable_Click` that passes its early return, whether
        /// the transaction committed or rolled back, so the caller can check it after the form
        /// closes.
        /// </summary>
        public bool prepareLearningRequired;

        private ILearnData data;

        /// <summary>
        /// True when the current selection is already made up of free days, so the button restores
        /// them; the handler passes its negation to `setFreeDays` and `SaveCalendarFreeDays`.
        /// </summary>
        private bool marked;
        private List<int> selectedCalDays;

        /// <summary>
        /// Returns null when the first list entry is selected, because that entry is a plain string
        /// and the `as` cast fails; null means "all courses" everywhere below.
        /// </summary>
        private string selectedGuid
        {
            get 
            {
                MemoCourse course = courses.SelectedItem as MemoCourse;
                if (course == null)
                    return null;
                return course.guid;
            }
        }

        #endregion


        public CalendarForm(ILearnData data)
        {
            InitializeComponent();
            InitializeForm(panel);

            this.data = data;

            this.marked = false;
            this.selectedCalDays = new List<int>();
            this.month.Text = calendar.getDateString();

            this.prepareLearningRequired = false;

            // Index 0 must stay a non-course entry, because `selectedGuid` and the count
            // arithmetic in `courses_SelectedIndexChanged` and `bDisable_Click` depend on it.
            courses.Items.Add(Txt.get("calendar.info.all-courses"));
            foreach (MemoCourse mc in data)
            {
                courses.Items.Add(mc);
            }
            // The `SelectedIndexChanged` handler is already wired in `InitializeComponent`, so
            // this assignment also runs `courses_SelectedIndexChanged`.
            courses.SelectedIndex = 0;

            queryRepetitions(calendar.RepsTable, selectedGuid);

            calendar.DaysSelected += calendar_DaysSelected;
            calendar.DaysDeselected += calendar_DaysDeselected;
            calendar.WeekDaysSelected += calendar_WeekDaysSelected;
            calendar.WeekDaysDeselected += calendar_WeekDaysDeselected;
            calendar.ShowContextMenu += calendar_ShowContextMenu;
        }

        /// <summary>
        /// Clears both the repetitions and the free days before reloading, so courses left over
        /// from an earlier filter do not stay on the calendar; a null guid loads every course into
        /// the same table.
        /// </summary>
        private void queryRepetitions(RepsTable reps, string guid)
        {
            reps.Clear();
            reps.ClearFreeDays();

            foreach (MemoCourse mc in data)
            {
                if (guid == null || guid == mc.guid)
                {
                    mc.QueryRepetitions(reps);
                    mc.LoadCalendarFreeDays(reps);
                }
            }

            calendar.markDaysFromWeekDays(reps);
        }

        private void bPrev_Click(object sender, EventArgs e)
        {
            // A new table is built for the target month, and `AddMonths` handles the year change,
            // e.g. January steps back to December of the previous year.
            DateTime date = calendar.RepsTable.date.AddMonths(-1);
            calendar.RepsTable = new RepsTable(date.Year, date.Month);

            queryRepetitions(calendar.RepsTable, selectedGuid);

            calendar.Invalidate();
            month.Text = calendar.getDateString();

            // The previous selection belonged to the month that was shown before, so the action is
            // disabled until new days are picked.
            bDisable.Enabled = false;
        }

        private void bNext_Click(object sender, EventArgs e)
        {
            DateTime date = calendar.RepsTable.date.AddMonths(1);
            calendar.RepsTable = new RepsTable(date.Year, date.Month);

            queryRepetitions(calendar.RepsTable, selectedGuid);

            calendar.Invalidate();
            month.Text = calendar.getDateString();

            bDisable.Enabled = false;
        }

        private void courses_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Days can be selected in the all-courses view, or in the single-course view only when
            // there is exactly one course (the all-courses entry plus one course makes 2 items).
            calendar.CanSelectDays = (selectedGuid == null || courses.Items.Count == 2);
            bDisable.Enabled = false;

            selectedCalDays.Clear();

            queryRepetitions(calendar.RepsTable, selectedGuid);

            calendar.Invalidate();
        }

        private void bDisable_Click(object sender, EventArgs e)
        {
            // The weekday headers that are currently selected; with no dates and no headers there
            // is nothing to save.
            List<int> weekDayHeaders = calendar.getFreeWeekDays(false, true);

            if (selectedCalDays.Count == 0 && weekDayHeaders.Count == 0)
                return;

            calendar.setFreeDays(selectedCalDays, !marked);

            List<int> freeDays = calendar.getAllFreeDays(false);

            string guid = selectedGuid;

            using (ProgressForm pForm = new ProgressForm(ProgressBarStyle.Continuous, false, Txt.get("calendar.info.moving-repetitions")))
            {
                pForm.ExecuteMode = ProgressForm.EXECUTE_MODE.ASYNC;
                pForm.ExecuteMethod = delegate
                {
                    int coursesCount = 0;
                    // With 3 courses the list holds 4 items, so all-courses mode counts 3 steps
                    // for the progress bar.
                    int totalCourses = (guid != null) ? 1 : courses.Items.Count - 1;

                    SQLite sqlite = SQLite.getInstance();
                    // One transaction covers every course, so an exception in any course rolls
                    // back all of them; `finally` closes the dialog in both outcomes.
                    System.Data.SQLite.SQLiteTransaction transaction = sqlite.beginTransaction();

                    try
                    {
                        foreach (MemoCourse mc in data)
                        {
                            if (guid == null || guid == mc.guid)
                            {
                                pForm.setLabelText(mc.title);
                                pForm.setProgress(++coursesCount, totalCourses);

                                // Free days are saved before `MoveFreeDayRepetitions` runs.
                                mc.SaveCalendarFreeDays(calendar.RepsTable, freeDays, weekDayHeaders, !marked);
                                mc.MoveFreeDayRepetitions();
                            }
                        }

                        sqlite.commitTransaction(transaction);
                    }
                    catch (Exception ex)
                    {
                        sqlite.rollbackTransaction(transaction);
                        Txt.logException(ex);
                        Txt.MessageError(ex.Message);
                    }
                    finally
                    {
                        pForm.Close();
                    }
                };
                // Blocks until the delegate's `finally` closes the dialog, so the reload below
                // sees the saved state.
                pForm.ShowDialog(this);
            }

            // kvoli zariadeniu, ked su opakovania v dnes a disabledovane, aby sa zobrazili
            queryRepetitions(calendar.RepsTable, guid);

            calendar.Invalidate();

            bDisable.Enabled = false;
            prepareLearningRequired = true;
        }

        private void calendar_DaysSelected(object sender, CalendarMarkEventArgs e)
        {
            // An empty selection, or one lying entirely within weekdays that are already marked,
            // counts as "all selected" and keeps the action disabled.
            bool bAllSelected = e.selectedDays.Count == 0;
            
            if (!bAllSelected)
                bAllSelected = calendar.areAllDaysInMarkedWeekDays(e.selectedDays);

            // `marked` is true only for days that are already free and not covered by a marked
            // weekday.
            marked = calendar.areMarkedFreeDays(e.selectedDays) && !bAllSelected;

            if (marked)
                bDisable.Text = Txt.get("calendar.free-days.enable");
            else
                bDisable.Text = Txt.get("calendar.free-days.disable");

            selectedCalDays = e.selectedDays;

            // The context-menu item always mirrors the button's enabled state.
            bDisable.Enabled = !bAllSelected && calendar.CanSelectDays;
            ((ToolStripMenuItem)contextMenu.Items["disableToolStripMenuItem"]).Enabled = bDisable.Enabled;
        }

        private void calendar_DaysDeselected(object sender, EventArgs e)
        {
            marked = false;
            selectedCalDays.Clear();
            bDisable.Enabled = false;
        }

        private void calendar_WeekDaysSelected(object sender, CalendarMarkEventArgs e)
        {
            // A weekday selection clears any single-date selection, so `bDisable_Click` sends only
            // the weekday headers.
            marked = calendar.areMarkedFreeWeekDays();

            if (marked)
                bDisable.Text = Txt.get("calendar.free-days.enable");
            else
                bDisable.Text = Txt.get("calendar.free-days.disable");

            selectedCalDays.Clear();

            bDisable.Enabled = (e.selectedDays.Count > 0 && calendar.CanSelectDays);
            ((ToolStripMenuItem)contextMenu.Items["disableToolStripMenuItem"]).Enabled = bDisable.Enabled;
        }

        private void calendar_WeekDaysDeselected(object sender, EventArgs e)
        {
            marked = false;
            bDisable.Enabled = false;
        }

        private void calendar_ShowContextMenu(object sender, EventArgs e)
        {
            ((ToolStripMenuItem)contextMenu.Items["disableToolStripMenuItem"]).Text = bDisable.Text;
            // The menu item takes the button's current enable/disable caption before it is shown.
            contextMenu.Show (Cursor.Position);
        }

        private void disableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reuses the button's handler, so the menu item and the button do the same thing.
            bDisable.PerformClick();
        }

        #region designer

        private System.ComponentModel.IContainer components = null;
        private RepsCalendar calendar;
        private Button bPrev;
        private Button bNext;
        private Button bOK;
        private Panel panel;
        private Label label2;
        private ComboBox courses;
        private Label label3;
        private Label month;
        private Button bDisable;
        private ToolTip toolTip;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem disableToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// `bOK` is both the accept button and the cancel button, so Enter and Esc both close the
        /// form with `DialogResult.OK`.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalendarForm));
            this.bOK = new Button();
            this.panel = new Panel();
            this.bDisable = new Button();
            this.month = new Label();
            this.courses = new ComboBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.bPrev = new Button();
            this.calendar = new RepsCalendar();
            this.bNext = new Button();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.disableToolStripMenuItem = new ToolStripMenuItem();
            this.toolTip = new ToolTip(this.components);
            this.panel.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.AccessibleDescription = null;
            this.bOK.AccessibleName = null;
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.BackgroundImage = null;
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Font = null;
            this.bOK.Name = "bOK";
            this.toolTip.SetToolTip(this.bOK, resources.GetString("bOK.ToolTip"));
            this.bOK.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.AccessibleDescription = null;
            this.panel.AccessibleName = null;
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackgroundImage = null;
            this.panel.Controls.Add(this.bDisable);
            this.panel.Controls.Add(this.month);
            this.panel.Controls.Add(this.bOK);
            this.panel.Controls.Add(this.courses);
            this.panel.Controls.Add(this.label3);
            this.panel.Controls.Add(this.label2);
            this.panel.Controls.Add(this.bPrev);
            this.panel.Controls.Add(this.calendar);
            this.panel.Controls.Add(this.bNext);
            this.panel.Font = null;
            this.panel.Name = "panel";
            this.toolTip.SetToolTip(this.panel, resources.GetString("panel.ToolTip"));
            // 
            // bDisable
            // 
            this.bDisable.AccessibleDescription = null;
            this.bDisable.AccessibleName = null;
            resources.ApplyResources(this.bDisable, "bDisable");
            this.bDisable.BackgroundImage = null;
            this.bDisable.Font = null;
            this.bDisable.Name = "bDisable";
            this.toolTip.SetToolTip(this.bDisable, resources.GetString("bDisable.ToolTip"));
            this.bDisable.UseVisualStyleBackColor = true;
            this.bDisable.Click += new EventHandler(this.bDisable_Click);
            // 
            // month
            // 
            this.month.AccessibleDescription = null;
            this.month.AccessibleName = null;
            resources.ApplyResources(this.month, "month");
            this.month.BackColor = Color.Transparent;
            this.month.Name = "month";
            this.toolTip.SetToolTip(this.month, resources.GetString("month.ToolTip"));
            // 
            // courses
            // 
            this.courses.AccessibleDescription = null;
            this.courses.AccessibleName = null;
            resources.ApplyResources(this.courses, "courses");
            this.courses.BackColor = Color.FromArgb(250, 250, 250);
            this.courses.BackgroundImage = null;
            this.courses.DropDownStyle = ComboBoxStyle.DropDownList;
            this.courses.Font = null;
            this.courses.FormattingEnabled = true;
            this.courses.Name = "courses";
            this.toolTip.SetToolTip(this.courses, resources.GetString("courses.ToolTip"));
            this.courses.SelectedIndexChanged += new EventHandler(this.courses_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = Color.Transparent;
            this.label3.Font = null;
            this.label3.Name = "label3";
            this.toolTip.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = Color.Transparent;
            this.label2.Font = null;
            this.label2.Name = "label2";
            this.toolTip.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // bPrev
            // 
            this.bPrev.AccessibleDescription = null;
            this.bPrev.AccessibleName = null;
            resources.ApplyResources(this.bPrev, "bPrev");
            this.bPrev.BackgroundImage = null;
            this.bPrev.Font = null;
            this.bPrev.Name = "bPrev";
            this.toolTip.SetToolTip(this.bPrev, resources.GetString("bPrev.ToolTip"));
            this.bPrev.UseVisualStyleBackColor = true;
            this.bPrev.Click += new EventHandler(this.bPrev_Click);
            // 
            // calendar
            // 
            this.calendar.AccessibleDescription = null;
            this.calendar.AccessibleName = null;
            resources.ApplyResources(this.calendar, "calendar");
            this.calendar.BackgroundImage = null;
            this.calendar.CanSelectDays = true;
            this.calendar.Font = null;
            this.calendar.Name = "calendar";
            this.toolTip.SetToolTip(this.calendar, resources.GetString("calendar.ToolTip"));
            // 
            // bNext
            // 
            this.bNext.AccessibleDescription = null;
            this.bNext.AccessibleName = null;
            resources.ApplyResources(this.bNext, "bNext");
            this.bNext.BackgroundImage = null;
            this.bNext.Font = null;
            this.bNext.Name = "bNext";
            this.toolTip.SetToolTip(this.bNext, resources.GetString("bNext.ToolTip"));
            this.bNext.UseVisualStyleBackColor = true;
            this.bNext.Click += new EventHandler(this.bNext_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.AccessibleDescription = null;
            this.contextMenu.AccessibleName = null;
            resources.ApplyResources(this.contextMenu, "contextMenu");
            this.contextMenu.BackColor = SystemColors.ControlLight;
            this.contextMenu.BackgroundImage = null;
            this.contextMenu.Font = null;
            this.contextMenu.Items.AddRange(new ToolStripItem[] {
            this.disableToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.ShowImageMargin = false;
            this.toolTip.SetToolTip(this.contextMenu, resources.GetString("contextMenu.ToolTip"));
            // 
            // disableToolStripMenuItem
            // 
            this.disableToolStripMenuItem.AccessibleDescription = null;
            this.disableToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.disableToolStripMenuItem, "disableToolStripMenuItem");
            this.disableToolStripMenuItem.BackgroundImage = null;
            this.disableToolStripMenuItem.Name = "disableToolStripMenuItem";
            this.disableToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.disableToolStripMenuItem.Click += new EventHandler(this.disableToolStripMenuItem_Click);
            // 
            // CalendarForm
            // 
            this.AcceptButton = this.bOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.BackgroundImage = null;
            this.CancelButton = this.bOK;
            this.Controls.Add(this.panel);
            this.DoubleBuffered = true;
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "CalendarForm";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panel.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
