/*
 * Shows one task, looked up by guid in the manager's task list, as a dialog. It fills the title,
 * the course and page, the finish date with the status description, and the read-only body. Learn
 * is enabled only when the task has a course guid. Done is disabled once the task is DONE. Close
 * or Esc returns Cancel.
 */
using System;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data.task;

namespace DORDANOR.forms.task
{
	/// <summary>
	/// Shows one task of the user. Yes: go to the task's course page; OK: the task is marked done.
	/// </summary>
	public class TaskDetailsForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lTitle;
		private System.Windows.Forms.Label lCourse;
		private System.Windows.Forms.Label lFinish;
		private System.Windows.Forms.TextBox tBody;
		private System.Windows.Forms.Button bLearn;
		private System.Windows.Forms.Button bDone;
		private System.Windows.Forms.Button bClose;

		public Task task;

		public TaskDetailsForm(string guid, LearnManager mgr)
		{
			// Creates the controls, so it must run before the lines below write into them.
			InitializeComponent();
			task = mgr.tasks.getTask(guid);

			lTitle.Text = task.title;
			// A null or empty course guid leaves the course line blank; otherwise course "Algebra"
			// and page 3 read "Algebra, page 3".
			lCourse.Text = string.IsNullOrEmpty(task.courseGuid) ? "" :
				string.Format("{0}, page {1}", task.courseName, task.coursePage);
			lFinish.Text = string.Format("{0} ({1})", task.finishDate.ToShortDateString(), TaskStatus.getDescription(task.status));
			tBody.Text = task.body;
			bLearn.Enabled = !string.IsNullOrEmpty(task.courseGuid);
			bDone.Enabled = task.status != TASK_STATUS.DONE;
			InitializeForm(panel1);
		}

		private void bDone_Click(object sender, EventArgs e)
		{
			// The button's DialogResult is OK, so this runs before the dialog returns OK, and the
			// caller finds the status already set.
			task.status = TASK_STATUS.DONE;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.lTitle = new System.Windows.Forms.Label();
			this.lCourse = new System.Windows.Forms.Label();
			this.lFinish = new System.Windows.Forms.Label();
			this.tBody = new System.Windows.Forms.TextBox();
			this.bLearn = new System.Windows.Forms.Button();
			this.bDone = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lTitle
			// 
			this.lTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.lTitle.Location = new System.Drawing.Point(12, 12);
			this.lTitle.Name = "lTitle";
			this.lTitle.Size = new System.Drawing.Size(376, 20);
			this.lTitle.TabIndex = 0;
			// 
			// lCourse
			// 
			this.lCourse.Location = new System.Drawing.Point(12, 36);
			this.lCourse.Name = "lCourse";
			this.lCourse.Size = new System.Drawing.Size(376, 18);
			this.lCourse.TabIndex = 1;
			// 
			// lFinish
			// 
			this.lFinish.Location = new System.Drawing.Point(12, 56);
			this.lFinish.Name = "lFinish";
			this.lFinish.Size = new System.Drawing.Size(376, 18);
			this.lFinish.TabIndex = 2;
			// 
			// tBody
			// 
			this.tBody.Location = new System.Drawing.Point(12, 80);
			this.tBody.Multiline = true;
			this.tBody.Name = "tBody";
			this.tBody.ReadOnly = true;
			this.tBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tBody.Size = new System.Drawing.Size(376, 150);
			this.tBody.TabIndex = 3;
			// 
			// bLearn
			// 
			this.bLearn.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.bLearn.Location = new System.Drawing.Point(150, 240);
			this.bLearn.Name = "bLearn";
			this.bLearn.Size = new System.Drawing.Size(75, 23);
			this.bLearn.TabIndex = 4;
			this.bLearn.Text = "Learn";
			this.bLearn.UseVisualStyleBackColor = true;
			// 
			// bDone
			// 
			this.bDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bDone.Location = new System.Drawing.Point(231, 240);
			this.bDone.Name = "bDone";
			this.bDone.Size = new System.Drawing.Size(75, 23);
			this.bDone.TabIndex = 5;
			this.bDone.Text = "Done";
			this.bDone.UseVisualStyleBackColor = true;
			this.bDone.Click += new System.EventHandler(this.bDone_Click);
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.Location = new System.Drawing.Point(312, 240);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 6;
			this.bClose.Text = "Close";
			this.bClose.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lTitle);
			this.panel1.Controls.Add(this.lCourse);
			this.panel1.Controls.Add(this.lFinish);
			this.panel1.Controls.Add(this.tBody);
			this.panel1.Controls.Add(this.bLearn);
			this.panel1.Controls.Add(this.bDone);
			this.panel1.Controls.Add(this.bClose);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(400, 275);
			this.panel1.TabIndex = 0;
			// 
			// TaskDetailsForm
			// 
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(400, 275);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TaskDetailsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Task";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
