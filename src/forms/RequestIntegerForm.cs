/*
 * Asks for a whole number in a spin box whose minimum is 1. Call init to set the title, prompt,
 * upper bound and start value, then read result after the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace DORDANOR.forms
{
	/// <summary>
	/// Asks for one whole number, e.g. how many pages to cut or which page to go to.
	/// </summary>
	public class RequestIntegerForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lInfo;
		private System.Windows.Forms.NumericUpDown nValue;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public RequestIntegerForm()
		{
			InitializeComponent();
			InitializeForm(panel1);
		}

		public void init(string title, string info)
		{
			// Starts at 1 and keeps the current maximum, which is 99999 from InitializeComponent
			// unless an earlier init changed it.
			init(title, info, 1, (int)nValue.Maximum);
		}

		public void init(string title, string info, int value, int max)
		{
			Text = title;
			lInfo.Text = info;
			// Maximum is set before Value so the value is clamped into the new range: value 0 with
			// max 5 gives 1, and value 9 with max 5 gives 5.
			nValue.Maximum = Math.Max(max, 1);
			nValue.Value = Math.Min(Math.Max(value, 1), (int)nValue.Maximum);
			nValue.Select(0, nValue.Text.Length);
		}

		public int result
		{
			get { return (int)nValue.Value; }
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
			this.lInfo = new System.Windows.Forms.Label();
			this.nValue = new System.Windows.Forms.NumericUpDown();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nValue)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lInfo
			// 
			this.lInfo.Location = new System.Drawing.Point(12, 12);
			this.lInfo.Name = "lInfo";
			this.lInfo.Size = new System.Drawing.Size(256, 32);
			this.lInfo.TabIndex = 0;
			// 
			// nValue
			// 
			this.nValue.Location = new System.Drawing.Point(12, 50);
			this.nValue.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
			this.nValue.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nValue.Name = "nValue";
			this.nValue.Size = new System.Drawing.Size(100, 20);
			this.nValue.TabIndex = 1;
			this.nValue.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(112, 84);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(75, 23);
			this.bOK.TabIndex = 2;
			this.bOK.Text = "OK";
			this.bOK.UseVisualStyleBackColor = true;
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(193, 84);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 3;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lInfo);
			this.panel1.Controls.Add(this.nValue);
			this.panel1.Controls.Add(this.bOK);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(280, 119);
			this.panel1.TabIndex = 0;
			// 
			// RequestIntegerForm
			// 
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(280, 119);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RequestIntegerForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.nValue)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
