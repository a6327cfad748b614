/*
 * Lists the layout names of the installed input languages and, when OK is pressed, stores the
 * chosen position in the list in the course's keyboardLayout.
 */
using System;
using System.Windows.Forms;
using DORDANOR.data.learn.course;

namespace DORDANOR.forms.options
{
	/// <summary>
	/// Picks the keyboard layout switched on while a course is learnt: a position in the list of
	/// installed input languages, kept in the course's keyboardLayout.
	/// </summary>
	public class AssignedKeyboardForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListBox layouts;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private MemoCourse mc;

		public AssignedKeyboardForm(MemoCourse mc)
		{
			this.mc = mc;
			InitializeComponent();
			InitializeForm(panel1);
			// The items follow the order of InstalledInputLanguages, so the stored value is a
			// position that refers to a different layout if that list changes.
			foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
				layouts.Items.Add(language.LayoutName);
			// A stored position past the end of the current list leaves nothing selected.
			if (mc.keyboardLayout < layouts.Items.Count)
				layouts.SelectedIndex = mc.keyboardLayout;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			// With nothing selected the stored value stays; bOK's DialogResult closes the dialog
			// either way.
			if (layouts.SelectedIndex >= 0)
				mc.keyboardLayout = (short)layouts.SelectedIndex;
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
			this.layouts = new System.Windows.Forms.ListBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// layouts
			// 
			this.layouts.Location = new System.Drawing.Point(12, 12);
			this.layouts.Name = "layouts";
			this.layouts.Size = new System.Drawing.Size(256, 134);
			this.layouts.TabIndex = 0;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(112, 156);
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
			this.bCancel.Location = new System.Drawing.Point(193, 156);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.layouts);
			this.panel1.Controls.Add(this.bOK);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(280, 191);
			this.panel1.TabIndex = 0;
			// 
			// AssignedKeyboardForm
			// 
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(280, 191);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssignedKeyboardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Keyboard";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
