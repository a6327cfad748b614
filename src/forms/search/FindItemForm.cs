/*
 * Modal find dialog that collects the search text and three options. The caller prefills it with
 * init, shows it and reads the four properties after Find, which closes it with DialogResult.OK.
 * Find stays disabled while the text box is empty.
 */
using System;
using System.Windows.Forms;
using DORDANOR.visualize;

namespace DORDANOR.forms.search
{
	/// <summary>
	/// Asks for the text to find in the course and the search options.
	/// </summary>
	public class FindItemForm : CustomForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lText;
		private System.Windows.Forms.TextBox tText;
		private System.Windows.Forms.CheckBox cbCaseSensitive;
		private System.Windows.Forms.CheckBox cbOtherTexts;
		private System.Windows.Forms.CheckBox cbWholeWord;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public FindItemForm(Visualizer vis)
		{
			InitializeComponent();
			InitializeForm(panel1);
		}

		public void init(string text, bool caseSensitive, bool searchOtherTexts, bool matchWholeWord)
		{
			tText.Text = text;
			cbCaseSensitive.Checked = caseSensitive;
			cbOtherTexts.Checked = searchOtherTexts;
			cbWholeWord.Checked = matchWholeWord;
			// Called directly because setting an unchanged text raises no TextChanged, and the
			// Find button must still match the prefilled text.
			tText_TextChanged(this, EventArgs.Empty);
		}

		public string searchText
		{
			get { return tText.Text; }
		}

		public bool caseSensitive
		{
			get { return cbCaseSensitive.Checked; }
		}

		public bool searchOtherTexts
		{
			get { return cbOtherTexts.Checked; }
		}

		public bool matchWholeWord
		{
			get { return cbWholeWord.Checked; }
		}

		private void tText_TextChanged(object sender, EventArgs e)
		{
			// Any character enables Find, spaces included.
			bOK.Enabled = tText.Text.Length > 0;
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
			this.lText = new System.Windows.Forms.Label();
			this.tText = new System.Windows.Forms.TextBox();
			this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
			this.cbOtherTexts = new System.Windows.Forms.CheckBox();
			this.cbWholeWord = new System.Windows.Forms.CheckBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lText
			// 
			this.lText.AutoSize = true;
			this.lText.Location = new System.Drawing.Point(12, 15);
			this.lText.Name = "lText";
			this.lText.Size = new System.Drawing.Size(56, 13);
			this.lText.TabIndex = 0;
			this.lText.Text = "Find what:";
			// 
			// tText
			// 
			this.tText.Location = new System.Drawing.Point(80, 12);
			this.tText.Name = "tText";
			this.tText.Size = new System.Drawing.Size(268, 20);
			this.tText.TabIndex = 1;
			this.tText.TextChanged += new System.EventHandler(this.tText_TextChanged);
			// 
			// cbCaseSensitive
			// 
			this.cbCaseSensitive.AutoSize = true;
			this.cbCaseSensitive.Location = new System.Drawing.Point(15, 44);
			this.cbCaseSensitive.Name = "cbCaseSensitive";
			this.cbCaseSensitive.Size = new System.Drawing.Size(82, 17);
			this.cbCaseSensitive.TabIndex = 2;
			this.cbCaseSensitive.Text = "Match case";
			this.cbCaseSensitive.UseVisualStyleBackColor = true;
			// 
			// cbOtherTexts
			// 
			this.cbOtherTexts.AutoSize = true;
			this.cbOtherTexts.Location = new System.Drawing.Point(15, 67);
			this.cbOtherTexts.Name = "cbOtherTexts";
			this.cbOtherTexts.Size = new System.Drawing.Size(200, 17);
			this.cbOtherTexts.TabIndex = 3;
			this.cbOtherTexts.Text = "Search titles, chapters and lessons too";
			this.cbOtherTexts.UseVisualStyleBackColor = true;
			// 
			// cbWholeWord
			// 
			this.cbWholeWord.AutoSize = true;
			this.cbWholeWord.Location = new System.Drawing.Point(15, 90);
			this.cbWholeWord.Name = "cbWholeWord";
			this.cbWholeWord.Size = new System.Drawing.Size(113, 17);
			this.cbWholeWord.TabIndex = 4;
			this.cbWholeWord.Text = "Match whole word";
			this.cbWholeWord.UseVisualStyleBackColor = true;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Enabled = false;
			this.bOK.Location = new System.Drawing.Point(192, 118);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(75, 23);
			this.bOK.TabIndex = 5;
			this.bOK.Text = "Find";
			this.bOK.UseVisualStyleBackColor = true;
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(273, 118);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 6;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lText);
			this.panel1.Controls.Add(this.tText);
			this.panel1.Controls.Add(this.cbCaseSensitive);
			this.panel1.Controls.Add(this.cbOtherTexts);
			this.panel1.Controls.Add(this.cbWholeWord);
			this.panel1.Controls.Add(this.bOK);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 153);
			this.panel1.TabIndex = 0;
			// 
			// FindItemForm
			// 
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(360, 153);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindItemForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Find";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
