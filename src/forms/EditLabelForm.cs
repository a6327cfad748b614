/*
 * A borderless dialog with one text box and OK and Cancel buttons. The constructor fills the box,
 * Enter and Escape close it through AcceptButton and CancelButton, and the caller reads the edited
 * text through Label after ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace DORDANOR.forms
{
	/// <summary>
	/// Edits the name of a tree node in place: the caller places the dialog so that the text box
	/// lies over the node.
	/// </summary>
	public class EditLabelForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox tLabel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public EditLabelForm(string text)
		{
			InitializeComponent();
			tLabel.Text = text;
		}

		public TextBox Label
		{
			get { return tLabel; }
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
			this.tLabel = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tLabel
			// 
			this.tLabel.Location = new System.Drawing.Point(4, 4);
			this.tLabel.Name = "tLabel";
			this.tLabel.Size = new System.Drawing.Size(260, 20);
			this.tLabel.TabIndex = 0;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(268, 2);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(60, 23);
			this.bOK.TabIndex = 1;
			this.bOK.Text = "OK";
			this.bOK.UseVisualStyleBackColor = true;
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(332, 2);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(60, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// EditLabelForm
			// 
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(396, 28);
			this.Controls.Add(this.tLabel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "EditLabelForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
