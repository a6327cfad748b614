/*
 * Lists courses by title in a sorted list box and records the guid of the one chosen. The
 * constructor can skip courses that lack the editable flag, and it leaves OK disabled until an
 * item is selected. OK's Click handler stores the guid before the button's DialogResult closes the
 * dialog. A double-click runs the same handler and then sets the result itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.learn.course;

namespace DORDANOR.forms
{
	/// <summary>
	/// Picks one of the subscribed courses; after OK, guid holds the chosen course.
	/// </summary>
	public class SelectCourseForm : CustomForm
	{
		public enum FILTER
		{
			ALL_COURSES,
			EDITABLE_COURSES
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListBox courses;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public string guid;

		public SelectCourseForm(List<MemoCourse> courseList)
			: this(courseList, FILTER.ALL_COURSES)
		{
		}

		public SelectCourseForm(List<MemoCourse> courseList, FILTER filter)
		{
			InitializeComponent();
			InitializeForm(panel1);

			courses.BeginUpdate();
			foreach (MemoCourse mc in courseList)
			{
				// With EDITABLE_COURSES, only courses carrying COURSE_EDITABLE are added; if none
				// qualify, the list is empty and OK stays disabled.
				if (filter == FILTER.EDITABLE_COURSES && !mc.isFlag(MemoCourse.ARCHFLAGS.COURSE_EDITABLE))
					continue;
				courses.Items.Add(new CourseEntry(mc));
			}
			courses.EndUpdate();
			bOK.Enabled = false;
		}

		class CourseEntry
		{
			public MemoCourse mc;

			public CourseEntry(MemoCourse mc)
			{
				this.mc = mc;
			}

			/// <summary>
			/// The list box displays and sorts the entries by this title.
			/// </summary>
			public override string ToString()
			{
				return mc.title;
			}
		}

		private void courses_SelectedIndexChanged(object sender, EventArgs e)
		{
			bOK.Enabled = courses.SelectedItem != null;
		}

		private void courses_DoubleClick(object sender, EventArgs e)
		{
			if (courses.SelectedItem != null)
			{
				bOK_Click(sender, e);
				// Needed because a double-click on the list does not press OK, so without this the
				// dialog would stay open.
				DialogResult = DialogResult.OK;
			}
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			guid = ((CourseEntry)courses.SelectedItem).mc.guid;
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
			this.courses = new System.Windows.Forms.ListBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// courses
			// 
			this.courses.FormattingEnabled = true;
			this.courses.Location = new System.Drawing.Point(12, 12);
			this.courses.Name = "courses";
			this.courses.Size = new System.Drawing.Size(336, 212);
			this.courses.Sorted = true;
			this.courses.TabIndex = 0;
			this.courses.SelectedIndexChanged += new System.EventHandler(this.courses_SelectedIndexChanged);
			this.courses.DoubleClick += new System.EventHandler(this.courses_DoubleClick);
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(192, 234);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(75, 23);
			this.bOK.TabIndex = 1;
			this.bOK.Text = "OK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(273, 234);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.courses);
			this.panel1.Controls.Add(this.bOK);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 269);
			this.panel1.TabIndex = 0;
			// 
			// SelectCourseForm
			// 
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(360, 269);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectCourseForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select course";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
