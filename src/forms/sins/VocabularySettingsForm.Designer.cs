namespace DORDANOR.forms.sins
{
	partial class VocabularySettingsForm
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VocabularySettingsForm));
			this.cbExam = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ExerciseTypes = new System.Windows.Forms.CheckedListBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbCategory = new System.Windows.Forms.RadioButton();
			this.rbAlphabetical = new System.Windows.Forms.RadioButton();
			this.rbMostFreqFirst = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rbExam = new System.Windows.Forms.RadioButton();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.bMyList = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbExam
			// 
			this.cbExam.AccessibleDescription = null;
			this.cbExam.AccessibleName = null;
			resources.ApplyResources(this.cbExam, "cbExam");
			this.cbExam.BackgroundImage = null;
			this.cbExam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbExam.Font = null;
			this.cbExam.FormattingEnabled = true;
			this.cbExam.Name = "cbExam";
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Controls.Add(this.ExerciseTypes);
			this.groupBox1.Font = null;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// ExerciseTypes
			// 
			this.ExerciseTypes.AccessibleDescription = null;
			this.ExerciseTypes.AccessibleName = null;
			resources.ApplyResources(this.ExerciseTypes, "ExerciseTypes");
			this.ExerciseTypes.BackgroundImage = null;
			this.ExerciseTypes.CheckOnClick = true;
			this.ExerciseTypes.Font = null;
			this.ExerciseTypes.FormattingEnabled = true;
			this.ExerciseTypes.Name = "ExerciseTypes";
			this.ExerciseTypes.SelectedIndexChanged += new System.EventHandler(this.ExerciseTypes_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.AccessibleDescription = null;
			this.groupBox2.AccessibleName = null;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.BackgroundImage = null;
			this.groupBox2.Controls.Add(this.rbCategory);
			this.groupBox2.Controls.Add(this.rbAlphabetical);
			this.groupBox2.Controls.Add(this.rbMostFreqFirst);
			this.groupBox2.Font = null;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// rbCategory
			// 
			this.rbCategory.AccessibleDescription = null;
			this.rbCategory.AccessibleName = null;
			resources.ApplyResources(this.rbCategory, "rbCategory");
			this.rbCategory.BackgroundImage = null;
			this.rbCategory.Checked = true;
			this.rbCategory.Font = null;
			this.rbCategory.Name = "rbCategory";
			this.rbCategory.TabStop = true;
			this.rbCategory.UseVisualStyleBackColor = true;
			// 
			// rbAlphabetical
			// 
			this.rbAlphabetical.AccessibleDescription = null;
			this.rbAlphabetical.AccessibleName = null;
			resources.ApplyResources(this.rbAlphabetical, "rbAlphabetical");
			this.rbAlphabetical.BackgroundImage = null;
			this.rbAlphabetical.Font = null;
			this.rbAlphabetical.Name = "rbAlphabetical";
			this.rbAlphabetical.UseVisualStyleBackColor = true;
			// 
			// rbMostFreqFirst
			// 
			this.rbMostFreqFirst.AccessibleDescription = null;
			this.rbMostFreqFirst.AccessibleName = null;
			resources.ApplyResources(this.rbMostFreqFirst, "rbMostFreqFirst");
			this.rbMostFreqFirst.BackgroundImage = null;
			this.rbMostFreqFirst.Font = null;
			this.rbMostFreqFirst.Name = "rbMostFreqFirst";
			this.rbMostFreqFirst.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.AccessibleDescription = null;
			this.groupBox3.AccessibleName = null;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.BackColor = System.Drawing.Color.Transparent;
			this.groupBox3.BackgroundImage = null;
			this.groupBox3.Controls.Add(this.rbExam);
			this.groupBox3.Controls.Add(this.rbAll);
			this.groupBox3.Controls.Add(this.cbExam);
			this.groupBox3.Font = null;
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// rbExam
			// 
			this.rbExam.AccessibleDescription = null;
			this.rbExam.AccessibleName = null;
			resources.ApplyResources(this.rbExam, "rbExam");
			this.rbExam.BackgroundImage = null;
			this.rbExam.Font = null;
			this.rbExam.Name = "rbExam";
			this.rbExam.TabStop = true;
			this.rbExam.UseVisualStyleBackColor = true;
			this.rbExam.CheckedChanged += new System.EventHandler(this.rbExam_CheckedChanged);
			// 
			// rbAll
			// 
			this.rbAll.AccessibleDescription = null;
			this.rbAll.AccessibleName = null;
			resources.ApplyResources(this.rbAll, "rbAll");
			this.rbAll.BackgroundImage = null;
			this.rbAll.Checked = true;
			this.rbAll.Font = null;
			this.rbAll.Name = "rbAll";
			this.rbAll.TabStop = true;
			this.rbAll.UseVisualStyleBackColor = true;
			this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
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
			// bOK
			// 
			this.bOK.AccessibleDescription = null;
			this.bOK.AccessibleName = null;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.BackgroundImage = null;
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Font = null;
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// panel1
			// 
			this.panel1.AccessibleDescription = null;
			this.panel1.AccessibleName = null;
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.panel1.BackgroundImage = null;
			this.panel1.Controls.Add(this.bMyList);
			this.panel1.Controls.Add(this.groupBox3);
			this.panel1.Controls.Add(this.bOK);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.bCancel);
			this.panel1.Controls.Add(this.groupBox2);
			this.panel1.Font = null;
			this.panel1.Name = "panel1";
			// 
			// bMyList
			// 
			this.bMyList.AccessibleDescription = null;
			this.bMyList.AccessibleName = null;
			resources.ApplyResources(this.bMyList, "bMyList");
			this.bMyList.BackgroundImage = null;
			this.bMyList.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.bMyList.Font = null;
			this.bMyList.Image = global::DORDANOR.Properties.Resources.clipboard_task;
			this.bMyList.Name = "bMyList";
			this.bMyList.UseVisualStyleBackColor = true;
			// 
			// VocabularySettingsForm
			// 
			this.AcceptButton = this.bOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.panel1);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VocabularySettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ComboBox cbExam;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbAlphabetical;
		private System.Windows.Forms.RadioButton rbMostFreqFirst;
		private System.Windows.Forms.RadioButton rbCategory;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton rbExam;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button bMyList;
		private System.Windows.Forms.CheckedListBox ExerciseTypes;
	}
}
