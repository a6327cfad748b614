/*
 * Dialog for editing one MemoCourse's settings: daily new-item count, requested forgetting index
 * and keyboard layout, plus relocating a missing course file. The constructor copies the course's
 * values into the controls, fills the keyboard link and warning panel, and shows the activate or
 * deactivate button. OK writes the values back and sets refetch. Locate loops an open-file dialog
 * until a matching course is picked or the user cancels. The other action buttons close the dialog
 * with distinct DialogResult values: No, Yes, Abort, Retry and Ignore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.learn.course;
using DORDANOR.forms.options;
using DORDANOR.forms.activation;
using DORDANOR.data.files;


namespace DORDANOR.forms.settings
{
	public class SettingsForm : CustomForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label DailyBurdenLabel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Label ForgettingIndexLabel1;
		private System.Windows.Forms.Label ForgettingIndexLabel2;
		private System.Windows.Forms.NumericUpDown ForgettingIndex;
		private System.Windows.Forms.NumericUpDown DailyBurden;
		private System.Windows.Forms.GroupBox groupBox1;
		protected System.Windows.Forms.Button bReset;
		protected System.Windows.Forms.Button bUnsubscribe;
		protected System.Windows.Forms.Button bDelete;
		protected System.Windows.Forms.Panel panel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.LinkLabel AssignedKeyboard;
		private System.Windows.Forms.Label AssignedKeyboardLabel;
		private System.Windows.Forms.Button bLocate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelNotFound;
		private System.Windows.Forms.PictureBox pictureBox1;
		protected System.Windows.Forms.Button bDeactivate;
		private System.Windows.Forms.Label TitleLabel;
		protected System.Windows.Forms.Button bActivate;
		protected MemoCourse mc;
		/// <summary>
		/// Set by bOK_Click; true only when the daily new-item count was changed.
		/// </summary>
		public bool refetch = false;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			this.bOK = new System.Windows.Forms.Button();
			this.panel = new System.Windows.Forms.Panel();
			this.bDeactivate = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TitleLabel = new System.Windows.Forms.Label();
			this.panelNotFound = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.bLocate = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.AssignedKeyboard = new System.Windows.Forms.LinkLabel();
			this.AssignedKeyboardLabel = new System.Windows.Forms.Label();
			this.DailyBurdenLabel = new System.Windows.Forms.Label();
			this.ForgettingIndexLabel1 = new System.Windows.Forms.Label();
			this.ForgettingIndexLabel2 = new System.Windows.Forms.Label();
			this.DailyBurden = new System.Windows.Forms.NumericUpDown();
			this.ForgettingIndex = new System.Windows.Forms.NumericUpDown();
			this.bReset = new System.Windows.Forms.Button();
			this.bUnsubscribe = new System.Windows.Forms.Button();
			this.bDelete = new System.Windows.Forms.Button();
			this.bActivate = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panelNotFound.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DailyBurden)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ForgettingIndex)).BeginInit();
			this.SuspendLayout();
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// panel
			// 
			this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			resources.ApplyResources(this.panel, "panel");
			this.panel.Controls.Add(this.bDeactivate);
			this.panel.Controls.Add(this.groupBox1);
			this.panel.Controls.Add(this.bReset);
			this.panel.Controls.Add(this.bUnsubscribe);
			this.panel.Controls.Add(this.bDelete);
			this.panel.Controls.Add(this.bOK);
			this.panel.Controls.Add(this.bActivate);
			this.panel.Name = "panel";
			// 
			// bDeactivate
			// 
			this.bDeactivate.AutoEllipsis = true;
			this.bDeactivate.BackColor = System.Drawing.Color.Transparent;
			this.bDeactivate.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.bDeactivate.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.bDeactivate, "bDeactivate");
			this.bDeactivate.Image = global::DORDANOR.Properties.Resources.lock_unlock;
			this.bDeactivate.Name = "bDeactivate";
			this.toolTip1.SetToolTip(this.bDeactivate, resources.GetString("bDeactivate.ToolTip"));
			this.bDeactivate.UseVisualStyleBackColor = false;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.TitleLabel);
			this.groupBox1.Controls.Add(this.panelNotFound);
			this.groupBox1.Controls.Add(this.AssignedKeyboard);
			this.groupBox1.Controls.Add(this.AssignedKeyboardLabel);
			this.groupBox1.Controls.Add(this.DailyBurdenLabel);
			this.groupBox1.Controls.Add(this.ForgettingIndexLabel1);
			this.groupBox1.Controls.Add(this.ForgettingIndexLabel2);
			this.groupBox1.Controls.Add(this.DailyBurden);
			this.groupBox1.Controls.Add(this.ForgettingIndex);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// TitleLabel
			// 
			resources.ApplyResources(this.TitleLabel, "TitleLabel");
			this.TitleLabel.BackColor = System.Drawing.Color.Transparent;
			this.TitleLabel.Name = "TitleLabel";
			// 
			// panelNotFound
			// 
			this.panelNotFound.BackColor = System.Drawing.SystemColors.Info;
			this.panelNotFound.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelNotFound.Controls.Add(this.pictureBox1);
			this.panelNotFound.Controls.Add(this.bLocate);
			this.panelNotFound.Controls.Add(this.label1);
			resources.ApplyResources(this.panelNotFound, "panelNotFound");
			this.panelNotFound.Name = "panelNotFound";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::DORDANOR.Properties.Resources.Warning;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// bLocate
			// 
			resources.ApplyResources(this.bLocate, "bLocate");
			this.bLocate.Name = "bLocate";
			this.bLocate.UseVisualStyleBackColor = true;
			this.bLocate.Click += new System.EventHandler(this.bLocate_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// AssignedKeyboard
			// 
			this.AssignedKeyboard.AutoEllipsis = true;
			resources.ApplyResources(this.AssignedKeyboard, "AssignedKeyboard");
			this.AssignedKeyboard.Name = "AssignedKeyboard";
			this.AssignedKeyboard.TabStop = true;
			this.AssignedKeyboard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AssignedKeyboard_LinkClicked);
			// 
			// AssignedKeyboardLabel
			// 
			this.AssignedKeyboardLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.AssignedKeyboardLabel, "AssignedKeyboardLabel");
			this.AssignedKeyboardLabel.Name = "AssignedKeyboardLabel";
			// 
			// DailyBurdenLabel
			// 
			this.DailyBurdenLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.DailyBurdenLabel, "DailyBurdenLabel");
			this.DailyBurdenLabel.Name = "DailyBurdenLabel";
			// 
			// ForgettingIndexLabel1
			// 
			this.ForgettingIndexLabel1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ForgettingIndexLabel1, "ForgettingIndexLabel1");
			this.ForgettingIndexLabel1.Name = "ForgettingIndexLabel1";
			// 
			// ForgettingIndexLabel2
			// 
			this.ForgettingIndexLabel2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.ForgettingIndexLabel2, "ForgettingIndexLabel2");
			this.ForgettingIndexLabel2.Name = "ForgettingIndexLabel2";
			// 
			// DailyBurden
			// 
			resources.ApplyResources(this.DailyBurden, "DailyBurden");
			this.DailyBurden.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.DailyBurden.Name = "DailyBurden";
			this.DailyBurden.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// ForgettingIndex
			// 
			this.ForgettingIndex.DecimalPlaces = 1;
			resources.ApplyResources(this.ForgettingIndex, "ForgettingIndex");
			this.ForgettingIndex.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.ForgettingIndex.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.ForgettingIndex.Name = "ForgettingIndex";
			this.ForgettingIndex.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// bReset
			// 
			this.bReset.AutoEllipsis = true;
			this.bReset.BackColor = System.Drawing.Color.Transparent;
			this.bReset.DialogResult = System.Windows.Forms.DialogResult.No;
			this.bReset.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.bReset, "bReset");
			this.bReset.Image = global::DORDANOR.Properties.Resources.lightning;
			this.bReset.Name = "bReset";
			this.toolTip1.SetToolTip(this.bReset, resources.GetString("bReset.ToolTip"));
			this.bReset.UseVisualStyleBackColor = false;
			// 
			// bUnsubscribe
			// 
			this.bUnsubscribe.AutoEllipsis = true;
			this.bUnsubscribe.BackColor = System.Drawing.Color.Transparent;
			this.bUnsubscribe.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.bUnsubscribe.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.bUnsubscribe, "bUnsubscribe");
			this.bUnsubscribe.Image = global::DORDANOR.Properties.Resources.quill__minus;
			this.bUnsubscribe.Name = "bUnsubscribe";
			this.toolTip1.SetToolTip(this.bUnsubscribe, resources.GetString("bUnsubscribe.ToolTip"));
			this.bUnsubscribe.UseVisualStyleBackColor = false;
			// 
			// bDelete
			// 
			this.bDelete.AutoEllipsis = true;
			this.bDelete.BackColor = System.Drawing.Color.Transparent;
			this.bDelete.DialogResult = System.Windows.Forms.DialogResult.Abort;
			resources.ApplyResources(this.bDelete, "bDelete");
			this.bDelete.FlatAppearance.BorderSize = 0;
			this.bDelete.Image = global::DORDANOR.Properties.Resources.cross_script;
			this.bDelete.Name = "bDelete";
			this.toolTip1.SetToolTip(this.bDelete, resources.GetString("bDelete.ToolTip"));
			this.bDelete.UseVisualStyleBackColor = false;
			// 
			// bActivate
			// 
			this.bActivate.AutoEllipsis = true;
			this.bActivate.BackColor = System.Drawing.Color.Transparent;
			this.bActivate.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.bActivate.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.bActivate, "bActivate");
			this.bActivate.Image = global::DORDANOR.Properties.Resources.lock_unlock;
			this.bActivate.Name = "bActivate";
			this.toolTip1.SetToolTip(this.bActivate, resources.GetString("bActivate.ToolTip"));
			this.bActivate.UseVisualStyleBackColor = false;
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.bOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bOK;
			this.Controls.Add(this.panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.panel.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panelNotFound.ResumeLayout(false);
			this.panelNotFound.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DailyBurden)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ForgettingIndex)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private SettingsForm()
		{
		}

		public SettingsForm(MemoCourse mc)
		{
			InitializeComponent();
			InitializeForm(panel);
			this.mc = mc;
			try
			{
				// The NumericUpDown throws when a value is outside its Minimum/Maximum. The catch
				// keeps the designer default of 10, so a stored 1500 (above the maximum of 1000)
				// shows as 10.
				DailyBurden.Value = mc.newItemsDaily;
			}
			catch (ArgumentOutOfRangeException)
			{
			}

			try
			{
				// The allowed range is 3 to 20; a stored value outside it leaves 10.
				ForgettingIndex.Value = (decimal) mc.requestedFI;
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			
			refreshAssignedKeyboard();
			refreshNotFoundPanel();
			TitleLabel.Text = mc.title;
			bool sec = this.mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_COURSE) || this.mc.isFlag(MemoCourse.ARCHFLAGS.SECURED_PATCHES);
			bool act = Activation.IsActivated(this.mc.path) || Activation.ArePatchesActivated(this.mc.path);
			// Only secured courses show either button: deactivate when the course or its patches
			// are activated, activate otherwise.
			bDeactivate.Visible = sec && act;
			bActivate.Visible = sec && !act;

			// Created once and reused by every bLocate_Click.
			openCourseDialog = new OpenFileDialog();
			openCourseDialog.DefaultExt = "smpak";
			openCourseDialog.Title = Txt.get("learn.title.select-course");
			openCourseDialog.Filter = Txt.get("learn.misc.select-filter");
			openCourseDialog.ReadOnlyChecked = true;
		}

		/// <summary>
		/// keyboardLayout is a position in InstalledInputLanguages; if no position matches, the
		/// link text is left unchanged.
		/// </summary>
		private void refreshAssignedKeyboard()
		{
			int keybrd0 = 0;
			foreach (InputLanguage keybrd1 in InputLanguage.InstalledInputLanguages)
			{
				if (keybrd0 == this.mc.keyboardLayout)
				{
					this.AssignedKeyboard.Text = keybrd1.LayoutName;
				}
				keybrd0++;
			}
		}

		private void refreshNotFoundPanel()
		{
			bool exists = mc.exists;
			// Holding Shift alone (not Shift with other modifiers) forces the panel to show even
			// when the file exists.
			if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
			{
				exists = false;
			}
			panelNotFound.Visible = !exists;
			panelNotFound.Enabled = !exists;
		}

		private void bOK_Click(object sender, System.EventArgs e)
		{
			// The maximum of 1000 fits in a short, so the conversion cannot overflow.
			this.mc.requestedFI = (float) Decimal.ToSingle(this.ForgettingIndex.Value);
			short num = Decimal.ToInt16(this.DailyBurden.Value);
			// Compared before the assignment below; swapping them would always yield false.
			this.refetch = (this.mc.newItemsDaily != num);
			this.mc.newItemsDaily = num;
		}

		private void AssignedKeyboard_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			using (AssignedKeyboardForm assignedKeyboardForm = new AssignedKeyboardForm(this.mc))
			{
				if (assignedKeyboardForm.ShowDialog(this) == DialogResult.OK)
				{
					this.refreshAssignedKeyboard();
				}
			}
		}

		private System.Windows.Forms.OpenFileDialog openCourseDialog;
		private void bLocate_Click(object sender, System.EventArgs e)
		{
			openCourseDialog.FileName = null;
			while (true)
			{
				if (openCourseDialog.ShowDialog(this) != DialogResult.OK)
				{
					break;
				}
				short num = 0;
				string password = null;
				// For a secured archive, a failed activation check re-shows the file dialog. The
				// password stays null for unsecured archives.
				if (DataInputStream.isArchiveSecured(openCourseDialog.FileName, out num))
				{
					if (!Activation.CheckCourseActivation(num, mc.title, out password))
					{
						continue;
					}
				}
				bool flag = false;
				Dictionary<string, string> dictionary = Activation.CheckPatchesActivation(out flag, openCourseDialog.FileName);
				// When patch activation fails, nothing is opened and the loop asks for another
				// file.
				if (flag)
				{
					using (Storage storage = new Storage())
					{
						storage.openArchive(openCourseDialog.FileName, password, dictionary);
						using (Course course = new Course(null, storage))
						{
							course.load();
							// A GUID mismatch reports an error and loops. A match stores the new
							// path, saves the course, hides the warning panel and ends the loop.
							if (course.guid != this.mc.guid)
							{
								string errFormat = Txt.get("learn.error.incorrect-course");
								object courseTitle = this.mc.title;
								string errTxt = string.Format(errFormat, courseTitle);
								Txt.MessageError(errTxt);
							}
							else
							{
								this.mc.path = openCourseDialog.FileName;
								this.mc.save();
								this.refreshNotFoundPanel();
								break;
							}
						}
					}
				}
			}
		}
	}
}
