namespace DORDANOR.forms.components.labels
{
    partial class LabelsForm 
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LabelsForm));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.panelEdit = new System.Windows.Forms.Panel();
            this.gbArrow = new System.Windows.Forms.GroupBox();
            this.cbArrow = new System.Windows.Forms.ComboBox();
            this.gbMisc = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.numLabelOpacity = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.gbBackground = new System.Windows.Forms.GroupBox();
            this.cbLabelBgTransparent = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.bLabelBgColor = new System.Windows.Forms.Button();
            this.gbBorder = new System.Windows.Forms.GroupBox();
            this.bLabelBorderColor = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.numLabelBorderThickness = new System.Windows.Forms.NumericUpDown();
            this.gbLabelText = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbLabelText = new System.Windows.Forms.TextBox();
            this.numLabelPadding = new System.Windows.Forms.NumericUpDown();
            this.bDelete = new System.Windows.Forms.Button();
            this.bAddNew = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.panelBack = new System.Windows.Forms.Panel();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.gbArrow.SuspendLayout();
            this.gbMisc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelOpacity)).BeginInit();
            this.gbBackground.SuspendLayout();
            this.gbBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelBorderThickness)).BeginInit();
            this.gbLabelText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelPadding)).BeginInit();
            this.panelBack.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
            this.splitContainer.Panel1.Controls.Add(this.webBrowser);
            this.splitContainer.Panel1.Click += new System.EventHandler(this.splitContainer_Panel1_Click);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.panelEdit);
            this.splitContainer.Panel2.Controls.Add(this.bAddNew);
            this.splitContainer.Panel2.Controls.Add(this.bCancel);
            this.splitContainer.Panel2.Controls.Add(this.bOK);
            // 
            // webBrowser
            // 
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.gbArrow);
            this.panelEdit.Controls.Add(this.gbMisc);
            this.panelEdit.Controls.Add(this.gbBackground);
            this.panelEdit.Controls.Add(this.gbBorder);
            this.panelEdit.Controls.Add(this.gbLabelText);
            this.panelEdit.Controls.Add(this.bDelete);
            resources.ApplyResources(this.panelEdit, "panelEdit");
            this.panelEdit.Name = "panelEdit";
            // 
            // gbArrow
            // 
            this.gbArrow.Controls.Add(this.cbArrow);
            resources.ApplyResources(this.gbArrow, "gbArrow");
            this.gbArrow.Name = "gbArrow";
            this.gbArrow.TabStop = false;
            // 
            // cbArrow
            // 
            this.cbArrow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbArrow.FormattingEnabled = true;
            this.cbArrow.Items.AddRange(new object[] {
            resources.GetString("cbArrow.Items"),
            resources.GetString("cbArrow.Items1"),
            resources.GetString("cbArrow.Items2"),
            resources.GetString("cbArrow.Items3"),
            resources.GetString("cbArrow.Items4")});
            resources.ApplyResources(this.cbArrow, "cbArrow");
            this.cbArrow.Name = "cbArrow";
            this.cbArrow.SelectedIndexChanged += new System.EventHandler(this.cbArrow_SelectedIndexChanged);
            // 
            // gbMisc
            // 
            this.gbMisc.Controls.Add(this.label15);
            this.gbMisc.Controls.Add(this.numLabelOpacity);
            this.gbMisc.Controls.Add(this.label14);
            resources.ApplyResources(this.gbMisc, "gbMisc");
            this.gbMisc.Name = "gbMisc";
            this.gbMisc.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // numLabelOpacity
            // 
            resources.ApplyResources(this.numLabelOpacity, "numLabelOpacity");
            this.numLabelOpacity.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numLabelOpacity.Name = "numLabelOpacity";
            this.numLabelOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numLabelOpacity.ValueChanged += new System.EventHandler(this.numLabelOpacity_ValueChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // gbBackground
            // 
            this.gbBackground.Controls.Add(this.cbLabelBgTransparent);
            this.gbBackground.Controls.Add(this.label16);
            this.gbBackground.Controls.Add(this.bLabelBgColor);
            resources.ApplyResources(this.gbBackground, "gbBackground");
            this.gbBackground.Name = "gbBackground";
            this.gbBackground.TabStop = false;
            // 
            // cbLabelBgTransparent
            // 
            resources.ApplyResources(this.cbLabelBgTransparent, "cbLabelBgTransparent");
            this.cbLabelBgTransparent.Name = "cbLabelBgTransparent";
            this.cbLabelBgTransparent.UseVisualStyleBackColor = true;
            this.cbLabelBgTransparent.CheckedChanged += new System.EventHandler(this.cbLabelBgTransparent_CheckedChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // bLabelBgColor
            // 
            this.bLabelBgColor.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.bLabelBgColor, "bLabelBgColor");
            this.bLabelBgColor.Name = "bLabelBgColor";
            this.bLabelBgColor.UseVisualStyleBackColor = false;
            this.bLabelBgColor.Click += new System.EventHandler(this.bLabelBgColor_Click);
            // 
            // gbBorder
            // 
            this.gbBorder.Controls.Add(this.bLabelBorderColor);
            this.gbBorder.Controls.Add(this.label11);
            this.gbBorder.Controls.Add(this.label12);
            this.gbBorder.Controls.Add(this.label13);
            this.gbBorder.Controls.Add(this.numLabelBorderThickness);
            resources.ApplyResources(this.gbBorder, "gbBorder");
            this.gbBorder.Name = "gbBorder";
            this.gbBorder.TabStop = false;
            // 
            // bLabelBorderColor
            // 
            this.bLabelBorderColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.bLabelBorderColor, "bLabelBorderColor");
            this.bLabelBorderColor.Name = "bLabelBorderColor";
            this.bLabelBorderColor.UseVisualStyleBackColor = false;
            this.bLabelBorderColor.Click += new System.EventHandler(this.bLabelBorderColor_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // numLabelBorderThickness
            // 
            resources.ApplyResources(this.numLabelBorderThickness, "numLabelBorderThickness");
            this.numLabelBorderThickness.Name = "numLabelBorderThickness";
            this.numLabelBorderThickness.ValueChanged += new System.EventHandler(this.numLabelBorderThickness_ValueChanged);
            // 
            // gbLabelText
            // 
            this.gbLabelText.Controls.Add(this.label10);
            this.gbLabelText.Controls.Add(this.label9);
            this.gbLabelText.Controls.Add(this.tbLabelText);
            this.gbLabelText.Controls.Add(this.numLabelPadding);
            resources.ApplyResources(this.gbLabelText, "gbLabelText");
            this.gbLabelText.Name = "gbLabelText";
            this.gbLabelText.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // tbLabelText
            // 
            resources.ApplyResources(this.tbLabelText, "tbLabelText");
            this.tbLabelText.Name = "tbLabelText";
            this.tbLabelText.TextChanged += new System.EventHandler(this.tbLabelText_TextChanged);
            // 
            // numLabelPadding
            // 
            resources.ApplyResources(this.numLabelPadding, "numLabelPadding");
            this.numLabelPadding.Name = "numLabelPadding";
            this.numLabelPadding.ValueChanged += new System.EventHandler(this.numLabelPadding_ValueChanged);
            // 
            // bDelete
            // 
            resources.ApplyResources(this.bDelete, "bDelete");
            this.bDelete.Name = "bDelete";
            this.bDelete.UseVisualStyleBackColor = true;
            this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
            // 
            // bAddNew
            // 
            resources.ApplyResources(this.bAddNew, "bAddNew");
            this.bAddNew.Name = "bAddNew";
            this.bAddNew.UseVisualStyleBackColor = true;
            this.bAddNew.Click += new System.EventHandler(this.bAddNew_Click);
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOK
            // 
            resources.ApplyResources(this.bOK, "bOK");
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Name = "bOK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // panelBack
            // 
            this.panelBack.Controls.Add(this.splitContainer);
            resources.ApplyResources(this.panelBack, "panelBack");
            this.panelBack.Name = "panelBack";
            // 
            // LabelsForm
            // 
            this.CancelButton = this.bCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "LabelsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.gbArrow.ResumeLayout(false);
            this.gbMisc.ResumeLayout(false);
            this.gbMisc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelOpacity)).EndInit();
            this.gbBackground.ResumeLayout(false);
            this.gbBackground.PerformLayout();
            this.gbBorder.ResumeLayout(false);
            this.gbBorder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelBorderThickness)).EndInit();
            this.gbLabelText.ResumeLayout(false);
            this.gbLabelText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLabelPadding)).EndInit();
            this.panelBack.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.Panel panelBack;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bAddNew;
        private System.Windows.Forms.Button bDelete;
        private System.Windows.Forms.Panel panelEdit;
        private System.Windows.Forms.GroupBox gbLabelText;
        private System.Windows.Forms.TextBox tbLabelText;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numLabelPadding;
        private System.Windows.Forms.GroupBox gbBorder;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown numLabelBorderThickness;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button bLabelBorderColor;
        private System.Windows.Forms.Button bLabelBgColor;
        private System.Windows.Forms.GroupBox gbBackground;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown numLabelOpacity;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.GroupBox gbMisc;
        private System.Windows.Forms.CheckBox cbLabelBgTransparent;
        private System.Windows.Forms.GroupBox gbArrow;
        private System.Windows.Forms.ComboBox cbArrow;
    }
}
