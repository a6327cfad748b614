/*
 * Offers five grade buttons whose Tag holds 0, 25, 50, 75 or 100, and each of them closes the
 * dialog with OK. Before it closes, the shared Click handler copies the clicked button's Tag into
 * value.
 */
using System;
using System.Windows.Forms;

namespace DORDANOR.forms
{
	/// <summary>
	/// Asks how correct an exam answer was, in percent; value stays 0 when the dialog is closed
	/// without a choice.
	/// </summary>
	public class RequestGradeForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button b0;
		private System.Windows.Forms.Button b25;
		private System.Windows.Forms.Button b50;
		private System.Windows.Forms.Button b75;
		private System.Windows.Forms.Button b100;

		/// <summary>
		/// A chosen 0% and a dialog closed without a choice both leave 0 here, so check the dialog
		/// result to tell them apart.
		/// </summary>
		public int value;

		public RequestGradeForm()
		{
			InitializeComponent();
			InitializeForm(panel1);
		}

		private void bGrade_Click(object sender, EventArgs e)
		{
			value = (int)((Button)sender).Tag;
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
			this.b0 = new System.Windows.Forms.Button();
			this.b25 = new System.Windows.Forms.Button();
			this.b50 = new System.Windows.Forms.Button();
			this.b75 = new System.Windows.Forms.Button();
			this.b100 = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// b0
			// 
			this.b0.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b0.Location = new System.Drawing.Point(12, 12);
			this.b0.Name = "b0";
			this.b0.Size = new System.Drawing.Size(50, 23);
			this.b0.TabIndex = 0;
			this.b0.Tag = 0;
			this.b0.Text = "0%";
			this.b0.UseVisualStyleBackColor = true;
			this.b0.Click += new System.EventHandler(this.bGrade_Click);
			// 
			// b25
			// 
			this.b25.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b25.Location = new System.Drawing.Point(68, 12);
			this.b25.Name = "b25";
			this.b25.Size = new System.Drawing.Size(50, 23);
			this.b25.TabIndex = 1;
			this.b25.Tag = 25;
			this.b25.Text = "25%";
			this.b25.UseVisualStyleBackColor = true;
			this.b25.Click += new System.EventHandler(this.bGrade_Click);
			// 
			// b50
			// 
			this.b50.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b50.Location = new System.Drawing.Point(124, 12);
			this.b50.Name = "b50";
			this.b50.Size = new System.Drawing.Size(50, 23);
			this.b50.TabIndex = 2;
			this.b50.Tag = 50;
			this.b50.Text = "50%";
			this.b50.UseVisualStyleBackColor = true;
			this.b50.Click += new System.EventHandler(this.bGrade_Click);
			// 
			// b75
			// 
			this.b75.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b75.Location = new System.Drawing.Point(180, 12);
			this.b75.Name = "b75";
			this.b75.Size = new System.Drawing.Size(50, 23);
			this.b75.TabIndex = 3;
			this.b75.Tag = 75;
			this.b75.Text = "75%";
			this.b75.UseVisualStyleBackColor = true;
			this.b75.Click += new System.EventHandler(this.bGrade_Click);
			// 
			// b100
			// 
			this.b100.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b100.Location = new System.Drawing.Point(236, 12);
			this.b100.Name = "b100";
			this.b100.Size = new System.Drawing.Size(50, 23);
			this.b100.TabIndex = 4;
			this.b100.Tag = 100;
			this.b100.Text = "100%";
			this.b100.UseVisualStyleBackColor = true;
			this.b100.Click += new System.EventHandler(this.bGrade_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.b0);
			this.panel1.Controls.Add(this.b25);
			this.panel1.Controls.Add(this.b50);
			this.panel1.Controls.Add(this.b75);
			this.panel1.Controls.Add(this.b100);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(298, 47);
			this.panel1.TabIndex = 0;
			// 
			// RequestGradeForm
			// 
			this.ClientSize = new System.Drawing.Size(298, 47);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RequestGradeForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Grade";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
